/*
 * Holds one run's product settings and its package, global, database and scaffolder lists; the
 * lists start empty, so loops need no null check unless null is assigned, while Product starts
 * null.
 */
using ElviLor.Scaffold.Configuration.Scaffold;
using ElviLor.Scaffold.Configuration.ScaffoldProduct;
using ElviLor.Scaffold.Configuration.ScaffoldSolution;

namespace ElviLor.Scaffold.Configuration;

/// <summary>The settings of one scaffold run.</summary>
public class ScaffoldConfig : IScaffoldConfig
{
    public ScaffoldProductConfig Product { get; set; }
    public List<ScaffoldPackageConfig> Packages { get; set; } = new();
    public List<ScaffoldGlobalItem> Globals { get; set; } = new();
    public List<ScaffoldDatabaseConfig> Databases { get; set; } = new();
    public List<ScaffolderConfig> Scaffolders { get; set; } = new();
}
