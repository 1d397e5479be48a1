/*
 * Every action parses the content through Run. A JSON error then becomes a failed result carrying
 * the reader's message instead of an exception. Format and Compile also write their output back
 * onto the context, into Content and CookedContent respectively. Each toolbar button calls the
 * editor view model's method named after the button's command, so each command text must match
 * such a method. EditorOptions and ToolbarItems build new objects on every read.
 */
using ElviLor.Components.Document.Toolbar;
using ElviLor.Enums;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ElviLor.Components.Document;

/// <summary>
/// A JSON document. Validate checks it, Format indents it, Compile writes it without spaces as its
/// cooked form, Parse lists the path of every value, and Execute selects the values at the JSON
/// path in the record's parameter Path (the whole document without one).
/// </summary>
public class JsonDocumentComponent : IDocumentComponent
{
    public DocumentEditorType EditorType => DocumentEditorType.Ace;

    public Dictionary<string, object> EditorOptions => new() { { "mode", DocumentEditorMode.Json } };

    public List<DocumentEditorToolbarItem> ToolbarItems => new()
    {
        Button("format-btn", "fa-indent", "Format"),
        Button("validate-btn", "fa-check", "Validate"),
        Button("execute-btn", "fa-play", "Execute"),
        DocumentEditorToolbarItems.ToolbarSeparator,
        DocumentEditorToolbarItems.OutputButton
    };

    public bool Execute(DocumentDataContext context, out IDocumentExecuteResult result)
    {
        // If Path is missing, null or empty, the root "$" is selected.
        var path = context.Parameters.TryGetValue("Path", out var value) ? value?.ToString() : null;
        var done = Run(context, token =>
        {
            // Matches are always wrapped in a JSON array. With no Path there is one match, so the
            // output is an array holding the whole document.
            var selected = token.SelectTokens(string.IsNullOrEmpty(path) ? "$" : path).ToList();
            return new DocumentResult(new JArray(selected).ToString(Formatting.Indented), $"{selected.Count} value(s) selected.");
        }, out var outcome);
        result = outcome;
        return done;
    }

    public bool Format(DocumentDataContext context, out IDocumentFormatResult result)
    {
        var done = Run(context, token =>
        {
            // This replaces the user's content with the indented form. On a parse error, Run
            // leaves before this point, so the content is unchanged.
            context.Content = token.ToString(Formatting.Indented);
            return new DocumentResult(null, "Formatted.");
        }, out var outcome);
        result = outcome;
        return done;
    }

    public bool Parse(DocumentDataContext context, out IDocumentParseResult result)
    {
        var done = Run(context, token =>
        {
            // "$..*" visits every descendant, and only leaf values are kept. For {"a":[1,2]} the
            // two lines are a[0] and a[1].
            var paths = token.SelectTokens("$..*").Where(x => x is JValue).Select(x => x.Path).ToList();
            return new DocumentResult(string.Join(Environment.NewLine, paths), $"{paths.Count} value(s).");
        }, out var outcome);
        result = outcome;
        return done;
    }

    public bool Compile(DocumentDataContext context, out IDocumentCompileResult result)
    {
        var done = Run(context, token =>
        {
            context.CookedContent = token.ToString(Formatting.None);
            return new DocumentResult(context.CookedContent, "Compiled.");
        }, out var outcome);
        result = outcome;
        return done;
    }

    public bool Validate(DocumentDataContext context, out IDocumentValidateResult result)
    {
        // Validating is only the parse done in Run; the work ignores the token.
        var done = Run(context, _ => new DocumentResult(null, "Valid JSON."), out var outcome);
        result = outcome;
        return done;
    }

    /// <summary>Reads the content as JSON and does the work; text that is not JSON gives the reader's error.</summary>
    private static bool Run(DocumentDataContext context, Func<JToken, DocumentResult> work, out DocumentResult result)
    {
        try
        {
            // Null content is parsed as an empty string. The reader rejects it, so the result is a
            // failed result with a message rather than a null reference error.
            result = work(JToken.Parse(context.Content ?? ""));
            return true;
        }
        catch (JsonException e)
        {
            // A malformed JSON path in Execute also raises JsonException, so it too ends as a
            // failed result instead of escaping.
            result = new DocumentResult(null, e.Message);
            return false;
        }
    }

    /// <summary>
    /// Text is markup with the given fa icon class before the command name. Click calls the view
    /// model method of that name with true.
    /// </summary>
    private static DocumentEditorToolbarItem Button(string id, string icon, string command) => new()
    {
        Id = id,
        Type = DocumentEditorToolbarItemType.Button,
        Text = $"<i class='fa {icon}'></i> {command}",
        Click = $"editor.viewModel().{command}(true);"
    };
}
