/*
 * Loads the setup of an ISO 1745 programmer from the settings database into this form and then
 * reads one stored program from that programmer's own database file. InitProgramEditorISO1745
 * picks one Programmgeber row. It copies that row's track counts, segment count, time base,
 * gradient unit, file location and extra parameter count into fields. It then fills the track, bit
 * title, function block and extra parameter arrays from the related tables, and finally loads the
 * program names and segment values from the program file. ReadProgramFunctionBlockNumbers sizes
 * its arrays from the counts set earlier, so it is called only after them. The two combo box
 * helpers fill the programmer combo box from a list of names and select an entry in it.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Collections;
using System.IO.Ports;

using System.ComponentModel.Design;
using System.Security.Principal;
using System.Security.Permissions;

namespace GALMEVIA
{
    internal partial class ProgramEditor : Form
    {
        /// <summary>
        /// Returns the Programmgeber row index that was used, or -1 when the database is missing,
        /// the query fails, no row matches or an exception occurs; the caller can pass that index
        /// back as prevSelectedProgrammer.
        /// </summary>
        private int InitProgramEditorISO1745(string szProgram,
                                              string szProgrammer,
                                              TordeVel.DatabaseAccess db,
                                              int prevSelectedProgrammer,
                                              bool bArgsPassed)
        {
            string sSQL = "SELECT * FROM Programmgeber";
            DataTable dbTable = null;
            int returnindex = -1;

            try
            {
                // When the database is null or the Programmgeber query fails, nothing is loaded
                // and the method falls through to return -1.
                if ((db != null) && (db.GetDataTable(ref dbTable, sSQL, "Programmgeber")))
                {
                    DataRow row;
                    // Starts as "h" so that the hour branch below is taken unless the TimeBase
                    // column says otherwise.
                    string myTimeBase = "h";

                    // A previous selection is reused only if it lies inside the already filled
                    // programmer list; the list is then not refilled, and the index is used
                    // directly as a row number of the Programmgeber table.
                    if (prevSelectedProgrammer >= 0 &&
                           m_ProgrammerISO1745.Count > 0 &&
                           prevSelectedProgrammer < m_ProgrammerISO1745.Count)
                    {
                        returnindex = prevSelectedProgrammer;
                    }
                    else
                    {
                        //fill up initial ProgrammerList:
                        for (int i = 0; i < dbTable.Rows.Count; i++)
                        {
                            // Reads the Name column of row i, passing "Programmer" plus the row
                            // number as the first argument, in the same way the other calls here
                            // pass a value to fall back on.
                            string tmpProgrammer = TordeVel.DBUTILS.GetDbValue("Programmer" + i.ToString(), "Name", dbTable.Rows[i]);

                            // A name that appears in several rows is listed only once, so the list
                            // can be shorter than the table.
                            if (!m_ProgrammerISO1745.Contains(tmpProgrammer))
                            {
                                m_ProgrammerISO1745.Add(tmpProgrammer);
                            }

                            // szProgrammer = program, which should be initial selected
                            if (!String.IsNullOrEmpty(szProgrammer))
                            {
                                // Only the requested name is trimmed, so a table name with extra
                                // spaces does not match; if several rows match, the last one wins.
                                szProgrammer = szProgrammer.Trim();
                                if (tmpProgrammer == szProgrammer)
                                {
                                    returnindex = i;
                                }
                            }
                        }
                    }

                    // The first programmer is taken only when no name was passed at all; an empty
                    // or unmatched name leaves returnindex at -1, so no data is loaded and -1 is
                    // returned.
                    if ((returnindex < 0) && (szProgrammer == null) && (m_ProgrammerISO1745.Count > 0))
                    {
                        returnindex = 0;
                        szProgrammer = (string)m_ProgrammerISO1745[0];
                    }

                    // get programmator data
                    if ((dbTable.Rows.Count > 0) && (returnindex >= 0) && (returnindex < dbTable.Rows.Count))
                    {
                        // Every later field comes from this single row.
                        row = dbTable.Rows[returnindex];

                        // Number of analog tracks
                        m_nAnalogeSpuren = TordeVel.DBUTILS.GetDbValue(this.m_nAnalogeSpuren, "Nr_a_spur", row);

                        // Number of digital tracks 
                        m_nDigitaleSpuren = TordeVel.DBUTILS.GetDbValue(this.m_nDigitaleSpuren, "Nr_d_spur", row);

                        // The stored segment count is one more than the column value, so 15 in
                        // Anz_Segm gives 16 segments.
                        m_AnzSegmente = (short)(TordeVel.DBUTILS.GetDbValue(this.m_AnzSegmente, "Anz_Segm", row) + 1);

                        // Number of programs
                        m_AnzProgs = TordeVel.DBUTILS.GetDbValue(this.m_AnzSegmente, "Nr_Progs", row);

                        m_ProgramPath = TordeVel.DBUTILS.GetDbValue(m_ProgramPath, "Directory", row);
                        m_ProgramFile = TordeVel.DBUTILS.GetDbValue(m_ProgramFile, "DBFile", row);
                        m_ProgID = TordeVel.DBUTILS.GetDbValue(m_ProgID, "Prog_ID", row);
                        m_DeviceType = TordeVel.DBUTILS.GetDbValue(m_DeviceType, "DeviceType", row);
                        myTimeBase = TordeVel.DBUTILS.GetDbValue(myTimeBase, "TimeBase", row);
                        // Upper-casing and trimming let "h", "H " and "min" match the comparisons
                        // below.
                        myTimeBase = myTimeBase.ToUpper().Trim();
                        // H gives 1 and MIN gives 0; any other text also gives 1, so hours are the
                        // fallback.
                        if (myTimeBase == "H")
                            m_TimeBase = 1;
                        else if (myTimeBase == "MIN")
                            m_TimeBase = 0;
                        else
                            m_TimeBase = 1;

                        // at this device type only minutes as basis unit
                        if ((m_DeviceType == TordeVel.DEVICETYPE.KS94) && (m_TimeBase != 0))
                        {
                            // For KS94 devices the time base is forced to minutes whatever the
                            // table says.
                            m_TimeBase = 0;
                        }

                        // The same variable is reused for the Gradient column; H maps to 2, MIN to
                        // 1, S to 0 and anything else to 1.
                        myTimeBase = TordeVel.DBUTILS.GetDbValue(myTimeBase, "Gradient", row);
                        myTimeBase = myTimeBase.ToUpper().Trim();
                        if (myTimeBase == "H")
                            m_Gradient = 2;
                        else if (myTimeBase == "MIN")
                            m_Gradient = 1;
                        else if (myTimeBase == "S")
                            m_Gradient = 0;
                        else
                            m_Gradient = 1;

                        m_nIfc = TordeVel.DBUTILS.GetDbValue(m_nIfc, "IfcNo", row);
                        m_DevAddr = TordeVel.DBUTILS.GetDbValue(m_DevAddr, "DevAddr", row);
                        m_NoAddParameter = TordeVel.DBUTILS.GetDbValue((short)0, "Anz_Add", row);
                        if (m_ProgramFile != null)
                        {
                            m_ProgramFile = m_ProgramFile.Trim();
                        }

                        if (m_ProgramPath != null)
                        {
                            m_ProgramPath = m_ProgramPath.Trim();
                        }

                        // Resolves the program folder: an empty value uses the base dir plus the
                        // data dir, ".\Progs" with base "C:\App" becomes "C:\App\Progs", a value
                        // containing ":\" is kept, any other value not starting with "\" is put
                        // under the base dir, and a value starting with "\" is left unchanged.
                        if ((m_ProgramPath == null) || (m_ProgramPath == ""))
                        {
                            m_ProgramPath = m_ConfigData.CnfData.szBaseDir + @"\" + m_ConfigData.CnfData.szDataDir;
                        }
                        else if (m_ProgramPath.Substring(0, 2) == @".\")
                        {
                            // relative path  
                            m_ProgramPath = m_ConfigData.CnfData.szBaseDir + m_ProgramPath.Substring(1);
                        }
                        else if (m_ProgramPath.IndexOf(@":\") != -1)
                        {
                            // absolute path  
                            m_ProgramPath = m_ProgramPath.Trim();
                        }
                        else if (m_ProgramPath.Substring(0, 1) != @"\")
                        {
                            // local data dir  
                            m_ProgramPath = m_ConfigData.CnfData.szBaseDir + @"\" + m_ProgramPath;
                        }

                        // The track arrays are recreated from the counts just read, so data from
                        // an earlier programmer is dropped.
                        ASpuren = new PROGSPUREN[m_nAnalogeSpuren];
                        DSpuren = new PROGSPUREN[m_nDigitaleSpuren];
                        for (int i = 0; i < m_nDigitaleSpuren; i++)
                        {
                            // Each digital track gets eight bit titles before any track rows are
                            // read, so the loops below can write to them.
                            DSpuren[i].BitTitles = new string[8];
                        }

                        // Rows come ordered by track type and then track number.
                        sSQL = "SELECT * FROM ProgSpuren WHERE Programmgeber_nr = " + m_ProgID.ToString() + " ORDER BY Spur_TYP,Spur_Nr";
                        // The program number list is rebuilt as "01", "02", … up to m_AnzProgs;
                        // the two-digit padding keeps the sorted text order equal to the numeric
                        // order up to 99.
                        this.PNrComboBox.Items.Clear();
                        this.PNrComboBox.Sorted = true;
                        this.PNrComboBox.Visible = true;
                        int currentProgramIndex = 0;
                        for (int i = 0; i < m_AnzProgs; i++)
                        {
                            currentProgramIndex = i + 1;
                            this.PNrComboBox.Items.Add(currentProgramIndex.ToString("00"));
                        }

                        PNrComboBox.SelectedIndex = 0;


                        // Reuses dbTable, which now holds the track rows of this programmer.
                        if (db.GetDataTable(ref dbTable, sSQL, "ProgSpuren"))
                        {
                            short spur = 0;
                            string spurtyp = "A";

                            for (int r = 0; r < dbTable.Rows.Count; r++)
                            {
                                row = dbTable.Rows[r];

                                spurtyp = TordeVel.DBUTILS.GetDbValue(spurtyp, "Spur_Typ", row);
                                spur = TordeVel.DBUTILS.GetDbValue(spur, "Spur_Nr", row);
                                // Spur_Nr is 1-based in the table; after the shift, rows outside
                                // 1..track count fail the range checks below and are skipped.
                                spur -= 1;

                                // Only the exact types "A" and "D" are handled; rows of any other
                                // type change nothing.
                                if (spurtyp == "A")
                                {
                                    if ((spur >= 0) && (spur < ASpuren.Length))
                                    {
                                        ASpuren[spur].Addr = TordeVel.DBUTILS.GetDbValue(ASpuren[spur].Addr, "Dev_Address", row);
                                        ASpuren[spur].FbNr = TordeVel.DBUTILS.GetDbValue(ASpuren[spur].FbNr, "Dev_Channel", row);
                                        ASpuren[spur].MinVal = TordeVel.DBUTILS.GetDbValue(ASpuren[spur].MinVal, "MinValue", row);
                                        ASpuren[spur].MaxVal = TordeVel.DBUTILS.GetDbValue(ASpuren[spur].MaxVal, "MaxValue", row);
                                        ASpuren[spur].bTimeScale = TordeVel.DBUTILS.GetDbValue(ASpuren[spur].bTimeScale, "Time_scale", row);
                                        ASpuren[spur].bGradient = TordeVel.DBUTILS.GetDbValue(ASpuren[spur].bGradient, "Gradient", row);
                                        ASpuren[spur].bSprung = TordeVel.DBUTILS.GetDbValue(ASpuren[spur].bSprung, "Sprung", row);
                                        ASpuren[spur].Name = TordeVel.DBUTILS.GetDbValue(ASpuren[spur].Name, "Name", row);
                                    }
                                }
                                else if (spurtyp == "D")
                                {
                                    if ((spur >= 0) && (spur < DSpuren.Length))
                                    {
                                        DSpuren[spur].Addr = TordeVel.DBUTILS.GetDbValue(DSpuren[spur].Addr, "Dev_Address", row);
                                        DSpuren[spur].FbNr = TordeVel.DBUTILS.GetDbValue(DSpuren[spur].FbNr, "Dev_Channel", row);
                                        DSpuren[spur].MinVal = TordeVel.DBUTILS.GetDbValue(DSpuren[spur].MinVal, "MinValue", row);
                                        DSpuren[spur].MaxVal = TordeVel.DBUTILS.GetDbValue(DSpuren[spur].MaxVal, "MaxValue", row);
                                        DSpuren[spur].bTimeScale = TordeVel.DBUTILS.GetDbValue(DSpuren[spur].bTimeScale, "Time_scale", row);
                                        DSpuren[spur].bGradient = TordeVel.DBUTILS.GetDbValue(DSpuren[spur].bGradient, "Gradient", row);
                                        DSpuren[spur].bSprung = TordeVel.DBUTILS.GetDbValue(DSpuren[spur].bSprung, "Sprung", row);
                                        DSpuren[spur].Name = TordeVel.DBUTILS.GetDbValue(DSpuren[spur].Name, "Name", row);
                                        // default text for the checkboxes/bits - field is not mandatoryfield
                                        for (int j = 1; j <= DSpuren[spur].BitTitles.Length; j++)
                                        {
                                            // Sets the default titles "1" to "8"; the ProgBitText
                                            // rows read next overwrite them for tracks that have
                                            // an entry.
                                            DSpuren[spur].BitTitles[j - 1] = j.ToString("0");
                                        }
                                    }
                                }
                            }
                        }

                        // Bit texts are kept in a separate table keyed by the digital track
                        // number.
                        sSQL = "SELECT * FROM ProgBitText WHERE Programmgeber_nr = " + m_ProgID.ToString() + " ORDER BY Spur_Nr";
                        if (db.GetDataTable(ref dbTable, sSQL, "ProgBitText"))
                        {
                            short spur = 0;

                            for (int r = 0; r < dbTable.Rows.Count; r++)
                            {
                                row = dbTable.Rows[r];

                                spur = TordeVel.DBUTILS.GetDbValue(spur, "Spur_Nr", row);
                                spur -= 1;

                                if ((spur >= 0) && (spur < DSpuren.Length))
                                {
                                    // Each BitN column gets its own digit as the fallback text,
                                    // matching the defaults set above.
                                    DSpuren[spur].BitTitles[0] = TordeVel.DBUTILS.GetDbValue("1", "Bit1", row);
                                    DSpuren[spur].BitTitles[1] = TordeVel.DBUTILS.GetDbValue("2", "Bit2", row);
                                    DSpuren[spur].BitTitles[2] = TordeVel.DBUTILS.GetDbValue("3", "Bit3", row);
                                    DSpuren[spur].BitTitles[3] = TordeVel.DBUTILS.GetDbValue("4", "Bit4", row);
                                    DSpuren[spur].BitTitles[4] = TordeVel.DBUTILS.GetDbValue("5", "Bit5", row);
                                    DSpuren[spur].BitTitles[5] = TordeVel.DBUTILS.GetDbValue("6", "Bit6", row);
                                    DSpuren[spur].BitTitles[6] = TordeVel.DBUTILS.GetDbValue("7", "Bit7", row);
                                    DSpuren[spur].BitTitles[7] = TordeVel.DBUTILS.GetDbValue("8", "Bit8", row);
                                }
                            }
                        }

                        // Has to follow the assignments of m_AnzSegmente, m_AnzProgs and the track
                        // counts, because it sizes its arrays from them.
                        ReadProgramFunctionBlockNumbers(db, m_ProgID);

                        if (m_NoAddParameter > 0)
                        {
                            // The array length comes from Anz_Add; rows are taken in Para_Nr order
                            // up to that length, and any further rows are ignored.
                            AddParameter = new ADDPARAMETER[m_NoAddParameter];

                            sSQL = "SELECT * FROM ProgAddParameter WHERE Programmgeber_nr = " + m_ProgID.ToString() + " ORDER BY Para_Nr";
                            if (db.GetDataTable(ref dbTable, sSQL, "ProgAddParameter"))
                            {
                                for (int i = 0; ((i < dbTable.Rows.Count) && (i < m_NoAddParameter)); i++)
                                {
                                    row = dbTable.Rows[i];
                                    AddParameter[i] = new ADDPARAMETER();
                                    // No falls back to the position i; the values read later from
                                    // the program file are matched against this number.
                                    AddParameter[i].No = TordeVel.DBUTILS.GetDbValue((short)i, "Para_Nr", row);
                                    AddParameter[i].ItemName = TordeVel.DBUTILS.GetDbValue("", "ItemName", row);
                                    AddParameter[i].PID = TordeVel.DBUTILS.GetDbValue((short)0, "PID", row);
                                    // Starts at zero until a stored value for the loaded program
                                    // is found below.
                                    AddParameter[i].Value = 0.0F;
                                }
                            }
                        }
                        else
                        {
                            AddParameter = null;
                        }

                        // Because the suffix is always appended, the name test always holds, so
                        // the block runs whenever the programmer has at least one track.
                        string programmGeberName = m_ConfigData.CnfData.szName + "_Progr";
                        if ((programmGeberName != null) &&
                            (programmGeberName.Trim() != String.Empty) &&
                            (m_nAnalogeSpuren + m_nDigitaleSpuren > 0))
                        {
                            String progName = String.Empty;

                            //*********************************************************
                            // Doppelte Programmnamen eliminieren ********
                            // zunächst Programmnamen einlesen und dann aufraeumen!!
                            TordeVel.DBFILE dbFile = new TordeVel.DBFILE();

                            // The program database is located through the file name and the
                            // resolved path from the Programmgeber row.
                            dbFile.FileName = m_ProgramFile;
                            dbFile.Path = m_ProgramPath;
                            dbFile.ExecutingAssembly = System.Windows.Forms.Application.ExecutablePath;
                            dbFile.BaseDir = m_ConfigData.CnfData.szBaseDir;
                            dbFile.SubDir = m_ConfigData.CnfData.szDataDir;

                            // Opens the programmer's own program database, which is closed with
                            // CloseDB at the end of this block.
                            TordeVel.DatabaseAccess dbProg = new TordeVel.DatabaseAccess(dbFile,
                                                                                                       false,
                                                                                                       1,
                                                                                                       (short)0,
                                                                                                       this.m_CultureString,
                                                                                                       ".cdb");

                            // Segment 0 rows are read only to collect program names; a name
                            // already in the combo box is not added again.
                            sSQL = "SELECT * FROM Spuren WHERE SegmentNr = 0 ORDER BY ProgName";

                            dbTable = null;
                            this.ProgramComboBox.Items.Clear();
                            this.ProgramComboBox.Sorted = true;
                            if ((dbProg.GetDataTable(ref dbTable, sSQL, "Spuren")) && (dbTable != null))
                            {
                                for (int r = 0; r < dbTable.Rows.Count; r++)
                                {
                                    row = dbTable.Rows[r];
                                    progName = TordeVel.DBUTILS.GetDbValue(progName, "ProgName", row);
                                    progName = progName.Trim();
                                    if (!(this.ProgramComboBox.Items.Contains(progName)))
                                    {
                                        ProgramComboBox.Items.Add(progName);
                                        // Selection is reset to the first entry after each
                                        // addition; with Sorted set that is the alphabetically
                                        // first name.
                                        ProgramComboBox.SelectedIndex = 0;
                                    }
                                }
                            }
                            // The table is disposed and cleared before the variable is reused for
                            // the next query.
                            if (dbTable != null)
                            {
                                dbTable.Dispose();
                            }
                            dbTable = null;
                            //********************************************************

                            if (szProgram == null)
                            {
                                // Without a requested name every program's rows are read, and the
                                // first row after sorting by name decides which program is loaded.
                                sSQL = "SELECT * FROM Spuren ORDER BY ProgName";
                            }
                            else
                            {
                                if (bArgsPassed)
                                {
                                    // The text from ParseSearchString is appended right after the
                                    // column name, so it supplies the comparison as well as the
                                    // value.
                                    sSQL = "SELECT * FROM Spuren WHERE ProgName" + TordeVel.DBUTILS.ParseSearchString(szProgram);
                                }
                                else
                                {
                                    // Single quotes are doubled, so a name like O'Brien is sent as
                                    // 'O''Brien'.
                                    sSQL = "SELECT * FROM Spuren WHERE ProgName= '" + szProgram.Replace("'", "''") + "'";
                                }
                            }

                            // Populate the lists
                            if (dbProg.GetDataTable(ref dbTable, sSQL, "Spuren"))
                            {
                                string spurTypNr = "A";
                                short spurNr = 0;
                                short segmentNr = 0;
                                string tmpSpurTypNr = "";

                                // default segments
                                Init1745DefaultSegments(m_AnzSegmente);

                                // Only the program named in the first row is loaded; segments or
                                // tracks with no row keep the values set by
                                // Init1745DefaultSegments just before.
                                if (dbTable.Rows.Count > 0)
                                {
                                    row = dbTable.Rows[0];
                                    progName = TordeVel.DBUTILS.GetDbValue(progName, "ProgName", row);
                                    progName = progName.Trim();

                                    // Builds a DataTable.Select filter for that one program,
                                    // quoted the same way as the SQL above.
                                    sSQL = "ProgName = '" + progName.Replace("'", "''") + "'";


                                    //check if name already in combobox:
                                    if (!(ProgramComboBox.Items.Contains(progName)))
                                    {
                                        ProgramComboBox.Items.Add(progName);
                                    }

                                    //find Index for scombobox from new added name:
                                    int idx = ProgramComboBox.Items.IndexOf(progName);
                                    // Selects the loaded program in the combo box, including a
                                    // name that was not on the segment 0 list.
                                    if ((idx >= 0) && (ProgramComboBox.Items.Count > 0))
                                    {
                                        ProgramComboBox.SelectedIndex = idx;
                                    }

                                    // Sorting by SpurTypNr and then SegmentNr puts all rows of
                                    // track A1 or D1 before the other tracks of the same type; the
                                    // time-scale copies below read segment times from that first
                                    // track.
                                    DataRow[] foundRows = dbTable.Select(sSQL, "SpurTypNr,SegmentNr");
                                    foreach (DataRow r in foundRows)
                                    {
                                        row = r as DataRow;
                                        tmpSpurTypNr = TordeVel.DBUTILS.GetDbValue(tmpSpurTypNr, "SpurTypNr", row);
                                        // A code such as "A3" gives type A and track index 2; for
                                        // a row whose code starts with neither letter, type, track
                                        // and segment keep the values from the previous row.
                                        if ((tmpSpurTypNr.Substring(0, 1) == "A") || (tmpSpurTypNr.Substring(0, 1) == "D"))
                                        {
                                            spurTypNr = tmpSpurTypNr.Substring(0, 1);
                                            spurNr = (short)(Convert.ToInt16(tmpSpurTypNr.Substring(1)) - 1);
                                            segmentNr = TordeVel.DBUTILS.GetDbValue(segmentNr, "SegmentNr", row);
                                        }

                                        if (spurTypNr == "A")
                                        {
                                            // Analoge Spuren
                                            if ((spurNr >= 0) && (spurNr < SegmASpuren.Length))
                                            {
                                                // A segment time above 3596400 (999 × 3600) keeps
                                                // only its remainder below 3600 on top of that
                                                // limit: 3601234 becomes 3596400 + 1234 = 3597634.
                                                SegmASpuren[spurNr, segmentNr].SegmTime = TordeVel.DBUTILS.GetDbValue(this.SegmASpuren[spurNr, segmentNr].SegmTime, "SegmTime", row);

                                                if (SegmASpuren[spurNr, segmentNr].SegmTime > 3596400)
                                                {
                                                    SegmASpuren[spurNr, segmentNr].SegmTime = 3596400 + (SegmASpuren[spurNr, segmentNr].SegmTime % 3600);
                                                }

                                                SegmASpuren[spurNr, segmentNr].SetValue = TordeVel.DBUTILS.GetDbValue(SegmASpuren[spurNr, segmentNr].SetValue, "SetValue", row);
                                                SegmASpuren[spurNr, segmentNr].grad = TordeVel.DBUTILS.GetDbValue(SegmASpuren[spurNr, segmentNr].grad, "Grad", row);
                                                // The stored Grad is replaced by the value
                                                // CalcGradientISO1745 returns for this track and
                                                // segment, after SegmTime and SetValue have been
                                                // set.
                                                SegmASpuren[spurNr, segmentNr].grad = CalcGradientISO1745(spurNr, segmentNr);
                                                // Time-scaled analog tracks take the segment time of
                                                // track 0 in the same segment; the gradient above
                                                // was already computed with the row's own time.
                                                if (ASpuren[spurNr].bTimeScale)
                                                {
                                                    SegmASpuren[spurNr, segmentNr].SegmTime = SegmASpuren[0, segmentNr].SegmTime;
                                                }
                                            }
                                        }
                                        else if ((spurTypNr == "D") && (spurNr >= 0) && (spurNr < SegmASpuren.Length))
                                        {
                                            // Digitale Spuren
                                            SegmDSpuren[spurNr, segmentNr].SegmTime = TordeVel.DBUTILS.GetDbValue(SegmDSpuren[spurNr, segmentNr].SegmTime, "SegmTime", row);

                                            // Digital segment times are capped in the same way as
                                            // analog ones; digital tracks get no gradient
                                            // recalculation.
                                            if (SegmDSpuren[spurNr, segmentNr].SegmTime > 3596400)
                                            {
                                                SegmDSpuren[spurNr, segmentNr].SegmTime = 3596400 + (SegmDSpuren[spurNr, segmentNr].SegmTime % 3600);
                                            }

                                            SegmDSpuren[spurNr, segmentNr].SetValue = TordeVel.DBUTILS.GetDbValue(SegmDSpuren[spurNr, segmentNr].SetValue, "SetValue", row);
                                            SegmDSpuren[spurNr, segmentNr].grad = TordeVel.DBUTILS.GetDbValue(SegmDSpuren[spurNr, segmentNr].grad, "Grad", row);
                                            // Time-scaled digital tracks copy the segment time of
                                            // digital track 0 in the same segment.
                                            if (DSpuren[spurNr].bTimeScale)
                                            {
                                                SegmDSpuren[spurNr, segmentNr].SegmTime = SegmDSpuren[0, segmentNr].SegmTime;
                                            }
                                        }
                                    }
                                }
                            }

                            // Extra parameter values are read only when the Programmgeber row
                            // declared some and the array was built.
                            if ((AddParameter != null) && (m_NoAddParameter > 0))
                            {
                                if (dbTable != null)
                                {
                                    dbTable.Dispose();
                                }
                                dbTable = null;

                                // progName holds the program loaded above or, if no segment row
                                // matched, the last name read for the combo box; the query is
                                // narrowed to that name unless it is empty and no program name was
                                // requested.
                                if (szProgram == null)
                                {
                                    if (String.IsNullOrEmpty(progName))
                                    {
                                        sSQL = "SELECT * FROM AddParameter ORDER BY ProgName,ParaNr";
                                    }
                                    else
                                    {
                                        sSQL = "SELECT * FROM AddParameter WHERE ProgName = '" + progName.Replace("'", "''") + "' ORDER BY ParaNr";
                                    }
                                }
                                else
                                {
                                    sSQL = "SELECT * FROM AddParameter WHERE ProgName = '" + progName.Replace("'", "''") + "' ORDER BY ParaNr";
                                }

                                if ((dbProg.GetDataTable(ref dbTable, sSQL, "AddParameter")) && (dbTable.Rows.Count > 0))
                                {
                                    // The first row's name fixes the program, so with the
                                    // unfiltered query only the alphabetically first program
                                    // supplies values.
                                    row = dbTable.Rows[0];
                                    progName = TordeVel.DBUTILS.GetDbValue(progName, "ProgName", row);
                                    progName = progName.Trim();

                                    sSQL = "ProgName = '" + progName.Replace("'", "''") + "'";

                                    DataRow[] foundRows = dbTable.Select(sSQL, "ParaNr");
                                    foreach (DataRow r in foundRows)
                                    {
                                        row = r as DataRow;
                                        // Each stored value goes to the entry whose No equals
                                        // ParaNr; rows with no matching entry are ignored.
                                        short paraNr = TordeVel.DBUTILS.GetDbValue((short)0, "ParaNr", row);
                                        for (int j = 0; j < AddParameter.Length; j++)
                                        {
                                            if (AddParameter[j].No == paraNr)
                                            {
                                                AddParameter[j].Value = TordeVel.DBUTILS.GetDbValue(-32000F, "SetValue", row);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            if (dbProg != null)
                            {
                                // dbProg was created with new above, so this test always holds and
                                // the program database is closed.
                                dbProg.CloseDB();
                            }

                        }
                    }

                    // Returns the programmer row index even when the program file part was skipped
                    // for lack of tracks.
                    return returnindex >= 0 ? returnindex : -1;
                }
            }
            catch (Exception ex)
            {
                // Fields assigned before the exception keep their new values; after the log entry
                // and message box the method returns -1.
                TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, "(NI-PED3) Exception: " + ex.Message);
                ShowMessage(ex.Message, "Exception", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            return -1;
        }


        /// <summary>
        /// Fills AProgFbNr and DProgFbNr with the function block numbers of every track, taken from
        /// the Programme rows of one programmer.
        /// </summary>
        private void ReadProgramFunctionBlockNumbers(TordeVel.DatabaseAccess db, Int16 ProgNo)
        {
            // ProgNo is formatted without padding to match the numeric Programmgeber_nr column.
            string sSQL = "SELECT * FROM Programme WHERE Programmgeber_nr = " + ProgNo.ToString("0") + " ORDER BY Programm_Nr";
            DataTable dbTable = null;
            Int16 maxFbNrCount = 1;             // Maximum number of FbNrs per Track
            Int16 stepCount = 1;


            // Integer division gives the number of entries per row, for example 16 segments and a
            // column count of 8 give 2, so each track holds 2 × m_AnzProgs entries.
            stepCount = (short)(m_AnzSegmente / GBSEGM_COL);
            maxFbNrCount = (short)(stepCount * m_AnzProgs);
            // Both arrays are recreated on each call, so numbers from an earlier programmer are
            // discarded even if the query then fails.
            AProgFbNr = new Int16[m_nAnalogeSpuren, maxFbNrCount];
            DProgFbNr = new short[m_nDigitaleSpuren, maxFbNrCount];

            if ((db.GetDataTable(ref dbTable, sSQL, "Programme")) && (dbTable != null))
            {
                DataRow row;
                Int16 spurNr = 0;
                string spurTyp = "";
                Int16 progNr = 0;
                string FbNr = "";
                Int16[] ACntFbNr;
                Int16[] DCntFbNr;


                // Per-track counters hold the next free column of each track in the arrays above.
                ACntFbNr = new Int16[m_nAnalogeSpuren];
                DCntFbNr = new Int16[m_nDigitaleSpuren];
                for (int i = 0; i < m_nAnalogeSpuren; i++)
                {
                    ACntFbNr[i] = 0;
                }

                for (int i = 0; i < m_nDigitaleSpuren; i++)
                {
                    DCntFbNr[i] = 0;
                }

                // Rows are ordered by Programm_Nr, and numbers are stored in row order, so the
                // first program's entries fill the first columns of a track; progNr itself does
                // not choose the column.
                for (int r = 0; r < dbTable.Rows.Count; r++)
                {
                    row = dbTable.Rows[r];
                    progNr = TordeVel.DBUTILS.GetDbValue(progNr, "Programm_Nr", row);
                    spurNr = TordeVel.DBUTILS.GetDbValue(spurNr, "Spur_Nr", row);
                    spurTyp = TordeVel.DBUTILS.GetDbValue(spurTyp, "Spur_Typ", row);
                    FbNr = TordeVel.DBUTILS.GetDbValue(FbNr, "Dev_Block", row);

                    char[] sep = { ',', ' ' };
                    // Dev_Block is split at commas and spaces, and at most stepCount pieces of
                    // each row are stored; any further pieces are ignored.
                    string[] splitwerte = FbNr.Split(sep);

                    for (int i = 0; ((i < splitwerte.Length) && (i < stepCount)); i++)
                    {
                        if ((spurTyp == "A") && (spurNr <= m_nAnalogeSpuren))
                        {
                            // Spur_Nr is 1-based, so spurNr - 1 selects the track row; the
                            // post-increment moves that track's counter to the next column.
                            this.AProgFbNr[spurNr - 1, ACntFbNr[spurNr - 1]++] = Convert.ToInt16(splitwerte[i]);
                        }
                        else if ((spurTyp == "D") && (spurNr <= m_nDigitaleSpuren))
                        {
                            this.DProgFbNr[spurNr - 1, DCntFbNr[spurNr - 1]++] = Convert.ToInt16(splitwerte[i]);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Adds every list name not yet in the programmer combo box and removes nothing, so entries
        /// added before stay; an empty list leaves the box unchanged.
        /// </summary>
        private void FillProgrammerComboBox(ArrayList newProgrammerList)
        {
            // the whole programmer list (database) goes into the combobox, because
            // it is possible to change the programmer info already initiated
            if (newProgrammerList.Count > 0)
            {
                foreach (string newItem in newProgrammerList)
                {
                    if (!(ProgrammerComboBox.Items.Contains(newItem)))
                    {
                        ProgrammerComboBox.Items.Add(newItem);
                    }
                }
            }
        }


        /// <summary>
        /// Selects the combo box entry whose trimmed text equals the list name at selectedIndex and
        /// returns its position, or -1 if the box is empty, the index is outside the list or no
        /// entry matches.
        /// </summary>
        private int SelectInProgrammerComboBox(System.Collections.ArrayList programmerList, int selectedIndex)
        {
            string searchForName = "";
            string compareStr = "";
            int compareIdx = 0;

            if (this.ProgrammerComboBox.Items.Count < 1)
            {
                return -1;
            }

            if (selectedIndex >= 0 && selectedIndex < programmerList.Count)
            {
                // A null or non-string list entry selects the first combo box entry and returns 0
                // instead of searching.
                if ((programmerList[selectedIndex] == null) || (programmerList[selectedIndex].GetType() != typeof(string)))
                {
                    this.ProgrammerComboBox.SelectedIndex = 0;
                    return 0;
                }
                else
                {
                    searchForName = (string)programmerList[selectedIndex];
                }
            }

            // An index outside the list leaves searchForName empty, so -1 is returned without
            // changing the selection.
            if (String.IsNullOrEmpty(searchForName))
            {
                return -1;
            }

            for (compareIdx = 0; compareIdx < this.ProgrammerComboBox.Items.Count; compareIdx++)
            {
                compareStr = (string)this.ProgrammerComboBox.Items[compareIdx];
                // Both sides are trimmed, so "Oven 1 " in the list matches "Oven 1" in the box;
                // the first match wins.
                if (searchForName.Trim() == compareStr.Trim())
                {
                    ProgrammerComboBox.SelectedIndex = compareIdx;
                    return compareIdx;
                }
            }

            return -1;
        }
    }
}
