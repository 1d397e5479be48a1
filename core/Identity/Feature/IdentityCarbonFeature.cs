/*
 * Manages user accounts on the identity database. It covers creating accounts with a linked
 * directory client account, signing in, passwords and reset tokens, user names, lockout and roles.
 * Every method opens its own IdentityDbContext from the stored connection string and disposes it
 * before returning. Most single-user edits go through Change, which loads the account, runs the
 * edit and commits. Creating and deleting an account also touch the directory through its own
 * context, after the identity changes are committed.
 */
using System.Security.Claims;
using System.Security.Cryptography;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Identity;
using ElviLor.Features.Directory;
using ElviLor.Identity.Models;
using Microsoft.AspNetCore.Identity;
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Identity.Feature;

/// <summary>
/// The identity database on SQLite. Passwords and reset tokens are kept only as hashes made by the
/// framework's password hasher.
/// </summary>
public class IdentityCarbonFeature : IIdentityCarbonFeature, IDisposable
{
    /// <summary>
    /// Reset tokens expire this long after they are issued.
    /// </summary>
    private static readonly TimeSpan s_resetTokenLifetime = TimeSpan.FromMinutes(15);
    private readonly string _connectionString;
    /// <summary>
    /// Opened in the constructor and closed only by Dispose. With a shared in-memory SQLite
    /// connection string, the database lasts only while some connection is open, and this one keeps
    /// it alive for later contexts.
    /// </summary>
    private readonly SqliteConnection _keepAlive;
    private readonly IDirectoryCarbonFeature _directory;
    /// <summary>
    /// Hashes and verifies both passwords and reset tokens.
    /// </summary>
    private readonly PasswordHasher<UserIdentity> _hasher = new();

    public IdentityCarbonFeature(string connectionString, IDirectoryCarbonFeature directory)
    {
        _connectionString = connectionString;
        _directory = directory;
        _keepAlive = new SqliteConnection(connectionString);
        _keepAlive.Open();
        using var context = new IdentityDbContext(connectionString);
        // Creates the schema from the model when the database has none; an existing database is
        // left as it is.
        context.Database.EnsureCreated();
    }

    /// <summary>
    /// The caller owns the returned context and must dispose it.
    /// </summary>
    public IIdentityDbContext GetContext() => new IdentityDbContext(_connectionString);

    public IUserAccount GetUserAccountByGuid(GuidString guid)
    {
        using var context = new IdentityDbContext(_connectionString);
        // Roles are attached only when the account exists; an unknown Guid returns null.
        var user = context.Set<UserIdentity>().Find(guid);
        if (user != null)
            user.Roles = RolesOf(context, guid);
        return user;
    }

    public IEnumerable<IUserAccount> GetAllUsers()
    {
        using var context = new IdentityDbContext(_connectionString);
        // Read without tracking and copied into a list before the context is disposed.
        return context.Set<UserIdentity>().AsNoTracking().ToList();
    }

    public IEnumerable<string> GetUserRolesByAccountGuid(GuidString guid)
    {
        using var context = new IdentityDbContext(_connectionString);
        // Names of the roles linked to the account; links to roles that no longer exist are
        // dropped.
        return RolesOf(context, guid).Select(x => x.Role.Name).ToList();
    }

    public string GetResetPasswordTokenByGuid(GuidString guid)
    {
        // Returns null when there is no account. A new token replaces the stored hash, so any
        // earlier token stops working.
        return Change(guid, (_, user) =>
        {
            // Thirty-two random bytes become sixty-four hex characters. Only their hash is stored,
            // so the plain token can never be read back after this return.
            var token = Convert.ToHexString(RandomNumberGenerator.GetBytes(32));
            user.PasswordResetTokenHash = _hasher.HashPassword(user, token);
            user.PasswordResetTokenExpires = DateTime.UtcNow + s_resetTokenLifetime;
            return token;
        });
    }

