/*
 * Fills the c1FG grid from ADO.NET rows in three layouts: device configuration entries grouped
 * under family, interface and address tree nodes, plain device rows, and communication parameter
 * rows. Each fill method first builds the header row from the DataTable columns, reusing grid
 * columns that already exist and adding only the ones missing, then appends one grid row per
 * DataRow that is not deleted. The configuration fill adds extra display-only Modbus columns and
 * splits packed database values across them. It also writes some corrected values back into the
 * DataRow. Any exception ends the current fill and is reported through TordeVel.MESSAGE.Exception,
 * leaving the grid as far as it got.
 */
using System;
using System.Data;
using C1.Win.C1FlexGrid;

using TordeVel;
using GardeRen;

namespace GardeRen
{
    public partial class ConfigFG
    {
        /// <summary>
        /// Builds the header from dt, then appends one grid row per non-deleted DataRow in dRows,
        /// with tree nodes inserted whenever family, interface or address changes. Each cell gets a
        /// style and edit lock chosen by its column name and the row's family type. The header
        /// layout is chosen once from the first row's family, so dRows is expected to hold rows of
        /// one interface family.
        /// </summary>
        private void FillGridWithData(System.Data.DataTable dt, System.Data.DataRow[] dRows)
        {
            // The current row's family, interface number and address, read once per row and reused
            // for every column of that row.
            short DEV_TYPE = -1;
            short DEV_ADD = -1;
            short IFC_NBR = -1;

            // Values of the previous row; a tree node is made only where the current value
            // differs. The starting values make the first row open family and address nodes.
            short prev_FAMILY_TYPE = -1;
            short prev_IFC_NBR = 0;
            short prev_ADDRESS = -1;
            System.Data.DataRow curRow = null;
            byte ifcFAMILY = 0x00;
            // Low bytes of DeviceParameter2 and DeviceParameter3, set only for family types 5 and
            // 15. They are not reset per row, so they must be read from columns that come before
            // DeviceParameter4 and DeviceParameter5.
            byte iIFC_PARAMETER2 = 0x00;
            byte iIFC_PARAMETER3 = 0x00;

            bool bColFamily = false;
            bool bColDeviceType = false;
            bool bColAddress = false;

            // True when the row's GeraeteCodierung equals 41. After the loop it still holds the
            // value of the last non-deleted row, which decides whether the Modbus index columns
            // stay visible.
            bool bModbus5108 = false;

            Opc.Da.accessRights iAccessrights = Opc.Da.accessRights.readable;

            try
            {
                // The family of the first row alone decides whether the extra Modbus columns are
                // put into the header. With no rows it stays 0.
                if ((dRows != null) && (dRows.Length > 0))
                {
                    curRow = dRows[0];  // Peek first row
                    ifcFAMILY = (byte)TordeVel.DBUTILS.GetDbValue((byte)0x00, "GeraeteFamilie", curRow);
                    ifcFAMILY = IFCTYPE.GetFamilyType(ifcFAMILY);
                }

                // Column 0 is not filled from dt; data columns start at 1.
                int nCol = 1;

                // Grid indexes of the Modbusindex, DeviceParameter2 and DeviceParameter3 columns.
                // They stay -1 until found and are tested with > 0, so they are never taken as
                // column 0.
                int parameter1Col = -1;
                int parameter2Col = -1;
                int parameter3Col = -1;

                foreach (System.Data.DataColumn dc in dt.Columns)
                {
                    // These three columns are held back and appended after all other columns, in
                    // the order family, coding, address.
                    if (dc.ColumnName == "GeraeteFamilie")
                    {
                        bColFamily = true;
                    }
                    else if (dc.ColumnName == "GeraeteCodierung")
                    {
                        bColDeviceType = true;
                    }
                    else if (dc.ColumnName == "Adresse")
                    {
                        bColAddress = true;  // Address will be added at the end
                    }
                    else
                    {
                        // Existing grid columns are reused; a column is added only when the grid
                        // has too few.
                        if (nCol >= c1FG.Cols.Count)
                            c1FG.Cols.Add();

                        c1FG[0, nCol] = dc.ToString();
                        c1FG.Cols[nCol].Name = dc.ToString();

                        nCol++;

                        // For Modbus, Modbusindex and Datentyp go right after DeviceParameter1,
                        // e.g. DeviceParameter1 at 4 gives Modbusindex 5 and Datentyp 6. The fill
                        // loop relies on this order when it skips two columns.
                        if ((ifcFAMILY == IFCTYPE.MODBUS) || (ifcFAMILY == IFCTYPE.MODBUSTCPIP))
                        {
                            if (dc.ToString() == "DeviceParameter1")
                            {
                                // Additional columns for the index
                                // in the modbus register assignment and the data type
                                c1FG.Cols.Add();
                                c1FG[0, nCol] = res.GetString("MODBUSINDEX");
                                c1FG.Cols[nCol].Name = "Modbusindex";

                                nCol++;

                                c1FG.Cols.Add();
                                c1FG[0, nCol] = res.GetString("DATENTYP");
                                c1FG.Cols[nCol].Name = "Datentyp";
                                nCol++;
                            }
                        }

                        // ByteOrder must sit directly after DeviceParameter4, because the
                        // DeviceParameter4 branch writes it as nCol + 1.
                        if (!m_bOldModbusFormat)
                        {
                            if ((ifcFAMILY == IFCTYPE.MODBUS) || (ifcFAMILY == IFCTYPE.MODBUSTCPIP))
                            {
                                // Additional coloumn for determining byte order
                                if (dc.ToString() == "DeviceParameter4")
                                {
                                    c1FG.Cols.Add();
                                    c1FG[0, nCol] = res.GetString("MB_BYTEORDER");
                                    c1FG.Cols[nCol].Name = "ByteOrder";
                                    nCol++;
                                }
                            }
                        }
                    }
                }
                // The grouping columns are shown but not editable in the grid.
                if (bColFamily)
                {
                    if (nCol >= c1FG.Cols.Count)
                        c1FG.Cols.Add();

                    c1FG[0, nCol] = "GeraeteFamilie";
                    c1FG.Cols[nCol].Name = "GeraeteFamilie";
                    c1FG.Cols[nCol].AllowEditing = false;

                    nCol++;
                }
                if (bColDeviceType)
                {
                    if (nCol >= c1FG.Cols.Count)
                        c1FG.Cols.Add();

                    c1FG[0, nCol] = "GeraeteCodierung";
                    c1FG.Cols[nCol].Name = "GeraeteCodierung";
                    c1FG.Cols[nCol].AllowEditing = false;

                    nCol++;
                }
                if (bColAddress)
                {
                    if (nCol >= c1FG.Cols.Count)
                        c1FG.Cols.Add();

                    c1FG[0, nCol] = "Adresse";
                    c1FG.Cols[nCol].Name = "Adresse";
                    c1FG.Cols[nCol].AllowEditing = false;

                    nCol++;
                }
                int nRow;
                for (int i = 0; i < dRows.Length; i++)
                {
                    curRow = dRows[i];
                    bool bDeleted = false;
                    // Fields of a Deleted DataRow cannot be read without throwing, so such rows
                    // are skipped entirely.
                    if (curRow.RowState == System.Data.DataRowState.Deleted)
                        bDeleted = true;
                    if (!bDeleted)
                    {
                        {
                            DEV_TYPE = (short)curRow["GeraeteFamilie"];
                            IFC_NBR = (byte)curRow["Interfacenummer"];
                            DEV_ADD = (short)curRow["Adresse"];
                        }
                    }
                    if (!bDeleted)
                    {
                        if (((short)curRow["GeraeteCodierung"]) == 41)
                        {
                            bModbus5108 = true;
                        }
                        else
                        {
                            bModbus5108 = false;
                        }

                        // The access rights read here decide, after the cells are filled, which of
                        // DeviceParameter2 and DeviceParameter3 is locked to zero.
                        iAccessrights = (Opc.Da.accessRights)TordeVel.DBUTILS.GetDbValue((int)Opc.Da.accessRights.readable, "Accessrights", curRow);

                        // A new family opens a level 0 node and resets the interface memory, so
                        // the next interface is compared against 0. A new interface opens a level
                        // 1 node, e.g. "IFC03", and resets the address memory. A new address opens
                        // a level 2 node, e.g. "ADDR07".
                        if (DEV_TYPE >= 0 && DEV_TYPE != prev_FAMILY_TYPE)
                        {
                            MakeNode(IFCTYPE.GetFamilyName(DEV_TYPE), 0, true);
                            prev_IFC_NBR = 0;
                        }
                        if (IFC_NBR != prev_IFC_NBR)
                        {
                            MakeNode("IFC" + IFC_NBR.ToString("00"), 1, true);
                            prev_ADDRESS = -1;
                        }
                        if (DEV_ADD != prev_ADDRESS)
                        {
                            MakeNode("ADDR" + DEV_ADD.ToString("00"), 2, true);
                        }

                        prev_FAMILY_TYPE = DEV_TYPE;
                        prev_IFC_NBR = IFC_NBR;
                        prev_ADDRESS = DEV_ADD;

                        // Index of the grid row about to be appended, used for every cell of this
                        // DataRow.
                        nRow = c1FG.Rows.Count;
                        object newObj = null;


                        nCol = 1;
                        c1FG.Rows.Add();
                        nCol = 1;
                        for (; nCol < c1FG.Cols.Count; nCol++)
                        {
                            object dbo = null;
                            // ByteOrder is not a database column; the DeviceParameter4 branch
                            // writes it. Reading it here would overwrite that value, because this
                            // column comes later in the loop.
                            if (!m_bOldModbusFormat && c1FG.Cols[nCol].Name.CompareTo("ByteOrder") == 0)
                                continue;

                            // The value is looked up by the grid column's name, so extra Modbus
                            // columns read nothing here. Their content is written by the
                            // DeviceParameter4 and DeviceParameter5 branches.
                            dbo = TordeVel.DBUTILS.GetDbValue(newObj,
                                c1FG.Cols[nCol].Name, curRow);
                            if (dbo != null)
                            {
                                c1FG[nRow, nCol] = dbo.ToString();
                            }
                            else 
                            { 
                                c1FG[nRow, nCol] = "";
                            }

                            // The cell written above is then styled by column name; combo columns
                            // get a list style and are mapped to their list item.
                            if (c1FG.Cols[nCol].Name.CompareTo("Accessrights") == 0)
                            {
                                c1FG.SetCellStyle(nRow, nCol, c1FG.Styles["ComboZugriff"]);
                                SetCellToCombolistItem(nRow, nCol);
                            }
                            else if (c1FG.Cols[nCol].Name.CompareTo("GeraeteCodierung") == 0)
                            {
                                c1FG.SetCellStyle(nRow, nCol, c1FG.Styles["NOINDEX"]);
                                c1FG.SetUserData(nRow, nCol, "DONTEDIT");
                            }
                            else if (c1FG.Cols[nCol].Name.CompareTo("Adresse") == 0)
                            {
                                c1FG.SetCellStyle(nRow, nCol, c1FG.Styles["NOINDEX"]);
                                c1FG.SetUserData(nRow, nCol, "DONTEDIT");
                            }
                            else if (c1FG.Cols[nCol].Name.CompareTo("GeraeteFamilie") == 0)
                            {
                                c1FG.SetCellStyle(nRow, nCol, c1FG.Styles["NOINDEX"]);
                                c1FG.SetUserData(nRow, nCol, "DONTEDIT");
                            }
                            else if (c1FG.Cols[nCol].Name.CompareTo("CanonialType") == 0)
                            {
                                // Family types 12, 10 and 16 get a type list that also offers
                                // array types.
                                if ((IFCTYPE.GetFamilyType(DEV_TYPE) == 12) ||
                                    (IFCTYPE.GetFamilyType(DEV_TYPE) == 10) ||
                                    (IFCTYPE.GetFamilyType(DEV_TYPE) == 16))
                                {
                                    c1FG.SetCellStyle(nRow, nCol, c1FG.Styles["ComboCanonialWithArray"]);
                                }
                                else
                                {
                                    c1FG.SetCellStyle(nRow, nCol, c1FG.Styles["ComboCanonial"]);
                                }
                                SetCellToCombolistItem(nRow, nCol);
                            }
                            else if (c1FG.Cols[nCol].Name.CompareTo("DeviceParameter1") == 0)
                            {
                                // A negative Int32 is shown as an unsigned number. For example, -1
                                // gives Int32.MaxValue + 1, which wraps in an unchecked context
                                // and is shown as 2147483648.
                                if (dbo != null && dbo.GetType() == typeof(System.Int32))
                                {
                                    if (((int)dbo) < 0)
                                    {
                                        UInt32 i1 = (UInt32)((int)Int32.MaxValue - ((int)dbo));
                                        c1FG[nRow, nCol] = i1.ToString();
                                    }
                                }
                                // For family types 5 and 15 the Modbusindex and Datentyp columns
                                // that follow are skipped, and parameter1Col points at
                                // Modbusindex. For example, DeviceParameter1 at 4 sets nCol to 6,
                                // giving parameter1Col 5, and the loop continues at 7.
                                if ((IFCTYPE.GetFamilyType(DEV_TYPE) == 5) || (IFCTYPE.GetFamilyType(DEV_TYPE) == 15))
                                {   // Skip new coloumns...
                                    nCol += 2;
                                    parameter1Col = (int)(nCol - 1);
                                }
                            }

                            else if (c1FG.Cols[nCol].Name.CompareTo("DeviceParameter2") == 0)
                            {
                                if ((IFCTYPE.GetFamilyType(DEV_TYPE) == 5) || (IFCTYPE.GetFamilyType(DEV_TYPE) == 15))
                                {
                                    parameter2Col = nCol;
                                    // Only the low byte is kept; 23 in either byte selects the
                                    // register layout in the DeviceParameter4 and DeviceParameter5
                                    // branches.
                                    iIFC_PARAMETER2 = (byte)(TordeVel.DBUTILS.GetDbValue(0, "DeviceParameter2", curRow) & 0x0ff);
                                }
                            }
                            else if (c1FG.Cols[nCol].Name.CompareTo("DeviceParameter3") == 0)
                            {
                                if (IFCTYPE.GetFamilyType(DEV_TYPE) == 0)
                                {
                                    // Family type 0 shows this parameter as a hex string of one
                                    // byte; Convert.ToByte throws if the value is above 255.
                                    c1FG[nRow, nCol] = TordeVel.UTILS.MakeHexStringFromValue(System.Convert.ToByte(dbo));
                                }
                                else if ((IFCTYPE.GetFamilyType(DEV_TYPE) == 5) || (IFCTYPE.GetFamilyType(DEV_TYPE) == 15))
                                {
                                    parameter3Col = nCol;
                                    iIFC_PARAMETER3 = (byte)(TordeVel.DBUTILS.GetDbValue(0, "DeviceParameter3", curRow) & 0x0ff);
                                }
                            }
                            else if (c1FG.Cols[nCol].Name.CompareTo("DeviceParameter4") == 0)
                            {
                                if (IFCTYPE.GetFamilyType(DEV_TYPE) == 0)
                                {
                                    c1FG.SetCellStyle(nRow, nCol, c1FG.Styles["ISO1745FORMAT"]);
                                    SetCellToCombolistItem(nRow, nCol);
                                }
                                else if ((IFCTYPE.GetFamilyType(DEV_TYPE) == 5) || (IFCTYPE.GetFamilyType(DEV_TYPE) == 15))
                                {
                                    if (bModbus5108)
                                    {
                                        // For rows with coding 41, a parameter byte of 23 selects
                                        // the KS108 format list. Continue skips the byte order
                                        // setup; the following ByteOrder column is skipped at the
                                        // loop's top in the new format.
                                        if ((iIFC_PARAMETER2 == 23) || (iIFC_PARAMETER3 == 23))
                                        {
                                            c1FG.SetCellStyle(nRow, nCol,
                                                c1FG.Styles["MODBUSFORMATKS108"]);
                                            SetCellToCombolistItem(nRow, nCol);
                                            continue;
                                        }
                                    }
                                    if (m_bOldModbusFormat)
                                    {
                                        c1FG.SetCellStyle(nRow, nCol,
                                        c1FG.Styles["MODBUSFORMAT"]);
                                        SetCellToCombolistItem(nRow, nCol);
                                    }
                                    else
                                    {
                                        // Compact modbus format, new type length and address length columns
                                        int modetype = 0;
                                        int modesortIndex = 0;

                                        c1FG.SetCellStyle(nRow, nCol,
                                            c1FG.Styles["MODBUSFORMAT_NEW"]);
                                        if (dbo != null)
                                        {
                                            // The stored value packs the type in the low nibble
                                            // and the byte order in the bits above it. For
                                            // example, 0x25 gives type 5 and order index 0x20, so
                                            // the order list for four bytes is used.
                                            modetype = System.Convert.ToInt32(dbo);
                                            modesortIndex = modetype & 0xFFF0;
                                            modetype &= 0x0f;
                                        }

                                        c1FG[nRow, nCol] = modetype;
                                        c1FG[nRow, nCol + 1] = modesortIndex;

                                        SetCellToCombolistItem(nRow, nCol);

                                        // The type picks the byte order list: below 2 has no
                                        // order, so the cell is blanked and locked; 2 and 3 use
                                        // two bytes; 4 to 6 use four bytes; anything above uses
                                        // eight bytes.
                                        if (modetype < 2)
                                        {
                                            c1FG.SetCellStyle(nRow, nCol + 1, c1FG.Styles["NOINDEX"]);
                                            c1FG.SetUserData(nRow, nCol + 1, "DONTEDIT");
                                            c1FG[nRow, nCol + 1] = "";
                                        }
                                        else if (modetype < 4)
                                        {
                                            c1FG.SetCellStyle(nRow, nCol + 1, c1FG.Styles["TWO_BYTESORDER"]);
                                            SetCellToCombolistItem(nRow, nCol + 1);
                                        }
                                        else if (modetype < 7)
                                        {
                                            c1FG.SetCellStyle(nRow, nCol + 1, c1FG.Styles["FOUR_BYTESORDER"]);
                                            SetCellToCombolistItem(nRow, nCol + 1);
                                        }
                                        else
                                        {
                                            c1FG.SetCellStyle(nRow, nCol + 1, c1FG.Styles["EIGHT_BYTESORDER"]);
                                            SetCellToCombolistItem(nRow, nCol + 1);
                                        }

                                    }
                                }
                                else if (IFCTYPE.GetFamilyType(DEV_TYPE) == 9)
                                {
                                    c1FG.SetCellStyle(nRow, nCol, c1FG.Styles["PROFIBUSFORMAT"]);
                                    SetCellToCombolistItem(nRow, nCol);
                                }
                            }
                            else if (c1FG.Cols[nCol].Name.CompareTo("DeviceParameter5") == 0 )
                            {
                                if ((IFCTYPE.GetFamilyType(DEV_TYPE) == 5) || (IFCTYPE.GetFamilyType(DEV_TYPE) == 15))
                                {
                                    if (bModbus5108)
                                    {
                                        if ((iIFC_PARAMETER2 == 23) || (iIFC_PARAMETER3 == 23))
                                        {
                                            // The 32-bit value holds the register in its low 16
                                            // bits and the register type in its high 16 bits.
                                            int i1 = System.Convert.ToInt32(dbo);
                                            UInt16 iReg = (UInt16)(i1 & 0xffff);
                                            UInt16 iRegType = (UInt16)((i1 >> 16) & 0xffff);
                                            // Any register type other than 102 or 104 is forced to
                                            // 102.
                                            switch (iRegType)
                                            {
                                                case 102:
                                                case 104:
                                                    break;
                                                default:
                                                    iRegType = 102;
                                                    break;
                                            }


                                            int ii = (iRegType << 16) + iReg;
                                            // A corrected value is written back to the DataRow,
                                            // which marks it modified. For example, a stored 5 has
                                            // type 0, becomes 102, and is rewritten as 102 × 65536
                                            // + 5 = 6684677.
                                            if (ii != i1)
                                            {
                                                curRow["DeviceParameter5"] = ii;
                                            }

                                            // Register and type are shown in Modbusindex and
                                            // Datentyp. This needs parameter1Col from the
                                            // DeviceParameter1 branch, so that column must come
                                            // first; the packed DeviceParameter5 cell itself is
                                            // blanked and locked.
                                            c1FG[nRow, parameter1Col] = iReg;
                                            c1FG[nRow, parameter1Col + 1] = iRegType;

                                            c1FG.SetCellStyle(nRow, parameter1Col + 1,
                                                c1FG.Styles["DATENTYP"]);
                                            SetCellToCombolistItem(nRow, parameter1Col + 1);

                                            c1FG.SetUserData(nRow, nCol, "DONTEDIT");
                                            c1FG.SetCellStyle(nRow, nCol, c1FG.Styles["NOINDEX"]);
                                            c1FG[nRow, nCol] = "";
                                            continue;
                                        }
                                    }

                                    // Without the register layout, both extra Modbus columns are
                                    // locked for this row.
                                    c1FG.SetUserData(nRow, parameter1Col, "DONTEDIT");
                                    c1FG.SetCellStyle(nRow, parameter1Col, c1FG.Styles["NOINDEX"]);
                                    c1FG.SetUserData(nRow, parameter1Col + 1, "DONTEDIT");
                                    c1FG.SetCellStyle(nRow, parameter1Col + 1, c1FG.Styles["NODATENTYP"]);
                                }

                            }
                            
                            else if (c1FG.Cols[nCol].Name.CompareTo("ViewerSendType") == 0)
                            {
                                c1FG.SetCellStyle(nRow, nCol, c1FG.Styles["VIEWERTYPE"]);
                                SetCellToCombolistItem(nRow, nCol);
                            }
                            else
                            {
                                if (!m_bOldModbusFormat)
                                {
                                    if (c1FG.Cols[nCol].Name.CompareTo("ByteOrder") == 0)
                                        continue;

                                }
                                // Booleans are shown as check boxes with empty cell text.
                                if (dbo != null && dbo.GetType() == typeof(System.Boolean))
                                {
                                    c1FG[nRow, nCol] = "";
                                    c1FG.SetCellCheck(nRow, nCol, (((bool)dbo == true) ?
                                        CheckEnum.Checked : CheckEnum.Unchecked));
                                }
                                c1FG.SetCellStyle(nRow, nCol, c1FG.Styles["Data"]);
                            }
                        }
                        // Fill things up:
                        switch (iAccessrights)
                        {
                            case Opc.Da.accessRights.readable:
                            case Opc.Da.accessRights.readWritable:
                                break;
                            default:
                                if (parameter2Col > 0)
                                {
                                    c1FG.SetCellStyle(nRow, parameter2Col, c1FG.Styles["NOINDEX"]);
                                    c1FG.SetUserData(nRow, parameter2Col, "DONTEDIT");
                                    c1FG[nRow, parameter2Col] = "0";
                                    if (iIFC_PARAMETER2 != 0)
                                    {
                                        curRow["DeviceParameter2"] = 0;
                                    }
                                }
                                break;
                        }
                        // Any access right other than writable or readWritable does the same to
                        // DeviceParameter3. So a readable row locks DeviceParameter3, and a
                        // writable row locks DeviceParameter2.
                        if (iAccessrights != Opc.Da.accessRights.writable &&
                            iAccessrights != Opc.Da.accessRights.readWritable &&
                            parameter3Col > 0)
                        {
                            c1FG.SetCellStyle(nRow, parameter3Col, c1FG.Styles["NOINDEX"]);
                            c1FG.SetUserData(nRow, parameter3Col, "DONTEDIT");
                            c1FG[nRow, parameter3Col] = "0";
                            if (iIFC_PARAMETER3 != 0)
                            {
                                curRow["DeviceParameter3"] = 0;
                            }
                        }
                    }
                }
                // The Modbus index columns are hidden for the whole grid unless the last
                // non-deleted row had coding 41.
                if (parameter1Col > 0 && !bModbus5108)
                {
                    c1FG.Cols[parameter1Col].Visible = false;
                    c1FG.Cols[parameter1Col + 1].Visible = false;
                }
            }
            catch (System.Exception exc)
            {
                // Any failure stops the fill at the current row and only its message is shown.
                TordeVel.MESSAGE.Exception(exc.Message);
            }
            return;
        }

