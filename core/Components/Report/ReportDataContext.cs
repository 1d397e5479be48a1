using ElviLor.Abstractions.Context;
using ElviLor.Models.FilterModel;
using ElviLor.Models.ReportModel;

namespace ElviLor.Components.Report;

/// <summary>A run of a report: its arguments, the filter on its rows and the result it fills.</summary>
public class ReportDataContext
{
    public Arguments Arguments { get; set; } = new(null);

    public DataFilterModel DataFilter { get; set; } = new();

    public ReportResultModel Result { get; set; } = new();
}
