/*
 * A Windows Forms dialog lists a fixed number of parameters for one program number in a
 * three-column grid (number, item name, PID) and, when closed with OK, writes every grid row back
 * into a DataTable. The constructor sizes the grid to the parameter count plus one header row and
 * can prefill numbered blank rows. FillGridWithData then loads matching table rows into the grid
 * by parameter number. ShowDialog(DataTable, short) runs the modal dialog and updates or appends
 * one table row per grid row, keyed by program number and the grid's first column.
 */
namespace GardeRen
{
    using C1.Win.C1FlexGrid;
    using TordeVel;
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    public class ProgAddParametersFrm : Form
    {
        private IContainer components;
        private string m_CultureString;
        private bool m_bUnsaved;
        private CONFIG m_cnfData;
        private HelpProvider helpProvider1;
        private Button btnCancel;
        private Button btnExecute;
        private C1FlexGrid c1FG1;
        private SplitContainer splitContainer1;
        /// <summary>
        /// Parameter count; it fixes the grid's row count and bounds the Para_Nr range in
        /// FillGridWithData.
        /// </summary>
        private short m_nParameter;
        private MSIResources res;

        /// <summary>
        /// CultureString is stored before the help path and resource texts are loaded, because both
        /// depend on it. For example, nParameter 4 gives 5 grid rows, with row 0 as the fixed
        /// header. If bEmpty is true, the data rows exist but their cells stay unset.
        /// </summary>
        public ProgAddParametersFrm(string CultureString, CONFIG cnfData, short nParameter, bool bEmpty)
        {
            this.m_CultureString = "de";
            this.InitializeComponent();
            this.m_cnfData = cnfData;
            this.m_CultureString = CultureString;
            this.m_nParameter = nParameter;
            this.helpProvider1.HelpNamespace = Application.StartupPath + MSIFILES.HELP(CONSTANTS.GetSwType(), this.m_CultureString);
            this.res = new MSIResources(this.m_CultureString);
            this.res.ChangeTextInForm(this);
            short nCols = 3;
            this.c1FG1.AllowMerging = AllowMergingEnum.Spill;
            this.c1FG1.Rows.Count = nParameter + 1;
            this.c1FG1.Rows.Fixed = 1;
            this.c1FG1.Rows[0].AllowMerging = true;
            this.c1FG1.Cols.Count = nCols;
            this.c1FG1.Cols[0].Caption = this.res.GetString("PROGR_TRACKNO");
            this.c1FG1.Cols[1].Caption = this.res.GetString("ITEMPARAM_ITEMNAME");
            this.c1FG1.Cols[2].Caption = this.res.GetString("ITEMPARAM_PID");
            this.c1FG1.Rows[0].TextAlign = TextAlignEnum.CenterCenter;
            if (!bEmpty)
            {
                short row = 1;
                // Rows.Count is nParameter + 1, so both loop limits end on the same row.
                for (int i = 0; (i < nParameter) && (row < this.c1FG1.Rows.Count); i++)
                {
                    this.c1FG1[row, 0] = i + 1;
                    this.c1FG1[row, 1] = "";
                    this.c1FG1[row, 2] = 0;
                    row = (short) (row + 1);
                }
            }
            // Column 0 holds the parameter number that ShowDialog uses as the lookup key, so users
            // cannot edit it.
            this.c1FG1.Cols[0].AllowEditing = false;
            this.c1FG1.AutoResize = true;
            this.c1FG1.AutoSizeCols();
        }

        /// <summary>
        /// Closing needs no code here, because the button's DialogResult of OK ends the modal loop
        /// and ShowDialog(DataTable, short) does the writing.
        /// </summary>
        private void btnExecute_Click(object sender, EventArgs e)
        {
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        public void FillGridWithData(DataTable dt, short nProgID)
        {
            try
            {
                int gridRow = 1;
                // The filter keeps this program's rows with Para_Nr from 1 to m_nParameter.
                // Sorting by Para_Nr lets the loop below walk table rows in step with grid rows.
                string filterExpression = "Programmgeber_nr = " + nProgID.ToString() + " AND Para_Nr > 0 AND Para_Nr <= " + this.m_nParameter.ToString();
                DataRow[] rowArray = dt.Select(filterExpression, "Para_Nr");
                DataRow dbValue = null;
                int tableRow = 0;
                int paraNr = 0;
                for (int i = 1; i <= this.m_nParameter; i++)
                {
                    // Once all table rows are used, paraNr keeps the last matched number, which is
                    // below i, so every remaining grid row is written blank.
                    if ((rowArray.Length > 0) && (tableRow < rowArray.Length))
                    {
                        dbValue = rowArray[tableRow];
                        paraNr = DBUTILS.GetDbValue((short) 0, "Para_Nr", dbValue);
                    }
                    // Example: table numbers 1 and 3 with 4 parameters give rows 1 filled, 2
                    // blank, 3 filled, 4 blank. The table cursor tableRow moves only on a match.
                    if (paraNr == i)
                    {
                        // This value equals i here, since it is the same field just compared.
                        this.c1FG1[gridRow, 0] = DBUTILS.GetDbValue((short) 0, "Para_Nr", dbValue);
                        this.c1FG1[gridRow, 1] = DBUTILS.GetDbValue("", "ItemName", dbValue);
                        this.c1FG1[gridRow, 2] = DBUTILS.GetDbValue((short) 0, "PID", dbValue);
                        tableRow++;
                    }
                    else
                    {
                        this.c1FG1[gridRow, 0] = i;
                        this.c1FG1[gridRow, 1] = "";
                        this.c1FG1[gridRow, 2] = (short) 0;
                    }
                    gridRow++;
                    if (gridRow >= this.c1FG1.Rows.Count)
                    {
                        break;
                    }
                }
                this.c1FG1.AutoSizeCols();
            }
            catch (Exception exception)
            {
                // The error is shown and the grid keeps whatever rows were already written.
                MESSAGE.Exception(exception.Message);
            }
        }

        /// <summary>
        /// The grid fills the upper panel and both buttons sit in the lower one. The grid's column
        /// layout and row count set here are replaced by the constructor, which runs after this
        /// method.
        /// </summary>
        private void InitializeComponent()
        {
            this.splitContainer1 = new SplitContainer();
            this.c1FG1 = new C1FlexGrid();
            this.btnCancel = new Button();
            this.btnExecute = new Button();
            this.helpProvider1 = new HelpProvider();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((ISupportInitialize) this.c1FG1).BeginInit();
            base.SuspendLayout();
            this.splitContainer1.Dock = DockStyle.Fill;
            this.splitContainer1.Location = new Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = Orientation.Horizontal;
            this.splitContainer1.Panel1.Controls.Add(this.c1FG1);
            this.splitContainer1.Panel2.Controls.Add(this.btnCancel);
            this.splitContainer1.Panel2.Controls.Add(this.btnExecute);
            this.splitContainer1.Size = new Size(0x1af, 0x1d3);
            this.splitContainer1.SplitterDistance = 0x18d;
            this.splitContainer1.TabIndex = 0;
            this.c1FG1.AllowDelete = true;
            this.c1FG1.AutoSearchDelay = 2.0;
            this.c1FG1.ColumnInfo = "3,0,0,0,0,85,Columns:0{Width:94;Caption:\"Programm-Nr\";}\t1{Width:88;Caption:\"Parameter-Nr.\";}\t2{Width:89;Caption:\"PID\";}\t";
            this.c1FG1.Dock = DockStyle.Fill;
            this.c1FG1.Location = new Point(0, 0);
            this.c1FG1.Margin = new Padding(4);
            this.c1FG1.Name = "c1FG1";
            this.c1FG1.Rows.Count = 2;
            this.c1FG1.Rows.DefaultSize = 0x11;
            this.c1FG1.Size = new Size(0x1af, 0x18d);
            this.c1FG1.TabIndex = 0x15;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(0xf8, 8);
            this.btnCancel.Margin = new Padding(4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(0x75, 0x31);
            this.btnCancel.TabIndex = 0x35;
            this.btnCancel.Tag = "Res=BTN_CANCEL";
            this.btnCancel.Text = "Abbrechen";
            this.btnExecute.DialogResult = DialogResult.OK;
            this.btnExecute.Location = new Point(0x23, 8);
            this.btnExecute.Margin = new Padding(4);
            this.btnExecute.Name = "btnExecute";
            this.btnExecute.Size = new Size(0x75, 0x31);
            this.btnExecute.TabIndex = 0x34;
            this.btnExecute.Tag = "Res=BTN_EXECUTE";
            this.btnExecute.Text = "Ausführen";
            this.btnExecute.Click += new EventHandler(this.btnExecute_Click);
            base.AutoScaleDimensions = new SizeF(8f, 16f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x1af, 0x1d3);
            base.Controls.Add(this.splitContainer1);
            base.Name = "ProgAddParametersFrm";
            this.Text = "ProgAddParametersFrm";
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((ISupportInitialize) this.c1FG1).EndInit();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Nothing is written unless the dialog returns OK and dt is not null.
        /// </summary>
        public DialogResult ShowDialog(DataTable dt, short nProgID)
        {
            try
            {
                DialogResult result = base.ShowDialog();
                if ((result == DialogResult.OK) && (dt != null))
                {
                    short paraNr = 0;
                    for (int i = 1; i < this.c1FG1.Rows.Count; i++)
                    {
                        // An unset cell, as left when bEmpty was true, converts to 0.
                        paraNr = Convert.ToInt16(this.c1FG1[i, 0]);
                        string filterExpression = "Programmgeber_nr = " + nProgID.ToString() + " AND Para_Nr = " + paraNr.ToString();
                        bool bNewRow = false;
                        DataRow row = null;
                        DataRow[] rowArray = dt.Select(filterExpression);
                        // Only the first matching row is updated. A new row is filled completely
                        // before it is added to the table.
                        if (rowArray.Length > 0)
                        {
                            row = rowArray[0];
                        }
                        else
                        {
                            row = dt.NewRow();
                            bNewRow = true;
                        }
                        row["Programmgeber_nr"] = nProgID;
                        row["Para_Nr"] = this.c1FG1[i, 0];
                        row["ItemName"] = this.c1FG1[i, 1];
                        row["PID"] = this.c1FG1[i, 2];
                        if (bNewRow)
                        {
                            dt.Rows.Add(row);
                        }
                    }
                }
                return result;
            }
            catch (Exception exception)
            {
                MESSAGE.Exception(exception.Message);
            }
            // If an exception occurs while writing, the result is Cancel even after an OK close,
            // and rows written before the error stay in the table.
            return DialogResult.Cancel;
        }
    }
}
