// Runs the T-SQL this project sends against a SQLite database file. The batch is rewritten first
// (schema prefixes, NOLOCK hints, N'' literals, GETUTCDATE(), its ISO 8601 CONVERT, sys.tables,
// ISNULL), then split into statements at top-level keywords; IF <condition> <statement>
// [ELSE <statement>] and BEGIN ... END are run here, the condition by SQLite.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServer
{
    internal class TSql : IDisposable
    {
        public enum ColumnType { Text, Int, BigInt, Bit, Float, Guid, DateTime, Binary }

        public class Column
        {
            public string Name;
            public ColumnType Type;
        }

        public class Result
        {
            public List<Column> Columns;
            public List<object[]> Rows;
            public int RowsAffected;
        }

        public class SqlError : Exception
        {
            public SqlError(int number, string message) : base(message)
            {
                Number = number;
            }

            public int Number { get; }
        }

        private static readonly string[] Keywords = { "IF", "ELSE", "BEGIN", "END", "SELECT", "INSERT", "UPDATE", "DELETE", "CREATE", "DROP", "WITH" };
        private static readonly Regex DateText = new Regex(@"^\d{4}-\d\d-\d\d[ T]\d\d:\d\d:\d\d(\.\d+)?Z?$");

        /// <summary>
        /// GETUTCDATE() and its style-127 CONVERT become SQLite clock text, so they yield strings
        /// rather than datetime values. sys.tables yields only a name column, where SQL Server's
        /// view has many more.
        /// </summary>
        private static readonly KeyValuePair<Regex, string>[] Rewrites =
        {
            Rule(@"CONVERT\s*\(\s*VARCHAR\s*\(\s*28\s*\)\s*,\s*CAST\s*\(\s*GETUTCDATE\s*\(\s*\)\s+AS\s+DATETIMEOFFSET\s*\)\s*,\s*127\s*\)", "strftime('%Y-%m-%dT%H:%M:%fZ', 'now')"),
            Rule(@"GETUTCDATE\s*\(\s*\)", "strftime('%Y-%m-%d %H:%M:%f', 'now')"),
            Rule(@"(\[dbo\]|\bdbo)\s*\.\s*", ""),
            Rule(@"(\bWITH\s*)?\(\s*NOLOCK\s*\)", ""),
            Rule(@"\bsys\.tables\b", "(SELECT name FROM sqlite_master WHERE type = 'table')"),
            Rule(@"\bISNULL\s*\(", "IFNULL("),
            Rule(@"\bN'", "'"),
        };

        private readonly SqliteConnection _connection;

        public TSql(string file)
        {
            _connection = new SqliteConnection("Data Source=" + file + ";Version=3;BinaryGUID=False;DefaultTimeout=30");
            _connection.Open();
        }

        public void Dispose() => _connection.Dispose();

        /// <summary>
        /// Begins, commits or rolls back the connection's transaction.
        /// </summary>
        public void Transaction(string command) => new SqliteCommand(command, _connection).ExecuteNonQuery();

        private static KeyValuePair<Regex, string> Rule(string pattern, string replacement) =>
            new KeyValuePair<Regex, string>(new Regex(pattern, RegexOptions.IgnoreCase), replacement);

        /// <summary>
        /// Runs a batch; parameters are bound by name where a statement names them.
        /// </summary>
        public List<Result> Execute(string batch, Dictionary<string, object> parameters)
        {
            var sql = Rewrites.Aggregate(batch, (text, rule) => rule.Key.Replace(text, rule.Value));
            var statements = Split(sql);
            var results = new List<Result>();
            var index = 0;
            while (index < statements.Count)
            {
                Run(statements, ref index, true, parameters ?? new Dictionary<string, object>(), results);
            }

            return results;
        }

        private void Run(List<string> statements, ref int index, bool execute, Dictionary<string, object> parameters, List<Result> results)
        {
            var statement = statements[index++];
            var keyword = FirstWord(statement);
            if (keyword == "IF")
            {
                // The IF condition is evaluated by SQLite inside a CASE expression, so after the
                // rewrites it must be valid SQLite. On a branch that is not executed, the
                // condition is never evaluated.
                var condition = execute && Convert.ToInt64(Command("SELECT CASE WHEN " + statement.Substring(2) + " THEN 1 ELSE 0 END", parameters).ExecuteScalar()) == 1;
                Run(statements, ref index, execute && condition, parameters, results);
                if (index < statements.Count && FirstWord(statements[index]) == "ELSE")
                {
                    index++;
                    Run(statements, ref index, execute && !condition, parameters, results);
                }
            }
            else if (keyword == "BEGIN" && statement.Trim().Length == 5)
            {
                while (index < statements.Count && FirstWord(statements[index]) != "END")
                {
                    Run(statements, ref index, execute, parameters, results);
                }

                index++;
            }
            else if (execute && (keyword == "SELECT" || keyword == "WITH"))
            {
                results.Add(Query(Command(statement, parameters)));
            }
            else if (execute)
            {
                results.Add(new Result { RowsAffected = Command(statement, parameters).ExecuteNonQuery() });
            }
        }

        private SqliteCommand Command(string text, Dictionary<string, object> parameters)
        {
            var command = new SqliteCommand(text, _connection);
            foreach (var parameter in parameters)
            {
                if (!Regex.IsMatch(text, Regex.Escape(parameter.Key) + @"\b", RegexOptions.IgnoreCase)) continue;
                var value = parameter.Value;
                if (value is Guid) value = value.ToString();
                else if (value is DateTime) value = ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
                else if (value is bool) value = (bool)value ? 1 : 0;
                // Guids and DateTimes are bound as text and bools as 0 or 1, so SQLite compares
                // them as those values rather than as SQL Server's uniqueidentifier, datetime and
                // bit types.
                command.Parameters.Add(new SqliteParameter(parameter.Key, value ?? DBNull.Value));
            }

            return command;
        }

        private static Result Query(SqliteCommand command)
        {
            try
            {
                using (var reader = command.ExecuteReader())
                {
                    var result = new Result { Columns = new List<Column>(), Rows = new List<object[]>() };
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        for (var i = 0; i < row.Length; i++) row[i] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                        result.Rows.Add(row);
                    }

                    for (var i = 0; i < reader.FieldCount; i++)
                    {
                        var name = reader.GetName(i);
                        result.Columns.Add(new Column { Name = name.StartsWith("CASE ") || name.Contains("(") ? string.Empty : name, Type = TypeOf(reader.GetDataTypeName(i), result.Rows.Select(r => r[i]).Where(v => v != null).ToList()) });
                    }

                    return result;
                }
            }
            catch (SqliteException ex)
            {
                // Any SQLite failure while reading is reported as error 208, the number SQL Server
                // uses for an invalid object name, whatever the real cause. Statements run through
                // ExecuteNonQuery are not wrapped, so their failures surface as SqliteException.
                throw new SqlError(208, ex.Message);
            }
        }

        /// <summary>
        /// The SQL Server type of a column: from its declared type, else from its values.
        /// </summary>
        private static ColumnType TypeOf(string declared, List<object> values)
        {
            declared = (declared ?? string.Empty).ToUpperInvariant();
            if (declared.Contains("UNIQUEIDENTIFIER")) return ColumnType.Guid;
            if (declared == "BIT") return ColumnType.Bit;
            if (declared.Contains("DATE")) return ColumnType.DateTime;
            if (declared.Contains("CHAR") || declared.Contains("XML") || declared.Contains("NTEXT")) return ColumnType.Text;
            if (declared.Contains("BINARY") || declared == "BLOB") return ColumnType.Binary;
            if (declared.Contains("REAL") || declared.Contains("FLOAT") || declared.Contains("DECIMAL") || declared.Contains("NUMERIC")) return ColumnType.Float;
            // A column with no declared type and no non-null values, such as an expression over an
            // empty result, is reported as Text, where SQL Server would report the expression's
            // own type.
            if (values.Count == 0) return declared.Contains("INT") ? ColumnType.Int : ColumnType.Text;
            if (values.All(v => v is long || v is int || v is short || v is byte || v is bool)) return values.All(v => Convert.ToInt64(v) >= int.MinValue && Convert.ToInt64(v) <= int.MaxValue) ? ColumnType.Int : ColumnType.BigInt;
            if (values.All(v => v is double || v is float || v is decimal || v is long)) return ColumnType.Float;
            if (values.All(v => v is byte[])) return ColumnType.Binary;
            if (values.All(v => v is DateTime || DateText.IsMatch(v.ToString()))) return ColumnType.DateTime;
            return ColumnType.Text;
        }

        private static string FirstWord(string statement)
        {
            var match = Regex.Match(statement, @"^\s*([A-Za-z]+)");
            return match.Success ? match.Groups[1].Value.ToUpperInvariant() : string.Empty;
        }

        /// <summary>
        /// Splits a batch into statements at top-level keywords and semicolons, outside quotes,
        /// brackets, comments and parentheses. A SELECT that belongs to an INSERT or a UNION stays
        /// in its statement.
        /// </summary>
        private static List<string> Split(string sql)
        {
            var statements = new List<string>();
            var current = new StringBuilder();
            var depth = 0;
            for (var i = 0; i < sql.Length; i++)
            {
                var c = sql[i];
                if (c == '\'' || c == '[' || c == '"')
                {
                    var end = c == '[' ? ']' : c;
                    var close = i + 1;
                    while (close < sql.Length && (sql[close] != end || end == '\'' && close + 1 < sql.Length && sql[close + 1] == '\'' && ++close > 0))
                    {
                        close++;
                    }

                    close = Math.Min(close, sql.Length - 1);
                    current.Append(sql, i, close - i + 1);
                    i = close;
                    continue;
                }

                if (c == '-' && i + 1 < sql.Length && sql[i + 1] == '-')
                {
                    while (i < sql.Length && sql[i] != '\n') i++;
                    continue;
                }

                if (c == '(') depth++;
                if (c == ')') depth--;
                if (depth == 0 && c == ';')
                {
                    Add(statements, current);
                    continue;
                }

                if (depth == 0 && char.IsLetter(c) && (i == 0 || !char.IsLetterOrDigit(sql[i - 1]) && sql[i - 1] != '_' && sql[i - 1] != '@' && sql[i - 1] != '.'))
                {
                    var word = Regex.Match(sql.Substring(i), @"^[A-Za-z]+").Value.ToUpperInvariant();
                    var text = current.ToString();
                    var joined = word == "SELECT" && (FirstWord(text) == "INSERT" && !Regex.IsMatch(text, @"\bVALUES\b", RegexOptions.IgnoreCase) || Regex.IsMatch(text, @"\b(UNION|ALL|EXCEPT|INTERSECT)\s*$", RegexOptions.IgnoreCase) || FirstWord(text) == "WITH")
                        || word == "END" && Regex.Matches(text, @"\bCASE\b", RegexOptions.IgnoreCase).Count > Regex.Matches(text, @"\bEND\b", RegexOptions.IgnoreCase).Count;
                    if (Keywords.Contains(word) && !joined && text.Trim().Length > 0)
                    {
                        Add(statements, current);
                    }
                }

                current.Append(c);
            }

            Add(statements, current);
            return statements;
        }

        private static void Add(List<string> statements, StringBuilder current)
        {
            if (current.ToString().Trim().Length > 0) statements.Add(current.ToString().Trim());
            current.Clear();
        }
    }
}
