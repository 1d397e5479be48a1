/*
 * Implements IApplicationHostBinding as a Record with plain auto-properties that store an
 * application guid, two address strings and a type.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class ApplicationHostBinding : Record, IApplicationHostBinding
{
    public GuidString ApplicationGuid { get; set; }

    public string IPV4Address { get; set; }

    public string IPV6Address { get; set; }

    public string Type { get; set; }
}
