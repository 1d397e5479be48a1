using ElviLor.Data.Directory.Entities;

namespace ElviLor.Components.Report;

/// <summary>Reads a report's data: the schema to choose fields from, and the rows for a run.</summary>
public interface IReportComponent : ICarbonComponent
{
    IDictionary<string, object> Arguments { set; }

    IReport Entity { set; }

    ReportSchemaModel GetSchema(ReportDataContext context);

    /// <summary>Fills the context's result with the page of rows its filter and pager ask for.</summary>
    void Execute(ReportDataContext context);
}
