using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.Win32;
using TordeVel;

namespace GALMEVIA
{
    /// <summary>
    /// The editor's shell: fields, constructor, controls, and loading a programmer's program.
    /// </summary>
    internal partial class ProgramEditor : Form
    {
        #region Shell Fields
        private COMMANDLINEPARA m_ARGS;
        private bool m_bShowMessages = true;
        private bool m_bInitActive;
        private ToolTip m_ToolTip;
        private ProgramPrintClass m_PrintClass;

        private short m_DeviceType;
        private byte m_nIfc;
        private short m_TimeBase = 1;                   // 1: hours, 0: minutes
        private const int m_noBits = 8;                 // bits of a digital track
        private const short NoEdit = DONT_EDIT;         // UserData of cells that take no input
        private const int FIRST_SEGMENT_ROW = 2;        // first segment row of the grid

        internal ArrayList m_Programmer;                // PROGRAMMER of all programmer tables
        private ArrayList m_ProgrammerKS108 = new ArrayList();
        private ArrayList m_ProgrammerISO1745 = new ArrayList();
        private ArrayList m_Programmer350x = new ArrayList();

        internal PROGSPUREN[] ASpuren = new PROGSPUREN[0];
        internal PROGSPUREN[] DSpuren = new PROGSPUREN[0];
        internal short[,] AProgFbNr;
        internal short[,] DProgFbNr;
        internal PROGSPURENKS108 SpurenKS108;
        internal PROGSPURENETH ProgSpuren3504;
        internal TordeVel.ProgramParameter350x ProgPara3504;
        internal TordeVel.ProgramParameter240x ProgPara2404;
        internal TordeVel.SegmentParameter350x[] SegmSpuren3504;
        internal TordeVel.SegmentParameter240x[] SegmSpuren2404;

        private ArrayList ZoomData = new ArrayList();   // ZOOM steps of chart 1
        private ArrayList ZoomData2 = new ArrayList();  // ZOOM steps of chart 2
        private double MajorSpace;
        private double MinorSpace;
        private int copyFromPos = -1;
        private DateTime dtLineMoved = DateTime.Now;
        #endregion

        /// <summary>
        /// Opens the editor on the active project of the configuration. args.Mode Nothing is the
        /// interactive editor; the read, write and display modes come from a command line.
        /// </summary>
        internal ProgramEditor(string szCulture, MSICONFIGSTRUCT ConfigData, Opc.Da.Server server, COMMANDLINEPARA args)
        {
            m_CultureString = szCulture;
            m_ConfigData = ConfigData;
            m_Server = server;
            m_ARGS = args;
            m_Res = new PELRAVELResources(m_CultureString);
            nfi = new NumberFormatInfo();
            m_PrintClass = new ProgramPrintClass(m_Res);
            m_SimulationPath = "";
            try
            {
                // Any failure reading the registry, such as a missing key or no access, leaves the
                // simulation path empty; the empty catch lets the editor open anyway.
                RegistryKey rk = Registry.LocalMachine.OpenSubKey("SOFTWARE\\GarviLor Software GmbH\\NET\\PELRAVELPrgEdVers4");
                if (rk != null && rk.GetValue("SimulationPath") != null)
                    m_SimulationPath = rk.GetValue("SimulationPath").ToString();
            }
            catch
            {
            }

            InitializeComponent();
            m_Res.ChangeTextInForm(this);
            ChangeTextInContextMenus(m_Res);
            // Every culture other than "en" checks the German item, so exactly one of the two
            // items is always checked.
            GermanMI.Checked = m_CultureString != "en";
            EnglishMI.Checked = m_CultureString == "en";
            devCommMI.Checked = true;

            // Read and write runs show no message boxes; display modes edit nothing.
            m_bShowMessages = !(m_ARGS.Mode == EDITORMODE.Read || m_ARGS.Mode == EDITORMODE.Write);
            // The programmer tables are always read anew here, and szProgram counts as a
            // command-line search pattern only when a mode was passed.
            InitProgramEditor(m_ARGS.Program, m_ARGS.Programmer, m_ARGS.Number, true, m_ARGS.Mode != EDITORMODE.Nothing);
            SetButtonsAndVariables();
            if (CheckForDisplayMode())
                EnableDisableConfigItems(false);
            // This is set only after the whole setup, so combo box events raised during
            // construction do not reload a program.
            bInitDone = true;
        }

