/*
 * Adds a device at an address on one interface, or appends items to a device that already exists,
 * by writing rows into the tables the caller hands to ShowDialog. Items come from one of three
 * sources: hand-made channels, parameters queried from the device database file, or entries read
 * from an XML symbol file. The last two fill the middle tree, and double-clicks or the context
 * menu copy leaf paths into the right-hand list. Execute turns each listed name into item rows
 * through MSIItemDB, numbering them from the caller's LastPid counter and writing the advanced
 * counter back. The database handler or a symbol-file load must fill m_dtDevDB or m_items before
 * Execute reads them.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Data.OleDb;
using TordeVel;

namespace GardeRen
{
	/// <summary>
	/// Zusammenfassung für AddNewDeviceFrm.
	/// </summary>
	public class AddNewDeviceFrm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label deviceLBL;
		/// <summary>
		/// Holds the addresses 0 to 15 as strings. The selected entry is what every write path
		/// converts to the device address, and ShowDialog hides the box in add-items mode.
		/// </summary>
		public System.Windows.Forms.ComboBox adrComboB;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton symbolDateiRBTN;
		private System.Windows.Forms.RadioButton datenbankRBTN;
		private System.Windows.Forms.RadioButton channelRBTN;
		private System.Windows.Forms.Panel leftPN;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel middlePN;
		private System.Windows.Forms.TreeView tV;
		private System.Windows.Forms.Label lblExplorer;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.Panel rightPN;
		private System.Windows.Forms.Label selItemsLBL;
		/// <summary>
		/// Symbol file path box. Every text change is copied into m_szSymbolFile, so whatever it
		/// holds is what the '...' button loads next without asking.
		/// </summary>
		public System.Windows.Forms.TextBox txtDbSource;
		private System.Windows.Forms.Button btnFileSource;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Button btnExecute;
		private System.Windows.Forms.Button btnCancel;
		/// <summary>
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		/// <summary>
		/// Supplies szBaseDir and szDataDir, joined with backslashes to locate both the device
		/// database file and the folder the symbol-file dialog starts in.
		/// </summary>
		private CONFIG m_cnfData;
		/// <summary>
		/// Created in the constructor. Translated texts for messages, menu entries, the
		/// default-item tree group and the add-items title all come from here, so it has to exist
		/// before any of those handlers run.
		/// </summary>
		private MSIResources res;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.Windows.Forms.ListBox listBoxItems;
		private string m_CultureString = "de";
		/// <summary>
		/// Device name sent as the parameter of the DbRef lookup, with null sent as an empty
		/// string. With a fixed leading text removed, it is also used as the boolean column name
		/// that selects which parameter rows belong to this model.
		/// </summary>
		private string m_DeviceName;
		/// <summary>
		/// Set once by the constructor. It decides whether the database option may be enabled, both
		/// at start and when the selection list becomes empty again.
		/// </summary>
		private bool m_DevInDB;
		/// <summary>
		/// Reused for each database query; it ends up holding the adapter of the last query run.
		/// </summary>
		private OleDbDataAdapter m_daDevDB;
		/// <summary>
		/// First holds the single DbRef row for this device, then is replaced by the parameter
		/// table that row names. btnExecute_Click looks parameters up here by ParameterNameKurz, so
		/// the database radio handler has to run before Execute in database mode.
		/// </summary>
		private DataTable m_dtDevDB;
		/// <summary>
		/// Caller's item table; every item row built through MSIItemDB is added here.
		/// </summary>
		private DataTable m_dt;
		/// <summary>
		/// Caller's counter row. Its LastPid column is read at the start of each write path and
		/// overwritten at the end, so item numbers keep rising from one dialog to the next.
		/// </summary>
		private DataRow m_drPid;
		/// <summary>
		/// Caller's device table. A new row is appended here only when the dialog was not opened in
		/// add-items mode.
		/// </summary>
		private DataTable m_dtDev;
		/// <summary>
		/// Existing device row found by ShowDialog in add-items mode. The symbol-file writers fill
		/// its SymbolDatei column only when that column is empty.
		/// </summary>
		private DataRow m_drDev;
		/// <summary>
		/// Interface type byte. IFCTYPE turns it into the family type (only 0, 5 and 15 allow
		/// symbol files) and into the family name used in the automatic prefix.
		/// </summary>
		private byte m_bIfcType;
		/// <summary>
		/// Starts at 1 but is always overwritten by the constructor. It is used in the prefix text
		/// and in the Interfacenummer filter and column.
		/// </summary>
		private byte m_bIfcNr = 1;
		private System.Windows.Forms.Label label4;
		/// <summary>
		/// Device coding written to GeraeteCodierung. The value 41 switches families 5 and 15 to
		/// the KS108 symbol reader and writer.
		/// </summary>
		private short m_DevType;
		/// <summary>
		/// Symbol file path, with these values over the dialog's life: null after construction; the
		/// device row's value in add-items mode, with DBNull turned into an empty string; the text
		/// box content after every edit; and the file name after each load that returned items. A
		/// non-blank value makes the '...' button load that path directly.
		/// </summary>
		private string m_szSymbolFile;
		/// <summary>
		/// Set only by ShowDialog, and only when bAddItems is true. It then suppresses creating a
		/// device row and switches the symbol writers to updating m_drDev instead.
		/// </summary>
		private bool m_bAddItems;
		public System.Windows.Forms.TextBox descriptionTXT;
		private System.Windows.Forms.GroupBox groupBox2;
		public System.Windows.Forms.RadioButton automRBTN;
		public System.Windows.Forms.RadioButton prefixinpRBTN;
		public System.Windows.Forms.RadioButton noPrefixRBTN;
		public System.Windows.Forms.TextBox prefixTXT;
		/// <summary>
		/// Maps each raw symbol item name, still holding its %REPLACED% markers, to its parameter
		/// object. Each symbol read replaces this with a fresh table, and each AddSelected method
		/// accepts only entries of its own parameter type.
		/// </summary>
		private Hashtable m_items = new Hashtable();
		/// <summary>
		/// Maps a display path, in which every %REPLACED% marker has become '/', back to the raw
		/// key in m_items. The readers add to it but never clear it, so entries from earlier loads
		/// stay.
		/// </summary>
		private Hashtable replacedItems = new Hashtable();
		public System.Windows.Forms.MenuItem selectNodeMI;
		private System.Windows.Forms.ContextMenu treeviewMenu;
		/// <summary>
		/// Passed unchanged to the Modbus symbol reader to pick its file format.
		/// </summary>
		private bool m_bOldModbusFormat = true;
		private System.Windows.Forms.ContextMenuStrip PopUpMenu;
		private System.Windows.Forms.ToolStripMenuItem PickMI;
		private System.Windows.Forms.ToolStripMenuItem PickChildrenMI;
		/// <summary>
		/// Base of the automatic prefix: the family name, then '/IFC' and the interface number. The
		/// automatic option appends '/ADR' and a two-digit address to it.
		/// </summary>
		public string m_szPrefix;
		
		
		
		/// <summary>
		/// Stores the device identity, builds the prefix base, translates the form and decides
		/// which item sources are offered. Everything after the field copies runs inside a try with
		/// an empty catch. A failure in translation, in the database probe or in the option setup
		/// therefore leaves the form partly set up instead of throwing; the cursor is reset either
		/// way.
		/// </summary>
		public AddNewDeviceFrm(string CultureString, CONFIG cnfData, string szDevName, byte bIfcType, byte bIfcNr, short devType, bool bOldModbusFormat)
		{
			//
			// Erforderlich für die Windows Form-Designerunterstützung
			//
			InitializeComponent();
			
			//eigener Initialisierungscode
			//
			m_bOldModbusFormat = bOldModbusFormat;
			
			m_cnfData 		= cnfData;
			m_CultureString = CultureString;
			m_DeviceName 	= szDevName;
			
			deviceLBL.Text 	= szDevName;
			
			m_bIfcType 		= bIfcType;
			m_bIfcNr	   	= bIfcNr;
			m_DevType		= devType;
		

		    // ToString("0") prints the number without padding, so interface 1 gives 'IFC1' and
		    // interface 12 gives 'IFC12', placed after the family name and a slash.
		    m_szPrefix		= IFCTYPE.GetFamilyName(m_bIfcType) + "/IFC" + m_bIfcNr.ToString("0");
			
			m_szSymbolFile	= null;
			
			try
			{
				this.Cursor = Cursors.WaitCursor;
				//
				//Hilfedatei
				//
				helpProvider1.HelpNamespace = Application.StartupPath + MSIFILES.HELP(CONSTANTS.GetSwType(), m_CultureString);

				//
				//Sprachenumstellung
				//
				res = new MSIResources( m_CultureString );
				// Controls carry 'Res=KEY' tags from the designer. The two context menu entries
				// are translated separately by ChangeContextMenu right after.
				res.ChangeTextInForm(this);
				ChangeContextMenu(res);
				
				//
				//pruefen ob Geraeteparameter dieses Geraets 
				//in der Geraetedatenbank vorhanden sind
				//
				m_DevInDB = CheckIfDeviceDatabaseIsAvailable();
				// Without a DbRef entry for this device, the database option is disabled and
				// hand-made channels are forced on.
				if( m_DevInDB == true )
				{
					datenbankRBTN.Enabled = true;
				}
				else
				{
					datenbankRBTN.Enabled = false;
					channelRBTN.Checked = true;
				}
				
				//
				//Symboldateiradiobutton nur fuer Geraetefamilien,
				//zu denen Symboldateien eingelesen werden koennen
				//
				if( IFCTYPE.GetFamilyType(bIfcType) == 0)
				{
					symbolDateiRBTN.Enabled = true;
				}
				else if( IFCTYPE.GetFamilyType(bIfcType) == 5)
				{
					symbolDateiRBTN.Enabled = true;
				}
				else if( IFCTYPE.GetFamilyType(bIfcType) == 15)
				{
					symbolDateiRBTN.Enabled = true;
				}
				else
				{
					// Every other family type keeps the symbol-file option disabled; only types 0,
					// 5 and 15 have a reader in btnFileSource_Click.
					symbolDateiRBTN.Enabled = false;
				}
				
				// The option groups start hidden and the tree and list panels start collapsed. The
				// database handler and the '...' button later restore the panels to 200 and 272
				// pixels.
				groupBox1.Visible = false;
				groupBox2.Visible = false;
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

		/// <summary>
		/// Translates the two tree context menu entries by their resource keys.
		/// </summary>
		private void ChangeContextMenu(MSIResources res)
		{
			this.PickMI.Text = res.GetString("PickMI");
			this.PickChildrenMI.Text = res.GetString("PickChildrenMI");
		}
		
		/// <summary>
		/// Lets the caller retitle the dialog for adding items. It relies on res having been
		/// created by the constructor.
		/// </summary>
		public void SetTextToItemtext()
		{
			this.Text = res.GetString("DLG_ADDNEWITEMS");
		}
		
		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Windows Form-Designer generierter Code
		/// <summary>
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.deviceLBL = new System.Windows.Forms.Label();
			this.adrComboB = new System.Windows.Forms.ComboBox();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.channelRBTN = new System.Windows.Forms.RadioButton();
			this.datenbankRBTN = new System.Windows.Forms.RadioButton();
			this.symbolDateiRBTN = new System.Windows.Forms.RadioButton();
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
			this.txtDbSource = new System.Windows.Forms.TextBox();
			this.btnFileSource = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.middlePN = new System.Windows.Forms.Panel();
			this.tV = new System.Windows.Forms.TreeView();
			this.PopUpMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.PickMI = new System.Windows.Forms.ToolStripMenuItem();
			this.PickChildrenMI = new System.Windows.Forms.ToolStripMenuItem();
			this.lblExplorer = new System.Windows.Forms.Label();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.rightPN = new System.Windows.Forms.Panel();
			this.listBoxItems = new System.Windows.Forms.ListBox();
			this.selItemsLBL = new System.Windows.Forms.Label();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.treeviewMenu = new System.Windows.Forms.ContextMenu();
			this.selectNodeMI = new System.Windows.Forms.MenuItem();
			this.groupBox1.SuspendLayout();
			this.leftPN.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.middlePN.SuspendLayout();
			this.PopUpMenu.SuspendLayout();
			this.rightPN.SuspendLayout();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(24, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(100, 24);
			this.label1.TabIndex = 0;
			this.label1.Tag = "Res=LBL_NEWDEV";
			this.label1.Text = "Neues Gerät";
			// 
			// label2
			// 
			this.label2.Location = new System.Drawing.Point(24, 56);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(100, 24);
			this.label2.TabIndex = 1;
			this.label2.Tag = "Res=LBL_DEVADDR";
			this.label2.Text = "Geräteadresse";
			// 
			// deviceLBL
			// 
			this.deviceLBL.Location = new System.Drawing.Point(136, 24);
			this.deviceLBL.Name = "deviceLBL";
			this.deviceLBL.Size = new System.Drawing.Size(224, 24);
			this.deviceLBL.TabIndex = 2;
			this.deviceLBL.Text = "KS98";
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
			this.adrComboB.Location = new System.Drawing.Point(136, 56);
			this.adrComboB.Name = "adrComboB";
			this.adrComboB.Size = new System.Drawing.Size(56, 21);
			this.adrComboB.TabIndex = 3;
			this.adrComboB.Text = "0";
			this.adrComboB.SelectedIndexChanged += new System.EventHandler(this.adrComboB_SelectedIndexChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.channelRBTN);
			this.groupBox1.Controls.Add(this.datenbankRBTN);
			this.groupBox1.Controls.Add(this.symbolDateiRBTN);
			this.groupBox1.Location = new System.Drawing.Point(24, 280);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(384, 136);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Tag = "Res=GRPB_NEWDEVOPT";
			this.groupBox1.Text = "Optionen";
			// 
			// channelRBTN
			// 
			this.channelRBTN.Checked = true;
			this.channelRBTN.Location = new System.Drawing.Point(16, 24);
			this.channelRBTN.Name = "channelRBTN";
			this.channelRBTN.Size = new System.Drawing.Size(304, 24);
			this.channelRBTN.TabIndex = 2;
			this.channelRBTN.TabStop = true;
			this.channelRBTN.Tag = "Res=RBTN_CREATEOWNCH";
			this.channelRBTN.Text = "Kanäle selbst anlegen";
			this.channelRBTN.CheckedChanged += new System.EventHandler(this.channelRBTN_CheckedChanged);
			// 
			// datenbankRBTN
			// 
			this.datenbankRBTN.Location = new System.Drawing.Point(16, 60);
			this.datenbankRBTN.Name = "datenbankRBTN";
			this.datenbankRBTN.Size = new System.Drawing.Size(304, 24);
			this.datenbankRBTN.TabIndex = 1;
			this.datenbankRBTN.Tag = "Res=RBTN_DATABASE";
			this.datenbankRBTN.Text = "Kanäle aus Datenbank wählen";
			this.datenbankRBTN.CheckedChanged += new System.EventHandler(this.datenbankRBTN_CheckedChanged);
			// 
			// symbolDateiRBTN
			// 
			this.symbolDateiRBTN.Location = new System.Drawing.Point(16, 96);
			this.symbolDateiRBTN.Name = "symbolDateiRBTN";
			this.symbolDateiRBTN.Size = new System.Drawing.Size(304, 24);
			this.symbolDateiRBTN.TabIndex = 0;
			this.symbolDateiRBTN.Tag = "Res=RBTN_SYMBOLIMP";
			this.symbolDateiRBTN.Text = "Kanäle aus Engineering Symbol-Datei importieren";
			this.symbolDateiRBTN.CheckedChanged += new System.EventHandler(this.symbolDateiRBTN_CheckedChanged);
			// 
			// leftPN
			// 
			this.leftPN.Controls.Add(this.groupBox2);
			this.leftPN.Controls.Add(this.descriptionTXT);
			this.leftPN.Controls.Add(this.label4);
			this.leftPN.Controls.Add(this.btnCancel);
			this.leftPN.Controls.Add(this.btnExecute);
			this.leftPN.Controls.Add(this.txtDbSource);
			this.leftPN.Controls.Add(this.btnFileSource);
			this.leftPN.Controls.Add(this.label3);
			this.leftPN.Controls.Add(this.label1);
			this.leftPN.Controls.Add(this.deviceLBL);
			this.leftPN.Controls.Add(this.adrComboB);
			this.leftPN.Controls.Add(this.label2);
			this.leftPN.Controls.Add(this.groupBox1);
			this.leftPN.Dock = System.Windows.Forms.DockStyle.Left;
			this.leftPN.Location = new System.Drawing.Point(0, 0);
			this.leftPN.Name = "leftPN";
			this.leftPN.Size = new System.Drawing.Size(448, 549);
			this.leftPN.TabIndex = 5;
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.prefixTXT);
			this.groupBox2.Controls.Add(this.noPrefixRBTN);
			this.groupBox2.Controls.Add(this.prefixinpRBTN);
			this.groupBox2.Controls.Add(this.automRBTN);
			this.groupBox2.Location = new System.Drawing.Point(24, 144);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(416, 104);
			this.groupBox2.TabIndex = 32;
			this.groupBox2.TabStop = false;
			this.groupBox2.Tag = "Res=GRPB_PREFIX";
			this.groupBox2.Text = "Hierachie";
			// 
			// prefixTXT
			// 
			this.prefixTXT.Enabled = false;
			this.prefixTXT.Location = new System.Drawing.Point(112, 40);
			this.prefixTXT.Name = "prefixTXT";
			this.prefixTXT.Size = new System.Drawing.Size(296, 20);
			this.prefixTXT.TabIndex = 34;
			// 
			// noPrefixRBTN
			// 
			this.noPrefixRBTN.Location = new System.Drawing.Point(16, 72);
			this.noPrefixRBTN.Name = "noPrefixRBTN";
			this.noPrefixRBTN.Size = new System.Drawing.Size(96, 16);
			this.noPrefixRBTN.TabIndex = 2;
			this.noPrefixRBTN.Tag = "Res=RBTN_NOPREFIX";
			this.noPrefixRBTN.Text = "Kein";
			this.noPrefixRBTN.CheckedChanged += new System.EventHandler(this.noPrefixRBTN_CheckedChanged);
			// 
			// prefixinpRBTN
			// 
			this.prefixinpRBTN.Location = new System.Drawing.Point(16, 48);
			this.prefixinpRBTN.Name = "prefixinpRBTN";
			this.prefixinpRBTN.Size = new System.Drawing.Size(96, 16);
			this.prefixinpRBTN.TabIndex = 1;
			this.prefixinpRBTN.Tag = "Res=RBTN_INPUTPREFIX";
			this.prefixinpRBTN.Text = "Eingabe";
			this.prefixinpRBTN.CheckedChanged += new System.EventHandler(this.prefixinpRBTN_CheckedChanged);
			// 
			// automRBTN
			// 
			this.automRBTN.Checked = true;
			this.automRBTN.Location = new System.Drawing.Point(16, 24);
			this.automRBTN.Name = "automRBTN";
			this.automRBTN.Size = new System.Drawing.Size(96, 16);
			this.automRBTN.TabIndex = 0;
			this.automRBTN.TabStop = true;
			this.automRBTN.Tag = "Res=RBTN_AUTOPREFIX";
			this.automRBTN.Text = "Automatisch";
			this.automRBTN.CheckedChanged += new System.EventHandler(this.automRBTN_CheckedChanged);
			// 
			// descriptionTXT
			// 
			this.descriptionTXT.Location = new System.Drawing.Point(128, 88);
			this.descriptionTXT.Name = "descriptionTXT";
			this.descriptionTXT.Size = new System.Drawing.Size(312, 20);
			this.descriptionTXT.TabIndex = 31;
			// 
			// label4
			// 
			this.label4.Location = new System.Drawing.Point(24, 88);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(100, 32);
			this.label4.TabIndex = 30;
			this.label4.Tag = "Res=LBL_DEVDESCR";
			this.label4.Text = "Geräte - Beschreibung";
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(240, 496);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 40);
			this.btnCancel.TabIndex = 29;
			this.btnCancel.Tag = "Res=BTN_CANCEL";
			this.btnCancel.Text = "Abbrechen";
			// 
			// btnExecute
			// 
			this.btnExecute.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnExecute.Location = new System.Drawing.Point(80, 496);
			this.btnExecute.Name = "btnExecute";
			this.btnExecute.Size = new System.Drawing.Size(88, 40);
			this.btnExecute.TabIndex = 28;
			this.btnExecute.Tag = "Res=BTN_EXECUTE";
			this.btnExecute.Text = "Ausführen";
			this.btnExecute.Click += new System.EventHandler(this.btnExecute_Click);
			// 
			// txtDbSource
			// 
			this.txtDbSource.Location = new System.Drawing.Point(88, 432);
			this.txtDbSource.Multiline = true;
			this.txtDbSource.Name = "txtDbSource";
			this.txtDbSource.Size = new System.Drawing.Size(304, 40);
			this.txtDbSource.TabIndex = 26;
			this.txtDbSource.Visible = false;
			this.txtDbSource.TextChanged += new System.EventHandler(this.txtDbSource_TextChanged);
			// 
			// btnFileSource
			// 
			this.btnFileSource.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnFileSource.Location = new System.Drawing.Point(400, 440);
			this.btnFileSource.Name = "btnFileSource";
			this.btnFileSource.Size = new System.Drawing.Size(32, 32);
			this.btnFileSource.TabIndex = 27;
			this.btnFileSource.Text = "...";
			this.btnFileSource.Visible = false;
			this.btnFileSource.Click += new System.EventHandler(this.btnFileSource_Click);
			// 
			// label3
			// 
			this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label3.Location = new System.Drawing.Point(8, 440);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(80, 16);
			this.label3.TabIndex = 25;
			this.label3.Tag = "Res=LBL_SYMBOLFILE";
			this.label3.Text = "Symboldatei:";
			this.label3.Visible = false;
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(448, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(16, 549);
			this.splitter1.TabIndex = 6;
			this.splitter1.TabStop = false;
			// 
			// middlePN
			// 
			this.middlePN.Controls.Add(this.tV);
			this.middlePN.Controls.Add(this.lblExplorer);
			this.middlePN.Dock = System.Windows.Forms.DockStyle.Left;
			this.middlePN.Location = new System.Drawing.Point(464, 0);
			this.middlePN.Name = "middlePN";
			this.middlePN.Size = new System.Drawing.Size(200, 549);
			this.middlePN.TabIndex = 7;
			// 
			// tV
			// 
			this.tV.ContextMenuStrip = this.PopUpMenu;
			this.tV.Dock = System.Windows.Forms.DockStyle.Top;
			this.tV.Indent = 19;
			this.tV.ItemHeight = 16;
			this.tV.Location = new System.Drawing.Point(0, 20);
			this.tV.Name = "tV";
			this.tV.Size = new System.Drawing.Size(200, 396);
			this.tV.Sorted = true;
			this.tV.TabIndex = 5;
			this.tV.DoubleClick += new System.EventHandler(this.tV_DoubleClick);
			this.tV.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tV_AfterSelect);
			// 
			// PopUpMenu
			// 
			this.PopUpMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.PickMI,
            this.PickChildrenMI});
			this.PopUpMenu.Name = "PopUpMenu";
			this.PopUpMenu.Size = new System.Drawing.Size(157, 48);
			// 
			// PickMI
			// 
			this.PickMI.Name = "PickMI";
			this.PickMI.Size = new System.Drawing.Size(156, 22);
			this.PickMI.Tag = "Res=PickMI";
			this.PickMI.Text = "Select";
			this.PickMI.Visible = false;
			// 
			// PickChildrenMI
			// 
			this.PickChildrenMI.Name = "PickChildrenMI";
			this.PickChildrenMI.Size = new System.Drawing.Size(156, 22);
			this.PickChildrenMI.Tag = "Res=PickChildrenMI";
			this.PickChildrenMI.Text = "Select Children";
			this.PickChildrenMI.Click += new System.EventHandler(this.PickChildrenMI_Click);
			// 
			// lblExplorer
			// 
			this.lblExplorer.BackColor = System.Drawing.SystemColors.ActiveCaption;
			this.lblExplorer.Dock = System.Windows.Forms.DockStyle.Top;
			this.lblExplorer.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.lblExplorer.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
			this.lblExplorer.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.lblExplorer.Location = new System.Drawing.Point(0, 0);
			this.lblExplorer.Name = "lblExplorer";
			this.lblExplorer.Size = new System.Drawing.Size(200, 20);
			this.lblExplorer.TabIndex = 4;
			this.lblExplorer.Tag = "Res=LBL_ITEMTREE";
			this.lblExplorer.Text = "Verfügbare Items";
			// 
			// splitter2
			// 
			this.splitter2.Location = new System.Drawing.Point(664, 0);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(16, 549);
			this.splitter2.TabIndex = 8;
			this.splitter2.TabStop = false;
			// 
			// rightPN
			// 
			this.rightPN.Controls.Add(this.listBoxItems);
			this.rightPN.Controls.Add(this.selItemsLBL);
			this.rightPN.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rightPN.Location = new System.Drawing.Point(680, 0);
			this.rightPN.Name = "rightPN";
			this.rightPN.Size = new System.Drawing.Size(272, 549);
			this.rightPN.TabIndex = 9;
			// 
			// listBoxItems
			// 
			this.listBoxItems.Dock = System.Windows.Forms.DockStyle.Top;
			this.listBoxItems.HorizontalScrollbar = true;
			this.listBoxItems.Location = new System.Drawing.Point(0, 24);
			this.listBoxItems.Name = "listBoxItems";
			this.listBoxItems.Size = new System.Drawing.Size(272, 394);
			this.listBoxItems.TabIndex = 7;
			this.listBoxItems.DoubleClick += new System.EventHandler(this.listBoxItems_DoubleClick);
			// 
			// selItemsLBL
			// 
			this.selItemsLBL.Dock = System.Windows.Forms.DockStyle.Top;
			this.selItemsLBL.Location = new System.Drawing.Point(0, 0);
			this.selItemsLBL.Name = "selItemsLBL";
			this.selItemsLBL.Size = new System.Drawing.Size(272, 24);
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
			// AddNewDeviceFrm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(952, 549);
			this.Controls.Add(this.rightPN);
			this.Controls.Add(this.splitter2);
			this.Controls.Add(this.middlePN);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.leftPN);
			this.helpProvider1.SetHelpKeyword(this, "HID_ADDNEWDEVICE");
			this.helpProvider1.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			this.Name = "AddNewDeviceFrm";
			this.helpProvider1.SetShowHelp(this, true);
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Tag = "Res=DLG_ADDNEWDEV";
			this.Text = "Neues Gerät hinzufügen";
			this.groupBox1.ResumeLayout(false);
			this.leftPN.ResumeLayout(false);
			this.leftPN.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.middlePN.ResumeLayout(false);
			this.PopUpMenu.ResumeLayout(false);
			this.rightPN.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		//*************************************************************
		//ShowDialog(DataTable dt, DataTable dtDev, DataRow drPid, byte Addr, bool bAddItems)
		//
		//setzen von Referenzen auf die 
		//datenpunkttabelle [m_dt]
		//geraetetabelle [m_dtDev]
		//nummerntabelle [m_drPid]
		//
		//setzen der geraeteadresse
		//
		//aufrufen der ShowDialog in der Basisklasse
		//*************************************************************
		public DialogResult ShowDialog(DataTable dt, DataTable dtDev, DataRow drPid, byte Addr, bool bAddItems)
		{
			// Stores references to the caller's tables, not copies, so every row written later
			// lands directly in them. Any exception here is swallowed and the caller receives
			// Cancel.
			try
			{
				m_dt		= dt;
				m_dtDev		= dtDev;
				m_drPid		= drPid;
				
				//
				//falls das Geraet schon einmal definiert 
				//war, wird jetzt lediglich neue are angehaengt
				//
				if( bAddItems == true)
				{
					//
					//dataRow mit den geraetedaten holen [Adresse, Interfacenummer]
					//
					DataRow[] rows = dtDev.Select("Interfacenummer = " + m_bIfcNr.ToString() +" AND Adresse = " + Addr.ToString());
				
					// The filter built just above combines interface number and address; for
					// example, interface 1 and address 3 give 'Interfacenummer = 1 AND Adresse =
					// 3'. In this mode the address and description inputs are hidden because the
					// existing row already holds them.
					m_bAddItems = bAddItems;
					if(bAddItems == true)
					{
						adrComboB.Visible = false;
						label2.Visible	  = false;
						label4.Visible	  = false;
						descriptionTXT.Visible = false;
					}
					if(rows.Length > 0)
					{
						// Only the first matching device row is used. If none matches, m_drDev and
						// m_szSymbolFile keep their previous values.
						m_drDev = rows[0];
						if(m_drDev["SymbolDatei"].GetType() != typeof(System.DBNull))
						{
							m_szSymbolFile = (string)m_drDev["SymbolDatei"];
						}
						else
						{
							m_szSymbolFile = "";
						}
					}
				}
				
				//
				//DialogResult zurueckgeben
				//
				DialogResult result = base.ShowDialog();
				return result;
			}

			catch
			{
			}
			return DialogResult.Cancel;
		}

		
		//*************************************************************
		//CheckIfDeviceDatabaseIsAvailable()
		//
		//ueberprueft ob der geraetetype, dessen parameter zu diesem
		//geraet erzeugt werden sollen schon in der datenbank eingetragen 
		//ist. nur wenn ein eintrag in [DbRef] vorhanden ist, hat der
		//benutzer die moeglichkeit aus gefundenen parametern
		//auszuwaehlen
		//*************************************************************
		private bool CheckIfDeviceDatabaseIsAvailable()
		{
			// Returns true only when the database file exists and its DbRef table has at least one
			// row for this device name. A missing file, a failed query or any other exception all
			// give false.
			try
			{
				//
				//pfad der geraetedatenbank
				//
				string szDbTableName = m_cnfData.szBaseDir + "\\" + m_cnfData.szDataDir + "\\GeraeteMSINet.mdb";

				if(File.Exists(szDbTableName) == false)
				{
					return false;
				}

				//
				//datenbankquery
				//
				string szQuery		  = "SELECT * FROM DbRef WHERE Geraet = ?";
                string szConnString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + szDbTableName + ";";

				OleDbCommand cmdDevice	= new OleDbCommand(szQuery, new OleDbConnection(szConnString));
				// The '?' placeholder is positional in OLE DB, so the parameter name only labels
				// the value. A null device name is sent as an empty string.
				cmdDevice.Parameters.AddWithValue("Geraet", m_DeviceName ?? "");
                
				OleDbDataAdapter daDevDB	= new OleDbDataAdapter(cmdDevice);
				DataTable dtDevDB			= new DataTable( "DbRef" );
                                  
				// Fill opens the closed connection for the query and closes it again afterwards,
				// so no explicit Open is needed.
				daDevDB.Fill(dtDevDB);

				//
				//geraet in datenbank vorhanden
				//
				if(dtDevDB.Rows.Count > 0)
				{
					return true;
				}
			}
			catch
			{
			}
			return false;
		}


		//*****************************************************
		//btnFileSource_Click(object sender, System.EventArgs e)
		//*****************************************************
		private void btnFileSource_Click(object sender, System.EventArgs e)
		{
			try
			{
                // A non-blank remembered path, from the device row or the text box, is loaded
                // straight away; only a blank path opens the file dialog. The dialog's choice is
                // written into the text box, whose handler copies it into m_szSymbolFile, so a
                // second click reloads the same file without asking.
                if ((m_szSymbolFile != null) && (m_szSymbolFile.Trim() != ""))
                {
                    this.Cursor = Cursors.WaitCursor;
                    rightPN.Width = 272;
                    middlePN.Width = 200;
                    rightPN.Visible = true;
                    middlePN.Visible = true;
                    tV.Nodes.Clear();

                    // Family type 0 reads the ISO1745 symbol format. Types 5 and 15 read the
                    // Modbus format, or the KS108 variant for device type 41. Any other family
                    // reads nothing and leaves the panels shown with an empty tree.
                    if (IFCTYPE.GetFamilyType(m_bIfcType) == 0)
                    {
                        ReadSymbolFile(m_szSymbolFile);
                    }
                    else if (IFCTYPE.GetFamilyType(m_bIfcType) == 5 || IFCTYPE.GetFamilyType(m_bIfcType) == 15)
                    {
                        if (m_DevType == 41)
                        {
                            ReadSymbolFileModbusKS108(m_szSymbolFile);
                        }
                        else
                        {
                            ReadSymbolFileModbus(m_szSymbolFile);
                        }
                    }
                }
                else
                {
					// Clearing FileName keeps the dialog from proposing an earlier choice.
					// RestoreDirectory puts the process's current directory back after the dialog
					// closes.
					openFileDialog1.FileName = "";
                    openFileDialog1.InitialDirectory = m_cnfData.szBaseDir + "\\" + m_cnfData.szDataDir;
                    openFileDialog1.Filter = "RENNEDOR Engineering Symboldateien (*.xml)|*.xml";
                    openFileDialog1.FilterIndex = 1;
                    openFileDialog1.RestoreDirectory = true;

                    if (openFileDialog1.ShowDialog() == DialogResult.OK)
                    {
                        this.Cursor = Cursors.WaitCursor;
                        txtDbSource.Text = openFileDialog1.FileName;
                        rightPN.Width = 272;
                        middlePN.Width = 200;
                        rightPN.Visible = true;
                        middlePN.Visible = true;
                        tV.Nodes.Clear();

                        //
                        //symboldatei auf die zugegriffen wird
                        //
                        if (IFCTYPE.GetFamilyType(m_bIfcType) == 0)
                        {
                            ReadSymbolFile(openFileDialog1.FileName);
                        }
                        else if (IFCTYPE.GetFamilyType(m_bIfcType) == 5 || IFCTYPE.GetFamilyType(m_bIfcType) == 15)
                        {
                            if (m_DevType == 41)
                            {
                                ReadSymbolFileModbusKS108(openFileDialog1.FileName);
                            }
                            else
                            {
                                ReadSymbolFileModbus(openFileDialog1.FileName);
                            }
                        }
                    }
                }
            }
			catch(Exception ex)
			{
                // Reader errors end up here as a message, such as a duplicate item name rejected
                // by Hashtable.Add. The tree then holds whatever was added before the failure.
                MESSAGE.Exception(ex.Message);
			}
            this.Cursor = Cursors.Default;
        }


		//****************************************************
		//btnExecute_Click(object sender, System.EventArgs e)
		//****************************************************
        private void btnExecute_Click(object sender, System.EventArgs e)
        {
            // Writes the chosen items and, outside add-items mode, the device row. The button
            // carries DialogResult.OK, so the dialog closes with OK once this handler returns,
            // even after an error message. Symbol-file mode is handed to an AddSelected method.
            // Otherwise, a non-empty list means database parameters and an empty list means one
            // hand-made item.
            string szDevItem, filter;
            int iRow = 1;
            DataRow drDev;
            DEVPARA devPara = new DEVPARA();
            MSIItemDB itemDB = new MSIItemDB(m_CultureString);



            //
            //falls symboldatei verwendet wurde
            //
            if (symbolDateiRBTN.Checked == true)
            {
                // Family 0 uses the ISO1745 adder. Families 5 and 15 use the Modbus adder, or
                // the KS108 adder for device type 41. Each adder only accepts its
                // own parameter type from m_items.
                if (IFCTYPE.GetFamilyType(m_bIfcType) == 0)
                {
                    AddSelectedSymbolItems();
                }
                else if (IFCTYPE.GetFamilyType(m_bIfcType) == 5)
                {
                    if (m_DevType == 41)
                    {
                        AddSelectedModbusKS108SymbolItems();
                    }
                    else
                    {
                        AddSelectedModbusSymbolItems();
                    }
                }
                else if (IFCTYPE.GetFamilyType(m_bIfcType) == 15)
                {
                    if (m_DevType == 41)
                    {
                        AddSelectedModbusKS108SymbolItems();
                    }
                    else
                    {
                        AddSelectedModbusSymbolItems();
                    }
                }
            }
            else
            {
            try
            {
                //
                //letzte verwendete PID holen
                //
                iRow = Convert.ToInt32(m_drPid["LastPid"]);
                // Item numbers continue after the caller's counter; with LastPid 10, the first new
                // item gets 11.
                iRow++;

                //
                //geraeteadresse
                //
                if (!string.IsNullOrEmpty(adrComboB.Text))
                    devPara.Addr = Convert.ToByte(adrComboB.Text);

                // List entries only appear after picks from the tree, so outside symbol mode a
                // non-empty list is the database path. Each entry becomes its own item with the
                // next number.
                if (listBoxItems.Items.Count > 0)
                {
                    for (int i = 0; i < listBoxItems.Items.Count; i++)
                    {

                        //
                        //neue pid
                        //
                        devPara.iPid = iRow++;

                        //
                        //addr aus addr combobox
                        //
                        if (adrComboB.SelectedIndex >= 0)
                            devPara.Addr = Convert.ToByte(adrComboB.Items[adrComboB.SelectedIndex]);

                        devPara.IfcType = m_bIfcType;
                        devPara.IfcNr = m_bIfcNr;
                        devPara.DevType = m_DevType;

                        // The listed text is the tree node's own text and is looked up directly as
                        // ParameterNameKurz. Apostrophes are doubled in the filter below, so the
                        // name a'b becomes 'a''b'.
                        szDevItem = listBoxItems.Items[i].ToString();

                        //
                        //abhaengig von den radiobuttonselektionen wird der parametername veraendert
                        //
                        if (noPrefixRBTN.Checked == true)
                        {
                            // With no prefix, only the last path segment is kept: 'A/B' becomes
                            // 'B', and a name without '/' stays as it is.
                            int index = szDevItem.LastIndexOf("/");
                            if (index != -1)
                            {
                                szDevItem = szDevItem.Substring(index + 1);
                            }
                        }
                        //
                        //in der parametertabelle wird anhand des parameternamens gefiltert, dieser kann
                        //im nachinein verändert werden
                        //
                        filter = "ParameterNameKurz = '" + szDevItem.Replace("'", "''") + "'";

                        //
                        //parameter in Parametertabelle holen - falls keine Ergebnis fuer
                        //den eingegebenen wert gefunden wurde, verlassen
                        //
                        DataRow[] rows = m_dtDevDB.Select(filter);

                        // Names with no match in m_dtDevDB are skipped without a message. The
                        // number reserved for them is still consumed, because iRow has already
                        // advanced.
                        string szTagName = null;
                        //
                        //parameter wurde gefunden
                        //
                        if (rows.Length > 0)
                        {
                            DataRow drDevDB = rows[0];

                            // Automatic mode passes a null tag with the flag true. The other two
                            // modes pass false, with a tag of '/' when no usable prefix exists.
                            // Otherwise the tag is the typed prefix and the name gets a leading
                            // '/': prefix 'P' and name 'X' become 'P' and '/X'.
                            if (automRBTN.Checked == true)
                            {
                                itemDB.AddItemWithDeviceDbParameter(m_dt, drDevDB, devPara, null, szDevItem, true);
                            }
                            else if (prefixinpRBTN.Checked == true || noPrefixRBTN.Checked == true)
                            {
                                if (prefixTXT.Text == null || prefixTXT.Text.Trim().Length < 1 || noPrefixRBTN.Checked == true)
                                {
                                    szTagName = "/";
                                }
                                else
                                {
                                    szTagName = prefixTXT.Text;
                                    szDevItem = "/" + szDevItem;
                                }

                                itemDB.AddItemWithDeviceDbParameter(m_dt, drDevDB, devPara, szTagName, szDevItem, false);
                            }

                            //
                            //die item nummer ist 
                            //von der adresse und von der kanalnummer abhaengig
                            //
                            m_drPid["LastPid"] = iRow;
                        }
                    }
                }
                else
                {

                    //
                    //neue pid
                    //
                    devPara.iPid = iRow;

                    //
                    //addr aus addr combobox;
                    //
                    if (adrComboB.SelectedIndex >= 0)
                        devPara.Addr = Convert.ToByte(adrComboB.Items[adrComboB.SelectedIndex]);

                    devPara.IfcType = m_bIfcType;
                    devPara.IfcNr = m_bIfcNr;
                    devPara.DevType = m_DevType;

                    // Hand-made channel: a single item numbered LastPid+1. The prefix text is
                    // passed only when the input option is chosen and the text is not blank;
                    // otherwise null is passed. Here LastPid becomes the number just used (10
                    // gives item 11 and LastPid 11), while the list loop above stores one more
                    // than its last used number.
                    if (automRBTN.Checked == true)
                    {
                        itemDB.AddSingleItemToTable(m_dt, devPara, null, true);
                    }
                    else if (prefixinpRBTN.Checked == true && prefixTXT.Text != null && prefixTXT.Text.Trim().Length > 0)
                    {
                        itemDB.AddSingleItemToTable(m_dt, devPara, prefixTXT.Text, false);
                    }
                    else
                    {
                        itemDB.AddSingleItemToTable(m_dt, devPara, null, false);
                    }

                    //
                    //die item nummer ist 
                    //von der adresse und vom kanal abhaengig
                    //
                    m_drPid["LastPid"] = iRow;
                }

                // A new device row is created only for a fresh device; in add-items mode the
                // existing row is left as it is. The address written is the one the items used, so
                // the items and the device agree.
                if (m_bAddItems == false)
                {

                    //
                    //zeile in geraetetabelle erzeugen
                    //
                    drDev = m_dtDev.NewRow();
                    drDev["Adresse"] = devPara.Addr;
                    drDev["Interfacenummer"] = m_bIfcNr;
                    drDev["GeraeteFamilie"] = devPara.IfcType;
                    drDev["GeraeteCodierung"] = devPara.DevType;

                    // An empty description leaves GeraeteBeschreibung unset instead of storing an
                    // empty string.
                    if (!string.IsNullOrEmpty(descriptionTXT.Text))
                    {
                        drDev["GeraeteBeschreibung"] = descriptionTXT.Text;
                    }
                    m_dtDev.Rows.Add(drDev);
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }
        }

		
		//*****************************************
		//btnRead_Click(object sender, EventArgs e)
		//*****************************************
		private void btnRead_Click(object sender, EventArgs e)
		{
			// Loads the DbRef row for this device, then runs the query it describes: the table
			// named in SQLSelect plus the SQLWhere, SQLWhereDef and SQLOrder fragments. Every
			// returned ParameterNameKurz is listed as a flat root node.
			try
			{
				//
				//datenbank mit objektbeschreibungen
				//
				if(datenbankRBTN.Checked == true)
				{
					//
					//datenbankquery
					//
					string szConnectionString = m_cnfData.szBaseDir + "\\" + m_cnfData.szDataDir + "\\GeraeteMSINet.mdb";
				
					// A missing database file is reported with its path and a translated text, and
					// the handler then stops with the tree untouched.
					if(File.Exists(szConnectionString) == false)
					{
						//
						//falls die datenbank nicht gefunden wurde
						//abbrechen
						//
						string szExp = res.GetString("FILE_NOT_EXIST");
						MessageBox.Show(szConnectionString + szExp, res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}
					
					string szQuery		  = "SELECT * FROM DbRef WHERE Geraet = ?";
                    string szConnString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + szConnectionString + ";";

					OleDbCommand cmdDevice	= new OleDbCommand(szQuery, new OleDbConnection(szConnString));
					cmdDevice.Parameters.AddWithValue("Geraet", m_DeviceName ?? "");
                    
					m_daDevDB				= new OleDbDataAdapter(cmdDevice);
					m_dtDevDB				= new DataTable( "DbRef" );

					m_daDevDB.Fill(m_dtDevDB);

					//
					//falls tabelle mit datenbankparametern vorhanden ist
					//
					if(m_dtDevDB.Rows.Count > 0)
					{
						DataRow drDevDB = m_dtDevDB.Rows[0];
						
						//
						//neuen datenbankquery definieren
						//
						string szTableName = (string)drDevDB["SQLSelect"];
						
						// The fragments are appended without separators, so each stored fragment
						// has to bring its own leading spaces and keywords.
						szQuery = "SELECT * FROM " + szTableName + 
									(string)drDevDB["SQLWhere"] + 
									(string)drDevDB["SQLWhereDef"] +
									(string)drDevDB["SQLOrder"];
						
						m_daDevDB = new OleDbDataAdapter(szQuery, szConnString);

						m_dtDevDB = new DataTable(szTableName);
						
						m_daDevDB.Fill(m_dtDevDB);
						
						//
						//parameternamen im baum anzeigen
						//
						for(int iRow = 0; iRow < m_dtDevDB.Rows.Count; iRow++)
						{
							drDevDB = m_dtDevDB.Rows[iRow];
							tV.Nodes.Add((string)drDevDB["ParameterNameKurz"]);
						}
					}
				}
			}
			catch(Exception ex)
			{
                MESSAGE.Exception(ex.Message);
			}
		}

		
		//*****************************************************************
		//symbolDateiRBTN_CheckedChanged(object sender, System.EventArgs e)
		//*****************************************************************
		private void symbolDateiRBTN_CheckedChanged(object sender, System.EventArgs e)
		{
			// Runs on both check and uncheck. The file label, path box and '...' button follow the
			// checked state, and the tree and list panels are hidden either way until a file is
			// loaded again. The remembered path is copied into the box, which in turn rewrites
			// m_szSymbolFile with the same value.
			bool bChecked = false;
			if(symbolDateiRBTN.Checked == true)
			{
				bChecked = true;
			}
			
			label3.Visible = bChecked;
			txtDbSource.Visible = bChecked;
            if (m_szSymbolFile != null && m_szSymbolFile.Trim() != "")
                txtDbSource.Text = m_szSymbolFile;
			btnFileSource.Visible = bChecked;
			
			rightPN.Visible = false;
			middlePN.Visible = false;
			
		}

		
		//*******************************************
		//tV_AfterSelect(object sender, TreeViewEventArgs e)
		//*******************************************
		private void tV_AfterSelect(object sender, TreeViewEventArgs e)
		{

		}

		
		//*******************************************
		//tV_DoubleClick(object sender, EventArgs e)
		//*******************************************
		private void tV_DoubleClick(object sender, System.EventArgs e)
		{
			// Copies the picked tree entry into the selection list and disables the other sources,
			// so the source cannot be switched while the list holds entries.
			string szItem;
			
			TreeNode node = tV.SelectedNode;
			
			if(node != null)
			{
				//
				//wenn keine symboldatei verwendet wird
				//ganz normal an die liste anhaengen.
				//bei der symboldatei wird der pfad von der wurzel her zusammengesetzt
				//
				if(symbolDateiRBTN.Checked == false)
				{
					// Database mode: the node's own text is the item name, and a text already in
					// the list is ignored. The comparison is the culture-sensitive
					// string.CompareTo.
					szItem = node.Text.Trim();
					for(int i = 0; i < listBoxItems.Items.Count; i++)
					{
						if(szItem.CompareTo(listBoxItems.Items[i].ToString())==0)
						{
							return;
						}
					}
				
					listBoxItems.Items.Add(node.Text.Trim());
					btnExecute.Enabled = true;

					channelRBTN.Enabled = false;
					if(datenbankRBTN.Checked == true)
					{
						symbolDateiRBTN.Enabled = false;
					}
					else
					{
						datenbankRBTN.Enabled = false;
					}
				}
				else
				{
					// Symbol mode: only leaves tagged CHILD by AddToTreeView count, and their full
					// path is rebuilt from the root; leaf 'Temp' under 'Loop1' under 'Ctrl' gives
					// 'Ctrl/Loop1/Temp'. Root nodes return at once, even a CHILD leaf at top
					// level, because the parent check comes before the tag check.
					szItem = "PARENT";
					string szTxt = node.Text.Trim();
					szItem = Convert.ToString(node.Tag);
					node = node.Parent;

					if(node == null)
						return;
				
					while(node != null)
					{
						// Node texts already show former %REPLACED% markers as '/', so this path
						// can contain more slashes than the tree has levels. replacedItems maps
						// such a path back to its raw key later.
						szTxt = node.Text.Trim() + "/" + szTxt;
						node = node.Parent;
					}

					//
					//hat man eine zwischenebene erwischt dann 
					//soll nichts in die selectiontlist landen
					//
					if(szItem != "CHILD")
						return;

					for(int i = 0; i < listBoxItems.Items.Count; i++)
					{
						if(szTxt.CompareTo(listBoxItems.Items[i].ToString())==0)
						{
							return;
						}
					}
				
					listBoxItems.Items.Add(szTxt.Trim());
					btnExecute.Enabled = true;

					channelRBTN.Enabled = false;

					datenbankRBTN.Enabled = false;
				}
			}
		}

		
		//**********************************************************
		//channelRBTN_CheckedChanged(object sender, System.EventArgs e)
		//**********************************************************
		private void channelRBTN_CheckedChanged(object sender, System.EventArgs e)
		{
			// Fires on check and uncheck. The panels collapse either way, and Execute stays
			// enabled only while hand-made channels are chosen, since that path needs no list
			// entries.
			rightPN.Width = 0;
			middlePN.Width = 0;
			rightPN.Visible = false;
			middlePN.Visible = false;
			
			btnExecute.Enabled = channelRBTN.Checked;
		}

		
		
		//*************************************************************
		//listBoxItems_DoubleClick(object sender, System.EventArgs e)
		//*************************************************************
		private void listBoxItems_DoubleClick(object sender, System.EventArgs e)
		{
			// Double-clicking removes the selected entry. Once the list is empty, Execute is
			// disabled and the sources are unlocked again, with the database option enabled only
			// when the database probe succeeded.
			if(listBoxItems.SelectedIndex >= 0)
			{
				listBoxItems.Items.RemoveAt(listBoxItems.SelectedIndex);
			}
			
			if(listBoxItems.Items.Count < 1)
			{
				btnExecute.Enabled	= false;
				channelRBTN.Enabled 	= true;
				symbolDateiRBTN.Enabled = true;
				datenbankRBTN.Enabled	= m_DevInDB;
			}
		}

		
		//******************************************************
		//datenbankRBTN_CheckedChanged(object sender, System.EventArgs e)
		//******************************************************
		private void datenbankRBTN_CheckedChanged(object sender, System.EventArgs e)
		{
			// Acts only when the option becomes checked. It shows the panels, empties the tree and
			// refills m_dtDevDB with this device's parameter table, which btnExecute_Click later
			// searches by ParameterNameKurz.
			if(datenbankRBTN.Checked == true)
			{
				try
				{
					rightPN.Width = 272;
					middlePN.Width = 200;
					rightPN.Visible = true;
					middlePN.Visible = true;
					tV.Nodes.Clear();
				
					//
					//datenbankquery
					//
					string szConnectionString = m_cnfData.szBaseDir + "\\" + m_cnfData.szDataDir + "\\GeraeteMSINet.mdb";

					if(File.Exists(szConnectionString) == false)
					{
						//
						//falls die datenbank nicht gefunden wurde
						//abbrechen
						//
						string szExp = res.GetString("FILE_NOT_EXIST");
						MessageBox.Show(szConnectionString + szExp, res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}

					string szQuery		  = "SELECT * FROM DbRef WHERE Geraet = ?";
                    string szConnString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + szConnectionString + ";";

					OleDbCommand cmdDevice	= new OleDbCommand(szQuery, new OleDbConnection(szConnString));
					cmdDevice.Parameters.AddWithValue("Geraet", m_DeviceName ?? "");

					m_daDevDB				= new OleDbDataAdapter(cmdDevice);
					m_dtDevDB				= new DataTable( "DbRef" );

					m_daDevDB.Fill(m_dtDevDB);

					//
					//falls tabelle mit datenbankparametern vorhanden ist
					//
					if(m_dtDevDB.Rows.Count > 0)
					{
						// The first DbRef row for the device names the parameter table in
						// SQLSelect and carries the query fragments.
						DataRow drDevDB = m_dtDevDB.Rows[0];	
						
						//
						//neuen datenbankquery definieren
						//
					
						string szTableName = (string)drDevDB["SQLSelect"];
					
						// Family type 0 and one specific device name use the stored WHERE
						// fragments and show only rows whose DefaultCh column is true, under the
						// translated DEFAULTITEM heading. Each tree path has the form
						// 'heading/name', which AddToTreeView splits into a PARENT node and a
						// CHILD leaf.
						if(IFCTYPE.GetFamilyType(m_bIfcType) == 0 ||
							m_DeviceName.ToUpper() == "KS-VARIO")
						{
							szQuery = "SELECT * FROM " + szTableName + (string)drDevDB["SQLWhere"] +
								(string)drDevDB["SQLWhereDef"] +
								(string)drDevDB["SQLOrder"];

                            m_daDevDB = new OleDbDataAdapter(szQuery, szConnString);

							m_dtDevDB = new DataTable(szTableName);
						
							m_daDevDB.Fill(m_dtDevDB);

							// A bare boolean column name used as a DataTable.Select filter selects
							// the rows where that column is true.
							DataRow[] rows = m_dtDevDB.Select("DefaultCh");
							foreach(DataRow dr in rows)
							{
								string szItem = res.GetString("DEFAULTITEM") + "/" + (string)dr["ParameterNameKurz"];
								AddToTreeView(tV.Nodes, szItem, "PARENT", null);
							}

						}
						else
						{
                            //
                            //alle anzuzeigenden parameter holen
                            //
                            szQuery = "SELECT * FROM " + szTableName + (string)drDevDB["SQLOrder"];

                            // All other devices load the whole table in stored order and filter it
                            // in memory instead.
                            m_daDevDB = new OleDbDataAdapter(szQuery, szConnString);

                            m_dtDevDB = new DataTable(szTableName);

                            m_daDevDB.Fill(m_dtDevDB);

                            //
                            //anzuzeigenden variantentyp holen
                            //
							string szModel = m_DeviceName;
							// The device name minus a fixed leading text must equal a boolean
							// column of the table; the brackets allow spaces or dashes in it. For
							// a model column M, a row with M true, DefaultCh false,
							// Klassifizierung 'Signal' and name 'PV' shows as 'Signal/PV'. Rows
							// outside the default set and outside both classifications are not
							// shown.
							szModel = szModel.Replace("e.bloxx ", "");
							DataRow[] rows = m_dtDevDB.Select("[" + szModel + "] AND DefaultCh");
							foreach(DataRow dr in rows)
							{
								string szItem = res.GetString("DEFAULTITEM") + "/" + (string)dr["ParameterNameKurz"];
								AddToTreeView(tV.Nodes, szItem, "PARENT", null);
							}
							
							rows = m_dtDevDB.Select("[" + szModel + "] AND Klassifizierung = 'PArA' AND NOT DefaultCh");
							foreach(DataRow dr in rows)
							{
								string szItem = "Parameter/" + (string)dr["ParameterNameKurz"];
								AddToTreeView(tV.Nodes, szItem, "PARENT", null);
							}
							
							rows = m_dtDevDB.Select("[" + szModel + "] AND Klassifizierung = 'Signal' AND NOT DefaultCh");
							foreach(DataRow dr in rows)
							{
								string szItem = "Signal/" + (string)dr["ParameterNameKurz"];
								AddToTreeView(tV.Nodes, szItem, "PARENT", null);

							}
						}
					}
				}
				catch(Exception ex)
				{
                    MESSAGE.Exception(ex.Message);
				}
			}
		}
		
		
		//**********************************************************
		//datenbankRBTN_CheckedChanged1(object sender, System.EventArgs e)
		//
		//datenbank mit standardparametern aufbauen
		//**********************************************************
		private void datenbankRBTN_CheckedChanged1(object sender, System.EventArgs e)
		{
			// Starts like datenbankRBTN_CheckedChanged, but always uses the stored WHERE
			// fragments. It lists every returned ParameterNameKurz as a flat root node, with no
			// grouping and no tags.
			if(datenbankRBTN.Checked == true)
			{
				try
				{
					rightPN.Width = 272;
					middlePN.Width = 200;
					rightPN.Visible = true;
					middlePN.Visible = true;
					tV.Nodes.Clear();
				
					//
					//datenbankquery
					//
					string szConnectionString = m_cnfData.szBaseDir + "\\" + m_cnfData.szDataDir + "\\GeraeteMSINet.mdb";

					if(File.Exists(szConnectionString) == false)
					{
						//
						//falls die datenbank nicht gefunden wurde
						//abbrechen
						//
						string szExp = res.GetString("FILE_NOT_EXIST");
						MessageBox.Show(szConnectionString + szExp, res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
						return;
					}

					string szQuery		  = "SELECT * FROM DbRef WHERE Geraet = ?";
                    string szConnString = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + szConnectionString + ";";

					OleDbCommand cmdDevice	= new OleDbCommand(szQuery, new OleDbConnection(szConnString));
					cmdDevice.Parameters.AddWithValue("Geraet", m_DeviceName ?? "");

                    m_daDevDB				= new OleDbDataAdapter(cmdDevice);
					m_dtDevDB				= new DataTable( "DbRef" );

					m_daDevDB.Fill(m_dtDevDB);

					//
					//falls tabelle mit datenbankparametern vorhanden ist
					//
					if(m_dtDevDB.Rows.Count > 0)
					{
						DataRow drDevDB = m_dtDevDB.Rows[0];
						
						//
						//neuen datenbankquery definieren
						//
						string szTableName = (string)drDevDB["SQLSelect"];
						
						szQuery = "SELECT * FROM " + szTableName + 
							(string)drDevDB["SQLWhere"] + 
							(string)drDevDB["SQLWhereDef"] +
							(string)drDevDB["SQLOrder"];
						
                        m_daDevDB = new OleDbDataAdapter(szQuery, szConnString);

						m_dtDevDB = new DataTable(szTableName);
						
						m_daDevDB.Fill(m_dtDevDB);
						
						//
						//parameternamen im baum anzeigen
						//
						for(int iRow = 0; iRow < m_dtDevDB.Rows.Count; iRow++)
						{
							drDevDB = m_dtDevDB.Rows[iRow];
							tV.Nodes.Add((string)drDevDB["ParameterNameKurz"]);
						}
					}
				}
				catch(Exception ex)
				{
                    MESSAGE.Exception(ex.Message);
				}
			}
		}


        //********************************************
        //ReadSymbolFile(string szFile)
        //ausgelagerter teil fuer die symboldatei
        //********************************************
        private void ReadSymbolFile(string szFile)
        {
            // Reads an ISO1745 symbol file, rebuilds the item map and the tree, and remembers the
            // file only when the reader returned a list. Each item goes into m_items before the
            // tree, so a duplicate name throws in Hashtable.Add and stops the load at that item.
            SymbolFile symF = new SymbolFile(m_CultureString);

            ArrayList items = new ArrayList();
            m_items = new Hashtable();

            items = symF.ReadDataset(szFile);
            tV.Nodes.Clear();
            // Leaf tooltips show each parameter's description.
            tV.ShowNodeToolTips = true;
            if (items != null)
            {
                string ItemName;
                string szHelpText = null;

                foreach (ITEM_ISO1745 Item in items)
                {
                    ItemName = Item.ItemName;

                    SYMBOLPARAMETER Para = Item.SymPara;
                    szHelpText = Para.Description;

                    m_items.Add(ItemName, Para);
                    AddToTreeView(tV.Nodes, ItemName, "PARENT", szHelpText);
                    //replacedItems
                    if (ItemName.IndexOf("%REPLACED%") != -1)
                    {
                        // Names with %REPLACED% markers are also recorded under their display
                        // form, so 'A/B%REPLACED%C' is recorded under 'A/B/C'. A path rebuilt from
                        // the tree then finds the raw key again.
                        string szItem = ItemName;
                        szItem = szItem.Replace("%REPLACED%", "/");
                        replacedItems[szItem] = ItemName;
                    }
                }
                // Only a read that returned a list updates the remembered path. A null result
                // leaves an empty tree and keeps the previous path.
                m_szSymbolFile = szFile;
            }
        }

        //********************************************
        //ReadSymbolFileModbus(string szFile)
        //ausgelagerter teil fuer die symboldatei
        //********************************************
        private void ReadSymbolFileModbus(string szFile)
        {
            // Same as ReadSymbolFile for the Modbus format, with m_bOldModbusFormat passed to the
            // reader. The items are cast to ITEM_MODBUS, so a list holding another type throws
            // during the loop.
            SymbolFileModbus symF = new SymbolFileModbus(m_CultureString, m_bOldModbusFormat);
            ArrayList items = new ArrayList();
            m_items = new Hashtable();

            items = symF.ReadDataset(szFile);
            tV.Nodes.Clear();
            tV.ShowNodeToolTips = true;

            if (items != null)
            {
                string ItemName;
                string szHelpText = null;

                foreach (ITEM_MODBUS Item in items)
                {
                    ItemName = Item.ItemName;
                    SYMBOLPARAMETERMODBUS Para = Item.SymPara;
                    szHelpText = Para.Description;
                    m_items.Add(ItemName, Para);
                    AddToTreeView(tV.Nodes, ItemName, "PARENT", szHelpText);
                    if (ItemName.IndexOf("%REPLACED%") != -1)
                    {
                        string szItem = ItemName;
                        szItem = szItem.Replace("%REPLACED%", "/");
                        replacedItems[szItem] = ItemName;
                    }
                }
                m_szSymbolFile = szFile;
            }
        }


        //********************************************
        //ReadSymbolFileModbusKS108(string szFile)
        //ausgelagerter teil fuer die symboldatei
        //********************************************
        private void ReadSymbolFileModbusKS108(string szFile)
        {
            // KS108 variant. Unlike the other readers it turns tree sorting off, so nodes keep the
            // file's order, and sorting stays off for later loads in this dialog.
            SymbolFileModbusKS108 symF = new SymbolFileModbusKS108(m_CultureString);
            ArrayList items = new ArrayList();
            m_items = new Hashtable();
            items = symF.ReadDataset(szFile);
            tV.Nodes.Clear();
            tV.ShowNodeToolTips = true;
            tV.Sorted = false;

            if (items != null)
            {
                string ItemName;
                SYMBOLPARAMETERMODBUSKS108 Para;
                string szHelpText = null;

                foreach (ITEM_KS108 Item in items)
                {
                    ItemName = Item.ItemName;

                    Para = Item.SymPara;
                    szHelpText = Para.Description;
                    
					m_items.Add(ItemName, Para);
                    AddToTreeView(tV.Nodes, ItemName, "PARENT", szHelpText);

                    if (ItemName.IndexOf("%REPLACED%") != -1)
                    {
                        string szItem = ItemName;
                        szItem = szItem.Replace("%REPLACED%", "/");
                        replacedItems[szItem] = ItemName;
                    }
                }
                m_szSymbolFile = szFile;
            }
        }

        /// <summary>
        /// Recursively inserts a slash-separated path. The part before the first '/' is found or
        /// created in the given collection, and the rest is inserted below it. New inner nodes get
        /// szTag (callers pass PARENT, the recursion passes SUBITEM), and the last segment becomes
        /// a new CHILD leaf with the tooltip; 'A/B/C' yields A (PARENT), B (SUBITEM) and leaf C.
        /// </summary>
        private void AddToTreeView(TreeNodeCollection tnc, string szItem, string szTag, string szToolTip)
        {
            if (szItem != null)
            {
                //
                //Trennzeichen finden
                //
                int index = szItem.IndexOf("/");

                int iNode;
                TreeNode tn;

                //
                //trennstelle gefunden
                //
                if (index != -1)
                {
                    string szNode = szItem.Substring(0, index);
                    string szRest = szItem.Substring(index + 1);

                    // %REPLACED% stands for a slash inside one segment. It is turned into '/' both
                    // for display and for the lookup, so a node created earlier under the display
                    // text is reused.
                    iNode = FindNode(tnc, szNode.Replace("%REPLACED%", "/"));

                    //
                    //noch nicht vorhanden, hinzufuegen
                    //
                    if (iNode == -1)
                    {
						if (szNode.IndexOf("%REPLACED%") != -1)
                        {
							szNode = szNode.Replace("%REPLACED%", "/");
						}
                        tn = tnc.Add(szNode);
                        tn.Tag = szTag;
                    }
                    //
                    //schon vorhanden, auf noch nicht vorhandene items im 
                    //rest checken
                    //
                    else
                    {
                        // An existing inner node keeps its original tag.
                        tn = tnc[iNode];
                    }

                    AddToTreeView(tn.Nodes, szRest, "SUBITEM", szToolTip);
                }
                else
                {
                    if (szItem.IndexOf("%REPLACED%") != -1)
                    {
						szItem = szItem.Replace("%REPLACED%", "/");
					}
                    // Leaves are added without a lookup, so the same path inserted twice gives two
                    // leaves.
                    tn = tnc.Add(szItem);
                    tn.Tag = "CHILD";
                    if (!string.IsNullOrEmpty(szToolTip))
                        tn.ToolTipText = szToolTip;
                }
            }
        }

		//**************************************************************************
		//FindNode(TreeNodeCollection tnc, string szNodeName)
		//
		//sucht die anzeigestelle
		//falls die name schon vorhanden ist wird die nummer zurueckgegeben
		//falls nicht -1
		//**************************************************************************
		private int FindNode(TreeNodeCollection tnc, string szNodeName)
		{
			// Linear scan that returns the first index whose trimmed text equals the name by
			// culture-sensitive comparison, or -1. The searched name itself is not trimmed.
			for(int i = 0; i < tnc.Count; i++)
			{
				if(szNodeName.CompareTo(tnc[i].Text.Trim()) == 0)
					return i;
			}
			return -1;
		}

        /// <summary>
        /// Writes the listed symbol-file entries for family type 0. Each display path is mapped
        /// back through replacedItems to its raw key and looked up in m_items. It is used only if
        /// the stored parameter is exactly SYMBOLPARAMETER; anything else is skipped without a
        /// message.
        /// </summary>
        private void AddSelectedSymbolItems()
        {
            string szDevItem;

            int iRow = 1;

            DataRow drDev;

            SYMBOLPARAMETER spar = new SYMBOLPARAMETER();
            DEVPARA devPara = new DEVPARA();
            MSIItemDB itemDB = new MSIItemDB(m_CultureString);

            try
            {
                //
                //letzte verwendete PID holen
                //
                iRow = Convert.ToInt32(m_drPid["LastPid"]);
                // All items share the address and interface data. Only the number changes, and
                // only for accepted entries.
                iRow++;

                devPara.iPid = iRow;
                // The address comes from the selected combo entry. With no selection, the indexer
                // throws and the catch below shows the message before anything is written.
                devPara.Addr = Convert.ToByte(adrComboB.Items[adrComboB.SelectedIndex]);
                devPara.IfcType = m_bIfcType;
                devPara.IfcNr = m_bIfcNr;
                devPara.DevType = m_DevType;
                if (listBoxItems.Items.Count > 0)
                {
                    for (int i = 0; i < listBoxItems.Items.Count; i++)
                    {
                        szDevItem = listBoxItems.Items[i].ToString();

                        if (replacedItems.Contains(szDevItem) == true)
                        {
                            szDevItem = (string)replacedItems[szDevItem];
                        }

                        if (m_items.Contains(szDevItem) == true)
                        {
                            object tt = m_items[szDevItem];
                            if (tt.GetType() == typeof(SYMBOLPARAMETER))
                            {
                                spar = (SYMBOLPARAMETER)tt;
                                if(automRBTN.Checked == true)
                                {
                                    // In automatic mode the raw key is passed as both names, with
                                    // the flag true.
                                    itemDB.AddItemsWithSymbolFileParameters(spar, m_dt, devPara, szDevItem, szDevItem, true);    
                                }
                                else
                                {
                                    // The raw key is kept in tmp and passed as the second name
                                    // while the first is adjusted. The input option prepends the
                                    // typed prefix and a slash; the none option turns markers into
                                    // '/' and keeps the last segment. For key 'Ctrl/Loop1/Temp',
                                    // prefix 'P' gives 'P/Ctrl/Loop1/Temp' and none gives 'Temp'.
                                    string tmp = szDevItem;
                                    if(prefixinpRBTN.Checked == true)
                                    {
                                        szDevItem = prefixTXT.Text + "/" + szDevItem;
                                    }
                                    else if(noPrefixRBTN.Checked == true)
                                    {
                                        if(szDevItem.IndexOf("%REPLACED%") != -1)
                                        {
                                            szDevItem = szDevItem.Replace("%REPLACED%", "/");    
                                        }
                                        int index = szDevItem.LastIndexOf("/");
                                        if(index != -1)
                                        {
                                            szDevItem = szDevItem.Substring(index + 1);
                                        }
                                    }
                                    itemDB.AddItemsWithSymbolFileParameters(spar, m_dt, devPara, szDevItem, tmp, false);    
                                }
        
                                

                                // The next number is reserved after each written item. With
                                // LastPid 10 and two accepted items, the items get 11 and 12 and
                                // LastPid is stored as 13. An empty list leaves the counter and
                                // the tables untouched.
                                iRow++;
                                devPara.iPid = iRow;
                            }
                        }
                    }
                    //
                    //die item nummer ist 
                    //von der adresse und vom slot abhaengig
                    //
                    m_drPid["LastPid"] = iRow;

                    //
                    //zeile in geraetetabelle erzeugen
                    //
                    if (m_bAddItems == true)
                    {
                        // In add-items mode the existing device keeps a symbol file it already
                        // has. A blank or missing one is set to the file just used.
                        string szSymbolFile = m_drDev["SymbolDatei"] as string;
                        if (szSymbolFile == null || szSymbolFile.Trim() == "")
                        {
                            m_drDev["SymbolDatei"] = m_szSymbolFile;
                        }
                    }
                    else
                    {
                    // A fresh device gets a new row with the same fields as the channel path, plus
                    // the symbol file path.
                    drDev = m_dtDev.NewRow();
                    drDev["Adresse"] = Convert.ToByte(adrComboB.Items[adrComboB.SelectedIndex]);
                    drDev["Interfacenummer"] = m_bIfcNr;
                    drDev["GeraeteFamilie"] = m_bIfcType;
                    drDev["GeraeteCodierung"] = m_DevType;
                    if (!string.IsNullOrEmpty(descriptionTXT.Text))
                    {
                        drDev["GeraeteBeschreibung"] = descriptionTXT.Text;
                    }
                    drDev["SymbolDatei"] = m_szSymbolFile;
                    m_dtDev.Rows.Add(drDev);
                    }
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }



        /// <summary>
        /// Same flow as AddSelectedSymbolItems for families 5 and 15 with device type 41. It
        /// accepts only SYMBOLPARAMETERMODBUSKS108 entries and writes them through the KS108 method
        /// of MSIItemDB.
        /// </summary>
        private void AddSelectedModbusKS108SymbolItems()
        {
            string szDevItem;
            int iRow = 1;

            DataRow drDev;

            SYMBOLPARAMETERMODBUSKS108 spar = new SYMBOLPARAMETERMODBUSKS108();

            DEVPARA devPara = new DEVPARA();

            MSIItemDB itemDB = new MSIItemDB(m_CultureString);
            try
            {
                //
                //letzte verwendete PID holen
                //
                iRow = Convert.ToInt32(m_drPid["LastPid"]);
                iRow++;

                devPara.iPid = iRow;
                devPara.Addr = Convert.ToByte(adrComboB.Items[adrComboB.SelectedIndex]);
                devPara.IfcType = m_bIfcType;
                devPara.IfcNr = m_bIfcNr;
                devPara.DevType = m_DevType;
                if (listBoxItems.Items.Count > 0)
                {
                    for (int i = 0; i < listBoxItems.Items.Count; i++)
                    {
                        szDevItem = listBoxItems.Items[i].ToString();

                        if (replacedItems.Contains(szDevItem) == true)
                        {
                            szDevItem = (string)replacedItems[szDevItem];
                        }

                        if (m_items.Contains(szDevItem) == true)
                        {
                            object tt = m_items[szDevItem];
                            // An entry loaded by another reader has a different parameter type and
                            // is passed over.
                            if (tt.GetType() == typeof(SYMBOLPARAMETERMODBUSKS108))
                            {
                                spar = (SYMBOLPARAMETERMODBUSKS108)tt;
                                if (automRBTN.Checked == true)
                                {
                                    itemDB.AddItemsWithModbusKS108SymbolFileParameters(spar, m_dt, devPara, szDevItem, szDevItem, true);
                                }
                                else
                                {
                                    string tmp = szDevItem;
                                    if (prefixinpRBTN.Checked == true)
                                    {
                                        // The typed prefix is prepended even when it is blank,
                                        // which gives a name starting with '/'.
                                        szDevItem = prefixTXT.Text + "/" + szDevItem;
                                    }
                                    else if (noPrefixRBTN.Checked == true)
                                    {
                                        if (szDevItem.IndexOf("%REPLACED%") != -1)
                                        {
                                            szDevItem = szDevItem.Replace("%REPLACED%", "/");
                                        }
                                        int index = szDevItem.LastIndexOf("/");
                                        if (index != -1)
                                        {
                                            szDevItem = szDevItem.Substring(index + 1);
                                        }
                                    }
                                    itemDB.AddItemsWithModbusKS108SymbolFileParameters(spar, m_dt, devPara, szDevItem, tmp, false);
                                }

                                iRow++;
                                devPara.iPid = iRow;
                            }
                        }
                    }
                    //
                    //die item nummer ist 
                    //von der adresse und vom slot abhaengig
                    //
                    m_drPid["LastPid"] = iRow;

                    //
                    //zeile in geraetetabelle erzeugen
                    //
                    if (m_bAddItems == true)
                    {
                        // As in the other writers, a symbol file already on the device row is not
                        // overwritten.
                        string szSymbolFile = m_drDev["SymbolDatei"] as string;
                        if (szSymbolFile == null || szSymbolFile.Trim() == "")
                        {
                            m_drDev["SymbolDatei"] = m_szSymbolFile;
                        }
                    }
                    else
                    {
                    drDev = m_dtDev.NewRow();
                    drDev["Adresse"] = Convert.ToByte(adrComboB.Items[adrComboB.SelectedIndex]);
                    drDev["Interfacenummer"] = m_bIfcNr;
                    drDev["GeraeteFamilie"] = m_bIfcType;
                    drDev["GeraeteCodierung"] = m_DevType;
                    if (!string.IsNullOrEmpty(descriptionTXT.Text))
                    {
                        drDev["GeraeteBeschreibung"] = descriptionTXT.Text;
                    }
                    drDev["SymbolDatei"] = m_szSymbolFile;
                    m_dtDev.Rows.Add(drDev);
                    }
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }


        /// <summary>
        /// Modbus counterpart for families 5 and 15 with any device type other than 41. It accepts
        /// only SYMBOLPARAMETERMODBUS entries.
        /// </summary>
        private void AddSelectedModbusSymbolItems()
        {
            string szDevItem;

            int iRow = 1;

            DataRow drDev;

            SYMBOLPARAMETERMODBUS spar = new SYMBOLPARAMETERMODBUS();

            DEVPARA devPara = new DEVPARA();

            MSIItemDB itemDB = new MSIItemDB(m_CultureString);
            try
            {
                //
                //letzte verwendete PID holen
                //
                iRow = Convert.ToInt32(m_drPid["LastPid"]);
                iRow++;

                devPara.iPid = iRow;
                devPara.Addr = Convert.ToByte(adrComboB.Items[adrComboB.SelectedIndex]);
                devPara.IfcType = m_bIfcType;
                devPara.IfcNr = m_bIfcNr;
                devPara.DevType = m_DevType;
                if (listBoxItems.Items.Count > 0)
                {
                    for (int i = 0; i < listBoxItems.Items.Count; i++)
                    {
                        szDevItem = listBoxItems.Items[i].ToString();

                        // Display paths that held markers resolve to their raw key here; plain
                        // paths are already keys.
                        if (replacedItems.Contains(szDevItem) == true)
                        {
                            szDevItem = (string)replacedItems[szDevItem];
                        }

                        if (m_items.Contains(szDevItem) == true)
                        {
                            object tt = m_items[szDevItem];
                            if (tt.GetType() == typeof(SYMBOLPARAMETERMODBUS))
                            {
                                spar = (SYMBOLPARAMETERMODBUS)tt;
                                if (automRBTN.Checked == true)
                                {
                                    itemDB.AddItemsWithModbusSymbolFileParameters(spar, m_dt, devPara, szDevItem, szDevItem, true);
                                }
                                else
                                {
                                    string tmp = szDevItem;
                                    if (prefixinpRBTN.Checked == true)
                                    {
                                        szDevItem = prefixTXT.Text + "/" + szDevItem;
                                    }
                                    else if (noPrefixRBTN.Checked == true)
                                    {
                                        if (szDevItem.IndexOf("%REPLACED%") != -1)
                                        {
                                            szDevItem = szDevItem.Replace("%REPLACED%", "/");
                                        }
                                        int index = szDevItem.LastIndexOf("/");
                                        if (index != -1)
                                        {
                                            szDevItem = szDevItem.Substring(index + 1);
                                        }
                                    }
                                    itemDB.AddItemsWithModbusSymbolFileParameters(spar, m_dt, devPara, szDevItem, tmp, false);
                                }
                                iRow++;
                                devPara.iPid = iRow;
                            }
                        }
                    }

                    //
                    //die item nummer ist 
                    //von der adresse und vom slot abhaengig
                    //
                    m_drPid["LastPid"] = iRow;

                    if (m_bAddItems == true)
                    {
                        //
                        //symboldatei nur eintragen, wenn das geraet noch keine hat
                        //
                        string szSymbolFile = m_drDev["SymbolDatei"] as string;
                        if (szSymbolFile == null || szSymbolFile.Trim() == "")
                        {
                            m_drDev["SymbolDatei"] = m_szSymbolFile;
                        }
                    }
                    else
                    {

                        //
                        //zeile in geraetetabelle erzeugen
                        //
                        drDev = m_dtDev.NewRow();
                        // The address is read from the combo again, so it matches the one given to
                        // every item.
                        drDev["Adresse"] = Convert.ToByte(adrComboB.Items[adrComboB.SelectedIndex]);
                        drDev["Interfacenummer"] = m_bIfcNr;
                        drDev["GeraeteFamilie"] = m_bIfcType;
                        drDev["GeraeteCodierung"] = m_DevType;
                        if (!string.IsNullOrEmpty(descriptionTXT.Text))
                        {
                            drDev["GeraeteBeschreibung"] = descriptionTXT.Text;
                        }
                        drDev["SymbolDatei"] = m_szSymbolFile;
                        m_dtDev.Rows.Add(drDev);
                    }


                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }
		
		private void automRBTN_CheckedChanged(object sender, System.EventArgs e)
		{
            // Runs only on the checking transition. The prefix box is shown read-only, so the
            // computed prefix can be seen but not edited.
            if (((RadioButton)sender).Checked == true)
			{
				prefixTXT.Visible = true;
				prefixTXT.Enabled = false;
				// Without a selected address the text stays as is. Address 7 gives "ADR07".
				if (adrComboB.SelectedIndex >= 0)
				{
				byte addr = Convert.ToByte(adrComboB.Items[adrComboB.SelectedIndex]);
				prefixTXT.Text = m_szPrefix + "/ADR" + addr.ToString("00");			
				}
			}
		}

		private void prefixinpRBTN_CheckedChanged(object sender, System.EventArgs e)
		{
			// The box is visible and editable only while this option is checked. The type check
			// keeps a caller that is not a radio button from enabling it.
			bool bEnable = false;
			if(sender != null && sender.GetType() == typeof(RadioButton))
			{
				bEnable = ((RadioButton)sender).Checked;
			}
			prefixTXT.Visible = bEnable;
			prefixTXT.Enabled = bEnable;
		}

		private void noPrefixRBTN_CheckedChanged(object sender, System.EventArgs e)
		{
			// Hides the box on every change of this option, whether it becomes checked or
			// unchecked.
			prefixTXT.Visible = false;
		}

		private void adrComboB_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Keeps the automatic prefix in step with the address: address 12 gives '/ADR12' after
			// the prefix base. The other modes leave the box alone.
			if(automRBTN.Checked == true)
			{
				byte addr = Convert.ToByte(adrComboB.Items[adrComboB.SelectedIndex]);
				prefixTXT.Text = m_szPrefix + "/ADR" + addr.ToString("00");			
			}
		}

		private void selectNodeMI_Click(object sender, System.EventArgs e)
		{
		
		}

		private void PickChildrenMI_Click(object sender, System.EventArgs e)
		{
			// Adds only the direct children of the selected node, each through AddItem. In symbol
			// mode, children tagged PARENT or SUBITEM are therefore skipped, and deeper leaves are
			// not reached.
			TreeNode node = tV.SelectedNode;
			
			if(node != null)
			{
				foreach(TreeNode childNode in node.Nodes)
				{
					AddItem(childNode);
				}
			}
		}

		/// <summary>
		/// Same selection logic as tV_DoubleClick, applied to a given node, including the duplicate
		/// check and the locking of the other sources. A null node does nothing.
		/// </summary>
		private void AddItem(TreeNode node)
		{
			if(node != null)
			{
				string szItem;
				int i;
			
				//
				//wenn keine symboldatei verwendet wird
				//ganz normal an die liste anhaengen.
				//bei der symboldatei wird der pfad von der wurzel her zusammengesetzt
				//
				if(symbolDateiRBTN.Checked == false)
				{
					szItem = node.Text.Trim();
					for(i = 0; i < listBoxItems.Items.Count; i++)
					{
						if(szItem.CompareTo(listBoxItems.Items[i].ToString())==0)
						{
							return;
						}
					}
				
					listBoxItems.Items.Add(node.Text.Trim());
					btnExecute.Enabled = true;

					channelRBTN.Enabled = false;
					if(datenbankRBTN.Checked == true)
					{
						symbolDateiRBTN.Enabled = false;
					}
					else
					{
						datenbankRBTN.Enabled = false;
					}
				}
				else
				{
					szItem = "PARENT";
					string szTxt = node.Text.Trim();
					szItem = Convert.ToString(node.Tag);
					node = node.Parent;

					if(node == null)
						return;
				
					while(node != null)
					{
						szTxt = node.Text.Trim() + "/" + szTxt;
						node = node.Parent;
					}

					//
					//hat man eine zwischenebene erwischt dann 
					//soll nichts in die selectiontlist landen
					//
					if(szItem != "CHILD")
						return;

					for(i = 0; i < listBoxItems.Items.Count; i++)
					{
						if(szTxt.CompareTo(listBoxItems.Items[i].ToString())==0)
						{
							return;
						}
					}
				
					listBoxItems.Items.Add(szTxt.Trim());
					btnExecute.Enabled = true;

					channelRBTN.Enabled = false;

					datenbankRBTN.Enabled = false;
				}
			}
		}

		private void txtDbSource_TextChanged(object sender, EventArgs e)
		{
			// Whatever is typed, including an empty text, becomes the remembered path. A blank
			// value makes the '...' button open the file dialog again.
			m_szSymbolFile = txtDbSource.Text;	
		}
	}
}
