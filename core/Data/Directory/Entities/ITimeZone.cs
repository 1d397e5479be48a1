using ElviLor.Abstractions;

namespace ElviLor.Data.Directory.Entities;

/// <summary>A time zone of the reference data.</summary>
public interface ITimeZone : IEntity
{
    string Name { get; }

    string DisplayName { get; }

    TimeSpan UtcOffset { get; }

    string UpdatedBy { get; }

    DateTime UpdatedDate { get; }
}
