/*
 * Builds the C1FlexGrid property sheet for a Modbus RTU item from its DataRow and turns stored
 * numeric codes into combo-list texts. MakeGridForModbusItem appends tree nodes and rows section
 * by section through MakeNode and AddToRow. Between the memory address and the bit number it
 * inserts a Modbus block whose layout depends on the device coding, the access rights and the read
 * and write codes. Where access rights forbid reading or writing, the matching code is forced to 0
 * in the DataRow, and a KS108 format word can be rewritten there too, so building the grid can
 * change the data. Most steps address the last grid row, so the order of AddToRow and Rows.Add
 * calls matters, and SetCellToCombolistItem is called only after a cell has both its value and its
 * style.
 */
using System;
using System.Text;
using System.Data;
using System.Windows.Forms;

using C1.C1Excel;
using C1.Win.C1FlexGrid;

using TordeVel;
using Opc;
using Convert = System.Convert;
using Opc.Da;

namespace GardeRen
{
    //füllen und verarbeiten des FlexGrids für die ModbusRTU Items
    public partial class ConfigFG
    {
        /// <summary>
        /// Fills the grid in a fixed order: general, range, measurement, graphic and function
        /// sections, then the device configuration with the Modbus rows, then the bit number,
        /// access, alarms, history and viewer. Row indexes computed here, such as curRow, depend on
        /// every row added before them.
        /// </summary>
        private void MakeGridForModbusItem(DataRow dr)
        {

            SetGridWithGenerals(dr);

            SetGridWithRange(dr);

            SetGridWithMeasFields(dr);

            SetGridWithGraficFields(dr);

            SetGridWithFunctions(dr);

            MakeNode((string)(res.GetString("DEVCONF_TREE")), 0, true);

            AddToRow((string)(res.GetString("MEMADDR")), "DeviceParameter1", (string)(res.GetString("MEMADDR_INFO")), dr, true);

			//Setzen des Wertes für den gleichen Wert wie die Datenadresse
			int iIntegerRowIndex = c1FG.Rows.Count;
			// This row is built by hand rather than with AddToRow, so its value cell starts empty;
			// only the KS108 branch below fills it, and the other branches hide it. The UserData
			// tag identifies the cell in place of a DataRow column name.
			c1FG.Rows.Add();
			c1FG[iIntegerRowIndex, 0] = (string)(res.GetString("MODBUSINDEX"));
			c1FG.SetCellStyle(iIntegerRowIndex, 1, c1FG.Styles["Data"]);
            arrHelpInfo.Add((string)(res.GetString("MODBUSINDEX_INFO")));
			CellRange tmpCr = c1FG.GetCellRange(iIntegerRowIndex, 1, iIntegerRowIndex, 1);
			tmpCr.UserData = "Modbusindex";

			// curRow holds the Modbusindex row, and the data type row is always curRow + 1; the
			// branches below rely on this when they fill or hide both rows.
			int curRow = iIntegerRowIndex;
			//Setzen des Wertes für den Datentyp
			iIntegerRowIndex = c1FG.Rows.Count;
			c1FG.Rows.Add();
			c1FG[iIntegerRowIndex, 0] = (string)(res.GetString("DATENTYP"));
			c1FG.SetCellStyle(iIntegerRowIndex, 1, c1FG.Styles["Data"]);
			arrHelpInfo.Add((string)(res.GetString("DATENTYP_INFO")));
			tmpCr = c1FG.GetCellRange(iIntegerRowIndex, 1, iIntegerRowIndex, 1);
			tmpCr.UserData = "Datentyp";

			// Only the low byte of each parameter is used as the function code; for example, a
			// stored 0x0117 (279) gives 0x17 (23).
			byte bReadModeCode = (byte)(DBUTILS.GetDbValue(0, "DeviceParameter2", dr) & 0xFF );
			byte bWriteModeCode = (byte)(DBUTILS.GetDbValue(0, "DeviceParameter3", dr) & 0xFF);

			// Only device coding 41 enables the KS108 branch below. The unboxing cast requires the
			// column to hold exactly a short.
			short iFamilyID = (short)dr["GeraeteCodierung"];
			bool bNewModbusFormat = false;
			if (iFamilyID == (short)41)
			{
				bNewModbusFormat = true;
			}

			// The access rights are read straight from the DataRow because the Accessrights row
			// itself is built later, in SetGridWithAccess.
			accessRights iAccessRights = (Opc.Da.accessRights)DBUTILS.GetDbValue(1, "Accessrights", dr);
			AddToRow((string)(res.GetString("READCODE")), "DeviceParameter2", (string)(res.GetString("READCODE_INFO")), dr, true);
			// The read code is kept only for readable and readWritable. Any other value, including
			// writable, resets the DataRow when the code is nonzero, shows "0", locks the row and
			// gives it the NOINDEX style. The local reset matters because it feeds the code-23
			// test further down.
			switch(iAccessRights)
            {
                case accessRights.readable:
                case accessRights.readWritable:
                    break;

                default:
                    if (bReadModeCode != (byte)0)
                    {
                       dr["DeviceParameter2"] = 0;
                    }
                    c1FG[(c1FG.Rows.Count - 1), 1] = "0";
					bReadModeCode = (byte)0;
                    c1FG.Rows[(c1FG.Rows.Count - 1)].AllowEditing = false;
                    c1FG.SetCellStyle((c1FG.Rows.Count - 1), 1, c1FG.Styles["NOINDEX"]);
                    break;
			}

			AddToRow((string)(res.GetString("WRITECODE")), "DeviceParameter3", (string)(res.GetString("WRITECODE_INFO")), dr, true);
			// The same rule applies to the write code, which is kept only for writable or
			// readWritable. Example: a readable item with a stored write code of 23 gets
			// DeviceParameter3 = 0, and that 23 no longer selects the KS108 branch.
			if (iAccessRights != accessRights.writable && iAccessRights != accessRights.readWritable)
			{
				if (bWriteModeCode != (byte)0)
				{
					dr["DeviceParameter3"] = 0;
				}
				c1FG[(c1FG.Rows.Count - 1), 1] = "0";
				bWriteModeCode = (byte)0;

				c1FG.Rows[(c1FG.Rows.Count - 1)].AllowEditing = false;
				c1FG.SetCellStyle((c1FG.Rows.Count - 1), 1, c1FG.Styles["NOINDEX"]);
			}


			// This format row is the last row when the branches below start, and they restyle it
			// through Rows.Count - 1.
			AddToRow((string)(res.GetString("FORMAT")), "DeviceParameter4", (string)(res.GetString("MB_FORMAT_INFO")), dr, true);

			// The KS108 branch is taken only for coding 41 with a read or write code of 23,
			// checked after the access-right resets above.
			if (bNewModbusFormat == true && (bReadModeCode == (byte)23 || bWriteModeCode == (byte)23))
			{
				//neuer Modbus Typ mit 23 für z.B. Format KS108
				Int32 iDbValueAsKS108Format = DBUTILS.GetDbValue(0, "DeviceParameter5", dr);
				// DeviceParameter5 packs two 16-bit halves: the low half goes to the Modbusindex
				// row and the high half to the data type row.
				UInt16 dcolumn1 = (UInt16)(iDbValueAsKS108Format & 0xFFFF);
				UInt16 dcolumn2 = (UInt16)((iDbValueAsKS108Format & 0xFFFF0000) >> 16);

				if (dcolumn1 < 0)
				{
					dcolumn1 = 1;
				}
				// Only 102 and 104 are accepted as the data type; any other high half, including
				// 0, becomes 102.
				switch (dcolumn2)
				{
					case (UInt16)102:
					case (UInt16)104:
						break;

					default:
						dcolumn2 = (UInt16)102;
						break;
				}

				// Example: a stored 0x00650003 gives index 3 and type 101, which is replaced by
				// 102. iCheck = 102 × 65536 + 3 = 6684675 differs from the stored 6619139, so it
				// is written back. A stored 0x00680003 (type 104) passes unchanged.
				Int32 iCheck = (dcolumn2 << 16) + dcolumn1;
				if (iCheck != iDbValueAsKS108Format)
				{
					dr["DeviceParameter5"] = iCheck;
				}

				c1FG.SetCellStyle((c1FG.Rows.Count - 1), 1, c1FG.Styles["MODBUSFORMATKS108"]);
				SetCellToCombolistItem((c1FG.Rows.Count - 1), 1);

				// The index and type cells are filled from the stored value, not from iCheck, and
				// only when its high half is nonzero. With a high half of 0 both rows stay empty,
				// while DeviceParameter5 now holds type 102.
				if ((iDbValueAsKS108Format & 0xFFFF0000) > 0)
				{
					c1FG[curRow, 1] = (UInt16)(iDbValueAsKS108Format & 0xFFFF);
					c1FG[(curRow + 1), 1] = (UInt16)((iDbValueAsKS108Format & 0xFFFF0000) >> 16);
					// The DATENTYP style lets SetCellToCombolistItem replace the numeric type with
					// its combo text.
					c1FG.SetCellStyle((curRow + 1), 1, c1FG.Styles["DATENTYP"]);
					SetCellToCombolistItem((curRow + 1), 1);
				}
			}
			else
			{
				// Old layout: the format row gets the MODBUSFORMAT combo, the index and type rows
				// are hidden, and DeviceParameter5 is shown as the decimals row.
				if (m_bOldModbusFormat == true)
				{
					//alter Modbus Typ
					c1FG.SetCellStyle((c1FG.Rows.Count - 1), 1, c1FG.Styles["MODBUSFORMAT"]);
					SetCellToCombolistItem((c1FG.Rows.Count - 1), 1);
					c1FG.Rows[curRow].Visible = false;
					c1FG.Rows[(curRow + 1)].Visible = false;

					AddToRow((string)(res.GetString("MB_DECIMALS")), "DeviceParameter5", (string)(res.GetString("MB_DECIMALS_INFO")), dr, true);
				}
				else
				{
					//neuer Modbus Typ im Deviceparameter 4:
					//  Bit 0-3: Format, restliche Bits: Bytereihenfolge
					int iTmp = DBUTILS.GetDbValue(0, "DeviceParameter4", dr);
					// Example: DeviceParameter4 = 0x35 (53) gives format 5 and byte order 0x30
					// (48). The byte order is not shifted down, so 48 is the value the combo
					// mapping has to match. Bits above 15 are dropped.
					int iFormat = iTmp & 0x000F;
					int iByteOrder = iTmp & 0xFFF0;

					//wir erzeugen erst das erste Item
					c1FG.Rows.Add();
					arrHelpInfo.Add((string)(res.GetString("MB_FORMAT_INFO")));
					c1FG[(c1FG.Rows.Count - 1), 0] = (string)(res.GetString("FORMAT"));
					c1FG.SetCellStyle((c1FG.Rows.Count - 1), 1, c1FG.Styles["MODBUSFORMAT_NEW"]);
					tmpCr = c1FG.GetCellRange((c1FG.Rows.Count - 1), 1, (c1FG.Rows.Count - 1), 1);
					tmpCr.UserData = "DeviceParameter4";
					c1FG[(c1FG.Rows.Count - 1), 1] = iFormat;
					SetCellToCombolistItem((c1FG.Rows.Count - 1), 1);
					//erst die benutzen 2 Zeilen ausblenden
					c1FG.Rows[curRow].Visible = false;
					c1FG.Rows[(curRow + 1)].Visible = false;
					//jetzt das 2.Item: Bytereihenfolge
					c1FG.Rows.Add();
					c1FG[(c1FG.Rows.Count - 1), 0] = (string)(res.GetString("MB_BYTEORDER"));
					c1FG[(c1FG.Rows.Count - 1), 1] = iByteOrder;
					// The byte-order style depends on the format: 0–1 means no byte order (cell
					// blanked and locked), 2–3 two-byte, 4–6 four-byte, 7–15 eight-byte. The blank
					// overwrites iByteOrder, so no byte order is shown for formats 0 and 1.
					if (iFormat < 2)
					{
						c1FG.SetCellStyle((c1FG.Rows.Count - 1), 1, c1FG.Styles["NOINDEX"]);
						c1FG.Rows[(c1FG.Rows.Count - 1)].AllowEditing = false;
						c1FG[(c1FG.Rows.Count - 1), 1] = "";
					}
					else if (iFormat < 4)
					{
						c1FG.SetCellStyle((c1FG.Rows.Count - 1), 1, c1FG.Styles["TWO_BYTESORDER"]);
						SetCellToCombolistItem((c1FG.Rows.Count - 1), 1);
					}
					else if (iFormat < 7)
					{
						c1FG.SetCellStyle((c1FG.Rows.Count - 1), 1, c1FG.Styles["FOUR_BYTESORDER"]);
						SetCellToCombolistItem((c1FG.Rows.Count - 1), 1);
					}
					else
					{
						c1FG.SetCellStyle((c1FG.Rows.Count - 1), 1, c1FG.Styles["EIGHT_BYTESORDER"]);
						SetCellToCombolistItem((c1FG.Rows.Count - 1), 1);
					}
					arrHelpInfo.Add((string)(res.GetString("MB_BYTEORDER_INFO")));
					tmpCr = c1FG.GetCellRange((c1FG.Rows.Count - 1), 1, (c1FG.Rows.Count - 1), 1);
					tmpCr.UserData = "ByteOrder";
					//jetzt noch das 4.Item: Anzahl der Dezimalstellen
					AddToRow((string)(res.GetString("MB_DECIMALS")), "DeviceParameter5", (string)(res.GetString("MB_DECIMALS_INFO")), dr, true);
				}
			}
			// The BitNr row follows whichever branch ran above.
			AddToRow((string)(res.GetString("BITNO")), "BitNr", (string)(res.GetString("BITNO_INFO")), dr, true);

            // Access, alarm, history and viewer sections follow the Modbus block;
            // SetGridWithViewer adds nothing.
            SetGridWithAccess(dr);

            SetGridWithAlarms(dr);
            
            SetGridWithHistory(dr);
            
            SetGridWithViewer(dr);
        }


