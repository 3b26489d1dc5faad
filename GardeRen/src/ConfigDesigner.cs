/*
 * Builds the configuration editor window: a Windows Forms form holding data adapters, DataTables
 * and change flags for several configuration tables, grids to edit them, and the menus and toolbar
 * around them. The constructor runs designer setup, shrinks the side and bottom panels to a thin
 * strip, wires two programmer menu handlers, sets the help file for the chosen culture, localizes
 * all texts and then decides which menu items and buttons show. Steps after designer setup sit in
 * a try with an empty catch, so a failure stops the remaining steps silently. Dispose releases the
 * designer's component container.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data;
using System.Windows.Forms;
using C1.Win.C1Chart;

namespace GardeRen
{
    public partial class ConfigDesigner : System.Windows.Forms.Form
    {
        private const short HOFFSET1 = 50;
        private const short VOFFSET1 = 30;

        /// <summary>
        /// Owners attach to these events to hear about project name changes and the designer
        /// closing; each stays null until something subscribes, so raising one needs a null check
        /// first.
        /// </summary>
        public event ProjectNameChanged ProjectNameEvent;
        public event DesignerClose DesignerCloseEvent;

        private ToolBox m_ToolBox;
        private object m_ActiveControl;
        private TordeVel.MSICONFIGSTRUCT m_ConfigData;
        private TordeVel.CONFIG m_cnfData;
        private bool m_bReadToFgIsActiv;
        private string m_conn;
        /// <summary>
        /// The fields from here to m_bPidTableChanged come in groups per area (Dev, Item, Version,
        /// Ifc, ComP, Pbus, Pid): an OleDbDataAdapter, the DataTable it fills and a bool change
        /// flag; Item, Ifc, ComP and Pbus also keep a DataRow array, and Pid keeps a single
        /// DataRow.
        /// </summary>
        private OleDbDataAdapter m_daDev;
        private DataTable m_dtDev;
        private bool m_bDevTableChanged;
        private OleDbDataAdapter m_daItem;
        private DataTable m_dtItem;
        private DataRow[] m_drArrItem;
        private bool m_bItemTableChanged;
        private object m_CellBeforeEdit;
        private bool m_bDontDoCellBeforeEdit;
        private OleDbDataAdapter m_daVersion;
        private DataTable m_dtVersion;
        private bool m_bVersionTableChanged;
        private OleDbDataAdapter m_daIfc;
        private DataTable m_dtIfc;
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
        private DataRow m_drPid;
        private bool m_bPidTableChanged;
        private ConfigFG cfgFG1;
        private ConfigFG cfgFG2;
        private ConfigFG cfgFG3;
        private ConfigFG cfgFG4x;
        private TordeVel.PELRAVELResources res;
        private bool m_bInitDone;
        private DeviceControl m_dev;
        private IfcControl m_ifc;
        private object m_ObjectToCopy;
        private DataTable m_dtItemClone;
        private DataTable m_dtDevClone;
        private bool m_bDontCloseAutomatic;
        private System.Windows.Forms.ToolBar toolBar1;
        private System.Windows.Forms.ToolBarButton NewTLB;
        private System.Windows.Forms.ToolBarButton Sep1;
        private System.Windows.Forms.ToolBarButton OpenTLB;
        private System.Windows.Forms.ToolBarButton SaveTLB;
        private System.Windows.Forms.ToolBarButton Sep2;
        private System.Windows.Forms.ToolBarButton Sep3;
        private System.Windows.Forms.ToolBarButton Sep4;
        private System.Windows.Forms.ToolBarButton AboutTLB;
        private System.Windows.Forms.ImageList ToolBarImageList;
        private System.Windows.Forms.Splitter splitterBottom;
        private System.Windows.Forms.Button ToolboxBTN;
        private System.Windows.Forms.Splitter splitterRight;
        private System.Windows.Forms.Panel MiddlePN;
        private System.Windows.Forms.HelpProvider helpProvider1;
        private System.Windows.Forms.Panel LeftPN;
        private System.Windows.Forms.Panel toolboxPN;
        private System.Windows.Forms.Panel RightPN;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ToolBarButton ActivateConfigTLB;
        private System.Windows.Forms.ToolBarButton Sep5;
        public System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.Panel BottomPN;
        private System.Windows.Forms.MenuItem ImportMI;
        private System.Windows.Forms.MenuItem AboutMI;
        private System.Windows.Forms.MenuItem LicenseMI;
        private System.Windows.Forms.ToolBarButton ImportTLB;
        private System.Windows.Forms.MenuItem FileMI;
        private System.Windows.Forms.MenuItem HelpMI;
        private System.Windows.Forms.ContextMenu contextMenuFG2;
        private System.Windows.Forms.MenuItem addItemMI;
        private System.Windows.Forms.MenuItem copyItemMI;
        private System.Windows.Forms.MenuItem deleteItemMI;
        private System.Windows.Forms.Timer toolboxTimer;
        private System.Windows.Forms.MenuItem HlpContentMI;
        private System.Windows.Forms.MenuItem HlpIndexMI;
        private System.Windows.Forms.MenuItem HlpSearchMI;
        private System.Windows.Forms.MenuItem menuItem4;
        private System.Windows.Forms.MenuItem newProjectMI;
        private System.Windows.Forms.MenuItem openProjectMI;
        private System.Windows.Forms.MenuItem saveProjectMI;
        private System.Windows.Forms.MenuItem menuItem1;
        private System.Windows.Forms.ToolBarButton CopyTLB;
        private System.Windows.Forms.ToolBarButton PasteTLB;
        private System.Windows.Forms.ToolBarButton DeleteTLB;
        private System.Windows.Forms.MenuItem SearchAndReplaceMI;
        private System.Windows.Forms.MenuItem ExportMI;
        private System.Windows.Forms.MenuItem menuItem3;
        private System.Windows.Forms.MenuItem CSVExportMI;
        private System.Windows.Forms.MenuItem XMLExportMI;
        private System.Windows.Forms.ToolBarButton DelProjectTLB;
        private System.Windows.Forms.MenuItem delProjectMI;
        private System.Windows.Forms.MenuItem ExitMI;
        private System.Windows.Forms.ToolBarButton BarTLB;
        private System.Windows.Forms.ToolBarButton LineTLB;
        private System.Windows.Forms.ToolBarButton Sep6;
        private System.Windows.Forms.MenuItem menuItem6;
        private System.Windows.Forms.MenuItem EditMI;
        private System.Windows.Forms.MenuItem GeneralConfigMI;
        private System.Windows.Forms.MenuItem HisGroupMI;
        private System.Windows.Forms.MenuItem AlarmZoneMI;
        private System.Windows.Forms.MenuItem menuItem2;
        private System.Windows.Forms.MenuItem LinediaConfMI;
        private System.Windows.Forms.MenuItem BardiaConfMI;
        private System.Windows.Forms.MenuItem SelectServerMI;
        private System.Windows.Forms.MenuItem menuItem5;
        private System.Windows.Forms.MenuItem EmailMI;
        private System.Windows.Forms.MenuItem addProgrammerMI;
        private System.Windows.Forms.MenuItem CopyProgrammerMI;
        private System.Windows.Forms.MenuItem DelProgrammerMI;
        private System.Windows.Forms.ContextMenu contextMenuProgrammer;
        private System.Windows.Forms.MenuItem ViewMI;
        private System.Windows.Forms.MenuItem ToolboxMI;
        private System.Windows.Forms.ToolBarButton LineDiaATracks;
        private System.Windows.Forms.ToolBarButton LineDiaDTracks;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
        private System.Windows.Forms.MenuItem LineATracksMI;
        private System.Windows.Forms.MenuItem LineDTracksMI;
        private System.Windows.Forms.MenuItem menuItem7;
        private System.Windows.Forms.MenuItem ViewerMI;
        private System.Windows.Forms.ToolBarButton ViewerTLB;
        private System.Windows.Forms.ToolBarButton toolBarButton1;
        private System.Windows.Forms.MenuItem explorerMI;
        private System.Windows.Forms.MenuItem menuItem8;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.ImageList ToolBoxImageList;
        private System.Windows.Forms.MenuItem ImportProgEdMI;
        private C1.Win.C1FlexGrid.C1FlexGrid c1FG2;
        private System.Windows.Forms.Label label1;
        private C1.Win.C1FlexGrid.C1FlexGrid c1FG4;
        private System.Windows.Forms.TextBox txtHelpInfo;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Splitter splitter4;
        private C1.Win.C1FlexGrid.C1FlexGrid c1FG3;
        private C1.Win.C1FlexGrid.C1FlexGrid c1FG1;
        private System.Windows.Forms.MenuItem copyItemMultipleMI;
        /// <summary>
        /// Public, unlike the other state fields, so code outside the form can read and set it
        /// directly.
        /// </summary>
        public bool m_bCallExplorer;
        private ProgrammerControl m_prog;
        /// <summary>
        /// The programmer data uses the interface types IDbConnection and IDbDataAdapter rather
        /// than OleDb classes, so any ADO.NET provider's objects fit here; two DatabaseAccess
        /// objects and two connections keep the plain set apart from the _ET set.
        /// </summary>
        private IDbConnection m_connProg;
        private IDbDataAdapter m_daProg;
        private IDbDataAdapter m_daProgKS108;
        private IDbDataAdapter m_daPRs;
        private TordeVel.DatabaseAccess m_ProgDB;
        private TordeVel.DatabaseAccess m_ProgDB_ET;
        private IDbConnection m_connProgET;
        private DataTable m_ProgDT350x;
        private bool m_bProg_ET_DtChanged;
        private IDbDataAdapter m_daProg350x;
        private DataTable m_ProgDT;
        private DataTable m_ProgDTKS108;
        private DataTable m_ProgDtClone;
        private IDbDataAdapter m_daTrack;
        private DataTable m_TracksDT;
        private IDbDataAdapter m_daBitTexte;
        private DataTable m_BitTexte;
        private DataTable m_PRsDT;
        private IDbDataAdapter m_daAddPara;
        private DataTable m_AddParaDT;
        private IDbDataAdapter m_daAddPara350x;
        private DataTable m_AddParaDT350x;
        private bool m_bProgDtChanged;
        private bool m_bProgDtKS108Changed;
        private ConfigProgrFG cfgFG5;
        private ConfigProgrFG cfgFG4;
        private C1.Win.C1FlexGrid.C1FlexGrid C1FG_Prog;
        private ProgrammerControl m_ActiveProgControl;

        /// <summary>
        /// Field initializers run before the constructor body, so "de" is only a default; the
        /// constructor overwrites it with the caller's culture before any shown code reads it.
        /// </summary>
        private string m_CultureString = "de";
        private string m_szProjectName = "";
        /// <summary>
        /// The two grid modes start at -1 and the saved colors at Black until other members assign
        /// them.
        /// </summary>
        private short m_c1FG1Mode = -1;
        private short m_c1FG3Mode = -1;
        private Color m_savColor = Color.Black;
        private Color m_ifcSavColor = Color.Black;
        private string m_SearchText = "";
        private string m_ReplaceText = "";
        private bool m_bOldModbusFormat = true;
        private Color m_progSavColor = Color.Black;
        private short m_ActiveDeviceType = 41;

 /// <summary>
        /// Generated Constructor
        /// </summary>
        /// <param name="CultureString">Userinterface language</param>
        public ConfigDesigner(string CultureString) {
            #region Klugde-code-segment

            // Runs outside the try below, so an exception while building the designer controls
            // reaches the caller instead of being swallowed, and no panel or menu setup happens.
            InitializeComponent();
            // remove all Controls
            toolboxPN.Width = 4;
            BottomPN.Height = 4;
            RightPN.Width = 4;
            splitterRight.Visible = false;

            // Set the culture string
            m_CultureString = CultureString;

            // Localization
            try {


                // The wait cursor stays on for the whole localization block and is reset after the
                // catch, so it returns to default even when a step throws.
                this.Cursor = Cursors.WaitCursor;

                // Event handling
                CopyProgrammerMI.Click += new System.EventHandler(this.CopyProgrammerMI_Click);
                // These handlers are attached in code, so they only work once construction reaches
                // this point inside the try.
                addProgrammerMI.Click += new System.EventHandler(this.addProgrammerMI_Click);

                // Help
                helpProvider1.HelpNamespace = System.Windows.Forms.Application.StartupPath +
                    TordeVel.MSIFILES.HELP(CONSTANTS.GetSwType() + "_CONFIG", m_CultureString);

                //Finilize context menus
                this.c1FG2.ContextMenu = this.contextMenuFG2;

                // Setup Localization System object
                res = new TordeVel.PELRAVELResources(m_CultureString);

                // Update all texts
                res.ChangeTextInForm(this);
                // Must follow the creation of res, because both text updates read their strings
                // from that resources object; the context menus get their own call.
                this.ChangeTextInContextMenus(res);

                //at the moment, the colors are not implemented
                LineDiaDTracks.Visible = false;
                // These two buttons are hidden here but made visible again further down; the later
                // assignment wins, so after construction they are shown.
                LineDiaATracks.Visible = false;

                //set a few menu items invisible
                ViewerMI.Visible = false;
                menuItem7.Visible = false;
                ViewerTLB.Visible = false;
                explorerMI.Visible = false;
                HisGroupMI.Visible = false;
                AlarmZoneMI.Visible = false;
                menuItem2.Visible = false;
                LinediaConfMI.Visible = false;
                BardiaConfMI.Visible = false;
                EmailMI.Visible = false;
                // The toolbar buttons are looked up by string key; if no button has that key the
                // indexer gives null, the assignment throws, and the empty catch ends setup,
                // leaving every later visibility step undone.
                toolBar1.Buttons["BarTLB"].Visible=false;
                toolBar1.Buttons["LineTLB"].Visible = false;
                toolBar1.Buttons["Sep3"].Visible = false;

                SelectServerMI.Visible = true; // a bit crazy, but this indicates, whether colors are activ

                // Repeats the hiding already done above, so LinediaConfMI ends hidden either way.
                LinediaConfMI.Visible = false;
                // These assignments come last, so the two line-track menu items and both track
                // toolbar buttons end up visible, overriding the earlier hiding of the buttons.
                LineATracksMI.Visible = true;
                LineDTracksMI.Visible = true;
                LineDiaDTracks.Visible = true;
                LineDiaATracks.Visible = true;

                ImportTLB.Visible = false;  // no other importers at the moment
                ImportProgEdMI.Visible = true;
                

          } catch { }

            // Runs after the try/catch, whether the block finished or was cut short by an
            // exception.
            this.Cursor = Cursors.Default;
            #endregion
        }

        /// <summary>
        /// clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            // disposing is true only on an explicit Dispose call; on the finalizer path the
            // managed components are left alone, and the null check covers a form whose designer
            // created no container.
            if (disposing)
                if (components != null)
                    components.Dispose();
            base.Dispose(disposing);
        }

 }
}
