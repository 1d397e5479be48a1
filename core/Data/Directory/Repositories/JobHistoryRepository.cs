using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Directory.Repositories;

public class JobHistoryRepository : Repository<IJobHistory, Model.JobHistory>, IJobHistoryRepository
{
    public JobHistoryRepository(DbContext context) : base(context)
    {
    }
}
