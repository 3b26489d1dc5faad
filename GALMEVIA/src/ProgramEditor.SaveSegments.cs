/*
 * Holds the editor's per-track segment arrays, rearranges the KS108 arrays when a segment is
 * inserted, and writes segment data back to the program database. The KS108 arrays are indexed
 * [track, segment]. InsertSegment works on them in memory. SaveKS108ToDatabase then turns each
 * segment into one row of SpurenKS108Analog and one row of SpurenKS108Digital, keyed by program
 * name and recipe number. SaveToDatabase writes one Spuren row per track and segment, plus the
 * AddParameter rows, keyed only by program name. Both save methods use the same pattern: open a
 * writable table with a filtered query (or the whole table if that fails), delete the matching
 * rows, call CloseForWriting, reopen with the same query, add the new rows and close again.
 * MakeCellStyles registers the grid styles once.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Drawing;
using C1.Win.C1FlexGrid;
using C1.Win.C1Chart;
using TordeVel;

namespace GALMEVIA
{
    // ---------------------------------------------------------
    internal partial class ProgramEditor : Form
    {

        /// <summary>
        /// Passed to every DatabaseAccess constructor in this file; it stays empty unless other
        /// code assigns it.
        /// </summary>
        private String m_CultureString = "";
        /// <summary>
        /// Indexed [track, segment]; SaveToDatabase turns each element into one Spuren row with
        /// SpurTypNr "A" plus the 1-based track number.
        /// </summary>
        internal SEGMENT[,] SegmASpuren = null;
        internal SEGMENT[,] SegmDSpuren = null;

        /// <summary>
        /// First dimension is the track, second the segment; InsertSegment replaces both references
        /// with freshly allocated arrays, so any code holding the old arrays keeps the old data.
        /// </summary>
        internal SEGMENTKS108ANALOG[,] SegmASpurenKS108 = null;
        internal SEGMENTKS108DIGITAL[,] SegmDSpurenKS108 = null;
        /// <summary>
        /// Written to the AddParameter table by SaveToDatabase, capped at m_NoAddParameter entries.
        /// </summary>
        internal ADDPARAMETER[] AddParameter = null;

        /// <summary>
        /// creates a real copy of the two parameters
        /// </summary>
        /// <param name="sourceAnalog">SEGMENTKS108ANALOG[,] source</param>
        /// <param name="sourceDigital">SEGMENTKS108DIGITAL[,] source</param>
        /// <param name="destAnalog">SEGMENTKS108ANALOG[,] target</param>
        /// <param name="destDigital">SEGMENTKS108DIGITAL[,] target</param>
        private void CopyKS108Data(
            SEGMENTKS108ANALOG[,] sourceAnalog, SEGMENTKS108DIGITAL[,] sourceDigital,
            ref SEGMENTKS108ANALOG[,] destAnalog, ref SEGMENTKS108DIGITAL[,] destDigital)
        {
            // The segment count comes from the analog source alone, so the digital source must
            // have at least that many segments in its second dimension or the digital loop throws.
            int aSG = sourceAnalog.GetLength(0);
            int seg = sourceAnalog.GetLength(1);
            int DSG = sourceDigital.GetLength(0);
            // The ref parameters are pointed at new arrays before copying, so the caller's
            // previous destination arrays are no longer referenced through them.
            destAnalog = new SEGMENTKS108ANALOG[aSG, seg];
            destDigital = new SEGMENTKS108DIGITAL[DSG, seg];

            // Copies field by field per segment and then per track; any field not listed here is
            // left at its default in the destination.
            for (Int32 i = 0; i < seg; i++)
            {
                for (Int32 j = 0; j < aSG; j++)
                {
                    destAnalog[j, i].BandW = sourceAnalog[j, i].BandW;
                    destAnalog[j, i].grad = sourceAnalog[j, i].grad;
                    destAnalog[j, i].Name = sourceAnalog[j, i].Name;
                    destAnalog[j, i].SegmTime = sourceAnalog[j, i].SegmTime;
                    destAnalog[j, i].SetValue = sourceAnalog[j, i].SetValue;
                    destAnalog[j, i].Type = sourceAnalog[j, i].Type;
                }
                for (Int32 j = 0; j < DSG; j++)
                {
                    destDigital[j, i].DTime = sourceDigital[j, i].DTime;
                    destDigital[j, i].OTime = sourceDigital[j, i].OTime;
                    destDigital[j, i].SetValue = sourceDigital[j, i].SetValue;
                }
            }
        }

        /// <summary>
        /// Snapshots both KS108 arrays into SA/SD, reallocates the fields, copies the old segments
        /// back around insertPos, and, when fromPos &gt; 0, overwrites insertPos with a copy of
        /// segment fromPos. The array grows by one segment only when fromPos is negative. Example:
        /// three segments, insertPos 1, fromPos -1 gives four segments, where new 0 = old 0, new 1
        /// is blank, new 2 = old 1 and new 3 = old 2.
        /// </summary>
        private void InsertSegment(int insertPos, int fromPos)
        {
            try
            {
                int aSG = SegmASpurenKS108.GetLength(0);
                int seg = SegmASpurenKS108.GetLength(1);
                int DSG = SegmDSpurenKS108.GetLength(0);

                // Full copy of the current arrays; it is needed because the fields are reallocated
                // below and the old data is read back from SA/SD by the running index j.
                SEGMENTKS108ANALOG[,] SA = new SEGMENTKS108ANALOG[aSG, seg];
                SEGMENTKS108DIGITAL[,] SD = new SEGMENTKS108DIGITAL[DSG, seg];

                int segIdx = 0;
                for (segIdx = 0; segIdx < seg; segIdx++)
                {
                    for (int spurIdx = 0; spurIdx < aSG; spurIdx++)
                    {
                        SA[spurIdx, segIdx].BandW = SegmASpurenKS108[spurIdx, segIdx].BandW;
                        SA[spurIdx, segIdx].grad = SegmASpurenKS108[spurIdx, segIdx].grad;
                        SA[spurIdx, segIdx].Name = SegmASpurenKS108[spurIdx, segIdx].Name;
                        SA[spurIdx, segIdx].SegmTime = SegmASpurenKS108[spurIdx, segIdx].SegmTime;
                        SA[spurIdx, segIdx].SetValue = SegmASpurenKS108[spurIdx, segIdx].SetValue;
                        SA[spurIdx, segIdx].Type = SegmASpurenKS108[spurIdx, segIdx].Type;
                    }


                    for (int spurIdx = 0; spurIdx < DSG; spurIdx++)
                    {
                        SD[spurIdx, segIdx].DTime = SegmDSpurenKS108[spurIdx, segIdx].DTime;
                        SD[spurIdx, segIdx].OTime = SegmDSpurenKS108[spurIdx, segIdx].OTime;
                        SD[spurIdx, segIdx].SetValue = SegmDSpurenKS108[spurIdx, segIdx].SetValue;
                    }
                }

                // Only a negative fromPos adds a column; for fromPos >= 0 the new arrays keep the
                // old segment count.
                if (fromPos < 0)
                {
                    seg++;
                }
                this.SegmASpurenKS108 = new SEGMENTKS108ANALOG[aSG, seg];
                this.SegmDSpurenKS108 = new SEGMENTKS108DIGITAL[DSG, seg];


                // Uses m_nAnalogeSpuren rather than aSG, so that count must not exceed the array's
                // first dimension.
                for (int spurIdx = 0; spurIdx < m_nAnalogeSpuren; spurIdx++)
                {
                    // Blank segment defaults: time 0, the fixed BandW value, and the placeholder
                    // name; SetValue and grad stay at their defaults.
                    SegmASpurenKS108[spurIdx, insertPos].SegmTime = 0;
                    SegmASpurenKS108[spurIdx, insertPos].BandW = -32000;
                    // The blank segment gets type 8 only when it is the last segment. Type 8 is
                    // the code paired with the last entry of the SegmentType combo lists in
                    // MakeCellStyles. Example: with 4 segments, insertPos 3 gives type 8 and
                    // insertPos 1 gives 0.
                    SegmASpurenKS108[spurIdx, insertPos].Type = (insertPos < (seg - 1)) ? (short)0 : (short)8;
                    SegmASpurenKS108[spurIdx, insertPos].Name = "********";
                }
                for (int spurIdx = 0; spurIdx < m_nDigitaleSpuren; spurIdx++)
                {
                    SegmDSpurenKS108[spurIdx, insertPos].SetValue = 0;
                    SegmDSpurenKS108[spurIdx, insertPos].DTime = 0;
                    SegmDSpurenKS108[spurIdx, insertPos].OTime = 0;
                }

                int j = 0;
                // copy to new array with inserted Time >Segment
                for (segIdx = 0; segIdx < seg; segIdx++)
                {
                    // Skipping insertPos keeps the blank there and shifts later old segments up by
                    // one via j. When fromPos > 0 nothing is skipped, so the arrays become a
                    // straight copy and insertPos still holds its old segment until the block
                    // below overwrites it.
                    if ((segIdx != insertPos) || (fromPos > 0))
                    {
                        for (int spurIdx = 0; spurIdx < aSG; spurIdx++)
                        {
                            SegmASpurenKS108[spurIdx, segIdx].BandW = SA[spurIdx, j].BandW;
                            SegmASpurenKS108[spurIdx, segIdx].grad = SA[spurIdx, j].grad;
                            SegmASpurenKS108[spurIdx, segIdx].Name = SA[spurIdx, j].Name;
                            SegmASpurenKS108[spurIdx, segIdx].SegmTime = SA[spurIdx, j].SegmTime;
                            SegmASpurenKS108[spurIdx, segIdx].SetValue = SA[spurIdx, j].SetValue;
                            SegmASpurenKS108[spurIdx, segIdx].Type = SA[spurIdx, j].Type;
                        }

                        for (int spurIdx = 0; spurIdx < DSG; spurIdx++)
                        {
                            SegmDSpurenKS108[spurIdx, segIdx].DTime = SD[spurIdx, j].DTime;
                            SegmDSpurenKS108[spurIdx, segIdx].OTime = SD[spurIdx, j].OTime;
                            SegmDSpurenKS108[spurIdx, segIdx].SetValue = SD[spurIdx, j].SetValue;
                        }
                        j++;
                    }
                }
                // if from = 0, from is not valid -> insert a normal segment
                // insert before a segment
                if (fromPos > 0)
                {
                    // copy complete segment from - modify name & type
                    for (int spurIdx = 0; spurIdx < m_nAnalogeSpuren; spurIdx++)
                    {
                        // Reads from fromPos in the newly rebuilt arrays, so fromPos refers to a
                        // position after the copy, not to the snapshot.
                        SegmASpurenKS108[spurIdx, insertPos].SetValue = SegmASpurenKS108[spurIdx, fromPos].SetValue;
                        SegmASpurenKS108[spurIdx, insertPos].SegmTime = SegmASpurenKS108[spurIdx, fromPos].SegmTime;
                        SegmASpurenKS108[spurIdx, insertPos].BandW = SegmASpurenKS108[spurIdx, fromPos].BandW;
                        SegmASpurenKS108[spurIdx, insertPos].Type = SegmASpurenKS108[spurIdx, fromPos].Type;
                        // A copied end type (above 7) is reset to 0 unless insertPos is the last
                        // segment, so a copied segment only keeps the end type in the last
                        // position.
                        if (SegmASpurenKS108[spurIdx, insertPos].Type > 7 && insertPos != seg - 1)
                            SegmASpurenKS108[spurIdx, insertPos].Type = 0;
                        // The copy's name gets the source position appended. Example: name "Heat"
                        // copied from fromPos 2 becomes "Heat_2".
                        SegmASpurenKS108[spurIdx, insertPos].Name = SegmASpurenKS108[spurIdx, fromPos].Name + "_" + fromPos.ToString();
                    }
                    for (int spurIdx = 0; spurIdx < m_nDigitaleSpuren; spurIdx++)
                    {
                        SegmDSpurenKS108[spurIdx, insertPos].SetValue = SegmDSpurenKS108[spurIdx, fromPos].SetValue;
                        SegmDSpurenKS108[spurIdx, insertPos].DTime = SegmDSpurenKS108[spurIdx, fromPos].DTime;
                        SegmDSpurenKS108[spurIdx, insertPos].OTime = SegmDSpurenKS108[spurIdx, fromPos].OTime;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as an insertPos outside the new array, is logged with the
                // NI-PED62 tag and shown to the user; it is not rethrown, and the fields keep
                // whatever state they reached.
                TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, "(NI-PED62) Exception: " + ex.Message);
                ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Replaces all rows of the chosen program and recipe in SpurenKS108Analog and
        /// SpurenKS108Digital with one row per segment from the KS108 arrays. A non-empty
        /// newProgName saves under that name instead of the combo selection. An nRezeptNr below 1
        /// means the recipe number is taken from PNrComboBox, or 1 if nothing is selected there.
        /// </summary>
        private void SaveKS108ToDatabase(string newProgName, short nRezeptNr)
        {
            string CurrProgName="";
            System.Data.DataTable table = null;
            short currRezeptNr = 1;
            try
            {
                DBFILE DBF = new DBFILE();
                DBF.FileName = this.m_ProgramFile;
                DBF.Path = this.m_ProgramPath;
                DBF.ExecutingAssembly = Application.ExecutablePath;
                DBF.BaseDir = m_ConfigData.CnfData.szBaseDir;
                DBF.SubDir = m_ConfigData.CnfData.szDataDir;

                DatabaseAccess DB = new DatabaseAccess(DBF, false, 1, 0, this.m_CultureString, ".cdb");
                string strSelect;

                // With no program selected the name defaults to "Program01"; a selected item that
                // is null or blank ends the method before any table is opened.
                if (ProgramComboBox.SelectedIndex >= 0)
                    CurrProgName = (string)ProgramComboBox.Items[ProgramComboBox.SelectedIndex];
                else
                    CurrProgName = "Program01";

                if (CurrProgName == null || CurrProgName.Trim() == "")
                    return;

                if (nRezeptNr < 1)
                {
                    if (PNrComboBox.SelectedIndex >= 0)
                        currRezeptNr = Convert.ToInt16(PNrComboBox.Items[PNrComboBox.SelectedIndex]);
                    else
                        currRezeptNr = 1;
                }
                else
                    currRezeptNr = nRezeptNr;

                CurrProgName = CurrProgName.Trim();
                // newProgName replaces the trimmed combo name as given, without trimming.
                if (!string.IsNullOrEmpty(newProgName))
                    CurrProgName = newProgName;
                // Single quotes in the name are doubled so it stays one SQL string literal.
                // Example: O'Brien becomes 'O''Brien'.
                strSelect = "SELECT * FROM SpurenKS108Analog WHERE ProgName = '" + CurrProgName.Replace("'", "''") + "' AND RezeptNr = " + currRezeptNr.ToString();

                // If the filtered query fails, the whole table is loaded ordered by ProgName, and
                // strSelect keeps that query for the reopen after deletion.
                if (!DB.GetDataTableForWriting(ref table, strSelect, "SpurenKS108Analog"))
                {
                    strSelect = "SELECT * FROM SpurenKS108Analog ORDER BY ProgName";
                    if (!DB.GetDataTableForWriting(ref table, strSelect, "SpurenKS108Analog"))
                    {
                        DB.CloseDB();
                        return;
                    }
                }

                if (table != null)
                {
                    DataRow row = null;
                    DataRow[] selRows;
                    int j = 0;

                    // The in-memory select matches by name and RezeptNr, so only the loaded rows of
                    // the current recipe are deleted. Which rows are loaded depends on whether
                    // the filtered query or the fallback query succeeded.
                    selRows = table.Select("ProgName = '" + CurrProgName.Replace("'", "''") + "' AND RezeptNr = " + currRezeptNr.ToString(), "RezeptNr, SegmentNr");
                    if (selRows.Length > 0)
                    {
                        for (int i = 0; i < selRows.Length; i++)
                        {
                            row = selRows[i];
                            row.Delete();
                        }
			            // The deletions are passed to CloseForWriting before new rows are added;
			            // the table is then reopened with the same strSelect, so the rows are
			            // added to a freshly loaded table.
			            DB.CloseForWriting("SpurenKS108Analog");

                        if (!DB.GetDataTableForWriting(ref table, strSelect, "SpurenKS108Analog"))
                        {
                            DB.CloseDB();
                            return;
                        }
                    }

                    // One row per segment up to m_AnzSegmente, which must not exceed the arrays'
                    // segment dimension. Column names come from the GetATrack*String helpers with
                    // a 1-based track number, so track index 0 uses the names for track 1.
                    for (j = 0; j < m_AnzSegmente; j++)
                    {
                        row = table.NewRow();
                        row["ProgName"] = CurrProgName;
                        row["RezeptNr"] = currRezeptNr;
                        row["SegmentNr"] = j;
                        for (Int16 iPos = 0; iPos < m_nAnalogeSpuren; iPos++)
                        {
                            if (iPos >= 0)
                            {
                                row[GetATrackTypeString((Int16)(iPos + 1))] = SegmASpurenKS108[iPos, j].Type;
                                row[GetATrackTimeString((Int16)(iPos + 1))] = SegmASpurenKS108[iPos, j].SegmTime;
                                row[GetATrackSetvalString((Int16)(iPos + 1))] = SegmASpurenKS108[iPos, j].SetValue;
                                row[GetATrackBandString((Int16)(iPos + 1))] = SegmASpurenKS108[iPos, j].BandW;
                                // The segment name is stored once per row and taken from track 0
                                // only. An empty name is replaced in the array itself by "Segment"
                                // plus the index (index 3 gives "Segment3") before it is trimmed
                                // into the row.
                                if (iPos == 0)
                                {
                                    if (string.IsNullOrEmpty(SegmASpurenKS108[iPos, j].Name))
                                        SegmASpurenKS108[iPos, j].Name = "Segment" + j.ToString();
                                    row["SegmentName"] = SegmASpurenKS108[iPos, j].Name.Trim();
                                }
                            }
                        }
                        table.Rows.Add(row);
                    }

                    // After closing, the table is released and set to null so the following
                    // GetDataTableForWriting call fills a new table for the digital data.
                    DB.CloseForWriting("SpurenKS108Analog");
                    table.AcceptChanges();
                    table.Dispose();
                    table = null;

                    strSelect = "SELECT * FROM SpurenKS108Digital WHERE ProgName = '" + CurrProgName.Replace("'", "''") + "' AND RezeptNr = " + currRezeptNr.ToString();
                    if (!DB.GetDataTableForWriting(ref table, strSelect, "SpurenKS108Digital"))
                    {
                        strSelect = "SELECT * FROM SpurenKS108Digital ORDER BY ProgName";
                        if (!DB.GetDataTableForWriting(ref table, strSelect, "SpurenKS108Digital"))
                        {
                            DB.CloseDB();
                            return;
                        }
                    }

                    if (table != null)
                    {
                        row = null;
                        j = 0;
                        // CurrProgName already holds newProgName if it was given, so this
                        // reassignment leaves the name unchanged.
                        if (newProgName != null && newProgName.Trim() != "")
                            CurrProgName = newProgName;

                        selRows = table.Select("ProgName = '" + CurrProgName.Replace("'", "''") + "' AND RezeptNr = " + currRezeptNr.ToString(), "RezeptNr, SegmentNr");
                        if (selRows.Length > 0)
                        {
                            for (int i = 0; i < selRows.Length; i++)
                            {
                                row = selRows[i];
                                row.Delete();
                            }
                            DB.CloseForWriting("SpurenKS108Digital");

                            if (!DB.GetDataTableForWriting(ref table, strSelect, "SpurenKS108Digital"))
                            {
                                DB.CloseDB();
                                return;
                            }
                        }

                        // Same row layout as the analog table: one row per segment, with DTime,
                        // OTime and SetValue columns per 1-based digital track.
                        for (j = 0; j < m_AnzSegmente; j++)
                        {
                            row = table.NewRow();
                            row["ProgName"] = CurrProgName;
                            row["RezeptNr"] = currRezeptNr;
                            row["SegmentNr"] = j;
                            for (Int16 iPos = 0; iPos < m_nDigitaleSpuren; iPos++)
                            {
                                row[GetDTrackDTimeString((Int16)(iPos + 1))] = SegmDSpurenKS108[iPos, j].DTime;
                                row[GetDTrackOTimeString((Int16)(iPos + 1))] = SegmDSpurenKS108[iPos, j].OTime;
                                row[GetDTrackSetvalString((Int16)(iPos + 1))] = SegmDSpurenKS108[iPos, j].SetValue;
                            }
                            table.Rows.Add(row);
                        }
                        DB.CloseForWriting("SpurenKS108Digital");
                    }

                    // Reached only when the analog table was loaded; the earlier returns close the
                    // database themselves.
                    if (DB != null)
                    {
                        DB.CloseDB();
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with the NI-PED10 tag and shown to the user; rows
                // already written by an earlier CloseForWriting are not rolled back here.
                TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, "(NI-PED10) Exception: " + ex.Message);
                ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }

        /// <summary>
        /// Replaces the program's rows in the Spuren table and in the AddParameter table, keyed
        /// only by program name. Spuren gets one row per track and segment from SegmASpuren and
        /// SegmDSpuren; AddParameter gets one row per parameter entry. The name comes from
        /// ProgramComboBox (default "Program01"), and a non-blank newProgName overrides it.
        /// </summary>
        private void SaveToDatabase(string newProgName)
        {
            string CurrProgName="";
            System.Data.DataTable table = null;
            try
            {
                DBFILE DBF = new DBFILE();
                DBF.FileName = this.m_ProgramFile;
                DBF.Path = this.m_ProgramPath;
                DBF.ExecutingAssembly = Application.ExecutablePath;
                DBF.BaseDir = m_ConfigData.CnfData.szBaseDir;
                DBF.SubDir = m_ConfigData.CnfData.szDataDir;

                DatabaseAccess DB = new DatabaseAccess(DBF, false, 1, 0, this.m_CultureString, ".cdb");

                string strSelect;

                if (ProgramComboBox.SelectedIndex >= 0)
                    CurrProgName = (string)ProgramComboBox.Items[ProgramComboBox.SelectedIndex];
                else
                    CurrProgName = "Program01";

                if (CurrProgName == null || CurrProgName.Trim() == "")
                    return;
                CurrProgName = CurrProgName.Trim();
                if (newProgName != null && newProgName.Trim() != "")
                    CurrProgName = newProgName;
                // Quotes are doubled for the SQL literal as in SaveKS108ToDatabase; there is no
                // recipe number, so every row of the program is replaced.
                strSelect = "SELECT * FROM Spuren WHERE ProgName = '" + CurrProgName.Replace("'", "''") + "'";

                if (!DB.GetDataTableForWriting(ref table, strSelect, "Spuren"))
                {
                    strSelect = "SELECT * FROM Spuren ORDER BY ProgName";
                    if (!DB.GetDataTableForWriting(ref table, strSelect, "Spuren"))
                    {
                        DB.CloseDB();
                        return;
                    }
                }

                if (table != null)
                {
                    DataRow row = null;
                    DataRow[] selRows;
                    int j = 0;

                    // Matching rows are deleted and passed to CloseForWriting, then the table is
                    // reopened with the same strSelect before new rows are added.
                    selRows = table.Select("ProgName = '" + CurrProgName.Replace("'", "''") + "'", "SpurTypNr, SegmentNr");
                    if (selRows.Length > 0)
                    {
                        for (int i = 0; i < selRows.Length; i++)
                        {
                            row = selRows[i];
                            row.Delete();
                        }
                        DB.CloseForWriting("Spuren");

                        if (!DB.GetDataTableForWriting(ref table, strSelect, "Spuren"))
                        {
                            DB.CloseDB();
                            return;
                        }
                    }

                    // Rows go out track by track with all segments of a track before the next.
                    // SpurTypNr encodes kind and 1-based track. Example: analog index 2 gives "A3"
                    // and digital index 0 gives "D1".
                    for (j = 0; j < m_nAnalogeSpuren; j++)
                    {
                        for (int k = 0; k < m_AnzSegmente; k++)
                        {
                            if (j >= 0 && j < this.SegmASpuren.Length)
                            {
                                row = table.NewRow();
                                row["ProgName"] = CurrProgName;
                                row["SpurTypNr"] = "A" + (j + 1);
                                row["SegmentNr"] = k;
                                // Each row stores SegmTime, SetValue and grad from the array
                                // element at [track, segment].
                                row["SegmTime"] = SegmASpuren[j, k].SegmTime;
                                row["SetValue"] = SegmASpuren[j, k].SetValue;
                                row["Grad"] = SegmASpuren[j, k].grad;
                                table.Rows.Add(row);
                            }
                        }
                    }

                    for (j = 0; j < m_nDigitaleSpuren; j++)
                    {
                        for (int k = 0; k < m_AnzSegmente; k++)
                        {
                            if (j >= 0 && j < this.SegmASpuren.Length)
                            {
                                row = table.NewRow();
                                row["ProgName"] = CurrProgName;
                                row["SpurTypNr"] = "D" + (j + 1);
                                row["SegmentNr"] = k;
                                row["SegmTime"] = SegmDSpuren[j, k].SegmTime;
                                row["SetValue"] = SegmDSpuren[j, k].SetValue;
                                // Digital tracks have no gradient value in this table, so Grad is
                                // written as 0.
                                row["Grad"] = 0;
                                table.Rows.Add(row);
                            }
                        }
                    }

                    if (DB != null)
                    {
                        // The Spuren rows are closed here before the AddParameter table is loaded
                        // into the same table variable.
                        DB.CloseForWriting("Spuren");
                        strSelect = "SELECT * FROM AddParameter WHERE ProgName = '" + CurrProgName.Replace("'", "''") + "'";

                        if (!DB.GetDataTableForWriting(ref table, strSelect, "AddParameter"))
                        {
                            strSelect = "SELECT * FROM AddParameter ORDER BY ProgName";
                            if (!DB.GetDataTableForWriting(ref table, strSelect, "AddParameter"))
                            {
                                DB.CloseDB();
                                return;
                            }
                        }

                        if (table != null)
                        {
                            // The program's parameter rows are deleted and the table reopened, as
                            // for Spuren.
                            selRows = table.Select("ProgName = '" + CurrProgName.Replace("'", "''") + "'", "ParaNr");
                            if (selRows.Length > 0)
                            {
                                for (int i = 0; i < selRows.Length; i++)
                                {
                                    row = selRows[i];
                                    row.Delete();
                                }
                                DB.CloseForWriting("AddParameter");

                                if (!DB.GetDataTableForWriting(ref table, strSelect, "AddParameter"))
                                {
                                    DB.CloseDB();
                                    return;
                                }
                            }
                            // Writes at most min(AddParameter.Length, m_NoAddParameter) rows.
                            // Example: 10 entries with m_NoAddParameter = 6 give 6 rows. ParaNr
                            // comes from each entry's No, not from its array index.
                            if (AddParameter != null && AddParameter.Length > 0)
                            {
                                for (int i = 0; i < AddParameter.Length && i < m_NoAddParameter; i++)
                                {
                                    row = table.NewRow();
                                    row["ProgName"] = CurrProgName;
                                    row["ParaNr"] = AddParameter[i].No;
                                    row["SetValue"] = AddParameter[i].Value;
                                    table.Rows.Add(row);
                                }
                            }
                        }
                        // Closes AddParameter and the database; if AddParameter was null, no rows
                        // are added but the deletions above still apply.
                        if (DB != null)
                        {
                            DB.CloseForWriting("AddParameter");
                            DB.CloseDB();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged with the NI-PED11 tag and shown to the user.
                TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, "(NI-PED11) Exception: " + ex.Message);
                ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }

        /// <summary>
        /// Adds the named cell styles to the c1FG grid and adjusts its Normal style. The
        /// m_bStylesDone flag makes later calls do nothing, so styles are not added twice.
        /// </summary>
        private void MakeCellStyles()
        {

            if (m_bStylesDone == false)
            {
                CellStyle cStyle = c1FG.Styles.Add("CenterAlign");
                cStyle.TextAlign = TextAlignEnum.CenterCenter;

                cStyle = c1FG.Styles.Add("WordWrap");
                cStyle.WordWrap = true;

                cStyle = c1FG.Styles.Add("FG_Blue");
                cStyle.ForeColor = Color.Blue;
                cStyle.TextAlign = TextAlignEnum.CenterCenter;

                cStyle = c1FG.Styles.Add("Grey");
                cStyle.TextAlign = TextAlignEnum.CenterCenter;
                cStyle.BackColor = Color.LightGray;

                // Edit mask and display format for time cells, with a three-digit first field.
                cStyle = c1FG.Styles.Add("TIMECELLS");
                cStyle.EditMask = "000:00:00";
                cStyle.Format = "000:mm:ss";

                cStyle = c1FG.Styles.Add("InputSegment");
                cStyle.TextAlign = TextAlignEnum.LeftCenter;
                cStyle.EditMask = "aaaaaaaaaaaaaaaaaaa";

                // Styles.Normal is changed in place, which affects every grid cell that has no
                // other style assigned.
                CellStyle normalSegment = c1FG.Styles.Normal;
                normalSegment.Border.Direction = BorderDirEnum.Both;
                normalSegment.TextAlign = TextAlignEnum.LeftCenter;
                normalSegment.WordWrap = false;

                cStyle = c1FG.Styles.Add("SegmentType");
                cStyle.BackColor = SystemColors.Info;
                cStyle.ForeColor = SystemColors.InfoText;
                CellStyle segmentType = cStyle;
                // ComboList is a pipe-separated list of localized type names; each separator is
                // preceded by a space, so all entries except the last end with a trailing space.
                segmentType.ComboList = m_Res.GetString("PE_TYPETIME") + " |" +
                                        m_Res.GetString("PE_TYPEGRAD") + " |" +
                                        m_Res.GetString("PE_TYPEHOLD") + " |" +
                                        m_Res.GetString("PE_TYPEJUMP") + " |" +
                                        m_Res.GetString("PE_TYPETIMEWAIT") + " |" +
                                        m_Res.GetString("PE_TYPEGRADWAIT") + " |" +
                                        m_Res.GetString("PE_TYPEHOLDWAIT") + " |" +
                                        m_Res.GetString("PE_TYPEJUMPWAIT") + " |" +
                                        m_Res.GetString("PE_TYPREND");
                // UserData holds one int per combo entry in the same order, so entry i lines up
                // with data[i]; here the nine entries pair with 0 through 8.
                int[] data = new int[] { 0, 1, 2, 3, 4, 5, 6, 7, 8 };
                segmentType.UserData = data;
                segmentType.TextAlign = TextAlignEnum.LeftCenter;

                normalSegment = c1FG.Styles.Normal;
                normalSegment.Border.Direction = BorderDirEnum.Both;
                normalSegment.TextAlign = TextAlignEnum.LeftCenter;
                normalSegment.WordWrap = false;

                cStyle = c1FG.Styles.Add("SegmentType2");
                cStyle.BackColor = SystemColors.Info;
                cStyle.ForeColor = SystemColors.InfoText;
                CellStyle segmentType2 = cStyle;
                segmentType2.ComboList = m_Res.GetString("PE_TYPETIME") + " |" +
                                         m_Res.GetString("PE_TYPEGRAD") + " |" +
                                         m_Res.GetString("PE_TYPEHOLD") + " |" +
                                         m_Res.GetString("PE_TYPEJUMP") + " |" +
                                         m_Res.GetString("PE_TYPREND");
                // The shorter list has five entries paired with 0, 1, 2, 3 and 8, so the last
                // entry still lines up with type code 8, which InsertSegment uses for the final
                // segment.
                data = new int[] { 0, 1, 2, 3, 8 };
                segmentType2.UserData = data;
                segmentType2.TextAlign = TextAlignEnum.LeftCenter;
            }
            // Set after the block, so the styles are only built on the first call.
            m_bStylesDone = true;
        }
    }
}
