/*
 * Reads and stores object parameter definitions through the generic repository on the given
 * context, adding no members of its own.
 */
using ElviLor.Abstractions;
using ElviLor.Data.Directory.Services;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Directory.Repositories;

public class ObjectParameterDefinitionRepository : Repository<IObjectParameterDefinition, Model.ObjectParameterDefinition>, IObjectParameterDefinitionRepository
{
    public ObjectParameterDefinitionRepository(DbContext context) : base(context)
    {
    }
}
