using Newtonsoft.Json;

namespace ElviLor.Utils;

/// <summary>JSON settings shared by what the engine stores.</summary>
public static class JsonUtils
{
    /// <summary>Settings that read back exactly what they wrote: dates kept as written, with their kind.</summary>
    public static JsonSerializerSettings GetRoundTripSettings() => new()
    {
        DateFormatHandling = DateFormatHandling.IsoDateFormat,
        DateTimeZoneHandling = DateTimeZoneHandling.RoundtripKind,
        DateParseHandling = DateParseHandling.DateTime
    };
}
