using System.Globalization;
using ElviLor.Identity.Extensions;

namespace ElviLor.Extensions;

public static class DateTimeFormatExtensions
{
    /// <summary>The time of day for a user's time on the user's today, else the date, as a list of messages shows it.</summary>
    public static string TimeOrDate(this DateTime value) =>
        value.Date == DateTime.UtcNow.ToUserDateTime().Date ? value.ToString("t", CultureInfo.CurrentCulture) : value.ToString("d", CultureInfo.CurrentCulture);
}
