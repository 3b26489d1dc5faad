using System;
using System.Drawing;
using System.Text;
using System.Resources;
using System.Windows.Forms;
using System.Data;


using TordeVel;

using System.Drawing.Printing;

using C1.Win.C1FlexGrid;
using Microsoft.Win32;


namespace GALMEVIA
{
	/// <summary>
	/// Summary description for ProgramEditor.
	/// </summary>

    internal partial class ProgramEditor : System.Windows.Forms.Form
    {
        private void MakeProgLineDiagram3504()
        {
            #region try-catch block
            try
            {
                Track1AxisMI.Visible = m_nAnalogeSpuren > 0;
                Track2AxisMI.Visible = m_nAnalogeSpuren > 1;
                Track3AxisMI.Visible = m_nAnalogeSpuren > 2;
                Track4AxisMI.Visible = m_nAnalogeSpuren > 3;
                // The menu items are updated before this return, so they also reflect a program
                // with no tracks.
                if (m_nAnalogeSpuren + m_nDigitaleSpuren <= 0) return;

                // scaling values
                double minYValue = double.MaxValue;
                double maxYValue = double.MinValue;
                double dWS;
                long XA = 0;

                if (m_nAnalogeSpuren < 2)
                    this.Track2AxisMI.Visible = false;
                else
                    this.Track2AxisMI.Visible = true;

                // determine min. max over all analog tracks
                for (int nSpur = 0; nSpur < m_nAnalogeSpuren; nSpur++)
                {
                    // transfer from curve limits
                    if (nSpur == 0 && ProgSpuren3504.A1Min != ProgSpuren3504.A1Max)
                    {
                        // Equal curve minimum and maximum are treated as no limit, and the range
                        // falls back to the segment target setpoints.
                        minYValue = Math.Min(minYValue, ProgSpuren3504.A1Min);
                        maxYValue = Math.Max(maxYValue, ProgSpuren3504.A1Max);
                    }
                    else if (nSpur == 1 && ProgSpuren3504.A2Min != ProgSpuren3504.A2Max)
                    {
                        minYValue = Math.Min(minYValue, ProgSpuren3504.A2Min);
                        maxYValue = Math.Max(maxYValue, ProgSpuren3504.A2Max);
                    }
                    else  // transfer from target limits
                    {
                        for (int i = 0; i < SegmSpuren3504.Length; i++)
                        {
                            if (nSpur == 0)
                            {
                                dWS = SegmSpuren3504[i].TargetSP1;
                                minYValue = dWS < minYValue ? dWS : minYValue;
                                maxYValue = dWS > maxYValue ? dWS : maxYValue;
                            }
                            else
                            {
                                // Every track after the first reads TargetSP2.
                                dWS = SegmSpuren3504[i].TargetSP2;
                                minYValue = dWS < minYValue ? dWS : minYValue;
                                maxYValue = dWS > maxYValue ? dWS : maxYValue;
                            }
                        }
                    }
                }

                // number of digital tracks
                int nDigitaleSpuren = this.m_nDigitaleSpuren;

                // calculate the time scaling
                for (int i = 0; i < SegmSpuren3504.Length; i++)
                {
                    // Only positive durations add time. Negative durations are ignored here, and
                    // DrawLines3504 gives those segments no analog point.
                    if (SegmSpuren3504[i].Duration > 0)
                        XA += SegmSpuren3504[i].Duration;
                    // A GOBACK segment adds the durations of segments GobackSeg up to i-1 once per
                    // cycle. For example, with durations 10, 20 and 30 s and a GOBACK at index 3
                    // with GobackSeg 1 and GobackCycles 2, XA = 60 + 2 * (20 + 30) = 160 s. This
                    // has to match the time DrawLines3504 reaches, so that the axis ends at the
                    // last point.
                    if (SegmSpuren3504[i].SegType == 6)  // GOBACK, calc dummy time
                    {
                        for (int k = 0; k < SegmSpuren3504[i].GobackCycles; k++)
                        {
                            for (int j = SegmSpuren3504[i].GobackSeg; j < i; j++)
                            {                              
                                XA += SegmSpuren3504[j].Duration;
                            }
                        }
                    }
                }

                // A sentinel that is still in place means no analog value was gathered, either
                // because there are no analog tracks or no segments, and the range falls back to 0
                // to 100.
                if (minYValue == double.MaxValue)
                    minYValue = 0;
                if (maxYValue == double.MinValue)
                    maxYValue = 100;

                // time scaling
                DateTime dtFrom = new DateTime(2006, 1, 1);
                // The X axis uses OLE Automation dates, in days, counted from a fixed origin, and
                // XA seconds are added to that origin. For example, XA = 90000 s gives dDays of
                // about 1.04, so the day field is shown. The "d" field is the day of the month, so
                // it counts from the origin's day, not from zero.
                double dMin = dtFrom.ToOADate();
                double dDays = XA / 86400.0;
                double dMax = dtFrom.AddSeconds(XA).ToOADate();

                this.c1Chart1.ChartArea.AxisX.Min = dMin;
                this.c1Chart1.ChartArea.AxisX.Max = dMax;
                this.c1Chart1.ChartArea.AxisX.AnnoFormat = C1.Win.C1Chart.FormatEnum.DateManual;
                if (dDays > 1.00)
                    this.c1Chart1.ChartArea.AxisX.AnnoFormatString = "d HH:mm:ss";
                else
                    this.c1Chart1.ChartArea.AxisX.AnnoFormatString = "HH:mm:ss";
  
                // Both charts get the same X range so that their time markers line up.
                dtFrom = new DateTime(2006, 1, 1);
                dMin = dtFrom.ToOADate();
                dDays = XA / 86400.0;
                dMax = dtFrom.AddSeconds(XA).ToOADate();

                this.c1Chart2.ChartArea.AxisX.Min = dMin;
                this.c1Chart2.ChartArea.AxisX.Max = dMax;
                this.c1Chart2.ChartArea.AxisX.AnnoFormat = C1.Win.C1Chart.FormatEnum.DateManual;
                if (dDays > 1.00)
                    this.c1Chart2.ChartArea.AxisX.AnnoFormatString = "d HH:mm:ss";
                else
                    this.c1Chart2.ChartArea.AxisX.AnnoFormatString = "HH:mm:ss";

                //Value scaling

                this.c1Chart1.ChartArea.AxisY.AnnoMethod = C1.Win.C1Chart.AnnotationMethodEnum.Values;

                c1Chart1.ChartArea.AxisY.Min = minYValue;
                c1Chart1.ChartArea.AxisY.Max = maxYValue;
                c1Chart1.ChartArea.AxisY.AutoMin = true;
                c1Chart1.ChartArea.AxisY.AutoMax = true;
                c1Chart1.ChartArea.AxisY.AutoMajor = true;
                c1Chart1.ChartArea.AxisY.AutoMinor = true;
                c1Chart1.ChartArea.AxisY.GridMajor.AutoSpace = true;
                c1Chart1.ChartArea.AxisY.GridMinor.AutoSpace = true;
                c1Chart1.ChartArea.AxisY.AnnoMethod = C1.Win.C1Chart.AnnotationMethodEnum.Values;
                c1Chart1.ChartArea.AxisY.Compass = C1.Win.C1Chart.CompassEnum.East;

                if (nDigitaleSpuren > 0)
                {
                    this.c1Chart2.Visible = true;
                    // Each digital track holds eight bit series, so the axis spans 1 to 8 * n + 1.
                    // For example, two digital tracks give 16 bit lines on an axis from 1 to 17.
                    c1Chart2.ChartArea.AxisY.Min = 1;
                    c1Chart2.ChartArea.AxisY.Max = 8 * nDigitaleSpuren + 1;
                    c1Chart2.ChartArea.AxisY.AutoMin = false;
                    c1Chart2.ChartArea.AxisY.GridMajor.Visible = false;
                    c1Chart2.ChartArea.AxisY.AutoMax = false;
                    c1Chart2.ChartArea.AxisY.Visible = true;
                    c1Chart2.ChartArea.AxisY.Compass = C1.Win.C1Chart.CompassEnum.East;

                    // With a single digital track, the axis title is taken from index 0, while the
                    // bit series use the 1-based indices 1 to 8.
                    if (this.m_nDigitaleSpuren == 1)
                        c1Chart2.ChartArea.AxisY.Text = GetDTrackTitle3504(0);
                    else
                        c1Chart2.ChartArea.AxisY.Text = m_Res.GetString("PROG_YAXIS");

                    c1Chart2.ChartArea.AxisY.Rotation = C1.Win.C1Chart.RotationEnum.Rotate270;
                }
                else
                {
                    c1Chart2.ChartArea.AxisY.Visible = false;
                    c1Chart2.Visible = false;
                }

                // Series and value labels are cleared before rebuilding, because the draw methods
                // append to series by index. Stale series would shift those indices.
                this.c1Chart1.ChartGroups.Group0.ChartData.SeriesList.Clear();
                this.c1Chart1.ChartGroups.Group1.ChartData.SeriesList.Clear();
                this.c1Chart1.ChartArea.AxisX.ValueLabels.Clear();

                this.c1Chart1.ChartArea.AxisX.AnnoMethod = C1.Win.C1Chart.AnnotationMethodEnum.ValueLabels;
                // One movable marker per chart starts at the left end of the time axis. A fresh
                // label is created after the Clear above, so its handler is attached once per
                // rebuild.
                C1.Win.C1Chart.ValueLabel vl = this.c1Chart1.ChartArea.AxisX.ValueLabels.AddNewLabel();

                vl.Appearance = C1.Win.C1Chart.ValueLabelAppearanceEnum.TriangleMarker;
                vl.Color = Color.Olive;
                vl.GridLine = true;
                vl.Moveable = true;
                vl.NumericValue = c1Chart1.ChartArea.AxisX.Min;
                
                vl.ValueChanged += new EventHandler(ValueLabelChangedHandler);
                vl.MarkerSize = 8;

                c1Chart1.Legend.Compass = m_ConfigData.LineChartData.LegendPosition;
                c1Chart1.Legend.Visible = m_ConfigData.LineChartData.LegendVisible;
                this.c1Chart1.BackColor = m_ConfigData.LineChartData.ChartBackColor;
                this.c1Chart1.BorderStyle = m_ConfigData.LineChartData.ChartBorder;


                // special for digital tracks

                this.c1Chart2.ChartGroups.Group0.ChartData.SeriesList.Clear();
                this.c1Chart2.ChartGroups.Group1.ChartData.SeriesList.Clear();
                this.c1Chart2.ChartArea.AxisX.ValueLabels.Clear();

                this.c1Chart2.ChartArea.AxisX.AnnoMethod = C1.Win.C1Chart.AnnotationMethodEnum.ValueLabels;
                C1.Win.C1Chart.ValueLabel vl2 = this.c1Chart2.ChartArea.AxisX.ValueLabels.AddNewLabel();

                vl2.Appearance = C1.Win.C1Chart.ValueLabelAppearanceEnum.TriangleMarker;
                vl2.Color = Color.Olive;
                vl2.GridLine = true;
                vl2.Moveable = true;
                vl2.NumericValue = c1Chart2.ChartArea.AxisX.Min;
                vl2.ValueChanged += new EventHandler(ValueLabelChangedHandlerD);
                vl2.MarkerSize = 8;
                
                c1Chart2.Legend.Compass = m_ConfigData.LineChartData.LegendPosition;
                c1Chart2.Legend.Visible = m_ConfigData.LineChartData.LegendVisible;
                this.c1Chart2.BackColor = m_ConfigData.LineChartData.ChartBackColor;
                this.c1Chart2.BorderStyle = m_ConfigData.LineChartData.ChartBorder;

                // Make all the legends    

                short n1 = 0;
                short n2 = 0;
                int LineID = 0;
                for (int nSpur = 0; nSpur < m_nAnalogeSpuren; nSpur++)
                {
                    c1Chart1.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries();
                    // Every analog track gets a series, so n1 equals nSpur in this loop.
                    c1Chart1.ChartGroups.Group0.ChartData.SeriesList[n1].Label = GetATrackTitle3504(nSpur + 1); ;
                    SetLineAttributs(0, n1, LineID);
                    this.c1Chart1.ToolTip.Enabled = true;
                    c1Chart1.ChartGroups.Group0.ChartData.SeriesList[nSpur].TooltipText = "{#YVAL:0.00 }";
                    n1++;
                    LineID++;
                }

                // Digital line IDs start at 16, apart from the analog IDs that start at 0.
                LineID = 16;
                for (int nSpur = 0; nSpur < 8 * m_nDigitaleSpuren; nSpur++)
                {
                    // Bits titled "NC" (any letter case) get no series, so from the first skipped
                    // bit onward n2 falls behind nSpur. DrawLines3504 rebuilds the same mapping
                    // with its own counter.
                    if(GetDTrackTitle3504(nSpur +1).ToUpper() == "NC")
                        continue;

                    c1Chart2.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries();
                    c1Chart2.ChartGroups.Group0.ChartData.SeriesList[n2].Label = GetDTrackTitle3504(nSpur + 1);
                    SetLineAttributsDTracks(0, n2, LineID);
                    this.c1Chart2.ToolTip.Enabled = true;
                    c1Chart2.ChartGroups.Group0.ChartData.SeriesList[n2].TooltipText = "{#YVAL:0 }";
                    n2++;
                    LineID++;
                }


                // Make all the lines

                long rgeltime = 0;   // local time

                // Rekursive Prozedur 
                DrawLines3504(0, SegmSpuren3504.Length, false, ref rgeltime);
            }
            #endregion
            #region catch (Exception E)
            catch (Exception E)
            {
                // Errors are only logged. The charts may be left partly rebuilt.
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-OV1) Exception: " + E.Message);
            }
            #endregion
        }

