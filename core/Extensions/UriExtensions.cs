namespace ElviLor.Extensions;

/// <summary>Joins a relative path onto a base address.</summary>
public static class UriExtensions
{
    public static Uri Combine(this Uri baseUri, string path) =>
        new Uri(baseUri.AbsoluteUri.TrimEnd('/') + "/" + (path ?? string.Empty).TrimStart('/'));
}
