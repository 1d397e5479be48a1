namespace ElviLor.Abstractions;

/// <summary>A record with a name, a description and notes.</summary>
public interface INamed
{
    string Name { get; }

    string Description { get; }

    string Notes { get; }
}
