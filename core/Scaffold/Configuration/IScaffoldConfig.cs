using ElviLor.Scaffold.Configuration.Scaffold;
using ElviLor.Scaffold.Configuration.ScaffoldProduct;
using ElviLor.Scaffold.Configuration.ScaffoldSolution;

namespace ElviLor.Scaffold.Configuration;

/// <summary>What a scaffold run builds: the product, its package feeds, globals, databases and the scaffolders to run.</summary>
public interface IScaffoldConfig
{
    ScaffoldProductConfig Product { get; set; }
    List<ScaffoldPackageConfig> Packages { get; set; }
    List<ScaffoldGlobalItem> Globals { get; set; }
    List<ScaffoldDatabaseConfig> Databases { get; set; }
    List<ScaffolderConfig> Scaffolders { get; set; }
}
