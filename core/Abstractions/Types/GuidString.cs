using Newtonsoft.Json;

namespace ElviLor.Abstractions.Types;

/// <summary>
/// A guid that travels as its text ("D" form, lower case). The default value is Empty; text that
/// is not a guid makes Empty through the string constructor, while Parse throws.
/// </summary>
[JsonConverter(typeof(GuidStringJsonConverter))]
public readonly struct GuidString : IEquatable<GuidString>, IComparable<GuidString>
{
    private readonly Guid _value;

    public GuidString(Guid value) => _value = value;

    public GuidString(string value) => _value = Guid.TryParse(value, out var guid) ? guid : Guid.Empty;

    public static readonly GuidString Empty = default;

    public bool IsEmpty => _value == Guid.Empty;

    public static GuidString NewGuid() => new(Guid.NewGuid());

    public static GuidString Parse(string value) => new(Guid.Parse(value));

    public static bool TryParse(string value, out GuidString result)
    {
        var success = Guid.TryParse(value, out var guid);
        result = new GuidString(guid);
        return success;
    }

    public bool Equals(GuidString other) => _value == other._value;

    public override bool Equals(object obj) => obj is GuidString other && Equals(other);

    public override int GetHashCode() => _value.GetHashCode();

    public int CompareTo(GuidString other) => string.CompareOrdinal(ToString(), other.ToString());

    public override string ToString() => _value.ToString("D");

    public static bool operator ==(GuidString left, GuidString right) => left.Equals(right);

    public static bool operator !=(GuidString left, GuidString right) => !left.Equals(right);
}

/// <summary>Writes a GuidString as its text and reads it back from text (null or blank gives Empty).</summary>
public class GuidStringJsonConverter : JsonConverter
{
    public override bool CanConvert(Type objectType) => objectType == typeof(GuidString) || objectType == typeof(GuidString?);

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        var text = reader.Value?.ToString();
        if (string.IsNullOrWhiteSpace(text))
            return objectType == typeof(GuidString?) ? null : GuidString.Empty;
        return GuidString.Parse(text);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue(value.ToString());
}
