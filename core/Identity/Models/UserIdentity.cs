using System.ComponentModel.DataAnnotations.Schema;
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Identity.Models;

/// <summary>A user account as the identity database stores it; the password only as its hash.</summary>
public class UserIdentity : IUserAccount, IEnabled
{
    public GuidString Guid { get; set; } = GuidString.NewGuid();

    public string Id => Guid.ToString();

    public string UserName { get; set; }

    public string Email { get; set; }

    public bool EmailConfirmed { get; set; }

    public string PhoneNumber { get; set; }

    public bool PhoneNumberConfirmed { get; set; }

    public bool LockoutEnabled { get; set; }

    /// <summary>An open account is enabled; a closed (locked) one is not.</summary>
    public bool EnabledFlag => !LockoutEnabled;

    public bool IsEnabled => EnabledFlag;

    public GuidString TenantGuid { get; set; }

    public GuidString SourceGuid { get; set; }

    public string PasswordHash { get; set; }

    public string PasswordResetTokenHash { get; set; }

    public DateTime? PasswordResetTokenExpires { get; set; }

    /// <summary>Filled by the identity feature when it hands out the account.</summary>
    [NotMapped]
    public List<UserRole> Roles { get; set; } = new();

    IEnumerable<IUserRole> IUserAccount.Roles => Roles;
}
