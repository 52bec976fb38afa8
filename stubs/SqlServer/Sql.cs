// Stand-in for SQL Server: the T-SQL that the project sends, split into statements and run in SQLite,
// with SQL Server's implicit conversions on write and its two stored procedures.
using System.Data;
using System.Globalization;
using System.Text;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn;

/// <summary>Each catalog named at login is one SQLite file, made from the schema when first used.</summary>
public sealed class Catalogs
{
    private readonly string _schema;
    private readonly string _folder;
    private readonly HashSet<string> _made = new(StringComparer.OrdinalIgnoreCase);

    public Catalogs(string schema, string folder)
    {
        _schema = schema;
        _folder = folder;
        Directory.CreateDirectory(folder);
    }

    public SqliteConnection Open(string catalog)
    {
        string path = Path.Combine(_folder, catalog + ".db");
        lock (_made)
        {
            if (_made.Add(catalog))
            {
                // On the first open of a catalog in each process, its file is deleted and rebuilt
                // from the schema, so earlier rows are lost. In SQL Server, a database keeps its
                // data between connections and restarts.
                File.Delete(path);
                using var db = Connect(path);
                new Sql(db).Execute("PRAGMA journal_mode=WAL", new(), null);
                foreach (string batch in File.ReadAllText(_schema).Split("\nGO", StringSplitOptions.RemoveEmptyEntries))
                {
                    new Sql(db).Execute(batch, new(), null);
                }
            }
        }
        return Connect(path);
    }

    private static SqliteConnection Connect(string path)
    {
        var db = new SqliteConnection($"Data Source={path};Pooling=False;Default Timeout=60");
        db.Open();
        // Here GETDATE returns local time as text with millisecond digits, unlike SQL Server,
        // where it returns a datetime value.
        db.CreateFunction("GETDATE", () => Sql.Text(DateTime.Now));
        using var command = db.CreateCommand();
        command.CommandText = "PRAGMA busy_timeout=60000";
        command.ExecuteNonQuery();
        return db;
    }
}

/// <summary>An error that goes back to the client as SQL Server's ERROR token.</summary>
public sealed class SqlError(int number, string message) : Exception(message)
{
    public int Number { get; } = number;
}

/// <summary>A parameter of a request: its value, and for output parameters the type it came with.</summary>
public sealed class Param
{
    public string Name;
    public object Value;
    public bool Output;
    public byte Type;
    public int Length;
    public byte Precision, Scale;
}

/// <summary>What a statement answers: rows with their column types, or a count of changed rows.</summary>
public interface IResults
{
    void Rows(string[] names, ColumnType[] types, List<object[]> rows);
    void Done(int curCmd, long count, bool hasCount);
}

public enum SqlKind { Int, BigInt, SmallInt, Bit, Decimal, DateTime, Float, NVarChar }

public sealed record ColumnType(SqlKind Kind, byte Precision = 18, byte Scale = 0);

public sealed class Sql(SqliteConnection db)
{
    public const int CmdSelect = 0xC1, CmdInsert = 0xC3, CmdDelete = 0xC4, CmdUpdate = 0xC5;
    private static readonly HashSet<string> Starts = new(StringComparer.OrdinalIgnoreCase)
        { "SELECT", "INSERT", "UPDATE", "DELETE", "IF", "ELSE", "BEGIN", "COMMIT", "ROLLBACK", "SET", "CREATE", "DECLARE" };
    private readonly Dictionary<string, Dictionary<string, string>> _columns = new(StringComparer.OrdinalIgnoreCase);

    public bool InTransaction { get; private set; }

