/*
 * Keeps the programmer records of the configuration designer in step with its grids, using one
 * DataTable per device family: m_ProgDT for ISO 1745 devices, m_ProgDTKS108 for KS108, and
 * m_ProgDT350x for the 350x and 808 devices. Selecting a row in C1FG_Prog calls
 * ReadProgrammerToFlexGrid, which fills c1FG1 with that programmer's values and, except for KS108,
 * builds the button grid c1FG3. A click on a c1FG3 button opens an editor dialog, and an OK result
 * marks the project as changed. Cell edits flow back into the matching table through the AfterEdit
 * methods. Copy and delete act on the table chosen by m_ActiveDeviceType, and m_bReadToFgIsActiv
 * is shared so that selection events are ignored while a grid is being rebuilt.
 */
using System;


using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Windows.Forms; 


using C1.C1Excel;
using C1.Win.C1FlexGrid;
using C1.Win.C1Chart;
using SortedObject = C1.Win.C1FlexGrid.SortedList;
using TordeVel;

namespace GardeRen
{
    public partial class ConfigDesigner : Form
    {
        #region Programmer ---------------------------------------------------------------------------
        // Programmer AfterEdit
        private void AfterEditProgrammer(int nPid, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            // Writes an edited C1FG_Prog cell back into the m_ProgDT row whose Prog_ID equals
            // nPid. The grid column's Name is used as the DataTable column name, so the two must
            // match. An unknown name, or a value the column type rejects, makes the DataRow
            // indexer throw; the catch only reports it. With no matching row, or a column that has
            // no name, nothing changes. If several rows share the id, only the first one after
            // sorting by Prog_ID is updated.
            try
            {
                // ändern der Zelleninhalt in der Datatable 
                int r = e.Row;
                int c = e.Col;
                string selFilt = "Prog_ID = " + nPid.ToString();
                DataRow[] foundRows = m_ProgDT.Select(selFilt, "Prog_ID");
                if ((foundRows != null) && (foundRows.Length > 0))
                {
                    DataRow selectedRows = foundRows[0];
                    string szcol = C1FG_Prog.Cols[c].Name;
                    if (!string.IsNullOrEmpty(szcol))
                    {
                        // Checkbox cells are stored as booleans. For a cell without a checkbox,
                        // GetCellCheck reports neither Checked nor Unchecked, so the raw cell
                        // value is stored instead.
                        CheckEnum ck = C1FG_Prog.GetCellCheck(r, c);
                        if (ck == CheckEnum.Checked)
                            selectedRows[szcol] = true;
                        else if (ck == CheckEnum.Unchecked)
                            selectedRows[szcol] = false;
                        else
                            selectedRows[szcol] = C1FG_Prog[r, c];
                    }
                }
            }
            catch (Exception exc)
            {
                MESSAGE.Exception(exc.Message);
            }
        }

        // AfterEdit
        private void AfterEditProgrammerKS108(int nPid, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            // Same write-back as AfterEditProgrammer, but the target is m_ProgDTKS108. The edited
            // value is still read from C1FG_Prog.
            try
            {
                // ändern der Zelleninhalt in der Datatable 
                int r = e.Row;
                int c = e.Col;
                string selFilt = "Prog_ID = " + nPid.ToString();
                DataRow[] foundRows = m_ProgDTKS108.Select(selFilt, "Prog_ID");
                if ((foundRows != null) && (foundRows.Length > 0))
                {
                    DataRow selectedRows = foundRows[0];
                    string szcol = C1FG_Prog.Cols[c].Name;
                    if (!string.IsNullOrEmpty(szcol))
                    {
                        CheckEnum ck = C1FG_Prog.GetCellCheck(r, c);
                        if (ck == CheckEnum.Checked)
                            selectedRows[szcol] = true;
                        else if (ck == CheckEnum.Unchecked)
                            selectedRows[szcol] = false;
                        else
                         selectedRows[szcol] = C1FG_Prog[r, c];
                    }
                }
            }
            catch (Exception exc)
            {
                MESSAGE.Exception(exc.Message);
            }
        }

        // AfterEdit350x

