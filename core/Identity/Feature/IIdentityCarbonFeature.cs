using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Identity;

namespace ElviLor.Identity.Feature;

/// <summary>The user accounts and their roles, passwords and sign-in; clients and resources through the context.</summary>
public interface IIdentityCarbonFeature
{
    IIdentityDbContext GetContext();

    IUserAccount GetUserAccountByGuid(GuidString guid);

    IEnumerable<IUserAccount> GetAllUsers();

    IEnumerable<string> GetUserRolesByAccountGuid(GuidString guid);

    /// <summary>A one-time token that lets the account's password be set, or null for an unknown account.</summary>
    string GetResetPasswordTokenByGuid(GuidString guid);

    IdentityOperationResult TryChangePasswordWithToken(GuidString guid, string token, string password);

    /// <summary>Creates a user account, with a client account in the directory of the same tenant and source.</summary>
    IdentityOperationResult TrySaveUserWithClientAccount(string userName, string password, string email, bool allowLogin, GuidString tenantGuid, GuidString sourceGuid);

    /// <summary>Renames the account; a name another account has (in any case) is refused.</summary>
    IdentityOperationResult ChangeUsername(GuidString guid, string userName);

    /// <summary>Deletes the account with its role links and the client account made with it.</summary>
    void DeleteUser(GuidString guid);

    void ChangeEmail(GuidString guid, string email);

    void ReopenAccount(GuidString guid);

    void CloseAccount(GuidString guid);

    void Update(IUserAccount account);

    void AddRoleToAccountByGuid(GuidString guid, string roleName);

    void RemoveRoleFromAccountByGuid(GuidString guid, GuidString roleGuid);

    /// <summary>The principal of an open account whose password matches, else null.</summary>
    CarbonPrincipal SignIn(string userName, string password, string authenticationType);

    /// <summary>Sets a new password when the current one matches.</summary>
    bool ChangePassword(GuidString guid, string currentPassword, string newPassword);
}
