/*
 * Gives the engine the current UTC time, read straight from the system clock.
 */
namespace ElviLor.Abstractions.Utils;

/// <summary>The engine's clock.</summary>
public static class SystemClock
{
    public static DateTime UtcNow => DateTime.UtcNow;
}
