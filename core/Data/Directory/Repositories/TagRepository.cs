using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Directory.Repositories;

public class TagRepository : Repository<ITag, Model.Tag>, ITagRepository
{
    public TagRepository(DbContext context) : base(context)
    {
    }
}
