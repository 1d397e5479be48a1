namespace ElviLor.Logging;

/// <summary>
/// The engine's log. An entry is made with CreateFromException, Debug or Error and written with
/// Log(); the Log* methods write at once. Writers receive every entry written.
/// </summary>
public static class CarbonLogger
{
    public static event Action<CarbonLogEntry> Writers;

    public static CarbonLogEntry CreateFromException(Exception exception, int code = 0) =>
        new("Error", exception.Message, code, exception);

    public static CarbonLogEntry Debug(string message, int code = 0) => new("Debug", message, code, null);

    public static CarbonLogEntry Error(string message, int code = 0) => new("Error", message, code, null);

    public static void LogDebug(string message) => Debug(message).Log();

    public static void LogTrace(string message) => new CarbonLogEntry("Trace", message, 0, null).Log();

    public static void LogInfo(string message) => new CarbonLogEntry("Information", message, 0, null).Log();

    public static void LogError(string message) => Error(message).Log();

    public static void LogException(Exception exception) => CreateFromException(exception).Log();

    internal static void Write(CarbonLogEntry entry) => Writers?.Invoke(entry);
}

/// <summary>One entry of the engine's log.</summary>
public class CarbonLogEntry
{
    public CarbonLogEntry(string level, string message, int code, Exception exception)
    {
        Level = level;
        Message = message;
        Code = code;
        Exception = exception;
    }

    public DateTime Date { get; } = DateTime.UtcNow;

    public string Level { get; }

    public string Message { get; }

    public int Code { get; }

    public Exception Exception { get; }

    public CarbonLogEntry Log()
    {
        CarbonLogger.Write(this);
        return this;
    }
}
