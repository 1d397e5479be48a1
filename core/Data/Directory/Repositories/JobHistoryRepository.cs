/*
 * Reads job history rows through EF Core and attaches each row's Job itself, because Job is not
 * mapped. Both raw SQL results and plain enumeration are fully loaded first, then passed through
 * WithJobs.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Directory.Repositories;

/// <summary>Job runs; each row read comes with its job, which is not an EF navigation.</summary>
public class JobHistoryRepository : Repository<IJobHistory, Model.JobHistory>, IJobHistoryRepository
{
    public JobHistoryRepository(DbContext context) : base(context)
    {
    }

    /// <summary>
    /// The SQL runs at once and the rows are loaded into a list. AsQueryable over that list means
    /// any further operators run in memory, not in the database.
    /// </summary>
    public IQueryable<IJobHistory> FromSqlRaw(string sql) => WithJobs(Set.FromSqlRaw(sql).ToList()).AsQueryable();

    /// <summary>
    /// A null or empty filter returns every run of the job. Otherwise a run matches when Output,
    /// Exception or JobGroup contains the filter, ignoring case under the current culture. The
    /// result is not materialized, so each enumeration evaluates it again.
    /// </summary>
    public IEnumerable<IJobHistory> GetItemsForJob(GuidString jobGuid, string filter) =>
        this.Where(x => x.JobGuid == jobGuid && (string.IsNullOrEmpty(filter)
            || (x.Output ?? "").Contains(filter, StringComparison.CurrentCultureIgnoreCase)
            || (x.Exception ?? "").Contains(filter, StringComparison.CurrentCultureIgnoreCase)
            || (x.JobGroup ?? "").Contains(filter, StringComparison.CurrentCultureIgnoreCase)));

    /// <summary>
    /// Loads every row of the set into a list and attaches jobs before yielding any row.
    /// </summary>
    public override IEnumerator<IJobHistory> GetEnumerator() => WithJobs(Set.ToList()).GetEnumerator();

    private IEnumerable<IJobHistory> WithJobs(List<Model.JobHistory> rows)
    {
        // Every Job in the context is read into a dictionary keyed by Guid, so two jobs with the
        // same Guid make ToDictionary throw. A row whose JobGuid matches no job gets a null Job.
        var jobs = Context.Set<Model.Job>().AsEnumerable().ToDictionary(x => x.Guid);
        foreach (var row in rows)
            row.Job = jobs.GetValueOrDefault(row.JobGuid);
        return rows;
    }
}