        private void SetGridWithGenerals(DataRow dr)
        {
            //Hier sollen die allgemeinen Einstellungen
            //des Items in Anzeige kommen
            //ist bei allen Item-Arten gleich
            MakeNode((string)(res.GetString("ItemTree")), 0, true);
            // The PID row passes a single space as its help text.
            AddToRow((string)(res.GetString("HIERACHIE")), "Hierachie", (string)(res.GetString("HIERACHIE_INFO")), dr, true);
            AddToRow((string)(res.GetString("NAME")), "Itemname", (string)(res.GetString("NAME_INFO")), dr, true);
            AddToRow((string)(res.GetString("PID")), "PID", " ", dr, true);
            AddToRow((string)(res.GetString("EU")), "Einheit", (string)(res.GetString("EU_Info")), dr, true);
            AddToRow((string)(res.GetString("DESCR")), "Beschreibung", (string)(res.GetString("DESCR_INFO")), dr, true);
        }


        private void SetGridWithRange(DataRow dr)
        {
            MakeNode((string)(res.GetString("RANGE_TREE")), 0, true);

            AddToRow((string)(res.GetString("LOW_RANGE")), "LowInstrumentRange", (string)(res.GetString("LOW_RANGE_INFO")), dr, true);
            AddToRow((string)(res.GetString("HIGH_RANGE")), "HighInstrumentRange", (string)(res.GetString("HIGH_RANGE_INFO")), dr, true);
        }


