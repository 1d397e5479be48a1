/*
 * Carries one solution item from the solution component to the web layer. The JsonProperty names
 * fix the camel-case keys, and ItemType is written as its name rather than its number.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Enums;
using ElviLor.Solution;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ElviLor.Components.Solution;

/// <summary>An opened solution item as the solution component returns it, in the JSON shape of the web layer's tree items.</summary>
public class SolutionDetail : ISolutionDetailModel
{
    [JsonProperty("solutionItemGuid")]
    public GuidString? SolutionItemGuid { get; set; }

    [JsonProperty("parentSolutionItemGuid")]
    public GuidString? ParentSolutionItemGuid { get; set; }

    [JsonProperty("componentGuid")]
    public GuidString ComponentGuid { get; set; }

    [JsonProperty("sequence")]
    public int? Sequence { get; set; }

    [JsonProperty("itemType")]
    [JsonConverter(typeof(StringEnumConverter))]
    public SolutionItemType ItemType { get; set; }

    [JsonProperty("text")]
    public string Text { get; set; }

    [JsonProperty("data")]
    public string Data { get; set; }

    /// <summary>
    /// SolutionObjectGuid is serialized under the key objectGuid, not under its own name.
    /// </summary>
    [JsonProperty("objectGuid")]
    public GuidString SolutionObjectGuid { get; set; }

    /// <summary>
    /// Arguments has no JsonProperty, so it keeps its own name when serialized. It starts as an
    /// empty dictionary rather than null.
    /// </summary>
    public IDictionary<string, object> Arguments { get; set; } = new Dictionary<string, object>();
}
