/*
 * Builds the user dropdown in the page header: a fixed list of links with a divider before log
 * out, the HTML for those links, and a header with avatar and display name. The constructor fills
 * the list and then calls Update, which reads the current client account and the request user to
 * set DisplayName, IsAuthenticated and Header. Update can be called again to refresh those three
 * values, while Body is rebuilt from Items on every read.
 */
using System.Collections.Generic;
using System.Net;
using System.Text;
using ElviLor.Abstractions.Managers;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.ClientAccount;
using ElviLor.Identity;
using ElviLor.Managers.Engine;
using ElviLor.Web.AspNetCore;
using ElviLor.Web.Models.Base;

namespace ElviLor.Web.Models
{
    public class UserModel : BaseModel
    {
        /// <summary>
        /// The constructor replaces this initial list with the fixed menu.
        /// </summary>
        public virtual IList<UserMenuItem> Items { get; set; } = new List<UserMenuItem>();

        public UserModel() : base()
        {
            HtmlClass = @"dropdown-dark";

            Items = new List<UserMenuItem>
                    {
                        new UserMenuItem { Title = "Profile", Location = "/Admin/user/profile", Icon = "fa fa-user"},
                        new UserMenuItem { Title = "Inbox", Location = "/Admin/user/messages", Icon = "fa fa-envelope-open"},
                        new UserMenuItem { Title = "Calendar", Location = "/Admin/user/calendar", Icon = "fa fa-calendar"},
                        new UserMenuItem { Title = "Tasks", Location = "/Admin/user/tasks", Icon = "fa fa-rocket"},
                        new UserMenuItem { Title = "Notes", Location = "/Admin/user/notes", Icon = "fa fa-sticky-note"},
                        new UserMenuItem { Title = "Certificates", Location = "/Admin/Engine/Directory/Certificates", Icon = "fa fa-shield"},
                        UserMenuItem.CreateDivider(),
                        new UserMenuItem { Title = "Log out", Location = "/Account/logout", Icon = "fa fa-key"},
                    };

            // Update dereferences the current HTTP context and its user without a null check, so
            // the model must be built while a request is being handled.
            Update();

        }

        public virtual string HtmlID { get; set; }

        public virtual CarbonIdentity Identity { get; set; }

        /// <summary>
        /// Each read rebuilds the markup: a divider item becomes a divider div, and any other item
        /// becomes an anchor with an icon element and its title. For example, the Profile entry
        /// yields an anchor to /Admin/user/profile with a "fa fa-user" icon.
        /// </summary>
        public virtual string Body
        {
            get
            {
                StringBuilder body = new StringBuilder();

                foreach (var item in this.Items)
                {
                    if (item.IsDivider)
                        body.Append("<div class='dropdown-divider'></div>");
                    else
                    {
                        body.Append($"<a class='dropdown-item' href='{item.Location}'><i class='dropdown-icon {item.Icon}'></i>{item.Title}</a>");

                        // The badge is appended after the closing anchor, so it sits beside the
                        // link, not inside it.
                        if (!string.IsNullOrEmpty(item.Badge))
                            body.Append(item.Badge);
                    }
                }
                return body.ToString();
            }
        }

        public virtual string HtmlClass { get; set; }

        public virtual string Header { get; set; }

        public virtual string DisplayName { get; set; }

        public virtual bool IsAuthenticated { get; set; }

        public virtual void Update()
        {
            IClientAccount currentAccount = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IClientAccountCarbonFeature>().ClientAccount;
            // ReSharper disable once PossibleNullReferenceException
            this.DisplayName = currentAccount?.DisplayName;

            this.IsAuthenticated = AspNetCoreHttpContext.Current.User.Identity.IsAuthenticated;

            // The display name is HTML-encoded before it is placed in the header; the avatar image
            // is loaded from a fixed profile-image path.
            this.Header = @"<span class='avatar' style='background-image: url(/_carbon/user/profile-image)'></span>" +
                          @"<span class='ml-2 d-none d-lg-block'><span class='text-default'> " + WebUtility.HtmlEncode(DisplayName) + @" </span></span>";

        }
    }
}
