/*
 * Declares a directory component describing a host's private and public DNS names and IPv4 and
 * IPv6 addresses, plus a status, an availability flag and a last-queried time.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;

namespace ElviLor.Data.Directory.Entities;

public interface IHost : IDirectoryComponent
{
    bool? IsAvailableFlag { get; set; }

    DateTime? LastQueried { get; set; }

    string PrivateDNS { get; set; }

    string PrivateIPV4 { get; set; }

    string PrivateIPV6 { get; set; }

    string PublicDNS { get; set; }

    string PublicIPV4 { get; set; }

    string PublicIPV6 { get; set; }

    string Status { get; set; }
}
