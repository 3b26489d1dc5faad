/*
 * Manages programmer devices in the designer: a tooltip that shows grid formulas with PIDs
 * resolved to item IDs, project import, copying one item several times, and adding, copying,
 * deleting and re-addressing the ProgrammerControl boxes placed under DeviceControls on MiddlePN.
 * Programmer rows live in three tables, chosen by device type: type 41 uses m_ProgDTKS108, types
 * passing DEVICETYPE.CheckForEurothermDevices (or 46 to 54 when adding) use m_ProgDT350x, and all
 * other types use m_ProgDT with its dependent track, program, bit text and parameter tables. The
 * shared flag m_bInitDone decides whether AddProgrammerDeviceToPictureBox opens dialogs (true) or
 * only places and counts controls (false), so the copy and reload paths clear it around their
 * calls and set it back to true afterwards. Every change sets the matching dirty flag and enables
 * both save commands.
 */
namespace GardeRen
{
	using System;
	using System.Drawing;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Data;
	using System.Text;
	using TordeVel;

	#region ConfigDesigner
	/// <summary>
	/// Application Programmer Configuration Designer TOP Window.
	/// Class for the entire Configuration Programm.
	/// </summary>
	public partial class ConfigDesigner : System.Windows.Forms.Form
	{
		///  <summary>
		/// Call this Method on every MouseMove Event for the DataGridView
		/// Gets the PID of an Formel and check the Item-PID  
		/// </summary>
		private void c1FG1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			// Any exception here, such as a cell value that cannot be converted to a number, lands
			// in the empty catch, so the tooltip keeps its previous text.
			try
			{
				// sRef starts out empty, so a mouse position outside column 1, on header row 0, or
				// over a cell without a recognised UserData tag sets an empty tooltip.
				string sRef = "";
				int row = c1FG1.MouseRow;
				int col = c1FG1.MouseCol;
				if ((col == 1) && (row > 0) && row < c1FG1.Rows.Count)
				{
					C1.Win.C1FlexGrid.CellRange cr = c1FG1.GetCellRange(row, col, row, col);

					if (cr.UserData != null && cr.UserData.GetType() == typeof(string))
					{
						// The cell's UserData string tags its kind. "Formel" and
						// "PELRAVELFunktion" cells hold formula text, and
						// CHECKUTIL.ReplacePIDsByItemID rewrites that text using m_dtItem, the
						// resources and the culture.
						if (((string) cr.UserData) == "Formel" || ((string) cr.UserData) == "PELRAVELFunktion") 
						{
							if (c1FG1[row, col] != null && c1FG1[row, col].GetType() == typeof(string))
							{
								sRef = TordeVel.CHECKUTIL.ReplacePIDsByItemID(((string) c1FG1[row, col]), m_dtItem, res, m_cnfData, m_CultureString);
							}
						}
						else if (((string) cr.UserData).IndexOf("AlrBit") != -1)
						{
							// "AlrBit" cells hold a bare PID number. Convert.ToInt32 turns a null
							// cell into 0, so an empty cell shows the ALARMBIT_OFF text, and a
							// non-numeric string throws into the catch.
							int val =  Convert.ToInt32(c1FG1[row, col]);
							if (val > 0)
							{
								// The number is wrapped as a formula so the same resolver can be
								// used. For example, a cell value of 12 becomes "#PID12" before it
								// is resolved.
								string sFormel = "#PID" + c1FG1[row, col].ToString();
								sRef = TordeVel.CHECKUTIL.ReplacePIDsByItemID(sFormel, m_dtItem, res, m_cnfData, m_CultureString);
							}
							else
							{
								sRef = res.GetString("ALARMBIT_OFF");
							}
						}
					}
				}
				// The tooltip is assigned only when its text changes, so it is not reset on every
				// mouse move over the same cell.
				if (sRef != toolTip1.GetToolTip(c1FG1)) 
				{
					toolTip1.SetToolTip(c1FG1, sRef);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Call this Method for Import Programmer Event
		/// </summary>
		private void ImportProgEdMI_Click(object sender, System.EventArgs e)
		{
			DialogResult dr;
            ImportProgEdConfigFrm f = new ImportProgEdConfigFrm(m_CultureString, m_ConfigData);
			dr  = f.ShowDialog();
			if (dr == DialogResult.OK)
			{
				// The flag stays false while the designer is rebuilt, so code that checks it, such
				// as AddProgrammerDeviceToPictureBox, places controls without opening its add
				// dialogs. ReadConfigDatabase runs only if InitDesigner reports success, and the
				// flag is restored in both cases.
				m_bInitDone = false;
				if (InitDesigner())
				{
					ReadConfigDatabase();
				}
				m_bInitDone = true;
			}
		} // ImportProgEdMI_Click

		/// <summary>
		/// Call this Method for copy an item multiple times
		/// </summary>
		private void copyItemMultipleMI_Click(object sender, System.EventArgs e)
		{
			MSIItemDB dbItem;
			// The helper is created before the try, so its construction is not covered by the
			// error message below.
			dbItem = new MSIItemDB(m_CultureString);
			try
			{
				// Nothing happens unless the item table exists and already has rows to copy from.
				if (m_dtItem != null && m_dtItem.Rows.Count > 0)
				{
					int nPid = 0;
					int nCount = 1;

                    // get no of times to copy item
                    NoItemsToCopy itemsToCopy = new NoItemsToCopy();

                    // Cancel stops the command, and text that does not parse as an integer also
                    // stops it. A count of zero or below parses fine: no copy is made, but the
                    // grid is still reloaded and a row is selected below.
                    if (itemsToCopy.ShowDialog() == DialogResult.Cancel)
                    {
                        return; // if cancel is pressed 
                    }
                    else
                    {
                        if (!Int32.TryParse(itemsToCopy.noOfCopiesTB.Text, out nCount))
                            return; // invalide input 
                    }
					// The source item and its device are read from the first selected row of
					// c1FG2, using the PID, Interfacenummer and Adresse columns. A failed
					// conversion reaches the catch and is shown as a message.
					int nPid2copy =  Convert.ToInt32(c1FG2[c1FG2.Selection.r1, "PID"]);
					// New PIDs continue from LastPid. For example, LastPid 120 with a count of 3
					// creates copies 121, 122 and 123 and leaves LastPid at 123.
					nPid = Convert.ToInt32(m_drPid["LastPid"]);
					byte ifcNo =  Convert.ToByte(c1FG2[c1FG2.Selection.r1, "Interfacenummer"]);
					ushort devAddr =  Convert.ToUInt16(c1FG2[c1FG2.Selection.r1, "Adresse"]);
					for (int i=0; i < nCount; i++)
					{
						nPid++;
						dbItem.CopySingleItemToTable(m_dtItem, nPid2copy, nPid);
						// LastPid is written after every single copy, so if a later copy throws,
						// the counter still covers the copies that were already added.
						m_drPid["LastPid"] = nPid;
						SaveTLB.Enabled = true;
						saveProjectMI.Enabled = true;
						m_bItemTableChanged = true;
						m_bPidTableChanged = true;
					}
					// The grid is reloaded for the source device only. The row of the last copy is
					// then searched in column 2 from row 1 as "CH" plus the four-digit PID, for
					// example 123 becomes "CH0123". If it is not found, the row selection moves to
					// the last row.
					ReadDeviceToFlexGrid(ifcNo, devAddr);
					string sPid = "CH" + nPid.ToString("0000");
					int nRow = c1FG2.FindRow(sPid, 1, 2, false, false, true);
					if (nRow > 0 && nRow < c1FG2.Rows.Count)
					{
						c1FG2.Select(nRow, 1);
					}
					else
					{
						c1FG2.RowSel = c1FG2.Rows.Count - 1;
					}
				}
			}
			catch (Exception ef)
			{
				TordeVel.MESSAGE.Exception(ef.Message);
			}
		} // copyItemMultipleMI_Click

		/// <summary>
		/// Add new device to picture box from dbconfig
		/// </summary>
		/// <param name="deviceType">
		/// The type of device
		/// </param>
		/// <param name="usAddr">
		/// The address of device
		/// </param>
		/// <param name="devCtrl">
		/// The device control the programmer belongs to
		/// </param>
		/// <param name="nNewProgrammer">
		/// The number of programmers to add when not initialized
		/// </param>
		private void AddProgrammerDeviceToPictureBox(short deviceType, ushort usAddr, DeviceControl devCtrl, short nNewProgrammer)
		{
			// Works in two phases. First it fixes how many programmers to add: from a dialog when
			// m_bInitDone is set, otherwise from nNewProgrammer. Then it either raises the count
			// of an existing ProgrammerControl at the same interface and address, or creates a new
			// control under devCtrl.
			try
			{
				ProgrammerControl progCtrl = null;
				bool bNewDevice = true;
				// Neues Programmiergeräte soll -> AddNewXXXFrm
				// sonst soll ein neues Programmer im DeviceCtrl eingetragen werden

				short nNoAddedProgs = 0;

				// Without a parent device control there is nowhere to place a programmer, so
				// nothing is added.
				if (devCtrl == null)
				{
					return;
				}

				// In interactive mode the Read* calls run first, so the add dialogs receive the
				// programmer tables as loaded from the database. Any dialog other than OK returns
				// before the panel or the dirty flags change.
				if (m_bInitDone)
				{
					// Programmer Parameter aus DB lesen
					ReadProgrammer();
					ReadProgSpuren();
					ReadProgramme();
					ReadBitTexte();
					ReadAddParameter();

					// Type 41 goes to the KS108 dialog with the device interface number
					// m_DevIfcNr. This dialog can add several programmers at once, and the count
					// comes from m_NoAddedProgrammer.
					if (deviceType == 41)
					{
						AddKS108ProgrammerFrm f = new AddKS108ProgrammerFrm(m_CultureString, m_cnfData, devCtrl.lblDevice.Text.Trim(), (byte)devCtrl.m_ParentIfcCtrl.m_ifcType, devCtrl.m_DevIfcNr, deviceType);
						if (f.ShowDialog(m_ProgDTKS108, devCtrl) != DialogResult.OK)
						{
							return;
						}
						SaveTLB.Enabled = true;
						saveProjectMI.Enabled = true;
						m_bProgDtKS108Changed = true;
						nNoAddedProgs = (short) f.m_NoAddedProgrammer;
					}
					else if (deviceType == 46 || deviceType == 47 || deviceType == 48 || deviceType == 49 || deviceType == 50 || deviceType == 51 || deviceType == 52 || deviceType == 53 || deviceType == 54)
					{
						// Types 46 through 54 use the Eurotherm dialog on m_ProgDT350x. Each
						// confirmed add counts as exactly one programmer and sets both the general
						// and the ET dirty flags.
						AddNewEurothermProgrammerFrm f = new AddNewEurothermProgrammerFrm(m_CultureString, m_cnfData, devCtrl.lblDevice.Text.Trim(), (byte)devCtrl.m_ParentIfcCtrl.m_ifcType, devCtrl.m_DevIfcNr, deviceType);
						string sServer;
						string sNode;

						// When the parent interface type is anything other than 16, the OPC prefix
						// controls are hidden, textBox9 is filled with "NotOPC", and a null server
						// and node are passed. For type 16 they come from the interface's
						// m_ifcPara.
						if (devCtrl.m_ParentIfcCtrl.m_ifcType != 16)
						{
							f.label27.Visible = false;
							f.textBox9.Visible = false;
							f.textBox9.Text = "NotOPC";
							f.btnOPCPrefix.Visible = false;

							sServer = null;
							sNode = null;
						}
						else
						{
							sServer = devCtrl.m_ParentIfcCtrl.m_ifcPara.OPCserver;
							sNode = devCtrl.m_ParentIfcCtrl.m_ifcPara.OPCNode;
						}

						if (f.ShowDialog(m_ProgDT350x, devCtrl, sServer, sNode) != DialogResult.OK)
						{
							return;
						}
						SaveTLB.Enabled = true;
						saveProjectMI.Enabled = true;
						m_bProgDtChanged = true;
						m_bProg_ET_DtChanged = true;
						nNoAddedProgs = 1;
					}
					else
					{
						// All other types use m_IfcNr rather than m_DevIfcNr. The analog, digital,
						// segment and program counts entered here size the following track and
						// program dialogs for the new programmer ID.
						AddNewProgrammerFrm f = new AddNewProgrammerFrm(m_CultureString, m_cnfData, devCtrl.lblDevice.Text.Trim(), (byte)devCtrl.m_ParentIfcCtrl.m_ifcType, devCtrl.m_IfcNr, deviceType);
						if (f.ShowDialog(m_ProgDT, devCtrl) != DialogResult.OK)
						{
							return;
						}
						short nAnalog = f.m_nAnalog;
						short nDigital = f.m_nDigital;
						short nProgrammer = f.m_NewProgID;
						short nSegments = f.m_nSegments;
						short nProgs = f.m_nProgs;

						AddNewProgTracksFrm ft = new AddNewProgTracksFrm(m_CultureString, m_cnfData, nAnalog, nDigital, (short) devCtrl.m_usAddr, false);

						// The program dialog opens only if the track dialog returns OK, but the
						// programmer itself is counted and marked as changed even when the track
						// dialog is cancelled.
						if (ft.ShowDialog(m_TracksDT, nProgrammer) == DialogResult.OK)
						{
							AddNewProgramsFrm fp = new AddNewProgramsFrm(m_CultureString, m_cnfData, nAnalog, nDigital, nProgs, nSegments, false);
							fp.ShowDialog(m_PRsDT, nProgrammer);
						}
						SaveTLB.Enabled = true;
						saveProjectMI.Enabled = true;
						m_bProgDtChanged = true;
						nNoAddedProgs = 1;
					}
				}
				// ELSE of (m_bInitDone)
				else
				{
					// In non-interactive mode a count of zero or below is treated as one. The
					// callers in this file pass 0, so each of their calls adds a single
					// programmer.
					if (nNewProgrammer > 0)
					{
						nNoAddedProgs = nNewProgrammer;
					}
					else
					{
						nNoAddedProgs = 1;
					}
				}

				// durchsuche alle programmigeräte
				foreach (Control ctrl in MiddlePN.Controls)
				{
					// An existing ProgrammerControl is found by comparing its m_IfcNr with the
					// device's m_DevIfcNr and its m_usAddr with the device address. On a match
					// only its counter grows, and no second control is created.
					if (ctrl.GetType() == typeof(ProgrammerControl))
					{
						ProgrammerControl progCtrl2 = (ProgrammerControl) ctrl;
						// ist programmiergerät in Programmiergerätklasse enthalten 
						if (progCtrl2.m_IfcNr == devCtrl.m_DevIfcNr && progCtrl2.m_usAddr == devCtrl.m_usAddr)
						{
							// trage neu verwendete Programmiergeräte im controller einfach ein
							while (nNoAddedProgs > 0)
							{
								progCtrl2.IncreaseNoProgrammer();
								nNoAddedProgs--;
							}
							bNewDevice = false;
							break;
						}
					}
				}
				// Legt einen neuen progammiergeräte im bestehenden Controller an
				{
					if (bNewDevice) 
					{
						// The new control is placed directly beneath the device control, with the
						// same left edge and width.
						progCtrl = new ProgrammerControl(m_CultureString, deviceType, usAddr, devCtrl);
						progCtrl.Left = devCtrl.Left;
						progCtrl.Width = devCtrl.Width;
						progCtrl.Top = (devCtrl.Top + devCtrl.Height);

						while (nNoAddedProgs > 0)
						{
							progCtrl.IncreaseNoProgrammer();
							nNoAddedProgs--;
						}
						progCtrl.Click += new System.EventHandler(prog_Click);
						// The stored address is taken from devCtrl, so the usAddr argument only
						// reaches the constructor.
						progCtrl.m_usAddr = devCtrl.m_usAddr;
						// The interface number stored here is what the matching search above, the
						// copy and delete filters and the address change compare against. It is
						// m_DevIfcNr for parent types 41, 46, 47, 53 and 54, and m_IfcNr for every
						// other type.
						if (devCtrl.m_deviceType == 41)
						{
							progCtrl.m_IfcNr = devCtrl.m_DevIfcNr;
						}
						else if (devCtrl.m_deviceType == 53 || devCtrl.m_deviceType == 54 || devCtrl.m_deviceType == 46 || devCtrl.m_deviceType == 47)
						{
							progCtrl.m_IfcNr = devCtrl.m_DevIfcNr;
						}
						else
						{
							progCtrl.m_IfcNr = devCtrl.m_IfcNr;
						}
						progCtrl.m_ParentDevCtrl = devCtrl;
						MiddlePN.Controls.Add(progCtrl);
						// The delete and copy requests of the new control are routed to
						// progCtrl_DeleteDevice and progCtrl_CopyDevice.
						progCtrl.DeleteDevice+=new System.EventHandler(progCtrl_DeleteDevice);
						progCtrl.CopyDevice+=new System.EventHandler(progCtrl_CopyDevice);
						// scollbar anpassen
						int x = 0;
						int y = 0;
						// If the new control extends past the visible area, a scroll target is
						// computed. For example, Left 500 and Width 200 with panel Width 600, Left
						// 0 and no current scroll give x = 700 - 0 - 570 = 130.
						if ((progCtrl.Left + progCtrl.Width) > (MiddlePN.Width - MiddlePN.Left))
						{
							x = (progCtrl.Left + progCtrl.Width)-MiddlePN.AutoScrollPosition.X - ((MiddlePN.Width - MiddlePN.Left) - 30);
						}
						if ((progCtrl.Top + progCtrl.Height) > (MiddlePN.Height - MiddlePN.Top))
						{
							y = (progCtrl.Top + progCtrl.Height)-MiddlePN.AutoScrollPosition.Y - ((MiddlePN.Height - MiddlePN.Top) - 50);
						}
						// The scroll position moves only on interactive adds, so bulk placement
						// during a reload leaves the view where it is.
						if (m_bInitDone)
						{
							MiddlePN.AutoScrollPosition = new Point(x, y);
						}
					}
				}
			}
			catch (Exception ex)
			{
				TordeVel.MESSAGE.Exception(ex.Message);
			}
		} // AddProgrammerDeviceToPictureBox

		/// <summary>
		/// Device Copy  for KS108
		/// </summary>
		/// <param name="dev">
		/// The programmer control to copy
		/// </param>
		private bool CopyDeviceKS108(ProgrammerControl dev)
		{
			short nIfcNr;
			string sFilter;
			DataRow [] dr;
			
			try
			{
				// KS108 rows are matched by interface only. With no match the method returns false
				// and changes nothing.
				nIfcNr = (short) dev.m_IfcNr;
				sFilter = "IfcNo = " + nIfcNr.ToString();
				dr = m_ProgDTKS108.Select(sFilter);
				if (dr.Length > 0)
				{					
					// kopierte KS108 in Designtabelle eintragen
					foreach (Control ctrl in MiddlePN.Controls)
					{
						if (ctrl.GetType() == typeof(IfcControl))
						{
							IfcControl IfcCtrl = (IfcControl) ctrl;
							if (IfcCtrl.m_IfcNr == dev.m_ParentDevCtrl.m_IfcNr)
							{
								// The flag is cleared for the call so no dialog opens, and it is
								// set to true afterwards whatever its earlier value was.
								m_bInitDone = false;
								AddProgrammerDeviceToPictureBox(41, dev.m_usAddr, dev.m_ParentDevCtrl, 0);
								m_bInitDone = true;
								break;
							}
						}
					}
					SaveTLB.Enabled = true;
					saveProjectMI.Enabled = true;
					m_bProgDtKS108Changed = true;
					SetToDesignView();
					return true;
				}
			}
			catch (Exception e)
			{
				TordeVel.MESSAGE.Exception(e.Message);
			}
			return false;
		} // CopyDeviceKS108

		/// <summary>
		/// Call this Method for Eurotherm Devices 
		/// </summary>
		/// <param name="dev">
		/// The programmer control to copy
		/// </param>
		private bool CopyDevice350x(ProgrammerControl dev)
		{
			short usAddr;
			short nIfcNr;
			short nType;
			string sFilter;
			
			try
			{
				usAddr = (short) dev.m_usAddr;
				nIfcNr = (short) dev.m_IfcNr;
				nType = dev.m_deviceType;
				// Eurotherm rows are matched by interface and device address. The rest follows
				// CopyDeviceKS108 but passes the copied control's own device type and sets the ET
				// dirty flag.
				sFilter = "IfcNo = " + nIfcNr.ToString() + " AND DevAddr = " + usAddr.ToString();
				DataRow [] dr = m_ProgDT350x.Select(sFilter);
				if (dr.Length > 0)
				{					
					// kopiertes Gerät in Designtabelle eintragen
					foreach (Control ctrl in MiddlePN.Controls)
					{
						if (ctrl.GetType() == typeof(IfcControl))
						{
							IfcControl IfcCtrl = (IfcControl) ctrl;
							if (IfcCtrl.m_IfcNr == dev.m_ParentDevCtrl.m_IfcNr)
							{
								m_bInitDone = false;
								AddProgrammerDeviceToPictureBox((short) nType, dev.m_usAddr, dev.m_ParentDevCtrl, 0);
								m_bInitDone = true;
								break;
							}
						}
					}
					SaveTLB.Enabled = true;
					saveProjectMI.Enabled = true;
					m_bProg_ET_DtChanged = true;
					SetToDesignView();
					return true;
				}
			}
			catch (Exception e)
			{
				TordeVel.MESSAGE.Exception(e.Message);
			}
			return false;
		} // CopyDevice350x
		/// <summary>
		/// Call this Method for devices
		/// </summary>
		/// <param name="dev">
		/// The programmer control to copy
		/// </param>
		private bool CopyDevice(ProgrammerControl dev)
		{
			short usAddr;
			short nIfcNr;
			short nType;
			string sFilter;
			
			try
			{
				usAddr = (short) dev.m_usAddr;
				nIfcNr = (short) dev.m_IfcNr;
				nType = dev.m_deviceType;
				// Same steps as CopyDevice350x, but on m_ProgDT with the general dirty flag.
				sFilter = "IfcNo = " + nIfcNr.ToString() + " AND DevAddr = " + usAddr.ToString();
				DataRow [] dr = m_ProgDT.Select(sFilter);
				if (dr.Length > 0)
				{					
					// kopiertes Gerät in Designtabelle eintragen
					foreach (Control ctrl in MiddlePN.Controls)
					{
						if (ctrl.GetType() == typeof(IfcControl))
						{
							IfcControl IfcCtrl = (IfcControl) ctrl;
							if (IfcCtrl.m_IfcNr == dev.m_ParentDevCtrl.m_IfcNr)
							{
								m_bInitDone = false;
								AddProgrammerDeviceToPictureBox((short) nType, dev.m_usAddr, dev.m_ParentDevCtrl, 0);
								m_bInitDone = true;
								break;
							}
						}
					}
					SaveTLB.Enabled = true;
					saveProjectMI.Enabled = true;
					m_bProgDtChanged = true;
					SetToDesignView();
					return true;
				}
			}
			catch (Exception e)
			{
				TordeVel.MESSAGE.Exception(e.Message);
			}
			return false;
		} // CopyDevice
		/// <summary>
		/// Caller for sender knows if Eurotherm Device, or KS108Prog need to be copied
		/// </summary>
		/// <param name="sender">
		/// The programmer control to copy
		/// </param>
		/// <param name="e">
		/// The event arguments
		/// </param>
		private void progCtrl_CopyDevice(object sender, System.EventArgs e)
		{
			try
			{
				ProgrammerControl dev = (ProgrammerControl) sender;
				// Type 41 is checked before the Eurotherm test, so it always takes the KS108 path.
				// The bool results are not used.
				if (dev.m_deviceType == 41)
				{
					CopyDeviceKS108(dev);
				}
				else if (DEVICETYPE.CheckForEurothermDevices(dev.m_deviceType))
				{
					CopyDevice350x(dev);
				}
				else 
				{
					CopyDevice(dev);
				}
			}
			catch (Exception ex)
			{
				TordeVel.MESSAGE.Exception(ex.Message);
			}
		} //   progCtrl_CopyDevice

		/// <summary>
		/// Delete Programme for KS108
		/// </summary>
		/// <param name="nPid">
		/// The Id of Programmer
		/// </param>
		/// <param name="nIfcNr">
		/// The interface number of the device
		/// </param>
		/// <param name="bShowMessage">
		/// Show Message Dialog
		/// </param>
		private int DeleteProgrammerKS108(int nPid, short nIfcNr, bool bShowMessage)
		{
			DataRow dr = null;
			if (m_ProgDTKS108 != null)
			{
				// A negative nPid selects every KS108 row on the interface, and a non-negative
				// nPid narrows the selection to that Prog_ID.
				string sFilter = "IfcNo = " + nIfcNr.ToString();
				if (nPid >= 0)
				{
					sFilter = "Prog_ID = " + nPid.ToString() + " AND IfcNo = " + nIfcNr.ToString();
				}
				DataRow [] rows = m_ProgDTKS108.Select(sFilter);
				// With bShowMessage set, the matched rows go to DeleteProgrammerDialog, and its
				// m_NoRowsDeleted is returned after OK. Any other result returns 0.
				if (bShowMessage)
				{
					DeleteProgrammerDialog f = new DeleteProgrammerDialog(m_CultureString, rows);

					if (f.ShowDialog() == DialogResult.OK)
					{
						return f.m_NoRowsDeleted;
					}
					return 0;
				}
				else
				{
					// DataRow.Delete marks loaded rows as Deleted until the changes are accepted,
					// and it removes rows that were added but never saved.
					int nRowsDeleted = 0;
					for (int i = 0; i < rows.Length; i++)
					{
						dr = rows[i];
						dr.Delete();
						nRowsDeleted++;
					}
					return nRowsDeleted;
				}
			}
			return 0;
		} // DeleteProgrammerKS108

		/// <summary>
		/// Delete Programme for Devices
		/// </summary>
		/// <param name="nPid">
		/// The Id of Programmer
		/// </param>
		/// <param name="nIfcNr">
		/// The interface number of the device
		/// </param>
		/// <param name="nAddr">
		/// The address of device
		/// </param>
		/// <param name="bShowMessage">
		/// Show Message Dialog
		/// </param>
		private int DeleteProgrammer(int nPid, short nIfcNr, short nAddr, bool bShowMessage)
		{
			DataRow dr = null;
			if (m_ProgDT != null)
			{
				DialogResult dlgr;
				if (bShowMessage)
				{
					dlgr = MessageBox.Show(res.GetString("MSG_DELPROGRAMMER"), res.GetString("MSG_DEL"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				}
				else
				{
					dlgr = DialogResult.Yes;
				}
				if (dlgr == DialogResult.Yes)
				{
					// Filter precedence is as follows. By default the filter is the interface
					// alone; a non-negative nAddr adds the address; a non-negative nPid replaces
					// both with Prog_ID plus interface and ignores the address. For example, nPid
					// -1, nIfcNr 2 and nAddr 5 give "IfcNo = 2 AND DevAddr = 5".
					string sFilter = "IfcNo = " + nIfcNr.ToString();
					if (nAddr >= 0)
					{
						sFilter = "IfcNo = " + nIfcNr.ToString() + " AND DevAddr = " + nAddr.ToString();
					}
					if (nPid >= 0)
					{
						sFilter = "Prog_ID = " + nPid.ToString() + " AND IfcNo = " + nIfcNr.ToString();
					}
					DataRow [] rows = m_ProgDT.Select(sFilter);
					int nRowsDeleted = 0;
					for (int i = 0; i < rows.Length; i++)
					{
						dr = rows[i];
						// Prog_ID must be read before Delete, because the current values of a
						// deleted row can no longer be read. If the value is missing, the default
						// -1 skips the cascade below.
						int nCurrentPid = TordeVel.DBUTILS.GetDbValue(-1, "Prog_ID", dr);
						// Zeile markieren zum Löschen
						dr.Delete();
						nRowsDeleted++;
						// The cascade removes every track, program, bit text and additional
						// parameter row whose Programmgeber_nr equals this programmer's ID.
						if (nCurrentPid >= 0)
						{
							// alle Spuren mit dieser PID löschen
							DataRow [] rowsTrp = m_TracksDT.Select("Programmgeber_nr = " + nCurrentPid.ToString());
							for (int j = 0; rowsTrp != null && j < rowsTrp.Length; j++)
							{
								DataRow drTrp = rowsTrp[j];
								drTrp.Delete();
							}
							// alle Programme mit dieser PID löschen
							rowsTrp = m_PRsDT.Select("Programmgeber_nr = " + nCurrentPid.ToString());
							for (int j = 0; rowsTrp != null && j < rowsTrp.Length; j++)
							{
								DataRow drPr = rowsTrp[j];
								drPr.Delete();
							}
							// alle Bittexte mit dieser PID löschen
							rowsTrp = m_BitTexte.Select("Programmgeber_nr = " + nCurrentPid.ToString());
							for (int j = 0; rowsTrp != null && j < rowsTrp.Length; j++)
							{
								DataRow drBt = rowsTrp[j];
								drBt.Delete();
							}
							// alle Zusätzlichne Parameter mit dieser PID löschen
							rowsTrp = m_AddParaDT.Select("Programmgeber_nr = " + nCurrentPid.ToString());
							for (int j = 0; rowsTrp != null && j < rowsTrp.Length; j++)
							{
								DataRow drAp = rowsTrp[j];
								drAp.Delete();
							}
						}
					}
					// The returned count includes only programmer rows, not the cascaded rows.
					return nRowsDeleted;
				}
				return 0;
			}
			return 0;
		} // DeleteProgrammer

		/// <summary>
		/// Delete Programme
		/// </summary>
		/// <param name="nPid">
		/// The Id of Programmer
		/// </param>
		/// <param name="nIfcNr">
		/// The interface number of the device
		/// </param>
		/// <param name="nAddr">
		/// The address of device
		/// </param>
		/// <param name="bShowMessage">
		/// Show Message Dialog
		/// </param>
		private int DeleteProgrammer350x(int nPid, short nIfcNr, short nAddr, bool bShowMessage)
		{
			DataRow dr = null;
			if (m_ProgDT != null)
			{
				DialogResult dlgr;
				if (bShowMessage)
				{
					dlgr = MessageBox.Show(res.GetString("MSG_DELPROGRAMMER"), res.GetString("MSG_DEL"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				}
				else
				{
					dlgr = DialogResult.Yes;
				}
				if (dlgr == DialogResult.Yes)
				{
					string sFilter = "IfcNo = " + nIfcNr.ToString();
					if (nAddr >= 0)
					{
						sFilter = "IfcNo = " + nIfcNr.ToString() + " AND DevAddr = " + nAddr.ToString();
					}
					if (nPid >= 0)
					{
						sFilter = "Prog_ID = " + nPid.ToString() + " AND IfcNo = " + nIfcNr.ToString();
					}
					// Rows are taken from m_ProgDT350x with the same filter precedence as
					// DeleteProgrammer, and the only cascade is into m_AddParaDT350x.
					DataRow [] rows = m_ProgDT350x.Select(sFilter);
					int nRowsDeleted = 0;
					for (int i = 0; i < rows.Length; i++)
					{
						dr = rows[i];
						int nCurrentPid = TordeVel.DBUTILS.GetDbValue(-1, "Prog_ID", dr);
						dr.Delete();
						nRowsDeleted++;
						if (nCurrentPid >= 0)
						{
							DataRow [] drAp = m_AddParaDT350x.Select("Programmgeber_nr = " + nCurrentPid.ToString());
							for (int j = 0; drAp != null && j < drAp.Length; j++)
							{
								DataRow drAp2 = drAp[j];
								drAp2.Delete();
							}
						}
					}
					return nRowsDeleted;
				}
				return 0;
			}
			return 0;
		} // DeleteProgrammer350x

		/// <summary>
		/// Call this Method for  Delete Device Event
		/// </summary>
		private void progCtrl_DeleteDevice(object sender, System.EventArgs e)
		{
			try
			{
				ProgrammerControl dev = (ProgrammerControl) sender;
				short usAddr = (short) dev.m_usAddr;
				short nIfcNr = dev.m_IfcNr;
				int nRes = 0;
				// PID -1 selects every programmer row of the device, and the user must confirm
				// first. The delete method is chosen with the same type order as in the copy
				// handler.
				if (dev.m_deviceType == 41)
				{
					nRes = DeleteProgrammerKS108(-1, nIfcNr, true);
				}
				else if (DEVICETYPE.CheckForEurothermDevices(dev.m_deviceType))
				{
					nRes = DeleteProgrammer350x(-1, nIfcNr, usAddr, true);
				}
				else
				{
					nRes = DeleteProgrammer(-1, nIfcNr, usAddr, true);
				}
				if (nRes > 0)
				{
					// Starting nProgCount at nRes ensures at least one decrement. The loop then
					// lowers the control's count once per deleted row and stops early at zero. For
					// example, a count of 3 with 1 deleted row leaves 2.
					ushort nProgCount = (ushort) nRes;
					for (int i = 0; i < nRes && nProgCount > 0; i++)
					{
						nProgCount = dev.DecreaseNoProgrammer();
					}
					// When the count reaches zero, the whole panel is emptied and
					// ReadConfigDatabase is run with m_bInitDone cleared. Otherwise only the dirty
					// flag is set and this programmer's grid is re-read.
					if (nProgCount < 1)
					{
						// dieses Programmer vom Picturebox entfernen
						MiddlePN.Controls.Remove(dev);
						MiddlePN.Controls.Clear();
						m_bInitDone = false;
						ReadConfigDatabase();
						m_bInitDone = true;
						SaveTLB.Enabled = true;
						saveProjectMI.Enabled = true;
						if (dev.m_deviceType == 41)
						{
							m_bProgDtKS108Changed = true;
						}
						else if (DEVICETYPE.CheckForEurothermDevices(dev.m_deviceType))
						{
							m_bProg_ET_DtChanged = true;
						}
						else
						{
							m_bProgDtChanged = true;
						}
						SetToDesignView();
					}
					else
					{
						SaveTLB.Enabled = true;
						saveProjectMI.Enabled = true;
						if (dev.m_deviceType == 41)
						{
							m_bProgDtKS108Changed = true;
						}													
						else if (DEVICETYPE.CheckForEurothermDevices(dev.m_deviceType))
						{
							m_bProg_ET_DtChanged = true;
						}
						else
						{
							m_bProgDtChanged = true;							
						}
						ReadProgrammerToGrid(dev, dev.m_IfcNr, dev.m_usAddr);
					}
				}
			}
			catch (Exception ex)
			{
				TordeVel.MESSAGE.Exception(ex.Message);
			}
		} // progCtrl_DeleteDevice

		/// <summary>
		/// Read all Programmer in DevEng-Database
		/// </summary>
		private void ReadProgrammerDatabase()
		{
			// Programmer Parameter aus DB lesen
			ReadProgrammer();
			// All programmer-related tables are loaded before any controls are placed, because the
			// loops below read them.
			ReadProgSpuren();
			ReadProgramme();
			ReadBitTexte();
			ReadAddParameter();

			// alle Programmer aus DataTable m_ProgDT entnehmen und in PictureBox eintragen
			if (m_ProgDT != null)
			{
				byte nIfcNr = 0;
				ushort nAddr = 0;

				// Each m_ProgDT row with a matching DeviceControl (m_IfcNr and m_usAddr) leads to
				// one add call. That call uses the current m_bInitDone state, and each row counts
				// one programmer on that device's control.
				foreach (DataRow drProg in m_ProgDT.Rows)
				{
					nIfcNr = 0;
					nAddr = 0;
					nIfcNr = TordeVel.DBUTILS.GetDbValue(nIfcNr, "IfcNo", drProg);
					nAddr = TordeVel.DBUTILS.GetDbValue(nAddr, "DevAddr", drProg);

					// Rows whose IfcNo is 0 or missing fall back to 0 and are skipped.
					if (nIfcNr > 0) 
					{
						foreach (Control ctrl in MiddlePN.Controls)
						{
							if (ctrl.GetType() == typeof(DeviceControl))
							{
								DeviceControl dev = (DeviceControl) ctrl;
								if (nIfcNr == dev.m_IfcNr && nAddr == dev.m_usAddr)
								{
									AddProgrammerDeviceToPictureBox((short)dev.m_deviceType, nAddr, dev, 0);
								}
							}
						}
					}
				}
			}

			if (m_ProgDTKS108 != null)
			{
				byte nIfcNr = 0;
				ushort nAddr = 0;

				foreach (DataRow drProg in m_ProgDTKS108.Rows)
				{
					nIfcNr = 0;
					nAddr = 0;
					nIfcNr = TordeVel.DBUTILS.GetDbValue(nIfcNr, "IfcNo", drProg);
					// KS108 rows ignore the address: the match uses m_DevIfcNr alone, and address
					// 0 is passed on.
					nAddr = 0;

					if (nIfcNr > 0) 
					{
						foreach (Control ctrl in MiddlePN.Controls)
						{
							if (ctrl.GetType() == typeof(DeviceControl))
							{
								DeviceControl dev = (DeviceControl) ctrl;
								if (nIfcNr == dev.m_DevIfcNr && nAddr == 0)
								{
									AddProgrammerDeviceToPictureBox((short)dev.m_deviceType, nAddr, dev, 0);
								}
							}
						}
					}
				}
			}
			if (m_ProgDT350x  != null)
			{
				byte nIfcNr = 0;
				ushort nAddr = 0;

				foreach (DataRow drProg in m_ProgDT350x.Rows)
				{
					nIfcNr = 0;
					nAddr = 0;
					nIfcNr = TordeVel.DBUTILS.GetDbValue(nIfcNr, "IfcNo", drProg);
					nAddr = TordeVel.DBUTILS.GetDbValue(nAddr, "DevAddr", drProg);

					if (nIfcNr > 0) 
					{
						foreach (Control ctrl in MiddlePN.Controls)
						{
							if (ctrl.GetType() == typeof(DeviceControl))
							{
								DeviceControl dev = (DeviceControl) ctrl;
								// Eurotherm rows match on the device interface number m_DevIfcNr
								// together with the address.
								if (nIfcNr == dev.m_DevIfcNr && nAddr == dev.m_usAddr)
								{
									AddProgrammerDeviceToPictureBox((short)dev.m_deviceType, nAddr, dev, 0);
								}
							}
						}
					}
				}
			}
		} // ReadProgrammerDatabase

		/// <summary>
		/// if Address of Device changed: Set Addrss in Programmer
		/// </summary>
		/// <param name="usOldAddr">
		/// Old Address of Device
		/// </param>
		/// <param name="usNewAddr">
		/// New Address of Device
		/// </param>
		/// <param name="nIfcNo">
		/// The  device interface number
		/// </param>
		private void ChangeDeviceAddressOfProgrammer(ushort usOldAddr, ushort usNewAddr, byte nIfcNo)
		{
			// Interface 0 is not updated at all.
			if (nIfcNo == 0)
			{
				return;
			}

			if (m_ProgDT != null && m_ProgDT.Rows.Count > 0)
			{
				// ToString("0") writes plain integers into the filter. For example, interface 3
				// and old address 7 give "IfcNo = 3 AND DevAddr = 7". The same filter is used for
				// all three tables, and each table's dirty flag is set only if a row actually
				// changed.
				string sFilter = "IfcNo = " + nIfcNo.ToString("0") + " AND DevAddr = " + usOldAddr.ToString("0");
				DataRow [] drs = m_ProgDT.Select(sFilter);
				foreach (DataRow dr in drs)
				{
					dr["DevAddr"] = usNewAddr;
					m_bProgDtChanged = true;
				}
			}
			if (m_ProgDTKS108 != null && m_ProgDTKS108.Rows.Count > 0)
			{
				string sFilter = "IfcNo = " + nIfcNo.ToString("0") + " AND DevAddr = " + usOldAddr.ToString("0");
				DataRow [] drs = m_ProgDTKS108.Select(sFilter);
				foreach (DataRow dr in drs)
				{
					dr["DevAddr"] = usNewAddr;
					m_bProgDtKS108Changed = true;
				}
			}
			if (m_ProgDT350x != null && m_ProgDT350x.Rows.Count > 0)
			{
				string sFilter = "IfcNo = " + nIfcNo.ToString("0") + " AND DevAddr = " + usOldAddr.ToString("0");
				DataRow [] drs = m_ProgDT350x.Select(sFilter);
				foreach (DataRow dr in drs)
				{
					dr["DevAddr"] = usNewAddr;
					m_bProg_ET_DtChanged = true;
				}
			}
			// search all programmer and change address
			foreach (Control ctrl in MiddlePN.Controls)
			{
				// Programmer controls on the panel get the new address too, so later matches by
				// interface and address still find them.
				if (ctrl.GetType() == typeof(ProgrammerControl))
				{
					ProgrammerControl dev = (ProgrammerControl) ctrl;
					if (nIfcNo == dev.m_IfcNr && usOldAddr == dev.m_usAddr)
					{
						dev.m_usAddr = usNewAddr;
					}
				}
			}
		} // ChangeDeviceAddressOfProgrammer
	}
	#endregion
}
