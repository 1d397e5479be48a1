/*
 * Repository for clients, where the contract type and the stored class are both CarbonClient.
 */
using ElviLor.Identity.Services;
using ElviLor.Identity.Entities.Client;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Identity.Repositories;

public class ClientRepository : Repository<CarbonClient, CarbonClient>, IClientRepository
{
    public ClientRepository(DbContext context) : base(context)
    {
    }
}
