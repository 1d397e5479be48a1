/*
 * Converts between strings and UTF-8 bytes, and packs text as GZip inside Base64.
 */
using System.IO.Compression;
using System.Text;

namespace ElviLor.Extensions;

/// <summary>UTF-8 bytes of strings and streams, and strings compressed with GZip and carried as Base64 text.</summary>
public static class TextEncodingExtensions
{
    public static byte[] ToBytes(this string value) => Encoding.UTF8.GetBytes(value);

    public static string ReadToString(this Stream stream)
    {
        // Disposing the reader also disposes the stream.
        using var reader = new StreamReader(stream, Encoding.UTF8);
        return reader.ReadToEnd();
    }

    public static string CompressString(this string value)
    {
        using var output = new MemoryStream();
        // The GZip stream leaves output open and must be disposed before ToArray is called, since
        // disposal writes its final block.
        using (var gzip = new GZipStream(output, CompressionLevel.Fastest, true))
            gzip.Write(Encoding.UTF8.GetBytes(value));
        return Convert.ToBase64String(output.ToArray());
    }

    public static string DecompressString(this string value)
    {
        // Reverses CompressString. Invalid Base64 throws FormatException, and data that is not
        // GZip throws InvalidDataException.
        using var input = new GZipStream(new MemoryStream(Convert.FromBase64String(value)), CompressionMode.Decompress);
        using var reader = new StreamReader(input, Encoding.UTF8);
        return reader.ReadToEnd();
    }
}
