using ElviLor.Abstractions;
using ElviLor.Identity.Entities.Client;

namespace ElviLor.Data.Identity.Services;

public interface IClientRepository : IRepository<CarbonClient>
{
}
