/*
 * Fills and reshapes the parameter grid c1FG according to a protocol type byte. The MakeGridFor...
 * methods add labelled rows bound to DataRow columns through AddToRow, then give some of the new
 * cells a combo list by pairing c1FG.SetCellStyle with SetCellToCombolistItem on the same cell.
 * The two SetValues... methods work on cells already in the grid: they choose the protocol and
 * communication list styles and hide or show the cells that follow. Row and column positions are
 * computed as offsets, so they stay right only while the order of the AddToRow calls and the
 * targeted layout are kept.
 */
using System;
using System.Windows.Forms;
using System.Xml.XPath;
using C1.Win.C1FlexGrid;
using TordeVel;

namespace GardeRen
{
    public partial class ConfigFG
    {
        #region Make grid: ComPara, PbusPara, Arithm, ISO1745, DDE, OPC, Profibus
        // Wird aufgerufen, wenn die Para.-Funktion ausgewählt wird. Hier wird abhängig vom Protokoll die Grid gefüllt.
        private void MakeGridForComPara(System.Data.DataRow dr, byte protType)
        {
            // With baseRow fixed at 0, the styling below assumes the five rows added next land at
            // indices 1 to 5, so only row 0 may exist before this call.
            int baseRow = 0;
            // The order of these five calls fixes the offsets used below: ComPort +1, Baudrate +2,
            // Parity +3, Datenbits +4, Stopbits +5.
            AddToRow(res.GetString("COMPORT"), "ComPort", res.GetString("COMPORT_INFO"), dr, true);
            AddToRow(res.GetString("BAUD"), "Baudrate", res.GetString("BAUDRATE_INFO"), dr, true);
            AddToRow(res.GetString("PARITY"), "Parity", res.GetString("Parity_INFO"), dr, true);
            AddToRow(res.GetString("DATABITS"), "Datenbits", res.GetString("DATABITS_INFO"), dr, true);
            AddToRow(res.GetString("STOPBITS"), "Stopbits", res.GetString("STOPBITS_INFO"), dr, true);
            // Only protocol type 5 gets the Modbus port and baud lists; every other value, unknown
            // ones included, gets the ISO1745 lists. The Parity, Databits and Stopbits lists do
            // not depend on the protocol.
            if (protType != 5)
            {
                c1FG.SetCellStyle(baseRow + 1, 1, c1FG.Styles["ISO1745Coms"]); // Comport
                // Each style is followed by SetCellToCombolistItem on the same cell, and the pairs
                // follow the row order of the AddToRow calls above.
                SetCellToCombolistItem(baseRow + 1, 1);
                c1FG.SetCellStyle(baseRow + 2, 1, c1FG.Styles["ISO1745Baud"]); // Baudrate
                SetCellToCombolistItem(baseRow + 2, 1);
            }
            else
            {
                c1FG.SetCellStyle(baseRow + 1, 1, c1FG.Styles["ModbusComs"]); // Comport
                SetCellToCombolistItem(baseRow + 1, 1);
                c1FG.SetCellStyle(baseRow + 2, 1, c1FG.Styles["ModbusBaud"]); // Baudrate
                SetCellToCombolistItem(baseRow + 2, 1);
            }

            c1FG.SetCellStyle(baseRow + 3, 1, c1FG.Styles["Parity"]); // Parity
            SetCellToCombolistItem(baseRow + 3, 1);
            c1FG.SetCellStyle(baseRow + 4, 1, c1FG.Styles["Databits"]); // Databits
            SetCellToCombolistItem(baseRow + 4, 1);
            c1FG.SetCellStyle(baseRow + 5, 1, c1FG.Styles["Stopbits"]); // Stopbits
            SetCellToCombolistItem(baseRow + 5, 1);
            // The height is a fixed value for every protocol and does not follow the row count.
            c1FG.Height = 132;
        }

