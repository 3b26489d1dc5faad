/*
 * Adds channels for one device to tables the caller supplies, either as a single item under a
 * chosen prefix or as items picked while browsing an external OPC DA server. ShowDialog stores the
 * item table, the device table and the row that holds "LastPid", enables the options that the
 * known server and node allow, and runs the form modally. In browse mode, one connection in
 * m_server feeds BrowseCTRL. Each picked item is added to listBoxItems, and its server properties
 * are stored in the items hashtable under the same name. On Execute, either one item is written or
 * every listed item is written with consecutive PIDs, and a device row is added unless existing
 * items are being extended. Closing or cancelling drops the connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Text;
using TordeVel;

namespace GardeRen
{
	/// <summary>
	/// Create the form with the constructor, then show it through the ShowDialog overload that
	/// takes the tables, because the execute paths read m_dt, m_dtDev and m_drPid, which only that
	/// overload sets.
	/// </summary>
	public class AddNewOPCItemsFrm : Form
	{
		private System.Windows.Forms.Label deviceLBL;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton channelRBTN;
		private System.Windows.Forms.Panel leftPN;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel middlePN;
		private System.Windows.Forms.Label lblExplorer;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.Panel rightPN;
		private System.Windows.Forms.Label selItemsLBL;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Button btnExecute;
		private System.Windows.Forms.Button btnCancel;
		
		private System.ComponentModel.Container components = null;
        private CONFIG m_cnfData;
        private PELRAVELResources res = null;
        private string m_CultureString = "de";
		private HelpProvider helpProvider1;
		private System.Windows.Forms.ListBox listBoxItems;
		private string m_DeviceName;
		private System.Data.DataTable m_dt;
		private DataRow m_drPid;		
		private DataTable m_dtDev;
		private byte m_bIfcType;
		private byte m_bIfcNr = 1;
		private string m_szServer;
		private string m_szNode;
		private bool m_bAddItems;
		private System.Windows.Forms.Label label4;
		private short m_DevType; 
		public System.Windows.Forms.TextBox descriptionTXT;
		private System.Windows.Forms.GroupBox groupBox2;
		public System.Windows.Forms.RadioButton automRBTN;
		public System.Windows.Forms.RadioButton prefixinpRBTN;
		public System.Windows.Forms.RadioButton noPrefixRBTN;
		public System.Windows.Forms.TextBox prefixTXT;
		/// <summary>
		/// Maps each trimmed item name picked from the browser to its OPCITEMPARAMETER.
		/// AddSelectedOPCItems looks up every list entry here and skips names that have no entry.
		/// </summary>
		Hashtable items = new Hashtable();
		public MenuItem selectNodeMI;
		private ContextMenu treeviewMenu;
	    /// <summary>
	    /// Base for the automatic prefix. automRBTN_CheckedChanged appends "/ADR01" to it.
	    /// </summary>
	    public string m_szPrefix;
		private System.Windows.Forms.RadioButton browsenRBTN;
		private Button btnSearch;
		private TordeVel.BrowseTreeCtrl BrowseCTRL;
		private CheckBox checkBoxSeparator;
		public ComboBox adrComboB;
		public Label label2;
		public bool m_Connected = false;
        private WebProxy m_proxy = null;
        /// <summary>
        /// The single live server connection. Browsing, property reads, cancel, execute and close
        /// all use it and reset it.
        /// </summary>
        private Opc.Da.Server m_server = null;
        private Opc.URL m_URL = null;

		public AddNewOPCItemsFrm(string CultureString, CONFIG cnfData, string szDevName, byte bIfcType, byte bIfcNr, short devType)
		{
            // The culture must be set before the resources are created below. ChangeTextInForm
            // also needs the controls that InitializeComponent builds.
            m_CultureString = CultureString;
			InitializeComponent();
			m_cnfData = cnfData;
			m_DeviceName = szDevName;
			deviceLBL.Text = szDevName;
			m_bIfcType = bIfcType;
			m_bIfcNr = bIfcNr;
			m_DevType = devType;
            // With interface number 2, the suffix is "/IFC2". Format "0" adds no padding, so 12
            // gives "/IFC12".
            m_szPrefix = IFCTYPE.GetFamilyName(m_bIfcType) + "/IFC" + m_bIfcNr.ToString("0");
            // Any exception in this setup is swallowed, so the steps after the failing one are
            // skipped, but the cursor is still reset.
            try            
            {
                this.Cursor = Cursors.WaitCursor; 
                helpProvider1.HelpNamespace = Application.StartupPath + MSIFILES.HELP(CONSTANTS.GetSwType(), m_CultureString);
                res = new PELRAVELResources(m_CultureString);
                res.ChangeTextInForm(this);
                
                browsenRBTN.Enabled = true;
                // The designer already sets this button to checked, so no CheckedChanged event
                // fires here. That is why the panels are collapsed explicitly below.
                channelRBTN.Checked = true;
                BrowseCTRL.ElementSelected += BrowseCTRL_ElementSelected;
                BrowseCTRL.ItemPicked += BrowseCTRL_ItemPicked;
            
                // Keeps only the left options panel on screen until browse mode opens the tree and
                // list panels.
                rightPN.Width = 0;
                middlePN.Width = 0;
                rightPN.Visible = false;
                middlePN.Visible = false;
            }
            catch
            {
            }
            this.Cursor = Cursors.Default; 
        }

        public void SetTextToItemtext()
        {
            // Depends on res, which the constructor creates.
            this.Text = res.GetString("DLG_ADDNEWITEMS");
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing ) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#region Windows Forms Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			this.deviceLBL = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnSearch = new System.Windows.Forms.Button();
			this.channelRBTN = new System.Windows.Forms.RadioButton();
			this.browsenRBTN = new System.Windows.Forms.RadioButton();
			this.leftPN = new System.Windows.Forms.Panel();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.prefixTXT = new System.Windows.Forms.TextBox();
			this.noPrefixRBTN = new System.Windows.Forms.RadioButton();
			this.prefixinpRBTN = new System.Windows.Forms.RadioButton();
			this.automRBTN = new System.Windows.Forms.RadioButton();
			this.descriptionTXT = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnExecute = new System.Windows.Forms.Button();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.middlePN = new System.Windows.Forms.Panel();
			this.BrowseCTRL = new TordeVel.BrowseTreeCtrl();
			this.lblExplorer = new System.Windows.Forms.Label();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.rightPN = new System.Windows.Forms.Panel();
			this.listBoxItems = new System.Windows.Forms.ListBox();
			this.selItemsLBL = new System.Windows.Forms.Label();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.treeviewMenu = new System.Windows.Forms.ContextMenu();
			this.selectNodeMI = new System.Windows.Forms.MenuItem();
			this.checkBoxSeparator = new System.Windows.Forms.CheckBox();
			this.adrComboB = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.groupBox1.SuspendLayout();
			this.leftPN.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.middlePN.SuspendLayout();
			this.rightPN.SuspendLayout();
			this.SuspendLayout();
			// 
			// deviceLBL
			// 
			this.deviceLBL.Location = new System.Drawing.Point(163, 28);
			this.deviceLBL.Name = "deviceLBL";
			this.deviceLBL.Size = new System.Drawing.Size(269, 27);
			this.deviceLBL.TabIndex = 2;
			this.deviceLBL.Text = "KS98";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.checkBoxSeparator);
			this.groupBox1.Controls.Add(this.btnSearch);
			this.groupBox1.Controls.Add(this.channelRBTN);
			this.groupBox1.Controls.Add(this.browsenRBTN);
			this.groupBox1.Location = new System.Drawing.Point(38, 286);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(461, 225);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Tag = "Res=GRPB_NEWDEVOPT";
			this.groupBox1.Text = "Optionen";
			// 
			// btnSearch
			// 
			this.btnSearch.Location = new System.Drawing.Point(134, 151);
			this.btnSearch.Name = "btnSearch";
			this.btnSearch.Size = new System.Drawing.Size(182, 46);
			this.btnSearch.TabIndex = 35;
			this.btnSearch.Tag = "Res=BTN_SEARCHSERVER";
			this.btnSearch.Text = "OPC-Server suchen";
			this.btnSearch.Click += new System.EventHandler(this.btnSearch_Click);
			// 
			// channelRBTN
			// 
			this.channelRBTN.Checked = true;
			this.channelRBTN.Location = new System.Drawing.Point(19, 28);
			this.channelRBTN.Name = "channelRBTN";
			this.channelRBTN.Size = new System.Drawing.Size(365, 27);
			this.channelRBTN.TabIndex = 2;
			this.channelRBTN.TabStop = true;
			this.channelRBTN.Tag = "Res=RBTN_CREATEOWNCH";
			this.channelRBTN.Text = "Kanäle selbst anlegen";
			this.channelRBTN.CheckedChanged += new System.EventHandler(this.channelRBTN_CheckedChanged);
			// 
			// browsenRBTN
			// 
			this.browsenRBTN.Location = new System.Drawing.Point(19, 69);
			this.browsenRBTN.Name = "browsenRBTN";
			this.browsenRBTN.Size = new System.Drawing.Size(365, 28);
			this.browsenRBTN.TabIndex = 1;
			this.browsenRBTN.Tag = "Res=RBTN_ITEMBROWSEN";
			this.browsenRBTN.Text = "Nach Items im externen OPC-Server browsen";
			this.browsenRBTN.CheckedChanged += new System.EventHandler(this.browsenRBTN_CheckedChanged);
			// 
			// leftPN
			// 
			this.leftPN.Controls.Add(this.adrComboB);
			this.leftPN.Controls.Add(this.label2);
			this.leftPN.Controls.Add(this.groupBox2);
			this.leftPN.Controls.Add(this.descriptionTXT);
			this.leftPN.Controls.Add(this.label4);
			this.leftPN.Controls.Add(this.btnCancel);
			this.leftPN.Controls.Add(this.btnExecute);
			this.leftPN.Controls.Add(this.deviceLBL);
			this.leftPN.Controls.Add(this.groupBox1);
			this.leftPN.Dock = System.Windows.Forms.DockStyle.Left;
			this.leftPN.Location = new System.Drawing.Point(0, 0);
			this.leftPN.Name = "leftPN";
			this.leftPN.Size = new System.Drawing.Size(538, 657);
			this.leftPN.TabIndex = 5;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.prefixTXT);
			this.groupBox2.Controls.Add(this.noPrefixRBTN);
			this.groupBox2.Controls.Add(this.prefixinpRBTN);
			this.groupBox2.Controls.Add(this.automRBTN);
			this.groupBox2.Location = new System.Drawing.Point(38, 148);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(500, 120);
			this.groupBox2.TabIndex = 32;
			this.groupBox2.TabStop = false;
			this.groupBox2.Tag = "Res=GRPB_PREFIX";
			this.groupBox2.Text = "Item - Prefix";
			// 
			// prefixTXT
			// 
			this.prefixTXT.Enabled = false;
			this.prefixTXT.Location = new System.Drawing.Point(134, 46);
			this.prefixTXT.Name = "prefixTXT";
			this.prefixTXT.Size = new System.Drawing.Size(356, 22);
			this.prefixTXT.TabIndex = 34;
			// 
			// noPrefixRBTN
			// 
			this.noPrefixRBTN.Location = new System.Drawing.Point(19, 83);
			this.noPrefixRBTN.Name = "noPrefixRBTN";
			this.noPrefixRBTN.Size = new System.Drawing.Size(115, 19);
			this.noPrefixRBTN.TabIndex = 2;
			this.noPrefixRBTN.Tag = "Res=RBTN_NOPREFIX";
			this.noPrefixRBTN.Text = "Kein";
			this.noPrefixRBTN.CheckedChanged += new System.EventHandler(this.noPrefixRBTN_CheckedChanged);
			// 
			// prefixinpRBTN
			// 
			this.prefixinpRBTN.Location = new System.Drawing.Point(19, 55);
			this.prefixinpRBTN.Name = "prefixinpRBTN";
			this.prefixinpRBTN.Size = new System.Drawing.Size(115, 19);
			this.prefixinpRBTN.TabIndex = 1;
			this.prefixinpRBTN.Tag = "Res=RBTN_INPUTPREFIX";
			this.prefixinpRBTN.Text = "Eingabe";
			this.prefixinpRBTN.CheckedChanged += new System.EventHandler(this.prefixinpRBTN_CheckedChanged);
			// 
			// automRBTN
			// 
			this.automRBTN.Checked = true;
			this.automRBTN.Location = new System.Drawing.Point(19, 28);
			this.automRBTN.Name = "automRBTN";
			this.automRBTN.Size = new System.Drawing.Size(115, 18);
			this.automRBTN.TabIndex = 0;
			this.automRBTN.TabStop = true;
			this.automRBTN.Tag = "Res=RBTN_AUTOPREFIX";
			this.automRBTN.Text = "Automatisch";
			this.automRBTN.CheckedChanged += new System.EventHandler(this.automRBTN_CheckedChanged);
			// 
			// descriptionTXT
			// 
			this.descriptionTXT.Location = new System.Drawing.Point(163, 92);
			this.descriptionTXT.Name = "descriptionTXT";
			this.descriptionTXT.Size = new System.Drawing.Size(375, 22);
			this.descriptionTXT.TabIndex = 31;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(38, 92);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(120, 37);
			this.label4.TabIndex = 30;
			this.label4.Tag = "Res=LBL_DEVDESCR";
			this.label4.Text = "Geräte - Beschreibung";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(288, 564);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(106, 46);
			this.btnCancel.TabIndex = 29;
			this.btnCancel.Tag = "Res=BTN_CANCEL";
			this.btnCancel.Text = "Abbrechen";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnExecute
			// 
			this.btnExecute.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnExecute.Location = new System.Drawing.Point(106, 564);
			this.btnExecute.Name = "btnExecute";
			this.btnExecute.Size = new System.Drawing.Size(105, 46);
			this.btnExecute.TabIndex = 28;
			this.btnExecute.Tag = "Res=BTN_EXECUTE";
			this.btnExecute.Text = "Ausführen";
			this.btnExecute.Click += new System.EventHandler(this.btnExecute_Click);
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(538, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(19, 657);
			this.splitter1.TabIndex = 6;
			this.splitter1.TabStop = false;
			// 
			// middlePN
			// 
			this.middlePN.Controls.Add(this.BrowseCTRL);
			this.middlePN.Controls.Add(this.lblExplorer);
			this.middlePN.Dock = System.Windows.Forms.DockStyle.Left;
			this.middlePN.Location = new System.Drawing.Point(557, 0);
			this.middlePN.Name = "middlePN";
			this.middlePN.Size = new System.Drawing.Size(240, 657);
			this.middlePN.TabIndex = 7;
			// 
			// BrowseCTRL
			//

			this.BrowseCTRL.Dock = System.Windows.Forms.DockStyle.Fill;
			this.BrowseCTRL.Location = new System.Drawing.Point(0, 23);
			this.BrowseCTRL.Name = "BrowseCTRL";
			this.BrowseCTRL.Size = new System.Drawing.Size(240, 634);
			this.BrowseCTRL.TabIndex = 5;
			// 
			// lblExplorer
			// 
			this.lblExplorer.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.lblExplorer.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblExplorer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.lblExplorer.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lblExplorer.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblExplorer.Location = new System.Drawing.Point(0, 0);
			this.lblExplorer.Name = "lblExplorer";
			this.lblExplorer.Size = new System.Drawing.Size(240, 23);
			this.lblExplorer.TabIndex = 4;
			this.lblExplorer.Tag = "Res=LBL_ITEMTREE";
			this.lblExplorer.Text = "Verfügbare Items";
			// 
			// splitter2
			// 
			this.splitter2.Location = new System.Drawing.Point(797, 0);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(19, 657);
			this.splitter2.TabIndex = 8;
			this.splitter2.TabStop = false;
			// 
			// rightPN
			// 
			this.rightPN.Controls.Add(this.listBoxItems);
			this.rightPN.Controls.Add(this.selItemsLBL);
			this.rightPN.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rightPN.Location = new System.Drawing.Point(816, 0);
			this.rightPN.Name = "rightPN";
			this.rightPN.Size = new System.Drawing.Size(136, 657);
			this.rightPN.TabIndex = 9;
			// 
			// listBoxItems
			// 
			this.listBoxItems.Dock = System.Windows.Forms.DockStyle.Top;
			this.listBoxItems.ItemHeight = 16;
			this.listBoxItems.Location = new System.Drawing.Point(0, 28);
			this.listBoxItems.Name = "listBoxItems";
			this.listBoxItems.Size = new System.Drawing.Size(136, 436);
			this.listBoxItems.TabIndex = 7;
			this.listBoxItems.DoubleClick += new System.EventHandler(this.listBoxItems_DoubleClick);
			// 
			// selItemsLBL
			// 
			this.selItemsLBL.Dock = System.Windows.Forms.DockStyle.Top;
			this.selItemsLBL.Location = new System.Drawing.Point(0, 0);
			this.selItemsLBL.Name = "selItemsLBL";
			this.selItemsLBL.Size = new System.Drawing.Size(136, 28);
			this.selItemsLBL.TabIndex = 6;
			this.selItemsLBL.Tag = "Res=LBL_SELITEMS";
			this.selItemsLBL.Text = "Gewählte Items";
			// 
			// treeviewMenu
			// 
			this.treeviewMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.selectNodeMI});
			// 
			// selectNodeMI
			// 
			this.selectNodeMI.Index = 0;
			this.selectNodeMI.Text = "Select Knoten";
			this.selectNodeMI.Visible = false;
			this.selectNodeMI.Click += new System.EventHandler(this.selectNodeMI_Click);
			// 
			// checkBoxSeparator
			// 
			this.checkBoxSeparator.AutoSize = true;
			this.checkBoxSeparator.Location = new System.Drawing.Point(68, 103);
			this.checkBoxSeparator.Name = "checkBoxSeparator";
			this.checkBoxSeparator.Size = new System.Drawing.Size(310, 21);
			this.checkBoxSeparator.TabIndex = 36;
			this.checkBoxSeparator.Text = "Originalitem hat den Punkt als Trennzeichen";
			this.checkBoxSeparator.UseVisualStyleBackColor = true;
			// 
			// adrComboB
			// 
			this.adrComboB.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10",
            "11",
            "12",
            "13",
            "14",
            "15"});
			this.adrComboB.Location = new System.Drawing.Point(163, 56);
			this.adrComboB.Name = "adrComboB";
			this.adrComboB.Size = new System.Drawing.Size(67, 24);
			this.adrComboB.TabIndex = 34;
			this.adrComboB.Text = "0";
			this.adrComboB.Visible = false;
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(38, 56);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(120, 27);
			this.label2.TabIndex = 33;
			this.label2.Tag = "Res=LBL_DEVADDR";
			this.label2.Text = "Geräteadresse";
			this.label2.Visible = false;
			// 
			// AddNewOPCItemsFrm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
			this.ClientSize = new System.Drawing.Size(952, 657);
			this.Controls.Add(this.rightPN);
			this.Controls.Add(this.splitter2);
			this.Controls.Add(this.middlePN);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.leftPN);
			this.helpProvider1.SetHelpKeyword(this, "HID_ADDNEWDEVICE");
			this.helpProvider1.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			this.Name = "AddNewOPCItemsFrm";
			this.helpProvider1.SetShowHelp(this, true);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Tag = "Res=DLG_ADDNEWDEV";
			this.Text = "Neues Gerät hinzufügen";
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.AddNewOPCItemsFrm_FormClosed);
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.leftPN.ResumeLayout(false);
			this.leftPN.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.middlePN.ResumeLayout(false);
			this.rightPN.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
		
		/// <summary>
		/// From master Dialog (AddbyFileFrm)
		/// </summary>
		public DialogResult ShowDialog(System.Data.DataTable dt, DataTable dtDev, DataRow drPid, ref string szServer, ref string szNode, bool bAddItems)
		{		
			m_dt = dt;
			m_dtDev = dtDev;
			m_drPid = drPid;
			// The server and node are copied into fields so that OnNew can replace them. They are
			// written back to the caller only when the result is OK.
			m_szServer = szServer;
			m_szNode = szNode;
			// Interface type 16 preselects the dot separator and manual prefix input.
			if (m_bIfcType == 16)
			{
				this.checkBoxSeparator.Checked = true;
				this.prefixinpRBTN.Checked = true;
			}
			// With no server name, browse mode stays disabled and the search button is offered.
			// OnNew re-enables browsing after a successful connect.
			if(m_szServer == null || m_szServer.Trim().Length < 1)
			{
                browsenRBTN.Enabled = false;
				checkBoxSeparator.Enabled = false;
                btnSearch.Visible = true;
			}
			else
			{
				browsenRBTN.Enabled = true;
				checkBoxSeparator.Enabled = true;
                btnSearch.Visible = false;
			}
			m_bAddItems = bAddItems;
			// When items are added to an existing device, the description and address inputs are
			// hidden, and m_bAddItems later suppresses the new device row.
			if(bAddItems)
			{
				this.label4.Visible = false;
				this.descriptionTXT.Visible = false;
				/* for RemoteServer changes */
				this.adrComboB.Visible = false;
				this.label2.Visible = false;
			}
			// btnExecute carries DialogResult.OK, so clicking it closes the form with OK after its
			// Click handler runs, even when that handler reported an exception.
			DialogResult dlgRes = base.ShowDialog();
			if(dlgRes == DialogResult.OK)
			{
				szServer = m_szServer;
				szNode = m_szNode;
			}
			return dlgRes;
		}
		
		private void btnFileSource_Click(object sender, System.EventArgs e)
		{
		}
		
		/// <summary>
		/// In browse mode all work is delegated to AddSelectedOPCItems. Otherwise exactly one item
		/// is created with the next PID.
		/// </summary>
		private void btnExecute_Click(object sender, System.EventArgs e)
		{
			int iPid = 1;
			DataRow dr;
			DEVPARA dp = new DEVPARA();
			MSIItemDB item = new MSIItemDB(m_CultureString);
			if(this.browsenRBTN.Checked == true)
			{
				AddSelectedOPCItems();
				return;
			}			
			try
			{
				// If LastPid is 41, the new item gets PID 42, and 42 is written back after the
				// item is inserted.
				iPid = Convert.ToInt32(m_drPid["LastPid"]);
				iPid++;
				dp.iPid = iPid;
				dp.Addr = 1;
				dp.IfcType = this.m_bIfcType;
				dp.IfcNr = m_bIfcNr;
				dp.DevType = this.m_DevType;

				/* Remote Server for AMTD and AMTE */			
				if((this.adrComboB.Visible == true) && ((this.adrComboB.Text != null) && (this.adrComboB.Text != "")))
				{
					dp.Addr = Convert.ToByte(this.adrComboB.Text);
				}

				// The automatic mode passes a null prefix with the flag set to true. Input mode
				// passes the typed text only when it is non-blank, and otherwise falls back to the
				// same null/false call as "no prefix".
				if(this.automRBTN.Checked == true)
				{
					item.AddSingleItemToTable(m_dt, dp, null, true);
				}
				else
				{
					if(this.prefixinpRBTN.Checked == true && this.prefixTXT.Text != null && this.prefixTXT.Text.Trim().Length > 0)
					{
						item.AddSingleItemToTable(m_dt, dp, this.prefixTXT.Text, false);
					}
					else
					{
						item.AddSingleItemToTable(m_dt, dp, null, false);
					}
				}

				// Written only after AddSingleItemToTable returns, so a failure leaves the counter
				// unchanged.
				m_drPid["LastPid"] = iPid;

				if(m_bAddItems == false)
				{
					// This path always records address 1 for the device, while AddSelectedOPCItems
					// records dp.Addr.
					dr = m_dtDev.NewRow();
					dr["Adresse"] = 1;
                    dr["Interfacenummer"] = this.m_bIfcNr;
					dr["GeraeteFamilie"] = this.m_bIfcType;
					dr["GeraeteCodierung"] = this.m_DevType;
					if(descriptionTXT.Text != null && descriptionTXT.Text != "")
					{
						dr["GeraeteBeschreibung"] = descriptionTXT.Text;
					}
					m_dtDev.Rows.Add(dr);
				}

				// The dialog is about to close, so the browse connection is dropped.
				if (m_server != null && m_server.IsConnected)
                {
                    m_server.Disconnect();
                    m_server = null;
                }
			}
			catch (Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
		}

		/// <summary>
		/// Runs on both check and uncheck, and collapses the browse panels each time. Execute is
		/// enabled only while channel mode is checked, so in browse mode it waits for a picked
		/// item.
		/// </summary>
		private void channelRBTN_CheckedChanged(object sender, System.EventArgs e)
		{
			this.rightPN.Width = 0;
			this.middlePN.Width = 0;
			this.rightPN.Visible = false;
			this.middlePN.Visible = false;
			this.btnExecute.Enabled = this.channelRBTN.Checked;
		}

		/// <summary>
		/// Removing a name from the list leaves its entry in items. AddSelectedOPCItems iterates
		/// the list, so the removed name is still not added. An empty list disables Execute and
		/// unlocks channel mode again.
		/// </summary>
		private void listBoxItems_DoubleClick(object sender, System.EventArgs e)
		{
			if(this.listBoxItems.SelectedIndex >= 0)
			{
				listBoxItems.Items.RemoveAt(this.listBoxItems.SelectedIndex);
			}
			if(this.listBoxItems.Items.Count < 1)
			{
				this.btnExecute.Enabled = false;
				this.channelRBTN.Enabled = true;
			}
		}

		private void browsenRBTN_CheckedChanged(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			if(this.browsenRBTN.Checked == true)
			{
				try
				{
					// Opens the tree panel at 200 px and the selection list at 272 px.
					this.rightPN.Width = 272;
					this.middlePN.Width = 200;
					this.rightPN.Visible = true;
					this.middlePN.Visible = true;
					this.checkBoxSeparator.Checked = true;
					if(m_server == null || !m_server.IsConnected)
					{
						if(m_szNode == null || m_szNode.Trim().Length < 1)
						m_URL = new Opc.URL("opcda://localhost/"+m_szServer);
						else
						m_URL = new Opc.URL("opcda://"+m_szNode+"/"+m_szServer);

						m_server = (Opc.Da.Server)Factory.GetServerForURL(m_URL);

						// On failure, Connect reports the error, sets m_server to null and returns
						// false.
						m_Connected = Connect();  					
					} 
				}
				catch(Exception ex)
				{
					MESSAGE.Exception(ex.Message);
				}
			}
			else
			{
				// Leaving browse mode clears the separator option that entering it had set.
				checkBoxSeparator.Checked = false;
			}
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// Splits at the first "/" and recurses on the rest. For "A/B/C", the call creates or
		/// reuses node A tagged szTag, then B tagged "SUBITEM", then adds leaf C tagged "CHILD".
		/// Path segments are merged through FindNode, but leaves are always added, so a repeated
		/// leaf appears twice. A null item adds nothing.
		/// </summary>
		private void AddToTreeView(TreeNodeCollection tnc, string szItem, string szTag)
		{
			if (szItem != null)
			{
				int iPosition = szItem.IndexOf("/");
				if (iPosition != -1)
				{
					string szName = szItem.Substring(0, iPosition);
					string szTemp = szItem.Substring(iPosition + 1);
					int iIndex = FindNode(tnc, szName);
					TreeNode tn;
					if (iIndex == -1)
					{
						tn = tnc.Add(szName);
						tn.Tag = szTag;
					}
					else
					{
						tn = tnc[iIndex];
					}
					AddToTreeView(tn.Nodes, szTemp, "SUBITEM");
				}
				else
				{                   
					TreeNode tn = tnc.Add(szItem);
                    tn.Tag = "CHILD";
                }
			}
		}
		
		/// <summary>
		/// Returns the index of the first child whose trimmed text equals the name under
		/// culture-sensitive CompareTo, or -1. The search name itself is not trimmed.
		/// </summary>
		private int FindNode(TreeNodeCollection tnc, string szNodeName)
		{
			for (int i=0;i<tnc.Count;i++)
			{
				if (szNodeName.CompareTo(tnc[i].Text.Trim()) == 0)
				{
					return i;
				}
			}
			return -1;
		}

		private void automRBTN_CheckedChanged(object sender, System.EventArgs e)
		{
			// The designer sets Checked before attaching this handler, so the text is filled only
			// on a later change to this button.
			if(((RadioButton)sender).Checked)
			{
				this.prefixTXT.Visible = true;
				this.prefixTXT.Enabled = false;
				byte Adr = 1;
				// Address 1 formatted as "00" gives "ADR01", for example "X/IFC2/ADR01". The box
				// is shown but read-only.
				this.prefixTXT.Text = m_szPrefix + "/ADR" + Adr.ToString("00");
			}
		}

		private void prefixinpRBTN_CheckedChanged(object sender, System.EventArgs e)
		{
			bool bChecked = false;
			if(sender != null)
			{
				// The type check guards the cast. A null or other sender leaves bChecked false and
				// hides the box.
				if(sender.GetType() == typeof(RadioButton))
				{
					bChecked = ((RadioButton)sender).Checked;
				}
			}
			this.prefixTXT.Visible = bChecked;
			this.prefixTXT.Enabled = bChecked;
		}

		private void noPrefixRBTN_CheckedChanged(object sender, System.EventArgs e)
		{
			// Only hides the box. Its text remains, but AddSelectedOPCItems passes "" in this
			// mode.
			this.prefixTXT.Visible = false;
		}

		private void selectNodeMI_Click(object sender, System.EventArgs e)
		{

		}
        #region clientcode OPC Server
        private void BrowseCTRL_ElementSelected(Opc.Da.BrowseElement element)
		{
		}

		private void BrowseCTRL_ItemPicked(Opc.ItemIdentifier itemID)
		{
			try
			{
				bool found = false;
				if (itemID != null)
				{
					string szItem = itemID.ItemName;
					int i;
					for(i = 0; i < this.listBoxItems.Items.Count; i++)
					{
						// Duplicates are detected against list text, which is stored trimmed,
						// using the untrimmed name.
						if(szItem.CompareTo(this.listBoxItems.Items[i].ToString()) == 0) return;
					}
					this.listBoxItems.Items.Add(szItem.Trim());
					//get items parameter
					Opc.Da.ItemValue[] ivValues = new Opc.Da.ItemValue[1];
					ivValues[0] = new Opc.Da.ItemValue(szItem.Trim());

					// get the properties
					Opc.Da.ItemPropertyCollection[] properties = null;
					try
					{
						// The reads below index properties[0] by position 0 to 8, matching the
						// order of this PropertyID array. Any failure here, including m_server
						// being null, falls through to the default values.
						properties = m_server.GetProperties(ivValues, new Opc.Da.PropertyID[] {
							Opc.Da.Property.DATATYPE,
							Opc.Da.Property.ACCESSRIGHTS,
							Opc.Da.Property.SCANRATE,
							Opc.Da.Property.DESCRIPTION,
							Opc.Da.Property.ENGINEERINGUINTS,
							Opc.Da.Property.LOWEU,
							Opc.Da.Property.HIGHEU,
							Opc.Da.Property.LOWIR,
							Opc.Da.Property.HIGHIR}, true);
					}
					catch (Exception e)
					{
						properties = null;
					}

					OPCITEMPARAMETER op = new OPCITEMPARAMETER();
					bool bNoValues = true;
					try
					{
						if (properties != null && properties.Length > 0)
						{
							// Succeeded applies to the whole item. Within it, each property that
							// has no value gets its own default.
							if (properties[0].ResultID.Succeeded())
							{
								bNoValues = false;  
								if(properties[0][0].Value != null)
								{
									System.Type DataType = (System.Type)properties[0][0].Value;
									op.Canonialtype = (byte)CANONIALTYPE.GetTypeNo(DataType);									
								}
								else
								{
									op.Canonialtype = 8;
								}
                    
								if(properties[0][1].Value != null)
								{
									// readWritable maps to 3, writable to 2, readable to 1, and
									// any other value to 0. A missing value maps to 1 below.
									switch((Opc.Da.accessRights)(properties[0][1].Value))
									{
										case (Opc.Da.accessRights.readWritable):
											op.Accessrights = 3;
											break;
										case (Opc.Da.accessRights.writable):
											op.Accessrights = 2;
											break;
										case (Opc.Da.accessRights.readable):
											op.Accessrights = 1;
											break;
										default:
											op.Accessrights = 0;
											break;
									}
								}
								else
								{
									op.Accessrights = 1;
								}
                    
								if(properties[0][2].Value != null)
								{
									op.Scanrate = Convert.ToInt32(properties[0][2].Value);
								}
								else
								{
									op.Scanrate = 1000;
								}
                    
								if(properties[0][3].Value != null)
								{
									op.Description = Convert.ToString(properties[0][3].Value);
								}
								else
								{
									op.Description = "";
								}						
						
								if(properties[0][4].Value != null)
								{
									op.EU = Convert.ToString(properties[0][4].Value);
								}
								else
								{
									op.EU = "";
								}

								if(properties[0][5].Value != null)//Lower EU
								{
									op.LowEU = Convert.ToDouble(properties[0][5].Value);
								}
								else
								{
									op.LowEU = (double)0.0;
								}

								if(properties[0][6].Value != null)//Upper EU
								{
									op.HighEU = Convert.ToDouble(properties[0][6].Value);
								}
								else if(op.Canonialtype == 12)
								{
									op.HighEU = (double)1.0;
								}
								else
								{
									op.HighEU = (double)100.0;
								}
						
								if(properties[0][7].Value != null)//X Low IR
								{
									op.MinVal = Convert.ToDouble(properties[0][7].Value);
								}
								else
								{
									op.MinVal = (double)0.0;
								}

								if(properties[0][8].Value != null)//X High IR
								{
									op.MaxVal = Convert.ToDouble(properties[0][8].Value);
								}
								else if(op.Canonialtype == 12)
								{
									op.MaxVal = (double)1.0;
								}
								else
								{
									op.MaxVal = (double)100.0;
								}
							}
						}
					}
					catch
					{
					}
					
					// Used when properties could not be read or the item result failed. An
					// exception raised after bNoValues became false keeps the partly filled values
					// instead.
					if(bNoValues == true)
					{
						op.Canonialtype = 8;
						op.Accessrights = 1;
						op.Scanrate = 1000;
						op.Description = "";
						op.EU = "";
						op.LowEU = (double)0.0;
						op.HighEU = (double)100.0;
						op.MinVal = (double)0.0;
						op.MaxVal = (double)100.0;
					}

					// The indexer overwrites any earlier entry. The key is trimmed to match the
					// list text.
					this.items[szItem.Trim()] = op;
					this.btnExecute.Enabled = true;
					this.channelRBTN.Enabled = false;
				}
			}
			catch (Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
		}
		#endregion
        /// <summary>
        /// Establishes a connection to the server. Called with Server name and node name
        /// </summary>
        /// <param name="szServer">The name of the server to connect</param>
        /// <param name="szNode">The Node name where the server resides</param>
        private long OpenConnection(string szServer, string szNode)
        {
            // Builds the URL the same way as browsenRBTN_CheckedChanged. Returns 0 on a successful
            // connect and -7 otherwise.
            if (szNode == null || szNode.Trim().Length < 1)
                m_URL = new Opc.URL("opcda://localhost/" + szServer);
            else
                m_URL = new Opc.URL("opcda://" + szNode + "/" + szServer);

            m_server = (Opc.Da.Server)Factory.GetServerForURL(m_URL);
            m_Connected = Connect();

            if (m_Connected)
            {
                return 0L;
            }
            else
            {
                return -7L;
            }
        }

        #region MENU HANDLERS

        /// <summary>
        /// Called when the user wishes to connect to a server.
        /// </summary>
        private void OnNew()
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                SelectServerDlg dlg = new SelectServerDlg(m_CultureString);
                // The server picked here supplies the path and host that ShowDialog hands back to
                // the caller on OK. Exceptions are swallowed, and the cursor is still reset.
                Opc.Server server = dlg.ShowDialog(Opc.Specification.COM_DA_30);

                if (server != null)
                {
                    m_szServer = server.Url.Path;
                    m_szNode = server.Url.HostName;
                    this.Connect(server);
                }

                // The search button is hidden and browsing unlocked only after a live connection.
                if (m_server != null && m_server.IsConnected)
                {
                    btnSearch.Visible = false;
                    checkBoxSeparator.Enabled = true;
                    browsenRBTN.Enabled = true;
                }
            }
            catch { }
            this.Cursor = Cursors.Default;
        }

        #endregion

        #region CLIENT CODE

        /// <summary>
        /// Establishes a connection to the given server.
        /// </summary>
        /// <param name="server">The server.</param>
        private void Connect(Opc.Server server)
        {
            // ensure any existing connection is dropped.
            Disconnect();

            // save server.
            m_server = (Opc.Da.Server)server;

            // connect to the server.
            Connect();
        }

        /// <summary>
        /// Connects to the currently selected server.
        /// </summary>
        private bool Connect()
        {
            try
            {
                // No credentials are supplied, and the proxy field, null unless set, is passed
                // through.
                NetworkCredential credentials = null;

                // connect.
                m_server.Connect(new Opc.ConnectData(credentials, m_proxy));

                // request all result fields.
                m_server.SetResultFilters(Opc.Da.ResultFilter.All);

                // monitor for shutdown.
                m_server.ServerShutdown += new Opc.ServerShutdownEventHandler(ServerShutdown);

                // create the filters object.
                Opc.Da.BrowseFilters filters = new Opc.Da.BrowseFilters();

                // The tree is loaded without property data. Properties are fetched per item in
                // BrowseCTRL_ItemPicked instead.
                filters.ReturnAllProperties = false;
                filters.ReturnPropertyValues = false;              

                // show the top level.
                BrowseCTRL.ShowSingleServer(m_server, filters);

            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
                // Nulling the field makes the other paths treat the server as not connected.
                m_server = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handles shutdown events from the server.
        /// </summary>
        /// <param name="reason"></param>
        private void ServerShutdown(string reason)
        {
            // The name is read before Disconnect sets m_server to null, so this order must stay.
            MessageBox.Show(m_server.Name + res.GetString("SERVER_SHUTDOWN") + "\n" + reason, res.GetString("INFO"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            Disconnect();
        }

        /// <summary>
        /// Disconnects from the currently selected server
        /// </summary>
        private void Disconnect()
        {
            if (m_server != null)
            {
                try
                {
                    // Errors from Disconnect are ignored so that Dispose and the reset to null
                    // still happen.
                    m_server.Disconnect();
                }
                catch
                {
                    // ignore errors.
                }

                m_server.Dispose();

                m_server = null;
            }
        }
        #endregion

        private void btnSearch_Click(object sender, System.EventArgs e)
        {
            OnNew();
        }

        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            // Disconnects and sets the field to null without disposing it, so the FormClosed
            // handler finds nothing left to release.
            if (m_server != null && m_server.IsConnected)
            {
                m_server.Disconnect();
                m_server = null;
            }
        }

		/// <summary>
		/// Remark : CfgFileParser method adapted for OPC
		/// </summary>
		private void AddSelectedOPCItems()
		{
			string szName;
			int iPid = 1;
            DataRow dr;
			OPCITEMPARAMETER ip = new OPCITEMPARAMETER();
            DEVPARA dp = new DEVPARA();
			MSIItemDB item = new MSIItemDB(m_CultureString);
			try
			{
				// PIDs are assigned consecutively. With LastPid 41 and three listed items, they
				// get 42, 43 and 44, and LastPid is stored as 45. Names without an entry in items
				// are skipped and use no PID.
				iPid = Convert.ToInt32(m_drPid["LastPid"]);
				iPid++;
				dp.iPid = iPid;
				dp.Addr = 1;
				dp.IfcType = this.m_bIfcType;
				dp.IfcNr = m_bIfcNr;
				dp.DevType = this.m_DevType;
				/* Remote Server for AMTD and AMTE */
				if((this.adrComboB.Visible == true) && ((this.adrComboB.Text != null) && (this.adrComboB.Text != "")))
				{
					dp.Addr = Convert.ToByte(this.adrComboB.Text);
				}
				// An empty list writes nothing, leaves LastPid unchanged and adds no device row.
				if(this.listBoxItems.Items.Count > 0)
				{
					int count = this.listBoxItems.Items.Count;
                    for(int i = 0; i < count; i++)
					{
						szName = this.listBoxItems.Items[i].ToString();
						if(items.Contains(szName))
						{
							object o = items[szName];
							if(o.GetType() == typeof(OPCITEMPARAMETER))
							{
								ip = (OPCITEMPARAMETER)o;
								// The automatic mode passes an empty prefix with the flag set to
								// true. Otherwise the typed prefix is used only in input mode,
								// with "" in the other modes, and the no-prefix flag is passed
								// along.
								if(automRBTN.Checked)
								{
									item.AddItemsWithOPCItemParameters(ip, m_dt, dp, szName,  "", true, checkBoxSeparator.Checked, false);
								}
								else
								{
									string szPrefix = "";
									if(prefixinpRBTN.Checked)
									{
										szPrefix = prefixTXT.Text;
									}
									item.AddItemsWithOPCItemParameters(ip, m_dt, dp, szName,  szPrefix, false, checkBoxSeparator.Checked, noPrefixRBTN.Checked);
								}
								iPid++;
								dp.iPid = iPid;
							}
						}
						
					}
					m_drPid["LastPid"] = iPid;

					if(m_bAddItems == false)
					{
						dr = m_dtDev.NewRow();
						// Unlike the single-item path, the device row records dp.Addr.
						dr["Adresse"] = dp.Addr;
						dr["Interfacenummer"] = m_bIfcNr;
						dr["GeraeteFamilie"] = this.m_bIfcType;
						dr["GeraeteCodierung"] = this.m_DevType;
						m_dtDev.Rows.Add(dr);
					}
				}
			}
			catch (Exception ex)
			{
				MESSAGE.Exception(ex.Message);
				return;
			}
		}

		private void AddNewOPCItemsFrm_FormClosed(object sender, FormClosedEventArgs e)
		{
			// The browse control is cleared and disposed here. Disconnect also disposes any live
			// server.
			BrowseCTRL.Clear();
			BrowseCTRL.Dispose();
            if (m_server != null && m_server.IsConnected)
            {
                Disconnect();
            }
        }

    }
}
