namespace ElviLor.Components.DataModel;

/// <summary>The component of a data model: its settings are the parameters of its registration.</summary>
public interface IDataModelComponent : ICarbonComponent
{
}

/// <summary>The data model component that the seed data registers.</summary>
public class DataModelComponent : IDataModelComponent
{
}
