/*
 * Base for SQLite contexts whose model is found by reflection. Every concrete, non-nested class of
 * the listed namespaces in this assembly becomes an entity. Shared conventions fix how the custom
 * property types are stored. Subclasses pass their namespaces and add relationships on top.
 */
using ElviLor.Abstractions.Types;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data;

/// <summary>
/// An EF context on SQLite whose entity classes are the classes of its namespaces, each keyed by
/// its Guid and stored in a table of its own name.
/// </summary>
public abstract class EntityDbContext : DbContext
{
    /// <summary>
    /// Compared exactly against Type.Namespace, so child namespaces are not included.
    /// </summary>
    private readonly string[] _modelNamespaces;

    protected EntityDbContext(string connectionString, params string[] modelNamespaces)
        : base(new DbContextOptionsBuilder().UseSqlite(connectionString).Options)
    {
        _modelNamespaces = modelNamespaces;
    }

    /// <summary>
    /// Conventions reach every property of these types in every entity, so no entity needs
    /// per-property setup to store them.
    /// </summary>
    protected override void ConfigureConventions(ModelConfigurationBuilder builder)
    {
        builder.Properties<GuidString>().HaveConversion<GuidStringConverter>();
        builder.Properties<DateTime>().HaveConversion<UtcDateTimeConverter>();
        builder.Properties<DateTime?>().HaveConversion<UtcDateTimeConverter>();
        builder.Properties<Models.ReportModel.Report>().HaveConversion<JsonTextConverter<Models.ReportModel.Report>>();
        builder.Properties<IEnumerable<GuidString>>().HaveConversion<JsonTextConverter<IEnumerable<GuidString>>>();
        builder.Properties<IEnumerable<string>>().HaveConversion<JsonTextConverter<IEnumerable<string>>>();
        builder.Properties<Models.MetaDataModel>().HaveConversion<JsonTextConverter<Models.MetaDataModel>>();
        builder.Properties<Models.ChartModel.Histogram>().HaveConversion<JsonTextConverter<Models.ChartModel.Histogram>>();
        builder.Properties<Models.GeoCoordinateModel>().HaveConversion<JsonTextConverter<Models.GeoCoordinateModel>>();
        builder.Properties<Maths.Vector3>().HaveConversion<JsonTextConverter<Maths.Vector3>>();
    }

    protected override void OnModelCreating(ModelBuilder modelBuilder)
    {
        // Only types in the assembly that declares EntityDbContext are scanned.
        var types = typeof(EntityDbContext).Assembly.GetTypes()
            .Where(t => _modelNamespaces.Contains(t.Namespace) && t.IsClass && !t.IsAbstract && !t.IsNested);
        // Every scanned class must have a property named Guid, since that becomes its key; the
        // table takes the class name.
        foreach (var type in types)
            modelBuilder.Entity(type).ToTable(type.Name).HasKey("Guid");
    }
}
