/*
 * Holds the user-profile page's task and link sub-view-models and hands them out by type name.
 * Both are resolved once, in the constructor, through the service locator. LinkDetail is a
 * serializable shape for a single link.
 */
using ElviLor.Abstractions.Managers;
using System;
using ElviLor.Abstractions.Types;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Base.Tuple;
using ElviLor.Web.ViewModel.Engine;

namespace ElviLor.Web.ViewModel.Engine.User
{
    #region LINKS

    /// <summary>
    /// This is one link entry, with a Guid, a title, a description and the link text.
    /// </summary>
    [Serializable]
    public class LinkDetail
    {
        public GuidString Guid { get; set; }
        
        public string Title { get; set; }

        public string Description { get; set; }

        public string Link { get; set; }
    }

    #endregion
    
    public class UserProfileMasterVM : NotifiableVM<UserProfileMasterVM>
    {
        private readonly UserProfileLinksVM _userProfileLinksVM;
        
        private readonly UserProfileTasksVM _userProfileTasksVM;

        public UserProfileMasterVM()
        {
            _userProfileTasksVM = ServiceLocator.Current.GetInstance<UserProfileTasksVM>();
            
            _userProfileLinksVM = ServiceLocator.Current.GetInstance<UserProfileLinksVM>();
        }
        
        /// <summary>
        /// Matching uses the simple type name, so "UserProfileTasksVM" returns the held tasks
        /// instance. Any other name goes to the base lookup.
        /// </summary>
        public override BaseVM GetSubVM(string vmTypeName)
        {
            if (vmTypeName == typeof(UserProfileTasksVM).Name)
            {
                return _userProfileTasksVM;
            }
            
            if (vmTypeName == typeof(UserProfileLinksVM).Name)
            {
                return _userProfileLinksVM;
            }

            return base.GetSubVM(vmTypeName);
        }
    }
}
