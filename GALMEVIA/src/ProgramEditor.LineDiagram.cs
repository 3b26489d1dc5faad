/*
 * Builds and maintains the program editor's two stacked time charts. c1Chart1 plots the analog
 * tracks, and c1Chart2 plots each digital bit as its own line. MakeProgLineDiagram sizes both time
 * axes from the longest track and sets the analog Y ranges. It then recreates every series and a
 * movable cursor marker on each chart, and finally calls DrawLines. SetToNewAxisYLabels rescales
 * chart 1's left axis to one track's range, rebuilds its labels and aligns chart 2's plot area
 * under chart 1. Moving chart 2's cursor writes each bit's state into the marker text and moves
 * chart 1's cursor to the same time, with the bFromChart1 flag stopping the mirrored call from
 * being sent back.
 */
#region Using Directives
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TordeVel;
using C1.Win.C1FlexGrid;
using C1.Win.C1Chart;

#endregion


namespace GALMEVIA
{
	internal partial class ProgramEditor : Form
	{
		#region Public Methods
		/// <summary>
		/// Rescales chart 1's left Y axis to the range of the given track and rebuilds its tick
		/// labels. It moves both charts' axis titles into free chart labels above the axes and
		/// colours chart 1's axis after the track chosen in the Track?AxisMI menu items. Any
		/// exception is reported through MESSAGE.Exception instead of being thrown.
		/// </summary>
		private void SetToNewAxisYLabels(int track)
		{
			// Tracks the longest tick label in characters, starting at 1 so the chart 2 margin
			// below never collapses to zero width.
			int noOfCharLen = 1;
			double dMin = 0, dMax = 100;
			bool bMinMax = false;

			try
			{
				bMinMax = GetTrackMinMaxValue(track, m_nAnalogeSpuren, out dMin, out dMax);
				// An equal min and max would give an empty axis range, so that case falls back to
				// automatic scaling just like an unknown track.
				if (bMinMax == true && (dMin != dMax))
				{
					c1Chart1.ChartArea.AxisY.AutoMin = false;
					c1Chart1.ChartArea.AxisY.AutoMax = false;
					c1Chart1.ChartArea.AxisY.Min = dMin;
					c1Chart1.ChartArea.AxisY.Max = dMax;
				}
				else
				{
					c1Chart1.ChartArea.AxisY.AutoMin = true;
					c1Chart1.ChartArea.AxisY.AutoMax = true;
				}

				c1Chart1.ChartArea.AxisY.ValueLabels.Clear();
				// Walks the axis from zero up to Max in major-grid steps, adding one value label
				// per tick. GetTrackAxisYString receives track 0, so its fallback branch returns
				// the tick position itself, formatted by GetStringFromValue.
				for (double i = 0; i <= c1Chart1.ChartArea.AxisY.Max; i += c1Chart1.ChartArea.AxisY.GridMajor.Spacing)
				{
					string str = GetTrackAxisYString(0, c1Chart1.ChartArea.AxisY.Min, c1Chart1.ChartArea.AxisY.Max, i);
					noOfCharLen = Math.Max(noOfCharLen, str.Length);
					c1Chart1.ChartArea.AxisY.ValueLabels.Add(i, str);
				}

				c1Chart1.ChartArea.AxisY.AnnoMethod = AnnotationMethodEnum.ValueLabels;
				// Records the spacing the chart picked for the major and minor grid in the
				// MajorSpace and MinorSpace members.
				MajorSpace = c1Chart1.ChartArea.AxisY.GridMajor.Spacing;
				MinorSpace = c1Chart1.ChartArea.AxisY.GridMinor.Spacing;

				C1.Win.C1Chart.Label lbl = null;
				// Reuses the label named "AxisY_Label" when the chart already has labels and only
				// creates it when the collection is empty, so repeated calls do not stack new
				// labels.
				if (c1Chart1.ChartLabels.LabelsCollection.Count > 0)
				{
					lbl = c1Chart1.ChartLabels.LabelsCollection["AxisY_Label"];
				}
				else
				{
					lbl = c1Chart1.ChartLabels.LabelsCollection.AddNewLabel();
					lbl.Name = "AxisY_Label";
				}
				lbl.AttachMethod = AttachMethodEnum.Coordinate;
				lbl.Text = c1Chart1.ChartArea.AxisY.Text;
				// The title is centred horizontally in the gap left of the plot area and placed
				// one font height plus 3 pixels above the plot's top edge. Example: plot at X 60
				// with the chart area at X 0 gives X 30.
				lbl.AttachMethodData.X = (c1Chart1.ChartArea.PlotArea.Location.X - c1Chart1.ChartArea.Location.X) / 2;
				lbl.AttachMethodData.Y = c1Chart1.ChartArea.PlotArea.Location.Y - c1Chart1.ChartArea.AxisY.Font.Height - 3;
				lbl.Visible = true;
				// Clearing the axis text stops the chart from also drawing the rotated title
				// beside the axis, because the free label now shows it.
				c1Chart1.ChartArea.AxisY.Text = "";

				if (Track1AxisMI.Checked == true)
				{
					// The first checked menu item wins; tracks 2 to 4 are only used when that many
					// analog tracks exist. KS108 programs take the title from SpurenKS108, and
					// other programs take the series label.
					c1Chart1.ChartArea.AxisY.ForeColor = c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].LineStyle.Color;
					if (m_ProgType == PROGRAMMERTYPE.KS108)
						lbl.Text = SpurenKS108.A1Title.Trim();
					else
						lbl.Text = c1Chart1.ChartGroups.Group0.ChartData.SeriesList[0].Label;
					lbl.Style.ForeColor = c1Chart1.ChartArea.AxisY.ForeColor;
				}
				else if (Track2AxisMI.Checked == true && m_nAnalogeSpuren > 1)
				{
					c1Chart1.ChartArea.AxisY.ForeColor = c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1].LineStyle.Color;
					if (m_ProgType == PROGRAMMERTYPE.KS108)
						lbl.Text = SpurenKS108.A2Title.Trim();
					else
						lbl.Text = c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1].Label;
					lbl.Style.ForeColor = c1Chart1.ChartArea.AxisY.ForeColor;
				}
				else if (Track3AxisMI.Checked == true && m_nAnalogeSpuren > 2)
				{
					c1Chart1.ChartArea.AxisY.ForeColor = c1Chart1.ChartGroups.Group0.ChartData.SeriesList[2].LineStyle.Color;
					if (m_ProgType == PROGRAMMERTYPE.KS108)
						lbl.Text = SpurenKS108.A3Title.Trim();
					else
						lbl.Text = c1Chart1.ChartGroups.Group0.ChartData.SeriesList[2].Label;
					lbl.Style.ForeColor = c1Chart1.ChartArea.AxisY.ForeColor;
				}
				else if (Track4AxisMI.Checked == true && m_nAnalogeSpuren > 3)
				{
					c1Chart1.ChartArea.AxisY.ForeColor = c1Chart1.ChartGroups.Group0.ChartData.SeriesList[3].LineStyle.Color;
					if (m_ProgType == PROGRAMMERTYPE.KS108)
						lbl.Text = SpurenKS108.A4Title.Trim();
					else
						lbl.Text = c1Chart1.ChartGroups.Group0.ChartData.SeriesList[3].Label;
					lbl.Style.ForeColor = c1Chart1.ChartArea.AxisY.ForeColor;
				}
				else
				{
					// When no valid track is selected, the axis keeps the X axis colour and gets
					// the generic PROG_XAXIS text.
					c1Chart1.ChartArea.AxisY.ForeColor = c1Chart1.ChartArea.AxisX.ForeColor;
					lbl.Text = m_Res.GetString("PROG_XAXIS");
					lbl.Style.ForeColor = c1Chart1.ChartArea.AxisY.ForeColor;
				}

