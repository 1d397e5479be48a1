/*
 * A time zone record with name, display name and UTC offset. New instances start enabled, and
 * IsEnabled mirrors EnabledFlag.
 */
using ElviLor.Abstractions;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class TimeZone : Record, ITimeZone, IEnabled
{
    public string Name { get; set; }

    public string DisplayName { get; set; }

    public TimeSpan UtcOffset { get; set; }

    public bool EnabledFlag { get; set; } = true;

    public bool IsEnabled => EnabledFlag;
}
