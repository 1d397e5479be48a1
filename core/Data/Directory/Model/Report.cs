/*
 * A report component carrying a ReportModel.Report object as its Model.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class Report : ComponentRecord, IReport
{
    public ElviLor.Models.ReportModel.Report Model { get; set; }
}
