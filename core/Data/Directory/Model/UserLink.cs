/*
 * A link saved by a user: name, description, location and link type. It is owned by a user account
 * Guid and can be pinned.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Enums;

namespace ElviLor.Data.Directory.Model;

public class UserLink : Record, IUserLink
{
    public string Description { get; set; }

    public bool IsPinnedFlag { get; set; }

    public UserLinkType LinkType { get; set; }

    public string Location { get; set; }

    public string Name { get; set; }

    public GuidString UserAccountGuid { get; set; }
}
