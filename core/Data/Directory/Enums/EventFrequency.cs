namespace ElviLor.Data.Directory.Enums;

/// <summary>The frequency of a repeating calendar event.</summary>
public enum EventFrequency
{
    Daily,
    Weekly,
    Monthly,
    Yearly
}
