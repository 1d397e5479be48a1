/*
 * Identity database context. Its tables come from the namespace scan in EntityDbContext, and it
 * adds the foreign keys that tie child records to clients, API resources, identity resources,
 * users and roles. Every repository property builds a fresh repository over this one context, so a
 * single SaveChanges commits work done through any of them. Disposing the context ends the unit of
 * work, and callers keep it open only while they use those repositories.
 */
using ElviLor.Abstractions;
using ElviLor.Data.Directory.Entities;
using ElviLor.Identity.Services;
using ElviLor.Identity.Entities;
using ElviLor.Identity.Entities.Api;
using ElviLor.Identity.Entities.Client;
using ElviLor.Identity.Models;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Identity;

/// <summary>The identity database: the classes of ElviLor.Identity.Models and ElviLor.Identity.Entities.</summary>
public class IdentityDbContext : EntityDbContext, IIdentityDbContext
{
    /// <summary>
    /// The four namespaces are taken from model classes, so they follow those classes if they move.
    /// A class outside them gets no table from the scan.
    /// </summary>
    public IdentityDbContext(string connectionString)
        : base(connectionString, typeof(UserIdentity).Namespace, typeof(CarbonIdentityResource).Namespace, typeof(CarbonApiResource).Namespace, typeof(CarbonClient).Namespace)
    {
    }

    /// <summary>
    /// The child records of clients and resources hang off their parent's Guid; the claims of a user
    /// or a role go with it when it is deleted.
    /// </summary>
    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Runs first so the scanned tables and Guid keys exist before the relationships below
        // refine them.
        base.OnModelCreating(modelBuilder);
        modelBuilder.Entity<CarbonClient>(client =>
        {
            // Each child row names its client through ClientGuid; the children have no navigation
            // back to the client.
            client.HasMany(x => x.AllowedScopes).WithOne().HasForeignKey(x => x.ClientGuid);
            client.HasMany(x => x.RedirectUris).WithOne().HasForeignKey(x => x.ClientGuid);
            client.HasMany(x => x.PostLogoutRedirectUris).WithOne().HasForeignKey(x => x.ClientGuid);
            client.HasMany(x => x.AllowedGrantTypes).WithOne().HasForeignKey(x => x.ClientGuid);
            client.HasMany(x => x.ClientSecrets).WithOne().HasForeignKey(x => x.ClientGuid);
        });
        modelBuilder.Entity<CarbonApiResource>(resource =>
        {
            // API resource claims, scopes and secrets point back to their resource through
            // ApiResourceGuid.
            resource.HasMany(x => x.UserClaims).WithOne().HasForeignKey(x => x.ApiResourceGuid);
            resource.HasMany(x => x.Scopes).WithOne().HasForeignKey(x => x.ApiResourceGuid);
            resource.HasMany(x => x.Secrets).WithOne().HasForeignKey(x => x.ApiResourceGuid);
        });
        // Identity resource claims point back to their resource through IdentityResourceGuid.
        modelBuilder.Entity<CarbonIdentityResource>().HasMany(x => x.UserClaims).WithOne().HasForeignKey(x => x.IdentityResourceGuid);
        // User and role claims have no navigation on either side; only the foreign key links them.
        // Since the key is a non-nullable GuidString, the relationship is required.
        modelBuilder.Entity<CarbonUserClaim>().HasOne<UserIdentity>().WithMany().HasForeignKey(x => x.UserGuid);
        modelBuilder.Entity<CarbonRoleClaim>().HasOne<Role>().WithMany().HasForeignKey(x => x.RoleGuid);
    }

    /// <summary>
    /// Each read of a repository property builds a new instance over this context; nothing is
    /// cached.
    /// </summary>
    public IRepository<IUserAccount> UserRepository => new Repository<IUserAccount, UserIdentity>(this);

    public IRepository<IRole> RoleRepository => new Repository<IRole, Role>(this);

    public IRepository<CarbonUserClaim> UserClaimRepository => new Repository<CarbonUserClaim, CarbonUserClaim>(this);

    public IRepository<CarbonRoleClaim> RoleClaimRepository => new Repository<CarbonRoleClaim, CarbonRoleClaim>(this);

    /// <summary>
    /// Clients and API scopes go through their own repository classes from the Repositories
    /// namespace.
    /// </summary>
    public IClientRepository ClientRepository => new Repositories.ClientRepository(this);

    public IRepository<CarbonClientScope> ClientScopeRepository => new Repository<CarbonClientScope, CarbonClientScope>(this);

    public IRepository<CarbonClientRedirectUri> ClientRedirectRepository => new Repository<CarbonClientRedirectUri, CarbonClientRedirectUri>(this);

    public IRepository<CarbonClientPostLogoutRedirectUri> ClientLogoutRedirectRepository => new Repository<CarbonClientPostLogoutRedirectUri, CarbonClientPostLogoutRedirectUri>(this);

    public IRepository<CarbonClientCustomGrantType> ClientGrantTypeRepository => new Repository<CarbonClientCustomGrantType, CarbonClientCustomGrantType>(this);

    public IRepository<CarbonClientSecret> ClientSecretRepository => new Repository<CarbonClientSecret, CarbonClientSecret>(this);

    public IRepository<CarbonApiResource> ApiResourceRepository => new Repository<CarbonApiResource, CarbonApiResource>(this);

    public IRepository<CarbonApiResourceClaim> ApiClaimRepository => new Repository<CarbonApiResourceClaim, CarbonApiResourceClaim>(this);

    public IApiScopeRepository ApiScopeRepository => new Repositories.ApiScopeRepository(this);

    public IRepository<CarbonApiSecret> ApiSecretRepository => new Repository<CarbonApiSecret, CarbonApiSecret>(this);

    public IRepository<CarbonIdentityResource> IdentityResourceRepository => new Repository<CarbonIdentityResource, CarbonIdentityResource>(this);

    public IRepository<CarbonIdentityClaim> IdentityClaimRepository => new Repository<CarbonIdentityClaim, CarbonIdentityClaim>(this);
}
