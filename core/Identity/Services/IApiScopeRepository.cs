/*
 * Repository contract for CarbonApiScope entities, adding nothing beyond IRepository.
 */
using ElviLor.Abstractions;
using ElviLor.Identity.Entities.Api;

namespace ElviLor.Identity.Services;

public interface IApiScopeRepository : IRepository<CarbonApiScope>
{
}
