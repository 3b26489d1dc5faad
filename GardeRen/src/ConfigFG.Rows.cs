/*
 * Builds and labels the C1FlexGrid c1FG for the configuration view. MakeNode and the AddToRow and
 * AddBooleanRow overloads each append one row at the end of the grid: an outline node, a field
 * value in column 1, or one flag bit shown as a checkbox. Each of them also appends one entry to
 * arrHelpInfo, so that list grows by one entry per row added. AddToRow tags column 1's cell with
 * the field name in UserData and takes the row's visibility from CheckForVisible, which defers to
 * CheckForOPCVisible in the OPC server software types. ChangeGridHeaders and ChangeGridHeaderIfc
 * work per column instead, writing localized captions from res into header row 0 and, for the
 * device parameter columns, relabelling or hiding them by interface family.
 */
using System;
using System.Data;
using TordeVel;

using System.Windows.Forms;
using C1.Win.C1FlexGrid;

namespace GardeRen
{
	/// <summary>
	/// Zusammenfassung für ConfigFG.
	/// </summary>
	public partial class ConfigFG
	{
		#region privates


		/// <summary>
		/// Appends a read-only outline node whose outline depth is level, so level 0 sits above
		/// level 1 children. Only column 0 is filled, with the "SourceNode" style.
		/// </summary>
		private void MakeNode(String szNode, int level, bool bOpcVisible)
		{

			// The count is read before Rows.Add, so with 5 rows rowNo is 5, which is the index the
			// added row gets; the other row methods use the same step.
			int rowNo		= c1FG.Rows.Count;		
			int coloNo		= 0;

			c1FG.Rows.Add();
			c1FG[rowNo, coloNo] = szNode;
            c1FG.Rows[rowNo].AllowEditing = false;
			c1FG.Rows[rowNo].IsNode = true;
			c1FG.Rows[rowNo].Node.Level = level;
			c1FG.SetCellStyle(rowNo, coloNo, c1FG.Styles["SourceNode"]);

			this.arrHelpInfo.Add(""); // Node gets no helpinfo
			
			// Node rows take their visibility from the caller in the OPC server products and are
			// shown in the others, while data rows use CheckForVisible.
			c1FG.Rows[rowNo].Visible = bOpcVisible || !CONSTANTS.GetSwType().StartsWith("MSIOPCSERVER");
		}