        private void MakeGridForPbusPara(System.Data.DataRow dr, byte protType)
        {
            int baseRow = 0;
            AddToRow(res.GetString("PB_BOARD"), "Nr", res.GetString("PB_BOARD_INFO"), dr, true);
            // Rows.Count - 1 is the index of the board row just added, so baseRow + 1 and baseRow
            // + 2 address the memory and bus format rows added next. Example: if rows 0 and 1
            // already exist, the board row is 2, memory format 3 and bus format 4.
            baseRow = c1FG.Rows.Count - 1;
            AddToRow(res.GetString("MEMFORMAT"), "Speicherformat", res.GetString("MEMFORMAT_INFO"), dr, true);
            AddToRow(res.GetString("BUSFORMAT"), "Busformat", res.GetString("BUSFORMAT_INFO"), dr, true);
            // The Offset row is added only for types 4 and 17. It comes after the two format rows,
            // so their offsets from baseRow are the same with or without it, but the Hersteller
            // row moves down by one.
            if ((protType == 4) || (protType == 17))
            {
                AddToRow(res.GetString("OFFSET"), "Offset", res.GetString("OFFSET_INFO"), dr, true);
            }
            AddToRow(res.GetString("SUPPLIER"), "Hersteller", res.GetString("SUPPLIER_INFO"), dr, true);
            c1FG.SetCellStyle(baseRow + 1, 1, c1FG.Styles["ProfibusMemformat"]);
            SetCellToCombolistItem(baseRow + 1, 1);
            c1FG.SetCellStyle(baseRow + 2, 1, c1FG.Styles["ProfibusBusformat"]);
            SetCellToCombolistItem(baseRow + 2, 1);
            // The height is 110 whether or not the Offset row was added.
            c1FG.Height = 110;
        }
        #endregion

        #region MakeVisible/Invisible
        // Hier werden abhängig vom angewählten Protokoll die Felder neu ein- bzw. ausgeblendet
        private void MakeVisibleOrInvisible(int startRow, int endRow, bool bVisible)
        {
            // Both bounds are inclusive, so (row + 4, row + 8) touches five rows; when startRow is
            // greater than endRow the loop does nothing.
            for (int i = startRow; i <= endRow; i++)
            {
                c1FG.Rows[i].Visible = bVisible;
            }
        }

        private void MakeCellsVisibleOrInvisible(int row, int startCol, int endCol, bool bVisible)
        {
            for (int i = startCol; i <= endCol; i++)
            {
                // Each cell from startCol through endCol gets the Invisible style, replacing any
                // style set on it earlier.
                c1FG.SetCellStyle(row, i, c1FG.Styles["Invisible"]);
            }
        }
        #endregion

