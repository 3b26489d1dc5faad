/*
 * Loads historical OPC item values into the form's line chart in four ways: plain, continuous with
 * a live subscription, reduced, or XY. The SetHisLineDia overloads and SetXYHisLineDia store the
 * selected items, time span, group name and PID map in fields, set up the chart, and finish by
 * enabling HisDrawTimer. DrawLineDiagram handles one database row per call. It extracts the row's
 * historical channels and writes each value into the Group0 or Group1 series with the same label.
 * Write positions are tracked per series in m_DataCount0 and m_DataCount1, and hole points and
 * alarm step edges are added along the way. DrawLineDiagramOld does the same for a fixed column
 * layout by appending points instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Windows.Forms;
using TordeVel;
using C1.Win.C1Chart;
using Opc.Da;
using System.Collections;

namespace GALMEVIA
{
	internal partial class LineDiagramForm : Form
	{
		#region Internals
		internal string m_HisGroupName;
		/// <summary>
		/// Holds an eDiagramDisplayMode value cast to short; SetHisLineDia builds the table only
		/// when it is negative.
		/// </summary>
		internal short m_DiagramMode;
		#endregion//Internals

		#region Constants & Definitions
		private const string cInfoLabel = "FloatingInfo";
		private const float hole_value = float.MaxValue;

		#endregion//Constants & Definitions

		#region local Variables
		/// <summary>
		/// Group names for the historical query; the SetHisLineDia overloads reset it to at most
		/// one entry, while SetXYHisLineDia sets m_HisGroupName instead.
		/// </summary>
		private ArrayList m_HisGroupNameArr;
		private int m_HisGrpIndex;
		private Hashtable m_PIDs;
		private ArrayList[] m_SelectedItems;
		private TordeVel.REDUCTIONCHANNEL[] m_rChannels;
		private DataTable m_DT;
		private DataTable m_ReductionDT;
		private int m_RowCount;
		/// <summary>
		/// Doubles as the next write index into each Group0 series' X/Y arrays; DrawLineDiagram
		/// replaces the array with a zeroed one when it is shorter than the series count.
		/// </summary>
		private int[] m_DataCount0;		// number of data, add hole data if needs
		private int[] m_DataCount1;		// number of data, add hole data if needs
		private bool m_bInitDone;
		private bool m_bDataDrawn;
		private TordeVel.REDUCTIONTIME m_TimeMode;
		/// <summary>
		/// Indexed by series position within a chart group in DrawLineDiagram, so it needs an entry
		/// for each series; MakeHeaderText reads only element 0.
		/// </summary>
		private TordeVel.REDUCTIONMODE[] m_ValMode;
		private string m_HeaderText;
		/// <summary>
		/// When set, DrawLineDiagram draws a value only if the row's modifier holds every bit of
		/// the code for that series' value mode.
		/// </summary>
		private bool m_bReductionMode;	// in reduction mode 
		private AlarmPropertyClass m_AlarmProperty;
		private LineDiagramClass m_LineProperty;
		private GeneralChartPropertyClass m_ChartProperty;
		private Subscription m_Subscription;
		private Server m_Server;
		int m_maxChar;
		private PELRAVELResources m_Res;
		private MSICONFIGSTRUCT m_ConfigData;
		private ItemValueResult m_LastXResult;
		private ItemValueResult m_LastYResult;
		private double m_LastDrawnXValue;
		private double m_LastDrawnYValue;
		private bool m_bDoRead;
		private int xpixel;
		private int ypixel;
		private bool bMarker;
		#endregion//Local Variables

		#region Controls
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem ShowPropMI;
		private System.Windows.Forms.ToolStripMenuItem DontShowPropMI;
		private System.Windows.Forms.CheckedListBox lineSelect;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.RadioButton propertyGeneralRBTN;
		private System.Windows.Forms.RadioButton propertyAlarmRBTN;
		private System.Windows.Forms.RadioButton propertyLineRBTN;
		private System.Windows.Forms.Timer CheckTimer;
		private System.Windows.Forms.SplitContainer splitContainer2;
		internal C1.Win.C1FlexGrid.C1FlexGrid C1FG;
		internal C1.Win.C1Chart.C1Chart LineChart;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.ToolStripMenuItem ResetLineMI;
		private System.Windows.Forms.CheckedListBox AlarmZoneselect;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.PropertyGrid propertyGrid1;
		private System.Windows.Forms.ContextMenuStrip contextMenuTable;
		private System.Windows.Forms.ToolStripMenuItem ShowItemPropertiesMI;
		private System.Windows.Forms.ToolStripMenuItem SendSingleValueMI;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripMenuItem SendToAllValuesMI;
		private System.Windows.Forms.ToolStripMenuItem Unzoom1MI;
		private System.Windows.Forms.ToolStripMenuItem UnzoomAllMI;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
		private System.Windows.Forms.Timer HisDrawTimer;
		private System.Windows.Forms.Timer DisplayTimer;
		private System.Windows.Forms.ToolStripMenuItem AddItemMI;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
		private System.Windows.Forms.ToolStripMenuItem AddLineItemMI;
		private System.Windows.Forms.ToolStripMenuItem RemoveLineItemMI;
		private System.Windows.Forms.ToolStripMenuItem RemoveItemMI;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
		private System.Windows.Forms.ToolStripMenuItem ResetTimeLineMI;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
		private System.Windows.Forms.ToolStripMenuItem NewLineTimeMI;
		#endregion//Controls

		#region Diagram
		/// <summary>
		/// Set Historical data 
		/// </summary>
		/// <param name="xSelectedItems">cShow Selected Item List</param>
		/// <param name="start">cShow Start date</param>
		/// <param name="end">cShow End date</param>
		/// <param name="grpName">cShow Historical Group Name</param>
		/// <param name="pids">cShow PID list</param>
		internal void SetHisLineDia(ArrayList[] xSelectedItems, System.DateTime start, System.DateTime end, string grpName, Hashtable pids, Server server, int nDisplayTime, int iRefresh)
		{
			// Any exception during setup is shown through MESSAGE.Exception, and the method
			// returns before HisDrawTimer is enabled.
			try
			{
				ArrayList[] SelectedItems;
				// A display time of zero or less selects Normal mode and passes the item lists
				// through unchanged; a positive value selects Continue mode.
				if (nDisplayTime <= 0)
				{
					m_DiagramMode = (short)eDiagramDisplayMode.Normal;
					SelectedItems = xSelectedItems;
				}
				else
				{
					m_DiagramMode = (short)eDiagramDisplayMode.Continue;
					DisplayIntv = nDisplayTime;
					// Continue mode keeps two lists of item name strings, built from the
					// Opc.ItemIdentifier entries of xSelectedItems[0] and [1], so xSelectedItems
					// must hold at least two lists; the identifiers themselves go to the
					// subscription.
					SelectedItems = new ArrayList[2];
					SelectedItems[0] = new ArrayList();
					SelectedItems[1] = new ArrayList();
					foreach (Opc.ItemIdentifier ii in xSelectedItems[0])
					{
						SelectedItems[0].Add(ii.ItemName);
					}
					foreach (Opc.ItemIdentifier ii in xSelectedItems[1])
					{
						SelectedItems[1].Add(ii.ItemName);
					}
					// The subscription is made on the m_Server field with refresh rate iRefresh;
					// if it comes back null, m_Subscription is left as it was and setup carries
					// on.
					Subscription a_Subscription = OPCUTILS.CreateSubscription(m_Server, iRefresh, xSelectedItems, false, null);
					if (a_Subscription != null)
					{
						OPCUTILS.AddItemsToSubscription(a_Subscription, xSelectedItems);
						m_Subscription = a_Subscription;

					}
				}
				SetDiagramCaption();
				// Start and end are each kept twice, as working values and as saved values.
				m_StartTime = start;
				m_SaveStartTime = start;
				m_EndTime = end;
				m_SaveEndTime = end;
				m_SelectedItems = SelectedItems;
				if (m_HisGroupNameArr == null)
				{
					m_HisGroupNameArr = new ArrayList();
				}
				else
					m_HisGroupNameArr.Clear();
				if (grpName != null)
					m_HisGroupNameArr.Add(grpName);
				m_PIDs = pids;
				// The display interval is the span in whole seconds, rounded up (one hour plus 0.2
				// s gives 3601), and this replaces the value set from nDisplayTime in Continue
				// mode.
				TimeSpan ts = end.Subtract(start);
				DisplayIntv = (int)(Math.Ceiling(ts.TotalSeconds));
				ResetLineMI.Visible = false;
				InitHisDiagram(SelectedItems, server);
				// For non-negative modes the grid is hidden and the splitter moved to 4 pixels
				// above the bottom, so the chart takes the panel.
				if (m_DiagramMode < 0)
				{
					InitTable();
				}
				else
				{
					C1FG.Visible = false;
					splitContainer2.SplitterDistance = splitContainer2.Height - 4;
				}
				// Clearing the drawn flag before enabling the timer marks the new span as not yet
				// drawn.
				m_bDataDrawn = false;
				HisDrawTimer.Enabled = true;
			}
			catch (Exception ex)
			{
				MESSAGE.Exception(ex.Message);
				return;
			}
		}
		/// <summary>
		/// Set Historical data for Reduction mode
		/// </summary>
		/// <param name="selectedItems">cShow channel propertyes</param>
		/// <param name="start">cShow Start date</param>
		/// <param name="end">cShow End date</param>
		/// <param name="grpName">cShow group name</param>
		/// <param name="pids">cShow PID</param>
		/// <param name="nTimeMode">cShow time reducing mode</param>
		/// <param name="nValMode">cShow value reducing mode</param>
		internal void SetHisLineDia(ArrayList[] selectedItems, System.DateTime start, System.DateTime end, string grpName, Hashtable pids, TordeVel.REDUCTIONTIME nTimeMode, TordeVel.REDUCTIONMODE[] nValMode, Server server)
		{
			// Reduction mode hides the add and remove item menus, and stores the time and value
			// modes before MakeHeaderText runs, because it reads both fields.
			m_bReductionMode = true;
			AddItemMI.Visible = false;
			RemoveItemMI.Visible = false;
			m_TimeMode = nTimeMode;
			m_ValMode = nValMode;
			MakeHeaderText();
			m_DiagramMode = (short)eDiagramDisplayMode.Normal;
			SetDiagramCaption();

			m_StartTime = start;
			m_SaveStartTime = start;
			m_EndTime = end;
			m_SaveEndTime = end;

			m_SelectedItems = selectedItems;
			if (m_HisGroupNameArr == null)
			{
				m_HisGroupNameArr = new ArrayList();
			}
			else
				m_HisGroupNameArr.Clear();
			if (grpName != null)
				m_HisGroupNameArr.Add(grpName);
			m_PIDs = pids;
			TimeSpan ts = end.Subtract(start);
			DisplayIntv = (int)(Math.Ceiling(ts.TotalSeconds));
			// In reduction mode the grid is always hidden, whatever the diagram mode; this
			// overload has no exception handler of its own.
			C1FG.Visible = false;
			splitContainer2.SplitterDistance = splitContainer2.Height - 4;
			ResetLineMI.Visible = false;
			InitHisDiagram(selectedItems, server);
			m_bDataDrawn = false;
			HisDrawTimer.Enabled = true;
			return;
		}
		/// <summary>
		/// Set Historical XY Line Diagram
		/// </summary>
		internal void SetXYHisLineDia(ArrayList[] selectedItems, System.DateTime start, System.DateTime end, string grpName, Hashtable pids)
		{
			// XY mode stores the group name in m_HisGroupName and leaves m_HisGroupNameArr
			// untouched; it sets up the chart through InitHisDiagramXY and neither clears
			// m_bDataDrawn nor changes DisplayIntv.
			m_DiagramMode = (short)eDiagramDisplayMode.XY;
			SetDiagramCaption();

			m_StartTime = start;
			m_SaveStartTime = start;
			m_EndTime = end;
			m_SaveEndTime = end;
			m_SelectedItems = selectedItems;
			m_HisGroupName = grpName;
			m_PIDs = pids;
			C1FG.Visible = false;
			splitContainer2.SplitterDistance = splitContainer2.Height - 4;
			ResetLineMI.Visible = false;
			InitHisDiagramXY(selectedItems);
			HisDrawTimer.Enabled = true;
			return;
		}

		/// <summary>
		/// Builds the header as "&lt;time text&gt; : &lt;value text&gt;" from resource strings. An
		/// unlisted time mode yields null, and appending to null gives just " : &lt;value
		/// text&gt;". An unlisted value mode leaves the header unchanged. m_ValMode must be
		/// non-null and non-empty.
		/// </summary>
		private void MakeHeaderText()
		{
			switch (m_TimeMode)
			{
				case TordeVel.REDUCTIONTIME.One_Hour:
					m_HeaderText = m_Res.GetString("HourHisLineMI");
					break;
				case TordeVel.REDUCTIONTIME.Day:
					m_HeaderText = m_Res.GetString("DayHisLineMI");
					break;
				case TordeVel.REDUCTIONTIME.Month:
					m_HeaderText = m_Res.GetString("MonthHisLineMI");
					break;
				case TordeVel.REDUCTIONTIME.Year:
					m_HeaderText = m_Res.GetString("YearHisLineMI");
					break;
				default:
					m_HeaderText = null;
					break;
			}
			switch (m_ValMode[0])
			{
				case TordeVel.REDUCTIONMODE.Arith_Average:
					m_HeaderText += " : " + m_Res.GetString("RB_AVERAGE");
					break;
				case TordeVel.REDUCTIONMODE.Minimum:
					m_HeaderText += " : " + m_Res.GetString("RB_MINIMUM");
					break;
				case TordeVel.REDUCTIONMODE.Maximum:
					m_HeaderText += " : " + m_Res.GetString("RB_MAXIMUM");
					break;
				case TordeVel.REDUCTIONMODE.Arith_Sum:
					m_HeaderText += " : " + m_Res.GetString("RB_SUM");
					break;
				case TordeVel.REDUCTIONMODE.Time_Average:
					m_HeaderText += " : " + m_Res.GetString("RB_TIMAVERAGE");
					break;
				case TordeVel.REDUCTIONMODE.Time_Sum:
					m_HeaderText += " : " + m_Res.GetString("RB_TIMESUM");
					break;
			}
		}
		/// <summary>
		/// Add line diagram values for one cycle
		/// </summary>
		/// <param name="dr">cShow DataRow with values</param>
		private bool DrawLineDiagram(DataRow dr, ref int PrevRefNo)
		{
			// Returns true when the row was processed or held no channels, and false only after an
			// exception the user chose not to ignore.
			double dVal = 0.0;
			double ad;
			DateTime time = DateTime.MinValue;
			Opc.Da.Quality a_quality = Opc.Da.Quality.Good;
			System.Collections.ArrayList dbReductionChannels;
			int i = 0;
			try
			{
				// PrevRefNo is passed by reference to the extractor, which may change it from one
				// row to the next.
				dbReductionChannels = HISUTIL.ExtractHisChannelFromDatarow(dr, m_PIDs, ref PrevRefNo);
				if (dbReductionChannels == null || dbReductionChannels.Count < 1)
					return true;
				// A new counter array starts at zero, so counts gathered for earlier rows are
				// dropped if the series count has grown.
				if (m_DataCount0 == null || m_DataCount0.Length < LineChart.ChartGroups.Group0.ChartData.SeriesList.Count)
				{
					m_DataCount0 = new int[LineChart.ChartGroups.Group0.ChartData.SeriesList.Count];
					for (int j = 0; j < m_DataCount0.Length; j++)
						m_DataCount0[j] = 0;
				}
				if (m_DataCount1 == null || m_DataCount1.Length < LineChart.ChartGroups.Group1.ChartData.SeriesList.Count)
				{
					m_DataCount1 = new int[LineChart.ChartGroups.Group1.ChartData.SeriesList.Count];
					for (int j = 0; j < m_DataCount1.Length; j++)
						m_DataCount1[j] = 0;
				}
				foreach (TordeVel.HISCHANNEL dbItem in dbReductionChannels)
				{
					// Only the first channel's timestamp is taken, so every item in the row is
					// plotted at the same X value.
					if (i == 0)
						time = dbItem.dt;
					++i;
					ad = time.ToOADate();
					// m_xMin and the axis minimum only ever decrease and the axis maximum only
					// increases, so the X axis widens to cover every row drawn.
					if (ad < m_xMin)
						m_xMin = ad;
					if (m_xMin < LineChart.ChartArea.AxisX.Min)
						LineChart.ChartArea.AxisX.Min = m_xMin;
					if (ad > LineChart.ChartArea.AxisX.Max)
						LineChart.ChartArea.AxisX.Max = ad;
					string ItemName = NICEUTILS.GetItemname(dbItem.pid, m_PIDs);
					// Items whose PID has no name in m_PIDs are skipped.
					if (!string.IsNullOrEmpty(ItemName))
					{
						#region Group0
						// Each series whose Label equals the item name receives the value, so
						// series with the same label each get a point.
						for (int ch = 0; ch < LineChart.ChartGroups.Group0.ChartData.SeriesList.Count; ++ch)
						{
							bool bModified = true;
							if (m_bReductionMode)
							{
								int Modify = 0;
								Modify = dbItem.modifier;
								// The value mode is looked up by series position ch, and the point
								// is kept only if all bits of its modifier code are set in the
								// row's modifier.
								int modbit = HISUTIL.GetModifierCode(m_ValMode[ch]);
								if ((Modify & modbit) == modbit)
									bModified = true;
								else
									bModified = false;
							}
							//test if channel correct as string in IL (ItemName=ChannelName)
							if (ItemName.CompareTo(LineChart.ChartGroups.Group0.ChartData.SeriesList[ch].Label) == 0)
							{
								if (bModified)
								{
									int ChannelNo = ch;
									if (ChannelNo >= 0 && ChannelNo < LineChart.ChartGroups.Group0.ChartData.SeriesList.Count)
									{
										dVal = dbItem.dVal;
										a_quality.SetCode((short)dbItem.quality);
										// Growing PointData by one once the counter reaches its
										// length keeps the index at the counter valid for the
										// write below.
										if (m_DataCount0[ChannelNo] >= LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].PointData.Length)
										{
											LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].PointData.Length += 1;
										}
										// Modifier bit 16384 adds a hole point before the real
										// one, placed 90% of the way from the previous X to this
										// one; a previous X of 100 and ad of 110 give 109. With no
										// earlier point the hole sits at ad. The counter and
										// length then grow again to leave room for the real point.
										if ((dbItem.modifier & 16384) == 16384)
										{
											if (m_DataCount0[ChannelNo] > 0)
											{
												double Dif = ad - (double)LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].X[m_DataCount0[ChannelNo] - 1];
												Dif = (double)LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].X[m_DataCount0[ChannelNo] - 1] + 0.9 * Dif;
												LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].X[m_DataCount0[ChannelNo]] = Dif;
											}
											else
											{
												LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].X[m_DataCount0[ChannelNo]] = ad;
											}
											LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].Y[m_DataCount0[ChannelNo]] = LineChart.ChartGroups.Group0.ChartData.Hole;
											++m_DataCount0[ChannelNo];
											LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].PointData.Length += 1;
										}
										// When CheckForDisplayingHole accepts the quality under
										// m_HoleIfError, a hole is written at ad instead of the
										// value, and the counter still advances below.
										if (NICEUTILS.CheckForDisplayingHole(a_quality, m_HoleIfError))
										{
											LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].X[m_DataCount0[ChannelNo]] = ad;
											LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].Y[m_DataCount0[ChannelNo]] = LineChart.ChartGroups.Group0.ChartData.Hole;
										}
										else if (LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].Tag != typeof(bool))
										{
											LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].X[m_DataCount0[ChannelNo]] = ad;
											LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].Y[m_DataCount0[ChannelNo]] = dVal;
											if (ad > m_xMax)
												m_xMax = ad;
										}
										else
										{
											// A value below 1.0 maps to OUT_ALARM and anything
											// else to IN_ALARM. If the previous point's state
											// differs, an extra point at ad with the old state
											// comes first, so the line jumps vertically. For
											// example, previous OUT and dVal 1 give (ad, OUT) then
											// (ad, IN).
											int nVal1 = (dVal < 1.0) ? (int)ALARM_ZONE.OUT_ALARM : (int)ALARM_ZONE.IN_ALARM;
											int nPos = m_DataCount0[ChannelNo] - 1;
											int nVal0;
											if (nPos >= 0)
											{
												double prevY = (double)Opc.Convert.ChangeType(LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].Y[nPos], typeof(double));
												var nrObj = LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].Y[nPos];
												// A null previous Y, or one above Int32.MaxValue
												// that Convert.ToInt32 could not take, counts as the
												// current state, so no edge point is added.
												if (nrObj == null || prevY > Int32.MaxValue)
													nVal0 = nVal1;
												else
													nVal0 = Convert.ToInt32(LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].Y[nPos]);
												if (nVal0 != nVal1)
												{
													LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].X[m_DataCount0[ChannelNo]] = ad;
													LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].Y[m_DataCount0[ChannelNo]] = nVal0;
													m_DataCount0[ChannelNo]++;
													LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].PointData.Length += 1;
												}
											}
											LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].X[m_DataCount0[ChannelNo]] = ad;
											LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].Y[m_DataCount0[ChannelNo]] = nVal1;
											if (ad > m_xMax)
												m_xMax = ad;
										}
										// The counter advances once for the point just written.
										++m_DataCount0[ChannelNo];
									}
								}
							}
						}
						#endregion// Group0

						#region Group1
						// Handles Group1 series as Group0 does, using m_DataCount1. Here hole
						// entries use Group0's Hole value, and m_xMax is not updated.
						for (int ch = 0; ch < LineChart.ChartGroups.Group1.ChartData.SeriesList.Count; ++ch)
						{
							bool bModified = true;
							if (m_bReductionMode)
							{
								int Modify = 0;
								Modify = dbItem.modifier;
								// As in Group0, the value mode comes from m_ValMode by position
								// within this group.
								int modbit = HISUTIL.GetModifierCode(m_ValMode[ch]);
								if ((Modify & modbit) == modbit)
									bModified = true;
								else
									bModified = false;
							}
							//test if channel correct as string in IL (ItemName=ChannelName)
							if (ItemName.CompareTo(LineChart.ChartGroups.Group1.ChartData.SeriesList[ch].Label) == 0)
							{
								if (bModified)
								{
									int ChannelNo = ch;
									if (ChannelNo >= 0 && ChannelNo < LineChart.ChartGroups.Group1.ChartData.SeriesList.Count)
									{
										dVal = dbItem.dVal;
										a_quality.SetCode((short)dbItem.quality);
										if (m_DataCount1[ChannelNo] >= LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].PointData.Length)
										{
											LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].PointData.Length += 1;
										}
										// Same hole-before-point rule as Group0 for modifier bit
										// 16384, with the hole value taken from Group0.
										if ((dbItem.modifier & 16384) == 16384)
										{
											if (m_DataCount1[ChannelNo] > 0)
											{
												double Dif = ad - (double)LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].X[m_DataCount1[ChannelNo] - 1];
												Dif = (double)LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].X[m_DataCount1[ChannelNo] - 1] + 0.9 * Dif;
												LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].X[m_DataCount1[ChannelNo]] = Dif;
											}
											else
											{
												LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].X[m_DataCount1[ChannelNo]] = ad;
											}
											LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].Y[m_DataCount1[ChannelNo]] = LineChart.ChartGroups.Group0.ChartData.Hole;
											++m_DataCount1[ChannelNo];
											LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].PointData.Length += 1;
										}
										if (NICEUTILS.CheckForDisplayingHole(a_quality, m_HoleIfError))
										{
											LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].X[m_DataCount1[ChannelNo]] = ad;
											LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].Y[m_DataCount1[ChannelNo]] = LineChart.ChartGroups.Group0.ChartData.Hole;
										}
										else if (LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].Tag != typeof(bool))
										{
											LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].X[m_DataCount1[ChannelNo]] = ad;
											LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].Y[m_DataCount1[ChannelNo]] = dVal;
										}
										else
										{
											// Same alarm step logic as Group0: an extra point with
											// the old state is inserted when the state changes.
											int nVal1 = (dVal < 1.0) ? (int)ALARM_ZONE.OUT_ALARM : (int)ALARM_ZONE.IN_ALARM;
											int nPos = m_DataCount1[ChannelNo] - 1;
											int nVal0;
											if (nPos >= 0)
											{
												double prevY = (double)Opc.Convert.ChangeType(LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].Y[nPos], typeof(double));
												var nrObj = LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].Y[nPos];
												if (nrObj == null || prevY > Int32.MaxValue)
													nVal0 = nVal1;
												else
													nVal0 = Convert.ToInt32(LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].Y[nPos]);
												if (nVal0 != nVal1)
												{
													LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].X[m_DataCount1[ChannelNo]] = ad;
													LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].Y[m_DataCount1[ChannelNo]] = nVal0;
													m_DataCount1[ChannelNo]++;
													LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].PointData.Length += 1;
												}
											}
											LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].X[m_DataCount1[ChannelNo]] = ad;
											LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].Y[m_DataCount1[ChannelNo]] = nVal1;
										}
										// Advances the Group1 write index for the point just
										// written.
										++m_DataCount1[ChannelNo];
									}
								}
							}
						}
						#endregion//Group1
					}
				}
				return true;
			}
			catch (Exception e)
			{
				// Errors are logged, then the user gets a Yes/No box. No returns true, and Yes
				// falls through to return false.
				TordeVel.DebugInfo.AddMessageToLogFile((short)eDebugLevel.CONT, "(NI-LD10) Exception: " + e.Message);
				string sMsg = e.Message + "\n" + m_Res.GetString("MSG_HISABORT");
				if (MessageBox.Show(sMsg, "Exception", MessageBoxButtons.YesNo, MessageBoxIcon.Hand) == DialogResult.No)
					return true;
			}
			// Reached only after an exception answered with Yes.
			return false;
		}
		/// <summary>
		/// Add line diagram values for one cycle
		/// </summary>
		/// <param name="dr">cShow DataRow with values</param>
		private void DrawLineDiagramOld(DataRow dr)
		{
			string ItemValue;
			double dVal = 0.0;
			try
			{
				// One timestamp per row, shared by every channel.
				DateTime time = GetDateValueFromDataRow(dr);
				for (int channel = 0; channel < (dr.ItemArray.Length - 2) / 4; channel++)
				{
					double ad = time.ToOADate();
					if (ad < m_xMin)
						m_xMin = ad;
					if (m_xMin < LineChart.ChartArea.AxisX.Min)
						LineChart.ChartArea.AxisX.Min = m_xMin;
					if (ad > LineChart.ChartArea.AxisX.Max)
						LineChart.ChartArea.AxisX.Max = ad;
					ItemValue = "PID" + (channel + 1).ToString();
					uint pid = (uint)0;
					// The typed default 0 passed in sets the type GetDbValue reads from column
					// PIDn.
					pid = TordeVel.DBUTILS.GetDbValue(pid, ItemValue, dr);
					string ItemName = NICEUTILS.GetItemname(pid, m_PIDs);	// get ItemName from AdditionalList or from ConfigData
					if (!string.IsNullOrEmpty(ItemName))
					{
						#region Group0
						for (int ch = 0; ch < LineChart.ChartGroups.Group0.ChartData.SeriesList.Count; ++ch)
						{
							bool bModified = true;
							if (m_bReductionMode)
							{
								// In reduction mode the row's Modifiedn column is read again for
								// each series checked.
								ItemValue = "Modified" + (channel + 1).ToString();
								int Modify = 0;
								Modify = TordeVel.DBUTILS.GetDbValue(Modify, ItemValue, dr);
								int modbit = HISUTIL.GetModifierCode(m_ValMode[ch]);
								if ((Modify & modbit) == modbit)
									bModified = true;
								else
									bModified = false;
							}
							//test if channel correct as string in IL (ItemName=ChannelName)
							if (ItemName.CompareTo(LineChart.ChartGroups.Group0.ChartData.SeriesList[ch].Label) == 0)
							{
								if (bModified)
								{
									int ChannelNo = ch;
									if (ChannelNo >= 0 && ChannelNo < LineChart.ChartGroups.Group0.ChartData.SeriesList.Count)
									{
										ItemValue = "MeasValue" + (channel + 1).ToString();
										dVal = System.Convert.ToDouble(dr[ItemValue]);
										if (LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].Tag != typeof(bool))
										{
											LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].X.Add(ad);
											LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].Y.Add(dVal);
										}
										else
										{
											int nVal1 = (dVal < 1.0) ? (int)ALARM_ZONE.OUT_ALARM : (int)ALARM_ZONE.IN_ALARM;
											// The previous state is the last Y already in the
											// series; with none, only the new state point is
											// appended.
											int nPos = LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].Y.Length - 1;
											int nVal0;
											if (nPos >= 0)
											{
												nVal0 = System.Convert.ToInt32(LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].Y[nPos]);
												if (nVal0 != nVal1)
												{
													LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].X.Add(ad);
													LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].Y.Add(nVal0);
												}
											}
											LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].X.Add(ad);
											LineChart.ChartGroups.Group0.ChartData.SeriesList[ChannelNo].Y.Add(nVal1);
										}
									}
								}
							}
						}
						#endregion// Group0
						#region Group1
						// Group1 series get the same treatment as Group0, appending to their own X
						// and Y arrays.
						for (int ch = 0; ch < LineChart.ChartGroups.Group1.ChartData.SeriesList.Count; ++ch)
						{
							bool bModified = true;
							if (m_bReductionMode)
							{
								ItemValue = "Modified" + (channel + 1).ToString();
								int Modify = 0;
								Modify = TordeVel.DBUTILS.GetDbValue(Modify, ItemValue, dr);
								int modbit = HISUTIL.GetModifierCode(m_ValMode[ch]);
								if ((Modify & modbit) == modbit)
									bModified = true;
								else
									bModified = false;
							}
							//test if channel correct as string in IL (ItemName=ChannelName)
							if (ItemName.CompareTo(LineChart.ChartGroups.Group1.ChartData.SeriesList[ch].Label) == 0)
							{
								if (bModified)
								{
									int ChannelNo = ch;
									if (ChannelNo >= 0 && ChannelNo < LineChart.ChartGroups.Group1.ChartData.SeriesList.Count)
									{
										ItemValue = "MeasValue" + (channel + 1).ToString();
										dVal = System.Convert.ToDouble(dr[ItemValue]);
										if (LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].Tag != typeof(bool))
										{
											LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].X.Add(ad);
											LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].Y.Add(dVal);
										}
										else
										{
											int nVal1 = (dVal < 1.0) ? (int)ALARM_ZONE.OUT_ALARM : (int)ALARM_ZONE.IN_ALARM;
											// Alarm step handling for Group1, using the last
											// existing Y as the previous state.
											int nPos = LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].Y.Length - 1;
											int nVal0;
											if (nPos >= 0)
											{
												nVal0 = System.Convert.ToInt32(LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].Y[nPos]);
												if (nVal0 != nVal1)
												{
													LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].X.Add(ad);
													LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].Y.Add(nVal0);
												}
											}
											LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].X.Add(ad);
											LineChart.ChartGroups.Group1.ChartData.SeriesList[ChannelNo].Y.Add(nVal1);
										}
									}
								}
							}
						}
						#endregion//Group1
					}
				}
			}
			catch (Exception e)
			{
				// Exceptions here are logged and shown with an OK box only; processing of the row
				// stops at the failing channel.
				TordeVel.DebugInfo.AddMessageToLogFile((short)eDebugLevel.CONT, "(NI-LD10) Exception: " + e.Message);
				MessageBox.Show(e.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Hand);
			}
		}
		#endregion//Diagram
	}
}
