using ElviLor.Abstractions.Types;

namespace ElviLor.Abstractions;

/// <summary>Every stored record, known by its Guid.</summary>
public interface IEntity
{
    GuidString Guid { get; }
}
