/*
 * Copies edits made in the configurator's C1FlexGrid editors back into DataTable rows, and keeps
 * the grids' styles, visibility and editability in line with the edited values. Two grid shapes
 * are handled: a detail grid with one field per row, whose column-1 cells carry the DataTable
 * column name in their UserData, and a table grid with one item per row, whose column names match
 * DataTable columns. Each public method finds the target DataRow by key (PID for items, Nr for
 * interfaces), walks the grid cells in order, and turns combo text into stored integers through
 * GetValueFromComboList. Some values are gathered from earlier cells and used by later ones, so
 * the order of fields in the grid matters. SetCellToCombolistItem turns stored numbers back into
 * combo display text after a cell is restyled.
 */
using System;
using System.Net.Sockets;
using Opc;
using Convert = System.Convert;
using System.Resources;
using System.IO.Ports;
using System.Data;

using C1.Win.C1FlexGrid;
using TordeVel;

namespace GardeRen
{
/// <summary>
/// Utility function for configurator
/// </summary>
public class UTILSCONFIG
{
	/// <summary>
	/// Creates a new instance of the <see cref="UTILSCONFIG"/> class
	/// </summary>
    public UTILSCONFIG()
    {
    }

	/// <summary>
	/// will be called after a item in the item grid has been changed it writes
	/// the item data into the datatable for saving and change the corresponding 
	/// cell in the other grid  if this item isn't from a group it writes 
	/// directly into the datarow of the item
	/// </summary>
	/// <param name="dt">
	/// A <see cref="DataTable"/> that represents the data
	/// </param>
	/// <param name="c1FG1">
	/// A <see cref="C1FlexGrid"/> that represents the item grid for the values of the item
	/// </param>
	/// <param name="c1FG2">
	/// A <see cref="C1FlexGrid"/> that represents the item grid
	/// </param>
	/// <param name="bOldModbusFormat">
	/// A <see cref="System.Boolean"/> indicating the old modbus format usage
	/// </param>
	/// <returns>
	/// A <see cref="System.Int32"/>
	/// </returns>
    public static int AfterEditItem(
        DataTable dt,
        C1FlexGrid c1FG1,
        C1FlexGrid c1FG2,
        bool bOldModbusFormat)
    {
    	string colName = null;
    	DataRow row = null;
        // Row 4, column 1 of the detail grid holds the edited item's PID. This conversion runs
        // before the try block, so a non-numeric cell throws to the caller instead of being
        // reported here.
        object obj = c1FG1[4, 1];
        int tpid = Convert.ToInt32(obj);
    	// pid stays -1 unless a matching DataRow is found, and it is the return value. row2 stays
    	// -1 when the item is not shown in the list grid, which turns off every mirror step below.
    	int pid = -1;
    	int row2 = -1;

        try
		{
			// DataTable.Select with a filter such as 'PID=12' for tpid 12. Only the first match is
			// used, so PIDs are treated as unique keys.
			DataRow[] foundRow = dt.Select("PID=" + tpid.ToString());
			if (foundRow != null && foundRow.Length > 0)
			{
		    	row = foundRow[0];
				if (row.RowState == DataRowState.Deleted)
					return -1;

		        obj = row["PID"];
		        pid = Convert.ToInt32(obj);

		        if (tpid == pid)
		        {
                    // The locals below carry values from earlier field rows to later ones: the
                    // Modbus start address and data type, DeviceParameter2/3 and their grid rows,
                    // the new-format DeviceParameter4 and byte order, and the access rights. They
                    // are only correct if the grid lists those fields before the rows that use
                    // them, which are DeviceParameter5 and the access-rights pass after the loop.
                    bool bChanged = false;
		        	Int32 modbusStartAddress = 0;
		        	Int32 modbusDatatype = 0;
					byte deviceParameter2 = 0;
					byte deviceParameter3 = 0;
					Opc.Da.accessRights accessRights = Opc.Da.accessRights.readable;
					int row_deviceparameter2 = -1, row_deviceparameter3 = -1;
					int new_ModbusDeviceParam4 = 0;
                    int newByteOrder = 0;

			        // Finds the same item in the list grid by scanning its PID column from row 1,
			        // skipping the header row; the first match wins.
			        for (int j = 1; j < c1FG2.Rows.Count; j++)
			        {
                        obj = c1FG2[j, "PID"];
                        int newTpid = Convert.ToInt32(obj);
                        if (newTpid == tpid)
			            {
			                row2 = j;
			                break;
			            }
			        }

					CellRange rg;
					// Field rows start at 2. Each row's column-1 cell names its target DataTable
					// column in UserData. Rows without that name, or whose value is null, are
					// neither saved nor mirrored.
					for (int i = 2; i < c1FG1.Rows.Count; i++)
					{
						rg = c1FG1.GetCellRange(i, 1, i, 1);
						colName = (string)rg.UserData;
						if (colName != null && colName.Trim().Length > 0
						    && c1FG1[i, 1] != null)
						{
                            // A change to Itemname is detected by comparing the stored text with
                            // the cell before anything is written. The hierarchy update after the
                            // loop therefore runs only when the name really differs.
                            if(colName == "Itemname")
                            {
                                obj = row["Itemname"];
                                string itemName = Convert.ToString(obj);
                                string checkItemName = Convert.ToString(c1FG1[i, 1]);
                                if (itemName != checkItemName)
                                {
                                    bChanged = true;
                                }
                            }
						    // Checkbox cells map straight to true or false; every other cell goes
						    // through the value logic below.
						    CheckEnum checkEnum = c1FG1.GetCellCheck(i, 1);
						    if (checkEnum == CheckEnum.Checked)
						        row[colName] = true;
						    else if (checkEnum == CheckEnum.Unchecked)
						        row[colName] = false;
						    else
						    {
						    	// These are unboxing casts, so GeraeteFamilie and GeraeteCodierung
						    	// must hold Int16 values. Any other type throws and is reported by
						    	// the catch.
						    	short deviceType = (short)row["GeraeteFamilie"];
						    	short deviceCode = (short)row["GeraeteCodierung"];
						    	bool bOldModbus = false;
						    	// A device code of 0x29 selects the packed DeviceParameter5 branch
						    	// further down; nothing else in this loop reads the flag.
						    	if (deviceCode == 0x29)
						    		bOldModbus = true;

						    	// For family types 5 and 15, Datentyp is not stored as its own
						    	// column. Its combo value is kept in modbusDatatype and later
						    	// packed into DeviceParameter5. The (int) cast is an unboxing
						    	// cast, so the combo lookup must yield an int.
						    	if ((IFCTYPE.GetFamilyType(deviceType) == 5 ||
						             IFCTYPE.GetFamilyType(deviceType) == 15)
						    	&& colName == "Datentyp")
						    	{
						    		modbusDatatype = (int)GetValueFromComboList(colName, rg.Style.ComboList.Trim(), rg.Style.UserData, c1FG1[i, 1]);
						    	}
								else if (rg.Style != null
								    && rg.Style.ComboList.Trim().Length > 0
								    && rg.Style.ComboList.Trim() != "|...")
								{
									// With the old Modbus format every combo value is stored
									// directly. With the new format, DeviceParameter4 and
									// ByteOrder are held back in locals so they can be merged.
									// Families other than 5 and 15 still store DeviceParameter4
									// here. For 5 and 15 it is written, merged, in the
									// DeviceParameter5 step.
									if (bOldModbusFormat)
										row[colName] = GetValueFromComboList(colName, rg.Style.ComboList.Trim(), rg.Style.UserData, c1FG1[i, 1]);
									else
									{
										if (colName == "DeviceParameter4")
										{
											new_ModbusDeviceParam4 = Convert.ToInt32(GetValueFromComboList(colName, rg.Style.ComboList.Trim(), rg.Style.UserData, c1FG1[i, 1]));
									    	if (IFCTYPE.GetFamilyType(deviceType) != 5 &&
									    	    IFCTYPE.GetFamilyType(deviceType) != 15)
									    		row[colName] = new_ModbusDeviceParam4;
										}
										else if (colName == "ByteOrder")
										{
											newByteOrder = Convert.ToInt32(GetValueFromComboList(colName, rg.Style.ComboList.Trim(), rg.Style.UserData, c1FG1[i, 1]));
										}
										else
											row[colName] = GetValueFromComboList(colName, rg.Style.ComboList.Trim(), rg.Style.UserData, c1FG1[i, 1]);
									}

									// Access rights are read back from the value just stored,
									// which is why this line follows the write. The access-rights
									// pass after the loop uses the result.
									if (colName == "Accessrights")
										accessRights = (Opc.Da.accessRights) Convert.ToInt16(row[colName]);
								}
								else
								{
									// The start address is only captured here, not written. It
									// reaches the row through the DeviceParameter5 packing.
									if (colName == "Modbusindex")
									{
                                        modbusStartAddress = Convert.ToInt32(c1FG1[i, 1]);
									}
									else if (colName == "DeviceParameter3"
									         && IFCTYPE.GetFamilyType(deviceType) == 0)
									{
										row[colName] = UTILS.GetShortValueFromHexString(c1FG1[i, 1].ToString());
									}
									else if (colName == "DeviceParameter5"
									         && (IFCTYPE.GetFamilyType(deviceType) == 5 ||
						                         IFCTYPE.GetFamilyType(deviceType) == 15))
									{
									    // The packed branch is taken only for the 0x29 device
									    // code, and only when DeviceParameter2 or
									    // DeviceParameter3, read from earlier rows, equals 23.
									    // Otherwise the old-format or new-format branch below
									    // restyles the neighbouring rows instead.
									    if (bOldModbus && (deviceParameter2 == 23 || deviceParameter3 == 23))
									    {
									    	// A negative start address is clamped to 0. Any data
									    	// type other than 102 or 104 is replaced with 102
									    	// before packing.
									    	if (modbusStartAddress < 0)
									    		modbusStartAddress = 0;
									    	switch (modbusDatatype)
									    	{
									    		case 102:
									    		case 104:
									    			break;
									    		default:
									    			modbusDatatype = 102;
									    			break;
									    	}
									    	// The start address goes in the low 16 bits and the
									    	// data type in the high 16 bits. Because 0xffff0000 is
									    	// a uint literal, the sum is evaluated as long.
									    	// Example: start 100 and type 102 give 102 * 65536 +
									    	// 100 = 6684772.
									    	row[colName] = ((modbusStartAddress & 0xffff) + ((modbusDatatype << 16) & 0xffff0000));
									    	// The detail grid is assumed to have a fixed layout:
									    	// the format cell is one row above DeviceParameter5,
									    	// the data type four rows above and the start address
									    	// five rows above. Those two rows are made visible and
									    	// refilled, and SetCellToCombolistItem turns the
									    	// stored numbers into combo text.
									    	c1FG1.SetCellStyle(i - 1, 1, c1FG1.Styles["MODBUSFORMATKS108"]);
									    	SetCellToCombolistItem(c1FG1, i - 1, 1);
									    	c1FG1.SetCellStyle(i - 4, 1, c1FG1.Styles["DATENTYP"]);
									    	c1FG1.Rows[i - 4].Visible = true;
									    	c1FG1.Rows[i - 5].Visible = true;
									    	c1FG1[i - 5, 1] = 
									    		modbusStartAddress;
									    	c1FG1[i - 4, 1] = 
									    		modbusDatatype;
                                            SetCellToCombolistItem(c1FG1, i - 4, 1);
									    	if (row2 > 0)
									    	{
												// In the list grid the format column sits just left
												// of DeviceParameter5, with the data type and start
												// address three and four places further left. colPos
												// > 3 keeps colPos - 4 at 0 or above. Empty user
												// data clears any earlier tag on those cells.
												int colPos = c1FG2.Cols.IndexOf(colName) - 1;
												if (colPos > 3)
												{
                                                    c1FG2.SetCellStyle(row2, colPos, c1FG2.Styles["MODBUSFORMATKS108"]);
                                                    SetCellToCombolistItem(c1FG2, row2, colPos);
                                                    c1FG2.SetCellStyle(row2, colPos - 3, c1FG2.Styles["DATENTYP"]);
                                                    SetCellToCombolistItem(c1FG2, row2, colPos - 3);
									    			c1FG2.SetUserData(row2, colPos - 3, "");
									    			c1FG2.SetUserData(row2, colPos - 4, "");
												}
									    	}
									    }
									    else if (bOldModbusFormat)
									    {
									    	// Old format: DeviceParameter5 is stored as typed. The
									    	// data-type and start-address rows get plain styles
									    	// and are hidden.
									    	row[colName] = c1FG1[i, 1];
									    	c1FG1.SetCellStyle(i - 1, 1, c1FG1.Styles["MODBUSFORMAT"]);
									    	SetCellToCombolistItem(c1FG1, i - 1, 1);
									    	c1FG1.SetCellStyle(i - 4, 1, c1FG1.Styles["DATA"]);
									    	c1FG1.Rows[i - 4].Visible = false;
									    	c1FG1.Rows[i - 5].Visible = false;
											if (row2 > 0)
											{
												int colPos = c1FG2.Cols.IndexOf(colName) - 1;
												if (colPos > 3)
												{
                                                    c1FG2.SetCellStyle(row2, colPos, c1FG2.Styles["MODBUSFORMAT"]);
                                                    c1FG2.SetCellStyle(row2, colPos - 3, c1FG2.Styles["DATA"]);
												}
											}
									    }
									    else
									    {
									    	// New format: DeviceParameter5 is stored as typed. The
									    	// two rows above are refilled with the
									    	// DeviceParameter4 format and byte order gathered
									    	// earlier, then restyled as combos.
									    	row[colName] = c1FG1[i, 1];
									    	c1FG1[i - 2, 1] = new_ModbusDeviceParam4;
									    	c1FG1[i - 1, 1] = newByteOrder;
									    	c1FG1.SetCellStyle(i - 2, 1, c1FG1.Styles["MODBUSFORMAT_NEW"]);
									    	SetCellToCombolistItem(c1FG1, i - 2, 1);
									    	// The format value picks the byte-order combo. Below 2
									    	// the byte-order row is blanked and locked; 2 to 3 use
									    	// the two-byte list, 4 to 6 the four-byte list, and 7
									    	// or more the eight-byte list. For example, a format
									    	// of 5 selects FOUR_BYTESORDER.
									    	if (new_ModbusDeviceParam4 < 2)
									    	{
									    		// 2 byte format, no byte order
                                                c1FG1.SetCellStyle(i - 1, 1, c1FG1.Styles["NOINDEX"]);
									    		c1FG1.Rows[i - 1].AllowEditing = false;
									    		c1FG1[i - 1, 1] = "";
									    	}
									    	else if (new_ModbusDeviceParam4 < 4)
									    	{
									    		// 2 byte format, with byte order
                                                c1FG1.SetCellStyle(i - 1, 1, c1FG1.Styles["TWO_BYTESORDER"]);
									    		c1FG1.Rows[i - 1].AllowEditing = true;
									    		SetCellToCombolistItem(c1FG1, i - 1, 1);
									    	}
									    	else if (new_ModbusDeviceParam4 < 7)
									    	{
									    		// 4 byte format, with byte order
                                                c1FG1.SetCellStyle(i - 1, 1, c1FG1.Styles["FOUR_BYTESORDER"]);
									    		c1FG1.Rows[i - 1].AllowEditing = true;
									    		SetCellToCombolistItem(c1FG1, i - 1, 1);
									    	}
									    	else
									    	{
									    		// 8 byte format, with byte order
                                                c1FG1.SetCellStyle(i - 1, 1, c1FG1.Styles["EIGHT_BYTESORDER"]);
									    		c1FG1.Rows[i - 1].AllowEditing = true;
									    		SetCellToCombolistItem(c1FG1, i - 1, 1);
									    	}
									    	// Format and byte order share the DeviceParameter4
									    	// column and are merged by bitwise OR; for example 3 |
									    	// 8 gives 11. This is the only place family 5 and 15
									    	// rows get DeviceParameter4 in the new format.
									    	row["DeviceParameter4"] = 
									    		new_ModbusDeviceParam4 | newByteOrder;
                                            // In this layout the data-type and start-address rows
                                            // sit five and six rows above DeviceParameter5, and
                                            // both are hidden here.
                                            c1FG1.SetCellStyle(i - 5, 1, c1FG1.Styles["DATA"]);
									    	c1FG1.Rows[i - 5].Visible = false;
									    	c1FG1.Rows[i - 6].Visible = false;
									    	
									    	if (row2 > 0)
											{
												// Here colPos is the DeviceParameter5 column itself,
												// so colPos - 2 and colPos - 1 are the format and
												// byte-order columns, and colPos > 4 keeps colPos -
												// 5 in range. In this grid the byte-order cell is
												// locked with a 'DONTEDIT' user-data tag instead of
												// row editing. The 4-byte and 8-byte formats share
												// the FOUR_BYTESORDER style.
												int colPos = c1FG2.Cols.IndexOf(colName);
												if (colPos > 4)
												{
                                                    c1FG2[row2, colPos - 2] = new_ModbusDeviceParam4;
                                                    c1FG2[row2, colPos - 1] = newByteOrder;
                                                    c1FG2.SetCellStyle(row2, colPos - 2, c1FG2.Styles["MODBUSFORMAT_NEW"]);
									    			SetCellToCombolistItem(c1FG2, row2, colPos - 2);
									    			if (new_ModbusDeviceParam4 < 2)
									    			{
									    				// 2 byte format, no byte order
                                                        c1FG2.SetCellStyle(row2, colPos - 1, c1FG2.Styles["NOINDEX"]);
									    				c1FG2.SetUserData(row2, colPos - 1, "DONTEDIT");
                                                        c1FG2[row2, colPos - 1] = "";
									    			}
									    			else if (new_ModbusDeviceParam4 < 4)
									    			{
									    				// 2 byte format, with byte order
                                                        c1FG2.SetCellStyle(row2, colPos - 1, c1FG2.Styles["TWO_BYTESORDER"]);
									    				c1FG2.SetUserData(row2, colPos - 1, "EDIT");
									    				SetCellToCombolistItem(c1FG2, row2, colPos - 1);
									    			}
									    			else
									    			{
									    				// 4 / 8 byte format, with byte order
                                                        c1FG2.SetCellStyle(row2, colPos - 1, c1FG2.Styles["FOUR_BYTESORDER"]);
									    				c1FG2.SetUserData(row2, colPos - 1, "EDIT");
									    				SetCellToCombolistItem(c1FG2, row2, colPos - 1);
									    			}
									    			c1FG2.SetCellStyle(row2, colPos - 5, c1FG2.Styles["DATA"]);
												}
									    	}
									    }
									}
									else if(colName == "DeviceParameter1")
									{
										// Convert.ToUInt32 throws on negative or non-numeric text;
										// the catch then reports it and the method returns -1.
										// Values up to Int32.MaxValue are stored unchanged.
										uint value = Convert.ToUInt32(c1FG1[i, 1]);
										row[colName] = (value > Int32.MaxValue) ? Int32.MaxValue - value : value;
									}
									else if (colName == "LowInstrumentRange")
									{
                                        // Instrument range edits also overwrite the matching scale
                                        // column, so LowScale and HighScale follow each range
                                        // edit.
                                        row[colName] = c1FG1[i, 1];
                                        row["LowScale"] = c1FG1[i, 1];
									}
									else if (colName == "HighInstrumentRange")
									{
                                        row[colName] = c1FG1[i, 1];
                                        row["HighScale"] = c1FG1[i, 1];
									}
									else if (bOldModbusFormat)
									{
										row[colName] = c1FG1[i, 1];
									}
									else if (colName != "ByteOrder")
									{
										// ByteOrder is skipped here because its value goes into
										// DeviceParameter4 instead.
										row[colName] = c1FG1[i, 1];
									}

									// Remembers the DeviceParameter2/3 values and their grid rows
									// for the DeviceParameter5 check and the access-rights pass.
									// Convert.ToByte throws for values outside 0 to 255.
									if (IFCTYPE.GetFamilyType(deviceType) == 5 ||
						                IFCTYPE.GetFamilyType(deviceType) == 15)
									{
							    		if (colName == "DeviceParameter2")
							    		{
							    			deviceParameter2 = Convert.ToByte(c1FG1[i, 1]);
							    			row_deviceparameter2 = i;
							    		}
							    		else if (colName == "DeviceParameter3")
							    		{
							    			deviceParameter3 = Convert.ToByte(c1FG1[i, 1]);
							    			row_deviceparameter3 = i;
							    		}
							    		else if (colName == "Accessrights" && c1FG1[i, 1] != null)
							    			accessRights = (Opc.Da.accessRights) Convert.ToInt32(c1FG1[i, 1]);
						    		}
								}
							}
						    
							// Mirrors each processed field into the list grid by column name:
							// checkbox states through SetCellCheck, everything else as the detail
							// cell's value, copied as is.
							if (row2 > 0)
							{
							    if (checkEnum == CheckEnum.Checked || checkEnum == CheckEnum.Unchecked)
							        c1FG2.SetCellCheck(row2,
							                           c1FG2.Cols[colName].Index,
							                           checkEnum);
							    else
							        c1FG2[row2, colName] = c1FG1[i, 1];
							}
						}
					}
					
					// These three columns are read on every call but only feed the hierarchy
					// string below.
					short interfaceNumber = Convert.ToInt16(row["Interfacenummer"]);
					short address = Convert.ToInt16(row["Adresse"]);
					short deviceType2 = Convert.ToInt16(row["GeraeteFamilie"]);
					
					if(bChanged)
					{
						// update hierachy
						string itemName = Convert.ToString(row["Itemname"]);
						// A name starting with './' gets a hierarchy built from the family name,
						// the interface number and a two-digit address; for example, interface 3
						// and address 7 give '<family>/IFC3/ADR07'. A name not starting with '/'
						// gets '/'. A name starting with '/' keeps its stored hierarchy. Row 2 of
						// the detail grid shows the hierarchy.
						if(itemName.StartsWith("./", StringComparison.Ordinal))
						{
							string hierachie = 
		            		    IFCTYPE.GetFamilyName(deviceType2) + "/IFC" + interfaceNumber.ToString("0") +
		            		    "/ADR" + address.ToString("00");
							row["Hierachie"] = hierachie;
							c1FG1[2, 1] = hierachie;
							if(row2>0)
								c1FG2[row2, "Hierachie"] = hierachie;
						}
						else if(!itemName.StartsWith("/", StringComparison.Ordinal))
						{
							row["Hierachie"] = "/";
							c1FG1[2, 1] = "/";
							if(row2>0)
								c1FG2[row2, "Hierachie"] = "/";
						}
							
					}

					// Access-rights pass. DeviceParameter2 stays editable only with readable or
					// readWritable rights; otherwise it is forced to 0 in grid and row and locked.
					// DeviceParameter3 likewise needs writable or readWritable. Each check is
					// skipped when its field row was never seen, which happens outside families 5
					// and 15 or when the field is absent.
					if (row_deviceparameter2 > 0)
					{
						switch(accessRights)
						{
							case Opc.Da.accessRights.readable:
							case Opc.Da.accessRights.readWritable:
								c1FG1.SetCellStyle(
							    	row_deviceparameter2, 1, c1FG1.Styles["DATA"]);
								c1FG1.Rows[row_deviceparameter2].AllowEditing = true;
								break;
							default:
								// The data row is only written when its value is not already 0.
								if (deviceParameter2 != 0)
									row["DeviceParameter2"] = 0;
								c1FG1[row_deviceparameter2, 1] = "0";
								deviceParameter2 = 0;
								c1FG1.Rows[row_deviceparameter2].AllowEditing = false;
								c1FG1.SetCellStyle(
							    	row_deviceparameter2, 1,
							    	c1FG1.Styles["NOINDEX"]);
								break;
						}
					}
					
					if (row_deviceparameter3 > 0)
					{
						switch(accessRights)
						{
							case Opc.Da.accessRights.writable:
							case Opc.Da.accessRights.readWritable:
								c1FG1.SetCellStyle(
							    	row_deviceparameter3, 1, c1FG1.Styles["DATA"]);
								c1FG1.Rows[row_deviceparameter3].AllowEditing = true;
								break;
							default:
								if (deviceParameter3 != 0)
									row["DeviceParameter3"] = 0;
								c1FG1[row_deviceparameter3, 1] = "0";
								deviceParameter3 = 0;
								c1FG1.Rows[row_deviceparameter3].AllowEditing = false;
								c1FG1.SetCellStyle(
							    	row_deviceparameter3, 1,
							    	c1FG1.Styles["NOINDEX"]);
								break;
						}
					}
		        }
			}
		}
		catch (Exception ex)
		{
			// Any conversion or grid failure is shown through MESSAGE.Exception and reported to
			// the caller as -1. Values already written to the row before the failure stay in it.
			MESSAGE.Exception(ex.Message);
		    return -1;
		}
		
		return pid;
    }

