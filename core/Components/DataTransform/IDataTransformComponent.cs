namespace ElviLor.Components.DataTransform;

/// <summary>The component of a data transform: its settings are the parameters of its registration.</summary>
public interface IDataTransformComponent : ICarbonComponent
{
}

/// <summary>The data transform component that the seed data registers.</summary>
public class DataTransformComponent : IDataTransformComponent
{
}
