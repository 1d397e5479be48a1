/*
 * Lists the nine standard HTTP request methods, each with a display name identical to its member
 * name.
 */
using System.ComponentModel.DataAnnotations;

namespace ElviLor.Web.Models
{
    /// <summary>
    /// Values are implicit, GET 0 through CONNECT 8.
    /// </summary>
    public enum HttpMethod
    {
        [Display(Name = "GET")]
        GET,
        [Display(Name = "POST")]
        POST,
        [Display(Name = "PUT")]
        PUT,
        [Display(Name = "PATCH")]
        PATCH,
        [Display(Name = "DELETE")]
        DELETE,
        [Display(Name = "OPTIONS")]
        OPTIONS,
        [Display(Name = "HEAD")]
        HEAD,
        [Display(Name = "TRACE")]
        TRACE,
        [Display(Name = "CONNECT")]
        CONNECT
    }
}
