using ElviLor.Abstractions;

namespace ElviLor.Data.Directory.Entities;

/// <summary>A culture of the reference data.</summary>
public interface ICulture : IEntity
{
    string Name { get; }

    string DisplayName { get; }

    string Iso2Code { get; }

    string UpdatedBy { get; }

    DateTime UpdatedDate { get; }
}
