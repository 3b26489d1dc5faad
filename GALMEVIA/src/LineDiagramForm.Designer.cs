using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.C1Chart;
using C1.Win.C1FlexGrid;

namespace GALMEVIA
{
    partial class LineDiagramForm : Form
    {
        /// <summary>
        /// Builds the form layout; left panel docks groupBox, lineSelect, alarm zones, label, then
        /// a filling property grid.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LineDiagramForm));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
            this.label1 = new System.Windows.Forms.Label();
            this.AlarmZoneselect = new System.Windows.Forms.CheckedListBox();
            this.lineSelect = new System.Windows.Forms.CheckedListBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.propertyAlarmRBTN = new System.Windows.Forms.RadioButton();
            this.propertyLineRBTN = new System.Windows.Forms.RadioButton();
            this.propertyGeneralRBTN = new System.Windows.Forms.RadioButton();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.LineChart = new C1.Win.C1Chart.C1Chart();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ShowPropMI = new System.Windows.Forms.ToolStripMenuItem();
            this.DontShowPropMI = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.Unzoom1MI = new System.Windows.Forms.ToolStripMenuItem();
            this.UnzoomAllMI = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.ResetLineMI = new System.Windows.Forms.ToolStripMenuItem();
            this.ResetTimeLineMI = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.AddLineItemMI = new System.Windows.Forms.ToolStripMenuItem();
            this.RemoveLineItemMI = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.NewLineTimeMI = new System.Windows.Forms.ToolStripMenuItem();
            this.C1FG = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.contextMenuTable = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ShowItemPropertiesMI = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.SendSingleValueMI = new System.Windows.Forms.ToolStripMenuItem();
            this.SendToAllValuesMI = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.AddItemMI = new System.Windows.Forms.ToolStripMenuItem();
            this.RemoveItemMI = new System.Windows.Forms.ToolStripMenuItem();
            this.CheckTimer = new System.Windows.Forms.Timer(this.components);
            this.HisDrawTimer = new System.Windows.Forms.Timer(this.components);
            this.DisplayTimer = new System.Windows.Forms.Timer(this.components);
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.LineChart)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.C1FG)).BeginInit();
            this.contextMenuTable.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Margin = new System.Windows.Forms.Padding(4);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.propertyGrid1);
            this.splitContainer1.Panel1.Controls.Add(this.label1);
            this.splitContainer1.Panel1.Controls.Add(this.AlarmZoneselect);
            this.splitContainer1.Panel1.Controls.Add(this.lineSelect);
            this.splitContainer1.Panel1.Controls.Add(this.groupBox1);
            this.splitContainer1.Panel1MinSize = 4;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.splitContainer2);
            this.splitContainer1.Size = new System.Drawing.Size(1219, 748);
            this.splitContainer1.SplitterDistance = 266;
            this.splitContainer1.SplitterWidth = 5;
            this.splitContainer1.TabIndex = 0;
            // 
            // propertyGrid1
            // 
            this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid1.Location = new System.Drawing.Point(0, 377);
            this.propertyGrid1.Margin = new System.Windows.Forms.Padding(4);
            this.propertyGrid1.Name = "propertyGrid1";
            this.propertyGrid1.Size = new System.Drawing.Size(266, 371);
            this.propertyGrid1.TabIndex = 19;
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Top;
            this.label1.Location = new System.Drawing.Point(0, 301);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(266, 76);
            this.label1.TabIndex = 18;
            // 
            // AlarmZoneselect
            // 
            this.AlarmZoneselect.BackColor = System.Drawing.SystemColors.Control;
            this.AlarmZoneselect.CheckOnClick = true;
            this.AlarmZoneselect.Dock = System.Windows.Forms.DockStyle.Top;
            this.AlarmZoneselect.Items.AddRange(new object[] {
            "Alarmzone 1",
            "Alarmzone 2",
            "Alarmzone 3",
            "Alarmzone 4"});
            this.AlarmZoneselect.Location = new System.Drawing.Point(0, 229);
            this.AlarmZoneselect.Margin = new System.Windows.Forms.Padding(4);
            this.AlarmZoneselect.Name = "AlarmZoneselect";
            this.AlarmZoneselect.Size = new System.Drawing.Size(266, 72);
            this.AlarmZoneselect.TabIndex = 17;
            this.AlarmZoneselect.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.AlarmZoneselect_ItemCheck);
            // 
            // lineSelect
            // 
            this.lineSelect.BackColor = System.Drawing.SystemColors.Control;
            this.lineSelect.CheckOnClick = true;
            this.lineSelect.Dock = System.Windows.Forms.DockStyle.Top;
            this.lineSelect.Items.AddRange(new object[] {
            "Line 1 (PID 1)",
            "Line 2 (PID 2)",
            "Line 3 (PID 3)",
            "Line 4 (PID 4)",
            "Line 5 (PID 5)"});
            this.lineSelect.Location = new System.Drawing.Point(0, 123);
            this.lineSelect.Margin = new System.Windows.Forms.Padding(4);
            this.lineSelect.Name = "lineSelect";
            this.lineSelect.Size = new System.Drawing.Size(266, 106);
            this.lineSelect.TabIndex = 14;
            this.lineSelect.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.lineSelect_ItemCheck);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.propertyAlarmRBTN);
            this.groupBox1.Controls.Add(this.propertyLineRBTN);
            this.groupBox1.Controls.Add(this.propertyGeneralRBTN);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Margin = new System.Windows.Forms.Padding(4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Padding = new System.Windows.Forms.Padding(4);
            this.groupBox1.Size = new System.Drawing.Size(266, 123);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            // 
            // propertyAlarmRBTN
            // 
            this.propertyAlarmRBTN.AutoSize = true;
            this.propertyAlarmRBTN.Location = new System.Drawing.Point(16, 80);
            this.propertyAlarmRBTN.Margin = new System.Windows.Forms.Padding(4);
            this.propertyAlarmRBTN.Name = "propertyAlarmRBTN";
            this.propertyAlarmRBTN.Size = new System.Drawing.Size(195, 21);
            this.propertyAlarmRBTN.TabIndex = 2;
            this.propertyAlarmRBTN.Text = "Alarmzonen Egenschaften";
            this.propertyAlarmRBTN.UseVisualStyleBackColor = true;
            this.propertyAlarmRBTN.CheckedChanged += new System.EventHandler(this.propertyAlarmRBTN_CheckedChanged);
            // 
            // propertyLineRBTN
            // 
            this.propertyLineRBTN.AutoSize = true;
            this.propertyLineRBTN.Location = new System.Drawing.Point(16, 52);
            this.propertyLineRBTN.Margin = new System.Windows.Forms.Padding(4);
            this.propertyLineRBTN.Name = "propertyLineRBTN";
            this.propertyLineRBTN.Size = new System.Drawing.Size(167, 21);
            this.propertyLineRBTN.TabIndex = 1;
            this.propertyLineRBTN.Text = "Linien-  Egenschaften";
            this.propertyLineRBTN.UseVisualStyleBackColor = true;
            this.propertyLineRBTN.CheckedChanged += new System.EventHandler(this.propertyLineRBTN_CheckedChanged);
            // 
            // propertyGeneralRBTN
            // 
            this.propertyGeneralRBTN.AutoSize = true;
            this.propertyGeneralRBTN.Checked = true;
            this.propertyGeneralRBTN.Location = new System.Drawing.Point(16, 23);
            this.propertyGeneralRBTN.Margin = new System.Windows.Forms.Padding(4);
            this.propertyGeneralRBTN.Name = "propertyGeneralRBTN";
            this.propertyGeneralRBTN.Size = new System.Drawing.Size(189, 21);
            this.propertyGeneralRBTN.TabIndex = 0;
            this.propertyGeneralRBTN.TabStop = true;
            this.propertyGeneralRBTN.Text = "Allgemeine Egenschaften";
            this.propertyGeneralRBTN.UseVisualStyleBackColor = true;
            this.propertyGeneralRBTN.CheckedChanged += new System.EventHandler(this.propertyGeneralRBTN_CheckedChanged);
            // 
            // splitContainer2
            // 
            this.splitContainer2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer2.Location = new System.Drawing.Point(0, 0);
            this.splitContainer2.Margin = new System.Windows.Forms.Padding(4);
            this.splitContainer2.Name = "splitContainer2";
            this.splitContainer2.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this.LineChart);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this.C1FG);
            this.splitContainer2.Panel2MinSize = 4;
            this.splitContainer2.Size = new System.Drawing.Size(948, 748);
            this.splitContainer2.SplitterDistance = 639;
            this.splitContainer2.SplitterWidth = 5;
            this.splitContainer2.TabIndex = 0;
            // 
            // LineChart
            // 
            this.LineChart.ContextMenuStrip = this.contextMenuStrip1;
            this.LineChart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.LineChart.Interaction.Enabled = true;
            this.LineChart.Interaction.RotateData = "AxesXY;None;None";
            this.LineChart.Interaction.ScaleData = "AxesXY;None;None";
            this.LineChart.Interaction.TranslationData = "AxesAll;Shift;Left";
            this.LineChart.Interaction.ZoomData = "AxesAll;Alt;Left";
            this.LineChart.Location = new System.Drawing.Point(0, 0);
            this.LineChart.Margin = new System.Windows.Forms.Padding(4);
            this.LineChart.Name = "LineChart";
            this.LineChart.PropBag = resources.GetString("LineChart.PropBag");
            this.LineChart.Size = new System.Drawing.Size(948, 639);
            this.LineChart.TabIndex = 1;
            this.LineChart.Transform += new C1.Win.C1Chart.TransformEventHandler(this.LineChart_Transform);
            this.LineChart.Paint += new System.Windows.Forms.PaintEventHandler(this.LineChart_Paint);
            this.LineChart.MouseClick += new System.Windows.Forms.MouseEventHandler(this.LineChart_MouseClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ShowPropMI,
            this.DontShowPropMI,
            this.toolStripSeparator1,
            this.Unzoom1MI,
            this.UnzoomAllMI,
            this.toolStripSeparator3,
            this.ResetLineMI,
            this.ResetTimeLineMI,
            this.toolStripSeparator4,
            this.AddLineItemMI,
            this.RemoveLineItemMI,
            this.toolStripSeparator6,
            this.NewLineTimeMI});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(261, 266);
            // 
            // ShowPropMI
            // 
            this.ShowPropMI.Name = "ShowPropMI";
            this.ShowPropMI.Size = new System.Drawing.Size(260, 24);
            this.ShowPropMI.Text = "Show Properties";
            this.ShowPropMI.Click += new System.EventHandler(this.showPropertiesToolStripMenuItem_Click);
            // 
            // DontShowPropMI
            // 
            this.DontShowPropMI.Name = "DontShowPropMI";
            this.DontShowPropMI.Size = new System.Drawing.Size(260, 24);
            this.DontShowPropMI.Text = "Don\'t show Properties";
            this.DontShowPropMI.Click += new System.EventHandler(this.dontShowPropertiesToolStripMenuItem_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(257, 6);
            // 
            // Unzoom1MI
            // 
            this.Unzoom1MI.Name = "Unzoom1MI";
            this.Unzoom1MI.Size = new System.Drawing.Size(260, 24);
            this.Unzoom1MI.Text = "Unzoom (ein Schritt zurück)";
            this.Unzoom1MI.Click += new System.EventHandler(this.Unzoom1MI_Click);
            // 
            // UnzoomAllMI
            // 
            this.UnzoomAllMI.Name = "UnzoomAllMI";
            this.UnzoomAllMI.Size = new System.Drawing.Size(260, 24);
            this.UnzoomAllMI.Text = "Unzoom All";
            this.UnzoomAllMI.Click += new System.EventHandler(this.UnzoomAllMI_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(257, 6);
            // 
            // ResetLineMI
            // 
            this.ResetLineMI.Name = "ResetLineMI";
            this.ResetLineMI.Size = new System.Drawing.Size(260, 24);
            this.ResetLineMI.Text = "Reset Line";
            this.ResetLineMI.Click += new System.EventHandler(this.ResetLineMI_Click);
            // 
            // ResetTimeLineMI
            // 
            this.ResetTimeLineMI.Name = "ResetTimeLineMI";
            this.ResetTimeLineMI.Size = new System.Drawing.Size(260, 24);
            this.ResetTimeLineMI.Text = "Reset timeline";
            this.ResetTimeLineMI.Click += new System.EventHandler(this.ResetTimeLineMI_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(257, 6);
            // 
            // AddLineItemMI
            // 
            this.AddLineItemMI.Name = "AddLineItemMI";
            this.AddLineItemMI.Size = new System.Drawing.Size(260, 24);
            this.AddLineItemMI.Text = "Add Items";
            this.AddLineItemMI.Click += new System.EventHandler(this.addItemsLineToolStripMenuItem_Click);
            // 
            // RemoveLineItemMI
            // 
            this.RemoveLineItemMI.Name = "RemoveLineItemMI";
            this.RemoveLineItemMI.Size = new System.Drawing.Size(260, 24);
            this.RemoveLineItemMI.Text = "Remove Items";
            this.RemoveLineItemMI.Click += new System.EventHandler(this.RemoveLineItemMI_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(257, 6);
            // 
            // NewLineTimeMI
            // 
            this.NewLineTimeMI.Name = "NewLineTimeMI";
            this.NewLineTimeMI.Size = new System.Drawing.Size(260, 24);
            this.NewLineTimeMI.Text = "New time";
            this.NewLineTimeMI.Visible = false;
            this.NewLineTimeMI.Click += new System.EventHandler(this.NewLineTimeMI_Click);
            // 
            // C1FG
            // 
            this.C1FG.ColumnInfo = resources.GetString("C1FG.ColumnInfo");
            this.C1FG.ContextMenuStrip = this.contextMenuTable;
            this.C1FG.Dock = System.Windows.Forms.DockStyle.Fill;
            this.C1FG.ExtendLastCol = true;
            this.C1FG.Location = new System.Drawing.Point(0, 0);
            this.C1FG.Margin = new System.Windows.Forms.Padding(4);
            this.C1FG.Name = "C1FG";
            this.C1FG.Rows.Count = 9;
            this.C1FG.Rows.DefaultSize = 17;
            this.C1FG.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.MultiRow;
            this.C1FG.Size = new System.Drawing.Size(948, 104);
            this.C1FG.TabIndex = 2;
            this.C1FG.SelChange += new System.EventHandler(this.C1FG_SelChange);
            this.C1FG.DoubleClick += new System.EventHandler(this.C1FG_DoubleClick);
            // 
            // contextMenuTable
            // 
            this.contextMenuTable.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ShowItemPropertiesMI,
            this.toolStripSeparator2,
            this.SendSingleValueMI,
            this.SendToAllValuesMI,
            this.toolStripSeparator5,
            this.AddItemMI,
            this.RemoveItemMI});
            this.contextMenuTable.Name = "contextMenuStrip1";
            this.contextMenuTable.Size = new System.Drawing.Size(186, 136);
            // 
            // ShowItemPropertiesMI
            // 
            this.ShowItemPropertiesMI.Name = "ShowItemPropertiesMI";
            this.ShowItemPropertiesMI.Size = new System.Drawing.Size(185, 24);
            this.ShowItemPropertiesMI.Text = "Show Properties";
            this.ShowItemPropertiesMI.Click += new System.EventHandler(this.ShowItemPropertiesMI_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(182, 6);
            // 
            // SendSingleValueMI
            // 
            this.SendSingleValueMI.Enabled = false;
            this.SendSingleValueMI.Name = "SendSingleValueMI";
            this.SendSingleValueMI.Size = new System.Drawing.Size(185, 24);
            this.SendSingleValueMI.Text = "Send Value";
            this.SendSingleValueMI.Click += new System.EventHandler(this.SendSingleValueMI_Click);
            // 
            // SendToAllValuesMI
            // 
            this.SendToAllValuesMI.Enabled = false;
            this.SendToAllValuesMI.Name = "SendToAllValuesMI";
            this.SendToAllValuesMI.Size = new System.Drawing.Size(185, 24);
            this.SendToAllValuesMI.Text = "Send Values";
            this.SendToAllValuesMI.Click += new System.EventHandler(this.SendToAllValuesMI_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(182, 6);
            // 
            // AddItemMI
            // 
            this.AddItemMI.Name = "AddItemMI";
            this.AddItemMI.Size = new System.Drawing.Size(185, 24);
            this.AddItemMI.Text = "Add Items";
            this.AddItemMI.Click += new System.EventHandler(this.addItemsToolStripMenuItem_Click);
            // 
            // RemoveItemMI
            // 
            this.RemoveItemMI.Name = "RemoveItemMI";
            this.RemoveItemMI.Size = new System.Drawing.Size(185, 24);
            this.RemoveItemMI.Text = "Remove Item";
            this.RemoveItemMI.Click += new System.EventHandler(this.RemoveItemMI_Click);
            // 
            // CheckTimer
            // 
            this.CheckTimer.Tick += new System.EventHandler(this.CheckTimer_Tick);
            // 
            // HisDrawTimer
            // 
            this.HisDrawTimer.Interval = 400;
            this.HisDrawTimer.Tick += new System.EventHandler(this.HisDrawTimer_Tick);
            // 
            // DisplayTimer
            // 
            this.DisplayTimer.Interval = 1000;
            this.DisplayTimer.Tick += new System.EventHandler(this.DisplayTimer_Tick);
            // 
            // LineDiagramForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1219, 748);
            this.Controls.Add(this.splitContainer1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "LineDiagramForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "Res=LINEDIA_FRM";
            this.Text = "Line-Diagram";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LineDiagramForm_FormClosing);
            this.Load += new System.EventHandler(this.LineDiagramForm_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            this.splitContainer2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.LineChart)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.C1FG)).EndInit();
            this.contextMenuTable.ResumeLayout(false);
            this.ResumeLayout(false);
        }

    }

}
