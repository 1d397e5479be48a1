namespace ElviLor.Models.ReportModel;

/// <summary>How a report is laid out and which columns it shows; stored with the report.</summary>
public class Report
{
    public string ReportType { get; set; } = "List";

    public bool IncludeSubTotals { get; set; }

    public bool IsChart { get; set; }

    public bool ShowUniqueRecords { get; set; }

    public bool CanDrillDown { get; set; }

    public ReportDataModel DataModel { get; set; } = new();
}

/// <summary>The columns a report shows.</summary>
public class ReportDataModel
{
    public List<ReportDataColumnModel> Columns { get; set; } = new();
}
