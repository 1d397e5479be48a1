using ElviLor.Abstractions;

namespace ElviLor.Data.Directory.Services;

/// <summary>The parameters that components take.</summary>
public interface IObjectParameterDefinitionRepository : IRepository<IObjectParameterDefinition>
{
}
