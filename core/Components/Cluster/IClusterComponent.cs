namespace ElviLor.Components.Cluster;

/// <summary>The component of a cluster: its settings are the parameters of its registration.</summary>
public interface IClusterComponent : ICarbonComponent
{
}

/// <summary>The cluster component that the seed data registers.</summary>
public class ClusterComponent : IClusterComponent
{
}
