/*
 * Directory repository for solutions on the given context, adding nothing to the base.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Directory.Repositories;

public class SolutionRepository : DirectoryRepository<ISolution, Model.Solution>, ISolutionRepository
{
    public SolutionRepository(DbContext context) : base(context)
    {
    }
}
