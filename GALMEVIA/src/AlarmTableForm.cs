/*
 * Shows alarm records in a grid and lets the user acknowledge an alarm or add a comment, writing
 * that change back to a per-day alarm database. The constructor builds a ten-column read-only grid
 * with only a header row. FillDiagram then appends one grid row per DataTable row and keeps each
 * alarm's full timestamp as cell user data in column 1. Clicking the button in an empty
 * acknowledgement (7) or comment (9) cell runs c1FlexGrid1_CellButtonClick, which uses that
 * timestamp and the item name in column 2 to find and update the stored record. The column
 * positions fixed by InitAlarmtable are relied on by number in all later methods.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using TordeVel;
using C1.Win.C1FlexGrid;
using C1.Win.C1FlexGrid.Util;


namespace GALMEVIA
{
    /// <summary>
    /// The form must be shown as an MDI child, because its Load handler reads MdiParent.
    /// </summary>
    internal class AlarmTableForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SplitContainer splitContainer1;
        internal C1.Win.C1FlexGrid.C1FlexGrid c1FlexGrid1;

        /// <summary>
        /// Culture key passed to the password dialog and to DatabaseAccess; the constructor always
        /// overwrites this initial value.
        /// </summary>
        private string m_CultureString = "de";
        /// <summary>
        /// Supplies header texts, dialog messages and form localisation; it is used without a null
        /// check, so the constructor needs a non-null value.
        /// </summary>
        private PELRAVELResources m_Res = null;
        /// <summary>
        /// CnfData supplies the acknowledgement right and the alarm database path, CnfConfig the
        /// database format.
        /// </summary>
        private MSICONFIGSTRUCT m_ConfigData;
        internal AlarmTableForm( string CultureString, PELRAVELResources Res, MSICONFIGSTRUCT confiData)
        {
            // String fuer LanguageHandling
            m_CultureString = CultureString;            
            m_Res = Res;
            m_ConfigData = confiData;

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // Runs after InitializeComponent so that the controls exist when their texts are
            // replaced.
            m_Res.ChangeTextInForm(this);

            // Tabelle für Alarmtexte initialisieren
            InitAlarmtable();
            // Keeps only the header row, since the designer sets two rows; FillDiagram appends
            // after the current count, so each call adds to the rows already there.
            c1FlexGrid1.Rows.Count = 1;
            // Panel1MinSize is lowered first because the splitter distance may not go below it; a
            // distance of 0 collapses the first panel so the grid fills the form.
            splitContainer1.Panel1MinSize = 0;
            splitContainer1.SplitterDistance = 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout; the column setup and row count set here are replaced by InitAlarmtable
        /// and the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AlarmTableForm));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.c1FlexGrid1 = new C1.Win.C1FlexGrid.C1FlexGrid();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).BeginInit();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.c1FlexGrid1);
            this.splitContainer1.Size = new System.Drawing.Size(841, 457);
            this.splitContainer1.SplitterDistance = 49;
            this.splitContainer1.TabIndex = 2;
            // 
            // c1FlexGrid1
            // 
            this.c1FlexGrid1.ColumnInfo = resources.GetString("c1FlexGrid1.ColumnInfo");
            this.c1FlexGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1FlexGrid1.ExtendLastCol = true;
            this.c1FlexGrid1.Location = new System.Drawing.Point(0, 0);
            this.c1FlexGrid1.Name = "c1FlexGrid1";
            this.c1FlexGrid1.Rows.Count = 2;
            this.c1FlexGrid1.Rows.DefaultSize = 17;
            this.c1FlexGrid1.Size = new System.Drawing.Size(788, 457);
            this.c1FlexGrid1.TabIndex = 0;
            this.c1FlexGrid1.CellButtonClick += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FlexGrid1_CellButtonClick);
            this.c1FlexGrid1.BeforeEdit += new C1.Win.C1FlexGrid.RowColEventHandler(this.c1FlexGrid1_BeforeEdit);
            // 
            // AlarmTableForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(841, 457);
            this.Controls.Add(this.splitContainer1);
            this.Name = "AlarmTableForm";
            this.Tag = "Res=ALRTABLEDIA_FRM";
            this.Text = "Alarmtabelle";
            this.Load += new System.EventHandler(this.AlarmTableForm_Load);
            this.splitContainer1.Panel2.ResumeLayout(false);
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGrid1)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Sets ten columns in the fixed order that every index-based access in this form depends
        /// on: 1 date, 2 item name, 7 acknowledgement time, 8 user name, 9 comment. All columns
        /// start read-only, and FillDiagram re-enables column 7 or 9 when a row has an empty cell
        /// there.
        /// </summary>
        private void InitAlarmtable()
        {
            int j = 0;
            c1FlexGrid1.Cols.Count = 10;
            c1FlexGrid1.Cols[j].AllowEditing = false;
            c1FlexGrid1[0, j++] = m_Res.GetString("");// NR
            c1FlexGrid1.Cols[j].AllowEditing = false;
            c1FlexGrid1[0, j++] = m_Res.GetString("DATTIM");// Datum
            c1FlexGrid1.Cols[j].AllowEditing = false;
            c1FlexGrid1[0, j++] = m_Res.GetString("ITEMPARAM_ITEMNAME");// Itemname
            c1FlexGrid1.Cols[j].AllowEditing = false;
            c1FlexGrid1[0, j++] = m_Res.GetString("LBL_PID");// PID
            c1FlexGrid1.Cols[j].AllowEditing = false;
            c1FlexGrid1[0, j++] = m_Res.GetString("MEASVAL");// Wert
            c1FlexGrid1.Cols[j].AllowEditing = false;
            c1FlexGrid1[0, j++] = m_Res.GetString("QUALITY");// Qualitaet
            c1FlexGrid1.Cols[j].AllowEditing = false;
            c1FlexGrid1[0, j++] = m_Res.GetString("ALARMTEXT");// Meldung
            c1FlexGrid1.Cols[j].AllowEditing = false;
            c1FlexGrid1[0, j++] = m_Res.GetString("ACKTIME");// Zeitpunkt Quittung
            c1FlexGrid1.Cols[j].AllowEditing = false;
            c1FlexGrid1[0, j++] = m_Res.GetString("USERNAME");// Benutzername
            c1FlexGrid1.Cols[j].AllowEditing = false;
            c1FlexGrid1[0, j++] = m_Res.GetString("COMMENT");// Kommentar

            C1.Win.C1FlexGrid.CellStyle bsty = c1FlexGrid1.Styles.Normal;
            // An ellipsis ComboList makes C1FlexGrid draw a button in cells with this style, and
            // clicking that button raises CellButtonClick.
            bsty = c1FlexGrid1.Styles.Add("BUTTON");
            bsty.ComboList = "...";
            bsty.UserData = "AlarmAck";

            // Yellow marks cells whose value has just been written back to the database.
            bsty = c1FlexGrid1.Styles.Add("CHANGED");
            bsty.BackColor = Color.Yellow;
        }

        /// <summary>
        /// Sorts in descending order on column 0, which holds the grid row index that FillDiagram
        /// writes when the source table has more than seven columns.
        /// </summary>
        internal void SortGrid()
        {
            c1FlexGrid1.Sort(SortFlags.Descending, 0);
        }
        /// <summary>
        /// Source tables with more than seven columns also fill the row number, acknowledgement
        /// time and user name; narrower ones leave columns 0, 7 and 8 empty. Any exception is shown
        /// in a message box, and the rows already added stay in the grid.
        /// </summary>
        internal void FillDiagram(DataTable dT)
        {
            string fmt;
            try
            {
                DataRow dR;
                DateTime dtm;
                Opc.Da.Quality opcQ = Opc.Da.Quality.Good;

                object oPid = null;
                object oQa = null;

                int jR = c1FlexGrid1.Rows.Count;
                int jsp = 0;
                // All new rows are allocated up front, and the loop writes into them starting at
                // the old count jR; the jR bound keeps writes inside the grid.
                c1FlexGrid1.Rows.Count = c1FlexGrid1.Rows.Count + dT.Rows.Count;
                for (int ir = 0; ir < dT.Rows.Count && jR < c1FlexGrid1.Rows.Count; jR++, ir++)
                {
                    dR = dT.Rows[ir];
                    jsp = 0;
                    {
                        if (dR.ItemArray.Length > 7)
                        {
                            // The number is the grid row index, not the position in dT: with the
                            // header plus three existing rows, the first new record gets 4.
                            c1FlexGrid1[jR, jsp] = jR;// NR
                        }
                        jsp++;
                        dtm = GetDateValueFromDataRow(dR);
                        // The exact DateTime is kept as user data because the click handler reads
                        // it back to find the database file and the record.
                        c1FlexGrid1.SetUserData(jR, jsp, dtm);
                        // The seven fraction digits are appended because the default ToString
                        // shows whole seconds only; a tick remainder of 1234567 is shown as
                        // ",1234567".
                        c1FlexGrid1[jR, jsp++] = dtm.ToString() + "," + dtm.ToString("fffffff");
                        c1FlexGrid1[jR, jsp++] = DBUTILS.GetDbValue("Itemname", "Itemname", dR);//Itemname
                        c1FlexGrid1[jR, jsp++] = DBUTILS.GetDbValue(0, "PID", dR);//PID
                        oPid = DBUTILS.GetDbValue(oPid, "MeasValue", dR);
                        c1FlexGrid1[jR, jsp++] = DBUTILS.GetValueStringFromObject(oPid, "0.0");//Wert
                        oQa = DBUTILS.GetDbValue(oQa, "Quality", dR);
                        // Convert.ToInt16 throws if the quality value is not numeric or does not
                        // fit a short, and the catch then ends the whole fill.
                        opcQ.SetCode(Convert.ToInt16(oQa));
                        fmt = opcQ.ToString();
                        fmt = fmt.Replace(":10", ",[high]");
                        fmt = fmt.Replace(":20", ",[low]");
                        c1FlexGrid1[jR, jsp++] = fmt;
                        c1FlexGrid1[jR, jsp++] = DBUTILS.GetDbValue("AlarmText", "AlarmText", dR);//Meldung
                        if (dR.ItemArray.Length > 7)
                        {
                            // DateTime.MinValue is passed as the default, and the comparison below
                            // uses it to tell an unacknowledged alarm from an acknowledged one.
                            DateTime ackD = DBUTILS.GetDbValue(DateTime.MinValue, "AckTime", dR);
                            if (ackD != DateTime.MinValue)
                            {
                                c1FlexGrid1[jR, jsp] = ackD.ToString(); // Qitt.Zeit
                            }
                            else
                            {
                                c1FlexGrid1.SetCellStyle(jR, jsp, "BUTTON");
                                // Editing is enabled for the whole column; c1FlexGrid1_BeforeEdit
                                // then refuses cells that already hold a value.
                                c1FlexGrid1.Cols[jsp].AllowEditing = true;
                            }
                            jsp++;
                            c1FlexGrid1[jR, jsp++] = DBUTILS.GetDbValue("", "UserName", dR);//Username
                        }
                        else
                        {
                            // Skips columns 7 and 8 so that jsp reaches column 9 for the comment.
                            jsp += 2;
                        }
                        c1FlexGrid1[jR, jsp++] = DBUTILS.GetDbValue("", "Comment", dR);//Kommentar
                        // Reads back the cell just written; an empty comment gets the button so
                        // that one can be added.
                        if (String.IsNullOrEmpty(c1FlexGrid1[jR, jsp - 1].ToString()))
                        {
                            c1FlexGrid1.SetCellStyle(jR, jsp - 1, "BUTTON");
                            c1FlexGrid1.Cols[jsp - 1].AllowEditing = true;
                        }
                    }
                }
                c1FlexGrid1.AutoSizeCols();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Rebuilds the alarm time with sub-second precision. DateAndTime is cut to whole seconds
        /// and dwNanoSec is added as TimeSpan ticks of 100 ns, so 10:15:30.500 with dwNanoSec
        /// 1234567 becomes 10:15:30.1234567. DateTime.UtcNow is passed as the default for
        /// DateAndTime.
        /// </summary>
        private DateTime GetDateValueFromDataRow(DataRow dRow)
        {
            DateTime DatAndTime = DBUTILS.GetDbValue(DateTime.UtcNow, "DateAndTime", dRow);

            DateTime dTm = new DateTime(DatAndTime.Year, DatAndTime.Month, DatAndTime.Day, DatAndTime.Hour, DatAndTime.Minute, DatAndTime.Second);
            TimeSpan NanoSecSpan;
            long l = DBUTILS.GetDbValue(0L, "dwNanoSec", dRow) ;

            NanoSecSpan = new TimeSpan(l);
            dTm = dTm.Add(NanoSecSpan);
            return dTm;
        }


        /// <summary>
        /// MdiParent must be set before the form loads; otherwise this line throws a
        /// NullReferenceException.
        /// </summary>
        private void AlarmTableForm_Load(object sender, EventArgs e)
        {
            //Machen das sich das Fenster den sichtbaren Bereich einnimmt.
            this.MaximizedBounds = this.MdiParent.ClientRectangle;
            this.WindowState = FormWindowState.Maximized;
        }

        /// <summary>
        /// Only the acknowledgement column (7) and the comment column (9) may be edited, and only
        /// while the cell is empty; an exception also cancels the edit.
        /// </summary>
        private void c1FlexGrid1_BeforeEdit(object sender, RowColEventArgs e)
        {
            try
            {
                if ((e.Col != 7) && (e.Col != 9))
                {
                    e.Cancel = true;
                    return;
                }
                if ((c1FlexGrid1[e.Row, e.Col] != null) && (!String.IsNullOrEmpty(c1FlexGrid1[e.Row, e.Col].ToString())))
                {
                    e.Cancel = true;
                }
            }
            catch
            {
                e.Cancel = true;
            }
        }

        private void c1FlexGrid1_CellButtonClick(object sender, RowColEventArgs e)
        {
            try
            {
                if (e.Col == 7)
                {
                    // This placeholder is stored as the user name when the configuration requires
                    // no acknowledgement right.
                    string uname = "..........";
                    if (MessageBox.Show( m_Res.GetString("MSG_DOALARMACK"), m_Res.GetString("MSG_ALARMACK"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
                    {

                        if (m_ConfigData.CnfData.AlarmAck != UserRights.None)
                        {
                            UserAndPasswordForm PwFm = new UserAndPasswordForm(m_CultureString);
                            // A false result aborts the handler before the grid or the database is
                            // touched.
                            if (PwFm.ShowDialog(m_ConfigData.CnfData.AlarmAck, m_ConfigData.CnfData) == false)
                            {
                                e.Cancel = true;
                                return;
                            }

                            uname = PwFm.m_Username;
                        }
                        DateTime QittTime = HighResClock.Now;

                        // The grid shows the time and the user before the database lookup, so
                        // these cells are filled even when no record matches.
                        c1FlexGrid1[e.Row, e.Col] = QittTime.ToString();
                        c1FlexGrid1.SetCellStyle(e.Row, e.Col, "NORMAL");

                        c1FlexGrid1[e.Row, e.Col + 1] = uname;

                        // The database file is chosen per day from the alarm's original timestamp
                        // in column 1, named "Alarm_" followed by that date in ddMMyyyy form.
                        DBFILE dbF = HISUTIL.GetAlrPath(Application.ExecutablePath, m_ConfigData.CnfData);

                        DateTime dTori = (DateTime)c1FlexGrid1.GetUserData(e.Row, 1);
                        string lFilename = "Alarm_" + dTori.ToString("ddMMyyyy");
                        dbF.FileName = lFilename;
                        int db_Format = m_ConfigData.CnfConfig.DbFormat;
                        string val = c1FlexGrid1[e.Row, 2].ToString();
                        DatabaseAccess dbAccess = new DatabaseAccess(dbF, db_Format, m_CultureString);

                        // The timestamp and the item name from column 2 select the record, and
                        // only the first matching row is updated.
                        string s = Global.MakeSqlStringForDateTime(dTori, val, db_Format, "Alarms");
                        DataTable dt = null;
                        if (dbAccess.GetDataTableForWriting(ref dt, s, "Alarms"))
                        {
                            if (dt.Rows.Count > 0)
                            {
                                DataRow row = dt.Rows[0];
                                row["AckTime"] = QittTime;
                                row["UserName"] = uname;
                                // CloseForWriting is called only when a row matched; CloseDB runs
                                // whenever the table was opened.
                                dbAccess.CloseForWriting("Alarms");
                            }

                            dbAccess.CloseDB();
                            // The yellow marking is applied only when the table could be opened;
                            // otherwise the cells keep the NORMAL style set above.
                            c1FlexGrid1.SetCellStyle(e.Row, e.Col, "CHANGED");
                            c1FlexGrid1.SetCellStyle(e.Row, e.Col + 1, "CHANGED");
                        }
                    }
                }
                else if (e.Col == 9)
                {
                    // Unlike acknowledgement, the comment path checks no user rights and writes
                    // the grid cell only after the table was opened.
                    AlarmComentForm cf = new AlarmComentForm(m_Res);
                    if (cf.ShowDialog() == DialogResult.OK)
                    {
                        DBFILE dbF = HISUTIL.GetAlrPath(Application.ExecutablePath, m_ConfigData.CnfData);

                        DateTime dTori = (DateTime)c1FlexGrid1.GetUserData(e.Row, 1);
                        string lFilename = "Alarm_" + dTori.ToString("ddMMyyyy");
                        dbF.FileName = lFilename;
                        int db_Format = m_ConfigData.CnfConfig.DbFormat;
                        string val = c1FlexGrid1[e.Row, 2].ToString();
                        DatabaseAccess dbAccess = new DatabaseAccess(dbF, db_Format, m_CultureString);

                        string s = Global.MakeSqlStringForDateTime(dTori, val, db_Format, "Alarms");
                        DataTable dt = null;
                        if (dbAccess.GetDataTableForWriting(ref dt, s, "Alarms"))
                        {
                            if (dt.Rows.Count > 0)
                            {
                                DataRow row = dt.Rows[0];
                                row["Comment"] = cf.m_Comment;
                                dbAccess.CloseForWriting("Alarms");
                            }

                            dbAccess.CloseDB();
                            c1FlexGrid1[e.Row, e.Col] = cf.m_Comment;
                            c1FlexGrid1.SetCellStyle(e.Row, e.Col, "CHANGED");
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from the dialogs or from database access are reported through
                // MESSAGE.Exception instead of propagating.
                MESSAGE.Exception(ex.Message);
            }
        }

    }
}
