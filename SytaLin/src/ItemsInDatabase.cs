/*
 * Loads an Access configuration database through the Jet OLE DB provider into in-memory DataTables
 * and hands the rows out one at a time as channel and interface settings. InitDataReader must run
 * first: it builds the connection string, fills the Items table, the Interfaces, Comports and
 * Profibus tables, and reads VersionInfo, which sets the flags that decide which optional columns
 * are read. A caller then picks an interface number with OpenReaderForItemWithInterface and loops
 * on DataAvailable and GetDataFromReader; each call fills a KANALCOMMON from the current row,
 * returns a protocol-specific object and advances the shared item cursor. OpenReaderForInterface
 * and GetInterfaceParameter work the same way over interface rows with their own cursor. Every
 * column goes through GetDbValue, and expressions have their #PIDn tokens replaced by item names
 * taken from the full Items table.
 */
using System;
using System.Collections;
using System.Text;
using System.Data.OleDb;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using TordeVel;


namespace SytaLin
{
	/// <summary>
	/// The state is two row cursors (an array of selected rows plus an index) over tables that are
	/// loaded once and then only queried with DataTable.Select, so no further database round trip
	/// happens while items are read.
	/// </summary>
	[ComVisible(false)]
	public class ItemsInDatabase
	{
		/// <summary>
		/// Supplies localized message texts, the log file, the server and path configuration, and
		/// receives the Modbus format flag found by ReadVersion.
		/// </summary>
		Cache					m_cache;

		/// <summary>
		/// Jet connection string built by InitDataReader; every adapter in this class uses it, and
		/// it stays null until InitDataReader gets past the file name check.
		/// </summary>
		string					m_conn;
		/// <summary>
		/// Only "/" or "." is kept; ChangeSeparatorInItemname swaps every "/" of a composed item
		/// name for this character.
		/// </summary>
		string					m_Separator		= "/";

		/// <summary>
		/// Created once by ReadDeviceItems together with an UPDATE command generated from its
		/// SELECT.
		/// </summary>
		OleDbDataAdapter		m_daItem;
		/// <summary>
		/// Holds every row of Items, across all interfaces; ReplacePIDsByItemID searches it so a
		/// formula can name items of any interface.
		/// </summary>
		System.Data.DataTable	m_dtItem;
		/// <summary>
		/// Rows of one interface chosen by OpenReaderForItemWithInterface; m_nItemReadPos indexes
		/// into it.
		/// </summary>
		System.Data.DataRow[]	m_drArrItem;

		/// <summary>
		/// Like the item adapter, these are filled once by ReadInterface and only filtered
		/// afterwards.
		/// </summary>
		OleDbDataAdapter		m_daIfc;
		System.Data.DataTable	m_dtIfc;
		/// <summary>
		/// Rows matching one interface number, chosen by OpenReaderForInterface and indexed by
		/// m_nIfcReadPos.
		/// </summary>
		System.Data.DataRow[]	m_drArrIfc;

		OleDbDataAdapter		m_daComP;
		/// <summary>
		/// Serial port settings, looked up by GetInterfaceParameter with the 1-based ComPort
		/// number.
		/// </summary>
		System.Data.DataTable	m_dtComP;

		OleDbDataAdapter		m_daPbus;
		/// <summary>
		/// Profibus settings, looked up by GetInterfaceParameter with the 1-based Nr column.
		/// </summary>
		System.Data.DataTable	m_dtPbus;
		
		/// <summary>
		/// Cursor into m_drArrItem; reset to 0 when a new interface is selected and advanced only
		/// by GetDataFromReader, so GetItemID, GetDeviceFamily and the other getters all read the
		/// same row until then.
		/// </summary>
		int						m_nItemReadPos;
		/// <summary>
		/// Cursor into m_drArrIfc; nothing in this class advances it, so GetInterfaceParameter
		/// always reads the row it was set to by OpenReaderForInterface.
		/// </summary>
		int						m_nIfcReadPos;

		/// <summary>
		/// Set by ReadVersion from the database version; when false GetDataFromReader skips the
		/// viewer columns and fills defaults instead.
		/// </summary>
		private bool			bHasViewerParam;
		/// <summary>
		/// Starts true so a database without a usable version row is treated as using the old
		/// Modbus format.
		/// </summary>
		private bool			bOldModbusFormat	= true;

		/// <summary>
		/// Only stores the cache; no database work happens until InitDataReader. Before that, the
		/// reader methods find null tables and return false or null.
		/// </summary>
		public	ItemsInDatabase(Cache cache)
		{
			m_cache			= cache;
			bHasViewerParam	= false;
		}

		//-------------------------------------------------------------
		// Initalisiert ein OleDataReader-Objekt zum Lesen der Konfigurations                                                      
		// daten aus der MS Access-DB
		//-------------------------------------------------------------
		public bool	InitDataReader(string szFileName, string Separator)
		{
			// A null or blank name makes the file name come from the configuration. The Separator
			// argument is only taken in this branch, so with an explicit file name m_Separator
			// keeps its previous value, "/" by default.
			if(szFileName == null || szFileName.ToString().Trim().Length < 1)
			{
				szFileName			= GetConfigDbFileName();

				m_Separator			= Separator;
				if(szFileName == null || szFileName.ToString().Trim().Length < 1)
				{
					return false;
				}

				// Any separator other than "/" or "." falls back to "/", so
				// ChangeSeparatorInItemname only ever sees one of the two.
				if(m_Separator == null)
				{
					m_Separator		= "/";
				}
				else if(m_Separator != "/" && m_Separator != ".")
				{
					m_Separator		= "/";
				}
			}


			try
			{
				// The file name is appended as it stands; no connection is opened here, each
				// adapter's Fill opens and closes its own.
				m_conn				= "Provider=Microsoft.Jet.OLEDB.4.0;"
									+ "Data Source=" + szFileName;


				// Messages use the first supported locale; if that list is empty the index throws
				// and the catch below makes the whole init return false.
				string	szLocale	= m_cache.SupportedLocales[0];
				string	szMsg		= null;

				// Items are mandatory, so a failure here aborts the init. Interface and version
				// failures below are only logged and the method still returns true. Each loader
				// fills its table only while its adapter is null, so a second call reuses tables
				// already loaded from the first file.
				if(ReadDeviceItems() == true)
				{
					szMsg			= m_cache.GetString("DBGINFO_DBREAD", szLocale);
					// The localized text holds the placeholder "%*****%", which is replaced by the
					// database path.
					szMsg			= szMsg.Replace("%*****%", szFileName);
					m_cache.AddMessageToLogFile(2, szMsg);
				}
				else
				{
					szMsg			= m_cache.GetString("DBGINFO_DBNOTREAD", szLocale);
					szMsg			= szMsg.Replace("%*****%", szFileName);
					m_cache.AddMessageToLogFile(1, szMsg);
					return false;
				}

				if(ReadInterface() == false)
				{
					szMsg			= m_cache.GetString("DBGINFO_IFCNOTREAD", szLocale);
					szMsg			= szMsg.Replace("%*****%", szFileName);
					m_cache.AddMessageToLogFile(1, szMsg);
				}

				if(ReadVersion() == false)
				{
					szMsg			= m_cache.GetString("DBGINFO_VERSNOTREAD", szLocale);
					szMsg			= szMsg.Replace("%*****%", szFileName);
					m_cache.AddMessageToLogFile(1, szMsg);
				}

				return true;
			}
			catch(Exception ex)
			{
				m_cache.AddMessageToLogFile(1, "(IT1) Exception error: " + ex.Message);
				return false;
			}
		}


		//-------------------------------------------------------------
		// Daten zur Version lesen
		//-------------------------------------------------------------
		bool ReadVersion()
		{
			// Reads only the first VersionInfo row. Missing columns make GetDbValue return a boxed
			// double, the int cast then throws, and the catch returns false with the flags left at
			// their current values.
			string	szSqlStr;

			szSqlStr			= "SELECT * FROM VersionInfo";
			try
			{
				OleDbDataAdapter	daHisGroups;
				System.Data.DataTable	dtHisGroups;

				daHisGroups		= new OleDbDataAdapter(szSqlStr, m_conn);
				dtHisGroups		= new System.Data.DataTable("VersionInfo");

				daHisGroups.Fill(dtHisGroups);
				// With an empty table the flags and the cache's Modbus flag are not touched at
				// all.
				if(dtHisGroups.Rows.Count <= 0)
					return false;

				System.Data.DataRow		dr;

				dr						= dtHisGroups.Rows[0];

				int				nMajor;
				int				nMinor;
				int				nPatch;
				string			szVersionString;

				nMajor			= (int)GetDbValue("MAJORVER",   typeof(int), dr);
				nMinor			= (int)GetDbValue("MINORVER",   typeof(int), dr);
				nPatch			= (int)GetDbValue("PATCHLEVEL", typeof(int), dr);
				szVersionString	= (string)GetDbValue("VersionString", typeof(string), dr);

				// Worked cases: 2.x sets viewer columns on and old Modbus off; 1.2 and later
				// minors do the same; 1.1 turns viewer columns on but leaves the Modbus flag at
				// its current value, true after construction; 1.0 sets old Modbus true and leaves
				// the viewer flag as it was; 0.x turns viewer columns off and old Modbus on.
				if(nMajor > 1)
				{
					bHasViewerParam		= true;
					bOldModbusFormat	= false;
				}
				else if(nMajor == 1)
				{
					if(nMinor >= 1)
					{
						bHasViewerParam	= true;

						if(nMinor >= 2)
						{
							bOldModbusFormat	= false;
						}
					}
					else if(nMinor < 2)
					{
						bOldModbusFormat	= true;
					}
				}
				else
				{
					bHasViewerParam		= false;
					bOldModbusFormat	= true;
				}

				// The cache keeps its own copy, so code that reads the flag from the cache sees
				// the value only after this line runs.
				m_cache.m_bOldModbusFormat	= bOldModbusFormat;

				string			szMsg;
				szMsg			= "DB-Version: " + szVersionString;
				m_cache.AddMessageToLogFile(2, szMsg);
			}
			catch(Exception ex)
			{
				m_cache.AddMessageToLogFile(1, "(IT10) Exception error: " + ex.Message);
				return false;
			}
			return true;
		}