        /// <summary>
        /// The channel, formula, alarm-bit and history-group rows in these sections are restyled as
        /// SelectButton right after AddToRow appends them.
        /// </summary>
        private void SetGridWithMeasFields(DataRow dr)
        {
            MakeNode((string)(res.GetString("MEAS_TREE")), 0, true);

            AddToRow((string)(res.GetString("INTV")), "Intervall", (string)(res.GetString("INTV_INFO")), dr, true);

            AddToRow((string)(res.GetString("ENABLE_CH")), "FreigabeKanal", (string)(res.GetString("ENABLE_CH_INFO")), dr, true);
            c1FG.SetCellStyle((c1FG.Rows.Count - 1), 1, c1FG.Styles["SelectButton"]);

            AddToRow((string)(res.GetString("ENABLE_COND")), "FreigabeBedingung", (string)(res.GetString("ENABLE_COND_INFO")), dr, true);
            AddToRow((string)(res.GetString("CH_OFF")), "Deaktiviert", (string)(res.GetString("CH_OFF_INFO")), dr, true);
            AddToRow((string)(res.GetString("OPCITEM")), "OpcItem", (string)(res.GetString("OPCITEM_INFO")), dr, true);

        }


        /// <summary>
        /// The graphic, function, alarm and history nodes pass false as the last MakeNode argument,
        /// while the general, range, measurement, device and access nodes pass true.
        /// </summary>
        private void SetGridWithGraficFields(DataRow dr)
        {
            MakeNode((string)(res.GetString("GRAPHPARA_TREE")), 0, false);

            AddToRow((string)(res.GetString("LOWSCALE")), "LowScale", (string)(res.GetString("LOWSCALE_INFO")), dr, true);
            AddToRow((string)(res.GetString("HIGHSCALE")), "HighScale", (string)(res.GetString("HIGHSCALE_INFO")), dr, true);
            AddToRow((string)(res.GetString("SCALESTART")), "SkalenUrsprung", (string)(res.GetString("SCALESTART_INFO")), dr, true);
            AddToRow((string)(res.GetString("AUTOSCALE")), "AutomatischeSkalierung", (string)(res.GetString("AUTOSCALE_INFO")), dr, true);
			AddToRow((string)(res.GetString("DECIMALS")), "Nachkommastellen", (string)(res.GetString("DECIMALS_INFO")), dr, true);


        }


