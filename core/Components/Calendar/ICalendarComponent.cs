namespace ElviLor.Components.Calendar;

/// <summary>The component of a calendar: its settings are the parameters of its registration.</summary>
public interface ICalendarComponent : ICarbonComponent
{
}

/// <summary>The calendar component that the seed data registers.</summary>
public class CalendarComponent : ICalendarComponent
{
}
