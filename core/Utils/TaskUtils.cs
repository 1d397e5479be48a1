namespace ElviLor.Utils;

/// <summary>Work started in the background.</summary>
public static class TaskUtils
{
    /// <summary>Runs the action on the thread pool; the caller does not wait for it.</summary>
    public static Task InvokeAsync(Action action) => Task.Run(action);
}
