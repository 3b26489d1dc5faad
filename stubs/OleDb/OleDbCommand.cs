// Stand-in for the Jet OLE DB provider (System.Data.OleDb) over SQLite: the command and its
// positional '?' parameters, which bind in the order they were added, as OleDb's do.
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public enum OleDbType
    {
        SmallInt = 2, Integer = 3, Single = 4, Double = 5, Date = 7, Boolean = 11,
        UnsignedTinyInt = 17, UnsignedInt = 19, Char = 129, VarChar = 200
    }

    public sealed class OleDbCommand : DbCommand, ICloneable
    {
        string m_CommandText;
        OleDbConnection m_Connection;
        OleDbParameterCollection m_Parameters = new OleDbParameterCollection();

        public OleDbCommand() { }
        public OleDbCommand(string cmdText) { m_CommandText = cmdText; }
        public OleDbCommand(string cmdText, OleDbConnection connection) { m_CommandText = cmdText; m_Connection = connection; }

        public override string CommandText { get { return m_CommandText ?? ""; } set { m_CommandText = value; } }
        public override int CommandTimeout { get; set; } = 30;
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; } = UpdateRowSource.Both;
        public new OleDbConnection Connection { get { return m_Connection; } set { m_Connection = value; } }
        protected override DbConnection DbConnection { get { return m_Connection; } set { m_Connection = (OleDbConnection)value; } }
        protected override DbTransaction DbTransaction { get; set; }
        public new OleDbParameterCollection Parameters { get { return m_Parameters; } }
        protected override DbParameterCollection DbParameterCollection { get { return m_Parameters; } }

        public object Clone()
        {
            OleDbCommand cmd = new OleDbCommand(m_CommandText, m_Connection);
            // Only the text, the connection and copies of the parameters carry over; the real
            // OleDbCommand's Clone also copies CommandType, CommandTimeout, UpdatedRowSource and
            // the transaction.
            foreach (OleDbParameter p in m_Parameters) cmd.Parameters.Add((OleDbParameter)p.Clone());
            return cmd;
        }

        /// <summary>
        /// Does nothing here; the real OleDbCommand asks the provider to stop the running command.
        /// </summary>
        public override void Cancel() { }
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() { return new OleDbParameter(); }

        // The Jet statement is translated to SQLite; each '?' becomes a named marker bound to the
        // parameter at the same position.
        SqliteCommand Build()
        {
            if (m_Connection == null) throw new InvalidOperationException("Connection property has not been initialized.");
            SqliteCommand cmd = m_Connection.Sqlite().CreateCommand();
            int nMarkers;
            cmd.CommandText = JetSql.Translate(CommandText, out nMarkers);
            if (nMarkers > m_Parameters.Count) throw new InvalidOperationException("No value given for one or more required parameters.");
            for (int i = 0; i < nMarkers; i++)
                cmd.Parameters.Add(new SqliteParameter("@p" + i, JetSql.ToSqlite(m_Parameters[i].Value)));
            return cmd;
        }

        // An Excel workbook takes the statement as Jet wrote it (JetExcel); a database gets it in SQLite's terms.
        JetExcel Excel()
        {
            if (m_Connection == null) throw new InvalidOperationException("Connection property has not been initialized.");
            return m_Connection.m_Excel;
        }

        public new OleDbDataReader ExecuteReader() { return ExecuteReader(CommandBehavior.Default); }
        public new OleDbDataReader ExecuteReader(CommandBehavior behavior)
        {
            OleDbConnection closeConnection = (behavior & CommandBehavior.CloseConnection) != 0 ? m_Connection : null;
            int nRecords;
            if (Excel() != null)
                return new OleDbDataReader(Excel().Execute(CommandText, m_Parameters, out nRecords) ?? new DataTable(), nRecords, closeConnection);
            SqliteCommand cmd = Build();
            return new OleDbDataReader(cmd.ExecuteReader(behavior & ~CommandBehavior.CloseConnection), cmd, closeConnection);
        }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return ExecuteReader(behavior); }

        public override int ExecuteNonQuery()
        {
            int nRecords;
            if (Excel() != null)
            {
                Excel().Execute(CommandText, m_Parameters, out nRecords);
                return nRecords;
            }
            using (SqliteCommand cmd = Build()) return cmd.ExecuteNonQuery();
        }

        public override object ExecuteScalar()
        {
            using (OleDbDataReader rd = ExecuteReader())
                return rd.Read() && rd.FieldCount > 0 ? rd.GetValue(0) : null;
        }
    }

    public sealed class OleDbParameter : DbParameter, ICloneable
    {
        string m_Name = "";
        string m_SourceColumn = "";
        object m_Value;
        DbType m_DbType = DbType.String;

        public OleDbParameter() { }
        public OleDbParameter(string name, object value) { ParameterName = name; m_Value = value; }
        public OleDbParameter(string name, OleDbType dataType) { ParameterName = name; OleDbType = dataType; }
        public OleDbParameter(string name, OleDbType dataType, int size) : this(name, dataType) { Size = size; }
        public OleDbParameter(string name, OleDbType dataType, int size, string srcColumn) : this(name, dataType, size) { SourceColumn = srcColumn; }

        /// <summary>
        /// OleDbType and DbType are set apart here; in the real OleDbParameter, setting one changes
        /// the other.
        /// </summary>
        public OleDbType OleDbType { get; set; } = OleDbType.VarChar;
        public override DbType DbType { get { return m_DbType; } set { m_DbType = value; } }
        public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;
        public override bool IsNullable { get; set; }
        public override string ParameterName { get { return m_Name; } set { m_Name = value ?? ""; } }
        public override int Size { get; set; }
        public override string SourceColumn { get { return m_SourceColumn; } set { m_SourceColumn = value ?? ""; } }
        public override bool SourceColumnNullMapping { get; set; }
        public override DataRowVersion SourceVersion { get; set; } = DataRowVersion.Current;
        public override object Value { get { return m_Value; } set { m_Value = value; } }
        public override void ResetDbType() { m_DbType = DbType.String; }

        public object Clone()
        {
            return MemberwiseClone();
        }
    }

    public sealed class OleDbParameterCollection : DbParameterCollection
    {
        readonly List<OleDbParameter> m_List = new List<OleDbParameter>();
        readonly object m_Sync = new object();

        public new OleDbParameter this[int index] { get { return m_List[index]; } set { m_List[index] = value; } }
        public OleDbParameter Add(OleDbParameter value) { m_List.Add(value); return value; }
        public OleDbParameter AddWithValue(string parameterName, object value) { return Add(new OleDbParameter(parameterName, value)); }

        public override int Count { get { return m_List.Count; } }
        public override object SyncRoot { get { return m_Sync; } }
        public override bool IsFixedSize { get { return false; } }
        public override bool IsReadOnly { get { return false; } }
        public override bool IsSynchronized { get { return false; } }
        public override int Add(object value) { m_List.Add((OleDbParameter)value); return m_List.Count - 1; }
        public override void AddRange(Array values) { foreach (object o in values) Add(o); }
        public override void Clear() { m_List.Clear(); }
        public override bool Contains(object value) { return m_List.Contains(value as OleDbParameter); }
        public override bool Contains(string value) { return IndexOf(value) >= 0; }
        public override void CopyTo(Array array, int index) { ((ICollection)m_List).CopyTo(array, index); }
        public override IEnumerator GetEnumerator() { return m_List.GetEnumerator(); }
        public override int IndexOf(object value) { return m_List.IndexOf(value as OleDbParameter); }
        public override int IndexOf(string parameterName) { return m_List.FindIndex(p => string.Equals(p.ParameterName, parameterName, StringComparison.OrdinalIgnoreCase)); }
        public override void Insert(int index, object value) { m_List.Insert(index, (OleDbParameter)value); }
        public override void Remove(object value) { m_List.Remove(value as OleDbParameter); }
        public override void RemoveAt(int index) { m_List.RemoveAt(index); }
        public override void RemoveAt(string parameterName) { RemoveAt(IndexOf(parameterName)); }
        protected override DbParameter GetParameter(int index) { return m_List[index]; }
        protected override DbParameter GetParameter(string parameterName) { int i = IndexOf(parameterName); return i < 0 ? null : m_List[i]; }
        protected override void SetParameter(int index, DbParameter value) { m_List[index] = (OleDbParameter)value; }
        protected override void SetParameter(string parameterName, DbParameter value) { m_List[IndexOf(parameterName)] = (OleDbParameter)value; }
    }
}
