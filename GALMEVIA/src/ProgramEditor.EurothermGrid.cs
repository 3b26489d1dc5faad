/*
 * Builds the segment-editor grid c1FG for the two controller program layouts, one method per
 * layout. Each method sizes the grid from its segment array and fills the two header rows with
 * localized captions and analogue trace titles. It marks the first segment row with per-cell
 * styles and edit flags, then adds eight check-box columns for digital tracks. State lives in the
 * form's fields (m_AnzSegmente, trace counts, the ProgSpuren/ProgPara objects), and the styles it
 * names must come from MakeCellStylesEurotherm, which each method calls before using them. Errors
 * are logged and shown, and the grid may then be left partly built.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using C1.Win.C1Chart;
using C1.Win.C1FlexGrid;
using TordeVel;
namespace GALMEVIA
{
    internal partial class ProgramEditor : Form
    {
        #region methods
        /// <summary>
        /// Lays out the grid for the 3504 program: column 0 holds segment numbers, analogue columns
        /// run from 2 to USERVAL_COL, and eight digital columns follow.
        /// </summary>
        private void MakeEditorGrid3504()
        {
            try
            {
                // The segment count is cast to short and drives the row count below.
                m_AnzSegmente = (short)SegmSpuren3504.Length;
                //Size
                //controller
                c1FG.Clear();
                // Rows 0 and 1 are headers and each segment gets one row, so 5 segments give 7
                // rows.
                c1FG.Rows.Count = 2 + m_AnzSegmente;
                // USERVAL_COL is the last analogue column, and eight digital columns plus one make
                // index USERVAL_COL + 8 the last valid one.
                c1FG.Cols.Count = USERVAL_COL + (8) + 1;
                // Row 0 allows merging, so neighbouring header cells given the same trace title
                // below can show as one caption.
                c1FG.Rows[0].AllowMerging = true;
                c1FG.AutoResize = true; ;
                c1FG.ShowButtons = ShowButtonsEnum.Selected;

                // Create cell styles, some depending on the values of the spingboxes
                MakeCellStylesEurotherm(ProgSpuren3504.NoDecs);
                c1FG.Rows[1].Style = c1FG.Styles["FG_Blue"];
                c1FG.Rows[0].Style = c1FG.Styles["CenterAlign"];
                // Row 0 is made twice its displayed height.
                c1FG.Rows[0].Height = 2 * c1FG.Rows[0].HeightDisplay;
                c1FG.Rows[2].Style = c1FG.Styles["CenterAlign"];
                c1FG.Cols[2].Style = c1FG.Styles["FG_Blue"];

                MaskedTextBox myMTB = new MaskedTextBox();
                // The time column editor takes a three-digit field and two two-digit fields,
                // separated by colons.
                myMTB.Mask = "000:00:00";

                for (int i = 2; i < c1FG.Rows.Count; i++)
                {
                    // The first segment row is labelled 0, so row i shows segment i - 2.
                    c1FG[i, 0] = (i - 2).ToString();
                }

                c1FG[1, 0] = m_Res.GetString("PE_SEGM");
                c1FG[1, 1] = m_Res.GetString("PE_TOTAL");

                int offset = 0;
                // Row 2 is skipped here because its column styles are set one by one through cell
                // ranges further down.
                for (int i = 3; i < c1FG.Rows.Count; i++)
                {
                    c1FG.SetCellStyle(i, 3 + offset, "SegmentType");
                }

                //1 or n analogue? 
                if (m_nAnalogeSpuren == 1)
                {
                    //select analogue trace for trace 1
                    string sDescr = ProgSpuren3504.A1Title;
                    // With one analogue trace, every analogue header cell gets the same title so
                    // row 0 can merge across them.
                    c1FG[0, 3 + offset] = c1FG[0, 2 + offset] = c1FG[0, 4 + offset] =
                    c1FG[0, 5 + offset] = c1FG[0, 7 + offset] = c1FG[0, 8 + offset] =
                    c1FG[0, GBSEGM_COL + offset] = c1FG[0, GBCYCLES_COL + offset] =
                    c1FG[0, ENDTYPE_COL + offset] = c1FG[0, USERVAL_COL + offset] =
                    c1FG[0, 6 + offset] = c1FG[0, 9 + offset] = sDescr;
                }
                else if (m_nAnalogeSpuren > 1)
                {
                    // 2 ana traces
                    string sDescr = ProgSpuren3504.A1Title;
                    // With two traces, each trace titles only its own set-value and holdback
                    // columns. With zero traces neither branch runs, and row 0 stays blank over
                    // the analogue columns.
                    c1FG[0, 4 + offset] = c1FG[0, 5 + offset] = sDescr;

                    sDescr = ProgSpuren3504.A2Title;
                    c1FG[0, 7 + offset] = c1FG[0, 8 + offset] = sDescr;
                }
                c1FG[1, 2 + offset] = m_Res.GetString("PE_SEGTYPE");
                c1FG[1, 3 + offset] = m_Res.GetString("PE_TIME");
                c1FG[1, 4 + offset] = m_Res.GetString("PE_SETVAL");
                c1FG[1, 5 + offset] = m_Res.GetString("PE_ET_HOLDBACK");
                c1FG[1, 7 + offset] = m_Res.GetString("PE_SETVAL");
                c1FG[1, 8 + offset] = m_Res.GetString("PE_ET_HOLDBACK");
                c1FG[1, GBSEGM_COL + offset] = m_Res.GetString("PE_ET_GOBACKSEG");
                c1FG[1, GBCYCLES_COL + offset] = m_Res.GetString("PE_ET_GOBACKCYC");
                c1FG[1, ENDTYPE_COL + offset] = m_Res.GetString("PE_ET_ENDTYPE");
                c1FG[1, USERVAL_COL + offset] = m_Res.GetString("PE_ET_USERVAL");
                c1FG[1, 6 + offset] = m_Res.GetString("PE_GRAD");
                c1FG[1, 9 + offset] = m_Res.GetString("PE_GRAD");
                // RampUnits 0, 1 and 2 choose seconds, minutes or hours, and any other value keeps
                // the per-minute default.
                string sTitleS = "[.../min]";
                if (ProgPara3504.RampUnits == 0) sTitleS = "[.../s]";
                if (ProgPara3504.RampUnits == 1) sTitleS = "[.../min]";
                if (ProgPara3504.RampUnits == 2) sTitleS = "[.../h]";
                // The unit text goes into the gradient cells of row 2, which are greyed and marked
                // not editable further down.
                c1FG[2, 6 + offset] = sTitleS;
                c1FG[2, 9 + offset] = sTitleS;

                // create cellranges for celltypes and assign to the cells of concern
                CellRange crs;
                //SegType
                crs = c1FG.GetCellRange(2, 2 + offset, 2, 2 + offset);
                // UserData on each range records whether the cells may be edited, using DO_EDIT or
                // DONT_EDIT.
                crs.Style = c1FG.Styles["SegmentType"];
                crs.UserData = DO_EDIT;
                //EndType
                crs = c1FG.GetCellRange(2, ENDTYPE_COL + offset, 2, ENDTYPE_COL + offset);
                crs.Style = c1FG.Styles["EndType"];
                crs.UserData = DONT_EDIT;
                //HoldBack
                crs = c1FG.GetCellRange(2, 5 + offset, 2, 5 + offset);
                crs.Style = c1FG.Styles["HoldBack"];
                crs.UserData = DONT_EDIT;
                //HoldBack2
                crs = c1FG.GetCellRange(2, 8 + offset, 2, 8 + offset);
                crs.Style = c1FG.Styles["HoldBack"];
                crs.UserData = DONT_EDIT;
                //Inactive
                crs = c1FG.GetCellRange(2, 2 + offset, c1FG.Rows.Count - 1, 2 + offset);
                // This range covers column 2 from row 2 to the last segment row.
                crs.Style = c1FG.Styles["Grey"];
                crs.UserData = DONT_EDIT;
                crs = c1FG.GetCellRange(2, 6 + offset, 2, 6 + offset);
                crs.Style = c1FG.Styles["Grey"];
                crs.UserData = DONT_EDIT;
                crs = c1FG.GetCellRange(2, 9 + offset, 2, 9 + offset);
                crs.Style = c1FG.Styles["Grey"];
                crs.UserData = DONT_EDIT;

                c1FG.Cols[3 + offset].Editor = myMTB;
                // After this shift, 1 + offset points at the first digital column, USERVAL_COL +
                // 1.
                offset += USERVAL_COL;

                //and digital traces ?
                for (int j = 0; j < 8; j++)
                {
                    // Every digital column gets the same row 0 caption so the eight can merge,
                    // while row 1 carries each track's own title.
                    c1FG[0, 1 + offset] = GetDTrackTitle3504(0);
                    c1FG[1, 1 + offset] = GetDTrackTitle3504(j + 1);
                    for (int i = 2; i < c1FG.Rows.Count; i++)
                    {
                        // With no digital traces the column is hidden rather than given check
                        // boxes. If there are no segment rows, this loop never runs and neither
                        // happens.
                        if (m_nDigitaleSpuren > 0)
                        {
                            c1FG.SetCellCheck(i, 1 + offset, CheckEnum.Unchecked);
                        }
                        else
                            c1FG.Cols[1 + offset].Visible = false;
                    }

                    // A track titled NC (surrounding spaces ignored) has its column hidden even
                    // when digital traces exist.
                    if (GetDTrackTitle3504(j + 1).Trim() == "NC")
                        c1FG.Cols[1 + offset].Visible = false;
                    offset += 1;
                }
                // Columns 7 to 9 are the second trace's set value, holdback and gradient. They use
                // absolute indices, matching the analogue offset of 0.
                if (m_nAnalogeSpuren < 2)
                {
                    c1FG.Cols[7].Visible = false;
                    c1FG.Cols[8].Visible = false;
                    c1FG.Cols[9].Visible = false;
                }
                c1FG.AutoResize = true; ;
                // Column widths are fitted only after all captions are written, so the header text
                // counts in the width.
                c1FG.AutoSizeCols();
            }
            catch (Exception ex)
            {
                // Any exception stops the layout where it happened, and it is logged and shown to
                // the user.
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED12_1) Exception: " + ex.Message);
                ShowMessage (ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        /// <summary>
        /// Lays out the grid for the 2404 program with one analogue trace: columns 2 to 7 hold
        /// segment type, time, set value, holdback, gradient and end type, and digital columns
        /// follow.
        /// </summary>
        private void MakeEditorGrid2404()
        {
            try
            {
                m_AnzSegmente = (short)SegmSpuren2404.Length;
                //Size
                //controller
                c1FG.Clear();
                // As in the 3504 layout, two header rows come first and segment i sits in row i +
                // 2.
                c1FG.Rows.Count = 2 + m_AnzSegmente;
                // A fixed 16 columns: the analogue block and the eight digital columns must fit in
                // this.
                c1FG.Cols.Count = 7 + 7 + 2;
                c1FG.Rows[0].AllowMerging = true;
                c1FG.AutoResize = true; ;
                c1FG.ShowButtons = ShowButtonsEnum.Selected;

                // Create cell styles, some depending on the values of the spingboxes
                MakeCellStylesEurotherm(ProgSpuren3504.NoDecs);
                c1FG.Rows[1].Style = c1FG.Styles["FG_Blue"];
                c1FG.Rows[0].Style = c1FG.Styles["CenterAlign"];
                c1FG.Rows[0].Height = 2 * c1FG.Rows[0].HeightDisplay;
                c1FG.Rows[2].Style = c1FG.Styles["CenterAlign"];
                c1FG.Cols[2].Style = c1FG.Styles["FG_Blue"];

                MaskedTextBox myMTB = new MaskedTextBox();
                myMTB.Mask = "000:00:00";

                for (int i = 2; i < c1FG.Rows.Count; i++)
                {
                    c1FG[i, 0] = (i - 2).ToString();
                }

                c1FG[1, 0] = m_Res.GetString("PE_SEGM");
                c1FG[1, 1] = m_Res.GetString("PE_TOTAL");

                int offset = 0;
                for (int i = 3; i < c1FG.Rows.Count; i++)
                {
                    // This uses the 240x segment type style, which MakeCellStylesEurotherm must
                    // have created.
                    c1FG.SetCellStyle(i, 3 + offset, "SegmentType240x");
                }

                //1 or n analogue? 
                if (m_nAnalogeSpuren == 1)
                {
                    //select analogue trace for trace 1
                    string sDescr = ProgSpuren3504.A1Title;
                    // Only a single analogue trace gets a shared row 0 title, and other counts
                    // leave those cells blank.
                    c1FG[0, 3 + offset] = c1FG[0, 2 + offset] = c1FG[0, 4 + offset] =
                    c1FG[0, 5 + offset] = c1FG[0, 6 + offset] = c1FG[0, 7 + offset] = sDescr;
                }
                c1FG[1, 2 + offset] = m_Res.GetString("PE_SEGTYPE");
                c1FG[1, 3 + offset] = m_Res.GetString("PE_TIME");
                c1FG[1, 4 + offset] = m_Res.GetString("PE_SETVAL");
                c1FG[1, 5 + offset] = m_Res.GetString("PE_ET_HOLDBACK");
                c1FG[1, 7 + offset] = m_Res.GetString("PE_ET_ENDTYPE");
                c1FG[1, 6 + offset] = m_Res.GetString("PE_GRAD");

                string sTitle = "[.../min]";
                // rmPU 0, 1 and 2 choose seconds, minutes or hours, and other values keep per
                // minute.
                if (ProgPara2404.rmPU == 0) sTitle = "[.../s]";
                if (ProgPara2404.rmPU == 1) sTitle = "[.../min]";
                if (ProgPara2404.rmPU == 2) sTitle = "[.../h]";
                c1FG[2, 6 + offset] = sTitle;

                // create cellranges for celltypes and assign to the cells of concern
                CellRange cr;
                //SegType
                cr = c1FG.GetCellRange(2, 2 + offset, 2, 2 + offset);
                cr.Style = c1FG.Styles["SegmentType240x"];
                cr.UserData = DO_EDIT;
                //EndType
                cr = c1FG.GetCellRange(2, 7 + offset, 2, 7 + offset);
                // The end type cell of the first segment row gets the 240x end type style and is
                // not editable.
                cr.Style = c1FG.Styles["EndType240x"];
                cr.UserData = DONT_EDIT;
                //HoldBack
                cr = c1FG.GetCellRange(2, 5 + offset, 2, 5 + offset);
                cr.Style = c1FG.Styles["HoldBack"];
                cr.UserData = DONT_EDIT;
                //Inactive
                cr = c1FG.GetCellRange(2, 2 + offset, c1FG.Rows.Count - 1, 2 + offset);
                cr.Style = c1FG.Styles["Grey"];
                cr.UserData = DONT_EDIT;
                cr = c1FG.GetCellRange(2, 6 + offset, 2, 6 + offset);
                cr.Style = c1FG.Styles["Grey"];
                cr.UserData = DONT_EDIT;

                c1FG.Cols[3 + offset].Editor = myMTB;
                // The digital columns start right after SEG240X.ENDTYPE, so the eight of them fit
                // the 16 columns only if that value is at most 7. A larger value makes the column
                // index run past the end and end in the catch block.
                offset += SEG240X.ENDTYPE;

                //and digital traces ?
                for (int j = 0; j < 8; j++)
                {
                    // The digital track titles come from the same 3504 lookup as in the other
                    // layout.
                    c1FG[0, 1 + offset] = GetDTrackTitle3504(0);
                    c1FG[1, 1 + offset] = GetDTrackTitle3504(j + 1);
                    for (int i = 2; i < c1FG.Rows.Count; i++)
                    {
                        // With no digital traces the column is hidden, and when there are no
                        // segment rows this branch is never reached.
                        if (m_nDigitaleSpuren > 0)
                        {
                            c1FG.SetCellCheck(i, 1 + offset, CheckEnum.Unchecked);
                        }
                        else
                            c1FG.Cols[1 + offset].Visible = false;
                    }

                    // Columns for tracks titled NC are hidden.
                    if (GetDTrackTitle3504(j + 1).Trim() == "NC")
                        c1FG.Cols[1 + offset].Visible = false;
                    offset += 1;
                }
                c1FG.AutoResize = true; ;
                // The grid is sized to its content once all headers and styles are set.
                c1FG.AutoSizeCols();
            }
            catch (Exception ex)
            {
                // The log text is the same as in the 3504 layout.
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED12_1) Exception: " + ex.Message);
                ShowMessage (ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }
        #endregion

    }
}
