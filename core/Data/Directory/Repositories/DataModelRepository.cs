/*
 * Repository of data models over an EF Core DbContext, built on DirectoryRepository with nothing
 * added.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Directory.Repositories;

public class DataModelRepository : DirectoryRepository<IDataModel, Model.DataModel>, IDataModelRepository
{
    public DataModelRepository(DbContext context) : base(context)
    {
    }
}
