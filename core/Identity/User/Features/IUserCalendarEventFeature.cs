using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Identity.User.Features;

/// <summary>The signed-in user's calendar events.</summary>
public interface IUserCalendarEventFeature
{
    IEnumerable<ICalendarEvent> GetCalendarEvents();

    ICalendarEvent GetCalendarEventByGuid(GuidString guid);

    bool AddCalendarEvent(GuidString calendarGuid, string name, DateTime startDate, out ICalendarEvent calendarEvent);

    /// <summary>Saves the event; one that ends before it starts is refused.</summary>
    void UpdateCalendarEvent(ICalendarEvent calendarEvent);

    void DeleteCalendarEvent(GuidString guid);
}
