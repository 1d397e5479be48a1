namespace ElviLor.Models;

/// <summary>A name and the value it stands for.</summary>
public class NameValueModel
{
    public string Name { get; set; }

    public string Value { get; set; }
}
