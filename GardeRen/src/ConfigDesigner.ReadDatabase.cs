using System;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Data.OleDb;
using System.Data;
using TordeVel;

namespace GardeRen
{
	public partial class ConfigDesigner : System.Windows.Forms.Form
	{
		private void ConfigDesigner_Load(object sender, System.EventArgs e)
		{
			// m_bInitDone stays false while the project loads, and is set to true even when
			// initialisation fails.
			m_bInitDone = false;
			if(InitDesigner() == true)
			{
				m_szProjectName = m_cnfData.szName;
				ProjectNameEvent?.Invoke(m_szProjectName);			
				ReadConfigDatabase();
				ReadLastPID();
			}
			else
			{
				// Without a valid configuration the toolbox and activation stay disabled, and no
				// database is opened.
				ToolboxMI.Enabled = false;
				ActivateConfigTLB.Enabled = false;
			}
			m_bInitDone = true;
		}
		private void ChangeTextInMainMenu(PELRAVELResources r)
		{
			FileMI.Text = r.GetString("FileMI");
			HelpMI.Text = r.GetString("HelpMI");
			ExitMI.Text = r.GetString("ExitMI");
			AboutMI.Text = r.GetString("AboutMI");
			LicenseMI.Text = r.GetString("LicenseMI");
			ImportMI.Text = r.GetString("ImportMI");
		}
		private void ChangeTextInContextMenus(PELRAVELResources r)
		{
			addItemMI.Text = r.GetString("addItemMI");
			copyItemMI.Text = r.GetString("copyItemMI");
			deleteItemMI.Text = r.GetString("deleteItemMI");
			SearchAndReplaceMI.Text = r.GetString("SearchAndReplaceMI");
			addProgrammerMI.Text = r.GetString("addProgrammerMI");
			CopyProgrammerMI.Text = r.GetString("CopyProgrammerMI");
			DelProgrammerMI.Text = r.GetString("DelProgrammerMI");
		}
		private bool InitDesigner()
		{
			ProgramConfig pc = new ProgramConfig();

			if(pc.Init(ref m_ConfigData,Application.StartupPath,CONSTANTS.GetSwType(),m_CultureString) == true)
			{
				m_cnfData = m_ConfigData.CnfData;
				ResetToInit();
				return true;
			}
			else
				return false;
		}
		/// <summary>
		/// Sets every adapter and table back to null, which makes the following Read* calls reload
		/// from the database instead of reusing cached tables.
		/// </summary>
		private void ResetToInit()
		{
			// all user elements 
			MiddlePN.Controls.Clear();
			// no toolbox
			toolboxPN.Width = 4;
			// no details
			BottomPN.Height = 4;
			// no programmer
			RightPN.Width = 4;
			splitterRight.Visible = false;
			SaveTLB.Enabled = false;
			saveProjectMI.Enabled = false;

			// initialize database objects to start state
			m_daDev = null;
			m_dtDev = null;
			m_bDevTableChanged = false;
	
			m_daItem = null;
			m_dtItem = null;
			m_drArrItem = null;
			m_bItemTableChanged = false;

			m_daIfc = null;
			m_dtIfc = null;
			m_drArrIfc = null;
			m_bIfcTableChanged = false;

			m_daComP = null;
			m_dtComP = null;
			m_drArrComP = null;
			m_bComPortTableChanged = false;

			m_daPbus = null;
			m_dtPbus = null;
			m_drArrPbus = null;
			m_bPbusTableChanged = false;

			m_daPid = null;
			m_dtPid = null;
			m_drPid = null;
			m_bPidTableChanged = false;

			m_daVersion = null;
			m_dtVersion = null;
			m_bVersionTableChanged = false;

			ResetProgrammerToInit();

		}
		/*
		 * ReadConfigDatabase
		 * - opens config databse
		 * - reads all data from devices and items table
		 * - parse thru all data
		 *   - if device is new add a new interface control to picture box
		 *   - if device is new on interface add a new device control to picture box
		 * - close configuration database
		 */
		private void ReadConfigDatabase()
		{			
			string szConnectString;
			byte ucIfcNr, ucPrevIfcNr = 255;
			short usAddr, usFamily, usPrevFamily=-1, usPrevId = -1;
			short usCoding;
			IfcControl dlg=null, dlgIfc = null;
			string szIAdr, szDescription=null; 
			bool b_IsDasHmi = false;

			// The database file is <base dir>\<data dir>\<project name>.cdb; this path becomes the
			// Jet data source.
			szConnectString = m_cnfData.szBaseDir + @"\" + m_cnfData.szDataDir + @"\" + m_cnfData.szName + ".cdb";

			this.Cursor = Cursors.WaitCursor;
			try
			{
				// open database
				m_conn = @"Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + szConnectString + ";";

				// read devices from database table
				ReadDevice();

				// read items from database table
				ReadDeviceItems();

				// read interface from database table
				ReadInterface();

				// read pid from database table
				ReadLastPID();

				// read version from database table
				ReadVersion();

				// loop throu all devices
				
				// last interface (universal number)
				ucPrevIfcNr = 255;
				// last address
				usPrevId = -1;
				usFamily = -1;
				// last device family
				usPrevFamily = -1;
				// last object
				dlg = null;
				// last interface
				dlgIfc = null;

				szIAdr = null;
				szDescription = null;
				b_IsDasHmi = false;
				ImportTLB.Enabled = true;
				ImportMI.Enabled = true;
				ImportProgEdMI.Enabled = true;

				// Rows come ordered by Interfacenummer, Adresse, GeraeteFamilie (see ReadDevice),
				// so a change of interface or address between consecutive rows is what starts a
				// new interface or device control; rows with the same interface and address add no
				// further control unless the family is 15.
				for(Int32 lNum = 0;lNum < m_dtDev.Rows.Count;lNum++)
				{
					DataRow dataRow = m_dtDev.Rows[lNum];
						
					// parse through all data rows
					if(dataRow.RowState != DataRowState.Deleted)
					{
						// get new data from db
                        ucIfcNr = (byte)(Int16)dataRow["Interfacenummer"];
                        // usFamily holds the previous row's family and is passed as the default,
                        // so a null GeraeteFamilie keeps that earlier value.
                        usFamily = DBUTILS.GetDbValue(usFamily, "GeraeteFamilie", dataRow);
						szIAdr = null;
						// if ifc number changes or new device family from aif
						if(ucIfcNr > 0)
						{
							// For family 15 the previous interface number is overwritten with the
							// current one, so the interface-change branch below is skipped and the
							// device is added to the family 15 interface control created earlier
							// (dlgIfc) instead of a new one. ucPrevIfcNr is a byte, so the >= 0
							// test always holds.
							if(b_IsDasHmi == true || usFamily == usPrevFamily)
							{
								if(usFamily == 15)
								{
									if(ucPrevIfcNr >= 0)
										ucPrevIfcNr = ucIfcNr;
									if(dlgIfc != null)
										dlg = dlgIfc;
								}
							}
							if(ucIfcNr != ucPrevIfcNr)
							{
								byte b_Ifc;
								// check interfacenumber
								b_Ifc = 1;
								// Schnittstelle defaults to 1 and the IP address stays null when
								// the Interfaces table has no row for this number.
								DataRow []dr = m_dtIfc.Select("Nr=" + ucIfcNr.ToString());
								if(dr.Length > 0) 
								{
									b_Ifc = Convert.ToByte(dr[0]["Schnittstelle"]);
									szIAdr = DBUTILS.GetDbValue("000:000:000:000","IpAdresse",dr[0]);
									
								}
								// Only the first family 15 row creates an interface control, and
								// it is given number 0, so all family 15 devices share it;
								// b_IsDasHmi keeps the shared path active for later rows.
								if(usFamily == 15)
								{
									b_IsDasHmi = true;
									dlg = AddIfcControlToPictureBox(GetInterfaceTypeForIFC(ucIfcNr), 0, b_Ifc);
									dlgIfc = dlg;
								}
								else
								{
									dlg = AddIfcControlToPictureBox(GetInterfaceTypeForIFC(ucIfcNr), ucIfcNr, b_Ifc);
								}
								usAddr = (short)dataRow["Adresse"];
								usCoding = (short)dataRow["GeraeteCodierung"];
								szDescription = DBUTILS.GetDbValue("","GeraeteBeschreibung",dataRow);
								AddDeviceControlToPictureBox(usCoding,(ushort)usAddr,dlg,szIAdr,ucIfcNr,szDescription);
								usPrevId = usAddr;
							}
							else
							{
								usAddr = (short)dataRow["Adresse"];
								usCoding = (short)dataRow["GeraeteCodierung"];
								szDescription = DBUTILS.GetDbValue("","GeraeteBeschreibung",dataRow);
								// Family 15 rows always add a device, even at a repeated address,
								// and first look up the IP address of their own interface, because
								// they all sit on one shared control.
								if(usAddr != (int)usPrevId || (usFamily == 15))
								{
									if(usFamily == 15)
									{
										DataRow []dr = m_dtIfc.Select("Nr=" + ucIfcNr.ToString());
										if(dr.Length > 0) 
										{
											szIAdr = DBUTILS.GetDbValue("000:000:000:000","IpAdresse",dr[0]);
										}
									}
									AddDeviceControlToPictureBox(usCoding,(ushort)usAddr,dlg,szIAdr,ucIfcNr,szDescription);
								}
								usPrevId = usAddr;
							}
							ucPrevIfcNr = ucIfcNr;
							usPrevFamily = usFamily;
							// Import stays enabled only while no device with an interface number
							// above 0 has been found, so it is offered only for an empty
							// configuration.
							ImportTLB.Enabled = false;
							ImportMI.Enabled = false;
							ImportProgEdMI.Enabled = false;
						}
					}
				}
				// read definitions and programs for programmer
				ReadProgrammerDatabase();
				MiddlePN.AutoScrollPosition = new Point(0,0);
			}
			catch(Exception x)
			{
				// finish with beep
				this.Cursor = Cursors.Default;
				MESSAGE.Exception(x.Message);
				return;
			}
			this.Cursor = Cursors.Default;
		}
		// end ReadConfigDatabase

