namespace ElviLor.Abstractions.Exceptions;

/// <summary>A failure the engine reports with its own message.</summary>
public class CarbonException : Exception
{
    public CarbonException(string message) : base(message)
    {
    }

    public CarbonException(string message, Exception innerException) : base(message, innerException)
    {
    }
}
