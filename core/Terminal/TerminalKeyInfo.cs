namespace ElviLor.Terminal;

/// <summary>A key read from a terminal and the character it typed.</summary>
public class TerminalKeyInfo
{
    public TerminalKey Key { get; set; }

    public char KeyChar { get; set; }
}
