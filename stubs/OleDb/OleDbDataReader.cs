// Stand-in for the Jet OLE DB provider (System.Data.OleDb) over SQLite: the data reader. Columns
// come back in the .NET types Jet gives its column types (LONG is Int32, SHORT Int16, YESNO
// Boolean ...), and a column named twice in one row (SELECT a,* ...) is returned once. An Excel
// sheet's rows come as a DataTable with their own types.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Globalization;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbDataReader : DbDataReader
    {
        DbDataReader m_Reader;
        SqliteCommand m_Command;
        int m_nRecords = -1;
        OleDbConnection m_CloseConnection;
        List<int> m_Columns;
        Type[] m_Types;

        internal OleDbDataReader(SqliteDataReader reader, SqliteCommand command, OleDbConnection closeConnection)
        {
            m_Reader = reader;
            m_Command = command;
            m_CloseConnection = closeConnection;
            MapColumns();
        }

        internal OleDbDataReader(DataTable table, int nRecords, OleDbConnection closeConnection)
        {
            m_Reader = table.CreateDataReader();
            m_nRecords = nRecords;
            m_CloseConnection = closeConnection;
            MapColumns();
        }

        void MapColumns()
        {
            m_Columns = new List<int>();
            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            // Public ordinals map to SQLite ordinals, and names are compared with case ignored:
            // SQLite columns a, A, b become public ordinals 0 and 1, which read SQLite ordinals 0
            // and 2.
            for (int i = 0; i < m_Reader.VisibleFieldCount; i++)
                if (names.Add(m_Reader.GetName(i))) m_Columns.Add(i);
            m_Types = new Type[m_Columns.Count];
            for (int i = 0; i < m_Types.Length; i++)
                m_Types[i] = m_Command == null ? m_Reader.GetFieldType(m_Columns[i]) : JetSql.JetType(m_Reader.GetDataTypeName(m_Columns[i]));
        }

        public override int FieldCount { get { return m_Columns.Count; } }
        public override int Depth { get { return 0; } }
        public override bool HasRows { get { return m_Reader.HasRows; } }
        public override bool IsClosed { get { return m_Reader == null || m_Reader.IsClosed; } }
        public override int RecordsAffected { get { return m_Command == null || m_Reader == null ? m_nRecords : m_Reader.RecordsAffected; } }
        public override object this[int ordinal] { get { return GetValue(ordinal); } }
        public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }

        public override bool Read() { return m_Reader.Read(); }
        public override bool NextResult()
        {
            bool bNext = m_Reader.NextResult();
            if (bNext) MapColumns();
            return bNext;
        }

        public override void Close()
        {
            if (m_Reader == null) return;
            m_nRecords = RecordsAffected;   // a closed reader still gives its count, as the adapter's Update reads it
            m_Reader.Dispose();
            if (m_Command != null) m_Command.Dispose();
            m_Reader = null;
            if (m_CloseConnection != null) m_CloseConnection.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }

        public override string GetName(int ordinal) { return m_Reader.GetName(m_Columns[ordinal]); }
        public override string GetDataTypeName(int ordinal) { return m_Reader.GetDataTypeName(m_Columns[ordinal]); }
        public override int GetOrdinal(string name)
        {
            for (int i = 0; i < m_Columns.Count; i++)
                if (string.Equals(GetName(i), name, StringComparison.OrdinalIgnoreCase)) return i;
            throw new IndexOutOfRangeException(name);
        }

        public override Type GetFieldType(int ordinal)
        {
            Type type = m_Types[ordinal];
            if (type != null) return type;
            // An expression has no declared type: its values' own type, with integers as Jet's Int32.
            type = m_Reader.GetFieldType(m_Columns[ordinal]);
            return type == typeof(long) ? typeof(int) : type;
        }

        public override bool IsDBNull(int ordinal) { return m_Reader.IsDBNull(m_Columns[ordinal]); }

        public override object GetValue(int ordinal)
        {
            int j = m_Columns[ordinal];
            if (m_Reader.IsDBNull(j)) return DBNull.Value;
            object value;
            try { value = m_Reader.GetValue(j); }
            catch (FormatException) { value = m_Reader.GetString(j); }
            Type type = GetFieldType(ordinal);
            if (value.GetType() == type) return value;
            // When a conversion fails, or an integer column holds a value beyond Int32 (say
            // 3000000000), the raw SQLite value is returned. So in this stub GetValue can give a
            // type other than GetFieldType reports, unlike the real provider, whose values have
            // the reported type.
            try
            {
                if (type == typeof(DateTime) && value is string)
                    return DateTime.Parse((string)value, CultureInfo.InvariantCulture);
                if (type == typeof(int) && value is long && ((long)value < int.MinValue || (long)value > int.MaxValue))
                    return value;
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (Exception) { return value; }
        }

        public override int GetValues(object[] values)
        {
            int n = Math.Min(values.Length, FieldCount);
            for (int i = 0; i < n; i++) values[i] = GetValue(i);
            return n;
        }

        /// <summary>
        /// Each typed getter converts the value from GetValue, so GetInt32 on a Double column
        /// rounds it here instead of throwing InvalidCastException as the real reader does.
        /// </summary>
        public override bool GetBoolean(int ordinal) { return Convert.ToBoolean(GetValue(ordinal)); }
        public override byte GetByte(int ordinal) { return Convert.ToByte(GetValue(ordinal)); }
        public override char GetChar(int ordinal) { return Convert.ToChar(GetValue(ordinal)); }
        public override DateTime GetDateTime(int ordinal) { return Convert.ToDateTime(GetValue(ordinal)); }
        public override decimal GetDecimal(int ordinal) { return Convert.ToDecimal(GetValue(ordinal)); }
        public override double GetDouble(int ordinal) { return Convert.ToDouble(GetValue(ordinal)); }
        public override float GetFloat(int ordinal) { return Convert.ToSingle(GetValue(ordinal)); }
        public override Guid GetGuid(int ordinal) { return (Guid)GetValue(ordinal); }
        public override short GetInt16(int ordinal) { return Convert.ToInt16(GetValue(ordinal)); }
        public override int GetInt32(int ordinal) { return Convert.ToInt32(GetValue(ordinal)); }
        public override long GetInt64(int ordinal) { return Convert.ToInt64(GetValue(ordinal)); }
        public override string GetString(int ordinal) { return Convert.ToString(GetValue(ordinal), CultureInfo.InvariantCulture); }
        public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return m_Reader.GetBytes(m_Columns[ordinal], dataOffset, buffer, bufferOffset, length); }
        public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return m_Reader.GetChars(m_Columns[ordinal], dataOffset, buffer, bufferOffset, length); }
        public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }

        // SQLite's schema with the Jet types, the visible columns only, and no catalog or schema
        // name, so that a command builder names the table alone.
        public override DataTable GetSchemaTable()
        {
            DataTable src = m_Reader.GetSchemaTable();
            DataTable dt = src.Clone();
            foreach (DataColumn col in dt.Columns) col.ReadOnly = false;
            for (int i = 0; i < m_Columns.Count; i++)
            {
                DataRow row = dt.Rows.Add(src.Rows[m_Columns[i]].ItemArray);
                row["ColumnOrdinal"] = i;
                row["DataType"] = GetFieldType(i);
                row["BaseCatalogName"] = DBNull.Value;
                row["BaseSchemaName"] = DBNull.Value;
            }
            return dt;
        }
    }
}
