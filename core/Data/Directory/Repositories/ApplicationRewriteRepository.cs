/*
 * Repository of application rewrites over the given EF Core DbContext, adding nothing to the
 * generic Repository.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Directory.Repositories;

public class ApplicationRewriteRepository : Repository<IApplicationRewrite, Model.ApplicationRewrite>, IApplicationRewriteRepository
{
    public ApplicationRewriteRepository(DbContext context) : base(context)
    {
    }
}