		/*
		 * ReadInterface
		 * - reads the interface table from database
		 * - update of output m_dtIfc
		 */
		private void ReadInterface()
		{
			string sqlString = @"SELECT * FROM Interfaces ORDER BY Nr";
        
			try
			{
				// setup the data adaptor if not already done
				if(m_daIfc == null)
				{
					sqlString = @"SELECT * FROM Interfaces ORDER BY Nr";
					m_daIfc = new OleDbDataAdapter(sqlString,m_conn);
					m_dtIfc = new DataTable("Interfaces");
					
					// read data from database into data table
					m_daIfc.Fill(m_dtIfc);

					// setup commands for updates etc.
					OleDbCommandBuilder cb = new OleDbCommandBuilder(m_daIfc);
					m_daIfc.InsertCommand = cb.GetInsertCommand();
					m_daIfc.DeleteCommand = cb.GetDeleteCommand();
					m_daIfc.UpdateCommand = cb.GetUpdateCommand();
				}
				if(m_daComP == null)
				{
					sqlString = @"SELECT * FROM Comports ORDER BY ComPort";
					m_daComP = new OleDbDataAdapter(sqlString,m_conn);
					m_dtComP = new DataTable("Interfaces");
					
					// read data from database into data table
					m_daComP.Fill(m_dtComP);

					// setup commands for updates etc.
					OleDbCommandBuilder cb = new OleDbCommandBuilder(m_daComP);
					m_daComP.InsertCommand = cb.GetInsertCommand();
					m_daComP.DeleteCommand = cb.GetDeleteCommand();
					m_daComP.UpdateCommand = cb.GetUpdateCommand();
				}
				if(m_daPbus == null)
				{
					sqlString = @"SELECT * FROM Profibus ORDER BY Nr";
					m_daPbus = new OleDbDataAdapter(sqlString,m_conn);
					m_dtPbus = new DataTable("Interfaces");
					
					// read data from database into data table
					m_daPbus.Fill(m_dtPbus);

					// setup commands for updates etc.
					OleDbCommandBuilder cb = new OleDbCommandBuilder(m_daPbus);
					m_daPbus.InsertCommand = cb.GetInsertCommand();
					m_daPbus.DeleteCommand = cb.GetDeleteCommand();
					m_daPbus.UpdateCommand = cb.GetUpdateCommand();
				}
			}
			catch(Exception x)
			{
				MESSAGE.Exception(x.Message);
				return;
			}
		}
		//end ReadInterface

