/*
 * Implements ICalendarEvent as a Record with plain auto-properties and adds a UserAccountGuid that
 * the interface does not declare.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Enums;

namespace ElviLor.Data.Directory.Model;

public class CalendarEvent : Record, ICalendarEvent
{
    public bool AllDayFlag { get; set; }

    /// <summary>
    /// BackgroundColor and CalendarGuid get setters here although ICalendarEvent exposes them
    /// get-only, so only code holding the class itself can change them.
    /// </summary>
    public string BackgroundColor { get; set; }

    public GuidString CalendarGuid { get; set; }

    public string Description { get; set; }

    public DateTime? EndDate { get; set; }

    public EventRepeat EventRepeat { get; set; }

    public bool IsPublicFlag { get; set; }

    public string Name { get; set; }

    public string Notes { get; set; }

    public DateTime? StartDate { get; set; }

    /// <summary>The user whose event this is.</summary>
    public GuidString UserAccountGuid { get; set; }
}
