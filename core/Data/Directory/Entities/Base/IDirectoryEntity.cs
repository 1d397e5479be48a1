using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;

namespace ElviLor.Data.Directory.Entities.Base;

/// <summary>A directory record: owned by a tenant, from a source, versioned and audited.</summary>
public interface IDirectoryEntity : IEntity
{
    GuidString TenantGuid { get; set; }

    GuidString SourceGuid { get; set; }

    long Version { get; }

    DateTime VersionStartDate { get; }

    DateTime? VersionEndDate { get; }

    string CreatedBy { get; }

    DateTime CreatedDate { get; }

    string CreatedIpAddress { get; }

    string UpdatedBy { get; }

    DateTime UpdatedDate { get; }

    string UpdatedIpAddress { get; }
}
