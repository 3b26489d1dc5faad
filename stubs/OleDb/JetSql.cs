// Stand-in for the Jet OLE DB provider (System.Data.OleDb) over SQLite: what Jet's SQL and column
// types mean, said in SQLite's terms. The statements themselves stay as the callers wrote them.
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace System.Data.OleDb
{
    internal static class JetSql
    {
        const string DateFormat = "yyyy-MM-dd HH:mm:ss";

        // '?' markers become @p0, @p1 ... in order; #date# literals become text dates in the form the
        // parameters store; '&' concatenates; "text" is a string; SELECT TOP n becomes LIMIT n; an
        // AUTOINCREMENT or COUNTER column type becomes SQLite's auto-numbered integer, taking over a
        // PRIMARY KEY clause that names that column alone.
        internal static string Translate(string sql, out int nMarkers)
        {
            StringBuilder sb = new StringBuilder(sql.Length + 16);
            nMarkers = 0;
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                int end;
                switch (c)
                {
                    case '\'':
                    case '[':
                        end = Close(sql, i, c == '[' ? ']' : '\'');
                        sb.Append(sql, i, end - i + 1);
                        i = end;
                        break;
                    case '"':
                        end = Close(sql, i, '"');
                        sb.Append('\'').Append(sql.Substring(i + 1, Math.Max(0, end - i - 1)).Replace("\"\"", "\"").Replace("'", "''")).Append('\'');
                        i = end;
                        break;
                    case '#':
                        end = sql.IndexOf('#', i + 1);
                        DateTime dt;
                        if (end > i && DateTime.TryParse(sql.Substring(i + 1, end - i - 1).Replace('-', '/'), CultureInfo.GetCultureInfo("en-US"), DateTimeStyles.AllowWhiteSpaces, out dt))
                        {
                            sb.Append('\'').Append(FormatDate(dt)).Append('\'');
                            i = end;
                        }
                        else sb.Append(c);
                        break;
                    case '?':
                        sb.Append("@p").Append(nMarkers++);
                        break;
                    case '&':
                        // Jet's & treats a Null operand as an empty string, but SQLite's || gives
                        // NULL when either side is NULL.
                        sb.Append("||");
                        break;
                    default:
                        sb.Append(c);
                        break;
                }
            }
            string s = sb.ToString();
            Match top = Regex.Match(s, @"^\s*SELECT\s+(DISTINCT\s+)?TOP\s+(\d+)\s+", RegexOptions.IgnoreCase);
            if (top.Success)
                s = "SELECT " + top.Groups[1].Value + s.Substring(top.Length).TrimEnd().TrimEnd(';') + " LIMIT " + top.Groups[2].Value;
            if (Regex.IsMatch(s, @"^\s*CREATE\s+TABLE\b", RegexOptions.IgnoreCase))
            {
                Match key = Regex.Match(s, @",\s*PRIMARY\s+KEY\s*\(\s*(\[[^\]]+\]|\w+)\s*\)", RegexOptions.IgnoreCase);
                if (key.Success && Regex.IsMatch(s, @"(?<!\w)" + Regex.Escape(key.Groups[1].Value) + @"\s+(AUTOINCREMENT|COUNTER)\b", RegexOptions.IgnoreCase))
                    s = s.Remove(key.Index, key.Length);
                string szAuto = Regex.IsMatch(s, @"\bPRIMARY\s+KEY\b", RegexOptions.IgnoreCase) ? " INTEGER" : " INTEGER PRIMARY KEY AUTOINCREMENT";
                s = Regex.Replace(s, @"(?<=[\]\w])\s+(?<!KEY\s+)(AUTOINCREMENT|COUNTER)\b", szAuto, RegexOptions.IgnoreCase);
            }
            return s;
        }

        static int Close(string sql, int start, char close)
        {
            for (int i = start + 1; i < sql.Length; i++)
            {
                if (sql[i] != close) continue;
                if (close != ']' && i + 1 < sql.Length && sql[i + 1] == close) { i++; continue; }
                return i;
            }
            return sql.Length - 1;
        }

        static string FormatDate(DateTime dt)
        {
            string s = dt.ToString(DateFormat, CultureInfo.InvariantCulture);
            return dt.Ticks % TimeSpan.TicksPerSecond == 0 ? s : s + dt.ToString(".FFFFFFF", CultureInfo.InvariantCulture);
        }

        // A parameter's value as SQLite stores it: dates as text, Yes/No as 1/0, the other numbers
        // as 64-bit integers or doubles.
        internal static object ToSqlite(object value)
        {
            if (value == null || value is DBNull) return DBNull.Value;
            if (value is DateTime) return FormatDate((DateTime)value);
            if (value is bool) return (bool)value ? 1L : 0L;
            if (value is Enum || value is byte || value is sbyte || value is short || value is ushort || value is int || value is uint || value is long)
                return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            if (value is ulong) return unchecked((long)(ulong)value);
            // Decimals go as doubles, so digits beyond a double's precision are rounded; Jet's
            // Currency and Decimal columns keep them exact.
            if (value is float || value is decimal) return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            if (value is char) return value.ToString();
            return value;
        }

        // The .NET type Jet gives a column of the declared type; null for an expression.
        internal static Type JetType(string declType)
        {
            string t = (declType ?? "").Trim().ToUpperInvariant();
            int n = t.IndexOf('(');
            if (n >= 0) t = t.Substring(0, n).Trim();
            switch (t)
            {
                case "": return null;
                case "BYTE": case "TINYINT": case "UNSIGNEDTINYINT": return typeof(byte);
                case "SHORT": case "SMALLINT": case "INTEGER2": return typeof(short);
                case "LONG": case "INT": case "INTEGER": case "INTEGER4": case "COUNTER": case "AUTOINCREMENT": return typeof(int);
                case "ULONG": case "BIGINT": case "INTEGER8": return typeof(long);
                case "SINGLE": case "REAL": case "FLOAT4": case "IEEESINGLE": return typeof(float);
                case "DOUBLE": case "FLOAT": case "FLOAT8": case "NUMBER": case "IEEEDOUBLE": return typeof(double);
                case "CURRENCY": case "MONEY": case "DECIMAL": case "NUMERIC": return typeof(decimal);
                case "DATETIME": case "DATE": case "TIME": case "TIMESTAMP": return typeof(DateTime);
                case "YESNO": case "BIT": case "BOOLEAN": case "LOGICAL": case "LOGICAL1": return typeof(bool);
                case "GUID": case "UNIQUEIDENTIFIER": return typeof(Guid);
                case "BINARY": case "VARBINARY": case "LONGBINARY": case "OLEOBJECT": case "IMAGE": case "GENERAL": case "BLOB": return typeof(byte[]);
                default: return typeof(string);
            }
        }
    }
}
