/*
 * Dialog that copies device, channel and interface settings from an older installation folder into
 * the active project's .cdb database. The constructor localizes the form, points help at the
 * culture-specific file, loads the active project and runs CheckSourceAndDestFiles, which enables
 * Start Import only when every needed file exists; picking another folder repeats that check. On
 * Import, interface types are read from the source INI first. The checked ISO1745, Modbus and
 * Profibus filters then each convert a device table and then a channel table, and the INI's
 * interface settings are imported last. Every step builds its own ConfConvertWPCI from the paths
 * kept in the fields.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Data.OleDb;

using TordeVel;

namespace GardeRen 
{
	/// <summary>
	/// Summary description for ImportConfigFrm
	/// </summary>
	public class ImportConfigFrm : System.Windows.Forms.Form
	{
		public System.Windows.Forms.TextBox txtDbDest;
		private System.Windows.Forms.Label label1;
		public System.Windows.Forms.TextBox txtDbSource;
		private System.Windows.Forms.Button btnFileSource;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox iso1745CHKBX;
		private System.Windows.Forms.CheckBox modbusCHKBX;
		private System.Windows.Forms.CheckBox profibusCHKBX;
		private System.Windows.Forms.CheckBox opcCHKBX;
		private System.Windows.Forms.CheckBox canbusCHKBX;
		private System.Windows.Forms.CheckBox egateCHKBX;
		private System.Windows.Forms.CheckBox hisCHKBX;
		private System.Windows.Forms.Button ImportBTN;
		private System.Windows.Forms.Button CancelBTN;
		
		private PELRAVELResources m_Res;
		private string m_SourceIniFile;
		private string m_SourceFile;
		private string m_DestFile;
		/// <summary>
		/// The constructor overwrites this default; the value also selects the resources, the help
		/// file and the culture handed to every ConfConvertWPCI.
		/// </summary>
		private string m_CultureString = "de";

		private ProgramConfig m_cnf;
		private CONFIG m_cnfData;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.CheckBox arithmCHKBX;
		private HelpProvider helpProvider1;
		private System.ComponentModel.Container components;

		public ImportConfigFrm(string szCultureString)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			m_CultureString = szCultureString;
			m_Res = new PELRAVELResources(szCultureString);
			m_Res.ChangeTextInForm(this);

			helpProvider1.HelpNamespace = Application.StartupPath + MSIFILES.HELP(CONSTANTS.GetSwType(), m_CultureString);

	
			// PELRAVEL-WIN.INI Datei einlesen
			ReadConfFile();
			// m_cnfData exists even when ReadConfFile returns false, because it is created before
			// the config file is opened; this check then decides by that record's szName.
			CheckSourceAndDestFiles();
			// Zieldb anzeigen
			txtDbDest.Text = m_cnfData.szName;

			// Importfilter OPC-Client und CanBus ausblenden
			arithmCHKBX.Visible = false;
			// With these hidden, only the ISO1745, Modbus and Profibus filters stay visible, which
			// matches the three imports ImportBTN_Click runs.
			opcCHKBX.Visible = false;
			canbusCHKBX.Visible = false;
			egateCHKBX.Visible = false;
			hisCHKBX.Visible = false;
		}
		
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

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.txtDbDest = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.txtDbSource = new System.Windows.Forms.TextBox();
			this.btnFileSource = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.hisCHKBX = new System.Windows.Forms.CheckBox();
			this.egateCHKBX = new System.Windows.Forms.CheckBox();
			this.canbusCHKBX = new System.Windows.Forms.CheckBox();
			this.opcCHKBX = new System.Windows.Forms.CheckBox();
			this.arithmCHKBX = new System.Windows.Forms.CheckBox();
			this.profibusCHKBX = new System.Windows.Forms.CheckBox();
			this.modbusCHKBX = new System.Windows.Forms.CheckBox();
			this.iso1745CHKBX = new System.Windows.Forms.CheckBox();
			this.ImportBTN = new System.Windows.Forms.Button();
			this.CancelBTN = new System.Windows.Forms.Button();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// txtDbDest
			// 
			this.txtDbDest.Enabled = false;
			this.txtDbDest.Location = new System.Drawing.Point(168, 184);
			this.txtDbDest.Multiline = true;
			this.txtDbDest.Name = "txtDbDest";
			this.txtDbDest.Size = new System.Drawing.Size(384, 24);
			this.txtDbDest.TabIndex = 21;
			this.txtDbDest.Text = "Standard";
			// 
			// label1
			// 
			this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label1.Location = new System.Drawing.Point(40, 184);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(128, 16);
			this.label1.TabIndex = 20;
			this.label1.Tag = "Res=LBL_DESTDB";
			this.label1.Text = "Zielprojekt:";
			// 
			// txtDbSource
			// 
			this.txtDbSource.Location = new System.Drawing.Point(168, 112);
			this.txtDbSource.Multiline = true;
			this.txtDbSource.Name = "txtDbSource";
			this.txtDbSource.Size = new System.Drawing.Size(384, 40);
			this.txtDbSource.TabIndex = 23;
			this.txtDbSource.Text = @"C:\PELRAVEL-WPCI";
			// 
			// btnFileSource
			// 
			this.btnFileSource.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnFileSource.Location = new System.Drawing.Point(568, 112);
			this.btnFileSource.Name = "btnFileSource";
			this.btnFileSource.Size = new System.Drawing.Size(32, 32);
			this.btnFileSource.TabIndex = 24;
			this.btnFileSource.Text = "...";
			this.btnFileSource.Click += new System.EventHandler(this.btnFileSource_Click);
			// 
			// label3
			// 
			this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.label3.Location = new System.Drawing.Point(40, 120);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(128, 16);
			this.label3.TabIndex = 22;
			this.label3.Tag = "Res=LBL_SOURCEDB";
			this.label3.Text = "Quellverzeichnis:";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.hisCHKBX);
			this.groupBox1.Controls.Add(this.egateCHKBX);
			this.groupBox1.Controls.Add(this.canbusCHKBX);
			this.groupBox1.Controls.Add(this.opcCHKBX);
			this.groupBox1.Controls.Add(this.arithmCHKBX);
			this.groupBox1.Controls.Add(this.profibusCHKBX);
			this.groupBox1.Controls.Add(this.modbusCHKBX);
			this.groupBox1.Controls.Add(this.iso1745CHKBX);
			this.groupBox1.Location = new System.Drawing.Point(632, 16);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(280, 328);
			this.groupBox1.TabIndex = 25;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Importfilter";
			// 
			// hisCHKBX
			// 
			this.hisCHKBX.Checked = true;
			this.hisCHKBX.CheckState = System.Windows.Forms.CheckState.Checked;
			this.hisCHKBX.Location = new System.Drawing.Point(32, 280);
			this.hisCHKBX.Name = "hisCHKBX";
			this.hisCHKBX.Size = new System.Drawing.Size(232, 24);
			this.hisCHKBX.TabIndex = 7;
			this.hisCHKBX.Text = "Historien - Konfiguration";
			// 
			// egateCHKBX
			// 
			this.egateCHKBX.Location = new System.Drawing.Point(32, 240);
			this.egateCHKBX.Name = "egateCHKBX";
			this.egateCHKBX.Size = new System.Drawing.Size(232, 24);
			this.egateCHKBX.TabIndex = 6;
			this.egateCHKBX.Text = "eGate - Konfiguration";
			this.egateCHKBX.Visible = false;
			// 
			// canbusCHKBX
			// 
			this.canbusCHKBX.Location = new System.Drawing.Point(32, 208);
			this.canbusCHKBX.Name = "canbusCHKBX";
			this.canbusCHKBX.Size = new System.Drawing.Size(232, 24);
			this.canbusCHKBX.TabIndex = 5;
			this.canbusCHKBX.Text = "Canbus - Konfiguration";
			this.canbusCHKBX.Visible = false;
			// 
			// opcCHKBX
			// 
			this.opcCHKBX.Location = new System.Drawing.Point(32, 176);
			this.opcCHKBX.Name = "opcCHKBX";
			this.opcCHKBX.Size = new System.Drawing.Size(232, 24);
			this.opcCHKBX.TabIndex = 4;
			this.opcCHKBX.Text = "OPCClient - Konfiguration";
			// 
			// arithmCHKBX
			// 
			this.arithmCHKBX.Checked = true;
			this.arithmCHKBX.CheckState = System.Windows.Forms.CheckState.Checked;
			this.arithmCHKBX.Location = new System.Drawing.Point(32, 144);
			this.arithmCHKBX.Name = "arithmCHKBX";
			this.arithmCHKBX.Size = new System.Drawing.Size(232, 24);
			this.arithmCHKBX.TabIndex = 3;
			this.arithmCHKBX.Text = "Mathematik - Konfiguration";
			// 
			// profibusCHKBX
			// 
			this.profibusCHKBX.Location = new System.Drawing.Point(32, 112);
			this.profibusCHKBX.Name = "profibusCHKBX";
			this.profibusCHKBX.Size = new System.Drawing.Size(232, 24);
			this.profibusCHKBX.TabIndex = 2;
			this.profibusCHKBX.Text = "Profibus (Hilscher) - Konfiguration";
			// 
			// modbusCHKBX
			// 
			this.modbusCHKBX.Checked = true;
			this.modbusCHKBX.CheckState = System.Windows.Forms.CheckState.Checked;
			this.modbusCHKBX.Location = new System.Drawing.Point(32, 80);
			this.modbusCHKBX.Name = "modbusCHKBX";
			this.modbusCHKBX.Size = new System.Drawing.Size(232, 24);
			this.modbusCHKBX.TabIndex = 1;
			this.modbusCHKBX.Text = "Modbus - Konfiguration";
			// 
			// iso1745CHKBX
			// 
			this.iso1745CHKBX.Checked = true;
			this.iso1745CHKBX.CheckState = System.Windows.Forms.CheckState.Checked;
			this.iso1745CHKBX.Location = new System.Drawing.Point(32, 48);
			this.iso1745CHKBX.Name = "iso1745CHKBX";
			this.iso1745CHKBX.Size = new System.Drawing.Size(232, 24);
			this.iso1745CHKBX.TabIndex = 0;
			this.iso1745CHKBX.Text = "ISO1745 - Konfiguration";
			// 
			// ImportBTN
			// 
			this.ImportBTN.Enabled = false;
			this.ImportBTN.Location = new System.Drawing.Point(144, 352);
			this.ImportBTN.Name = "ImportBTN";
			this.ImportBTN.Size = new System.Drawing.Size(104, 40);
			this.ImportBTN.TabIndex = 26;
			this.ImportBTN.Text = "Start Import";
			this.ImportBTN.Click += new System.EventHandler(this.ImportBTN_Click);
			// 
			// CancelBTN
			// 
			this.CancelBTN.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBTN.Location = new System.Drawing.Point(336, 352);
			this.CancelBTN.Name = "CancelBTN";
			this.CancelBTN.Size = new System.Drawing.Size(104, 40);
			this.CancelBTN.TabIndex = 27;
			this.CancelBTN.Text = "Abbruch";
			// 
			// ImportConfigFrm
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(944, 405);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.CancelBTN,
																		  this.ImportBTN,
																		  this.groupBox1,
																		  this.txtDbSource,
																		  this.txtDbDest,
																		  this.btnFileSource,
																		  this.label3,
																		  this.label1});
			this.helpProvider1.SetHelpKeyword(this, "HID_IMPORT.html");
			this.helpProvider1.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
			this.Name = "ImportConfigFrm";
			this.helpProvider1.SetShowHelp(this, true);
			this.Tag = "Res=FRM_IMPORT";
			this.Text = "ImportConfigFrm";
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Runs the steps in a fixed order. Interface types are read before any device table, and
		/// ifcTypes and ifcNrs are passed by ref through each checked filter and then to
		/// ImportInterfaces, so whatever one step writes into them is seen by the next.
		/// </summary>
		private void ImportBTN_Click(object sender, System.EventArgs e)
		{
			// The value 1 is handed unchanged to every channel conversion; arithIfc stays 0 and
			// reaches ImportInterfaces as is.
			short wpciorOpc = 1;
			byte arithIfc = 0;
			// One flag per interface number from 0 to 31; all start false before the first device
			// table is converted.
			bool[] ifcNrs = new bool[32];
			for (int ifcIndex = 0; ifcIndex < 32; ifcIndex++)
			{
				ifcNrs[ifcIndex] = false;
			}

			try
			{
				// Schnittstellenparameter einlesen
				byte[] ifcTypes=GetInterfaceTypes();

				if (iso1745CHKBX.Checked) 
					ISO1745Import(wpciorOpc, ref ifcNrs, ref ifcTypes);
				if (modbusCHKBX.Checked) 
					ModbusImport(wpciorOpc, ref ifcNrs, ref ifcTypes);
				if (profibusCHKBX.Checked) 
					ProfibusImport(wpciorOpc, ref ifcNrs, ref ifcTypes);
				// Runs even when no filter box is checked, so interface settings are imported on
				// every click that gets this far.
				ImportInterfaces(arithIfc, ifcTypes);

				// Dialogergebnis ist OK
				DialogResult = DialogResult.OK;
			}
			catch ( System.Exception exc)
			{
				// On any exception DialogResult is left unset, so the dialog stays open and shows
				// the message.
				MessageBox.Show(exc.Message, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void btnFileSource_Click(object sender, System.EventArgs e)
		{
			// The browser starts at My Computer and has no New Folder button; on OK the chosen
			// path replaces txtDbSource and the Import button is re-evaluated.
			folderBrowserDialog1.Description = m_Res.GetString("IMPORT_FOLDERMSG");
			folderBrowserDialog1.RootFolder = Environment.SpecialFolder.MyComputer;
			folderBrowserDialog1.ShowNewFolderButton = false;
			if (folderBrowserDialog1.ShowDialog() == DialogResult.OK) 
			{
				this.txtDbSource.Text = folderBrowserDialog1.SelectedPath;
				CheckSourceAndDestFiles();
			}
		}
			
		/// <summary>
		/// Returns false with a message box when the program configuration cannot be opened,
		/// returns false silently when no active project is found, and returns true otherwise.
		/// </summary>
		private bool ReadConfFile()
		{
			//PELRAVEL-WIN.INI Datei einlesen
			m_cnf = new ProgramConfig();
			m_cnfData = new CONFIG();
			if(m_cnf.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())) == false)
			{
				MessageBox.Show("Bevor eine Konfiguration importiert werden kann, muss zuvor ein Projekt angelegt werden",
					"Info",
					MessageBoxButtons.OK,
					MessageBoxIcon.Exclamation);
				return false;
			}

			if(m_cnf.GetActiveProject(ref m_cnfData) == false)
			{
				m_cnf.Close();
				return false;
			}
			m_cnf.Close();
			return true;
		}

		/// <summary>
		/// Enables Start Import only if the active project has a non-blank name, its database
		/// exists and both source files exist; any failed check disables it. The destination path
		/// is baseDir\dataDir\name.cdb, e.g. C:\P, Data and Demo give C:\P\Data\Demo.cdb.
		/// </summary>
		private void CheckSourceAndDestFiles()
		{
			if(m_cnfData.szName != null && m_cnfData.szName.Trim() != "")// Projekt vorhanden
			{
				m_DestFile = m_cnfData.szBaseDir+"\\"+m_cnfData.szDataDir+"\\"+m_cnfData.szName+".cdb";
				
				if(System.IO.File.Exists(m_DestFile) == false) // Destinationsdatei existiert nicht
				{
					ImportBTN.Enabled = false;
				  return;
				}
				// Both the source database and the INI must exist under the chosen folder, e.g.
				// "D:\Old" needs "D:\Old\DATA\PELRAVELCnfdb.mdb" and "D:\Old\PELRAVEL-WIN.ini".
				m_SourceFile = txtDbSource.Text + "\\DATA\\PELRAVELCnfdb.mdb";
				// m_SourceFile and m_SourceIniFile are set only here. Every import therefore uses
				// the paths from the last check, which runs from the constructor and after a
				// folder is picked.
				m_SourceIniFile = txtDbSource.Text + "\\PELRAVEL-WIN.ini";
				if(System.IO.File.Exists(m_SourceFile) == false || 
					System.IO.File.Exists(m_SourceIniFile) == false)
				{
					ImportBTN.Enabled = false;
					return;
				}
				ImportBTN.Enabled = true;

			}
			else
				ImportBTN.Enabled = false;
		}

		// importiert die ISO1745-Konfiguration
		private void ISO1745Import(short nWpciOrOpc, ref bool[] bIfcNr, ref byte[] ifcTypes) 
		{
			ConfConvertWPCI wpci = new ConfConvertWPCI(m_SourceFile, m_DestFile, m_CultureString);
			// Takes only rows with an address below 100 from the DevDefDB and ChDbEdit tables. The
			// device table is converted before the channel table, and the same code 0 is passed to
			// both calls.
			wpci.ConvertDeviceTable("SELECT * from DevDefDB WHERE ADRESSE < 100 ORDER BY Adresse", 
									0, 
									ref bIfcNr,
									ref ifcTypes);
			wpci.ConvertChannelTable("SELECT * from ChDbEdit WHERE ADRESSE < 100 ORDER BY Adresse", 
									 0,
									 nWpciOrOpc, 
									 0);
		}

		// importiert die Modbus-Konfiguration
		private void ModbusImport(short nWpciOrOpc, ref bool[] bIfcNr, ref byte[] ifcTypes) 
		{
			ConfConvertWPCI wpci = new ConfConvertWPCI(m_SourceFile, m_DestFile, m_CultureString);
			// Same device-then-channel pattern, using the Modbus tables and code 5 for both calls.
			wpci.ConvertDeviceTable("SELECT * from DevDefDBModBus ORDER BY Adresse", 
				5,
				ref bIfcNr,
				ref ifcTypes);
			wpci.ConvertChannelTable("SELECT * from ChDbEditModBus ORDER BY Adresse", 
				5, 
				nWpciOrOpc, 
				0 );
		}

		// importiert die Profibus-Konfiguration
		private void ProfibusImport(short nWpciOrOpc, ref bool[] bIfcNr, ref byte[] ifcTypes) 
		{
			ConfConvertWPCI wpci = new ConfConvertWPCI(m_SourceFile, m_DestFile, m_CultureString);
			// Same pattern again, using the Hilscher tables and code 9 for both calls.
			wpci.ConvertDeviceTable("SELECT * from DevDefDBHilscher ORDER BY Adresse", 
									9, 
									ref bIfcNr,
									ref ifcTypes);
			wpci.ConvertChannelTable("SELECT * from ChDbEditHilscher ORDER BY Adresse", 
									 9,
									 nWpciOrOpc, 
									 0);
		}

		//importiert die e-gate Konfiguration
		private void EGateImport(short nWpciOrOpc, ref bool[] bIfcNr, ref byte[] ifcTypes) 
		{
			ConfConvertWPCI wpci = new ConfConvertWPCI(m_SourceFile, m_DestFile, m_CultureString);
			wpci.ConvertDeviceTable("SELECT * from DevDefDBEGate ORDER BY Adresse", 
									13, 
									ref bIfcNr,
									ref ifcTypes);
			wpci.ConvertChannelTable("SELECT * from ChDbEditEGate ORDER BY Adresse", 
									 13, 
									 nWpciOrOpc, 
									 0);
		}

		// importiert die OPC-Client Konfiguration
		private void OpcClientImport(short nWpciOrOpc, ref bool[] bIfcNr, ref byte[] ifcTypes) 
		{
			ConfConvertWPCI wpci = new ConfConvertWPCI(m_SourceFile, m_DestFile, m_CultureString);
			wpci.ConvertDeviceTable("SELECT * from DevOpcClientDB ORDER BY Adresse", 
									12, 
									ref bIfcNr,
									ref ifcTypes);
			wpci.ConvertChannelTable("SELECT * from ChDbOpcClientEdit ORDER BY Adresse", 
									 12, 
									 nWpciOrOpc, 
									 0);
		}

		// importiert die CanBus Konfiguration
		private void CanbusImport(short nWpciOrOpc, ref bool[] bIfcNr, ref byte[] ifcTypes) 
		{
			ConfConvertWPCI wpci = new ConfConvertWPCI(m_SourceFile, m_DestFile, m_CultureString);
			wpci.ConvertDeviceTable("SELECT * from DevDefDBCanBus ORDER BY Adresse", 
									11, 
									ref bIfcNr,
									ref ifcTypes);
			wpci.ConvertChannelTable("SELECT * from ChDbEditCanBus ORDER BY Adresse", 
									 11, 
									 nWpciOrOpc, 
									 0);
		}

		// importiert die Mathematik Konfiguration
		private byte ArithmImport(short nWpciOrOpc, ref bool[] bIfcNr, ref byte[] ifcTypes) 
		{
			ConfConvertWPCI wpci = new ConfConvertWPCI(m_SourceFile, m_DestFile, m_CultureString);
			byte arithIfc = wpci.ConvertDeviceTable("SELECT * from DevDefDB WHERE ADRESSE = 100 ORDER BY Adresse", 
													10, 
													ref bIfcNr,
													ref ifcTypes);
			wpci.ConvertChannelTable("SELECT * from ChDbEdit WHERE ADRESSE = 100 ORDER BY Adresse", 
									 10, 
									 nWpciOrOpc, 
									 arithIfc);
			return arithIfc;
		}

		// importiert die Historien Konfiguration
		private void HistorienImport() 
		{
			ConfConvertWPCI wpci = new ConfConvertWPCI(m_SourceFile, m_DestFile, m_CultureString);
			wpci.ConvertHisgroupTable("SELECT * from MSIHISDB");
		}

		// Importiert die Schnittstellenkonfiguration
		private void ImportInterfaces(byte bArithIfc, byte[] ifcTypes)
		{
			//PELRAVEL.Ini Datei einlesen
			ConfConvertWPCI wpci = new ConfConvertWPCI(m_SourceFile, m_DestFile, m_CultureString);
			// Receives ifcTypes after the device imports have had it by ref, so this call must run
			// after them.
			wpci.ConvertIniDatei(m_SourceIniFile
								,bArithIfc
								,ifcTypes);
		}

		// Schnittstellenparameter einlesen
		private byte[] GetInterfaceTypes()
		{
			ConfConvertWPCI wpci = new ConfConvertWPCI(m_SourceFile, m_DestFile, m_CultureString);
			// Reads only the source INI. It is called first on Import so that the device
			// conversions receive these interface types.
			return wpci.GetIfcTypesFromIniDatei(m_SourceIniFile);
		}

	}
}