		private void ReadLastPID()
		{
			string sqlString = @"SELECT * FROM PID";
        
			try
			{
				// setup the data adaptor if not already done
				if(m_daPid == null)
				{
					sqlString = @"SELECT * FROM PID";
					m_daPid = new OleDbDataAdapter(sqlString,m_conn);
					m_dtPid = new DataTable("PID");
					
					// read data from database into data table
					m_daPid.Fill(m_dtPid);

					// m_drPid stays null when the PID table is empty.
					if(m_dtPid.Rows.Count > 0)
						m_drPid = m_dtPid.Rows[0];

					// setup commands for updates etc.
					OleDbCommandBuilder cb = new OleDbCommandBuilder(m_daPid);
					// Only an update command is built, so PID rows can be changed but not added or
					// deleted through this adapter.
					m_daPid.UpdateCommand = cb.GetUpdateCommand();
				}
			}
			catch(Exception x)
			{
				MESSAGE.Exception(x.Message);
				return;
			}
		}
		private void ReadVersion()
		{
			string sqlString = @"SELECT * FROM VersionInfo";
        
			// check for current version
			// if db version is < 1.2.1, so show dialog for update
			// if user set yes db is changed to new modbus schreiben lesen flächen standard
			try
			{
				// setup the data adaptor if not already done
				if(m_daVersion == null)
				{
					m_daVersion = new OleDbDataAdapter(sqlString,m_conn);
					m_dtVersion = new DataTable("VersionInfo");
					
					// read data from database into data table
					m_daVersion.Fill(m_dtVersion);

					// With an empty VersionInfo table no check is made, and m_bOldModbusFormat
					// keeps whatever value it had before.
					if(m_dtVersion.Rows.Count <= 0)
						return;
					// setup commands for updates etc.
					OleDbCommandBuilder cb = new OleDbCommandBuilder(m_daVersion);
					m_daVersion.UpdateCommand = cb.GetUpdateCommand();

					// check for the correct version
					DataRow dr;
					dr = m_dtVersion.Rows[0];
					Int32 lMajor = DBUTILS.GetDbValue(0, "MAJORVER", dr);
					Int32 lMinor = DBUTILS.GetDbValue(0, "MINORVER", dr);
					Int32 lBuilder = DBUTILS.GetDbValue(0, "PATCHLEVEL", dr);
					string szVersion = DBUTILS.GetDbValue("", "VersionString", dr);
					// versions < 1.2.1 must be converted
					if(lMajor < 1 || (lMajor == 1 && lMinor < 2))
					{
						string szMsg = "Konfigurationsdatenbank Version: " + szVersion + " sollte auf Version 1.2.1 konvertiert werden. Soll es gemacht werden?";
						string szTit = "Datenbankprüfung";
						// Any culture string that does not contain "de" gets the English text.
						if(m_CultureString.IndexOf("de") == -1)
						{
							szTit = "Check of database";
							szMsg = "Configuration database version: " + szVersion + " should be converted to version 1.2.1. Start conversion?";
						}
						DialogResult dlgResult = MessageBox.Show(szMsg,szTit,MessageBoxButtons.YesNo,MessageBoxIcon.Question);
						if(dlgResult == DialogResult.Yes)
						{
							// convert database
							m_bOldModbusFormat = false;
							// change modbus parameters in items
							short sFam;
							byte ucType;
							short sCoding;
							int lPara;

							foreach(DataRow drItem in m_dtItem.Rows)
							{
								sFam = DBUTILS.GetDbValue((short)0, "GeraeteFamilie", drItem);
								ucType = IFCTYPE.GetFamilyType(sFam);
								// Only families whose type is 5 or 15 hold the old Modbus
								// parameter codes.
								if(ucType == 5 || ucType == 15)
								{
									// get coding
									sCoding = DBUTILS.GetDbValue((short)0, "GeraeteCodierung",drItem);
									// don't change for AS510
									if(sCoding != 0x29)
									{
										// change modbus parameters
										lPara = DBUTILS.GetDbValue(0, "DeviceParameter4", drItem);

										// Mapping of the old DeviceParameter4 codes to the new
										// ones: 1→2, 4→3, 2→0x46, 3→6, and any other value becomes
										// 0.
										if(lPara == 1)
											lPara = 2;

										else if(lPara == 4)
											lPara = 3;
										else if(lPara == 2)
											lPara = 0x46;
										else if(lPara == 3)
											lPara = 6;
										else lPara = 0;
										// Changes stay in the DataTable; nothing is written until
										// the user saves, which is why the save actions are
										// enabled below.
										drItem["DeviceParameter4"] = lPara;
										m_bItemTableChanged = true;
									}
								}
							}

							lMajor = 1;
							lMinor = 2;
							lBuilder = 1;
							szVersion = "1.2.1";
							dr["MAJORVER"] = lMajor;
							dr["MINORVER"] = lMinor;
							dr["PATCHLEVEL"] = lBuilder;
							dr["VersionString"] = szVersion;
							m_bVersionTableChanged = true;
							// update database
							SaveTLB.Enabled = true;
							saveProjectMI.Enabled = true;
						}
						else
							m_bOldModbusFormat = true;
					}
					else
						m_bOldModbusFormat = false;
				}
			}
			catch(Exception x)
			{
				MESSAGE.Exception(x.Message);
				return;
			}
		}
		//end ReadVersion

