using System.Reflection;
using ElviLor.Web.ViewModel.Base;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace ElviLor.Web.ViewModel;

/// <summary>
/// The JSON of view-model state: Newtonsoft's, leaving out [Ignore] and [JsonIgnore] properties,
/// writing every view model as an object, and skipping what fails to read.
/// </summary>
public static class ViewModelJson
{
    private sealed class Resolver : DefaultContractResolver
    {
        protected override JsonContract CreateContract(Type objectType)
        {
            return typeof(BaseVM).IsAssignableFrom(objectType) ? CreateObjectContract(objectType) : base.CreateContract(objectType);
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            if (member.IsDefined(typeof(IgnoreAttribute), true))
                property.Ignored = true;
            return property;
        }
    }

    public static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
    {
        ContractResolver = new Resolver(),
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        Error = (sender, args) => args.ErrorContext.Handled = true
    });

    /// <summary>The view model's state: every property, or only those named.</summary>
    public static string Serialize(BaseVM vm, ICollection<string> propertyNames = null)
    {
        var contract = (JsonObjectContract)Serializer.ContractResolver.ResolveContract(vm.GetType());
        var result = new JObject();
        foreach (var property in contract.Properties)
        {
            if (property.Ignored || !property.Readable || (propertyNames != null && !propertyNames.Contains(property.UnderlyingName)))
                continue;
            try
            {
                var value = property.ValueProvider.GetValue(vm);
                result[property.PropertyName] = value is null ? JValue.CreateNull() : JToken.FromObject(value, Serializer);
            }
            catch (Exception)
            {
                // A property that cannot be read is left out, as the serializer's error handler does.
            }
        }
        return result.ToString(Formatting.None);
    }

    /// <summary>
    /// Runs the setter of the property the browser names (its C# or JSON name; a dotted path sets a
    /// property of an object the view model holds, a number in it picks an item of a list) with the
    /// value converted to its type.
    /// </summary>
    public static void SetProperty(object target, string path, JToken value)
    {
        var names = path.Split('.');
        for (var i = 0; i < names.Length; i++)
        {
            if (target is System.Collections.IList list && int.TryParse(names[i], out var index) && i < names.Length - 1)
            {
                target = list[index];
                continue;
            }
            var property = FindProperty(target.GetType(), names[i])
                ?? throw new InvalidOperationException($"{target.GetType().Name} has no property {names[i]}.");
            if (i < names.Length - 1)
            {
                target = property.GetValue(target) ?? throw new InvalidOperationException($"{property.Name} is not set.");
                continue;
            }
            if (!property.CanWrite)
                throw new InvalidOperationException($"{property.Name} cannot be set.");
            property.SetValue(target, value.Type == JTokenType.Null ? null : value.ToObject(property.PropertyType, Serializer));
        }
    }

    private static int Depth(Type type) => type == null ? 0 : 1 + Depth(type.BaseType);

    private static PropertyInfo FindProperty(Type type, string name)
    {
        // A property that hides an inherited one of the same name comes first.
        var properties = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
            .Where(x => x.GetIndexParameters().Length == 0)
            .OrderByDescending(x => Depth(x.DeclaringType))
            .ToList();
        return properties.FirstOrDefault(x => x.Name == name)
            ?? properties.FirstOrDefault(x => x.GetCustomAttribute<JsonPropertyAttribute>()?.PropertyName == name)
            ?? properties.FirstOrDefault(x => string.Equals(x.Name, name, StringComparison.OrdinalIgnoreCase));
    }
}
