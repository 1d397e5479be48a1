using ElviLor.Abstractions.Types;

namespace ElviLor.Scaffold.Configuration.Scaffold;

/// <summary>One scaffolder of a run: its component, its place in the order and its parameter values.</summary>
public class ScaffolderConfig
{
    public GuidString ComponentGuid { get; set; }
    public int Sequence { get; set; }
    public List<ScaffolderParameter> Parameters { get; set; } = new();
}
