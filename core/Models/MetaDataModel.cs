namespace ElviLor.Models;

/// <summary>Named values kept with a record.</summary>
public class MetaDataModel : Dictionary<string, string>
{
}
