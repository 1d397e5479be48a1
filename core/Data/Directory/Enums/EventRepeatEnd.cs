namespace ElviLor.Data.Directory.Enums;

/// <summary>When a repeating calendar event stops.</summary>
public enum EventRepeatEnd
{
    Never,
    After,
    OnDate
}
