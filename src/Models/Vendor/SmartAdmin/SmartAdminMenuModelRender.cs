using System.Net;
using System.Text;

namespace ElviLor.Web.Models.Vendor.SmartAdmin
{
    /// <summary>
    /// Class SmartAdminMenuModelRender.
    /// </summary>
    public class SmartAdminMenuModelRender : BaseMenuModelRender
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SmartAdminMenuModelRender"/> class.
        /// </summary>
        /// <param name="menu">The menu.</param>
        public SmartAdminMenuModelRender(MenuModel menu) : base(menu) { }

        /// <summary>
        /// Renders the menu item.
        /// </summary>
        /// <param name="menuItem">The menu item.</param>
        /// <param name="subMenu">if set to <c>true</c> [sub menu].</param>
        /// <returns>System.String.</returns>
        private string RenderMenuItem(MenuItemModel menuItem, bool subMenu = false)
        {
            string ret = string.Empty;

            // Flags are appended to the item's own class with padding spaces, so "x" on a
            // disabled, selected item becomes "x disabled  active ".
            string writeClass = menuItem.CssClass;

            if (!menuItem.Enabled)
            {
                writeClass += " disabled ";
            }

            if (menuItem.Selected)
            {
                writeClass += " active ";
            }

            if (menuItem.Expanded)
            {
                writeClass += " open ";
            }

            // Writes "#" back into the model, so a blank URL stays replaced after rendering.
            if (string.IsNullOrWhiteSpace(menuItem.URL))
            {
                menuItem.URL = "#";
            }

            // Heading items ignore CssClass and the state flags and always get the nav-title
            // class.
            if (menuItem.ItemType != MenuItemType.Heading)
            {
                if (!string.IsNullOrWhiteSpace(writeClass))
                {
                    ret += @"<li class='" + writeClass + "' >";
                }
                else
                {
                    ret += @"<li >";
                }
            }
            else if (menuItem.ItemType == MenuItemType.Heading) {
                ret += "<li class='nav-title' >";
            }

            ret += RenderMenuLink(menuItem, subMenu);

            // Only the top level gets a nested <ul>. At the second level, grandchildren are
            // rendered as bare links inside the parent <li>, and deeper levels are not reached.
            if (menuItem.Items.Count > 0)
            {
                if (subMenu)
                {
                    foreach (MenuItemModel subMenuItem in menuItem.Items)
                    {
                        ret += RenderMenuLink(subMenuItem, true);
                    }
                }
                else
                {
                    ret += @"<ul>";

                    foreach (MenuItemModel subMenuItem in menuItem.Items)
                    {
                        ret += this.RenderMenuItem(subMenuItem, true);
                    }

                    ret += "</ul>";
                }
            }

            ret += "</li>";
            return ret;
        }

        /// <summary>
        /// Renders the menu link.
        /// </summary>
        /// <param name="menuItem">The menu item.</param>
        /// <param name="subMenu">if set to <c>true</c> [sub menu].</param>
        /// <returns>System.String.</returns>
        private static string RenderMenuLink(MenuItemModel menuItem, bool subMenu = false)
        {
            string ret = string.Empty;
            // Only URL and Heading types produce markup; any other type gives an empty string.
            // The URL and text are encoded in the link's attributes; Tags and the text inside the
            // link are written unencoded.
            if (menuItem.ItemType == MenuItemType.URL)
            {
                ret += $"<a href='{WebUtility.HtmlEncode(menuItem.URL)}' alt='{WebUtility.HtmlEncode(menuItem.URL)}' title='{WebUtility.HtmlEncode(menuItem.Text)}' data-filter-tags='{menuItem.Tags}' >";

                // Icons are shown only on top-level links.
                if (!string.IsNullOrEmpty(menuItem.SpriteCssClass) && !subMenu)
                {
                    ret += "<i class='" + menuItem.SpriteCssClass + "'></i>";
                }

                if (!string.IsNullOrEmpty(menuItem.Text))
                {
                    ret += @"<span class='nav-link-text' >" + menuItem.Text + "</span>";
                }

                if (!string.IsNullOrWhiteSpace(menuItem.BadgeHtml))
                {
                    ret += $@"<span class='dl-ref {menuItem.BadgeCssClass}'>{menuItem.BadgeHtml}</span>";
                }

                ret += "</a>";
            }
            else if (menuItem.ItemType == MenuItemType.Heading)
            {

                // Heading text is emitted as raw markup without a wrapper element.
                ret += menuItem.Text;

            }

            return ret;
        }

        /// <summary>
        /// Converts to html.
        /// </summary>
        /// <returns>System.String.</returns>
        public override string ToHtml()
        {
            // With no menu, nothing is rendered at all, not even an empty list.
            if (Menu == null)
            {
                return string.Empty;
            }
            StringBuilder ret = new StringBuilder();

            ret.Append($"<ul id='{Menu.HtmlID}' class='nav-menu'>");

            foreach (MenuItemModel menuItem in Menu.Items)
            {
                ret.Append(this.RenderMenuItem(menuItem));
            }

            ret.Append($@"</ul>");

            return ret.ToString();
        }
    }
}
