/*
 * Lets the program editor gather lists of stored programs, report messages and errors, react to
 * grid and tab events, size its grids and set up a 350x programmer from its database rows.
 * GetISO1745Info and GetKS108Info read each programmer row, open that programmer's own ".cdb"
 * program database and add one semicolon-separated string per program to the caller's list.
 * InitProgramEditor350x copies the chosen programmer's settings into form fields and
 * ProgSpuren3504, then hands off to the 350x or 240x segment loader. The bInitDone,
 * m_bAutosizeIsActive and m_bShowMessages flags are shared across the handlers and decide whether
 * edits mark the program as changed, whether sizing runs and whether message boxes appear.
 */
using System;
using System.IO;
using System.Collections;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Data;
using C1.Win.C1FlexGrid;
using TordeVel;
using GALMEVIA;

namespace GALMEVIA
{
    internal partial class ProgramEditor : System.Windows.Forms.Form
	{
        /// <summary>
        /// Adds one "device;programmer;program" string to retList for every program found in each
        /// ISO1745 programmer's track table. Any exception is logged and shown through ShowMessage,
        /// and the method returns normally with whatever entries were added before the failure.
        /// </summary>
        private void GetISO1745Info(TordeVel.DatabaseAccess db, ref ArrayList retList)
        {
            string filter = "SELECT * FROM Programmgeber";
            DataTable dt = null;

            try
            {
                // Nothing is added when db is null or the Programmgeber table cannot be loaded.
                if (db != null && db.GetDataTable(ref dt, filter, "Programmgeber"))
                {
                    DataRow dr;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string s = null;
                        dr = (DataRow)dt.Rows[i];
                        // The default passed here is "Programmer" plus the row index, so row 2
                        // uses "Programmer2". When the returned name is null or empty, the row is
                        // skipped.
                        string name1 = DBUTILS.GetDbValue("Programmer" + i.ToString(), "Name", dr);
                        if (!String.IsNullOrEmpty(name1))
                        {
                            s = name1;

                            short anzProgs = DBUTILS.GetDbValue((short)1, "Nr_Progs", dr);
                            string szProgramPath = DBUTILS.GetDbValue("", "Directory", dr);
                            string szProgramFile = DBUTILS.GetDbValue("", "DBFile", dr);
                            string szDevice = DBUTILS.GetDbValue("", "Device", dr);
                            int anzATracks = DBUTILS.GetDbValue((short)0, "Nr_a_spur", dr);
                            int anzDTracks = DBUTILS.GetDbValue((short)0, "Nr_d_spur", dr);
                            // The track type used in the query is "A1" when the programmer has
                            // analog tracks and "D1" only when it has digital tracks but no analog
                            // ones. With no tracks of either kind it falls back to "A1". For
                            // example, 0 analog and 4 digital tracks give "D1".
                            string szSpurTyp = anzATracks > 0 ? "A1" : anzDTracks > 0 ? "D1" : "A1";
                            s = szDevice + ";" + name1;
                            if (szProgramFile != null)
                            {
                                szProgramFile = szProgramFile.Trim();
                            }
                            if (szProgramPath != null)
                            {
                                szProgramPath = szProgramPath.Trim();
                            }
                            // The directory is resolved against the configured base directory. An
                            // empty value becomes base\data-dir. A value starting with ".\" has
                            // its leading dot swapped for the base directory, so ".\Progs" under
                            // "C:\App" becomes "C:\App\Progs". A value containing ":\" is kept as
                            // it is. Any other value not starting with "\" is appended to base
                            // plus a backslash. A value starting with "\" is left unchanged.
                            if (szProgramPath == null || szProgramPath == "")
                            {
                                szProgramPath = m_ConfigData.CnfData.szBaseDir + "\\" + m_ConfigData.CnfData.szDataDir;
                            }
                            else if (szProgramPath.Substring(0, 2) == ".\\")
                            {
                                szProgramPath = m_ConfigData.CnfData.szBaseDir + szProgramPath.Substring(1);
                            }
                            else if (szProgramPath.IndexOf(":\\") != -1)
                            {
                                szProgramPath = szProgramPath.Trim();
                            }
                            else if (szProgramPath.Substring(0, 1) != "\\")
                            {
                                szProgramPath = m_ConfigData.CnfData.szBaseDir + "\\" + szProgramPath;
                            }
                            string szProg1745 = "";
                            // Describes the programmer's own program database file, which the
                            // DatabaseAccess below opens. This is separate from the db passed in.
                            TordeVel.DBFILE db1745 = new TordeVel.DBFILE();
                            db1745.FileName = szProgramFile;
                            db1745.Path = szProgramPath;
                            db1745.ExecutingAssembly = Application.ExecutablePath;
                            db1745.BaseDir = this.m_ConfigData.CnfData.szBaseDir;
                            db1745.SubDir = this.m_ConfigData.CnfData.szDataDir;
                            TordeVel.DatabaseAccess dbSpuren = new TordeVel.DatabaseAccess(db1745, false, 1 /*TordeVel.DBACCESS.ISO1745 */,(short)0, m_CultureString, ".cdb");
                            // Only segment 0 rows of the chosen track type are read, so there is
                            // one row per program, and the rows come back sorted by program name.
                            filter = "SELECT * FROM Spuren WHERE SegmentNr = 0 AND SpurTypNr = '" + szSpurTyp + "' ORDER BY ProgName";
                            DataTable dtSpuren = null;
                            if (dbSpuren.GetDataTable(ref dtSpuren, filter, "Spuren") && dtSpuren != null)
                            {

                                for (int j = 0; j < dtSpuren.Rows.Count; j++)
                                {
                                    dr = (DataRow)dtSpuren.Rows[j];
                                    // The previous row's value is passed as the default argument,
                                    // and the trimmed name is joined into the list entry.
                                    szProg1745 = DBUTILS.GetDbValue(szProg1745, "ProgName", dr);
                                    szProg1745 = szProg1745.Trim();

                                    s = szDevice + ";" + name1 + ";" + szProg1745;
                                    retList.Add(s);
                                }
                            }
                            // The program database is closed after every programmer row, whether
                            // or not its query returned rows.
                            if (dbSpuren != null)
                            {
                                dbSpuren.CloseDB();

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, "(NI-PED63) Exception: " + ex.Message);
                ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

        }

        /// <summary>
        /// Works like GetISO1745Info but reads the KS108 programmer table. It adds
        /// "KS108;programmer;program;recipe" strings, one per segment 0 row of SpurenKS108Analog,
        /// sorted by program name and then recipe number.
        /// </summary>
        private void GetKS108Info(TordeVel.DatabaseAccess db, ref ArrayList retList)
        {
            string filter = "SELECT * FROM ProgrammgeberKS108";
            DataTable dt = null;

            try
            {
                if (db != null && db.GetDataTable(ref dt, filter, "ProgrammgeberKS108"))
                {
                    DataRow dr;
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        string s = null;
                        dr = (DataRow)dt.Rows[i];
                        string name1 = DBUTILS.GetDbValue("Programmer" + i.ToString(), "Name", dr);
                        if (!String.IsNullOrEmpty(name1))
                        {
                            s = name1;

                            short anzProgs = DBUTILS.GetDbValue((short)1, "Nr_Progs", dr);
                            string szProgramPath = DBUTILS.GetDbValue("", "Directory", dr);
                            string szProgramFile = DBUTILS.GetDbValue("", "DBFile", dr);

                            // The fixed track type "KS108" is the first field of every entry built
                            // by this method.
                            string szSpurTyp = "KS108";
                            s = name1 + ";" + szSpurTyp;
                            if (szProgramFile != null)
                            {
                                szProgramFile = szProgramFile.Trim();
                            }
                            if (szProgramPath != null)
                            {
                                szProgramPath = szProgramPath.Trim();
                            }
                            if (szProgramPath == null || szProgramPath == "")
                            {
                                szProgramPath = m_ConfigData.CnfData.szBaseDir + "\\" + m_ConfigData.CnfData.szDataDir;
                            }
                            else if (szProgramPath.Substring(0, 2) == ".\\")
                            {
                                szProgramPath = m_ConfigData.CnfData.szBaseDir + szProgramPath.Substring(1);
                            }
                            else if (szProgramPath.IndexOf(":\\") != -1)
                            {
                                szProgramPath = szProgramPath.Trim();
                            }
                            else if (szProgramPath.Substring(0, 1) != "\\")
                            {
                                szProgramPath = m_ConfigData.CnfData.szBaseDir + "\\" + szProgramPath;
                            }
                            string szProg108 = "";
                            TordeVel.DBFILE dbPath = new TordeVel.DBFILE();
                            dbPath.FileName = szProgramFile;
                            dbPath.Path = szProgramPath;
                            dbPath.ExecutingAssembly = Application.ExecutablePath;
                            dbPath.BaseDir = this.m_ConfigData.CnfData.szBaseDir;
                            dbPath.SubDir = this.m_ConfigData.CnfData.szDataDir;
                            TordeVel.DatabaseAccess dbSpuren = new TordeVel.DatabaseAccess(dbPath, false, 1 /*TordeVel.DBACCESS.KS108 */, (short)0, m_CultureString, ".cdb");
                            filter = "SELECT * FROM SpurenKS108Analog WHERE SegmentNr = 0 ORDER BY ProgName,RezeptNr";
                            DataTable dtSpuren = null;
                            // RezeptNr carries over between rows because each read passes the
                            // previous row's number as the default.
                            int RezeptNr = 0;
                            if (dbSpuren.GetDataTable(ref dtSpuren, filter, "SpurenKS108Analog") && dtSpuren != null)
                            {

                                for (int j = 0; j < dtSpuren.Rows.Count; j++)
                                {
                                    dr = (DataRow)dtSpuren.Rows[j];
                                    szProg108 = DBUTILS.GetDbValue(szProg108, "ProgName", dr);
                                    RezeptNr = DBUTILS.GetDbValue((int)RezeptNr, "RezeptNr", dr);
                                    szProg108 = szProg108.Trim();
                                    // For example, programmer "P1", program "Test" and recipe 3
                                    // give "KS108;P1;Test;3".
                                    s = szSpurTyp + ";" + name1 + ";" + szProg108 + ";" + RezeptNr.ToString();
                                    retList.Add(s);
                                }
                            }
                            if (dbSpuren != null)
                            {
                                dbSpuren.CloseDB();

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, "(NI-PED64) Exception: " + ex.Message);
                ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }

        }
        /// <summary>
        /// Shows a message box only when m_bShowMessages is set. Otherwise it returns
        /// DialogResult.Yes without showing anything, so a caller that waits for a Yes goes on as
        /// if the user had agreed.
        /// </summary>
        private DialogResult ShowMessage(string szMessage, string szcaption, 
            MessageBoxButtons msgButton, MessageBoxIcon msgIcon)
        {
            if ( m_bShowMessages )
                return MessageBox.Show(szMessage, szcaption, msgButton, msgIcon);
            else
                return System.Windows.Forms.DialogResult.Yes;
        }
        
        /// <summary>
        /// Writes a time-stamped line to the error file named in m_ARGS, but only in the Write,
        /// Read, EDITandRead and DISPLAYandRead modes. It does nothing in the Nothing mode or when
        /// no file name is given.
        /// </summary>
        private void WriteToErrorFile(string szMsg)
        {
            string szStr = "";
            if (m_ARGS.Mode == EDITORMODE.Nothing || String.IsNullOrEmpty(m_ARGS.ErrorFile))
            {
                return;
            }
            if (m_ARGS.Mode == EDITORMODE.Write || m_ARGS.Mode == EDITORMODE.Read || m_ARGS.Mode == EDITORMODE.EDITandRead ||
                m_ARGS.Mode == EDITORMODE.DISPLAYandRead)
            {
                // The file name is resolved with the same base-directory rules as the programmer
                // directories, except that there is no empty-value case because the empty case has
                // already returned.
                szStr = m_ARGS.ErrorFile.Trim();
                if (szStr.Substring(0, 2) == ".\\")
                {
                    szStr = m_ConfigData.CnfData.szBaseDir + szStr.Substring(1);
                }
                else if (szStr.IndexOf(":\\") != -1)
                {
                    szStr = szStr.Trim();
                }
                else if (szStr.Substring(0, 1) != "\\")
                {
                    szStr = m_ConfigData.CnfData.szBaseDir + "\\" + szStr;
                }

                // The counter is raised before the file is opened. The first message of a run
                // (count 1) therefore creates or overwrites the file, and every later message is
                // appended to it.
                m_ARGS.nNoErrorMessages++;
                using (System.IO.StreamWriter file = new System.IO.StreamWriter(szStr, m_ARGS.nNoErrorMessages <= 1 ? false : true))
                {
                    file.WriteLine("[" + System.DateTime.Now.ToString() + "]: " + szMsg);
                }
            }

        }

		#region MOUSEHOVERING CELLS AND SHOW TOOLTIP
		private void c1FG_MouseEnterCell(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{//mouse hovering a grid cell
            // Cell tooltips are shown only for the ETH350x programmer type. Other types get no
            // tooltip when the mouse enters a cell.
            if (this.m_ProgType == PROGRAMMERTYPE.ETH350x)
				ShowToolTiptext350x(e.Row,e.Col);
		}

		private void c1FG_MouseLeaveCell(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{//mouse not hovering a grid cell any longer
			// Removes the tooltip from the grid as soon as the mouse leaves the cell.
			m_ToolTip.SetToolTip(this.c1FG,null);		
		}
		#endregion MOUSEHOVERING CELLS AND SHOW TOOLTIP
		
		private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
		{
            // The current bInitDone is saved so that it can be restored once the grid has been
            // rebuilt.
            bool bOrigInit = bInitDone;

            // When the first tab is selected after the ramp units have changed, the grid is
            // rebuilt and the diagram redrawn. The change flag is cleared first so that this
            // happens only once per change.
            if ( tabControl1.SelectedIndex == 0 && bRampUnitsChanged )
			{//ramp units changed, need to reread grid and update diagram
				bRampUnitsChanged = false;
				// While bInitDone is false, handlers that check it, such as the CellChanged
				// handlers here, ignore the cell writes made during the rebuild, so the rebuild
				// does not mark the program as changed.
				if ( bInitDone )
					bInitDone = false;
				if (this.m_DeviceType == TordeVel.DECLARE.DEVICETYPES.NI_MAXI_SME_3504 || this.m_DeviceType == TordeVel.DECLARE.DEVICETYPES.NI_MAXI_3504 )
				{
					// The grid's current segment rows are read back before the grid is remade, so
					// entered values survive the rebuild and are refilled in the new units. The
					// same read, make, fill and diagram order is used on the 2404 path.
					ReadEditorGrid3504(FIRST_SEGMENT_ROW,this.c1FG.Rows.Count-1);
					MakeEditorGrid3504();
					FillEditorGrid3504();
					MakeProgLineDiagram3504();
				}
				else
				{
					ReadEditorGrid2404(FIRST_SEGMENT_ROW,this.c1FG.Rows.Count-1);
					MakeEditorGrid2404();
					FillEditorGrid2404();
					MakeProgLineDiagram2404();
				}
				AutosizeTable();
				bInitDone = bOrigInit;
			}
			else if (tabControl1.SelectedIndex == 0 )
			{
				// The first tab without a unit change only needs resizing. Other tabs use
				// AutosizeTable2, which returns early unless the second tab is the one selected.
				AutosizeTable();
			}
			else 
			{
				AutosizeTable2();
			}
		}

		private void c1FG2_CellChanged(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			// Edits count only after initialisation and outside display mode. They set the changed
			// flag and enable both save commands.
			if ( bInitDone )
			{
				if (CheckForDisplayMode())
					return;
				bCellsChanged = true;
				speichernToolStripButton.Enabled = true;  
				SaveMI.Enabled = true;
			}
		}

		#region "AutoSizeTable"
		private void splitContainer1_Panel1_SizeChanged(object sender, System.EventArgs e)
		{
			// Keeps the main grid inside the panel, leaving 20 pixels of width and two heights of
			// row 1 below it.
			c1FG.Width = splitContainer1.Panel1.ClientSize.Width  - 20;
			c1FG.Height = splitContainer1.Panel1.ClientSize.Height - 2*c1FG.Rows[1].HeightDisplay;
		}
		
		private void splitContainer1_Panel1_Resize(object sender, System.EventArgs e)
		{
            
		}
		
		private void tabPage1_SizeChanged(object sender, System.EventArgs e)
		{
			

		}

		private void tabPage1_Resize(object sender, System.EventArgs e)
		{

		}

		private void toolStripButtonAutoSize_Click(object sender, System.EventArgs e)
		{
			// All three sizing methods are called, but each returns early unless its own tab is
			// selected, so only the grid on the current tab is resized.
			if ( ( toolStripButtonAutoSize.Checked ) )
			{
				AutosizeTable();
				AutosizeTable2();
				AutosizeTable3();
			}
		}

		/// <summary>
		/// Sizes the main grid on the first tab to fit all its rows and visible columns, and moves
		/// the splitter to the new height.
		/// </summary>
		private void AutosizeTable()
		{
            // Returns when auto-size is off, when a sizing pass is already running, or when
            // another tab is selected. The m_bAutosizeIsActive flag shared by all three sizing
            // methods prevents nested passes while sizes are being set.
            if (!toolStripButtonAutoSize.Checked || m_bAutosizeIsActive || tabControl1.SelectedIndex == 1 || tabControl1.SelectedIndex == 2)
			{
				return;
			}
			m_bAutosizeIsActive = true;
			try
			{
				// The height is 40 plus every row's display height, hidden rows included. The
				// width is 20 plus the widths of visible columns only. Both then get GBSEGM_COL
				// added. For example, five rows of 20 pixels give a height of 140 plus GBSEGM_COL.
				int height=40;
				int width=20;
				for (int i=0; i < this.c1FG.Rows.Count; i++)
				{
					height += this.c1FG.Rows[i].HeightDisplay;
				}
				for (int i=0; i < this.c1FG.Cols.Count; i++)
				{
					if ( this.c1FG.Cols[i].Visible )
					{
						width += this.c1FG.Cols[i].WidthDisplay;
					}
				}
                width += GBSEGM_COL;
                height += GBSEGM_COL;

                c1FG.Height = height;
                c1FG.Width = width;
				splitContainer1.SplitterDistance = height;
			}
			catch{}
			// The try block swallows any exception, so this line is always reached and the flag is
			// cleared even when sizing fails.
			m_bAutosizeIsActive = false;
		}

		/// <summary>
		/// Same sizing as AutosizeTable, applied to c1FG2 and run only while the second tab is
		/// selected.
		/// </summary>
		private void AutosizeTable2()
		{
            if (!toolStripButtonAutoSize.Checked || m_bAutosizeIsActive || tabControl1.SelectedIndex == 0 || tabControl1.SelectedIndex == 2)
			{
				return;
			}
			m_bAutosizeIsActive = true;
			try
			{
				int height=40;
				int width=20;
				for (int i=0; i < this.c1FG2.Rows.Count; i++)
				{
					height += this.c1FG2.Rows[i].HeightDisplay;
				}
				for (int i=0; i < this.c1FG2.Cols.Count; i++)
				{
					if ( this.c1FG2.Cols[i].Visible )
					{
						width += this.c1FG2.Cols[i].WidthDisplay;
					}
				}
                width += GBSEGM_COL;
                height += GBSEGM_COL;
                c1FG2.Height = height;
                c1FG2.Width = width;
				splitContainer1.SplitterDistance = height;
			}
			catch{}
			m_bAutosizeIsActive = false;
		}

		/// <summary>
		/// Same sizing as AutosizeTable, applied to c1FG3 and run only while the third tab is
		/// selected.
		/// </summary>
		private void AutosizeTable3()
		{
            if (!toolStripButtonAutoSize.Checked || m_bAutosizeIsActive || tabControl1.SelectedIndex == 0 || tabControl1.SelectedIndex == 1)
			{
				return;
			}
			m_bAutosizeIsActive = true;
			try
			{
				int height=40;
				int width=20;
				for (int i=0; i < this.c1FG3.Rows.Count; i++)
				{
					height += this.c1FG3.Rows[i].HeightDisplay;
				}
				for (int i=0; i < this.c1FG3.Cols.Count; i++)
				{
					if ( this.c1FG3.Cols[i].Visible )
					{
						width += this.c1FG3.Cols[i].WidthDisplay;
					}
				}
                width += GBSEGM_COL;
                height += GBSEGM_COL;
                c1FG3.Height = height;
                c1FG3.Width = width;
                splitContainer1.SplitterDistance = height;
			}
			catch{}
			m_bAutosizeIsActive = false;
		}
		#endregion
		/// <summary>
		/// Counts the rows of the main grid whose Visible flag is set, fixed rows included.
		/// </summary>
		private int NoOfVisibleRows()
		{
			int No=0;
			for (int i=0; i < this.c1FG.Rows.Count; i++)
			{
				if ( this.c1FG.Rows[i].Visible )
					No++;
			}
			return No;
		}
		private void WarningsMI_Click(object sender, System.EventArgs e)
		{
		}

        private void AllMsgMI_Click(object sender, System.EventArgs e)
		{
		}

        private void ErrorsMI_Click(object sender, System.EventArgs e)
		{
		}

        private void InfoMI_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Stops the user from switching to the second or third tab while that tab's caption is
		/// empty. An empty caption marks the page as unused.
		/// </summary>
		private void tabControl1_Selecting(object sender, TabControlCancelEventArgs e)
		{
			if ( e.TabPage == tabPage2 )
			{
				if ( String.IsNullOrEmpty(tabPage2.Text) )
					e.Cancel = true;
				return;
			}
			if (e.TabPage == tabPage3)
			{
				if (String.IsNullOrEmpty(tabPage3.Text))
					e.Cancel = true;
			}
		}

        private void c1FG3_BeforeEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            C1.Win.C1FlexGrid.CellRange cr = c1FG3.GetCellRange(e.Row, e.Col, e.Row, e.Col);
            // A cell is locked when its UserData holds a short equal to NoEdit. The type test
            // comes first because unboxing any other value type to short would throw.
            if (cr.UserData != null && cr.UserData.GetType() == typeof(short) && (short)cr.UserData == NoEdit)
            {
                e.Cancel = true;
            }
        }

		private void c1FG3_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			// After each edit the additional parameters are read back and the grid is refilled
			// from them.
			ReadAddParaGrid();
			FillAddParameterGrid();
		}

		/// <summary>
		/// Marks the program as changed from the third grid, under the same bInitDone and
		/// display-mode rules as the second grid.
		/// </summary>
		private void c1FG3_CellChanged(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			if ( bInitDone )
			{
				if (CheckForDisplayMode())
					return;
				bCellsChanged = true;
				speichernToolStripButton.Enabled = true;  
				SaveMI.Enabled = true;
			}
		}

		private void AnpassenMI_Click(object sender, System.EventArgs e)
		{
		}

		private void OptionsMI_Click(object sender, System.EventArgs e)
		{
			
		}

		private void EnableConfigMI_Click(object sender, System.EventArgs e)
		{
            bool bEnableEditing = false;
			// When the configuration needs user rights, the user and password dialog decides
			// whether editing is enabled.
			if ( m_ConfigData.CnfConfig.Config != TordeVel.UserRights.None )
			{
				TordeVel.UserAndPasswordForm UserForm = new TordeVel.UserAndPasswordForm(m_CultureString);
				bEnableEditing = UserForm.ShowDialog(m_ConfigData.CnfData.Config, m_ConfigData.CnfData);
			}
			else
			{
				// Without a rights check, the menu item toggles editing, using the main grid's
				// Enabled state as the current state.
				bEnableEditing = c1FG.Enabled ? false : true;
			}
			EnableDisableConfigItems(bEnableEditing);
		}

		/// <summary>
		/// Turns all three grids and every editing, saving, upload and file command on or off
		/// together. It also switches the editor between Edit mode with message boxes and Display
		/// mode with messages suppressed.
		/// </summary>
		private void EnableDisableConfigItems(bool bEnable)
		{
			c1FG.Enabled = bEnable;
			c1FG2.Enabled = bEnable;
			c1FG3.Enabled = bEnable;

			neuToolStripButton.Enabled = bEnable;
			speichernToolStripButton.Enabled = bEnable; 
			trashToolStripButton.Enabled = bEnable;
			uploadtoolStripButton.Enabled = bEnable;
			FilemanagertoolStripButton.Enabled = bEnable;
			toolStripButtonDev.Enabled = bEnable;
			toolStripButtonSim.Enabled = bEnable;
			toolStripButtonNewRezept.Enabled = bEnable;
			UploadMI.Enabled = bEnable;
			NewReceipeMI.Enabled = bEnable;
			DeleteProgMI.Enabled = bEnable;
			SaveAsMI.Enabled = bEnable;
			SaveMI.Enabled = bEnable;
			kS108DateimanagerToolStripMenuItem.Enabled = bEnable;
			DataImportMI.Enabled = bEnable;
			RenameReceipeMI.Enabled = bEnable;

			if ( bEnable )
			{
				m_ARGS.Mode = EDITORMODE.Edit;
				m_bShowMessages = true;
			}
			else
			{
				m_ARGS.Mode = EDITORMODE.Display;
				m_bShowMessages = false;
			}
		}

        #region "350x"
        /// <summary>
        /// Reads the 350x programmer table and returns the row index of the selected programmer, or
        /// -1 when the table cannot be loaded or an exception occurs. On success it fills the form
        /// fields, ProgSpuren3504, the program number combo box and AddParameter, then loads the
        /// segments for szProgram and RezeptNr.
        /// </summary>
        private int InitProgramEditor350x(string szProgram, string szProgrammer, TordeVel.DatabaseAccess db,
            short RezeptNr, int prevSelectedProgrammer)
		{
            string filter1 = "SELECT * FROM Programmgeber350x";
            int retVal = -1;
            DataTable dt = null;
			try
			{
                if ( db.GetDataTable(ref dt, filter1, "Programmgeber350x") )
                {
                    // A previous selection is reused only when it is a valid index into a
                    // non-empty m_Programmer350x. Otherwise the table is scanned.
                    if (prevSelectedProgrammer >= 0 && m_Programmer350x.Count > 0 && prevSelectedProgrammer < m_Programmer350x.Count)
                        retVal = prevSelectedProgrammer;
                    else
                    {
                        //find Programmer NR in Programmgeber Table
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            DataRow dr = (DataRow)dt.Rows[i];
                            string name1 = DBUTILS.GetDbValue("Programmer" + i.ToString(), "Name", dr);
                            // Adds each name to m_Programmer350x only once. The selected index is
                            // the last row whose name equals the trimmed szProgrammer.
                            if (!m_Programmer350x.Contains(name1))
                            {
                                m_Programmer350x.Add(name1);
                            }
                            if (!String.IsNullOrEmpty(szProgrammer))
                            {
                                szProgrammer = szProgrammer.Trim();
                                if (name1 == szProgrammer)
                                {
                                    retVal = i;
                                }
                            }
                        }
                    }
                    // The first programmer is used as the default only when szProgrammer is null.
                    // An empty string that matched no row still leaves -1.
                    if (retVal < 0 && szProgrammer == null && m_Programmer350x.Count > 0)
                    {
                        retVal = 0;
                        szProgrammer = (string)m_Programmer350x[0];
                    }
                    // The settings below are read only when the index points at an existing row.
                    // Otherwise -1 is returned without changing the fields.
                    if (dt.Rows.Count > 0 && retVal >= 0 && retVal < dt.Rows.Count)
                    {
                        DataRow dr = (DataRow)dt.Rows[retVal];
                        m_nAnalogeSpuren = DBUTILS.GetDbValue(m_nAnalogeSpuren, "ATracks", dr);
                        m_nDigitaleSpuren = DBUTILS.GetDbValue(m_nDigitaleSpuren, "DTracks", dr);
                        m_AnzSegmente = DBUTILS.GetDbValue(m_AnzSegmente, "Anz_Segm", dr);
                        m_AnzProgs = DBUTILS.GetDbValue(m_AnzProgs, "Nr_Progs", dr);
                        m_ProgramPath = DBUTILS.GetDbValue(m_ProgramPath, "Directory", dr);
                        m_ProgramFile = DBUTILS.GetDbValue(m_ProgramFile, "DBFile", dr);
                        m_ProgID = DBUTILS.GetDbValue(m_ProgID, "Prog_ID", dr);
                        // NI_MAXI_3504 is assigned first so that it is the default passed when the
                        // DeviceType value is read.
                        m_DeviceType = TordeVel.DECLARE.DEVICETYPES.NI_MAXI_3504;
                        m_DeviceType = DBUTILS.GetDbValue(m_DeviceType, "DeviceType", dr);
                        m_nIfc = DBUTILS.GetDbValue(m_nIfc, "IfcNo", dr);
                        m_DevAddr = DBUTILS.GetDbValue(m_DevAddr, "DevAddr", dr);
                        this.m_NoAddParameter = DBUTILS.GetDbValue((short)0, "Anz_Add", dr);
                        if (m_ProgramFile != null)
                        {
                            m_ProgramFile = m_ProgramFile.Trim();
                        }
                        if (m_ProgramPath != null)
                        {
                            m_ProgramPath = m_ProgramPath.Trim();
                        }
                        // The program directory is resolved with the same base-directory rules
                        // used for the programmer lists.
                        if (m_ProgramPath == null || m_ProgramPath == "")
                        {
                            m_ProgramPath = m_ConfigData.CnfData.szBaseDir + "\\" + m_ConfigData.CnfData.szDataDir;
                        }
                        else if (m_ProgramPath.Substring(0, 2) == ".\\")
                        {
                            m_ProgramPath = m_ConfigData.CnfData.szBaseDir + m_ProgramPath.Substring(1);
                        }
                        else if (m_ProgramPath.IndexOf(":\\") != -1)
                        {
                            m_ProgramPath = m_ProgramPath.Trim();
                        }
                        else if (m_ProgramPath.Substring(0, 1) != "\\")
                        {
                            m_ProgramPath = m_ConfigData.CnfData.szBaseDir + "\\" + m_ProgramPath;
                        }
                        // The track counts, segment and program numbers, titles, units and ranges
                        // are copied into ProgSpuren3504, along with the resolved path and file.
                        this.ProgSpuren3504.AnalogTracks = m_nAnalogeSpuren;
                        this.ProgSpuren3504.DigitalTracks = m_nDigitaleSpuren;
                        this.ProgSpuren3504.AnzSegmente = m_AnzSegmente;
                        this.ProgSpuren3504.AnzProgramme = m_AnzProgs;
                        ProgSpuren3504.nIfc = m_nIfc;
                        ProgSpuren3504.A1Title = DBUTILS.GetDbValue("", "ATrack1Title", dr);
                        ProgSpuren3504.A1Unit = DBUTILS.GetDbValue("", "ATrack1Unit", dr);
                        ProgSpuren3504.A1Min = DBUTILS.GetDbValue((float)0, "ATrack1Min", dr);
                        ProgSpuren3504.A1Max = DBUTILS.GetDbValue((float)0, "ATrack1Max", dr);
                        ProgSpuren3504.A2Title = DBUTILS.GetDbValue("", "ATrack2Title", dr);
                        ProgSpuren3504.A2Unit = DBUTILS.GetDbValue("", "ATrack2Unit", dr);
                        ProgSpuren3504.A2Min = DBUTILS.GetDbValue((float)0, "ATrack2Min", dr);
                        ProgSpuren3504.A2Max = DBUTILS.GetDbValue((float)0, "ATrack2Max", dr);

                        ProgSpuren3504.DTitle = DBUTILS.GetDbValue("", "DTrack1Title", dr);
                        ProgSpuren3504.D1Title = DBUTILS.GetDbValue("", "Bit1", dr);
                        ProgSpuren3504.D2Title = DBUTILS.GetDbValue("", "Bit2", dr);
                        ProgSpuren3504.D3Title = DBUTILS.GetDbValue("", "Bit3", dr);
                        ProgSpuren3504.D4Title = DBUTILS.GetDbValue("", "Bit4", dr);
                        ProgSpuren3504.D5Title = DBUTILS.GetDbValue("", "Bit5", dr);
                        ProgSpuren3504.D6Title = DBUTILS.GetDbValue("", "Bit6", dr);
                        ProgSpuren3504.D7Title = DBUTILS.GetDbValue("", "Bit7", dr);
                        ProgSpuren3504.D8Title = DBUTILS.GetDbValue("", "Bit8", dr);

                        ProgSpuren3504.Path = m_ProgramPath;
                        ProgSpuren3504.FileName = m_ProgramFile;
                        ProgSpuren3504.NoDecs = DBUTILS.GetDbValue((short)1, "NoDecs", dr);
                        ProgSpuren3504.OPCPrefix = DBUTILS.GetDbValue("", "OPCPrefix", dr);


                        int ProgNr = 0;

                        // Adds the program numbers 1 to m_AnzProgs to the combo box as three-digit
                        // text, so 3 programs give "001", "002" and "003".
                        for (int i = 0; i < m_AnzProgs; i++)
                        {
                            ProgNr = i + 1;
                            this.PNrComboBox.Items.Add(ProgNr.ToString("000"));
                        }


                        //get AdditionalParameter
                        //check for Additional Parameter
                        if (m_NoAddParameter > 0)
                        {
                            // The array has m_NoAddParameter slots. Only as many are filled as the
                            // query returns rows, in Para_Nr order, and any slots beyond that stay
                            // null. Each filled slot gets its row index as the default number and
                            // a value of 0.
                            AddParameter = new ADDPARAMETER[m_NoAddParameter];
                            filter1 = "SELECT * FROM ProgAddParameter WHERE Programmgeber_nr = " + m_ProgID.ToString() + " ORDER BY Para_Nr";
                            if (db.GetDataTable(ref dt, filter1, "ProgAddParameter"))
                            {
                                for (int i = 0; i < dt.Rows.Count && i < m_NoAddParameter; i++)
                                {
                                    dr = (DataRow)dt.Rows[i];
                                    this.AddParameter[i] = new ADDPARAMETER();
                                    this.AddParameter[i].No = DBUTILS.GetDbValue((short)i, "Para_Nr", dr);
                                    this.AddParameter[i].ItemName = DBUTILS.GetDbValue("", "ItemName", dr);
                                    this.AddParameter[i].PID = DBUTILS.GetDbValue((short)0, "PID", dr);
                                    this.AddParameter[i].Value = 0;
                                }
                            }
                        }
                        else
                        {
                            this.AddParameter = null;
                        }

                        // The segment loader gets dt, which the parameter query overwrote through
                        // its ref argument when additional parameters were loaded. The two NI_MAXI
                        // 3504 types use the 350x loader and every other device type uses the 240x
                        // loader.
                        if (this.m_DeviceType == TordeVel.DECLARE.DEVICETYPES.NI_MAXI_3504 || this.m_DeviceType == TordeVel.DECLARE.DEVICETYPES.NI_MAXI_SME_3504)
                            GetProg350xSegments(dt, szProgram, RezeptNr, retVal);
                        else
                            GetProg240xSegments(dt, szProgram, RezeptNr, retVal);

                        toolStripLabel1.Text = m_Res.GetString("toolStripLabel1");
                        toolStripLabel2.Text = m_Res.GetString("LBL_NO");
                        toolStripLabel3.Text = m_Res.GetString("LBL_REZEPT");

                    }
                    // Returns the selected index whenever the programmer table loaded, even if the
                    // index was out of range and no settings were read.
                    return retVal;
                }
			}
			catch (Exception ex)
			{
                TordeVel.DebugInfo.AddMessageToLogFile(TordeVel.Definitions.DBG_OUTPUT_ERROR, "(NI-PED2) Exception: " + ex.Message);
                ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
            // Reached when the programmer table cannot be loaded or when an exception was caught
            // and reported.
            return -1;
		}
        #endregion
	}
}
