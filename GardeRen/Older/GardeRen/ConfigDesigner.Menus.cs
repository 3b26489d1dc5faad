/*
 * Handles the ConfigDesigner menu items and grid events: switching and deleting projects,
 * exporting items, editing cells through pick dialogs, checking items for duplicates, writing
 * device edits back and building grid tooltips. Project changes go through a ProgramConfig opened
 * on the configuration file, then InitDesigner and ReadConfigDatabase reload the designer while
 * m_bInitDone is false. Cell buttons in c1FG1 and c1FG2 open dialogs, write the result into the
 * cell and then call that grid's AfterEdit handler, so the new value goes through the normal edit
 * path. CheckAllItemsAndPids and CheckItemAndPidOfDataRow check added and modified rows of
 * m_dtItem for a repeated Hierachie/Itemname pair or a repeated PID. c1FG4_AfterEdit copies an
 * edited device row into m_dtDev and marks the tables as changed.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Xml.Schema;

using TordeVel;
using PELRAVELOpcNetApi;

using C1.C1Excel;
using C1.Win.C1FlexGrid;
using C1.Win.C1Chart;

using System.Management;

namespace GardeRen
{
	public partial class ConfigDesigner : System.Windows.Forms.Form
	{
		private void openProjectMI_Click(object sender, System.EventArgs e)
		{
			// CheckForSavingChanges runs before the selection dialog, before the active project
			// can be replaced.
			CheckForSavingChanges();
			ProgramConfig pc;
			ProjectSelection ps = new ProjectSelection(m_CultureString);
			// The current project name is passed to the selection dialog; a null result means
			// nothing was chosen and nothing changes.
			string szProject = ps.GetProjectName(m_cnfData.szName);
			if (szProject != null)
			{
				pc = new ProgramConfig();
				// The configuration file path comes from the software type; if Open fails, the
				// switch is silently dropped.
				if (pc.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())))
				{
					// m_bInitDone stays false for the whole reload and is set back to true only
					// after the designer view is restored.
					m_bInitDone = false;
					pc.SetProjectAsActive(szProject);
					// Update is called before InitDesigner, so the new active project is written
					// to the configuration first.
					pc.Update();
					// A copied IfcControl held in m_ObjectToCopy is discarded when the project
					// changes; copied objects of any other type are kept.
					if (m_ObjectToCopy != null)
					{
						if (m_ObjectToCopy.GetType() == typeof(IfcControl))
						{
							m_ObjectToCopy = null;
						}
					}
					// ReadConfigDatabase runs only when InitDesigner succeeds, but the view is
					// reset and the controls are enabled either way.
					if (InitDesigner())
					{
						ReadConfigDatabase();
					}
					SetToDesignView();
					m_bInitDone = true;
					dk(szProject);
					ActivateConfigTLB.Enabled = true;
					ToolboxMI.Enabled = true;
				}
			}
		}

		private void SearchAndReplaceMI_Click(object sender, System.EventArgs e)
		{
			DoSearchAndReplace(false);
		}

		private void CSVExportMI_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			Export export = new Export(m_CultureString);
			export.WriteToCSV(m_dtItem.Rows);
			this.Cursor = Cursors.Default;
		}

		private void XMLExportMI_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			Export export = new Export(m_CultureString);
			export.WriteToXML(m_dtItem.Rows);
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// The branch is chosen by the UserData of column 1 in the clicked row, not by the clicked
		/// column, while the result goes into the clicked cell. Each branch calls c1FG1_AfterEdit
		/// directly after assigning, so a value set in code is handled like a typed edit.
		/// </summary>
		private void c1FG1_CellButtonClick(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			CellRange cr;
			string szUserData;

			cr = c1FG1.GetCellRange(e.Row, 1, e.Row, 1);
			szUserData = (string)cr.UserData;
			if (szUserData == "Directory")
			{
				try
				{
					// The folder dialog starts in the Programs folder under the base directory;
					// for example, base "D:\P" gives "D:\P\Programs".
					folderBrowserDialog1.SelectedPath = m_cnfData.szBaseDir + "\\Programs";
					if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
					{
						c1FG1[e.Row, e.Col] = folderBrowserDialog1.SelectedPath;
						c1FG1_AfterEdit(sender, e);
					}
				}
				catch (Exception ex)
				{
					MESSAGE.Exception(ex.Message);
				}
			}
			else if (szUserData == "Historiengruppe")
			{
				// Unlike HisGroupMI_Click, the form gets true as its third argument here.
				HisGroupForm frmHisGr = new HisGroupForm(m_CultureString, m_conn, true, m_dtItem, m_cnfData);
				// Only a non-empty group name is accepted; Cancel or an empty name leaves the cell
				// unchanged.
				if (frmHisGr.ShowDialog() == DialogResult.OK && frmHisGr.m_GroupName != null && frmHisGr.m_GroupName.Length > 0)
				{
					c1FG1[e.Row, e.Col] = frmHisGr.m_GroupName;
					c1FG1_AfterEdit(sender, e);
					return;
				}
			}
			else if (szUserData.IndexOf("AlrBit") != -1)
			{
				string szItem = null;
				int nPid = 0;
				SelectItemAndPid frmSelItemAndPid = new SelectItemAndPid(m_dtItem, 3/*only AlarmBits*/, m_CultureString);
				// Both an item and a PID greater than zero are needed; the PID is stored as a
				// plain number.
				if (frmSelItemAndPid.ShowDialog(ref szItem, ref nPid) == DialogResult.OK && szItem != null && nPid > 0)
				{
					c1FG1[e.Row, e.Col] = nPid;
					c1FG1_AfterEdit(sender, e);
					return;
				}
			}
			else if (szUserData.IndexOf("FreigabeKanal") != -1)
			{
				string szItem = null;
				int nPid = 0;
				SelectItemAndPid frmSelItemAndPid = new SelectItemAndPid(m_dtItem, 3/*only AlarmBits*/, m_CultureString);
				if (frmSelItemAndPid.ShowDialog(ref szItem, ref nPid) == DialogResult.OK && szItem != null && nPid > 0)
				{
					// Here the PID is stored as text with a prefix, e.g. PID 42 becomes "#PID42",
					// unlike the AlrBit branch, which stores 42.
					c1FG1[e.Row, e.Col] = "#PID" + nPid.ToString();
					c1FG1_AfterEdit(sender, e);
					return;
				}
			}
			else
			{
				// Every other UserData value, such as "Formel" or "PELRAVELFunktion", goes through
				// MakeFormelOrFunction.
				string szFormelOrFunction = Convert.ToString(c1FG1[e.Row, e.Col]);
				// The item's PID is read from row 4, column 1 of this grid.
				int nPid = Convert.ToInt32(c1FG1[4, 1]);
				string szNew = MakeFormelOrFunction(szUserData, szFormelOrFunction, nPid);
				// The cell is written, and AfterEdit called, only when the result differs from the
				// current text once leading and trailing spaces are trimmed; a cancelled editor
				// returns the old text, so nothing happens.
				if (szNew != null && szNew.Trim() != szFormelOrFunction.Trim())
				{
					c1FG1[e.Row, e.Col] = szNew;
					c1FG1_AfterEdit(sender, e);
				}
			}
		}

		/// <summary>
		/// Same dialogs as c1FG1_CellButtonClick, but chosen by the name of the clicked column,
		/// with the PID taken from the same row; there is no Directory branch.
		/// </summary>
		private void c1FG2_CellButtonClick(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			string szName;

			szName = c1FG2.Cols[e.Col].Name;

			if (szName == "Historiengruppe")
			{
				HisGroupForm frmHisGr = new HisGroupForm(m_CultureString, m_conn, true, m_dtItem, m_cnfData);
				if (frmHisGr.ShowDialog() == DialogResult.OK && frmHisGr.m_GroupName != null && frmHisGr.m_GroupName.Length > 0)
				{
					c1FG2[e.Row, e.Col] = frmHisGr.m_GroupName;
					c1FG2_AfterEdit(sender, e);
					return;
				}
			}
			else if (szName.IndexOf("AlrBit") != -1)
			{
				string szItem = null;
				int nPid = 0;
				SelectItemAndPid frmSelItemAndPid = new SelectItemAndPid(m_dtItem, 3/*only AlarmBits*/, m_CultureString);
				if (frmSelItemAndPid.ShowDialog(ref szItem, ref nPid) == DialogResult.OK && szItem != null && nPid > 0)
				{
					c1FG2[e.Row, e.Col] = nPid;
					c1FG2_AfterEdit(sender, e);
					return;
				}
			}
			else if (szName.IndexOf("FreigabeKanal") != -1)
			{
				string szItem = null;
				int nPid = 0;
				SelectItemAndPid frmSelItemAndPid = new SelectItemAndPid(m_dtItem, 3/*only AlarmBits*/, m_CultureString);
				if (frmSelItemAndPid.ShowDialog(ref szItem, ref nPid) == DialogResult.OK && szItem != null && nPid > 0)
				{
					c1FG2[e.Row, e.Col] = "#PID" + nPid.ToString();
					c1FG2_AfterEdit(sender, e);
					return;
				}
			}
			else
			{
				string szFormelOrFunction = Convert.ToString(c1FG2[e.Row, e.Col]);
				// The row's PID comes from its "PID" column.
				int nPid = Convert.ToInt32(c1FG2[e.Row, "PID"]);
				string szNew = MakeFormelOrFunction(szName, szFormelOrFunction, nPid);
				if (szNew != null && szNew.Trim() != szFormelOrFunction.Trim())
				{
					c1FG2[e.Row, e.Col] = szNew;
					c1FG2_AfterEdit(sender, e);
				}
			}
		}

		/// <summary>
		/// Chooses the editor by szName: "PELRAVELFunktion" opens FunctionEditor and "Formel" opens
		/// FormelEditor. On OK it returns the edited text trimmed, or the original if the editor
		/// left null; on Cancel it returns the original. Any other name returns an empty string and
		/// shows no dialog.
		/// </summary>
		private string MakeFormelOrFunction(string szName, string szFormelOrFunction, int nPid)
		{
			if (szName == "PELRAVELFunktion")
			{
				FunctionEditor funcEd = new FunctionEditor(m_dtItem, m_CultureString, m_cnfData);
				// A copy is passed by ref, so the original text is still there for the Cancel and
				// null cases.
				string szFormel = szFormelOrFunction;
                if (funcEd.ShowDialog(ref szFormel) == DialogResult.OK)
                {
                    string szNew;
                    if (szFormel != null)
                    {
                        szNew = szFormel.Trim();
                    }
                    else
                    {
                        szNew = szFormelOrFunction;
                    }
					return (szNew);
				}
				else
				{
					return (szFormelOrFunction);
				}
			}
			else if (szName == "Formel")
			{
				FormelEditor frmFormel = new FormelEditor(m_dtItem, m_CultureString, m_cnfData);
				string szFormel = szFormelOrFunction;
                if (frmFormel.ShowDialog(ref szFormel) == DialogResult.OK)
                {
                    string szNew;
                    if (szFormel != null)
                    {
                        szNew = szFormel.Trim();
                    }
                    else
                    {
                        szNew = szFormelOrFunction;
                    }
					return (szNew);
				}
				else
				{
					return (szFormelOrFunction);
				}
			}
			return ("");
		}

		/// <summary>
		/// Asks for confirmation, deletes the chosen project's .cdb files and its configuration
		/// entry, and then sets an active project again. Any exception is shown as a message and
		/// stops the rest of the steps.
		/// </summary>
		private void delProjectMI_Click(object sender, System.EventArgs e)
		{
			CheckForSavingChanges();
			ProjectSelection ps = new ProjectSelection(m_CultureString);
			// Unlike openProjectMI_Click, null is passed instead of the current project name.
			string szProject = ps.GetProjectName(null);
			string szMsg;
			string szTitle;

			try
			{
				if (szProject != null)
				{
					szMsg = res.GetString("MSG_DELPROJECT");
					szTitle = res.GetString("MSG_DELETE") + " " + szProject;
					if (System.Windows.Forms.MessageBox.Show(szMsg, szTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
					{
						return;
					}

					ProgramConfig pc = new ProgramConfig();
					if (pc.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())))
					{
						// The active project's name is stored first, because the project to delete
						// is made active for a moment just below.
						string szName = null;
						CONFIG cnf = default(CONFIG);
						if (pc.GetActiveProject(ref cnf))
						{
							szName = cnf.szName;
						}

						// Making the project to delete active is the only way shown here to read
						// its own base and data directories through GetActiveProject.
						if (pc.SetProjectAsActive(szProject))
						{
							if (pc.GetActiveProject(ref cnf))
							{
								// Example: base "D:\P", data directory "Data", project "A" gives
								// "D:\P\Data\A.cdb", then A_progr.cdb and A_ProgrEuroTh.cdb; a
								// file that does not exist is skipped.
								string szFile = cnf.szBaseDir + "\\" + cnf.szDataDir + "\\" + szProject + ".cdb";
								if (File.Exists(szFile))
								{
									File.Delete(szFile);
								}

								szFile = cnf.szBaseDir + "\\" + cnf.szDataDir + "\\" + szProject + "_progr.cdb";
								if (File.Exists(szFile))
								{
									File.Delete(szFile);
								}

								szFile = cnf.szBaseDir + "\\" + cnf.szDataDir + "\\" + szProject + "_ProgrEuroTh.cdb";
								if (File.Exists(szFile))
								{
									File.Delete(szFile);
								}

							}
						}

						// After a successful delete the configuration is saved, closed and opened
						// again, so the steps below work on the saved state.
						if (pc.DeleteProject(szProject))
						{
							pc.Update();
							pc.Close();
							pc.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType()));
						}

						// szName is null when no active project could be read at the start; then
						// the configuration is only updated.
						if (szName != null)
						{
							// If another project was active before, it is made active again.
							if (szName != szProject)
							{
								pc.SetProjectAsActive(szName);
								pc.Update();
							}
                            else
                            {
                                // If the deleted project was the active one, the first project in
                                // GetProjects becomes active and the designer reloads as in
                                // openProjectMI_Click; if no project remains, only Update is
                                // called.
                                DataTable Table = pc.GetProjects();
                                string szNewProject = null;
                                if (Table != null && Table.Rows.Count > 0)
                                {
                                    DataRow dr = Table.Rows[0];
                                    szNewProject = (string)dr["ProjectName"];
                                }
                                if (szNewProject != null)
                                {
                                    if (pc.SetProjectAsActive(szNewProject))
                                    {
                                        m_bInitDone = false;
                                        pc.Update();
                                        if (InitDesigner())
                                        {
                                            ReadConfigDatabase();
                                        }
                                        m_bInitDone = true;
                                        dk(szNewProject);
                                    }
                                    else
                                    {
                                        pc.Update();
                                    }
                                }
                                else
                                {
                                    pc.Update();
                                }
                            }
						}
						else
						{
							pc.Update();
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
		/// Returns true as soon as one modified or added row of m_dtItem fails
		/// CheckItemAndPidOfDataRow, so only the first conflict is shown. Unchanged rows are not
		/// checked on their own but still count as duplicates in the row check. An exception is
		/// shown and gives false.
		/// </summary>
		private bool CheckAllItemsAndPids()
		{
			DataTable tblChanges = null;
			int i;

			try
			{
				// GetChanges returns null when no row has that state, hence the null checks.
				tblChanges = m_dtItem.GetChanges(DataRowState.Modified);

				if (tblChanges != null)
				{
					for (i = 0; i < tblChanges.Rows.Count; i++)
					{
						if (CheckItemAndPidOfDataRow(tblChanges.Rows[i]))
						{
							return (true);
						}
					}
				}

				tblChanges = m_dtItem.GetChanges(DataRowState.Added);

				if (tblChanges != null)
				{
					for (i = 0; i < tblChanges.Rows.Count; i++)
					{
						if (CheckItemAndPidOfDataRow(tblChanges.Rows[i]))
						{
							return (true);
						}
					}
				}
			}
			catch (Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}

			return (false);
		}

		/// <summary>
		/// Returns true, after showing an error box, when the row's Hierachie/Itemname pair or its
		/// PID occurs in more than one row of m_dtItem. An exception, such as a PID that can't be
		/// converted, is shown and counts as no conflict.
		/// </summary>
		private bool CheckItemAndPidOfDataRow(DataRow dr)
		{
			String szItem;
			String szHiera;
			int nPid;
			string szFilter, szFilter2;
			DataRow[] drs;
			string szError;
			string szErrorItems;
			int i;
			DataRow drP;

			try
			{
				szItem = Convert.ToString(dr["Itemname"]);
				szHiera = Convert.ToString(dr["Hierachie"]);
				nPid = Convert.ToInt32(dr["PID"]);

				// Single quotes are doubled for the DataTable filter syntax; for example, item
				// Val'1 becomes 'Val''1' inside the expression.
				szFilter = "Hierachie = '" + szHiera.Replace("'", "''") + "' AND Itemname = '" + szItem.Replace("'", "''") + "'";
				szFilter2 = "PID = " + nPid.ToString();

				drs = m_dtItem.Select(szFilter);
				// Select also finds the row itself, so more than one match means a duplicate; two
				// matching rows put "2" into %n%.
				if (drs.Length > 1)
				{
					szError = res.GetString("ITEM_CHECKERROR");
					szError = szError.Replace("%ITEM%", szItem);
					szError = szError.Replace("%HIERARCHIE%", szHiera);
					szError = szError.Replace("%n%", drs.Length.ToString());
					MessageBox.Show(szError, res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return (true);
				}

				drs = m_dtItem.Select(szFilter2);
				if (drs.Length > 1)
				{
					szError = res.GetString("PID_CHECKERROR");
					szErrorItems = null;
					for (i = 0; i < drs.Length; i++)
					{
						drP = drs[i];
						// Each conflicting row adds a line "Itemname ( Hierachie )" to the list
						// that replaces %ITEMLIST%.
						szErrorItems = szErrorItems + Convert.ToString(drP["Itemname"]) + " ( " + Convert.ToString(drP["Hierachie"]) + " )\n";
					}
					szError = szError.Replace("%PID%", nPid.ToString());
					szError = szError.Replace("%ITEMLIST%", szErrorItems);
					MessageBox.Show(szError, res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
					return (true);
				}
			}
			catch (Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}

			return (false);
		}

		private void AlarmZoneMI_Click(object sender, System.EventArgs e)
		{
			Polygon frmPolygon = new Polygon(m_CultureString, m_cnfData);
			frmPolygon.ShowDialog();
		}

		private void GeneralConfigMI_Click(object sender, System.EventArgs e)
		{
			try
			{
				// The configuration is read again with Init, and m_cnfData refreshed from it, only
				// when the dialog reports ConfigChanged.
				GeneralConfiguration genCfg = new GeneralConfiguration(m_CultureString, m_cnfData, m_ConfigData);
				genCfg.ShowDialog();
				if (genCfg.ConfigChanged == true)
				{
					ProgramConfig pc = new ProgramConfig();
					if (pc.Init(ref m_ConfigData, Application.StartupPath, CONSTANTS.GetSwType(), m_CultureString))
					{
						m_cnfData = m_ConfigData.CnfData;
						// On a language change the resources are built for the new default locale,
						// and the form, its context menus and each DeviceControl or IfcControl in
						// MiddlePN are given new texts; the type test needs an exact match.
						if (genCfg.LanguageChanged == true)
						{
							m_CultureString = m_ConfigData.CnfConfig.DefaultLocale;
							res = new PELRAVELResources(m_CultureString);
							res.ChangeTextInForm(this);
							ChangeTextInContextMenus(res);
							foreach (Control c in MiddlePN.Controls)
							{
								if (c.GetType() == typeof(DeviceControl))
								{
									((DeviceControl)c).ChangeTextInContextMenus(res);
								}
								else if (c.GetType() == typeof(IfcControl))
								{
									((IfcControl)c).ChangeTextInContextMenus(res);
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
		}

		private void HisGroupMI_Click(object sender, System.EventArgs e)
		{
			HisGroupForm frmHisGr = new HisGroupForm(m_CultureString, m_conn, false, m_dtItem, m_cnfData);
			frmHisGr.ShowDialog();
		}

		private void LinediaConfMI_Click(object sender, System.EventArgs e)
		{
		}

		private void LineATracksMI_Click(object sender, System.EventArgs e)
		{
		}

		private void LineDTracksMI_Click(object sender, System.EventArgs e)
		{
		}

		private void BardiaConfMI_Click(object sender, System.EventArgs e)
		{
		}

		private void SelectServerMI_Click(object sender, System.EventArgs e)
		{
		}

		private void addProgrammerMI_Click(object sender, System.EventArgs e)
		{
		}

		private void CopyProgrammerMI_Click(object sender, System.EventArgs e)
		{
		}

		private void DelProgrammerMI_Click(object sender, System.EventArgs e)
		{
		}

		private void EmailMI_Click(object sender, System.EventArgs e)
		{
		}

		private void ToolboxMI_Click(object sender, System.EventArgs e)
		{
			// The menu check mark and the visibility of LeftPN are switched together, so they
			// always agree.
			if (ToolboxMI.Checked == false)
			{
				ToolboxMI.Checked = true;
				LeftPN.Visible = true;
			}
			else
			{
				ToolboxMI.Checked = false;
				LeftPN.Visible = false;
			}
		}

		/// <summary>
		/// Writes an edited c1FG4 row into every non-deleted m_dtDev row with the same
		/// Interfacenummer and Adresse, which together act as the key. Every named grid column is
		/// copied into the column of the same name. The changed flag and the save controls are set
		/// even after an exception.
		/// </summary>
		private void c1FG4_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			int nRow;
			string szCol;
			DataRow dr;
			object ob;
			short sInterface;
			short sAddr;
			short sTmpInterface;
			short sTmpAddr;
			CellRange cr;
			CheckEnum ce;

			try
			{
				nRow = e.Row;
				szCol = null;
				dr = null;
				// Both key values are converted to short, so a value outside -32768 to 32767
				// throws and ends in the catch block.
				ob = c1FG4[nRow, "Interfacenummer"];
				sInterface = Convert.ToInt16(ob);
				ob = c1FG4[nRow, "Adresse"];
				sAddr = Convert.ToInt16(ob);
				sTmpInterface = 0;
				sTmpAddr = 0;
				for (int nMemDR = 0; nMemDR < m_dtDev.Rows.Count; nMemDR++)
				{
					dr = m_dtDev.Rows[nMemDR];
					if (dr.RowState != DataRowState.Deleted)
					{
						ob = dr["Interfacenummer"];
						sTmpInterface = Convert.ToInt16(ob);
						ob = dr["Adresse"];
						sTmpAddr = Convert.ToInt16(ob);

						if (sInterface == sTmpInterface && sAddr == sTmpAddr)
						{
							for (int nCol = 0; nCol < c1FG4.Cols.Count; nCol++)
							{
								szCol = c1FG4.Cols[nCol].Name;
								if (szCol != null && szCol.Trim().Length > 0)
								{
									// Null cells are skipped, so the stored value stays as it is.
									if (c1FG4[nRow, nCol] != null)
									{
										cr = c1FG4.GetCellRange(nRow, nCol, nRow, nCol);
										ce = c1FG4.GetCellCheck(nRow, nCol);
										// A checkbox state comes first: Checked stores true and
										// Unchecked stores false; cells without a checkbox go on
										// to the tests below.
										if (ce == CheckEnum.Checked)
										{
											dr[szCol] = true;
										}
										else if (ce == CheckEnum.Unchecked)
										{
											dr[szCol] = false;
										}
										else if (cr.Style != null && cr.Style.ComboList.Trim().Length > 0 && cr.Style.ComboList.Trim() != "|...")
										{
											// A cell with a drop-down list other than "|..." is
											// mapped back through GetValueFromComboList, using the
											// style's UserData, before it is stored.
											dr[szCol] = GetValueFromComboList(szCol, cr.Style.ComboList.Trim(), cr.Style.UserData, c1FG4[nRow, nCol]);
										}
										else if (szCol == "GeraeteCodierung")
										{
											// The device code text shown in the grid is stored as
											// the result of DEVICETYPE.GetCode.
											dr[szCol] = DEVICETYPE.GetCode(Convert.ToString(c1FG4[nRow, nCol]));
										}
										else if (szCol == "GeraeteFamilie")
										{
											//nothing to do
										}
										else
										{
											// A new description also goes to m_dev, when it is
											// set, before being stored in the row.
											if (m_dev != null && szCol == "GeraeteBeschreibung")
											{
												m_dev.ChangeDescription(c1FG4[nRow, nCol].ToString());
											}

											dr[szCol] = c1FG4[nRow, nCol];
										}
									}
								}
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}

			m_bDevTableChanged = true;
			SaveTLB.Enabled = true;
			saveProjectMI.Enabled = true;
		}

		private void ViewerMI_Click(object sender, System.EventArgs e)
		{
			Viewer frmViewer = new Viewer(m_ConfigData, this.res, m_CultureString);
			// The viewer opens without blocking, through its own Show overload that takes the
			// culture string.
			frmViewer.Show(m_CultureString);
		}

		private void explorerMI_Click(object sender, System.EventArgs e)
		{
			// m_bCallExplorer is set before Close, so it already holds true while the form closes.
			m_bCallExplorer = true;
			Close();
		}

		private void c1FG2_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
		}

		private void c1FG2_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
		}

		private void c1FG2_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// On key up, Ctrl+H opens search and replace and Ctrl+F opens search only.
			if (e.Control == true)
			{
				if (e.KeyCode == Keys.H)
				{
					DoSearchAndReplace(false);
				}
				else if (e.KeyCode == Keys.F)
				{
					DoSearchAndReplace(true);
				}
			}
		}

		private void DoSearchAndReplace(bool bSearchOnly)
		{
			int nR1;
			int nC1;
			int nR2;
			int nC2;
			SearchAndChange frmSAC;

			try
			{
				nR1 = c1FG2.Selection.r1;
				nC1 = c1FG2.Selection.c1;
				nR2 = c1FG2.Selection.r2;
				nC2 = c1FG2.Selection.c2;
				// m_bDontDoCellBeforeEdit is reset after the try/catch, so it is cleared even when
				// the dialog throws.
				m_bDontDoCellBeforeEdit = true;

				// The dialog opens only when the selection starts below row 1 and right of column
				// 0 and spans one row; selecting rows 3 to 5 does nothing.
				if (nR1 > 1 && nC1 > 0 && nR1 == nR2)
				{
					frmSAC = new SearchAndChange(c1FG2, nR1, nC1, m_dtItem, m_CultureString, bSearchOnly, m_bOldModbusFormat);
					frmSAC.replaceText.Text = m_ReplaceText.Trim();
					frmSAC.searchText.Text = m_SearchText.Trim();
					// The change flags are set only on OK, but the search and replace texts are
					// kept either way, so the next dialog starts with them.
					if (frmSAC.ShowDialog() == DialogResult.OK)
					{
						SaveTLB.Enabled = true;
						saveProjectMI.Enabled = true;
						m_bItemTableChanged = true;
					}
					m_SearchText = frmSAC.searchText.Text;
					m_ReplaceText = frmSAC.replaceText.Text;
				}
			}
			catch (Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}

			m_bDontDoCellBeforeEdit = false;

		}

		/// <summary>
		/// Builds the c1FG2 tooltip: for Formel and PELRAVELFunktion cells, PIDs are shown as item
		/// IDs; AlrBit cells show the linked item or the ALARMBIT_OFF text; other columns show the
		/// column caption. Outside the grid cells the tooltip is empty, and any exception is
		/// ignored.
		/// </summary>
		private void c1FG2_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				string szNew = "";
				if (c1FG2.MouseCol >= 0 &&
					c1FG2.MouseCol < c1FG2.Cols.Count &&
					c1FG2.MouseRow > 0 &&
					c1FG2.MouseRow < c1FG2.Rows.Count)
				{
					if (c1FG2.Cols[c1FG2.MouseCol].Name == "Formel" || c1FG2.Cols[c1FG2.MouseCol].Name == "PELRAVELFunktion")
					{
						if (c1FG2[c1FG2.MouseRow, c1FG2.MouseCol] != null && c1FG2[c1FG2.MouseRow, c1FG2.MouseCol].GetType() == typeof(string))
						{
							szNew = CHECKUTIL.ReplacePIDsByItemID(c1FG2[c1FG2.MouseRow, c1FG2.MouseCol].ToString(), m_dtItem, res, m_cnfData, m_CultureString);
						}
					}
					else if (c1FG2.Cols[c1FG2.MouseCol].Name.IndexOf("AlrBit") != -1)
					{
						// For example, a cell value of 17 is looked up as "#PID17"; zero or less
						// shows the ALARMBIT_OFF text.
						int nPid = Convert.ToInt32(c1FG2[c1FG2.MouseRow, c1FG2.MouseCol]);
						if (nPid > 0)
						{
							string szItem = "#PID" + c1FG2[c1FG2.MouseRow, c1FG2.MouseCol].ToString();
							szNew = CHECKUTIL.ReplacePIDsByItemID(szItem, m_dtItem, res, m_cnfData, m_CultureString);
						}
						else
						{
							szNew = res.GetString("ALARMBIT_OFF");
						}
					}
					else
					{
						szNew = c1FG2.Cols[c1FG2.MouseCol].Caption;
					}
				}
				// The tooltip is set only when its text changes, not on every mouse move.
				if (szNew != toolTip1.GetToolTip(c1FG2))
				{
					toolTip1.SetToolTip(c1FG2, szNew);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Only column 1 of c1FG1 gets a tooltip, chosen by that cell's UserData; there is no
		/// caption fallback, so other cells clear the tooltip.
		/// </summary>
		private void c1FG1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				string szNew = "";
				CellRange cr;
				object ob;
				int nPid;
				string szItem;
				int nRow = c1FG1.MouseRow;
				int nCol = c1FG1.MouseCol;

				if (nCol == 1 && nRow > 0 && nRow < c1FG1.Rows.Count)
				{
					cr = c1FG1.GetCellRange(nRow, nCol, nRow, nCol);
					ob = cr.UserData;
					if (ob != null && ob.GetType() == typeof(string))
					{
						if (ob.ToString() == "Formel" || ob.ToString() == "PELRAVELFunktion")
						{
							if (c1FG1[nRow, nCol] != null && c1FG1[nRow, nCol].GetType() == typeof(string))
							{
								szNew = CHECKUTIL.ReplacePIDsByItemID(c1FG1[nRow, nCol].ToString(), m_dtItem, res, m_cnfData, m_CultureString);
							}
						}
						else if (ob.ToString().IndexOf("AlrBit") != -1)
						{
							nPid = Convert.ToInt32(c1FG1[nRow, nCol]);
							if (nPid > 0)
							{
								szItem = "#PID" + c1FG1[nRow, nCol].ToString();
								szNew = CHECKUTIL.ReplacePIDsByItemID(szItem, m_dtItem, res, m_cnfData, m_CultureString);
							}
							else
							{
								szNew = res.GetString("ALARMBIT_OFF");
							}
						}
					}
				}
				if (szNew != toolTip1.GetToolTip(c1FG1))
				{
					toolTip1.SetToolTip(c1FG1, szNew);
				}
			}
			catch
			{
			}
		}

		private void ImportProgEdMI_Click(object sender, System.EventArgs e)
		{
		}
	}
}
