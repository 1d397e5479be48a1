using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class File : ComponentRecord, IFile
{
    public bool? CompressFlag { get; set; }

    public CompressionType CompressionType { get; set; }

    public byte[] Content { get; set; }

    public long? ContentSize { get; set; }

    public string MimeType { get; set; }

    public long? OriginalContentSize { get; set; }
}
