using ElviLor.Abstractions;
using ElviLor.Identity.Entities.Api;

namespace ElviLor.Data.Identity.Services;

public interface IApiScopeRepository : IRepository<CarbonApiScope>
{
}
