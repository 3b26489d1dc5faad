/*
 * Feeds live OPC DA item values into a line chart and a table grid, and keeps the property editor
 * beside the chart in step with the user's choices. InitDiagram builds one chart series per
 * selected item, with group 0 on the left Y axis and group 1 on the second Y axis, and fills the
 * lineSelect list in the same order. Results come from the subscription callback OnDataChange and
 * from the polled reads DoRead and DoReadSomeItems; each one is queued on ValueQueue under
 * thisLock1. CheckValuesForDisplaying and CheckValuesForTableDisplay then turn one queued result
 * into chart points or grid cells. valueText holds one text line per series, in group 0 then group
 * 1 order, and HighlightObject lays it out as chart labels. The update times that
 * CheckValuesForDisplaying records are what DoReadSomeItems uses to pick which items to read
 * again.
 */
namespace GALMEVIA
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;
    using C1.Win.C1Chart;
    using TordeVel;
    using Opc.Da;

    internal partial class LineDiagramForm : Form
    {
        /// <summary>
        /// Resets the chart for the range dtStart to dtEnd and adds series from selectedItems: list
        /// 0 gives the left-axis lines and list 1, which may be absent or empty, gives the
        /// second-axis lines. Each item must be a string, used as the series label. dRow is only
        /// checked here for null and for at least six columns.
        /// </summary>
        private void InitDiagram(DataRow dRow, ArrayList[] selectedItems, DateTime dtStart, DateTime dtEnd)
        {
            try
            {
                if (dRow == null || dRow.ItemArray.Length < 6)
                {
                    return;
                }

                // The X axis holds OLE Automation dates, where whole days count from the OA epoch
                // and the fraction is the time of day, so 12:00 adds 0.5. Data points use the same
                // unit through Timestamp.ToOADate.
                this.LineChart.ChartArea.AxisX.AnnoFormat = C1.Win.C1Chart.FormatEnum.DateShortTime;
                double dStart = dtStart.ToOADate();
                double dEnd = dtEnd.ToOADate();
                this.LineChart.ChartArea.AxisX.Min = dStart;
                this.LineChart.ChartArea.AxisX.Max = dEnd;
                // Both Y axes start hidden and are shown again inside the loops only when their
                // group gets at least one series.
                this.LineChart.ChartArea.AxisY.Visible = false;
                this.LineChart.ChartArea.AxisY2.Visible = false;
                this.SetChartParameters();
                ((ChartDataSeriesCollection)(this.LineChart.ChartGroups.Group0.ChartData.SeriesList)).Clear();
                ((ChartDataSeriesCollection)(this.LineChart.ChartGroups.Group1.ChartData.SeriesList)).Clear();
                // Hole is the Y value that breaks a line; CheckValuesForDisplaying writes exactly
                // this value for gap points and compares stored Y values against it, so the two
                // must stay the same.
                this.LineChart.ChartGroups.Group0.ChartData.Hole = float.MaxValue;
                this.LineChart.ChartGroups.Group1.ChartData.Hole = float.MaxValue;
                this.lineSelect.Items.Clear();

                // shUse selects which selectedItems list is read and is also passed to
                // SetLineAttributs as the group number.
                short shUse = 0;
                int j, k, l;
                for (j = 0; j < selectedItems[0].Count; j++)
                {
                    this.LineChart.ChartArea.AxisY.Visible = true;
                    this.LineChart.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries();
                    this.LineChart.ChartGroups.Group0.ChartData.SeriesList[j].Label = (string)(selectedItems[shUse][j]);
                    // For group 0 both index arguments are j, the series index within the group.
                    this.SetLineAttributs(shUse, j, j);
                    // List entries are numbered from 1 and keep the same order as the series, so a
                    // list position maps onto the series order used by valueText.
                    this.lineSelect.Items.Add("Line " + (j + 1).ToString() + "(" + (string)(selectedItems[shUse][j]) + ")");
                    this.LineChart.ToolTip.Enabled = true;
                    // The tooltip pattern makes each point show its own Y value on hover.
                    this.LineChart.ChartGroups.Group0.ChartData.SeriesList[j].TooltipText = "{#YVAL}";
                }

                if (selectedItems.Length > 1 && selectedItems[1].Count > 0)
                {
                    k = this.lineSelect.Items.Count;
                    shUse = 1;
                    for (l = 0; l < selectedItems[shUse].Count; l++)
                    {
                        this.LineChart.ChartArea.AxisY2.Visible = true;
                        this.LineChart.ChartGroups.Group1.ChartData.SeriesList.AddNewSeries();
                        this.LineChart.ChartGroups.Group1.ChartData.SeriesList[l].Label = (string)(selectedItems[shUse][l]);
                        k++;
                        // k is incremented before this call, so for group 1 the third argument is
                        // the 1-based list number, while l is the index inside group 1.
                        this.SetLineAttributs(shUse, l, k);
                        this.lineSelect.Items.Add("Line " + k.ToString() + "(" + (string)(selectedItems[shUse][l]) + ")");
                        this.LineChart.ToolTip.Enabled = true;
                        this.LineChart.ChartGroups.Group1.ChartData.SeriesList[l].TooltipText = "{#YVAL}";
                    }
                }
            }
            catch (System.Exception ex)
            {
                // The error is logged with its code and shown in a box; the button the user picks
                // is not evaluated.
                DebugInfo.AddMessageToLogFile(1, "(NI-LD6) Exception: " + ex.Message);
                System.Windows.Forms.MessageBox.Show(ex.Message, @"Exception", System.Windows.Forms.MessageBoxButtons.AbortRetryIgnore, System.Windows.Forms.MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Builds the timestamp of a data row: DateAndTime is cut to whole seconds and dwNanoSec is
        /// then added as ticks of 100 ns each. For example, a stored 5,000,000 adds 0.5 s.
        /// </summary>
        private DateTime GetDateValueFromDataRow(DataRow dRow)
        {
            var t1 = (DateTime)dRow[@"DateAndTime"];
            var t = new DateTime(t1.Year, t1.Month, t1.Day, t1.Hour, t1.Minute, t1.Second);

            long nano = Convert.ToInt64(dRow[@"dwNanoSec"]);
            t = t.AddTicks(nano);
            return t;
        }

        /// <summary>
        /// Keeps at most one line checked in lineSelect and points the property grid at that line,
        /// or at the alarm zone with the same index, depending on which property radio button is
        /// active.
        /// </summary>
        private void lineSelect_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            int i;
            if (e.Index >= 0)
            {
                if (e.NewValue == CheckState.Checked)
                {
                    /* Uncheck all other items */
                    for (i = 0; i < this.lineSelect.Items.Count; i++)
                    {
                        if (i == e.Index)
                        {
                            continue;
                        }
                        // SetItemCheckState raises ItemCheck again for the other entries, but with
                        // Unchecked as the new value, so those nested calls do nothing.
                        this.lineSelect.SetItemCheckState(i, CheckState.Unchecked);
                    }
                    if (this.propertyLineRBTN.Checked)
                    {
                        // e.Index is the list position, which counts group 0 lines first and then
                        // group 1 lines.
                        this.m_LineProperty = new TordeVel.LineDiagramClass(LineChart: this.LineChart, LineIndex: e.Index);
                        this.propertyGrid1.SelectedObject = this.m_LineProperty;
                    }
                    else if (this.propertyAlarmRBTN.Checked)
                    {
                        // The same list position is reused as the alarm zone index, and only when
                        // that zone exists.
                        AlarmZonesCollection zones = this.LineChart.ChartArea.PlotArea.AlarmZones;
                        if (e.Index >= 0 && e.Index < zones.Count)
                        {
                            this.m_AlarmProperty.SetZoneIndex(newIndex: e.Index);
                            this.propertyGrid1.SelectedObject = this.m_AlarmProperty;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Subscription callback for changed values. It can arrive on a thread other than the UI
        /// thread, so it posts itself to the form's thread with BeginInvoke and returns at once;
        /// the queued copy then does the work.
        /// </summary>
        private void OnDataChange(object subscriptionHandle, object requestHandle, ItemValueResult[] values)
        {
            if (this.InvokeRequired)
            {
                DataChangedEventHandler callback = new DataChangedEventHandler(this.OnDataChange);
                this.BeginInvoke(method: callback, args: new object[] { subscriptionHandle, requestHandle, values });
                return;
            }

            try
            {
                // Once the subscription has been removed, late callbacks are dropped.
                if (this.m_Subscription == null)
                {
                    return;
                }
                // An empty callback enqueues nothing; instead it sets m_bDoRead and starts
                // CheckTimer so that a read is requested.
                if (values == null || values.Length == 0)
                {
                    this.CheckTimer.Enabled = true;
                    this.m_bDoRead = true;
                    return;
                }

                // thisLock1 guards ValueQueue; DoRead and DoReadSomeItems enqueue under the same
                // lock.
                lock (this.thisLock1)
                {
                    foreach (var value in values)
                    {
                        // Results without a client handle are neither queued nor remembered.
                        if (value.ClientHandle != null)
                        {
                            this.ValueQueue.Enqueue(value);
                            // The newest X and Y item results are kept apart from the queue so
                            // that XY drawing can pair a Y value with the latest X value.
                            if (value.ItemName == this.m_X_Item)
                            {
                                this.m_LastXResult = value;
                            }
                            if (value.ItemName == this.m_Y_Item)
                            {
                                this.m_LastYResult = value;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-LD8) Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Synchronously reads every subscribed item and queues the results just like callback
        /// values. On any exception it logs code NI-LD9 and leaves the footer as it is.
        /// </summary>
        private void DoRead()
        {
            try
            {
                ItemValueResult[] values = null;
                if (this.m_Subscription != null)
                {
                    values = this.m_Subscription.Read(items: this.m_Subscription.Items);
                }

                lock (this.thisLock1)
                {
                    foreach (var value in values)
                    {
                        if (value.ClientHandle != null)
                        {
                            this.ValueQueue.Enqueue(value);
                        }
                    }
                }

                // The footer is hidden only after the read and the enqueue have succeeded.
                this.LineChart.Footer.Visible = false;
            }
            catch (Exception ex)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-LD9) Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads again only the items that have had no update for at least twice the subscription's
        /// KeepAlive time. For example, with KeepAlive 5000 ms the limit is 10000 ms, so an item
        /// last updated 12 s ago is read and one updated 3 s ago is not.
        /// </summary>
        private void DoReadSomeItems()
        {
            try
            {
                ItemValueResult[] values = null;
                long waitTime = 2 * this.m_Subscription.State.KeepAlive;
                ArrayList itemsList = new ArrayList();
                if (this.m_Subscription == null)
                {
                    return;
                }
                // m_LastValueUpdateTime maps item keys to the UTC time set in
                // CheckValuesForDisplaying.
                foreach (string key in this.m_LastValueUpdateTime.Keys)
                {
                    DateTime valueUpdTime = (DateTime)this.m_LastValueUpdateTime[key];
                    if (HighResClock.CalcUtcTimeSpan(startUtc: valueUpdTime).TotalMilliseconds >= waitTime)
                    {
                        itemsList.Add(key);
                    }
                }
                if (itemsList.Count > 0)
                {
                    // Each stale key is matched by Key to the first subscribed item with that key,
                    // and the matches fill the array in order.
                    Item[] items = new Item[itemsList.Count];
                    int j = 0;
                    foreach (string itemKey in itemsList)
                    {
                        foreach (Item subscribedItem in this.m_Subscription.Items)
                        {
                            if (subscribedItem.Key == itemKey)
                            {
                                items[j] = subscribedItem;
                                j++;
                                break;
                            }
                        }
                    }
                    values = this.m_Subscription.Read(items: items);
                    lock (this.thisLock1)
                    {
                        foreach (var value in values)
                        {
                            if (value.ClientHandle != null)
                            {
                                this.ValueQueue.Enqueue(value);
                            }
                        }
                    }
                    // As in DoRead, the footer is hidden only after a completed read, and nothing
                    // changes when no item was stale.
                    this.LineChart.Footer.Visible = false;
                }
            }
            catch (Exception ex)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-LD9) Exception: " + ex.Message);
            }

        }

        /// <summary>
        /// Handles one dequeued result for the chart. It stamps the item's update time, drops
        /// values that cannot be read as numbers, then either sends the result to XY mode or adds a
        /// time-based point to every series in either group whose label equals the item name.
        /// </summary>
        private void CheckValuesForDisplaying(ItemValueResult value)
        {
            int ChartInd = 0;
            string strTemp = null;

            if (value != null)
            {
                // The time is stamped before the numeric check, so a text value still counts as an
                // update for DoReadSomeItems.
                this.m_LastValueUpdateTime[key: value.Key] = TordeVel.HighResClock.UtcNow;
            }
            // A value that is not a number, such as text, is not drawn. Returning here keeps the
            // exception from dropping the rest of the batch in DisplayTimer_Tick.
            try
            {
                Convert.ToDouble(value: value.Value);
            }
            catch (Exception)
            {
                return;
            }

            // Modes above 1 draw Y against the latest X item value instead of against time.
            if (this.m_DiagramMode > 1)
            {
                this.CheckValuesForXYDisplaying(value);
                return;
            }
            int i;
            double xPos, delta, dMax, dMin, doubleValue;
            int lastIndex, last, boolValue;
            double doubleValuej, time, dNewMin, dNewMax;
            int j, lastj, boolValuej, lastValuej;
            for (i = 0; i < this.LineChart.ChartGroups.Group0.ChartData.SeriesList.Count; i++)
            {
                ChartInd = i;
                // Only results with S_OK add a point or update the value text; any other result
                // code leaves this series unchanged.
                if ((value.ItemName == this.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Label) && (value.ResultID == Opc.ResultID.S_OK))
                {
                    xPos = value.Timestamp.ToOADate();
                    // When a point lies past the right edge, the X window keeps its width and
                    // moves so that the point sits one tenth of the width inside the edge.
                    // Example: Min 0.0, Max 1.0 (one day) and xPos 1.2 give delta 1.0, dMax 1.3
                    // and dMin 0.3.
                    if (xPos > this.LineChart.ChartArea.AxisX.Max)
                    {
                        delta = this.LineChart.ChartArea.AxisX.Max - this.LineChart.ChartArea.AxisX.Min;
                        dMax = xPos + (0.1 * delta);
                        dMin = dMax - delta;
                        this.LineChart.ChartArea.AxisX.Max = dMax;
                        this.LineChart.ChartArea.AxisX.Min = dMin;
                    }
                    // A gap point is stored with the group's Hole value as Y, which makes the
                    // chart break the line at this time.
                    if (NICEUTILS.CheckForDisplayingHole(value: value, bHoleIfError: m_HoleIfError))
                    {
                        this.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].X.Add(val: xPos);
                        this.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Y.Add(val: this.LineChart.ChartGroups.Group0.ChartData.Hole);
                    }
                    else if (value.Value.GetType() != typeof(bool))
                    {
                        var series = this.LineChart.ChartGroups.Group0.ChartData.SeriesList[i];
                        series.X.Add(val: xPos);
                        doubleValue = Convert.ToDouble(value: value.Value);
                        series.Y.Add(val: doubleValue);
                    }
                    else
                    {
                        // Booleans are drawn as 0 or 1 steps. If the previous point is not a gap
                        // and holds the other value, an extra point with the old value is added at
                        // the new time. Example: last Y 0, then true at time t, gives (t, 0)
                        // followed by (t, 1), which is a vertical edge.
                        boolValue = (bool)value.Value ? 1 : 0;
                        lastIndex = this.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Y.Length - 1;
                        if (lastIndex >= 0 && Convert.ToDouble(this.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Y[lastIndex]) != Convert.ToDouble(this.LineChart.ChartGroups.Group0.ChartData.Hole))
                        {
                            last = Convert.ToInt32(value: this.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Y[lastIndex]);
                            if (last != boolValue)
                            {
                                this.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].X.Add(val: xPos);
                                this.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Y.Add(val: last);
                            }
                        }
                        this.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].X.Add(val: xPos);
                        this.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Y.Add(val: boolValue);
                    }
                    // The label is padded to m_maxChar so the value texts line up in
                    // HighlightObject; valueText is indexed by series position, with group 0
                    // first.
                    strTemp = this.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Label.PadRight(totalWidth: this.m_maxChar);
                    this.valueText[index: ChartInd] = strTemp + " = " + value.Value.ToString() + "   " + (value.TimestampSpecified ? value.Timestamp.ToString() : "");
                }
            }
            for (j = 0; j < this.LineChart.ChartGroups.Group1.ChartData.SeriesList.Count; j++)
            {
                // Group 1 text slots come after all group 0 slots, so with three left lines the
                // first right line writes slot 3.
                ChartInd = this.LineChart.ChartGroups.Group0.ChartData.SeriesList.Count + j;
                if ((value.ItemName == this.LineChart.ChartGroups.Group1.ChartData.SeriesList[j].Label) && (value.ResultID == Opc.ResultID.S_OK))
                {
                    time = value.Timestamp.ToOADate();
                    if (time > this.LineChart.ChartArea.AxisX.Max)
                    {
                        // dNewMin briefly holds the window width before it becomes the new
                        // minimum; the arithmetic is the same as for group 0.
                        dNewMin = this.LineChart.ChartArea.AxisX.Max - this.LineChart.ChartArea.AxisX.Min;
                        dNewMax = time + (0.1 * dNewMin);
                        dNewMin = dNewMax - dNewMin;
                        this.LineChart.ChartArea.AxisX.Max = dNewMax;
                        this.LineChart.ChartArea.AxisX.Min = dNewMin;
                    }

                    if (NICEUTILS.CheckForDisplayingHole(value: value, bHoleIfError: m_HoleIfError))
                    {
                        this.LineChart.ChartGroups.Group1.ChartData.SeriesList[j].X.Add(val: time);
                        this.LineChart.ChartGroups.Group1.ChartData.SeriesList[j].Y.Add(val: this.LineChart.ChartGroups.Group1.ChartData.Hole);
                    }
                    else if (value.Value.GetType() != typeof(bool))
                    {
                        this.LineChart.ChartGroups.Group1.ChartData.SeriesList[j].X.Add(val: time);
                        doubleValuej = Convert.ToDouble(value: value.Value);
                        this.LineChart.ChartGroups.Group1.ChartData.SeriesList[j].Y.Add(val: doubleValuej);
                    }
                    else
                    {
                        boolValuej = (bool)value.Value ? 1 : 0;
                        lastj = this.LineChart.ChartGroups.Group1.ChartData.SeriesList[j].Y.Length - 1;
                        if (lastj >= 0 && Convert.ToDouble(this.LineChart.ChartGroups.Group1.ChartData.SeriesList[j].Y[lastj]) != Convert.ToDouble(this.LineChart.ChartGroups.Group1.ChartData.Hole))
                        {
                            lastValuej = Convert.ToInt32(value: this.LineChart.ChartGroups.Group1.ChartData.SeriesList[j].Y[lastj]);
                            if (lastValuej != boolValuej)
                            {
                                this.LineChart.ChartGroups.Group1.ChartData.SeriesList[j].X.Add(val: time);
                                this.LineChart.ChartGroups.Group1.ChartData.SeriesList[j].Y.Add(val: lastValuej);
                            }
                        }
                        this.LineChart.ChartGroups.Group1.ChartData.SeriesList[j].X.Add(val: time);
                        this.LineChart.ChartGroups.Group1.ChartData.SeriesList[j].Y.Add(val: boolValuej);
                    }
                    strTemp = this.LineChart.ChartGroups.Group1.ChartData.SeriesList[j].Label.PadRight(totalWidth: this.m_maxChar);
                    this.valueText[index: ChartInd] = strTemp + " = " + value.Value.ToString() + "   " + (value.TimestampSpecified ? value.Timestamp.ToString() : "");
                }
            }
            // After each update the first X-axis value label is checked against the visible range.
            this.CheckTimeLine();
        }
        /// <summary>
        /// XY mode: the X coordinate is the value of the last X item result and the Y coordinate is
        /// this value. In each group only the first series whose label matches is updated; a
        /// non-S_OK result ends the search in that group without adding a point.
        /// </summary>
        private void CheckValuesForXYDisplaying(ItemValueResult value)
        {
            int ChartInd = 0;
            string strTemp = null;
            // The X result is stored before the series loops, so an item that is both the X item
            // and a plotted series uses its own value as X.
            if (value.ItemName == this.m_X_Item)
            {
                this.m_LastXResult = value;
            }
            int i;
            double yPos;
            double yPosj;
            for (i = 0; i < this.LineChart.ChartGroups.Group0.ChartData.SeriesList.Count; i++)
            {
                ChartInd = i;
                if (value.ItemName != this.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Label)
                {
                    continue;
                }
                if (value.ResultID != Opc.ResultID.S_OK)
                {
                    break;
                }
                // The X value is added as the raw item value, while Y is converted to double
                // first.
                this.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].X.Add(val: ((ItemValue)this.m_LastXResult).Value);
                yPos = Convert.ToDouble(value: value.Value);
                this.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Y.Add(val: yPos);
                strTemp = this.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Label.PadRight(totalWidth: this.m_maxChar);
                this.valueText[index: ChartInd] = strTemp + " = " + value.Value.ToString() + "   " + (value.TimestampSpecified ? value.Timestamp.ToString() : "");
                // m_LastYResult and the last drawn coordinates are updated only when the match is
                // in group 0.
                if (value.ItemName == this.m_Y_Item)
                {
                    this.m_LastYResult = value;
                }
                this.m_LastDrawnXValue = Convert.ToDouble(value: ((ItemValue)this.m_LastXResult).Value);
                this.m_LastDrawnYValue = yPos;
                break;
            }
            int j;
            for (j = 0; j < this.LineChart.ChartGroups.Group1.ChartData.SeriesList.Count; j++)
            {
                ChartInd = this.LineChart.ChartGroups.Group0.ChartData.SeriesList.Count + j;
                if (value.ItemName != this.LineChart.ChartGroups.Group1.ChartData.SeriesList[j].Label)
                {
                    continue;
                }
                if (value.ResultID != Opc.ResultID.S_OK)
                {
                    break;
                }
                this.LineChart.ChartGroups.Group1.ChartData.SeriesList[j].X.Add(val: ((ItemValue)this.m_LastXResult).Value);
                yPosj = Convert.ToDouble(value: value.Value);
                this.LineChart.ChartGroups.Group1.ChartData.SeriesList[j].Y.Add(val: yPosj);
                strTemp = this.LineChart.ChartGroups.Group1.ChartData.SeriesList[j].Label.PadRight(totalWidth: this.m_maxChar);
                this.valueText[index: ChartInd] = strTemp + " = " + value.Value.ToString() + "   " + (value.TimestampSpecified ? value.Timestamp.ToString() : "");
                break;
            }
            this.CheckTimeLine();
        }

        /// <summary>
        /// Writes one result into the grid rows whose UserData equals the item name, starting at
        /// row 1. Column 1 gets the value, column 3 the quality or error text and column 4 the
        /// timestamp, and the row style reflects limit state or error.
        /// </summary>
        private void CheckValuesForTableDisplay(ItemValueResult value)
        {
            m_Subscription.Server.GetLocale();
            int i;
            string itemName;
            double dValue;
            System.Globalization.NumberFormatInfo myNfi;
            for (i = 1; i < this.C1FG.Rows.Count; i++)
            {
                itemName = (string)this.C1FG.Rows[i].UserData;
                if (value.ItemName == itemName)
                {
                    if (value.ResultID == Opc.ResultID.S_OK)
                    {
                        // Only double and float values use the per-item decimal count from
                        // m_NoDecimals. Example: 3.14159 with 2 decimals becomes "3.14". A new
                        // NumberFormatInfo uses invariant separators, so the decimal point is
                        // always '.'.
                        if ((((object)((Opc.Da.ItemValue)value).Value).GetType() == typeof(double)) ||
                            (((object)((Opc.Da.ItemValue)value).Value).GetType() == typeof(float)))
                        {
                            if (this.m_NoDecimals.Contains(value.ItemName))
                            {
                                dValue = Convert.ToDouble(value.Value);
                                myNfi = new System.Globalization.NumberFormatInfo();
                                myNfi.NumberDecimalDigits = Convert.ToInt32(this.m_NoDecimals[value.ItemName]);
                                this.C1FG[i, 1] = dValue.ToString("F", myNfi);
                            }
                            else
                            {
                                this.C1FG[i, 1] = Opc.Convert.ToString(value.Value);
                            }
                        }
                        else
                        {
                            this.C1FG[i, 1] = Opc.Convert.ToString(value.Value);
                        }
                        // The quality text joins the quality bits, then the limit bits when they
                        // are not none, then the vendor bits in hex when they are not zero.
                        string strQuality = "";
                        if (value.QualitySpecified)
                        {
                            strQuality += value.Quality.QualityBits.ToString();
                            if (value.Quality.LimitBits != Opc.Da.limitBits.none)
                            {
                                strQuality += ", ";
                                strQuality += value.Quality.LimitBits.ToString();
                            }
                            if (value.Quality.VendorBits != 0)
                            {
                                strQuality += string.Format(", {0:X}", value.Quality.VendorBits);
                            }
                        }
                        this.C1FG[i, 3] = strQuality;
                        this.C1FG[i, 4] = value.TimestampSpecified ? value.Timestamp.ToString() : "";
                        // High limit with vendor bit 0x10 set selects the "HiHi" style and
                        // otherwise "Hi"; low limit with vendor bit 0x20 set selects "LoLo" and
                        // otherwise "Lo"; any other limit state selects "Standard".
                        switch (value.Quality.LimitBits)
                        {
                            case Opc.Da.limitBits.high:
                                if ((value.Quality.VendorBits & 0x10) == 0x10)
                                {
                                    this.C1FG.Rows[i].Style = this.C1FG.Styles["HiHi"];
                                }
                                else
                                {
                                    this.C1FG.Rows[i].Style = this.C1FG.Styles["Hi"];
                                }
                                break;
                            case Opc.Da.limitBits.low:
                                if ((value.Quality.VendorBits & 0x20) == 0x20)
                                {
                                    this.C1FG.Rows[i].Style = this.C1FG.Styles["LoLo"];
                                }
                                else
                                {
                                    this.C1FG.Rows[i].Style = this.C1FG.Styles["Lo"];
                                }
                                break;
                            default:
                                this.C1FG.Rows[i].Style = this.C1FG.Styles["Standard"];
                                break;
                        }
                    }
                    else
                    {
                        // A failed result shows dashes, the result code and the "ERROR" style, and
                        // logs the error text that OPCUTILS returns for it.
                        this.C1FG[i, 1] = @"-----";
                        this.C1FG[i, 3] = value.ResultID.ToString();
                        this.C1FG.Rows[i].Style = this.C1FG.Styles["ERROR"];
                        DebugInfo.AddMessageToLogFile(1, value.ItemName + @" : " + OPCUTILS.GetErrorText(value.ResultID, m_Subscription));
                    }
                }
            }
            // Columns are resized after every value so that new, longer texts stay readable.
            this.C1FG.AutoSizeCols();
        }

        /// <summary>
        /// Looks only at the first value label on the X axis. When it lies outside the current Min
        /// to Max range, which scrolling in CheckValuesForDisplaying can cause, it is moved to Min
        /// and its text is cleared.
        /// </summary>
        private void CheckTimeLine()
        {
            Area area = this.LineChart.ChartArea;
            if (area.AxisX.ValueLabels.Count > 0)
            {
                ValueLabel lbl = area.AxisX.ValueLabels[0];
                if (lbl != null)
                {
                    double pos = lbl.NumericValue;
                    if (pos < this.LineChart.ChartArea.AxisX.Min)
                    {
                        area.AxisX.ValueLabels[0].NumericValue = this.LineChart.ChartArea.AxisX.Min;
                        area.AxisX.ValueLabels[0].Text = "";
                    }
                    else if (pos > this.LineChart.ChartArea.AxisX.Max)
                    {
                        area.AxisX.ValueLabels[0].NumericValue = this.LineChart.ChartArea.AxisX.Min;
                        area.AxisX.ValueLabels[0].Text = "";
                    }
                }
            }
        }
        /// <summary>
        /// Shows one chart label per series, named "Value" plus its index, for as many entries as
        /// both valueText and chartData hold. There are three passes: create or refresh each label
        /// and find the widest, widen every label to that width, then place them left to right
        /// below the footer and start a new row when the next label would pass the right edge of
        /// the chart area.
        /// </summary>
        private void HighlightObject()
        {
            int maxWidth = 0;
            short i;

            for (i = 0; i < this.valueText.Count && i < this.chartData.Count; i++)
            {
                var label = this.LineChart.ChartLabels["Value" + i.ToString()];
                if (label == null)
                {
                    Point startPos = Point.Empty;
                    Legend legend = this.LineChart.Legend;
                    // This first position is only temporary, because the last pass sets every
                    // label's coordinates again.
                    startPos.X = -1;
                    startPos.Y = this.LineChart.Footer.Location.Y;
                    //Create a new label
                    var label1 = this.LineChart.ChartLabels.LabelsCollection.AddNewLabel();
                    var chartSery = (ChartDataSeries)(this.chartData[i]);
                    label1.Compass = LabelCompassEnum.SouthEast;
                    label1.Connected = false;
                    label1.Name = "Value" + i.ToString();
                    label1.Offset = 10;
                    label1.AttachMethod = AttachMethodEnum.Coordinate;
                    label1.AttachMethodData.X = startPos.X;
                    label1.AttachMethodData.Y = startPos.Y;
                    label1.Style.BackColor = legend.Style.BackColor;
                    label1.Style.Font = legend.Style.Font;
                    // The text color copies the line color of the matching chartData series, which
                    // links each label to its line.
                    label1.Style.ForeColor = chartSery.LineStyle.Color;
                    label1.Style.Border.BorderStyle = C1.Win.C1Chart.BorderStyleEnum.Solid;
                    label1.Style.Border.Thickness = 1;
                    label1.Style.HorizontalAlignment = AlignHorzEnum.Left;
                    label1.Text = (string)this.valueText[i];
                    label = label1;
                }

                string strTemp = null;
                strTemp = (string)this.valueText[i];
                label.Text = strTemp;
                label.Visible = true;

                // Label.Size reflects the text set just above, so maxWidth follows the longest
                // value text.
                if (maxWidth < label.Size.Width)
                {
                    maxWidth = label.Size.Width;
                }
            }

            //Draw the label to a uniform width
            for (i = 0; i < this.valueText.Count && i < this.chartData.Count; i++)
            {
                var label = this.LineChart.ChartLabels["Value" + i.ToString()];
                Size size = label.Size;
                if (size.Width < maxWidth)
                {
                    size.Width = maxWidth;
                    label.Size = size;
                }
            }

            //Then move them to a suitable position
            Point pos = Point.Empty;
            pos.X = this.LineChart.ChartArea.Location.X;
            pos.Y = this.LineChart.Footer.Location.Y;
            for (i = 0; i < this.valueText.Count && i < this.chartData.Count; i++)
            {
                var label = this.LineChart.ChartLabels["Value" + i.ToString()];
                if (i > 0)
                {
                    // The first label is never wrapped. Example: chart area at X 50 with width 400
                    // and labels 150 wide give X 50, then 200, then the third would end at 500 >
                    // 450, so it goes back to 50 one label height lower.
                    if ((pos.X + label.Size.Width) > (this.LineChart.ChartArea.Location.X + this.LineChart.ChartArea.Size.Width))
                    {
                        pos.X = this.LineChart.ChartArea.Location.X;
                        // A row position of -1 is changed to 0 before the label height is added.
                        if (pos.Y == -1)
                        {
                            pos.Y = 0;
                        }
                        pos.Y = pos.Y + label.Size.Height;
                    }
                }
                label.AttachMethodData.X = pos.X;
                label.AttachMethodData.Y = pos.Y;
                pos.X = pos.X + label.Size.Width;
            }
        }

        /// <summary>
        /// Returns the length of the longest ItemName in all lists, or 0 when every list is empty;
        /// each element must be an ItemIdentifier.
        /// </summary>
        private int GetMaxCharacter(ArrayList[] selectedItems)
        {
            int maxCha = 0;
            for (short i = 0; i < selectedItems.Length; i++)
            {
                foreach (Opc.ItemIdentifier itemId in selectedItems[i])
                {
                    if (itemId.ItemName.Length > maxCha)
                    {
                        maxCha = itemId.ItemName.Length;
                    }
                }
            }
            return maxCha;
        }

        /// <summary>
        /// Makes the property grid reread the selected object, so changes made elsewhere show up.
        /// </summary>
        internal void doRefresh()
        {
            this.propertyGrid1.Refresh();
        }
        private void showPropertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // A splitter distance of 200 opens the property panel and 4 nearly hides it; the two
            // menu items are switched so that only the opposite action is enabled.
            this.splitContainer1.SplitterDistance = 200;
            this.ShowPropMI.Enabled = false;
            this.DontShowPropMI.Enabled = true;
        }

        private void dontShowPropertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            this.splitContainer1.SplitterDistance = 4;
            this.ShowPropMI.Enabled = true;
            this.DontShowPropMI.Enabled = false;
        }

        /// <summary>
        /// The general page needs no line or zone choice, so both lists are hidden and the grid
        /// edits a new wrapper around the whole chart.
        /// </summary>
        private void propertyGeneralRBTN_CheckedChanged(object sender, EventArgs e)
        {
            if (this.propertyGeneralRBTN.Checked)
            {
                this.lineSelect.Visible = false;
                this.AlarmZoneselect.Visible = false;
                this.m_ChartProperty = new GeneralChartPropertyClass(chart: this.LineChart);
                this.propertyGrid1.SelectedObject = this.m_ChartProperty;
            }
        }

        private void propertyLineRBTN_CheckedChanged(object sender, EventArgs e)
        {
            short shLine = 0;
            if (this.propertyLineRBTN.Checked)
            {
                this.lineSelect.Visible = true;
                this.AlarmZoneselect.Visible = false;
                for (int i = 0; i < this.lineSelect.Items.Count; i++)
                {
                    if (this.lineSelect.GetItemCheckState(i) == CheckState.Checked)
                    {
                        shLine = (short)i;
                        break;
                    }
                }
                this.m_LineProperty = new TordeVel.LineDiagramClass(LineChart: this.LineChart, LineIndex: shLine);
                this.propertyGrid1.SelectedObject = this.m_LineProperty;
            }
        }

    }
}
