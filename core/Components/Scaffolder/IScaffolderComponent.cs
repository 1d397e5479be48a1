namespace ElviLor.Components.Scaffolder;

/// <summary>The component of a scaffolder: its settings are the parameters of its registration.</summary>
public interface IScaffolderComponent : ICarbonComponent
{
}

/// <summary>The scaffolder component that the seed data registers.</summary>
public class ScaffolderComponent : IScaffolderComponent
{
}
