/*
 * Adds OPC DA items as trend lines to a chart with a left and a right Y axis, and handles the menu
 * actions for the time-line marker and the history time range. AddToDiagram needs m_Subscription
 * to be set: it asks the server for each item's LOWEU and HIGHEU properties to size the matching
 * axis, then adds one series per item to chart group 0 (left) or group 1 (right). For each new
 * series it also adds one entry to chartData, one to valueText and one to lineSelect, all in the
 * same order. The time-line handlers move the first X-axis value label, and NewLineTimeMI_Click
 * clears the cached history data and rebuilds the diagram for a time range the user picks.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Opc;
using Opc.Da;
using C1.Win.C1Chart;
using C1.Win.C1FlexGrid;
using TordeVel;
using GALMEVIA.Properties;

// ************************* Add a Trend Chart ***************************
namespace GALMEVIA
{
	internal partial class LineDiagramForm : Form
	{

		/// <summary>
		/// selectedItems[0] holds the items for the left axis and selectedItems[1] the items for
		/// the right axis. The method returns at once when there is no subscription or no list.
		/// </summary>
		private void AddToDiagram(ArrayList[] selectedItems, int nDisplayTime)
		{

			ItemPropertyCollection[] rc = null;
            Opc.ItemIdentifier[] pid;
            // minCX and maxCX start at opposite extremes, so the first reported LOWEU always
            // becomes the minimum and the first HIGHEU always becomes the maximum.
            double minCX = double.MaxValue, maxCX = double.MinValue;
            double dblTest;
            bool blnMinAuto = false, blnMaxAuto = false;
        
			if (m_Subscription == null)
			{
				return;
			}
            if (selectedItems == null || selectedItems.Length < 1)
            {
				return;
			}
			try
			{
                // The subscription's server is cast to a DA server so that GetProperties can be
                // called on it.
                Opc.Da.Server opcServer = (Opc.Da.Server)m_Subscription.Server;


                //Check if all required properties are available. If not => Error message!
					// 0: to the left   1: to the right Axis
                if (selectedItems[0].Count > 0)
                {
                    // is left axis connected yet?
                    if (LineChart.ChartArea.AxisY.Visible)
                    {
                        // When the left axis is already visible, its current range is the starting
                        // point, so new items can only widen it. For example, an axis at 0..100
                        // plus an item with LOWEU -20 and HIGHEU 50 becomes -20..100.
                        minCX = LineChart.ChartArea.AxisY.Min;
                        maxCX = LineChart.ChartArea.AxisY.Max;
                        blnMinAuto = LineChart.ChartArea.AxisY.AutoMin;
                        blnMaxAuto = LineChart.ChartArea.AxisY.AutoMax;
                    }
                    else
                    {
                        // configure initial maximums and minimums
                        minCX = double.MaxValue;
                        maxCX = double.MinValue;
                        blnMinAuto = false;
                        blnMaxAuto = false;
                    }
                    // The ArrayList is copied into an array because GetProperties takes an array
                    // of identifiers.
                    pid = new Opc.ItemIdentifier[selectedItems[0].Count];	// 0: to the left   1: to the right Axis
                    {
                        int kS = 0;
                        foreach (Opc.ItemIdentifier item in selectedItems[0])
                        {
                            pid[kS++] = (Opc.ItemIdentifier)item;
                        }
                        rc = null;
                        // The property IDs are requested in the order LOWEU, HIGHEU, so in each
                        // result index 0 is the low limit and index 1 is the high limit. The final
                        // argument asks for property values to be returned.
                        rc = opcServer.GetProperties(pid, new PropertyID[] { Property.LOWEU, Property.HIGHEU }, true);
                        SubscriptionState opcSubscription = m_Subscription.State;
                        if (rc != null && rc.Length > 0)
                        {
                            Global.CheckProperties(rc, m_Subscription);

                            // A limit is used only if the item itself succeeded and that property
                            // is S_OK and non-null. The value is cast straight to double, so a
                            // value of any other boxed type throws, and the catch block then skips
                            // all remaining items.
                            for (int iSP = 0; iSP < rc.Length && iSP < pid.Length; iSP++)
                            {
                                if (((ArrayList)rc[iSP]).Count > 0)
                                    if (rc[iSP].ResultID.Succeeded())
                                        {
                                            if (rc[iSP][0].Value != null)
                                                if (rc[iSP][0].ResultID == Opc.ResultID.S_OK)
                                                {
                                                    dblTest = (double)rc[iSP][0].Value;
                                                    minCX = (dblTest < minCX) ? dblTest : minCX;
                                                }
                                            if (rc[iSP][1].Value != null)
                                                if (rc[iSP][1].ResultID == Opc.ResultID.S_OK)
                                                {
                                                    dblTest = (double)rc[iSP][1].Value;
                                                    maxCX = (dblTest > maxCX) ? dblTest : maxCX;
                                                }
                                        }
                            }
                        }

                        // The sentinels survive only if the axis was hidden and no item reported a
                        // limit. In that case the axis falls back to 0 for the minimum and 100 for
                        // the maximum, with automatic scaling turned on for each missing side.
                        if (minCX == double.MaxValue)
                        {
                            minCX = 0.0;
                            blnMinAuto = true;
                        }
                        if (maxCX == double.MinValue)
                        {
                            maxCX = 100.0;
                            blnMaxAuto = true;
                        }
                        // Making the axis visible here is what makes the next call treat it as
                        // already connected and keep its range.
                        LineChart.ChartArea.AxisY.Min = minCX;
                        LineChart.ChartArea.AxisY.Max = maxCX;
                        LineChart.ChartArea.AxisY.AutoMin = blnMinAuto;
                        LineChart.ChartArea.AxisY.AutoMax = blnMaxAuto;
                        LineChart.ChartArea.AxisY.Visible = true;
                    }
                }

                // This repeats the left-axis logic for the right axis (AxisY2). Here, though, the
                // fallbacks and the axis update sit inside the result check, so if the server
                // returns no results the right axis is left as it was.
                if (selectedItems[1].Count > 0)
                {
                    // is right axis connected yet?
                    if (LineChart.ChartArea.AxisY2.Visible)
                    {
                        minCX = LineChart.ChartArea.AxisY2.Min;
                        maxCX = LineChart.ChartArea.AxisY2.Max;
                        blnMinAuto = LineChart.ChartArea.AxisY2.AutoMin;
                        blnMaxAuto = LineChart.ChartArea.AxisY2.AutoMax;
                    }
                    else
                    {
                        // configure initial maximums and minimums
                        minCX = double.MaxValue;
                        maxCX = double.MinValue;
                        blnMinAuto = false;
                        blnMaxAuto = false;
                    }
                    pid = new Opc.ItemIdentifier[selectedItems[1].Count];  // 0: to the left   1: to the right Axis
                    {
                        int kS = 0;
                        foreach (Opc.ItemIdentifier item in selectedItems[1])
                        {
                            pid[kS++] = (Opc.ItemIdentifier)item;
                        }
                        rc = null;
                        rc = opcServer.GetProperties(pid, new PropertyID[] { Property.LOWEU, Property.HIGHEU }, true);
                        SubscriptionState opcSubscription = m_Subscription.State;
                        if (rc != null && rc.Length > 0 && selectedItems.Length > 1)
                        {
                            Global.CheckProperties(rc, m_Subscription);

                            for (int iSP = 0; iSP < rc.Length && iSP < pid.Length; iSP++)
                            {
                                if (((ArrayList)rc[iSP]).Count > 0)
                                    if (rc[iSP].ResultID.Succeeded())
                                        {
                                            if (rc[iSP][0].Value != null)
                                                if (rc[iSP][0].ResultID == Opc.ResultID.S_OK)
                                                {
                                                    dblTest = (double)rc[iSP][0].Value;
                                                    minCX = (dblTest < minCX) ? dblTest : minCX;
                                                }
                                            if (rc[iSP][1].Value != null)
                                                if (rc[iSP][1].ResultID == Opc.ResultID.S_OK)
                                                {
                                                    dblTest = (double)rc[iSP][1].Value;
                                                    maxCX = (dblTest > maxCX) ? dblTest : maxCX;
                                                }
                                        }
                            }
                            if (minCX == double.MaxValue)
                            {
                                minCX = 0.0;
                                blnMinAuto = true;
                            }
                            if (maxCX == double.MinValue)
                            {
                                maxCX = 100.0;
                                blnMaxAuto = true;
                            }
                            LineChart.ChartArea.AxisY2.Min = minCX;
                            LineChart.ChartArea.AxisY2.Max = maxCX;
                            LineChart.ChartArea.AxisY2.AutoMin = blnMinAuto;
                            LineChart.ChartArea.AxisY2.AutoMax = blnMaxAuto;
                            LineChart.ChartArea.AxisY2.Visible = true;
                        }
                    }
                }

					// Chart parameters are applied after both axis ranges are set and before any
					// series is added.
					SetChartParameters();

                // m_maxChar keeps the longest item name seen so far. Padding every name to it
                // lines up the value texts and the line labels.
                m_maxChar = Math.Max(m_maxChar, GetMaxCharacter(selectedItems));
					{
                        string strText = null;
                        int intM0 = LineChart.ChartGroups.Group0.ChartData.SeriesList.Count;
                        int intM1 = LineChart.ChartGroups.Group1.ChartData.SeriesList.Count;
                        int intM2 = intM0 + intM1;
                        if (selectedItems.Length > 0 && selectedItems[0].Count > 0)
                        // it is a selected item list(0) = left axis for line trend
						{
                            foreach (Opc.ItemIdentifier item in selectedItems[0])
							{
								// add new y-value series (= line)
								chartData.Add ((object)LineChart.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries());
								// AddNewSeries appends, so the new series sits at the index equal
								// to the group's previous count, which is intM0.
								LineChart.ChartGroups.Group0.ChartData.SeriesList[intM0].Label = item.ItemName.ToString();
								SetLineAttributs(0, intM0, intM2);

								strText = item.ItemName.PadRight(m_maxChar);
								// The dashes stand in for the value text until a value is shown
								// for this line.
								valueText.Add(strText + " = --------  ");				// add value text
								lineSelect.Items.Add("Line " + (intM2 + 1).ToString() + "(" + strText + ")");
		    
								intM0++; intM2++;
							}
						}
                        if (selectedItems.Length > 1 && selectedItems[1].Count > 0)
                        // it is a selected item list(1) = right axis for line trend
						{
                            foreach (Opc.ItemIdentifier item in selectedItems[1])
							{
						
								// add new y-value series (= line)
								chartData.Add((object)LineChart.ChartGroups.Group1.ChartData.SeriesList.AddNewSeries());
								LineChart.ChartGroups.Group1.ChartData.SeriesList[intM1].Label = item.ItemName.ToString();
						
								SetLineAttributs(1, intM1, intM2);

								strText = item.ItemName.PadRight(m_maxChar);
                                valueText.Add(strText + " = -------- ");				// add value text
                                lineSelect.Items.Add("Line " + (intM2 + 1).ToString() + "(" + strText + ")");

								intM1++; intM2++;
							}
						}
						// The chart is refreshed once, after all the new series have been added.
						doRefresh();
					}
			}
			catch (Exception ex)
			{
				// An exception is logged and shown, and it stops any remaining items from being
				// added. The form is still maximized afterwards.
				TordeVel.DebugInfo.AddMessageToLogFile(1, "(NI-LD3_1) Exception: " + ex.Message);
				MessageBox.Show(ex.Message, "Exception", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
			}
			// This is reached after success or after a caught exception, but not after the early
			// returns.
			WindowState = System.Windows.Forms.FormWindowState.Maximized;
		}

        /// <summary>
        /// Puts the first X-axis value label back at the axis minimum and clears its text, which
        /// hides the time-line marker at the left edge.
        /// </summary>
        private void ResetTimeLineMI_Click(object sender, EventArgs e)
        {
            try
            {
                // set the value and text to null at
                // the top of the time line
                Area axes = LineChart.ChartArea;
                // The first value label serves as the movable time-line marker, so only index 0 is
                // changed.
                if (axes.AxisX.ValueLabels[0] != null)
                {
                    double val = axes.AxisX.ValueLabels[0].NumericValue;
                    axes.AxisX.ValueLabels[0].NumericValue = LineChart.ChartArea.AxisX.Min;
                    axes.AxisX.ValueLabels[0].Text = "";
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }
        /// <summary>
        /// Only mode 0 moves the marker. It is placed at m_xMax, the latest trend point, provided
        /// that lies right of the X-axis minimum.
        /// </summary>
        private void SetTimeLine(int mode)
        {
            try
            {
                // set the time line to the maxima of the trend lines
                Area axes = LineChart.ChartArea;
                if (axes.AxisX.ValueLabels[0] != null)
                {
                    double val = axes.AxisX.ValueLabels[0].NumericValue;
                    if (m_xMax > LineChart.ChartArea.AxisX.Min && mode == 0)
                    {
                     axes.AxisX.ValueLabels[0].NumericValue = m_xMax;
                        // The handler is called with null arguments so the marker's new position
                        // is processed in the same way as when the label changes.
                        ValueLabelChangedHandler(null, null);
                    }
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
        }

		private void C1FG_SelChange(object sender, EventArgs e)
		{
        }

        /// <summary>
        /// Lets the user choose a new start and end time for the history view. The current X range
        /// is read as OLE Automation dates and passed to the dialog by reference.
        /// </summary>
        private void NewLineTimeMI_Click(object sender, EventArgs e)
        {
            try
            {
                NewHisDateTime newSetTime = new NewHisDateTime(m_Res, m_CultureString);
                DateTime saveEndTime = DateTime.FromOADate(LineChart.ChartArea.AxisX.Max);
                DateTime saveStartTime = DateTime.FromOADate(LineChart.ChartArea.AxisX.Min);
                // The current range is saved before the dialog opens, so cancelling leaves the
                // saved range set to the values that were shown.
                m_SaveStartTime = saveStartTime;
                m_SaveEndTime = saveEndTime;
                bool ret = newSetTime.ShowDialog(ref saveStartTime, ref saveEndTime);
                if (ret)
                {
                    // reset the time and draw the timer
                    m_StartTime = (m_SaveStartTime = saveStartTime);
                    m_EndTime = (m_SaveEndTime = saveEndTime);
                    // The cached table, the row count and both data counters are cleared, so rows
                    // from the old range are not mixed into the new one.
                    m_DT = null;
                    m_RowCount = 0;
                    m_DataCount0 = null;
                    m_DataCount1 = null;
                    TimeSpan delta = m_EndTime.Subtract(m_StartTime);
                    // The span is rounded up to whole seconds. For example, 90.2 s gives a
                    // DisplayIntv of 91.
                    DisplayIntv = (int)Math.Ceiling(delta.TotalSeconds);
                    ResetLineMI.Visible = false;
                    InitHisDiagram(m_SelectedItems, m_Server);
                    // A negative diagram mode shows the table. Any other mode hides the grid and
                    // moves the splitter to the bottom.
                    if (m_DiagramMode < 0)
                        InitTable();
                    else
                    {
                        C1FG.Visible = false;
                        splitContainer2.SplitterDistance = splitContainer2.Height - 4;
                    }
                    // Clearing m_bDataDrawn before HisDrawTimer is enabled marks the new range as
                    // not yet drawn.
                    m_bDataDrawn = false;
                    HisDrawTimer.Enabled = true;
                }
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }

        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer components are released only on an explicit dispose, not from a
            // finalizer, while base.Dispose is called in both cases.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
		#endregion

	}
}
