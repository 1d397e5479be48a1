using ElviLor.Abstractions.Exceptions;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Features.Directory;
using ElviLor.Managers.User;
using Microsoft.EntityFrameworkCore;
using File = ElviLor.Data.Directory.Model.File;

namespace ElviLor.Identity.User.Features;

/// <summary>The base of the signed-in user's own features: who that user is, and their rows in the directory.</summary>
public abstract class UserFeature
{
    private readonly IDirectoryCarbonFeature _directory;

    protected UserFeature(IDirectoryCarbonFeature directory)
    {
        _directory = directory;
    }

    /// <summary>The signed-in user's account; a call without one is refused.</summary>
    protected static GuidString Me =>
        BaseManager<IUserManagerAdapter, UserManagerAdapter>.GetManager().Identity?.UserAccountGuid ?? throw new CarbonException("No user is signed in.");

    protected DbContext Open() => (DbContext)_directory.GetContext();

    /// <summary>The rows of one kind that pass the filter, read without tracking.</summary>
    protected List<T> Read<T>(Func<T, bool> filter) where T : class
    {
        using var db = Open();
        return db.Set<T>().AsNoTracking().AsEnumerable().Where(filter).ToList();
    }

    /// <summary>The stored files with those Guids, read in one pass.</summary>
    protected List<File> ReadFiles(IEnumerable<GuidString> guids)
    {
        var wanted = guids?.ToHashSet() ?? new HashSet<GuidString>();
        return Read<File>(x => wanted.Contains(x.Guid));
    }

    /// <summary>Runs a change in a unit of work and saves it.</summary>
    protected void Write(Action<DbContext> change)
    {
        using var db = Open();
        change(db);
        db.SaveChanges();
    }
}
