/*
 * Secret record of a client, with an optional expiry.
 */
using ElviLor.Abstractions.Types;

namespace ElviLor.Identity.Entities.Client;

/// <summary>A secret of a client.</summary>
public class CarbonClientSecret : IIdentitySecretRecord
{
    public GuidString Guid { get; set; } = GuidString.NewGuid();

    public GuidString ClientGuid { get; set; }

    public string Value { get; set; }

    public string Description { get; set; }

    public DateTime? Expiration { get; set; }

    /// <summary>
    /// Through IIdentityOwnedRecord, OwnerGuid reads and writes ClientGuid itself.
    /// </summary>
    GuidString IIdentityOwnedRecord.OwnerGuid { get => ClientGuid; set => ClientGuid = value; }
}
