using ElviLor.Abstractions.Types;

namespace ElviLor.Web.Models;

/// <summary>One entry of a menu: a link (the default) or a heading, enabled until told otherwise, with its child items.</summary>
[Serializable]
public class MenuItemModel
{
    public MenuItemModel()
    {
        Guid = GuidString.NewGuid();
        ItemType = MenuItemType.URL;
        Enabled = true;
        Items = new List<MenuItemModel>();
    }

    public GuidString Guid { get; set; }
    public MenuItemType ItemType { get; set; }
    public string Text { get; set; }
    public string URL { get; set; }
    public string CssClass { get; set; }
    public string SpriteCssClass { get; set; }
    public string BadgeHtml { get; set; }
    public string BadgeCssClass { get; set; }
    public string Tags { get; set; }
    public bool Enabled { get; set; }
    public bool Selected { get; set; }
    public bool Expanded { get; set; }
    public IList<MenuItemModel> Items { get; set; }
}
