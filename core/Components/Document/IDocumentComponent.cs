using ElviLor.Components.Document.Toolbar;

namespace ElviLor.Components.Document;

/// <summary>
/// Works on the content of a document: runs, formats, parses, compiles and validates it. Further
/// commands are public methods of the same shape: bool Name(DocumentDataContext, out result).
/// </summary>
public interface IDocumentComponent : ICarbonComponent
{
    DocumentEditorType EditorType { get; }

    Dictionary<string, object> EditorOptions { get; }

    List<DocumentEditorToolbarItem> ToolbarItems { get; }

    bool Execute(DocumentDataContext context, out IDocumentExecuteResult result);

    bool Format(DocumentDataContext context, out IDocumentFormatResult result);

    bool Parse(DocumentDataContext context, out IDocumentParseResult result);

    bool Compile(DocumentDataContext context, out IDocumentCompileResult result);

    bool Validate(DocumentDataContext context, out IDocumentValidateResult result);
}
