/*
 * Keeps the controller programs held by the ProgramEditor form in step with the program database
 * and with the controller, in two parallel sets of methods, one for the 3504 data and one for the
 * 2404 data. The segment arrays SegmSpuren3504 and SegmSpuren2404 and the parameter records
 * ProgPara3504 and ProgPara2404 are the shared state. The save methods write that state to the
 * database, the delete methods remove stored segment rows, and the upload methods fill the state
 * from the controller. The download methods send the state to the controller, and the chart
 * helpers turn each segment's event-output bits into plotted track heights. Every database step
 * follows the same cycle of loading a table with GetDataTableForWriting, editing its rows and
 * passing it to CloseForWriting.
 */
using System;
using System.Data;
using System.Windows.Forms;
using C1.Win.C1Chart;
using System.IO;

namespace GALMEVIA
{
	/// <summary>
	/// Zusammenfassung für ProgramEditor.
	/// </summary>
	internal partial class ProgramEditor : System.Windows.Forms.Form
	{
        /// <summary>
        /// Returns true when bit bitNo of the segment's P_OP event outputs is set.
        /// </summary>
        private bool Get2404BitValue(int segm, int bitNo)
        {
            short EvOuts = this.SegmSpuren2404[segm].P_OP;
            int altBit = 0;
            // The mask has only bit bitNo set. For example, bitNo 3 gives mask 8, and P_OP 10
            // (binary 1010) has that bit set, so the method returns true.
            altBit  = 1 << (bitNo);
            
            if ((EvOuts & altBit) == altBit) return true;
            
            return false;
        }
        
        /// <summary>
        /// Each event track owns a band one unit high, starting at AxisY.Min + spur. A cleared bit
        /// plots at the bottom of the band, and a set bit plots 0.6 above it, leaving 0.4 below the
        /// next band. For example, with Min 0 and spur 2 the value is 2.0 when off and 2.6 when on.
        /// spur selects the bit directly.
        /// </summary>
        private double Get3504SpurValue(int spur, int segm)
        {
            // segm must be a valid index into SegmSpuren3504, or the array access throws before
            // any chart value is read.
            short EvOuts = this.SegmSpuren3504[segm].EventOuts;
            int altBit = 0;
            double val = 0;
            altBit  = 1 << (spur-0);
            if ((EvOuts & altBit) == altBit)
            {
                val = c1Chart2.ChartArea.AxisY.Min + (spur + 1 - 0.40);
            }
            else
            {
                val = spur + c1Chart2.ChartArea.AxisY.Min;
            }
            return val;
        }

        /// <summary>
        /// Uses the same banding as Get3504SpurValue but reads P_OP from SegmSpuren2404. For
        /// example, with P_OP 5 (binary 101), spur 2 and AxisY.Min 0, the mask is 4 and 5 &amp; 4
        /// is 4, so the value is 2.6. With spur 1 the mask is 2, 5 &amp; 2 is 0, and the value is
        /// 1.0.
        /// </summary>
        private double Get2404SpurValue(int spur, int segm)
        {
            short EvOuts = this.SegmSpuren2404[segm].P_OP;
            int altBit = 0;
            double val = 0;
            altBit  = 1 << (spur-0);
            if ((EvOuts & altBit) == altBit)
            {
                val = c1Chart2.ChartArea.AxisY.Min + (spur + 1 - 0.40);
            }
            else
            {
                val = spur + c1Chart2.ChartArea.AxisY.Min;
            }
            return val;
        }

