using ElviLor.Data.Directory;
using Microsoft.Data.Sqlite;

namespace ElviLor.Features.Directory;

/// <summary>
/// The directory on the SQLite database of the connection string. One connection stays open for
/// the feature's life, so an in-memory database lives as long as the feature.
/// </summary>
public class DirectoryCarbonFeature : IDirectoryCarbonFeature, IDisposable
{
    private readonly string _connectionString;
    private readonly SqliteConnection _keepAlive;

    public DirectoryCarbonFeature(string connectionString)
    {
        _connectionString = connectionString;
        _keepAlive = new SqliteConnection(connectionString);
        _keepAlive.Open();
        using var context = new DirectoryDbContext(connectionString);
        context.Database.EnsureCreated();
    }

    public IDirectoryDbContext GetContext() => new DirectoryDbContext(_connectionString);

    public void Dispose() => _keepAlive.Dispose();
}
