namespace ElviLor.Abstractions.Utils;

/// <summary>Typed helpers for the enum T.</summary>
public static class Enum<T> where T : struct, Enum
{
    /// <summary>The member of T named by the text, ignoring case.</summary>
    public static T Parse(string value) => Enum.Parse<T>(value, true);
}
