using System.Text;

namespace ElviLor.Utils;

/// <summary>The character sets a data model can use: each encoding's name and its display name.</summary>
public static class CharacterSetMap
{
    public static IReadOnlyDictionary<string, string> Map { get; } =
        Encoding.GetEncodings().GroupBy(x => x.Name).ToDictionary(x => x.Key, x => x.First().DisplayName);
}
