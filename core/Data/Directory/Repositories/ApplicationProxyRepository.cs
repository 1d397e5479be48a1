/*
 * Repository of application proxies over the given EF Core DbContext, adding nothing to the
 * generic Repository.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Directory.Repositories;

public class ApplicationProxyRepository : Repository<IApplicationProxy, Model.ApplicationProxy>, IApplicationProxyRepository
{
    public ApplicationProxyRepository(DbContext context) : base(context)
    {
    }
}
