using ElviLor.Abstractions.Types;
using ElviLor.ViewModel;

namespace ElviLor.Components.Solution;

/// <summary>The existing directory objects of one kind, read afresh each time, to pick one to add to a solution.</summary>
public class DirectoryObjectList : Observable, IListOfValuesVM
{
    public DirectoryObjectList(string objectType)
    {
        ObjectType = objectType;
    }

    public string ObjectType { get; }

    public bool DataChanged
    {
        get => Get<bool>();
        set => Set(value);
    }

    /// <summary>Guid and name of each object, by name.</summary>
    public List<KeyValuePair<GuidString, string>> Items => SolutionComponent.ObjectsOf(ObjectType)
        .Select(x => new KeyValuePair<GuidString, string>(x.Guid, x.Name)).OrderBy(x => x.Value).ToList();
}
