namespace ElviLor.Web.Models;

/// <summary>Base of the renderers that write a menu as HTML for one front-end theme.</summary>
public abstract class BaseMenuModelRender : IMenuModelRender
{
    protected BaseMenuModelRender(MenuModel menu)
    {
        Menu = menu;
    }

    public MenuModel Menu { get; }

    public abstract string ToHtml();
}
