namespace ElviLor.Components.Document.Toolbar;

/// <summary>The editor a page shows a document in.</summary>
public enum DocumentEditorType
{
    Text,
    Ace
}