		/// <summary>
		/// Appends a data row with caption szText in column 0 and dr[szColumn] in column 1, after
		/// remapping two fields. The name that ends up in szColumn is used for UserData and
		/// visibility, and szInfo becomes this row's help entry.
		/// </summary>
		private void AddToRow(String szText, String szColumn, String szInfo, DataRow dr, bool bVis)
		{
			
			object zielWert;
			int rowNo		= c1FG.Rows.Count;
			c1FG.Rows.Add();

			c1FG[rowNo,0] = szText;

			// Because Hex values are not saved in the Eventlist (but as UInt16)
			// => Convert the Values back into Hex values for the View
			if(szColumn == "DeviceParameter3ISO")
			{
				// The ISO variant reads the DeviceParameter3 field and shows one byte as a hex
				// string. Convert.ToByte throws for a value outside 0..255 and for DBNull, and
				// szColumn keeps the plain name afterwards.
				szColumn = "DeviceParameter3";				
				zielWert = dr[szColumn];
				zielWert = TordeVel.UTILS.MakeHexStringFromValue((byte)Convert.ToByte(zielWert));
			}
			else if(szColumn == "DeviceParameter1")
			{
				zielWert = dr[szColumn];

				// Only a boxed negative Int32 is changed. The int subtraction wraps in an
				// unchecked context and the UInt32 cast restores the value, so -1 gives 2147483648
				// and -5 gives 2147483652; other types pass through unchanged.
				if(zielWert.GetType() == typeof(System.Int32) && (System.Int32)zielWert < 0)
				{
					zielWert = (System.UInt32)(Int32.MaxValue - (System.Int32)zielWert);
				}
			}			
			else
			{
				zielWert = dr[szColumn];
			}

			
				
			// A DataRow returns DBNull.Value rather than null for an empty field, so such a field
			// still enters this block and is written to the cell.
			if(zielWert != null)
			{
				c1FG[rowNo, 1]				= zielWert;	
				CellRange myRange			= c1FG.GetCellRange(rowNo,1,rowNo,1);
				// UserData ties the value cell to its field name, which is the remapped name in
				// the DeviceParameter3ISO case.
				myRange.UserData			= szColumn;

                // A Boolean is first written as a value and then replaced by an empty string plus
                // a check state. The cell then shows only a checkbox, checked for true.
                if (zielWert.GetType() == typeof(Boolean))
                {
                    c1FG[rowNo, 1]          = "";
                    c1FG.SetCellCheck(rowNo, 1, (bool)zielWert ? CheckEnum.Checked : CheckEnum.Unchecked);
                }
			}

			// The "Data" style is applied whether or not a value was written.
			c1FG.SetCellStyle(rowNo, 1, c1FG.Styles["Data"]);

			this.arrHelpInfo.Add(szInfo);
		
			// The bVis argument is not used; visibility always comes from CheckForVisible with the
			// OPC server rule asked for and the device rule off.
			c1FG.Rows[rowNo].Visible = CheckForVisible(szColumn, true, false);

            // PID rows are made read-only, while other data rows keep the grid's editing setting.
            if (szColumn == "PID")
                c1FG.Rows[rowNo].AllowEditing = false;
		

		}
		/// <summary>
		/// Takes the value directly and follows the same steps as the DataRow overload. In the
		/// plain case a null value leaves column 1 without content or UserData, while the row, its
		/// style and its help entry are still added.
		/// </summary>
		private void AddToRow(String szText, String szColumn, String szInfo, object value, bool bVis)
		{
			
			object zielWert;
			int rowNo		= c1FG.Rows.Count;
			c1FG.Rows.Add();

			c1FG[rowNo,0] = szText;
			
			// Because Hex values are not saved in the Eventlist (but as UInt16)
			// => Convert the Values back into Hex values for the View
			if(szColumn == "DeviceParameter3ISO")
			{
				szColumn = "DeviceParameter3";				
				zielWert = value;
				// Convert.ToByte returns 0 for null, so a null value here is shown as the hex
				// string for zero instead of an empty cell.
				zielWert = TordeVel.UTILS.MakeHexStringFromValue((byte)Convert.ToByte(zielWert));
			}
			else if(szColumn == "DeviceParameter1")
			{
				zielWert = value;

				if(zielWert.GetType() == typeof(System.Int32) && (System.Int32)zielWert < 0)
				{
					zielWert = (System.UInt32)(Int32.MaxValue - (System.Int32)zielWert);
				}
			}			
			else
			{
				zielWert = value;
			}
				
			if(zielWert != null)
			{
				c1FG[rowNo, 1]				= zielWert;	
				CellRange myRange			= c1FG.GetCellRange(rowNo,1,rowNo,1);
				myRange.UserData			= szColumn;
		
                if (zielWert.GetType() == typeof(Boolean))
                {
                    c1FG[rowNo, 1]          = "";
                    c1FG.SetCellCheck(rowNo, 1, (bool)zielWert ? CheckEnum.Checked : CheckEnum.Unchecked);
                }
			}

			c1FG.SetCellStyle(rowNo, 1, c1FG.Styles["Data"]);
			this.arrHelpInfo.Add(szInfo);
		
			// As in the DataRow overload, visibility depends only on the possibly remapped field
			// name.
			c1FG.Rows[rowNo].Visible = CheckForVisible(szColumn, true, false);
			
			if (szColumn == "PID")
				c1FG.Rows[rowNo].AllowEditing = false;
		

		}

