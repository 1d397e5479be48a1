using System.IO;
using System.IO.Pipelines;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;

namespace ElviLor.Web.Middleware.Buffering;

/// <summary>
/// The response body feature while a response is buffered: writes go to the buffer; starting the
/// response and sending files go to the original feature.
/// </summary>
public class HttpBufferingFeature : IHttpResponseBodyFeature
{
    private readonly BufferingWriteStream _buffer;
    private readonly IHttpResponseBodyFeature _inner;
    private PipeWriter _writer;

    public HttpBufferingFeature(BufferingWriteStream buffer, IHttpResponseBodyFeature inner)
    {
        _buffer = buffer;
        _inner = inner;
    }

    public Stream Stream => _buffer;

    public PipeWriter Writer => _writer ??= PipeWriter.Create(_buffer, new StreamPipeWriterOptions(leaveOpen: true));

    public void DisableBuffering() => _inner?.DisableBuffering();

    public Task StartAsync(CancellationToken cancellationToken = default) => Task.CompletedTask;

    public Task SendFileAsync(string path, long offset, long? count, CancellationToken cancellationToken = default)
        => SendFileFallback.SendFileAsync(_buffer, path, offset, count, cancellationToken);

    public async Task CompleteAsync()
    {
        if (_writer != null) await _writer.FlushAsync();
    }
}
