/*
 * Copies a log entry into get-only properties for display: the constructor reads the eight values
 * from the ICarbonLog once, so a null log throws there, and nothing on the model can be changed
 * afterwards.
 */
using System;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Logging.Entities;

namespace ElviLor.Web.Models;

/// <summary>An entry of the system log as the system log screen shows it.</summary>
public class EngineSystemLogModel
{
    public EngineSystemLogModel(ICarbonLog log)
    {
        Guid = log.Guid;
        LogId = log.LogId;
        LogDate = log.LogDate;
        Level = log.Level;
        Logger = log.Logger;
        Thread = log.Thread;
        Message = log.Message;
        Reason = log.Reason;
    }

    public GuidString Guid { get; }

    public int LogId { get; }

    public DateTime LogDate { get; }

    public string Level { get; }

    public string Logger { get; }

    public string Thread { get; }

    public string Message { get; }

    public string Reason { get; }
}
