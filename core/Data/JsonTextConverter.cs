using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Newtonsoft.Json;

namespace ElviLor.Data;

/// <summary>Stores an object as its JSON text.</summary>
public class JsonTextConverter<T> : ValueConverter<T, string>
{
    public JsonTextConverter() : base(v => JsonConvert.SerializeObject(v), v => JsonConvert.DeserializeObject<T>(v))
    {
    }
}
