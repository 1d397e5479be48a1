/*
 * Repository of data hubs over an EF Core DbContext, built on DirectoryRepository with nothing
 * added.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Directory.Repositories;

public class DataHubRepository : DirectoryRepository<IDataHub, Model.DataHub>, IDataHubRepository
{
    public DataHubRepository(DbContext context) : base(context)
    {
    }
}
