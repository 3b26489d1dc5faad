using System;
using System.Windows.Forms;

namespace GALMEVIA
{
    internal partial class ProgramEditor : Form
    {
        private static ToolStripMenuItem MI(string szName, string szText, EventHandler onClick, params ToolStripItem[] items)
        {
            ToolStripMenuItem mi = new ToolStripMenuItem(szText, null, items);
            mi.Name = szName;
            if (onClick != null)
                mi.Click += onClick;
            return mi;
        }

        private static ToolStripButton TB(string szName, string szText, EventHandler onClick)
        {
            ToolStripButton btn = new ToolStripButton(szText, null, onClick, szName);
            btn.DisplayStyle = ToolStripItemDisplayStyle.Text;
            return btn;
        }

        private static ToolStripStatusLabel PN(string szName, string szText, bool bSpring)
        {
            ToolStripStatusLabel pn = new ToolStripStatusLabel(szText);
            pn.Name = szName;
            pn.Spring = bSpring;
            return pn;
        }

        private static ToolStripComboBox CB(string szName, int nWidth)
        {
            ToolStripComboBox cb = new ToolStripComboBox(szName);
            cb.DropDownStyle = ComboBoxStyle.DropDownList;
            cb.Size = new System.Drawing.Size(nWidth, 23);
            return cb;
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_ToolTip = new ToolTip(this.components);
            this.helpProvider1 = new HelpProvider();
            this.helpProvider1.HelpNamespace = "PELRAVELPrgEdVers4.chm";
            this.pageSetupDialog1 = new PageSetupDialog();
            this.printPreviewDialog1 = new PrintPreviewDialog();
            this.printDialog1 = new PrintDialog();
            this.statusTimer = new Timer(this.components);
            this.statusTimer.Interval = 1000;
            this.statusTimer.Tick += new EventHandler(this.statusTimer_Tick);

            // menu File
            this.NewReceipeMI = MI("NewReceipeMI", "Neu...", new EventHandler(this.NewMI_Click));
            this.DeleteProgMI = MI("DeleteProgMI", "Löschen", new EventHandler(this.DeleteProgMI_Click));
            this.RenameReceipeMI = MI("RenameReceipeMI", "Umbenennen...", new EventHandler(this.RenameReceipeMI_Click));
            this.SaveMI = MI("SaveMI", "Speichern", new EventHandler(this.SaveMI_Click));
            this.SaveAsMI = MI("SaveAsMI", "Speichern unter...", new EventHandler(this.SaveAsMI_Click));
            this.ImportTxtReceipeMI = MI("ImportTxtReceipeMI", "Textrezept...", new EventHandler(this.ImportTxtReceipeMI_Click));
            this.DataImportMI = MI("DataImportMI", "Import", null, ImportTxtReceipeMI);
            this.ExportTxtReceipeMI = MI("ExportTxtReceipeMI", "Textrezept...", new EventHandler(this.ExportTxtReceipeMI_Click));
            this.ExportToSQL2005MI = MI("ExportToSQL2005MI", "SQL 2005...", null);
            this.ExportToXmlMI = MI("ExportToXmlMI", "XML...", null);
            this.ExportToCsvMI = MI("ExportToCsvMI", "CSV...", null);
            this.ExportToSQL2005MI.Visible = this.ExportToXmlMI.Visible = this.ExportToCsvMI.Visible = false;
            this.DataExportMI = MI("DataExportMI", "Export", null, ExportTxtReceipeMI, ExportToSQL2005MI, ExportToXmlMI, ExportToCsvMI);
            this.PrintPageSetupMI = MI("PrintPageSetupMI", "Seite einrichten...", new EventHandler(this.PrintPageSetupMI_Click));
            this.PrintMI = MI("PrintMI", "Drucken...", new EventHandler(this.PrintMI_Click));
            this.PrintPreviewMI = MI("PrintPreviewMI", "Druckvorschau...", new EventHandler(this.PrintPreviewMI_Click));
            this.PdfExportMI = MI("PdfExportMI", "PDF...", new EventHandler(this.PdfExportMI_Click));
            this.ExitMI = MI("ExitMI", "Beenden", new EventHandler(this.ExitMI_Click));
            this.toolStripSeparator = new ToolStripSeparator();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this.toolStripSeparator12 = new ToolStripSeparator();
            this.toolStripSeparator15 = new ToolStripSeparator();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this.FileMI = MI("FileMI", "Datei", null, NewReceipeMI, DeleteProgMI, RenameReceipeMI, toolStripSeparator, SaveMI, SaveAsMI,
                toolStripSeparator1, DataImportMI, DataExportMI, toolStripSeparator12, PrintPageSetupMI, PrintMI, PrintPreviewMI,
                toolStripSeparator15, PdfExportMI, toolStripSeparator2, ExitMI);

            // menu Edit
            this.DownloadMI = MI("DownloadMI", "Download", new EventHandler(this.DownloadMI_Click));
            this.UploadMI = MI("UploadMI", "Upload", new EventHandler(this.UploadMI_Click));
            this.kS108DateimanagerToolStripMenuItem = MI("kS108DateimanagerToolStripMenuItem", "KS108 Dateimanager...", new EventHandler(this.kS108DateimanagerToolStripMenuItem_Click));
            this.EnableConfigMI = MI("EnableConfigMI", "Bearbeiten freigeben", new EventHandler(this.EnableConfigMI_Click));
            this.EditMI = MI("EditMI", "Bearbeiten", null, DownloadMI, UploadMI, kS108DateimanagerToolStripMenuItem, EnableConfigMI);

            // menu Extras
            this.devCommMI = MI("devCommMI", "Gerät", new EventHandler(this.devCommMI_Click));
            this.devCommMI.CheckOnClick = true;
            this.devCommMI.CheckedChanged += new EventHandler(this.devCommMI_CheckedChanged);
            this.simCommMI = MI("simCommMI", "Simulation", new EventHandler(this.simCommMI_Click));
            this.simCommMI.CheckOnClick = true;
            this.simCommMI.CheckedChanged += new EventHandler(this.simCommMI_CheckedChanged);
            this.propsMI = MI("propsMI", "Eigenschaften...", new EventHandler(this.propsMI_Click));
            this.GermanMI = MI("GermanMI", "Deutsch", null);
            this.GermanMI.CheckOnClick = true;
            this.GermanMI.CheckedChanged += new EventHandler(this.GermanMI_CheckedChanged);
            this.EnglishMI = MI("EnglishMI", "English", null);
            this.EnglishMI.CheckOnClick = true;
            this.EnglishMI.CheckedChanged += new EventHandler(this.EnglishMI_CheckedChanged);
            this.SelectLanguageMI = MI("SelectLanguageMI", "Sprache", null, GermanMI, EnglishMI);
            this.WarningsMI = MI("WarningsMI", "Warnungen", new EventHandler(this.WarningsMI_Click));
            this.ErrorsMI = MI("ErrorsMI", "Fehler", new EventHandler(this.ErrorsMI_Click));
            this.InfoMI = MI("InfoMI", "Info", new EventHandler(this.InfoMI_Click));
            this.AllMsgMI = MI("AllMsgMI", "Alle", new EventHandler(this.AllMsgMI_Click));
            this.toolStripSeparator18 = new ToolStripSeparator();
            this.MessageListMI = MI("MessageListMI", "Meldungen", null, WarningsMI, ErrorsMI, InfoMI, toolStripSeparator18, AllMsgMI);
            this.SelectProjectMI = MI("SelectProjectMI", "Projekt...", new EventHandler(this.SelectProjectMI_Click));
            this.AnpassenMI = MI("AnpassenMI", "Anpassen...", new EventHandler(this.AnpassenMI_Click));
            this.OptionsMI = MI("OptionsMI", "Optionen...", new EventHandler(this.OptionsMI_Click));
            this.ExtrasMI = MI("ExtrasMI", "Extras", null, devCommMI, simCommMI, propsMI, SelectLanguageMI, MessageListMI, SelectProjectMI, AnpassenMI, OptionsMI);

            // menu Help
            this.HlpContentMI = MI("HlpContentMI", "Inhalt", new EventHandler(this.HlpContentMI_Click));
            this.HlpIndexMI = MI("HlpIndexMI", "Index", new EventHandler(this.HlpIndexMI_Click));
            this.HlpSearchMI = MI("HlpSearchMI", "Suchen", new EventHandler(this.HlpSearchMI_Click));
            this.LicenseMI = MI("LicenseMI", "Lizenz...", new EventHandler(this.LicenseMI_Click));
            this.AboutMI = MI("AboutMI", "Info...", new EventHandler(this.AboutMI_Click));
            this.toolStripSeparator9 = new ToolStripSeparator();
            this.HelpMI = MI("HelpMI", "?", null, HlpContentMI, HlpIndexMI, HlpSearchMI, toolStripSeparator9, LicenseMI, AboutMI);

            this.menuStrip1 = new MenuStrip();
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Items.AddRange(new ToolStripItem[] { FileMI, EditMI, ExtrasMI, HelpMI });

            // tool bar
            this.neuToolStripButton = TB("neuToolStripButton", "Neu", new EventHandler(this.neuToolStripButton_Click));
            this.trashToolStripButton = TB("trashToolStripButton", "Löschen", new EventHandler(this.trashToolStripButton_Click));
            this.speichernToolStripButton = TB("speichernToolStripButton", "Speichern", new EventHandler(this.speichernToolStripButton_Click));
            this.druckenToolStripButton = TB("druckenToolStripButton", "Drucken", new EventHandler(this.druckenToolStripButton_Click));
            this.pdfToolStripButton = TB("pdfToolStripButton", "PDF", new EventHandler(this.pdfToolStripButton_Click));
            this.ausschneidenToolStripButton = TB("ausschneidenToolStripButton", "Ausschneiden", null);
            this.kopierenToolStripButton = TB("kopierenToolStripButton", "Kopieren", null);
            this.einfügenToolStripButton = TB("einfügenToolStripButton", "Einfügen", null);
            this.ausschneidenToolStripButton.Visible = this.kopierenToolStripButton.Visible = this.einfügenToolStripButton.Visible = false;
            this.downloadtoolStripButton = TB("downloadtoolStripButton", "Download", new EventHandler(this.downloadtoolStripButton_Click));
            this.uploadtoolStripButton = TB("uploadtoolStripButton", "Upload", new EventHandler(this.uploadtoolStripButton_Click));
            this.FilemanagertoolStripButton = TB("FilemanagertoolStripButton", "Dateimanager", new EventHandler(this.FilemanagertoolStripButton_Click));
            this.toolStripLabel1 = new ToolStripLabel("Programmgeber:");
            this.toolStripLabel1.Name = "toolStripLabel1";
            this.ProgrammerComboBox = CB("ProgrammerComboBox", 160);
            this.ProgrammerComboBox.SelectedIndexChanged += new EventHandler(this.ProgrammerComboBox_SelectedIndexChanged);
            this.toolStripLabel3 = new ToolStripLabel("Rezept:");
            this.toolStripLabel3.Name = "toolStripLabel3";
            this.ProgramComboBox = CB("ProgramComboBox", 160);
            this.ProgramComboBox.SelectedIndexChanged += new EventHandler(this.ProgramComboBox_SelectedIndexChanged);
            this.toolStripLabel2 = new ToolStripLabel("Nr:");
            this.toolStripLabel2.Name = "toolStripLabel2";
            this.PNrComboBox = CB("PNrComboBox", 60);
            this.PNrComboBox.SelectedIndexChanged += new EventHandler(this.PNrComboBox_SelectedIndexChanged);
            this.toolStripButtonNewRezept = TB("toolStripButtonNewRezept", "Neue Nr.", new EventHandler(this.toolStripButtonNewRezept_Click));
            this.toolStripButtonDev = TB("toolStripButtonDev", "Gerät", null);
            this.toolStripButtonSim = TB("toolStripButtonSim", "Simulation", null);
            this.toolStripButtonSim.Visible = false;
            this.viewerToolStripButton = TB("viewerToolStripButton", "Viewer", new EventHandler(this.viewerToolStripButton_Click));
            this.toolStripButtonAutoSize = TB("toolStripButtonAutoSize", "Autosize", new EventHandler(this.toolStripButtonAutoSize_Click));
            this.AboutTLB = TB("AboutTLB", "?", new EventHandler(this.AboutTLB_Click));
            this.toolStripSeparator3 = new ToolStripSeparator();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this.toolStripSeparator6 = new ToolStripSeparator();
            this.toolStripSeparator7 = new ToolStripSeparator();
            this.toolStripSeparator8 = new ToolStripSeparator();
            this.toolStripSeparator13 = new ToolStripSeparator();
            this.toolStripSeparator14 = new ToolStripSeparator();
            this.toolStripSeparator16 = new ToolStripSeparator();
            this.toolStripSeparator17 = new ToolStripSeparator();
            this.toolStrip1 = new ToolStrip(neuToolStripButton, trashToolStripButton, speichernToolStripButton, toolStripSeparator3,
                druckenToolStripButton, pdfToolStripButton, toolStripSeparator4, ausschneidenToolStripButton, kopierenToolStripButton,
                einfügenToolStripButton, toolStripSeparator5, downloadtoolStripButton, uploadtoolStripButton, FilemanagertoolStripButton,
                toolStripSeparator6, toolStripLabel1, ProgrammerComboBox, toolStripLabel3, ProgramComboBox, toolStripLabel2, PNrComboBox,
                toolStripButtonNewRezept, toolStripSeparator7, toolStripButtonDev, toolStripButtonSim, toolStripSeparator8,
                viewerToolStripButton, toolStripSeparator13, toolStripButtonAutoSize, toolStripSeparator14, AboutTLB,
                toolStripSeparator16, toolStripSeparator17);
            this.toolStrip1.Name = "toolStrip1";

            // status bar
            this.InfoPN = PN("InfoPN", "", true);
            this.StatePN = PN("StatePN", "", false);
            this.StatePN.DoubleClickEnabled = true;
            this.StatePN.DoubleClick += new EventHandler(this.StatePN_DoubleClick);
            this.ComOkPN = PN("ComOkPN", "", false);
            this.ComOkPN.DoubleClickEnabled = true;
            this.ComOkPN.DoubleClick += new EventHandler(this.ComOkPN_DoubleClick);
            this.ComErrorPN = PN("ComErrorPN", "", false);
            this.ComErrorPN.DoubleClickEnabled = true;
            this.ComErrorPN.Click += new EventHandler(this.ComErrorPN_Click);
            this.ComErrorPN.DoubleClick += new EventHandler(this.ComErrorPN_DoubleClick);
            this.ComWaitPN = PN("ComWaitPN", "", false);
            this.ComWaitPN.DoubleClickEnabled = true;
            this.ComWaitPN.DoubleClick += new EventHandler(this.ComWaitPN_DoubleClick);
            this.MessagePN = PN("MessagePN", "", false);
            this.TimePN = PN("TimePN", "", false);
            this.statusStrip1 = new StatusStrip();
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Items.AddRange(new ToolStripItem[] { InfoPN, StatePN, ComOkPN, ComErrorPN, ComWaitPN, MessagePN, TimePN });

            // context menu of the charts
            this.ShowPropMI = MI("ShowPropMI", "Eigenschaften anzeigen", new EventHandler(this.ShowPropMI_Click));
            this.DontShowPropMI = MI("DontShowPropMI", "Eigenschaften ausblenden", new EventHandler(this.DontShowPropMI_Click));
            this.Unzoom1MI = MI("Unzoom1MI", "Zoom zurück", new EventHandler(this.Unzoom1MI_Click));
            this.UnzoomAllMI = MI("UnzoomAllMI", "Zoom aufheben", new EventHandler(this.UnzoomAllMI_Click));
            this.ResetLineMI = MI("ResetLineMI", "Linie zurücksetzen", new EventHandler(this.ResetLineMI_Click));
            this.PercentAxisMI = MI("PercentAxisMI", "%", new EventHandler(this.PercentAxisMI_Click));
            this.Track1AxisMI = MI("Track1AxisMI", "Spur 1", new EventHandler(this.Track1AxisMI_Click));
            this.Track2AxisMI = MI("Track2AxisMI", "Spur 2", new EventHandler(this.Track2AxisMI_Click));
            this.Track3AxisMI = MI("Track3AxisMI", "Spur 3", new EventHandler(this.Track3AxisMI_Click));
            this.Track4AxisMI = MI("Track4AxisMI", "Spur 4", new EventHandler(this.Track4AxisMI_Click));
            this.yAxisMI = MI("yAxisMI", "Y-Achse", null, PercentAxisMI, Track1AxisMI, Track2AxisMI, Track3AxisMI, Track4AxisMI);
            this.toolStripSeparator10 = new ToolStripSeparator();
            this.toolStripSeparator11 = new ToolStripSeparator();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] { ShowPropMI, DontShowPropMI, toolStripSeparator10, Unzoom1MI, UnzoomAllMI,
                toolStripSeparator11, ResetLineMI, yAxisMI });

