/*
 * Type and value of one claim held by a role.
 */
using ElviLor.Abstractions.Types;

namespace ElviLor.Identity.Entities;

/// <summary>A claim of a role.</summary>
public class CarbonRoleClaim : IIdentityClaimRecord
{
    public GuidString Guid { get; set; } = GuidString.NewGuid();

    public GuidString RoleGuid { get; set; }

    public string Type { get; set; }

    public string Value { get; set; }

    /// <summary>
    /// OwnerGuid is the same field as RoleGuid, so generic owner code moves the claim between
    /// roles.
    /// </summary>
    GuidString IIdentityOwnedRecord.OwnerGuid { get => RoleGuid; set => RoleGuid = value; }
}
