/*
 * Fills the two-column grid c1FG with the program's general settings, one label/value row per
 * setting. The values come from one of two sources: a configuration table read through
 * ProgramConfig, or a CONFIGSERVER object already in memory. Both methods reset the grid and its
 * styles the same way and call MakeGridStylesGeneraldata so the named styles used later exist.
 * They then append rows in a fixed order and style each new row by addressing the last row index,
 * while password and user rows also carry values in UserData. Both methods hand back null; their
 * real output is the filled grid, and exceptions are reported through MESSAGE.Exception instead of
 * being thrown.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using C1.Win.C1FlexGrid;
using C1.Win.C1Chart;

//Interops
using TordeVel;


namespace GardeRen
{
    public partial class ConfigFG
	{
        //*************************************************************************************
        // Show Tabpage Generaldata in FG
        //*************************************************************************************

        public DataTable SetGeneralDataToGrid(String szName)
        {
            // Everything from the grid reset to the final layout runs inside one try. An exception
            // part way through leaves the grid with only the rows added so far and is shown to the
            // user rather than passed to the caller.
            try
            {
                //Initialize Grid
                c1FG.Clear();
                // One row remains after the reset and every setting is appended below it. After
                // each AddToRow, the index Rows.Count - 1 is therefore taken as the row just
                // added; for example, the first setting lands at index 1.
                c1FG.Rows.Count = 1;
                // Two columns with the first one fixed: column 0 holds the caption and column 1
                // the value. That is why every SetCellStyle and GetCellRange below targets column
                // 1.
                c1FG.Cols.Count = 2;
                c1FG.Cols.Fixed = 1;

                // Styles.Normal is the base style the other styles build on. Horizontal borders,
                // left-centred text and no wrapping therefore apply to every cell unless a named
                // style overrides them.
                CellStyle csNormalCell = c1FG.Styles.Normal;
                csNormalCell.Border.Direction = BorderDirEnum.Horizontal;
                csNormalCell.TextAlign = TextAlignEnum.LeftCenter;
                csNormalCell.WordWrap = false;

                CellStyle csDataCell = c1FG.Styles.Add("Data");
                csDataCell.BackColor = SystemColors.Window;
                csDataCell.ForeColor = SystemColors.InfoText;

                // Must run before any row is styled, because the calls below fetch styles by name,
                // such as c1FG.Styles["ServerType"] and c1FG.Styles["Password"].
                MakeGridStylesGeneraldata();

                c1FG.AllowResizing = AllowResizingEnum.Columns;
                c1FG.SelectionMode = SelectionModeEnum.Row;

                ProgramConfig pwConfig = new ProgramConfig();
                // The path passed to Open depends on CONSTANTS.GetSwType(). If Open returns false,
                // the grid keeps only its first row, and AutoSizeCols and ShowButtons are skipped.
                if (pwConfig.Open(MSIFILES.CONFIG( CONSTANTS.GetSwType() )))
                {
                    DataTable dataTable = pwConfig.GetConfiguration();
                    if (dataTable != null)
                    {
                        DataRow row = null;
                        // Only the first row of the table is used, and every call below receives
                        // this same DataRow. An empty table makes Rows[0] throw; the catch reports
                        // it, leaving the grid reset but without setting rows.
                        row = dataTable.Rows[0];

                        AddToRow(res.GetString("LBL_SERVERTYPE"), "Servertype", "", row, true);
                        // Each style assignment follows its AddToRow so that the style lands on
                        // the value cell of the newly appended row. Moving it before AddToRow
                        // would restyle the previous setting instead.
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["ServerType"]);

                        AddToRow(res.GetString("LBL_TESTMODE"), "Testmode", "", row, true);
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["TESTMODE"]);
                        // Called after SetCellStyle on the same value cell. The same pair of calls
                        // recurs for database format, history mode and the four password-level
                        // rows.
                        SetCellToCombolistItem(c1FG.Rows.Count - 1, 1);

                        AddToRow(res.GetString("LBL_DEFAULTLOCALE"), "DefaultLocale", "", row, true);
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Locale"]);

                        AddToRow(res.GetString("LBL_LOCALE2"), "Locale2", "", row, true);
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Locale"]);

                        AddToRow(res.GetString("LBL_LOCALE3"), "Locale3", "", row, true);
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Locale"]);

                        AddToRow(res.GetString("LBL_LOCALE4"), "Locale4", "", row, true);
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Locale"]);

                        AddToRow(res.GetString("LBL_SEPARATOR"), "HierachieSeparator", "", row, true);
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Separator"]);

                        AddToRow(res.GetString("HIS_FORMAT"), "DbFormat", "", row, true);
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["DBFORMAT"]);
                        SetCellToCombolistItem(c1FG.Rows.Count - 1, 1);

                        AddToRow(res.GetString("HIS_Mode"), "HisMode", "", row, true);
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["HISMODE"]);
                        SetCellToCombolistItem(c1FG.Rows.Count - 1, 1);

                        AddToRow(res.GetString("LBL_READOPTI"), "OptReadModbus", "", row, true);

                        // Four rows share the DebugMode key and differ only in the last argument:
                        // 1, 2, 4 and 8, each a single distinct bit. For a stored value of 5
                        // (binary 0101), bits 1 and 4 are set and bits 2 and 8 are clear.
                        AddBooleanRow(res.GetString("LBL_DBGERROR"), "DebugMode", row, 1);
                        AddBooleanRow(res.GetString("LBL_DBGDEBUG"), "DebugMode", row, 2);
                        AddBooleanRow(res.GetString("LBL_DBGINFO"), "DebugMode", row, 4);
                        AddBooleanRow(res.GetString("LBL_DBGWARNING"), "DebugMode", row, 8);

                        AddToRow(res.GetString("LBL_DEBUGFILE"), "DebugFileName", "", row, true);
                        AddToRow(res.GetString("LBL_APPEND"), "AppendToDebugFile", "", row, true);

                        AddToRow(res.GetString("LBL_SLEEPAFTERREAD"), "SleepAfterRead", "", row, true);
                        AddToRow(res.GetString("LBL_DEVICERETRYTIME"), "DeviceRetryTime", "", row, true);

                        AddToRow(res.GetString("LBL_DISABLEHIRESCLOCK"), "DisableHighResClock", "", row, true);

                        AddToRow(res.GetString("LBL_TESTITEMDELAY"), "TestmodeItemDelay", "", row, true);

                        AddToRow(res.GetString("LBL_STARTAPPL"), "StartApplication", "", row, true);

                        AddToRow(res.GetString("LBL_SQLSERVER"), "SQLServer", "", row, true);

                        AddToRow(res.GetString("LBL_SQLSECURITY"), "SQLSecurity", "", row, true);

                        AddToRow(res.GetString("LBL_SQLINSTANCE"), "SQLUserInstance", "", row, true);

                        AddToRow(res.GetString("LBL_SQLTIMEOUT"), "SQLTimeout", "", row, true);

                        AddToRow(res.GetString("LBL_PWSENDVAL"), "SendVal", "", row, true);
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Password"]);
                        SetCellToCombolistItem(c1FG.Rows.Count - 1, 1);

                        AddToRow(res.GetString("LBL_PWALARMACK"), "AlarmAck", "", row, true);
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Password"]);
                        SetCellToCombolistItem(c1FG.Rows.Count - 1, 1);

                        AddToRow(res.GetString("LBL_PWCONFIG"), "Config", "", row, true);
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Password"]);
                        SetCellToCombolistItem(c1FG.Rows.Count - 1, 1);

                        AddToRow(res.GetString("LBL_PWEXIT"), "Exit", "", row, true);
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Password"]);
                        SetCellToCombolistItem(c1FG.Rows.Count - 1, 1);

                        // Unlike the in-memory overload, these user rows get no special style;
                        // the password rows get the hidden password style and a copy in UserData.
                        AddToRow(res.GetString("PW_USER1"), "User1", "", row, true);
                        // For each password row, the value AddToRow just placed in the cell is
                        // copied into the cell range's UserData, and the row itself is tagged with
                        // the string "Password". Code that reads the grid can then tell password
                        // rows apart and still find the stored value while the PasswordUser style
                        // formats the cell.
                        AddToRow(res.GetString("PW_PASSW1"), "PW_User1", "", row, true);
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["PasswordUser"]);
                        CellRange crCell = c1FG.GetCellRange(c1FG.Rows.Count - 1, 1);
                        crCell.UserData = c1FG[c1FG.Rows.Count - 1, 1];
                        c1FG.Rows[c1FG.Rows.Count - 1].UserData = "Password";

                        AddToRow(res.GetString("PW_USER2"), "User2", "", row, true);
                        AddToRow(res.GetString("PW_PASSW2"), "PW_User2", "", row, true);
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["PasswordUser"]);
                        crCell = c1FG.GetCellRange(c1FG.Rows.Count - 1, 1);
                        crCell.UserData = c1FG[c1FG.Rows.Count - 1, 1];
                        c1FG.Rows[c1FG.Rows.Count - 1].UserData = "Password";

                        AddToRow(res.GetString("PW_USER3"), "User3", "", row, true);
                        AddToRow(res.GetString("PW_PASSW3"), "PW_User3", "", row, true);
                        c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["PasswordUser"]);
                        crCell = c1FG.GetCellRange(c1FG.Rows.Count - 1, 1);
                        crCell.UserData = c1FG[c1FG.Rows.Count - 1, 1];
                        c1FG.Rows[c1FG.Rows.Count - 1].UserData = "Password";

                        AddToRow(res.GetString("LBL_SHOW_MENU"), "MenuVisible", "", row, true);
                        AddToRow(res.GetString("LBL_SHOW_TOOLSTRIP"), "ToolStripVisible", "", row, true);
                    }

                    // Runs whenever the configuration opened, even if GetConfiguration returned
                    // null, so the columns are sized to whatever rows exist at that point.
                    c1FG.AutoSizeCols();
                    // ShowButtons.Always draws cell buttons, such as drop-down arrows, in every
                    // cell that has one, not only in the current cell.
                    c1FG.ShowButtons = ShowButtonsEnum.Always;
                }
            }
            catch (Exception inner)
            {
                // Only the message text is passed on; the exception type and stack trace are not.
                MESSAGE.Exception(inner.Message);
            }

            // Reached both on success and after a caught exception, so callers always receive null
            // and must read the result from c1FG.
            return null;
        }

        //*************************************************************************************
        // Show Tabpage Generaldata in FG
        //*************************************************************************************

        public DataTable SetGeneralDataToGrid(CONFIGSERVER cnfConfig)
        {
            // Performs the same grid reset and styling as the file-based version, but every value
            // comes from cnfConfig, so there is no file to open and no early exit. A null
            // cnfConfig makes the first property access throw after the grid has been reset, and
            // the catch below reports it.
            try
            {
                //Initialize Grid
                c1FG.Clear();
                c1FG.Rows.Count = 1;
                c1FG.Cols.Count = 2;
                c1FG.Cols.Fixed = 1;

                CellStyle csNormalCell = c1FG.Styles.Normal;
                csNormalCell.Border.Direction = BorderDirEnum.Horizontal;
                csNormalCell.TextAlign = TextAlignEnum.LeftCenter;
                csNormalCell.WordWrap = false;

                CellStyle csDataCell = c1FG.Styles.Add("Data");
                csDataCell.BackColor = SystemColors.Window;
                csDataCell.ForeColor = SystemColors.InfoText;

                MakeGridStylesGeneraldata();

                c1FG.AllowResizing = AllowResizingEnum.Columns;
                c1FG.SelectionMode = SelectionModeEnum.Row;

                // Rows appear in the same order and with the same keys as in the file-based
                // version, so the grid layout does not depend on which source supplied the values.
                AddToRow(res.GetString("LBL_SERVERTYPE"), "Servertype", "", cnfConfig.OPCServerType, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["ServerType"]);

                AddToRow(res.GetString("LBL_TESTMODE"), "Testmode", "", cnfConfig.Testmode, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["TESTMODE"]);
                SetCellToCombolistItem(c1FG.Rows.Count - 1, 1);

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

                AddToRow(res.GetString("HIS_FORMAT"), "DbFormat", "", cnfConfig.DbFormat, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["DBFORMAT"]);
                SetCellToCombolistItem(c1FG.Rows.Count - 1, 1);

                AddToRow(res.GetString("HIS_Mode"), "HisMode", "", cnfConfig.HisMode, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["HISMODE"]);
                SetCellToCombolistItem(c1FG.Rows.Count - 1, 1);

                AddToRow(res.GetString("LBL_READOPTI"), "OptReadModbus", "", cnfConfig.ReadOptimationModbus, true);

                // The same four bit values, 1, 2, 4 and 8, are paired with DebugOutputMode. For a
                // value of 12 (binary 1100), bits 4 and 8 are set and bits 1 and 2 are clear.
                AddBooleanRow(res.GetString("LBL_DBGERROR"), "DebugMode", cnfConfig.DebugOutputMode, 1);
                AddBooleanRow(res.GetString("LBL_DBGDEBUG"), "DebugMode", cnfConfig.DebugOutputMode, 2);
                AddBooleanRow(res.GetString("LBL_DBGINFO"), "DebugMode", cnfConfig.DebugOutputMode, 4);
                AddBooleanRow(res.GetString("LBL_DBGWARNING"), "DebugMode", cnfConfig.DebugOutputMode, 8);

                AddToRow(res.GetString("LBL_DEBUGFILE"), "DebugFileName", "", cnfConfig.DebugFileName, true);
                AddToRow(res.GetString("LBL_APPEND"), "AppendToDebugFile", "", cnfConfig.AppendToDebugFile, true);

                AddToRow(res.GetString("LBL_SLEEPAFTERREAD"), "SleepAfterRead", "", cnfConfig.SleepAfterRead, true);
                AddToRow(res.GetString("LBL_DEVICERETRYTIME"), "DeviceRetryTime", "", cnfConfig.DeviceRetryTime, true);

                AddToRow(res.GetString("LBL_DISABLEHIRESCLOCK"), "DisableHighResClock", "", cnfConfig.DisableHighResClock, true);

                AddToRow(res.GetString("LBL_TESTITEMDELAY"), "TestmodeItemDelay", "", cnfConfig.TestModeDelay, true);

                AddToRow(res.GetString("LBL_STARTAPPL"), "StartApplication", "", cnfConfig.StartupApplication, true);

                AddToRow(res.GetString("LBL_SQLSERVER"), "SQLServer", "", cnfConfig.SqlServer, true);

                AddToRow(res.GetString("LBL_SQLSECURITY"), "SQLSecurity", "", cnfConfig.SqlSecurity, true);

                AddToRow(res.GetString("LBL_SQLINSTANCE"), "SQLUserInstance", "", cnfConfig.SqlUserInstance, true);

                AddToRow(res.GetString("LBL_SQLTIMEOUT"), "SQLTimeout", "", cnfConfig.SqlTimeout, true);

                // The four password-level values are cast to Int32 before being passed on, so the
                // value cell receives a number rather than the property's own type.
                AddToRow(res.GetString("LBL_PWSENDVAL"), "SendVal", "", (Int32)cnfConfig.SendVal, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Password"]);
                SetCellToCombolistItem(c1FG.Rows.Count - 1, 1);

                AddToRow(res.GetString("LBL_PWALARMACK"), "AlarmAck", "", (Int32)cnfConfig.AlarmAck, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Password"]);
                SetCellToCombolistItem(c1FG.Rows.Count - 1, 1);

                AddToRow(res.GetString("LBL_PWCONFIG"), "Config", "", (Int32)cnfConfig.Config, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Password"]);
                SetCellToCombolistItem(c1FG.Rows.Count - 1, 1);

                AddToRow(res.GetString("LBL_PWEXIT"), "Exit", "", (Int32)cnfConfig.Exit, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["Password"]);
                SetCellToCombolistItem(c1FG.Rows.Count - 1, 1);

                //Added for DotNet, PELRAVELLine command access
                AddToRow(res.GetString("PW_USER1"), "User1", "", (String)cnfConfig.User1, true);
                // Unlike the file-based version, each user row here gets the PelravelUser style,
                // and its cell range keeps the user name from cnfConfig in UserData.
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["PelravelUser"]);
                CellRange crCell = c1FG.GetCellRange(c1FG.Rows.Count - 1, 1);
                crCell.UserData = (String)cnfConfig.User1;

                AddToRow(res.GetString("PW_PASSW1"), "PW_User1", "", (String)cnfConfig.PW_User1, true);

                //Verstecktes Passwort
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["PasswordUser"]);
                crCell = c1FG.GetCellRange(c1FG.Rows.Count - 1, 1);
                // UserData receives the password straight from cnfConfig rather than from the grid
                // cell. The row is tagged "Password" as in the file-based version, so both sources
                // mark password rows the same way.
                crCell.UserData = (String)cnfConfig.PW_User1;
                c1FG.Rows[c1FG.Rows.Count - 1].UserData = "Password";

                AddToRow(res.GetString("PW_USER2"), "User2", "", (String)cnfConfig.User2, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["PelravelUser"]);
                crCell = c1FG.GetCellRange(c1FG.Rows.Count - 1, 1);
                crCell.UserData = (String)cnfConfig.User2;

                AddToRow(res.GetString("PW_PASSW2"), "PW_User2", "", (String)cnfConfig.PW_User2, true);

                //Verstecktes Passwort
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["PasswordUser"]);
                crCell = c1FG.GetCellRange(c1FG.Rows.Count - 1, 1);
                crCell.UserData = (String)cnfConfig.PW_User2;
                c1FG.Rows[c1FG.Rows.Count - 1].UserData = "Password";

                AddToRow(res.GetString("PW_USER3"), "User3", "", (String)cnfConfig.User3, true);
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["PelravelUser"]);
                crCell = c1FG.GetCellRange(c1FG.Rows.Count - 1, 1);
                crCell.UserData = (String)cnfConfig.User3;

                AddToRow(res.GetString("PW_PASSW3"), "PW_User3", "", (String)cnfConfig.PW_User3, true);

                //Verstecktes Passwort
                c1FG.SetCellStyle(c1FG.Rows.Count - 1, 1, c1FG.Styles["PasswordUser"]);
                crCell = c1FG.GetCellRange(c1FG.Rows.Count - 1, 1);
                crCell.UserData = (String)cnfConfig.PW_User3;
                c1FG.Rows[c1FG.Rows.Count - 1].UserData = "Password";

                //Added for DotNet, PELRAVELLine Menu and ToolStrip visible
                AddToRow(res.GetString("LBL_SHOW_MENU"), "MenuVisible", "", cnfConfig.MenuVisible, true);
                // These are the last rows added, so AutoSizeCols below sizes the columns with
                // every setting present.
                AddToRow(res.GetString("LBL_SHOW_TOOLSTRIP"), "ToolStripVisible", "", cnfConfig.ToolStripVisible, true);

                c1FG.AutoSizeCols();
                c1FG.ShowButtons = ShowButtonsEnum.Always;
            }
            catch (Exception inner)
            {
                // Reported the same way as in the file-based version. The grid keeps the rows
                // added before the failure, and the method falls through to return null.
                MESSAGE.Exception(inner.Message);
            }

            // As in the file-based version, null is returned on every path; the caller's result is
            // the grid contents.
            return null;
        }
    }
}
