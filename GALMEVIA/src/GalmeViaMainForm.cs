using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Opc;
using Opc.Da;
using Convert = System.Convert;
using TordeVel;
using GALMEVIA.ProjectExtension;

namespace GALMEVIA
{
	/// <summary>
	/// The viewer's MDI main window: reads the configuration, connects to the configured OPC
	/// server, reads the PID table, loads the licensed plug-ins and opens the diagram windows.
	/// </summary>
	public partial class GalmeViaMainForm : Form
	{
		/// <summary>
		/// The same key goes to the configuration, the debug log, the licence check and the
		/// diagram-set reader.
		/// </summary>
		private const string SOFTWARETYPE = "PELRAVEL-NICE";

		internal Opc.Da.Server m_Server = null;
		internal byte m_Optionen = 0;					// licence options (3, 4: plug-ins)
		internal Hashtable m_PIDs = new Hashtable();	// PID (uint) -> item name
		internal int m_bPELRAVELServerType = 0;			// not 0: the server gives PIDs
		internal bool m_bInitReadingDone = false;
		internal MSICONFIGSTRUCT m_ConfigData = new MSICONFIGSTRUCT();
		internal PELRAVELResources m_Res = null;
		internal string m_CultureString = "de";
		private PELRAVELExternDllClass[] m_Projects = null;

		public GalmeViaMainForm()
		{
			// Runs first because the text translation and EnDisMenus below work on the menu items
			// and tool strip it creates.
			InitializeComponent();

			// configuration of the viewer: folders, rights, language and server
			ProgramConfig cnf = new ProgramConfig();
			cnf.Init(ref m_ConfigData, Application.StartupPath, SOFTWARETYPE, m_CultureString);
			// The configured locale replaces "de" only when it is set. Init above was still given
			// "de".
			if (!String.IsNullOrEmpty(m_ConfigData.CnfConfig.DefaultLocale))
				m_CultureString = m_ConfigData.CnfConfig.DefaultLocale;
			// Created only after the locale is final, so every text uses the configured language.
			m_Res = new PELRAVELResources(m_CultureString);
			m_Res.ChangeTextInForm(this);
			new DebugInfo(m_ConfigData.CnfConfig.DebugFileName, Application.StartupPath, SOFTWARETYPE,
				m_ConfigData.CnfConfig.DebugOutputMode, m_ConfigData.CnfConfig.AppendToDebugFile);

			// licence options; without a licence they stay 0
			ushort usMaxItems = 0;
			// Must run before StartProjects, which passes m_Optionen to the plug-in check.
			NICEUTILS.CheckLicense(SOFTWARETYPE, m_Res, ref usMaxItems, ref m_Optionen, m_CultureString);

			// EnDisMenus runs even after a failed connection. In that case it leaves every
			// server-dependent menu disabled.
			if (Connect(m_ConfigData.GeneralData.ProgID_URL))
			{
				InitReading(60);
				StartProjects();
			}
			EnDisMenus();
		}

		/// <summary>
		/// Connects to the server of the URL ("ProgID/{CLSID}" is a server on this computer); a
		/// failure is logged and leaves m_Server null.
		/// </summary>
		internal bool Connect(string szURL)
		{
			try
			{
				// The prefix is added only when no "://" is present. A full URL is used as given.
				if (szURL.IndexOf("://") == -1)
					szURL = UrlScheme.OPCDA + "://localhost/" + szURL;
				Opc.Da.Server server = (Opc.Da.Server)Factory.GetServerForURL(new URL(szURL));
				server.Connect(new ConnectData(null, null));
				// Set only after Connect returns, so a Connect that throws keeps m_Server null.
				m_Server = server;
				// The test is case-sensitive and looks at the whole URL, host included.
				m_bPELRAVELServerType = (szURL.IndexOf("PELRAVEL") != -1) ? 1 : 0;
				Text = Application.ProductName + " - " + m_Server.Name;
				return true;
			}
			catch (Exception ex)
			{
				DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-MF1) Connect " + szURL + ": " + ex.Message);
				m_Server = null;
				return false;
			}
		}