        private void AfterEditProgrammer350x(int nPid, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            // Same write-back as AfterEditProgrammer, but the target is m_ProgDT350x. The cell is
            // still read from C1FG_Prog, and the grid column name must exist in that table.
            try
            {
                // ändern der Zelleninhalt in der Datatable 
                int r = e.Row;
                int c = e.Col;
                string selFilt = "Prog_ID = " + nPid.ToString();
                DataRow[] foundRows = m_ProgDT350x.Select(selFilt, "Prog_ID");
                if ((foundRows != null) && (foundRows.Length > 0))
                {
                    DataRow selectedRows = foundRows[0];
                    string szcol = C1FG_Prog.Cols[c].Name;
                    if (!string.IsNullOrEmpty(szcol))
                    {
                        CheckEnum ck = C1FG_Prog.GetCellCheck(r, c);
                        if (ck == CheckEnum.Checked)
                            selectedRows[szcol] = true;
                        else if (ck == CheckEnum.Unchecked)
                            selectedRows[szcol] = false;
                        else
                            selectedRows[szcol] = C1FG_Prog[r, c];
                    }
                }

            }
            catch (Exception exc)
            {
                MESSAGE.Exception(exc.Message);
            }
        }

        private void C1FG_Prog_AfterSelChange(object sender, C1.Win.C1FlexGrid.RangeEventArgs e)
        {

            // ReadProgrammerToFlexGrid sets this flag while it rebuilds the grids, so selection
            // changes raised during that work are ignored instead of starting a nested rebuild.
            if (m_bReadToFgIsActiv)
                return;

            // A negative id means the selected row holds no programmer. In that case delete and
            // copy are disabled, and the grids are left as they are.
            short nPid = cfgFG4.GetProgID(e);
            if (nPid >= 0)
            {
                
                // Both branches make the same call; the row index r1 lets ReadProgrammerToFlexGrid
                // read the device counts from cfgFG4 for that row.
                if (m_ActiveDeviceType == DEVICETYPE.KS108)
                {
                    ReadProgrammerToFlexGrid(nPid, (int)e.NewRange.r1);
                    // kein SubPro fuer die KS108 (Wischer)
                }
                else
                {
                    ReadProgrammerToFlexGrid(nPid, (int)e.NewRange.r1);
                }

                m_c1FG1Mode = 0x2;
                // Widens the right panel to the right edge of c1FG1's last column plus a 30 pixel
                // margin, so the freshly filled grid fits without clipping.
                RightPN.Width = c1FG1.Cols[c1FG1.Cols.Count - 1].Right + 30;
                DelProgrammerMI.Enabled = true;
                CopyProgrammerMI.Enabled = true;
            }
            else
            {
                DelProgrammerMI.Enabled = false;
                CopyProgrammerMI.Enabled = false;
            }
        }

