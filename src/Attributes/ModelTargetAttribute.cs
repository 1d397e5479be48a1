namespace ElviLor.Web.Attributes;

/// <summary>Marks a view-model property that the client sets to act on the model (a target of its commands).</summary>
[AttributeUsage(AttributeTargets.Property)]
public class ModelTargetAttribute : Attribute
{
}
