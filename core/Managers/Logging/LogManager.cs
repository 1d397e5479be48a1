/*
 * Returns a logger identified by the type's full name; as records, two loggers with equal names
 * compare equal.
 */
using ElviLor.Abstractions.Logging;

namespace ElviLor.Managers.Logging;

/// <summary>Hands out named loggers.</summary>
public static class LogManager
{
    public static ILog GetLogger(Type type) => new NamedLog(type.FullName);

    private sealed record NamedLog(string Name) : ILog;
}
