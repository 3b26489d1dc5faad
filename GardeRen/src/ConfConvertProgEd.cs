/*
 * Converts the old program editor's configuration from a Jet database into the new database
 * layout. ReadOldProgrammerConfig must run first. It loads the Programmgeber, ProgSpuren,
 * Programme and ProgBitText tables into the four arrays. It also builds two lookups: an interface
 * number per COM port string, and a device address per programmer number. WriteNewStandardFile
 * then fills the Devices, Interfaces, Comports, Items and PID tables of the destination file.
 * WriteToNewProgrammerFile copies the programmer tables into a sibling "_Progr.cdb" file, and
 * ConvertProgramFiles rewrites each programmer's segment database into a new .cdb file. Every
 * write skips programmers whose Device string gives DEVICETYPE code 0. Exceptions are shown in a
 * message box, and the bool methods then return false.
 */
using System;
using System.Data;
using System.Data.OleDb;
using TordeVel;
using System.Windows.Forms;        //for error message out
using System.Collections;

namespace GardeRen
{
	/// <summary>
	/// Konvertiert die Konfiguration des alten Programmeditors.
	/// </summary>
	public class ConfConvertProgEd
	{
		#region Private member
		private OleDbDataReader		m_Reader;
		private string				m_Source;
		private string				m_Destination;
		private MSIResources		m_Res = null;
		/// <summary>
		/// Filled in source-table order by ReadOldProgrammerConfig; every write and convert method
		/// loops over this array, so reading must come first.
		/// </summary>
		private PROGRAMMEROLD[]		m_OldProgrammer = null;
		/// <summary>
		/// Track, program and bit-text rows are only read when at least one programmer row exists;
		/// otherwise these arrays stay null.
		/// </summary>
		private PROGSPURENOLD[]		m_OldProgSpuren = null;
		private PROGPARAOLD[]		m_OldProgPara = null;
        private PROGBITSOLD[]       m_OldProgBits = null;

		/// <summary>
		/// Passed on to MSIResources, MSIItemDB and DatabaseAccess so that all created objects use
		/// the same culture.
		/// </summary>
		private string				m_CultureString = "de";
		/// <summary>
		/// Supplies szBaseDir and szDataDir, which ConvertProgramFiles uses to resolve relative
		/// program directories.
		/// </summary>
		private MSICONFIGSTRUCT		m_ConfigData;

		/// <summary>
		/// Maps each distinct ComPort string to an interface number, numbered from 1 in order of
		/// first appearance; e.g. ports COM3, COM1, COM3 give COM3→1 and COM1→2, while the keys
		/// themselves iterate in string order.
		/// </summary>
		private SortedList			m_Ifc = new SortedList();
		/// <summary>
		/// Maps Programmgeber_nr to the Dev_Address of the first track row read for that
		/// programmer; later tracks of the same programmer do not change it.
		/// </summary>
		private SortedList			m_DevAddr = new SortedList();
		#endregion

		#region Constructor/Destructor
		/// <summary>
		/// Constructor
		/// </summary>
		public ConfConvertProgEd(string sourceFile,string destFile,string szCultureString,
									MSICONFIGSTRUCT	confData)
		{
			// Only stores the arguments and builds the resource object; no database is opened
			// until one of the public methods is called.
			m_ConfigData = confData;
			m_Source = sourceFile;
			m_Destination = destFile;
			m_CultureString = szCultureString;
			m_Res = new MSIResources(m_CultureString);
		}
		#endregion
		#region Public methods

