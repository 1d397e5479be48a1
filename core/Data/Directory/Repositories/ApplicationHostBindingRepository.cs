/*
 * Repository of application host bindings over the given EF Core DbContext, adding nothing to the
 * generic Repository.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Directory.Repositories;

public class ApplicationHostBindingRepository : Repository<IApplicationHostBinding, Model.ApplicationHostBinding>, IApplicationHostBindingRepository
{
    public ApplicationHostBindingRepository(DbContext context) : base(context)
    {
    }
}