		/*
		 * ReadDevice
		 * - reads the devices table from database
		 * - update of output m_dtDev
		 */
		private void ReadDevice()
		{
			string sqlString = @"SELECT * FROM Devices ORDER BY Interfacenummer,Adresse,GeraeteFamilie";
			try
			{

				// setup the data adaptor if not already done
				if(m_daDev == null)
				{
					m_daDev = new OleDbDataAdapter(sqlString,m_conn);
					m_dtDev = new DataTable("Devices");
	
					// read data from database into data table
					m_daDev.Fill(m_dtDev);

					// setup commands for updates etc.
					OleDbCommandBuilder cb = new OleDbCommandBuilder(m_daDev);
					m_daDev.InsertCommand = cb.GetInsertCommand();
					m_daDev.DeleteCommand = cb.GetDeleteCommand();
					m_daDev.UpdateCommand = cb.GetUpdateCommand();				
				}
			}
			catch(Exception x)
			{
				MESSAGE.Exception(x.Message);
				return;
			}
		}
		//end	ReadDevice

		/*
		 * ReadDeviceItems
		 * - reads the items table from database
		 * - update of output m_dtItem
		 */
		private void ReadDeviceItems()
		{
			// The leading named columns are followed by *, so those columns appear twice in the
			// result; the grids depend on the named ones coming first.
			string sqlString = @"SELECT Hierachie,ItemName,GeraeteFamilie,Interfacenummer,Adresse,Beschreibung,* FROM Items ORDER BY Itemname";
			try
			{
				// setup the data adaptor if not already done
				if(m_daItem == null)
				{
					m_daItem = new OleDbDataAdapter(sqlString,m_conn);
					m_dtItem = new DataTable("Items");
	
					// read data from database into data table
					m_daItem.Fill(m_dtItem);

					// setup commands for updates etc.
					OleDbCommandBuilder cb = new OleDbCommandBuilder(m_daItem);
					m_daItem.InsertCommand = cb.GetInsertCommand();
					m_daItem.DeleteCommand = cb.GetDeleteCommand();
					m_daItem.UpdateCommand = cb.GetUpdateCommand();				
				}
			}
			catch(Exception x)
			{
				MESSAGE.Exception(x.Message);
				return;
			}
		}
		//end	ReadDeviceItems

