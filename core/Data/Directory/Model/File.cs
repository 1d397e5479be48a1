/*
 * A file component holding its bytes, MIME type, compression settings, and stored and original
 * sizes.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class File : ComponentRecord, IFile
{
    public bool? CompressFlag { get; set; }

    public CompressionType CompressionType { get; set; }

    public byte[] Content { get; set; }

    /// <summary>
    /// Set CompressionType before ContentSize: with None, ContentSize 2048 also sets
    /// OriginalContentSize to 2048. Changing CompressionType later leaves OriginalContentSize as it
    /// was.
    /// </summary>
    private long? _contentSize;

    /// <summary>The stored size; a file stored uncompressed is its original size too.</summary>
    public long? ContentSize { get => _contentSize; set { _contentSize = value; if (CompressionType == CompressionType.None) OriginalContentSize = value; } }

    public string MimeType { get; set; }

    public long? OriginalContentSize { get; set; }
}