        /// <summary>
        /// Stores the current 3504 program in three steps, each ending in its own CloseForWriting.
        /// First it replaces the Segmente350x rows of the program name and number, then it updates
        /// or inserts the single ProgParameter350x row, and last it replaces the AddParameter rows
        /// of the name. A step that cannot load its table closes the database and returns. Steps
        /// already written stay written, so a failure in a later step leaves the segments saved but
        /// the parameters unchanged.
        /// </summary>
        private void Save3504ToDatabase(string newProgName, short nRezeptNr)
        {
            string progName = "";
            DataTable table = null;
            string sqlAnweisung;
            short nProgNr = 1;
            TordeVel.DBFILE DBFile = new TordeVel.DBFILE();


            try
            {
                DBFile.FileName = m_ProgramFile;
                DBFile.Path = m_ProgramPath;
                DBFile.ExecutingAssembly = System.Windows.Forms.Application.ExecutablePath;
                DBFile.BaseDir = m_ConfigData.CnfData.szBaseDir;
                DBFile.SubDir = m_ConfigData.CnfData.szDataDir;
                // The connection is built from the form's file, path and configured directories
                // before the program name is checked, so even a save that ends at the blank-name
                // check below has created it.
                TordeVel.DatabaseAccess dba = new TordeVel.DatabaseAccess(DBFile, false, 1, 3, m_CultureString, ".cdb");
                // When no program is selected, the name falls back to "Program01". Only a selected
                // item that is null or blank makes the method return without touching the
                // database.
                if (ProgramComboBox.SelectedIndex >= 0)
                {
                    progName = (string)ProgramComboBox.Items[ProgramComboBox.SelectedIndex];
                }
                else
                {
                    progName = "Program01";
                }
                if (progName == null || progName.Trim() == "")
                {
                    return;
                }
                progName = progName.Trim();

                // A positive nRezeptNr always wins. When it is 0 or negative, the number comes
                // from the PNrComboBox selection, or is 1 if nothing is selected. For example,
                // nRezeptNr 0 with item "4" selected gives 4, and nRezeptNr 7 gives 7 whatever is
                // selected.
                if (nRezeptNr < 1)
                {
                    if (PNrComboBox.SelectedIndex >= 0)
                    {
                        nProgNr = Convert.ToInt16(PNrComboBox.Items[PNrComboBox.SelectedIndex]);
                    }
                    else
                    {
                        nProgNr = 1;
                    }
                }
                else
                {
                    nProgNr = nRezeptNr;
                }


                // A non-blank newProgName replaces the selected name from here on, so
                // segments, program parameters and additional parameters are all stored under
                // it, and the segment query below reads the rows of that name. For example, with "P1"
                // selected and newProgName "P2", the new rows carry "P2". newProgName is used
                // as given, without the Trim applied to the selected name.
                if (newProgName != null && newProgName.Trim() != "")
                {
                    progName = newProgName;
                }

                // Single quotes in the name are doubled so the SQL literal stays closed. For
                // example, the name O'Neil becomes 'O''Neil' in the query.
                sqlAnweisung = "SELECT * FROM Segmente350x WHERE ProgName = '" + progName.Replace("'", "''") + "' AND ProgNr = " + nProgNr.ToString();

                // When the filtered query returns false, the whole table is loaded instead. The
                // existing rows of this program are then found by the in-memory Select below, so
                // both paths lead to the same delete-then-insert sequence.
                if (!dba.GetDataTableForWriting(ref table, sqlAnweisung, "Segmente350x"))
                {
                    //Neuer Datensatz
                    sqlAnweisung = "SELECT * FROM Segmente350x ORDER BY ProgName";
                    if (!dba.GetDataTableForWriting(ref table, sqlAnweisung, "Segmente350x"))
                    {
                        dba.CloseDB();
                        return;
                    }
                }

                if (table != null)
                {
                    DataRow row;
                    DataRow[] rows;
                    //Den alten Datensatz löschen
                    int i = 0;
                    // The match is on ProgName and ProgNr and runs over whatever rows were loaded.
                    // When the whole-table fallback was loaded, only the segments of nProgNr
                    // stored under that name are removed. Row.Delete marks
                    // the rows as deleted; CloseForWriting below writes that state back.
                    rows = table.Select("ProgName = '" + progName.Replace("'", "''") + "' AND ProgNr = " + nProgNr.ToString(), "SegmentNr");
                    // The deletions are written out before any insert, and the table is then
                    // reloaded with whichever query loaded it. That way the new rows go into a
                    // table that no longer holds the deleted ones. When the program had no stored
                    // segments, the table loaded above is reused as it is.
                    if (rows.Length > 0)
                    {
                        for (i = 0; i < rows.Length; i++)
                        {
                            row = rows[i];
                            row.Delete();
                        }
                        dba.CloseForWriting("Segmente350x");
                        if (!dba.GetDataTableForWriting(ref table, sqlAnweisung, "Segmente350x"))
                        {
                            dba.CloseDB();
                            return;
                        }
                    }
                    //neuen Datensatz schreiben
                    short c = 0;
                    int nRowsWritten = 0;
                    // Writes one row per array element, with SegmentNr taken from the array index.
                    // For example, an array of 16 segments gives rows 0 to 15. Every stored
                    // segment of the program is replaced, so the stored count always equals the
                    // array length at save time.
                    for (c = 0; c < this.SegmSpuren3504.Length; c++)
                    {
                        row = table.NewRow();
                        row["ProgName"] = progName;
                        row["ProgNr"] = nProgNr;
                        row["SegmentNr"] = c;
                        row["SegType"] = SegmSpuren3504[c].SegType;
                        row["GobackSeg"] = SegmSpuren3504[c].GobackSeg;
                        row["GobackCycles"] = SegmSpuren3504[c].GobackCycles;
                        row["Duration"] = SegmSpuren3504[c].Duration;
                        row["EndType"] = SegmSpuren3504[c].EndType;
                        row["EventOuts"] = SegmSpuren3504[c].EventOuts;
                        row["Holdback1"] = SegmSpuren3504[c].Holdback1;
                        row["Holdback2"] = SegmSpuren3504[c].Holdback2;
                        row["Ramprate"] = SegmSpuren3504[c].Ramprate;
                        row["TargetSP1"] = SegmSpuren3504[c].TargetSP1;
                        row["TargetSP2"] = SegmSpuren3504[c].TargetSP2;
                        row["Waitfor"] = SegmSpuren3504[c].Waitfor;
                        row["UserVal"] = SegmSpuren3504[c].UserVal;
                        table.Rows.Add(row);
                        nRowsWritten++;
                    }

                    if (dba != null)
                    {
                        // Writes the newly added segment rows. The same dba instance and the table
                        // variable are reused by the parameter step that follows.
                        dba.CloseForWriting("Segmente350x");
                    }
                }
                {
                    // ---------- Programm Parameter schreiben
                    DataRow row;
                    bool bNew;
                    int n;
                    int i = 0;
                    // The program parameters are one row per name and number. If the query returns
                    // false, the method closes the database and returns, and the segments written
                    // above are kept.
                    sqlAnweisung = "SELECT * FROM ProgParameter350x WHERE ProgName = '" + progName.Replace("'", "''") + "' AND ProgNr = " + nProgNr.ToString() + " ORDER BY ProgNr";
                    if (!dba.GetDataTableForWriting(ref table, sqlAnweisung, "ProgParameter350x"))
                    {
                        dba.CloseDB();
                        return;
                    }
                    if (table != null)
                    {
                        DataRow[] rows;
                        
                        bNew = false;
                        // Updates the first loaded row when there is one, so saving the same
                        // program twice does not create a second parameter row. Otherwise a new
                        // row is built and added only after all its fields are set.
                        if (table.Rows.Count > 0)
                        {
                            row = table.Rows[0];
                        }
                        else
                        {
                            row = table.NewRow();
                            bNew = true;
                        }
                        //neuen Datensatz schreiben
                        row["ProgName"] = progName;
                        row["ProgNr"] = nProgNr;
                        row["Ch1HoldbackVal"] = ProgPara3504.Ch1HoldbackVal;
                        row["Ch2HoldbackVal"] = ProgPara3504.Ch2HoldbackVal;
                        row["HoldbackVal"] = ProgPara3504.HoldbackVal;
                        row["Cycles"] = ProgPara3504.Cycles;
                        row["PVStart"] = ProgPara3504.PVStart;
                        row["RampUnits"] = ProgPara3504.RampUnits;
                        row["DwellUnits"] = ProgPara3504.DwellUnits;
                        if (bNew)
                        {
                            table.Rows.Add(row);
                        }
                    
                    	// AddParameter rows are keyed by ProgName alone, without ProgNr. Saving
                    	// any program number under a name therefore replaces the one set stored
                    	// for that name. For example, saving number 2 of "P1" rewrites the set
                    	// that number 1 of "P1" also stores under "P1".
                    	if (dba != null)
                    	{
                    		dba.CloseForWriting("ProgParameter350x");
                        
	                        // ---------- Add Parameter
    	                    //Den alten Datensatz löschen
        	                sqlAnweisung = "SELECT * FROM AddParameter WHERE ProgName = '" + progName.Replace("'", "''") + "'";
            	            if (!dba.GetDataTableForWriting(ref table, sqlAnweisung, "AddParameter"))
                	        {
                    	        //Neuer Datensatz
                        	    sqlAnweisung = "SELECT * FROM AddParameter ORDER BY ProgName";
                            	if (!dba.GetDataTableForWriting(ref table, sqlAnweisung, "AddParameter"))
	                            {
    	                            dba.CloseDB();
        	                        return;
            	                }
                	        }
                    
                            if (table != null)
                            {
			                    // Rows are matched by name over whatever was loaded, either the
			                    // filtered rows or the whole table from the fallback query. The
			                    // deletions are written and the table reloaded before inserting,
			                    // just as in the segment step.
			                    rows = table.Select("ProgName = '" + progName.Replace("'", "''") + "'", "ParaNr");
			                    if (rows.Length > 0)
			                    {
			                        for (i = 0; i < rows.Length; i++)
			                        {
			                            row = rows[i];
			                            row.Delete();
			                        }
			                        dba.CloseForWriting("AddParameter");
			                        if (!dba.GetDataTableForWriting(ref table, sqlAnweisung, "AddParameter"))
			                        {
			                            dba.CloseDB();
			                            return;
			                        }
			                    }
                            	//neuen Datensatz schreiben
                            	for (n = 0; n < this.AddParameter.Length && n < m_NoAddParameter; n++)
                            	{
	                                row = table.NewRow();
	                                row["ProgName"] = progName;
    	                            row["ParaNr"] = AddParameter[n].No;
        	                        row["SetValue"] = AddParameter[n].Value;
            	                    table.Rows.Add(row);
                	            }
                            }
                            if (dba != null)
                            {
	                            dba.CloseForWriting("AddParameter");
	                            // The database is closed here on the success path. Every failure
	                            // path before this point closes it itself before returning.
	                            dba.CloseDB();
	                        }
                        }
                    }
                }                
            }
            catch (Exception exc)
            {
                // Any exception is logged with the tag NI-PED11 and shown in a message box, and is
                // not passed to the caller. Changes already passed to CloseForWriting before the
                // exception are not undone.
                TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, "(NI-PED11) Exception: " + exc.Message);
                ShowMessage(exc.Message, "Exception", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                return;
            }
        }

