/*
 * Declares a directory component carrying a report model object from ElviLor.Models.ReportModel.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;

namespace ElviLor.Data.Directory.Entities;

public interface IReport : IDirectoryComponent
{
    ElviLor.Models.ReportModel.Report Model { get; set; }
}
