/*
 * Represents a line-chart element on a drawing surface that the user can move and resize. It wraps
 * a C1Chart control and keeps its bounds in eight anchor handles plus a width and a height. The
 * anchors and sizes are the model, and the chart control is brought in line with them by
 * SetBarChartParameter, Paint, SetToNewSizeAndPosition, ChangePosition and ChangeSize. Series come
 * from two LineItemparam arrays: the first is plotted in chart group 0 on the left Y axis and the
 * second in group 1 on the right Y axis, over an X axis that spans DisplayTime minutes. Mouse
 * events from the chart are raised again with coordinates shifted into the parent's space. SaveTo
 * and ReadFrom store the element as XML, keeping only the top-left anchor and rebuilding the other
 * seven from the sizes.
 */
using System;

using System.Windows.Forms;
using System.Xml;
using System.Drawing;
using System.ComponentModel;

using TordeVel;


namespace NorlaRel
{
    /// <summary>
    /// Geometry lives in the anchors and in width and height, but all visual state (colors, font,
    /// header, footer, axis texts and limits) is delegated to the wrapped chart control. Most
    /// properties below therefore read and write the control directly and keep no field of their
    /// own.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class LineDiaClass : IUMLtoXML
    {

        /// <summary>
        /// The anchors array and every loop over it are sized by this count, and
        /// LineDiaAnchorsToInt maps the eight positional handles onto indices 0 to 7.
        /// </summary>
        public  const int NUM_USE_CASE_ANCHORS = 8;

        /// <summary>
        /// Index order is fixed by LineDiaAnchorsToInt: 0 TopLeft, 1 TopMiddle, 2 TopRight, 3
        /// CenterLeft, 4 CenterRight, 5 BottomLeft, 6 BottomMiddle, 7 BottomRight. Index 0 is
        /// treated as the element's position throughout the class.
        /// </summary>
        protected Anchor[] anchors = new Anchor[NUM_USE_CASE_ANCHORS];

        /// <summary>
        /// Items for the left Y axis (chart group 0). It starts with one default entry, so a new
        /// element gets one series. A null or empty array makes SetBarChartParameter hide the left
        /// axis.
        /// </summary>
        private LineItemparam[] m_Itemparam1 = new LineItemparam[1];
        /// <summary>
        /// Items for the right Y axis (chart group 1). It is null by default, which makes
        /// SetBarChartParameter hide AxisY2 and add no series to group 1.
        /// </summary>
        private LineItemparam[] m_Itemparam2 = null;
        /// <summary>
        /// Action settings for the element. The copy constructor and the Action setter clone them,
        /// SaveTo always writes them, and ReadFrom fills this instance in place.
        /// </summary>
        private Actionparam m_Actionparam = new Actionparam();
        /// <summary>
        /// Only stored, copied and persisted as the History attribute; no drawing or chart setup in
        /// this class reads it.
        /// </summary>
        private bool m_bWithHis = false;
        /// <summary>
        /// Size in drawing units. The Width and Height setters clamp it at zero and rebuild the
        /// anchors, while ChangeSize assigns it directly.
        /// </summary>
        protected float width;
        protected float height;
        /// <summary>
        /// When true, Paint draws the eight handles and CheckMouseCoord offers resize and move
        /// cursors; when false, neither happens.
        /// </summary>
        protected bool selected;
        /// <summary>
        /// One chart control per element, created together with the instance. The class positions
        /// it, sizes it, and listens to its mouse events.
        /// </summary>
        private C1.Win.C1Chart.C1Chart m_Linechart = new C1.Win.C1Chart.C1Chart();
        /// <summary>
        /// Length of the X-axis window in minutes, counted from the moment SetBarChartParameter
        /// runs; the default of 10 gives a window from now to ten minutes ahead.
        /// </summary>
        private int m_DisplayTime = 10;

        /// <summary>
        /// Each of these four events re-raises the matching chart mouse event with coordinates
        /// moved into the parent's space; see the m_Linechart_ handlers below.
        /// </summary>
        public delegate void MouseClick (object sender, System.Windows.Forms.MouseEventArgs e);
        public event MouseClick MouseClickEvent;
        public delegate void MouseMove(object sender, System.Windows.Forms.MouseEventArgs e);
        public event MouseMove MouseMoveEvent;
        public delegate void MouseDown(object sender, System.Windows.Forms.MouseEventArgs e);
        public event MouseDown MouseDownEvent;
        public delegate void MouseUp(object sender, System.Windows.Forms.MouseEventArgs e);
        public event MouseUp MouseUpEvent;

        /// <summary>
        /// Used before ReadFrom fills the object. It only creates eight default anchors and one
        /// default left item; width and height stay 0, and the chart setup and event hookup wait
        /// until ReadFrom calls SetBarChartParameter and SetEvents.
        /// </summary>
        public LineDiaClass()
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                anchors[i] = new Anchor();
            }

