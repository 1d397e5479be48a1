namespace ElviLor.Components.DataSource;

/// <summary>A source of data, which can be tested before it is used.</summary>
public interface IDataSourceComponent : ICarbonComponent
{
    /// <summary>Whether the source can be reached; why not is added to the errors.</summary>
    bool Test(DataSourceDataContext context, ref List<string> errors);
}
