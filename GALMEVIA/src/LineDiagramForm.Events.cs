/*
 * Event handlers for a line-diagram MDI child form that plots OPC DA item values on a C1 chart and
 * lists the items in a C1FlexGrid. CheckTimer polls whether the parent form still holds a server,
 * then either reads values or marks every row as not connected and rebuilds the subscription.
 * DisplayTimer drains ValueQueue under thisLock1 and hands each value to the table and chart
 * checks. HisDrawTimer loads archive data one group name at a time and, in mode -1, then starts
 * the live display. ZoomData keeps a stack of axis snapshots that the unzoom menu items restore,
 * and AddItems and RemoveItems keep the subscription, chart series, line list, grid rows and
 * decimals map in step.
 */
namespace GALMEVIA
{
    using C1.Win.C1Chart;
    using C1.Win.C1FlexGrid;
    using TordeVel;
    using Opc;
    using Opc.Da;
    using System;
    using System.Collections;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    internal partial class LineDiagramForm : Form
    {
        /// <summary>
        /// Switches the side panel to alarm-zone editing: it hides the line list, shows the zone
        /// list and points the property grid at m_AlarmProperty for one zone.
        /// </summary>
        private void propertyAlarmRBTN_CheckedChanged(object sender, EventArgs e)
        {
            if (this.propertyAlarmRBTN.Checked)
            {
                this.lineSelect.Visible = false;
                this.AlarmZoneselect.Visible = true;
                AlarmZonesCollection alarmZones = this.LineChart.ChartArea.PlotArea.AlarmZones;
                // The index of the first checked line is used as the zone index. With no line
                // checked it stays 0, so zone 0 is selected if any zone exists.
                int index = 0;
                for (int i = 0; i < this.lineSelect.Items.Count; i++)
                {
                    if (this.lineSelect.GetItemCheckState(i) == CheckState.Checked)
                    {
                        index = i;
                        break;
                    }
                }
                // The property grid is only retargeted when that index names an existing alarm
                // zone. Otherwise the grid keeps its previous object.
                if ((index >= 0) && (index < alarmZones.Count))
                {
                    this.m_AlarmProperty.SetZoneIndex(index);
                    this.propertyGrid1.SelectedObject = this.m_AlarmProperty;
                }
            }
        }

        /// <summary>
        /// The timer is stopped while the handler runs so ticks do not pile up, and it is
        /// re-enabled at the end.
        /// </summary>
        private void CheckTimer_Tick(object sender, EventArgs e)
        {
            this.CheckTimer.Enabled = false;

            // Both conditions are needed. m_bServerAvailable becomes true only when
            // ReCreateSubscription succeeds, and CheckForServer confirms the parent still has a
            // server. m_bDoRead is a one-shot flag: DoRead runs once, and later ticks call
            // DoReadSomeItems.
            if (this.m_bServerAvailable && this.CheckForServer()) 
            {
                if (this.m_bDoRead)
                {
                    this.m_bDoRead = false;
                    this.DoRead(); 
                }
                else
                {
                    this.DoReadSomeItems();
                }
            }
            else
            {
                // Lost server: both flags are cleared. Because ReCreateSubscription does not set
                // m_bDoRead again, ticks after a reconnect go straight to DoReadSomeItems.
                this.m_bDoRead = false;
                this.m_bServerAvailable = false;
                // Row 0 is skipped, as in ReCreateSubscription, which takes item names only from
                // row 1 on. Column 4 gets the quality text and the row gets the ERROR style.
                for (int i = 1; i < this.C1FG.Rows.Count; i++)
                {
                    this.C1FG[i, 4] = qualityBits.badNotConnected.ToString();
                    this.C1FG.Rows[i].Style = this.C1FG.Styles["ERROR"];
                }
                // Called on every failing tick, so reconnection is retried about once per
                // CheckTimer interval until the server is back.
                this.ReCreateSubscription();
            }
            this.CheckTimer.Enabled = true;
        }

        /// <summary>
        /// True only when the MDI parent is exactly GalmeViaMainForm and holds a server. A derived
        /// parent type fails the GetType comparison. A missing parent throws here, the exception is
        /// swallowed, and the result is false.
        /// </summary>
        private bool CheckForServer()
        {
            try
            {
                if (this.MdiParent.GetType() == typeof(GalmeViaMainForm))
                {
                    GalmeViaMainForm mdiParent = (GalmeViaMainForm)this.MdiParent;
                    if (mdiParent.m_Server != null)
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Builds a single item list from the grid rows and creates an inactive subscription at
        /// UpdateRate on the parent's server. It adds the items, hooks OnDataChange and stores the
        /// result in m_Subscription.
        /// </summary>
        private void ReCreateSubscription()
        {
            try
            {
                if (this.CheckForServer())
                {
                    ArrayList[] valuesArr = new ArrayList[1];
                    valuesArr[0] = new ArrayList();
                    for (int i = 1; i < this.C1FG.Rows.Count; i++)
                    {
                        // Each grid row's UserData must hold the item name as a string. Any other
                        // type makes the cast throw, the catch below logs it, and
                        // m_bServerAvailable stays false.
                        string itemStr = (string)this.C1FG.Rows[i].UserData;
                        ItemIdentifier item = new ItemIdentifier();
                        {
                            item.ItemName = itemStr;
                            item.ItemPath = null;
                            // A fresh GUID is used as the client handle each time, so handles
                            // differ from those of any earlier subscription.
                            item.ClientHandle = Guid.NewGuid().ToString();
                        };
                        valuesArr[0].Add(item);
                    }

                    GalmeViaMainForm m_mainform = (GalmeViaMainForm)this.MdiParent;
                    Opc.Da.Subscription subs = OPCUTILS.CreateSubscription(
                        m_mainform.m_Server, // Server, 
                        this.UpdateRate, // Update rate
                        valuesArr,  // Item array
                        false,  // Is not Active
                        null   // No Item properties
                    );

                    if (subs != null)
                    {
                        OPCUTILS.AddItemsToSubscription(subs, valuesArr);
                        subs.DataChanged += new Opc.Da.DataChangedEventHandler(this.OnDataChange);
                        this.m_Subscription = subs;
                        // Set only with the subscription, so after a failure the next tick
                        // reconnects again.
                        this.m_bServerAvailable = true;
                    }
                }
            }
            catch (Exception err1)
            {
                // Failures are only logged. The availability flag is untouched, so CheckTimer
                // tries again on its next tick.
                DebugInfo.AddMessageToLogFile(1, "(NI-LD29) Exception: " + err1.Message);
            }
        }

        /// <summary>
        /// When the whole MDI parent is closing, nothing is cancelled and the subscription is left
        /// as it is. For any other close reason, the subscription is torn down.
        /// </summary>
        private void LineDiagramForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (e.CloseReason == CloseReason.MdiFormClosing)
                {
                    e.Cancel = false;
                }
                else
                {
                    if ((this.m_Subscription != null) && (this.m_Subscription.Server != null))
                    {
                        // The handler is detached before cancelling, so no more DataChanged calls
                        // reach this form. Removing with a new delegate works because delegates
                        // compare by target and method.
                        this.m_Subscription.DataChanged -= new DataChangedEventHandler(this.OnDataChange);
                        this.m_Subscription.Server.CancelSubscription(this.m_Subscription);
                        this.m_Subscription = null;
                    }
                }
            }
            catch (Exception err)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-LD20) Exception: " + err.Message);
            }
        }

