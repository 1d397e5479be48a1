/*
 * Declares a record tied to one application by guid, holding IPv4 and IPv6 address strings and a
 * type.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;

namespace ElviLor.Data.Directory.Entities;

public interface IApplicationHostBinding : IEntity
{
    GuidString ApplicationGuid { get; set; }

    string IPV4Address { get; set; }

    string IPV6Address { get; set; }

    string Type { get; set; }
}
