/*
 * Draws historical measurement data as a ZedGraph line chart that a graphical editor can place,
 * move and resize. The chart's frame is kept as eight anchor points, and the embedded
 * ZedGraphControl is positioned from the top-left anchor plus width and height. Its mouse events
 * are raised again in the host's coordinates. SaveTo and ReadFrom write and read the chart's look,
 * its left and right item lists, the reduction settings and the top-left anchor as XML, and
 * ReadFrom ends by rebuilding the curves. InitHistoryOutput rebuilds the curves, reads OPC item
 * properties for axis limits, units and history groups, and starts a timer. Each tick draws a
 * time-limited batch from one day's table of the current history group, then moves on to the next
 * day and then the next group until HisReadIsDone is set.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.Collections;
using System.Data;

using Opc;
using Convert = System.Convert;
using Opc.Da;
using TordeVel;        // enthält viele Hilfsroutinen
using ZedGraph;

namespace NorlaRel
{
    /// <summary>
    /// Implements IUMLtoXML through SaveTo and ReadFrom. The PropertyOrder and
    /// GlobalizedPropertyAttribute attributes on the browsable properties set the order and the
    /// text keys for the property grid, and Browsable(false) hides the runtime-only values. Most
    /// appearance properties have no backing field: they read and write the embedded chart control
    /// directly, so the control is the one store for colors, font, border, titles and axis limits.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class LineDia1His : IUMLtoXML
    {
        #region fields

        /// <summary>
        /// The four events are raised only from the chart handlers attached in SetEvents. Each one
        /// gets a fresh MouseEventArgs whose X and Y have the chart control's Left and Top added,
        /// so subscribers work in the coordinate space of the control's container and not in the
        /// chart's client area.
        /// </summary>
        public delegate void MouseClick(object sender, MouseEventArgs e);
        public event MouseClick MouseClickEvent;

        public delegate void MouseMove(object sender, MouseEventArgs e);
        public event MouseMove MouseMoveEvent;

        public delegate void MouseDown(object sender, MouseEventArgs e);
        public event MouseDown MouseDownEvent;

        public delegate void MouseUp(object sender, MouseEventArgs e);
        public event MouseUp MouseUpEvent;

        /// <summary>
        /// The eight anchors live in the anchors array at the indexes that LineDiaAnchorsToInt
        /// gives, with TopLeft at 0 and BottomRight at 7. The loops in the constructors,
        /// ClickedAnchor, AnchorClicked and ChangePosition depend on this count.
        /// </summary>
        public const int NUM_USE_CASE_ANCHORS = 8;
        /// <summary>
        /// Items plotted against the left Y axis. The array starts with one empty slot, which the
        /// PointF constructor fills. When it is null or empty, SetBarChartParameter hides the left
        /// axis and builds no left curves.
        /// </summary>
        HisLineItemparam[] m_Itemparam1 = new HisLineItemparam[1];
        /// <summary>
        /// Items plotted against the right Y2 axis. Null, the starting value, means no right axis
        /// and no right curves.
        /// </summary>
        HisLineItemparam[] m_Itemparam2 = null;
        /// <summary>
        /// Owned by this object and created with it. The Left, Top, Width and Height of the control
        /// are recomputed from the anchors in SetBarChartParameter, Paint, ChangePosition,
        /// ChangeSize and SetToNewSizeAndPosition.
        /// </summary>
        ZedGraphControl m_Linechart = new ZedGraphControl();
        /// <summary>
        /// Number of minutes shown on the X axis from the current time when no history range has
        /// been set yet.
        /// </summary>
        int m_DisplayTime = 10;
        Timer HisDrawTimer;
        /// <summary>
        /// DateTime.MinValue in either of these two fields tells SetBarChartParameter that no range
        /// is set. InitHistoryOutput fills them in. ReadHisData then moves m_StartTime forward one
        /// midnight at a time, and the timer puts both back to LastStartTime and LastEndTime for
        /// each new group.
        /// </summary>
        DateTime m_StartTime = DateTime.MinValue;
        DateTime m_EndTime = DateTime.MinValue;
        /// <summary>
        /// Smallest OA date drawn so far. It starts at Double.MaxValue so the first row's time
        /// always becomes the minimum, and it goes back to Double.MaxValue when a group's pass
        /// ends.
        /// </summary>
        double m_xMin = Double.MaxValue;
        /// <summary>
        /// Name of the history group being read. GetHisDataTable and GetReductionHisDataTable use
        /// it as the folder name and as the file-name prefix.
        /// </summary>
        string m_HisGroupName = null;
        short m_DiagramMode;
        /// <summary>
        /// Map handed to NICEUTILS.GetItemname together with a PID, and to the HISUTIL routines.
        /// SetBarChartParameter uses item names from it for curve labels only when it holds at
        /// least one entry.
        /// </summary>
        Hashtable m_PIDs;
        /// <summary>
        /// Slot 0 holds the names of the items requested from the server, in request order. Slot 1
        /// stays empty in this code. Both counts together set the size of m_rChannels, and the
        /// array is passed to HISUTIL.GetReductionDataTable.
        /// </summary>
        System.Collections.ArrayList[] m_SelectedItems;
        System.Collections.ArrayList m_Dates = new System.Collections.ArrayList();
        System.Collections.ArrayList valueText = new System.Collections.ArrayList();
        System.Collections.ArrayList chartData = new System.Collections.ArrayList();
        System.Collections.ArrayList ZoomData = new System.Collections.ArrayList();
        /// <summary>
        /// Sized to the number of requested items and prepared by HISUTIL.InitReductionChannels. It
        /// is passed by ref to the reduction routines, which can change its contents from one call
        /// to the next.
        /// </summary>
        TordeVel.REDUCTIONCHANNEL[] m_rChannels;   // enthält die Lastwerte der Channels
        /// <summary>
        /// Table of the current day. m_RowCount is the index of the next row to draw, and a value
        /// of 0 or less makes the next ReadHisData or ReadReductionHisData call load a fresh table.
        /// </summary>
        DataTable m_DT;
        /// <summary>
        /// Reduced table filled by ref in HISUTIL.GetReductionDataTable. GetReductionHisDataTable
        /// returns it when that call succeeds, and it is set to null before the next day is loaded.
        /// </summary>
        DataTable m_ReductionDT;
        DateTime dtLineMoved = DateTime.Now;
        int m_RowCount = 0;
        bool m_bInitDone = false;
        bool m_bDataDrawn = false;
        string m_CultureString = "de";
        /// <summary>
        /// -1 means no group has been chosen yet. The first timer tick then picks the first key of
        /// Hisgroups, and each finished group moves the index up by one.
        /// </summary>
        int m_ActGroupNo = -1;      // Index der History Gruppe im Obsevergrid
        /// <summary>
        /// Passed by ref to HISUTIL.ExtractHisChannelFromDatarow for each row. It is set back to -1
        /// whenever a new table is loaded, so the count restarts for each table.
        /// </summary>
        int m_PrevRefNo = -1;

        /// <summary>
        /// Reduction settings. m_TimeMode is the period used to group values. m_ValMode holds one
        /// REDUCTIONMODE per item, left items first and then right items, and it is filled in
        /// SetHisGroupsAndItems.
        /// </summary>
        REDUCTIONTIME m_TimeMode;
        REDUCTIONMODE[] m_ValMode;
        bool m_bReductionMode = false;

        PELRAVELResources m_Res = null; // Holds global Resources
        MSICONFIGSTRUCT m_ConfigData;          // Holds configuration structure

        /// <summary>
        /// Anchor objects are owned by this element. The constructors, ChangeSize and the indexer
        /// store clones, so an Anchor passed in or handed out is never the one in this array.
        /// </summary>
        protected Anchor[] anchors = new Anchor[NUM_USE_CASE_ANCHORS];
        protected float width, height;
        protected bool selected;
        /// <summary>
        /// Set by the timer once the last history group has no more data to read. It is not reset
        /// in InitHistoryOutput.
        /// </summary>
        protected bool m_HisReadIsDone = false;

        /// <summary>
        /// Range requested by the caller. The timer copies it back into m_StartTime and m_EndTime
        /// before each new group, because ReadHisData uses up m_StartTime day by day.
        /// </summary>
        protected DateTime m_LastStartTime = DateTime.MinValue;
        protected DateTime m_LastEndTime = DateTime.MaxValue;
        /// <summary>
        /// Maps a history group name, read from the HISGROUP property, to an ArrayList of the PIDs
        /// in that group. It is created when first needed in SetHisGroupsAndItems, and its key
        /// order decides the order in which the timer reads the groups.
        /// </summary>
        protected Hashtable m_HisGroups;

        /// <summary>
        /// Curves in the same order as m_Itemparam1 and m_Itemparam2, and rebuilt on every
        /// SetBarChartParameter call. DrawLineDiagram finds a curve by comparing its label with an
        /// item name, and reads its Tag to choose step drawing.
        /// </summary>
        ZedGraph.LineItem[] m_Curve1;
        ZedGraph.LineItem[] m_Curve2;

        #endregion

        #region constructors

        /// <summary>
        /// default constructor
        /// </summary>
        public LineDia1His()
        {
            // Only creates eight default anchors. Width, height, chart layout and mouse forwarding
            // stay unset until ReadFrom or InitParameters runs SetBarChartParameter and SetEvents.
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                anchors[i] = new Anchor();
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="inTL">the top left point</param>
        /// <param name="inW">the width</param>
        /// <param name="inH">the height</param>
        public LineDia1His(PointF inTL, float inW, float inH)
        {
            // Sets the fields directly, without the Width and Height setters, because the anchors
            // are not built yet. The walk below builds all eight anchors from the top-left point.
            width = inW;
            height = inH;
            // set up the 8 anchor points
            Anchor a = new Anchor(inTL);
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)] = a.Clone();

            // One anchor is moved clockwise around the frame and cloned at each stop, so every
            // array slot gets its own object. With inTL (10,20), width 100 and height 50, dx is 50
            // and dy is 25. That gives TopMiddle (60,20), TopRight (110,20), CenterRight (110,45),
            // BottomRight (110,70), BottomMiddle (60,70), BottomLeft (10,70) and CenterLeft
            // (10,45).
            float dx = width / 2;
            float dy = height / 2;

            a.CenterX += dx;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)] = a.Clone();

            a.CenterX += dx;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)] = a.Clone();

            a.CenterY += dy;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)] = a.Clone();

            a.CenterY += dy;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)] = a.Clone();

            a.CenterX -= dx;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)] = a.Clone();

            a.CenterX -= dx;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)] = a.Clone();

            a.CenterY -= dy;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)] = a.Clone();

            // Fills the one starting left slot, so SetBarChartParameter shows the left axis and
            // builds one curve from this item.
            m_Itemparam1[0] = new HisLineItemparam();

            // SetBarChartParameter reads anchors[0], Width and Height, so it has to run after the
            // anchors and size above are set.
            SetBarChartParameter();
            SetEvents();
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="rhs">right hand side object</param>
        public LineDia1His(LineDia1His rhs)
        {
            // Each anchor is cloned, so moving the copy leaves the source where it was. The
            // property copies below write to the new object's own chart control.
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                anchors[i] = rhs.anchors[i].Clone();
            }
            this.width = rhs.width;
            this.height = rhs.height;
            this.selected = rhs.selected;

            this.ChartColor = rhs.ChartColor;
            this.ChartFont = rhs.ChartFont;
            this.Border = rhs.Border;
            this.ForeColor = rhs.ForeColor;
            this.Y2AxisText = rhs.Y2AxisText;
            this.YAxisText = rhs.YAxisText;
            this.LowEU = rhs.LowEU;
            this.LowEU2 = rhs.LowEU2;
            this.HighEU = rhs.HighEU;
            this.HighEU2 = rhs.HighEU2;
            this.LastEndTime = rhs.LastEndTime;
            this.LastStartTime = rhs.LastStartTime;

            this.LineChart.Font = rhs.LineChart.Font;
            // The cloned pane replaces the pane that the title, axis text and EU-limit copies
            // above were written into. From here on the copy's pane titles and scales come from
            // this clone.
            this.LineChart.GraphPane = rhs.LineChart.GraphPane.Clone();

            // Each element is copied through its own Clone. A null source array stays null, which
            // SetBarChartParameter reads as no items for that axis.
            if (rhs.m_Itemparam1 != null)
            {
                m_Itemparam1 = new HisLineItemparam[rhs.m_Itemparam1.Length];
                for (int i = 0; i < rhs.m_Itemparam1.Length; i++)
                {
                    m_Itemparam1[i] = rhs.m_Itemparam1[i].Clone();
                }
            }
            else
                m_Itemparam1 = null;

            if (rhs.m_Itemparam2 != null)
            {
                m_Itemparam2 = new HisLineItemparam[rhs.m_Itemparam2.Length];
                for (int i = 0; i < rhs.m_Itemparam2.Length; i++)
                {
                    m_Itemparam2[i] = rhs.m_Itemparam2[i].Clone();

                }
            }
            else
                m_Itemparam2 = null;
            // Rebuilds the curves from the copied item arrays. This also clears the curves that
            // came with the cloned pane, and places the control at the copied anchors[0].
            SetBarChartParameter();
            SetEvents();
        }

        /// <summary>
        /// Three of the handlers use ZedGraph's own MouseDown, MouseMove and MouseUp events, whose
        /// handlers return a bool to the control. The click uses the standard WinForms MouseClick
        /// event. Each call adds the handlers with +=, so how often this runs decides how often
        /// each forwarded event fires.
        /// </summary>
        private void SetEvents()
        {
            m_Linechart.MouseClick += new MouseEventHandler(m_Linechart_MouseClick);
            m_Linechart.MouseDownEvent += new ZedGraphControl.ZedMouseEventHandler(m_Linechart_MouseDownEvent);
            m_Linechart.MouseMoveEvent += new ZedGraphControl.ZedMouseEventHandler(m_Linechart_MouseMoveEvent);
            m_Linechart.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(m_Linechart_MouseUpEvent);

        }
        #endregion

        /// <summary>
        /// Lays out the chart and rebuilds every curve from the item arrays. It clears the pane's
        /// curve list first, so any points drawn before are discarded and each curve starts again
        /// from the single seed point added at the end.
        /// </summary>
        private void SetBarChartParameter()
        {
            m_Linechart.Left = Convert.ToInt32(anchors[0].CenterX);
            m_Linechart.Top = Convert.ToInt32(anchors[0].CenterY);
            m_Linechart.Height = Convert.ToInt32(this.Height);
            m_Linechart.Width = Convert.ToInt32(this.Width);

            m_Linechart.BorderStyle = BorderStyle.FixedSingle;
            // Zooming needs the left button with Alt held, and ZedGraph selection is turned off.
            m_Linechart.ZoomButtons = MouseButtons.Left;
            m_Linechart.ZoomModifierKeys = Keys.Alt;
            m_Linechart.SelectButtons = MouseButtons.None;
            m_Linechart.SelectModifierKeys = Keys.None;

            GraphPane pane = m_Linechart.GraphPane;
            // With IsIgnoreMissing false, ZedGraph leaves a gap at points whose Y is the missing
            // value (Double.MaxValue). DrawLineDiagram relies on this to cut the line at breaks
            // and at bad-quality samples.
            pane.IsIgnoreMissing = false;

            pane.CurveList.Clear();

            #region X-Axis
            TimeSpan sp;
            // Without a history range, the axis shows m_DisplayTime minutes starting now. With a
            // range, it runs from m_StartTime to m_EndTime, with units chosen from the length. For
            // example, a range of 3 days gives Day units, and a range of 90 minutes gives Hour
            // units.
            if (m_StartTime == DateTime.MinValue || m_EndTime == DateTime.MinValue)
            {
                pane.XAxis.Type = AxisType.Date;
                pane.XAxis.Scale.MajorUnit = DateUnit.Minute;
                pane.XAxis.Scale.MinorUnit = DateUnit.Minute;
                pane.XAxis.Scale.Min = (DateTime.Now).ToOADate();
                pane.XAxis.Scale.Max = (DateTime.Now.AddMinutes((double)m_DisplayTime)).ToOADate();
                pane.XAxis.IsVisible = true;
                pane.XAxis.Title.Text = "";
            }
            else
            {
                pane.XAxis.Type = AxisType.Date;
                pane.XAxis.Scale.Min = m_StartTime.ToOADate();
                pane.XAxis.Scale.Max = m_EndTime.ToOADate();
                sp = m_EndTime.Subtract(m_StartTime);
                pane.XAxis.Title.Text = "";
                pane.XAxis.Scale.MajorUnit = GetMajorDateUnit(sp);
                pane.XAxis.Scale.MinorUnit = GetMinorDateUnit(sp);
                pane.XAxis.IsVisible = true;
            }
            pane.XAxis.Scale.MinorStepAuto = true;
            pane.XAxis.Scale.FormatAuto = true;
            // The scale is in OA dates, where 1.0 is one day, so CalcXStepSize gets the range in
            // days. A 3-day range passes 3.0.
            pane.XAxis.Scale.MajorStep = pane.XAxis.Scale.CalcXStepSize(pane.XAxis.Scale.Max - pane.XAxis.Scale.Min);
            pane.XAxis.MajorTic.IsOpposite = false;
            pane.XAxis.MinorTic.IsOpposite = false;
            // The title shows only when it has text, matching what the Header setter does.
            pane.Title.IsVisible = !String.IsNullOrEmpty(pane.Title.Text) ? true : false;
            #endregion


            #region Y-Axis
            // LowEU and HighEU read this same scale, so these two assignments keep the current
            // limits. The limits are actually changed by SetHisGroupsAndItems, by the copy
            // constructor and by the EU properties.
            if (m_Itemparam1 != null && m_Itemparam1.Length > 0)
            {
                pane.YAxis.Scale.Min = LowEU;
                pane.YAxis.Scale.Max = HighEU;

                pane.YAxis.Scale.MajorStep = pane.YAxis.Scale.CalcYStepSize(HighEU - LowEU);
                // The minor step is worked out from twice the major step through the same ZedGraph
                // helper.
                pane.YAxis.Scale.MinorStep = pane.YAxis.Scale.CalcYStepSize(pane.YAxis.Scale.MajorStep * 2);
                pane.YAxis.Title.IsVisible = !String.IsNullOrEmpty(pane.YAxis.Title.Text) ? true : false;
                pane.YAxis.IsVisible = true;
            }
            else
                pane.YAxis.IsVisible = false;
            #endregion

            #region Y2-Axis

            if (m_Itemparam2 != null && m_Itemparam2.Length > 0)
            {
                pane.Y2Axis.Scale.Min = LowEU2;
                pane.Y2Axis.Scale.Max = HighEU2;

                pane.Y2Axis.Scale.MajorStep = pane.Y2Axis.Scale.CalcYStepSize(HighEU2 - LowEU2);
                pane.Y2Axis.Scale.MinorStep = pane.Y2Axis.Scale.CalcYStepSize(pane.Y2Axis.Scale.MajorStep * 2);
                pane.Y2Axis.Title.IsVisible = !String.IsNullOrEmpty(pane.Y2Axis.Title.Text) ? true : false;
                pane.Y2Axis.IsVisible = true;
            }
            else
                pane.Y2Axis.IsVisible = false;
            #endregion

            // Every curve starts with one seed point at the lower-left corner of the axes, (X min,
            // Y min). DrawLineDiagram appends after it, and BarColor and Value work on the first
            // curve in the list.
            double[] x = new double[1];
            double[] y = new double[1];
            x[0] = pane.XAxis.Scale.Min;
            y[0] = pane.YAxis.Scale.Min;

            if (m_Itemparam1 != null && m_Itemparam1.Length > 0)
            {
                m_Curve1 = new LineItem[m_Itemparam1.Length];
                for (int i = 0; m_Itemparam1 != null && i < m_Itemparam1.Length; i++)
                {
                    // When a PID map is present, the label is the item name looked up from the
                    // PID. Otherwise it is the item's own Itemname. DrawLineDiagram matches data
                    // to curves by comparing names with these labels, so a label that differs from
                    // the looked-up name gets no points.
                    if (m_PIDs != null && m_PIDs.Count > 0)
                    {
                        string Itemname = NICEUTILS.GetItemname(m_Itemparam1[i].PID, m_PIDs);
                        m_Curve1[i] = pane.AddCurve(Itemname, x, y, m_Itemparam1[i].LineColor);
                    }
                    else
                        m_Curve1[i] = pane.AddCurve(m_Itemparam1[i].Itemname, x, y, m_Itemparam1[i].LineColor);
                    m_Curve1[i].Symbol.Type = ZedGraph.SymbolType.None;
                }
            }

            if (m_Itemparam2 != null && m_Itemparam2.Length > 0)
            {
                m_Curve2 = new LineItem[m_Itemparam2.Length];
                for (int i = 0; m_Itemparam2 != null && i < m_Itemparam2.Length; i++)
                {
                    if (m_PIDs != null && m_PIDs.Count > 0)
                    {
                        string itemname = TordeVel.NICEUTILS.GetItemname(m_Itemparam2[i].PID, m_PIDs);
                        m_Curve2[i] = pane.AddCurve(itemname, x, y, m_Itemparam2[i].LineColor);
                    }
                    else
                        m_Curve2[i] = pane.AddCurve(m_Itemparam2[i].Itemname, x, y, m_Itemparam2[i].LineColor);
                    m_Curve2[i].Symbol.Type = ZedGraph.SymbolType.None;
                    // Tying the curve to Y2 makes it use the LowEU2 to HighEU2 scale instead of
                    // the left one.
                    m_Curve2[i].IsY2Axis = true;
                }
            }

            m_Linechart.Visible = true;
        }

        /// <summary>
        /// Chooses the date unit from the length of the range. TimeSpan.Hours, Minutes and Seconds
        /// are components and not totals, but each is tested only after all larger parts are zero,
        /// so it equals the total there. 365 or more days gives Year, 61 to 364 Month, 3 to 60 Day,
        /// and one day up to under three days, or one hour up to a day, gives Hour. 2 to 59 minutes
        /// gives Minute, and 2 seconds up to under 2 minutes gives Second. For example, 1 day 5
        /// hours gives Hour and 90 seconds gives Second.
        /// </summary>
        private ZedGraph.DateUnit GetMajorDateUnit(TimeSpan sp)
        {
            if (sp.Days >= 365)
                return ZedGraph.DateUnit.Year;
            else if (sp.Days > 60)
                return ZedGraph.DateUnit.Month;
            else if (sp.Days > 2)
                return ZedGraph.DateUnit.Day;
            else if (sp.Days >= 1)
                return ZedGraph.DateUnit.Hour;
            else if (sp.Hours >= 2)
                return ZedGraph.DateUnit.Hour;
            else if (sp.Hours >= 1)
                return ZedGraph.DateUnit.Hour;
            else if (sp.Minutes >= 2)
                return ZedGraph.DateUnit.Minute;
            else if (sp.Minutes >= 1)
                return ZedGraph.DateUnit.Second;
            else if (sp.Seconds >= 2)
                return ZedGraph.DateUnit.Second;
            else
                return ZedGraph.DateUnit.Millisecond;
        }

        /// <summary>
        /// Uses the same table as GetMajorDateUnit, so the minor and major units are always equal
        /// for the same span.
        /// </summary>
        private ZedGraph.DateUnit GetMinorDateUnit(TimeSpan sp)
        {
            if (sp.Days >= 365)
                return ZedGraph.DateUnit.Year;
            else if (sp.Days > 60)
                return ZedGraph.DateUnit.Month;
            else if (sp.Days > 2)
                return ZedGraph.DateUnit.Day;
            else if (sp.Days >= 1)
                return ZedGraph.DateUnit.Hour;
            else if (sp.Hours >= 2)
                return ZedGraph.DateUnit.Hour;
            else if (sp.Hours >= 1)
                return ZedGraph.DateUnit.Hour;
            else if (sp.Minutes >= 2)
                return ZedGraph.DateUnit.Minute;
            else if (sp.Minutes >= 1)
                return ZedGraph.DateUnit.Second;
            else if (sp.Seconds >= 2)
                return ZedGraph.DateUnit.Second;
            else
                return ZedGraph.DateUnit.Millisecond;
        }

        /// <summary>
        /// Adds the chart's Left and Top to the client coordinates. For example, e.X 15 with Left
        /// 100 arrives as 115. Returning true tells ZedGraph the event is handled and stops its own
        /// default action. So while a subscriber is attached, ZedGraph's built-in handling of this
        /// event is skipped.
        /// </summary>
        bool m_Linechart_MouseUpEvent(ZedGraphControl sender, MouseEventArgs e)
        {
            if (MouseUpEvent != null)
            {
                MouseEventArgs emouse = new MouseEventArgs(e.Button, e.Clicks,
                                                            e.X + m_Linechart.Left,
                                                            e.Y + m_Linechart.Top,
                                                            e.Delta);

                this.MouseUpEvent(sender, emouse);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same translation as the mouse-up handler. While MouseMoveEvent has a subscriber,
        /// ZedGraph's own processing of moves is suppressed by the true result.
        /// </summary>
        bool m_Linechart_MouseMoveEvent(ZedGraphControl sender, MouseEventArgs e)
        {
            if (MouseMoveEvent != null)
            {
                MouseEventArgs emouse = new MouseEventArgs(e.Button, e.Clicks,
                                                            e.X + m_Linechart.Left,
                                                            e.Y + m_Linechart.Top,
                                                            e.Delta);

                this.MouseMoveEvent(sender, emouse);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same translation as the mouse-up handler. With a subscriber attached, ZedGraph's own
        /// mouse-down action is suppressed, and with none it runs as usual.
        /// </summary>
        bool m_Linechart_MouseDownEvent(ZedGraphControl sender, MouseEventArgs e)
        {
            if (MouseDownEvent != null)
            {
                MouseEventArgs emouse = new MouseEventArgs(e.Button, e.Clicks,
                                                            e.X + m_Linechart.Left,
                                                            e.Y + m_Linechart.Top,
                                                            e.Delta);

                this.MouseDownEvent(sender, emouse);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The WinForms click event has no return value, so the click is translated and forwarded
        /// without touching ZedGraph's own handling.
        /// </summary>
        void m_Linechart_MouseClick(object sender, MouseEventArgs e)
        {
            if (MouseClickEvent != null)
            {
                MouseEventArgs emouse = new MouseEventArgs(e.Button, e.Clicks,
                                                            e.X + m_Linechart.Left,
                                                            e.Y + m_Linechart.Top,
                                                            e.Delta);

                this.MouseClickEvent(sender, emouse);
            }
        }

        #region methods

        /// <summary>
        /// create a new copy
        /// </summary>
        /// <returns>the copy</returns>
        public LineDia1His Clone()
        {
            // Goes through the copy constructor, so the clone gets its own chart control, cloned
            // anchors and cloned item arrays.
            return new LineDia1His(this);
        }

        /// <summary>
        /// paints itself to a graphics object
        /// </summary>
        /// <param name="g">the graphics object</param>
        /// <param name="clipRectangle">the clip rectangle</param>
        /// <param name="scrollOffset">the scroll offset</param>
        /// <param name="MAX_DRAW_WIDTH">max drawing width</param>
        /// <param name="MAX_DRAW_HEIGHT">max drawing height</param>
        /// <param name="pm">the draw mode</param>
        public virtual void Paint(Graphics g, Rectangle clipRectangle, Size scrollOffset, int MAX_DRAW_WIDTH, int MAX_DRAW_HEIGHT, PaintMode pm)
        {
            // Work is done only when the test on the clip rectangle, scroll offset and maximum
            // drawing size holds. The anchors keep unscrolled coordinates, and the scroll offset
            // is added only when the chart is placed or drawn.
            if ((clipRectangle.Top + scrollOffset.Width < MAX_DRAW_WIDTH) || (clipRectangle.Left + scrollOffset.Height < MAX_DRAW_HEIGHT))
            {
                float lX = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX + scrollOffset.Width;
                float lY = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY + scrollOffset.Height;

                switch (pm)
                {
                    case PaintMode.Standard:
                        // Standard mode moves the real control to the scrolled position and makes
                        // it visible. A selected chart paints its eight anchors, and an unselected
                        // one only invalidates the control so it repaints itself.
                        m_Linechart.Left = Convert.ToInt32(lX);
                        m_Linechart.Top = Convert.ToInt32(lY);
                        m_Linechart.Height = Convert.ToInt32(height);
                        m_Linechart.Width = Convert.ToInt32(width);
                        m_Linechart.Visible = true;

                        if (this.selected == true)
                        {
                            for (int j = 0; j < NUM_USE_CASE_ANCHORS; j++)
                            {
                                anchors[j].Paint(g, clipRectangle, scrollOffset, MAX_DRAW_WIDTH, MAX_DRAW_HEIGHT, pm);
                            }
                        }
                        else
                        {
                            m_Linechart.Invalidate();
                        }
                        break;
                    case PaintMode.Outline:
                        // put a highlighting rectangle around it
                        Pen p = new Pen(Color.Blue, 2);
                        // Outline mode draws a 2-pixel blue frame with a 5-on, 2-off dash, at the
                        // scrolled position and the current size, without touching the control.
                        p.DashPattern = new float[] { 5, 2 };
                        g.DrawRectangle(p, lX, lY, width, height);
                        break;
                    default:
                        //nothing
                        break;
                }
            }
        }

        /// <summary>
        /// check if we clicked inside the box
        /// </summary>
        /// <param name="cp">the mouse coordinates</param>
        /// <param name="scrollOffset">scroll offset</param>
        /// <returns>true if inside, false otherwise </returns>
        public bool Clicked(PointF cp, Size scrollOffset)
        {
            // The test includes the edges. With the top-left anchor at (10,20), size 100 by 50 and
            // no scroll, the point (110,70) is inside and (111,70) is not.
            RectangleF rc = new RectangleF(anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].Center + scrollOffset, new SizeF(width, height));
            return (cp.X >= rc.Left && cp.X <= rc.Left + rc.Width && cp.Y >= rc.Top && cp.Y <= rc.Top + rc.Height);
        }

        /// <summary>
        /// check if we clicked any of the anchors
        /// </summary>
        /// <param name="cp">the mouse coordinates</param>
        /// <param name="scrollOffset">scroll offset</param>
        /// <returns>true if clicked, false otherwise </returns>
        public bool ClickedAnchor(PointF cp, Size scrollOffset)
        {
            // Delegates the hit test to each Anchor.Clicked and returns at the first hit.
            for (int i = 0; i < LineDia1His.NUM_USE_CASE_ANCHORS; i++)
            {
                if (anchors[i].Clicked(cp, scrollOffset))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// check if we clicked any of the anchors
        /// </summary>
        /// <param name="cp">the mouse coordinates</param>
        /// <param name="scrollOffset">scroll offset</param>
        /// <returns>the clicked anchor</returns>
        public LineDiaAnchors AnchorClicked(PointF cp, Size scrollOffset)
        {
            // Anchors are tested first, in index order, so a point on an anchor that also lies
            // inside the frame reports the anchor. The inside test takes X bounds from BottomLeft
            // and BottomRight and Y bounds from TopLeft and BottomLeft, and returns Inside. Any
            // other point gives None.
            for (int i = 0; i < LineDia1His.NUM_USE_CASE_ANCHORS; i++)
            {
                if (anchors[i].Clicked(cp, scrollOffset))
                    return IntToLineDiaAnchors(i);
            }

            // check inside
            if (cp.X >= (anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterX + scrollOffset.Width) &&
                cp.X <= (anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterX + scrollOffset.Width) &&
                cp.Y >= (anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY + scrollOffset.Height) &&
                cp.Y <= (anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterY + scrollOffset.Height))
                return LineDiaAnchors.Inside;

            return LineDiaAnchors.None; //nothing found
        }

        /// <summary>
        /// check if we have to change mouse coordinates
        /// </summary>
        /// <param name="cp">the mouse coordinates</param>
        /// <param name="scrollOffset">scroll offset</param>
        /// <param name="Current">the current mouse cursor</param>
        /// <returns>the new mouse cursor</returns>
        public Cursor CheckMouseCoord(PointF cp, Size scrollOffset, Cursor Current)
        {
            // An unselected chart never changes the cursor. Corner anchors give diagonal resize
            // cursors, top and bottom middles give north-south, the side centers give west-east,
            // and a point inside gives the move cursor. The hit tests match AnchorClicked.
            if (!selected)
                return Current;
            if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].Clicked(cp, scrollOffset))
                return Cursors.SizeNESW;
            if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].Clicked(cp, scrollOffset))
                return Cursors.SizeNS;
            if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].Clicked(cp, scrollOffset))
                return Cursors.SizeNWSE;
            if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].Clicked(cp, scrollOffset))
                return Cursors.SizeWE;
            if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].Clicked(cp, scrollOffset))
                return Cursors.SizeWE;
            if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].Clicked(cp, scrollOffset))
                return Cursors.SizeNWSE;
            if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].Clicked(cp, scrollOffset))
                return Cursors.SizeNS;
            if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].Clicked(cp, scrollOffset))
                return Cursors.SizeNESW;

            // check inside
            if (cp.X >= (anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterX + scrollOffset.Width) &&
                cp.X <= (anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterX + scrollOffset.Width) &&
                cp.Y >= (anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY + scrollOffset.Height) &&
                cp.Y <= (anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterY + scrollOffset.Height))
                return Cursors.SizeAll;

            return Current;
        }

        /// <summary>
        /// changes the position of the chart
        /// </summary>
        /// <param name="prevMousePoint">the previous mouse coordinates</param>
        /// <param name="newMousePoint">the actual mouse coordinates</param>
        /// <param name="scrollOffset">curent scroll offset</param>
        public Rectangle ChangePosition(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset)
        {
            // Returns the area to redraw: the union of the old and new control bounds, each grown
            // by 6 pixels. With Left 100, Top 50, size 200 by 100 and a drag of (+10,-5), the old
            // box is 94..306 by 44..156 and the new one 104..316 by 39..151. That gives
            // Rectangle(94,39,222,117).
            int MaxSeizedPosBuild_Left = m_Linechart.Left - 6;
            int MaxSeizedPosBuild_Top = m_Linechart.Top - 6;
            int MaxSeizedPosBuild_Right = m_Linechart.Left + m_Linechart.Width + 6;
            int MaxSeizedPosBuild_Buttom = m_Linechart.Top + m_Linechart.Height + 6;

            float dX = newMousePoint.X - prevMousePoint.X;
            float dY = newMousePoint.Y - prevMousePoint.Y;

            // The control moves by the rounded delta, while the anchors below move by the exact
            // float delta.
            m_Linechart.Left += Convert.ToInt32(dX);
            m_Linechart.Top += Convert.ToInt32(dY);

            for (int i = 0; i < LineDia1His.NUM_USE_CASE_ANCHORS; i++)
            {
                anchors[i].CenterX += dX;
                anchors[i].CenterY += dY;
            }

            MaxSeizedPosBuild_Left = Math.Min(MaxSeizedPosBuild_Left, m_Linechart.Left - 6);
            MaxSeizedPosBuild_Top = Math.Min(MaxSeizedPosBuild_Top, m_Linechart.Top - 6);
            MaxSeizedPosBuild_Right = Math.Max(MaxSeizedPosBuild_Right, m_Linechart.Left + m_Linechart.Width + 6);
            MaxSeizedPosBuild_Buttom = Math.Max(MaxSeizedPosBuild_Buttom, m_Linechart.Top + m_Linechart.Height + 6);
            Rectangle rcRchtEck = new Rectangle(MaxSeizedPosBuild_Left, MaxSeizedPosBuild_Top, MaxSeizedPosBuild_Right - MaxSeizedPosBuild_Left, MaxSeizedPosBuild_Buttom - MaxSeizedPosBuild_Top);
            return rcRchtEck;
        }

        /// <summary>
        /// changes the size of the chart
        /// </summary>
        /// <param name="prevMousePoint">the previous mouse coordinates</param>
        /// <param name="newMousePoint">the actual mouse coordinates</param>
        /// <param name="scrollOffset">curent scroll offset</param>
        /// <param name="selectedAnchor">anchor id</param>
        /// <returns>the new cursor</returns>
        public Cursor ChangeSize(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset, LineDiaAnchors selectedAnchor, ref Rectangle rc)
        {
            // The dragged edges follow the mouse and the other edges stay where they were, taken
            // from the TopLeft anchor. Dragging BottomRight from (300,150) to (320,160) gives dX
            // 20 and dY 10, so 200 by 100 becomes 220 by 110 with the same corner. For left and
            // top edges the delta is reversed: dragging TopLeft 10 pixels left and up adds 10 to
            // both sizes, and the new corner is the mouse point minus the scroll offset.
            float dX = newMousePoint.X - prevMousePoint.X;
            float dY = newMousePoint.Y - prevMousePoint.Y;

            float newHeight = 0, newWidth = 0, newLeft = 0, newTop = 0;
            Cursor newCursor = Cursors.Default;

            int MaxSeizedPosBuild_Left = m_Linechart.Left - 6;
            int MaxSeizedPosBuild_Top = m_Linechart.Top - 6;
            int MaxSeizedPosBuild_Right = m_Linechart.Left + m_Linechart.Width + 6;
            int MaxSeizedPosBuild_Buttom = m_Linechart.Top + m_Linechart.Height + 6;
            // rc starts as the old bounds grown by 6 pixels. So if the anchor is unknown, the
            // caller still gets a valid area together with the default cursor, and nothing is
            // changed.
            rc = new Rectangle(MaxSeizedPosBuild_Left, MaxSeizedPosBuild_Top, MaxSeizedPosBuild_Right - MaxSeizedPosBuild_Left, MaxSeizedPosBuild_Buttom - MaxSeizedPosBuild_Top);

            switch (selectedAnchor)
            {
                case LineDiaAnchors.TopLeft:
                    dX = prevMousePoint.X - newMousePoint.X;
                    dY = prevMousePoint.Y - newMousePoint.Y;
                    newHeight = this.height + dY;
                    newWidth = this.width + dX;
                    newLeft = newMousePoint.X - scrollOffset.Width;
                    newTop = newMousePoint.Y - scrollOffset.Height;
                    newCursor = Cursors.SizeNWSE;
                    break;
                case LineDiaAnchors.TopMiddle:
                    dY = prevMousePoint.Y - newMousePoint.Y;
                    newHeight = this.height + dY;
                    newWidth = this.width;
                    newLeft = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                    newTop = newMousePoint.Y - scrollOffset.Height;
                    newCursor = Cursors.SizeNS;
                    break;
                case LineDiaAnchors.TopRight:
                    dX = newMousePoint.X - prevMousePoint.X;
                    dY = prevMousePoint.Y - newMousePoint.Y;
                    newHeight = this.height + dY;
                    newWidth = this.width + dX;
                    newLeft = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                    newTop = newMousePoint.Y - scrollOffset.Height;
                    newCursor = Cursors.SizeNESW;
                    break;
                case LineDiaAnchors.CenterLeft:
                    dX = prevMousePoint.X - newMousePoint.X;
                    newHeight = this.height;
                    newWidth = this.width + dX;
                    newLeft = newMousePoint.X - scrollOffset.Width;
                    newTop = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;
                    newCursor = Cursors.SizeWE;
                    break;
                case LineDiaAnchors.BottomLeft:
                    dX = prevMousePoint.X - newMousePoint.X;
                    dY = newMousePoint.Y - prevMousePoint.Y;
                    newHeight = this.height + dY;
                    newWidth = this.width + dX;
                    newLeft = newMousePoint.X - scrollOffset.Width;
                    newTop = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;
                    newCursor = Cursors.SizeNESW;
                    break;
                case LineDiaAnchors.BottomMiddle:
                    dY = newMousePoint.Y - prevMousePoint.Y;
                    newHeight = this.height + dY;
                    newWidth = this.width;
                    newLeft = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                    newTop = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;
                    newCursor = Cursors.SizeNS;
                    break;
                case LineDiaAnchors.BottomRight:
                    dX = newMousePoint.X - prevMousePoint.X;
                    dY = newMousePoint.Y - prevMousePoint.Y;
                    newHeight = this.height + dY;
                    newWidth = this.width + dX;
                    newLeft = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                    newTop = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;
                    newCursor = Cursors.SizeNWSE;
                    break;
                case LineDiaAnchors.CenterRight:
                    dX = newMousePoint.X - prevMousePoint.X;
                    newHeight = this.height;
                    newWidth = this.width + dX;
                    newLeft = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                    newTop = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;
                    newCursor = Cursors.SizeWE;
                    break;
                default:
                    // do nothing
                    return newCursor;
            }

            // set the height and width
            width = newWidth;
            // The fields are written directly and not through the Width and Height setters, so the
            // clamp at zero there does not apply to a resize.
            height = newHeight;
            // set up center coordinates
            PointF newCenterCoord = new PointF(newLeft, newTop);

            // The control's bounds are taken from the new values before the anchors are rebuilt.
            m_Linechart.Left = Convert.ToInt32(newLeft);
            m_Linechart.Top = Convert.ToInt32(newTop);
            m_Linechart.Width = Convert.ToInt32(newWidth);
            m_Linechart.Height = Convert.ToInt32(newHeight);

            // set up the 8 anchor points
            Anchor a = new Anchor(newCenterCoord);
            // Rebuilds the anchors with the same clockwise walk as the PointF constructor,
            // starting from the new top-left.
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)] = a.Clone();

            float dx = width / 2;
            float dy = height / 2;

            a.CenterX += dx;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)] = a.Clone();

            a.CenterX += dx;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)] = a.Clone();

            a.CenterY += dy;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)] = a.Clone();

            a.CenterY += dy;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)] = a.Clone();

            a.CenterX -= dx;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)] = a.Clone();

            a.CenterX -= dx;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)] = a.Clone();

            a.CenterY -= dy;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)] = a.Clone();

            // berechne Umrandungsrechteck
            MaxSeizedPosBuild_Left = Math.Min(MaxSeizedPosBuild_Left, m_Linechart.Left - 6);
            // Union of the old and new bounds, each grown by 6 pixels, as in ChangePosition, so
            // the caller can repaint both the area left and the area covered.
            MaxSeizedPosBuild_Top = Math.Min(MaxSeizedPosBuild_Top, m_Linechart.Top - 6);
            MaxSeizedPosBuild_Right = Math.Max(MaxSeizedPosBuild_Right, m_Linechart.Left + m_Linechart.Width + 6);
            MaxSeizedPosBuild_Buttom = Math.Max(MaxSeizedPosBuild_Buttom, m_Linechart.Top + m_Linechart.Height + 6);
            rc = new Rectangle(MaxSeizedPosBuild_Left, MaxSeizedPosBuild_Top, MaxSeizedPosBuild_Right - MaxSeizedPosBuild_Left, MaxSeizedPosBuild_Buttom - MaxSeizedPosBuild_Top);

            return newCursor;
        }

        /// <summary>
        /// ReadFrom reads this layout node by node, so the order is fixed: attributes,
        /// LineDiaItemsLeft, LineDiaItemsRight, DataReduction, TopLeft. Colors are written as ARGB
        /// integers and the font style as an integer. Each item becomes a child named Line1, Line2
        /// and so on. Enable is written by bool.ToString and Time as the enum name, which matches
        /// Boolean.Parse and Enum.Parse on reading. szStartElementName is passed on only to the
        /// anchor.
        /// </summary>
        public virtual void SaveTo(XmlTextWriter x, string szStartElementName)
        {
            int FontStyleInt = (int)m_Linechart.Font.Style;

            x.WriteStartElement("LineDia1His");   // internal representation (UML)		
            x.WriteAttributeString("Width", UTILS.ValueToString(width));
            x.WriteAttributeString("Height", UTILS.ValueToString(height));
            x.WriteAttributeString("ChartColor", this.ChartColor.ToArgb().ToString());
            x.WriteAttributeString("Bordered", UTILS.ValueToString((int)Border));
            x.WriteAttributeString("TxtColor", this.ForeColor.ToArgb().ToString());
            x.WriteAttributeString("Fontname", m_Linechart.Font.Name);
            x.WriteAttributeString("Fontsize", UTILS.ValueToString(m_Linechart.Font.Size));
            x.WriteAttributeString("Fontstyle", UTILS.ValueToString(FontStyleInt));
            x.WriteAttributeString("Header", this.Header);
            x.WriteAttributeString("ScaleLeft", YAxisText);
            x.WriteAttributeString("ScaleRight", Y2AxisText);

            x.WriteStartElement("LineDiaItemsLeft");
            if (m_Itemparam1 != null)
                x.WriteAttributeString("NoOfItems", m_Itemparam1.Length.ToString());
            else
                x.WriteAttributeString("NoOfItems", "0");
            if (m_Itemparam1 != null && m_Itemparam1.Length > 0)
            {
                for (int i = 0; i < m_Itemparam1.Length; i++)
                {
                    int nr = i + 1;
                    m_Itemparam1[i].SaveTo(x, "Line" + nr.ToString());
                }
            }
            x.WriteEndElement();
            x.Flush();

            x.WriteStartElement("LineDiaItemsRight");
            if (m_Itemparam2 != null)
                x.WriteAttributeString("NoOfItems", m_Itemparam2.Length.ToString());
            else
                x.WriteAttributeString("NoOfItems", "0");
            if (m_Itemparam2 != null && m_Itemparam2.Length > 0)
            {
                for (int i = 0; i < m_Itemparam2.Length; i++)
                {
                    int nr = i + 1;
                    m_Itemparam2[i].SaveTo(x, "Line" + nr.ToString());
                }
            }
            x.WriteEndElement();

            x.WriteStartElement("DataReduction");
            x.WriteAttributeString("Enable", this.m_bReductionMode.ToString());
            x.WriteAttributeString("Time", this.m_TimeMode.ToString());
            x.WriteEndElement();
            x.Flush();

            x.WriteStartElement("TopLeft");
            anchors[0].SaveTo(x, szStartElementName);
            x.WriteEndElement();

            x.WriteEndElement();
            x.Flush();
        }


        /// <summary>
        /// Runs the same two steps that end the PointF and copy constructors. This is for an object
        /// made by the default constructor whose fields were set some other way than through
        /// ReadFrom.
        /// </summary>
        public void InitParameters()
        {
            SetBarChartParameter();
            SetEvents();

        }
        /// <summary>
        /// The reader must stand on the LineDia1His element. Attributes may come in any order, and
        /// unknown ones are skipped. A font is built only when Fontname is present, with size 10
        /// and style 0 when their attributes are missing.
        /// </summary>
        public virtual void ReadFrom(XmlTextReader x, string szStartElementName)
        {
            float newWidth = 0;
            float newHeight = 0;
            string fontName = null;
            float fontSize = 10;
            int fontStyle = 0;
            int noOfLeftItems = 0;
            int noOfRightItems = 0;

            while (x.MoveToNextAttribute())
            {
                switch (x.Name)
                {
                    case "Width":
                        newWidth = UTILS.ParseForFloat(x.Value);
                        break;
                    case "Height":
                        newHeight = UTILS.ParseForFloat(x.Value);
                        break;
                    case "ChartColor":
                        this.ChartColor = Color.FromArgb(UTILS.ParseForInt(x.Value));
                        break;
                    case "Bordered":
                        Border = (BorderStyle)UTILS.ParseForInt(x.Value);
                        break;
                    case "TxtColor":
                        this.ForeColor = Color.FromArgb(UTILS.ParseForInt(x.Value));
                        break;
                    case "Fontname":
                        fontName = x.Value;
                        break;
                    case "Fontsize":
                        fontSize = UTILS.ParseForFloat(x.Value);
                        break;
                    case "Fontstyle":
                        fontStyle = UTILS.ParseForInt(x.Value);
                        break;
                    case "Header":
                        this.Header = x.Value;
                        break;
                    case "ScaleLeft":
                        YAxisText = x.Value;
                        break;
                    case "ScaleRight":
                        Y2AxisText = x.Value;
                        break;
                    default:
                        break;
                }
            }
            if (fontName != null)
                this.m_Linechart.Font = new Font(fontName, fontSize, (FontStyle)(fontStyle));

            // Moving on from the last attribute takes the reader to the next node, which is
            // expected to be the left item list.
            x.Read();    // Item LineDiaLeft
            if (x.NodeType == XmlNodeType.Element && x.Name == @"LineDiaItemsLeft")
            {
                // Only the first attribute is checked. If it is not NoOfItems the count stays 0,
                // and the left array becomes empty.
                x.MoveToNextAttribute();
                if (x.Name == "NoOfItems")
                    noOfLeftItems = Int32.Parse(x.Value);
                this.m_Itemparam1 = new HisLineItemparam[noOfLeftItems];
                // Each child must be named Line1, Line2 and so on, in order. If a node has another
                // name, that slot keeps a default HisLineItemparam and the reader does not go
                // back.
                for (int j = 0; j < noOfLeftItems; j++)
                {
                    int nr = j + 1;
                    string name = "Line" + nr.ToString();
                    x.Read();
                    this.m_Itemparam1[j] = new HisLineItemparam();
                    if (x.NodeType == XmlNodeType.Element && x.Name == name)
                        this.m_Itemparam1[j].ReadFrom(x, name);
                }
            }
            // Steps over the left list's end tag, if present, to reach the right list.
            x.Read();
            if (x.NodeType == XmlNodeType.EndElement)
                x.Read();
            if (x.NodeType == XmlNodeType.Element && x.Name == @"LineDiaItemsRight")
            {

                x.MoveToNextAttribute();
                if (x.Name == "NoOfItems")
                    noOfRightItems = Int32.Parse(x.Value);
                // The array is created whenever the element is present, even with a count of 0, so
                // ItemParam2 can come back empty instead of null.
                this.m_Itemparam2 = new HisLineItemparam[noOfRightItems];
                for (int j = 0; j < noOfRightItems; j++)
                {
                    int nr = j + 1;
                    string name = "Line" + nr.ToString();
                    x.Read();
                    this.m_Itemparam2[j] = new HisLineItemparam();
                    if (x.NodeType == XmlNodeType.Element && x.Name == name)
                        this.m_Itemparam2[j].ReadFrom(x, name);
                }
            }

            x.Read();
            if (x.NodeType == XmlNodeType.EndElement)
                x.Read();

            // A missing DataReduction element leaves m_bReductionMode and m_TimeMode as they were.
            // Enum.Parse throws for a Time name that REDUCTIONTIME lacks.
            if (x.NodeType == XmlNodeType.Element && x.Name == @"DataReduction")
            {
                while (x.MoveToNextAttribute())
                {
                    switch (x.Name)
                    {
                        case "Enable":
                            m_bReductionMode = Boolean.Parse(x.Value);
                            break;
                        case "Time":
                            m_TimeMode = (REDUCTIONTIME)Enum.Parse(typeof(REDUCTIONTIME), x.Value);
                            break;
                        default:
                            break;
                    }
                }
                x.Read();
                if (x.NodeType == XmlNodeType.EndElement)
                    x.Read();
            }

            // Both conditions must hold, so the reader moves one node only when it stands on a
            // non-element, such as an end tag or whitespace.
            if (x.NodeType != XmlNodeType.Element && x.Name != @"TopLeft")
            {
                x.Read();
            }

            // Steps into TopLeft, and the anchor reads itself from there.
            if (x.NodeType == XmlNodeType.Element && x.Name == @"TopLeft")
            {
                x.Read();
                anchors[0].ReadFrom(x, szStartElementName);
            }
            // Skips forward to the next end element, leaving the reader there for the caller.
            while (x.NodeType != XmlNodeType.EndElement)
                x.Read();

            // Width runs first and uses the old height for the middle anchors, then Height places
            // every anchor again with both new values. Both setters build the other seven anchors
            // from the top-left just read.
            Width = newWidth;
            Height = newHeight;

            SetBarChartParameter();
            SetEvents();

        }

        /// <summary>
        /// Copies the anchor position and size onto the control, for use after Width, Height or
        /// Location changed only the anchors.
        /// </summary>
        public void SetToNewSizeAndPosition()
        {
            m_Linechart.Left = Convert.ToInt32(anchors[0].CenterX);
            m_Linechart.Top = Convert.ToInt32(anchors[0].CenterY);
            m_Linechart.Height = Convert.ToInt32(this.Height);
            m_Linechart.Width = Convert.ToInt32(this.Width);
        }

        /// <summary>
        /// Only changes to item configuration rebuild the curves: an ITEMANDPID, a field inside a
        /// HisLineItemparam, or an array of either. Colors, texts and font setters already write to
        /// the control. Any exception, for example from a grid item without a parent, is caught and
        /// ignored.
        /// </summary>
        public void PropertyChanged(PropertyValueChangedEventArgs e)
        {
            try
            {
                if (e.ChangedItem.Value != null && e.ChangedItem.Value.GetType() == typeof(ITEMANDPID))
                {
                    SetBarChartParameter();
                }
                else if (e.ChangedItem.Parent.Value != null && e.ChangedItem.Parent.Value.GetType() == typeof(HisLineItemparam))
                {
                    SetBarChartParameter();
                }
                else if (e.ChangedItem.Value != null && e.ChangedItem.Value.GetType() == typeof(ITEMANDPID[]))
                {
                    SetBarChartParameter();
                }
                else if (e.ChangedItem.Value != null && e.ChangedItem.Value.GetType() == typeof(HisLineItemparam[]))
                {
                    SetBarChartParameter();
                }
            }
            catch
            { }

        }

        #endregion

        #region static methods

        /// <summary>
        /// convert a LineDiaAnchors to its array index
        /// </summary>
        public static int LineDiaAnchorsToInt(LineDiaAnchors x)
        {
            // Array index of each anchor. Inside, None and any other value give -1, which throws
            // IndexOutOfRangeException when used as an index into anchors.
            switch (x)
            {
                case LineDiaAnchors.TopLeft:
                    return 0;
                case LineDiaAnchors.TopMiddle:
                    return 1;
                case LineDiaAnchors.TopRight:
                    return 2;
                case LineDiaAnchors.CenterLeft:
                    return 3;
                case LineDiaAnchors.CenterRight:
                    return 4;
                case LineDiaAnchors.BottomLeft:
                    return 5;
                case LineDiaAnchors.BottomMiddle:
                    return 6;
                case LineDiaAnchors.BottomRight:
                    return 7;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// convert an array index to LineDiaAnchors
        /// </summary>
        public static LineDiaAnchors IntToLineDiaAnchors(int x)
        {
            // Reverse of LineDiaAnchorsToInt. Indexes outside 0..7 give None.
            switch (x)
            {
                case 0:
                    return LineDiaAnchors.TopLeft;
                case 1:
                    return LineDiaAnchors.TopMiddle;
                case 2:
                    return LineDiaAnchors.TopRight;
                case 3:
                    return LineDiaAnchors.CenterLeft;
                case 4:
                    return LineDiaAnchors.CenterRight;
                case 5:
                    return LineDiaAnchors.BottomLeft;
                case 6:
                    return LineDiaAnchors.BottomMiddle;
                case 7:
                    return LineDiaAnchors.BottomRight;
                default:
                    return LineDiaAnchors.None;
            }
        }

        #endregion

        #region indexer

        /// <summary>
        /// Hands out and takes in clones only. None gives null on get and is ignored on set. Inside
        /// maps to -1 and raises IndexOutOfRangeException both ways, and a null value on set throws
        /// when Clone is called.
        /// </summary>
        public Anchor this[LineDiaAnchors x]
        {
            get
            {
                if (x == LineDiaAnchors.None) return null;
                return anchors[LineDiaAnchorsToInt(x)].Clone();
            }
            set
            {
                if (x != LineDiaAnchors.None)
                    anchors[LineDiaAnchorsToInt(x)] = value.Clone();
            }
        }

        #endregion

        #region properties

        /// <summary>
        /// Returns or sets the first color of 
        /// the element
        /// </summary>
        [GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES", DisplayNameId = "BACKGROUNDCOLORPROP", DescriptionId = "BACKGROUNDCOLORPROPDESCR")]
        [PropertyOrder(0)]
        public Color ChartColor
        {
            // Reads and writes the control's BackColor. SaveTo stores it as an ARGB integer.
            get { return m_Linechart.BackColor; }
            set
            {
                m_Linechart.BackColor = value;
            }
        }


        /// <summary>
        /// Returns or sets the bordered flag of 
        /// the output field
        /// </summary>
        [PropertyOrder(1)]
        [GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES", DisplayNameId = "BORDERSTYLEROP", DescriptionId = "BORDERSTYLEROPDESCR")]
        public BorderStyle Border
        {
            // Written to the control. SetBarChartParameter puts it back to FixedSingle on every
            // call, including the one at the end of ReadFrom.
            get { return m_Linechart.BorderStyle; }
            set { m_Linechart.BorderStyle = value; }
        }

        /// <summary>
        /// Returns or sets the font of 
        /// the textoutput field
        /// </summary>
        [GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES", DisplayNameId = "FONTPROP", DescriptionId = "FONTPROPDESCR")]
        [PropertyOrder(2)]
        public Font ChartFont
        {
            // Shares the control's Font object. SaveTo stores its name, size and style.
            get { return m_Linechart.Font; }
            set { m_Linechart.Font = value; }
        }

        /// <summary>
        /// Returns or sets the font color of 
        /// the element
        /// </summary>
        [PropertyOrder(3)]
        [GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES", DisplayNameId = "OBJECT_TXTCOL", DescriptionId = "TXTOUT_DESCR_TXTCOL")]
        public Color ForeColor
        {
            get { return m_Linechart.ForeColor; }
            set { m_Linechart.ForeColor = value; }
        }

        /// <summary>
        /// sets or gets the width
        /// </summary>
        [PropertyOrder(4)]
        [GlobalizedPropertyAttribute(CategoryId = "Bardia_OTHERS", DisplayNameId = "OBJECT_WIDTH", DescriptionId = "Bardia_DESCR_WIDTH")]
        public float Width
        {
            // Negative and zero widths become 0. The anchors are then rebuilt from the TopLeft
            // anchor using the current height. With TopLeft (10,20), width 100 and height 50,
            // TopRight comes to (110,20), CenterRight to (110,45) and BottomMiddle to (60,70). The
            // control itself is not moved; Paint, SetBarChartParameter or SetToNewSizeAndPosition
            // do that.
            set
            {
                if (value > 0.0f)
                    width = value;
                else
                    width = 0.0f;

                float X = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                float Y = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;

                X = X + this.width / 2;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].CenterX = X;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].CenterY = Y;
                X = X + this.width / 2;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].CenterX = X;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].CenterY = Y;
                X = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                Y = Y + this.height / 2;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].CenterX = X;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].CenterY = Y;
                X = X + this.width;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].CenterX = X;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].CenterY = Y;
                X = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                Y = Y + this.height / 2;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterX = X;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterY = Y;
                X = X + this.width / 2;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].CenterX = X;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].CenterY = Y;
                X = X + this.width / 2;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterX = X;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterY = Y;
            }

            get { return width; }
        }

        /// <summary>
        /// sets or gets the height
        /// </summary>
        [GlobalizedPropertyAttribute(CategoryId = "Bardia_OTHERS", DisplayNameId = "OBJECT_HEIGHT", DescriptionId = "Bardia_DESCR_HEIGHT")]
        [PropertyOrder(5)]
        public float Height
        {
            // Same clamp and the same rebuild as Width, using the current width. Setting Width and
            // then Height, as ReadFrom does, leaves every anchor in line with both values.
            set
            {
                if (value > 0.0f)
                    height = value;
                else
                    height = 0.0f;

                float X = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                float Y = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;

                X = X + this.width / 2;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].CenterX = X;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].CenterY = Y;
                X = X + this.width / 2;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].CenterX = X;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].CenterY = Y;
                X = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                Y = Y + this.height / 2;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].CenterX = X;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].CenterY = Y;
                X = X + this.width;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].CenterX = X;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].CenterY = Y;
                X = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                Y = Y + this.height / 2;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterX = X;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterY = Y;
                X = X + this.width / 2;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].CenterX = X;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].CenterY = Y;
                X = X + this.width / 2;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterX = X;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterY = Y;
            }
            get { return height; }
        }

        /// <summary>
        /// the rel pos of the left top corner
        /// </summary>
        [PropertyOrder(6)]
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OTHERS", DisplayNameId = "OBJECT_LOCATION", DescriptionId = "OBJECT_DESCR_LOCATION")]
        public Point Location
        {
            // Negative coordinates are clamped to 0 and every anchor is placed directly from the
            // new corner and the current size. The getter rounds the corner up with Point.Ceiling,
            // so (10.2, 5.0) reads back as (11, 5).
            set
            {
                float newX;
                float newY;
                if (value.X > 0)
                    newX = value.X;
                else
                    newX = 0;
                if (value.Y > 0)
                    newY = value.Y;
                else
                    newY = 0;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX = newX;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].CenterX = newX;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterX = newX;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].CenterX = newX + width;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].CenterX = newX + width;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterX = newX + width;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].CenterX = newX + width / 2;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].CenterX = newX + width / 2;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY = newY;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].CenterY = newY + height / 2;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterY = newY + height;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].CenterY = newY;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].CenterY = newY + height / 2;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterY = newY + height;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].CenterY = newY;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].CenterY = newY + height;

            }
            get
            {
                return Point.Ceiling(this.anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].Center);
            }
        }

        /// <summary>
        /// ItemID 1
        /// </summary>
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ITEMS1", DescriptionId = "SQUARE_DESCR_ITEMS1")]
        [PropertyOrder(7)]
        public HisLineItemparam[] ItemParam1
        {
            // Stores the caller's array reference without rebuilding the curves. Curves change on
            // the next SetBarChartParameter, for example from PropertyChanged.
            get { return this.m_Itemparam1; }
            set
            {
                this.m_Itemparam1 = value;
            }
        }

        /// <summary>
        /// ItemID 2
        /// </summary>
        [PropertyOrder(8)]
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ITEMS2", DescriptionId = "SQUARE_DESCR_ITEMS2")]
        public HisLineItemparam[] ItemParam2
        {
            get { return this.m_Itemparam2; }
            set
            {
                this.m_Itemparam2 = value;
            }
        }

        /// <summary>
        /// sets or gets the header
        /// </summary>
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_HEADER", DescriptionId = "SQUARE_DESCR_HEADER")]
        [PropertyOrder(9)]
        public string Header
        {
            // The title shows only for non-empty text.
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    m_Linechart.GraphPane.Title.IsVisible = true;
                }
                else
                {
                    m_Linechart.GraphPane.Title.IsVisible = false;
                }
                m_Linechart.GraphPane.Title.Text = value;
            }
            get { return m_Linechart.GraphPane.Title.Text; }
        }

        /// <summary>
        /// Sets or returns the scale text of the scale left
        /// </summary>
        [PropertyOrder(10)]
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_LEFTSCALETEXT", DescriptionId = "SQUARE_DESCR_LEFTSCALETEXT")]
        public string YAxisText
        {
            // Left axis title, shown only when non-empty. SaveTo writes it as ScaleLeft.
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    m_Linechart.GraphPane.YAxis.Title.IsVisible = true;
                }
                else
                {
                    m_Linechart.GraphPane.YAxis.Title.IsVisible = false;
                }
                m_Linechart.GraphPane.YAxis.Title.Text = value;
            }
            get { return m_Linechart.GraphPane.YAxis.Title.Text; }
        }

        /// <summary>
        /// Sets or returns the scale text of the scale right
        /// </summary>
        [PropertyOrder(11)]
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_RIGHTSCALETEXT", DescriptionId = "SQUARE_DESCR_RIGHTSCALETEXT")]
        public string Y2AxisText
        {
            // Right axis title, shown only when non-empty. SaveTo writes it as ScaleRight.
            set
            {
                if (!String.IsNullOrEmpty(value))
                {
                    m_Linechart.GraphPane.Y2Axis.Title.IsVisible = true;
                }
                else
                {
                    m_Linechart.GraphPane.Y2Axis.Title.IsVisible = false;
                }
                m_Linechart.GraphPane.Y2Axis.Title.Text = value;
            }
            get { return m_Linechart.GraphPane.Y2Axis.Title.Text; }
        }

        /// <summary>
        /// Get / Set the REDUCTIONSTATE from output object
        /// </summary>
        /// 
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "ITEMPARAM_USEREDUCTION", DescriptionId = "ITEMPARAM_DESCR_USEREDUCTION")]
        [PropertyOrder(12)]
        public bool UseReduction
        {
            // Read again at every ReadHisData call, so it decides between raw and reduced tables
            // for each loaded day.
            set
            {
                m_bReductionMode = value;
            }
            get { return this.m_bReductionMode; }
        }

        /// <summary>
        /// Get / Set the reduction time from output object
        /// </summary>
        /// 
        [PropertyOrder(13)]
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "ITEMPARAM_REDUCTIONTIME", DescriptionId = "ITEMPARAM_DESCR_REDUCTIONTIME")]
        public REDUCTIONTIME ReductionTime
        {
            // Reduction period. GetReductionHisDataTable and ReadReductionHisData pass it to the
            // HISUTIL routines, and SaveTo writes it as an enum name.
            set
            {
                m_TimeMode = value;
            }
            get { return this.m_TimeMode; }
        }

        /// <summary>
        /// Sets or returns the BarColor
        /// </summary>
        /// 
        [Browsable(false)]
        public Color BarColor
        {
            // Acts on the first curve in the pane only. With no curves the setter does nothing and
            // the getter returns Color.Empty.
            set
            {
                if (m_Linechart.GraphPane.CurveList.Count > 0)
                {
                    m_Linechart.GraphPane.CurveList[0].Color = value;
                }
            }
            get
            {
                if (m_Linechart.GraphPane.CurveList.Count > 0)
                {
                    return m_Linechart.GraphPane.CurveList[0].Color;
                }
                return Color.Empty;
            }
        }

        /// <summary>
        /// Sets or returns the left value
        /// </summary>
        [Browsable(false)]
        public int Left
        {
            set
            {
                m_Linechart.Left = value;
            }
            get
            {
                return m_Linechart.Left;
            }
        }

        /// <summary>
        /// Sets or returns the top value
        /// </summary>
        [Browsable(false)]
        public int Top
        {
            set
            {
                m_Linechart.Top = value;
            }
            get
            {
                return m_Linechart.Top;
            }
        }


        /// <summary>
        /// Sets or returns the selected property
        /// </summary>
        [Browsable(false)]
        public bool Selected
        {
            set { selected = value; }
            get { return selected; }
        }

        [Browsable(false)]
        public object Value
        {
            // Replaces all points of the first curve with one point at X 0. The getter returns the
            // Y of the first point, or 0.0 when there is no curve or no point.
            set
            {
                if (m_Linechart.GraphPane.CurveList.Count > 0)
                {
                    m_Linechart.GraphPane.CurveList[0].Clear();
                    m_Linechart.GraphPane.CurveList[0].AddPoint(0, Convert.ToDouble(value));
                }
            }
            get
            {
                if (m_Linechart.GraphPane.CurveList.Count > 0)
                {
                    if (m_Linechart.GraphPane.CurveList[0].NPts > 0)
                        return m_Linechart.GraphPane.CurveList[0].Points[0].Y;
                    else
                        return 0.0d;
                }
                return 0.0d;
            }
        }

        /// <summary>
        /// Left axis lower limit, read from and written to the scale itself. SetHisGroupsAndItems
        /// writes here the smallest LOWEU reported by the left items.
        /// </summary>
        [Browsable(false)]
        public double LowEU
        {
            set
            {
                m_Linechart.GraphPane.YAxis.Scale.Min = value;
            }
            get
            {
                return m_Linechart.GraphPane.YAxis.Scale.Min;
            }
        }

        /// <summary>
        /// Left axis upper limit. SetHisGroupsAndItems writes here the largest HIGHEU reported by
        /// the left items.
        /// </summary>
        [Browsable(false)]
        public double HighEU
        {
            set
            {
                m_Linechart.GraphPane.YAxis.Scale.Max = value;
            }
            get
            {
                return m_Linechart.GraphPane.YAxis.Scale.Max;
            }
        }

        /// <summary>
        /// Right axis limits, stored on the Y2 scale and set from the right items' LOWEU and HIGHEU
        /// in SetHisGroupsAndItems.
        /// </summary>
        [Browsable(false)]
        public double LowEU2
        {
            get { return m_Linechart.GraphPane.Y2Axis.Scale.Min; }
            set { m_Linechart.GraphPane.Y2Axis.Scale.Min = value; }
        }

        [Browsable(false)]
        public double HighEU2
        {
            get { return m_Linechart.GraphPane.Y2Axis.Scale.Max; }
            set { m_Linechart.GraphPane.Y2Axis.Scale.Max = value; }
        }


        [Browsable(false)]
        public ZedGraphControl LineChart
        {
            // Returns the live control owned by this object, not a copy.
            get { return m_Linechart; }
        }

        [Browsable(false)]
        public System.Boolean HisReadIsDone
        {
            get { return m_HisReadIsDone; }
            set { m_HisReadIsDone = value; }
        }

        [Browsable(false)]
        public DateTime LastStartTime
        {
            get { return m_LastStartTime; }
            set { m_LastStartTime = value; }
        }

        [Browsable(false)]
        public DateTime LastEndTime
        {
            get { return m_LastEndTime; }
            set { m_LastEndTime = value; }
        }

        [Browsable(false)]
        public Hashtable Hisgroups
        {
            get { return m_HisGroups; }
            set { m_HisGroups = value; }
        }

        [Browsable(false)]
        public Anchor Anchor0
        {
            // Copies in both directions, like the indexer for TopLeft. SaveTo and ReadFrom use
            // anchors[0] as the stored position.
            get { return anchors[0].Clone(); }
            set { anchors[0] = value.Clone(); }
        }

        #endregion Properties

        #region History Routines

        #region DisplayChart_Init

        /// <summary>
        /// Returns false when there is no server, or when setup throws; the exception message goes
        /// to MESSAGE.Exception. The timer is created disabled and enabled only after the curves
        /// and properties are ready, so the first tick cannot draw into curves that are still being
        /// rebuilt.
        /// </summary>
        public bool InitHistoryOutput(DateTime StartTime, DateTime EndTime, Opc.Da.Server server, PELRAVELResources res, string szCulture, MSICONFIGSTRUCT configData, Hashtable pids)
        {
            try
            {
                if (server == null)
                    return false;

                HisDrawTimer = new Timer();
                HisDrawTimer.Enabled = false;
                HisDrawTimer.Interval = 10;
                HisDrawTimer.Tick += new EventHandler(this.HisDrawTimer_Tick);

                // Resets the read state. The row count and group index restart, and the requested
                // range is saved so each group can start from its beginning again.
                m_PIDs = pids;
                m_StartTime = StartTime;
                m_EndTime = EndTime;
                m_Res = res;
                m_ConfigData = configData;
                m_CultureString = szCulture;
                m_RowCount = 0;
                m_ActGroupNo = -1;
                this.LastStartTime = m_StartTime;
                this.LastEndTime = m_EndTime;

                // SetBarChartParameter must run first, because the property loop writes the
                // data-type tags to m_Curve1 and m_Curve2, which it rebuilds. The Y steps are
                // then worked out again for the limits the loop set.
                SetBarChartParameter();
                SetHisGroupsAndItems(server);
                GraphPane pane = m_Linechart.GraphPane;
                pane.YAxis.Scale.MajorStep = pane.YAxis.Scale.CalcYStepSize(HighEU - LowEU);
                pane.YAxis.Scale.MinorStep = pane.YAxis.Scale.CalcYStepSize(pane.YAxis.Scale.MajorStep * 2);
                pane.Y2Axis.Scale.MajorStep = pane.Y2Axis.Scale.CalcYStepSize(HighEU2 - LowEU2);
                pane.Y2Axis.Scale.MinorStep = pane.Y2Axis.Scale.CalcYStepSize(pane.Y2Axis.Scale.MajorStep * 2);

                // The 10 ms interval makes the first tick follow almost at once. Each tick decides
                // whether to re-enable the timer.
                HisDrawTimer.Enabled = true;
                return true;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return false;
        }


        /// <summary>
        /// Requests OPC properties for every item whose PID resolves to a name, left items first
        /// and then right items. It then sets axis limits, units, decimals, curve data types and
        /// the history group map. m_ValMode gets one entry for every item, resolved or not, so its
        /// index follows the item position. With left A and B, right C, and B not resolving,
        /// m_ValMode holds A, B and C while the request holds only A and C.
        /// </summary>
        private void SetHisGroupsAndItems(Opc.Da.Server server)
        {

            ItemIdentifier sItem = null;
            System.Collections.ArrayList[] itemsL = new System.Collections.ArrayList[2];

            // Only slot 0 of this list is used from here on.
            itemsL = new System.Collections.ArrayList[1];
            itemsL[0] = new System.Collections.ArrayList();

            // ItemParam1 must be non-null here; a null ItemParam2 counts as empty.
            m_ValMode = new REDUCTIONMODE[ItemParam1.Length + (ItemParam2 != null ? ItemParam2.Length : 0)];

            #region ItemParam1

            int cnt = 0;
            foreach (HisLineItemparam parm in ItemParam1)
            {

                string itemname = NICEUTILS.GetItemname(parm.PID, m_PIDs);

                m_ValMode[cnt++] = parm.ItemAndPid.ReductionMode;

                if (!String.IsNullOrEmpty(itemname))
                {
                    sItem = new ItemIdentifier();
                    sItem.ItemName = itemname;

                    // The client handle is the item name's hash code, so two items with the same
                    // name get the same handle.
                    sItem.ClientHandle = sItem.ItemName.GetHashCode();
                    itemsL[0].Add(sItem);
                    // A fresh identifier is made after each Add, so the next item does not
                    // overwrite the object already in the list.
                    sItem = new ItemIdentifier();
                    sItem.ItemName = null;
                    sItem.ItemPath = null;
                }
            }
            #endregion

            #region ItemParam2

            foreach (HisLineItemparam parm in ItemParam2 ?? new HisLineItemparam[0])
            {
                string itemname = NICEUTILS.GetItemname(parm.PID, m_PIDs);
                m_ValMode[cnt++] = parm.ItemAndPid.ReductionMode;

                if (!String.IsNullOrEmpty(itemname))
                {
                    // sItem is not null after the left loop, which always leaves a fresh
                    // identifier behind. The check matters only when the left loop ran no
                    // iterations.
                    if (sItem == null)
                        sItem = new ItemIdentifier();
                    sItem.ItemName = itemname;
                    sItem.ClientHandle = sItem.ItemName.GetHashCode();
                    itemsL[0].Add(sItem);
                    sItem = new ItemIdentifier();
                    sItem.ItemName = null;
                    sItem.ItemPath = null;
                }
            }
            #endregion

            // Order matches the request order. GetPropertyListIndex later finds an item's position
            // in this array, and that position is also its index in pcList.
            Opc.ItemIdentifier[] items = new Opc.ItemIdentifier[(int)(itemsL[0].Count)];
            m_SelectedItems = new System.Collections.ArrayList[2];
            m_SelectedItems[0] = new System.Collections.ArrayList();
            m_SelectedItems[1] = new System.Collections.ArrayList();

            cnt = 0;
            foreach (Opc.ItemIdentifier iid in itemsL[0])
            {
                items[cnt++] = iid;
                m_SelectedItems[0].Add(iid.ItemName);
            }

            // One reduction channel per requested item.
            m_rChannels = new REDUCTIONCHANNEL[m_SelectedItems[0].Count + m_SelectedItems[1].Count];
            HISUTIL.InitReductionChannels(ref m_rChannels);

            Opc.Da.Server opcServer = server;

            // Now get all item properties
            Opc.Da.ItemPropertyCollection[] pcList = null;
            {
                // The indexes used on pcList below follow this array: 0 LOWEU, 1 HIGHEU, 10
                // ENGINEERINGUINTS, 11 NODECIMALS, 14 HISGROUP and 15 DATATYPE. Inserting or
                // reordering entries shifts those indexes.
                Opc.Da.PropertyID[] propertys = {
                        Opc.Da.Property.LOWEU,
                        Opc.Da.Property.HIGHEU,
                        Opc.Da.Property.LOLOACTIVE,
                        Opc.Da.Property.LOLOLIMIT,
						Opc.Da.Property.LOACTIVE,
						Opc.Da.Property.LOLIMIT,
						Opc.Da.Property.HIACTIVE,
						Opc.Da.Property.HILIMIT,
						Opc.Da.Property.HIHIACTIVE,
						Opc.Da.Property.HIHILIMIT,
                        Opc.Da.Property.ENGINEERINGUINTS,
                        Opc.Da.Property.NODECIMALS,
                        Opc.Da.Property.SCANRATE,
                        Opc.Da.Property.DESCRIPTION,
                        Opc.Da.Property.HISGROUP,
                        Opc.Da.Property.DATATYPE,
                    };
                // Returns one property collection per item in the items array, with values
                // included because the last argument is true.
                pcList = opcServer.GetProperties(items, propertys, true);

                // Sentinels for the fold over all left items. With limits 0..100 and -10..50, the
                // left axis becomes -10..100. If no item reports a value, a sentinel survives and
                // the axis keeps its limits.
                double minLowEU = Double.MaxValue;
                double maxHighEU = Double.MinValue;

                #region LowEu, HIghEU

                foreach (HisLineItemparam parm in ItemParam1)
                {
                    string itemname = NICEUTILS.GetItemname(parm.PID, m_PIDs);

                    if (!String.IsNullOrEmpty(itemname))
                    {
                        int index = GetPropertyListIndex(items, itemname);
                        if (index >= 0 && index < pcList.Length)
                        {
                            if (pcList[index][0].ResultID == Opc.ResultID.S_OK && pcList[index][0].Value != null)
                                minLowEU = Math.Min(minLowEU, (double)pcList[index][0].Value);      // LowEU
                            if (pcList[index][1].ResultID == Opc.ResultID.S_OK && pcList[index][1].Value != null)
                                maxHighEU = Math.Max(maxHighEU, (double)pcList[index][1].Value);    // HighEU

                            // Unit and decimal count are written into the item parameters, so
                            // later code reading Unit or NoDecimals gets the server's values.
                            if (pcList[index][10].ResultID == Opc.ResultID.S_OK && pcList[index][10].Value != null) parm.Unit = (string)pcList[index][10].Value;   // Unit
                            if (pcList[index][11].ResultID == Opc.ResultID.S_OK && pcList[index][11].Value != null) parm.NoDecimals = Convert.ToInt16(pcList[index][11].Value);   // NoDecimals
                            // Adds the PID to the list of its history group, creating the list on
                            // the first PID. Keys are never removed here, so calling this again
                            // adds the PIDs a second time.
                            if (pcList[index][14].ResultID == Opc.ResultID.S_OK && pcList[index][14].Value != null)
                            {
                                string historyGroup = pcList[index][14].Value.ToString();
                                if (!String.IsNullOrEmpty(historyGroup))
                                {
                                    if (this.Hisgroups == null)
                                        this.Hisgroups = new Hashtable();
                                    if (this.Hisgroups.ContainsKey(historyGroup))
                                    {
                                        ((System.Collections.ArrayList)this.Hisgroups[historyGroup]).Add(parm.PID);
                                    }
                                    else
                                    {
                                        this.Hisgroups[historyGroup] = new System.Collections.ArrayList();
                                        ((System.Collections.ArrayList)this.Hisgroups[historyGroup]).Add(parm.PID);
                                    }
                                }
                            }
                            // The DATATYPE value becomes the curve's Tag. DrawLineDiagram draws
                            // step lines when the Tag equals typeof(bool).
                            if (pcList[index][15].Value != null && pcList[index][15].ResultID == Opc.ResultID.S_OK)
                                m_Curve1[index].Tag = pcList[index][15].Value;
                        }
                    }
                }
                if (minLowEU != Double.MaxValue) LowEU = minLowEU;
                if (maxHighEU != Double.MinValue) HighEU = maxHighEU;

                minLowEU = Double.MaxValue;
                maxHighEU = Double.MinValue;
                // Counts every right item, resolved or not, so curveIndex stays in line with the
                // positions in m_Curve2.
                int curveIndex = -1;
                foreach (HisLineItemparam parm in ItemParam2 ?? new HisLineItemparam[0])
                {
                    curveIndex++;
                    string itemname = NICEUTILS.GetItemname(parm.PID, m_PIDs);

                    if (!String.IsNullOrEmpty(itemname))
                    {
                        int index = GetPropertyListIndex(items, itemname);
                        if (index >= 0 && index < pcList.Length)
                        {
                            if (pcList[index][0].ResultID == Opc.ResultID.S_OK && pcList[index][0].Value != null)
                                minLowEU = Math.Min(minLowEU, (double)pcList[index][0].Value);      // LowEU
                            if (pcList[index][1].ResultID == Opc.ResultID.S_OK && pcList[index][1].Value != null)
                                maxHighEU = Math.Max(maxHighEU, (double)pcList[index][1].Value);    // HighEU

                            if (pcList[index][10].ResultID == Opc.ResultID.S_OK && pcList[index][10].Value != null) parm.Unit = (string)pcList[index][10].Value;   // Unit
                            if (pcList[index][11].ResultID == Opc.ResultID.S_OK && pcList[index][11].Value != null) parm.NoDecimals = Convert.ToInt16(pcList[index][11].Value);   // NoDecimals
                            if (pcList[index][14].ResultID == Opc.ResultID.S_OK && pcList[index][14].Value != null)
                            {
                                string historyGroup = pcList[index][14].Value.ToString();
                                if (!String.IsNullOrEmpty(historyGroup))
                                {
                                    if (this.Hisgroups == null)
                                        this.Hisgroups = new Hashtable();
                                    if (this.Hisgroups.ContainsKey(historyGroup))
                                    {
                                        ((System.Collections.ArrayList)this.Hisgroups[historyGroup]).Add(parm.PID);
                                    }
                                    else
                                    {
                                        this.Hisgroups[historyGroup] = new System.Collections.ArrayList();
                                        ((System.Collections.ArrayList)this.Hisgroups[historyGroup]).Add(parm.PID);
                                    }
                                }
                            }
                            if (pcList[index][15].Value != null && pcList[index][15].ResultID == Opc.ResultID.S_OK)
                                m_Curve2[curveIndex].Tag = pcList[index][15].Value;
                        }
                    }
                }
                // Same fold as for the left axis, applied to the Y2 limits.
                if (minLowEU != Double.MaxValue) LowEU2 = minLowEU;
                if (maxHighEU != Double.MinValue) HighEU2 = maxHighEU;
                #endregion
            }
        }

        /// <summary>
        /// Linear search for the first exact, case-sensitive name match. Returns -1 when nothing
        /// matches.
        /// </summary>
        int GetPropertyListIndex(Opc.Da.Item[] items, string Itemname)
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].ItemName == Itemname)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Same search over the identifiers used in the property request. The index found is also
        /// the position in pcList.
        /// </summary>
        int GetPropertyListIndex(Opc.ItemIdentifier[] items, string Itemname)
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].ItemName == Itemname)
                    return i;
            }
            return -1;
        }

        #endregion

        #region HisDrawTimer_Tick
        /// <summary>
        /// The timer is switched off first so a long read cannot start again inside itself. The
        /// first tick chooses the first group. While ReadHisData returns true the same group keeps
        /// going. When it returns false, the next group starts from LastStartTime, and after the
        /// last group HisReadIsDone is set. With two groups, group 0 is read day by day, then group
        /// 1, and then reading stops.
        /// </summary>
        private void HisDrawTimer_Tick(object sender, EventArgs e)
        {
            HisDrawTimer.Enabled = false;
            if (m_ActGroupNo < 0 && Hisgroups != null && Hisgroups.Count > 0)
            {
                // Keys are copied from the Hashtable each time. The index into them stays stable
                // only while the table is not changed between ticks.
                string[] Keys = new string[Hisgroups.Count];
                Hisgroups.Keys.CopyTo(Keys, 0);
                m_ActGroupNo = 0;
                m_HisGroupName = Keys[0];
            }
            if (ReadHisData())
            {
                HisDrawTimer.Interval = 10;
                HisDrawTimer.Enabled = true;
                // Invalidate followed by Update repaints the chart at once, so each batch shows
                // before the next tick.
                this.m_Linechart.Invalidate();
                this.m_Linechart.Update();
            }
            else
            {
                if (Hisgroups != null && m_ActGroupNo < Hisgroups.Count - 1)
                {
                    string[] Keys = new string[Hisgroups.Count];
                    m_ActGroupNo++;
                    m_StartTime = this.LastStartTime;
                    m_EndTime = this.LastEndTime;
                    Hisgroups.Keys.CopyTo(Keys, 0);
                    m_HisGroupName = Keys[m_ActGroupNo];
                    HisDrawTimer.Interval = 10;
                    HisDrawTimer.Enabled = true;
                    return;
                }
                else
                {
                    this.HisReadIsDone = true;
                    this.m_Linechart.Invalidate();
                    this.m_Linechart.Update();
                }
            }
        }
        #endregion

        /// <summary>
        /// Opens the day file of the current group: the history path from HISUTIL.GetHisPath, plus
        /// a folder named after the group, plus the group name, an underscore and StartTime
        /// formatted as ddMMyyyy. So there is one file per group per day. It reads MeasValues rows
        /// between StartTime and EndTime, and returns null when the read fails or throws; the
        /// exception is written to the log.
        /// </summary>
        DataTable GetHisDataTable(DateTime StartTime, DateTime EndTime)
        {
            try
            {
                DBFILE dbFile = HISUTIL.GetHisPath(Application.ExecutablePath, this.m_ConfigData.CnfData);

                dbFile.Path += "\\" + m_HisGroupName;
                string GrpPrefix = m_HisGroupName + "_";
                string FileName = GrpPrefix + StartTime.ToString("ddMMyyyy");
                dbFile.FileName = FileName;

                int DbFormat = this.m_ConfigData.CnfConfig.DbFormat;
                System.Data.DataTable dt = null;

                DatabaseAccess dbAccess = new DatabaseAccess(dbFile, DbFormat, m_CultureString);

                string sql = Global.MakeSqlStringForDateTime(StartTime, EndTime, DbFormat, "MeasValues");

                if (dbAccess.GetDataTable(ref dt, sql, "MeasValues"))
                {
                    dbAccess.CloseDB();
                    return dt;
                }
            }
            catch (Exception err)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-LD50) Exception: " + err.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns null at once when reduction is off. Otherwise it reads the same day file as
        /// GetHisDataTable. Read rows are turned into reduced rows in m_ReductionDT, and
        /// m_rChannels can change between calls. When the read fails on the final day, the reduced
        /// table is completed from the channel state alone. It returns m_ReductionDT only when the
        /// HISUTIL call reports success.
        /// </summary>
        DataTable GetReductionHisDataTable(DateTime StartTime, DateTime EndTime, bool bFinalDay)
        {
            if (m_bReductionMode == false)
                return null;
            try
            {
                bool retVal = false;
                DBFILE dbFile = HISUTIL.GetHisPath(Application.ExecutablePath, this.m_ConfigData.CnfData);

                dbFile.Path += "\\" + m_HisGroupName;
                string GrpPrefix = m_HisGroupName + "_";
                string FileName = GrpPrefix + StartTime.ToString("ddMMyyyy");
                dbFile.FileName = FileName;

                int DbFormat = this.m_ConfigData.CnfConfig.DbFormat;
                System.Data.DataTable dt = null;

                DatabaseAccess dbAccess = new DatabaseAccess(dbFile, DbFormat, m_CultureString);

                string sql = Global.MakeSqlStringForDateTime(StartTime, EndTime, DbFormat, "MeasValues");

                if (dbAccess.GetDataTable(ref dt, sql, "MeasValues"))
                {
                    // Wir müssen den Datensatz mindestens
                    // gegen Null prüfen, da es sonst zu einer Exception kommen kann.
                    if (dt != null && dt.Rows.Count > 0)
                        // alle gelesenen Zeilen in die Reduktionstabelle umrechnen
                        retVal = HISUTIL.GetReductionDataTable(m_SelectedItems, dt, ref m_rChannels, m_TimeMode, m_ValMode, m_StartTime, m_EndTime, m_PIDs, ref m_ReductionDT, bFinalDay);
                }
                else
                {
                    // am letzten Tag den zuletzt geschriebenen Datensatz aus den
                    // berechneten Reduktionswerten im m_rChannels-Array komplettieren
                    if (bFinalDay == true && m_ReductionDT != null)
                        retVal = HISUTIL.GetReductionDataTable(ref m_rChannels, m_TimeMode, m_ValMode, m_StartTime, m_EndTime, m_PIDs, ref m_ReductionDT, bFinalDay);
                }

                dbAccess.CloseDB();
                // wenn es gelungen ist, die gemittelten Werte zu berechnen, dann liegt die Mittelwerttabelle bereit im m_ReductionDT-Objekt
                if (retVal == true)
                    return m_ReductionDT;
            }
            catch (Exception err)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-LD50) Exception: " + err.Message);
            }
            return null;
        }

        /// <summary>
        /// Lesen von HistoryDatentabellen --> Meßwerte und laufende Diagramm generieren
        /// </summary>
        /// <returns></returns>
        private bool ReadHisData()
        {
            // Draws the current group in steps across timer ticks. m_RowCount 0 loads a table for
            // m_StartTime..m_EndTime. Rows are drawn in batches, and the method returns true while
            // rows are left or more days follow. Once the day that holds m_EndTime is done, it
            // shows a notice if nothing was drawn, resets the state and returns false. An
            // exception is logged and also returns false, which the timer takes as the end of the
            // group.
            if (m_bReductionMode == true)
                return ReadReductionHisData();
            try
            {
                if (m_RowCount <= 0)
                {
                    m_DT = GetHisDataTable(m_StartTime, m_EndTime);
                    m_PrevRefNo = -1;

                    if (!m_bInitDone)
                    {
                        m_bInitDone = true;
                    }
                }
                // wir prüfen besser auch gegen Null
                if (m_DT != null && m_DT.Rows.Count > 0 && m_DT.Rows.Count > m_RowCount)
                {
                    // Wir müssen den Datensatz mindestens
                    // gegen Null prüfen, da es sonst zu einer Exception kommen kann.
                    {
                        // A batch stops after 10,000 rows once 2 seconds have passed, or after 15
                        // seconds in any case. Drawing 5,000 rows a second, it stops just after
                        // row 10,000, and the next tick carries on from m_RowCount.
                        DateTime timeStart = TordeVel.HighResClock.Now;
                        for (int i = 0; i < m_DT.Rows.Count; i++)
                        {
                            if (m_RowCount < m_DT.Rows.Count)
                            {
                                System.Data.DataRow dRow = m_DT.Rows[m_RowCount++];

                                m_bDataDrawn = true;

                                if (m_DiagramMode > 1)
                                    DrawLineDiagram(dRow, ref m_PrevRefNo);
                                else
                                    DrawLineDiagram(dRow, ref m_PrevRefNo);

                                TimeSpan span = TordeVel.HighResClock.CalcTimeSpan(timeStart, TordeVel.HighResClock.Now);
                                if (i >= 10000 && span.TotalSeconds > 2 || span.TotalSeconds > 15)	// große Tabellen bei 10.000 Rows, kleine beim timeout
                                    break;
                            }
                        }
                    }
                }
                // wenn der Tagesbedarf vollständig ist, dann umschalten auf den nächsten Tag, sonst die 
                // Timertick-Methode wieder starten
                if (!(m_DT == null || m_RowCount >= m_DT.Rows.Count))
                {
                    // Rows are left in this table, so the timer comes back to the same day.
                    return true;
                }
                // jetzt ist die DataTable vollständig abgearbeitet
                m_StartTime = m_StartTime.AddDays(1);
                // Truncates to midnight, so only the first day starts at the requested time; every
                // later day starts at 00:00. A start of 14:30 moves to 00:00 of the next day.
                m_StartTime = new DateTime(m_StartTime.Year, m_StartTime.Month, m_StartTime.Day);
                // Every day before the end is loaded. With a range from 10:00 on day 1 to 08:00 on
                // day 3, days 1, 2 and 3 are read, because midnight of day 3 is still before
                // 08:00. Midnight of day 4 then ends the group. Each later query runs from that
                // midnight to the overall end, but only one day's file is opened.
                if (m_StartTime < m_EndTime)
                {
                    m_DT = null;
                    m_RowCount = 0;
                }
                else
                {
                    // wenn wir das Ende des Datensatzes erreicht haben, dann aufhören zu zeichnen
                    if (m_bDataDrawn)
                    {
                        m_bDataDrawn = false;
                    }
                    else
                    {
                        // The notice appears only when no row was drawn for this group since the
                        // last pass ended.
                        MessageBox.Show(m_Res.GetString("NO_HISDATA"), m_Res.GetString("INFO"),
                                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    // Variablen reinitialisieren
                    m_RowCount = 0;
                    // Everything is put back so the next group starts by loading its first day.
                    m_xMin = Double.MaxValue;
                    m_bInitDone = false;

                    // DataTable löschen und aufhören zu zeichnen
                    if (m_DT != null)
                    {
                        m_DT.Clear();
                        m_DT.Dispose();
                    }
                    m_DT = null;
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                DebugInfo.AddMessageToLogFile(1, "(PPic-LD51) Exception: " + exp.Message);
            }
            return false;
        }

        //************************ ReductionMode ***********************
        private bool ReadReductionHisData()
        {
            // Same day-by-day batching as ReadHisData, but each day's table comes from
            // GetReductionHisDataTable. bFinalDay is true when the reduction period starting at
            // m_StartTime, cut off at m_EndTime, ends on the same date as m_StartTime. In that
            // case the reduction routine can finish its last reduced row.
            try
            {
                if (m_RowCount <= 0)
                {
                    bool bFinalDay = false;

                    // um zu prüfen, ob wir am letzten Tag sind, rechnen wir anhand des Modus den Endezeitpunkt aus
                    DateTime rStartTime = TordeVel.HISUTIL.MakeStartTimeValue(m_StartTime, m_TimeMode);
                    DateTime rEndTime = TordeVel.HISUTIL.MakeEndTimeValue(rStartTime, m_TimeMode);

                    // den Endezeitpunkt auf das Ende des Zeitraums begrenzen
                    if ((rEndTime - m_EndTime).TotalMilliseconds > 0)
                        rEndTime = m_EndTime;

                    // prüfen, ob wir am letzten Tag sind
                    bFinalDay = (m_StartTime.Date == rEndTime.Date);

                    m_PrevRefNo = -1;           // letzte ReferenzNummer im Datensatz zurücksetzen, erst ab hier wieder neu zählen
                    m_DT = GetReductionHisDataTable(m_StartTime, m_EndTime, bFinalDay);

                    if (!m_bInitDone)
                    {
                        m_bInitDone = true;
                    }
                }
                // wir prüfen besser auch gegen Null
                if (m_DT != null && m_DT.Rows.Count > 0 && m_DT.Rows.Count > m_RowCount)
                {
                    // Wir müssen den Datensatz mindestens
                    // gegen Null prüfen, da es sonst zu einer Exception kommen kann.
                    {
                        DateTime timeStart = TordeVel.HighResClock.Now;
                        for (int i = 0; i < m_DT.Rows.Count; i++)
                        {
                            if (m_RowCount < m_DT.Rows.Count)
                            {
                                System.Data.DataRow dRow = m_DT.Rows[m_RowCount++];

                                m_bDataDrawn = true;

                                if (m_DiagramMode > 1)
                                    DrawLineDiagram(dRow, ref m_PrevRefNo);
                                else
                                    DrawLineDiagram(dRow, ref m_PrevRefNo);

                                TimeSpan span = TordeVel.HighResClock.CalcTimeSpan(timeStart, TordeVel.HighResClock.Now);
                                if (i >= 10000 && span.TotalSeconds > 2 || span.TotalSeconds > 15)	// große Tabellen bei 10.000 Rows, kleine beim timeout
                                    break;
                            }
                        }
                    }
                }
                // wenn der Tagesbedarf vollständig ist, dann umschalten auf den nächsten Tag, sonst die 
                // Timertick-Methode wieder starten
                if (!(m_DT == null || m_RowCount >= m_DT.Rows.Count))
                {
                    return true;
                }
                // jetzt ist die DataTable vollständig abgearbeitet, m_StartTime auf den nächsten Tag setzen
                m_StartTime = m_StartTime.AddDays(1);
                m_StartTime = new DateTime(m_StartTime.Year, m_StartTime.Month, m_StartTime.Day);
                if (m_StartTime < m_EndTime)
                {
                    // The reduced table is set to null, so the next day's reduction call starts
                    // with null.
                    if (m_ReductionDT != null)
                        m_ReductionDT = null;
                    m_DT = null;
                    m_RowCount = 0;
                }
                else
                {
                    // wenn wir das Ende des Datensatzes erreicht haben, dann aufhören zu zeichnen
                    if (m_bDataDrawn)
                    {
                        m_bDataDrawn = false;
                    }
                    else
                    {
                        MessageBox.Show(m_Res.GetString("NO_HISDATA"), m_Res.GetString("INFO"),
                                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }

                    // Variablen reinitialisieren
                    m_RowCount = 0;
                    m_xMin = Double.MaxValue;
                    m_bInitDone = false;

                    // DataTable löschen und aufhören zu zeichnen
                    if (m_DT != null)
                    {
                        m_DT.Clear();
                        m_DT.Dispose();
                    }
                    m_DT = null;
                    return false;
                }
                return true;
            }
            catch (Exception exp)
            {
                DebugInfo.AddMessageToLogFile(1, "(PPic-LD51-1) Exception: " + exp.Message);
            }
            return false;
        }

        /// <summary>
        /// Splits one table row into channels with HISUTIL.ExtractHisChannelFromDatarow, and adds a
        /// point to each curve whose label equals the channel's item name. A row giving null or no
        /// channels draws nothing. All channels of a row share the timestamp of the first one, and
        /// the X axis is widened to include it. A failure is logged and also shown in a message
        /// box, once for each failing row.
        /// </summary>
        private void DrawLineDiagram(System.Data.DataRow dr, ref int PrevRefNo)
        {
            double val = 0.0;
            DateTime AnalogTime = DateTime.MinValue;
            Opc.Da.Quality quality = Quality.Good;

            int counter = 0;
            ArrayList hischannels;

            try
            {
                hischannels = HISUTIL.ExtractHisChannelFromDatarow(dr, m_PIDs, ref PrevRefNo);
                if (hischannels == null || hischannels.Count < 1)
                    return;

                foreach (TordeVel.HISCHANNEL pids in hischannels)
                {
                    if (counter == 0)
                    {
                        // Only the first channel's time is taken. Later channels in the same row
                        // are plotted at that same X.
                        AnalogTime = pids.dt;
                    }
                    counter++;
                    double time = AnalogTime.ToOADate();
                    // The axis only grows. A row earlier than the current X minimum lowers it, and
                    // a row later than the maximum raises it.
                    if (time < m_xMin)
                        m_xMin = time;
                    if (m_xMin < m_Linechart.GraphPane.XAxis.Scale.Min)
                        m_Linechart.GraphPane.XAxis.Scale.Min = m_xMin;
                    if (time > m_Linechart.GraphPane.XAxis.Scale.Max)
                        m_Linechart.GraphPane.XAxis.Scale.Max = time;

                    string Itemname = NICEUTILS.GetItemname(pids.pid, m_PIDs);

                    if (!String.IsNullOrEmpty(Itemname))
                    {
                        for (int i = 0; m_Curve1 != null && i < m_Curve1.Length; i++)
                        {
                            bool found = true;
                            // In reduction mode a left curve takes a channel only when every bit
                            // of its mode's code is set in the channel's modifier. With code 0x4,
                            // a modifier of 0x6 matches and 0x2 does not. m_ValMode[i] is the left
                            // item's own entry, since left items come first in m_ValMode.
                            if (m_bReductionMode)
                            {
                                int modifier = 0;
                                modifier = pids.modifier;
                                int code = HISUTIL.GetModifierCode(m_ValMode[i]);
                                if ((modifier & code) == code)
                                {
                                    found = true;
                                }
                                else
                                {
                                    found = false;
                                }
                            }
                            // Exact, case-sensitive match with the curve label set in
                            // SetBarChartParameter.
                            if (Itemname.CompareTo(m_Curve1[i].Label.Text) == 0)
                            {
                                if (found == true)
                                {
                                    int index = i;
                                    if (index >= 0 && index < m_Curve1.Length)
                                    {
                                        val = pids.dVal;
                                        quality.SetCode((short)pids.quality);
                                        // Bit auch setzen, wenn Modifier gesetzt ist
                                        if ((pids.modifier & (int)TordeVel.HISCOMMAND.CONDBQ_BREAK) == (int)TordeVel.HISCOMMAND.CONDBQ_BREAK)
                                        {
                                            // A break inserts a missing-value point 90% of the way
                                            // from the last point to the new time, so the line is
                                            // cut just before the new sample. With the last X at
                                            // 100.0 and time 100.1, the gap point goes at 100.09.
                                            // A curve with no points gets the gap at the new time.
                                            if (m_Curve1[i].Points.Count > 0)
                                            {
                                                double timeInterval = time - m_Curve1[i].Points[m_Curve1[i].Points.Count - 1].X;

                                                timeInterval = m_Curve1[i].Points[m_Curve1[i].Points.Count - 1].X + 0.9 * timeInterval;

                                                m_Curve1[i].AddPoint(timeInterval, Double.MaxValue);
                                            }
                                            else
                                                m_Curve1[i].AddPoint(time, Double.MaxValue);
                                        }

                                        // A sample that is not Good and whose quality bits are not
                                        // good is drawn as a missing value. This leaves a gap at
                                        // that time instead of plotting its value.
                                        if (quality != Quality.Good && (int)quality.QualityBits != (int)qualityBits.good)
                                        {
                                            m_Curve1[i].AddPoint(time, Double.MaxValue);
                                        }
                                        else
                                        {
                                            // The Tag is compared with typeof(bool) as an object
                                            // reference. Any other Tag, including none, plots the
                                            // raw value.
                                            if (m_Curve1[i].Tag != typeof(bool))
                                            {
                                                m_Curve1[i].AddPoint(time, val);
                                            }
                                            else
                                            {	/* hier entstehen die Stufen */
                                                // Bool data is drawn as steps. Values below 1 count
                                                // as 0 and all others as 1. When the level changes,
                                                // the old level is added again at the new time
                                                // before the new one, making a vertical edge. A
                                                // previous 0 and a new 1 at time t add (t,0) and
                                                // then (t,1).
                                                int lVal = val < 1 ? 0 : 1;
                                                int difCheckIndex = m_Curve1[i].Points.Count - 1;

                                                if (difCheckIndex >= 0)
                                                {
                                                    int difCheckValue = Convert.ToInt32(m_Curve1[i].Points[difCheckIndex].Y);

                                                    if (difCheckValue != lVal)
                                                        m_Curve1[i].AddPoint(time, (double)difCheckValue);
                                                }

                                                m_Curve1[i].AddPoint(time, lVal);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Right curves use the same break, quality and step rules as the left
                        // ones, but no reduction-mode filter is applied to them.
                        for (int i = 0; m_Curve2 != null && i < m_Curve2.Length; i++)
                        {
                            if (Itemname.CompareTo(m_Curve2[i].Label.Text) == 0)
                            {
                                int index = i;
                                if (index >= 0 && index < m_Curve2.Length)
                                {
                                    val = pids.dVal;
                                    quality.SetCode((short)pids.quality);
                                    // Bit auch setzen, wenn Modifier gesetzt ist
                                    if ((pids.modifier & (int)TordeVel.HISCOMMAND.CONDBQ_BREAK) == (int)TordeVel.HISCOMMAND.CONDBQ_BREAK)
                                    {
                                        if (m_Curve2[i].Points.Count > 0)
                                        {
                                            double timeInterval = time - m_Curve2[i].Points[m_Curve2[i].Points.Count - 1].X;

                                            timeInterval = m_Curve2[i].Points[m_Curve2[i].Points.Count - 1].X + 0.9 * timeInterval;

                                            m_Curve2[i].AddPoint(timeInterval, Double.MaxValue);
                                        }
                                        else
                                            m_Curve2[i].AddPoint(time, Double.MaxValue);
                                    }

                                    if (quality != Quality.Good && (int)quality.QualityBits != (int)qualityBits.good)
                                    {
                                        m_Curve2[i].AddPoint(time, Double.MaxValue);
                                    }
                                    else
                                    {
                                        if (m_Curve2[i].Tag != typeof(bool))
                                        {
                                            m_Curve2[i].AddPoint(time, val);
                                        }
                                        else
                                        {	/* hier entstehen die Stufen */
                                            int lVal = val < 1 ? 0 : 1;
                                            int difCheckIndex = m_Curve2[i].Points.Count - 1;

                                            if (difCheckIndex >= 0)
                                            {
                                                int difCheckValue = Convert.ToInt32(m_Curve2[i].Points[difCheckIndex].Y);

                                                if (difCheckValue != lVal)
                                                    m_Curve2[i].AddPoint(time, (double)difCheckValue);
                                            }

                                            m_Curve2[i].AddPoint(time, lVal);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-LD10) Exception: " + e.Message);
                System.Windows.Forms.MessageBox.Show(e.Message, "Exception",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Rebuilds the timestamp from DateAndTime truncated to whole seconds, plus dwNanoSec taken
        /// as TimeSpan ticks of 100 nanoseconds. A stored value of 5,000,000 therefore adds 0.5
        /// seconds.
        /// </summary>
        private System.DateTime GetDateValueFromDataRow(System.Data.DataRow dRow)
        {
            DateTime temptime = (DateTime)dRow["DateAndTime"];

            // wir brauchen die Millisec und die Nanosec
            DateTime time = new DateTime(temptime.Year, temptime.Month, temptime.Day,
                                            temptime.Hour, temptime.Minute, temptime.Second);

            TimeSpan span;

            Int64 ns = Convert.ToInt64(dRow["dwNanoSec"]);

            span = new TimeSpan(ns);    // erzeugt TimeSpan aus Nanosec = 100 Ticks

            time = time.Add(span);
            return time;
        }

        #endregion
    }
}
