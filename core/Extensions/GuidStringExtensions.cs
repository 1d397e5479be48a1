using ElviLor.Abstractions.Types;

namespace ElviLor.Extensions;

public static class GuidStringExtensions
{
    /// <summary>True for no guid or the empty guid.</summary>
    public static bool IsNullOrEmpty(this GuidString? value) => value is null || value.Value.IsEmpty;
}
