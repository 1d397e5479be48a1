using System.Globalization;

namespace ElviLor.Extensions;

public static class DateTimeFormatExtensions
{
    /// <summary>The time of day for a time today, else the date, as a list of messages shows it.</summary>
    public static string TimeOrDate(this DateTime value) =>
        value.Date == DateTime.Today ? value.ToString("t", CultureInfo.CurrentCulture) : value.ToString("d", CultureInfo.CurrentCulture);
}
