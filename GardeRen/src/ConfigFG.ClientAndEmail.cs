/*
 * Shows the program's client and e-mail settings as two-column label/value lists in the C1
 * FlexGrid `c1FG`. Each Set…DataToGrid method rebuilds the grid, opens the program configuration
 * and picks the project's row with `ProjectRowOrFirst`. It then adds one grid row per setting
 * through `AddToRow`. The e-mail view also masks the password row through owner drawing and gives
 * that row a masked editor. Exceptions are reported through `MESSAGE.Exception`, and both methods
 * return null, so the filled grid is their only result.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

using TordeVel;

using C1.C1Excel;
using C1.Win.C1Chart;
using C1.Win.C1FlexGrid;

namespace GardeRen
{
    /// <summary>
    /// Zusammenfassung für ConfigFG.
    /// </summary>
    public partial class ConfigFG
    {
        /// <summary>
        /// Erstellt die Spalten eines DataGrids und updatet mit vorhandenen Daten des Files MSIServer.Config
        /// </summary>
        /// <param name="szName"></param>
        /// <returns></returns>

        // Client

        public DataTable SetClientDataToGrid(string szName)
        {
            try
            {
                // Resets the grid to just the heading row and two columns. Column 0 is fixed and
                // holds the labels, and column 1 holds the values, so earlier rows never remain.
                c1FG.Clear();
                c1FG.Rows.Count = 1;
                c1FG.Cols.Count = 2;
                c1FG.Cols.Fixed = 1;
                CellStyle cs = c1FG.Styles.Normal;
                cs.Border.Direction = BorderDirEnum.None;
                cs.TextAlign = TextAlignEnum.LeftCenter;
                cs.WordWrap = false;
                cs = c1FG.Styles.Add("Data");
                cs.BackColor = SystemColors.Window;
                cs.ForeColor = SystemColors.InfoText;
                cs = c1FG.Styles.Add("SelectButton");
                // A combo list beginning with "|" plus "..." gives the cell an ellipsis button
                // instead of a drop-down list; ShowButtons later keeps it visible.
                cs.ComboList = "|...";

                c1FG.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Columns;
                c1FG.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;

                ProgramConfig Cnf = new ProgramConfig();
                // If the configuration cannot be opened, the grid stays with only its heading row
                // and no message is shown.
                if (Cnf.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())))
                {
                    DataTable dtConfigSet = Cnf.GetClientData();
                    if (dtConfigSet != null)
                    {
                        DataRow dr = null;
                        // Falls back to the first configuration row when no row is stored under
                        // `szName`.
                        dr = ProjectRowOrFirst(dtConfigSet, szName);
                        AddToRow(res.GetString("LBL_STARTAPPL"), "StartApplication", "", dr, false);
                        AddToRow(res.GetString("LBL_MI_EDIT"), "MI_EditVisible", "", dr, true);
                        AddToRow(res.GetString("LBL_ProgID_URL"), "ProgID_URL", "", dr, true);
                        // `Rows.Count - 1` targets whatever row is last at this moment, so keeping
                        // this call directly after the ProgID_URL entry decides which setting gets
                        // the "..." button.
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["SelectButton"]);
                        AddToRow(res.GetString("LBL_MACHINENAME"), "MachineName", "", dr, true);
                    }
                    c1FG.AutoSizeCols();
                    c1FG.ShowButtons = ShowButtonsEnum.Always;
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            // The return value is null on every path; callers read the grid, not the result.
            return (null);
        }


        /// <summary>
        /// Erstellt die Spalten eines DataGrids und updatet mit vorhandenen Daten des Files MSIServer.Config
        /// </summary>
        /// <param name="szName"></param>
        /// <returns></returns>

        public DataTable SetEmailDataToGrid(string szName)
        {
            try
            {
                c1FG.Clear();
                c1FG.Rows.Count = 1;
                c1FG.Cols.Count = 2;
                c1FG.Cols.Fixed = 1;
                CellStyle cs = c1FG.Styles.Normal;
                cs.Border.Direction = BorderDirEnum.None;
                cs.TextAlign = TextAlignEnum.LeftCenter;
                cs.WordWrap = false;
                cs = c1FG.Styles.Add("Data");
                cs.BackColor = SystemColors.Window;
                cs.ForeColor = SystemColors.InfoText;
                cs = c1FG.Styles.Add("SelectButton");
                cs.ComboList = "|...";

                c1FG.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Columns;
                c1FG.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;

                ProgramConfig Cnf = new ProgramConfig();
                if (Cnf.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())))
                {
                    DataTable dtConfigSet = Cnf.GetEmailData();
                    if (dtConfigSet != null)
                    {
                        DataRow dr = null;
                        dr = ProjectRowOrFirst(dtConfigSet, szName);
                        AddToRow(res.GetString("LBL_SMTPSERVER"), "SMTPServer", "", dr, true);
                        AddToRow(res.GetString("LBL_ACCOUNT"), "Konto", "", dr, true);
                        AddToRow(res.GetString("LBL_PASSWORD"), "Passwort", "", dr, true);
                        AddToRow(res.GetString("LBL_PORT"), "Port", "", dr, true);
                        AddToRow(res.GetString("LBL_DISPLAYNAME"), "AnzeigeName", "", dr, true);
                        AddToRow(res.GetString("LBL_REPLYADDRESS"), "ReplyAddress", "", dr, true);
                        AddToRow(res.GetString("LBL_EMAILTO"), "EmailTo", "", dr, true);
                        AddToRow(res.GetString("LBL_EMAILCC"), "EmailToCC", "", dr, true);
                        AddToRow(res.GetString("LBL_EMAILBCC"), "EmailToBCC", "", dr, true);
                        AddToRow(res.GetString("LBL_MAILACTIVE"), "Active", "", dr, true);
                        AddToRow(res.GetString("LBL_MESSAGES"), "SendMessage", "", dr, true);
                        AddToRow(res.GetString("LBL_ALARMIN"), "AlarmIn", "", dr, true);
                        AddToRow(res.GetString("LBL_ALARMOUT"), "AlarmOut", "", dr, true);
                        AddToRow(res.GetString("LBL_SUBJECT"), "Subject", "", dr, true);
                        AddToRow(res.GetString("LBL_ATTACHMENT"), "Attachment", "", dr, false);
                        AddToRow(res.GetString("LBL_MAILTIME"), "MaxTime", "", dr, true);
                    }

                    c1FG.AutoSizeCols();
                    c1FG.ShowButtons = ShowButtonsEnum.Always;
                    // Row index 3 is the fourth grid row. With row 0 as the heading, it lines up
                    // with the third AddToRow call, Passwort, so reordering those calls moves the
                    // masking and the masked editor to another setting.
                    c1FG.Rows[3].UserData = "Password";
                    // Owner drawing lets `c1FG_OwnerDrawCell` replace the displayed text without
                    // changing the stored cell value.
                    c1FG.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
                    c1FG.OwnerDrawCell += new C1.Win.C1FlexGrid.OwnerDrawCellEventHandler(c1FG_OwnerDrawCell);
                    // A TextBox with PasswordChar '*' as the row editor keeps the password hidden
                    // while it is typed, not only when drawn.
                    TextBox tb = new TextBox();
                    tb.PasswordChar = '*';
                    c1FG.Rows[3].Editor = tb;
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return (null);
        }

        /// <summary>
        /// The project's own row, which ChangeClientData and AddEmailDataToProject write, or the
        /// first row where the project has none.
        /// </summary>
        private static DataRow ProjectRowOrFirst(DataTable dt, string szName)
        {
            // The project name is embedded in a DataTable filter expression, so each apostrophe is
            // doubled. For example, A'B becomes 'A''B'. With no matching row and an empty table,
            // `Rows[0]` throws, and the caller's catch reports it.
            DataRow[] drs = dt.Select("ProjectName = '" + szName.Replace("'", "''") + "'");
            // When several rows share the project name, the first match wins.
            return drs.Length > 0 ? drs[0] : dt.Rows[0];
        }
        
        private void c1FG_OwnerDrawCell(object sender, C1.Win.C1FlexGrid.OwnerDrawCellEventArgs e)
        {
            // Only the value column is masked; the label in column 0 is drawn normally.
            if (e.Col != 1) return;
            
            // The row index and the "Password" marker in UserData must both match, so the mask
            // appears only while the e-mail view has set that marker.
            if ((e.Row == 3) && (c1FG.Rows[e.Row].UserData != null) && (c1FG.Rows[e.Row].UserData.GetType() == typeof(string)) && ((string)c1FG.Rows[e.Row].UserData == "Password"))
            {
                // The text is replaced by as many asterisks as it has characters. For example,
                // "abc4" is drawn as "****", so the length still shows but the content does not.
                e.Text = new string('*', e.Text.Length);
            }

        } 
    }

}
