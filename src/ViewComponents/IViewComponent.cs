using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.Mvc.ViewComponents;

namespace ElviLor.Web.ViewComponents;

/// <summary>
/// Contract for view components that return either raw HTML content or a view result.
/// </summary>
public interface IViewComponent
{
    /// <summary>
    /// Exposed as object, so callers need dynamic or a cast to read or add entries.
    /// </summary>
    object ViewBag { get; }

    ViewComponentContext ViewComponentContext { get; set; }

    /// <summary>
    /// Returns a <see cref="ContentViewComponentResult"/>.
    /// </summary>
    /// <param name="content">The HTML content to return.</param>
    /// <returns>A <see cref="ContentViewComponentResult"/>.</returns>
    ContentViewComponentResult Content(string content);

    /// <summary>
    /// Returns a <see cref="ViewViewComponentResult"/>.
    /// </summary>
    /// <returns>A <see cref="ViewViewComponentResult"/>.</returns>
    ViewViewComponentResult View();

    /// <summary>
    /// Returns a <see cref="ViewViewComponentResult"/>.
    /// </summary>
    /// <param name="viewName">The name of the view.</param>
    /// <returns>A <see cref="ViewViewComponentResult"/>.</returns>
    ViewViewComponentResult View(string viewName);
}
