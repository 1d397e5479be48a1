namespace ElviLor.Web.Middleware.Rewrite.Internal.IISUrlRewrite
{
    /// <summary>
    /// Pattern is 0, so an unset match type means regex matching, not a file-system check.
    /// </summary>
    public enum MatchType
    {
        /// <summary>
        /// .NET Regex match syntax.
        /// </summary>
        Pattern = 0,
        /// <summary>
        /// Does the input path match a file?
        /// </summary>
        IsFile = 1,
        /// <summary>
        /// Does the input path match a directory?
        /// </summary>
        IsDirectory = 2
    }
}
