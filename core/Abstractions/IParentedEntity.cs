using ElviLor.Abstractions.Types;

namespace ElviLor.Abstractions;

/// <summary>A record that hangs under another of its kind; trees are built from it.</summary>
public interface IParentedEntity
{
    GuidString? ParentGuid { get; }
}
