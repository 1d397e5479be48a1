/*
 * Row of one log entry, keyed by a Guid made on construction.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Data.Logging.Entities;

namespace ElviLor.Data.Logging.Model;

/// <summary>The stored row of a log entry.</summary>
public class CarbonLog : ICarbonLog
{
    public GuidString Guid { get; set; } = GuidString.NewGuid();

    /// <summary>
    /// LogId is a separate number that stays 0 unless set.
    /// </summary>
    public int LogId { get; set; }

    public DateTime LogDate { get; set; }

    public string Level { get; set; }

    public string Logger { get; set; }

    public string Thread { get; set; }

    public string Message { get; set; }

    public string Reason { get; set; }
}