    public IdentityOperationResult TryChangePasswordWithToken(GuidString guid, string token, string password)
    {
        return Change(guid, (_, user) =>
        {
            // The token fails when none was issued, when it is past expiry, or when the hash does
            // not match. Any verification result other than Failed counts as a match.
            if (user.PasswordResetTokenHash == null || user.PasswordResetTokenExpires < DateTime.UtcNow
                || _hasher.VerifyHashedPassword(user, user.PasswordResetTokenHash, token) == PasswordVerificationResult.Failed)
                return IdentityOperationResult.Failed("Invalid token.");
            if (string.IsNullOrEmpty(password))
                return IdentityOperationResult.Failed("A password is required.");
            // The token is cleared on success, so it works only once.
            user.PasswordHash = _hasher.HashPassword(user, password);
            user.PasswordResetTokenHash = null;
            user.PasswordResetTokenExpires = null;
            return new IdentityOperationResult { Entity = user };
        }) ?? IdentityOperationResult.Failed("The account does not exist.");
    }

    public IdentityOperationResult TrySaveUserWithClientAccount(string userName, string password, string email, bool allowLogin, GuidString tenantGuid, GuidString sourceGuid)
    {
        // The checks run in order: missing name, missing password, then a name clash that ignores
        // case, so "Ann" is refused when "ann" exists.
        if (string.IsNullOrWhiteSpace(userName))
            return IdentityOperationResult.Failed("A user name is required.");
        if (string.IsNullOrEmpty(password))
            return IdentityOperationResult.Failed("A password is required.");
        using var context = new IdentityDbContext(_connectionString);
        var users = context.Set<UserIdentity>();
        if (users.Any(x => x.UserName.ToLower() == userName.ToLower()))
            return IdentityOperationResult.Failed($"User name '{userName}' is already taken.");
        // LockoutEnabled means closed here, so an account that may not log in is created locked.
        var user = new UserIdentity
        {
            UserName = userName,
            Email = email,
            LockoutEnabled = !allowLogin,
            TenantGuid = tenantGuid,
            SourceGuid = sourceGuid
        };
        user.PasswordHash = _hasher.HashPassword(user, password);
        users.Add(user);
        // The user is committed first so the client account below can point at its Guid; the two
        // saves use separate contexts.
        context.SaveChanges();

        using var directory = _directory.GetContext();
        // The client account takes the user name as its display name.
        var account = directory.ClientAccountRepository.Create();
        account.UserAccountGuid = user.Guid;
        account.DisplayName = userName;
        account.EmailAddress = email;
        account.SourceGuid = sourceGuid;
        directory.ClientAccountRepository.Add(account);
        directory.ClientAccountRepository.Save();
        return new IdentityOperationResult { Entity = user };
    }

    public IdentityOperationResult ChangeUsername(GuidString guid, string userName) => Change(guid, (context, user) =>
    {
        // The clash check skips the account itself, so renaming "Ann" to "ANN" succeeds.
        if (context.Set<UserIdentity>().Any(x => x.Guid != guid && x.UserName.ToLower() == userName.ToLower()))
            return IdentityOperationResult.Failed($"User name '{userName}' is already taken.");
        user.UserName = userName;
        return new IdentityOperationResult { Entity = user };
    }) ?? IdentityOperationResult.Failed("The account does not exist.");

    public void DeleteUser(GuidString guid)
    {
        using (var context = new IdentityDbContext(_connectionString))
        {
            // Role links are removed in the same commit as the user.
            context.Set<UserRole>().RemoveRange(context.Set<UserRole>().Where(x => x.UserGuid == guid));
            context.UserRepository.Remove(guid);
            context.SaveChanges();
        }
        // Directory client accounts linked to the user are removed after the identity commit.
        using var directory = _directory.GetContext();
        foreach (var account in directory.ClientAccountRepository.Where(x => x.UserAccountGuid == guid).ToList())
            directory.ClientAccountRepository.Remove(account);
        directory.ClientAccountRepository.Save();
    }

    /// <summary>
    /// The lambda returns the assigned value only to fit Change; an unknown Guid changes nothing.
    /// </summary>
    public void ChangeEmail(GuidString guid, string email) => Change(guid, (_, user) => user.Email = email);

    public void ReopenAccount(GuidString guid) => Change(guid, (_, user) => user.LockoutEnabled = false);

    /// <summary>
    /// SignIn refuses closed accounts.
    /// </summary>
    public void CloseAccount(GuidString guid) => Change(guid, (_, user) => user.LockoutEnabled = true);

    /// <summary>
    /// Copies only these four fields; name, email, password and lockout keep their stored values.
    /// </summary>
    public void Update(IUserAccount account) => Change(account.Guid, (_, user) =>
    {
        user.EmailConfirmed = account.EmailConfirmed;
        user.PhoneNumber = account.PhoneNumber;
        user.PhoneNumberConfirmed = account.PhoneNumberConfirmed;
        user.SourceGuid = account.SourceGuid;
        return user;
    });

