/*
 * Ties a user account GUID to a role GUID under its own fresh GUID; the Role object travels along
 * but is not mapped to storage.
 */
using System.ComponentModel.DataAnnotations.Schema;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Identity.Models;

/// <summary>That a user account holds a role.</summary>
public class UserRole : IUserRole
{
    public GuidString Guid { get; set; } = GuidString.NewGuid();

    public GuidString UserGuid { get; set; }

    public GuidString RoleGuid { get; set; }

    /// <summary>
    /// RoleGuid as a string, computed again on every read.
    /// </summary>
    public string RoleId => RoleGuid.ToString();

    [NotMapped]
    public Role Role { get; set; }

    IRole IUserRole.Role => Role;
}