        private void ReadProgrammerToFlexGrid(short nPid, int row)
        {
            try
            {
                // Must be cleared on every exit path; the catch below also clears it, otherwise
                // C1FG_Prog_AfterSelChange would ignore every later selection.
                m_bReadToFgIsActiv = true;
                string sel = "Prog_ID = " + nPid.ToString();

                // A new ConfigProgrFG wrapper around c1FG1 is created on each call, so nothing
                // from the previously shown programmer carries over.
                cfgFG5 = new ConfigProgrFG(c1FG1, m_CultureString);

                // Both grids stay hidden while they are filled, and each branch shows only the
                // grids it has built.
                c1FG1.Visible = false;
                c1FG3.Visible = false;
         
                if (m_ActiveDeviceType == DEVICETYPE.KS108)
                {
                    // KS108 programmers get no button grid, so c1FG3 stays hidden on this path.
                    cfgFG5.SetKS108ProgrammerItemToGrid(m_ProgDTKS108, sel);

                    // Removing the handler before adding it keeps exactly one subscription,
                    // however often this method runs; removing a handler that is not attached does
                    // nothing.
                    c1FG1.CellButtonClick -= new RowColEventHandler(c1FG1_CellButtonClick);
                    c1FG1.CellButtonClick += new RowColEventHandler(c1FG1_CellButtonClick);
                    c1FG1.Visible = true;
                }
                // 350X und 808
                else if (m_ActiveDeviceType == DEVICETYPE.ET350C || m_ActiveDeviceType == DEVICETYPE.ET350C_Z || 
                         m_ActiveDeviceType == DEVICETYPE.ET350E || m_ActiveDeviceType == DEVICETYPE.ET350E_Z ||
                         m_ActiveDeviceType == DEVICETYPE.ET350R || m_ActiveDeviceType == DEVICETYPE.ET350R_Z ||
                         m_ActiveDeviceType == DEVICETYPE.ET350RE || m_ActiveDeviceType == DEVICETYPE.ET350RE_Z ||
                         m_ActiveDeviceType == DEVICETYPE.ET808)
                {
                    // This device list is written out here, while the copy and delete code chooses
                    // the same family through DEVICETYPE.CheckForEurothermDevices.
                    cfgFG5.Set350xProgrammerItemToGrid(m_ProgDT350x, sel, m_ActiveDeviceType);

                    c1FG1.CellButtonClick -= new RowColEventHandler(c1FG1_CellButtonClick);
                    c1FG1.CellButtonClick += new RowColEventHandler(c1FG1_CellButtonClick);
                    c1FG1.Visible = true;

                    // Progs/Addparameters with ButtonClick
                    short nProgCnt = cfgFG4.GetNoPrograms(row);
                    short nDevAddr = cfgFG4.GetDevAddr(row);
                    // number of additional parametrs of the selected device
                    short noAddPara = cfgFG4.GetNoAddParameters(row);

                    // The 350x/808 button grid is built from the program count, device address and
                    // additional-parameter count of the selected device row.
                    cfgFG5.MakeProgrammerButtons(c1FG3, nPid, nProgCnt, nDevAddr, noAddPara);

                    this.c1FG3.CellButtonClick -= new RowColEventHandler(this.c1FG3_CellButtonClick);
                    this.c1FG3.CellButtonClick += new RowColEventHandler(this.c1FG3_CellButtonClick);
                    c1FG3.Visible = true;
                }
                else
                {
                    // Any device type not matched above is treated as an ISO 1745 device and
                    // filled from m_ProgDT.
                    cfgFG5.SetISO1745ProgrammerItemToGrid(m_ProgDT, sel);
                    c1FG1.Visible = true;

                    // Anzahl analoger Spuren
                    short nAnalSpuren = cfgFG4.GetAnalogTracks(row);
                    // Anzahl digitaler Spuren
                    short nDigSpuren = cfgFG4.GetDigitalTracks(row);
                    //Anzahl Segmente
                    short nSegments = cfgFG4.GetNoSegments(row);
                    // Anzahl Mask. Kontr./Programmer
                    short nProgrammer = cfgFG4.GetNoPrograms(row);
                    // Geräteadresse
                    short nDevAddr = cfgFG4.GetDevAddr(row);
                    // Anzahl Zusatzparameter
                    short nAddParameter = cfgFG4.GetNoAddParameters(row);

                    // The ISO 1745 overload also receives the analog and digital track counts and
                    // the segment count, which the track and bit-text buttons need.
                    cfgFG5.MakeProgrammerButtons(c1FG3, nPid, nAnalSpuren, nDigSpuren, nSegments, nProgrammer, nDevAddr, nAddParameter);

                    this.c1FG3.CellButtonClick -= new RowColEventHandler(this.c1FG3_CellButtonClick);
                    this.c1FG3.CellButtonClick += new RowColEventHandler(this.c1FG3_CellButtonClick);
                    c1FG3.Visible = true;
                }
                m_c1FG1Mode = 0x2;
                m_bReadToFgIsActiv = false;
            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
                m_bReadToFgIsActiv = false;
            }
        }
        private void c1FG3_CellButtonClick(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            try
            {
                // für Programmer & AddParameters-Dialoge
                int row = e.Row;
                // Buttons sit in column 1, rows 0 to 3 of c1FG3. Each cell's Style.UserData holds
                // an Int16 array with the programmer id at index 0, and the other entries are read
                // by position.
                int col = e.Col;

                // Zelle untersuchen ob angestrickterButton
                if (row == 0 && col == 1)
                {
                    CellRange cr = c1FG3.GetCellRange(e.Row, e.Col);
                    // übergabe von pid,...
                    if (cr.Style.UserData != null && cr.Style.UserData.GetType() == typeof(System.Int16[]))
                    {
                        Int16[] progArr = (Int16[])cr.Style.UserData;
                        Int16 pid = progArr[0];
                        if (pid >= 0)
                        {
                            // For the row 0 button, the array length picks the dialog: more than
                            // four entries opens the program editor, exactly four opens the 350x
                            // additional-parameter editor, and fewer do nothing.
                            if (progArr.Length > 4)
                            {

                                Int16 nAnalSpuren = progArr[1];
                                Int16 nDigitSpur = progArr[2];
                                Int16 nSegment = progArr[3];
                                Int16 devAddr = progArr[4];

                                // The program dialog edits m_PRsDT in place for this pid. An OK
                                // result only enables saving and sets m_bProgDtChanged.
                                AddNewProgramsFrm FrmProg = new AddNewProgramsFrm(m_CultureString, m_cnfData, nAnalSpuren, nDigitSpur, devAddr, nSegment, true);
                                FrmProg.FillGridWithData(m_PRsDT, pid);
                                if (FrmProg.ShowDialog(m_PRsDT, pid) == DialogResult.OK)
                                {
                                    SaveTLB.Enabled = true;
                                    saveProjectMI.Enabled = true;
                                    m_bProgDtChanged = true;
                                }
                            }
                            else if (progArr.Length == 4)
                            {
                                // In the four-entry layout, index 3 is the additional-parameter id
                                // passed to ProgAddParametersFrm, which then edits
                                // m_AddParaDT350x. An OK result sets the 350x change flag instead
                                // of m_bProgDtChanged.
                                Int16 nAnalSpuren = progArr[1];
                                Int16 nSegment = progArr[2];
                                Int16 nADParaID = progArr[3];

                                ProgAddParametersFrm FrmAdPara = new ProgAddParametersFrm(m_CultureString, m_cnfData, nADParaID, false);
                                FrmAdPara.FillGridWithData(m_AddParaDT350x, pid);
                                if (FrmAdPara.ShowDialog(m_AddParaDT350x, pid) == DialogResult.OK)
                                {
                                    SaveTLB.Enabled = true;
                                    saveProjectMI.Enabled = true;
                                    m_bProg_ET_DtChanged = true;
                                }
                            }
                        }
                    }
                }// Analogbutton
                else if (row == 1 && col == 1)
                {
                    // row 1 = Analogbutton
                    CellRange cr = c1FG3.GetCellRange(e.Row, e.Col);
                    // übergabe von pid,MaschContrNVorlageId,name
                    if (cr.Style.UserData != null && cr.Style.UserData.GetType() == typeof(System.Int16[]))
                    {
                        Int16[] progArr = (Int16[])cr.Style.UserData;
                        Int16 pid = progArr[0];
                        if (pid >= 0)
                        {
                            // Tracks and bit texts need at least six entries, extra parameters
                            // seven; shorter arrays do nothing.
                            if (progArr.Length > 5)
                            {

                                Int16 nAnalSpuren = progArr[1];
                                Int16 nDigitSpur = progArr[2];
                                Int16 nSegment = progArr[3];
                                Int16 nDevAddr = progArr[4];
                                Int16 nMCNVorlage = progArr[5];

                                // Index 5 is passed to the track dialog together with the track
                                // counts, and the dialog edits m_TracksDT for this pid.
                                AddNewProgTracksFrm FrmTracks = new AddNewProgTracksFrm(m_CultureString, m_cnfData, nAnalSpuren, nDigitSpur, nMCNVorlage, true);
                                FrmTracks.FillGridWithData(m_TracksDT, pid);
                                if (FrmTracks.ShowDialog(m_TracksDT, pid) == DialogResult.OK)
                                {
                                    SaveTLB.Enabled = true;
                                    saveProjectMI.Enabled = true;
                                    m_bProgDtChanged = true;
                                }
                            }
                        }
                    }


                }// Digitalbutton
                // Beschreibung
                else if (row == 2 && col == 1)
                {
                    CellRange cr = c1FG3.GetCellRange(e.Row, e.Col);
                    // übergabe von pid,Bittexte
                    if (cr.Style.UserData != null && cr.Style.UserData.GetType() == typeof(System.Int16[]))
                    {
                        Int16[] progArr = (Int16[])cr.Style.UserData;
                        Int16 pid = progArr[0];
                        if (pid >= 0)
                        {
                            if (progArr.Length > 5)
                            {
                                // The bit-text dialog is given only the digital track count from
                                // index 2. It reads and writes m_BitTexte inside ShowDialog,
                                // without a FillGridWithData call first.
                                Int16 nDigitSpur = progArr[2];
                                Int16 nSegment = progArr[3];
                                ProgBitTexteFrm FrmBitTexte = new ProgBitTexteFrm(m_CultureString, m_cnfData, nDigitSpur);
                                if (FrmBitTexte.ShowDialog(m_BitTexte, pid) == DialogResult.OK)
                                {
                                    SaveTLB.Enabled = true;
                                    saveProjectMI.Enabled = true;
                                    m_bProgDtChanged = true;
                                }
                            }
                        }
                    }
                }// Programmer
                // Zusatzparameter
                else if (row == 3 && col == 1)
                {
                    CellRange cr = c1FG3.GetCellRange(e.Row, e.Col);
                    // übergabe von pid,MaschContrNVorlageId,name
                    if (cr.Style.UserData != null && cr.Style.UserData.GetType() == typeof(System.Int16[]))
                    {
                        Int16[] progArr = (Int16[])cr.Style.UserData;
                        Int16 pid = progArr[0];
                        if (pid >= 0)
                        {
                            if (progArr.Length > 6)
                            {
                                // Index 6 is read, so the array must hold at least seven entries.
                                Int16 nMCNVorlage = progArr[6];
                                // The id from index 6 configures the ISO 1745 additional-parameter
                                // dialog, which edits m_AddParaDT rather than the 350x table.
                                ProgAddParametersFrm FrmAdPara = new ProgAddParametersFrm(m_CultureString, m_cnfData, nMCNVorlage, false);
                                FrmAdPara.FillGridWithData(m_AddParaDT, pid);
                                if (FrmAdPara.ShowDialog(m_AddParaDT, pid) == DialogResult.OK)
                                {
                                    SaveTLB.Enabled = true;
                                    saveProjectMI.Enabled = true;
                                    m_bProgDtChanged = true;
                                }
                            }
                        }
                    }
                }
            }// try
            catch (Exception exc)
            {
                MESSAGE.Exception(exc.Message);
            }
        }