        private void SetGridWithFunctions(DataRow dr)
        {
            MakeNode((string)(res.GetString("FUNCTION_TREE")), 0, false);

            AddToRow((string)(res.GetString("MATH_ACTIV")), "FormelAktivieren", (string)(res.GetString("MATH_ACTIV_INFO")), dr, true);
            AddToRow((string)(res.GetString("MATH")), "Formel", (string)(res.GetString("MATH_INFO")), dr, true);
            c1FG.SetCellStyle((c1FG.Rows.Count - 1), 1, c1FG.Styles["SelectButton"]);
            AddToRow((string)(res.GetString("MSIFUN_ACTIV")), "PELRAVELFunktionAktivieren", (string)(res.GetString("MSIFUN_ACTIV_INFO")), dr, true);
            AddToRow((string)(res.GetString("MSIFUNCTION")), "PELRAVELFunktion", (string)(res.GetString("MSIFUNCTION_INFO")), dr, true);
            c1FG.SetCellStyle((c1FG.Rows.Count - 1), 1, c1FG.Styles["SelectButton"]);

        }


        private void SetGridWithAccess(DataRow dr)
        {
            MakeNode((string)(res.GetString("DATAACCESS")), 0, true);

            AddToRow((string)(res.GetString("ACCESSRIGHTS")), "Accessrights", (string)(res.GetString("ACCESSRIGHTS_INFO")), dr, true);
            c1FG.SetCellStyle((c1FG.Rows.Count - 1), 1, c1FG.Styles["ComboZugriff"]);
            SetCellToCombolistItem((c1FG.Rows.Count - 1), 1);

            AddToRow((string)(res.GetString("CANONIALTYPE")), "CanonialType", (string)(res.GetString("CANONIALTYPE_INFO")), dr, true);

            // The family is taken from GeraeteFamilie, a different column from the
            // GeraeteCodierung read in MakeGridForModbusItem, and it also has to hold a short.
            short iFamilyID = (short)dr["GeraeteFamilie"];

			// Family types 12, 10 and 16 get the array variant of the canonical-type combo. The
			// style must be set before SetCellToCombolistItem maps the value.
			if (IFCTYPE.GetFamilyType(iFamilyID) == 12
				|| IFCTYPE.GetFamilyType(iFamilyID) == 10
				|| IFCTYPE.GetFamilyType(iFamilyID) == 16)
            {
                c1FG.SetCellStyle((c1FG.Rows.Count - 1), 1, c1FG.Styles["ComboCanonialWithArray"]);
            }
            else
            {
                c1FG.SetCellStyle((c1FG.Rows.Count - 1), 1, c1FG.Styles["ComboCanonial"]);
            }

            SetCellToCombolistItem((c1FG.Rows.Count - 1), 1);

        }


