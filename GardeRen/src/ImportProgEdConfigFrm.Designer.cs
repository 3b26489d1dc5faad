namespace GardeRen
{
    partial class ImportProgEdConfigFrm
    {
        private System.ComponentModel.Container components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent()
        {
            this.txtDbDest = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtDbSource = new System.Windows.Forms.TextBox();
            this.btnFileSource = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.profibusCHKBX = new System.Windows.Forms.CheckBox();
            this.modbusCHKBX = new System.Windows.Forms.CheckBox();
            this.iso1745CHKBX = new System.Windows.Forms.CheckBox();
            this.ImportBTN = new System.Windows.Forms.Button();
            this.CancelBTN = new System.Windows.Forms.Button();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtDbDest
            // 
            this.txtDbDest.Enabled = false;
            this.txtDbDest.Location = new System.Drawing.Point(202, 212);
            this.txtDbDest.Multiline = true;
            this.txtDbDest.Name = "txtDbDest";
            this.txtDbDest.Size = new System.Drawing.Size(460, 28);
            this.txtDbDest.TabIndex = 21;
            this.txtDbDest.Text = "Standard";
            // 
            // label1
            // 
            this.label1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label1.Location = new System.Drawing.Point(48, 212);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(154, 19);
            this.label1.TabIndex = 20;
            this.label1.Tag = "Res=LBL_DESTDB";
            this.label1.Text = "Zielprojekt:";
            // 
            // txtDbSource
            // 
            this.txtDbSource.Location = new System.Drawing.Point(202, 129);
            this.txtDbSource.Multiline = true;
            this.txtDbSource.Name = "txtDbSource";
            this.txtDbSource.Size = new System.Drawing.Size(460, 46);
            this.txtDbSource.TabIndex = 23;
            this.txtDbSource.Text = "C:\\PELRAVELProgEditor";
            // 
            // btnFileSource
            // 
            this.btnFileSource.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnFileSource.Location = new System.Drawing.Point(682, 129);
            this.btnFileSource.Name = "btnFileSource";
            this.btnFileSource.Size = new System.Drawing.Size(38, 37);
            this.btnFileSource.TabIndex = 24;
            this.btnFileSource.Text = "...";
            this.btnFileSource.Click += new System.EventHandler(this.btnFileSource_Click);
            // 
            // label3
            // 
            this.label3.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.label3.Location = new System.Drawing.Point(48, 138);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(154, 19);
            this.label3.TabIndex = 22;
            this.label3.Tag = "Res=LBL_SOURCEDB";
            this.label3.Text = "Quellverzeichnis:";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.profibusCHKBX);
            this.groupBox1.Controls.Add(this.modbusCHKBX);
            this.groupBox1.Controls.Add(this.iso1745CHKBX);
            this.groupBox1.Location = new System.Drawing.Point(758, 18);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(303, 202);
            this.groupBox1.TabIndex = 25;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Importfilter";
            // 
            // profibusCHKBX
            // 
            this.profibusCHKBX.Location = new System.Drawing.Point(38, 129);
            this.profibusCHKBX.Name = "profibusCHKBX";
            this.profibusCHKBX.Size = new System.Drawing.Size(279, 28);
            this.profibusCHKBX.TabIndex = 2;
            this.profibusCHKBX.Text = "Profibus (Hilscher) - Konfiguration";
            this.profibusCHKBX.Visible = false;
            // 
            // modbusCHKBX
            // 
            this.modbusCHKBX.Location = new System.Drawing.Point(38, 92);
            this.modbusCHKBX.Name = "modbusCHKBX";
            this.modbusCHKBX.Size = new System.Drawing.Size(279, 28);
            this.modbusCHKBX.TabIndex = 1;
            this.modbusCHKBX.Text = "Modbus - Konfiguration";
            this.modbusCHKBX.Visible = false;
            // 
            // iso1745CHKBX
            // 
            this.iso1745CHKBX.Checked = true;
            this.iso1745CHKBX.CheckState = System.Windows.Forms.CheckState.Checked;
            this.iso1745CHKBX.Location = new System.Drawing.Point(38, 55);
            this.iso1745CHKBX.Name = "iso1745CHKBX";
            this.iso1745CHKBX.Size = new System.Drawing.Size(279, 28);
            this.iso1745CHKBX.TabIndex = 0;
            this.iso1745CHKBX.Text = "ISO1745 - Konfiguration";
            // 
            // ImportBTN
            // 
            this.ImportBTN.Enabled = false;
            this.ImportBTN.Location = new System.Drawing.Point(173, 406);
            this.ImportBTN.Name = "ImportBTN";
            this.ImportBTN.Size = new System.Drawing.Size(125, 46);
            this.ImportBTN.TabIndex = 26;
            this.ImportBTN.Text = "Start Import";
            this.ImportBTN.Click += new System.EventHandler(this.ImportBTN_Click);
            // 
            // CancelBTN
            // 
            this.CancelBTN.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBTN.Location = new System.Drawing.Point(403, 406);
            this.CancelBTN.Name = "CancelBTN";
            this.CancelBTN.Size = new System.Drawing.Size(125, 46);
            this.CancelBTN.TabIndex = 27;
            this.CancelBTN.Text = "Abbruch";
            // 
            // ImportProgEdConfigFrm
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 15);
            this.ClientSize = new System.Drawing.Size(1073, 495);
            this.Controls.Add(this.CancelBTN);
            this.Controls.Add(this.ImportBTN);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.txtDbSource);
            this.Controls.Add(this.txtDbDest);
            this.Controls.Add(this.btnFileSource);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.helpProvider1.SetHelpKeyword(this, "HID_IMPORT.html");
            this.helpProvider1.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Topic);
            this.Name = "ImportProgEdConfigFrm";
            this.helpProvider1.SetShowHelp(this, true);
            this.Tag = "Res=FRM_IMPORT";
            this.Text = "ImportConfigFrm";
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
    }
}
