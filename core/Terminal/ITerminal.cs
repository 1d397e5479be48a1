namespace ElviLor.Terminal;

/// <summary>A text terminal: reads keys, writes text and moves the cursor.</summary>
public interface ITerminal
{
    TerminalKeyInfo ReadTerminalKey();

    void Write(string text);

    void Write(char character);

    void WriteLine();

    void MoveCursorLeft(int count);

    void MoveCursorRight(int count);
}