        private bool CopyProgrammerKS108(DeviceControl dev, short nIfcNr, int nPid)
        {
            try
            {
                // Duplicates the KS108 programmer rows that match the filter and assigns them to
                // the device's interface. It returns true only if at least one row was copied; it
                // returns false when nothing matches or when an exception is reported.
                int devAddr = dev.m_usAddr;
                // first check m_IfcNr
                short ifcNo = dev.m_IfcNr > 0 ? dev.m_IfcNr : dev.m_DevIfcNr;
                short devType = dev.m_deviceType;
                string devDesc = dev.m_Description;

                // Without an id, every programmer on interface nIfcNr is copied; with nPid >= 0,
                // only that programmer on that interface is copied.
                string szprog = "IfcNo = " + nIfcNr.ToString();
                // select by ProgId and IfcNo
                if (nPid >= 0)
                    szprog = "Prog_ID = " + nPid.ToString() + " AND IfcNo = " + nIfcNr.ToString();

                DataRow[] foundProgs = m_ProgDTKS108.Select(szprog);
                if (foundProgs.Length > 0)
                {
                    // IfcNr: newID is the Devices newID but it has no submodules
                    // at this stage and therefore we can't determin the old IfcNo
                    byte newIfcNo = ifcNo > 0 ? (byte)ifcNo : dev.m_DevIfcNr;
                    if (dev.m_DevIfcNr == newIfcNo && ifcNo <= 0)
                        newIfcNo = (byte)ifcNo;
                    // The filter above used the caller's nIfcNr, but the copies are written with
                    // the device's own interface number when it is positive, taking m_IfcNr first
                    // and then m_DevIfcNr.
                    if (ifcNo > 0)
                        nIfcNr = ifcNo;
                    short nAdded = 0;
                    foreach (DataRow prog in foundProgs)
                    {
                        DataRow newRow = m_ProgDTKS108.NewRow();
                        // Columns 0 to 2 are not copied from the source row. Prog_ID, Name and
                        // IfcNo are then set by name.
                        for (int i = 3; i < prog.ItemArray.Length; i++)
                        {
                            newRow[i] = prog[i];
                        }
                        // A free id is looked up after each earlier copy was added, so every copy
                        // in one call gets a distinct id.
                        int nNewId = GetFreeProgID(m_ProgDTKS108);
                        newRow["Prog_ID"] = nNewId;
                        // The new id is appended to the source name; for example, "Ramp" copied to
                        // id 5 becomes "Ramp5".
                        newRow["Name"] = DBUTILS.GetDbValue("Programmer", "Name", prog) + nNewId.ToString();
                        newRow["IfcNo"] = nIfcNr;
                        //insert
                        m_ProgDTKS108.Rows.Add(newRow);
                        nAdded++;
                    }
                    // The picture box is told how many programmers were added for this device
                    // address.
                    AddProgrammerDeviceToPictureBox(dev.m_deviceType, dev.m_usAddr, dev, nAdded);
                    m_bProgDtKS108Changed = true;
                    return true;
                }

            }
            catch (Exception exc)
            {
                MESSAGE.Exception(exc.Message);
            }
            return false;
        }
        private bool CopyProgrammer(DeviceControl dev, short nIfcNr, int nPid)
        {
            try
            {
                int devAddr = dev.m_usAddr;
                // first check m_IfcNr
                short ifcNo = dev.m_IfcNr > 0 ? dev.m_IfcNr : dev.m_DevIfcNr;
                short devType = dev.m_deviceType;
                string devDesc = dev.m_Description;

                string szprog = "IfcNo = " + nIfcNr.ToString();
                // select by ProgId and IfcNo
                if (nPid >= 0)
                    szprog = "Prog_ID = " + nPid.ToString() + " AND IfcNo = " + nIfcNr.ToString();

                // Same copy rules as CopyProgrammerKS108, applied to the ISO 1745 table m_ProgDT.
                DataRow[] foundProgs = m_ProgDT.Select(szprog);
                if (foundProgs.Length > 0)
                {
                    // IfcNr: newID is the Devices newID but it has no submodules
                    // at this stage and therefore we can't determin the old IfcNo
                    byte newIfcNo = ifcNo > 0 ? (byte)ifcNo : dev.m_DevIfcNr;
                    if (dev.m_DevIfcNr == newIfcNo && ifcNo <= 0)
                        newIfcNo = (byte)ifcNo;
                    if (ifcNo > 0)
                        nIfcNr = ifcNo;
                    short nAdded = 0;
                    foreach (DataRow prog in foundProgs)
                    {
                        DataRow newRow = m_ProgDT.NewRow();
                        for (int i = 3; i < prog.ItemArray.Length; i++)
                        {
                            newRow[i] = prog[i];
                        }
                        int nNewId = GetFreeProgID(m_ProgDT);
                        newRow["Prog_ID"] = nNewId;
                        newRow["Name"] = DBUTILS.GetDbValue("Programmer", "Name", prog) + nNewId.ToString();
                        newRow["IfcNo"] = nIfcNr;
                        //insert
                        m_ProgDT.Rows.Add(newRow);
                        nAdded++;
                    }
                    AddProgrammerDeviceToPictureBox(dev.m_deviceType, dev.m_usAddr, dev, nAdded);
                    m_bProgDtChanged = true;
                    return true;
                }

            }
            catch (Exception exc)
            {
                MESSAGE.Exception(exc.Message);
            }
            return false;
        }

