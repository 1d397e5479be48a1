using ElviLor.Abstractions.Types;

namespace ElviLor.Models;

/// <summary>A tag as a screen shows it.</summary>
public class TagModel
{
    public GuidString Guid { get; set; }

    public string Name { get; set; }
}