            // context menu of the segment grid
            this.insertSegmMI = MI("insertSegmMI", "Segment einfügen", new EventHandler(this.insertSegmMI_Click));
            this.copySegmMI = MI("copySegmMI", "Segment kopieren", new EventHandler(this.copySegmMI_Click));
            this.insertCopyOfSegmMI = MI("insertCopyOfSegmMI", "Kopie einfügen", new EventHandler(this.insertCopyOfSegmMI_Click));
            this.deleteSegmMI = MI("deleteSegmMI", "Segment löschen", new EventHandler(this.deleteSegmMI_Click));
            this.contextMenuStrip2 = new ContextMenuStrip(this.components);
            this.contextMenuStrip2.Name = "contextMenuStrip2";
            this.contextMenuStrip2.Items.AddRange(new ToolStripItem[] { insertSegmMI, copySegmMI, insertCopyOfSegmMI, deleteSegmMI });

            // grids: segments, program parameters, additional parameters
            this.c1FG = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.c1FG.Name = "c1FG";
            this.c1FG.Dock = DockStyle.Fill;
            this.c1FG.ContextMenuStrip = this.contextMenuStrip2;
            this.c1FG.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG_AfterEdit);
            this.c1FG.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG_BeforeEdit);
            this.c1FG.BeforeDeleteRow += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG_BeforeDeleteRow);
            this.c1FG.AfterDeleteRow += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG_AfterDeleteRow);
            this.c1FG.CellButtonClick += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG_CellButtonClick);
            this.c1FG.SelChange += new EventHandler(this.c1FG_SelChange);
            this.c1FG.Click += new EventHandler(this.c1FG_Click);
            this.c1FG.Validating += new System.ComponentModel.CancelEventHandler(this.c1FG_Validating);
            this.c1FG.CellChanged += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG_CellChanged);
            this.c1FG.EnterCell += new EventHandler(this.c1FG_EnterCell);
            this.c1FG.RowColChange += new EventHandler(this.c1FG_RowColChange);
            this.c1FG.MouseEnterCell += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG_MouseEnterCell);
            this.c1FG.MouseLeaveCell += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG_MouseLeaveCell);
            this.c1FG2 = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.c1FG2.Name = "c1FG2";
            this.c1FG2.Dock = DockStyle.Fill;
            this.c1FG2.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG2_AfterEdit);
            this.c1FG2.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG2_BeforeEdit);
            this.c1FG2.CellChanged += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG2_CellChanged);
            this.c1FG3 = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.c1FG3.Name = "c1FG3";
            this.c1FG3.Dock = DockStyle.Fill;
            this.c1FG3.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG3_AfterEdit);
            this.c1FG3.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG3_BeforeEdit);
            this.c1FG3.CellChanged += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FG3_CellChanged);

            this.tabPage1 = new TabPage("Segmente");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Controls.Add(this.c1FG);
            this.tabPage1.SizeChanged += new EventHandler(this.tabPage1_SizeChanged);
            this.tabPage1.Resize += new EventHandler(this.tabPage1_Resize);
            this.tabPage2 = new TabPage("");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Controls.Add(this.c1FG2);
            this.tabPage3 = new TabPage("");
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.Controls.Add(this.c1FG3);
            this.tabControl1 = new TabControl();
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Size = new System.Drawing.Size(1000, 300);
            this.tabControl1.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            this.tabControl1.TabPages.AddRange(new TabPage[] { tabPage1, tabPage2, tabPage3 });
            this.tabControl1.SelectedIndexChanged += new EventHandler(this.tabControl1_SelectedIndexChanged);
            this.tabControl1.Selecting += new TabControlCancelEventHandler(this.tabControl1_Selecting);

            // charts: analog tracks above, digital tracks below
            this.c1Chart1 = new C1.Win.C1Chart.C1Chart();
            this.c1Chart1.Name = "c1Chart1";
            this.c1Chart1.Dock = DockStyle.Fill;
            this.c1Chart1.ContextMenuStrip = this.contextMenuStrip1;
            this.c1Chart1.Resize += new EventHandler(this.c1Chart1_Resize);
            this.c1Chart1.ShowTooltip += new C1.Win.C1Chart.ShowTooltipEventHandler(this.c1Chart1_ShowTooltip);
            this.c1Chart1.Transform += new C1.Win.C1Chart.TransformEventHandler(this.c1Chart1_Transform);
            this.c1Chart2 = new C1.Win.C1Chart.C1Chart();
            this.c1Chart2.Name = "c1Chart2";
            this.c1Chart2.Dock = DockStyle.Fill;
            this.c1Chart2.ContextMenuStrip = this.contextMenuStrip1;
            this.c1Chart2.Resize += new EventHandler(this.c1Chart2_Resize);
            this.c1Chart2.ShowTooltip += new C1.Win.C1Chart.ShowTooltipEventHandler(this.c1Chart2_ShowTooltip);
            this.c1Chart2.Transform += new C1.Win.C1Chart.TransformEventHandler(this.c1Chart2_Transform);
            this.splitContainer2 = new SplitContainer();
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Dock = DockStyle.Fill;
            this.splitContainer2.Orientation = Orientation.Horizontal;
            this.splitContainer2.Panel1.Controls.Add(this.c1Chart1);
            this.splitContainer2.Panel2.Controls.Add(this.c1Chart2);

            this.splitContainer1 = new SplitContainer();
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Orientation = Orientation.Horizontal;
            this.splitContainer1.Panel1.AutoScroll = true;
            this.splitContainer1.Panel1.Controls.Add(this.tabControl1);
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.ClientSizeChanged += new EventHandler(this.splitContainer1_ClientSizeChanged);
            this.splitContainer1.SplitterMoved += new SplitterEventHandler(this.splitContainer1_SplitterMoved);
            this.splitContainer1.Panel1.SizeChanged += new EventHandler(this.splitContainer1_Panel1_SizeChanged);
            this.splitContainer1.Panel1.Resize += new EventHandler(this.splitContainer1_Panel1_Resize);

            this.SuspendLayout();
            this.ClientSize = new System.Drawing.Size(1024, 720);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.menuStrip1);
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "ProgramEditor";
            this.Text = "Programmeditor";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new EventHandler(this.ProgramEditor_Load);
            this.Resize += new EventHandler(this.ProgramEditor_Resize);
            this.ResizeEnd += new EventHandler(this.ProgramEditor_ResizeEnd);
            this.FormClosing += new FormClosingEventHandler(this.ProgramEditor_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.ProgramEditor_FormClosed);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
