// Stand-in for the Jet OLE DB provider (System.Data.OleDb, Microsoft.Jet.OLEDB.4.0) over SQLite:
// "Data Source=" names a SQLite file (backslashes are folder separators), or with "Extended
// Properties=Excel 8.0" an .xls workbook (JetExcel).
using System.Data.Common;
using System.IO;
using Mono.Data.Sqlite;

namespace System.Data.OleDb
{
    public sealed class OleDbConnection : DbConnection
    {
        string m_ConnectionString = "";
        internal SqliteConnection m_Sqlite;
        internal JetExcel m_Excel;

        public OleDbConnection() { }
        public OleDbConnection(string connectionString) { m_ConnectionString = connectionString ?? ""; }

        public override string ConnectionString { get { return m_ConnectionString; } set { m_ConnectionString = value ?? ""; } }
        public override string Database { get { return ""; } }
        public override string DataSource { get { return GetPart("Data Source"); } }
        /// <summary>
        /// Gives a fixed version even when closed, where the real OleDbConnection throws
        /// InvalidOperationException.
        /// </summary>
        public override string ServerVersion { get { return "04.00.0000"; } }
        public override ConnectionState State { get { return m_Sqlite != null || m_Excel != null ? ConnectionState.Open : ConnectionState.Closed; } }

        string GetPart(string key)
        {
            foreach (string part in m_ConnectionString.Split(';'))
            {
                int n = part.IndexOf('=');
                if (n > 0 && string.Equals(part.Substring(0, n).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return part.Substring(n + 1).Trim();
            }
            return "";
        }

        public override void Open()
        {
            if (State == ConnectionState.Open) throw new InvalidOperationException("The connection is already open.");
            // Only the Jet database engine and its Excel ISAM are here; any other provider or ISAM is missing.
            bool bExcel = GetPart("Extended Properties").StartsWith("Excel", StringComparison.OrdinalIgnoreCase);
            if ((GetPart("Extended Properties").Length > 0 && !bExcel) || GetPart("Provider").IndexOf("Jet", StringComparison.OrdinalIgnoreCase) < 0)
                throw new InvalidOperationException("Could not find installable ISAM: the '" + GetPart("Provider") + "' provider with '" + GetPart("Extended Properties") + "' is not registered on the local machine.");
            string szFile = DataSource.Replace('\\', '/');
            if (!File.Exists(szFile))
                throw new FileNotFoundException("Could not find file '" + DataSource + "'.", DataSource);
            if (bExcel)
            {
                m_Excel = new JetExcel(szFile);
                return;
            }
            SqliteConnection conn = new SqliteConnection("Data Source=" + szFile + ";Default Timeout=30");
            conn.Open();
            m_Sqlite = conn;
        }

        public override void Close()
        {
            JetExcel book = m_Excel;
            m_Excel = null;
            if (book != null) book.Save();
            SqliteConnection conn = m_Sqlite;
            m_Sqlite = null;
            if (conn != null) conn.Dispose();
        }

        // Only an explicit Dispose closes; a finalizer touches nothing.
        protected override void Dispose(bool disposing)
        {
            if (disposing) Close();
            base.Dispose(disposing);
        }

        public override void ChangeDatabase(string databaseName) { throw new NotSupportedException(); }

        /// <summary>
        /// The isolation level is ignored here; the real OleDbConnection passes it on to the
        /// provider.
        /// </summary>
        protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel) { return Sqlite().BeginTransaction(); }

        protected override DbCommand CreateDbCommand() { return new OleDbCommand(null, this); }

        internal SqliteConnection Sqlite()
        {
            if (m_Sqlite == null) throw new InvalidOperationException("The connection's current state is closed.");
            return m_Sqlite;
        }
    }
}
