/*
 * Loads archived measurement rows from per-day database files and draws them into the form's line
 * chart, either against time or against one selected item used as the X value. InitHisDiagram and
 * InitHisDiagramXY reset the axes, clear both chart groups and create one series per selected
 * item, labelled with the item name. The draw methods map each row's PID columns to item names
 * through m_PIDs and append points to the series whose label matches. ReadHisData keeps its place
 * in the form fields m_DT, m_RowCount and m_StartTime, so each call draws part of one day and
 * returns true while more remains. In reduction mode it hands off to ReadReductionHisData, and
 * GetReductionHisDataTable gathers reduced rows into m_ReductionDT through m_rChannels.
 */
#pragma warning disable 1591

using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using TordeVel;
using Opc;
using Opc.Da;
using Convert = System.Convert;
using C1.Win.C1FlexGrid;
using C1.Win.C1Chart;

using System.IO;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Data;

using System.Reflection;

using System.Collections;

namespace GALMEVIA
{
    internal partial class LineDiagramForm : Form
    {

        /// <summary>
        /// Draws one history row as XY points: the value of the m_X_Item channel becomes X for
        /// every other channel whose item name matches a Group0 series label. Returns true to keep
        /// reading; false means the user chose to stop after an exception.
        /// </summary>
        private bool DrawLineDiagramXY(DataRow dr)
        {
            string fieldName;
            double YValue = 0;
            double XValue = 0;
            int i;
            uint PID;
            string ItemName;
            int j = 0;
            double TimeWindow = 0.0;

            try
            {
                // The channel count comes from the row width by integer division: 14 columns give
                // (14 - 2) / 4 = 3 channels, read from PID1..PID3 and MeasValue1..MeasValue3,
                // while 13 columns give only 2.
                for (i = 0; i < (dr.ItemArray.Length - 2) / 4; i++)
                {
                    fieldName = "PID" + (i + 1).ToString();
                    PID = Convert.ToUInt32(dr[fieldName]);
                    ItemName = NICEUTILS.GetItemname(PID, m_PIDs);
                    // If several channels map to m_X_Item, the last one wins; if none does, XValue
                    // stays 0 and every point of this row is plotted at X = 0.
                    if (!string.IsNullOrEmpty(ItemName) && (ItemName.CompareTo(m_X_Item) == 0))
                    {
                        fieldName = "MeasValue" + (i + 1).ToString();
                        XValue = Convert.ToDouble(dr[fieldName]);
                    }
                }
                // Second pass over the same channels, now that XValue is known, so each Y value
                // can be paired with it.
                for (j = 0; j < (dr.ItemArray.Length - 2) / 4; j++)
                {
                    // save minimum and maximum for adjusting axis
                    if (XValue < m_xMin)
                    {
                        m_xMin = XValue;
                    }
                    if (XValue > m_xMax)
                    {
                        m_xMax = XValue;
                    }
                    if (XValue > LineChart.ChartArea.AxisX.Max)
                    {
                        TimeWindow = LineChart.ChartArea.AxisX.Max - LineChart.ChartArea.AxisX.Min;
                    }
                    fieldName = "PID" + (j + 1).ToString();
                    PID = Convert.ToUInt32(dr[fieldName]);
                    ItemName = NICEUTILS.GetItemname(PID, m_PIDs);
                    // A PID that m_PIDs cannot resolve to a name yields an empty string and the
                    // channel is skipped.
                    if (!string.IsNullOrEmpty(ItemName))
                    {
                        // Only Group0 series are searched, so items placed in Group1 get no points
                        // in XY mode. A name that matches several series labels adds a point to
                        // each of them.
                        for (int sLab = 0; sLab < LineChart.ChartGroups.Group0.ChartData.SeriesList.Count; sLab++)
                        {
                            if (ItemName.CompareTo(LineChart.ChartGroups.Group0.ChartData.SeriesList[sLab].Label) == 0)
                            {
                                if (sLab >= 0 && sLab < LineChart.ChartGroups.Group0.ChartData.SeriesList.Count)
                                {
                                    fieldName = "MeasValue" + (j + 1).ToString();
                                    YValue = Convert.ToDouble(dr[fieldName]);
                                    // X and Y are appended together, which keeps the two lists the
                                    // same length so point n of X belongs to point n of Y.
                                    LineChart.ChartGroups.Group0.ChartData.SeriesList[sLab].X.Add(XValue);
                                    LineChart.ChartGroups.Group0.ChartData.SeriesList[sLab].Y.Add(YValue);
                                }
                            }
                        }
                    }
                }
                // One date is recorded per row, even when no channel matched a series, so m_Dates
                // counts rows rather than points.
                m_Dates.Add(GetDateValueFromDataRow(dr));
                return true;
            }
            catch (System.Exception e)
            {
                // Handle Exception
                DebugInfo.AddMessageToLogFile(LOGMESSAGETYPE.ERROR, "(NI-LD2) Exception: " + e.Message);

                // The exception text is shown together with the MSG_HISABORT resource text;
                // answering No returns true so the caller goes on with the next row.
                string sMsg = e.Message + "\n" + m_Res.GetString("MSG_HISABORT");
                if (MessageBox.Show(sMsg, "Exception",
                  MessageBoxButtons.YesNo,
                  MessageBoxIcon.Error) == DialogResult.No)
                {
                    return true;
                }
            }
            // Reached only when the question was not answered with No, so false tells ReadHisData
            // to stop drawing.
            return false;
        }

