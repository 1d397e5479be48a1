using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;

namespace ElviLor.Data.Directory.Model;

/// <summary>The columns every stored record has: its key and who changed it last.</summary>
public abstract class Record : IEntity
{
    public GuidString Guid { get; set; } = GuidString.NewGuid();

    public string UpdatedBy { get; set; }

    public DateTime UpdatedDate { get; set; } = DateTime.UtcNow;
}
