/*
 * Turns a Modbus device description, stored as XML and loaded into a typed DataSet, into a flat
 * list of ITEM_MODBUS entries, and can also write a small sample file in the same schema.
 * ReadDataset loads the file and walks down the table hierarchy: device list, device, function or
 * channel lists, functions, parameter and signal lists, and finally each parameter or signal row.
 * ReadBlockParameter turns each such row into an integer item and, for float data types, a second
 * float item. Each item goes into m_itemList and its name into m_ItemNames, which CheckName
 * searches to give repeated names numeric suffixes. Both lists live on the instance and are never
 * reset, so a second read on the same object appends to the first result.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Data;
using TordeVel;
using System.Xml.Serialization;
using System.Text;

namespace GardeRen
{
	//-------------------------------------------------------------------------------------
	/// <summary>
	/// Reads the device configuration file (XML) 
	/// </summary>
	//-------------------------------------------------------------------------------------
	public class SymbolFileModbus
	{
        /// <summary>
        /// Items gathered by all reads of this instance; ReadDataset returns this same list object.
        /// </summary>
        private ArrayList m_itemList = new ArrayList();
        /// <summary>
        /// Every item name handed out so far; CheckName searches it, so each new name must be added
        /// here before the next CheckName call.
        /// </summary>
        private ArrayList m_ItemNames = new ArrayList();
        /// <summary>
        /// Passed to PELRAVELResources to pick the language of the message box texts.
        /// </summary>
        private String m_CultureString = "de";
        /// <summary>
        /// Selects the Format bytes set in ReadBlockParameter: 1 for integer and fixpoint and 3 for
        /// float when true, 2 and 6 when false.
        /// </summary>
        private bool m_bOldModbusFormat = true;

        // to read old or new data format for device files
        public SymbolFileModbus(String szCultureString, bool bOldModbusFormat)
        {
            m_CultureString = szCultureString;
            m_bOldModbusFormat = bOldModbusFormat;
        }

        //-------------------------------------------------------------------------------------
		/// <summary>
		/// read the modbus device configuration file
		/// </summary>
		/// <param name="szFile">file path</param>
		//-------------------------------------------------------------------------------------
		public ArrayList ReadDataset(string szFile)
		{
			// Typed dataset whose tables and relations give the XML shape the read methods expect.
			ConfigFiles.XMLSchemaRENNEDORModbus ds = new ConfigFiles.XMLSchemaRENNEDORModbus();
			DataRow dr = null;
			DataTable tr = null;

            // load resource text
            PELRAVELResources pelravelRes = new PELRAVELResources(m_CultureString);


			// read from device file
			try
			{
                ds.ReadXml(szFile, System.Data.XmlReadMode.Auto);
                tr = ds.DeviceList;
                // Each DeviceList row starts one ReadDevice pass; a failure while loading the file
                // or in this loop falls to the catch below and yields null.
                for (int i = 0; i < tr.Rows.Count; i++)
                {
                    dr = tr.Rows[i];
                    int DeviceList_Id = Convert.ToInt32(dr["DeviceList_Id"]);
                    ReadDevice(ds, DeviceList_Id);
                }


				// An empty result shows a localized error and returns null, so a non-null return
				// always holds at least one item.
				if(m_itemList.Count <= 0) 
				{
					MessageBox.Show(pelravelRes.GetString("XML_NO_DATA"), pelravelRes.GetString("ERROR"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
					return null;
				}
				return m_itemList;
			}
			catch(Exception e)
			{
				// The message is only kept in a local; unlike the empty case, no dialog is shown
				// and the caller just gets null.
				string s = e.Message;
				return null;
			}
		}



		/// <summary>
		/// Walks every row of the Device table and, for each Modbus device, reads its function
		/// lists and then its channel lists. An exception ends the walk at the failing row; items
		/// added before it stay in m_itemList.
		/// </summary>
		private void ReadDevice(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id)
		{
			// --------------- data type   ----------------------
			const string TYPE              = "Type";
			const string LANGUAGE          = "Language";
			const string PROTOCOL          = "Protocol";

			string	szProtocol		= null;
			DataRow drow	        = null;
			DataTable tr			= null;

			// load resource text
			PELRAVELResources pelravelRes = new PELRAVELResources(m_CultureString);
		
			try
			{
				tr= ds.Device;
				for (int i = 0; i < tr.Rows.Count; i++)
				{
					//Retrieve the fileds into strings
					drow	= tr.Rows[i];
					// A DBNull in any of these columns makes the string cast throw, which the
					// catch below turns into the end of the loop.
					string szType = (string) drow[TYPE];
					string szLanguage = (string) drow[LANGUAGE];
					// string.Contains is case-sensitive, so only protocol text containing
					// upper-case MODBUS passes the check below.
					szProtocol = (string) drow[PROTOCOL];
					// check for Protocol = Modbus
					if(szProtocol == null || szProtocol.Contains( "MODBUS" ) == false)
					{
						// protocol is not modbus
						MessageBox.Show(pelravelRes.GetString("XML_NOT_MODBUS"), pelravelRes.GetString("ERROR"), System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
						// Returning here skips all later Device rows but keeps the items of
						// earlier devices.
						return;
					}
					// read datasets
					int id = Convert.ToInt32( drow["Device_Id"]);
					// Function lists are read before channel lists, so on a name clash the
					// function item keeps the plain name and the channel item gets the _1 suffix.
					ReadFunctionList(ds, id);
                    ReadChannelList(ds, id);

				}

			}
			catch (Exception e)
			{
				// any error
				string s = e.Message;

			}
		}

		/// <summary>
		/// Reads every FunctionList row with no filter and passes each list id to ReadFunction.
		/// </summary>
		private void ReadFunctionList(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id)
		{
			// find all functionlist blocks
			DataTable tr			= ds.FunctionList;
			foreach (DataRow drow in tr.Select())
			{
				int id = Convert.ToInt32( drow["FunctionList_Id"]);
				ReadFunction(ds, id);
			}
		}

        /// <summary>
        /// Reads every ChannelList row and passes its ChannelList_Id to ReadFunctionCh, which picks
        /// the functions belonging to that list.
        /// </summary>
        private void ReadChannelList(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id)
        {
            // find all channellist blocks
            DataTable tr = ds.ChannelList;
            foreach (DataRow drow in tr.Select())
            {
                int id = Convert.ToInt32(drow["ChannelList_Id"]);
                ReadFunctionCh(ds, id);
            }
        }

		/// <summary>
		/// Like ReadFunctionList, but the Select filter keeps only lists whose Device_Id equals Id.
		/// </summary>
		private void ReadFunctionListAlt(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id)
		{
			// find all functionlist blocks for the device
			DataTable tr			= ds.FunctionList;
			foreach (DataRow drow in tr.Select("Device_Id = " + Id.ToString() ) )
			{
				int id = Convert.ToInt32( drow["FunctionList_Id"]);
				ReadFunction(ds, id);
			}
		}

		/// <summary>
		/// For each Function row in the list, builds the key prefixes from the trimmed Name, e.g.
		/// Name " Pump " gives "Parameter/Pump" and "Signal/Pump", and reads parameters before
		/// signals.
		/// </summary>
		private void ReadFunction(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id)
		{
			const string NAME              = "Name";

			// find all functions
			DataTable tr			= ds.Function;
			string szKey;
			foreach (DataRow drow in tr.Select("FunctionList_Id = " + Id.ToString()) )
			{
				int id = Convert.ToInt32( drow["Function_Id"]);
				//read all Parameters for the function
				szKey = "Parameter/"+((string) drow[NAME]).Trim();
				ReadParameterlist( ds, id, szKey);
				//read all Signals for the function
				szKey = "Signal/"+((string) drow[NAME]).Trim();
				ReadSignallist( ds, id, szKey);
			}
		}

        /// <summary>
        /// Channel counterpart of ReadFunction, working on the FunctionCh tables.
        /// </summary>
        private void ReadFunctionCh(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id)
        {
            const string NAME = "Name";

            // find all functions
            DataTable tr = ds.FunctionCh;
            string szKey;
            // FunctionCh rows are matched by climbing two relations, FunctionListCh_FunctionCh
            // then Channel_FunctionListCh, and comparing the channel row's ChannelList_Id; a
            // missing parent makes GetParentRow return null, the indexer throws, and ReadDevice's
            // catch ends the walk.
            foreach (DataRow drow in tr.Select())
            {
                // only the functions of the channels in this channel list
                if (Convert.ToInt32(drow.GetParentRow("FunctionListCh_FunctionCh").GetParentRow("Channel_FunctionListCh")["ChannelList_Id"]) != Id)
                    continue;
                int id = Convert.ToInt32(drow["FunctionCh_Id"]);
                //read all Parameters for the function
                szKey = "Parameter/" + ((string)drow[NAME]).Trim();
                ReadParameterlistCh(ds, id, szKey);
                //read all Signals for the function
                szKey = "Signal/" + ((string)drow[NAME]).Trim();
                ReadSignallistCh(ds, id, szKey);
            }
        }

		/// <summary>
		/// Same steps as ReadFunction: parameters, then signals, for each function of the list.
		/// </summary>
		private void ReadFunctionAlt(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id)
		{
			const string NAME              = "Name";

			// find all functions
			DataTable tr			= ds.Function;
			string szKey;
			foreach (DataRow drow in tr.Select("FunctionList_Id = " + Id.ToString()) )
			{
				int id = Convert.ToInt32( drow["Function_Id"]);
				//read all Parameters for the function
				szKey = "Parameter/"+((string) drow[NAME]).Trim();
				ReadParameterlist( ds, id, szKey);
				//read all Signals for the function
				szKey = "Signal/"+((string) drow[NAME]).Trim();
				ReadSignallist( ds, id, szKey);
			}
		}

		/// <summary>
		/// Passes every SignalList row to ReadSignal with the given key.
		/// </summary>
		private void ReadSignallistAlt1(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id, string szKey)
		{
			// find all functionlist blocks
			DataTable tr			= ds.SignalList;
			foreach (DataRow drow in tr.Select())
			{
				int id = Convert.ToInt32( drow["SignalList_Id"]);
				ReadSignal(ds, id, szKey);
			}
		}

		/// <summary>
		/// Select keeps only signal lists whose Function_Id equals Id.
		/// </summary>
		private void ReadSignallist(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id, string szKey)
		{
			// find datasets for function
			DataTable tr			= ds.SignalList;
			foreach (DataRow drow in tr.Select("Function_Id = " + Id.ToString() ) )
			{
				int id = Convert.ToInt32( drow["SignalList_Id"]);
				ReadSignal(ds, id, szKey);
			}
		}
		/// <summary>
		/// Channel form: filters SignalListCh by FunctionCh_Id and reads rows from SignalCh.
		/// </summary>
		private void ReadSignallistCh(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id, string szKey)
		{
			// find datasets for function
			DataTable tr			= ds.SignalListCh;
			foreach (DataRow drow in tr.Select("FunctionCh_Id = " + Id.ToString() ) )
			{
				int id = Convert.ToInt32( drow["SignalListCh_Id"]);
				ReadSignalCh(ds, id, szKey);
			}
		}
		/// <summary>
		/// Passes every ParameterList row to ReadParameter with the given key.
		/// </summary>
		private void ReadParameterlistAlt1(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id, string szKey)
		{
				// find all parameterlist blocks
			DataTable tr			= ds.ParameterList;
			foreach (DataRow drow in tr.Select() )
			{
				int id = Convert.ToInt32( drow["ParameterList_Id"]);
				ReadParameter(ds, id, szKey);
			}
		}
		
		/// <summary>
		/// Select keeps only parameter lists whose Function_Id equals Id.
		/// </summary>
		private void ReadParameterlist(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id, string szKey)
		{
			// find datasets for function
			DataTable tr			= ds.ParameterList;
			foreach (DataRow drow in tr.Select("Function_Id = " + Id.ToString() ) )
			{
				int id = Convert.ToInt32( drow["ParameterList_Id"]);
				ReadParameter(ds, id, szKey);
			}
		}
		/// <summary>
		/// Channel form: filters ParameterListCh by FunctionCh_Id and reads rows from ParameterCh.
		/// </summary>
		private void ReadParameterlistCh(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id, string szKey)
		{
			// find datasets for function
			DataTable tr			= ds.ParameterListCh;
			foreach (DataRow drow in tr.Select("FunctionCh_Id = " + Id.ToString() ) )
			{
				int id = Convert.ToInt32( drow["ParameterListCh_Id"]);
				ReadParameterCh(ds, id, szKey);
			}
		}

		/// <summary>
		/// Each Signal row of the list becomes one or two items through ReadBlockParameter under
		/// the same key.
		/// </summary>
		private void ReadSignal(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id, string szKey)
		{
			// find datasets for function
			DataTable tr			= ds.Signal;
			foreach (DataRow drow in tr.Select("SignalList_Id = " + Id.ToString() ) )
			{
				ReadBlockParameter(drow, szKey);
			}
		}
		private void ReadSignalCh(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id, string szKey)
		{
			// find datasets for function
			DataTable tr			= ds.SignalCh;
			foreach (DataRow drow in tr.Select("SignalListCh_Id = " + Id.ToString() ) )
			{
				ReadBlockParameter(drow, szKey);
			}
		}
		
		/// <summary>
		/// Each Parameter row of the list becomes one or two items through ReadBlockParameter under
		/// the same key.
		/// </summary>
		private void ReadParameter(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id, string szKey)
		{
			// find datasets for function
			DataTable tr			= ds.Parameter;
			foreach (DataRow drow in tr.Select("ParameterList_Id = " + Id.ToString() ) )
			{
				ReadBlockParameter(drow, szKey);
			}
		}
		private void ReadParameterCh(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id, string szKey)
		{
			// find datasets for function
			DataTable tr			= ds.ParameterCh;
			foreach (DataRow drow in tr.Select("ParameterListCh_Id = " + Id.ToString() ) )
			{
				ReadBlockParameter(drow, szKey);
			}
		}
		
		
		// read ParameterBlockDesc
		private void ReadBlockParameter(DataRow dr, string szKey)
		{
			const string NAME              = "Name";
			const string DESCR	   = "Description";
			const string ZUGRIFF		= "Access";
			const string MINVAL		= "ValueMin";
			const string MAXVAL		= "ValueMax";
			const string MBINT			= "ModbusInt";
			const string MBFLOAT		= "ModbusFloat";
			const string DATATYPE		= "Datatype";

			SYMBOLPARAMETERMODBUS spInt;				// integer value
			SYMBOLPARAMETERMODBUS spFix1,spFix2,spFix3;	// fix pointt values
			SYMBOLPARAMETERMODBUS spFloat;				// float value
			string szDatatype	= null;						// datatype
			ITEM_MODBUS	item			= new ITEM_MODBUS();

            spInt = new SYMBOLPARAMETERMODBUS();
            spFix1 = new SYMBOLPARAMETERMODBUS();
            spFix2 = new SYMBOLPARAMETERMODBUS();
            spFix3 = new SYMBOLPARAMETERMODBUS();
            spFloat = new SYMBOLPARAMETERMODBUS();

			try
			{

                // Format bytes depend on the file generation chosen in the constructor.
                byte floatfmt;
                byte datafmt;
                // modbus format changed betweeen old and new files
                if (m_bOldModbusFormat)
                {
                    floatfmt = 3;
                    datafmt = 1;
                }
                else
                {
                    floatfmt = 6;
                    datafmt = 2;
                }


				//Filling the Symbol Parameter
				spInt.Canonialtype = (byte)4; // int
                // The integer view uses Canonialtype 4 with no decimals; the fixpoint views use 8
                // with 1, 2 and 3 decimals, and the float view 8 with 0 decimals.
                spInt.Decimals = (byte)0;
                spInt.Format = datafmt;
				spFix1.Canonialtype = (byte)8; // fixpoint
				spFix1.Decimals = (byte)1;
                spFix1.Format = datafmt;
				spFix2.Canonialtype = (byte)8; // fixpoint
				spFix2.Decimals = (byte)2;
                spFix2.Format = datafmt;
				spFix3.Canonialtype = (byte)8; // fixpoint
				spFix3.Decimals = (byte)3;
                spFix3.Format = datafmt;
				spFloat.Canonialtype = (byte)8; // floa
                spFloat.Decimals = (byte)0;
                spFloat.Format = floatfmt;

				// Access text gives 1 for "r" and adds 2 for "w", so "r/w" gives 3 and "w" alone
				// 2; the read check assigns and the write check adds, so this order matters, and
				// both searches are case-sensitive.
				string step7tmp = (string) dr[ZUGRIFF];
				if (step7tmp.IndexOf("r") != -1) 
				{
					spInt.Accessrights = 1;   
				}
				if (step7tmp.IndexOf("w") != -1) 
				{
					spInt.Accessrights += 2; 
				}                            
				spFix1.Accessrights = spInt.Accessrights;
				spFix2.Accessrights = spInt.Accessrights;
				spFix3.Accessrights = spInt.Accessrights;
				spFloat.Accessrights = spInt.Accessrights;

				// A failing parse here ends the row in the catch before anything is added to the
				// lists.
				spInt.MinVal  = GetDoubleValueFromString((string)dr[MINVAL]);  
				spInt.MaxVal  = GetDoubleValueFromString((string)dr[MAXVAL]);   
				spFix1.MinVal  = spInt.MinVal;
				spFix1.MaxVal  = spInt.MaxVal;
				spFix2.MinVal  = spInt.MinVal;
				spFix2.MaxVal  = spInt.MaxVal;
				spFix3.MinVal  = spInt.MinVal;
				spFix3.MaxVal  = spInt.MaxVal;
				spFloat.MinVal = spInt.MinVal;
				spFloat.MaxVal = spInt.MaxVal;

				spInt.ReadCode = 4;     
				spFix1.ReadCode = 4;
				spFix2.ReadCode = 4;
				spFix3.ReadCode = 4;
				spFloat.ReadCode = 4;
				// -- rights check -----------------
				if (spInt.Accessrights >= 2)
				{
					// Write codes are set only when access includes "w" (value 2 or 3): 6 for the
					// integer and fixpoint views, 16 for float; read-only rows get 0.
					spInt.WriteCode = 6;     
					spFix1.WriteCode = 6;
					spFix2.WriteCode = 6;
					spFix3.WriteCode = 6;
					spFloat.WriteCode = 16;
				} else {
					spInt.WriteCode = 0;     
					spFix1.WriteCode = 0;
					spFix2.WriteCode = 0;
					spFix3.WriteCode = 0;
					spFloat.WriteCode = 0;
				}                         

				// The string cast throws for a DBNull Name, which the catch reports; a blank name
				// adds no item at all.
				String s = ((string)dr[NAME]).Trim();
				String itemname = null;
                String desc = TordeVel.DBUTILS.GetDbValue("", DESCR, dr);
				if (s != null && s.Trim().Length > 0)
				{
					// fill all descriptions with long text              
					spFix1.Description = desc;
					spFix2.Description = desc;
					spFix3.Description = desc;
					spFloat.Description = desc;
					spInt.Description = desc;
					// save error '/' characters  ------------

					if (s.IndexOf("/") != -1) s = s.Replace("/","%REPLACED%");


					// read the datatype information
					szDatatype = (string) dr[DATATYPE];

					// read int values
					spInt.MemAddr = Convert.ToInt32(dr[MBINT]);
					// Slashes in the name were swapped for %REPLACED% because the item name uses
					// '/' between levels; key "Signal/Pump" and name "Speed" give
					// "Signal/Pump/Integer/Speed", or "Signal/Pump/Integer/Speed_1" if that is
					// taken.
					itemname = CheckName(szKey+"/Integer/", s);
					// Recording the name here is what lets a later duplicate get a suffix from
					// CheckName.
					m_ItemNames.Add(itemname);
					item.ItemName = itemname;
					item.SymPara = spInt;
					m_itemList.Add(item);

                    // read float values for a float datatype
                    if (szDatatype != null && szDatatype.IndexOf("float") != -1)
					{
						// Only Datatype text containing lower-case "float" adds a float entry; the
						// integer entry is already stored, so a bad ModbusFloat value leaves it in
						// place while the float entry is skipped.
						spFloat.MemAddr = Convert.ToInt32(dr[MBFLOAT]);
						itemname = CheckName(szKey+"/Float/", s);
						m_ItemNames.Add(itemname);
						item.ItemName = itemname;
						item.SymPara = spFloat;
						m_itemList.Add(item);
                    }
					
				}
			}
			catch (Exception e)
			{
				// Reported per row, so the caller goes on with the next row.
				MESSAGE.Exception(e.Message);
			}
		}

		/// <summary>
		/// Returns szKey+ItemName if unused, else the first free name with suffix _1, _2 and so on:
		/// with "A" and "A_1" taken, "A" yields "A_2". It does not record the result; the caller
		/// adds it to m_ItemNames.
		/// </summary>
		private String CheckName(String szKey, String ItemName)
		{
			int iAnz = 0;
			String szName = szKey + ItemName;
			if(m_ItemNames != null && m_ItemNames.Count > 0)
			{
				while(m_ItemNames.Contains(szName))
				{
					iAnz++;
					szName = szKey+ItemName+"_" + iAnz; 
				}
				return szName;
			}
			else
			{
				return szName;
			}

		}

		private double GetDoubleValueFromString(string szVal)
		{
            // format float numbers according to US standard (point)
            System.Globalization.CultureInfo dt = new System.Globalization.CultureInfo("en-US");
            // NumberStyles.Float allows sign, decimal point, exponent and surrounding blanks but
            // no thousands separator, so with en-US "1.5e2" gives 150 while "12,5" throws
            // FormatException.
            double result = Double.Parse(szVal, System.Globalization.NumberStyles.Float, dt);

			return result;
		}

		/// <summary>
		/// Builds a fixed sample dataset in memory and saves it as DATA\Modbus-Test.xml under the
		/// application start folder; it takes no input and returns nothing.
		/// </summary>
		private void WriteDataset()
		{			
			ConfigFiles.XMLSchemaRENNEDORModbus ds = new ConfigFiles.XMLSchemaRENNEDORModbus();
			DataRow dr = null;
			DataTable tr = null;
			
			// load resource text
			PELRAVELResources pelravelRes = new PELRAVELResources(m_CultureString);
						
			try 
			{
				tr= ds.DeviceList;
				for (int i = 0; i < 1; i++)
				{
					dr = tr.NewRow();
					tr.Rows.Add(dr);	
					// The new row's DeviceList_Id is read back after Rows.Add and passed down;
					// each level below repeats this add-then-read-id pattern.
					int DeviceList_Id = Convert.ToInt32( dr["DeviceList_Id"]);
					WriteDevice(ds, DeviceList_Id);
				}
				
                // IgnoreSchema writes the data rows only, without an inline schema.
                ds.WriteXml(Application.StartupPath +"\\DATA\\Modbus-Test.xml", XmlWriteMode.IgnoreSchema);

			}
			
			catch (Exception e)
			{
				// any error
				string s = e.Message;
			} 
			
	}



		

		/// <summary>
		/// Adds one Device row with fixed type, language "deu", protocol "Modbus", Operating_vers 3
		/// and Index 0, then one function list below it.
		/// </summary>
		private void WriteDevice(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id)
		{
			// --------------- data type   ----------------------
			const string TYPE              = "Type";
			const string LANGUAGE          = "Language";
			const string PROTOCOL          = "Protocol";

			string	szType			= "CI 45 rail line";
			string	szLanguage		= "deu";
			string	szProtocol		= "Modbus";
			DataRow drow					= null;
			DataTable tr					= null;

			// load resource text
			PELRAVELResources pelravelRes = new PELRAVELResources(m_CultureString);
		
			try
			{
				tr= ds.Device;
				for (int i = 0; i < 1; i++)
				{
					// test eines Device eintrag
					drow					= tr.NewRow();
					drow[TYPE]              = szType; 
					drow[LANGUAGE]          = szLanguage;     
					drow[PROTOCOL]          = szProtocol;     
					drow["Operating_vers"]		= 3;
					drow["Index"]				= 0;

					tr.Rows.Add(drow);	
					int Id2 = Convert.ToInt32( drow["Device_Id"]);
					WriteFunctionList(ds, Id2);
				}

			}
			catch (Exception e)
			{
				// any error
				string s = e.Message;

			}
		}

		

		/// <summary>
		/// Adds a single FunctionList row and fills it with functions.
		/// </summary>
		private void WriteFunctionList(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id)
		{
			DataRow drow					= null;
			DataTable tr					= null;

			tr= ds.FunctionList;
			for (int i = 0; i < 1; i++)
			{
				drow					= tr.NewRow();

				tr.Rows.Add(drow);	
				int Id2 = Convert.ToInt32( drow["FunctionList_Id"]);
				WriteFunction(ds, Id2);
			}
		}

		/// <summary>
		/// Adds four functions named Fn0 to Fn3, each with three configuration lists, one parameter
		/// list and two signal lists, so the file holds 12 configurations, 4 parameters and 8
		/// signals.
		/// </summary>
		private void WriteFunction(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id)
		{
			const string NAME              = "Name";

			DataTable tr			= ds.Function;
			DataRow[] drows = tr.Select("FunctionList_Id = " + Id.ToString() );

			for (int i = 0; i < 4; i++)
			{
				DataRow drow = tr.NewRow();
				drow[NAME] = "Fn" + i;

				tr.Rows.Add(drow);	
				int Id2 = Convert.ToInt32( drow["Function_Id"]);
				WriteConfiglist(ds, Id2);
				WriteParameterlist(ds, Id2);
				WriteSignallist(ds, Id2);
			}
		}

		/// <summary>
		/// Three configuration lists per function, each holding one configuration.
		/// </summary>
		private void WriteConfiglist(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id)
		{
			DataRow drow					= null;
			DataTable tr					= null;
			
			tr= ds.ConfigurationList;
			for (int i = 0; i < 3; i++)
			{
				drow					= tr.NewRow();

				tr.Rows.Add(drow);	
				int Id2 = Convert.ToInt32( drow["ConfigurationList_Id"]);
				WriteConfig(ds, Id2);
			}
		}

		/// <summary>
		/// Two signal lists per function, each holding one signal.
		/// </summary>
		private void WriteSignallist(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id)
		{
			DataRow drow					= null;
			DataTable tr					= null;
			
			tr= ds.SignalList;
			for (int i = 0; i < 2; i++)
			{
				drow					= tr.NewRow();

				tr.Rows.Add(drow);	
				int Id2 = Convert.ToInt32( drow["SignalList_Id"]);
				WriteSignal(ds, Id2);
			}
		}

		/// <summary>
		/// One parameter list per function, holding one parameter.
		/// </summary>
		private void WriteParameterlist(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id)
		{
			DataRow drow					= null;
			DataTable tr					= null;
			
			tr= ds.ParameterList;
			for (int i = 0; i < 1; i++)
			{
				drow					= tr.NewRow();

				tr.Rows.Add(drow);	
				int Id2 = Convert.ToInt32( drow["ParameterList_Id"]);
				WriteParameter(ds, Id2);
			}
		}

		/// <summary>
		/// Names the row "Cf" plus its list id and fills it in mode 0, before adding it, so
		/// ModbusFix1 and ModbusFloat stay unset.
		/// </summary>
		private void WriteConfig(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id)
		{
			const string NAME              = "Name";

			DataRow drow					= null;
			DataTable tr					= null;
			
			tr= ds.Configuration;
			for (int i = 0; i < 1; i++)
			{
				drow					= tr.NewRow();
				drow[NAME] = "Cf"+Id;
				WriteBlockParameter(drow,0);
				tr.Rows.Add(drow);	
			}
		}

		/// <summary>
		/// Names the row "Sg" plus its signal list id and fills it in mode 1.
		/// </summary>
		private void WriteSignal(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id)
		{
			const string NAME              = "Name";

			DataRow drow					= null;
			DataTable tr					= null;
			
			tr= ds.Signal;
			for (int i = 0; i < 1; i++)
			{
				drow					= tr.NewRow();
				drow[NAME] = "Sg"+Id;
				WriteBlockParameter(drow,1);
				tr.Rows.Add(drow);	
			}
		}

		/// <summary>
		/// Names the row "Pm" plus its parameter list id and fills it in mode 1.
		/// </summary>
		private void WriteParameter(ConfigFiles.XMLSchemaRENNEDORModbus ds, int Id)
		{
			const string NAME              = "Name";

			DataRow drow					= null;
			DataTable tr					= null;
			
			tr= ds.Parameter;
			for (int i = 0; i < 1; i++)
			{
				drow					= tr.NewRow();
				drow[NAME] = "Pm"+Id;
				WriteBlockParameter(drow,1);
				tr.Rows.Add(drow);	
			}
		}



		// write ParameterBlockDesc
		private void WriteBlockParameter(DataRow dr, int mode)
		{
			// Fills one row with sample values: description "Test", default 0, access "r/w", range
			// 0 to 100, datatype "float" and ModbusInt 1000. In ReadBlockParameter, "r/w" and
			// "float" are the values that set write codes and add the float item.
			const string DESCR			= "Description";
			const string DEFVAL			= "Default";
			const string ZUGRIFF		= "Access";
			const string VALOFF			= "ValueOff";
			const string MINVAL			= "ValueMin";
			const string MAXVAL			= "ValueMax";
			const string MBINT			= "ModbusInt";
			const string MBFIX1		= "ModbusFix1";
			const string MBFLOAT		= "ModbusFloat";
			const string DATATYPE		= "Datatype";

			try
			{
				// fill all descriptions with long text
				dr[DESCR] = "Test";
				dr[DEFVAL] = 0;
				dr[VALOFF] = false;
				dr[ZUGRIFF] = "r/w";
				dr[MINVAL] = 0;
				dr[MAXVAL] = 100d;

				dr[DATATYPE] = "float";     

				dr[MBINT] = 1000;   
				// Mode 1 rows (signals and parameters) also get ModbusFix1 2000 and ModbusFloat
				// 16000; mode 0 rows leave both columns untouched.
				if (mode == 1) 
				{
					dr[MBFIX1] = 2000;   
					dr[MBFLOAT] = 16000;   
				}


			}
			catch (Exception e)
			{
				// any error
				MESSAGE.Exception(e.Message);
			}
		}
	}
}
