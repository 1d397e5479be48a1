namespace ElviLor.Web.Helpers;

/// <summary>A parameter chosen from a drop-down of records: Data holds each record's key and text.</summary>
public class LookupDropDownParameterHelper : IObjectParameterHelper
{
    public string TemplateName => "dropdown";

    public event EventHandler LookupDataChanged;

    public virtual List<KeyValuePair<string, string>> Data => new();
}
