/*
 * Event handlers of the ConfigDesigner form, most of them tied to its menus, toolbar and grids,
 * that drive project and interface changes and keep the item and device tables in step with what
 * the user edits. Project creation, opening and deletion go through ProgramConfig: the chosen
 * project is marked active and written with Update, then the designer is rebuilt through
 * InitDesigner and ReadConfigDatabase. m_bInitDone is cleared while that rebuild runs and set
 * again afterwards. Edits that reach m_dtDev or m_dtItem set m_bDevTableChanged or
 * m_bItemTableChanged and enable SaveTLB and saveProjectMI. Cell-button editors write their result
 * into the grid and then call the grid's AfterEdit handler, so a value picked in a dialog is
 * carried on like a typed one.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data;
using TordeVel;
using C1.Win.C1FlexGrid;



namespace GardeRen
{
	public partial class ConfigDesigner : System.Windows.Forms.Form
	{
		private void ifc_DeleteIfcControl(object sender, EventArgs e)
		{
			try
			{
				// The sender is cast to IfcControl, so this handler may only be wired to
				// IfcControl events; any other sender throws and ends up in the catch below.
				IfcControl ifc = (IfcControl)sender;
				// DeleteIfc already rebuilds the panel when devices are removed, and the steps
				// below rebuild it again. They also mark both tables as changed even when the user
				// answered No in DeleteIfc.
				DeleteIfc(ifc);

				MiddlePN.Controls.Remove(ifc);
				MiddlePN.Controls.Clear();
				// m_bInitDone stays false for the whole of ReadConfigDatabase and becomes true
				// only once the panel has been rebuilt.
				m_bInitDone = false;
				ReadConfigDatabase();
			
				m_bInitDone = true;
				
				SaveTLB.Enabled=true;
				saveProjectMI.Enabled=true;
				m_bDevTableChanged = true;
				m_bItemTableChanged = true;
				SetToDesignView();
			}
			catch(Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
		}
		//####################################################################
		private void DeleteIfc(IfcControl ifc)
		{
			try
			{
				// ifcNr starts as the interface's own number. For the family-15 case it is
				// overwritten per row inside the loop.
				short ifcNr = ifc.m_IfcNr;
				short adr = 0;
				string filterString;

				// An interface of type 15 with number 0 selects by device family instead of
				// interface number. All family-15 devices are caught, whatever interface they sit
				// on; for example, family-15 devices on interfaces 3 and 4 both match.
				if(ifc.m_ifcType==15 && ifcNr==0)
				{
					filterString = "GeraeteFamilie = "+((byte)15).ToString();
				}
				else
				{
					filterString = "Interfacenummer = "+ifcNr.ToString();
				}
				// DataTable.Select returns only current rows, so devices already marked deleted in
				// m_dtDev are not found again.
				DataRow[] rowsFound = m_dtDev.Select(filterString);
				if(rowsFound.Length>0)
				{
					// The question is asked only when at least one device would be removed. On No
					// nothing is deleted, and the method goes straight on to SetToDesignView.
					DialogResult dr = MessageBox.Show(res.GetString("MSG_DELIFC"),res.GetString("MSG_DEL"), 
						MessageBoxButtons.YesNo ,MessageBoxIcon.Question );
                    if (dr == System.Windows.Forms.DialogResult.Yes)
                    {
                        for (int i = 0; i < rowsFound.Length; i++)
                        {
                            DataRow row = rowsFound[i];
                            adr = System.Convert.ToInt16(row["Adresse"]);
                            if (ifc.m_ifcType == 15 && ifc.m_IfcNr == 0)
                            {
                                // In the family-15 case each row carries its own interface number.
                                // DeleteDevice is called with that number rather than 0; a device
                                // on interface 4 is deleted as (4, address).
                                ifcNr = System.Convert.ToInt16(row["Interfacenummer"]);
                            }

                            DeleteDevice(ifcNr, adr, false);
                        }
                        // Runs once after all devices are gone, not once per device.
                        CheckForDeletingHisGroups();
                        MiddlePN.Controls.Clear();
                        m_bInitDone = false;
                        ReadConfigDatabase();
                        SaveTLB.Enabled = true;
                        saveProjectMI.Enabled = true;
                        m_bDevTableChanged = true;
                        m_bItemTableChanged = true;
                        m_bInitDone = true;
                    }
				}
				else
				{
					// With no devices on the interface, only the panel is rebuilt. The change
					// flags and save buttons are left as they were.
					MiddlePN.Controls.Clear();
					m_bInitDone = false;
					ReadConfigDatabase();
					m_bInitDone = true;
				}
				SetToDesignView();
			}
			catch(Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
		}
		//####################################################################
		private void HlpContentMI_Click(object sender, EventArgs e)
		{
			// All three help handlers open the same help file from helpProvider1.HelpNamespace and
			// differ only in the navigator tab: contents, index or search.
			Help.ShowHelp(this, helpProvider1.HelpNamespace, HelpNavigator.TableOfContents);
		}

		//####################################################################
		private void HlpIndexMI_Click(object sender, EventArgs e)
		{
			Help.ShowHelp(this, helpProvider1.HelpNamespace, HelpNavigator.Index);
		}

		//####################################################################
		private void HlpSearchMI_Click(object sender, EventArgs e)
		{
			Help.ShowHelp(this, helpProvider1.HelpNamespace, HelpNavigator.Find);
		}
		//####################################################################
		private void saveProjectMI_Click(object sender, EventArgs e)
		{
			SaveDatabaseChanges();
		}

		//####################################################################
		private void newProjectMI_Click(object sender, EventArgs e)
		{
			NewProjectDlg dlg = new NewProjectDlg(m_CultureString,CONSTANTS.GetSwType());
			// A null name is taken as cancel, and the handler then returns without touching the
			// configuration.
			string projectName = dlg.GetProjectName();
			if(projectName!=null)
			{
				PELRAVELConfDB db = new PELRAVELConfDB();
				// Project templates are looked up in a Templates folder beside the executable.
				string templateDir =System.Windows.Forms.Application.StartupPath+"\\Templates";
				if(db.CreateNewProjectDatabase(templateDir,projectName))
				{
					//activate new project
					ProgramConfig prgCfg = new ProgramConfig();
					if(prgCfg.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())))
					{
						m_bInitDone = false;
						// The new project is set active and written with Update before
						// InitDesigner runs. A failed Open of the program configuration leaves the
						// new database created but not activated.
						prgCfg.SetProjectAsActive(projectName);
						prgCfg.Update();
						// A copied IfcControl is dropped when the project changes, so it cannot be
						// pasted into the new project. Copied objects of other types are kept.
						if(m_ObjectToCopy!=null && m_ObjectToCopy.GetType() == typeof(IfcControl))
						{
							m_ObjectToCopy = null;
						}
						// ReadConfigDatabase runs only if InitDesigner succeeds. SetToDesignView
						// and the enabling of the toolbar runs in either case.
						if(InitDesigner())
							ReadConfigDatabase();
						SetToDesignView();
						m_bInitDone = true;
						// Listeners get the new project name only after the designer has been
						// rebuilt and m_bInitDone is true again.
						ProjectNameEvent?.Invoke(projectName);	//invoke delegate
						ActivateConfigTLB.Enabled = true;
						ToolboxMI.Enabled = true;
					}
				}
			}
		}
		//####################################################################
		private void openProjectMI_Click(object sender, EventArgs e)
		{
			// Pending edits are offered for saving first; the toolbar (sender toolBar1) offered them already.
			if(sender == openProjectMI)
				CheckForSavingChanges();
			ProjectSelection dlg = new ProjectSelection(m_CultureString);
			// The current project name is passed to the selection dialog. A null result means no
			// project was picked.
			string projectName = dlg.GetProjectName(m_cnfData.szName);
			
			if(projectName!=null)
			{
				ProgramConfig progConfig = new ProgramConfig();
				if(progConfig.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())))
				{
					m_bInitDone = false;
					progConfig.SetProjectAsActive(projectName);
					progConfig.Update();
					// As with a new project, a copied interface control is dropped before
					// switching projects.
					if(m_ObjectToCopy!=null && m_ObjectToCopy.GetType() == typeof(IfcControl))
					{
						m_ObjectToCopy = null;
					}
					if(InitDesigner())
						ReadConfigDatabase();
					SetToDesignView();
					m_bInitDone = true;
					ProjectNameEvent?.Invoke(projectName);	//invoke delegate
					ActivateConfigTLB.Enabled = true;
					ToolboxMI.Enabled = true;
				}
			}
		}
		//#######################################################################################
		private void SearchAndReplaceMI_Click(object sender, System.EventArgs e)
		{
			DoSearchAndReplace(false);
		}
		//#######################################################################################
		private void CSVExportMI_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			// Exports every row of m_dtItem, not only the rows shown or selected in the grid.
			Export exp = new Export(m_CultureString);
			exp.WriteToCSV(m_dtItem.Rows);
			this.Cursor = Cursors.Default;
		}
		//#######################################################################################
		private void XMLExportMI_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			Export exp = new Export(m_CultureString);
			exp.WriteToXML(m_dtItem.Rows);
			this.Cursor = Cursors.Default;
		}
		//#######################################################################################
		/// <summary>
		/// Handles the button in the single-record grid. Column 1 of the clicked row carries a
		/// UserData tag that selects the editor: directory, history group, alarm bit, release
		/// channel, or else formula or function.
		/// </summary>
		private void c1FG1_CellButtonClick(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			CellRange cr;
			string szUserData;

			// The editor is picked from the UserData of column 1 of the clicked row, not from the
			// clicked column.
			cr = c1FG1.GetCellRange(e.Row, 1, e.Row, 1);
			szUserData = (string)cr.UserData;
			if (szUserData == "Directory")
			{
				try
				{
					// The folder browser opens at the project's base directory plus \Programs.
					folderBrowserDialog1.SelectedPath = m_cnfData.szBaseDir + "\\Programs";
					if (folderBrowserDialog1.ShowDialog() == DialogResult.OK)
					{
						c1FG1[e.Row, e.Col] = folderBrowserDialog1.SelectedPath;
						// Writing through the grid indexer is not a user edit, so c1FG1_AfterEdit
						// is called directly to carry the chosen value on.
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
				HisGroupForm frmHisGr = new HisGroupForm(m_CultureString, m_conn, true, m_dtItem, m_cnfData);
				// The group is written only on OK with a non-empty name. Cancel or an empty name
				// leaves the cell unchanged.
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
				// Only a selection with an item and a PID above 0 is taken. An alarm-bit cell then
				// stores the bare PID number, for example 42.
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
					// A release-channel cell stores the PID as text with a #PID prefix, so PID 42
					// becomes "#PID42".
					c1FG1[e.Row, e.Col] = "#PID" + nPid.ToString();
					c1FG1_AfterEdit(sender, e);
					return;
				}
			}
			else
			{
				string szFormelOrFunction = Convert.ToString(c1FG1[e.Row, e.Col]);
				// In the single-record grid the PID is read from the fixed cell at row 4, column
				// 1, not from the clicked row.
				int nPid = Convert.ToInt32(c1FG1[4, 1]);
				string szNew = MakeFormelOrFunction(szUserData, szFormelOrFunction, nPid);
				// The cell is rewritten only when the result differs once leading and trailing
				// blanks are ignored. "a+b " against "a+b" counts as unchanged, and AfterEdit is
				// not called.
				if (szNew != null && szNew.Trim() != szFormelOrFunction.Trim())
				{
					c1FG1[e.Row, e.Col] = szNew;
					c1FG1_AfterEdit(sender, e);
				}
			}
		}

		private void c1FG2_CellButtonClick(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			string szName;

			// Unlike c1FG1, the editor here is picked from the name of the clicked column, and the
			// grid has no Directory case.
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
					// As in c1FG1, an alarm-bit column stores the bare PID, while the
					// release-channel branch below stores "#PID" plus the number.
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
				// The PID comes from the PID column of the clicked row, so each list row opens the
				// editor with its own item's PID.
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
		/// Opens the function editor for the name "PELRAVELFunktion" or the formula editor for
		/// "Formel" and returns the edited text. For any other name it returns an empty string
		/// without showing a dialog.
		/// </summary>
		private string MakeFormelOrFunction(string szName, string szFormelOrFunction, int nPid)
		{
			if (szName == "PELRAVELFunktion")
			{
				FunctionEditor funcEd = new FunctionEditor(m_dtItem, m_CultureString, m_cnfData);
				string szFormel = szFormelOrFunction;
                if (funcEd.ShowDialog(ref szFormel) == DialogResult.OK)
                {
                    string szNew;
                    // On OK a null result from the editor falls back to the original text;
                    // otherwise the edited text is returned trimmed.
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
					// On cancel the original text is returned unchanged, so the caller sees no
					// difference and writes nothing.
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
		//#######################################################################################
		private void delProjectMI_Click(object sender, System.EventArgs e)
		{
			// Pending edits are offered for saving before the project list is shown. The null
			// argument passes no current project to the dialog.
			CheckForSavingChanges();
			ProjectSelection dlg = new ProjectSelection(m_CultureString);
			string projectName = dlg.GetProjectName(null);
			try
			{
				if(projectName!=null)
				{
					DialogResult dr = MessageBox.Show(res.GetString("MSG_DELPROJECT"),res.GetString("MSG_DELETE")+" "+projectName,
						MessageBoxButtons.YesNo ,MessageBoxIcon.Question );
					if(dr == DialogResult.No)
					{
						return;
					}

					ProgramConfig progConfig = new ProgramConfig();
					if(progConfig.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())))
					{
						// The active project is remembered first, so it can be restored after the
						// chosen project was made active for the deletion.
						string aktProject = null;
						CONFIG cnfData = new CONFIG();
						if(progConfig.GetActiveProject(ref cnfData))
						{
							aktProject = cnfData.szName;
						}
						// The project to delete is made active only to read its base and data
						// directories, which locate its database files.
						if(progConfig.SetProjectAsActive(projectName))
						{
							if(progConfig.GetActiveProject(ref cnfData))
							{
								//remove data and programm files in link 
								string file = cnfData.szBaseDir+"\\"+cnfData.szDataDir+"\\"+projectName+".cdb";
								if(File.Exists(file))
									File.Delete(file);
								file = cnfData.szBaseDir+"\\"+cnfData.szDataDir+"\\"+projectName+"_Progr.cdb";
								if(File.Exists(file))
									File.Delete(file);
								file = cnfData.szBaseDir+"\\"+cnfData.szDataDir+"\\"+projectName+"_ProgrEuroTh.cdb";
								if(File.Exists(file))
									File.Delete(file);
							}
						}
						//remove project from project list
						if(progConfig.DeleteProject(projectName))
						{
							// After removing the project from the list, the configuration is
							// written, closed and opened again before the active project is set
							// anew.
							progConfig.Update();
							progConfig.Close();
							progConfig.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType()));
						}
						if(aktProject!=null)
						{
							// If a different project was active, it is simply made active again.
							// The designer is not rebuilt, because the open project did not
							// change.
							if(aktProject!=projectName)
							{
								progConfig.SetProjectAsActive(aktProject);
								progConfig.Update();
							}
							else
							{
								//take a different project as new aktive project
								DataTable dt = progConfig.GetProjects();
								string firstProject = null;
								if(dt!=null && dt.Rows.Count>0)
								{
									DataRow row = dt.Rows[0];
									firstProject = (string)row["ProjectName"];
								}
								if(firstProject!=null)
								{
									if(progConfig.SetProjectAsActive(firstProject))
									{
										m_bInitDone = false;
										progConfig.Update();
										if(InitDesigner())
											ReadConfigDatabase();
										m_bInitDone = true;
										ProjectNameEvent?.Invoke(firstProject);	//invoke delegate
									}
									else
										progConfig.Update();
								}
								else
									progConfig.Update();
							}
						}
						else
							progConfig.Update();
					}
				}
			}
			catch(Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
		}
		//#######################################################################################
		private bool CheckAllItemsAndPids()
		{
			// Returns true as soon as one changed row shows a conflict; the user has already been
			// told by the message box. Modified rows are checked before added ones. An exception
			// is reported and gives false.
			DataTable modDt = null;
			try
			{	
				// GetChanges returns null when no row is in the requested state, hence the null
				// checks. Its rows are copies, so they are checked against the full m_dtItem.
				modDt = m_dtItem.GetChanges(DataRowState.Modified);
				if(modDt != null)
				{
					for(int i=0; i<modDt.Rows.Count; i++)
					{
						if(CheckItemAndPidOfDataRow(modDt.Rows[i]))
							return true;
					}
				}
				modDt = m_dtItem.GetChanges(DataRowState.Added);
				if(modDt != null)
				{
					for(int i=0; i<modDt.Rows.Count; i++)
					{
						if(CheckItemAndPidOfDataRow(modDt.Rows[i]))
							return true;
					}
				}

			}
			catch(Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
			return false;
		}
		//#######################################################################################
		private bool CheckItemAndPidOfDataRow(DataRow dr)
		{
			try
			{
				string itemName = Convert.ToString(dr["Itemname"]);
				string hierachie = Convert.ToString(dr["Hierachie"]);
				int pid = Convert.ToInt32(dr["PID"]);
				// Single quotes are doubled for the DataTable filter syntax, so a hierarchy value
				// O'Neil is matched as 'O''Neil'.
				string filter = "Hierachie = '"+hierachie.Replace("'","''")+"' AND Itemname = '"+itemName.Replace("'","''")+"'";
				string pidFilter = "PID = "+pid.ToString();
				DataRow[] dataRows = m_dtItem.Select(filter);
				// The count is compared with 1 because the checked row itself is also in m_dtItem.
				// Two matches mean one duplicate.
				if(dataRows.Length>1)
				{
					string s = res.GetString("ITEM_CHECKERROR");
					s = s.Replace("%ITEM%",itemName);
					s = s.Replace("%HIERARCHIE%",hierachie);
					s = s.Replace("%n%",dataRows.Length.ToString());
					MessageBox.Show(s,res.GetString("ERROR"),MessageBoxButtons.OK,
						MessageBoxIcon.Stop);
					return true;
				}
				dataRows = m_dtItem.Select(pidFilter);
				if(dataRows.Length>1)
				{
					string s = res.GetString("PID_CHECKERROR");
					string list = null;
					for(int i=0; i<dataRows.Length; i++)
					{
						DataRow row = dataRows[i];
						// The list starts as null, which string concatenation treats as empty. Two
						// rows with PID 17 give two lines, each "name ( hierarchy )".
						list += Convert.ToString(row["Itemname"])+" ( "+Convert.ToString(row["Hierachie"])+" )\n";
					}
					s = s.Replace("%PID%",pid.ToString());
					s = s.Replace("%ITEMLIST%",list);
					MessageBox.Show(s,res.GetString("ERROR"),MessageBoxButtons.OK,
						MessageBoxIcon.Stop);
					return true;
				}
			}
			catch(Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
			return false;
		}

		
		//#######################################################################################
		private void AlarmZoneMI_Click(object sender, System.EventArgs e)
		{
			Polygon pg = new Polygon(m_CultureString,m_cnfData);
			pg.ShowDialog();
		}
		//#######################################################################################
		private void GeneralConfigMI_Click(object sender, System.EventArgs e)
		{
			try
			{
				GeneralConfiguration genConfig = new GeneralConfiguration(m_CultureString,m_cnfData,m_ConfigData);
				genConfig.ShowDialog();
				// Configuration is reread only when the dialog reports a change. m_ConfigData is
				// refilled through ref, and m_cnfData is taken from it.
				if(genConfig.ConfigChanged)
				{
					ProgramConfig prgConfig = new ProgramConfig();
					if(prgConfig.Init(ref m_ConfigData,Application.StartupPath,CONSTANTS.GetSwType(),m_CultureString))
					{
						m_cnfData = m_ConfigData.CnfData;
						// After a language change the form, its context menus and every device and
						// interface control on MiddlePN get the new texts. Matching is by exact
						// type, so derived control types are not updated.
						if(genConfig.LanguageChanged)
						{
							m_CultureString = m_ConfigData.CnfConfig.DefaultLocale;
							res = new PELRAVELResources(m_CultureString);
							res.ChangeTextInForm(this);
							ChangeTextInContextMenus(res);
							foreach(Control con in MiddlePN.Controls)
							{
								if(con.GetType()==typeof(DeviceControl))
									((DeviceControl)con).ChangeTextInContextMenus(res);
								else if(con.GetType() == typeof(IfcControl))
									((IfcControl)con).ChangeTextInContextMenus(res);
							}
						}
					}
				}
			}
			catch(Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
		}
		//#######################################################################################
		private void HisGroupMI_Click(object sender, System.EventArgs e)
		{
			HisGroupForm dlg = new HisGroupForm(m_CultureString,m_conn,false,m_dtItem,m_cnfData);
			dlg.ShowDialog();
		}
		//#######################################################################################
		private void LinediaConfMI_Click(object sender, System.EventArgs e)
		{
			LinediaForm dlg = new LinediaForm(m_CultureString,m_ConfigData,res);
			dlg.ShowDialog();
			// The configuration is reread after the dialog closes, whatever the dialog result. The
			// same holds for the two track handlers below.
			ProgramConfig prgConfig = new ProgramConfig();
			prgConfig.Init(ref m_ConfigData,Application.StartupPath,CONSTANTS.GetSwType(),m_CultureString);
		}
		//#######################################################################################
		private void LineATracksMI_Click(object sender, System.EventArgs e)
		{
			LinediaAnalogTracks dlg = new LinediaAnalogTracks(m_CultureString,m_ConfigData,res);
			dlg.ShowDialog();
			ProgramConfig prgConfig = new ProgramConfig();
			prgConfig.Init(ref m_ConfigData,Application.StartupPath,CONSTANTS.GetSwType(),m_CultureString);
		}
		//#######################################################################################
		private void LineDTracksMI_Click(object sender, System.EventArgs e)
		{
			LinediaDigitalTracks dlg = new LinediaDigitalTracks(m_CultureString,m_ConfigData,res);
			dlg.ShowDialog();
			ProgramConfig prgConfig = new ProgramConfig();
			prgConfig.Init(ref m_ConfigData,Application.StartupPath,CONSTANTS.GetSwType(),m_CultureString);
		}
		//#######################################################################################
		private void BardiaConfMI_Click(object sender, System.EventArgs e)
		{
		}
		//#######################################################################################
		private void SelectServerMI_Click(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;

			try
			{
				SelectServerDlg dlg = new SelectServerDlg(m_CultureString);
				Opc.Server server = dlg.ShowDialog(Opc.Specification.COM_DA_30);

				if(server != null)
				{
					// A server without a host name is stored as "localhost". Its URL path is
					// stored as ProgID_URL.
					if(string.IsNullOrEmpty(server.Url.HostName))
					{
						m_ConfigData.GeneralData.MachineName = "localhost";
					}
					else
					{
						m_ConfigData.GeneralData.MachineName = server.Url.HostName;
					}

					m_ConfigData.GeneralData.ProgID_URL     = server.Url.Path;
					DialogResult dr = MessageBox.Show("Soll "+m_ConfigData.GeneralData.MachineName+"//"+m_ConfigData.GeneralData.ProgID_URL+" übernommen werden?"
														,"Speichern",MessageBoxButtons.YesNo,MessageBoxIcon.Question);
					if(dr == DialogResult.Yes)
					{
						ProgramConfig prgConfig = new ProgramConfig();
						// The configuration file path is built from the startup folder here. Init
						// below rereads m_ConfigData even if this Open failed.
						string fileName = Application.StartupPath + "\\" + @MSIFILES.CONFIG(CONSTANTS.GetSwType());
						if(prgConfig.Open(fileName))
						{
							prgConfig.AddGeneralDataToProject(m_ConfigData.GeneralData);
							prgConfig.Update();
						}
						prgConfig.Init(ref m_ConfigData,Application.StartupPath,CONSTANTS.GetSwType(),m_CultureString);
						prgConfig.Close();
					}
					
				}
			}	
			catch(Exception ex)
			{
				// Errors are shown directly in a message box here instead of through
				// MESSAGE.Exception. The cursor is reset after the catch in either case.
				MessageBox.Show(ex.Message,"Exception",MessageBoxButtons.OK,MessageBoxIcon.Stop);
			}

			this.Cursor = Cursors.Default;
		}
		//################################################################################################
		private void addProgrammerMI_Click(object sender, System.EventArgs e)
		{
			// The new programmer uses the address and parent device of the active programmer
			// control, so m_ActiveProgControl must be set before this menu is used.
			AddProgrammerDeviceToPictureBox(m_ActiveDeviceType,
				m_ActiveProgControl.m_usAddr,
				m_ActiveProgControl.m_ParentDevCtrl,0);
		}
		//################################################################################################
		private void CopyProgrammerMI_Click(object sender, System.EventArgs e)
		{
			CopyProgrammer(sender,e);
		}
		//################################################################################################
		private void DelProgrammerMI_Click(object sender, System.EventArgs e)
		{
			DelProgrammer(sender,e);
		}
		//#######################################################################################
		private void EmailMI_Click(object sender, System.EventArgs e)
		{
		}
		//#######################################################################################
		private void ToolboxMI_Click(object sender, System.EventArgs e)
		{
			// The menu check mark and the visibility of the toolbox panel LeftPN are switched
			// together, so they always stay in step.
			if(ToolboxMI.Checked == false)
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
		//#######################################################################################
		private void c1FG4_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
		{
			try
			{
				int irow = e.Row;
				string colname=null;
				DataRow row = null;



				// The edited grid row is matched to its device by interface number and address,
				// not by row index.
				object ob = c1FG4[irow,"Interfacenummer"];
				short ifcNr = Convert.ToInt16(ob);
				ob = c1FG4[irow,"Adresse"];
				short addr = Convert.ToInt16(ob);
				short ifcNr2 = 0;
				short addr2 = 0;
				// einpassen in entsprechende Datarow
				for(int idx=0; idx<m_dtDev.Rows.Count; idx++)
				{
					row = m_dtDev.Rows[idx];
					// Deleted rows are skipped, because reading their fields would throw. The loop
					// does not stop at the first match, so every current row with the same pair is
					// updated.
					if(row.RowState == DataRowState.Deleted)
						continue;
					ob = row["Interfacenummer"];
					ifcNr2 = Convert.ToInt16(ob);
					ob = row["Adresse"];
					addr2 = Convert.ToInt16(ob);

					if(ifcNr==ifcNr2 && addr==addr2)
					{

						// Daten an Datarow-Colum anpassen
						for(int icol=0; icol<c1FG4.Cols.Count; icol++)
						{
							colname = c1FG4.Cols[icol].Name;
							// Columns without a name and empty cells are left untouched in the
							// data row.
							if(colname==null || colname.Trim().Length==0 || c1FG4[irow,icol]==null)
								continue;
						
							CellRange cR = c1FG4.GetCellRange(irow,icol,irow,icol);
							CheckEnum ce = c1FG4.GetCellCheck(irow,icol);
							// A checkbox state is stored as a bool. A cell showing no checkbox
							// returns neither state and falls through to the cases below.
							if(ce == CheckEnum.Checked)
							{
								row[colname] = true;
								continue;
							}
							else if(ce == CheckEnum.Unchecked)
							{
								row[colname] = false;
								continue;
							}
							else if(cR.Style != null && cR.Style.ComboList.Trim().Length>0 && 
								cR.Style.ComboList.Trim()!="|...")
							{
							
								row[colname] = GetValueFromComboList(colname,
									cR.Style.ComboList.Trim(),cR.Style.UserData,
									c1FG4[irow,icol]);
								continue;
							}
							else if(colname=="GeraeteCodierung")
							{
								// The device code column stores the code that DEVICETYPE.GetCode
								// derives from the displayed text, not the text itself.
								row[colname] = DEVICETYPE.GetCode(Convert.ToString(c1FG4[irow,icol]));
								continue;
							}
							else if(colname=="GeraeteFamilie")
								continue;
							else if(m_dev!=null && colname == "GeraeteBeschreibung")
								m_dev.ChangeDescription(c1FG4[irow,icol].ToString());
							row[colname] = c1FG4[irow,icol];
						}
					}
				}
			}
			catch(Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
			// These run after the catch as well, so the table is marked changed and saving enabled
			// even when copying failed.
			m_bDevTableChanged = true;
			SaveTLB.Enabled=true;
			saveProjectMI.Enabled=true;
		}
		//#######################################################################################
		private void ViewerMI_Click(object sender, System.EventArgs e)
		{
			Viewer viewer = new Viewer(m_ConfigData,res,m_CultureString);
			// The viewer is opened modelessly with Show, so the designer stays usable alongside
			// it.
			viewer.Show(m_CultureString);
		}
		//#######################################################################################
		private void explorerMI_Click(object sender, System.EventArgs e)
		{
			// m_bCallExplorer is set before Close, so it already holds when the form's closing
			// events run.
			m_bCallExplorer = true;
			Close();
		}
		//#######################################################################################
		private void c1FG2_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
					
		}

		private void c1FG2_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
					
		}

		private void c1FG2_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Ctrl+H opens search and replace; Ctrl+F opens the same dialog in search-only mode.
			if(e.Control==true && e.KeyCode == Keys.H)
				DoSearchAndReplace(false);
			else if(e.Control==true && e.KeyCode == Keys.F)
				DoSearchAndReplace(true);
		}
		//#######################################################################################
		private void DoSearchAndReplace(bool bSearchOnly)
		{
			try
			{
				int fixRow = c1FG2.Selection.r1;
				int fixCol = c1FG2.Selection.c1;
				int row2 = c1FG2.Selection.r2;
				int col2 = c1FG2.Selection.c2;

				// The flag stays true while the dialog changes cells and is cleared after the
				// catch, so an exception does not leave it set.
				m_bDontDoCellBeforeEdit = true;
				// Only a selection within one row, below row 1 and right of column 0, opens the
				// dialog. Row 3, columns 2 to 4 qualifies; rows 3 to 5 do nothing.
				if(fixRow>1 && fixCol>0 && fixRow == row2)
				{
					SearchAndChange ser = new SearchAndChange(c1FG2,fixRow,fixCol,m_dtItem,m_CultureString,bSearchOnly,m_bOldModbusFormat);
					ser.replaceText.Text = m_ReplaceText.Trim();
					ser.searchText.Text = m_SearchText.Trim();
					if(ser.ShowDialog()==DialogResult.OK)
					{
						SaveTLB.Enabled=true;
						saveProjectMI.Enabled=true;
						m_bItemTableChanged = true;
					}
					// The texts are kept for the next call even when the dialog is cancelled. The
					// tables are marked changed only on OK.
					m_SearchText = ser.searchText.Text;
					m_ReplaceText = ser.replaceText.Text;
				}
			}
			catch(Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
			m_bDontDoCellBeforeEdit = false;				
		}
		//#######################################################################################
		private void c1FG2_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			try
			{
				string tooltipText = "";
				// Row 0 is excluded, so the header row gets no tooltip. Outside the cells the text
				// stays empty, which clears the tooltip.
				if(c1FG2.MouseCol >= 0 && c1FG2.MouseCol < c1FG2.Cols.Count && 
					c1FG2.MouseRow > 0 && c1FG2.MouseRow < c1FG2.Rows.Count )
				{
					if(c1FG2.Cols[c1FG2.MouseCol].Name=="Formel" || c1FG2.Cols[c1FG2.MouseCol].Name=="PELRAVELFunktion")
					{
						if(c1FG2[c1FG2.MouseRow,c1FG2.MouseCol]!=null && 
							c1FG2[c1FG2.MouseRow,c1FG2.MouseCol].GetType()==typeof(string))
						{
							// In formula and function cells, PIDs in the text are replaced by item
							// IDs for display only; the cell itself is not changed.
							tooltipText = CHECKUTIL.ReplacePIDsByItemID(c1FG2[c1FG2.MouseRow,c1FG2.MouseCol].ToString(),
								m_dtItem,res,m_cnfData,m_CultureString);
						}
					}
					else if(c1FG2.Cols[c1FG2.MouseCol].Name.IndexOf("AlrBit")!=-1)
					{
						// An empty cell converts to 0 and shows the alarm-bit-off text. A value of
						// 42 is shown as the item behind "#PID42".
						int alrBit = Convert.ToInt32(c1FG2[c1FG2.MouseRow,c1FG2.MouseCol]);
						if(alrBit>0)
						{
							string funct = "#PID"+c1FG2[c1FG2.MouseRow,c1FG2.MouseCol].ToString();
							tooltipText = CHECKUTIL.ReplacePIDsByItemID(funct,
								m_dtItem,res,m_cnfData,m_CultureString);
						}
						else
							tooltipText = res.GetString("ALARMBIT_OFF");
					}
					else
					{
						tooltipText = c1FG2.Cols[c1FG2.MouseCol].Caption;
					}
				}
				// The tooltip is set only when its text changes, so it is not reassigned on every
				// mouse move.
				if(tooltipText!= toolTip1.GetToolTip(c1FG2))
				{
					toolTip1.SetToolTip(c1FG2,tooltipText);
				}
			}
			catch
			{}
		}
	}
}
