namespace ElviLor.Utils;

/// <summary>Expression helpers that the data source editor imports statically; it holds none yet.</summary>
public static class Expressions
{
}
