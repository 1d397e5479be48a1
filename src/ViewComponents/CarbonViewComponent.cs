/*
 * Exposes ViewComponent members through IViewComponent by explicit implementation. Each member
 * forwards to the matching base member, so it is reachable only through an IViewComponent
 * reference.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.ViewComponents;

namespace ElviLor.Web.ViewComponents
{
    public abstract class CarbonViewComponent : ViewComponent, IViewComponent
    {
        #region IViewComponent

        object IViewComponent.ViewBag
        {
            get { return base.ViewBag; }
        }

        /// <summary>
        /// Both accessors go to the base property, so the interface and the component share one
        /// context.
        /// </summary>
        ViewComponentContext IViewComponent.ViewComponentContext
        {
            get { return base.ViewComponentContext; }
            set { base.ViewComponentContext = value; }
        }

        ContentViewComponentResult IViewComponent.Content(string content)
        {
            return base.Content(content);
        }

        ViewViewComponentResult IViewComponent.View()
        {
            return base.View();
        }

        ViewViewComponentResult IViewComponent.View(string viewName)
        {
            return base.View(viewName);
        }
        #endregion
    }
}
