using ElviLor.Abstractions.Types;

namespace ElviLor.Solution;

/// <summary>An opened solution item: its arguments, the object it links to and that object's data.</summary>
public interface ISolutionDetailModel : ISolutionItemModel
{
    string Data { get; set; }

    GuidString SolutionObjectGuid { get; set; }

    IDictionary<string, object> Arguments { get; set; }
}
