namespace ElviLor.Models.ReportModel;

/// <summary>A column of a report: the field it reads, its title, its place and whether it can be filtered on.</summary>
public class ReportDataColumnModel
{
    public string ColumnName { get; set; }

    public string ColumnTitle { get; set; }

    public string SqlField { get; set; }

    public int FieldOrder { get; set; }

    public bool IsFilterable { get; set; }

    public string DataType { get; set; }

    public string DotNetDataType { get; set; }
}
