using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.ResponseCompression;

namespace ElviLor.Web.Middleware.ResponseCompression
{
    /// <summary>
    /// Chooses and gates response compression for each request. GetCompressionProvider may return
    /// null, as documented, so callers must handle that case instead of compressing.
    /// </summary>
    public interface IResponseCompressionProvider
    {
        /// <summary>
        /// Returns the best compression provider to use given the current
        /// HttpContext and the list of registered compression providers.
        /// </summary>
        /// <returns>A compression provider or null.</returns>
        ICompressionProvider GetCompressionProvider(HttpContext context);

        /// <summary>
        /// Returns true if the given request is eligable for compression.
        /// </summary>
        /// <param name="context">The context of the request.</param>
        bool ShouldCompressResponse(HttpContext context);

        /// <summary>
        /// Returns true if the current request specifies an accepted encoding.
        /// </summary>
        /// <param name="context">The context of the request.</param>
        bool CheckRequestAcceptsCompression(HttpContext context);
    }
}