        private void C1FG_DoubleClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// On every chart zoom or scroll, the axis Min/Max values read when the event is raised are
        /// pushed onto ZoomData as one ZOOM snapshot. Unzoom1MI_Click pops that snapshot later.
        /// </summary>
        private void LineChart_Transform(object sender, TransformEventArgs e)
        {
            ZOOM zoom;

            zoom = new ZOOM();
            zoom.MinX = this.LineChart.ChartArea.AxisX.Min;
            zoom.MaxX = this.LineChart.ChartArea.AxisX.Max;
            zoom.MinY = this.LineChart.ChartArea.AxisY.Min;
            zoom.MaxY = this.LineChart.ChartArea.AxisY.Max;
            zoom.MinY2 = this.LineChart.ChartArea.AxisY2.Min;
            zoom.MaxY2 = this.LineChart.ChartArea.AxisY2.Max;
            this.ZoomData.Add(zoom);
            // Right after Add the count is at least 1, so Unzoom1MI is enabled here. UnzoomAllMI
            // is enabled only once two or more snapshots exist.
            if (this.ZoomData.Count > 0)
            {
                this.Unzoom1MI.Enabled = true;
            }
            else
            {
                this.Unzoom1MI.Enabled = false;
            }
            if (this.ZoomData.Count > 1)
            {
                this.UnzoomAllMI.Enabled = true;
            }
            else
            {
                this.UnzoomAllMI.Enabled = false;
            }

            Area area = this.LineChart.ChartArea;
            // The first X value label is moved to the new left edge e.MinX and has no text.
            area.AxisX.ValueLabels[0].Text = "";
            area.AxisX.ValueLabels[0].NumericValue = e.MinX;
        }

