/*
 * Builds the KS108 program editor grid on c1FG and the additional-parameter grid on c1FG3.
 * MakeEditorGridKS108 sizes c1FG from the segment arrays and the track counts and writes a two-row
 * header. It gives each analog track five columns and each digital track three, greys the
 * start-segment cells and tags them DONT_EDIT, and attaches one shared masked time editor.
 * c1FG_CellButtonClick, in KS108 mode only, either shortens the segment count or appends a row.
 * The title helpers return trimmed track titles from SpurenKS108, and the string helpers compose
 * names such as "Atrack1Time".
 */
#region

using System;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using System.Data.OleDb;
using System.Data;
using TordeVel;

#endregion

namespace GALMEVIA
{
    internal partial class ProgramEditor : Form
    {
        #region KS108 specific

        /// <summary>
        /// Column layout is name columns 0–2, then five columns per analog track, then three per
        /// digital track. With m_nAnalogeSpuren = 4 and m_nDigitaleSpuren = 16 that gives 3 + 20 +
        /// 48 = 71 columns.
        /// </summary>
        private void MakeEditorGridKS108()
        {
            try
            {
                // MaxSegmentanzahl errechnen
                m_AnzSegmente = Math.Max((short)SegmASpurenKS108.GetLength(1), (short)SegmDSpurenKS108.GetLength(1));
                // Clearing first removes content and styles left from an earlier build before the
                // grid is resized.
                c1FG.Clear();

                // Row 0 holds track titles, row 1 column captions, and rows 2 onward one segment
                // each, so 10 segments give 12 rows.
                c1FG.Rows.Count = 2 + m_AnzSegmente;
                c1FG.Cols.Count = 3 + (m_nAnalogeSpuren * 5) + m_nDigitaleSpuren * 3;
                c1FG.Rows[0].AllowMerging = true;
                c1FG.AutoResize = true;
                c1FG.ShowButtons = C1.Win.C1FlexGrid.ShowButtonsEnum.Always;
                MakeCellStyles();
                c1FG.Rows[1].Style = c1FG.Styles["FG_Blue"];
                c1FG.Rows[0].Style = c1FG.Styles["CenterAlign"];
                // The doubled height leaves room for the merged track titles in row 0.
                c1FG.Rows[0].Height = 2 * c1FG.Rows[0].HeightDisplay;
                c1FG.Rows[2].Style = c1FG.Styles["CenterAlign"];
                c1FG.Cols[2].Style = c1FG.Styles["FG_Blue"];

                // 4 Spuren !!!
                MaskedTextBox e = new MaskedTextBox();
                // Three digits, then two, then two; this single instance is attached to every time
                // column below.
                e.Mask = "000:00:00";

                // Segment numbers start at 0 in row 2, so row 5 shows "3".
                for (int i = 2; i < c1FG.Rows.Count; i++)
                {
                    c1FG[i, 0] = (i - 2).ToString();
                }

                c1FG[1, 0] = m_Res.GetString("PE_SEGM");
                c1FG[1, 1] = "Segmentname";
                c1FG[1, 2] = m_Res.GetString("PE_TOTAL");

                // anzahl Spuren
                int colOffset = 0;
                // Analog track j uses columns 3+colOffset to 7+colOffset: type, time, set value,
                // band, gradient. Track 1 covers 3–7 and track 2 covers 8–12.
                for (int j = 0; j < SpurenKS108.AnalogTracks; j++)
                {
                    // The segment-type style starts at row 3, so row 2 keeps its own style. The
                    // first track gets "SegmentType" and the others "SegmentType2".
                    for (int i = 3; i < c1FG.Rows.Count; i++)
                    {
                        if (colOffset == 0)
                        { c1FG.SetCellStyle(i, 3 + colOffset, "SegmentType"); }
                        else { c1FG.SetCellStyle(i, 3 + colOffset, "SegmentType2"); }
                    }

                    // The same title is written into all five header cells so that row 0 merging
                    // joins them into one caption over the track.
                    c1FG[0, 4 + colOffset] = c1FG[0, 3 + colOffset] = c1FG[0, 5 + colOffset] = c1FG[0, 6 + colOffset] = c1FG[0, 7 + colOffset] = GetATrackTitle(j + 1);   // 6->7 wegen Grad/min
                    c1FG[1, 4 + colOffset] = m_Res.GetString("PE_TIME");
                    c1FG[1, 3 + colOffset] = m_Res.GetString("PE_SEGTYPE");
                    c1FG[1, 5 + colOffset] = m_Res.GetString("PE_SETVAL");
                    c1FG[1, 6 + colOffset] = m_Res.GetString("PE_BW");
                    c1FG[1, 7 + colOffset] = m_Res.GetString("PE_GRAD");
                    // Row 2 of the gradient column shows only the unit and is locked just below.
                    c1FG[2, 7 + colOffset] = "[.../min]";

                    // This sets the same name-column range on every pass of the loop.
                    CellRange cr = c1FG.GetCellRange(2, 1, c1FG.Rows.Count - 1, 1);
                    cr.Style = c1FG.Styles["InputSegment"];

                    // Covers row 2, type and time columns of this track, so the start segment's
                    // type and time cannot be edited.
                    cr = c1FG.GetCellRange(2, 4 + colOffset, 2, 3 + colOffset);
                    cr.Style = c1FG.Styles["Grey"];
                    cr.UserData = DONT_EDIT;

                    // The total column 2 is greyed from row 2 down.
                    cr = c1FG.GetCellRange(2, 2, c1FG.Rows.Count - 1, 2);
                    cr.Style = c1FG.Styles["Grey"];
                    cr.UserData = DONT_EDIT;

                    // The start segment has no gradient, so that cell is locked too.
                    cr = c1FG.GetCellRange(2, 7 + colOffset, 2, 7 + colOffset);			// 6->7 wegen Grad/min
                    cr.Style = c1FG.Styles["Grey"];
                    cr.UserData = DONT_EDIT;

                    // Maskierung für Zeiteingabe der ersten Spur
                    c1FG.Cols[4 + colOffset].Editor = e;

                    // Advancing by five keeps the next track's columns directly after this one.
                    colOffset += 5;
                }

                // Digital track j uses column 3+colOffset for the delay time, 4+colOffset for the
                // on time, and 5+colOffset for a checkbox. Numbering continues after the last
                // analog column.
                for (int j = 0; j < SpurenKS108.DigitalTracks; j++)
                {
                    c1FG[0, 3 + colOffset] = c1FG[0, 4 + colOffset] = c1FG[0, 5 + colOffset] = GetDTrackTitle(j + 1);

                    c1FG[1, 3 + colOffset] = m_Res.GetString("PE_DTIME");
                    c1FG[1, 4 + colOffset] = m_Res.GetString("PE_OTIME");

                    CellRange cr = c1FG.GetCellRange(2, 3 + colOffset, 2, 3 + colOffset);
                    cr.UserData = DONT_EDIT;

                    // Both time cells of the start row are greyed and locked.
                    cr = c1FG.GetCellRange(2, 3 + colOffset, 2, 4 + colOffset);
                    cr.Style = c1FG.Styles["Grey"];
                    cr.UserData = DONT_EDIT;

                    // Maskierung für Zeiteingabe der ersten Spur
                    c1FG.Cols[3 + colOffset].Editor = e;
                    c1FG.Cols[4 + colOffset].Editor = e;

                    // Without a title, the on-time caption is replaced by the track number, so
                    // untitled track 3 shows "3".
                    if (string.IsNullOrEmpty(GetDTrackTitle(j + 1)))
                    {
                        c1FG[1, 4 + colOffset] = (1 + j).ToString();
                    }

                    c1FG.Cols[4 + colOffset].ImageAlign = ImageAlignEnum.CenterCenter;
                    // Every segment row, including row 2, gets an unchecked checkbox.
                    for (int r = 2; r < c1FG.Rows.Count; r++)
                    {
                        c1FG.SetCellCheck(r, 5 + colOffset, CheckEnum.Unchecked);
                    }

                    colOffset += 3;
                }

                // Resetting colOffset makes the indexes below refer to the first analog track. The
                // time columns of tracks 2, 3 and 4 are then 9, 14 and 19; each is hidden when
                // that track uses the master time.
                colOffset = 0;
                if (SpurenKS108.AnalogTracks > 1 && SpurenKS108.A2UseMasterTime)
                {
                    c1FG.Cols[4 + colOffset + 5].Visible = false;
                }
                if (SpurenKS108.AnalogTracks > 2 && SpurenKS108.A3UseMasterTime)
                {
                    c1FG.Cols[4 + colOffset + 10].Visible = false;
                }
                if (SpurenKS108.AnalogTracks > 3 && SpurenKS108.A4UseMasterTime)
                {
                    c1FG.Cols[4 + colOffset + 15].Visible = false;
                }

                // Column widths are recomputed after all captions are set.
                c1FG.AutoResize = true;
                c1FG.AutoSizeCols();
            }
            catch (Exception exc)
            {
                // The grid may be only partly built when this is reached; the error is logged and
                // shown, not rethrown.
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED12) Exception: " + exc.Message);
                ShowMessage(exc.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Acts only in KS108 mode. If GetCombolistItemFrom returns 8 for a row above the last,
        /// m_AnzSegmente becomes that row minus 2 (row 7 gives 5) and the handler returns. Any
        /// other value in the last row appends a row, so the grid grows as segments are entered.
        /// </summary>
        private void c1FG_CellButtonClick(object sender, RowColEventArgs e)
        {
            if (m_ProgType == PROGRAMMERTYPE.KS108)
            {
                short status = GetCombolistItemFrom(e.Row, e.Col);
                if (status == 8 && c1FG.Rows.Count - 1 > e.Row)
                {
                    m_AnzSegmente = (short)(e.Row - 2);
                    return;
                }
                if (status != 8 && e.Row == (c1FG.Rows.Count - 1))
                {
                    c1FG.Rows.Add();
                }
            }
        }

        /// <summary>
        /// Abrufen des Titels der Analogspur
        /// </summary>
        /// <param name="spur"></param>
        /// <returns></returns>
        private string GetATrackTitle(int spur)
        {
            // Tracks 1–4 map to A1Title–A4Title with surrounding whitespace trimmed. Any other
            // number returns an empty string.
            switch (spur)
            {
                case 1:
                    return SpurenKS108.A1Title.Trim();
                case 2:
                    return SpurenKS108.A2Title.Trim();
                case 3:
                    return SpurenKS108.A3Title.Trim();
                case 4:
                    return SpurenKS108.A4Title.Trim();
                default:
                    return "";
            }
        }

        /// <summary>
        /// Abrufen des Titels der Digitalspur
        /// </summary>
        /// <param name="spur"></param>
        /// <returns></returns>
        private string GetDTrackTitle(int spur)
        {
            // Tracks 1–16 map to D1Title–D16Title, trimmed. An empty result makes
            // MakeEditorGridKS108 caption the track by its number.
            switch (spur)
            {
                case 1:
                    return SpurenKS108.D1Title.Trim();
                case 2:
                    return SpurenKS108.D2Title.Trim();
                case 3:
                    return SpurenKS108.D3Title.Trim();
                case 4:
                    return SpurenKS108.D4Title.Trim();
                case 5:
                    return SpurenKS108.D5Title.Trim();
                case 6:
                    return SpurenKS108.D6Title.Trim();
                case 7:
                    return SpurenKS108.D7Title.Trim();
                case 8:
                    return SpurenKS108.D8Title.Trim();
                case 9:
                    return SpurenKS108.D9Title.Trim();
                case 10:
                    return SpurenKS108.D10Title.Trim();
                case 11:
                    return SpurenKS108.D11Title.Trim();
                case 12:
                    return SpurenKS108.D12Title.Trim();
                case 13:
                    return SpurenKS108.D13Title.Trim();
                case 14:
                    return SpurenKS108.D14Title.Trim();
                case 15:
                    return SpurenKS108.D15Title.Trim();
                case 16:
                    return SpurenKS108.D16Title.Trim();
                default:
                    return "";
            }
        
        }

        /// <summary>
        /// Composes "Atrack&lt;n&gt;Time", so 2 gives "Atrack2Time". The following helpers use the
        /// same pattern with other suffixes.
        /// </summary>
        private string GetATrackTimeString(int spur)
        {
            return "Atrack" + spur.ToString() + "Time";
        }

        private string GetATrackTypeString(int spur)
        {
            return "Atrack" + spur.ToString() + "Type";
        }

        private string GetATrackSetvalString(int spur)
        {
            return "Atrack" + spur.ToString() + "SP";
        }

        private string GetATrackBandString(int spur)
        {
            return "Atrack" + spur.ToString() + "BW";
        }

        /// <summary>
        /// Digital names use the "Dtrack" prefix, so 5 gives "Dtrack5COut".
        /// </summary>
        private string GetDTrackSetvalString(int spur)
        {
            return "Dtrack" + spur.ToString() + "COut";
        }

        private string GetDTrackDTimeString(int spur)
        {
            return "Dtrack" + spur.ToString() + "DTime";
        }

        private string GetDTrackOTimeString(int spur)
        {
            return "Dtrack" + spur.ToString() + "OTime";
        }


        #endregion

        #region Zusatzparametergrid (siehe auch KS104W1 und FPC)

        /// <summary>
        /// Zusatzparametergrid fertigstellen
        /// </summary>
        private void MakeAddParaGrid()
        {
            // The grid is cleared before the count check, so with zero or a negative count it is
            // left empty.
            try
            {
                c1FG3.Clear();

                if (m_NoAddParameter <= 0)
                {
                    return;
                }

                // One header row plus one row per parameter, so 3 parameters give 4 rows.
                c1FG3.Rows.Count = m_NoAddParameter + 1;
                c1FG3.Cols.Count = 4;

                c1FG3.AutoResize = true;

                c1FG3[0, 0] = "Nr";
                c1FG3[0, 1] = "Itemname";
                c1FG3[0, 2] = "PID";
                c1FG3[0, 3] = "Sollwert";

                // Set-value cells hold floats shown with two decimals, so 1.5 displays as "1.50".
                CellStyle cs = c1FG3.Styles.Add("ValueInput");
                cs.TextAlign = TextAlignEnum.CenterCenter;
                cs.DataType = typeof(float);
                cs.Format = "F2";

                cs = c1FG3.Styles.Add("Grey");
                cs.TextAlign = TextAlignEnum.CenterCenter;
                cs.BackColor = System.Drawing.Color.LightGray;

                // Number, item name and PID columns are greyed and tagged DONT_EDIT; only the
                // set-value column 3 stays editable.
                CellRange cr = c1FG3.GetCellRange(1, 0, c1FG3.Rows.Count - 1, 2);
                cr.Style = c1FG3.Styles["Grey"];
                cr.UserData = DONT_EDIT;

                cr = c1FG3.GetCellRange(1, 3, c1FG3.Rows.Count - 1, 3);
                cr.Style = c1FG3.Styles["ValueInput"];
            }
            catch (Exception exc)
            {
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED131) Exception: " + exc.Message);
                ShowMessage(exc.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion
    }
}
