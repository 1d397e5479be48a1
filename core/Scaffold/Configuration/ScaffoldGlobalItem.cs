namespace ElviLor.Scaffold.Configuration;

/// <summary>A name and value that every scaffolder of a run can read.</summary>
public class ScaffoldGlobalItem
{
    public string Name { get; set; }
    public string Value { get; set; }
}
