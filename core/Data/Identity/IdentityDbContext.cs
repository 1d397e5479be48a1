using ElviLor.Abstractions;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Identity.Services;
using ElviLor.Identity.Entities;
using ElviLor.Identity.Entities.Api;
using ElviLor.Identity.Entities.Client;
using ElviLor.Identity.Models;

namespace ElviLor.Data.Identity;

/// <summary>The identity database: the classes of ElviLor.Identity.Models and ElviLor.Identity.Entities.</summary>
public class IdentityDbContext : EntityDbContext, IIdentityDbContext
{
    public IdentityDbContext(string connectionString)
        : base(connectionString, typeof(UserIdentity).Namespace, typeof(CarbonIdentityResource).Namespace, typeof(CarbonApiResource).Namespace, typeof(CarbonClient).Namespace)
    {
    }

    public IRepository<IUserAccount> UserRepository => new Repository<IUserAccount, UserIdentity>(this);

    public IRepository<IRole> RoleRepository => new Repository<IRole, Role>(this);

    public IClientRepository ClientRepository => new Repositories.ClientRepository(this);

    public IRepository<CarbonClientScope> ClientScopeRepository => new Repository<CarbonClientScope, CarbonClientScope>(this);

    public IRepository<CarbonClientRedirectUri> ClientRedirectRepository => new Repository<CarbonClientRedirectUri, CarbonClientRedirectUri>(this);

    public IRepository<CarbonClientPostLogoutRedirectUri> ClientLogoutRedirectRepository => new Repository<CarbonClientPostLogoutRedirectUri, CarbonClientPostLogoutRedirectUri>(this);

    public IRepository<CarbonClientCustomGrantType> ClientGrantTypeRepository => new Repository<CarbonClientCustomGrantType, CarbonClientCustomGrantType>(this);

    public IRepository<CarbonApiResource> ApiResourceRepository => new Repository<CarbonApiResource, CarbonApiResource>(this);

    public IRepository<CarbonApiResourceClaim> ApiClaimRepository => new Repository<CarbonApiResourceClaim, CarbonApiResourceClaim>(this);

    public IApiScopeRepository ApiScopeRepository => new Repositories.ApiScopeRepository(this);

    public IRepository<CarbonIdentityResource> IdentityResourceRepository => new Repository<CarbonIdentityResource, CarbonIdentityResource>(this);

    public IRepository<CarbonIdentityClaim> IdentityClaimRepository => new Repository<CarbonIdentityClaim, CarbonIdentityClaim>(this);
}
