using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;

namespace ElviLor.Data.Directory.Entities;

/// <summary>A user account that signs in.</summary>
public interface IUserAccount : IEntity
{
    /// <summary>The account's Guid as text.</summary>
    string Id { get; }

    string UserName { get; }

    string Email { get; }

    bool EmailConfirmed { get; set; }

    string PhoneNumber { get; set; }

    bool PhoneNumberConfirmed { get; set; }

    /// <summary>True while the account may not sign in.</summary>
    bool LockoutEnabled { get; }

    GuidString TenantGuid { get; }

    GuidString SourceGuid { get; set; }

    IEnumerable<IUserRole> Roles { get; }
}