		/// <summary>
		/// Fills the grid with device rows starting at column 0, mapping grid and row items by
		/// position. Family and coding are shown as names rather than numbers, and the grouping
		/// columns are made read-only. szSelect is a DataTable.Select filter expression; an empty
		/// or null value selects all rows.
		/// </summary>
		private void FillGridWithDeviceData(DataTable dt, string szSelect)
		{
		int nRow;

			try
			{
                int nCol = 0;

				foreach (DataColumn dc in dt.Columns)
				{
					// Header columns match dt columns one to one from column 0, so item positions
					// below line up with column names.
					if (nCol >= c1FG.Cols.Count)
						c1FG.Cols.Add();

					c1FG[0, nCol] = dc.ToString();
					c1FG.Cols[nCol].Name = dc.ToString();


					nCol++;
				}

				{
					DataRow[] dRows;
					// The print of important rows:
					if (string.IsNullOrEmpty(szSelect))
					{
						dRows = dt.Select();
					}
					else
					{
						dRows = dt.Select( szSelect);
					}

					foreach (DataRow dRow in dRows)
					{
						bool bDeleted = false;
						// Fields of a Deleted DataRow cannot be read, so such rows are skipped.
						if (dRow.RowState == DataRowState.Deleted)
							bDeleted = true;
						if (!bDeleted)
						{
							// These unboxing casts require the columns to hold exactly Int16
							// values; any other type throws and ends the fill in the catch.
							short DEV_TYPE = (short)dRow["GeraeteFamilie"];
							Int16 DEV_CODE = (Int16)dRow["GeraeteCodierung"];

							nRow = c1FG.Rows.Count;

							nCol = 0;

							c1FG.Rows.Add();

							// Cells are filled by item position; the column name only selects how
							// the value is shown.
							foreach (Object obj in dRow.ItemArray)
							{
								if (nCol >= c1FG.Cols.Count)
									c1FG.Cols.Add();

								{
									if (c1FG.Cols[nCol].Name.CompareTo("GeraeteCodierung") == 0)
									{
										{
											// The coding number is used directly as an index into
											// DEVICETYPE.Names, so it must lie inside that array.
											c1FG[nRow, nCol] = DEVICETYPE.Names[Convert.ToInt32(obj)];
										}

										c1FG.Cols[nCol].AllowEditing = false;
									}
									else if (c1FG.Cols[nCol].Name.CompareTo("GeraeteFamilie") == 0)
									{
										{
											c1FG[nRow, nCol] = IFCTYPE.GetFamilyName(Convert.ToInt16(obj));
										}

										c1FG.Cols[nCol].AllowEditing = false;
									}
									else if (c1FG.Cols[nCol].Name.CompareTo("Adresse") == 0)
									{
										{
											c1FG[nRow, nCol] = obj.ToString();
										}

										c1FG.Cols[nCol].AllowEditing = false;
									}
	                                else if (c1FG.Cols[nCol].Name.CompareTo("Interfacenummer") == 0)
	                                {
	                                    {
	                                        c1FG[nRow, nCol] = obj.ToString();
	                                    }

	                                    c1FG.Cols[nCol].AllowEditing = false;
	                                }
	                                else
									{
										// Other values are shown as text; a DBNull item gives an
										// empty string.
										c1FG[nRow, nCol] = obj.ToString();
									}

								}
								nCol++;
							}
						}
					}

				}
			}
			catch(System.Exception exc)
			{
				TordeVel.MESSAGE.Exception(exc.Message);
			}
		}

