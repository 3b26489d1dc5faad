/*
 * Fills a C1Chart with the program's timed segments and builds the text of the chart's first x
 * value label. DrawLinesMelretro turns SegmASpuren and SegmDSpuren into points. Each X is an OLE
 * Automation date counted from a fixed base date. Analog traces become plain values, and each
 * digital trace becomes six stacked bit lines in Group0. ValueLabelChangedHandlerMelretro reads
 * all series back at the label's x position, interpolating analog values and decoding bit lines
 * from their height. Both methods derive Bitwidth from the current Y axis range, so their formulas
 * and the axis range must match for decoding to hold.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Security.Permissions;

namespace GALMEVIA
{
	internal partial class ProgramEditor : System.Windows.Forms.Form
	{
		/// <summary>
		/// Only adds points to the series and clears none, so anything already in them stays in
		/// front of the new points.
		/// </summary>
		private void DrawLinesMelretro() {
			// Running elapsed seconds per analog trace, restarted at segment 0.
			long[] SegmSumTime = new long[m_nAnalogeSpuren];

			#region analog
			for(int jch = 0; jch < m_nAnalogeSpuren; jch++) {
				for(int sn = 0; sn < m_AnzSegmente; sn++) {
					// Segments after the first with zero time add no point; segment 0 always adds
					// one at the base date.
					if(SegmASpuren[jch,sn].SegmTime > 0 || sn == 0) {
						DateTime dt = new DateTime(2006, 1, 1);
						double dt_d = 0;
						if(sn == 0) {
							SegmSumTime[jch] = 0;
							dt_d = dt.ToOADate();
						}
						else {
							// The sum adds trace 0's segment time. Example: times 10 and 20 on
							// segments 1 and 2 place points 10 s and 30 s after the base date.
							SegmSumTime[jch] = SegmSumTime[jch] + SegmASpuren[0,sn].SegmTime;
							DateTime dt3 = dt.AddSeconds(SegmSumTime[jch]);
							dt_d = dt3.ToOADate();
						}

						// Trace 0 goes to Group0 series 0, because Group0 series 1 onward hold the
						// bit lines; every other trace goes to Group1 series jch-1.
						if(jch == 0) {
							c1Chart1.ChartGroups.Group0.ChartData.SeriesList[jch].X.Add(dt_d);
							c1Chart1.ChartGroups.Group0.ChartData.SeriesList[jch].Y.Add(SegmASpuren[jch,sn].SetValue);
						}
						else {
							c1Chart1.ChartGroups.Group1.ChartData.SeriesList[jch-1].X.Add(dt_d);
							c1Chart1.ChartGroups.Group1.ChartData.SeriesList[jch-1].Y.Add(SegmASpuren[jch,sn].SetValue);
						}
					}
				}
			}
			#endregion

			#region digital
			// Two thirds of the Y range is split into ENDTYPE_COL*m_nDigitaleSpuren slots.
			// Example: a Y axis of 0..90 and a product of 12 give 60/12 = 5.
			double Bitwidth = c1Chart1.ChartArea.AxisY.Max-c1Chart1.ChartArea.AxisY.Min;
			Bitwidth = Bitwidth*2/3;
			Bitwidth = Bitwidth/(ENDTYPE_COL*m_nDigitaleSpuren);
				
			long[] SegmSumTimeD = new long[m_nDigitaleSpuren];
			for(int jch = 0; jch < m_nDigitaleSpuren; jch++) {
				for(int sn = 0; sn < m_AnzSegmente; sn++) {
					// Both the skip test and the time sum use trace 0's segments, so every digital
					// trace gets the same time points as analog trace 0.
					if(SegmASpuren[0,sn].SegmTime > 0 || sn == 0) {
						DateTime dt = new DateTime(2006, 1, 1);
						double dt_d = 0;
						if(sn == 0) {
							SegmSumTimeD[jch] = 0;
							dt_d = dt.ToOADate();
						}
						else {
							SegmSumTimeD[jch] = SegmSumTimeD[jch] + SegmASpuren[0,sn].SegmTime;
							DateTime dt3 = dt.AddSeconds(SegmSumTimeD[jch]);
							dt_d = dt3.ToOADate();
						}

						#region
						// The value is cut to int, and only bits 0 to 5 are drawn. Bit k sits at
						// (2k+1)*Bitwidth when clear and at (2k+2)*Bitwidth when set, so clear
						// levels are odd multiples and set levels are even. Example: val 5 with
						// Bitwidth 5 puts bit 0 at 10, bit 1 at 15 and bit 2 at 30.
						int val = (int) SegmDSpuren[jch,sn].SetValue;
						double y0 = (1*Bitwidth);
						double y1 = (3*Bitwidth);
						double y2 = (5*Bitwidth);
						double y3 = (7*Bitwidth);
						double y4 = (9*Bitwidth);
						double y5 = (11*Bitwidth);
						if((val&1) == 1)
							y0 = (2*Bitwidth);
						if((val&2) == 2)
							y1 = (4*Bitwidth);
						if((val&4) == 4)
							y2 = (6*Bitwidth);
						if((val&8) == 8)
							y3 = (8*Bitwidth);
						if((val&16) == 16)
							y4 = (10*Bitwidth);
						if((val&32) == 32)
							y5 = (12*Bitwidth);

						// Bit k of trace jch lives in series 1+jch*6+k. Before each new point, the
						// last X is repeated with the new level, which draws a vertical step at
						// the previous time. The segment's level is then held until dt_d, the end
						// of its span.
						if(c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1 + jch*6].X.Length > 0) {
							object o = c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1 + jch*6].X[c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1 + jch*6].X.Length - 1];
							c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1 + jch*6].X.Add(o);
							c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1 + jch*6].Y.Add(y0);
						}
						c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1 + jch*6].X.Add(dt_d);
						c1Chart1.ChartGroups.Group0.ChartData.SeriesList[1 + jch*6].Y.Add(y0);
						if(c1Chart1.ChartGroups.Group0.ChartData.SeriesList[2 + jch*6].X.Length > 0) {
							object o = c1Chart1.ChartGroups.Group0.ChartData.SeriesList[2 + jch*6].X[c1Chart1.ChartGroups.Group0.ChartData.SeriesList[2 + jch*6].X.Length - 1];
							c1Chart1.ChartGroups.Group0.ChartData.SeriesList[2 + jch*6].X.Add(o);
							c1Chart1.ChartGroups.Group0.ChartData.SeriesList[2 + jch*6].Y.Add(y1);
						}
						c1Chart1.ChartGroups.Group0.ChartData.SeriesList[2 + jch*6].X.Add(dt_d);
						c1Chart1.ChartGroups.Group0.ChartData.SeriesList[2 + jch*6].Y.Add(y1);
						if(c1Chart1.ChartGroups.Group0.ChartData.SeriesList[3 + jch*6].X.Length > 0) {
							object o = c1Chart1.ChartGroups.Group0.ChartData.SeriesList[3 + jch*6].X[c1Chart1.ChartGroups.Group0.ChartData.SeriesList[3 + jch*6].X.Length - 1];
							c1Chart1.ChartGroups.Group0.ChartData.SeriesList[3 + jch*6].X.Add(o);
							c1Chart1.ChartGroups.Group0.ChartData.SeriesList[3 + jch*6].Y.Add(y2);
						}
						c1Chart1.ChartGroups.Group0.ChartData.SeriesList[3 + jch*6].X.Add(dt_d);
						c1Chart1.ChartGroups.Group0.ChartData.SeriesList[3 + jch*6].Y.Add(y2);
						if(c1Chart1.ChartGroups.Group0.ChartData.SeriesList[4 + jch*6].X.Length > 0) {
							object o = c1Chart1.ChartGroups.Group0.ChartData.SeriesList[4 + jch*6].X[c1Chart1.ChartGroups.Group0.ChartData.SeriesList[4 + jch*6].X.Length - 1];
							c1Chart1.ChartGroups.Group0.ChartData.SeriesList[4 + jch*6].X.Add(o);
							c1Chart1.ChartGroups.Group0.ChartData.SeriesList[4 + jch*6].Y.Add(y3);
						}
						c1Chart1.ChartGroups.Group0.ChartData.SeriesList[4 + jch*6].X.Add(dt_d);
						c1Chart1.ChartGroups.Group0.ChartData.SeriesList[4 + jch*6].Y.Add(y3);
						if(c1Chart1.ChartGroups.Group0.ChartData.SeriesList[5 + jch*6].X.Length > 0) {
							object o = c1Chart1.ChartGroups.Group0.ChartData.SeriesList[5 + jch*6].X[c1Chart1.ChartGroups.Group0.ChartData.SeriesList[5 + jch*6].X.Length - 1];
							c1Chart1.ChartGroups.Group0.ChartData.SeriesList[5 + jch*6].X.Add(o);
							c1Chart1.ChartGroups.Group0.ChartData.SeriesList[5 + jch*6].Y.Add(y4);
						}
						c1Chart1.ChartGroups.Group0.ChartData.SeriesList[5 + jch*6].X.Add(dt_d);
						c1Chart1.ChartGroups.Group0.ChartData.SeriesList[5 + jch*6].Y.Add(y4);
						if(c1Chart1.ChartGroups.Group0.ChartData.SeriesList[6 + jch*6].X.Length > 0) {
							object o = c1Chart1.ChartGroups.Group0.ChartData.SeriesList[6 + jch*6].X[c1Chart1.ChartGroups.Group0.ChartData.SeriesList[6 + jch*6].X.Length - 1];
							c1Chart1.ChartGroups.Group0.ChartData.SeriesList[6 + jch*6].X.Add(o);
							c1Chart1.ChartGroups.Group0.ChartData.SeriesList[6 + jch*6].Y.Add(y5);
						}
						c1Chart1.ChartGroups.Group0.ChartData.SeriesList[6 + jch*6].X.Add(dt_d);
						c1Chart1.ChartGroups.Group0.ChartData.SeriesList[6 + jch*6].Y.Add(y5);
						#endregion			
					}
				}
			}
			#endregion			
		}
		/// <summary>
		/// Rebuilds the label as a time line followed by "label = value" entries, two per line:
		/// even counts start a new line and odd counts follow after four spaces.
		/// </summary>
		private void ValueLabelChangedHandlerMelretro(object sender, EventArgs e){
			try {
				C1.Win.C1Chart.Area area = c1Chart1.ChartArea;
				string strLabels = null;
				int cnt = 0;
				double Bitwidth = c1Chart1.ChartArea.AxisY.Max-c1Chart1.ChartArea.AxisY.Min;
				// This must stay equal to the Bitwidth in DrawLinesMelretro, or bit decoding reads
				// the wrong levels.
				Bitwidth = Bitwidth/3*2;
				// The divisor is the same slot count used when the bit levels were drawn.
				Bitwidth = Bitwidth/(ENDTYPE_COL*m_nDigitaleSpuren);

				if(area.AxisX.ValueLabels[0] != null) {
					// The position of the first value label is used as the lookup x; a point must
					// match it exactly or lie right of it.
					double mouseX = area.AxisX.ValueLabels[0].NumericValue;

					for(int n0 = 0; n0 < c1Chart1.ChartGroups.Count; n0++) {
						for(int n1 = 0; n1 < c1Chart1.ChartGroups[n0].ChartData.SeriesList.Count; n1++) {
							int length = c1Chart1.ChartGroups[n0].ChartData.SeriesList[n1].X.Length;
							double[] dataxs = new double[length];
							double[] dataxv = new double[length];
							string label = c1Chart1.ChartGroups[n0].ChartData.SeriesList[n1].Label;

							// Only as many points are copied as both X and Y hold.
							if(length > c1Chart1.ChartGroups[n0].ChartData.SeriesList[n1].Y.Length) {
								length = c1Chart1.ChartGroups[n0].ChartData.SeriesList[n1].Y.Length;
							}

							for(int n=0; n<length; n++) {
								dataxs[n] = System.Convert.ToDouble(c1Chart1.ChartGroups[n0].ChartData.SeriesList[n1].X[n]);
								dataxv[n] = System.Convert.ToDouble(c1Chart1.ChartGroups[n0].ChartData.SeriesList[n1].Y[n]);
							}

							if(strLabels == null) {
								// "d" is the day of month, so with the January 1 base it shows 1
								// plus the whole elapsed days. Example: 90000 s gives "2
								// 01:00:00".
								strLabels = "\n" + DateTime.FromOADate(mouseX).ToString("d HH:mm:ss");
							}

							for(int n=0, dLength=dataxs.Length; n<dLength; n++) {
								double dx = dataxs[n];
								double dy = dataxv[n];
								// On an exact x match the stored value is used as is, and the
								// break limits each series to one entry.
								if(dx == mouseX) {
									// Series whose label starts with "Bit" are read as digital
									// levels; all others are read as analog.
									if(label.Length < 3 || label.Substring(0,3) != "Bit"){
										if(cnt % 2 == 0) {
											strLabels += "\n" + label + " = " + dy.ToString("0.00");
										} 
										else {
											strLabels += "    " + label + " = " + dy.ToString("0.00");
										}
									}
									else {
										// An even quotient means the bit is set. Example: with
										// Bitwidth 5, a level of 30 gives 6 and so 1, while a
										// level of 15 gives 3 and so 0.
										if((int) (dy/Bitwidth)%2 == 0)
											dy = 1;
										else
											dy = 0;
										if(cnt % 2 == 0) {
											strLabels += "\n" + label + " = " + dy.ToString("0");
										} 
										else {
											strLabels += "    " + label + " = " + dy.ToString("0");
										}
									}
									cnt ++;
									// Records when the readout last found a value for a series.
									dtLineMoved = DateTime.Now;
									break;
								}
								else {
									// Takes the first point right of mouseX. Point 0 is passed
									// over, so when mouseX lies before all points, the check at
									// n=1 still uses points 0 and 1, and analog values are
									// extrapolated.
									if(dx > mouseX) {
										if(n != 0) {
											if(label.Length < 3 || label.Substring(0,3) != "Bit"){
												double dxlow = dataxs[n-1];
												double dylow = dataxv[n-1];
												// Linear interpolation between the neighbours.
												// Example: points (10,2) and (20,6) with mouseX 15
												// give 4.
												double dyint = (((dy-dylow)*(mouseX-dxlow))/(dx-dxlow))+dylow;
												if(cnt % 2 == 0) {
													strLabels += "\n" + label + " = " + dyint.ToString("0.00");
												}
												else {
													strLabels += "    " + label + " = " + dyint.ToString("0.00");
												}
											}
											else {
												// A bit line reports the right-hand point's level,
												// which in the step layout is the level held over
												// the span to its left.
												if((int) (dy/Bitwidth)%2 == 0)
													dy = 1;
												else
													dy = 0;
												if(cnt % 2 == 0) {
													strLabels += "\n" + label + " = " + dy.ToString("0");
												}
												else {
													strLabels += "    " + label + " = " + dy.ToString("0");
												}
											}
											cnt ++;
											dtLineMoved = DateTime.Now;
											break;
										}
									}
								}
							}
						}
					}
				}

				// Text is set only when at least one series was examined and the time line was
				// built.
				if(strLabels != null)
					area.AxisX.ValueLabels[0].Text = strLabels;
			}
			catch(Exception ex) {
				// Any exception is shown in a message box, and the label keeps its old text
				// because the assignment above was not reached.
				MessageBox.Show(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		/// <summary>
		/// Die verwendeten Ressourcen bereinigen.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Child components are disposed only when disposing is true, while the base Dispose
			// runs in both cases.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}


	}
}
