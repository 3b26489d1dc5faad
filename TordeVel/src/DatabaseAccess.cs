/*
 * Stores recorded measurement rows and other fixed table sets in a storage kind chosen by an
 * integer type: an .mdb-style file, an attached SQL Server file, a workbook, XML or CSV.
 * Constructors resolve the target folder, keep or delete an existing file, build the DataSet that
 * describes the tables, then create the empty database and its tables. Writing runs in a fixed
 * order: an Open method connects and prepares an empty table with an insert command, the write
 * methods add rows, and CloseForWriting or Update sends them. The session objects live in shared
 * instance fields that CloseDB resets.
 */
using System;
using System.IO;
using System.Reflection;
using System.Data;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.SqlClient;
using System.Collections;
using System.Xml;
using System.Threading;

using TordeVel.Schemas;

namespace TordeVel
{
    /// <summary>MSI Datenbankzugriff als Basisklasse </summary>
    public class DatabaseAccess
    {
        /// <summary>
        /// Target folder, file name and base directory. When the caller gives no Path, the
        /// constructors replace it with the copy resolved by GetFilePath, and every file name below
        /// is built from its Path and FileName.
        /// </summary>
        DBFILE m_DbFile = new DBFILE();
        /// <summary>
        /// Full name of the ACCESSAPPEND file, Path + "\" + FileName + m_AccessExt: Path "D:\Data"
        /// and FileName "Arch1" give "D:\Data\Arch1.mdb". GetConnection and CreateDatabase use it;
        /// the polygon-import and default constructors leave it unset.
        /// </summary>
        string m_szAccessFile;
        string m_CultureString = "de";
        /// <summary>
        /// Extension of the ACCESSAPPEND file. Only the programmer constructor can replace it, and
        /// DeleteFile appends this value too, so a changed extension also changes which file is
        /// deleted.
        /// </summary>
        string m_AccessExt = ".mdb";

        /// <summary>
        /// The next six fields form one open session: connection, adapter, working DataSet, its
        /// table, the last row built and the command taken from a builder. Each Open or
        /// GetDataTable call overwrites them and CloseDB nulls them, so an instance supports one
        /// session at a time.
        /// </summary>
        IDbConnection m_conn;
        IDbDataAdapter m_da;
        DataSet m_ds1;
        DataTable m_DT;
        DataRow m_dr;
        IDbCommand m_CB;

        /// <summary>
        /// Describes the tables to create. For CSV and XML export it is also the in-memory table
        /// that OpenForExportWriting and GetDataTableForExportWriting hand out.
        /// </summary>
        DataSet m_XsdDS;
        /// <summary>
        /// Storage kind, one of the Database constants, that the helpers switch on. A value that no
        /// branch handles makes GetConnection return null and CreateDatabase return false.
        /// </summary>
        int m_connType;
        MSIResources m_res;
        /// <summary>
        /// Server name, security, timeout and user-instance fragments read by
        /// GetSqlConnectionString. Only the first constructor replaces this instance; the others
        /// keep it, so their SQL connections use the local defaults wherever its fields are empty.
        /// </summary>
        CONFIGSERVER m_ConfigServer = new CONFIGSERVER();
        /// <summary>
        /// Lock shared by CloseDB, OpenForHisWriting, both WriteHisValues overloads and
        /// UpdateDataAdapter, so a history write cannot interleave with a close or a flush on the
        /// shared session fields.
        /// </summary>
        object thislock = new object();
        /// <summary>
        /// Konstruktor für 'Archiv schreiben'
        /// </summary>
        /// <param name="DbFile">Sub-Verzeichnis und Dateiname für Datenbank</param>
        /// <param name="szSchema">Zeiger auf Schema</param>
        /// <param name="bDelete">Flag zum löschen einer bestehenden Datenbank</param>
        /// <param name="connType">Dateityp der Datenbank</param>
        /// <param name="anzPids">Anzahl der Objekte in einem Datensatz</param>
        /// <param name="mode">Default oder Programmer Mode</param>
        /// <param name="nExport">Datensatzformat</param>
        /// <param name="szCulture">Sprachelement</param>
        /// <param name="cnfServer">Server Backup-Dienst</param>
        public DatabaseAccess(DBFILE DbFile, string szSchema, bool bDelete, int connType,
                              short anzPids, short mode, short nExport, string szCulture, CONFIGSERVER cnfServer)
        {
            // Archive constructor. It resolves the folder and creates it if missing. For the
            // chosen type it then either reuses an existing file (loads the DataSet description
            // and stops) or deletes that file when bDelete is set. Finally it builds the DataSet,
            // creates the empty database and creates its tables. A null DataSet or a failed
            // creation step ends the constructor quietly, keeping the fields set so far.
            m_ConfigServer = cnfServer;
            m_CultureString = szCulture;
            m_res = new MSIResources(szCulture);
            m_DbFile = DbFile;
            // An empty or blank Path means the location is derived from BaseDir (or the running
            // assembly) plus SubDir, as GetFilePath does.
            if ((DbFile.Path == null) || (DbFile.Path.Trim() == ""))
            {
                m_DbFile = GetFilePath(DbFile);
            }
            m_szAccessFile = m_DbFile.Path + "\\" + m_DbFile.FileName + m_AccessExt;
            m_connType = connType;

            // CreateDirectory is followed by a second existence check. A folder that still does
            // not exist raises an exception with the localized PATH_NOTCREATED text appended to
            // the path.
            if (!Directory.Exists(m_DbFile.Path))
            {
                Directory.CreateDirectory(m_DbFile.Path);
                if (!Directory.Exists(m_DbFile.Path))
                {
                    //Fehlermeldung: Das Pfad "+m_DbFile.Path+" wurde nicht angelegt!
                    throw new Exception(m_DbFile.Path + m_res.GetString("PATH_NOTCREATED"));
                }
            }
            // Each storage kind checks its own file. Found with bDelete false is append mode: only
            // the table description is loaded and the existing data stays. Found with bDelete
            // true: the file is removed and a new one is created below. Not found: creation runs
            // as well.
            if (connType == Database.ACCESSAPPEND)
            {
                if (File.Exists(m_szAccessFile))
                {
                    if (!bDelete)
                    {
                        m_XsdDS = GetRequiredDataSet(szSchema, anzPids, mode, nExport);
                        return;
                    }
                    else
                    {
                        File.Delete(m_szAccessFile);
                    }
                }
            }
            else if (connType == Database.SQL2005APPEND)
            {
                string szMdf = m_DbFile.Path + "\\" + m_DbFile.FileName + ".mdf";
                if (File.Exists(szMdf))
                {
                    if (!bDelete)
                    {
                        m_XsdDS = GetRequiredDataSet(szSchema, anzPids, mode, nExport);
                        return;
                    }
                    else
                    {
                        // The .mdf belongs to a server database, so it is dropped through the
                        // server first; DeleteSql2005DB then removes the .mdf and _log.ldf files.
                        DeleteSql2005DB(m_DbFile.Path, m_DbFile.FileName);
                    }
                }
            }
            else  if (connType == Database.XMLAPPEND)
            {
                string szMdf = m_DbFile.Path + "\\" + m_DbFile.FileName + ".xml";
                if (File.Exists(szMdf))
                {
                    if (!bDelete)
                    {
                        m_XsdDS = GetRequiredDataSet(szSchema, anzPids, mode, nExport);
                        return;
                    }
                    else
                    {
                        File.Delete(szMdf);
                    }
                }
            }
            else if (connType == Database.CSVAPPEND)
            {
                string szMdf = m_DbFile.Path + "\\" + m_DbFile.FileName + ".csv";
                if (File.Exists(szMdf))
                {
                    if (!bDelete)
                    {
                        if (mode == (short)ProgrammerModes.MODE_EXPORT)
                        {
                            m_XsdDS = MakeExportDataSet(nExport, anzPids);
                        }
                        m_XsdDS = GetRequiredDataSet(szSchema, anzPids, mode, nExport);
                        return;
                    }
                    else
                    {
                        File.Delete(szMdf);
                    }
                }
            }
            else if (connType == Database.EXCELAPPEND)
            {
                string szMdf = m_DbFile.Path + "\\" + m_DbFile.FileName + ".xls";
                if (File.Exists(szMdf))
                {
                    if (!bDelete)
                    {
                        m_XsdDS = GetRequiredDataSet(szSchema, anzPids, mode, nExport);
                        return;
                    }
                    else
                    {
                        File.Delete(szMdf);
                    }
                }
            }
            else if (connType == Database.ORACLE)
            {
                string szMdf = m_DbFile.Path + "\\" + m_DbFile.FileName + ".xls";
                if (File.Exists(szMdf))
                {
                    if (!bDelete)
                    {
                        m_XsdDS = GetRequiredDataSet(szSchema, anzPids, mode, nExport);
                        return;
                    }
                    else
                    {
                        File.Delete(szMdf);
                    }
                }
            }

            m_connType = connType;
            //XSD String auslesen
            if (m_XsdDS == null)
            {
                // Reached when a new file is to be created. Which DataSet is built depends on
                // anzPids, mode and nExport, as selected in GetRequiredDataSet.
                m_XsdDS = GetRequiredDataSet(szSchema, anzPids, mode, nExport);
            }
            if (m_XsdDS == null) return;

            // Order matters here. The empty database file or server database must exist before
            // CreateTablesInDB can connect to it and issue CREATE TABLE.
            if (!CreateDatabase(connType)) return;
            if (!CreateTablesInDB(connType, m_XsdDS)) return;

        }

        /// <summary>
        /// Konstruktor für MSI-Export 
        /// </summary>
        /// <param name="DbFile">Sub-Verzeichnis und Dateiname für Datenbank</param>
        /// <param name="XsdDS">Zeiger auf DataSet</param>
        /// <param name="bDelete">Flag zum löschen einer bestehenden Datenbank</param>
        /// <param name="connType">Dateityp der Datenbank</param>
        /// <param name="mode">Default oder Programmer Mode</param>
        /// <param name="szCulture">Sprachelement</param>
        public DatabaseAccess(DBFILE DbFile, DataSet XsdDS, bool bDelete, int connType, short mode, string szCulture)
        {
            // Export constructor. It uses the same keep-or-delete logic as the archive
            // constructor, but the caller supplies the DataSet, and in append mode nothing is
            // loaded.
            m_CultureString = szCulture;
            m_res = new MSIResources(szCulture);
            m_DbFile = DbFile;
            if ((DbFile.Path == null) || (DbFile.Path.Trim() == ""))
            {
                m_DbFile = GetFilePath(DbFile);
            }
            m_szAccessFile = m_DbFile.Path + "\\" + m_DbFile.FileName + m_AccessExt;
            m_connType = connType;
            // The passed DataSet is stored before the existence checks. Even the early return for
            // an existing file therefore leaves it available to the write methods.
            m_XsdDS = XsdDS;

            if (!Directory.Exists(m_DbFile.Path))
            {
                Directory.CreateDirectory(m_DbFile.Path);
                if (!Directory.Exists(m_DbFile.Path))
                {
                    //Fehlermeldung: Das Pfad "+m_DbFile.Path+" wurde nicht angelegt!
                    throw new Exception(m_DbFile.Path + m_res.GetString("PATH_NOTCREATED"));
                }
            }
            if (connType == Database.ACCESSAPPEND)
            {
                if (File.Exists(m_szAccessFile))
                {
                    if (!bDelete)
                    {
                        return;
                    }
                    else
                    {
                        File.Delete(m_szAccessFile);
                    }
                }
            }
            else if (connType == Database.SQL2005APPEND)
            {
                string szMdf = m_DbFile.Path + "\\" + m_DbFile.FileName + ".mdf";
                if (File.Exists(szMdf))
                {
                    if (!bDelete)
                    {
                        return;
                    }
                    else
                    {
                        DeleteSql2005DB(m_DbFile.Path, m_DbFile.FileName);
                    }
                }
            }
            else if (connType == Database.XMLAPPEND)
            {
                string szMdf = m_DbFile.Path + "\\" + m_DbFile.FileName + ".xml";
                if (File.Exists(szMdf))
                {
                    if (!bDelete)
                    {
                        return;
                    }
                    else
                    {
                        File.Delete(szMdf);
                    }
                }
            }
            else if (connType == Database.CSVAPPEND)
            {
                string szMdf = m_DbFile.Path + "\\" + m_DbFile.FileName + ".csv";
                if (File.Exists(szMdf))
                {
                    if (!bDelete)
                    {
                        return;
                    }
                    else
                    {
                        File.Delete(szMdf);
                    }
                }
            }
            else if (connType == Database.EXCELAPPEND)
            {
                string szMdf = m_DbFile.Path + "\\" + m_DbFile.FileName + ".xls";
                if (File.Exists(szMdf))
                {
                    if (!bDelete)
                    {
                        return;
                    }
                    else
                    {
                        File.Delete(szMdf);
                    }
                }
            }
            else if (connType == Database.ORACLE)
            {
                string szMdf = m_DbFile.Path + "\\" + m_DbFile.FileName + ".xls";
                if (File.Exists(szMdf))
                {
                    if (!bDelete)
                    {
                        return;
                    }
                    else
                    {
                        File.Delete(szMdf);
                    }
                }
            }

            m_connType = connType;
            //XSD String auslesen
            m_XsdDS = XsdDS;
            if (m_XsdDS == null) return;

            // With no existing file, or after deleting it, the target is built from the given
            // DataSet's tables in the same two steps as the archive constructor.
            if (!CreateDatabase(connType)) return;
            if (!CreateTablesInDB(connType, m_XsdDS)) return;

        }


        /// <summary>
        /// Konstruktor Custom Server 
        /// </summary>
        public DatabaseAccess(DBFILE DbFile, int connType, string szCulture)
        {
            //Resource-Objekt instanziieren
            m_CultureString = szCulture;
            // Custom-server constructor. It resolves the paths and ensures the folder exists, but
            // builds no DataSet and creates no database, so m_XsdDS stays null and the instance
            // works with an existing target through GetDataTable and similar calls.
            m_res = new MSIResources(szCulture);
            m_DbFile = DbFile;
            if ((DbFile.Path == null) || (DbFile.Path.Trim() == ""))
            {
                m_DbFile = GetFilePath(DbFile);
            }
            m_szAccessFile = m_DbFile.Path + "\\" + m_DbFile.FileName + m_AccessExt;
            m_connType = connType;
            // Unlike the archive constructors, no existence check follows CreateDirectory here, so
            // a failure surfaces only as an exception from CreateDirectory itself.
            if (!Directory.Exists(m_DbFile.Path))
            {
                Directory.CreateDirectory(m_DbFile.Path);
            }
            // The checks below can only end the constructor early; no branch deletes or creates
            // anything.
            if (connType == Database.ACCESSAPPEND)
            {
                if (File.Exists(m_szAccessFile))
                {
                    return;
                }
            }
            else if (connType == Database.SQL2005APPEND)
            {
                string szMdf = m_DbFile.Path + "\\" + m_DbFile.FileName + ".mdf";
                File.Exists(szMdf);
            }

        }



