using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Identity.User.Features;

/// <summary>The calendars the signed-in user can put events in.</summary>
public interface IUserCalendarFeature
{
    IEnumerable<ICalendar> GetCalendars();

    ICalendar GetCalendarByGuid(GuidString guid);
}
