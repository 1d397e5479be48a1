using ElviLor.Data.Logging.Services;

namespace ElviLor.Data.Logging;

/// <summary>The log database: the classes of ElviLor.Data.Logging.Model.</summary>
public class LogDbContext : EntityDbContext
{
    public LogDbContext(string connectionString) : base(connectionString, typeof(Model.CarbonLog).Namespace)
    {
    }

    public ICarbonLogRepository CarbonLogRepository => new CarbonLogRepository(this);
}

/// <summary>The log entries of a log database.</summary>
public class CarbonLogRepository : Repository<Entities.ICarbonLog, Model.CarbonLog>, ICarbonLogRepository
{
    public CarbonLogRepository(LogDbContext context) : base(context)
    {
    }
}
