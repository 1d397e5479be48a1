namespace ElviLor.Terminal;

/// <summary>
/// A terminal over a text reader and writer: each character read is a key ('\n' is Enter, '\b'
/// Backspace, '\u0003' Ctrl+C). At the end of the input it types "exit" on a line of its own, as a shell ends
/// at the end of its input; after that ReadTerminalKey returns null after a short pause.
/// </summary>
public class TextTerminal : ITerminal
{
    private readonly TextReader _input;
    private readonly TextWriter _output;
    private readonly TextReader _end = new StringReader("\nexit\n");

    public TextTerminal(TextReader input, TextWriter output)
    {
        _input = input;
        _output = output;
    }

    public TerminalKeyInfo ReadTerminalKey()
    {
        var read = _input.Read();
        if (read < 0) read = _end.Read();
        if (read < 0)
        {
            Thread.Sleep(20);
            return null;
        }
        var c = (char)read;
        var key = c switch
        {
            '\n' or '\r' => TerminalKey.Enter,
            '\b' => TerminalKey.Backspace,
            '\u0003' => TerminalKey.CtrlC,
            _ => TerminalKey.Character
        };
        return new TerminalKeyInfo { Key = key, KeyChar = c };
    }

    public void Write(string text)
    {
        lock (_output) _output.Write(text);
    }

    public void Write(char character)
    {
        lock (_output) _output.Write(character);
    }

    public void WriteLine()
    {
        lock (_output) _output.WriteLine();
    }

    public void MoveCursorLeft(int count) => Write($"\u001b[{count}D");

    public void MoveCursorRight(int count) => Write($"\u001b[{count}C");
}
