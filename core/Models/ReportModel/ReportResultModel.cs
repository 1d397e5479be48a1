using ElviLor.Data;

namespace ElviLor.Models.ReportModel;

/// <summary>What running a report gave: its rows and paging, or what went wrong.</summary>
public class ReportResultModel
{
    public ReportResultData Data { get; set; } = new();

    public ReportPagerModel Pager { get; set; } = new();

    public bool HasError { get; set; }

    public string Exception { get; set; }

    public string StackTrace { get; set; }
}

/// <summary>The columns of a report's result and the rows of the page shown.</summary>
public class ReportResultData
{
    public List<ReportDataColumnModel> Columns { get; set; } = new();

    public List<DynamicRecord> Rows { get; set; } = new();
}

/// <summary>Which page of a report is shown, how large a page is, and how many rows there are.</summary>
public class ReportPagerModel
{
    public int CurrentPage { get; set; } = 1;

    public int PageSize { get; set; } = 20;

    public long TotalRecords { get; set; }

    public int TotalPages => PageSize <= 0 ? 1 : (int)Math.Ceiling(TotalRecords / (double)PageSize);
}
