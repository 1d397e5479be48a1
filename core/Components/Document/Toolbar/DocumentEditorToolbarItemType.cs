/*
 * The kinds of toolbar item, sent to the page as camel-case names.
 */
namespace ElviLor.Components.Document.Toolbar;

public enum DocumentEditorToolbarItemType
{
    Button,
    ButtonGroup,
    Separator
}
