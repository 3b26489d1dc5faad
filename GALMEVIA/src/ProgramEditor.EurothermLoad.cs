/*
 * Loads a stored program from a local database file into the editor and moves its program-level
 * parameters between memory and the grid c1FG2, in two parallel variants named 350x and 240x.
 * GetProg350xSegments and GetProg240xSegments rebuild ProgramComboBox and PNrComboBox from the
 * segment table. They then pick one program by recipe number, name search or first row and copy
 * its rows into a segment array sized from m_AnzSegmente, falling back to Init350xDefaultSegments
 * or Init240xDefaultSegments when nothing is found. After that they read program parameters and,
 * when configured, AddParameter values. The Fill methods push those parameters into grid cells and
 * the Read methods pull them back, both through SetCellFG2ToCombolistItem and
 * GetCombolistItemFromFG2, which translate between numeric codes and combo-list texts.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TordeVel;
using PELRAVELProjectBase;
using C1.Win.C1Chart;
using C1.Win.C1FlexGrid;
namespace GALMEVIA
{
    partial class ProgramEditor
    {
        /// <summary>
        /// Doubles every single quote so a name can sit inside '...' in a query or a
        /// DataTable.Select filter, e.g. O'Neil becomes O''Neil; null passes through unchanged.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            return (value == null) ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Fills the program combos and SegmSpuren3504 from table Segmente350x, then ProgPara3504
        /// from ProgParameter350x and, if configured, AddParameter values. The incoming DT is not
        /// read: it is set to null and reused as the working table for each query. RezeptNr &gt; 0
        /// selects by program number, otherwise szProgram narrows by name, and null szProgram takes
        /// the first row of all programs. ProgPara3504 is only loaded when CurSelectedProgrammer is
        /// 0 or more.
        /// </summary>
        private void GetProg350xSegments(DataTable DT, string szProgram, short RezeptNr, int CurSelectedProgrammer)
        {
            // Any exception ends the method at the empty catch, so combos and arrays keep whatever
            // state was reached before it.
            try
            {
                // With no analog and no digital traces there is nothing to display, so the combos
                // and arrays are left as they were.
                if ((m_nAnalogeSpuren + m_nDigitaleSpuren) <= 0)
                    return;
                DataRow dr;
                string SQLCmd;
                string szProgramName = "";
                bool bNoProgramAvailable = false;

                // One connection is opened here and reused for all queries below; CloseDB is
                // called on it at the end of the try block.
                DatabaseAccess DBAccessEx = new DatabaseAccess(new DBFILE { FileName = m_ProgramFile, Path = m_ProgramPath,
                    ExecutingAssembly = Application.ExecutablePath,BaseDir = m_ConfigData.CnfData.szBaseDir,
                    SubDir = m_ConfigData.CnfData.szDataDir }, false, 1, (short)3, m_CultureString, ".cdb");

                // Rows with SegmentNr 0 give one row per program and number, so this query only
                // serves to list the programs for the combos.
                SQLCmd = "SELECT * FROM Segmente350x WHERE SegmentNr = 0 ORDER BY ProgName";
                DT = null;

                // Both combos are cleared and set to Sorted before filling, so their item order
                // follows string order, not database order; the three-digit padding below keeps
                // numbers in numeric order, e.g. "002" before "010".
                ProgramComboBox.Items.Clear();
                ProgramComboBox.Sorted = true;
                PNrComboBox.Items.Clear();
                PNrComboBox.Sorted = true;
                if (DBAccessEx.GetDataTable(ref DT, SQLCmd, "Segmente350x"))
                {
                    if (DT != null)
                    {
                        // An empty table means no stored program: the resource default name is
                        // shown and bNoProgramAvailable skips the segment query below, leading to
                        // the default segments instead.
                        if (DT.Rows.Count <= 0)
                        {
                            bNoProgramAvailable = true;
                            szProgramName = m_Res.GetString("DEFAULT_RECEIPENAME");
                            szProgramName = szProgramName.Trim();
                            ProgSpuren3504.Name = szProgramName;
                            if (!ProgramComboBox.Items.Contains(szProgramName))
                            {
                                ProgramComboBox.Items.Add(szProgramName);
                                ProgramComboBox.SelectedIndex = 0;
                            }
                        }
                        else
                        {
                            // Names and numbers go into separate combos, each without duplicates,
                            // so a name stored under several numbers appears once in
                            // ProgramComboBox while each number appears once in PNrComboBox.
                            for (int i = 0; i < DT.Rows.Count; i++)
                            {
                                dr = DT.Rows[i];
                                szProgramName = DBUTILS.GetDbValue(szProgramName, "ProgName", dr);
                                szProgramName = szProgramName.Trim();
                                // ProgSpuren3504.Name is overwritten on every row, so after the
                                // loop it holds the name from the last row in ProgName order.
                                ProgSpuren3504.Name = szProgramName;
                                if (!ProgramComboBox.Items.Contains(szProgramName))
                                    ProgramComboBox.Items.Add(szProgramName);
                                short PNr = DBUTILS.GetDbValue((short)1, "ProgNr", dr);
                            // Numbers are stored as three-digit text, e.g. 7 becomes "007"; the
                            // later IndexOf lookups and the Convert.ToInt16 read-back depend on
                            // this same format.
                            string strPNr = PNr.ToString("000");
                                if (!PNrComboBox.Items.Contains(strPNr))
                                    PNrComboBox.Items.Add(strPNr);
                            }
                        }
                    }
                }
                DT.Dispose();
                DT = null;

                // The segment query runs only when at least one real program was listed; otherwise
                // the else branch installs default segments.
                if ((ProgramComboBox.Items.Count > 0) && (!bNoProgramAvailable))
                {
                    if (RezeptNr > 0)
                    {
                        // A recipe number wins over szProgram: every row with that ProgNr is
                        // fetched, whatever its name.
                        SQLCmd = "SELECT * FROM Segmente350x WHERE ProgNr = " + RezeptNr.ToString() + " ORDER BY ProgNr";
                    }
                    else
                    {
                        if (szProgram == null)
                        {
                            SQLCmd = "SELECT * FROM Segmente350x ORDER BY ProgNr,ProgName";
                        }
                        else
                        {
                            // The text returned by ParseSearchString is appended right after the
                            // column name, so it has to carry the comparison operator as well as
                            // the operand.
                            SQLCmd = "SELECT * FROM Segmente350x WHERE ProgName" + DBUTILS.ParseSearchString(szProgram) + " ORDER BY ProgNr";
                        }
                    }

                    if (DBAccessEx.GetDataTable(ref DT, SQLCmd, "Segmente350x"))
                    {
                        if (DT.Rows.Count > 0)
                        {
                            // Only the first row of the result decides which program is loaded;
                            // its name and number become the filter for the segment rows.
                            dr = DT.Rows[0];
                            szProgramName = DBUTILS.GetDbValue(szProgramName, "ProgName", dr);
                            szProgramName = szProgramName.Trim();
                            short PNr = DBUTILS.GetDbValue((short)1, "ProgNr", dr);

                            // This is a DataTable.Select filter, not SQL sent to the database; it
                            // picks this program's rows out of the already fetched table.
                            SQLCmd = "ProgName = '" + EscapeSqlLiteral(szProgramName) + "' AND ProgNr = " + PNr;
                            // A name found through the search may be missing from the list built
                            // above, so it is added before it is selected.
                            if (!ProgramComboBox.Items.Contains(szProgramName))
                                ProgramComboBox.Items.Add(szProgramName);

                            int Idx = ProgramComboBox.Items.IndexOf(szProgramName);
                            if (Idx >= 0)
                            {
                                if (ProgramComboBox.Items.Count > 0)
                                    ProgramComboBox.SelectedIndex = Idx;
                            }

                            // Sorting by SegmentNr puts the rows in segment order, so array index
                            // i matches the i-th segment of the program.
                            DataRow[] dr2s = DT.Select(SQLCmd, "SegmentNr");
                            // A positive m_AnzSegmente is kept as a fixed segment count; only when
                            // it is 0 or less is it taken from the number of stored rows, e.g. 6
                            // rows give 6.
                            if (m_AnzSegmente <= 0)
                            {
                                m_AnzSegmente = (short)dr2s.Length;
                                ProgSpuren3504.AnzSegmente = m_AnzSegmente;
                            }

                            // Default-Programmsegment-Wert
                            SegmSpuren3504 = new TordeVel.SegmentParameter350x[m_AnzSegmente + 1];
                            // The array has m_AnzSegmente + 1 slots: every slot starts with
                            // Duration -32768 and SegType 2, and the extra last slot gets SegType
                            // 0 as end segment. With m_AnzSegmente 8 and 5 rows, slots 0 to 4 come
                            // from the database, 5 to 7 keep the defaults, and slot 8 is the end
                            // segment.
                            for (int i = 0; i < SegmSpuren3504.Length; i++)
                            {
                                SegmSpuren3504[i].Duration = -32768;
                                if (i == m_AnzSegmente)
                                    SegmSpuren3504[i].SegType = 0;  // Endsegment Typ einstellen
                                else
                                    SegmSpuren3504[i].SegType = 2;
                            }


                            // The loop stops at whichever is shorter, so rows beyond the array are
                            // dropped and slots without a row keep the defaults set above.
                            for (int i = 0; (i < dr2s.Length) && (i < SegmSpuren3504.Length); i++)
                            {
                                dr = dr2s[i];
                                // Each field is read by column name with its own constant as first
                                // argument; those constants match the defaults used elsewhere,
                                // e.g. -32768 for Duration and UserVal and 2 for SegType.
                                SegmSpuren3504[i].Duration = DBUTILS.GetDbValue(-32768, "Duration", dr);
                                SegmSpuren3504[i].TargetSP1 = DBUTILS.GetDbValue((Single)0.0, "TargetSP1", dr);
                                SegmSpuren3504[i].Holdback1 = DBUTILS.GetDbValue((short)0, "Holdback1", dr);
                                SegmSpuren3504[i].TargetSP2 = DBUTILS.GetDbValue((Single)0.0, "TargetSP2", dr);
                                SegmSpuren3504[i].Holdback2 = DBUTILS.GetDbValue((short)0, "Holdback2", dr);
                                SegmSpuren3504[i].EndType = DBUTILS.GetDbValue((short)0, "EndType", dr);
                                SegmSpuren3504[i].EventOuts = DBUTILS.GetDbValue((short)0, "EventOuts", dr);
                                SegmSpuren3504[i].GobackCycles = DBUTILS.GetDbValue((short)0, "GobackCycles", dr);
                                SegmSpuren3504[i].GobackSeg = DBUTILS.GetDbValue((short)0, "GobackSeg", dr);
                                SegmSpuren3504[i].Ramprate = DBUTILS.GetDbValue((Single)0.0, "Ramprate", dr);
                                SegmSpuren3504[i].SegType = DBUTILS.GetDbValue((short)2, "SegType", dr);
                                SegmSpuren3504[i].Waitfor = DBUTILS.GetDbValue((short)0, "Waitfor", dr);
                                SegmSpuren3504[i].UserVal = DBUTILS.GetDbValue(-32768f, "UserVal", dr);
                            }
                            // Jetzt noch die Zeilen oben einstellen
                            // Und die Programmname-Liste neu aufbauen
                            SQLCmd = "ProgName = '" + EscapeSqlLiteral(szProgramName) + "' AND SegmentNr = 0";
                            dr2s = DT.Select(SQLCmd, "SegmentNr");
                            // Without a recipe number the first of this program's numbers that is
                            // present in PNrComboBox gets selected; the loop stops at the first
                            // hit.
                            if (RezeptNr <= 0)
                            {
                                for (int i = 0; i < dr2s.Length; i++)
                                {
                                    dr = dr2s[i];
                                    string PNrStr = DBUTILS.GetDbValue((short)1, "ProgNr", dr).ToString("000");
                                    Idx = PNrComboBox.Items.IndexOf(PNrStr);
                                    if ((Idx >= 0) && (Idx < PNrComboBox.Items.Count))
                                    {
                                        PNrComboBox.SelectedIndex = Idx;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                // With a recipe number that exact number is selected, if the combo
                                // has it; otherwise the selection stays unchanged.
                                string strPNr = RezeptNr.ToString("000");
                                Idx = PNrComboBox.Items.IndexOf(strPNr);
                                if ((Idx >= 0) && (Idx < PNrComboBox.Items.Count))
                                    PNrComboBox.SelectedIndex = Idx;
                            }
                        }
                        else
                        {
                            // The query found no rows: the number list is emptied and the default
                            // segment layout is used with the current m_AnzSegmente.
                            PNrComboBox.Items.Clear();
                            Init350xDefaultSegments(m_AnzSegmente);
                        }

                    }
                }
                else
                {
                    // Reached when the segment table was empty, or when the combo ended up with no
                    // items.
                    PNrComboBox.Items.Clear();
                    Init350xDefaultSegments(m_AnzSegmente);
                }

                // Program parameters are loaded only when a programmer is selected, i.e.
                // CurSelectedProgrammer is 0 or more.
                if (CurSelectedProgrammer >= 0)
                {
                    short PNr = 0;

                    // The number comes from RezeptNr when it is 1 or more, otherwise from the
                    // selected combo text, e.g. "007" converts to 7, and 1 when nothing is
                    // selected.
                    if (RezeptNr < 1)
                    {
                        if ((PNrComboBox.Items.Count > 0) && (PNrComboBox.SelectedIndex >= 0))
                        {
                            PNr = System.Convert.ToInt16(PNrComboBox.Items[PNrComboBox.SelectedIndex]);
                        }
                        else
                            PNr = 1;
                    }
                    else
                        PNr = RezeptNr;

                    string szSelProgram;
                    // The name comes from szProgram when it is given, otherwise from the selected
                    // combo item, and finally from the name last read from the database.
                    if (string.IsNullOrEmpty(szProgram))
                    {
                        if ((ProgramComboBox.Items.Count > 0) && (ProgramComboBox.SelectedIndex >= 0))
                        {
                            szSelProgram = System.Convert.ToString(ProgramComboBox.Items[ProgramComboBox.SelectedIndex]);
                        }
                        else
                            szSelProgram = szProgramName;
                    }
                    else
                        szSelProgram = szProgram;

                    SQLCmd = "SELECT * FROM ProgParameter350x WHERE ProgName = '" + EscapeSqlLiteral(szSelProgram) + "' AND ProgNr = " + PNr.ToString() + " ORDER BY ProgNr";

                    // Only the first matching row is used; if there is none, ProgPara3504 keeps
                    // its previous values.
                    if (DBAccessEx.GetDataTable(ref DT, SQLCmd, "ProgParameter350x") && (DT.Rows.Count > 0))
                    {
                        dr = DT.Rows[0];
                        ProgPara3504.Ch1HoldbackVal = DBUTILS.GetDbValue((Single)0.0, "Ch1HoldbackVal", dr);
                        ProgPara3504.Ch2HoldbackVal = DBUTILS.GetDbValue((Single)0.0, "Ch2HoldbackVal", dr);
                        ProgPara3504.HoldbackVal = DBUTILS.GetDbValue((Single)0.0, "HoldbackVal", dr);
                        ProgPara3504.Cycles = DBUTILS.GetDbValue((short)0, "Cycles", dr);
                        ProgPara3504.PVStart = DBUTILS.GetDbValue((short)0, "PVStart", dr);
                        ProgPara3504.RampUnits = DBUTILS.GetDbValue((short)0, "RampUnits", dr);
                        // DwellUnits is given the just-read RampUnits as first argument, rather
                        // than a constant.
                        ProgPara3504.DwellUnits = DBUTILS.GetDbValue(ProgPara3504.RampUnits, "DwellUnits", dr);
                    }
                }
                // Add Parameter
                if ((AddParameter != null) && (m_NoAddParameter > 0))
                {
                    DT.Dispose();
                    DT = null;
                    // szProgram selects the name when it is given; otherwise the last loaded name
                    // is used, and if that is empty all programs are queried, with the first row's
                    // name then deciding which set is used.
                    if (szProgram == null)
                    {
                        if (string.IsNullOrEmpty(szProgramName))
                            SQLCmd = "SELECT * FROM AddParameter ORDER BY ProgName,ParaNr";
                        else
                            SQLCmd = "SELECT * FROM AddParameter WHERE ProgName = '" + EscapeSqlLiteral(szProgramName) + "' ORDER BY ParaNr";
                    }
                    else
                        SQLCmd = "SELECT * FROM AddParameter WHERE ProgName = '" + EscapeSqlLiteral(szProgram) + "' ORDER BY ParaNr";

                    if (DBAccessEx.GetDataTable(ref DT, SQLCmd, "AddParameter") && (DT.Rows.Count > 0))
                    {
                        // The name of the first row fixes the program, so with the unfiltered
                        // query only that one program's parameters are applied.
                        dr = DT.Rows[0];
                        szProgramName = DBUTILS.GetDbValue(szProgramName, "ProgName", dr);
                        szProgramName = szProgramName.Trim();
                        SQLCmd = "ProgName = '" + EscapeSqlLiteral(szProgramName) + "'";

                        DataRow[] drY = DT.Select(SQLCmd, "ParaNr");
                        foreach (DataRow drx in drY)
                        {
                            dr = drx;
                            short lNo = TordeVel.DBUTILS.GetDbValue((short)0, "ParaNr", dr);
                            // Each row is matched to the AddParameter entry with the same No, and
                            // only the first such entry is set; entries with no matching row keep
                            // their previous Value.
                            for (int j = 0; j < AddParameter.Length; j++)
                            {
                                if (AddParameter[j].No == lNo)
                                {
                                    AddParameter[j].Value = TordeVel.DBUTILS.GetDbValue(-32000f, "SetValue", dr);
                                    break;
                                }
                            }
                        }
                    }
                }
                if (DBAccessEx != null)
                    DBAccessEx.CloseDB();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Same flow as GetProg350xSegments, but for tables Segmente240x and ProgParameter240x,
        /// filling SegmSpuren2404 and ProgPara2404 with the smaller 240x field set. It still writes
        /// ProgSpuren3504.Name and ProgSpuren3504.AnzSegmente and shares m_AnzSegmente, the two
        /// combos and the AddParameter array with the 350x path, so whichever method runs last sets
        /// them.
        /// </summary>
        private void GetProg240xSegments(DataTable DT, string szProgram, short RezeptNr, int CurSelectedProgrammer)
        {
            try
            {

                if ((m_nAnalogeSpuren + m_nDigitaleSpuren) <= 0)
                    return;
                DataRow dr;
                string SQLCmd;
                string szProgramName = "";
                bool bNoProgramAvailable = false;

                DatabaseAccess DBAccessEx = new DatabaseAccess(new DBFILE { FileName = m_ProgramFile, Path = m_ProgramPath,
                    ExecutingAssembly = Application.ExecutablePath,BaseDir = m_ConfigData.CnfData.szBaseDir,
                    SubDir = m_ConfigData.CnfData.szDataDir }, false, 1, (short)3, m_CultureString, ".cdb");

                SQLCmd = "SELECT * FROM Segmente240x WHERE SegmentNr = 0 ORDER BY ProgName";
                DT = null;

                ProgramComboBox.Items.Clear();
                ProgramComboBox.Sorted = true;
                PNrComboBox.Items.Clear();
                PNrComboBox.Sorted = true;
                if (DBAccessEx.GetDataTable(ref DT, SQLCmd, "Segmente240x"))
                {
                    if (DT != null)
                    {
                        if (DT.Rows.Count <= 0)
                        {
                            bNoProgramAvailable = true;
                            szProgramName = m_Res.GetString("DEFAULT_RECEIPENAME");
                            szProgramName = szProgramName.Trim();
                            ProgSpuren3504.Name = szProgramName;
                            if (!ProgramComboBox.Items.Contains(szProgramName))
                            {
                                ProgramComboBox.Items.Add(szProgramName);
                                ProgramComboBox.SelectedIndex = 0;
                            }
                        }
                        else
                        {
                            for (int i = 0; i < DT.Rows.Count; i++)
                            {
                                dr = DT.Rows[i];
                                szProgramName = DBUTILS.GetDbValue(szProgramName, "ProgName", dr);
                                szProgramName = szProgramName.Trim();
                                ProgSpuren3504.Name = szProgramName;
                                if (!ProgramComboBox.Items.Contains(szProgramName))
                                    ProgramComboBox.Items.Add(szProgramName);
                                short PNr = DBUTILS.GetDbValue((short)1, "ProgNr", dr);
                            string strPNr = PNr.ToString("000");
                                if (!PNrComboBox.Items.Contains(strPNr))
                                    PNrComboBox.Items.Add(strPNr);
                            }
                        }
                    }
                }
                DT.Dispose();
                DT = null;

                if ((ProgramComboBox.Items.Count > 0) && (!bNoProgramAvailable))
                {
                    if (RezeptNr > 0)
                    {
                        // Recipe number first, then name search, then all programs, in the same
                        // order as the 350x query.
                        SQLCmd = "SELECT * FROM Segmente240x WHERE ProgNr = " + RezeptNr.ToString() + " ORDER BY ProgNr";
                    }
                    else
                    {
                        if (szProgram == null)
                        {
                            SQLCmd = "SELECT * FROM Segmente240x ORDER BY ProgNr,ProgName";
                        }
                        else
                        {
                            SQLCmd = "SELECT * FROM Segmente240x WHERE ProgName" + DBUTILS.ParseSearchString(szProgram) + " ORDER BY ProgNr";
                        }
                    }

                    if (DBAccessEx.GetDataTable(ref DT, SQLCmd, "Segmente240x"))
                    {
                        if (DT.Rows.Count > 0)
                        {
                            dr = DT.Rows[0];
                            szProgramName = DBUTILS.GetDbValue(szProgramName, "ProgName", dr);
                            szProgramName = szProgramName.Trim();
                            short PNr = DBUTILS.GetDbValue((short)1, "ProgNr", dr);

                            SQLCmd = "ProgName = '" + EscapeSqlLiteral(szProgramName) + "' AND ProgNr = " + PNr;
                            if (!ProgramComboBox.Items.Contains(szProgramName))
                                ProgramComboBox.Items.Add(szProgramName);

                            int Idx = ProgramComboBox.Items.IndexOf(szProgramName);
                            if (Idx >= 0)
                            {
                                if (ProgramComboBox.Items.Count > 0)
                                    ProgramComboBox.SelectedIndex = Idx;
                            }

                            DataRow[] dr2s = DT.Select(SQLCmd, "SegmentNr");
                            // As in the 350x path, a positive m_AnzSegmente is kept and only a
                            // count of 0 or less is taken from the stored rows.
                            if (m_AnzSegmente <= 0)
                            {
                                m_AnzSegmente = (short)dr2s.Length;
                                ProgSpuren3504.AnzSegmente = m_AnzSegmente;
                            }

                            // Default-Programmsegment-Wert
                            SegmSpuren2404 = new TordeVel.SegmentParameter240x[m_AnzSegmente + 1];
                            for (int i = 0; i < SegmSpuren2404.Length; i++)
                            {
                                SegmSpuren2404[i].dur = -32768;
                                if (i == m_AnzSegmente)
                                    SegmSpuren2404[i].Type = 0;  // Endsegment Typ einstellen
                                else
                                    SegmSpuren2404[i].Type = 2;
                            }


                            // Only seven fields are mapped here; database columns with no 240x
                            // counterpart, such as TargetSP2, are not read.
                            for (int i = 0; (i < dr2s.Length) && (i < SegmSpuren2404.Length); i++)
                            {
                                dr = dr2s[i];
                                SegmSpuren2404[i].dur = TordeVel.DBUTILS.GetDbValue(-32768, "Duration", dr);
                                SegmSpuren2404[i].tGt = TordeVel.DBUTILS.GetDbValue((Single)0.0, "TargetSP1", dr);
                                SegmSpuren2404[i].HB = TordeVel.DBUTILS.GetDbValue((short)0, "Holdback1", dr);
                                SegmSpuren2404[i].endt = TordeVel.DBUTILS.GetDbValue((short)0, "EndType", dr);
                                SegmSpuren2404[i].P_OP = TordeVel.DBUTILS.GetDbValue((short)0, "EventOuts", dr);
                                SegmSpuren2404[i].rAtE = TordeVel.DBUTILS.GetDbValue((Single)0.0, "Ramprate", dr);
                                SegmSpuren2404[i].Type = TordeVel.DBUTILS.GetDbValue((short)2, "SegType", dr);
                            }
                            // Jetzt noch die Zeilen oben einstellen
                            // Und die Programmname-Liste neu aufbauen
                            SQLCmd = "ProgName = '" + EscapeSqlLiteral(szProgramName) + "' AND SegmentNr = 0";
                            dr2s = DT.Select(SQLCmd, "SegmentNr");
                            if (RezeptNr <= 0)
                            {
                                for (int i = 0; i < dr2s.Length; i++)
                                {
                                    dr = dr2s[i];
                                    string PNrStr = DBUTILS.GetDbValue((short)1, "ProgNr", dr).ToString("000");
                                    Idx = PNrComboBox.Items.IndexOf(PNrStr);
                                    if ((Idx >= 0) && (Idx < PNrComboBox.Items.Count))
                                    {
                                        PNrComboBox.SelectedIndex = Idx;
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                string strPNr = RezeptNr.ToString("000");
                                Idx = PNrComboBox.Items.IndexOf(strPNr);
                                if ((Idx >= 0) && (Idx < PNrComboBox.Items.Count))
                                    PNrComboBox.SelectedIndex = Idx;
                            }
                        }
                        else
                        {
                            PNrComboBox.Items.Clear();
                            Init240xDefaultSegments(m_AnzSegmente);
                        }

                    }
                }
                else
                {
                    PNrComboBox.Items.Clear();
                    Init240xDefaultSegments(m_AnzSegmente);
                }

                if (CurSelectedProgrammer >= 0)
                {
                    short PNr = 0;

                    // The program number and name are resolved exactly as in the 350x path before
                    // ProgParameter240x is queried.
                    if (RezeptNr < 1)
                    {
                        if ((PNrComboBox.Items.Count > 0) && (PNrComboBox.SelectedIndex >= 0))
                        {
                            PNr = System.Convert.ToInt16(PNrComboBox.Items[PNrComboBox.SelectedIndex]);
                        }
                        else
                            PNr = 1;
                    }
                    else
                        PNr = RezeptNr;

                    string szSelProgram;
                    if (string.IsNullOrEmpty(szProgram))
                    {
                        if ((ProgramComboBox.Items.Count > 0) && (ProgramComboBox.SelectedIndex >= 0))
                        {
                            szSelProgram = System.Convert.ToString(ProgramComboBox.Items[ProgramComboBox.SelectedIndex]);
                        }
                        else
                            szSelProgram = szProgramName;
                    }
                    else
                        szSelProgram = szProgram;

                    SQLCmd = "SELECT * FROM ProgParameter240x WHERE ProgName = '" + EscapeSqlLiteral(szSelProgram) + "' AND ProgNr = " + PNr.ToString() + " ORDER BY ProgNr";

                    if (DBAccessEx.GetDataTable(ref DT, SQLCmd, "ProgParameter240x") && (DT.Rows.Count > 0))
                    {
                        dr = DT.Rows[0];
                        // Unlike 350x, the 240x holdback comes as a mode code in Hb plus a single
                        // value Hb_V, with no per-channel values.
                        ProgPara2404.Hb = DBUTILS.GetDbValue((short)0, "HoldbackProgram", dr);
                        ProgPara2404.Hb_V = DBUTILS.GetDbValue((Single)0.0, "HoldbackVal", dr);
                        ProgPara2404.CYCn = DBUTILS.GetDbValue((short)0, "Cycles", dr);
                        ProgPara2404.rmPU = DBUTILS.GetDbValue((short)0, "RampUnits", dr);
                        // dwLU is given the just-read rmPU as first argument, rather than a
                        // constant.
                        ProgPara2404.dwLU = DBUTILS.GetDbValue(ProgPara2404.rmPU, "DwellUnits", dr);
                    }
                }
                // Add Parameter
                if ((AddParameter != null) && (m_NoAddParameter > 0))
                {
                    DT.Dispose();
                    DT = null;
                    if (szProgram == null)
                    {
                        if (string.IsNullOrEmpty(szProgramName))
                            SQLCmd = "SELECT * FROM AddParameter ORDER BY ProgName,ParaNr";
                        else
                            SQLCmd = "SELECT * FROM AddParameter WHERE ProgName = '" + EscapeSqlLiteral(szProgramName) + "' ORDER BY ParaNr";
                    }
                    else
                        SQLCmd = "SELECT * FROM AddParameter WHERE ProgName = '" + EscapeSqlLiteral(szProgram) + "' ORDER BY ParaNr";

                    if (DBAccessEx.GetDataTable(ref DT, SQLCmd, "AddParameter") && (DT.Rows.Count > 0))
                    {
                        dr = DT.Rows[0];
                        szProgramName = DBUTILS.GetDbValue(szProgramName, "ProgName", dr);
                        szProgramName = szProgramName.Trim();
                        SQLCmd = "ProgName = '" + EscapeSqlLiteral(szProgramName) + "'";

                        DataRow[] drY = DT.Select(SQLCmd, "ParaNr");
                        foreach (DataRow drx in drY)
                        {
                            dr = drx;
                            short lNo = TordeVel.DBUTILS.GetDbValue((short)0, "ParaNr", dr);
                            for (int j = 0; j < AddParameter.Length; j++)
                            {
                                if (AddParameter[j].No == lNo)
                                {
                                    AddParameter[j].Value = TordeVel.DBUTILS.GetDbValue(-32000f, "SetValue", dr);
                                    break;
                                }
                            }
                        }
                    }
                }
                if (DBAccessEx != null)
                    DBAccessEx.CloseDB();
            }
            catch
            {
            }
        }


        /// <summary>
        /// Resets the segment count to nNoSegm and builds nNoSegm + 1 slots with one starting
        /// shape: slot 0 has SegType 4 and Duration 0, slot 1 is a 60-unit hold of SegType 2, and
        /// all later slots are end segments of SegType 0. With nNoSegm 3 that gives types 4, 2, 0,
        /// 0; with nNoSegm 0 only the type 4 slot exists.
        /// </summary>
        private void Init350xDefaultSegments(short nNoSegm)
        {
            m_AnzSegmente = nNoSegm;
            SegmSpuren3504 = new TordeVel.SegmentParameter350x[m_AnzSegmente + 1];
            for (int i = 0; i < SegmSpuren3504.Length; i++)
            {
                SegmSpuren3504[i].TargetSP1 = (Single)0.0;
                SegmSpuren3504[i].Holdback1 = (short)0;
                SegmSpuren3504[i].TargetSP2 = (Single)0.0;
                SegmSpuren3504[i].Holdback2 = (short)0;
                SegmSpuren3504[i].EndType = (short)0;
                SegmSpuren3504[i].EventOuts = (short)0;
                // The goback fields default to 1 here, while the database path gives 0 to rows and
                // leaves unfilled slots at the struct default.
                SegmSpuren3504[i].GobackCycles = (short)1;
                SegmSpuren3504[i].GobackSeg = (short)1;
                SegmSpuren3504[i].Ramprate = (Single)0.0;
                SegmSpuren3504[i].UserVal = -32768f;
                if (i == 0)
                {
                    SegmSpuren3504[i].Duration = 0;
                    SegmSpuren3504[i].SegType = 4;
                }
                else if (i == 1)
                {
                    SegmSpuren3504[i].Duration = 60;  // Hold segment
                    SegmSpuren3504[i].SegType = 2;
                }
                else
                {
                    SegmSpuren3504[i].Duration = 0;
                    SegmSpuren3504[i].SegType = 0; // Endsegment Typ einstellen
                }
                SegmSpuren3504[i].Waitfor = (short)0;
            }
        }

        /// <summary>
        /// Same layout as Init350xDefaultSegments for SegmSpuren2404: slot 0 Type 4, slot 1 a
        /// 60-unit hold of Type 2, the rest Type 0 end segments, and m_AnzSegmente is set to
        /// nNoSegm.
        /// </summary>
        private void Init240xDefaultSegments( short nNoSegm)
        {
            m_AnzSegmente = nNoSegm;
            SegmSpuren2404 = new TordeVel.SegmentParameter240x[m_AnzSegmente + 1];
            for (int i = 0; i < SegmSpuren2404.Length; i++)
            {
                SegmSpuren2404[i].tGt = (Single)0.0;
                SegmSpuren2404[i].HB = (short)0;
                SegmSpuren2404[i].endt = (short)0;
                SegmSpuren2404[i].P_OP = (short)0;
                SegmSpuren2404[i].rAtE = (Single)0.0;
                if (i == 0)
                {
                    SegmSpuren2404[i].dur = 0;
                    SegmSpuren2404[i].Type = 4;
                }
                else if (i == 1)
                {
                    SegmSpuren2404[i].dur = 60; // Hold segment
                    SegmSpuren2404[i].Type = 2;
                }
                else
                {
                    SegmSpuren2404[i].dur = 0;
                    SegmSpuren2404[i].Type = 0; // Endsegment Typ einstellen
                }
            }
        }

        /// <summary>
        /// Writes ProgPara3504 into column 2 of c1FG2: rows 1 to 3 hold the overall and per-channel
        /// holdback values, rows 4 and 5 the ramp and dwell units as combo texts, and row 6 the
        /// cycles. Read350xProgramParaGrid reads back from the same cells, so both methods have to
        /// change together.
        /// </summary>
        private void Fill350xProgramDataGrid()
        {
            try
            {
                c1FG2[1, 2] = ProgPara3504.HoldbackVal;
                c1FG2[2, 2] = ProgPara3504.Ch1HoldbackVal;
                c1FG2[3, 2] = ProgPara3504.Ch2HoldbackVal;
                // The RampUnits style is applied to rows 4 and 5 before their values are set,
                // because SetCellFG2ToCombolistItem takes the combo texts and codes from the
                // cell's style.
                CellRange cr = c1FG2.GetCellRange(4, 2, 5,2 );
                cr.Style = c1FG2.Styles["RampUnits"];
                SetCellFG2ToCombolistItem(4, 2, ProgPara3504.RampUnits);
                SetCellFG2ToCombolistItem(5, 2, (short)(ProgPara3504.DwellUnits));
                c1FG2[6, 2] = ProgPara3504.Cycles;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes ProgPara2404 into column 2 of c1FG2 with a different row layout from 350x: row 1
        /// holdback mode, row 2 holdback value, rows 3 and 4 ramp and dwell units, row 5 cycles.
        /// Read240xProgramParaGrid depends on the same rows.
        /// </summary>
        private void Fill240xProgramDataGrid()
        {
            try
            {
                // Row 1 gets the HoldBack style so the holdback code is shown as its combo text.
                CellRange cr = c1FG2.GetCellRange(1, 2, 1, 2);
                cr.Style = c1FG2.Styles["HoldBack"];
                SetCellFG2ToCombolistItem(1, 2, ProgPara2404.Hb);
                c1FG2[2, 2] = ProgPara2404.Hb_V;
                cr = c1FG2.GetCellRange(3, 2, 4, 2);
                cr.Style = c1FG2.Styles["RampUnits"];
                SetCellFG2ToCombolistItem(3, 2, ProgPara2404.rmPU);
                SetCellFG2ToCombolistItem(4, 2, ProgPara2404.dwLU);
                c1FG2[5, 2] = ProgPara2404.CYCn;
                // Columns are resized after filling so the new texts fit.
                c1FG2.AutoSizeCols();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads the grid cells written by Fill350xProgramDataGrid back into ProgPara3504. The
        /// Cycles cell goes through Convert.ToInt16 with no catch here, so text that is not a
        /// number raises to the caller.
        /// </summary>
        private void Read350xProgramParaGrid()
        {
            ProgPara3504.HoldbackVal = GetInputFieldValue(c1FG2[1 , 2], (Single)0.0);
            ProgPara3504.Ch1HoldbackVal = GetInputFieldValue(c1FG2[2, 2], (Single)0.0);
            ProgPara3504.Ch2HoldbackVal = GetInputFieldValue(c1FG2[3, 2], (Single)0.0);
            ProgPara3504.RampUnits = GetCombolistItemFromFG2(4, 2);
            ProgPara3504.DwellUnits = GetCombolistItemFromFG2(5, 2);
            ProgPara3504.Cycles = System.Convert.ToInt16(c1FG2[6, 2]);
            // With fewer than two analog traces only the overall holdback is kept and copied to
            // both channels; with two or more, channel 1 is kept and the overall value follows it,
            // e.g. Ch1 5.0 makes HoldbackVal 5.0.
            if (m_nAnalogeSpuren < 2)
            {
                ProgPara3504.Ch1HoldbackVal = ProgPara3504.HoldbackVal;
                ProgPara3504.Ch2HoldbackVal = ProgPara3504.HoldbackVal;
            }
            else
                ProgPara3504.HoldbackVal = ProgPara3504.Ch1HoldbackVal;
        }

        /// <summary>
        /// Reads rows 1 to 5 of column 2 back into ProgPara2404, the inverse of
        /// Fill240xProgramDataGrid; the cycles cell is converted the same way as in the 350x
        /// variant.
        /// </summary>
        private void Read240xProgramParaGrid()
        {
            ProgPara2404.Hb = GetCombolistItemFromFG2(1, 2);
            ProgPara2404.Hb_V = GetInputFieldValue(c1FG2[2, 2], (Single)0.0);
            ProgPara2404.rmPU = GetCombolistItemFromFG2(3, 2);
            ProgPara2404.dwLU = GetCombolistItemFromFG2(4, 2);
            ProgPara2404.CYCn = System.Convert.ToInt16(c1FG2[5, 2]);
        }


        /// <summary>
        /// Shows a numeric code as its combo text. The cell style's ComboList is split at '|' into
        /// texts, and its UserData, when set, is an int array of codes at the same positions. With
        /// ComboList "Sec|Min|Hour", UserData {0,1,2} and type 1, the cell gets "Min". A code not
        /// in the list gets the last text, e.g. type 9 shows "Hour". Without UserData the code list
        /// is just {0}.
        /// </summary>
        private void SetCellFG2ToCombolistItem(int row, int col, short type)
        {
            CellRange cr = c1FG2.GetCellRange(row, col, row, col);
            // A cell without a style or with an empty combo list has nothing to map, so its value
            // is left untouched.
            if (cr.Style == null)
                return;
            if (cr.Style.ComboList.Trim() == "")
                return;
            object obj = cr.Style.UserData;
            int[] typeList = new int[1];
            if (obj != null)
                typeList = (int[])obj;
            string[] str = cr.Style.ComboList.Split('|');
            if (str.Length < 1)
                return;
            int t = type;
            for (int i = 0; i < typeList.Length; i++)
            {
                if (typeList[i] == t)
                {
                    c1FG2[row, col] = str[i];
                    return;
                }
            }
            c1FG2[row, col] = str[str.Length - 1];
        }

        /// <summary>
        /// Inverse of SetCellFG2ToCombolistItem: the trimmed cell text is compared with each
        /// trimmed combo text, and the code at the same position in the style's UserData is
        /// returned. With ComboList "Sec|Min|Hour", UserData {0,1,2} and cell text "Min", the
        /// result is 1. An empty cell, a missing style or text with no match gives 0.
        /// </summary>
        private short GetCombolistItemFromFG2(int row, int col)
        {
            CellRange cr = c1FG2.GetCellRange(row, col, row, col);
            if (cr.Style == null)
                return 0;
            if (cr.Style.ComboList.Trim() == "")
                return 0;
            object obj = cr.Style.UserData;
            int[] typeList = new int[1];
            if (obj != null)
                typeList = (int[])obj;
            string[] str = cr.Style.ComboList.Split('|');
            if (str.Length < 1)
                return 0;
            for (int i = 0; i < str.Length; i++)
            {
                // A null cell value is skipped, so such a cell falls through to the final return
                // of 0.
                if (c1FG2[row, col] != null)
                {
                    string s = c1FG2[row, col].ToString().Trim(); ;
                    if (str[i].Trim() == s)
                        return (short)(typeList[i]);
                }
            }
            return 0;
        }

    }
}
