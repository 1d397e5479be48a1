/*
 * Declares a per-application record holding a blacklist and a whitelist, each as a single string.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;

namespace ElviLor.Data.Directory.Entities;

public interface IApplicationIPFilter : IEntity
{
    GuidString ApplicationGuid { get; set; }

    string Blacklist { get; set; }

    string Whitelist { get; set; }
}
