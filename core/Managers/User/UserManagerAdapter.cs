/*
 * Resolves the current user from the principal on CarbonThread and passes feature and password
 * calls on to the engine manager.
 */
using System.Security.Claims;
using ElviLor.Abstractions.Exceptions;
using ElviLor.Abstractions.Managers;
using ElviLor.Data.Directory.Entities;
using ElviLor.Engine.Threading;
using ElviLor.Identity;
using ElviLor.Identity.Feature;
using ElviLor.Managers.Engine;

namespace ElviLor.Managers.User;

/// <summary>Answers for the principal of the current call (CarbonThread.CurrentPrincipal).</summary>
public class UserManagerAdapter : IUserManagerAdapter
{
    private static ICarbonManagerAdapter Engine => BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager();

    /// <summary>
    /// Null unless the principal is a ClaimsPrincipal holding a CarbonIdentity; the first such
    /// identity is used.
    /// </summary>
    public CarbonIdentity Identity => (CarbonThread.CurrentPrincipal as ClaimsPrincipal)?.Identities.OfType<CarbonIdentity>().FirstOrDefault();

    /// <summary>
    /// Looked up fresh on each read; null when nobody is signed in or the identity feature is
    /// absent.
    /// </summary>
    public IUserAccount UserAccount => Identity is { } identity ? Engine.GetFeature<IIdentityCarbonFeature>()?.GetUserAccountByGuid(identity.UserAccountGuid) : null;

    public T GetFeature<T>() where T : class => Engine.GetFeature<T>();

    public void ChangePassword(string currentPassword, string newPassword)
    {
        var identity = Identity ?? throw new CarbonException("No user is signed in.");
        // A false result from the feature is reported as a wrong current password.
        if (!Engine.GetFeature<IIdentityCarbonFeature>().ChangePassword(identity.UserAccountGuid, currentPassword, newPassword))
            throw new CarbonException("The current password is not correct.");
    }
}
