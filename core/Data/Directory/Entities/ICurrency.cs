using ElviLor.Abstractions;

namespace ElviLor.Data.Directory.Entities;

/// <summary>A currency of the reference data.</summary>
public interface ICurrency : IEntity
{
    string Name { get; }

    string Code { get; }

    string Symbol { get; }

    string UpdatedBy { get; }

    DateTime UpdatedDate { get; }
}
