namespace ElviLor.Abstractions.Types;

/// <summary>How a stored file's content is compressed.</summary>
public enum CompressionType
{
    None,
    Gzip,
    _7Zip,
    Zip
}
