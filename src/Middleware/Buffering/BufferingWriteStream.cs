using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace ElviLor.Web.Middleware.Buffering;

/// <summary>
/// Holds a response's writes in memory until an explicit flush, which copies them to the real
/// body, so the whole length is known before anything is sent. The flushes the response's pipe
/// writer makes after each write (with its own cancellable token) and synchronous flushes keep
/// buffering.
/// </summary>
public class BufferingWriteStream : Stream
{
    private readonly Stream _inner;
    private readonly MemoryStream _buffer = new MemoryStream();

    public BufferingWriteStream(Stream inner)
    {
        _inner = inner;
    }

    public override bool CanRead => false;
    public override bool CanSeek => true;
    public override bool CanWrite => true;
    public override long Length => _buffer.Length;

    public override long Position
    {
        get => _buffer.Position;
        set => _buffer.Position = value;
    }

    public override void Write(byte[] buffer, int offset, int count) => _buffer.Write(buffer, offset, count);

    public override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        => _buffer.WriteAsync(buffer, offset, count, cancellationToken);

    public override ValueTask WriteAsync(System.ReadOnlyMemory<byte> buffer, CancellationToken cancellationToken = default)
        => _buffer.WriteAsync(buffer, cancellationToken);

    public override void Flush()
    {
    }

    public override async Task FlushAsync(CancellationToken cancellationToken)
    {
        if (_buffer.Length == 0 || cancellationToken.CanBeCanceled) return;
        _buffer.Position = 0;
        await _buffer.CopyToAsync(_inner, cancellationToken);
        _buffer.SetLength(0);
        await _inner.FlushAsync(cancellationToken);
    }

    public override int Read(byte[] buffer, int offset, int count) => throw new System.NotSupportedException();

    public override long Seek(long offset, SeekOrigin origin) => _buffer.Seek(offset, origin);

    public override void SetLength(long value) => _buffer.SetLength(value);
}
