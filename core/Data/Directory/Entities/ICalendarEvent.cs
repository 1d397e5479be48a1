/*
 * Declares one calendar event with a name, description, notes, nullable start and end dates, an
 * all-day flag, a repeat setting and a public flag.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Enums;

namespace ElviLor.Data.Directory.Entities;

public interface ICalendarEvent : IEntity
{
    bool AllDayFlag { get; set; }

    /// <summary>
    /// BackgroundColor and CalendarGuid are get-only through this interface, so holders of
    /// ICalendarEvent cannot change them.
    /// </summary>
    string BackgroundColor { get; }

    GuidString CalendarGuid { get; }

    string Description { get; set; }

    DateTime? EndDate { get; set; }

    EventRepeat EventRepeat { get; set; }

    bool IsPublicFlag { get; set; }

    string Name { get; set; }

    string Notes { get; set; }

    DateTime? StartDate { get; set; }
}
