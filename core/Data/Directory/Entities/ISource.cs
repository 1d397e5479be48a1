using ElviLor.Abstractions;

namespace ElviLor.Data.Directory.Entities;

/// <summary>Where directory records come from.</summary>
public interface ISource : IEntity
{
    string Name { get; }

    string UpdatedBy { get; }

    DateTime UpdatedDate { get; }
}
