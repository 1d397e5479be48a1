using System.IO;
using System.IO.Pipelines;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http.Features;

namespace ElviLor.Web.Middleware.Buffering;

/// <summary>
/// Sends files through the original response body feature once the buffer has been written out,
/// so a file sent after buffered writes keeps their order.
/// </summary>
public class SendFileFeatureWrapper : IHttpResponseBodyFeature
{
    private readonly IHttpResponseBodyFeature _inner;
    private readonly BufferingWriteStream _buffer;

    public SendFileFeatureWrapper(IHttpResponseBodyFeature inner, BufferingWriteStream buffer)
    {
        _inner = inner;
        _buffer = buffer;
    }

    public Stream Stream => _inner.Stream;

    public PipeWriter Writer => _inner.Writer;

    public void DisableBuffering() => _inner.DisableBuffering();

    public Task StartAsync(CancellationToken cancellationToken = default) => _inner.StartAsync(cancellationToken);

    public async Task SendFileAsync(string path, long offset, long? count, CancellationToken cancellationToken = default)
    {
        await _buffer.FlushAsync(CancellationToken.None);
        await _inner.SendFileAsync(path, offset, count, cancellationToken);
    }

    public Task CompleteAsync() => _inner.CompleteAsync();
}