        /// <summary>The project's programmer database: "_Progr" (mode 1) or "_ProgrEuroTh" (mode 2).</summary>
        private DatabaseAccess OpenProgrammerDB(string szSuffix, short mode)
        {
            return new DatabaseAccess(new DBFILE { BaseDir = m_ConfigData.CnfData.szBaseDir, SubDir = m_ConfigData.CnfData.szDataDir,
                Path = m_ConfigData.CnfData.szBaseDir + "\\" + m_ConfigData.CnfData.szDataDir,
                FileName = m_ConfigData.CnfData.szName + szSuffix, ExecutingAssembly = Application.ExecutablePath },
                false, 1, mode, m_CultureString, ".cdb");
        }

        /// <summary>
        /// Loads program szProgram (null: the first) of programmer szProgrammer (null: the first
        /// of all tables) with recipe/program number RezeptNr (&lt;= 0: any) into the grids and
        /// the chart. bNewLists reads the programmer tables anew; bArgsPassed takes szProgram as a
        /// search pattern of the command line.
        /// </summary>
        private void InitProgramEditor(string szProgram, string szProgrammer, short RezeptNr, bool bNewLists, bool bArgsPassed)
        {
            DatabaseAccess db = null, dbEth = null;
            // The caller's flag is kept and restored in finally, so a call made before
            // construction ends cannot set bInitDone early, even when loading throws.
            bool bOrigInit = bInitDone;
            bInitDone = false;                  // the combo boxes change below: no reloads
            try
            {
                db = OpenProgrammerDB("_Progr", 1);
                dbEth = OpenProgrammerDB("_ProgrEuroTh", 2);
                // The lists are read again when asked for, or when they have never been read.
                if (bNewLists || m_Programmer == null)
                {
                    m_ProgrammerKS108.Clear();
                    m_ProgrammerISO1745.Clear();
                    m_Programmer350x.Clear();
                    GetProgrammerGroups(db);
                }
                // the lists of the three programmer tables, in the order of the combo box
                InitProgramEditorKS108(null, "", db, 0, -1);
                InitProgramEditorISO1745(null, "", db, -1, false);
                InitProgramEditor350x(null, "", dbEth, 0, -1);
                // The combo box order is KS108, ISO1745, 350x, so a missing programmer name falls
                // back to the first KS108 entry when that table has one.
                FillProgrammerComboBox(m_ProgrammerKS108);
                FillProgrammerComboBox(m_ProgrammerISO1745);
                FillProgrammerComboBox(m_Programmer350x);
                if (String.IsNullOrEmpty(szProgrammer) && ProgrammerComboBox.Items.Count > 0)
                    szProgrammer = (string)ProgrammerComboBox.Items[0];
                // With an empty combo box nothing is loaded; finally still restores the flag and
                // closes both databases.
                if (String.IsNullOrEmpty(szProgrammer))
                    return;
                // Contains compares whole strings, so the trimmed name must equal the list entry
                // exactly.
                szProgrammer = szProgrammer.Trim();

                int idx;
                // Both tab labels are cleared first, so a label only shows for a programmer type
                // that fills that tab.
                tabPage2.Text = "";
                tabPage3.Text = "";
                // KS108 is tested first, then 350x; any other name is handled as an ISO1745
                // programmer.
                if (m_ProgrammerKS108.Contains(szProgrammer))
                {
                    m_ProgType = PROGRAMMERTYPE.KS108;
                    m_bStylesDone = false;
                    c1FG.Styles.Clear();
                    // This is cleared before the load, so null afterwards means the load found no
                    // stored recipe.
                    SegmASpurenKS108 = null;
                    idx = InitProgramEditorKS108(szProgram, szProgrammer, db, RezeptNr, -1);
                    if (SegmASpurenKS108 == null)       // no recipe stored yet
                        InitDefaultSegments(GBCYCLES_COL);
                    SelectInProgrammerComboBox(m_ProgrammerKS108, idx);
                    MakeEditorGridKS108();
                    FillEditorGridKS108();
                    MakeProgLineDiagramKS108();
                }
                else if (m_Programmer350x.Contains(szProgrammer))
                {
                    m_ProgType = PROGRAMMERTYPE.ETH350x;
                    m_AnzSegmente = 0;
                    idx = InitProgramEditor350x(szProgram, szProgrammer, dbEth, RezeptNr, -1);
                    SelectInProgrammerComboBox(m_Programmer350x, idx);
                    tabPage2.Text = m_Res.GetString("PE_PROGPARA");
                    // The type is taken from m_DeviceType as it stands after the load above; only
                    // the two 3504 types get the 3504 layout, and every other 350x device gets the
                    // 240x grids.
                    if (m_DeviceType == DECLARE.DEVICETYPES.NI_MAXI_3504 || m_DeviceType == DECLARE.DEVICETYPES.NI_MAXI_SME_3504)
                    {
                        MakeEditorGrid3504();
                        FillEditorGrid3504();
                        MakeProgramParameterGrid3504();
                        Fill350xProgramDataGrid();
                        MakeProgLineDiagram3504();
                    }
                    else
                    {
                        MakeEditorGrid2404();
                        FillEditorGrid2404();
                        MakeProgramParameterGrid2404();
                        Fill240xProgramDataGrid();
                        MakeProgLineDiagram2404();
                    }
                }
                else
                {
                    idx = InitProgramEditorISO1745(szProgram, szProgrammer, db, -1, bArgsPassed);
                    // The type is chosen after the load, from m_DeviceType: KS98 and KS98_1 give
                    // KS98, and every other ISO1745 device gives KS9x_1.
                    m_ProgType = (m_DeviceType == DEVICETYPE.KS98 || m_DeviceType == DEVICETYPE.KS98_1) ? PROGRAMMERTYPE.KS98 : PROGRAMMERTYPE.KS9x_1;
                    SelectInProgrammerComboBox(m_ProgrammerISO1745, idx);
                    MakeEditorGrid();
                    FillEditorGrid();
                    MakeProgLineDiagram();
                }
                // The additional parameter tab is never built for KS108.
                if (m_ProgType != PROGRAMMERTYPE.KS108 && m_NoAddParameter > 0 && AddParameter != null)
                {
                    tabPage3.Text = m_Res.GetString("PE_ADDPARA");
                    MakeAddParaGrid();
                    FillAddParameterGrid();
                }
                EnableDisableKS108Functions(m_ProgType == PROGRAMMERTYPE.KS108);
                AutosizeTable();
            }
            catch (Exception ex)
            {
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED1) Exception: " + ex.Message);
                WriteToErrorFile(ex.Message);
                ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                bInitDone = bOrigInit;
                // Both databases are closed on every path, including the early return and an
                // exception.
                if (db != null) db.CloseDB();
                if (dbEth != null) dbEth.CloseDB();
            }
        }

