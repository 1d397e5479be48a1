/*
 * Type and value of one claim held by a user.
 */
using ElviLor.Abstractions.Types;

namespace ElviLor.Identity.Entities;

/// <summary>A claim of a user.</summary>
public class CarbonUserClaim : IIdentityClaimRecord
{
    public GuidString Guid { get; set; } = GuidString.NewGuid();

    public GuidString UserGuid { get; set; }

    public string Type { get; set; }

    public string Value { get; set; }

    /// <summary>
    /// OwnerGuid is the same field as UserGuid, so generic owner code moves the claim between
    /// users.
    /// </summary>
    GuidString IIdentityOwnedRecord.OwnerGuid { get => UserGuid; set => UserGuid = value; }
}
