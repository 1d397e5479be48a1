/*
 * Declares a directory component holding file bytes, a MIME type and a size; the compression
 * settings and original size are get-only here.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;

namespace ElviLor.Data.Directory.Entities;

public interface IFile : IDirectoryComponent
{
    bool? CompressFlag { get; }

    CompressionType CompressionType { get; }

    byte[] Content { get; set; }

    long? ContentSize { get; set; }

    string MimeType { get; set; }

    long? OriginalContentSize { get; }
}
