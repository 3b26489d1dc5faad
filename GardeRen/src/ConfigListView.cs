/*
 * Edits the active project's configuration. It loads the project record through ProgramConfig,
 * opens the project's .cdb database with the Jet OLE DB provider, and shows devices, items,
 * interfaces and port settings in FlexGrid panes next to a project tree. Selecting a tree node or
 * a grid row refills the property grids, and the m_bReadToFgIsActiv flag keeps the selection
 * handlers quiet during each refill. Grid edits are copied back into in-memory DataTables, and
 * each edit sets that table's changed flag and enables the save button. SaveDatabaseChanges pushes
 * the flagged tables through adapters whose commands were built at load time, and it writes server
 * and project settings to the configuration file. Creating, opening or deleting a project reruns
 * InitConfig and InitConfTree and raises ProjectNameEvent.
 */
namespace GardeRen
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Data.OleDb;
    using System.Drawing;
    using System.Reflection;
    using System.Threading;
    using System.Windows.Forms;
    using C1.Win.C1FlexGrid;
    using TordeVel;
    using System.IO;
    
    public class ConfigListView : Form
    {
        /// <summary>
        /// Backing field of ProjectNameEvent. It holds every subscriber combined into one delegate.
        /// The project handlers call it with the name of the project that just became active.
        /// </summary>
        private ProjectNameChanged dp;
        /// <summary>
        /// Owns the image lists and the main menu that InitializeComponent creates with it, so
        /// Dispose releases them through this container.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Refers to the same Hashtable object as the tree builder's m_Items field; it is not a
        /// copy. It is reassigned after each tree rebuild, so it always follows the tree of the
        /// current project.
        /// </summary>
        private Hashtable m_Items;
        /// <summary>
        /// Each ConfigFG wraps one grid: cfgFG the item list c1FG, cfgFG1 the device list c1FG1,
        /// cfgFG2 the property grid c1FG2, cfgFG3 the project and server grid c1FG3, cfgFG4 the
        /// interface list c1FG4, and cfgFG5 the port grid c1FG5. A new wrapper is built on every
        /// refill, and handlers such as c1FG_AfterSelChange and c1FG2_AfterSelChange call whichever
        /// wrapper was built last.
        /// </summary>
        private ConfigFG cfgFG;
        private ConfigFG cfgFG1;
        private ConfigFG cfgFG2;
        private ConfigFG cfgFG3;
        private ConfigFG cfgFG4;
        private ConfigFG cfgFG5;
        /// <summary>
        /// Builds and fills the tree control tV. InitConfTree recreates it for every project it
        /// loads.
        /// </summary>
        private ConfTV confTree;
        /// <summary>
        /// Project record rebuilt from c1FG3 on every edit in project mode. It stays null until the
        /// first such edit, and SaveDatabaseChanges writes it only while m_bProjectChanged is set.
        /// </summary>
        private CONFIG m_ChangedData;
        /// <summary>
        /// Server settings record rebuilt from c1FG3 on every edit in general mode.
        /// SaveDatabaseChanges writes it to the configuration file while m_bConfigChanged is set.
        /// </summary>
        private CONFIGSERVER m_ChangedConfig;
        private bool m_bReadToFgIsActiv;
        /// <summary>
        /// Localized strings for the chosen culture. The constructor creates it, and every message
        /// box text and pane caption below is read from it.
        /// </summary>
        private MSIResources res;
        /// <summary>
        /// Whole program configuration filled by ProgramConfig.Init. Only its CnfData part is
        /// copied to m_cnfData, and the viewer receives the full structure.
        /// </summary>
        private MSICONFIGSTRUCT m_ConfigData;
        /// <summary>
        /// Active project record. Its base directory, data directory and name give the database
        /// path, and openProjectMI_Click compares its name with the project the user picks.
        /// </summary>
        private CONFIG m_cnfData;
        /// <summary>
        /// Connection string set by ReadConfigDatabase. Every other Read method builds its adapter
        /// from it, so it must be set before any of them runs.
        /// </summary>
        private string m_conn;
        /// <summary>
        /// Each database table has an adapter, a DataTable and a changed flag, and most also keep
        /// the rows last shown in a grid. A null adapter means the table is not loaded yet, and
        /// that is how the Read methods decide to query. ResetToInit nulls all of them together.
        /// </summary>
        private OleDbDataAdapter m_daDev;
        private DataTable m_dtDev;
        private bool m_bDevTableChanged;
        private OleDbDataAdapter m_daItem;
        private DataTable m_dtItem;
        /// <summary>
        /// Rows returned when the item grid was last filled. DeleteRow refuses to delete while this
        /// is null, that is, before any item list has been shown.
        /// </summary>
        private DataRow[] m_drArrItem;
        private bool m_bItemTableChanged;
        private OleDbDataAdapter m_daIfc;
        private DataTable m_dtIfc;
        /// <summary>
        /// Interface rows shown last. ReadInterfacesToFlexGrid stores the list rows here and
        /// ReadInterfaceToFlexGrid the single row, so the field holds whichever ran most recently.
        /// </summary>
        private DataRow[] m_drArrIfc;
        private bool m_bIfcTableChanged;
        private OleDbDataAdapter m_daComP;
        private DataTable m_dtComP;
        private DataRow[] m_drArrComP;
        private bool m_bComPortTableChanged;
        private OleDbDataAdapter m_daPbus;
        private DataTable m_dtPbus;
        private DataRow[] m_drArrPbus;
        private bool m_bPbusTableChanged;
        private OleDbDataAdapter m_daPid;
        private DataTable m_dtPid;
        /// <summary>
        /// First row of the PID table, which holds the LastPid counter. Adding and copying items
        /// advance the counter through this row, so it must exist before either command can
        /// succeed.
        /// </summary>
        private DataRow m_drPid;
        private bool m_bPidTableChanged;
        /// <summary>
        /// Tables returned when c1FG3 is filled with project data (m_dtXML) or with server settings
        /// (m_dtXML2). Each fill replaces its own table.
        /// </summary>
        private DataTable m_dtXML;
        private DataTable m_dtXML2;
        /// <summary>
        /// These two flags track changes for the configuration file rather than the database.
        /// ResetToInit leaves them alone, so pending project or server edits survive a reload of
        /// the tables.
        /// </summary>
        private bool m_bProjectChanged;
        private bool m_bConfigChanged;
        /// <summary>
        /// Starts at -1, so c1FG3_AfterEdit ignores edits until the tree's main or general node has
        /// filled c1FG3.
        /// </summary>
        private short m_ProjectMode = -1;
        /// <summary>
        /// Default culture. The constructor replaces it with its argument before any resources are
        /// loaded.
        /// </summary>
        private string m_CultureString = "de";
        /// <summary>
        /// At -1 the property grid or the port grid has not been filled yet, so their AfterEdit
        /// handlers write nothing back into the tables.
        /// </summary>
        private short m_c1FG2Mode = -1;
        private short m_c1FG5Mode = -1;
        /// <summary>
        /// Set by ReadVersion and passed to every ConfigFG, the item dialogs, the search dialog and
        /// the item edit helpers, so all of them read and write items in the same format.
        /// </summary>
        private bool m_bOldModbusFormat = true;
        private HelpProvider helpProvider1;
        private MenuItem DelDeviceMI;
        public System.Windows.Forms.ImageList ImageList;
        private System.Windows.Forms.ImageList ToolBarImageList;
        private System.Windows.Forms.ToolBar toolBar1;
        private ToolBarButton NewTLB;
        private ToolBarButton Sep1;
        private ToolBarButton OpenTLB;
        private ToolBarButton SaveTLB;
        private ToolBarButton Sep2;
        private ToolBarButton Sep4;
        private ToolBarButton AboutTLB;
        private ImageList imageList1;
        public MainMenu mainMenu1;
        private MenuItem FileMI;
        private MenuItem ImportMI;
        private MenuItem ExitMI;
        private MenuItem HelpMI;
        private MenuItem AboutMI;
        private MenuItem LicenseMI;
        private Panel topPN;
        private Panel bottomPN;
        private Splitter midSplitter;
        private Panel leftPN;
        private Label lblExplorer;
        private TreeView tV;
        private Splitter splitter1;
        private C1FlexGrid c1FG3;
        private Splitter splitter2;
        private Panel rightPN;
        private Splitter splitter3;
        private Label lblProperties;
        private C1FlexGrid c1FG2;
        private C1FlexGrid c1FG;
        private C1FlexGrid c1FG1;
        private Splitter splitter5;
        private MenuItem deleteItemMI;
        private MenuItem addItemMI;
        private MenuItem copyItemMI;
        private C1FlexGrid c1FG5;
        private Splitter splitter4;
        private Label label2;
        private TextBox txtHelpInfo;
        private ContextMenu contextMenuC1FG1;
        private ContextMenu contextMenuC1FG;
        private MenuItem HlpContentMI;
        private MenuItem HlpIndexMI;
        private MenuItem HlpSearchMI;
        private MenuItem menuItem4;
        private MenuItem newProjectMI;
        private MenuItem openProjectMI;
        private MenuItem saveProjectMI;
        private MenuItem menuItem1;
        private MenuItem menuItem2;
        private ContextMenu contextMenuC1FG4;
        private MenuItem AddDeviceMI;
        private MenuItem AddIfcMI;
        private MenuItem DeleteIfcMI;
        private MenuItem menuItem3;
        private MenuItem SearchAndReplaceMI;
        private MenuItem ExportMI;
        private MenuItem menuItem6;
        private MenuItem CSVExportMI;
        private MenuItem XMLExportMI;
        private MenuItem delProjectMI;
        private ToolBarButton DelProjectTLB;
        private MenuItem menuItem5;
        private MenuItem ViewerMI;
        private MenuItem designerMI;
        private MenuItem menuItem8;
        private C1FlexGrid c1FG4;
        /// <summary>
        /// Starts false, and only designerMI_Click sets it.
        /// </summary>
        public bool m_bCallDesigner;
        
        /// <summary>
        /// The add and remove accessors swap the delegate field without a lock. Each loop reads the
        /// current list, builds a new one and stores it only if the field still holds what was
        /// read; if another thread changed it in between, the loop retries with the new value.
        /// </summary>
        public event ProjectNameChanged ProjectNameEvent
        {
            add
            {
                ProjectNameChanged changed2;
                ProjectNameChanged dp = this.dp;
                do
                {
                    changed2 = dp;
                    // Combining with a null list returns just the new handler, and removing a
                    // handler that is not in the list returns the list unchanged. Both accessors
                    // therefore accept a first subscription and an unknown removal without special
                    // cases.
                    ProjectNameChanged value2 = (ProjectNameChanged) Delegate.Combine(changed2, value);
                    // CompareExchange returns the value it found. That value equals changed2 only
                    // when the swap took place, and this ends the loop.
                    dp = Interlocked.CompareExchange<ProjectNameChanged>(ref this.dp, value2, changed2);
                }
                while (dp != changed2);
            }
            remove
            {
                ProjectNameChanged changed2;
                ProjectNameChanged dp = this.dp;
                do
                {
                    changed2 = dp;
                    ProjectNameChanged value2 = (ProjectNameChanged) Delegate.Remove(changed2, value);
                    dp = Interlocked.CompareExchange<ProjectNameChanged>(ref this.dp, value2, changed2);
                }
                while (dp != changed2);
            }
        }
        
        /// <summary>
        /// InitializeComponent runs first with the text from the form's resources. The culture
        /// given here then selects the help file and replaces the control text through
        /// MSIResources.
        /// </summary>
        public ConfigListView(string CultureString)
        {
            this.InitializeComponent();
            this.m_CultureString = CultureString;
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // The help file name from MSIFILES.HELP is appended to the startup path exactly as
                // returned; no separator is added here.
                this.helpProvider1.HelpNamespace = Application.StartupPath + MSIFILES.HELP(CONSTANTS.GetSwType(), this.m_CultureString);
                this.res = new MSIResources(this.m_CultureString);
                // The form's controls are localized first. The context menu captions are then set
                // separately by ChangeTextInContextMenus.
                this.res.ChangeTextInForm(this);
                this.ChangeTextInContextMenus(this.res);
                // The viewer entry and the entry above it in the same submenu are hidden, so the
                // viewer cannot be reached from the menu.
                this.ViewerMI.Visible = false;
                this.menuItem8.Visible = false;
                // This matches the Resize handler, so the bottom panel starts at a third of the
                // initial form height.
                this.bottomPN.Height = this.Height / 3;
                // The project tree is built only when the program configuration loaded. Any
                // exception leaves the form empty, and the cursor is still reset.
                if (this.InitConfig())
                {
                    this.InitConfTree();
                }
            }
            catch
            {
            }
            this.Cursor = Cursors.Default;
        }
        
        /// <summary>
        /// Disposing components releases the image lists and the main menu. The child controls are
        /// disposed by the base Form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Builds all panels, grids, splitters, toolbar buttons and menus and applies the localized
        /// resources to them. It connects the grids' BeforeEdit, AfterEdit, AfterSelChange and
        /// delete events, the tree's AfterSelect event and the menu clicks to the handlers in this
        /// class. Layout is suspended while controls are added and resumed at the end, so the
        /// docked panels are arranged once.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigListView));
            this.contextMenuC1FG1 = new System.Windows.Forms.ContextMenu();
            this.DelDeviceMI = new System.Windows.Forms.MenuItem();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.toolBar1 = new System.Windows.Forms.ToolBar();
            this.NewTLB = new System.Windows.Forms.ToolBarButton();
            this.OpenTLB = new System.Windows.Forms.ToolBarButton();
            this.DelProjectTLB = new System.Windows.Forms.ToolBarButton();
            this.Sep1 = new System.Windows.Forms.ToolBarButton();
            this.SaveTLB = new System.Windows.Forms.ToolBarButton();
            this.Sep2 = new System.Windows.Forms.ToolBarButton();
            this.Sep4 = new System.Windows.Forms.ToolBarButton();
            this.AboutTLB = new System.Windows.Forms.ToolBarButton();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.topPN = new System.Windows.Forms.Panel();
            this.c1FG4 = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.splitter5 = new System.Windows.Forms.Splitter();
            this.c1FG1 = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.splitter3 = new System.Windows.Forms.Splitter();
            this.rightPN = new System.Windows.Forms.Panel();
            this.txtHelpInfo = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.splitter4 = new System.Windows.Forms.Splitter();
            this.c1FG5 = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.c1FG2 = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.lblProperties = new System.Windows.Forms.Label();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.leftPN = new System.Windows.Forms.Panel();
            this.c1FG3 = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.tV = new System.Windows.Forms.TreeView();
            this.lblExplorer = new System.Windows.Forms.Label();
            this.bottomPN = new System.Windows.Forms.Panel();
            this.c1FG = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.midSplitter = new System.Windows.Forms.Splitter();
            this.contextMenuC1FG = new System.Windows.Forms.ContextMenu();
            this.addItemMI = new System.Windows.Forms.MenuItem();
            this.copyItemMI = new System.Windows.Forms.MenuItem();
            this.deleteItemMI = new System.Windows.Forms.MenuItem();
            this.SearchAndReplaceMI = new System.Windows.Forms.MenuItem();
            this.contextMenuC1FG4 = new System.Windows.Forms.ContextMenu();
            this.AddIfcMI = new System.Windows.Forms.MenuItem();
            this.DeleteIfcMI = new System.Windows.Forms.MenuItem();
            this.menuItem3 = new System.Windows.Forms.MenuItem();
            this.AddDeviceMI = new System.Windows.Forms.MenuItem();
            this.ImageList = new System.Windows.Forms.ImageList(this.components);
            this.ToolBarImageList = new System.Windows.Forms.ImageList(this.components);
            this.mainMenu1 = new System.Windows.Forms.MainMenu(this.components);
            this.FileMI = new System.Windows.Forms.MenuItem();
            this.newProjectMI = new System.Windows.Forms.MenuItem();
            this.openProjectMI = new System.Windows.Forms.MenuItem();
            this.delProjectMI = new System.Windows.Forms.MenuItem();
            this.saveProjectMI = new System.Windows.Forms.MenuItem();
            this.menuItem2 = new System.Windows.Forms.MenuItem();
            this.ImportMI = new System.Windows.Forms.MenuItem();
            this.menuItem1 = new System.Windows.Forms.MenuItem();
            this.ExportMI = new System.Windows.Forms.MenuItem();
            this.CSVExportMI = new System.Windows.Forms.MenuItem();
            this.XMLExportMI = new System.Windows.Forms.MenuItem();
            this.menuItem6 = new System.Windows.Forms.MenuItem();
            this.ExitMI = new System.Windows.Forms.MenuItem();
            this.menuItem5 = new System.Windows.Forms.MenuItem();
            this.designerMI = new System.Windows.Forms.MenuItem();
            this.menuItem8 = new System.Windows.Forms.MenuItem();
            this.ViewerMI = new System.Windows.Forms.MenuItem();
            this.HelpMI = new System.Windows.Forms.MenuItem();
            this.HlpContentMI = new System.Windows.Forms.MenuItem();
            this.HlpIndexMI = new System.Windows.Forms.MenuItem();
            this.HlpSearchMI = new System.Windows.Forms.MenuItem();
            this.menuItem4 = new System.Windows.Forms.MenuItem();
            this.AboutMI = new System.Windows.Forms.MenuItem();
            this.LicenseMI = new System.Windows.Forms.MenuItem();
            this.topPN.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1FG4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.c1FG1)).BeginInit();
            this.rightPN.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1FG5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.c1FG2)).BeginInit();
            this.leftPN.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1FG3)).BeginInit();
            this.bottomPN.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1FG)).BeginInit();
            this.SuspendLayout();
            // 
            // contextMenuC1FG1
            // 
            this.contextMenuC1FG1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.DelDeviceMI});
            resources.ApplyResources(this.DelDeviceMI, "DelDeviceMI");
            this.DelDeviceMI.Index = 0;
            this.DelDeviceMI.Click += new System.EventHandler(this.DelDeviceMI_Click);
            // 
            // helpProvider1
            // 
            resources.ApplyResources(this.helpProvider1, "helpProvider1");
            // 
            // toolBar1
            // 
            resources.ApplyResources(this.toolBar1, "toolBar1");
            this.toolBar1.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
            this.NewTLB,
            this.OpenTLB,
            this.DelProjectTLB,
            this.Sep1,
            this.SaveTLB,
            this.Sep2,
            this.Sep4,
            this.AboutTLB});
            this.toolBar1.ImageList = this.imageList1;
            this.toolBar1.Name = "toolBar1";
            this.helpProvider1.SetShowHelp(this.toolBar1, ((bool)(resources.GetObject("toolBar1.ShowHelp"))));
            this.toolBar1.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.toolBar1_ButtonClick);
            // 
            // NewTLB
            // 
            resources.ApplyResources(this.NewTLB, "NewTLB");
            this.NewTLB.Name = "NewTLB";
            this.NewTLB.Tag = "Res=NewTLB";
            // 
            // OpenTLB
            // 
            resources.ApplyResources(this.OpenTLB, "OpenTLB");
            this.OpenTLB.Name = "OpenTLB";
            this.OpenTLB.Tag = "Res=OpenTLB";
            // 
            // DelProjectTLB
            // 
            resources.ApplyResources(this.DelProjectTLB, "DelProjectTLB");
            this.DelProjectTLB.Name = "DelProjectTLB";
            this.DelProjectTLB.Tag = "Res=DelProjectTLB";
            // 
            // Sep1
            // 
            this.Sep1.Name = "Sep1";
            this.Sep1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // SaveTLB
            // 
            resources.ApplyResources(this.SaveTLB, "SaveTLB");
            this.SaveTLB.Name = "SaveTLB";
            this.SaveTLB.Tag = "Res=SaveTLB";
            // 
            // Sep2
            // 
            this.Sep2.Name = "Sep2";
            this.Sep2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
            // 
            // Sep4
            // 
            this.Sep4.Name = "Sep4";
            // 
            // AboutTLB
            // 
            resources.ApplyResources(this.AboutTLB, "AboutTLB");
            this.AboutTLB.Name = "AboutTLB";
            this.AboutTLB.Tag = "Res=AboutTLB";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Teal;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "");
            this.imageList1.Images.SetKeyName(5, "");
            this.imageList1.Images.SetKeyName(6, "");
            this.imageList1.Images.SetKeyName(7, "");
            this.imageList1.Images.SetKeyName(8, "");
            this.imageList1.Images.SetKeyName(9, "");
            this.imageList1.Images.SetKeyName(10, "");
            this.imageList1.Images.SetKeyName(11, "");
            this.imageList1.Images.SetKeyName(12, "");
            this.imageList1.Images.SetKeyName(13, "");
            this.imageList1.Images.SetKeyName(14, "");
            this.imageList1.Images.SetKeyName(15, "");
            // 
            // topPN
            // 
            this.topPN.Controls.Add(this.c1FG4);
            this.topPN.Controls.Add(this.splitter5);
            this.topPN.Controls.Add(this.c1FG1);
            this.topPN.Controls.Add(this.splitter3);
            this.topPN.Controls.Add(this.rightPN);
            this.topPN.Controls.Add(this.splitter2);
            this.topPN.Controls.Add(this.leftPN);
            resources.ApplyResources(this.topPN, "topPN");
            this.topPN.Name = "topPN";
            this.helpProvider1.SetShowHelp(this.topPN, ((bool)(resources.GetObject("topPN.ShowHelp"))));
            // 
            // c1FG4
            // 
            this.c1FG4.AllowEditing = false;
            resources.ApplyResources(this.c1FG4, "c1FG4");
            this.helpProvider1.SetHelpKeyword(this.c1FG4, resources.GetString("c1FG4.HelpKeyword"));
            this.helpProvider1.SetHelpNavigator(this.c1FG4, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("c1FG4.HelpNavigator"))));
            this.c1FG4.Name = "c1FG4";
            this.c1FG4.Rows.Count = 16;
            this.c1FG4.Rows.DefaultSize = 17;
            this.helpProvider1.SetShowHelp(this.c1FG4, ((bool)(resources.GetObject("c1FG4.ShowHelp"))));
            this.c1FG4.AfterSelChange += new C1.Win.C1FlexGrid.RangeEventHandler(this.c1FG4_AfterSelChange);
            this.c1FG4.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG4_AfterEdit);
            this.c1FG4.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG4_BeforeEdit);
            // 
            // splitter5
            // 
            resources.ApplyResources(this.splitter5, "splitter5");
            this.splitter5.Name = "splitter5";
            this.helpProvider1.SetShowHelp(this.splitter5, ((bool)(resources.GetObject("splitter5.ShowHelp"))));
            this.splitter5.TabStop = false;
            // 
            // c1FG1
            // 
            this.c1FG1.AllowEditing = false;
            resources.ApplyResources(this.c1FG1, "c1FG1");
            this.helpProvider1.SetHelpKeyword(this.c1FG1, resources.GetString("c1FG1.HelpKeyword"));
            this.helpProvider1.SetHelpNavigator(this.c1FG1, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("c1FG1.HelpNavigator"))));
            this.c1FG1.Name = "c1FG1";
            this.c1FG1.Rows.DefaultSize = 17;
            this.helpProvider1.SetShowHelp(this.c1FG1, ((bool)(resources.GetObject("c1FG1.ShowHelp"))));
            this.c1FG1.AfterSelChange += new C1.Win.C1FlexGrid.RangeEventHandler(this.c1FG1_AfterSelChange);
            this.c1FG1.BeforeDeleteRow += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG1_BeforeDeleteRow);
            this.c1FG1.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG1_AfterEdit);
            this.c1FG1.AfterDeleteRow += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG1_AfterDeleteRow);
            this.c1FG1.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG1_BeforeEdit);
            // 
            // splitter3
            // 
            resources.ApplyResources(this.splitter3, "splitter3");
            this.splitter3.Name = "splitter3";
            this.helpProvider1.SetShowHelp(this.splitter3, ((bool)(resources.GetObject("splitter3.ShowHelp"))));
            this.splitter3.TabStop = false;
            // 
            // rightPN
            // 
            this.rightPN.BackColor = System.Drawing.SystemColors.Control;
            this.rightPN.Controls.Add(this.txtHelpInfo);
            this.rightPN.Controls.Add(this.label2);
            this.rightPN.Controls.Add(this.splitter4);
            this.rightPN.Controls.Add(this.c1FG5);
            this.rightPN.Controls.Add(this.c1FG2);
            this.rightPN.Controls.Add(this.lblProperties);
            resources.ApplyResources(this.rightPN, "rightPN");
            this.rightPN.Name = "rightPN";
            this.helpProvider1.SetShowHelp(this.rightPN, ((bool)(resources.GetObject("rightPN.ShowHelp"))));
            // 
            // txtHelpInfo
            // 
            this.txtHelpInfo.BackColor = System.Drawing.SystemColors.Control;
            this.txtHelpInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            resources.ApplyResources(this.txtHelpInfo, "txtHelpInfo");
            this.txtHelpInfo.Name = "txtHelpInfo";
            this.helpProvider1.SetShowHelp(this.txtHelpInfo, ((bool)(resources.GetObject("txtHelpInfo.ShowHelp"))));
            // 
            // label2
            // 
            this.label2.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            this.helpProvider1.SetShowHelp(this.label2, ((bool)(resources.GetObject("label2.ShowHelp"))));
            this.label2.Tag = "Res=LBL_HELPINFOHEADER";
            // 
            // splitter4
            // 
            resources.ApplyResources(this.splitter4, "splitter4");
            this.splitter4.Name = "splitter4";
            this.helpProvider1.SetShowHelp(this.splitter4, ((bool)(resources.GetObject("splitter4.ShowHelp"))));
            this.splitter4.TabStop = false;
            // 
            // c1FG5
            // 
            this.c1FG5.AllowEditing = false;
            resources.ApplyResources(this.c1FG5, "c1FG5");
            this.helpProvider1.SetHelpKeyword(this.c1FG5, resources.GetString("c1FG5.HelpKeyword"));
            this.helpProvider1.SetHelpNavigator(this.c1FG5, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("c1FG5.HelpNavigator"))));
            this.c1FG5.Name = "c1FG5";
            this.c1FG5.Rows.DefaultSize = 17;
            this.helpProvider1.SetShowHelp(this.c1FG5, ((bool)(resources.GetObject("c1FG5.ShowHelp"))));
            this.c1FG5.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG5_AfterEdit);
            this.c1FG5.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG5_BeforeEdit);
            // 
            // c1FG2
            // 
            this.c1FG2.AllowEditing = false;
            this.c1FG2.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
            resources.ApplyResources(this.c1FG2, "c1FG2");
            this.c1FG2.ExtendLastCol = true;
            this.helpProvider1.SetHelpKeyword(this.c1FG2, resources.GetString("c1FG2.HelpKeyword"));
            this.helpProvider1.SetHelpNavigator(this.c1FG2, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("c1FG2.HelpNavigator"))));
            this.c1FG2.Name = "c1FG2";
            this.c1FG2.Rows.DefaultSize = 17;
            this.helpProvider1.SetShowHelp(this.c1FG2, ((bool)(resources.GetObject("c1FG2.ShowHelp"))));
            this.c1FG2.AfterSelChange += new C1.Win.C1FlexGrid.RangeEventHandler(this.c1FG2_AfterSelChange);
            this.c1FG2.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG2_AfterEdit);
            this.c1FG2.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG2_BeforeEdit);
            // 
            // lblProperties
            // 
            this.lblProperties.BackColor = System.Drawing.SystemColors.ActiveCaption;
            resources.ApplyResources(this.lblProperties, "lblProperties");
            this.lblProperties.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblProperties.Name = "lblProperties";
            this.helpProvider1.SetShowHelp(this.lblProperties, ((bool)(resources.GetObject("lblProperties.ShowHelp"))));
            this.lblProperties.Tag = "Res=LBL_ITEMPROPERTIES";
            // 
            // splitter2
            // 
            resources.ApplyResources(this.splitter2, "splitter2");
            this.splitter2.Name = "splitter2";
            this.helpProvider1.SetShowHelp(this.splitter2, ((bool)(resources.GetObject("splitter2.ShowHelp"))));
            this.splitter2.TabStop = false;
            // 
            // leftPN
            // 
            this.leftPN.BackColor = System.Drawing.SystemColors.Info;
            this.leftPN.Controls.Add(this.c1FG3);
            this.leftPN.Controls.Add(this.splitter1);
            this.leftPN.Controls.Add(this.tV);
            this.leftPN.Controls.Add(this.lblExplorer);
            resources.ApplyResources(this.leftPN, "leftPN");
            this.leftPN.Name = "leftPN";
            this.helpProvider1.SetShowHelp(this.leftPN, ((bool)(resources.GetObject("leftPN.ShowHelp"))));
            // 
            // c1FG3
            // 
            this.c1FG3.AllowEditing = false;
            resources.ApplyResources(this.c1FG3, "c1FG3");
            this.c1FG3.ExtendLastCol = true;
            this.helpProvider1.SetHelpKeyword(this.c1FG3, resources.GetString("c1FG3.HelpKeyword"));
            this.helpProvider1.SetHelpNavigator(this.c1FG3, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("c1FG3.HelpNavigator"))));
            this.c1FG3.Name = "c1FG3";
            this.c1FG3.Rows.Count = 4;
            this.c1FG3.Rows.DefaultSize = 17;
            this.helpProvider1.SetShowHelp(this.c1FG3, ((bool)(resources.GetObject("c1FG3.ShowHelp"))));
            this.c1FG3.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG3_AfterEdit);
            this.c1FG3.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG3_BeforeEdit);
            this.c1FG3.OwnerDrawCell += new C1.Win.C1FlexGrid.OwnerDrawCellEventHandler(this.c1FG3_OwnerDrawCell);
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            this.helpProvider1.SetShowHelp(this.splitter1, ((bool)(resources.GetObject("splitter1.ShowHelp"))));
            this.splitter1.TabStop = false;
            // 
            // tV
            // 
            resources.ApplyResources(this.tV, "tV");
            this.helpProvider1.SetHelpKeyword(this.tV, resources.GetString("tV.HelpKeyword"));
            this.helpProvider1.SetHelpNavigator(this.tV, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("tV.HelpNavigator"))));
            this.tV.ItemHeight = 16;
            this.tV.Name = "tV";
            this.helpProvider1.SetShowHelp(this.tV, ((bool)(resources.GetObject("tV.ShowHelp"))));
            this.tV.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tV_AfterSelect);
            // 
            // lblExplorer
            // 
            this.lblExplorer.BackColor = System.Drawing.SystemColors.ActiveCaption;
            resources.ApplyResources(this.lblExplorer, "lblExplorer");
            this.lblExplorer.ForeColor = System.Drawing.SystemColors.ActiveCaptionText;
            this.lblExplorer.Name = "lblExplorer";
            this.helpProvider1.SetShowHelp(this.lblExplorer, ((bool)(resources.GetObject("lblExplorer.ShowHelp"))));
            this.lblExplorer.Tag = "Res=LBL_PROJECTEXPLORER";
            // 
            // bottomPN
            // 
            this.bottomPN.Controls.Add(this.c1FG);
            resources.ApplyResources(this.bottomPN, "bottomPN");
            this.bottomPN.Name = "bottomPN";
            this.helpProvider1.SetShowHelp(this.bottomPN, ((bool)(resources.GetObject("bottomPN.ShowHelp"))));
            // 
            // c1FG
            // 
            this.c1FG.AllowEditing = false;
            resources.ApplyResources(this.c1FG, "c1FG");
            this.c1FG.ExtendLastCol = true;
            this.helpProvider1.SetHelpKeyword(this.c1FG, resources.GetString("c1FG.HelpKeyword"));
            this.helpProvider1.SetHelpNavigator(this.c1FG, ((System.Windows.Forms.HelpNavigator)(resources.GetObject("c1FG.HelpNavigator"))));
            this.helpProvider1.SetHelpString(this.c1FG, resources.GetString("c1FG.HelpString"));
            this.c1FG.Name = "c1FG";
            this.c1FG.Rows.DefaultSize = 17;
            this.c1FG.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;
            this.helpProvider1.SetShowHelp(this.c1FG, ((bool)(resources.GetObject("c1FG.ShowHelp"))));
            this.c1FG.AfterSelChange += new C1.Win.C1FlexGrid.RangeEventHandler(this.c1FG_AfterSelChange);
            this.c1FG.BeforeDeleteRow += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG_BeforeDeleteRow);
            this.c1FG.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG_AfterEdit);
            this.c1FG.AfterDeleteRow += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG_AfterDeleteRow);
            // 
            // midSplitter
            // 
            resources.ApplyResources(this.midSplitter, "midSplitter");
            this.midSplitter.Name = "midSplitter";
            this.helpProvider1.SetShowHelp(this.midSplitter, ((bool)(resources.GetObject("midSplitter.ShowHelp"))));
            this.midSplitter.TabStop = false;
            // 
            // contextMenuC1FG
            // 
            this.contextMenuC1FG.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.addItemMI,
            this.copyItemMI,
            this.deleteItemMI,
            this.SearchAndReplaceMI});
            this.addItemMI.Index = 0;
            resources.ApplyResources(this.addItemMI, "addItemMI");
            this.addItemMI.Click += new System.EventHandler(this.addItemMI_Click);
            // 
            // copyItemMI
            // 
            resources.ApplyResources(this.copyItemMI, "copyItemMI");
            this.copyItemMI.Index = 1;
            this.copyItemMI.Click += new System.EventHandler(this.copyItemMI_Click);
            // 
            // deleteItemMI
            // 
            resources.ApplyResources(this.deleteItemMI, "deleteItemMI");
            this.deleteItemMI.Index = 2;
            this.deleteItemMI.Click += new System.EventHandler(this.deleteItemMI_Click);
            // 
            // SearchAndReplaceMI
            // 
            resources.ApplyResources(this.SearchAndReplaceMI, "SearchAndReplaceMI");
            this.SearchAndReplaceMI.Index = 3;
            this.SearchAndReplaceMI.Click += new System.EventHandler(this.SearchAndReplaceMI_Click);
            // 
            // contextMenuC1FG4
            // 
            this.contextMenuC1FG4.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.AddIfcMI,
            this.DeleteIfcMI,
            this.menuItem3,
            this.AddDeviceMI});
            this.contextMenuC1FG4.Popup += new System.EventHandler(this.contextMenuC1FG4_Popup);
            // 
            // AddIfcMI
            // 
            this.AddIfcMI.Index = 0;
            resources.ApplyResources(this.AddIfcMI, "AddIfcMI");
            this.AddIfcMI.Click += new System.EventHandler(this.AddIfcMI_Click);
            // 
            // DeleteIfcMI
            // 
            this.DeleteIfcMI.Index = 1;
            resources.ApplyResources(this.DeleteIfcMI, "DeleteIfcMI");
            this.DeleteIfcMI.Click += new System.EventHandler(this.DeleteIfcMI_Click);
            // 
            // menuItem3
            // 
            this.menuItem3.Index = 2;
            resources.ApplyResources(this.menuItem3, "menuItem3");
            // 
            // AddDeviceMI
            // 
            this.AddDeviceMI.Index = 3;
            resources.ApplyResources(this.AddDeviceMI, "AddDeviceMI");
            this.AddDeviceMI.Click += new System.EventHandler(this.AddDeviceMI_Click_1);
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
            this.ToolBarImageList.Images.SetKeyName(15, "");
            this.ToolBarImageList.Images.SetKeyName(16, "");
            // 
            // mainMenu1
            // 
            this.mainMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.FileMI,
            this.menuItem5,
            this.HelpMI});
            // 
            // FileMI
            // 
            this.FileMI.Index = 0;
            this.FileMI.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.newProjectMI,
            this.openProjectMI,
            this.delProjectMI,
            this.saveProjectMI,
            this.menuItem2,
            this.ImportMI,
            this.menuItem1,
            this.ExportMI,
            this.menuItem6,
            this.ExitMI});
            this.FileMI.Tag = "FileMI";
            resources.ApplyResources(this.FileMI, "FileMI");
            // 
            // newProjectMI
            // 
            this.newProjectMI.Index = 0;
            this.newProjectMI.Tag = "newProjectMI";
            resources.ApplyResources(this.newProjectMI, "newProjectMI");
            this.newProjectMI.Click += new System.EventHandler(this.newProjectMI_Click);
            // 
            // openProjectMI
            // 
            this.openProjectMI.Index = 1;
            this.openProjectMI.Tag = "openProjectMI";
            resources.ApplyResources(this.openProjectMI, "openProjectMI");
            this.openProjectMI.Click += new System.EventHandler(this.openProjectMI_Click);
            // 
            // delProjectMI
            // 
            this.delProjectMI.Index = 2;
            this.delProjectMI.Tag = "delProjectMI";
            resources.ApplyResources(this.delProjectMI, "delProjectMI");
            this.delProjectMI.Click += new System.EventHandler(this.delProjectMI_Click);
            // 
            // saveProjectMI
            // 
            resources.ApplyResources(this.saveProjectMI, "saveProjectMI");
            this.saveProjectMI.Index = 3;
            this.saveProjectMI.Tag = "saveProjectMI";
            this.saveProjectMI.Click += new System.EventHandler(this.saveProjectMI_Click);
            // 
            // menuItem2
            // 
            this.menuItem2.Index = 4;
            resources.ApplyResources(this.menuItem2, "menuItem2");
            // 
            // ImportMI
            // 
            this.ImportMI.Index = 5;
            this.ImportMI.Tag = "ImportMI";
            resources.ApplyResources(this.ImportMI, "ImportMI");
            // 
            // menuItem1
            // 
            this.menuItem1.Index = 6;
            resources.ApplyResources(this.menuItem1, "menuItem1");
            // 
            // ExportMI
            // 
            this.ExportMI.Index = 7;
            this.ExportMI.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.CSVExportMI,
            this.XMLExportMI});
            this.ExportMI.Tag = "ExportMI";
            resources.ApplyResources(this.ExportMI, "ExportMI");
            // 
            // CSVExportMI
            // 
            this.CSVExportMI.Index = 0;
            this.CSVExportMI.Tag = "CSVExportMI";
            resources.ApplyResources(this.CSVExportMI, "CSVExportMI");
            this.CSVExportMI.Click += new System.EventHandler(this.CSVExportMI_Click);
            // 
            // XMLExportMI
            // 
            this.XMLExportMI.Index = 1;
            this.XMLExportMI.Tag = "XMLExportMI";
            resources.ApplyResources(this.XMLExportMI, "XMLExportMI");
            this.XMLExportMI.Click += new System.EventHandler(this.XMLExportMI_Click);
            // 
            // menuItem6
            // 
            this.menuItem6.Index = 8;
            resources.ApplyResources(this.menuItem6, "menuItem6");
            // 
            // ExitMI
            // 
            this.ExitMI.Index = 9;
            this.ExitMI.Tag = "ExitMI";
            resources.ApplyResources(this.ExitMI, "ExitMI");
            // 
            // menuItem5
            // 
            this.menuItem5.Index = 1;
            this.menuItem5.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.designerMI,
            this.menuItem8,
            this.ViewerMI});
            resources.ApplyResources(this.menuItem5, "menuItem5");
            // 
            // designerMI
            // 
            this.designerMI.Index = 0;
            this.designerMI.Tag = "designerMI";
            resources.ApplyResources(this.designerMI, "designerMI");
            this.designerMI.Click += new System.EventHandler(this.designerMI_Click);
            // 
            // menuItem8
            // 
            this.menuItem8.Index = 1;
            resources.ApplyResources(this.menuItem8, "menuItem8");
            // 
            // ViewerMI
            // 
            this.ViewerMI.Index = 2;
            this.ViewerMI.Tag = "ViewerMI";
            resources.ApplyResources(this.ViewerMI, "ViewerMI");
            this.ViewerMI.Click += new System.EventHandler(this.ViewerMI_Click);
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
            resources.ApplyResources(this.HelpMI, "HelpMI");
            // 
            // HlpContentMI
            // 
            this.HlpContentMI.Index = 0;
            this.HlpContentMI.Tag = "HlpContentMI";
            resources.ApplyResources(this.HlpContentMI, "HlpContentMI");
            this.HlpContentMI.Click += new System.EventHandler(this.HlpContentMI_Click);
            // 
            // HlpIndexMI
            // 
            this.HlpIndexMI.Index = 1;
            this.HlpIndexMI.Tag = "HlpIndexMI";
            resources.ApplyResources(this.HlpIndexMI, "HlpIndexMI");
            this.HlpIndexMI.Click += new System.EventHandler(this.HlpIndexMI_Click);
            // 
            // HlpSearchMI
            // 
            this.HlpSearchMI.Index = 2;
            this.HlpSearchMI.Tag = "HlpSearchMI";
            resources.ApplyResources(this.HlpSearchMI, "HlpSearchMI");
            this.HlpSearchMI.Click += new System.EventHandler(this.HlpSearchMI_Click);
            // 
            // menuItem4
            // 
            this.menuItem4.Index = 3;
            resources.ApplyResources(this.menuItem4, "menuItem4");
            // 
            // AboutMI
            // 
            this.AboutMI.Index = 4;
            this.AboutMI.Tag = "AboutMI";
            resources.ApplyResources(this.AboutMI, "AboutMI");
            this.AboutMI.Click += new System.EventHandler(this.AboutMI_Click);
            // 
            // LicenseMI
            // 
            this.LicenseMI.Index = 5;
            this.LicenseMI.Tag = "LicenseMI";
            resources.ApplyResources(this.LicenseMI, "LicenseMI");
            this.LicenseMI.Click += new System.EventHandler(this.LicenseMI_Click);
            // 
            // ConfigListView
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.midSplitter);
            this.Controls.Add(this.bottomPN);
            this.Controls.Add(this.topPN);
            this.Controls.Add(this.toolBar1);
            this.Menu = this.mainMenu1;
            this.Name = "ConfigListView";
            this.helpProvider1.SetShowHelp(this, ((bool)(resources.GetObject("$this.ShowHelp"))));
            this.Tag = "Res=GardeRen";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Closed += new System.EventHandler(this.ConfigListView_Closed);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConfigListView_FormClosing);
            this.Resize += new System.EventHandler(this.ConfigListView_Resize);
            this.topPN.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.c1FG4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.c1FG1)).EndInit();
            this.rightPN.ResumeLayout(false);
            this.rightPN.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1FG5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.c1FG2)).EndInit();
            this.leftPN.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.c1FG3)).EndInit();
            this.bottomPN.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.c1FG)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        
        /// <summary>
        /// Sets the main menu captions from resource keys that are equal to the menu item names.
        /// The project, export and designer entries are not covered here.
        /// </summary>
        private void ChangeTextInMainMenu(MSIResources r)
        {
            this.FileMI.Text = r.GetString("FileMI");
            this.HelpMI.Text = r.GetString("HelpMI");
            this.ExitMI.Text = r.GetString("ExitMI");
            this.AboutMI.Text = r.GetString("AboutMI");
            this.LicenseMI.Text = r.GetString("LicenseMI");
            this.ImportMI.Text = r.GetString("ImportMI");
        }
        
        /// <summary>
        /// The context menu captions use the same key scheme. AddIfcMI and DeleteIfcMI are not set
        /// here and keep their text from the form's resources.
        /// </summary>
        private void ChangeTextInContextMenus(MSIResources r)
        {
            this.AddDeviceMI.Text = r.GetString("AddDeviceMI");
            this.DelDeviceMI.Text = r.GetString("DelDeviceMI");
            this.addItemMI.Text = r.GetString("addItemMI");
            this.deleteItemMI.Text = r.GetString("deleteItemMI");
            this.copyItemMI.Text = r.GetString("copyItemMI");
            this.SearchAndReplaceMI.Text = r.GetString("SearchAndReplaceMI");
        }
        
        /// <summary>
        /// ProgramConfig.Init fills m_ConfigData by reference, using the startup directory, the
        /// software type and the culture. The project record and every table are reset only on
        /// success. On failure m_cnfData keeps the previous project and the callers skip
        /// InitConfTree.
        /// </summary>
        private bool InitConfig()
        {
            ProgramConfig config = new ProgramConfig();
            if (config.Init(ref this.m_ConfigData, Application.StartupPath, CONSTANTS.GetSwType(), this.m_CultureString))
            {
                this.m_cnfData = this.m_ConfigData.CnfData;
                this.ResetToInit();
                return true;
            }
            return false;
        }
        
        private void InitConfTree()
        {
            // The project database lives at base directory\data directory\name.cdb. For example,
            // "Base", "Data" and "Plant" give Base\Data\Plant.cdb.
            string szDbFileName = this.m_cnfData.szBaseDir + @"\" + this.m_cnfData.szDataDir + @"\" + this.m_cnfData.szName + ".cdb";
            // ConfTV is given the tree control, the project name, the database path and the
            // culture. NewInitCtrl then fills the tree and uses the image list for the node icons.
            this.confTree = new ConfTV(this.tV, this.m_cnfData.szName, szDbFileName, this.m_CultureString);
            this.confTree.NewInitCtrl(this.m_cnfData.szName, szDbFileName, this.ImageList);
            // This shares the tree builder's Hashtable object.
            this.m_Items = this.confTree.m_Items;
            // Nulling the adapters here is what makes the Read methods reload. ReadInterface,
            // ReadLastPID and ReadDevice only query when their adapter is null, so without this
            // they would keep showing the previous project's tables.
            this.ResetToInit();
            // This call sets m_conn, which every later Read method uses. It must stay first. Its
            // own call to ReadInterface already fills the interface tables, so the next line only
            // fills tables whose adapters are still null.
            this.ReadConfigDatabase();
            this.ReadInterface();
            this.ReadLastPID();
            this.ReadDevice();
            // ReadVersion must run before the grid readers below. Every ConfigFG takes
            // m_bOldModbusFormat when it is constructed, so a later change would not reach grids
            // that are already built.
            this.ReadVersion();
            // The device grid is filled first, then every item with no filter, then the interface
            // list, which filters interfaces by the devices already loaded.
            this.ReadDevicesToFlexGrid();
            this.ReadItemsToFlexGrid(null);
            this.ReadInterfacesToFlexGrid();
        }
        
        /// <summary>
        /// Disables saving and forgets every database table. m_conn, m_bProjectChanged,
        /// m_bConfigChanged and m_bOldModbusFormat are not touched here. A project switch therefore
        /// gets its new values only when ReadConfigDatabase and ReadVersion run afterwards.
        /// </summary>
        private void ResetToInit()
        {
            this.SaveTLB.Enabled = false;
            this.saveProjectMI.Enabled = false;
            this.m_daDev = null;
            this.m_dtDev = null;
            this.m_bDevTableChanged = false;
            this.m_daItem = null;
            this.m_dtItem = null;
            this.m_drArrItem = null;
            this.m_bItemTableChanged = false;
            this.m_daIfc = null;
            this.m_dtIfc = null;
            this.m_drArrIfc = null;
            this.m_bIfcTableChanged = false;
            this.m_daComP = null;
            this.m_dtComP = null;
            this.m_drArrComP = null;
            this.m_bComPortTableChanged = false;
            this.m_daPbus = null;
            this.m_dtPbus = null;
            this.m_drArrPbus = null;
            this.m_bPbusTableChanged = false;
            this.m_daPid = null;
            this.m_dtPid = null;
            this.m_drPid = null;
            this.m_bPidTableChanged = false;
        }
        
        /// <summary>
        /// Fills c1FG3 with the record of the given project and switches the grid's edit handling
        /// to project mode.
        /// </summary>
        private void InitListViewForProjectData(CONFIG confProject)
        {
            this.cfgFG3 = new ConfigFG(this.c1FG3, this.m_CultureString, this.m_bOldModbusFormat);
            this.m_dtXML = this.cfgFG3.SetProjectDataToGrid(confProject.szName);
            // m_ProjectMode tells c1FG3_AfterEdit how to read the grid: 0 is project data and 1 is
            // server settings.
            this.m_ProjectMode = 0;
        }
        
        /// <summary>
        /// Fills c1FG3 with the server settings and switches the grid's edit handling to general
        /// mode.
        /// </summary>
        private void InitListViewForGeneralData(CONFIG confProject)
        {
            this.cfgFG3 = new ConfigFG(this.c1FG3, this.m_CultureString, this.m_bOldModbusFormat);
            this.m_dtXML2 = this.cfgFG3.SetGeneralDataToGrid(confProject.szName);
            this.m_ProjectMode = 1;
            // Owner drawing is needed for the password masking in the drawing handler.
            this.c1FG3.DrawMode = DrawModeEnum.OwnerDraw;
        }
        
        /// <summary>
        /// Opens the Devices table of the active project's database and sets m_conn. Every other
        /// Read method depends on that connection string.
        /// </summary>
        private void ReadConfigDatabase()
        {
            // Rows are ordered by interface, then address, then family. For example, devices on
            // interface 2 at addresses 5 and 3 come out as address 3 and then address 5.
            string cmd = "SELECT GeraeteCodierung,GeraeteFamilie,Adresse,Interfacenummer,* FROM Devices ORDER BY Interfacenummer,Adresse,GeraeteFamilie";
            // This is the same path that InitConfTree builds: the base directory, the data
            // directory, then the project name with .cdb.
            string dataSource = this.m_cnfData.szBaseDir + @"\" + this.m_cnfData.szDataDir + @"\" + this.m_cnfData.szName + ".cdb";
            
            this.Cursor = Cursors.WaitCursor;
            try
            {
                // The Jet 4.0 OLE DB provider is available only to 32-bit processes, so the
                // application cannot run as 64-bit while it uses this connection string.
                this.m_conn = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + dataSource + ";";
                // The adapter keeps the SELECT and the connection string. Fill opens the
                // connection and closes it again on its own, so no connection object is held open
                // between calls.
                this.m_daDev = new OleDbDataAdapter(cmd, this.m_conn);
                this.m_dtDev = new DataTable("Devices");
                this.m_daDev.Fill(this.m_dtDev);
                // The command builder derives INSERT, UPDATE and DELETE from the SELECT. Update
                // and delete generation needs a key column in the selected table. The commands are
                // fetched right away so that a table without one fails here, not at save time.
                OleDbCommandBuilder builder = new OleDbCommandBuilder(this.m_daDev);
                this.m_daDev.InsertCommand = builder.GetInsertCommand();
                this.m_daDev.DeleteCommand = builder.GetDeleteCommand();
                this.m_daDev.UpdateCommand = builder.GetUpdateCommand();
                // The interface, COM port and Profibus tables are loaded as part of opening the
                // database. ReadInterface reports any error in them itself.
                this.ReadInterface();
            }
            catch (Exception ex)
            {
                // If this fails after the connection string was set, the later Read methods still
                // try that string. The message shows only the exception text.
                MESSAGE.Exception(ex.Message);
            }
            this.Cursor = Cursors.Default;
        }
        
        /// <summary>
        /// Loads the Interfaces, Comports and Profibus tables, each only if its adapter is still
        /// null, and gives each one generated INSERT, DELETE and UPDATE commands. An exception in
        /// one table skips the tables after it, and it is reported rather than thrown.
        /// </summary>
        private void ReadInterface()
        {
            string cmd;
            
            try
            {
                if (this.m_daIfc == null)
                {
                    cmd = "SELECT * FROM Interfaces ORDER BY Nr";
                    this.m_daIfc = new OleDbDataAdapter(cmd, this.m_conn);
                    this.m_dtIfc = new DataTable("Interfaces");
                    this.m_daIfc.Fill(this.m_dtIfc);
                    OleDbCommandBuilder builder = new OleDbCommandBuilder(this.m_daIfc);
                    this.m_daIfc.InsertCommand = builder.GetInsertCommand();
                    this.m_daIfc.DeleteCommand = builder.GetDeleteCommand();
                    this.m_daIfc.UpdateCommand = builder.GetUpdateCommand();
                }
                if (this.m_daComP == null)
                {
                    cmd = "SELECT * FROM Comports ORDER BY ComPort";
                    this.m_daComP = new OleDbDataAdapter(cmd, this.m_conn);
                    this.m_dtComP = new DataTable("Interfaces");
                    this.m_daComP.Fill(this.m_dtComP);
                    OleDbCommandBuilder builder2 = new OleDbCommandBuilder(this.m_daComP);
                    this.m_daComP.InsertCommand = builder2.GetInsertCommand();
                    this.m_daComP.DeleteCommand = builder2.GetDeleteCommand();
                    this.m_daComP.UpdateCommand = builder2.GetUpdateCommand();
                }
                if (this.m_daPbus == null)
                {
                    cmd = "SELECT * FROM Profibus ORDER BY Nr";
                    this.m_daPbus = new OleDbDataAdapter(cmd, this.m_conn);
                    this.m_dtPbus = new DataTable("Interfaces");
                    this.m_daPbus.Fill(this.m_dtPbus);
                    OleDbCommandBuilder builder3 = new OleDbCommandBuilder(this.m_daPbus);
                    this.m_daPbus.InsertCommand = builder3.GetInsertCommand();
                    this.m_daPbus.DeleteCommand = builder3.GetDeleteCommand();
                    this.m_daPbus.UpdateCommand = builder3.GetUpdateCommand();
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }
        
        /// <summary>
        /// Loads the PID table once per project. The table stays cached until ResetToInit nulls its
        /// adapter.
        /// </summary>
        private void ReadLastPID()
        {
            string cmd;
            
            try
            {
                if (this.m_daPid == null)
                {
                    cmd = "SELECT * FROM PID";
                    this.m_daPid = new OleDbDataAdapter(cmd, this.m_conn);
                    this.m_dtPid = new DataTable("PID");
                    this.m_daPid.Fill(this.m_dtPid);
                    if (this.m_dtPid.Rows.Count > 0)
                    {
                        this.m_drPid = this.m_dtPid.Rows[0];
                    }
                    // The PID adapter gets only an UpdateCommand. Changes to the existing PID row
                    // can be saved, but added or deleted PID rows cannot. If the table is empty,
                    // m_drPid stays null, and adding or copying items depends on it.
                    OleDbCommandBuilder builder = new OleDbCommandBuilder(this.m_daPid);
                    this.m_daPid.UpdateCommand = builder.GetUpdateCommand();
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }
        
        /// <summary>
        /// Loads the Items table once per project, ordered by interface, address, hierarchy and
        /// item name. The grid readers and the item menu handlers call it before they use m_dtItem.
        /// </summary>
        private void ReadDevice()
        {
            string cmd = "SELECT Hierachie,ItemName,GeraeteFamilie,Interfacenummer,Adresse,Beschreibung,* FROM Items ORDER BY Interfacenummer,Adresse,Hierachie,Itemname";
            
            try
            {
                if (this.m_daItem == null)
                {
                    this.m_daItem = new OleDbDataAdapter(cmd, this.m_conn);
                    this.m_dtItem = new DataTable("Items");
                    this.m_daItem.Fill(this.m_dtItem);
                    OleDbCommandBuilder builder = new OleDbCommandBuilder(this.m_daItem);
                    this.m_daItem.InsertCommand = builder.GetInsertCommand();
                    this.m_daItem.DeleteCommand = builder.GetDeleteCommand();
                    this.m_daItem.UpdateCommand = builder.GetUpdateCommand();
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }
        
        /// <summary>
        /// Reads the first VersionInfo row and sets m_bOldModbusFormat from the major and minor
        /// numbers. The patch level and the version string are read but do not affect the result.
        /// </summary>
        private void ReadVersion()
        {
            string cmd = "SELECT * FROM VersionInfo";
            
            try
            {
                // A new adapter is built on each call, so the version is read from the database
                // every time rather than cached.
                OleDbDataAdapter adapter = new OleDbDataAdapter(cmd, this.m_conn);
                DataTable table = new DataTable("VersionInfo");
                adapter.Fill(table);
                if (table.Rows.Count <= 0)
                {
                    return;
                }
                
                DataRow dr = table.Rows[0];
                int nMajor = DBUTILS.GetDbValue(0, "MAJORVER", dr);
                int nMinor = DBUTILS.GetDbValue(0, "MINORVER", dr);
                int nPatch = DBUTILS.GetDbValue(0, "PATCHLEVEL", dr);
                string vI = DBUTILS.GetDbValue("", "VersionString", dr);
                
                // Databases whose VersionInfo is below 1.2 use the old Modbus format. For example,
                // 0.9 and 1.1 give true, while 1.2 and 2.0 give false. If the table has no row,
                // the method returns early and the flag keeps its previous value; it starts as
                // true and ResetToInit does not reset it.
                if ((nMajor < 1) || ((nMajor == 1) && (nMinor < 2)))
                {
                    this.m_bOldModbusFormat = true;
                }
                else
                {
                    this.m_bOldModbusFormat = false;
                }
                
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }
        
        /// <summary>
        /// Loads the Items table if needed and refills the device grid from m_dtDev.
        /// ReadConfigDatabase must already have loaded m_dtDev.
        /// </summary>
        private void ReadDevicesToFlexGrid()
        {
            this.ReadDevice();
            try
            {
                // While the flag is set, the AfterSelChange handlers return at once, because
                // refilling a grid moves its selection and would otherwise reload the property
                // panes mid-fill. Every catch clears it again so the handlers are not silenced for
                // good.
                this.m_bReadToFgIsActiv = true;
                this.cfgFG1 = new ConfigFG(this.c1FG1, this.m_CultureString, this.m_bOldModbusFormat);
                // The grid is hidden while it is filled. If the fill throws, the catch below does
                // not make it visible again.
                this.c1FG1.Visible = false;
                this.cfgFG1.SetDevicesToGrid(this.m_dtDev, null);
                this.c1FG1.Visible = true;
                this.m_bReadToFgIsActiv = false;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
                this.m_bReadToFgIsActiv = false;
            }
        }
        
        /// <summary>
        /// Refills the item grid. A null szCmd shows every item; otherwise only rows that match the
        /// filter are shown. For example, "Interfacenummer = 2 AND Adresse = 5" lists the items of
        /// one device.
        /// </summary>
        private void ReadItemsToFlexGrid(string szCmd)
        {
            this.ReadDevice();
            try
            {
                this.m_bReadToFgIsActiv = true;
                this.cfgFG = new ConfigFG(this.c1FG, this.m_CultureString, this.m_bOldModbusFormat);
                this.c1FG.Visible = false;
                // The rows shown are kept in m_drArrItem, which DeleteRow checks before it deletes
                // anything.
                this.m_drArrItem = this.cfgFG.SetItemsToGrid(this.m_dtItem, szCmd);
                this.c1FG.Visible = true;
                this.m_bReadToFgIsActiv = false;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
                this.m_bReadToFgIsActiv = false;
            }
        }
        
        /// <summary>
        /// Shows the properties of one item, found by its PID, in c1FG2 and switches c1FG2 to item
        /// mode, so that c1FG2_AfterEdit writes into the Items table.
        /// </summary>
        private void ReadSingleItemToFlexGrid(int nPid)
        {
            try
            {
                this.lblProperties.Text = this.res.GetString("LBL_ITEMPROPERTIES");
                // For PID 42 the filter is "PID = 42".
                string szCmd = "PID = " + nPid.ToString();
                this.m_bReadToFgIsActiv = true;
                this.cfgFG2 = new ConfigFG(this.c1FG2, this.m_CultureString, this.m_bOldModbusFormat);
                this.c1FG2.Visible = false;
                // Items have no port settings, so the second property grid is hidden.
                this.c1FG5.Visible = false;
                this.cfgFG2.SetSingleItemToGrid(this.m_dtItem, szCmd);
                this.c1FG2.Visible = true;
                this.m_c1FG2Mode = 1;
                this.m_bReadToFgIsActiv = false;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
                this.m_bReadToFgIsActiv = false;
            }
        }
        
        private void ReadInterfacesToFlexGrid()
        {
            int n;
            string szCmd;
            string szName;
            short grad;
            DataRow[] rs;
            
            // Loads the interface tables if they are not loaded yet. m_dtDev must already hold the
            // devices; a null device table throws inside the loop, and the catch reports it.
            this.ReadInterface();
            try
            {
                szCmd = null;
                grad = 0;
                // Interface numbers run from 1 to 32. Only interfaces that have at least one
                // device are shown. For example, devices on interfaces 1 and 3 give the filter "Nr
                // = 1 OR Nr = 3" and grad = 2. With no devices, szCmd stays null.
                for (n = 1; n <= 32; n++)
                {
                    // DataTable.Select searches only the current in-memory rows, so devices marked
                    // Deleted but not yet saved do not count.
                    rs = this.m_dtDev.Select("Interfacenummer = " + n.ToString());
                    if (rs.Length > 0)
                    {
                        grad++;
                        if (szCmd == null)
                        {
                            szCmd = "Nr = " + n.ToString();
                        }
                        else
                        {
                            szCmd = szCmd + " OR Nr = " + n.ToString();
                        }
                    }
                }
                // When all 32 interface numbers are in use, no further interface can be added.
                if (grad >= 32)
                {
                    this.AddIfcMI.Enabled = false;
                }
                else
                {
                    this.AddIfcMI.Enabled = true;
                }
                this.m_bReadToFgIsActiv = true;
                this.cfgFG4 = new ConfigFG(this.c1FG4, this.m_CultureString, this.m_bOldModbusFormat);
                this.c1FG4.Visible = false;
                // When no device exists, szCmd is null and SetComParaToGrid gets no filter. The
                // rows it returns replace m_drArrIfc.
                this.m_drArrIfc = this.cfgFG4.SetComParaToGrid(this.m_dtIfc, szCmd);
                this.c1FG4.Visible = true;
                this.m_bReadToFgIsActiv = false;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
                this.m_bReadToFgIsActiv = false;
            }
        }
        
        /// <summary>
        /// Shows one interface in c1FG2 and, for known protocols, its COM port or Profibus settings
        /// in c1FG5. The handler flag is set before ReadInterface, so no selection handler reacts
        /// while the panes change.
        /// </summary>
        private void ReadInterfaceToFlexGrid(short nIfcNr)
        {
            try
            {
                this.m_bReadToFgIsActiv = true;
                this.ReadInterface();
                this.lblProperties.Text = this.res.GetString("LBL_IFCPROPERTIES");
                // For interface 3 the filter is "Nr = 3". The interface pane itself is filled with
                // the IFC tag and protocol 0.
                string szCmd = "Nr = " + nIfcNr.ToString();
                this.cfgFG2 = new ConfigFG(this.c1FG2, this.m_CultureString, this.m_bOldModbusFormat);
                this.c1FG2.Visible = false;
                this.c1FG5.Visible = false;
                this.m_drArrIfc = this.cfgFG2.SetSingleComParaToGrid(this.m_dtIfc, szCmd, "IFC", 0);
                this.c1FG2.Visible = true;
                this.m_c1FG2Mode = 0;
                // If no interface row matches, c1FG5 stays hidden and m_c1FG5Mode keeps its
                // previous value.
                if (this.m_drArrIfc.Length > 0)
                {
                    DataRow row = this.m_drArrIfc[0];
                    // Convert.ToByte throws on a null database value. The catch then reports the
                    // error and clears the handler flag.
                    byte nProto = Convert.ToByte(row["Protokoll"]);
                    byte nPort = Convert.ToByte(row["Schnittstelle"]);
                    this.cfgFG5 = new ConfigFG(this.c1FG5, this.m_CultureString, this.m_bOldModbusFormat);
                    // The protocol decides which table the second property grid edits. Protocols
                    // 0, 1, 2 and 5 use a COM port from 1 to 8, and 4, 7 and 9 use a Profibus
                    // entry from 1 to 4. A port out of range falls back to 1; for example, port 12
                    // on protocol 5 shows COM port 1. Any other protocol leaves c1FG5 hidden.
                    switch (nProto)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 5:
                            if ((nPort < 1) || (nPort > 8))
                            {
                                nPort = 1;
                            }
                            szCmd = "ComPort = " + nPort.ToString();
                            this.m_drArrComP = this.cfgFG5.SetSingleComParaToGrid(this.m_dtComP, szCmd, "COMPORT", nProto);
                            this.c1FG5.Visible = true;
                            // m_c1FG5Mode tells c1FG5_AfterEdit which table receives the edits: 0
                            // is the COM port table and 1 is the Profibus table.
                            this.m_c1FG5Mode = 0;
                            break;
                        case 4:
                        case 7:
                        case 9:
                            if ((nPort < 1) || (nPort > 4))
                            {
                                nPort = 1;
                            }
                            szCmd = "Nr = " + nPort.ToString();
                            this.m_drArrPbus = this.cfgFG5.SetSingleComParaToGrid(this.m_dtPbus, szCmd, "PBUS", nProto);
                            this.c1FG5.Visible = true;
                            this.m_c1FG5Mode = 1;
                            break;
                    }
                }
                this.m_bReadToFgIsActiv = false;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
                this.m_bReadToFgIsActiv = false;
            }
        }
        
        /// <summary>
        /// Loads panes according to the text in the selected node's Tag. A node without a tag only
        /// resets the cursor.
        /// </summary>
        private void tV_AfterSelect(object sender, TreeViewEventArgs e)
        {
            string szParam = null;
            // The "/" value is only a starting value. It is replaced before the filter is built.
            string szHierachie = "/";
            
            if ((e.Node != null) && (e.Node.Tag != null))
            {
                this.Cursor = Cursors.WaitCursor;
                szParam = e.Node.Tag.ToString();
                // Item nodes carry "Itemname= " followed by the full path. The 10 skipped
                // characters are that prefix. The path is split at its last '/', and the name
                // keeps the slash. For example, "/A/B/Temp" gives the hierarchy "/A/B" and the
                // name "/Temp". A path without '/' selects nothing.
                int index = szParam.IndexOf("Itemname= ");
                if (index != -1)
                {
                    szParam = szParam.Substring(index + 10);
                    index = szParam.LastIndexOf("/");
                    if (index != -1)
                    {
                        szHierachie = szParam.Substring(0, index);
                        szParam = szParam.Substring(index);
                        // Single quotes are doubled so that names containing quotes stay one
                        // string literal in the DataTable.Select filter.
                        string szCmd =
                            "Hierachie = '" + szHierachie.Replace("'", "''") + "' AND Itemname = '" + szParam.Replace("'", "''") + "'";
                        // Only the first match is shown. When no row matches, the property pane
                        // keeps what it showed before.
                        DataRow[] rs = this.m_dtItem.Select(szCmd);
                        if (rs.Length > 0)
                        {
                            DataRow dr = rs[0];
                            int nPid = Convert.ToInt32(dr["PID"]);
                            this.ReadSingleItemToFlexGrid(nPid);
                        }
                    }
                    this.Cursor = Cursors.Default;
                    return;
                }
                // The tag checks run in order, and the first match wins. Keep the more specific
                // prefixes first if new node kinds are added.
                index = szParam.IndexOf("PartOfName= ");
                if (index != -1)
                {
                    // This skips the 12-character "PartOfName= " prefix. LIKE with a trailing %
                    // lists every item whose hierarchy starts with the node's path.
                    szParam = szParam.Substring(index + 12);
                    string szCmd = "Hierachie LIKE '" + szParam.Trim().Replace("'", "''") + "%'";
                    this.ReadItemsToFlexGrid(szCmd);
                    this.Cursor = Cursors.Default;
                    return;
                }
                // Communication nodes are recognised but load nothing.
                index = szParam.IndexOf("ComNode");
                if (index != -1)
                {
                    this.Cursor = Cursors.Default;
                    return;
                }
                index = szParam.IndexOf("MainNode");
                if (index != -1)
                {
                    // The main node shows the project record and the general node shows the server
                    // settings. Both use c1FG3, and each sets the mode that c1FG3_AfterEdit reads.
                    this.InitListViewForProjectData(this.m_cnfData);
                    this.Cursor = Cursors.Default;
                    return;
                }
                index = szParam.IndexOf("GeneralNode");
                if (index != -1)
                {
                    this.InitListViewForGeneralData(this.m_cnfData);
                    this.Cursor = Cursors.Default;
                    return;
                }
            }
            this.Cursor = Cursors.Default;
        }
        
        private void AboutMI_Click(object sender, EventArgs e)
        {
            AboutDlg dlg = new AboutDlg(Application.ProductName, "Version: " + Assembly.GetExecutingAssembly().GetName().Version.ToString(), Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true), this.m_CultureString);
            dlg.ShowDialog();
        }
        
        /// <summary>
        /// Shows the help text of the selected property in the help box. The box is cleared when
        /// the property has no text, so old help never stays next to a new selection.
        /// </summary>
        private void c1FG2_AfterSelChange(object sender, RangeEventArgs e)
        {
            if (this.m_bReadToFgIsActiv)
            {
                return;
            }
            string sHelp = this.cfgFG2.GetHelpInfoString(e);
            if (sHelp != null)
            {
                this.txtHelpInfo.Text = sHelp;
            }
            else
            {
                this.txtHelpInfo.Text = "";
            }
        }
        
        private void c1FG_Click(object sender, EventArgs e)
        {
        }
        
        /// <summary>
        /// Selecting a row with an item loads that item's properties and enables the item commands.
        /// A negative PID from GetPid disables delete, copy and search.
        /// </summary>
        private void c1FG_AfterSelChange(object sender, RangeEventArgs e)
        {
            if (this.m_bReadToFgIsActiv)
            {
                return;
            }
            int nPid = this.cfgFG.GetPid(e);
            if (nPid >= 0)
            {
                this.ReadSingleItemToFlexGrid(nPid);
                this.deleteItemMI.Enabled = true;
                this.copyItemMI.Enabled = true;
                this.SearchAndReplaceMI.Enabled = true;
                // The right panel is widened to the property grid's last column plus a 30-pixel
                // margin.
                this.rightPN.Width = this.c1FG2.Cols[this.c1FG2.Cols.Count - 1].Right + 30;
            }
            else
            {
                this.deleteItemMI.Enabled = false;
                this.copyItemMI.Enabled = false;
                this.SearchAndReplaceMI.Enabled = false;
            }
        }

        /// <summary>
        /// The grid row is already gone, and BeforeDeleteRow has marked the data row Deleted, so
        /// only the flags and the save button change here.
        /// </summary>
        private void c1FG_AfterDeleteRow(object sender, RowColEventArgs e)
        {
            this.m_bItemTableChanged = true;
            this.SaveTLB.Enabled = true;
            this.saveProjectMI.Enabled = true;
        }
        
        private void c1FG_BeforeDeleteRow(object sender, RowColEventArgs e)
        {
            string name;
            int nPid;
            
            int r = e.Row;
            // The name and the PID come from the named grid columns. Convert.ToInt32 of an empty
            // cell gives 0, and DeleteRow treats 0 as a real PID.
            name = Convert.ToString(this.c1FG[r, "Itemname"]);
            nPid = Convert.ToInt32(this.c1FG[r, "PID"]);
            // Cancelling keeps the grid row whenever the user declines or no matching data row was
            // found, so the grid and the table stay in step.
            if (!this.DeleteRow(name, nPid))
            {
                 e.Cancel = true;
            }
        }
        
        /// <summary>
        /// This returns true only when the user confirms and a live row with that PID exists. The
        /// row is marked Deleted, not removed, so the adapter's Update later sends the DELETE.
        /// Deleted rows are skipped because reading their fields throws.
        /// </summary>
        private bool DeleteRow(string szItem, int nPid)
        {
            int nRowPid;
            DataRow dr = null;
                
            // No deletion happens when no items are loaded into the grid, when the PID is
            // negative, or when the name is null.
            if ((this.m_drArrItem != null) && (nPid >= 0) && (szItem != null))
            {
                string szMsg, szTitle;
                DialogResult r;
                
                // The %ITEM% placeholder in the localized text is replaced with the item name.
                szMsg = this.res.GetString("MSG_ITEMDELETE");
                szMsg = szMsg.Replace("%ITEM%", szItem);
                szTitle = this.res.GetString("MSG_DEL");
                r = MessageBox.Show(szMsg, szTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (r == DialogResult.Yes)
                {
                    // This is a linear scan over all rows that stops at the first live row with a
                    // matching PID.
                    for (int n = 0; n < this.m_dtItem.Rows.Count; n++)
                    {
                        dr = this.m_dtItem.Rows[n];
                        if (dr.RowState != DataRowState.Deleted)
                        {
                            nRowPid = Convert.ToInt32(dr["PID"]);
                            if (nRowPid == nPid)
                            {
                                this.m_dtItem.Rows[n].Delete();
                                return true;
                            }
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Writes the edited item row back through UTILSCONFIG. The item table is marked changed
        /// even when the helper returns a negative value.
        /// </summary>
        private void c1FG_AfterEdit(object sender, RowColEventArgs e)
        {
            int row = e.Row;
            int nPid = 0;
            
            // A non-negative return is the PID of the edited item, whose properties are then
            // reloaded.
            nPid = UTILSCONFIG.AfterEditItemtable(this.m_dtItem, this.c1FG, row, this.m_bOldModbusFormat);
            if (nPid >= 0)
            {
                this.ReadSingleItemToFlexGrid(nPid);
            }
            this.SaveTLB.Enabled = true;
            this.saveProjectMI.Enabled = true;
            this.m_bItemTableChanged = true;
        }
        
        private void c1FG2_AfterEdit(object sender, RowColEventArgs e)
        {
            short sIfcType;
            
            // m_c1FG2Mode records what the property grid currently shows: 0 is an interface and 1
            // is an item. At -1 nothing is loaded yet, so edits change nothing.
            if (this.m_c1FG2Mode == 0)
            {
                sIfcType = UTILSCONFIG.AfterEditInterface(this.m_dtIfc, this.c1FG2);
                // A positive return is the edited interface number. Both the single interface and
                // the interface list are reloaded because the protocol or port may have changed.
                if (sIfcType > 0)
                {
                    // The single interface is reloaded first and the list after it.
                    this.ReadInterfaceToFlexGrid(sIfcType);
                    this.ReadInterfacesToFlexGrid();
                }
                this.SaveTLB.Enabled = true;
                this.saveProjectMI.Enabled = true;
                this.m_bIfcTableChanged = true;
            }
            else if (this.m_c1FG2Mode == 1)
            {
                UTILSCONFIG.AfterEditItem(this.m_dtItem, this.c1FG2, this.c1FG, this.m_bOldModbusFormat);
                this.SaveTLB.Enabled = true;
                this.saveProjectMI.Enabled = true;
                this.m_bItemTableChanged = true;
            }
        }
        
        /// <summary>
        /// Copies edited interface values into every live Interfaces row whose Nr equals the key in
        /// row 1 of c1FG2. The UserData of each value cell names the column it writes. Checked
        /// cells store true or false, combo cells store their mapped code, and other cells store
        /// the raw value.
        /// </summary>
        private void AfterEditInterface(object sender, RowColEventArgs e)
        {
            int nRow = e.Row;
            string szFormat;
            DataRow dr = null;
            object o;

            // read Nr
            o = this.c1FG2[1, 1];
            short nIfcTypeOld = Convert.ToInt16(o);
            short nIfcType = 0;
            try
            {
                for (int nr = 0; nr < this.m_dtIfc.Rows.Count; nr++)
                {
                    dr = this.m_dtIfc.Rows[nr];
                    if (dr.RowState != DataRowState.Deleted)
                    {
                        o = dr["Nr"];
                        nIfcType = Convert.ToInt16(o);
                        if (nIfcType == nIfcTypeOld)
                        {
                            short nOldProto = Convert.ToInt16(dr["Protokoll"]);
                            short nOldPort = Convert.ToInt16(dr["Schnittstelle"]);
                            for (int n = 2; n < this.c1FG1.Rows.Count; n++)
                            {
                                CellRange cr = this.c1FG1.GetCellRange(n, 1, n, 1);
                                szFormat = (string) cr.UserData;
                                if ((szFormat != null) && (szFormat.Trim().Length > 0) && (this.c1FG1[n, 1] != null))
                                {
                                    CheckEnum ch = this.c1FG2.GetCellCheck(n, 1);
                                    if (ch == CheckEnum.Checked)
                                    {
                                        dr[szFormat] = true;
                                    }
                                    else if (ch == CheckEnum.Unchecked)
                                    {
                                        dr[szFormat] = false;
                                    }
                                    else
                                    {
                                        if (szFormat == "Protokoll")
                                        {
                                            nOldProto = Convert.ToInt16(dr[szFormat]);
                                        }
                                        else if (szFormat == "Schnittstelle")
                                        {
                                            nOldPort = Convert.ToInt16(dr[szFormat]);
                                        }
                                        if ((cr.Style != null) &&
                                            (cr.Style.ComboList.Trim().Length > 0) && (cr.Style.ComboList.Trim() != "|..."))
                                        {
                                            dr[szFormat] = this.GetValueFromComboList(
                                                szFormat, cr.Style.ComboList.Trim(), cr.Style.UserData, this.c1FG1[n, 1]);
                                        }
                                        else
                                        {
                                            dr[szFormat] = this.c1FG1[n, 1];
                                        }
                                    }
                                }
                            }
                            // The protocol captured before the loop is compared with the stored
                            // one. For example, a change from protocol 0 to 5 resets Schnittstelle
                            // to the default port of protocol 5 and reloads the panes. A change of
                            // the port alone only reloads them.
                            if (nOldProto != Convert.ToInt16(dr["Protokoll"]))
                            {
                                dr["Schnittstelle"] = IFCTYPE.GetDefaultComPort(Convert.ToInt16(dr["Protokoll"]));
                                ReadInterfaceToFlexGrid(nIfcTypeOld);
                            }
                            else if (nOldPort != Convert.ToInt16(dr["Schnittstelle"]))
                            {
                                ReadInterfaceToFlexGrid(nIfcTypeOld);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            this.SaveTLB.Enabled = true;
            this.saveProjectMI.Enabled = true;
            this.m_bIfcTableChanged = true;
        }
        
        /// <summary>
        /// Toolbar buttons run the same code as their menu entries, and the separators do nothing.
        /// </summary>
        private void toolBar1_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            if (e.Button == this.OpenTLB)
            {
                this.openProjectMI_Click(sender, e);
            }
            else if (e.Button == this.NewTLB)
            {
                this.newProjectMI_Click(sender, e);
            }
            else if (e.Button == this.SaveTLB)
            {
                this.SaveDatabaseChanges();
            }
            else if (e.Button == this.AboutTLB)
            {
                this.AboutMI_Click(sender, e);
            }
            else if (e.Button == this.DelProjectTLB)
            {
                this.delProjectMI_Click(sender, e);
            }
        }
        
        private void c1FG3_AfterEdit(object sender, RowColEventArgs e)
        {
            int row = e.Row;
            short nFlags;
            
            // Rows are read by fixed position, so the row order produced by SetProjectDataToGrid
            // and SetGeneralDataToGrid must match these indexes. Every edit rebuilds the whole
            // record from all rows, and it is held until it is saved.
            if (this.m_ProjectMode == 0)
            {
                this.m_ChangedData = new CONFIG();
                // Row 1 cannot be edited because of c1FG3_BeforeEdit, so the name stays as it was
                // loaded. A cell that holds something other than a string makes these casts throw,
                // and this handler has no catch.
                this.m_ChangedData.szName = (string) this.c1FG3[1, 1];
                this.m_ChangedData.szAuthor = (string) this.c1FG3[2, 1];
                this.m_ChangedData.szBaseDir = (string) this.c1FG3[3, 1];
                this.m_ChangedData.szDataDir = (string) this.c1FG3[4, 1];
                this.m_ChangedData.szHisDir = (string) this.c1FG3[5, 1];
                this.m_ChangedData.szAlrDir = (string) this.c1FG3[6, 1];
                this.m_ChangedData.szBatchDir = (string) this.c1FG3[7, 1];
                this.m_ChangedData.szRepDir = (string) this.c1FG3[8, 1];
                this.m_ChangedData.szPicDir = (string) this.c1FG3[9, 1];
                // The change time is stamped on every edit, not at save time.
                this.m_ChangedData.dtUpdate = DateTime.Now;
                m_bProjectChanged = true;
                this.SaveTLB.Enabled = true;
                this.saveProjectMI.Enabled = true;
            }
            else if (this.m_ProjectMode == 1)
            {
                CheckEnum ch;
                
                this.m_ChangedConfig = new CONFIGSERVER();
                // The four check rows form a bit mask in the order 1, 2, 4, 8. For example,
                // checking the first and third rows gives 1 + 4 = 5.
                nFlags = 0;
                row = 1;

                // In general mode, row 1 is the server type and row 2 the test mode. Rows 3 to 6
                // are the four locales, row 7 the separator, rows 8 to 11 the debug check boxes,
                // row 12 the debug file and row 13 the append flag.
                this.m_ChangedConfig.OPCServerType = (string) this.c1FG3[row++, 1];
                CellRange cr = this.c1FG3.GetCellRange(row, 1, row, 1);
                // GetCellRange uses the current row, and the row++ inside the argument then moves
                // to the next row. The combo text is mapped back to its numeric code.
                this.m_ChangedConfig.Testmode = Convert.ToByte(this.GetValueFromComboList(
                    "Testmode", cr.Style.ComboList.Trim(), cr.Style.UserData, this.c1FG3[row++, 1]));
                this.m_ChangedConfig.DefaultLocale = (string) this.c1FG3[row++, 1];
                this.m_ChangedConfig.Locale2 = (string) this.c1FG3[row++, 1];
                this.m_ChangedConfig.Locale3 = (string) this.c1FG3[row++, 1];
                this.m_ChangedConfig.Locale4 = (string) this.c1FG3[row++, 1];
                this.m_ChangedConfig.Separator = (string) this.c1FG3[row++, 1];
                ch = this.c1FG3.GetCellCheck(row++, 1);
                if (ch == CheckEnum.Checked)
                {
                    nFlags++;
                }
                ch = this.c1FG3.GetCellCheck(row++, 1);
                if (ch == CheckEnum.Checked)
                {
                    nFlags = (short) (nFlags + 2);
                }
                ch = this.c1FG3.GetCellCheck(row++, 1);
                if (ch == CheckEnum.Checked)
                {
                    nFlags = (short) (nFlags + 4);
                }
                ch = this.c1FG3.GetCellCheck(row++, 1);
                if (ch == CheckEnum.Checked)
                {
                    nFlags = (short) (nFlags + 8);
                }
                this.m_ChangedConfig.DebugOutputMode = nFlags;
                this.m_ChangedConfig.DebugFileName = (string) this.c1FG3[row++, 1];
                ch = this.c1FG3.GetCellCheck(row++, 1);
                if (ch == CheckEnum.Checked)
                {
                    this.m_ChangedConfig.AppendToDebugFile = true;
                }
                else
                {
                    this.m_ChangedConfig.AppendToDebugFile = false;
                }
                this.m_ChangedConfig.dtUpdate = DateTime.Now;
                m_bConfigChanged = true;
                this.SaveTLB.Enabled = true;
                this.saveProjectMI.Enabled = true;
            }
        }
        
        private void c1FG3_BeforeEdit(object sender, RowColEventArgs e)
        {
            int row = e.Row;
            
            // Row 1 is never editable. In c1FG5 it holds the port number that AfterEditComport and
            // AfterEditPBus use to find the data row to update.
            if (row == 1)
            {
                e.Cancel = true;
            }
        }
        
        /// <summary>
        /// Passwort als Sterne: rows tagged "Password" by ConfigFG.SetGeneralDataToGrid.
        /// </summary>
        private void c1FG3_OwnerDrawCell(object sender, OwnerDrawCellEventArgs e)
        {
            if ((e.Col >= this.c1FG3.Cols.Fixed) && ((this.c1FG3.Rows[e.Row].UserData as string) == "Password"))
            {
                e.Text = new string('*', e.Text.Length);
            }
        }
        
        /// <summary>
        /// Row 1 of the property grid is locked. AfterEditInterface reads the interface number from
        /// that row.
        /// </summary>
        private void c1FG2_BeforeEdit(object sender, RowColEventArgs e)
        {
            int row = e.Row;
            
            if (row == 1)
            {
                e.Cancel = true;
            }
        }
        
        /// <summary>
        /// This maps a combo entry's display text back to its stored number. The entries split on
        /// '|' are matched by position against the int[] in data. For example, the list "Off|On"
        /// with data {0,1} and the cell "On" gives 1.
        /// </summary>
        private object GetValueFromComboList(string colName, string comboList, object data, object cellValue)
        {
            // The raw cell value is returned whenever no entry matches.
            object val = cellValue;
            string[] list = comboList.Split(new char[]{'|'});
            int[] vals = new int[1];
            
            // "|..." marks an ellipsis-button cell that has no list to map, so the raw value is
            // kept.
            if (comboList.Trim() == "|...")
            {
                return cellValue;
            }
            // cellValue must not be null, because GetType is called on it. Values that are not
            // strings are already stored values and pass through unchanged.
            if (cellValue.GetType() != typeof(string))
            {
                return val;
            }
            // Without data, vals is {0}, so only the first list entry can match, and it maps to 0.
            // Text that matches no entry is returned as the original string.
            if (data != null)
            {
                vals = (int[]) data;
            }
            for (int n = 0; (n < list.Length) && (n < vals.Length); n++)
            {
                // Both sides are trimmed, so " On " in the cell matches the entry "On".
                // String.CompareTo compares using the current culture.
                if (list[n].Trim().CompareTo(((string) cellValue).Trim()) == 0)
                {
                    val = vals[n];
                    break;
                }
            }
            return val;
        }
        
        /// <summary>
        /// Both flags are set because the device's items were marked Deleted together with the
        /// device.
        /// </summary>
        private void c1FG1_AfterDeleteRow(object sender, RowColEventArgs e)
        {
            this.SaveTLB.Enabled = true;
            this.saveProjectMI.Enabled = true;
            this.m_bItemTableChanged = true;
            this.m_bDevTableChanged = true;
        }
        
        private void c1FG1_BeforeDeleteRow(object sender, RowColEventArgs e)
        {
            int row = e.Row;
            // The key is read from the grid row that is about to be removed. Convert.ToInt16 gives
            // 0 for an empty cell.
            short nIfcNr = Convert.ToInt16(this.c1FG1[row, "Interfacenummer"]);
            short nAddr = Convert.ToInt16(this.c1FG1[row, "Adresse"]);

            if (!this.DeleteDeviceRow(nIfcNr, nAddr))
            {
                e.Cancel = true;
            }
        }
        
        /// <summary>
        /// This returns true whenever the user confirms, even if no rows matched. The device's
        /// items are marked Deleted together with the device rows, so saving removes both.
        /// </summary>
        private bool DeleteDeviceRow(short nIfcNr, short nAddr)
        {
            DataRow dr = null;

            if (this.m_dtDev != null)
            {
                string szMsg;
                string szTitle;
                DialogResult r;
                
                szMsg = this.res.GetString("MSG_DELDEVICE");
                szTitle = this.res.GetString("MSG_DEL");
                r = MessageBox.Show(szMsg, szTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (r == DialogResult.Yes)
                {
                    string szCmd = "Interfacenummer = " + nIfcNr.ToString() + "AND Adresse = " + nAddr.ToString();
                    // The same filter selects the device rows and the device's items, because both
                    // tables have Interfacenummer and Adresse columns.
                    DataRow[] rs = this.m_dtDev.Select(szCmd);
                    // Select returns an array, so marking rows Deleted inside the loop does not
                    // disturb the enumeration.
                    foreach (DataRow dr1 in this.m_dtItem.Select(szCmd))
                    {
                        dr = dr1;
                        dr.Delete();
                    }
                    for (int n = 0; n < rs.Length; n++)
                    {
                        dr = rs[n];
                        dr.Delete();
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
        
        /// <summary>
        /// The device row is found by interface number and address. c1FG1_BeforeEdit blocks edits
        /// to exactly those columns, so the key read from the grid still matches the stored row.
        /// </summary>
        private void c1FG1_AfterEdit(object sender, RowColEventArgs e)
        {
            int row = e.Row;
            string szFormat = null;
            DataRow dr = null;
            object o;
            
            o = this.c1FG1[row, "Interfacenummer"];
            short nIfcNr = Convert.ToInt16(o);
            o = this.c1FG1[row, "Adresse"];
            short nAddr = Convert.ToInt16(o);
            short nIfcNr1 = 0;
            short nAddr1 = 0;
            try
            {
                // The scan does not stop at the first match, so every live row with the same
                // interface and address is updated.
                for (int r = 0; r < this.m_dtDev.Rows.Count; r++)
                {
                    dr = this.m_dtDev.Rows[r];
                    if (dr.RowState != DataRowState.Deleted)
                    {
                        o = dr["Interfacenummer"];
                        nIfcNr1 = Convert.ToInt16(o);
                        o = dr["Adresse"];
                        nAddr1 = Convert.ToInt16(o);
                        if ((nIfcNr == nIfcNr1) && (nAddr == nAddr1))
                        {
                            // Every named column with a non-null cell is written back, not only
                            // the edited one. For example, editing the description also rewrites
                            // every other column of that device row from the grid.
                            for (int n = 0; n < this.c1FG1.Cols.Count; n++)
                            {
                                szFormat = this.c1FG1.Cols[n].Name;
                                if ((szFormat != null) && (szFormat.Trim().Length > 0) && (this.c1FG1[row, n] != null))
                                {
                                    CellRange cr = this.c1FG1.GetCellRange(row, n, row, n);
                                    CheckEnum ch = this.c1FG1.GetCellCheck(row, n);
                                    // The check state is tested first. A checkbox cell stores a
                                    // bool, a combo cell stores its mapped code, and the code and
                                    // family columns are converted from display names back to
                                    // numbers.
                                    if (ch == CheckEnum.Checked)
                                    {
                                        dr[szFormat] = true;
                                    }
                                    else if (ch == CheckEnum.Unchecked)
                                    {
                                        dr[szFormat] = false;
                                    }
                                    else if ((cr.Style != null) && (cr.Style.ComboList.Trim().Length > 0)
                                        && (cr.Style.ComboList.Trim() != "|..."))
                                    {
                                        dr[szFormat] = this.GetValueFromComboList(
                                            szFormat, cr.Style.ComboList.Trim(), cr.Style.UserData, this.c1FG1[row, n]);
                                    }
                                    else if (szFormat == "GeraeteCodierung")
                                    {
                                        dr[szFormat] = DEVICETYPE.GetCode(Convert.ToString(this.c1FG1[row, n]));
                                    }
                                    else if (szFormat == "GeraeteFamilie")
                                    {
                                        dr[szFormat] = IFCTYPE.GetFamilyTypeFromName(Convert.ToString(this.c1FG1[row, n]));
                                    }
                                    else
                                    {
                                        dr[szFormat] = this.c1FG1[row, n];
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            // The flags are set even when the write-back threw and was reported.
            this.SaveTLB.Enabled = true;
            this.saveProjectMI.Enabled = true;
            this.m_bDevTableChanged = true;
        }
        
        /// <summary>
        /// Writes the edited row of the interface list back into Interfaces by Nr, using the same
        /// cell rules as the device grid, and then refreshes the property panes.
        /// </summary>
        private void c1FG4_AfterEdit(object sender, RowColEventArgs e)
        {
            int row = e.Row;
            string szFormat = null;
            DataRow dr = null;
            object o;
            
            try
            {
                o = this.c1FG4[row, "Nr"];
                short nIfcType = Convert.ToInt16(o);
                short nIfcType1 = 0;
                for (int r = 0; r < this.m_dtIfc.Rows.Count; r++)
                {
                    dr = this.m_dtIfc.Rows[r];
                    if (dr.RowState != DataRowState.Deleted)
                    {
                        o = dr["Nr"];
                        nIfcType1 = Convert.ToInt16(o);
                        if (nIfcType == nIfcType1)
                        {
                            for (int n = 0; n < this.c1FG4.Cols.Count; n++)
                            {
                                szFormat = this.c1FG4.Cols[n].Name;
                                if ((szFormat != null) && (szFormat.Trim().Length > 0) && (this.c1FG4[row, n] != null))
                                {
                                    CellRange cr = this.c1FG4.GetCellRange(row, n, row, n);
                                    CheckEnum ch = this.c1FG4.GetCellCheck(row, n);
                                    if (ch == CheckEnum.Checked)
                                    {
                                        dr[szFormat] = true;
                                    }
                                    else if (ch == CheckEnum.Unchecked)
                                    {
                                        dr[szFormat] = false;
                                    }
                                    else if ((cr.Style != null) && (cr.Style.ComboList.Trim().Length > 0)
                                        && (cr.Style.ComboList.Trim() != "|..."))
                                    {
                                        dr[szFormat] = this.GetValueFromComboList(
                                            szFormat, cr.Style.ComboList.Trim(), cr.Style.UserData, this.c1FG4[row, n]);
                                    }
                                    else if (szFormat == "GeraeteCodierung")
                                    {
                                        dr[szFormat] = DEVICETYPE.GetCode(Convert.ToString(this.c1FG4[row, n]));
                                    }
                                    else if (szFormat == "GeraeteFamilie")
                                    {
                                        dr[szFormat] = IFCTYPE.GetFamilyTypeFromName(Convert.ToString(this.c1FG4[row, n]));
                                    }
                                    else
                                    {
                                        dr[szFormat] = this.c1FG4[row, n];
                                    }
                                }
                            }
                            // Only the first matching interface row is updated. The property panes
                            // are then reloaded so that they show the values just written.
                            this.ReadInterfaceToFlexGrid(nIfcType1);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            this.SaveTLB.Enabled = true;
            this.saveProjectMI.Enabled = true;
            this.m_bIfcTableChanged = true;
        }

        private void ConfigListView_Resize(object sender, EventArgs e)
        {
            // The bottom panel keeps a third of the form height. For example, a height of 900
            // gives 300.
            this.bottomPN.Height = this.Height / 3;
        }

        private void addItemMI_Click(object sender, EventArgs e)
        {
            // Both tables are loaded only if their adapters are null, so tables that are already
            // loaded are reused.
            this.ReadDevice();
            this.ReadLastPID();
            try
            {
                byte anAdresse;
                short GeraeteCodierung;
                byte anInterfaceNumber;
                byte nAnuType;

                // With no items loaded, the command does nothing and shows no message.
                if ((this.m_dtItem != null) && (this.m_dtItem.Rows.Count > 0))
                {
                    // The device values come from row 3 of the item grid, not from the selected
                    // row, so the grid must hold at least that many rows.
                    anAdresse = Convert.ToByte(this.c1FG[3, "Adresse"]);
                    GeraeteCodierung = Convert.ToInt16(this.c1FG[3, "GeraeteCodierung"]);
                    anInterfaceNumber = Convert.ToByte(this.c1FG[3, "Interfacenummer"]);
                    nAnuType = Convert.ToByte(this.c1FG[3, "GeraeteFamilie"]);
                    // DEVICETYPE.Names is indexed by the device code. A code outside its range
                    // throws, and the catch reports it.
                    AddNewDeviceFrm dlg = new AddNewDeviceFrm(
                        this.m_CultureString, this.m_cnfData,  
                        DEVICETYPE.Names[GeraeteCodierung], nAnuType, anInterfaceNumber, GeraeteCodierung, 
                        this.m_bOldModbusFormat);
                    
                    dlg.SetTextToItemtext();
                    dlg.adrComboB.Items.Clear();
                    dlg.adrComboB.Text = "";
                    // The address list holds only the one address taken from the grid.
                    dlg.adrComboB.Items.Add(anAdresse);
                    if (dlg.adrComboB.Items.Count > 0)
                    {
                        dlg.adrComboB.SelectedIndex = 0;
                    }
                    // The dialog receives the PID row so that it can advance LastPid. This is why
                    // the PID table is marked changed alongside the items.
                    if (dlg.ShowDialog(this.m_dtItem, this.m_dtDev, this.m_drPid, anAdresse, true) != DialogResult.OK)
                    {
                        return;
                    }
                    this.SaveTLB.Enabled = true;
                    this.saveProjectMI.Enabled = true;
                    this.m_bItemTableChanged = true;
                    this.m_bPidTableChanged = true;
                    // Afterwards the item grid shows only that device's items. For example,
                    // interface 2 and address 5 give "Interfacenummer = 2 AND Adresse = 5".
                    string szFilter = "Interfacenummer = " + anInterfaceNumber.ToString() + " AND Adresse = " + anAdresse.ToString();
                    ReadItemsToFlexGrid(szFilter);
                }
            }
            catch(Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }
        
        private void copyItemMI_Click(object sender, EventArgs e)
        {
            MSIItemDB dbItem = new MSIItemDB(this.m_CultureString);
            
            try
            {
                if ((this.m_dtItem != null) && (this.m_dtItem.Rows.Count > 0))
                {
                    int source;
                    int dest = 0;
                    
                    // The source PID is taken from the property grid's current row. The filter
                    // below is taken from the item grid's selection.
                    source = Convert.ToInt32(this.c1FG2[this.c1FG2.Selection.r1, "PID"]);
                    // The copy gets the next free PID. For example, LastPid 41 gives the copy PID
                    // 42, and 42 is stored back. m_drPid must exist, which requires a row in the
                    // PID table.
                    dest = Convert.ToInt32(this.m_drPid["LastPid"]);
                    dest++;
                    // The copy is added to the in-memory table only. Nothing reaches the database
                    // until the next save.
                    dbItem.CopySingleItemToTable(this.m_dtItem, source, dest);
                    this.m_drPid["LastPid"] = dest;
                    this.SaveTLB.Enabled = true;
                    this.saveProjectMI.Enabled = true;
                    this.m_bItemTableChanged = true;
                    this.m_bPidTableChanged = true;
                    // The selected row of the item grid gives the device whose items are listed
                    // again.
                    byte nIfcNr = Convert.ToByte(this.c1FG[this.c1FG.Selection.r1, "Interfacenummer"]);
                    ushort anAdresse = Convert.ToUInt16(this.c1FG[this.c1FG.Selection.r1, "Adresse"]);
                    string szFilter = "Interfacenummer = " + nIfcNr.ToString() + " AND Adresse = " + anAdresse.ToString();
                    ReadItemsToFlexGrid(szFilter);
                }
            }
            catch(Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }

        private void deleteItemMI_Click(object sender, EventArgs e)
        {
            try
            {
                string name;
                int nPid;
                
                // The name and the PID of the selected row are read before the confirmation. Any
                // exception in reading them is reported by the catch.
                name = Convert.ToString(this.c1FG[this.c1FG.Selection.r1, "Itemname"]);
                nPid = Convert.ToInt32(this.c1FG[this.c1FG.Selection.r1, "PID"]);
                if (this.DeleteRow(name, nPid))
                {
                    this.SaveTLB.Enabled = true;
                    this.saveProjectMI.Enabled = true;
                    this.m_bItemTableChanged = true;
                    // The grid row is removed only after the data row was marked Deleted, so a
                    // declined confirmation leaves both unchanged.
                    this.c1FG.Rows.Remove(this.c1FG.Selection.r1);
                }
            }
            catch(Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }

        private void AddDeviceMI_Click(object sender, EventArgs e)
        {
        }

        private void DelDeviceMI_Click(object sender, EventArgs e)
        {
            try
            {
                short nIfcNr;
                short nAddr;
                
                // This is the key of the selected device row. DeleteDeviceRow then asks for
                // confirmation before marking rows Deleted.
                nIfcNr = Convert.ToInt16(this.c1FG1[this.c1FG1.Selection.r1, "Interfacenummer"]);
                nAddr = Convert.ToInt16(this.c1FG1[this.c1FG1.Selection.r1, "Adresse"]);
                if (this.DeleteDeviceRow(nIfcNr, nAddr))
                {
                    this.SaveTLB.Enabled = true;
                    this.saveProjectMI.Enabled = true;
                    this.m_bItemTableChanged = true;
                    this.m_bDevTableChanged = true;
                    // As with items, the grid row is removed only once the data rows were marked
                    // Deleted.
                    this.c1FG1.Rows.Remove(this.c1FG1.Selection.r1);
                }
            }
            catch(Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }

        /// <summary>
        /// Each table is written only if its flag is set, and each flag is cleared only after its
        /// own Update succeeds. An exception stops the remaining writes and leaves the save button
        /// enabled. Tables written before the failure stay saved.
        /// </summary>
        private void SaveDatabaseChanges()
        {
            this.Cursor = Cursors.WaitCursor;
            try
            {
                if (this.m_bItemTableChanged)
                {
                    // A duplicate item name or PID aborts the whole save before anything is
                    // written, so no table is saved while the items are inconsistent.
                    if (this.CheckAllItemsAndPids())
                    {
                        this.Cursor = Cursors.Default;
                        return;
                    }
                }
                
                // Devices are written before items, and items before the PID counter, so the
                // stored LastPid is never saved ahead of the items that use it.
                if (this.m_bDevTableChanged)
                {
                    // Update sends the INSERT, UPDATE and DELETE commands built when the table was
                    // loaded. AcceptChanges then marks every row unchanged, so a later save sends
                    // only newer edits.
                    this.m_daDev.Update(this.m_dtDev);
                    this.m_dtDev.AcceptChanges();
                    this.m_bDevTableChanged = false;
                }
                
                if (this.m_bItemTableChanged)
                {
                    this.m_daItem.Update(this.m_dtItem);
                    this.m_dtItem.AcceptChanges();
                    this.m_bItemTableChanged = false;
                }
                
                if (this.m_bIfcTableChanged)
                {
                    this.m_daIfc.Update(this.m_dtIfc);
                    this.m_dtIfc.AcceptChanges();
                    this.m_bIfcTableChanged = false;
                }
                
                if (this.m_bComPortTableChanged)
                {
                    this.m_daComP.Update(this.m_dtComP);
                    this.m_dtComP.AcceptChanges();
                    this.m_bComPortTableChanged = false;
                }
                
                if (this.m_bPbusTableChanged)
                {
                    this.m_daPbus.Update(this.m_dtPbus);
                    this.m_dtPbus.AcceptChanges();
                    this.m_bPbusTableChanged = false;
                }
                
                if (this.m_bPidTableChanged)
                {
                    this.m_daPid.Update(this.m_dtPid);
                    this.m_dtPid.AcceptChanges();
                    this.m_bPidTableChanged = false;
                }
                
                // Server settings and project data go to the program configuration file, not to
                // the project database. The flags stay set if the file cannot be opened.
                if (this.m_bConfigChanged)
                {
                    // Each change to the configuration file opens its own ProgramConfig and writes
                    // it with Update.
                    ProgramConfig config = new ProgramConfig();
                    
                    if (config.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())))
                    {
                        config.ChangeConfiguration(this.m_ChangedConfig);
                        config.Update();
                        this.m_bConfigChanged = false;
                    }
                }
                if (this.m_bProjectChanged)
                {
                    ProgramConfig config = new ProgramConfig();
                    
                    if (config.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())))
                    {
                        config.ChangeProject(this.m_ChangedData);
                        config.Update();
                        this.m_bProjectChanged = false;
                    }
                }
                // The save button, which CheckForSavingChanges uses as the dirty flag, is disabled
                // only when every step finished without an exception. A configuration file that
                // could not be opened leaves its flag set even though the button is disabled.
                this.SaveTLB.Enabled = false;
                this.saveProjectMI.Enabled = false;
            }
            catch(Exception ex)
            {
                // The error caption is the fixed text "Fehler", not a localized string.
                this.Cursor = Cursors.Default;
                MessageBox.Show(ex.Message, "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Stop);
            }
            this.Cursor = Cursors.Default;
        }
        
        private void c1FG5_AfterEdit(object sender, RowColEventArgs e)
        {
            this.SaveTLB.Enabled = true;
            this.saveProjectMI.Enabled = true;
            // At -1 no port grid has been loaded, so only the save button is enabled.
            if (this.m_c1FG5Mode == 0)
            {
                this.AfterEditComport(sender, e);
            }
            else if (this.m_c1FG5Mode == 1)
            {
                this.AfterEditPBus(sender, e);
            }
        }
        
        /// <summary>
        /// Copies edited COM port values into the Comports rows whose ComPort equals the key in row
        /// 1. Every live match is updated, and the table is marked changed even when no row
        /// matched.
        /// </summary>
        private void AfterEditComport(object sender, RowColEventArgs e)
        {
            int row = e.Row;
            string szFormat = null;
            DataRow dr = null;

            // read Nr
            CellRange cr = this.c1FG5.GetCellRange(1, 1, 1, 1);
            // The COM port key in row 1 is shown as combo text and is mapped back to its number.
            // The Profibus key is read as a plain number.
            object o = this.GetValueFromComboList("ComPort", cr.Style.ComboList.Trim(), cr.Style.UserData, this.c1FG5[1, 1]);
            short nPort = Convert.ToInt16(o);
            short nPort1 = 0;
            try
            {
                for (int nr = 0; nr < this.m_dtComP.Rows.Count; nr++)
                {
                    dr = this.m_dtComP.Rows[nr];
                    if (dr.RowState != DataRowState.Deleted)
                    {
                        o = dr["ComPort"];
                        nPort1 = Convert.ToInt16(o);
                        if (nPort1 == nPort)
                        {
                            // Data rows start at row 2, below the key row. Each value cell's
                            // UserData holds the name of the table column that it writes.
                            for (int n = 2; n < this.c1FG5.Rows.Count; n++)
                            {
                                cr = this.c1FG5.GetCellRange(n, 1, n, 1);
                                szFormat = (string) cr.UserData;
                                if ((szFormat != null) && (szFormat.Trim().Length > 0) && (this.c1FG5[n, 1] != null))
                                {
                                    CheckEnum ch = this.c1FG5.GetCellCheck(n, 1);
                                    if (ch == CheckEnum.Checked)
                                    {
                                        dr[szFormat] = true;
                                    }
                                    else if (ch == CheckEnum.Unchecked)
                                    {
                                        dr[szFormat] = false;
                                    }
                                    else if ((cr.Style != null) && (cr.Style.ComboList.Trim().Length > 0) && (cr.Style.ComboList.Trim() != "|..."))
                                    {
                                        dr[szFormat] = this.GetValueFromComboList(szFormat, cr.Style.ComboList.Trim(), cr.Style.UserData, this.c1FG5[n, 1]);
                                    }
                                    else
                                    {
                                        dr[szFormat] = this.c1FG5[n, 1];
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            this.SaveTLB.Enabled = true;
            this.saveProjectMI.Enabled = true;
            this.m_bComPortTableChanged = true;
        }
        
        /// <summary>
        /// Uses the same write-back as AfterEditComport for the Profibus table, with its Nr column
        /// as the key.
        /// </summary>
        private void AfterEditPBus(object sender, RowColEventArgs e)
        {
            int row = e.Row;
            string szFormat = null;
            DataRow dr = null;
            
            // read Nr
            CellRange cr = this.c1FG5.GetCellRange(1, 1, 1, 1);
            object o = this.c1FG5[1, 1];
            // The key cell is converted directly. ReadInterfaceToFlexGrid selects Profibus entries
            // 1 to 4.
            short nPort = Convert.ToInt16(o);
            short nPort1 = 0;
            try
            {
                for (int nr = 0; nr < this.m_dtPbus.Rows.Count; nr++)
                {
                    dr = this.m_dtPbus.Rows[nr];
                    if (dr.RowState != DataRowState.Deleted)
                    {
                        o = dr["Nr"];
                        nPort1 = Convert.ToInt16(o);
                        if (nPort1 == nPort)
                        {
                            for (int n = 2; n < this.c1FG5.Rows.Count; n++)
                            {
                                cr = this.c1FG5.GetCellRange(n, 1, n, 1);
                                szFormat = (string) cr.UserData;
                                if ((szFormat != null) && (szFormat.Trim().Length > 0) && (this.c1FG5[n, 1] != null))
                                {
                                    CheckEnum ch = this.c1FG5.GetCellCheck(n, 1);
                                    if (ch == CheckEnum.Checked)
                                    {
                                        dr[szFormat] = true;
                                    }
                                    else if (ch == CheckEnum.Unchecked)
                                    {
                                        dr[szFormat] = false;
                                    }
                                    else if ((cr.Style != null) && (cr.Style.ComboList.Trim().Length > 0)
                                        && (cr.Style.ComboList.Trim() != "|..."))
                                    {
                                        dr[szFormat] = this.GetValueFromComboList(
                                            szFormat, cr.Style.ComboList.Trim(), cr.Style.UserData, this.c1FG5[n, 1]);
                                    }
                                    else
                                    {
                                        dr[szFormat] = this.c1FG5[n, 1];
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            this.SaveTLB.Enabled = true;
            this.saveProjectMI.Enabled = true;
            this.m_bPbusTableChanged = true;
        }
        
        private void c1FG4_BeforeEdit(object sender, RowColEventArgs e)
        {
        }
        
        private void c1FG1_BeforeEdit(object sender, RowColEventArgs e)
        {
            int col = e.Col;
            string st = this.c1FG1.Cols[col].Name;
            
            // The key and type columns are locked because c1FG1_AfterEdit uses interface number
            // and address to find the device row.
            if ((st == "Interfacenummer") || (st == "Adresse") || (st == "GeraeteFamilie") || (st == "GeraeteCodierung"))
            {
                e.Cancel = true;
            }
        }
        
        private void c1FG4_AfterSelChange(object sender, RangeEventArgs e)
        {
            short nIfcNr;
            int nRow;
            
            if (this.m_bReadToFgIsActiv)
            {
                return;
            }
            nRow = e.NewRange.r1;
            // Only interface numbers 1 to 32 enable the device and interface menu items. The
            // property pane is reloaded for any row.
            nIfcNr = Convert.ToInt16(this.c1FG4[nRow, "Nr"]);
            if ((nIfcNr > 0) && (nIfcNr <= 32))
            {
                this.AddDeviceMI.Enabled = true;
                this.DeleteIfcMI.Enabled = true;
                this.rightPN.Width = this.c1FG2.Cols[this.c1FG2.Cols.Count - 1].Right + 30;
            }
            else
            {
                this.AddDeviceMI.Enabled = false;
                this.DeleteIfcMI.Enabled = false;
            }

            this.ReadInterfaceToFlexGrid(nIfcNr);
        }
        
        private void ConfigListView_Closed(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// The user is offered a save first, but the form closes whatever the answer is.
        /// </summary>
        private void ConfigListView_FormClosing(object sender, FormClosingEventArgs e)
        {
            this.CheckForSavingChanges();
        }

        /// <summary>
        /// Row 1 of the port grid holds the key that AfterEditComport and AfterEditPBus use to find
        /// the row to update.
        /// </summary>
        private void c1FG5_BeforeEdit(object sender, RowColEventArgs e)
        {
            if (e.Row == 1)
            {
                e.Cancel = true;
            }
        }

        private void c1FG1_AfterSelChange(object sender, RangeEventArgs e)
        {
            short nIfcNr, nAddr;
            int nRow;
            
            if (this.m_bReadToFgIsActiv)
            {
                return;
            }
            nRow = e.NewRange.r1;
            nIfcNr = Convert.ToInt16(this.c1FG1[nRow, "Interfacenummer"]);
            nAddr = Convert.ToInt16(this.c1FG1[nRow, "Adresse"]);
            // A zero interface number marks a row that is not a device, so no items are listed and
            // device deletion stays disabled.
            if (nIfcNr > 0)
            {
                string szCmd;
                
                // For example, interface 1 and address 7 list only the items of that device.
                szCmd = "Interfacenummer = " + nIfcNr.ToString() + " AND Adresse = " + nAddr.ToString();
                this.ReadItemsToFlexGrid(szCmd);
                this.DelDeviceMI.Enabled = true;
            }
            else
            {
                this.DelDeviceMI.Enabled = false;
            }
        }

        /// <summary>
        /// Each help entry opens the help file set in the constructor, at its contents, index or
        /// search page.
        /// </summary>
        private void HlpContentMI_Click(object sender, EventArgs e)
        {
            Help.ShowHelp(this, this.helpProvider1.HelpNamespace, HelpNavigator.TableOfContents);
        }
        
        private void HlpIndexMI_Click(object sender, EventArgs e)
        {
            Help.ShowHelp(this, this.helpProvider1.HelpNamespace, HelpNavigator.Index);
        }
        
        private void HlpSearchMI_Click(object sender, EventArgs e)
        {
            Help.ShowHelp(this, this.helpProvider1.HelpNamespace, HelpNavigator.Find);
        }

        /// <summary>
        /// Offers to save, asks for a name, creates the database from the Templates folder under
        /// the startup path, makes it the active project and reloads the form. A null name means
        /// the dialog was cancelled, and nothing changes.
        /// </summary>
        private void newProjectMI_Click(object sender, EventArgs e)
        {
            this.CheckForSavingChanges();
            NewProjectDlg dlg = new NewProjectDlg(this.m_CultureString, CONSTANTS.GetSwType());
            string projectName = dlg.GetProjectName();
            if (projectName != null)
            {
                MSIConfDB confDb = new MSIConfDB();
                string dir = Application.StartupPath + @"\Templates";
                // If the database cannot be created, the configuration stays as it was and no
                // event is raised.
                if (confDb.CreateNewProjectDatabase(dir, projectName))
                {
                    ProgramConfig config = new ProgramConfig();
                    if (config.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())))
                    {
                        // The new project becomes active, and Update writes the configuration, so
                        // the following InitConfig reads the new project.
                        config.SetProjectAsActive(projectName);
                        config.Update();
                        if (this.InitConfig())
                        {
                            this.InitConfTree();
                        }
                        // dp is invoked directly, so a ProjectNameEvent subscriber must be
                        // attached before a project is created, opened or deleted.
                        this.dp(projectName);
                    }
                }
            }
        }
        
        /// <summary>
        /// Offers to save, then switches to another project through the configuration file and
        /// reloads the tree and the grids.
        /// </summary>
        private void openProjectMI_Click(object sender, EventArgs e)
        {
            CheckForSavingChanges();
            ProjectSelection dlg = new ProjectSelection(this.m_CultureString);
            string projectName = dlg.GetProjectName(this.m_cnfData.szName);
            // Choosing the project that is already active does nothing.
            if ((projectName != null) && (projectName.CompareTo(this.m_cnfData.szName) != 0))
            {
                ProgramConfig config = new ProgramConfig();
                if (config.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())))
                {
                    config.SetProjectAsActive(projectName);
                    config.Update();
                    if (this.InitConfig())
                    {
                        this.InitConfTree();
                    }
                    this.dp(projectName);
                }
            }
        }
        
        private void saveProjectMI_Click(object sender, EventArgs e)
        {
            this.SaveDatabaseChanges();
        }

        /// <summary>
        /// Shows the license dialog for the current software type and culture.
        /// </summary>
        private void LicenseMI_Click(object sender, EventArgs e)
        {
            LicenseInfo dlg = new LicenseInfo(this.m_CultureString, CONSTANTS.GetSwType());
            dlg.ShowDialog();
        }
        
        private void contextMenuC1FG4_Popup(object sender, EventArgs e)
        {
        }
        
        private void AddDeviceMI_Click_1(object sender, EventArgs e)
        {
        }

        private void AddIfcMI_Click(object sender, EventArgs e)
        {
            // After the loop, was holds the highest interface number without devices. For example,
            // devices on interfaces 1 to 3 only give 32. No interface row is added here; the row
            // with that Nr must already exist in the Interfaces table.
            short nGrad = 0;
            short was = 1;
            
            try
            {
                for (short n = 1; n <= 32; n++)
                {
                    // As in ReadInterfacesToFlexGrid, only devices that are not marked Deleted
                    // count.
                    DataRow[] rs = this.m_dtDev.Select("Interfacenummer = " + n.ToString());
                    if (rs.Length > 0)
                    {
                        nGrad++;
                    }
                    else
                    {
                        was = n;
                    }
                }
                if (nGrad <= 32)
                {
                    // protList runs in parallel to the combo entries, so the selected index maps
                    // to a protocol code. Keep both lists in the same order when adding a
                    // protocol.
                    ArrayList protList = new ArrayList();
                    SelectIfcType dlg = new SelectIfcType(this.m_CultureString);
                    // The combo is filled here, so its entries appear in the order this method
                    // adds them.
                    dlg.IfcProtsCB.Items.Clear();
                    dlg.IfcProtsCB.Items.Add(this.res.GetString("TOOLBOX_ISO1745"));
                    protList.Add((byte) 0);
                    dlg.IfcProtsCB.Items.Add(this.res.GetString("TOOLBOX_MODBUS"));
                    protList.Add((byte) 5);
                    dlg.IfcProtsCB.Items.Add(this.res.GetString("TOOLBOX_MODBUSTCP"));
                    protList.Add((byte) 8);
                    dlg.IfcProtsCB.Items.Add(this.res.GetString("TOOLBOX_MODBUSPBK"));
                    protList.Add((byte) 7);
                    dlg.IfcProtsCB.Items.Add(this.res.GetString("TOOLBOX_PROFIBUS"));
                    protList.Add((byte) 9);
                    if ((dlg.ShowDialog() == DialogResult.OK) && (dlg.IfcProtsCB.SelectedIndex >= 0))
                    {
                        // Only the Protokoll and Schnittstelle columns of the existing row change.
                        DataRow[] rs = this.m_dtIfc.Select("Nr = " + was.ToString());
                        if (rs.Length > 0)
                        {
                            DataRow dr = rs[0];
                            // The selected index picks the protocol from protList. For example,
                            // the third entry, TOOLBOX_MODBUSTCP, gives protocol 8, and
                            // Schnittstelle gets the default port of that protocol.
                            byte nProto = Convert.ToByte(protList[dlg.IfcProtsCB.SelectedIndex]);
                            dr["Protokoll"] = nProto;
                            dr["Schnittstelle"] = IFCTYPE.GetDefaultComPort(nProto);
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }
        
        private void DeleteIfcMI_Click(object sender, EventArgs e)
        {
        }
        
        private void SearchAndReplaceMI_Click(object sender, EventArgs e)
        {
            try
            {
                int nRowStart = this.c1FG.Selection.r1;
                int nColStart = this.c1FG.Selection.c1;
                int nRowEnd = this.c1FG.Selection.r2;
                int nColEnd = this.c1FG.Selection.c2;
                // Search and replace needs a single-row selection below row 1 and right of column
                // 0. Multi-row selections are ignored.
                if ((nRowStart > 1) && (nColStart > 0) && (nRowStart == nRowEnd))
                {
                    // The dialog receives the item grid, the selected cell, the item table, the
                    // culture and the Modbus format. When it returns OK, the item table is marked
                    // changed.
                    SearchAndChange dlg = new SearchAndChange(
                        this.c1FG, nRowStart, nColStart, this.m_dtItem,
                        this.m_CultureString, true, this.m_bOldModbusFormat);
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        this.SaveTLB.Enabled = true;
                        this.saveProjectMI.Enabled = true;
                        this.m_bItemTableChanged = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }
        
        /// <summary>
        /// Exports the rows of the in-memory item table, so unsaved edits are included.
        /// </summary>
        private void CSVExportMI_Click(object sender, EventArgs e)
        {
            Export export = new Export(this.m_CultureString);
            export.WriteToCSV(this.m_dtItem.Rows);
        }
        
        /// <summary>
        /// Exports the same in-memory item rows as the CSV export, written as XML.
        /// </summary>
        private void XMLExportMI_Click(object sender, EventArgs e)
        {
            Export export = new Export(this.m_CultureString);
            export.WriteToXML(this.m_dtItem.Rows);
        }
        
        private void delProjectMI_Click(object sender, EventArgs e)
        {
            this.CheckForSavingChanges();
            ProjectSelection dlg = new ProjectSelection(this.m_CultureString);
            // A null name means no project was chosen, and nothing is deleted.
            string szName = dlg.GetProjectName(this.m_cnfData.szName);
            try
            {
                if (szName != null)
                {
                    DialogResult proceed = MessageBox.Show(this.res.GetString("MSG_DELPROJECT"), this.res.GetString("MSG_DELETE"),
                       MessageBoxButtons.YesNo, MessageBoxIcon.Question );
                    // Only Yes lets the deletion go on.
                    if (proceed == DialogResult.No)
                    {
                        // cancel delete
                        return;
                    }
                    ProgramConfig config = new ProgramConfig();
                    if (config.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())))
                    {
                        string szActPrj;
                        szActPrj = null;
                        CONFIG projectData = new CONFIG();
                        // The name of the active project is read first, because selecting the
                        // project to delete changes which project is active.
                        if (config.GetActiveProject(ref projectData))
                        {
                            szActPrj = projectData.szName;
                        }
                        // The project to delete is made active only long enough to read its
                        // directories and remove its .cdb file. After that, the previous active
                        // project is restored.
                        if (config.SetProjectAsActive(szName))
                        {
                            if (config.GetActiveProject(ref projectData))
                            {
                                string szFileName = projectData.szBaseDir;
                                szFileName = szFileName + @"\" + projectData.szDataDir + @"\" + szName + ".cdb";
                                if (File.Exists(szFileName))
                                {
                                    File.Delete(szFileName);
                                }
                            }
                        }
                        // The project entry is removed from the configuration whether or not a
                        // .cdb file was found.
                        config.DeleteProject(szName);
                        if (szActPrj != null)
                        {
                            // When another project was deleted, the previous active project is
                            // restored. The form is not reloaded and no event is raised, because
                            // the project shown has not changed.
                            if (szActPrj != szName)
                            {
                                config.SetProjectAsActive(szActPrj);
                                config.Update();
                            }
                            else
                            {
                                // If the deleted project was the active one, the first remaining
                                // project becomes active and the form reloads. With none left,
                                // only the configuration is written.
                                DataTable projects = config.GetProjects();
                                string newActPrj = null;
                                if ((projects != null) && (projects.Rows.Count > 0))
                                {
                                    DataRow dr = projects.Rows[0];
                                    newActPrj = (string) dr["ProjectName"];
                                }
                                if (newActPrj != null)
                                {
                                    if (config.SetProjectAsActive(newActPrj))
                                    {
                                        config.Update();
                                        if (this.InitConfig())
                                        {
                                            this.InitConfTree();
                                        }
                                        this.dp(newActPrj);
                                    }
                                    else
                                    {
                                        config.Update();
                                    }
                                }
                                else
                                {
                                    config.Update();
                                }
                            }
                        }
                        else
                        {
                            // With no active project before the deletion, the configuration is
                            // only written.
                            config.Update();
                        }
                    }
                }
            }
            catch(Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }

        private void CheckForSavingChanges()
        {
            // The enabled state of the save button doubles as the dirty flag. Answering No
            // discards nothing explicitly, but the close or project switch that follows drops the
            // unsaved changes.
            if (this.SaveTLB.Enabled)
            {
                DialogResult r;
                
                r = MessageBox.Show(this.res.GetString("MSG_SAVEDBONCLOSE"), this.res.GetString("MSG_SAFETY"), 
                    MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (r == DialogResult.Yes)
                {
                    this.SaveDatabaseChanges();
                }
            }
        }
        
        /// <summary>
        /// This returns true when a conflict was found and reported. Only added and modified rows
        /// are checked, but they are compared against the whole table, so a new row that collides
        /// with an unchanged one is still caught.
        /// </summary>
        private bool CheckAllItemsAndPids()
        {
            DataTable table = null;
            
            try
            {
                // Modified rows are checked before added rows. The first conflict ends the check
                // after a single message.
                table = this.m_dtItem.GetChanges(DataRowState.Modified);
                if (table != null)
                {
                    for (int n = 0; n < table.Rows.Count; n++)
                    {
                        if (this.CheckItemAndPidOfDataRow(table.Rows[n]))
                        {
                            return true;
                        }
                    }
                }
                table = this.m_dtItem.GetChanges(DataRowState.Added);
                if (table != null)
                {
                    for (int n = 0; n < table.Rows.Count; n++)
                    {
                        if (this.CheckItemAndPidOfDataRow(table.Rows[n]))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // An exception here is reported and counts as no conflict, so the save goes on.
                MESSAGE.Exception(ex.Message);
            }
            return false;
        }
        
        /// <summary>
        /// Each check tests for more than one match because the row itself always matches. For
        /// example, two rows with the same hierarchy and name report n = 2. DataTable.Select skips
        /// deleted rows, so a deleted duplicate does not count.
        /// </summary>
        private bool CheckItemAndPidOfDataRow(DataRow dr)
        {
            string szItem, szHie;
            int nPid;
            string szFilter;
            string szFilterPid;
            DataRow[] rs;
            
            try
            {
                szItem = Convert.ToString(dr["Itemname"]);
                szHie = Convert.ToString(dr["Hierachie"]);
                // The rows passed in are copies made by GetChanges. The filters search m_dtItem,
                // which still holds the original of the same row.
                nPid = Convert.ToInt32(dr["PID"]);
                szFilter = "Hierachie = '" + szHie.Replace("'", "''") + "' AND Itemname = '" + szItem.Replace("'", "''") + "'";
                szFilterPid = "PID = " + nPid.ToString();
                rs = this.m_dtItem.Select(szFilter);
                if (rs.Length > 1)
                {
                    string szMsg;
                        
                    szMsg = this.res.GetString("ITEM_CHECKERROR");
                    szMsg = szMsg.Replace("%ITEM%", szItem);
                    szMsg = szMsg.Replace("%HIERARCHIE%", szHie);
                    szMsg = szMsg.Replace("%n%", rs.Length.ToString());
                    MessageBox.Show(szMsg, this.res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return true;
                }
                rs = this.m_dtItem.Select(szFilterPid);
                if (rs.Length > 1)
                {
                    string szMsg;
                    string szList = null;
                    
                    szMsg = this.res.GetString("PID_CHECKERROR");
                    for (int n = 0; n < rs.Length; n++)
                    {
                        DataRow dr1 = rs[n];
                        // Each match adds a line in the form "name ( hierarchy )". For example,
                        // two items that share PID 7 give two such lines in %ITEMLIST%.
                        szList = szList + Convert.ToString(dr1["Itemname"]) + " ( " + Convert.ToString(dr1["Hierachie"]) + " )\n";
                    }
                    szMsg = szMsg.Replace("%PID%", nPid.ToString());
                    szMsg = szMsg.Replace("%ITEMLIST%", szList);
                    MessageBox.Show(szMsg, this.res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    return true;
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return false;
        }
        
        private void designerMI_Click(object sender, EventArgs e)
        {
            // The flag is public and stays set after the form closes, so the code that opened this
            // form can read it.
            this.m_bCallDesigner = true;
            this.Close();
        }

        /// <summary>
        /// The viewer receives the whole configuration, the resources and the culture, and Show is
        /// called with the culture as well.
        /// </summary>
        private void ViewerMI_Click(object sender, EventArgs e)
        {
            Viewer dlg = new Viewer(this.m_ConfigData, this.res, this.m_CultureString);
            dlg.Show(this.m_CultureString);
        }           
        
        /// <summary>
        /// Handler signature for ProjectNameEvent. It receives the name of the project that was
        /// created, opened, or made active after a deletion.
        /// </summary>
        public delegate void ProjectNameChanged(string szProjectName);       
    }
}
