namespace ElviLor.Components.FileSystem;

/// <summary>The component of a file system: its settings are the parameters of its registration.</summary>
public interface IFileSystemComponent : ICarbonComponent
{
}

/// <summary>The file system component that the seed data registers.</summary>
public class FileSystemComponent : IFileSystemComponent
{
}