        /// <summary>
        /// Follows the same three-step save as Save3504ToDatabase, using the tables Segmente240x
        /// and ProgParameter240x and the shared AddParameter table. Only the fields the 2404
        /// records carry are written, so columns such as GobackSeg, Holdback2, TargetSP2, Waitfor
        /// and UserVal are not set for new segment rows.
        /// </summary>
        private void Save2404ToDatabase(string newProgName, short nRezeptNr)
        {
            string progName = "";
            DataTable table = null;
            string sqlAnweisung;
            short nProgNr = 1;
            TordeVel.DBFILE DBFile = new TordeVel.DBFILE();


            try
            {
                DBFile.FileName = m_ProgramFile;
                DBFile.Path = m_ProgramPath;
                DBFile.ExecutingAssembly = System.Windows.Forms.Application.ExecutablePath;
                DBFile.BaseDir = m_ConfigData.CnfData.szBaseDir;
                DBFile.SubDir = m_ConfigData.CnfData.szDataDir;
                TordeVel.DatabaseAccess dba = new TordeVel.DatabaseAccess(DBFile, false, 1, 3, m_CultureString, ".cdb");
                if (ProgramComboBox.SelectedIndex >= 0)
                {
                    progName = (string)ProgramComboBox.Items[ProgramComboBox.SelectedIndex];
                }
                else
                {
                    progName = "Program01";
                }
                if (progName == null || progName.Trim() == "")
                {
                    return;
                }
                progName = progName.Trim();

                // The number is chosen the same way as in the 3504 save: a positive nRezeptNr
                // wins, otherwise the PNrComboBox selection is used, otherwise 1.
                if (nRezeptNr < 1)
                {
                    if (PNrComboBox.SelectedIndex >= 0)
                    {
                        nProgNr = Convert.ToInt16(PNrComboBox.Items[PNrComboBox.SelectedIndex]);
                    }
                    else
                    {
                        nProgNr = 1;
                    }
                }
                else
                {
                    nProgNr = nRezeptNr;
                }


                // A non-blank newProgName replaces the selected name, untrimmed, for all three
                // tables and for the segment query below.
                if (newProgName != null && newProgName.Trim() != "")
                {
                    progName = newProgName;
                }

                // If this filtered load returns false, the whole table is loaded instead. The
                // in-memory Select below then picks out the rows of this name and number.
                sqlAnweisung = "SELECT * FROM Segmente240x WHERE ProgName = '" + progName.Replace("'", "''") + "' AND ProgNr = " + nProgNr.ToString();

                if (!dba.GetDataTableForWriting(ref table, sqlAnweisung, "Segmente240x"))
                {
                    //Neuer Datensatz
                    sqlAnweisung = "SELECT * FROM Segmente240x ORDER BY ProgName";
                    if (!dba.GetDataTableForWriting(ref table, sqlAnweisung, "Segmente240x"))
                    {
                        dba.CloseDB();
                        return;
                    }
                }

                if (table != null)
                {
                    DataRow row;
                    DataRow[] rows;
                    //Den alten Datensatz löschen
                    int i = 0;
                    // The match is on ProgName and ProgNr. When the whole-table fallback was loaded,
                    // only the segments of nProgNr under that name are removed.
                    rows = table.Select("ProgName = '" + progName.Replace("'", "''") + "' AND ProgNr = " + nProgNr.ToString(), "SegmentNr");
                    if (rows.Length > 0)
                    {
                        for (i = 0; i < rows.Length; i++)
                        {
                            row = rows[i];
                            row.Delete();
                        }
                        dba.CloseForWriting("Segmente240x");
                        if (!dba.GetDataTableForWriting(ref table, sqlAnweisung, "Segmente240x"))
                        {
                            dba.CloseDB();
                            return;
                        }
                    }
                    //neuen Datensatz schreiben
                    short c = 0;
                    int nRowsWritten = 0;
                    // The 2404 fields map onto the shared column names as follows: Type goes to
                    // SegType, dur to Duration, endt to EndType, P_OP to EventOuts, HB to
                    // Holdback1, rAtE to Ramprate and tGt to TargetSP1. SegmentNr is again the
                    // array index.
                    for (c = 0; c < this.SegmSpuren2404.Length; c++)
                    {
                        row = table.NewRow();
                        row["ProgName"] = progName;
                        row["ProgNr"] = nProgNr;
                        row["SegmentNr"] = c;
                        row["SegType"] = SegmSpuren2404[c].Type;
                        row["Duration"] = SegmSpuren2404[c].dur;
                        row["EndType"] = SegmSpuren2404[c].endt;
                        row["EventOuts"] = SegmSpuren2404[c].P_OP;
                        row["Holdback1"] = SegmSpuren2404[c].HB;
                        row["Ramprate"] = SegmSpuren2404[c].rAtE;
                        row["TargetSP1"] = SegmSpuren2404[c].tGt;
                        table.Rows.Add(row);
                        nRowsWritten++;
                    }

                    if (dba != null)
                    {
                        dba.CloseForWriting("Segmente240x");
                    }
                }
                {
                    // ---------- Programm Parameter schreiben
                    DataRow row;
                    bool bNew;
                    int n;
                    int i = 0;
                    // If this load returns false, the method closes the database and returns, and
                    // the segment rows written above are kept.
                    sqlAnweisung = "SELECT * FROM ProgParameter240x WHERE ProgName = '" + progName.Replace("'", "''") + "' AND ProgNr = " + nProgNr.ToString() + " ORDER BY ProgNr";
                    if (!dba.GetDataTableForWriting(ref table, sqlAnweisung, "ProgParameter240x"))
                    {
                        dba.CloseDB();
                        return;
                    }
                    if (table != null)
                    {
                        DataRow[] rows;
                        
                        bNew = false;
                        if (table.Rows.Count > 0)
                        {
                            row = table.Rows[0];
                        }
                        else
                        {
                            row = table.NewRow();
                            bNew = true;
                        }
                        //neuen Datensatz schreiben
                        row["ProgName"] = progName;
                        row["ProgNr"] = nProgNr;
                        // Hb is stored in HoldbackProgram and Hb_V in HoldbackVal. An existing
                        // first row is updated in place, and a new row is added only when none was
                        // loaded.
                        row["HoldbackProgram"] = ProgPara2404.Hb;
                        row["HoldbackVal"] = ProgPara2404.Hb_V;
                        row["Cycles"] = ProgPara2404.CYCn;
                        row["RampUnits"] = ProgPara2404.rmPU;
                        row["DwellUnits"] = ProgPara2404.dwLU;
                        if (bNew)
                        {
                            table.Rows.Add(row);
                        }
                    
                    	if (dba != null)
                    	{
                    		dba.CloseForWriting("ProgParameter240x");

	                        // ---------- Add Parameter
    	                    //Den alten Datensatz löschen
        	                sqlAnweisung = "SELECT * FROM AddParameter WHERE ProgName = '" + progName.Replace("'", "''") + "'";
            	            if (!dba.GetDataTableForWriting(ref table, sqlAnweisung, "AddParameter"))
                	        {
                    	        //Neuer Datensatz
                        	    sqlAnweisung = "SELECT * FROM AddParameter ORDER BY ProgName";
                            	if (!dba.GetDataTableForWriting(ref table, sqlAnweisung, "AddParameter"))
	                            {
    	                            dba.CloseDB();
        	                        return;
            	                }
                	        }
                    
                            if (table != null)
                            {
			                    // Because the key is only ProgName, this replaces the same
			                    // AddParameter set that a 3504 save under the same name would
			                    // write.
			                    rows = table.Select("ProgName = '" + progName.Replace("'", "''") + "'", "ParaNr");
			                    if (rows.Length > 0)
			                    {
			                        for (i = 0; i < rows.Length; i++)
			                        {
			                            row = rows[i];
			                            row.Delete();
			                        }
			                        dba.CloseForWriting("AddParameter");
			                        if (!dba.GetDataTableForWriting(ref table, sqlAnweisung, "AddParameter"))
			                        {
			                            dba.CloseDB();
			                            return;
			                        }
			                    }
                            	//neuen Datensatz schreiben
                            	for (n = 0; n < this.AddParameter.Length && n < m_NoAddParameter; n++)
                            	{
	                                row = table.NewRow();
	                                row["ProgName"] = progName;
    	                            row["ParaNr"] = AddParameter[n].No;
        	                        row["SetValue"] = AddParameter[n].Value;
            	                    table.Rows.Add(row);
                	            }
                            }
                            if (dba != null)
                            {
	                            dba.CloseForWriting("AddParameter");
	                            dba.CloseDB();
	                        }
                        }
                    }
                }                
            }
            catch (Exception exc)
            {
                TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, "(NI-PED11) Exception: " + exc.Message);
                ShowMessage(exc.Message, "Exception", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                return;
            }
        }