		/// <summary>
		/// Shows one bit of a flag field as a checkbox: checked when the bit under mask is set, so
		/// mask 0x04 with value 6 is checked and with value 3 is not. An empty help entry is added,
		/// so arrHelpInfo stays aligned with this row.
		/// </summary>
		private void AddBooleanRow(String szText, String szColumn, DataRow dr, short mask)
		{
			object zielWert;
			int rowNo		= c1FG.Rows.Count;
			c1FG.Rows.Add();

			c1FG[rowNo, 0]	= szText;
			zielWert		= dr[szColumn];
			
			if(zielWert != null)
			{
				// Convert.ToInt16 throws for values outside -32768..32767 and for a DBNull field.
				// A nonzero result of the AND counts as set, so with mask 0x01 a value of 5 is
				// checked and 4 is not.
				int iZielWert		= Convert.ToInt16(zielWert);
				CellRange myRange	= c1FG.GetCellRange(rowNo,1,rowNo,1);
				myRange.UserData	= szColumn;
				
				c1FG[rowNo, 1]		= "";
				c1FG.SetCellCheck(rowNo, 1, (iZielWert & mask) > 0 ? CheckEnum.Checked : CheckEnum.Unchecked);
			}

			c1FG.SetCellStyle(rowNo, 1, c1FG.Styles["Data"]);
			this.arrHelpInfo.Add("");
		}
		/// <summary>
		/// Same as the DataRow overload, taking the flag value directly; it also adds an empty help
		/// entry.
		/// </summary>
		private void AddBooleanRow(String szText, String szColumn, object value, short mask)
		{
			object zielWert;
			int rowNo		= c1FG.Rows.Count;
			c1FG.Rows.Add();

			c1FG[rowNo, 0]	= szText;
			zielWert		= value;
			
			if(zielWert != null)
			{
				// Convert.ToInt16 also parses a numeric string, so "6" with mask 0x04 is checked
				// like the number 6.
				int iZielWert		= Convert.ToInt16(zielWert);
				CellRange myRange	= c1FG.GetCellRange(rowNo,1,rowNo,1);
				myRange.UserData	= szColumn;
				
                c1FG[rowNo, 1] = "";
                c1FG.SetCellCheck(rowNo, 1, (iZielWert & mask) > 0 ? CheckEnum.Checked : CheckEnum.Unchecked);
			}

			c1FG.SetCellStyle(rowNo, 1, c1FG.Styles["Data"]);
			this.arrHelpInfo.Add("");
		}

        
		/// <summary>
		/// Decides visibility by exact field name in three steps. ParentNode, GeraeteCodierung,
		/// Interfacenummer, LastModified and Created are always hidden. GeraeteFamilie and Adresse
		/// are shown only when bDevice is true and otherwise fall through. Any remaining name then
		/// goes to CheckForOPCVisible when bOPCServer is set in an OPC server software type, or is
		/// shown. With the arguments AddToRow passes, Adresse in another product gets true from the
		/// last line.
		/// </summary>
		private bool CheckForVisible(String szColName, bool bOPCServer, bool bDevice)
		{

            switch(szColName)
            {
                // The break leaves the switch, so with bDevice false these two fields are handled
                // like any other name.
                case "GeraeteFamilie":       if (bDevice) return true; break;
                case "Adresse": if (bDevice) return true; break;

                case "ParentNode":              return false;
                case "GeraeteCodierung":        return false;
                case "Interfacenummer":         return false;
                case "LastModified":            return false;
                case "Created":                 return false;
            }
            // The OPC-server rule applies to the OPC server products only (their software types).
            if (bOPCServer && CONSTANTS.GetSwType().StartsWith("MSIOPCSERVER"))
                return this.CheckForOPCVisible(szColName);
			
            return true;
		}

        

