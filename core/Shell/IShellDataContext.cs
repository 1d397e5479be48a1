using ElviLor.Terminal;

namespace ElviLor.Shell;

/// <summary>What a shell runs against: the user's terminal.</summary>
public interface IShellDataContext
{
    ITerminal Terminal { get; }
}
