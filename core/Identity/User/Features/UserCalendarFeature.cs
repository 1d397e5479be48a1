/*
 * Reads calendars for everyone but calendar events only for the signed-in user (Me), and writes
 * events through the base class's Write. Adding takes two steps: AddCalendarEvent only builds the
 * object, and UpdateCalendarEvent decides whether to insert or update it.
 */
using ElviLor.Abstractions.Exceptions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Model;
using ElviLor.Features.Directory;

namespace ElviLor.Identity.User.Features;

/// <summary>The directory's calendars, and in them the events of the signed-in user.</summary>
public class UserCalendarFeature : UserFeature, IUserCalendarFeature, IUserCalendarEventFeature
{
    public UserCalendarFeature(IDirectoryCarbonFeature directory) : base(directory)
    {
    }

    public IEnumerable<ICalendar> GetCalendars() => Read<Calendar>(x => true);

    public ICalendar GetCalendarByGuid(GuidString guid) => Read<Calendar>(x => x.Guid == guid).FirstOrDefault();

    public IEnumerable<ICalendarEvent> GetCalendarEvents()
    {
        var me = Me;
        return Read<CalendarEvent>(x => x.UserAccountGuid == me);
    }

    /// <summary>
    /// Goes through GetCalendarEvents, so another user's event gives null.
    /// </summary>
    public ICalendarEvent GetCalendarEventByGuid(GuidString guid) => GetCalendarEvents().FirstOrDefault(x => x.Guid == guid);

    /// <summary>A new event of the signed-in user; the UpdateCalendarEvent that fills it in stores it, once it passes the checks.</summary>
    public bool AddCalendarEvent(GuidString calendarGuid, string name, DateTime startDate, out ICalendarEvent calendarEvent)
    {
        calendarEvent = new CalendarEvent { CalendarGuid = calendarGuid, Name = name, StartDate = startDate, UserAccountGuid = Me };
        return true;
    }

    public void UpdateCalendarEvent(ICalendarEvent calendarEvent)
    {
        // Checked first, so a bad range is refused before any lookup; an equal start and end pass.
        if (calendarEvent.EndDate < calendarEvent.StartDate)
            throw new CarbonException("An event cannot end before it starts.");
        // New means a concrete CalendarEvent owned by Me whose GUID is not stored for anyone yet;
        // any other event must already be one of Me's, or it is refused.
        var isNew = calendarEvent is CalendarEvent { } added && added.UserAccountGuid == Me && Read<CalendarEvent>(x => x.Guid == calendarEvent.Guid).Count == 0;
        if (!isNew && GetCalendarEventByGuid(calendarEvent.Guid) == null)
            throw new CarbonException("The event is not one of yours.");
        Write(db => { if (isNew) db.Add(calendarEvent); else db.Update(calendarEvent); });
    }

    public void DeleteCalendarEvent(GuidString guid)
    {
        // An unknown or foreign GUID does nothing.
        if (GetCalendarEventByGuid(guid) is { } calendarEvent)
            Write(db => db.Remove(calendarEvent));
    }
}
