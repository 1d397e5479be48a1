namespace ElviLor.Extensions;

public static class StreamExtensions
{
    /// <summary>The rest of the stream's bytes as Base64 text.</summary>
    public static string ToBase64String(this Stream stream)
    {
        using var bytes = new MemoryStream();
        stream.CopyTo(bytes);
        return Convert.ToBase64String(bytes.ToArray());
    }
}
