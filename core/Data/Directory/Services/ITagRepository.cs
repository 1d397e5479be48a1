/*
 * Tag contract that adds bulk removal; disposing it ends its unit of work.
 */
using ElviLor.Abstractions;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Services;

public interface ITagRepository : IRepository<ITag>, IDisposable
{
    void RemoveRange(IEnumerable<ITag> tags);
}
