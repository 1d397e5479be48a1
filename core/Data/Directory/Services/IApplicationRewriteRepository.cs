/*
 * Repository contract for application rewrites, with no added members.
 */
using ElviLor.Abstractions;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Services;

public interface IApplicationRewriteRepository : IRepository<IApplicationRewrite>
{
}
