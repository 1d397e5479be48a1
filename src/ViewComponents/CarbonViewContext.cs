/*
 * Pairs a view with an existing ViewContext. The base ViewContext is built by its parameterless
 * constructor, and the given context is held separately in the ViewContext property.
 */
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewEngines;

namespace ElviLor.Web.ViewComponents
{
    public class CarbonViewContext : ViewContext
    {
        public CarbonViewContext(IView view, ViewContext viewContext) 
        {
            View = view;
            ViewContext = viewContext;
        }

        public new IView View { get; }
        public ViewContext ViewContext { get; }
    }
}
