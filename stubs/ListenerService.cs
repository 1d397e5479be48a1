// Stands in for the network servers the engine would host (SMTP, SMB, SSH, the messaging broker,
// the web server): it really opens a TCP listener on the host name and port of the service's
// settings while started, accepts and closes connections, and closes the port when stopped. It
// speaks no protocol.
using System.Net;
using System.Net.Sockets;
using ElviLor.Configuration.Services;
using ElviLor.Engine.Service;
using ElviLor.Logging;
using ElviLor.Managers.Engine;

namespace ElviLor.Stubs;

/// <summary>A service that is started while its TCP listener is open.</summary>
public abstract class ListenerService : ICarbonService
{
    private readonly object _lock = new();
    private TcpListener _listener;

    protected abstract ServiceConfig Settings(ICarbonManagerAdapter manager);

    public DateTime? Started { get; private set; }

    public bool IsStarted => _listener != null;

    /// <summary>The port the listener holds while started.</summary>
    public int? Port => (_listener?.LocalEndpoint as IPEndPoint)?.Port;

    public Task<bool> StartAsync(ICarbonManagerAdapter manager)
    {
        lock (_lock)
        {
            if (_listener != null)
                return Task.FromResult(true);
            var settings = Settings(manager);
            try
            {
                var address = IPAddress.TryParse(settings.HostName, out var ip) ? ip : IPAddress.Loopback;
                var listener = new TcpListener(address, settings.Port);
                listener.Start();
                _listener = listener;
                Started = DateTime.UtcNow;
                _ = Accept(listener);
                CarbonLogger.LogInfo($"{GetType().Name} listens on {listener.LocalEndpoint}.");
                return Task.FromResult(true);
            }
            catch (SocketException ex)
            {
                CarbonLogger.LogException(ex);
                return Task.FromResult(false);
            }
        }
    }

    public Task<bool> StopAsync(ICarbonManagerAdapter manager)
    {
        lock (_lock)
        {
            _listener?.Stop();
            _listener = null;
            Started = null;
        }
        CarbonLogger.LogInfo($"{GetType().Name} stopped.");
        return Task.FromResult(true);
    }

    private static async Task Accept(TcpListener listener)
    {
        try
        {
            while (true)
                (await listener.AcceptTcpClientAsync()).Dispose();
        }
        catch (Exception ex) when (ex is SocketException or ObjectDisposedException or InvalidOperationException)
        {
        }
    }
}
