/*
 * Each call opens its own connection through Open, which looks up the report's database connection
 * in the directory. The table is resolved by Table, and Columns calls Table again. Execute builds
 * one WHERE clause from the filter rules on a single command. It first counts the matching rows
 * for the pager, then reuses the same command and its filter parameters to read one page of the
 * chosen columns. Rows are keyed by the report's column names, not the database's.
 */
using System.Globalization;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Models.FilterModel;
using Microsoft.Data.Sqlite;

namespace ElviLor.Components.Report;

/// <summary>
/// A report of the rows of one table of a SQLite database: the report's arguments name the
/// database connection (DatabaseConnection, its Guid) and the table (TableName). Names of tables
/// and columns are checked against the database; values go in as parameters, and a filter rule
/// with no value filters nothing, unless its operator takes none (is blank, is not blank). "in"
/// takes a comma-separated list, "between" and "range" take Value and Value2.
/// </summary>
public class TabularReportComponent : IReportComponent
{
    /// <summary>
    /// Maps every operator a filter rule may name to its SQL form, ignoring case. "&lt;&gt;", "!="
    /// and "not equal" all become &lt;&gt;.
    /// </summary>
    private static readonly Dictionary<string, string> s_operators = new(StringComparer.OrdinalIgnoreCase)
    {
        ["="] = "=", ["<>"] = "<>", ["!="] = "<>", ["not equal"] = "<>", ["<"] = "<", ["<="] = "<=", [">"] = ">", [">="] = ">=",
        ["like"] = "LIKE", ["not like"] = "NOT LIKE"
    };

    /// <summary>
    /// Tests that take no value. {0} is the quoted column and appears twice, so no parameter is
    /// needed.
    /// </summary>
    private static readonly Dictionary<string, string> s_blankTests = new(StringComparer.OrdinalIgnoreCase)
    {
        ["is blank"] = "({0} IS NULL OR {0} = '')", ["is not blank"] = "({0} IS NOT NULL AND {0} <> '')"
    };

    /// <summary>
    /// Arguments can only be set from outside. Argument also copes with a null dictionary and
    /// returns null for any name.
    /// </summary>
    public IDictionary<string, object> Arguments { private get; set; } = new Dictionary<string, object>();

    public IReport Entity { private get; set; }

    public ReportSchemaModel GetSchema(ReportDataContext context)
    {
        using var connection = Open();
        return new ReportSchemaModel { Tables = { new ReportSchemaTable { Name = Table(connection), Columns = Columns(connection) } } };
    }

    public void Execute(ReportDataContext context)
    {
        using var connection = Open();
        var table = Table(connection);
        // Columns are keyed ignoring case, so a rule's field name need not match the database's
        // case. Column returns the database's own spelling in double quotes and throws on any name
        // the table lacks, so only checked names reach the SQL text.
        var columns = Columns(connection).ToDictionary(x => x.Name, StringComparer.OrdinalIgnoreCase);
        string Column(string name) => columns.TryGetValue(name ?? "", out var column)
            ? $"\"{column.Name}\"" : throw new ArgumentException($"The table {table} has no column {name}.");

        using var command = connection.CreateCommand();
        var where = new List<string>();
        // A rule with a null or empty value is skipped unless it is a blank test, so it restricts
        // nothing.
        foreach (var rule in (context.DataFilter?.Rules ?? new List<DataFilterRule>()).Where(x => !string.IsNullOrEmpty(x.Value) || s_blankTests.ContainsKey(x.Operator ?? "")))
        {
            // FieldDbName is used when set; otherwise FieldName.
            var field = Column(rule.FieldDbName ?? rule.FieldName);
            // The operator is tried in this order: blank test, then between or range, then in,
            // then the s_operators table, where a null operator means "=". For example, "in" with
            // Value "a, b" gives "col" IN (@p0, @p1). A missing Value2 for between goes in as
            // NULL.
            var test = s_blankTests.TryGetValue(rule.Operator ?? "", out var blank) ? string.Format(blank, field)
                : "between".Equals(rule.Operator, StringComparison.OrdinalIgnoreCase) || "range".Equals(rule.Operator, StringComparison.OrdinalIgnoreCase)
                ? $"{field} BETWEEN {Parameter(command, rule.Value)} AND {Parameter(command, rule.Value2)}"
                : "in".Equals(rule.Operator, StringComparison.OrdinalIgnoreCase)
                ? $"{field} IN ({string.Join(", ", rule.Value.Split(',').Select(x => Parameter(command, x.Trim())))})"
                : $"{field} {(s_operators.TryGetValue(rule.Operator ?? "=", out var op) ? op : throw new ArgumentException($"Unknown operator {rule.Operator}."))} {Parameter(command, rule.Value)}";
            where.Add(where.Count == 0 ? test : $"{("or".Equals(rule.Condition?.Trim(), StringComparison.OrdinalIgnoreCase) ? "OR" : "AND")} {test}");
        }
        // Rules are joined in order, each prefixed by its own Condition (OR when it reads or, else
        // AND), and the first rule's Condition is ignored. There are no parentheses, so SQL's
        // precedence applies: a AND b OR c means (a AND b) OR c.
        var filter = where.Count == 0 ? "" : " WHERE " + string.Join(" ", where);
        // The report's columns are read in FieldOrder order. SqlField, when set, names the
        // database column, while ColumnName is the key used in each row. An unknown name throws
        // before any query runs.
        var ordered = context.Result.Data.Columns.OrderBy(x => x.FieldOrder).ToList();
        var selected = ordered.Select(x => Column(x.SqlField ?? x.ColumnName)).ToList();

        // The count uses the same filter and parameters as the page query, so TotalRecords is the
        // number of filtered rows, not the table size.
        command.CommandText = $"SELECT count(*) FROM \"{table}\"{filter}";
        var pager = context.Result.Pager;
        pager.TotalRecords = Convert.ToInt64(command.ExecuteScalar(), CultureInfo.InvariantCulture);

        // When the report lists no columns, * is selected and rows take the database's column
        // names.
        command.CommandText = $"SELECT {(selected.Count == 0 ? "*" : string.Join(", ", selected))} FROM \"{table}\"{filter} LIMIT @take OFFSET @skip";
        command.Parameters.AddWithValue("@take", pager.PageSize);
        // Pages count from 1, and a page below 1 is read as the first. For example, PageSize 20
        // and CurrentPage 3 give OFFSET 40.
        command.Parameters.AddWithValue("@skip", pager.PageSize * (Math.Max(pager.CurrentPage, 1) - 1));
        using var reader = command.ExecuteReader();
        while (reader.Read())
        {
            var row = new DynamicRecord();
            // With chosen columns, field i of the reader lines up with ordered[i], because the
            // SELECT list was built in that same order.
            for (var i = 0; i < reader.FieldCount; i++)
                row[selected.Count == 0 ? reader.GetName(i) : ordered[i].ColumnName] = reader.IsDBNull(i) ? null : reader.GetValue(i);
            context.Result.Data.Rows.Add(row);
        }
    }