		/// <summary>
		/// Reads the four old tables from m_Source into the member arrays and fills m_Ifc and
		/// m_DevAddr. Returns true once the programmer table was filled, even if it has no rows,
		/// and false after any exception. Calling it twice appends to the existing lookups instead
		/// of clearing them.
		/// </summary>
		public bool ReadOldProgrammerConfig()
		{
			OleDbConnection dbCon = null;
			string szQueryBasePara = "SELECT * FROM Programmgeber";
			OleDbDataAdapter dataAdapter = null;
			DataSet dSet = new DataSet();
			// Ordering by Prog_ID makes the array order, and so the first-seen order that sets
			// interface numbers, follow the programmer IDs.
			szQueryBasePara += " ORDER BY Prog_ID";
			try
			{
				// The connection is never opened explicitly; DataAdapter.Fill opens and closes it
				// around each query.
				string con = "Provider=Microsoft.Jet.OLEDB.4.0;" + 
					"Data Source=" + m_Source;

				dbCon = new OleDbConnection(con);
				dataAdapter = new OleDbDataAdapter(szQueryBasePara,dbCon);
				dataAdapter.Fill(dSet,"Programmgeber");

				if (dSet.Tables.Count > 0)
				{
					DataRow dr;
					DataTable dTable = dSet.Tables[0];
					// erst mal Interfaces vorbereiten
					byte iface = 1;
					// Einzelne Programmgeber
					m_OldProgrammer = new PROGRAMMEROLD[dTable.Rows.Count];
					for (int i=0;i<dTable.Rows.Count;i++)
					{
						dr = dTable.Rows[i];
						m_OldProgrammer[i] = new PROGRAMMEROLD();
						// Each field's current value is passed to GetDbValue together with its
						// column name, and the returned value is stored back in the field.
						m_OldProgrammer[i].AccessType = DBUTILS.GetDbValue(m_OldProgrammer[i].AccessType,"AccessType",dr);
						m_OldProgrammer[i].Anz_Add = DBUTILS.GetDbValue(m_OldProgrammer[i].Anz_Add,"Anz_Add",dr);
						m_OldProgrammer[i].Anz_Segm = DBUTILS.GetDbValue(m_OldProgrammer[i].Anz_Segm,"Anz_Segm",dr);
						m_OldProgrammer[i].BaudRate = DBUTILS.GetDbValue(m_OldProgrammer[i].BaudRate,"BaudRate",dr);
						m_OldProgrammer[i].ComPort = DBUTILS.GetDbValue(m_OldProgrammer[i].ComPort,"ComPort",dr);
						m_OldProgrammer[i].DBFile = DBUTILS.GetDbValue(m_OldProgrammer[i].DBFile,"DBFile",dr);
						m_OldProgrammer[i].Device = DBUTILS.GetDbValue(m_OldProgrammer[i].Device,"Device",dr);
						m_OldProgrammer[i].DeviceType = DBUTILS.GetDbValue(m_OldProgrammer[i].DeviceType,"DeviceType",dr);
						m_OldProgrammer[i].Directory = DBUTILS.GetDbValue(m_OldProgrammer[i].Directory,"Directory",dr);
						m_OldProgrammer[i].Gradient = DBUTILS.GetDbValue(m_OldProgrammer[i].Gradient,"Gradient",dr);
						m_OldProgrammer[i].Gruppe = DBUTILS.GetDbValue(m_OldProgrammer[i].Gruppe,"Gruppe",dr);
						m_OldProgrammer[i].Name = DBUTILS.GetDbValue(m_OldProgrammer[i].Name,"Name",dr);
						m_OldProgrammer[i].Nr_a_spur = DBUTILS.GetDbValue(m_OldProgrammer[i].Nr_a_spur,"Nr_a_spur",dr);
						m_OldProgrammer[i].Nr_d_spur = DBUTILS.GetDbValue(m_OldProgrammer[i].Nr_d_spur,"Nr_d_spur",dr);
						m_OldProgrammer[i].Nr_Progs = DBUTILS.GetDbValue(m_OldProgrammer[i].Nr_Progs,"Nr_Progs",dr);
						m_OldProgrammer[i].Parity = DBUTILS.GetDbValue(m_OldProgrammer[i].Parity,"Parity",dr);
						m_OldProgrammer[i].Prog_ID = DBUTILS.GetDbValue(m_OldProgrammer[i].Prog_ID,"Prog_ID",dr);
						m_OldProgrammer[i].Show = DBUTILS.GetDbValue(m_OldProgrammer[i].Show,"Show",dr);
						m_OldProgrammer[i].Time = DBUTILS.GetDbValue(m_OldProgrammer[i].Time,"Time",dr);
						m_OldProgrammer[i].TimeBase = DBUTILS.GetDbValue(m_OldProgrammer[i].TimeBase,"TimeBase",dr);
						m_OldProgrammer[i].Username = DBUTILS.GetDbValue(m_OldProgrammer[i].Username,"Username",dr);
						// SortedList für die Interfaces mitführen
						if (!m_Ifc.ContainsKey(m_OldProgrammer[i].ComPort))
						{
							// Only a port's first occurrence takes a number, so programmers
							// sharing a port share one interface number, and iface counts distinct
							// ports only.
							m_Ifc.Add(m_OldProgrammer[i].ComPort,iface);
							iface++;
						}
					}
						
					// Die Programmgeberspuren
					if (m_OldProgrammer.Length > 0)
					{
						// Programmspuren
						szQueryBasePara = "SELECT * FROM ProgSpuren";
						// Tracks are sorted by programmer number so that each programmer's first
						// track row comes first when m_DevAddr is built below.
						szQueryBasePara += " ORDER BY Programmgeber_nr";
						dSet = new DataSet();
						dataAdapter = new OleDbDataAdapter(szQueryBasePara,dbCon);
						dataAdapter.Fill(dSet,"ProgSpuren");

						if (dSet.Tables.Count > 0)
						{
							dTable = dSet.Tables[0];
							// Einzelne Spuren
							m_OldProgSpuren = new PROGSPURENOLD[dTable.Rows.Count];
							for (int i=0;i<dTable.Rows.Count;i++)
							{
								dr = dTable.Rows[i];
								m_OldProgSpuren[i] = new PROGSPURENOLD();
								m_OldProgSpuren[i].Dev_Address = DBUTILS.GetDbValue(m_OldProgSpuren[i].Dev_Address,"Dev_Address",dr);
								m_OldProgSpuren[i].Dev_Channel = DBUTILS.GetDbValue(m_OldProgSpuren[i].Dev_Channel,"Dev_Channel",dr);
								m_OldProgSpuren[i].Gradient = DBUTILS.GetDbValue(m_OldProgSpuren[i].Gradient,"Gradient",dr);
								m_OldProgSpuren[i].MaxValue = DBUTILS.GetDbValue(m_OldProgSpuren[i].MaxValue,"MaxValue",dr);
								m_OldProgSpuren[i].MinValue = DBUTILS.GetDbValue(m_OldProgSpuren[i].MinValue,"MinValue",dr);
								m_OldProgSpuren[i].Name = DBUTILS.GetDbValue(m_OldProgSpuren[i].Name,"Name",dr);
								m_OldProgSpuren[i].Programmgeber_nr = DBUTILS.GetDbValue(m_OldProgSpuren[i].Programmgeber_nr,"Programmgeber_nr",dr);
								m_OldProgSpuren[i].Sprung = DBUTILS.GetDbValue(m_OldProgSpuren[i].Sprung,"Sprung",dr);
								m_OldProgSpuren[i].Spur_Nr = DBUTILS.GetDbValue(m_OldProgSpuren[i].Spur_Nr,"Spur_Nr",dr);
								m_OldProgSpuren[i].Spur_Typ = DBUTILS.GetDbValue(m_OldProgSpuren[i].Spur_Typ,"Spur_Typ",dr);
								m_OldProgSpuren[i].Time_scale = DBUTILS.GetDbValue(m_OldProgSpuren[i].Time_scale,"Time_scale",dr);
								// Keeps the first Dev_Address per programmer; e.g. tracks
								// (programmer 2, address 7) then (2, 9) store 2→7.
								if (!m_DevAddr.ContainsKey(m_OldProgSpuren[i].Programmgeber_nr))
								{
									m_DevAddr.Add(m_OldProgSpuren[i].Programmgeber_nr,m_OldProgSpuren[i].Dev_Address);
								}
							}
						}
						// Programme
						szQueryBasePara = "SELECT * FROM Programme";
						szQueryBasePara += " ORDER BY Programmgeber_nr";
						dSet = new DataSet();
						dataAdapter = new OleDbDataAdapter(szQueryBasePara,dbCon);
						dataAdapter.Fill(dSet,"Programme");

						if (dSet.Tables.Count > 0)
						{
							dTable = dSet.Tables[0];
							// Einzelne Programme
							m_OldProgPara = new PROGPARAOLD[dTable.Rows.Count];
							for (int i=0;i<dTable.Rows.Count;i++)
							{
								dr = dTable.Rows[i];
								m_OldProgPara[i] = new PROGPARAOLD();
								m_OldProgPara[i].Dev_Block_A_Sp1 = DBUTILS.GetDbValue(m_OldProgPara[i].Dev_Block_A_Sp1,"Dev_Block_A_Sp1",dr);
								m_OldProgPara[i].Dev_Block_A_Sp2 = DBUTILS.GetDbValue(m_OldProgPara[i].Dev_Block_A_Sp2,"Dev_Block_A_Sp2",dr);
								m_OldProgPara[i].Dev_Block_A_Sp3 = DBUTILS.GetDbValue(m_OldProgPara[i].Dev_Block_A_Sp3,"Dev_Block_A_Sp3",dr);
								m_OldProgPara[i].Dev_Block_A_Sp4 = DBUTILS.GetDbValue(m_OldProgPara[i].Dev_Block_A_Sp4,"Dev_Block_A_Sp4",dr);
								m_OldProgPara[i].Dev_Block_A_Sp5 = DBUTILS.GetDbValue(m_OldProgPara[i].Dev_Block_A_Sp5,"Dev_Block_A_Sp5",dr);
								m_OldProgPara[i].Dev_Block_A_Sp6 = DBUTILS.GetDbValue(m_OldProgPara[i].Dev_Block_A_Sp6,"Dev_Block_A_Sp6",dr);
								m_OldProgPara[i].Dev_Block_D_Sp1 = DBUTILS.GetDbValue(m_OldProgPara[i].Dev_Block_D_Sp1,"Dev_Block_D_Sp1",dr);
								m_OldProgPara[i].Dev_Block_D_Sp2 = DBUTILS.GetDbValue(m_OldProgPara[i].Dev_Block_D_Sp2,"Dev_Block_D_Sp2",dr);
								m_OldProgPara[i].Programm_Nr = DBUTILS.GetDbValue(m_OldProgPara[i].Programm_Nr,"Programm_Nr",dr);
								// The six A and two D block columns are kept per row here and are
								// split into separate rows by WriteToNewProgrammerFile.
								m_OldProgPara[i].Programmgeber_nr = DBUTILS.GetDbValue(m_OldProgPara[i].Programmgeber_nr,"Programmgeber_nr",dr);
							}
						}
						// ProgramBitTexts
						szQueryBasePara = "SELECT * FROM ProgBitText";
						szQueryBasePara += " ORDER BY Programmgeber_nr";
						dSet = new DataSet();
						dataAdapter = new OleDbDataAdapter(szQueryBasePara,dbCon);
						dataAdapter.Fill(dSet,"ProgBitText");

						if (dSet.Tables.Count > 0)
						{
							dTable = dSet.Tables[0];
							// Einzelne Bittexte
							m_OldProgBits = new PROGBITSOLD[dTable.Rows.Count];
							for (int i=0;i<dTable.Rows.Count;i++)
							{
								dr = dTable.Rows[i];
								m_OldProgBits[i] = new PROGBITSOLD();
								m_OldProgBits[i].Bit1 = DBUTILS.GetDbValue(m_OldProgBits[i].Bit1,"Bit1",dr);
								m_OldProgBits[i].Bit2 = DBUTILS.GetDbValue(m_OldProgBits[i].Bit2,"Bit2",dr);
								m_OldProgBits[i].Bit3 = DBUTILS.GetDbValue(m_OldProgBits[i].Bit3,"Bit3",dr);
								m_OldProgBits[i].Bit4 = DBUTILS.GetDbValue(m_OldProgBits[i].Bit4,"Bit4",dr);
								m_OldProgBits[i].Bit5 = DBUTILS.GetDbValue(m_OldProgBits[i].Bit5,"Bit5",dr);
								m_OldProgBits[i].Bit6 = DBUTILS.GetDbValue(m_OldProgBits[i].Bit6,"Bit6",dr);
								m_OldProgBits[i].Bit7 = DBUTILS.GetDbValue(m_OldProgBits[i].Bit7,"Bit7",dr);
								m_OldProgBits[i].Bit8 = DBUTILS.GetDbValue(m_OldProgBits[i].Bit8,"Bit8",dr);
								m_OldProgBits[i].Programmgeber_nr = DBUTILS.GetDbValue(m_OldProgBits[i].Programmgeber_nr,"Programmgeber_nr",dr);
								m_OldProgBits[i].Spur_Nr = DBUTILS.GetDbValue(m_OldProgBits[i].Spur_Nr,"Spur_Nr",dr);
							}
						}
					}

					// Reached whenever the first query yields a table; a row count of zero still
					// counts as success.
					return true;
				}
			}
			catch(System.Exception ex)
			{
				// Any failure in connecting, querying or reading shows the message and falls
				// through to return false; arrays filled before the error stay as they are.
				System.Windows.Forms.MessageBox.Show(ex.Message, 
					"Exception",
					System.Windows.Forms.MessageBoxButtons.OK, 
					System.Windows.Forms.MessageBoxIcon.Hand);
			}
			return false;
		}

