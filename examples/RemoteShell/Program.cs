// The remote shell: starts the terminal stand-in and connects a WebSocketShell to it with the console
// as its terminal. Each command typed runs on the stand-in with /bin/sh; "exit", Ctrl+C or the end of
// the input ends it.
using ElviLor.Shell;
using ElviLor.Stubs;
using ElviLor.Terminal;
using ElviLor.Web.WebSocket;

await using var server = new TerminalServerStandIn();
Console.WriteLine($"Terminal at {server.Address}; type a command and Enter, \"exit\" ends.");
ITerminal terminal = Console.IsInputRedirected ? new TextTerminal(Console.In, Console.Out) : new ConsoleTerminal();
new WebSocketShell(new ShellDataContext(terminal), server.Address, null).Connect();

/// <summary>The console as a terminal: keys are read without echo, since the terminal server echoes them.</summary>
sealed class ConsoleTerminal : ITerminal
{
    public ConsoleTerminal() => Console.TreatControlCAsInput = true;

    public TerminalKeyInfo ReadTerminalKey()
    {
        var key = Console.ReadKey(intercept: true);
        return key.KeyChar == '\0' ? null : new TerminalKeyInfo
        {
            Key = key.Key switch
            {
                ConsoleKey.Enter => TerminalKey.Enter,
                ConsoleKey.Backspace => TerminalKey.Backspace,
                ConsoleKey.C when key.Modifiers.HasFlag(ConsoleModifiers.Control) => TerminalKey.CtrlC,
                _ => TerminalKey.Character
            },
            KeyChar = key.KeyChar
        };
    }

    public void Write(string text) => Console.Write(text);

    public void Write(char character) => Console.Write(character == '\b' ? "\b \b" : character.ToString());

    public void WriteLine() => Console.WriteLine();

    public void MoveCursorLeft(int count) => Console.Write($"\u001b[{count}D");

    public void MoveCursorRight(int count) => Console.Write($"\u001b[{count}C");
}
