/*
 * Fills one shared C1FlexGrid with several views of configuration data: an item tree, a single
 * item in detail, interface parameters, devices, and the settings of one project. Each Set method
 * follows the same steps. It clears the grid, resets its row and column counts and cell styles,
 * picks rows from a DataTable or from the project configuration, and passes them to fill and
 * header helpers such as FillGridWithData or MakeGridForModbusItem. It then auto-sizes the
 * columns. The Get methods read a value back from the row chosen in a selection event, but only
 * when that selection covers a single row. Exceptions in the Set methods go to MESSAGE.Exception
 * and the method then returns null.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using TordeVel;

namespace GardeRen
{
	public partial class ConfigFG
	{
		/// <summary>
		/// Grid supplied by the caller; each Set call clears it and rebuilds it, so only the most
		/// recent view is ever shown.
		/// </summary>
		private C1.Win.C1FlexGrid.C1FlexGrid c1FG;
		/// <summary>
		/// Resources for the culture given to the constructor; they supply header texts, labels and
		/// error messages.
		/// </summary>
		private PELRAVELResources res;
		/// <summary>
		/// Help texts that line up with the grid rows offset by one, so grid row 1 reads index 0.
		/// </summary>
		private ArrayList arrHelpInfo = new ArrayList();
		/// <summary>
		/// Starts as true; only the three-argument constructor can change it.
		/// </summary>
		private bool m_bOldModbusFormat = true;

		public ConfigFG(C1.Win.C1FlexGrid.C1FlexGrid c1FlexGrid, String szCultureString, Boolean bOldModbusFormat)
		{
			m_bOldModbusFormat = bOldModbusFormat;
			c1FG = c1FlexGrid;
			res = new PELRAVELResources(szCultureString);
		}

		/// <summary>
		/// Leaves m_bOldModbusFormat at its initial value of true.
		/// </summary>
		public ConfigFG(C1.Win.C1FlexGrid.C1FlexGrid c1FlexGrid, String szCultureString)
		{
			c1FG = c1FlexGrid;
			res = new PELRAVELResources(szCultureString);
		}

		/// <summary>
		/// Returns null when the selection covers several rows or the row falls outside
		/// 1..arrHelpInfo.Count. For example, selecting row 3 returns arrHelpInfo[2], and row 0
		/// returns null.
		/// </summary>
		public String GetHelpInfoString(RangeEventArgs e)
		{
			String szVal = null;
			if (e.NewRange.r1 == e.NewRange.r2)
			{
				Int32 iRow;
				iRow = e.NewRange.r1;
				if ((iRow > 0) && (iRow <= arrHelpInfo.Count))	
					szVal = (string)arrHelpInfo[iRow-1];
			}
			return szVal;
		}

		/// <summary>
		/// Returns -1 unless exactly one row between 1 and Rows.Count-1 is selected. It reads the
		/// column named "PID", so it only works after a fill that created that column.
		/// </summary>
		public Int32 GetPid(RangeEventArgs e)
		{
			Int32 tmpVal = -1;
			if (e.NewRange.r1 == e.NewRange.r2)
			{
				Int32 iRow;
				iRow = e.NewRange.r1;
				if ((iRow > 0) && (iRow < c1FG.Rows.Count))	
					tmpVal = Convert.ToInt32(c1FG[iRow, "PID"]);
			}
			return tmpVal;
		}
		/// <summary>
		/// The cell is cast directly to String, so a non-string value in "Hierachie" throws here
		/// because this method has no catch.
		/// </summary>
		public String GetHierachie(RangeEventArgs e)
		{
			string szHierachie = null;
			if (e.NewRange.r1 == e.NewRange.r2)
			{
				Int32 iRow;
				iRow = e.NewRange.r1;
				if ((iRow > 0) && (iRow < c1FG.Rows.Count))	
					szHierachie = (String)c1FG[iRow, "Hierachie"];
			}
			return szHierachie;
		}

		/// <summary>
		/// Reads column 0 by index rather than by name; an empty cell keeps the result at -1.
		/// </summary>
		public Int16 GetIfcNr(RangeEventArgs e)
		{
			Int16 tmpVal = -1;
			if (e.NewRange.r1 == e.NewRange.r2)
			{
				Int32 iRow;
				object objVal;
				iRow = e.NewRange.r1;
				if ((iRow > 0) && (iRow < c1FG.Rows.Count))	
				{
					objVal = c1FG[iRow, 0];
					if (objVal != null)
						tmpVal = Convert.ToInt16(objVal);
				}
			}
			return tmpVal;
		}

		/// <summary>
		/// Builds the item tree view and returns the selected rows, or null when anything throws.
		/// The "Data" style is created before MakeGridStylesItemTable runs, and its colours are set
		/// only after that call.
		/// </summary>
		public DataRow[] SetItemsToGrid(DataTable dt, string szSelect)
		{
			try
			{
				// Grid-Anzeige vorbereiten
				c1FG.Clear();
				c1FG.Rows.Count = 1;
				c1FG.Cols.Count = 2;
				c1FG.Cols.Fixed = 0;
				CellStyle csNorm = c1FG.Styles.Normal;
				csNorm.Border.Direction = BorderDirEnum.Both;
				csNorm.TextAlign = TextAlignEnum.LeftCenter;
				csNorm.WordWrap = false;
				CellStyle csData = c1FG.Styles.Add("Data");
				MakeGridStylesItemTable();
				csData.BackColor = SystemColors.Window;
				csData.ForeColor = SystemColors.InfoText;
				CellStyle csSrc = c1FG.Styles.Add("SourceNode");
				csSrc.BackColor = Color.LightGray;
				csSrc.Font = new Font(c1FG.Font, FontStyle.Bold);
				c1FG.Tree.Column = 0;
				c1FG.Tree.Style = TreeStyleFlags.Symbols | TreeStyleFlags.Lines;
				c1FG.AllowMerging = AllowMergingEnum.Nodes;
				c1FG.AllowResizing = AllowResizingEnum.Columns;
				c1FG.SelectionMode = SelectionModeEnum.Row;
				c1FG.Cols[0].Style = c1FG.Styles["SourceNode"];
				// Zu zeigende Daten holen
				DataRow[] dr;
				// A null filter selects every row of the table.
				if (szSelect == null)
					dr = dt.Select();
				else
					dr = dt.Select(szSelect);
				FillGridWithData(dt, dr);
				// Only columns that are still visible after filling are checked again, so a column
				// the fill has hidden stays hidden.
				foreach (Column c in c1FG.Cols)
				{
					if (c.Visible)
						c.Visible = CheckForVisible(c.Name, true, false);
				}

				// Spalte PID nicht manuell aenderbar
				c1FG.Cols["PID"].AllowEditing = false;
				// Spalten-Header mit gewuenschten Namen beschriften
				Byte bFam = 0;
				// The header text depends on the device family of the first selected row; with no
				// rows, family 0 is passed to ChangeGridHeaders.
				if (dr.Length > 0)
				{
					DataRow drTmp = dr[0];
					bFam = Convert.ToByte(drTmp["GeraeteFamilie"]);
				}
				ChangeGridHeaders(bFam);

				// alle Spalten eins optimal einstellen
				c1FG.AutoSizeCols();
				// Set after AutoSizeCols, so column 0 always ends up 50 pixels wide whatever its
				// content.
				c1FG.Cols[0].Width = 50;
				c1FG.ShowButtons = ShowButtonsEnum.Never;
				return dr;
			}
			catch(Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
			return null;
		}

		/// <summary>
		/// Shows one item as a two-column property list. No match returns null silently; more than
		/// one match shows an error box and returns null. The grid is cleared in both cases.
		/// </summary>
		public DataRow[] SetSingleItemToGrid(DataTable dt, string szSelect)
		{
			try
			{
				// Grid-Anzeige vorbereiten
				c1FG.Clear();
				c1FG.Rows.Count = 1;
				c1FG.Cols.Count = 2;
				c1FG.Cols.Fixed = 0;
				c1FG.Rows.Fixed = 1;
				// Header-Texte setzen
				c1FG[0, 0] = res.GetString("Header_Col_0");
				c1FG[0, 1] = res.GetString("Header_Col_1");
				c1FG.Cols[0].AllowEditing = false;
				CellStyle csNorm = c1FG.Styles.Normal;
				csNorm.Border.Direction = BorderDirEnum.Both;
				csNorm.TextAlign = TextAlignEnum.LeftCenter;
				csNorm.WordWrap = false;
				CellStyle csData = c1FG.Styles.Add("Data");
				csData.BackColor = Color.Yellow;
				MakeGridStylesItemTable();
				c1FG.Tree.Column = 0;
				c1FG.Tree.Style = TreeStyleFlags.Symbols | TreeStyleFlags.Lines;
				c1FG.AllowMerging = AllowMergingEnum.Nodes;
				c1FG.AllowResizing = AllowResizingEnum.Columns;
				c1FG.SelectionMode = SelectionModeEnum.Cell;
				// Zu zeigende Daten holen
				DataRow[] dr;
				dr = dt.Select(szSelect);
				if (dr.Length < 1)
					return null;
				else if (dr.Length > 1)
				{
					MessageBox.Show(res.GetString("MULTIPLE_ITEMS_ERROR"), res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return null;
				}
				
				// GeraeteFamilie is unboxed as Int16, so any other stored type throws and ends in
				// the catch block. For example, family 8 selects the Modbus layout and family 10
				// the arithmetic layout.
				DataRow drTmp = dr[0];
				// Row fuer Grid bestimmen
				switch((Int16)drTmp["GeraeteFamilie"])
				{
					case 10:
						MakeGridForArithmItem(drTmp);
						break;
					case 0:
					case 3:
					case 4:
					case 17:
						MakeGridForISO1745Item(drTmp);
						break;
					case 5:
					case 8:
					case 15:
						MakeGridForModbusItem(drTmp);
						break;
					case 9:
					case 18:
						MakeGridForProfibusItem(drTmp);
						break;
					case 12:
					case 16:
						MakeGridForOPCItem(drTmp);
						break;

					// An unlisted family returns null and leaves the grid showing only its two
					// header cells.
					default:
						return null;
				}
				// alle Spalten eins optimal einstellen
				c1FG.AutoSizeCols();
				c1FG.ShowButtons = ShowButtonsEnum.Never;
				// The height is fixed after auto-sizing, whatever the number of rows in the item
				// layout.
				c1FG.Height = 330;

				return dr;
			}
			catch(Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
			return null;
		}

		/// <summary>
		/// Lists interface parameters with column 0 fixed. Unlike SetItemsToGrid, this method
		/// rechecks the visibility of every column, including columns that were already hidden.
		/// </summary>
		public DataRow[] SetComParaToGrid(DataTable dt, string szSelect)
		{
			try
			{
				// Grid-Anzeige vorbereiten
				c1FG.Clear();
				c1FG.Rows.Count = 1;
				c1FG.Cols.Count = 2;
				c1FG.Cols.Fixed = 1;
				CellStyle csNorm = c1FG.Styles.Normal;
				csNorm.Border.Direction = BorderDirEnum.Both;
				csNorm.TextAlign = TextAlignEnum.LeftCenter;
				csNorm.WordWrap = false;
				CellStyle csData = c1FG.Styles.Add("Data");
				MakeGridStylesInterfaceTable();
				csData.BackColor = SystemColors.Window;
				csData.ForeColor = SystemColors.InfoText;
				c1FG.AllowResizing = AllowResizingEnum.Columns;
				c1FG.SelectionMode = SelectionModeEnum.Row;
				DataRow[] dr;
				if (szSelect == null)
					dr = dt.Select();
				else
					dr = dt.Select(szSelect);
				FillGridWithComParaData(dt, dr);
				//Spalten nach Bedarf unsichtbar machen
				foreach (Column c in c1FG.Cols)
				{
					c.Visible = CheckForVisible(c.Name, true, false);
				}
				if (dr.Length > 0)
				{
					DataRow drTmp = dr[0];
					Byte bProtocol = Convert.ToByte(drTmp["Protokoll"]);
				}
				//Spalten-Header mit gewuenschten Namen beschriften
				ChangeGridHeaderIfc();
				c1FG.AutoSizeCols();
				c1FG.ShowButtons = ShowButtonsEnum.Never;
				return dr;
			}
			catch(Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
			return null;
		}

		/// <summary>
		/// szKind picks the parameter layout, and protType is passed only to the COMPORT and PBUS
		/// layouts. An unknown kind still returns the matched row, with the grid left holding only
		/// its headers.
		/// </summary>
		public DataRow[] SetSingleComParaToGrid(DataTable dt, string szSelect, String szKind, Byte protType)
		{
			try
			{
				// Grid-Anzeige vorbereiten
				c1FG.Clear();
				c1FG.Rows.Count = 1;
				c1FG.Cols.Count = 2;
				c1FG.Cols.Fixed = 0;
				c1FG.Rows.Fixed = 1;
				// Header-Texte setzen
				c1FG[0, 0] = res.GetString("Header_Col_0");
				c1FG[0, 1] = res.GetString("Header_Col_1");
				c1FG.Cols[0].AllowEditing = false;
				CellStyle csNorm = c1FG.Styles.Normal;
				CellStyle csData = c1FG.Styles.Add("Data");
				csData.BackColor = Color.Yellow;
				MakeGridStylesInterfaceTable();
				c1FG.Tree.Column = 0;
				c1FG.Tree.Style = TreeStyleFlags.Symbols | TreeStyleFlags.Lines;
				c1FG.AllowMerging = AllowMergingEnum.Nodes;
				c1FG.AllowResizing = AllowResizingEnum.Columns;
				c1FG.SelectionMode = SelectionModeEnum.Cell;
				// Zu zeigende Daten holen
				DataRow[] dr;
				dr = dt.Select(szSelect);
				if (dr.Length < 1)
					return null;
				else if (dr.Length > 1)
				{
					MessageBox.Show(res.GetString("MULTIPLE_ITEMS_ERROR"), res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return null;
				}
				
				DataRow drTmp = dr[0];
				// Row fuer Grid bestimmen
				switch(szKind)
				{
					case "IFC":
						MakeGridForIfcPara(drTmp);
						break;
					case "COMPORT":
						MakeGridForComPara(drTmp, protType);
						break;
					case "PBUS":
						MakeGridForPbusPara(drTmp, protType);
						break;
					default:
						break;
				}
				// alle Spalten eins optimal einstellen
				c1FG.AutoSizeCols(15);
				c1FG.ShowButtons = ShowButtonsEnum.Never;
				return dr;
			}
			catch(Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
			return null;
		}

		/// <summary>
		/// Returns nothing; the filter is passed unchanged to FillGridWithDeviceData, and errors
		/// only produce a message.
		/// </summary>
		public void SetDevicesToGrid(DataTable dt, string szSelect)
		{
			try
			{
				// Grid-Anzeige vorbereiten
				c1FG.Clear();
				c1FG.Rows.Count = 1;
				c1FG.Cols.Count = 2;
				c1FG.Cols.Fixed = 0;
				CellStyle csNorm = c1FG.Styles.Normal;
				csNorm.Border.Direction = BorderDirEnum.Both;
				csNorm.TextAlign = TextAlignEnum.LeftCenter;
				csNorm.WordWrap = false;
				CellStyle csData = c1FG.Styles.Add("Data");
				MakeGridStylesItemTable();
				csData.BackColor = SystemColors.Window;
				csData.ForeColor = SystemColors.InfoText;
				CellStyle csSrc = c1FG.Styles.Add("SourceNode");
				csSrc.BackColor = Color.LightGray;
				csSrc.Font = new Font(c1FG.Font, FontStyle.Bold);
				c1FG.AllowResizing = AllowResizingEnum.Columns;
				c1FG.SelectionMode = SelectionModeEnum.Row;
				// Zu zeigende Daten holen
				FillGridWithDeviceData(dt ,szSelect);
				ChangeGridHeaderDevice();

				// alle Spalten eins optimal einstellen
				c1FG.AutoSizeCols();
				c1FG.ShowButtons = ShowButtonsEnum.Never;

			}
			catch(Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
		}

		/// <summary>
		/// Opens the program configuration file for the current software type and shows the first
		/// project whose name matches szName. Always returns null. If the file cannot be opened,
		/// the grid stays cleared and its columns are not resized. A null szName throws and is
		/// reported as an exception.
		/// </summary>
		public DataTable SetProjectDataToGrid(string szName)
		{
			try
			{
				// Grid-Anzeige vorbereiten
				c1FG.Clear();
				c1FG.Rows.Count = 1;
				c1FG.Cols.Count = 2;
				c1FG.Cols.Fixed = 1;
				CellStyle csNorm = c1FG.Styles.Normal;
				csNorm.Border.Direction = BorderDirEnum.Both;
				csNorm.TextAlign = TextAlignEnum.LeftCenter;
				csNorm.WordWrap = false;
				CellStyle csData = c1FG.Styles.Add("Data");
				csData.BackColor = SystemColors.Window;
				csData.ForeColor = SystemColors.InfoText;
				c1FG.AllowResizing = AllowResizingEnum.Columns;
				c1FG.SelectionMode = SelectionModeEnum.Row;

				// Zu zeigende Daten holen
				ProgramConfig cnf = new ProgramConfig();
				if(cnf.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())) == true)
				{
					DataTable dt = cnf.GetProjects();
					if(dt != null)
					{
						DataRow drProject = null;
						for(int i = 0; i < dt.Rows.Count;i++)
						{
							drProject = dt.Rows[i];
							// CompareTo is a culture-sensitive comparison, and break stops at the
							// first match, so later projects with the same name are ignored.
							if(szName.CompareTo((String)drProject["ProjectName"]) == 0)
							{
								AddToRow(res.GetString("LBL_PROJECTNAME"), "ProjectName", "", drProject, true);
								AddToRow(res.GetString("LBL_AUTHOR"), "Author", "", drProject, true);
								AddToRow(res.GetString("LBL_BASEDIR"), "ProjectDir", "", drProject, true);
								AddToRow(res.GetString("LBL_DATADIR"), "DataDir", "", drProject, true);
								AddToRow(res.GetString("LBL_HISDIR"), "HistoryDir", "", drProject, true);
								AddToRow(res.GetString("LBL_ALRDIR"), "AlarmDir", "", drProject, true);
								AddToRow(res.GetString("LBL_BATCHDIR"), "BatchDir", "", drProject, true);
								AddToRow(res.GetString("LBL_REPDIR"), "ReportDir", "", drProject, true);
								AddToRow(res.GetString("LBL_PICDIR"), "GraphicDir", "", drProject, true);
								AddToRow(res.GetString(""), "LastUpdate", "", drProject, true);
								break;
							}
						}
					}

					// alle Spalten eins optimal einstellen
					c1FG.AutoSizeCols();
					c1FG.ShowButtons = ShowButtonsEnum.Never;
				}
			}
			catch(Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
			return null;
		}

		/// <summary>
		/// Adds the same label/value rows as the overload that takes a name, but reads them from
		/// the CONFIG fields without opening any file. Always returns null.
		/// </summary>
		public DataTable SetProjectDataToGrid(CONFIG cnfData)
		{
			try
			{
				// Grid-Anzeige vorbereiten
				c1FG.Clear();
				c1FG.Rows.Count = 1;
				c1FG.Cols.Count = 2;
				c1FG.Cols.Fixed = 1;
				CellStyle csNorm = c1FG.Styles.Normal;
				csNorm.Border.Direction = BorderDirEnum.Both;
				csNorm.TextAlign = TextAlignEnum.LeftCenter;
				csNorm.WordWrap = false;
				CellStyle csData = c1FG.Styles.Add("Data");
				csData.BackColor = SystemColors.Window;
				csData.ForeColor = SystemColors.InfoText;
				c1FG.AllowResizing = AllowResizingEnum.Columns;
				c1FG.SelectionMode = SelectionModeEnum.Row;

				// Zu zeigende Daten holen
				AddToRow(res.GetString("LBL_PROJECTNAME"), "ProjectName", "", cnfData.szName, true);
				AddToRow(res.GetString("LBL_AUTHOR"), "Author", "", cnfData.szAuthor, true);
				AddToRow(res.GetString("LBL_BASEDIR"), "ProjectDir", "", cnfData.szBaseDir, true);
				AddToRow(res.GetString("LBL_DATADIR"), "DataDir", "", cnfData.szDataDir, true);
				AddToRow(res.GetString("LBL_HISDIR"), "HistoryDir", "", cnfData.szHisDir, true);
				AddToRow(res.GetString("LBL_ALRDIR"), "AlarmDir", "", cnfData.szAlrDir, true);
				AddToRow(res.GetString("LBL_BATCHDIR"), "BatchDir", "", cnfData.szBatchDir, true);
				AddToRow(res.GetString("LBL_REPDIR"), "ReportDir", "", cnfData.szRepDir, true);
				AddToRow(res.GetString("LBL_PICDIR"), "GraphicDir", "", cnfData.szPicDir, true);
				AddToRow(res.GetString(""), "LastUpdate", "", cnfData.dtUpdate, true);

				// alle Spalten eins optimal einstellen
				c1FG.AutoSizeCols();
				c1FG.ShowButtons = ShowButtonsEnum.Never;
			}
			catch(Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
			return null;
		}
	}

}
