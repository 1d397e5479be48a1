/*
 * Contract for listing, deleting and filtering the signed-in user's links; UserLinkFeature limits
 * every call to that user.
 */
using System.Linq.Expressions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Identity.User.Features;

/// <summary>The signed-in user's links.</summary>
public interface IUserLinkFeature
{
    IList<IUserLink> GetUserLinks();

    void DeleteUserLink(GuidString guid);

    IQueryable<IUserLink> GetByQuery(Expression<Func<IUserLink, bool>> query);
}
