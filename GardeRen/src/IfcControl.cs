/*
 * Shows one communication interface as a clickable tile whose colour, protocol label and interface
 * label depend on a numeric interface type. The constructor loads localized texts, picks the look
 * for the type and fills m_ifcPara with that type's default connection values through the Init
 * helpers. Afterwards, setting ComPort redraws the interface label through WriteNewTextToControl,
 * which branches on the m_ifcType stored at construction, and IFCNR writes the interface number
 * label. Clicks on any child control are re-raised as the control's own Click, and the context
 * menu item raises DeleteIfcControl.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using GardeRen.Properties;

namespace GardeRen 
{
	/// <summary>
	/// Zusammenfassung für IfcControl.
	/// </summary>
	public class IfcControl : System.Windows.Forms.UserControl
	{
        /// <summary>
        /// Localized string source built from the culture string in the constructor;
        /// ChangeTextInContextMenus reads the delete item's text from it.
        /// </summary>
        private TordeVel.PELRAVELResources m_res;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label lblProtokoll;
		private System.Windows.Forms.Label lblInterface;
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Culture handed to the resources; the constructor always overwrites this "de" default.
		/// </summary>
		private string m_CultureString="de";
		/// <summary>
		/// Type code that both the constructor switch and WriteNewTextToControl branch on, so a new
		/// type needs a case in both. It is public, so changing it later alters the label that
		/// ComPort draws but not the parameters already set.
		/// </summary>
		public short m_ifcType;
		public byte m_IfcNr;
		/// <summary>
		/// Backing field for ComPort; it starts at 1 and is kept apart from m_ifcPara.ComPort,
		/// which the Init methods set.
		/// </summary>
		private byte m_ComPort =1;
		/// <summary>
		/// Default connection settings filled by one Init method per type; each method sets only
		/// some fields, and the rest keep whatever IFCPARAMETER starts with.
		/// </summary>
		public IFCPARAMETER m_ifcPara = new IFCPARAMETER();
        public HorizontalLine hLine1;
        public HorizontalLine hLine2;
        public VerticalLine vLine1;
        public System.Windows.Forms.Panel mainPN;
        public System.Windows.Forms.ContextMenu IfcContextMenu;
        public System.Windows.Forms.MenuItem DelIfcMI;
        private System.Windows.Forms.Label labelIFC;
        public VerticalLine vLine2;
        /// <summary>
        /// Raised by the context menu's delete item, with this control as sender.
        /// </summary>
        public event EventHandler DeleteIfcControl;
		public IfcControl(string CultureString, short ifcType)
		{
			// Has to run first, because the switch below writes to mainPN, the labels and the
			// picture box, which are created here.
			InitializeComponent();
			m_CultureString = CultureString;
			m_ifcType = ifcType;
			try
			{
                // Wait cursor while the resources load; it is reset after the try block, so it
                // also returns to default when an exception is caught.
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                m_res = new TordeVel.PELRAVELResources(m_CultureString);
                ChangeTextInContextMenus(m_res);
				// Type codes with no case here, such as 1, 2, 11 or 13, keep the designer texts
				// and colours and leave m_ifcPara untouched.
				switch (ifcType)
				{
					case 0 : //ISO1745
						mainPN.BackColor = Color.Blue;
						lblProtokoll.Text = "ISO1745";
						// Matches the ComPort 1 that InitISO1745Para sets; setting the ComPort
						// property later rewrites this label.
						lblInterface.Text = "COM1";
						InitISO1745Para();
                        break;
                    case 3: //ETH Gateway
                        mainPN.BackColor = System.Drawing.Color.LightBlue;
                        lblProtokoll.Text = "ISO1745";
                        lblInterface.Text = "Ethernet";
                        InitEthernetConverterPara();
                        break;
                    case 4: //Profibus
                        mainPN.BackColor = System.Drawing.Color.SkyBlue;
                        lblProtokoll.Text = "ISO1745";
                        lblInterface.Text = "Profibus";
                        InitProfibusPara();
                        break;
                    case 17: //ProfibusX
                        mainPN.BackColor = System.Drawing.Color.SlateBlue;
                        lblProtokoll.Text = "ISO1745";
                        lblInterface.Text = "ProfibusX";
                        InitProfibusPara();
                        break;
					case 5 : //ModbusRTU
						mainPN.BackColor = Color.Green;
						lblProtokoll.Text = "Modbus RTU";
						lblInterface.Text = "COM1";
						InitModbusPara();
  						break;
                    case 6: //ModbusRTU over ETH
                        mainPN.BackColor = System.Drawing.Color.LightGreen;
                        lblProtokoll.Text = "Modbus RTU";
                        lblInterface.Text = "Ethernet";
                        InitEthernetConverterPara();
                        break;
                    case 8: //ModbusTCPIP
                        mainPN.BackColor = System.Drawing.Color.DarkGreen;
                        lblProtokoll.Text = "Modbus on TCP/IP";
                        lblInterface.Text = "Ethernet Gateway";
                        InitModbusTCPIPPara();
                        break;
                    case 15: //ModbusTCPIP IPMA KS108
                        mainPN.BackColor = System.Drawing.Color.Tomato;
                        lblProtokoll.Text = "Modbus on TCP/IP";
                        lblInterface.Text = "Ethernet";
                        InitModbusTCPIPPara();
                        break;
                    case 7: //ModbusPBSlave
                        mainPN.BackColor = System.Drawing.Color.DarkOliveGreen;
                        lblProtokoll.Text = "Modbus PB";
                        lblInterface.Text = "Buskoppler";
                        InitModbusPara();
                        break;
                    case 9: //DPSlave
                        mainPN.BackColor = System.Drawing.Color.Lavender;
                        lblProtokoll.Text = "Profibus DP";
                        lblInterface.Text = "Profibus1";
                        InitProfibusPara();
                        break;
                    case 18: //ProfibusX
                        mainPN.BackColor = System.Drawing.Color.LavenderBlush;
                        lblProtokoll.Text = "Profibus DP";
                        lblInterface.Text = "Profibus1X";
                        InitProfibusPara();
                        break;
                    case 10: //Arithmetic
                        mainPN.BackColor = System.Drawing.Color.Yellow;
                        lblProtokoll.Text = "Arithmetic";
                        lblInterface.Text = "intern";
                        InitArithmPara();
                        break;
					case 12 : //OPCClient
						mainPN.BackColor = Color.LimeGreen;
						lblProtokoll.Text = "OPCServer";
						lblInterface.Text = "OPC";
                        InitOPCPara();
						break;
                    case 14: //Programm
                        mainPN.BackColor = System.Drawing.Color.OrangeRed;
                        lblProtokoll.Text = "Programmer";
                        lblInterface.Text = "OPC";
                        InitOPCPara();
                        break;
                    case 16 : //EurothermOPC
                        mainPN.BackColor = System.Drawing.Color.SeaGreen;
                        // Type 16 is the only type that replaces the designer image; every other
                        // type keeps it.
                        this.pictureBox1.Image = Resources.EurothermOPC;
                        lblProtokoll.Text = "OPCServer";
                        lblInterface.Text = "OPC";
                        InitEuroThOPCPara();
						break;
				}

			}
			catch (Exception ex)
			{
				
				string ErrorString = ex.Message;
			}
			this.Cursor = System.Windows.Forms.Cursors.Default;

		}

		/// <summary> 
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code
		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IfcControl));
            this.mainPN = new System.Windows.Forms.Panel();
            this.lblInterface = new System.Windows.Forms.Label();
            this.lblProtokoll = new System.Windows.Forms.Label();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.IfcContextMenu = new System.Windows.Forms.ContextMenu();
            this.DelIfcMI = new System.Windows.Forms.MenuItem();
            this.labelIFC = new System.Windows.Forms.Label();
            this.mainPN.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // mainPN
            // 
            this.mainPN.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.mainPN.Controls.Add(this.labelIFC);
            this.mainPN.Controls.Add(this.lblInterface);
            this.mainPN.Controls.Add(this.lblProtokoll);
            this.mainPN.Controls.Add(this.pictureBox1);
            this.mainPN.Dock = System.Windows.Forms.DockStyle.Fill;
            this.mainPN.Location = new System.Drawing.Point(0, 0);
            this.mainPN.Name = "mainPN";
            this.mainPN.Size = new System.Drawing.Size(128, 193);
            this.mainPN.TabIndex = 0;
            this.mainPN.Click += new System.EventHandler(this.mainPN_Click);
            // 
            // lblInterface
            // 
            this.lblInterface.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInterface.Location = new System.Drawing.Point(0, 104);
            this.lblInterface.Name = "lblInterface";
            this.lblInterface.Size = new System.Drawing.Size(120, 24);
            this.lblInterface.TabIndex = 2;
            this.lblInterface.Text = "Schnitstelle: COM1";
            this.lblInterface.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblInterface.Click += new System.EventHandler(this.lblInterface_Click);
            // 
            // lblProtokoll
            // 
            this.lblProtokoll.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProtokoll.Location = new System.Drawing.Point(0, 80);
            this.lblProtokoll.Name = "lblProtokoll";
            this.lblProtokoll.Size = new System.Drawing.Size(120, 24);
            this.lblProtokoll.TabIndex = 1;
            this.lblProtokoll.Text = "Protokoll: ISO1745";
            this.lblProtokoll.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblProtokoll.Click += new System.EventHandler(this.lblProtokoll_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.BackColor = System.Drawing.Color.White;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(16, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(88, 72);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            this.pictureBox1.Click += new System.EventHandler(this.pictureBox1_Click);
            // 
            // IfcContextMenu
            // 
            this.IfcContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.DelIfcMI});
            // 
            // DelIfcMI
            // 
            this.DelIfcMI.Index = 0;
            this.DelIfcMI.Text = "Alle Geräte dieses Interface  löschen";
            this.DelIfcMI.Click += new System.EventHandler(this.DelIfcMI_Click);
            // 
            // labelIFC
            // 
            this.labelIFC.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelIFC.Location = new System.Drawing.Point(2, 140);
            this.labelIFC.Name = "labelIFC";
            this.labelIFC.Size = new System.Drawing.Size(120, 24);
            this.labelIFC.TabIndex = 3;
            this.labelIFC.Text = "Ifc: 1";
            this.labelIFC.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.labelIFC.Click += new System.EventHandler(this.labelIFC_Click);
            // 
            // IfcControl
            // 
            this.ContextMenu = this.IfcContextMenu;
            this.Controls.Add(this.mainPN);
            this.Name = "IfcControl";
            this.Size = new System.Drawing.Size(128, 193);
            this.mainPN.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Public so a caller can relabel the menu for another resource set; only the delete item
        /// is localized, under the key "DelIfcMI".
        /// </summary>
        public void ChangeTextInContextMenus(TordeVel.PELRAVELResources r)
        {
            this.DelIfcMI.Text = r.GetString("DelIfcMI");
        }

		/// <summary>
		/// Serial defaults: 19200 baud, 7 data bits, 1 stop bit, one retry and a timeout of 1000;
		/// the parity code 1 is stored as it is.
		/// </summary>
		private void InitISO1745Para()
		{
			m_ifcPara.Baudrate = 19200;
			m_ifcPara.ComPort = 1;
			m_ifcPara.Datenbits = 7;
			m_ifcPara.Parity = 1;
			m_ifcPara.Stopbits = 1;
			m_ifcPara.Retries = 1;
			m_ifcPara.Timeout = 1000;
		}
		/// <summary>
		/// Same as the ISO1745 defaults except for 8 data bits; also used for type 7.
		/// </summary>
		private void InitModbusPara()
		{
			m_ifcPara.Baudrate = 19200;
			m_ifcPara.ComPort = 1;
			m_ifcPara.Datenbits = 8;
			m_ifcPara.Parity = 1;
			m_ifcPara.Stopbits = 1;
			m_ifcPara.Retries = 1;
			m_ifcPara.Timeout = 1000;
		}
        /// <summary>
        /// ComPort 0 is what the network, arithmetic and OPC types get; 502 is the standard Modbus
        /// TCP port. Used for types 8 and 15.
        /// </summary>
        private void InitModbusTCPIPPara()
        {
            m_ifcPara.ComPort = 0;
            m_ifcPara.Port = 502;
            m_ifcPara.IpAdresse = "100.100.100.1";
        }
        /// <summary>
        /// Used for types 3 and 6; these get port 5201 and a fixed default address that differs
        /// from the Modbus TCP/IP one.
        /// </summary>
        private void InitEthernetConverterPara()
        {
            m_ifcPara.ComPort = 0;
            m_ifcPara.Port = 5201;
            m_ifcPara.IpAdresse = "100.100.100.2";
        }
        /// <summary>
        /// Profibus types only get ComPort 1; their other parameters stay as IFCPARAMETER leaves
        /// them.
        /// </summary>
        private void InitProfibusPara()
        {
            m_ifcPara.ComPort = 1;
        }
        private void InitArithmPara()
        {
            m_ifcPara.ComPort = 0;
        }
		/// <summary>
		/// Node and server names start empty for types 12 and 14.
		/// </summary>
		private void InitOPCPara()
        {
            m_ifcPara.ComPort = 0;
            m_ifcPara.OPCNode = "";
            m_ifcPara.OPCserver = "";
		}
        /// <summary>
        /// Type 16 starts with the node "localhost" and a fixed server identifier already filled
        /// in.
        /// </summary>
        private void InitEuroThOPCPara()
        {
            m_ifcPara.ComPort = 0;
            m_ifcPara.OPCNode = "localhost";
            m_ifcPara.OPCserver = "Eurotherm.ModbusServer/{0d691704-96de-11d0-a6f2-0020afbed16b}";
        }
        /// <summary>
        /// The child controls take the mouse clicks themselves, so this handler and the other child
        /// click handlers re-raise Click on the UserControl. That way a subscriber sees a click
        /// anywhere on the tile.
        /// </summary>
        private void mainPN_Click(object sender, System.EventArgs e)
        {
            this.OnClick(e);
        }

        private void pictureBox1_Click(object sender, System.EventArgs e)
        {
            this.OnClick(e);
        }

        private void lblProtokoll_Click(object sender, System.EventArgs e)
        {
            this.OnClick(e);
        }

        private void lblInterface_Click(object sender, System.EventArgs e)
        {
            this.OnClick(e);	
        }

        /// <summary>
        /// Passes the menu item's EventArgs on unchanged to the subscribers of DeleteIfcControl.
        /// </summary>
        private void DelIfcMI_Click(object sender, System.EventArgs e)
        {
            DeleteIfcControl(this, e);
        }
        /// <summary>
        /// The setter stores the value and then redraws the interface label. The getter returns the
        /// last value set, starting at 1, not m_ifcPara.ComPort.
        /// </summary>
        public byte ComPort
        {
            get { return m_ComPort; }
            set { m_ComPort = value; WriteNewTextToControl(m_ComPort); }
        }
        /// <summary>
        /// Write-only: the number is only shown, not stored, so 3 displays "IFC: 3".
        /// </summary>
        public byte IFCNR
        {
            set { this.labelIFC.Text = "IFC: " + value.ToString(); }
        }
        /// <summary>
        /// Re-applies the colour and interface label for m_ifcType but leaves the protocol label
        /// alone. For serial types 0 and 5, port 19 shows "Simulation" and 4 shows "COM4". Profibus
        /// types append the number, so type 17 with 2 shows "ProfibusX2". Network, internal and OPC
        /// types ignore the number.
        /// </summary>
        private void WriteNewTextToControl(byte nComPort)
        {
            switch (m_ifcType)
            {
                case 0 : //ISO1745
                    mainPN.BackColor = Color.Blue;
                    if(nComPort == 19)
                        lblInterface.Text = "Simulation";
                    else
                        lblInterface.Text = "COM" + nComPort.ToString();
                    break;
                case 3: //ETH Gateway
                    mainPN.BackColor = System.Drawing.Color.LightBlue;
                    lblInterface.Text = "Ethernet";
                    break;
                case 4: //Profibus
                    mainPN.BackColor = System.Drawing.Color.SkyBlue;
                    lblInterface.Text = "Profibus" + nComPort.ToString();
                    break;
                case 17: //ProfibusX
                    mainPN.BackColor = System.Drawing.Color.SlateBlue;
                    lblInterface.Text = "ProfibusX" + nComPort.ToString();
                    break;
                case 5 : //Modbus RTU
                    mainPN.BackColor = Color.Green;
                    if(nComPort == 19)
                        lblInterface.Text = "Simulation";
                    else
                        lblInterface.Text = "COM" + nComPort.ToString();
                    break;
                case 6: //ModbusRTU over ETH
                    mainPN.BackColor = System.Drawing.Color.LightGreen;
                    lblInterface.Text = "Ethernet";
                    break;
                case 8: //ModbusTCPIP
                    mainPN.BackColor = System.Drawing.Color.DarkGreen;
                    lblInterface.Text = "Ethernet Gateway";
                    break;
                case 15: //ModbusTCPIP
                    mainPN.BackColor = System.Drawing.Color.Tomato;
                    lblInterface.Text = "Ethernet";
                    break;
                case 7: //ModbusPBSlave
                    mainPN.BackColor = System.Drawing.Color.DarkOliveGreen;
                    lblInterface.Text = "Buskoppler";
                    break;
                case 9: //DP Slave
                    mainPN.BackColor = System.Drawing.Color.Lavender;
                    lblInterface.Text = "Profibus" + nComPort.ToString();
                    break;
                case 18: //ProfibusX
                    mainPN.BackColor = System.Drawing.Color.LavenderBlush;
                    lblInterface.Text = "ProfibusX" + nComPort.ToString();
                    break;
                case 10: //Arithmetic
                    mainPN.BackColor = System.Drawing.Color.Yellow;
                    lblInterface.Text = "intern";
                    break;
                case 12 : //OPCClient
                    mainPN.BackColor = Color.LimeGreen;
                    lblInterface.Text = "OPC";
                    break;
                case 14 : //Programm
                    mainPN.BackColor = System.Drawing.Color.OrangeRed;
                    lblInterface.Text = "OPC";
                    break;
                case 16: //EurothermOPC
                    mainPN.BackColor = System.Drawing.Color.SeaGreen;
                    lblInterface.Text = "OPC";
                    break;
            }
        }

        private void labelIFC_Click(object sender, System.EventArgs e)
        {
            this.OnClick(e);
        }

    }
}