        /// <summary>
        /// Plots every row of a table against its measurement time, adding each channel's value to
        /// the Group0 series whose label equals the channel's item name. bAutoXScale decides
        /// whether the chart fits the X range to the data or keeps the current Min and Max.
        /// </summary>
        internal void DrawLineDiagramFromTable(DataTable dT, bool bAutoXScale)
        {
            string fieldName;
            DataRow dr;
            double YValue = 0;
            double XValue;
            DateTime measTime;
            double firstTime = double.MaxValue;
            double TimeWindow = 0.0;

            try
            {
                // Hides ResetLineMI while the chart shows table data.
                ResetLineMI.Visible = false;

                LineChart.ChartArea.AxisX.AutoMin = bAutoXScale;
                LineChart.ChartArea.AxisX.AutoMax = bAutoXScale;
                for (int rShow = 0; rShow < dT.Rows.Count; rShow++)
                {
                    dr = dT.Rows[rShow];
                    measTime = GetDateValueFromDataRow(dr);
                    for (int i = 0; i < (dr.ItemArray.Length - 2) / 4; i++)
                    {
                        // The time is converted to an OLE Automation date, a double counting days
                        // with the time of day as fraction (noon adds 0.5), which is the same unit
                        // InitHisDiagram uses for the X axis limits.
                        XValue = measTime.ToOADate();
                        if (XValue < firstTime)
                        {
                            firstTime = XValue;
                        }
                        if (XValue > LineChart.ChartArea.AxisX.Max)
                        {
                            TimeWindow = LineChart.ChartArea.AxisX.Max - LineChart.ChartArea.AxisX.Min;
                        }
                        fieldName = "PID" + (i + 1).ToString();
                        uint PID = Convert.ToUInt32(dr[fieldName]);
                        string ItemName = NICEUTILS.GetItemname(PID, m_PIDs);
                        // Channels whose PID has no known item name are ignored, as are names
                        // without a matching series label.
                        if (!string.IsNullOrEmpty(ItemName))
                        {
                            for (int sLab = 0; sLab < LineChart.ChartGroups.Group0.ChartData.SeriesList.Count; sLab++)
                            {
                                if (ItemName.CompareTo(LineChart.ChartGroups.Group0.ChartData.SeriesList[sLab].Label) == 0)
                                {
                                    if (sLab >= 0 && sLab < LineChart.ChartGroups.Group0.ChartData.SeriesList.Count)
                                    {
                                        fieldName = "MeasValue" + (i + 1).ToString();
                                        YValue = Convert.ToDouble(dr[fieldName]);
                                        LineChart.ChartGroups.Group0.ChartData.SeriesList[sLab].X.Add(XValue);
                                        LineChart.ChartGroups.Group0.ChartData.SeriesList[sLab].Y.Add(YValue);
                                    }
                                }
                            }
                        }
                    }
                }
                // Set only after all rows are added; an exception partway skips it and leaves the
                // points added so far.
                LineChart.ChartArea.AxisX.AnnoMethod = AnnotationMethodEnum.ValueLabels;
            }
            catch (System.Exception e)
            {
                // Handle Exception
                DebugInfo.AddMessageToLogFile(LOGMESSAGETYPE.ERROR, "(NI-LD10) Exception: " + e.Message);
                // The button pressed is not read, so the method returns the same way whichever one
                // is chosen.
                MessageBox.Show(e.Message, "Exception",
                  MessageBoxButtons.AbortRetryIgnore,
                  MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Prepares the chart for a time-based history view: X spans m_StartTime to m_EndTime,
        /// items in selectedItems[0] become Group0 series on the Y axis, and items in
        /// selectedItems[1] become Group1 series on the Y2 axis. Each axis range is taken from the
        /// OPC engineering-unit limits of its items, read from server.
        /// </summary>
        private void InitHisDiagram(ArrayList[] selectedItems, Opc.Da.Server server)
        {
            double allLoeu = double.MaxValue;
            double allHieu = double.MinValue;
            double dValue;
            bool bAutoLoeuScale = false;
            bool bAutoHieuScale = false;

            try
            {
                // X limits are OLE Automation dates, matching the values the draw methods add.
                LineChart.ChartArea.AxisX.AnnoFormat = FormatEnum.LongTime;
                double StartTimeMin = m_StartTime.ToOADate();
                double StartTimeMax = m_EndTime.ToOADate();
                LineChart.ChartArea.AxisX.Min = StartTimeMin;
                LineChart.ChartArea.AxisX.Max = StartTimeMax;

                // Defaults with auto scaling and hidden axes, kept only if a group has no items;
                // otherwise they are overwritten below from the item properties.
                LineChart.ChartArea.AxisY.Min = 0.0;
                LineChart.ChartArea.AxisY.Max = 100.0;
                LineChart.ChartArea.AxisY.AutoMin = true;
                LineChart.ChartArea.AxisY.AutoMax = true;
                LineChart.ChartArea.AxisY.Visible = false;

                LineChart.ChartArea.AxisY2.Min = -500.0;
                LineChart.ChartArea.AxisY2.Max = 500.0;
                LineChart.ChartArea.AxisY2.AutoMin = true;
                LineChart.ChartArea.AxisY2.AutoMax = true;
                LineChart.ChartArea.AxisY2.Visible = false;

                SetChartParameters();

                LineChart.ChartGroups.Group0.ChartData.SeriesList.Clear();
                LineChart.ChartGroups.Group1.ChartData.SeriesList.Clear();
                // Hole is set to float.MaxValue for both groups, a value real measurements are not
                // expected to reach.
                LineChart.ChartGroups.Group0.ChartData.Hole = float.MaxValue;
                LineChart.ChartGroups.Group1.ChartData.Hole = float.MaxValue;

                lineSelect.Items.Clear();

                string tmpText = null;
                // init reduction channels array
                m_rChannels = new REDUCTIONCHANNEL[m_SelectedItems[0].Count + m_SelectedItems[1].Count];
                // m_rChannels gets one slot per selected item across both lists, taken from the
                // m_SelectedItems field rather than the parameter: 3 + 2 items give 5 slots.
                HISUTIL.InitReductionChannels(ref m_rChannels);

                if (selectedItems[0].Count > 0)
                {
                    for (int i = 0; i < selectedItems[0].Count; i++)
                    {
                        // Series index i and line index i are the same here because Group0 lines
                        // are numbered first.
                        LineChart.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries();
                        LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Label = (string)selectedItems[0][i];

                        SetLineAttributs(0, i, i);

                        lineSelect.Items.Add("Line " + (i + 1).ToString() + (string)selectedItems[0][i]);

                        LineChart.ToolTip.Enabled = true;
                        // "{#YVAL}" makes the tooltip of each point show its Y value.
                        LineChart.ChartGroups.Group0.ChartData.SeriesList[i].TooltipText = "{#YVAL}";

                        // With a negative m_DiagramMode each item also gets a value-text line, its
                        // label padded to m_maxChar so the placeholders line up.
                        if (m_DiagramMode < 0)
                        {
                            tmpText = LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Label.PadRight(m_maxChar);

                            valueText.Add(tmpText + " = --------  ");
                        }

                        LineChart.ToolTip.Enabled = true;
                        LineChart.ChartGroups.Group0.ChartData.SeriesList[i].TooltipText = "{#YVAL}";
                    }

                    // ItemID keeps the order of selectedItems[0], and GetProperties answers in
                    // that order, so result i belongs to series i.
                    ItemIdentifier[] ItemID = new ItemIdentifier[selectedItems[0].Count];
                    ItemPropertyCollection[] itemProps = null;
                    int pIndex = 0;

                    foreach (string str in selectedItems[0])
                    {
                        ItemID[pIndex] = new ItemIdentifier(str);
                        pIndex++;
                    }

                    // The four property IDs fix the index of each result: [0] low EU, [1] high EU,
                    // [2] history group, [3] data type; the final true asks for the property
                    // values as well.
                    itemProps = server.GetProperties
                            (ItemID, new PropertyID[] { Property.LOWEU, Property.HIGHEU, Property.HISGROUP, Property.DATATYPE }, true);

                    // Sentinels: MaxValue for the minimum and MinValue for the maximum, so the
                    // first real value always replaces them.
                    allLoeu = double.MaxValue;
                    allHieu = double.MinValue;
                    bAutoLoeuScale = false;
                    bAutoHieuScale = false;

                    string sHisGroup = null;
                    if (itemProps.Length > 0)
                    {
                        // The bound on both lengths keeps i valid for ItemID and the series list
                        // even if the server returns more results than items.
                        for (int i = 0; i < itemProps.Length && i < selectedItems[0].Count; i++)
                        {
                            if (itemProps[i].Count > 0)
                            {
                                if (itemProps[i].ResultID.Succeeded())
                                {
                                    // This inner loop only matches item i's own name, so its body
                                    // runs once per list entry equal to that name, normally once.
                                    foreach (string str in selectedItems[0])
                                    {
                                        if (str == ItemID[i].ItemName)
                                        {
                                            if (itemProps[i][0].Value != null && itemProps[i][0].ResultID == ResultID.S_OK)
                                            {
                                                // The value is unboxed straight to double, so a
                                                // value of another type throws and ends in the catch
                                                // below with the chart partly set up.
                                                dValue = (double)itemProps[i][0].Value;
                                                // Minimum over all items: low limits of 0 and -10
                                                // give -10.
                                                allLoeu = dValue < allLoeu ? dValue : allLoeu;
                                            }

                                            if (itemProps[i][1].Value != null && itemProps[i][1].ResultID == ResultID.S_OK)
                                            {
                                                dValue = (double)itemProps[i][1].Value;
                                                allHieu = dValue > allHieu ? dValue : allHieu;
                                            }

                                            if (itemProps[i][2].Value != null && itemProps[i][2].ResultID == ResultID.S_OK)
                                            {
                                                sHisGroup = (string)itemProps[i][2].Value;
                                                // Names are compared trimmed, so " G1" and "G1" are
                                                // added to m_HisGroupNameArr only once.
                                                if (!string.IsNullOrEmpty(sHisGroup) && !m_HisGroupNameArr.Contains(sHisGroup.Trim()))
                                                {
                                                    m_HisGroupNameArr.Add(sHisGroup.Trim());
                                                }
                                            }

                                            if (itemProps[i][3].Value != null && itemProps[i][3].ResultID == ResultID.S_OK)
                                            {
                                                // The OPC data type is kept in the series Tag.
                                                LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Tag = itemProps[i][3].Value;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // No item delivered a low limit: the axis starts at 0 and may auto scale.
                        // The high limit falls back to 100 the same way, each side on its own.
                        if (allLoeu == double.MaxValue)
                        {
                            allLoeu = 0;
                            bAutoLoeuScale = true;
                        }

                        if (allHieu == double.MinValue)
                        {
                            allHieu = 100;
                            bAutoHieuScale = true;
                        }
                    }

                    LineChart.ChartArea.AxisX.AnnoFormat = FormatEnum.LongTime;
                    LineChart.ChartArea.AxisX.Min = StartTimeMin;
                    LineChart.ChartArea.AxisX.Max = StartTimeMax;

                    // Example: items with limits 0..50 and -10..200 give a fixed Y axis from -10
                    // to 200 with auto scaling off.
                    LineChart.ChartArea.AxisY.Min = allLoeu;
                    LineChart.ChartArea.AxisY.Max = allHieu;
                    LineChart.ChartArea.AxisY.AutoMin = bAutoLoeuScale;
                    LineChart.ChartArea.AxisY.AutoMax = bAutoHieuScale;
                    LineChart.ChartArea.AxisY.Visible = true;

                }
                // The second list is optional; a one-element selectedItems array leaves Y2 hidden.
                if (selectedItems.Length > 1)
                {
                    if (selectedItems[1].Count > 0)
                    {
                        int ls0Index = selectedItems[0].Count;
                        allLoeu = double.MaxValue;
                        allHieu = double.MinValue;
                        bAutoLoeuScale = false;
                        bAutoHieuScale = false;

                        for (int i = 0; i < selectedItems[1].Count; i++)
                        {
                            LineChart.ChartGroups.Group1.ChartData.SeriesList.AddNewSeries();
                            LineChart.ChartGroups.Group1.ChartData.SeriesList[i].Label = (string)selectedItems[1][i];

                            // Group1 series use their own index i in the group but the running
                            // ls0Index for their line attributes, so no two lines in the chart
                            // share an index.
                            SetLineAttributs(1, i, ls0Index);

                            lineSelect.Items.Add("Line " + (ls0Index + 1).ToString() + (string)selectedItems[1][i]);

                            LineChart.ToolTip.Enabled = true;
                            LineChart.ChartGroups.Group1.ChartData.SeriesList[i].TooltipText = "{#YVAL}";

                            if (m_DiagramMode < 0)
                            {
                                tmpText = LineChart.ChartGroups.Group1.ChartData.SeriesList[i].Label.PadRight(m_maxChar);
                                valueText.Add(tmpText + " = --------  ");
                            }

                            ls0Index++;

                            LineChart.ToolTip.Enabled = true;
                            LineChart.ChartGroups.Group1.ChartData.SeriesList[i].TooltipText = "{#YVAL}";
                        }

                        ItemIdentifier[] ItemID = new ItemIdentifier[selectedItems[1].Count];
                        int pIndex = 0;

                        foreach (string str in selectedItems[1])
                        {
                            ItemID[pIndex] = new ItemIdentifier(str);
                            pIndex++;
                        }

                        // Same property query and index meaning as for Group0, with separate min
                        // and max sentinels so the Y2 range depends only on Group1 items.
                        ItemPropertyCollection[] itemProps =
                            server.GetProperties
                            (ItemID, new PropertyID[] { Property.LOWEU, Property.HIGHEU, Property.HISGROUP, Property.DATATYPE }, true);

                        if (itemProps.Length > 0)
                        {
                            for (int i = 0; i < itemProps.Length && i < selectedItems[1].Count; i++)
                            {
                                if (itemProps[i].Count > 0)
                                {
                                    if (itemProps[i].ResultID.Succeeded())
                                    {
                                        foreach (string str in selectedItems[1])
                                        {
                                            if (str == ItemID[i].ItemName)
                                            {
                                                if (itemProps[i][0].Value != null && itemProps[i][0].ResultID == ResultID.S_OK)
                                                {
                                                    dValue = (double)itemProps[i][0].Value;
                                                    allLoeu = dValue < allLoeu ? dValue : allLoeu;
                                                }

                                                if (itemProps[i][1].Value != null && itemProps[i][1].ResultID == ResultID.S_OK)
                                                {
                                                    dValue = (double)itemProps[i][1].Value;
                                                    allHieu = dValue > allHieu ? dValue : allHieu;
                                                }

                                                if (itemProps[i][2].Value != null && itemProps[i][2].ResultID == ResultID.S_OK)
                                                {
                                                    string sHisGroup = (string)itemProps[i][2].Value;
                                                    if (!string.IsNullOrEmpty(sHisGroup) && !m_HisGroupNameArr.Contains(sHisGroup.Trim()))
                                                    {
                                                        m_HisGroupNameArr.Add(sHisGroup.Trim());
                                                    }
                                                }

                                                if (itemProps[i][3].Value != null && itemProps[i][3].ResultID == ResultID.S_OK)
                                                {
                                                    LineChart.ChartGroups.Group1.ChartData.SeriesList[i].Tag = itemProps[i][3].Value;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            if (allLoeu == double.MaxValue)
                            {
                                allLoeu = 0;
                                bAutoLoeuScale = true;
                            }

                            if (allHieu == double.MinValue)
                            {
                                allHieu = 100;
                                bAutoHieuScale = true;
                            }
                        }

                        // The Y2 range comes only from Group1 items, independent of the Y axis set
                        // above.
                        LineChart.ChartArea.AxisY2.Min = allLoeu;
                        LineChart.ChartArea.AxisY2.Max = allHieu;
                        LineChart.ChartArea.AxisY2.AutoMin = bAutoLoeuScale;
                        LineChart.ChartArea.AxisY2.AutoMax = bAutoHieuScale;
                        LineChart.ChartArea.AxisY2.Visible = true;
                    }
                }

                // The header is shown only for a non-empty m_HeaderText; otherwise its current
                // visibility and text stay as they are.
                if (!string.IsNullOrEmpty(m_HeaderText))
                {
                    LineChart.Header.Visible = true;
                    LineChart.Header.Text = m_HeaderText;
                }
            }
            catch (System.Exception e)
            {
                // Handle Exception
                DebugInfo.AddMessageToLogFile(LOGMESSAGETYPE.ERROR, "(NI-LD10) Exception: " + e.Message);
                MessageBox.Show(e.Message, "Exception",
                  MessageBoxButtons.AbortRetryIgnore,
                  MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Prepares the chart for XY mode: the first entry of selectedItems[0] is stored in
        /// m_X_Item as the X source, and each later entry becomes a Group0 series. Group1 stays
        /// empty and the Y2 axis hidden.
        /// </summary>
        private void InitHisDiagramXY(ArrayList[] selectedItems)
        {
            try
            {
                // X has no labels and a 0..100 start range, since X holds measured values rather
                // than times.
                LineChart.ChartArea.AxisX.AnnoFormat = FormatEnum.NoLabel;
                double StartTimeMin = 0.0;
                double StartTimeMax = 100.0;
                LineChart.ChartArea.AxisX.Min = StartTimeMin;
                LineChart.ChartArea.AxisX.Max = StartTimeMax;

                LineChart.ChartArea.AxisY.Min = 0.0;
                LineChart.ChartArea.AxisY.Max = 100.0;
                LineChart.ChartArea.AxisY.AutoMin = true;
                LineChart.ChartArea.AxisY.AutoMax = true;

                LineChart.ChartArea.AxisY2.Min = -500.0;
                LineChart.ChartArea.AxisY2.Max = 500.0;
                LineChart.ChartArea.AxisY2.AutoMin = true;
                LineChart.ChartArea.AxisY2.AutoMax = true;
                LineChart.ChartArea.AxisY2.Visible = false;

                SetChartParameters();

                LineChart.ChartGroups.Group0.ChartData.SeriesList.Clear();
                LineChart.ChartGroups.Group1.ChartData.SeriesList.Clear();
                LineChart.ChartGroups.Group0.ChartData.Hole = float.MaxValue;
                LineChart.ChartGroups.Group1.ChartData.Hole = float.MaxValue;

                lineSelect.Items.Clear();

                int k = -1;
                for (int i = 0; i < selectedItems[0].Count; i++)
                {
                    if (k >= 0)
                    {
                        LineChart.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries();
                        LineChart.ChartGroups.Group0.ChartData.SeriesList[k].Label = (string)selectedItems[0][i];

                        // i - 1 equals k on every pass, so series index and line index coincide.
                        SetLineAttributs(0, i - 1, k);

                        lineSelect.Items.Add("Line " + i.ToString() + (string)selectedItems[0][i]);

                        LineChart.ToolTip.Enabled = true;
                        LineChart.ChartGroups.Group0.ChartData.SeriesList[k].TooltipText = "{#YVAL}";
                    }
                    else
                    {
                        m_X_Item = (string)selectedItems[0][i];
                    }
                    k++;
                }
            }
            catch (System.Exception e)
            {
                // Handle Exception
                DebugInfo.AddMessageToLogFile(LOGMESSAGETYPE.ERROR, "(NI-LD11) Exception: " + e.Message);
                MessageBox.Show(e.Message, "Exception",
                  MessageBoxButtons.AbortRetryIgnore,
                  MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Reads the MeasValues rows between StartTime and EndTime from the day file of the history
        /// group m_HisGroupName and returns them, or null when the read fails or throws.
        /// </summary>
        private DataTable GetHisDataTable(DateTime StartTime, DateTime EndTime)
        {
            try
            {
                DBFILE dbFile = HISUTIL.GetHisPath(Application.ExecutablePath, m_ConfigData.CnfData);
                dbFile.Path = dbFile.Path + "\\" + m_HisGroupName;
                // Files are per group and per day: the name is the group name, an underscore and
                // StartTime as two-digit day, two-digit month and four-digit year, inside a folder
                // named after the group. Only the start day selects the file, whatever EndTime is.
                string dbName = m_HisGroupName + "_" + StartTime.ToString("ddMMyyyy");
                dbFile.FileName = dbName;
                int dbFormat = m_ConfigData.CnfConfig.DbFormat;

                DataTable dT = null;
                DatabaseAccess dbAccess = new DatabaseAccess(dbFile, dbFormat, m_CultureString);
                // The query text depends on dbFormat, so it matches the database type chosen in
                // the configuration.
                string Query = Global.MakeSqlStringForDateTime(StartTime, EndTime, dbFormat, "MeasValues");
                if (dbAccess.GetDataTable(ref dT, Query, "MeasValues"))
                {
                    dbAccess.CloseDB();
                    return dT;
                }
            }
            catch (System.Exception e)
            {
                // Handle Exception
                DebugInfo.AddMessageToLogFile(LOGMESSAGETYPE.ERROR, "(NI-LD50) Exception: " + e.Message);
            }

            // Reached when GetDataTable reports failure or an exception was logged.
            return null;
        }

        /// <summary>
        /// In reduction mode, reads the same day file as GetHisDataTable and feeds it into
        /// HISUTIL.GetReductionDataTable, which updates m_rChannels and m_ReductionDT. bFinalDay is
        /// passed through for the last day of the range. Returns m_ReductionDT itself, not a copy,
        /// when reduced data is available, otherwise null.
        /// </summary>
        private DataTable GetReductionHisDataTable(DateTime StartTime, DateTime EndTime, bool bFinalDay)
        {
            // Outside reduction mode nothing is read and m_ReductionDT is left as it is.
            if (!m_bReductionMode)
            {
                return null;
            }

            try
            {
                bool bDataAvailable = false;
                DBFILE dbFile = HISUTIL.GetHisPath(Application.ExecutablePath, m_ConfigData.CnfData);
                dbFile.Path = dbFile.Path + "\\" + m_HisGroupName;
                string dbName = m_HisGroupName + "_" + StartTime.ToString("ddMMyyyy");
                dbFile.FileName = dbName;
                int dbFormat = m_ConfigData.CnfConfig.DbFormat;

                DataTable dT = null;
                DatabaseAccess dbAccess = new DatabaseAccess(dbFile, dbFormat, m_CultureString);
                string Query = Global.MakeSqlStringForDateTime(StartTime, EndTime, dbFormat, "MeasValues");
                if (dbAccess.GetDataTable(ref dT, Query, "MeasValues"))
                {
                    // A successful read with zero rows makes neither reduction call, so null is
                    // returned even on the final day.
                    if (dT != null && dT.Rows.Count > 0)
                    {
                        bDataAvailable = HISUTIL.GetReductionDataTable(m_SelectedItems, dT, ref m_rChannels, m_TimeMode, m_ValMode,
                                                                        m_StartTime, m_EndTime, m_PIDs, ref m_ReductionDT, bFinalDay);
                    }
                }
                else
                {
                    // When the day file could not be read on the final day, the overload without a
                    // source table is called with the channels built so far, as long as a
                    // reduction table already exists.
                    if (bFinalDay && m_ReductionDT != null)
                    {
                        bDataAvailable = HISUTIL.GetReductionDataTable
                                        (ref m_rChannels, m_TimeMode, m_ValMode, m_StartTime, m_EndTime, m_PIDs, ref m_ReductionDT, bFinalDay);
                    }
                }
                dbAccess.CloseDB();

                if (bDataAvailable)
                {
                    // The caller receives the shared field, so later reduction calls change the
                    // same table it holds.
                    return m_ReductionDT;
                }
            }
            catch (System.Exception e)
            {
                // Handle Exception
                DebugInfo.AddMessageToLogFile(LOGMESSAGETYPE.ERROR, "(NI-LD50) Exception: " + e.Message);
            }

            return null;
        }

        /// <summary>
        /// Draws history day by day in slices and returns true while more is left; a caller repeats
        /// the call until false, which means the range is finished, drawing was stopped or an
        /// exception occurred. m_RowCount, m_DT and m_StartTime carry the position between calls.
        /// </summary>
        private bool ReadHisData()
        {
            int iChart;
            if (m_bReductionMode)
            {
                // Reduction mode has its own reader; nothing below runs then.
                return ReadReductionHisData();
            }

            try
            {
                this.Cursor = Cursors.WaitCursor;
                // m_RowCount is 0 at the start of a day, so only then is a table loaded; a
                // positive value means the current m_DT is still being drawn.
                if (m_RowCount <= 0)
                {
                    // m_PrevRefNo is reset for each new day table before DrawLineDiagram receives
                    // it.
                    m_PrevRefNo = -1;
                    // The query runs from the current day's start to the overall end time, but
                    // only the file of m_StartTime's day is read.
                    m_DT = GetHisDataTable(m_StartTime, m_EndTime);
                    if (m_DT != null && m_DT.Rows.Count > 0 && m_DiagramMode <= 1)
                    {
                        for (iChart = 0; iChart < LineChart.ChartGroups.Group0.ChartData.SeriesList.Count; iChart++)
                        {
                            // In the time modes (m_DiagramMode at most 1) each series' PointData
                            // grows by the day's row count before any row is drawn, e.g. 500 rows
                            // extend every series by 500 points.
                            LineChart.ChartGroups.Group0.ChartData.SeriesList[iChart].PointData.Length += m_DT.Rows.Count;
                        }
                        for (iChart = 0; iChart < LineChart.ChartGroups.Group1.ChartData.SeriesList.Count; iChart++)
                        {
                            LineChart.ChartGroups.Group1.ChartData.SeriesList[iChart].PointData.Length += m_DT.Rows.Count;
                        }
                    }

                    // Runs once per form: m_bInitDone stays true, so later days skip this block.
                    if (!m_bInitDone)
                    {
                        // Init Diagram
                        m_bInitDone = true;
                        if (m_DiagramMode > 0)
                        {
                            C1FG.Visible = false;
                            // A positive diagram mode hides the C1FG grid and moves the splitter
                            // to 4 pixels above the bottom, leaving almost all space to the chart.
                            splitContainer2.SplitterDistance = splitContainer2.Height - 4;
                        }
                        ResetLineMI.Visible = false;
                        // Fixed X limits during loading, so the axis set by InitHisDiagram does
                        // not jump as points arrive.
                        LineChart.ChartArea.AxisX.AutoMin = false;
                        LineChart.ChartArea.AxisX.AutoMax = false;
                        if (m_DT != null && m_DT.Rows.Count > 0 && m_DiagramMode > 1)
                        {
                            InitHisDiagramXY(m_SelectedItems);
                        }
                    }
                }


                // Only rows past m_RowCount are drawn, so a call that resumes a day continues
                // where the last one stopped.
                if (m_DT != null && m_DT.Rows.Count > 0 && m_DT.Rows.Count > m_RowCount)
                {
                    DateTime st = HighResClock.Now;

                    for (int i = 0; (i < m_DT.Rows.Count) && (m_RowCount < m_DT.Rows.Count); i++)
                    {
                        // m_RowCount advances before the row is drawn, so a failing row is not
                        // drawn again on the next call.
                        DataRow dr = m_DT.Rows[m_RowCount++];
                        m_bDataDrawn = true;
                        if (m_DiagramMode > 1)
                        {
                            if (!DrawLineDiagramXY(dr))
                            {
                                this.Cursor = Cursors.Default;
                                return false;
                            }
                        }
                        else
                        {
                            // m_PrevRefNo is passed by reference so DrawLineDiagram can carry
                            // state from one row to the next within the day.
                            if (!DrawLineDiagram(dr, ref m_PrevRefNo))
                            {
                                this.Cursor = Cursors.Default;
                                return false;
                            }
                        }

                        TimeSpan ts = HighResClock.CalcTimeSpan(st, HighResClock.Now);
                        // Time budget per call: stop after 15 seconds, or after 2 seconds once at
                        // least 10000 rows were drawn. At row 10001 after 2.5 s the loop stops,
                        // while 500 rows taking 16 s also stop it.
                        if ((i >= 10000 && ts.TotalSeconds > 2) || (ts.TotalSeconds > 15))
                        {
                            break;
                        }
                    }
                }

                // The day is done (or had no table); the following steps move m_StartTime to the
                // next day.
                if (m_DT == null || m_RowCount >= m_DT.Rows.Count) // there is no more data
                {
                    // New day -> Update StartTime
                    // set hour, minutes and seconds = 0!
                    m_StartTime = m_StartTime.AddDays(1);
                    // Truncating to midnight makes every later day start at 00:00, e.g. a start of
                    // 14:30 becomes 00:00 of the next day.
                    m_StartTime = new DateTime(m_StartTime.Year, m_StartTime.Month, m_StartTime.Day);
                    if (m_StartTime < m_EndTime)
                    {
                        // Clearing the table and the row count makes the next call load the next
                        // day's file.
                        m_DT = null;
                        m_RowCount = 0;
                    }
                }
                else
                {
                    // Rows remain in this day's table: return true so the next call resumes at
                    // m_RowCount.
                    this.Cursor = Cursors.Default;
                    return true;
                }

                // The whole range is done: finish the axis, then reset the state for a new run.
                if (m_StartTime >= m_EndTime)
                {
                    if (m_bDataDrawn)
                    {
                        // draw value labels
                        LineChart.ChartArea.AxisX.AnnoMethod = AnnotationMethodEnum.ValueLabels;
                        // Auto scaling is switched back on only when data was drawn, so the X axis
                        // fits the plotted points.
                        LineChart.ChartArea.AxisX.AutoMin = true;
                        LineChart.ChartArea.AxisX.AutoMax = true;
                        m_bDataDrawn = false;
                    }
                    else
                    {
                        // Nothing was drawn in the whole range, so the NO_HISDATA message is shown
                        // instead.
                        MessageBox.Show(m_Res.GetString("NO_HISDATA"), m_Res.GetString("INFO"), MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                    if (LineChart.ChartArea.AxisX.ValueLabels.Count < 1)
                    {
                        // A single movable olive marker line is added at m_xMin if the X axis has
                        // no value labels yet; ValueLabelChangedHandler is called when the user
                        // moves it.
                        ValueLabel vl = LineChart.ChartArea.AxisX.ValueLabels.AddNewLabel();
                        vl.Appearance = ValueLabelAppearanceEnum.None;
                        vl.Color = System.Drawing.Color.Olive;
                        vl.GridLine = true;
                        vl.Moveable = true;
                        vl.NumericValue = m_xMin;
                        vl.ValueChanged += new System.EventHandler(ValueLabelChangedHandler);
                        vl.MarkerSize = 10;
                    }
                    // m_xMin goes back to its MaxValue sentinel so the next run finds its minimum
                    // anew.
                    m_RowCount = 0;
                    m_xMin = double.MaxValue;
                    if (m_DT != null)
                    {
                        m_DT.Clear();
                        m_DT.Dispose();
                    }
                    m_DT = null;
                    this.Cursor = Cursors.Default;
                    // False here means finished, not failed; the table was already disposed.
                    return false;
                }
                return true;
            }
            catch (System.Exception e)
            {
                // Handle Exception
                DebugInfo.AddMessageToLogFile(LOGMESSAGETYPE.ERROR, "(NI-LD51) Exception: " + e.Message);
            }

            // Reached only after an exception, which was logged; the cursor is restored and
            // reading stops.
            this.Cursor = Cursors.Default;
            return false;

        }

    }
}
