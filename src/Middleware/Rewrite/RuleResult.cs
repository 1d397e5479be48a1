namespace ElviLor.Web.Middleware.Rewrite
{
    public enum RuleResult
    {
        /// <summary>
        /// Continue running further rules on the current <see cref="HttpContext" />
        /// </summary>
        ContinueRules = 0,

        /// <summary>
        /// Stop running rules and send the result to the client.
        /// </summary>
        EndResponse = 1,

        /// <summary>
        /// Stops further rules without ending the response, so request processing continues past
        /// the rewriter.
        /// </summary>
        SkipRemainingRules = 2
    }
}
