namespace ElviLor.Web.Middleware.Rewrite.Internal.IISUrlRewrite
{
    /// <summary>
    /// Member values are the HTTP status codes themselves, so a cast gives the code to send:
    /// (int)RedirectType.Temporary is 307. There is no zero member, so default(RedirectType) is not
    /// a valid redirect.
    /// </summary>
    public enum RedirectType
    {
        /// <summary>
        /// An HTTP status code of 301, indicating that the resource has permanently moved.
        /// Sent for safe HTTP methods. (GET, HEAD)
        /// Sent for unsafe HTTP methods when the client has explicitly told us it can accept a 301.
        /// </summary>
        Permanent = 301,
        /// <summary>
        /// An HTTP status code of 302, indicating that the resource has been temporarily found under a new address.
        /// Only sent for safe HTTP methods. (GET, HEAD)
        /// </summary>
        Found = 302,
        /// <summary>
        /// An HTTP status code of 303, explicitly directing the client to look for this resource with a GET. This is most
        /// commonly used to direct the user to the new resource after a POST is completed.
        /// Not available in HTTP/1.0.
        /// </summary>
        SeeOther = 303,
        /// <summary>
        /// An HTTP status code of 307, indicating that the resource has been temporarily moved under a new address.
        /// Sent for unsafe HTTP methods when the client has not explicitly told us it will accept a 301.
        /// </summary>
        Temporary = 307
    }
}
