namespace ElviLor.Web.Middleware.Rewrite.Internal.IISUrlRewrite
{
    /// <summary>
    /// ECMAScript is 0 and so the default. ExactMatch input is regex-escaped before matching.
    /// </summary>
    public enum PatternSyntax
    {
        /// <summary>
        /// Regex.
        /// </summary>
        ECMAScript = 0,
        /// <summary>
        /// Wildcard pattern. ex: *.jpg.
        /// </summary>
        Wildcard = 1,
        /// <summary>
        /// Matches specified string exactly. Regex escaped.
        /// </summary>
        ExactMatch = 2
    }
}
