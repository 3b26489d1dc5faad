/*
 * Event handlers of the configuration designer form that edit in-memory DataTables for devices,
 * items, interfaces, bus settings and PIDs, and write them back to the database through their data
 * adapters. Grid edits, menu commands and device-control events change rows, then set a per-table
 * change flag and enable the save button and menu item. SaveDatabaseChanges later writes only the
 * flagged tables and clears their flags, and closing the form asks to save whenever the save
 * button is still enabled. The flags m_bInitDone and m_bReadToFgIsActiv are switched around grid
 * and panel rebuilds so that selection handlers can skip work while controls are being filled.
 */
using System;
using System.Data;
using System.Data.OleDb;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using TordeVel;
using System.Xml.Serialization;
using C1.Win.C1Chart;
using C1.C1Excel;
using C1.Win.C1FlexGrid;

namespace GardeRen
{
    /// <summary>
    /// Datereiberarbeitungssoftware.
    /// </summary>
    public partial class ConfigDesigner : System.Windows.Forms.Form
    {
        /// <summary>
        /// Copies the values of grid c1FG3 back into m_dtPbus after a cell edit. The record number
        /// comes from cell (1,1), and every non-deleted row whose Nr matches receives the values.
        /// Grid rows from 2 on carry their target column name in the cell's UserData, so rows
        /// without a name are skipped. Any exception is only reported, and the change flags are set
        /// anyway.
        /// </summary>
        private void AfterEditPBus(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            string item;
            DataRow dr = null;
            CellRange rg = c1FG3.GetCellRange(1, 1);
            object cellValue = c1FG3[1, 1];
            // Convert.ToInt16 throws if the number cell is empty or not numeric; the throw happens
            // before the try block, so it is not caught here.
            short sNr = Convert.ToInt16(cellValue);
            short sDataNr = 0;

            try
            {
                for (int i = 0; i < m_dtPbus.Rows.Count; i++)
                {
                    dr = m_dtPbus.Rows[i];
                    if (dr.RowState != DataRowState.Deleted)
                    {
                        cellValue = dr["Nr"];
                        sDataNr = Convert.ToInt16(cellValue);
                        if (sDataNr == sNr)
                        {
                            // Row 0 is the header and row 1 holds the record number, so editable
                            // values start at row 2.
                            for (int j = 2; j < c1FG3.Rows.Count; j++)
                            {
                                rg = c1FG3.GetCellRange(j, 1);
                                item = (string)rg.UserData;
                                if (item != null)
                                {
                                    // The null check on the cell value also protects
                                    // GetValueFromComboList, which calls GetType on the value.
                                    if (item.Trim().Length > 0 && c1FG3[j, 1] != null)
                                    {
                                        // A checkbox cell stores a bool; any cell without a check
                                        // state falls through to its style and is handled as text
                                        // or a combo selection.
                                        CheckEnum ce = c1FG3.GetCellCheck(j, 1);
                                        if (ce == CheckEnum.Checked)
                                        {
                                            dr[item] = true;
                                        }
                                        else if (ce == CheckEnum.Unchecked)
                                        {
                                            dr[item] = false;
                                        }
                                        else if (rg.Style != null)
                                        {
                                            // A combo list of just "|..." marks an ellipsis button
                                            // rather than a list, so its cell value is stored
                                            // unchanged.
                                            if (rg.Style.ComboList.Trim().Length > 0 && rg.Style.ComboList.Trim() != "|...")
                                            {
                                                dr[item] = GetValueFromComboList(item, rg.Style.ComboList.Trim(),
                                                    rg.Style.UserData, c1FG3[j, 1]);
                                            }
                                            else
                                            {
                                                dr[item] = c1FG3[j, 1];
                                            }
                                        }
                                        else
                                        {
                                            dr[item] = c1FG3[j, 1];
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                TordeVel.MESSAGE.Exception(exc.Message);
            }
            // Enabling the save button is also the marker CheckForSavingChanges uses to ask for
            // saving on close.
            SaveTLB.Enabled = true;
            saveProjectMI.Enabled = true;
            m_bPbusTableChanged = true;
        }

        /// <summary>
        /// Reads the file with the device descriptions.
        /// </summary>
        private void ImportMI_Click(object sender, EventArgs e)
        {
            ImportConfig();
        }

        /// <summary>
        /// exit form.
        /// </summary>
        private void ExitMI_Click(object sender, System.EventArgs e)
        {
            // Close raises FormClosing synchronously, so the save prompt in CheckForSavingChanges
            // runs before the close event below is raised.
            Close();
            if (DesignerCloseEvent != null)
            {
                // Listeners learn that the designer closed and receive ApplicationExitCall as the
                // reason.
                DesignerCloseEvent(CloseReason.ApplicationExitCall);
            }
        }

        /// <summary>
        /// Shows a dialog with informations of the form.
        /// </summary>
        private void AboutMI_Click(object sender, System.EventArgs e)
        {
            AboutDlg about = new AboutDlg(Application.ProductName, "Version: " + Assembly.GetExecutingAssembly().GetName().Version.ToString(),
            Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true), m_CultureString);
            about.ShowDialog();
        }

        /// <summary>
        /// Shows a dialog with license informations of the program.
        /// </summary>
        private void LicenseMI_Click(object sender, System.EventArgs e)
        {
            try
            {
                // Any exception from building or showing the license dialog is reported instead of
                // propagating to the menu.
                LicenseInfo info = new LicenseInfo(m_CultureString, CONSTANTS.GetSwType());
                info.ShowDialog();
            }
            catch (Exception exc)
            {
                MESSAGE.Exception(exc.Message);
            }
        }

        /// <summary>
        /// Reads values from cmobLists.
        /// </summary>
        /// <param name="comboList">cmobList.</param>
        /// <param name="data">of the cmobList.</param>
        private object GetValueFromComboList(string colName, string comboList, object data, object cellValue)
        {
            object o = cellValue;
            string[] combolist = comboList.Split('|');
            // With no data array this single zero stays in use, so only the first list entry can
            // match, and it maps to 0.
            int[] intData = new int[1];
            if (comboList.Trim() == "|...")
            {
                return cellValue;
            }
            // A non-string value, for example an int already mapped earlier, is returned as is;
            // cellValue must not be null here.
            if (cellValue.GetType() != typeof(string))
            {
                return o;
            }
            if (data != null)
            {
                intData = (int[])data;
            }
            // The loop stops at the shorter of list and data array, so entries without a data
            // value can never match.
            for (int i = 0; i < combolist.Length && i < intData.Length; i++)
            {
                if (combolist[i].Trim().CompareTo(((string)cellValue).Trim()) == 0)
                {
                    o = intData[i];
                    break;
                }
            }
            return o;
        }

        /// <summary>
        /// Loads the selected item of grid c1FG2 into the detail grid and enables the item menu
        /// commands. It does nothing while a grid is being filled. A negative PID means no item row
        /// is selected, for example a group node, and then the item commands are disabled.
        /// </summary>
        private void c1FG2_AfterSelChange(object sender, RangeEventArgs e)
        {
            if (m_bReadToFgIsActiv)
            {
                return;
            }
            int pid = cfgFG2.GetPid(e);
            if (pid >= 0)
            {
                ReadItemToFlexGrid(pid);
                // The right panel is widened to the right edge of the detail grid's last column
                // plus 60 pixels, so all columns fit without scrolling.
                RightPN.Width = c1FG1.Cols[c1FG1.Cols.Count - 1].Right + 60;

                splitterRight.Visible = true;
                deleteItemMI.Enabled = true;
                copyItemMI.Enabled = true;
                SearchAndReplaceMI.Enabled = true;
                copyItemMultipleMI.Enabled = true;
            }
            else
            {
                deleteItemMI.Enabled = false;
                copyItemMI.Enabled = false;
                SearchAndReplaceMI.Enabled = false;
                copyItemMultipleMI.Enabled = false;
            }
        }

        /// <summary>
        /// Save all changes from datatables.
        /// </summary>
        private void SaveDatabaseChanges()
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                // When items changed and CheckAllItemsAndPids returns true, nothing is saved at
                // all, including the other tables, and every flag stays set.
                if (m_bItemTableChanged && CheckAllItemsAndPids())
                {
                    Cursor = Cursors.Default;
                    return;
                }
                if (m_bDevTableChanged)
                {
                    m_daDev.Update(m_dtDev);
                    m_dtDev.AcceptChanges();
                    m_bDevTableChanged = false;
                }
                if (m_bItemTableChanged)
                {
                    // AcceptChanges must follow Update; otherwise the rows keep their Added,
                    // Modified or Deleted state and a later save would send them again.
                    m_daItem.Update(m_dtItem);
                    m_dtItem.AcceptChanges();
                    m_bItemTableChanged = false;
                }
                if (m_bIfcTableChanged)
                {
                    m_daIfc.Update(m_dtIfc);
                    m_dtIfc.AcceptChanges();
                    m_bIfcTableChanged = false;
                }
                if (m_bComPortTableChanged)
                {
                    m_daComP.Update(m_dtComP);
                    m_dtComP.AcceptChanges();
                    m_bComPortTableChanged = false;
                }
                if (m_bPbusTableChanged)
                {
                    m_daPbus.Update(m_dtPbus);
                    m_dtPbus.AcceptChanges();
                    m_bPbusTableChanged = false;
                }
                if (m_bPidTableChanged)
                {
                    m_daPid.Update(m_dtPid);
                    m_dtPid.AcceptChanges();
                    m_bPidTableChanged = false;
                }
                if (m_bVersionTableChanged)
                {
                    m_daVersion.Update(m_dtVersion);
                    m_dtVersion.AcceptChanges();
                    m_bVersionTableChanged = false;
                }
                SaveProgrammerChanges();
                SaveTLB.Enabled = false;
                saveProjectMI.Enabled = false;
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Default;

                // The error caption is a fixed German text rather than a resource string.
                MessageBox.Show(ex.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Add a new item to database and flexgrid.
        /// </summary>
        private void addItemMI_Click(object sender, EventArgs e)
        {
            // Both reads run first so the dialogs work on current device items and the current
            // last PID in m_drPid.
            ReadDeviceItems();
            ReadLastPID();
            try
            {
                if (m_dtItem != null)
                {
                    if (m_dtItem.Rows.Count > 0)
                    {
                        DataRow dr = m_dtItem.Rows[0];
                        int iFirstRow = 0;
                        int i;

                        // Row 0 is the header; group node rows are skipped to reach the first item
                        // row, which supplies interface, address, device code and family.
                        for (i = 1; i < c1FG2.Rows.Count; i++)
                        {
                            if (!c1FG2.Rows[i].IsNode)
                            {
                                iFirstRow = i;
                                break;
                            }
                        }
                        byte ucAddr = 0;
                        // 7 is the device code used when neither a grid row nor a device control
                        // supplies one.
                        short sDevice = 7;
                        byte ucIfcNr = 0;
                        byte ucIfcType = 0;
                        string szOPCServer = null;
                        string szOPCNode = null;

                        if (iFirstRow > 0)
                        {
                            ucAddr = Convert.ToByte(c1FG2[iFirstRow, "Adresse"]);
                            sDevice = Convert.ToInt16(c1FG2[iFirstRow, "GeraeteCodierung"]);
                            ucIfcNr = Convert.ToByte(c1FG2[iFirstRow, "Interfacenummer"]);
                            ucIfcType = Convert.ToByte(c1FG2[iFirstRow, "GeraeteFamilie"]);
                        }
                        else if (m_ActiveControl != null)
                        {
                            if (m_ActiveControl.GetType() == typeof(DeviceControl))
                            {
                                DeviceControl ctrl = (DeviceControl)m_ActiveControl;
                                ucAddr = Convert.ToByte(ctrl.m_usAddr);
                                sDevice = ctrl.m_deviceType;
                                ucIfcNr = ctrl.m_DevIfcNr;
                                ucIfcType = Convert.ToByte(ctrl.m_ParentIfcCtrl.m_ifcType);
                                szOPCServer = ctrl.m_ParentIfcCtrl.m_ifcPara.OPCserver;
                                szOPCNode = ctrl.m_ParentIfcCtrl.m_ifcPara.OPCNode;
                            }
                        }
                        // Only when the device code is not 13 and the family is not 16 is the
                        // general device dialog shown; the other two branches cover the rest.
                        if (sDevice != 13 && ucIfcType != 16)
                        {
                            AddNewDeviceFrm items = new AddNewDeviceFrm(m_CultureString, m_cnfData, DEVICETYPE.Names[sDevice], ucIfcType, 
                                ucIfcNr, sDevice, m_bOldModbusFormat);

                            items.SetTextToItemtext();
                            items.adrComboB.Items.Clear();
                            items.adrComboB.Text = "";
                            // The address list holds only the address of the current device, so
                            // new items always go to that device.
                            items.adrComboB.Items.Add(ucAddr);
                            if (items.adrComboB.Items.Count > 0)
                            {
                                items.adrComboB.SelectedIndex = 0;
                            }
                            if (items.ShowDialog(m_dtItem, m_dtDev, m_drPid, ucAddr, true) != DialogResult.OK)
                            {
                                return;
                            }
                        }
                        else if (DEVICETYPE.CheckForEurothermDevices(sDevice))
                        {
                            string szFilter = "Nr = " + ucIfcNr.ToString();
                            // The interface row with the same number supplies the stored OPC
                            // server and node; if none exists, the dialog's values are not written
                            // back.
                            DataRow[] rows = m_dtIfc.Select(szFilter);
                            DataRow drIfc = null;

                            if (rows.Length > 0)
                            {
                                drIfc = rows[0];
                                szOPCServer = Convert.ToString(drIfc["OPCserver"]);
                                szOPCNode = Convert.ToString(drIfc["OPCNode"]);
                            }
                            if (String.IsNullOrEmpty(szOPCNode))
                            {
                                szOPCNode = "localhost";
                            }
                            if (String.IsNullOrEmpty(szOPCServer))
                            {
                                // Fixed default OPC server string used when the interface row has
                                // none.
                                szOPCServer = "Eurotherm.ModbusServer/{0d691704-96de-11d0-a6f2-0020afbed16b}";
                            }
                            AddNewOPCItemsFrm items = new AddNewOPCItemsFrm(m_CultureString, m_cnfData, DEVICETYPE.Names[sDevice],
                                ucIfcType, ucIfcNr, sDevice);

                            // The dialog may change the server and node through the ref
                            // parameters, and they are compared with the stored values afterwards.
                            if (items.ShowDialog(m_dtItem, m_dtDev, m_drPid, ref szOPCServer, ref szOPCNode, true) != DialogResult.OK)
                            {
                                return;
                            }
                            if (drIfc != null)
                            {
                                // Only a real change to server or node marks the interface table
                                // as changed.
                                if (Convert.ToString(drIfc["OPCserver"]) != szOPCServer)
                                {
                                    drIfc["OPCserver"] = szOPCServer;
                                    m_bIfcTableChanged = true;
                                }
                                if (Convert.ToString(drIfc["OPCNode"]) != szOPCNode)
                                {
                                    drIfc["OPCNode"] = szOPCNode;
                                    m_bIfcTableChanged = true;
                                }
                            }                            
                        }
                        else
                        {
                            string szFilter = "Nr = " + ucIfcNr.ToString();
                            // Unlike the previous branch, no defaults are filled in, so the dialog
                            // can receive null for server and node.
                            szOPCServer = null;
                            szOPCNode = null;
                            DataRow[] rows = m_dtIfc.Select(szFilter);
                            DataRow drIfc = null;

                            if (rows.Length > 0)
                            {
                                drIfc = rows[0];
                                szOPCServer = Convert.ToString(drIfc["OPCserver"]);
                                szOPCNode = Convert.ToString(drIfc["OPCNode"]);
                            }
                            AddNewOPCItemsFrm items = new AddNewOPCItemsFrm(m_CultureString, m_cnfData, DEVICETYPE.Names[sDevice], 
                                ucIfcType, ucIfcNr, sDevice);

                            if (items.ShowDialog(m_dtItem, m_dtDev, m_drPid, ref szOPCServer, ref szOPCNode, true) != DialogResult.OK)
                            {
                                return;
                            }
                            if (drIfc != null)
                            {
                                if (Convert.ToString(drIfc["OPCserver"]) != szOPCServer)
                                {
                                    drIfc["OPCserver"] = szOPCServer;
                                    m_bIfcTableChanged = true;
                                }
                                if (Convert.ToString(drIfc["OPCNode"]) != szOPCNode)
                                {
                                    drIfc["OPCNode"] = szOPCNode;
                                    m_bIfcTableChanged = true;
                                }
                            }
                        }
                        SaveTLB.Enabled = true;
                        saveProjectMI.Enabled = true;
                        m_bItemTableChanged = true;
                        m_bPidTableChanged = true;
                        // Reloads the device's items so the new rows appear in grid c1FG2.
                        ReadDeviceToFlexGrid(ucIfcNr, ucAddr);
                    }
                }
            }
            catch (Exception exc)
            {
                MESSAGE.Exception(exc.Message);
            }
        }

        /// <summary>
        /// Copy a item to the database and the flexgrid.
        /// </summary>
        private void copyItemMI_Click(object sender, EventArgs e)
        {
            MSIItemDB item = new MSIItemDB(m_CultureString);

            try
            {
                if (m_dtItem != null)
                {
                    if (m_dtItem.Rows.Count > 0)
                    {
                        int index = 0;
                        // The source PID is read from the selected row before the grid is reloaded
                        // below.
                        int iPid = Convert.ToInt32(c1FG2[c1FG2.Selection.r1, "PID"]);

                        index = Convert.ToInt32(m_drPid["LastPid"]);
                        index++;
                        item.CopySingleItemToTable(m_dtItem, iPid, index);
                        m_drPid["LastPid"] = index;
                        SaveTLB.Enabled = true;
                        saveProjectMI.Enabled = true;
                        m_bItemTableChanged = true;
                        m_bPidTableChanged = true;

                        // Interface number and address are also read while the selection still
                        // points to the source item, because the reload below replaces the grid
                        // rows.
                        byte ucIfcNr = Convert.ToByte(c1FG2[c1FG2.Selection.r1, "Interfacenummer"]);
                        ushort usAddr = Convert.ToUInt16(c1FG2[c1FG2.Selection.r1, "Adresse"]);
                        ReadDeviceToFlexGrid(ucIfcNr, usAddr);

                        string szFind = "CH" + index.ToString("0000");

                        // FindRow searches from row 1; a result outside the grid leaves the
                        // selection on the last row instead.
                        int iRow = c1FG2.FindRow(szFind, 1, 2, false, false, true);
                        if (iRow > 0 && iRow < c1FG2.Rows.Count)
                        {
                            c1FG2.Select(iRow, 1);
                        }
                        else
                        {
                            c1FG2.RowSel = c1FG2.Rows.Count - 1;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                MESSAGE.Exception(exc.Message);
            }
        }

        /// <summary>
        /// Delete a item from database and flexgrid.
        /// </summary>
        private void deleteItemMI_Click(object sender, EventArgs e)
        {
            try
            {
                string szItemName = Convert.ToString(c1FG2[c1FG2.Selection.r1, "Itemname"]);
                int iPID = Convert.ToInt32(c1FG2[c1FG2.Selection.r1, "PID"]);

                if (DeleteRow(szItemName, iPID))
                {
                    CheckForDeletingHisGroups();
                    SaveTLB.Enabled = true;
                    saveProjectMI.Enabled = true;
                    m_bItemTableChanged = true;
                    c1FG2.Rows.Remove(c1FG2.Selection.r1);
                }
            }
            catch (Exception exc)
            {
                MESSAGE.Exception(exc.Message);
            }
        }

        /// <summary>
        /// Event for closing the toolbox.
        /// </summary>
        private void toolboxTimer_Tick(object sender, EventArgs e)
        {
            // The timer fires once per start, because it turns itself off here.
            toolboxTimer.Enabled = false;
            // m_bDontCloseAutomatic keeps the toolbox open for this tick only, because the flag is
            // reset at the end of every tick.
            if (m_bDontCloseAutomatic == false)
            {
                if (m_ToolBox != null)
                {
                    m_ToolBox.Dispose();
                    m_ToolBox = null;
                    // The panel shrinks to 4 pixels, which leaves a thin strip visible when no
                    // toolbox is open.
                    toolboxPN.Width = 4;
                }
            }
            m_bDontCloseAutomatic = false;
        }

        /// <summary>
        /// show helpinfo of itemfields.
        /// </summary>
        private void c1FG1_AfterSelChange(object sender, RangeEventArgs e)
        {
            string szHelpInfo = null;

            if (m_bReadToFgIsActiv)
            {
                return;
            }
            if (m_c1FG1Mode == 2)
            {
                szHelpInfo = cfgFG5.GetHelpInfoString(e);
            }
            else
            {
                szHelpInfo = cfgFG1.GetHelpInfoString(e);
            }

            if (szHelpInfo != null)
            {
                txtHelpInfo.Text = szHelpInfo;
            }
            else
            {
                txtHelpInfo.Text = "";
            }
        }

        /// <summary>
        /// leere FileMI_Click-Methode
        /// </summary>
        private void FileMI_Click(object sender, EventArgs e)
        {
        }

        private void ConfigDesigner_Closed(object sender, System.EventArgs e)
        {
        }

        /// <summary>
        /// Closes the ConfigDesigner.
        /// </summary>
        private void ConfigDesigner_FormClosing(object sender, FormClosingEventArgs e)
        {
            CheckForSavingChanges();
        }

        /// <summary>
        /// Checks for changed data in the database.
        /// </summary>
        private void CheckForSavingChanges()
        {
            if (SaveTLB.Enabled == true)
            {
                DialogResult res = MessageBox.Show(this.res.GetString("MSG_SAVEDBONCLOSE"),
                this.res.GetString("MSG_SAFETY"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (res == DialogResult.Yes)
                {
                    SaveDatabaseChanges();
                }
            }
        }

        private void c1FG3_BeforeEdit(object sender, RowColEventArgs e)
        {
        }
        
        /// <summary>
        /// Deletes every history group that no current item refers to, and writes the deletion to
        /// the database at once rather than on the next save. DataTable.Select returns only current
        /// rows, so items already deleted in m_dtItem no longer keep a group alive. Rows with an
        /// empty group name are never removed.
        /// </summary>
        private void CheckForDeletingHisGroups()
        {
            try
            {
                string szCommand = "SELECT * FROM HisGroups ORDER BY Historiengruppe";
                OleDbDataAdapter daHis = new OleDbDataAdapter(szCommand, m_conn);
                DataTable dtHis = new DataTable("HisGroups");

                daHis.Fill(dtHis);

                // The command builder creates the delete command from the SELECT statement, which
                // Update below needs to remove the rows in the database.
                OleDbCommandBuilder dCmdBld = new OleDbCommandBuilder(daHis);

                daHis.InsertCommand = dCmdBld.GetInsertCommand();
                daHis.DeleteCommand = dCmdBld.GetDeleteCommand();
                daHis.UpdateCommand = dCmdBld.GetUpdateCommand();
                DataRow dr;
                string szValue;

                bool bRowsDeleted = false;
                for (int i = 0; i < dtHis.Rows.Count; i++)
                {
                    dr = dtHis.Rows[i];
                    szValue = TordeVel.DBUTILS.GetDbValue("", "Historiengruppe", dr);
                    if (String.IsNullOrEmpty(szValue) == false)
                    {
                        // Single quotes in the group name are doubled so the name stays a valid
                        // string literal in the filter expression.
                        DataRow[] rows = m_dtItem.Select("Historiengruppe = '" + szValue.Replace("'", "''") + "'");
                        if (rows == null || rows.Length < 1)
                        {
                            dr.Delete();
                            bRowsDeleted = true;
                        }
                    }
                }
                if (bRowsDeleted)
                {
                    daHis.Update(dtHis);
                    dtHis.AcceptChanges();
                }
            }
            catch (Exception exc)
            {
                TordeVel.MESSAGE.Exception(exc.Message);
            }
        }

        /// <summary>
        /// Removes from the tables all item and device rows with the given interface number and
        /// address, and also deletes the programmer data that belongs to the device. With
        /// bShowMessage false it deletes without asking. It returns true once the deletion is
        /// confirmed, even if no rows match, and false if the device table is missing or the user
        /// answers No. The device table's change flag is left to the caller.
        /// </summary>
        private bool DeleteDevice(short nIfcNr, short nAddr, bool bShowMessage)
        {
            DataRow dr = null;
            if (m_dtDev != null)
            {
                DialogResult res;
                if (bShowMessage)
                {
                    res = MessageBox.Show(this.res.GetString("MSG_DELDEVICE"), this.res.GetString("MSG_DEL"),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                }
                else
                {
                    res = DialogResult.Yes;
                }
                if (res == DialogResult.Yes)
                {
                    string szFilter = "Interfacenummer = " + nIfcNr.ToString() + " AND Adresse = " + nAddr.ToString();
                    DataRow[] rows = m_dtDev.Select(szFilter);
                    // Items are found with the same interface and address filter as the devices,
                    // so m_dtItem must have the columns Interfacenummer and Adresse.
                    DataRow[] rows2 = m_dtItem.Select(szFilter);

                    foreach(DataRow dr2 in rows2)
                    {
                        dr = dr2;
                        dr.Delete();
                    }
                    short device = 0;
                    for (int i = 0; i < rows.Length; i++)
                    {
                        dr = rows[i];
                        // The device code decides which programmer table is cleaned: code 41 uses
                        // the KS108 table, devices the DEVICETYPE check accepts use the 350x
                        // table, and all others use the general one.
                        device = TordeVel.DBUTILS.GetDbValue(device, "GeraeteCodierung", dr);
                        dr.Delete();

                        if (device == 41)
                        {
                            // The KS108 table is marked changed only when at least one row was
                            // removed; the general table works the same way, while the 350x table
                            // is always marked.
                            if (DeleteProgrammerKS108(-1, nIfcNr, false) > 0)
                            {
                                m_bProgDtKS108Changed = true;
                            }
                        }
                        else if (DEVICETYPE.CheckForEurothermDevices(device))
                        {
                            DeleteProgrammer350x(-1, nIfcNr, nAddr, false);
                            m_bProg_ET_DtChanged = true;
                        }
                        else if (DeleteProgrammer(-1, nIfcNr, nAddr, false) > 0)
                        {
                            m_bProgDtChanged = true;
                        }
                    }
                    SetToDesignView();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Handles the delete request raised by a device control, so the sender must be a
        /// DeviceControl. After a confirmed deletion the whole design panel is cleared and rebuilt
        /// from the tables.
        /// </summary>
        private void dev_DeleteDevice(object sender, System.EventArgs e)
        {
            try
            {
                DeviceControl dvCtrl = (DeviceControl)sender;
                short nAddr = (short)dvCtrl.m_usAddr;
                short nIfcNr = dvCtrl.m_DevIfcNr;

                if (DeleteDevice(nIfcNr, nAddr, true))
                {
                    CheckForDeletingHisGroups();
                    MiddlePN.Controls.Remove(dvCtrl);
                    MiddlePN.Controls.Clear();
                    // m_bInitDone stays false while ReadConfigDatabase rebuilds the controls and
                    // is set back to true afterwards.
                    m_bInitDone = false;
                    ReadConfigDatabase();
                    m_bInitDone = true;
                    SaveTLB.Enabled = true;
                    saveProjectMI.Enabled = true;
                    m_bDevTableChanged = true;
                    m_bItemTableChanged = true;
                    SetToDesignView();
                }
            }
            catch (Exception exc)
            {
                MESSAGE.Exception(exc.Message);
            }
        }

        /// <summary>
        /// Devices on interface type 15 are copied with their own address and no address choice;
        /// all others get a list of free addresses.
        /// </summary>
        private void dev_CopyDevice(object sender, System.EventArgs e)
        {
            try
            {
                DeviceControl dvCtrl = (DeviceControl)sender;

                if (dvCtrl.m_ParentIfcCtrl.m_ifcType == 15)
                {
                    CopyDevice(dvCtrl, 0, true);
                }
                else
                {
                    CopyDevice(dvCtrl, 0, false);
                }
            }
            catch (Exception exc)
            {
                MESSAGE.Exception(exc.Message);
            }
        }

        /// <summary>
        /// Copies a device to the same interface or to nNewIfcNr, creates its device control and
        /// copies its programmer data. The interface type decides whether a copy on the same
        /// interface is allowed and which free addresses are offered. It returns false when the
        /// user cancels, no target is found or an exception is reported. It returns true once the
        /// dialog is confirmed, even if no interface control for the target exists.
        /// </summary>
        private bool CopyDevice(DeviceControl dev, short nNewIfcNr, bool bUseSameAddr)
        {
            try
            {
                short nAddr = (short)dev.m_usAddr;
                // A device control with its own interface number uses it; otherwise the number of
                // the interface it sits on is used.
                short nIfcNr = dev.m_IfcNr > 0 ? dev.m_IfcNr : dev.m_DevIfcNr;
                short sDeviceType = dev.m_deviceType;
                string szDesc = dev.m_Description;
                DeviceControl newDevCtrl = null;
                string szFilter = "Nr = " + nIfcNr.ToString();
                DataRow[] rows = m_dtIfc.Select(szFilter);

                if (rows.Length > 0)
                {
                    DataRow drIfc = rows[0];
                    byte ifcType = Convert.ToByte(drIfc["Protokoll"]);

                    // Without an explicit target interface, families 10, 12, 16 and 9 may hold
                    // only one device, so a copy on the same interface is refused.
                    if (nNewIfcNr <= 0)
                    {
                        if (IFCTYPE.GetFamilyType(ifcType) == 10 ||
                            IFCTYPE.GetFamilyType(ifcType) == 12 ||
                            IFCTYPE.GetFamilyType(ifcType) == 16 ||
                            IFCTYPE.GetFamilyType(ifcType) == 9)
                        {
                            MessageBox.Show(res.GetString("MSG_ONLYONEDEV"), res.GetString("MSG_COPY"), 
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                    }
                    byte newIfcNr = nNewIfcNr > 0 ? (byte)nNewIfcNr : dev.m_DevIfcNr;

                    // CheckForNewDeviceIfcNr may change the target; a result of 0 means no usable
                    // interface and ends the copy.
                    newIfcNr = CheckForNewDeviceIfcNr(dev, newIfcNr);
                    if (newIfcNr == 0)
                    {
                        return false;
                    }
                    // For family 15, a copy on the source's own interface without an explicit
                    // target takes the passed value as the new interface number.
                    if (dev.m_DevIfcNr == newIfcNr && nNewIfcNr <= 0 && IFCTYPE.GetFamilyType(ifcType) == 15)
                    {
                        newIfcNr = (byte)nNewIfcNr;
                    }
                    CopyDeviceFrm copyFrm = new CopyDeviceFrm(m_CultureString, m_cnfData, dev.lblDevice.Text.Trim(), ifcType, (byte)nIfcNr, sDeviceType, nAddr, newIfcNr);

                    copyFrm.adrComboB.Items.Clear();
                    copyFrm.adrComboB.Text = "";
                    // Free addresses come from the target interface, so the copy cannot collide
                    // with an existing device there.
                    if (bUseSameAddr == false)
                    {
                        byte[] ucArr;

                        if (newIfcNr == nIfcNr)
                        {
                            ucArr = GetFreeDeviceAddresses((byte)nIfcNr, ifcType);
                        }
                        else
                        {
                            ucArr = GetFreeDeviceAddresses(newIfcNr, ifcType);
                        }
                        foreach(byte uc in ucArr)
                        {
                            copyFrm.adrComboB.Items.Add(uc);
                        }
                    }
                    else
                    {
                        copyFrm.adrComboB.Items.Add(nAddr);
                        copyFrm.adrComboB.Visible = false;
                    }
                    if (copyFrm.adrComboB.Items.Count > 0)
                    {
                        copyFrm.adrComboB.SelectedIndex = 0;
                    }

                    if (copyFrm.ShowDialog(m_dtItem, m_dtDev, m_drPid) != DialogResult.OK)
                    {
                        return false;
                    }
                    szDesc = copyFrm.descriptionTXT.Text;
                    // The chosen address is read from the list entry, not from the text, so only
                    // offered addresses are possible.
                    nAddr = Convert.ToInt16(copyFrm.adrComboB.Items[copyFrm.adrComboB.SelectedIndex]);
                    if (nNewIfcNr > 0)
                    {
                        nIfcNr = nNewIfcNr;
                    }
                    foreach (Control ctrl in MiddlePN.Controls)
                    {
                        if (ctrl.GetType() == typeof(IfcControl))
                        {
                            IfcControl ifcCtrl = (IfcControl)ctrl;

                            // The new control goes on the first interface control whose number
                            // matches the target or that holds the source device.
                            if (ifcCtrl.m_IfcNr == nIfcNr || ifcCtrl == dev.m_ParentIfcCtrl)
                            {
                                // m_bInitDone is false while the control is created so that
                                // handlers checking it can skip work during setup.
                                m_bInitDone = false;
                                newDevCtrl = AddDeviceControlToPictureBox(sDeviceType, (ushort)nAddr,
                                    ifcCtrl, dev.m_IpAddress, newIfcNr, szDesc);
                                m_bInitDone = true;
                                break;
                            }
                        }
                    }
                    if (newDevCtrl != null)
                    {
                        m_bInitDone = false;
                        // Device code 41 keeps its programmer data in the KS108 table, all others
                        // in the general one.
                        if (dev.m_deviceType == 41)
                        {
                            CopyProgrammerKS108(newDevCtrl, nIfcNr, -1);
                        }
                        else
                        {
                            CopyProgrammer(newDevCtrl, nIfcNr, -1);
                        }
                        // If a programmer is displayed, its grid is reloaded so it shows the
                        // copied data.
                        if (m_prog != null)
                        {
                            ReadProgrammerToGrid(m_prog, m_prog.m_IfcNr, m_prog.m_usAddr);
                        }
                        m_bInitDone = true;
                    }
                    SaveTLB.Enabled = true;
                    saveProjectMI.Enabled = true;
                    m_bDevTableChanged = true;
                    m_bItemTableChanged = true;
                    m_bPidTableChanged = true;
                    SetToDesignView();
                    return true;
                }
            }
            catch (Exception exc)
            {
                MESSAGE.Exception(exc.Message);
            }
            return false;
        }

        /// <summary>
        /// Same copy flow as the overload above, but the target interface is looked up directly by
        /// nNewIfcNr, and the copy dialog also receives the device and item clone tables. Unlike
        /// the other overload, it does not reload the programmer grid afterwards.
        /// </summary>
        private bool CopyDevice(DeviceControl dev, short nNewIfcNr, DataTable dtDevClone, DataTable dtItemClone, bool bUseSameAddr)
        {
            try
            {
                short nAddr = (short)dev.m_usAddr;
                short nIfcNr = dev.m_IfcNr > 0 ? dev.m_IfcNr : dev.m_DevIfcNr;
                short sDeviceType = dev.m_deviceType;
                string szDesc = dev.m_Description;
                DeviceControl newDevCtrl = null;

                // The interface found from the device is replaced by the target number, so the
                // interface row is looked up by nNewIfcNr.
                nIfcNr = nNewIfcNr;
                string szFilter = "Nr = " + nIfcNr.ToString();
                DataRow[] rows = m_dtIfc.Select(szFilter);

                if (rows.Length > 0)
                {
                    DataRow drIfc = rows[0];
                    byte ifcType = Convert.ToByte(drIfc["Protokoll"]);

                    if (nNewIfcNr <= 0)
                    {
                        if (IFCTYPE.GetFamilyType(ifcType) == 10 ||
                            IFCTYPE.GetFamilyType(ifcType) == 12 ||
                            IFCTYPE.GetFamilyType(ifcType) == 16 ||
                            IFCTYPE.GetFamilyType(ifcType) == 9)
                        {
                            MessageBox.Show(res.GetString("MSG_ONLYONEDEV"), res.GetString("MSG_COPY"),
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                    }
                    byte newIfcNr = nNewIfcNr > 0 ? (byte)nNewIfcNr : dev.m_DevIfcNr;
                    newIfcNr = CheckForNewDeviceIfcNr(dev, newIfcNr);
                    if (newIfcNr == 0)
                    {
                        return false;
                    }
                    if (dev.m_DevIfcNr == newIfcNr && nNewIfcNr <= 0 && IFCTYPE.GetFamilyType(ifcType) == 15)
                    {
                        newIfcNr = (byte)nNewIfcNr;
                    }
                    CopyDeviceFrm copyFrm = new CopyDeviceFrm(m_CultureString, m_cnfData,
                        dev.lblDevice.Text.Trim(), ifcType, (byte)nIfcNr, sDeviceType, nAddr, newIfcNr);

                    copyFrm.adrComboB.Items.Clear();
                    copyFrm.adrComboB.Text = "";
                    if (bUseSameAddr == false)
                    {
                        byte[] ucArr;

                        if (newIfcNr == nIfcNr)
                        {
                            ucArr = GetFreeDeviceAddresses((byte)nIfcNr, ifcType);
                        }
                        else
                        {
                            ucArr = GetFreeDeviceAddresses(newIfcNr, ifcType);
                        }
                        foreach (byte uc in ucArr)
                        {
                            copyFrm.adrComboB.Items.Add(uc);
                        }
                    }
                    else
                    {
                        copyFrm.adrComboB.Items.Add(nAddr);
                        copyFrm.adrComboB.Visible = false;
                    }
                    if (copyFrm.adrComboB.Items.Count > 0)
                    {
                        copyFrm.adrComboB.SelectedIndex = 0;
                    }

                    // The clone tables are handed to the dialog together with the live tables.
                    if (copyFrm.ShowDialog(m_dtItem, m_dtDev, m_drPid, dtDevClone, dtItemClone) != DialogResult.OK)
                    {
                        return false;
                    }
                    szDesc = copyFrm.descriptionTXT.Text;
                    nAddr = Convert.ToInt16(copyFrm.adrComboB.Items[copyFrm.adrComboB.SelectedIndex]);
                    if (nNewIfcNr > 0)
                    {
                        nIfcNr = nNewIfcNr;
                    }
                    foreach (Control ctrl in MiddlePN.Controls)
                    {
                        if (ctrl.GetType() == typeof(IfcControl))
                        {
                            IfcControl ifcCtrl = (IfcControl)ctrl;

                            if (ifcCtrl.m_IfcNr == nIfcNr || ifcCtrl == dev.m_ParentIfcCtrl)
                            {
                                m_bInitDone = false;
                                newDevCtrl = AddDeviceControlToPictureBox(sDeviceType, (ushort)nAddr, ifcCtrl, dev.m_IpAddress, newIfcNr, szDesc);
                                m_bInitDone = true;
                                break;
                            }
                        }
                    }
                    if (newDevCtrl != null)
                    {
                        m_bInitDone = false;
                        if (dev.m_deviceType == 41)
                        {
                            // For code 41 the KS108 data is copied with the source device's
                            // interface number, while other devices use the target interface
                            // number.
                            CopyProgrammerKS108(newDevCtrl, dev.m_DevIfcNr, -1);
                        }
                        else
                        {
                            CopyProgrammer(newDevCtrl, nIfcNr, -1);
                        }
                        m_bInitDone = true;
                    }
                    SaveTLB.Enabled = true;
                    saveProjectMI.Enabled = true;
                    m_bDevTableChanged = true;
                    m_bItemTableChanged = true;
                    m_bPidTableChanged = true;
                    SetToDesignView();
                    return true;
                }
            }
            catch (Exception exc)
            {
                MESSAGE.Exception(exc.Message);
            }
            return false;
        }
    }
}