    public static string Text(DateTime value) => value.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);

    #region Tokens and statements

    private sealed record Token(string Text, char Kind, bool Space)
    {
        public bool Is(string word) => Kind == 'w' && Text.Equals(word, StringComparison.OrdinalIgnoreCase);

        /// <summary>How this token changes the depth of parentheses.</summary>
        public int Nesting => Text == "(" ? 1 : Text == ")" ? -1 : 0;
    }

    private static List<Token> Tokenize(string sql)
    {
        var tokens = new List<Token>();
        int i = 0;
        while (i < sql.Length)
        {
            int start = i;
            while (i < sql.Length && char.IsWhiteSpace(sql[i])) i++;
            if (i + 1 < sql.Length && sql[i] == '-' && sql[i + 1] == '-')
            {
                while (i < sql.Length && sql[i] != '\n') i++;
                continue;
            }
            if (i >= sql.Length) break;
            bool space = i > start || tokens.Count == 0;
            char c = sql[i];
            if ((c == 'N' || c == 'n') && i + 1 < sql.Length && sql[i + 1] == '\'') { i++; c = '\''; }
            if (c == '\'')
            {
                var sb = new StringBuilder();
                i++;
                while (i < sql.Length)
                {
                    if (sql[i] == '\'')
                    {
                        if (i + 1 < sql.Length && sql[i + 1] == '\'') { sb.Append('\''); i += 2; continue; }
                        i++;
                        break;
                    }
                    sb.Append(sql[i++]);
                }
                tokens.Add(new Token(sb.ToString(), 's', space));
            }
            else if (c == '[')
            {
                int end = sql.IndexOf(']', i);
                tokens.Add(new Token(sql.Substring(i + 1, end - i - 1), 'q', space));
                i = end + 1;
            }
            else if (char.IsLetter(c) || c == '_' || c == '@' || c == '#')
            {
                int s = i++;
                while (i < sql.Length && (char.IsLetterOrDigit(sql[i]) || sql[i] == '_' || sql[i] == '@' || sql[i] == '#' || sql[i] == '$')) i++;
                string word = sql.Substring(s, i - s);
                tokens.Add(new Token(word, word.StartsWith('@') ? 'p' : 'w', space));
            }
            else if (char.IsDigit(c))
            {
                int s = i;
                while (i < sql.Length && (char.IsDigit(sql[i]) || sql[i] == '.')) i++;
                tokens.Add(new Token(sql.Substring(s, i - s), 'n', space));
            }
            else
            {
                string two = i + 1 < sql.Length ? sql.Substring(i, 2) : "";
                string op = two is "<>" or ">=" or "<=" or "!=" or "||" ? two : c.ToString();
                tokens.Add(new Token(op, 'o', space));
                i += op.Length;
            }
        }
        return tokens;
    }

    private sealed class Statement
    {
        public List<Token> Tokens = new();
        public List<Token> Condition;
        public Statement Then, Else;
    }

    private static List<Statement> Split(List<Token> tokens)
    {
        var list = new List<Statement>();
        int i = 0;
        while (i < tokens.Count)
        {
            if (tokens[i].Text == ";") { i++; continue; }
            list.Add(Parse(tokens, ref i));
        }
        return list;
    }

    private static Statement Parse(List<Token> tokens, ref int i)
    {
        var statement = new Statement();
        if (tokens[i].Is("IF"))
        {
            statement.Condition = new List<Token>();
            int depth = 0;
            for (i++; i < tokens.Count && (depth > 0 || !Starts.Contains(tokens[i].Text) || tokens[i].Kind != 'w'); i++)
            {
                depth += tokens[i].Nesting;
                statement.Condition.Add(tokens[i]);
            }
            statement.Then = Parse(tokens, ref i);
            if (i < tokens.Count && tokens[i].Is("ELSE"))
            {
                i++;
                statement.Else = Parse(tokens, ref i);
            }
            return statement;
        }
        bool update = tokens[i].Is("UPDATE");
        int level = 0;
        statement.Tokens.Add(tokens[i++]);
        for (; i < tokens.Count; i++)
        {
            Token t = tokens[i];
            if (level == 0 && (t.Text == ";" || t.Kind == 'w' && Starts.Contains(t.Text) && !(update && t.Is("SET"))
                && !(t.Is("SELECT") && statement.Tokens[^1].Is("UNION")))) break;
            level += t.Nesting;
            statement.Tokens.Add(t);
        }
        return statement;
    }

    #endregion

    #region Execution

    public void Execute(string sql, Dictionary<string, object> parameters, IResults results)
    {
        foreach (Statement statement in Split(Tokenize(sql)))
        {
            Run(statement, parameters, results);
        }
    }

    private void Run(Statement statement, Dictionary<string, object> parameters, IResults results)
    {
        if (statement.Condition != null)
        {
            var condition = new List<Token> { new("SELECT", 'w', true), new("CASE", 'w', true), new("WHEN", 'w', true) };
            condition.AddRange(statement.Condition);
            condition.AddRange(new Token[] { new("THEN", 'w', true), new("1", 'n', true), new("ELSE", 'w', true), new("0", 'n', true), new("END", 'w', true) });
            // A condition that names sysobjects is answered only by whether a table called
            // @TableName exists, and the rest of the condition is ignored. SQL Server evaluates
            // the condition as written.
            bool yes = statement.Condition.Any(t => t.Is("sysobjects")) ? TableExists(parameters) : Convert.ToInt64(Query(condition, parameters, null)[0][0]) == 1;
            Statement branch = yes ? statement.Then : statement.Else;
            if (branch != null) Run(branch, parameters, results);
            return;
        }
        List<Token> tokens = statement.Tokens;
        Token first = tokens[0];
        // In this stub, SET and DECLARE statements are skipped without effect. In SQL Server,
        // DECLARE creates a variable, and SET assigns one or changes a session option such as
        // NOCOUNT.
        if (first.Is("SET") || first.Is("DECLARE")) return;
        if (first.Is("BEGIN") || first.Is("COMMIT") || first.Is("ROLLBACK"))
        {
            Transaction(first.Is("BEGIN") ? 'b' : first.Is("COMMIT") ? 'c' : 'r');
            results?.Done(0, 0, false);
            return;
        }
        if (first.Is("SELECT"))
        {
            if (tokens.Any(t => t.Is("syscolumns")))
            {
                TableColumns(parameters, results);
            }
            else
            {
                Query(tokens, parameters, results);
            }
            results?.Done(CmdSelect, 0, false);
            return;
        }
        int where = tokens.FindIndex(t => t.Is("WHERE"));
        if (where >= 0 && where + 2 == tokens.Count && tokens[^1].Kind is 'w' or 'q')
            throw new SqlError(4145, $"An expression of non-boolean type specified in a context where a condition is expected, near '{tokens[^1].Text}'.");
        var bound = new Dictionary<string, object>(parameters, StringComparer.OrdinalIgnoreCase);
        if (first.Is("INSERT")) tokens = ConvertInsert(tokens, bound);
        if (first.Is("UPDATE")) tokens = ConvertUpdate(tokens, bound);
        if (first.Is("CREATE")) tokens = CreateTable(tokens);
        using SqliteCommand command = Command(tokens, bound);
        int count = Guard(() => command.ExecuteNonQuery());
        results?.Done(first.Is("INSERT") ? CmdInsert : first.Is("UPDATE") ? CmdUpdate : CmdDelete, count, true);
    }

    public void Transaction(char what)
    {
        if (what == 'b' && !InTransaction) NonQuery("BEGIN");
        if (what != 'b' && InTransaction) NonQuery(what == 'c' ? "COMMIT" : "ROLLBACK");
        InTransaction = what == 'b';
    }

    private void NonQuery(string sql)
    {
        using var command = db.CreateCommand();
        command.CommandText = sql;
        Guard(() => command.ExecuteNonQuery());
    }

    private static T Guard<T>(Func<T> run)
    {
        try
        {
            return run();
        }
        catch (SqliteException e)
        {
            string message = e.Message.Replace("SQLite Error " + e.SqliteErrorCode + ": ", "").Trim('\'', ' ', '.');
            if (message.StartsWith("no such table: ")) throw new SqlError(208, $"Invalid object name '{message.Substring(15)}'.");
            if (message.StartsWith("no such column: ")) throw new SqlError(207, $"Invalid column name '{message.Substring(16)}'.");
            // Any other SQLite error comes back as number 50000 with SQLite's own message, not
            // with SQL Server's error number and text.
            throw new SqlError(50000, message);
        }
    }

    private SqliteCommand Command(List<Token> tokens, Dictionary<string, object> parameters)
    {
        var sb = new StringBuilder();
        var command = db.CreateCommand();
        for (int i = 0; i < tokens.Count; i++)
        {
            Token t = tokens[i];
            if (t.Space && sb.Length > 0) sb.Append(' ');
            switch (t.Kind)
            {
                case 's':
                    sb.Append('\'').Append(t.Text.Replace("'", "''")).Append('\'');
                    break;
                case 'q':
                    sb.Append('"').Append(t.Text).Append('"');
                    break;
                case 'p' when t.Text.Equals("@@identity", StringComparison.OrdinalIgnoreCase):
                    sb.Append("last_insert_rowid()");
                    break;
                case 'p' when t.Text.Equals("@@rowcount", StringComparison.OrdinalIgnoreCase):
                    sb.Append("changes()");
                    break;
                case 'p':
                    if (!parameters.TryGetValue(t.Text, out object value))
                        throw new SqlError(137, $"Must declare the scalar variable \"{t.Text}\".");
                    sb.Append(t.Text);
                    if (!command.Parameters.Contains(t.Text)) command.Parameters.AddWithValue(t.Text, Storage(value));
                    break;
                // Only a + next to a string literal becomes concatenation. Between two string
                // parameters or columns it stays SQLite's numeric addition, whereas SQL Server
                // concatenates strings with +.
                case 'o' when t.Text == "+" && (i > 0 && tokens[i - 1].Kind == 's' || i + 1 < tokens.Count && tokens[i + 1].Kind == 's'):
                    sb.Append("||");
                    break;
                case 'w' when t.Is("ISNULL"):
                    sb.Append("IFNULL");
                    break;
                case 'w' when t.Is("LEN"):
                    sb.Append("LENGTH");
                    break;
                default:
                    sb.Append(t.Text);
                    break;
            }
        }
        command.CommandText = sb.ToString();
        return command;
    }

    /// <summary>
    /// Decimal values are stored as double here, so they can lose digits that SQL Server's exact
    /// decimal type keeps.
    /// </summary>
    private static object Storage(object value) => value switch
    {
        null => DBNull.Value,
        bool b => b ? 1L : 0L,
        DateTime d => Text(d),
        decimal m => (double)m,
        byte or short or int or long => Convert.ToInt64(value),
        float f => (double)f,
        _ => value
    };

    private List<object[]> Query(List<Token> tokens, Dictionary<string, object> parameters, IResults results)
    {
        using SqliteCommand command = Command(tokens, parameters);
        return Guard(() =>
        {
            using SqliteDataReader reader = command.ExecuteReader();
            var rows = new List<object[]>();
            while (reader.Read())
            {
                var row = new object[reader.FieldCount];
                reader.GetValues(row);
                rows.Add(row);
            }
            if (results != null)
            {
                var names = new string[reader.FieldCount];
                var types = new ColumnType[reader.FieldCount];
                DataTable schema = reader.GetSchemaTable();
                for (int i = 0; i < names.Length; i++)
                {
                    names[i] = reader.GetName(i);
                    string decl = null;
                    if (schema.Rows[i]["BaseTableName"] is string table && schema.Rows[i]["BaseColumnName"] is string column)
                        Columns(table).TryGetValue(column, out decl);
                    types[i] = TypeOf(decl, rows.Select(r => r[i]));
                }
                results.Rows(names, types, rows);
            }
            return rows;
        });
    }

    private Dictionary<string, string> Columns(string table)
    {
        if (!_columns.TryGetValue(table, out var columns))
        {
            columns = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            using var command = db.CreateCommand();
            command.CommandText = "SELECT name, type FROM pragma_table_info($t)";
            command.Parameters.AddWithValue("$t", table);
            using var reader = command.ExecuteReader();
            while (reader.Read()) columns[reader.GetString(0)] = reader.GetString(1);
            if (columns.Count == 0) return columns;
            _columns[table] = columns;
        }
        return columns;
    }

    private static ColumnType TypeOf(string decl, IEnumerable<object> values)
    {
        string name = decl == null ? "" : decl.Split('(')[0].Trim().ToUpperInvariant();
        switch (name)
        {
            case "INT": return new ColumnType(SqlKind.Int);
            case "BIGINT": return new ColumnType(SqlKind.BigInt);
            case "SMALLINT": case "TINYINT": return new ColumnType(SqlKind.SmallInt);
            case "BIT": return new ColumnType(SqlKind.Bit);
            case "DATETIME": case "DATE": case "SMALLDATETIME": case "DATETIME2": return new ColumnType(SqlKind.DateTime);
            case "FLOAT": case "REAL": return new ColumnType(SqlKind.Float);
            case "DECIMAL": case "NUMERIC": case "MONEY":
                string[] ps = decl.Contains('(') ? decl.Split('(', ')')[1].Split(',') : new[] { "18", "0" };
                return new ColumnType(SqlKind.Decimal, byte.Parse(ps[0]), byte.Parse(ps.Length > 1 ? ps[1] : "0"));
            case "NVARCHAR": case "VARCHAR": case "NCHAR": case "CHAR": case "NTEXT": case "TEXT": return new ColumnType(SqlKind.NVarChar);
        }
        var present = values.Where(v => v is not DBNull).ToList();
        if (present.Count == 0 || present.Any(v => v is string or byte[])) return new ColumnType(present.Count == 0 && name == "INTEGER" ? SqlKind.Int : SqlKind.NVarChar);
        if (present.Any(v => v is double)) return new ColumnType(SqlKind.Float);
        return new ColumnType(present.All(v => (long)v is >= int.MinValue and <= int.MaxValue) ? SqlKind.Int : SqlKind.BigInt);
    }

    #endregion

    #region Implicit conversions on write

    private List<Token> ConvertInsert(List<Token> tokens, Dictionary<string, object> bound)
    {
        int open = tokens.FindIndex(t => t.Text == "(");
        int values = tokens.FindIndex(t => t.Is("VALUES"));
        if (open < 0 || values < 0) return tokens;
        string table = tokens[open - 1].Text;
        List<List<Token>> names = Items(tokens, open), items = Items(tokens, values + 1);
        var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        foreach (var name in names)
        {
            if (!seen.Add(name[0].Text))
                throw new SqlError(264, $"The column name '{name[0].Text}' is specified more than once in the SET clause or column list of an INSERT. A column cannot be assigned more than one value in the same clause.");
        }
        var result = new List<Token>(tokens);
        for (int i = 0; i < names.Count && i < items.Count; i++)
        {
            // Only a value that is a single parameter is converted to its column's type; literals
            // and expressions are stored as given. SQL Server converts every inserted value to the
            // column's type.
            if (items[i].Count == 1 && items[i][0].Kind == 'p') Bind(result, items[i][0], table, names[i][0].Text, bound);
        }
        return result;
    }

    private List<Token> ConvertUpdate(List<Token> tokens, Dictionary<string, object> bound)
    {
        string table = tokens[1].Text;
        var result = new List<Token>(tokens);
        int level = 0;
        for (int i = 3; i + 2 < tokens.Count && !(level == 0 && tokens[i].Is("WHERE")); i++)
        {
            level += tokens[i].Nesting;
            if (level == 0 && tokens[i + 1].Text == "=" && tokens[i + 2].Kind == 'p' && (i + 3 == tokens.Count || tokens[i + 3].Text == "," || tokens[i + 3].Is("WHERE"))
                && (tokens[i - 1].Text == "," || tokens[i - 1].Is("SET")))
                Bind(result, tokens[i + 2], table, tokens[i].Text, bound);
        }
        return result;
    }

    private static List<List<Token>> Items(List<Token> tokens, int open)
    {
        var items = new List<List<Token>> { new() };
        int level = 0;
        for (int i = open; i < tokens.Count; i++)
        {
            level += tokens[i].Nesting;
            if (level == 0) break;
            if (level == 1 && tokens[i].Text == ",") items.Add(new List<Token>());
            else if (!(level == 1 && tokens[i].Text == "(")) items[^1].Add(tokens[i]);
        }
        return items;
    }

    private void Bind(List<Token> tokens, Token parameter, string table, string column, Dictionary<string, object> bound)
    {
        if (!bound.TryGetValue(parameter.Text, out object value) || !Columns(table).TryGetValue(column, out string decl)) return;
        string name = $"{parameter.Text}__{column}";
        bound[name] = ToColumn(value, TypeOf(decl, Array.Empty<object>()).Kind);
        tokens[tokens.FindIndex(t => ReferenceEquals(t, parameter))] = parameter with { Text = name };
    }

    private static object ToColumn(object value, SqlKind kind)
    {
        if (value is not string text) return value;
        text = text.Trim();
        switch (kind)
        {
            case SqlKind.Int: case SqlKind.BigInt: case SqlKind.SmallInt:
                if (text.Length == 0) return 0L;
                // Integer text is accepted anywhere in the long range, even for int and smallint
                // columns, unlike SQL Server, which raises an overflow error for values outside
                // the column's type.
                if (long.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out long number)) return number;
                throw new SqlError(245, $"Conversion failed when converting the nvarchar value '{text}' to data type {kind.ToString().ToLowerInvariant()}.");
            case SqlKind.Bit:
                if (text.Length == 0 || text.Equals("false", StringComparison.OrdinalIgnoreCase)) return 0L;
                if (text.Equals("true", StringComparison.OrdinalIgnoreCase)) return 1L;
                if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal bit)) return bit != 0 ? 1L : 0L;
                throw new SqlError(245, $"Conversion failed when converting the nvarchar value '{text}' to data type bit.");
            case SqlKind.Decimal: case SqlKind.Float:
                // Here an empty string becomes 0 for decimal columns, whereas SQL Server raises
                // error 8114 when converting an empty string to decimal or numeric.
                if (text.Length == 0) return 0L;
                if (decimal.TryParse(text, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal amount)) return (double)amount;
                throw new SqlError(8114, "Error converting data type nvarchar to numeric.");
            case SqlKind.DateTime:
                if (text.Length == 0) return Text(new DateTime(1900, 1, 1));
                if (DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date)
                    || DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out date)) return Text(date);
                throw new SqlError(241, "Conversion failed when converting date and/or time from character string.");
            default:
                return value;
        }
    }

    private static List<Token> CreateTable(List<Token> tokens)
    {
        var result = new List<Token>();
        for (int i = 0; i < tokens.Count; i++)
        {
            Token t = tokens[i];
            if (t.Is("INT") && i + 1 < tokens.Count && tokens[i + 1].Is("IDENTITY"))
            {
                // The IDENTITY seed and increment are dropped and the column becomes SQLite's
                // rowid key, so numbering starts at 1 and steps by 1 whatever the declaration
                // says.
                result.Add(t with { Text = "INTEGER PRIMARY KEY AUTOINCREMENT" });
                while (!tokens[i].Is("KEY")) i++;
            }
            else if (t.Is("MAX") && tokens[i - 1].Text == "(")
            {
                result.RemoveAt(result.Count - 1);
                result.Add(new Token("COLLATE NOCASE", 'w', true));
                i++;
            }
            else
            {
                result.Add(t);
                // SQLite does not enforce declared lengths, so text longer than an nvarchar(n)
                // column is stored whole, where SQL Server raises a truncation error.
                if (t.Kind == 'o' && t.Text == ")" && result.Count > 3 && result[^4].Text.Contains("CHAR", StringComparison.OrdinalIgnoreCase)
                    || t.Text.Equals("NVARCHAR", StringComparison.OrdinalIgnoreCase) && (i + 1 == tokens.Count || tokens[i + 1].Text != "("))
                    result.Add(new Token("COLLATE NOCASE", 'w', true));
            }
        }
        return result;
    }

    #endregion

    #region Catalogue and stored procedures

    private bool TableExists(Dictionary<string, object> parameters)
    {
        var found = Query(Tokenize("SELECT COUNT(*) FROM sqlite_master WHERE type='table' AND name=@TableName COLLATE NOCASE"), parameters, null);
        return Convert.ToInt64(found[0][0]) > 0;
    }

    private void TableColumns(Dictionary<string, object> parameters, IResults results)
    {
        var rows = new List<object[]>();
        foreach (var column in Columns(parameters["@TableName"]?.ToString() ?? ""))
        {
            string[] size = column.Value.Split('(', ')', ',');
            string type = size[0].Trim().ToLowerInvariant();
            int length = size.Length > 1 && int.TryParse(size[1], out int n) ? (type.StartsWith('n') ? n * 2 : n) : -1;
            if (type == "integer") type = "int";
            rows.Add(new object[] { column.Key, DBNull.Value, type, length, 1 });
        }
        var text = new ColumnType(SqlKind.NVarChar);
        results?.Rows(new[] { "No", "Name", "DataType", "MaxLength", "IsNullable" },
            new[] { text, text, text, new ColumnType(SqlKind.Int), new ColumnType(SqlKind.Int) }, rows);
    }

    /// <summary>Runs one of the database's procedures; output parameters get their values.</summary>
    public void Procedure(string name, List<Param> parameters, IResults results)
    {
        var values = parameters.ToDictionary(p => p.Name, p => p.Value, StringComparer.OrdinalIgnoreCase);
        Param Output(string parameter) => parameters.First(p => p.Name.Equals(parameter, StringComparison.OrdinalIgnoreCase));
        switch (name.Split('.')[^1].Trim('[', ']').ToLowerInvariant())
        {
            case "getpagedresult":
                string where = values["@SqlWhere"] as string;
                string from = $"FROM {values["@TableName"]}" + (string.IsNullOrWhiteSpace(where) ? "" : $" WHERE {where}");
                long records = Convert.ToInt64(Query(Tokenize("SELECT COUNT(*) " + from), values, null)[0][0]);
                int size = Convert.ToInt32(values["@PageSize"]), index = Convert.ToInt32(values["@PageIndex"]);
                string sort = values["@SortFields"] as string;
                string page = $"SELECT {values["@SelectFields"]} {from}" + (string.IsNullOrWhiteSpace(sort) ? "" : $" ORDER BY {sort}")
                              + $" LIMIT {size} OFFSET {Math.Max(0, index - 1) * size}";
                Query(Tokenize(page), values, results);
                results?.Done(CmdSelect, 0, false);
                Output("@RecordCount").Value = (int)records;
                Output("@PageCount").Value = size > 0 ? (int)((records + size - 1) / size) : 0;
                break;
            case "sys_ibsysoperateloginsert":
                Execute("INSERT INTO Sys_IBsysOperateLogs(bigclass,Content,operate,userName,ipaddress,CreateDate) "
                        + "VALUES(@bigclass,@Content,@operate,@userName,@ipaddress,GETDATE())", values, results);
                Output("@Result").Value = 1;
                break;
            default:
                throw new SqlError(2812, $"Could not find stored procedure '{name}'.");
        }
    }

    #endregion
}
