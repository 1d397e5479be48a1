using ElviLor.Data.Directory.Services;

namespace ElviLor.Data.Directory;

/// <summary>A unit of work that holds parameter definitions and values.</summary>
public interface IParameterisedDatabaseContext
{
    IObjectParameterDefinitionRepository ObjectParameterDefinitionRepository { get; }

    IObjectParameterRepository ObjectParameterRepository { get; }
}
