/*
 * A database connection component: a connection string plus an optional identity Guid.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class DatabaseConnection : ComponentRecord, IDatabaseConnection
{
    public string ConnectionString { get; set; }

    public GuidString? IdentityGuid { get; set; }
}
