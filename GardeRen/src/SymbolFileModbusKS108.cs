/*
 * Reads a Modbus device description from an XML file into a typed DataSet and flattens it into a
 * list of ITEM_KS108 entries, each named by a slash-separated key and carrying a
 * SYMBOLPARAMETERMODBUSKS108. ReadDataset checks the device protocol and then walks
 * FunctionblockList, Functionblock and, chosen by mode bits, the parameter, signal and
 * configuration tables below each block, joining child rows to parents through their *_Id columns.
 * Plain parameter, signal and configuration rows each become one item through ReadBlockParameter.
 * A custom programmer block instead collects its configuration, parameter and text rows into one
 * shared SYMBOLPARAMETERMODBUSKS108 and yields a single item. The item list and the set of used
 * block names are instance fields that persist between calls.
 */
using System;
using System.Collections;
using System.Data;
using System.Windows.Forms;

using GardeRen.ConfigFiles;

using TordeVel;

namespace GardeRen {
    public class SymbolFileModbusKS108 {
        /// <summary>
        /// Result of ReadDataset. Nothing in this class clears it, so a second ReadDataset on the
        /// same instance appends to the earlier items and returns the same list object.
        /// </summary>
        private ArrayList m_itemList = new ArrayList();

        /// <summary>
        /// Column names of the typed DataSet tables. ZUGRIFF maps to the Access column and
        /// DATENINDEX to DataIndex, which supplies ModbusIndex.
        /// </summary>
        const string DEVICE = "Device";
        const string FUNCTIONBLOCKLIST = "FunctionblockList";
        const string FUNCTIONBLOCK = "Functionblock";
        const string SIGNALLIST = "SignalList";
        const string SIGNAL = "Signal";
        const string PARAMETERLIST = "ParameterList";
        const string PARAMETER = "Parameter";
        const string DATATYPE = "Datatype";
        const string ZUGRIFF = "Access";
        const string MINVAL = "ValueMin";
        const string MAXVAL = "ValueMax";
        const string IDENT = "Ident";
        const string MODBUSINDEX = "ModbusIndex";
        const string DATENINDEX = "DataIndex";
        const string TYPE = "Type";
        const string LANGUAGE = "Language";
        const string PROTOCOL = "Protocol";
        const string NAME = "Name";
        const string DESCR = "Description";
        const string VALUE = "Value";

        /// <summary>
        /// Block names already handed out through CheckName. Like m_itemList it is never reset, so
        /// names stay unique across all ReadDataset calls on this instance.
        /// </summary>
        private ArrayList m_ItemNames = new ArrayList();
        
        /// <summary>
        /// Culture used by PELRAVELResources for the error message texts; the constructor always
        /// overwrites this default.
        /// </summary>
        private string m_CultureString = "de";

        public  SymbolFileModbusKS108(string szCultureString) {
            m_CultureString = szCultureString;
        }
        
