namespace ElviLor.Scaffold.Configuration.ScaffoldSolution;

/// <summary>A package system of the product (e.g. NuGet) and its feeds.</summary>
public class ScaffoldPackageConfig
{
    public string Name { get; set; }
    public bool Enabled { get; set; }
    public List<ScaffoldPackageDependencyConfig> Dependencies { get; set; } = new();
}
