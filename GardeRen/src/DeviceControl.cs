/*
 * Builds one device tile: a picture, a type name, an address or IP line and a description, plus a
 * context menu. The constructor picks the type name and image from the device type, sizes and
 * centres the picture, and widens the tile to fit its labels. An owner calls SetParentIfc before
 * ChangeIpAddr, because ChangeIpAddr reads the parent interface type and SetParentIfc decides
 * whether the address menu item stays hidden. Clicks on child parts are passed on as the tile's
 * own Click. Menu choices are raised as DeleteDevice, CopyDevice and ChangeDeviceAddr events with
 * the tile as sender.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TordeVel;

namespace GardeRen
{
    public partial class DeviceControl : UserControl
	{

        /// <summary>
        /// IP address text. For the device types that show an IP instead of a bus address, it
        /// replaces the address label when it is non-empty.
        /// </summary>
        public string m_IpAddress = "";
        /// <summary>
        /// Device type name as first shown. ChangeIpAddr builds its "(IFC:n)" suffix from this, so
        /// repeated calls do not stack suffixes.
        /// </summary>
        private string m_DevTypeStr = "";
        /// <summary>
        /// Set by SetParentIfc. MouseLeave reads it so that showing the menu items again does not
        /// bring back an address item that was hidden on purpose.
        /// </summary>
        private bool m_AddrChangeHidden = false;

		public DeviceControl( string CultureString, short deviceType, ushort usAddr, string szIpAddress, string szDescr )
		{
            // Must run first, because every label, the picture box and the menu items used below
            // are created there.
            InitializeComponent( );
            m_CultureString = CultureString;

            m_deviceType = deviceType;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // Resource lookup for the given culture. ChangeTextInContextMenus uses it to
                // localize the menu item texts.
                PELRAVELResources r = new PELRAVELResources( m_CultureString );
                // Guards the name table index. A type outside the table, such as -1 or a value
                // past its end, shows as "Type=-1" instead of throwing.
                if( deviceType >= 0 && deviceType < DEVICETYPE.Names.Length )
                {
                    this.lblDevice.Text = DEVICETYPE.Names[deviceType];
                }
                else
                {
                    this.lblDevice.Text = "Type=" + deviceType.ToString();
                }
                m_DevTypeStr = this.lblDevice.Text;
                this.lblAddr.Text = "Adr.: " + usAddr.ToString( );
                m_usAddr = usAddr;
                m_IpAddress = szIpAddress;
                m_Description = szDescr;
                this.lblDescr.Text = szDescr;
                // The tooltip is set only for a non-empty description, so an empty one adds no
                // tooltip.
                if (!String.IsNullOrEmpty(szDescr))
                {
                    toolTip1.SetToolTip(this.lblDescr, szDescr);
                    toolTip1.SetToolTip(this.panel1, szDescr);
                }
                ChangeTextInContextMenus(r);
                // Picks the image for the type. A type with no case here keeps the designer's
                // default image. Only the IP-based types replace the address text, and only the
                // arithmetic module hides it.
                switch( deviceType )
                {
                case DEVICETYPE.tCI45:              // 27:
                    pictureBox1.Image = global::GardeRen.Properties.Resources.ci45_front;
                    break;
                case DEVICETYPE.tDIG_IO_3_POINTS:    // 8:
                    pictureBox1.Image = global::GardeRen.Properties.Resources.Dig280;
                    break;
                case DEVICETYPE.tDIG_IO_4_CONTACTS:  // 9:
                    pictureBox1.Image = global::GardeRen.Properties.Resources.Dig380_front;
                    break;
                case DEVICETYPE.tDIG_IO_28_0:       // 24:
                    pictureBox1.Image = global::GardeRen.Properties.Resources.digital_280_1;
                    break;
                case DEVICETYPE.tKS3000:            // 28:
                    pictureBox1.Image = global::GardeRen.Properties.Resources.ks3000_front;
                    break;
                case DEVICETYPE.tKS3010:            // 29:
                    pictureBox1.Image = global::GardeRen.Properties.Resources.KS3010_front;
                    break;
                case DEVICETYPE.tKS40_0:            // 1:   
                    pictureBox1.Image = global::GardeRen.Properties.Resources.Ks40_front;
                    break;
                case DEVICETYPE.tKS41_0:            // 16:  
                    pictureBox1.Image = global::GardeRen.Properties.Resources.KS40_1front;
                    break;
                case DEVICETYPE.tKS4090:            // 17:   
                    pictureBox1.Image = global::GardeRen.Properties.Resources.KS40_1front;
                    break;
                case DEVICETYPE.tKS42_90:           // 2:   
                    pictureBox1.Image = global::GardeRen.Properties.Resources.KS4290;
                    break;
                case DEVICETYPE.tKS45_1:            // 25:  
                    pictureBox1.Image = global::GardeRen.Properties.Resources.ks45_front;
                    break;
                case DEVICETYPE.tKS4900:            // 3:   
                    pictureBox1.Image = global::GardeRen.Properties.Resources.Ks40_front;
                    break;
                case DEVICETYPE.tKS51_90:           // 18:  
                    pictureBox1.Image = global::GardeRen.Properties.Resources.KS50_1front;
                    break;
                case DEVICETYPE.tKS5_1_TCont:       // 22:
                    pictureBox1.Image = global::GardeRen.Properties.Resources.ks50_1_tCont_front;
                    break;
                case DEVICETYPE.tKS90:              // 4:
                    pictureBox1.Image = global::GardeRen.Properties.Resources.Ks90front;
                    break;
                case DEVICETYPE.tKSxx91:            // 19:
                    pictureBox1.Image = global::GardeRen.Properties.Resources.ks90_1front;
                    break;
                case DEVICETYPE.tKSxx91prog:        // 20:
                    pictureBox1.Image = global::GardeRen.Properties.Resources.ks90_1prog_front;
                    break;
                case DEVICETYPE.tKSxx92:            // 21:
                    pictureBox1.Image = global::GardeRen.Properties.Resources.ks90_1front;
                    break;
                case DEVICETYPE.tKS9200:            // 5:
                    pictureBox1.Image = global::GardeRen.Properties.Resources.ks92;
                    break;
                case DEVICETYPE.tKS94:              // 6:
                    pictureBox1.Image = global::GardeRen.Properties.Resources.ks94_front;
                    break;
                case DEVICETYPE.tKS9101:            // 7:      
                case DEVICETYPE.tKS9181:            // 40:     
                    pictureBox1.Image = global::GardeRen.Properties.Resources.KS98;
                    break;
                case DEVICETYPE.tKS800:             // 38:     
                    pictureBox1.Image = global::GardeRen.Properties.Resources.KS800_front;
                    break;
                case DEVICETYPE.tKS816:             // 39:  
                    pictureBox1.Image = global::GardeRen.Properties.Resources.KS816_front;
                    break;
                case DEVICETYPE.tKS108:            // 41
                    pictureBox1.Image = global::GardeRen.Properties.Resources.KS108;
                    if (!String.IsNullOrEmpty(szIpAddress))
                    {
                        lblAddr.Text = szIpAddress;
                    }
                    break;
                case DEVICETYPE.tRM200:            // 42
                    pictureBox1.Image = global::GardeRen.Properties.Resources.RM200;
                    if (!String.IsNullOrEmpty(szIpAddress))
                    {
                        lblAddr.Text = szIpAddress;
                    }
                    break;
                case DEVICETYPE.tARITH_MOD:        // 0
                    pictureBox1.Image = global::GardeRen.Properties.Resources.Arithm;
                    lblAddr.Visible = false;
                    break;
                case DEVICETYPE.tLOOP_MOD:         // 13   
                    pictureBox1.Image = global::GardeRen.Properties.Resources.OPCServer;
                    break;
                case DEVICETYPE.tEUROTHERM_ETX:    // 32
                case DEVICETYPE.tEUROTHERM_EBLOCY:// 33
                case DEVICETYPE.tEUROTHERM_EBLOCX:// 34    
                case DEVICETYPE.tEUROTHERM_EBLOCZ:// 35
                    pictureBox1.Image = global::GardeRen.Properties.Resources.ebloxx;
                    break;
                case DEVICETYPE.tEUROTHERM_2404:   // 46
                    pictureBox1.Image = global::GardeRen.Properties.Resources._2404;
                    break;
                case DEVICETYPE.tEUROTHERM_2408:   // 47
                    pictureBox1.Image = global::GardeRen.Properties.Resources._2408;
                    break;
                case DEVICETYPE.tEUROTHERM_3204:   // 50
                    pictureBox1.Image = global::GardeRen.Properties.Resources._3204;
                    break;
                case DEVICETYPE.tEUROTHERM_3208:   // 51
                    pictureBox1.Image = global::GardeRen.Properties.Resources._3208;
                    break;
                case DEVICETYPE.tEUROTHERM_3216:   // 52
                    pictureBox1.Image = global::GardeRen.Properties.Resources._3216;
                    break;
                case DEVICETYPE.tEUROTHERM_3500:   // 53
                    pictureBox1.Image = global::GardeRen.Properties.Resources._3504;
                    if (!String.IsNullOrEmpty(szIpAddress))
                    {
                        lblAddr.Text = szIpAddress;
                    }
                    break;
                case DEVICETYPE.tEUROTHERM_3500_3508:   // 54
                    pictureBox1.Image = global::GardeRen.Properties.Resources._3508;
                    if (!String.IsNullOrEmpty(szIpAddress))
                    {
                        lblAddr.Text = szIpAddress;
                    }
                    break;
                }
                // Shrinks the 48x48 picture box to the image when the image is smaller in either
                // direction. Larger images stay clipped to the box, because SizeMode is
                // CenterImage.
                if(pictureBox1.Image.Height < pictureBox1.Height)
                {
                    pictureBox1.Height = pictureBox1.Image.Height;
                }
                if( pictureBox1.Image.Width < pictureBox1.Width )
                {
                    pictureBox1.Width = pictureBox1.Image.Width;
                }
                // Centres the picture horizontally in the panel using integer division. With the
                // designer's 101-pixel panel and a 32-pixel image, Left becomes (101-32)/2 = 34. A
                // negative or zero offset leaves Left unchanged.
                if((panel1.Width - pictureBox1.Width) / 2 > 0)
                {
                    pictureBox1.Left = (panel1.Width - pictureBox1.Width) / 2;
                }
                // Runs after the label texts are final, so an AutoSize label wider than the tile
                // can widen the tile.
                CheckDeviceWidth( );
            }
            catch( Exception ex )
            {
                // Any failure during setup is reported as a message and not rethrown. The tile may
                // then be only partly set up.
                MESSAGE.Exception( ex.Message );
            }
            // Placed after the catch, so the wait cursor is reset on both the success and the
            // failure path.
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Updates the stored bus address and its label. Type 0 keeps the label hidden, as in the
        /// constructor. The tile width is not checked again here.
        /// </summary>
        public void ChangeAddr(ushort usAddr)
        {
            m_usAddr = usAddr;
            this.lblAddr.Text = "Adr.: " + usAddr.ToString();
            if(m_deviceType == 0)       // Rechenmodul
            {
                this.lblAddr.Visible = false;
            }
        }

        public void ChangeIpAddr(string szIpAddress)
        {
            m_IpAddress = szIpAddress;
            this.lblAddr.Text = szIpAddress;
            // Needs m_ParentIfcCtrl already set by SetParentIfc. For interface type 15 the device
            // label also shows the device's interface number, for example "KS98 (IFC:2)".
            if (m_ParentIfcCtrl.m_ifcType == 15)
            {
                this.lblDevice.Text = m_DevTypeStr + " (IFC:" +  m_DevIfcNr.ToString() + ")";
            }
            if (m_deviceType == 0)       // Rechenmodul
            {
                this.lblAddr.Visible = false;
            }
            // The IP text and the suffix can make the labels wider than the tile, so the width is
            // checked again.
            CheckDeviceWidth();
        }

        /// <summary>
        /// Records the owning interface tile. On interface type 15, the address menu item is hidden
        /// for device types that DEVICETYPE.CheckForEurothermDevices rejects.
        /// </summary>
        public void SetParentIfc( IfcControl ifc, short deviceType )
        {
            m_ParentIfcCtrl = ifc;
            if( ifc.m_ifcType == 15 &&
                !DEVICETYPE.CheckForEurothermDevices( deviceType ) )
            {
                ChangeDevAddrMI.Visible = false;
                // Remembered so the MouseLeave handler keeps the item hidden.
                m_AddrChangeHidden = true;
            }
        }

        /// <summary>
        /// Same label and tooltip rule as the constructor. An empty description clears the label,
        /// but any earlier tooltip text is left as it was.
        /// </summary>
        public void ChangeDescription(string szDescr)
        {
            m_Description = szDescr;
            this.lblDescr.Text = szDescr;
            if (!String.IsNullOrEmpty(szDescr))
            {
                toolTip1.SetToolTip(this.lblDescr, szDescr);
                toolTip1.SetToolTip(this.panel1, szDescr);
            }
        }

        /// <summary>
        /// Uses each menu item's designer name as the resource key, replacing the German designer
        /// texts with the culture's strings.
        /// </summary>
        public void ChangeTextInContextMenus(PELRAVELResources r)
        {
            DelDeviceMI.Text = r.GetString("DelDeviceMI");
            CopyDevMI.Text = r.GetString("CopyDevMI");
            ChangeDevAddrMI.Text = r.GetString("ChangeDevAddrMI");
        }

        /// <summary>
        /// Grows the tile, never shrinks it, to the widest AutoSize label. For example, a 120-pixel
        /// device label on a 101-pixel tile sets Width to 120. An overflowing label is then
        /// left-aligned, and the device label is moved to x = 1.
        /// </summary>
        private void CheckDeviceWidth( )
        {
            if (lblDevice.Width > this.Width)
            {
				this.Width = lblDevice.Width;
				lblDevice.TextAlign = ContentAlignment.MiddleLeft;
				lblDevice.Left = 1;
			}
			if (lblAddr.Width > this.Width)
			{
				this.Width = lblAddr.Width;
				lblAddr.TextAlign = ContentAlignment.MiddleLeft;
			}
		}

		/// <summary>
		/// Each child click handler calls OnClick, so listeners on the tile's Click event get
		/// clicks on any of its parts.
		/// </summary>
		private void pictureBox1_Click(object sender, EventArgs e)
		{
            this.OnClick( e );
        }

		private void lblDevice_Click(object sender, EventArgs e)
		{
            this.OnClick( e );
        }

		private void lblAddr_Click(object sender, EventArgs e)
		{
            this.OnClick( e );
        }

		private void panel1_Click(object sender, EventArgs e)
		{
            this.OnClick( e );
        }

		/// <summary>
		/// The panel fills the whole tile and would otherwise hide the new back colour, so it
		/// copies it.
		/// </summary>
		private void DeviceControl_BackColorChanged(object sender, EventArgs e)
		{
			this.panel1.BackColor = this.BackColor;
		}

        /// <summary>
        /// Invoked without a null check, so the owner must subscribe to DeleteDevice before the
        /// menu is used. An event with no handlers is null, and calling it throws.
        /// </summary>
        private void DelDeviceMI_Click(object sender, EventArgs e)
        {
            DeleteDevice(this, e);
        }

        /// <summary>
        /// Same rule as DeleteDevice: CopyDevice needs a subscriber.
        /// </summary>
        private void CopyDevMI_Click(object sender, EventArgs e)
        {
            CopyDevice(this, e);
        }

        /// <summary>
        /// Same rule as DeleteDevice: ChangeDeviceAddr needs a subscriber.
        /// </summary>
        private void ChangeDevAddrMI_Click(object sender, EventArgs e)
        {
            ChangeDeviceAddr(this, e);
        }

        private void panel1_MouseEnter(object sender, EventArgs e)
        {
        }

        private void panel1_MouseLeave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// While the pointer is over the tile itself, the menu shows only the delete item.
        /// MouseLeave shows the copy item again, and the address item unless SetParentIfc hid it.
        /// </summary>
        private void DeviceControl_MouseEnter(object sender, EventArgs e)
        {
            CopyDevMI.Visible = false;
            ChangeDevAddrMI.Visible = false;
        }

        private void DeviceControl_MouseLeave(object sender, EventArgs e)
        {
            CopyDevMI.Visible = true;
            ChangeDevAddrMI.Visible = !m_AddrChangeHidden;
        }

        /// <summary>
        /// Removes copy and address change from the menu when it opens over an arithmetic module
        /// tile. The items are not restored here; the MouseLeave handler makes them visible again.
        /// </summary>
        private void DevContextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            try
            {
                // The source is the panel or the picture box, whose Parent is the tile. The exact
                // type comparison does not match subclasses, and a menu opened on the tile itself
                // has a different Parent.
                if(((ContextMenuStrip)sender).SourceControl.Parent.GetType() == typeof(DeviceControl))
                {
                    // Reads the type from the tile found through the source control, not from this
                    // instance.
                    DeviceControl devCtrl = (DeviceControl)((ContextMenuStrip)sender).SourceControl.Parent;
                    if(devCtrl.m_deviceType == DEVICETYPE.tARITH_MOD)
                    {
                        CopyDevMI.Visible = false;
                        ChangeDevAddrMI.Visible = false;
                    }
                }
            }
            catch
            {

            }
        }
    }
}
