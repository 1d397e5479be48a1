namespace ElviLor.Components.Report;

/// <summary>The tables a report can read, with their columns.</summary>
public class ReportSchemaModel
{
    public List<ReportSchemaTable> Tables { get; set; } = new();
}

public class ReportSchemaTable
{
    public string Name { get; set; }

    public List<ReportSchemaColumn> Columns { get; set; } = new();
}

/// <summary>A column: its name, whether it is the key, its type in the database and in .NET.</summary>
public class ReportSchemaColumn
{
    public string Name { get; set; }

    public bool IsPrimaryKey { get; set; }

    public string DbDataType { get; set; }

    public string NetName { get; set; }
}
