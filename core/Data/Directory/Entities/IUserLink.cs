/*
 * Declares a user's saved link with a type, location and name; Description and IsPinnedFlag are
 * get-only here.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Enums;

namespace ElviLor.Data.Directory.Entities;

public interface IUserLink : IEntity
{
    string Description { get; }

    bool IsPinnedFlag { get; }

    UserLinkType LinkType { get; set; }

    string Location { get; set; }

    string Name { get; set; }

    GuidString UserAccountGuid { get; set; }
}