        private void SetGridWithAlarms(DataRow dr)
        {
            MakeNode((string)(res.GetString("ALARM_TREE")), 0, false);

            AddToRow((string)(res.GetString("SW_ALARM")), "Softwarealarme", (string)(res.GetString("SW_ALARM_INFO")), dr, true);

            AddToRow((string)(res.GetString("HYSTERESE")), "Alarmhysterese", (string)(res.GetString("HYSTERESE_INFO")), dr, true);

            // Each of the four limit nodes, LoLo, Lo, Hi and HiHi, sits one level below the alarm
            // node and repeats the same four rows: activate, value, text and bit.
            MakeNode((string)(res.GetString("LOLO_TREE")), 1, false);
            AddToRow((string)(res.GetString("LIMIT_ACTIV")), "LimitLoLoAktivieren", (string)(res.GetString("LIMIT_ACTIV_INFO")), dr, true);
            AddToRow((string)(res.GetString("LIMIT_VALUE")), "LimitLoLo", (string)(res.GetString("LIMIT_LOLO_INFO")), dr, true);
            AddToRow((string)(res.GetString("LIMIT_TEXT")), "AlarmtextLoLo", (string)(res.GetString("TEXT_LOLO_INFO")), dr, true);
            AddToRow((string)(res.GetString("LIMIT_BIT")), "LoLoAlrBit", (string)(res.GetString("BIT_LOLO_INFO")), dr, true);
            c1FG.SetCellStyle((c1FG.Rows.Count - 1), 1, c1FG.Styles["SelectButton"]);

            MakeNode((string)(res.GetString("LO_TREE")), 1, false);
            AddToRow((string)(res.GetString("LIMIT_ACTIV")), "LimitLoAktivieren", (string)(res.GetString("LIMIT_ACTIV_INFO")), dr, true);
            AddToRow((string)(res.GetString("LIMIT_VALUE")), "LimitLo", (string)(res.GetString("LIMIT_LO_INFO")), dr, true);
            AddToRow((string)(res.GetString("LIMIT_TEXT")), "AlarmtextLo", (string)(res.GetString("TEXT_LO_INFO")), dr, true);
            AddToRow((string)(res.GetString("LIMIT_BIT")), "LoAlrBit", (string)(res.GetString("BIT_LO_INFO")), dr, true);
            c1FG.SetCellStyle((c1FG.Rows.Count - 1), 1, c1FG.Styles["SelectButton"]);

            MakeNode((string)(res.GetString("HI_TREE")), 1, false);
            AddToRow((string)(res.GetString("LIMIT_ACTIV")), "LimitHiAktivieren", (string)(res.GetString("LIMIT_ACTIV_INFO")), dr, true);
            AddToRow((string)(res.GetString("LIMIT_VALUE")), "LimitHi", (string)(res.GetString("LIMIT_HI_INFO")), dr, true);
            AddToRow((string)(res.GetString("LIMIT_TEXT")), "AlarmtextHi", (string)(res.GetString("TEXT_HI_INFO")), dr, true);
            AddToRow((string)(res.GetString("LIMIT_BIT")), "HiAlrBit", (string)(res.GetString("BIT_HI_INFO")), dr, true);
            c1FG.SetCellStyle((c1FG.Rows.Count - 1), 1, c1FG.Styles["SelectButton"]);

            MakeNode((string)(res.GetString("HIHI_TREE")), 1, false);
            AddToRow((string)(res.GetString("LIMIT_ACTIV")), "LimitHiHiAktivieren", (string)(res.GetString("LIMIT_ACTIV_INFO")), dr, true);
            AddToRow((string)(res.GetString("LIMIT_VALUE")), "LimitHiHi", (string)(res.GetString("LIMIT_HIHI_INFO")), dr, true);
            AddToRow((string)(res.GetString("LIMIT_TEXT")), "AlarmtextHiHi", (string)(res.GetString("TEXT_HIHI_INFO")), dr, true);
            AddToRow((string)(res.GetString("LIMIT_BIT")), "HiHiAlrBit", (string)(res.GetString("BIT_HIHI_INFO")), dr, true);
            c1FG.SetCellStyle((c1FG.Rows.Count - 1), 1, c1FG.Styles["SelectButton"]);

        }


