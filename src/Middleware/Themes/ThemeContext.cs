namespace ElviLor.Web.Middleware.Themes;

/// <summary>The theme resolved for a request.</summary>
public class ThemeContext<TTheme>
{
    public TTheme Theme { get; set; }
}
