namespace ElviLor.Terminal.Protocols;

/// <summary>What a terminal packet carries; a packet made without a type carries a key.</summary>
public enum TerminalPacketType
{
    KeyCommand,
    Output,
    PositionCursor,
    Exit
}
