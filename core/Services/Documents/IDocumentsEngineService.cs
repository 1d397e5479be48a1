using ElviLor.Engine.Service;

namespace ElviLor.Services.Documents;

/// <summary>The engine's documents service.</summary>
public interface IDocumentsEngineService : ICarbonService
{
}
