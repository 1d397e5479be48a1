namespace ElviLor.Web.Models;

/// <summary>A menu kept for a session, named by its HTML id.</summary>
public class MenuModel
{
    public string HtmlID { get; set; }
}
