/*
 * Holds the user manager fetched at construction and marks itself loaded. It declares no
 * properties or commands of its own beyond what NotifiableVM provides.
 */
using System.ComponentModel.DataAnnotations;
using ElviLor.Abstractions.Managers;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Abstractions.Types;
using ElviLor.Extensions;
using ElviLor.Managers.User;
using ElviLor.Data.Directory;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Logging;
using ElviLor.Identity.Feature;
using ElviLor.Managers.Engine;

namespace ElviLor.Web.ViewModel.Engine.User;

public class UserProfileTasksVM : NotifiableVM<UserProfileTasksVM>
{
    #region Members

    private readonly IUserManagerAdapter _userManager;

    #endregion

    #region Contructor

    /// <summary>
    /// The manager is read once here and kept for the lifetime of the model.
    /// </summary>
    public UserProfileTasksVM()
    {
        _userManager = BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager();
        IsLoaded = true;
    }

    #endregion
}
