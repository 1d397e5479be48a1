/*
 * An identity component holding a user name and password, optionally tied to an identity provider
 * by Guid.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class Identity : ComponentRecord, IIdentity
{
    public GuidString? IdentityProviderGuid { get; set; }

    public string Password { get; set; }

    public string UserName { get; set; }
}