        /// <summary>
        /// refresh a series of segments
        /// </summary>
        /// <param name="startSegment"></param>
        /// <param name="endSegment"></param>
        /// <param name="XA">time of last segment duration</param>

        private void DrawLines3504(int startSegment, int endSegment, bool bIsGoback, ref long XA)
        {
            #region for segments to draw
            // Appends points for segments startSegment up to endSegment-1 to both charts. XA holds
            // the running program time in seconds. Each point sits at the end time of its segment,
            // so the lines ramp from one segment end to the next.
            for (int i = startSegment; i < endSegment; i++)
            {
                #region only if proper duration
                // Segment 0 is always drawn, even with a negative duration, so every series has a
                // first point for the edge logic to read. Other segments with a negative duration
                // add neither time nor an analog point.
                if (SegmSpuren3504[i].Duration >= 0 || i == 0)
                {

                    DateTime dt = new DateTime(2006, 1, 1);
                    double X = 0;

                    // segment ends here
                    if (i == 0)
                    {
                        // On a replay pass, segment 0 keeps the running time instead of restarting
                        // at zero.
                        if (!bIsGoback) XA = 0;
                        X = dt.AddSeconds(XA).ToOADate();
                    }
                    else
                    {
                        XA += SegmSpuren3504[i].Duration;
                        DateTime Dm = dt.AddSeconds(XA);
                        X = Dm.ToOADate();
                    }

                    // JUMP and JSRG segments (types 3 and 4) first add a point at the previous X
                    // with this segment's value, which gives a vertical edge before the normal
                    // point below. For i > 0 this reads the last X of the series, so the series
                    // must already hold a point.
                    if ((SegmSpuren3504[i].SegType == 3 || SegmSpuren3504[i].SegType == 4) && m_nAnalogeSpuren > 0)  // JUMP, JSRG
                    {
                        if (i == 0)
                        {
                            c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X.Add(X);
                        }
                        else
                        {
                            c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X.Add(c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X[c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X.Length - 1]);
                        }

                        c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].Y.Add(Get3504AnalogSpurValue(0, i));

                        if (m_nAnalogeSpuren > 1)
                        {
                            if (i == 0)
                            {
                                c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1].X.Add(X);
                            }
                            else
                            {
                                c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1].X.Add(c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1].X[c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1].X.Length - 1]);
                            }