        private bool CopyProgrammer350x(DeviceControl dev, short nIfcNr, int nPid)
        {
            try
            {
                short devAddr = (short) dev.m_usAddr;
                // first check m_IfcNr
                short ifcNo = dev.m_IfcNr > 0 ? dev.m_IfcNr : dev.m_DevIfcNr;
                short devType = dev.m_deviceType;
                string devDesc = dev.m_Description;

                // When devAddr is not negative, the address is added to the interface filter. A
                // valid nPid then replaces the whole filter with the Prog_ID and IfcNo filter, so
                // the address is not used in that case.
                string szprog = "IfcNo = " + nIfcNr.ToString();
                if (devAddr >= 0)
                    szprog = "IfcNo = " + nIfcNr.ToString() + " AND + DevAddr = " + devAddr.ToString();

                // select by ProgId and IfcNo
                if (nPid >= 0)
                    szprog = "Prog_ID = " + nPid.ToString() + " AND IfcNo = " + nIfcNr.ToString();

                // Apart from the filter, this copies rows the same way as CopyProgrammerKS108, on
                // m_ProgDT350x, and sets m_bProg_ET_DtChanged.
                DataRow[] foundProgs = m_ProgDT350x.Select(szprog);
                if (foundProgs.Length > 0)
                {
                    // IfcNr: newID is the Devices newID but it has no submodules
                    // at this stage and therefore we can't determin the old IfcNo
                    byte newIfcNo = ifcNo > 0 ? (byte)ifcNo : dev.m_DevIfcNr;
                    if (dev.m_DevIfcNr == newIfcNo && ifcNo <= 0)
                        newIfcNo = (byte)ifcNo;
                    if (ifcNo > 0)
                        nIfcNr = ifcNo;
                    short nAdded = 0;
                    foreach (DataRow prog in foundProgs)
                    {
                        DataRow newRow = m_ProgDT350x.NewRow();
                        for (int i = 3; i < prog.ItemArray.Length; i++)
                        {
                            newRow[i] = prog[i];
                        }
                        int nNewId = GetFreeProgID(m_ProgDT350x);
                        newRow["Prog_ID"] = nNewId;
                        newRow["Name"] = DBUTILS.GetDbValue("Programmer", "Name", prog) + nNewId.ToString();
                        newRow["IfcNo"] = nIfcNr;
                        //insert
                        m_ProgDT350x.Rows.Add(newRow);
                        nAdded++;
                    }
                    AddProgrammerDeviceToPictureBox(dev.m_deviceType, dev.m_usAddr, dev, nAdded);
                    m_bProg_ET_DtChanged = true;
                    return true;
                }
            }
            catch (Exception exc)
            {
                MESSAGE.Exception(exc.Message);
            }
            return false;
        }