		/// <summary>
		/// Adds converted device data to the destination database in five steps: Devices rows,
		/// Interfaces ports and protocols, Comports settings, Items rows and the PID counter. Each
		/// step fills a table, changes or adds rows, and saves them through builder-generated
		/// commands. Returns true after all steps ran and false when any step throws.
		/// </summary>
		public bool WriteNewStandardFile()
		{
			OleDbConnection		dbCon = null;
			string szQueryBasePara = "SELECT * FROM Devices";
			szQueryBasePara += " ORDER BY Interfacenummer,Adresse";
			OleDbDataAdapter	dataAdapter = null;
			DataSet				dSet = new DataSet();
			OleDbCommandBuilder	cmdBuilder;
			DataTable			dTable;
			DataRow				dRow;
			string szFile = m_Destination;

			try
			{
				string con = "Provider=Microsoft.Jet.OLEDB.4.0;" + 
					"Data Source=" + szFile;

				dbCon = new OleDbConnection(con);
				szQueryBasePara = "SELECT * FROM Devices";
				szQueryBasePara += " ORDER BY Interfacenummer,Adresse";
				dataAdapter = new OleDbDataAdapter(szQueryBasePara,dbCon);
				dataAdapter.Fill(dSet,"Devices");
				// The command builder derives INSERT, DELETE and UPDATE statements from the
				// SELECT, so the adapter's Update can write the added rows back.
				cmdBuilder = new OleDbCommandBuilder(dataAdapter);
				dataAdapter.InsertCommand = cmdBuilder.GetInsertCommand();
				dataAdapter.DeleteCommand = cmdBuilder.GetDeleteCommand();
				dataAdapter.UpdateCommand = cmdBuilder.GetUpdateCommand();
				
				if (dSet.Tables.Count > 0)
				{
					dTable = dSet.Tables[0];
					// Jetzt die Daten für jedes Device eintragen
					for (int i=0;i<m_OldProgrammer.Length;i++)
					{
						// Prog_ID is cast to short because the validity check and the m_DevAddr
						// lookup both take that type.
						short devType = (short)m_OldProgrammer[i].Prog_ID;
						// Nur gültige Programmer eintragen, 0 = nicht verfügbare Geräte
						if (CheckForValidProgrammer(devType) == true)
						{
							short devCode = DEVICETYPE.GetCode(m_OldProgrammer[i].Device);
							dRow = dTable.NewRow();
							// A programmer without any track row has no entry in m_DevAddr and
							// gets address 0.
							if (m_DevAddr.ContainsKey(devType))
							{
								dRow["Adresse"] = m_DevAddr[devType];
							}
							else
							{
								dRow["Adresse"] = 0;
							}
							// Every programmer's port was added to m_Ifc while reading, so the
							// lookup finds its interface number; 1 is used when the key is absent.
							if (m_Ifc.ContainsKey(m_OldProgrammer[i].ComPort))
							{
								dRow["Interfacenummer"] = m_Ifc[m_OldProgrammer[i].ComPort];
							}
							else
							{
								dRow["Interfacenummer"] = 1;
							}
							dRow["GeraeteCodierung"] = devCode;
							// The family depends on both the device code and the port number; see
							// GetFamilyType.
							dRow["GeraeteFamilie"] = GetFamilyType(devCode,m_OldProgrammer[i].ComPort);
							dRow["GeraeteBeschreibung"] = "";
							dRow["SymbolDatei"] = "";
							dTable.Rows.Add(dRow);
						}
					}
					// Update
					dataAdapter.Update(dTable);
					// AcceptChanges marks the saved rows as unchanged, so they are not inserted
					// again if the table were updated once more.
					dTable.AcceptChanges();
					dSet = new DataSet();
					// The Interfaces step only changes rows that already exist in the destination;
					// an interface number with no matching Nr row adds nothing.
					szQueryBasePara = "SELECT * FROM Interfaces";
					szQueryBasePara += " ORDER BY Nr";
					dataAdapter = new OleDbDataAdapter(szQueryBasePara,dbCon);
					dataAdapter.Fill(dSet,"Interfaces");
					cmdBuilder = new OleDbCommandBuilder(dataAdapter);
					dataAdapter.InsertCommand = cmdBuilder.GetInsertCommand();
					dataAdapter.DeleteCommand = cmdBuilder.GetDeleteCommand();
					dataAdapter.UpdateCommand = cmdBuilder.GetUpdateCommand();
				
					if (dSet.Tables.Count > 0)
					{
						dTable = dSet.Tables[0];
						// Interfaces eintragen
						foreach (string ifKey in m_Ifc.Keys)
						{
							// Den passenden Programmgeber zur Schnittstelle suchen
							for (int i=0;i<m_OldProgrammer.Length;i++)
							{
								// For each port, the first valid programmer on it decides the port
								// number and protocol of that interface.
								if (CheckForValidProgrammer((short)m_OldProgrammer[i].Prog_ID) == true &&
									m_OldProgrammer[i].ComPort == ifKey)
								{
									// Builds a filter such as "Nr=2" from the interface number
									// stored for this port in m_Ifc.
									System.Data.DataRow[] dRows = dTable.Select("Nr=" + ((byte)(m_Ifc[ifKey])).ToString());
									if (dRows.Length > 0)
									{
										dRow = dRows[0];
										// Ports without "COM" in their name are skipped, so their
										// interface row keeps its values.
										int pos = ifKey.IndexOf("COM");
										if (pos != -1)
										{
											string portNum = ifKey.Substring(pos+3);
											// Only up to two characters after "COM" are used, then
											// trimmed; e.g. "COM12" gives "12" and "COM3 " gives
											// "3".
											if (portNum.Length > 1)
											{
												portNum = portNum.Substring(0,2);
											}
											portNum = portNum.Trim();
											// A suffix that is not a base-10 number makes
											// Convert.ToByte throw, which ends the whole method
											// through the outer catch with false.
											byte num = System.Convert.ToByte(portNum,10);
											// Ports 1 to 19 are stored as they are; e.g. COM7
											// becomes 7.
											if (num > 0 && num <= 19)
											{
												dRow["Schnittstelle"] = num;
											}
											else if (num >= 41 && num <= 44)
											{
												// Ports 41 to 44 are mapped to 1 to 4; e.g. COM42
												// becomes 2.
												dRow["Schnittstelle"] = num-40;
											}
											else
											{
												// Any other number, e.g. COM30 or COM0, falls back
												// to 1.
												dRow["Schnittstelle"] = 1;
											}
											dRow["Protokoll"] = GetFamilyType(DEVICETYPE.GetCode(m_OldProgrammer[i].Device),ifKey);
											// Once one programmer has set this interface row, the
											// search for this port stops.
											break;
										}
									}
								}
							}
						}
						// Update
						dataAdapter.Update(dTable);
						dTable.AcceptChanges();
					}

					dSet = new DataSet();
					szQueryBasePara = "SELECT * FROM Comports";
					szQueryBasePara += " ORDER BY ComPort";
					dataAdapter = new OleDbDataAdapter(szQueryBasePara,dbCon);
					dataAdapter.Fill(dSet,"Comports");
					cmdBuilder = new OleDbCommandBuilder(dataAdapter);
					dataAdapter.InsertCommand = cmdBuilder.GetInsertCommand();
					dataAdapter.DeleteCommand = cmdBuilder.GetDeleteCommand();
					dataAdapter.UpdateCommand = cmdBuilder.GetUpdateCommand();
				
					if (dSet.Tables.Count > 0)
					{
						dTable = dSet.Tables[0];
						// Parameter für die Comports eintragen
						for (int i=0;i<m_OldProgrammer.Length;i++)
						{
							short devType = (short)m_OldProgrammer[i].Prog_ID;
							if (CheckForValidProgrammer(devType) == true)
							{
								// Only the existing row with ComPort 1 is changed, using the baud
								// rate and parity of the first valid programmer in array order; if
								// that row is missing, no programmer writes anything.
								System.Data.DataRow[] dRows = dTable.Select("ComPort=1");
								if (dRows.Length > 0)
								{
									dRow = dRows[0];
									dRow["BaudRate"] = m_OldProgrammer[i].BaudRate;
									dRow["Parity"] = m_OldProgrammer[i].Parity;
									// The break means later programmers never change this row.
									break;
								}
							}
						}
						// Update
						dataAdapter.Update(dTable);
						dTable.AcceptChanges();
					}

					dSet = new DataSet();
					szQueryBasePara = "SELECT * FROM Items";
					szQueryBasePara += " ORDER BY PID";
					dataAdapter = new OleDbDataAdapter(szQueryBasePara,dbCon);
					dataAdapter.Fill(dSet,"Items");
					cmdBuilder = new OleDbCommandBuilder(dataAdapter);
					dataAdapter.InsertCommand = cmdBuilder.GetInsertCommand();
					dataAdapter.DeleteCommand = cmdBuilder.GetDeleteCommand();
					dataAdapter.UpdateCommand = cmdBuilder.GetUpdateCommand();
				
					if (dSet.Tables.Count > 0)
					{
						dTable = dSet.Tables[0];
						// Items eintragen
						// erst mal jeweils für die Programmgeberadresse
						int lastPid = 0;
						// SortedList iterates keys in ascending order, so PIDs follow programmer
						// numbers; e.g. valid programmers 3 and 1 give 1→PID 1 and 3→PID 2.
						// Programmers without track rows are not in m_DevAddr and get no item.
						foreach (short key in m_DevAddr.Keys)
						{
							// Die Geräteadresse holen
							short devAddr = (short)m_DevAddr[key];
							// Den zugehörigen Programmgeber suchen
							for (int i=0;i<m_OldProgrammer.Length;i++)
							{
								if (m_OldProgrammer[i].Prog_ID == key &&
									CheckForValidProgrammer((short)m_OldProgrammer[i].Prog_ID) == true)
								{
									short devCode = DEVICETYPE.GetCode(m_OldProgrammer[i].Device);
									short fam = GetFamilyType(devCode,m_OldProgrammer[i].ComPort);
									dRow = dTable.NewRow();
									// Fills every column with the item defaults first, so only the
									// columns set below differ from a default item.
									MSIItemDB itemDB = new MSIItemDB(m_CultureString);
									itemDB.SetDefaultValuesToItemRow(dRow);
									// PIDs count up from 1 within this run and always start at 1;
									// the PID table is not read first.
									lastPid = CreateItemPID(lastPid);
									dRow["PID"]    = lastPid;
									dRow["GeraeteFamilie"] = fam;
									dRow["GeraeteCodierung"]    = devCode;
									dRow["Adresse"] = devAddr;
									// The item name is "CH" plus the PID with three digits; e.g.
									// PID 7 gives "CH007", while PID 1000 gives "CH1000".
									dRow["Itemname"]    = "CH" + lastPid.ToString("000");
									dRow["Hierachie"] = "/";
									// Nur für Gerätecode 5 und 6 die Sollwertparameter einsetzen
									if (devCode == 5 || devCode == 6)
									{
										// Only device codes 5 and 6 get this description and
										// activation parameters; other codes keep the defaults.
										dRow["Beschreibung"]    = "Wp (Sollwert Programmer)";
										dRow["DeviceParameter1"]    = 50;		//Parameter 1  - Minimum um Aktivierung zu melden - 5%
										dRow["DeviceParameter2"]    = 10;		//Parameter 2  - Bandbreite für Aktivierungsmeldung (delta) - 1%
										dRow["DeviceParameter3"]    = 6;	//Parameter 3  - Typ der Nachricht bei Aktivierung
									}

									// All items get the same fixed scale and instrument range of
									// -9999.9 to 9999.9.
									dRow["LowScale"]    = -9999.9;
									dRow["HighScale"]    = 9999.9;
									dRow["LowInstrumentRange"]    = -9999.9;
									dRow["HighInstrumentRange"]    = 9999.9;
									dTable.Rows.Add(dRow);
									break;
								}
							}
						}
						// Update
						dataAdapter.Update(dTable);
						dTable.AcceptChanges();
						// When no item was added, lastPid stays 0 and the PID table is left
						// unchanged.
						if (lastPid > 0)
						{
							dSet = new DataSet();
							szQueryBasePara = "SELECT * FROM PID";
							dataAdapter = new OleDbDataAdapter(szQueryBasePara,dbCon);
							dataAdapter.Fill(dSet,"PID");
							cmdBuilder = new OleDbCommandBuilder(dataAdapter);
							dataAdapter.InsertCommand = cmdBuilder.GetInsertCommand();
							dataAdapter.DeleteCommand = cmdBuilder.GetDeleteCommand();
							dataAdapter.UpdateCommand = cmdBuilder.GetUpdateCommand();
				
							if (dSet.Tables.Count > 0)
							{
								dTable = dSet.Tables[0];
								// The last assigned PID is written into the first row of the PID
								// table, the only row this step changes.
								dRow = dTable.Rows[0];
								dRow["LastPid"] = lastPid;
								dataAdapter.Update(dTable);
								dTable.AcceptChanges();
							}
						}
					}
							
					// Update has already saved every step, so closing here only releases the
					// connection.
					dbCon.Close();
					return true;
				}
			}
			catch(System.Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message, 
					"Exception",
					System.Windows.Forms.MessageBoxButtons.OK, 
					System.Windows.Forms.MessageBoxIcon.Hand);
			}
			return false;
		}