		/// <summary>
		/// Track 1 returns A1Title and track 2 returns A2Title, each trimmed. Any other track
		/// number, including 0, returns an empty string.
		/// </summary>
		private string GetATrackTitle3504(int spur)
		{
			switch (spur)
			{
				case 1:
					return this.ProgSpuren3504.A1Title.Trim();
				case 2:
					return this.ProgSpuren3504.A2Title.Trim();
				default:
					return "";
			}
		}

        /// <summary>
        /// The program number comes from the PNrComboBox selection and stays 1 when nothing is
        /// selected or the item is null. The ASK_DOWNLOAD text has &amp;POS&amp; replaced by that
        /// number, so number 3 turns the placeholder into "3". The transfer runs only when the user
        /// answers Yes. The result code of WriteAnalogTracks3504 is not checked here, because that
        /// method reports its own errors.
        /// </summary>
        private void DownloadProgramTo3504()
        {
            short nRez = 1;
            if(this.PNrComboBox.SelectedIndex >= 0)
            {
                object o = this.PNrComboBox.Items[this.PNrComboBox.SelectedIndex];
                if (o != null)
                {
                    nRez = Convert.ToInt16(o);
                }
            }            


            string pr = m_Res.GetString("ASK_DOWNLOAD");
            pr = pr.Replace("&POS&", nRez.ToString());
            if (ShowMessage(pr, "Info", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.Yes)
            {
                this.Cursor = Cursors.WaitCursor;
                WriteAnalogTracks3504(nRez);
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Works the same way as DownloadProgramTo3504: it asks with the program number filled in
        /// and, only on Yes, sends SegmSpuren2404 and ProgPara2404 through WriteAnalogTracks2404.
        /// </summary>
        private void DownloadProgramTo2404()
        {
            short nRez = 1;
            if(this.PNrComboBox.SelectedIndex >= 0)
            {
                object o = this.PNrComboBox.Items[this.PNrComboBox.SelectedIndex];
                if (o != null)
                {
                    nRez = Convert.ToInt16(o);
                }
            }            


            string pr = m_Res.GetString("ASK_DOWNLOAD");
            pr = pr.Replace("&POS&", nRez.ToString());
            if (ShowMessage(pr, "Info", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Information) == System.Windows.Forms.DialogResult.Yes)
            {
                this.Cursor = Cursors.WaitCursor;
                WriteAnalogTracks2404(nRez);
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Asks for no confirmation. The read replaces SegmSpuren3504 and ProgPara3504 through
        /// their ref parameters, so unsaved edits in the editor are overwritten by the controller's
        /// program.
        /// </summary>
        private void UploadProgramFrom3504()
        {
            short nRez = 1;
            if(this.PNrComboBox.SelectedIndex >= 0)
            {
                object o = this.PNrComboBox.Items[this.PNrComboBox.SelectedIndex];
                if (o != null)
                {
                    nRez = Convert.ToInt16(o);
                }
            }            

            this.Cursor = Cursors.WaitCursor;
            ReadAnalogTracks3504(nRez);
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Like UploadProgramFrom3504, this reads without asking and overwrites SegmSpuren2404 and
        /// ProgPara2404 with the controller's program.
        /// </summary>
        private void UploadProgramFrom2404()
        {
            short nRez = 1;
            if(this.PNrComboBox.SelectedIndex >= 0)
            {
                object o = this.PNrComboBox.Items[this.PNrComboBox.SelectedIndex];
                if (o != null)
                {
                    nRez = Convert.ToInt16(o);
                }
            }            

            this.Cursor = Cursors.WaitCursor;
            ReadAnalogTracks2404(nRez);
            this.Cursor = Cursors.Default;
        }
        
        /// <summary>
        /// Returns 0 on success and -1 when an exception is caught. Any other value is the non-zero
        /// code from WriteProgramValues, returned after its message has been logged, shown under
        /// "Downloadfehler" and passed to WriteToErrorFile.
        /// </summary>
        private int WriteAnalogTracks3504(short nPNr)
        {
            TordeVel.ReadWriteEurotherm ReadWrite;
            short res;
            string Msg = "";
            string sErr;

            try
            {
                ReadWrite = new TordeVel.ReadWriteEurotherm(m_Server, this.m_nIfc);
                res = 0;
                Msg = "";

                // Logs the program, number, programmer and device address before the transfer, so
                // the log shows what was attempted even when the write fails.
                sErr = "Schreibe Programm: " + ProgramComboBox.Text + " Nr.: " + nPNr.ToString() + 
                    " zu Programmgeber: " + ProgrammerComboBox.Text + " Regleradresse: " + this.m_DevAddr.ToString();
                TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_INFO, sErr);

                // The program number is cast to byte, so only values from 0 to 255 keep their
                // value. For example, an unchecked cast of 300 gives 44. The message text set by
                // the call is only read when the result is non-zero.
                res = ReadWrite.WriteProgramValues(this.m_DevAddr, this.SegmSpuren3504, this.ProgPara3504,
                    (byte)nPNr, (int)this.ProgSpuren3504.NoDecs, (int)this.m_nAnalogeSpuren, this.ProgSpuren3504.OPCPrefix, ref Msg);

                if (res != 0)
                {
                    sErr = Msg;
	                TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, sErr);

                    ShowMessage(sErr, "Downloadfehler", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                    WriteToErrorFile(sErr);
                    return res;
                }
                else
                {
                    sErr = "Programm erfolgreich geschrieben (rc = " + res.ToString() + " )";
	                TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_INFO, sErr);
                }

            }
            catch (Exception exc)
            {
                TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, "(NI-PED38) Exception: " + exc.Message);
                ShowMessage(exc.Message, "Exception", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                WriteToErrorFile(exc.Message);
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Follows the same result rules as WriteAnalogTracks3504: 0 on success, the library's
        /// non-zero code, or -1 on an exception. It sends the 2404 segment and parameter records,
        /// and takes the decimal count and prefix from ProgSpuren3504, just as the 3504 path does.
        /// </summary>
        private int WriteAnalogTracks2404(short nPNr)
        {
            TordeVel.ReadWriteEurotherm ReadWrite;
            short res;
            string Msg = "";
            string sErr;

            try
            {
                ReadWrite = new TordeVel.ReadWriteEurotherm(m_Server, this.m_nIfc);
                res = 0;
                Msg = "";

                sErr = "Schreibe Programm: " + ProgramComboBox.Text + " Nr.: " + nPNr.ToString() + 
                    " zu Programmgeber: " + ProgrammerComboBox.Text + " Regleradresse: " + this.m_DevAddr.ToString();
                TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_INFO, sErr);

                res = ReadWrite.WriteProgramValues(this.m_DevAddr, this.SegmSpuren2404, this.ProgPara2404,
                    (byte)nPNr, (int)this.ProgSpuren3504.NoDecs, (int)this.m_nAnalogeSpuren, this.ProgSpuren3504.OPCPrefix, ref Msg);

                if (res != 0)
                {
                    sErr = Msg;
	                TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, sErr);

                    ShowMessage(sErr, "Downloadfehler", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                    WriteToErrorFile(sErr);
                    return res;
                }
                else
                {
                    sErr = "Programm erfolgreich geschrieben (rc = " + res.ToString() + " )";
	                TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_INFO, sErr);
                }

            }
            catch (Exception exc)
            {
                TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, "(NI-PED238) Exception: " + exc.Message);
                ShowMessage(exc.Message, "Exception", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                WriteToErrorFile(exc.Message);
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// The read fills SegmSpuren3504 and ProgPara3504 in place through ref. It returns 0 on
        /// success, the non-zero library code after reporting Msg under "Uploadfehler", or -1 when
        /// an exception is caught.
        /// </summary>
        private int ReadAnalogTracks3504(short nPNr)
        {
            TordeVel.ReadWriteEurotherm ReadWrite;
            
            try
            {
                ReadWrite = new TordeVel.ReadWriteEurotherm(m_Server, m_nIfc);
                string Msg = "";
                short res = 0;
                res = ReadWrite.ReadProgramValues(this.m_DevAddr, ref this.SegmSpuren3504, ref this.ProgPara3504,
                    (byte)nPNr, (int)this.ProgSpuren3504.NoDecs, (int)m_nAnalogeSpuren, this.ProgSpuren3504.OPCPrefix, ref Msg);

                if (res != 0)
                {
                    string sErr = Msg;
                    TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, sErr);
                    ShowMessage(sErr, "Uploadfehler", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                    WriteToErrorFile(sErr);
                    TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, sErr);
                    return res;
                }
            }
            catch (Exception exc)
            {
                TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, "(NI-PED38) Exception: " + exc.Message);
                ShowMessage(exc.Message, "Exception", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                WriteToErrorFile(exc.Message);
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Like ReadAnalogTracks3504, but the results land in SegmSpuren2404 and ProgPara2404. The
        /// decimal count and prefix are taken from ProgSpuren3504.
        /// </summary>
        private int ReadAnalogTracks2404(short nPNr)
        {
            TordeVel.ReadWriteEurotherm ReadWrite;
            
            try
            {
                ReadWrite = new TordeVel.ReadWriteEurotherm(m_Server, m_nIfc);
                string Msg = "";
                short res = 0;
                res = ReadWrite.ReadProgramValues(this.m_DevAddr, ref this.SegmSpuren2404, ref this.ProgPara2404,
                    (byte)nPNr, (int)this.ProgSpuren3504.NoDecs, (int)m_nAnalogeSpuren, this.ProgSpuren3504.OPCPrefix, ref Msg);

                if (res != 0)
                {
                    string sErr = Msg;
                    TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, sErr);
                    ShowMessage(sErr, "Uploadfehler", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                    WriteToErrorFile(sErr);
                    TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, sErr);
                    return res;
                }
            }
            catch (Exception exc)
            {
                TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, "(NI-PED138) Exception: " + exc.Message);
                ShowMessage(exc.Message, "Exception", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
                WriteToErrorFile(exc.Message);
                return -1;
            }

            return 0;
        }

        /// <summary>
        /// Resets the segments to their defaults, keeping the current segment count. Nothing is
        /// written to the database, and any exception is logged and shown rather than passed on.
        /// </summary>
        private void ClearProgram350x()
        {
            try
            {
                Init350xDefaultSegments((short)this.SegmSpuren3504.Length);
            }
            catch (Exception exc)
            {
                TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, "(NI-PED9) Exception: " + exc.Message);
                ShowMessage(exc.Message, "Exception", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Stop);
            }
        }

    	/// <summary>
    	/// Removes only the Segmente350x rows of the selected name and number. The
    	/// ProgParameter350x and AddParameter rows of that program stay stored. When no program is
    	/// selected the method returns before asking. When bDontShowMsg is true the confirmation is
    	/// skipped and the delete runs as if Yes had been chosen.
    	/// </summary>
    	private void DeleteProg350x(bool bDontShowMsg)
    	{
    		string sQuestion = m_Res.GetString("MSG_DELETEPROG");
    		string sProgram;
    		short nProgNo = 1;
    		
    		if(this.ProgramComboBox.SelectedIndex < 0)
			{
				return;
			}
			
    		sProgram = (string)this.ProgramComboBox.Items[this.ProgramComboBox.SelectedIndex];
    		sProgram = sProgram.Trim();

    		if(this.PNrComboBox.SelectedIndex >= 0)
    		{
    			// A selected item that is not numeric makes Convert.ToInt16 throw. This method has
    			// no catch, so the exception reaches the caller.
    			nProgNo = Convert.ToInt16(this.PNrComboBox.Items[this.PNrComboBox.SelectedIndex]);
	    	}
	    	else
	    	{
	    		nProgNo = 1;
	    	}
	    	
    		DialogResult dres;
            dres = DialogResult.No;
            
            if (bDontShowMsg)
            {
                dres = DialogResult.Yes;
            }
            else
            {
                dres = ShowMessage(sQuestion, sProgram, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
            }

    		if(dres == DialogResult.Yes)
    		{
		    	TordeVel.DBFILE DBFile = new TordeVel.DBFILE();
    			DBFile.FileName = this.m_ProgramFile;
		    	DBFile.Path = this.m_ProgramPath;
		    	DBFile.ExecutingAssembly = System.Windows.Forms.Application.ExecutablePath;
		    	DBFile.BaseDir = this.m_ConfigData.CnfData.szBaseDir;
		    	DBFile.SubDir = m_ConfigData.CnfData.szDataDir;
		    	TordeVel.DatabaseAccess dba = new TordeVel.DatabaseAccess(DBFile, false, 
		    		1, 3, m_CultureString, ".cdb");
		    	if(dba != null)
		    	{
			        DataTable table = null;
		    		string sql = "SELECT * FROM Segmente350x WHERE ProgName = '" + sProgram.Replace("'", "''") + "' AND ProgNr = " + nProgNo.ToString();
					// When the load returns false nothing is deleted, but the database is still
					// closed below.
					if(dba.GetDataTableForWriting(ref table, sql, "Segmente350x"))
		    		{
		    			if (table != null)
		    			{
			                foreach (DataRow row in table.Rows)
			                {
			                    row.Delete();
			                }
			                dba.CloseForWriting("Segmente350x");
	    	    		}
		    		}
		    		dba.CloseDB();
		    	}
		    }
    	}
    	
    	/// <summary>
    	/// Works like DeleteProg350x on the Segmente240x table: only the segment rows of the
    	/// selected name and number are removed, and the confirmation is skipped when bDontShowMsg
    	/// is true.
    	/// </summary>
    	private void DeleteProg240x(bool bDontShowMsg)
    	{
    		string sQuestion = m_Res.GetString("MSG_DELETEPROG");
    		string sProgram;
    		short nProgNo = 1;
    		
    		if(this.ProgramComboBox.SelectedIndex < 0)
			{
				return;
			}
			
    		sProgram = (string)this.ProgramComboBox.Items[this.ProgramComboBox.SelectedIndex];
    		sProgram = sProgram.Trim();

    		if(this.PNrComboBox.SelectedIndex >= 0)
    		{
    			nProgNo = Convert.ToInt16(this.PNrComboBox.Items[this.PNrComboBox.SelectedIndex]);
	    	}
	    	else
	    	{
	    		nProgNo = 1;
	    	}
	    	
    		DialogResult dres;
            dres = DialogResult.No;
            
            if (bDontShowMsg)
            {
                dres = DialogResult.Yes;
            }
            else
            {
                dres = ShowMessage(sQuestion, sProgram, System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question);
            }

    		if(dres == DialogResult.Yes)
    		{
		    	TordeVel.DBFILE DBFile = new TordeVel.DBFILE();
    			DBFile.FileName = this.m_ProgramFile;
		    	DBFile.Path = this.m_ProgramPath;
		    	DBFile.ExecutingAssembly = System.Windows.Forms.Application.ExecutablePath;
		    	DBFile.BaseDir = this.m_ConfigData.CnfData.szBaseDir;
		    	DBFile.SubDir = m_ConfigData.CnfData.szDataDir;
		    	TordeVel.DatabaseAccess dba = new TordeVel.DatabaseAccess(DBFile, false, 
		    		1, 3, m_CultureString, ".cdb");
		    	if(dba != null)
		    	{
			        DataTable table = null;
		    		string sql = "SELECT * FROM Segmente240x WHERE ProgName = '" + sProgram.Replace("'", "''") + "' AND ProgNr = " + nProgNo.ToString();
					if(dba.GetDataTableForWriting(ref table, sql, "Segmente240x"))
		    		{
		    			if (table != null)
		    			{
			                // Every loaded row is marked deleted, because the query already limits
			                // the table to this name and number. CloseForWriting then writes those
			                // deletions back.
			                foreach (DataRow row in table.Rows)
			                {
			                    row.Delete();
			                }
			                dba.CloseForWriting("Segmente240x");
	    	    		}
		    		}
		    		dba.CloseDB();
		    	}
		    }
    	}
	}
}