        /// <summary>
        /// Konstruktor Programmer, Programme 
        /// </summary>
        public DatabaseAccess(DBFILE DbFile, bool bDelete, int connType, short ProgrammerMode, string szCulture, string szAccessExt)
        {
            //Resource-Objekt instanziieren
            m_CultureString = szCulture;
            // Programmer constructor. ProgrammerMode selects the table set: 0x01 and 0x02 choose
            // between two programmer sets, 0x03 and any other value choose between two program
            // sets. Adding the 0x10 bit, as in 0x11 or 0x12, asks for missing tables to be added
            // to an existing file.
            m_res = new MSIResources(szCulture);
            // A non-empty szAccessExt replaces ".mdb" before m_szAccessFile is built, so the
            // programmer database can use its own extension.
            if (!String.IsNullOrEmpty(szAccessExt))
            {
                m_AccessExt = szAccessExt;
            }

            m_DbFile = DbFile;
            if ((DbFile.Path == null) || (DbFile.Path.Trim() == ""))
            {
                m_DbFile = GetFilePath(DbFile);
            }
            m_szAccessFile = m_DbFile.Path + "\\" + m_DbFile.FileName + m_AccessExt;
            m_connType = connType;

            if (!Directory.Exists(m_DbFile.Path))
            {
                Directory.CreateDirectory(m_DbFile.Path);
            }
            if (connType == Database.ACCESSAPPEND)
            {
                if (File.Exists(m_szAccessFile))
                {
                    if (!bDelete)
                    {
                        // Existing file kept: the bit test (ProgrammerMode & 0x01) == 1 matches
                        // 0x01, 0x03, 0x11 and so on. It is tried before the 0x02 test, so 0x03
                        // also loads the first programmer set here.
                        if ((ProgrammerMode & 0x01) == 1)
                        {
                            m_XsdDS = MakeDataSetProgrammer();
                            if (m_XsdDS == null) return;
                            m_connType = connType;
                            // Only the exact value 0x11 adds missing tables.
                            // CreateTablesInDBWithCheck probes each table and creates only those
                            // that fail to open, leaving existing data intact; with 0x01 the
                            // existing file is used as it is.
                            if (ProgrammerMode == 0x11)
                                if (!CreateTablesInDBWithCheck(connType, m_XsdDS)) return;
                        }
                        else if ((ProgrammerMode & 0x02) == 2)
                        {
                            m_XsdDS = MakeDataSetEurothermProgrammer();
                            if (m_XsdDS == null) return;
                            m_connType = connType;
                            if (ProgrammerMode == 0x12)
                                CreateTablesInDBWithCheck(connType, m_XsdDS);
                        }
                        // Every case with an existing file and bDelete false returns here,
                        // whatever the bits, so nothing below runs for it.
                        return;
                    }
                    else
                    {
                        File.Delete(m_szAccessFile);
                    }
                }
            }
            else if (connType == Database.SQL2005APPEND)
            {
                string szMdf = m_DbFile.Path + "\\" + m_DbFile.FileName + ".mdf";
                if (File.Exists(szMdf))
                {
                    if (!bDelete)
                    {
                        return;
                    }
                    else
                    {
                        DeleteSql2005DB(m_DbFile.Path, m_DbFile.FileName);
                    }
                }
            }

            // New file: the whole value is compared here, not single bits. For example 0x11 with
            // no existing file matches none of 0x01, 0x02 and 0x03 and takes the last branch,
            // MakeDataSetProgramme.
            if (ProgrammerMode == 0x01)
            {
                m_XsdDS = MakeDataSetProgrammer();
            }
            else if (ProgrammerMode == 0x02)
            {
                m_XsdDS = MakeDataSetEurothermProgrammer();
            }
            else if (ProgrammerMode == 0x03)
            {
                m_XsdDS = MakeDataSetEurothermProgramme();
            }
            else
            {
                m_XsdDS = MakeDataSetProgramme();
            }
            if (m_XsdDS == null) return;

            m_connType = connType;
            if (!CreateDatabase(connType)) return;
            if (!CreateTablesInDB(connType, m_XsdDS)) return;

        }

        /// <summary>
        /// Konstruktor für MSI-Export 
        /// </summary>
        /// <param name="DbFile">Sub-Verzeichnis und Dateiname für Datenbank</param>
        /// <param name="szCulture">Sprachelement</param>
        public DatabaseAccess(DBFILE DbFile, string szCulture)
        {
            // Polygon-import constructor. It resolves the paths and fixes the type to EXCELAPPEND
            // with the polygon DataSet, but neither creates the folder nor sets m_szAccessFile,
            // and creates nothing on disk.
            m_CultureString = szCulture;
            m_res = new MSIResources(szCulture);
            m_DbFile = DbFile;
            if ((DbFile.Path == null) || (DbFile.Path.Trim() == ""))
            {
                m_DbFile = GetFilePath(DbFile);
            }
            // GetConnection builds the workbook connection from m_DbFile.Path and FileName, so
            // this type is all the instance needs to read an existing .xls file.
            m_connType = Database.EXCELAPPEND;

            //XSD String auslesen
            m_XsdDS = MakeDataSetPolygonImport();
        }

        /// <summary>
        /// Konstruktor für 'Alarmpool schreiben'
        /// </summary>
        public DatabaseAccess()
        {

        }


