namespace ElviLor.Web.Middleware.Rewrite
{
    /// <summary>
    /// ApplyRule returns nothing, so any outcome has to be recorded on the passed RewriteContext.
    /// </summary>
    public interface IRule
    {
        /// <summary>
        /// Applies the rule by examining the <see cref="HttpContext"/>
        /// </summary>
        /// <param name="context">The context for the current request.</param>
        void ApplyRule(RewriteContext context);
    }
}
