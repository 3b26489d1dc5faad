/*
 * Lets the user edit one grid row per analog and digital track of a program generator and, once
 * confirmed, writes those rows back into a DataTable. The constructor localizes the captions,
 * sizes the grid to one header row plus one row per track, and can prefill default rows.
 * FillGridWithData overwrites the rows from table entries of one program number. The ShowDialog
 * overload shows the form modally and, on OK, updates or appends table rows keyed by program
 * number, track number and track type. Callers construct the form, optionally call
 * FillGridWithData, then call ShowDialog(dt, nProgID); exceptions are reported through
 * MESSAGE.Exception.
 */
using System;
using System.Data;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;

using TordeVel;

namespace GardeRen
{
    public partial class AddNewProgTracksFrm : Form
    {
        /// <summary>
        /// Stored here but not read again in this class.
        /// </summary>
        CONFIG m_cnfData;
        MSIResources res;
        private string m_CultureString = "de";
        /// <summary>
        /// Track counts from the constructor; FillGridWithData uses them as its loop bounds, so
        /// they must match the grid sizing done in the constructor.
        /// </summary>
        short m_nAnalog;
        short m_nDigital;
        /// <summary>
        /// Device address written into the placeholder rows that FillGridWithData creates for
        /// missing tracks.
        /// </summary>
        short m_DevAddr;
        
        /// <summary>
        /// With bEmpty true the grid gets its row count but no cell values, which suits a later
        /// FillGridWithData call; with false every track row gets generated defaults.
        /// </summary>
        public AddNewProgTracksFrm(string CultureString, CONFIG cnfData, short nAnalog, short nDigital, short nDevAddr, bool bEmpty)
        {
            InitializeComponent();

            // 12.09.2011
            try
            {
                m_cnfData = cnfData;            // für die Resourcedatein
                m_CultureString = CultureString; // für die Pfadnamen Hilfe

                m_nAnalog = nAnalog;
                m_nDigital = nDigital;
                m_DevAddr = nDevAddr;
                // help

                helpProvider1.HelpNamespace = System.Windows.Forms.Application.StartupPath + MSIFILES.HELP(CONSTANTS.GetSwType(), m_CultureString);

                // The resource object must exist before any caption or form text is read from it
                // below.
                res = new MSIResources(m_CultureString);   // muss wegen der UserControls alleine angelegt werden
                res.ChangeTextInForm(this);                // ab in den container

                // The caption order here fixes the column layout that FillGridWithData and
                // ShowDialog index by number (0 track number, 1 type, 2 name, 3 device address, 4
                // channel, 5 to 9 min, max and the three flags).
                c1FG1.Cols[0].Caption = res.GetString("PROGR_TRACKNO");
                c1FG1.Cols[1].Caption = res.GetString("PROGR_TRACKTYPE");
                c1FG1.Cols[2].Caption = res.GetString("PROGR_TRACKNAME");
                c1FG1.Cols[3].Caption = res.GetString("PROGR_DEVADDR");
                c1FG1.Cols[4].Caption = res.GetString("PROGR_FBNO");
                c1FG1.Cols[5].Caption = res.GetString("PROGR_MINVAL");
                c1FG1.Cols[6].Caption = res.GetString("PROGR_MAXVAL");
                c1FG1.Cols[7].Caption = res.GetString("PROGR_TIME_TRACK1");
                c1FG1.Cols[8].Caption = res.GetString("PROGR_GRAD");
                c1FG1.Cols[9].Caption = res.GetString("PROGR_JUMP");

                // Row 0 is the header, so with 3 analog and 2 digital tracks the grid has 6 rows:
                // 1 to 3 analog, 4 to 5 digital.
                c1FG1.Rows.Count = nAnalog + nDigital + 1;

                if (!bEmpty)
                {
                    int iRow = 1;
                    // The channel number runs on across both loops: with 3 analog tracks they get
                    // 100, 110 and 120, and the first digital track gets 130.
                    short nFeldNo = 100;

                    // iRow is shared with the digital loop, and the bound on Rows.Count stops
                    // writing past the last grid row.
                    for (int iAnaSub = 1; iAnaSub <= nAnalog && iRow < c1FG1.Rows.Count; iRow++, iAnaSub++)
                    {
                        c1FG1[iRow, 0] = iAnaSub.ToString();
                        c1FG1[iRow, 1] = "A";
                        c1FG1[iRow, 2] = "Analog" + iAnaSub.ToString();
                        c1FG1[iRow, 3] = nDevAddr.ToString();
                        c1FG1[iRow, 4] = nFeldNo.ToString();
                        nFeldNo += 10;
                        // Analog defaults are doubles from 0 to 100, while digital rows below get
                        // the integers 0 and 1.
                        c1FG1[iRow, 5] = (double)0.0;
                        c1FG1[iRow, 6] = (double)100.0;
                        c1FG1[iRow, 7] = true;
                        c1FG1[iRow, 8] = true;
                        c1FG1[iRow, 9] = true; 
                    }

                    for (int iDigSub = 1; iDigSub <= nDigital && iRow < c1FG1.Rows.Count; iRow++, iDigSub++)
                    {
                        c1FG1[iRow, 0] = iDigSub.ToString();
                        c1FG1[iRow, 1] = "D";
                        c1FG1[iRow, 2] = "Digital" + iDigSub.ToString();
                        c1FG1[iRow, 3] = nDevAddr.ToString();
                        c1FG1[iRow, 4] = nFeldNo.ToString();
                        nFeldNo += 10;
                        c1FG1[iRow, 5] = 0;
                        c1FG1[iRow, 6] = 1;
                        c1FG1[iRow, 7] = true;
                        c1FG1[iRow, 8] = true;
                        c1FG1[iRow, 9] = true;
                    }
                }
                // Number and type form the key that ShowDialog uses to find the matching table
                // row, so they stay read-only.
                c1FG1.Cols[0].AllowEditing = false;   // seit dem 14.10.2013 bei automatischem
                c1FG1.Cols[1].AllowEditing = false;   // im Einfügemodus hier auch nicht ändern 

                // Set only after the cells are filled, so the column sizing is done with the final
                // contents.
                c1FG1.AutoResize = true;   // ab jetzt settings beachten (war früher vorher gelöscht)   
                c1FG1.AutoSizeCols();
            }
            catch (Exception ex)
            {
                TordeVel.MESSAGE.Exception(ex.Message);
            }
        }

