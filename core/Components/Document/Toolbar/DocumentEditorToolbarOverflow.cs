namespace ElviLor.Components.Document.Toolbar;

/// <summary>Whether a toolbar item moves to the overflow menu when the toolbar is too narrow.</summary>
public enum DocumentEditorToolbarOverflow
{
    Auto,
    Show,
    Never,
    Always
}
