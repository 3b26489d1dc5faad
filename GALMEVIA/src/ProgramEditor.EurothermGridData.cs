/*
 * Moves Eurotherm program segments between the segment arrays and the c1FG grid.
 * FillEditorGrid2404 writes SegmSpuren2404 into the grid, derives rate or duration for each
 * segment type, and decides which cells can be edited. ReadEditorGrid3504 and ReadEditorGrid2404
 * read a range of grid rows back into SegmSpuren3504 or SegmSpuren2404. Grid row r holds segment r
 * - 2, and segment 0 is treated as a start row with fixed fields. The readers pass each cell
 * through the Check... helpers, which clamp values into ranges and turn unparsable input into a
 * minimum or into -32768, which GetDisplayObject shows as an empty cell.
 */
using System;
using System.Windows.Forms;

using C1.Win.C1FlexGrid;
using TordeVel;

namespace GALMEVIA
{
    internal partial class ProgramEditor : Form
    {
        /// <summary>
        /// Fills one grid row for each SegmSpuren2404 entry, and also writes the derived rates and
        /// durations back into the array, so filling the grid changes the data. Once a row takes
        /// the switch's default branch, every later row is hidden. It expects c1FG to have at least
        /// SegmSpuren2404.Length + 2 rows, laid out by the SEG240X column indices. Errors are
        /// logged and shown to the user, not rethrown, so the grid can be left partly filled.
        /// </summary>
        private void FillEditorGrid2404()
        {
            int fixCols;
            long zeitWert;
            int timeFact;

            try
            {
                fixCols = 0;
                zeitWert = 0;
                // sekunden, minuten oder stunden?
                timeFact = (ProgPara2404.rmPU == 0) ? 1 : ((ProgPara2404.rmPU == 1) ? 60 : 3600);
                // Temperaturspalte rechtsbündig ausrichten
                CellRange cellRange = c1FG.GetCellRange(2, fixCols + SEG240X.TGT, c1FG.Rows.Count - 1, fixCols + SEG240X.TGT);
                cellRange.Style = c1FG.Styles["CENTERALIGN"];

                // Set true by the default branch of the switch, so all following segments go to
                // the hiding branch; segment 0 stays visible whatever its state.
                bool endTypeRow = false;
                for (int l = 0; l < SegmSpuren2404.Length; l++)
                {
                    if (!endTypeRow || l == 0)
                    {
                        c1FG.Rows[l + 2].Visible = true;

                        // Segment 0 skips styling and derivation and only gets its target cell,
                        // written after this block.
                        if (l > 0)
                        {
                            // Locks the whole row first: every column from 1 to Cols.Count - 3 is
                            // greyed and marked DONT_EDIT, and checkboxes right of USERVAL_COL are
                            // removed; each case below then unlocks only the cells its segment
                            // type uses.
                            for (int spalte = 1; spalte < c1FG.Cols.Count - fixCols - 2; spalte++)
                            {
                                cellRange = c1FG.GetCellRange(l + 2, fixCols + spalte, l + 2, fixCols + spalte);
                                cellRange.Style = c1FG.Styles["GREY"];
                                cellRange.UserData = DONT_EDIT;
                                if (spalte > USERVAL_COL)
                                {
                                    c1FG.SetCellCheck(l + 2, spalte, CheckEnum.None);
                                }
                            }

                            // Type 2 takes a duration and derives the rate, type 1 takes a rate
                            // and derives the duration, type 3 copies the previous target and
                            // holdback with zero rate, type 4 forces zero duration, and any other
                            // value ends the visible program.
                            switch (SegmSpuren2404[l].Type)
                            {
                                case 2:
                                    cellRange = c1FG.GetCellRange(l + 2, fixCols + SEG240X.TIME, l + 2, fixCols + SEG240X.TIME);
                                    cellRange.Style = c1FG.Styles["TIMECELLS"];
                                    cellRange.UserData = DO_EDIT;
                                    cellRange = c1FG.GetCellRange(l + 2, fixCols + SEG240X.TYPE, l + 2, fixCols + SEG240X.TYPE);
                                    cellRange.Style = c1FG.Styles["SegmentType240x"];
                                    cellRange.UserData = DO_EDIT;
                                    cellRange = c1FG.GetCellRange(l + 2, fixCols + SEG240X.TGT, l + 2, fixCols + SEG240X.TGT);
                                    cellRange.Style = c1FG.Styles["ValueInput"];
                                    cellRange.UserData = DO_EDIT;
                                    cellRange = c1FG.GetCellRange(l + 2, fixCols + SEG240X.HB, l + 2, fixCols + SEG240X.HB);
                                    cellRange.Style = c1FG.Styles["Holdback"];
                                    cellRange.UserData = DO_EDIT;

                                    // A negative duration is replaced with -32768 before the rate
                                    // is computed from it.
                                    if (SegmSpuren2404[l].dur < 0)      // NAN
                                    {
                                        SegmSpuren2404[l].dur = -32768;
                                    }
                                    // The rate is the target change per time unit; for example, a
                                    // target rising from 20 to 120 (dTgt 100) over dur 600 with
                                    // timeFact 60 gives 100 / 600 * 60 = 10. If both dTgt and dur
                                    // are zero, 0.001 is used instead of 0/0, which matches the
                                    // lowest rate CheckRateVal3504 returns. A zero dur with a
                                    // nonzero dTgt yields a float infinity.
                                    float dTgt = SegmSpuren2404[l].tGt - SegmSpuren2404[l-1].tGt;
                                    if((dTgt == 0) && (SegmSpuren2404[l].dur==0))
                                    {
                                        SegmSpuren2404[l].rAtE = (float)0.001;
                                    }
                                    else
                                    {
                                        SegmSpuren2404[l].rAtE = dTgt / SegmSpuren2404[l].dur * timeFact;
                                    }

                                    int digitalCol;
                                    int val;
                                    if (m_nDigitaleSpuren > 0)
                                    {
                                        digitalCol = fixCols + SEG240X.ENDTYPE + 1;
                                        // The range covers the 8 * m_nDigitaleSpuren checkbox
                                        // columns from digitalCol, eight for each track.
                                        cellRange = c1FG.GetCellRange(l + 2, digitalCol, l + 2, digitalCol + 8 * m_nDigitaleSpuren - 1);
                                        cellRange.Style = c1FG.Styles["White"];
                                        cellRange.UserData = DO_EDIT;

                                        // Checkbox val of this row shows bit val of segment l, as
                                        // reported by Get2404BitValue.
                                        for (val = 0; val < 8 * m_nDigitaleSpuren; val++)
                                        {
                                            c1FG.SetCellCheck(l + 2, digitalCol + val,
                                               (Get2404BitValue(l, val) ? CheckEnum.Checked : CheckEnum.Unchecked));
                                        }
                                    }
                                    break;
                                case 1:
                                    cellRange = c1FG.GetCellRange(l + 2, fixCols + SEG240X.RATE, l + 2, fixCols + SEG240X.RATE);
                                    cellRange.Style = c1FG.Styles["ValueInput"];
                                    cellRange.UserData = DO_EDIT;
                                    cellRange = c1FG.GetCellRange(l + 2, fixCols + SEG240X.TGT, l + 2, fixCols + SEG240X.TGT);
                                    cellRange.Style = c1FG.Styles["ValueInput"];
                                    cellRange.UserData = DO_EDIT;
                                    cellRange = c1FG.GetCellRange(l + 2, fixCols + SEG240X.TYPE, l + 2, fixCols + SEG240X.TYPE);
                                    cellRange.Style = c1FG.Styles["SegmentType240x"];
                                    cellRange.UserData = DO_EDIT;
                                    cellRange = c1FG.GetCellRange(l + 2, fixCols + SEG240X.HB, l + 2, fixCols + SEG240X.HB);
                                    cellRange.Style = c1FG.Styles["Holdback"];
                                    cellRange.UserData = DO_EDIT;

                                    if (SegmSpuren2404[l].rAtE == 0)    // +0/-0 macht Probleme im nachfolg. Segment
                                    {
                                        // Because -0f == 0 compares true, this assignment replaces
                                        // a negative zero with a positive zero.
                                        SegmSpuren2404[l].rAtE = 0;
                                    }
                                    dTgt = SegmSpuren2404[l].tGt - SegmSpuren2404[l-1].tGt;
                                    // An infinite rate, such as the one a type 4 segment stores,
                                    // is replaced by ±1 so that the duration division below gives
                                    // a finite number.
                                    if (SegmSpuren2404[l].rAtE == Single.NegativeInfinity)
                                    {
                                        SegmSpuren2404[l].rAtE = -1;
                                    }
                                    else if (SegmSpuren2404[l].rAtE == Single.PositiveInfinity)
                                    {
                                        SegmSpuren2404[l].rAtE = 1;
                                    }
                                    // Forces the rate's sign to follow the direction of the target
                                    // change. For example, dTgt 50 with rate -10 becomes 10, and
                                    // dTgt -50 with rate 10 becomes -10; with timeFact 60 both
                                    // give dur = 300. A zero dTgt keeps a positive rate.
                                    if (dTgt >= 0 && SegmSpuren2404[l].rAtE < 0)
                                    {
                                        SegmSpuren2404[l].rAtE *= -1;
                                    }
                                    else if (dTgt < 0 && SegmSpuren2404[l].rAtE > 0)
                                    {
                                        SegmSpuren2404[l].rAtE *= -1;
                                    }
                                    // The int cast truncates toward zero; with a zero rate, dur
                                    // keeps the value already stored.
                                    if (SegmSpuren2404[l].rAtE != 0)
                                        SegmSpuren2404[l].dur = (int)(dTgt / SegmSpuren2404[l].rAtE * timeFact);

                                    if (m_nDigitaleSpuren > 0)
                                    {
                                        digitalCol = fixCols + SEG240X.ENDTYPE + 1;
                                        cellRange = c1FG.GetCellRange(l + 2, digitalCol, l + 2, digitalCol + 8 * m_nDigitaleSpuren - 1);
                                        cellRange.Style = c1FG.Styles["White"];
                                        cellRange.UserData = DO_EDIT;

                                        for (val = 0; val < 8 * m_nDigitaleSpuren; val++)
                                        {
                                            c1FG.SetCellCheck(l + 2, digitalCol + val,
                                               (Get2404BitValue(l, val) ? CheckEnum.Checked : CheckEnum.Unchecked ));
                                        }
                                    }
                                    break;
                                case 3:
                                    cellRange = c1FG.GetCellRange(l + 2, fixCols + SEG240X.TIME, l + 2, fixCols + SEG240X.TIME);
                                    cellRange.Style = c1FG.Styles["TIMECELLS"];
                                    cellRange.UserData = DO_EDIT;
                                    cellRange = c1FG.GetCellRange(l + 2, fixCols + SEG240X.TYPE, l + 2, fixCols + SEG240X.TYPE);
                                    cellRange.Style = c1FG.Styles["SegmentType240x"];
                                    cellRange.UserData = DO_EDIT;
                                    // Copies the previous target and holdback so the row keeps the
                                    // previous level at zero rate; its TGT and HB cells stay
                                    // locked, and only time and type can be edited.
                                    SegmSpuren2404[l].tGt = SegmSpuren2404[l-1].tGt;
                                    SegmSpuren2404[l].HB = SegmSpuren2404[l-1].HB;
                                    SegmSpuren2404[l].rAtE = 0;

                                    if (m_nDigitaleSpuren > 0)
                                    {
                                        digitalCol = fixCols + SEG240X.ENDTYPE + 1;
                                        cellRange = c1FG.GetCellRange(l + 2, digitalCol, l + 2, digitalCol + 8 * m_nDigitaleSpuren - 1);
                                        cellRange.Style = c1FG.Styles["White"];
                                        cellRange.UserData = DO_EDIT;

                                        for (val = 0; val < 8 * m_nDigitaleSpuren; val++)
                                        {
                                            c1FG.SetCellCheck(l + 2, digitalCol + val, (Get2404BitValue(l, val) ? CheckEnum.Checked : CheckEnum.Unchecked));

                                        }
                                    }
                                    break;
                                case 4:
                                    // The direction of the target change is stored as the sign of
                                    // an infinite rate, or 0 when the target is unchanged. The NaN
                                    // check after the switch does not touch infinities, so they
                                    // reach the rate cell as formatted by ToString.
                                    if (SegmSpuren2404[l].tGt > SegmSpuren2404[l-1].tGt)
                                    {
                                        SegmSpuren2404[l].rAtE = Single.PositiveInfinity;
                                    }
                                    else if (SegmSpuren2404[l].tGt < SegmSpuren2404[l-1].tGt)
                                    {
                                        SegmSpuren2404[l].rAtE = Single.NegativeInfinity;
                                    }
                                    else
                                    {
                                        SegmSpuren2404[l].rAtE = 0;
                                    }
                                    SegmSpuren2404[l].dur = 0;
                                    cellRange = c1FG.GetCellRange(l + 2, fixCols + SEG240X.TGT, l + 2, fixCols + SEG240X.TGT);
                                    cellRange.Style = c1FG.Styles["ValueInput"];
                                    cellRange.UserData = DO_EDIT;
                                    cellRange = c1FG.GetCellRange(l + 2, fixCols + SEG240X.TYPE, l + 2, fixCols + SEG240X.TYPE);
                                    cellRange.Style = c1FG.Styles["SegmentType240x"];
                                    cellRange.UserData = DO_EDIT;
                                    cellRange = c1FG.GetCellRange(l + 2, fixCols + SEG240X.HB, l + 2, fixCols + SEG240X.HB);
                                    cellRange.Style = c1FG.Styles["Holdback"];
                                    cellRange.UserData = DO_EDIT;


                                    
                                    // Unlike the other types, this type also unlocks USERVAL_COL.
                                    cellRange = c1FG.GetCellRange(l + 2, fixCols + USERVAL_COL, l + 2, fixCols + USERVAL_COL);
                                    cellRange.Style = c1FG.Styles["ValueInput"];
                                    cellRange.UserData = DO_EDIT;

                                    if (m_nDigitaleSpuren > 0)
                                    {
                                        digitalCol = fixCols + SEG240X.ENDTYPE + 1;
                                        cellRange = c1FG.GetCellRange(l + 2, digitalCol, l + 2, digitalCol + 8 * m_nDigitaleSpuren - 1);
                                        cellRange.Style = c1FG.Styles["White"];
                                        cellRange.UserData = DO_EDIT;

                                        for (val = 0; val < 8 * m_nDigitaleSpuren; val++)
                                        {
                                            c1FG.SetCellCheck(l + 2, digitalCol + val,
                                               (Get2404BitValue(l, val) ? CheckEnum.Checked : CheckEnum.Unchecked ));
                                        }
                                    }
                                    break;

                                default:
                                    // Zero duration and rate mean this row adds nothing to the
                                    // running time; only ENDTYPE and TYPE can be edited on it.
                                    SegmSpuren2404[l].dur = 0;
                                    SegmSpuren2404[l].rAtE = 0;

                                    cellRange = c1FG.GetCellRange(l + 2, fixCols + SEG240X.ENDTYPE, l + 2, fixCols + SEG240X.ENDTYPE);
                                    cellRange.Style = c1FG.Styles["ENDTYPE240x"];
                                    cellRange.UserData = DO_EDIT;
                                    cellRange = c1FG.GetCellRange(l + 2, fixCols + SEG240X.TYPE, l + 2, fixCols + SEG240X.TYPE);
                                    cellRange.Style = c1FG.Styles["SegmentType240x"];
                                    cellRange.UserData = DO_EDIT;
                                    if (m_nDigitaleSpuren > 0)
                                    {
                                        digitalCol = fixCols + SEG240X.ENDTYPE + 1;
                                        cellRange = c1FG.GetCellRange(l + 2, digitalCol, l + 2, digitalCol + 8 * m_nDigitaleSpuren - 1);
                                        cellRange.Style = c1FG.Styles["White"];
                                        cellRange.UserData = DO_EDIT;

                                        for (val = 0; val < 8 * m_nDigitaleSpuren; val++)
                                        {
                                            c1FG.SetCellCheck(l + 2, digitalCol + val,
                                               (Get2404BitValue(l, val) ? CheckEnum.Checked : CheckEnum.Unchecked));
                                        }
                                    }
                                    endTypeRow = true;
                                    break;
                            }
                            // A NaN left by the divisions above is shown and stored as 0.
                            if (Single.IsNaN(SegmSpuren2404[l].rAtE))     // NAN
                            {
                                SegmSpuren2404[l].rAtE = 0;
                            }
                            // The time column shows the segment's own duration, and column 1 shows
                            // the running total of non-negative durations so far. For example,
                            // durations 300, -32768 and 120 give totals 300, 300 and 420.
                            c1FG[l + 2, fixCols + SEG240X.TIME] = timeString(SegmSpuren2404[l].dur);
                            if (SegmSpuren2404[l].dur >= 0)
                            {
                                zeitWert += SegmSpuren2404[l].dur;
                            }
                            c1FG[l + 2, 1] = timeString(zeitWert);

                            // Daten anzeigen
                            c1FG[l + 2, fixCols + SEG240X.RATE] = SegmSpuren2404[l].rAtE.ToString("0.000");
                            // The type, holdback and end-type cells show the combolist item
                            // selected by the stored codes.
                            SetCellToCombolistItem(l + 2, fixCols + SEG240X.TYPE, SegmSpuren2404[l].Type);
                            SetCellToCombolistItem(l + 2, fixCols + SEG240X.HB, SegmSpuren2404[l].HB);
                            SetCellToCombolistItem(l + 2, fixCols + SEG240X.ENDTYPE, SegmSpuren2404[l].endt);
                        }
                        // Written for every visible row, segment 0 included; GetDisplayObject
                        // turns the -32768 value into an empty cell.
                        c1FG[l + 2, fixCols + SEG240X.TGT] = GetDisplayObject(SegmSpuren2404[l].tGt);
                    }
                    else
                    {
                        // A row after the end still gets its duration text; columns 2 and 4 are
                        // cleared, and the row is hidden.
                        c1FG[l + 2, fixCols + SEG240X.TIME] = timeString(SegmSpuren2404[l].dur);

                        c1FG[l + 2, fixCols + 2] = "";
                        c1FG[l + 2, fixCols + 4] = "";

                        c1FG.Rows[l + 2].Visible = false;
                    }
                }
                // A second pass over every segment, including segment 0 and hidden rows, sets the
                // checkboxes again, so rows that no case handled still show their bits. It uses
                // the same columns, starting at ENDTYPE + 1, as the cases above; with
                // m_nDigitaleSpuren 0 it sets nothing.
                fixCols += SEG240X.ENDTYPE;
                for (int l = 0; l < SegmSpuren2404.Length; l++)
                {
                    for (int val = 0; val < 8 * m_nDigitaleSpuren; val++)
                    {
                        c1FG.SetCellCheck(l + 2, fixCols + 1 + val,
                            (Get2404BitValue(l, val) ? CheckEnum.Checked : CheckEnum.Unchecked));
                    }
                }
                fixCols += 3;

                // Column widths are fitted only after all content is written, then the form's size
                // and position are updated.
                c1FG.AutoSizeCols();
                SetSizeAndPosition();
            }
            catch (Exception ex)
            {
                // The "(NI-PED4)" tag marks this fill in the log.
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED4) Exception: " + ex.Message);
                ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Turns a raw segment value into what a grid cell shows. A short or int equal to -32768,
        /// or a float at or below -32768, becomes an empty string. Any other float is formatted as
        /// fixed-point with ProgSpuren3504.NoDecs decimals, so 12.345f with NoDecs 1 shows as
        /// "12.3". All other types are returned unchanged. The shared nfi's decimal digits are
        /// overwritten on each float call. value must not be null, since GetType is called on it.
        /// </summary>
        private object GetDisplayObject(object value)
        {
            object ret = value;
            if (value.GetType() == typeof(short))
            {
                if ((short)value == -32768)
                {
                    ret = "";
                }
            }
            else if (value.GetType() == typeof(int))
            {
                if ((int)value == -32768)
                {
                    ret = "";
                }
            }
            else if (value.GetType() == typeof(float))
            {
                if ((float)value <= -32768)
                {
                    ret = "";
                }
                else
                {
                    double dVal = Convert.ToDouble(value);
                    nfi.NumberDecimalDigits = (int)ProgSpuren3504.NoDecs;
                    ret = dVal.ToString("F", nfi);
                }
            }
            return ret;
        }

        /// <summary>
        /// Reads grid rows from startRow up to, but not including, endRow back into SegmSpuren3504.
        /// startRow is raised to at least 2, endRow is lowered to at most Rows.Count - 2, and if
        /// endRow is not above startRow it becomes startRow + 1. For example, (0, 0) becomes rows 2
        /// to 3, which reads only segment 0. The loop also stops at the end of the array, and the
        /// last two grid rows are never read.
        /// </summary>
        private void ReadEditorGrid3504(int startRow, int endRow)
        {
            try
            {
                int fixCols = 0;

                if (startRow < 2)
                {
                    startRow = 2;
                }
                if (endRow > c1FG.Rows.Count - 2)
                {
                    endRow = c1FG.Rows.Count - 2;
                }
                if (endRow <= startRow)
                {
                    endRow = startRow + 1;
                }
                for (int l = startRow - 2; l < SegmSpuren3504.Length && l < endRow - 2; l++)
                {
                    if (l > 0)
                    {
                        // Durations are parsed in DwellUnits. An empty target cell becomes -32768
                        // before CheckSetVal3504 clamps it to the track limits. The go-back
                        // segment is limited to the segments before this one, and the rate is kept
                        // within ±0.001 to ±9999.9.
                        SegmSpuren3504[l].Duration = StringToTime(c1FG[l + 2, fixCols + SEG350X.TIME], (int)ProgPara3504.DwellUnits);
                        SegmSpuren3504[l].SegType = GetCombolistItemFrom(l + 2, fixCols + SEG350X.TYPE);
                        SegmSpuren3504[l].TargetSP1 = CheckSetVal3504(GetInputFieldValue(c1FG[l + 2, fixCols + SEG350X.TGT], -32768f), 0);
                        SegmSpuren3504[l].Holdback1 = GetCombolistItemFrom(l + 2, fixCols + SEG350X.HB);
                        // The second target and holdback are read only when there is more than one
                        // analog track; otherwise they keep their previous values.
                        if (m_nAnalogeSpuren > 1)
                        {
                            SegmSpuren3504[l].TargetSP2 = CheckSetVal3504(GetInputFieldValue(c1FG[l + 2, fixCols + SEG350X.TGT2], -32768f), 1);
                            SegmSpuren3504[l].Holdback2 = GetCombolistItemFrom(l + 2, fixCols + SEG350X.HB2);
                        }
                        SegmSpuren3504[l].GobackCycles = CheckGoBackCycles3504(c1FG[l + 2, fixCols + GBCYCLES_COL]);
                        SegmSpuren3504[l].GobackSeg = CheckGoBackVal3504(c1FG[l + 2, fixCols + GBSEGM_COL], (short)l);
                        SegmSpuren3504[l].Ramprate = CheckRateVal3504(c1FG[l + 2, fixCols + SEG350X.RATE]);
                        SegmSpuren3504[l].EndType = GetCombolistItemFrom(l + 2, fixCols + ENDTYPE_COL);
                        SegmSpuren3504[l].UserVal = GetInputFieldValue(c1FG[l + 2, fixCols + USERVAL_COL], -32768f);
                    }
                    else     // Segment0
                    {
                        // Segment 0 gets fixed values: duration -32768, which the fill leaves out
                        // of the running time, type 2, zero holdback, rate and go-back, and
                        // UserVal -32768. Both targets are still read from the grid, even with a
                        // single analog track.
                        SegmSpuren3504[l].Duration = -32768;
                        SegmSpuren3504[l].SegType = 2;
                        SegmSpuren3504[l].TargetSP1 = CheckSetVal3504(GetInputFieldValue(c1FG[l + 2, fixCols + SEG350X.TGT], -32768f), 0);
                        SegmSpuren3504[l].Holdback1 = 0;
                        SegmSpuren3504[l].TargetSP2 = CheckSetVal3504(GetInputFieldValue(c1FG[l + 2, fixCols + SEG350X.TGT2], -32768f), 1);
                        SegmSpuren3504[l].Holdback2 = 0;
                        SegmSpuren3504[l].GobackCycles = 0;
                        SegmSpuren3504[l].GobackSeg = 0;
                        SegmSpuren3504[l].Ramprate = 0;
                        SegmSpuren3504[l].EndType = 0;
                        SegmSpuren3504[l].UserVal = -32768f;
                    }
                }
                // Packs the checkbox at column USERVAL_COL + 1 + i into bit i of EventOuts. For
                // example, checkboxes 0 and 3 checked give 1 + 8 = 9. Int16 keeps 16 bits, so bit
                // 15 makes the value negative, and shifts of 16 or more are cut to zero by the
                // conversion back to Int16.
                fixCols += USERVAL_COL;
                for (int l = startRow - 2; l < SegmSpuren3504.Length && l < endRow - 2; l++)
                {
                    Int16 val = 0;

                    for (int i = 0; i < 8 * m_nDigitaleSpuren; i++)
                    {
                        Int16 v = (c1FG.GetCellCheck(l + 2, fixCols + 1 + i) == CheckEnum.Checked ? (Int16)(0x01) : (Int16)0);
                        v <<= i;
                        val += v;
                    }
                    SegmSpuren3504[l].EventOuts = val;
                }
            }
            catch (Exception ex)
            {
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED6) Exception: " + ex.Message);
                ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Reads the same clamped row range as ReadEditorGrid3504, into SegmSpuren2404. Targets are
        /// clamped with the first analog track's limits from ProgSpuren3504. Durations are parsed
        /// in dwLU units. A blank or zero rate cell comes back as 0.001, because CheckRateVal3504
        /// falls back to its minimum.
        /// </summary>
        private void ReadEditorGrid2404(int startRow, int endRow)
        {
            try
            {
                int fixCols = 0;

                if (startRow < 2)
                {
                    startRow = 2;
                }
                if (endRow > c1FG.Rows.Count - 2)
                {
                    endRow = c1FG.Rows.Count - 2;
                }
                if (endRow <= startRow)
                {
                    endRow = startRow + 1;
                }
                // [ Werte aus dem Grid holen ]
                for (int l = startRow - 2; l < SegmSpuren2404.Length && l < endRow - 2; l++)
                {
                    if (l > 0)
                    {
                        SegmSpuren2404[l].dur = StringToTime(c1FG[l + 2, fixCols + SEG240X.TIME], (int)ProgPara2404.dwLU);
                        SegmSpuren2404[l].Type = GetCombolistItemFrom(l + 2, fixCols + SEG240X.TYPE);
                        SegmSpuren2404[l].tGt = CheckSetVal3504(GetInputFieldValue(c1FG[l + 2, fixCols + SEG240X.TGT], -32768f), 0);
                        SegmSpuren2404[l].HB = GetCombolistItemFrom(l + 2, fixCols + SEG240X.HB);
                        SegmSpuren2404[l].rAtE = CheckRateVal3504(c1FG[l + 2, fixCols + SEG240X.RATE]);
                        SegmSpuren2404[l].endt = GetCombolistItemFrom(l + 2, fixCols + SEG240X.ENDTYPE);
                    }
                    else     // Segment0
                    {
                        // Segment 0 is stored as type 2 with duration -32768 and zero holdback,
                        // rate and end type; only its target comes from the grid.
                        SegmSpuren2404[l].dur = -32768;
                        SegmSpuren2404[l].Type = 2;
                        SegmSpuren2404[l].tGt = CheckSetVal3504(GetInputFieldValue(c1FG[l + 2, fixCols + SEG240X.TGT], -32768f), 0);
                        SegmSpuren2404[l].HB = 0;
                        SegmSpuren2404[l].rAtE = 0;
                        SegmSpuren2404[l].endt = 0;
                    }
                }
                // Event bits are packed into P_OP from the checkbox columns that start at ENDTYPE
                // + 1, the same columns the fill's second pass sets. Bit i is the checkbox i
                // columns to the right of that start.
                fixCols += SEG240X.ENDTYPE;
                for (int l = startRow - 2; l < SegmSpuren2404.Length && l < endRow - 2; l++)
                {
                    Int16 val = 0;
                    for (int i = 0; i < 8 * m_nDigitaleSpuren; i++)
                    {
                        Int16 v = (c1FG.GetCellCheck(l + 2, fixCols + 1 + i) == CheckEnum.Checked ? (Int16)(0x01) : (Int16)0);
                        v <<= i;
                        val += v;
                    }
                    SegmSpuren2404[l].P_OP = val;
                }
            }
            catch (Exception ex)
            {
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED6) Exception: " + ex.Message);
                ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Track 0 uses the A1 limits and track 1 the A2 limits; any other track uses 0 to 100.
        /// When min equals max, the value passes unclamped. For example, with A1Min 0 and A1Max
        /// 1200, 1500 becomes 1200, and a -32768 empty-cell value becomes 0.
        /// </summary>
        private float CheckSetVal3504(float value, int spur)
        {
            float minVal = 0.0f;
            float maxVal = 100.0f;

            float ret = value;
            if (spur == 0)
            {
                minVal = ProgSpuren3504.A1Min;
                maxVal = ProgSpuren3504.A1Max;
            }
            else if (spur == 1)
            {
                minVal = ProgSpuren3504.A2Min;
                maxVal = ProgSpuren3504.A2Max;
            }
            if (minVal != maxVal)
            {
                if (value < (Single)minVal) ret = minVal;
                if (value > (Single)maxVal) ret = maxVal;
            }
            return ret;
        }
        /// <summary>
        /// Clamps the rate's magnitude to 0.001 through 9999.9 and keeps its sign. For example,
        /// "-0.0004" gives -0.001, "20000" gives 9999.9 and "0" gives 0.001. Strings are parsed
        /// with Single.Parse in the current culture. Null or unparsable input gives +0.001, because
        /// negativeRate is set only after a successful parse.
        /// </summary>
        private float CheckRateVal3504(object value)    // value is string or float
        {
            float minVal = 0.001f;
            float maxVal = 9999.9f;
            float ret = minVal;
            float negativeRate = 1.0f;

            try
            {
                if (value.GetType() == typeof(string))
                {
                    ret = Single.Parse((string)value);
                }
                else
                {
                    ret = Convert.ToSingle(value);
                }
                if (ret < 0.0f)
                {
                    negativeRate = -1.0f;
                    ret = Math.Abs(ret);
                }
                if (ret < minVal)
                {
                    ret = minVal;
                }
                if (ret > maxVal)
                {
                    ret = maxVal;
                }
            }
            catch
            {
                ret = minVal;
            }
            if (negativeRate < 0.0f)
            {
                ret *= negativeRate;
            }
            return ret;
        }
        /// <summary>
        /// Clamps a go-back target to the range 1 through actSegm - 1. For example, "7" with
        /// actSegm 5 gives 4, and "0" gives 1. Because the maximum is checked last, actSegm 1
        /// yields 0. Null, empty, unparsable or out-of-Int16 input is caught and gives 1.
        /// </summary>
        private short CheckGoBackVal3504(object value, short actSegm)
        {
            Int16 minVal = 1;
            Int16 maxVal = (Int16)(actSegm - 1);
            Int16 ret = minVal;

            try
            {
                if (value.GetType() == typeof(string))
                {
                    ret = Int16.Parse((string)value);
                }
                else
                {
                    ret = Convert.ToInt16(value);
                }
                if (ret < minVal)
                {
                    ret = minVal;
                }
                if (ret > maxVal)
                {
                    ret = maxVal;
                }
            }
            catch
            {
                ret = minVal;
            }
            return ret;
        }

        /// <summary>
        /// Reads a go-back cycle count clamped to 1 through 999, so "0" gives 1 and "5000" gives
        /// 999. An empty string returns -32768 before any parsing, and GetDisplayObject shows that
        /// as an empty cell. Null or unparsable input gives 1.
        /// </summary>
        private short CheckGoBackCycles3504(object value)
        {
            Int16 minVal = 1;
            Int16 maxVal = 999;
            Int16 ret = minVal;
            try
            {
                if (value.GetType() == typeof(string))
                {
                    if ((string)value == "")
                    {
                        return (short)-32768;
                    }
                    ret = Int16.Parse((string)value);
                }
                else
                {
                    ret = Convert.ToInt16(value);
                }
                if (ret < minVal)
                {
                    ret = minVal;
                }
                if (ret > maxVal)
                {
                    ret = maxVal;
                }
            }
            catch
            {
                ret = minVal;
            }
            return ret;
        }

        /// <summary>
        /// Returns whether the input converts to a count from 0 through 999. Values outside that
        /// range return false, and so does anything the try block throws on, such as null,
        /// unparsable text or numbers beyond the Int16 range.
        /// </summary>
        private bool CheckCyclesVal3504(object value)
        {
            Int16 minVal = 0;
            Int16 maxVal = 999;
            Int16 ret = minVal;
            try
            {
                if (value.GetType() == typeof(string))
                {
                    ret = Int16.Parse((string)value);
                }
                else
                {
                    ret = Convert.ToInt16(value);
                }
                if (ret < minVal)
                {
                    return false;
                }
                if (ret > maxVal)
                {
                    return false;
                }
                return true;
            }
            catch
            {
            }
            return false;
        }
        /// <summary>
        /// Index 0 returns the trimmed DTitle, and indices 1 through 8 return the trimmed D1Title
        /// through D8Title; any other index returns an empty string.
        /// </summary>
        private string GetDTrackTitle3504(int spur)
        {
            switch (spur)
            {
                case 0:
                    return ProgSpuren3504.DTitle.Trim();
                case 1:
                    return ProgSpuren3504.D1Title.Trim();
                case 2:
                    return ProgSpuren3504.D2Title.Trim();
                case 3:
                    return ProgSpuren3504.D3Title.Trim();
                case 4:
                    return ProgSpuren3504.D4Title.Trim();
                case 5:
                    return ProgSpuren3504.D5Title.Trim();
                case 6:
                    return ProgSpuren3504.D6Title.Trim();
                case 7:
                    return ProgSpuren3504.D7Title.Trim();
                case 8:
                    return ProgSpuren3504.D8Title.Trim();
                default:
                    return "";
            }
        }
    }
}
