namespace ElviLor.Abstractions.Attributes;

/// <summary>The display name of an enum value, used as the key of its localised text.</summary>
[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
public sealed class LocalizedDisplayAttribute : Attribute
{
    public string Name { get; set; }
}