        /// <summary>
        /// Foreign program numbers are removed by the filter and the rest are sorted by Spur_Nr,
        /// then walked in step with the expected numbers 1 to m_nAnalog (then 1 to m_nDigital). A
        /// table row is used only when its Spur_Nr equals the expected number; otherwise a
        /// placeholder row named "?????" is written. Example: analog rows with Spur_Nr 1 and 3 and
        /// m_nAnalog 3 give a match at 1, a placeholder at 2 (the row for 3 waits), and a match at
        /// 3.
        /// </summary>
        public void FillGridWithData(DataTable dt, short nProgID)
        {
            try
            {
                DataRow[] foundRows;
                DataRow row = null;

                // Runs on through both loops, so digital rows start right after the last analog
                // row.
                int iRow = 1 ;

                string filterString = "Programmgeber_nr = " + nProgID.ToString() + "AND Spur_Typ = 'A'";
                foundRows = dt.Select(filterString, "Spur_Nr");
                int rowIdx = 0;
                // Holds the track number of the next unused table row; rowIdx only moves forward
                // on a match.
                int fndSpur = 0;
                for (int iAna = 1; iAna <= m_nAnalog; iAna++)
                {
                    if (foundRows.Length > 0 && rowIdx < foundRows.Length)
                    {
                        row = foundRows[rowIdx];
                        fndSpur = DBUTILS.GetDbValue((short)0, "Spur_Nr", row);
                    }
                    if (fndSpur == iAna)
                    {
                        c1FG1[iRow, 0] = DBUTILS.GetDbValue((short)0, "Spur_Nr", row);
                        c1FG1[iRow, 1] = DBUTILS.GetDbValue("", "Spur_Typ", row);
                        c1FG1[iRow, 2] = DBUTILS.GetDbValue("", "Name", row);
                        c1FG1[iRow, 3] = DBUTILS.GetDbValue((short)0, "Dev_Address", row);
                        c1FG1[iRow, 4] = DBUTILS.GetDbValue((short)0, "Dev_Channel", row);
                        c1FG1[iRow, 5] = DBUTILS.GetDbValue(0.0f, "MinValue", row);
                        c1FG1[iRow, 6] = DBUTILS.GetDbValue(100.0f, "MaxValue", row);
                        c1FG1[iRow, 7] = DBUTILS.GetDbValue(true, "Time_scale", row);
                        c1FG1[iRow, 8] = DBUTILS.GetDbValue(true, "Gradient", row);
                        c1FG1[iRow, 9] = DBUTILS.GetDbValue(true, "Sprung", row);
                        rowIdx++;
                    }
                    else
                    {
                        c1FG1[iRow, 0] = iAna;
                        c1FG1[iRow, 1] = "A";
                        c1FG1[iRow, 2] = "?????";
                        c1FG1[iRow, 3] = m_DevAddr;
                        c1FG1[iRow, 4] = "";
                        c1FG1[iRow, 5] = (double)0.0;
                        c1FG1[iRow, 6] = (double)100.0;
                        c1FG1[iRow, 7] = true;
                        c1FG1[iRow, 8] = true;
                        c1FG1[iRow, 9] = true;
                    }
                    iRow++;
                    // Stops before writing past the last grid row if the grid has fewer rows than
                    // m_nAnalog needs.
                    if( iRow >= c1FG1.Rows.Count)
                    {
                        break;
                    }
                }
                // The same matching is repeated for digital tracks with a fresh row list and
                // index.
                filterString = "Programmgeber_nr = " + nProgID.ToString() + "AND Spur_Typ = 'D'";
                foundRows = dt.Select(filterString, "Spur_Nr");
                rowIdx = 0;
                fndSpur = 0;
                for (int iDig = 1; iDig <= m_nDigital; iDig++)
                {
                    if (foundRows.Length > 0 && rowIdx < foundRows.Length)
                    {
                        row = foundRows[rowIdx];
                        fndSpur = DBUTILS.GetDbValue((short)0, "Spur_Nr", row);
                    }
                    if (fndSpur == iDig)
                    {
                        c1FG1[iRow, 0] = DBUTILS.GetDbValue((short)0, "Spur_Nr", row);
                        c1FG1[iRow, 1] = DBUTILS.GetDbValue("", "Spur_Typ", row);
                        c1FG1[iRow, 2] = DBUTILS.GetDbValue("", "Name", row);
                        c1FG1[iRow, 3] = DBUTILS.GetDbValue((short)0, "Dev_Address", row);
                        c1FG1[iRow, 4] = DBUTILS.GetDbValue((short)0, "Dev_Channel", row);
                        c1FG1[iRow, 5] = DBUTILS.GetDbValue(0.0f, "MinValue", row);
                        c1FG1[iRow, 6] = DBUTILS.GetDbValue(100.0f, "MaxValue", row);
                        c1FG1[iRow, 7] = DBUTILS.GetDbValue(true, "Time_scale", row);
                        c1FG1[iRow, 8] = DBUTILS.GetDbValue(true, "Gradient", row);
                        c1FG1[iRow, 9] = DBUTILS.GetDbValue(true, "Sprung", row);
                        rowIdx++;
                    }
                    else
                    {
                        c1FG1[iRow, 0] = iDig;
                        c1FG1[iRow, 1] = "D";
                        c1FG1[iRow, 2] = "?????";
                        c1FG1[iRow, 3] = m_DevAddr;
                        // Placeholder digital rows get channel 0 and range 0 to 1, while
                        // placeholder analog rows get an empty channel and range 0 to 100.
                        c1FG1[iRow, 4] = 0;
                        c1FG1[iRow, 5] = 0;
                        c1FG1[iRow, 6] = 1;
                        c1FG1[iRow, 7] = true;
                        c1FG1[iRow, 8] = true;
                        c1FG1[iRow, 9] = true;
                    }
                    iRow++;
                    if (iRow >= c1FG1.Rows.Count)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                TordeVel.MESSAGE.Exception(ex.Message);
            }
        }
        /// <summary>
        /// The base dialog runs first and the table is changed only on OK with a non-null table.
        /// Each grid row updates the first table row with the same program number, track number and
        /// type, or becomes a new row.
        /// </summary>
        public DialogResult ShowDialog(DataTable dt, short nProgID /* Progr-Gebernummer*/)
        {
            try
            {
                DialogResult dlgR = base.ShowDialog();
                if (dlgR == DialogResult.OK && dt != null)
                {

                    short nSpur = 0;
                    string csTyp = "A";

                    // Starts at 1 to skip the header row.
                    for (int iRes = 1; iRes < c1FG1.Rows.Count; iRes++)
                    {
                        nSpur = Convert.ToInt16(c1FG1[iRes, 0]);
                        csTyp = Convert.ToString(c1FG1[iRes, 1]);

                        // 13.09.2011 prüfen ob bereits vorhanden
                        string filterString = "Programmgeber_nr = " + nProgID.ToString() +
                                              " AND Spur_Nr = " + nSpur.ToString() +
                                              " AND Spur_Typ = '" + csTyp.Replace("'", "''") + "'";

                        bool bNew = false;
                        DataRow[] foundRows = dt.Select(filterString);
                        DataRow row;
                        if (foundRows.Length > 0)
                        {
                            // Changes apply to the existing DataRow in place; no Add is needed for
                            // it.
                            row = foundRows[0];   // bei mehreren Einträgen nur den ersten ändern
                        }
                        else
                        {
                            row = dt.NewRow();    // ganz neu
                            bNew = true;
                        }
                        // The program number always comes from the argument, not from the grid.
                        row["Programmgeber_nr"] = nProgID;      // ProgramnrID geht immer zu,
                        row["Spur_Nr"] =     c1FG1[iRes, 0];   // die andere auch
                        row["Spur_Typ"] =    c1FG1[iRes, 1];
                        row["Name"] =        c1FG1[iRes, 2];
                        row["Dev_Address"] = c1FG1[iRes, 3];
                        row["Dev_Channel"] = c1FG1[iRes, 4];
                        row["MinValue"] =    c1FG1[iRes, 5];
                        row["MaxValue"] =    c1FG1[iRes, 6];
                        row["Time_scale"] =  c1FG1[iRes, 7];
                        row["Gradient"] =    c1FG1[iRes, 8];
                        row["Sprung"] =      c1FG1[iRes, 9];

                        // Only rows made with NewRow are added to the table.
                        if (bNew)
                        {
                            dt.Rows.Add(row);
                        }
                    }
                }
                return dlgR;
            }
            catch (Exception ex)
            {
                TordeVel.MESSAGE.Exception(ex.Message);
            }
            // Reached only after an exception; rows written before it stay changed in the table.
            return DialogResult.Cancel;   // bei Except
        }

    }
}
