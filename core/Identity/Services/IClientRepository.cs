/*
 * Repository contract for CarbonClient entities, adding nothing beyond IRepository.
 */
using ElviLor.Abstractions;
using ElviLor.Identity.Entities.Client;

namespace ElviLor.Identity.Services;

public interface IClientRepository : IRepository<CarbonClient>
{
}