    public void AddRoleToAccountByGuid(GuidString guid, string roleName)
    {
        using var context = new IdentityDbContext(_connectionString);
        var role = context.Set<Role>().FirstOrDefault(x => x.Name == roleName);
        var links = context.Set<UserRole>();
        // Unknown role names and links that already exist are ignored, so adding a role twice
        // leaves one link.
        if (role == null || links.Any(x => x.UserGuid == guid && x.RoleGuid == role.Guid))
            return;
        links.Add(new UserRole { UserGuid = guid, RoleGuid = role.Guid });
        context.SaveChanges();
    }

    public void RemoveRoleFromAccountByGuid(GuidString guid, GuidString roleGuid)
    {
        using var context = new IdentityDbContext(_connectionString);
        var links = context.Set<UserRole>();
        // Removes by role Guid, whereas adding takes a role name; when no link exists, nothing is
        // removed.
        links.RemoveRange(links.Where(x => x.UserGuid == guid && x.RoleGuid == roleGuid));
        context.SaveChanges();
    }

    public CarbonPrincipal SignIn(string userName, string password, string authenticationType)
    {
        using var context = new IdentityDbContext(_connectionString);
        // Looks the user up by plain equality on UserName.
        var user = context.Set<UserIdentity>().FirstOrDefault(x => x.UserName == userName);
        // An unknown user, a closed account, a missing hash or a wrong password all give null
        // without saying which. A null password is checked as empty.
        if (user == null || user.LockoutEnabled || user.PasswordHash == null
            || _hasher.VerifyHashedPassword(user, user.PasswordHash, password ?? "") == PasswordVerificationResult.Failed)
            return null;
        // The principal carries the account, tenant and source Guids as text, plus the name and
        // one role claim per linked role.
        var claims = new List<Claim>
        {
            new(CarbonIdentity.UserAccountClaim, user.Guid.ToString()),
            new(ClaimTypes.Name, user.UserName),
            new(CarbonIdentity.TenantClaim, user.TenantGuid.ToString()),
            new(CarbonIdentity.SourceClaim, user.SourceGuid.ToString())
        };
        claims.AddRange(RolesOf(context, user.Guid).Select(x => new Claim(ClaimTypes.Role, x.Role.Name)));
        return new CarbonPrincipal(new CarbonIdentity(claims, authenticationType, ClaimTypes.Name, ClaimTypes.Role));
    }

    public bool ChangePassword(GuidString guid, string currentPassword, string newPassword)
    {
        // Returns false when there is no account, no new password, no stored hash, or when the
        // current password does not verify.
        return Change(guid, (_, user) =>
        {
            if (string.IsNullOrEmpty(newPassword) || user.PasswordHash == null
                || _hasher.VerifyHashedPassword(user, user.PasswordHash, currentPassword ?? "") == PasswordVerificationResult.Failed)
                return false;
            user.PasswordHash = _hasher.HashPassword(user, newPassword);
            return true;
        });
    }

    /// <summary>
    /// Closes the connection held since construction.
    /// </summary>
    public void Dispose() => _keepAlive.Dispose();

    private static List<UserRole> RolesOf(IdentityDbContext context, GuidString guid)
    {
        // All roles are loaded once and joined in memory to the user's links; each returned link
        // gets its Role set.
        var roles = context.Set<Role>().ToList();
        return context.Set<UserRole>().Where(x => x.UserGuid == guid).AsEnumerable()
            .Select(x => { x.Role = roles.FirstOrDefault(r => r.Guid == x.RoleGuid); return x; })
            .Where(x => x.Role != null).ToList();
    }

    /// <summary>Runs the change on the stored account and commits it; default when there is no such account.</summary>
    private T Change<T>(GuidString guid, Func<IdentityDbContext, UserIdentity, T> change)
    {
        using var context = new IdentityDbContext(_connectionString);
        var user = context.Set<UserIdentity>().Find(guid);
        // default is null for results of reference type, and false for ChangePassword.
        if (user == null)
            return default;
        var result = change(context, user);
        // Commits whatever the change did, even when it reports a failure.
        context.SaveChanges();
        return result;
    }
}
