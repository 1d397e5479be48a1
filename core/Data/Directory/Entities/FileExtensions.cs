using System.IO.Compression;
using ElviLor.Abstractions.Types;

namespace ElviLor.Data.Directory.Entities;

public static class FileExtensions
{
    /// <summary>The stored content of the file, unpacked when it was stored compressed with gzip.</summary>
    public static Stream ReadStream(this IFile file)
    {
        var content = new MemoryStream(file.Content ?? Array.Empty<byte>());
        return file.CompressionType == CompressionType.Gzip ? new GZipStream(content, CompressionMode.Decompress) : content;
    }
}
