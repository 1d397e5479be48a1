namespace ElviLor.Web.Middleware.Rewrite.Internal.IISUrlRewrite
{
    /// <summary>
    /// What an IIS-style rule does when it matches. None is 0, so an unset field means no action.
    /// AbortRequest sends no response at all.
    /// </summary>
    public enum ActionType
    {
        /// <summary>
        /// No Action.
        /// </summary>
        None = 0,
        /// <summary>
        /// Transparent internal redirect.
        /// </summary>
        Rewrite = 1,
        /// <summary>
        /// HTTP 300 redirect.
        /// </summary>
        Redirect = 2,
        /// <summary>
        /// Returns a custom response without rewriting internally, or redirecting externally.
        /// </summary>
        CustomResponse = 3,
        /// <summary>
        /// Close the connection without returning a response, and log the event.
        /// </summary>
        AbortRequest = 4
    }
}
