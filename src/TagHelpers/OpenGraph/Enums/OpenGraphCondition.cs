/*
 * Open Graph product conditions, implicitly numbered New 0, Refurbished 1, Used 2.
 */
namespace ElviLor.Web.TagHelpers.OpenGraph.Enums;

public enum OpenGraphCondition {
    New,
    Refurbished,
    Used
}
