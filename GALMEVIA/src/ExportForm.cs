/*
 * Lists the selected archive items in a grid, proposes an export file and copies their archived
 * values into that file. The caller sets the public fields, calls InitExport and shows the dialog.
 * The file button can replace the target. On OK, buttonOK_Click builds an option bit mask and
 * opens one export DatabaseAccess. It then opens one history database per day from StartTime to
 * EndTime and hands each day's rows to CopyValuesToExportDataTable. That method decodes the rows
 * into channels through m_PIDs and writes matching values in row or column layout. m_DbFile
 * carries the target directory and base name between InitExport, FileBTN_Click and buttonOK_Click.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using TordeVel;

using System.IO;


namespace GALMEVIA
{
    /// <summary>
    /// Dialog that copies archived values of the selected items, day by day, from the history files
    /// into one export target.
    /// </summary>
    internal class ExportForm : System.Windows.Forms.Form
    {
        #region Members
        /// <summary>
        /// Stays null because InitializeComponent never assigns it; Dispose checks for null before
        /// using it.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer splitContainer1;
        /// <summary>
        /// Column 0 shows the item names and cannot be edited. Column 1 takes a new export name per
        /// item. Row 0 holds the captions that InitExport sets.
        /// </summary>
        internal C1.Win.C1FlexGrid.C1FlexGrid c1FlexGrid1;
        private System.Windows.Forms.GroupBox groupBox1;
        /// <summary>
        /// Starts checked and disabled in the designer, like DateTimeChkB, so the user cannot
        /// remove the value or the date/time from the export.
        /// </summary>
        private System.Windows.Forms.CheckBox MeasValChkB;
        private System.Windows.Forms.CheckBox ModifyChkB;
        private System.Windows.Forms.CheckBox QualityChkB;
        private System.Windows.Forms.CheckBox NanoSecChkB;
        private System.Windows.Forms.CheckBox PidChkB;
        private System.Windows.Forms.CheckBox DateTimeChkB;
        private System.Windows.Forms.CheckBox ItemChkB;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button FileBTN;
        private System.Windows.Forms.TextBox FileNameTB;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.GroupBox CsvOptionGRPB;
        private System.Windows.Forms.CheckBox FormatChkB;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox SepTB;
        /// <summary>
        /// Starts checked; its state is handed to the export DatabaseAccess constructor.
        /// </summary>
        private System.Windows.Forms.CheckBox OverwriteChkB;
        private System.Windows.Forms.RadioButton rowRadioButton;
        /// <summary>
        /// Only this button's Checked state is read. It sets PidNums in buttonOK_Click and selects
        /// column layout in the copy routine; row-wise is the designer default.
        /// </summary>
        private System.Windows.Forms.RadioButton columnRadioButton;

        /// <summary>
        /// Must not be null: the constructor uses it right after InitializeComponent, and every
        /// caption and message text comes from it.
        /// </summary>
        private PELRAVELResources m_Res = null;
        /// <summary>
        /// Passed to both the history and the export DatabaseAccess instances.
        /// </summary>
        private string m_CultureString = "de";
        /// <summary>
        /// Only index 0 is read: a list of item name strings. Its order matches the grid rows below
        /// the header.
        /// </summary>
        internal ArrayList[] SelectedItems;
        /// <summary>
        /// Names the history subdirectory and each day's history file, and forms the start of the
        /// proposed export file name.
        /// </summary>
        internal string HisGroupName;

        /// <summary>
        /// Its time of day limits only the first day's query; later days start at midnight.
        /// </summary>
        internal DateTime StartTime;
        /// <summary>
        /// Upper bound of every day's query and the stop condition of the day loop.
        /// </summary>
        internal DateTime EndTime;

        /// <summary>
        /// CnfData supplies the base and HIS directories. CnfConfig supplies DbFormat and is passed
        /// as a whole to the export DatabaseAccess.
        /// </summary>
        internal MSICONFIGSTRUCT m_ConfigData;
        /// <summary>
        /// Holds the export target. InitExport fills it from the export directory, and
        /// FileBTN_Click and buttonOK_Click overwrite Path and FileName from the chosen name.
        /// buttonOK_Click then hands it to the export DatabaseAccess.
        /// </summary>
        private DBFILE m_DbFile = new DBFILE();
        /// <summary>
        /// Used to map PIDs to item names when history rows are decoded.
        /// </summary>
        internal Hashtable m_PIDs = new Hashtable();

        /// <summary>
        /// Selects the target format: 1 Access, 2 SQL Server, 7 XML, 8 CSV, 9 Excel, as in
        /// SaveDialog.
        /// </summary>
        internal int nExportMode = 1;
        #endregion

        #region Construct/Destruct
        /// <summary>
        /// Res is stored before InitializeComponent runs, because the relabelling call right after
        /// it needs it.
        /// </summary>
        internal ExportForm(string CultureString, PELRAVELResources Res)
        {
            m_CultureString = CultureString;
            m_Res = Res;
            InitializeComponent();

            // Needs the controls created by InitializeComponent. Their Tag values carry the "Res="
            // keys.
            m_Res.ChangeTextInForm((Form)this);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null) components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Grid on the left panel, option groups on the right. Defaults that affect the export: OK
        /// disabled, item name, date/time and value checked, row-wise layout selected, overwrite
        /// on, CSV options hidden.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.c1FlexGrid1 = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.CsvOptionGRPB = new System.Windows.Forms.GroupBox();
            this.SepTB = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.FormatChkB = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.OverwriteChkB = new System.Windows.Forms.CheckBox();
            this.FileBTN = new System.Windows.Forms.Button();
            this.FileNameTB = new System.Windows.Forms.TextBox();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.columnRadioButton = new System.Windows.Forms.RadioButton();
            this.rowRadioButton = new System.Windows.Forms.RadioButton();
            this.ModifyChkB = new System.Windows.Forms.CheckBox();
            this.QualityChkB = new System.Windows.Forms.CheckBox();
            this.NanoSecChkB = new System.Windows.Forms.CheckBox();
            this.PidChkB = new System.Windows.Forms.CheckBox();
            this.DateTimeChkB = new System.Windows.Forms.CheckBox();
            this.ItemChkB = new System.Windows.Forms.CheckBox();
            this.MeasValChkB = new System.Windows.Forms.CheckBox();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).BeginInit();
            this.CsvOptionGRPB.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Panel1.Controls.Add(this.c1FlexGrid1);
            this.splitContainer1.Panel2.Controls.Add(this.CsvOptionGRPB);
            this.splitContainer1.Panel2.Controls.Add(this.groupBox3);
            this.splitContainer1.Panel2.Controls.Add(this.groupBox2);
            this.splitContainer1.Panel2.Controls.Add(this.splitter1);
            this.splitContainer1.Panel2.Controls.Add(this.groupBox1);
            this.splitContainer1.Size = new System.Drawing.Size(928, 579);
            this.splitContainer1.SplitterDistance = 500;
            this.splitContainer1.TabIndex = 0;
            // 
            // c1FlexGrid1
            // 
            this.c1FlexGrid1.ColumnInfo = "2,1,0,0,0,85,Columns:0{Width:264;Caption:\"Name\";AllowEditing:False;}\t1{Width:270;Caption:\"Neuer Exportname\";}\t";
            this.c1FlexGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1FlexGrid1.ExtendLastCol = true;
            this.c1FlexGrid1.Location = new System.Drawing.Point(0, 0);
            this.c1FlexGrid1.Name = "c1FlexGrid1";
            this.c1FlexGrid1.Rows.Count = 16;
            this.c1FlexGrid1.Rows.DefaultSize = 17;
            this.c1FlexGrid1.Size = new System.Drawing.Size(500, 579);
            this.c1FlexGrid1.TabIndex = 1;
            // 
            // CsvOptionGRPB
            // 
            this.CsvOptionGRPB.Controls.Add(this.SepTB);
            this.CsvOptionGRPB.Controls.Add(this.label1);
            this.CsvOptionGRPB.Controls.Add(this.FormatChkB);
            this.CsvOptionGRPB.Location = new System.Drawing.Point(122, 354);
            this.CsvOptionGRPB.Name = "CsvOptionGRPB";
            this.CsvOptionGRPB.Size = new System.Drawing.Size(180, 128);
            this.CsvOptionGRPB.TabIndex = 4;
            this.CsvOptionGRPB.TabStop = false;
            this.CsvOptionGRPB.Tag = "Res=CSVOPTION";
            this.CsvOptionGRPB.Text = "CSV-Optionen";
            this.CsvOptionGRPB.Visible = false;
            // 
            // SepTB
            // 
            this.SepTB.Location = new System.Drawing.Point(100, 77);
            this.SepTB.MaxLength = 1;
            this.SepTB.Name = "SepTB";
            this.SepTB.Size = new System.Drawing.Size(24, 20);
            this.SepTB.TabIndex = 2;
            this.SepTB.Text = ";";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(22, 84);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(72, 13);
            this.label1.TabIndex = 1;
            this.label1.Tag = "Res=CSVSEP";
            this.label1.Text = "Trennzeichen";
            // 
            // FormatChkB
            // 
            this.FormatChkB.AutoSize = true;
            this.FormatChkB.Location = new System.Drawing.Point(23, 38);
            this.FormatChkB.Name = "FormatChkB";
            this.FormatChkB.Size = new System.Drawing.Size(123, 17);
            this.FormatChkB.TabIndex = 0;
            this.FormatChkB.Tag = "Res=CSVFORMAT";
            this.FormatChkB.Text = "Formatierte Ausgabe";
            this.FormatChkB.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.buttonCancel);
            this.groupBox3.Controls.Add(this.buttonOK);
            this.groupBox3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.groupBox3.Location = new System.Drawing.Point(0, 506);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(424, 73);
            this.groupBox3.TabIndex = 3;
            this.groupBox3.TabStop = false;
            // 
            // buttonCancel
            // 
            this.buttonCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonCancel.Location = new System.Drawing.Point(228, 16);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(96, 40);
            this.buttonCancel.TabIndex = 25;
            this.buttonCancel.Tag = "Res=BTN_CANCEL";
            this.buttonCancel.Text = "Abbruch";
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Enabled = false;
            this.buttonOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.buttonOK.Location = new System.Drawing.Point(101, 16);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(96, 40);
            this.buttonOK.TabIndex = 24;
            this.buttonOK.Tag = "Res=BTN_OK";
            this.buttonOK.Text = "OK";
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.OverwriteChkB);
            this.groupBox2.Controls.Add(this.FileBTN);
            this.groupBox2.Controls.Add(this.FileNameTB);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox2.Location = new System.Drawing.Point(0, 195);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(424, 107);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Tag = "Res=EXPORTFILE";
            this.groupBox2.Text = "Export-Dateiname";
            // 
            // OverwriteChkB
            // 
            this.OverwriteChkB.AutoSize = true;
            this.OverwriteChkB.Checked = true;
            this.OverwriteChkB.CheckState = System.Windows.Forms.CheckState.Checked;
            this.OverwriteChkB.Location = new System.Drawing.Point(24, 67);
            this.OverwriteChkB.Name = "OverwriteChkB";
            this.OverwriteChkB.Size = new System.Drawing.Size(121, 17);
            this.OverwriteChkB.TabIndex = 7;
            this.OverwriteChkB.Tag = "Res=FILE_OVERWRITE";
            this.OverwriteChkB.Text = "Datei überschreiben";
            this.OverwriteChkB.UseVisualStyleBackColor = true;
            // 
            // FileBTN
            // 
            this.FileBTN.Location = new System.Drawing.Point(362, 19);
            this.FileBTN.Name = "FileBTN";
            this.FileBTN.Size = new System.Drawing.Size(50, 32);
            this.FileBTN.TabIndex = 5;
            this.FileBTN.Text = ".....";
            this.FileBTN.UseVisualStyleBackColor = true;
            this.FileBTN.Click += new System.EventHandler(this.FileBTN_Click);
            // 
            // FileNameTB
            // 
            this.FileNameTB.Location = new System.Drawing.Point(6, 31);
            this.FileNameTB.Name = "FileNameTB";
            this.FileNameTB.Size = new System.Drawing.Size(350, 20);
            this.FileNameTB.TabIndex = 4;
            // 
            // splitter1
            // 
            this.splitter1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.splitter1.Cursor = System.Windows.Forms.Cursors.VSplit;
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter1.Location = new System.Drawing.Point(0, 183);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(424, 12);
            this.splitter1.TabIndex = 1;
            this.splitter1.TabStop = false;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.columnRadioButton);
            this.groupBox1.Controls.Add(this.rowRadioButton);
            this.groupBox1.Controls.Add(this.ModifyChkB);
            this.groupBox1.Controls.Add(this.QualityChkB);
            this.groupBox1.Controls.Add(this.NanoSecChkB);
            this.groupBox1.Controls.Add(this.PidChkB);
            this.groupBox1.Controls.Add(this.DateTimeChkB);
            this.groupBox1.Controls.Add(this.ItemChkB);
            this.groupBox1.Controls.Add(this.MeasValChkB);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(424, 183);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Tag = "Res=EXPORT_PARAMETER";
            this.groupBox1.Text = "Exportparameter";
            // 
            // columnRadioButton
            // 
            this.columnRadioButton.AutoSize = true;
            this.columnRadioButton.Location = new System.Drawing.Point(262, 125);
            this.columnRadioButton.Name = "columnRadioButton";
            this.columnRadioButton.Size = new System.Drawing.Size(88, 17);
            this.columnRadioButton.TabIndex = 8;
            this.columnRadioButton.Tag = "Res=COLUMN_ORIENTATED";
            this.columnRadioButton.Text = "Spaltenweise";
            this.columnRadioButton.UseVisualStyleBackColor = true;
            // 
            // rowRadioButton
            // 
            this.rowRadioButton.AutoSize = true;
            this.rowRadioButton.Checked = true;
            this.rowRadioButton.Location = new System.Drawing.Point(262, 102);
            this.rowRadioButton.Name = "rowRadioButton";
            this.rowRadioButton.Size = new System.Drawing.Size(81, 17);
            this.rowRadioButton.TabIndex = 7;
            this.rowRadioButton.TabStop = true;
            this.rowRadioButton.Tag = "Res=ROW_ORIENTATED";
            this.rowRadioButton.Text = "Zeilenweise";
            this.rowRadioButton.UseVisualStyleBackColor = true;
            // 
            // ModifyChkB
            // 
            this.ModifyChkB.AutoSize = true;
            this.ModifyChkB.Location = new System.Drawing.Point(24, 144);
            this.ModifyChkB.Name = "ModifyChkB";
            this.ModifyChkB.Size = new System.Drawing.Size(108, 17);
            this.ModifyChkB.TabIndex = 6;
            this.ModifyChkB.Tag = "Res=MODIFY";
            this.ModifyChkB.Text = "Manuell geändert";
            this.ModifyChkB.UseVisualStyleBackColor = true;
            // 
            // QualityChkB
            // 
            this.QualityChkB.AutoSize = true;
            this.QualityChkB.Location = new System.Drawing.Point(24, 102);
            this.QualityChkB.Name = "QualityChkB";
            this.QualityChkB.Size = new System.Drawing.Size(56, 17);
            this.QualityChkB.TabIndex = 5;
            this.QualityChkB.Tag = "Res=QUALITY";
            this.QualityChkB.Text = "Status";
            this.QualityChkB.UseVisualStyleBackColor = true;
            // 
            // NanoSecChkB
            // 
            this.NanoSecChkB.AutoSize = true;
            this.NanoSecChkB.Location = new System.Drawing.Point(145, 62);
            this.NanoSecChkB.Name = "NanoSecChkB";
            this.NanoSecChkB.Size = new System.Drawing.Size(99, 17);
            this.NanoSecChkB.TabIndex = 4;
            this.NanoSecChkB.Tag = "Res=NANOSEC";
            this.NanoSecChkB.Text = "Nanosekunden";
            this.NanoSecChkB.UseVisualStyleBackColor = true;
            // 
            // PidChkB
            // 
            this.PidChkB.AutoSize = true;
            this.PidChkB.Location = new System.Drawing.Point(24, 62);
            this.PidChkB.Name = "PidChkB";
            this.PidChkB.Size = new System.Drawing.Size(66, 17);
            this.PidChkB.TabIndex = 3;
            this.PidChkB.Tag = "Res=PID";
            this.PidChkB.Text = "PELRAVEL-PID";
            this.PidChkB.UseVisualStyleBackColor = true;
            // 
            // DateTimeChkB
            // 
            this.DateTimeChkB.AutoSize = true;
            this.DateTimeChkB.Checked = true;
            this.DateTimeChkB.CheckState = System.Windows.Forms.CheckState.Checked;
            this.DateTimeChkB.Enabled = false;
            this.DateTimeChkB.Location = new System.Drawing.Point(145, 19);
            this.DateTimeChkB.Name = "DateTimeChkB";
            this.DateTimeChkB.Size = new System.Drawing.Size(80, 17);
            this.DateTimeChkB.TabIndex = 2;
            this.DateTimeChkB.Tag = "Res=DATTIM";
            this.DateTimeChkB.Text = "Datum/Zeit";
            this.DateTimeChkB.UseVisualStyleBackColor = true;
            // 
            // ItemChkB
            // 
            this.ItemChkB.AutoSize = true;
            this.ItemChkB.Checked = true;
            this.ItemChkB.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ItemChkB.Location = new System.Drawing.Point(24, 19);
            this.ItemChkB.Name = "ItemChkB";
            this.ItemChkB.Size = new System.Drawing.Size(72, 17);
            this.ItemChkB.TabIndex = 1;
            this.ItemChkB.Tag = "Res=ITEMPARAM_ITEMNAME";
            this.ItemChkB.Text = "Itemname";
            this.ItemChkB.UseVisualStyleBackColor = true;
            // 
            // MeasValChkB
            // 
            this.MeasValChkB.AutoSize = true;
            this.MeasValChkB.Checked = true;
            this.MeasValChkB.CheckState = System.Windows.Forms.CheckState.Checked;
            this.MeasValChkB.Enabled = false;
            this.MeasValChkB.Location = new System.Drawing.Point(262, 19);
            this.MeasValChkB.Name = "MeasValChkB";
            this.MeasValChkB.Size = new System.Drawing.Size(71, 17);
            this.MeasValChkB.TabIndex = 0;
            this.MeasValChkB.Tag = "Res=MEASVAL";
            this.MeasValChkB.Text = "Messwert";
            this.MeasValChkB.UseVisualStyleBackColor = true;
            // 
            // ExportForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(928, 579);
            this.Controls.Add(this.splitContainer1);
            this.Name = "ExportForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Tag = "Res=EXPORTFRM";
            this.Text = "ExportForm";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).EndInit();
            this.CsvOptionGRPB.ResumeLayout(false);
            this.CsvOptionGRPB.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
        }
		#endregion

		#region Methods
		/// <summary>
		/// Requires SelectedItems, HisGroupName, m_ConfigData and nExportMode to be set first.
		/// Returns false when nothing is selected or an exception occurs; the exception is logged
		/// and shown.
		/// </summary>
		internal bool InitExport()
        {
            try
            {
                // Only SelectedItems[0] is used: the item names, which fill the first grid column.
                if (SelectedItems != null && SelectedItems.Length > 0)
                {
                    // Stays the bare group name when no export path is found or the mode has no
                    // extension below.
                    string Filename = HisGroupName;
                    // One extra row for the header line.
                    int nLines = SelectedItems[0].Count + 1; // +1 Wegen Überschriften
                    int nLine = 1;
                    // Replaces the designer's 16 rows with one row per item plus the header, so an
                    // empty list leaves only the header row.
                    c1FlexGrid1.Rows.Count = nLines;
                    // Column captions come from the resources, replacing the designer captions.
                    c1FlexGrid1[0, 0] = m_Res.GetString("ITEMPARAM_ITEMNAME");
                    c1FlexGrid1[0, 1] = m_Res.GetString("NEW_EXPORTITEMNAME");
                    foreach (String Item in SelectedItems[0])
                    {
                        // The row count is fixed above, so this guard only stops writing past the
                        // grid's last row.
                        if (nLine >= nLines)    // Sollte nie ereicht werden !?!
                            break;
                        c1FlexGrid1[nLine, 0] = Item;
                        nLine++;
                    }

                    // GetExportPath sets Path in both of its branches. For example, group "Grp" in
                    // CSV mode with export path "C:\Base\Export" gives the text
                    // "C:\Base\Export\Grp_Export.csv".
                    m_DbFile = GetExportPath(System.Windows.Forms.Application.ExecutablePath);
                    // The file extension is added only when an export path was found. Otherwise
                    // the proposed name is the bare group name.
                    if (m_DbFile.Path != null && m_DbFile.Path.Trim() != "")
                    {
                        if (nExportMode == 1)
                        {
                            Filename = HisGroupName + "_Export.mdb";
                        }
                        else if(nExportMode == 2)
                        {
                            Filename = HisGroupName + "_Export.mdf";
                        }
                        else if(nExportMode == 7)
                        {
                            Filename = HisGroupName + "_Export.xml";
                        }
                        else if (nExportMode == 8)
                        {
                            Filename = HisGroupName + "_Export.csv";
                        }
                        else if (nExportMode == 9)
                        {
                            Filename = HisGroupName + "_Export.xls";
                        }
                    }
                    FileNameTB.Text = m_DbFile.Path + "\\" + Filename;
                    // buttonOK_Click later replaces this with the name it parses from the text
                    // box.
                    m_DbFile.FileName = HisGroupName;

                    // The composed text always contains the separator, so OK is enabled whenever
                    // this point is reached.
                    if (FileNameTB.Text != null && FileNameTB.Text.Trim() != "")
                    {
                        buttonOK.Enabled = true;
                    }
                    // Also returns true for an empty item list. False comes only from a null or
                    // empty SelectedItems array or from an exception.
                    return true;
                }
            }
            catch (System.Exception ex)
            {
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-EX1) Exception: " + ex.Message);
                System.Windows.Forms.MessageBox.Show(ex.Message, "Exception",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }

            return false;
        }
        #endregion

        #region Event handlers：
        private void buttonOK_Click(object sender, System.EventArgs e)
        {
            // Declared before the try so the code after the catch can close the export target on
            // both the normal and the exception path.
            DatabaseAccess dbExp = null;
            DatabaseAccess dbHis = null;
            try
            {
                // HisGroupName is required because both the history and export file names are
                // built from it.
                if (SelectedItems != null && SelectedItems.Length > 0 && HisGroupName != null)
                {
                    // Each checkbox adds a distinct bit, so the sum never carries and always fits
                    // in a short; the highest possible total is 127.
                    short options = 0;
                    DateTime StartT = this.StartTime;
                    DateTime EndT = this.EndTime;
                    int numRecs = 0;

                    // Each field checkbox sets its own bit. For example, the defaults (item name,
                    // date/time, value) give 1 + 2 + 32 = 35.
                    options += (short)(ItemChkB.Checked ? 1 : 0);
                    options += (short)(DateTimeChkB.Checked ? 2 : 0);
                    options += (short)(NanoSecChkB.Checked ? 4 : 0);
                    options += (short)(PidChkB.Checked ? 8 : 0);
                    options += (short)(QualityChkB.Checked ? 16 : 0);
                    options += (short)(MeasValChkB.Checked ? 32 : 0);
                    options += (short)(ModifyChkB.Checked ? 64 : 0);

                    // Copied into a local so the constructor call below gets the mode that was
                    // current when OK was pressed.
                    int iExportMode = this.nExportMode;
                    // -1 selects row-wise output. In column mode this is the number of selected
                    // items, one column group each.
                    short PidNums = -1;
                    if (columnRadioButton.Checked)
                    {
                        PidNums = (short)SelectedItems[0].Count;
                    }
                    // The text box may have been edited by hand, so the target is parsed again
                    // here instead of trusting m_DbFile from InitExport.
                    string Filename = FileNameTB.Text.Trim();
                    // Splits "C:\Exp\Grp_Export.csv" into the path "C:\Exp" and "Grp_Export". Pos
                    // > 0 keeps a name that starts with a dot whole. The directory and the name
                    // are both stored back into m_DbFile.
                    int Pos = Filename.LastIndexOf("\\");
                    if (Pos != -1)
                    {
                        m_DbFile.Path = Filename.Substring(0, Pos);
                        Filename = Filename.Substring(Pos + 1);
                        Pos = Filename.LastIndexOf(".");
                        if (Pos > 0)
                        {
                            Filename = Filename.Substring(0, Pos);
                        }
                    }
                    m_DbFile.FileName = Filename;

                    // One DataTable is passed by reference to every day's query.
                    System.Data.DataTable dt = new System.Data.DataTable();
                    // Built once, before the day loop, from m_DbFile with the overwrite flag,
                    // export mode, PidNums and option bits. Each day with rows reopens it for
                    // writing.
                    dbExp = new DatabaseAccess(m_DbFile, null, OverwriteChkB.Checked, iExportMode, PidNums, 6, (short)options, m_CultureString, m_ConfigData.CnfConfig);

                    // The wait cursor is reset on every exit: before the early return, after the
                    // result message and after the catch.
                    this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    do
                    {
                        // The history path is rebuilt for every day, starting from the configured
                        // HIS directory.
                        DBFILE dbFile = GetHisPath(System.Windows.Forms.Application.ExecutablePath);
                        dbFile.Path = dbFile.Path + "\\" + HisGroupName;
                        // Each day has its own history file, named after the group and the day.
                        // For example, group "Grp" on 5 March 2021 gives "Grp_05032021" in the
                        // group's subdirectory.
                        string DbFilename = HisGroupName + "_" + StartT.ToString("ddMMyyyy");
                        dbFile.FileName = DbFilename;
                        // Read per day from the configuration and used both to open the history
                        // file and to build its query.
                        int iDbFormat = m_ConfigData.CnfConfig.DbFormat;
                        // The copy routine updates it through ref while decoding the rows of this
                        // day file; it is not carried over to the next day.
                        int PrevRefNo = -1;
                        // A new history access object is made for each day; the variable keeps
                        // only the latest one.
                        dbHis = new DatabaseAccess(dbFile, iDbFormat, m_CultureString);
                        // The query always covers StartT up to the overall EndT; each day file
                        // then supplies only the rows it holds.
                        string strQuery = Global.MakeSqlStringForDateTime(StartT, EndT, iDbFormat, "MeasValues");
                        if (dbHis.GetDataTable(ref dt, strQuery, "MeasValues") && dt.Rows.Count > 0)
                        {
                            // The export target is opened and closed once per day that has rows.
                            // Days with no rows never open it.
                            if (!dbExp.OpenForExportWriting("Exportvalues"))
                            {
                                // Reset here because the return below skips the cursor reset at
                                // the end of the method.
                                this.Cursor = System.Windows.Forms.Cursors.Default;
                                System.Windows.Forms.MessageBox.Show(m_Res.GetString("EXPORT_NOTDONE"), m_Res.GetString("ERROR"),
                                    System.Windows.Forms.MessageBoxButtons.OK,
                                    System.Windows.Forms.MessageBoxIcon.Warning);
                                // Closed and cleared here, then the return ends the export, so no
                                // later day is read.
                                dbExp.CloseDB();
                                dbExp = null;
                                return;
                            }

                            // The count is added across days. Column mode is passed as the radio
                            // button state, and PidNums does not enter this call.
                            numRecs += CopyValuesToExportDataTable(dt, dbExp, ref PrevRefNo, columnRadioButton.Checked);
                            dbExp.CloseForWriting("Exportvalues");
                        }
                        // Every day after the first starts at midnight. For example, StartTime 3rd
                        // 14:30 and EndTime 5th 08:00 read the files for the 3rd (from 14:30), the
                        // 4th and the 5th, then stop at the 6th 00:00. Because this is a do-while,
                        // one day file is read even when StartTime is not before EndTime.
                        StartT = StartT.AddDays((double)1);
                        StartT = new DateTime(StartT.Year, StartT.Month, StartT.Day);
                    }
                    while (StartT < EndT);

                    // The count is placed in front of the resource text, e.g. "125" followed by
                    // the EXPORT_NOSETS text.
                    System.Windows.Forms.MessageBox.Show(numRecs.ToString() + m_Res.GetString("EXPORT_NOSETS"),
                        m_Res.GetString("INFO"),
                        System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information);
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                }
            }
            catch (System.Exception ex)
            {
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-EX3) Exception: " + ex.Message);
                System.Windows.Forms.MessageBox.Show(ex.Message, "Exception",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }

            // Reached after success and after a caught exception, so the export target is closed
            // on both paths.
            if (dbExp != null)
            {
                // Runs after success and after a caught exception; after the early return above,
                // dbExp has already been closed.
                dbExp.CloseDB();
                dbExp = null;
            }
            if (dbHis != null)
                dbHis = null;

            this.Cursor = System.Windows.Forms.Cursors.Default;
        }
        /// <summary>
        /// Cancelling or choosing an empty name disables OK and clears the text box, so OK cannot
        /// start with an old target.
        /// </summary>
        private void FileBTN_Click(object sender, System.EventArgs e)
        {
            string Filename = SaveDialog();
            if (Filename != null && Filename.Trim() != "")
            {
                buttonOK.Enabled = true;
                FileNameTB.Text = Filename;
                // Splits the chosen path as buttonOK_Click does. "C:\Exp\Data.v1.csv" gives Path
                // "C:\Exp" and FileName "Data.v1", because only the last dot is cut.
                int Pos = Filename.LastIndexOf("\\");
                if (Pos != -1)
                {
                    m_DbFile.Path = Filename.Substring(0, Pos);
                    Filename = Filename.Substring(Pos + 1);
                    Pos = Filename.LastIndexOf(".");
                    if (Pos > 0)
                    {
                        Filename = Filename.Substring(0, Pos);
                    }
                }
                m_DbFile.FileName = Filename;
            }
            else
            {
                buttonOK.Enabled = false;
                FileNameTB.Text = "";
            }
        }

        /// <summary>
        /// Closes without exporting; nothing in m_DbFile or the inputs is written back.
        /// </summary>
        private void buttonCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }
        #endregion

        #region Help routines for writing Outputs
        /// <summary>
        /// Returns the full chosen path. It returns null when the user cancels, when the mode is
        /// not one of the five handled below, or when the trimmed name has one character or less.
        /// </summary>
        private string SaveDialog()
        {
            System.Windows.Forms.SaveFileDialog saveFile = new System.Windows.Forms.SaveFileDialog();
            // Set filter options.
            saveFile.CheckFileExists = false;
            // Starts in the "Application" folder under the configured base directory.
            saveFile.InitialDirectory = m_ConfigData.CnfData.szBaseDir + "\\Application";
            // The dialog's start directory is created if it is missing.
            if (!Directory.Exists(saveFile.InitialDirectory))
            {
                Directory.CreateDirectory(saveFile.InitialDirectory);
            }
            // Puts the process's current directory back after the dialog closes, so later relative
            // paths are not affected by the user's browsing.
            saveFile.RestoreDirectory = true;
            saveFile.CheckPathExists = true;
            // Any mode other than these five returns null, which makes FileBTN_Click disable OK
            // and clear the file name.
            if (nExportMode == 1) // Access
            {
                saveFile.DefaultExt = ".mdb";
                saveFile.Filter = m_Res.GetString("ACCESS_FILES") + " (*.mdb)|*.mdb";
            }
            else if (nExportMode == 2) // SQL
            {
                saveFile.DefaultExt = ".mdf";
                saveFile.Filter = m_Res.GetString("SQL2005_FILES") + " (*.mdf)|*.mdf";
            }
            else if (nExportMode == 7) // XML
            {
                saveFile.DefaultExt = ".xml";
                saveFile.Filter = m_Res.GetString("XML_FILES") + " (*.xml)|*.xml";
            }
            else if (nExportMode == 8) // CSV
            {
                saveFile.DefaultExt = ".csv";
                saveFile.Filter = m_Res.GetString("CSV_FILES") + " (*.csv)|*.csv";
            }
            else if (nExportMode == 9) // Excel
            {
                saveFile.DefaultExt = ".xls";
                saveFile.Filter = m_Res.GetString("EXCEL_FILES") + " (*.xls)|*.xls";
            }
            else
            {
                return null;
            }
            saveFile.ValidateNames = true;
            saveFile.Title = m_Res.GetString("EXPORT");
            // Empty, so the dialog does not suggest the name proposed by InitExport.
            saveFile.FileName = "";

            if (saveFile.ShowDialog() == System.Windows.Forms.DialogResult.OK &&
                saveFile.FileName != null &&
                saveFile.FileName.Trim().Length > 1)
            {
                return saveFile.FileName;
            }
            return null;
        }
        /// <summary>
        /// Returns a DBFILE with BaseDir, SubDir and Path set to the history directory;
        /// buttonOK_Click adds the group subdirectory to Path.
        /// </summary>
        private DBFILE GetHisPath(string ExecutingAssembly)
        {
            string Path = null;
            DBFILE dbFile = new DBFILE();

            // Overwritten in both branches below, so this start value is never returned.
            Path = @".\HIS";

            CONFIG config = m_ConfigData.CnfData;
            // Empty configuration entries get defaults before the path is built. The defaults are
            // written into config.
            if (config.szName == null || config.szName.Trim() == "")
            {
                config.szName = @"Standard";
            }
            if (config.szBaseDir == null || config.szBaseDir.Trim() == "")
            {
                config.szBaseDir = System.Windows.Forms.Application.StartupPath;
            }
            if (config.szHisDir == null || config.szHisDir.Trim() == "")
            {
                config.szHisDir = "HIS";
            }
            // Number of "/" separated segments to cut from the executable path: two for a "..\"
            // base, one for a ".\" base.
            int dirUps = 2;
            // A base directory containing "..\" climbs two levels from the executable path. One
            // containing ".\" climbs one level, which drops only the file name. Any other base
            // directory is used as given.
            int Pos = config.szBaseDir.IndexOf(@"..\");
            if (Pos == -1)
            {
                dirUps = 1;
                Pos = config.szBaseDir.IndexOf(@".\");
            }
            if (Pos != -1)
            {
                string Assembly = ExecutingAssembly;
                // In this relative branch the base and HIS directories are joined without a
                // separator, so szBaseDir must end in one. For example, ".\Data\" + "HIS" becomes
                // "Data\HIS".
                Path = config.szBaseDir + config.szHisDir;
                Path = Path.Substring(Pos + 2);
                Pos = Assembly.LastIndexOf("://");
                if (Pos != -1)
                {
                    Assembly = Assembly.Substring(Pos + (Assembly.IndexOf(':', Pos + 3) == -1 ? 3 : 4)); // keep the root of a path without a drive
                }
                // Continuing the example, one level gives "C:/App/bin" and two levels give
                // "C:/App".
                for (int i = 0; i < dirUps; i++) // Hoch bis Basis-Dir :  @"\..\"
                {
                    // Only "/" counts as a separator here. A path without one is left unchanged.
                    Pos = Assembly.LastIndexOf("/");
                    if (Pos != -1)
                    {
                        Assembly = Assembly.Substring(0, Pos);
                    }
                }
                // BaseDir is the trimmed executable path and SubDir the relative part, so Path is
                // the two joined with a backslash.
                dbFile.BaseDir = Assembly;
                dbFile.SubDir = Path;
                Path = Assembly + @"\" + Path;
                dbFile.Path = Path;
            }
            else
            {
                // Used for any base directory without "..\" or ".\", e.g. "D:\Plant" and "HIS"
                // give "D:\Plant\HIS".
                Path = config.szBaseDir + @"\" + config.szHisDir;
                dbFile.BaseDir = config.szBaseDir;
                dbFile.SubDir = config.szHisDir;
                dbFile.Path = Path;
            }
            return dbFile;
        }
        /// <summary>
        /// Same rules as GetHisPath, but the subdirectory is always "Export" and szHisDir is
        /// neither read nor defaulted.
        /// </summary>
        private DBFILE GetExportPath(string ExecutingAssembly)
        {
            string Path = null;
            DBFILE dbFile = new DBFILE();

            // Overwritten in both branches below, as in GetHisPath.
            Path = @".\Export";

            CONFIG config = m_ConfigData.CnfData;
            if (config.szName == null || config.szName.Trim() == "")
            {
                config.szName = @"Standard";
            }
            if (config.szBaseDir == null || config.szBaseDir.Trim() == "")
            {
                config.szBaseDir = System.Windows.Forms.Application.StartupPath;
            }
            int dirUps = 2;
            int Pos = config.szBaseDir.IndexOf(@"..\");
            if (Pos == -1)
            {
                dirUps = 1;
                Pos = config.szBaseDir.IndexOf(@".\");
            }
            if (Pos != -1)
            {
                string Assembly = ExecutingAssembly;
                // Same rule as GetHisPath, with the fixed subdirectory "Export" in place of
                // szHisDir.
                Path = config.szBaseDir + "Export";
                Path = Path.Substring(Pos + 2);
                Pos = Assembly.LastIndexOf("://");
                if (Pos != -1)
                {
                    Assembly = Assembly.Substring(Pos + (Assembly.IndexOf(':', Pos + 3) == -1 ? 3 : 4)); // keep the root of a path without a drive
                }
                for (int i = 0; i < dirUps; i++) // Hoch bis Basis-Dir :  @"\..\"
                {
                    Pos = Assembly.LastIndexOf("/");
                    if (Pos != -1)
                    {
                        Assembly = Assembly.Substring(0, Pos);
                    }
                }
                dbFile.BaseDir = Assembly;
                dbFile.SubDir = Path;
                Path = Assembly + @"\" + Path;
                dbFile.Path = Path;
            }
            else
            {
                // For example, base "D:\Plant" gives "D:\Plant\Export", which InitExport joins
                // with the proposed file name.
                Path = config.szBaseDir + @"\Export";
                dbFile.BaseDir = config.szBaseDir;
                dbFile.SubDir = "Export";
                dbFile.Path = Path;
            }
            return dbFile;
        }
        private int CopyValuesToExportDataTable(System.Data.DataTable dt, System.Collections.ArrayList pos, DatabaseAccess dbExp)
        {
            ArrayList Items = SelectedItems[0];
            int nCount = 0;

            foreach (DataRow drHis in dt.Rows)
            {
                DataRow drExp = null;
                // History rows hold two leading columns and then four per PID. For example, 14
                // columns hold 3 PIDs, starting at indices 2, 6 and 10.
                for (int i = 0; i < (drHis.ItemArray.Length - 2) / 4; i++)        // Pid count = (drHis.ItemArray.Length - 2)/4;
                {
                    int PidIndex = 2 + i * 4;
                    // pos holds the starting column indices of the selected PIDs. The position of
                    // a PID in pos is its item index, and the grid row is that index + 1 because
                    // of the header row.
                    if (pos.Contains(PidIndex))
                    {
                        drExp = dbExp.NewDataRow();
                        int nRow = pos.IndexOf(PidIndex);
                        // The history column suffixes are 1-based: the PID starting at index 6
                        // reads "PID2", "Quality2" and so on.
                        int pidIndex = i + 1;
                        string Itemname = Convert.ToString(Items[nRow]);
                        // A non-empty entry in the "new export name" column replaces the item name
                        // in the output; it is trimmed first.
                        string NewItemname = Convert.ToString(c1FlexGrid1[nRow + 1, 1]);
                        if (!string.IsNullOrEmpty(NewItemname))
                        {
                            Itemname = NewItemname.Trim();
                        }

                        if (ItemChkB.Checked)
                            drExp["Itemname"] = Itemname;
                        if (DateTimeChkB.Checked)
                        {
                            // Excel receives the date as text: the culture's short date plus a
                            // 24-hour time, e.g. "05.03.2021 14:30:00" under "de".
                            if (this.nExportMode != 9) // no Excel
                            {
                                drExp["DateAndTime"] = drHis["DateAndTime"];
                            }
                            else
                            {
                                DateTime DbDateTime = DBUTILS.GetDbValue(System.DateTime.MinValue, "DateAndTime", drHis);
                                drExp["DateAndTime"] = DbDateTime.ToShortDateString() + " " + DbDateTime.ToString("HH:mm:ss");
                            }
                        }
                        if (NanoSecChkB.Checked)
                            drExp["dwNanoSec"] = drHis["dwNanoSec"];
                        if (PidChkB.Checked)
                            drExp["PID"] = drHis["PID" + pidIndex.ToString()];
                        if (QualityChkB.Checked)
                            drExp["Quality"] = drHis["Quality" + pidIndex.ToString()];
                        if (MeasValChkB.Checked)
                            drExp["MeasValue"] = drHis["MeasValue" + pidIndex.ToString()];
                        if (ModifyChkB.Checked)
                            drExp["Modified"] = drHis["Modified" + pidIndex.ToString()];

                        dbExp.WriteExport(drExp);
                        nCount++;
                    }
                }
            }
            return nCount;
        }
        private int CopyValuesToExportDataTable(System.Data.DataTable dt, System.Collections.ArrayList pos, DatabaseAccess dbExp, short anzPids)
        {
            ArrayList Items = SelectedItems[0];
            int nCount = 0;

            foreach (DataRow drHis in dt.Rows)
            {
                DataRow drExp = null;
                int ExpPidCount = 0;
                // Builds at most one export row per history row, filled with up to anzPids PIDs.
                // Date/time and nanoseconds are written only with the first one.
                for (int i = 0; i < (drHis.ItemArray.Length - 2) / 4; i++)        // Pid count 
                {
                    int PidIndex = 2 + i * 4;
                    if (pos.Contains(PidIndex) && ExpPidCount < anzPids)
                    {
                        if (ExpPidCount == 0)   // Neuer DataRow
                        {
                            drExp = dbExp.NewDataRow();
                        }
                        int nRow = pos.IndexOf(PidIndex);
                        int pidIndex = i + 1;
                        // Export field suffixes count the PIDs actually written (1, 2, ...),
                        // independent of their position in the history row.
                        int ExpPidIndex = ExpPidCount + 1;
                        string Itemname = Convert.ToString(Items[nRow]);
                        string NewItemname = Convert.ToString(c1FlexGrid1[nRow + 1, 1]);
                        if (!string.IsNullOrEmpty(NewItemname))
                        {
                            Itemname = NewItemname.Trim();
                        }

                        if (DateTimeChkB.Checked && ExpPidCount == 0)
                        {
                            if (this.nExportMode != 9) // no Excel
                            {
                                drExp["DateAndTime"] = drHis["DateAndTime"];
                            }
                            else
                            {
                                DateTime DbDateTime = DBUTILS.GetDbValue(System.DateTime.MinValue, "DateAndTime", drHis);
                                drExp["DateAndTime"] = DbDateTime.ToShortDateString() + " " + DbDateTime.ToString("HH:mm:ss");
                            }
                        }
                        if (NanoSecChkB.Checked && ExpPidCount == 0)
                            drExp["dwNanoSec"] = drHis["dwNanoSec"];


                        if (ItemChkB.Checked)
                            drExp["Itemname" + ExpPidIndex.ToString()] = Itemname;
                        if (PidChkB.Checked)
                            drExp["PID" + ExpPidIndex.ToString()] = drHis["PID" + pidIndex.ToString()];
                        if (QualityChkB.Checked)
                            drExp["Quality" + ExpPidIndex.ToString()] = drHis["Quality" + pidIndex.ToString()];
                        if (MeasValChkB.Checked)
                            drExp["MeasValue" + ExpPidIndex.ToString()] = drHis["MeasValue" + pidIndex.ToString()];
                        if (ModifyChkB.Checked)
                            drExp["Modified" + ExpPidIndex.ToString()] = drHis["Modified" + pidIndex.ToString()];

                        ExpPidCount++;
                    }
                }
                // A history row with no selected PID produces no export row.
                if (ExpPidCount > 0)
                {
                    dbExp.WriteExport(drExp);
                    nCount++;
                }
            }
            return nCount;
        }
        /// <summary>
        /// Decodes each history row into channels, keeps those whose names are in the selection and
        /// writes them to dbExp. Returns the number of export rows written, which is not the number
        /// of values.
        /// </summary>
        private int CopyValuesToExportDataTable(System.Data.DataTable dt, DatabaseAccess dbExp, ref int PrevRefNo, bool bColumnMode)
        {
            string ItemName;
            ArrayList Pids;
            int count = 0;
            DateTime dt0;
            TimeSpan sts;
            UInt32 dwNanoSec;

            try
            {
                // With nothing selected, no channel could match, so the table is not read at all.
                if (SelectedItems == null || SelectedItems.Length < 1 || SelectedItems[0].Count < 1)
                {
                    return 0;
                }

                foreach (DataRow drHis in dt.Rows)
                {
                    DataRow drExp = null;
                    // PrevRefNo is carried by reference from row to row. buttonOK_Click resets it
                    // to -1 for each day file.
                    Pids = HISUTIL.ExtractHisChannelFromDatarow(drHis, this.m_PIDs, ref PrevRefNo);
                    if (Pids == null || Pids.Count < 1)
                    {
                        continue;
                    }
                    // A fresh row is created only for history rows that yield at least one
                    // channel.
                    drExp = dbExp.NewDataRow();
                    // Counts the values placed in the current export row and is the source of the
                    // field index in column mode.
                    int nRows = 0;
                    // For a history row with selected channels A, B and C, row mode writes three
                    // rows and adds 3 to the count. Column mode writes one row with Itemname1 to
                    // Itemname3 and so on, and adds 1.
                    foreach (HISCHANNEL hisChan in Pids)
                    {
                        // Row mode writes one row per value: a filled row is written before the
                        // next channel starts a new one.
                        if (!bColumnMode && nRows > 0)
                        {
                            dbExp.WriteExport(drExp);
                            count++;
                            drExp = dbExp.NewDataRow();
                            nRows = 0;
                        }
                        // Date and time come from the channel that starts a row. A channel whose
                        // name is not selected leaves nRows at 0, so the next channel writes these
                        // fields again into the same row.
                        if (DateTimeChkB.Checked && nRows == 0)
                        {
                            if (this.nExportMode != 9) // kein Excel
                            {
                                drExp["DateAndTime"] = hisChan.dt;
                            }
                            else
                            {
                                // Excel gets text made of the culture's short date and a 24-hour
                                // time, as in the other copy routines.
                                drExp["DateAndTime"] = hisChan.dt.ToShortDateString() + " " + hisChan.dt.ToString("HH:mm:ss");
                            }
                        }
                        if (NanoSecChkB.Checked && nRows == 0)
                        {
                            // NanoSek aus "datum/zeit" erstellen
				            dt0 = new DateTime(hisChan.dt.Year,hisChan.dt.Month,hisChan.dt.Day,hisChan.dt.Hour,hisChan.dt.Minute,hisChan.dt.Second,(int)0);
					        sts = hisChan.dt.Subtract(dt0);
					        // Keeps the sub-second remainder of the timestamp as a count of 100-ns
					        // ticks. For example, 12:00:00.25 gives 2,500,000. The remainder is
					        // always below 10,000,000, so the 32-bit mask never cuts it off.
					        dwNanoSec = (UInt32)((sts.Ticks)&0x00000000ffffffff);
                            drExp["dwNanoSec"] = dwNanoSec;

                        }
                        // The name looked up for the channel's PID through m_PIDs. That name is
                        // what gets written, not the grid's new export name.
                        ItemName = NICEUTILS.GetItemname(hisChan.pid, m_PIDs);
                        if (!string.IsNullOrEmpty(ItemName))
                        {
                            // A name that occurs twice in the selection matches twice and is
                            // written twice, taking two field indices in column mode.
                            for (int i = 0; i < SelectedItems[0].Count; i++)
                            {
                                // String.CompareTo uses the current culture and is case-sensitive,
                                // so names that differ only in case do not match.
                                if (ItemName.CompareTo((string)SelectedItems[0][i]) == 0)
                                {
                                    if (ItemChkB.Checked)
                                        drExp[GetFieldName("Itemname", nRows + 1, bColumnMode)] = ItemName;
                                    if (PidChkB.Checked)
                                        drExp[GetFieldName("PID", nRows + 1, bColumnMode)] = hisChan.pid;
                                    if (QualityChkB.Checked)
                                        drExp[GetFieldName("Quality", nRows + 1, bColumnMode)] = hisChan.quality;
                                    if (MeasValChkB.Checked)
                                        drExp[GetFieldName("MeasValue", nRows + 1, bColumnMode)] = hisChan.dVal;
                                    if (ModifyChkB.Checked)
                                        drExp[GetFieldName("Modified", nRows + 1, bColumnMode)] = hisChan.modifier;

                                    nRows++;
                                }
                            }
                        }
                    }
                    // Writes the last row of row mode or the single row of column mode; a row with
                    // no matched value is dropped.
                    if (nRows > 0)
                    {
                        dbExp.WriteExport(drExp);
                        count++;
                    }
                }
                // Rows already written stay in the export target even if a later row fails.
                return count;
            }
            catch (System.Exception ex)
            {
                // The error is reported and 0 is returned, so buttonOK_Click goes on with the next
                // day.
                System.Windows.Forms.MessageBox.Show(ex.Message, "Exception",
                    System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
            }
            return 0;
        }
        /// <summary>
        /// Row mode uses the plain field name. Column mode appends the index, e.g. ("Quality", 2)
        /// gives "Quality2".
        /// </summary>
        private string GetFieldName(string prefix, int index, bool bColumnMode)
        {
            // Row mode ignores the index, so each export row uses the same field names.
            if (!bColumnMode)
            {
                return prefix;
            }
            return prefix + index.ToString();

        }
        #endregion
    }
}
