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

        public DataTable SetGeneralDataToGrid(string szName)
        {
            try
            {
                c1FG.Clear();
                // Row 0 is kept as the fixed header row, and each AddToRow call appends below it,
                // so the Rows.Count - 1 index used afterwards always points at the row just added.
                c1FG.Rows.Count = 1;
                c1FG.Cols.Count = 2;
                // Column 0 holds the fixed labels and column 1 the editable values, which is why
                // every style and editor below targets column 1.
                c1FG.Cols.Fixed = 1;
                CellStyle cs = c1FG.Styles.Normal;
                cs.Border.Direction = BorderDirEnum.None;
                cs.TextAlign = TextAlignEnum.LeftCenter;
                cs.WordWrap = false;
                // Adding a style named "Data" on every call, including when the grid is refilled,
                // relies on the grid accepting an existing name.
                cs = c1FG.Styles.Add("Data");
                cs.BackColor = SystemColors.Window;
                cs.ForeColor = SystemColors.InfoText;
                // Must run before the rows are filled, because the SetCellStyle calls below look
                // up the styles it creates by name.
                MakeGridStylesGeneraldata();
                
                c1FG.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Columns;
                c1FG.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;

                ProgramConfig Cnf = new ProgramConfig();
                if (Cnf.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())))
                {
                    DataTable dtConfigSet = Cnf.GetConfiguration();
                    // If the table is null, the grid is left with only the header row but is still
                    // auto-sized and shows its buttons.
                    if (dtConfigSet != null)
                    {
                        DataRow dr = null;
                        // Only the first row of the returned table is read; an empty table throws
                        // here, and the catch below reports it.
                        dr = dtConfigSet.Rows[0];

                        AddToRow(res.GetString("LBL_SERVERTYPE"), "Servertype", "", dr, true);
                        // Applies to the row just appended by AddToRow; moving this call after
                        // another AddToRow would style the wrong row.
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["ServerType"]);
                        AddToRow(res.GetString("LBL_DEFAULTLOCALE"), "DefaultLocale", "", dr, true);
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Locale"]);
                        AddToRow(res.GetString("LBL_LOCALE2"), "Locale2", "", dr, true);
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Locale"]);
                        AddToRow(res.GetString("LBL_LOCALE3"), "Locale3", "", dr, true);
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Locale"]);
                        AddToRow(res.GetString("LBL_LOCALE4"), "Locale4", "", dr, true);
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Locale"]);
                        AddToRow(res.GetString("LBL_SEPARATOR"), "HierachieSeparator", "", dr, true);
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Separator"]);
                        AddToRow(res.GetString("LBL_READOPTI"), "OptReadModbus", "", dr, true);
                        // DebugMode is a bit mask; each of these four rows shows one bit as a
                        // checkbox, so 1, 2, 4 and 8 must stay distinct powers of two. For
                        // example, a DebugMode of 5 checks the error and info rows.
                        AddBooleanRow(res.GetString("LBL_DBGERROR"), "DebugMode", dr, (short)1);
                        AddBooleanRow(res.GetString("LBL_DBGDEBUG"), "DebugMode", dr, (short)2);
                        AddBooleanRow(res.GetString("LBL_DBGINFO"), "DebugMode", dr, (short)4);
                        AddBooleanRow(res.GetString("LBL_DBGWARNING"), "DebugMode", dr, (short)8);
                        AddToRow(res.GetString("LBL_DEBUGFILE"), "DebugFileName", "", dr, true);
                        AddToRow(res.GetString("LBL_APPEND"), "AppendToDebugFile", "", dr, true);
                        AddToRow(res.GetString("LBL_SLEEPAFTERREAD"), "SleepAfterRead", "", dr, true);
                        AddToRow(res.GetString("LBL_DEVICERETRYTIME"), "DeviceRetryTime", "", dr, true);
                        AddToRow(res.GetString("LBL_DISABLEHIRESCLOCK"), "DisableHighResClock", "", dr, true);
                        AddToRow(res.GetString("LBL_PWCONFIG"), "Config", "", dr, true);
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Password"]);
                        // Turns the Config value cell into a combo list; this must happen after
                        // the Password style is set, on the same row.
                        SetCellToCombolistItem(c1FG.Rows.Count - 1, 1);
                        AddToRow(res.GetString("PW_USER1"), "User1", "", dr, true);
                        AddToRow(res.GetString("PW_PASSW1"), "PW_User1", "", dr, true);
                        AddToRow(res.GetString("PW_USER2"), "User2", "", dr, true);
                        AddToRow(res.GetString("PW_PASSW2"), "PW_User2", "", dr, true);
                        AddToRow(res.GetString("PW_USER3"), "User3", "", dr, true);
                        AddToRow(res.GetString("PW_PASSW3"), "PW_User3", "", dr, true);

                        AddToRow(res.GetString("LBL_SHOW_MENU"), "MenuVisible", "", dr, true);
                        AddToRow(res.GetString("LBL_SHOW_TOOLSTRIP"), "ToolStripVisible", "", dr, true);

                    }
                    c1FG.AutoSizeCols();
                    c1FG.ShowButtons = ShowButtonsEnum.Always;
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            // Every path returns null; the grid itself is the result, and errors are only shown
            // through MESSAGE.Exception.
            return (null);
        }
        /// <summary>
        /// Erstellt die Spalten eines DataGrids und updatet mit vorhandenen Daten des Files MSIServer.Config
        /// </summary>
        /// <param name="cnfConfig"></param> Info : ist die Struktur in welche  die Config eingelesen worden ist
        /// <returns></returns>
        
        public DataTable SetGeneralDataToGrid(CONFIGSERVER cnfConfig)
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
                MakeGridStylesGeneraldata();

                c1FG.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Columns;
                c1FG.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;

                // This overload fills the same rows in the same order as the file-based one, but
                // takes its values from an already loaded structure, so it does not fail when the
                // file cannot be opened.
                AddToRow(res.GetString("LBL_SERVERTYPE"), "Servertype", "", cnfConfig.OPCServerType, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["ServerType"]);
                AddToRow(res.GetString("LBL_DEFAULTLOCALE"), "DefaultLocale", "", cnfConfig.DefaultLocale, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Locale"]);
                AddToRow(res.GetString("LBL_LOCALE2"), "Locale2", "", cnfConfig.Locale2, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Locale"]);
                AddToRow(res.GetString("LBL_LOCALE3"), "Locale3", "", cnfConfig.Locale3, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Locale"]);
                AddToRow(res.GetString("LBL_LOCALE4"), "Locale4", "", cnfConfig.Locale4, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Locale"]);
                AddToRow(res.GetString("LBL_SEPARATOR"), "HierachieSeparator", "", cnfConfig.Separator, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Separator"]);
                AddToRow(res.GetString("LBL_READOPTI"), "OptReadModbus", "", cnfConfig.ReadOptimationModbus, true);
                // Same bit mask as in the file-based overload: DebugOutputMode 5 checks the error
                // and info rows.
                AddBooleanRow(res.GetString("LBL_DBGERROR"), "DebugMode", cnfConfig.DebugOutputMode, (short)1);
                AddBooleanRow(res.GetString("LBL_DBGDEBUG"), "DebugMode", cnfConfig.DebugOutputMode, (short)2);
                AddBooleanRow(res.GetString("LBL_DBGINFO"), "DebugMode", cnfConfig.DebugOutputMode, (short)4);
                AddBooleanRow(res.GetString("LBL_DBGWARNING"), "DebugMode", cnfConfig.DebugOutputMode, (short)8);
                AddToRow(res.GetString("LBL_DEBUGFILE"), "DebugFileName", "", cnfConfig.DebugFileName, true);
                AddToRow(res.GetString("LBL_APPEND"), "AppendToDebugFile", "", cnfConfig.AppendToDebugFile, true);
                AddToRow(res.GetString("LBL_SLEEPAFTERREAD"), "SleepAfterRead", "", cnfConfig.SleepAfterRead, true);
                AddToRow(res.GetString("LBL_DEVICERETRYTIME"), "DeviceRetryTime", "", cnfConfig.DeviceRetryTime, true);
                AddToRow(res.GetString("LBL_DISABLEHIRESCLOCK"), "DisableHighResClock", "", cnfConfig.DisableHighResClock, true);
                // The cast to int stores the Config value as a number, presumably so that it
                // matches the combo list set up below.
                AddToRow(res.GetString("LBL_PWCONFIG"), "Config", "", (int)cnfConfig.Config, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Password"]);
                SetCellToCombolistItem(c1FG.Rows.Count - 1, 1);
                AddToRow(res.GetString("PW_USER1"), "User1", "", cnfConfig.User1, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["MsiUser"]);
                // UserData keeps each user's original value next to the displayed cell. Later code
                // can compare against it or read it back, even when the password cell is drawn
                // masked.
                CellRange cr = c1FG.GetCellRange(c1FG.Rows.Count - 1, 1);
                cr.UserData = cnfConfig.User1;                        
                AddToRow(res.GetString("PW_PASSW1"), "PW_User1", "", cnfConfig.PW_User1, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["PasswordUser"]);
                cr = c1FG.GetCellRange(c1FG.Rows.Count - 1, 1);
                cr.UserData = cnfConfig.PW_User1;
                // Marks this row as a password row by its row UserData string, the same marker the
                // owner-draw handler tests for.
                c1FG.Rows[c1FG.Rows.Count - 1].UserData = "Password";
                AddToRow(res.GetString("PW_USER2"), "User2", "", cnfConfig.User2, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["MsiUser"]);
                cr = c1FG.GetCellRange(c1FG.Rows.Count - 1, 1);
                cr.UserData = cnfConfig.User2;                               
                AddToRow(res.GetString("PW_PASSW2"), "PW_User2", "", cnfConfig.PW_User2, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["PasswordUser"]);
                cr = c1FG.GetCellRange(c1FG.Rows.Count - 1, 1);
                cr.UserData = cnfConfig.PW_User2;
                c1FG.Rows[c1FG.Rows.Count - 1].UserData = "Password";
                AddToRow(res.GetString("PW_USER3"), "User3", "", cnfConfig.User3, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["MsiUser"]);
                cr = c1FG.GetCellRange(c1FG.Rows.Count - 1, 1);
                cr.UserData = cnfConfig.User3;       
                AddToRow(res.GetString("PW_PASSW3"), "PW_User3", "", cnfConfig.PW_User3, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["PasswordUser"]);
                cr = c1FG.GetCellRange(c1FG.Rows.Count - 1, 1);
                cr.UserData = cnfConfig.PW_User3;
                c1FG.Rows[c1FG.Rows.Count - 1].UserData = "Password";

                AddToRow(res.GetString("LBL_SHOW_MENU"), "MenuVisible", "", cnfConfig.MenuVisible, true);
                AddToRow(res.GetString("LBL_SHOW_TOOLSTRIP"), "ToolStripVisible", "", cnfConfig.ToolStripVisible, true);


                c1FG.AutoSizeCols();
                c1FG.ShowButtons = ShowButtonsEnum.Always;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return (null);
        }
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
                // The leading "|" makes this an ellipsis button with no list items, not a
                // drop-down list.
                cs.ComboList = "|...";

                c1FG.AllowResizing = C1.Win.C1FlexGrid.AllowResizingEnum.Columns;
                c1FG.SelectionMode = C1.Win.C1FlexGrid.SelectionModeEnum.Row;

                ProgramConfig Cnf = new ProgramConfig();
                if (Cnf.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())))
                {
                    DataTable dtConfigSet = Cnf.GetClientData();
                    if (dtConfigSet != null)
                    {
                        DataRow dr = null;
                        dr = dtConfigSet.Rows[0];
                        // StartApplication and Attachment pass false as the last AddToRow
                        // argument, unlike the other rows.
                        AddToRow(res.GetString("LBL_STARTAPPL"), "StartApplication", "", dr, false);
                        AddToRow(res.GetString("LBL_MI_EDIT"), "MI_EditVisible", "", dr, true);
                        AddToRow(res.GetString("LBL_ProgID_URL"), "ProgID_URL", "", dr, true);
                        // ProgID_URL gets the ellipsis button style; no other row in the client
                        // grid uses it.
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
                        dr = dtConfigSet.Rows[0];
                        AddToRow(res.GetString("LBL_SMTPSERVER"), "SMTPServer", "", dr, true);
                        AddToRow(res.GetString("LBL_ACCOUNT"), "Konto", "", dr, true);
                        // The Passwort value is loaded in clear text; only the row-3 editor and
                        // drawing below hide it.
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
                    // Row 3 is the "Passwort" row: row 0 is the header, then SMTPServer is row 1,
                    // Konto row 2 and Passwort row 3. Inserting or reordering rows above it would
                    // mask the wrong value.
                    c1FG.Rows[3].UserData = "Password";
                    // Owner drawing is needed so the handler can replace the displayed password
                    // text; the stored cell value stays in clear text.
                    c1FG.DrawMode = C1.Win.C1FlexGrid.DrawModeEnum.OwnerDraw;
                    // Each call adds the handler again, so after several loads it runs once per
                    // subscription; the result is the same because it only rewrites the text.
                    c1FG.OwnerDrawCell += new C1.Win.C1FlexGrid.OwnerDrawCellEventHandler(c1FG_OwnerDrawCell);
                    // The editor hides the password while typing, and the owner-draw handler hides
                    // it while the cell is displayed; both are needed.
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
        /// Masks only column 1 of row 3, and only while that row's UserData is the string
        /// "Password"; every other cell keeps its normal text.
        /// </summary>
        private void c1FG_OwnerDrawCell(object sender, C1.Win.C1FlexGrid.OwnerDrawCellEventArgs e)
        {
            if (e.Col != 1) return;
            
            if ((e.Row == 3) && (c1FG.Rows[e.Row].UserData != null) && (c1FG.Rows[e.Row].UserData.GetType() == typeof(string)) && ((string)c1FG.Rows[e.Row].UserData == "Password"))
            {
                // Replaces each character with an asterisk, so the length of the value stays
                // visible; "secret" is drawn as "******".
                e.Text = new string('*', e.Text.Length);
            }

        } 
    }

}
