namespace ElviLor.Web.Middleware.Rewrite.Internal.IISUrlRewrite
{
    /// <summary>
    /// MatchAll is 0, so it is the value when a grouping is left unset.
    /// </summary>
    public enum LogicalGrouping
    {
        /// <summary>
        /// Matches when all conditions are true.
        /// </summary>
        MatchAll = 0,
        /// <summary>
        /// Matches when at least one condition is true.
        /// </summary>
        MatchAny = 1
    }
}
