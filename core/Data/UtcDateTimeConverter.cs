using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace ElviLor.Data;

/// <summary>The store keeps UTC: a time read back is marked as UTC.</summary>
public class UtcDateTimeConverter : ValueConverter<DateTime, DateTime>
{
    public UtcDateTimeConverter() : base(v => v, v => DateTime.SpecifyKind(v, DateTimeKind.Utc))
    {
    }
}
