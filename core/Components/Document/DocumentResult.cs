namespace ElviLor.Components.Document;

/// <summary>What a document command produced and what it says about it.</summary>
public interface IDocumentResult
{
    object Output { get; }

    string Message { get; }
}

public interface IDocumentExecuteResult : IDocumentResult
{
}

public interface IDocumentFormatResult : IDocumentResult
{
}

public interface IDocumentParseResult : IDocumentResult
{
}

public interface IDocumentCompileResult : IDocumentResult
{
}

public interface IDocumentValidateResult : IDocumentResult
{
}

/// <summary>The result of any document command.</summary>
public record DocumentResult(object Output, string Message)
    : IDocumentExecuteResult, IDocumentFormatResult, IDocumentParseResult, IDocumentCompileResult, IDocumentValidateResult;