        private void LineChart_MouseClick(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// Clears the X and Y data of every series in both chart groups but keeps the series, so
        /// new values are plotted into the same lines.
        /// </summary>
        private void ResetLineMI_Click(object sender, EventArgs e)
        {
            int group0Index;
            int group1Index;

            for (group0Index = 0; group0Index < this.LineChart.ChartGroups.Group0.ChartData.SeriesList.Count; group0Index++)
            {
                this.LineChart.ChartGroups.Group0.ChartData.SeriesList[group0Index].X.Clear();
                this.LineChart.ChartGroups.Group0.ChartData.SeriesList[group0Index].Y.Clear();
            }
            for (group1Index = 0; group1Index < this.LineChart.ChartGroups.Group1.ChartData.SeriesList.Count; group1Index++)
            {
                this.LineChart.ChartGroups.Group1.ChartData.SeriesList[group1Index].X.Clear();
                this.LineChart.ChartGroups.Group1.ChartData.SeriesList[group1Index].Y.Clear();
            }

            Area area = this.LineChart.ChartArea;

            // The first X value label is moved back to the axis minimum, the same reset done after
            // zooming and after adding or removing items.
            if (area.AxisX.ValueLabels[0] != null)
            {
                area.AxisX.ValueLabels[0].NumericValue = this.LineChart.ChartArea.AxisX.Min;
                area.AxisX.ValueLabels[0].Text = "";
            }
        }

        /// <summary>
        /// Makes the zone list single-select. ItemCheck fires before the state changes, so
        /// e.NewValue is tested. Unchecking the other entries raises ItemCheck again with
        /// Unchecked, which this test ignores.
        /// </summary>
        private void AlarmZoneselect_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            int index;

            if ((e.Index >= 0) && (e.NewValue == CheckState.Checked))
            {
                for (index = 0; index < this.AlarmZoneselect.Items.Count; index++)
                {
                    if (index != e.Index)
                    {
                        this.AlarmZoneselect.SetItemCheckState(index, CheckState.Unchecked);
                    }
                }
                // The property grid follows the newly checked zone only while alarm-property mode
                // is active and the index names an existing zone.
                if (this.propertyAlarmRBTN.Checked)
                {
                    AlarmZonesCollection alarmZones = this.LineChart.ChartArea.PlotArea.AlarmZones;
                    if ((e.Index >= 0) && (e.Index < alarmZones.Count))
                    {
                        this.m_AlarmProperty.SetZoneIndex(e.Index);
                        this.propertyGrid1.SelectedObject = this.m_AlarmProperty;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the property dialog for the current subscription's items. Any exception is shown
        /// in a message box whose title is the localized ERROR resource string.
        /// </summary>
        private void ShowItemPropertiesMI_Click(object sender, EventArgs e)
        {
            try
            {
                ShowItemPropertyForm showItemPropertyForm = new ShowItemPropertyForm(this.m_CultureString, this.m_ConfigData, this.m_Res);
                showItemPropertyForm.ShowDialog(this.m_Subscription);
            }
            catch (Exception err1)
            {
                MessageBox.Show(err1.Message, this.m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void SendSingleValueMI_Click(object sender, EventArgs e)
        {
            SendValueForm sendValueForm = new SendValueForm(this.m_ConfigData, this.m_Res, this.m_CultureString);
            sendValueForm.ShowDialog();
        }

        private void SendToAllValuesMI_Click(object sender, EventArgs e)
        {
            SendValuesForm sendValuesForm = new SendValuesForm();
            sendValuesForm.ShowDialog();
        }

        private void LineDiagramForm_Load(object sender, EventArgs e)
        {
            // Maximizing is limited to the parent's client area. MdiParent must be set when the
            // form loads, or this line throws.
            this.MaximizedBounds = this.MdiParent.ClientRectangle;
            this.WindowState = FormWindowState.Maximized;
        }

        /// <summary>
        /// Restores the most recent snapshot on all three axes and pops it. If the top entry is not
        /// a ZOOM, nothing changes and it stays on the stack.
        /// </summary>
        private void Unzoom1MI_Click(object sender, EventArgs e)
        {
            if ((this.ZoomData.Count > 0) && (this.ZoomData[this.ZoomData.Count - 1].GetType() == typeof(ZOOM)))
            {
                ZOOM zoom1 = (ZOOM)this.ZoomData[this.ZoomData.Count - 1];
                this.LineChart.ChartArea.AxisX.Min = zoom1.MinX;
                this.LineChart.ChartArea.AxisX.Max = zoom1.MaxX;
                this.LineChart.ChartArea.AxisY.Min = zoom1.MinY;
                this.LineChart.ChartArea.AxisY.Max = zoom1.MaxY;
                this.LineChart.ChartArea.AxisY2.Min = zoom1.MinY2;
                this.LineChart.ChartArea.AxisY2.Max = zoom1.MaxY2;
                this.LineChart.ChartArea.AxisX.ValueLabels[0].Text = "";
                this.LineChart.ChartArea.AxisX.ValueLabels[0].NumericValue = zoom1.MinX;
                this.ZoomData.RemoveAt(this.ZoomData.Count - 1);
                // The menu state follows the remaining count. With none left both items are
                // disabled. With one left only Unzoom1MI is set enabled and UnzoomAllMI keeps its
                // state. With more than one, both are enabled.
                if (this.ZoomData.Count <= 0)
                {
                    this.Unzoom1MI.Enabled = false;
                    this.UnzoomAllMI.Enabled = false;
                }
                else
                {
                    if (this.ZoomData.Count == 1)
                    {
                        this.Unzoom1MI.Enabled = true;
                    }
                    else
                    {
                        if (this.ZoomData.Count > 1)
                        {
                            this.Unzoom1MI.Enabled = true;
                            this.UnzoomAllMI.Enabled = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Applies snapshots from newest to oldest, so the chart ends at ZoomData[0], the range
        /// before the first zoom. For example, entries A, B and C are applied as C, B, A, and A
        /// remains. The stack is then emptied and both menu items are disabled.
        /// </summary>
        private void UnzoomAllMI_Click(object sender, EventArgs e)
        {
            for (int i = this.ZoomData.Count - 1; i >= 0; i--)
            {
                if ((this.ZoomData.Count > 0) && (this.ZoomData[i].GetType() == typeof(ZOOM)))
                {
                    ZOOM zoom1 = (ZOOM)this.ZoomData[i];
                    this.LineChart.ChartArea.AxisX.Min = zoom1.MinX;
                    this.LineChart.ChartArea.AxisX.Max = zoom1.MaxX;
                    this.LineChart.ChartArea.AxisY.Min = zoom1.MinY;
                    this.LineChart.ChartArea.AxisY.Max = zoom1.MaxY;
                    this.LineChart.ChartArea.AxisY2.Min = zoom1.MinY2;
                    this.LineChart.ChartArea.AxisY2.Max = zoom1.MaxY2;
                    this.LineChart.ChartArea.AxisX.ValueLabels[0].Text = "";
                    this.LineChart.ChartArea.AxisX.ValueLabels[0].NumericValue = zoom1.MinX;
                }
            }
            if (this.ZoomData.Count > 0)
            {
                this.ZoomData.Clear();
            }

            this.Unzoom1MI.Enabled = false;
            this.UnzoomAllMI.Enabled = false;
        }

        /// <summary>
        /// Copies the LINECHARTCONFIG colors, border, font, and header, footer and legend placement
        /// and visibility onto the chart.
        /// </summary>
        private void SetChartParameters()
        {
            LINECHARTCONFIG configData = this.m_ConfigData.LineChartData;
            this.LineChart.BackColor = configData.ChartBackColor;
            this.LineChart.BorderStyle = configData.ChartBorder;
            this.LineChart.ChartArea.PlotArea.BackColor = configData.PlotBackcolor;

            // The font style starts as Regular and each flag set in the config is ORed in. For
            // example, Bold and Underline give Bold|Underline.
            FontStyle style = FontStyle.Regular;
            if (configData.Bold)
            {
                style |= FontStyle.Bold;
            }

            if (configData.Italic)
            {
                style |= FontStyle.Italic;
            }

            if (configData.Strikeout)
            {
                style |= FontStyle.Strikeout;
            }

            if (configData.Underline)
            {
                style |= FontStyle.Underline;
            }
            this.LineChart.Font = new Font(configData.FontName, configData.FontSize, style, configData.FontUnit, configData.GdiCharset, configData.GdiVerticalFont);
            this.LineChart.Footer.Compass = configData.FooterPosition;
            this.LineChart.Footer.Visible = configData.FooterVisible;
            this.LineChart.Header.Compass = configData.HeaderPosition;
            this.LineChart.Header.Visible = configData.HeaderVisible;
            this.LineChart.Legend.Compass = configData.LegendPosition;
            this.LineChart.Legend.Visible = configData.LegendVisible;
        }

        /// <summary>
        /// Steps through archive loading, one ReadHisData call per tick, over the group names in
        /// m_HisGroupNameArr. m_HisGrpIndex points at the next name to use.
        /// </summary>
        private void HisDrawTimer_Tick(object sender, EventArgs e)
        {
            this.HisDrawTimer.Enabled = false;

            try
            {
                // Chart repainting is suspended while data is added and switched back on after the
                // read, including in the catch.
                this.LineChart.Repaint = false;
                // First tick after AddItems reset the index: the first group name is taken and the
                // index moves to 1. With an empty name list, m_HisGroupName stays null for the
                // read.
                if ((this.m_HisGrpIndex == 0) && (this.m_HisGroupNameArr.Count > 0))
                {
                    this.m_HisGroupName = (string)this.m_HisGroupNameArr[this.m_HisGrpIndex++];
                }
                bool ret = this.ReadHisData();


                // A true result re-arms the timer after 10 ms for the same group. A false result
                // moves on to the next name. For example, with names [G1, G2]: G1 is read until
                // false, then G2 is taken and the index becomes 2. When G2 returns false, 2 < 2
                // fails and loading ends.
                if (ret == true)
                {
                    this.HisDrawTimer.Interval = 10;
                    this.HisDrawTimer.Enabled = true;
                }
                else
                {
                    if (this.m_HisGrpIndex < this.m_HisGroupNameArr.Count)
                    {
                        this.m_HisGroupName = (string)this.m_HisGroupNameArr[this.m_HisGrpIndex++];
                        // Before the next group is read, the time window is reset from the saved
                        // copy, so every group is read over the same range.
                        this.m_StartTime = this.m_SaveStartTime;
                        this.m_EndTime = this.m_SaveEndTime;
                        this.HisDrawTimer.Interval = 10;
                        this.HisDrawTimer.Enabled = true;
                    }
                    else
                    {
                        // Only the live diagram (mode -1) switches to live display once all
                        // archive groups are done. Other modes stop here.
                        if (this.m_DiagramMode == -1)
                        {
                            this.StartActualDisplay();
                        }
                    }
                }
                this.LineChart.Repaint = true;
            }
            catch (Exception err)
            {
                // An exception stops the archive loading; repaint is restored and, in mode -1
                // with a subscription, the live display is started.
                MESSAGE.Exception(err.Message);
                this.LineChart.Repaint = true;
                if (this.m_DiagramMode == -1 && this.m_Subscription != null)
                {
                    this.StartActualDisplay();
                }
            }
        }

        /// <summary>
        /// Consumes queued values. The timer is stopped during the handler and restarted at the
        /// end, even after an exception, which is swallowed.
        /// </summary>
        private void DisplayTimer_Tick(object sender, EventArgs e)
        {
            this.DisplayTimer.Enabled = false;
            ItemValueResult[] values = null;
            try
            {
                // Only the dequeue runs under thisLock1. Drawing happens after the lock is
                // released, so code that fills ValueQueue under the same lock is not held up by
                // chart updates.
                lock (this.thisLock1)
                {
                    // An empty queue just re-arms the timer and returns.
                    if (this.ValueQueue.Count <= 0)
                    {
                        this.DisplayTimer.Enabled = true;
                        return;
                    }

                    int numOfValues = 0;
                    values = new ItemValueResult[this.ValueQueue.Count];

                    while (this.ValueQueue.Count > 0)
                    {
                        values[numOfValues++] = (ItemValueResult)this.ValueQueue.Dequeue();
                    }
                }
                // draw the values
                this.LineChart.Repaint = false;
                // Each value is sent to the grid check first and then to the chart check, in
                // arrival order.
                foreach (ItemValueResult value1 in values)
                {
                    this.CheckValuesForTableDisplay(value1);
                    this.CheckValuesForDisplaying(value1);
                }

                // update drawing area 
                this.LineChart.Repaint = true;

            }
            catch (Exception)
            {
            }

            this.DisplayTimer.Enabled = true;

        }

        /// <summary>
        /// Only in mode 2, a 10-pixel circle is drawn around the last drawn point after every chart
        /// repaint.
        /// </summary>
        private void LineChart_Paint(object sender, PaintEventArgs e)
        {
            if (this.m_DiagramMode == 2)
            {
                this.updateMarkerPosition();

                // draw marker
                if ((this.bMarker) && (this.xpixel >= 5) && (this.ypixel >= 5))
                {
                    e.Graphics.DrawEllipse(this.pen, this.xpixel - 5, this.ypixel - 5, 10, 10);
                }
            }
        }

        /// <summary>
        /// Converts m_LastDrawnXValue and m_LastDrawnYValue into control pixel coordinates. bMarker
        /// stays false when Group0 holds more than one series.
        /// </summary>
        private void updateMarkerPosition()
        {
            this.bMarker = false;
            if (this.LineChart.ChartGroups.Group0.ChartData.SeriesList.Count > 1)
            {
                return;  // draw marker only if just one series
            }

            var xMax = this.LineChart.ChartArea.AxisX.Max;
            var xMin = this.LineChart.ChartArea.AxisX.Min;
            var yMax = this.LineChart.ChartArea.AxisY.Max;
            var yMin = this.LineChart.ChartArea.AxisY.Min;
            var xDelta = xMax - xMin;
            var yDelta = yMax - yMin;
            // The value is scaled by plot width / (Max - Min) with Min not subtracted. For
            // example, with Min 0, Max 100, width 400 and value 25, this gives 100 pixels before
            // the plot-area offset.
            this.xpixel = (int)((this.m_LastDrawnXValue * this.LineChart.ChartArea.PlotArea.Size.Width) / xDelta);
            // Y is flipped because screen Y grows downward. For example, with Min 0, Max 50,
            // height 200 and value 10, this gives 200 - 40 = 160.
            this.ypixel = this.LineChart.ChartArea.PlotArea.Size.Height - (int)((this.m_LastDrawnYValue * this.LineChart.ChartArea.PlotArea.Size.Height) / yDelta);

            this.xpixel += this.LineChart.ChartArea.PlotArea.Location.X;
            this.ypixel += this.LineChart.ChartArea.PlotArea.Location.Y;
            this.bMarker = true;
        }

        /// <summary>
        /// Both add-item menu entries share AddItems, and both remove entries below share
        /// RemoveItems.
        /// </summary>
        private void addItemsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddItems();
        }

        private void addItemsLineToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddItems();
        }

        private void RemoveLineItemMI_Click(object sender, EventArgs e)
        {
            this.RemoveItems();
        }

        private void RemoveItemMI_Click(object sender, EventArgs e)
        {
            RemoveItems();
        }

        /// <summary>
        /// Lets the user pick series labels to remove, then drops each picked label from the
        /// subscription, both chart groups, the line list, the grid and m_NoDecimals. Series labels
        /// are matched against OPC item names, grid UserData and decimals keys.
        /// </summary>
        void RemoveItems()
        {
            ArrayList labels = new ArrayList();

            try
            {
                for (int i = 0; i < this.LineChart.ChartGroups.Group0.ChartData.SeriesList.Count; i++)
                {
                    labels.Add(this.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Label);
                }
                for (int i = 0; i < this.LineChart.ChartGroups.Group1.ChartData.SeriesList.Count; i++)
                {
                    labels.Add(this.LineChart.ChartGroups.Group1.ChartData.SeriesList[i].Label);
                }
                if (labels.Count > 0)
                {
                    SelectItemsToRemoveFrm selectItemToRemoveFrm = new SelectItemsToRemoveFrm(this.m_ConfigData, this.m_Res, this.m_CultureString);
                    // labels is replaced by the dialog's result. A null or empty result removes
                    // nothing, but the axis label reset and refresh below still run.
                    labels = selectItemToRemoveFrm.ShowDialog(labels);
                    if (labels != null && labels.Count > 0)
                    {
                        if (this.m_Subscription != null && this.m_Subscription.Items != null && this.m_Subscription.Items.Length > 0)
                        {
                            Opc.ItemIdentifier[] _rgItems = new Opc.ItemIdentifier[labels.Count];
                            int i0 = 0;
                            foreach (string str0 in labels)
                            {
                                foreach (Opc.Da.Item item in this.m_Subscription.Items)
                                {
                                    // Only the first subscription item with that name is taken for
                                    // each label, and i0 never exceeds the array length.
                                    if (item.ItemName == str0 && i0 < _rgItems.Length)
                                    {
                                        _rgItems[i0] = item;
                                        i0++;
                                        break;
                                    }
                                }

                            }
                            if (i0 > 0)
                            {
                                // remove items from OPC                            
                                Array.Resize(ref _rgItems, i0);
                                // The array was trimmed to the i0 items found, so labels without a
                                // matching item leave no null slots in the call.
                                this.m_Subscription.RemoveItems(_rgItems);
                            }
                        }
                        // remove items from chart
                        foreach (string str in labels)
                        {
                            // Only the first series with this label is removed from each group, so
                            // at most one per group.
                            for (int i = 0; i < this.LineChart.ChartGroups.Group0.ChartData.SeriesList.Count; i++)
                            {
                                if (this.LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Label == str)
                                {
                                    // remove from group 0
                                    this.LineChart.ChartGroups.Group0.ChartData.SeriesList.RemoveAt(i);
                                    break;
                                }
                            }
                            for (int i = 0; i < this.LineChart.ChartGroups.Group1.ChartData.SeriesList.Count; i++)
                            {
                                if (this.LineChart.ChartGroups.Group1.ChartData.SeriesList[i].Label == str)
                                {
                                    // remove from group 1
                                    this.LineChart.ChartGroups.Group1.ChartData.SeriesList.RemoveAt(i);
                                    break;
                                }
                            }
                            // remove item from table
                            if (this.lineSelect.Items.Count > 0)
                            {
                                for (int i = 0; i < this.lineSelect.Items.Count; i++)
                                {
                                    if (this.lineSelect.Items[i] != null)
                                    {
                                        if (this.lineSelect.Items[i].GetType() == typeof(string))
                                        {
                                            string str1 = (string)this.lineSelect.Items[i];
                                            // The entry is "Line N(name)", the name perhaps
                                            // padded with blanks, or "Line Nname"; only the entry
                                            // of exactly this name is removed.
                                            if (System.Text.RegularExpressions.Regex.IsMatch(str1, "^Line \\d+(\\(" + System.Text.RegularExpressions.Regex.Escape(str) + " *\\)|" + System.Text.RegularExpressions.Regex.Escape(str) + ")$"))
                                            {
                                                this.lineSelect.Items.RemoveAt(i);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            if (this.C1FG.Rows.Count > 1)
                            {
                                // Grid rows are searched from row 1. A row is removed when its
                                // string UserData compares equal to the label under
                                // culture-sensitive CompareTo, and only the first such row goes.
                                for (int i = 1; i < this.C1FG.Rows.Count; i++)
                                {
                                    if (this.C1FG.Rows[i].UserData != null)
                                    {
                                        if (this.C1FG.Rows[i].UserData.GetType() == typeof(string))
                                        {
                                            if (str.CompareTo((string)this.C1FG.Rows[i].UserData) == 0)
                                            {
                                                this.C1FG.Rows.Remove(i);
                                                break;
                                            }
                                        }
                                    }
                                }
                            }

                            // delete selected number of decimals
                            if (this.m_NoDecimals.ContainsKey(str))
                            {
                                this.m_NoDecimals.Remove(str);
                            }

                        }
                    }
                    // The first X value label is reset to the axis minimum and the chart is
                    // refreshed so the removed lines disappear.
                    Area area = this.LineChart.ChartArea;
                    if (area.AxisX.ValueLabels[0] != null)
                    {
                        area.AxisX.ValueLabels[0].NumericValue = this.LineChart.ChartArea.AxisX.Min;
                        area.AxisX.ValueLabels[0].Text = "";
                    }
                    this.LineChart.Refresh();
                }
            }
            catch (Exception err1)
            {
                MESSAGE.Exception(err1.Message);
            }
        }

        /// <summary>
        /// Adds items in one of two ways. In archive modes 1 and 3, it picks archived items and
        /// starts step-wise loading. Otherwise, it picks live items, adds them to the subscription
        /// and plots them. Any exception is shown through MESSAGE.Exception.
        /// </summary>
        void AddItems()
        {
            try
            {
                if (this.m_DiagramMode == 1 || this.m_DiagramMode == 3)
                {
                    var selectHisItemsForm2 = new SelectHisItemsForm(this.m_ConfigData, this.m_Res, this.m_CultureString);
                    string groupName = null;
                    // The axis values are OLE Automation dates, so the current X range converts to
                    // the default time window for the dialog.
                    DateTime endTime2 = DateTime.FromOADate(this.LineChart.ChartArea.AxisX.Max);
                    DateTime startTime2 = DateTime.FromOADate(this.LineChart.ChartArea.AxisX.Min);
                    this.m_SaveStartTime = startTime2;
                    this.m_SaveEndTime = endTime2;

                    ArrayList[] values = selectHisItemsForm2.ShowDialog(this.m_Server, null, ref startTime2, ref endTime2,
                        ref groupName, 1, true);

                    if (values == null || values.Length < 1)
                    {
                        return;
                    }

                    this.m_HisGroupName = null;
                    // The window for loading comes from the axis range saved before the dialog,
                    // not from the times the dialog returns through ref.
                    this.m_StartTime = this.m_SaveStartTime;
                    this.m_EndTime = this.m_SaveEndTime;

                    this.m_SelectedItems = values;
                    this.m_HisGrpIndex = 0;

                    // The new items are registered on the diagram before the timer starts, because
                    // HisDrawTimer_Tick begins reading 10 ms later.
                    this.AddToHisDiagram(values, this.m_Server);

                    this.HisDrawTimer.Interval = 10;
                    this.HisDrawTimer.Enabled = true;
                }
                else
                {
                    int intv = this.DisplayIntv;
                    // m_Subscription must be set here. A null one throws before the dialog opens,
                    // and the error is shown through MESSAGE.Exception.
                    int updRate = this.m_Subscription.State.UpdateRate;
                    var selectDiaItems1 = new SelectDiaItems(this.m_ConfigData, this.m_Res, this.m_CultureString);
                    ArrayList[] values = selectDiaItems1.ShowDialog(this.m_Server, ref updRate, ref intv, this.m_CultureString, (short)0);
                    if (values == null || values.Length < 1)
                    {
                        return;
                    }
                    if (this.m_Subscription != null)
                    {
                        OPCUTILS.AddItemsToSubscription(this.m_Subscription, values);

                        // The chart is only updated if the subscription now holds items. Otherwise
                        // the subscription is cancelled on the server.
                        if ((this.m_Subscription.Items != null) && (this.m_Subscription.Items.Length > 0))
                        {
                            Area area = this.LineChart.ChartArea;
                            if (area.AxisX.ValueLabels[0] != null)
                            {
                                area.AxisX.ValueLabels[0].NumericValue = this.LineChart.ChartArea.AxisX.Min;
                                area.AxisX.ValueLabels[0].Text = "";
                            }

                            // In the live diagram, new lines are first filled with archive data
                            // over the current X range. HisDrawTimer then starts the live display
                            // once all groups are read.
                            if (this.m_DiagramMode == -1) // in fact actual line diagram
                            {
                                DateTime endTime2 = DateTime.FromOADate(this.LineChart.ChartArea.AxisX.Max);
                                DateTime startTime2 = DateTime.FromOADate(this.LineChart.ChartArea.AxisX.Min);
                                this.m_SaveStartTime = startTime2;
                                this.m_SaveEndTime = endTime2;

                                // Both the check and display timers are stopped while items are
                                // added. Neither is restarted in this method; in the mode -1
                                // branch the archive loading path ends in StartActualDisplay.
                                this.CheckTimer.Enabled = false;
                                this.DisplayTimer.Interval = 1000;
                                this.DisplayTimer.Enabled = false;

                                this.m_HisGroupName = null;
                                this.m_StartTime = this.m_SaveStartTime;
                                this.m_EndTime = this.m_SaveEndTime;

                                this.m_SelectedItems = values;
                                this.m_HisGrpIndex = 0;

                                this.AddToHisDiagram(values, this.m_Server);
                                this.AddNewItemsToTable();
                                this.HisDrawTimer.Interval = 10;
                                this.HisDrawTimer.Enabled = true;
                            }
                            else
                            {
                                this.CheckTimer.Enabled = false;
                                this.DisplayTimer.Interval = 1000;
                                this.DisplayTimer.Enabled = false;

                                // Other live modes plot the new items at the interval chosen in
                                // the dialog and switch straight to live display, skipping archive
                                // loading.
                                this.AddToDiagram(values, intv);
                                this.AddNewItemsToTable();
                                this.StartActualDisplay();

                            }
                            this.LineChart.Refresh();
                        }
                        else
                        {
                            this.m_Server.CancelSubscription(this.m_Subscription);
                        }

                    }
                }
            }
            catch (Exception err2)
            {
                MESSAGE.Exception(err2.Message);
            }
        }

    }
}
