namespace ElviLor.Web.Models;

/// <summary>A menu as data: its HTML id and its top-level items, each with its own children.</summary>
[Serializable]
public class MenuModel
{
    public MenuModel()
    {
        Items = new List<MenuItemModel>();
    }

    public string HtmlID { get; set; }

    public IList<MenuItemModel> Items { get; set; }
}
