namespace ElviLor.Web.ViewModel.Base;

/// <summary>A server-only property: never sent to the browser, not even when it is marked changed.</summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class IgnoreAttribute : Attribute
{
}
