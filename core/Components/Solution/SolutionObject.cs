/*
 * Describes one kind of object in a solution's catalogue. The delete callback and the list view
 * model are kept out of JSON, so only the plain fields are serialized.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Solution;
using ElviLor.ViewModel;
using Newtonsoft.Json;

namespace ElviLor.Components.Solution;

/// <summary>A kind of directory object in a solution's catalogue.</summary>
public class SolutionObject : ISolutionObjectModel
{
    public GuidString ObjectGuid { get; set; }

    public string ObjectType { get; set; }

    public string Text { get; set; }

    /// <summary>
    /// A new object is visible unless told otherwise.
    /// </summary>
    public bool IsVisible { get; set; } = true;

    [JsonIgnore]
    public Action<GuidString> DeleteAction { get; set; }

    [JsonIgnore]
    public IListOfValuesVM ListOfValuesVM { get; set; }
}
