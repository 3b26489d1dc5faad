/*
 * Sets up the line-chart window and fills it from OPC DA data, either live from a subscription or
 * day by day from history tables. The constructor localizes the texts, creates four alarm zones
 * and binds the property grid. SetDiagramItems stores the subscription and mode, builds the chart
 * and table, does one read, attaches OnDataChange and starts DisplayTimer and CheckTimer.
 * ReadReductionHisData works in repeated calls that share m_DT, m_RowCount, m_StartTime and
 * m_bDataDrawn: it fetches a table, draws rows in time-limited batches and moves on one day at a
 * time until m_EndTime. AddToHisDiagram adds series to the two chart groups and scales their axes
 * from item properties that it reads from the server.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Resources;
using System.Collections.Generic;

using TordeVel;
using Opc.Da;
using C1.Win.C1Chart;
using C1.Win.C1FlexGrid;
namespace GALMEVIA
{
    /// <summary>
    /// LineDiagramForm.
    /// </summary>
    internal partial class LineDiagramForm : System.Windows.Forms.Form
    {
        // Member variables :
        private DateTime m_StartTime = DateTime.MinValue;
        private DateTime m_SaveStartTime = DateTime.MinValue;
        private DateTime m_EndTime = DateTime.MinValue;
        private DateTime m_SaveEndTime = DateTime.MinValue;
        /// <summary>
        /// These start at opposite extremes so that the first real value replaces them.
        /// ReadReductionHisData puts the moveable X marker at m_xMin and then resets m_xMin to
        /// double.MaxValue.
        /// </summary>
        private double m_xMin = double.MaxValue;
        private double m_xMax = double.MinValue;

        private System.Collections.ArrayList m_Dates = new ArrayList();
        /// <summary>
        /// Passed by ref to DrawLineDiagram and reset to -1 before each newly fetched history
        /// table, so every table starts without a previous row number.
        /// </summary>
        private int m_PrevRefNo = -1;

        private System.Collections.ArrayList  valueText = new System.Collections.ArrayList();
        private System.Collections.ArrayList  chartData = new System.Collections.ArrayList();
        private System.Collections.ArrayList  ZoomData = new System.Collections.ArrayList();
		private string m_CultureString = "de";
		private DateTime dtLineMoved = System.DateTime.Now;

		private Hashtable m_NoDecimals = new Hashtable();
		private Hashtable m_LastValueUpdateTime = new Hashtable();
		/// <summary>
		/// Both hold defaults until SetDiagramItems overwrites them with the subscription's update
		/// rate and the requested display time.
		/// </summary>
		internal int UpdateRate = 1000;
        internal int DisplayIntv = 10000;
		internal string m_X_Item = "";
		internal string m_Y_Item = "";
		private bool m_bServerAvailable = true;

        private System.Collections.Queue ValueQueue = new System.Collections.Queue();
        private Object thisLock1 = new Object();

		private Pen pen = new Pen(Color.Red,2);
		/// <summary>
		/// Default only; the constructor replaces it with LineChartData.HoleIfError from the
		/// configuration.
		/// </summary>
		private bool m_HoleIfError = true;
		
		/// <summary>
		//Constructor.
		/// </summary>
        internal LineDiagramForm(string CultureString, MSICONFIGSTRUCT ConfigData, PELRAVELResources Res, Server Server)
		{
			//
			// Windows Form Designer support.
			//
			InitializeComponent();
			m_CultureString = CultureString;
            m_ConfigData = ConfigData;
			// ConfigData must be non-null, because its LineChartData is read here with no check.
			m_HoleIfError = m_ConfigData.LineChartData.HoleIfError;
			
            m_Res = Res;
            m_Server = Server;
            // With a null resource object the form keeps its designer texts and the context-menu
            // texts stay as they are.
            if (m_Res != null)
			{
				m_Res.ChangeTextInForm((Form)this);
                ChangeContextMenu();
			}
			//
			// Init chart
			//
			for (int i = 0; i < 4; i++)
			{
				// The four zones must exist before AlarmPropertyClass receives the zone collection
				// on the next lines.
				LineChart.ChartArea.PlotArea.AlarmZones.AddNewZone();
			}
			AlarmZonesCollection az = LineChart.ChartArea.PlotArea.AlarmZones;
			m_AlarmProperty = new AlarmPropertyClass(az, m_Res, m_ConfigData, m_CultureString);
			m_ChartProperty = new GeneralChartPropertyClass(LineChart);
			// The property grid edits the GeneralChartPropertyClass wrapper around LineChart, not
			// the chart control itself.
			propertyGrid1.SelectedObject = m_ChartProperty; 
            //
            // diagram lineSelect
            // 
            splitContainer1.SplitterDistance = 4;
            lineSelect.Visible = false;
            AlarmZoneselect.Visible = false;
            //
            // context menus
            // 
            ShowPropMI.Enabled = true;
            DontShowPropMI.Enabled = false;
            Unzoom1MI.Enabled = false;
            UnzoomAllMI.Enabled = false;
            EnDisContextMenuItems();
		}

        /// <summary>
        /// Needs a non-null m_Res. AddItemMI and RemoveItemMI read the same resource keys as
        /// AddLineItemMI and RemoveLineItemMI, so each pair shows the same text.
        /// </summary>
        private void ChangeContextMenu()
        {
            Unzoom1MI.Text = m_Res.GetString("Unzoom1MI");
            UnzoomAllMI.Text = m_Res.GetString("UnzoomAllMI");
            ShowPropMI.Text = m_Res.GetString("ShowPropMI");
            DontShowPropMI.Text = m_Res.GetString("DontShowPropMI");
            ResetLineMI.Text = m_Res.GetString("ResetLineMI");

            AddLineItemMI.Text = m_Res.GetString("AddLineItemMI");
            RemoveLineItemMI.Text = m_Res.GetString("RemoveLineItemMI");
            ResetTimeLineMI.Text = m_Res.GetString("ResetTimeLineMI");
            NewLineTimeMI.Text = m_Res.GetString("NewLineTimeMI");
            ShowItemPropertiesMI.Text = m_Res.GetString("ShowItemPropertiesMI");
			SendSingleValueMI.Text = m_Res.GetString("SendSingleValueMI");
			SendToAllValuesMI.Text = m_Res.GetString("SendToAllValuesMI");
			AddItemMI.Text = m_Res.GetString("AddLineItemMI");
			RemoveItemMI.Text = m_Res.GetString("RemoveLineItemMI");
		}
		private void EnDisContextMenuItems()
		{
			// One configuration flag enables or disables all the listed items together.
			// ResetLineMI, ResetTimeLineMI and the unzoom items keep their own state.
			bool bEnable = m_ConfigData.CnfConfig.MenuVisible;
			ShowPropMI.Enabled = bEnable;
			DontShowPropMI.Enabled = bEnable;
			AddLineItemMI.Enabled = bEnable;
			RemoveLineItemMI.Enabled = bEnable;
			NewLineTimeMI.Enabled = bEnable;
			ShowItemPropertiesMI.Enabled = bEnable;
			SendSingleValueMI.Enabled = bEnable;
			SendToAllValuesMI.Enabled = bEnable;
			AddItemMI.Enabled = bEnable;
			RemoveItemMI.Enabled = bEnable;
		}

		/// <summary>
		/// Sets the items of the diagram and starts the display.
		/// </summary>
		internal bool SetDiagramItems(Subscription subscription, ArrayList[] selectedItems, int nDisplayTime, short nMode)
		{
			// A null subscription returns true with nothing set up: no timers start and no handler
			// is attached.
			if (subscription == null)
				return true;
			
            // The mode drives the branches in this part. Values of 0 or below and 1 extend
            // PointData per fetched table, 2 and up draw XY rows, values above 0 hide the grid,
            // and a negative mode makes AddToHisDiagram take ItemIdentifier objects instead of
            // strings.
            m_DiagramMode = nMode;

            m_Subscription = subscription;

			// Chart and table are built before the first DoRead and before OnDataChange is
			// attached, so both the first read and later notifications find them ready.
			InitDiagram(selectedItems, nDisplayTime);
			InitTable();

			SubscriptionState subsState = m_Subscription.State;

			// CheckTimer ticks at the rate the server granted in the subscription state; for a
			// granted 500 ms it ticks every 500 ms. DisplayTimer is fixed at 1000 ms below.
			UpdateRate = subsState.UpdateRate;
			DisplayIntv = nDisplayTime;
			CheckTimer.Interval = subsState.UpdateRate;
			DoRead();

			subscription.DataChanged +=new DataChangedEventHandler(this.OnDataChange);

            SetDiagramCaption();

			DisplayTimer.Interval = 1000;
			DisplayTimer.Enabled = true;

			CheckTimer.Enabled = true;

			return true;
		}

        /// <summary>
        /// Sets the diagram caption
        /// </summary>
        private void SetDiagramCaption()
        {
            // Mode 0 and any negative mode get the live caption. Modes above 3 leave the caption
            // and menu items unchanged.
            if (m_DiagramMode <= 0)
            {
                this.Text = m_Res.GetString("LINEDIA_FRM");
                return;
            }

            if (m_DiagramMode == 1)
            {
                this.Text = m_Res.GetString("HISLINEDIA_FRM");
                // The new-time-line item becomes visible only in mode 1.
                this.NewLineTimeMI.Visible = true;
                return;
            }

            if (m_DiagramMode == 2)
            {
                this.Text = m_Res.GetString("XYLINEDIA_FRM");
                // Both XY modes, 2 and 3, hide adding and removing items.
                this.AddItemMI.Visible = false;
                this.RemoveItemMI.Visible = false;
                return;
            }

            if (m_DiagramMode == 3)
            {
                this.Text = m_Res.GetString("HISXYLINEDIA_FRM");
                this.AddItemMI.Visible = false;
                this.RemoveItemMI.Visible = false;
                return;
            }
        }
		
		internal void SetPids(Hashtable Pids)
		{
			// Keeps the caller's Hashtable reference, so later changes the caller makes to that
			// table are seen here.
			m_PIDs = Pids;
		}

		private bool StartActualDisplay()
		{
				// CheckTimer is off while the display restarts and DoRead runs, and it is switched
				// on again only after the handler is attached.
				CheckTimer.Enabled = false;
				DisplayTimer.Interval = 1000;
				DisplayTimer.Enabled = true;

				DoRead();
				m_Subscription.DataChanged +=new DataChangedEventHandler(this.OnDataChange);
				SubscriptionState subsState = m_Subscription.State;
				CheckTimer.Enabled = true;
			return true;
		}

        /// <summary>
		/// Read the reduction his data and insert them into the related chart
		/// </summary>
        private bool ReadReductionHisData()
		{
			DateTime tmpDateTime;
			DateTime tmpEndTime;

            try
			{
				// Every return except the one after advancing to a further day restores the
				// default cursor, so the wait cursor stays on while more days are still to be
				// read.
				this.Cursor = Cursors.WaitCursor;

				bool bOneDayOnly;
            
                // A row count of 0 or below means no table is loaded. This is true on the first
                // call and after each move to a new day, which sets m_RowCount back to 0.
                if (m_RowCount <= 0)
				{
                    bOneDayOnly = false;
					tmpDateTime = HISUTIL.MakeStartTimeValue(m_StartTime, m_TimeMode);
                    tmpEndTime = HISUTIL.MakeEndTimeValue(tmpDateTime, m_TimeMode);
                    // The computed end is clipped to m_EndTime. bOneDayOnly is true when
                    // m_StartTime and this clipped end fall on the same calendar date, and it is
                    // then passed to the table query.
                    if (tmpEndTime > m_EndTime)
                        tmpEndTime = m_EndTime;
                    
                    bOneDayOnly = m_StartTime.Date == tmpEndTime.Date ? true : false;
					
					m_PrevRefNo = -1;
					// The query still uses the full m_StartTime to m_EndTime range; tmpDateTime is
					// used only to work out bOneDayOnly.
					m_DT = GetReductionHisDataTable(m_StartTime, m_EndTime, bOneDayOnly);
					
					if (m_DT != null)
					{
						//
						// in HIS-diagram mode set the valueEntry-array list with number of 
						// values read to get size of PointData
						// 
						if (m_DT.Rows.Count > 0)
							if (this.m_DiagramMode <= 1)
							{
								int nSeriesCount1 = LineChart.ChartGroups.Group0.ChartData.SeriesList.Count;
								for (int iy1 = 0; iy1 < nSeriesCount1; iy1++)
								{
									LineChart.ChartGroups.Group0.ChartData.SeriesList[iy1].PointData.Length +=  m_DT.Rows.Count;
								}
								int nSeriesCount2 = LineChart.ChartGroups.Group1.ChartData.SeriesList.Count;
								for (int iy2 = 0; iy2 < nSeriesCount2; iy2++)
								{
									LineChart.ChartGroups.Group1.ChartData.SeriesList[iy2].PointData.Length +=  m_DT.Rows.Count;
								}
							}
                    }

                    // m_bInitDone is set first, so this block runs for the first fetched table
                    // only. If that table is null or empty, InitHisDiagramXY is not called in a
                    // later call either.
                    if (!m_bInitDone)
                    {
                        m_bInitDone = true;
                        if (m_DiagramMode > 0)
                        {
                            C1FG.Visible = false;
                            splitContainer2.SplitterDistance = splitContainer2.Height - 4;
                        }
                        ResetLineMI.Visible = false;
                        // The X axis range is fixed while the days are being drawn, and the Y axes
                        // scale themselves. The X axis goes back to automatic once all days are
                        // done and something was drawn.
                        LineChart.ChartArea.AxisX.AutoMin = false;
                        LineChart.ChartArea.AxisX.AutoMax = false;
                        LineChart.ChartArea.AxisY.AutoMin = true;
                        LineChart.ChartArea.AxisY.AutoMax = true;
                        LineChart.ChartArea.AxisY2.AutoMin = true;
                        LineChart.ChartArea.AxisY2.AutoMax = true;
                        if (m_DT != null && m_DT.Rows.Count > 0 && m_DiagramMode > 1)
                        {
                            InitHisDiagramXY(m_SelectedItems);
                        }
                    }
				}

                // Entered only while the loaded table has rows beyond m_RowCount, which is the
                // read position kept between calls.
                if (m_DT != null && m_DT.Rows.Count > 0 && m_DT.Rows.Count > m_RowCount)
                {
                    DateTime startDT = HighResClock.Now;

                    // i counts rows drawn in this call, and m_RowCount moves through the table.
                    // The loop stops once more than 10000 rows took over 2 s, or after 15 s in any
                    // case; for example, 10001 rows drawn in 3 s end the call, and the next call
                    // resumes at m_RowCount without fetching again.
                    for (int i = 0; i < m_DT.Rows.Count && m_RowCount < m_DT.Rows.Count; i++ )
                    {
                        DataRow dr = m_DT.Rows[m_RowCount++];
                        // The flag records that at least one row reached a draw method. At the end
                        // it decides between switching the X axis to automatic and showing the
                        // no-data message.
                        m_bDataDrawn = true;
                        if (this.m_DiagramMode >= 2)
                        {
                            // A failed draw returns false at once, and m_RowCount already points
                            // past the failing row.
                            if (!DrawLineDiagramXY(dr))
                            {
                                this.Cursor = Cursors.Default;
                                return false;
                            }
                        }
                        else
                        {
                            if (!DrawLineDiagram(dr, ref m_PrevRefNo))
                            {
                                this.Cursor = Cursors.Default;
                                return false;
                            }
                        }

                        TimeSpan span = HighResClock.CalcTimeSpan(startDT, HighResClock.Now);
                        if( ( (i >= 10000) && (span.TotalSeconds > 2) ) || (span.TotalSeconds > 15))
                            break;
                    }
                }

				//
				// end of this day reached, increment date to get data of next day
				//
				if ((m_DT == null) || (m_RowCount >= m_DT.Rows.Count))
				{
					// set start-date to next day
					m_StartTime = m_StartTime.AddDays(1.0);
				
					// cut the time
					m_StartTime = new DateTime(m_StartTime.Year, m_StartTime.Month, m_StartTime.Day);
				
					// Days remain: drop the tables and zero the row count, so the next call
					// fetches the following day. For example, a start of 14:30 becomes 00:00 of
					// the next day.
					if (m_StartTime < m_EndTime)
					{
						if (m_ReductionDT != null)
						{
							m_ReductionDT = null;
						}

                            m_DT = null;
						m_RowCount = 0;
					}
					else
					{
						// m_EndTime has been reached. The X axis becomes automatic if anything was
						// drawn, otherwise an information box reports that no history data exists.
						if (m_bDataDrawn)
						{
							LineChart.ChartArea.AxisX.AnnoMethod = AnnotationMethodEnum.Mixed;
							LineChart.ChartArea.AxisX.AutoMin = true;
							LineChart.ChartArea.AxisX.AutoMax = true;
							m_bDataDrawn = false;
						}
						else
						// m_bDataDrawn == false
						{
							MessageBox.Show(m_Res.GetString("NO_HISDATA"),
								m_Res.GetString("INFO"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
						}
						// A single moveable olive marker is added only if the X axis has no value
						// label yet, and it is placed at m_xMin before m_xMin is reset below.
						// Moving it raises ValueLabelChangedHandler.
						if (LineChart.ChartArea.AxisX.ValueLabels.Count < 1)
						{
							ValueLabel labely = LineChart.ChartArea.AxisX.ValueLabels.AddNewLabel();

							labely.Appearance = ValueLabelAppearanceEnum.TriangleMarker;
							labely.Color = System.Drawing.Color.Olive;
							labely.GridLine = true;
							labely.Moveable = true;
							labely.NumericValue = m_xMin;
							labely.ValueChanged += new EventHandler(this.ValueLabelChangedHandler);
							labely.MarkerSize = 8;
						}
						// The row count, X minimum and table are reset, so a later call starts a
						// fresh pass.
						m_RowCount = 0;
						m_xMin = double.MaxValue;
						if (m_DT != null)
						{
							m_DT.Clear();
							m_DT.Dispose();
							m_DT = null;
						}

						this.Cursor = Cursors.Default;
						// false marks the end of the pass. true means another call still has rows
						// or days to read.
						return false;
					}
					return true;
				}
				else
				{
					this.Cursor = Cursors.Default;
					return true;
				}
			}
			catch (Exception excExceptionText)
			{
                // An exception is logged and the method returns false. m_RowCount, m_StartTime and
                // m_DT keep whatever values they had.
                DebugInfo.AddMessageToLogFile(1, "(NI-LD51_1) Exception: " + excExceptionText.Message);
			}
			
			this.Cursor = Cursors.Default;
			return false;
		}

        /// <summary>
        /// Appends one series per selected item, the first list to Group0 on AxisY and the second
        /// to Group1 on AxisY2. It labels each series and lists it in lineSelect, reads LOWEU,
        /// HIGHEU, HISGROUP and DATATYPE for the items from the server to widen the axis ranges,
        /// collects history group names and tags each series with its data type, and finally sizes
        /// the reduction channels.
        /// </summary>
        private void AddToHisDiagram(ArrayList[] xSelectedItems, Opc.Da.Server server)
        {
            double axisMin, axisMax;
            bool minAuto, maxAuto;
            Opc.ItemIdentifier[] itemIdArr;
            Opc.Da.ItemPropertyCollection[] itemPropCollArr = null;

            int j = 0;
            try
            {
                //
                // fill com types
                //
                int topXIndex = LineChart.ChartGroups.Group0.ChartData.SeriesList.Count;
                int bottomIndex = LineChart.ChartGroups.Group1.ChartData.SeriesList.Count;
                int accuCounter = topXIndex + bottomIndex;

                // The list of history groups is cleared on each call, so it holds only groups
                // found for the items in this call.
                m_HisGroupNameArr.Clear();

                ArrayList[] xtmpSelItems;
                // With a mode of 0 or above the lists already hold item names. A negative mode
                // means they hold ItemIdentifier objects, which are turned into names here.
                if (m_DiagramMode >= 0)
                {
                    xtmpSelItems = xSelectedItems;
                }
                else
                {
                    xtmpSelItems = new ArrayList[2];
                    xtmpSelItems[0] = new ArrayList();
                    xtmpSelItems[1] = new ArrayList();
                    foreach (Opc.ItemIdentifier item in xSelectedItems[0])
                    {
                        xtmpSelItems[0].Add(item.ItemName);
                    }
                    foreach (Opc.ItemIdentifier item in xSelectedItems[1])
                    {
                        xtmpSelItems[1].Add(item.ItemName);
                    }
                }

                //
                // top array
                // 
                if (xtmpSelItems[0].Count > 0)
                {
                    //
                    // set axis mins and maxs
                    // 
                    if (LineChart.ChartArea.AxisY.Visible == true)
                    {
                        axisMin = LineChart.ChartArea.AxisY.Min;
                        axisMax = LineChart.ChartArea.AxisY.Max;
                        minAuto = LineChart.ChartArea.AxisY.AutoMin;
                        maxAuto = LineChart.ChartArea.AxisY.AutoMax;
                    }
                    else
                    {
                        axisMin = double.MaxValue;
                        axisMax = double.MinValue;
                        minAuto = false;
                        maxAuto = false;
                    }
                    for (int i = 0; i < xtmpSelItems[0].Count; i++)
                    {
                        LineChart.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries();
                        LineChart.ChartGroups.Group0.ChartData.SeriesList[topXIndex].Label = (string)xtmpSelItems[0][i];
                        SetLineAttributs(0, topXIndex, accuCounter);
                        lineSelect.Items.Add("Line " + (accuCounter + 1).ToString() + (string)xtmpSelItems[0][i]);
                        LineChart.ToolTip.Enabled = true;
                        LineChart.ChartGroups.Group0.ChartData.SeriesList[topXIndex].TooltipText = "{#YVAL}";
                        topXIndex++;
                        accuCounter++;
                    }
                    //
                    // *************** build item identifiers
                    //
                    itemIdArr = new Opc.ItemIdentifier[xtmpSelItems[0].Count];
                    foreach (string itemString in xtmpSelItems[0])
                    {
                        itemIdArr[j] = new Opc.ItemIdentifier(itemString);
                        j++;
                    }
            
                    //
                    // get com types !
                    //
                    itemPropCollArr = server.GetProperties(itemIdArr,
                                                    new Opc.Da.PropertyID[]{ Opc.Da.Property.LOWEU, 
                                                                             Opc.Da.Property.HIGHEU,
                                                                             Opc.Da.Property.HISGROUP,
                                                                             Opc.Da.Property.DATATYPE},
                                                    true);


                    if (itemPropCollArr.Length > 0)
                    {
                        // Rewinds the index to the first series added in this call, so topXIndex +
                        // i is the series of item i.
                        topXIndex = topXIndex - xtmpSelItems[0].Count;
                        for (int i = 0; i < itemPropCollArr.Length && i < xtmpSelItems[0].Count; i++)
                        {
                            if (itemPropCollArr[i].Count > 0)
                            {
                                if (itemPropCollArr[i].ResultID.Succeeded())
                                {
                                    //
                                    // for each selected item
                                    // 
                                    foreach (string itemS in xtmpSelItems[0])
                                    {
                                        // 
                                        // find date of item
                                        //
                                        if (itemS == itemIdArr[i].ItemName)
                                        {
                                            // min
                                            if (itemPropCollArr[i][0].Value != null &&
                                                itemPropCollArr[i][0].ResultID == Opc.ResultID.S_OK)
                                            {
                                                // The value must be a boxed double. Any other type
                                                // makes this cast throw, which ends the method in
                                                // the catch block at the end.
                                                double tempHMin = ((double)itemPropCollArr[i][0].Value);
                                                // The range widens only. A current minimum of 0 and
                                                // a LOWEU of -10 give -10, while a LOWEU of 5 leaves
                                                // 0.
                                                axisMin = tempHMin < axisMin ? tempHMin : axisMin;
                                            }
                                            // max
                                            if (itemPropCollArr[i][1].Value != null &&
                                                itemPropCollArr[i][1].ResultID == Opc.ResultID.S_OK)
                                            {
                                                double tempHMax = ((double)itemPropCollArr[i][1].Value);
                                                axisMax = tempHMax > axisMax ? tempHMax : axisMax;
                                            }
											// history group
											if (itemPropCollArr[i][2].Value != null &&
												itemPropCollArr[i][2].ResultID == Opc.ResultID.S_OK)
											{
												string hisGroupNameS = ((string)itemPropCollArr[i][2].Value);
                                                if (!string.IsNullOrEmpty(hisGroupNameS))
                                                {
                                                    if (!this.m_HisGroupNameArr.Contains(hisGroupNameS.Trim()))
                                                        m_HisGroupNameArr.Add(hisGroupNameS.Trim());
                                                }
											}
                                            // com type
                                            if (itemPropCollArr[i][3].Value != null &&
                                                itemPropCollArr[i][3].ResultID == Opc.ResultID.S_OK)
                                            {
                                                LineChart.ChartGroups.Group0.ChartData.SeriesList[topXIndex + i].Tag = 
                                                    itemPropCollArr[i][3].Value;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // If no item supplied a bound, the axis falls back to 0 to 100 with automatic
                    // scaling for the missing end.
                    if (axisMin == double.MaxValue)
                    {
                        axisMin = 0.0;
                        minAuto = true;
                    }
                    if (axisMax == double.MinValue)
                    {
                        axisMax = 100.0;
                        maxAuto = true;
                    }
                    LineChart.ChartArea.AxisY.Min = axisMin;
                    LineChart.ChartArea.AxisY.Max = axisMax;
                    LineChart.ChartArea.AxisY.AutoMin = minAuto;
                    LineChart.ChartArea.AxisY.AutoMax = maxAuto;
                    LineChart.ChartArea.AxisY.Visible = true;
                }

                //
                // bottom add to different scaling => bottom axis enabled
                //
                if (xtmpSelItems.Length > 1)
                {
                    if (xtmpSelItems[1].Count > 0)
                    {
                        //
                        // set axis mins and maxs
                        // 
                        if (LineChart.ChartArea.AxisY2.Visible == true)
                        {
                            axisMin = LineChart.ChartArea.AxisY2.Min;
                            axisMax = LineChart.ChartArea.AxisY2.Max;
                            minAuto = LineChart.ChartArea.AxisY2.AutoMin;
                            maxAuto = LineChart.ChartArea.AxisY2.AutoMax;
                        }
                        else
                        {
                            axisMin = double.MaxValue;
                            axisMax = double.MinValue;
                            minAuto = false;
                            maxAuto = false;
                        }
                        for (int i = 0; i < xtmpSelItems[1].Count; i++)
                        {
                            LineChart.ChartGroups.Group1.ChartData.SeriesList.AddNewSeries();
                            LineChart.ChartGroups.Group1.ChartData.SeriesList[bottomIndex].Label = (string)xtmpSelItems[1][i];
                            SetLineAttributs(1, bottomIndex, accuCounter);
                            lineSelect.Items.Add("Line " + (accuCounter + 1).ToString() + (string)xtmpSelItems[1][i]);
                            LineChart.ToolTip.Enabled = true;
                            LineChart.ChartGroups.Group1.ChartData.SeriesList[bottomIndex].TooltipText = "{#YVAL}";
                            bottomIndex++;
                            accuCounter++;
                        }
                        //
                        // *************** build item identifiers
                        //
                        itemIdArr = new Opc.ItemIdentifier[xtmpSelItems[1].Count];
                        j = 0;
                        foreach (string itemString in xtmpSelItems[1])
                        {
                            itemIdArr[j] = new Opc.ItemIdentifier(itemString);
                            j++;
                        }

                        //
                        // get com types !
                        //
                        itemPropCollArr = server.GetProperties(itemIdArr,
                                                        new Opc.Da.PropertyID[]{
                                                      Opc.Da.Property.LOWEU, 
                                                      Opc.Da.Property.HIGHEU,
                                                      Opc.Da.Property.HISGROUP,
                                                      Opc.Da.Property.DATATYPE},
                                                        true);

                        if (itemPropCollArr.Length > 0)
                        {
                            // The same rewind as for the top group: bottomIndex + i addresses the
                            // Group1 series of item i.
                            bottomIndex = bottomIndex - xtmpSelItems[1].Count;
                            for (int i = 0; i < itemPropCollArr.Length && i < xtmpSelItems[1].Count; i++)
                            {
                                if (itemPropCollArr[i].Count > 0)
                                {
                                    if (itemPropCollArr[i].ResultID.Succeeded())
                                    {
                                        //
                                        // for each selected item
                                        // 
                                        foreach (string itemS in xtmpSelItems[1])
                                        {
                                            // 
                                            // find date of item
                                            //
                                            if (itemS == itemIdArr[i].ItemName)
                                            {
                                                // min
                                                if (itemPropCollArr[i][0].Value != null &&
                                                    itemPropCollArr[i][0].ResultID == Opc.ResultID.S_OK)
                                                {
                                                    double tempHMin = ((double)itemPropCollArr[i][0].Value);
                                                    axisMin = tempHMin < axisMin ? tempHMin : axisMin;
                                                }
                                                // max
                                                if (itemPropCollArr[i][1].Value != null &&
                                                    itemPropCollArr[i][1].ResultID == Opc.ResultID.S_OK)
                                                {
                                                    double tempHMax = ((double)itemPropCollArr[i][1].Value);
                                                    axisMax = tempHMax > axisMax ? tempHMax : axisMax;
                                                }
												// history group
												if (itemPropCollArr[i][2].Value != null &&
													itemPropCollArr[i][2].ResultID == Opc.ResultID.S_OK)
												{
													string hisGroupNameS = ((string)itemPropCollArr[i][2].Value);
                                                    if (!string.IsNullOrEmpty(hisGroupNameS))
                                                    { 
                                                        if (!this.m_HisGroupNameArr.Contains(hisGroupNameS.Trim()))
                                                            m_HisGroupNameArr.Add(hisGroupNameS.Trim());
                                                    }
												}
                                                // com type
                                                if (itemPropCollArr[i][3].Value != null &&
                                                    itemPropCollArr[i][3].ResultID == Opc.ResultID.S_OK)
                                                {
                                                    LineChart.ChartGroups.Group1.ChartData.SeriesList[bottomIndex + i].Tag =
                                                        itemPropCollArr[i][3].Value;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            if (axisMin == double.MaxValue)
                            {
                                axisMin = 0.0;
                                minAuto = true;
                            }
                            if (axisMax == double.MinValue)
                            {
                                axisMax = 100.0;
                                maxAuto = true;
                            }
                        }
                        LineChart.ChartArea.AxisY2.Min = axisMin;
                        LineChart.ChartArea.AxisY2.Max = axisMax;
                        LineChart.ChartArea.AxisY2.AutoMin = minAuto;
                        LineChart.ChartArea.AxisY2.AutoMax = maxAuto;
                        LineChart.ChartArea.AxisY2.Visible = true;
                    }
                }

                if (!string.IsNullOrEmpty(m_HeaderText))
                {
                    LineChart.Header.Visible = true;
                    LineChart.Header.Text = m_HeaderText;
                }

                // The channel array is sized from the m_SelectedItems field, not from the
                // parameter. For 3 top and 2 bottom items it gets 5 entries, which HISUTIL then
                // initializes in place.
                this.m_rChannels = new REDUCTIONCHANNEL[m_SelectedItems[0].Count + m_SelectedItems[1].Count];
                TordeVel.HISUTIL.InitReductionChannels(ref this.m_rChannels);
            }
            catch (Exception exc)
            {
                // The error is logged and shown. Series added before the exception stay in the
                // chart, and the button the user picks is not evaluated.
                DebugInfo.AddMessageToLogFile(1, "(NI-LD10) Exception: " + exc.Message);
                MessageBox.Show(exc.Message, "Exception", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Hand);
            }
        }

    }
}