        /// <summary>After loading or saving: nothing changed yet, the buttons follow the program shown.</summary>
        private void SetButtonsAndVariables()
        {
            bCellsChanged = false;
            bRampUnitsChanged = false;
            // Download and print need only a program. Save as, rename and delete also need edit
            // mode. New and upload need a programmer and edit mode.
            bool bProgram = ProgramComboBox.SelectedIndex >= 0;
            bool bEdit = !CheckForDisplayMode();
            SaveAsMI.Enabled = RenameReceipeMI.Enabled = bProgram && bEdit;
            trashToolStripButton.Enabled = DeleteProgMI.Enabled = bProgram && bEdit;
            neuToolStripButton.Enabled = NewReceipeMI.Enabled = ProgrammerComboBox.SelectedIndex >= 0 && bEdit;
            downloadtoolStripButton.Enabled = DownloadMI.Enabled = bProgram;
            uploadtoolStripButton.Enabled = UploadMI.Enabled = ProgrammerComboBox.SelectedIndex >= 0 && bEdit;
            druckenToolStripButton.Enabled = pdfToolStripButton.Enabled = PrintMI.Enabled = PrintPreviewMI.Enabled = PdfExportMI.Enabled = bProgram;
            // For example, programmer "P1" with program "Ramp" shows "P1 - Ramp"; with no program
            // only "P1" shows.
            InfoPN.Text = ProgrammerComboBox.Text + (bProgram ? " - " + ProgramComboBox.Text : "");
        }

        /// <summary>Relabels the items of the chart and grid context menus from the resources.</summary>
        private void ChangeTextInContextMenus(PELRAVELResources res)
        {
            ChangeTextInItems(res, contextMenuStrip1.Items);
            ChangeTextInItems(res, contextMenuStrip2.Items);
        }

        private static void ChangeTextInItems(PELRAVELResources res, ToolStripItemCollection items)
        {
            foreach (ToolStripItem item in items)
            {
                string sz = res.GetString(item.Name);
                // A result equal to the item name is taken as no text found, and the designer text
                // stays.
                if (sz != item.Name)
                    item.Text = sz;
                // Submenus are walked recursively, so nested items are relabeled too.
                if (item is ToolStripMenuItem)
                    ChangeTextInItems(res, ((ToolStripMenuItem)item).DropDownItems);
            }
        }
    }
}
