namespace GALMEVIA
{
    partial class SettingsBlueEdit
    {
        //Required by the Windows Form Designer
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnFileSource;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button cancelBTN;
        private System.Windows.Forms.Button okBTN;
        internal System.Windows.Forms.RadioButton simAutoPathRB;
        internal System.Windows.Forms.RadioButton simManuelPathRB;
        internal System.Windows.Forms.TextBox dirTB;
        private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;

        //Form overrides dispose to clean up the component list.
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.simAutoPathRB = new System.Windows.Forms.RadioButton();
            this.simManuelPathRB = new System.Windows.Forms.RadioButton();
            this.dirTB = new System.Windows.Forms.TextBox();
            this.btnFileSource = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.cancelBTN = new System.Windows.Forms.Button();
            this.okBTN = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // simAutoPathRB
            // 
            this.simAutoPathRB.AutoSize = true;
            this.simAutoPathRB.Checked = true;
            this.simAutoPathRB.Location = new System.Drawing.Point(14, 39);
            this.simAutoPathRB.Name = "simAutoPathRB";
            this.simAutoPathRB.Size = new System.Drawing.Size(206, 17);
            this.simAutoPathRB.TabIndex = 0;
            this.simAutoPathRB.TabStop = true;
            this.simAutoPathRB.Tag = "Res=simAutoPathRB";
            this.simAutoPathRB.Text = "Verzeichnis für Simulation aus Registry";
            this.simAutoPathRB.UseVisualStyleBackColor = true;
            this.simAutoPathRB.CheckedChanged += new System.EventHandler(this.simAutoPathRB_CheckedChanged);
            // 
            // simManuelPathRB
            // 
            this.simManuelPathRB.AutoSize = true;
            this.simManuelPathRB.Location = new System.Drawing.Point(14, 81);
            this.simManuelPathRB.Name = "simManuelPathRB";
            this.simManuelPathRB.Size = new System.Drawing.Size(176, 17);
            this.simManuelPathRB.TabIndex = 1;
            this.simManuelPathRB.Tag = "Res=simManuelPathRB";
            this.simManuelPathRB.Text = "Verzeichnis für Simulation wälen";
            this.simManuelPathRB.UseVisualStyleBackColor = true;
            this.simManuelPathRB.CheckedChanged += new System.EventHandler(this.simManuelPathRB_CheckedChanged);
            // 
            // dirTB
            // 
            this.dirTB.Enabled = false;
            this.dirTB.Location = new System.Drawing.Point(160, 145);
            this.dirTB.Multiline = true;
            this.dirTB.Name = "dirTB";
            this.dirTB.Size = new System.Drawing.Size(407, 40);
            this.dirTB.TabIndex = 29;
            // 
            // btnFileSource
            // 
            this.btnFileSource.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnFileSource.Location = new System.Drawing.Point(573, 153);
            this.btnFileSource.Name = "btnFileSource";
            this.btnFileSource.Size = new System.Drawing.Size(32, 32);
            this.btnFileSource.TabIndex = 30;
            this.btnFileSource.Text = "...";
            this.btnFileSource.Visible = false;
            this.btnFileSource.Click += new System.EventHandler(this.btnFileSource_Click);
            // 
            // label3
            // 
            this.label3.Enabled = false;
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(11, 153);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(143, 16);
            this.label3.TabIndex = 28;
            this.label3.Tag = "Res=LBL_SIMPATH";
            this.label3.Text = "Simulationsverzeichnis:";
            // 
            // cancelBTN
            // 
            this.cancelBTN.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.cancelBTN.Location = new System.Drawing.Point(441, 278);
            this.cancelBTN.Name = "cancelBTN";
            this.cancelBTN.Size = new System.Drawing.Size(104, 40);
            this.cancelBTN.TabIndex = 32;
            this.cancelBTN.Tag = "Res=BTN_CANCEL";
            this.cancelBTN.Text = "Abbrechen";
            this.cancelBTN.Click += new System.EventHandler(this.cancelBTN_Click);
            // 
            // okBTN
            // 
            this.okBTN.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okBTN.Location = new System.Drawing.Point(113, 278);
            this.okBTN.Name = "okBTN";
            this.okBTN.Size = new System.Drawing.Size(96, 40);
            this.okBTN.TabIndex = 31;
            this.okBTN.Tag = "Res=BTN_OK";
            this.okBTN.Text = "OK";
            this.okBTN.Click += new System.EventHandler(this.okBTN_Click);
            // 
            // SettingsBlueEdit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(689, 330);
            this.Controls.Add(this.cancelBTN);
            this.Controls.Add(this.okBTN);
            this.Controls.Add(this.dirTB);
            this.Controls.Add(this.btnFileSource);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.simManuelPathRB);
            this.Controls.Add(this.simAutoPathRB);
            this.Name = "SettingsBlueEdit";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "Res=SettingsBlueEdit";
            this.Text = "SettingsBlueEdit";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
