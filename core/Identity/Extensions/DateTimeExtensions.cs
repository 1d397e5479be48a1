namespace ElviLor.Identity.Extensions;

/// <summary>
/// Moves times between UTC, as stored, and the time zone of the signed-in user. A time without a zone
/// (DateTimeKind.Unspecified, as a page sends it) is the user's time; one with a zone is that instant.
/// </summary>
public static class DateTimeExtensions
{
    /// <summary>The time zone of the signed-in user; UTC while none is known.</summary>
    public static Func<TimeZoneInfo> UserTimeZone { get; set; } = () => TimeZoneInfo.Utc;

    public static DateTime ToUserDateTime(this DateTime value) => value.Kind == DateTimeKind.Unspecified ? value :
        DateTime.SpecifyKind(TimeZoneInfo.ConvertTime(value, UserTimeZone() ?? TimeZoneInfo.Utc), DateTimeKind.Unspecified);

    public static DateTime? ToUserDateTime(this DateTime? value) => value?.ToUserDateTime();

    public static DateTime FromUserDateTime(this DateTime value) => value.Kind != DateTimeKind.Unspecified ? value.ToUniversalTime() :
        TimeZoneInfo.ConvertTimeToUtc(value, UserTimeZone() ?? TimeZoneInfo.Utc);

    public static DateTime? FromUserDateTime(this DateTime? value) => value?.FromUserDateTime();
}
