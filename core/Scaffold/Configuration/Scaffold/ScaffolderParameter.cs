namespace ElviLor.Scaffold.Configuration.Scaffold;

/// <summary>A parameter value given to a scaffolder.</summary>
public class ScaffolderParameter
{
    public string Name { get; set; }
    public string Value { get; set; }
}