		/// <summary>
		/// Fills the grid with communication parameter rows from column 0, showing booleans as
		/// check boxes. After each row it hands the row, the protocol column index and the protocol
		/// value to SetColumnValuesInComboBoxesForComPara to set up the dependent list cells.
		/// </summary>
		private void FillGridWithComParaData(DataTable dt, DataRow[] dRows)
		{
			DataRow curRow = null;
            byte iProtocol = 0;

            // Step 1: Build grid headder
            try
			{
                int nCol = 0;

                foreach (DataColumn dc in dt.Columns)
				{
					if (nCol >= c1FG.Cols.Count)
						c1FG.Cols.Add();

					c1FG[0, nCol] = dc.ToString();
					// The column index is advanced inside the indexer after it is used for Name.
					c1FG.Cols[nCol++].Name = dc.ToString();
                }

                // Step 2: Fill grid
                {
					{
						{
							int nRow, nProt=0;
							for (int i = 0; i < dRows.Length; i++)
							{
								curRow = dRows[i];
								bool bDeleted = false;
								if (curRow.RowState == DataRowState.Deleted)
									bDeleted = true;
								if (!bDeleted)
								{
                                    nRow = c1FG.Rows.Count;
                                    // nProt is reset for every row, but iProtocol keeps the
                                    // previous row's value when a row has no Protokoll column.
                                    nProt = 0;

									nCol = 0;
									c1FG.Rows.Add();

									foreach (Object obj in curRow.ItemArray)
									{
                                        if (nCol >= c1FG.Cols.Count)
                                            c1FG.Cols.Add();

                                        c1FG[nRow, nCol] = obj.ToString();

										// Boolean cells get empty text and a check box; the text
										// written just before is cleared.
										if (obj.GetType() == typeof(System.Boolean))
										{
											c1FG[nRow, nCol] = "";
											c1FG.SetCellCheck(nRow, nCol, (((bool)obj == true) ?
												CheckEnum.Checked : CheckEnum.Unchecked));
										}

										//  For the protocol must be recorded here the index
										//  of the column otherwise the subtypes cannot be calculated
										//  in  the SetColumnValuesInComboBoxesForComPara function
										if (c1FG.Cols[nCol].Name.CompareTo("Protokoll") == 0)
										{
                                            // Unboxing to byte needs the Protokoll column to hold
                                            // byte values; any other type throws and ends the fill
                                            // in the catch.
                                            iProtocol = (byte)obj;
											nProt = nCol;
										}

										c1FG.SetCellStyle(nRow, nCol, c1FG.Styles["Data"]);
										nCol++;
									}

									// Called only after every cell of the row is written, so it
									// sees the complete row.
									SetColumnValuesInComboBoxesForComPara(nRow, nProt, iProtocol);
								}
							}
						}
					}
				}
			}
			catch (System.Exception exc)
			{
				// Any failure stops the fill and only its message is shown.
				TordeVel.MESSAGE.Exception(exc.Message);
			}
			return;
		}
	}
}
