namespace ElviLor.Components.DataHub;

/// <summary>The component of a data hub: its settings are the parameters of its registration.</summary>
public interface IDataHubComponent : ICarbonComponent
{
}

/// <summary>The data hub component that the seed data registers.</summary>
public class DataHubComponent : IDataHubComponent
{
}