        /// <summary>
        /// Datenbankdatei löschen
        /// </summary>
        public bool DeleteFile(DBFILE DbFile, int connType)
        {
            // Returns false without touching disk when Path is empty, the folder is missing or no
            // file with the type's extension exists. True means the file, or for SQL the server
            // database and its files, was removed.
            if ((DbFile.Path == null) || (DbFile.Path.Trim() == ""))
            {
                return false;
            }
            // The extension depends on the type: EXCELAPPEND with Path "D:\Data" and FileName
            // "Exp1" gives "D:\Data\Exp1.xls". A type not listed keeps the bare name, and then no
            // branch below deletes anything.
            string szFile = DbFile.Path + "\\" + DbFile.FileName;
            if (connType == Database.ACCESSAPPEND)
            {
                szFile += m_AccessExt;
            }
            else if (connType == Database.SQL2005APPEND)
            {
                szFile += ".mdf";
            }
            else if (connType == Database.CSVAPPEND)
            {
                szFile += ".csv";
            }
            else if (connType == Database.EXCELAPPEND)
            {
                szFile += ".xls";
            }
            else if (connType == Database.XMLAPPEND)
            {
                szFile += ".xml";
            }
            if (!Directory.Exists(DbFile.Path))
            {
                return false;
            }
            if ((connType == Database.ACCESSAPPEND) || (connType == Database.CSVAPPEND) ||
                (connType == Database.EXCELAPPEND) || (connType == Database.XMLAPPEND))
            {
                if (File.Exists(szFile))
                {
                    File.Delete(szFile);
                    return true;
                }
            }
            else if ((connType == Database.SQL2005APPEND) && (File.Exists(szFile)))
            {
                // The server database is dropped by name before its files are deleted, as
                // DeleteSql2005DB does.
                DeleteSql2005DB(DbFile.Path, DbFile.FileName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Kanäle werden geschrieben.
        /// Öffnet eine bestehende Datenbank mit dataAdapter.
        /// </summary>
        /// <param name="szTableName">Tabellenname </param>
        ///<returns>TRUE - wenn Datenbank geöffnet werden konnte</returns>
        public bool OpenForWriting(string szTableName)
        {
            try
            {
                // m_XsdDS is only passed on to GetConnection. The columns of the table written to
                // come from the database itself through FillSchema below.
                DataSet ds = m_XsdDS;
                m_conn = GetConnection(m_connType, ds, false);
                m_ds1 = new DataSet();
                m_DT = null;
                m_dr = null;
                m_CB = null;

                // GetConnection returns null when the file is missing or the type has no
                // connection. This check comes after the fields were reset, so a failed open also
                // discards any earlier session state.
                if (m_conn == null) return false;
                m_conn.Open();
                // This IncrementCounter is paired with the DecrementCounter in CloseDB or in the
                // error paths, so OpenDatabases tracks the connections this class holds open.
                OpenDatabases.IncrementCounter();
                if (m_connType != Database.EXCELAPPEND)
                {
                    m_da = GetDataAdapter(m_connType, "Select * From " + szTableName, m_conn);
                }
                else
                {
                    // The workbook provider gets the table name in brackets. An empty name is
                    // rejected with the localized TABLE_NULL text before any query is built.
                    if (!String.IsNullOrEmpty(szTableName))
                    {
                        m_da = GetDataAdapter(m_connType, "Select * From [" + szTableName + "]", m_conn);
                    }
                    else
                    {
                        throw new Exception(m_res.GetString("TABLE_NULL"));
                    }
                }
                // The command builder needs the adapter's select command, so the adapter must
                // exist first. Only new rows are written, so only the insert command is taken
                // (an update command would need a key the table may not have).
                m_CB = GetCommandBuilder(m_connType, m_da, CBCOMMANDS.INSERT);
                m_da.InsertCommand = m_CB;
                // FillSchema with SchemaType.Mapped creates the table in m_ds1 with the database's
                // columns and keys but no rows. Rows added later are therefore all in the Added
                // state, and Update turns each one into a single INSERT.
                FillDataAdapterSchema(m_connType, m_da, m_ds1, szTableName);
                m_ds1.Clear();
                // m_DT is looked up by szTableName and is used by NewDataRow, AddRow and Write.
                // For a name that FillSchema did not create it is null, and NewDataRow then
                // returns null.
                m_DT = m_ds1.Tables[szTableName];
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // Returns true only when the connection is really open after the set-up steps; an
            // exception from those steps is rethrown instead.
            if (m_conn.State == ConnectionState.Open)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Kanäle werden geschrieben.
        /// Öffnet eine bestehende Datenbank mit dataAdapter.
        /// </summary>
        /// <param name="szTableName">Tabellenname </param>
        ///<returns>TRUE - wenn Datenbank geöffnet werden konnte</returns>
        public bool OpenForExportWriting(string szTableName)
        {
            try
            {
                // Database-backed types reuse OpenForWriting. Only CSV and XML are handled in
                // memory here.
                if ((m_connType != Database.CSVAPPEND) &&
                   (m_connType != Database.XMLAPPEND))
                {
                    return OpenForWriting(szTableName);
                }
                if (m_connType == Database.CSVAPPEND)
                {
                    // CSV keeps rows in the description DataSet: Clear removes earlier rows so the
                    // table starts empty, while WriteExport appends each row straight to the .csv
                    // file.
                    m_XsdDS.Clear();
                    m_DT = m_XsdDS.Tables[szTableName];
                    return true;
                }
                else if (m_connType == Database.XMLAPPEND)
                {
                    // XML reads the schema and then the existing rows of the .xml file into a
                    // fresh table. Later rows are appended to the old ones, and UpdateDataAdapter
                    // writes the whole table back.
                    m_DT = new DataTable();
                    m_DT.ReadXmlSchema(m_DbFile.Path + "\\" + m_DbFile.FileName + ".xml");
                    m_DT.ReadXml(m_DbFile.Path + "\\" + m_DbFile.FileName + ".xml");
                    return true;

                }
                else if (m_connType == Database.EXCELAPPEND)
                {
                    m_XsdDS.Clear();
                    m_DT = m_XsdDS.Tables[szTableName];
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Datenbankverbindung close.
        /// </summary>
        public void CloseDB()
        {
            // The lock keeps a close from racing a history write or flush that uses the same
            // fields.
            lock (thislock)
            {

                if (m_conn != null)
                {
                    // Close, the counter decrement and Dispose happen only for a connection that
                    // is not already closed. In every case the fields below are cleared.
                    if (m_conn.State != ConnectionState.Closed)
                    {
                        m_conn.Close();
                        OpenDatabases.DecrementCounter();
                        m_conn.Dispose();
                    }
                }
                m_conn = null;
                m_da = null;
                m_ds1 = null;
                m_DT = null;
                m_dr = null;
                m_CB = null;
                // Closing any session also marks the history file as unused, which HisFileStatus
                // reports.
                m_HisFileStatus = (int)HISTORIC_STATE.HIS_STAT_UNUSED;
            }
        }

        /// <summary>
        /// Datenbank 'Vorgang' schließen.
        /// </summary>
        ///<returns>TRUE - wenn Datenbank geschlossen wurde</returns>
        public bool CloseForHisWriting()
        {
            // The history session writes to the Measvalues table, the same name that
            // OpenForHisWriting prepared.
            bool bRtn = CloseForWriting("Measvalues");
            m_HisFileStatus = (int)HISTORIC_STATE.HIS_STAT_UNUSED;
            return bRtn;
        }

        /// <summary>
        /// Datenbankverbindung wird geschlossen
        /// </summary>
        /// <param name="szTableName"> Tabellenname </param>
        ///<returns>TRUE - immer</returns>
        public bool CloseForWriting(string szTableName)
        {
            try
            {
                // Sends all added rows with the insert command before the connection is closed.
                // CloseDB then resets the session fields.
                UpdateDataAdapter(m_connType, m_da, m_ds1, szTableName);
                CloseDB();
            }
            catch (Exception ex)
            {
                // On failure the connection is closed and the counter lowered before the exception
                // is rethrown. The other session fields keep their values.
                if (m_conn != null)
                {
                    if (m_conn.State == ConnectionState.Open)
                    {
                        m_conn.Close();
                        OpenDatabases.DecrementCounter();
                        m_conn = null;
                    }
                }
                throw ex;
            }
            return true;
        }


        /// <summary>
        /// Datenbankverbindung wird koordiniert
        /// </summary>
        /// <param name="szTableName"> Tabellenname </param>
        ///<returns>TRUE - immer</returns>
        public bool Update(string szTableName)
        {
            try
            {
                // Flushes the rows added so far and keeps the connection open, so a long session
                // can write in batches. After a successful Update those rows are accepted, no
                // longer pending, and are not sent again.
                UpdateDataAdapter(m_connType, m_da, m_ds1, szTableName);
            }
            catch (Exception ex)
            {
                // After an error m_conn is null, so the session has to be opened again before
                // further writes.
                if (m_conn != null)
                {
                    if (m_conn.State == ConnectionState.Open)
                    {
                        m_conn.Close();
                        OpenDatabases.DecrementCounter();
                        m_conn = null;
                    }
                }
                throw ex;
            }
            return true;
        }



        /// <summary>
        /// Legt eine neue Datenzeile an
        /// </summary>
        /// <returns>DataRow mit neuer Zeile</returns>
        public DataRow NewDataRow()
        {
            // The row is created from m_DT, so it has the table's columns, but it is not added;
            // the caller fills it and passes it to AddRow. Before an Open call m_DT is null and
            // null is returned.
            if (m_DT != null)
            {
                m_dr = m_DT.NewRow();
                return m_dr;
            }
            return null;
        }

        /// <summary>
        /// Fügt eine neue Datenzeile an eine Tabelle
        /// </summary>
        public void AddRow(DataRow newRow, string szTabName)
        {
            // The row goes into m_DT, the table of the current session. Update or CloseForWriting
            // later sends it.
            if (m_DT != null)
            {
                m_DT.Rows.Add(newRow);
            }
        }

        /// <summary>
        /// Kanalwert in eine Zeile schreiben.
        /// </summary>
        /// <param name="newRow"> DataRow </param>
        public void Write(DataRow newRow)
        {
            try
            {
                // Copies by position rather than by name into a fresh row of the session table, so
                // the source row may come from any table with the same column order.
                m_dr = m_DT.NewRow();
                // Stops at the shorter of the two rows. A source with 8 values and a target with 6
                // columns copies values 0 to 5 and drops the rest; a shorter source leaves the
                // remaining columns at their defaults.
                for (int i = 0; (i < (newRow.ItemArray.Length)) && (i < (m_dr.ItemArray.Length)); i++)
                {
                    m_dr[i] = newRow[i];
                }
                // The row is added to the first table of m_ds1, which after FillSchema is the
                // single session table m_DT.
                m_ds1.Tables[0].Rows.Add(m_dr);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Kanalwert in eine Zeile schreiben. Mode Export
        /// </summary>
        /// <param name="newRow"> DataRow </param>
        public void WriteExport(DataRow newRow)
        {
            try
            {
                // Database-backed types copy the row into the session table through Write. CSV and
                // XML take the row as it is.
                if ((m_connType != Database.CSVAPPEND) &&
                   (m_connType != Database.XMLAPPEND))
                {
                    Write(newRow);
                    return;
                }

                if (m_connType == Database.CSVAPPEND)
                {
                    // Each call opens the .csv file in append mode and writes one line. The file
                    // grows immediately, and nothing is left for Update to send.
                    string szPath = m_DbFile.Path + "\\" + m_DbFile.FileName + ".csv";
                    string szZeile = "";
                    using (StreamWriter sw = new StreamWriter(szPath, true))
                    {
                        for (int i = 0; i < newRow.ItemArray.Length; i++)
                        {
                            if (i > 0)
                            {
                                szZeile += ";";
                            }
                            // Values are joined with ';' using Convert.ToString, which formats
                            // with the current culture: 1 and 2.5 become "1;2.5", or "1;2,5" under
                            // a German culture. DBNull gives an empty field.
                            szZeile += Convert.ToString(newRow[i]);
                        }
                        // Only a fully blank line is skipped; a row of two empty values still
                        // writes ";".
                        if ((szZeile != null) && (szZeile.Trim() != ""))
                        {
                            sw.WriteLine(szZeile);
                        }
                    }
                }
                else if (m_connType == Database.XMLAPPEND)
                {
                    // The row is added to the table loaded from the .xml file, so it must belong
                    // to that table, for example one created through NewDataRow. The file is
                    // rewritten only by UpdateDataAdapter.
                    m_DT.Rows.Add(newRow);
                }
                else if (m_connType == Database.EXCELAPPEND)
                {
                    m_DT.Rows.Add(newRow);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// Datenbank öffenen
        /// </summary>
        ///<returns>TRUE - wenn die Datenbank geöffnet werden konnte</returns>
        public bool OpenForHisWriting()
        {
            try
            {
                DataSet ds = m_XsdDS;
                // The whole set-up runs under the lock, so a concurrent CloseDB or WriteHisValues
                // never sees half-initialized fields.
                lock (thislock)
                {
                    m_conn = GetConnection(m_connType, ds, false);
                    m_ds1 = new DataSet();
                    m_DT = null;
                    m_dr = null;
                    m_CB = null;

                    if (m_conn == null)
                    {
                        return false;
                    }
                    m_conn.Open();
                    OpenDatabases.IncrementCounter();
                    // History data goes to the Measvalues table. Its SELECT is the adapter's
                    // select command, from which the builder derives the INSERT.
                    m_da = GetDataAdapter(m_connType, "Select * From Measvalues", m_conn);
                    m_CB = GetCommandBuilder(m_connType, m_da, CBCOMMANDS.INSERT);
                    m_da.InsertCommand = m_CB;
                    FillDataAdapterSchema(m_connType, m_da, m_ds1, "Measvalues");
                    m_ds1.Clear();
                    m_DT = m_ds1.Tables["Measvalues"];
                }

            }
            catch (Exception ex)
            {
                throw ex;
            }
            // On success HisFileStatus changes to used until CloseDB or CloseForHisWriting resets
            // it.
            if (m_conn.State == ConnectionState.Open)
            {
                m_HisFileStatus = (int)HISTORIC_STATE.HIS_STAT_USED;
                return true;
            }
            m_HisFileStatus = (int)HISTORIC_STATE.HIS_STAT_UNUSED;
            return false;
        }

        /// <summary>
        /// Messwerte in die Datenbank schreiben 'HIS'
        /// </summary>
        /// <param name="dt"> DateTime </param>
        /// <param name="hisChannelArray"> Kanalwerte im Array </param>
        /// <param name="noItems"> Anzahl der Kanalwerte </param>
        public void WriteHisValues(DateTime dt, HISCHANNEL[] hisChannelArray, short noItems)
        {
            DateTime dt1;
            bool bCalc = false;
            int n = 0;
            try
            {
                lock (thislock)
                {

                    // dt1 is dt cut to whole seconds. Access targets store dt1 and the others
                    // store dt itself; both also get the sub-second part as a separate value.
                    dt1 = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, 0);

                    TimeSpan sp = dt.Subtract(dt1);
                    // This is the sub-second remainder in 100-nanosecond ticks: 12:00:00.25 gives
                    // 2,500,000. It stays below 10,000,000, so the 32-bit mask keeps it unchanged.
                    uint nanosec = (uint)(sp.Ticks & 0xFFFFFFFF);

                    // The standard layout is DateAndTime, dwNanoSec, then PID, Quality, MeasValue
                    // and Modified per channel. IntRef1 right after Modified1 (index 6) means a
                    // check code is added per channel; at index 7 the table also has one extra
                    // leading column (RefNo), and writing then starts at index 1.
                    int nIntRef = m_DT.Columns.IndexOf("IntRef1");
                    if ((nIntRef == 6) || (nIntRef == 7))
                    {
                        bCalc = true;
                        n = nIntRef - 6;
                    }
                    else
                    {
                        bCalc = false;
                        n = 0;
                    }
                    // Trace with IntRef1 at index 7 and two channels. n starts at 1, so column 0
                    // keeps its default, and the time and sub-second values go to columns 1 and 2.
                    // Channel 1 then fills columns 3 to 7 and channel 2 fills 8 to 12.
                    m_dr = m_DT.NewRow();
                    if (m_connType == Database.ACCESSAPPEND)
                    {
                        m_dr[n++] = dt1;
                    }
                    else
                    {
                        m_dr[n++] = dt;
                    }
                    m_dr[n++] = nanosec;
                    // The column check runs only at the start of each channel, so a noItems larger
                    // than the table's channel count stops after the last full set. A noItems of 0
                    // writes only the two time values.
                    for (int i = 0; (i < noItems) && (n < m_DT.Columns.Count); i++)
                    {
                        m_dr[n++] = hisChannelArray[i].pid;
                        m_dr[n++] = hisChannelArray[i].quality;
                        m_dr[n++] = hisChannelArray[i].dVal;
                        m_dr[n++] = hisChannelArray[i].modifier;
                        if (bCalc)
                        {
                            object[] zBuffer = new object[6];
                            // RefNo is read from the row being built before it is added. The check
                            // code therefore uses whatever value that column holds at this point,
                            // or 0 in a table without RefNo.
                            int lRefNo = m_DT.Columns.Contains("RefNo") ? DBUTILS.GetDbValue(0, "RefNo", m_dr) : 0;
                            // The check-code input is the full-precision tick count of dt (not the
                            // rounded dt1), followed by the channel's value, modifier, PID and
                            // quality and then RefNo, in this order.
                            zBuffer[0] = dt.Ticks;
                            zBuffer[1] = hisChannelArray[i].dVal;
                            zBuffer[2] = hisChannelArray[i].modifier;
                            zBuffer[3] = hisChannelArray[i].pid;
                            zBuffer[4] = hisChannelArray[i].quality;
                            zBuffer[5] = lRefNo;

                            // The computed code is also stored into the caller's array element, so
                            // the caller can read the same value after the call.
                            hisChannelArray[i].CheckCode = HISUTIL.CalcCheckCode(zBuffer, false);
                            m_dr[n++] = hisChannelArray[i].CheckCode;
                        }

                    }

                    // The finished row is only queued in the session DataSet. It reaches the
                    // database with the next Update, CloseForWriting or CloseForHisWriting.
                    m_ds1.Tables[0].Rows.Add(m_dr);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }
        /// <summary>
        /// Messwerte in die Datenbank schreiben 'HIS'
        /// </summary>
        /// <param name="dt"> DateTime </param>
        /// <param name="hisChannelArray"> Kanalwerte im Array </param>
        /// <param name="noItems"> Anzahl der Kanalwerte </param>
        public void WriteHisValues(DateTime dt, ArrayList hisChannelArray, int noItems)
        {
            // Uses the same layout and check-code rules as the array overload. The channels come
            // from an ArrayList whose items must be HISCHANNEL, otherwise the cast below throws.
            DateTime dt1;
            bool bCalc = false;
            int n = 0;
            try
            {
                lock (thislock)
                {

                    dt1 = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second, 0);

                    TimeSpan sp = dt.Subtract(dt1);
                    uint nanosec = (uint)(sp.Ticks & 0xFFFFFFFF);

                    // IntRef1 at index 6 or 7 marks the layout with per-channel check codes; at 7
                    // it has a leading column and writing then starts at index 1.
                    int nIntRef = m_DT.Columns.IndexOf("IntRef1");
                    if ((nIntRef == 6) || (nIntRef == 7))
                    {
                        bCalc = true;
                        n = nIntRef - 6;
                    }
                    else
                    {
                        bCalc = false;
                        n = 0;
                    }
                    m_dr = m_DT.NewRow();
                    if (m_connType == Database.ACCESSAPPEND)
                    {
                        m_dr[n++] = dt1;
                    }
                    else
                    {
                        m_dr[n++] = dt;
                    }
                    m_dr[n++] = nanosec;
                    for (int i = 0; (i < noItems) && (n < m_DT.Columns.Count); i++)
                    {

                        HISCHANNEL hisChannel = (HISCHANNEL)hisChannelArray[i];


                        m_dr[n++] = hisChannel.pid;
                        m_dr[n++] = hisChannel.quality;
                        m_dr[n++] = hisChannel.dVal;
                        m_dr[n++] = hisChannel.modifier;
                        if (bCalc)
                        {
                            object[] zBuffer = new object[6];
                            int lRefNo = m_DT.Columns.Contains("RefNo") ? DBUTILS.GetDbValue(0, "RefNo", m_dr) : 0;
                            zBuffer[0] = dt.Ticks;
                            zBuffer[1] = hisChannel.dVal;
                            zBuffer[2] = hisChannel.modifier;
                            zBuffer[3] = hisChannel.pid;
                            zBuffer[4] = hisChannel.quality;
                            zBuffer[5] = lRefNo;

                            hisChannel.CheckCode = HISUTIL.CalcCheckCode(zBuffer, false);

                            m_dr[n++] = hisChannel.CheckCode;
                        }

                    }

                    m_ds1.Tables[0].Rows.Add(m_dr);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

        }

        /// <summary>
        /// Datenbank erzeugen
        /// </summary>
        ///<returns>TRUE - wenn die Datenbank erzeugt wurde</returns>
        private bool CreateDatabase(int connType)
        {
            string szTemplate;
            string szFile;

            // Creates an empty container only; the tables come later from CreateTablesInDB. XML
            // and CSV need no container and report success. Any other type reports false, which
            // makes the constructors stop.
            switch (connType)
            {
                case Database.ACCESSAPPEND:
                    // The template is looked up in the Templates folder under the resolved base
                    // directory first. If it is not there, the folder of the running assembly is
                    // used.
                    szTemplate = GetFilePath(m_DbFile).BaseDir + "\\Templates\\His_tmpl.cdb";
                    if (!File.Exists(szTemplate))
                    {
                        szTemplate = GetExecutingFilePath(m_DbFile).BaseDir + "\\Templates\\His_tmpl.cdb";
                    }
                    // Copy overwrites an existing target. Success is judged only by the target
                    // existing afterwards.
                    File.Copy(szTemplate, m_szAccessFile, true);
                    return File.Exists(m_szAccessFile);

                case Database.SQL2005APPEND:
                    {
                        bool bRtn;
                        SqlConnection connection = new SqlConnection();
                        connection.ConnectionString = "SERVER = .\\SQLEXPRESS;Database =;Integrated Security=True;User Instance=True";
                        // Connects to the server without a database, because this statement
                        // creates it. Server and credentials come from m_ConfigServer or the local
                        // defaults.
                        connection.ConnectionString = GetSqlConnectionString(true, "");

                        // With FileName "Arch1" and Path "D:\Data" this creates database [Arch1]
                        // with data file D:\Data\Arch1.mdf (3072 KB, growing by 1024 KB) and log
                        // file D:\Data\Arch1_log.ldf (1024 KB, growing by 10%). Quotes in the file
                        // names are doubled so they stay inside the N'...' literals.
                        string szCb = "CREATE DATABASE " + QuoteSqlName(m_DbFile.FileName) + " ON  PRIMARY ( NAME = N'" + EscapeSqlLiteral(m_DbFile.FileName) +
                                      "', FILENAME = N'" + EscapeSqlLiteral(m_DbFile.Path + "\\" + m_DbFile.FileName) + ".mdf' , SIZE = 3072KB , MAXSIZE = UNLIMITED, FILEGROWTH = 1024KB ) " +
                                      "LOG ON ( NAME = N'" + EscapeSqlLiteral(m_DbFile.FileName) + "_log', FILENAME = N'" + EscapeSqlLiteral(m_DbFile.Path + "\\" + m_DbFile.FileName) + "_log.ldf', SIZE = 1024KB , MAXSIZE = 2048GB , FILEGROWTH = 10%)";

                        SqlCommand sqlCommand = new SqlCommand(szCb, connection);
                        try
                        {
                            connection.Open();
                            OpenDatabases.IncrementCounter();
                            sqlCommand.ExecuteNonQuery();
                            connection.Close();
                            OpenDatabases.DecrementCounter();
                            bRtn = true;
                        }
                        catch (Exception ex)
                        {
                            // Any failure is rethrown with the localized CREATEDB_EXCEPTION text
                            // in front of the server's message and the original exception as inner
                            // exception.
                            throw new Exception(m_res.GetString("CREATEDB_EXCEPTION") + " " + ex.Message, ex);
                        }
                        finally
                        {
                            // Closes and decrements only when the try ended between Open and
                            // Close, for example when the CREATE statement failed.
                            if (connection != null)
                            {
                                if (connection.State == ConnectionState.Open)
                                {
                                    connection.Close();
                                    OpenDatabases.DecrementCounter();
                                }
                            }
                        }
                        return bRtn;
                    }

                // The workbook template is taken only from BaseDir\Templates, without the
                // assembly-folder fallback of the .mdb template, and it is copied over any
                // existing workbook.
                case Database.EXCELAPPEND:
                    szTemplate = m_DbFile.BaseDir + "\\Templates\\Excel_tmpl.xls";
                    szFile = m_DbFile.Path + "\\" + m_DbFile.FileName + ".xls";
                    File.Copy(szTemplate, szFile, true);
                    return File.Exists(szFile);

                case Database.XMLAPPEND:
                case Database.CSVAPPEND:
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Tabelle in die Datenbank schreiben
        /// ohne eine existierende DB zu überschreiben
        /// </summary>
        private bool CreateTablesInDB(int connType, DataSet xsdDS)
        {
            string szSQL = null;
            string szCmd = null;

            try
            {
                string szName;
                Type type;
                bool bAutoWert = false;
                bool bAllowNull = false;
                bool bUnique = false;

                //prüfen ob DB existiert
                if ((connType == Database.ACCESSAPPEND) && (!File.Exists(m_szAccessFile)))
                {
                    // Requires the container from CreateDatabase; without the file nothing is
                    // created and false is returned.
                    return false;
                }
                else if ((connType == Database.SQL2005APPEND) &&
                 (!File.Exists(m_DbFile.Path + "\\" + m_DbFile.FileName + ".mdf")))
                {
                    return false;
                }
                else if (connType == Database.EXCELAPPEND)
                {
                    // Workbooks use their own variant, which adds no NULL, UNIQUE or key clauses.
                    return CreateTablesInExcelSheet(connType, xsdDS);
                }

                //alle Tabellen
                for (int j = 0; j < xsdDS.Tables.Count; j++)
                {
                    szSQL = null;
                    szCmd = null;
                    //alle Spalten
                    for (int i = 0, n = 0; i < xsdDS.Tables[j].Columns.Count; i++)
                    {
                        type = xsdDS.Tables[j].Columns[i].DataType;
                        szName = xsdDS.Tables[j].Columns[i].ColumnName;
                        bAutoWert = xsdDS.Tables[j].Columns[i].AutoIncrement;
                        bAllowNull = xsdDS.Tables[j].Columns[i].AllowDBNull;
                        bUnique = xsdDS.Tables[j].Columns[i].Unique;

                        string szSpalte = (szName);
                        if (n > 0)
                        {
                            szSQL += ", ";
                        }
                        // Each column becomes "[name] type", plus "(MaxLength)" for strings, then
                        // the NULL and UNIQUE fragments. For ACCESSAPPEND a non-null
                        // auto-increment Int32 "RefNo" gives "[RefNo]  AUTOINCREMENT NOT NULL ",
                        // and a nullable string "Name" with MaxLength 50 gives "[Name] CHAR(50)
                        // NULL ".
                        szSQL += "[" + szSpalte + "] " + GetDataTypeString(type, connType, bAutoWert);
                        //für den Typ Text noch die Anzahl der Zeichen anfügen
                        if (type == typeof(System.String))
                        {
                            szSQL +=
                                "(" + xsdDS.Tables[j].Columns[i].MaxLength.ToString() + ")";
                        }
                        szSQL += GetNullString(bAllowNull, connType);
                        szSQL += GetUniqueString(bUnique, connType);
                        n++;
                    }
                    // A DataTable primary key becomes a table constraint. A key on DateAndTime and
                    // dwNanoSec appends ", PRIMARY KEY ([DateAndTime] , [dwNanoSec])".
                    if (xsdDS.Tables[j].PrimaryKey.Length > 0)
                    {
                        szSQL += ", PRIMARY KEY (";
                        for (int k = 0; k < xsdDS.Tables[j].PrimaryKey.Length; k++)
                        {
                            szSQL += "[" + xsdDS.Tables[j].PrimaryKey[k].ColumnName + "]";
                            if (k < xsdDS.Tables[j].PrimaryKey.Length - 1)
                            {
                                szSQL += " , ";
                            }
                            else
                            {
                                szSQL += ")";
                            }
                        }
                    }
                    if ((connType != Database.CSVAPPEND) && (connType != Database.XMLAPPEND))
                    {
                        // Each table gets its own short-lived connection, opened for one CREATE
                        // TABLE and closed again. GetConnection also stores it in m_conn.
                        IDbConnection dbConn = GetConnection(connType, xsdDS, true);
                        IDbCommand dbCmd = null;
                        if (dbConn == null) return false;
                        dbConn.Open();
                        OpenDatabases.IncrementCounter();
                        // Table "Measvalues" gives "CREATE TABLE [Measvalues] ( ...column
                        // clauses... )". A failing statement, for example for a table that already
                        // exists, propagates as an exception.
                        szCmd = "CREATE TABLE [" + xsdDS.Tables[j].TableName + "] (" + szSQL + " )";
                        dbCmd = GetCommand(connType, szCmd, dbConn);
                        dbCmd.ExecuteNonQuery();
                        dbConn.Close();
                        OpenDatabases.DecrementCounter();
                    }
                    else if (connType == Database.XMLAPPEND)
                    {
                        // XML has no tables to create. The schema of the first table is written to
                        // the .xml file, so OpenForExportWriting can read it back later.
                        string szPath = m_DbFile.Path + "\\" + m_DbFile.FileName + ".xml";
                        xsdDS.Tables[0].WriteXmlSchema(szPath);
                    }
                    else if ((connType == Database.CSVAPPEND) && (xsdDS.Tables.Count > 0))
                    {
                        string szPath = m_DbFile.Path + "\\" + m_DbFile.FileName + ".csv";
                        string szZeile = "";
                        // CSV: the file is overwritten with one header line of the first table's
                        // column names joined by ';', such as "DateAndTime;PID1;MeasValue1".
                        using (StreamWriter sw = new StreamWriter(szPath, false))
                        {
                            for (int i = 0; i < xsdDS.Tables[0].Columns.Count; i++)
                            {
                                if (i > 0)
                                {
                                    szZeile += ";";
                                }
                                szZeile += xsdDS.Tables[0].Columns[i].ColumnName;
                            }
                            if ((szZeile != null) && (szZeile.Trim() != ""))
                            {
                                sw.WriteLine(szZeile);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }


        /// <summary>
        /// Tabelle in die Datenbank schreiben
        /// ohne eine existierende DB zu überschreiben (DataSetProgrammer)
        /// </summary>
        private bool CreateTablesInDBWithCheck(int connType, DataSet xsdDS)
        {
            try
            {
                string szSQL = null;
                string szCmd = null;

                string szName;
                Type type;
                bool bAutoWert = false;
                bool bAllowNull = false;

                // Only ACCESSAPPEND gets the per-table existence check. Every other type is passed
                // on unchanged to CreateTablesInDB.
                if (connType != Database.ACCESSAPPEND)
                {
                    return CreateTablesInDB(connType, xsdDS);
                }
                //prüfen ob DB existiert
                if ((connType == Database.ACCESSAPPEND) && (!File.Exists(m_szAccessFile)))
                {
                    return false;
                }

                //alle Tabellen
                for (int j = 0; j < xsdDS.Tables.Count; j++)
                {
                    szSQL = null;
                    szCmd = null;
                    //alle Spalten
                    for (int i = 0, n = 0; i < xsdDS.Tables[j].Columns.Count; i++)
                    {
                        type = xsdDS.Tables[j].Columns[i].DataType;
                        szName = xsdDS.Tables[j].Columns[i].ColumnName;
                        bAutoWert = xsdDS.Tables[j].Columns[i].AutoIncrement;
                        bAllowNull = xsdDS.Tables[j].Columns[i].AllowDBNull;

                        string szSpalte = (szName);
                        if (n > 0)
                        {
                            szSQL += ", ";
                        }
                        szSQL += "[" + szSpalte + "] " + GetDataTypeString(type, connType, bAutoWert);
                        //für den Typ Text noch die Anzahl der Zeichen anfügen
                        if (type == typeof(System.String))
                        {
                            szSQL +=
                                "(" + xsdDS.Tables[j].Columns[i].MaxLength.ToString() + ")";
                        }
                        szSQL += GetNullString(bAllowNull, connType);

                        n++;
                    }
                    if (xsdDS.Tables[j].PrimaryKey.Length > 0)
                    {
                        szSQL += ", PRIMARY KEY (";
                        for (int k = 0; k < xsdDS.Tables[j].PrimaryKey.Length; k++)
                        {
                            szSQL += "[" + xsdDS.Tables[j].PrimaryKey[k].ColumnName + "]";
                            if (k < xsdDS.Tables[j].PrimaryKey.Length - 1)
                            {
                                szSQL += " , ";
                            }
                            else
                            {
                                szSQL += ")";
                            }
                        }
                    }
                    if ((connType != Database.CSVAPPEND) && (connType != Database.XMLAPPEND))
                    {
                        IDbConnection dbConn = GetConnection(connType, xsdDS, true);
                        IDbCommand dbCmd = null;
                        if (dbConn == null) return false;
                        dbConn.Open();
                        OpenDatabases.IncrementCounter();
                        try
                        {
                            DataSet dsTmp= new DataSet();
                            string sqlcmd = "SELECT * FROM " + xsdDS.Tables[j].TableName;
                            IDbDataAdapter da= GetDataAdapter(connType, sqlcmd,dbConn);
                            OleDbDataAdapter myda = (OleDbDataAdapter)da;
                            // The cast to OleDbDataAdapter holds because only ACCESSAPPEND reaches
                            // this point. Fill(dsTmp, 0, 1, name) reads at most one row, so
                            // probing an existing table stays cheap.
                            myda.Fill(dsTmp, 0, 1, xsdDS.Tables[j].TableName);
                            dsTmp.Dispose();
                            da = null;
                            dbConn.Close();
                            OpenDatabases.DecrementCounter();
                            // A successful probe means the table exists, so the connection is
                            // closed and the table skipped. An exception from the probe is
                            // swallowed, and the table is then created on the same open
                            // connection.
                            continue;
                        }
                        catch
                        { }
                        szCmd = "CREATE TABLE [" + xsdDS.Tables[j].TableName + "] (" + szSQL + " )";
                        dbCmd = GetCommand(connType, szCmd, dbConn);
                        dbCmd.ExecuteNonQuery();
                        dbConn.Close();
                        OpenDatabases.DecrementCounter();
                    }
                    else if (connType == Database.XMLAPPEND)
                    {
                        string szPath = m_DbFile.Path + "\\" + m_DbFile.FileName + ".xml";
                        xsdDS.Tables[0].WriteXmlSchema(szPath);
                    }
                    else if ((connType == Database.CSVAPPEND) && (xsdDS.Tables.Count > 0))
                    {
                        string szPath = m_DbFile.Path + "\\" + m_DbFile.FileName + ".csv";
                        string szZeile = "";
                        using (StreamWriter sw = new StreamWriter(szPath, false))
                        {
                            for (int i = 0; i < xsdDS.Tables[0].Columns.Count; i++)
                            {
                                if (i > 0)
                                {
                                    szZeile += ";";
                                }
                                szZeile += xsdDS.Tables[0].Columns[i].ColumnName;
                            }
                            if ((szZeile != null) && (szZeile.Trim() != ""))
                            {
                                sw.WriteLine(szZeile);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }


        /// <summary>
        /// Tabellen für Excel-Arbeitsmappe erstellen
        /// </summary>
        private bool CreateTablesInExcelSheet(int connType, DataSet xsdDS)
        {
            try
            {
                string szSQL = null;
                string szCmd = null;

                string szName;
                Type type;
                bool bAutoWert = false;

                //Prüfung ob exel-Arbeitsmappe vorhanden ist
                if ((connType != Database.EXCELAPPEND) ||
                    (!File.Exists(m_DbFile.Path + "\\" + m_DbFile.FileName + ".xls")))
                {
                    // Returns false for any other type, or when the workbook copied by
                    // CreateDatabase is missing.
                    return false;
                }
                //alle Tabellen
                for (int j = 0; j < xsdDS.Tables.Count; j++)
                {
                    szSQL = null;
                    szCmd = null;
                    //alle Spalten
                    for (int i = 0, n = 0; i < xsdDS.Tables[j].Columns.Count; i++)
                    {
                        type = xsdDS.Tables[j].Columns[i].DataType;
                        szName = xsdDS.Tables[j].Columns[i].ColumnName;
                        bAutoWert = xsdDS.Tables[j].Columns[i].AutoIncrement;

                        string szSpalte = (szName);
                        if (n > 0)
                        {
                            szSQL += ", ";
                        }
                        // No space separates name and type here, giving "[PID1]LONG" or
                        // "[DateAndTime]CHAR(30)". The type names come from the Access branch of
                        // GetDataTypeString.
                        szSQL += "[" + szSpalte + "]" + GetDataTypeString(type, connType, bAutoWert);
                        //für den Typ Text noch die Anzahl der Zeichen anfügen
                        if (type == typeof(System.String))
                        {
                            szSQL +=
                                "(" + xsdDS.Tables[j].Columns[i].MaxLength.ToString() + ")";
                        }
                        n++;
                    }

                    // As in CreateTablesInDB, each table uses its own connection, which also
                    // replaces m_conn.
                    IDbConnection dbConn = GetConnection(connType, xsdDS, true);
                    IDbCommand dbCmd = null;
                    if (dbConn == null) return false;
                    dbConn.Open();
                    OpenDatabases.IncrementCounter();
                    szCmd = "CREATE TABLE [" + xsdDS.Tables[j].TableName + "] (" + szSQL + " )";
                    dbCmd = GetCommand(connType, szCmd, dbConn);
                    dbCmd.ExecuteNonQuery();
                    dbConn.Close();
                    OpenDatabases.DecrementCounter();
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return true;
        }


        /// <summary>
        /// Tabelle aus der Datenbank löschen
        /// </summary>
        /// <param name="szTableName"> Tabellenname </param>
        ///<returns>TRUE - wenn die Tabelle gelöscht wurde</returns>
        public bool DeleteTableInDB(string szTableName)
        {
            string szCmd;
            IDbCommand dbCmd;
            IDbConnection dbConn = m_conn;
            try
            { 
                // An open session connection is reused; otherwise a new one is opened just for
                // this statement.
                if (dbConn == null)
                {
                    dbConn = GetConnection(m_connType, m_XsdDS, true);
                    if (dbConn == null) return false;
                    dbConn.Open();
                    OpenDatabases.IncrementCounter();
                }
                // The name is bracket-quoted with ']' doubled, so "My]Tab" becomes "[My]]Tab]".
                szCmd = "DROP TABLE " + QuoteSqlName(szTableName);
                dbCmd = GetCommand(m_connType, szCmd, dbConn);
                dbCmd.ExecuteNonQuery();
                dbConn.Close();
                OpenDatabases.DecrementCounter();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closes the connection if the DROP failed before the explicit Close. Either way
                // m_conn is cleared, so a session that was open before this call is over and must
                // be reopened.
                if (dbConn != null)
                {
                    if (dbConn.State != ConnectionState.Closed)
                    {
                        dbConn.Close();
                        OpenDatabases.DecrementCounter();
                        dbConn.Dispose();
                    }
                }
                m_conn = null;
            }
            return true;
        }

        /// <summary>
        /// Laden einer Schemabeschreibung
        /// </summary>
        private void ParseSchema(string schema, ref XmlDataDocument xmlDataDoc)
        {
            StreamReader reader = null;
            try
            {
                //parse the schema here
                reader = new StreamReader(schema);
                // Reads the XSD file's table definitions into the DataSet behind xmlDataDoc. The
                // reader is closed in finally even when parsing fails.
                xmlDataDoc.DataSet.ReadXmlSchema(reader);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (reader != null)
                    reader.Close();
            }
        }

        /// <summary>
        /// Typ bestimmen
        /// </summary>
        /// <param name="type"> Die Eigenschaft </param>
        /// <param name="connType"> connType - Verbindungstyp </param>
        ///<returns>Typ als String code AccessDB</returns>
        private string GetDataTypeString(Type type, int connType, bool bAutoWert)
        {
            string szRtn;

            try
            {
                // The default label shares the Access branch, so every type except SQL2005APPEND,
                // workbooks included, gets Access type names.
                switch (connType)
                {
                    //AccessDB
                    case Database.ACCESSAPPEND:
                    default:
                        {
                            if (type == typeof(System.String))
                            {
                                szRtn = "CHAR";
                            }
                            else if ((type == typeof(System.Boolean)) || (type == typeof(bool)))
                            {
                                szRtn = "YESNO";
                            }
                            else if (type == typeof(System.Byte))
                            {
                                szRtn = "BYTE";
                            }
                            else if (type == typeof(System.Int16))
                            {
                                if (!bAutoWert)
                                {
                                    szRtn = "SMALLINT";
                                }
                                else
                                {
                                    // An auto-increment column gets only the keyword "
                                    // AUTOINCREMENT" as its whole type. For SQL2005APPEND the
                                    // keyword follows the base type, giving "int IDENTITY".
                                    szRtn = GetAutoIncrementString(connType);
                                }
                            }
                            else if (type == typeof(System.Int32))
                            {
                                if (!bAutoWert)
                                {
                                    szRtn = "LONG";
                                }
                                else
                                {
                                    szRtn = GetAutoIncrementString(connType);
                                }
                            }
                            else if (type == typeof(System.UInt32))
                            {
                                szRtn = "ULONG";
                            }
                            else if ((type == typeof(System.Single) || (type == typeof(float))))
                            {
                                szRtn = "SINGLE";
                            }
                            else if (type == typeof(System.Double))
                            {
                                szRtn = "DOUBLE";
                            }
                            else if (type == typeof(System.DateTime))
                            {
                                szRtn = "DATETIME";
                            }
                            else
                            {
                                // A .NET type not listed, such as Int64 or Decimal, gives an empty
                                // type name in this branch.
                                szRtn = "";
                            }
                            break;
                        }
                    // SQL2005APPEND applies auto-increment only to Int32; an Int16 column marked
                    // AutoIncrement stays a plain smallint.
                    case Database.SQL2005APPEND:
                        {
                            if (type == typeof(System.String))
                            {
                                szRtn = "char";
                            }
                            else if (type == typeof(System.Boolean))
                            {
                                szRtn = "bit";
                            }
                            else if (type == typeof(System.Byte))
                            {
                                szRtn = "tinyint";
                            }
                            else if (type == typeof(System.Int16))
                            {
                                szRtn = "smallint";
                            }
                            else if (type == typeof(System.Int32))
                            {
                                if (!bAutoWert)
                                {
                                    szRtn = "int";
                                }
                                else
                                {
                                    szRtn = "int" + GetAutoIncrementString(connType);
                                }
                            }
                            else if ((type == typeof(System.Single) || (type == typeof(float))))
                            {
                                szRtn = "real";
                            }
                            else if (type == typeof(System.Double))
                            {
                                szRtn = "float";
                            }
                            else if (type == typeof(System.DateTime))
                            {
                                szRtn = "datetime";
                            }
                            else if (type == typeof(System.Int64))
                            {
                                szRtn = "bigint";
                            }
                            else
                            {
                                return "";
                            }
                            break;
                        }
                }

            }
            catch
            {
                return "";
            }
            return szRtn;
        }


        /// <summary>
        /// Typ bestimmen
        /// </summary>
        /// <param name="type"> Die Eigenschaft </param>
        ///<returns>Typ als String code AccessDB</returns>
        private OleDbType GetOleDbType(Type type)
        {
            try
            {
                // Parameter types for the hand-built workbook commands. Any type not listed, Int64
                // for example, falls back to Char.
                if (type == typeof(System.String))
                {
                    return OleDbType.VarChar;
                }
                else if ((type == typeof(System.Boolean)) || (type == typeof(bool)))
                {
                    return OleDbType.Boolean;
                }
                else if (type == typeof(System.Byte))
                {
                    return OleDbType.UnsignedTinyInt;
                }
                else if (type == typeof(System.Int16))
                {
                    return OleDbType.SmallInt;
                }
                else if (type == typeof(System.Int32))
                {
                    return OleDbType.Integer;
                }
                else if (type == typeof(System.UInt32))
                {
                    return OleDbType.UnsignedInt;
                }
                else if (type == typeof(float))
                {
                    return OleDbType.Single;
                }
                else if (type == typeof(System.Double))
                {
                    return OleDbType.Double;
                }
                else if (type == typeof(System.DateTime))
                {
                    return OleDbType.Date;
                }
                else
                {
                    return OleDbType.Char;
                }
            }
            catch
            {
                return OleDbType.Char;
            }
        }

        /// <summary>
        /// Autowert Fragment erzeugen
        /// </summary>
        /// <param name="connType">Parameter für Verbindungstype </param>
        /// <returns>Text für Autowertfeld</returns>
        private string GetAutoIncrementString(int connType)
        {
            //AccessDB
            switch (connType)
            {
                // Both keywords start with a space, so they can follow a type name or the column
                // name directly.
                case Database.ACCESSAPPEND:
                    return " AUTOINCREMENT";
                case Database.SQL2005APPEND:
                    return " IDENTITY";
                default:
                    break;
            }
            return " AUTOINCREMENT";
        }



        /// <summary>
        /// Null-Fragment erzeugen
        /// </summary>
        /// <param name="bAllowNull"> TRUE - NULL wird zugelassen </param>
        /// <param name="connType">Parameter für Verbindungstype </param>
        /// <returns>Wenn NULL zugelassen ist, liefert funktion den String " NULL" sonst " NOT NULL"</returns>
        private string GetNullString(bool bAllowNull, int connType)
        {
            // Only ACCESSAPPEND and SQL2005APPEND get NULL or NOT NULL; all other types get an
            // empty fragment.
            switch (connType)
            {
                case Database.ACCESSAPPEND:
                case Database.SQL2005APPEND:
                    if (!bAllowNull)
                    {
                        return " NOT NULL";
                    }
                    else
                    {
                        return " NULL";

                    }
            }
            return "";
        }

        /// <summary>
        /// UNique-Fragment erzeugen
        /// </summary>
        /// <param name="bUnique"> TRUE - UNIQUE wird zugelassen </param>
        /// <param name="connType">Parameter für Verbindungstype </param>
        /// <returns>Wenn UNIQUE zugelassen ist, liefert funktion den String " ... "</returns>
        private string GetUniqueString(bool bUnique, int connType)
        {
            switch (connType)
            {
                case Database.ACCESSAPPEND:
                case Database.SQL2005APPEND:
                    if (!bUnique)
                    {
                        // A non-unique column still gets a single space, so column clauses for
                        // these two types end in a space.
                        return " ";
                    }
                    else
                    {
                        return " UNIQUE";

                    }
            }
            return "";
        }

        /// <summary>
        /// Bezeichner für SQL in eckige Klammern setzen
        /// </summary>
        /// <param name="szName">Bezeichner</param>
        /// <returns>Bezeichner in eckigen Klammern</returns>
        private static string QuoteSqlName(string szName)
        {
            if (szName == null) return "[]";
            // Doubling ']' keeps a bracket inside the name from ending the quoted identifier. A
            // null name gives "[]".
            return "[" + szName.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Zeichenkette für ein SQL-Literal maskieren
        /// </summary>
        /// <param name="szText">Zeichenkette</param>
        /// <returns>maskierte Zeichenkette</returns>
        private static string EscapeSqlLiteral(string szText)
        {
            if (szText == null) return "";
            // Doubling quotes keeps the text inside a '...' literal: "it's" becomes "it''s". Null
            // becomes an empty string.
            return szText.Replace("'", "''");
        }

        /// <summary>
        /// Verbindungsobjekt ermitteln und zurückgeben
        /// </summary>
        /// <param name="connType">Verbindungstype </param>
        /// <param name="MyXsdDS">Schemabeschreibung DataSet </param>
        /// <param name="bCreating">Boolescher Wert: neu erstellen </param>
        /// <returns>Liefert Verbindungsobjekt zurück</returns>
        public IDbConnection GetConnection(int connType, DataSet MyXsdDS, bool bCreating)
        {
            string szConnectionString;
            string szFile = "";
            // m_conn is reset first and then returned, so every call replaces the instance's
            // session connection, whether or not a new one can be built.
            m_conn = null;

            switch (connType)
            {
                case Database.ACCESSAPPEND:
                    szFile = m_szAccessFile;
                    szConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" +
                                         szFile;

                    // A connection to a file-based OLE DB target exists only if the file does.
                    // Otherwise null is returned and callers report failure.
                    if (File.Exists(szFile))
                    {
                        m_conn = new OleDbConnection(szConnectionString);
                    }
                    break;

                case Database.SQL2005APPEND:
                    szConnectionString =
                      "Data Source=.\\SQLEXPRESS;AttachDbFilename=|DataDirectory|\\" + m_DbFile.FileName + ".mdf;Integrated Security=True;Connect Timeout=30;User Instance=True";
                    szConnectionString =
                      "Data Source=.\\SQLEXPRESS;AttachDbFilename=" + m_DbFile.Path + "\\" + m_DbFile.FileName + ".mdf;Integrated Security=True;Connect Timeout=30;User Instance=True";

                    // The connection string attaches Path\FileName.mdf, with the server, security,
                    // timeout and user-instance parts from GetSqlConnectionString(false, ...).
                    szConnectionString = GetSqlConnectionString(false, "AttachDbFilename=" + m_DbFile.Path + "\\" + m_DbFile.FileName + ".mdf");
                    m_conn = new SqlConnection(szConnectionString);
                    break;

                case Database.EXCELAPPEND:
                    szFile = m_DbFile.Path + "\\" + m_DbFile.FileName + ".xls";
                    szConnectionString = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=" + m_DbFile.Path + "\\" + m_DbFile.FileName +
                                         ".xls;Extended Properties=Excel 8.0;";
                    if (File.Exists(szFile))
                    {
                        m_conn = new OleDbConnection(szConnectionString);
                    }
                    break;

                case Database.ORACLE:
                    // ORACLE builds no connection object, so null is returned.
                    szConnectionString = "User Id=/;Data Source=oracle;";
                    break;
            }
            return m_conn;
        }

        /// <summary>
        /// Verbindungsobjekt ermitteln und zurückgeben
        /// </summary>
        /// <param name="bCreate">Create Database-Object / Verbindung </param>
        /// <param name="szAttach">Anhänger !!</param>
        /// <returns>Liefert Verbindungsobjekt zurück</returns>
        private string GetSqlConnectionString(bool bCreate, string szAttach)
        {
            string szRtn = null;
            // With bCreate true the string is server-level with an empty Database, as CREATE and
            // DROP DATABASE need. With all settings empty it is "SERVER = .\SQLEXPRESS;Database
            // =;Integrated Security=True;User Instance=True".
            if (bCreate)
            {
                if (String.IsNullOrEmpty(m_ConfigServer.SqlServer))
                {
                    szRtn = "SERVER = .\\SQLEXPRESS;";
                }
                else
                {
                    szRtn = "Server = " + m_ConfigServer.SqlServer + ";";
                }
                szRtn += "Database =;";

                if (String.IsNullOrEmpty(m_ConfigServer.SqlSecurity))
                {
                    szRtn += "Integrated Security=True;";
                }
                else
                {
                    // Configured values are inserted verbatim as whole key=value fragments, so
                    // SqlSecurity has to be a complete fragment such as "User ID=...;Password=..."
                    // rather than a bare value.
                    szRtn += m_ConfigServer.SqlSecurity + ";";
                }

                if (String.IsNullOrEmpty(m_ConfigServer.SqlUserInstance))
                {
                    szRtn += "User Instance=True";
                }
                else
                {
                    szRtn += m_ConfigServer.SqlUserInstance;
                }
            }
            else
            {
                if (String.IsNullOrEmpty(m_ConfigServer.SqlServer))
                {
                    szRtn = "Data Source=.\\SQLEXPRESS;";
                }
                else
                {
                    szRtn = "Data Source=" + m_ConfigServer.SqlServer + ";";
                }

                // szAttach follows the data source. With empty settings the result is "Data
                // Source=.\SQLEXPRESS;AttachDbFilename=D:\Data\Arch1.mdf;Integrated
                // Security=True;Connect Timeout=30;User Instance=True".
                szRtn += szAttach + ";";

                if (String.IsNullOrEmpty(m_ConfigServer.SqlSecurity))
                {
                    szRtn += "Integrated Security=True;";
                }
                else
                {
                    szRtn += m_ConfigServer.SqlSecurity + ";";
                }
                if (String.IsNullOrEmpty(m_ConfigServer.SqlTimeout))
                {
                    szRtn += "Connect Timeout=30;";
                }
                else
                {
                    szRtn += m_ConfigServer.SqlTimeout + ";";
                }
                if (String.IsNullOrEmpty(m_ConfigServer.SqlUserInstance))
                {
                    szRtn += "User Instance=True";
                }
                else
                {
                    szRtn += m_ConfigServer.SqlUserInstance;
                }
            }
            return szRtn;
        }

        /// <summary>
        /// Kommandoobjekt ermitteln und Liefert zurück
        /// </summary>
        /// <param name="connType">Verbindungstype </param>
        /// <param name="sqlcmd">SQL-Code als String</param>
        /// <param name="idbConnPar">Verbindungsobjekt</param>
        /// <returns>Kommandoobjekt ist für die Verbindung</returns>
        public IDbCommand GetCommand(int connType, string sqlcmd, IDbConnection idbConnPar)
        {
            IDbCommand dbRtn = null;

            // Workbook and .mdb targets share the OLE DB command type. The connection must come
            // from the matching provider, or the cast throws.
            switch (connType)
            {
                case Database.ACCESSAPPEND:
                case Database.EXCELAPPEND:
                    dbRtn = new OleDbCommand(sqlcmd,
                                        (OleDbConnection)idbConnPar);
                    break;

                case Database.SQL2005APPEND:
                    dbRtn = new SqlCommand(sqlcmd, (SqlConnection)idbConnPar);
                    break;
            }

            return dbRtn;
        }

        /// <summary>
        /// Datenadapter ermitteln und Liefert zurück
        /// </summary>
        /// <param name="connType">Verbindungstype </param>
        /// <param name="sqlcmd">SQL-Code als String</param>
        /// <param name="idbConnPar">Verbindungsobjekt</param>
        /// <returns>Adapterobjekt ist für die Verbindung</returns>
        public IDbDataAdapter GetDataAdapter(int connType, string sqlcmd, IDbConnection idbConnPar)
        {
            IDbDataAdapter dbRtn = null;

            // CSV, XML and ORACLE have no adapter here, so null is returned for them.
            switch (connType)
            {
                case Database.ACCESSAPPEND:
                    dbRtn = new OleDbDataAdapter(sqlcmd,
                                                 (OleDbConnection)idbConnPar);
                    break;

                case Database.SQL2005APPEND:
                    dbRtn = new SqlDataAdapter(sqlcmd,
                                               (SqlConnection)idbConnPar);
                    break;

                case Database.EXCELAPPEND:
                    dbRtn = new OleDbDataAdapter(sqlcmd,
                                       (OleDbConnection)idbConnPar);
                    break;
            }
            return dbRtn;
        }


        /// <summary>
        /// KommandoBuilder ermitteln und zurückgeben
        /// </summary>
        /// <param name="connType">Verbindungstype </param>
        /// <param name="idbDataAdapter">Datenadapter mit der Verbindung</param>
        /// <param name="CBcmd">bestimmt den Typ für das Kommando-Objekt erzeugen - INSERT etc </param>
        /// <returns>BuilderObjekt</returns>
        public IDbCommand GetCommandBuilder(int connType, IDbDataAdapter idbDataAdapter, CBCOMMANDS CBcmd)
        {
            IDbCommand dbRtn = null;

            // Access and SQL use the library command builders, which derive the command from the
            // adapter's SELECT. The workbook provider gets hand-built commands from
            // GetCommandBuilderExcel instead.
            switch (connType)
            {
                case Database.ACCESSAPPEND:
                    switch (CBcmd)
                    {
                        case CBCOMMANDS.INSERT:
                            dbRtn = new OleDbCommandBuilder(
                                    (OleDbDataAdapter)idbDataAdapter).GetInsertCommand();

                            break;
                        case CBCOMMANDS.SELECT:
                            // SELECT returns the adapter's own select command, so assigning it
                            // back to SelectCommand leaves the adapter as it was.
                            dbRtn = idbDataAdapter.SelectCommand;
                            break;
                        case CBCOMMANDS.DELETE:
                            dbRtn = new OleDbCommandBuilder(
                                    (OleDbDataAdapter)idbDataAdapter).GetDeleteCommand();
                            break;
                        case CBCOMMANDS.UPDATE:
                            dbRtn = new OleDbCommandBuilder(
                                    (OleDbDataAdapter)idbDataAdapter).GetUpdateCommand();
                            break;
                        default:
                            break;
                    }

                    break;

                case Database.EXCELAPPEND:
                    dbRtn = GetCommandBuilderExcel(connType, idbDataAdapter, CBcmd);
                    break;


                case Database.SQL2005APPEND:
                    switch (CBcmd)
                    {
                        case CBCOMMANDS.INSERT:
                            dbRtn = new SqlCommandBuilder(
                                    (SqlDataAdapter)idbDataAdapter).GetInsertCommand();
                            break;

                        case CBCOMMANDS.SELECT:
                            dbRtn = idbDataAdapter.SelectCommand;
                            break;

                        case CBCOMMANDS.DELETE:
                            dbRtn = new SqlCommandBuilder(
                                (SqlDataAdapter)idbDataAdapter).GetDeleteCommand();
                            break;

                        case CBCOMMANDS.UPDATE:
                            dbRtn = new SqlCommandBuilder(
                                   (SqlDataAdapter)idbDataAdapter).GetUpdateCommand();
                            break;

                        default:
                            break;
                    }

                    break;


            }
            return dbRtn;
        }


        /// <summary>
        /// KommandoBuilder ermitteln und zurückgeben
        /// </summary>
        /// <param name="connType">Verbindungstype </param>
        /// <param name="idbDataAdapter">Datenadapter mit der Verbindung</param>
        /// <param name="CBcmd">bestimmt den Typ für das Kommando-Objekt erzeugen - INSERT etc </param>
        /// <returns>BuilderObjekt</returns>
        public IDbCommand GetCommandBuilderExcel(int connType, IDbDataAdapter idbDataAdapter, CBCOMMANDS CBcmd)
        {
            IDbCommand dbRtn = null;
            string sTableName = null;
            int iCount = 0;
            string sqlcmd = null;

            if (connType != Database.EXCELAPPEND)
            {
                return dbRtn;
            }
            switch (CBcmd)
            {
                case CBCOMMANDS.INSERT:
                    // Built from the first table of m_XsdDS rather than from the workbook. For
                    // columns A and B of table T the result is "Insert INTO T ([A],[B]) VALUES
                    // (?,?)".
                    sTableName = m_XsdDS.Tables[0].TableName;
                    iCount = m_XsdDS.Tables[0].Columns.Count;
                    sqlcmd = "Insert INTO " + sTableName + " (";

                    for (int i = 0; i < iCount; i++)
                    {
                        sqlcmd += "[" + m_XsdDS.Tables[0].Columns[i].ColumnName + "]";
                        if (i < (iCount - 1))
                        {
                            sqlcmd += ",";
                        }
                    }
                    sqlcmd += ") VALUES (";
                    for (int i = 0; i < iCount; i++)
                    {
                        sqlcmd += "?";
                        if (i < (iCount - 1))
                        {
                            sqlcmd += ",";
                        }
                    }

                    sqlcmd += ")";
                    string strCommand = String.Format(sqlcmd, sTableName);
                    // The command is bound to m_conn, so the session connection has to exist
                    // before the builder is asked, as it does in OpenForWriting.
                    OleDbCommand mycommand = new OleDbCommand(strCommand,
                                                                  (OleDbConnection)m_conn);
                    for (int i = 0; i < iCount; i++)
                    {
                        string sName = m_XsdDS.Tables[0].Columns[i].ColumnName;
                        Type type = m_XsdDS.Tables[0].Columns[i].DataType;
                        // OLE DB fills '?' markers by position, so the parameters are added in
                        // column order. Each takes its value from the same-named column of the row
                        // being sent, with size 255.
                        mycommand.Parameters.Add(new OleDbParameter("@" + sName, GetOleDbType(type), 255, sName));
                    }
                    dbRtn = mycommand;
                    break;
                case CBCOMMANDS.SELECT:
                    sTableName = m_XsdDS.Tables[0].TableName;
                    sqlcmd = "Select * From [" + sTableName + "]";
                    OleDbCommand mycommandSelect = new OleDbCommand(sqlcmd,
                                                                  (OleDbConnection)m_conn);
                    dbRtn = mycommandSelect;
                    break;
                case CBCOMMANDS.UPDATE:
                    sTableName = m_XsdDS.Tables[0].TableName;
                    iCount = m_XsdDS.Tables[0].Columns.Count;
                    // For columns Id (auto-increment) and Val the result is "UPDATE T SET [Val] =
                    // ? WHERE ((Id = ?) AND ((? = 1 AND Val IS NULL) OR (Val = ?)))". The
                    // auto-increment column is never set, only used to find the row.
                    sqlcmd = "UPDATE " + sTableName + " SET ";
                    for (int i = 0, n = 0; i < iCount; i++)
                    {
                        if (!m_XsdDS.Tables[0].Columns[i].AutoIncrement)
                        {
                            if (n > 0) sqlcmd += ", ";
                            sqlcmd += "[" + m_XsdDS.Tables[0].Columns[i].ColumnName + "] = ?";
                            n++;
                        }
                    }
                    sqlcmd += " WHERE (";
                    for (int i = 0; i < iCount; i++)
                    {
                        string sName = m_XsdDS.Tables[0].Columns[i].ColumnName;
                        if (i > 0) sqlcmd += " AND ";
                        if (m_XsdDS.Tables[0].Columns[i].AutoIncrement)
                        {
                            sqlcmd += "(" + sName + " = ?)";
                        }
                        else
                        {
                            // The null test lets a row whose original value was null still match,
                            // because "Val = ?" is never true for null.
                            sqlcmd += "((? = 1 AND " + sName + " IS NULL) OR (" + sName + " = ?))";
                        }
                    }
                    sqlcmd += ")";
                    OleDbCommand mycommandUpdate = new OleDbCommand(sqlcmd,
                                                                  (OleDbConnection)m_conn);
                    // The parameters follow the markers: the SET values (current), then for each
                    // WHERE term the original value, after its null flag for a non-key column.
                    for (int i = 0; i < iCount; i++)
                    {
                        string sName = m_XsdDS.Tables[0].Columns[i].ColumnName;
                        Type type = m_XsdDS.Tables[0].Columns[i].DataType;
                        if (!m_XsdDS.Tables[0].Columns[i].AutoIncrement)
                            mycommandUpdate.Parameters.Add(new OleDbParameter("@" + sName, GetOleDbType(type), 255, sName));
                    }
                    // For that example the parameters are @Val, @Original_Id, @IsNull_Val and
                    // @Original_Val. SourceColumnNullMapping makes @IsNull_Val 1 when the original
                    // Val is null and 0 otherwise.
                    for (int i = 0; i < iCount; i++)
                    {
                        string sName = m_XsdDS.Tables[0].Columns[i].ColumnName;
                        Type type = m_XsdDS.Tables[0].Columns[i].DataType;
                        if (!m_XsdDS.Tables[0].Columns[i].AutoIncrement)
                            mycommandUpdate.Parameters.Add(new OleDbParameter("@IsNull_" + sName, OleDbType.Integer, 0, sName) { SourceVersion = DataRowVersion.Original, SourceColumnNullMapping = true });
                        mycommandUpdate.Parameters.Add(new OleDbParameter("@Original_" + sName, GetOleDbType(type), 255, sName) { SourceVersion = DataRowVersion.Original });
                    }
                    dbRtn = mycommandUpdate;
                    break;
            }
            return dbRtn;
        }

        /// <summary>
        /// Parameter der Datenadapterobjekts
        /// </summary>
        /// <param name="connType">Verbindungstype </param>
        /// <param name="idbAdapter">der Datenadapter</param>
        /// <param name="ds">Der Name des Datasets ist grundsätzlich 'DataSet'</param>
        /// <param name="tableName">Der Name der Tabelle der Datenbank</param>
        public void FillDataAdapterSchema(int connType, IDbDataAdapter idbAdapter, DataSet ds, string tableName)
        {
            // Types without a case (CSV, XML, ORACLE) leave the DataSet unchanged.
            switch (connType)
            {
                case Database.ACCESSAPPEND:
                    OleDbDataAdapter odbAdapter = (OleDbDataAdapter)idbAdapter;
                    odbAdapter.FillSchema(ds, SchemaType.Mapped, tableName);
                    break;

                case Database.SQL2005APPEND:
                    SqlDataAdapter sqlAdapter = (SqlDataAdapter)idbAdapter;
                    sqlAdapter.FillSchema(ds, SchemaType.Mapped, tableName);
                    break;

                case Database.EXCELAPPEND:
                    OleDbDataAdapter oleAdapter = (OleDbDataAdapter)idbAdapter;
                    oleAdapter.FillSchema(ds, SchemaType.Mapped, tableName);
                    break;
            }
        }


        /// <summary>
        ///  Adapter mit Daten aufüllen
        /// </summary>
        /// <param name="connType">Verbindungstype </param>
        /// <param name="idbAdapter">der Datenadapter</param>
        /// <param name="ds">Der Name des Datasets ist grundsätzlich 'DataSet'</param>
        /// <param name="tableName">Der Name der Tabelle der Datenbank</param>
        public void FillDataAdapter(int connType, IDbDataAdapter idbAdapter, DataSet ds, string tableName)
        {
            // Fill reads every row the SELECT returns into ds under tableName. Types without a
            // case leave ds unchanged.
            switch (connType)
            {
                case Database.ACCESSAPPEND:
                case Database.EXCELAPPEND:
                    OleDbDataAdapter odbAdapter = (OleDbDataAdapter)idbAdapter;
                    odbAdapter.Fill(ds, tableName);
                    break;

                case Database.SQL2005APPEND:
                    SqlDataAdapter sqlAdapter = (SqlDataAdapter)idbAdapter;
                    sqlAdapter.Fill(ds, tableName);
                    break;
            }
        }


        /// <summary>
        /// Datenstruktur im DataSet aktualisieren
        /// </summary>
        /// <param name="connType"> Verbindungstype </param>
        /// <param name="idbAdapter"> der Datenadapter</param>
        /// <param name="ds"> Der Name des Datasets ist grundsätzlich 'DataSet'</param>
        /// <param name="tableName"> Der Name der Tabelle der Datenbank</param>
        public void UpdateDataAdapter(int connType, IDbDataAdapter idbAdapter, DataSet ds, string tableName)
        {
            // Update sends each added, changed or deleted row of the table through the adapter's
            // insert, update or delete command, under the same lock as the history writer.
            lock (thislock)
            {
                switch (connType)
                {
                    case Database.ACCESSAPPEND:
                    case Database.EXCELAPPEND:
                        OleDbDataAdapter odbAdapter = (OleDbDataAdapter)idbAdapter;
                        odbAdapter.Update(ds, tableName);
                        break;

                    case Database.SQL2005APPEND:
                        SqlDataAdapter sqlAdapter = (SqlDataAdapter)idbAdapter;
                        sqlAdapter.Update(ds, tableName);
                        break;

                    case Database.XMLAPPEND:
                        // XML ignores the adapter and ds. It accepts the pending rows of m_DT and
                        // rewrites the whole .xml file with its schema, so after each call the
                        // file holds the full table for OpenForExportWriting to read back.
                        m_DT.AcceptChanges();
                        m_DT.WriteXml(m_DbFile.Path + "\\" + m_DbFile.FileName + ".xml", XmlWriteMode.WriteSchema);
                        break;
                }
            }
        }

        /// <summary>
        /// DataTable liefern
        /// 'SQL-Syntax gilt für ACCESSAPPEND'
        /// </summary>
        /// <param name="dt">DataTable, die mit einer SQL definierten Tabelle aufgefüllt wird </param>
        /// <param name="SQLcmd">SQL - Zeichenkette</param>
        /// <param name="szTableName">Tabellenname</param>
        /// <returns>TRUE - wenn DataTalbe nicht leer</returns>
        public bool GetDataTable(ref DataTable dt, string SQLcmd, string szTableName)
        {
            try
            {
                DataSet ds = m_XsdDS;
                // Opens its own connection on each call and stores it in m_conn. The connection
                // stays open after success, so the caller ends the session with CloseDB.
                m_conn = GetConnection(m_connType, ds, false);
                m_ds1 = new DataSet();
                m_dr = null;
                m_CB = null;

                if (m_conn == null)
                {
                    dt = null;
                    return false;
                }

                if (m_conn.State == ConnectionState.Closed)
                {
                    m_conn.Open();
                    OpenDatabases.IncrementCounter();
                }
                m_da = GetDataAdapter(m_connType, SQLcmd, m_conn);
                m_CB = GetCommandBuilder(m_connType, m_da, CBCOMMANDS.SELECT);
                m_da.SelectCommand = m_CB;
                FillDataAdapter(m_connType, m_da, m_ds1, szTableName);
                if (((m_conn.State == ConnectionState.Open) && (m_ds1 != null)))
                {
                    dt = m_ds1.Tables[szTableName];
                    return true;
                }
            }
            catch (Exception ex)
            {
                if (m_conn != null)
                {
                    if (m_conn.State == ConnectionState.Open)
                    {
                        m_conn.Close();
                        OpenDatabases.DecrementCounter();
                    }
                }
                throw ex;
            }
            return false;
        }

        /// <summary>
        /// Read-write variant. It fills the table like GetDataTable and then adds builder commands
        /// according to the nMode bits: 0x01 delete, 0x02 insert, 0x04 update. For example nMode 6
        /// prepares INSERT and UPDATE, so edits to dt can be written back with Update(szTableName).
        /// </summary>
        public bool GetDataTable(ref DataTable dt, string SQLcmd, string szTableName, short nMode)
        {
            try
            {
                DataSet ds = m_XsdDS;
                m_conn = GetConnection(m_connType, ds, false);
                m_ds1 = new DataSet();
                m_dr = null;
                m_CB = null;

                if (m_conn == null)
                {
                    dt = null;
                    return false;
                }

                m_conn.Open();
                OpenDatabases.IncrementCounter();

                m_da = GetDataAdapter(m_connType, SQLcmd, m_conn);
                m_CB = GetCommandBuilder(m_connType, m_da, CBCOMMANDS.SELECT);
                m_da.SelectCommand = m_CB;
                FillDataAdapter(m_connType, m_da, m_ds1, szTableName);
                if (((m_conn.State == ConnectionState.Open) && (m_ds1 != null)))
                {
                    dt = m_ds1.Tables[szTableName];
                    // Each bit creates a new builder from the same adapter. The library builders
                    // need a key in the SELECT result to generate DELETE and UPDATE commands.
                    if ((nMode & 0x01) == 1) //delete
                    {
                        m_CB = GetCommandBuilder(m_connType, m_da, CBCOMMANDS.DELETE);
                        m_da.DeleteCommand = m_CB;
                    }
                    if ((nMode & 0x02) == 2) //insert
                    {
                        m_CB = GetCommandBuilder(m_connType, m_da, CBCOMMANDS.INSERT);
                        m_da.InsertCommand = m_CB;
                    }
                    if ((nMode & 0x04) == 4) //update
                    {
                        m_CB = GetCommandBuilder(m_connType, m_da, CBCOMMANDS.UPDATE);
                        m_da.UpdateCommand = m_CB;
                    }

                    return true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return false;
        }



        /// <summary>
        /// DataTable liefern
        /// 'SQL-Syntax gilt für ACCESSAPPEND'
        /// </summary>
        /// <param name="dt">DataTable, die mit einer SQL definierten Tabelle aufgefüllt wird </param>
        /// <param name="SQLcmd">SQL - Zeichenkette</param>
        /// <param name="szTableName">Tabellenname</param>
        /// <returns>TRUE - wenn DataTalbe nicht leer</returns>
        public bool GetDataTableForWriting(ref DataTable dt, string SQLcmd, string szTableName)
        {
            try
            {
                DataSet ds = m_XsdDS;
                m_conn = GetConnection(m_connType, ds, false);
                m_ds1 = new DataSet();
                m_dr = null;
                m_CB = null;

                if (m_conn == null)
                {
                    dt = null;
                    return false;
                }

                m_conn.Open();
                OpenDatabases.IncrementCounter();

                m_da = GetDataAdapter(m_connType, SQLcmd, m_conn);
                // Prepares appending to an existing table: the rows are read, and new rows added
                // to dt are sent by the insert command on the next Update or CloseForWriting.
                m_CB = GetCommandBuilder(m_connType, m_da, CBCOMMANDS.INSERT);
                m_da.InsertCommand = m_CB;
                FillDataAdapter(m_connType, m_da, m_ds1, szTableName);
                if (((m_conn.State == ConnectionState.Open) && (m_ds1 != null)))
                {
                    dt = m_ds1.Tables[szTableName];
                    return true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return false;
        }

        /// <summary>
        /// DataTable für Export liefern
        /// </summary>
        /// <param name="dt">DataTable, die mit einer SQL definierten Tabelle aufgefüllt wird </param>
        /// <param name="SQLcmd">Entfällt bei Export</param>
        /// <param name="szTableName">Der Tabellenname</param>
        /// <returns>TRUE - wenn DataTable nicht null</returns>
        public bool GetDataTableForExportWriting(ref DataTable dt, string SQLcmd, string szTableName)
        {
            try
            {
                if ((m_connType != Database.CSVAPPEND) &&
                   (m_connType != Database.XMLAPPEND))
                {
                    return GetDataTableForWriting(ref dt, SQLcmd, szTableName);
                }
                // CSV and XML have no database to read, so the matching table of m_XsdDS is
                // returned as it stands. The result is false when the description has no such
                // table.
                if ((m_XsdDS.Tables.Count < 1) || (m_XsdDS.Tables[szTableName] == null))
                {
                    return false;
                }
                dt = m_XsdDS.Tables[szTableName];
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Historisches Dataset erzeugen
        /// </summary>
        /// <param name="mode">Programmersystemflag</param>
        /// <param name="szSchema">XSD-Datei mit Pfad</param>
        /// <param name="anzPids">Anzahl der Kanäle im Record</param>
        /// <param name="nExport">Exportflag</param>
        ///<returns>DataSet</returns>
        private DataSet GetRequiredDataSet(string szSchema, short anzPids, short mode, short nExport)
        {
            // Selection order: a positive anzPids with a history mode gives the Measvalues layout,
            // and a negative anzPids in alarm mode gives the alarm tables. Any non-zero count in
            // export mode gives the export layout. Everything else, anzPids 0 included, reads the
            // XSD file szSchema.
            if (anzPids > 0 && mode >= (short)ProgrammerModes.MODE_STANDARD && mode != (short)ProgrammerModes.MODE_EXPORT)
            {
                //hist. Daten 
                return MakeHisDataSet(mode, anzPids, szSchema);
            }
            else if (anzPids < 0 && mode == (short)ProgrammerModes.MODE_ALARM)
            {
                //Alarm- und Ereignisdaten
                return MakeAlrDataSet();
            }
            else if (anzPids < 0 || anzPids > 0)
            {
                if (mode == (short)ProgrammerModes.MODE_EXPORT)
                {
                    return MakeExportDataSet(nExport, anzPids);
                }
            }
            return MakeDataSet(szSchema);
        }

        /// <summary>
        /// DataSet erzeugen
        /// wird für die Programmverwaltung (programme laden etc) benutzt
        /// </summary>
        /// <param name="szXMLShema"> der Name des XML-Schemas </param>
        /// <returns> DataSet-Objekt</returns>
        private DataSet MakeDataSet(string szXMLShema)
        {
            DataSet ds = null;
            try
            {
                // A null schema path yields a null DataSet, which makes the constructors stop
                // before creating anything.
                if (szXMLShema != null)
                {
                    ds = new DataSet();
                    ds.ReadXmlSchema(szXMLShema);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }

        ///<summary>
        ///Abhänging vom Inhalt des Parameters mode werden das Dataset ermittelt
        ///Mögliche Inhalte: 0-Default oder (1-DataSetHisFile) oder 2-aus Schemabeschreibung
        ///</summary>
        ///<param name="mode"> Modus - siehe Inhalt </param>
        ///<returns>DataSet mit den historische (gespeicherte) Daten</returns>
        private DataSet MakeHisDataSet(short mode, short anzPids, string szSchema)
        {
            DataSet ds = null;
            try
            {
                string szXsdFile;
                // MODE_STANDARD builds channel 1 in code: DateAndTime, dwNanoSec, then PID1,
                // Quality1, MeasValue1 and Modified1. The other modes take channel 1 from a typed
                // DataSet or from the XSD file.
                if (mode == (short)ProgrammerModes.MODE_STANDARD)
                {
                    ds = new DataSet();
                    ds.Tables.Add("Measvalues");
                    ds.Tables["Measvalues"].Columns.Add("DateAndTime", typeof(System.DateTime));
                    ds.Tables["Measvalues"].Columns.Add("dwNanoSec", typeof(System.Int32));
                    ds.Tables["Measvalues"].Columns.Add("PID1", typeof(System.Int32));
                    ds.Tables["Measvalues"].Columns.Add("Quality1", typeof(System.Int32));
                    ds.Tables["Measvalues"].Columns.Add("MeasValue1", typeof(System.Double));
                    ds.Tables["Measvalues"].Columns.Add("Modified1", typeof(System.Int16));
                    ds.Tables["Measvalues"].AcceptChanges();
                    ds.AcceptChanges();
                }
                else if (mode == (short)ProgrammerModes.MODE_DATASETHISFILE)
                {
                    // The typed history DataSet supplies the Measvalues table with its channel-1
                    // columns, which the loop below copies.
                    ds = new XMLDataSetHisFile();
                    XMLDataSetHisFile.MeasValuesDataTable mvdt = new XMLDataSetHisFile.MeasValuesDataTable();
                }
                else if (mode == (short)ProgrammerModes.MODE_HISFROMSCHEMA)
                {
                    // The schema file must define a Measvalues table with channel-1 columns,
                    // because the copying below looks that table up by name.
                    szXsdFile = szSchema;
                    ds = new DataSet();
                    ds.ReadXmlSchema(szXsdFile);
                }
                string szName;
                Type type;
                int idx;
                // Only the first nNoTableCols columns serve as templates, so columns added inside
                // the loop are never copied again.
                int nNoTableCols = ds.Tables["Measvalues"].Columns.Count;
                // Channel 1 already exists, so copies start at 2. Example: anzPids = 3 adds PID2,
                // Quality2, MeasValue2 and Modified2, then the same four with suffix 3.
                // With anzPids of 1 or less, nothing is added.
                for (ushort j = 2; j <= anzPids; j++)
                {
                    string szNmrs = j.ToString();
                    {
                        for (int i = 0; i < nNoTableCols; i++)
                        {
                            type = ds.Tables["Measvalues"].Columns[i].DataType;
                            szName = ds.Tables["Measvalues"].Columns[i].ColumnName;
                            // The copy name is the text before the first '1' plus the channel
                            // number: "MeasValue1" becomes "MeasValue12" for j = 12. Columns
                            // without a '1', such as DateAndTime, are not copied.
                            idx = szName.IndexOf("1");
                            if (idx != -1)
                            {
                                string szSpalte = szName.Substring(0, idx) + szNmrs;
                                ds.Tables["Measvalues"].Columns.Add(szSpalte, type);
                            }
                        }
                    }
                }
                ds.Tables["Measvalues"].AcceptChanges();
                ds.AcceptChanges();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;

        }

        /// <summary>
        /// DataSet für Alarm- und Ereignisdaten erzeugen
        /// </summary>
        private DataSet MakeAlrDataSet()
        {
            DataSet ds = null;
            try
            {
                // The typed DataSet already contains the Alarms table. CreateTablesInDB later
                // turns its columns and key into a CREATE TABLE.
                ds = new SchemaDataSetAlarm();
                SchemaDataSetAlarm.AlarmsDataTable alrtbl = new SchemaDataSetAlarm.AlarmsDataTable();
                ds.Tables["Alarms"].AcceptChanges();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;

        }


        /// <summary>
        /// Exportanzeige erzeugen
        /// </summary>
        /// <returns> der Modus in mode bestimmt das DataSet
        /// mode == 1 Itemname
        /// mode == 2 DateTimee
        /// mode == 4 nanosec
        /// mode == 8 PID
        /// mode == 16 Quality
        /// mode == 32 MeasValue
        /// mode == 64 Modified
        /// </returns>
        private DataSet MakeExportDataSet(short mode, short anzPids)
        {
            DataSet ds = null;
            try
            {
                ds = new DataSet();
                //Achtung reihenfolge der Abarbeitung
                DataColumn[] autoIncrementColumn = new DataColumn[1];
                bool bAutoIncrement = false;
                ds.Tables.Add("Exportvalues");
                // Key columns are added only for database targets; CSV and workbook exports get no
                // key.
                if ((m_connType != Database.CSVAPPEND) &&
                    (m_connType != Database.EXCELAPPEND))
                {
                    // ACCESSAPPEND with anzPids 2 and mode 0x2A (time, PID, value) lacks bit 0x04,
                    // so RefNo becomes an auto-increment key. The loop then adds DateAndTime,
                    // PID1, MeasValue1, PID2 and MeasValue2. With bits 0x02 and 0x04 and anzPids
                    // above 0, DateAndTime and dwNanoSec come first and form a two-column key
                    // instead. With anzPids 0, no key is made.
                    if ((anzPids < 0) || ((mode & 0x04) != 4) || ((mode & 0x02) != 2))
                    {
                        ds.Tables["Exportvalues"].Columns.Add("RefNo", typeof(System.Int32));
                        ds.Tables["Exportvalues"].Columns["RefNo"].AutoIncrement = true;
                        autoIncrementColumn[0] = ds.Tables["Exportvalues"].Columns["RefNo"];
                        bAutoIncrement = true;
                    }
                    else if ((anzPids > 0) && ((mode & 0x02) == 2) && ((mode & 0x04) == 4))
                    {
                        autoIncrementColumn = new DataColumn[2];
                        ds.Tables["Exportvalues"].Columns.Add("DateAndTime", typeof(DateTime));
                        autoIncrementColumn[0] = ds.Tables["Exportvalues"].Columns["DateAndTime"];
                        ds.Tables["Exportvalues"].Columns.Add("dwNanoSec", typeof(System.Int32));
                        autoIncrementColumn[1] = ds.Tables["Exportvalues"].Columns["dwNanoSec"];
                        bAutoIncrement = true;
                    }
                }


                // A negative anzPids means one value per row: the columns carry no channel number,
                // such as Itemname, DateAndTime or MeasValue.
                if (anzPids < 0)
                {
                    if (m_connType != Database.EXCELAPPEND)
                    {
                        if ((mode & 0x01) == 1)
                        {
                            ds.Tables["Exportvalues"].Columns.Add("Itemname", typeof(System.String));
                            ds.Tables["Exportvalues"].Columns["Itemname"].MaxLength = 255;
                        }
                        if ((mode & 0x02) == 2)
                        {
                            ds.Tables["Exportvalues"].Columns.Add("DateAndTime", typeof(System.DateTime));
                        }
                        if ((mode & 0x04) == 4)
                        {
                            ds.Tables["Exportvalues"].Columns.Add("dwNanoSec", typeof(System.Int32));
                        }
                        if ((mode & 0x08) == 8)
                        {
                            ds.Tables["Exportvalues"].Columns.Add("PID", typeof(System.Int32));
                        }
                        if ((mode & 0x10) == 16)
                        {
                            ds.Tables["Exportvalues"].Columns.Add("Quality", typeof(System.Int32));
                        }
                        if ((mode & 0x20) == 32)
                        {
                            ds.Tables["Exportvalues"].Columns.Add("MeasValue", typeof(System.Double));
                        }
                        if ((mode & 0x40) == 64)
                        {
                            ds.Tables["Exportvalues"].Columns.Add("Modified", typeof(System.Int16));
                        }

                        if (bAutoIncrement)
                        {
                            ds.Tables["Exportvalues"].PrimaryKey = autoIncrementColumn;
                        }
                    }
                    else
                    {
                        if ((mode & 0x01) == 1)
                        {
                            ds.Tables["Exportvalues"].Columns.Add("Itemname", typeof(System.String));
                            ds.Tables["Exportvalues"].Columns["Itemname"].MaxLength = 255;
                        }
                        if ((mode & 0x02) == 2)
                        {
                            // The workbook export stores the time as text of up to 30 characters
                            // instead of a DateTime column.
                            ds.Tables["Exportvalues"].Columns.Add("DateAndTime", typeof(System.String));
                            ds.Tables["Exportvalues"].Columns["DateAndTime"].MaxLength = 30;
                        }
                        if ((mode & 0x04) == 4)
                        {
                            ds.Tables["Exportvalues"].Columns.Add("dwNanoSec", typeof(System.Int32));
                        }
                        if ((mode & 0x08) == 8)
                        {
                            ds.Tables["Exportvalues"].Columns.Add("PID", typeof(System.Int32));
                        }
                        if ((mode & 0x10) == 16)
                        {
                            ds.Tables["Exportvalues"].Columns.Add("Quality", typeof(System.Int32));
                        }
                        if ((mode & 0x20) == 32)
                        {
                            ds.Tables["Exportvalues"].Columns.Add("MeasValue", typeof(System.Double));
                        }
                        if ((mode & 0x40) == 64)
                        {
                            ds.Tables["Exportvalues"].Columns.Add("Modified", typeof(System.Int16));
                        }

                        if (bAutoIncrement)
                        {
                            ds.Tables["Exportvalues"].PrimaryKey = autoIncrementColumn;
                        }
                    }


                }
                else
                {
                    // Per-channel layout: the selected columns repeat with suffix 1 to anzPids
                    // after any key columns. Mode 0x28 with anzPids 3 gives PID1, MeasValue1,
                    // PID2, MeasValue2, PID3 and MeasValue3.
                    for (int i2 = 0; i2 < anzPids; i2++)
                    {
                        int n = (i2 + 1);
                        string szNmrs = Convert.ToString(n);

                        if (m_connType != Database.EXCELAPPEND)
                        {
                            // In per-channel mode, the time columns are added only once, before
                            // channel 1, unless the keyed layout has already added them above.
                            if (((mode & 0x02) == 2) && (i2 == 0) && (m_connType == Database.CSVAPPEND))
                            {
                                // CSV keeps the time as text of at most 30 characters, as the
                                // workbook case does.
                                ds.Tables["Exportvalues"].Columns.Add("DateAndTime", typeof(System.String));
                                ds.Tables["Exportvalues"].Columns["DateAndTime"].MaxLength = 30;
                            }
                            else if (((mode & 0x02) == 2) && (i2 == 0) && !ds.Tables["Exportvalues"].Columns.Contains("DateAndTime"))
                            {
                                ds.Tables["Exportvalues"].Columns.Add("DateAndTime", typeof(System.DateTime));
                            }
                            if (((mode & 0x04) == 4) && (i2 == 0) && !ds.Tables["Exportvalues"].Columns.Contains("dwNanoSec"))
                            {
                                ds.Tables["Exportvalues"].Columns.Add("dwNanoSec", typeof(System.Int32));
                            }

                            if ((mode & 0x01) == 1)
                            {
                                ds.Tables["Exportvalues"].Columns.Add("Itemname" + szNmrs, typeof(System.String));
                                ds.Tables["Exportvalues"].Columns["Itemname" + szNmrs].MaxLength = 255;
                            }
                            if ((mode & 0x08) == 8)
                            {
                                ds.Tables["Exportvalues"].Columns.Add("PID" + szNmrs, typeof(System.Int32));
                            }
                            if ((mode & 0x10) == 16)
                            {
                                ds.Tables["Exportvalues"].Columns.Add("Quality" + szNmrs, typeof(System.Int32));
                            }
                            if ((mode & 0x20) == 32)
                            {
                                ds.Tables["Exportvalues"].Columns.Add("MeasValue" + szNmrs, typeof(System.Double));
                            }
                            if ((mode & 0x40) == 64)
                            {
                                ds.Tables["Exportvalues"].Columns.Add("Modified" + szNmrs, typeof(System.Int16));
                            }
                            if (bAutoIncrement)
                            {
                                ds.Tables["Exportvalues"].PrimaryKey = autoIncrementColumn;
                            }
                        }
                        else
                        {
                            if (((mode & 0x02) == 2) && (i2 == 0))
                            {
                                ds.Tables["Exportvalues"].Columns.Add("DateAndTime", typeof(System.String));
                                ds.Tables["Exportvalues"].Columns["DateAndTime"].MaxLength = 30;
                            }
                            if (((mode & 0x04) == 4) && (i2 == 0))
                            {
                                ds.Tables["Exportvalues"].Columns.Add("dwNanoSec", typeof(System.Int32));
                            }

                            if ((mode & 0x01) == 1)
                            {
                                ds.Tables["Exportvalues"].Columns.Add("Itemname" + szNmrs, typeof(System.String));
                                ds.Tables["Exportvalues"].Columns["Itemname" + szNmrs].MaxLength = 255;
                            }
                            if ((mode & 0x08) == 8)
                            {
                                ds.Tables["Exportvalues"].Columns.Add("PID" + szNmrs, typeof(System.Int32));
                            }
                            if ((mode & 0x10) == 16)
                            {
                                ds.Tables["Exportvalues"].Columns.Add("Quality" + szNmrs, typeof(System.Int32));
                            }
                            if ((mode & 0x20) == 32)
                            {
                                ds.Tables["Exportvalues"].Columns.Add("MeasValue" + szNmrs, typeof(System.Double));
                            }
                            if ((mode & 0x40) == 64)
                            {
                                ds.Tables["Exportvalues"].Columns.Add("Modified" + szNmrs, typeof(System.Int16));
                            }
                            if (bAutoIncrement)
                            {
                                ds.Tables["Exportvalues"].PrimaryKey = autoIncrementColumn;
                            }
                        }


                    }
                }

                ds.Tables["Exportvalues"].AcceptChanges();
                ds.AcceptChanges();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }

        /// <summary>
        /// DataSet für ProgrammerMode.
        /// Wurde mit Data>GenDataSetClass generiert
        /// </summary>
        ///<returns>Ein DataSet-Object</returns>
        private DataSet MakeDataSetProgrammer()
        {
            DataSet ds = null;
            try
            {
                // The typed DataSet already holds the tables named below. CreateTablesInDB or
                // CreateTablesInDBWithCheck turns each of them into a CREATE TABLE.
                ds = new DataSetProgrammer();
                DataSetProgrammer.ProgrammgeberDataTable progGeber =
                          new DataSetProgrammer.ProgrammgeberDataTable();
                ds.Tables["Programmgeber"].AcceptChanges();

                DataSetProgrammer.ProgrammgeberKS108DataTable progGeber2 =
                          new DataSetProgrammer.ProgrammgeberKS108DataTable();

                ds.Tables["ProgrammgeberKS108"].AcceptChanges();

                DataSetProgrammer.ProgSpurenDataTable progSpuren =
                          new DataSetProgrammer.ProgSpurenDataTable();
                ds.Tables["ProgSpuren"].AcceptChanges();

                DataSetProgrammer.ProgrammeDataTable programme =
                          new DataSetProgrammer.ProgrammeDataTable();
                ds.Tables["Programme"].AcceptChanges();

                DataSetProgrammer.ProgBitTextDataTable progBit =
                          new DataSetProgrammer.ProgBitTextDataTable();
                ds.Tables["ProgBitText"].AcceptChanges();

                DataSetProgrammer.ProgAddParameterDataTable progAddParameter =
                          new DataSetProgrammer.ProgAddParameterDataTable();

                ds.Tables["ProgAddParameter"].AcceptChanges();


                ds.AcceptChanges();

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }

        /// <summary>
        /// DataSet für ProgrammerMode.
        /// Wurde mit Data>GenDataSetClass generiert
        /// Eurotherm Programmgeber1-6
        /// </summary>
        ///<returns>Ein DataSet-Object</returns>
        private DataSet MakeDataSetEurothermProgrammer()
        {
            DataSet ds = null;
            try
            {
                ds = new DataSetProgrammerEurotherm();
                DataSetProgrammerEurotherm.Programmgeber350xDataTable progGeber =
                          new DataSetProgrammerEurotherm.Programmgeber350xDataTable();
                ds.Tables["Programmgeber350x"].AcceptChanges();

                ds.AcceptChanges();

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }


        /// <summary>
        /// DataSet für ProgrammeMode.
        /// Wurde mit Data>GenDataSetClass generiert
        /// </summary>
        ///<returns>Ein DataSet-Object</returns>
        private DataSet MakeDataSetProgramme()
        {
            DataSet ds = null;
            try
            {
                ds = new DataSetProgramme();
                DataSetProgramme.SpurenDataTable progSpuren =
                          new DataSetProgramme.SpurenDataTable();
                ds.Tables["Spuren"].AcceptChanges();
                ds.AcceptChanges();

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }

        /// <summary>
        /// DataSet für ProgrammeMode.
        /// Eurotherm Programmgeber1-6
        /// Wurde mit Data>GenDataSetClass generiert
        /// </summary>
        ///<returns>Ein DataSet-Object</returns>
        private DataSet MakeDataSetEurothermProgramme()
        {
            DataSet ds = null;
            try
            {
                ds = new DataSetProgrammeEurotherm();
                DataSetProgrammeEurotherm.Segmente350xDataTable progSegmente =
                          new DataSetProgrammeEurotherm.Segmente350xDataTable();
                ds.Tables["Segmente350x"].AcceptChanges();
                ds.AcceptChanges();

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }

        /// <summary>
        /// DataSet für PolygonImport.
        /// </summary>
        ///<returns>Ein DataSet-Object</returns>
        private DataSet MakeDataSetPolygonImport()
        {
            DataSet ds = null;
            try
            {
                ds = new PolygonImport();
                PolygonImport.Tabelle1DataTable polyImport =
                          new PolygonImport.Tabelle1DataTable();
                ds.Tables["Tabelle1"].AcceptChanges();
                ds.AcceptChanges();

            }
            catch (Exception ex)
            {
                throw ex;
            }
            return ds;
        }


        /// <summary>
        /// Datenbank auf dem SQL Server 2005 löschen
        /// </summary>
        private void DeleteSql2005DB(string szPath, string szDbFile)
        {
            SqlConnection connection = new SqlConnection();
            connection.ConnectionString = "SERVER = .\\SQLEXPRESS;Database =;Integrated Security=True;";
            // Connects at server level (bCreate true, no database), because a database cannot be
            // dropped while it is the connection's current database.
            connection.ConnectionString = GetSqlConnectionString(true, null);
            string szCb = "DROP DATABASE " + QuoteSqlName(szDbFile);
            SqlCommand sqlCommand = new SqlCommand(szCb, connection);
            try
            {
                connection.Open();
                sqlCommand.ExecuteNonQuery();
                connection.Close();
                try
                {
                    // After DROP DATABASE the log and data files are deleted only if they still
                    // exist, so files the server already removed cause no error.
                    if (File.Exists(szPath + "\\" + szDbFile + "_log.ldf"))
                    {
                        File.Delete(szPath + "\\" + szDbFile + "_log.ldf");
                    }
                    if (File.Exists(szPath + "\\" + szDbFile + ".mdf"))
                    {
                        File.Delete(szPath + "\\" + szDbFile + ".mdf");
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                connection.Close();
            }
        }

        /// <summary>
        /// DataBaseFilePath aktualisieren
        /// </summary>
        /// <param name="DbFile"> Structur </param>
        /// <returns> aktualisierten DataBaseFilePath</returns>
        private DBFILE GetFilePath(DBFILE DbFile)
        {
            DBFILE dbf = new DBFILE();
            string szPath = DbFile.BaseDir;
            int iIndex = -1;
            dbf = DbFile;
            // A set BaseDir takes precedence. Otherwise the folder comes from
            // DbFile.ExecutingAssembly or, when that is empty too, from the running assembly's
            // code base.
            if ((szPath == null) || (szPath.Trim() == ""))
            {
                if ((DbFile.ExecutingAssembly == null) || (DbFile.ExecutingAssembly.Trim() == ""))
                {
                    szPath = Assembly.GetExecutingAssembly().CodeBase;
                }
                else
                {
                    szPath = DbFile.ExecutingAssembly;
                }
                // Cuts at the last '\': "C:\App\Tool.exe" becomes "C:\App". A URL-style code base
                // has no '\' and passes through unchanged to the steps below.
                iIndex = szPath.LastIndexOf("\\");
                if (iIndex != -1)
                {
                    szPath = szPath.Substring(0, iIndex);
                }

            }
            iIndex = szPath.LastIndexOf("://");
            if (iIndex != -1)
            {
                szPath = szPath.Substring(iIndex + (szPath.IndexOf(':', iIndex + 3) == -1 ? 3 : 4)); // keep the root of a path without a drive
            }
            // The single pass removes the last '/' segment: "C:/App/bin/Tool.dll" becomes
            // "C:/App/bin". It applies to a given BaseDir as well, so "C:/Data/Base" becomes
            // "C:/Data", while a path with only '\' separators is kept.
            for (int i = 0; i < 1; i++)
            {
                iIndex = szPath.LastIndexOf("/");
                if (iIndex != -1)
                {
                    szPath = szPath.Substring(0, iIndex);
                }
            }
            // The folder keeps its mixed separators, giving BaseDir "C:/App/bin" and Path
            // "C:/App/bin\Archive" for SubDir "Archive". The Windows file functions accept both
            // separators.
            dbf.BaseDir = szPath;
            if ((DbFile.SubDir != null) && (DbFile.SubDir.Trim() != ""))
            {
                dbf.Path = szPath + "\\" + DbFile.SubDir;
            }

            return dbf;

        }

        /// <summary>
        /// DataBaseFilePath aktualisieren
        /// </summary>
        /// <param name="DbFile"> Structur </param>
        /// <returns> aktualisierten DataBaseFilePath</returns>
        private DBFILE GetExecutingFilePath(DBFILE DbFile)
        {
            DBFILE dbf = new DBFILE();
            string szPath = null;

            dbf = DbFile;
            // Uses the same derivation as GetFilePath, but BaseDir is ignored: the folder comes
            // from ExecutingAssembly or the running assembly. CreateDatabase uses it as the
            // fallback location for the .mdb template.
            if (String.IsNullOrEmpty(DbFile.ExecutingAssembly))
            {
                szPath = Assembly.GetExecutingAssembly().CodeBase;
            }
            else
            {
                szPath = DbFile.ExecutingAssembly;
            }
            int iIndex = szPath.LastIndexOf("\\");
            if (iIndex != -1)
            {
                szPath = szPath.Substring(0, iIndex);
            }
            iIndex = szPath.LastIndexOf("://");
            if (iIndex != -1)
            {
                szPath = szPath.Substring(iIndex + (szPath.IndexOf(':', iIndex + 3) == -1 ? 3 : 4)); // keep the root of a path without a drive
            }
            for (int i = 0; i < 1; i++)
            {
                iIndex = szPath.LastIndexOf("/");
                if (iIndex != -1)
                {
                    szPath = szPath.Substring(0, iIndex);
                }
            }
            dbf.BaseDir = szPath;
            if ((DbFile.SubDir != null) && (DbFile.SubDir.Trim() != ""))
            {
                dbf.Path = szPath + "\\" + DbFile.SubDir;
            }
            return dbf;

        }



        /// <summary>
        /// Constants that give two HISFILESTATUS values short names under this class.
        /// </summary>
        public class STATUS { public const int DB_CLOSED = HISFILESTATUS.Close; public const int DB_OPENINIT = HISFILESTATUS.OpenForWriting; }
        /// <summary>
        /// liefert den DB-Status zurück.
        /// </summary>
        public int HisFileStatus
        {
            // Set to used by a successful OpenForHisWriting, and back to unused by CloseDB and
            // CloseForHisWriting. The other Open methods do not change it.
            get { return m_HisFileStatus; }
        }
        private short m_HisFileStatus = (short)HISTORIC_STATE.HIS_STAT_UNUSED;
    }
}
