using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Services;

public interface IJobHistoryRepository : IRepository<IJobHistory>
{
    /// <summary>The rows the given SQL on [JobHistory] selects, each with its job.</summary>
    IQueryable<IJobHistory> FromSqlRaw(string sql);

    /// <summary>The runs of one job whose output, exception or group contains the filter text.</summary>
    IEnumerable<IJobHistory> GetItemsForJob(GuidString jobGuid, string filter);
}
