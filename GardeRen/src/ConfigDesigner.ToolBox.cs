/*
 * Builds a context-sensitive toolbox and turns items dropped from it onto MiddlePN into interface,
 * device or programmer controls joined by connector lines. CreateToolBox uses CheckActiveControl
 * to choose one content tab based on what m_ActiveControl is. The toolbox is disposed when the
 * mouse leaves it, unless a button held on it has set m_bDontCloseAutomatic. MiddlePN_DragDrop
 * reads the ToolBoxItem payload and dispatches on the exact type of its Object to the add methods.
 * Those methods place each control below or beside existing ones, draw its lines and scroll it
 * into view; once m_bInitDone is set, adding a device also runs a dialog and marks tables changed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Data;
using TordeVel;

namespace GardeRen
{
	public partial class ConfigDesigner : System.Windows.Forms.Form
	{
		#region toolbox

		/// <summary>
		/// Creates a fresh ToolBox that fills toolboxPN, adds a fixed first tab and at most one
		/// content tab, selects index 1 and wires the mouse and drag handlers. The content tab
		/// comes from the first matching branch of the else-if chain, so branch order decides which
		/// tab appears. With no active control the mode 2 check wins before any type test runs.
		/// </summary>
		private void CreateToolBox()
        {
            
            // A disposed toolbox is never reused: the close paths dispose it and set this field to
            // null until the next call here.
            m_ToolBox = new ToolBox();

            m_ToolBox.BackColor = SystemColors.Control;
            m_ToolBox.Dock = DockStyle.Fill;
            m_ToolBox.TabHeight = 18;
            m_ToolBox.ItemHeight = 20;
            m_ToolBox.ItemSpacing = 1;
            m_ToolBox.ItemHoverColor = System.Drawing.Color.BurlyWood;
            m_ToolBox.ItemNormalColor = SystemColors.Control;
            m_ToolBox.ItemSelectedColor = Color.Linen;
            m_ToolBox.Name = "m_ToolBox";
            m_ToolBox.Size = new System.Drawing.Size(208, 405);
            m_ToolBox.Location = new System.Drawing.Point(0, 0);

            m_ToolBox.SetImageList(ToolBoxImageList);

            toolboxPN.Controls.Add(m_ToolBox);


            // Added first, so the tab that a branch below adds is the one addressed as
            // m_ToolBox[1].
            m_ToolBox.AddTab("Toolbox ", -1);

			int tab = 1;


			// Mode 2 is true only when nothing is active, so an empty selection offers interface
			// items. Each item carries a new IfcControl as its payload, and MiddlePN_DragDrop
			// later reads that payload's m_ifcType.
			if (CheckActiveControl(m_ActiveControl, -1, 2))
			{
				m_ToolBox.AddTab(res.GetString("TOOLBOX_COMTAB"), 1);
				tab = 1;
				m_ToolBox[tab].AddItem(res.GetString("TOOLBOX_ISO1745"), 5, true, new IfcControl(m_CultureString, IFCTYPE.SERIAL1745));
				m_ToolBox[tab].AddItem(res.GetString("TOOLBOX_ISO1745PB"), 5, true, new IfcControl(m_CultureString, (short)4));
                m_ToolBox[tab].AddItem(res.GetString("TOOLBOX_MODBUS"), 6, true, new IfcControl(m_CultureString, IFCTYPE.MODBUS));
				m_ToolBox[tab].AddItem(res.GetString("TOOLBOX_MODBUSTCP"), 7, true, new IfcControl(m_CultureString, IFCTYPE.MODBUSTCP));
				m_ToolBox[tab].AddItem(res.GetString("TOOLBOX_OPCSERVER"), 59, true, new IfcControl(m_CultureString, IFCTYPE.OPCSERVER));
			}
			else if (CheckActiveControl(m_ActiveControl, (short)0, (short)0) )
			{
				m_ToolBox.AddTab(res.GetString("TOOLBOX_ISO1745TAB"), 2);
				tab=1;
				m_ToolBox[tab].AddItem("KS94", 34, true, new DeviceControl(m_CultureString, DEVICETYPE.KS94, DevItem.NODATA, null, null));
				m_ToolBox[tab].AddItem("KS98 / -1", 36, true, new DeviceControl(m_CultureString, DEVICETYPE.KS98, DevItem.NODATA, null, null));
			}
			else if (CheckActiveControl(m_ActiveControl, (short)16, (short)0) )
			{
				m_ToolBox.AddTab(res.GetString("TOOLBOX_EUROTHERMTAB"), 2);
				tab=1;
				m_ToolBox[tab].AddItem("2404", 52, true, new DeviceControl(m_CultureString, DEVICETYPE.EUROTHERM2404, DevItem.NODATA, null, null));
				m_ToolBox[tab].AddItem("2408", 53, true, new DeviceControl(m_CultureString, DEVICETYPE.EUROTHERM2408, DevItem.NODATA, null, null));
				m_ToolBox[tab].AddItem("3204", 54, true, new DeviceControl(m_CultureString, DEVICETYPE.EUROTHERM3204, DevItem.NODATA, null, null));
				m_ToolBox[tab].AddItem("3208", 55, true, new DeviceControl(m_CultureString, DEVICETYPE.EUROTHERM3208, DevItem.NODATA, null, null));
				m_ToolBox[tab].AddItem("3216", 56, true, new DeviceControl(m_CultureString, DEVICETYPE.EUROTHERM3216, DevItem.NODATA, null, null));
				// In this tab only these two entries get STRING.DEFAULTIPADRESS as their address
				// argument; the others pass null.
				m_ToolBox[tab].AddItem("3504", 57, true, new DeviceControl(m_CultureString, DEVICETYPE.EUROTHERM3504, DevItem.NODATA, STRING.DEFAULTIPADRESS, null));
				m_ToolBox[tab].AddItem("3508", 58, true, new DeviceControl(m_CultureString, DEVICETYPE.EUROTHERM3508, DevItem.NODATA, STRING.DEFAULTIPADRESS, null));
			}
			else if (CheckActiveControl(m_ActiveControl, (short)5, (short)0) )
			{
				m_ToolBox.AddTab(res.GetString("TOOLBOX_MODBUSTAB"), 2);
				tab=1;
				m_ToolBox[tab].AddItem("KS90-1P", 30, true, new DeviceControl(m_CultureString, DEVICETYPE.KS90, DevItem.NODATA, null, null));
				m_ToolBox[tab].AddItem("KS92-1P", 32, true, new DeviceControl(m_CultureString, DEVICETYPE.KS92, DevItem.NODATA, null, null));
				m_ToolBox[tab].AddItem("KS98-1", 36, true, new DeviceControl(m_CultureString, (short)40, DevItem.NODATA, null, null));
				m_ToolBox[tab].AddItem("2404", 52, true, new DeviceControl(m_CultureString, DEVICETYPE.EUROTHERM2404, DevItem.NODATA, null, null));
				m_ToolBox[tab].AddItem("2408", 53, true, new DeviceControl(m_CultureString, DEVICETYPE.EUROTHERM2408, DevItem.NODATA, null, null));
				m_ToolBox[tab].AddItem("3204", 54, true, new DeviceControl(m_CultureString, DEVICETYPE.EUROTHERM3204, DevItem.NODATA, null, null));
				m_ToolBox[tab].AddItem("3208", 55, true, new DeviceControl(m_CultureString, DEVICETYPE.EUROTHERM3208, DevItem.NODATA, null, null));
				m_ToolBox[tab].AddItem("3216", 56, true, new DeviceControl(m_CultureString, DEVICETYPE.EUROTHERM3216, DevItem.NODATA, null, null));
				m_ToolBox[tab].AddItem("3504", 57, true, new DeviceControl(m_CultureString, DEVICETYPE.EUROTHERM3504, DevItem.NODATA, null, null));
				m_ToolBox[tab].AddItem("3508", 58, true, new DeviceControl(m_CultureString, DEVICETYPE.EUROTHERM3508, DevItem.NODATA, null, null));
			}
			else if (CheckActiveControl(m_ActiveControl, (short)15, (short)0) )
			{
				// Each device here is created with STRING.DEFAULTIPADRESS as its address argument.
				m_ToolBox.AddTab(res.GetString("TOOLBOX_MODBUSTCPTAB"), 2);
				tab=1;
				m_ToolBox[tab].AddItem("KS108",50, true, new DeviceControl(m_CultureString, DEVICETYPE.KS108, DevItem.NODATA, STRING.DEFAULTIPADRESS, null));
				m_ToolBox[tab].AddItem("3504", 57, true, new DeviceControl(m_CultureString, DEVICETYPE.EUROTHERM3504, DevItem.NODATA, STRING.DEFAULTIPADRESS, null));
				m_ToolBox[tab].AddItem("3508", 58, true, new DeviceControl(m_CultureString, DEVICETYPE.EUROTHERM3508, DevItem.NODATA, STRING.DEFAULTIPADRESS, null));
			}
			else if (CheckActiveControl(m_ActiveControl, (short)8, (short)0) )
			{
				m_ToolBox.AddTab(res.GetString("TOOLBOX_MODBUSTCPTAB"), 2);
				tab=1;
				m_ToolBox[tab].AddItem(res.GetString("TOOLBOX_OTHERMODBUSTCP"), 11, true, new DeviceControl(m_CultureString, DEVICETYPE.MODBUSTCPOTHER, DevItem.NODATA, null, null));
			}
			else if (CheckActiveControl(m_ActiveControl, (short)9, (short)0)
				||   CheckActiveControl(m_ActiveControl, (short)18,(short)0) )
			{
				m_ToolBox.AddTab(res.GetString("TOOLBOX_PROFIBUSTAB"), 5);
				tab=1;
				m_ToolBox[tab].AddItem(res.GetString("TOOLBOX_OTHERPROFIBUS"), 11, true, new DeviceControl(m_CultureString, DEVICETYPE.PROFIBUSOTHER, DevItem.NODATA, null, null));
			}
			else if (CheckActiveControl(m_ActiveControl, (short)12, (short)0) )
			{
				m_ToolBox.AddTab(res.GetString("TOOLBOX_OPCTAB"), 6);
				tab=1;
				m_ToolBox[tab].AddItem(res.GetString("TOOLBOX_OTHEROPC"), 46, true, new DeviceControl(m_CultureString, DEVICETYPE.OPCOTHER, DevItem.NODATA, null, null));
			}
            else if (CheckActiveControl(m_ActiveControl, (short)10, (short)0))
            {
                m_ToolBox.AddTab(res.GetString("TOOLBOX_ARITHMTAB"), 6);
                tab = 1;
                m_ToolBox[tab].AddItem(res.GetString("TOOLBOX_OTHERARITHM"), 45, true, new DeviceControl(m_CultureString, (short)0, DevItem.NODATA, null, null));
            }
			else if (CheckActiveControl(m_ActiveControl, (short)5, (short)1)
				|| CheckActiveControl(m_ActiveControl, (short)6, (short)1)
				|| CheckActiveControl(m_ActiveControl, (short)7, (short)1)
				||   CheckActiveControl(m_ActiveControl, (short)20,(short)1) 
				||   CheckActiveControl(m_ActiveControl, (short)41,(short)1) 
				||   CheckActiveControl(m_ActiveControl, (short)47,(short)1) 
				||   CheckActiveControl(m_ActiveControl, (short)47,(short)1) 
				||   CheckActiveControl(m_ActiveControl, (short)48,(short)1) 
				||   CheckActiveControl(m_ActiveControl, (short)49,(short)1) 
				||   CheckActiveControl(m_ActiveControl, (short)50,(short)1) 
				||   CheckActiveControl(m_ActiveControl, (short)51,(short)1) 
				||   CheckActiveControl(m_ActiveControl, (short)52,(short)1) 
				||   CheckActiveControl(m_ActiveControl, (short)53,(short)1) 
				||   CheckActiveControl(m_ActiveControl, (short)54,(short)1) )
			{
				// Reached only through mode 1 checks, which return true only for an object whose
				// type is exactly DeviceControl, so this cast succeeds.
				DeviceControl dc = (DeviceControl)m_ActiveControl;
				m_ToolBox.AddTab(res.GetString("TOOLBOX_PROGRAMMER"), 6);
				tab=1;
                // The programmer payload copies the device's type and address and keeps a
                // reference to the device itself. MiddlePN_DragDrop later passes that reference on
                // as the parent device.
                m_ToolBox[tab].AddItem(res.GetString("TOOLBOX_PROGRAMMER"), 33, true, new ProgrammerControl(m_CultureString, dc.m_deviceType, dc.m_usAddr, dc));
			}

			// Shows the content tab added above instead of the fixed first tab.
			m_ToolBox.SelectedTabIndex = 1;

            this.m_ToolBox.MouseLeave += new EventHandler(m_ToolBox_MouseLeave);

            this.m_ToolBox.DragOver += new DragEventHandler(m_ToolBox_DragOver);
            this.m_ToolBox.DragLeave += new EventHandler(m_ToolBox_DragLeave);
            this.m_ToolBox.DragEnter += new DragEventHandler(m_ToolBox_DragEnter);

            // MouseDown and MouseUp bracket a press on the toolbox, so dragging an item out of it
            // does not dispose the toolbox on MouseLeave.
            this.m_ToolBox.MouseDown += new MouseEventHandler(m_ToolBox_MouseDown);
            this.m_ToolBox.MouseUp += new MouseEventHandler(m_ToolBox_MouseUp);
            this.m_ToolBox.Enter += new EventHandler(m_ToolBox_Enter);

        }

		/// <summary>
		/// Tests ctrl in one of three modes. Mode 0: is ctrl exactly an IfcControl whose interface
		/// family equals type? Mode 1: is ctrl exactly a DeviceControl whose m_deviceType equals
		/// type? Mode 2: is ctrl null, with type ignored? Type tests use GetType equality, so
		/// subclasses never match. Null gives false in modes 0 and 1, and any other mode returns
		/// false.
		/// </summary>
		private bool CheckActiveControl(object ctrl, short type, short mode)
		{
			if (mode == 0)			// checks the ifcType
			{
				if (ctrl == null)
					return false;
				if (ctrl.GetType() != typeof(IfcControl))
					return false;
				else if (type == IFCTYPE.GetFamilyType(((IfcControl)ctrl).m_ifcType))
					return true;
				else
					return false;
			}
			else if (mode == 1) //checks the DeviceType
			{
				if (ctrl == null)
					return false;
				if (ctrl.GetType() != typeof(DeviceControl))
					return false;
				DeviceControl dc = (DeviceControl)ctrl;
				if (type == dc.m_deviceType)
					return true;
				else
					return false;
			}
			else if (mode == 2) // true, if toolbox is EMPTY
			{
				if (ctrl == null)
					return true;
				else
					return false;
			}
			return false;
		}
		/// <summary>
		/// With no button held on the toolbox, it is disposed and the panel shrinks to a 4-pixel
		/// strip. Otherwise toolboxTimer is armed to fire after 2000 ms instead.
		/// </summary>
		private void m_ToolBox_MouseLeave(object sender, EventArgs e)
        {

            if (!m_bDontCloseAutomatic && m_ToolBox != null)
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


        /// <summary>
        /// Set while a button is down on the toolbox, so a drag that leaves it does not close it.
        /// </summary>
        private void m_ToolBox_MouseDown(object sender, MouseEventArgs e)
        {
            m_bDontCloseAutomatic = true;

        }
        /// <summary>
        /// Releasing the button lets the next mouse leave close the toolbox again.
        /// </summary>
        private void m_ToolBox_MouseUp(object sender, MouseEventArgs e)
        {
            m_bDontCloseAutomatic = false;

        }

        /// <summary>
        /// Entering the toolbox also clears the flag, so each visit starts able to close
        /// automatically.
        /// </summary>
        private void m_ToolBox_Enter(object sender, EventArgs e)
        {
            m_bDontCloseAutomatic = false;
        }

        private void m_ToolBox_DragEnter(object sender, DragEventArgs e)
        {
            ToolBoxItem tbi = new ToolBoxItem();
            Type tipe = tbi.GetType();
            tbi = (ToolBoxItem) e.Data.GetData(tipe);

        }

        private void m_ToolBox_DragOver(object sender, DragEventArgs e)
        {


        }

        private void m_ToolBox_DragLeave(object sender, EventArgs e)
        {
        }

		#endregion // toolbox
		
		#region middlePN

        /// <summary>
        /// Handles a toolbox item dropped on the design area. It closes the toolbox, extracts the
        /// ToolBoxItem payload and dispatches on the exact type of its Object. An IfcControl
        /// becomes a new, automatically numbered interface on COM port 1. A DeviceControl is added
        /// under the active interface and is ignored when no interface is active. A
        /// ProgrammerControl is added under the device it was built from.
        /// </summary>
        private void MiddlePN_DragDrop(object sender, DragEventArgs e)
        {
            // The toolbox closes on every drop, whether or not the drop creates anything.
            if (m_ToolBox != null)
            {
                m_ToolBox.Dispose();
                m_ToolBox = null;
                toolboxPN.Width = 4;
            }


            ToolBoxItem tbi = new ToolBoxItem();
            Type tipe = tbi.GetType();
            // MiddlePN_DragEnter grants the Copy effect only when this ToolBoxItem format is
            // present.
            tbi = (ToolBoxItem)e.Data.GetData(tipe);

            Object ob = tbi.Object;

            if (ob.GetType() == typeof(IfcControl))
            {

                short ifcType = ((IfcControl)ob).m_ifcType;

                // Interface number 0 asks AddIfcControlToPictureBox for the lowest free number; 1
                // is the COM port.
                IfcControl newIfc = AddIfcControlToPictureBox(ifcType, 0, 1);

                // Null means the add was refused, for example a second Modbus TCP interface, so no
                // database check is made.
                if (newIfc == null)
                    return;

                CheckIfcParameterInDatabase(newIfc);
            }
            else if (ob.GetType() == typeof(DeviceControl))
            {
                // A device needs a parent, so the drop proceeds only when the active control is
                // exactly an IfcControl.
                if (m_ActiveControl == null)
                    return;
                if (m_ActiveControl.GetType() != typeof(IfcControl))
                    return;

                short deviceType = ((DeviceControl)ob).m_deviceType;
                string ipAddr = null;

                // The interface's own number is proposed as the device interface number. Once
                // m_bInitDone is set, CheckForNewDeviceIfcNr may replace it.
                byte ifcNr = ((IfcControl)m_ActiveControl).m_IfcNr;

                // For an active interface of family 15, the device gets the fixed address string
                // below instead of null.
                if (CheckActiveControl(m_ActiveControl, 15,0))
                    ipAddr = "000.000.000.000";

                // Address 1 is only the starting value; with m_bInitDone set, the address chosen
                // in the dialog replaces it.
                AddDeviceControlToPictureBox(deviceType, 1, (IfcControl)m_ActiveControl, ipAddr, ifcNr, null);
            }
            else if (ob.GetType() == typeof(ProgrammerControl))
            {
                ProgrammerControl prg = (ProgrammerControl)ob;
                short deviceType = prg.m_deviceType;
                ushort usAddr = prg.m_usAddr;

                // Passes the programmer's stored type and address, with the device it was built
                // from as parent.
                AddProgrammerDeviceToPictureBox(deviceType, (ushort)usAddr, prg.m_ParentDevCtrl, 0);
            }
        }

        /// <summary>
        /// Clears the selection: forgets m_ActiveControl, collapses the bottom and right panels to
        /// 4 pixels, and restores the saved colours of the highlighted device, interface and
        /// programmer. Each restore is skipped when its saved colour is Black or its field is null,
        /// and clears that field when it runs. Copy and Delete are disabled, and Paste stays
        /// enabled only when the copied object is exactly an IfcControl.
        /// </summary>
        private void  SetToDesignView()
        {
            m_ActiveControl = null;
            BottomPN.Height = 4;
            RightPN.Width = 4;
            splitterRight.Visible = false;
			if (m_savColor != Color.Black && m_dev != null)
			{
				m_dev.BackColor = m_savColor;
				m_dev.ForeColor = Color.Black;
				m_dev.lblDescr.ForeColor=Color.Blue;
				m_dev = null;
			}
			if (m_ifcSavColor != Color.Black && m_ifc != null )
			{
				// The inner mainPN panel is recoloured too, so both surfaces return to the saved
				// colour.
				m_ifc.BackColor = m_ifc.mainPN.BackColor = m_ifcSavColor;
				m_ifc.ForeColor = Color.Black;
				m_ifc = null;
			}
			if (m_progSavColor != Color.Black && m_prog != null )
			{
				m_prog.BackColor = m_progSavColor;
				m_prog.ForeColor = Color.Black;
				m_prog = null;
			}

            CopyTLB.Enabled = false;
            DeleteTLB.Enabled = false;

            if (m_ObjectToCopy != null && m_ObjectToCopy.GetType() == typeof(IfcControl))
                PasteTLB.Enabled = true;
            else
                PasteTLB.Enabled = false;

        }

        /// <summary>
        /// Moving onto the design area closes the toolbox the same way as leaving it, unless a
        /// button is held on the toolbox.
        /// </summary>
        private void MiddlePN_MouseEnter(object sender, EventArgs e)
        {
            if (!m_bDontCloseAutomatic && m_ToolBox != null)
            {
                m_ToolBox.Dispose();
                m_ToolBox = null;
                toolboxPN.Width = 4;
            }
        }

        /// <summary>
        /// Clicking empty design space deselects everything.
        /// </summary>
        private void MiddlePN_Click(object sender, EventArgs e)
        {
            SetToDesignView();
        }

        /// <summary>
        /// Only drags carrying a ToolBoxItem get the Copy effect, which lets MiddlePN_DragDrop
        /// receive them.
        /// </summary>
        private void MiddlePN_DragEnter(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(ToolBoxItem)))
                e.Effect = DragDropEffects.Copy;
            // Raises the form's own DragEnter event with the same arguments.
            base.OnDragEnter(e);
        }


        #endregion //middlePN

        #region ifc and device control

        /// <summary>
        /// Creates an IfcControl below every existing interface, numbers it, and joins it to a
        /// horizontal and a vertical line. Returns null when a Modbus TCP interface already exists.
        /// A scan of MiddlePN finds the lowest point the new interface must clear and marks
        /// interface numbers already used by interfaces or devices. An nIfcNr above 0 is taken as
        /// given; 0 selects the lowest free number from 1 to ConfigNet.IFCNUMBER.
        /// </summary>
        private IfcControl AddIfcControlToPictureBox(short ifcType, byte nIfcNr, byte nComPort)
        {
            IfcControl newIfc = new IfcControl(m_CultureString, ifcType);
            // This temporary device exists only so its Height can set the spacing; it is disposed
            // after the scan.
            DeviceControl dev = new DeviceControl(m_CultureString, (short)1, 1, null, null);

            int maxTop = 0;

            short i;
			// Indexed directly by interface number, so slot 0 is unused and numbers outside 1 to
			// IFCNUMBER are ignored.
			bool[] ifcNumbers = new bool[ConfigNet.IFCNUMBER+1];
            foreach (Control ctrl in MiddlePN.Controls)
            {
                if (ctrl.GetType() == typeof(IfcControl))
                {
					// Only one Modbus TCP interface may exist. Finding one disposes both temporary
					// controls and returns null after a warning.
					if (ifcType == IFCTYPE.MODBUSTCP && ifcType == ((IfcControl)ctrl).m_ifcType)
					{
						newIfc.Dispose();
						dev.Dispose();
						MessageBox.Show(res.GetString("MSG_ONLYONEIFC"), res.GetString("MSG_INFO"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
						return null;
					}

                    // Subtracting AutoScrollPosition.Y, which is zero or negative, turns the
                    // on-screen top into a content position. Example: hLine1 at 100 and a device
                    // height of 60 reserve space down to 100 + 150 + 120 = 370; the largest such
                    // value over all interfaces wins.
                    int deviceHeight = 150 + (2 * dev.Height);
                    int localMaxTop = ((IfcControl)ctrl).hLine1.Top - MiddlePN.AutoScrollPosition.Y;
                    if ((localMaxTop + deviceHeight) > maxTop)
                        maxTop = localMaxTop + deviceHeight;

                    if (((IfcControl)ctrl).m_IfcNr > 0 && ((IfcControl)ctrl).m_IfcNr <= ConfigNet.IFCNUMBER)
                        ifcNumbers[((IfcControl)ctrl).m_IfcNr] = true;
                }
                else if (ctrl.GetType() == typeof(DeviceControl))
                {
                    if (((DeviceControl)ctrl).m_DevIfcNr > 0 && ((DeviceControl)ctrl).m_DevIfcNr <= ConfigNet.IFCNUMBER)
                        ifcNumbers[((DeviceControl)ctrl).m_DevIfcNr] = true;
                }
            }
            dev.Dispose();

			// A caller-given number is used without checking it against ifcNumbers.
			if (nIfcNr > 0)
			{
				newIfc.m_IfcNr = nIfcNr;
			}
			else
			{
				newIfc.m_IfcNr = 0;
				// Picks the lowest number used by no interface or device; with 1 and 3 taken, the
				// new interface gets 2.
				for (i = 1; i <= ConfigNet.IFCNUMBER; i++)
				{
					if (ifcNumbers[i] == false)
					{
						newIfc.m_IfcNr = (byte)i;
						break;
					}
				}
				// When every number is taken, the number stays 0 and only a warning is shown; the
				// interface is still added.
				if (newIfc.m_IfcNr == 0)
                    MessageBox.Show(res.GetString("MSG_TOOMANYIFC1"), res.GetString("MSG_INFO"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				// An auto-numbered Modbus TCP interface always ends with number 0, even when a
				// free number was found.
				if (ifcType == IFCTYPE.MODBUSTCP)
					newIfc.m_IfcNr = 0;
			}

            newIfc.IFCNR = newIfc.m_IfcNr;
            newIfc.ComPort = nComPort;

            // Adding AutoScrollPosition converts content coordinates back to on-screen positions.
            // Example: maxTop 370 with the panel scrolled 200 down gives Top = 370 + 100 - 200 =
            // 270.
            newIfc.Left = 30 + MiddlePN.AutoScrollPosition.X;
            newIfc.Top = maxTop + 100 + MiddlePN.AutoScrollPosition.Y;
            newIfc.DeleteIfcControl += new EventHandler(ifc_DeleteIfcControl);
            MiddlePN.Controls.Add(newIfc);
            newIfc.BackColor = SystemColors.Control;
            newIfc.Click += new System.EventHandler(ifc_Click);

            // The horizontal line starts at the interface's centre, 50 pixels above it, and spans
            // half its width; the vertical line drops from its left end to the interface's top.
            // Both are stored as hLine1 and vLine1. The next interface's vertical position and the
            // first device's horizontal position both key on hLine1.
            VerticalLine vLine = new VerticalLine();
            HorizontalLine hLine = new HorizontalLine();
            hLine.Top = maxTop + 50 + MiddlePN.AutoScrollPosition.Y;
            hLine.Left = 30 + (newIfc.Width / 2) + MiddlePN.AutoScrollPosition.X;
            hLine.Width = newIfc.Width / 2;
            MiddlePN.Controls.Add(hLine);

            vLine.Left = hLine.Left;
            vLine.Top = hLine.Top;
            vLine.Height = newIfc.Top - hLine.Top;
            MiddlePN.Controls.Add(vLine);

            newIfc.hLine1 = hLine;
            newIfc.vLine1 = vLine;



            // After initialisation, if the new interface would fall below the visible area, the
            // panel scrolls until its bottom sits about 50 pixels above the lower edge.
            if (m_bInitDone && (newIfc.Top + newIfc.Height) > (MiddlePN.Height - MiddlePN.Top))
            {
                MiddlePN.AutoScrollPosition = new Point(0, newIfc.Top + newIfc.Height - MiddlePN.AutoScrollPosition.Y - (MiddlePN.Height - MiddlePN.Top - 50));
            }

            return newIfc;
        }

		/// <summary>
		/// Creates a DeviceControl under ifc, runs the add dialog when m_bInitDone is set, then
		/// hangs the device from one of the interface's bus lines and wires its events. Returns
		/// null when ifc is null, when the dialog is cancelled or yields no usable interface
		/// number, or when an exception is caught and reported through MESSAGE.Exception. With
		/// m_bInitDone clear, the given address, IP address and description are used unchanged.
		/// </summary>
		private DeviceControl AddDeviceControlToPictureBox(short deviceType, 
			ushort usAddr, 
			IfcControl ifc, 
			string szIpAddress, 
			byte nDevIfcNr, 
			string szDescr)
		{

			try 
			{
				DeviceControl devControl = new DeviceControl(m_CultureString, deviceType, usAddr, szIpAddress, szDescr);
				bool firstDevice = true;

				ushort newAddr = usAddr;
				
				if (ifc == null)
				{
					return null;
				}

				devControl.m_IfcNr = ifc.m_IfcNr;
				devControl.m_DevIfcNr = nDevIfcNr;
				devControl.m_ParentIfcCtrl = ifc;
				devControl.SetParentIfc(ifc, deviceType);

				HorizontalLine hLineDev = null;
				VerticalLine vLineDev = null;


				#region new device dialog

				if (m_bInitDone)
				{
					ReadDeviceItems();  // reload lateast device items to get actual max device ifc number

					nDevIfcNr = CheckForNewDeviceIfcNr(devControl, nDevIfcNr);

					// A non-positive number cancels the add, except on Modbus TCP, where a device
					// that got no interface number of its own (all taken) keeps number 0.
					if (nDevIfcNr > 0)
					{ 
						devControl.m_DevIfcNr = nDevIfcNr;
					}
					else if (ifc.m_ifcType == IFCTYPE.MODBUSTCP)
					{
						devControl.m_DevIfcNr = 0;
					}
					else
					{
						return null;
					}

					// Three dialog paths. Anything that is neither an OPC device nor on an OPC
					// server interface gets the general add dialog. Eurotherm devices get the OPC
					// items dialog with an address list. Other OPC cases get the OPC items dialog
					// without addresses, which fixes the address at 1.
					if (deviceType != DEVICETYPE.OPCOTHER && ifc.m_ifcType != IFCTYPE.OPCSERVER)
					{
						AddNewDeviceFrm frm = new AddNewDeviceFrm(m_CultureString, m_cnfData, devControl.lblDevice.Text.Trim(), (byte)ifc.m_ifcType,
							nDevIfcNr, deviceType, m_bOldModbusFormat);

						frm.adrComboB.Items.Clear();
						frm.adrComboB.Text = "";

						// Free addresses are offered unless the interface is Modbus TCP with a
						// non-Eurotherm device; that case gets only ConfigNet.FIRSTMODBUSTCPADDR,
						// kept hidden.
						if (ifc.m_ifcType != IFCTYPE.MODBUSTCP || 
							(ifc.m_ifcType == IFCTYPE.MODBUSTCP && DEVICETYPE.CheckForEurothermDevices(deviceType)))
						{
							byte[] adr = GetFreeDeviceAddresses(nDevIfcNr, (byte)ifc.m_ifcType); 
							foreach(byte ad in adr)
							{
								frm.adrComboB.Items.Add(ad);
							}							
							// the first free address is selected by default
							if (frm.adrComboB.Items.Count > 0)
							{
								frm.adrComboB.SelectedIndex = 0;
								// On Modbus TCP, the default moves to the first free address at or
								// above ConfigNet.FIRSTMODBUSTCPADDR; if none qualifies, the first
								// free address stays selected.
								if (ifc.m_ifcType == IFCTYPE.MODBUSTCP)
								{
									for (int i = 0; i < frm.adrComboB.Items.Count;i++)
									{
										if (Convert.ToUInt16( frm.adrComboB.Items[i]) >= ConfigNet.FIRSTMODBUSTCPADDR )
										{
											frm.adrComboB.SelectedIndex = i;
											break;
										}
									}
								}
							}
							
							if (deviceType == 0) // gateway card has to be first item (addr=0)
								frm.adrComboB.Visible = false;
						}
						else
						{
							frm.adrComboB.Items.Add((byte)ConfigNet.FIRSTMODBUSTCPADDR);
							frm.adrComboB.Visible = false;
							frm.adrComboB.SelectedIndex = 0;
						}

						// Any result other than OK returns null before anything is added to the
						// panel or any change flag is set.
						if (frm.ShowDialog(m_dtItem, m_dtDev, m_drPid, 0, false) != DialogResult.OK)
							return null;

						// Typed text is read first, and a selected list item overrides it, so
						// typed text counts only when nothing is selected. Non-numeric text makes
						// Convert.ToUInt16 throw, and the outer catch reports it.
						if ( ! string.IsNullOrEmpty(frm.adrComboB.Text ) )
							newAddr = Convert.ToUInt16(frm.adrComboB.Text);
						if (frm.adrComboB.SelectedIndex >= 0)
							newAddr = Convert.ToUInt16(frm.adrComboB.Items[frm.adrComboB.SelectedIndex]);

						szDescr = frm.descriptionTXT.Text;
					}

					// special OPC(Eurotherm) dialog 
					else if (DEVICETYPE.CheckForEurothermDevices(deviceType))
					{
						// read ifc parameter from data base
						int ifcNr = ifc.m_IfcNr;
						// DataTable.Select filter on the interface number; the first matching row
						// supplies the OPC server and node, otherwise the interface's own
						// parameters do.
						string dt = "Nr = " + ifcNr.ToString();

						string opcServer = null;
						string opcNode = null;

						DataRow[] rows = m_dtIfc.Select(dt);
						DataRow drIfc = null;
						if (rows.Length > 0)
						{
							drIfc = rows[0];
							opcServer = Convert.ToString(drIfc["OPCserver"]);
							opcNode = Convert.ToString(drIfc["OPCNode"]);
						}
						else
						{
							opcServer = ifc.m_ifcPara.OPCserver;
							opcNode = ifc.m_ifcPara.OPCNode;
						}
						
						// Empty values fall back to the Eurotherm defaults in STRING.
						if (string.IsNullOrEmpty(opcNode))
						{
							opcNode = STRING.EUROTHERMNODE; //used as Local host
						}
						if (string.IsNullOrEmpty(opcServer))
						{
							opcServer = STRING.EUROTHERMOPCSERVER;
						}
						
						AddNewOPCItemsFrm frm = new AddNewOPCItemsFrm(m_CultureString, 
							m_cnfData, 
							devControl.lblDevice.Text.Trim(), 
							(byte)ifc.m_ifcType, 
							ifc.m_IfcNr,
							deviceType);

						frm.adrComboB.Items.Clear();
						frm.adrComboB.Text = "";
						frm.adrComboB.Visible = true;
						frm.label2.Visible = true;

                        byte[] adr = GetFreeDeviceAddresses(nDevIfcNr, (byte)ifc.m_ifcType);
                        foreach (byte ad in adr)
                        {
                            frm.adrComboB.Items.Add(ad);
                        }

						if (frm.adrComboB.Items.Count > 0)
						{
							frm.adrComboB.SelectedIndex = 0;
							// Prefers the first free address of 1 or more, so 0 is used only when
							// it is the sole entry: with 0 and 2 free, 2 is selected.
							for (int i = 0; i < frm.adrComboB.Items.Count; i++)
							{
								if (Convert.ToUInt16( frm.adrComboB.Items[i]) >= 1)
								{
									frm.adrComboB.SelectedIndex = i;
									break;
								}
							}
						}

						// Server and node are passed by reference, so the dialog's edits come back
						// and are compared with the stored row below.
						if (frm.ShowDialog(m_dtItem, m_dtDev, m_drPid, ref opcServer, ref opcNode, false) != DialogResult.OK)
							return null;

						if ( ! string.IsNullOrEmpty(frm.adrComboB.Text ) )
							newAddr = Convert.ToUInt16(frm.adrComboB.Text);
						if (frm.adrComboB.SelectedIndex >= 0)
							newAddr = Convert.ToUInt16(frm.adrComboB.Items[frm.adrComboB.SelectedIndex]);

						szDescr = frm.descriptionTXT.Text;


						//					 should OPC name be stored?
						if (drIfc != null)
						{
							// The interface row is written only when a value actually changed, and
							// m_bIfcTableChanged records that change.
							if (Convert.ToString(drIfc["OPCserver"]) != opcServer)
							{
								drIfc["OPCserver"] = opcServer;
								m_bIfcTableChanged = true;
							}
							if (Convert.ToString(drIfc["OPCNode"]) != opcNode)
							{
								drIfc["OPCNode"] = opcNode;
								m_bIfcTableChanged = true;
							}
						}
					}
					else
					{
						// read ifc parameter from data base
						int ifcNr = ifc.m_IfcNr;
						string dt = "Nr = " + ifcNr.ToString();

						string opcServer = null;
						string opcNode = null;

						// Unlike the Eurotherm path, no defaults apply here: with no matching row,
						// server and node start as null and nothing is written back afterwards.
						DataRow[] rows = m_dtIfc.Select(dt);
						DataRow drIfc = null;
						if (rows.Length > 0)
						{
							drIfc = rows[0];
							opcServer = Convert.ToString(drIfc["OPCserver"]);
							opcNode = Convert.ToString(drIfc["OPCNode"]);
						}


						AddNewOPCItemsFrm frm = new AddNewOPCItemsFrm(m_CultureString, 
							m_cnfData, 
							devControl.lblDevice.Text.Trim(), 
							(byte)ifc.m_ifcType, 
							ifc.m_IfcNr,
							deviceType);

						if (frm.ShowDialog(m_dtItem, m_dtDev, m_drPid, ref opcServer, ref opcNode, false) != DialogResult.OK)
							return null;
						
						szDescr = frm.descriptionTXT.Text;

//					 should OPC name be stored?
						if (drIfc != null)
						{
							if (Convert.ToString(drIfc["OPCserver"]) != opcServer)
							{
								drIfc["OPCserver"] = opcServer;
								m_bIfcTableChanged = true;
							}
							if (Convert.ToString(drIfc["OPCNode"]) != opcNode)
							{
								drIfc["OPCNode"] = opcNode;
								m_bIfcTableChanged = true;
							}
						}
                        // Devices added through this path always get address 1.
                        newAddr = 1;
					}


					// A completed dialog enables saving and marks the device, item and PID tables
					// as changed.
					SaveTLB.Enabled = true;
					saveProjectMI.Enabled = true;
					m_bDevTableChanged = true;
					m_bItemTableChanged = true;
					m_bPidTableChanged = true;
				}
				#endregion new device dialog


				// check if other (busstyle) devices are in the IfcControl's PictureBox
				foreach (Control ctrl in MiddlePN.Controls)
				{
					// A device is first on its interface when no DeviceControl already in the
					// panel shares its m_IfcNr. The new control is not in the panel yet, so it
					// never counts itself.
					if (ctrl.GetType() == typeof(DeviceControl))
					{
						if ( ((DeviceControl)ctrl).m_IfcNr == devControl.m_IfcNr )
							firstDevice = false;
					}
				}

				// The first device extends hLine1 to the right. The second builds a second bus: a
				// vertical drop 15 pixels right of the interface, then a horizontal line ending
				// under hLine1's right end, so that device sits below the first. Later devices go
				// on whichever bus ends further left and extend it.
				if (firstDevice)
				{
					hLineDev = ifc.hLine1;
					// Example: hLine1 at x 80 with width 50 and a device 100 wide gives Left = 80
					// + 50 + 30 + 50 = 210 and width 210 + 50 - 80 = 180, so the line ends at the
					// device's centre.
					devControl.Left = hLineDev.Left + hLineDev.Width + 30 + (devControl.Width / 2);
					hLineDev.Width = (devControl.Left + devControl.Width / 2) - hLineDev.Left;
				}
				else if (ifc.hLine2 == null)
				{
					vLineDev = new VerticalLine();
					vLineDev.Left = ifc.Left + ifc.Width + 15;
					vLineDev.Top = ifc.hLine1.Top;
					vLineDev.Height = 75 + devControl.Height;
					hLineDev = new HorizontalLine();
                    hLineDev.Top = vLineDev.Top + vLineDev.Height;
					hLineDev.Left = vLineDev.Left;
					hLineDev.Width = (ifc.hLine1.Left + ifc.hLine1.Width) - hLineDev.Left;
					devControl.Left = (hLineDev.Left + hLineDev.Width) - devControl.Width / 2;

					ifc.hLine2 = hLineDev;
					ifc.vLine2 = vLineDev;
					MiddlePN.Controls.Add(vLineDev);
					MiddlePN.Controls.Add(hLineDev);
				}
				else 
				{
					// Ties go to hLine1.
					if ((ifc.hLine1.Left + ifc.hLine1.Width) > (ifc.hLine2.Left + ifc.hLine2.Width))
					{
						hLineDev = ifc.hLine2;
					}
					else
					{
						hLineDev = ifc.hLine1;
					}
					devControl.Left = hLineDev.Left + hLineDev.Width + 30 + (devControl.Width / 2);
					hLineDev.Width = (devControl.Left + devControl.Width / 2) - hLineDev.Left;
				}

				vLineDev = new VerticalLine();
                // Each device hangs 25 pixels below its bus line, joined by a new vertical line
                // from that line down to the device's top centre.
                devControl.Top = hLineDev.Top + 25;
				devControl.Click += new System.EventHandler(dev_Click);

				MiddlePN.Controls.Add(devControl);
				devControl.BackColor = SystemColors.Control;

				vLineDev.Left = devControl.Left + devControl.Width / 2;
				vLineDev.Top = hLineDev.Top;
				vLineDev.Height = devControl.Top - vLineDev.Top;

				// On Modbus TCP, the IP address goes through ChangeIpAddr and the chosen number is
				// stored straight into m_usAddr; other interfaces set the bus address through
				// ChangeAddr.
				if (devControl.m_ParentIfcCtrl.m_ifcType != IFCTYPE.MODBUSTCP)
				{
					devControl.ChangeAddr((ushort)newAddr);
				}
				else
				{
					devControl.ChangeIpAddr((string)szIpAddress);
					devControl.m_usAddr = (ushort)newAddr;
				}

                devControl.ChangeDescription((string)szDescr);
				
				devControl.DeleteDevice += new System.EventHandler(dev_DeleteDevice);
				devControl.CopyDevice += new System.EventHandler(dev_CopyDevice);
				devControl.ChangeDeviceAddr += new System.EventHandler(dev_ChangeDeviceAddr);

				MiddlePN.Controls.Add(vLineDev);


			{
				// Scrolls so the device lies inside the view with margins of 30 and 50 pixels. An
				// axis that already fits gets 0, which scrolls that axis back to its start.
				// Nothing scrolls before initialisation is done.
				int newPosX = 0;
				int newPosY = 0;
				if ((devControl.Left + devControl.Width) > (MiddlePN.Width - MiddlePN.Left))
					newPosX = devControl.Left + devControl.Width - MiddlePN.AutoScrollPosition.X - (MiddlePN.Width - MiddlePN.Left - 30);
				if ((devControl.Top + devControl.Height) > (MiddlePN.Height - MiddlePN.Top))
					newPosY = devControl.Top + devControl.Height - MiddlePN.AutoScrollPosition.Y - (MiddlePN.Height - MiddlePN.Top - 50);
				if (m_bInitDone)
					MiddlePN.AutoScrollPosition = new Point(newPosX, newPosY);
				return devControl;
			}
 
			}
			catch (Exception ex) 
			{ 
				// Any exception, including a failed address conversion, is shown to the user and
				// the method returns null.
				MESSAGE.Exception(ex.Message);
			}
			return null;
		}

		#endregion //ifc and device control
	}
}