		//-------------------------------------------------------------
		// Alle Historiengruppendaten aus der Datenbank holen
		//-------------------------------------------------------------
		public Hashtable GetHisGroupsData()
		{
			// Builds a new table of history groups keyed by name on each call. Returns null when
			// the table is empty or when any read throws, so callers must handle null rather than
			// an empty table.
			string			szSqlStr;
			Hashtable		hasTable	= null;
			HISGROUP		hisGroup;


			szSqlStr		= "SELECT * FROM HisGroups ORDER BY Historiengruppe";
			try
			{
				OleDbDataAdapter		daHisGroups;
				System.Data.DataTable	dtHisGroups;

				daHisGroups		= new OleDbDataAdapter(szSqlStr, m_conn);
				dtHisGroups		= new System.Data.DataTable("HisGroups");

				int j;
				daHisGroups.Fill(dtHisGroups);
				if(dtHisGroups.Rows.Count <= 0)
					return null;

				hasTable		= new System.Collections.Hashtable();
				// This instance is replaced on the first pass of the loop; it only matters when
				// the loop does not run, which the row check above already prevents.
				hisGroup		= new HISGROUP();

				System.Data.DataRow		dr;

				for(j = 0; j < dtHisGroups.Rows.Count; j++)
				{
					dr					= dtHisGroups.Rows[j];

					hisGroup			= new HISGROUP();

					hisGroup.Name		= (string)GetDbValue("Historiengruppe",		typeof(string),	dr);
					hisGroup.Path		= (string)GetDbValue("Pfad",				typeof(string),	dr);

					hisGroup.StoreIntervall = (int)GetDbValue("Speicherintervall",	typeof(int),	dr);
					hisGroup.StoreTime		= (int)GetDbValue("Speichertiefe",		typeof(int),	dr);
					hisGroup.Bit			= (uint)GetDbValue("Freigabebit",		typeof(uint),	dr);

					// The database format and history mode are copied from the server
					// configuration, not from the row, so all groups share them.
					hisGroup.DbType			= m_cache.ConfigServer.DbFormat;
					hisGroup.RingBuffer		= (bool)GetDbValue("Ringspeicherfunktion",typeof(bool),	dr);
					hisGroup.ReadOnly		= (bool)GetDbValue("ReadOnly",			typeof(bool),	dr);

					hisGroup.HisMode		= m_cache.ConfigServer.HisMode;

					// Duplicate names keep the first row; with the ORDER BY above this is the
					// first row in sorted order. A null group name comes back from GetDbValue as
					// "", so such rows share the key "".
					if(!hasTable.Contains(hisGroup.Name))
					{
						hasTable[hisGroup.Name]		= hisGroup;
					}
				}
			}
			catch(Exception ex)
			{
				m_cache.AddMessageToLogFile(1, "(IT11) Exception error: " + ex.Message);
				return null;
			}
			return hasTable;
		}

		//-------------------------------------------------------------
		// Interfaces aus der Datenbank lesen
		//-------------------------------------------------------------
		bool ReadInterface()
		{
			// Fills the three interface-related tables once each. If one Fill throws, the tables
			// after it are skipped and the method reports false; later reads of those tables fail
			// in the methods that use them.
			string	szSqlStr;

			szSqlStr		= "SELECT * FROM Interfaces ORDER BY Nr";
			try
			{
				if(m_daIfc == null)
				{
					szSqlStr		= "SELECT * FROM Interfaces ORDER BY Nr";
					m_daIfc			= new OleDbDataAdapter(szSqlStr, m_conn);
					m_dtIfc			= new System.Data.DataTable("Interfaces");
					m_daIfc.Fill(m_dtIfc);
				}

				if(m_daComP == null)
				{
					szSqlStr		= "SELECT * FROM Comports ORDER BY ComPort";
					m_daComP		= new OleDbDataAdapter(szSqlStr, m_conn);
					// All three tables carry the name "Interfaces"; only the table name is shared,
					// filtering by column is not affected.
					m_dtComP		= new System.Data.DataTable("Interfaces");
					m_daComP.Fill(m_dtComP);
				}

				if(m_daPbus == null)
				{
					szSqlStr		= "SELECT * FROM Profibus ORDER BY Nr";
					m_daPbus		= new OleDbDataAdapter(szSqlStr, m_conn);
					m_dtPbus		= new System.Data.DataTable("Interfaces");
					m_daPbus.Fill(m_dtPbus);
				}
			}
			catch(Exception ex)
			{
				m_cache.AddMessageToLogFile(1, "(IT2) Exception error: " + ex.Message);
				return false;
			}
			return true;
		}

		//-------------------------------------------------------------
		bool ReadDeviceItems()
		{
			// The ORDER BY fixes the order in which rows enter m_dtItem, and so the order in which
			// GetDataFromReader later hands out the items of one interface.
			string	szSqlStr;

			szSqlStr		= "SELECT * FROM Items ORDER BY Interfacenummer,Adresse,PID";
			try
			{
				if(m_daItem == null)
				{
					m_daItem		= new OleDbDataAdapter(szSqlStr, m_conn);
					m_dtItem		= new System.Data.DataTable("Items");
					m_daItem.Fill(m_dtItem);
					// Die folgenden Zeilen ermöglichen das UPDATE von Datenbanksätzen.
					// Bedingung ist, daß Felder aus dem Index vorhanden sind, zB: Interfacenummer
					OleDbCommandBuilder		cbItem		= new OleDbCommandBuilder(m_daItem);
					// OleDbCommandBuilder derives the UPDATE from the SELECT and needs a key
					// column in the result, as the comment above says; without one
					// GetUpdateCommand throws and the method returns false.
					m_daItem.UpdateCommand				= cbItem.GetUpdateCommand();
				}
			}
			catch(Exception ex)
			{
				m_cache.AddMessageToLogFile(1, "(IT3) Exception error: " + ex.Message);
				return false;
			}

			return true;
		}

		//-------------------------------------------------------------
		public bool OpenReaderForItemWithInterface(short IfcNr)
		{
			// Interface numbers outside 1..32 are refused before any table access.
			if(IfcNr <= 0 || IfcNr > 32)
			{
				return false;
			}

			// IFC-Nr neu setzen und Reader positionieren

			try
			{
				string			szFilter;

				szFilter		= "Interfacenummer = " + IfcNr.ToString();
				// If the Items table was never loaded, the null table throws here and the catch
				// returns false. An empty selection still replaces the previous array, so
				// DataAvailable reports false afterwards.
				m_drArrItem		= m_dtItem.Select(szFilter);
				if(m_drArrItem.Length < 1)
				{
					return false;
				}
				// Reset only after a non-empty selection; a fresh selection always starts at its
				// first row.
				m_nItemReadPos	= 0;
			}
			catch(Exception ex)
			{
				m_cache.AddMessageToLogFile(1, "(IT4) Exception error: " + ex.Message);
				return false;
			}
			return true;
		}

		//-------------------------------------------------------------
		public bool OpenReaderForInterface(short IfcNr)
		{
			// Same 1..32 range check as the item reader.
			if(IfcNr <= 0 || IfcNr > 32)
			{
				return false;
			}

			// IFC-Nr neu setzen und Reader positionieren

			try
			{
				string			szFilter;

				szFilter		= "Nr = " + IfcNr.ToString();
				// The filter uses the Nr column of Interfaces, so more than one row with the same
				// Nr would be selected, but only the first one is read.
				m_drArrIfc		= m_dtIfc.Select(szFilter);
				if(m_drArrIfc.Length < 1)
				{
					return false;
				}
				m_nIfcReadPos	= 0;
			}
			catch(Exception ex)
			{
				m_cache.AddMessageToLogFile(1, "(IT5) Exception error: " + ex.Message);
				return false;
			}
			return true;
		}

		//-------------------------------------------------------------
		public void	Close(short mode)
		{
		}

