/*
 * Maps GuidString properties to text columns and back.
 */
using ElviLor.Abstractions.Types;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace ElviLor.Data;

/// <summary>Stores a GuidString as its text.</summary>
public class GuidStringConverter : ValueConverter<GuidString, string>
{
    /// <summary>
    /// Reading calls the GuidString constructor on the stored text.
    /// </summary>
    public GuidStringConverter() : base(v => v.ToString(), v => new GuidString(v))
    {
    }
}
