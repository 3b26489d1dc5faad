/*
 * Builds item rows in a DataTable of measurement items. Each add or copy method creates a row with
 * dt.NewRow, fills it with SetDefaultValuesToItemRow, works out an item name and hierarchy path,
 * and then overwrites the device-specific columns before appending the row with dt.Rows.Add. The
 * data comes from a device-database row, from symbol-file or OPC parameter structs, or from
 * existing rows looked up by PID. Add methods reject a name/hierarchy pair that is already in the
 * table through CheckItemName, which shows an error box. Copy methods avoid such clashes with a
 * numeric suffix from the GetfreeIndex overloads. The only shared state is the resource object
 * that supplies the localized error texts.
 */
using System;
using System.Text;
using System.Data;
using System.Windows.Forms;
using TordeVel;

namespace GardeRen
{
    public class MSIItemDB
    {
        /// <summary>
        /// Supplies the localized "ITEM_NOTADDED" and "ERROR" texts for the duplicate-name message
        /// box in CheckItemName; it is created from the culture string in the constructor.
        /// </summary>
        private MSIResources m_Res;
        /// <summary>
        /// The initializer "de" is replaced by the constructor argument before it is used to build
        /// m_Res.
        /// </summary>
        private string m_CultureString = "de";

        public MSIItemDB(string szCultureString)
        {
            // The culture is stored before m_Res is built, because the MSIResources constructor
            // receives this field and not the raw argument.
            this.m_CultureString = szCultureString;
            this.m_Res = new MSIResources(m_CultureString);
        }

