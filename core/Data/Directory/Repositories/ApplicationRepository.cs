/*
 * Repository of applications over the given EF Core DbContext, built on DirectoryRepository.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Directory.Repositories;

public class ApplicationRepository : DirectoryRepository<IApplication, Model.Application>, IApplicationRepository
{
    public ApplicationRepository(DbContext context) : base(context)
    {
    }
}