        #region SetValuesInComboBoxes: ComPara, PbusPara, Arithm, ISO1745, DDE, OPC, Profibus
        // Hier werden die Strings für die Comboboxen abhängig vom ausgewählten Protokoll gesetzt.
        // Diese Methode wird aufgerufen, wenn man in der PrgEd-Maske die Para.Taste drückt.
        // Änderungen hier auch in der Methode SetColumnValuesInComboBoxes nachziehen.
        // Row, das erste Element folgend, hat die anzuwählende Protokoll im Format <numeric>|<String>.
        // Row+1 und die folgenden Elemente haben die Format <string>.
        private void SetValuesInComboBoxesForComPara(int row, int col, byte protType)
        {
            // row is the protocol cell and row + 1 the communication cell. Rows row + 3 to row + 8
            // are shown or hidden per protocol, and row + 2 is never touched. Each case sets only
            // the rows it names, so rows it leaves out keep whatever visibility an earlier call
            // gave them.
            switch (protType)
            {
                case 0: // ISO kein Bus
                case 1: // ISO Slave
                case 2: // ISO Master
                    c1FG.SetCellStyle(row    , col, c1FG.Styles["ISO1745Prot"]);
                    SetCellToCombolistItem(row    , col);
                    c1FG.SetCellStyle(row + 1, col, c1FG.Styles["ISO1745Coms"]);
                    SetCellToCombolistItem(row + 1, col);
                    // ISO serial types hide row + 4 to row + 8 and leave row + 3 as it was.
                    MakeVisibleOrInvisible(row + 4, row + 8, false);
                    break;
                case 3: // ISO Ethernet
                    c1FG.SetCellStyle(row    , col, c1FG.Styles["ISO1745Prot"]);
                    SetCellToCombolistItem(row    , col);
                    c1FG.SetCellStyle(row + 1, col, c1FG.Styles["EthernetComs"]);
                    SetCellToCombolistItem(row + 1, col);
                    // The Ethernet variants (3, 6, 8, 15) all show row + 3 to row + 5 and hide row
                    // + 6 to row + 8. They differ only in the protocol list style.
                    MakeVisibleOrInvisible(row + 3, row + 5, true );
                    MakeVisibleOrInvisible(row + 6, row + 8, false);
                    break;
                case 5: // Modbus Master
                    c1FG.SetCellStyle(row    , col, c1FG.Styles["ModbusProt"]);
                    SetCellToCombolistItem(row    , col);
                    c1FG.SetCellStyle(row + 1, col, c1FG.Styles["ModbusComs"]);
                    SetCellToCombolistItem(row + 1, col);
                    MakeVisibleOrInvisible(row + 4, row + 8, false);
                    break;
                case 7: // Modbus Buskoppler
                    c1FG.SetCellStyle(row    , col, c1FG.Styles["ModbusProtBK"]);
                    SetCellToCombolistItem(row    , col);
                    c1FG.SetCellStyle(row + 1, col, c1FG.Styles["BuskopplerComs"]);
                    SetCellToCombolistItem(row + 1, col);
                    // The bus coupler shows only row + 6 of the range. Example: with row = 10, row
                    // 16 becomes visible, rows 14, 15, 17 and 18 are hidden, and row 13 is left
                    // unchanged.
                    MakeVisibleOrInvisible(row + 6, row + 6 , true );
                    MakeVisibleOrInvisible(row + 4, row + 5 , false);
                    MakeVisibleOrInvisible(row + 7, row + 8 , false);
                    break;
                case 8: // Modbus TCP Gateway
                    c1FG.SetCellStyle(row    , col, c1FG.Styles["ModbusProtTCPGateway"]);
                    SetCellToCombolistItem(row    , col);
                    c1FG.SetCellStyle(row + 1, col, c1FG.Styles["EthernetComs"]);
                    SetCellToCombolistItem(row + 1, col);
                    MakeVisibleOrInvisible(row + 3, row + 5, true );
                    MakeVisibleOrInvisible(row + 6, row + 8, false);
                    break;
                case 15: // Modbus TCP
                    c1FG.SetCellStyle(row    , col, c1FG.Styles["ModbusProtTCP"]);
                    SetCellToCombolistItem(row    , col);
                    c1FG.SetCellStyle(row + 1, col, c1FG.Styles["EthernetComs"]);
                    SetCellToCombolistItem(row + 1, col);
                    MakeVisibleOrInvisible(row + 3, row + 5, true );
                    MakeVisibleOrInvisible(row + 6, row + 8, false);
                    break;
                case 6: // Modbus Ethernet
                    // Modbus Ethernet uses the same ModbusProt list as the serial Modbus master
                    // here, while the column version uses ModbusProtETH.
                    c1FG.SetCellStyle(row    , col, c1FG.Styles["ModbusProt"]);
                    SetCellToCombolistItem(row    , col);
                    c1FG.SetCellStyle(row + 1, col, c1FG.Styles["EthernetComs"]);
                    SetCellToCombolistItem(row + 1, col);
                    MakeVisibleOrInvisible(row + 3, row + 5, true );
                    MakeVisibleOrInvisible(row + 6, row + 8, false);
                    break;
                case 9: // Profibus Master
				// Master and slave share one style pair, so both get the same protocol and port
				// lists.
				case 18: // Profibus Slave
                    c1FG.SetCellStyle(row    , col, c1FG.Styles["ProfibusProt"]);
                    SetCellToCombolistItem(row    , col);
                    c1FG.SetCellStyle(row + 1, col, c1FG.Styles["ProfibusComs"]);
                    SetCellToCombolistItem(row + 1, col);
                    MakeVisibleOrInvisible(row + 4, row + 8, false);
                    break;
				// The mixed ISO/Profibus types get a combined protocol list together with the
				// Profibus port list.
				case 4: // Master ISO/ Slave Profibus
				case 17: // Slave ISO / Master Profibus
                    c1FG.SetCellStyle(row    , col, c1FG.Styles["ISO1745_ProfibusProt"]);
                    SetCellToCombolistItem(row    , col);
                    c1FG.SetCellStyle(row + 1, col, c1FG.Styles["ProfibusComs"]);
                    SetCellToCombolistItem(row + 1, col);
                    MakeVisibleOrInvisible(row + 4, row + 8, false);
                    break;
                case 10: // Arithmetisches Formel
                    // Arithmetic sets only the protocol cell and hides everything from row + 1 to
                    // row + 8, the communication row included.
                    c1FG.SetCellStyle(row    , col, c1FG.Styles["Arithmetic"]);
                    SetCellToCombolistItem(row, col);
                    MakeVisibleOrInvisible(row + 1, row + 8, false);
                    break;
                case 12: // OPC
                case 16: // OPC lokal
                    c1FG.SetCellStyle(row    , col, c1FG.Styles["OPCServer"]);
                    SetCellToCombolistItem(row, col);
                    // OPC is the only case that shows row + 7 and row + 8, after it hides row + 1
                    // to row + 6.
                    MakeVisibleOrInvisible(row + 1, row + 6 , false);
                    MakeVisibleOrInvisible(row + 7, row + 8 , true);
                    break;
                // These types, and any value not listed, change neither styles nor visibility, so
                // the grid stays as the previous call left it.
                case 11: // DDE
                case 13: // Print
                case 14: // Drucken
                    break;
                default: break;
            }
        }

