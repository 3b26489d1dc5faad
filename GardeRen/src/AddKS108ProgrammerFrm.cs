/*
 * Adds KS108 programmer rows to a caller's DataTable, either one entered by hand or several picked
 * from an XML symbol file. The constructor stores the configuration and localizes the texts, then
 * the caller uses ShowDialog(dt, dev), which selects the symbol-file option and shows the form
 * modally. btnFileSource reads the file into m_items and the tree tV, and double-clicks or Select
 * Children copy leaf paths into listBoxItems. On OK each listed path is looked up, edited in
 * KS108ProgrammerFrm and appended through SaveDataToDataTable under an ID from GetFreeProgID. The
 * manual path edits one new parameter set in addProgrammer_Click, closes the form, and ShowDialog
 * saves only that one.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TordeVel;

namespace GardeRen
{
	/// <summary>
	/// SaveDataToDataTable reads m_Dt and m_Dev, which only the ShowDialog(DataTable,
	/// DeviceControl) overload sets, so rows can only be saved through that overload.
	/// </summary>
	public class AddKS108ProgrammerFrm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ContextMenuStrip PopUpMenu;
		private System.Windows.Forms.ToolStripMenuItem PickMI;
		private System.Windows.Forms.ToolStripMenuItem PickChildrenMI;
		private System.Windows.Forms.ContextMenu treeviewMenu;
		public System.Windows.Forms.MenuItem selectNodeMI;
		private System.Windows.Forms.HelpProvider helpProvider1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.RadioButton datenbankRBTN;
		public System.Windows.Forms.TextBox txtDbSource;
		private System.Windows.Forms.Label deviceLBL;
		private System.Windows.Forms.RadioButton symbolDateiRBTN;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Panel leftPN;
		private System.Windows.Forms.Button btnExecute;
		private System.Windows.Forms.Button btnFileSource;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Panel middlePN;
		private System.Windows.Forms.TreeView tV;
		private System.Windows.Forms.Label lblExplorer;
		private System.Windows.Forms.Splitter splitter2;
		private System.Windows.Forms.Panel rightPN;
		private System.Windows.Forms.ListBox listBoxItems;
		private System.Windows.Forms.Label selItemsLBL;
		private System.Windows.Forms.Button addProgrammer;

		public short m_nProgs = 1;
		public short m_nSegments = 10;
		/// <summary>
		/// Becomes the Prog_ID of the next row SaveDataToDataTable writes, so it must be refreshed
		/// by GetFreeProgID before each save.
		/// </summary>
		public short m_NewProgID = 0;
		public short m_nAnalog = 0;
		public short m_nDigital = 0;
		public short m_nAddPara = 0;
		/// <summary>
		/// Incremented once per saved row and never reset in this form, so it accumulates over
		/// repeated ShowDialog calls on one instance.
		/// </summary>
		public short m_NoAddedProgrammer = 0;
		private string m_CultureString = "de";

		private TordeVel.CONFIG m_cnfData;
		private TordeVel.PELRAVELResources res;
		private string m_DeviceName;
		private byte m_bIfcType = 0;
		private byte m_bIfcNr = 1;

		private short m_DevType = 0;
		private string m_szSymbolFile;

		/// <summary>
		/// Target table for new rows. It stays null until ShowDialog assigns it.
		/// </summary>
		private DataTable m_Dt = null;
		private DeviceControl m_Dev;
		private SYMBOLPARAMETERMODBUSKS108 m_symPara;
		/// <summary>
		/// Maps each item name read from the symbol file, still holding any %REPLACED% marker, to
		/// its parameter set. Each file read replaces the whole table.
		/// </summary>
		private Hashtable m_items = new Hashtable();
		/// <summary>
		/// Maps a decoded path, with "/" in place of %REPLACED%, back to its m_items key. Entries
		/// are only ever added in this form.
		/// </summary>
		private Hashtable replacedItems = new Hashtable();
		/// <summary>
		/// Set only after a confirmed manual edit, and tells ShowDialog to save m_symPara instead
		/// of walking the list.
		/// </summary>
		private bool m_bNewProgrammer = false;

		/// <summary>
		/// Everything after InitializeComponent sits in a try with an empty catch, so a failure
		/// while setting up help or resources may leave the designer's German texts in place with
		/// no message.
		/// </summary>
		public AddKS108ProgrammerFrm(string CultureString, TordeVel.CONFIG cnfData, string szDevName, byte bIfcType, byte bIfcNr, short devType)
		{
			InitializeComponent();
			try
			{
				m_cnfData = cnfData;
				m_CultureString = CultureString;
				m_DeviceName = szDevName;
				deviceLBL.Text = szDevName;
				m_bIfcType = bIfcType;
				m_bIfcNr = bIfcNr;
				m_DevType = devType;
				helpProvider1.HelpNamespace = Application.StartupPath +
					MSIFILES.HELP(CONSTANTS.GetSwType(),m_CultureString);
				res = new PELRAVELResources(m_CultureString);
				res.ChangeTextInForm(this);
				ChangeContextMenu(res);
			}
			catch { }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Builds three columns: leftPN with the options and buttons, middlePN with tV, and rightPN
		/// with listBoxItems, separated by splitters. btnExecute and btnCancel carry DialogResult
		/// OK and Cancel, so clicking either closes the modal form with that result.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.PopUpMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.PickMI = new System.Windows.Forms.ToolStripMenuItem();
			this.PickChildrenMI = new System.Windows.Forms.ToolStripMenuItem();
			this.treeviewMenu = new System.Windows.Forms.ContextMenu();
			this.selectNodeMI = new System.Windows.Forms.MenuItem();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.btnCancel = new System.Windows.Forms.Button();
			this.datenbankRBTN = new System.Windows.Forms.RadioButton();
			this.txtDbSource = new System.Windows.Forms.TextBox();
			this.deviceLBL = new System.Windows.Forms.Label();
			this.symbolDateiRBTN = new System.Windows.Forms.RadioButton();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.leftPN = new System.Windows.Forms.Panel();
			this.addProgrammer = new System.Windows.Forms.Button();
			this.btnExecute = new System.Windows.Forms.Button();
			this.btnFileSource = new System.Windows.Forms.Button();
			this.label3 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.middlePN = new System.Windows.Forms.Panel();
			this.tV = new System.Windows.Forms.TreeView();
			this.lblExplorer = new System.Windows.Forms.Label();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.rightPN = new System.Windows.Forms.Panel();
			this.listBoxItems = new System.Windows.Forms.ListBox();
			this.selItemsLBL = new System.Windows.Forms.Label();
			this.PopUpMenu.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.leftPN.SuspendLayout();
			this.middlePN.SuspendLayout();
			this.rightPN.SuspendLayout();
			this.SuspendLayout();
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
			this.PickMI.Text = "Select";
			this.PickMI.Visible = false;
			// 
			// PickChildrenMI
			// 
			this.PickChildrenMI.Name = "PickChildrenMI";
			this.PickChildrenMI.Size = new System.Drawing.Size(156, 22);
			this.PickChildrenMI.Text = "Select Children";
			this.PickChildrenMI.Click += new System.EventHandler(this.PickChildrenMI_Click);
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
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(259, 413);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(88, 40);
			this.btnCancel.TabIndex = 29;
			this.btnCancel.Tag = "Res=BTN_CANCEL";
			this.btnCancel.Text = "Abbrechen";
			// 
			// datenbankRBTN
			// 
			this.datenbankRBTN.Location = new System.Drawing.Point(16, 30);
			this.datenbankRBTN.Name = "datenbankRBTN";
			this.datenbankRBTN.Size = new System.Drawing.Size(304, 24);
			this.datenbankRBTN.TabIndex = 1;
			this.datenbankRBTN.Tag = "Res=RBTN_PROGRAMMERMAN";
			this.datenbankRBTN.Text = "Programmgeber manuell hinzufügen";
			this.datenbankRBTN.CheckedChanged += new System.EventHandler(this.datenbankRBTN_CheckedChanged);
			// 
			// txtDbSource
			// 
			this.txtDbSource.Location = new System.Drawing.Point(89, 216);
			this.txtDbSource.Multiline = true;
			this.txtDbSource.Name = "txtDbSource";
			this.txtDbSource.Size = new System.Drawing.Size(304, 40);
			this.txtDbSource.TabIndex = 26;
			this.txtDbSource.Visible = false;
			// 
			// deviceLBL
			// 
			this.deviceLBL.Location = new System.Drawing.Point(168, 24);
			this.deviceLBL.Name = "deviceLBL";
			this.deviceLBL.Size = new System.Drawing.Size(69, 24);
			this.deviceLBL.TabIndex = 2;
			this.deviceLBL.Text = "KS108";
			// 
			// symbolDateiRBTN
			// 
			this.symbolDateiRBTN.Location = new System.Drawing.Point(16, 74);
			this.symbolDateiRBTN.Name = "symbolDateiRBTN";
			this.symbolDateiRBTN.Size = new System.Drawing.Size(304, 24);
			this.symbolDateiRBTN.TabIndex = 0;
			this.symbolDateiRBTN.Tag = "Res=RBTN_PROGRAMMERSYMBOL";
			this.symbolDateiRBTN.Text = "Programmgeber aus Engineering Symbol-Datei importieren";
			this.symbolDateiRBTN.CheckedChanged += new System.EventHandler(this.symbolDateiRBTN_CheckedChanged);
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.datenbankRBTN);
			this.groupBox1.Controls.Add(this.symbolDateiRBTN);
			this.groupBox1.Location = new System.Drawing.Point(27, 62);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(384, 124);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			this.groupBox1.Tag = "Res=GRPB_NEWDEVOPT";
			this.groupBox1.Text = "Optionen";
			// 
			// leftPN
			// 
			this.leftPN.Controls.Add(this.addProgrammer);
			this.leftPN.Controls.Add(this.btnCancel);
			this.leftPN.Controls.Add(this.btnExecute);
			this.leftPN.Controls.Add(this.txtDbSource);
			this.leftPN.Controls.Add(this.btnFileSource);
			this.leftPN.Controls.Add(this.label3);
			this.leftPN.Controls.Add(this.label1);
			this.leftPN.Controls.Add(this.deviceLBL);
			this.leftPN.Controls.Add(this.groupBox1);
			this.leftPN.Dock = System.Windows.Forms.DockStyle.Left;
			this.leftPN.Location = new System.Drawing.Point(0, 0);
			this.leftPN.Name = "leftPN";
			this.leftPN.Size = new System.Drawing.Size(448, 556);
			this.leftPN.TabIndex = 10;
			// 
			// addProgrammer
			// 
			this.addProgrammer.Location = new System.Drawing.Point(180, 318);
			this.addProgrammer.Name = "addProgrammer";
			this.addProgrammer.Size = new System.Drawing.Size(108, 44);
			this.addProgrammer.TabIndex = 30;
			this.addProgrammer.Tag = "Res=BTN_ADDPROGRAMMER";
			this.addProgrammer.Text = "Programmgeber hinzufügen";
			this.addProgrammer.UseVisualStyleBackColor = true;
			this.addProgrammer.Visible = false;
			this.addProgrammer.Click += new System.EventHandler(this.addProgrammer_Click);
			// 
			// btnExecute
			// 
			this.btnExecute.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnExecute.Enabled = false;
			this.btnExecute.Location = new System.Drawing.Point(99, 413);
			this.btnExecute.Name = "btnExecute";
			this.btnExecute.Size = new System.Drawing.Size(88, 40);
			this.btnExecute.TabIndex = 28;
			this.btnExecute.Tag = "Res=BTN_EXECUTE";
			this.btnExecute.Text = "Ausführen";
			this.btnExecute.Click += new System.EventHandler(this.btnExecute_Click);
			// 
			// btnFileSource
			// 
			this.btnFileSource.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.btnFileSource.Location = new System.Drawing.Point(401, 224);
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
			this.label3.Location = new System.Drawing.Point(9, 224);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(80, 16);
			this.label3.TabIndex = 25;
			this.label3.Tag = "Res=LBL_SYMBOLFILE";
			this.label3.Text = "Symboldatei:";
			this.label3.Visible = false;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(24, 24);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(121, 24);
			this.label1.TabIndex = 0;
			this.label1.Tag = "Res=LBL_NEWDEV";
			this.label1.Text = "Neue Programmgeber";
			// 
			// splitter1
			// 
			this.splitter1.Location = new System.Drawing.Point(448, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(16, 556);
			this.splitter1.TabIndex = 11;
			this.splitter1.TabStop = false;
			// 
			// middlePN
			// 
			this.middlePN.Controls.Add(this.tV);
			this.middlePN.Controls.Add(this.lblExplorer);
			this.middlePN.Dock = System.Windows.Forms.DockStyle.Left;
			this.middlePN.Location = new System.Drawing.Point(464, 0);
			this.middlePN.Name = "middlePN";
			this.middlePN.Size = new System.Drawing.Size(200, 556);
			this.middlePN.TabIndex = 12;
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
			this.lblExplorer.Tag = "Res=LBL_PROGRAMMERTREE";
			this.lblExplorer.Text = "Verfügbare Programmgeber";
			// 
			// splitter2
			// 
			this.splitter2.Location = new System.Drawing.Point(664, 0);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(16, 556);
			this.splitter2.TabIndex = 13;
			this.splitter2.TabStop = false;
			// 
			// rightPN
			// 
			this.rightPN.Controls.Add(this.listBoxItems);
			this.rightPN.Controls.Add(this.selItemsLBL);
			this.rightPN.Dock = System.Windows.Forms.DockStyle.Fill;
			this.rightPN.Location = new System.Drawing.Point(680, 0);
			this.rightPN.Name = "rightPN";
			this.rightPN.Size = new System.Drawing.Size(272, 556);
			this.rightPN.TabIndex = 14;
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
			this.selItemsLBL.Tag = "Res=LBL_SELPROGRAMMER";
			this.selItemsLBL.Text = "Gewählte Programmgeber";
			// 
			// AddKS108ProgrammerFrm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(952, 556);
			this.Controls.Add(this.rightPN);
			this.Controls.Add(this.splitter2);
			this.Controls.Add(this.middlePN);
			this.Controls.Add(this.splitter1);
			this.Controls.Add(this.leftPN);
			this.Name = "AddKS108ProgrammerFrm";
			this.Tag = "Res=FRM_ADDKS108";
			this.Text = "AddKS108ProgrammerFrm";
			this.PopUpMenu.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.leftPN.ResumeLayout(false);
			this.leftPN.PerformLayout();
			this.middlePN.ResumeLayout(false);
			this.rightPN.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Context-menu items are localized here by their own names as resource keys.
		/// </summary>
		private void ChangeContextMenu(PELRAVELResources res)
		{
			PickMI.Text = res.GetString("PickMI");
			PickChildrenMI.Text = res.GetString("PickChildrenMI");
		}
		/// <summary>
		/// With an empty list, returns the base dialog's result. After a list edit, returns the
		/// result of the last item's edit dialog. Any exception is shown and Cancel is returned,
		/// while rows already appended to dt stay there.
		/// </summary>
		public DialogResult ShowDialog(DataTable dt, DeviceControl dev)
		{
			try
			{
				m_Dt = dt;
				m_Dev = dev;
				// Set before showing so the CheckedChanged handler lays out the symbol-file
				// controls.
				symbolDateiRBTN.Checked = true;
				DialogResult res = base.ShowDialog();

				// A null dt skips every save, and the base result is returned unchanged.
				if ((res == DialogResult.OK) && (dt != null))
				{
					// addProgrammer_Click closes the form with OK after a successful edit. That
					// single edited m_symPara is then saved, and the list is not processed.
					if (m_bNewProgrammer == true && datenbankRBTN.Checked == true)
					{
						// m_symPara here is the set confirmed in addProgrammer_Click.
						m_NewProgID = GetFreeProgID(dt);
						SaveDataToDataTable(m_symPara);
						m_NoAddedProgrammer++;
						return res;
					}
					if (listBoxItems.Items.Count > 0)
					{
						// Only a placeholder. A row is saved only after the matching m_items entry
						// replaces it.
						m_symPara = new SYMBOLPARAMETERMODBUSKS108();

						for (int i = 0; i < listBoxItems.Items.Count; i++)
						{
							// Asked again for every item because SaveDataToDataTable appends a row
							// to the same table, so the next call sees the ID just used. It must
							// be set before saving, since the row takes its Prog_ID from this
							// field.
							this.m_NewProgID = GetFreeProgID(dt);
							string szItem = listBoxItems.Items[i].ToString();
							string key;

							// List entries show "/" where the symbol file had %REPLACED%, so such
							// entries are mapped back to their m_items key here.
							if (replacedItems.Contains(szItem))
							{
								key = (string)replacedItems[szItem];
							}
							else
							{
								key = szItem;
							}

							// A list entry with no matching key is skipped without a message.
							if (this.m_items.Contains(key))
							{
								object o1 = (object)this.m_items[key];

								if ((o1.GetType() == typeof(SYMBOLPARAMETERMODBUSKS108)))
								{
									this.m_symPara = (SYMBOLPARAMETERMODBUSKS108)o1;

									// Keeps the trimmed text after the last "/", so a name
									// "Line1/Oven A " becomes "Oven A" before editing.
									int iPos = m_symPara.Programmer.Name.LastIndexOf("/");

									if (iPos != -1)
									{
										string str = m_symPara.Programmer.Name.Substring(iPos + 1);
										m_symPara.Programmer.Name = str.Trim();
									}
									KS108ProgrammerFrm frm = new KS108ProgrammerFrm(m_CultureString, m_cnfData);
									// res is overwritten by each edit dialog, so the caller gets
									// the result of the last one. Items whose edit is cancelled
									// are skipped, while rows saved before them stay in dt.
									res = frm.ShowDialog(ref m_symPara);
									if (res == DialogResult.OK)
									{
										SaveDataToDataTable(m_symPara);
										m_NoAddedProgrammer++;
									}
								}
							}
						}
					}
				}
				return res;
			}
			catch (Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
			return DialogResult.Cancel;
		}

		// Lieferte die niedrigste noch freie Progammer ID aus der DataTable dt
		private short GetFreeProgID(DataTable dt)
		{
			// A null or empty table yields 1.
			if (dt == null)
				return (1);
			if (dt.Rows.Count < 1)
				return (1);

			DataRow dr;
			short iID1, iID2;

			iID1 = 1;
			iID2 = 1;

			// Only candidates 1 to Count are tried. If all of them are taken, the fallback after
			// the loop returns Count+1, which is then free. Example: three rows holding 1,2,3 give
			// 4.
			for (int i = 0; i < dt.Rows.Count; i++)
			{
				iID1 = Convert.ToInt16(i + 1);
				// Candidate i+1 is free if no row holds it, whatever the order of the rows.
				// Example: IDs 1,2,4 or 4,2,1 give 3; IDs 1,2,3 give 4.
				bool bUsed = false;
				for (int j = 0; j < dt.Rows.Count; j++)
				{
					dr = dt.Rows[j];
					iID2 = DBUTILS.GetDbValue((short)0, "Prog_ID", dr);
					if (iID2 == iID1)
					{
						bUsed = true;
						break;
					}
				}
				if (!bUsed)
				{
					return (iID1);
				}
			}
			// Convert.ToInt16 throws OverflowException once Count+1 passes 32767, and ShowDialog's
			// catch reports it.
			iID1 = Convert.ToInt16(dt.Rows.Count + 1);
			return (iID1);
		}

		/// <summary>
		/// Rebuilds tV and m_items from the list returned by ReadDataset. m_szSymbolFile is set
		/// only when a list came back, so a null result keeps the earlier file name, and
		/// btnFileSource asks again if none was stored.
		/// </summary>
		private void ReadSymbolFileModbusKS108(string szFile)
		{
			SymbolFileModbusKS108 sym = new SymbolFileModbusKS108(m_CultureString);
			ArrayList al = new ArrayList();

			// A new table, so keys from an earlier file do not collide with this one.
			m_items = new Hashtable();

			al = sym.ReadDataset(szFile, 4);

			tV.Nodes.Clear();
			// Turned off so the tree keeps the order of the symbol file.
			tV.Sorted = false;
			tV.ShowNodeToolTips = true;

			if (al != null)
			{
				string str;
				SYMBOLPARAMETERMODBUSKS108 symPara;
				string szDesc = null;

				foreach (ITEM_KS108 itm in al)
				{
					str = itm.ItemName;
					symPara = itm.SymPara;
					szDesc = symPara.Description;

					// Hashtable.Add throws on a duplicate item name. The exception reaches the
					// catch in btnFileSource_Click, leaving the tree partly filled.
					this.m_items.Add(str, symPara);
					// Each item starts at the top level, where its first segment is tagged PARENT.
					AddToTreeView(tV.Nodes, str, "PARENT", szDesc);

					// A name segment that itself contains "/" is written as %REPLACED% so the tree
					// split does not break it. The decoded path that the tree and list show is
					// mapped back to the original key.
					if (str.IndexOf("%REPLACED%") != -1)
					{
						string item = str;
						item = item.Replace("%REPLACED%", "/");
						// Example: key "Plant/Oven%REPLACED%2" gives "Plant/Oven/2", the path
						// tV_DoubleClick rebuilds from the nodes "Plant" and "Oven/2".
						replacedItems[item] = str;
					}
				}
				m_szSymbolFile = szFile;
			}
		}

		/// <summary>
		/// Splits at the first "/" and recurses, so "A/B/C" yields nodes A &gt; B &gt; C. Only the
		/// last segment gets tag "CHILD" and the tooltip. Intermediate nodes get "PARENT" at top
		/// level and "SUBITEM" below.
		/// </summary>
		private void AddToTreeView(TreeNodeCollection tnc, string szItem, string szTag, string szToolTip)
		{
			if (szItem != null)
			{
				int iPos = szItem.IndexOf("/");

				if (iPos != -1)
				{
					string szElem = szItem.Substring(0, iPos);
					string szChild = szItem.Substring(iPos + 1);
					// Looked up by the decoded segment, the text a new node gets.
					int idx = FindNode(tnc, szElem.Replace("%REPLACED%", "/"));

					TreeNode tn;

					// Existing segments are reused, so "A/B/x" and "A/B/y" share one A and one B
					// node and differ only in their two leaves.
					if (idx == -1)
					{
						if (szElem.IndexOf("%REPLACED%") != -1)
						{
							szElem = szElem.Replace("%REPLACED%", "/");
						}

						tn = tnc.Add(szElem);
						tn.Tag = szTag;
					}
					else
					{
						tn = tnc[idx];
					}
					AddToTreeView(tn.Nodes, szChild, "SUBITEM", szToolTip);
				}
				else
				{
					if (szItem.IndexOf("%REPLACED%") != -1)
					{
						szItem = szItem.Replace("%REPLACED%", "/");
					}
					// Leaves are added without a FindNode check.
					TreeNode tn = tnc.Add(szItem);
					tn.Tag = "CHILD";

					if (!String.IsNullOrEmpty(szToolTip))
					{
						tn.ToolTipText = szToolTip;
					}

				}
			}
		}
		/// <summary>
		/// Linear search using the culture-sensitive String.CompareTo against trimmed node texts.
		/// Returns the index of the first match, or -1 if there is none.
		/// </summary>
		private int FindNode(System.Windows.Forms.TreeNodeCollection tnc, string szNodeName)
		{
			for (int i = 0; i < tnc.Count; i++)
			{
				if (szNodeName.CompareTo(tnc[i].Text.Trim()) == 0)
				{
					return i;
				}
			}
			return -1;
		}
		private void btnFileSource_Click(object sender, System.EventArgs e)
		{
			try
			{
				// A file chosen before is reloaded without asking again.
				if ((m_szSymbolFile != null) && (m_szSymbolFile.Trim() != ""))
				{
					this.Cursor = Cursors.WaitCursor;

					// Restores the column widths and shows the tree and list, which both
					// radio-button handlers hide.
					rightPN.Width = 272;
					middlePN.Width = 200;
					rightPN.Visible = true;
					middlePN.Visible = true;

					this.tV.Nodes.Clear();

					// Only device type 41 on interface family 15 reads the file. Otherwise the
					// tree stays empty.
					if ((m_DevType == 41) &&
						(IFCTYPE.GetFamilyType(m_bIfcType) == 15))
					{
						ReadSymbolFileModbusKS108(m_szSymbolFile);
					}
				}
				else
				{
					// The dialog starts with no file name, in the configured base directory joined
					// with the data directory.
					openFileDialog1.FileName = "";
					openFileDialog1.InitialDirectory = m_cnfData.szBaseDir + "\\" + m_cnfData.szDataDir;
					openFileDialog1.Filter = "RENNEDOR Engineering Symboldateien (*.xml)|*.xml";

					openFileDialog1.FilterIndex = 1;
					openFileDialog1.RestoreDirectory = true;
					if (openFileDialog1.ShowDialog() == DialogResult.OK)
					{
						this.Cursor = Cursors.WaitCursor;
						// The text box shows the chosen path at once. m_szSymbolFile is stored
						// only after the read, so if the device check fails the next click opens
						// the file dialog again.
						txtDbSource.Text = openFileDialog1.FileName;
						rightPN.Width = 272;
						middlePN.Width = 200;
						rightPN.Visible = true;
						middlePN.Visible = true;

						this.tV.Nodes.Clear();

						if ((m_DevType == 41) &&
							(IFCTYPE.GetFamilyType(m_bIfcType) == 15))
						{
							ReadSymbolFileModbusKS108(openFileDialog1.FileName);
						}
					}
				}
			}
			catch (Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
			// Placed after the catch so the cursor is reset even when loading fails.
			this.Cursor = Cursors.Default;
		}

		private void btnExecute_Click(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// Checking manual mode hides both columns and shows addProgrammer. The uncheck of
		/// symbolDateiRBTN runs that handler, which hides the file controls.
		/// </summary>
		private void datenbankRBTN_CheckedChanged(object sender, System.EventArgs e)
		{
			if (datenbankRBTN.Checked)
			{
				rightPN.Visible = false;
				middlePN.Visible = false;
				addProgrammer.Visible = true;
			}
		}

		/// <summary>
		/// bFlag follows symbolDateiRBTN.Checked and sets the visibility of label3, txtDbSource and
		/// btnFileSource together.
		/// </summary>
		private void symbolDateiRBTN_CheckedChanged(object sender, System.EventArgs e)
		{
			bool bFlag = false;
			if (symbolDateiRBTN.Checked)
			{
				bFlag = true;
				addProgrammer.Visible = false;
			}
			label3.Visible = bFlag;
			txtDbSource.Visible = bFlag;

			if ((m_szSymbolFile != null) && (m_szSymbolFile.Trim() != ""))
			{
				txtDbSource.Text = m_szSymbolFile;
			}
			btnFileSource.Visible = bFlag;
			// Runs on both check and uncheck, so the tree and list stay hidden until a file is
			// loaded.
			rightPN.Visible = false;
			middlePN.Visible = false;
		}

		private void tV_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{

		}

		private void tV_DoubleClick(object sender, System.EventArgs e)
		{
			TreeNode tn = tV.SelectedNode;
			string szSuperNode;

			if (tn != null)
			{
				if (symbolDateiRBTN.Checked == true)
				{
					string str = null;
					string szTag = "PARENT";

					str = tn.Text.Trim();
					// Only "CHILD" leaves become list entries. The path is rebuilt from the
					// trimmed node texts joined with "/", which must match an m_items key or a
					// replacedItems key for ShowDialog to find it.
					szTag = Convert.ToString(tn.Tag);
					tn = tn.Parent;
					// Top-level nodes have no parent and are never added.
					if (tn == null)
					{
						return;
					}
					while (tn != null)
					{
						str = tn.Text.Trim() + "/" + str;
						tn = tn.Parent;
					}
					if (szTag == "CHILD")
					{
						for (int i = 0; i < listBoxItems.Items.Count; i++)
						{
							// Compares the untrimmed path with the stored entries. Each node text
							// is trimmed while joining, so the path matches the trimmed form added
							// below.
							if (str.CompareTo(listBoxItems.Items[i].ToString()) == 0)
							{
								return;
							}
						}
						listBoxItems.Items.Add(str.Trim());
						btnExecute.Enabled = true;
						// Once a symbol item is picked, switching to manual entry is blocked.
						datenbankRBTN.Enabled = false;
					}
				}
				else
				{
					// When the symbol-file option is not checked, the node's own text is listed
					// with no leaf check and no path.
					szSuperNode = tn.Text.Trim();
					for (int i = 0; i < listBoxItems.Items.Count; i++)
					{
						if (szSuperNode.CompareTo(listBoxItems.Items[i].ToString()) == 0)
						{
							return;
						}
					}
					listBoxItems.Items.Add(tn.Text.Trim());
					btnExecute.Enabled = true;

					if (datenbankRBTN.Checked)
					{
						symbolDateiRBTN.Enabled = false;
					}
					else
					{
						datenbankRBTN.Enabled = false;
					}
				}
			}
		}

		/// <summary>
		/// A double-click with nothing selected removes nothing but still runs the empty-list
		/// check.
		/// </summary>
		private void listBoxItems_DoubleClick(object sender, System.EventArgs e)
		{
			if (listBoxItems.SelectedIndex >= 0)
			{
				listBoxItems.Items.RemoveAt(listBoxItems.SelectedIndex);
			}
			// Once the list is empty, the dialog cannot be confirmed again until an item is
			// picked.
			if (listBoxItems.Items.Count < 1)
			{
				btnExecute.Enabled = false;
				// Only symbolDateiRBTN is re-enabled here.
				this.symbolDateiRBTN.Enabled = true;
			}
		}

		/// <summary>
		/// Starts from defaults of name "Programmer", one analog track and no digital tracks, and
		/// lets KS108ProgrammerFrm edit them by ref. On OK, setting DialogResult closes the modal
		/// form, so ShowDialog saves this single set.
		/// </summary>
		private void addProgrammer_Click(object sender, System.EventArgs e)
		{
			m_symPara = new SYMBOLPARAMETERMODBUSKS108();
			KS108ProgrammerFrm frm = new KS108ProgrammerFrm(m_CultureString, m_cnfData);

			m_symPara.Programmer.Name = "Programmer";
			m_symPara.Programmer.AnalogTracks = 1;
			m_symPara.Programmer.DigitalTracks = 0;

			if (frm.ShowDialog(ref m_symPara) == DialogResult.OK)
			{
				m_bNewProgrammer = true;
				btnExecute.Enabled = true;
				this.DialogResult = DialogResult.OK;
			}
			else
			{
				// On cancel the form stays open and cannot be confirmed with btnExecute.
				btnExecute.Enabled = false;
			}
		}
		/// <summary>
		/// Fills one new row of m_Dt from symPara.Programmer and the current m_NewProgID.
		/// ShowDialog must have set both m_Dt and m_Dev beforehand.
		/// </summary>
		private void SaveDataToDataTable(SYMBOLPARAMETERMODBUSKS108 symPara)
		{
			try
			{
				DataRow dr = m_Dt.NewRow();

				// Kept in the public fields, which hold the counts of the last saved programmer.
				m_nAnalog = symPara.Programmer.AnalogTracks;
				m_nDigital = symPara.Programmer.DigitalTracks;

				dr["Prog_ID"] = m_NewProgID;
				dr["Name"] = symPara.Programmer.Name;
				dr["KS108Directory"] = symPara.Programmer.RecDir.Trim();
				dr["Directory"] = symPara.Programmer.Path.Trim();
				dr["DBFile"] = symPara.Programmer.FileName.Trim();

				dr["ATracks"] = m_nAnalog;
				dr["DTracks"] = m_nDigital;

				// The interface number comes from the DeviceControl passed to ShowDialog, not from
				// the one passed to the constructor.
				dr["IfcNo"] = m_Dev.m_DevIfcNr;

				dr["ATrack1Title"] = symPara.Programmer.A1Title;
				dr["ATrack1Unit"] = symPara.Programmer.A1Unit;
				dr["ATrack2Title"] = symPara.Programmer.A2Title;
				dr["ATrack2Unit"] = symPara.Programmer.A2Unit;
				dr["ATrack3Title"] = symPara.Programmer.A3Title;
				dr["ATrack3Unit"] = symPara.Programmer.A3Unit;
				dr["ATrack4Title"] = symPara.Programmer.A4Title;
				dr["ATrack4Unit"] = symPara.Programmer.A4Unit;

				dr["ATrack1Min"] = symPara.Programmer.A1Min;
				dr["ATrack1Max"] = symPara.Programmer.A1Max;
				dr["ATrack2Min"] = symPara.Programmer.A2Min;
				dr["ATrack2Max"] = symPara.Programmer.A2Max;
				dr["ATrack3Min"] = symPara.Programmer.A3Min;
				dr["ATrack3Max"] = symPara.Programmer.A3Max;
				dr["ATrack4Min"] = symPara.Programmer.A4Min;
				dr["ATrack4Max"] = symPara.Programmer.A4Max;

				// A coupling value above zero is stored as true.
				dr["ATrack2TimeCol"] = (symPara.Programmer.Coupling2 > 0);
				dr["ATrack3TimeCol"] = (symPara.Programmer.Coupling3 > 0);
				dr["ATrack4TimeCol"] = (symPara.Programmer.Coupling4 > 0);

				dr["DTrack1Title"] = symPara.Programmer.D1Title;
				dr["DTrack2Title"] = symPara.Programmer.D2Title;
				dr["DTrack3Title"] = symPara.Programmer.D3Title;
				dr["DTrack4Title"] = symPara.Programmer.D4Title;
				dr["DTrack5Title"] = symPara.Programmer.D5Title;
				dr["DTrack6Title"] = symPara.Programmer.D6Title;
				dr["DTrack7Title"] = symPara.Programmer.D7Title;
				dr["DTrack8Title"] = symPara.Programmer.D8Title;
				dr["DTrack9Title"] = symPara.Programmer.D9Title;
				dr["DTrack10Title"] = symPara.Programmer.D10Title;
				dr["DTrack11Title"] = symPara.Programmer.D11Title;
				dr["DTrack12Title"] = symPara.Programmer.D12Title;
				dr["DTrack13Title"] = symPara.Programmer.D13Title;
				dr["DTrack14Title"] = symPara.Programmer.D14Title;
				dr["DTrack15Title"] = symPara.Programmer.D15Title;
				dr["DTrack16Title"] = symPara.Programmer.D16Title;

				// Added only after every column is set. Any failure before this, such as a missing
				// column or a null text to trim, is reported and no row is added.
				m_Dt.Rows.Add(dr);
			}
			catch (Exception ex)
			{
				MESSAGE.Exception(ex.Message);
			}
		}

		private void PickChildrenMI_Click(object sender, System.EventArgs e)
		{
			// Only the tree's SelectedNode is read, so the children come from the selected node.
			TreeNode tn = this.tV.SelectedNode;
			if (tn != null)
			{
				// Only direct children are taken, not deeper levels.
				foreach (TreeNode tn2 in tn.Nodes)
				{
					AddItem(tn2);
				}
			}

		}

		/// <summary>
		/// Same rules as tV_DoubleClick, applied to a given node. Children that are not leaves are
		/// skipped, and duplicates are ignored.
		/// </summary>
		private void AddItem(TreeNode node)
		{
			if (node != null)
			{
				if (symbolDateiRBTN.Checked == true)
				{
					string str = null;
					string szTag = "PARENT";

					str = node.Text.Trim();
					szTag = Convert.ToString(node.Tag);
					node = node.Parent;
					if (node == null)
					{
						return;
					}
					while (node != null)
					{
						str = node.Text.Trim() + "/" + str;
						node = node.Parent;
					}
					if (szTag == "CHILD")
					{
						for (int i = 0; i < listBoxItems.Items.Count; i++)
						{
							if (str.CompareTo(listBoxItems.Items[i].ToString()) == 0)
							{
								return;
							}
						}
						listBoxItems.Items.Add(str.Trim());
						btnExecute.Enabled = true;
						datenbankRBTN.Enabled = false;
					}
				}
				else
				{
					string szSuperNode;

					szSuperNode = node.Text.Trim();
					for (int i = 0; i < listBoxItems.Items.Count; i++)
					{
						if (szSuperNode.CompareTo(listBoxItems.Items[i].ToString()) == 0)
						{
							return;
						}
					}
					listBoxItems.Items.Add(node.Text.Trim());
					btnExecute.Enabled = true;

					if (datenbankRBTN.Checked)
					{
						symbolDateiRBTN.Enabled = false;
					}
					else
					{
						datenbankRBTN.Enabled = false;
					}
				}
			}
		}
	}
}
