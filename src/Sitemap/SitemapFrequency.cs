/*
 * Sitemap change frequencies, ordered from Never (0) to Always (6).
 */
namespace ElviLor.Web.Sitemap;

public enum SitemapFrequency
{
    Never,
    Yearly,
    Monthly,
    Weekly,
    Daily,
    Hourly,
    Always
}
