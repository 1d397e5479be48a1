namespace ElviLor.Components.Storage;

/// <summary>The component of a storage: its settings are the parameters of its registration.</summary>
public interface IStorageComponent : ICarbonComponent
{
}

/// <summary>The storage component that the seed data registers.</summary>
public class StorageComponent : IStorageComponent
{
}