        private void CopyProgrammer(object sender, System.EventArgs e)
        {
            // Does nothing unless a programmer control is active. That control's parent device and
            // interface number become the target of the copy.
            if (m_ActiveProgControl != null)
            {
                // prog KS108
                if (m_ActiveDeviceType == DEVICETYPE.KS108)
                {
                    int nPid = cfgFG4.GetProgID();
                    // Only ids above zero are copied here, although the copy methods themselves
                    // accept zero.
                    if (nPid > 0)
                    {
                        // m_bInitDone is false while the tables change and is set back to true
                        // whether or not the copy succeeded.
                        m_bInitDone = false;
                        if (CopyProgrammerKS108(m_ActiveProgControl.m_ParentDevCtrl, m_ActiveProgControl.m_IfcNr, nPid))
                        {
                            SaveTLB.Enabled = true;
                            saveProjectMI.Enabled = true;
                            m_bProgDtKS108Changed = true;
                            if (m_prog != null)
                            {
                                // Only the KS108 path re-reads the programmer grid after copying.
                                ReadProgrammerToGrid(m_prog, m_prog.m_IfcNr, m_prog.m_usAddr);
                            }
                        }
                        m_bInitDone = true;
                    }
                }
                // prog 350x
                else if (DEVICETYPE.CheckForEurothermDevices(m_ActiveDeviceType))
                {
                    int nPid = cfgFG4.GetProgID();
                    if (nPid > 0)
                    {
                        m_bInitDone = false;
                        if (CopyProgrammer350x(m_ActiveProgControl.m_ParentDevCtrl, m_ActiveProgControl.m_IfcNr, nPid))
                        {
                            SaveTLB.Enabled = true;
                            saveProjectMI.Enabled = true;
                            m_bProgDtChanged = true;
                        }
                        m_bInitDone = true;
                    }
                }
                // prog ISO TC
                else
                {
                    int nPid = cfgFG4.GetProgID();
                    if (nPid > 0)
                    {
                        m_bInitDone = false;
                        // m_IfcNr is cast to short for the ISO 1745 copy method.
                        if (CopyProgrammer(m_ActiveProgControl.m_ParentDevCtrl, (short)m_ActiveProgControl.m_IfcNr, nPid))
                        {
                            SaveTLB.Enabled = true;
                            saveProjectMI.Enabled = true;
                            m_bProgDtChanged = true;
                        }
                        m_bInitDone = true;
                    }
                }
            }
        }

