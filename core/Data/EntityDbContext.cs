using ElviLor.Abstractions.Types;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data;

/// <summary>
/// An EF context on SQLite whose entity classes are the classes of one namespace, each keyed by
/// its Guid and stored in a table of its own name.
/// </summary>
public abstract class EntityDbContext : DbContext
{
    private readonly string _modelNamespace;

    protected EntityDbContext(string connectionString, string modelNamespace)
        : base(new DbContextOptionsBuilder().UseSqlite(connectionString).Options)
    {
        _modelNamespace = modelNamespace;
    }

    protected override void ConfigureConventions(ModelConfigurationBuilder builder)
    {
        builder.Properties<GuidString>().HaveConversion<GuidStringConverter>();
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        var types = typeof(EntityDbContext).Assembly.GetTypes()
            .Where(t => t.Namespace == _modelNamespace && t.IsClass && !t.IsAbstract && !t.IsNested);
        foreach (var type in types)
            modelBuilder.Entity(type).ToTable(type.Name).HasKey("Guid");
    }
}
