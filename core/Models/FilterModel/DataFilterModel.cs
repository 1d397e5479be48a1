namespace ElviLor.Models.FilterModel;

/// <summary>The conditions that rows must meet.</summary>
public class DataFilterModel
{
    public List<DataFilterRule> Rules { get; set; } = new();
}

/// <summary>
/// A condition on a field: Operator compares it with Value (and Value2 for "between"), and
/// Condition ("and", "or") joins it to the conditions before it.
/// </summary>
public class DataFilterRule
{
    public string Condition { get; set; }

    public string FieldName { get; set; }

    public string FieldDbName { get; set; }

    public string FieldType { get; set; }

    public string Operator { get; set; }

    public string Value { get; set; }

    public string Value2 { get; set; }
}
