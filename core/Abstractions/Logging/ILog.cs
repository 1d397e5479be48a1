namespace ElviLor.Abstractions.Logging;

/// <summary>A named logger.</summary>
public interface ILog
{
    string Name { get; }
}
