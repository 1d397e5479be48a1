/*
 * Base for versioned directory records. Each row carries tenant and source Guids, a version number
 * with start and end dates, and who created or updated it and from which IP address.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;

namespace ElviLor.Data.Directory.Model;

/// <summary>The columns of a directory record: tenant, source, version and audit.</summary>
public abstract class DirectoryRecord : Record, IDirectoryEntity
{
    public GuidString TenantGuid { get; set; }

    public GuidString SourceGuid { get; set; }

    public long Version { get; set; }

    /// <summary>
    /// VersionStartDate and CreatedDate default to the UTC time the object is constructed, not the
    /// time it is saved.
    /// </summary>
    public DateTime VersionStartDate { get; set; } = DateTime.UtcNow;

    public DateTime? VersionEndDate { get; set; }

    public string CreatedBy { get; set; }

    public DateTime CreatedDate { get; set; } = DateTime.UtcNow;

    public string CreatedIpAddress { get; set; }

    public string UpdatedIpAddress { get; set; }
}
