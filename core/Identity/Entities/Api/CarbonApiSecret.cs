/*
 * Secret record of an API resource, with an optional expiry.
 */
using ElviLor.Abstractions.Types;

namespace ElviLor.Identity.Entities.Api;

/// <summary>A secret of an API resource.</summary>
public class CarbonApiSecret : IIdentitySecretRecord
{
    public GuidString Guid { get; set; } = GuidString.NewGuid();

    public GuidString ApiResourceGuid { get; set; }

    public string Value { get; set; }

    public string Description { get; set; }

    public DateTime? Expiration { get; set; }

    /// <summary>
    /// Through IIdentityOwnedRecord, OwnerGuid reads and writes ApiResourceGuid itself.
    /// </summary>
    GuidString IIdentityOwnedRecord.OwnerGuid { get => ApiResourceGuid; set => ApiResourceGuid = value; }
}
