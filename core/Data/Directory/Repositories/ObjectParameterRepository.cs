/*
 * Generic repository for object parameters on the given context, with no members beyond the base.
 */
using ElviLor.Abstractions;
using ElviLor.Data.Directory.Services;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Directory.Repositories;

public class ObjectParameterRepository : Repository<IObjectParameter, Model.ObjectParameter>, IObjectParameterRepository
{
    public ObjectParameterRepository(DbContext context) : base(context)
    {
    }
}
