namespace ElviLor.Abstractions.Types;

/// <summary>A number of bytes, written in the largest unit that keeps it at least 1 (B, KB, MB, GB, TB).</summary>
public readonly struct ByteSize
{
    private static readonly string[] s_units = { "B", "KB", "MB", "GB", "TB" };

    private ByteSize(long bytes) => Bytes = bytes;

    public long Bytes { get; }

    public static ByteSize FromBytes(long bytes) => new(bytes);

    /// <summary>The size in its unit with the number format given, e.g. "1.5 MB" for "#.#".</summary>
    public string ToString(string format)
    {
        double value = Bytes;
        var unit = 0;
        while (Math.Abs(value) >= 1024 && unit < s_units.Length - 1)
        {
            value /= 1024;
            unit++;
        }
        return $"{value.ToString(format)} {s_units[unit]}";
    }

    public override string ToString() => ToString("0.##");
}
