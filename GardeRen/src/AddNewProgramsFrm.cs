/*
 * Shows a modal grid dialog for assigning segment values to the analog and digital tracks of
 * several programs, and writes the edited grid back into a DataTable. The constructor sizes the
 * grid from the track, program and segment counts, builds two header rows and can fill in default
 * values. FillGridWithData can then overwrite those cells from existing table rows for one
 * Programmgeber_nr value. ShowDialog(dt, nProgID) opens the form and, only when the user confirms
 * with OK, updates or appends one table row per grid row. All three share the counts stored by the
 * constructor, so the grid's row and column layout must stay as the constructor built it.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using TordeVel;

namespace GardeRen
{
    public partial class AddNewProgramsFrm : Form
    {
        private TordeVel.CONFIG m_cnfData;
        private PELRAVELResources res;
        /// <summary>
        /// Track and program counts from the constructor; FillGridWithData uses them to bound its
        /// loops and table filters, so they must match the grid built here.
        /// </summary>
        private Int16 m_nAnalog;
        private Int16 m_nDigital;
        private Int16 m_nProgs;
        private Int16 m_nSegmente;
        private String m_CultureString = "de";

        public AddNewProgramsFrm(String CultureString, TordeVel.CONFIG cnfData, Int16 nAnalog, Int16 nDigital, Int16 nProgs, Int16 nSegmente, Boolean bEmpty)
        {
            InitializeComponent();

            m_cnfData = cnfData;
            m_CultureString = CultureString;
            m_nAnalog = nAnalog;
            m_nDigital = nDigital;
            m_nProgs = nProgs;
            m_nSegmente = nSegmente;
            this.helpProvider1.HelpNamespace = Application.StartupPath + MSIFILES.HELP(CONSTANTS.GetSwType(), m_CultureString);

            res = new PELRAVELResources(m_CultureString);
            res.ChangeTextInForm(this);

            c1FG1.AllowMerging = C1.Win.C1FlexGrid.AllowMergingEnum.FixedOnly;
            // One data row per track of every program, plus the two fixed header rows; for
            // example, 2 programs with 3 analog and 1 digital tracks give 2*3 + 2*1 + 2 = 10 rows.
            c1FG1.Rows.Count = nProgs * nAnalog + nProgs * nDigital + 2;
            c1FG1.Rows.Fixed = 2;
            // Row 0 holds the same caption in every segment column, so allowing merging there, for
            // fixed cells only, lets those captions join into one header cell.
            c1FG1.Rows[0].AllowMerging = true;

            Int16 nEx = 1;
            // Each segment column covers ten segments, and integer division drops any remainder:
            // 25 segments give 2 columns, and fewer than 10 give none, leaving only the three key
            // columns.
            nEx = (Int16)((Int16)nSegmente / 10);
            c1FG1.Cols.Count = nEx + 3;
            c1FG1.Cols[0].Caption = res.GetString("PROGR_PRGNO");
            c1FG1.Cols[1].Caption = res.GetString("PROGR_TRACKNO");
            c1FG1.Cols[2].Caption = res.GetString("PROGR_TRACKTYPE");

            Int32 nVon = 1;
            Int32 nBis = 10;
            c1FG1.Rows[0].TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.CenterCenter;
            c1FG1.Rows[1].TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.CenterCenter;
            // Row 1 labels each segment column with its range: column 3 gets 1 ... 10, column 4
            // gets 11 ... 20.
            for (int i = 3; i < nEx + 3; i++)
            {
                c1FG1.Cols[i].Caption = res.GetString("PROGR_FBSEGMENTE");

                nBis = 10 * (i-2);
                nVon = nBis - 9;
                c1FG1[1, i] = nVon.ToString() + " ... " + nBis.ToString();
            }

            // Default contents run program by program, analog tracks first, then digital. nStart
            // grows by 10 per row across all programs, and each row's segment cells count up from
            // it, so with two segment columns the first row holds 101, 102 and the second 111,
            // 112.
            if (!bEmpty)
            {
                Int16 nRow = 2;
                Int32 nPG = 0;
                Int16 nStart = 101;
                Int16 nCount = 101;

                for (int j = 0; j < nProgs; j++)
                {
                    nPG = j + 1;

                    for (int i = 0; i < nAnalog && nRow < c1FG1.Rows.Count; i++)
                    {
                        c1FG1[nRow, 0] = nPG.ToString();
                        c1FG1[nRow, 1] = i + 1;
                        c1FG1[nRow, 2] = "A";

                        nCount = nStart;
                        for (int x = 0; x < nEx; x++)
                        {
                            c1FG1[nRow, 3 + x] = nCount;
                            nCount++;
                        }

                        nRow++;
                        nStart += 10;
                    }

                    for (int i = 0; i < nDigital && nRow < c1FG1.Rows.Count; i++)
                    {
                        c1FG1[nRow, 0] = nPG.ToString();
                        c1FG1[nRow, 1] = i + 1;
                        c1FG1[nRow, 2] = "D";

                        nCount = nStart;
                        for (int x = 0; x < nEx; x++)
                        {
                            c1FG1[nRow, 3 + x] = nCount;
                            nCount++;
                        }

                        nRow++;
                        nStart += 10;
                    }
                }
            }

            // The key columns are locked because ShowDialog builds its record lookup from them;
            // only the segment cells stay editable.
            c1FG1.Cols[0].AllowEditing = false;
            c1FG1.Cols[1].AllowEditing = false;
            c1FG1.Cols[2].AllowEditing = false;
            this.c1FG1.AutoResize = true;
            this.c1FG1.AutoSizeCols();
        }

        /// <summary>
        /// Overwrites grid rows from dt for one nProgID, starting at row 2. It writes every
        /// program's analog tracks first and only then every program's digital tracks.
        /// </summary>
        public void FillGridWithData(DataTable dt, Int16 nProgID)
        {
            try
            {
                int nRow = 2;
                DataRow[] dr;
                DataRow row = null;

                // For each program, the matching analog records come back sorted by Spur_Nr and
                // are merged against track numbers 1..m_nAnalog. nArrIndex advances only when a
                // record's Spur_Nr equals the current track y, so a gap in the table yields a
                // placeholder row; for example, records for tracks 1 and 3 fill those rows, while
                // track 2 gets type A and zeros.
                for (int x = 1; x <= m_nProgs; x++)
                {
                    string filter = "Programmgeber_nr = " + nProgID.ToString()
                                  + " AND Programm_Nr = " + x.ToString()
                                  + " AND Spur_Typ='A' AND Spur_Nr > 0 AND Spur_Nr <= " + m_nAnalog.ToString();
                    dr = dt.Select(filter, "Spur_Nr");
                    int nArrIndex = 0;
                    int nSpurNr = 0;

                    for (int y = 1; y <= m_nAnalog; y++)
                    {
                        if (dr.Length > 0 && nArrIndex < dr.Length)
                        {
                            row = dr[nArrIndex];
                            nSpurNr = TordeVel.DBUTILS.GetDbValue((Int16)0, "Spur_Nr", row);
                        }

                        if (nSpurNr == y)
                        {
                            c1FG1[nRow, 0] = TordeVel.DBUTILS.GetDbValue((Int16)0, "Programm_Nr", row);
                            c1FG1[nRow, 1] = TordeVel.DBUTILS.GetDbValue((Int16)0, "Spur_Nr", row);
                            c1FG1[nRow, 2] = TordeVel.DBUTILS.GetDbValue("", "Spur_Typ", row);

                            String sIO = TordeVel.DBUTILS.GetDbValue("", "Dev_Block", row);
                            // Dev_Block is a comma-separated list with one entry per segment
                            // column from column 3 on; extra entries are dropped, and cells beyond
                            // the list's length keep their previous content.
                            String[] sArr = sIO.Split(',');
                            int nEx = 3;
                            foreach (String s in sArr)
                            {
                                if (nEx >= c1FG1.Cols.Count) break;

                                c1FG1[nRow, nEx] = s;
                                nEx++;
                            }
                            nArrIndex++;
                        }
                        else
                        {
                            c1FG1[nRow, 0] = x.ToString();
                            c1FG1[nRow, 1] = y;
                            c1FG1[nRow, 2] = "A";

                            for (int z = 3; z < c1FG1.Cols.Count; z++)
                            {
                                c1FG1[nRow, z] = 0;
                            }
                        }
                        nRow++;
                        if (nRow >= c1FG1.Rows.Count) break;
                    }
                }


                // Same merge as the analog pass, for digital tracks, continuing at the row where
                // the analog pass stopped.
                for (int x = 1; x <= m_nProgs; x++)
                {
                    string filter = "Programmgeber_nr = " + nProgID.ToString()
                                  + " AND Programm_Nr = " + x.ToString()
                                  + " AND Spur_Typ='D' AND Spur_Nr > 0 AND Spur_Nr <= " + m_nDigital.ToString();
                    dr = dt.Select(filter, "Spur_Nr");
                    int nArrIndex = 0;
                    int nSpurNr = 0;

                    for (int y = 1; y <= m_nDigital; y++)
                    {
                        if (dr.Length > 0 && nArrIndex < dr.Length)
                        {
                            row = dr[nArrIndex];
                            nSpurNr = TordeVel.DBUTILS.GetDbValue((Int16)0, "Spur_Nr", row);
                        }

                        if (nSpurNr == y)
                        {
                            c1FG1[nRow, 0] = TordeVel.DBUTILS.GetDbValue((Int16)0, "Programm_Nr", row);
                            c1FG1[nRow, 1] = TordeVel.DBUTILS.GetDbValue((Int16)0, "Spur_Nr", row);
                            c1FG1[nRow, 2] = TordeVel.DBUTILS.GetDbValue("", "Spur_Typ", row);

                            String sIO = TordeVel.DBUTILS.GetDbValue("", "Dev_Block", row);
                            String[] sArr = sIO.Split(',');
                            int nEx = 3;
                            foreach (String s in sArr)
                            {
                                if (nEx >= c1FG1.Cols.Count) break;

                                c1FG1[nRow, nEx] = s;
                                nEx++;
                            }
                            nArrIndex++;
                        }
                        else
                        {
                            c1FG1[nRow, 0] = x.ToString();
                            c1FG1[nRow, 1] = y;
                            c1FG1[nRow, 2] = "D";

                            for (int z = 3; z < c1FG1.Cols.Count; z++)
                            {
                                c1FG1[nRow, z] = 0;
                            }
                        }
                        nRow++;
                        if (nRow >= c1FG1.Rows.Count) break;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is only reported; cells written before it stay in the grid.
                TordeVel.MESSAGE.Exception(ex.Message);
            }
        }

        /// <summary>
        /// Overload of Form.ShowDialog that writes the grid back into dt after the user confirms;
        /// Cancel or a null dt leaves the table untouched.
        /// </summary>
        public DialogResult ShowDialog(DataTable dt, Int16 nProgID)
        {
            DialogResult result;


            try
            {
                result = base.ShowDialog();
                if(result == DialogResult.OK)
                {
                    if (dt != null)
                    {
                        Int16 nProgNr = 0;
                        Int16 nSpurNr = 0;
                        String sSpurTyp = "A";

                        for (int nRow = 2; nRow < this.c1FG1.Rows.Count; nRow++)
                        {
                            nProgNr = Convert.ToInt16(c1FG1[nRow, 0]);
                            nSpurNr = Convert.ToInt16(c1FG1[nRow, 1]);
                            sSpurTyp = Convert.ToString(c1FG1[nRow, 2]);

                            // Finds the existing record by all four key values; when none exists,
                            // a new row is created and added to dt only after all its fields are
                            // set.
                            string filter = "Programmgeber_nr = " + nProgID.ToString()
                                          + " AND Programm_Nr = " + nProgNr.ToString()
                                          + " AND Spur_Nr = " + nSpurNr.ToString()
                                          + " AND Spur_Typ = '" + sSpurTyp + "'";

                            bool bNew = false;
                            DataRow[] dr = dt.Select(filter);
                            DataRow row;
                            if (dr.Length > 0)
                            {
                                row = dr[0];
                            }
                            else
                            {
                                row = dt.NewRow();
                                bNew = true;
                            }

                            row["Programmgeber_nr"] = nProgID;
                            row["Programm_Nr"] = c1FG1[nRow, 0];
                            row["Spur_Nr"] = c1FG1[nRow, 1];
                            row["Spur_Typ"] = c1FG1[nRow, 2];
                            String sNr = "";
                            // Joins the trimmed segment cells back into Dev_Block, the inverse of
                            // the split in FillGridWithData: cells 101 and 102 become 101,102.
                            for (int nEx = 0; nEx+3 < this.c1FG1.Cols.Count; nEx++)
                            {
                                if (!String.IsNullOrEmpty(sNr)) sNr += ",";
                                sNr += Convert.ToString(c1FG1[nRow, 3 + nEx]).Trim();
                            }

                            row["Dev_Block"] = sNr;
                            if (bNew) dt.Rows.Add(row);
                        }
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                // A failure is reported and Cancel is returned, even though dt may already hold
                // rows changed before the error.
                TordeVel.MESSAGE.Exception(ex.Message);
            }
            return DialogResult.Cancel;
        }

    }
}