		//-------------------------------------------------------------
		// Liefert den Itemnamen aus dem aktuellen DB-Record. 
		// Anhänge dem Itemnamen die Hierachie aus der DB-Spalte Hierachie voran, 
		// wenn der Itemname mit "/" beginnt. Wenn der Itemname mit "./" beginnt, entferne 
		// das "." und anhänge den Itemnamen der Hierachie voran.
		//-------------------------------------------------------------
		public string GetItemID()
		{
			// Reads the current row without advancing the cursor. An empty Itemname arrives as ""
			// from GetDbValue and is returned as is.
			if(m_drArrItem != null && m_nItemReadPos < m_drArrItem.Length)
			{
				string  szHier, szItem;

				szHier				= (string)GetDbValue("Hierachie", typeof(string), m_drArrItem[m_nItemReadPos]);
				// A hierarchy of just "/" counts as none, so "/" + "/T1" does not become "//T1".
				if(szHier != null && szHier.Trim() == "/")
				{
					szHier = null;
				}

				szItem				= (string)GetDbValue("Itemname", typeof(string), m_drArrItem[m_nItemReadPos]);
				if(szItem != null)
				{
					szItem			= szItem.Trim();
					// Example with separator ".": Hierachie "Plant/Boiler" and Itemname "/T1" give
					// "Plant/Boiler/T1", then "Plant.Boiler.T1"; "./T1" gives the same result,
					// since the dot is dropped first. A name without a leading "/" is returned
					// without the hierarchy and without separator conversion.
					if(szItem.Length > 1 && szItem.Substring(0, 1) == "/")
					{
						return ChangeSeparatorInItemname(szHier + szItem, m_Separator);
					}
					else if(szItem.Length > 2 && szItem.Substring(0, 2) == "./")
					{
						return ChangeSeparatorInItemname(szHier + szItem.Substring(1), m_Separator);
					}
					else
					{
						return szItem;
					}
				}
				else
				{
					return null;
				}
			}
			return null;
		}


		//-------------------------------------------------------------
		// Liefert den Canonical-Type als String zur Übergabe an die
		// Versio-Komponente.
		//-------------------------------------------------------------
		public string GetCanonialTypeString()
		{
			// Reads the current row without a bounds check, so it must only be called while
			// DataAvailable is true.
			uint	ct			= 9;
			string  szArr		= "";


			ct					= (uint)GetDbValue("CanonialType", typeof(uint),m_drArrItem[m_nItemReadPos]);

			// Codes 16..31 mark arrays of the scalar code minus 16; for example 16 plus a scalar
			// code yields "ArrayOf" followed by that code's name.
			if(ct >= 16 && ct <= 31)
			{
				ct				-= 16;
				szArr			= "ArrayOf";
			}

			switch(ct)
			{
				case (uint)ENUM.VT.CT_Char:				// char=byte
					return szArr + "byte";

				case (uint)ENUM.VT.CT_uChar:			// unsigned Char
					return szArr + "unsignedByte";

				case (uint)ENUM.VT.CT_Short:			// Short
					return szArr + "short";
				
				case (uint)ENUM.VT.CT_uShort:			// unsigned Short
					return szArr + "unsignedShort";
				
				case (uint)ENUM.VT.CT_Int:				// Int
					return szArr + "int";
				
				case (uint)ENUM.VT.CT_uInt:				// unsigned Int
					return szArr + "unsignedInt";
				
				case (uint)ENUM.VT.CT_Long:				// Long
					return szArr + "long";
				
				case (uint)ENUM.VT.CT_uLong:			// unsigned Long
					return szArr + "unsignedLong";
				
				case (uint)ENUM.VT.CT_Float:			// Float
					return szArr + "float";
				
				case (uint)ENUM.VT.CT_Double:			// Double
					return szArr + "double";
				
				case (uint)ENUM.VT.CT_Decimal:			// Decimal
					return szArr + "decimal";
				
				case (uint)ENUM.VT.CT_VT_BSTR:			// String, BSTR
					return szArr + "string";
				
				case (uint)ENUM.VT.CT_Bool:				// Boolean
					return szArr + "boolean";
				
				case (uint)ENUM.VT.CT_Date:				// DateTime.
					return szArr + "dateTime";

				case (uint)ENUM.VT.CT_VARIANT:			// ANYTYPE
					return szArr + "anyType";

				case (uint)ENUM.VT.CT_VT_ARRAY:			// Array von Bytes (hexBinary) Hex mit 2 Ziffern pro Byte
					return szArr + "hexBinary";

				// Unknown codes yield plain "double", without the "ArrayOf" prefix, even if the
				// array range was matched above.
				default:
					return "double";
			}
		}

