using ElviLor.Abstractions;

namespace ElviLor.Data.Directory.Entities;

/// <summary>A country of the reference data.</summary>
public interface ICountry : IEntity
{
    string Name { get; }

    string IsoCode2 { get; }

    string UpdatedBy { get; }

    DateTime UpdatedDate { get; }
}
