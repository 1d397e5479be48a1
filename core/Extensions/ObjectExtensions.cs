using System.ComponentModel;
using ElviLor.Abstractions.Types;

namespace ElviLor.Extensions;

public static class ObjectExtensions
{
    /// <summary>The object as indented JSON, for logs.</summary>
    public static string PrettyPrint(this object value) => Newtonsoft.Json.JsonConvert.SerializeObject(value, Newtonsoft.Json.Formatting.Indented,
        new Newtonsoft.Json.JsonSerializerSettings { ReferenceLoopHandling = Newtonsoft.Json.ReferenceLoopHandling.Ignore });

    /// <summary>Disposes the object when it is disposable.</summary>
    public static void TryDispose(this object value) => (value as IDisposable)?.Dispose();

    /// <summary>The value as the given type: text is parsed, numbers are converted, null stays null.</summary>
    public static object ConvertToType(this object value, Type type)
    {
        var target = Nullable.GetUnderlyingType(type) ?? type;
        if (value == null || target.IsInstanceOfType(value))
            return value;
        if (target == typeof(GuidString))
            return GuidString.Parse(value.ToString());
        if (target.IsEnum)
            return value is string text ? Enum.Parse(target, text, true) : Enum.ToObject(target, value);
        if (value is string s && TypeDescriptor.GetConverter(target) is { } converter && converter.CanConvertFrom(typeof(string)))
            return converter.ConvertFromInvariantString(s);
        return Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
    }
}
