/*
 * Builds the program editor's segment grid and sets up the two KS108 line charts. MakeEditorGrid
 * sizes the grid from the segment count and the track counts, defines named cell styles, and
 * writes three header rows. It locks cells by setting a range's UserData to DONT_EDIT, with analog
 * tracks taking four columns each and digital tracks m_noBits + 2 columns each.
 * MakeProgLineDiagramKS108 sums segment times into an X axis length and sets the axes of c1Chart1
 * (analog) and c1Chart2 (digital). It then adds one series per track and a movable marker per
 * chart before handing drawing to DrawLinesKS108. Both methods catch and log exceptions instead of
 * rethrowing them.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Data;
using System.Drawing;
using TordeVel;

using C1.Win.C1Chart;




namespace GALMEVIA
{
    internal partial class ProgramEditor : Form
    {
        #region program editor grid gestalten

        //
        // Programmtabelle Programmeditor
        //
        private void MakeEditorGrid()
        {
            try
            {
                // Empties the grid so it can be rebuilt from the current segment and track counts.
                c1FG.Clear();

                // Row 0 holds track names, row 1 column captions and row 2 the start row; rows
                // from 3 are labelled 1, 2, …; with m_AnzSegmente = 5 the grid has 7 rows and rows
                // 3 to 6 carry labels 1 to 4.
                c1FG.Rows.Count = m_AnzSegmente + 2;
                // Fixed column 0, four per analog track, and for one or more digital tracks
                // m_noBits + 2 per track; for example A=2, D=1, m_noBits=8 gives 1 + 8 + 1 + 9 + 0
                // = 19 columns, with the digital track in columns 9 to 18.
                c1FG.Cols.Count = 1 + (m_nAnalogeSpuren * 4) + 1 + (m_nDigitaleSpuren * (m_noBits + 1)) + System.Math.Max(0, m_nDigitaleSpuren - 1);
                // Row 0 repeats the track name over every column of a track so the equal cells can
                // show as one heading.
                c1FG.Rows[0].AllowMerging = true;
                c1FG.AutoResize = true;

                //--------------------- Definiere Zellenstyle

                C1.Win.C1FlexGrid.CellStyle sty;

                // Styles are created under names and looked up by those names further down.
                sty = c1FG.Styles.Add("CenterAlign");
                sty.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.CenterCenter;

                sty = c1FG.Styles.Add("WordWrap");
                sty.WordWrap = true;

                sty = c1FG.Styles.Add("FG_Blue");
                sty.ForeColor = Color.Blue;
                sty.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.CenterCenter;

                sty = c1FG.Styles.Add("Grey");
                sty.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.CenterCenter;
                sty.BackColor = Color.LightGray;

                // The edit mask takes digits in the same 000:00:00 shape as the start time written
                // into row 2 at the end of this method.
                sty = c1FG.Styles.Add("TIMECELLS");
                sty.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.CenterCenter;
                sty.EditMask = "000:00:00";
                sty.Format = "000:mm:ss";

                // Numeric entry style that parses to float and shows two decimals.
                sty = c1FG.Styles.Add("ValueInput");
                sty.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.CenterCenter;
                sty.DataType = typeof(float);
                sty.Format = "F2";

                // Same display format as ValueInput but the cell data type is short.
                sty = c1FG.Styles.Add("ShortValueInput");
                sty.TextAlign = C1.Win.C1FlexGrid.TextAlignEnum.CenterCenter;
                sty.DataType = typeof(short);
                sty.Format = "F2";

                //--------------------- Startzeilen/spalten gestalten

                c1FG.Rows[1].Style = c1FG.Styles["FG_Blue"];
                c1FG.Rows[0].Style = c1FG.Styles["CenterAlign"];
                // Doubles the height of the track name row.
                c1FG.Rows[0].Height = 2 * c1FG.Rows[0].HeightDisplay;
                c1FG.Rows[2].Style = c1FG.Styles["CenterAlign"];
                c1FG.Cols[1].Style = c1FG.Styles["FG_Blue"];
                // One masked editor instance is shared as the editor of the time column of every
                // analog and digital track.
                MaskedTextBox mtext = new MaskedTextBox();
                mtext.Mask = "000:00:00";

                //--------------------- Blaue Zeilenüberschriften setzen

                for (int row = 3; row < c1FG.Rows.Count; row++)
                {
                    // Segment numbers for the row headers start at 1 in row 3.
                    c1FG[row, 0] = (row - 2).ToString();
                }

                //--------------------- Überschrift "Segment" 
                c1FG[1, 0] = m_Res.GetString("PE_SEGM");


                //--------------------- Spurspezifische Überschriften setzen

                int y = 0;
                // Column 1, the first track's total column, is write-locked from row 2 down;
                // DONT_EDIT in UserData marks protected cells.
                C1.Win.C1FlexGrid.CellRange baseRange = c1FG.GetCellRange(2, 1, c1FG.Rows.Count - 1, 1);
                baseRange.UserData = DONT_EDIT; // CellprotectionOn ==> Writelock

                // Analog track i uses columns 1+y to 4+y (total, time, set value, gradient), so
                // the second track sits at y=4 in columns 5 to 8.
                for (int i = 0; i < ASpuren.Length; i++) // analoge Spuren
                {
                    // The chained assignment writes the track name into all four row-0 cells and
                    // into row 2 of the total column.
                    c1FG[0, 1 + y] = c1FG[2, 1 + y] = c1FG[0, 2 + y] = c1FG[0, 3 + y] = c1FG[0, 4 + y] = ASpuren[i].Name.Trim();
                    c1FG[1, 1 + y] = m_Res.GetString("PE_TOTAL");
                    c1FG[1, 2 + y] = m_Res.GetString("PE_TIME");
                    c1FG[1, 3 + y] = m_Res.GetString("PE_SETVAL");
                    c1FG[1, 4 + y] = m_Res.GetString("PE_GRAD");
                    c1FG[2, 2 + y] = "Start";
                    // The gradient unit follows m_Gradient: 0 gives per second, 1 per minute, 2
                    // per hour; any other value keeps the per-minute default.
                    string gradTitle = "[.../min]";
                    if (m_Gradient == 0)
                    {
                        gradTitle = "[.../s]";
                    }
                    if (m_Gradient == 1)
                    {
                        gradTitle = "[.../min]";
                    }
                    if (m_Gradient == 2)
                    {
                        gradTitle = "[.../h]";
                    }
                    c1FG[2, 4 + y] = gradTitle;

                    // Tracks without a gradient have their gradient column hidden, not removed, so
                    // the column positions stay the same.
                    if (!ASpuren[i].bGradient)  // wenn Spur keinen Gradienten hat - Steigungssäule ausblenden
                    {
                        c1FG.Cols[4 + y].Visible = false;
                    }

                    // In the start row the time and gradient cells of each analog track are greyed
                    // and locked.
                    baseRange = c1FG.GetCellRange(2, 2 + y, 2, 2 + y);
                    baseRange.Style = c1FG.Styles["Grey"];
                    baseRange.UserData = DONT_EDIT; // CellprotectionOn ==> Writelock

                    baseRange = c1FG.GetCellRange(2, 4 + y, 2, 4 + y);
                    baseRange.Style = c1FG.Styles["Grey"];
                    baseRange.UserData = DONT_EDIT; // CellprotectionOn ==> Writelock

                    // Beginnzeit nur für Spur 1 zulässig, da hier die Relativzeiten für alle Spuren gelten
                    if (ASpuren[i].bTimeScale && i != 0)
                    {
                        baseRange = c1FG.GetCellRange(2, 2 + y, c1FG.Rows.Count - 1, 2 + y);
                        baseRange.Style = c1FG.Styles["Grey"];
                        baseRange.UserData = DONT_EDIT; // CellprotectionOn ==> Writelock

                        baseRange = c1FG.GetCellRange(2, 4 + y, c1FG.Rows.Count - 1, 4 + y);
                        baseRange.Style = c1FG.Styles["Grey"];
                        baseRange.UserData = DONT_EDIT; // CellprotectionOn ==> Writelock

                        c1FG.Cols[1 + y].Visible = false;
                    }

                    // Every analog track after the first gets its total column greyed and locked
                    // from row 2 down.
                    if (i > 0) // nur Spur 1 kann nicht ausgeblendet werden
                    {
                        baseRange = c1FG.GetCellRange(2, 1 + y, c1FG.Rows.Count - 1, 1 + y);
                        baseRange.Style = c1FG.Styles["Grey"];
                        baseRange.UserData = DONT_EDIT; // CellprotectionOn ==> Writelock
                    }

                    // Time cells are entered through the shared 000:00:00 masked editor.
                    c1FG.Cols[2 + y].Editor = mtext;
                    y += 4;
                }

                // Digital track i uses column 1+y for the total, 2+y for the time and m_noBits
                // checkbox columns from 3+y; y then advances by m_noBits + 2.
                for (int i = 0; i < DSpuren.Length; i++) // digitale Spuren 
                {
                    c1FG[1, 1 + y] = m_Res.GetString("PE_TOTAL");
                    c1FG[1, 2 + y] = m_Res.GetString("PE_TIME");
                    c1FG[2, 2 + y] = "Start";

                    // Spalte 1 nicht eingebbar
                    baseRange = c1FG.GetCellRange(2, 1 + y, c1FG.Rows.Count - 1, 1 + y);
                    baseRange.Style = c1FG.Styles["Grey"];
                    baseRange.UserData = DONT_EDIT; // CellprotectionOn ==> Writelock

                    // Zeile 2 nicht eingebbar
                    baseRange = c1FG.GetCellRange(2, 1 + y, 2, 1 + y);
                    baseRange.Style = c1FG.Styles["Grey"];
                    baseRange.UserData = DONT_EDIT; // CellprotectionOn ==> Writelock

                    // Beginnzeit nur für Spur 1 zulässig, da hier die Relativzeiten für alle Spuren gelten
                    if (DSpuren[i].bTimeScale)
                    {
                        baseRange = c1FG.GetCellRange(2, 2 + y, c1FG.Rows.Count - 1, 2 + y);
                        baseRange.Style = c1FG.Styles["Grey"];
                        baseRange.UserData = DONT_EDIT; // CellprotectionOn ==> Writelock

                        c1FG.Cols[1 + y].Visible = false;
                    }

                    c1FG.Cols[2 + y].Editor = mtext;

                    c1FG[0, 1 + y] = DSpuren[i].Name.Trim();
                    c1FG[0, 2 + y] = DSpuren[i].Name.Trim();

                    // für digitale Spuren ist eine Spur die Summe mehrerer Bits
                    for (int digBits = 1; digBits < m_noBits + 1; digBits++)
                    {
                        c1FG[0, 3 + y + digBits - 1] = DSpuren[i].Name.Trim();
                        c1FG[1, 3 + y + digBits - 1] = DSpuren[i].BitTitles[digBits - 1].Trim();
                        c1FG.Cols[3 + y + digBits - 1].ImageAlign = C1.Win.C1FlexGrid.ImageAlignEnum.CenterCenter;

                        for (int row = 2; row < c1FG.Rows.Count; row++)
                        {
                            // Every cell from row 2 down, the start row included, starts as an
                            // unchecked checkbox.
                            c1FG.SetCellCheck(row, 3 + y + digBits - 1, C1.Win.C1FlexGrid.CheckEnum.Unchecked); // Checkbox in Zelle einfügen
                        }
                        // A bit whose trimmed title is exactly "NC" gets its column hidden.
                        if (DSpuren[i].BitTitles[digBits - 1].Trim() == "NC")
                        {
                            c1FG.Cols[3 + y + digBits - 1].Visible = false;
                        }
                    }

                    c1FG[0, 2 + y + m_noBits] = DSpuren[i].Name.Trim();
                    // Moves y past the total, time and bit columns of this track.
                    y += m_noBits + 2;
                }

                //--------------------- Startzeit 
                c1FG[2, 1] = "000:00:00";

                c1FG.AutoResize = true;
                // Column widths are fitted only after all header text has been written.
                c1FG.AutoSizeCols();
            }
            catch (Exception ex)
            {
                // The tag NI-PED13 identifies this method in the log; the user also gets a message
                // box.
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-PED13) Exception: " + ex.Message);
                ShowMessage(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion




        #region Linien-Diagramm gestalten  KS108

        /// <summary>
        /// Both charts are configured in full on each call: old series and value labels are cleared
        /// first, so repeated calls do not stack up entries.
        /// </summary>
        private void MakeProgLineDiagramKS108()
        {
            try
            {
                // falls MenuItems für nicht vorhandene Spuren angezeigt werden
                Track1AxisMI.Visible = (m_nAnalogeSpuren > 0);
                // The axis menu entry for track n is shown only when at least n analog tracks
                // exist.
                Track2AxisMI.Visible = (m_nAnalogeSpuren > 1);
                Track3AxisMI.Visible = (m_nAnalogeSpuren > 2);
                Track4AxisMI.Visible = (m_nAnalogeSpuren > 3);

                // With no tracks at all the charts are left as they were.
                if (m_nAnalogeSpuren + m_nDigitaleSpuren <= 0)
                {
                    return;             // keine Analog- oder Digitalspur vorhanden (auf jeden Fall ein Fehler)
                }

                // Sentinel start values; any real limit or set value replaces them.
                double Min = Double.MaxValue;
                double Max = Double.MinValue;
                double dSollWert;                   // im Programm programmierter Sollwert, Gradient oder Endwert
                Int64 tAnalog1End = 0;              // relative Endzeit [s]
                Int64 tAnalog2End = 0;              // relative Endzeit [s]
                Int64 tAnalog3End = 0;              // relative Endzeit [s]
                Int64 tAnalog4End = 0;              // relative Endzeit [s]

                if (m_nAnalogeSpuren < 4)
                {
                    Track4AxisMI.Visible = false;
                }
                else
                {
                    Track4AxisMI.Visible = true;
                }

                if (m_nAnalogeSpuren < 3)
                {
                    Track3AxisMI.Visible = false;
                }
                else
                {
                    Track3AxisMI.Visible = true;
                }

                if (m_nAnalogeSpuren < 2)
                {
                    Track2AxisMI.Visible = false;
                }
                else
                {
                    Track2AxisMI.Visible = true;
                }

                for (int i = 0; i < m_nAnalogeSpuren; i++)         // soviele Spuren wie vorhanden und zu verwenden sind ansprechen
                {
                    // When a track's configured limits differ, they give the range; equal limits
                    // count as unset, and then that track's segment set values are scanned. Only
                    // the first four tracks have configured limits, and any later index always
                    // scans its segments.
                    if (i == 0 && SpurenKS108.A1Min != SpurenKS108.A1Max)
                    {
                        Min = System.Math.Min(Min, SpurenKS108.A1Min);
                        Max = System.Math.Max(Max, SpurenKS108.A1Max);
                    }
                    else if (i == 1 && SpurenKS108.A2Min != SpurenKS108.A2Max)
                    {
                        Min = System.Math.Min(Min, SpurenKS108.A2Min);
                        Max = System.Math.Max(Max, SpurenKS108.A2Max);
                    }
                    else if (i == 2 && SpurenKS108.A3Min != SpurenKS108.A3Max)
                    {
                        Min = System.Math.Min(Min, SpurenKS108.A3Min);
                        Max = System.Math.Max(Max, SpurenKS108.A3Max);
                    }
                    else if (i == 3 && SpurenKS108.A4Min != SpurenKS108.A4Max)
                    {
                        Min = System.Math.Min(Min, SpurenKS108.A4Min);
                        Max = System.Math.Max(Max, SpurenKS108.A4Max);
                    }
                    else
                    {
                        for (int j = 0; j < m_AnzSegmente; j++)     // soviele Segmente wie vorhanden sind ansprechen
                        {
                            dSollWert = SegmASpurenKS108[i, j].SetValue;
                            Min = dSollWert < Min ? dSollWert : Min;
                            Max = dSollWert > Max ? dSollWert : Max;
                        }
                    }
                }

                // Only positive segment times are summed, and only for the first four analog
                // tracks.
                for (int i = 0; i < m_nAnalogeSpuren; i++)         // Soviele Spuren, wie vorhanden sind ansprechen
                {
                    for (int j = 0; j < m_AnzSegmente; j++)     // soviele Segmente wie vorhanden sind ansprechen
                    {
                        if (SegmASpurenKS108[i, j].SegmTime > 0)
                        {
                            if (i == 0) // für Achsen numerierung und die Länge der Achsen
                            {
                                tAnalog1End += SegmASpurenKS108[i, j].SegmTime;
                            }
                            else if (i == 1)
                            {
                                tAnalog2End += SegmASpurenKS108[i, j].SegmTime;
                            }
                            else if (i == 2)
                            {
                                tAnalog3End += SegmASpurenKS108[i, j].SegmTime;
                            }
                            else if (i == 3)
                            {
                                tAnalog4End += SegmASpurenKS108[i, j].SegmTime;
                            }
                        }
                    }
                }

                // The X axis spans the longest track; for example track totals of 3600 s and 5400
                // s give 5400 s.
                Int64 iAchsenLaenge = System.Math.Max(tAnalog1End, tAnalog2End);
                iAchsenLaenge = System.Math.Max(iAchsenLaenge, tAnalog3End);
                iAchsenLaenge = System.Math.Max(iAchsenLaenge, tAnalog4End);

                // The sentinels survive when there are no analog tracks; the range then falls back
                // to 0 to 100.
                if (Min == Double.MaxValue)
                {
                    Min = 0.0;
                }
                if (Max == Double.MinValue)
                {
                    Max = 100.0;  // dann aber nur 1 Segment
                }

                //--------------------- AxisX

                DateTime dt1 = new DateTime(2006, 1, 1);
                double d1 = dt1.ToOADate();
                double dur = (double)iAchsenLaenge / 86400;
                double d2 = dt1.AddSeconds(iAchsenLaenge).ToOADate();

                c1Chart1.ChartArea.AxisX.Min = d1;
                c1Chart1.ChartArea.AxisX.Max = d2;
                c1Chart1.ChartArea.AxisX.AnnoFormat = C1.Win.C1Chart.FormatEnum.DateManual;

                // Up to one day the labels show only HH:mm:ss; beyond that the day field of the
                // date built from the base day is added, for example at 90000 s.
                if (dur > 1.0)
                {
                    c1Chart1.ChartArea.AxisX.AnnoFormatString = "d HH:mm:ss";
                }
                else
                {
                    c1Chart1.ChartArea.AxisX.AnnoFormatString = "HH:mm:ss";
                }


                // The same span is applied to c1Chart2 so that the analog and digital charts share
                // their time axis.
                dt1 = new DateTime(2006, 1, 1);
                d1 = dt1.ToOADate();
                dur = (double)iAchsenLaenge / 86400;
                d2 = dt1.AddSeconds(iAchsenLaenge).ToOADate();

                c1Chart2.ChartArea.AxisX.Min = d1;
                c1Chart2.ChartArea.AxisX.Max = d2;
                c1Chart2.ChartArea.AxisX.AnnoFormat = C1.Win.C1Chart.FormatEnum.DateManual;

                if (dur > 1.0)
                {
                    c1Chart2.ChartArea.AxisX.AnnoFormatString = "d HH:mm:ss";
                }
                else
                {
                    c1Chart2.ChartArea.AxisX.AnnoFormatString = "HH:mm:ss";
                }

                //--------------------- AxisY

                c1Chart1.ChartArea.AxisY.AnnoMethod = C1.Win.C1Chart.AnnotationMethodEnum.Values;
                c1Chart1.ChartArea.AxisY.Min = 0;
                c1Chart1.ChartArea.AxisY.Max = 100;
                c1Chart1.ChartArea.AxisY.AutoMin = false;
                c1Chart1.ChartArea.AxisY.AutoMax = false;
                c1Chart1.ChartArea.AxisY.AutoMajor = true;
                c1Chart1.ChartArea.AxisY.AutoMinor = true;
                c1Chart1.ChartArea.AxisY.GridMajor.AutoSpace = true;
                c1Chart1.ChartArea.AxisY.GridMinor.AutoSpace = true;
                c1Chart1.ChartArea.AxisY.AnnoMethod = C1.Win.C1Chart.AnnotationMethodEnum.Values;
                c1Chart1.ChartArea.AxisY.Compass = C1.Win.C1Chart.CompassEnum.West;

                //--------------------- AxisY2

                if (m_nDigitaleSpuren > 0)
                {
                    c1Chart2.Visible = true;
                    // One Y unit per digital track: with 3 tracks the axis runs from 1 to 4.
                    c1Chart2.ChartArea.AxisY.Min = 1; // für digitale
                    c1Chart2.ChartArea.AxisY.Max = m_nDigitaleSpuren + 1; // für digitale
                    c1Chart2.ChartArea.AxisY.AutoMin = false;
                    c1Chart2.ChartArea.AxisY.GridMajor.Visible = false;
                    c1Chart2.ChartArea.AxisY.AutoMax = false;

                    c1Chart2.ChartArea.AxisY.Visible = true;
                    c1Chart2.ChartArea.AxisY.Compass = C1.Win.C1Chart.CompassEnum.West;

                    // A single digital track takes its own title as axis text; several share a
                    // generic resource string.
                    if (m_nDigitaleSpuren == 1)
                    {
                        c1Chart2.ChartArea.AxisY.Text = SpurenKS108.D1Title.Trim();
                    }
                    else
                    {
                        c1Chart2.ChartArea.AxisY.Text = m_Res.GetString("PROG_YAXIS");
                    }

                    c1Chart2.ChartArea.AxisY.Rotation = C1.Win.C1Chart.RotationEnum.Rotate270;
                }
                else
                {
                    c1Chart2.ChartArea.AxisY.Visible = false;
                    c1Chart2.Visible = false;
                }

                //--------------------- Programm-Diagramm

                c1Chart1.ChartGroups.Group0.ChartData.SeriesList.Clear();
                c1Chart1.ChartGroups.Group1.ChartData.SeriesList.Clear();
                c1Chart1.ChartArea.AxisX.ValueLabels.Clear();
                c1Chart1.ChartArea.AxisX.AnnoMethod = C1.Win.C1Chart.AnnotationMethodEnum.ValueLabels;

                // A movable triangle marker starts at the left end of the X axis; dragging it
                // raises ValueLabelChangedHandler.
                ValueLabel labelX1 = c1Chart1.ChartArea.AxisX.ValueLabels.AddNewLabel();
                labelX1.Appearance = C1.Win.C1Chart.ValueLabelAppearanceEnum.TriangleMarker;
                labelX1.Color = Color.Olive;
                labelX1.GridLine = true;
                labelX1.Moveable = true;
                labelX1.NumericValue = c1Chart1.ChartArea.AxisX.Min;
                labelX1.ValueChanged += new EventHandler(ValueLabelChangedHandler);
                labelX1.MarkerSize = 8;

                // Legend position, legend visibility, background and border come from the line
                // chart configuration.
                c1Chart1.Legend.Compass = m_ConfigData.LineChartData.LegendPosition;
                c1Chart1.Legend.Visible = m_ConfigData.LineChartData.LegendVisible;
                c1Chart1.BackColor = m_ConfigData.LineChartData.ChartBackColor;
                c1Chart1.BorderStyle = m_ConfigData.LineChartData.ChartBorder;

                //--------------------- Programm-Diagramm D  KS108

                c1Chart2.ChartGroups.Group0.ChartData.SeriesList.Clear();
                c1Chart2.ChartGroups.Group1.ChartData.SeriesList.Clear();
                c1Chart2.ChartArea.AxisX.ValueLabels.Clear();
                c1Chart2.ChartArea.AxisX.AnnoMethod = C1.Win.C1Chart.AnnotationMethodEnum.ValueLabels;

                // The digital chart gets its own marker, which reports moves through
                // ValueLabelChangedHandlerD.
                ValueLabel labelX2 = c1Chart2.ChartArea.AxisX.ValueLabels.AddNewLabel();
                labelX2.Appearance = C1.Win.C1Chart.ValueLabelAppearanceEnum.TriangleMarker;
                labelX2.Color = Color.Olive;
                labelX2.GridLine = true;
                labelX2.Moveable = true;
                labelX2.NumericValue = c1Chart2.ChartArea.AxisX.Min;
                labelX2.ValueChanged += new EventHandler(ValueLabelChangedHandlerD);
                labelX2.MarkerSize = 8;

                c1Chart2.Legend.Compass = m_ConfigData.LineChartData.LegendPosition;
                c1Chart2.Legend.Visible = m_ConfigData.LineChartData.LegendVisible;
                c1Chart2.BackColor = m_ConfigData.LineChartData.ChartBackColor;
                c1Chart2.BorderStyle = m_ConfigData.LineChartData.ChartBorder;

                //--------------------- Diagrammdarstellung

                short sLineNoA = 0;
                short sLineNoD = 0;
                int iLinieNeu = 0;
                for (int i = 0; i < m_nAnalogeSpuren; i++)        // für alle Analogspuren
                {
                    c1Chart1.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries();
                    c1Chart1.ChartGroups.Group0.ChartData.SeriesList[sLineNoA].Label = GetATrackTitle(i + 1);
                    SetLineAttributs(0, sLineNoA, iLinieNeu);
                    c1Chart1.ToolTip.Enabled = true;
                    // Indexing by i matches sLineNoA, since both start at 0 and step together; the
                    // tooltip shows Y with two decimals.
                    c1Chart1.ChartGroups.Group0.ChartData.SeriesList[i].TooltipText = "{#YVAL:0.00 }";
                    sLineNoA++;
                    iLinieNeu++;
                }
                iLinieNeu = 16;   // für D1 "neue Axis"
                for (int i = 0; i < m_nDigitaleSpuren; i++)        // für alle Digitalspuren
                {
                    c1Chart2.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries();
                    c1Chart2.ChartGroups.Group0.ChartData.SeriesList[sLineNoD].Label = GetDTrackTitle(i + 1);
                    // Digital series get their line attributes from a separate routine.
                    SetLineAttributsDTracks(0, sLineNoD, iLinieNeu); // eigener Attribute Set für digitale Spuren
                    c1Chart2.ToolTip.Enabled = true;
                    // Digital tooltips show Y without decimals.
                    c1Chart2.ChartGroups.Group0.ChartData.SeriesList[i].TooltipText = "{#YVAL:0 }";
                    sLineNoD++;
                    iLinieNeu++;
                }

                // Axis labels are set up before the lines are drawn.
                SetToNewAxisYLabels(1);

                // DrawLinesKS108 fills the series created above with data.
                DrawLinesKS108();
            }
            catch (Exception ex)
            {
                // Unlike the grid method, a failure here is only logged and shows no message box.
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-OV1) Exception: " + ex.Message);
            }
        }

        #endregion
    }
}
