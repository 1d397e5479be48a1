/*
 * Repository of application IP filters over the given EF Core DbContext, adding nothing to the
 * generic Repository.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Directory.Repositories;

public class ApplicationIPFilterRepository : Repository<IApplicationIPFilter, Model.ApplicationIPFilter>, IApplicationIPFilterRepository
{
    public ApplicationIPFilterRepository(DbContext context) : base(context)
    {
    }
}