		/// <summary>
		/// Browses the whole address space and fills m_PIDs with the PID property of each item.
		/// Stops after nTimeout seconds.
		/// </summary>
		internal void InitReading(int nTimeout)
		{
			if (m_Server == null)
				return;
			DateTime dtEnd = DateTime.Now.AddSeconds(nTimeout);
			ArrayList items = new ArrayList();
			BrowseFilters filters = new BrowseFilters();
			filters.ReturnAllProperties = false;
			filters.ReturnPropertyValues = false;
			Queue branches = new Queue();
			// null stands for the root of the address space. The queue makes the walk
			// breadth-first.
			branches.Enqueue(null);
			try
			{
				// The deadline is checked only between Browse calls, so one slow call can run past
				// it. Items found so far still get their PIDs, and m_bInitReadingDone is set even
				// after a timeout.
				while (branches.Count > 0 && DateTime.Now < dtEnd)
				{
					BrowsePosition position;
					// position is not passed back, so each branch is browsed with a single call.
					BrowseElement[] elements = m_Server.Browse((ItemIdentifier)branches.Dequeue(), filters, out position);
					if (elements == null)
						continue;
					foreach (BrowseElement element in elements)
					{
						ItemIdentifier id = new ItemIdentifier(element.ItemPath, element.ItemName);
						if (element.IsItem)
							items.Add(id);
						if (element.HasChildren)
							branches.Enqueue(id);
					}
				}
				if (items.Count > 0)
				{
					ItemPropertyCollection[] props = m_Server.GetProperties((ItemIdentifier[])items.ToArray(typeof(ItemIdentifier)),
						new PropertyID[] { Property.MSIPID }, true);
					foreach (ItemPropertyCollection coll in props)
					{
						// Items without a readable PID are left out. When two items share a PID,
						// the later name stays.
						if (coll.Count > 0 && coll[0].ResultID.Succeeded() && coll[0].Value != null)
							m_PIDs[Convert.ToUInt32(coll[0].Value)] = coll.ItemName;
					}
				}
				m_bInitReadingDone = true;
			}
			catch (Exception ex)
			{
				DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-MF2) InitReading: " + ex.Message);
			}
		}

		/// <summary>Loads the plug-ins the licence allows (GALMEVIA.ProjectExtension).</summary>
		private void StartProjects()
		{
			string[] dlls = null, classes = null;
			// dlls and classes are parallel arrays, read with the same index.
			if (!new ProjectClass().CheckIfExistProjects(m_Optionen, ref dlls, ref classes))
				return;
			ArrayList started = new ArrayList();
			for (int n = 0; n < dlls.Length; n++)
			{
				PELRAVELExternDllClass prj = new PELRAVELExternDllClass(this, m_Server);
				// A plug-in that fails Init or Startup is not kept in m_Projects.
				if (!prj.Init(dlls[n], classes[n]))
					continue;
				prj.InitProjectParameters();
				if (prj.Startup())
					started.Add(prj);
			}
			m_Projects = (PELRAVELExternDllClass[])started.ToArray(typeof(PELRAVELExternDllClass));
		}

		private void EnDisMenus()
		{
			bool bServer = (m_Server != null);
			foreach (ToolStripItem mi in new ToolStripItem[] { LineDiaMI, HisLineDiaMI, BarDiaMI, TablesMI, ProcessDiaMI, OpenMI,
				LoadFromFileMI, CommStatusMI, ViewerMI, LineDiaViewerMI, ExportMI, OpenBTN, LineDiaBTN })
				mi.Enabled = bServer;
			menuStrip1.Visible = toolStrip1.Visible = true;
		}

		#region Windows
		private void ShowChild(Form frm)
		{
			frm.MdiParent = this;
			frm.Show();
		}

		/// <summary>Opens a process picture file in a new window; false if the file is missing.</summary>
		internal bool OpenProcessDiagram(string szFile)
		{
			if (String.IsNullOrEmpty(szFile))
				return false;
			// Falls back to the picture folder with the file name only. For example "D:\old\a.xml"
			// becomes szBaseDir\szPicDir\a.xml.
			if (!File.Exists(szFile))
				szFile = m_ConfigData.CnfData.szBaseDir + "\\" + m_ConfigData.CnfData.szPicDir + "\\" + Path.GetFileName(szFile);
			if (!File.Exists(szFile))
				return false;
			ProcessDiagramForm frm = new ProcessDiagramForm(m_CultureString, m_ConfigData, m_Res, m_PIDs, this);
			// All callbacks are set before ShowChild and OpenPicture.
			frm.StartApplication = new ApplicationSelected(StartApplication);
			frm.OpenProcessDiagram = new ProcessDiaSelected(OpenProcessDiagram);
			frm.NewLineDiagram = new LineDiaSelected(NewLineDiagram);
			frm.NewBarDiagram = new BarDiaSelected(NewBarDiagram);
			frm.NewTableDiagram = new TableDiaSelected(NewTableDiagram);
			frm.NewHisDiagram = new HisDiaSelected(NewHisLineDiagram);
			ShowChild(frm);
			// Called after ShowChild, so the window is already an MDI child when the picture is
			// read.
			frm.OpenPicture(szFile, m_Server);
			return true;
		}

		private void StartApplication(string szApplication)
		{
			try
			{
				Process.Start(szApplication);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, m_Res.GetString("MSG_INFO"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		/// <summary>Live line diagram (nMode 0) or XY diagram (nMode 2) from items picked in SelectDiaItems.</summary>
		internal bool NewLineDiagram(short nMode)
		{
			// Start values for the dialog, which may change them through ref.
			int nRefresh = 1000, nDisplayTime = 900;
			ArrayList[] items = new SelectDiaItems(m_ConfigData, m_Res, m_CultureString).ShowDialog(m_Server, ref nRefresh, ref nDisplayTime, m_CultureString, nMode);
			if (items == null)
				return false;
			return OpenLineDiagram(items, nRefresh, nDisplayTime, nMode) != null;
		}

		private bool NewLineDiagram()
		{
			return NewLineDiagram(0);
		}

		internal LineDiagramForm OpenLineDiagram(ArrayList[] items, int nRefresh, int nDisplayTime, short nMode)
		{
			Subscription subscription = OPCUTILS.CreateSubscription(m_Server, nRefresh, items, false, null);
			if (subscription == null)
				return null;
			OPCUTILS.AddItemsToSubscription(subscription, items);
			LineDiagramForm frm = new LineDiagramForm(m_CultureString, m_ConfigData, m_Res, m_Server);
			ShowChild(frm);
			frm.SetPids(m_PIDs);
			frm.SetDiagramItems(subscription, items, nDisplayTime, nMode);
			return frm;
		}

		/// <summary>
		/// History line diagram from SelectHisItemsForm: nDisplayTime 0 shows the period, more than
		/// 0 goes on live after it; nMode 3 is the XY history diagram.
		/// </summary>
		internal bool NewHisLineDiagram(int nDisplayTime, short nMode)
		{
			// The dialog opens on the last hour.
			DateTime dtEnd = DateTime.Now, dtStart = dtEnd.AddHours(-1);
			string szGroup = null;
			ArrayList[] items = new SelectHisItemsForm(m_ConfigData, m_Res, m_CultureString).ShowDialog(m_Server, null, ref dtStart, ref dtEnd, ref szGroup, nMode, true);
			if (items == null)
				return false;
			LineDiagramForm frm = new LineDiagramForm(m_CultureString, m_ConfigData, m_Res, m_Server);
			ShowChild(frm);
			if (nMode == 3)
				frm.SetXYHisLineDia(items, dtStart, dtEnd, szGroup, m_PIDs);
			else
				frm.SetHisLineDia(items, dtStart, dtEnd, szGroup, m_PIDs, m_Server, nDisplayTime, 1000);
			return true;
		}

		private bool NewHisLineDiagram()
		{
			return NewHisLineDiagram(0, 1);
		}

		private bool NewTableDiagram()
		{
			int nRefresh = 1000;
			ArrayList[] items = new SelectDiaItems(m_ConfigData, m_Res, m_CultureString).ShowDialog(m_Server, ref nRefresh, m_CultureString);
			if (items == null)
				return false;
			Subscription subscription = OPCUTILS.CreateSubscription(m_Server, nRefresh, items, false, null);
			if (subscription == null)
				return false;
			OPCUTILS.AddItemsToSubscription(subscription, items);
			TableDiagramForm frm = new TableDiagramForm(m_CultureString, m_Res, m_ConfigData);
			ShowChild(frm);
			return frm.SetDiagramItems(subscription, items);
		}

		/// <summary>Live bar diagram, one bar per item picked in SelectDiaItems.</summary>
		private bool NewBarDiagram()
		{
			int nRefresh = 1000;
			ArrayList[] items = new SelectDiaItems(m_ConfigData, m_Res, m_CultureString).ShowDialog(m_Server, ref nRefresh, m_CultureString);
			if (items == null)
				return false;
			return OpenBarDiagram(items, nRefresh) != null;
		}

		internal BarDiagramForm OpenBarDiagram(ArrayList[] items, int nRefresh)
		{
			BarDiagramForm frm = new BarDiagramForm(m_Res);
			ShowChild(frm);
			return frm.SetDiagramItems(m_Server, items, nRefresh) ? frm : null;
		}

		/// <summary>History export of the items picked in SelectHisItemsForm (1 Access, 7 XML, 8 CSV, 9 Excel).</summary>
		private void Export(int nExportMode)
		{
			// The export dialog opens on the last day.
			DateTime dtEnd = DateTime.Now, dtStart = dtEnd.AddDays(-1);
			string szGroup = null;
			ArrayList[] items = new SelectHisItemsForm(m_ConfigData, m_Res, m_CultureString).ShowDialog(m_Server, null, ref dtStart, ref dtEnd, ref szGroup, 1, false);
			if (items == null)
				return;
			ExportForm frm = new ExportForm(m_CultureString, m_Res);
			frm.SelectedItems = items;
			frm.HisGroupName = szGroup;
			frm.StartTime = dtStart;
			frm.EndTime = dtEnd;
			frm.m_ConfigData = m_ConfigData;
			frm.m_PIDs = m_PIDs;
			frm.nExportMode = nExportMode;
			if (frm.InitExport())
				frm.ShowDialog(this);
		}

		/// <summary>Today's alarms from the alarm database Alarm_ddMMyyyy.</summary>
		private void ShowAlarms()
		{
			AlarmTableForm frm = new AlarmTableForm(m_CultureString, m_Res, m_ConfigData);
			ShowChild(frm);
			DBFILE dbF = HISUTIL.GetAlrPath(Application.ExecutablePath, m_ConfigData.CnfData);
			// Today's date as day, month and four-digit year, with no separators.
			dbF.FileName = "Alarm_" + DateTime.Now.ToString("ddMMyyyy");
			DatabaseAccess db = new DatabaseAccess(dbF, m_ConfigData.CnfConfig.DbFormat, m_CultureString);
			DataTable dt = null;
			if (db.GetDataTable(ref dt, "SELECT * FROM Alarms", "Alarms") && dt != null)
				frm.FillDiagram(dt);
			// Reached also when the query returns nothing, so the database is closed in both
			// cases.
			db.CloseDB();
		}
		#endregion

		#region Diagram set
		/// <summary>Reopens the windows of a diagram set (*.dia.xml) written by LoadSaveDiagrams.</summary>
		internal bool LoadDiagrams(string szFileName)
		{
			APPLDIAS dias = new APPLDIAS();
			if (!new ReadWriteApplication().Read(ref dias, szFileName, SOFTWARETYPE, m_CultureString))
				return false;
			if (dias.LineChartData != null)
				foreach (LINECHART chart in dias.LineChartData)
				{
					LineDiagramForm frm = new LineDiagramForm(m_CultureString, m_ConfigData, m_Res, m_Server);
					ShowChild(frm);
					frm.SetDiagram(m_Server, chart, m_PIDs);
				}
			if (dias.TableData != null)
				foreach (TABLE table in dias.TableData)
				{
					TableDiagramForm frm = new TableDiagramForm(m_CultureString, m_Res, m_ConfigData);
					ShowChild(frm);
					frm.SetDiagram(m_Server, table);
				}
			if (dias.BarChartData != null)
				foreach (BARCHART bar in dias.BarChartData)
				{
					BarDiagramForm frm = new BarDiagramForm(m_Res);
					ShowChild(frm);
					frm.SetDiagram(m_Server, bar);
				}
			if (dias.ProcessData != null)
				foreach (PROCESS proc in dias.ProcessData)
					OpenProcessDiagram(proc.FileName);
			return true;
		}

		private void LoadFromFileMI_Click(object sender, EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.InitialDirectory = m_ConfigData.CnfData.szBaseDir + @"\Application";
			dlg.Filter = m_Res.GetString("APPL_FILES") + " (*.dia.xml)|*.dia.xml";
			if (dlg.ShowDialog() == DialogResult.OK && !LoadDiagrams(dlg.FileName))
				MessageBox.Show(m_Res.GetString("OPENERROR") + " " + dlg.FileName, m_Res.GetString("MSG_INFO"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		private void SaveToFileMI_Click(object sender, EventArgs e)
		{
			new LoadSaveDiagrams(this, m_Res, m_ConfigData, m_CultureString).SaveToFile();
		}
		#endregion

		/// <summary>Opens the setpoint-programmer editor on the active project.</summary>
		private void ProgramEitorMI_Click(object sender, EventArgs e)
		{
			new ProgramEditor(m_CultureString, m_ConfigData, m_Server, new COMMANDLINEPARA()).Show();
		}

		private void OpenMI_Click(object sender, EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.InitialDirectory = m_ConfigData.CnfData.szBaseDir + "\\" + m_ConfigData.CnfData.szPicDir;
			dlg.Filter = "XML (*.xml)|*.xml";
			if (dlg.ShowDialog() == DialogResult.OK)
				OpenProcessDiagram(dlg.FileName);
		}

		private void GalmeViaMainForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			try
			{
				// Errors are only logged, so the window still closes.
				if (m_Server != null && m_Server.IsConnected)
					m_Server.Disconnect();
			}
			catch (Exception ex)
			{
				DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-MF3) Disconnect: " + ex.Message);
			}
		}
	}
}
