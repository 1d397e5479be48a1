namespace ElviLor.Components;

/// <summary>A component: a registered class that does the work of a kind of directory record.</summary>
public interface ICarbonComponent
{
}
