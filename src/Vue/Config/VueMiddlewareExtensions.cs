/*
 * Wires up handling of .vue requests. AddDotVue registers a scoped IVueContext, and UseDotVue
 * branches the pipeline so that only paths ending in .vue reach Handler, which is built from the
 * given assemblies.
 */
using System;
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;


namespace ElviLor.Web.Vue.Config
{
    public static class VueMiddlewareExtensions
    {
        public static IApplicationBuilder UseDotVue(this IApplicationBuilder builder, params Assembly[] assemblies)
        {
            var cfg = new Config(assemblies);

            // The suffix match is case-sensitive, so a request for "/a.VUE" stays on the main
            // pipeline.
            return builder.MapWhen(c => c.Request.Path.Value.EndsWith(".vue"), app => app.UseMiddleware<Handler>(cfg));
        }
    

        public static void AddDotVue(this IServiceCollection services)
        {
            services.AddScoped<IVueContext, VueContext>();
        }
    }
}
