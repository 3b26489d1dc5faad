/*
 * Builds the point series of the program editor's two C1 charts from the segment tables, and shows
 * the curve values at the movable X-axis marker. Each DrawLines variant walks the segments of
 * every track and sums their durations in seconds from a fixed start date. It appends X/Y points,
 * with X stored as OLE Automation dates. Analog values go to chart 1 and digital levels to chart
 * 2, or to chart 1 group 1 in DrawLinesKS108x, with levels mapped by GetAnalogSpurValue,
 * GetSpurValue and GetTrackBitValue. The KS108 digital passes read back points already appended
 * for analog track 0, so the analog pass of a segment must run first. ValueLabelChangedChart1
 * reads the drawn points back, maps them with CalcSpurValue and mirrors the marker to chart 2.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TordeVel;
using NorlaRel;
using PELRAVELProjectBase;


namespace GALMEVIA
{
	internal partial class ProgramEditor : Form
	{
		/// <summary>
		/// Builds the text of chart 1's first X-axis value label from the curve values at the
		/// label's X position. When bFromChart2 is false, it also moves chart 2's label to the same
		/// X and calls ValueLabelChangedChart2 with true; when it is true, chart 2 is left alone.
		/// Any exception is shown in a message box and not rethrown.
		/// </summary>
		private void ValueLabelChangedChart1(object sender, EventArgs e, bool bFromChart2)
		{
			try
			{
				C1.Win.C1Chart.Area area1 = this.c1Chart1.ChartArea;
				C1.Win.C1Chart.Area area2 = this.c1Chart2.ChartArea;
				string sLabel = null;
				int iIndex = 0;

				// Without a first value label there is no marker position, so nothing is built.
				if (area1.AxisX.ValueLabels[0] == null)
					return;

				// The marker X is an OLE Automation date, the same unit the DrawLines methods
				// write into the series X values.
				double dLineValue = area1.AxisX.ValueLabels[0].NumericValue;

				// Ab Version 1.4.1 werden auch die Werte bei den einzelnen Kurven angezeigt !!

				for (int iGrp = 0; iGrp < c1Chart1.ChartGroups.Count; iGrp++)
				{
					// Each series of each group is scanned on its own, so one label entry at most
					// comes from each series.
					for (int iSeries = 0; iSeries < c1Chart1.ChartGroups[iGrp].ChartData.SeriesList.Count; iSeries++)
					{
						C1.Win.C1Chart.ChartDataSeries cds = c1Chart1.ChartGroups[iGrp].ChartData.SeriesList[iSeries];

						int iSize = cds.X.Length;

						// The arrays get X's length but are filled only up to the shorter of X and
						// Y.
						double [] xValues = new double[iSize];
						double [] yValues = new double[iSize];

						string sLabelx = c1Chart1.ChartGroups[iGrp].ChartData.SeriesList[iSeries].Label;


						if (iSize > c1Chart1.ChartGroups[iGrp].ChartData.SeriesList[iSeries].Y.Length)
							iSize = c1Chart1.ChartGroups[iGrp].ChartData.SeriesList[iSeries].Y.Length;

						for (int i = 0; i < iSize; i++)
						{
							xValues[i] = System.Convert.ToDouble(c1Chart1.ChartGroups[iGrp].ChartData.SeriesList[iSeries].X[i]);
							yValues[i] = System.Convert.ToDouble(c1Chart1.ChartGroups[iGrp].ChartData.SeriesList[iSeries].Y[i]);
						}

						double span;

						// The time header is built once, while the first series is handled. An
						// axis span over 1 means more than one day, so the day of month is shown
						// too; a span of 0.5 shows only HH:mm:ss.
						if (sLabel == null)
						{
							span = this.c1Chart1.ChartArea.AxisX.Max - this.c1Chart1.ChartArea.AxisX.Min;

							if (span > 1)
								sLabel = "\n" + DateTime.FromOADate(dLineValue).ToString("d HH:mm:ss");
							else
								sLabel = "\n" + DateTime.FromOADate(dLineValue).ToString("HH:mm:ss");
						}

						int anzahl = xValues.Length;

						for (int i = 0; i < anzahl; i++)
						{
							double m = xValues[i];
							double n = yValues[i];

							// The first point at or past the marker decides. An exact hit uses
							// that point's own value, and break ends the scan of this series.
							if (m == dLineValue)
							{
								// Turns the chart Y back into the track's own range; the series
								// number is used as the track number in every group.
								n = CalcSpurValue(iSeries, n);

								if (iGrp == 0)
								{
									// iIndex counts entries across all series. Even entries start
									// a new line and odd ones follow after four spaces, so the
									// label shows two values per line.
									if (iIndex % 2 == 0)
										sLabel += "\n" + sLabelx + " = " + n.ToString("0.00");
									else
										sLabel += "    " + sLabelx + " = " + n.ToString("0.00");
								}
								else
								{
									// Groups after group 0 hold on/off levels, shown as 1 for any
									// positive value and 0 otherwise.
									if (n > 0)
										n = 1;
									else
										n = 0;

									if (iIndex % 2 == 0)
										sLabel += "\n" + sLabelx + " = " + n.ToString("0");
									else
										sLabel += "    " + sLabelx + " = " + n.ToString("0");
								}

								iIndex ++;
								// Records when values were last found at the marker.
								dtLineMoved = DateTime.Now;
								break;
							}
							else if (m > dLineValue && i > 0)
							{
								// The marker lies between points i-1 and i, so the value is
								// interpolated linearly. With (10, 2) and (20, 6) and the marker
								// at 15, this gives 2 + 4 * 5 / 10 = 4. A marker before the first
								// point or after the last point adds no entry for this series.
								double m1 = xValues[i-1];
								double n1 = yValues[i-1];

								double nValue = ((n - n1) * (dLineValue - m1) / (m - m1)) + n1;
								nValue = CalcSpurValue(iSeries, nValue);

								if (iGrp == 0)
								{
									if (iIndex % 2 == 0)
										sLabel += "\n" + sLabelx + " = " + nValue.ToString("0.00");
									else
										sLabel += "    " + sLabelx + " = " + nValue.ToString("0.00");

									iIndex ++;					
								}
								else
								{
									if (nValue == double.NaN)
										nValue = 0;

									if (nValue > 0)
										nValue = 1;
									else
										nValue = 0;

									if (iIndex % 2 == 0)
										sLabel += "\n" + sLabelx + " = " + nValue.ToString("0");
									else
										sLabel += "    " + sLabelx + " = " + nValue.ToString("0");

									iIndex ++;
								}
								
								dtLineMoved = DateTime.Now;
								break;
							}
						}
					}
				}

				// sLabel stays null only when chart 1 has no series; the old label text is then
				// kept.
				if (sLabel != null)
					area1.AxisX.ValueLabels[0].Text = sLabel;

				if (!bFromChart2)
				{
					// Moves chart 2's marker to the same X so that both charts show the same
					// moment.
					area2.AxisX.ValueLabels[0].NumericValue = dLineValue;
					ValueLabelChangedChart2(sender, e, true);
				}
			}
			catch (Exception exc)
			{
				ShowMessage(exc.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		
		/// <summary>
		/// Draws KS108 programs segment by segment. In each segment, the analog tracks go to chart
		/// 1 group 0 first, then every digital track goes to chart 2. An analog track skips a later
		/// segment whose own SegmTime is negative, and the digital tracks skip it when analog track
		/// 0's SegmTime is negative. alTime holds each analog track's summed seconds; alBreakTim
		/// holds the last delay or hold time used for a digital track.
		/// </summary>
		private void DrawLinesKS108()
		{
			long [] alTime = new long[m_nAnalogeSpuren];
			long [] alBreakTim = new long[m_nDigitaleSpuren];

			// Index into chart 1's group 0, series 0, of the last point that analog track 0 added
			// for the current segment. It is raised for each segment track 0 draws and once more when
			// track 0 adds a step point. The digital tracks use it as the segment end, so they must be
			// drawn after the analog tracks of the same segment.
			int iGroup1Point = -1;

			for (int iSegm = 0; iSegm < m_AnzSegmente; iSegm++)
			{
				for (int iTrack = 0; iTrack < m_nAnalogeSpuren; iTrack++)
				{
					if (this.SegmASpurenKS108[iTrack, iSegm].SegmTime >= 0 || iSegm == 0)
					{
						DateTime dtStart = new DateTime (2006, 1, 1);
						double dSegmTime = 0;
						if (iTrack == 0)
							iGroup1Point ++;

						if (iSegm == 0)
						{
							alTime[iTrack] = 0;
							// Segment 0 starts every analog track at the start date and resets its
							// running sum.
							dSegmTime = dtStart.ToOADate();
						}
						else
						{
							// X is the start date plus the summed seconds in OLE Automation units,
							// where one day is 1.0; a sum of 90 s gives start + 90/86400, about
							// start + 0.00104.
							alTime[iTrack] += this.SegmASpurenKS108[iTrack, iSegm].SegmTime;
							DateTime dt = dtStart.AddSeconds(alTime[iTrack]);
							dSegmTime = dt.ToOADate();
						}
          
						// Types 3 and 7 first add a step point at the previous point's X (the
						// start for segment 0) with the new value, so the line jumps at the
						// segment start and stays flat. Other types add only the end point, so the
						// line slopes from the previous value to the new one.
						if (this.SegmASpurenKS108[iTrack, iSegm].Type == 3 || this.SegmASpurenKS108[iTrack, iSegm].Type == 7)
						{
							if (iTrack == 0)
								iGroup1Point ++;

							if (iSegm == 0)
								c1Chart1.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
							else
								c1Chart1.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Add(c1Chart1.ChartGroups.Group0.ChartData.SeriesList[iTrack].X[c1Chart1.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Length-1]);

							c1Chart1.ChartGroups.Group0.ChartData.SeriesList[iTrack].Y.Add(GetAnalogSpurValue(iTrack, iSegm));
						}

						c1Chart1.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
						c1Chart1.ChartGroups.Group0.ChartData.SeriesList[iTrack].Y.Add(GetAnalogSpurValue(iTrack, iSegm));
					}
				}

				for (int iTrack = 0; iTrack < m_nDigitaleSpuren; iTrack++)
				{
					// Digital tracks follow analog track 0's segments, because they end at the
					// chart 1 point that iGroup1Point marks.
					if (this.SegmASpurenKS108[0, iSegm].SegmTime >= 0 || iSegm == 0)
					{
						DateTime dtStart = new DateTime (2006, 1, 1);

						double dSegmTime;

						if (iSegm == 0)
						{
							alBreakTim[iTrack] = 0;
							dSegmTime = dtStart.ToOADate();

							// Segment 0 gives a single start point at the track's set level.
							c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
							c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].Y.Add(GetSpurValue(iTrack, iSegm));
						}
						else
						{
							double nOffset;
							double dValue = iTrack;

							dValue = GetSpurValue(iTrack, iSegm);

							// nOffset is the level of the opposite state. For a SetValue above 0
							// it is the off level, Y min + iTrack; otherwise it is the on level, Y
							// min + iTrack + 0.6. These match GetSpurValue for a SetValue of 1:
							// with Y min 0 and track 2, off is 2 and on is 2.6.
							if (this.SegmDSpurenKS108[iTrack, iSegm].SetValue > 0)
								nOffset = iTrack + c1Chart2.ChartArea.AxisY.Min;
							else
								nOffset = c1Chart2.ChartArea.AxisY.Min + ((iTrack+1) - 0.40);

							int nIndex = c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Length-1;

							// With no delay and no hold time, the track steps vertically to the
							// set level at the previous end and stays flat up to the segment end.
							if (this.SegmDSpurenKS108[iTrack, iSegm].DTime <= 0 && this.SegmDSpurenKS108[iTrack, iSegm].OTime <= 0)
							{
								nIndex = c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Length-1;
								dSegmTime = (double)c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X[nIndex];
								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].Y.Add(dValue);

								// The segment end is the X of analog track 0's point iGroup1Point
								// in chart 1.
								dSegmTime = (double)c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X[iGroup1Point];
								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].Y.Add(dValue);
							}
							else if (this.SegmDSpurenKS108[iTrack, iSegm].DTime > 0 && this.SegmDSpurenKS108[iTrack, iSegm].OTime <= 0)
							{
								// With a delay only, the points are the opposite level at the
								// previous end, the set level at the previous end plus DTime
								// seconds, then the set level at the segment end.
								nIndex = c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Length-1;
								dSegmTime = (double)c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X[nIndex];
								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].Y.Add(nOffset);

								alBreakTim[iTrack] = this.SegmDSpurenKS108[iTrack, iSegm].DTime;

								DateTime date = DateTime.MinValue;

								// DateTime.MinValue plus a duration under one day converts to a
								// bare day fraction, so 3600 s gives 1/24, about 0.0417, which is
								// added to the previous X. Only durations under one day convert
								// this way. The sum is capped at the segment end.
								dSegmTime = (double)c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X[nIndex] + date.AddSeconds(alBreakTim[iTrack]).ToOADate();

								if (dSegmTime > (double)c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X[iGroup1Point])
								{							
									dSegmTime = (double)c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X[iGroup1Point];
								}

								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].Y.Add(dValue);

								dSegmTime = (double)c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X[iGroup1Point];
								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].Y.Add(dValue);
							}
							else if (this.SegmDSpurenKS108[iTrack, iSegm].DTime > 0 && this.SegmDSpurenKS108[iTrack, iSegm].OTime > 0)
							{
								// With both delay and hold, the points are: the opposite level at
								// the previous end and again at end + DTime, the set level at that
								// same X, and the opposite level at that X + OTime. The opposite
								// level is then added at the segment end if time is left. Each
								// time is capped at the segment end.
								alBreakTim[iTrack] = this.SegmDSpurenKS108[iTrack, iSegm].DTime;

								DateTime date = DateTime.MinValue;

								nIndex = c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Length-1;
								dSegmTime = (double)c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X[nIndex];
								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].Y.Add(nOffset);

								dSegmTime = (double)c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X[nIndex] + date.AddSeconds(alBreakTim[iTrack]).ToOADate();

								if (dSegmTime > (double)c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X[iGroup1Point])
								{							
									dSegmTime = (double)c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X[iGroup1Point];
								}

								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].Y.Add(nOffset);

								alBreakTim[iTrack] = this.SegmDSpurenKS108[iTrack, iSegm].OTime;

								date = DateTime.MinValue;

								// nIndex now points at the delay-end point just added, so the hold
								// time is counted from there.
								nIndex = c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Length-1;
								dSegmTime = (double)c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X[nIndex];
								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].Y.Add(dValue);

								dSegmTime += date.AddSeconds(alBreakTim[iTrack]).ToOADate();

								if (dSegmTime > (double)c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X[iGroup1Point])
								{							
									dSegmTime = (double)c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X[iGroup1Point];
								}

								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].Y.Add(nOffset);

								// The extension to the segment end is added only when the hold did
								// not already reach it.
								if (dSegmTime != (double)c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X[iGroup1Point])
								{
									dSegmTime = (double)c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X[iGroup1Point];
									c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
									c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].Y.Add(nOffset);
								}
							}
							else if (this.SegmDSpurenKS108[iTrack, iSegm].DTime <= 0 && this.SegmDSpurenKS108[iTrack, iSegm].OTime > 0)
							{
								// With a hold only, the set level runs from the previous end to
								// end + OTime, capped at the segment end. If the segment end is
								// not reached, the track then steps to the opposite level and
								// holds it to the end.
								nIndex = c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Length-1;
								dSegmTime = (double)c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X[nIndex];
								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].Y.Add(dValue);

								alBreakTim[iTrack] = this.SegmDSpurenKS108[iTrack, iSegm].OTime;

								DateTime date = DateTime.MinValue;

								dSegmTime = (double)c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X[nIndex] + date.AddSeconds(alBreakTim[iTrack]).ToOADate();

								if (dSegmTime > (double)c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X[iGroup1Point])
								{							
									dSegmTime = (double)c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X[iGroup1Point];
								}

								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].Y.Add(dValue);

								if (dSegmTime != (double)c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X[iGroup1Point])
								{

									c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
									c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].Y.Add(nOffset);

									dSegmTime = (double)c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X[iGroup1Point];
									c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
									c1Chart2.ChartGroups.Group0.ChartData.SeriesList[iTrack].Y.Add(nOffset);
								}
							}
						}
					}
				}
			}
		}


		/// <summary>
		/// Maps an analog set value from the track's configured range (A1 to A4 Min/Max) onto chart
		/// 1's Y axis. With range 0..100, axis 0..10 and SetValue 25, the value sits at 0.25 of the
		/// range, so Y is 2.5. Tracks above 3, and tracks whose Min equals Max, get the raw value.
		/// CalcSpurValue does the inverse.
		/// </summary>
		private double GetAnalogSpurValue(int spur, int segm)
		{
			double nValueSet = this.SegmASpurenKS108[spur, segm].SetValue;
			double nYMin = c1Chart1.ChartArea.AxisY.Min;
			double nYMax = c1Chart1.ChartArea.AxisY.Max;
			double nValue = nValueSet;

			if (spur == 0 && this.SpurenKS108.A1Min != this.SpurenKS108.A1Max)
			{
				double percentage = (nValueSet - this.SpurenKS108.A1Min) / (this.SpurenKS108.A1Max - this.SpurenKS108.A1Min);
				nValue = (percentage * (nYMax - nYMin)) + nYMin;				
			}
			else if (spur == 1 && this.SpurenKS108.A2Min != this.SpurenKS108.A2Max)
			{
				double percentage = (nValueSet - this.SpurenKS108.A2Min) / (this.SpurenKS108.A2Max - this.SpurenKS108.A2Min);
				nValue = (percentage * (nYMax - nYMin)) + nYMin;				
			}
			else if (spur == 2 && this.SpurenKS108.A3Min != this.SpurenKS108.A3Max)
			{
				double percentage = (nValueSet - this.SpurenKS108.A3Min) / (this.SpurenKS108.A3Max - this.SpurenKS108.A3Min);
				nValue = (percentage * (nYMax - nYMin)) + nYMin;				
			}
			else if (spur == 3 && this.SpurenKS108.A4Min != this.SpurenKS108.A4Max)
			{
				double percentage = (nValueSet - this.SpurenKS108.A4Min) / (this.SpurenKS108.A4Max - this.SpurenKS108.A4Min);
				nValue = (percentage * (nYMax - nYMin)) + nYMin;				
			}

			return nValue;
		}


		/// <summary>
		/// Inverse of GetAnalogSpurValue: turns a chart 1 Y value back into the track's range. Y
		/// 2.5 on axis 0..10 with range 0..100 gives 25. It uses the same fallbacks, returning the
		/// value unchanged for tracks above 3 or for equal Min and Max.
		/// </summary>
		private double CalcSpurValue(int spur, double value)
		{
			double nYMin = c1Chart1.ChartArea.AxisY.Min;
			double nYMax = c1Chart1.ChartArea.AxisY.Max;
			double dReturn = value;
			double percentage;
			
			if (spur == 0 && this.SpurenKS108.A1Min != this.SpurenKS108.A1Max)
			{
				percentage = (value - nYMin) / (nYMax - nYMin);
				dReturn = (percentage * (this.SpurenKS108.A1Max - this.SpurenKS108.A1Min)) + this.SpurenKS108.A1Min;
			}
			else if (spur == 1 && this.SpurenKS108.A2Min != this.SpurenKS108.A2Max)
			{
				percentage = (value - nYMin) / (nYMax - nYMin);
				dReturn = (percentage * (this.SpurenKS108.A2Max - this.SpurenKS108.A2Min)) + this.SpurenKS108.A2Min;
			}
			else if (spur == 2 && this.SpurenKS108.A3Min != this.SpurenKS108.A3Max)
			{
				percentage = (value - nYMin) / (nYMax - nYMin);
				dReturn = (percentage * (this.SpurenKS108.A3Max - this.SpurenKS108.A3Min)) + this.SpurenKS108.A3Min;
			}
			else if (spur == 3 && this.SpurenKS108.A4Min != this.SpurenKS108.A4Max)
			{
				percentage = (value - nYMin) / (nYMax - nYMin);
				dReturn = (percentage * (this.SpurenKS108.A4Max - this.SpurenKS108.A4Min)) + this.SpurenKS108.A4Min;
			}

			return dReturn;
		}


		/// <summary>
		/// Gives the Y level of a KS108 digital track in chart 2. A SetValue of 0 gives Y min +
		/// spur; any other value gives Y min + SetValue * (spur + 1) - 0.4. With Y min 0 and spur
		/// 2, off is 2 and SetValue 1 gives 2.6; SetValue 2 gives 5.6.
		/// </summary>
		private double GetSpurValue(int spur, int segm)
		{
			byte bValue = this.SegmDSpurenKS108[spur, segm].SetValue;
			double nReturn = 0;

			if (bValue > 0)
				nReturn = c1Chart2.ChartArea.AxisY.Min + ((bValue*(spur+1)) - 0.40); 
			else
				nReturn = spur + c1Chart2.ChartArea.AxisY.Min; 

			return nReturn;
		}


		/// <summary>
		/// Gives the level of one bit of a non-KS108 digital track, using SegmDSpuren. The mask 1
		/// &lt;&lt; bit tests the bit: SetValue 5 (binary 101) has bits 0 and 2 set. A set bit
		/// gives Y min + bit + 0.6 and a clear bit gives Y min + bit.
		/// </summary>
		private double GetTrackBitValue(int spur, int segm, int bit)
		{
			int nValue = (int)this.SegmDSpuren[spur, segm].SetValue;
			double fReturn = 0;

			int mask = 1 << (bit + 1 - 1);

			nValue &= mask;

			if (nValue > 0)
				fReturn = c1Chart2.ChartArea.AxisY.Min + ((bit + 1) - 0.40); 
			else
				fReturn = bit + c1Chart2.ChartArea.AxisY.Min; 

			return fReturn;
		}
		
		/// <summary>
		/// Works like DrawLinesKS108 but with three differences. All analog tracks are drawn first,
		/// track by track, with unscaled set values. The digital tracks then go to chart 1 group 1
		/// instead of chart 2. A digital level is SetValue * (iTrack + 1), so track 2 is at 3 when
		/// set to 1 and at 0 when clear.
		/// </summary>
		private void DrawLinesKS108x()
		{
			long [] alTime = new long[m_nAnalogeSpuren];

			for (int iTrack = 0; iTrack < m_nAnalogeSpuren; iTrack++)
			{
				for (int iSegm = 0; iSegm < m_AnzSegmente; iSegm++)
				{
					if (this.SegmASpurenKS108[iTrack, iSegm].SegmTime >= 0 || iSegm == 0)
					{
						DateTime dtStart = new DateTime (2006, 1, 1);
            
						double dSegmTime = 0;

						if (iSegm == 0)
						{
							alTime[iTrack] = 0;
							dSegmTime = dtStart.ToOADate();
						}
						else
						{
							alTime[iTrack] += this.SegmASpurenKS108[iTrack, iSegm].SegmTime;
							DateTime dt = dtStart.AddSeconds(alTime[iTrack]);
							dSegmTime = dt.ToOADate();
						}
          
						if (this.SegmASpurenKS108[iTrack, iSegm].Type == 3 || this.SegmASpurenKS108[iTrack, iSegm].Type == 7)
						{
							if (iSegm == 0)
								c1Chart1.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
							else
								c1Chart1.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Add(c1Chart1.ChartGroups.Group0.ChartData.SeriesList[iTrack].X[c1Chart1.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Length-1]);

							c1Chart1.ChartGroups.Group0.ChartData.SeriesList[iTrack].Y.Add(this.SegmASpurenKS108[iTrack, iSegm].SetValue);
						}

						c1Chart1.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
						c1Chart1.ChartGroups.Group0.ChartData.SeriesList[iTrack].Y.Add(this.SegmASpurenKS108[iTrack, iSegm].SetValue);
					}
				}
			}

			long [] alBreakTim = new long[m_nDigitaleSpuren];

			for (int iTrack = 0; iTrack < m_nDigitaleSpuren; iTrack++)
			{
				int nOldValue = 0;
				// iTrack0Point follows the point count of analog track 0 in chart 1 group 0 series
				// 0: two points per segment for types 3 and 7 and one otherwise, the same rule the
				// analog pass uses.
				int iTrack0Point = -1;

				for (int iSegm = 0; iSegm < m_AnzSegmente; iSegm++)
				{
					if (this.SegmASpurenKS108[0, iSegm].SegmTime >= 0 || iSegm == 0)
					{
						DateTime dtStart = new DateTime (2006, 1, 1);
            
						double dSegmTime = 0;

						if (iSegm == 0)
						{
							alBreakTim[iTrack] = 0;
							dSegmTime = dtStart.ToOADate();
						}
						else
						{
							alBreakTim[iTrack] = this.SegmDSpurenKS108[iTrack, iSegm].DTime;
							DateTime date = DateTime.MinValue;
							DateTime dt = date.AddSeconds(alBreakTim[iTrack]);
							dSegmTime = dt.ToOADate();

							// Before the increment below, iTrack0Point is the last point of the
							// previous segment, so the switch time is that X plus DTime seconds.
							// The value computed just above is overwritten here.
							dSegmTime = (double)this.c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].X[iTrack0Point] + date.AddSeconds(alBreakTim[iTrack]).ToOADate();
						}          
          
						iTrack0Point += (this.SegmASpurenKS108[0, iSegm].Type == 3 || this.SegmASpurenKS108[0, iSegm].Type == 7) ? 2 : 1;

						int nIndex = c1Chart1.ChartGroups.Group1.ChartData.SeriesList[iTrack].Y.Length-1;
						

						if (nIndex >= 0)
						{
							nOldValue = System.Convert.ToInt32(c1Chart1.ChartGroups.Group1.ChartData.SeriesList[iTrack].Y[nIndex]);
							// When the level changes, a point with the old level is added at the
							// switch time first, so the line steps vertically instead of sloping.
							if (nOldValue != (this.SegmDSpurenKS108[iTrack, iSegm].SetValue * (iTrack+1)))
							{
								this.c1Chart1.ChartGroups.Group1.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
								c1Chart1.ChartGroups.Group1.ChartData.SeriesList[iTrack].Y.Add(nOldValue);
							}
						}

						this.c1Chart1.ChartGroups.Group1.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
						c1Chart1.ChartGroups.Group1.ChartData.SeriesList[iTrack].Y.Add(this.SegmDSpurenKS108[iTrack, iSegm].SetValue * (iTrack+1));

						// With a hold time, the level is held for OTime seconds after the switch
						// and then drops to the opposite state: 0 after a positive SetValue,
						// iTrack + 1 otherwise.
						if (this.SegmDSpurenKS108[iTrack, iSegm].OTime > 0) // letzter Wert
						{
							alBreakTim[iTrack] = this.SegmDSpurenKS108[iTrack, iSegm].OTime;
							DateTime date = DateTime.MinValue;
							dSegmTime = dSegmTime + date.AddSeconds(alBreakTim[iTrack]).ToOADate();

							nIndex = c1Chart1.ChartGroups.Group1.ChartData.SeriesList[iTrack].Y.Length-1;

							if (nIndex >= 0)
							{
								nOldValue = System.Convert.ToInt32(c1Chart1.ChartGroups.Group1.ChartData.SeriesList[iTrack].Y[nIndex]);
								if (nOldValue != (this.SegmDSpurenKS108[iTrack, iSegm].SetValue * (iTrack+1)))
								{
									this.c1Chart1.ChartGroups.Group1.ChartData.SeriesList[iTrack].X.Add(c1Chart1.ChartGroups.Group1.ChartData.SeriesList[iTrack].X[nIndex]);
									c1Chart1.ChartGroups.Group1.ChartData.SeriesList[iTrack].Y.Add(this.SegmDSpurenKS108[iTrack, iSegm].SetValue * (iTrack+1));
								}
							}

							c1Chart1.ChartGroups.Group1.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
							c1Chart1.ChartGroups.Group1.ChartData.SeriesList[iTrack].Y.Add(this.SegmDSpurenKS108[iTrack, iSegm].SetValue * (iTrack+1));
					
							c1Chart1.ChartGroups.Group1.ChartData.SeriesList[iTrack].X.Add(dSegmTime);

							if (this.SegmDSpurenKS108[iTrack, iSegm].SetValue > 0)
								c1Chart1.ChartGroups.Group1.ChartData.SeriesList[iTrack].Y.Add(0);
							else
								c1Chart1.ChartGroups.Group1.ChartData.SeriesList[iTrack].Y.Add(iTrack+1);
						}
					}
				}
			}
		}

		
		/// <summary>
		/// Draws programs without the KS108 layout. Analog tracks 0 to 3 go to chart 1's group 0.
		/// Every digital track is split into chart 2 series, one per bit.
		/// </summary>
		private void DrawLines()
		{
			// Each analog track sums its own SegmTime from the start date.
			long [] alTime = new long[m_nAnalogeSpuren];
			
			for (int iTrack = 0; iTrack < m_nAnalogeSpuren; iTrack++)
			{
				for (int iSegm = 0; iSegm < m_AnzSegmente; iSegm++)
				{
					if (this.SegmASpuren[iTrack, iSegm].SegmTime >= 0 || iSegm == 0)
					{
						DateTime dtStart = new DateTime (2006, 1, 1);
            
						double dSegmTime = 0;

						if (iSegm == 0)
						{
							alTime[iTrack] = 0;
							dSegmTime = dtStart.ToOADate();
						}
						else
						{
							alTime[iTrack] += this.SegmASpuren[iTrack, iSegm].SegmTime;
							DateTime dt = dtStart.AddSeconds(alTime[iTrack]);
							dSegmTime = dt.ToOADate();
						}
          
						if (iTrack >= 0 && iTrack < 4)
						{
							c1Chart1.ChartGroups.Group0.ChartData.SeriesList[iTrack].X.Add(dSegmTime);
							c1Chart1.ChartGroups.Group0.ChartData.SeriesList[iTrack].Y.Add(this.SegmASpuren[iTrack, iSegm].SetValue);
						}
						else
						{
							// Analog tracks 4 and above go to chart 1 group 1, at series iTrack -
							// 1.
							c1Chart1.ChartGroups.Group1.ChartData.SeriesList[iTrack-1].X.Add(dSegmTime);
							c1Chart1.ChartGroups.Group1.ChartData.SeriesList[iTrack-1].Y.Add(this.SegmASpuren[iTrack, iSegm].SetValue);
						}
					}
				}
			}

			long [] alBreakTim = new long[m_nDigitaleSpuren];
			// MakeProgLineDiagram adds one chart 2 series per bit not titled "NC", track after
			// track. nFirstSeries is the first series of the track, and a series index is also
			// its level.
			int nFirstSeries = 0, nSeries = 0;

			for (int iTrack = 0; iTrack < m_nDigitaleSpuren; iTrack++)
			{
				// Each segment restarts at the track's first series, so every bit keeps writing to
				// its own series.
				nFirstSeries = nSeries;
				for (int iSegm = 0; iSegm < m_AnzSegmente; iSegm++) 
				{
					if (this.SegmDSpuren[iTrack, iSegm].SegmTime >= 0 || iSegm == 0)
					{
						DateTime dtStart = new DateTime (2006, 1, 1);
            
						double dSegmTime = 0;
						if (iSegm == 0)
						{
							alBreakTim[iTrack] = 0;
							dSegmTime = dtStart.ToOADate();
						}
						else
						{
							// Digital tracks here sum their own SegmTime instead of following
							// analog track 0.
							alBreakTim[iTrack] += this.SegmDSpuren[iTrack, iSegm].SegmTime;

							DateTime dt = dtStart.AddSeconds(alBreakTim[iTrack]);

							dSegmTime = dt.ToOADate();
						}

						nSeries = nFirstSeries;
						for (int iSpur = 0; iSpur < m_noBits; iSpur++)
						{
							// Bits titled "NC" have no series.
							if (this.DSpuren[iTrack].BitTitles[iSpur].Trim() == "NC")
								continue;
							
							// Adding nSeries and subtracting iSpur swaps the bit offset for the
							// series index. With Y min 0, bit 2 drawn in series 6 gives 2.6 + 6 -
							// 2 = 6.6 when set and 6 when clear.
							double fValue = GetTrackBitValue(iTrack, iSegm, iSpur) + nSeries - iSpur;

							if (iSegm > 0)
							{
								// From the second segment on, a point at the previous X with the
								// new level draws a vertical step.
								int nIndex = c1Chart2.ChartGroups.Group0.ChartData.SeriesList[nSeries].X.Length-1;
								double dTime = (double)c1Chart2.ChartGroups.Group0.ChartData.SeriesList[nSeries].X[nIndex];
								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[nSeries].X.Add(dTime);
								c1Chart2.ChartGroups.Group0.ChartData.SeriesList[nSeries].Y.Add(fValue);
							}

							c1Chart2.ChartGroups.Group0.ChartData.SeriesList[nSeries].X.Add(dSegmTime);
							c1Chart2.ChartGroups.Group0.ChartData.SeriesList[nSeries].Y.Add(fValue);
							nSeries++;
						}
					}
				}
			}
		}



		/// <summary>
		/// Copies line color, thickness and pattern, and symbol color, shape and size, from
		/// configured line lineNo to series number series of chart 1 group grp. It does nothing
		/// when lineNo is past the configured lines, when the series does not exist, or when grp is
		/// neither 0 nor 1.
		/// </summary>
		private void SetLineAttributs(int grp, int series, int lineNo)
		{
			if (lineNo >= m_ConfigData.SingleLines.Length)
				return;
			
			
			if (grp == 0)
			{
				if (series < c1Chart1.ChartGroups.Group0.ChartData.SeriesList.Count)
				{
					c1Chart1.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Color = m_ConfigData.SingleLines[lineNo].LineColor;
					c1Chart1.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Thickness = m_ConfigData.SingleLines[lineNo].LineThickness;
					c1Chart1.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Pattern = m_ConfigData.SingleLines[lineNo].LinePattern;
					c1Chart1.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Color = m_ConfigData.SingleLines[lineNo].SymbolColor;
					c1Chart1.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Shape = m_ConfigData.SingleLines[lineNo].SymbolShape;
					c1Chart1.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Size = m_ConfigData.SingleLines[lineNo].SymbolSize;
				}
			}
			else if (grp == 1)
			{
				if (series < c1Chart1.ChartGroups.Group1.ChartData.SeriesList.Count)
				{
					c1Chart1.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Color = m_ConfigData.SingleLines[lineNo].LineColor;
					c1Chart1.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Thickness = m_ConfigData.SingleLines[lineNo].LineThickness;
					c1Chart1.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Pattern = m_ConfigData.SingleLines[lineNo].LinePattern;
					c1Chart1.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Color = m_ConfigData.SingleLines[lineNo].SymbolColor;
					c1Chart1.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Shape = m_ConfigData.SingleLines[lineNo].SymbolShape;
					c1Chart1.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Size = m_ConfigData.SingleLines[lineNo].SymbolSize;
				}
			}
		}
	}
}
