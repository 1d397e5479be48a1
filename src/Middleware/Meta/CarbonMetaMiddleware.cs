/*
 * Sends robots.txt and sitemap.xml requests to internal meta routes by rewriting the request path
 * before calling the next middleware; all other requests pass through unchanged. Errors raised on
 * the rewritten path are logged and not rethrown.
 */
using ElviLor.Logging;
using Microsoft.AspNetCore.Http;
using Newtonsoft.Json;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace ElviLor.Web.Middleware.Meta
{
	public class CarbonMetaMiddleware
	{
		#region MEMBERS...
		/// <summary>
		/// The patterns are unanchored and the dot matches any character, so a path such as
		/// /docs/robots.txt also matches.
		/// </summary>
		private static readonly Regex s_REGEX_ROBOTS = new Regex(ROBOTS_ROUTE, RegexOptions.Compiled | RegexOptions.IgnoreCase);
		private static readonly Regex s_REGEX_SITEMAP = new Regex(SITEMAP_ROUTE, RegexOptions.Compiled | RegexOptions.IgnoreCase);

		private const string ROBOTS_ROUTE = @"\/robots.txt";
		private const string SITEMAP_ROUTE = @"\/sitemap.xml";
		private readonly RequestDelegate _next;
		#endregion

		#region CTOR...
		public CarbonMetaMiddleware(RequestDelegate next)
		{
			_next = next;
		}
		#endregion

		#region METHODS...
		public async Task Invoke(HttpContext context)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));

			if (context.Request == null)
				throw new ArgumentNullException(nameof(context.Request));

			var path = context.Request.Path;

			// Robots is tested first, so a path matching both patterns is handled as robots.
			if (s_REGEX_ROBOTS.IsMatch(path))
			{
				await HandleRobots(context);
				return;
			}

			if (s_REGEX_SITEMAP.IsMatch(path))
			{
				await HandleSiteMap(context);
				return;
			}
			else
			{
				await _next(context);
			}
        }

        public async Task HandleRobots(HttpContext context)
        {
            try
			{
				var path = new PathString("/meta/Robots");

				// Overwriting the path means later routing sees /meta/Robots, not the requested
				// path.
				context.Request.Path = path;

				await _next(context);
			}
			catch (Exception ex)
			{
				// The exception is swallowed, so whatever the response already holds is sent as
				// is.
				ElviLor.Logging.CarbonLogger
					.CreateFromException(ex)
					.Log();
			}
		}

		public async Task HandleSiteMap(HttpContext context)
		{
            try
            {
                var path = new PathString("/meta/Sitemap");

                context.Request.Path = path;

                await _next(context);
            }
            catch (Exception ex)
            {
                CarbonLogger
                    .CreateFromException(ex)
                    .Log();
            }
        }

		#endregion
	}
}
