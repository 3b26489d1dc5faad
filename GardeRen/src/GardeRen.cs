/*
 * Hosts configuration editing as an MDI main window: it loads the program configuration, asks for
 * a login when the configuration requires one, and then opens a ConfigDesigner child while hiding
 * its own toolbar and menu. The culture first comes from a "/L=" argument and is then replaced by
 * the configured DefaultLocale. Whenever a child window closes, dlg_Closed reloads the
 * configuration, restores the toolbar and menu, and opens the other kind of child if the closing
 * one set its flag. A one-second timer writes the date and the last project name reported by a
 * child into the status bar. On closing, if the configured project name differs from the one seen
 * at start, a dialog picks the project to make active, and that choice is saved and logged.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using TordeVel;

namespace GardeRen
{
	/// <summary>
	/// Set up as an MDI container in InitializeComponent. The ConfigDesigner and ConfigListView
	/// children open inside it, and while one is open the main menu is detached and the toolbar
	/// hidden.
	/// </summary>
	public class GardeRen : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.MainMenu mainMenu1;
		private System.Windows.Forms.ToolBar toolBar1;
		/// <summary>
		/// Panels[0] shows the active project and Panels[1] the date and time. timer1_Tick rewrites
		/// both every second.
		/// </summary>
		public System.Windows.Forms.StatusBar statusBar1;
		private System.Windows.Forms.StatusBarPanel statusBarPath;
		private System.Windows.Forms.StatusBarPanel statusBarDate;
		private System.Windows.Forms.Timer timer1;
		private System.Windows.Forms.ToolBarButton Sep2;
		private System.Windows.Forms.ToolBarButton AboutTLB;
        private System.Windows.Forms.ImageList ToolBarImageList;
        private System.Windows.Forms.ToolBarButton DeviceViewTLB;
        private System.Windows.Forms.ToolBarButton ProjectViewTLB;
        private System.Windows.Forms.ToolBarButton Sep3;
        private System.Windows.Forms.ToolBarButton Sep4;
        /// <summary>
        /// Starts as "de", is overwritten by a "/L=" argument, and then by the configured
        /// DefaultLocale.
        /// </summary>
        private string m_CultureString = "de";
        /// <summary>
        /// Decided in the constructor. When it stays false, GardeRen_Load closes the form as soon
        /// as it loads.
        /// </summary>
        private bool m_RightToStart = false;
        private PELRAVELResources res = null;
        private MSICONFIGSTRUCT m_ConfigData;
        private CONFIG m_cnfData;
        private CONFIGSERVER m_cnfConfig;
        private System.Windows.Forms.ImageList imageListTV;
        private MenuItem FileMI;
        private MenuItem ExitMI;
        private MenuItem HelpMI;
        private MenuItem AboutMI;
        private HelpProvider helpProvider1;
        private MenuItem HlpContentMI;
        private MenuItem HlpIndexMI;
        private MenuItem HlpSearchMI;
        private MenuItem menuItem4;
        private MenuItem configMI;
        private MenuItem designerMI;
        private MenuItem explorerMI;
        private MenuItem LicenseMI;
        /// <summary>
        /// Holds only the file name part of the project name reported through ProjectNameEvent,
        /// shown in the status bar.
        /// </summary>
        string m_szProjectName = "";
        /// <summary>
        /// Snapshot of the configured project name at startup. GardeRen_FormClosing compares it
        /// with the configured name at exit.
        /// </summary>
        string m_szProjectNameOnStart = "";

        public GardeRen(string[] args)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            try
            {
                DeviceViewTLB.Visible = false;
                explorerMI.Visible = false;

                // The help path is built while m_CultureString still holds its initial "de",
                // before the arguments or the configuration are read.
                helpProvider1.HelpNamespace = Application.StartupPath + MSIFILES.HELP(CONSTANTS.GetSwType(), m_CultureString);

                m_CultureString = "de";

                if (args.Length > 0)
                {
                    int iStart;
                    // Every argument is scanned, and "/L=" may appear anywhere inside one. The
                    // culture is whatever follows it, and a later match replaces an earlier one;
                    // for example "x/L=fr" yields "fr".
                    foreach (string szParam in args)
                    {
                        iStart = szParam.IndexOf("/L=");
                        if (iStart >= 0)
                        {
                            m_CultureString = szParam.Substring(iStart + 3);
                        }
                    }
                }

                ProgramConfig cfgObj = new ProgramConfig();

                // This first resource object and the Init call use the culture from the arguments.
                // Once DefaultLocale is read, the resources are rebuilt with that locale.
                res = new PELRAVELResources(m_CultureString);
                cfgObj.Init(ref m_ConfigData, Application.StartupPath, CONSTANTS.GetSwType(), m_CultureString);
                m_cnfConfig = m_ConfigData.CnfConfig;
                m_cnfData = m_ConfigData.CnfData;
                m_CultureString = m_ConfigData.CnfConfig.DefaultLocale;
                m_szProjectName = m_cnfData.szName;
                // Records the project name at start so a change made during the session can be
                // detected at exit.
                m_szProjectNameOnStart = m_szProjectName;

                res = new PELRAVELResources(m_CultureString);
                res.ChangeTextInForm(this);
                this.Text = Application.ProductName;

                // Placeholder logged as the user name when no login is asked for.
                string userName = "..........";

                // A nonzero Config value means a login is required. A cancelled or failed login
                // leaves m_RightToStart false, and GardeRen_Load then closes the window.
                if (m_ConfigData.CnfData.Config != 0)
                {
                    UserAndPasswordForm dlg = new UserAndPasswordForm(m_CultureString);
                    // The dialog gets the Config value and the configuration data. A false result
                    // leaves m_RightToStart false, so no child window is opened.
                    if (!dlg.ShowDialog(m_ConfigData.CnfData.Config, m_ConfigData.CnfData))
                    {
                        m_RightToStart = false;
                    }
                    else
                    {
                        userName = dlg.m_Username;
                        m_RightToStart = true;
                    }
                }
                else
                {
                    m_RightToStart = true;
                }

                if(m_RightToStart)
                {
                    this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                    // stop Timer
                    timer1.Enabled = false;

                    // debug setting
                    string szDebug = m_ConfigData.CnfData.szBaseDir;
                    // Sets up the log file from the configured file name, base directory and
                    // output mode. The static AddMessageToLogFile calls here and in
                    // GardeRen_FormClosing write to that log.
                    DebugInfo debugObj = new DebugInfo(m_ConfigData.CnfConfig.DebugFileName, szDebug, CONSTANTS.GetSwType(), m_ConfigData.CnfConfig.DebugOutputMode, true);
                    string szMessage = this.res.GetString("CONFIGSTARTED");
                    szMessage = szMessage + " " + this.res.GetString("FROM_USER")
                            + " " + userName;
                    DebugInfo.AddMessageToLogFile(4, szMessage);

                    // The designer opens straight away as an MDI child. Its Closed event goes to
                    // dlg_Closed, and ProjectNameEvent updates the status bar name. Only this
                    // designer instance subscribes DesignerCloseEvent; those created in dlg_Closed
                    // and designerMI_Click do not.
                    ConfigDesigner dlg = new ConfigDesigner(m_CultureString);
                    dlg.MdiParent = this;
                    this.toolBar1.Visible = false;
                    this.Menu = null;
                    dlg.Closed += new System.EventHandler(dlg_Closed);
                    dlg.ProjectNameEvent += new ConfigDesigner.ProjectNameChanged(dlg_ProjectNameEvent);
                    dlg.DesignerCloseEvent += new ConfigDesigner.DesignerClose(dlg_DesignerCloseEvent);
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                    dlg.Show();
                }
            }
            catch (Exception excep)
            {
                // Any failure during startup is only shown to the user. The form still opens, and
                // m_RightToStart keeps whatever value it had reached.
                MESSAGE.Exception(excep.Message);
            }
            // start Timer
            timer1.Enabled = true;
        }

        /// <summary>
        /// Closes the main window only when the designer reports CloseReason.ApplicationExitCall.
        /// Any other reason leaves it open for dlg_Closed to restore the toolbar and menu.
        /// </summary>
        private void dlg_DesignerCloseEvent(CloseReason reason)
        {
            if (reason == CloseReason.ApplicationExitCall)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Vom Windows Form-Designer generierter Code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GardeRen));
            this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.FileMI = new System.Windows.Forms.MenuItem();
            this.ExitMI = new System.Windows.Forms.MenuItem();
            this.configMI = new System.Windows.Forms.MenuItem();
            this.designerMI = new System.Windows.Forms.MenuItem();
            this.explorerMI = new System.Windows.Forms.MenuItem();
            this.HelpMI = new System.Windows.Forms.MenuItem();
            this.HlpContentMI = new System.Windows.Forms.MenuItem();
            this.HlpIndexMI = new System.Windows.Forms.MenuItem();
            this.HlpSearchMI = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.AboutMI = new System.Windows.Forms.MenuItem();
            this.LicenseMI = new System.Windows.Forms.MenuItem();
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.ProjectViewTLB = new System.Windows.Forms.ToolBarButton();
            this.Sep2 = new System.Windows.Forms.ToolBarButton();
            this.DeviceViewTLB = new System.Windows.Forms.ToolBarButton();
            this.Sep3 = new System.Windows.Forms.ToolBarButton();
            this.Sep4 = new System.Windows.Forms.ToolBarButton();
            this.AboutTLB = new System.Windows.Forms.ToolBarButton();
            this.ToolBarImageList = new System.Windows.Forms.ImageList(this.components);
            this.statusBar1 = new System.Windows.Forms.StatusBar();
            this.statusBarPath = new System.Windows.Forms.StatusBarPanel();
            this.statusBarDate = new System.Windows.Forms.StatusBarPanel();
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.imageListTV = new System.Windows.Forms.ImageList(this.components);
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPath)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarDate)).BeginInit();
            this.SuspendLayout();
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.FileMI,
            this.configMI,
            this.HelpMI});
            // 
            // FileMI
            // 
            this.FileMI.Index = 0;
            this.FileMI.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.ExitMI});
            this.FileMI.Tag = "FileMI";
            this.FileMI.Text = "Datei";
            // 
            // ExitMI
            // 
            this.ExitMI.Index = 0;
            this.ExitMI.Tag = "ExitMI";
            this.ExitMI.Text = "Beenden";
            this.ExitMI.Click += new System.EventHandler(this.ExitMI_Click);
            // 
            // configMI
            // 
            this.configMI.Index = 1;
            this.configMI.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.designerMI,
            this.explorerMI});
            this.configMI.Tag = "configMI";
            this.configMI.Text = "Konfiguration";
            // 
            // designerMI
            // 
            this.designerMI.Index = 0;
            this.designerMI.Tag = "designerMI";
            this.designerMI.Text = "Designer";
            this.designerMI.Click += new System.EventHandler(this.designerMI_Click);
            // 
            // explorerMI
            // 
            this.explorerMI.Index = 1;
            this.explorerMI.Tag = "explorerMI";
            this.explorerMI.Text = "Explorer";
            this.explorerMI.Click += new System.EventHandler(this.explorerMI_Click);
            // 
            // HelpMI
            // 
            this.HelpMI.Index = 2;
            this.HelpMI.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.HlpContentMI,
            this.HlpIndexMI,
            this.HlpSearchMI,
            this.menuItem4,
            this.AboutMI,
            this.LicenseMI});
            this.HelpMI.Tag = "HelpMI";
            this.HelpMI.Text = "&Hilfe";
            // 
            // HlpContentMI
            // 
            this.HlpContentMI.Index = 0;
            this.HlpContentMI.Tag = "HlpContentMI";
            this.HlpContentMI.Text = "Inhalt";
            this.HlpContentMI.Click += new System.EventHandler(this.HlpContentMI_Click);
            // 
            // HlpIndexMI
            // 
            this.HlpIndexMI.Index = 1;
            this.HlpIndexMI.Tag = "HlpIndexMI";
            this.HlpIndexMI.Text = "Index";
            this.HlpIndexMI.Click += new System.EventHandler(this.HlpIndexMI_Click);
            // 
            // HlpSearchMI
            // 
            this.HlpSearchMI.Index = 2;
            this.HlpSearchMI.Tag = "HlpSearchMI";
            this.HlpSearchMI.Text = "Suchen";
            this.HlpSearchMI.Click += new System.EventHandler(this.HlpSearchMI_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 3;
            this.menuItem4.Text = "-";
            // 
            // AboutMI
            // 
            this.AboutMI.Index = 4;
            this.AboutMI.Tag = "AboutMI";
            this.AboutMI.Text = "&Produktinformation";
            this.AboutMI.Click += new System.EventHandler(this.AboutMI_Click);
            // 
            // LicenseMI
            // 
            this.LicenseMI.Index = 5;
            this.LicenseMI.Tag = "LicenseMI";
            this.LicenseMI.Text = "&Lizenzinfo";
            this.LicenseMI.Click += new System.EventHandler(this.LicenseMI_Click);
            // 
            // toolBar1
            // 
            this.toolBar1.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
            this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.ProjectViewTLB,
            this.Sep2,
            this.DeviceViewTLB,
            this.Sep3,
            this.Sep4,
            this.AboutTLB});
            this.toolBar1.ButtonSize = new System.Drawing.Size(16, 16);
            this.toolBar1.DropDownArrows = true;
            this.toolBar1.ImageList = this.ToolBarImageList;
            this.toolBar1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.toolBar1.Location = new System.Drawing.Point(0, 0);
            this.toolBar1.Name = "toolBar1";
            this.helpProvider1.SetShowHelp(this.toolBar1, false);
            this.toolBar1.ShowToolTips = true;
            this.toolBar1.Size = new System.Drawing.Size(1112, 30);
            this.toolBar1.TabIndex = 16;
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            // 
            // ProjectViewTLB
            // 
            this.ProjectViewTLB.ImageIndex = 9;
            this.ProjectViewTLB.Name = "ProjectViewTLB";
            this.ProjectViewTLB.Tag = "Res=ProjectViewTLB";
            this.ProjectViewTLB.ToolTipText = "Zeigt die Konfiguration Projekt orientiert";
            // 
            // Sep2
            // 
            this.Sep2.Enabled = false;
            this.Sep2.Name = "Sep2";
            // 
            // DeviceViewTLB
            // 
            this.DeviceViewTLB.ImageIndex = 4;
            this.DeviceViewTLB.Name = "DeviceViewTLB";
            this.DeviceViewTLB.Tag = "Res=DeviceViewTLB";
            this.DeviceViewTLB.ToolTipText = "Zeigt die Konfiguration Geräte orientiert";
            // 
            // Sep3
            // 
            this.Sep3.Name = "Sep3";
            this.Sep3.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // Sep4
            // 
            this.Sep4.Name = "Sep4";
            // 
            // AboutTLB
            // 
            this.AboutTLB.ImageIndex = 13;
            this.AboutTLB.Name = "AboutTLB";
            this.AboutTLB.Tag = "Res=AboutTLB";
            this.AboutTLB.ToolTipText = "Zeigt die Produktinformation an";
            // 
            // ToolBarImageList
            // 
            this.ToolBarImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ToolBarImageList.ImageStream")));
            this.ToolBarImageList.TransparentColor = System.Drawing.Color.Teal;
            this.ToolBarImageList.Images.SetKeyName(0, "");
            this.ToolBarImageList.Images.SetKeyName(1, "");
            this.ToolBarImageList.Images.SetKeyName(2, "");
            this.ToolBarImageList.Images.SetKeyName(3, "");
            this.ToolBarImageList.Images.SetKeyName(4, "");
            this.ToolBarImageList.Images.SetKeyName(5, "");
            this.ToolBarImageList.Images.SetKeyName(6, "");
            this.ToolBarImageList.Images.SetKeyName(7, "");
            this.ToolBarImageList.Images.SetKeyName(8, "");
            this.ToolBarImageList.Images.SetKeyName(9, "");
            this.ToolBarImageList.Images.SetKeyName(10, "");
            this.ToolBarImageList.Images.SetKeyName(11, "");
            this.ToolBarImageList.Images.SetKeyName(12, "");
            this.ToolBarImageList.Images.SetKeyName(13, "");
            this.ToolBarImageList.Images.SetKeyName(14, "");
            // 
            // statusBar1
            // 
            this.statusBar1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.statusBar1.Location = new System.Drawing.Point(0, 575);
            this.statusBar1.Name = "statusBar1";
            this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.statusBarPath,
            this.statusBarDate});
            this.helpProvider1.SetShowHelp(this.statusBar1, false);
            this.statusBar1.ShowPanels = true;
            this.statusBar1.Size = new System.Drawing.Size(1112, 18);
            this.statusBar1.TabIndex = 17;
            this.statusBar1.Text = "statusBar1";
            // 
            // statusBarPath
            // 
            this.statusBarPath.Name = "statusBarPath";
            this.statusBarPath.Text = "Aktives Projekt:";
            this.statusBarPath.Width = 750;
            // 
            // statusBarDate
            // 
            this.statusBarDate.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
            this.statusBarDate.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.statusBarDate.Name = "statusBarDate";
            this.statusBarDate.Text = "Datum / Zeit:";
            this.statusBarDate.Width = 341;
            // 
            // timer1
            // 
            this.timer1.Enabled = true;
            this.timer1.Interval = 1000;
            this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
            // 
            // imageListTV
            // 
            this.imageListTV.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListTV.ImageStream")));
            this.imageListTV.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListTV.Images.SetKeyName(0, "");
            this.imageListTV.Images.SetKeyName(1, "");
            this.imageListTV.Images.SetKeyName(2, "");
            // 
            // helpProvider1
            // 
            this.helpProvider1.HelpNamespace = "D:\\Visual Studio-Projekte\\PELRAVEL-NET\\garderen\\hlp\\garderen.chm";
            // 
            // GardeRen
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(1112, 593);
            this.Controls.Add(this.statusBar1);
            this.Controls.Add(this.toolBar1);
            this.helpProvider1.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Index);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IsMdiContainer = true;
            this.Menu = this.mainMenu1;
            this.Name = "GardeRen";
            this.helpProvider1.SetShowHelp(this, true);
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Tag = "";
            this.Text = "GardeRen";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GardeRen_FormClosing);
            this.Load += new System.EventHandler(this.GardeRen_Load);
            ((System.ComponentModel.ISupportInitialize)(this.statusBarPath)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.statusBarDate)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Refreshes the status bar every second (Interval 1000). A null project name shows a
        /// dashed placeholder instead.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            try
            {
                DateTime theDate = new DateTime();
                theDate = DateTime.Now;
                // DateTime.ToString uses the current thread culture's default date and time
                // format.
                statusBar1.Panels[1].Text = theDate.ToString();

                if (m_szProjectName != null)
                {
                    statusBar1.Panels[0].Text = res.GetString("LBL_ACTIVEPROJECT") + m_szProjectName;
                }
                else
                {
                    statusBar1.Panels[0].Text = res.GetString("LBL_ACTIVEPROJECT") + " -------------";
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }

        /// <summary>
        /// Routes the toolbar buttons to the matching menu handlers. Clicks on separators or other
        /// buttons match no branch and are ignored.
        /// </summary>
        private void toolBar1_ButtonClick(object sender, System.Windows.Forms.ToolBarButtonClickEventArgs e)
        {
            if (e.Button == DeviceViewTLB)
            {
                this.explorerMI_Click(sender, e);
            }
            else
            {
                if (e.Button == ProjectViewTLB)
                {
                    this.designerMI_Click(sender, e);
                }
                else
                {
                    if (e.Button == AboutTLB)
                    {
                        this.AboutMI_Click(sender, e);
                    }
                }
            }
        }

        private void AboutMI_Click(object sender, System.EventArgs e)
        {
            AboutDlg dlg = new AboutDlg(Application.ProductName, "Version: " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(),
                System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), true), m_CultureString);
            dlg.ShowDialog();
        }

        private void LicenseMI_Click(object sender, System.EventArgs e)
        {
            LicenseInfo dlg = new LicenseInfo(m_CultureString, CONSTANTS.GetSwType());
            dlg.ShowDialog();
        }

        #region Child-Dialog Events
        /// <summary>
        /// Shared Closed handler for both kinds of child window. It first restores the toolbar and
        /// menu, then the sender's type decides whether another child follows.
        /// </summary>
        private void dlg_Closed(object sender, EventArgs e)
        {
            try
            {
                this.toolBar1.Visible = true;
                this.Menu = this.mainMenu1;

                // The configuration is reloaded because the child may have changed it, including
                // the default locale. The form texts are then localized again with that locale.
                ProgramConfig cfgObj = new ProgramConfig();
                cfgObj.Init(ref m_ConfigData, Application.StartupPath, CONSTANTS.GetSwType(), m_CultureString);
                m_cnfConfig = m_ConfigData.CnfConfig;
                m_cnfData = m_ConfigData.CnfData;
                m_CultureString = m_ConfigData.CnfConfig.DefaultLocale;
                res = new PELRAVELResources(m_CultureString);
                res.ChangeTextInForm(this);
                this.Text = Application.ProductName;

                // An exact type comparison, so only a ConfigListView or ConfigDesigner instance
                // itself matches, not a subclass.
                if (sender.GetType() == typeof(ConfigListView))
                {
                    // When the closing list view set m_bCallDesigner, a designer opens in its
                    // place. A designer with m_bCallExplorer does the reverse, so the user can
                    // switch back and forth between the two views.
                    if (((ConfigListView)sender).m_bCallDesigner)
                    {
                        this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                        // This designer gets only the Closed and ProjectNameEvent handlers.
                        ConfigDesigner dlg = new ConfigDesigner(m_CultureString);
                        dlg.MdiParent = this;
                        this.toolBar1.Visible = false;
                        this.Cursor = System.Windows.Forms.Cursors.Default;
                        this.Menu = null;
                        dlg.Closed += new System.EventHandler(dlg_Closed);
                        dlg.ProjectNameEvent += new ConfigDesigner.ProjectNameChanged(dlg_ProjectNameEvent);
                        dlg.Show();
                    }
                }
                else if (sender.GetType() == typeof(ConfigDesigner))
                {
                    if (((ConfigDesigner)sender).m_bCallExplorer)
                    {
                        this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                        ConfigListView dlg = new ConfigListView( m_CultureString );
                        dlg.MdiParent = this;
                        this.toolBar1.Visible = false;
                        this.Cursor = System.Windows.Forms.Cursors.Default;
                        this.Menu = null;
                        dlg.Closed += new System.EventHandler(dlg_Closed);
                        dlg.ProjectNameEvent += new ConfigListView.ProjectNameChanged(dlg_ProjectNameEvent);
                        dlg.Show();
                    }
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }
        #endregion

        private void ExitMI_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void HlpContentMI_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Help.ShowHelp(this, helpProvider1.HelpNamespace, System.Windows.Forms.HelpNavigator.TableOfContents);
        }

        private void HlpIndexMI_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Help.ShowHelp(this, helpProvider1.HelpNamespace, System.Windows.Forms.HelpNavigator.Index);
        }

        private void HlpSearchMI_Click(object sender, System.EventArgs e)
        {
            System.Windows.Forms.Help.ShowHelp(this, helpProvider1.HelpNamespace, System.Windows.Forms.HelpNavigator.Find);
        }

        private void explorerMI_Click(object sender, System.EventArgs e)
        {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            // Same setup as the designer path: wait cursor during construction, toolbar hidden,
            // menu detached, and dlg_Closed restores them when the window closes.
            ConfigListView dlg = new ConfigListView(m_CultureString);
            dlg.MdiParent = this;
            this.toolBar1.Visible = false;
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Menu = null;
            dlg.Closed += new System.EventHandler(dlg_Closed);
            dlg.ProjectNameEvent += new ConfigListView.ProjectNameChanged(dlg_ProjectNameEvent);
            dlg.Show();
        }

        private void designerMI_Click(object sender, System.EventArgs e)
        {
            this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
            ConfigDesigner dlg = new ConfigDesigner(m_CultureString);
            dlg.MdiParent = this;
            this.toolBar1.Visible = false;
            this.Cursor = System.Windows.Forms.Cursors.Default;
            this.Menu = null;
            dlg.Closed += new System.EventHandler(dlg_Closed);
            dlg.ProjectNameEvent += new ConfigDesigner.ProjectNameChanged(dlg_ProjectNameEvent);
            dlg.Show();
        }

        /// <summary>
        /// Keeps only the text after the last backslash. For example "C:\\proj\\Alpha" becomes
        /// "Alpha", and a name without a backslash is kept whole.
        /// </summary>
        private void dlg_ProjectNameEvent(string szProjectName)
        {
            int iPos = szProjectName.LastIndexOf("\\");
            if (iPos == -1)
            {
                m_szProjectName = szProjectName;
            }
            else
            {
                m_szProjectName = szProjectName.Substring(iPos + 1);
            }
        }

        /// <summary>
        /// Reloads the configuration so the comparison uses the project name as it is on disk now,
        /// not the one from startup.
        /// </summary>
        private void GardeRen_FormClosing(object sender, System.Windows.Forms.FormClosingEventArgs e)
        {
            try
            {
                ProgramConfig cfgObj = new ProgramConfig();
                cfgObj.Init(ref m_ConfigData, Application.StartupPath, CONSTANTS.GetSwType(), m_CultureString);
                m_cnfConfig = m_ConfigData.CnfConfig;
                m_cnfData = m_ConfigData.CnfData;

                if (this.m_szProjectNameOnStart != m_cnfData.szName)
                {
                    // set the active project
                    ActiveProjectForm dlgProject = new ActiveProjectForm(m_ConfigData.CnfConfig.DefaultLocale, cfgObj);
                    // The dialog is given the current configured name and the name at start, and
                    // returns a project name. Only when that differs from the current configured
                    // name is it set active, saved with Update, and logged; e.g. configured "B"
                    // and returned "A" logs "... B" + TOPROJECT + " A".
                    string szProject = dlgProject.GetProjectName(m_cnfData.szName, this.m_szProjectNameOnStart);
                    if (szProject != m_cnfData.szName)
                    {
                        cfgObj.SetProjectAsActive(szProject);
                        cfgObj.Update();

                        string szMessage = res.GetString("PROJECTCHANGED");
                        szMessage = szMessage + " " + m_cnfData.szName + res.GetString("TOPROJECT") + " " + szProject;
                        DebugInfo.AddMessageToLogFile(4, szMessage);
                    }
                }

                // Reached only when no exception was thrown earlier in the block.
                cfgObj.Close();
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }

        /// <summary>
        /// Load runs after the constructor has finished. Closing here ends a session whose login
        /// failed or was cancelled before any window appears in use.
        /// </summary>
        private void GardeRen_Load(object sender, EventArgs e)
        {
            if (!m_RightToStart)
            {
                this.Close();
            }
        }
    }
}
