/*
 * The partial form class collects program lists from 350x programmers, shows value-range tooltips
 * for grid cells, and turns masked time text into seconds. Get350xInfo reads each programmer row
 * from the table it is given and works out the folder of that programmer's data file. It then
 * opens that file on its own connection and adds one "device;name;program" string per program to
 * the caller's list. ShowToolTiptext350x chooses a tooltip from the analog trace count and the
 * column. StringToTime returns a capped second count, or -32000 when the input cannot be used.
 */
namespace GALMEVIA
{
    using C1.Win.C1FlexGrid;
    using TordeVel;
    using System;
    using System.Collections;
    using System.Data;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    internal partial class ProgramEditor : Form
    {
        /// <summary>
        /// Appends to retList without clearing it, so a caller wanting a fresh list must pass an
        /// empty one. Any exception is logged and shown, and entries added before the failure stay
        /// in the list.
        /// </summary>
        private void Get350xInfo(DatabaseAccess db, ref ArrayList retList)
        {
            string cmdText = "SELECT * FROM Programmgeber350x";
            DataTable outData = null;
            try
            {
                if ((db != null) && db.GetDataTable(ref outData, cmdText, "Programmgeber350x"))
                {
                    DataRow row;
                    int index = 0;
                    while (index < outData.Rows.Count)
                    {
                        string entry = null;
                        row = outData.Rows[index];
                        string name = DBUTILS.GetDbValue("Programmer" + index.ToString(), "Name", row);
                        // Rows whose name is empty open no data file and add nothing, but the
                        // index still advances.
                        if (!string.IsNullOrEmpty(name))
                        {
                            entry = name;
                            short dbValue = DBUTILS.GetDbValue((short) 1, "Nr_Progs", row);
                            string path = DBUTILS.GetDbValue("", "Directory", row);
                            string fileName = DBUTILS.GetDbValue("", "DBFile", row);
                            string device = DBUTILS.GetDbValue("", "Device", row);
                            entry = name + ";" + device;
                            if (fileName != null)
                            {
                                fileName = fileName.Trim();
                            }
                            if (path != null)
                            {
                                path = path.Trim();
                            }
                            // Resolves the data folder from its form: empty uses base dir plus
                            // data dir; ".\Data" with base "C:\App" becomes "C:\App\Data"; a path
                            // containing ":\" is kept as absolute; other text not starting with
                            // "\" is appended to the base dir; a leading "\" path is left
                            // unchanged.
                            if ((path == null) || (path == ""))
                            {
                                path = this.m_ConfigData.CnfData.szBaseDir + @"\" + this.m_ConfigData.CnfData.szDataDir;
                            }
                            else if (path.StartsWith(@".\"))
                            {
                                path = this.m_ConfigData.CnfData.szBaseDir + path.Substring(1);
                            }
                            else if (path.IndexOf(@":\") != -1)
                            {
                                path = path.Trim();
                            }
                            else if (path.Substring(0, 1) != @"\")
                            {
                                path = this.m_ConfigData.CnfData.szBaseDir + @"\" + path;
                            }
                            string progName = "";
                            // Each programmer has its own database, opened here and closed after
                            // its programs are read.
                            DatabaseAccess access = new DatabaseAccess(new DBFILE { FileName = fileName, Path = path, ExecutingAssembly = Application.ExecutablePath, BaseDir = this.m_ConfigData.CnfData.szBaseDir, SubDir = this.m_ConfigData.CnfData.szDataDir }, false, 1, 3, this.m_CultureString, ".cdb");
                            // Only rows with segment number 0 are read, so each program adds
                            // entries only for its segment-0 rows, sorted by name then number.
                            cmdText = "SELECT * FROM Segmente350x WHERE SegmentNr = 0 ORDER BY ProgName,ProgNr";
                            DataTable progTable = null;
                            if (access.GetDataTable(ref progTable, cmdText, "Segmente350x") && (progTable != null))
                            {
                                int progIndex = 0;
                                while (progIndex < progTable.Rows.Count)
                                {
                                    row = progTable.Rows[progIndex];
                                    progName = DBUTILS.GetDbValue(progName, "ProgName", row);
                                    int progNr = DBUTILS.GetDbValue(0, "ProgNr", row);
                                    // Trimming stops padded names from carrying spaces into the
                                    // list entries.
                                    progName = progName.Trim();
                                    entry = name + ";" + device + ";" + progName + ";" + progNr.ToString();
                                    // The stored format is device, name, program name; the program
                                    // number is not part of it.
                                    entry = device + ";" + name + ";" + progName;
                                    retList.Add(entry);
                                    progIndex++;
                                }
                            }
                            if (access != null)
                            {
                                access.CloseDB();
                            }
                        }
                        index++;
                    }
                }
            }
            catch (Exception exception)
            {
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED63) Exception: " + exception.Message);
                this.ShowMessage(exception.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Only rows with index 2 or higher get tooltips, and the columns differ by trace count:
        /// with one trace, 6 is gradient and 4 is target setpoint (A1 range); with two, 9 and 7 (A2
        /// range). The duration argument 0xfa0 keeps each tooltip up for 4000 ms.
        /// </summary>
        private void ShowToolTiptext350x(int row, int col)
        {
            if (row >= 2)
            {
                if (this.m_nAnalogeSpuren == 1)
                {
                    if (col == 6)
                    {
                        this.m_ToolTip.Show("Hier Gradient positiv und negative. \r\n Wird absolut zum Gerät übertragen, da dort nur positiv.\r\n Bereich 0,001 bis 9999,9", this.c1FG, 0xfa0);
                    }
                    else if (col == 4)
                    {
                        this.m_ToolTip.Show("Zielsollwert \r\n" + this.ProgSpuren3504.A1Min.ToString("F", this.nfi) + " .... " + this.ProgSpuren3504.A1Max.ToString("F", this.nfi), this.c1FG, 0xfa0);
                    }
                }
                else if (this.m_nAnalogeSpuren == 2)
                {
                    if (col == 9)
                    {
                        this.m_ToolTip.Show("Hier Gradient positiv und negative. \r\n Wird absolut zum Gerät übertragen, da dort nur positiv.\r\n Bereich 0,001 bis 9999,9", this.c1FG, 0xfa0);
                    }
                    else if (col == 7)
                    {
                        this.m_ToolTip.Show("Zielsollwert \r\n" + this.ProgSpuren3504.A2Min.ToString("F", this.nfi) + " .... " + this.ProgSpuren3504.A2Max.ToString("F", this.nfi), this.c1FG, 0xfa0);
                    }
                }
            }
        }

        private int StringToTime(object objTime, int timeUnits)
        {
            string str;
            int result = -32000;
            int minutePart = 0;
            int secondPart = 0;
            try
            {
                // -32000 is the sentinel for "no time", used for null, non-string, blank, fully
                // masked or too-short input and for parse errors.
                if ((objTime == null) || (objTime.GetType() != typeof(string)))
                {
                    return -32000;
                }
                str = (string) objTime;
                if (((str == null) || (str.Trim() == "")) || (str.Trim() == "___:__:__"))
                {
                    return -32000;
                }
                // Mask underscores become spaces so partly filled text like "_12:05:__" still
                // parses, because Convert.ToInt32 accepts surrounding whitespace and empty fields
                // count as zero.
                string input = str.Replace('_', ' ');
                char[] separator = new char[] { ':' };
                string[] strArray = input.Split(separator);
                // Parts after the third are ignored.
                if (strArray.Length < 3)
                {
                    return -32000;
                }
                if (string.IsNullOrEmpty(strArray[0].Trim()))
                {
                    result = 0;
                }
                else
                {
                    // Hours times 3600 (0xe10) give seconds.
                    result = Convert.ToInt32(strArray[0]) * 0xe10;
                }
                if (string.IsNullOrEmpty(strArray[1].Trim()))
                {
                    minutePart = 0;
                }
                else
                {
                    minutePart = Convert.ToInt32(strArray[1]) * 60;
                }
                if (string.IsNullOrEmpty(strArray[2].Trim()))
                {
                    secondPart = 0;
                }
                else
                {
                    secondPart = Convert.ToInt32(strArray[2]);
                }
                // The ceiling depends on timeUnits: 0 or any unlisted value gives 3276, 1 gives
                // 196602 and 2 gives 11796120. For example, "001:30:15" is 3600+1800+15 = 5415
                // seconds, which becomes 3276 with timeUnits 0 but stays 5415 with timeUnits 1.
                int maxTime = 0xccc;
                if (timeUnits == 0)
                {
                    maxTime = 0xccc;
                }
                else if (timeUnits == 1)
                {
                    maxTime = 196602;
                }
                else if (timeUnits == 2)
                {
                    maxTime = 11796120;
                }
                if ((result + minutePart) + secondPart > maxTime)
                {
                    return maxTime;
                }
                return ((result + minutePart) + secondPart);
            }
            catch (Exception exception)
            {
                // Non-numeric fields make Convert throw; the error is logged and the method falls
                // through to return the sentinel.
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED15) Exception: " + exception.Message);
            }
            return -32000;
        }
    }
}
