/*
 * Sets up the line-diagram form from a saved LINECHART description and builds its chart series for
 * live or historical display. SetDiagram sorts the configured items of two line groups into two
 * ArrayLists. In DiagramMode 1 it asks for a time range and passes the lists to SetHisLineDia; in
 * other modes it creates an OPC DA subscription, reports items the server rejected, calls
 * SetDiagramItems, and then copies colors, fonts, header, footer, legend, alarm zones and per-line
 * styles onto LineChart. InitDiagram scales the Y and Y2 axes from the LOWEU/HIGHEU properties of
 * the subscribed items, sets a time-based X axis, and adds one series per item to Group0 or
 * Group1, with matching entries in chartData, valueText and lineSelect. Modes 2 and 3 are routed
 * to InitDiagramXY instead, which uses the first subscription item as the X value. Both init
 * methods need m_Subscription set beforehand, and once their null checks pass they leave the
 * window maximized, even after catching and showing an exception.
 */
#define WINDOWS_NT // always for Opc.Da20

using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using System.Resources;

// Custom namespaces
using C1.Win.C1Chart;
using TordeVel;

using System.Security.Permissions;


namespace GALMEVIA
{
	/// <summary>
	/// Display values of selected items in a line diagram.
	/// </summary>
	internal partial class LineDiagramForm : System.Windows.Forms.Form
	{
        /// <summary>
        /// Restores window geometry only when the saved width and height are both positive, so a
        /// chart saved without geometry keeps the current size. It returns right after that step if
        /// neither line group has any lines.
        /// </summary>
        internal void SetDiagram(Opc.Da.Server Server, LINECHART Chart, System.Collections.Hashtable pids)
        {
            // Both entries start as null; the branches below give them empty lists before anything
            // is added.
            System.Collections.ArrayList[] selectedItems = new System.Collections.ArrayList[2];

            try
            {
                if (Chart.Width > 0 && Chart.Height > 0)
                {
                    this.WindowState = Chart.WindowState;
                    this.Left        = Chart.Left;
                    this.Top         = Chart.Top;
                    this.Height      = Chart.Height;
                    this.Width       = Chart.Width;
                }

                // Both non-returning branches build the same two empty lists. The else branch
                // returns when both groups are null or empty, which leaves the series and
                // subscription untouched.
                if (Chart.LinesGrp0 != null && Chart.LinesGrp0.Length > 0 && Chart.LinesGrp1 != null && Chart.LinesGrp1.Length > 0)
                {
                    selectedItems = new System.Collections.ArrayList[2];
                    selectedItems[0] = new System.Collections.ArrayList();
                    selectedItems[1] = new System.Collections.ArrayList();
                }
                else if ((Chart.LinesGrp0 != null && Chart.LinesGrp0.Length > 0) || (Chart.LinesGrp1 != null && Chart.LinesGrp1.Length > 0))
                {
                    selectedItems = new System.Collections.ArrayList[2];
                    selectedItems[0] = new System.Collections.ArrayList();
                    selectedItems[1] = new System.Collections.ArrayList();
                }
                else
                    return;

                // In XY modes the X item is added to list 0 before any group 0 line. InitDiagramXY
                // later reads the first subscription item as X and skips the first entry of list 0
                // when creating series.
                if (Chart.DiagramMode > 1 && Chart.xItem != null && Chart.xItem.Trim() != "")
                {
                    Opc.ItemIdentifier itemXIdentifier = new Opc.ItemIdentifier();
                    itemXIdentifier.ItemName   = Chart.xItem;
                    itemXIdentifier.ItemPath   = null;
                    // The client handle is the hash of the item name, so two lines configured with
                    // the same item ID get equal handles.
                    itemXIdentifier.ClientHandle = Chart.xItem.GetHashCode();
                    selectedItems[0].Add(itemXIdentifier);
                }

                // Stays 0 unless group 0 has at least one line, so group 1 items fall back into
                // list 0. Example: LinesGrp0 empty and LinesGrp1 with three lines puts all three
                // into selectedItems[0], which is drawn on Group0 and the Y axis.
                int MaxSelectedArrayIndex = 0;

                //Add items of line group 0 to array
                if (Chart.LinesGrp0 != null)
                {
                    for (int i=0; i<Chart.LinesGrp0.Length;++i)
                    {
                        if (Chart.DiagramMode == 1)
                        {
                            // In historical mode the lists hold plain item ID strings instead of
                            // ItemIdentifier objects; this is the form SetHisLineDia receives.
                            selectedItems[0].Add(Chart.LinesGrp0[i].ItemID);
                        }
                        else
                        {
                            Opc.ItemIdentifier itemIdentifier = new Opc.ItemIdentifier();
                            itemIdentifier.ItemName   = Chart.LinesGrp0[i].ItemID;
                            itemIdentifier.ItemPath   = null;
                            itemIdentifier.ClientHandle = Chart.LinesGrp0[i].ItemID.GetHashCode();
                            selectedItems[0].Add(itemIdentifier);
                        }
                        // Set inside the loop, so it only changes when the loop runs at least
                        // once.
                        MaxSelectedArrayIndex = 1;
                    }
                }
                //Add items of line group 1 to array
                if (Chart.LinesGrp1 != null)
                {
                    for (int i=0; i<Chart.LinesGrp1.Length;++i)
                    {
                        if (Chart.DiagramMode == 1)
                        {
                            selectedItems[MaxSelectedArrayIndex].Add(Chart.LinesGrp1[i].ItemID);
                        }
                        else
                        {
                            Opc.ItemIdentifier itemIdentifier = new Opc.ItemIdentifier();
                            itemIdentifier.ItemName   = Chart.LinesGrp1[i].ItemID;
                            itemIdentifier.ItemPath   = null;
                            itemIdentifier.ClientHandle = Chart.LinesGrp1[i].ItemID.GetHashCode();
                            selectedItems[MaxSelectedArrayIndex].Add(itemIdentifier);
                        }
                    }
                }
                    ((CollectionBase) LineChart.ChartGroups.Group0.ChartData.SeriesList).Clear();
                    ((CollectionBase) LineChart.ChartGroups.Group1.ChartData.SeriesList).Clear();
                    // Clearing both series lists and setting Hole to float.MaxValue means only
                    // points equal to float.MaxValue are drawn as gaps in the new series.
                    LineChart.ChartGroups.Group0.ChartData.Hole = float.MaxValue;
                    LineChart.ChartGroups.Group1.ChartData.Hole = float.MaxValue;
                
                if (Chart.DiagramMode == 1)
                {
                    // The default range ends now and starts DisplayIntv seconds earlier. For
                    // example, DisplayIntv 3600 offers the last hour.
                    NewHisDateTime DateTimeForm = new NewHisDateTime(m_Res,m_CultureString);
                    DateTime EndTime = System.DateTime.Now;
                    TimeSpan span    = new System.TimeSpan(0, 0, Chart.DisplayIntv);
                    DateTime StartTime = EndTime.Subtract(span);
                    bool ok = DateTimeForm.ShowDialog(ref StartTime, ref EndTime);
                    // If the dialog is not confirmed, the range is rebuilt from a fresh Now, so
                    // any edits made in the dialog are dropped.
                    if (!ok)
                    {
                        EndTime   = System.DateTime.Now;
                        span      = new System.TimeSpan(0, 0, Chart.DisplayIntv);
                        StartTime = EndTime.Subtract(span);
                    }
                    SetHisLineDia(selectedItems, StartTime, EndTime, Chart.HisGroup, pids, Server, -1, 5000);
                }
                else
                {
                    //Create subscription for line diagramm with index 1 and without regard to existing subscription
                    Opc.Da.Subscription newSubscription = OPCUTILS.CreateSubscription(Server, Chart.Refresh, selectedItems, false, null);
                    // With no subscription, nothing further is set, and the chart stays with the
                    // empty series cleared above.
                    if (newSubscription != null)
                    {
                        Opc.Da.ItemResult[] result = OPCUTILS.AddItemsToSubscription(newSubscription, selectedItems);
                        // Each rejected item is logged and shown in its own modal box, so several
                        // failures mean several boxes in a row.
                        for (int i=0; i < result.Length; i++)
                        {
                            if(result[i].ResultID != Opc.ResultID.S_OK)
                            {
                                string errorMessage = ((Opc.ItemIdentifier)result[i]).ItemName + " : " + OPCUTILS.GetErrorText(result[i].ResultID, newSubscription);
                                DebugInfo.AddMessageToLogFile(1,errorMessage);
                                MessageBox.Show(errorMessage, m_Res.GetString("ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                        // Chart styling is applied only when the server accepted at least one
                        // item.
                        if (newSubscription.Items != null && newSubscription.Items.Length > 0)
                        {
                            SetDiagramItems(newSubscription, selectedItems, Chart.DisplayIntv, Chart.DiagramMode);

                            LineChart.BackColor                     = Chart.ChartBackColor;
                            LineChart.BorderStyle                   = Chart.ChartBorder;
                            LineChart.ChartArea.PlotArea.BackColor  = Chart.PlotBackcolor;

                            // The four flags combine into one FontStyle; Regular is zero, so any
                            // set flag replaces it.
                            FontStyle fs = FontStyle.Regular;
							if(Chart.Bold)      fs |= FontStyle.Bold;
                            if(Chart.Italic)    fs |= FontStyle.Italic;
                            if(Chart.Strikeout) fs |= FontStyle.Strikeout;
                            if(Chart.Underline) fs |= FontStyle.Underline;
                            LineChart.Font = new Font(Chart.FontName, Chart.FontSize, fs, Chart.FontUnit, Chart.GdiCharset, Chart.GdiVerticalFont);

                            LineChart.Footer.Compass    = Chart.FooterPosition;
                            LineChart.Footer.Visible    = Chart.FooterVisible;
                            LineChart.Footer.Text       = Chart.Footertext;

                            LineChart.Header.Compass    = Chart.HeaderPosition;
                            LineChart.Header.Visible    = Chart.HeaderVisible;
                            LineChart.Header.Text       = Chart.Headertext;

                            LineChart.Legend.Compass    = Chart.LegendPosition;
                            LineChart.Legend.Visible    = Chart.LegendVisible;

                            // Set the alarm zones of this chart
                            AlarmZonesCollection   az = LineChart.ChartArea.PlotArea.AlarmZones;
                            
                            // Zones are mapped by position: 0 LoLo, 1 Lo, 2 Hi, 3 HiHi. Zones
                            // beyond az.Count are skipped. SetZoneIndex must come before
                            // PolygonFile because it selects which zone of m_AlarmProperty
                            // receives the file name.
                            if (az.Count > 0)
                            {
                                az[0].Visible                = Chart.LoLoAlarmZoneVisible;
                                az[0].BackColor              = Chart.LoLoAlarmZoneColor;
                                az[0].Shape                  = Chart.LoLoAlarmZoneShape;
                                az[0].PolygonData.PolygonSource = Chart.LoLoAlarmZoneSource;
                                az[0].PolygonData.SeriesIndex   = Chart.LoLoAlarmZoneLineIndex;
                                m_AlarmProperty.SetZoneIndex(0);
                                m_AlarmProperty.PolygonFile = Chart.LoLoAlarmZonePolygonFile;
                            }

                            if (az.Count > 1)
                            {
                                az[1].Visible                = Chart.LoAlarmZoneVisible;
                                az[1].BackColor              = Chart.LoAlarmZoneColor;
                                az[1].Shape                  = Chart.LoAlarmZoneShape;
                                az[1].PolygonData.PolygonSource = Chart.LoAlarmZoneSource;
                                az[1].PolygonData.SeriesIndex   = Chart.LoAlarmZoneLineIndex;
                                m_AlarmProperty.SetZoneIndex(1);
                                m_AlarmProperty.PolygonFile = Chart.LoAlarmZonePolygonFile;
                            }

                            if (az.Count > 2)
                            {
                                az[2].Visible                = Chart.HiAlarmZoneVisible;
                                az[2].BackColor              = Chart.HiAlarmZoneColor;
                                az[2].Shape                  = Chart.HiAlarmZoneShape;
                                az[2].PolygonData.PolygonSource = Chart.HiAlarmZoneSource;
                                az[2].PolygonData.SeriesIndex   = Chart.HiAlarmZoneLineIndex;
                                m_AlarmProperty.SetZoneIndex(2);
                                m_AlarmProperty.PolygonFile = Chart.HiAlarmZonePolygonFile;
                            }

                            if (az.Count > 3)
                            {
                                az[3].Visible                = Chart.HiHiAlarmZoneVisible;
                                az[3].BackColor              = Chart.HiHiAlarmZoneColor;
                                az[3].Shape                  = Chart.HiHiAlarmZoneShape;
                                az[3].PolygonData.PolygonSource = Chart.HiHiAlarmZoneSource;
                                az[3].PolygonData.SeriesIndex   = Chart.HiHiAlarmZoneLineIndex;
                                m_AlarmProperty.SetZoneIndex(3);
                                m_AlarmProperty.PolygonFile = Chart.HiHiAlarmZonePolygonFile;
                            }

                            #region Line Attributs
                            if (Chart.LinesGrp0 != null)
                            {
                                // Pairs series i of Group0 with LinesGrp0[i] and stops at the
                                // shorter of the two. Extra configured lines or extra series keep
                                // their current style.
                                for (int i=0; i<LineChart.ChartGroups.Group0.ChartData.SeriesList.Count && i<Chart.LinesGrp0.Length;i++)
                                {
                                    LineChart.ChartGroups.Group0.ChartData.SeriesList[i].LineStyle.Color      =  Chart.LinesGrp0[i].LineColor;
                                    LineChart.ChartGroups.Group0.ChartData.SeriesList[i].LineStyle.Pattern    =  Chart.LinesGrp0[i].LinePattern;
                                    LineChart.ChartGroups.Group0.ChartData.SeriesList[i].LineStyle.Thickness  =  Chart.LinesGrp0[i].LineThickness;
                                    LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.Color    =  Chart.LinesGrp0[i].SymbolColor;
                                    LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.Shape    =  Chart.LinesGrp0[i].SymbolShape;
                                    LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.Size     =  Chart.LinesGrp0[i].SymbolSize;
                                    // With an outline, the symbol gets a 1-wide black border.
                                    // Without one, the width is 0 and the outline color matches
                                    // the symbol color.
                                    if (Chart.LinesGrp0[i].SymbolOutline)
                                    {
                                        LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.OutlineWidth = 1;
                                        LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.OutlineColor = Color.Black;
                                    }
                                    else
                                    {
                                        LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.OutlineWidth = 0;
                                        LineChart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.OutlineColor = Chart.LinesGrp0[i].SymbolColor;
                                    }

                                }
                            }
                            if (Chart.LinesGrp1 != null)
                            {
                                // Same pairing for Group1 and LinesGrp1; series beyond
                                // LinesGrp1.Length keep their current style.
                                for (int i=0; i<LineChart.ChartGroups.Group1.ChartData.SeriesList.Count && i<Chart.LinesGrp1.Length;i++)
                                {
                                    LineChart.ChartGroups.Group1.ChartData.SeriesList[i].LineStyle.Color     =  Chart.LinesGrp1[i].LineColor;
                                    LineChart.ChartGroups.Group1.ChartData.SeriesList[i].LineStyle.Pattern   =  Chart.LinesGrp1[i].LinePattern;
                                    LineChart.ChartGroups.Group1.ChartData.SeriesList[i].LineStyle.Thickness =  Chart.LinesGrp1[i].LineThickness;
                                    LineChart.ChartGroups.Group1.ChartData.SeriesList[i].SymbolStyle.Color   =  Chart.LinesGrp1[i].SymbolColor;
                                    LineChart.ChartGroups.Group1.ChartData.SeriesList[i].SymbolStyle.Shape   =  Chart.LinesGrp1[i].SymbolShape;
                                    LineChart.ChartGroups.Group1.ChartData.SeriesList[i].SymbolStyle.Size    =  Chart.LinesGrp1[i].SymbolSize;
                                    if (Chart.LinesGrp1[i].SymbolOutline)
                                    {
                                        LineChart.ChartGroups.Group1.ChartData.SeriesList[i].SymbolStyle.OutlineWidth = 1;
                                        LineChart.ChartGroups.Group1.ChartData.SeriesList[i].SymbolStyle.OutlineColor = Color.Black;
                                    }
                                    else
                                    {
                                        LineChart.ChartGroups.Group1.ChartData.SeriesList[i].SymbolStyle.OutlineWidth = 0;
                                        LineChart.ChartGroups.Group1.ChartData.SeriesList[i].SymbolStyle.OutlineColor = Chart.LinesGrp1[i].SymbolColor;
                                    }
                                }
                            }
                            #endregion
                        }
                    }
                }
            }
            catch(Exception exept)
            {
                // Any failure above lands here; it is tagged NI-LD1 in the log, and the chosen
                // button of the AbortRetryIgnore box is not read.
                DebugInfo.AddMessageToLogFile(1,"(NI-LD1) Exception: " + exept.Message);
                MessageBox.Show(exept.Message, "Exception", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
            }
        }

		/// <summary>
		/// Returns the polygon file of the zone only when SetZoneIndex reports the requested index
		/// as selected; otherwise it returns an empty string. It leaves that zone selected in
		/// m_AlarmProperty.
		/// </summary>
		internal string GetNameOfPolygonFile(int ZoneIndex)
		{
			if (m_AlarmProperty.SetZoneIndex(ZoneIndex) == ZoneIndex)
				return m_AlarmProperty.PolygonFile;
			return "";
		}

		/// <summary>
		/// nDisplayTime is the width of the time axis in seconds. selectedItems[0] feeds Group0 and
		/// the Y axis, and selectedItems[1] feeds Group1 and the Y2 axis.
		/// </summary>
		private void InitDiagram(System.Collections.ArrayList[] selectedItems, int nDisplayTime)
		{
			if (m_Subscription == null)
				return;

			if (selectedItems == null || selectedItems.Length < 1)
				return;
			try
			{
				int chartDataIndex       = 0;

				// The ResetLineMI menu entry is shown only for the XY modes and hidden for
				// time-based charts.
				if (m_DiagramMode == 2 || m_DiagramMode == 3)
				{
					ResetLineMI.Visible = true;
					InitDiagramXY(selectedItems);
					return;
				}
				
				ResetLineMI.Visible = false;

				Opc.Da.Server server = m_Subscription.Server;
				Opc.Da.ItemPropertyCollection[] propertyCollection = null;
				// Asks the server for LOWEU and HIGHEU, in that order, for every subscribed item.
				// The loops below rely on index 0 being LOWEU and index 1 being HIGHEU.
				propertyCollection = server.GetProperties(m_Subscription.Items, new Opc.Da.PropertyID[2]{Opc.Da.Property.LOWEU,Opc.Da.Property.HIGHEU}, true);

				// Sentinels: any real limit replaces them, and an unchanged value later means no
				// item supplied that limit.
				double currMinY=double.MaxValue;
				double currMaxY=double.MinValue;
				bool autoMinY=false;
				bool autoMaxY=false;

				LineChart.ChartArea.AxisY.Visible=false;
				LineChart.ChartArea.AxisY2.Visible=false;
				// X values are OLE Automation dates running from now to now plus nDisplayTime
				// seconds; with nDisplayTime 600, the axis covers the next ten minutes.
				LineChart.ChartArea.AxisX.AnnoFormat = C1.Win.C1Chart.FormatEnum.MilliTime;
				double currMinX = System.DateTime.Now.ToOADate();
				double currMaxX = System.DateTime.Now.AddSeconds(nDisplayTime).ToOADate();
				LineChart.ChartArea.AxisX.Min = currMinX;
				LineChart.ChartArea.AxisX.Max = currMaxX;

				if (selectedItems[0].Count > 0)
				{
					if(propertyCollection.Length > 0)
					{
						TordeVel.Global.CheckProperties(propertyCollection, m_Subscription);

						// Property entry i is matched to subscription item i by position, then to
						// group 0 by item name. The axis takes the lowest LOWEU and the highest
						// HIGHEU. Example: limits 0..50 and -10..200 give a Y range of -10..200.
						for (int i=0; i<propertyCollection.Length && i<m_Subscription.Items.Length; i++)
						{
							if (((ArrayList)propertyCollection[i]).Count > 0 && propertyCollection[i].ResultID.Succeeded())
							{
								foreach (Opc.ItemIdentifier iitem in (ArrayList)selectedItems[0])
								{
									if (m_Subscription.Items[i].ItemName == iitem.ItemName)
									{
										if (propertyCollection[i][0].Value != null && propertyCollection[i][0].ResultID == Opc.ResultID.S_OK)
										{
											double val = (double) propertyCollection[i][0].Value;
											currMinY = (val < currMinY) ? val:currMinY;
										}

										if (propertyCollection[i][1].Value != null && propertyCollection[i][1].ResultID == Opc.ResultID.S_OK)
										{
											double val = (double) propertyCollection[i][1].Value;
											currMaxY = (val > currMaxY) ? val:currMaxY;
										}
									}
								}
							}
						} 
						// Each missing limit gets a default and switches that axis end to
						// automatic scaling. Example: only HIGHEU 50 found gives min 0 (auto) and
						// max 50 (fixed).
						if (currMinY == double.MaxValue)
						{	
							currMinY = 0.0;
							autoMinY = true;
						}
						if (currMaxY == double.MinValue)
						{	
							currMaxY = 100.0;
							autoMaxY = true;
						}
					}
					LineChart.ChartArea.AxisY.Min = currMinY;
					LineChart.ChartArea.AxisY.Max = currMaxY;
					LineChart.ChartArea.AxisY.AutoMin = autoMinY;
					LineChart.ChartArea.AxisY.AutoMax = autoMaxY;
					LineChart.ChartArea.AxisY.Visible=true;
				}


				{
					// Y2 is scaled only from group 1 items with the same rules; with no group 1
					// items it stays hidden as set above.
					if(propertyCollection.Length > 0 && selectedItems.Length > 1 && selectedItems[1].Count > 0)
					{
						currMinY = double.MaxValue;
						currMaxY = double.MinValue;
						autoMinY = false;
						autoMaxY = false;
						for (int i=0; i<propertyCollection.Length && i<m_Subscription.Items.Length; i++)
						{
							if (((ArrayList)propertyCollection[i]).Count > 0 && propertyCollection[i].ResultID.Succeeded())
							{
								foreach (Opc.ItemIdentifier iitem in (ArrayList)selectedItems[1])
								{
									if (m_Subscription.Items[i].ItemName == iitem.ItemName)
									{
										if (propertyCollection[i][0].Value != null && propertyCollection[i][0].ResultID == Opc.ResultID.S_OK)
										{
											double val = (double) propertyCollection[i][0].Value;
											currMinY = (val < currMinY) ? val:currMinY;
										}
										if (propertyCollection[i][1].Value != null && propertyCollection[i][1].ResultID == Opc.ResultID.S_OK)
										{
											double val = (double) propertyCollection[i][1].Value;
											currMaxY = (val > currMaxY) ? val:currMaxY;
										}
									}
								}
							}
						}

						if (currMinY == double.MaxValue)
						{	
							currMinY = 0.0;
							autoMinY = true;
						}
						if (currMaxY == double.MinValue)
						{	
							currMaxY = 100.0;
							autoMaxY = true;
						}
						LineChart.ChartArea.AxisY2.Min = currMinY;
						LineChart.ChartArea.AxisY2.Max = currMaxY;
						LineChart.ChartArea.AxisY2.AutoMin = autoMinY;
						LineChart.ChartArea.AxisY2.AutoMax = autoMaxY;
						LineChart.ChartArea.AxisY2.Visible = true;
					}

					SetChartParameters();

					((CollectionBase) LineChart.ChartGroups.Group0.ChartData.SeriesList).Clear();
					((CollectionBase) LineChart.ChartGroups.Group1.ChartData.SeriesList).Clear();
					LineChart.ChartGroups.Group0.ChartData.Hole = float.MaxValue;
					LineChart.ChartGroups.Group1.ChartData.Hole = float.MaxValue;

					// The longest item name sets the padding width, so names in valueText and
					// lineSelect line up in columns.
					m_maxChar = GetMaxCharacter(selectedItems);

					lineSelect.Items.Clear();

					LineChart.ChartArea.AxisX.AnnoMethod = C1.Win.C1Chart.AnnotationMethodEnum.Mixed;
					// Adds a movable marker on the X axis, starting at its left edge. Moving it is
					// reported to ValueLabelChangedHandler.
					C1.Win.C1Chart.ValueLabel timeBar = LineChart.ChartArea.AxisX.ValueLabels.AddNewLabel();
					timeBar.Appearance   = C1.Win.C1Chart.ValueLabelAppearanceEnum.TriangleMarker;
					timeBar.Color        = System.Drawing.Color.Olive;
					timeBar.GridLine     = true;
					timeBar.Moveable     = true;
					timeBar.NumericValue = LineChart.ChartArea.AxisX.Min;
					timeBar.ValueChanged += new System.EventHandler(this.ValueLabelChangedHandler);
					timeBar.MarkerSize   = 8;

					{
						string addAttribute = null;
						if (selectedItems.Length > 0 && selectedItems[0].Count > 0)
						{
							short i=0;
							foreach (Opc.ItemIdentifier iitem in (ArrayList)selectedItems[0])
							{
								chartData.Add(LineChart.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries());
								LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Label = iitem.ItemName;

								// chartData, valueText and lineSelect receive one entry per series
								// in the same order, keeping them parallel by chartDataIndex.
								SetLineAttributs(0, i, chartDataIndex);
								addAttribute = iitem.ItemName.PadRight(m_maxChar);
								// A row of dashes is shown in place of a value until values are
								// written into valueText.
								valueText.Add(addAttribute + " = --------  ");
								lineSelect.Items.Add("Line " + (chartDataIndex + 1) + "(" + addAttribute + ")");
								i++;
								chartDataIndex++;
							}
						}

						{
							if (selectedItems.Length > 1 && selectedItems[1].Count > 0)
							{
								short i=0;
								foreach (Opc.ItemIdentifier iitem in (ArrayList)selectedItems[1])
								{
									chartData.Add(LineChart.ChartGroups.Group1.ChartData.SeriesList.AddNewSeries());
									LineChart.ChartGroups.Group1.ChartData.SeriesList[i].Label = iitem.ItemName;

									SetLineAttributs(1, i, chartDataIndex);
									addAttribute = iitem.ItemName.PadRight(m_maxChar);
									valueText.Add(addAttribute + " = -------- ");
									lineSelect.Items.Add("Line " + (chartDataIndex + 1) + "(" + addAttribute + ")");
									i++;
									chartDataIndex++;
								}
							}
							// Runs once after the series of both groups exist.
							doRefresh();
						}
					}
				}
			}
			catch(Exception exept)
			{
				DebugInfo.AddMessageToLogFile(1,"(NI-LD3) Exception: " + exept.Message);
				MessageBox.Show(exept.Message, "Exception", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
			}

			// Reached after normal completion and after a caught exception, but not on the early
			// returns above.
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
		}


		/// <summary>
		/// Expects at least two subscription items: the first supplies the X coordinate and the
		/// second the Y coordinate. Every further item of list 0 and each item of list 1 also gets
		/// a series.
		/// </summary>
		private void InitDiagramXY(System.Collections.ArrayList[] selectedItems)
		{

			if (m_Subscription == null)
				return;

			if (selectedItems == null || selectedItems.Length < 1)
				return;
			try
			{
				int chartDataIndex       = 0;
				m_X_Item = m_Subscription.Items[0].ItemName;
				m_Y_Item = m_Subscription.Items[1].ItemName;
				// Both last values start at 0 for the XY curve.
				m_LastXResult = new Opc.Da.ItemValueResult(m_X_Item, Opc.ResultID.S_OK);
				m_LastXResult.Value = (double) 0;
				m_LastYResult = new Opc.Da.ItemValueResult(m_Y_Item, Opc.ResultID.S_OK);
				m_LastYResult.Value = (double) 0;
				
				Opc.Da.Server server = m_Subscription.Server;
				Opc.Da.ItemPropertyCollection[] propertyCollection = null;
				propertyCollection = server.GetProperties(m_Subscription.Items, new Opc.Da.PropertyID[2]{Opc.Da.Property.LOWEU,Opc.Da.Property.HIGHEU}, true);

				#region Get min max values for y axis
				double currMinY=double.MaxValue;
				double currMaxY=double.MinValue;
				double currMinX=0;
				double currMaxX=100;
				// Item 0 sets the X range directly from its LOWEU/HIGHEU, with no null check.
				// Every other item widens the shared Y range. Unlike InitDiagram, the result must
				// equal S_OK exactly rather than merely succeed.
				if(propertyCollection.Length > 0)
				{
					TordeVel.Global.CheckProperties(propertyCollection, m_Subscription);
					for (int i=0; i<propertyCollection.Length && i<m_Subscription.Items.Length; i++)
					{
						if (((ArrayList)propertyCollection[i]).Count > 0 && propertyCollection[i].ResultID == Opc.ResultID.S_OK)
						{
							if (i>0)
							{
								if (propertyCollection[i][0].Value != null && propertyCollection[i][0].ResultID == Opc.ResultID.S_OK)
								{
									double val = (double) propertyCollection[i][0].Value;
									currMinY = (val < currMinY) ? val:currMinY;
								}
								if (propertyCollection[i][1].Value != null && propertyCollection[i][1].ResultID == Opc.ResultID.S_OK)
								{
									double val = (double) propertyCollection[i][1].Value;
									currMaxY = (val > currMaxY) ? val:currMaxY;
								}
							}
							else
							{
								// If the X item's properties did not come back with S_OK, the X
								// axis keeps the 0..100 default set above.
								currMinX = (double) propertyCollection[i][0].Value;
								currMaxX = (double) propertyCollection[i][1].Value;
							}
						}
					} 
					// The defaults 0 and 100 apply here as well, but the Y axis still gets fixed
					// ends below, not automatic ones.
					if (currMinY == double.MaxValue)
					{	
						currMinY = 0.0;
					}
					if (currMaxY == double.MinValue)
					{	
						currMaxY = 100.0;
					}
				}
				#endregion
					
				// The X axis shows the X item's numeric value in scientific format, with both ends
				// fixed.
				LineChart.ChartArea.AxisX.AnnoFormat = C1.Win.C1Chart.FormatEnum.ScientificE;
				LineChart.ChartArea.AxisX.Min = currMinX;
				LineChart.ChartArea.AxisX.Max = currMaxX;
				LineChart.ChartArea.AxisX.AutoMin = false;
				LineChart.ChartArea.AxisX.AutoMax = false;

				LineChart.ChartArea.AxisY.Min = currMinY;
				LineChart.ChartArea.AxisY.Max = currMaxY;
				LineChart.ChartArea.AxisY.AutoMin = false;
				LineChart.ChartArea.AxisY.AutoMax = false;
					
				// Y2 starts with the Y range but scales itself automatically.
				LineChart.ChartArea.AxisY2.Min = currMinY;
				LineChart.ChartArea.AxisY2.Max = currMaxY;
				LineChart.ChartArea.AxisY2.AutoMin = true;
				LineChart.ChartArea.AxisY2.AutoMax = true;

				SetChartParameters();

				((CollectionBase) LineChart.ChartGroups.Group0.ChartData.SeriesList).Clear();
				((CollectionBase) LineChart.ChartGroups.Group1.ChartData.SeriesList).Clear();
				LineChart.ChartGroups.Group0.ChartData.Hole = float.MaxValue;
				LineChart.ChartGroups.Group1.ChartData.Hole = float.MaxValue;

				m_maxChar = GetMaxCharacter(selectedItems);

				lineSelect.Items.Clear();

				LineChart.ChartArea.AxisX.AnnoMethod = C1.Win.C1Chart.AnnotationMethodEnum.Mixed;
				C1.Win.C1Chart.ValueLabel timeBar = LineChart.ChartArea.AxisX.ValueLabels.AddNewLabel();
				timeBar.Appearance   = C1.Win.C1Chart.ValueLabelAppearanceEnum.TriangleMarker;
				timeBar.Color        = System.Drawing.Color.Olive;
				timeBar.GridLine     = true;
				timeBar.Moveable     = true;
				timeBar.NumericValue = LineChart.ChartArea.AxisX.Min;
				timeBar.ValueChanged += new System.EventHandler(this.ValueLabelChangedHandler);
				timeBar.MarkerSize   = 8;

				string addAttribute = null;
				if (selectedItems.Length > 0 && selectedItems[0].Count > 0)
				{
					short i=-1;
					foreach (Opc.ItemIdentifier iitem in (ArrayList)selectedItems[0])
					{
						if (i>=0)
						{
							chartData.Add(LineChart.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries());
							LineChart.ChartGroups.Group0.ChartData.SeriesList[i].Label = iitem.ItemName;

							SetLineAttributs(0, i, chartDataIndex);
							addAttribute = iitem.ItemName.PadRight(m_maxChar);
							valueText.Add(addAttribute + " = --------  ");
							lineSelect.Items.Add("Line " + (chartDataIndex + 1) + "(" + addAttribute + ")");
						}
						i++;
						chartDataIndex++;
					}
				}

				{
					// Group 1 items get their own series and continue the shared numbering from
					// chartDataIndex.
					if (selectedItems.Length > 1 && selectedItems[1].Count > 0)
					{
						short i=0;
						foreach (Opc.ItemIdentifier iitem in (ArrayList)selectedItems[1])
						{
							chartData.Add(LineChart.ChartGroups.Group1.ChartData.SeriesList.AddNewSeries());
							LineChart.ChartGroups.Group1.ChartData.SeriesList[i].Label = iitem.ItemName;

							SetLineAttributs(1, i, chartDataIndex);
							addAttribute = iitem.ItemName.PadRight(m_maxChar);
							valueText.Add(addAttribute + " = -------- ");
							lineSelect.Items.Add("Line " + (chartDataIndex + 1) + "(" + addAttribute + ")");
							i++;
							chartDataIndex++;
						}
					}
					// Runs after all series are created, including when only list 0 was filled.
					doRefresh();
				}
			}
			catch(Exception exept)
			{
				// Failures here, including a subscription with fewer than two items, are logged
				// with the NI-LD4 tag and shown to the user.
				DebugInfo.AddMessageToLogFile(1,"(NI-LD4) Exception: " + exept.Message);
				MessageBox.Show(exept.Message, "Exception", MessageBoxButtons.AbortRetryIgnore, MessageBoxIcon.Error);
			}

			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
		}
	}
}
