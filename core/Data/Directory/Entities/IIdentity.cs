/*
 * Declares a directory component holding a user name and password, optionally linked to an
 * identity provider by guid.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;

namespace ElviLor.Data.Directory.Entities;

public interface IIdentity : IDirectoryComponent
{
    GuidString? IdentityProviderGuid { get; set; }

    string Password { get; set; }

    string UserName { get; set; }
}