		/// <summary>
		/// In the OPC server products this hides the scaling, formula, function, viewer, limit,
		/// alarm, release, history, OPC, directory and connection fields by exact, case-sensitive
		/// name, and shows any other name. Created and LastModified are also listed, but
		/// CheckForVisible hides them before it gets here.
		/// </summary>
		private bool CheckForOPCVisible(String szColName)
		{
			switch(szColName)
			{
				
                case "SkalenUrsprung":              return false;
                case "AutomatischeSkalierung":      return false;
                case "Nachkommastellen":            return false;
                case "PID":                         return false;
                case "FormelAktivieren":            return false;
                case "Formel":                      return false;
                case "PELRAVELFunktionAktivieren":       return false;
                case "PELRAVELFunktion":                 return false;
                case "InViewerVisible":             return false;
                case "ViewerSendType":              return false;
                case "ViewerSendData":              return false;
                case "LimitHiHi":                   return false;
                case "LimitHiHiAktivieren":         return false;
                case "AlarmtextHiHi":               return false;
                case "HiHiAlrBit":                  return false;
                case "LimitHi":                     return false;
                case "LimitHiAktivieren":           return false;
                case "AlarmtextHi":                 return false;
                case "HiAlrBit":                    return false;
                case "LimitLo":                     return false;
                case "LimitLoAktivieren":           return false;
                case "AlarmtextLo":                 return false;
                case "LoAlrBit":                    return false;
                case "LimitLoLo":                   return false;
                case "LimitLoLoAktivieren":         return false;
                case "AlarmtextLoLo":               return false;
                case "LoLoAlrBit":                  return false;
                case "Softwarealarme":              return false;
                case "Alarmhysterese":              return false;
                case "FreigabeKanal":               return false;
                case "FreigabeBedingung":           return false;
                case "Historiengruppe":             return false;
                case "OpcItem":                     return false;
                case "ContactOpenLabel":            return false;
                case "ContactCloseLabel":           return false;
                case "Created":                     return false;
                case "LastModified":                return false;
                case "HistoryDir":                  return false;
                case "AlarmDir":                    return false;
                case "BatchDir":                    return false;
                case "ReportDir":                   return false;
                case "GraphicDir":                  return false;
                case "LastUpdate":                  return false;
                case "OPCserver":                   return false;
                case "OPCNode":                     return false;
                case "IpAdresse":                   return false;
                case "Port":                        return false;
                case "BlockAdresse":                return false;
                case "Tag":                         return false;					
				
                default:                            return true;
			}

		}

		
		/// <summary>
		/// Walks each column once and, by exact column name, writes a localized caption from res
		/// into header row 0; columns whose name is not matched keep their header. The limit
		/// columns use a shared resource text plus a level suffix, so "LIMIT_VALUE" gives the
		/// captions for LoLo, Lo, Hi and HiHi.
		/// </summary>
		private void ChangeGridHeaders(byte bIfcType)
		{

			foreach(Column myCol in c1FG.Cols)
			{
				if(myCol.Name == "BitNr")
					c1FG[0, myCol.Name] = res.GetString("BITNO");

				if(myCol.Name == "Itemname")
					c1FG[0, myCol.Name] = res.GetString("NAME");

				if(myCol.Name == "Einheit")
					c1FG[0, myCol.Name] = res.GetString("EU");

				if(myCol.Name == "Beschreibung")
					c1FG[0, myCol.Name] = res.GetString("DESCR");

				if(myCol.Name == "LowInstrumentRange")
					c1FG[0, myCol.Name] = res.GetString("LOW_RANGE");

				if(myCol.Name == "HighInstrumentRange")
					c1FG[0, myCol.Name] = res.GetString("HIGH_RANGE");

				if(myCol.Name == "Intervall")
					c1FG[0, myCol.Name] = res.GetString("INTV");

				// Several columns, this one included, get the ComboList "|..." in addition to
				// their caption.
				if(myCol.Name == "FreigabeKanal")
				{
					c1FG[0, myCol.Name] = res.GetString("ENABLE_CH");
					myCol.ComboList = "|...";
				}

				if(myCol.Name == "FreigabeBedingung")
					c1FG[0, myCol.Name] = res.GetString("ENABLE_COND");

				// Deaktiviert and OpcItem get a caption but are hidden for every interface family.
				// Nothing here makes a column visible again, so a hidden column stays hidden if
				// this runs again.
				if(myCol.Name == "Deaktiviert")
				{
					c1FG[0, myCol.Name] = res.GetString("CH_OFF");
					c1FG.Cols[myCol.Name].Visible = false;
				}

				if(myCol.Name == "OpcItem")
				{
					c1FG[0, myCol.Name] = res.GetString("OPCITEM");
					c1FG.Cols[myCol.Name].Visible = false;
				}

				if(myCol.Name == "LowScale")
					c1FG[0, myCol.Name] = res.GetString("LOWSCALE");
				
				if(myCol.Name == "HighScale")
					c1FG[0, myCol.Name] = res.GetString("HIGHSCALE");
				
				if(myCol.Name == "SkalenUrsprung")
					c1FG[0, myCol.Name] = res.GetString("SCALESTART");
				
				if(myCol.Name == "AutomatischeSkalierung")
					c1FG[0, myCol.Name] = res.GetString("AUTOSCALE");
				
				if(myCol.Name == "Nachkommastellen")
					c1FG[0, myCol.Name] = res.GetString("DECIMALS");
				
				if(myCol.Name == "FormelAktivieren")
					c1FG[0, myCol.Name] = res.GetString("MATH_ACTIV");
				
				if(myCol.Name == "Formel")
				{
					c1FG[0, myCol.Name] = res.GetString("MATH");
					myCol.ComboList = "|...";
				}

				if(myCol.Name == "PELRAVELFunktionAktivieren")
					c1FG[0, myCol.Name] = res.GetString("MSIFUN_ACTIV");
					
				if(myCol.Name == "PELRAVELFunktion")
				{
					c1FG[0, myCol.Name] = res.GetString("MSIFUNCTION");
					myCol.ComboList = "|...";
				}

				if(myCol.Name == "Accessrights")
					c1FG[0, myCol.Name] = res.GetString("ACCESSRIGHTS");

				if(myCol.Name == "CanonialType")
					c1FG[0, myCol.Name] = res.GetString("CANONIALTYPE");

				if(myCol.Name == "Softwarealarme")
					c1FG[0, myCol.Name] = res.GetString("SW_ALARM");

				if(myCol.Name == "Alarmhysterese")
					c1FG[0, myCol.Name] = res.GetString("HYSTERESE");

				if(myCol.Name == "LimitLoLoAktivieren")
					c1FG[0, myCol.Name] = res.GetString("LIMIT_ACTIV") + "LoLo";

				if(myCol.Name == "LimitLoLo")
					c1FG[0, myCol.Name] = res.GetString("LIMIT_VALUE") + "LoLo";

				if(myCol.Name == "AlarmtextLoLo")
					c1FG[0, myCol.Name] = res.GetString("LIMIT_TEXT") + "LoLo";

				if(myCol.Name == "LoLoAlrBit")
				{
					c1FG[0, myCol.Name] = res.GetString("LIMIT_BIT") + "LoLo";
					myCol.ComboList = "|...";
				}

				if(myCol.Name == "LimitLoAktivieren")
					c1FG[0, myCol.Name] = res.GetString("LIMIT_ACTIV") + "LO";

				if(myCol.Name == "LimitLo")
					c1FG[0, myCol.Name] = res.GetString("LIMIT_VALUE") + "Lo";

				if(myCol.Name == "AlarmtextLo")
					c1FG[0, myCol.Name] = res.GetString("LIMIT_TEXT") + "Lo";

				if(myCol.Name == "LoAlrBit")
				{
					c1FG[0, myCol.Name] = res.GetString("LIMIT_BIT") + "Lo";
					myCol.ComboList = "|...";
				}

				if(myCol.Name == "LimitHiAktivieren")
					c1FG[0, myCol.Name] = res.GetString("LIMIT_ACTIV") + "Hi";

				if(myCol.Name == "LimitHi")
					c1FG[0, myCol.Name] = res.GetString("LIMIT_VALUE") + "Hi";

				if(myCol.Name == "AlarmtextHi")
					c1FG[0, myCol.Name] = res.GetString("LIMIT_TEXT") + "Hi";

				if(myCol.Name == "HiAlrBit")
				{
					c1FG[0, myCol.Name] = res.GetString("LIMIT_BIT") + "Hi";
					myCol.ComboList = "|...";
				}

				if(myCol.Name == "LimitHiHiAktivieren")
					c1FG[0, myCol.Name] = res.GetString("LIMIT_ACTIV") + "HiHi";

				if(myCol.Name == "LimitHiHi")
					c1FG[0, myCol.Name] = res.GetString("LIMIT_VALUE") + "HiHi";

				if(myCol.Name == "AlarmtextHiHi")
					c1FG[0, myCol.Name] = res.GetString("LIMIT_TEXT") + "HiHi";

				if(myCol.Name == "HiHiAlrBit")
				{
					c1FG[0, myCol.Name] = res.GetString("LIMIT_BIT") + "HiHi";
					myCol.ComboList = "|...";
				}

				if(myCol.Name == "Datenreduktion")
					c1FG[0, myCol.Name] = res.GetString("DEADBAND");
				
				if(myCol.Name == "Historiengruppe")
				{
					c1FG[0, myCol.Name] = res.GetString("HISGROUP");
					myCol.ComboList = "|...";
				}

				if(myCol.Name == "InViewerVisible")
					c1FG[0, myCol.Name] = res.GetString("VIEWERVISIBLE");

				if(myCol.Name == "ViewerSendType")
					c1FG[0, myCol.Name] = res.GetString("VIEWERSENDTYPE");

				if(myCol.Name == "ViewerSendData")
					c1FG[0, myCol.Name] = res.GetString("VIEWERDATA");

				// GetFamilyType is evaluated again for each column and each branch, and only the
				// first matching family applies. GILLE, MODBUS and ModbusTCP relabel all five
				// device parameters, with the two Modbus families using the same captions. A
				// family not listed here leaves these columns as they were.
				if(IFCTYPE.GetFamilyType(bIfcType) == PELRAVELFamily.GILLE)
				{
					if(myCol.Name == "DeviceParameter1")
						c1FG[0, myCol.Name] = res.GetString("FB_NO");

					if(myCol.Name == "DeviceParameter2")
						c1FG[0, myCol.Name] = res.GetString("F_NO");

					if(myCol.Name == "DeviceParameter3")
						c1FG[0, myCol.Name] = res.GetString("CODE");

					if(myCol.Name == "DeviceParameter4")
						c1FG[0, myCol.Name] = res.GetString("FORMAT");

					if(myCol.Name == "DeviceParameter5")
						c1FG[0, myCol.Name] = res.GetString("B1_POS");
				}
				else if(IFCTYPE.GetFamilyType(bIfcType) == PELRAVELFamily.MODBUS)
				{
					if(myCol.Name == "DeviceParameter1")
						c1FG[0, myCol.Name] = res.GetString("MEMADDR");

					if(myCol.Name == "DeviceParameter2")
						c1FG[0, myCol.Name] = res.GetString("READCODE");

					if(myCol.Name == "DeviceParameter3")
						c1FG[0, myCol.Name] = res.GetString("WRITECODE");

					if(myCol.Name == "DeviceParameter4")
						c1FG[0, myCol.Name] = res.GetString("FORMAT");

					if(myCol.Name == "DeviceParameter5")
						c1FG[0, myCol.Name] = res.GetString("MB_DECIMALS");
				}
				else if(IFCTYPE.GetFamilyType(bIfcType) == PELRAVELFamily.ModbusTCP)
				{
					if(myCol.Name == "DeviceParameter1")
						c1FG[0, myCol.Name] = res.GetString("MEMADDR");

					if(myCol.Name == "DeviceParameter2")
						c1FG[0, myCol.Name] = res.GetString("READCODE");

					if(myCol.Name == "DeviceParameter3")
						c1FG[0, myCol.Name] = res.GetString("WRITECODE");

					if(myCol.Name == "DeviceParameter4")
						c1FG[0, myCol.Name] = res.GetString("FORMAT");

					if(myCol.Name == "DeviceParameter5")
						c1FG[0, myCol.Name] = res.GetString("MB_DECIMALS");
				}
				else if(IFCTYPE.GetFamilyType(bIfcType) == PELRAVELFamily.OPCDA || IFCTYPE.GetFamilyType(bIfcType) == PELRAVELFamily.OPCUA)
				{
					// The OPC DA/UA families relabel parameters 1, 4 and 5 and hide parameters 2
					// and 3 and EngineeringName.
					if(myCol.Name == "DeviceParameter1")
						c1FG[0, myCol.Name] = res.GetString("MEMADDR");

					if(myCol.Name == "DeviceParameter2")
						c1FG.Cols[myCol.Name].Visible = false;

					if(myCol.Name == "DeviceParameter3")
						c1FG.Cols[myCol.Name].Visible = false;

					if(myCol.Name == "DeviceParameter4")
						c1FG[0, myCol.Name] = res.GetString("FORMAT");

					if(myCol.Name == "DeviceParameter5")
						c1FG[0, myCol.Name] = res.GetString("MB_DECIMALS");

					if(myCol.Name == "EngineeringName")
						c1FG.Cols[myCol.Name].Visible = false;
				}
				else if(IFCTYPE.GetFamilyType(bIfcType) == PELRAVELFamily.GROUPDA)
				{
					// GROUPDA hides all five device parameters and EngineeringName.
					if(myCol.Name == "DeviceParameter1")
						c1FG.Cols[myCol.Name].Visible = false;

					if(myCol.Name == "DeviceParameter2")
						c1FG.Cols[myCol.Name].Visible = false;

					if(myCol.Name == "DeviceParameter3")
						c1FG.Cols[myCol.Name].Visible = false;

					if(myCol.Name == "DeviceParameter4")
						c1FG.Cols[myCol.Name].Visible = false;

					if(myCol.Name == "DeviceParameter5")
						c1FG.Cols[myCol.Name].Visible = false;

					if(myCol.Name == "EngineeringName")
						c1FG.Cols[myCol.Name].Visible = false;
				}
				else if(IFCTYPE.GetFamilyType(bIfcType) == PELRAVELFamily.OPCNODEDA || IFCTYPE.GetFamilyType(bIfcType) == PELRAVELFamily.OPCNODEUA)
				{
					// The OPC node families hide all five device parameters but keep
					// EngineeringName and give it its own caption.
					if(myCol.Name == "DeviceParameter1")
						c1FG.Cols[myCol.Name].Visible = false;

					if(myCol.Name == "DeviceParameter2")
						c1FG.Cols[myCol.Name].Visible = false;

					if(myCol.Name == "DeviceParameter3")
						c1FG.Cols[myCol.Name].Visible = false;

					if(myCol.Name == "DeviceParameter4")
						c1FG.Cols[myCol.Name].Visible = false;

					if(myCol.Name == "DeviceParameter5")
						c1FG.Cols[myCol.Name].Visible = false;

					if(myCol.Name == "EngineeringName")
						c1FG[0, myCol.Name] = res.GetString("OPC_ORGITEM");
				}
			}
		}

		/// <summary>
		/// Writes captions into header row 0 for the interface table's number, protocol, interface,
		/// retry and timeout columns, matched by exact name; other columns keep their headers.
		/// </summary>
		private void ChangeGridHeaderIfc()
		{
			foreach(Column myCol in c1FG.Cols)
			{
				if(myCol.Name == "Nr")
					c1FG[0, myCol.Name] = res.GetString("IFC_NO");

				if(myCol.Name == "Protokoll")
					c1FG[0, myCol.Name] = res.GetString("COM_PROT");

				if(myCol.Name == "Schnittstelle")
					c1FG[0, myCol.Name] = res.GetString("COMINTERF");

				if(myCol.Name == "Retries")
					c1FG[0, myCol.Name] = res.GetString("RETRY");

				if(myCol.Name == "Timeout")
					c1FG[0, myCol.Name] = res.GetString("TIMEOUT");
			}
		}

		#endregion
	}
}
