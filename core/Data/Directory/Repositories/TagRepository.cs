/*
 * Tag repository that can delete many tags at once and that disposes its context along with
 * itself.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Directory.Repositories;

public class TagRepository : Repository<ITag, Model.Tag>, ITagRepository
{
    public TagRepository(DbContext context) : base(context)
    {
    }

    /// <summary>
    /// Each tag must be a Model.Tag or the cast fails. The deletion takes effect at the context's
    /// next save.
    /// </summary>
    public void RemoveRange(IEnumerable<ITag> tags) => Set.RemoveRange(tags.Cast<Model.Tag>());

    /// <summary>Ends the unit of work the repository belongs to.</summary>
    public void Dispose() => Context.Dispose();
}
