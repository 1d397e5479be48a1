/*
 * Renders a MenuModel as Bootstrap nav markup. ToHtml opens a ul and calls RenderMenuItem for each
 * top-level item, which wraps it in an li nav-item and, when it has children, adds a dropdown-menu
 * div whose entries are rendered as sub-menu items. RenderMenuLink writes the anchor or heading
 * for each entry. Defaults for URL and icon are written back onto the items, so rendering changes
 * the model.
 */
using System.Net;
using System.Text;

namespace ElviLor.Web.Models.Vendor.Bootstrap
{
    /// <summary>
    /// Class BootstrapMenuModelRender.
    /// </summary>
    public class BootstrapMenuModelRender : BaseMenuModelRender
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BootstrapMenuModelRender"/> class.
        /// </summary>
        /// <param name="menu">The menu.</param>
        public BootstrapMenuModelRender(MenuModel menu) : base(menu) { }

        /// <summary>
        /// Renders the menu item.
        /// </summary>
        /// <param name="menuItem">The menu item.</param>
        /// <param name="subMenu">if set to <c>true</c> [sub menu].</param>
        /// <returns>System.String.</returns>
        public virtual string RenderMenuItem(MenuItemModel menuItem, bool subMenu = false)
        {
            string ret = string.Empty;

            string writeClass = menuItem.CssClass;

            if (!menuItem.Enabled)
            {
                // These classes go only on the li, which only top-level items get; for sub-menu
                // entries, RenderMenuLink adds the disabled classes to the link itself.
                writeClass += " disable-link disable-target ";
            }

            if (menuItem.Selected)
            {
                writeClass += " active ";
            }

            if (string.IsNullOrWhiteSpace(menuItem.URL))
            {
                // The "#" URL and the default icon are assigned to the item, so they remain on the
                // model after rendering.
                menuItem.URL = "#";
            }

            if (string.IsNullOrWhiteSpace(menuItem.SpriteCssClass))
            {
                menuItem.SpriteCssClass = "fa fa-settings";
            }

            // Sub-menu entries get no li; they are written as bare links inside the dropdown div.
            if (!subMenu)
            {
                ret += $@"<li class='nav-item {writeClass}'>";
            }

            ret += RenderMenuLink(menuItem, subMenu);

            if (menuItem.Items.Count > 0)
            {
                // At sub-menu level, children are written as flat links and not recursed. For
                // example, with top, child and grandchild, the grandchild link follows the child
                // link, its own children are dropped, and it gets no URL or icon defaults.
                if (subMenu)
                {
                    foreach (MenuItemModel subMenuItem in menuItem.Items)
                    {
                        ret += RenderMenuLink(subMenuItem, true);
                    }
                }
                else
                {
                    ret += @"<div class='dropdown-menu dropdown-menu-arrow'>";

                    foreach (MenuItemModel subMenuItem in menuItem.Items)
                    {
                        ret += this.RenderMenuItem(subMenuItem, true);
                    }

                    ret += @"</div>";


                }
            }

            if (!subMenu)
            {
                ret += "</li>";
            }

            return ret;
        }

        /// <summary>
        /// Renders the menu link.
        /// </summary>
        /// <param name="menuItem">The menu item.</param>
        /// <param name="subMenu">if set to <c>true</c> [sub menu].</param>
        /// <returns>System.String.</returns>
        public virtual string RenderMenuLink(MenuItemModel menuItem, bool subMenu = false)
        {
            string ret = string.Empty;
            // Only URL and Heading items produce markup; any other type returns an empty string,
            // though a top-level item still gets its li wrapper.
            if (menuItem.ItemType == MenuItemType.URL)
            {
                // URL and text are encoded inside the attributes, and an item with children gets
                // data-toggle='dropdown' so the link acts as a dropdown toggle.
                ret += $@"<a href='{WebUtility.HtmlEncode(menuItem.URL)}' alt='{WebUtility.HtmlEncode(menuItem.URL)}' title='{WebUtility.HtmlEncode(menuItem.Text)}' class='{(subMenu ? "dropdown-item" : "nav-link")} {(menuItem.Selected ? "active" : "")} {(subMenu && !menuItem.Enabled ? "disable-link disable-target" : "")}' {(menuItem.Items.Count > 0 ? " data-toggle='dropdown'" : "")}>";

                if (!string.IsNullOrEmpty(menuItem.SpriteCssClass))
                {
                    ret += "<i class='" + menuItem.SpriteCssClass + "'></i>";
                }

                if (!string.IsNullOrEmpty(menuItem.Text))
                {
                    ret += menuItem.Text;
                }

                if (!string.IsNullOrWhiteSpace(menuItem.BadgeHtml))
                {
                    ret += $@"<span class='badge {menuItem.BadgeCssClass}'>{menuItem.BadgeHtml}</span>";
                }

                ret += @"</a>";
            }
            else if (menuItem.ItemType == MenuItemType.Heading)
            {
                // Assigning instead of appending has the same effect here, because ret is still
                // empty at this point.
                ret = $@"<h4 class='{(subMenu ? "dropdown-item" : "nav-link")}' {(menuItem.Items.Count > 0 ? " data-toggle='dropdown'" : "")}>";

                if (!string.IsNullOrEmpty(menuItem.SpriteCssClass))
                    ret += "<i class='" + menuItem.SpriteCssClass + "'></i>";

                if (!string.IsNullOrEmpty(menuItem.Text))
                {
                    ret += menuItem.Text;
                }

                if (!string.IsNullOrWhiteSpace(menuItem.BadgeHtml))
                {
                    ret += $@"<span class='badge {menuItem.BadgeCssClass}'>{menuItem.BadgeHtml}</span>";
                }

                ret += @"</h4>";
            }

            return ret;
        }

        /// <summary>
        /// Converts to html.
        /// </summary>
        /// <returns>System.String.</returns>
        public override string ToHtml()
        {
            // A missing menu renders as an empty string instead of an empty list.
            if (Menu == null)
            {
                return string.Empty;
            }
            StringBuilder ret = new StringBuilder();

            ret.Append($"<ul id='{Menu.HtmlID}' class='nav nav-tabs border-0 flex-column flex-lg-row'>");

            foreach (MenuItemModel menuItem in Menu.Items)
            {
                ret.Append(this.RenderMenuItem(menuItem));
            }

            ret.Append($@"</ul>");

            return ret.ToString();
        }
    }
}
