using ElviLor.Data;

namespace ElviLor.Components.DatabaseConnection;

/// <summary>Connects to a database: checks that it answers and runs SQL on it.</summary>
public interface IDatabaseConnectionComponent : ICarbonComponent
{
    string ConnectionString { get; set; }

    /// <summary>Whether the database answers; the time it took, or why not.</summary>
    bool Ping(ref TimeSpan elapsed, ref List<string> messages);

    /// <summary>The rows the SQL returns, with its columns.</summary>
    IEnumerable<DynamicRecord> ExecuteQuery(string sql, ref List<DatabaseSchemaModel.DatabaseColumn> columns);
}