        /// <summary>
        /// Same steps as ReadDataset(szFile, 1), so only parameters and signals are read. Returns
        /// null after showing a message box when the protocol is not Modbus or there is no data,
        /// and also when any exception escapes, which is reported through MESSAGE.Exception.
        /// </summary>
        public ArrayList ReadDataset(string szFile) {
            XMLSchemaRENNEDORModbusKS108 ds = new XMLSchemaRENNEDORModbusKS108();
            string szProtocol = null;
            DataRow Row = null;
            DataTable table = null;

            PELRAVELResources resources = new PELRAVELResources(m_CultureString);

            try {
                // XML File einlesen 
                ds.ReadXml(szFile, XmlReadMode.Auto);
                // Only the first Device row is examined. With no Device row the protocol check is
                // skipped and reading goes on.
                table = ds.Device;
                if (table.Rows.Count > 0) {
                    Row = table.Rows[0];
                    string szType = (string)Row[TYPE];
                    string szLanguage = (string)Row[LANGUAGE];
                    // A DBNull Protocol value makes this cast throw, which ends in the catch block
                    // and returns null.
                    szProtocol = (string)Row[PROTOCOL];
                    // The match is case-sensitive, so a protocol text such as "Modbus RTU" is
                    // rejected.
                    if ((szProtocol==null) || (szProtocol.Contains("MODBUS") == false)) {
                        MessageBox.Show(resources.GetString("XML_NOT_MODBUS"), resources.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return null;
                    }
                }

                table = ds.FunctionblockList;
                if (table.Rows.Count <= 0) {
                    MessageBox.Show(resources.GetString("XML_NO_DATA"), resources.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }
                
                // Each list id selects its Functionblock rows in ReadFunctionblock; mode 1 reads
                // parameters and signals only.
                for (int i=0; i<table.Rows.Count; i++) {
                    Row = table.Rows[i];
                    int functionblockListId = Convert.ToInt32(Row["FunctionblockList_Id"]);
                    ReadFunctionblock(ds, functionblockListId, 1);
                }

                // Checked after every block has been read, so a file with block lists but no
                // usable rows still counts as empty. Because m_itemList persists, items from an
                // earlier call also pass this test.
                if (m_itemList.Count <= 0) {
                    MessageBox.Show(resources.GetString("XML_NO_DATA"), resources.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }

                return m_itemList;
            }
            catch (Exception ex) {
                string szErr = ex.Message;
                MESSAGE.Exception(szErr);
                return null;
            }
        }
        
        /// <summary>
        /// nMode is a bit mask for ReadFunctionblock: 1 reads parameters and signals, 2 reads
        /// configuration rows, and 4 reads programmer data of custom program blocks. For example, 3
        /// yields Parameter/, Signal/ and Config/ keys. Otherwise this overload runs the same steps
        /// as the one-argument overload.
        /// </summary>
        public ArrayList ReadDataset(string szFile, short nMode) {
            XMLSchemaRENNEDORModbusKS108 ds = new XMLSchemaRENNEDORModbusKS108();
            string szProtocol = null;
            DataRow Row = null;
            DataTable table = null;

            PELRAVELResources resources = new PELRAVELResources(m_CultureString);

            try {
                // XML File einlesen 
                ds.ReadXml(szFile, XmlReadMode.Auto);
                table = ds.Device;
                if (table.Rows.Count > 0) {
                    Row = table.Rows[0];
                    string szType = (string)Row[TYPE];
                    string szLanguage = (string)Row[LANGUAGE];
                    szProtocol = (string)Row[PROTOCOL];
                    if ((szProtocol==null) || (szProtocol.Contains("MODBUS") == false)) {
                        MessageBox.Show(resources.GetString("XML_NOT_MODBUS"), resources.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return null;
                    }
                }

                table = ds.FunctionblockList;
                if (table.Rows.Count <= 0) {
                    MessageBox.Show(resources.GetString("XML_NO_DATA"), resources.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }
                
                for (int i=0; i<table.Rows.Count; i++) {
                    Row = table.Rows[i];
                    int functionblockListId = Convert.ToInt32(Row["FunctionblockList_Id"]);
                    ReadFunctionblock(ds, functionblockListId, nMode);
                }

                if (m_itemList.Count <= 0) {
                    MessageBox.Show(resources.GetString("XML_NO_DATA"), resources.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return null;
                }

                return m_itemList;
            }
            catch (Exception ex) {
                string szErr = ex.Message;
                MESSAGE.Exception(szErr);
                return null;
            }
        }

        /// <summary>
        /// Handles every Functionblock row of one FunctionblockList. For each block it builds a
        /// unique item name from the block's path and name, records that name, then descends into
        /// the child tables chosen by nMode under a separate key prefix. Ident, which defaults to
        /// 0, is passed down to every item of the block.
        /// </summary>
        private void ReadFunctionblock(XMLSchemaRENNEDORModbusKS108 ds, int Id, short nMode) {
            DataTable table = ds.Functionblock;
            string szKey;
            
            // Select
            DataRow[] rows;
            rows = table.Select("FunctionblockList_Id = " + Id.ToString());
            for (int i=0; i<rows.Length; i++) {
                DataRow row = rows[i];
                int functionblockId = Convert.ToInt32(row["Functionblock_Id"]);
                uint ident = DBUTILS.GetDbValue(0u, IDENT, row);
                string szPath = DBUTILS.GetDbValue(string.Empty, "Path", row);
                // A DBNull Name makes this cast throw; the exception reaches ReadDataset's catch
                // and aborts the whole read.
                string szName = ((string)row[NAME]).Trim();
                int nType = DBUTILS.GetDbValue(0, TYPE, row);
				// Remove the "Names/..." Path
				int n = szPath.LastIndexOf("\\");
				if (n >= 0) {
					szPath = szPath.Substring(0, n);
					szPath = szPath.Replace("\\", "/");
				}

                // The name is fixed before any child table is read, so every key prefix of this
                // block uses the same unique name.
                string szItemName = CheckName(szPath, szName);
                m_ItemNames.Add(szItemName);

                if ((nMode & 1) == 1) {
                    // Parameter
                    // Key
                    szKey = "Parameter/" + szItemName;
                    ReadParameterlist(ds, functionblockId, szKey, ident);

                    // Signal
                    // Key
                    szKey = "Signal/" + szItemName;
                    ReadSignallist(ds, functionblockId, szKey, ident);
                }

                if ((nMode & 2) == 2) {
                    // Config
                    // Key
                    szKey = "Config/" + szItemName;
                    ReadConfigurationlist(ds, functionblockId, szKey, ident, false);
                }

                // Programmer data needs both bit 4 and a block Type equal to CUST_PROG; other
                // blocks get no Programmer/ item even in mode 4.
                if (((nMode & 4) == 4) && (nType == (UInt16)EM6_USER_BLOCKS.CUST_PROG)) { 
                    // Programmer
                    // Key
                    szKey = "Programmer/" + szItemName;
                    ReadConfigurationlist(ds, functionblockId, szKey, ident, true);
                }
            }
        }

        /// <summary>
        /// Returns Path/Name, or else the first of Path/Name_1, Path/Name_2 and so on that is not
        /// yet in m_ItemNames. With "A/B" and "A/B_1" taken it returns "A/B_2". It does not record
        /// the result itself; ReadFunctionblock adds it.
        /// </summary>
        private string CheckName(string PathPara, string ItemName) {
            int n = 0;
            string szResult = PathPara + "/" + ItemName;

            if ((m_ItemNames != null) && (m_ItemNames.Count > 0)) {
                while (m_ItemNames.Contains(szResult)) {
                    n++;
                    szResult = PathPara + "/" + ItemName + "_" + n.ToString();
                }
            }
            return szResult;
        }
    
        /// <summary>
        /// Key-based overload: each Parameter row under the block's parameter lists becomes its own
        /// item under szKey.
        /// </summary>
        private void ReadParameterlist(XMLSchemaRENNEDORModbusKS108 ds, int Id, string szKey, uint Ident) {
            DataTable table = ds.ParameterList;
            
            // Foreach
            foreach (DataRow row in table.Select("Functionblock_Id = " + Id.ToString())) {
                int parameterlistId = Convert.ToInt32(row["ParameterList_Id"]);
                ReadParameter(ds, parameterlistId, szKey, Ident);
            }
        }
               
        /// <summary>
        /// Each Signal row under the block's signal lists becomes its own item under szKey.
        /// </summary>
        private void ReadSignallist(XMLSchemaRENNEDORModbusKS108 ds, int Id, string szKey, uint Ident) {
            DataTable table = ds.SignalList;
            
            // Foreach
            foreach (DataRow row in table.Select("Functionblock_Id = " + Id.ToString())) {
                int signallistId = Convert.ToInt32(row["SignalList_Id"]);
                ReadSignal(ds, signallistId, szKey, Ident );
            }
        }

        /// <summary>
        /// Passes bOnlyProgrammer through to ReadConfiguration, which chooses between one item per
        /// row and one combined programmer item.
        /// </summary>
        private void ReadConfigurationlist(XMLSchemaRENNEDORModbusKS108 ds, int Id, string szKey, uint Ident, bool bOnlyProgrammer) {
            DataTable table = ds.ConfigurationList;
            
            // Foreach
            foreach (DataRow row in table.Select("Functionblock_Id = " + Id.ToString())) {
                int configurationlistId = Convert.ToInt32(row["ConfigurationList_Id"]);
                ReadConfiguration(ds, configurationlistId, szKey, Ident, bOnlyProgrammer);
            }
        }

        /// <summary>
        /// Without bOnlyProgrammer, each configuration row becomes an integer item under szKey.
        /// With it, the configuration rows, then the block's parameter rows, then its text rows are
        /// folded into one symPara, and exactly one item is added per configuration list.
        /// </summary>
        private void ReadConfiguration(XMLSchemaRENNEDORModbusKS108 ds, int Id, string szKey, uint Ident, bool bOnlyProgrammer) {
            DataTable table = ds.Configuration;
            
            // Select config
            DataRow[] rows;
            rows = table.Select("ConfigurationList_Id = " + Id.ToString());
            // Created here but added to m_itemList only on the programmer branch.
            ITEM_KS108 itemKS108 = new ITEM_KS108();
            SYMBOLPARAMETERMODBUSKS108 symPara = new SYMBOLPARAMETERMODBUSKS108();
            for (int iRow=0; iRow<rows.Length; iRow++) {
                DataRow row = rows[iRow];
                if (bOnlyProgrammer) {
                    ReadProgrammerBlockParameter(row, ref symPara);
                }
                else {
                    ReadBlockParameter(row, szKey, Ident, (ushort)UIO_MODBUS.INTEGER);
                }
            }

            if (bOnlyProgrammer) {
                // Read Text and Parameter for Programmer
                DataRow[] listRows = ds.ConfigurationList.Select("ConfigurationList_Id = " + Id.ToString());
                int functionblockId = Convert.ToInt32(listRows[0]["Functionblock_Id"]);
                // The ref overloads write into the same symPara. Since the rows are applied in
                // order, a later row with the same name overwrites an earlier value.
                ReadParameterlist(ds, functionblockId, ref symPara, Ident, bOnlyProgrammer);

                ReadTextlist(ds, functionblockId, ref symPara, Ident, bOnlyProgrammer);

                // Key
                itemKS108.ItemName = szKey.Trim();
                itemKS108.SymPara = symPara;
                // If no TITEL text set a name, the programmer is named after the item key, e.g.
                // "Programmer/Names/Line1/Block".
                if (string.IsNullOrEmpty(symPara.Programmer.Name)) {
                    itemKS108.SymPara.Programmer.Name = itemKS108.ItemName;
                }
                m_itemList.Add(itemKS108);
            }
        }

        /// <summary>
        /// Ref overload used only for programmer blocks: rows update symPara instead of creating
        /// items.
        /// </summary>
        private void ReadParameterlist(XMLSchemaRENNEDORModbusKS108 ds, int Id, ref SYMBOLPARAMETERMODBUSKS108 symPara, uint Ident, bool bOnlyProgrammer) {
            DataTable table = ds.ParameterList;
            
            // Foreach
            foreach (DataRow row in table.Select("Functionblock_Id = " + Id.ToString())) {
                int parameterlistId = Convert.ToInt32(row["ParameterList_Id"]);
                ReadParameter(ds, parameterlistId, ref symPara, Ident, bOnlyProgrammer);
            }
        }

        /// <summary>
        /// Every Parameter row of the list goes through the same name switch as the configuration
        /// rows.
        /// </summary>
        private void ReadParameter(XMLSchemaRENNEDORModbusKS108 ds, int Id, ref SYMBOLPARAMETERMODBUSKS108 symPara, uint Ident, bool bOnlyProgrammer) {
            DataTable table = ds.Parameter;
            DataRow Row = null;
            // Select
            DataRow[] rows;
            rows = table.Select("ParameterList_Id = " + Id.ToString());
            for (int i=0; i<rows.Length; i++) {
                Row = rows[i];
                ReadProgrammerBlockParameter(Row, ref symPara);
            }
        }

        /// <summary>
        /// Reads the block's text lists into symPara for the programmer titles, units, name and
        /// record directory.
        /// </summary>
        private void ReadTextlist(XMLSchemaRENNEDORModbusKS108 ds, int Id, ref SYMBOLPARAMETERMODBUSKS108 symPara, uint Ident, bool bOnlyProgrammer) {
            DataTable table = ds.TextList;
            
            // Foreach
            foreach (DataRow row in table.Select("Functionblock_Id = " + Id.ToString())) {
                int textlistId = Convert.ToInt32(row["TextList_Id"]);
                ReadTexte(ds, textlistId, ref symPara, Ident, bOnlyProgrammer);
            }
        }

        /// <summary>
        /// Text rows are applied only when bOnlyProgrammer is set.
        /// </summary>
        private void ReadTexte(XMLSchemaRENNEDORModbusKS108 ds, int Id, ref SYMBOLPARAMETERMODBUSKS108 symPara, uint Ident, bool bOnlyProgrammer) {
            DataTable table = ds.Text;
            
            // Foreach
            foreach (DataRow row in table.Select("TextList_Id = " + Id.ToString())) {
                if (bOnlyProgrammer) {
                    ReadProgrammerTexte(row, ref symPara);
                }
            }
        }

        /// <summary>
        /// Parameter rows are typed INTEGER, as configuration rows are.
        /// </summary>
        private void ReadParameter(XMLSchemaRENNEDORModbusKS108 ds, int Id, string szKey, uint Ident) {
            DataTable table = ds.Parameter;
            
            // Foreach
            foreach (DataRow row in table.Select("ParameterList_Id = " + Id.ToString())) {
                ReadBlockParameter(row, szKey, Ident, (UInt16)UIO_MODBUS.INTEGER);
            }
        }

        /// <summary>
        /// Signal rows are typed FLOATPOINT, unlike parameter and configuration rows.
        /// </summary>
        private void ReadSignal(XMLSchemaRENNEDORModbusKS108 ds, int Id, string szKey, uint Ident) {
            DataTable table = ds.Signal;
            
            // Foreach
            foreach (DataRow row in table.Select("SignalList_Id = " + Id.ToString())) {
                ReadBlockParameter(row, szKey, Ident, (UInt16)UIO_MODBUS.FLOATPOINT);
            }
        }

        /// <summary>
        /// Builds one item from a parameter, signal or configuration row and adds it to m_itemList
        /// under szKey/Name. Datentyp comes from the caller, while Canonialtype and Format come
        /// from the row's Datatype text. Any exception is reported and skips only this row, so the
        /// calling loop goes on.
        /// </summary>
        private void ReadBlockParameter(DataRow dr, string szKey, uint Ident, UInt16 Datentyp) {
            SYMBOLPARAMETERMODBUSKS108 sympara = new SYMBOLPARAMETERMODBUSKS108();
            string zugriff = null;
			ITEM_KS108 itemKS108 = new ITEM_KS108();

            try {
                // Missing limits default to the range 0 to 100.
                sympara.MinVal = DBUTILS.GetDbValue(0.0, MINVAL, dr);
                sympara.MaxVal = DBUTILS.GetDbValue(100.0, MAXVAL, dr);
                sympara.Ident = Ident;
                // ModbusIndex is taken from the DataIndex column and defaults to 1.
                sympara.ModbusIndex = DBUTILS.GetDbValue((Byte)1, DATENINDEX, dr);
                sympara.Description = DBUTILS.GetDbValue(string.Empty, DESCR, dr);
                sympara.Datentyp = Datentyp;
				
                // canonialtype
				string szDatatype = (string)dr[DATATYPE];
				if (!string.IsNullOrEmpty(szDatatype)) {
					if (szDatatype.IndexOf("float") != -1) {
                        sympara.Canonialtype = (byte)EM6_USER_FORMATS.FP_4;
                        sympara.Format = 3;
					}
					else {
                        sympara.Canonialtype = (byte)EM6_USER_FORMATS.INT_4;
                        sympara.Format = 1;
					}
				}
				else {
                    sympara.Canonialtype = (byte)EM6_USER_FORMATS.FP_4;
                    sympara.Format = 3;
				}
                
                // Both codes stay 0 unless the Access text grants that right.
                sympara.ReadCode = 0;
                sympara.WriteCode = 0;
                // Accessrights
                zugriff = (string)dr[ZUGRIFF];
                // "r" sets Accessrights to 1 and "w" adds 2, so "rw" gives 3. The "w" test adds to
                // whatever value the new object holds.
                if (zugriff.IndexOf("r") != -1) {
                    sympara.Accessrights = 1;
                    sympara.ReadCode = 23;
                }
                if (zugriff.IndexOf("w") != -1) {
                    sympara.Accessrights += 2;
                    sympara.WriteCode = 23;
                }
               
                string szName = ((string)dr[NAME]).Trim();
                // Rows with an empty or blank name produce no item.
                if ((szName != null) && (szName.Trim().Length > 0)) {
					// A slash in the name would add a level to the slash-separated key, so
					// "In/Out" becomes "In%REPLACED%Out".
					if (szName.IndexOf("/")!=-1) {
						szName = szName.Replace("/", "%REPLACED%");
					}
                    // Key
                    zugriff = szKey + "/" + szName;
					itemKS108.ItemName = zugriff;
					itemKS108.SymPara = sympara;
					m_itemList.Add(itemKS108);
                }
            }
            catch (Exception ex) {
                // The message goes through MESSAGE.Exception, and no item is added for this row.
                MESSAGE.Exception(ex.Message);
            }
        }

        /// <summary>
        /// Maps a row, by its Name compared without regard to case, onto one Programmer field of
        /// para. Names not in the list are ignored, and a missing Value gives the stated default,
        /// e.g. 1 analog track and 0 digital tracks.
        /// </summary>
        private void ReadProgrammerBlockParameter(DataRow dr, ref SYMBOLPARAMETERMODBUSKS108 para) {
            SYMBOLPARAMETERMODBUSKS108 sympara = new SYMBOLPARAMETERMODBUSKS108();

            try {
                sympara.MinVal = DBUTILS.GetDbValue(0.0, MINVAL, dr);
                sympara.MaxVal = DBUTILS.GetDbValue(100.0, MAXVAL, dr);

                string szName = ((string)dr[NAME]).Trim();
                if (!string.IsNullOrEmpty(szName)) {
                    // SPLO1..4 and SPHI1..4 set the lower and upper limits of the four analog
                    // tracks, and COUPLING2..4 set the coupling of tracks 2 to 4.
                    if (szName.ToUpper() == "ATRACKS") {
                        para.Programmer.AnalogTracks = DBUTILS.GetDbValue((short)1, VALUE, dr);
                    }
                    else if (szName.ToUpper() == "DTRACKS") {
                        para.Programmer.DigitalTracks = DBUTILS.GetDbValue((short)0, VALUE, dr);
                    }
                    else if (szName.ToUpper() == "SPLO1") {
                        para.Programmer.A1Min = DBUTILS.GetDbValue(0.0f, VALUE, dr);
                    }
                    else if (szName.ToUpper() == "SPLO2") {
                        para.Programmer.A2Min = DBUTILS.GetDbValue(0.0f, VALUE, dr);
                    }
                    else if (szName.ToUpper() == "SPLO3") {
                        para.Programmer.A3Min = DBUTILS.GetDbValue(0.0f, VALUE, dr);
                    }
                    else if (szName.ToUpper() == "SPLO4") {
                        para.Programmer.A4Min = DBUTILS.GetDbValue(0.0f, VALUE, dr);
                    }
                    else if (szName.ToUpper() == "SPHI1") {
                        para.Programmer.A1Max = DBUTILS.GetDbValue(0.0f, VALUE, dr);
                    }
                    else if (szName.ToUpper() == "SPHI2") {
                        para.Programmer.A2Max = DBUTILS.GetDbValue(0.0f, VALUE, dr);
                    }
                    else if (szName.ToUpper() == "SPHI3") {
                        para.Programmer.A3Max = DBUTILS.GetDbValue(0.0f, VALUE, dr);
                    }
                    else if (szName.ToUpper() == "SPHI4") {
                        para.Programmer.A4Max = DBUTILS.GetDbValue(0.0f, VALUE, dr);
                    }
                    else if (szName.ToUpper() == "COUPLING2") {
                        para.Programmer.Coupling2 = DBUTILS.GetDbValue((short)0, VALUE, dr);
                    }
                    else if (szName.ToUpper() == "COUPLING3") {
                        para.Programmer.Coupling3 = DBUTILS.GetDbValue((short)0, VALUE, dr);
                    }
                    else if (szName.ToUpper() == "COUPLING4") {
                        para.Programmer.Coupling4 = DBUTILS.GetDbValue((short)0, VALUE, dr);
                    }
                }
            }
            catch (Exception ex) {
                MESSAGE.Exception(ex.Message);
            }
        }

        /// <summary>
        /// Maps text rows, by their Name compared without regard to case, onto Programmer titles
        /// and units. A missing Value falls back to the field's own name for titles and to "°C" for
        /// units.
        /// </summary>
        private void ReadProgrammerTexte(DataRow dr, ref SYMBOLPARAMETERMODBUSKS108 para) {
            try {
                // Key
                string szName = ((string)dr[NAME]).Trim();
                if (!string.IsNullOrEmpty(szName)) {
                    if (szName.ToUpper() == "A1TITLE") {
                        para.Programmer.A1Title = DBUTILS.GetDbValue("A1Title", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "UNIT1") {
                        para.Programmer.A1Unit = DBUTILS.GetDbValue("°C", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "A2TITLE") {
                        para.Programmer.A2Title = DBUTILS.GetDbValue("A2Title", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "UNIT2") {
                        para.Programmer.A2Unit = DBUTILS.GetDbValue("°C", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "A3TITLE") {
                        para.Programmer.A3Title = DBUTILS.GetDbValue("A3Title", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "UNIT3") {
                        para.Programmer.A3Unit = DBUTILS.GetDbValue("°C", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "A4TITLE") {
                        para.Programmer.A4Title = DBUTILS.GetDbValue("A4Title", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "UNIT4") {
                        para.Programmer.A4Unit = DBUTILS.GetDbValue("°C", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "D1TITLE") {
                        para.Programmer.D1Title = DBUTILS.GetDbValue("D1Title", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "D2TITLE") {
                        para.Programmer.D2Title = DBUTILS.GetDbValue("D2Title", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "D3TITLE") {
                        para.Programmer.D3Title = DBUTILS.GetDbValue("D3Title", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "D4TITLE") {
                        para.Programmer.D4Title = DBUTILS.GetDbValue("D4Title", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "D5TITLE") {
                        para.Programmer.D5Title = DBUTILS.GetDbValue("D5Title", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "D6TITLE") {
                        para.Programmer.D6Title = DBUTILS.GetDbValue("D6Title", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "D7TITLE") {
                        para.Programmer.D7Title = DBUTILS.GetDbValue("D7Title", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "D8TITLE") {
                        para.Programmer.D8Title = DBUTILS.GetDbValue("D8Title", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "D9TITLE") {
                        para.Programmer.D9Title = DBUTILS.GetDbValue("D9Title", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "D10TITLE") {
                        para.Programmer.D10Title = DBUTILS.GetDbValue("D10Title", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "D11TITLE") {
                        para.Programmer.D11Title = DBUTILS.GetDbValue("D11Title", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "D12TITLE") {
                        para.Programmer.D12Title = DBUTILS.GetDbValue("D12Title", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "D13TITLE") {
                        para.Programmer.D13Title = DBUTILS.GetDbValue("D13Title", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "D14TITLE") {
                        para.Programmer.D14Title = DBUTILS.GetDbValue("D14Title", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "D15TITLE") {
                        para.Programmer.D15Title = DBUTILS.GetDbValue("D15Title", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "D16TITLE") {
                        para.Programmer.D16Title = DBUTILS.GetDbValue("D16Title", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "TITEL") {
                        // TITEL sets Programmer.Name. If no such row exists, ReadConfiguration
                        // later uses the item key instead.
                        para.Programmer.Name = DBUTILS.GetDbValue("Programmer", VALUE, dr);
                    }
                    else if (szName.ToUpper() == "RECDIR") {
                        para.Programmer.RecDir = DBUTILS.GetDbValue("Programmer", VALUE, dr);
                    }
                }
            }
            catch (Exception ex) {
                MESSAGE.Exception(ex.Message);
            }
        }

		/// <summary>
		/// Parses with the en-US culture, so "." is the decimal separator whatever the current
		/// culture; Double.Parse throws on text that is not a number.
		/// </summary>
		private double GetDoubleValueFromString(string szVal) {
			System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-US");			
			double dvalue = Double.Parse(szVal, System.Globalization.NumberStyles.Float, ci);

			return dvalue;
		}
    }
}