		//-------------------------------------------------------------
		public bool DataAvailable()
		{
			// True while the cursor has not passed the last selected row; false before any
			// interface was selected.
			if(m_drArrItem != null && m_nItemReadPos < m_drArrItem.Length)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Moves the cursor past the last row, so DataAvailable turns false and the remaining rows
		/// of the interface are skipped.
		/// </summary>
		public void	SetPosToEnd()
		{
			if(m_drArrItem != null)
			{
				m_nItemReadPos = m_drArrItem.Length;
			}
		}

		/////////////////////////////////////////////////////////////////
		//-------------------------------------------------------------
		// Liefert den Code der Gerätefamilie aus dem aktuellen DB-Record
		//-------------------------------------------------------------
		public short GetDeviceFamily()
		{
			// The raw GeraeteFamilie value is passed through IFCTYPE.GetFamilyType and that result
			// is returned; 0 means there is no current row.
			short		nFamily			= 0;

			if(m_drArrItem != null && m_nItemReadPos < m_drArrItem.Length)
			{
				nFamily		= (short)GetDbValue("GeraeteFamilie", typeof(short), m_drArrItem[m_nItemReadPos]);
				return IFCTYPE.GetFamilyType(nFamily);
			}
			return 0;
		}

		//-------------------------------------------------------------
		// Liefert den Code des Gerätetyps aus dem aktuellen DB-Record
		//-------------------------------------------------------------
		public short GetDeviceCode()
		{
			// Returns the raw GeraeteCodierung of the current row, or 0 when there is none.
			short		nCode			= 0;

			if(m_drArrItem != null && m_nItemReadPos < m_drArrItem.Length)
			{
				nCode		= (short)GetDbValue("GeraeteCodierung", typeof(short), m_drArrItem[m_nItemReadPos]);
				return nCode;
			}
			return 0;
		}

		//-------------------------------------------------------------
		// Liefert die Parameter der Schnittstelle des aktuellen DB-Records.
		// Bei ComPort-Protokollen die Parameter der seriellen Schnittstelle
		// (Com 1, ...), bei den parallelen Schnittstellen die Parameter der
		// parallelen Schnittstelle z.B. Profibus.
		//-------------------------------------------------------------
		public bool GetInterfaceParameter(short ifc, ref IFCPARAMETER ifcParam)
		{
			// Fills the caller's structure from the current interface row; fields that find no
			// Comports or Profibus row keep the values the caller passed in. Returns true whenever
			// an interface row exists, even if neither lookup matched.
			if(m_drArrIfc != null && m_nIfcReadPos < m_drArrIfc.Length)
			{
				string			szWhere;
				System.Data.DataRow[]	drArr;

				ifcParam.Protokoll	= (short)GetDbValue("Protokoll",		typeof(short),	m_drArrIfc[m_nIfcReadPos]);
				// The database stores the port 1-based and the structure holds it 0-based;
				// Schnittstelle 3 becomes ComPort 2. A null column gives 0 and so ComPort -1,
				// which skips both lookups below.
				ifcParam.ComPort	= (short)((short)GetDbValue("Schnittstelle",	typeof(short),	m_drArrIfc[m_nIfcReadPos]) - 1);
				ifcParam.Timeout	= (short)GetDbValue("Timeout",			typeof(short),	m_drArrIfc[m_nIfcReadPos]);
				ifcParam.Retries	= (byte) GetDbValue("Retries",			typeof(byte),	m_drArrIfc[m_nIfcReadPos]);

				ifcParam.IpAdresse  = (string)GetDbValue("IpAdresse",		typeof(string),	m_drArrIfc[m_nIfcReadPos]);
				ifcParam.Port     	= (ushort)GetDbValue("Port",			typeof(ushort),	m_drArrIfc[m_nIfcReadPos]);
				ifcParam.BlockAdresse = (byte)GetDbValue("BlockAdresse",	typeof(byte),	m_drArrIfc[m_nIfcReadPos]);
				ifcParam.OPCserver	= (string)GetDbValue("OPCserver",		typeof(string),	m_drArrIfc[m_nIfcReadPos]);
				ifcParam.OPCNode	= (string)GetDbValue("OPCNode",			typeof(string),	m_drArrIfc[m_nIfcReadPos]);

				// Non-Profibus protocols on ports 0..7 take their serial settings from Comports;
				// for example ComPort 2 selects "ComPort = 3".
				if(ifcParam.ComPort >=0 && ifcParam.ComPort < 8 &&
					ifcParam.Protokoll != (short)ENUM.IFC.IFC_MOB_PBUS_1617	&& 
					ifcParam.Protokoll != (short)ENUM.IFC.IFC_MOB_PBUS_DP		&& 
					ifcParam.Protokoll != (short)ENUM.IFC.IFC_MOB_PBUS_1704	&&
					ifcParam.Protokoll != (short)ENUM.IFC.IFC_MOB_PBUS_DPV1)
				{
					short		ComNr;

					// Com-Port suchen und aktivieren.
					//
					ComNr		 = (short)(ifcParam.ComPort + 1);
					szWhere		 = "ComPort = " + ComNr.ToString();
					drArr		 = m_dtComP.Select(szWhere);

					if(drArr.Length > 0)
					{
						ifcParam.Baudrate	= (int)GetDbValue("Baudrate",	typeof(int),	drArr[0]);
						ifcParam.Datenbits  = (byte)GetDbValue("Datenbits",	typeof(byte),	drArr[0]);
						ifcParam.Stopbits   = (byte)GetDbValue("Stopbits",	typeof(byte),	drArr[0]);
						ifcParam.Parity     = (byte)GetDbValue("Parity",	typeof(byte),	drArr[0]);
					}
				}
				else if(ifcParam.ComPort >= 0 && ifcParam.ComPort < 4)
				{
					if(ifcParam.Protokoll == (short)ENUM.IFC.IFC_MOB_PBUS_1617 ||
						ifcParam.Protokoll == (short)ENUM.IFC.IFC_MOB_PBUS_DP   ||
						ifcParam.Protokoll == (short)ENUM.IFC.IFC_MOB_PBUS_1704 ||
						ifcParam.Protokoll == (short)ENUM.IFC.IFC_MOB_PBUS_DPV1)
					{
						// Profibus-Parameter holen
						//
						short		IfcNr;

						IfcNr		 = (short)(ifcParam.ComPort + 1);
						szWhere		 = "Nr = " + IfcNr.ToString();
						drArr		 = m_dtPbus.Select(szWhere);

						if(drArr.Length > 0)
						{
							ifcParam.Speicherformat = (byte)	GetDbValue("Speicherformat",		typeof(byte),	drArr[0]);
							ifcParam.Busformat      = (byte)	GetDbValue("Busformat",				typeof(byte),	drArr[0]);
							ifcParam.Offset         = (short)	GetDbValue("Offset",					typeof(short),	drArr[0]);
							ifcParam.Hersteller     = (string)	GetDbValue("Hersteller",				typeof(string),	drArr[0]);
							ifcParam.UseSiemensOPC  = (bool)	GetDbValue("UseSiemensOPC",			typeof(bool),	drArr[0]);
							ifcParam.WaitAfterAddItem = (short)	GetDbValue("WaitAfterAddItem",		typeof(short),	drArr[0]);
						}
					}
				}
				return true;
			}
			return false;
		}


		//-------------------------------------------------------------
		// Liefert ein Objekt, auf das der Übergebene Parameter verweist
		// Das Object enthält die Parameter, die je nach Gerätetyp höchst
		// unterschiedlich sind. Für ISO-Geräte wird ein KANALISO1745,
		// für Modbus-Geräte ein KANALMODBUS, für die Profibusgeräte
		// ein KANALPROFIBUS und für OPC-Geräte ein KANALOPC geliefert.
		//-------------------------------------------------------------
		public object GetDataFromReader(ref KANALCOMMON ItemData)
		{
			// Precondition: a current row must exist (DataAvailable true); the row index is used
			// without a check and an out-of-range cursor throws to the caller. The cursor moves
			// only at the end, after all helpers have read the same row.
			object		Data								= null;
			string		s1, s2									= null;
			byte		testMode;

			///////////////////////////////////////////////
			// Für beliebige Geräte gültige Parameter 
			///////////////////////////////////////////////
			s1						= (string)GetDbValue("Hierachie",typeof(string),	m_drArrItem[m_nItemReadPos]);
			// Same rule as GetItemID: a hierarchy of "/" is treated as none.
			if(s1 != null && s1.Trim() == "/")
			{
				s1 = null;
			}

			s2						= (string)GetDbValue("Itemname",typeof(string),		m_drArrItem[m_nItemReadPos]);
			if(s2 != null)
			{
				s2					= s2.Trim();
				// Kanalname is the item name without the hierarchy. Example: Hierachie "Plant" and
				// Itemname "/T1" give Itemname "Plant/T1" and Kanalname "T1"; "./T1" gives the
				// same pair.
				if(s2.Length > 1 && s2.Substring(0, 1) == "/")
				{
					ItemData.Itemname	= s1 + s2;
					ItemData.Kanalname	= s2.Substring(1);
				}
				else if(s2.Length > 2 && s2.Substring(0, 2) == "./")
				{
					ItemData.Itemname	= s1 + s2.Substring(1);
					ItemData.Kanalname	= s2.Substring(2);
				}
				else
				{
					ItemData.Itemname	= s2;
					ItemData.Kanalname	= s2;
				}
			}
			else
			{
				ItemData.Itemname	= null;
				ItemData.Kanalname	= null;
			}

			// Unlike GetItemID, the separator swap also runs for names without a leading "/", so
			// "A/B" becomes "A.B" when the separator is ".".
			ItemData.Itemname		= ChangeSeparatorInItemname(ItemData.Itemname, m_Separator);

			// PID is read as int and reinterpreted as uint, so a stored -1 becomes 4294967295.
			ItemData.PID			= (uint)((int)GetDbValue("PID",typeof(int),				m_drArrItem[m_nItemReadPos]));
			ItemData.Adresse		= (short)GetDbValue("Adresse",typeof(short),			m_drArrItem[m_nItemReadPos]);
			// The cast must match GetDbValue's conversion exactly; an interface number above 255
			// fails Convert.ToByte, GetDbValue returns the unconverted value, and this unboxing
			// cast throws.
			ItemData.Interfacenummer= (byte)GetDbValue("Interfacenummer",typeof(byte),		m_drArrItem[m_nItemReadPos]);

			ItemData.Einheit		= (string)GetDbValue("Einheit",typeof(string),			m_drArrItem[m_nItemReadPos]);
			ItemData.Beschreibung	= (string)GetDbValue("Beschreibung",typeof(string),		m_drArrItem[m_nItemReadPos]);

			ItemData.Accessrights	= (short)GetDbValue("Accessrights",typeof(short),		m_drArrItem[m_nItemReadPos]);

			// Wenn der AccessRight falsch gesetzt, setzen wir einfach 1 ;-)
			// Das kann bei 0 zu Fehlern in ChannelObjekt-Konstruktor führen !
			if(ItemData.Accessrights < 1 || ItemData.Accessrights > 3)
			{
				m_cache.AddMessageToLogFile(1, "(IT61) " + ItemData.Itemname + "; AccessRights: " + ItemData.Accessrights.ToString());
				ItemData.Accessrights = 1;
			}

			// Only the low four bits are kept, so the array marker is dropped: 20 becomes 4. The
			// test-mode branch below reads the raw value again to see the marker.
			ItemData.Canonialtype   = (byte)(((short)GetDbValue("CanonialType",typeof(short),			m_drArrItem[m_nItemReadPos])) & 0x0f);

			ItemData.Intervall		= (int)GetDbValue("Intervall",typeof(int),				m_drArrItem[m_nItemReadPos]);

			ItemData.LowInstrRange	= (double)GetDbValue("LowInstrumentRange",typeof(double),		m_drArrItem[m_nItemReadPos]);
			ItemData.HighInstrRange	= (double)GetDbValue("HighInstrumentRange",typeof(double),	m_drArrItem[m_nItemReadPos]);

			ItemData.LowScale		= (double)GetDbValue("LowScale",typeof(double),			m_drArrItem[m_nItemReadPos]);
			ItemData.HighScale		= (double)GetDbValue("HighScale",typeof(double),			m_drArrItem[m_nItemReadPos]);

			ItemData.Datenreduktion	= (double)GetDbValue("Datenreduktion",typeof(double),	m_drArrItem[m_nItemReadPos]);

			ItemData.DeviceCode		= (short)GetDbValue("GeraeteCodierung",typeof(short),	m_drArrItem[m_nItemReadPos]);

			int						nBitNr;
			nBitNr					= (int)GetDbValue("BitNr",typeof(int),				m_drArrItem[m_nItemReadPos]);
			// Only the low byte of BitNr is kept: 260 becomes 4.
			ItemData.BitNr			= (byte)(nBitNr & 0xff);

			ItemData.SkalenUrsprung	= (double)GetDbValue("SkalenUrsprung",typeof(double),	m_drArrItem[m_nItemReadPos]);

			ItemData.Automatische_Skalierung = (bool)GetDbValue("AutomatischeSkalierung",typeof(bool),	m_drArrItem[m_nItemReadPos]);
			ItemData.Nachkommastellen		 = (byte)((byte)GetDbValue("Nachkommastellen",typeof(byte),	m_drArrItem[m_nItemReadPos]) & 0xff);

			ItemData.Formel_aktivieren	= (bool)GetDbValue("FormelAktivieren",typeof(bool),		m_drArrItem[m_nItemReadPos]);
			ItemData.Formel				= (string)GetDbValue("Formel",typeof(string),			m_drArrItem[m_nItemReadPos]);

			// Neue PELRAVEL-Funktion. Ignoriert andere Funktionen, wenn sie gesetzt ist.
			ItemData.PELRAVELFunktion_aktivieren = (bool)GetDbValue("PELRAVELFunktionAktivieren",typeof(bool),	m_drArrItem[m_nItemReadPos]);
			ItemData.PELRAVELFunktion			= (string)GetDbValue("PELRAVELFunktion",typeof(string),			m_drArrItem[m_nItemReadPos]);


			ItemData.ContactOpenLabel  = (string)GetDbValue("ContactOpenLabel",typeof(string),		m_drArrItem[m_nItemReadPos]);
			ItemData.ContactCloseLabel   = (string)GetDbValue("ContactCloseLabel",typeof(string),	m_drArrItem[m_nItemReadPos]);

			ItemData.Limit_HiHi			= (double)GetDbValue("LimitHiHi",typeof(double),		m_drArrItem[m_nItemReadPos]);
			ItemData.Limit_HiHi_aktivieren	= (bool)GetDbValue("LimitHiHiAktivieren",typeof(bool),	m_drArrItem[m_nItemReadPos]);
			ItemData.Alarmtext_HiHi			= (string)GetDbValue("AlarmtextHiHi",typeof(string),	m_drArrItem[m_nItemReadPos]);
			ItemData.HiHiAlrBit				= (short)GetDbValue("HiHiAlrBit",typeof(short),			m_drArrItem[m_nItemReadPos]); 

			ItemData.Limit_Hi			= (double)GetDbValue("LimitHi",typeof(double),			m_drArrItem[m_nItemReadPos]);
			ItemData.Limit_Hi_aktivieren	= (bool)GetDbValue("LimitHiAktivieren",typeof(bool),	m_drArrItem[m_nItemReadPos]);
			ItemData.Alarmtext_Hi			= (string)GetDbValue("AlarmtextHi",typeof(string),		m_drArrItem[m_nItemReadPos]);
			ItemData.HiAlrBit				= (short)GetDbValue("HiAlrBit",typeof(short),			m_drArrItem[m_nItemReadPos]);

			ItemData.Limit_LoLo			= (double)GetDbValue("LimitLoLo",typeof(double),		m_drArrItem[m_nItemReadPos]);
			ItemData.Limit_LoLo_aktivieren	= (bool)GetDbValue("LimitLoLoAktivieren",typeof(bool),	m_drArrItem[m_nItemReadPos]);
			ItemData.Alarmtext_LoLo			= (string)GetDbValue("AlarmtextLoLo",typeof(string),	m_drArrItem[m_nItemReadPos]);
			ItemData.LoLoAlrBit				= (short)GetDbValue("LoLoAlrBit",typeof(short),			m_drArrItem[m_nItemReadPos]);

			ItemData.Limit_Lo			= (double)GetDbValue("LimitLo",typeof(double),			m_drArrItem[m_nItemReadPos]);
			ItemData.Limit_Lo_aktivieren	= (bool)GetDbValue("LimitLoAktivieren",typeof(bool),	m_drArrItem[m_nItemReadPos]);
			ItemData.Alarmtext_Lo			= (string)GetDbValue("AlarmtextLo",typeof(string),		m_drArrItem[m_nItemReadPos]);
			ItemData.LoAlrBit				= (short)GetDbValue("LoAlrBit",typeof(short),			m_drArrItem[m_nItemReadPos]);

			ItemData.DefaultValue		= (double)GetDbValue("Defaultwert",typeof(double),		m_drArrItem[m_nItemReadPos]);

			ItemData.Softwarealarme     = (bool)GetDbValue("Softwarealarme",typeof(bool),		m_drArrItem[m_nItemReadPos]);
			
			ItemData.AlarmHysterese			= (double)GetDbValue("Alarmhysterese",typeof(double),	m_drArrItem[m_nItemReadPos]);

			ItemData.FreigabeKanal			= (string)GetDbValue("FreigabeKanal",typeof(string),	m_drArrItem[m_nItemReadPos]);
			ItemData.FreigabeBedingung		= (string)GetDbValue("FreigabeBedingung",typeof(string),m_drArrItem[m_nItemReadPos]);

			ItemData.Historiengruppe    = (string)GetDbValue("Historiengruppe",typeof(string),	m_drArrItem[m_nItemReadPos]);

			ItemData.Deaktiviert		= (bool)GetDbValue("Deaktiviert",typeof(bool),			m_drArrItem[m_nItemReadPos]);

			ItemData.OpcItem		    = (bool)GetDbValue("OpcItem", typeof(bool),				m_drArrItem[m_nItemReadPos]);

			
			///////////////////////////////////////////////
			// Rückwärtskompatibel
			///////////////////////////////////////////////
			if(bHasViewerParam == true)
			{
				ItemData.InViewerVisible = (bool)GetDbValue("InViewerVisible", typeof(bool), m_drArrItem[m_nItemReadPos]);
				// Standard = 0 = Senden bei Wertänderung
				ItemData.ViewerSendType  = (int)GetDbValue("ViewerSendType", typeof(int), m_drArrItem[m_nItemReadPos]);
				ItemData.ViewerSendData  = (string)GetDbValue("ViewerSendData", typeof(string), m_drArrItem[m_nItemReadPos]);
				ItemData.Tag			 = (string)GetDbValue("Tag", typeof(string), m_drArrItem[m_nItemReadPos]);
			}
			else
			{
				ItemData.InViewerVisible = true;
				ItemData.ViewerSendType  = 0;
				ItemData.ViewerSendData  = "";
			}
			
			///////////////////////////////////////////////
			// Für Speicherrelevante Parameter, abhängig vom Protokolltyp
			///////////////////////////////////////////////

			short nFamily;

			// Must run before the cursor is advanced at the end, since it reads the same current
			// row.
			nFamily				= GetDeviceFamily();

			byte				Bit;
			Bit					= 0;
			// Each protocol helper reports the item's bit number through Bit; families not listed
			// leave Data null, and Bit stays 0 for the direct OPC and OPC cases.
			switch(nFamily)
			{
				case (short)ENUM.GSD.GSD_ISO1745:
					Data		= GetIso1745DataFromReader(ref Bit);
					break;

				case (short)ENUM.GSD.GSD_MODBUS:
					// Modbus rows with device code 41 and read or write code 23 take the variant
					// that splits DeviceParameter5 into index and data type.
					if(CheckForCode23AndKS108() == false)
					{
						Data	= GetModbusDataFromReader(ref Bit);
					}
					else
					{
						Data	= GetModbusKS108DataFromReader(ref Bit);
					}
					break;

				case (short)ENUM.GSD.GSD_DIRECT_OPC:
					// Da im Direktmodus keine Geräteeigenschaften den Item-Namen definieren?
					// Liegt damit der Typ von Daten? Für Variant Datatypen erzeugen wir einen
					// Fehler, da es sonst hier zu cast Fehlern bei ISO- oder Modbus-Geräten
					// kommen kann.
					Data		= (short)ENUM.GSD.GSD_DIRECT_OPC;
					break;

				case (short)ENUM.GSD.GSD_PROFIBUS:
					Data		= GetProfibusDataFromReader(ref Bit);
					break;

				case (short)ENUM.GSD.GSD_OPC:
				case (short)ENUM.GSD.GSD_DIRECT_DOUBLE_OPC:
					Data		= GetOpcDataFromReader();
					break;

				case (short)ENUM.GSD.GSD_UNDEFINED:
					Data		= (short)ENUM.GSD.GSD_UNDEFINED;
					break;
			}

			// The test-mode value comes from the server configuration and is checked for every
			// item; only direct OPC items are exempt.
			testMode		= m_cache.ConfigServer.Testmode;

			//
			// Testmodus: 
			// Setzt Funktion auf Returncode "double.NaN" setzen, wenn der Testmodus aktiviert ist
			// Der Testmodus wird nur aktiviert, wenn alte ini-Files vorhanden sind und dort Testmode=1 gesetzt ist.
			if(testMode == 1 && nFamily != (short)ENUM.GSD.GSD_DIRECT_OPC)
			{
				// Only items without an active, non-empty formula get a generated one; an existing
				// formula is kept as it is.
				if(ItemData.Formel_aktivieren == false || ItemData.Formel == null || ItemData.Formel == "")
				{
					uint    nCt				= (uint)GetDbValue("CanonialType",typeof(uint),m_drArrItem[m_nItemReadPos]);
					
					// Array items (raw code 16 or higher) get an empty formula instead.
					if(nCt < 16)			// ARRAYs ausnehmen
					{
						string	szDblMinStr;
						string	szDblMaxStr;
						double	dblHyster;
						{
							ItemData.Formel_aktivieren	= true;

							// Because Accessrights was forced into 1..3 above, values 2 and 3 take
							// this branch and 1 takes the next.
							if((ItemData.Accessrights & 0x02) == 0x02)
							{
								ItemData.Formel		= "#.";
							}
							else if(ItemData.Accessrights == 0x01)
							{
								szDblMinStr	= ItemData.LowScale.ToString();
								szDblMaxStr	= ItemData.HighScale.ToString();
						
								// The step is a thousandth of the scale span for float and double
								// items and 1.0 for all others. Example: LowScale 0 and HighScale
								// 100 as float give a step of 0.1, a threshold of 99.9 and the
								// formula "(0 * ( #. >= 99.9)) + ((#. + 0.1) * (#. < 99.9))".
								dblHyster	= System.Math.Abs((ItemData.HighScale - ItemData.LowScale) / 1000);

								if(ItemData.Canonialtype != (byte)ENUM.VT.CT_Float && ItemData.Canonialtype != (byte)ENUM.VT.CT_Double)
								{
									dblHyster = 1.0;
								}
								if(Bit == 0)
								{
									double	dblReplace	= ItemData.HighScale - dblHyster;

									szDblMaxStr			= dblReplace.ToString();

									string		expr;
									// The numbers are turned into text with the current culture's
									// number format.
									expr				= "(" + szDblMinStr + " * ( #. >= " + szDblMaxStr + ")) + ((#. + " + dblHyster + ") * (#. < " + szDblMaxStr + "))";

									ItemData.Formel		= expr;
								}
								else
								{
									ItemData.Formel		= "#.";
								}
							}
							else
							{
								ItemData.Formel		= ItemData.LowScale.ToString();
							}
						}
					}
					else
					{
						ItemData.Formel				= "";
					}
				}
			}

			// Runs after test mode so that generated formulas pass through the same replacement; a
			// failed lookup leaves the field unchanged.
			ItemData.Formel							= ReplacePIDsByItemID(ItemData.Formel);
			ItemData.PELRAVELFunktion					= ReplacePIDsByItemID(ItemData.PELRAVELFunktion);
			ItemData.FreigabeKanal					= ReplacePIDsByItemID(ItemData.FreigabeKanal);
			ItemData.FreigabeBedingung				= ReplacePIDsByItemID(ItemData.FreigabeBedingung);

			// Reader-Position für nächsten Aufruf erhöhen.
			m_nItemReadPos++;
			// Close does nothing, so after the last row the cursor stays at the end and
			// DataAvailable reports false until a new interface is selected.
			if(m_nItemReadPos >= m_drArrItem.Length)
			{
				Close(0);
			}

			return Data;
		}

		//-------------------------------------------------------------
		public string[] GetDevicesForEngTool(short nIfcType)
		{
			// Returns an array holding one "" entry when the family is not among the three
			// handled, when m_conn is null, or when the query finds no rows.
			string[] szArr		= new string[1];

			string	szWhere		= null;

			string szLocale		= m_cache.SupportedLocales[0];

			szArr[0]			= "";

			try
			{
				switch(nIfcType)
				{
					case (short)ENUM.GSD.GSD_ISO1745:
						// Each family is limited to a fixed set of GeraeteCodierung values; the
						// numbers are used as given.
						szWhere		= "SELECT * FROM Devices WHERE GeraeteFamilie = " + nIfcType.ToString() + " " +
						"AND GeraeteCodierung = 7 " +
						"ORDER BY Interfacenummer,Adresse";
						break;

					case (short)ENUM.GSD.GSD_MODBUS:
						szWhere		= "SELECT * FROM Devices WHERE " +
							"GeraeteFamilie = " + nIfcType.ToString() + " " +
							"AND (GeraeteCodierung = 16 " +
							"OR GeraeteCodierung = 17 " +
							"OR GeraeteCodierung = 24 " +
							"OR GeraeteCodierung = 18 " +
							"OR GeraeteCodierung = 22 " +
							"OR GeraeteCodierung = 19 " +
							"OR GeraeteCodierung = 20 " +
							"OR GeraeteCodierung = 21 " +
							"OR GeraeteCodierung = 23)" +
							"ORDER BY Interfacenummer,Adresse";
						break;

					case (short)ENUM.GSD.GSD_MODBUS_KS108:
						szWhere		= "SELECT * FROM Devices WHERE GeraeteFamilie = " + nIfcType.ToString() + " " +
							"AND GeraeteCodierung = 41 " +
							"ORDER BY Interfacenummer,Adresse";
						break;
				}

				// Without a prior InitDataReader m_conn is null and no query is run.
				if(szWhere != null && m_conn != null)
				{
					OleDbDataAdapter		daDevice;
					System.Data.DataTable	dtDevice;

					daDevice			= new OleDbDataAdapter(szWhere, m_conn);
					dtDevice			= new System.Data.DataTable("Devices");

					daDevice.Fill(dtDevice);
					if(dtDevice.Rows.Count > 0)
					{
						int						i;
						int						nData	= 0;
						int						nIfc	= 0;
						int						nAddr	= 0;
						int						nTyp	= 0;
						System.Data.DataRow		dr;

						string					szAddr  = m_cache.GetString("ADDR_TEXT", szLocale);
						string					szIfNr  = "MSIOPCServerNICE - IFC:";

						// If a row throws inside the loop, the array keeps the entries built so
						// far and the rest stay null, since the catch only logs.
						szArr	= new string[dtDevice.Rows.Count];

						for(i = 0; i < dtDevice.Rows.Count; i++)
						{
							dr			= dtDevice.Rows[i];
							szArr[i]	= "";

							// The ID packs three fields into one int: interface in bits 24..31,
							// address in bits 8..23, device code in bits 0..7. Example: interface
							// 2, address 5, code 16 give 33554432 + 1280 + 16 = 33555728.
							nIfc		= (int)GetDbValue("Interfacenummer",	typeof(int), dr) & 0xff;
							nData		= nIfc << 24;

							nAddr		= (int)GetDbValue("Adresse",			typeof(int), dr) & 0xffff;
							nData		= nData + (nAddr << 8);

							nTyp		= (int)GetDbValue("GeraeteCodierung",	typeof(int), dr) & 0xff;
							nData		= nData + nTyp;

							// The device code indexes DEVICETYPE.Names directly, so that array
							// needs an entry for every code the query can return.
							szArr[i]	= "ID:" + nData.ToString() + "; " + DEVICETYPE.Names[nTyp] + 
								" ; " + szAddr + nAddr.ToString() + " ; ( " + szIfNr + nIfc.ToString() + 
								" ); " + (string)GetDbValue("GeraeteBeschreibung",	typeof(string), dr);
						}
					}
				}
			}
			catch(Exception ex)
			{
				m_cache.AddMessageToLogFile(1, "(IT6) Exception error: " + ex.Message);
			}

			return szArr;
		}

		//-------------------------------------------------------------
		// Liefert Werte für den ISO1745-Datentreiber.
		//-------------------------------------------------------------
		private KANALISO1745 GetIso1745DataFromReader(ref byte Bit)
		{
			// Each DeviceParameter column is cut to the width of its target field with a mask; the
			// same column numbers carry different meanings in the other protocol helpers.
			KANALISO1745	ItemData;

			ItemData					= new KANALISO1745();

			int						nIfcParam;

			nIfcParam					= (int)GetDbValue("DeviceParameter1",	typeof(int),m_drArrItem[m_nItemReadPos]);
			ItemData.Funktionsblocknummer = (short)(nIfcParam & 0xffff);


			nIfcParam					= (int)GetDbValue("DeviceParameter2",	typeof(int),m_drArrItem[m_nItemReadPos]);
			ItemData.Funktionsnummer	= (short)(nIfcParam & 0xff);


			nIfcParam					= (int)GetDbValue("DeviceParameter3",	typeof(int),m_drArrItem[m_nItemReadPos]);
			ItemData.Code				= (short)(nIfcParam & 0xff);


			nIfcParam					= (int)GetDbValue("DeviceParameter4",	typeof(int),m_drArrItem[m_nItemReadPos]);
			// Only the low nibble is kept: 0x23 becomes 3.
			ItemData.B1Format			= (byte)(nIfcParam & 0x0f);


			nIfcParam					= (int)GetDbValue("DeviceParameter5",	typeof(int),m_drArrItem[m_nItemReadPos]);
			ItemData.ArrayPosition		= (byte)(nIfcParam & 0XFF);


			nIfcParam					= (int)GetDbValue("BitNr",typeof(int),m_drArrItem[m_nItemReadPos]);
			ItemData.Bit				= (byte)(nIfcParam & 0Xff);


			// Handed back so GetDataFromReader can use the bit number for its test-mode formula.
			Bit							= ItemData.Bit;


			ItemData.EngineeringName	= (string)GetDbValue("EngineeringName",typeof(string),m_drArrItem[m_nItemReadPos]);

			return ItemData;
		}

		//-------------------------------------------------------------
		// Liefert Werte für den Profibus-Datentreiber.
		//-------------------------------------------------------------
		private KANALPROFIBUS GetProfibusDataFromReader(ref byte Bit)
		{
			// Reads parameters 1, 4 and 5 and the bit number; parameters 2 and 3 are not used for
			// this protocol.
			KANALPROFIBUS ItemData;

			ItemData					= new KANALPROFIBUS();

			int						nIfcParam;

			nIfcParam					= (int)GetDbValue("DeviceParameter1",	typeof(int),		m_drArrItem[m_nItemReadPos]);
			// The low 16 bits form the memory address: 70000 becomes 4464.
			ItemData.usMemAddr			= (ushort)(nIfcParam & 0xffff);


			nIfcParam					= (int)GetDbValue("DeviceParameter4",	typeof(int),		m_drArrItem[m_nItemReadPos]);
			ItemData.iFormat			= (short)(nIfcParam & 0x0f);


			nIfcParam					= (int)GetDbValue("DeviceParameter5",	typeof(int),		m_drArrItem[m_nItemReadPos]);
			// Parameter 5 is cut to its low nibble here, unlike Modbus, which keeps a full byte.
			ItemData.NoDec				= (short)(nIfcParam & 0x0f);


			nIfcParam					= (int)GetDbValue("BitNr",typeof(int),m_drArrItem[m_nItemReadPos]);
			ItemData.bitNr				= (byte)(nIfcParam & 0xff);


			Bit							= ItemData.bitNr;

			return ItemData;
		}

		//-------------------------------------------------------------
		// Liefert Werte für den Modbus-Datentreiber.
		//-------------------------------------------------------------
		private KANALMODBUS GetModbusDataFromReader(ref byte Bit)
		{
			// Standard Modbus layout; the identifier, index and data type fields are always 0 in
			// this variant.
			KANALMODBUS ItemData;
			ItemData				= new KANALMODBUS();

			int						nIfcParam;

			int						nFormat;

			nIfcParam				= (int)GetDbValue("DeviceParameter1",	typeof(int),	m_drArrItem[m_nItemReadPos]);
			// The plain cast keeps the low 16 bits, so 70000 becomes 4464.
			ItemData.SpeicherAdresse = (ushort)nIfcParam;

			nIfcParam				= (int)GetDbValue("DeviceParameter2",	typeof(int),	m_drArrItem[m_nItemReadPos]);
			ItemData.ReadCode		= (byte)(nIfcParam & 0xff);

			nIfcParam				= (int)GetDbValue("DeviceParameter3",	typeof(int),	m_drArrItem[m_nItemReadPos]);
			ItemData.WriteCode		= (byte)(nIfcParam & 0xff);

			nIfcParam				= (int)GetDbValue("DeviceParameter4",	typeof(int),	m_drArrItem[m_nItemReadPos]);
			// Kept as an int holding one byte before it is stored as the format.
			nFormat					= (byte)(nIfcParam & 0xff);

			ItemData.Format			= (byte)nFormat;

			nIfcParam				= (int)GetDbValue("DeviceParameter5",	typeof(int),	m_drArrItem[m_nItemReadPos]);
			ItemData.NoDec			= (byte)(nIfcParam & 0xff);


			nIfcParam				= (int)GetDbValue("BitNr",typeof(int),m_drArrItem[m_nItemReadPos]);
			ItemData.Bit			= (byte)(nIfcParam & 0xff);


			Bit						= ItemData.Bit;


			ItemData.EngineeringName = (string)GetDbValue("EngineeringName",typeof(string),m_drArrItem[m_nItemReadPos]);

			// Zusätzliche Parameter wurden nicht in die HAT-Datei gelegt
			ItemData.Ident			= 0;
			ItemData.ModbusIndex	= 0;
			ItemData.Datentyp		= 0;


			return ItemData;
		}

		//-------------------------------------------------------------
		private bool CheckForCode23AndKS108()
		{
			// The parameters are read before the device code is checked; true only when the device
			// code is 41 and either the read code or the write code is 23.
			byte ReadCode		= 0;
			byte WriteCode		= 0;
			short nCode;

			nCode = GetDeviceCode();

			int						nIfcParam;
			nIfcParam			= (int)GetDbValue("DeviceParameter2",	typeof(int),	m_drArrItem[m_nItemReadPos]);
			ReadCode			= (byte)(nIfcParam & 0xff);
			nIfcParam			= (int)GetDbValue("DeviceParameter3",	typeof(int),	m_drArrItem[m_nItemReadPos]);
			WriteCode			= (byte)(nIfcParam & 0xff);

			// Anvisierter Target ist die KS Konfiguration. Muss vom Gerätetype her auch
			// eine KS sein.
			if(nCode != 41)
			{
				return false;
			}

			if(ReadCode == 23 || WriteCode == 23)
			{
				return true;
			}

			return false;
		}

		//-------------------------------------------------------------
		// Liefert Werte für den Modbus-Datentreiber für eine Konfiguration
		// No 23-Ziel. Der ModbusIndex ist in diesem Fall ein INT-Wert.
		//-------------------------------------------------------------
		private KANALMODBUS GetModbusKS108DataFromReader(ref byte Bit)
		{
			// Layout for the code-23 case: parameter 1 becomes the identifier, the memory address
			// and decimals are fixed at 0, and parameter 5 carries two 16-bit fields.
			KANALMODBUS ItemData;

			ItemData					= new KANALMODBUS();

			int						nIfcParam;

			nIfcParam					= (int)GetDbValue("DeviceParameter1",	typeof(int),	m_drArrItem[m_nItemReadPos]);
			ItemData.SpeicherAdresse	= 0;
			// Negative values are folded above int.MaxValue through unchecked wraparound: -1 gives
			// 2147483648 and -5 gives 2147483652; non-negative values are kept.
			ItemData.Ident			    = (uint)(nIfcParam < 0 ? (int.MaxValue - nIfcParam) : nIfcParam);

			nIfcParam					= (int)GetDbValue("DeviceParameter2",	typeof(int),	m_drArrItem[m_nItemReadPos]);
			ItemData.ReadCode			= (byte)(nIfcParam & 0xff);

			nIfcParam					= (int)GetDbValue("DeviceParameter3",	typeof(int),	m_drArrItem[m_nItemReadPos]);
			ItemData.WriteCode			= (byte)(nIfcParam & 0xff);

			nIfcParam					= (int)GetDbValue("DeviceParameter4",	typeof(int),	m_drArrItem[m_nItemReadPos]);
			ItemData.Format				= (byte)(nIfcParam & 0xff);

			nIfcParam					= (int)GetDbValue("DeviceParameter5",	typeof(int),	m_drArrItem[m_nItemReadPos]);
			ItemData.NoDec				= 0;
			// Example: 0x00030007 gives ModbusIndex 7 and, from the upper 16 bits shifted down by
			// 16, Datentyp 3.
			ItemData.ModbusIndex		= (ushort)(nIfcParam & 0xffff);
			ItemData.Datentyp			= (ushort)((nIfcParam & 0xffff0000) >> 4 * 4);


			nIfcParam					= (int)GetDbValue("BitNr",typeof(int),m_drArrItem[m_nItemReadPos]);
			ItemData.Bit				= (byte)(nIfcParam & 0xff);


			Bit							= ItemData.Bit;


			ItemData.EngineeringName	= (string)GetDbValue("EngineeringName",typeof(string),m_drArrItem[m_nItemReadPos]);
			return ItemData;
		}

		//-------------------------------------------------------------
		// Liefert den ItemNamen in eine KANALOPC-Struktur. 
		private KANALOPC GetOpcDataFromReader()
		{
			// Only the EngineeringName column is read; it is used as the OPC item name.
			KANALOPC	ItemData			= new KANALOPC();

			ItemData.OPCItem				= (string)GetDbValue("EngineeringName",typeof(string),	m_drArrItem[m_nItemReadPos]);

			return ItemData;
		}

		//-------------------------------------------------------------
		private object GetDbValue(string szDbItem, Type type, System.Data.DataRow dr)
		{
		    // Starts from a boxed 0.0 so that a DBNull column converts to 0, false or "" of the
		    // requested type. If the column is missing, the catch returns that boxed double; if a
		    // conversion fails, it returns the unconverted column value. The caller's unboxing
		    // cast then throws InvalidCastException.
		    object  obj = 0.0;
			object	objDBVal	= null;
			
			try
			{
				if(dr[szDbItem].GetType() != Type.GetType("System.DBNull"))
				{
					obj		= dr[szDbItem];
					objDBVal = obj;
				}

				// String requests are the one case that tests objDBVal, so DBNull yields "" rather
				// than "0".
				if(type == Type.GetType("System.String"))
				{
					obj = objDBVal != null ? (object) Convert.ToString(objDBVal) : (object) "";
				}
				else if(type == Type.GetType("System.Boolean"))
				{
					obj = Convert.ToBoolean(obj);
				}
				else if(type == Type.GetType("System.Byte"))
				{
					obj = Convert.ToByte(obj);
				}
				else if(type == Type.GetType("System.SByte"))
				{
					obj = Convert.ToSByte(obj);
				}
				else if(type == Type.GetType("System.Int16"))
				{
					obj = Convert.ToInt16(obj);
				}
				else if(type == Type.GetType("System.UInt16"))
				{
					obj = Convert.ToUInt16(obj);
				}
				else if(type == Type.GetType("System.Int32"))
				{
					obj = Convert.ToInt32(obj);
				}
				else if(type == Type.GetType("System.UInt32"))
				{
					obj = Convert.ToUInt32(obj);
				}
				else if(type == Type.GetType("System.Int64"))
				{
					obj = Convert.ToInt64(obj);
				}
				else if(type == Type.GetType("System.UInt64"))
				{
					obj = Convert.ToUInt64(obj);
				}
				else if(type == Type.GetType("System.Single"))
				{
					obj = Convert.ToSingle(obj);
				}
				else if(type == Type.GetType("System.Double"))
				{
					// Requested types not listed here, such as DateTime, get the raw column value
					// back, or 0.0 for DBNull.
					obj = Convert.ToDouble(obj);
				}
			}
			catch(Exception ex)
			{
				m_cache.AddMessageToLogFile(1, "(IT7) Exception error: " + ex.Message);
				return obj;
			}

			return obj;
		}

		//-------------------------------------------------------------
		private string ChangeSeparatorInItemname(string szItemName, string szSeparator)
		{
			// Only "/" and "." are applied; with "/" the replace changes nothing. A null name with
			// a valid separator throws at Replace.
			string		szDummy = szItemName;

			if(szSeparator != null)
			{
				if(szSeparator == "/" || szSeparator == ".")
				{
					szDummy			= szDummy.Replace("/", szSeparator);
				}
			}
			return szDummy;
		}

		//------------------------------------------------------------
		// Im Ausdruck stehen meist Parameter, die evaluiert werden sollen.
		// Wobei diese Parameter i.d.R. eine PID sind. Konstruktionsbedingt
		// (oder Unvermögen des Autors) wird bei der Zuerstellung des 
		// Parts die Itemliste aus der DB in eine Struktur geholt, die    
		// vom Versioprgramm verstanden wird. Hier ist das Trennzeichen  
		// "/" und der volle Itemname. Bei den Ausdrücken handelt es sich 
		// um PIDs, die im Ausdruck enthalten sind. Bei der PELRAVEL-Formel wird
		// mein Trennzeichen verwendet (".") und der Itemname besteht aus 
		// aus Hierachie und Kanal. Die Liste aus der Cache-Funktion      
		// getItemListFromDatabase () enthalat solche Namen, deshalb ersetze
		// ich die Tokens in den Ausdrücken #PIDn mit den Itemnamen.      
		//------------------------------------------------------------
		public string ReplacePIDsByItemID(string szExpr)
		{
			// Returns the input unchanged when it is null, shorter than five characters after
			// trimming, or has no "#PID". On any unknown PID or unnamed item the original text is
			// returned, dropping replacements already made.
			string		szExprRtn	= szExpr;
			if(szExpr == null || szExpr.Trim().Length < 5 || szExpr.IndexOf("#PID") == -1)
			{
				return szExpr;
			}

			try
			{
				string		szDummy;

				szDummy				= szExpr;

				int			nIdx;
				string		szPID;
				string		szItemName;

				nIdx				= szExpr.IndexOf("#PID");
				while(nIdx != -1)
				{
					// szDummy is the text right after "#PID", so ExtractNumber reads only the
					// digits of this token.
					szDummy			= szDummy.Substring(nIdx + 4);

					szPID			= ExtractNumber(szDummy);
					if(szPID != null)
					{
						szDummy		= szDummy.Substring(szPID.Length);

						Object[]	dr = null;
						string		szFilter;

						szFilter	= "PID = " + szPID;
						// The whole Items table is searched, not just the selected interface, so a
						// formula may refer to items of any interface.
						dr			= m_dtItem.Select(szFilter);


						string szLocale		= m_cache.SupportedLocales[0];
						string szMsg		= null;



						if(dr.Length > 0)
						{
							szItemName			= GetItemIdFromDataRow((System.Data.DataRow)dr[0]);
							if(szItemName != null)
							{
								// Every "#PID<n>" not followed by another digit becomes
								// "#'<name>'"; the lookahead keeps "#PID12" from matching inside
								// "#PID123", and "$" is doubled so Regex treats it literally in
								// the replacement. Example: "#PID12 + #PID123" becomes "#'A/B' +
								// #PID123" and the next pass handles 123.
								szExpr			= Regex.Replace(szExpr, "#PID" + szPID + "(?!\\d)", ("#'" + szItemName + "'").Replace("$", "$$"));
							}
							else
							{
								szMsg			= m_cache.GetString("DBGINFO_PIDNOTFOUND", szLocale);
								szMsg			= szMsg.Replace("%nnnnn%", szPID);
								szMsg			= szMsg.Replace("%*****%", szExprRtn);
								m_cache.AddMessageToLogFile(1, szMsg);

								return szExprRtn;
							}
						}
						else
						{
							szMsg			= m_cache.GetString("DBGINFO_PIDNOTFOUND", szLocale);
							szMsg			= szMsg.Replace("%nnnnn%", szPID);
							szMsg			= szMsg.Replace("%*****%", szExprRtn);
							m_cache.AddMessageToLogFile(1, szMsg);

							return szExprRtn;
						}


						// The scan restarts from the beginning of the updated text; since all
						// copies of the handled token are gone, the next match is a different PID.
						nIdx				= szExpr.IndexOf("#PID");
						szDummy				= szExpr;
					}
				}
			}
			catch(Exception ex)
			{
				m_cache.AddMessageToLogFile(1, "(IT8) Exception error: " + ex.Message);
				return szExprRtn;
			}

			return szExpr;
		}


		//-------------------------------------------------------------
		// Liefert den Itemnamen aus dem angegebenen DB-Recrod. 
		// Setzt dem Itemnamen die Hierachie aus der DB-Spalte Hierachie voran, 
		// wenn der Itemname mit "/" beginnt. Wenn der Itemname mit "./" beginnt, entferne 
		// das "." und setzt dem Itemnamen der Hierachie voran.
		//-------------------------------------------------------------
		private string GetItemIdFromDataRow(System.Data.DataRow dr)
		{
			// Uses the same naming rule as GetItemID so names put into formulas match those the
			// items get; null when no row is given.
			if(dr != null)
			{
				string  szHier, szItem;

				szHier				= (string)GetDbValue("Hierachie", typeof(string), dr);
				if(szHier != null && szHier.Trim() == "/")
				{
					szHier = null;
				}

				szItem				= (string)GetDbValue("Itemname", typeof(string), dr);
				if(szItem != null)
				{
					szItem			= szItem.Trim();
					if(szItem.Length > 1 && szItem.Substring(0, 1) == "/")
					{
						return ChangeSeparatorInItemname(szHier + szItem, m_Separator);
					}
					else if(szItem.Length > 2 && szItem.Substring(0, 2) == "./")
					{
						return ChangeSeparatorInItemname(szHier + szItem.Substring(1), m_Separator);
					}
					else
					{
						return szItem;
					}
				}
				else
				{
					return null;
				}
			}
			return null;
		}

		//------------------------------------------------------------
		private string ExtractNumber(string szValStr)
		{
			// Collects the leading run of digits: "12+3" gives "12". Returns null when the first
			// character is not a digit or the string is empty.
			string					szNumber		= null;
			for(int i = 0; i < szValStr.Length; i++)
			{
				if(Char.IsNumber(szValStr, i))
				{
					szNumber	= szNumber + szValStr.Substring(i, 1);
				}
				else
				{
					break;
				}
			}
			return szNumber;
		}

		//-------------------------------------------------------------
		// Ermittelt den Filenamen der MS Access-Datenbank aus den
		// Konfigurationsdaten.
		//-------------------------------------------------------------
		private string GetConfigDbFileName()
		{
			// Builds the database path from the configuration name, base directory and data
			// directory with the ".cdb" extension. The initial file name only survives when an
			// exception happens before either branch overwrites it; the catch logs and returns
			// whatever the variable holds.
			string				DBfilename		= null;
			int					i;
			int					nNrOfDirs		= 2;
			int					nBeginOfDir;

			try
			{
				DBfilename						= "PELRAVELNetConfDB.cdb";

				CONFIG				cd			= m_cache.ConfigData;
				CONFIGSERVER		svd			= m_cache.ConfigServer;

				// Without a configured name, name, base directory and data directory are set to
				// defaults, the base being the application's startup folder.
				if(cd.szName == null)
				{
					cd.szName					= "Standard";
					cd.szBaseDir				= System.Windows.Forms.Application.StartupPath;
					cd.szDataDir				= "DATA";
				}


				nNrOfDirs				= 2;
				// A base directory containing "..\\" climbs two folders up from the assembly's
				// location, one containing ".\\" climbs one; other base directories are used as
				// absolute paths below.
				nBeginOfDir				= cd.szBaseDir.IndexOf("..\\");
				if(nBeginOfDir == -1)
				{
					nNrOfDirs			= 1;
					nBeginOfDir			= cd.szBaseDir.IndexOf(".\\");
				}
				if(nBeginOfDir != -1)
				{
					string				nModuleLocation;
					nModuleLocation	    = Assembly.GetExecutingAssembly().CodeBase;

					// Here base and data directory are joined without a separator, so a relative
					// base must end with a backslash. Example: ".\\" with "DATA" and "Standard"
					// gives ".\\DATA\\Standard.cdb", cut to "DATA\\Standard.cdb".
					DBfilename		        = cd.szBaseDir + cd.szDataDir + "\\" + cd.szName + ".cdb";
					DBfilename				= DBfilename.Substring(nBeginOfDir + 2);	//"..\\"

					nBeginOfDir				= nModuleLocation.LastIndexOf("://");
					if(nBeginOfDir != -1)
					{										//"file://"
						// Drops the scheme and slashes of the CodeBase URI, keeping
						// "C:/App/bin/x.dll" when a drive colon follows, or the leading "/" of a
						// path without a drive.
						nModuleLocation		= nModuleLocation.Substring(nBeginOfDir + (nModuleLocation.IndexOf(':', nBeginOfDir + 3) == -1 ? 3 : 4)); // keep the root of a path without a drive
					}
					// Each pass removes the last "/" segment; from "C:/App/bin/x.dll" one pass
					// leaves "C:/App/bin", so the example above yields
					// "C:/App/bin\\DATA\\Standard.cdb".
					for(i = 0; i < nNrOfDirs; i++)
					{
						nBeginOfDir			= nModuleLocation.LastIndexOf("/");
						if(nBeginOfDir != -1)
						{
							nModuleLocation	= nModuleLocation.Substring(0, nBeginOfDir);
						}
					}
					DBfilename				= nModuleLocation + "\\" + DBfilename;
				}
				else
				{
					// Absolute case: the parts are joined with backslashes, so the base directory
					// must not end with one to avoid a doubled separator.
					DBfilename				= cd.szBaseDir + "\\" + cd.szDataDir + "\\" + cd.szName + ".cdb";
				}
			}
			catch(Exception ex)
			{
				m_cache.AddMessageToLogFile(1, "(IT9) Exception error: " + ex.Message);
			}
			return DBfilename;
		}
	}
}