		/*
		 * ReadDeviceToFlexGrid
		 * inputs:
		 * - interface number
		 * - device address
		 */
		private void ReadDeviceToFlexGrid(short nIfcNr,ushort usAddr)
		{
			// read actual data from db
			ReadDeviceItems();

			try
			{
				// m_bReadToFgIsActiv is set for the whole grid fill and cleared on both success
				// and failure, so anything that checks it can skip events raised by the filling.
				m_bReadToFgIsActiv = true;

				// creat filter expression for data view
				string szFilterExpr;
				// UInt16.MaxValue stands for all addresses: only the interface filter is used.
				// Family 999 rows are always left out.
				if(usAddr != UInt16.MaxValue)
					szFilterExpr = @"Interfacenummer = "+nIfcNr.ToString() + @" AND Adresse = "+usAddr.ToString()+ @" AND GeraeteFamilie <> 999";
				else
					szFilterExpr = @"Interfacenummer = "+nIfcNr.ToString()+ @" AND GeraeteFamilie <> 999";

				// display devices definitions
				cfgFG2 = new ConfigFG(c1FG2, m_CultureString,m_bOldModbusFormat);
				cfgFG4x = new ConfigFG(c1FG4, m_CultureString,m_bOldModbusFormat);
				((C1.Win.C1FlexGrid.C1FlexGridBase)c1FG2).Clear();
				c1FG2.Visible = false;
				label1.Visible = true;
				((C1.Win.C1FlexGrid.C1FlexGridBase)c1FG4).Clear();
				c1FG4.Visible = false;
				cfgFG4x.SetDevicesToGrid(m_dtDev,szFilterExpr);
				c1FG4.Visible = true;


				// display items definitions
				m_drArrItem = cfgFG2.SetItemsToGrid(m_dtItem,szFilterExpr);
				if(C1FG_Prog != null)
				{
					((C1.Win.C1FlexGrid.C1FlexGridBase)C1FG_Prog).Clear();
					C1FG_Prog.Visible = false;
				}
				c1FG2.Visible = true;

				m_bReadToFgIsActiv = false;
			}
			catch(Exception x)
			{
				MESSAGE.Exception(x.Message);
				m_bReadToFgIsActiv = false;
			}
		}
		// end ReadDeviceToFlexGrid

