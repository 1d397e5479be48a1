using ElviLor.Web.Models;
using ElviLor.Web.Models.Vendor.Bootstrap;
using ElviLor.Web.Models.Vendor.SmartAdmin;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Vendor.MMenu;

/// <summary>
/// Renders a menu as the nested list that the mmenu.js side menu takes: the SmartAdmin markup by
/// default, the Bootstrap tab bar when Theme is "Bootstrap".
/// </summary>
public class MMenuVM : NotifiableVM<MMenuVM>
{
    public const string SmartAdmin = "SmartAdmin";
    public const string Bootstrap = "Bootstrap";

    public MMenuVM()
    {
        Theme = SmartAdmin;
        IsLoaded = true;
    }

    public string Theme
    {
        get => Get<string>();
        set => Set(value);
    }

    /// <summary>The menu as HTML in the chosen theme.</summary>
    public string Render(MenuModel menu)
    {
        BaseMenuModelRender render = string.Equals(Theme, Bootstrap, StringComparison.OrdinalIgnoreCase)
            ? new BootstrapMenuModelRender(menu)
            : new SmartAdminMenuModelRender(menu);
        return render.ToHtml();
    }
}