                            c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1].Y.Add(Get3504AnalogSpurValue(1, i));
                        }
                    }
                    // segment draw
                    else if (SegmSpuren3504[i].SegType == 6 && !bIsGoback)    // GOBACK
                    {
                        for (int k = 0; k < SegmSpuren3504[i].GobackCycles; k++)  // draw GOBACK
                        {
                            // Each GOBACK cycle replays segments GobackSeg up to i-1 through a
                            // recursive call with bIsGoback true, so a GOBACK met during a replay
                            // is not expanded again. XA is passed by reference, so each replay
                            // continues from the time the previous one ended. X is then moved to
                            // the time after the last replay, so the GOBACK segment's own point
                            // lands after the repeats.
                            DrawLines3504(SegmSpuren3504[i].GobackSeg, i, true, ref XA);
                            X = dt.AddSeconds(XA).ToOADate();
                        }
                    }
                    // Only the first two analog series receive points here. Any further analog
                    // series created by MakeProgLineDiagram3504 stay empty.
                    if (m_nAnalogeSpuren > 0)
                    {
                        c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X.Add(X);
                        c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].Y.Add(Get3504AnalogSpurValue(0, i));
                    }

                    if (m_nAnalogeSpuren > 1)
                    {
                        c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1].X.Add(X);
                        c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1].Y.Add(Get3504AnalogSpurValue(1, i));
                    }
                }
                #endregion
  
                int nSerie = -1;
                for (int nSpur = 0; nSpur < 8 * m_nDigitaleSpuren; nSpur++)
                {
                    // This skip must match the series creation in MakeProgLineDiagram3504 exactly.
                    // nSerie counts only the bits not titled "NC", so it stays aligned with the
                    // series indices, while nSpur remains the raw bit index passed to
                    // Get3504SpurValue.
                    if(GetDTrackTitle3504(nSpur + 1).ToUpper() == "NC")
                        continue;
                    nSerie++;
 
                    if (SegmSpuren3504[i].Duration >= 0 || i == 0)
                    {
                        DateTime dt = new DateTime(2006, 1, 1);
                        double X = 0;
    
                        // Only the first pass starts a digital series at the origin. On a replay,
                        // segment 0 continues from the series' last point like any other segment.
                        if (i == 0 && !bIsGoback)
                        {
                            X = dt.ToOADate();
                            c1Chart2.ChartGroups.Group0.ChartData.SeriesList[nSerie].X.Add(X);
                            c1Chart2.ChartGroups.Group0.ChartData.SeriesList[nSerie].Y.Add(Get3504SpurValue(nSpur, i));
                        }
                        else
                        {
                            double X_VAL = Get3504SpurValue(nSpur, i);

                            int lastpoint = c1Chart2.ChartGroups.Group0.ChartData.SeriesList[nSerie].X.Length - 1;

                            // A digital step is drawn as two points: a vertical edge at the
                            // series' last X with the new value, then a flat run to the end of
                            // this segment. For example, if the last point is at 10 s and this
                            // segment ends at 30 s with value 1, the points (10 s, 1) and (30 s,
                            // 1) are added.
                            X = (double)c1Chart2.ChartGroups.Group0.ChartData.SeriesList[nSerie].X[lastpoint];
                            c1Chart2.ChartGroups.Group0.ChartData.SeriesList[nSerie].X.Add(X);
                            c1Chart2.ChartGroups.Group0.ChartData.SeriesList[nSerie].Y.Add(X_VAL);

                            // XA was already advanced for this segment in the analog block above,
                            // which runs whether or not there are analog tracks. This block must
                            // stay after it, or the digital step would end one segment early.
                            X = dt.AddSeconds(XA).ToOADate();
                            c1Chart2.ChartGroups.Group0.ChartData.SeriesList[nSerie].X.Add(X);
                            c1Chart2.ChartGroups.Group0.ChartData.SeriesList[nSerie].Y.Add(X_VAL);
                        }
                    }
                }
            }
            #endregion
        }


        ///***************************************************************************************
        // program curve build 2404s
        ///***************************************************************************************

        private void MakeProgLineDiagram2404()
        {
            #region try-catch block
            // Builds the same chart layout as MakeProgLineDiagram3504 from SegmSpuren2404. Curve
            // limits, track titles and digital bit titles are still read through the 3504 members.
            try
            {
                Track1AxisMI.Visible = m_nAnalogeSpuren > 0;
                Track2AxisMI.Visible = m_nAnalogeSpuren > 1;
                Track3AxisMI.Visible = m_nAnalogeSpuren > 2;
                Track4AxisMI.Visible = m_nAnalogeSpuren > 3;
                if (m_nAnalogeSpuren + m_nDigitaleSpuren <= 0) return;

                // scaling values
                double minYValue = double.MaxValue;
                double maxYValue = double.MinValue;
                double dWS;
                long XA = 0;

                if (m_nAnalogeSpuren < 2)
                    this.Track2AxisMI.Visible = false;
                else
                    this.Track2AxisMI.Visible = true;

                // determine min. max over all analog tracks
                for (int nSpur = 0; nSpur < m_nAnalogeSpuren; nSpur++)
                {
                    // transfer from curve limits
                    if (nSpur == 0 && ProgSpuren3504.A1Min != ProgSpuren3504.A1Max)
                    {
                        minYValue = Math.Min(minYValue, ProgSpuren3504.A1Min);
                        maxYValue = Math.Max(maxYValue, ProgSpuren3504.A1Max);
                    }
                    else if (nSpur == 1 && ProgSpuren3504.A2Min != ProgSpuren3504.A2Max)
                    {
                        minYValue = Math.Min(minYValue, ProgSpuren3504.A2Min);
                        maxYValue = Math.Max(maxYValue, ProgSpuren3504.A2Max);
                    }
                    else  // transfer from target limits
                    {
                        for (int i = 0; i < SegmSpuren2404.Length; i++)
                        {
                            // Only the first track contributes target setpoints. Later tracks
                            // without curve limits leave the range unchanged.
                            if (nSpur == 0)
                            {
                                dWS = SegmSpuren2404[i].tGt;
                                minYValue = dWS < minYValue ? dWS : minYValue;
                                maxYValue = dWS > maxYValue ? dWS : maxYValue;
                            }
                        }
                    }
                }

                // number of digital tracks
                int nDigitaleSpuren = this.m_nDigitaleSpuren;

                // calculate the time scaling
                for (int i = 0; i < SegmSpuren2404.Length; i++)
                {
                    // No GOBACK replay is added here, unlike the 3504 time scaling.
                    if (SegmSpuren2404[i].dur > 0)
                        XA += SegmSpuren2404[i].dur;
                }

                if (minYValue == double.MaxValue)
                    minYValue = 0;
                if (maxYValue == double.MinValue)
                    maxYValue = 100;

                // time scaling
                DateTime dtFrom = new DateTime(2006, 1, 1);
                double dMin = dtFrom.ToOADate();
                double dDays = XA / 86400.0;
                double dMax = dtFrom.AddSeconds(XA).ToOADate();

                this.c1Chart1.ChartArea.AxisX.Min = dMin;
                this.c1Chart1.ChartArea.AxisX.Max = dMax;
                this.c1Chart1.ChartArea.AxisX.AnnoFormat = C1.Win.C1Chart.FormatEnum.DateManual;
                if (dDays > 1.00)
                    this.c1Chart1.ChartArea.AxisX.AnnoFormatString = "d HH:mm:ss";
                else
                    this.c1Chart1.ChartArea.AxisX.AnnoFormatString = "HH:mm:ss";

                dtFrom = new DateTime(2006, 1, 1);
                dMin = dtFrom.ToOADate();
                dDays = XA / 86400.0;
                dMax = dtFrom.AddSeconds(XA).ToOADate();

                this.c1Chart2.ChartArea.AxisX.Min = dMin;
                this.c1Chart2.ChartArea.AxisX.Max = dMax;
                this.c1Chart2.ChartArea.AxisX.AnnoFormat = C1.Win.C1Chart.FormatEnum.DateManual;
                if (dDays > 1.00)
                    this.c1Chart2.ChartArea.AxisX.AnnoFormatString = "d HH:mm:ss";
                else
                    this.c1Chart2.ChartArea.AxisX.AnnoFormatString = "HH:mm:ss";

                //Value scaling

                this.c1Chart1.ChartArea.AxisY.AnnoMethod = C1.Win.C1Chart.AnnotationMethodEnum.Values;

                c1Chart1.ChartArea.AxisY.Min = minYValue;
                c1Chart1.ChartArea.AxisY.Max = maxYValue;
                c1Chart1.ChartArea.AxisY.AutoMin = true;
                c1Chart1.ChartArea.AxisY.AutoMax = true;
                c1Chart1.ChartArea.AxisY.AutoMajor = true;
                c1Chart1.ChartArea.AxisY.AutoMinor = true;
                c1Chart1.ChartArea.AxisY.GridMajor.AutoSpace = true;
                c1Chart1.ChartArea.AxisY.GridMinor.AutoSpace = true;
                c1Chart1.ChartArea.AxisY.AnnoMethod = C1.Win.C1Chart.AnnotationMethodEnum.Values;
                c1Chart1.ChartArea.AxisY.Compass = C1.Win.C1Chart.CompassEnum.East;

                if (nDigitaleSpuren > 0)
                {
                    this.c1Chart2.Visible = true;
                    c1Chart2.ChartArea.AxisY.Min = 1;
                    c1Chart2.ChartArea.AxisY.Max = 8 * nDigitaleSpuren + 1;
                    c1Chart2.ChartArea.AxisY.AutoMin = false;
                    c1Chart2.ChartArea.AxisY.GridMajor.Visible = false;
                    c1Chart2.ChartArea.AxisY.AutoMax = false;
                    c1Chart2.ChartArea.AxisY.Visible = true;
                    c1Chart2.ChartArea.AxisY.Compass = C1.Win.C1Chart.CompassEnum.East;

                    if (this.m_nDigitaleSpuren == 1)
                        c1Chart2.ChartArea.AxisY.Text = GetDTrackTitle3504(0);
                    else
                        c1Chart2.ChartArea.AxisY.Text = m_Res.GetString("PROG_YAXIS");

                    c1Chart2.ChartArea.AxisY.Rotation = C1.Win.C1Chart.RotationEnum.Rotate270;
                }
                else
                {
                    c1Chart2.ChartArea.AxisY.Visible = false;
                    c1Chart2.Visible = false;
                }

                this.c1Chart1.ChartGroups.Group0.ChartData.SeriesList.Clear();
                this.c1Chart1.ChartGroups.Group1.ChartData.SeriesList.Clear();
                this.c1Chart1.ChartArea.AxisX.ValueLabels.Clear();

                this.c1Chart1.ChartArea.AxisX.AnnoMethod = C1.Win.C1Chart.AnnotationMethodEnum.ValueLabels;
                C1.Win.C1Chart.ValueLabel vl = this.c1Chart1.ChartArea.AxisX.ValueLabels.AddNewLabel();

                vl.Appearance = C1.Win.C1Chart.ValueLabelAppearanceEnum.TriangleMarker;
                vl.Color = Color.Olive;
                vl.GridLine = true;
                vl.Moveable = true;
                vl.NumericValue = c1Chart1.ChartArea.AxisX.Min;

                vl.ValueChanged += new EventHandler(ValueLabelChangedHandler);
                vl.MarkerSize = 8;

                c1Chart1.Legend.Compass = m_ConfigData.LineChartData.LegendPosition;
                c1Chart1.Legend.Visible = m_ConfigData.LineChartData.LegendVisible;
                this.c1Chart1.BackColor = m_ConfigData.LineChartData.ChartBackColor;
                this.c1Chart1.BorderStyle = m_ConfigData.LineChartData.ChartBorder;


                // special for digital tracks

                this.c1Chart2.ChartGroups.Group0.ChartData.SeriesList.Clear();
                this.c1Chart2.ChartGroups.Group1.ChartData.SeriesList.Clear();
                this.c1Chart2.ChartArea.AxisX.ValueLabels.Clear();

                this.c1Chart2.ChartArea.AxisX.AnnoMethod = C1.Win.C1Chart.AnnotationMethodEnum.ValueLabels;
                C1.Win.C1Chart.ValueLabel vl2 = this.c1Chart2.ChartArea.AxisX.ValueLabels.AddNewLabel();

                vl2.Appearance = C1.Win.C1Chart.ValueLabelAppearanceEnum.TriangleMarker;
                vl2.Color = Color.Olive;
                vl2.GridLine = true;
                vl2.Moveable = true;
                vl2.NumericValue = c1Chart2.ChartArea.AxisX.Min;
                vl2.ValueChanged += new EventHandler(ValueLabelChangedHandlerD);
                vl2.MarkerSize = 8;

                c1Chart2.Legend.Compass = m_ConfigData.LineChartData.LegendPosition;
                c1Chart2.Legend.Visible = m_ConfigData.LineChartData.LegendVisible;
                this.c1Chart2.BackColor = m_ConfigData.LineChartData.ChartBackColor;
                this.c1Chart2.BorderStyle = m_ConfigData.LineChartData.ChartBorder;

                // Make all the legends    

                short n1 = 0;
                short n2 = 0;
                int LineID = 0;
                for (int nSpur = 0; nSpur < m_nAnalogeSpuren; nSpur++)
                {
                    c1Chart1.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries();
                    c1Chart1.ChartGroups.Group0.ChartData.SeriesList[n1].Label = GetATrackTitle3504(nSpur + 1); ;
                    SetLineAttributs(0, n1, LineID);
                    this.c1Chart1.ToolTip.Enabled = true;
                    c1Chart1.ChartGroups.Group0.ChartData.SeriesList[nSpur].TooltipText = "{#YVAL:0.00 }";
                    n1++;
                    LineID++;
                }

                LineID = 16;
                for (int nSpur = 0; nSpur < 8 * m_nDigitaleSpuren; nSpur++)
                {
                    if (GetDTrackTitle3504(nSpur + 1).ToUpper() == "NC")
                        continue;

                    c1Chart2.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries();
                    c1Chart2.ChartGroups.Group0.ChartData.SeriesList[n2].Label = GetDTrackTitle3504(nSpur + 1);
                    SetLineAttributsDTracks(0, n2, LineID);
                    this.c1Chart2.ToolTip.Enabled = true;
                    c1Chart2.ChartGroups.Group0.ChartData.SeriesList[n2].TooltipText = "{#YVAL:0 }";
                    n2++;
                    LineID++;
                }


                // Make all the lines

                long rgeltime = 0;   // local time

                // DrawLines2404 does not read the bIsGoback flag.
                DrawLines2404(0, SegmSpuren2404.Length, false, ref rgeltime);
            }
            #endregion
            #region catch (Exception E)
            catch (Exception E)
            {
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-OV1) Exception: " + E.Message);
            }
            #endregion
        }

        /// <summary>
        /// refresh a series of segments
        /// </summary>
        /// <param name="startSegment"></param>
        /// <param name="endSegment"></param>
        /// <param name="XA">time of last segment duration</param>

        private void DrawLines2404(int startSegment, int endSegment, bool bIsGoback, ref long XA)
        {
            #region for segments to draw
            // Works like DrawLines3504 but without GOBACK replay. Segment 0 always resets the
            // running time to zero.
            for (int i = startSegment; i < endSegment; i++)
            {
                #region only if proper duration
                if (SegmSpuren2404[i].dur >= 0 || i == 0)
                {

                    DateTime dt = new DateTime(2006, 1, 1);
                    double X = 0;

                    // segment ends here
                    if (i == 0)
                    {
                        XA = 0;
                        X = dt.ToOADate();
                    }
                    else
                    {
                        XA += SegmSpuren2404[i].dur;
                        X = dt.AddSeconds(XA).ToOADate();
                    }

                    if ((SegmSpuren2404[i].Type == 3 || SegmSpuren2404[i].Type == 4) && m_nAnalogeSpuren > 0)  // JUMP, JSRG
                    {
                        if (i == 0)
                        {
                            c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X.Add(X);
                        }
                        else
                        {
                            c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X.Add(c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X[c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X.Length - 1]);
                        }

                        c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].Y.Add(Get2404AnalogSpurValue(0, i));

                        if (m_nAnalogeSpuren > 1)
                        {
                            if (i == 0)
                            {
                                c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1].X.Add(X);
                            }
                            else
                            {
                                c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1].X.Add(c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1].X[c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1].X.Length - 1]);
                            }

                            c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1].Y.Add(Get2404AnalogSpurValue(1, i));
                        }
                    }
                    if (m_nAnalogeSpuren > 0)
                    {
                        c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X.Add(X);
                        c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].Y.Add(Get2404AnalogSpurValue(0, i));
                    }

                    if (m_nAnalogeSpuren > 1)
                    {
                        c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1].X.Add(X);
                        c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1].Y.Add(Get2404AnalogSpurValue(1, i));
                    }
                }
                #endregion

                int nSerie = -1;
                for (int nSpur = 0; nSpur < 8 * m_nDigitaleSpuren; nSpur++)
                {
                    if (GetDTrackTitle3504(nSpur + 1).ToUpper() == "NC")
                        continue;
                    nSerie++;

                    if (SegmSpuren2404[i].dur >= 0 || i == 0)
                    {
                        DateTime dt = new DateTime(2006, 1, 1);
                        double X = 0;

                        // Every pass starts the digital series at the origin on segment 0.
                        if (i == 0)
                        {
                            X = dt.ToOADate();
                            c1Chart2.ChartGroups.Group0.ChartData.SeriesList[nSerie].X.Add(X);
                            c1Chart2.ChartGroups.Group0.ChartData.SeriesList[nSerie].Y.Add(Get2404SpurValue(nSpur, i));
                        }
                        else
                        {
                            double X_VAL = Get2404SpurValue(nSpur, i);

                            int lastpoint = c1Chart2.ChartGroups.Group0.ChartData.SeriesList[nSerie].X.Length - 1;

                            X = (double)c1Chart2.ChartGroups.Group0.ChartData.SeriesList[nSerie].X[lastpoint];
                            c1Chart2.ChartGroups.Group0.ChartData.SeriesList[nSerie].X.Add(X);
                            c1Chart2.ChartGroups.Group0.ChartData.SeriesList[nSerie].Y.Add(X_VAL);

                            // XA was advanced in the analog block above, so this block must stay
                            // after it.
                            X = dt.AddSeconds(XA).ToOADate();
                            c1Chart2.ChartGroups.Group0.ChartData.SeriesList[nSerie].X.Add(X);
                            c1Chart2.ChartGroups.Group0.ChartData.SeriesList[nSerie].Y.Add(X_VAL);
                        }
                    }
                }
            }
            #endregion
        }


        private double Get3504AnalogSpurValue(int spur, int segm)
        {
            // Track 0 reads TargetSP1 and every other track reads TargetSP2.
            double val = spur == 0 ? SegmSpuren3504[segm].TargetSP1 : SegmSpuren3504[segm].TargetSP2;

            double value = val;
            // Setpoints at or below -32768 are replaced by the track's curve minimum, so the line
            // drops to the bottom of the configured range.
            if (val <= -32768)
            {
                if (spur == 0)
                    val = ProgSpuren3504.A1Min;
                else
                    val = ProgSpuren3504.A2Min;
            }
            value = val;

            return (value);
        }

        private double Get2404AnalogSpurValue(int spur, int segm)
        {
            // Only track 0 has setpoints in this segment type. Every other track reads 0.
            double val = spur == 0 ? SegmSpuren2404[segm].tGt : 0;

            double value = val;
            if (val <= -32768)
            {
                if (spur == 0)
                    val = ProgSpuren3504.A1Min;
                else
                    val = ProgSpuren3504.A2Min;
            }
            value = val;

            return (value);
        }


        ///<summary>
        ///calculates the binary value of a track bit
        ///segm : no of the segment
        ///bitNo []: bit number
        ///</summary>

        private Boolean Get3504BitValue(int segm, int bitNo)
        {
            // Returns true when bit bitNo of the segment's EventOuts is set, where bit 0 is the
            // least significant. For example, EventOuts 5 (binary 101) gives true for bits 0 and 2
            // and false for bit 1. A negative short is sign-extended in the & with an int, so bits
            // 15 to 30 then test true.
            short EventOuts = SegmSpuren3504[segm].EventOuts;
            int bitset = 0;

            bitset = 1 << bitNo;
            if ((EventOuts & bitset) == bitset)
                return true;
            else
                return false;
        }

        
     }
}
