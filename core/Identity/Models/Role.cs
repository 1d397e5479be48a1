/*
 * A role record with a name and a fresh GUID by default.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Identity.Models;

public class Role : IRole
{
    public GuidString Guid { get; set; } = GuidString.NewGuid();

    public string Name { get; set; }
}