    /// <summary>
    /// Processes a alternative the AfterEditItem method
    /// </summary>
    /// <param name="dt">
    /// A <see cref="DataTable"/>
    /// </param>
    /// <param name="c1FG1">
    /// A <see cref="C1FlexGrid"/>
    /// </param>
    /// <param name="c1FG2">
    /// A <see cref="C1FlexGrid"/>
    /// </param>
    /// <returns>
    /// A <see cref="System.Int32"/>
    /// </returns>
    public static int AfterEditItemAlt(
        DataTable dt,
        C1FlexGrid c1FG1,
        C1FlexGrid c1FG2)
    {
        string colName = null;
        DataRow row = null;
        // The key comes from the same place as in AfterEditItem: the PID in row 4, column 1 of the
        // detail grid, read before the try block.
        object obj = c1FG1[4, 1];
        int tpid = Convert.ToInt32(obj);
        int pid = -1;
        int row2 = -1;

        try
        {
            // Finds the item by a linear scan over every non-deleted row instead of
            // DataTable.Select. The loop breaks after the matching row is processed.
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                row = dt.Rows[i];
                if (row.RowState == DataRowState.Deleted)
                    continue;

                obj = row["PID"];
                pid = Convert.ToInt32(obj);

                if (tpid == pid)
                {
                    // Unlike AfterEditItem, there is no old-format flag and no device-code check,
                    // so packing depends only on DeviceParameter2/3. The new-format
                    // DeviceParameter4/ByteOrder merge and the instrument-range copy are also
                    // absent.
                    Int32 modbusStartAddress = 0;
                    Int32 modbusDatatype = 0;
                    byte deviceParameter2 = 0;
                    byte deviceParameter3 = 0;
                    Opc.Da.accessRights accessRights = Opc.Da.accessRights.readable;
                    bool bChanged = false;
                    int row_deviceparameter2 = -1, row_deviceparameter3 = -1;

                    for (int j = 1; j < c1FG2.Rows.Count; j++)
                    {
                        obj = c1FG2[j, "PID"];
                        int newTpid = Convert.ToInt32(obj);
                        if (newTpid == tpid)
                        {
                            row2 = j;
                            break;
                        }
                    }

                    for (int j = 2; j < c1FG1.Rows.Count; j++)
                    {
                        CellRange rg = c1FG1.GetCellRange(j, 1, j, 1);
                        colName = (string) rg.UserData;
                        if (colName != null && colName.Trim().Length > 0
                            && c1FG1[j, 1] != null)
                        {
                            if (colName == "Itemname")
                            {
                                obj = row["Itemname"];
                                string itemName = Convert.ToString(obj);
                                string checkItemName = Convert.ToString(c1FG1[j, 1]);
                                if (itemName != checkItemName)
                                {
                                    bChanged = true;
                                }
                            }
                            CheckEnum checkEnum = c1FG1.GetCellCheck(j, 1);
                            if (checkEnum == CheckEnum.Checked)
                                row[colName] = true;
                            else if (checkEnum == CheckEnum.Unchecked)
                                row[colName] = false;
                            else
                            {
                                short deviceType = (short) row["GeraeteFamilie"];
                                if ((IFCTYPE.GetFamilyType(deviceType) == 5 ||
                                     IFCTYPE.GetFamilyType(deviceType) == 15)
                                    && colName == "Datentyp")
                                {
                                    modbusDatatype = (int) GetValueFromComboList(colName, rg.Style.ComboList.Trim(),
                                                                                 rg.Style.UserData, c1FG1[j, 1]);
                                }
                                else if (rg.Style != null
                                    && rg.Style.ComboList.Trim().Length > 0
                                    && rg.Style.ComboList.Trim() != "|...")
                                {
                                    // Every combo value is stored directly, DeviceParameter4 and
                                    // ByteOrder included. Access rights are not read here; they
                                    // come only from the non-combo family 5/15 block below.
                                    row[colName] =
                                        GetValueFromComboList(colName,
                                                              rg.Style.ComboList.Trim(),
                                                              rg.Style.UserData,
                                                              c1FG1[j, 1]);
                                }
                                else
                                {
                                    if (colName == "Modbusindex")
                                    {
                                        modbusStartAddress = Convert.ToInt32(c1FG1[j, 1]);
                                    }
                                    else if (colName == "DeviceParameter3"
                                             && IFCTYPE.GetFamilyType(deviceType) == 0)
                                    {
                                        row[colName] = UTILS.GetShortValueFromHexString(c1FG1[j, 1].ToString());
                                    }
                                    else if (colName == "DeviceParameter5"
                                             && (IFCTYPE.GetFamilyType(deviceType) == 5 ||
                                                 IFCTYPE.GetFamilyType(deviceType) == 15))
                                    {
                                        // DeviceParameter5 is packed whenever DeviceParameter2 or
                                        // 3 equals 23. The start address is not clamped and the
                                        // data type is not defaulted. Only styles change; no rows
                                        // are shown, hidden or refilled.
                                        if (deviceParameter2 == 23 || deviceParameter3 == 23)
                                        {
                                            // Same packing as AfterEditItem: start address in the
                                            // low 16 bits, data type in the high 16 bits. For
                                            // example, start 5 and type 104 give 104 * 65536 + 5 =
                                            // 6815749.
                                            row[colName] =
                                                ((modbusStartAddress & 0xffff) + ((modbusDatatype << 16) & 0xffff0000));
                                            c1FG1.SetCellStyle(j - 1, 1,
                                                               c1FG1.Styles["MODBUSFORMATKS108"]);
                                            c1FG1.SetCellStyle(j - 4, 1,
                                                               c1FG1.Styles["DATENTYP"]);
                                            if (row2 > 0)
                                            {
                                                int colPos = c1FG2.Cols.IndexOf(colName) - 1;
                                                if (colPos > 3)
                                                {
                                                    c1FG2.SetCellStyle(row2, colPos,
                                                                       c1FG2.Styles["MODBUSFORMATKS108"]);
                                                    c1FG2.SetCellStyle(row2, colPos - 3,
                                                                       c1FG2.Styles["DATENTYP"]);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            c1FG1.SetCellStyle(j - 1, 1,
                                                               c1FG1.Styles["MODBUSFORMAT"]);
                                            c1FG1.SetCellStyle(j - 4, 1,
                                                               c1FG1.Styles["DATA"]);
                                            if (row2 > 0)
                                            {
                                                int colPos = c1FG2.Cols.IndexOf(colName) - 1;
                                                if (colPos > 3)
                                                {
                                                    c1FG2.SetCellStyle(row2, colPos,
                                                                       c1FG2.Styles["MODBUSFORMAT"]);
                                                    c1FG2.SetCellStyle(row2, colPos - 3,
                                                                       c1FG2.Styles["DATA"]);
                                                }
                                            }
                                        }
                                    }
                                    else if (colName == "DeviceParameter1")
                                    {
                                        uint value = Convert.ToUInt32(c1FG1[j, 1]);
                                        row[colName] = (value > Int32.MaxValue) ? Int32.MaxValue - value : value;
                                    }
                                    else
                                    {
                                        row[colName] = c1FG1[j, 1];
                                    }

                                    if (IFCTYPE.GetFamilyType(deviceType) == 5 ||
                                        IFCTYPE.GetFamilyType(deviceType) == 15)
                                    {
                                        if (colName == "DeviceParameter2")
                                        {
                                            deviceParameter2 = Convert.ToByte(c1FG1[j, 1]);
                                            row_deviceparameter2 = j;
                                        }
                                        else if (colName == "DeviceParameter3")
                                        {
                                            deviceParameter3 = Convert.ToByte(c1FG1[j, 1]);
                                            row_deviceparameter3 = j;
                                        }
                                        else if (colName == "Accessrights" && c1FG1[j, 1] != null)
                                            accessRights = (Opc.Da.accessRights) Convert.ToInt32(c1FG1[j, 1]);
                                    }
                                }
                            }

                            // Every field is mirrored to the list grid as the raw cell value,
                            // checkboxes included, rather than through SetCellCheck.
                            if (row2 > 0)
                            {
                                c1FG2[row2, colName] = c1FG1[j, 1];
                            }
                        }
                    }

                    short interfaceNumber = Convert.ToInt16(row["Interfacenummer"]);
                    short address = Convert.ToInt16(row["Adresse"]);
                    short deviceType2 = Convert.ToInt16(row["GeraeteFamilie"]);

                    // Same hierarchy rule as in AfterEditItem.
                    if (bChanged)
                    {
                        // update hierachy
                        string itemName = Convert.ToString(row["Itemname"]);
                        if (itemName.StartsWith("./", StringComparison.Ordinal))
                        {
                            string hierachie =
                                IFCTYPE.GetFamilyName(deviceType2) + "/IFC" + interfaceNumber.ToString("0") +
                                "/ADR" + address.ToString("00");
                            row["Hierachie"] = hierachie;
                            c1FG1[2, 1] = hierachie;
                            if (row2 > 0)
                                c1FG2[row2, "Hierachie"] = hierachie;
                        }
                        else if (!itemName.StartsWith("/", StringComparison.Ordinal))
                        {
                            row["Hierachie"] = "/";
                            c1FG1[2, 1] = "/";
                            if (row2 > 0)
                                c1FG2[row2, "Hierachie"] = "/";
                        }
                    }

                    if (row_deviceparameter2 > 0)
                    {
                        switch (accessRights)
                        {
                            case Opc.Da.accessRights.readable:
                            case Opc.Da.accessRights.readWritable:
                                c1FG1.SetCellStyle(
                                    row_deviceparameter2, 1, c1FG1.Styles["DATA"]);
                                c1FG1.Rows[row_deviceparameter2].AllowEditing = true;
                                // With read access, DeviceParameter2 is filled with 23 (0x17) in
                                // both row and grid when DeviceParameter3 is 23 and
                                // DeviceParameter2 is still 0.
                                if (deviceParameter3 == 23 && deviceParameter2 == 0)
                                {
                                    row["DeviceParameter2"] = 0x17;
                                    c1FG1[row_deviceparameter2, 1] = "23";
                                }
                                break;
                            default:
                                if (deviceParameter2 != 0)
                                    row["DeviceParameter2"] = 0;
                                c1FG1[row_deviceparameter2, 1] = "0";
                                deviceParameter2 = 0;
                                c1FG1.Rows[row_deviceparameter2].AllowEditing = false;
                                c1FG1.SetCellStyle(
                                    row_deviceparameter2, 1,
                                    c1FG1.Styles["NOINDEX"]);
                                break;
                        }
                    }

                    if (row_deviceparameter3 > 0)
                    {
                        switch (accessRights)
                        {
                            case Opc.Da.accessRights.writable:
                            case Opc.Da.accessRights.readWritable:
                                c1FG1.SetCellStyle(
                                    row_deviceparameter3, 1, c1FG1.Styles["DATA"]);
                                // The same fill rule applies to DeviceParameter3 with write
                                // access. In this case the row's AllowEditing is left as it was.
                                if (deviceParameter2 == 23 && deviceParameter3 == 0)
                                {
                                    row["DeviceParameter3"] = 0x17;
                                    c1FG1[row_deviceparameter3, 1] = "23";
                                }
                                break;
                            default:
                                if (deviceParameter3 != 0)
                                    row["DeviceParameter3"] = 0;
                                c1FG1[row_deviceparameter3, 1] = "0";
                                deviceParameter3 = 0;
                                c1FG1.Rows[row_deviceparameter3].AllowEditing = false;
                                c1FG1.SetCellStyle(
                                    row_deviceparameter3, 1,
                                    c1FG1.Styles["NOINDEX"]);
                                break;
                        }
                    }

                    // Stops scanning once the item is handled, so pid holds its PID.
                    break;
                }
            }
        }
        catch (Exception ex)
        {
            // Unlike AfterEditItem, the catch does not return -1. The method falls through and
            // returns whatever pid held when the failure happened.
            MESSAGE.Exception(ex.Message);
        }

        return pid;
    }

    /// <summary>
    /// will be called after a item in the item table has been changed
    /// it writes the item data into the datatable for saving 
    /// </summary>
    /// <param name="dt"></param>
    /// <param name="c1FG"></param>
    /// <param name="row"></param>
    /// <param name="bOldModbusFormat"></param>
    public static int AfterEditItemtable(
        DataTable dt,
        C1FlexGrid c1FG,
        int row,
        bool bOldModbusFormat)
    {
        string colName = null;
        DataRow row2 = null;
    	// The table grid has one item per row, and its PID column identifies the DataRow. This
    	// conversion runs outside the try block.
    	int pid2 = Convert.ToInt32(c1FG[row, "PID"]);
    	int pid = -1;

        try
		{
			// Same Select-based lookup as AfterEditItem; only the first match is used.
			DataRow[] foundRow = dt.Select("PID=" + pid2.ToString());
			if (foundRow != null && foundRow.Length > 0)
			{
		    	row2 = foundRow[0];
				// A deleted match returns -1, because pid has not been set yet.
				if (row2.RowState == DataRowState.Deleted)
					return pid;

		        // Unboxing cast: the PID column must hold Int32.
		        pid = (int) row2["PID"];

		        if (pid2 == pid)
		        {
		        	// The same carry-over locals as in AfterEditItem. They are filled by earlier
		        	// columns and used by DeviceParameter5 and the access-rights pass, so the
		        	// grid's column order matters.
		        	int modbusStartAddress = 0;
		        	int modbusDatatype = 0;
					byte deviceParameter2 = 0;
					byte deviceParameter3 = 0;
					int row_deviceparameter2 = -1, row_deviceparameter3 = -1;
					int newModbusDeviceParam4 = 0;
					int newByteOrder = 0;
					Opc.Da.accessRights accessRights = Opc.Da.accessRights.readable;

			        // The family and device code are read once for the row. A 0x29 code enables
			        // the packed DeviceParameter5 path for this row.
			        short deviceType = (short) row2["GeraeteFamilie"];
			        short deviceCode = (short) row2["GeraeteCodierung"];
			        bool bOldModbus = false;
		        	if (deviceCode == 0x29)
		        		bOldModbus = true;

			        // Walks every column from index 1. Column names double as DataTable column
			        // names, and unnamed columns are skipped.
			        for (int j = 1; j < c1FG.Cols.Count; j++)
			        {
						colName = c1FG.Cols[j].Name;
						if (colName != null && colName.Trim().Length > 0)
						{
							// For families 5 and 15, the Modbusindex and Datentyp columns are
							// captured and skipped with continue, so they are never written
							// directly. An empty start-address cell counts as 0, and a data-type
							// cell without a usable combo list also counts as 0.
							if ((IFCTYPE.GetFamilyType(deviceType) == 5 ||
							     IFCTYPE.GetFamilyType(deviceType) == 15)
						    	&& colName.CompareTo("Modbusindex") == 0)
						    {
						    	if (c1FG[row, j] != null && c1FG[row, j].ToString() != "")
						    		modbusStartAddress = Convert.ToInt32(c1FG[row, j]);
						    	else
						    		modbusStartAddress = 0;
						    	continue;
						    }
						    
						    if ((IFCTYPE.GetFamilyType(deviceType) == 5 ||
						         IFCTYPE.GetFamilyType(deviceType) == 15)
						    	&& colName.CompareTo("Datentyp") == 0)
							{
								CellRange rg = c1FG.GetCellRange(row, j, row, j);
								if (rg.Style != null
								    && rg.Style.ComboList.Trim().Length > 0
								    && rg.Style.ComboList.Trim() != "|...")
						    		modbusDatatype = (int)
						    			GetValueFromComboList(colName, rg.Style.ComboList.Trim(),
						    			rg.Style.UserData, c1FG[row, j]);
						    	else
						    		modbusDatatype = 0;
						    		
						    	continue;
							}
						    
						    // LastModified is always set to the current local time as text in
						    // day.month.year hour:minute:second form, whatever the cell holds.
						    if (colName.CompareTo("LastModified") == 0)
						    {
							    row2[colName] = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
						    }
						    else
						    {
						    	// Null cells leave the row's column untouched.
						    	if(c1FG[row, j] != null)
					    		{
									CellRange rg = c1FG.GetCellRange(row, j, row, j);
									CheckEnum checkEnum = c1FG.GetCellCheck(row, j);
									if (checkEnum == CheckEnum.Checked)
					        			row2[colName] = true;
					    			else if (checkEnum == CheckEnum.Unchecked)
					        			row2[colName] = false;
					    			else if (rg.Style != null
								    	&& rg.Style.ComboList.Trim().Length > 0
								    	&& rg.Style.ComboList.Trim() != "|...")
									{
										// Same combo rule as AfterEditItem: the old format stores
										// values directly, while the new format holds ByteOrder,
										// and DeviceParameter4 for families 5 and 15, back for
										// merging.
										if (bOldModbusFormat)
										{
											row2[colName] = GetValueFromComboList(colName, rg.Style.ComboList.Trim(), rg.Style.UserData, c1FG[row, j]);
										}
										else
										{
											if (colName == "DeviceParameter4")
											{
												newModbusDeviceParam4 = Convert.ToInt32(GetValueFromComboList(colName, rg.Style.ComboList.Trim(), rg.Style.UserData, c1FG[row, j]));
									    		if (IFCTYPE.GetFamilyType(deviceType) != 5 &&
									    		    IFCTYPE.GetFamilyType(deviceType) != 15)
									    			row2[colName] = newModbusDeviceParam4;
											}
											else if (colName == "ByteOrder")
											{
												newByteOrder = Convert.ToInt32(GetValueFromComboList(colName, rg.Style.ComboList.Trim(), rg.Style.UserData, c1FG[row, j]));
											}
											else
												row2[colName] = GetValueFromComboList(colName, rg.Style.ComboList.Trim(), rg.Style.UserData, c1FG[row, j]);
									    }

										// Access rights come from the stored combo value. In this
										// method only the combo path sets them.
										if (colName == "Accessrights")
											accessRights = (Opc.Da.accessRights) Convert.ToInt16(row2[colName]);
									}
									else
									{
						    			if (colName == "DeviceParameter3"
							    		    && IFCTYPE.GetFamilyType(deviceType) == 0)
						    			{
						    				row2[colName] = UTILS.GetShortValueFromHexString(c1FG[row, j].ToString());
						    			}
										else if (colName == "DeviceParameter5")
										{
											if (IFCTYPE.GetFamilyType(deviceType) == 5 ||
						                	    IFCTYPE.GetFamilyType(deviceType) == 15)
										    {
									    		// Packing happens for the 0x29 device code or the
									    		// old-format flag, and only when DeviceParameter2 or
									    		// 3 from earlier columns equals 23.
									    		if (bOldModbus || bOldModbusFormat)
									    		{
									    			if (deviceParameter2 == 23 || deviceParameter3 == 23)
									    			{
										    			// Here the start address is neither masked nor
										    			// clamped, and the data type is not defaulted. For
										    			// example, type 104 and start 5 give 6815749.
										    			int paWord = ((modbusDatatype << 16) + modbusStartAddress);
									    				row2[colName] = paWord;
									    			
												    	// Columns relative to DeviceParameter5: j - 1 is the
												    	// format, j - 4 the data type and j - 5 the start
												    	// address. The packed parts are written back into
												    	// those columns, and DeviceParameter5 itself is
												    	// blanked and tagged 'DONTEDIT'.
												    	c1FG.SetCellStyle(row, j - 1,
												    		c1FG.Styles["MODBUSFORMATKS108"]);
												        SetCellToCombolistItem(c1FG, row, j - 1);
									    				c1FG[row, j - 4] = modbusDatatype;
												        c1FG.SetUserData(row, j - 4, "");
												    	c1FG.SetCellStyle(row, j - 4, "DATENTYP");
												        SetCellToCombolistItem(c1FG, row, j - 4);
												    	c1FG.SetCellStyle(row, j - 5,
												    		c1FG.Styles["DATA"]);
										    			c1FG.SetUserData(row, j - 5, "");
									    				c1FG[row, j - 5] = modbusStartAddress;

										    			c1FG.SetUserData(row, j, "DONTEDIT");
									    					c1FG.SetCellStyle(row, j, c1FG.Styles["NOINDEX"]);
									    				c1FG[row, j] = "";
									    				// With the old-format flag the loop moves on at
									    				// once. Otherwise DeviceParameter4 is also merged
									    				// from format and byte order before moving on.
									    				if(bOldModbusFormat)
									    					continue;

												    	row2["DeviceParameter4"] = newModbusDeviceParam4 | newByteOrder;
												    	continue;
												    }
									    		}

						    					// Unpacked path: only non-empty string cells are
						    					// parsed, so other cell types leave value at 0.
						    					// Convert.ToUInt32 throws on non-numeric text.
						    					uint value = 0;
						    					if (c1FG[row, j].GetType() == typeof(string) && !String.IsNullOrEmpty((string)c1FG[row,j]))
											    value = Convert.ToUInt32(c1FG[row, j]);
						    					
						    					// workaround: old hmi has pa10(mv_update_cycles)
						    					if (value > 10)
						    						value = 0;

											    row2[colName] = (value > Int32.MaxValue) ? Int32.MaxValue - value : value;
							    				// The cell is refreshed with DBUTILS.GetDbValue for
							    				// the stored value.
							    				c1FG[row, j] = DBUTILS.GetDbValue(value, colName, row2);

									    		c1FG.SetCellStyle(row, j - 1,
									    			c1FG.Styles["MODBUSFORMAT"]);
												// Old format: the data-type and start-address
												// columns are blanked with the NODATENTYP and
												// NOINDEX styles, and the loop continues, so
												// DeviceParameter4 is not merged.
												if (bOldModbusFormat)
												{
													c1FG.SetCellStyle(row, j - 4,
									    			c1FG.Styles["NODATENTYP"]);
													c1FG.SetCellStyle(row, j - 5,
										    			c1FG.Styles["NOINDEX"]);
				    								c1FG[row, j - 4] = "";
				    								c1FG[row, j - 5] = "";
											    	c1FG.SetCellStyle(row, j,
											    		c1FG.Styles["DATA"]);
										    		c1FG.SetUserData(row, j, "");

											    	continue;
												}

									    		// New format: columns j - 2 and j - 1 get the format
									    		// and byte order. The byte-order combo is chosen by
									    		// format as in AfterEditItem: below 2 it is locked
									    		// with 'DONTEDIT', then come the two-byte, four-byte
									    		// and eight-byte lists.
									    		c1FG[row, j - 2] = newModbusDeviceParam4;
									    		c1FG[row, j - 1] = newByteOrder;
									    		c1FG.SetCellStyle(row, j - 2, c1FG.Styles["MODBUSFORMAT_NEW"]);
									    			SetCellToCombolistItem(c1FG, row, j - 2);
									    		if (newModbusDeviceParam4 < 2)
									    		{
									    			// 2 byte format, no byte order
										    		c1FG.SetCellStyle(row, j - 1,
										    			c1FG.Styles["NOINDEX"]);
										    		c1FG.SetUserData(row, j - 1, "DONTEDIT");
		    										c1FG[row, j - 1] = "";
									    		}
									    		else if (newModbusDeviceParam4 < 4)
									    		{
									    			// 2 byte format, with byte order
										    		c1FG.SetCellStyle(row, j - 1,
										    			c1FG.Styles["TWO_BYTESORDER"]);
										    		c1FG.SetUserData(row, j - 1, "EDIT");
												    SetCellToCombolistItem(c1FG, row, j - 1);
									    		}
									    		else if (newModbusDeviceParam4 < 7)
									    		{
									    			// 4 byte format, with byte order
										    		c1FG.SetCellStyle(row, j - 1,
										    			c1FG.Styles["FOUR_BYTESORDER"]);
										    		c1FG.SetUserData(row, j - 1, "EDIT");
												    SetCellToCombolistItem(c1FG, row, j - 1);
									    		}
									    		else
									    		{
									    			// 8 byte format, with byte order
										    		c1FG.SetCellStyle(row, j - 1,
										    			c1FG.Styles["EIGHT_BYTESORDER"]);
										    		c1FG.SetUserData(row, j - 1, "EDIT");
												    SetCellToCombolistItem(c1FG, row, j - 1);
									    		}

									    		// Here the data-type and start-address columns are j
									    		// - 5 and j - 6, one step further left than in the
									    		// old-format layout, matching the extra byte-order
									    		// column at j - 1.
									    		row2["DeviceParameter4"] = newModbusDeviceParam4 | newByteOrder;
									    		c1FG.SetCellStyle(row, j - 5,
									    			c1FG.Styles["NODATENTYP"]);
									    		c1FG.SetCellStyle(row, j - 6,
									    			c1FG.Styles["NOINDEX"]);
									    		c1FG[row, j - 5] = "";
									    		c1FG[row, j - 6] = "";
									    		c1FG.SetCellStyle(row, j,
									    			c1FG.Styles["DATA"]);
									    		c1FG.SetUserData(row, j, "");
									    	}
									    	else
									    		row2[colName] = c1FG[row, j];
									    }
										else if (colName == "DeviceParameter1")
										{
											uint value = Convert.ToUInt32(c1FG[row, j]);
											row2[colName] = (value > Int32.MaxValue) ? Int32.MaxValue - value : value;
										}
										else if (colName == "ByteOrder" && !bOldModbusFormat)
										{
											// In the new format ByteOrder is only captured, never
											// stored as its own column, and an empty cell counts
											// as 0. The (string) cast throws if the cell holds a
											// non-string value.
											if (c1FG[row, j] == null || (string)c1FG[row, j] == "")
												newByteOrder = 0;
											else
												newByteOrder = Convert.ToInt32(c1FG[row, j]);
										}
										else if (colName == "LowInstrumentRange")
										{
											row2[colName] = c1FG[row, j];
											row2["LowScale"] = c1FG[row, j];
										}
										else if (colName == "HighInstrumentRange")
										{
											row2[colName] = c1FG[row, j];
											row2["HighScale"] = c1FG[row, j];
										}
										else
										{
											row2[colName] = c1FG[row, j];
										}

										// DeviceParameter2/3 positions are remembered here as
										// column indexes, not rows, because this grid holds one
										// item per row.
										if (IFCTYPE.GetFamilyType(deviceType) == 5 ||
						                    IFCTYPE.GetFamilyType(deviceType) == 15)
										{
							    			if (colName == "DeviceParameter2")
							    			{
							    				deviceParameter2 = Convert.ToByte(c1FG[row, j]);
							    				row_deviceparameter2 = j;
							    			}
							    			else if (colName == "DeviceParameter3")
							    			{
							    				deviceParameter3 = Convert.ToByte(c1FG[row, j]);
							    				row_deviceparameter3 = j;
							    			}
										}
									}
						    	}
					    	}
						}
			    	}

					// Access-rights pass for the table grid, with the same readable and writable
					// rules as AfterEditItem. Excluded cells get the NOINDEX style and a
					// 'DONTEDIT' tag, are reset to '0', and the row is zeroed if needed. Allowed
					// cells get the DATA style and cleared user data.
					if (IFCTYPE.GetFamilyType(deviceType) == 5 ||
					    IFCTYPE.GetFamilyType(deviceType) == 15)
					{
						if (accessRights != Opc.Da.accessRights.readable &&
						    accessRights != Opc.Da.accessRights.readWritable &&
						    row_deviceparameter2 > 0)
						{
							c1FG.SetCellStyle(row, row_deviceparameter2, c1FG.Styles["NOINDEX"]);
							c1FG.SetUserData(row, row_deviceparameter2, "DONTEDIT");
							c1FG[row, row_deviceparameter2] = "0";
							if (deviceParameter2 != 0)
								row2["DeviceParameter2"] = 0;
						}
						else if (row_deviceparameter2 > 0)
						{
							c1FG.SetCellStyle(row, row_deviceparameter2, c1FG.Styles["DATA"]);
							c1FG.SetUserData(row, row_deviceparameter2, null);
						}

						if (accessRights != Opc.Da.accessRights.writable &&
						    accessRights != Opc.Da.accessRights.readWritable &&
						    row_deviceparameter3 > 0)
						{
							c1FG.SetCellStyle(row, row_deviceparameter3, c1FG.Styles["NOINDEX"]);
							c1FG.SetUserData(row, row_deviceparameter3, "DONTEDIT");
							c1FG[row, row_deviceparameter3] = "0";
							if (deviceParameter3 != 0)
								row2["DeviceParameter3"] = 0;
						}
						else if (row_deviceparameter3 > 0)
						{
							c1FG.SetCellStyle(row, row_deviceparameter3, c1FG.Styles["DATA"]);
							c1FG.SetUserData(row, row_deviceparameter3, null);
						}
					}
		        }
			}
		}
		catch (Exception ex)
		{
			// Failures are shown and returned as -1.
			MESSAGE.Exception(ex.Message);
		    return -1;
		}
		
		return pid;
    }
    
    /// <summary>
    /// Replaces a stored number in a combo cell with its display text. The style's ComboList is
    /// split on '|', and its UserData, when set, must be an int[] of values in the same order. Text
    /// starting with a digit is matched against that array: a hit shows the item at the same index,
    /// a miss shows the last item. Other text is kept if it equals an item; otherwise the first
    /// item is shown. Example, list 'Off|On' with values {0, 1}: '1' and '5' both show 'On', and
    /// 'Auto' shows 'Off'.
    /// </summary>
    private static void SetCellToCombolistItem(
    	C1FlexGrid c1FG,
    	int row,
    	int col)
    {
    	if (c1FG[row, col] == null)
    		return;
    		
		CellRange rg = c1FG.GetCellRange(row, col, row, col);
		if (rg.Style == null)
			return;
		if (rg.Style.ComboList.Trim() == "")
			return;
		object data = rg.Style.UserData;
        // Without user data the values array is {0}, so only a stored 0 maps to the first item.
        int[] values = { 0 };
        if (data != null)
            values = (int[])data;
        string comboList = rg.Style.ComboList;
        string[] items = comboList.Split('|');
        if (items.Length < 1)
        	return;
        string val = c1FG[row, col].ToString();
        // Only the first character is tested with Char.IsNumber. Text like '12a' passes the test
        // and then makes Convert.ToInt32 throw, while a leading minus sign does not pass.
        if (!String.IsNullOrEmpty(val) &&
            Char.IsNumber(val.Trim(), 0))
        {
        	int targetVal = Convert.ToInt32(val.Trim(),10);
        	for(int i = 0; i < values.Length; i++)
        	{
        		if(values[i] == targetVal)
        		{
        			// The array index is used as the item index, so values and items must be in
        			// the same order.
        			c1FG[row, col] = items[i];
        			return;
        		}
        	}
        	c1FG[row, col] = items[items.Length - 1];
        	return;
        }

        // Non-numeric text is compared trimmed, with culture-sensitive CompareTo.
        foreach (string item in items)
        {
            if (item.Trim().CompareTo(val.Trim()) == 0)
            {
                c1FG[row, col] = val.Trim();
                return;
            }
        }

        // Text that matches no item falls back to the first item.
        c1FG[row, col] = items[0];
    }

    /// <summary>
    /// will be called after a item in the item table has been changed
    /// it writes the  item data into the datatable for saving 
    /// </summary>
    /// <param name="dt"></param>
    /// <param name="c1FG"></param>
    /// <param name="row"></param>
    public static int AfterEditItemtableAlt(
        DataTable dt,
        C1FlexGrid c1FG,
        int row)
    {
        string colName = null;
        DataRow row2 = null;
        // Entry point for the table grid, like AfterEditItemtable, but with a linear scan and
        // without the old/new format split.
        int pid2 = Convert.ToInt32(c1FG[row, "PID"]);
        int pid = -1;

        try
        {
            for (int i = 0; i < dt.Rows.Count; i++)
            {
                row2 = dt.Rows[i];
                if (row2.RowState == DataRowState.Deleted)
                    continue;

                // Unboxing cast: the PID column must hold Int32.
                pid = (int) row2["PID"];

                if (pid2 == pid)
                {
                    int modbusStartAddress = 0;
                    int modbusDatatype = 0;
                    byte deviceParameter2 = 0;
                    byte deviceParameter3 = 0;
                    int row_deviceparameter2 = -1, row_deviceparameter3 = -1;
                    Opc.Da.accessRights accessRights = Opc.Da.accessRights.readable;

                    short deviceType = (short) row2["GeraeteFamilie"];

                    for (int j = 1; j < c1FG.Cols.Count; j++)
                    {
                        colName = c1FG.Cols[j].Name;
                        if (colName != null && colName.Trim().Length > 0)
                        {
                            if ((IFCTYPE.GetFamilyType(deviceType) == 5 ||
                                 IFCTYPE.GetFamilyType(deviceType) == 15)
                                && colName.CompareTo("Modbusindex") == 0)
                            {
                                if (c1FG[row, j] != null && c1FG[row, j].ToString() != "")
                                    modbusStartAddress = Convert.ToInt32(c1FG[row, j]);
                                else
                                    modbusStartAddress = 0;
                                continue;
                            }

                            if ((IFCTYPE.GetFamilyType(deviceType) == 5 ||
                                 IFCTYPE.GetFamilyType(deviceType) == 15)
                                && colName.CompareTo("Datentyp") == 0)
                            {
                                CellRange rg = c1FG.GetCellRange(row, j, row, j);
                                if (rg.Style != null
                                    && rg.Style.ComboList.Trim().Length > 0
                                    && rg.Style.ComboList.Trim() != "|...")
                                    modbusDatatype = (int)
                                            GetValueFromComboList(colName, rg.Style.ComboList.Trim(),
                                                                  rg.Style.UserData, c1FG[row, j]);
                                else
                                    modbusDatatype = 0;

                                continue;
                            }

                            // Same LastModified stamp as in AfterEditItemtable.
                            if (colName.CompareTo("LastModified") == 0)
                            {
                                row2[colName] = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
                            }
                            else
                            {
                                if (c1FG[row, j] != null)
                                {
                                    CellRange rg = c1FG.GetCellRange(row, j, row, j);
                                    CheckEnum checkEnum = c1FG.GetCellCheck(row, j);
                                    if (checkEnum == CheckEnum.Checked)
                                        row2[colName] = true;
                                    else if (checkEnum == CheckEnum.Unchecked)
                                        row2[colName] = false;
                                    else if (rg.Style != null
                                             && rg.Style.ComboList.Trim().Length > 0
                                             && rg.Style.ComboList.Trim() != "|...")
                                    {
                                        // Every combo value is stored directly, DeviceParameter4
                                        // and ByteOrder included. Access rights are taken from the
                                        // stored value.
                                        row2[colName] = GetValueFromComboList(colName, rg.Style.ComboList.Trim(),
                                                                              rg.Style.UserData, c1FG[row, j]);
                                        if (colName == "Accessrights")
                                            accessRights = (Opc.Da.accessRights) Convert.ToInt16(row2[colName]);
                                    }
                                    else
                                    {
                                        if (colName == "DeviceParameter3"
                                            && IFCTYPE.GetFamilyType(deviceType) == 0)
                                        {
                                            row2[colName] = UTILS.GetShortValueFromHexString(c1FG[row, j].ToString());
                                        }
                                        else if (colName == "DeviceParameter5")
                                        {
                                            if (IFCTYPE.GetFamilyType(deviceType) == 5 ||
                                                IFCTYPE.GetFamilyType(deviceType) == 15)
                                            {
                                                // Packing depends only on DeviceParameter2 or 3
                                                // being 23. The grid is only restyled here, not
                                                // refilled.
                                                if (deviceParameter2 == 23 || deviceParameter3 == 23)
                                                {
                                                    int paWord = ((modbusDatatype << 16) + modbusStartAddress);
                                                    row2[colName] = paWord;

                                                    c1FG.SetCellStyle(row, j - 1,
                                                                      c1FG.Styles["MODBUSFORMATKS108"]);
                                                    c1FG.SetCellStyle(row, j - 4,
                                                                      c1FG.Styles["DATENTYP"]);
                                                    c1FG.SetCellStyle(row, j - 5,
                                                                      c1FG.Styles["DATA"]);

                                                    continue;
                                                }

                                                // Otherwise DeviceParameter5 follows the old-format
                                                // path of AfterEditItemtable: non-string cells count
                                                // as 0, the value is capped, stored and shown
                                                // through DBUTILS.GetDbValue, and the data-type and
                                                // start-address columns are blanked.
                                                uint value = 0;
                                                if (c1FG[row, j].GetType() == typeof (string) && !string.IsNullOrEmpty((string)c1FG[row, j]))
                                                    value = Convert.ToUInt32(c1FG[row, j]);
                                                
                                                // workaround: old hmi has pa10(mv_update_cycles)
						    					if (value > 10)
						    						value = 0;
                                                
                                                row2[colName] = (value > Int32.MaxValue) ? Int32.MaxValue - value : value;
                                                c1FG[row, j] = DBUTILS.GetDbValue(value, colName, row2);

                                                c1FG.SetCellStyle(row, j - 1,
                                                                  c1FG.Styles["MODBUSFORMAT"]);
                                                c1FG.SetCellStyle(row, j - 4,
                                                                  c1FG.Styles["NODATENTYP"]);
                                                c1FG.SetCellStyle(row, j - 5,
                                                                  c1FG.Styles["NOINDEX"]);
                                                c1FG[row, j - 4] = "";
                                                c1FG[row, j - 5] = "";
                                                c1FG.SetCellStyle(row, j,
                                                                  c1FG.Styles["DATA"]);
                                                c1FG.SetUserData(row, j, "");

                                                continue;
                                            }
                                            else
                                            {
                                                row2[colName] = c1FG[row, j];
                                            }
                                        }
                                        else if (colName == "DeviceParameter1")
                                        {
                                            uint value = Convert.ToUInt32(c1FG[row, j]);
                                            row2[colName] = (value > Int32.MaxValue) ? Int32.MaxValue - value : value;
                                        }
                                        else
                                        {
                                            row2[colName] = c1FG[row, j];
                                        }

                                        if (IFCTYPE.GetFamilyType(deviceType) == 5 ||
                                            IFCTYPE.GetFamilyType(deviceType) == 15)
                                        {
                                            if (colName == "DeviceParameter2")
                                            {
                                                deviceParameter2 = Convert.ToByte(c1FG[row, j]);
                                                row_deviceparameter2 = j;
                                            }
                                            else if (colName == "DeviceParameter3")
                                            {
                                                deviceParameter3 = Convert.ToByte(c1FG[row, j]);
                                                row_deviceparameter3 = j;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }


                    // Access-rights pass as in AfterEditItemtable, with one addition. When access
                    // allows a parameter and it is 0 while the other equals 23, it is set to 23
                    // (0x17) in both row and grid.
                    if (IFCTYPE.GetFamilyType(deviceType) == 5 ||
                        IFCTYPE.GetFamilyType(deviceType) == 15)
                    {
                        if (accessRights != Opc.Da.accessRights.readable &&
                            accessRights != Opc.Da.accessRights.readWritable &&
                            row_deviceparameter2 > 0)
                        {
                            c1FG.SetCellStyle(row, row_deviceparameter2, c1FG.Styles["NOINDEX"]);
                            c1FG.SetUserData(row, row_deviceparameter2, "DONTEDIT");
                            c1FG[row, row_deviceparameter2] = "0";
                            if (deviceParameter2 != 0)
                                row2["DeviceParameter2"] = 0;
                        }
                        else
                        {
                            c1FG.SetCellStyle(row, row_deviceparameter2, c1FG.Styles["DATA"]);
                            c1FG.SetUserData(row, row_deviceparameter2, null);

                            if (deviceParameter3 == 23 && deviceParameter2 == 0)
                            {
                                row2["DeviceParameter2"] = 23;
                                c1FG[row, row_deviceparameter2] = "23";
                            }
                        }

                        if (accessRights != Opc.Da.accessRights.writable &&
                            accessRights != Opc.Da.accessRights.readWritable &&
                            row_deviceparameter3 > 0)
                        {
                            c1FG.SetCellStyle(row, row_deviceparameter3, c1FG.Styles["NOINDEX"]);
                            c1FG.SetUserData(row, row_deviceparameter3, "DONTEDIT");
                            c1FG[row, row_deviceparameter3] = "0";
                            if (deviceParameter3 != 0)
                                row2["DeviceParameter3"] = 0;
                        }
                        else
                        {
                            c1FG.SetCellStyle(row, row_deviceparameter3, c1FG.Styles["DATA"]);
                            c1FG.SetUserData(row, row_deviceparameter3, null);

                            if (deviceParameter2 == 23 && deviceParameter3 == 0)
                            {
                                row2["DeviceParameter3"] = 0x17;
                                c1FG[row, row_deviceparameter3] = "23";
                            }
                        }
                    }

                    break;
                }
            }
        }
        catch (Exception ex)
        {
            MESSAGE.Exception(ex.Message);
            // After the message, any errors recorded on the DataRow are cleared.
            if (row2.HasErrors)
                row2.ClearErrors();
        }

        // pid holds the PID of the last row read. When a match was found that is the matching row,
        // because the loop breaks right after it.
        return pid;
    }

    /// <summary>
    /// will be called after a Interface in the interface grid has been changed
    /// it writes it data into the datatable for saving
    /// </summary>
    /// <returns></returns>
    public static short AfterEditInterface(DataTable dt, C1FlexGrid c1FG)
    {
    	string colName = null;
    	DataRow row = null;
        // The interface number is read from row 1, column 1 of the interface grid, outside the try
        // block.
        object obj = c1FG[1, 1];
        short nr = Convert.ToInt16(obj);
    	short nr2 = 0;

        try
        {
			// Linear scan over non-deleted rows for the matching Nr. The method returns from
			// inside the loop on the first match.
			for (int i = 0; i < dt.Rows.Count; i++)
			{
		    	row = dt.Rows[i];
				if (row.RowState == DataRowState.Deleted)
					continue;

		        obj = row["Nr"];
		        nr2 = Convert.ToInt16(obj);

		        if (nr2 == nr)
		        {
		        	// Protocol and port are read before any edit, so a protocol change can be
		        	// detected afterwards.
		        	short protocol = Convert.ToInt16(row["Protokoll"]);
		        	short comPort = Convert.ToInt16(row["Schnittstelle"]);

		        	// Field rows start at 2 and name their DataTable column in the column-1 cell's
		        	// UserData, as in the item detail grid.
		        	for (int j = 2; j < c1FG.Rows.Count; j++)
					{
				    	CellRange rg = c1FG.GetCellRange(j, 1, j, 1);
						colName = (string)rg.UserData;
						if (colName != null && colName.Trim().Length > 0
						    && c1FG[j, 1] != null)
						{
						    CheckEnum checkEnum = c1FG.GetCellCheck(j, 1);
						    if (checkEnum == CheckEnum.Checked)
						        row[colName] = true;
						    else if (checkEnum == CheckEnum.Unchecked)
						        row[colName] = false;
						    else
						    {
						    	// These read the row's current column value before this row's new
						    	// value is written below.
						    	if (colName == "Protokoll")
						    		protocol = Convert.ToInt16(row[colName]);
						    	else if (colName == "Schnittstelle")
						    		comPort = Convert.ToInt16(row[colName]);
						    		
								if (rg.Style !=  null
								    && rg.Style.ComboList.Trim().Length > 0
								    && rg.Style.ComboList.Trim() != "|...")
								{
										row[colName] = GetValueFromComboList(
														colName, rg.Style.ComboList.Trim(),
														rg.Style.UserData, c1FG[j, 1]);
								}
								else
								{
									row[colName] = c1FG[j, 1];
								}
							}
						}
				    }
				    
				    // If the stored protocol now differs from the one read at the start,
				    // Schnittstelle is reset to IFCTYPE.GetDefaultComPort for the new protocol.
				    // This replaces any port edited in the same pass.
				    if (protocol != Convert.ToInt16(row["Protokoll"]))
				    {
				    	row["Schnittstelle"] = IFCTYPE.GetDefaultComPort(Convert.ToInt16(row["Protokoll"]));
				    }

					return nr;
		        }
			}
		}
		catch (Exception ex)
		{
			MESSAGE.Exception(ex.Message);
		}
		
		// -1 means no interface matched, or a failure was already reported by MESSAGE.Exception.
		return -1;
    }

    /// <summary>
    /// Turns a combo cell's display text into its stored value. comboList is split on '|', and
    /// data, when not null, must be an int[] of values in item order. The '|...' list returns the
    /// cell value as is. A null, non-string or empty cell yields the first value. Text that matches
    /// no item comes back unchanged as the original object. Example, list 'Low|High' with values
    /// {10, 20}: 'High' gives 20, '' gives 10, and 'Mid' gives 'Mid'.
    /// </summary>
    private static object GetValueFromComboList(
        string colName,
        string comboList,
        object data,
        object cellValue)
    {
        object val = cellValue;
        string[] items = comboList.Split('|');
        int[] values = { 0 };
        if (comboList.Trim() == "|...")
    		return cellValue;
        if (data != null)
            values =  (int[]) data;
            
        if (cellValue == null ||
            cellValue.GetType() != typeof(string) ||
            (cellValue.GetType() == typeof(string) &&
            	String.IsNullOrEmpty((string)cellValue)))
        {
        	// An empty int[] in data leaves val as the original cell value.
        	if (values.Length > 0)
        		val = values[0];
        	return val;
        }

        // Only indexes present in both arrays are compared, using trimmed, culture-sensitive
        // CompareTo. The first equal item wins.
        for (int i = 0; i < items.Length && i < values.Length; i++)
        {
            if (items[i].Trim().CompareTo(((string) cellValue).Trim()) == 0)
            {
                val = values[i];
                break;
            }
        }

        return val;
    }
}
}