        /// <summary>
        /// Fills a fresh row with the defaults shared by all add and copy methods; callers then
        /// overwrite the columns that belong to their source. Any column access that fails, for
        /// example a column the table lacks, is rethrown as a new Exception with the same message
        /// and the original as its inner exception.
        /// </summary>
        public void SetDefaultValuesToItemRow(DataRow dr)
        {
            try
            {
                dr["GeraeteFamilie"] = (Byte)(IFCTYPE.INTERFACE_MSIDEFAULT);
                dr["GeraeteCodierung"] = (Int16)Device_MSIDEFAULT.MSIDEFAULT_FLOAT1;
                dr["Adresse"] = (Int32)1;
                dr["Interfacenummer"] = (Int32)1;
                dr["Einheit"] = "°C";
                dr["Beschreibung"] = "";
                dr["DeviceParameter1"] = (Int32)0;
                dr["DeviceParameter2"] = (Int32)0;
                dr["DeviceParameter3"] = (Int32)0;
                dr["DeviceParameter4"] = (Int32)0;
                dr["DeviceParameter5"] = (Int32)0;
                dr["BitNr"] = (Int32)0;
                dr["Accessrights"] = (Int32)MSIITEM_RIGHTS.MSIRIGHTS_READ;
                dr["CanonialType"] = (Int32)MSIITEM_CANONIALTYPE.MSI_CANONIALTYPE_DOUBLE;
                dr["Intervall"] = (Int32)1000;
                dr["LowScale"] = (Double)0;
                dr["HighScale"] = (Double)100;
                dr["LowInstrumentRange"] = (Double)(-9999.9);
                dr["HighInstrumentRange"] = (Double)9999.9;
                dr["SkalenUrsprung"] = (Int32)0;
                dr["AutomatischeSkalierung"] = true;
                dr["Nachkommastellen"] = (Int32)3;
                dr["FormelAktivieren"] = false;
                dr["Formel"] = "";
                dr["PELRAVELFunktionAktivieren"] = false;
                dr["PELRAVELFunktion"] = "";
                dr["ContactOpenLabel"] = "";
                dr["ContactCloseLabel"] = "";
                // The HiHi limit is read back from the row rather than written as a literal, so it
                // equals the HighInstrumentRange default of 9999.9 set above; the LoLo limit
                // likewise takes -9999.9 from LowInstrumentRange.
                dr["LimitHiHi"] = dr["HighInstrumentRange"];
                dr["LimitHiHiAktivieren"] = false;
                dr["AlarmtextHiHi"] = "";
                dr["HiHiAlrBit"] = (Int32)0;
                dr["LimitHi"] = (Int32)100;
                dr["LimitHiAktivieren"] = false;
                dr["AlarmtextHi"] = "";
                dr["HiAlrBit"] = (Int32)0;
                dr["LimitLoLo"] = dr["LowInstrumentRange"];
                dr["LimitLoLoAktivieren"] = false;
                dr["AlarmtextLoLo"] = "";
                dr["LoLoAlrBit"] = (Int32)0;
                dr["LimitLo"] = (Int32)0;
                dr["LimitLoAktivieren"] = false;
                dr["AlarmtextLoLo"] = "";
                dr["LoAlrBit"] = (Int32)0;
                dr["Defaultwert"] = (Double)9999.9;
                dr["Softwarealarme"] = false;
                dr["Datenreduktion"] = (Int32)0;
                dr["Alarmhysterese"] = (Double)0.1;
                dr["FreigabeKanal"] = "";
                dr["FreigabeBedingung"] = "";
                dr["Historiengruppe"] = "";
                dr["Deaktiviert"] = false;
                dr["OpcItem"] = true;
                // Both timestamps are stored as text in day.month.year 24-hour form from the local
                // clock, for example "05.03.2021 14:07:09"; copy methods later overwrite them with
                // the source row's values.
                dr["Created"] = System.DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
                dr["LastModified"] = System.DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
                // The four viewer and tag columns are written only when the row has exactly 63
                // columns; for any other column count they keep the table's own defaults.
                if (dr.ItemArray.Length == 63)
                {
                    dr["InViewerVisible"] = true;
                    dr["ViewerSendType"] = (Int32)0;
                    dr["ViewerSendData"] = "";
                    dr["Tag"] = "";
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Adds one item described by a device-database row, mapping the database columns into item
        /// columns according to the interface family of devPara.IfcType. Only the S5 and Modbus
        /// families get database-driven device parameters; other families end up with 0 from the
        /// GetDeviceParameter helpers. No row is added when CheckItemName finds the name/hierarchy
        /// pair already present.
        /// </summary>
        public void AddItemWithDeviceDbParameter(DataTable dt, DataRow drDevDB, DEVPARA devPara, string szHierarchie, string szItem, 
                                                bool bAutoPre)
        {
            DataRow drNewItemRow = dt.NewRow();
            string szNewItem;
            string szNewHier = "/";
            SetDefaultValuesToItemRow(drNewItemRow);
            // In automatic mode the item name is made relative with "./", and the hierarchy is
            // built from the family name, the interface number and the two-digit address. For
            // example, interface 1 at address 5 gives "<family>/IFC1/ADR05"; an address of 123
            // stays "123", because "00" only pads to at least two digits.
            if (bAutoPre)
            {
                szNewItem = "./" + szItem;
                szNewHier = IFCTYPE.GetFamilyName(devPara.IfcType) + "/IFC" + devPara.IfcNr.ToString("0") + "/ADR" + devPara.Addr.ToString("00");
            }
            else
            {
                // In manual mode the caller's hierarchy and item name are used unchanged;
                // szNewHier starts as "/" but is replaced here even when szHierarchie is empty.
                szNewHier = szHierarchie;
                szNewItem = szItem;
            }

            // The duplicate check runs before any column is filled, so a rejected item leaves the
            // table untouched and the prepared row is simply discarded.
            if (!this.CheckItemName(dt, szNewItem, szNewHier))
            {
                return;
            }

            drNewItemRow["Itemname"] = szNewItem;
            drNewItemRow["Hierachie"] = szNewHier;
            drNewItemRow["PID"] = devPara.iPid;
            drNewItemRow["Adresse"] = devPara.Addr;
            drNewItemRow["Interfacenummer"] = (Int32)devPara.IfcNr;
            drNewItemRow["GeraeteFamilie"] = (Int32)devPara.IfcType;
            drNewItemRow["GeraeteCodierung"] = (Int32)devPara.DevType;
            drNewItemRow["Beschreibung"] = drDevDB["E_ToolTextKurzDeutsch"];
            // For Modbus the first device parameter (the decimal Modbus address from "MAdrDez") is
            // forced to Int32 before storing; other families store the helper's object as
            // returned.
            if (IFCTYPE.GetFamilyType(devPara.IfcType) == (Int32)IFCTYPE_NUM.INTERFACE_MODBUS)
            {
                Convert.ToByte(drDevDB["AdrKonvertierung"]);
                Int32 iAddr = Convert.ToInt32(this.GetDeviceParameter1(drDevDB, devPara.IfcType, devPara.DevType));
                drNewItemRow["DeviceParameter1"] = iAddr;
            }
            else
            {
                drNewItemRow["DeviceParameter1"] = this.GetDeviceParameter1(drDevDB, devPara.IfcType, devPara.DevType);
            }
            drNewItemRow["DeviceParameter2"] = this.GetDeviceParameter2(drDevDB, devPara.IfcType, devPara.DevType);
            drNewItemRow["DeviceParameter3"] = this.GetDeviceParameter3(drDevDB, devPara.IfcType, devPara.DevType);
            drNewItemRow["DeviceParameter4"] = this.GetDeviceParameter4(drDevDB, devPara.IfcType, devPara.DevType);
            drNewItemRow["DeviceParameter5"] = this.GetDeviceParameter5(drDevDB, devPara.IfcType, devPara.DevType);
            // Bit number and unit come from the database only for S5 devices; every other family
            // gets bit 0 and "°C".
            if (IFCTYPE.GetFamilyType(devPara.IfcType) == (Int32)IFCTYPE_NUM.INTERFACE_S5)
            {
                drNewItemRow["BitNr"] = this.GetDbValue("BitNr", typeof(Int32), drDevDB, 0);
                drNewItemRow["Einheit"] = this.GetDbValue("Unit", typeof(string), drDevDB, "°C");
            }
            else 
            {
                drNewItemRow["BitNr"] = 0;
                drNewItemRow["Einheit"] = "°C";
            }
            // The instrument range and the scale read the same "WertMin"/"WertMax" columns, but
            // with different fallbacks: a DBNull minimum gives -9999.9 for the range and 0 for the
            // scale, and a DBNull maximum gives 9999.9 and 100.
            drNewItemRow["LowInstrumentRange"] = this.GetDbValue("WertMin", typeof(Double), drDevDB, -9999.9);
            drNewItemRow["HighInstrumentRange"] = this.GetDbValue("WertMax", typeof(Double), drDevDB, 9999.9);
            drNewItemRow["LowScale"] = this.GetDbValue("WertMin", typeof(Double), drDevDB, 0);
            drNewItemRow["HighScale"] = this.GetDbValue("WertMax", typeof(Double), drDevDB, 100);
            drNewItemRow["Accessrights"] = this.GetAccessrights(drDevDB, devPara.IfcType);
            // A non-zero bit number turns the item into a boolean; otherwise CanonialType keeps
            // the double default from SetDefaultValuesToItemRow.
            if (Convert.ToInt32(drNewItemRow["BitNr"]) > 0)
            {
                drNewItemRow["CanonialType"] = (Int32)MSIITEM_CANONIALTYPE.MSI_CANONIALTYPE_BOOL; 
            }
            dt.Rows.Add(drNewItemRow);
        }

        /// <summary>
        /// Adds one item described by a symbol-file entry: FbNr, FNr and Code become device
        /// parameters 1 to 3, while parameters 4 and 5 keep their default 0. The Modbus variants
        /// below share the same naming logic and differ only in how the struct fields map to the
        /// device parameters.
        /// </summary>
        public void AddItemsWithSymbolFileParameters(SYMBOLPARAMETER symPara, DataTable dt, DEVPARA devPara, string szItem,
                                                    string szEngItemName, bool bAutoPre)
        {
            DataRow drNewItemRow;
            string szNewItem;
            string szNewHier = "/";
            try
            {
                drNewItemRow = dt.NewRow();
                SetDefaultValuesToItemRow(drNewItemRow);
                // In automatic mode the part of szItem before the last "/" is appended under the
                // device path, and only the last segment becomes the "./" item. For example,
                // "Grp/Sub/Temp" gives hierarchy "<family>/IFC1/ADR05/Grp/Sub" and item "./Temp".
                if (bAutoPre)
                {
                    szNewHier = IFCTYPE.GetFamilyName(devPara.IfcType) + "/IFC" + devPara.IfcNr.ToString("0") + "/ADR" + devPara.Addr.ToString("00");
                    int iIdx = szItem.LastIndexOf("/");
                    if (iIdx != -1)
                    {
                        szNewItem = "./" + szItem.Substring(iIdx + 1);
                        szNewHier += "/" + szItem.Substring(0, iIdx);
                    }
                    else
                    {
                        szNewItem = "./" + szItem;
                    }
                }
                else
                {
                    // In manual mode the text before the last "/" becomes the hierarchy, and the
                    // item keeps its leading slash because Substring(iIdx) starts at the slash.
                    // "Grp/Temp" gives hierarchy "Grp" and item "/Temp"; a name with no slash
                    // stays under "/".
                    int iIdx = szItem.LastIndexOf("/");
                    if (iIdx != -1)
                    {
                        szNewHier = szItem.Substring(0, iIdx);
                        szNewItem = szItem.Substring(iIdx);
                    }
                    else
                    {
                        szNewItem = szItem;
                    }
                }
                // The "%REPLACED%" marker is turned into "/" only after the split, so a slash that
                // belongs inside the item name is not treated as a hierarchy separator.
                // "Grp/A%REPLACED%B" gives hierarchy "Grp" and item "/A/B".
                if (szNewItem.IndexOf("%REPLACED%") != -1)
                {
                    szNewItem = szNewItem.Replace("%REPLACED%", "/");
                }
                // The check uses the name after the marker replacement, which is the exact text
                // written to the row.
                if (!this.CheckItemName(dt, szNewItem, szNewHier))
                {
                    return;
                }
                drNewItemRow["Itemname"] = szNewItem;
                drNewItemRow["Hierachie"] = szNewHier;
                // The engineering name gets the same marker replacement but is never split, so it
                // keeps the full path text.
                if (szEngItemName.IndexOf("%REPLACED%") != -1)
                {
                    drNewItemRow["EngineeringName"] = szEngItemName.Replace("%REPLACED%", "/");
                }
                else
                {
                    drNewItemRow["EngineeringName"] = szEngItemName;
                }
                drNewItemRow["PID"] = devPara.iPid;
                drNewItemRow["Adresse"] = devPara.Addr;
                drNewItemRow["Interfacenummer"] = (Int32)devPara.IfcNr;
                drNewItemRow["GeraeteFamilie"] = (Int32)devPara.IfcType;
                drNewItemRow["GeraeteCodierung"] = (Int32)devPara.DevType;
                // A null description is stored as an empty string rather than left unassigned.
                drNewItemRow["Beschreibung"] = (symPara.Description == null) ? "" : symPara.Description;
                drNewItemRow["DeviceParameter1"] = symPara.FbNr;
                drNewItemRow["DeviceParameter2"] = symPara.FNr;
                drNewItemRow["DeviceParameter3"] = symPara.Code;
                drNewItemRow["LowInstrumentRange"] = symPara.MinVal;
                drNewItemRow["HighInstrumentRange"] = symPara.MaxVal;
                drNewItemRow["LowScale"] = symPara.MinVal;
                drNewItemRow["HighScale"] = symPara.MaxVal;
                drNewItemRow["Accessrights"] = symPara.Accessrights;
                drNewItemRow["CanonialType"] = symPara.Canonialtype;
                dt.Rows.Add(drNewItemRow);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Adds one KS108 Modbus symbol-file item. The struct's identifier, read/write codes and
        /// format go into device parameters 1 to 4, and parameter 5 packs the Modbus index together
        /// with the data type.
        /// </summary>
        public void AddItemsWithModbusKS108SymbolFileParameters(SYMBOLPARAMETERMODBUSKS108 symPara, DataTable dt, DEVPARA devPara, string szItem,
                                                                string szEngItemName, bool bAutoPre)
        {
            DataRow drNewItemRow;
            string szNewItem;
            string szNewHier = "/";
            try
            {
                drNewItemRow = dt.NewRow();
                SetDefaultValuesToItemRow(drNewItemRow);
                if (bAutoPre)
                {
                    szNewHier = IFCTYPE.GetFamilyName(devPara.IfcType) + "/IFC" + devPara.IfcNr.ToString("0") + "/ADR" + devPara.Addr.ToString("00");   
                    int iIdx = szItem.LastIndexOf("/");
                    if (iIdx != -1)
                    {
                        szNewItem = "./" + szItem.Substring(iIdx + 1);
                        szNewHier += "/" + szItem.Substring(0, iIdx);
                    }
                    else
                    {
                        szNewItem = "./" + szItem;
                    }
                }
                else
                {
                    int iIdx = szItem.LastIndexOf("/");
                    if (iIdx != -1)
                    {
                        szNewHier = szItem.Substring(0, iIdx);
                        szNewItem = szItem.Substring(iIdx);
                    }
                    else
                    {
                        szNewItem = szItem;
                    }
                }
                if (szNewItem.IndexOf("%REPLACED%") != -1)
                {
                    szNewItem = szNewItem.Replace("%REPLACED%", "/");
                }
                if (!this.CheckItemName(dt, szNewItem, szNewHier))
                {
                    return;
                }
                drNewItemRow["Itemname"] = szNewItem;
                drNewItemRow["Hierachie"] = szNewHier;
                if (szEngItemName.IndexOf("%REPLACED%") != -1)
                {
                    drNewItemRow["EngineeringName"] = szEngItemName.Replace("%REPLACED%", "/");
                }
                else
                {
                    drNewItemRow["EngineeringName"] = szEngItemName;
                }
                drNewItemRow["PID"] = devPara.iPid;
                drNewItemRow["Adresse"] = devPara.Addr;
                drNewItemRow["Interfacenummer"] = (Int32)devPara.IfcNr;
                drNewItemRow["GeraeteFamilie"] = (Int32)devPara.IfcType;
                drNewItemRow["GeraeteCodierung"] = (Int32)devPara.DevType;
                drNewItemRow["Beschreibung"] = (symPara.Description == null) ? "" : symPara.Description;
                // Identifiers above 0x7fffffff cannot be stored as int directly, so they are
                // replaced by 0x7fffffff minus the identifier before the cast; smaller identifiers
                // are stored as they are.
                drNewItemRow["DeviceParameter1"] = (int)((symPara.Ident > 0x7fffffff) ?
                                                            (0x7fffffff - symPara.Ident) : symPara.Ident); 
                drNewItemRow["DeviceParameter2"] = (int)symPara.ReadCode;
                drNewItemRow["DeviceParameter3"] = (int)symPara.WriteCode;
                drNewItemRow["DeviceParameter4"] = (int)symPara.Format;
                // Only the low byte of ModbusIndex is kept, in bits 0–7, and the data type is
                // shifted into bits 16 and up. For example, index 0x1234 with data type 2 gives
                // 0x34 + 0x20000 = 0x20034.
                UInt32 u32_DeviceParameter5 = (uint)((0xff & symPara.ModbusIndex) + ((uint)symPara.Datentyp << 16));
                drNewItemRow["DeviceParameter5"] = u32_DeviceParameter5;
                drNewItemRow["LowInstrumentRange"] = symPara.MinVal;
                drNewItemRow["HighInstrumentRange"] = symPara.MaxVal;
                drNewItemRow["LowScale"] = symPara.MinVal;
                drNewItemRow["HighScale"] = symPara.MaxVal;
                drNewItemRow["Accessrights"] = symPara.Accessrights;
                drNewItemRow["CanonialType"] = symPara.Canonialtype;
                dt.Rows.Add(drNewItemRow);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Adds one plain Modbus symbol-file item. Memory address, read code, write code, format
        /// and decimals are written straight into device parameters 1 to 5; the naming and
        /// duplicate rules match the other symbol-file methods.
        /// </summary>
        public void AddItemsWithModbusSymbolFileParameters(SYMBOLPARAMETERMODBUS symPara, DataTable dt, DEVPARA devPara, string szItem,
                                                            string szEngItemName, bool bAutoPre)
        {
            DataRow drNewItemRow;
            string szNewItem;
            string szNewHier = "/";
            try
            {
                drNewItemRow = dt.NewRow();
                SetDefaultValuesToItemRow(drNewItemRow);
                if (bAutoPre)
                {
                    szNewHier = IFCTYPE.GetFamilyName(devPara.IfcType) + "/IFC" + devPara.IfcNr.ToString("0") + "/ADR" + devPara.Addr.ToString("00");   
                    int iIdx = szItem.LastIndexOf("/");
                    if (iIdx != -1)
                    {
                        szNewItem = "./" + szItem.Substring(iIdx + 1);
                        szNewHier += "/" + szItem.Substring(0, iIdx);
                    }
                    else
                    {
                        szNewItem = "./" + szItem;
                    }
                }
                else
                {
                    int iIdx = szItem.LastIndexOf("/");
                    if (iIdx != -1)
                    {
                        szNewHier = szItem.Substring(0, iIdx);
                        szNewItem = szItem.Substring(iIdx);
                    }
                    else
                    {
                        szNewItem = szItem;
                    }
                }
                if (szNewItem.IndexOf("%REPLACED%") != -1)
                {
                    szNewItem = szNewItem.Replace("%REPLACED%", "/");
                }
                if (!this.CheckItemName(dt, szNewItem, szNewHier))
                {
                    return;
                }
                drNewItemRow["Itemname"] = szNewItem;
                drNewItemRow["Hierachie"] = szNewHier;
                if (szEngItemName.IndexOf("%REPLACED%") != -1)
                {
                    drNewItemRow["EngineeringName"] = szEngItemName.Replace("%REPLACED%", "/");
                }
                else
                {
                    drNewItemRow["EngineeringName"] = szEngItemName;
                }
                drNewItemRow["PID"] = devPara.iPid;
                drNewItemRow["Adresse"] = devPara.Addr;
                drNewItemRow["Interfacenummer"] = (Int32)devPara.IfcNr;
                drNewItemRow["GeraeteFamilie"] = (Int32)devPara.IfcType;
                drNewItemRow["GeraeteCodierung"] = (Int32)devPara.DevType;
                drNewItemRow["Beschreibung"] = (symPara.Description == null) ? "" : symPara.Description;
                drNewItemRow["DeviceParameter1"] = symPara.MemAddr;
                drNewItemRow["DeviceParameter2"] = symPara.ReadCode;
                drNewItemRow["DeviceParameter3"] = symPara.WriteCode;
                drNewItemRow["DeviceParameter4"] = symPara.Format;
                drNewItemRow["DeviceParameter5"] = symPara.Decimals;
                drNewItemRow["LowInstrumentRange"] = symPara.MinVal;
                drNewItemRow["HighInstrumentRange"] = symPara.MaxVal;
                drNewItemRow["LowScale"] = symPara.MinVal;
                drNewItemRow["HighScale"] = symPara.MaxVal;
                drNewItemRow["Accessrights"] = symPara.Accessrights;
                drNewItemRow["CanonialType"] = symPara.Canonialtype;
                dt.Rows.Add(drNewItemRow);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Adds one item taken from an OPC browse entry. bPointSeparator treats dots as path
        /// separators, bAutoPre places the item under the device path, szHier overrides the
        /// hierarchy in manual mode, and bNoHierarchie keeps only the last name segment under the
        /// root "/".
        /// </summary>
        public void AddItemsWithOPCItemParameters(OPCITEMPARAMETER opcPara, DataTable dt, DEVPARA devPara, string szItem, 
                                                string szHier, bool bAutoPre, bool bPointSeparator, bool bNoHierarchie)
        {
            DataRow drNewItemRow;
            // The name exactly as passed in is kept as the engineering name, before any
            // dot-to-slash rewriting.
            string szOrigItemName = szItem;
            string szNewItem;
            string szNewHier = "/";
            try
            {
                drNewItemRow = dt.NewRow();
                SetDefaultValuesToItemRow(drNewItemRow);
                // For dotted OPC names this makes every dot a separator. For example,
                // "Plant.Tank1.Level" becomes "Plant/Tank1/Level" before it is split.
                if (bPointSeparator)
                {
                    szItem = szItem.Replace(".", "/");
                }
                if (bAutoPre)
                {
                    szNewHier = IFCTYPE.GetFamilyName(devPara.IfcType) + "/IFC" + devPara.IfcNr.ToString("0") + "/ADR" + devPara.Addr.ToString("00");
                    int iIdx = szItem.LastIndexOf("/");
                    if (iIdx != -1)
                    {
                        szNewItem = "./" + szItem.Substring(iIdx + 1);
                        szNewHier += "/" + szItem.Substring(0, iIdx);
                    }
                    else
                    {
                        szNewItem = "./" + szItem;
                    }
                }
                else
                {
                    // Manual-mode cases for a name that contains a separator. Without szHier,
                    // bNoHierarchie gives the last segment under "/", otherwise "./" plus the last
                    // segment under the leading path (for example "./Level" under "Plant/Tank1").
                    // With szHier, the last segment goes under szHier, or under "/" when
                    // bNoHierarchie is set.
                    int iIdx = szItem.LastIndexOf("/");
                    if (iIdx != -1)
                    {
                        if (string.IsNullOrEmpty(szHier))
                        {
                            if (bNoHierarchie)
                            {
                                szNewItem = szItem.Substring(iIdx + 1);
                            }
                            else
                            {
                                szNewItem = "./" + szItem.Substring(iIdx + 1);
                                szNewHier = szItem.Substring(0, iIdx);
                            }
                        }
                        else
                        {
                            if (bNoHierarchie)
                            {
                                szNewItem = szItem.Substring(iIdx + 1);
                            }
                            else
                            {
                                szNewItem = szItem.Substring(iIdx + 1);
                                szNewHier = szHier;
                            }
                        }
                    }
                    else if(string.IsNullOrEmpty(szHier))
                    {
                        // A name without separators and without szHier is added as given under the
                        // root "/".
                        szNewItem = szItem;
                    }
                    else
                    {
                        // A name without separators but with an explicit szHier becomes a relative
                        // "./" item under that hierarchy.
                        szNewItem = "./" + szItem;
                        szNewHier = szHier;
                    }
                }
                // Unlike the symbol-file methods, no "%REPLACED%" substitution is applied, so the
                // name is checked and stored exactly as derived above.
                if (!CheckItemName(dt, szNewItem, szNewHier))
                {
                    return;
                }
                drNewItemRow["Itemname"] = szNewItem;
                drNewItemRow["Hierachie"] = szNewHier;
                drNewItemRow["EngineeringName"] = szOrigItemName;
                drNewItemRow["PID"] = devPara.iPid;
                drNewItemRow["Adresse"] = devPara.Addr;
                drNewItemRow["Interfacenummer"] = (Int32)devPara.IfcNr;
                drNewItemRow["GeraeteFamilie"] = (Int32)devPara.IfcType;
                drNewItemRow["GeraeteCodierung"] = (Int32)devPara.DevType;
                drNewItemRow["Beschreibung"] = (opcPara.Description != null) ? opcPara.Description : "";
                drNewItemRow["LowInstrumentRange"] = opcPara.MinVal;
                drNewItemRow["HighInstrumentRange"] = opcPara.MaxVal;
                // The instrument range comes from MinVal/MaxVal, while the scale uses the separate
                // engineering-unit limits LowEU/HighEU.
                drNewItemRow["LowScale"] = opcPara.LowEU;
                drNewItemRow["HighScale"] = opcPara.HighEU;
                drNewItemRow["Accessrights"] = opcPara.Accessrights;
                drNewItemRow["CanonialType"] = opcPara.Canonialtype;
                drNewItemRow["Einheit"] = (opcPara.EU != null) ? opcPara.EU : "";
                // The OPC scan rate replaces the default interval of 1000.
                drNewItemRow["Intervall"] = opcPara.Scanrate;
                dt.Rows.Add(drNewItemRow);
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message, ex);
            }
        }

        /// <summary>
        /// Adds a single channel item named "CH" plus the PID padded to four digits; PID 7 gives
        /// "CH0007". Device types 46 to 54 are turned into a serial-number item instead. The
        /// duplicate check covers only the CH name worked out below.
        /// </summary>
        public void AddSingleItemToTable(DataTable dt, DEVPARA devPara, string szPrefix, bool bAutoPre)
        {
            DataRow drNewItemRow;
            string szNewItem;
            string szNewHier = "/";
            drNewItemRow = dt.NewRow();
            SetDefaultValuesToItemRow(drNewItemRow);

            // Automatic mode gives "./CH0007" under the device path. A non-blank prefix gives
            // "/CH0007" with the prefix as hierarchy. Otherwise the result is "CH0007" under the
            // root "/".
            if (bAutoPre)
            {
                szNewItem = "./CH" + devPara.iPid.ToString("0000");
                szNewHier = IFCTYPE.GetFamilyName(devPara.IfcType) + "/IFC" + devPara.IfcNr.ToString("0") + "/ADR" + devPara.Addr.ToString("00");
            }
            else
            {
                // A prefix made only of whitespace counts as absent, but a non-blank prefix is
                // stored untrimmed as the hierarchy.
                if (szPrefix != null && szPrefix.Trim().Length > 0)
                {
                    szNewItem = "/CH" + devPara.iPid.ToString("0000");
                    szNewHier = szPrefix;
                }
                else
                {
                    szNewItem = "CH" + devPara.iPid.ToString("0000");
                }
            }
            if (!this.CheckItemName(dt, szNewItem, szNewHier))
            {
                return;
            }
            drNewItemRow["Itemname"] = szNewItem;
            drNewItemRow["Hierachie"] = szNewHier;
            drNewItemRow["PID"] = devPara.iPid;
            drNewItemRow["Beschreibung"] = "";
            drNewItemRow["DeviceParameter1"] = (Int32)1;
            // Text-only devices and devices outside 46 to 54 get device parameters 2 to 5 reset to
            // 0, and parameter 1 stays at the 1 set above.
            if (devPara.DevType != (Int32)Device_MSIDEFAULT.MSIDEFAULT_TEXTONLY)
            {
                // Device types 46 to 54 read a serial number: the address and codes are fixed, and
                // the range and scale are widened to 0..1000000.
                if (devPara.DevType >= 46 && devPara.DevType <= 54)
                {
		            drNewItemRow["DeviceParameter1"] = 0x61EB;  //serialnumber
		            drNewItemRow["DeviceParameter2"] = 3;
		            drNewItemRow["DeviceParameter3"] = 0;  
		            drNewItemRow["DeviceParameter4"] = 4;
		            drNewItemRow["DeviceParameter5"] = 0;

                    // The serial-number item keeps the same prefix style as the CH name ("/" or
                    // "./"). A plain "CH0007" name without a prefix is left unchanged.
                    if (szNewItem.Substring(0, 1) == "/")
                    {
                        drNewItemRow["Itemname"] = "/SerialNo";
                    }
                    else if (szNewItem.Substring(0, 2) == "./")
                    {
                        drNewItemRow["Itemname"] = "./SerialNo";
                    }
                    drNewItemRow["LowInstrumentRange"] = (Double)0;
		            drNewItemRow["HighInstrumentRange"] = (Double)1000000;
		            drNewItemRow["LowScale"] = (Double)(0);
		            drNewItemRow["HighScale"] = (Double)(1000000);
                }
                else
                {
                    drNewItemRow["DeviceParameter2"] = 0;
                    drNewItemRow["DeviceParameter5"] = 0;
                    drNewItemRow["DeviceParameter3"] = 0;
                    drNewItemRow["DeviceParameter4"] = 0;
                }
            }
            else
            {
                drNewItemRow["DeviceParameter2"] = 0;
                drNewItemRow["DeviceParameter5"] = 0;
                drNewItemRow["DeviceParameter3"] = 0;
                drNewItemRow["DeviceParameter4"] = 0;
            }
            drNewItemRow["BitNr"] = 0;
            drNewItemRow["Einheit"] = "°C";
            // Device types below 46 get a 0..100 range. Types above 54 keep the default instrument
            // range of -9999.9..9999.9 with a 0..100 scale, and types 46 to 54 keep the
            // serial-number range set above.
            if (devPara.DevType < 46)
            {
                drNewItemRow["LowInstrumentRange"] = (Double)0;
                drNewItemRow["HighInstrumentRange"] = (Double)100;
                drNewItemRow["LowScale"] = (Double)(0);
                drNewItemRow["HighScale"] = (Double)(100);
            }
            drNewItemRow["Adresse"] = devPara.Addr;
            drNewItemRow["Interfacenummer"] = (Int32)devPara.IfcNr;
            drNewItemRow["GeraeteFamilie"] = (Int32)devPara.IfcType;
            drNewItemRow["GeraeteCodierung"] = (Int32)devPara.DevType;
            dt.Rows.Add(drNewItemRow);
        }

        /// <summary>
        /// Appends a copy of the first row whose PID equals nPidToCopy, under newPid, with a "_n"
        /// suffix on its item name. A negative PID or a PID with no matching row adds nothing. The
        /// copy does not go through CheckItemName.
        /// </summary>
        public void CopySingleItemToTable(DataTable dt, int nPidToCopy, int newPid)
        {
            if (nPidToCopy < 0)
            {
                return;
            }
            DataRow drNewItemRow;
            string szExpression = "PID = " + nPidToCopy.ToString();
            string szNewItem;
            // The filter is a plain numeric comparison, so no quoting or escaping is needed; when
            // several rows share the PID, only the first one returned is copied.
            DataRow[] drFind = dt.Select(szExpression);
            if (drFind.Length < 1)
            {
                return;
            }
            DataRow drOrigItemRow = drFind[0];
            Convert.ToUInt16(drOrigItemRow["Adresse"]);
            Convert.ToByte(drOrigItemRow["Interfacenummer"]);
            Convert.ToByte(drOrigItemRow["GeraeteFamilie"]);
            szNewItem = Convert.ToString(drOrigItemRow["Itemname"]);
            
            drNewItemRow = dt.NewRow();
            SetDefaultValuesToItemRow(drNewItemRow);
            // Copying every column by index overwrites all the defaults just set, including
            // Created and LastModified, so the copy carries the original's timestamps and
            // hierarchy.
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                drNewItemRow[i] = drOrigItemRow[i];
            }

            // The free index is searched across all hierarchies, starting at 1. If "./T" and
            // "./T_1" exist, the result is 2 and the copy is named "./T_2".
            int nFreeIndex = GetfreeIndex(dt, szNewItem, 1);
            szNewItem = szNewItem + "_" + nFreeIndex.ToString();
            drNewItemRow["Itemname"] = szNewItem;
            drNewItemRow["PID"] = newPid;
            dt.Rows.Add(drNewItemRow);
        }

        /// <summary>
        /// Returns the first index from startIndex for which no row named
        /// "&lt;name&gt;_&lt;index&gt;" exists, in any hierarchy. The search stops at 10000, which
        /// is then returned even if that name is taken.
        /// </summary>
        private int GetfreeIndex(DataTable dt, string szItemName, int startIndex)
        {
            DataRow[] drFind;
            int nIdx = startIndex;
            bool bCount = true;
            while (bCount && nIdx < 10000)
            {
                // The composed name is escaped so that a single quote inside an item name cannot
                // end the filter's string literal.
                drFind = dt.Select("Itemname = '" + EscapeFilterValue(szItemName + "_" + nIdx.ToString()) + "'");
                if (drFind == null || drFind.Length < 1)
                {
                    bCount = false;
                }
                else
                {
                    nIdx++;
                }
            }
            return nIdx;
        }

        /// <summary>
        /// Returns 0 when the plain name is not yet used in that hierarchy, meaning no suffix is
        /// needed; otherwise it returns the first free "_n" suffix from startIndex. With "T" and
        /// "T_1" present, the loop moves past 1, finds "T_2" free and returns 2. The search is
        /// capped at 10000.
        /// </summary>
        private int GetfreeIndex(DataTable dt, string szItemName, string szHierarchie, int startIndex)
        {
            DataRow[] drFind;
            int nIdx = startIndex;
            int nLastFree = 0;
            bool bCount = true;
            // Names and hierarchies are matched exactly, as escaped string literals in the
            // DataTable.Select expression.
            drFind = dt.Select("Itemname = '" + EscapeFilterValue(szItemName) + "' AND Hierachie = '" + EscapeFilterValue(szHierarchie) + "'");
            if (drFind == null || drFind.Length < 1)
            {
                return 0;
            }
            else
            {
                nLastFree = 1;
            }
            while (bCount && nIdx < 10000)
            {
                drFind = dt.Select("Itemname = '" + EscapeFilterValue(szItemName + "_" + nIdx.ToString()) + "' AND Hierachie = '" + EscapeFilterValue(szHierarchie) + "'");
                if (drFind == null || drFind.Length < 1)
                {
                    bCount = false;
                }
                else
                {
                    nIdx++;
                }
                // nLastFree tracks nIdx after each probe, so when the loop ends it holds the index
                // that was found free, or the 10000 cap.
                nLastFree = nIdx;
            }
            return nLastFree;
        }


        /// <summary>
        /// Copies the first row with PID nPidToCopy to a new address and, when bNewIfcNr is
        /// non-zero, to a new interface number. The item name and hierarchy are rewritten according
        /// to the form of szNewHierachie. Any exception is passed as a message to
        /// TordeVel.MESSAGE.Exception, and the method returns without adding a row.
        /// </summary>
        public void CopyItemWithNewAddr(DataTable dt, int nPidToCopy, int newPid, UInt16 nNewAddr, Byte bNewIfcNr, string szNewHierachie)
        {
            try
            {
                if (nPidToCopy < 0)
                {
                    return;
                }
                DataRow drNewItemRow;
                string szExpression = "PID = " + nPidToCopy.ToString();
                string szNewItem;
                string szOldHierachie;
                string szCalcHierachie;
                string szOtherParts;
                DataRow[] drFind = dt.Select(szExpression);
                if (drFind.Length < 1)
                {
                    return;
                }
                DataRow drOrigItemRow = drFind[0];
                byte ifcNr = Convert.ToByte(drOrigItemRow["Interfacenummer"]);
                byte ifcType = Convert.ToByte(drOrigItemRow["GeraeteFamilie"]);
                // The old interface number, family and address are read before copying, because
                // they are needed to recognize the old automatic path inside the old hierarchy.
                UInt16 addr = DBUTILS.GetDbValue((UInt16)0, "Adresse", drOrigItemRow);

                szNewItem = Convert.ToString(drOrigItemRow["Itemname"]);
                szOldHierachie = Convert.ToString(drOrigItemRow["Hierachie"]);
                if (szOldHierachie == "/")
                {
                    szOldHierachie = " ";
                }
                szCalcHierachie = szOldHierachie;
                drNewItemRow = dt.NewRow();
                SetDefaultValuesToItemRow(drNewItemRow);
                // Column-by-column copying overwrites all defaults. After the loop, only the
                // address, interface number, name, hierarchy and PID are changed.
                for (int i = 0; i < dt.Columns.Count; i++)
                {
                    drNewItemRow[i] = drOrigItemRow[i];
                }
                drNewItemRow["Adresse"] = nNewAddr;
                // With a new interface number, an old hierarchy that contains the old
                // "<family>/IFC<n>/ADR<nn>" path has just that part replaced. For example,
                // "F/IFC1/ADR05/Grp" moved to interface 2, address 7 becomes "F/IFC2/ADR07/Grp".
                // Without that part, the hierarchy is built fresh as "F/IFC2/ADR07".
                if (bNewIfcNr > 0)
                {
                    string szOldSubHierarchie = IFCTYPE.GetFamilyName(ifcType) + "/IFC" + ifcNr.ToString("0") +
                                                "/ADR" + addr.ToString("00");  
                    if (szOldHierachie.IndexOf(szOldSubHierarchie) == -1)
                    {
                        szCalcHierachie = IFCTYPE.GetFamilyName(ifcType) + "/IFC" + bNewIfcNr.ToString("0") +
                                        "/ADR" + nNewAddr.ToString("00");  
                    }
                    else
                    {
                        string szNewSubHierarhie = IFCTYPE.GetFamilyName(ifcType) + "/IFC" + bNewIfcNr.ToString("0") +
                                                    "/ADR" + nNewAddr.ToString("00");
                        szCalcHierachie = szOldHierachie.Replace(szOldSubHierarchie, szNewSubHierarhie);
                    }
                    drNewItemRow["Interfacenummer"] = bNewIfcNr;
                }
                else
                {
                    // Without a new interface number, the computed hierarchy always starts from
                    // the device path with the old interface and the new address, so any deeper
                    // levels of the old hierarchy are dropped.
                    szCalcHierachie = IFCTYPE.GetFamilyName(ifcType) + "/IFC" + ifcNr.ToString("0") +
                                        "/ADR" + nNewAddr.ToString("00");  
                }
                // The leading "./" or "/" is removed to get the bare name: "./Temp" and "/Temp"
                // both give "Temp". A name that is exactly "./" or "/" fails the length tests and
                // is kept whole.
                if (szNewItem.Length > 2 && szNewItem.Substring(0, 2) == "./")
                {
                    szOtherParts = szNewItem.Substring(2);
                }
                else if (szNewItem.Length > 1 && szNewItem.Substring(0, 1) == "/")
                {
                    szOtherParts = szNewItem.Substring(1);
                }
                else
                {
                    szOtherParts = szNewItem;
                }
                // A "./" target keeps the item relative and places it under the computed device
                // hierarchy. This branch does not check for duplicate names.
                if (szNewHierachie.Length >= 2 && szNewHierachie.Substring(0, 2) == "./")
                {
                    drNewItemRow["Hierachie"] = szCalcHierachie;
                    drNewItemRow["Itemname"] = "./" + szOtherParts;
                }
                else if (szNewHierachie.Length >= 1 && szNewHierachie.Substring(0, 1) == "/")
                {
                    // For a "/" target the hierarchy stays as copied from the original row. The
                    // suffix is the larger free index found for the original name and for its "/"
                    // form, so neither spelling of the name can clash; 0 from both means no suffix
                    // is needed.
                    string szHier = DBUTILS.GetDbValue("/", "Hierachie", drNewItemRow);
                    int startIndex = this.GetfreeIndex(dt, szNewItem, szHier, 1);
                    startIndex = Math.Max(startIndex, this.GetfreeIndex(dt, "/" + szOtherParts, szHier, 1));
                    if (startIndex > 0)
                    {
                        drNewItemRow["Itemname"] = "/" + szOtherParts + "_" + startIndex.ToString();
                    }
                    else
                    {
                        drNewItemRow["Itemname"] = "/" + szOtherParts;
                    }
                }
                else if (szNewHierachie == "")
                {
                    // An empty target moves the item to the root "/". A suffix is added only if
                    // the bare name already exists there: with "Temp" and "Temp_1" at the root,
                    // the copy becomes "Temp_2".
                    int firstFreeIndex = this.GetfreeIndex(dt, szOtherParts, "/", 1);
                    drNewItemRow["Hierachie"] = "/";
                    if (firstFreeIndex > 0)
                    {
                        drNewItemRow["Itemname"] = szOtherParts + "_" + firstFreeIndex.ToString();
                    }
                    else
                    {
                        drNewItemRow["Itemname"] = szOtherParts;
                    }
                }
                else
                {
                    // Any other target is taken literally as the hierarchy, with the item named
                    // "/" plus the bare name and no duplicate check.
                    drNewItemRow["Itemname"] = "/" + szOtherParts;
                    drNewItemRow["Hierachie"] = szNewHierachie;
                }
                drNewItemRow["PID"] = newPid;
                dt.Rows.Add(drNewItemRow);
            }
            catch (Exception ex)
            {
                // Reports the failure instead of rethrowing; callers therefore cannot tell from
                // the return whether a row was added.
                TordeVel.MESSAGE.Exception(ex.Message);
            }
        }

        /// <summary>
        /// Appends every row of dtClone to dt, applying the address, interface and naming rules of
        /// CopyItemWithNewAddr to each row and numbering the PIDs consecutively from newPid. It
        /// returns the PID after the last row added, which the caller can use as the next free PID.
        /// dtClone needs at least as many columns as dt, in the same order, because rows are copied
        /// by column index.
        /// </summary>
        public int CopyItemsFromClone(DataTable dt, DataTable dtClone, int newPid, UInt16 nNewAddr, Byte bNewIfcNr, string szNewHierachie)
        {
            try
            {
                DataRow drNewItemRow;
                string szNewItem;
                string szOldHierachie;
                string szCalcHierachie;
                string szOtherParts;
                // Rows are added to dt inside the loop, so the free-index searches for later rows
                // already see the names of earlier copies and pick higher suffixes.
                for (int n = 0; n < dtClone.Rows.Count; n++)
                {
                    DataRow drOrigItemRow = dtClone.Rows[n];
                    byte ifcNr = Convert.ToByte(drOrigItemRow["Interfacenummer"]);
                    byte ifcType = Convert.ToByte(drOrigItemRow["GeraeteFamilie"]);
                    UInt16 addr = DBUTILS.GetDbValue((UInt16)0, "Adresse", drOrigItemRow);

                    szNewItem = Convert.ToString(drOrigItemRow["Itemname"]);
                    szOldHierachie = Convert.ToString(drOrigItemRow["Hierachie"]);
                    if (szOldHierachie == "/")
                    {
                        szOldHierachie = " ";
                    }
                    szCalcHierachie = szOldHierachie;
                    drNewItemRow = dt.NewRow();
                    SetDefaultValuesToItemRow(drNewItemRow);
                    // The column count of dt bounds the copy, so any extra columns in dtClone are
                    // ignored.
                    for (int i = 0; i < dt.Columns.Count; i++)
                    {
                        drNewItemRow[i] = drOrigItemRow[i];
                    }
                    drNewItemRow["Adresse"] = nNewAddr;
                    if (bNewIfcNr > 0)
                    {
                        string szOldSubHierarchie = IFCTYPE.GetFamilyName(ifcType) + "/IFC" + ifcNr.ToString("0") +
                                                    "/ADR" + addr.ToString("00");
                        if (szOldHierachie.IndexOf(szOldSubHierarchie) == -1)
                        {
                            szCalcHierachie = IFCTYPE.GetFamilyName(ifcType) + "/IFC" + bNewIfcNr.ToString("0") +
                                            "/ADR" + nNewAddr.ToString("00");
                        }
                        else
                        {
                            string szNewSubHierarhie = IFCTYPE.GetFamilyName(ifcType) + "/IFC" + bNewIfcNr.ToString("0") +
                                                        "/ADR" + nNewAddr.ToString("00");
                            szCalcHierachie = szOldHierachie.Replace(szOldSubHierarchie, szNewSubHierarhie);
                        }
                        drNewItemRow["Interfacenummer"] = bNewIfcNr;
                    }
                    else
                    {
                        szCalcHierachie = IFCTYPE.GetFamilyName(ifcType) + "/IFC" + ifcNr.ToString("0") +
                                            "/ADR" + nNewAddr.ToString("00");
                    }
                    if (szNewItem.Length > 2 && szNewItem.Substring(0, 2) == "./")
                    {
                        szOtherParts = szNewItem.Substring(2);
                    }
                    else if (szNewItem.Length > 1 && szNewItem.Substring(0, 1) == "/")
                    {
                        szOtherParts = szNewItem.Substring(1);
                    }
                    else
                    {
                        szOtherParts = szNewItem;
                    }
                    if (szNewHierachie.Length >= 2 && szNewHierachie.Substring(0, 2) == "./")
                    {
                        drNewItemRow["Hierachie"] = szCalcHierachie;
                        drNewItemRow["Itemname"] = "./" + szOtherParts;
                    }
                    else if (szNewHierachie.Length >= 1 && szNewHierachie.Substring(0, 1) == "/")
                    {
                        string szHier = DBUTILS.GetDbValue("/", "Hierachie", drNewItemRow);
                        int startIndex = this.GetfreeIndex(dt, szNewItem, szHier, 1);
                        startIndex = Math.Max(startIndex, this.GetfreeIndex(dt, "/" + szOtherParts, szHier, 1));
                        if (startIndex > 0)
                        {
                            drNewItemRow["Itemname"] = "/" + szOtherParts + "_" + startIndex.ToString();
                        }
                        else
                        {
                            drNewItemRow["Itemname"] = "/" + szOtherParts;
                        }
                    }
                    else if (szNewHierachie == "")
                    {
                        int firstFreeIndex = this.GetfreeIndex(dt, szOtherParts, "/", 1);
                        drNewItemRow["Hierachie"] = "/";
                        if (firstFreeIndex > 0)
                        {
                            drNewItemRow["Itemname"] = szOtherParts + "_" + firstFreeIndex.ToString();
                        }
                        else
                        {
                            drNewItemRow["Itemname"] = szOtherParts;
                        }
                    }
                    else
                    {
                        drNewItemRow["Itemname"] = "/" + szOtherParts;
                        drNewItemRow["Hierachie"] = szNewHierachie;
                    }
                    drNewItemRow["PID"] = newPid;
                    dt.Rows.Add(drNewItemRow);
                    // newPid is advanced only after a successful Add, so the return value counts
                    // exactly the rows added so far.
                    newPid++;
                }
            }
            catch (Exception ex)
            {
                // On a failure the loop stops, rows already added stay in dt, and the PID after
                // the last successful row is returned.
                TordeVel.MESSAGE.Exception(ex.Message);
            }  
            return newPid;
        }

        /// <summary>
        /// Device parameter 1 for database items: the S5 function block number "FB", the Modbus
        /// decimal address "MAdrDez", or 0 for any other family; a DBNull column falls back to 0.
        /// </summary>
        private object GetDeviceParameter1(DataRow dr, byte bIfcType, short devType)
        {
            object objDevParam = (int)0;
            if (IFCTYPE.GetFamilyType(bIfcType) == (Int32)IFCTYPE_NUM.INTERFACE_S5)
            {
                objDevParam = this.GetDbValue("FB", typeof(int), dr, 0);
            }
            else if (IFCTYPE.GetFamilyType(bIfcType) == (int)IFCTYPE_NUM.INTERFACE_MODBUS)
            {
                objDevParam = this.GetDbValue("MAdrDez", typeof(int), dr, 0);
            }
            return objDevParam;
        }

        /// <summary>
        /// Device parameter 2 for database items: the S5 "FNr" value, or for Modbus the read
        /// function derived from the "ModbusZugriff" access text.
        /// </summary>
        private object GetDeviceParameter2(DataRow dr, byte bIfcType, short devType)
        {
            object objDevParam = (int)0;
            if (IFCTYPE.GetFamilyType(bIfcType) == (Int32)IFCTYPE_NUM.INTERFACE_S5)
            {
                objDevParam = this.GetDbValue("FNr", typeof(int), dr, 0);
            }
            else if (IFCTYPE.GetFamilyType(bIfcType) == (int)IFCTYPE_NUM.INTERFACE_MODBUS)
            {
                // A DBNull access column defaults to "r", so a Modbus item without access
                // information is still treated as readable.
                string szZugriff = (string)GetDbValue("ModbusZugriff", typeof(string), dr, "r");

                if (!String.IsNullOrEmpty(szZugriff) && szZugriff.IndexOf("r") != -1)
                {
                    // Device types 16 to 27 are read from holding registers and all other Modbus
                    // types from input registers. Access text without an "r" gives the
                    // not-supported code.
                    if (devType >= 16 && devType <= 27)
                    {
                        objDevParam = OPCUARESOLVESYSTADDR.OPCUA_READ_HOLDINGREGISTER;
                    }
                    else
                    {
                        objDevParam = OPCUARESOLVESYSTADDR.OPCUA_READ_INPUTREGISTER;
                    }
                }
                else
                {
                    objDevParam = OPCUARESOLVESYSTADDR.OPCUA_NOT_SUPPORTED;
                }
            }
            return objDevParam;
        }

        /// <summary>
        /// Device parameter 3 for database items: the S5 "TCode", or for Modbus the write function,
        /// which depends on write access and the data type.
        /// </summary>
        private object GetDeviceParameter3(DataRow dr, byte bIfcType, short devType)
        {
            object objDevParam = (int)0;
            if (IFCTYPE.GetFamilyType(bIfcType) == (Int32)IFCTYPE_NUM.INTERFACE_S5)
            {
                objDevParam = this.GetDbValue("TCode", typeof(int), dr, 0);
            }
            else if (IFCTYPE.GetFamilyType(bIfcType) == (int)IFCTYPE_NUM.INTERFACE_MODBUS)
            {
                // Unlike the read case, a DBNull access column defaults to "" here, so a Modbus
                // item without access information gets no write function.
                string szZugriff = (string)GetDbValue("ModbusZugriff", typeof(string), dr, "");

                if (!String.IsNullOrEmpty(szZugriff) && szZugriff.IndexOf("w") != -1)
                {
                    // Any data-type text containing "Float" selects the float holding-register
                    // write; every other type, including an empty text, uses the unsigned-integer
                    // write. A DBNull type defaults to "Float".
                    string szDataType = (string)GetDbValue("Datentyp", typeof(string), dr, "Float");
                    if (!String.IsNullOrEmpty(szDataType) && szDataType.IndexOf("Float") != -1)
                    {
                        objDevParam = OPCUARESOLVESYSTADDR.OPCUA_WRITE_HOLDINGREGISTER_FLOAT;
                    }
                    else
                    {
                        objDevParam = OPCUARESOLVESYSTADDR.OPCUA_WRITE_HOLDINGREGISTER_UINT;
                    }
                }
                else
                {
                    objDevParam = OPCUARESOLVESYSTADDR.OPCUA_NOT_SUPPORTED;
                }
            }            
            return objDevParam;
        }

        /// <summary>
        /// Device parameter 4 for database items: 0 for S5, or for Modbus the register data type
        /// derived from "Datentyp" and the device type.
        /// </summary>
        private object GetDeviceParameter4(DataRow dr, byte bIfcType, short devType)
        {
            object objDevParam = (int)0;
            if (IFCTYPE.GetFamilyType(bIfcType) == (Int32)IFCTYPE_NUM.INTERFACE_S5)
            {
                objDevParam = 0;
            }
            else if (IFCTYPE.GetFamilyType(bIfcType) == (int)IFCTYPE_NUM.INTERFACE_MODBUS)
            {
                string szDatentyp = (string)GetDbValue("Datentyp", typeof(string), dr, "Float");

                if (!String.IsNullOrEmpty(szDatentyp) && szDatentyp.IndexOf("Float") != -1)
                {
                    // For "Float" data types, device types 28 and 29 are stored as BCD32 and type
                    // 30 as boolean, and all others as float; non-float types become UINT16.
                    if (devType != 28 &&
                        devType != 29 &&
                        devType != 30)
                    {
                        objDevParam = (int)MSIITEM_MODBUSDATATYPE.MSI_MODBUS_FLOAT;
                    }
                    else if (devType != 30)
                    {
                        objDevParam = (int)MSIITEM_MODBUSDATATYPE.MSI_MODBUS_BCD32;
                    }
                    else
                    {
                        objDevParam = (int)MSIITEM_MODBUSDATATYPE.MSI_MODBUS_BOOL;
                    }
                }
                else
                {
                    objDevParam = (int)MSIITEM_MODBUSDATATYPE.MSI_MODBUS_UINT16;
                }
            }     
            return objDevParam;
        }

        /// <summary>
        /// Device parameter 5 is 0 for every family.
        /// </summary>
        private object GetDeviceParameter5(DataRow dr, byte bIfcType, short devType)
        {
            object objDevParam = (int)0;
            if (IFCTYPE.GetFamilyType(bIfcType) == (Int32)IFCTYPE_NUM.INTERFACE_S5)
            {
                objDevParam = 0;
            }
            else if (IFCTYPE.GetFamilyType(bIfcType) == (int)IFCTYPE_NUM.INTERFACE_MODBUS)
            {
                objDevParam = (int)0;
            }
            return objDevParam;
        }

        /// <summary>
        /// Access rights for database items: read-only for S5 and any non-Modbus family, and for
        /// Modbus a sum built from the letters in "ModbusZugriff".
        /// </summary>
        private object GetAccessrights(DataRow dr, byte bIfcType)
        {
            object objAccessrights = (int)MSIITEM_RIGHTS.MSIRIGHTS_READ;
            if (IFCTYPE.GetFamilyType(bIfcType) == (Int32)IFCTYPE_NUM.INTERFACE_S5)
            {
                objAccessrights = (int)MSIITEM_RIGHTS.MSIRIGHTS_READ;
            }
            else if (IFCTYPE.GetFamilyType(bIfcType) == (int)IFCTYPE_NUM.INTERFACE_MODBUS)
            {
                // Starting from no access, "r" adds read and "w" adds write, so "rw" gives read
                // plus write. A DBNull column defaults to "r". The Modbus result is stored as
                // Int16, while the other families return int.
                string szZugriff = (string)GetDbValue("ModbusZugriff", typeof(string), dr, "r");
                Int16 nAccess = (Int16)MSIITEM_RIGHTS.MSIRIGHTS_NOACCESS;
                if (szZugriff.IndexOf("r") != -1)
                {
                    nAccess = (Int16)MSIITEM_RIGHTS.MSIRIGHTS_READ;
                }
                if (szZugriff.IndexOf("w") != -1)
                {
                    nAccess = (Int16)(nAccess + (Int16)MSIITEM_RIGHTS.MSIRIGHTS_WRITE);
                }
                objAccessrights = nAccess;
            }
            return objAccessrights;
        }

        /// <summary>
        /// Reads column szDbItem and converts it to the requested type, falling back to defaultVal
        /// when the column holds DBNull. When the column is missing or a conversion fails, the
        /// error is reported and the value as it stood before the failed step is returned
        /// unconverted.
        /// </summary>
        private object GetDbValue(string szDbItem, Type type, DataRow dr, object defaultVal)
        {
            object objRet = defaultVal;
            try
            {
                // Only non-null values replace the default, so the default also goes through the
                // conversion below and must be convertible to the target type.
                if (dr[szDbItem].GetType() != typeof(System.DBNull))
                {
                    objRet = dr[szDbItem];
                }
                // An empty string requested as a number or bool becomes (Int16)0, so the
                // conversions below give 0 or false instead of throwing a FormatException.
                if (objRet.GetType() == typeof(string) && type != typeof(string) && objRet.ToString() == "")
                {
                    objRet = (Int16)0;
                }
                // Types not listed here, such as UInt16, are returned in whatever type the column
                // holds.
                if (type == typeof(string))
                {
                    objRet = Convert.ToString(objRet);
                }
                else if (type == typeof(bool))
                {
                    objRet = Convert.ToBoolean(objRet);
                }
                else if (type == typeof(byte))
                {
                    objRet = Convert.ToByte(objRet);
                }
                else if (type == typeof(short))
                {
                    objRet = Convert.ToInt16(objRet);
                }
                else if (type == typeof(int))
                {
                    objRet = Convert.ToInt32(objRet);
                }
                else if (type == typeof(long))
                {
                    objRet = Convert.ToInt64(objRet);
                }
                else if (type == typeof(float))
                {
                    objRet = Convert.ToSingle(objRet);
                }
                else if (type == typeof(double))
                {
                    objRet = Convert.ToDouble(objRet);
                }
            }
            catch (Exception ex)
            {
                TordeVel.MESSAGE.Exception(ex.Message);
                return objRet;
            }
            return objRet;
        }

        /// <summary>
        /// Doubles each single quote so the value can sit inside a quoted DataTable.Select literal:
        /// "O'Neil" becomes "O''Neil". A null value is passed through as null.
        /// </summary>
        private static string EscapeFilterValue(string szValue)
        {
            return (szValue == null) ? szValue : szValue.Replace("'", "''");
        }

        /// <summary>
        /// Returns true when no row has this exact item name and hierarchy. On a match it shows a
        /// modal error box and returns false, and the add methods then return without adding
        /// anything.
        /// </summary>
        private bool CheckItemName(DataTable dt, string szItemName, string szHierachie)
        {
            DataRow[] drFind = dt.Select("Itemname = '" + EscapeFilterValue(szItemName) + "' AND Hierachie = '" + EscapeFilterValue(szHierachie) + "'");
            if (drFind.Length > 0)
            {
                // The message puts the hierarchy and the item name together without a separator,
                // followed by the localized "not added" text.
                MessageBox.Show("Itemname: " + szHierachie + szItemName + m_Res.GetString("ITEM_NOTADDED"), 
                                m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
    }
}
