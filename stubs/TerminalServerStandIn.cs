// Stands in for the engine's remote terminal server, which can't be had here. It really listens
// for WebSockets on a loopback address and speaks the terminal packets of WebSocketShell (JSON,
// GZip-compressed, Base64 text): it echoes each key, runs the line typed as a /bin/sh command on
// Enter and sends its output, and answers "exit" with an Exit packet.
using System.Diagnostics;
using System.Net.WebSockets;
using System.Text;
using ElviLor.Extensions;
using ElviLor.Terminal;
using ElviLor.Terminal.Protocols;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;

namespace ElviLor.Stubs;

/// <summary>A plain remote terminal server on a loopback address, at /terminal.</summary>
public sealed class TerminalServerStandIn : IAsyncDisposable
{
    private readonly WebApplication _app;

    public TerminalServerStandIn(string url = "http://127.0.0.1:0")
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.Logging.ClearProviders();
        builder.WebHost.UseUrls(url);
        // It lives inside another program: that program keeps its Ctrl+C and SIGTERM, and a stop
        // closes the open sessions at once instead of waiting for them to end.
        builder.Services.AddSingleton<IHostLifetime, NoConsoleLifetime>();
        builder.WebHost.UseShutdownTimeout(TimeSpan.Zero);
        _app = builder.Build();
        _app.UseWebSockets();
        _app.Map("/terminal", async context =>
        {
            if (!context.WebSockets.IsWebSocketRequest)
            {
                context.Response.StatusCode = StatusCodes.Status400BadRequest;
                return;
            }
            using var socket = await context.WebSockets.AcceptWebSocketAsync();
            await Serve(socket, context.RequestAborted);
        });
        _app.StartAsync().GetAwaiter().GetResult();
        Address = new Uri(_app.Urls.First().Replace("http://", "ws://").TrimEnd('/') + "/terminal");
    }

    /// <summary>The WebSocket address of the terminal.</summary>
    public Uri Address { get; }

    private static async Task Serve(WebSocket socket, CancellationToken cancel)
    {
        var line = new StringBuilder();
        var buffer = new byte[8192];
        while (socket.State == WebSocketState.Open)
        {
            var result = await socket.ReceiveAsync(buffer, cancel);
            if (result.MessageType == WebSocketMessageType.Close) break;
            var packet = JsonConvert.DeserializeObject<TerminalPacket>(Encoding.UTF8.GetString(buffer, 0, result.Count).DecompressString());
            var key = packet?.KeyInfo;
            if (key == null) continue;
            await Send(socket, new TerminalPacket { PacketType = TerminalPacketType.KeyCommand, KeyInfo = key }, cancel);
            if (key.Key is TerminalKey.Backspace or TerminalKey.DeleteLeft)
            {
                if (line.Length > 0) line.Length--;
            }
            else if (key.Key == TerminalKey.Enter)
            {
                var command = line.ToString().Trim();
                line.Clear();
                if (command == "exit")
                {
                    await Send(socket, new TerminalPacket { PacketType = TerminalPacketType.Exit, Data = "logout" + Environment.NewLine }, cancel);
                    await socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "exit", cancel);
                    break;
                }
                if (command.Length > 0)
                {
                    var output = await Run(command);
                    for (var i = 0; i < output.Length; i += 1024)
                        await Send(socket, new TerminalPacket { PacketType = TerminalPacketType.Output, Data = output.Substring(i, Math.Min(1024, output.Length - i)) }, cancel);
                }
            }
            else if (key.Key == TerminalKey.Character)
                line.Append(key.KeyChar);
        }
    }

    private static async Task<string> Run(string command)
    {
        var start = new ProcessStartInfo("/bin/sh") { RedirectStandardOutput = true, RedirectStandardError = true };
        start.ArgumentList.Add("-c");
        start.ArgumentList.Add(command);
        using var process = Process.Start(start);
        var output = process.StandardOutput.ReadToEndAsync();
        var error = process.StandardError.ReadToEndAsync();
        await process.WaitForExitAsync();
        return await output + await error;
    }

    private static Task Send(WebSocket socket, TerminalPacket packet, CancellationToken cancel) =>
        socket.SendAsync(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(packet).CompressString()), WebSocketMessageType.Text, true, cancel);

    public async ValueTask DisposeAsync()
    {
        await _app.StopAsync();
        await _app.DisposeAsync();
    }

    private sealed class NoConsoleLifetime : IHostLifetime
    {
        public Task WaitForStartAsync(CancellationToken cancellationToken) => Task.CompletedTask;

        public Task StopAsync(CancellationToken cancellationToken) => Task.CompletedTask;
    }
}