		/*
		 * ReadItemToFlexGrid
		 * inputs:
		 * - item database id
		 */
		private void ReadItemToFlexGrid(int nPid)
		{
			try
			{
				m_bReadToFgIsActiv = true;

				// creat filter expression for data view
				string szFilterExpr = @"PID = "+nPid.ToString();

				// display item definitions
				cfgFG1 = new ConfigFG(c1FG1,m_CultureString,m_bOldModbusFormat);
				c1FG1.Visible = false;
				c1FG3.Visible = false;
				cfgFG1.SetSingleItemToGrid(m_dtItem,szFilterExpr);
				c1FG1.Visible = true;
				m_c1FG1Mode = 1;
				m_bReadToFgIsActiv = false;
			}
			catch(Exception x)
			{
				MESSAGE.Exception(x.Message);
				m_bReadToFgIsActiv = false;
			}
		}
		// end ReadItemToFlexGrid

		/*
		 * ReadInterfaceToFlexGrid
		 * inputs:
		 * - Ifc number
		 * inputs:
		 *  - read para from database
		 *  - show them on the screen
		 */
		private void ReadInterfaceToFlexGrid(short nIfcNr)
		{
			try
			{
				m_bReadToFgIsActiv = true;
				// read actual data from db
				ReadInterface();
				// creat filter expression for data view
				string szFilterExpr = @"Nr = "+nIfcNr.ToString();

				// display interface definitions
				cfgFG1 = new ConfigFG(c1FG1, m_CultureString,m_bOldModbusFormat);
				c1FG1.Visible = false;
				c1FG3.Visible = false;
				m_drArrIfc = cfgFG1.SetSingleComParaToGrid(m_dtIfc,szFilterExpr,"IFC",0);
				c1FG1.Visible = true;
				
				m_c1FG1Mode = 0;
				if(m_drArrIfc.Length > 0)
				{
					DataRow dr = m_drArrIfc[0];
					byte ucIfcType = Convert.ToByte(dr["Protokoll"]);
					byte ucSchnitt = Convert.ToByte(dr["Schnittstelle"]);
					
					// display com port parameters
					cfgFG3 = new ConfigFG(c1FG3, m_CultureString,m_bOldModbusFormat);
					switch(ucIfcType)
					{
						case 0:
						case 1:
						case 2:
						case 5:
							// Serial protocol types use a port from 1 to 8; an out of range value
							// falls back to port 1 and hides the port grid, and the grid is still
							// filled.
							if(ucSchnitt < 1 || ucSchnitt > 8)
							{
								ucSchnitt = 1;
								c1FG3.Visible = false;
							}
							else
								c1FG3.Visible = true;
							szFilterExpr = @"ComPort = "+ucSchnitt.ToString();						
							m_drArrComP = cfgFG3.SetSingleComParaToGrid(m_dtComP,szFilterExpr,"COMPORT",ucIfcType);
							m_c1FG3Mode = 0;
							break;
						case 4:
						case 7:
						case 9:
						case 17:
						case 18:
							// Bus protocol types allow 1 to 4 and fall back to 1, but their grid
							// stays visible.
							if(ucSchnitt < 1 || ucSchnitt > 4)
							{
								ucSchnitt = 1;
							}
							szFilterExpr = @"Nr = "+ucSchnitt.ToString();						
							m_drArrPbus = cfgFG3.SetSingleComParaToGrid(m_dtPbus,szFilterExpr,"PBUS",ucIfcType);
							c1FG3.Visible = true;
							m_c1FG3Mode = 1;
							break;
						case 15:
							// change ip address in device control if interface ip address has changed
							if(m_ActiveControl != null && m_ActiveControl.GetType() == typeof(DeviceControl))
							{
								DeviceControl dlg = (DeviceControl)m_ActiveControl;
								if(nIfcNr == dlg.m_DevIfcNr)
								{
									string szIp = DBUTILS.GetDbValue("000.000.000.000","IpAdresse",dr);
									if(szIp != dlg.m_IpAddress)
										dlg.ChangeIpAddr(szIp);
								}
							}
							break;
					}
				}
				m_bReadToFgIsActiv = false;
			}
			catch(Exception x)
			{
				MESSAGE.Exception(x.Message);
				m_bReadToFgIsActiv = false;
			}
		}
		// end ReadInterfaceToFlexGrid
		/*
		 * CheckIfcParameterInDatabase
		 * inputs: ifc => interface control
		 *  - security net against DAS-PRO differences betwewn database set and database
		 *  - checkes if interface parameter in database are equal parameters in control
		 *  - if difference sets new parameters into database
		 * 
		 */
		private void CheckIfcParameterInDatabase(IfcControl ifc)
		{
			// read actual data from db
			ReadInterface();
			if(m_dtIfc != null)
			{
				byte bIfcNr = ifc.m_IfcNr;
				// create filter expression for data view
				string szFilter = @"Nr = "+bIfcNr.ToString();
				try
				{
					DataRow [] drIfc;
					drIfc = m_dtIfc.Select(szFilter);

					// found ifc in configuraion
					if(drIfc.Length == 1)
					{
						DataRow dr = drIfc[0];
						byte bType = (byte)dr["Protokoll"];
						// error in configuration
						if(bType != ifc.m_ifcType)
						{
							dr["Protokoll"] = ifc.m_ifcType;
							dr["IPAdresse"] = "000:000:000:000";
							dr["Port"] = 0;
							dr["BlockAdresse"] = 0;
							dr["OPCServer"] = "";
							dr["OPCNode"] = "";
							// check for new interface parameters
							switch(ifc.m_ifcType)
							{
								case 3:
								case 6:
								case 8:
									IFCPARAMETER ifcPara = ifc.m_ifcPara;
									dr["IPAdresse"] = ifcPara.IpAdresse;
									dr["Port"] = ifcPara.Port;
									break;
							}
							m_bIfcTableChanged = true;
							// update database
							SaveTLB.Enabled = true;
							saveProjectMI.Enabled = true;
						}
					}
					// no interface added
					else if(drIfc.Length < 1)
					{
						DataRow drNew = m_dtIfc.NewRow();
						IFCPARAMETER ifp = ifc.m_ifcPara;

						// Nr comes from the control, so a second call finds this row and adds no
						// duplicate.
						drNew["Nr"] = bIfcNr;
						drNew["Protokoll"] = ifc.m_ifcType;
						if(string.IsNullOrEmpty(ifp.IpAdresse))
							drNew["IPAdresse"] = "000.000.000.000";
						else
							drNew["IPAdresse"] = ifp.IpAdresse;
						drNew["Port"] = ifp.Port;
						drNew["BlockAdresse"] = 0;
						drNew["OPCServer"] = "";
						drNew["OPCNode"] = "";
						drNew["Timeout"] = 500;
						drNew["Retries"] = 1;

						drNew["Schnittstelle"] = 0;
						m_dtIfc.Rows.Add(drNew);

						m_bIfcTableChanged = true;
						// update database
						SaveTLB.Enabled = true;
						saveProjectMI.Enabled = true;
					}
				}
				catch(Exception x)
				{
					MESSAGE.Exception(x.Message);
					return;
				}
			}
		}
	}
}
