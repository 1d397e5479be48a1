using ElviLor.Data.Directory;

namespace ElviLor.Features.Directory;

/// <summary>The directory: each call to GetContext opens a new unit of work on its database.</summary>
public interface IDirectoryCarbonFeature
{
    IDirectoryDbContext GetContext();
}
