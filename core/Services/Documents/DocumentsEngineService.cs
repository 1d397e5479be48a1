using ElviLor.Managers.Engine;

namespace ElviLor.Services.Documents;

/// <summary>The documents service: documents are executed by their components on request, so the service only records whether it is started.</summary>
public class DocumentsEngineService : IDocumentsEngineService
{
    public DateTime? Started { get; private set; }

    public bool IsStarted => Started.HasValue;

    public Task<bool> StartAsync(ICarbonManagerAdapter manager)
    {
        Started ??= DateTime.UtcNow;
        return Task.FromResult(true);
    }

    public Task<bool> StopAsync(ICarbonManagerAdapter manager)
    {
        Started = null;
        return Task.FromResult(true);
    }
}
