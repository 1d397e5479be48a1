namespace ElviLor.Abstractions;

/// <summary>A node of a graph card; nothing reads its members yet.</summary>
public interface IGraphNode
{
}
