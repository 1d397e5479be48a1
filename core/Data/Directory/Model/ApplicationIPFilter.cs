/*
 * Implements IApplicationIPFilter as a Record whose blacklist and whitelist are each stored as a
 * single plain string.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class ApplicationIPFilter : Record, IApplicationIPFilter
{
    public GuidString ApplicationGuid { get; set; }

    public string Blacklist { get; set; }

    public string Whitelist { get; set; }
}