		/// <summary>
		/// Copies the valid programmers and their tracks, programs and bit texts into a separate
		/// programmer database next to m_Destination. It relies on m_DevAddr and m_Ifc from
		/// ReadOldProgrammerConfig. Returns true after all four tables were saved and false after
		/// an exception.
		/// </summary>
		public bool WriteToNewProgrammerFile()
		{
			OleDbConnection		dbCon = null;
			string szQueryBasePara = "SELECT * FROM Programmgeber";
			szQueryBasePara += " ORDER BY Prog_ID";
			OleDbDataAdapter	dataAdapter = null;
			DataSet				dSet = new DataSet();

			try
			{
				string szFile = m_Destination;
				// Only the part before the first ".cdb" is kept; e.g. "C:\Cfg\Anlage.cdb" and
				// "C:\Cfg\Anlage" both lead to "C:\Cfg\Anlage_Progr.cdb".
				int pos = m_Destination.IndexOf(".cdb");
				if (pos != -1)
				{
					szFile = m_Destination.Substring(0,pos);
				}
				szFile += "_Progr.cdb";
				string con = "Provider=Microsoft.Jet.OLEDB.4.0;" + 
								"Data Source=" + szFile;
				DataRow				dRow;

				dbCon = new OleDbConnection(con);
				szQueryBasePara = "SELECT * FROM Programmgeber";
				szQueryBasePara += " ORDER BY Prog_ID";
				dataAdapter = new OleDbDataAdapter(szQueryBasePara,dbCon);
				dataAdapter.Fill(dSet,"Programmgeber");
				OleDbCommandBuilder cmdBuilder = new OleDbCommandBuilder(dataAdapter);
				dataAdapter.InsertCommand = cmdBuilder.GetInsertCommand();
				dataAdapter.DeleteCommand = cmdBuilder.GetDeleteCommand();
				dataAdapter.UpdateCommand = cmdBuilder.GetUpdateCommand();
						
				if (dSet.Tables.Count > 0)
				{
					DataTable dTable = dSet.Tables[0];
					// Jetzt die Daten für jedes Programm eintragen
					for (int i=0;i<m_OldProgrammer.Length;i++)
					{
						if (CheckForValidProgrammer((short)m_OldProgrammer[i].Prog_ID) == true)
						{
							short devCode = DEVICETYPE.GetCode(m_OldProgrammer[i].Device);
							string dbFile = m_OldProgrammer[i].DBFile;
							// Every ".mdb" in the name is removed, so "P1.mdb" is stored as "P1".
							dbFile = dbFile.Replace(".mdb","");
							dRow = dTable.NewRow();
							dRow["Prog_ID"] = m_OldProgrammer[i].Prog_ID;
							dRow["Name"] = m_OldProgrammer[i].Name;
							dRow["Gruppe"] = m_OldProgrammer[i].Gruppe;
							dRow["Directory"] = m_OldProgrammer[i].Directory;
							dRow["DBFile"] = dbFile;
							dRow["Anz_Segm"] = m_OldProgrammer[i].Anz_Segm;
							dRow["Nr_Progs"] = m_OldProgrammer[i].Nr_Progs;
							dRow["Nr_a_spur"] = m_OldProgrammer[i].Nr_a_spur;
							dRow["Nr_d_spur"] = m_OldProgrammer[i].Nr_d_spur;
							dRow["Anz_Add"] = m_OldProgrammer[i].Anz_Add;
							dRow["TimeBase"] = m_OldProgrammer[i].TimeBase;
							dRow["Gradient"] = m_OldProgrammer[i].Gradient;
							dRow["Show"] = m_OldProgrammer[i].Show;
							dRow["AccessType"] = m_OldProgrammer[i].AccessType;
							dRow["Username"] = m_OldProgrammer[i].Username;
							// Device is trimmed here, while devCode and validity are taken from
							// the untrimmed string.
							dRow["Device"] = m_OldProgrammer[i].Device.Trim();
							dRow["DeviceType"] = devCode;
							// The address comes from m_DevAddr keyed by programmer number, and the
							// interface number from m_Ifc keyed by port string, the same values
							// used for the Devices table.
							dRow["DevAddr"] = (short)m_DevAddr[(short)m_OldProgrammer[i].Prog_ID];
							dRow["IfcNo"] = (byte)m_Ifc[m_OldProgrammer[i].ComPort];
							dTable.Rows.Add(dRow);
						}
					}
					// Update
					dataAdapter.Update(dTable);
					dTable.AcceptChanges();
					// Programmspuren
					dSet = new DataSet();
					szQueryBasePara = "SELECT * FROM ProgSpuren";
					szQueryBasePara += " ORDER BY Programmgeber_nr";
					dataAdapter = new OleDbDataAdapter(szQueryBasePara,dbCon);
					dataAdapter.Fill(dSet,"ProgSpuren");
					cmdBuilder = new OleDbCommandBuilder(dataAdapter);
					dataAdapter.InsertCommand = cmdBuilder.GetInsertCommand();
					dataAdapter.DeleteCommand = cmdBuilder.GetDeleteCommand();
					dataAdapter.UpdateCommand = cmdBuilder.GetUpdateCommand();
						
					if (dSet.Tables.Count > 0)
					{
						dTable = dSet.Tables[0];
						// Jetzt die Daten für jedes Programm eintragen
						for (int i=0;i<m_OldProgSpuren.Length;i++)
						{
							// Tracks, programs and bit texts are copied only when their
							// Programmgeber_nr names a programmer that passes the same device-code
							// check.
							if (CheckForValidProgrammer(m_OldProgSpuren[i].Programmgeber_nr) == true)
							{
								dRow = dTable.NewRow();
								dRow["Programmgeber_nr"] = m_OldProgSpuren[i].Programmgeber_nr;
								dRow["Spur_Nr"] = m_OldProgSpuren[i].Spur_Nr;
								dRow["Spur_Typ"] = m_OldProgSpuren[i].Spur_Typ;
								dRow["Name"] = m_OldProgSpuren[i].Name;
								dRow["Dev_Address"] = m_OldProgSpuren[i].Dev_Address;
								dRow["Dev_Channel"] = m_OldProgSpuren[i].Dev_Channel;
								dRow["MinValue"] = m_OldProgSpuren[i].MinValue;
								dRow["MaxValue"] = m_OldProgSpuren[i].MaxValue;
								dRow["Time_scale"] = m_OldProgSpuren[i].Time_scale;
								dRow["Gradient"] = m_OldProgSpuren[i].Gradient;
								dRow["Sprung"] = m_OldProgSpuren[i].Sprung;
								dTable.Rows.Add(dRow);
							}
						}
						// Update
						dataAdapter.Update(dTable);
						dTable.AcceptChanges();
					}
					// Programme
					dSet = new DataSet();
					szQueryBasePara = "SELECT * FROM Programme";
					szQueryBasePara += " ORDER BY Programmgeber_nr";
					dataAdapter = new OleDbDataAdapter(szQueryBasePara,dbCon);
					dataAdapter.Fill(dSet,"Programme");
					cmdBuilder = new OleDbCommandBuilder(dataAdapter);
					dataAdapter.InsertCommand = cmdBuilder.GetInsertCommand();
					dataAdapter.DeleteCommand = cmdBuilder.GetDeleteCommand();
					dataAdapter.UpdateCommand = cmdBuilder.GetUpdateCommand();
						
					if (dSet.Tables.Count > 0)
					{
						dTable = dSet.Tables[0];
						// Jetzt die Daten für jedes Programm eintragen
						for (int i=0;i<m_OldProgPara.Length;i++)
						{
							// Each old program row becomes eight new rows: Spur_Nr 1 to 6 with
							// type "A", then Spur_Nr 1 and 2 with type "D", each carrying one
							// Dev_Block column; e.g. 3 program rows become 24.
							if (CheckForValidProgrammer((short)m_OldProgPara[i].Programmgeber_nr) == true)
							{
								// 8 Einträge präsentieren
								// A Spur1
								dRow = dTable.NewRow();
								dRow["Programmgeber_nr"] = m_OldProgPara[i].Programmgeber_nr;
								dRow["Programm_Nr"] = m_OldProgPara[i].Programm_Nr;
								dRow["Spur_Nr"] = 1;
								dRow["Spur_Typ"] = "A";
								dRow["Dev_Block"] = m_OldProgPara[i].Dev_Block_A_Sp1;
								dTable.Rows.Add(dRow);

								// A Spur2
								dRow = dTable.NewRow();
								dRow["Programmgeber_nr"] = m_OldProgPara[i].Programmgeber_nr;
								dRow["Programm_Nr"] = m_OldProgPara[i].Programm_Nr;
								dRow["Spur_Nr"] = 2;
								dRow["Spur_Typ"] = "A";
								dRow["Dev_Block"] = m_OldProgPara[i].Dev_Block_A_Sp2;
								dTable.Rows.Add(dRow);

								// A Spur3
								dRow = dTable.NewRow();
								dRow["Programmgeber_nr"] = m_OldProgPara[i].Programmgeber_nr;
								dRow["Programm_Nr"] = m_OldProgPara[i].Programm_Nr;
								dRow["Spur_Nr"] = 3;
								dRow["Spur_Typ"] = "A";
								dRow["Dev_Block"] = m_OldProgPara[i].Dev_Block_A_Sp3;
								dTable.Rows.Add(dRow);

								// A Spur4
								dRow = dTable.NewRow();
								dRow["Programmgeber_nr"] = m_OldProgPara[i].Programmgeber_nr;
								dRow["Programm_Nr"] = m_OldProgPara[i].Programm_Nr;
								dRow["Spur_Nr"] = 4;
								dRow["Spur_Typ"] = "A";
								dRow["Dev_Block"] = m_OldProgPara[i].Dev_Block_A_Sp4;
								dTable.Rows.Add(dRow);

								// A Spur5
								dRow = dTable.NewRow();
								dRow["Programmgeber_nr"] = m_OldProgPara[i].Programmgeber_nr;
								dRow["Programm_Nr"] = m_OldProgPara[i].Programm_Nr;
								dRow["Spur_Nr"] = 5;
								dRow["Spur_Typ"] = "A";
								dRow["Dev_Block"] = m_OldProgPara[i].Dev_Block_A_Sp5;
								dTable.Rows.Add(dRow);

								// A Spur6
								dRow = dTable.NewRow();
								dRow["Programmgeber_nr"] = m_OldProgPara[i].Programmgeber_nr;
								dRow["Programm_Nr"] = m_OldProgPara[i].Programm_Nr;
								dRow["Spur_Nr"] = 6;
								dRow["Spur_Typ"] = "A";
								dRow["Dev_Block"] = m_OldProgPara[i].Dev_Block_A_Sp6;
								dTable.Rows.Add(dRow);

								// D Spur1
								dRow = dTable.NewRow();
								dRow["Programmgeber_nr"] = m_OldProgPara[i].Programmgeber_nr;
								dRow["Programm_Nr"] = m_OldProgPara[i].Programm_Nr;
								dRow["Spur_Nr"] = 1;
								dRow["Spur_Typ"] = "D";
								dRow["Dev_Block"] = m_OldProgPara[i].Dev_Block_D_Sp1;
								dTable.Rows.Add(dRow);

								// D Spur2
								dRow = dTable.NewRow();
								dRow["Programmgeber_nr"] = m_OldProgPara[i].Programmgeber_nr;
								dRow["Programm_Nr"] = m_OldProgPara[i].Programm_Nr;
								dRow["Spur_Nr"] = 2;
								dRow["Spur_Typ"] = "D";
								dRow["Dev_Block"] = m_OldProgPara[i].Dev_Block_D_Sp2;
								dTable.Rows.Add(dRow);
							}
						}
						// Update
						dataAdapter.Update(dTable);
						dTable.AcceptChanges();
					}
					// Texte für die Programmklappen
					dSet = new DataSet();
					szQueryBasePara = "SELECT * FROM ProgBitText";
					szQueryBasePara += " ORDER BY Programmgeber_nr";
					dataAdapter = new OleDbDataAdapter(szQueryBasePara,dbCon);
					dataAdapter.Fill(dSet,"ProgBitText");
					cmdBuilder = new OleDbCommandBuilder(dataAdapter);
					dataAdapter.InsertCommand = cmdBuilder.GetInsertCommand();
					dataAdapter.DeleteCommand = cmdBuilder.GetDeleteCommand();
					dataAdapter.UpdateCommand = cmdBuilder.GetUpdateCommand();
						
					if (dSet.Tables.Count > 0)
					{
						dTable = dSet.Tables[0];
						// Jetzt die Daten für jedes Programm eintragen
						for (int i=0;i<m_OldProgBits.Length;i++)
						{
							// Bit texts keep their Spur_Nr and the eight Bit columns unchanged,
							// one new row per old row.
							if (CheckForValidProgrammer((short)m_OldProgBits[i].Programmgeber_nr) == true)
							{
								dRow = dTable.NewRow();
								dRow["Programmgeber_nr"] = m_OldProgBits[i].Programmgeber_nr;
								dRow["Spur_Nr"] = m_OldProgBits[i].Spur_Nr;
								dRow["Bit1"] = m_OldProgBits[i].Bit1;
								dRow["Bit2"] = m_OldProgBits[i].Bit2;
								dRow["Bit3"] = m_OldProgBits[i].Bit3;
								dRow["Bit4"] = m_OldProgBits[i].Bit4;
								dRow["Bit5"] = m_OldProgBits[i].Bit5;
								dRow["Bit6"] = m_OldProgBits[i].Bit6;
								dRow["Bit7"] = m_OldProgBits[i].Bit7;
								dRow["Bit8"] = m_OldProgBits[i].Bit8;
								dTable.Rows.Add(dRow);
							}
						}
						// Update
						dataAdapter.Update(dTable);
						dTable.AcceptChanges();
					}

					// As in WriteNewStandardFile, every table was already saved through Update
					// before this close.
					dbCon.Close();
					return true;
				}
			}
			catch(System.Exception ex)
			{
				System.Windows.Forms.MessageBox.Show(ex.Message, 
					"Exception",
					System.Windows.Forms.MessageBoxButtons.OK, 
					System.Windows.Forms.MessageBoxIcon.Hand);
			}
			return false;
		}

