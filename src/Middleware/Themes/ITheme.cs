/*
 * Exposes a theme value; the covariant parameter allows base-typed use.
 */
namespace ElviLor.Web.Middleware.Themes
{
    public interface ITheme<out TTheme>
    {
        TTheme Value { get; }
    }
}
