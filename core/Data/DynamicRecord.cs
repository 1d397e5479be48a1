namespace ElviLor.Data;

/// <summary>A row of a query's result: each column's value under its name.</summary>
public class DynamicRecord : Dictionary<string, object>
{
    public IEnumerable<string> Names => Keys;
}
