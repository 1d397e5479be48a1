using ElviLor.Scaffold.Configuration;
using ElviLor.Scaffold.Configuration.Scaffold;

namespace ElviLor.Components.Scaffolder;

/// <summary>The component of a scaffolder: its settings are the parameters of its registration.</summary>
public interface IScaffolderComponent : ICarbonComponent
{
    /// <summary>Writes this scaffolder's files for the run into the output folder.</summary>
    void Scaffold(IScaffoldConfig config, ScaffolderConfig scaffolder, string outputPath);
}
