/*
 * Contract for menu models that render themselves as an HTML string.
 */
using ElviLor.Web.Models;
using Microsoft.AspNetCore.Http;
using System.Net.Http;
using System.Security.Principal;

namespace ElviLor.Web.Models
{
    public interface IMenuModelRender
    {
        string ToHtml();
    }
}
