/*
 * Dialog that lets the user view and edit three sets of settings in one grid: project data,
 * general server settings and client data. Each view is loaded into the same grid through a new
 * ConfigFG helper, and m_ProjectMode records which view is active. After every grid edit the whole
 * active view is read back into working copies (m_ChangedData, m_ChangedConfig,
 * m_ChangedClientData) and a matching change flag is set. SaveChanges writes each flagged copy
 * through ProgramConfig to the configuration file, and closing the form offers to save anything
 * still flagged. The constructor must build the working copies before the first view is shown,
 * because edits write straight into them, and callers read ConfigChanged and LanguageChanged
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using TordeVel;

namespace GardeRen
{
    /// <summary>
    /// Allgemeine Konfiguration für PELRAVELDriverNetDB (Projekt-, Allgemein- und Client-Daten)
    /// </summary>
    public class GeneralConfiguration : Form
    {
        #region CONTROLS
        /// <summary>
        /// Container that owns the components created with it in InitializeComponent, such as the
        /// image list; Dispose releases it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripMenuItem FileMI;
        private System.Windows.Forms.ToolStripMenuItem SaveMI;
        private System.Windows.Forms.ToolStripMenuItem ExitMI;
        private System.Windows.Forms.ToolStripButton speichernToolStripButton;
        private System.Windows.Forms.HelpProvider helpProvider1;
        public System.Windows.Forms.ImageList ImageList;
        /// <summary>
        /// The one grid that shows whichever view is active; every view method reloads it, and
        /// every edit handler reads from it by fixed row index, with the values always in column 1.
        /// </summary>
        private C1.Win.C1FlexGrid.C1FlexGrid c1FG3;
        private System.Windows.Forms.ToolStripMenuItem GeneralDataMI;
        private System.Windows.Forms.ToolStripMenuItem ProjectDataMI;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem ClientMI;
        #endregion

        #region VARIABLES
        /// <summary>
        /// Project configuration passed in by the caller; the client view reads its name, and
        /// InitChangedProject copies it into m_ChangedData.
        /// </summary>
        private CONFIG m_cnfData;
        /// <summary>
        /// Server configuration passed in by the caller; its CnfConfig member fills the general
        /// view and gives m_ChangedConfig its starting values.
        /// </summary>
        private MSICONFIGSTRUCT m_Cnf;                                      //COnfigfile
        /// <summary>
        /// Translation resources for the current culture; rebuilt in SaveChanges when the default
        /// locale changes, and used for the closing question and the wrong-server-type message.
        /// </summary>
        private PELRAVELResources res;
        //
        private ConfigFG cfgFG3;                   //Ansicht Projekt-Konfig 
        /// <summary>
        /// Table returned when the project view is loaded.
        /// </summary>
        private DataTable m_dtXML;
        /// <summary>
        /// Table returned by both the general and the client view; whichever was loaded last is
        /// held here.
        /// </summary>
        private DataTable m_dtXML2;
        /// <summary>
        /// Working copy of the project configuration; project edits and general edits both write
        /// into it, and SaveChanges passes it to ChangeProject.
        /// </summary>
        private CONFIG m_ChangedData;                                       // Kopie für die Änderungen
        /// <summary>
        /// Working copy of the general server settings, written by general-view edits and passed to
        /// ChangeConfiguration on save.
        /// </summary>
        private CONFIGSERVER m_ChangedConfig;
        /// <summary>
        /// Null until the first client-view edit, which builds it anew from the grid; only that
        /// edit sets m_bClientDataChanged, so SaveChanges never reaches it while it is null.
        /// </summary>
        private GENERALDATACONFIG m_ChangedClientData;
        /// <summary>
        /// The three change flags are set by edits, cleared only after their part has been written,
        /// and checked on closing to decide whether to ask about saving.
        /// </summary>
        private bool m_bProjectChanged = false;                                   // Projektdaten wurden geändert
        private bool m_bConfigChanged = false;                                    // Configdata wurden geändert
        private bool m_bClientDataChanged = false;                                // ClientDaten wurden geändert
        /// <summary>
        /// Set by SaveChanges when the saved default locale differs from the culture in use, so the
        /// caller can reload its own texts.
        /// </summary>
        public bool LanguageChanged = false;                                      // Sprache wurde geändert
        /// <summary>
        /// Set whenever any part has been written to the configuration file.
        /// </summary>
        public bool ConfigChanged = false;                                        // Config wurde geändert
        #endregion

        /// <summary>
        /// Form-Dispose-Event
        /// </summary>
        /// <param name="disposing">TRUE = mit Resourcen disposen</param>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on an explicit dispose, not when called from
            // finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Initialisieren der Komponenten
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeneralConfiguration));
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.FileMI = new System.Windows.Forms.ToolStripMenuItem();
            this.SaveMI = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.GeneralDataMI = new System.Windows.Forms.ToolStripMenuItem();
            this.ProjectDataMI = new System.Windows.Forms.ToolStripMenuItem();
            this.ClientMI = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ExitMI = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.speichernToolStripButton = new System.Windows.Forms.ToolStripButton();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.ImageList = new System.Windows.Forms.ImageList(this.components);
            this.c1FG3 = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1FG3)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.FileMI});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(634, 24);
            this.menuStrip1.TabIndex = 0;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // FileMI
            // 
            this.FileMI.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.SaveMI,
            this.toolStripSeparator2,
            this.GeneralDataMI,
            this.ProjectDataMI,
            this.ClientMI,
            this.toolStripSeparator1,
            this.ExitMI});
            this.FileMI.Name = "FileMI";
            this.FileMI.Size = new System.Drawing.Size(46, 20);
            this.FileMI.Tag = "FileMI";
            this.FileMI.Text = "Datei";
            // 
            // SaveMI
            // 
            this.SaveMI.Name = "SaveMI";
            this.SaveMI.Size = new System.Drawing.Size(168, 22);
            this.SaveMI.Tag = "SaveMI";
            this.SaveMI.Text = "Speichern";
            this.SaveMI.Click += new System.EventHandler(this.SaveMI_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(165, 6);
            // 
            // GeneralDataMI
            // 
            this.GeneralDataMI.Name = "GeneralDataMI";
            this.GeneralDataMI.Size = new System.Drawing.Size(168, 22);
            this.GeneralDataMI.Tag = "GeneralDataMI";
            this.GeneralDataMI.Text = "Allgemeine Daten";
            this.GeneralDataMI.Click += new System.EventHandler(this.GeneralDataMI_Click);
            // 
            // ProjectDataMI
            // 
            this.ProjectDataMI.Name = "ProjectDataMI";
            this.ProjectDataMI.Size = new System.Drawing.Size(168, 22);
            this.ProjectDataMI.Tag = "ProjectDataMI";
            this.ProjectDataMI.Text = "Projekt-Daten";
            this.ProjectDataMI.Click += new System.EventHandler(this.ProjectDataMI_Click);
            // 
            // ClientMI
            // 
            this.ClientMI.Name = "ClientMI";
            this.ClientMI.Size = new System.Drawing.Size(168, 22);
            this.ClientMI.Tag = "ClientDataMI";
            this.ClientMI.Text = "Client -Daten";
            this.ClientMI.Click += new System.EventHandler(this.ClientMI_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(165, 6);
            // 
            // ExitMI
            // 
            this.ExitMI.Name = "ExitMI";
            this.ExitMI.Size = new System.Drawing.Size(168, 22);
            this.ExitMI.Tag = "ExitMI";
            this.ExitMI.Text = "Beenden";
            this.ExitMI.Click += new System.EventHandler(this.ExitMI_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.speichernToolStripButton});
            this.toolStrip1.Location = new System.Drawing.Point(0, 24);
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Size = new System.Drawing.Size(634, 25);
            this.toolStrip1.TabIndex = 1;
            this.toolStrip1.Text = "toolStrip1";
            // 
            // speichernToolStripButton
            // 
            this.speichernToolStripButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.speichernToolStripButton.Image = ((System.Drawing.Image)(resources.GetObject("speichernToolStripButton.Image")));
            this.speichernToolStripButton.ImageTransparentColor = System.Drawing.Color.Magenta;
            this.speichernToolStripButton.Name = "speichernToolStripButton";
            this.speichernToolStripButton.Size = new System.Drawing.Size(23, 22);
            this.speichernToolStripButton.Text = "&Speichern";
            this.speichernToolStripButton.Click += new System.EventHandler(this.speichernToolStripButton_Click);
            // 
            // ImageList
            // 
            this.ImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ImageList.ImageStream")));
            this.ImageList.TransparentColor = System.Drawing.Color.Teal;
            this.ImageList.Images.SetKeyName(0, "");
            this.ImageList.Images.SetKeyName(1, "");
            this.ImageList.Images.SetKeyName(2, "");
            this.ImageList.Images.SetKeyName(3, "");
            this.ImageList.Images.SetKeyName(4, "");
            this.ImageList.Images.SetKeyName(5, "");
            this.ImageList.Images.SetKeyName(6, "");
            this.ImageList.Images.SetKeyName(7, "");
            this.ImageList.Images.SetKeyName(8, "");
            this.ImageList.Images.SetKeyName(9, "");
            this.ImageList.Images.SetKeyName(10, "");
            this.ImageList.Images.SetKeyName(11, "");
            this.ImageList.Images.SetKeyName(12, "");
            // 
            // c1FG3
            // 
            this.c1FG3.ColumnInfo = "2,1,0,0,0,85,Columns:";
            this.c1FG3.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1FG3.ExtendLastCol = true;
            this.c1FG3.Location = new System.Drawing.Point(0, 49);
            this.c1FG3.Name = "c1FG3";
            this.c1FG3.Rows.Count = 13;
            this.c1FG3.Rows.DefaultSize = 17;
            this.c1FG3.Size = new System.Drawing.Size(634, 594);
            this.c1FG3.TabIndex = 9;
            this.c1FG3.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG3_BeforeEdit);
            this.c1FG3.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG3_AfterEdit);
            this.c1FG3.CellButtonClick += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG3_CellButtonClick);
            this.c1FG3.SetupEditor += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG3_SetupEditor);
            this.c1FG3.OwnerDrawCell += new C1.Win.C1FlexGrid.OwnerDrawCellEventHandler(this.c1FG3_OwnerDrawCell);
            // 
            // GeneralConfiguration
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(634, 643);
            this.Controls.Add(this.c1FG3);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "GeneralConfiguration";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "Res=FRM_GENERAL";
            this.Text = "GeneralConfiguration";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GeneralConfiguration_FormClosing);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1FG3)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #region CONSTRUCTOR

        /// <summary>
        /// Culture used for texts and help; replaced by the new default locale after a save that
        /// changes it.
        /// </summary>
        private String m_CultureString = "de";                                    // Sprache
        /// <summary>
        /// AfterEdit, BeforeEdit and CellButtonClick all branch on this value, so each view method
        /// must set it after loading the grid.
        /// </summary>
        private short m_ProjectMode = -1;                                         // -1=unbekannt,0=Projectmode,1=Generalmode,2=Client
        /// <summary>
        /// contructor - setzt das Form-Image und setzt alle Bestandteile in übersetzte Sprache
        /// </summary>
        /// <param name="CultureString">Sprache (de,en,fr,it)</param>
        /// <param name="cnfData">Projekt-Konfig</param>
        /// <param name="cnf">OPCXMLDA-Konfig</param>
        public GeneralConfiguration(String CultureString, CONFIG cnfData, MSICONFIGSTRUCT cnf)
        {
            // The configurations are stored before anything else because InitChangedConfig,
            // InitChangedProject and the general view read them below.
            m_Cnf = cnf;
            m_cnfData = cnfData;
            m_CultureString = CultureString;
            this.InitializeComponent();
            try
            {
                // Wait cursor for the load; it is reset after the try block, so a failure still
                // restores the default cursor.
                this.Cursor = Cursors.WaitCursor;
                // Helpsystem
                helpProvider1.HelpNamespace = Application.StartupPath + MSIFILES.HELP(CONSTANTS.GetSwType(), m_CultureString);
                // Sprachfile initialisieren
                res = new PELRAVELResources(m_CultureString);
                // Formulartexte umsetzen
                res.ChangeTextInForm(this);
                // Both working copies are built before any view is shown, since an edit in any
                // view writes into them; the general view loaded next is the one the form opens
                // with.
                InitChangedConfig();
                InitChangedProject();
                InitListViewForGeneralData();

                // no client data for OPC only
                if ((CONSTANTS.GetSwType() == "MSIOPCSERVER_RENNEDOR_X")
                    || (CONSTANTS.GetSwType() == "MSIOPCSERVER_X"))
                {
                    // For these two software types the client menu is hidden, so the client view
                    // and its server-selection button can't be reached.
                    this.ClientMI.Visible = false;
                }
            }
            catch (Exception exp)
            {
                // A failure while loading only shows its message; the constructor still completes
                // and the form opens with whatever was loaded.
                MessageBox.Show(exp.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        #endregion

        #region PROJECT
        /// <summary>
        /// Standardmode
        /// </summary>
        private void InitListViewForProjectData()
        {
            // Unlike the general and client views, this one leaves the save buttons and the draw
            // mode as they were.
            cfgFG3 = new ConfigFG(c1FG3, m_CultureString);
            m_dtXML = cfgFG3.SetProjectDataToGrid(m_cnfData);

            m_ProjectMode = 0;
		}
        #endregion

        #region GENERAL
        /// <summary>
        /// Initialisierung der Liste mit den allgemeinen-Daten
        /// </summary>
        private void InitListViewForGeneralData()
        {
            //
            SaveMI.Enabled = false;
            // Showing a view disables saving until the next edit, but the change flags stay set,
            // so edits made in another view are still written by a later save or offered on
            // closing.
            speichernToolStripButton.Enabled = false;
            //
            cfgFG3 = new ConfigFG(c1FG3, m_CultureString);
            // The general view is filled from the server configuration, not from the project copy,
            // even though general edits are written into both.
            m_dtXML2 = cfgFG3.SetGeneralDataToGrid(m_Cnf.CnfConfig);

            m_ProjectMode = 1;

            // Owner drawing lets c1FG3_OwnerDrawCell show password rows as stars; nothing here
            // switches it back off, so it stays on for the other views too.
            c1FG3.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
        }
        #endregion

        #region CLIENT
        /// <summary>
        /// Client-Modus
        /// </summary>
        private void InitListViewForClientData()
        {
            //
            SaveMI.Enabled = false;
            speichernToolStripButton.Enabled = false;
            //
            cfgFG3 = new ConfigFG(c1FG3, m_CultureString);
            // The client view is loaded by the project name alone.
            m_dtXML2 = cfgFG3.SetClientDataToGrid(m_cnfData.szName);
            m_ProjectMode = 2;
        }

        #endregion
        /// <summary>
        /// Ereignis, wenn eine Editierung im Grid rausgeht
        /// </summary>
        /// <param name="sender">Source</param>
        /// <param name="e">row,col</param>
        private void c1FG3_AfterEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            // The edited row is not used to pick a field: each mode reads its own fixed rows, and
            // the general branch reuses row as a moving cursor.
            Int32 row = e.Row;
            // Every branch re-reads the whole active view rather than just the edited cell; a
            // conversion error stops the read part way and shows a message, leaving the fields
            // read so far updated but the change flag unset.
            try
            {
                // Wenn der ProjectMode und es XML2 ist, dann die Änderung in allgemeine Daten speichern
                // Projekt wurde geändert
                if (m_ProjectMode == 0)
                {
                    // Project rows 1 to 9 hold the name, the author and the seven directories in
                    // this fixed order.
                    this.m_ChangedData.szName = Convert.ToString(c1FG3[1, 1]);
                    this.m_ChangedData.szAuthor = Convert.ToString(c1FG3[2, 1]);
                    this.m_ChangedData.szBaseDir = Convert.ToString(c1FG3[3, 1]);
                    this.m_ChangedData.szDataDir = Convert.ToString(c1FG3[4, 1]);
                    this.m_ChangedData.szHisDir = Convert.ToString(c1FG3[5, 1]);
                    this.m_ChangedData.szAlrDir = Convert.ToString(c1FG3[6, 1]);
                    this.m_ChangedData.szBatchDir = Convert.ToString(c1FG3[7, 1]);
                    this.m_ChangedData.szRepDir = Convert.ToString(c1FG3[8, 1]);
                    this.m_ChangedData.szPicDir = Convert.ToString(c1FG3[9, 1]);
                    // The edit time is stamped on every project edit, even when the text is
                    // unchanged.
                    this.m_ChangedData.dtUpdate = DateTime.Now;
                    m_bProjectChanged = true;
                    this.SaveMI.Enabled = true;
                    this.speichernToolStripButton.Enabled = true;
                }
                else
                    // Wenn der GeneralMode und es XML2 ist, dann die Änderung in allgemeine Daten speichern
                    if (m_ProjectMode == 1)
                    {
                        // Bit mask for the debug output mode, built from four check boxes further
                        // down.
                        short cfg = 0;      // CONFIG-wert
                        // The general rows are read strictly top to bottom by incrementing row,
                        // starting at row 1, so this order has to match the layout of the
                        // general-data grid (ConfigFG.SetGeneralDataToGrid) exactly. Inserting,
                        // removing or swapping a row there shifts every value read below it into
                        // the wrong setting.
                        row = 1;
                        // Cell range of the next row, taken before row is advanced so that its
                        // style's combo list and user data belong to the same cell as the value
                        // read.
                        C1.Win.C1FlexGrid.CellRange range;
                        // allgemeine Daten wurden geändert
                        m_ChangedConfig.OPCServerType = Convert.ToString(this.c1FG3[row++, 1]);
                        m_ChangedData.OPCServerType = this.m_ChangedConfig.OPCServerType;
                        range = this.c1FG3.GetCellRange(row, 1, row, 1);
                        // Combo rows hold display text; GetValueFromComboList maps it back to the
                        // number at the same position in the style's user data before the byte
                        // conversion.
                        m_ChangedConfig.Testmode = Convert.ToByte(GetValueFromComboList("TESTMODE", range.Style.ComboList.Trim(), range.Style.UserData, c1FG3[row++, 1]));
                        m_ChangedData.Testmode = m_ChangedConfig.Testmode;
                        // Each general setting is stored in both copies, so a save writes it to
                        // the server settings and to the project.
                        m_ChangedConfig.DefaultLocale = Convert.ToString(this.c1FG3[row++, 1]);
                        m_ChangedData.DefaultLocale = this.m_ChangedConfig.DefaultLocale;
                        m_ChangedConfig.Locale2 = Convert.ToString(this.c1FG3[row++, 1]);
                        m_ChangedData.Locale2 = this.m_ChangedConfig.Locale2;
                        m_ChangedConfig.Locale3 = Convert.ToString(this.c1FG3[row++, 1]);
                        m_ChangedData.Locale3 = this.m_ChangedConfig.Locale3;
                        m_ChangedConfig.Locale4 = Convert.ToString(this.c1FG3[row++, 1]);
                        m_ChangedData.Locale4 = this.m_ChangedConfig.Locale4;
                        m_ChangedConfig.Separator = Convert.ToString(this.c1FG3[row++, 1]);
                        m_ChangedData.Separator = this.m_ChangedConfig.Separator;
                        range = this.c1FG3.GetCellRange(row, 1, row, 1);
                        // DbFormat and HisMode are mapped the same way as the test mode, then
                        // converted to Int32 and UInt32.
                        m_ChangedConfig.DbFormat = Convert.ToInt32(GetValueFromComboList("DBFORMAT", range.Style.ComboList.Trim(), range.Style.UserData, c1FG3[row++, 1]));
                        m_ChangedData.DbFormat = m_ChangedConfig.DbFormat;
                        range = this.c1FG3.GetCellRange(row, 1, row, 1);
                        m_ChangedConfig.HisMode = Convert.ToUInt32(GetValueFromComboList("HISMODE", range.Style.ComboList.Trim(), range.Style.UserData, c1FG3[row++, 1]));
                        m_ChangedData.HisMode = m_ChangedConfig.HisMode;
                        // Check-box rows are read with GetCellCheck rather than the cell value;
                        // anything other than Checked counts as false.
                        m_ChangedConfig.ReadOptimationModbus = (this.c1FG3.GetCellCheck(row++, 1) == C1.Win.C1FlexGrid.CheckEnum.Checked);
                        m_ChangedData.ReadOptimationModbus = this.m_ChangedConfig.ReadOptimationModbus;
                        // Example: with Enable and Console checked and the other two clear, cfg
                        // becomes 1 + 4 = 5.
                        if (this.c1FG3.GetCellCheck(row++, 1) == C1.Win.C1FlexGrid.CheckEnum.Checked)     // Enable
                            cfg += 1;
                        if (this.c1FG3.GetCellCheck(row++, 1) == C1.Win.C1FlexGrid.CheckEnum.Checked)     // File enable
                            cfg += 2;
                        if (this.c1FG3.GetCellCheck(row++, 1) == C1.Win.C1FlexGrid.CheckEnum.Checked)     // Console enable
                            cfg += 4;
                        if (this.c1FG3.GetCellCheck(row++, 1) == C1.Win.C1FlexGrid.CheckEnum.Checked)     // MessageBox enable
                            cfg += 8;
                        m_ChangedConfig.DebugOutputMode = cfg;
                        m_ChangedData.DebugOutputMode = this.m_ChangedConfig.DebugOutputMode;
                        m_ChangedConfig.DebugFileName = Convert.ToString(this.c1FG3[row++, 1]);
                        m_ChangedData.DebugFileName = this.m_ChangedConfig.DebugFileName;
                        if (this.c1FG3.GetCellCheck(row++, 1) == C1.Win.C1FlexGrid.CheckEnum.Checked)    // Append file
                        {
                            m_ChangedConfig.AppendToDebugFile = true;
                        }
                        else
                        {
                            m_ChangedConfig.AppendToDebugFile = false;
                        }
                        m_ChangedData.AppendToDebugFile = this.m_ChangedConfig.AppendToDebugFile;
                        // One update time is shared by both copies.
                        m_ChangedConfig.dtUpdate = DateTime.Now;
                        m_ChangedData.dtUpdate = this.m_ChangedConfig.dtUpdate;
                        // An empty SleepAfterRead cell is set to -1 in the grid itself before the
                        // conversion, so the shown value matches the stored one.
                        if ((c1FG3[row, 1] == null) || (c1FG3[row, 1].GetType() == typeof(DBNull)))
                            c1FG3[row, 1] = -1;
                        m_ChangedConfig.SleepAfterRead = System.Convert.ToInt32(this.c1FG3[row++, 1]);
                        m_ChangedData.SleepAfterRead = this.m_ChangedConfig.SleepAfterRead;
                        // Same for DeviceRetryTime with a default of 120; a value outside the
                        // Int16 range throws and ends the update.
                        if ((c1FG3[row, 1] == null) || (c1FG3[row, 1].GetType() == typeof(DBNull)))
                            c1FG3[row, 1] = 120;
                        m_ChangedConfig.DeviceRetryTime = System.Convert.ToInt16(this.c1FG3[row++, 1]);
                        m_ChangedData.DeviceRetryTime = this.m_ChangedConfig.DeviceRetryTime;
                        if (this.c1FG3.GetCellCheck(row++, 1) == C1.Win.C1FlexGrid.CheckEnum.Checked)     // DisableHighResClock
                        {
                            m_ChangedConfig.DisableHighResClock = true;
                        }
                        else
                        {
                            m_ChangedConfig.DisableHighResClock = false;
                        }
                        m_ChangedData.DisableHighResClock = this.m_ChangedConfig.DisableHighResClock;
                        // No default is filled in here: a null cell converts to 0, while a DBNull
                        // value throws.
                        m_ChangedConfig.TestModeDelay = System.Convert.ToInt32(this.c1FG3[row++, 1]);
                        m_ChangedData.TestModeDelay = this.m_ChangedConfig.TestModeDelay;
                        m_ChangedConfig.StartupApplication = Convert.ToString(this.c1FG3[row++, 1]);
                        m_ChangedData.StartupApplication = this.m_ChangedConfig.StartupApplication;
                        m_ChangedConfig.SqlServer = Convert.ToString(this.c1FG3[row++, 1]);
                        m_ChangedData.SqlServer = this.m_ChangedConfig.SqlServer;
                        m_ChangedConfig.SqlSecurity = Convert.ToString(this.c1FG3[row++, 1]);
                        m_ChangedData.SqlSecurity = this.m_ChangedConfig.SqlSecurity;
                        m_ChangedConfig.SqlUserInstance = Convert.ToString(this.c1FG3[row++, 1]);
                        m_ChangedData.SqlUserInstance = this.m_ChangedConfig.SqlUserInstance;
                        m_ChangedConfig.SqlTimeout = Convert.ToString(this.c1FG3[row++, 1]);
                        m_ChangedData.SqlTimeout = this.m_ChangedConfig.SqlTimeout;

                        // Password
                        // The password levels (send value, alarm acknowledge, configuration, exit)
                        // are stored in the combo as text. Each is turned back into its number
                        // through the style's user data, and then into a user right. A cast
                        // failure here ends the whole update in the catch below.
                        range = this.c1FG3.GetCellRange(row, 1, row, 1);
                        m_ChangedConfig.SendVal = UserAccountClass.GetUserRightFromIntval((Int32)GetValueFromComboList("Password", range.Style.ComboList.Trim(), range.Style.UserData, c1FG3[row++, 1]));
                        m_ChangedData.SendVal = m_ChangedConfig.SendVal;
                        range = this.c1FG3.GetCellRange(row, 1, row, 1);
                        m_ChangedConfig.AlarmAck = UserAccountClass.GetUserRightFromIntval((Int32)GetValueFromComboList("Password", range.Style.ComboList.Trim(), range.Style.UserData, c1FG3[row++, 1]));
                        m_ChangedData.AlarmAck = m_ChangedConfig.AlarmAck;
                        range = this.c1FG3.GetCellRange(row, 1, row, 1);
                        m_ChangedConfig.Config = UserAccountClass.GetUserRightFromIntval((Int32)GetValueFromComboList("Password", range.Style.ComboList.Trim(), range.Style.UserData, c1FG3[row++, 1]));
                        m_ChangedData.Config = m_ChangedConfig.Config;
                        range = this.c1FG3.GetCellRange(row, 1, row, 1);
                        m_ChangedConfig.Exit = UserAccountClass.GetUserRightFromIntval((Int32)GetValueFromComboList("Password", range.Style.ComboList.Trim(), range.Style.UserData, c1FG3[row++, 1]));
                        m_ChangedData.Exit = m_ChangedConfig.Exit;
                        // Convert.ToString turns an empty cell into an empty string, so the Trim
                        // on each password row below never sees null.
                        m_ChangedConfig.User1 = Convert.ToString(this.c1FG3[row++, 1]);
                        m_ChangedData.User1 = this.m_ChangedConfig.User1;
                        m_ChangedConfig.PW_User1 = Convert.ToString(this.c1FG3[row++, 1]);
                        m_ChangedConfig.PW_User1 = m_ChangedConfig.PW_User1.Trim();
                        m_ChangedData.PW_User1 = this.m_ChangedConfig.PW_User1;
                        m_ChangedConfig.User2 = Convert.ToString(this.c1FG3[row++, 1]);
                        m_ChangedData.User2 = this.m_ChangedConfig.User2;
                        m_ChangedConfig.PW_User2 = Convert.ToString(this.c1FG3[row++, 1]);
                        m_ChangedConfig.PW_User2 = m_ChangedConfig.PW_User2.Trim();
                        m_ChangedData.PW_User2 = this.m_ChangedConfig.PW_User2;
                        m_ChangedConfig.User3 = Convert.ToString(this.c1FG3[row++, 1]);
                        m_ChangedData.User3 = this.m_ChangedConfig.User3;
                        m_ChangedConfig.PW_User3 = Convert.ToString(this.c1FG3[row++, 1]);
                        m_ChangedConfig.PW_User3 = m_ChangedConfig.PW_User3.Trim();
                        m_ChangedData.PW_User3 = this.m_ChangedConfig.PW_User3;

                        // The last two rows decide whether the menu and the tool strip are
                        // visible.
                        if (this.c1FG3.GetCellCheck(row++, 1) == C1.Win.C1FlexGrid.CheckEnum.Checked)     // Menu visible
                        {
                            m_ChangedConfig.MenuVisible = true;
                        }
                        else
                        {
                            m_ChangedConfig.MenuVisible = false;
                        }
                        m_ChangedData.MenuVisible = this.m_ChangedConfig.MenuVisible;
                        if (this.c1FG3.GetCellCheck(row++, 1) == C1.Win.C1FlexGrid.CheckEnum.Checked)     // ToolStrip visible
                        {
                            m_ChangedConfig.ToolStripVisible = true;
                        }
                        else
                        {
                            m_ChangedConfig.ToolStripVisible = false;
                        }
                        m_ChangedData.ToolStripVisible = this.m_ChangedConfig.ToolStripVisible;


                        // Both flags are set because every general setting was copied into both
                        // working copies above.
                        m_bConfigChanged = true;
                        m_bProjectChanged = true;

                        this.SaveMI.Enabled = true;
                        this.speichernToolStripButton.Enabled = true;
                    }

                    else
                        // Wenn der ClientMode und es XML2 ist, dann die Änderung in allgemeine Daten speichern
                        if (m_ProjectMode == 2)
                        {
                            //
                            m_ChangedClientData = new GENERALDATACONFIG();
                            //
                            this.m_ChangedClientData.szStartApplication = Convert.ToString(this.c1FG3[1, 1]);
                            // Client rows: 1 start application, 2 edit-menu check box, 3 server
                            // ProgID or URL, 4 machine name.
                            if (this.c1FG3.GetCellCheck(2, 1) == C1.Win.C1FlexGrid.CheckEnum.Checked)     // Edit-Menu sichtbar?
                            {
                                this.m_ChangedClientData.bEditMI_Visible = true;
                            }
                            else
                            {
                                this.m_ChangedClientData.bEditMI_Visible = false;
                            }
                            // Rows 3 and 4 are the cells that c1FG3_CellButtonClick fills from the
                            // chosen server.
                            this.m_ChangedClientData.ProgID_URL = Convert.ToString(this.c1FG3[3, 1]);
                            this.m_ChangedClientData.MachineName = Convert.ToString(this.c1FG3[4, 1]);
                            m_bClientDataChanged = true;
                            this.SaveMI.Enabled = true;
                            this.speichernToolStripButton.Enabled = true;

                        }
            }
            catch (Exception exp)
            {
                MessageBox.Show(exp.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
        }

        /// <summary>
        /// Maps a combo's display text back to its stored number: comboList is the '|'-separated
        /// text list of the cell style and data an Int32 array in the same order, and the first
        /// entry whose trimmed text equals the trimmed cell text gives the number at its index.
        /// Example: comboList "Off|On", data {0, 1} and cell "On" return 1.
        /// </summary>
        private Object GetValueFromComboList(String colName, String comboList, Object data, Object cellValue)
        {
            Object cell = cellValue;
            // A combo list of "|..." has no choices to map, so the cell value is passed back
            // unchanged.
            String[] comboA = comboList.Split('|');
            Int32[] dataA = { 0 };
            // 
            if (comboList.Trim() == "|...")
                return cellValue;

            // A cell that already holds a non-string value is returned as it is; a null cell value
            // throws here.
            if (cellValue.GetType() != typeof(String))
                return cell;

            // Without user data only the number 0 is available, so only the first list entry can
            // match.
            if (data != null)
                dataA = (Int32[])data;
            // The loop stops at the shorter of the two arrays; text that matches nothing comes
            // back as the string itself, and for non-numeric text the caller's numeric conversion
            // then throws.
            for (int i = 0; (i < comboA.Length) && (i < dataA.Length); i++)
            {
                if (comboA[i].Trim().CompareTo(((String)cellValue).Trim()) == 0)
                {
                    cell = dataA[i];
                    break;
                }
            }
            return cell;
        }

        /// <summary>
        /// Writes each flagged part to the configuration file in turn: server settings, project
        /// data, client data. Each part opens the file anew through its own ProgramConfig and
        /// clears its flag only when the open succeeds, so a part that couldn't be opened stays
        /// pending and is offered again on closing. The save buttons are disabled at the end either
        /// way.
        /// </summary>
        private void SaveChanges()
        {
            // prüfen ob config alleine geändert wurde
            if (this.m_bConfigChanged == true)
            {
                ProgramConfig cnf = new ProgramConfig();
                if (cnf.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())) == true)
                {
                    cnf.ChangeConfiguration(this.m_ChangedConfig);
                    cnf.Update();
                    this.m_bConfigChanged = false;
                    ConfigChanged = true;
                    // Sprachwechsel?
                    if (this.m_ChangedConfig.DefaultLocale != this.m_CultureString)
                    {
                        // A new default locale switches the form's language at once: the resources
                        // are reloaded, all texts retranslated and the general view rebuilt, which
                        // also makes it the active view.
                        this.m_CultureString = this.m_ChangedConfig.DefaultLocale;
                        LanguageChanged = true;
                        // Sprachfile initialisieren
                        res = new PELRAVELResources(this.m_CultureString);
                        // Formulartexte umsetzen
                        res.ChangeTextInForm(this);

                        InitListViewForGeneralData();
                    }
                }
            }

            // prüfen ob Project alleine geändert wurde
            if (this.m_bProjectChanged == true)
            {
                // After a general edit this block runs too, so the file is opened and updated a
                // second time with the project copy.
                ProgramConfig cnf = new ProgramConfig();
                if (cnf.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())) == true)
                {
                    cnf.ChangeProject(this.m_ChangedData);
                    cnf.Update();
                    this.m_bProjectChanged = false;
                    ConfigChanged = true;
                }
            }

            // prüfen ob ClientData geändert wurde
            if (this.m_bClientDataChanged == true)
            {
                ProgramConfig cnf = new ProgramConfig();
                if (cnf.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())) == true)
                {
                    cnf.ChangeClientData(this.m_ChangedClientData);
                    cnf.Update();
                    this.m_bClientDataChanged = false;
                    ConfigChanged = true;
                }
            }
            this.SaveMI.Enabled = false;
            this.speichernToolStripButton.Enabled = false;
        }

        /// <summary>
        /// Row 1 is read-only in the project and general views, where it holds the project name and
        /// the server type, and editable only in the client view.
        /// </summary>
        private void c1FG3_BeforeEdit(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            Int32 row = e.Row;
            if ((row == 1) && (m_ProjectMode != 2))     // clientname nicht editierbar
            {
                e.Cancel = true;
                return;
            }
        }

        /// <summary>
        /// Menu item and tool button save the same way.
        /// </summary>
        private void SaveMI_Click(object sender, EventArgs e)
        {
            SaveChanges();
        }

        private void speichernToolStripButton_Click(object sender, EventArgs e)
        {
            SaveChanges();
        }

        /// <summary>
        /// The three menu items switch the grid to the matching view; pending changes in the
        /// working copies are kept.
        /// </summary>
        private void GeneralDataMI_Click(object sender, EventArgs e)
        {
            InitListViewForGeneralData();
        }

        private void ProjectDataMI_Click(object sender, EventArgs e)
        {
            InitListViewForProjectData();
        }

        private void ClientMI_Click(object sender, EventArgs e)
        {
            InitListViewForClientData();
        }



        /// <summary>
        /// Cell buttons act only in the client view; they open a server selection limited to OPC DA
        /// 3.0 servers.
        /// </summary>
        private void c1FG3_CellButtonClick(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            if (m_ProjectMode != 2)
            {
                e.Cancel = true;
                return;
            }
            this.Cursor = Cursors.WaitCursor;
            try
            {
                SelectServerDlg dlg = new SelectServerDlg(m_CultureString);
                Opc.Server server = dlg.ShowDialog(Opc.Specification.COM_DA_30);

                // save the server to the configuration.
                if (server != null)
                {
                    // Only servers addressed with the opcda scheme are accepted: the URL path goes
                    // into the clicked cell and the host name into the row below, with "localhost"
                    // when the URL has no host.
                    if (server.Url.Scheme == "opcda")
                    {
                        this.c1FG3[e.Row,e.Col] = server.Url.Path;
                        if ((server.Url.HostName != null) && (server.Url.HostName.Trim() != ""))
                            this.c1FG3[e.Row + 1, e.Col] = server.Url.HostName;
                        else
                            this.c1FG3[e.Row + 1, e.Col] = "localhost";
                        
                    }
                    else
                    {
                        MessageBox.Show(res.GetString("WRONG_OPCTYPE"), "Info", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            catch
            {
            }
            // Any exception from the dialog is ignored and leaves the cells as they were; the
            // cursor is reset in every case.
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Exit goes through Close so the closing handler still asks about unsaved changes.
        /// </summary>
        private void ExitMI_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void GeneralConfiguration_FormClosing(object sender, FormClosingEventArgs e)
        {
            // If any flag is set the user is asked about saving; answering No closes the form and
            // the working copies are dropped.
            if ((m_bProjectChanged) || (m_bClientDataChanged) || (m_bConfigChanged))
            {
                DialogResult result = MessageBox.Show(res.GetString("MSG_SAVEDBONCLOSE"), res.GetString("MSG_SAFETY"), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.Yes)
                {
                    SaveChanges();
                }
            }
        }

        /// <summary>
        /// Copies every general setting field by field from the server configuration into a fresh
        /// working copy, so edits change the copy and not m_Cnf.CnfConfig until a save.
        /// </summary>
        private void InitChangedConfig()
        {
            m_ChangedConfig = new CONFIGSERVER();
            m_ChangedConfig.AppendToDebugFile = m_Cnf.CnfConfig.AppendToDebugFile;
            m_ChangedConfig.DbFormat = m_Cnf.CnfConfig.DbFormat;
            m_ChangedConfig.DebugFileName = m_Cnf.CnfConfig.DebugFileName;
            m_ChangedConfig.DebugOutputMode = m_Cnf.CnfConfig.DebugOutputMode;
            m_ChangedConfig.DefaultLocale = m_Cnf.CnfConfig.DefaultLocale;
            m_ChangedConfig.dtUpdate = m_Cnf.CnfConfig.dtUpdate;
            m_ChangedConfig.HisMode = m_Cnf.CnfConfig.HisMode;
            m_ChangedConfig.Locale2 = m_Cnf.CnfConfig.Locale2;
            m_ChangedConfig.Locale3 = m_Cnf.CnfConfig.Locale3;
            m_ChangedConfig.Locale4 = m_Cnf.CnfConfig.Locale4;
            m_ChangedConfig.OPCServerType = m_Cnf.CnfConfig.OPCServerType;
            m_ChangedConfig.ReadOptimationModbus = m_Cnf.CnfConfig.ReadOptimationModbus;
            m_ChangedConfig.Separator = m_Cnf.CnfConfig.Separator;
            m_ChangedConfig.SleepAfterRead = m_Cnf.CnfConfig.SleepAfterRead;
            m_ChangedConfig.DeviceRetryTime = m_Cnf.CnfConfig.DeviceRetryTime;
            m_ChangedConfig.DisableHighResClock = m_Cnf.CnfConfig.DisableHighResClock;
            m_ChangedConfig.SqlSecurity = m_Cnf.CnfConfig.SqlSecurity;
            m_ChangedConfig.SqlServer = m_Cnf.CnfConfig.SqlServer;
            m_ChangedConfig.SqlTimeout = m_Cnf.CnfConfig.SqlTimeout;
            m_ChangedConfig.SqlUserInstance = m_Cnf.CnfConfig.SqlUserInstance;
            m_ChangedConfig.StartupApplication = m_Cnf.CnfConfig.StartupApplication;
            m_ChangedConfig.Testmode = m_Cnf.CnfConfig.Testmode;
            m_ChangedConfig.TestModeDelay = m_Cnf.CnfConfig.TestModeDelay;
            m_ChangedConfig.SendVal = m_Cnf.CnfConfig.SendVal;
            m_ChangedConfig.AlarmAck = m_Cnf.CnfConfig.AlarmAck;
            // Password
            m_ChangedConfig.Config = m_Cnf.CnfConfig.Config;
            m_ChangedConfig.Exit = m_Cnf.CnfConfig.Exit;
            m_ChangedConfig.User1 = m_Cnf.CnfConfig.User1;
            m_ChangedConfig.PW_User1 = m_Cnf.CnfConfig.PW_User1;
            // The password fields ending in x are carried over here but never set from the grid,
            // so they are saved with their loaded values.
            m_ChangedConfig.PW_User1x = m_Cnf.CnfConfig.PW_User1x;
            m_ChangedConfig.User2 = m_Cnf.CnfConfig.User2;
            m_ChangedConfig.PW_User2 = m_Cnf.CnfConfig.PW_User2;
            m_ChangedConfig.PW_User2x = m_Cnf.CnfConfig.PW_User2x;
            m_ChangedConfig.User3 = m_Cnf.CnfConfig.User3;
            m_ChangedConfig.PW_User3 = m_Cnf.CnfConfig.PW_User3;
            m_ChangedConfig.PW_User3x = m_Cnf.CnfConfig.PW_User3x;
            m_ChangedConfig.MenuVisible = m_Cnf.CnfConfig.MenuVisible;
            m_ChangedConfig.ToolStripVisible = m_Cnf.CnfConfig.ToolStripVisible;
        }

        /// <summary>
        /// The directories always come from the project; the general settings come from the project
        /// only when it has both a default locale and a server type, otherwise from the server
        /// configuration.
        /// </summary>
        private void InitChangedProject()
        {
            m_ChangedData = new CONFIG();
            m_ChangedData.szAlrDir = m_cnfData.szAlrDir;
            m_ChangedData.szAuthor = m_cnfData.szAuthor;
            m_ChangedData.szBaseDir = m_cnfData.szBaseDir;
            m_ChangedData.szBatchDir = m_cnfData.szBatchDir;
            m_ChangedData.szDataDir = m_cnfData.szDataDir;
            m_ChangedData.szHisDir = m_cnfData.szHisDir;
            m_ChangedData.szName = m_cnfData.szName;
            m_ChangedData.szPicDir = m_cnfData.szPicDir;
            m_ChangedData.szRepDir = m_cnfData.szRepDir;

            // Example: a project with a default locale but an empty OPCServerType takes all its
            // general settings from the server configuration.
            if ((String.IsNullOrEmpty(m_cnfData.DefaultLocale) == true) || (String.IsNullOrEmpty(m_cnfData.OPCServerType) == true))
            {
                m_ChangedData.AppendToDebugFile = m_Cnf.CnfConfig.AppendToDebugFile;
                m_ChangedData.DbFormat = m_Cnf.CnfConfig.DbFormat;
                m_ChangedData.DebugFileName = m_Cnf.CnfConfig.DebugFileName;
                m_ChangedData.DebugOutputMode = m_Cnf.CnfConfig.DebugOutputMode;
                m_ChangedData.DefaultLocale = m_Cnf.CnfConfig.DefaultLocale;
                m_ChangedData.dtUpdate = m_Cnf.CnfConfig.dtUpdate;
                m_ChangedData.HisMode = m_Cnf.CnfConfig.HisMode;
                m_ChangedData.Locale2 = m_Cnf.CnfConfig.Locale2;
                m_ChangedData.Locale3 = m_Cnf.CnfConfig.Locale3;
                m_ChangedData.Locale4 = m_Cnf.CnfConfig.Locale4;
                m_ChangedData.OPCServerType = m_Cnf.CnfConfig.OPCServerType;
                m_ChangedData.ReadOptimationModbus = m_Cnf.CnfConfig.ReadOptimationModbus;
                m_ChangedData.Separator = m_Cnf.CnfConfig.Separator;
                m_ChangedData.SleepAfterRead = m_Cnf.CnfConfig.SleepAfterRead;
                m_ChangedData.DeviceRetryTime = m_Cnf.CnfConfig.DeviceRetryTime;
                m_ChangedData.DisableHighResClock = m_Cnf.CnfConfig.DisableHighResClock;
                m_ChangedData.SqlSecurity = m_Cnf.CnfConfig.SqlSecurity;
                m_ChangedData.SqlServer = m_Cnf.CnfConfig.SqlServer;
                m_ChangedData.SqlTimeout = m_Cnf.CnfConfig.SqlTimeout;
                m_ChangedData.SqlUserInstance = m_Cnf.CnfConfig.SqlUserInstance;
                m_ChangedData.StartupApplication = m_Cnf.CnfConfig.StartupApplication;
                m_ChangedData.Testmode = m_Cnf.CnfConfig.Testmode;
                m_ChangedData.TestModeDelay = m_Cnf.CnfConfig.TestModeDelay;
                m_ChangedData.SendVal = m_Cnf.CnfConfig.SendVal;
                m_ChangedData.AlarmAck = m_Cnf.CnfConfig.AlarmAck;
                m_ChangedData.Config = m_Cnf.CnfConfig.Config;
                m_ChangedData.Exit = m_Cnf.CnfConfig.Exit;
                m_ChangedData.User1 = m_Cnf.CnfConfig.User1;
                m_ChangedData.PW_User1 = m_Cnf.CnfConfig.PW_User1;
                m_ChangedData.PW_User1x = m_Cnf.CnfConfig.PW_User1x;
                m_ChangedData.User2 = m_Cnf.CnfConfig.User2;
                m_ChangedData.PW_User2 = m_Cnf.CnfConfig.PW_User2;
                m_ChangedData.PW_User2x = m_Cnf.CnfConfig.PW_User2x;
                m_ChangedData.User3 = m_Cnf.CnfConfig.User3;
                m_ChangedData.PW_User3 = m_Cnf.CnfConfig.PW_User3;
                m_ChangedData.PW_User3x = m_Cnf.CnfConfig.PW_User3x;
                m_ChangedData.MenuVisible = m_Cnf.CnfConfig.MenuVisible;
                m_ChangedData.ToolStripVisible = m_Cnf.CnfConfig.ToolStripVisible;
            }
            else
            {
                m_ChangedData.AppendToDebugFile = m_cnfData.AppendToDebugFile;
                m_ChangedData.DbFormat = m_cnfData.DbFormat;
                m_ChangedData.DebugFileName = m_cnfData.DebugFileName;
                m_ChangedData.DebugOutputMode = m_cnfData.DebugOutputMode;
                m_ChangedData.DefaultLocale = m_cnfData.DefaultLocale;
                m_ChangedData.dtUpdate = m_cnfData.dtUpdate;
                m_ChangedData.HisMode = m_cnfData.HisMode;
                m_ChangedData.Locale2 = m_cnfData.Locale2;
                m_ChangedData.Locale3 = m_cnfData.Locale3;
                m_ChangedData.Locale4 = m_cnfData.Locale4;
                m_ChangedData.OPCServerType = m_cnfData.OPCServerType;
                m_ChangedData.ReadOptimationModbus = m_cnfData.ReadOptimationModbus;
                m_ChangedData.Separator = m_cnfData.Separator;
                m_ChangedData.SleepAfterRead = m_cnfData.SleepAfterRead;
                m_ChangedData.DeviceRetryTime = m_cnfData.DeviceRetryTime;
                m_ChangedData.DisableHighResClock = m_cnfData.DisableHighResClock;
                m_ChangedData.SqlSecurity = m_cnfData.SqlSecurity;
                m_ChangedData.SqlServer = m_cnfData.SqlServer;
                m_ChangedData.SqlTimeout = m_cnfData.SqlTimeout;
                m_ChangedData.SqlUserInstance = m_cnfData.SqlUserInstance;
                m_ChangedData.StartupApplication = m_cnfData.StartupApplication;
                m_ChangedData.Testmode = m_cnfData.Testmode;
                m_ChangedData.TestModeDelay = m_cnfData.TestModeDelay;
                m_ChangedData.SendVal = m_cnfData.SendVal;
                m_ChangedData.AlarmAck = m_cnfData.AlarmAck;
                m_ChangedData.Config = m_cnfData.Config;
                m_ChangedData.Exit = m_cnfData.Exit;
                m_ChangedData.User1 = m_cnfData.User1;
                m_ChangedData.PW_User1 = m_cnfData.PW_User1;
                m_ChangedData.PW_User1x = m_cnfData.PW_User1x;
                m_ChangedData.User2 = m_cnfData.User2;
                m_ChangedData.PW_User2 = m_cnfData.PW_User2;
                m_ChangedData.PW_User2x = m_cnfData.PW_User2x;
                m_ChangedData.User3 = m_cnfData.User3;
                m_ChangedData.PW_User3 = m_cnfData.PW_User3;
                m_ChangedData.PW_User3x = m_cnfData.PW_User3x;
                m_ChangedData.MenuVisible = m_cnfData.MenuVisible;
                m_ChangedData.ToolStripVisible = m_cnfData.ToolStripVisible;
            }
        }

        /// <summary>
        /// Passwort-Eingabe maskieren
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void c1FG3_SetupEditor(object sender, C1.Win.C1FlexGrid.RowColEventArgs e)
        {
            // Rows whose user data is the string "Password" get a masked editor limited to 10
            // characters; every other row gets no mask and a limit of 32767. Both properties are
            // set on each call so a password row's settings don't remain for the next cell using
            // the same editor.
            TextBox tb = this.c1FG3.Editor as TextBox;
            if (tb != null)
            {
                tb.MaxLength = 32767;
                if ((c1FG3.Rows[e.Row].UserData == null) || (c1FG3.Rows[e.Row].UserData.GetType() != typeof(String)))
                {
                    tb.PasswordChar = '\0';
                }
                else if((String)c1FG3.Rows[e.Row].UserData=="Password")
                {
                    tb.MaxLength = 10;
                    tb.PasswordChar = '*';
                }
                else
                    tb.PasswordChar = '\0';
            }
        }
        /// <summary>
        /// Passwort als Sterne
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void c1FG3_OwnerDrawCell(object sender, C1.Win.C1FlexGrid.OwnerDrawCellEventArgs e)
        {
            // Only the drawn text changes, not the stored value: in password rows every non-fixed
            // cell shows one star per character, so "abc" is drawn as "***". Rows without string
            // user data are drawn normally.
            if ((c1FG3.Rows[e.Row].UserData == null) || (c1FG3.Rows[e.Row].UserData.GetType() != typeof(String)))
                return;

            if ((e.Col >= c1FG3.Cols.Fixed)&&((String)c1FG3.Rows[e.Row].UserData=="Password"))
            {
                e.Text=new string('*', e.Text.Length);
            }
        }
	}
}
