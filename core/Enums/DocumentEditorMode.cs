namespace ElviLor.Enums;

/// <summary>The language an editor highlights.</summary>
public enum DocumentEditorMode
{
    Text,
    Sql,
    Json,
    Xml,
    CSharp,
    JavaScript
}
