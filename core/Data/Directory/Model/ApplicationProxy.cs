/*
 * Implements IApplicationProxy as a Record with plain auto-properties for the application guid and
 * both routes.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class ApplicationProxy : Record, IApplicationProxy
{
    public GuidString ApplicationGuid { get; set; }

    public string ReverseRoute { get; set; }

    public string Route { get; set; }
}
