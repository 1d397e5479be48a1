namespace ElviLor.Components.DatabaseConnection;

/// <summary>What a database holds.</summary>
public class DatabaseSchemaModel
{
    /// <summary>A column of a result or a table: its name and the type of its values.</summary>
    public class DatabaseColumn
    {
        public string Name { get; set; }

        public string DataType { get; set; }
    }
}