		/// <summary>
		/// Creates one .cdb segment database per valid programmer from its old program file and
		/// converts its Spuren rows. A programmer is skipped when its target .cdb already exists,
		/// so a repeated run does not add rows twice. Failures on single rows are logged and
		/// skipped, and other failures are shown in a message box.
		/// </summary>
		public void ConvertProgramFiles()
		{
			OleDbConnection dbCon = null;
			string szQueryBasePara = "SELECT * FROM Programmgeber";
			szQueryBasePara += " ORDER BY Prog_ID";
			OleDbDataAdapter dataAdapter = null;
			DataSet dSet = new DataSet();
			DatabaseAccess dBase;
			string szFile,szPrgFile,szPath,szDestPath;
			int pos = 0;
			try
			{
				// für jedes Programm eintragen
				for (int i=0;i<m_OldProgrammer.Length;i++)
				{
					// The programmer ID is cast to short for the validity check; progFile is
					// replaced again below before it is used.
					short devType = (short)m_OldProgrammer[i].Prog_ID;
					DBFILE progFile = new DBFILE();
					// Nur gültige Programmer eintragen
					if (CheckForValidProgrammer(devType) == true)
					{
						// Resolves the target directory; with BaseDir "C:\App" and DataDir "Data":
						// empty gives "C:\App\Data", ".\Progs" gives "C:\App\Progs", "D:\X" stays,
						// "Progs" gives "C:\App\Progs", and "\Progs" stays unchanged.
						szPath = m_OldProgrammer[i].Directory;
						szFile = m_OldProgrammer[i].DBFile;
						if (szFile != null)
						{
							szFile = szFile.Trim();
						}
						if (szPath != null)
						{
							szPath = szPath.Trim();
						}
						if (szPath == null || szPath == "")
						{
							szPath = m_ConfigData.CnfData.szBaseDir + "\\" + m_ConfigData.CnfData.szDataDir;
						}
						else if (szPath.Substring(0,2) == ".\\")
						{
							szPath = m_ConfigData.CnfData.szBaseDir + szPath.Substring(1);
						}
						else if (szPath.IndexOf(":\\") != -1)
						{
							szPath = szPath.Trim();
						}
						else if (szPath.Substring(0,1) != "\\")
						{
							szPath = m_ConfigData.CnfData.szBaseDir + "\\" + szPath;
						}
						// The target name drops everything from the first ".mdb" on, so "P1.mdb"
						// becomes "P1" and the target becomes "P1.cdb".
						pos = szFile.IndexOf(".mdb");
						if (pos != -1)
						{
							szFile = szFile.Substring(0,pos);
						}
						// An existing target file means this programmer was already converted, and
						// it is left alone.
						if (System.IO.File.Exists(szPath+"\\"+szFile+".cdb") == false)
						{
							// Datenbankdatein anlegen
							progFile = new DBFILE();
							progFile.FileName = szFile;
							progFile.Path = szPath;
							progFile.ExecutingAssembly = Application.ExecutablePath;
							progFile.BaseDir = m_ConfigData.CnfData.szBaseDir;
							progFile.SubDir = m_ConfigData.CnfData.szDataDir;

							// Progamdaten einlesen
							pos = m_Source.IndexOf("\\DATA\\PELRAVELProgEdit.mdb");
							// The old file is only located when m_Source contains the fixed
							// "\DATA\" file-name segment; otherwise this programmer is skipped
							// without a message.
							if (pos >= 0)
							{
								// The root is the source path up to that segment; e.g.
								// "D:\Old\DATA\..." gives "D:\Old". Relative directories are then
								// resolved against this root with the same rules as above.
								szDestPath = m_Source.Substring(0,pos);
								szPath = m_OldProgrammer[i].Directory;
								szFile = m_OldProgrammer[i].DBFile;
								if (szFile != null)
								{
									szFile = szFile.Trim();
								}
								if (szPath != null)
								{
									szPath = szPath.Trim();
								}
								if (szPath == null || szPath == "")
								{
									szPath = szDestPath + "\\DATA";
								}
								else if (szPath.Substring(0,2) == ".\\")
								{
									szPath = szDestPath + szPath.Substring(1);
								}
								else if (szPath.IndexOf(":\\") != -1)
								{
									szPath = szPath.Trim();
								}
								else if (szPath.Substring(0,1) != "\\")
								{
									szPath = szDestPath + "\\" + szPath;
								}
								// Unlike the target, the old file name keeps its extension; e.g.
								// Directory "" and DBFile "P1.mdb" give "D:\Old\DATA\P1.mdb".
								szPrgFile = szPath + "\\" + szFile;

								if (System.IO.File.Exists(szPrgFile) == false)
								{
									System.Windows.Forms.MessageBox.Show(szPrgFile + " nicht vorhanden", 
										"Fehler",
										System.Windows.Forms.MessageBoxButtons.OK, 
										System.Windows.Forms.MessageBoxIcon.Hand);
								}
								else
								{
									// The new database is described by progFile; its Spuren table
									// is opened for writing below, and the old file is read
									// through a separate OleDb connection.
									dBase = new DatabaseAccess(progFile,false,1,0,m_CultureString,".cdb");
									szQueryBasePara = "SELECT * FROM Spuren";
									szQueryBasePara += " ORDER BY ProgName,SegmentNr";
									dbCon = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;" + 
										"Data Source=" + szPrgFile);
									dSet = new DataSet();
									dataAdapter = new OleDbDataAdapter(szQueryBasePara,dbCon);
									dataAdapter.Fill(dSet,"Spuren");
						
									if (dSet.Tables.Count > 0)
									{
										DataTable dTable = dSet.Tables[0];
										// If the table cannot be opened, a message names the file
										// and no rows are converted for this programmer.
										if (dBase.OpenForWriting("Spuren") == false)
										{
											System.Windows.Forms.MessageBox.Show("Spuren kann nicht zum Schreiben geöffnet werden", 
												progFile.FileName,
												System.Windows.Forms.MessageBoxButtons.OK, 
												System.Windows.Forms.MessageBoxIcon.Hand);
										}
										else
										{
											System.Data.DataRow dr,drNew;
											for (int k=0;k<dTable.Rows.Count;k++)
											{
												try
												{
													dr = dTable.Rows[k];
													// The defaults passed here apply to the segment and
													// program name; a returned -1 is dropped by the
													// range check below.
													short segNr = DBUTILS.GetDbValue((short)-1,"SegmentNr",dr);
													// The default program name is "ProgName" plus the
													// programmer's array index, e.g. "ProgName2".
													string szProgName = DBUTILS.GetDbValue("ProgName"+System.Convert.ToString(i),"ProgName",dr);
													// Only segment numbers from 0 to Anz_Segm are kept;
													// e.g. with Anz_Segm 10, segment 11 is skipped.
													if (segNr < 0 || segNr > m_OldProgrammer[i].Anz_Segm)
													{
														continue;
													}

													// Each old segment row becomes one new row per used
													// analog and digital track; e.g. Nr_a_spur 3 and
													// Nr_d_spur 1 give the rows A1, A2, A3 and D1. At
													// most six analog and two digital tracks are
													// converted.
													if (m_OldProgrammer[i].Nr_a_spur > 0)
													{
														// AI Spur 1
														drNew = dBase.NewDataRow();
														drNew["ProgName"] = szProgName;
														drNew["SegmentNr"] = segNr;
														drNew["SpurTypNr"] = "A1";
														drNew["SegmTime"] = DBUTILS.GetDbValue(-32000,"TimeAI1",dr);
														drNew["SetValue"] = DBUTILS.GetDbValue(0,"AI1",dr);
														drNew["Grad"] = DBUTILS.GetDbValue(0.0F,"GradAI1",dr);
														dBase.Write(drNew);
													}
													if (m_OldProgrammer[i].Nr_a_spur > 1)
													{
														// AI Spur 2
														drNew = dBase.NewDataRow();
														drNew["ProgName"] = szProgName;
														drNew["SegmentNr"] = segNr;
														drNew["SpurTypNr"] = "A2";
														drNew["SegmTime"] = DBUTILS.GetDbValue(-32000,"TimeAI2",dr);
														drNew["SetValue"] = DBUTILS.GetDbValue(0,"AI2",dr);
														drNew["Grad"] = DBUTILS.GetDbValue(0.0F,"GradAI2",dr);
														dBase.Write(drNew);
													}													
													if (m_OldProgrammer[i].Nr_a_spur > 2)
													{
														// AI Spur 3
														drNew = dBase.NewDataRow();
														drNew["ProgName"] = szProgName;
														drNew["SegmentNr"] = segNr;
														drNew["SpurTypNr"] = "A3";
														drNew["SegmTime"] = DBUTILS.GetDbValue(-32000,"TimeAI3",dr);
														drNew["SetValue"] = DBUTILS.GetDbValue(0,"AI3",dr);
														drNew["Grad"] = DBUTILS.GetDbValue(0.0F,"GradAI3",dr);
														dBase.Write(drNew);
													}													
													if (m_OldProgrammer[i].Nr_a_spur > 3)
													{
														// AI Spur 4
														drNew = dBase.NewDataRow();
														drNew["ProgName"] = szProgName;
														drNew["SegmentNr"] = segNr;
														drNew["SpurTypNr"] = "A4";
														drNew["SegmTime"] = DBUTILS.GetDbValue(-32000,"TimeAI4",dr);
														drNew["SetValue"] = DBUTILS.GetDbValue(0,"AI4",dr);
														drNew["Grad"] = DBUTILS.GetDbValue(0.0F,"GradAI4",dr);
														dBase.Write(drNew);
													}													
													if (m_OldProgrammer[i].Nr_a_spur > 4)
													{
														// AI Spur 5
														drNew = dBase.NewDataRow();
														drNew["ProgName"] = szProgName;
														drNew["SegmentNr"] = segNr;
														drNew["SpurTypNr"] = "A5";
														drNew["SegmTime"] = DBUTILS.GetDbValue(-32000,"TimeAI5",dr);
														drNew["SetValue"] = DBUTILS.GetDbValue(0,"AI5",dr);
														drNew["Grad"] = DBUTILS.GetDbValue(0.0F,"GradAI5",dr);
														dBase.Write(drNew);
													}													
													if (m_OldProgrammer[i].Nr_a_spur > 5)
													{
														// AI Spur 6
														drNew = dBase.NewDataRow();
														drNew["ProgName"] = szProgName;
														drNew["SegmentNr"] = segNr;
														drNew["SpurTypNr"] = "A6";
														drNew["SegmTime"] = DBUTILS.GetDbValue(-32000,"TimeAI6",dr);
														drNew["SetValue"] = DBUTILS.GetDbValue(0,"AI6",dr);
														drNew["Grad"] = DBUTILS.GetDbValue(0.0F,"GradAI6",dr);
														dBase.Write(drNew);
													}													
													// Digital tracks read TimeDIn and DIn in the same
													// way as the analog tracks, but have no gradient
													// column.
													if (m_OldProgrammer[i].Nr_d_spur > 0)
													{
														// DI Spur 1
														drNew = dBase.NewDataRow();
														drNew["ProgName"] = szProgName;
														drNew["SegmentNr"] = segNr;
														drNew["SpurTypNr"] = "D1";
														drNew["SegmTime"] = DBUTILS.GetDbValue(-32000,"TimeDI1",dr);
														drNew["SetValue"] = DBUTILS.GetDbValue(0,"DI1",dr);
														// Digital tracks always get gradient 0.
														drNew["Grad"] = 0;
														dBase.Write(drNew);
													}
													if (m_OldProgrammer[i].Nr_d_spur > 1)
													{
														// DI Spur 2
														drNew = dBase.NewDataRow();
														drNew["ProgName"] = szProgName;
														drNew["SegmentNr"] = segNr;
														drNew["SpurTypNr"] = "D2";
														drNew["SegmTime"] = DBUTILS.GetDbValue(-32000,"TimeDI2",dr);
														drNew["SetValue"] = DBUTILS.GetDbValue(0,"DI2",dr);
														drNew["Grad"] = 0;
														dBase.Write(drNew);
													}
												}
												catch(Exception xcpt)
												{
													// A failure in one segment row is logged and the
													// loop goes on with the next row, so one bad row
													// does not stop the file.
													DebugInfo.AddMessageToLogFile((short)1,"ConvertProgramFiles: " + xcpt.Message);
												}
											}
											// Closed once after all rows of this programmer, and
											// only when opening succeeded.
											dBase.CloseForWriting("Spuren");
										}
									}
								}
							}
						}
					}
				}
			}
			catch(System.Exception ex)
			{
				// Any other exception ends the whole conversion, including the loop over the
				// remaining programmers; there is no return value to report it.
				System.Windows.Forms.MessageBox.Show(ex.Message, 
					"Exception",
					System.Windows.Forms.MessageBoxButtons.OK, 
					System.Windows.Forms.MessageBoxIcon.Hand);
			}
		}

		#endregion
		#region Private methods
		/// <summary>
		/// Returns the next PID; negative input is treated as 0, so -5 and 0 both give 1, and 4
		/// gives 5.
		/// </summary>
		private int CreateItemPID(int oldPid)
		{
			if (oldPid < 0)
			{
				oldPid = 0;
			}
			return (oldPid + 1);
		}

		/// <summary>
		/// Searches m_OldProgrammer for the first record with this Prog_ID. It is valid only if
		/// that record's Device string gives a nonzero DEVICETYPE code. An ID with no record is
		/// invalid, and later records with the same ID are never checked.
		/// </summary>
		private bool CheckForValidProgrammer(short progID)
		{
			// Die Parameter feststellen
			for (int i=0;i<m_OldProgrammer.Length;i++)
			{
				if (m_OldProgrammer[i].Prog_ID == progID)
				{
					short devCode = DEVICETYPE.GetCode(m_OldProgrammer[i].Device);
					if (devCode == 0)
					{
						return false;
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Picks a family from the device code and port number: code below 10 on a port below 20
		/// gives 0, e.g. code 5 on COM2; ports 41 to 44 give 4, e.g. code 12 on COM42; everything
		/// else gives 5, e.g. code 12 on COM2. A port without "COM" counts as number 0.
		/// </summary>
		private short GetFamilyType(short devType,string comPort)
		{
			int pos = comPort.IndexOf("COM");
			int num = 0;
			if (pos != -1)
			{
				// The whole rest after "COM" is parsed, unlike the two-character cut in
				// WriteNewStandardFile; e.g. "COM41" gives 41, and a non-numeric rest throws to
				// the caller.
				num = System.Convert.ToInt16(comPort.Substring(pos+3).Trim());
			}
			// Das mit den Schnittstellen ist nicht so ganz toll
			if (devType < 10 && num < 20)
			{
				// Alle DDE und MODBUS auf PG-Treiber (Familien= 0 setzen)
				return 0;
			}
			else if (num > 40 && num < 45)
			{
				// Module an Schnittstelle COM41 - COM44 sind alle PG-Treiber (Familie = 4)
				return 4;
			}
			return 5;
		}
		#endregion
	}
}
