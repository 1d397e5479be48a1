/*
 * Contract for the identity unit of work: one repository per identity table, from user accounts
 * and roles to client and API resource records, plus a single commit. Callers change data through
 * any of the repositories and then commit once through SaveChanges.
 */
using ElviLor.Abstractions;
using ElviLor.Data.Directory.Entities;
using ElviLor.Identity.Services;
using ElviLor.Identity.Entities;
using ElviLor.Identity.Entities.Api;
using ElviLor.Identity.Entities.Client;

namespace ElviLor.Data.Identity;

/// <summary>One unit of work on the identity database: users, roles, clients and resources.</summary>
public interface IIdentityDbContext : IDisposable
{
    IRepository<IUserAccount> UserRepository { get; }

    IRepository<IRole> RoleRepository { get; }

    IRepository<CarbonUserClaim> UserClaimRepository { get; }

    IRepository<CarbonRoleClaim> RoleClaimRepository { get; }

    /// <summary>
    /// Clients and API scopes have their own repository contracts; the other tables use the generic
    /// one.
    /// </summary>
    IClientRepository ClientRepository { get; }

    IRepository<CarbonClientScope> ClientScopeRepository { get; }

    IRepository<CarbonClientRedirectUri> ClientRedirectRepository { get; }

    IRepository<CarbonClientPostLogoutRedirectUri> ClientLogoutRedirectRepository { get; }

    IRepository<CarbonClientCustomGrantType> ClientGrantTypeRepository { get; }

    IRepository<CarbonClientSecret> ClientSecretRepository { get; }

    IRepository<CarbonApiResource> ApiResourceRepository { get; }

    IRepository<CarbonApiResourceClaim> ApiClaimRepository { get; }

    IApiScopeRepository ApiScopeRepository { get; }

    IRepository<CarbonApiSecret> ApiSecretRepository { get; }

    IRepository<CarbonIdentityResource> IdentityResourceRepository { get; }

    IRepository<CarbonIdentityClaim> IdentityClaimRepository { get; }

    /// <summary>
    /// Commits the changes made through the repositories and returns the count that
    /// DbContext.SaveChanges reports.
    /// </summary>
    int SaveChanges();
}
