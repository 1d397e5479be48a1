/*
 * Reads and deletes links owned by the signed-in user through the UserFeature base's Read and
 * Write.
 */
using System.Linq.Expressions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Model;
using ElviLor.Features.Directory;

namespace ElviLor.Identity.User.Features;

/// <summary>Links kept by the signed-in user.</summary>
public class UserLinkFeature : UserFeature, IUserLinkFeature
{
    public UserLinkFeature(IDirectoryCarbonFeature directory) : base(directory)
    {
    }

    public IList<IUserLink> GetUserLinks()
    {
        var me = Me;
        return Read<UserLink>(x => x.UserAccountGuid == me).ToList<IUserLink>();
    }

    public void DeleteUserLink(GuidString guid)
    {
        // Looks only among the user's own links, so a foreign or unknown GUID is ignored.
        if (GetUserLinks().FirstOrDefault(x => x.Guid == guid) is { } link)
            Write(db => db.Remove(link));
    }

    /// <summary>
    /// Loads all of the user's links first, so the query runs over that list in memory, not in the
    /// store.
    /// </summary>
    public IQueryable<IUserLink> GetByQuery(Expression<Func<IUserLink, bool>> query) => GetUserLinks().AsQueryable().Where(query);
}
