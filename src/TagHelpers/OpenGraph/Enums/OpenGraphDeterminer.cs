/*
 * Open Graph determiners placed before a title; Blank is the zero default.
 */
namespace ElviLor.Web.TagHelpers.OpenGraph.Enums;

public enum OpenGraphDeterminer {
    Blank,
    A,
    An,
    The,
    Auto
}
