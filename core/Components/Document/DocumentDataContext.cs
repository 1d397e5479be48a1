namespace ElviLor.Components.Document;

/// <summary>The content of a document as an editor holds it.</summary>
public interface IDocumentContext
{
    string Content { get; set; }
}

/// <summary>A document's content, its cooked (compiled) form, and the parameters of its record.</summary>
public class DocumentDataContext : IDocumentContext
{
    public DocumentDataContext(Dictionary<string, object> parameters)
    {
        Parameters = parameters ?? new Dictionary<string, object>();
    }

    public Dictionary<string, object> Parameters { get; }

    public string Content { get; set; }

    public string CookedContent { get; set; }
}