    private static string Parameter(SqliteCommand command, string value)
    {
        // The name comes from the number of parameters already on the command, giving @p0, @p1 and
        // so on without repeats. @take and @skip are named apart, so they never clash with these.
        var name = "@p" + command.Parameters.Count;
        // A null value is bound as DBNull, so the comparison is made against SQL NULL.
        command.Parameters.AddWithValue(name, (object)value ?? DBNull.Value);
        return name;
    }

    private string Argument(string name) => Arguments != null && Arguments.TryGetValue(name, out var value) ? value?.ToString() : null;

    /// <summary>A connection to the database of the report's database connection.</summary>
    private SqliteConnection Open()
    {
        // The directory context only serves the lookup and is disposed when Open returns. The
        // connection it produces is opened from the stored connection string as it stands.
        using var directory = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext();
        var database = directory.DatabaseConnectionRepository.Find(new GuidString(Argument("DatabaseConnection")))
            ?? throw new ArgumentException("The report has no database connection.");
        var connection = new SqliteConnection(database.ConnectionString);
        connection.Open();
        return connection;
    }

    /// <summary>The report's table, as the database spells it.</summary>
    private string Table(SqliteConnection connection)
    {
        using var command = connection.CreateCommand();
        // Views count as tables, and the name is matched ignoring case. The name as stored is
        // returned, so later quoting uses the exact spelling.
        command.CommandText = "SELECT name FROM sqlite_master WHERE type IN ('table', 'view') AND name = @name COLLATE NOCASE";
        command.Parameters.AddWithValue("@name", (object)Argument("TableName") ?? DBNull.Value);
        // A null or unknown TableName finds nothing and throws.
        return command.ExecuteScalar() as string ?? throw new ArgumentException($"The database has no table {Argument("TableName")}.");
    }

    private List<ReportSchemaColumn> Columns(SqliteConnection connection)
    {
        using var command = connection.CreateCommand();
        command.CommandText = "SELECT name, type, pk FROM pragma_table_info(@table)";
        command.Parameters.AddWithValue("@table", Table(connection));
        using var reader = command.ExecuteReader();
        var columns = new List<ReportSchemaColumn>();
        while (reader.Read())
        {
            // Declared types are upper-cased and then mapped by substring. Types containing INT
            // become long; those containing REAL, FLOA or DOUB become double; anything else, an
            // empty type included, becomes string. So BIGINT becomes long and DECIMAL becomes
            // string.
            var type = reader.GetString(1).ToUpperInvariant();
            columns.Add(new ReportSchemaColumn
            {
                Name = reader.GetString(0),
                DbDataType = type,
                IsPrimaryKey = reader.GetInt64(2) > 0,
                NetName = (type.Contains("INT") ? typeof(long) : type.Contains("REAL") || type.Contains("FLOA") || type.Contains("DOUB") ? typeof(double) : typeof(string)).FullName
            });
        }
        return columns;
    }
}
