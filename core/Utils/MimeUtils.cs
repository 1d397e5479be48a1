/*
 * Each check matches the leading part, as image/ in image/PNG, ignoring case; a null string gives
 * false, since the null-conditional result is compared with true.
 */
namespace ElviLor.Utils;

/// <summary>What kind of content a MIME type names.</summary>
public static class MimeUtils
{
    public static bool IsImageMimeType(this string mimeType) => mimeType?.StartsWith("image/", StringComparison.OrdinalIgnoreCase) == true;

    public static bool IsVideoMimeType(this string mimeType) => mimeType?.StartsWith("video/", StringComparison.OrdinalIgnoreCase) == true;

    public static bool IsAudioMimeType(this string mimeType) => mimeType?.StartsWith("audio/", StringComparison.OrdinalIgnoreCase) == true;
}
