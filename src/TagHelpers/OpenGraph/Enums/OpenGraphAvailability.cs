/*
 * Open Graph product availability states, from InStock at 0 to Pending.
 */
namespace ElviLor.Web.TagHelpers.OpenGraph.Enums;

public enum OpenGraphAvailability {
    InStock,
    OutOfStock,
    Pending
}
