/*
 * Repository for API scopes, where the contract type and the stored class are both CarbonApiScope.
 */
using ElviLor.Identity.Services;
using ElviLor.Identity.Entities.Api;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Identity.Repositories;

public class ApiScopeRepository : Repository<CarbonApiScope, CarbonApiScope>, IApiScopeRepository
{
    public ApiScopeRepository(DbContext context) : base(context)
    {
    }
}
