using ElviLor.Abstractions;
using ElviLor.Data.Logging.Entities;

namespace ElviLor.Data.Logging.Services;

/// <summary>The entries of the system log.</summary>
public interface ICarbonLogRepository : IRepository<ICarbonLog>
{
}
