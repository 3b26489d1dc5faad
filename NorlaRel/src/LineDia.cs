/*
 * Wraps a ZedGraph line-chart control as an element that can be moved and resized on an editing
 * canvas. Eight anchor points mark the corners and edge midpoints of the element's rectangle. The
 * constructors, the Width/Height/Location setters and ChangeSize rebuild those anchors from the
 * top-left one, and Paint or SetToNewSizeAndPosition copies that geometry onto the control.
 * SetBarChartParameter rebuilds the chart pane: a time axis spanning DisplayTime minutes from now,
 * a left Y axis for the first line list and a right Y2 axis for the second. It runs after
 * construction, after ReadFrom and after relevant property-grid edits. The control's mouse events
 * are raised again with coordinates shifted into the parent's space, and SaveTo and ReadFrom store
 * the element as XML whose child order both sides rely on.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Xml;
using System.Windows.Forms;
using ZedGraph;
using TordeVel;

namespace NorlaRel
{
    /// <summary>
    /// The PropertyOrder and GlobalizedProperty attributes on the members below carry sort
    /// positions and string ids, and this TordeVel converter is the type converter the property
    /// grid gets for this class.
    /// </summary>
    [TypeConverter(typeof(TordeVel.PropertiesDeluxeTypeConverter))]
    public class LineDia : IUMLtoXML
    {
        /// <summary>
        /// The four public mouse events are raised only from the handlers that SetEvents attaches
        /// to the chart control, and always with coordinates translated from the control's space
        /// into its parent's space.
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
        /// Lines plotted against the left Y axis. It starts as a one-element array, and only the
        /// rectangle constructor fills that slot before the chart is built.
        /// </summary>
        LineItemparam[] m_Itemparam1 = new LineItemparam[1];
        /// <summary>
        /// Lines plotted against the right Y2 axis. While this is null or empty,
        /// SetBarChartParameter hides the Y2 axis and adds no right-hand curves.
        /// </summary>
        LineItemparam[] m_Itemparam2;
        /// <summary>
        /// Action settings for the element. CheckMouseCoordForAction returns their ElemFunction for
        /// points inside the rectangle, and SaveTo/ReadFrom persist them between the line lists and
        /// the top-left anchor.
        /// </summary>
        Actionparam m_Actionparam = new Actionparam();
        /// <summary>
        /// The live chart control that every chart-facing property reads and writes directly. Its
        /// Left/Top/Width/Height are updated from the anchors by Paint, SetBarChartParameter and
        /// SetToNewSizeAndPosition.
        /// </summary>
        ZedGraphControl m_Linechart = new ZedGraphControl();
        /// <summary>
        /// Width of the visible time window in minutes. SetBarChartParameter uses it to set the X
        /// axis maximum to now plus this many minutes.
        /// </summary>
        int m_DisplayTime = 10;
        /// <summary>
        /// History flag. Within this class it is only stored, copied by the copy constructor and
        /// round-tripped through the "History" XML attribute.
        /// </summary>
        bool m_bWithHis = false;
        /// <summary>
        /// Maps an anchor position to its slot in the anchors array: TopLeft 0, TopMiddle 1,
        /// TopRight 2, CenterLeft 3, CenterRight 4, BottomLeft 5, BottomMiddle 6, BottomRight 7.
        /// Any other value, such as None or Inside, yields -1, which is not a valid array index.
        /// </summary>
        public static int LineDiaAnchorsToInt(LineDiaAnchors x)
        {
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
        /// Inverse of LineDiaAnchorsToInt for 0..7. Any other integer maps to None, which is how
        /// AnchorClicked turns a loop index into an enum value.
        /// </summary>
        public static LineDiaAnchors IntToLineDiaAnchors(int x)
        {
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

        /// <summary>
        /// Size of the anchors array. Every loop over the anchors counts up to this value, so it
        /// must stay equal to the number of positions LineDiaAnchorsToInt maps.
        /// </summary>
        public const int NUM_USE_CASE_ANCHORS = 8;

        protected float width;
        protected float height;
        /// <summary>
        /// Corner and edge-midpoint anchors, indexed through LineDiaAnchorsToInt. Slot 0 (TopLeft)
        /// is the reference point from which the other seven are rebuilt after a change of size or
        /// position.
        /// </summary>
        protected Anchor[] anchors = new Anchor[NUM_USE_CASE_ANCHORS];
        /// <summary>
        /// When true, Paint draws the eight anchors instead of invalidating the chart, and
        /// CheckMouseCoord reports resize and move cursors. When false, CheckMouseCoord leaves the
        /// cursor unchanged.
        /// </summary>
        protected bool selected;

        /// <summary>
        /// Creates only the eight default anchors. It does not configure the chart or attach mouse
        /// handlers; ReadFrom does both once it has replaced the line lists and read the geometry.
        /// </summary>
        public LineDia()
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
            {
                anchors[i] = new Anchor();
            }
        }

        /// <summary>
        /// Builds the anchors by walking clockwise around the rectangle from the top-left, cloning
        /// the moving anchor at each stop. For inTL (0,0), inW 200 and inH 100 the stops are
        /// TopMiddle (100,0), TopRight (200,0), CenterRight (200,50), BottomRight (200,100),
        /// BottomMiddle (100,100), BottomLeft (0,100) and CenterLeft (0,50).
        /// </summary>
        public LineDia(PointF inTL, float inW, float inH)
        {
            width = inW;
            height = inH;
            Anchor tmpAnchor = new Anchor(inTL);
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)] = tmpAnchor.Clone();

            float halfWidth = width / 2;
            float halfHeight = height / 2;

            tmpAnchor.CenterX += halfWidth;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)] = tmpAnchor.Clone();

            tmpAnchor.CenterX += halfWidth;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)] = tmpAnchor.Clone();

            tmpAnchor.CenterY += halfHeight;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)] = tmpAnchor.Clone();

            tmpAnchor.CenterY += halfHeight;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)] = tmpAnchor.Clone();

            tmpAnchor.CenterX -= halfWidth;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)] = tmpAnchor.Clone();

            tmpAnchor.CenterX -= halfWidth;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)] = tmpAnchor.Clone();

            tmpAnchor.CenterY -= halfHeight;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)] = tmpAnchor.Clone();

            // Fills the single left-list slot before the chart is built, so a new element starts
            // with one left curve and a visible left axis.
            m_Itemparam1[0] = new LineItemparam();
            SetBarChartParameter();
            SetEvents();
        }

        /// <summary>
        /// Copies geometry, selection and chart settings into the new control that this instance's
        /// field initializer created, routing the chart settings through the properties so that
        /// they land on that control.
        /// </summary>
        public LineDia(LineDia rhs)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
            {
                anchors[i] = rhs.anchors[i].Clone();
            }
            width = rhs.width;
            height = rhs.height;
            selected = rhs.selected;

            ChartColor = rhs.ChartColor;
            ChartFont = rhs.ChartFont;
            Border = rhs.Border;
            ForeColor = rhs.ForeColor;
            Y2AxisText = rhs.Y2AxisText;
            YAxisText = rhs.YAxisText;
            Action = rhs.Action.Clone();
            DisplayTime = rhs.DisplayTime;
            LowEU = rhs.LowEU;
            LowEU2 = rhs.LowEU2;
            HighEU = rhs.HighEU;
            HighEU2 = rhs.HighEU2;
            WithHistory = rhs.WithHistory;
            this.LineChart.Font = rhs.LineChart.Font;
            // The cloned pane replaces the new control's pane, but SetBarChartParameter at the end
            // clears its curves and resets the axes. The Y scale bounds copied through
            // LowEU/HighEU above are overwritten whenever the matching line list is non-empty.
            LineChart.GraphPane = rhs.LineChart.GraphPane.Clone();

            // Each line list is rebuilt element by element from the source's Clone results. A null
            // list on the source stays null here, which hides the matching axis.
            if (rhs.m_Itemparam1 != null)
            {
                m_Itemparam1 = new LineItemparam[rhs.m_Itemparam1.Length];
                for (int i = 0; i < rhs.m_Itemparam1.Length; ++i)
                {
                    m_Itemparam1[i] = rhs.m_Itemparam1[i].Clone();
                }
            }
            else
            {
                m_Itemparam1 = null;
            }
            if (rhs.m_Itemparam2 != null)
            {
                m_Itemparam2 = new LineItemparam[rhs.m_Itemparam2.Length];
                for (int i = 0; i < rhs.m_Itemparam2.Length; ++i)
                {
                    m_Itemparam2[i] = rhs.m_Itemparam2[i].Clone();
                }
            }
            else
            {
                m_Itemparam2 = null;
            }
            if (rhs.m_Actionparam != null)
            {
                m_Actionparam = rhs.m_Actionparam.Clone();
            }
            else
            {
                m_Actionparam = null;
            }
            // Chart setup must follow the list copies because it creates one curve per list entry.
            SetBarChartParameter();
            SetEvents();
        }

        /// <summary>
        /// Attaches one handler to each of the four chart mouse events with +=, so every call adds
        /// another subscription to the same control.
        /// </summary>
        private void SetEvents()
        {
            m_Linechart.MouseClick += new MouseEventHandler(m_Linechart_MouseClick);
            m_Linechart.MouseDownEvent += new ZedGraphControl.ZedMouseEventHandler(m_Linechart_MouseDownEvent);
            m_Linechart.MouseMoveEvent += new ZedGraphControl.ZedMouseEventHandler(m_Linechart_MouseMoveEvent);
            m_Linechart.MouseUpEvent += new ZedGraphControl.ZedMouseEventHandler(m_Linechart_MouseUpEvent);
        }

        /// <summary>
        /// Positions and sizes the control from the top-left anchor and the stored size, then
        /// rebuilds the pane from scratch: it clears all curves, sets up a minute-based time axis,
        /// configures left and right axes depending on which lists are non-empty, and adds one
        /// curve per list entry. Alt plus the left button zooms, and selection by mouse is turned
        /// off.
        /// </summary>
        private void SetBarChartParameter()
        {
            m_Linechart.Left = Convert.ToInt32(anchors[0].CenterX);
            m_Linechart.Top = Convert.ToInt32(anchors[0].CenterY);
            m_Linechart.Height = Convert.ToInt32(Height);
            m_Linechart.Width = Convert.ToInt32(Width);
            m_Linechart.BorderStyle = BorderStyle.FixedSingle;
            m_Linechart.ZoomButtons = MouseButtons.Left;
            m_Linechart.ZoomModifierKeys = Keys.Alt;
            m_Linechart.SelectButtons = MouseButtons.None;
            m_Linechart.SelectModifierKeys = Keys.None;
            GraphPane myPane = m_Linechart.GraphPane;
            myPane.IsIgnoreMissing = false;
            // Clearing the curves makes every call a full rebuild. BarColor and Value, which act
            // on CurveList[0], then refer to the first left curve, or to the first right curve if
            // the left list is empty.
            myPane.CurveList.Clear();
            myPane.XAxis.Type = AxisType.Date;
            myPane.XAxis.Scale.MajorUnit = DateUnit.Minute;
            myPane.XAxis.Scale.MinorUnit = DateUnit.Minute;
            // The X axis runs from the current time to DisplayTime minutes later, in OLE
            // Automation date units. With DisplayTime 10 and a call at 12:00 it covers 12:00 to
            // 12:10, and the window moves forward on every rebuild.
            myPane.XAxis.Scale.Min = DateTime.Now.ToOADate();
            myPane.XAxis.Scale.Max = DateTime.Now.AddMinutes(m_DisplayTime).ToOADate();
            myPane.XAxis.IsVisible = true;
            myPane.XAxis.Title.Text = "";
            myPane.XAxis.Scale.MinorStepAuto = true;
            myPane.XAxis.Scale.FormatAuto = true;
            // The major step is computed from the span itself, here Max minus Min of the time
            // window, rather than being left to auto-scaling.
            myPane.XAxis.Scale.MajorStep = myPane.XAxis.Scale.CalcXStepSize(myPane.XAxis.Scale.Max - myPane.XAxis.Scale.Min);
            myPane.XAxis.MajorTic.IsOpposite = false;
            myPane.XAxis.MinorTic.IsOpposite = false;
            myPane.Title.IsVisible = string.IsNullOrEmpty(myPane.Title.Text) ? false : true;

            // A non-empty left list fixes the Y axis to 0..100, replacing any LowEU/HighEU set
            // earlier. The title shows only when YAxisText holds text.
            if (m_Itemparam1 != null && m_Itemparam1.Length > 0)
            {
                myPane.YAxis.Scale.Min = 0;
                myPane.YAxis.Scale.Max = 100;
                myPane.YAxis.Scale.MajorStep = myPane.YAxis.Scale.CalcYStepSize(100);
                myPane.YAxis.Scale.MinorStep = myPane.YAxis.Scale.CalcYStepSize(myPane.YAxis.Scale.MajorStep * 2);
                myPane.YAxis.Title.IsVisible = string.IsNullOrEmpty(myPane.YAxis.Title.Text) ? false : true;
                myPane.YAxis.IsVisible = true;
            }
            else
            {
                myPane.YAxis.IsVisible = false;
            }

            // A non-empty right list fixes the Y2 axis to 0..1 in the same way, replacing any
            // LowEU2/HighEU2 set earlier.
            if (m_Itemparam2 != null && m_Itemparam2.Length > 0)
            {
                myPane.Y2Axis.Scale.Min = 0;
                myPane.Y2Axis.Scale.Max = 1;
                myPane.Y2Axis.Scale.MajorStep = myPane.Y2Axis.Scale.CalcYStepSize(1);
                myPane.Y2Axis.Scale.MinorStep = myPane.Y2Axis.Scale.CalcYStepSize(myPane.Y2Axis.Scale.MajorStep * 2);
                myPane.Y2Axis.Title.IsVisible = string.IsNullOrEmpty(myPane.Y2Axis.Title.Text) ? false : true;
                myPane.Y2Axis.IsVisible = true;
            }
            else
            {
                myPane.Y2Axis.IsVisible = false;
            }

            // Every curve is seeded with the single point (X axis minimum, Y axis minimum), the
            // left corner of the time window.
            double[] x = new double[1], y = new double[1];
            x[0] = myPane.XAxis.Scale.Min;
            y[0] = myPane.YAxis.Scale.Min;

            // Each left entry becomes a curve named and coloured by its item settings, drawn
            // without point symbols.
            for (int i = 0; m_Itemparam1 != null && i < m_Itemparam1.Length; ++i)
            {
                LineItem li = myPane.AddCurve(m_Itemparam1[i].Itemname, x, y, m_Itemparam1[i].LineColor);
                li.Symbol.Type = SymbolType.None;
            }
            // Right-list curves go through the same AddCurve call as left-list ones and are then
            // assigned to the Y2 axis.
            for (int i = 0; m_Itemparam2 != null && i < m_Itemparam2.Length; ++i)
            {
                LineItem li = myPane.AddCurve(m_Itemparam2[i].Itemname, x, y, m_Itemparam2[i].LineColor);
                li.Symbol.Type = SymbolType.None;
                li.IsY2Axis = true;
            }

            m_Linechart.Visible = true;
        }

        /// <summary>
        /// Returning true tells ZedGraph the event was handled, and that only happens when a
        /// MouseUpEvent subscriber exists. Without subscribers the control keeps its own handling.
        /// </summary>
        private bool m_Linechart_MouseUpEvent(ZedGraphControl sender, MouseEventArgs e)
        {
            if (this.MouseUpEvent != null)
            {
                // Adds the control's Left/Top to the position: a press at (5,7) on a chart placed
                // at Left 50, Top 30 is reported as (55,37).
                MouseEventArgs newe = new MouseEventArgs(e.Button, e.Clicks, e.X + m_Linechart.Left, e.Y + m_Linechart.Top, e.Delta);
                this.MouseUpEvent(sender, newe);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same translation and return rule as the mouse-up handler, for mouse moves.
        /// </summary>
        private bool m_Linechart_MouseMoveEvent(ZedGraphControl sender, MouseEventArgs e)
        {
            if (this.MouseMoveEvent != null)
            {
                MouseEventArgs newe = new MouseEventArgs(e.Button, e.Clicks, e.X + m_Linechart.Left, e.Y + m_Linechart.Top, e.Delta);
                this.MouseMoveEvent(sender, newe);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same translation and return rule as the mouse-up handler, for mouse presses.
        /// </summary>
        private bool m_Linechart_MouseDownEvent(ZedGraphControl sender, MouseEventArgs e)
        {
            if (this.MouseDownEvent != null)
            {
                MouseEventArgs newe = new MouseEventArgs(e.Button, e.Clicks, e.X + m_Linechart.Left, e.Y + m_Linechart.Top, e.Delta);
                this.MouseDownEvent(sender, newe);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Hooked to the standard WinForms MouseClick event, so it returns nothing and cannot
        /// suppress the control's own behaviour. It only translates the position and raises
        /// MouseClickEvent.
        /// </summary>
        private void m_Linechart_MouseClick(object sender, MouseEventArgs e)
        {
            if (this.MouseClickEvent != null)
            {
                MouseEventArgs newe = new MouseEventArgs(e.Button, e.Clicks, e.X + m_Linechart.Left, e.Y + m_Linechart.Top, e.Delta);
                this.MouseClickEvent(sender, newe);
            }
        }

        /// <summary>
        /// ChartColor, Border, ChartFont and ForeColor read and write the control's BackColor,
        /// BorderStyle, Font and ForeColor directly, with no state of their own.
        /// </summary>
        [PropertyOrder(0)]
        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES", DisplayNameId = "BACKGROUNDCOLORPROP", DescriptionId = "BACKGROUNDCOLORPROPDESCR")]
        public Color ChartColor
        {
            get { return m_Linechart.BackColor; }
            set { m_Linechart.BackColor = value; }
        }

        [PropertyOrder(1)]
        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES", DisplayNameId = "BORDERSTYLEROP", DescriptionId = "BORDERSTYLEROPDESCR")]
        public BorderStyle Border
        {
            get { return m_Linechart.BorderStyle; }
            set { m_Linechart.BorderStyle = value; }
        }

        [PropertyOrder(2)]
        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES", DisplayNameId = "FONTPROP", DescriptionId = "FONTPROPDESCR")]
        public Font ChartFont
        {
            get { return m_Linechart.Font; }
            set { m_Linechart.Font = value; }
        }

        [PropertyOrder(3)]
        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES", DisplayNameId = "OBJECT_TXTCOL", DescriptionId = "TXTOUT_DESCR_TXTCOL")]
        public Color ForeColor
        {
            get { return m_Linechart.ForeColor; }
            set { m_Linechart.ForeColor = value; }
        }

        /// <summary>
        /// Stores the width, with zero or negative values becoming 0, then recomputes the seven
        /// non-reference anchors from TopLeft using the new width and the current height. The
        /// control itself is not resized until the next Paint or SetToNewSizeAndPosition.
        /// </summary>
        [PropertyOrder(4)]
        [GlobalizedProperty(CategoryId = "Bardia_OTHERS", DisplayNameId = "OBJECT_WIDTH", DescriptionId = "Bardia_DESCR_WIDTH")]
        public float Width
        {
            get { return width; }
            set
            {
                if (value > 0)
                    width = value;
                else
                    width = 0;

                // With TopLeft (10,20), width 100 and height 40, this yields TopMiddle (60,20),
                // TopRight (110,20), CenterLeft (10,40), CenterRight (110,40), BottomLeft (10,60),
                // BottomMiddle (60,60) and BottomRight (110,60).
                float x = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                float y = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;

                x = x + (width / 2f);
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].CenterX = x;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].CenterY = y;

                x = x + (width / 2f);
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].CenterX = x;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].CenterY = y;

                x = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                y = y + (height / 2f);
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].CenterX = x;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].CenterY = y;

                x = x + width;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].CenterX = x;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].CenterY = y;

                x = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                y = y + (height / 2f);
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterX = x;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterY = y;

                x = x + (width / 2f);
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].CenterX = x;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].CenterY = y;

                x = x + (width / 2f);
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterX = x;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterY = y;
            }
        }

        /// <summary>
        /// Stores the height, with zero or negative values becoming 0, and then runs the same
        /// anchor recomputation as the Width setter, so setting either one refreshes the whole
        /// layout from TopLeft.
        /// </summary>
        [PropertyOrder(5)]
        [GlobalizedProperty(CategoryId = "Bardia_OTHERS", DisplayNameId = "OBJECT_HEIGHT", DescriptionId = "Bardia_DESCR_HEIGHT")]
        public float Height
        {
            get { return height; }
            set
            {
                if (value > 0)
                    height = value;
                else
                    height = 0;

                float x = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                float y = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;

                x = x + (width / 2f);
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].CenterX = x;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].CenterY = y;

                x = x + (width / 2f);
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].CenterX = x;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].CenterY = y;

                x = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                y = y + (height / 2f);
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].CenterX = x;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].CenterY = y;

                x = x + width;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].CenterX = x;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].CenterY = y;

                x = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                y = y + (height / 2f);
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterX = x;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterY = y;

                x = x + (width / 2f);
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].CenterX = x;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].CenterY = y;

                x = x + (width / 2f);
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterX = x;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterY = y;
            }
        }

        /// <summary>
        /// The getter rounds the top-left anchor up with Point.Ceiling, so (10.2, 5.0) reads as
        /// (11, 5). The setter places all eight anchors directly from the new corner and the stored
        /// size without touching the control.
        /// </summary>
        [PropertyOrder(6)]
        [GlobalizedProperty(CategoryId = "SQUARE_OTHERS", DisplayNameId = "OBJECT_LOCATION", DescriptionId = "OBJECT_DESCR_LOCATION")]
        public Point Location
        {
            get { return Point.Ceiling(anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].Center); }
            set
            {
                float x, y;
                // Negative or zero coordinates are clamped to 0, so the element cannot be placed
                // above or left of the origin through this property.
                if (value.X > 0)
                    x = value.X;
                else
                    x = 0;
                if (value.Y > 0)
                    y = value.Y;
                else
                    y = 0;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX = x;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].CenterX = x;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterX = x;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].CenterX = x + width;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].CenterX = x + width;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterX = x + width;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].CenterX = x + (width / 2f);
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].CenterX = x + (width / 2f);

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY = y;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].CenterY = y + (height / 2f);
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterY = y + height;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].CenterY = y;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].CenterY = y + (height / 2f);
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterY = y + height;

                anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].CenterY = y;
                anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].CenterY = y + height;
            }
        }

        /// <summary>
        /// Both list properties store the array reference as given. The chart only reflects a new
        /// list after SetBarChartParameter runs, which PropertyChanged triggers for edits made in
        /// the property grid.
        /// </summary>
        [PropertyOrder(7)]
        [GlobalizedProperty(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ITEMS1", DescriptionId = "SQUARE_DESCR_ITEMS1")]
        public LineItemparam[] ItemParam1
        {
            get { return m_Itemparam1; }
            set { m_Itemparam1 = value; }
        }

        [PropertyOrder(8)]
        [GlobalizedProperty(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ITEMS2", DescriptionId = "SQUARE_DESCR_ITEMS2")]
        public LineItemparam[] ItemParam2
        {
            get { return m_Itemparam2; }
            set { m_Itemparam2 = value; }
        }

        /// <summary>
        /// The title is made visible exactly when the new text is non-empty. YAxisText and
        /// Y2AxisText below apply the same rule to the two axis titles.
        /// </summary>
        [PropertyOrder(9)]
        [GlobalizedProperty(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_HEADER", DescriptionId = "SQUARE_DESCR_HEADER")]
        public string Header
        {
            get { return m_Linechart.GraphPane.Title.Text; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    m_Linechart.GraphPane.Title.IsVisible = true;
                else
                    m_Linechart.GraphPane.Title.IsVisible = false;
                m_Linechart.GraphPane.Title.Text = value;
            }
        }

        [PropertyOrder(10)]
        [GlobalizedProperty(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_LEFTSCALETEXT", DescriptionId = "SQUARE_DESCR_LEFTSCALETEXT")]
        public string YAxisText
        {
            get { return m_Linechart.GraphPane.YAxis.Title.Text; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    m_Linechart.GraphPane.YAxis.Title.IsVisible = true;
                else
                    m_Linechart.GraphPane.YAxis.Title.IsVisible = false;
                m_Linechart.GraphPane.YAxis.Title.Text = value;
            }
        }

        [PropertyOrder(11)]
        [GlobalizedProperty(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_RIGHTSCALETEXT", DescriptionId = "SQUARE_DESCR_RIGHTSCALETEXT")]
        public string Y2AxisText
        {
            get { return m_Linechart.GraphPane.Y2Axis.Title.Text; }
            set
            {
                if (!string.IsNullOrEmpty(value))
                    m_Linechart.GraphPane.Y2Axis.Title.IsVisible = true;
                else
                    m_Linechart.GraphPane.Y2Axis.Title.IsVisible = false;
                m_Linechart.GraphPane.Y2Axis.Title.Text = value;
            }
        }

        /// <summary>
        /// Changing this does not move the current X window; the next SetBarChartParameter call
        /// applies it.
        /// </summary>
        [PropertyOrder(12)]
        [GlobalizedProperty(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_DISPLAYTIME", DescriptionId = "SQUARE_DESCR_DISPLAYTIME")]
        public int DisplayTime
        {
            get { return m_DisplayTime; }
            set { m_DisplayTime = value; }
        }

        [PropertyOrder(13)]
        [GlobalizedProperty(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_WITHHIS", DescriptionId = "SQUARE_DESCR_WITHHIS")]
        public bool WithHistory
        {
            get { return m_bWithHis; }
            set { m_bWithHis = value; }
        }

        /// <summary>
        /// The setter stores value.Clone() rather than the object passed in.
        /// </summary>
        [PropertyOrder(14)]
        [GlobalizedProperty(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ACTION", DescriptionId = "SQUARE_DESCR_ACTION")]
        public Actionparam Action
        {
            get { return m_Actionparam; }
            set { m_Actionparam = value.Clone(); }
        }

        /// <summary>
        /// Reads or sets the colour of the first curve in the pane. With no curves the getter
        /// returns Color.Empty and the setter does nothing.
        /// </summary>
        [Browsable(false)]
        public Color BarColor
        {
            get
            {
                if (m_Linechart.GraphPane.CurveList.Count > 0)
                    return m_Linechart.GraphPane.CurveList[0].Color;
                else
                    return Color.Empty;
            }
            set
            {
                if (m_Linechart.GraphPane.CurveList.Count > 0)
                    m_Linechart.GraphPane.CurveList[0].Color = value;
            }
        }

        /// <summary>
        /// Left and Top move the control only; the anchors stay where they are, so the next Paint
        /// or SetToNewSizeAndPosition puts the control back at the anchor position.
        /// </summary>
        [Browsable(false)]
        public int Left
        {
            get { return m_Linechart.Left; }
            set { m_Linechart.Left = value; }
        }

        [Browsable(false)]
        public int Top
        {
            get { return m_Linechart.Top; }
            set { m_Linechart.Top = value; }
        }

        [Browsable(false)]
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        [Browsable(false)]
        public object Value
        {
            get
            {
                if (m_Linechart.GraphPane.CurveList.Count > 0)
                {
                    if (m_Linechart.GraphPane.CurveList[0].NPts > 0)
                        return m_Linechart.GraphPane.CurveList[0].Points[0].Y;
                    else
                        return 0d;
                }
                else
                    return 0d;
            }
            set
            {
                if (m_Linechart.GraphPane.CurveList.Count > 0)
                {
                    m_Linechart.GraphPane.CurveList[0].Clear();
                    m_Linechart.GraphPane.CurveList[0].AddPoint(0d, Convert.ToDouble(value));
                }
            }
        }

        /// <summary>
        /// LowEU, HighEU, LowEU2 and HighEU2 pass straight through to the Y and Y2 scale bounds.
        /// SetBarChartParameter resets them to 0..100 and 0..1 whenever the matching list is
        /// non-empty.
        /// </summary>
        [Browsable(false)]
        public double LowEU
        {
            get
            {
                return m_Linechart.GraphPane.YAxis.Scale.Min;
            }
            set
            {
                m_Linechart.GraphPane.YAxis.Scale.Min = value;
            }
        }

        [Browsable(false)]
        public double HighEU
        {
            get
            {
                return m_Linechart.GraphPane.YAxis.Scale.Max;
            }
            set
            {
                m_Linechart.GraphPane.YAxis.Scale.Max = value;
            }
        }

        [Browsable(false)]
        public double LowEU2
        {
            get
            {
                return m_Linechart.GraphPane.Y2Axis.Scale.Min;
            }
            set
            {
                m_Linechart.GraphPane.Y2Axis.Scale.Min = value;
            }
        }

        [Browsable(false)]
        public double HighEU2
        {
            get
            {
                return m_Linechart.GraphPane.Y2Axis.Scale.Max;
            }
            set
            {
                m_Linechart.GraphPane.Y2Axis.Scale.Max = value;
            }
        }

        /// <summary>
        /// Exposes the control field itself, so anything done to the returned object changes this
        /// element's chart.
        /// </summary>
        [Browsable(false)]
        public ZedGraphControl LineChart
        {
            get { return m_Linechart; }
        }

        /// <summary>
        /// Delegates to the copy constructor, which builds its own control and attaches fresh mouse
        /// handlers.
        /// </summary>
        public LineDia Clone()
        {
            return new LineDia(this);
        }

        /// <summary>
        /// In Standard mode it moves and sizes the control to the scrolled top-left anchor and the
        /// stored size. When the element is selected it then paints the anchors instead of
        /// invalidating the chart. In Outline mode it draws a dashed blue rectangle of the same
        /// bounds directly on g. Any other mode does nothing.
        /// </summary>
        public virtual void Paint(Graphics g, Rectangle clipRectangle, Size scrollOffset, int MAX_DRAW_WIDTH, int MAX_DRAW_HEIGHT, PaintMode pm)
        {
            if ((clipRectangle.Top + scrollOffset.Width < MAX_DRAW_WIDTH) || (clipRectangle.Left + scrollOffset.Height < MAX_DRAW_HEIGHT))
            {
                // Screen position is the stored anchor plus the scroll offset, so anchors stay in
                // unscrolled canvas coordinates.
                float l = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX + scrollOffset.Width;
                float t = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY + scrollOffset.Height;
                switch (pm)
                {
                    case PaintMode.Standard:
                        m_Linechart.Left = Convert.ToInt32(l);
                        m_Linechart.Top = Convert.ToInt32(t);
                        m_Linechart.Height = Convert.ToInt32(height);
                        m_Linechart.Width = Convert.ToInt32(width);
                        m_Linechart.Visible = true;
                        if (selected)
                        {
                            for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
                            {
                                anchors[i].Paint(g, clipRectangle, scrollOffset, MAX_DRAW_WIDTH, MAX_DRAW_HEIGHT, pm);
                            }
                        }
                        else
                            m_Linechart.Invalidate();
                        break;
                    case PaintMode.Outline:
                        Pen traceGhostPen = new Pen(Color.Blue, 2);
                        // Dash pattern of 5 units drawn and 2 units skipped, on a pen 2 units
                        // wide.
                        traceGhostPen.DashPattern = new float[] { 5.0F, 2.0F };
                        g.DrawRectangle(traceGhostPen, l, t, width, height);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Hit test against the rectangle from the scrolled top-left anchor with the stored width
        /// and height. Both edges are included, so a point exactly on the border counts as a hit.
        /// </summary>
        public bool Clicked(PointF cp, Size scrollOffset)
        {
            RectangleF lr = new RectangleF(anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].Center + scrollOffset,
                                         new SizeF(width, height));

            return ((cp.X >= lr.Left) && (cp.X <= (lr.Left + lr.Width)) &&
                    (cp.Y >= lr.Top) && (cp.Y <= (lr.Top + lr.Height)));
        }

        /// <summary>
        /// True if any of the eight anchors reports a hit. Each anchor decides its own hit area.
        /// </summary>
        public bool ClickedAnchor(PointF cp, Size scrollOffset)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
            {
                if (anchors[i].Clicked(cp, scrollOffset))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Anchors are tested in index order and the first hit wins, so overlapping anchors on a
        /// very small element resolve to the lower index. Only when no anchor is hit is the body
        /// tested, giving Inside, or None when the point is outside.
        /// </summary>
        public LineDiaAnchors AnchorClicked(PointF cp, Size scrollOffset)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
            {
                if (anchors[i].Clicked(cp, scrollOffset))
                    return IntToLineDiaAnchors(i);
            }

            // The body test spans BottomLeft to BottomRight horizontally and TopLeft to BottomLeft
            // vertically, edges included, all shifted by the scroll offset.
            if ((cp.X >= anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterX + scrollOffset.Width) &&
                (cp.X <= anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterX + scrollOffset.Width) &&
                (cp.Y >= anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY + scrollOffset.Height) &&
                (cp.Y <= anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterY + scrollOffset.Height))
            {
                return LineDiaAnchors.Inside;
            }

            return LineDiaAnchors.None;
        }

        /// <summary>
        /// Only a selected element changes the cursor. Diagonal corners get diagonal resize
        /// cursors, edge midpoints get straight ones, and the body gets the move cursor. Anything
        /// else, including an unselected element, returns the cursor passed in.
        /// </summary>
        public Cursor CheckMouseCoord(PointF cp, Size scrollOffset, Cursor Current)
        {
            if (!selected)
                return Current;

            if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].Clicked(cp, scrollOffset))
            {
                return Cursors.SizeNESW;
            }
            else if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].Clicked(cp, scrollOffset))
            {
                return Cursors.SizeNS;
            }
            else if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].Clicked(cp, scrollOffset))
            {
                return Cursors.SizeNWSE;
            }
            else if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].Clicked(cp, scrollOffset))
            {
                return Cursors.SizeWE;
            }
            else if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].Clicked(cp, scrollOffset))
            {
                return Cursors.SizeWE;
            }
            else if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].Clicked(cp, scrollOffset))
            {
                return Cursors.SizeNWSE;
            }
            else if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].Clicked(cp, scrollOffset))
            {
                return Cursors.SizeNS;
            }
            else if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].Clicked(cp, scrollOffset))
            {
                return Cursors.SizeNESW;
            }
            else if ((cp.X >= anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterX + scrollOffset.Width) &&
                (cp.X <= anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterX + scrollOffset.Width) &&
                (cp.Y >= anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY + scrollOffset.Height) &&
                (cp.Y <= anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterY + scrollOffset.Height))
            {
                return Cursors.SizeAll;
            }
            return Current;
        }

        /// <summary>
        /// Returns the configured action's ElemFunction when the point lies inside the scrolled
        /// rectangle, and ElementFunction.None otherwise. It does not depend on selection.
        /// </summary>
        public ElementFunction CheckMouseCoordForAction(PointF cp, Size scrollOffset)
        {
            ElementFunction retFunc = ElementFunction.None;

            if ((cp.X >= anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterX + scrollOffset.Width) &&
                (cp.X <= anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterX + scrollOffset.Width) &&
                (cp.Y >= anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY + scrollOffset.Height) &&
                (cp.Y <= anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterY + scrollOffset.Height))
            {
                retFunc = this.Action.ElemFunction;
            }

            return retFunc;
        }

        /// <summary>
        /// Moves the control and all anchors by the mouse delta and returns the union of the old
        /// and new control bounds, each padded by 6 pixels, so one repaint region covers both the
        /// vacated and the new area.
        /// </summary>
        public Rectangle ChangePosition(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset)
        {

            int left = m_Linechart.Left - 6;
            int top = m_Linechart.Top - 6;
            int right = m_Linechart.Left + m_Linechart.Width + 6;
            int bottom = m_Linechart.Top + m_Linechart.Height + 6;

            float deltaX = newMousePoint.X - prevMousePoint.X;
            float deltaY = newMousePoint.Y - prevMousePoint.Y;

            // The control moves by the delta rounded to whole pixels while the anchors move by the
            // exact float delta, so the two can drift apart until the next Paint re-places the
            // control from the anchors.
            m_Linechart.Left += Convert.ToInt32(deltaX);
            m_Linechart.Top += Convert.ToInt32(deltaY);

            for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
            {
                anchors[i].CenterX += deltaX;
                anchors[i].CenterY += deltaY;
            }

            // Example: a 200x100 control at (100,50) moved by (10,-5) gives old padded bounds
            // (94,44)-(306,156) and new ones (104,39)-(316,151), so the result is
            // Rectangle(94,39,222,117).
            left = Math.Min(left, m_Linechart.Left - 6);
            top = Math.Min(top, m_Linechart.Top - 6);
            right = Math.Max(right, m_Linechart.Left + m_Linechart.Width + 6);
            bottom = Math.Max(bottom, m_Linechart.Top + m_Linechart.Height + 6);
            Rectangle rc = new Rectangle(left, top, right - left, bottom - top);

            return rc;
        }

        /// <summary>
        /// Resizes from the dragged anchor and returns the matching cursor. Edges that move with
        /// the mouse compute their delta so that dragging outward grows the element. Left and top
        /// drags also move the top-left corner to the mouse point minus the scroll offset. rc
        /// receives the padded union of the old and new control bounds.
        /// </summary>
        public Cursor ChangeSize(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset, LineDiaAnchors selectedAnchor, ref Rectangle rc)
        {
            float deltaX = newMousePoint.X - prevMousePoint.X;
            float deltaY = newMousePoint.Y - prevMousePoint.Y;
            float h = 0, w = 0;
            float l = 0, t = 0;
            Cursor ret = Cursors.Default;

            int left = m_Linechart.Left - 6;
            int top = m_Linechart.Top - 6;
            int right = m_Linechart.Left + m_Linechart.Width + 6;
            int bottom = m_Linechart.Top + m_Linechart.Height + 6;
            // rc is filled with the current padded bounds before the switch, so an unhandled
            // anchor still gets a valid rectangle along with Cursors.Default.
            rc = new Rectangle(left, top, right - left, bottom - top);

            switch (selectedAnchor)
            {
                // Example: dragging TopLeft from (100,100) to (90,95) gives deltaX 10 and deltaY
                // 5, so width and height grow by 10 and 5 and the new corner is (90,95) minus the
                // scroll offset.
                case LineDiaAnchors.TopLeft:
                    deltaX = prevMousePoint.X - newMousePoint.X;
                    deltaY = prevMousePoint.Y - newMousePoint.Y;
                    h = height + deltaY;
                    w = width + deltaX;
                    l = newMousePoint.X - scrollOffset.Width;
                    t = newMousePoint.Y - scrollOffset.Height;
                    ret = Cursors.SizeNWSE;
                    break;
                case LineDiaAnchors.TopMiddle:
                    deltaY = prevMousePoint.Y - newMousePoint.Y;
                    h = height + deltaY;
                    w = width;
                    l = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                    t = newMousePoint.Y - scrollOffset.Height;
                    ret = Cursors.SizeNS;
                    break;
                case LineDiaAnchors.TopRight:
                    deltaX = newMousePoint.X - prevMousePoint.X;
                    deltaY = prevMousePoint.Y - newMousePoint.Y;
                    h = height + deltaY;
                    w = width + deltaX;
                    l = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                    t = newMousePoint.Y - scrollOffset.Height;
                    ret = Cursors.SizeNESW;
                    break;
                case LineDiaAnchors.CenterLeft:
                    deltaX = prevMousePoint.X - newMousePoint.X;
                    h = height;
                    w = width + deltaX;
                    l = newMousePoint.X - scrollOffset.Width;
                    t = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;
                    ret = Cursors.SizeWE;
                    break;
                case LineDiaAnchors.BottomLeft:
                    deltaX = prevMousePoint.X - newMousePoint.X;
                    deltaY = newMousePoint.Y - prevMousePoint.Y;
                    h = height + deltaY;
                    w = width + deltaX;
                    l = newMousePoint.X - scrollOffset.Width;
                    t = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;
                    ret = Cursors.SizeNESW;
                    break;
                case LineDiaAnchors.BottomMiddle:
                    deltaY = newMousePoint.Y - prevMousePoint.Y;
                    h = height + deltaY;
                    w = width;
                    l = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                    t = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;
                    ret = Cursors.SizeNS;
                    break;
                case LineDiaAnchors.BottomRight:
                    deltaX = newMousePoint.X - prevMousePoint.X;
                    deltaY = newMousePoint.Y - prevMousePoint.Y;
                    h = height + deltaY;
                    w = width + deltaX;
                    l = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                    t = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;
                    ret = Cursors.SizeNWSE;
                    break;
                case LineDiaAnchors.CenterRight:
                    deltaX = newMousePoint.X - prevMousePoint.X;
                    h = height;
                    w = width + deltaX;
                    l = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                    t = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;
                    ret = Cursors.SizeWE;
                    break;
                // None, Inside and any other value leave the size, position and anchors unchanged.
                default:
                    return ret;
            }
            // The new geometry is applied to the fields and the control before the anchors are
            // rebuilt, because the rebuild reads the updated width and height.
            width = w;
            height = h;
            PointF tl = new PointF(l, t);

            m_Linechart.Left = Convert.ToInt32(l);
            m_Linechart.Top = Convert.ToInt32(t);
            m_Linechart.Width = Convert.ToInt32(w);
            m_Linechart.Height = Convert.ToInt32(h);

            // Same clockwise walk as the rectangle constructor, starting from the new top-left
            // point.
            Anchor tmpAnchor = new Anchor(tl);
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)] = tmpAnchor.Clone();

            float halfWidth = width / 2;
            float halfHeight = height / 2;

            tmpAnchor.CenterX += halfWidth;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)] = tmpAnchor.Clone();

            tmpAnchor.CenterX += halfWidth;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)] = tmpAnchor.Clone();

            tmpAnchor.CenterY += halfHeight;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)] = tmpAnchor.Clone();

            tmpAnchor.CenterY += halfHeight;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)] = tmpAnchor.Clone();

            tmpAnchor.CenterX -= halfWidth;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)] = tmpAnchor.Clone();

            tmpAnchor.CenterX -= halfWidth;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)] = tmpAnchor.Clone();

            tmpAnchor.CenterY -= halfHeight;
            anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)] = tmpAnchor.Clone();

            left = Math.Min(left, m_Linechart.Left - 6);
            top = Math.Min(top, m_Linechart.Top - 6);
            right = Math.Max(right, m_Linechart.Left + m_Linechart.Width + 6);
            bottom = Math.Max(bottom, m_Linechart.Top + m_Linechart.Height + 6);
            rc = new Rectangle(left, top, right - left, bottom - top);

            return ret;
        }

        /// <summary>
        /// Indexer by anchor position. None yields null on read and is ignored on write. Otherwise
        /// it hands out and stores Clone() results rather than the caller's or the stored instance.
        /// </summary>
        public Anchor this[LineDiaAnchors x]
        {
            get
            {
                if (x == LineDiaAnchors.None)
                    return null;
                return anchors[LineDiaAnchorsToInt(x)].Clone();
            }
            set
            {
                if (x != LineDiaAnchors.None)
                    anchors[LineDiaAnchorsToInt(x)] = value.Clone();
            }
        }

        /// <summary>
        /// Reads or replaces only the top-left anchor slot. The other seven are not recomputed
        /// until Width, Height or Location is set, or ChangeSize runs.
        /// </summary>
        [Browsable(false)]
        public Anchor Anchor0
        {
            get { return anchors[0].Clone(); }
            set { anchors[0] = value.Clone(); }
        }

        /// <summary>
        /// Writes one LineDiaPELRAVEL element containing attributes, the left and right line lists,
        /// the action and the top-left anchor. ReadFrom depends on this child order.
        /// </summary>
        public virtual void SaveTo(XmlTextWriter x, string szStartElementName)
        {
            // The font style is written as its integer flag value, and ReadFrom casts it back to
            // FontStyle.
            int fontstyle = (int)m_Linechart.Font.Style;
            x.WriteStartElement("LineDiaPELRAVEL", null);
            x.WriteAttributeString("Width", UTILS.ValueToString(width));
            x.WriteAttributeString("Height", UTILS.ValueToString(height));
            x.WriteAttributeString("ChartColor", ChartColor.ToArgb().ToString());
            x.WriteAttributeString("Bordered", ((int)Border).ToString());
            x.WriteAttributeString("TxtColor", ForeColor.ToArgb().ToString());
            x.WriteAttributeString("Fontname", m_Linechart.Font.Name);
            x.WriteAttributeString("Fontsize", UTILS.ValueToString(m_Linechart.Font.Size));
            x.WriteAttributeString("Fontstyle", fontstyle.ToString());
            x.WriteAttributeString("Header", Header);
            x.WriteAttributeString("ScaleLeft", YAxisText);
            x.WriteAttributeString("ScaleRight", Y2AxisText);
            x.WriteAttributeString("Time", UTILS.ValueToString(DisplayTime));
            x.WriteAttributeString("History", WithHistory.ToString());

            // Left lines are written inside LineDiaItemsLeft with a NoOfItems count, which is "0"
            // for a null list, and children named Line1, Line2 and so on. ReadFrom matches each
            // child against exactly these names.
            string firstName = "LineDiaItemsLeft";
            string secondName = "Line";
            x.WriteStartElement(firstName, null);
            x.WriteAttributeString("NoOfItems", m_Itemparam1 != null ? m_Itemparam1.Length.ToString() : "0");
            if (m_Itemparam1 != null && m_Itemparam1.Length > 0)
            {
                for (int count = 0; count < m_Itemparam1.Length; ++count)
                {
                    string inName = secondName + (count + 1).ToString();
                    m_Itemparam1[count].SaveTo(x, inName);
                }
            }
            x.WriteEndElement();
            x.Flush();

            // Right lines use the same count-and-numbered-names layout inside LineDiaItemsRight.
            string AfirstName = "LineDiaItemsRight";
            string AsecondName = "Line";
            x.WriteStartElement(AfirstName, null);
            x.WriteAttributeString("NoOfItems", m_Itemparam2 != null ? m_Itemparam2.Length.ToString() : "0");
            if (m_Itemparam2 != null && m_Itemparam2.Length > 0)
            {
                for (int count = 0; count < m_Itemparam2.Length; ++count)
                {
                    string inName = AsecondName + (count + 1).ToString();
                    m_Itemparam2[count].SaveTo(x, inName);
                }
            }
            x.WriteEndElement();
            x.Flush();

            // ReadFrom expects the action's element, named Actionparam, to be the next sibling
            // after the two list elements.
            m_Actionparam.SaveTo(x, szStartElementName);

            {
                // The top-left anchor is wrapped in a TopLeft element. It is the only anchor
                // saved, because the others are rebuilt from it and the saved size.
                string tmpName = "TopLeft";
                x.WriteStartElement(tmpName, null);
                anchors[0].SaveTo(x, szStartElementName);
                x.WriteEndElement();
            }
            x.WriteEndElement();
            x.Flush();
        }
        /// <summary>
        /// Expects the reader on the LineDiaPELRAVEL start element so that its attributes can be
        /// walked. It then consumes the children in the order SaveTo writes them and stops on an
        /// end element. Width and Height are applied only after the top-left anchor is read, so
        /// that the anchor rebuild starts from the loaded position.
        /// </summary>
        public virtual void ReadFrom(XmlTextReader x, string szStartElementName)
        {
            float NewWidth = 0, NewHeight = 0;
            string szFontname = null;
            float fFontsize = 10f;
            int fstyle = 0;
            int AiNoOfItems = 0;
            int BiNoOfItems = 0;
            // Attribute names that are not recognised are skipped. Width and Height are held in
            // locals instead of being applied right away, because their setters rebuild anchors
            // from a top-left point that has not been read yet.
            while (x.MoveToNextAttribute())
            {
                switch (x.Name)
                {
                    case "Width":
                        NewWidth = UTILS.ParseForFloat(x.Value);
                        break;
                    case "Height":
                        NewHeight = UTILS.ParseForFloat(x.Value);
                        break;
                    case "ChartColor":
                        ChartColor = Color.FromArgb(int.Parse(x.Value));
                        break;
                    case "Bordered":
                        Border = (BorderStyle)UTILS.ParseForInt(x.Value);
                        break;
                    case "TxtColor":
                        ForeColor = Color.FromArgb(UTILS.ParseForInt(x.Value));
                        break;
                    case "Fontname":
                        szFontname = x.Value;
                        break;
                    case "Fontsize":
                        fFontsize = UTILS.ParseForFloat(x.Value);
                        break;
                    case "Fontstyle":
                        fstyle = UTILS.ParseForInt(x.Value);
                        break;
                    case "Header":
                        Header = x.Value;
                        break;
                    case "ScaleLeft":
                        YAxisText = x.Value;
                        break;
                    case "ScaleRight":
                        Y2AxisText = x.Value;
                        break;
                    case "Time":
                        DisplayTime = UTILS.ParseForInt(x.Value);
                        break;
                    case "History":
                        WithHistory = bool.Parse(x.Value);
                        break;
                    default:
                        break;
                }
            }

            // The font is replaced only when a Fontname attribute was present, with size
            // defaulting to 10 and style to regular when those attributes are absent.
            if (szFontname != null)
            {
                m_Linechart.Font = new Font(szFontname, fFontsize, (FontStyle)fstyle);
            }

            // Moves from the parent element to its first child, which should be LineDiaItemsLeft.
            x.Read();
            if ((x.NodeType == XmlNodeType.Element) && (x.Name == "LineDiaItemsLeft"))
            {
                // Only the first attribute is examined. If it is not NoOfItems the count stays 0
                // and the list becomes an empty array, which hides the left axis.
                x.MoveToNextAttribute();
                if (x.Name == "NoOfItems")
                {
                    AiNoOfItems = int.Parse(x.Value);
                }
                m_Itemparam1 = new LineItemparam[AiNoOfItems];
                // Each slot gets a default item first. It is populated only when the next node is
                // an element named Line1, Line2 and so on in sequence, so a mismatched node leaves
                // that slot at its defaults.
                for (int count = 0; count < AiNoOfItems; ++count)
                {
                    string szTmpName = "Line" + (count + 1).ToString();
                    x.Read();
                    m_Itemparam1[count] = new LineItemparam();
                    if ((x.NodeType == XmlNodeType.Element) && (x.Name == szTmpName))
                    {
                        m_Itemparam1[count].ReadFrom(x, szTmpName);
                    }
                }
            }

            // Steps past the end of the list element, if the reader is on one, so that the next
            // sibling is current.
            x.Read();
            if (x.NodeType == XmlNodeType.EndElement)
                x.Read();

            if ((x.NodeType == XmlNodeType.Element) && (x.Name == "LineDiaItemsRight"))
            {
                x.MoveToNextAttribute();
                if (x.Name == "NoOfItems")
                {
                    BiNoOfItems = int.Parse(x.Value);
                }
                m_Itemparam2 = new LineItemparam[BiNoOfItems];
                for (int count = 0; count < BiNoOfItems; ++count)
                {
                    string szTmpName = "Line" + (count + 1).ToString();
                    x.Read();
                    m_Itemparam2[count] = new LineItemparam();
                    if ((x.NodeType == XmlNodeType.Element) && (x.Name == szTmpName))
                    {
                        m_Itemparam2[count].ReadFrom(x, szTmpName);
                    }
                }
            }

            x.Read();
            if (x.NodeType == XmlNodeType.EndElement)
                x.Read();

            // The action is read only if its element is the current node here; otherwise
            // m_Actionparam keeps its previous settings.
            if ((x.NodeType == XmlNodeType.Element) && (x.Name == "Actionparam"))
                m_Actionparam.ReadFrom(x, szStartElementName);

            // The reader is advanced onto the anchor data inside TopLeft before the anchor reads
            // it.
            x.Read();
            if ((x.NodeType == XmlNodeType.Element) && (x.Name == "TopLeft"))
            {
                x.Read();
                anchors[0].ReadFrom(x, szStartElementName);
            }

            // Skips forward to the next end element, which leaves the reader on an end tag when
            // this method returns.
            while (x.NodeType != XmlNodeType.EndElement)
                x.Read();

            // Width first, then Height: each rebuilds all anchors from the loaded top-left point,
            // and only the second call sees both new values.
            Width = NewWidth;
            Height = NewHeight;

            // Rebuilds the chart for the loaded lists and attaches the mouse handlers, which the
            // parameterless constructor does not do.
            SetBarChartParameter();
            SetEvents();
        }

        /// <summary>
        /// Copies the top-left anchor and the stored size onto the control without any scroll
        /// offset, unlike Paint, which adds the offset.
        /// </summary>
        public void SetToNewSizeAndPosition()
        {
            m_Linechart.Left = Convert.ToInt32(anchors[0].CenterX);
            m_Linechart.Top = Convert.ToInt32(anchors[0].CenterY);
            m_Linechart.Height = Convert.ToInt32(Height);
            m_Linechart.Width = Convert.ToInt32(Width);
        }

        /// <summary>
        /// Rebuilds the chart when a property-grid edit touched line data: a value whose exact type
        /// is ITEMANDPID or ITEMANDPID[], an array of LineItemparam, or a member of a
        /// LineItemparam. Other edits leave the chart alone.
        /// </summary>
        public void PropertyChanged(PropertyValueChangedEventArgs e)
        {
            // Any exception thrown by the checks or by the rebuild is caught and discarded. For
            // example, a changed item whose Parent is null ends the method without a rebuild.
            try
            {
                if (e.ChangedItem.Value != null && e.ChangedItem.Value.GetType() == typeof(ITEMANDPID))
                {
                    SetBarChartParameter();
                }
                else if (e.ChangedItem.Parent.Value != null && e.ChangedItem.Parent.Value.GetType() == typeof(LineItemparam))
                {
                    SetBarChartParameter();
                }
                else if (e.ChangedItem.Value != null && e.ChangedItem.Value.GetType() == typeof(ITEMANDPID[]))
                {
                    SetBarChartParameter();
                }
                else if (e.ChangedItem.Value != null && e.ChangedItem.Value.GetType() == typeof(LineItemparam[]))
                {
                    SetBarChartParameter();
                }
            }
            catch
            {
            }
        }
    }
}
