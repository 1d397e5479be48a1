/*
 * Referrer policy choices, from sending no referrer to sending the full URL.
 */
namespace ElviLor.Web.TagHelpers;

public enum ReferrerMode
{
    None,
    NoneWhenDowngrade,
    Origin,
    OriginWhenCrossOrigin,
    UnsafeUrl
}
