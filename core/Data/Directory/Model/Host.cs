/*
 * A host component recording private and public DNS names and IPv4 and IPv6 addresses. It also
 * holds a status string, a nullable availability flag and the last time it was queried.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class Host : ComponentRecord, IHost
{
    public bool? IsAvailableFlag { get; set; }

    public DateTime? LastQueried { get; set; }

    public string PrivateDNS { get; set; }

    public string PrivateIPV4 { get; set; }

    public string PrivateIPV6 { get; set; }

    public string PublicDNS { get; set; }

    public string PublicIPV4 { get; set; }

    public string PublicIPV6 { get; set; }

    public string Status { get; set; }
}