            m_Itemparam1[0] = new LineItemparam();
        }

        /// <summary>
        /// Builds the element from its top-left corner and size, places the eight handles,
        /// configures the chart and wires its events, in that order.
        /// </summary>
        public LineDiaClass(PointF inTL, float inW, float inH)
        {
            width = inW;
            height = inH;

            // tempAnchor walks clockwise around the rectangle in half steps, and each slot stores
            // the Clone taken before tempAnchor moves on. With TopLeft (10,20), width 100 and
            // height 40, the slots become TopMiddle (60,20), TopRight (110,20), CenterRight
            // (110,40), BottomRight (110,60), BottomMiddle (60,60), BottomLeft (10,60) and
            // CenterLeft (10,40).
            Anchor tempAnchor = new Anchor(inTL);
            this.anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)] = tempAnchor.Clone();

            float tempWidthBy2 = width / 2;
            float tempHeightBy2 = height / 2;

            tempAnchor.CenterX = tempAnchor.CenterX + tempWidthBy2;
            this.anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)] = tempAnchor.Clone();

            tempAnchor.CenterX = tempAnchor.CenterX + tempWidthBy2;
            this.anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopRight)] = tempAnchor.Clone();

            tempAnchor.CenterY = tempAnchor.CenterY + tempHeightBy2;
            this.anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)] = tempAnchor.Clone();

            tempAnchor.CenterY = tempAnchor.CenterY + tempHeightBy2;
            this.anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)] = tempAnchor.Clone();

            tempAnchor.CenterX = tempAnchor.CenterX - tempWidthBy2;
            this.anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)] = tempAnchor.Clone();

            tempAnchor.CenterX = tempAnchor.CenterX - tempWidthBy2;
            this.anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)] = tempAnchor.Clone();

            tempAnchor.CenterY = tempAnchor.CenterY - tempHeightBy2;
            this.anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)] = tempAnchor.Clone();

            // Gives the new element one default left-axis item, so the chart set up next has a
            // series and a visible left axis.
            m_Itemparam1[0] = new LineItemparam();

            // The anchors and sizes must already be set, because SetBarChartParameter places the
            // chart at anchors[0] with the current width and height.
            SetBarChartParameter();

            SetEvents();
        }

        /// <summary>
        /// Copy constructor. It copies the geometry and the selection state, copies the
        /// chart-backed settings through the properties, clones the item arrays and the action,
        /// then rebuilds its own chart and wires its own events.
        /// </summary>
        public LineDiaClass(LineDiaClass rhs)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                anchors[i] = rhs.anchors[i].Clone();
            }

            width = rhs.width;
            height = rhs.height;
            selected = rhs.selected;


            // These values live in rhs's chart control rather than in fields, so they are copied
            // through the accessors onto this instance's own control.
            this.ChartColor = rhs.ChartColor;
            this.ChartFont = rhs.ChartFont;
            this.Border = rhs.Border;
            this.WithHistory = rhs.WithHistory;
            this.DisplayTime = rhs.DisplayTime;
            // The Action getter returns rhs's live object; cloning it here, and once more in the
            // setter, keeps the two elements' actions separate instances.
            this.Action = rhs.Action.Clone();
            this.HighEU = rhs.HighEU;
            this.HighEU2 = rhs.HighEU2;
            this.LowEU = rhs.LowEU;
            this.LowEU2 = rhs.LowEU2;
            this.Y2AxisText = rhs.Y2AxisText;
            this.YAxisText = rhs.YAxisText;
            this.Footer = rhs.Footer;
            this.Header = rhs.Header;

            // The font and the header and footer text go straight onto the control. The compass
            // lines also carry the header and footer placement, which the Header and Footer
            // properties do not expose.
            this.ForeColor = rhs.ForeColor;
            this.LineChart.Font = rhs.LineChart.Font;
            this.LineChart.Footer.Compass = rhs.LineChart.Footer.Compass;
            this.LineChart.Footer.Text = rhs.LineChart.Footer.Text;
            this.LineChart.Header.Compass = rhs.LineChart.Header.Compass;
            this.LineChart.Header.Text = rhs.LineChart.Header.Text;

            // Each item array is rebuilt with a Clone per element, so the copy owns its own array.
            // A null array stays null, which SetBarChartParameter treats as no series for that
            // axis.
            if (rhs.m_Itemparam1 != null)
            {
                m_Itemparam1 = new LineItemparam[rhs.m_Itemparam1.Length];
                for (int i = 0; i < rhs.m_Itemparam1.Length; i++)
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
                for (int i = 0; i < rhs.m_Itemparam2.Length; i++)
                {
                    m_Itemparam2[i] = rhs.m_Itemparam2[i].Clone();
                }
            }
            else
            {
                m_Itemparam2 = null;
            }

            // A null action on rhs stays null here.
            if (rhs.m_Actionparam != null)
            {
                m_Actionparam = rhs.m_Actionparam.Clone();
            }
            else
            {
                m_Actionparam = null;
            }
            // Series are rebuilt from the copied arrays. Only this chart's own handlers are wired,
            // so subscribers to rhs's events are not carried over.
            SetBarChartParameter();

            SetEvents();
        }

        /// <summary>
        /// Hooks the four forwarding handlers onto the chart control. Because += adds another
        /// subscription on every call, it runs once at the end of each constructor that configures
        /// the chart and again at the end of ReadFrom.
        /// </summary>
        private void SetEvents()
        {
            m_Linechart.MouseClick += new MouseEventHandler(m_Linechart_MouseClick);
            m_Linechart.MouseDown += new MouseEventHandler(m_Linechart_MouseDown);
            m_Linechart.MouseMove += new MouseEventHandler(m_Linechart_MouseMove);
            m_Linechart.MouseUp += new MouseEventHandler(m_Linechart_MouseUp);
        }

        /// <summary>
        /// Rebuilds the whole chart configuration from the current fields: position and size,
        /// interaction, the time axis, both Y axes, and one series per item. Both series lists are
        /// cleared first so it can run again after any change, and data points held by the old
        /// series go with them.
        /// </summary>
        private void SetBarChartParameter()
        {
            m_Linechart.ChartGroups.Group0.ChartData.SeriesList.Clear();
            m_Linechart.ChartGroups.Group1.ChartData.SeriesList.Clear();

            // Uses anchors[0] with no scroll offset; Paint applies the offset when it repositions
            // the control.
            this.m_Linechart.Left = System.Convert.ToInt32(this.anchors[0].CenterX);
            this.m_Linechart.Top = System.Convert.ToInt32(this.anchors[0].CenterY);
            this.m_Linechart.Height = System.Convert.ToInt32(this.Height);
            this.m_Linechart.Width = System.Convert.ToInt32(this.Width);
            this.m_Linechart.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;

            // Setup the Actions collection object corresponding to mouse buttons.
            // Each tool represents a type of user action that is performed in _c1Chart when the mouse is clicked.
            // The properties Axis, Modifier, and MouseButton of each tool are used to define the
            // which action to perform and which axis using which keyboard modifier and 
            // which mouse button are needed to perform the action.
            C1.Win.C1Chart.ActionCollection coll = m_Linechart.Interaction.Actions;
            int i;
            // The first three actions in the collection get the X axis only and no mouse button or
            // key modifier. Every later action gets both axes, the left button and Alt.
            for (i = 0; i < coll.Count; i++)
            {
                if (i < 3)
                {
                    coll[i].Axis = C1.Win.C1Chart.AxisFlagEnum.AxisX;
                    coll[i].Modifier = System.Windows.Forms.Keys.None;
                    coll[i].MouseButton = System.Windows.Forms.MouseButtons.None;
                }
                else
                {
                    coll[i].Axis = C1.Win.C1Chart.AxisFlagEnum.AxisX | C1.Win.C1Chart.AxisFlagEnum.AxisY;
                    coll[i].MouseButton = System.Windows.Forms.MouseButtons.Left;
                    coll[i].Modifier = System.Windows.Forms.Keys.Alt;
                }
            }
            // Enable C1Chart user interaction
            m_Linechart.Interaction.Enabled = true;

            // X values are OLE Automation dates (days as a double, with the time of day as the
            // fraction), shown as hour:minute. Auto min and max are off so the window stays fixed,
            // and the 1 and 5 set here are replaced a few lines later by the time window.
            m_Linechart.ChartArea.AxisX.AnnoFormat = C1.Win.C1Chart.FormatEnum.HourMin;
            m_Linechart.ChartArea.AxisX.AutoMin = false;
            m_Linechart.ChartArea.AxisX.AutoMax = false;
            m_Linechart.ChartArea.AxisX.Max = 5;
            m_Linechart.ChartArea.AxisX.Min = 1;
            // The window starts at the current clock time and ends DisplayTime minutes later. With
            // 10 the span is 10/1440, about 0.00694 of a day. It is fixed at the moment of this
            // call and does not move by itself.
            double mindate = DateTime.Now.ToOADate();
            double maxdate = DateTime.Now.AddMinutes(DisplayTime).ToOADate();
            m_Linechart.ChartArea.AxisX.Max = maxdate;
            m_Linechart.ChartArea.AxisX.Min = mindate;
            // Header and footer are shown only when they carry text, the same rule the Header and
            // Footer setters apply.
            m_Linechart.Header.Visible = (string.IsNullOrEmpty(m_Linechart.Header.Text) == true) ? false : true;
            m_Linechart.Footer.Visible = (string.IsNullOrEmpty(m_Linechart.Footer.Text) == true) ? false : true;
            // The legend is always shown, placed above the plot area.
            m_Linechart.Legend.Visible = true;
            m_Linechart.Legend.Compass = C1.Win.C1Chart.CompassEnum.North;
            m_Linechart.ChartArea.AxisX.Visible = true;

            // With at least one left item, AxisY is fixed to 0..100 with a dashed major grid and
            // group 0 becomes an XY plot. These limits replace whatever LowEU and HighEU held, so
            // other limits have to be set after this call. With no items the axis is hidden.
            if (m_Itemparam1 != null && m_Itemparam1.Length > 0)
            {
                m_Linechart.ChartArea.AxisY.AnnoMethod = C1.Win.C1Chart.AnnotationMethodEnum.ValueLabels;
                m_Linechart.ChartArea.AxisY.Min = 0;
                m_Linechart.ChartArea.AxisY.Max = 100;
                m_Linechart.ChartArea.AxisY.GridMajor.Pattern = C1.Win.C1Chart.LinePatternEnum.Dash;
                m_Linechart.ChartArea.AxisY.GridMajor.Visible = true;
                m_Linechart.ChartGroups.Group0.ChartType = C1.Win.C1Chart.Chart2DTypeEnum.XYPlot;
            }
            else
            {
                m_Linechart.ChartArea.AxisY.Visible = false;
            }

            // With at least one right item, AxisY2 is fixed to 0..1, replacing LowEU2 and HighEU2,
            // and group 1 becomes an XY plot; otherwise AxisY2 is hidden.
            if (m_Itemparam2 != null && m_Itemparam2.Length > 0)
            {
                m_Linechart.ChartArea.AxisY2.AnnoMethod = C1.Win.C1Chart.AnnotationMethodEnum.ValueLabels;
                m_Linechart.ChartArea.AxisY2.Min = 0;
                m_Linechart.ChartArea.AxisY2.Max = 1;
                m_Linechart.ChartArea.AxisY2.GridMajor.Pattern = C1.Win.C1Chart.LinePatternEnum.Dash;
                m_Linechart.ChartArea.AxisY2.GridMajor.Visible = true;
                m_Linechart.ChartArea.AxisY2.Visible = true;

                m_Linechart.ChartGroups.Group1.ChartType = C1.Win.C1Chart.Chart2DTypeEnum.XYPlot;
            }
            else
            {
                m_Linechart.ChartArea.AxisY2.Visible = false;
            }

            // The series index i matches the item index because the list was cleared at the top.
            // Each series takes its legend label and line color from its item and draws no point
            // symbols. The null test in the loop condition skips the loop when there are no items.
            for (i = 0; m_Itemparam1 != null && i < m_Itemparam1.Length; i++)
            {
                m_Linechart.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries();
                m_Linechart.ChartGroups.Group0.ChartData.SeriesList[i].Label = m_Itemparam1[i].Itemname;
                m_Linechart.ChartGroups.Group0.ChartData.SeriesList[i].LineStyle.Color = m_Itemparam1[i].LineColor;
                m_Linechart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.Shape = C1.Win.C1Chart.SymbolShapeEnum.None;
            }

            // Same series setup for the right-axis items in group 1, with series i matching item
            // i.
            for (i = 0; m_Itemparam2 != null && i < m_Itemparam2.Length; i++)
            {
                m_Linechart.ChartGroups.Group1.ChartData.SeriesList.AddNewSeries();
                m_Linechart.ChartGroups.Group1.ChartData.SeriesList[i].Label = m_Itemparam2[i].Itemname;
                m_Linechart.ChartGroups.Group1.ChartData.SeriesList[i].LineStyle.Color = m_Itemparam2[i].LineColor;
                m_Linechart.ChartGroups.Group1.ChartData.SeriesList[i].SymbolStyle.Shape = C1.Win.C1Chart.SymbolShapeEnum.None;
            }
            // The control is made visible on every rebuild, regardless of earlier state.
            m_Linechart.Visible = true;
        }

        /// <summary>
        /// Chart mouse coordinates are relative to the chart control. Adding its Left and Top turns
        /// them into the parent's coordinates: a release at (5,8) on a chart at Left 100, Top 50 is
        /// reported at (105,58). The sender is still the chart control.
        /// </summary>
        private void m_Linechart_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            // Without subscribers, nothing is raised and the new arguments are not built.
            if (MouseUpEvent != null)
            {
                MouseEventArgs newArgs = new MouseEventArgs(e.Button, e.Clicks,
                    e.X + m_Linechart.Left, e.Y + m_Linechart.Top, e.Delta);

                MouseUpEvent(sender, newArgs);
            }
        }

        /// <summary>
        /// Forwards moves with the same shift by the chart's Left and Top, so listeners can compare
        /// them with points from the drawing surface.
        /// </summary>
        private void m_Linechart_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (MouseMoveEvent != null)
            {
                MouseEventArgs newArgs = new MouseEventArgs(e.Button, e.Clicks,
                    e.X + m_Linechart.Left, e.Y + m_Linechart.Top, e.Delta);

                MouseMoveEvent(sender, newArgs);
            }
        }

        /// <summary>
        /// Forwards presses with the same coordinate shift into the parent's space.
        /// </summary>
        private void m_Linechart_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (MouseDownEvent != null)
            {
                MouseEventArgs newArgs = new MouseEventArgs(e.Button, e.Clicks,
                    e.X + m_Linechart.Left, e.Y + m_Linechart.Top, e.Delta);

                MouseDownEvent(sender, newArgs);
            }
        }

        /// <summary>
        /// Forwards clicks with the same coordinate shift, keeping the button, click count and
        /// wheel delta unchanged.
        /// </summary>
        private void m_Linechart_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            if (MouseClickEvent != null)
            {
                MouseEventArgs newArgs = new MouseEventArgs(e.Button, e.Clicks,
                    e.X + m_Linechart.Left, e.Y + m_Linechart.Top, e.Delta);

                MouseClickEvent(sender, newArgs);
            }
        }

        // Create a default. Business Object*******************************************
        public LineDiaClass Clone()
        {
            // All copying goes through the copy constructor, so the clone gets its own chart
            // control and its own event wiring.
            return new LineDiaClass(this);
        }

        // ***********************************FUNCTIONS**************************************
        // Paints to clipRectangle if it intersects with the current object.
        public virtual void Paint(Graphics g, Rectangle clipRectangle, Size scrollOffset,
            int MAX_DRAW_WIDTH, int MAX_DRAW_HEIGHT, PaintMode pm)
        {
            if (clipRectangle.Top + scrollOffset.Width < MAX_DRAW_WIDTH
                || clipRectangle.Left + scrollOffset.Height < MAX_DRAW_HEIGHT)
            {
                // The element's on-screen position is the TopLeft anchor shifted by scrollOffset;
                // both paint modes draw there.
                float x = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX + scrollOffset.Width;
                float y = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY + scrollOffset.Height;

                switch (pm)
                {
                    // Standard mode draws nothing for the chart with g. It moves and sizes the
                    // chart control, which renders itself, and uses g only for the eight handles
                    // when the element is selected.
                    case PaintMode.Standard:
                        this.m_Linechart.Left = System.Convert.ToInt32(x);
                        this.m_Linechart.Top = System.Convert.ToInt32(y);
                        this.m_Linechart.Height = System.Convert.ToInt32(this.height);
                        this.m_Linechart.Width = System.Convert.ToInt32(this.width);
                        this.m_Linechart.Visible = true;

                        if (selected)
                        {
                            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                            {
                                anchors[i].Paint(g, clipRectangle, scrollOffset,
                                    MAX_DRAW_WIDTH, MAX_DRAW_HEIGHT, pm);
                            }
                        }

                        break;
                    // Outline mode draws only a blue 2-pixel dashed frame at the scrolled position
                    // and leaves the chart control where it is. The dash and gap values 5 and 2
                    // are scaled by the pen width.
                    case PaintMode.Outline:
                        Pen p2 = new Pen(Color.Blue, 2);
                        p2.DashPattern = new float[] { 5.0F, 2.0F };
                        g.DrawRectangle(p2, x, y, width, height);

                        break;
                }
            }
        }

        // Is clicked?
        public bool Clicked(System.Drawing.PointF cp, Size scrollOffset)
        {
            // Hit test against a width by height rectangle at the scrolled TopLeft. All four edges
            // count as a hit.
            RectangleF r = new RectangleF(
                anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].Center + scrollOffset,
                new SizeF(width, height));
            if ((cp.X >= r.Left) && (cp.X <= r.Left + r.Width) &&
                (cp.Y >= r.Top) && (cp.Y <= r.Top + r.Height))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        // Is any of the anchors clicked?
        public bool ClickedAnchor(System.Drawing.PointF cp, Size scrollOffset)
        {
            // True as soon as any of the eight handles reports a hit; the hit area of each handle
            // is decided by Anchor.Clicked.
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                if (anchors[i].Clicked(cp, scrollOffset))
                {
                    return true;
                }
            }
            return false;
        }

        // Returns which anchor was clicked.
        public LineDiaAnchors AnchorClicked(System.Drawing.PointF cp, Size scrollOffset)
        {
            // Handles are tested first, in index order, so a point on a handle reports that handle
            // rather than Inside. On a very small element where handles overlap, the lowest index
            // wins.
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                if (anchors[i].Clicked(cp, scrollOffset))
                {
                    return LineDiaClass.IntToLineDiaAnchors(i);
                }
            }

            // Body test with inclusive edges. X runs from the BottomLeft to the BottomRight anchor
            // and Y from TopLeft down to BottomLeft, each shifted by the scroll offset.
            if ((cp.X >= anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterX + scrollOffset.Width)
                && (cp.X <= anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterX + scrollOffset.Width)
                && (cp.Y >= anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY + scrollOffset.Height)
                && (cp.Y <= anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterY + scrollOffset.Height))
            {
                return LineDiaAnchors.Inside;
            }

            return LineDiaAnchors.None;
        }

        /// <summary>
        /// An unselected element never changes the cursor. Handles are tested in this fixed order:
        /// diagonal corners give diagonal cursors, the top and bottom middles give SizeNS, the
        /// sides give SizeWE, the body gives SizeAll, and any other point keeps Current.
        /// </summary>
        public Cursor CheckMouseCoord(System.Drawing.PointF cp, Size scrollOffset, Cursor Current)
        {
            if (!selected)
            {
                return Current;
            }

            if (anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].Clicked(cp, scrollOffset))
                return Cursors.SizeNESW;
            if (anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].Clicked(cp, scrollOffset))
                return Cursors.SizeNS;
            if (anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].Clicked(cp, scrollOffset))
                return Cursors.SizeNWSE;
            if (anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].Clicked(cp, scrollOffset))
                return Cursors.SizeWE;
            if (anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].Clicked(cp, scrollOffset))
                return Cursors.SizeWE;
            if (anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].Clicked(cp, scrollOffset))
                return Cursors.SizeNWSE;
            if (anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].Clicked(cp, scrollOffset))
                return Cursors.SizeNS;
            if (anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].Clicked(cp, scrollOffset))
                return Cursors.SizeNESW;
            if ((cp.X >= anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterX + scrollOffset.Width)
                && (cp.X <= anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterX + scrollOffset.Width)
                && (cp.Y >= anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY + scrollOffset.Height)
                && (cp.Y <= anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterY + scrollOffset.Height))
                return Cursors.SizeAll;

            return Current;
        }

        /// <summary>
        /// Ignores selection and handles. Any point inside the scrolled bounds, edges included,
        /// yields the function configured in Action; any other point yields None.
        /// </summary>
        public ElementFunction CheckMouseCoordForAction(System.Drawing.PointF cp, Size scrollOffset)
        {
            ElementFunction curFunc = ElementFunction.None;

            if ((cp.X >= anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterX + scrollOffset.Width)
                && (cp.X <= anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterX + scrollOffset.Width)
                && (cp.Y >= anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY + scrollOffset.Height)
                && (cp.Y <= anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterY + scrollOffset.Height))
            {
                curFunc = Action.ElemFunction;
            }
            return curFunc;
        }

        // Changes position and end position coordinates based on change in mouse point
        public System.Drawing.Rectangle ChangePosition(System.Drawing.PointF prevMousePoint,
            System.Drawing.PointF newMousePoint, Size scrollOffset)
        {
            //Current rectangle
            int rcLeft = this.m_Linechart.Left - 6; //left of rectangle - expansion by anchor size and cushion.
            // ChangePosition takes the old bounds from the chart control rather than the anchors,
            // padded by 6 on each side.
            int rcTop = this.m_Linechart.Top - 6;
            int rcRight = this.m_Linechart.Left + this.m_Linechart.Width + 6;
            int rcBottom = this.m_Linechart.Top + this.m_Linechart.Height + 6;

            // The delta is the new mouse point minus the previous one; scrollOffset plays no part
            // because only the difference matters. The chart control and every anchor move by that
            // delta.
            float changex = newMousePoint.X - prevMousePoint.X;
            float changey = newMousePoint.Y - prevMousePoint.Y;

            // Convert.ToInt32 rounds a float to the nearest integer, with .5 going to the even
            // neighbour, so fractional deltas move the control by whole pixels.
            this.m_Linechart.Left = this.m_Linechart.Left + System.Convert.ToInt32(changex);
            this.m_Linechart.Top = this.m_Linechart.Top + System.Convert.ToInt32(changey);

            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                anchors[i].CenterX = anchors[i].CenterX + changex;
                anchors[i].CenterY = anchors[i].CenterY + changey;
            }

            //Compare initial rectangle with new rectangle to form a rectangle around them
            rcLeft = Math.Min(rcLeft, this.m_Linechart.Left - 6);
            // The returned area is the union of the old and new padded bounds. A chart at Left
            // 100, Top 50, 200 by 100, moved by (10,5) gives old (94,44)-(306,156) and new
            // (104,49)-(316,161), so the result is Rectangle(94,44,222,117).
            rcTop = Math.Min(rcTop, this.m_Linechart.Top - 6);
            rcRight = Math.Max(rcRight, this.m_Linechart.Left + this.m_Linechart.Width + 6);
            rcBottom = Math.Max(rcBottom, this.m_Linechart.Top + this.m_Linechart.Height + 6);

            //Create this rectangle
            Rectangle newRect = new Rectangle(rcLeft, rcTop, rcRight - rcLeft, rcBottom - rcTop);
            return newRect;
        }

        // Changes size using the selected anchor and the mouse movement. Returns the cursor; the affected rectangle goes to rc.
        public Cursor ChangeSize(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset,
            LineDiaAnchors selectedAnchor, ref Rectangle rc)
        {
            // These first values are replaced in each case below: the sign is chosen per handle so
            // that dragging away from the fixed opposite edge grows the size.
            float indX = newMousePoint.X - prevMousePoint.X;
            float indY = newMousePoint.Y - prevMousePoint.Y;
            float newHeight = 0;
            float newWidth = 0;
            float sx = 0;
            float sy = 0;
            Cursor retCursor = Cursors.Default;

            //Current rectangle
            int rcLeft = this.m_Linechart.Left - 6; //left of rectangle - expansion by anchor size and cushion.
            // The old bounds are taken from the chart control, padded by 6, and also returned
            // through rc before anything changes.
            int rcTop = this.m_Linechart.Top - 6;
            int rcRight = this.m_Linechart.Left + this.m_Linechart.Width + 6;
            int rcBottom = this.m_Linechart.Top + this.m_Linechart.Height + 6;

            //Get old rectangle in rc
            rc = new Rectangle(rcLeft, rcTop, rcRight - rcLeft, rcBottom - rcTop);

            // For handles on the top or left edge, the new top-left follows the mouse and is moved
            // back into document space by subtracting scrollOffset. For the other handles the
            // current TopLeft anchor is kept, so only the far edges move.
            switch (selectedAnchor)
            {
                // Width 200, height 100, mouse from (100,100) to (90,95): indX is 10 and indY is
                // 5, so the size becomes 210 by 105 and the top-left moves to (90,95) minus the
                // scroll offset.
                case LineDiaAnchors.TopLeft:
                    indX = prevMousePoint.X - newMousePoint.X;
                    indY = prevMousePoint.Y - newMousePoint.Y;
                    newHeight = height + (indY);
                    newWidth = width + (indX);
                    sx = newMousePoint.X - scrollOffset.Width;
                    sy = newMousePoint.Y - scrollOffset.Height;
                    retCursor = Cursors.SizeNWSE;
                    break;
                // Only the height changes, growing as the mouse moves up; the left edge stays and
                // the top follows the mouse.
                case LineDiaAnchors.TopMiddle:
                    indY = prevMousePoint.Y - newMousePoint.Y;
                    newHeight = height + (indY);
                    newWidth = width;
                    sx = anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                    sy = newMousePoint.Y - scrollOffset.Height;
                    retCursor = Cursors.SizeNS;
                    break;
                // Width grows with a move to the right and height with a move up; the left edge
                // stays and the top follows the mouse.
                case LineDiaAnchors.TopRight:
                    indX = newMousePoint.X - prevMousePoint.X;
                    indY = prevMousePoint.Y - newMousePoint.Y;
                    newHeight = height + (indY);
                    newWidth = width + (indX);
                    sx = anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                    sy = newMousePoint.Y - scrollOffset.Height;
                    retCursor = Cursors.SizeNESW;
                    break;
                // Only the width changes, growing as the mouse moves left; the top stays and the
                // left edge follows the mouse.
                case LineDiaAnchors.CenterLeft:
                    indX = prevMousePoint.X - newMousePoint.X;
                    newHeight = height;
                    newWidth = width + (indX);
                    sx = newMousePoint.X - scrollOffset.Width;
                    sy = anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;
                    retCursor = Cursors.SizeWE;
                    break;
                // Width grows with a move to the left and height with a move down; the top stays
                // and the left edge follows the mouse.
                case LineDiaAnchors.BottomLeft:
                    indX = prevMousePoint.X - newMousePoint.X;
                    indY = newMousePoint.Y - prevMousePoint.Y;

                    newHeight = height + (indY);
                    newWidth = width + (indX);
                    sx = newMousePoint.X - scrollOffset.Width;
                    sy = anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;
                    retCursor = Cursors.SizeNESW;
                    break;
                // Only the height changes, growing as the mouse moves down; the top-left corner
                // stays put.
                case LineDiaAnchors.BottomMiddle:
                    indY = newMousePoint.Y - prevMousePoint.Y;
                    newHeight = height + (indY);
                    newWidth = width;
                    sx = anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                    sy = anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;
                    retCursor = Cursors.SizeNS;
                    break;
                // Width 200, height 100, mouse from (300,150) to (320,140): the size becomes 220
                // by 90 and the top-left corner stays put.
                case LineDiaAnchors.BottomRight:
                    indX = newMousePoint.X - prevMousePoint.X;
                    indY = newMousePoint.Y - prevMousePoint.Y;
                    newHeight = height + (indY);
                    newWidth = width + (indX);
                    sx = anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                    sy = anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;
                    retCursor = Cursors.SizeNWSE;
                    break;
                // Only the width changes, growing as the mouse moves right; the top-left corner
                // stays put.
                case LineDiaAnchors.CenterRight:
                    indX = newMousePoint.X - prevMousePoint.X;
                    newHeight = height;
                    newWidth = width + (indX);
                    sx = anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
                    sy = anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;
                    retCursor = Cursors.SizeWE;
                    break;
                // Inside, None and any other value change nothing: the cursor is Default and rc
                // keeps the current padded bounds set above.
                default:
                    //Nothing Changed. return empty cursor.
                    return retCursor;
            }

            // Width and height are assigned to the fields directly, bypassing the property setters
            // and their clamp at zero.
            width = newWidth;
            height = newHeight;
            PointF tempPos = new PointF(sx, sy);
            this.m_Linechart.Left = System.Convert.ToInt32(sx);
            this.m_Linechart.Top = System.Convert.ToInt32(sy);
            this.m_Linechart.Width = System.Convert.ToInt32(newWidth);
            this.m_Linechart.Height = System.Convert.ToInt32(newHeight);
            // The anchors are rebuilt from the new top-left with the same clockwise half-step walk
            // as the main constructor.
            Anchor tempAnchor = new Anchor(tempPos);
            this.anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)] = tempAnchor.Clone();

            float tempWidthBy2 = this.width / 2;
            float tempHeightBy2 = this.height / 2;

            tempAnchor.CenterX = tempAnchor.CenterX + tempWidthBy2;
            this.anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)] = tempAnchor.Clone();

            tempAnchor.CenterX = tempAnchor.CenterX + tempWidthBy2;
            this.anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopRight)] = tempAnchor.Clone();

            tempAnchor.CenterY = tempAnchor.CenterY + tempHeightBy2;
            this.anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)] = tempAnchor.Clone();

            tempAnchor.CenterY = tempAnchor.CenterY + tempHeightBy2;
            this.anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)] = tempAnchor.Clone();

            tempAnchor.CenterX = tempAnchor.CenterX - tempWidthBy2;
            this.anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)] = tempAnchor.Clone();

            tempAnchor.CenterX = tempAnchor.CenterX - tempWidthBy2;
            this.anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)] = tempAnchor.Clone();

            tempAnchor.CenterY = tempAnchor.CenterY - tempHeightBy2;
            this.anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)] = tempAnchor.Clone();

            //Compare initial rectangle with new rectangle to form a rectangle around them
            rcLeft = Math.Min(rcLeft, this.m_Linechart.Left - 6);
            rcTop = Math.Min(rcTop, this.m_Linechart.Top - 6);
            rcRight = Math.Max(rcRight, this.m_Linechart.Left + this.m_Linechart.Width + 6);
            rcBottom = Math.Max(rcBottom, this.m_Linechart.Top + this.m_Linechart.Height + 6);

            //Create this rectangle
            rc = new Rectangle(rcLeft, rcTop, rcRight - rcLeft, rcBottom - rcTop);

            // The cursor matches the handle being dragged, so a caller can keep showing it during
            // the drag.
            return retCursor;
        }

        #region Save/Restore
        // Saves object to disk.
        public virtual void SaveTo(System.Xml.XmlTextWriter x, string szStartElementName)
        {
            // FontStyle flags are stored as their integer value; for example Bold with Italic is
            // stored as 3.
            int style = (int)this.m_Linechart.Font.Style;

            // The element is always named LineDiaC1 whatever szStartElementName says. That name is
            // passed on to the action and anchor writers only.
            x.WriteStartElement("LineDiaC1");

            x.WriteAttributeString("Width", UTILS.ValueToString(width));
            x.WriteAttributeString("Height", UTILS.ValueToString(height));

            // Colors are stored as 32-bit ARGB integers, which can be negative when alpha is above
            // 127; ReadFrom rebuilds them with Color.FromArgb.
            x.WriteAttributeString("ChartColor", this.ChartColor.ToArgb().ToString());
            // The BorderStyle enum is written as its integer value and cast back in ReadFrom.
            x.WriteAttributeString("Bordered", ((int)Border).ToString());
            x.WriteAttributeString("TxtColor", this.ForeColor.ToArgb().ToString());
            x.WriteAttributeString("Fontname", this.ChartFont.Name);
            x.WriteAttributeString("Fontsize", UTILS.ValueToString(this.ChartFont.Size));
            x.WriteAttributeString("Fontstyle", style.ToString());
            x.WriteAttributeString("Header", this.Header);
            x.WriteAttributeString("Footer", this.Footer);
            x.WriteAttributeString("ScaleLeft", this.YAxisText);
            x.WriteAttributeString("ScaleRight", this.Y2AxisText);
            x.WriteAttributeString("Time", UTILS.ValueToString(this.DisplayTime));
            // bool.ToString writes True or False, which bool.Parse in ReadFrom accepts.
            x.WriteAttributeString("History", this.WithHistory.ToString());

            // Left items get their own element, with NoOfItems as its first attribute and children
            // named Line1, Line2 and so on. ReadFrom depends on that attribute order and on the
            // left block coming first. A null array is written as 0 items.
            x.WriteStartElement("LineDiaItemsLeft");
            x.WriteAttributeString("NoOfItems", (m_Itemparam1 != null) ? m_Itemparam1.Length.ToString() : "0");
            if (m_Itemparam1 != null && m_Itemparam1.Length > 0)
            {
                for (int i = 0; i < m_Itemparam1.Length; i++)
                {
                    m_Itemparam1[i].SaveTo(x, "Line" + (i + 1).ToString());
                }
            }
            x.WriteEndElement();
            x.Flush();

            // The right block follows the same layout as the left block and must come right after
            // it, where ReadFrom looks for it.
            x.WriteStartElement("LineDiaItemsRight");
            x.WriteAttributeString("NoOfItems", (m_Itemparam2 != null) ? m_Itemparam2.Length.ToString() : "0");
            if (m_Itemparam2 != null && m_Itemparam2.Length > 0)
            {
                for (int i = 0; i < m_Itemparam2.Length; i++)
                {
                    m_Itemparam2[i].SaveTo(x, "Line" + (i + 1).ToString());
                }
            }
            x.WriteEndElement();
            x.Flush();

            // Always written. ReadFrom expects an element named Actionparam at this position,
            // after the right items block.
            m_Actionparam.SaveTo(x, szStartElementName);

            // Only anchors[0] is stored, wrapped in TopLeft. The first WriteEndElement closes
            // TopLeft and the second closes LineDiaC1.
            x.WriteStartElement("TopLeft");
            anchors[0].SaveTo(x, szStartElementName);
            x.WriteEndElement();
            x.WriteEndElement();

            x.Flush();
        }

        // Reads from disk.
        public virtual void ReadFrom(System.Xml.XmlTextReader x, string szStartElementName)
        {
            // Expects the reader on the LineDiaC1 start element and mirrors SaveTo's layout. Width
            // and height are kept in temporaries and applied only after anchors[0] has been read,
            // so the other anchors are rebuilt around the loaded top-left corner.
            float tmpWidth = 0;
            float tmpHeight = 0;
            string fontname = null;
            // These defaults apply when the attributes are missing: size 10 and style 0, which is
            // Regular.
            float fontsize = 10;
            int style = 0;
            int no_of_item = 0, no_of_item2 = 0;

            // Unknown attribute names are ignored. Color, border, header, footer and axis texts go
            // straight onto the chart through the properties as they are read.
            while (x.MoveToNextAttribute())
            {
                switch (x.Name)
                {
                    case "Width":
                        tmpWidth = UTILS.ParseForFloat(x.Value);
                        break;
                    case "Height":
                        tmpHeight = UTILS.ParseForFloat(x.Value);
                        break;
                    case "ChartColor":
                        ChartColor = Color.FromArgb(UTILS.ParseForInt(x.Value));
                        break;
                    case "Bordered":
                        Border = (BorderStyle)UTILS.ParseForInt(x.Value);
                        break;
                    case "TxtColor":
                        ForeColor = Color.FromArgb(UTILS.ParseForInt(x.Value));
                        break;
                    case "Fontname":
                        fontname = x.Value;
                        break;
                    case "Fontsize":
                        fontsize = UTILS.ParseForFloat(x.Value);
                        break;
                    case "Fontstyle":
                        style = UTILS.ParseForInt(x.Value);
                        break;
                    case "Header":
                        Header = x.Value;
                        break;
                    case "Footer":
                        Footer = x.Value;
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
                        // bool.Parse ignores case but throws FormatException on any other text,
                        // which ends the whole read.
                        WithHistory = bool.Parse(x.Value);
                        break;
                }
            }
            // The font is rebuilt only when a Fontname attribute was present; otherwise the chart
            // keeps its current font, and the size and style read alone have no effect.
            if (fontname != null)
            {
                this.m_Linechart.Font = new Font(fontname, fontsize, (FontStyle)style);
            }


            // After the attribute loop the reader sits on an attribute; Read moves on to the next
            // node, which is expected to be LineDiaItemsLeft.
            x.Read();
            if (x.NodeType == XmlNodeType.Element && x.Name == "LineDiaItemsLeft")
            {
                // Only the first attribute is checked. If it is not NoOfItems, the count stays 0
                // and the left array ends up empty.
                x.MoveToNextAttribute();
                if (x.Name == "NoOfItems")
                {
                    no_of_item = int.Parse(x.Value);
                }

                // The array is replaced, not merged. Every slot gets a default item even when the
                // expected LineN element is not found, so no entry is null.
                m_Itemparam1 = new LineItemparam[no_of_item];
                for (int i = 0; i < no_of_item; i++)
                {
                    string szIPara = "Line" + (i + 1).ToString();
                    x.Read();
                    m_Itemparam1[i] = new LineItemparam();
                    if (x.NodeType == XmlNodeType.Element && x.Name == szIPara)
                    {
                        m_Itemparam1[i].ReadFrom(x, szIPara);
                    }
                }
            }

            // Steps past the left block. When the reader lands on the block's closing tag, one
            // more Read skips it; otherwise it is already on the next element.
            x.Read();
            if (x.NodeType == XmlNodeType.EndElement)
            {
                x.Read();
            }

            // Same handling for the right items. If the block is absent, m_Itemparam2 keeps its
            // current value.
            if (x.NodeType == XmlNodeType.Element && x.Name == "LineDiaItemsRight")
            {
                x.MoveToNextAttribute();
                if (x.Name == "NoOfItems")
                {
                    no_of_item2 = int.Parse(x.Value);
                }

                m_Itemparam2 = new LineItemparam[no_of_item2];
                for (int i = 0; i < no_of_item2; i++)
                {
                    string szIPara = "Line" + (i + 1).ToString();
                    x.Read();
                    m_Itemparam2[i] = new LineItemparam();
                    if (x.NodeType == XmlNodeType.Element && x.Name == szIPara)
                    {
                        m_Itemparam2[i].ReadFrom(x, szIPara);
                    }
                }
            }

            x.Read();
            if (x.NodeType == XmlNodeType.EndElement)
            {
                x.Read();
            }

            // When the element name does not match, the current action settings are kept
            // unchanged.
            if (x.NodeType == XmlNodeType.Element && x.Name == "Actionparam")
                m_Actionparam.ReadFrom(x, szStartElementName);

            // For TopLeft, one Read moves into the child, which the anchor then reads. After that
            // the reader skips ahead to the next end tag, taken as the close of LineDiaC1.
            x.Read();
            if (x.NodeType == XmlNodeType.Element && x.Name == "TopLeft")
            {
                x.Read();
                anchors[0].ReadFrom(x, szStartElementName);
            }

            while (x.NodeType != XmlNodeType.EndElement) x.Read();

            // The Width setter rebuilds the anchors with the height not yet updated; the Height
            // setter then rebuilds all of them with both values. The eight anchors end up
            // consistent with the loaded anchors[0].
            Width = tmpWidth;
            Height = tmpHeight;

            // Places the chart and creates the series from the loaded items, using the loaded
            // DisplayTime for the time window.
            SetBarChartParameter();

            SetEvents();
        }
        #endregion

        #region Additional Functions
        // Sets the size and position of this object.
        public void SetToNewSizeAndPosition()
        {
            // Same placement as the first lines of SetBarChartParameter, without touching series
            // or axes; no scroll offset is applied.
            this.m_Linechart.Left = System.Convert.ToInt32(this.anchors[0].CenterX);
            this.m_Linechart.Top = System.Convert.ToInt32(this.anchors[0].CenterY);
            this.m_Linechart.Height = System.Convert.ToInt32(this.Height);
            this.m_Linechart.Width = System.Convert.ToInt32(this.Width);
        }

        // *******************REFLECTION**********************
        // Called on PropertyChanged.
        public void PropertyChanged(PropertyValueChangedEventArgs e)
        {
            // Rebuilds the chart when a property-grid edit touched an item entry, a field inside a
            // LineItemparam, or either array. Any exception, such as one from a null Parent, is
            // swallowed, so a failed check or rebuild leaves the chart as it was.
            try
            {
                if ((e.ChangedItem.Value != null) && e.ChangedItem.Value.GetType() == typeof(ITEMANDPID))
                {
                    SetBarChartParameter();
                }
                else if ((e.ChangedItem.Parent.Value != null) && e.ChangedItem.Parent.Value.GetType() == typeof(LineItemparam))
                {
                    SetBarChartParameter();
                }
                else if ((e.ChangedItem.Value != null) && e.ChangedItem.Value.GetType() == typeof(ITEMANDPID[]))
                {
                    SetBarChartParameter();
                }
                else if ((e.ChangedItem.Value != null) && e.ChangedItem.Value.GetType() == typeof(LineItemparam[]))
                {
                    SetBarChartParameter();
                }
            }
            catch (System.Exception)
            {
            }
            
        }
        #endregion

        #region Internal
        /// <summary>
        /// Any value not listed, such as Inside, gives -1 like None, so callers must not index
        /// anchors with it.
        /// </summary>
        public static int LineDiaAnchorsToInt(LineDiaAnchors x)
        {
            switch (x)
            {
                case LineDiaAnchors.TopLeft: return 0;
                case LineDiaAnchors.TopMiddle: return 1;
                case LineDiaAnchors.TopRight: return 2;
                case LineDiaAnchors.CenterLeft: return 3;
                case LineDiaAnchors.CenterRight: return 4;
                case LineDiaAnchors.BottomLeft: return 5;
                case LineDiaAnchors.BottomMiddle: return 6;
                case LineDiaAnchors.BottomRight: return 7;
                case LineDiaAnchors.None: return -1;
                default: return -1;
            }
        }

        /// <summary>
        /// Inverse of LineDiaAnchorsToInt for 0 to 7; any other integer gives None.
        /// </summary>
        public static LineDiaAnchors IntToLineDiaAnchors(int x)
        {
            switch (x)
            {
                case 0: return LineDiaAnchors.TopLeft;
                case 1: return LineDiaAnchors.TopMiddle;
                case 2: return LineDiaAnchors.TopRight;
                case 3: return LineDiaAnchors.CenterLeft;
                case 4: return LineDiaAnchors.CenterRight;
                case 5: return LineDiaAnchors.BottomLeft;
                case 6: return LineDiaAnchors.BottomMiddle;
                case 7: return LineDiaAnchors.BottomRight;
                default: return LineDiaAnchors.None;
            }
        }

        // Indexer.
        public Anchor this[LineDiaAnchors x]
        {
            get
            {
                // The getter returns a Clone rather than the stored anchor, and null for None. The
                // setter stores a Clone of value and ignores None. Neither moves the other
                // handles.
                return ((x == LineDiaAnchors.None) ? null : anchors[LineDiaAnchorsToInt(x)].Clone());
            }
            set
            {
                if (x != LineDiaAnchors.None)
                    anchors[LineDiaAnchorsToInt(x)] = value.Clone();
            }
        }
        #endregion

        #region User Accessors

        /// <summary>
        /// Backed by the chart's BackColor; this class stores no color of its own.
        /// </summary>
        [GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES", DisplayNameId = "BACKGROUNDCOLORPROP", DescriptionId = "BACKGROUNDCOLORPROPDESCR")]
        [PropertyOrder(0)]
        public Color ChartColor
        {
            get
            {
                return this.m_Linechart.BackColor;
            }
            set
            {
                this.m_Linechart.BackColor = value;
            }
        }

        /// <summary>
        /// Backed by the chart's BorderStyle. SetBarChartParameter sets it to FixedSingle, so a
        /// value read from a file can be overwritten by the next rebuild.
        /// </summary>
        [GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES", DisplayNameId = "BORDERSTYLEROP", DescriptionId = "BORDERSTYLEROPDESCR")]
        [PropertyOrder(1)]
        public BorderStyle Border
        {
            get
            {
                return this.m_Linechart.BorderStyle;
            }
            set
            {
                this.m_Linechart.BorderStyle = value;
            }
        }

        /// <summary>
        /// Backed by the chart's Font. SaveTo stores its name, size and style, and ReadFrom
        /// rebuilds it from them.
        /// </summary>
        [GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES", DisplayNameId = "FONTPROP", DescriptionId = "FONTPROPDESCR")]
        [PropertyOrder(2)]
        public Font ChartFont
        {
            get
            {
                return this.m_Linechart.Font;
            }
            set
            {
                this.m_Linechart.Font = value;
            }
        }

        /// <summary>
        /// Backed by the chart's ForeColor and saved as the TxtColor attribute.
        /// </summary>
        [GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES", DisplayNameId = "OBJECT_TXTCOL", DescriptionId = "TXTOUT_DESCR_TXTCOL")]
        [PropertyOrder(3)]
        public Color ForeColor
        {
            get
            {
                return this.m_Linechart.ForeColor;
            }
            set
            {
                this.m_Linechart.ForeColor = value;
            }
        }

        /// <summary>
        /// The setter clamps at zero, then rebuilds anchors 1 to 7 from anchors[0] with the new
        /// width and the current height. The chart control is not resized until the next placement
        /// call. With TopLeft (0,0), width 80 and height 40, anchors 1 to 7 become (40,0), (80,0),
        /// (0,20), (80,20), (0,40), (40,40), (80,40).
        /// </summary>
        [GlobalizedPropertyAttribute(CategoryId = "Bardia_OTHERS", DisplayNameId = "OBJECT_WIDTH", DescriptionId = "Bardia_DESCR_WIDTH")]
        [PropertyOrder(4)]
        public float Width
        {
            get
            {
                return width;
            }
            set
            {
                // Zero, negative and NaN inputs all end up as 0, because the comparison with 0 is
                // false for each of them.
                if (value > 0)
                    width = value;
                else
                    width = 0;




                float tempWidthBy2 = width / 2;
                float tempHeightBy2 = height / 2;

                float sx = this.anchors[0].CenterX;
                float sy = this.anchors[0].CenterY;

                sx = sx + tempWidthBy2;
                this.anchors[1].CenterX = sx;
                this.anchors[1].CenterY = sy;

                sx = sx + tempWidthBy2;
                this.anchors[2].CenterX = sx;
                this.anchors[2].CenterY = sy;

                sx = this.anchors[0].CenterX;
                sy = sy + tempHeightBy2;
                this.anchors[3].CenterX = sx;
                this.anchors[3].CenterY = sy;

                sx = sx + tempWidthBy2 + tempWidthBy2;
                this.anchors[4].CenterX = sx;
                this.anchors[4].CenterY = sy;

                sx = this.anchors[0].CenterX;
                sy = sy + tempHeightBy2;
                this.anchors[5].CenterX = sx;
                this.anchors[5].CenterY = sy;

                sx = sx + tempWidthBy2;
                this.anchors[6].CenterX = sx;
                this.anchors[6].CenterY = sy;

                sx = sx + tempWidthBy2;
                this.anchors[7].CenterX = sx;
                this.anchors[7].CenterY = sy;
            }
        }

        /// <summary>
        /// The setter clamps at zero and performs the same rebuild of anchors 1 to 7 as the Width
        /// setter, using the current width. The chart control is resized only by a later placement
        /// call.
        /// </summary>
        [GlobalizedPropertyAttribute(CategoryId = "Bardia_OTHERS", DisplayNameId = "OBJECT_HEIGHT", DescriptionId = "Bardia_DESCR_HEIGHT")]
        [PropertyOrder(5)]
        public float Height
        {
            get
            {
                return height;
            }
            set
            {
                if (value > 0)
                    height = value;
                else
                    height = 0;


                float tempWidthBy2 = width / 2;
                float tempHeightBy2 = height / 2;

                float sx = this.anchors[0].CenterX;
                float sy = this.anchors[0].CenterY;

                sx = sx + tempWidthBy2;
                this.anchors[1].CenterX = sx;
                this.anchors[1].CenterY = sy;

                sx = sx + tempWidthBy2;
                this.anchors[2].CenterX = sx;
                this.anchors[2].CenterY = sy;

                sx = this.anchors[0].CenterX;
                sy = sy + tempHeightBy2;
                this.anchors[3].CenterX = sx;
                this.anchors[3].CenterY = sy;

                sx = sx + tempWidthBy2 + tempWidthBy2;
                this.anchors[4].CenterX = sx;
                this.anchors[4].CenterY = sy;

                sx = this.anchors[0].CenterX;
                sy = sy + tempHeightBy2;
                this.anchors[5].CenterX = sx;
                this.anchors[5].CenterY = sy;

                sx = sx + tempWidthBy2;
                this.anchors[6].CenterX = sx;
                this.anchors[6].CenterY = sy;

                sx = sx + tempWidthBy2;
                this.anchors[7].CenterX = sx;
                this.anchors[7].CenterY = sy;
            }
        }

        /// <summary>
        /// The getter rounds the TopLeft anchor up, so (10.2, 5.0) gives (11, 5). The setter clamps
        /// each coordinate at 0 and places all eight anchors around it using the current width and
        /// height. The chart control is not moved until the next placement call.
        /// </summary>
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OTHERS", DisplayNameId = "OBJECT_LOCATION", DescriptionId = "OBJECT_DESCR_LOCATION")]
        [PropertyOrder(6)]
        public System.Drawing.Point Location
        {
            get
            {
                return System.Drawing.Point.Ceiling(anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].Center);
            }
            set
            {
                float vx, vy;

                if (value.X > 0)
                    vx = value.X;
                else
                    vx = 0;

                if (value.Y > 0)
                    vy = value.Y;
                else
                    vy = 0;

                anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX = vx;
                anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].CenterX = vx;
                anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterX = vx;

                anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].CenterX = vx + width;
                anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].CenterX = vx + width;
                anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterX = vx + width;

                anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].CenterX = vx + width / 2;
                anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].CenterX = vx + width / 2;

                anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY = vy;
                anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].CenterY = vy + height / 2;
                anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterY = vy + height;

                anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].CenterY = vy;
                anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].CenterY = vy + height / 2;
                anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterY = vy + height;

                anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].CenterY = vy;
                anchors[LineDiaClass.LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].CenterY = vy + height;
            }
        }

        /// <summary>
        /// Stores the array reference as given, without copying. The chart is rebuilt by
        /// PropertyChanged or by the next SetBarChartParameter, not here.
        /// </summary>
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ITEMS1", DescriptionId = "SQUARE_DESCR_ITEMS1")]
        [PropertyOrder(7)]
        public LineItemparam[] ItemParam1
        {
            get
            {
                return m_Itemparam1;
            }
            set
            {
                m_Itemparam1 = value;
            }
        }

        /// <summary>
        /// Stores the array reference as given. Null or empty hides the right axis on the next
        /// rebuild.
        /// </summary>
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ITEMS2", DescriptionId = "SQUARE_DESCR_ITEMS2")]
        [PropertyOrder(8)]
        public LineItemparam[] ItemParam2
        {
            get
            {
                return m_Itemparam2;
            }
            set
            {
                m_Itemparam2 = value;
            }
        }

        /// <summary>
        /// Visibility follows whether the text is empty, the same rule SetBarChartParameter
        /// applies.
        /// </summary>
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_HEADER", DescriptionId = "SQUARE_DESCR_HEADER")]
        [PropertyOrder(9)]
        public string Header
        {
            get
            {
                return this.m_Linechart.Header.Text;
            }
            set
            {
                if (string.IsNullOrEmpty(value) == false)
                {
                    this.m_Linechart.Header.Visible = true;
                }
                else
                {
                    this.m_Linechart.Header.Visible = false;
                }
                this.m_Linechart.Header.Text = value;
            }
        }

        /// <summary>
        /// Same empty-text visibility rule as Header.
        /// </summary>
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_FOOTER", DescriptionId = "SQUARE_DESCR_FOOTER")]
        [PropertyOrder(10)]
        public string Footer
        {
            get
            {
                return this.m_Linechart.Footer.Text;
            }
            set
            {
                if (string.IsNullOrEmpty(value) == false)
                {
                    this.m_Linechart.Footer.Visible = true;
                }
                else
                {
                    this.m_Linechart.Footer.Visible = false;
                }
                this.m_Linechart.Footer.Text = value;
            }
        }

        /// <summary>
        /// Backed by the left axis title; saved as ScaleLeft.
        /// </summary>
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_LEFTSCALETEXT", DescriptionId = "SQUARE_DESCR_LEFTSCALETEXT")]
        [PropertyOrder(11)]
        public string YAxisText
        {
            get
            {
                return this.m_Linechart.ChartArea.AxisY.Text;
            }
            set
            {
                this.m_Linechart.ChartArea.AxisY.Text = value;
            }
        }

        /// <summary>
        /// Backed by the right axis title; saved as ScaleRight.
        /// </summary>
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_RIGHTSCALETEXT", DescriptionId = "SQUARE_DESCR_RIGHTSCALETEXT")]
        [PropertyOrder(12)]
        public string Y2AxisText
        {
            get
            {
                return this.m_Linechart.ChartArea.AxisY2.Text;
            }
            set
            {
                this.m_Linechart.ChartArea.AxisY2.Text = value;
            }
        }

        /// <summary>
        /// Only stored. The X-axis window picks it up on the next SetBarChartParameter, and the
        /// value is not checked.
        /// </summary>
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_DISPLAYTIME", DescriptionId = "SQUARE_DESCR_DISPLAYTIME")]
        [PropertyOrder(13)]
        public int DisplayTime
        {
            get
            {
                return this.m_DisplayTime;
            }
            set
            {
                this.m_DisplayTime = value;
            }
        }

        /// <summary>
        /// Stored and persisted only.
        /// </summary>
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_WITHHIS", DescriptionId = "SQUARE_DESCR_WITHHIS")]
        [PropertyOrder(14)]
        public bool WithHistory
        {
            get
            {
                return this.m_bWithHis;
            }
            set
            {
                this.m_bWithHis = value;
            }
        }

        /// <summary>
        /// The getter returns the live object, so edits to it apply directly; the setter stores a
        /// Clone of the value it is given.
        /// </summary>
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ACTION", DescriptionId = "SQUARE_DESCR_ACTION")]
        [PropertyOrder(15)]
        public Actionparam Action
        {
            get
            {
                return m_Actionparam;
            }
            set
            {
                m_Actionparam = value.Clone();
            }
        }

        /// <summary>
        /// Reads and writes the fill color of series 0 in group 0. That series exists only after
        /// SetBarChartParameter has run with a non-empty ItemParam1.
        /// </summary>
        [Browsable(false)]
        public System.Drawing.Color BarColor
        {
            get
            {
                return m_Linechart.ChartGroups.Group0.ChartData.SeriesList[0].FillStyle.Color1;
            }
            set
            {
                m_Linechart.ChartGroups.Group0.ChartData.SeriesList[0].FillStyle.Color1 = value;
            }
        }

        /// <summary>
        /// Plain flag read by Paint and CheckMouseCoord.
        /// </summary>
        [Browsable(false)]
        public bool Selected
        {
            get
            {
                return selected;
            }
            set
            {
                selected = value;
            }
        }

        /// <summary>
        /// The getter returns the first Y value of series 0 in group 0, or a boxed 0.0 when there
        /// is none. The setter replaces that series' data with a single point at X 0. Both need
        /// series 0 to exist, as for BarColor.
        /// </summary>
        [Browsable(false)]
        public object Value
        {
            get
            {
                if (m_Linechart.ChartGroups.Group0.ChartData.SeriesList[0].Y.Length > 0)
                    return m_Linechart.ChartGroups.Group0.ChartData.SeriesList[0].Y[0];
                return 0.0;
            }
            set
            {
                m_Linechart.ChartGroups.Group0.ChartData.SeriesList[0].X.Clear();
                m_Linechart.ChartGroups.Group0.ChartData.SeriesList[0].Y.Clear();
                m_Linechart.ChartGroups.Group0.ChartData.SeriesList[0].X.Add(0);
                m_Linechart.ChartGroups.Group0.ChartData.SeriesList[0].Y.Add(value);
            }
        }

        /// <summary>
        /// Backed by the left axis minimum; SetBarChartParameter resets it to 0 whenever ItemParam1
        /// is non-empty.
        /// </summary>
        [Browsable(false)]
        public double LowEU
        {
            get
            {
                return m_Linechart.ChartArea.AxisY.Min;
            }
            set
            {
                m_Linechart.ChartArea.AxisY.Min = value;
            }
        }

        /// <summary>
        /// Backed by the left axis maximum; SetBarChartParameter resets it to 100 whenever
        /// ItemParam1 is non-empty.
        /// </summary>
        [Browsable(false)]
        public double HighEU
        {
            get
            {
                return m_Linechart.ChartArea.AxisY.Max;
            }
            set
            {
                m_Linechart.ChartArea.AxisY.Max = value;
            }
        }

        /// <summary>
        /// Backed by the right axis minimum; SetBarChartParameter resets it to 0 whenever
        /// ItemParam2 is non-empty.
        /// </summary>
        [Browsable(false)]
        public double LowEU2
        {
            get
            {
                return m_Linechart.ChartArea.AxisY2.Min;
            }
            set
            {
                m_Linechart.ChartArea.AxisY2.Min = value;
            }
        }

        /// <summary>
        /// Backed by the right axis maximum; SetBarChartParameter resets it to 1 whenever
        /// ItemParam2 is non-empty.
        /// </summary>
        [Browsable(false)]
        public double HighEU2
        {
            get
            {
                return m_Linechart.ChartArea.AxisY2.Max;
            }
            set
            {
                m_Linechart.ChartArea.AxisY2.Max = value;
            }
        }

        /// <summary>
        /// Exposes the control itself rather than a copy. The copy constructor uses it for the
        /// font, compass and text of the header and footer.
        /// </summary>
        [Browsable(false)]
        public C1.Win.C1Chart.C1Chart LineChart
        {
            get
            {
                return this.m_Linechart;
            }
        }

        /// <summary>
        /// The getter returns a Clone of the top-left anchor. The setter stores a Clone of the
        /// value but does not move the other seven anchors, unlike Location.
        /// </summary>
        [Browsable(false)]
        public Anchor Anchor0
        {
            get
            {
                return anchors[0].Clone();
            }
            set
            {
                anchors[0] = value.Clone();
            }
        }

        #endregion
    }
}
