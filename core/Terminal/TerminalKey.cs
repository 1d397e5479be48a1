namespace ElviLor.Terminal;

/// <summary>The keys a terminal tells apart; Character is any printable key.</summary>
public enum TerminalKey
{
    Character,
    Enter,
    Backspace,
    DeleteLeft,
    ControlLeftArrow,
    ControlRightArrow,
    CtrlC
}
