namespace ElviLor.Data;

/// <summary>Where a routable screen stands; nothing reads its members yet.</summary>
public class RoutingState
{
}
