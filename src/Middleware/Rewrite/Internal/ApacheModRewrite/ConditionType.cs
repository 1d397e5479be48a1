namespace ElviLor.Web.Middleware.Rewrite.Internal.ApacheModRewrite
{
    /// <summary>
    /// Kind of test a mod_rewrite-style condition performs. The values are explicit, so reordering
    /// members does not change their numbers.
    /// </summary>
    public enum ConditionType
    {
        /// <summary>
        /// Apache ModeRewrite Regex pattern.
        /// </summary>
        Regex = 0,
        /// <summary>
        /// Apache ModeRewrite property input test.
        /// </summary>
        PropertyTest = 1,
        /// <summary>
        /// Apache ModeRewrite string comparisons.
        /// </summary>
        StringComp = 2,
        /// <summary>
        /// Apache ModeRewrite integer comparisons.
        /// </summary>
        IntComp = 3
    }
}
