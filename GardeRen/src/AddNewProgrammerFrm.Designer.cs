namespace GardeRen
{
    using System.ComponentModel;
    using System.Windows.Forms;
    using System.Drawing;

    partial class AddNewProgrammerFrm {
        private IContainer components;
        private Label label1;
        private Label deviceLBL;
        private Label label3;
        public TextBox programmerName;
        public TextBox dirTB;
        private Label label4;
        public TextBox fileNameTB;
        private Label label5;
        public ComboBox anzSegmCB;
        private Label label6;
        public ComboBox anzProgrCB;
        private Label label7;
        public ComboBox anzAnalogCB;
        private Label label8;
        public ComboBox anzDigitalCB;
        private Label label9;
        private Button btnCancel;
        private Button btnExecute;
        private HelpProvider helpProvider1;
        private Button btnFileSource;
        public ComboBox timebaseCB;
        private Label label10;
        public ComboBox gradientCB;
        private Label label11;
        private Label label12;
        public TextBox addParaTB;
        private FolderBrowserDialog folderBrowserDialog1;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        private void InitializeComponent() 
        {
            this.label1 = new System.Windows.Forms.Label();
            this.deviceLBL = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.programmerName = new System.Windows.Forms.TextBox();
            this.dirTB = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.fileNameTB = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.anzSegmCB = new System.Windows.Forms.ComboBox();
            this.label6 = new System.Windows.Forms.Label();
            this.anzProgrCB = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.anzAnalogCB = new System.Windows.Forms.ComboBox();
            this.label8 = new System.Windows.Forms.Label();
            this.anzDigitalCB = new System.Windows.Forms.ComboBox();
            this.label9 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnExecute = new System.Windows.Forms.Button();
            this.helpProvider1 = new System.Windows.Forms.HelpProvider();
            this.btnFileSource = new System.Windows.Forms.Button();
            this.timebaseCB = new System.Windows.Forms.ComboBox();
            this.label10 = new System.Windows.Forms.Label();
            this.gradientCB = new System.Windows.Forms.ComboBox();
            this.label11 = new System.Windows.Forms.Label();
            this.label12 = new System.Windows.Forms.Label();
            this.addParaTB = new System.Windows.Forms.TextBox();
            this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(12, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(100, 24);
            this.label1.TabIndex = 4;
            this.label1.Tag = "Res=LBL_NEWDEV";
            this.label1.Text = "Neues Gerät";
            // 
            // deviceLBL
            // 
            this.deviceLBL.Location = new System.Drawing.Point(124, 30);
            this.deviceLBL.Name = "deviceLBL";
            this.deviceLBL.Size = new System.Drawing.Size(224, 24);
            this.deviceLBL.TabIndex = 6;
            this.deviceLBL.Text = "KS98";
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(12, 87);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(100, 24);
            this.label3.TabIndex = 8;
            this.label3.Tag = "Res=LBL_PROGRAMMERNAME";
            this.label3.Text = "Name";
            // 
            // programmerName
            // 
            this.programmerName.Location = new System.Drawing.Point(124, 84);
            this.programmerName.Name = "programmerName";
            this.programmerName.Size = new System.Drawing.Size(296, 20);
            this.programmerName.TabIndex = 35;
            // 
            // dirTB
            // 
            this.dirTB.Location = new System.Drawing.Point(124, 121);
            this.dirTB.Name = "dirTB";
            this.dirTB.Size = new System.Drawing.Size(296, 20);
            this.dirTB.TabIndex = 37;
            this.dirTB.Text = ".\\PROGRAMS ";
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(12, 124);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(100, 24);
            this.label4.TabIndex = 36;
            this.label4.Tag = "Res=LBL_PROGRAMMERNAME";
            this.label4.Text = "Verzeichnis";
            // 
            // fileNameTB
            // 
            this.fileNameTB.Location = new System.Drawing.Point(124, 156);
            this.fileNameTB.Name = "fileNameTB";
            this.fileNameTB.Size = new System.Drawing.Size(296, 20);
            this.fileNameTB.TabIndex = 39;
            this.fileNameTB.Text = "Programmer";
            // 
            // label5
            // 
            this.label5.Location = new System.Drawing.Point(12, 159);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(100, 24);
            this.label5.TabIndex = 38;
            this.label5.Tag = "Res=LBL_PROGRAMMERNAME";
            this.label5.Text = "Dateiname";
            // 
            // anzSegmCB
            // 
            this.anzSegmCB.Items.AddRange(new object[] {
            "10",
            "20",
            "30",
            "40",
            "50",
            "60",
            "70",
            "80",
            "90",
            "100"});
            this.anzSegmCB.Location = new System.Drawing.Point(145, 206);
            this.anzSegmCB.Name = "anzSegmCB";
            this.anzSegmCB.Size = new System.Drawing.Size(56, 21);
            this.anzSegmCB.TabIndex = 41;
            this.anzSegmCB.Text = "10";
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(12, 206);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(100, 24);
            this.label6.TabIndex = 40;
            this.label6.Tag = "Res=LBL_NOSEGM";
            this.label6.Text = "Anzahl Segmente";
            // 
            // anzProgrCB
            // 
            this.anzProgrCB.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10"});
            this.anzProgrCB.Location = new System.Drawing.Point(354, 206);
            this.anzProgrCB.Name = "anzProgrCB";
            this.anzProgrCB.Size = new System.Drawing.Size(56, 21);
            this.anzProgrCB.TabIndex = 43;
            this.anzProgrCB.Text = "1";
            // 
            // label7
            // 
            this.label7.Location = new System.Drawing.Point(224, 206);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(100, 24);
            this.label7.TabIndex = 42;
            this.label7.Tag = "Res=LBL_NOPROG";
            this.label7.Text = "Anzahl Programme";
            // 
            // anzAnalogCB
            // 
            this.anzAnalogCB.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6"});
            this.anzAnalogCB.Location = new System.Drawing.Point(145, 249);
            this.anzAnalogCB.Name = "anzAnalogCB";
            this.anzAnalogCB.Size = new System.Drawing.Size(56, 21);
            this.anzAnalogCB.TabIndex = 45;
            this.anzAnalogCB.Text = "1";
            // 
            // label8
            // 
            this.label8.Location = new System.Drawing.Point(12, 249);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(118, 24);
            this.label8.TabIndex = 44;
            this.label8.Tag = "Res=LBL_NOANALOG";
            this.label8.Text = "Anzahl Analogspuren";
            // 
            // anzDigitalCB
            // 
            this.anzDigitalCB.Items.AddRange(new object[] {
            "0",
            "1",
            "2"});
            this.anzDigitalCB.Location = new System.Drawing.Point(354, 249);
            this.anzDigitalCB.Name = "anzDigitalCB";
            this.anzDigitalCB.Size = new System.Drawing.Size(56, 21);
            this.anzDigitalCB.TabIndex = 47;
            this.anzDigitalCB.Text = "1";
            // 
            // label9
            // 
            this.label9.Location = new System.Drawing.Point(224, 249);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(124, 24);
            this.label9.TabIndex = 46;
            this.label9.Tag = "Res=LBL_NODIGITAL";
            this.label9.Text = "Anzahl Digitalspuren";
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(274, 411);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(88, 40);
            this.btnCancel.TabIndex = 49;
            this.btnCancel.Tag = "Res=BTN_CANCEL";
            this.btnCancel.Text = "Abbrechen";
            // 
            // btnExecute
            // 
            this.btnExecute.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnExecute.Location = new System.Drawing.Point(114, 411);
            this.btnExecute.Name = "btnExecute";
            this.btnExecute.Size = new System.Drawing.Size(88, 40);
            this.btnExecute.TabIndex = 48;
            this.btnExecute.Tag = "Res=BTN_EXECUTE";
            this.btnExecute.Text = "Ausführen";
            // 
            // btnFileSource
            // 
            this.btnFileSource.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.btnFileSource.Location = new System.Drawing.Point(445, 116);
            this.btnFileSource.Name = "btnFileSource";
            this.btnFileSource.Size = new System.Drawing.Size(32, 32);
            this.btnFileSource.TabIndex = 50;
            this.btnFileSource.Text = "...";
            this.btnFileSource.Click += new System.EventHandler(this.btnFileSource_Click);
            // 
            // timebaseCB
            // 
            this.timebaseCB.Items.AddRange(new object[] {
            "s",
            "min",
            "h"});
            this.timebaseCB.Location = new System.Drawing.Point(145, 286);
            this.timebaseCB.Name = "timebaseCB";
            this.timebaseCB.Size = new System.Drawing.Size(56, 21);
            this.timebaseCB.TabIndex = 52;
            this.timebaseCB.Text = "h";
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(12, 286);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(100, 24);
            this.label10.TabIndex = 51;
            this.label10.Tag = "Res=LBL_TIMEBASE";
            this.label10.Text = "Zeitbasis";
            // 
            // gradientCB
            // 
            this.gradientCB.Items.AddRange(new object[] {
            "s",
            "min",
            "h"});
            this.gradientCB.Location = new System.Drawing.Point(357, 289);
            this.gradientCB.Name = "gradientCB";
            this.gradientCB.Size = new System.Drawing.Size(56, 21);
            this.gradientCB.TabIndex = 54;
            this.gradientCB.Text = "h";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(224, 289);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(100, 24);
            this.label11.TabIndex = 53;
            this.label11.Tag = "Res=LBL_GRADIENT";
            this.label11.Text = "Gradient";
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(12, 326);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(127, 24);
            this.label12.TabIndex = 55;
            this.label12.Tag = "Res=LBL_ADDPARAM";
            this.label12.Text = "Anzahl Zusatzparameter";
            // 
            // addParaTB
            // 
            this.addParaTB.Location = new System.Drawing.Point(145, 323);
            this.addParaTB.Name = "addParaTB";
            this.addParaTB.Size = new System.Drawing.Size(56, 20);
            this.addParaTB.TabIndex = 56;
            this.addParaTB.Text = "0";
            this.addParaTB.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // AddNewProgrammerFrm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(495, 463);
            this.Controls.Add(this.addParaTB);
            this.Controls.Add(this.label12);
            this.Controls.Add(this.gradientCB);
            this.Controls.Add(this.label11);
            this.Controls.Add(this.timebaseCB);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.btnFileSource);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnExecute);
            this.Controls.Add(this.anzDigitalCB);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.anzAnalogCB);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.anzProgrCB);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.anzSegmCB);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.fileNameTB);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.dirTB);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.programmerName);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.deviceLBL);
            this.Name = "AddNewProgrammerFrn";
            this.Tag = "Res=DLG_ADDNEWPROGRAMMER";
            this.Text = "Neuen Programmgeber hinzufügen";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }
}
