namespace ElviLor.Models;

/// <summary>The state of a job run.</summary>
public enum StatusState
{
    Pending,
    Queued,
    Running,
    Succeeded,
    Failed
}
