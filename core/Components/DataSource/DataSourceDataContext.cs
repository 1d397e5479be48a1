namespace ElviLor.Components.DataSource;

/// <summary>What a data source works with: the arguments of the call.</summary>
public class DataSourceDataContext
{
    public DataSourceDataContext(IDictionary<string, object> parameters)
    {
        Parameters = parameters ?? new Dictionary<string, object>();
    }

    public IDictionary<string, object> Parameters { get; }
}