        private void SetGridWithHistory(DataRow dr)
        {

            MakeNode((string)(res.GetString("HIS_TREE")), 0, false);

            AddToRow((string)(res.GetString("DEADBAND")), "Datenreduktion", (string)(res.GetString("DEADBAND_INFO")), dr, true);

            AddToRow((string)(res.GetString("HISGROUP")), "Historiengruppe", (string)(res.GetString("HISGROUP_INFO")), dr, true);
            c1FG.SetCellStyle((c1FG.Rows.Count - 1), 1, c1FG.Styles["SelectButton"]);


        }


        /// <summary>
        /// Empty, so the call at the end of MakeGridForModbusItem adds no rows.
        /// </summary>
        private void SetGridWithViewer(DataRow dr)
        {

        }


        /// <summary>
        /// Replaces a cell's value with the matching ComboList text. It returns unchanged when the
        /// cell has no value, no style or a blank combo list.
        /// </summary>
        private void SetCellToCombolistItem(int row, int col)
        {
            if (c1FG[row, col] == null)
            {
                return;
            }

            CellRange tmpCr = c1FG.GetCellRange(row, col, row, col);
            if (tmpCr.Style == null)
            {
                return;
            }
            

            if (tmpCr.Style.ComboList.Trim() == "")
            {
                return;
            }


            // Style.UserData, when set, holds the int codes in the same order as the ComboList
            // entries. Without it the array is {0}, so 0 maps to the first entry and every other
            // number ends on the last entry.
            int[] iOrigValues = new int[1];
            if (tmpCr.Style.UserData != null)
            {
                iOrigValues = (int[])tmpCr.Style.UserData;
            }


            string strTmp = tmpCr.Style.ComboList;

            string[] strCombollist = strTmp.Split('|');
            if (strCombollist.Length < 1)
            {
                return;
            }

            string strCellValue = c1FG[row, col].ToString();
            // The numeric branch is taken only when the trimmed text starts with a digit, so "-3"
            // takes the text branch. A value such as "12a" passes this test, and Convert.ToInt32
            // then throws FormatException.
            if (strCellValue != null && strCellValue != "" && Char.IsNumber(strCellValue.Trim(), 0) == true)
            {
                //Zahl im Grid, wir schreiben den entsprechenden Text
                Int32 iCellInt = Convert.ToInt32(strCellValue.Trim(), 10);
                // Example: ComboList "A|B|C" with UserData {0, 1, 5}. A cell value of 5 becomes
                // "C" and 1 becomes "B"; 7 matches nothing and also becomes "C". The code's
                // position selects the combo entry at the same index.
                for (int i = 0; i < iOrigValues.Length; i++)
                {
                    if (iOrigValues[i] == iCellInt)
                    {
                        c1FG[row, col] = strCombollist[i];
                        return;
                    }
                }

                //wir übernehmen den letzten Wert in der Box
                c1FG[row, col] = strCombollist[strCombollist.Length - 1];
            }
            else
            {
                //Text im Grid
                foreach (string itemList in strCombollist)
                {
                    // Text branch: the trimmed texts are compared case-sensitively. A match stores
                    // the trimmed text; no match falls back to the first entry, so "b" becomes
                    // "A", and an empty cell does too unless some entry trims to empty.
                    if (itemList.Trim().CompareTo(strCellValue.Trim()) == 0)
                    {
                        c1FG[row, col] = strCellValue.Trim();
                        return;
                    }
                }
                //erster wert in der Combobox
                c1FG[row, col] = strCombollist[0];
                return;
            }
        }
    }
}
