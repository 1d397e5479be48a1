/*
 * Keeps a menu and its HTML rendering in step: assigning Menu stores the model and immediately
 * renders it through MenuRenderer into MenuAsHtml.
 */
using ElviLor.Web.Models;
using ElviLor.Web.ViewModel.Base;
using ElviLor.Web.ViewModel.Vendor.MMenu;

namespace ElviLor.Web.ViewModel.Engine;

public class EngineApplicationMenuVM : NotifiableVM<EngineApplicationMenuVM>
{
    public EngineApplicationMenuVM()
    {
        // Assigned before Menu, because the Menu setter renders through MenuRenderer.
        MenuRenderer = new MMenuVM();
        IsLoaded = true;
        Menu = new MenuModel();
    }

    public virtual string MenuAsHtml
    {
        get { return Get<string>(); }
        set { Set(value); }
    }

    public virtual MenuModel Menu
    {
        get { return Get<MenuModel>(); }
        set { Set(value); MenuAsHtml = MenuRenderer.Render(value); }
    }

    public virtual MMenuVM MenuRenderer
    {
        get { return Get<MMenuVM>(); }
        set { Set(value); }
    }
}
