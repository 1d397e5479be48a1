using ElviLor.Components.DatabaseConnection;

namespace ElviLor.Components.DataSource;

/// <summary>A data source in a SQLite database, set by the ConnectionString parameter of its record.</summary>
public class DataSourceComponent : IDataSourceComponent
{
    public string ConnectionString { get; set; }

    public bool Test(DataSourceDataContext context, ref List<string> errors)
    {
        var elapsed = TimeSpan.Zero;
        var messages = new List<string>();
        var answered = new DatabaseConnectionComponent { ConnectionString = ConnectionString }.Ping(ref elapsed, ref messages);
        if (!answered)
            errors.AddRange(messages);
        return answered;
    }
}
