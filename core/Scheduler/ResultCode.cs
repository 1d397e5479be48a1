namespace ElviLor.Scheduler;

/// <summary>The outcome of a request to the scheduler.</summary>
public enum ResultCode
{
    Success,
    Failure,
    ServiceNotRunning
}

/// <summary>The scheduler's answer to a request, with a message when it did not succeed.</summary>
public class SchedulerResult
{
    public ResultCode Result { get; set; }

    public string ResultMessage { get; set; }
}

/// <summary>Published on the engine's bus when the scheduler's state changes (a job scheduled, run or finished).</summary>
public class SchedulerEvent
{
    public Abstractions.Types.GuidString JobGuid { get; set; }

    public string Action { get; set; }
}
