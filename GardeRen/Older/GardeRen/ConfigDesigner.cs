/*
 * Builds a pop-up toolbox on the designer form whose second tab depends on what is selected, and
 * turns toolbox items dropped on the middle panel into placed interface or device controls. With
 * nothing selected the tab offers interface types; with an interface selected it offers the device
 * types listed for that interface's family. A drop creates an IfcControl or a DeviceControl in
 * MiddlePN, works out its position and draws connector lines; for devices added after loading, a
 * dialog first collects the address and description. m_ActiveControl, m_ToolBox,
 * m_bDontCloseAutomatic, m_bInitDone and the table-changed flags are shared across these handlers.
 */
using System;
using System.Data;
using System.Windows.Forms;
using PELRAVELNetDbApi;


namespace GardeRen
 {
  public partial class ConfigDesigner : System.Windows.Forms.Form
  { 
    /// <summary>
    /// Rebuilds the toolbox from scratch: a fresh ToolBox is created, given one fixed first tab,
    /// and then gets a second tab filled according to the family of m_ActiveControl. Each item
    /// carries a prototype control (IfcControl or DeviceControl); the drop handler reads only that
    /// prototype's runtime type and its type code.
    /// </summary>
    private void CreateToolBox()
    {
      // A new instance is created on every call; the mouse-leave and drop handlers dispose it and
      // set the field back to null.
      m_ToolBox = new ToolBox();
      m_ToolBox.BackColor = System.Drawing.SystemColors.Control;
      m_ToolBox.Dock = System.Windows.Forms.DockStyle.Fill;
      m_ToolBox.TabHeight = 18;
      m_ToolBox.ItemHeight = 20;
      m_ToolBox.ItemSpacing = 1;
      m_ToolBox.ItemHoverColor = System.Drawing.Color.BurlyWood;
      m_ToolBox.ItemNormalColor = System.Drawing.SystemColors.Control;
      m_ToolBox.ItemSelectedColor = System.Drawing.Color.Linen;
      m_ToolBox.Name = "m_ToolBox";
      m_ToolBox.Size = new System.Drawing.Size(208, 405);
      m_ToolBox.Location = new System.Drawing.Point(0, 0);
      m_ToolBox.SetImageList(ToolBoxImageList);
      toolboxPN.Controls.Add(m_ToolBox);
      // Tab 0 is this generic tab, so the context tab added below always gets index 1, which is
      // why iForeTab is 1 in every branch.
      m_ToolBox.AddTab("Toolbox ", -1);

      int iForeTab = 1;
      // Mode 2 ignores the type argument and is true only when m_ActiveControl is null, i.e.
      // nothing is selected, so the tab lists interfaces.
      if (CheckActiveControl(m_ActiveControl, -1, 2))                //-1: no device and no ifc selected
      {    
        // The second AddItem argument is an image index into ToolBoxImageList; the prototype
        // IfcControl records which interface type the drop will create.
        m_ToolBox.AddTab(res.GetString("TOOLBOX_COMTAB"), 1);
        iForeTab = 1;
        m_ToolBox[iForeTab].AddItem(res.GetString("TOOLBOX_ISO1745"), 5, true, new IfcControl(m_CultureString, (short)IFCTYPE.IFC.IFC_ISO1745));
        m_ToolBox[iForeTab].AddItem(res.GetString("TOOLBOX_ISO1745PB"), 5, true, new IfcControl(m_CultureString, (short)IFCTYPE.IFC.IFC_ISO1745_PB));
        m_ToolBox[iForeTab].AddItem(res.GetString("TOOLBOX_MODBUS"), 6, true, new IfcControl(m_CultureString, (short)IFCTYPE.IFC.IFC_MODBUS_BINARY));
        m_ToolBox[iForeTab].AddItem(res.GetString("TOOLBOX_MODBUSTCPGATEWAY"), 7, true, new IfcControl(m_CultureString, (short)IFCTYPE.IFC.IFC_MODBUS_BINARY_TCPGATEWAY));
        m_ToolBox[iForeTab].AddItem(res.GetString("TOOLBOX_MODBUSTCP"), 7, true, new IfcControl(m_CultureString, (short)IFCTYPE.IFC.IFC_MODBUS_BINARY_TCP_CLIENT_SERVER));
        m_ToolBox[iForeTab].AddItem(res.GetString("TOOLBOX_MODBUSPBK"), 7, true, new IfcControl(m_CultureString, (short)IFCTYPE.IFC.IFC_MODBUS_BINARY_PB));
        m_ToolBox[iForeTab].AddItem(res.GetString("TOOLBOX_PROFIBUS"), 8, true, new IfcControl(m_CultureString, (short)IFCTYPE.IFC.IFC_PROFIBUS));
        m_ToolBox[iForeTab].AddItem(res.GetString("TOOLBOX_OPCSERVER"), 20, true, new IfcControl(m_CultureString, (short)IFCTYPE.IFC.IFC_OPCWRAPPER));
        m_ToolBox[iForeTab].AddItem(res.GetString("TOOLBOX_ARITHM" ), 9, true, new IfcControl(m_CultureString, (short)IFCTYPE.IFC.IFC_ARITHM));
      }
      else if (CheckActiveControl(m_ActiveControl, (short)IFCTYPE.IFC.IFC_ISO1745, 0))                     // ISO Ifc
      {    
        // Mode 0 compares the family returned by IFCTYPE.GetFamilyType with the given type, so
        // every interface type that GetFamilyType maps to this family opens this device list.
        m_ToolBox.AddTab(res.GetString("TOOLBOX_ISO1745TAB"), 2);
        iForeTab = 1;
        // The two PB variants of this family skip the first six devices and only get the entries
        // starting at KS92.
        if ((((IfcControl)m_ActiveControl).m_ifcType != (short)IFCTYPE.IFC.IFC_ISO1745_PB) &&
            (((IfcControl)m_ActiveControl).m_ifcType != (short)IFCTYPE.IFC.IFC_ISO1745_PB_V10))
        {
          // The address 9999 and the null IP address and description only fill the prototype; the
          // drop handler takes just m_deviceType from it.
          m_ToolBox[iForeTab].AddItem("Digital280", 21, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS280DIGITAL, 9999, null, null));
          m_ToolBox[iForeTab].AddItem("Digital380", 22, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS380DIGITAL, 9999, null, null));
          m_ToolBox[iForeTab].AddItem("KS4290", 40, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS4290, 9999, null, null));
          m_ToolBox[iForeTab].AddItem("KS40", 25, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS40, 9999, null, null));
          m_ToolBox[iForeTab].AddItem("KS50", 25, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS50, 9999, null, null));
          m_ToolBox[iForeTab].AddItem("KS90", 31, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS90, 9999, null, null));
        }
        m_ToolBox[iForeTab].AddItem("KS92", 33, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS92, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("KS94", 34, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS94, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("KS98 / -1", 36, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS981, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("KS800", 49, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS800, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("KS816", 48, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS816, 9999, null, null));
      }
      else if (CheckActiveControl(m_ActiveControl, (short)IFCTYPE.IFC.IFC_MODBUS_BINARY, 0))                     // Modbus Ifc
      {          
        m_ToolBox.AddTab(res.GetString("TOOLBOX_MODBUSTAB"), 2);
        iForeTab = 1;
        m_ToolBox[iForeTab].AddItem("KS40-1",   24, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS40_1, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("KS40-1WH", 24, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS40_1_WH, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("KS50-1",   28, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS50_1, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("KS50-1TCont", 27, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS50_1TCont, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("KS90-1",   29, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS90_1, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("KS90-1P",  30, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS90_1P, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("KS90-1S",  29, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS90_1S, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("KS92-1",   32, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS92_1, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("KS92-1P",  32, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS92_1P, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("KS98-1",   36, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS98_1, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("TB40-1",   43, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.TB40_1, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("KS45",     26, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS45, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("TB45",     43, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.TB45, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("CI45",  44, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.ControlNet45, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("RM200-System", 42, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.RM200_System, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("KS3000",   37, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS3000, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("KS3010",   38, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS3010, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("Digital280-1", 23, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.D280_1, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("IDL100", 11, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.S908IDS, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("ISM101", 11, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.ISM101, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("e.bloxx A1-1", 47, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.EBLOXX_A1_1, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("e.bloxx A3-1", 47, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.EBLOXX_A3_1, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("e.bloxx A4-1", 47, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.EBLOXX_A4_1, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("e.bloxx D1-1", 47, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.EBLOXX_D1_1M, 9999, null, null));
        m_ToolBox[iForeTab].AddItem("e.bloxx A6-2CF", 47, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.EBLOXX_A6_2CF, 9999, null, null));
        m_ToolBox[iForeTab].AddItem(res.GetString("TOOLBOX_OTHERMODBUS"), 11, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.OTHER_MODBUS, 9999, null, null));
      }
      else if (CheckActiveControl(m_ActiveControl, (short)IFCTYPE.IFC.IFC_MODBUS_BINARY_TCP_CLIENT_SERVER, 0))       // Modbus-TCP Ifc
      {                    
        m_ToolBox.AddTab(res.GetString("TOOLBOX_MODBUSTCPTAB"), 2);
        iForeTab = 1;
        // Prototypes for the TCP client/server interface carry a zeroed IP string; the drop
        // handler sets the same string again for new devices.
        m_ToolBox[iForeTab].AddItem("KS108",   50, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.KS108, 9999, "000.000.000.000", null));
        m_ToolBox[iForeTab].AddItem("RM200-System", 42, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.RM200_System, 9999, "000.000.000.000", null));
        m_ToolBox[iForeTab].AddItem(res.GetString("TOOLBOX_OTHERMODBUSTCP"), 11, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.OTHER_MODBUS, 9999, "000.000.000.000", null));
      }
      else if (CheckActiveControl(m_ActiveControl, (short)IFCTYPE.IFC.IFC_MODBUS_BINARY_TCPGATEWAY, 0))             // Modbus-TCP gateway Ifc
      {                    
        m_ToolBox.AddTab(res.GetString("TOOLBOX_MODBUSTCPTAB"), 2);
        iForeTab = 1;
        m_ToolBox[iForeTab].AddItem(res.GetString("TOOLBOX_OTHERMODBUSTCP"), 11, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.OTHER_MODBUS, 9999, null, null));
      }
      else if (CheckActiveControl(m_ActiveControl, (short)IFCTYPE.IFC.IFC_PROFIBUS, 0) ||                           // Profibus Ifc
               CheckActiveControl(m_ActiveControl, (short)IFCTYPE.IFC.IFC_ETHERNET_ECP, 0))                         // ECP Ifc
      {    
        m_ToolBox.AddTab(res.GetString("TOOLBOX_PROFIBUSTAB"), 5);
        iForeTab = 1;
        m_ToolBox[iForeTab].AddItem(res.GetString("TOOLBOX_OTHERPROFIBUS"), 11, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.OTHER_PROFIBUS, 9999, null, null));
      }
      else if (CheckActiveControl(m_ActiveControl, (short)IFCTYPE.IFC.IFC_OPCWRAPPER, 0))          // OPC-Ifc
      {    
        m_ToolBox.AddTab(res.GetString("TOOLBOX_OPCTAB"), 6);
        iForeTab = 1;
        m_ToolBox[iForeTab].AddItem(res.GetString("TOOLBOX_OTHEROPC"), 46, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.OPCITEM, 9999, null, null));
      }
      else if (CheckActiveControl(m_ActiveControl, (short)IFCTYPE.IFC.IFC_ARITHM, 0))               // Arithmetic Ifc
      {    
        m_ToolBox.AddTab(res.GetString("TOOLBOX_ARITHMTAB"), 6);
        iForeTab = 1;
        m_ToolBox[iForeTab].AddItem(res.GetString("TOOLBOX_OTHERARITHM"), 45, true, new DeviceControl(m_CultureString, (short)DEVICETYPE.DEVICE.ARITHMETIC, 9999, null, null));
      }
      
      // Opens the context tab rather than the generic tab 0.
      m_ToolBox.SelectedTabIndex = 1;

      // Handlers are attached to each newly created instance, since the previous one was disposed
      // together with its subscriptions.
      m_ToolBox.MouseLeave += new EventHandler(m_ToolBox_MouseLeave);
      m_ToolBox.DragOver += new DragEventHandler(m_ToolBox_DragOver);
      m_ToolBox.DragLeave += new EventHandler(m_ToolBox_DragLeave);
      m_ToolBox.DragEnter += new DragEventHandler(m_ToolBox_DragEnter);
      m_ToolBox.MouseDown += new MouseEventHandler(m_ToolBox_MouseDown);
      m_ToolBox.MouseUp += new MouseEventHandler(m_ToolBox_MouseUp);
      m_ToolBox.Enter += new EventHandler(m_ToolBox_Enter);
    }

    /// <summary>
    /// Tests the selected control against a mode: 0 compares an IfcControl's family type, 1
    /// compares a DeviceControl's exact device type, 2 is true only for null; any other mode gives
    /// false. Type tests use GetType() equality, so subclasses of IfcControl or DeviceControl do
    /// not match.
    /// </summary>
    private bool CheckActiveControl(object ctrl, short type, short mode)
    {
      if (mode == 0)          // check with ifc
      {
        if (ctrl == null)
        {
          return (false);
        }
        if (ctrl.GetType() != typeof(IfcControl))
        {
          return (false);
        }
        // The stored interface type is reduced to its family before comparing, so callers pass the
        // family value rather than a specific variant.
        if (type == IFCTYPE.GetFamilyType(((IfcControl)ctrl).m_ifcType))
        {
          return (true);
        }
        return (false);
      }
      else if (mode == 1)          // check with device
      {
        if (ctrl == null)
        {
          return (false);
        }
        if (ctrl.GetType() != typeof(DeviceControl))
        {
          return (false);
        }
        DeviceControl dc = (DeviceControl)ctrl;
        // Unlike mode 0, the device type is compared directly, with no family mapping.
        if (type == dc.m_deviceType)
        {
          return (true);
        }
        return (false);
      }
      else if (mode == 2)          // no ifc and no device has been selected
      {
        if (ctrl == null)
        {
          return (true);
        }
        return (false);
      }
      return (false);
    }

    /// <summary>
    /// Closes the toolbox when the mouse leaves it unless a button is held on it; toolboxPN shrinks
    /// to a 4-pixel strip. While a button is held, toolboxTimer is armed for 2000 ms instead of
    /// closing at once.
    /// </summary>
    private void m_ToolBox_MouseLeave(object sender, System.EventArgs e)
    {
      if ((!m_bDontCloseAutomatic) && (m_ToolBox != null))
      {
        m_ToolBox.Dispose();
        m_ToolBox = null;
        toolboxPN.Width = 4;
      }
      else
      {
        toolboxTimer.Interval = 2000;
        toolboxTimer.Enabled = true;
      }
    }

    private void m_ToolBox_MouseDown(object sender, MouseEventArgs e)
    {
      // Set while a mouse button is down on the toolbox, so dragging an item out across the
      // toolbox edge does not dispose it mid-drag.
      m_bDontCloseAutomatic = true;
    }

    private void m_ToolBox_MouseUp(object sender, MouseEventArgs e)
    {
      // Releasing the button re-enables automatic closing.
      m_bDontCloseAutomatic = false;
    }

    private void m_ToolBox_Enter(object sender, System.EventArgs e)
    {
      // Entering the toolbox clears the flag, so a press that ended outside does not keep it open.
      m_bDontCloseAutomatic = false;
    }

    private void m_ToolBox_DragEnter(object sender, DragEventArgs e)
    {
      // The data object is keyed by type, so a throwaway ToolBoxItem only supplies the Type used
      // to fetch the dragged item.
      ToolBoxItem ti = new ToolBoxItem();
      Type t = ti.GetType();
      ti = (ToolBoxItem)e.Data.GetData(t);
    }
    private void m_ToolBox_DragOver(object sender, DragEventArgs e)
    {
    }

    private void m_ToolBox_DragLeave(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Handles a toolbox item dropped on the middle panel: the toolbox is closed first, then the
    /// item's prototype decides whether an interface or a device is created.
    /// </summary>
    private void MiddlePN_DragDrop(object sender, DragEventArgs e)
    {
      if (m_ToolBox != null)
      {
        m_ToolBox.Dispose();
        m_ToolBox = null;
        toolboxPN.Width = 4;
      }
      ToolBoxItem ti = new ToolBoxItem();
      Type t = ti.GetType();
      ti = (ToolBoxItem)e.Data.GetData(t);

      // The dropped item's Object is the prototype control set up in CreateToolBox; only its
      // runtime type and its type code are used.
      Object obj = ti.Object;
    
      if (obj.GetType() == typeof(IfcControl))
      {
        short typ = ((IfcControl)obj).m_ifcType;
        // Interface number 0 asks AddIfcControlToPictureBox to pick the first free number; com
        // port 1 is the default. A null result means the interface was refused, so the database
        // check is skipped.
        IfcControl ifc = AddIfcControlToPictureBox(typ, 0, 1);         // default com-port 1
        if (ifc == null)
        {
          return;
        }
        this.CheckIfcParameterInDatabase(ifc);
        return;
      }
      if (obj.GetType() == typeof(DeviceControl))
      {
        // A device needs a selected interface as parent; with nothing selected, or with a device
        // selected, the drop is ignored.
        if ((m_ActiveControl == null) ||               // no device can be added without Ifc
            (m_ActiveControl.GetType() != typeof(IfcControl)))
        {
          return;
        }
        short typ = ((DeviceControl)obj).m_deviceType;
        string szIpAddress = null;                  // for Ethernet devices !
        // The new device takes its interface number from the selected interface, and 1 is passed
        // as its initial address.
        byte ifcNr = ((IfcControl)m_ActiveControl).m_IfcNr;
        // check for ifc type TCP/IP selected
        if (CheckActiveControl(m_ActiveControl, (short)IFCTYPE.IFC.IFC_MODBUS_BINARY_TCP_CLIENT_SERVER, 0))      // Modbus-TCP Ifc
        {
          // Devices on the Modbus TCP client/server interface start with a zeroed IP address
          // instead of null.
          szIpAddress = "000.000.000.000";
        }
        AddDeviceControlToPictureBox(typ, 1, (IfcControl)m_ActiveControl, szIpAddress, ifcNr, null);
      }
    }

    private void MiddlePN_DragEnter(object sender, DragEventArgs e)
    {
      // Only ToolBoxItem data is accepted as a copy; for anything else Effect stays at its default
      // None and no drop follows.
      if (e.Data.GetDataPresent(typeof(ToolBoxItem)))
      {
        e.Effect = DragDropEffects.Copy;
      }
      // Raises the form's own DragEnter processing after the panel has set the effect.
      base.OnDragEnter(e);
    }

    private void MiddlePN_Click(object sender, System.EventArgs e)
    {
      SetToDesignView();
    }

    /// <summary>
    /// Returns the designer to its no-selection state: the selection is cleared, the bottom and
    /// right detail panels collapse to 4 pixels, and highlighted controls get back the colors saved
    /// when they were selected.
    /// </summary>
    private void SetToDesignView()
    {
      m_ActiveControl = null;
      BottomPN.Height = 4;
      RightPN.Width = 4;
      splitterRight.Visible = false;
      // Black works as the "no saved color" marker: the device is restored only when a color was
      // saved and a highlighted device is still referenced.
      if ((m_savColor != System.Drawing.Color.Black) && (m_dev != null))
      {
        m_dev.BackColor = m_savColor;
        m_dev.ForeColor = System.Drawing.Color.Black;
        m_dev.lblDescr.ForeColor = System.Drawing.Color.Blue;
        m_dev = null;
      }
      if ((m_ifcSavColor != System.Drawing.Color.Black) && (m_ifc != null))
      {
        // An interface is colored on both the control and its main panel, so both get the saved
        // color back.
        m_ifc.BackColor = m_ifc.mainPN.BackColor = m_ifcSavColor;
        m_ifc.ForeColor = System.Drawing.Color.Black;
        m_ifc = null;
      }
      CopyTLB.Enabled = false;
      DeleteTLB.Enabled = false;

      // With no selection, Paste is enabled only when the copied object is an interface, since a
      // device paste needs a selected parent interface.
      if ((m_ObjectToCopy != null) &&
          (m_ObjectToCopy.GetType() == typeof(IfcControl)))
      {
        this.PasteTLB.Enabled = true;
      }
      else
      {
        this.PasteTLB.Enabled = false;
      }
    }

    private void MiddlePN_MouseEnter(object sender, EventArgs e)
    {
      // Moving into the design area closes the toolbox under the same rule as leaving the toolbox
      // itself.
      if ((!m_bDontCloseAutomatic) && (m_ToolBox != null))
      {
        m_ToolBox.Dispose();
        m_ToolBox = null;
        toolboxPN.Width = 4;
      }
    }

    /// <summary>
    /// Creates an interface control under the lowest existing interface, gives it a number and
    /// draws its connector lines. Returns null only when a second Modbus TCP client/server
    /// interface is refused. A non-zero nIfcNr is used as given; 0 picks the lowest number from 1
    /// to 32 not held by any interface or by any device's m_DevIfcNr.
    /// </summary>
    private IfcControl AddIfcControlToPictureBox(short ifcType, byte nIfcNr, byte nComPort)
    {
      // create new ifc
      IfcControl ifc = new IfcControl(m_CultureString, ifcType);
      // This device is created only to read its height and is disposed before the interface is
      // placed.
      DeviceControl dev = new DeviceControl(m_CultureString, 1, 1, null, null);   
      // Reserves vertical room below each interface for the connector and two device rows; with a
      // device height of 60 this is 150 + 120 = 270 pixels.
      int iHeightPerDev = 150 + 2 * dev.Height;

      // get 1st free ifc-nr
      bool[] bUsedNr = new bool[33];        // ifc-nr starts at 1   : index 0 ignored!
      // Ends up as the largest (top of hLine1 + iHeightPerDev) over the existing interfaces, in
      // unscrolled panel coordinates, i.e. the first free vertical position.
      int iMinTop = 0;
      short s;
      for (s=0; s<32; s++)
      {
        bUsedNr[s] = false;
      }
      foreach (Control c in MiddlePN.Controls)
      {
        if (c.GetType() == typeof(IfcControl))
        {
          // check for TCP/IP Ifc
          if ((ifcType == (short)IFCTYPE.IFC.IFC_MODBUS_BINARY_TCP_CLIENT_SERVER) &&         // Modbus-TCP Ifc
              (ifcType == ((IfcControl)c).m_ifcType))
          {
            // Only one Modbus TCP client/server interface may exist; the temporary controls are
            // disposed before the refusal message.
            ifc.Dispose();
            dev.Dispose();
            MessageBox.Show(res.GetString("MSG_ONLYONEIFC"), res.GetString("MSG_INFO"),  MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return (null);
          }
          // Subtracting AutoScrollPosition.Y (zero or negative) turns the on-screen top into a
          // position independent of scrolling.
          int iTop = ((IfcControl)c).hLine1.Top - MiddlePN.AutoScrollPosition.Y + iHeightPerDev;
          if (iTop > iMinTop)
          {
            iMinTop = iTop;
          }
          // Numbers outside 1..32 are left out of the array, so they neither reserve a slot nor
          // overflow it.
          if ((((IfcControl)c).m_IfcNr > 0) &&
              (((IfcControl)c).m_IfcNr <= 32))
          {
            bUsedNr[((IfcControl)c).m_IfcNr] = true;
          }
        }
        else if ((c.GetType() == typeof(DeviceControl)) &&
                 (((DeviceControl)c).m_DevIfcNr > 0) &&
                 (((DeviceControl)c).m_DevIfcNr <= 32))
        {
          // A device's m_DevIfcNr also reserves a number, so a new interface never takes a number
          // already used in a device description.
          bUsedNr[((DeviceControl)c).m_DevIfcNr] = true;
        }
      }
      dev.Dispose();
      if (nIfcNr > 0)
      {
        ifc.m_IfcNr = nIfcNr;
      }
      else
      {
        ifc.m_IfcNr = 0;
        // Picks the lowest free number; for example with 1 and 2 in use, the interface gets 3.
        for (short i=1 ; i<=32 ; i++)
        {
          if (bUsedNr[i] == false)
          {
            ifc.m_IfcNr = (byte)i;
            break;
          }
        }
        // When all 32 numbers are taken the user is warned, but the interface is still added with
        // number 0.
        if (ifc.m_IfcNr == 0)
        {
          MessageBox.Show(res.GetString("MSG_TOOMANYIFC1"), res.GetString("MSG_INFO"),  MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }
        //=============
        // check for tcp/ip-ifc
        //=============
        if (ifcType == (short)IFCTYPE.IFC.IFC_MODBUS_BINARY_TCP_CLIENT_SERVER)
        {
          // The TCP client/server interface always gets number 0, whatever the search found.
          ifc.m_IfcNr = 0;
        }
      }
      ifc.IFCNR = ifc.m_IfcNr;
      ifc.ComPort = nComPort;
      ifc.Left = 30 + MiddlePN.AutoScrollPosition.X;
      // Worked example: one interface whose hLine1.Top is 50, no scrolling and a device height of
      // 60 give iMinTop 320, so the new hLine1 lies at 370 and the new interface at 420.
      ifc.Top = iMinTop + 100 + MiddlePN.AutoScrollPosition.Y;

      ifc.DeleteIfcControl += new EventHandler(ifc_DeleteIfcControl);
      MiddlePN.Controls.Add(ifc);
      ifc.BackColor = System.Drawing.SystemColors.Control;
      ifc.Click += new EventHandler(ifc_Click);

      // add horizontal line from ifc to indicate the relation
      HorizontalLine hLine2 = new HorizontalLine();
      VerticalLine vLine2 = new VerticalLine();
      hLine2.Top = iMinTop + 50 + MiddlePN.AutoScrollPosition.Y;
      hLine2.Left = 30 + ifc.Width/2 + MiddlePN.AutoScrollPosition.X;
      hLine2.Width = ifc.Width/2;
      MiddlePN.Controls.Add(hLine2);
      vLine2.Left = hLine2.Left;
      vLine2.Top = hLine2.Top;
      vLine2.Height = ifc.Top-hLine2.Top;
      MiddlePN.Controls.Add(vLine2);
      // These lines become hLine1 and vLine1 of the interface; device placement and the next
      // interface's vertical position both read hLine1.
      ifc.hLine1 = hLine2;
      ifc.vLine1 = vLine2;

      // Scrolling happens only once m_bInitDone is set, so the view stays put while controls are
      // still being created at load time.
      if (m_bInitDone && (ifc.Top + ifc.Height > MiddlePN.Height - MiddlePN.Top))
      {
        // The AutoScrollPosition getter returns negative offsets while the setter takes positive
        // ones, so top minus the getter value is the absolute bottom. Example: top 600, height
        // 100, no scroll, panel height 500 at top 20 gives 700 - 430 = 270.
        MiddlePN.AutoScrollPosition = new System.Drawing.Point(0, (ifc.Top + ifc.Height - MiddlePN.AutoScrollPosition.Y) - (MiddlePN.Height - MiddlePN.Top-50));
      }
      return ifc;
    }

    /// <summary>
    /// add device control into device picture-box
    /// </summary>
    /// <param name="deviceType">device type</param>
    /// <param name="usAddr">com: device address in modbus-ifc; ip-address: parameter is ignored, use "szIpAddress" parameter to access IP address!</param>
    /// <param name="ifc">parent-ifc</param>
    /// <param name="szIpAddress">ip-address in tcp/ip ifc (else NULL)</param>
    /// <param name="nDevIfcNr">ifc-number in description</param>
    /// <param name="szDescr">device description</param>
    /// <returns></returns>
    private DeviceControl AddDeviceControlToPictureBox(short deviceType, ushort usAddr, IfcControl ifc, string szIpAddress, byte nDevIfcNr, string szDescr)
    {
      // Once loading is done (m_bInitDone), the device's interface number is checked and a dialog
      // collects the address and description; a cancelled dialog or a refused number returns null
      // and nothing is placed. During loading the passed values are used directly. In both cases
      // the device is then hung on one of its interface's two connector rows.
      try
      {
        DeviceControl dev = new DeviceControl(m_CultureString, deviceType, usAddr, szIpAddress, szDescr);
        bool bFirstDevice = true;

        if (ifc == null)
        {
          return (null);
        }
        dev.m_IfcNr = ifc.m_IfcNr;
        dev.m_DevIfcNr = nDevIfcNr;
        dev.m_ParentIfcCtrl = ifc;
        // Links the device to its parent interface before any address or number logic reads the
        // parent.
        dev.SetParentIfc(ifc, deviceType);

        HorizontalLine hLine = null;
        VerticalLine vLine;
        if (m_bInitDone)
        {
          ReadDeviceItems();
          // CheckForNewDeviceIfcNr decides the final number; only the TCP client/server interface
          // may go on with 0, any other non-positive result aborts the add.
          nDevIfcNr = CheckForNewDeviceIfcNr(dev, nDevIfcNr);
          if (nDevIfcNr > 0)
          {
            dev.m_DevIfcNr = nDevIfcNr;
          }
          else if (ifc.m_ifcType == (short)IFCTYPE.IFC.IFC_MODBUS_BINARY_TCP_CLIENT_SERVER)
          {
            dev.m_DevIfcNr = 0;
          }
          else
          {
            return (null);
          }

          // Ordinary devices use AddNewDeviceFrm; OPCITEM devices and the second OPC-wrapper
          // interface type go to the OPC dialogs below.
          if ((deviceType != (short)DEVICETYPE.DEVICE.OPCITEM) &&          // else no device has to be added
              (ifc.m_ifcType != (short)IFCTYPE.IFC.IFC_OPCWRAPPER_EUROTHERM))
          {
            AddNewDeviceFrm  adNew = new AddNewDeviceFrm(m_CultureString, m_cnfData, dev.lblDevice.Text.Trim(), (byte)ifc.m_ifcType, nDevIfcNr, deviceType, m_bOldModbusFormat);
            adNew.adrComboB.Items.Clear();
            adNew.adrComboB.Text = "";
            // Free addresses are listed for every interface except the TCP client/server one,
            // where only the device family that the DEVICETYPE check accepts gets a list; other
            // TCP devices get a hidden fixed address 1.
            if ((ifc.m_ifcType != (short)IFCTYPE.IFC.IFC_MODBUS_BINARY_TCP_CLIENT_SERVER) ||
                ((ifc.m_ifcType == (short)IFCTYPE.IFC.IFC_MODBUS_BINARY_TCP_CLIENT_SERVER) && (DEVICETYPE.CheckForEurothermDevices(deviceType)))
               )
            {
              byte[] ifcAddr = this.GetFreeDeviceAddresses(nDevIfcNr, (byte)ifc.m_ifcType);
              foreach (byte c in ifcAddr)
              {
                adNew.adrComboB.Items.Add(c);
              }
              if (adNew.adrComboB.Items.Count > 0)
              {
                adNew.adrComboB.SelectedIndex = 0;
                if (ifc.m_ifcType == (short)IFCTYPE.IFC.IFC_MODBUS_BINARY_TCP_CLIENT_SERVER)
                {
                  // On the TCP interface the first address of at least 1 is preselected, skipping
                  // 0; for example items 0, 1, 2 select 1.
                  for (int i = 0; i < adNew.adrComboB.Items.Count; i++)
                  {
                    if (Convert.ToUInt16(adNew.adrComboB.Items[i]) >= 1)
                    {
                      adNew.adrComboB.SelectedIndex = i;
                      break;
                    }
                  }
                }
              }
              // Device type 0 hides the address box but keeps the list filled.
              if (deviceType == 0)
              {
                adNew.adrComboB.Visible = false;
              }
            }
            else
            {
              adNew.adrComboB.Items.Add((byte)(1));
              adNew.adrComboB.Visible = false;
              adNew.adrComboB.SelectedIndex = 0;                 // not used anyway!
            }

            // Cancelling the dialog returns null before any table-changed flag is set.
            if (adNew.ShowDialog(m_dtItem, m_dtDev, m_drPid, 0, false) != DialogResult.OK)
            {
              return (null);
            }
            // Typed text is read first, but a selected list item then overrides it, so the typed
            // value counts only when SelectedIndex is -1. Non-numeric text makes ToUInt16 throw,
            // which the outer catch turns into a null result.
            if (string.IsNullOrEmpty(adNew.adrComboB.Text) == false)
            {
              usAddr = System.Convert.ToUInt16(adNew.adrComboB.Text);
            }
            if (adNew.adrComboB.SelectedIndex >= 0)
            {
              usAddr = System.Convert.ToUInt16(adNew.adrComboB.Items[adNew.adrComboB.SelectedIndex]);
            }
            szDescr = adNew.descriptionTXT.Text;
          }
          else if (DEVICETYPE.CheckForEurothermDevices(deviceType))
          {
            int iNr = ifc.m_IfcNr;
            // DataTable.Select takes a filter expression; interface number 3 gives "Nr = 3", and
            // the first match supplies the stored server and node.
            string filterIfc = "Nr = " + iNr.ToString();
            string szServer = null;
            string szNode = null;
            DataRow[] foundRowsIfc;
            DataRow tblRow = null;
            foundRowsIfc = m_dtIfc.Select(filterIfc);
            if (foundRowsIfc.Length > 0)
            {
              tblRow = foundRowsIfc[0];
              szServer = System.Convert.ToString(tblRow["OPCserver"]);
              szNode = System.Convert.ToString(tblRow["OPCNode"]);
            }
            else
            {
              // Without a table row the interface's own parameters provide server and node.
              szServer = ifc.m_ifcPara.OPCserver;
              szNode = ifc.m_ifcPara.OPCNode;
            }
            // check for empty Node
            if (string.IsNullOrEmpty(szNode))
            {
              // Empty or null values fall back to localhost for the node and to a fixed server
              // string, so the dialog always opens with both filled.
              szNode = "localhost";
            }
            if (string.IsNullOrEmpty(szServer))
            {
              szServer = "Eurotherm.ModbusServer/{0d691704-96de-11d0-a6f2-0020afbed16b}";
            }

            AddNewOPCItemsFrm adNew = new AddNewOPCItemsFrm(m_CultureString, m_cnfData, dev.lblDevice.Text.Trim(), (byte)ifc.m_ifcType, ifc.m_IfcNr, deviceType);
            
            adNew.adrComboB.Items.Clear();
            adNew.adrComboB.Text = "";
            // Unlike the plain OPC path, this path shows the address box and its label.
            adNew.adrComboB.Visible = true;        // allow to set device address 
            adNew.label2.Visible = true;
            
            byte[] ifcAddr = this.GetFreeDeviceAddresses(nDevIfcNr, (byte)ifc.m_ifcType);
            foreach (byte c in ifcAddr)
            {
              adNew.adrComboB.Items.Add(c);
            }
            if (adNew.adrComboB.Items.Count > 0)
            {
              adNew.adrComboB.SelectedIndex = 0;    
              for (int i = 0; i < adNew.adrComboB.Items.Count; i++)
              {
                if (Convert.ToUInt16(adNew.adrComboB.Items[i]) >= 1)
                {
                  adNew.adrComboB.SelectedIndex = i;
                  break;
                }
              }           
            }            

            // show dialog
            if (adNew.ShowDialog(m_dtItem, m_dtDev, m_drPid, ref szServer, ref szNode, false) != DialogResult.OK)
            {
              return (null);
            }
            if (string.IsNullOrEmpty(adNew.adrComboB.Text) == false)
            {
              usAddr = System.Convert.ToUInt16(adNew.adrComboB.Text);
            }
            if (adNew.adrComboB.SelectedIndex >= 0)
            {
              usAddr = System.Convert.ToUInt16(adNew.adrComboB.Items[adNew.adrComboB.SelectedIndex]);
            }
            szDescr = adNew.descriptionTXT.Text;
            // Edits are written back only when a table row exists and a value really differs, and
            // each write marks the interface table as changed.
            if (tblRow != null)
            {
              if (System.Convert.ToString(tblRow["OPCserver"]) != szServer)
              {
                 tblRow["OPCserver"] = szServer;
                 m_bIfcTableChanged = true;
              }
              if (System.Convert.ToString(tblRow["OPCNode"]) != szNode)
              {
                 tblRow["OPCNode"] = szNode;
                 m_bIfcTableChanged = true;
              }
            }
          }
          else                   // OPC-Device
          {
            int iNr = ifc.m_IfcNr;
            string szServer = null;
            string szNode = null;

            string filterIfc = "Nr = " + iNr.ToString();
            DataRow[] foundRowsIfc;
            DataRow tblRow = null;
            foundRowsIfc = m_dtIfc.Select(filterIfc);
            if (foundRowsIfc.Length > 0)
            {
              tblRow = foundRowsIfc[0];
              szServer = System.Convert.ToString(tblRow["OPCserver"]);
              szNode = System.Convert.ToString(tblRow["OPCNode"]);
            }
            // show dialog
            AddNewOPCItemsFrm adNew = new AddNewOPCItemsFrm(m_CultureString, m_cnfData, dev.lblDevice.Text.Trim(), (byte)ifc.m_ifcType, ifc.m_IfcNr, deviceType);
            if (adNew.ShowDialog(m_dtItem, m_dtDev, m_drPid, ref szServer, ref szNode, false) != DialogResult.OK)
            {
              return (null);
            }
            szDescr = adNew.descriptionTXT.Text;
            if (tblRow != null)
            {
              if (System.Convert.ToString(tblRow["OPCserver"]) != szServer)
              {
                 tblRow["OPCserver"] = szServer;
                 m_bIfcTableChanged = true;
              }
              if (System.Convert.ToString(tblRow["OPCNode"]) != szNode)
              {
                 tblRow["OPCNode"] = szNode;
                 m_bIfcTableChanged = true;
              }
            }
            usAddr = 1;
          }
          // Reached only after a dialog succeeded: saving is enabled and the device, item and PID
          // tables are flagged as changed.
          SaveTLB.Enabled = true;
          saveProjectMI.Enabled = true;
          m_bDevTableChanged = true;
          m_bItemTableChanged = true;
          m_bPidTableChanged = true;
        }
        // The new device has not been added to MiddlePN yet, so it cannot count itself; any
        // existing device with the same m_IfcNr makes this a follow-up device.
        foreach (Control c in MiddlePN.Controls)
        {
          if (c.GetType() == typeof(DeviceControl))
          {
            DeviceControl d = (DeviceControl)c;
            if (d.m_IfcNr == dev.m_IfcNr)
            {
              // Device added to IFC with existing devices
              bFirstDevice = false;
            }
          }
        }
        // The first device extends hLine1 to the right. Example: hLine1 from 100, width 50 (end
        // 150), device width 80: Left = 150 + 30 + 40 = 220, center 260, and the line widens to
        // 160 so it ends at the device center.
        if (bFirstDevice)
        {
          hLine = ifc.hLine1;
          dev.Left = hLine.Left + hLine.Width + 30 + dev.Width/2;
          hLine.Width = (dev.Left + dev.Width/2 - hLine.Left);
        }
        //=============
        // check if second line required
        //=============
        else if (ifc.hLine2 == null)
        {
          // create 2nd lines
          vLine = new VerticalLine();
          vLine.Left = ifc.Left + ifc.Width + 15;
          vLine.Top = ifc.hLine1.Top;
          vLine.Height = 75 + dev.Height;
          hLine = new HorizontalLine();
          hLine.Top = vLine.Top + vLine.Height;
          hLine.Left = vLine.Left;
          hLine.Width = (ifc.hLine1.Left + ifc.hLine1.Width) - hLine.Left;
          dev.Left = hLine.Left + hLine.Width - dev.Width/2;
          ifc.hLine2 = hLine;
          ifc.vLine2 = vLine;
          MiddlePN.Controls.Add(vLine);
          MiddlePN.Controls.Add(hLine);
        }
        else
        {
          // From then on each device goes onto whichever row ends further left, which fills the
          // two rows alternately.
          if (ifc.hLine1.Left + ifc.hLine1.Width > ifc.hLine2.Left + ifc.hLine2.Width)
          {
            hLine = ifc.hLine2;
          }
          else
          {
            hLine = ifc.hLine1;
          }
          dev.Left = hLine.Left + hLine.Width + 30 + dev.Width/2;
          hLine.Width = dev.Left + dev.Width/2 - hLine.Left;
        }            
        VerticalLine vLine1 = new VerticalLine();
        // Every device sits 25 pixels below its row line, joined to it by a vertical line from the
        // line to its top center.
        dev.Top = hLine.Top + 25;
        dev.Click += new EventHandler(dev_Click);
        MiddlePN.Controls.Add(dev);
        dev.BackColor = System.Drawing.SystemColors.Control;
        vLine1.Left = dev.Left + dev.Width/2;
        vLine1.Top = hLine.Top;
        vLine1.Height = dev.Top - vLine1.Top;
        // On the TCP client/server interface the IP address is shown and the numeric address is
        // only stored; every other interface displays the address via ChangeAddr.
        if (dev.m_ParentIfcCtrl.m_ifcType != (short)IFCTYPE.IFC.IFC_MODBUS_BINARY_TCP_CLIENT_SERVER)
        {
          dev.ChangeAddr(usAddr);
        }
        else
        {
          dev.ChangeIpAddr(szIpAddress);
          dev.m_usAddr = usAddr;
        }
        dev.ChangeDescription(szDescr);
        dev.DeleteDevice += new EventHandler(dev_DeleteDevice);
        dev.CopyDevice   += new EventHandler (dev_CopyDevice);
        dev.ChangeDeviceAddr += new EventHandler(dev_ChangeDeviceAddr);
        MiddlePN.Controls.Add(vLine1);

        // An axis that needs no scrolling is set to 0, so after an add the view moves back to the
        // left or top edge on that axis.
        int iScrollx = 0;
        int iScrolly = 0;
        // Same computation as for interfaces, with a 30-pixel margin horizontally and 50
        // vertically.
        if (dev.Left + dev.Width > MiddlePN.Width - MiddlePN.Left)
        {
          iScrollx = (dev.Left + dev.Width - MiddlePN.AutoScrollPosition.X) - (MiddlePN.Width - MiddlePN.Left-30);
        }
        if (dev.Top + dev.Height > MiddlePN.Height - MiddlePN.Top)
        {
          iScrolly = (dev.Top + dev.Height - MiddlePN.AutoScrollPosition.Y) - (MiddlePN.Height - MiddlePN.Top-50);
        }
        if (m_bInitDone)
        {
          MiddlePN.AutoScrollPosition = new System.Drawing.Point(iScrollx, iScrolly);
        }
        return (dev);
      }
      catch (Exception e)
      {
        // Any exception during creation, the dialogs or the address conversion is shown through
        // TordeVel.MESSAGE.Exception and the method returns null.
        TordeVel.MESSAGE.Exception(e.Message);
      }
      return (null);
    }
  }
}