				Point pt_1 = c1Chart1.ChartArea.Location;
				Point pt_2 = c1Chart2.ChartArea.Location;

				// Gives chart 2's area the same X origin as chart 1 so that the two time axes line
				// up vertically.
				if (pt_1.X != pt_2.X)
				{
					c1Chart2.ChartArea.Location = new Point(pt_1.X, pt_2.Y);
				}

				c1Chart1.ChartArea.Margins.Left = 20;
				// Derives chart 2's left margin from the widest chart 1 label less two characters,
				// scaled by chart 2's axis font size. Example: a 6-character label with an 8 pt
				// font gives 20 + 4 * 8 = 52.
				if (noOfCharLen > 2) noOfCharLen -= 2;
				c1Chart2.ChartArea.Margins.Left = 20 + (int)((noOfCharLen) * c1Chart2.ChartArea.AxisY.Font.Size);

				if (c1Chart2.ChartLabels.LabelsCollection.Count > 0)
				{
					lbl = c1Chart2.ChartLabels.LabelsCollection["AxisY_Label"];
				}
				else
				{
					lbl = c1Chart2.ChartLabels.LabelsCollection.AddNewLabel();
					lbl.Name = "AxisY_Label";
				}
				lbl.AttachMethod = AttachMethodEnum.Coordinate;
				// A single KS108 digital track uses its own title; otherwise the generic
				// PROG_YAXIS text is used.
				if (m_nDigitaleSpuren == 1 && m_ProgType == PROGRAMMERTYPE.KS108)
					c1Chart2.ChartArea.AxisY.Text = SpurenKS108.D1Title.Trim();
				else
					c1Chart2.ChartArea.AxisY.Text = m_Res.GetString("PROG_YAXIS");
				lbl.Text = c1Chart2.ChartArea.AxisY.Text;
				c1Chart2.ChartArea.AxisY.Text = "";
				lbl.AttachMethodData.X = (c1Chart2.ChartArea.PlotArea.Location.X - c1Chart2.ChartArea.Location.X) / 2;
				lbl.AttachMethodData.Y = c1Chart2.ChartArea.PlotArea.Location.Y - c1Chart2.ChartArea.AxisY.Font.Height - 3;
				lbl.Visible = true;
			}
			catch (Exception e)
			{
				MESSAGE.Exception(e.Message);
			}
		}
		/// <summary>
		/// Converts an axis position into label text. For analog tracks 1 to 4 the position is
		/// treated as a percentage of the track's min–max span. Example: min 20, max 120 and
		/// position 50 give 20 + 100 / 100 * 50 = 70. ETH350x tracks 3 and 4, track numbers beyond
		/// m_nAnalogeSpuren, and any other number such as 0 use the position unchanged.
		/// </summary>
		private string GetTrackAxisYString(int track, double minVal, double maxVal, double space)
		{
			string str = "";
			double val;

			if (track == 1)
			{
				val = minVal + ((maxVal - minVal) / 100.0 * space);
			}
			else if (track == 2 && m_nAnalogeSpuren > 1)
			{
				val = minVal + ((maxVal - minVal) / 100.0 * space);
			}
			else if (track == 3 && m_nAnalogeSpuren > 2)
			{
				if (m_ProgType == PROGRAMMERTYPE.KS108)
					val = minVal + ((maxVal - minVal) / 100.0 * space);
				else if (m_ProgType == PROGRAMMERTYPE.ETH350x)
					val = space;
				else
					val = minVal + ((maxVal - minVal) / 100.0 * space);
			}
			else if (track == 4 && m_nAnalogeSpuren > 3)
			{
				if (m_ProgType == PROGRAMMERTYPE.KS108)
					val = minVal + ((maxVal - minVal) / 100.0 * space);
				else if (m_ProgType == PROGRAMMERTYPE.ETH350x)
					val = space;
				else
					val = minVal + ((maxVal - minVal) / 100.0 * space);
			}
			else
			{
				val = space;
			}

			str = GetStringFromValue(space, val);
			return str;
		}
		/// <summary>
		/// Returns the configured value range of analog track 1 to 4 for the current programmer
		/// type and tells whether that range is usable. KS108 and ETH350x read fixed structures,
		/// and other types read ASpuren. Both out values are always assigned: the unusable cases,
		/// meaning ETH350x tracks 3 and 4 or any track number above noOfTracks, give 100/100 and
		/// false.
		/// </summary>
		private bool GetTrackMinMaxValue(int track, int noOfTracks, out double minVal, out double maxVal)
		{
			if (track == 1)
			{
				if (m_ProgType == PROGRAMMERTYPE.KS108)
				{
					minVal = SpurenKS108.A1Min;
					maxVal = SpurenKS108.A1Max;
					return true;
				}
				else if (m_ProgType == PROGRAMMERTYPE.ETH350x)
				{
					minVal = ProgSpuren3504.A1Min;
					maxVal = ProgSpuren3504.A1Max;
					return true;
				}
				else
				{
					minVal = ASpuren[0].MinVal;
					maxVal = ASpuren[0].MaxVal;
					return true;
				}
			}
			else if (track == 2 && noOfTracks > 1)
			{
				if (m_ProgType == PROGRAMMERTYPE.KS108)
				{
					minVal = SpurenKS108.A2Min;
					maxVal = SpurenKS108.A2Max;
					return true;
				}
				else if (m_ProgType == PROGRAMMERTYPE.ETH350x)
				{
					minVal = ProgSpuren3504.A2Min;
					maxVal = ProgSpuren3504.A2Max;
					return true;
				}
				else
				{
					minVal = ASpuren[1].MinVal;
					maxVal = ASpuren[1].MaxVal;
					return true;
				}
			}
			else if (track == 3 && noOfTracks > 2)
			{
				if (m_ProgType == PROGRAMMERTYPE.KS108)
				{
					minVal = SpurenKS108.A3Min;
					maxVal = SpurenKS108.A3Max;
					return true;
				}
				else if (m_ProgType == PROGRAMMERTYPE.ETH350x)
				{
					minVal = 100;
					maxVal = 100;
					return false;
				}
				else
				{
					minVal = ASpuren[2].MinVal;
					maxVal = ASpuren[2].MaxVal;
					return true;
				}
			}
			else if (track == 4 && noOfTracks > 3)
			{
				if (m_ProgType == PROGRAMMERTYPE.KS108)
				{
					minVal = SpurenKS108.A4Min;
					maxVal = SpurenKS108.A4Max;
					return true;
				}
				else if (m_ProgType == PROGRAMMERTYPE.ETH350x)
				{
					minVal = 100;
					maxVal = 100;
					return false;
				}
				else
				{
					minVal = ASpuren[3].MinVal;
					maxVal = ASpuren[3].MaxVal;
					return true;
				}
			}

			minVal = 100;
			maxVal = 100;
			return false;
		}
		/// <summary>
		/// Handles movement of chart 2's cursor marker, which is wired up in MakeProgLineDiagram,
		/// and treats it as a change made directly on chart 2.
		/// </summary>
		private void ValueLabelChangedHandlerD(object sender, EventArgs e)
		{
			ValueLabelChangedChart2(sender, e, false);
		}
		/// <summary>
		/// Reads every digital series of chart 2 at the cursor time and writes "label = 0/1" pairs,
		/// preceded by the cursor time, into the marker text. When the change did not come from
		/// chart 1, it moves chart 1's cursor to the same time. Exceptions are shown in a message
		/// box.
		/// </summary>
		private void ValueLabelChangedChart2(object sender, EventArgs e, bool bFromChart1)
		{
			try
			{
				C1.Win.C1Chart.Area area2 = c1Chart2.ChartArea;
				C1.Win.C1Chart.Area area1 = c1Chart1.ChartArea;
				string text = null;
				int count = 0;
				// Value label 0 is the single cursor marker that MakeProgLineDiagram creates; its
				// NumericValue is an OLE automation date.
				if ((area2.AxisX.ValueLabels[0] != null))
				{
					double val = area2.AxisX.ValueLabels[0].NumericValue;
					for (int i = 0; i < (int)c1Chart2.ChartGroups.Count; i++)
					{
						for (int j = 0; j < (int)c1Chart2.ChartGroups[i].ChartData.SeriesList.Count; j++)
						{
							C1.Win.C1Chart.ISeries series = c1Chart2.ChartGroups[i].ChartData.SeriesList[j];
							int len = (int)c1Chart2.ChartGroups[i].ChartData.SeriesList[j].X.Length;
							double[] xData = new double[len];
							double[] yData = new double[len];
							string label = c1Chart2.ChartGroups[i].ChartData.SeriesList[j].Label;
							// Copies only as many points as both X and Y hold. Longer arrays keep
							// zeros in their unused tail slots.
							if (len > (int)c1Chart2.ChartGroups[i].ChartData.SeriesList[j].Y.Length)
							{
								len = (int)c1Chart2.ChartGroups[i].ChartData.SeriesList[j].Y.Length;
							}

							for (int kk = 0; kk < len; kk++)
							{
								xData[kk] = Convert.ToDouble(c1Chart2.ChartGroups[i].ChartData.SeriesList[j].X[kk]);
								yData[kk] = Convert.ToDouble(c1Chart2.ChartGroups[i].ChartData.SeriesList[j].Y[kk]);
							}

							// Starts the text with the cursor time only once, ahead of the first
							// series. The day is included when the visible X span exceeds one day,
							// because OA dates count in days.
							if (text == null)
							{
								double diff = c1Chart2.ChartArea.AxisX.Max - c1Chart2.ChartArea.AxisX.Min;
								if (diff > 1.0)
									text = "\n" + (new DateTime(DateTime.FromOADate(val).Ticks)).ToString("d HH:mm:ss");
								else
									text = "\n" + (new DateTime(DateTime.FromOADate(val).Ticks)).ToString("HH:mm:ss");
							}

							int k;
							double xVal, yVal;
							double xPrev, yPrev, yAtCursor;
							int len_xData = xData.Length;
							for (k = 0; k < len_xData; k++)
							{
								xVal = xData[k];
								yVal = yData[k];

								// On an exact hit, the point counts as 1 when its Y lies above the
								// series index j and as 0 otherwise. Each bit line seems to be
								// drawn on its own baseline j. Example: series 3 with Y 3.5 reads
								// 1, and with Y 3 reads 0.
								if (xVal == val)
								{
									if (yVal > (double)j)
										yVal = 1.0;
									else
										yVal = 0.0;

									// Every fourth entry starts a new line, so the readout shows
									// at most four bits per row.
									if (count % 4 == 0)
										text = text + "\n" + label + " = " + yVal.ToString("0");
									else
										text = text + "    " + label + " = " + yVal.ToString("0");
									count++;
									// Records in dtLineMoved when the readout last produced a
									// value.
									dtLineMoved = DateTime.Now;
									break;
								}
								else if (xVal > val && k > 0)
								{
									xPrev = xData[k - 1];
									yPrev = yData[k - 1];
									yAtCursor = (yVal - yPrev) * (val - xPrev) / (xVal - xPrev) + yPrev;
									if (yAtCursor == Double.NaN) yAtCursor = 0.0;
									if (yAtCursor > (double)j)
										yAtCursor = 1.0;
									else
										yAtCursor = 0.0;

									if (count % 4 == 0)
										text = text + "\n" + label + " = " + yAtCursor.ToString("0");
									else
										text = text + "    " + label + " = " + yAtCursor.ToString("0");
									count++;
									dtLineMoved = DateTime.Now;
									break;
								}
							}
						}
					}

					if (text != null)
						area2.AxisX.ValueLabels[0].Text = text;
					// Moves chart 1's cursor and refreshes its readout, passing true to mark the
					// call as mirrored.
					if (bFromChart1 == false)
					{
						area1.AxisX.ValueLabels[0].NumericValue = val;
						ValueLabelChangedChart1(sender, e, true);
					}
				}
			}
			catch (Exception exp)
			{
				ShowMessage(exp.Message, "Exception",
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// Rebuilds both charts from the current track definitions. It sets the Y ranges, sets X
		/// axes that span the longest track's total time, and sets the configured legend and
		/// colours. It clears all series and recreates them with one draggable cursor per chart,
		/// then draws via DrawLines. Errors are only written to the debug log.
		/// </summary>
		private void MakeProgLineDiagram()
		{
			try
			{
				// The axis-choice menu shows one entry per existing analog track, up to four.
				this.Track1AxisMI.Visible = m_nAnalogeSpuren > 0 ? true : false;
				this.Track2AxisMI.Visible = m_nAnalogeSpuren > 1 ? true : false;
				this.Track3AxisMI.Visible = m_nAnalogeSpuren > 2 ? true : false;
				this.Track4AxisMI.Visible = m_nAnalogeSpuren > 3 ? true : false;

				if (m_nAnalogeSpuren + m_nDigitaleSpuren <= 0)
				{
					return;
				}

				// Amin/Amax collect the range for analog track 0 on the left axis, and Bmin/Bmax
				// collect it for all further analog tracks on the right axis. They start at the
				// opposite extremes so the first value always replaces them.
				double Amin = double.MaxValue, Amax = double.MinValue;
				/// Bestimmung von Min und Max für die Achsenlimits
				double Bmin = double.MaxValue, Bmax = double.MinValue;

				double dVal;

				long LongestTrackTime = 0;
				long[] aTrackTime = new long[m_nAnalogeSpuren];
				long[] dTrackTime = new long[m_nDigitaleSpuren];

				//	1	/-/ Analogspuren
				for (int j = 0; j < m_nAnalogeSpuren; j++)
				{
					for (int i = 0; i < m_AnzSegmente; i++)
					{
						if (i == 0)
							aTrackTime[j] = 0;

						if (j == 0)
						{
							// A configured range with distinct min and max is used directly.
							// Otherwise every segment's set value is scanned, and values equal to
							// -32000 are skipped for the minimum only.
							if (ASpuren[j].MinVal != ASpuren[j].MaxVal)
							{
								Amin = Math.Min(Amin, (double)ASpuren[j].MinVal);
								Amax = Math.Max(Amax, (double)ASpuren[j].MaxVal);
							}
							else
							{
								dVal = SegmASpuren[j, i].SetValue;
								if (dVal != -32000) Amin = dVal < Amin ? dVal : Amin;
								dVal = SegmASpuren[j, i].SetValue;
								Amax = dVal > Amax ? dVal : Amax;
							}
						}
						else
						{
							if (ASpuren[j].MinVal != ASpuren[j].MaxVal)
							{
								Bmin = Math.Min(Bmin, (double)ASpuren[j].MinVal);
								Bmax = Math.Max(Bmax, (double)ASpuren[j].MaxVal);
							}
							else
							{
								dVal = SegmASpuren[j, i].SetValue;
								if (dVal != -32000) Bmin = dVal < Bmin ? dVal : Bmin;
								dVal = SegmASpuren[j, i].SetValue;
								Bmax = dVal > Bmax ? dVal : Bmax;
							}
						}
						//	3	/-/ ArrayVariable LongestTrackTime letzten Vegleichen mit SegmentTime
						if (j == 0)
						{
							// Adds only positive segment times. For track 0 the sum also goes
							// straight into LongestTrackTime, and the later Math.Max keeps the
							// longest of all analog and digital track totals. Example: segments
							// 60, 0 and 30 give 90.
							if (SegmASpuren[j, i].SegmTime > 0)
								LongestTrackTime = LongestTrackTime + SegmASpuren[j, i].SegmTime;
						}
						if (SegmASpuren[j, i].SegmTime > 0)
							aTrackTime[j] = aTrackTime[j] + SegmASpuren[j, i].SegmTime;
					}
					LongestTrackTime = Math.Max(LongestTrackTime, aTrackTime[j]);
				}

				for (int j = 0; j < m_nDigitaleSpuren; j++)
				{
					for (int i = 0; i < m_AnzSegmente; i++)
					{
						if (i == 0)
							dTrackTime[j] = 0;

						//	2	/-/ ArrayVariable LongestTrackTime letzten Vegleichen mit SegmentTime
						if (SegmDSpuren[j, i].SegmTime > 0)
							dTrackTime[j] = dTrackTime[j] + SegmDSpuren[j, i].SegmTime;
					}
					LongestTrackTime = Math.Max(LongestTrackTime, dTrackTime[j]);
				}

				// Fallbacks when nothing usable was found: 0 for a missing or -32000 minimum and
				// 100 for a missing maximum.
				if (Amin == double.MaxValue) Amin = 0;
				if (Amin == -32000) Amin = 0;
				if (Amax == double.MinValue) Amax = 100;
				if (Bmin == double.MaxValue) Bmin = 0;
				if (Bmin == -32000) Bmin = 0;
				if (Bmax == double.MinValue) Bmax = 100;
				// The X axis counts OA dates from a fixed reference date, so each second of track
				// time is 1/86400 of a unit. Example: 90000 s gives diff 1.04 days, which selects
				// the "d HH:mm:ss" format.
				DateTime DTRef = new DateTime(2006, 1, 1);
				double start = DTRef.ToOADate();
				double diff = LongestTrackTime / 86400.0;
				double end = DTRef.AddSeconds(LongestTrackTime).ToOADate();
				c1Chart1.ChartArea.AxisX.Min = start;
				c1Chart1.ChartArea.AxisX.Max = end;
				c1Chart1.ChartArea.AxisX.AnnoFormat = FormatEnum.DateManual;
				if (diff > 1.0)
					c1Chart1.ChartArea.AxisX.AnnoFormatString = "d HH:mm:ss";
				else
					c1Chart1.ChartArea.AxisX.AnnoFormatString = "HH:mm:ss";

				// Chart 2 gets the identical time span so both cursors and grids line up.
				DTRef = new DateTime(2006, 1, 1);
				start = DTRef.ToOADate();
				diff = LongestTrackTime / 86400.0;
				end = DTRef.AddSeconds(LongestTrackTime).ToOADate();
				c1Chart2.ChartArea.AxisX.Min = start;
				c1Chart2.ChartArea.AxisX.Max = end;
				c1Chart2.ChartArea.AxisX.AnnoFormat = FormatEnum.DateManual;
				if (diff > 1.0)
					c1Chart2.ChartArea.AxisX.AnnoFormatString = "d HH:mm:ss";
				else
					c1Chart2.ChartArea.AxisX.AnnoFormatString = "HH:mm:ss";

				c1Chart1.ChartArea.AxisY.AnnoMethod = AnnotationMethodEnum.Values;

				c1Chart1.ChartArea.AxisY.Min = Amin;
				c1Chart1.ChartArea.AxisY.Max = Amax;
				c1Chart1.ChartArea.AxisY.AutoMin = false;
				c1Chart1.ChartArea.AxisY.AutoMax = false;
				c1Chart1.ChartArea.AxisY.AutoMajor = true;
				c1Chart1.ChartArea.AxisY.AutoMinor = true;
				c1Chart1.ChartArea.AxisY.GridMajor.AutoSpace = true;
				c1Chart1.ChartArea.AxisY.GridMinor.AutoSpace = true;
				c1Chart1.ChartArea.AxisY.AnnoMethod = AnnotationMethodEnum.Values;
				c1Chart1.ChartArea.AxisY.Compass = CompassEnum.West;
				c1Chart1.ChartArea.AxisY.Text = ASpuren[0].Name.Trim();

				// More than one analog track turns on the right-hand axis with the combined range,
				// titled with the first and last of those tracks.
				if (ASpuren.Length > 1)
				{
					c1Chart1.ChartArea.AxisY2.Min = Bmin;
					c1Chart1.ChartArea.AxisY2.Max = Bmax;
					c1Chart1.ChartArea.AxisY2.AutoMin = false;
					c1Chart1.ChartArea.AxisY2.AutoMax = false;
					c1Chart1.ChartArea.AxisY2.Visible = true;
					c1Chart1.ChartArea.AxisY2.Compass = CompassEnum.East;
					c1Chart1.ChartArea.AxisY2.Text =
										ASpuren[1].Name.Trim() + " ... "
										+ ASpuren[(m_nAnalogeSpuren - 1)].Name.Trim();
					c1Chart1.ChartArea.AxisY2.Rotation = RotationEnum.Rotate270;
				}
				else
					c1Chart1.ChartArea.AxisY2.Visible = false;

				if (m_nDigitaleSpuren > 0)
				{
					c1Chart2.Visible = true;
					c1Chart2.ChartArea.AxisY.Min = 1;
					// The digital chart reserves one unit per possible bit of every digital track,
					// from 1 up to m_noBits * tracks + 1.
					c1Chart2.ChartArea.AxisY.Max = (m_noBits * m_nDigitaleSpuren) + 1;
					c1Chart2.ChartArea.AxisY.AutoMin = false;
					c1Chart2.ChartArea.AxisY.GridMajor.Visible = false;
					c1Chart2.ChartArea.AxisY.AutoMax = false;
					c1Chart2.ChartArea.AxisY.Visible = true;
					c1Chart2.ChartArea.AxisY.Compass = CompassEnum.West;

					if (m_nDigitaleSpuren == 1)
						c1Chart2.ChartArea.AxisY.Text = DSpuren[0].Name;
					else
						c1Chart2.ChartArea.AxisY.Text = m_Res.GetString("PROG_YAXIS");

					c1Chart2.ChartArea.AxisY.Rotation = RotationEnum.Rotate270;
				}
				else
				{
					c1Chart2.ChartArea.AxisY.Visible = false;
					c1Chart2.Visible = false;
				}

				/// CLEAR all series and ValueLabel
				c1Chart1.ChartGroups.Group0.ChartData.SeriesList.Clear();
				c1Chart1.ChartGroups.Group1.ChartData.SeriesList.Clear();
				c1Chart1.ChartArea.AxisX.ValueLabels.Clear();
				c1Chart1.ChartArea.AxisX.AnnoMethod = AnnotationMethodEnum.Mixed;
				// Adds the movable olive triangle marker that acts as the time cursor; it starts
				// at the left edge of the time axis. Its ValueChanged event drives the readout
				// handlers.
				ValueLabel vallbl = c1Chart1.ChartArea.AxisX.ValueLabels.AddNewLabel();
				vallbl.Appearance = ValueLabelAppearanceEnum.TriangleMarker;
				vallbl.Color = Color.Olive;
				vallbl.GridLine = true;
				vallbl.Moveable = true;
				vallbl.NumericValue = c1Chart1.ChartArea.AxisX.Min;
				vallbl.ValueChanged += new EventHandler(ValueLabelChangedHandler);
				vallbl.MarkerSize = 8;
				c1Chart1.Legend.Compass = m_ConfigData.LineChartData.LegendPosition;
				c1Chart1.Legend.Visible = m_ConfigData.LineChartData.LegendVisible;
				c1Chart1.BackColor = m_ConfigData.LineChartData.ChartBackColor;
				c1Chart1.BorderStyle = m_ConfigData.LineChartData.ChartBorder;

				c1Chart2.ChartGroups.Group0.ChartData.SeriesList.Clear();
				c1Chart2.ChartGroups.Group1.ChartData.SeriesList.Clear();
				c1Chart2.ChartArea.AxisX.ValueLabels.Clear();
				c1Chart2.ChartArea.AxisX.AnnoMethod = AnnotationMethodEnum.Mixed;
				ValueLabel vallbl1 = c1Chart2.ChartArea.AxisX.ValueLabels.AddNewLabel();
				vallbl1.Appearance = ValueLabelAppearanceEnum.TriangleMarker;
				vallbl1.Color = Color.Olive;
				vallbl1.GridLine = true;
				vallbl1.Moveable = true;
				vallbl1.NumericValue = c1Chart2.ChartArea.AxisX.Min;
				vallbl1.ValueChanged += new EventHandler(ValueLabelChangedHandlerD);
				vallbl1.MarkerSize = 8;
				c1Chart2.Legend.Compass = m_ConfigData.LineChartData.LegendPosition;
				c1Chart2.Legend.Visible = m_ConfigData.LineChartData.LegendVisible;
				c1Chart2.BackColor = m_ConfigData.LineChartData.ChartBackColor;
				c1Chart2.BorderStyle = m_ConfigData.LineChartData.ChartBorder;

				/// Programm SERIES
				/// Analogspuren mit 2 Achsen
				short n0 = 0, n1 = 0;
				int nTrack = 0;
				// The first four analog tracks become Group0 series and any further ones become
				// Group1 series, each group counting its own series index. nTrack keeps running
				// across both and is passed to SetLineAttributs.
				for (int i = 0; i < ASpuren.Length; i++)
				{
					if (i >= 0 && i < 4)
					{
						c1Chart1.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries();
						c1Chart1.ChartGroups.Group0.ChartData.SeriesList[n0].Label = ASpuren[i].Name.Trim();
						SetLineAttributs(0, n0, nTrack);
						c1Chart1.ToolTip.Enabled = true;
						c1Chart1.ChartGroups.Group0.ChartData.SeriesList[i].TooltipText = "{#YVAL:0.00 }";
						n0++;
						nTrack++;
					}
					else
					{
						c1Chart1.ChartGroups.Group1.ChartData.SeriesList.AddNewSeries();
						c1Chart1.ChartGroups.Group1.ChartData.SeriesList[n1].Label = ASpuren[i].Name.Trim();
						SetLineAttributs(1, n1, nTrack);
						c1Chart1.ChartGroups.Group1.ChartData.SeriesList[n1].TooltipText = "{#YVAL:0.00 }";
						n1++;
						nTrack++;
					}
				}

				// Digital bit lines start their attribute number at 16 so they draw on indices
				// separate from the analog lines. Bits titled "NC" get no series, so n0 counts
				// only the bits that are shown.
				nTrack = 16;
				n0 = 0;
				for (int i = 0; i < DSpuren.Length; i++)
				{
					c1Chart2.ToolTip.Enabled = true;
					for (int j = 0; j < m_noBits; j++)
					{
						if (DSpuren[i].BitTitles[j].Trim() == "NC") continue;
						c1Chart2.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries();
						c1Chart2.ChartGroups.Group0.ChartData.SeriesList[n0].Label = DSpuren[i].BitTitles[j].Trim();
						SetLineAttributsDTracks(0, n0, nTrack);
						c1Chart2.ChartGroups.Group0.ChartData.SeriesList[n0].TooltipText = "{#YVAL:0 }";
						n0++;
						nTrack++;
					}
				}

				DrawLines();
			}
			catch (Exception exp)
			{
				DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_ERROR, "(NI-OV1) Exception: " + exp.Message);
			}
		}
		/// <summary>
		/// Handles movement of chart 1's cursor marker and treats it as a change made directly on
		/// chart 1.
		/// </summary>
		private void ValueLabelChangedHandler(object sender, EventArgs e)
		{
			ValueLabelChangedChart1(sender, e, false);
		}
		#endregion
	}
}
