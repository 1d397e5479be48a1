namespace ElviLor.Web.Attributes;

/// <summary>
/// Left out by the program's own JSON (JsonConvert's default settings), so deserialising a model
/// does not run its command setters; the view-model state sent to the browser keeps it.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class JsonIgnoreInternalAttribute : Attribute
{
}
