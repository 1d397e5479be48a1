/*
 * Declares a per-application record that pairs a route string with a reverse route string.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;

namespace ElviLor.Data.Directory.Entities;

public interface IApplicationProxy : IEntity
{
    GuidString ApplicationGuid { get; set; }

    string ReverseRoute { get; set; }

    string Route { get; set; }
}