        // Hier werden die Strings für die Comboboxen Spaltenweise im Grid abhängig vom ausgewählten Protokoll gesetzt.
        // Dies ist für COPA-XS-Editor mit 6 Parameterspalten notwendig.
        // Änderungen hier auch in der Methode SetValuesInComboBoxes nachziehen.
        // Row+1 und die folgenden Elemente haben die Format <string>.
        private void SetColumnValuesInComboBoxesForComPara(int row, int col, byte protType)
        {
            // Lays out the same protocol choice across one row. col holds the protocol list and
            // col + 1 the communication list, and most cases set col + 3 to col + 5 to Invisible;
            // col + 2 is never touched. No case restores a cell that has the Invisible style.
            switch (protType)
            {
                case 0: // ISO kein Bus
                case 1: // ISO Slave
                case 2: // ISO Master
                    // The ISO serial types and Modbus master (5) leave col + 3 to col + 5 as they
                    // were.
                    c1FG.SetCellStyle(row    , col    , c1FG.Styles["ISO1745Prot"]);
                    SetCellToCombolistItem(row, col);
                    c1FG.SetCellStyle(row    , col + 1, c1FG.Styles["ISO1745Coms"]);
                    SetCellToCombolistItem(row, col + 1);
                    break;
                case 3: // ISO Ethernet
                    // Unlike the row version, Ethernet types 3 and 6 use their own ETH protocol
                    // lists here.
                    c1FG.SetCellStyle(row    , col    , c1FG.Styles["ISO1745ProtETH"]);
                    SetCellToCombolistItem(row, col);
                    c1FG.SetCellStyle(row    , col + 1, c1FG.Styles["EthernetComs"]);
                    SetCellToCombolistItem(row, col + 1);
                    MakeCellsVisibleOrInvisible(row, col + 3, col + 5, false);
                    break;
                case 5: // Modbus Master
                    c1FG.SetCellStyle(row    , col    , c1FG.Styles["ModbusProt"]);
                    SetCellToCombolistItem(row, col);
                    c1FG.SetCellStyle(row    , col + 1, c1FG.Styles["ModbusComs"]);
                    SetCellToCombolistItem(row, col + 1);
                    break;
                case 7: // Modbus Buskoppler
                    c1FG.SetCellStyle(row    , col    , c1FG.Styles["ModbusProtBK"]);
                    SetCellToCombolistItem(row, col);
                    c1FG.SetCellStyle(row    , col + 1, c1FG.Styles["BuskopplerComs"]);
                    SetCellToCombolistItem(row, col + 1);
                    MakeCellsVisibleOrInvisible(row, col + 3, col + 5, false);
                    break;
                case 8: // Modbus TCP Gateway
                    c1FG.SetCellStyle(row    , col    , c1FG.Styles["ModbusProtTCPGateway"]);
                    SetCellToCombolistItem(row, col);
                    c1FG.SetCellStyle(row    , col + 1, c1FG.Styles["EthernetComs"]);
                    SetCellToCombolistItem(row, col + 1);
                    MakeCellsVisibleOrInvisible(row, col + 3, col + 5, false);
                    break;
                case 15: // Modbus TCP
                    c1FG.SetCellStyle(row    , col    , c1FG.Styles["ModbusProtTCP"]);
                    SetCellToCombolistItem(row, col);
                    c1FG.SetCellStyle(row    , col + 1, c1FG.Styles["EthernetComs"]);
                    SetCellToCombolistItem(row, col + 1);
                    MakeCellsVisibleOrInvisible(row, col + 3, col + 5, false);
                    break;
                case 6: // Modbus Ethernet
                    c1FG.SetCellStyle(row    , col    , c1FG.Styles["ModbusProtETH"]);
                    SetCellToCombolistItem(row, col);
                    c1FG.SetCellStyle(row    , col + 1, c1FG.Styles["EthernetComs"]);
                    SetCellToCombolistItem(row, col + 1);
                    MakeCellsVisibleOrInvisible(row, col + 3, col + 5, false);
                    break;
				case 4: // Master ISO/ Slave Profibus
				case 17: // Slave ISO / Master Profibus
                    c1FG.SetCellStyle(row    , col    , c1FG.Styles["ISO1745_ProfibusProt"]);
                    SetCellToCombolistItem(row, col);
                    c1FG.SetCellStyle(row    , col + 1, c1FG.Styles["ProfibusComs"]);
                    SetCellToCombolistItem(row, col + 1);
                    MakeCellsVisibleOrInvisible(row, col + 3, col + 5, false);
                    break;
                case 9: // Profibus Master
				case 18: // Profibus Slave
                    c1FG.SetCellStyle(row    , col    , c1FG.Styles["ProfibusProt"]);
                    SetCellToCombolistItem(row, col);
                    c1FG.SetCellStyle(row    , col + 1, c1FG.Styles["ProfibusComs"]);
                    SetCellToCombolistItem(row, col + 1);
                    MakeCellsVisibleOrInvisible(row, col + 3, col + 5, false);
                    break;
                case 10: // Arithmetisches Formel
                    c1FG.SetCellStyle(row    , col    , c1FG.Styles["Arithmetic"]);
                    SetCellToCombolistItem(row, col);
                    // Arithmetic also gets a communication list at col + 1 here, while the row
                    // version hides that row.
                    c1FG.SetCellStyle(row    , col + 1, c1FG.Styles["ArithmComs"]);
                    SetCellToCombolistItem(row, col + 1);
                    MakeCellsVisibleOrInvisible(row, col + 3, col + 5, false);
                    break;
                case 12: // OPC
                case 16: // OPC lokal
                    c1FG.SetCellStyle(row    , col    , c1FG.Styles["OPCServer"]);
                    SetCellToCombolistItem(row    , col);
                    // OPC gets a communication list at col + 1 and hides col + 3 to col + 5, while
                    // the row version shows its last two rows.
                    c1FG.SetCellStyle(row    , col + 1, c1FG.Styles["OPCComs"]);
                    SetCellToCombolistItem(row, col + 1);
                    MakeCellsVisibleOrInvisible(row    , col + 3, col + 5, false);
                    break;
                case 11: // DDE
                case 13: // Print
                case 14: // Drucken
                    break;        
                default: break;
            }
        }


