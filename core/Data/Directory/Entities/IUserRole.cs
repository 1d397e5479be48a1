namespace ElviLor.Data.Directory.Entities;

/// <summary>A role that a user account holds.</summary>
public interface IUserRole
{
    /// <summary>The role's Guid as text.</summary>
    string RoleId { get; }

    IRole Role { get; }
}
