/*
 * Loads, edits and saves programmer settings for the designer form, working over two database
 * files. The main file holds Programmgeber, ProgrammgeberKS108, ProgSpuren, ProgAddParameter,
 * ProgBitText and Programme. The second file holds Programmgeber350x and its own ProgAddParameter.
 * Each Read method opens the databases on first use and builds a cached data adapter and DataTable
 * per table, so later calls reuse what is already in memory. Clicking a programmer control
 * highlights it and fills a flex grid in the bottom panel from the table its device type selects,
 * and grid edits are written into the cached rows under one of three change flags.
 * SaveProgrammerChanges writes each flagged group back and refuses a group whose programmer names
 * are duplicated.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;
using TordeVel;

namespace GardeRen
{
    public partial class ConfigDesigner : Form
    {
        /// <summary>
        /// Passed as the first argument of every DatabaseAccess call in this file, for both
        /// database files alike.
        /// </summary>
        private const int PROG_DB_OLEDB = 1;

        /// <summary>
        /// read from database table Programmgeber
        /// </summary>
        private void ReadProgrammer()
        {
            // Loads up to three programmer tables into cached adapters and DataTables:
            // Programmgeber and ProgrammgeberKS108 from the main database, and Programmgeber350x
            // from the Eurotherm one. Rows arrive sorted by Prog_ID.
            string strSQL = "SELECT * FROM Programmgeber ORDER BY Prog_ID";
            try
            {
                // Both databases are opened here, not only the one this block reads. If either
                // open throws, the catch at the end reports it and none of the tables below are
                // loaded on this call.
                if (m_ProgDB == null) OpenProgDatabase();
                if (m_ProgDB_ET == null) OpenEurothermProgDatabase();
                if (m_ProgDB != null && m_connProg != null)
                {
                    // The OR means that a null table alone, as left by ResetProgrammerToInit,
                    // forces the adapter to be rebuilt and the table re-read. Once both are set,
                    // later calls change nothing, so edits held in memory survive repeated reads.
                    if (m_daProg == null || m_ProgDT == null)      // first call of database
                    {
                        m_daProg = m_ProgDB.GetDataAdapter(PROG_DB_OLEDB, strSQL, m_connProg);
                        IDbCommand dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daProg, CBCOMMANDS.SELECT);
                        m_daProg.SelectCommand = dbCommand;
                        DataSet ds = new DataSet();
                        // FillDataAdapter is given the table name Programmgeber, and the same name
                        // picks the table out of the DataSet right below; the two strings must
                        // stay equal.
                        m_ProgDB.FillDataAdapter(PROG_DB_OLEDB, m_daProg, ds, "Programmgeber");
                        if (ds != null)
                        {
                            m_ProgDT = ds.Tables["Programmgeber"];
                            // Insert, delete and update commands are attached only after the fill;
                            // SaveProgrammerChanges hands this adapter to UpdateDataAdapter to
                            // push edited rows back.
                            dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daProg, CBCOMMANDS.INSERT);
                            m_daProg.InsertCommand = dbCommand;
                            dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daProg, CBCOMMANDS.DELETE);
                            m_daProg.DeleteCommand = dbCommand;
                            dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daProg, CBCOMMANDS.UPDATE);
                            m_daProg.UpdateCommand = dbCommand;
                        }
                    }
                }
                if (m_ProgDB != null && m_connProg != null)
                {
                    if (m_daProgKS108 == null || m_ProgDTKS108 == null)      // first call of database
                    {
                        // KS108 programmers share the main database and connection with
                        // Programmgeber but keep their own adapter and table, and they are saved
                        // under their own change flag.
                        strSQL = "SELECT * FROM ProgrammgeberKS108 ORDER BY Prog_ID";
                        m_daProgKS108 = m_ProgDB.GetDataAdapter(PROG_DB_OLEDB, strSQL, m_connProg);
                        IDbCommand dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daProgKS108, CBCOMMANDS.SELECT);
                        m_daProgKS108.SelectCommand = dbCommand;
                        DataSet ds = new DataSet();
                        m_ProgDB.FillDataAdapter(PROG_DB_OLEDB, m_daProgKS108, ds, "ProgrammgeberKS108");
                        if (ds != null)
                        {
                            m_ProgDTKS108 = ds.Tables["ProgrammgeberKS108"];
                            dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daProgKS108, CBCOMMANDS.INSERT);
                            m_daProgKS108.InsertCommand = dbCommand;
                            dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daProgKS108, CBCOMMANDS.DELETE);
                            m_daProgKS108.DeleteCommand = dbCommand;
                            dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daProgKS108, CBCOMMANDS.UPDATE);
                            m_daProgKS108.UpdateCommand = dbCommand;
                        }
                    }
                }
                // This block depends only on the Eurotherm connection; when that connection is
                // null the block is skipped and m_ProgDT350x stays null.
                if (m_ProgDB_ET != null && m_connProgET != null)
                {
                    if (m_daProg350x == null || m_ProgDT350x == null)      // first call of database
                    {
                        strSQL = "SELECT * FROM Programmgeber350x ORDER BY Prog_ID";
                        m_daProg350x = m_ProgDB_ET.GetDataAdapter(PROG_DB_OLEDB, strSQL, m_connProgET);
                        IDbCommand dbCommand = m_ProgDB_ET.GetCommandBuilder(PROG_DB_OLEDB, m_daProg350x, CBCOMMANDS.SELECT);
                        m_daProg350x.SelectCommand = dbCommand;
                        DataSet ds = new DataSet();
                        m_ProgDB_ET.FillDataAdapter(PROG_DB_OLEDB, m_daProg350x, ds, "Programmgeber350x");
                        if (ds != null)
                        {
                            m_ProgDT350x = ds.Tables["Programmgeber350x"];
                            dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daProg350x, CBCOMMANDS.INSERT);
                            m_daProg350x.InsertCommand = dbCommand;
                            dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daProg350x, CBCOMMANDS.DELETE);
                            m_daProg350x.DeleteCommand = dbCommand;
                            dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daProg350x, CBCOMMANDS.UPDATE);
                            m_daProg350x.UpdateCommand = dbCommand;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are shown and swallowed; because of the OR tests, a table left null by a
                // failure is tried again on the next call.
                MESSAGE.Exception(ex.Message);
            }
        }
        /// <summary>
        /// read from database table ProgSpuren
        /// </summary>
        private void ReadProgSpuren()
        {
            // ProgSpuren is read from the main database only, ordered by Programmgeber_nr and then
            // Spur_Nr, though the Eurotherm database is still opened on the way, as in every Read
            // method here.
            string strSQL = "SELECT * FROM ProgSpuren ORDER BY Programmgeber_nr, Spur_Nr";
            try
            {
                if (m_ProgDB == null) OpenProgDatabase();
                if (m_ProgDB_ET == null) OpenEurothermProgDatabase();
                if (m_ProgDB != null && m_connProg != null)
                {
                    if (m_daTrack == null || m_TracksDT == null)      // first call of database
                    {
                        m_daTrack = m_ProgDB.GetDataAdapter(PROG_DB_OLEDB, strSQL, m_connProg);
                        IDbCommand dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daTrack, CBCOMMANDS.SELECT);
                        m_daTrack.SelectCommand = dbCommand;
                        DataSet ds = new DataSet();
                        m_ProgDB.FillDataAdapter(PROG_DB_OLEDB, m_daTrack, ds, "ProgSpuren");
                        if (ds != null)
                        {
                            // m_TracksDT is the first table SaveProgrammerChanges writes when the
                            // main change flag is set.
                            m_TracksDT = ds.Tables["ProgSpuren"];
                            dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daTrack, CBCOMMANDS.INSERT);
                            m_daTrack.InsertCommand = dbCommand;
                            dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daTrack, CBCOMMANDS.DELETE);
                            m_daTrack.DeleteCommand = dbCommand;
                            dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daTrack, CBCOMMANDS.UPDATE);
                            m_daTrack.UpdateCommand = dbCommand;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }
        /// <summary>
        /// read from database table ProgAddParameter
        /// </summary>
        private void ReadAddParameter()
        {
            // The same query text is run against both databases, so each file needs a
            // ProgAddParameter table with Programmgeber_nr and Para_Nr columns.
            string strSQL = "SELECT * FROM ProgAddParameter ORDER BY Programmgeber_nr, Para_Nr";
            try
            {
                if (m_ProgDB == null) OpenProgDatabase();
                if (m_ProgDB_ET == null) OpenEurothermProgDatabase();
                if (m_ProgDB != null && m_connProg != null)
                {
                    if (m_daAddPara == null || m_AddParaDT == null)      // first call of database
                    {
                        m_daAddPara = m_ProgDB.GetDataAdapter(PROG_DB_OLEDB, strSQL, m_connProg);
                        IDbCommand dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daAddPara, CBCOMMANDS.SELECT);
                        m_daAddPara.SelectCommand = dbCommand;
                        DataSet ds = new DataSet();
                        m_ProgDB.FillDataAdapter(PROG_DB_OLEDB, m_daAddPara, ds, "ProgAddParameter");
                        if (ds != null)
                        {
                            m_AddParaDT = ds.Tables["ProgAddParameter"];
                            dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daAddPara, CBCOMMANDS.INSERT);
                            m_daAddPara.InsertCommand = dbCommand;
                            dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daAddPara, CBCOMMANDS.DELETE);
                            m_daAddPara.DeleteCommand = dbCommand;
                            dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daAddPara, CBCOMMANDS.UPDATE);
                            m_daAddPara.UpdateCommand = dbCommand;
                        }
                    }
                }
                // The Eurotherm copy of ProgAddParameter gets its own adapter and table, and it is
                // saved together with Programmgeber350x under m_bProg_ET_DtChanged.
                if (m_ProgDB_ET != null && m_connProgET != null)
                {
                    if (m_daAddPara350x == null || m_AddParaDT350x == null)      // first call of database
                    {
                        m_daAddPara350x = m_ProgDB_ET.GetDataAdapter(PROG_DB_OLEDB, strSQL, m_connProgET);
                        IDbCommand dbCommand = m_ProgDB_ET.GetCommandBuilder(PROG_DB_OLEDB, m_daAddPara350x, CBCOMMANDS.SELECT);
                        m_daAddPara350x.SelectCommand = dbCommand;
                        DataSet ds = new DataSet();
                        // Both fills use the DataSet table name ProgAddParameter, but each goes
                        // into a fresh DataSet, so the two tables don't collide.
                        m_ProgDB_ET.FillDataAdapter(PROG_DB_OLEDB, m_daAddPara350x, ds, "ProgAddParameter");
                        if (ds != null)
                        {
                            m_AddParaDT350x = ds.Tables["ProgAddParameter"];
                            dbCommand = m_ProgDB_ET.GetCommandBuilder(PROG_DB_OLEDB, m_daAddPara350x, CBCOMMANDS.INSERT);
                            m_daAddPara350x.InsertCommand = dbCommand;
                            dbCommand = m_ProgDB_ET.GetCommandBuilder(PROG_DB_OLEDB, m_daAddPara350x, CBCOMMANDS.DELETE);
                            m_daAddPara350x.DeleteCommand = dbCommand;
                            dbCommand = m_ProgDB_ET.GetCommandBuilder(PROG_DB_OLEDB, m_daAddPara350x, CBCOMMANDS.UPDATE);
                            m_daAddPara350x.UpdateCommand = dbCommand;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }
        /// <summary>
        /// read from database table ProgBitText
        /// </summary>
        private void ReadBitTexte()
        {
            // ProgBitText is read from the main database only, sorted by Programmgeber_nr and
            // Spur_Nr, and saved with the main group.
            string strSQL = "SELECT * FROM ProgBitText ORDER BY Programmgeber_nr, Spur_Nr";
            try
            {
                if (m_ProgDB == null) OpenProgDatabase();
                if (m_ProgDB_ET == null) OpenEurothermProgDatabase();
                if (m_ProgDB != null && m_connProg != null)
                {
                    if (m_daBitTexte == null || m_BitTexte == null)      // first call of database
                    {
                        m_daBitTexte = m_ProgDB.GetDataAdapter(PROG_DB_OLEDB, strSQL, m_connProg);
                        IDbCommand dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daBitTexte, CBCOMMANDS.SELECT);
                        m_daBitTexte.SelectCommand = dbCommand;
                        DataSet ds = new DataSet();
                        m_ProgDB.FillDataAdapter(PROG_DB_OLEDB, m_daBitTexte, ds, "ProgBitText");
                        if (ds != null)
                        {
                            m_BitTexte = ds.Tables["ProgBitText"];
                            dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daBitTexte, CBCOMMANDS.INSERT);
                            m_daBitTexte.InsertCommand = dbCommand;
                            dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daBitTexte, CBCOMMANDS.DELETE);
                            m_daBitTexte.DeleteCommand = dbCommand;
                            dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daBitTexte, CBCOMMANDS.UPDATE);
                            m_daBitTexte.UpdateCommand = dbCommand;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }
        /// <summary>
        /// read from database table Programme
        /// </summary>
        private void ReadProgramme()
        {
            // Programme rows are sorted by Programmgeber_nr, Spur_Typ and Spur_Nr; like the other
            // main tables they are written only when m_bProgDtChanged is set.
            string strSQL = "SELECT * FROM Programme ORDER BY Programmgeber_nr, Spur_Typ, Spur_Nr";
            try
            {
                if (m_ProgDB == null) OpenProgDatabase();
                if (m_ProgDB_ET == null) OpenEurothermProgDatabase();
                if (m_ProgDB != null && m_connProg != null)
                {
                    if (m_daPRs == null || m_PRsDT == null)      // first call of database
                    {
                        m_daPRs = m_ProgDB.GetDataAdapter(PROG_DB_OLEDB, strSQL, m_connProg);
                        IDbCommand dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daPRs, CBCOMMANDS.SELECT);
                        m_daPRs.SelectCommand = dbCommand;
                        DataSet ds = new DataSet();
                        m_ProgDB.FillDataAdapter(PROG_DB_OLEDB, m_daPRs, ds, "Programme");
                        if (ds != null)
                        {
                            m_PRsDT = ds.Tables["Programme"];
                            dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daPRs, CBCOMMANDS.INSERT);
                            m_daPRs.InsertCommand = dbCommand;
                            dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daPRs, CBCOMMANDS.DELETE);
                            m_daPRs.DeleteCommand = dbCommand;
                            dbCommand = m_ProgDB.GetCommandBuilder(PROG_DB_OLEDB, m_daPRs, CBCOMMANDS.UPDATE);
                            m_daPRs.UpdateCommand = dbCommand;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }
        /// <summary>
        /// open the programmer database when not open already
        /// </summary>
        /// <returns>true, when opened or already opn, false on error</returns>
        private bool OpenProgDatabase()
        {
            // The file lies in the data subdirectory under the configured base directory and is
            // named after the configuration plus _Progr; for example, base directory Plant, data
            // directory Data and name Line1 give the name Line1_Progr in Plant\Data, with the
            // extension .cdb passed to DatabaseAccess separately.
            string BaseDir = m_ConfigData.CnfData.szBaseDir;
            string DataDir = BaseDir + "\\" + m_ConfigData.CnfData.szDataDir;
            string FName = m_ConfigData.CnfData.szName + "_Progr";
            // Only the first call builds the DatabaseAccess; later calls fall straight through to
            // return true. ResetProgrammerToInit nulls m_ProgDB, which makes the next call build a
            // new one and fetch a connection again.
            if (m_ProgDB == null)
            {
                DBFILE DbFile = new DBFILE();
                DbFile.BaseDir = BaseDir;
                DbFile.SubDir = m_ConfigData.CnfData.szDataDir;
                DbFile.Path = DataDir;
                DbFile.FileName = FName;
                DbFile.ExecutingAssembly = Application.ExecutablePath;
                // The numeric arguments are passed as they stand; the Eurotherm open makes the
                // same call with 2 in the fourth place.
                m_ProgDB = new DatabaseAccess(DbFile, false, 1, 1, this.m_CultureString, ".cdb");
                if (m_ProgDB != null)
                {
                    m_connProg = m_ProgDB.GetConnection(PROG_DB_OLEDB, null, false);   // if open already, only a reference will be returned
                    // The connection is opened only if it is not already open, and every adapter
                    // on the main database runs over it.
                    if (m_connProg != null && m_connProg.State != ConnectionState.Open) m_connProg.Open();
                }
                else m_connProg = null;
            }
            // True means only that the DatabaseAccess object exists; a null connection still
            // yields true, which is why the Read methods also test m_connProg.
            if (m_ProgDB == null) return false;
            else return true;
        }
        /// <summary>
        /// open the programmer database for the eurotherm programmer
        /// </summary>
        /// <returns>true, when opened or already opn, false on error</returns>
        private bool OpenEurothermProgDatabase()
        {
            string BaseDir = m_ConfigData.CnfData.szBaseDir;
            string DataDir = BaseDir + "\\" + m_ConfigData.CnfData.szDataDir;
            // The steps match OpenProgDatabase, but for a file named with the suffix _ProgrEuroTh,
            // and they fill m_ProgDB_ET and m_connProgET instead.
            string FName = m_ConfigData.CnfData.szName + "_ProgrEuroTh";
            if (m_ProgDB_ET == null)
            {
                DBFILE DbFile = new DBFILE();
                DbFile.BaseDir = BaseDir;
                DbFile.SubDir = m_ConfigData.CnfData.szDataDir;
                DbFile.Path = DataDir;
                DbFile.FileName = FName;
                DbFile.ExecutingAssembly = Application.ExecutablePath;
                m_ProgDB_ET = new DatabaseAccess(DbFile, false, 1, 2, this.m_CultureString, ".cdb");
                if (m_ProgDB_ET != null)
                {
                    m_connProgET = m_ProgDB_ET.GetConnection(PROG_DB_OLEDB, null, false);   // if open already, only a reference will be returned
                    if (m_connProgET != null && m_connProgET.State != ConnectionState.Open) m_connProgET.Open();
                }
                else m_connProgET = null;
            }
            if (m_ProgDB_ET == null) return false;
            else return true;
        }
        /// <summary>
        /// save programmer changes to database
        /// </summary>
        private void SaveProgrammerChanges()
        {
            // The wait cursor is reset on every return path below, including the early returns
            // taken when a duplicate-name check fails.
            this.Cursor = Cursors.WaitCursor;
            // The five main-database tables are saved as one group under a single flag, in the
            // order ProgSpuren, Programmgeber, Programme, ProgBitText, ProgAddParameter.
            if (m_bProgDtChanged)
            {
                DataSet ds = m_TracksDT.DataSet;
                m_ProgDB.UpdateDataAdapter(PROG_DB_OLEDB, m_daTrack, ds, "ProgSpuren");
                // AcceptChanges after each update marks the rows unchanged, so a later save
                // doesn't send them again and CheckAllProgrammer no longer sees them as modified
                // or added.
                m_TracksDT.AcceptChanges();
                ds = m_ProgDT.DataSet;
                m_ProgDB.UpdateDataAdapter(PROG_DB_OLEDB, m_daProg, ds, "Programmgeber");
                m_ProgDT.AcceptChanges();
                ds = m_PRsDT.DataSet;
                m_ProgDB.UpdateDataAdapter(PROG_DB_OLEDB, m_daPRs, ds, "Programme");
                m_PRsDT.AcceptChanges();
                ds = m_BitTexte.DataSet;
                m_ProgDB.UpdateDataAdapter(PROG_DB_OLEDB, m_daBitTexte, ds, "ProgBitText");
                m_BitTexte.AcceptChanges();
                ds = m_AddParaDT.DataSet;
                m_ProgDB.UpdateDataAdapter(PROG_DB_OLEDB, m_daAddPara, ds, "ProgAddParameter");
                m_AddParaDT.AcceptChanges();
                m_bProgDtChanged = false;
            }
            if (m_bProgDtKS108Changed)
            {
                // Duplicate programmer names stop this group before any of it is written. The flag
                // stays set so the user can correct the names and save again, and the return also
                // skips the Eurotherm group below.
                if (CheckAllProgrammer(m_ProgDTKS108))
                {
                    this.Cursor = Cursors.Default;
                    return;
                }
                DataSet ds = m_ProgDTKS108.DataSet;
                m_ProgDB.UpdateDataAdapter(PROG_DB_OLEDB, m_daProgKS108, ds, "ProgrammgeberKS108");
                m_ProgDTKS108.AcceptChanges();
                m_bProgDtKS108Changed = false;
            }
            if (m_bProg_ET_DtChanged)
            {
                // Same duplicate check for Programmgeber350x; the Eurotherm ProgAddParameter table
                // is written only after the programmer table has been written.
                if (CheckAllProgrammer(m_ProgDT350x))
                {
                    this.Cursor = Cursors.Default;
                    return;
                }
                DataSet ds = m_ProgDT350x.DataSet;
                m_ProgDB_ET.UpdateDataAdapter(PROG_DB_OLEDB, m_daProg350x, ds, "Programmgeber350x");
                m_ProgDT350x.AcceptChanges();
                ds = m_AddParaDT350x.DataSet;
                m_ProgDB.UpdateDataAdapter(PROG_DB_OLEDB, m_daAddPara350x, ds, "ProgAddParameter");
                m_AddParaDT350x.AcceptChanges();
                m_bProg_ET_DtChanged = false;
            }
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// check, that any programmer name/tip doesn't appear two times, before really saving
        /// </summary>
        /// <param name="progDT"></param>
        /// <returns></returns>
        private bool CheckAllProgrammer(DataTable progDT)
        {
            DataTable modDT = null;
            try
            {
                // GetChanges returns a separate table holding copies of the changed rows, or null
                // when there are none, hence the null tests. Only modified and added rows are
                // checked, since they are the only rows that can introduce a clash.
                modDT = progDT.GetChanges(DataRowState.Modified);
                if (modDT != null)
                {
                    for (int k = 0; k < modDT.Rows.Count; k++)
                    {
                        // Each changed row's name is looked up in the full table, so a new row
                        // clashing with an unchanged one is caught too. The first clash ends the
                        // check with true after its message has been shown.
                        if (CheckProgrammerOfDataRow(progDT, modDT.Rows[k])) return true;
                    }
                }
                modDT = progDT.GetChanges(DataRowState.Added);
                if (modDT != null)
                {
                    for (int k = 0; k < modDT.Rows.Count; k++)
                    {
                        if (CheckProgrammerOfDataRow(progDT, modDT.Rows[k])) return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception is reported and the method returns false, so the caller goes on
                // with the save.
                MESSAGE.Exception(ex.Message);
            }
            return false;
        }

        private bool CheckProgrammerOfDataRow(DataTable dt, DataRow dr)
        {
            string Programmer;
            string strFilter;
            try
            {
                // Only the Name column is compared. Single quotes are doubled because the name
                // sits inside a quoted literal of the filter expression; a name Oven's becomes
                // Name = 'Oven''s'.
                Programmer = System.Convert.ToString(dr["Name"]);
                strFilter = "Name = '" + Programmer.Replace("'", "''") + "'";
                DataRow[] drs = dt.Select(strFilter);
                // The row being checked is itself in dt, so one match is normal and more than one
                // means a duplicate; DataTable.Select by default leaves out deleted rows. Example:
                // two rows named Oven1 give drs.Length 2, and the message shows Oven1 for
                // %PROGRAMMER% and 2 for %n%.
                if (drs.Length > 1)
                {
                    string ErrText = res.GetString("PROGRAMMER_CHECKERROR");
                    ErrText = ErrText.Replace("%PROGRAMMER%", Programmer);
                    ErrText = ErrText.Replace("%n%", drs.Length.ToString());
                    MessageBox.Show(ErrText, res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return true;
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return false;
        }
        private void ResetProgrammerToInit()
        {
            // Clears the three change flags and drops the cached tables and both DatabaseAccess
            // objects. The next Read call therefore reopens the databases and, because each table
            // is null, rebuilds its adapter and reloads the data. The adapter and connection
            // fields are left as they are.
            m_bProgDtChanged = false;
            m_bProgDtKS108Changed = false;
            m_bProg_ET_DtChanged = false;
            m_ProgDT = null;
            m_ProgDB = null;
            m_ProgDTKS108 = null;
            m_ProgDT350x = null;
            m_ProgDB_ET = null;
            m_AddParaDT = null;
            m_AddParaDT350x = null;
            m_BitTexte = null;
            m_TracksDT = null;
            m_PRsDT = null;
        }
        /// <summary>
        /// react on Click on Programmer control: show details in bottom part of editor window
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void prog_Click(object sender, EventArgs e)
        {
            // BottomPN is resized to a quarter of the form height to make room for the details
            // grid.
            m_ActiveControl = sender;
            BottomPN.Height = this.Height / 4;
            // Black marks "nothing saved", because the selected control is itself painted black. A
            // saved color other than black means a programmer is still highlighted, and it gets
            // its old colors back.
            if (m_progSavColor != Color.Black)       // restore last activ bit button color
            {
                if (m_prog != null)
                {
                    m_prog.BackColor = m_progSavColor;
                    m_prog.ForeColor = Color.Black;
                }
            }
            // Highlights on a device or interface control are undone the same way, so only one
            // control on the form appears selected. Only m_ifc is set to null afterwards.
            if (m_savColor != Color.Black)
            {
                if (m_dev != null)
                {
                    m_dev.BackColor = m_savColor;
                    m_dev.ForeColor = Color.Black;
                    m_dev.lblDescr.ForeColor = Color.Blue;
                }
            }
            if (m_ifcSavColor != Color.Black)
            {
                if (m_ifc != null)
                {
                    m_ifc.BackColor = m_ifc.mainPN.BackColor = m_ifcSavColor;
                    m_ifc.ForeColor = Color.Black;
                    m_ifc = null;
                }
            }
            // The sender must be a ProgrammerControl; the cast throws for any other control.
            m_prog = (ProgrammerControl)sender;
            CopyTLB.Enabled = true;
            DeleteTLB.Enabled = true;
            // The control's current color is stored before it is painted black, so the next
            // programmer click can restore it.
            m_progSavColor = m_prog.BackColor;
            m_prog.BackColor = System.Drawing.Color.Black;
            m_prog.ForeColor = Color.White;
            // The interface number and address stored in the control decide which rows the grid
            // shows.
            ReadProgrammerToGrid(m_prog, m_prog.m_IfcNr, m_prog.m_usAddr);
        } // end prog_Click
        /// <summary>
        /// read the programmer data of the control and display them in FlexGrid control
        /// </summary>
        /// <param name="prog_ctrl"></param>
        /// <param name="nIfcNr"></param>
        /// <param name="usAddr"></param>
        private void ReadProgrammerToGrid(ProgrammerControl prog_ctrl, byte nIfcNr, ushort usAddr)
        {
            // Loads the programmer tables on first use; later calls keep the cached tables,
            // including any unsaved edits.
            ReadProgrammer();
            try
            {
                // m_bReadToFgIsActiv is true only while the grids are being rebuilt, and it is
                // reset on both the normal and the error path.
                m_bReadToFgIsActiv = true;
                // The other detail grids, the label, the splitter and most of the right panel
                // (narrowed to 4 pixels) are hidden, so the programmer grid has the bottom panel
                // to itself.
                c1FG2.Clear();
                c1FG2.Visible = false;
                c1FG4.Clear();
                c1FG4.Visible = false;
                label1.Visible = false;
                c1FG1.Clear();
                c1FG1.Visible = false;
                c1FG3.Clear();
                c1FG3.Visible = false;
                RightPN.Width = 4;
                splitterRight.Visible = false;
                // The programmer grid is created once and reused; its event handlers are attached
                // only here, so later clicks don't add them again.
                if (C1FG_Prog == null)
                {
                    C1FG_Prog = new C1.Win.C1FlexGrid.C1FlexGrid();
                    C1FG_Prog.Dock = DockStyle.Fill;
                    C1FG_Prog.ContextMenu = this.contextMenuProgrammer;
                    BottomPN.Controls.Add(C1FG_Prog);
                    C1FG_Prog.AfterSelChange += new C1.Win.C1FlexGrid.RangeEventHandler(C1FG_Prog_AfterSelChange);
                    C1FG_Prog.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(C1FG_Prog_AfterEdit);
                    C1FG_Prog.CellButtonClick += new C1.Win.C1FlexGrid.RowColEventHandler(C1FG_Prog_CellButtonClick);

                }
                // A new ConfigProgrFG wrapper around the same grid is made on every call, and the
                // grid stays hidden while it is refilled.
                this.cfgFG4 = new ConfigProgrFG(C1FG_Prog, this.m_CultureString);
                C1FG_Prog.Visible = false;
                string filter;
                // The device type picks the table and filter. Type 41 uses ProgrammgeberKS108
                // filtered by interface number alone. Types 53, 54, 46 and 47 use
                // Programmgeber350x filtered by interface and address and also pass the type.
                // Every other type uses Programmgeber with both filters; for interface 2 and
                // address 5 the filter is IfcNo = 2 AND DevAddr = 5.
                if (prog_ctrl.m_deviceType == 41)   // KS 108 software programmer
                {
                    filter = "IfcNo = " + nIfcNr.ToString();
                    cfgFG4.SetProgrammerToGrid(m_ProgDTKS108, filter, 0);
                    this.m_ActiveDeviceType = prog_ctrl.m_deviceType;
                    this.m_ActiveProgControl = prog_ctrl;
                }
                else if (prog_ctrl.m_deviceType == 53 ||
                    prog_ctrl.m_deviceType == 54 ||
                    prog_ctrl.m_deviceType == 46 ||
                    prog_ctrl.m_deviceType == 47)
                {
                    filter = "IfcNo = " + nIfcNr.ToString() + " AND DevAddr = " + usAddr.ToString();
                    cfgFG4.SetProgrammerToGrid(m_ProgDT350x, filter, prog_ctrl.m_deviceType);
                    // The active type and control are remembered because the edit handlers choose
                    // the table to write from m_ActiveDeviceType.
                    this.m_ActiveDeviceType = prog_ctrl.m_deviceType;
                    this.m_ActiveProgControl = prog_ctrl;
                }
                else
                {
                    filter = "IfcNo = " + nIfcNr.ToString() + " AND DevAddr = " + usAddr.ToString();
                    cfgFG4.SetProgrammerToGrid(m_ProgDT, filter, 0);
                    this.m_ActiveDeviceType = prog_ctrl.m_deviceType;
                    this.m_ActiveProgControl = prog_ctrl;
                }
                C1FG_Prog.Visible = true;
                m_bReadToFgIsActiv = false;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
                m_bReadToFgIsActiv = false;
            }
        } // end ReadProgrammerToGrid

        private void C1FG_Prog_CellButtonClick(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            // Only cells in the column named Directory react; button clicks in any other column do
            // nothing here.
            string strColD = (string)C1FG_Prog.Cols[e.Col].Name;
            // path browser
            if (strColD == "Directory")
            {
                try
                {
                    // The dialog starts in the Programs folder under the base directory. The
                    // chosen path replaces the cell value only when the user confirms with OK, so
                    // Cancel leaves the cell unchanged.
                    this.folderBrowserDialog1.SelectedPath = m_cnfData.szBaseDir + "\\Programs";
                    if (this.folderBrowserDialog1.ShowDialog() == DialogResult.OK)
                    {
                        C1FG_Prog[e.Row, e.Col] = this.folderBrowserDialog1.SelectedPath;
                    }
                }
                catch (Exception ex)
                {
                    MESSAGE.Exception(ex.Message);
                }
            }
        } // end C1FG_Prog_CellButtonClick

        /// <summary>
        /// decide wether cell holds a key field
        /// </summary>
        /// <param name="e"></param>
        /// <returns>true for the fields Prog_ID, IfcNo and DevAddr, false otherwise</returns>

        private bool BeforeEditProgrammer(C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            try
            {
                // The field name of the edited row is stored as UserData on column 1 of c1FG1; e
                // supplies only the row number.
                C1.Win.C1FlexGrid.CellRange rng = c1FG1.GetCellRange(e.Row, 1, e.Row, 1);
                string FieldName = (string)rng.UserData;
                if (FieldName == "Prog_ID" || FieldName == "IfcNo" || FieldName == "DevAddr")    // prog ID may not be changed here
                {
                    return true;
                }
                else return false;
            }
            catch (Exception ex)
            {
                // If the lookup throws, the error is shown and false is returned, so the cell is
                // treated as a non-key field.
                MESSAGE.Exception(ex.Message);
            }
            return false;
        }
        /// <summary>
        /// find all changes in progammer data table
        /// first, set value in FG, so changes in type, name and ifc are considered,
        /// then set ComboBox Fields again
        /// </summary>
        /// <param name="e"></param>
        private void AfterEditProgrammer(C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            string FieldName = null;
            DataRow dr = null;
            object objTmp;
            C1.Win.C1FlexGrid.CellRange rng;
            try
            {

                // The programmer being edited is identified by the Prog_ID shown in cell 1,1 of
                // c1FG1.
                object objProgID = c1FG1[1, 1];
                int ProgID = Convert.ToInt32(objProgID);
                int x = -1;
                int refProgRow = -1;
                DataTable dt;
                // Type 41 selects the KS108 table, any type of 46 or above the 350x table, and
                // anything else Programmgeber.
                if (m_ActiveDeviceType == 41)
                    dt = m_ProgDTKS108;
                else if (m_ActiveDeviceType >= 46)
                    dt = m_ProgDT350x;
                else
                    dt = m_ProgDT;

                for (int k = 0; k < dt.Rows.Count; k++)
                {
                    dr = dt.Rows[k];
                    // Deleted rows are skipped because reading a column of a deleted row throws.
                    if (dr.RowState == DataRowState.Deleted) continue;
                    objTmp = dr["Prog_ID"];
                    x = Convert.ToInt32(objTmp);
                    // The outer loop doesn't stop at a match, so every non-deleted row with this
                    // Prog_ID is updated.
                    if (ProgID == x)
                    {
                        int y = -1;
                        // Finds the C1FG_Prog row showing the same programmer by its Prog_ID
                        // column, searching from row 1 onward.
                        for (int row = 1; row < C1FG_Prog.Rows.Count; row++)
                        {
                            objTmp = C1FG_Prog[row, "Prog_ID"];
                            y = Convert.ToInt32(objTmp);
                            if (y == ProgID)
                            {
                                refProgRow = row;
                                break;
                            }
                        }
                        // Rows 2 onward of c1FG1 are copied back, so the Prog_ID in row 1 is never
                        // written; rows whose UserData carries no field name are skipped.
                        for (int i = 2; i < this.c1FG1.Rows.Count; i++)
                        {
                            rng = c1FG1.GetCellRange(i, 1, i, 1);
                            FieldName = (string)rng.UserData;
                            if (FieldName != null && FieldName.Trim().Length > 0)
                            {
                                if (c1FG1[i, 1] != null)
                                {
                                    // Checkbox cells become true or false in the DataRow; any
                                    // other cell value is stored as it is.
                                    C1.Win.C1FlexGrid.CheckEnum check = c1FG1.GetCellCheck(i, 1);
                                    if (check == C1.Win.C1FlexGrid.CheckEnum.Checked)
                                        dr[FieldName] = true;
                                    else if (check == C1.Win.C1FlexGrid.CheckEnum.Unchecked)
                                        dr[FieldName] = false;
                                    else
                                        dr[FieldName] = c1FG1[i, 1];
                                    // refProgRow stays -1 when the programmer is not shown in the
                                    // grid, and then only the DataRow is updated.
                                    if (refProgRow > 0)
                                    {
                                        if (check == C1.Win.C1FlexGrid.CheckEnum.Checked || check == C1.Win.C1FlexGrid.CheckEnum.Unchecked)
                                            this.C1FG_Prog.SetCellCheck(refProgRow, this.C1FG_Prog.Cols[FieldName].Index, check);
                                        else
                                            this.C1FG_Prog[refProgRow, FieldName] = c1FG1[i, 1];
                                    }
                                } // end if (c1FG1[i, 1] != null...
                                // The change flag is set for each named field row, even when its
                                // cell was null: types of 46 and above set the Eurotherm flag, 41
                                // sets the KS108 flag, and all other types set the main flag.
                                if (this.m_ActiveDeviceType >= 46)
                                    m_bProg_ET_DtChanged = true;
                                else if (this.m_ActiveDeviceType != 41)
                                    m_bProgDtChanged = true;
                                else m_bProgDtKS108Changed = true;
                                // The save button and menu item are enabled so the pending change
                                // can be saved.
                                this.SaveTLB.Enabled = true;
                                this.saveProjectMI.Enabled = true;
                            } // end if (FieldName != null...
                        } // end for (int i = 2; i < c1FG1...
                    }
                } // end for (int k=0; k < dt...
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }
        /// <summary>
        /// change value in editable cell
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void C1FG_Prog_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            short ProgID = -1;
            int row = e.Row;
            // The Prog_ID comes from column 0 of the edited row and must convert to a 16-bit
            // integer, otherwise Convert.ToInt16 throws; this handler has no try block.
            ProgID = System.Convert.ToInt16(C1FG_Prog[row, 0]);
            // Type 41 goes to the KS108 handler, types 46 to 54 to the 350x handler, and all
            // others to the Programmgeber handler; after each handler, the change flag of its
            // group is set.
            if (m_ActiveDeviceType == 41)
            {
                AfterEditProgrammerKS108(ProgID, e);
                m_bProgDtKS108Changed = true;
            }
            else if (m_ActiveDeviceType == 46 ||
                m_ActiveDeviceType == 47 ||
                m_ActiveDeviceType == 48 ||
                m_ActiveDeviceType == 49 ||
                m_ActiveDeviceType == 50 ||
                m_ActiveDeviceType == 51 ||
                m_ActiveDeviceType == 52 ||
                m_ActiveDeviceType == 53 ||
                m_ActiveDeviceType == 54)
            {
                AfterEditProgrammer350x(ProgID, e);
                m_bProg_ET_DtChanged = true;
            }
            else
            {
                AfterEditProgrammer(ProgID, e);
                m_bProgDtChanged = true;
            }
            SaveTLB.Enabled = true;
            saveProjectMI.Enabled = true;
            // Called last, after the table and flags have been updated, with the same Prog_ID and
            // grid row.
            ReadProgrammerToFlexGrid(ProgID, row);

        } // end C1FG_Prog_AfterEdit
    }
}
