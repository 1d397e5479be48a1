using ElviLor.Abstractions.Types;
using ElviLor.ViewModel;

namespace ElviLor.Solution;

/// <summary>A kind of object a solution can hold, with the list of the existing ones.</summary>
public interface ISolutionObjectModel
{
    GuidString ObjectGuid { get; set; }

    string ObjectType { get; set; }

    string Text { get; set; }

    bool IsVisible { get; set; }

    Action<GuidString> DeleteAction { get; set; }

    IListOfValuesVM ListOfValuesVM { get; set; }
}
