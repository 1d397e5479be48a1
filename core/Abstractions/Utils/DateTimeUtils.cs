namespace ElviLor.Abstractions.Utils;

/// <summary>Date and time arithmetic on the engine's clock.</summary>
public static class DateTimeUtils
{
    public static TimeSpan Duration(DateTime since) => SystemClock.UtcNow - since;
}
