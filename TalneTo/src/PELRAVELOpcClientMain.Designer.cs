using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;


namespace TalneTo
{

//============================================================================

	public partial class PELRAVELOpcClientMain
	{
		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PELRAVELOpcClientMain));
			this.ToolBarImageList = new System.Windows.Forms.ImageList(this.components);
			this.ToolBar = new System.Windows.Forms.ToolBar();
			this.SaveBTN = new System.Windows.Forms.ToolBarButton();
			this.SeparatorT1 = new System.Windows.Forms.ToolBarButton();
			this.ConnectBTN = new System.Windows.Forms.ToolBarButton();
			this.DisconnectBTN = new System.Windows.Forms.ToolBarButton();
			this.ViewStatusBTN = new System.Windows.Forms.ToolBarButton();
			this.SeparatorT2 = new System.Windows.Forms.ToolBarButton();
			this.AboutBTN = new System.Windows.Forms.ToolBarButton();
			this.MainMenu = new System.Windows.Forms.MainMenu(this.components);
			this.FileMI = new System.Windows.Forms.MenuItem();
			this.SaveMI = new System.Windows.Forms.MenuItem();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.ExitMI = new System.Windows.Forms.MenuItem();
			this.OutputMI = new System.Windows.Forms.MenuItem();
			this.CallbackTablediaMI = new System.Windows.Forms.MenuItem();
			this.SyncTablediaMI = new System.Windows.Forms.MenuItem();
			this.AsyncTablediaMI = new System.Windows.Forms.MenuItem();
			this.InputMI = new System.Windows.Forms.MenuItem();
			this.WriteMI = new System.Windows.Forms.MenuItem();
			this.OptionMI = new System.Windows.Forms.MenuItem();
			this.DebugInfoMI = new System.Windows.Forms.MenuItem();
			this.WindowsMI = new System.Windows.Forms.MenuItem();
			this.WindowsCloseAllMI = new System.Windows.Forms.MenuItem();
			this.menuItem4 = new System.Windows.Forms.MenuItem();
			this.WindowsVertMI = new System.Windows.Forms.MenuItem();
			this.WindowsHorMI = new System.Windows.Forms.MenuItem();
			this.WindowsCascadeMI = new System.Windows.Forms.MenuItem();
			this.WindowsIconsMI = new System.Windows.Forms.MenuItem();
			this.menuItem2 = new System.Windows.Forms.MenuItem();
			this.WindowListMI = new System.Windows.Forms.MenuItem();
			this.HelpMI = new System.Windows.Forms.MenuItem();
			this.HelpContentMI = new System.Windows.Forms.MenuItem();
			this.HelpIndexMI = new System.Windows.Forms.MenuItem();
			this.HelpSearchMI = new System.Windows.Forms.MenuItem();
			this.menuItem6 = new System.Windows.Forms.MenuItem();
			this.AboutMI = new System.Windows.Forms.MenuItem();
			this.statusTimer = new System.Windows.Forms.Timer(this.components);
			this.statusBar1 = new System.Windows.Forms.StatusBar();
			this.InfoPN = new System.Windows.Forms.StatusBarPanel();
			this.statePN = new System.Windows.Forms.StatusBarPanel();
			this.ErrorPN = new System.Windows.Forms.StatusBarPanel();
			this.MessagePN = new System.Windows.Forms.StatusBarPanel();
			this.timePN = new System.Windows.Forms.StatusBarPanel();
			this.helpProvider1 = new System.Windows.Forms.HelpProvider();
			this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
			this.contextMenu1 = new System.Windows.Forms.ContextMenu();
			this.ShowMI = new System.Windows.Forms.MenuItem();
			this.menuItem3 = new System.Windows.Forms.MenuItem();
			((System.ComponentModel.ISupportInitialize)(this.InfoPN)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.statePN)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorPN)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.MessagePN)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.timePN)).BeginInit();
			this.SuspendLayout();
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
			// ToolBar
			// 
			this.ToolBar.Appearance = System.Windows.Forms.ToolBarAppearance.Flat;
			this.ToolBar.Buttons.AddRange(new System.Windows.Forms.ToolBarButton[] {
																					   this.SaveBTN,
																					   this.SeparatorT1,
																					   this.ConnectBTN,
																					   this.DisconnectBTN,
																					   this.ViewStatusBTN,
																					   this.SeparatorT2,
																					   this.AboutBTN});
			this.ToolBar.ButtonSize = new System.Drawing.Size(16, 16);
			this.ToolBar.DropDownArrows = true;
			this.ToolBar.ImageList = this.ToolBarImageList;
			this.ToolBar.Location = new System.Drawing.Point(0, 0);
			this.ToolBar.Name = "ToolBar";
			this.ToolBar.ShowToolTips = true;
			this.ToolBar.Size = new System.Drawing.Size(992, 30);
			this.ToolBar.TabIndex = 1;
			this.ToolBar.ButtonClick += new System.Windows.Forms.ToolBarButtonClickEventHandler(this.ToolBar_ButtonClick);
			// 
			// SaveBTN
			// 
			this.SaveBTN.ImageIndex = 3;
			this.SaveBTN.Name = "SaveBTN";
			this.SaveBTN.Tag = "Res=SaveBTN";
			this.SaveBTN.ToolTipText = "Speichert aktuelle Konfiguration";
			// 
			// SeparatorT1
			// 
			this.SeparatorT1.Name = "SeparatorT1";
			this.SeparatorT1.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// ConnectBTN
			// 
			this.ConnectBTN.ImageIndex = 0;
			this.ConnectBTN.Name = "ConnectBTN";
			this.ConnectBTN.ToolTipText = "Connect to MSIOPCServerW";
			// 
			// DisconnectBTN
			// 
			this.DisconnectBTN.Enabled = false;
			this.DisconnectBTN.ImageIndex = 1;
			this.DisconnectBTN.Name = "DisconnectBTN";
			this.DisconnectBTN.ToolTipText = "Disconnect from Server";
			// 
			// ViewStatusBTN
			// 
			this.ViewStatusBTN.ImageIndex = 4;
			this.ViewStatusBTN.Name = "ViewStatusBTN";
			this.ViewStatusBTN.ToolTipText = "View Server Status";
			// 
			// SeparatorT2
			// 
			this.SeparatorT2.Name = "SeparatorT2";
			this.SeparatorT2.Style = System.Windows.Forms.ToolBarButtonStyle.Separator;
			// 
			// AboutBTN
			// 
			this.AboutBTN.ImageIndex = 13;
			this.AboutBTN.Name = "AboutBTN";
			this.AboutBTN.ToolTipText = "About";
			// 
			// MainMenu
			// 
			this.MainMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.FileMI,
																					  this.OutputMI,
																					  this.InputMI,
																					  this.OptionMI,
																					  this.WindowsMI,
																					  this.HelpMI});
			// 
			// FileMI
			// 
			this.FileMI.Index = 0;
			this.FileMI.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				   this.SaveMI,
																				   this.menuItem1,
																				   this.ExitMI});
			this.FileMI.Text = "&Datei";
			// 
			// SaveMI
			// 
			this.SaveMI.Index = 0;
			this.SaveMI.Text = "&Speichern";
			this.SaveMI.Click += new System.EventHandler(this.SaveMI_Click);
			// 
			// menuItem1
			// 
			this.menuItem1.Index = 1;
			this.menuItem1.Text = "-";
			// 
			// ExitMI
			// 
			this.ExitMI.Index = 2;
			this.ExitMI.Text = "B&eenden";
			this.ExitMI.Click += new System.EventHandler(this.ExitMI_Click);
			// 
			// OutputMI
			// 
			this.OutputMI.Index = 1;
			this.OutputMI.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.CallbackTablediaMI,
																					 this.SyncTablediaMI,
																					 this.AsyncTablediaMI});
			this.OutputMI.Text = "&PELRAVELFunktionen";
			// 
			// CallbackTablediaMI
			// 
			this.CallbackTablediaMI.Index = 0;
			this.CallbackTablediaMI.Text = "Mittels Data - &Callback";
			this.CallbackTablediaMI.Click += new System.EventHandler(this.CallbackTablediaMI_Click);
			// 
			// SyncTablediaMI
			// 
			this.SyncTablediaMI.Index = 1;
			this.SyncTablediaMI.Text = "Mittels &Synchron Read";
			this.SyncTablediaMI.Click += new System.EventHandler(this.SyncTablediaMI_Click);
			// 
			// AsyncTablediaMI
			// 
			this.AsyncTablediaMI.Index = 2;
			this.AsyncTablediaMI.Text = "Mittels &Asncron Read";
			this.AsyncTablediaMI.Click += new System.EventHandler(this.AsyncTablediaMI_Click);
			// 
			// InputMI
			// 
			this.InputMI.Index = 2;
			this.InputMI.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					this.WriteMI});
			this.InputMI.Text = "&Eingaben";
			this.InputMI.Visible = false;
			// 
			// WriteMI
			// 
			this.WriteMI.Index = 0;
			this.WriteMI.Text = "&Schreiben";
			this.WriteMI.Click += new System.EventHandler(this.WriteMI_Click);
			// 
			// OptionMI
			// 
			this.OptionMI.Index = 3;
			this.OptionMI.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					 this.DebugInfoMI});
			this.OptionMI.Text = "&Optionen";
			this.OptionMI.Visible = false;
			// 
			// DebugInfoMI
			// 
			this.DebugInfoMI.Index = 0;
			this.DebugInfoMI.Text = "Debug - Tabelle";
			this.DebugInfoMI.Click += new System.EventHandler(this.DebugInfoMI_Click);
			// 
			// WindowsMI
			// 
			this.WindowsMI.Index = 4;
			this.WindowsMI.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																					  this.WindowsCloseAllMI,
																					  this.menuItem4,
																					  this.WindowsVertMI,
																					  this.WindowsHorMI,
																					  this.WindowsCascadeMI,
																					  this.WindowsIconsMI,
																					  this.menuItem2,
																					  this.WindowListMI});
			this.WindowsMI.Text = "&Fenster";
			// 
			// WindowsCloseAllMI
			// 
			this.WindowsCloseAllMI.Index = 0;
			this.WindowsCloseAllMI.Text = "&Alle Fenster schließen";
			this.WindowsCloseAllMI.Click += new System.EventHandler(this.WindowsCloseAllMI_Click);
			// 
			// menuItem4
			// 
			this.menuItem4.Index = 1;
			this.menuItem4.Text = "-";
			// 
			// WindowsVertMI
			// 
			this.WindowsVertMI.Index = 2;
			this.WindowsVertMI.Text = "Fenster &nebeneinander";
			this.WindowsVertMI.Click += new System.EventHandler(this.WindowsVertMI_Click);
			// 
			// WindowsHorMI
			// 
			this.WindowsHorMI.Index = 3;
			this.WindowsHorMI.Text = "Fenster übereinander";
			this.WindowsHorMI.Click += new System.EventHandler(this.WindowsHorMI_Click);
			// 
			// WindowsCascadeMI
			// 
			this.WindowsCascadeMI.Index = 4;
			this.WindowsCascadeMI.Text = "Fenster überlappend";
			this.WindowsCascadeMI.Click += new System.EventHandler(this.WindowsCascadeMI_Click_1);
			// 
			// WindowsIconsMI
			// 
			this.WindowsIconsMI.Index = 5;
			this.WindowsIconsMI.Text = "Fenster als Icons";
			this.WindowsIconsMI.Click += new System.EventHandler(this.WindowsIconsMI_Click);
			// 
			// menuItem2
			// 
			this.menuItem2.Index = 6;
			this.menuItem2.Text = "-";
			// 
			// WindowListMI
			// 
			this.WindowListMI.Index = 7;
			this.WindowListMI.MdiList = true;
			this.WindowListMI.Text = "Fenster&liste";
			this.WindowListMI.Click += new System.EventHandler(this.WindowListMI_Click);
			// 
			// HelpMI
			// 
			this.HelpMI.Index = 5;
			this.HelpMI.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																				   this.HelpContentMI,
																				   this.HelpIndexMI,
																				   this.HelpSearchMI,
																				   this.menuItem6,
																				   this.AboutMI});
			this.HelpMI.Text = "&Hilfe";
			// 
			// HelpContentMI
			// 
			this.HelpContentMI.Index = 0;
			this.HelpContentMI.Text = "&Inhalt";
			// 
			// HelpIndexMI
			// 
			this.HelpIndexMI.Index = 1;
			this.HelpIndexMI.Text = "In&dex";
			// 
			// HelpSearchMI
			// 
			this.HelpSearchMI.Index = 2;
			this.HelpSearchMI.Text = "&Suchen";
			// 
			// menuItem6
			// 
			this.menuItem6.Index = 3;
			this.menuItem6.Text = "-";
			// 
			// AboutMI
			// 
			this.AboutMI.Index = 4;
			this.AboutMI.Text = "&Produktinformation";
			this.AboutMI.Click += new System.EventHandler(this.AboutMI_Click);
			// 
			// statusTimer
			// 
			this.statusTimer.Enabled = true;
			this.statusTimer.Interval = 1000;
			this.statusTimer.Tick += new System.EventHandler(this.statusTimer_Tick);
			// 
			// statusBar1
			// 
			this.statusBar1.Location = new System.Drawing.Point(0, 499);
			this.statusBar1.Name = "statusBar1";
			this.statusBar1.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
																						  this.InfoPN,
																						  this.statePN,
																						  this.ErrorPN,
																						  this.MessagePN,
																						  this.timePN});
			this.statusBar1.ShowPanels = true;
			this.statusBar1.Size = new System.Drawing.Size(992, 22);
			this.statusBar1.TabIndex = 5;
			// 
			// InfoPN
			// 
			this.InfoPN.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.InfoPN.Name = "InfoPN";
			this.InfoPN.Width = 329;
			// 
			// statePN
			// 
			this.statePN.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
			this.statePN.Name = "statePN";
			this.statePN.Width = 329;
			// 
			// ErrorPN
			// 
			this.ErrorPN.Name = "ErrorPN";
			// 
			// MessagePN
			// 
			this.MessagePN.Name = "MessagePN";
			// 
			// timePN
			// 
			this.timePN.Alignment = System.Windows.Forms.HorizontalAlignment.Right;
			this.timePN.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Contents;
			this.timePN.Name = "timePN";
			this.timePN.Text = "01.01.2005 23:59:59";
			this.timePN.Width = 118;
			// 
			// helpProvider1
			// 
			this.helpProvider1.HelpNamespace = @"D:\Visual Studio-Projekte\PELRAVEL-NET\OPC\D:\Visual Studio-Projekte\PELRAVEL-NET\OPC\PELRAVELClients\HLP\PELRAVELOpcDaClient.chm";
			// 
			// notifyIcon1
			// 
			this.notifyIcon1.ContextMenu = this.contextMenu1;
			this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
			this.notifyIcon1.Text = "PELRAVELFunctionOPC-Client";
			this.notifyIcon1.Visible = true;
			this.notifyIcon1.DoubleClick += new System.EventHandler(this.notifyIcon1_DoubleClick);
			// 
			// contextMenu1
			// 
			this.contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
																						 this.ShowMI,
																						 this.menuItem3});
			// 
			// ShowMI
			// 
			this.ShowMI.Index = 0;
			this.ShowMI.Text = "Show Function-Client";
			this.ShowMI.Click += new System.EventHandler(this.ShowMI_Click);
			// 
			// menuItem3
			// 
			this.menuItem3.Index = 1;
			this.menuItem3.Text = "Exit Function-Client";
			this.menuItem3.Click += new System.EventHandler(this.menuItem3_Click);
			// 
			// PELRAVELOpcClientMain
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(992, 521);
			this.Controls.Add(this.statusBar1);
			this.Controls.Add(this.ToolBar);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.IsMdiContainer = true;
			this.Menu = this.MainMenu;
			this.Name = "PELRAVELOpcClientMain";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "PELRAVELFunction-OpcClient";
			this.Resize += new System.EventHandler(this.PELRAVELOpcClientMain_Resize);
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.PELRAVELOpcClientMain_FormClosing);
			((System.ComponentModel.ISupportInitialize)(this.InfoPN)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.statePN)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.ErrorPN)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.MessagePN)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.timePN)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}

//============================================================================
}