        // Hier wird die Arithmetische Gridmaske aufgebaut
        private void MakeGridForArithmItem(System.Data.DataRow dr)
        {
            // Arithmetic items get only the shared sections and no device configuration node. The
            // call order sets the order of the sections in the grid.
            SetGridWithGenerals(dr);
            SetGridWithRange(dr);
            SetGridWithMeasFields(dr);
            SetGridWithGraficFields(dr);
            SetGridWithFunctions(dr);
            SetGridWithAccess(dr);
            SetGridWithAlarms(dr);
            SetGridWithHistory(dr);
            SetGridWithViewer(dr);
        }

        // Hier wird die ISO1745 Gridmaske aufgebaut
        private void MakeGridForISO1745Item(System.Data.DataRow dr)
        {
            SetGridWithGenerals(dr);
            SetGridWithRange(dr);
            SetGridWithMeasFields(dr);
            SetGridWithGraficFields(dr);
            SetGridWithFunctions(dr);
            // The device section sits between the functions and access sections, where the OPC and
            // Profibus builders also put it.
            MakeNode(res.GetString("DEVCONF_TREE"),       0, true);
            // FB_NO and F_NO map to DeviceParameter1 and DeviceParameter2. The code row binds
            // DeviceParameter3ISO rather than DeviceParameter3.
            AddToRow(res.GetString("FB_NO"),       "DeviceParameter1"   , res.GetString("FB_NO_INFO"   ), dr, true);
            AddToRow(res.GetString("F_NO"),        "DeviceParameter2"   , res.GetString("F_NO_INFO"    ), dr, true);
            AddToRow(res.GetString("CODE"),        "DeviceParameter3ISO", res.GetString("CODE_INFO"    ), dr, true);
            AddToRow(res.GetString("FORMAT"),      "DeviceParameter4"   , res.GetString("B1_FORMAT_INFO"), dr, true);
            // Rows.Count - 1 addresses the format row only because the style is set right after
            // its AddToRow call. If the next AddToRow ran first, the B1_POS row would get the
            // format list.
            c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["ISO1745FORMAT"]);
            SetCellToCombolistItem(c1FG.Rows.Count - 1, 1);
            AddToRow(res.GetString("B1_POS"),      "DeviceParameter5"   , res.GetString("B1_POS_INFO"   ), dr, true);
            AddToRow(res.GetString("BITNO"),       "BitNr"              , res.GetString("BITNO_INFO"    ), dr, true);
            SetGridWithAccess(dr);
            SetGridWithAlarms(dr);
            SetGridWithHistory(dr);
            SetGridWithViewer(dr);
        }

