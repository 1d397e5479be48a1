/*
 * Carries a page's navigation data: a menu, a flag for showing it, the current user and an HTML
 * id.
 */
using System;
using ElviLor.Web.Models.Base;

namespace ElviLor.Web.Models
{
    [Serializable]
    public class PageNavigationModel : BaseModel
    {
        public PageNavigationModel()
        {
            // Menu and User start as empty objects rather than null, and ShowMenu starts true.
            Menu = new MenuModel();
            ShowMenu = true;          
            User = new UserModel();
        }

        public virtual String HtmlID { get; set; }

        public virtual MenuModel Menu { get; set; }
        public virtual Boolean ShowMenu { get; set; }
        public virtual UserModel User { get; set; }
    }
}
