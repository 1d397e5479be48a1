using ElviLor.Abstractions;

namespace ElviLor.Data.Logging.Entities;

/// <summary>An entry of the system log, as CarbonLogger wrote it.</summary>
public interface ICarbonLog : IEntity
{
    int LogId { get; }

    DateTime LogDate { get; }

    string Level { get; }

    string Logger { get; }

    string Thread { get; }

    string Message { get; }

    string Reason { get; }
}
