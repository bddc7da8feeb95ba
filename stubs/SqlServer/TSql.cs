// Stand-in for SQL Server: rewrites the T-SQL that DatabaseCore, its schema and EF6's SQL Server
// provider send into SQLite's dialect.
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn;

static class TSql
{
    const RegexOptions I = RegexOptions.IgnoreCase;
    static readonly Regex Literal = new(@"'(?:[^']|'')*'|--[^\n]*");
    static readonly Regex LiteralAt = new(@"\G(?:'(?:[^']|'')*'|--[^\n]*)");
    static readonly Regex StatementAt = new(@"\G(?:SELECT|INSERT|UPDATE|DELETE)\b", I);
    static readonly Regex Top = new(@"\bTOP\s*(?:\(\s*(\d+)\s*\)|(\d+)\b)", I);
    static readonly Regex CreateTable = new(@"^\s*(?:--[^\n]*\s*)*CREATE\s+TABLE\s+\[?(\w+)\]?", I);
    static readonly Regex ColumnLine = new(@"^\s*\[?(?!CREATE\b|PRIMARY\b|CONSTRAINT\b)(\w+)\]?\s+(\w+(?:\s*\([\w\s,]*\))?)", RegexOptions.Multiline | I);

    /// <summary>
    /// Splits a batch into SQLite statements. A CREATE TABLE also records its columns' declared
    /// types in declared, as "table.column".
    /// </summary>
    public static List<string> Translate(string sql, Dictionary<string, string> declared)
    {
        sql = Regex.Replace(sql, @"serverproperty\s*\(\s*N?'EngineEdition'\s*\)", "3", I);
        sql = Regex.Replace(sql, @"(=|<>|!=)\s*N?'(true|false)'", m => m.Groups[1].Value + (m.Groups[2].Value.Equals("true", StringComparison.OrdinalIgnoreCase) ? " 1" : " 0"), I);
        var statements = new List<string>();
        foreach (var part in Split(OutsideLiterals(sql)))
        {
            var statement = part;
            var table = CreateTable.Match(statement);
            if (table.Success)
            {
                foreach (Match column in ColumnLine.Matches(statement))
                    declared[$"{table.Groups[1].Value}.{column.Groups[1].Value}"] = column.Groups[2].Value;
                statement = Regex.Replace(statement, @"\b(?:big)?int\s+IDENTITY\s*\(\s*1\s*,\s*1\s*\)(.*?)PRIMARY\s+KEY", "INTEGER$1PRIMARY KEY AUTOINCREMENT", I);
                statement = Regex.Replace(statement, @"\b(n?(?:var)?char|n?text)\b\s*(?:\(\s*max\s*\)|(\(\s*\d+\s*\)))?", "$1$2 COLLATE NOCASE", I);
            }
            for (Match top; (top = Top.Match(statement)).Success;)
            {
                var end = ScopeEnd(statement, top.Index + top.Length);
                statement = statement[..top.Index] + statement[(top.Index + top.Length)..end]
                    + $" LIMIT {top.Groups[1].Value}{top.Groups[2].Value} " + statement[end..];
            }
            if (Literal.Replace(statement, m => m.Value[0] == '-' ? "" : m.Value).Trim().Length > 0)
                statements.Add(statement);
        }
        return statements;
    }

    /// <summary>Rewrites the code between string literals and comments.</summary>
    static string OutsideLiterals(string sql)
    {
        var result = new StringBuilder();
        var at = 0;
        foreach (Match m in Literal.Matches(sql))
        {
            var code = Rewrite(sql[at..m.Index]);
            if (m.Value[0] == '\'') code = Regex.Replace(code, @"(?<![\w@#$])N$", "", I);
            result.Append(code).Append(m.Value);
            at = m.Index + m.Length;
        }
        return result.Append(Rewrite(sql[at..])).ToString();
    }

    static string Rewrite(string code)
    {
        code = Regex.Replace(code, @"\[dbo\]\.|\bdbo\.", "", I);
        code = Regex.Replace(code, @"\bINSERT\s+(?!INTO\b)", "INSERT INTO ", I);
        code = Regex.Replace(code, @"\bDELETE\s+(?!FROM\b)", "DELETE FROM ", I);
        // Lock hints go: a transaction here begins IMMEDIATE, which already takes SQLite's one write lock.
        code = Regex.Replace(code, @"\bWITH\s*\(\s*UPDLOCK\s*,\s*HOLDLOCK\s*\)", "", I);
        code = Regex.Replace(code, @"\bscope_identity\s*\(\s*\)", "last_insert_rowid()", I);
        code = Regex.Replace(code, @"@@ROWCOUNT\b", "changes()", I);
        return Regex.Replace(code, @"\bSysDateTime\s*\(\s*\)", "strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime')", I);
    }

    /// <summary>
    /// Statements end at a ";", or where a SELECT, INSERT, UPDATE or DELETE follows a ")" at the
    /// top level, as in EF6's INSERT ... VALUES (...) SELECT ....
    /// </summary>
    static IEnumerable<string> Split(string sql)
    {
        int start = 0, depth = 0;
        var previous = ' ';
        for (var i = 0; i < sql.Length; i++)
        {
            var literal = LiteralAt.Match(sql, i);
            if (literal.Success)
            {
                i += literal.Length - 1;
                previous = '\'';
                continue;
            }
            var c = sql[i];
            if (c == '(') depth++;
            else if (c == ')') depth--;
            else if (c == ';' && depth == 0)
            {
                yield return sql[start..i];
                start = i + 1;
            }
            else if (depth == 0 && previous == ')' && StatementAt.IsMatch(sql, i))
            {
                yield return sql[start..i];
                start = i;
            }
            if (!char.IsWhiteSpace(c)) previous = c;
        }
        yield return sql[start..];
    }

    /// <summary>Where the SELECT that holds position from ends: its unmatched ")", or the end.</summary>
    static int ScopeEnd(string sql, int from)
    {
        for (int i = from, depth = 0; i < sql.Length; i++)
        {
            var literal = LiteralAt.Match(sql, i);
            if (literal.Success) i += literal.Length - 1;
            else if (sql[i] == '(') depth++;
            else if (sql[i] == ')' && depth-- == 0) return i;
        }
        return sql.Length;
    }
}
