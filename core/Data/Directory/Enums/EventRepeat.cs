namespace ElviLor.Data.Directory.Enums;

/// <summary>How often a calendar event repeats.</summary>
public enum EventRepeat
{
    None,
    Day,
    Week,
    Month,
    Year
}
