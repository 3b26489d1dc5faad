using System;
using System.Windows.Forms;
using TordeVel;

namespace GALMEVIA
{
	public partial class GalmeViaMainForm
	{
		internal MenuStrip menuStrip1;
		internal ToolStrip toolStrip1;
		internal ToolStripMenuItem AddInMI;
		private ToolStripMenuItem FileMI, OpenMI, SaveToFileMI, LoadFromFileMI, ExportMI, ExitMI;
		private ToolStripMenuItem LineDiaMI, HisLineDiaMI, BarDiaMI, TablesMI, ProcessDiaMI;
		private ToolStripMenuItem AlarmListMI, EventMI, CommStatusMI, ViewerMI, LineDiaViewerMI, ProgramEitorMI, WindowMI, HelpMI;
		private ToolStripButton OpenBTN, LineDiaBTN, SaveBTN;

		private static ToolStripMenuItem Item(string szName, string szText, EventHandler onClick, params ToolStripItem[] items)
		{
			ToolStripMenuItem mi = new ToolStripMenuItem(szText, null, items);
			mi.Name = szName;
			if (onClick != null)
				mi.Click += onClick;
			return mi;
		}

		private static ToolStripButton Button(string szName, string szText, EventHandler onClick)
		{
			ToolStripButton btn = new ToolStripButton(szText, null, onClick, szName);
			btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
			return btn;
		}

		private void InitializeComponent()
		{
			this.OpenMI = Item("OpenMI", "Prozessbild öffnen...", new EventHandler(this.OpenMI_Click));
			this.SaveToFileMI = Item("SaveToFileMI", "Diagramme speichern...", new EventHandler(this.SaveToFileMI_Click));
			this.LoadFromFileMI = Item("LoadFromFileMI", "Diagramme laden...", new EventHandler(this.LoadFromFileMI_Click));
			this.ExportMI = Item("ExportMI", "Export",  null,
				Item("ExportToAccessMI", "Access...", delegate { Export(1); }),
				Item("ExportToXmlMI", "XML...", delegate { Export(7); }),
				Item("ExportToCsvMI", "CSV...", delegate { Export(8); }),
				Item("ExportToExcelMI", "Excel...", delegate { Export(9); }));
			this.ExitMI = Item("ExitMI", "Beenden", delegate { Close(); });
			this.FileMI = Item("FileMI", "Datei", null, OpenMI, SaveToFileMI, LoadFromFileMI, new ToolStripSeparator(), ExportMI, new ToolStripSeparator(), ExitMI);

			this.LineDiaMI = Item("LineDiaMI", "Liniendiagramm", null,
				Item("LineDiaXtMI", "y(t)...", delegate { NewLineDiagram(0); }),
				Item("LineDiaXyMI", "y(x)...", delegate { NewLineDiagram(2); }),
				Item("LineDiaXtHisMI", "y(t) mit Historie...", delegate { NewHisLineDiagram(900, 1); }));
			this.HisLineDiaMI = Item("HisLineDiaMI", "Historie", null,
				Item("HisLineXtDiaMI", "y(t)...", delegate { NewHisLineDiagram(0, 1); }),
				Item("HisLineXyDiaMI", "y(x)...", delegate { NewHisLineDiagram(0, 3); }));
			this.BarDiaMI = Item("BarDiaMI", "Balkendiagramm", delegate { NewBarDiagram(); });
			this.TablesMI = Item("TablesMI", "Tabellen", null, Item("ActTableDiaMI", "Aktuell...", delegate { NewTableDiagram(); }));
			this.ProcessDiaMI = Item("ProcessDiaMI", "Prozessbild...", new EventHandler(this.OpenMI_Click));
			this.AlarmListMI = Item("AlarmListMI", "Alarme", delegate { ShowAlarms(); });
			this.EventMI = Item("EventMI", "Meldungen", delegate { new MessageListForm(m_Res, m_CultureString).ShowDialog((short)(Definitions.DBG_OUTPUT_ERROR | Definitions.DBG_OUTPUT_DEBUG | Definitions.DBG_OUTPUT_INFO | Definitions.DBG_OUTPUT_WARN)); });
			this.CommStatusMI = Item("CommStatusMI", "Kommunikationsstatus", delegate
			{
				CommStatusForm frm = new CommStatusForm(m_CultureString, m_ConfigData, m_Res);
				ShowChild(frm);
				frm.Init(m_Server);
			});
			this.ViewerMI = Item("ViewerMI", "Viewer", delegate
			{
				Viewer frm = new Viewer(m_ConfigData, m_Res, m_CultureString);
				frm.MdiParent = this;
				frm.Show(m_Server, m_CultureString);
			});
			this.LineDiaViewerMI = Item("LineDiaViewerMI", "Viewer Liniendiagramm", delegate
			{
				ViewerLineDia frm = new ViewerLineDia(m_ConfigData, m_Res, m_CultureString);
				frm.MdiParent = this;
				frm.Show(m_Server, m_CultureString);
			});
			this.ProgramEitorMI = Item("ProgramEitorMI", "Programmeditor", new EventHandler(this.ProgramEitorMI_Click));
			this.AddInMI = Item("AddInMI", "AddIn", null);
			this.AddInMI.Visible = false;
			this.WindowMI = Item("WindowMI", "Fenster", null,
				Item("WindowsCascadeMI", "Überlappend", delegate { LayoutMdi(MdiLayout.Cascade); }),
				Item("WindowsHorMI", "Untereinander", delegate { LayoutMdi(MdiLayout.TileHorizontal); }),
				Item("WindowsVertMI", "Nebeneinander", delegate { LayoutMdi(MdiLayout.TileVertical); }));
			this.HelpMI = Item("HelpMI", "?", null, Item("AboutMI", "Info...", delegate
			{
				new AboutDlg(Application.ProductName, "Version: " + Application.ProductVersion,
					System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(System.Reflection.AssemblyCopyrightAttribute), true), m_CultureString).ShowDialog();
			}));

			this.menuStrip1 = new MenuStrip();
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Items.AddRange(new ToolStripItem[] { FileMI, LineDiaMI, HisLineDiaMI, BarDiaMI, TablesMI, ProcessDiaMI,
				AlarmListMI, EventMI, CommStatusMI, ViewerMI, LineDiaViewerMI, ProgramEitorMI, AddInMI, WindowMI, HelpMI });
			this.menuStrip1.MdiWindowListItem = WindowMI;

			this.OpenBTN = Button("OpenBTN", "Prozessbild", new EventHandler(this.OpenMI_Click));
			this.LineDiaBTN = Button("LineDiaBTN", "Liniendiagramm", delegate { NewLineDiagram(0); });
			this.SaveBTN = Button("SaveBTN", "Speichern", new EventHandler(this.SaveToFileMI_Click));
			this.toolStrip1 = new ToolStrip(OpenBTN, LineDiaBTN, SaveBTN);
			this.toolStrip1.Name = "toolStrip1";

			this.SuspendLayout();
			this.ClientSize = new System.Drawing.Size(1024, 720);
			this.Controls.Add(this.toolStrip1);
			this.Controls.Add(this.menuStrip1);
			this.MainMenuStrip = this.menuStrip1;
			this.IsMdiContainer = true;
			this.Name = "GalmeViaMainForm";
			this.Text = "GALMEVIA";
			this.WindowState = FormWindowState.Maximized;
			this.FormClosing += new FormClosingEventHandler(this.GalmeViaMainForm_FormClosing);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
