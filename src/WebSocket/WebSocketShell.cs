/*
 * Connects a local terminal to a remote shell over a client WebSocket. Connect opens the socket
 * and starts two background loops. One loop reads keys from the terminal and raises an internal
 * event whose handler serializes and compresses each key into a TerminalPacket and sends it. The
 * other loop receives complete messages, decompresses and deserializes them into packets, and
 * renders them on the terminal. Both loops and the wait in Connect share one cancellation source,
 * which is cancelled by Ctrl+C or by an Exit packet; _keyAvailable carries each key from the
 * reader loop to the event handler.
 */
using System;
using System.IO;
using System.Net.WebSockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ElviLor.Extensions;
using ElviLor.Logging;
using ElviLor.Shell;
using ElviLor.Terminal;
using ElviLor.Terminal.Protocols;
using Newtonsoft.Json;

namespace ElviLor.Web.WebSocket
{
    public class WebSocketShell
    {
        private delegate void KeyAvailableHandler(object sender, EventArgs args);
        private event KeyAvailableHandler OnKeyAvailable;
        private IShellDataContext _context;
        private TerminalKeyInfo _keyAvailable;
        private CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource();
        private TerminalPacket _packet;
        private TerminalPacket _previousPacket;
        private Uri _uri;
        private ClientWebSocket _client = new ClientWebSocket();
        private string _subProtocol;
        private JsonSerializerSettings _serializerSettings;
        
        
    
        private async Task _ReceiveAsync(CancellationTokenSource source, IShellDataContext context)
        {
            // Gives a 4,089-byte buffer, and Math.Max keeps it at least one byte; longer messages
            // are built up over several reads below.
            int receiveChunkSize = Math.Max(1, 4096 - 7);
            var buffer = new byte[receiveChunkSize];

            while (true)
            {
                 if (source.IsCancellationRequested)
                     break;

                 // While the socket is not open the loop retries immediately with no delay, and it
                 // only exits through cancellation.
                 if (_client.State != WebSocketState.Open)
                 {
                     continue;
                 }

                 try
                 {
                     WebSocketReceiveResult result;
                     var message = new MemoryStream();
                     do
                     {
                         // The receive uses CancellationToken.None, so a pending read is not
                         // interrupted by cancelling the source; the check above runs only between
                         // messages.
                         result = await _client.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                         message.Write(buffer, 0, result.Count);
                     } while (!result.EndOfMessage);
                     // Empty payloads are skipped.
                     var compressedJson = new UTF8Encoding().GetString(message.ToArray()); 
                     if (!string.IsNullOrEmpty(compressedJson))
                     {
                         // The text is decompressed before JSON parsing, which matches the
                         // CompressString applied when sending.
                         var packet = JsonConvert.DeserializeObject<TerminalPacket>(compressedJson.DecompressString());
                         RenderPacket(packet, context);
                     }
                 }
                 catch (Exception ex)
                 {
                     // Any failure is logged and the loop moves on to the next message.
                     CarbonLogger.CreateFromException(ex).Log(); 
                 }
            }
        }
        
        private void _ReadKey(CancellationTokenSource source)
        {
            while (true)
            {
                if (source.IsCancellationRequested)
                {
                    break;
                }

                if (_client.State != WebSocketState.Open)
                {
                    continue;
                }

                // Stored in a field because the OnKeyAvailable handler takes no key argument. The
                // handler runs synchronously on this thread, so the field is not overwritten until
                // the send finishes.
                _keyAvailable = _context.Terminal.ReadTerminalKey();
                if (_keyAvailable != null)
                {
                    // Cancelling stops both loops and releases Connect, but this key is still
                    // raised and sent to the server afterwards.
                    if (_keyAvailable.Key == TerminalKey.CtrlC)
                    {
                        source.Cancel();
                    }

                    OnKeyAvailable?.Invoke(this, new EventArgs());
                }
            }
        }
        
        public WebSocketShell(IShellDataContext context, Uri uri, string subProtocol)
        {
            _context = context;
            _subProtocol = subProtocol;
            _uri = uri;
            _serializerSettings = new JsonSerializerSettings() { Formatting = Formatting.None };
        }

        private void RenderPacket(TerminalPacket packet, IShellDataContext context)
        {
            if (packet == null)
            {
                return;
            }

            // Writes any closing text, then cancels the shared source so that Connect returns.
            if (packet.PacketType == TerminalPacketType.Exit)
            {
                if(!string.IsNullOrWhiteSpace(packet.Data))
                    context.Terminal.Write(packet.Data);
                _cancellationTokenSource.Cancel();
                return;
            }

            if (packet.PacketType == TerminalPacketType.Output)
            {
                context.Terminal.Write(packet.Data);
                return;
            }

            // Cursor-position packets are accepted and ignored.
            if (packet.PacketType == TerminalPacketType.PositionCursor)
            {
                return;
            }

            if (packet.PacketType == TerminalPacketType.KeyCommand)
            {
                // KeyCommand packets must carry KeyInfo.
                switch (packet.KeyInfo.Key)
                {
                    case TerminalKey.ControlLeftArrow:
                        context.Terminal.MoveCursorLeft(1);
                        break;
                    case TerminalKey.ControlRightArrow:
                        context.Terminal.MoveCursorRight(1);
                        break;
                    case TerminalKey.Enter:
                        context.Terminal.WriteLine();
                        break;
                    case TerminalKey.Backspace:
                    case TerminalKey.DeleteLeft: 
                    {
                     // Backspace and DeleteLeft both write a single backspace character.
                     context.Terminal.Write('\b');       
                    }
                        break;
                    default:
                        context.Terminal.Write(packet.KeyInfo.KeyChar);
                        break;
                }
            }
        }

        public void Connect()
        {
            // Connect blocks the caller, first during the socket handshake and then in the wait
            // loop below until cancellation.
            _client.ConnectAsync(_uri, CancellationToken.None).GetAwaiter().GetResult();

            // Each key is sent as a packet holding only KeyInfo. The send waits synchronously on
            // the key-reading thread, so keys go out one at a time and in order.
            OnKeyAvailable += (sender, args) =>
                              {
                                  var json = JsonConvert
                                            .SerializeObject(new TerminalPacket { KeyInfo = _keyAvailable}, _serializerSettings).CompressString();
                                  var bytes = new ArraySegment<byte>(Encoding.UTF8.GetBytes(json));
                                   _client.SendAsync(bytes, WebSocketMessageType.Text, true, CancellationToken.None).GetAwaiter().GetResult();
                              };

                              
                                         
            // Neither task is awaited; Connect follows them only through the shared cancellation
            // source.
            Task.Run(()  => _ReadKey(_cancellationTokenSource));
            Task.Run((() => _ReceiveAsync(_cancellationTokenSource, _context)));
            while (!_cancellationTokenSource.Token.IsCancellationRequested)
            {
                // Rechecks at least every 2 seconds; cancellation signals the wait handle, so the
                // wait normally ends at once.
                _cancellationTokenSource.Token.WaitHandle.WaitOne(2000);
            }
        }

        
    }
}