        private void DelProgrammer(object sender, System.EventArgs e)
        {
            try
            {
                if (C1FG_Prog == null)
                    return;
                // The interface number and id come from the selected C1FG_Prog row. A value
                // outside 0 to 255 makes Convert.ToByte throw, and the catch reports it without
                // deleting anything.
                byte ifcnr = Convert.ToByte(C1FG_Prog[C1FG_Prog.Selection.r1, "IfcNo"]);
                int nPid = Convert.ToInt32(C1FG_Prog[C1FG_Prog.Selection.r1, "Prog_ID"]);
                int nRes = 0;
                if (m_ActiveDeviceType == DEVICETYPE.KS108)
                {
                    nRes = DeleteProgrammerKS108(nPid, ifcnr, true);
                    if (nRes > 0)
                    {
                        SaveTLB.Enabled = true;
                        saveProjectMI.Enabled = true;
                        m_bProgDtKS108Changed = true;
                        C1FG_Prog.Rows.Remove(C1FG_Prog.Selection.r1);
                    }
                }
                else if (DEVICETYPE.CheckForEurothermDevices(m_ActiveDeviceType))
                {
                    nRes = DeleteProgrammer350x(nPid, ifcnr, -1, true);
                    if (nRes > 0)
                    {
                        SaveTLB.Enabled = true;
                        saveProjectMI.Enabled = true;
                        m_bProg_ET_DtChanged = true;
                        C1FG_Prog.Rows.Remove(C1FG_Prog.Selection.r1);
                    }
                }
                else
                {
                    nRes = DeleteProgrammer(nPid, ifcnr, -1, true);
                    if (nRes > 0)
                    {
                        SaveTLB.Enabled = true;
                        saveProjectMI.Enabled = true;
                        m_bProgDtChanged = true;
                        C1FG_Prog.Rows.Remove(C1FG_Prog.Selection.r1);
                    }
                }
                // nRes is treated as the number of programmers deleted. The grid row has already
                // been removed, and now the active ProgrammerControl's counter is lowered once per
                // deleted programmer.
                if (nRes > 0 && m_ActiveControl.GetType() == typeof(ProgrammerControl))
                {
                    // ActiveControl
                    ProgrammerControl aProg = (ProgrammerControl)m_ActiveControl;
                    int m = nRes;
                    // The loop stops once the counter reaches 0. For example, with nRes 2 and a
                    // counter of 3, m ends at 1 and the control stays. With a counter of 1, m
                    // becomes 0 after one step and the control is removed.
                    for (int i = 0; i < nRes && m > 0; i++)
                    {
                        m = aProg.DecreaseNoProgrammer();
                    }
                    if (m < 1)
                    {
                        // When no programmers remain, the control is dropped, the middle panel is
                        // cleared, the configuration is reloaded with m_bInitDone false, and the
                        // form returns to the design view.
                        MiddlePN.Controls.Remove(aProg);
                        MiddlePN.Controls.Clear();
                        m_bInitDone = false;
                        ReadConfigDatabase();
                        m_bInitDone = true;
                        SaveTLB.Enabled = true;
                        saveProjectMI.Enabled = true;
                        if (aProg.m_deviceType == DEVICETYPE.KS108)
                        {
                            m_bProgDtKS108Changed = true;
                        }
                        else
                        {
                            m_bProgDtChanged = true;
                        }
                        SetToDesignView();
                    }
                }
            }
            catch (Exception exc)
            {
                MESSAGE.Exception(exc.Message);
            }
        }

