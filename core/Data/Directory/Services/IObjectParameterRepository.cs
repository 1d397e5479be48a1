using ElviLor.Abstractions;

namespace ElviLor.Data.Directory.Services;

/// <summary>The parameter values of records.</summary>
public interface IObjectParameterRepository : IRepository<IObjectParameter>
{
}
