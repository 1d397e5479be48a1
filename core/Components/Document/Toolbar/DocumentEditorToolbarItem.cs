/*
 * Describes toolbar items in the JSON shape the page toolbar reads. The JsonProperty names fix the
 * lower-case keys, and the two enums are written as names rather than numbers. The shared items in
 * DocumentEditorToolbarItems are built anew on every read, so a caller can change one without
 * affecting other editors.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ElviLor.Components.Document.Toolbar;

/// <summary>An item of an editor's toolbar, in the page toolbar's names.</summary>
public class DocumentEditorToolbarItem
{
    [JsonProperty("id")]
    public string Id { get; set; }

    /// <summary>
    /// The true passed to StringEnumConverter writes camel-case names, so ButtonGroup is sent as
    /// buttonGroup.
    /// </summary>
    [JsonProperty("type"), JsonConverter(typeof(StringEnumConverter), true)]
    public DocumentEditorToolbarItemType Type { get; set; }

    [JsonProperty("text")]
    public string Text { get; set; }

    [JsonProperty("template")]
    public string Template { get; set; }

    [JsonProperty("click")]
    public string Click { get; set; }

    /// <summary>
    /// Overflow is written the same way as Type. An item that never sets it sends the enum's
    /// default member.
    /// </summary>
    [JsonProperty("overflow"), JsonConverter(typeof(StringEnumConverter), true)]
    public DocumentEditorToolbarOverflow Overflow { get; set; }

    [JsonProperty("buttons")]
    public List<DocumentEditorToolbarItemButton> Buttons { get; set; }
}

/// <summary>A button of a toolbar button group.</summary>
public class DocumentEditorToolbarItemButton
{
    [JsonProperty("id")]
    public string Id { get; set; }

    [JsonProperty("text")]
    public string Text { get; set; }

    [JsonProperty("group")]
    public string Group { get; set; }

    [JsonProperty("enable")]
    public bool Enable { get; set; }

    [JsonProperty("click")]
    public string Click { get; set; }
}

/// <summary>Toolbar items that editors share.</summary>
public static class DocumentEditorToolbarItems
{
    /// <summary>
    /// A separator sets only its type, so every other field is serialized as null or its default.
    /// </summary>
    public static DocumentEditorToolbarItem ToolbarSeparator => new() { Type = DocumentEditorToolbarItemType.Separator };

    /// <summary>Shows and hides the output panel.</summary>
    public static DocumentEditorToolbarItem OutputButton => new()
    {
        Id = "output-btn",
        Type = DocumentEditorToolbarItemType.Button,
        Text = "<i class='fa fa-terminal'></i> Output",
        Overflow = DocumentEditorToolbarOverflow.Show,
        Click = "editor.toggleOutput();"
    };
}
