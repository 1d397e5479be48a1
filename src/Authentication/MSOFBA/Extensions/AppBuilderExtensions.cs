/*
 * Adds the MSOFBA authentication middleware to the request pipeline, either with options from the
 * container or with an explicit instance.
 */
using ElviLor.Web.Authentication.MSOFBA;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.Options;

namespace ElviLor.Web.Authentication.MSOFBA.Extensions
{
    public static class AppBuilderExtensions
    {
        public static IApplicationBuilder UseMSOFBAuthentication(this IApplicationBuilder app)
        {
            return app.UseMiddleware<MSOFBAuthenticationMiddleware>();
        }

        public static IApplicationBuilder UseMSOFBAuthentication(this IApplicationBuilder app, MSOFBAuthenticationOptions options)
        {
            // Options.Create wraps the given instance and passes it as an explicit constructor
            // argument to the middleware.
            return app.UseMiddleware<MSOFBAuthenticationMiddleware>(Options.Create(options));
        }
    }
}
