namespace ElviLor.Terminal.Protocols;

/// <summary>One message between a terminal client and a terminal server, sent as compressed JSON.</summary>
public class TerminalPacket
{
    public TerminalPacketType PacketType { get; set; }

    public string Data { get; set; }

    public TerminalKeyInfo KeyInfo { get; set; }
}
