using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using System.Threading.Tasks;

namespace ElviLor.Web.Middleware.Buffering
{
	public class ResponseBufferingMiddleware
	{
		#region MEMBERS...
		private readonly RequestDelegate _next;
		#endregion

		#region CTOR...
		public ResponseBufferingMiddleware(RequestDelegate next)
		{
			_next = next;
		}
		#endregion

		#region METHODS...
		public async Task Invoke(HttpContext httpContext)
		{
			var originalResponseBody = httpContext.Response.Body;

			// A seekable body can already report its length, so no buffer is added.
			if (originalResponseBody.CanSeek)
			{
				await _next(httpContext);
				return;
			}

            if (httpContext.Request.Headers.ContainsKey("User-Agent"))
            {
                var userAgents = httpContext.Request.Headers["User-Agent"];

                //HACK: There is a problem with image streaming with the x-carbon headers.
                foreach (var userAgent in userAgents)
                {
                    // Lower-casing makes the match case-insensitive, and any one User-Agent value
                    // matching skips buffering.
                    if (userAgent.ToLower().Contains("facebookexternalhit/1.1"))
                    {
                        await _next(httpContext);
                        return;
                    }
                }
            }

			// Originals are captured before replacement so the finally block can restore them.
			var originalBufferingFeature = httpContext.Features.Get<HttpBufferingFeature>();
			var originalSendFileFeature = httpContext.Features.Get<SendFileFeatureWrapper>();
			var originalResponseBodyFeature = httpContext.Features.Get<IHttpResponseBodyFeature>();

			try
			{
				var bufferStream = new BufferingWriteStream(originalResponseBody);

				//Override the response body to designate the stream to which to buffer writes
				httpContext.Response.Body = bufferStream;

				//Override the buffering feature to designate the write buffer
				httpContext.Features.Set<HttpBufferingFeature>(new HttpBufferingFeature(bufferStream, originalResponseBodyFeature));

				//Override the sendfile feature
				//NOTE: This is unfortunately necessary for the provider storage proxy to keep streaming and works and not fall back to the underling buffering not buffering on the sendfile.
				if (originalSendFileFeature != null)
				{
					// Only wrapped when a send-file feature already exists, so none is introduced.
					httpContext.Features.Set<SendFileFeatureWrapper>(new SendFileFeatureWrapper(originalResponseBodyFeature, bufferStream));
				}

				await _next(httpContext);

				//Only flush the buffer if the underlying response has not already been written and the buffer is seekable
				if (!httpContext.Response.HasStarted && bufferStream.CanSeek)
				{
					//Write out the buffered response and update the content length header
					if (bufferStream.Length > 0) // Only write the buffer if there is data in it, else we'll get an error.
					{
						// A length set downstream wins; otherwise, for example, 512 buffered bytes
						// give Content-Length 512.
						if (httpContext.Response.ContentLength == null)
						{
							httpContext.Response.ContentLength = bufferStream.Length;
						}

						await bufferStream.FlushAsync();
					}
				}
			}
			finally
			{
				// Runs even when later middleware throws, so outer middleware sees the original
				// features and body.
				httpContext.Features.Set<HttpBufferingFeature>(originalBufferingFeature);
				httpContext.Features.Set<SendFileFeatureWrapper>(originalSendFileFeature);

                //NOTE: The original stream may still contain data if the response has already started
                httpContext.Response.Body = originalResponseBody;
            }
		}
		#endregion
	}
}