        //Prog get id
        private short GetFreeProgID(DataTable dt)
        {
            //check DT
            if (dt == null)
                return 1;
            // An empty or missing table starts numbering at 1.
            if (dt.Rows.Count < 1)
                return 1;

            DataRow dr;
            short dr_id;
            // eindeutige id
            // sortieren
            short i = 1;
            short ret = 1;
            // Returns the lowest id missing from the sorted positive Prog_IDs. For example, with
            // ids 1, 2, 4, position 3 finds id 4 and returns 3.
            DataRow[] foundRows = dt.Select("Prog_ID > 0", "Prog_ID");
            for (int j = 0; j < foundRows.Length; j++)
            {
                dr = foundRows[j];
                i = Convert.ToInt16(j + 1);
                dr_id = DBUTILS.GetDbValue(i, "Prog_ID", dr);
                // The value read for row j is compared with its position j+1; the first row whose
                // id is larger marks the gap.
                if (dr_id != i && dr_id > i)
                {
                    // new id found
                    ret = i;
                    return ret;
                }
            }
            // With no gap, Rows.Count + 1 is returned. For ids 1, 2, 3 that gives 4. Rows.Count
            // includes every row, even those with Prog_ID <= 0 that the Select left out.
            ret =  Convert.ToInt16(dt.Rows.Count + 1);
            return ret;
        }

        // Prog clipboard clone
        private bool CopyProgrammerToInternClipboard(DeviceControl dev)
        {
            if (dev != null)
            {
                // DataTable.Clone copies only the schema, so the clipboard table starts empty and
                // is refilled on each copy.
                m_ProgDtClone = m_ProgDT.Clone();
                // The filter is built from the m_dev field; the dev argument is only checked for
                // null. It matches on Interfacenummer and DevAddr, and every column of each
                // matching row is copied.
                string sel = "Interfacenummer=" + m_dev.m_DevIfcNr.ToString() + " AND DevAddr=" + m_dev.m_usAddr.ToString();
                DataRow[] foundConfDevicePgs = m_ProgDT.Select(sel);
                foreach (DataRow dr in foundConfDevicePgs)
                {
                    DataRow newRow = m_ProgDtClone.NewRow();
                    for (int i = 0; i < dr.ItemArray.Length; i++)
                    {
                        newRow[i] = dr[i];
                    }
                    m_ProgDtClone.Rows.Add(newRow);
                }
                // Returns true whenever dev is not null, even if no rows matched.
                return true;
            }
            return false;
        }

        //CopyPaste:paste To
        private bool PasteProgrammerFromInternClipboard(DeviceControl dev)
        {
            if (dev != null)
            {
                // Pastes through CopyDevice using m_dtDevClone and m_dtItemClone. On a KS108 bus
                // the interface number 0 is passed, and otherwise the device's own m_IfcNr is
                // used.
                if (dev.m_ParentIfcCtrl.m_ifcType == INTERFACETYPE.KS108Bus)
                    CopyDevice(dev, (short)0, m_dtDevClone, m_dtItemClone, true);
                else
                    CopyDevice(dev, (short)dev.m_IfcNr, m_dtDevClone, m_dtItemClone, true);
                return true;
            }
            return false;
        }
        #endregion Programmer ----------------------------------------

        #region "private Delegates, windows events and controls";

        // windows event
        public delegate void DesignerClose(CloseReason reason);

        /// <summary>
        /// Delegate type carrying the new project name to its subscribers.
        /// </summary>
        public delegate void ProjectNameChanged(String szProjectName);

        #endregion "private Delegates, windows events and controls";
    }
}
