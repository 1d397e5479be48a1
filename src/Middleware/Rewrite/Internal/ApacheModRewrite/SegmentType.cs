namespace ElviLor.Web.Middleware.Rewrite.Internal.ApacheModRewrite {
    /// <summary>
    /// Segment kinds in mod_rewrite-style patterns. Literal matches case-insensitively; the others
    /// are filled from parameters or captures.
    /// </summary>
    public enum SegmentType {
        /// <summary>
        /// Will be matched exactly, ignoring case.
        /// </summary>
        Literal = 0,
        /// <summary>
        /// A URI-Path, Query String, or other parameter.
        /// </summary>
        ServerParameter = 1,
        /// <summary>
        /// A named capture.
        /// </summary>
        ConditionParameter = 2,
        /// <summary>
        /// An indexed capture.
        /// </summary>
        RuleParameter = 3
    }
}
