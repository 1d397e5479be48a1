using ElviLor.Abstractions.Types;

namespace ElviLor.Scaffold.Configuration.Scaffold;

/// <summary>A database connection chosen for a run, with its connection string.</summary>
public class ScaffoldDatabaseConfig
{
    public GuidString DatabaseConnectionGuid { get; set; }
    public string ConnectionString { get; set; }
}
