using ElviLor.Data.Logging;
using ElviLor.Logging;
using Microsoft.Data.Sqlite;

namespace ElviLor.Features.Logging;

/// <summary>The system log: what CarbonLogger writes, read back through GetContext().</summary>
public interface ILoggingCarbonFeature
{
    LogDbContext GetContext();
}

/// <summary>
/// Stores every entry CarbonLogger writes in the SQLite database of the connection string, numbered
/// in order. One connection stays open, so an in-memory database lives as long as the feature.
/// </summary>
public class LoggingCarbonFeature : ILoggingCarbonFeature, IDisposable
{
    private readonly string _connectionString;
    private readonly SqliteConnection _keepAlive;
    private readonly object _lock = new();
    private int _lastId;

    public LoggingCarbonFeature(string connectionString)
    {
        _connectionString = connectionString;
        _keepAlive = new SqliteConnection(connectionString);
        _keepAlive.Open();
        using var context = GetContext();
        context.Database.EnsureCreated();
        _lastId = context.CarbonLogRepository.GetAll().Select(x => (int?)x.LogId).Max() ?? 0;
        CarbonLogger.Writers += Write;
    }

    public LogDbContext GetContext() => new(_connectionString);

    private void Write(CarbonLogEntry entry)
    {
        lock (_lock)
        {
            using var context = GetContext();
            context.CarbonLogRepository.Add(new Data.Logging.Model.CarbonLog
            {
                LogId = ++_lastId,
                LogDate = entry.Date,
                Level = entry.Level,
                Logger = entry.Exception?.TargetSite?.DeclaringType?.FullName ?? nameof(CarbonLogger),
                Thread = Environment.CurrentManagedThreadId.ToString(),
                Message = entry.Message,
                Reason = entry.Exception?.ToString()
            });
            context.SaveChanges();
        }
    }

    public void Dispose()
    {
        CarbonLogger.Writers -= Write;
        _keepAlive.Dispose();
    }
}
