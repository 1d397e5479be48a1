namespace ElviLor.Scaffold.Configuration.ScaffoldSolution;

/// <summary>One package feed: its name and address.</summary>
public class ScaffoldPackageDependencyConfig
{
    public string Name { get; set; }
    public bool Enabled { get; set; }
    public string Uri { get; set; }
}
