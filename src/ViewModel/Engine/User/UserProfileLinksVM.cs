/*
 * Lists, searches, adds and deletes the signed-in user's non-pinned links. AddItem, DeleteItem,
 * Query and Clear are string properties used as commands: their setters do the work and their
 * getters always return null. Items is rebuilt either from all of the user's links by UpdateView
 * or from a filtered query by Search, and Changed(() => Items) tells the view the list is new. The
 * user manager and directory feature are fetched once in the constructor and reused by every
 * action.
 */
using System.ComponentModel.DataAnnotations;
using ElviLor.Abstractions.Managers;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Abstractions.Types;
using ElviLor.Extensions;
using ElviLor.Managers.User;
using ElviLor.Data.Directory;
using ElviLor.Data.Directory.Entities;
using ElviLor.Enums;
using ElviLor.Features.Directory;
using ElviLor.Identity.User.Features;
using ElviLor.Managers.Engine;
using ElviLor.Logging;

namespace ElviLor.Web.ViewModel.Engine.User;

public class UserProfileLinksVM : NotifiableVM<UserProfileLinksVM>
{
    #region Members

    private readonly IDirectoryCarbonFeature _directoryFeature;
    private readonly IUserManagerAdapter _userManager;

    #endregion

    #region Contructor

    /// <summary>
    /// The list is loaded during construction, so Items is filled before the view first reads it.
    /// </summary>
    public UserProfileLinksVM()
    {
        _userManager = BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager();
        _directoryFeature = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>();

        UpdateView();

        IsLoaded = true;
        IsSaving = false;
    }

    #endregion
    
    #region Public Properties

    /// <summary>
    /// A plain auto-property: changes to it raise no notification.
    /// </summary>
    public bool IsSaving { get; set; }
    
    public string LinkText { get => Get<string>(); set => Set(value); }
    public string CaptionText { get => Get<string>(); set => Set(value); }
    
    /// <summary>
    /// Every change to the text reruns the search.
    /// </summary>
    public string SearchText { get => Get<string>(); set { Set(value); Search(value); } }
    public IList<LinkDetail> Items { get; private set; }

    /// <summary>
    /// The assigned value is only logged. The link is built from LinkText and CaptionText, owned by
    /// the current user and typed as Web. The later UpdateView call clears CaptionText but leaves
    /// LinkText as it was.
    /// </summary>
    public string AddItem
    {
        get => null;
        set
        {
            IsSaving = true;
            
            CarbonLogger.Debug($"AddItem: {value}").Log();
            CarbonLogger.Debug($"AddItem LinkText: {LinkText}").Log();
            
            using (IDirectoryDbContext context = _directoryFeature.GetContext())
            {
                var userLink = context.UserLinkRepository.Create();
                userLink.UserAccountGuid = _userManager.UserAccount.Guid;
                userLink.Location = LinkText;
                // The caption typed is the link's title; without one, the link shows its address.
                userLink.Name = string.IsNullOrEmpty(CaptionText) ? LinkText : CaptionText;
                userLink.LinkType = UserLinkType.Web;
                context.UserLinkRepository.Add(userLink);
                context.SaveChanges();
            }
            CarbonLogger.Debug($"Link: {LinkText} Saved!").Log();
            UpdateView();
            Changed(() => Items);
            IsSaving = false;
        }
    }

    /// <summary>
    /// The value must be the link's GUID as text, since it is parsed before the delete.
    /// </summary>
    public string DeleteItem
    {
        get => null;
        set
        {
            CarbonLogger.Debug($"DeleteItem: {value}").Log();
            GuidString guid = GuidString.Parse(value);
            _userManager.GetFeature<IUserLinkFeature>().DeleteUserLink(guid);
            UpdateView();
            Changed(() => Items);
        }
    }

    public string Query
    {
        get => null;
        set
        {
            CarbonLogger.Debug($"Query: {value}").Log();
            Search(value);
        }
    }

    /// <summary>
    /// The value is only logged. The full list is reloaded, which drops any search filter.
    /// </summary>
    public string Clear
    {
        get => null;
        set
        {
            CarbonLogger.Debug($"Clear: {value}").Log();
            UpdateView();
            Changed(() => Items);
        }
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Builds a new list each time, so earlier references to Items stay unchanged. Pinned links are
    /// skipped, and the list stays empty when the link feature or its links are missing.
    /// CaptionText is reset on every call, including after a save.
    /// </summary>
    private void UpdateView()
    {
        Items = new List<LinkDetail>();

        IUserLinkFeature linkFeature = _userManager.GetFeature<IUserLinkFeature>();
        if (linkFeature != null)
        {
            IList<IUserLink> links = linkFeature.GetUserLinks();
            if(links != null && links.Any())
            {
                foreach(IUserLink link in links)
                {
                    if(!link.IsPinnedFlag)
                    {
                        // Web links and other link types produce the same LinkDetail fields.
                        if(link.LinkType==UserLinkType.Web)
                        {
                            Items.Add(new LinkDetail()
                            {
                                Guid = link.Guid,
                                Title = link.Name, 
                                Link = link.Location,
                                Description = link.Description,
                            });
                        }
                        else
                        {
                            Items.Add(new LinkDetail()
                            {
                                Guid = link.Guid,
                                Title = link.Name,
                                Link = link.Location,
                                Description = link.Description,
                            });
                        }
                    }
                }
            }
        }

        CaptionText = "";
    }

    private void Search(string filter)
    {
        CarbonLogger.Debug($"Search: {filter}").Log();

        // An empty or whitespace-only filter falls back to the full list.
        if (!string.IsNullOrWhiteSpace(filter))
        {
            // A link matches when the filter appears in either its name or its location.
            IQueryable<IUserLink> items = _userManager.GetFeature<IUserLinkFeature>().GetByQuery(o => o.Name.Contains(filter) || o.Location.Contains(filter));
            Items = new List<LinkDetail>();
            foreach (IUserLink link in items)
            {
                if (!link.IsPinnedFlag)
                {
                    if (link.LinkType == UserLinkType.Web)
                    {
                        Items.Add(new LinkDetail()
                        {
                            Guid = link.Guid,
                            Title = link.Name,
                            Link = link.Location,
                            Description = link.Description,
                        });
                    }
                    else
                    {
                        Items.Add(new LinkDetail()
                        {
                            Guid = link.Guid,
                            Title = link.Name,
                            Link = link.Location,
                            Description = link.Description,
                        });
                    }
                }
            }
            Changed(() => Items);
        }
        else
        {
            UpdateView();
            Changed(() => Items);
        }
    }

    #endregion
}
