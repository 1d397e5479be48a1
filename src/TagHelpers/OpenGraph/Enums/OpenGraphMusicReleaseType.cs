/*
 * Open Graph music album release types, with OriginalRelease at zero.
 */
namespace ElviLor.Web.TagHelpers.OpenGraph.Enums;

public enum OpenGraphMusicReleaseType {
    OriginalRelease,
    ReRelease,
    Anthology
}
