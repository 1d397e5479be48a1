using ElviLor.Terminal;

namespace ElviLor.Shell;

/// <summary>A shell context over a given terminal.</summary>
public class ShellDataContext : IShellDataContext
{
    public ShellDataContext(ITerminal terminal)
    {
        Terminal = terminal;
    }

    public ITerminal Terminal { get; }
}
