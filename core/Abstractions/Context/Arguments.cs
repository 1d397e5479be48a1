namespace ElviLor.Abstractions.Context;

/// <summary>The named arguments of a call.</summary>
public class Arguments : Dictionary<string, object>
{
    public Arguments(IDictionary<string, object> values) : base(values ?? new Dictionary<string, object>())
    {
    }
}