        // Hier wird die OPC und die DDE Gridmaske aufgebaut
        private void MakeGridForOPCItem(System.Data.DataRow dr)
        {
            SetGridWithGenerals(dr);
            SetGridWithRange(dr);
            SetGridWithMeasFields(dr);
            SetGridWithGraficFields(dr);
            SetGridWithFunctions(dr);
            MakeNode(res.GetString("DEVCONF_TREE"),       0, true);
            // OPC and DDE items get only the bit number in their device section.
            AddToRow(res.GetString("BITNO"),       "BitNr"              , res.GetString("BITNO_INFO"    ), dr, true);
            SetGridWithAccess(dr);
            SetGridWithAlarms(dr);
            SetGridWithHistory(dr);
            SetGridWithViewer(dr);
        }

        // Hier wird die Profibus Gridmaske aufgebaut
        private void MakeGridForProfibusItem(System.Data.DataRow dr)
        {
            SetGridWithGenerals(dr);
            SetGridWithRange(dr);
            SetGridWithMeasFields(dr);
            SetGridWithGraficFields(dr);
            SetGridWithFunctions(dr);
            MakeNode(res.GetString("DEVCONF_TREE"),       0, true);
            // Profibus uses DeviceParameter1 for the memory address and DeviceParameter4 and
            // DeviceParameter5 for format and decimals. Its format and decimals rows take their
            // info texts from MB_ keys.
            AddToRow(res.GetString("MEMADDR"),    "DeviceParameter1"   , res.GetString("PB_MEMADDR_INFO"), dr, true);
            AddToRow(res.GetString("FORMAT"),     "DeviceParameter4"   , res.GetString("MB_FORMAT_INFO"), dr, true);
            // This follows the ISO1745 pattern: the last row is the format row added just above,
            // so the style must come before the next AddToRow.
            c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["PROFIBUSFORMAT"]);
            SetCellToCombolistItem(c1FG.Rows.Count - 1, 1);
            AddToRow(res.GetString("MB_DECIMALS"), "DeviceParameter5" , res.GetString("MB_DECIMALS_INFO" ), dr, true);
            AddToRow(res.GetString("BITNO"),       "BitNr"              , res.GetString("BITNO_INFO"    ), dr, true);
            SetGridWithAccess(dr);
            SetGridWithAlarms(dr);
            SetGridWithHistory(dr);
            SetGridWithViewer(dr);
        }
        #endregion
    }
}
