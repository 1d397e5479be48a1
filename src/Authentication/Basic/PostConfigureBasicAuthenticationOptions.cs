/*
 * Post-configuration hook for the Basic options; PostConfigure receives each named instance and
 * leaves it unchanged.
 */
using Microsoft.Extensions.Options;

namespace ElviLor.Web.Authentication.Basic
{
    public class PostConfigureBasicAuthenticationOptions
        : IPostConfigureOptions<BasicAuthenticationOptions>
    {
        public void PostConfigure(string name, BasicAuthenticationOptions options)
        {

        }
    }
}
