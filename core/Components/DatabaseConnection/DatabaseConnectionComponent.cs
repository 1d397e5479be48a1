/*
 * Checks and queries a SQLite database named by ConnectionString, which must be set before any
 * call. Ping and ExecuteQuery each open a fresh connection through Open and dispose it before
 * returning. Open will not create a missing database file, because it lowers the default
 * read-write-create mode to read-write.
 */
using System.Diagnostics;
using ElviLor.Data;
using Microsoft.Data.Sqlite;

namespace ElviLor.Components.DatabaseConnection;

/// <summary>A connection to a SQLite database through ADO.NET.</summary>
public class DatabaseConnectionComponent : IDatabaseConnectionComponent
{
    public string ConnectionString { get; set; }

    /// <summary>
    /// Runs SELECT 1 and times it. Any failure returns false, puts the exception message in
    /// messages and puts the time up to the failure in elapsed. messages must already be a list,
    /// because the method adds to it.
    /// </summary>
    public bool Ping(ref TimeSpan elapsed, ref List<string> messages)
    {
        var stopwatch = Stopwatch.StartNew();
        try
        {
            using var connection = Open();
            using var command = connection.CreateCommand();
            command.CommandText = "SELECT 1";
            command.ExecuteScalar();
            elapsed = stopwatch.Elapsed;
            messages.Add($"Answered in {elapsed.TotalMilliseconds:0} ms.");
            return true;
        }
        catch (Exception e)
        {
            elapsed = stopwatch.Elapsed;
            messages.Add(e.Message);
            return false;
        }
    }

    public IEnumerable<DynamicRecord> ExecuteQuery(string sql, ref List<DatabaseSchemaModel.DatabaseColumn> columns)
    {
        using var connection = Open();
        using var command = connection.CreateCommand();
        command.CommandText = sql;
        using var reader = command.ExecuteReader();
        // Column names and types are taken from the reader before any row is read, so columns is
        // filled even when the query returns no rows.
        columns = Enumerable.Range(0, reader.FieldCount)
            .Select(i => new DatabaseSchemaModel.DatabaseColumn { Name = reader.GetName(i), DataType = reader.GetDataTypeName(i) })
            .ToList();
        // All rows are copied into a list because the reader and the connection are disposed as
        // soon as the method returns.
        var rows = new List<DynamicRecord>();
        while (reader.Read())
        {
            var row = new DynamicRecord();
            for (var i = 0; i < reader.FieldCount; i++)
                row[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
            rows.Add(row);
        }
        return rows;
    }

    /// <summary>An open connection; a database file that does not exist is an error, not a new file.</summary>
    private SqliteConnection Open()
    {
        var builder = new SqliteConnectionStringBuilder(ConnectionString);
        // In-memory databases and URI file names keep their mode. A plain path in the default mode
        // is opened read-write, so a missing file fails instead of being created.
        if (builder.Mode == SqliteOpenMode.ReadWriteCreate && builder.DataSource != ":memory:" && !builder.DataSource.StartsWith("file:"))
            builder.Mode = SqliteOpenMode.ReadWrite;
        var connection = new SqliteConnection(builder.ToString());
        connection.Open();
        return connection;
    }
}
