namespace GALMEVIA
{
    partial class Viewer
    {
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose( bool disposing )
        {
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Viewer));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.itemTV = new System.Windows.Forms.TreeView();
            this.C1FG = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.CheckTimer = new System.Windows.Forms.Timer(this.components);
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.C1FG)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.itemTV);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.C1FG);
            this.splitContainer1.Size = new System.Drawing.Size(966, 582);
            this.splitContainer1.SplitterDistance = 237;
            this.splitContainer1.TabIndex = 0;
            // 
            // itemTV
            // 
            this.itemTV.Dock = System.Windows.Forms.DockStyle.Fill;
            this.itemTV.Location = new System.Drawing.Point(0, 0);
            this.itemTV.Name = "itemTV";
            this.itemTV.Size = new System.Drawing.Size(237, 582);
            this.itemTV.TabIndex = 1;
            this.itemTV.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.itemTV_BeforeExpand);
            this.itemTV.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.itemTV_AfterSelect);
            this.itemTV.DoubleClick += new System.EventHandler(this.itemTV_DoubleClick);
            // 
            // C1FG
            // 
            this.C1FG.AllowEditing = false;
            this.C1FG.ColumnInfo = resources.GetString("C1FG.ColumnInfo");
            this.C1FG.Dock = System.Windows.Forms.DockStyle.Fill;
            this.C1FG.ExtendLastCol = true;
            this.C1FG.Location = new System.Drawing.Point(0, 0);
            this.C1FG.Name = "C1FG";
            this.C1FG.Rows.Count = 2;
            this.C1FG.Rows.DefaultSize = 17;
            this.C1FG.Size = new System.Drawing.Size(725, 582);
            this.C1FG.TabIndex = 1;
            this.C1FG.AfterEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.C1FG_AfterEdit);
            this.C1FG.CellButtonClick += new C1.Win.C1FlexGrid.RowColEventHandler(this.C1FG_CellButtonClick);
            this.C1FG.ValidateEdit += new C1.Win.C1FlexGrid.ValidateEditEventHandler(this.C1FG_ValidateEdit);
            this.C1FG.ChangeEdit += new System.EventHandler(this.C1FG_ChangeEdit);
            this.C1FG.ComboCloseUp += new C1.Win.C1FlexGrid.RowColEventHandler(this.C1FG_ComboCloseUp);
            // 
            // CheckTimer
            // 
            this.CheckTimer.Tick += new System.EventHandler(this.CheckTimer_Tick);
            // 
            // Viewer
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(966, 582);
            this.Controls.Add(this.splitContainer1);
            this.Name = "Viewer";
            this.Tag = "Res=VIEWER_FRM";
            this.Text = "Viewer";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Viewer_FormClosing);
            this.Load += new System.EventHandler(this.Viewer_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.C1FG)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TreeView itemTV;
        internal C1.Win.C1FlexGrid.C1FlexGrid C1FG;
        private System.Windows.Forms.Timer CheckTimer;
    }
}
