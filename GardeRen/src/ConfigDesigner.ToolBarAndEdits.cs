/*
 * Implements the configuration designer's toolbar commands, selection handling and grid edits over
 * the interface, device, item and com-port tables. A device's interface number is resolved against
 * the controls on MiddlePN. GetFreeDeviceAddresses feeds the change-address dialog. The toolbar
 * handler runs copy, paste, delete and import, and several of these paths rebuild the view through
 * ReadConfigDatabase while m_bInitDone is false. Selection handlers keep one highlighted
 * interface, device or programmer, each restored from its own saved colour field. Grid handlers
 * keep the pre-edit cell in m_CellBeforeEdit so a rejected edit can be written back, and every
 * accepted change enables saving and sets the matching *TableChanged flag.
 */
namespace GardeRen
{
  using System;
  using System.Drawing;
  using System.Resources;
  using System.Windows.Forms;
  using System.Data;
  using System.Collections;
  using TordeVel;

  public partial class ConfigDesigner : System.Windows.Forms.Form
  {
    /// <summary>
    /// Only a device whose parent interface is SERCOS gets a new number; any other device keeps
    /// m_IfcNr. The lowest number not yet used by an interface or device on MiddlePN is chosen, and
    /// the interface table row for it is set to SERCOS. For example, used keys 0,1,3 give 0, then
    /// 1, then a break at key 3, so 2 is returned. Keys 0,1,2 run the loop out and return 3.
    /// Exceptions return the caller's nDevIfcNr instead.
    /// </summary>
    private byte CheckForNewDeviceIfcNr(DeviceControl dev, byte nDevIfcNr)
    {
      if (dev.m_ParentIfcCtrl == null || dev.m_ParentIfcCtrl.m_ifcType != IFCTYPE.SERCOS)
      {
        return dev.m_IfcNr;
      }
      System.Collections.SortedList IfcList = new System.Collections.SortedList();
      byte nDevIfcNrHas = 0;
      byte nIfcNrNew = 0;
      try
      {
        // Alle vorhandenen Sercos IfcNr speichern
        foreach (System.Windows.Forms.Control ctrl in this.MiddlePN.Controls)
        {
          // These are exact type matches, so classes derived from these controls are not counted.
          // Any other control leaves the previous value in nDevIfcNrHas, and the Contains check
          // keeps it from being added twice.
          if (ctrl.GetType() == typeof(IfcControl))
          {
            nDevIfcNrHas = (byte)((IfcControl)ctrl).m_IfcNr;
          }
          else if (ctrl.GetType() == typeof(DeviceControl))
          {
            nDevIfcNrHas = (byte)((DeviceControl)ctrl).m_DevIfcNr;
          }
          if (nDevIfcNrHas >= 0)
          {
            if (IfcList.Contains(nDevIfcNrHas) == false)
            {
              IfcList.Add(nDevIfcNrHas, nDevIfcNrHas);
            }
          }
        }
        // jetztige IfcNr beibehalten, falls kein Interface existiert
        if (IfcList.Count < 1)
        {
          // With no interface or device on the panel, the device keeps its number and the
          // interface table is left untouched.
          return dev.m_IfcNr;
        }
        // freie IfcNr suchen zwischen 0-31
        foreach (byte nKey in IfcList.Keys)
        {
          // SortedList keys are distinct and ascending, so nIfcNrNew can only reach 32 here if 0
          // to 31 are all in use.
          if (nIfcNrNew >= 32)
          {
            System.Windows.Forms.MessageBox.Show(this.res.GetString("MSG_TOOMANYIFC"), this.res.GetString("MSG_INFO"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            return 0;
          }
          if (nIfcNrNew == nKey)
          {
            nIfcNrNew++;
            continue;
          }
          // nIfcNrNew ist frei
          break;
        }
        // This covers the loop running out of keys without a break. For example, keys 0 to 31
        // leave nIfcNrNew at 32, which is refused here.
        if (nIfcNrNew >= 32)
        {
          System.Windows.Forms.MessageBox.Show(this.res.GetString("MSG_TOOMANYIFC"), this.res.GetString("MSG_INFO"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
          return 0;
        }
        // The interface table is re-read before the row for the new number is looked up.
        ReadInterface();

        if (m_dtIfc != null)
        {
          //then add a interface row to interface table or change the protocoll to sercos
          byte bIfcNr = nIfcNrNew;
          string szExpr = "Nr = " + bIfcNr.ToString();
          DataRow[] nRows = m_dtIfc.Select(szExpr);
          // With exactly one matching row, the row is switched to SERCOS in place and takes the
          // device's IP address. Timeout, Retries and Schnittstelle keep their current values.
          if(nRows != null && nRows.Length == 1)
          {
            // Row still exists
            DataRow nRow = nRows[0];
            byte bProt = Convert.ToByte(nRow["Protokoll"]);
            nRow["Protokoll"] = IFCTYPE.SERCOS;
            nRow["IPAdresse"] = dev.m_IpAddress;
            nRow["Port"] = 502;
            nRow["BlockAdresse"] = 0;
            nRow["OPCServer"] = "";
            nRow["OPCNode"] = "";

            // Marks the interface table as changed and enables both save controls.
            this.m_bIfcTableChanged = true;
            this.SaveTLB.Enabled = true;
            this.saveProjectMI.Enabled = true;

          }
          else if(nRows != null && nRows.Length < 1)
          {
            // new Row must be added
            DataRow nRow = m_dtIfc.NewRow();
            nRow["Nr"] = bIfcNr;
            nRow["Protokoll"] = IFCTYPE.SERCOS;
            nRow["IPAdresse"] = dev.m_IpAddress;
            nRow["Port"] = 502;
            nRow["BlockAdresse"] = 0;
            nRow["OPCServer"] = "";
            nRow["OPCNode"] = "";
            nRow["Timeout"] = 500;
            nRow["Retries"] = 1;
            nRow["Schnittstelle"] = 0;
            m_dtIfc.Rows.Add(nRow);
            this.m_bIfcTableChanged = true;
            this.SaveTLB.Enabled = true;
            this.saveProjectMI.Enabled = true;
          }
        }


      }
      catch(Exception e)
      {
        MESSAGE.Exception(e.Message);
        return nDevIfcNr;
      }

      // The free number is returned even when m_dtIfc is null and no table row was touched.
      return nIfcNrNew;
    }

    /// <summary>
    /// Opens the change-address dialog for the clicked device. Its combo list is filled from
    /// GetFreeDeviceAddresses for the device's interface and protocol, with the first entry
    /// preselected. On OK, non-SERCOS devices go through ChangeAddr, while SERCOS devices only get
    /// the field set. The programmer attached to the old address is then moved, and the device and
    /// item tables are marked changed. If no interface row matches, nothing happens.
    /// </summary>
    private void dev_ChangeDeviceAddr(object sender, System.EventArgs e)
    {
      try
      {
        DeviceControl dev = (DeviceControl)sender;
        // The old address is taken before the dialog runs, because ChangeDeviceAddressOfProgrammer
        // needs both the old and the new address.
        short	oldAddr = (short)dev.m_usAddr;
        short	nIfcNr = dev.m_IfcNr;
        short nDeviceType = dev.m_deviceType;

        if(dev.m_ParentIfcCtrl.m_ifcType == IFCTYPE.SERCOS)
        {
          // Under a SERCOS parent, the device's own m_DevIfcNr is the key of its interface table
          // row, not m_IfcNr.
          nIfcNr = dev.m_DevIfcNr;
        }

        string szExpr = "Nr = " + nIfcNr.ToString();
        DataRow[] nRows = m_dtIfc.Select(szExpr);
        if(nRows != null && nRows.Length > 0)
        {
          DataRow nRow = nRows[0];
          byte nProt = Convert.ToByte(nRow["Protokoll"]);

          ChangeDeviceAddrFrm frm = new ChangeDeviceAddrFrm(this.m_CultureString, this.m_cnfData, (byte)nIfcNr, oldAddr);
          
          frm.adrComboB.Items.Clear();
          frm.adrComboB.Text = "";

          // The protocol read from the interface row decides which address range is offered.
          byte[] nFreeDevAdr = this.GetFreeDeviceAddresses((byte)nIfcNr, nProt);

          foreach(byte nAdr in nFreeDevAdr)
          {
            frm.adrComboB.Items.Add(nAdr);
          }

          if(frm.adrComboB.Items.Count > 0)
          {
            frm.adrComboB.SelectedIndex = 0;
          }

          if(frm.ShowDialog(this.m_dtItem, this.m_dtDev) == DialogResult.OK)
          {
            if(nProt != IFCTYPE.SERCOS)
            {
              dev.ChangeAddr((ushort)frm.m_nAddr);
            }
            else
            {
              dev.m_usAddr = (ushort)frm.m_nAddr;
            }

            // dev.m_usAddr already holds the new address at this point.
            this.ChangeDeviceAddressOfProgrammer((ushort)oldAddr, dev.m_usAddr, (byte)nIfcNr);

            this.SaveTLB.Enabled = true;
            this.saveProjectMI.Enabled = true;
            this.m_bDevTableChanged = true;
            this.m_bItemTableChanged = true;
            SetToDesignView();
          }//if dlg
        }//if Anzahl > 0
      }
      catch(Exception ex)
      {
        MESSAGE.Exception(ex.Message);
      }		
    }

    /// <summary>
    /// The address range comes from the protocol code, with 0 to 99 kept for codes not listed. An
    /// address is free when m_dtDev has no row for this interface and address. If the interface has
    /// no devices at all, the whole range is returned without querying each address. For example,
    /// code 9 gives min = max = 1, so the result is either {1} or empty.
    /// </summary>
    private byte[] GetFreeDeviceAddresses(byte IfcNr, byte ifcType)
    {
      byte min=0;
      byte max=99;
      ArrayList retArr = new ArrayList();

      string szExpr = "Interfacenummer = " + IfcNr.ToString();

      // DataTable.Select with only a filter searches current rows, so rows marked Deleted do not
      // occupy an address.
      DataRow[] nRows = m_dtDev.Select(szExpr);
      bool bUseAll = false;

      if(nRows.Length <= 0)
      {
        bUseAll = true;
      }	

      switch(ifcType)
      {
        case 0:
        case 1:
        case 2:
        case 3:
        case 4:
        case 17:
          min=0;
          max=99;
          break;
        case 5:
        case 6:
        case 7:
        case 8:
        case IFCTYPE.SERCOS:
          min=0;
          max=254;
          break;
        case 9:
        case 12:
        case 18:
          min=1;
          max=1;
          break;
        case 16:
          min=1;
          max=254;
          break;
        case 10:
          min=100;
          max=100;
          break;
					
      }
      // Every max in the switch must stay below 255. With a byte counter, i <= 255 would always
      // hold.
      for(byte i=min;i<=max;i++)
      {
        if(bUseAll == true)
        {
          retArr.Add(i);
        }
        else
        {
          szExpr = "Interfacenummer = " + IfcNr.ToString() + " AND Adresse = " + i.ToString();
          nRows = m_dtDev.Select(szExpr);
          if(nRows.Length <= 0)
          {
            retArr.Add(i);
          }	
        }
      }

      byte[] retAdr = (byte[])retArr.ToArray(typeof(byte));

      return retAdr;
    }

    /// <summary>
    /// Reads the interface table if the adapter or table is still null, then returns the Protokoll
    /// of the first row whose Nr matches. The value 0 is also returned when no row matches or when
    /// reading fails.
    /// </summary>
    private byte GetInterfaceTypeForIFC(short IfcNr)
    {
      try
      {
        if(this.m_daIfc == null || this.m_dtIfc == null)
        {
          ReadInterface();
        }

        string szExpr = "Nr=" + IfcNr.ToString();
        DataRow[] nRows = this.m_dtIfc.Select(szExpr);
        if(nRows.Length > 0)
        {
          DataRow nRow = nRows[0];
          // This direct unboxing cast needs the column to hold a byte. Any other stored type
          // throws, ends in the catch, and returns 0.
          byte b = (byte)nRow["Protokoll"];
          return b;
        }
      }
      catch(Exception e)
      {
        MESSAGE.Exception(e.Message);
      }
		
      return 0;
    }

    /// <summary>
    /// Holds the result of the last import dialog. The toolbar handler reads it right after calling
    /// ImportConfig.
    /// </summary>
    private bool m_bImportOk = false;

    /// <summary>
    /// On OK, InitDesigner runs, and ReadConfigDatabase runs only if InitDesigner returned true.
    /// m_bInitDone is false for the duration and is set back to true whichever way InitDesigner
    /// went.
    /// </summary>
    private void ImportConfig()
    {
      DialogResult	dr;
      ImportConfigFrm	frm = new ImportConfigFrm(m_CultureString);

      dr = frm.ShowDialog();
      this.m_bImportOk = (dr == DialogResult.OK);
      if(dr == DialogResult.OK)
      {
        this.m_bInitDone = false;
        if(InitDesigner()==true)
        {
          ReadConfigDatabase();
        }
        this.m_bInitDone = true;
      }
    }

    /// <summary>
    /// Dispatches each toolbar button by comparing e.Button against the button fields. Only the
    /// first matching branch runs.
    /// </summary>
    private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
    {
      if(e.Button == this.AboutTLB)
      {
        this.AboutMI_Click(sender, e);
      }
      else if(e.Button == this.OpenTLB || e.Button == this.NewTLB)
      {
        // Pending changes are checked before either opening or creating a project replaces the
        // current one.
        this.CheckForSavingChanges();

        if(e.Button == this.OpenTLB)
        {
          this.openProjectMI_Click(sender, e);
        }
        else if(e.Button == this.NewTLB)
        {
          this.newProjectMI_Click(sender, e);
        }
      }
      else if(e.Button == this.DelProjectTLB)
      {
        this.delProjectMI_Click(sender, e);
      }
      else if(e.Button == this.ActivateConfigTLB)
      {
        // ActivateConfigTLB works as a toggle. Its Pushed state is mirrored into the Toolbox menu
        // check and the visibility of LeftPN.
        if(e.Button.Pushed == true)
        {
          this.ToolboxMI.Checked = true;
          this.LeftPN.Visible = true;
        }
        else
        {
          this.LeftPN.Visible = false;
          this.ToolboxMI.Checked = false;
        }
      }

      else if(e.Button == this.ImportTLB)
      {
        // ImportConfig reloads only when its dialog returns OK. The code below then clears
        // everything and reloads again, only when the dialog returned OK.
        this.ImportConfig();
        if(this.m_bImportOk == false)
        {
          return;
        }

        // All controls, adapters and tables are dropped before InitDesigner and ReadConfigDatabase
        // build the view again.
        this.m_bInitDone = false;

        this.MiddlePN.Controls.Clear();
        this.m_daDev = null;
        this.m_dtDev = null;

        this.m_daItem = null;
        this.m_dtItem = null;

        this.m_daIfc = null;
        this.m_dtIfc = null;

        this.m_daComP = null;
        this.m_dtComP = null;

        this.m_daPbus = null;
        this.m_dtPbus = null;

        this.m_daVersion = null;
        this.m_dtVersion = null;

        if(InitDesigner()==true)
        {
          ReadConfigDatabase();
        }

        this.m_bInitDone = true;
      }
      else if(e.Button == this.ViewerTLB)
      {
        this.ViewerMI_Click(sender, e);
      }
      else if(e.Button == this.SaveTLB)
      {
        this.SaveDatabaseChanges();
      }
      else if(e.Button == this.CopyTLB)
      {
        // Paste is enabled first and disabled again below when nothing is selected. Copy picks the
        // selected device first, then the interface, then the programmer.
        this.PasteTLB.Enabled = true;

        if(m_dev != null)
        {
          this.m_ObjectToCopy = null;
          this.m_ObjectToCopy = this.m_dev;
          // DataTable.Clone copies only the schema. The selected device's rows are then copied
          // column by column into new rows, so the clones hold the values as they were at copy
          // time.
          this.m_dtItemClone = this.m_dtItem.Clone();
          this.m_dtDevClone = this.m_dtDev.Clone();

          foreach(DataRow nClRow in this.m_dtDev.Select("Interfacenummer=" + 
            m_dev.m_DevIfcNr.ToString() + " AND Adresse=" + m_dev.m_usAddr.ToString()))
          {
            DataRow nRow = this.m_dtDevClone.NewRow();
            for(int i=0; i<nClRow.ItemArray.Length; i++)
            {
              nRow[i] = nClRow[i];
            }
            this.m_dtDevClone.Rows.Add(nRow);
          }
					
          foreach(DataRow nClRow in this.m_dtItem.Select("Interfacenummer=" + 
            m_dev.m_DevIfcNr.ToString() + " AND Adresse=" + m_dev.m_usAddr.ToString()))
          {
            DataRow nRow = this.m_dtItemClone.NewRow();
            for(int i=0; i<nClRow.ItemArray.Length; i++)
            {
              nRow[i] = nClRow[i];
            }
            this.m_dtItemClone.Rows.Add(nRow);
          }
        }
        else if(this.m_ifc != null)
        {
          this.m_ObjectToCopy = null;
          this.m_ObjectToCopy = this.m_ifc;
        }
        else if(this.m_prog != null)
        {
          this.m_ObjectToCopy = null;
          this.m_ObjectToCopy = this.m_prog;
        }
        else
        {
          this.PasteTLB.Enabled = false;
        }
      }
      else if(e.Button == this.PasteTLB)
      {
        if(m_ObjectToCopy != null)
        {
          // Without a selected interface, a new one is created (last argument true). A SERCOS
          // source passes 0 and any other passes its own m_IfcNr. Into a selected interface, the
          // paste is allowed only when both family types match, and the last argument stays true
          // just for SERCOS sources.
          if(m_ObjectToCopy.GetType() == typeof(DeviceControl))
          {
            DeviceControl dev = (DeviceControl)m_ObjectToCopy;

            if(this.m_ifc == null)
            {
              // we are NOT pasting into an existing interface but create a new one
              if(dev.m_ParentIfcCtrl.m_ifcType == IFCTYPE.SERCOS)
              {
                CopyDevice(dev, 0, m_dtDevClone, m_dtItemClone, true);
              }
              else
              {
                CopyDevice(dev, dev.m_IfcNr, m_dtDevClone, m_dtItemClone, true);
              }
            }
            else
            {								
              // we are pasting into an existing interface
              if(IFCTYPE.GetFamilyType(dev.m_ParentIfcCtrl.m_ifcType) == 
                IFCTYPE.GetFamilyType(this.m_ifc.m_ifcType))
              {
                if(dev.m_ParentIfcCtrl.m_ifcType == IFCTYPE.SERCOS)
                {
                  CopyDevice(dev, this.m_ifc.m_IfcNr, m_dtDevClone, m_dtItemClone, true);
                }
                else
                {
                  CopyDevice(dev, this.m_ifc.m_IfcNr, m_dtDevClone, m_dtItemClone, false);
                }
              }
              else
              {
                MessageBox.Show(this.res.GetString("MSG_WRONGIFC"), this.res.GetString("MSG_COPY"), 
                  MessageBoxButtons.OK, MessageBoxIcon.Error);
              }
            }//m_ifc
          }
          else if(m_ObjectToCopy.GetType() == typeof(IfcControl))
          {
            // One new interface of the original's type is added, and a null result aborts the
            // paste. Every DeviceControl whose m_IfcNr equals the original's is then copied with
            // the overload that takes no clone tables.
            IfcControl orgifc = (IfcControl)m_ObjectToCopy;
            short newIfcType = orgifc.m_ifcType;

            //Create only one new interface
            IfcControl newIfc = AddIfcControlToPictureBox	(newIfcType, 0, 1);	

            if(newIfc == null)
            {
              return;
            }

            CheckIfcParameterInDatabase(newIfc);
							
            //this time we get all devices in MiddlePN not from database

            foreach(Control ctrl in this.MiddlePN.Controls)
            {
              if(ctrl.GetType() == typeof(DeviceControl))
              {
                DeviceControl dev = (DeviceControl)ctrl;
                if(dev.m_IfcNr == orgifc.m_IfcNr)
                {
                  CopyDevice(dev, (short)newIfc.m_IfcNr, true);
                }
              }
            }
          }
          else if(m_ObjectToCopy.GetType() == typeof(ProgrammerControl) && this.m_dev != null)
          {
            // Pasting a programmer needs a selected device as target. m_bInitDone is false while
            // the copy runs.
            this.m_bInitDone = false;
            ProgrammerControl prog = (ProgrammerControl)m_ObjectToCopy;
            CopyProgrammerKS108(m_dev, prog.m_ParentDevCtrl.m_DevIfcNr, -1);
            this.m_bInitDone = true;
          }
        }
        else
        {
          PasteTLB.Enabled = false;
        }
      }
      else if(e.Button == this.DeleteTLB)
      {
        // A device is removed only if DeleteDevice succeeds. An interface is always removed
        // through DeleteIfc. Both paths then clear MiddlePN, rebuild it from the database and mark
        // the device and item tables changed. A programmer is handed to progCtrl_DeleteDevice.
        if(null != m_dev)
        {
          short usAddr = (short)m_dev.m_usAddr;
          short nIfcNr = m_dev.m_DevIfcNr;
					
          if(this.DeleteDevice(nIfcNr, usAddr, true))
          {
            this.CheckForDeletingHisGroups();
            this.MiddlePN.Controls.Remove(m_dev);
            m_dev = null;
            this.MiddlePN.Controls.Clear();

            this.m_bInitDone = false;
            ReadConfigDatabase();
            this.m_bInitDone = true;

            SaveTLB.Enabled = true;
            saveProjectMI.Enabled = true;
            this.m_bDevTableChanged = true;
            this.m_bItemTableChanged = true;
            SetToDesignView();
          }
        }
        else if(null != m_ifc)
        {
          DeleteIfc(m_ifc);

          this.MiddlePN.Controls.Remove(m_ifc);
          m_ifc = null;

          this.MiddlePN.Controls.Clear();

          this.m_bInitDone = false;
          ReadConfigDatabase();
          this.m_bInitDone = true;

          SaveTLB.Enabled = true;
          saveProjectMI.Enabled = true;
          this.m_bDevTableChanged = true;
          this.m_bItemTableChanged = true;
          SetToDesignView();
        }
        else if(null != m_prog)
        {
          this.progCtrl_DeleteDevice(m_prog, e);
        }

				
        // The clipboard and the copy, delete and paste buttons are reset after every delete click,
        // whichever branch ran, even when nothing was selected.
        m_ObjectToCopy = null;
        this.CopyTLB.Enabled = false;
        this.DeleteTLB.Enabled = false;
        this.PasteTLB.Enabled = false;

      }
      else if(e.Button == this.LineTLB)
      {
        // The dialog is modal. Once it closes, whatever its result, a fresh ProgramConfig is
        // initialised. Because m_ConfigData is passed by ref, Init may assign a new object to the
        // field.
        LinediaForm frm = new LinediaForm(this.m_CultureString, this.m_ConfigData, this.res);
        frm.ShowDialog();
        TordeVel.ProgramConfig tmpPrg = new ProgramConfig();
        tmpPrg.Init(ref this.m_ConfigData, System.Windows.Forms.Application.StartupPath, CONSTANTS.GetSwType(), this.m_CultureString);
      }
      else if (e.Button == this.LineDiaATracks)
      {
        LinediaAnalogTracks frm = new LinediaAnalogTracks(this.m_CultureString, this.m_ConfigData, this.res);
        frm.ShowDialog();
        TordeVel.ProgramConfig tmpPrg = new ProgramConfig();
        tmpPrg.Init(ref this.m_ConfigData, System.Windows.Forms.Application.StartupPath, CONSTANTS.GetSwType(), this.m_CultureString);
      }
      else if (e.Button == this.LineDiaDTracks)
      {
        LinediaDigitalTracks frm = new LinediaDigitalTracks(this.m_CultureString, this.m_ConfigData, this.res);
        frm.ShowDialog();
        TordeVel.ProgramConfig tmpPrg = new ProgramConfig();
        tmpPrg.Init(ref this.m_ConfigData, System.Windows.Forms.Application.StartupPath, CONSTANTS.GetSwType(), this.m_CultureString);
      }
    }

    /// <summary>
    /// Selects an interface and deselects any device or programmer. The previous interface gets
    /// back the colour saved in m_ifcSavColor, but only if that colour is not Black, which is also
    /// the highlight colour. SERCOS interfaces cannot be copied and collapse the right panel. Other
    /// interfaces load their interface and device grids. Paste is enabled only when the clipboard
    /// holds a DeviceControl.
    /// </summary>
    private void ifc_Click(object sender, System.EventArgs e)
    {
      SetToDesignView();
      this.PasteTLB.Enabled = false;
      m_ActiveControl = sender;

      if(m_ifcSavColor != Color.Black && m_ifc != null)
      {
        m_ifc.BackColor = m_ifc.mainPN.BackColor = m_ifcSavColor;
        m_ifc.ForeColor = Color.Black;
      }

      m_ifc = (IfcControl)sender;

      if(m_ifc.m_ifcType != IFCTYPE.SERCOS)
      {
        this.CopyTLB.Enabled = true;
        this.DeleteTLB.Enabled = true;

        ReadInterfaceToFlexGrid(m_ifc.m_IfcNr);
        this.BottomPN.Height = this.Height / 4;
        this.ReadDeviceToFlexGrid(m_ifc.m_IfcNr, 65535);

        // The right panel is widened to the right edge of c1FG1's last column plus a 60-pixel
        // margin.
        this.RightPN.Width = this.c1FG1.Cols[this.c1FG1.Cols.Count - 1].Right + 60;
        this.splitterRight.Visible = true;

        // The colour must be saved before it is set to Black below. Otherwise the next restore
        // would see Black and be skipped.
        m_ifcSavColor = m_ifc.mainPN.BackColor;
      }
      else
      {
        this.CopyTLB.Enabled = false;
        this.DeleteTLB.Enabled = true;
        this.RightPN.Width = 4;
        this.splitterRight.Visible = false;
        m_ifcSavColor = m_ifc.mainPN.BackColor;
      }
			
      m_ifc.BackColor = m_ifc.mainPN.BackColor = Color.Black;
      m_ifc.ForeColor = Color.White;



      if(m_savColor != Color.Black && m_dev != null)
      {
        m_dev.BackColor = m_savColor;
        m_dev.ForeColor = Color.Black;
        m_dev.lblDescr.ForeColor = Color.Blue;
        m_dev = null;
      }

      if(this.m_ObjectToCopy != null)
      {
        if(m_ObjectToCopy.GetType() == typeof(DeviceControl))
        {
          this.PasteTLB.Enabled = true;
        }
      }
		

      if(m_progSavColor != Color.Black && m_prog != null)
      {
        m_prog.BackColor = m_progSavColor;
        m_prog.ForeColor = Color.Black;
        m_prog = null;
      }
    }

    /// <summary>
    /// The toolbox is created the first time the mouse hovers over its button, while m_ToolBox is
    /// still null.
    /// </summary>
    private void ToolboxBTN_MouseHover(object sender, System.EventArgs e)
    {
      if(m_ToolBox == null)
      {
        this.toolboxPN.Width = 200;
          
        this.CreateToolBox();
      } 
    }

    private void dlg_Closed(object sender, System.EventArgs e)
    {
      this.toolBar1.Visible = true;
    }

    /// <summary>
    /// Selects a device, following the same colour-restore rules as ifc_Click for the previous
    /// device, interface and programmer. Copy and delete are enabled. Paste is enabled only when
    /// the clipboard holds a ProgrammerControl. The device grid is loaded, and a device under a
    /// SERCOS interface also shows its own interface row, keyed by m_DevIfcNr.
    /// </summary>
    private void dev_Click(object sender, System.EventArgs e)
    {
      SetToDesignView();
      m_ActiveControl = sender;
      this.BottomPN.Height = this.Height / 4;

      if(m_savColor != Color.Black && m_dev != null)
      {
        m_dev.BackColor = m_savColor;
        m_dev.ForeColor = Color.Black;
        m_dev.lblDescr.ForeColor = Color.Blue;
      }

      if(m_ifcSavColor != Color.Black && m_ifc != null)
      {
        m_ifc.BackColor = m_ifc.mainPN.BackColor = m_ifcSavColor;
        m_ifc.ForeColor = Color.Black;
        m_ifc = null;
      }

      this.CopyTLB.Enabled = true;
      this.DeleteTLB.Enabled = true;
      this.PasteTLB.Enabled = false;
		
      if(m_progSavColor != Color.Black && m_prog != null)
      {
        m_prog.BackColor = m_progSavColor;
        m_prog.ForeColor = Color.Black;
        m_prog = null;
      }

      if(this.m_ObjectToCopy != null)
      {
        if(m_ObjectToCopy.GetType() == typeof(ProgrammerControl))
        {
          this.PasteTLB.Enabled = true;
        }
      }

      m_dev = (DeviceControl)sender;
		
      // The device's colour is saved before it is overwritten with the highlight colour.
      m_savColor = m_dev.BackColor;
      m_dev.BackColor = Color.Black;
      m_dev.ForeColor = Color.White;
      m_dev.lblDescr.ForeColor = Color.LightBlue;

      ReadDeviceToFlexGrid(m_dev.m_DevIfcNr, (ushort)m_dev.m_usAddr);
      if(m_dev.m_ParentIfcCtrl.m_ifcType == IFCTYPE.SERCOS)
      {
        ReadInterfaceToFlexGrid(m_dev.m_DevIfcNr);
        this.RightPN.Width = this.c1FG1.Cols[this.c1FG1.Cols.Count - 1].Right + 60;
        this.splitterRight.Visible = true;
      }
    }

    private void ConfigDesigner_Resize(object sender, System.EventArgs e)
    {
      // The bottom panel is kept at a quarter of the form height unless it has been collapsed to
      // 10 pixels or less.
      if(BottomPN.Height > 10)
      {
        this.BottomPN.Height = this.Height / 4;
      }
    }

    /// <summary>
    /// m_c1FG1Mode selects what c1FG1 shows: 0 for interface, 1 for item, 2 for programmer. While
    /// m_bDontDoCellBeforeEdit is true, the BeforeEdit handlers do not overwrite m_CellBeforeEdit.
    /// </summary>
    private void c1FG1_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
    {
      this.m_bDontDoCellBeforeEdit	= true;
      
      if(m_c1FG1Mode == 0)
      {
        // A positive interface number reloads the grid and copies Schnittstelle and Protokoll into
        // the active IfcControl. The table is marked changed whatever the result.
        short nResIfcNr = UTILSCONFIG.AfterEditInterface(this.m_dtIfc, this.c1FG1);
        if(nResIfcNr > 0)
        {
          this.ReadInterfaceToFlexGrid(nResIfcNr);

          if(this.m_ActiveControl != null)
          {
            if(this.m_ActiveControl.GetType() == typeof(IfcControl))
            {
              // now we have to change the comport and the type in the ifc control
              string szExpr = "Nr = " + nResIfcNr.ToString();
              DataRow[] nRows = m_dtIfc.Select(szExpr);
              if(nRows.Length > 0)
              {
                byte bComport = Convert.ToByte(nRows[0]["Schnittstelle"]);
                short nIfcType = Convert.ToInt16(nRows[0]["Protokoll"]);
                ((IfcControl)(this.m_ActiveControl)).m_ifcType = nIfcType;
                ((IfcControl)(this.m_ActiveControl)).ComPort = bComport;
              }
            }
          }
        }
        this.SaveTLB.Enabled = true;
        this.saveProjectMI.Enabled = true;
        this.m_bIfcTableChanged = true;
      }
      else if(m_c1FG1Mode == 1)
      {
        // A positive PID counts as accepted. A single-row selection below the header in c1FG2 is
        // then re-applied to the item table. Otherwise the saved cell value is written back and
        // AfterEditItem runs again to apply it.
        int	nResPid = UTILSCONFIG.AfterEditItem(this.m_dtItem, this.c1FG1, this.c1FG2, this.m_bOldModbusFormat);
        if(nResPid > 0)
        {
          C1.Win.C1FlexGrid.CellRange selRang = this.c1FG2.Selection;
          if(selRang.r1 > 0)
          {
            if(selRang.r1 == selRang.r2)
            {
              UTILSCONFIG.AfterEditItemtable(this.m_dtItem, this.c1FG2, selRang.r1, this.m_bOldModbusFormat);
            }
          }
          this.SaveTLB.Enabled = true;
          this.saveProjectMI.Enabled = true;
          this.m_bItemTableChanged = true;
        }
        else
        {
          // restore old value
          this.c1FG1[e.Row, e.Col] = this.m_CellBeforeEdit;
          UTILSCONFIG.AfterEditItem(this.m_dtItem, c1FG1, c1FG2, this.m_bOldModbusFormat);
        }
      }
      else if(m_c1FG1Mode == 2)
      {
        this.AfterEditProgrammer(e);
      }
      this.m_bDontDoCellBeforeEdit	= false;
    }

    /// <summary>
    /// In programmer mode, BeforeEditProgrammer alone decides whether to cancel. Otherwise row 1 is
    /// locked, and any edit that is not cancelled stores its starting value for a possible restore.
    /// </summary>
    private void c1FG1_BeforeEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
    {
      int nRow = e.Row;
      if(m_c1FG1Mode == 2)
      {
        e.Cancel = this.BeforeEditProgrammer(e);
        return;
      }
      if(nRow == 1)
      {
        // cell in FG1 is not editable
        e.Cancel = true;
      }

      if(e.Cancel == false && this.m_bDontDoCellBeforeEdit == false)
      {
        // save old value
        this.m_CellBeforeEdit = this.c1FG1[e.Row, e.Col];
      }
    }

    /// <summary>
    /// A negative PID rejects the edit: the saved value is put back and the row is re-applied. Zero
    /// or more counts as accepted, which marks the item table changed and reloads the item grid for
    /// that PID.
    /// </summary>
    private void c1FG2_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
    {
      int nRow = e.Row;
      int nCol = e.Col;
      this.m_bDontDoCellBeforeEdit	= true;
      int nResPid = UTILSCONFIG.AfterEditItemtable(this.m_dtItem, this.c1FG2, nRow, this.m_bOldModbusFormat);
      if(nResPid < 0)
      {
        // restore old value
        this.c1FG2[nRow, nCol] = this.m_CellBeforeEdit;
        UTILSCONFIG.AfterEditItemtable(this.m_dtItem, this.c1FG2, nRow, this.m_bOldModbusFormat);
      }
      else
      {
        this.SaveTLB.Enabled = true;
        this.saveProjectMI.Enabled = true;
        this.m_bItemTableChanged = true;
        this.ReadItemToFlexGrid(nResPid);
      }
      this.m_bDontDoCellBeforeEdit	= false;
    }

    /// <summary>
    /// Cells whose user data is the string "DONTEDIT" cannot be edited. The pre-edit value is
    /// stored under the same rule as in c1FG1.
    /// </summary>
    private void c1FG2_BeforeEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
    {
      object obj = this.c1FG2.GetUserData(e.Row, e.Col);
      if(obj != null)
      {
        if(obj.GetType() == typeof(System.String))
        {
          string userdt = (string)obj;
          if(userdt == "DONTEDIT")
          {
            e.Cancel = true;
          }
        }
      }

      if(e.Cancel == false && this.m_bDontDoCellBeforeEdit == false)
      {
        // save old value
        this.m_CellBeforeEdit = this.c1FG2[e.Row, e.Col];
      }
    }

    /// <summary>
    /// The row's Itemname and PID are read before deletion. The grid deletion is cancelled unless
    /// DeleteRow reports success.
    /// </summary>
    private void c1FG2_BeforeDeleteRow(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
    {
      string szSelName = Convert.ToString(this.c1FG2[e.Row, "Itemname"]);
      int nPid = Convert.ToInt32(this.c1FG2[e.Row, "PID"]);

      if(false == this.DeleteRow(szSelName, nPid))
      {
        e.Cancel = true;
      }
    }

    /// <summary>
    /// Requires m_drArrItem to be set, a PID of zero or more and a non-null name, and asks for
    /// confirmation with %ITEM% replaced by the name. On Yes, the first row with that PID that is
    /// not already Deleted is marked for deletion, and true is returned. A No answer, an unmet
    /// precondition or no matching row all return false.
    /// </summary>
    private bool DeleteRow(string szItem, int nPid)
    {
      int			nPidTemp = -1;
      DataRow		nRow = null;

      if(this.m_drArrItem != null)
      {
        if(nPid >= 0 && szItem != null)
        {
          DialogResult dr;
          string szMsg = this.res.GetString("MSG_ITEMDELETE");
          szMsg = szMsg.Replace("%ITEM%", szItem);

          dr = MessageBox.Show(szMsg, this.res.GetString("MSG_DEL"), 
            MessageBoxButtons.YesNo, MessageBoxIcon.Question);

          if(dr == DialogResult.Yes)
          {
            for(int i=0;i<m_dtItem.Rows.Count;i++)
            {
              nRow	  = this.m_dtItem.Rows[i];

              // Fields of a Deleted row cannot be read through the default row version and would
              // throw, so such rows are skipped.
              if(nRow.RowState != DataRowState.Deleted)
              {
                nPidTemp = Convert.ToInt32(nRow["PID"]);
                if(nPidTemp == nPid)
                {
                  m_dtItem.Rows[i].Delete();
                  return true;
                }
              }
            }
          }
          else
          {
            return false;
          }
        }
      }
      return false;
    }

    /// <summary>
    /// After the grid row is gone, the item table is marked changed and saving is enabled.
    /// </summary>
    private void c1FG2_AfterDeleteRow(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
    {
      this.SaveTLB.Enabled = true;
      this.saveProjectMI.Enabled = true;
      this.m_bItemTableChanged = true;
    }

    /// <summary>
    /// Edits are ignored while c1FG1 is in programmer mode. m_c1FG3Mode sends the edit to the
    /// com-port handler (0) or the PBus handler (1). Saving is enabled before either runs.
    /// </summary>
    private void c1FG3_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
    {
      if(m_c1FG1Mode == 2)
      {
        return;
      }
      this.SaveTLB.Enabled = true;
      this.saveProjectMI.Enabled = true;
      if(m_c1FG3Mode == 0)
      {
        AfterEditComport(sender, e);
      }
      else if(m_c1FG3Mode == 1)
      {
        AfterEditPBus(sender, e);
      }
    }

    /// <summary>
    /// The com port key is in cell (1,1) of c1FG3 and is mapped through its combo list. Every
    /// non-deleted m_dtComP row with that ComPort then takes the values from grid rows 2 onward.
    /// Each row's cell user data names the target column, and rows with empty user data or a null
    /// value are skipped. The table is marked changed even after an exception.
    /// </summary>
    private void AfterEditComport(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
    {			
      int nRow = e.Row;
      string szSel = null;
      DataRow	nRowChanged = null;

      // get the comport of the dataset to be changed
      C1.Win.C1FlexGrid.CellRange rCR = this.c1FG3.GetCellRange(1, 1, 1, 1);
      Object comPort = this.GetValueFromComboList("ComPort", 
        rCR.Style.ComboList.Trim(), rCR.Style.UserData, this.c1FG3[1, 1]);

      short nSelComPort = Convert.ToInt16(comPort);

      short comPValue = 0;

      try
      {
        for(int i=0;i<m_dtComP.Rows.Count;i++)
        {
          nRowChanged = m_dtComP.Rows[i];

          if(nRowChanged.RowState != DataRowState.Deleted)
          {
            comPort = nRowChanged["ComPort"];
            comPValue = Convert.ToInt16(comPort);

            if(comPValue == nSelComPort)
            {
              // this is the row to be changed
              for(int r=2;r<this.c1FG3.Rows.Count;r++)
              {
                rCR = this.c1FG3.GetCellRange(r, 1, r, 1);
                szSel= (string)rCR.UserData;
                if(szSel != null && szSel.Trim().Length > 0)
                {
                  if(this.c1FG3[r, 1] != null)
                  {
                    // A check box state is written as a bool. A combo list other than a bare
                    // "|..." is mapped through GetValueFromComboList. Any other cell value is
                    // stored as it is.
                    C1.Win.C1FlexGrid.CheckEnum ce = c1FG3.GetCellCheck(r, 1);
                    if(ce == C1.Win.C1FlexGrid.CheckEnum.Checked)
                    {
                      nRowChanged[szSel] = true;
                    }
                    else if(ce == C1.Win.C1FlexGrid.CheckEnum.Unchecked)
                    {
                      nRowChanged[szSel] = false;
                    }
                    else if(rCR.Style != null && rCR.Style.ComboList.Trim().Length > 0 && rCR.Style.ComboList.Trim() != @"|...")
                    {
                      nRowChanged[szSel] = this.GetValueFromComboList(szSel, 
                        rCR.Style.ComboList.Trim(), rCR.Style.UserData, 
                        this.c1FG3[r, 1]);
                    }
                    else
                    {
                      nRowChanged[szSel] = this.c1FG3[r, 1];
                    }
                  }
                }
              }
            }
          }
        }
      }
      catch(Exception ex)
      {
        MESSAGE.Exception(ex.Message);
      }
      this.SaveTLB.Enabled = true;
      this.saveProjectMI.Enabled = true;
      this.m_bComPortTableChanged = true;

    }
  }
}
