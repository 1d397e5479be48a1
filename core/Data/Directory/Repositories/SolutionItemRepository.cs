using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Directory.Repositories;

public class SolutionItemRepository : Repository<ISolutionItem, Model.SolutionItem>, ISolutionItemRepository
{
    public SolutionItemRepository(DbContext context) : base(context)
    {
    }
}
