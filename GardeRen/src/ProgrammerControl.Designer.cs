namespace GardeRen
{
    partial class ProgrammerControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.ContextMenuStrip DevContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem DelProgrammerMI;
        private System.Windows.Forms.ToolStripMenuItem CopyProgrammerMI;
        public System.Windows.Forms.Label lblType;
        public System.Windows.Forms.Label lblNo;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.panel1 = new System.Windows.Forms.Panel();
            this.DevContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.DelProgrammerMI = new System.Windows.Forms.ToolStripMenuItem();
            this.CopyProgrammerMI = new System.Windows.Forms.ToolStripMenuItem();
            this.lblNo = new System.Windows.Forms.Label();
            this.lblType = new System.Windows.Forms.Label();
            this.panel1.SuspendLayout();
            this.DevContextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel1
            // 
            this.panel1.BackColor = System.Drawing.Color.FromArgb(128, 255, 128);
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.ContextMenuStrip = this.DevContextMenuStrip;
            this.panel1.Controls.Add(this.lblNo);
            this.panel1.Controls.Add(this.lblType);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(74, 33);
            this.panel1.TabIndex = 2;
            this.panel1.Click += new System.EventHandler(this.panel1_Click);
            // 
            // DevContextMenuStrip
            // 
            this.DevContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DelProgrammerMI,
            this.CopyProgrammerMI});
            this.DevContextMenuStrip.Name = "DevContextMenuStrip";
            this.DevContextMenuStrip.Size = new System.Drawing.Size(153, 70);
            // 
            // DelProgrammerMI
            // 
            this.DelProgrammerMI.Name = "DelProgrammerMI";
            this.DelProgrammerMI.Size = new System.Drawing.Size(152, 22);
            this.DelProgrammerMI.Text = "Löschen";
            this.DelProgrammerMI.Click += new System.EventHandler(this.DelDeviceMI_Click);
            // 
            // CopyProgrammerMI
            // 
            this.CopyProgrammerMI.Name = "CopyProgrammerMI";
            this.CopyProgrammerMI.Size = new System.Drawing.Size(152, 22);
            this.CopyProgrammerMI.Text = "Kopieren";
            this.CopyProgrammerMI.Click += new System.EventHandler(this.CopyDevMI_Click);
            // 
            // lblNo
            // 
            this.lblNo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblNo.Location = new System.Drawing.Point(-1, 14);
            this.lblNo.Margin = new System.Windows.Forms.Padding(0);
            this.lblNo.MinimumSize = new System.Drawing.Size(72, 0);
            this.lblNo.Name = "lblNo";
            this.lblNo.Size = new System.Drawing.Size(72, 14);
            this.lblNo.TabIndex = 2;
            this.lblNo.Text = "No.: 0";
            this.lblNo.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblNo.Click += new System.EventHandler(this.lblNo_Click);
            // 
            // lblType
            // 
            this.lblType.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblType.Location = new System.Drawing.Point(1, 0);
            this.lblType.Margin = new System.Windows.Forms.Padding(0);
            this.lblType.MinimumSize = new System.Drawing.Size(72, 0);
            this.lblType.Name = "lblType";
            this.lblType.Size = new System.Drawing.Size(72, 14);
            this.lblType.TabIndex = 1;
            this.lblType.Text = "Programmer";
            this.lblType.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblType.Click += new System.EventHandler(this.lblType_Click);
            // 
            // ProgrammerControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(128, 255, 128);
            this.Controls.Add(this.panel1);
            this.Name = "ProgrammerControl";
            this.Size = new System.Drawing.Size(74, 33);
            this.BackColorChanged += new System.EventHandler(this.ProgrammerControl_BackColorChanged);
            this.panel1.ResumeLayout(false);
            this.DevContextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
