namespace ElviLor.Identity.Extensions;

/// <summary>Moves times between UTC, as stored, and the time zone of the signed-in user.</summary>
public static class DateTimeExtensions
{
    /// <summary>The time zone of the signed-in user; UTC while none is known.</summary>
    public static Func<TimeZoneInfo> UserTimeZone { get; set; } = () => TimeZoneInfo.Utc;

    public static DateTime ToUserDateTime(this DateTime value) =>
        TimeZoneInfo.ConvertTimeFromUtc(DateTime.SpecifyKind(value, DateTimeKind.Utc), UserTimeZone() ?? TimeZoneInfo.Utc);

    public static DateTime? ToUserDateTime(this DateTime? value) => value?.ToUserDateTime();

    public static DateTime FromUserDateTime(this DateTime value) =>
        TimeZoneInfo.ConvertTimeToUtc(DateTime.SpecifyKind(value, DateTimeKind.Unspecified), UserTimeZone() ?? TimeZoneInfo.Utc);

    public static DateTime? FromUserDateTime(this DateTime? value) => value?.FromUserDateTime();
}
