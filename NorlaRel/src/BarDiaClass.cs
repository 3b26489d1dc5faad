/*
 * Wraps a C1Chart bar chart as a diagram element that can be moved, resized, hit-tested, painted
 * and saved to or loaded from XML, and that shows one bar value. Position and size live in eight
 * anchor handles plus the width and height fields. The constructors, ChangeSize and the Width,
 * Height and Location setters rebuild the handles from the top-left one, and Paint,
 * SetBarChartParameter and SetToNewSizeAndPosition copy that geometry onto the chart control. The
 * hit-test methods compare a mouse point, shifted by the scroll offset, against the handles to
 * pick a handle, cursor or action, and ChangePosition and ChangeSize return the area to repaint.
 * Mouse events from the chart are raised again with coordinates moved into the parent's space,
 * once SetEvents has been called.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Xml;
using TordeVel;
using C1.Win.C1Chart;

namespace NorlaRel
{
    /// <summary>
    /// Diagram element backed by a single C1Chart control. It keeps two sources of geometry: the
    /// anchors array and the width and height fields, and the control's own Left, Top, Width and
    /// Height. These are synchronised only at the points where the code assigns one from the other.
    /// </summary>
    [TypeConverterAttribute(typeof(PropertiesDeluxeTypeConverter))]
    public class BarDiaClass : IUMLtoXML
    {
        /// <summary>
        /// Same signature as MouseEventHandler. The events declared with these delegates carry
        /// coordinates already shifted from the chart's client space into the parent's space.
        /// </summary>
        public delegate void MouseClick(object sender, MouseEventArgs e);
        public delegate void MouseDown(object sender, MouseEventArgs e);
        public delegate void MouseMove(object sender, MouseEventArgs e);
        public delegate void MouseUp(object sender, MouseEventArgs e);

        /// <summary>
        /// Item settings used by SetBarChartParameter for the axis title, footer, series label and
        /// bar colour, and by the marker setters for their colours. The copy constructor can set it
        /// to null, and SetBarChartParameter allows for that.
        /// </summary>
        private Itemparam m_Itemparam = new Itemparam();
        private Actionparam m_Actionparam = new Actionparam();
        /// <summary>
        /// Chart control that this element owns. Each instance, including each copy, creates its
        /// own chart and subscribes to that chart's mouse events.
        /// </summary>
        private C1Chart m_Barchart = new C1Chart();

        /// <summary>
        /// Chooses what SetBarChartParameter writes into the chart header. The header text is built
        /// only when that method runs, so changing this value does not change the header until the
        /// method runs again.
        /// </summary>
        private HeaderOutPut m_HeaderOutput = HeaderOutPut.DateTime;
        /// <summary>
        /// Bar value that SetBarChartParameter puts back as the only Y point whenever it rebuilds
        /// the series. It starts at 80 on the 0..100 axis that method sets.
        /// </summary>
        private double m_TempValue = 80.0;

        /// <summary>
        /// Raised only when a handler is attached, and only after SetEvents has subscribed to the
        /// chart. The default constructor never calls SetEvents.
        /// </summary>
        public event MouseClick MouseClickEvent;
        public event MouseMove MouseMoveEvent;
        public event MouseDown MouseDownEvent;
        public event MouseUp MouseUpEvent;
        /// <summary>
        /// One anchor per resize handle. The array index of each handle is fixed by
        /// BardiaAnchorsToInt.
        /// </summary>
        public const int NUM_USE_CASE_ANCHORS = 8;
        /// <summary>
        /// Index 0 is the top-left handle, and most geometry is derived from it. Save and load keep
        /// only this anchor, and the setters rebuild the other seven from it.
        /// </summary>
        protected Anchor[] anchors = new Anchor[NUM_USE_CASE_ANCHORS];
        /// <summary>
        /// width and height are the element size in drawing units. Their property setters clamp the
        /// value at zero and move the anchors, while ChangeSize writes these fields directly.
        /// </summary>
        protected float width;
        protected float height;
        /// <summary>
        /// Controls whether Paint draws the anchor handles and whether CheckMouseCoord returns
        /// resize cursors.
        /// </summary>
        protected bool selected;
        /// <summary>
        /// Creates eight default anchors and leaves the size at zero. It neither configures the
        /// chart nor hooks its mouse events, so ReadFrom is expected to follow.
        /// </summary>
        public BarDiaClass()
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                anchors[i] = new Anchor();
            }
        }
        /// <summary>
        /// Lays the eight handles out clockwise from inTL, moving one working anchor by half the
        /// width or height at each step and storing a clone at each position. For example, inTL
        /// (10,20) with size 100x60 gives TopMiddle (60,20), TopRight (110,20), CenterRight
        /// (110,50), BottomRight (110,80), BottomMiddle (60,80), BottomLeft (10,80) and CenterLeft
        /// (10,50).
        /// </summary>
        public BarDiaClass(System.Drawing.PointF inTL, float inW, float inH)
        {
            width = inW;
            height = inH;
            Anchor anchor = new Anchor(inTL);
            anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)] = anchor.Clone();
            float xOffset = width / 2.0F;
            float yOffset = height / 2.0F;
            anchor.CenterX += xOffset;
            anchors[BardiaAnchorsToInt(BardiaAnchors.TopMiddle)] = anchor.Clone();
            anchor.CenterX += xOffset;
            anchors[BardiaAnchorsToInt(BardiaAnchors.TopRight)] = anchor.Clone();
            anchor.CenterY += yOffset;
            anchors[BardiaAnchorsToInt(BardiaAnchors.CenterRight)] = anchor.Clone();
            anchor.CenterY += yOffset;
            anchors[BardiaAnchorsToInt(BardiaAnchors.BottomRight)] = anchor.Clone();
            anchor.CenterX -= xOffset;
            anchors[BardiaAnchorsToInt(BardiaAnchors.BottomMiddle)] = anchor.Clone();
            anchor.CenterX -= xOffset;
            anchors[BardiaAnchorsToInt(BardiaAnchors.BottomLeft)] = anchor.Clone();
            anchor.CenterY -= yOffset;
            anchors[BardiaAnchorsToInt(BardiaAnchors.CenterLeft)] = anchor.Clone();

            // The anchors and size must be set before this call, because SetBarChartParameter
            // places the control at anchors[0] and sizes it from Width and Height.
            SetBarChartParameter();
            SetEvents();
        }
        /// <summary>
        /// Copy constructor used by Clone. The new instance gets its own chart, so subscribers to
        /// the source's mouse events are not carried over.
        /// </summary>
        public BarDiaClass(BarDiaClass rhs)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                anchors[i] = rhs.anchors[i].Clone();
            }
            width = rhs.width;
            height = rhs.height;
            selected = rhs.selected;

            // These assignments go through properties that write straight into the new chart
            // control. SetBarChartParameter runs after them and rewrites the header, footer, axis
            // title and Y range.
            ChartColor = rhs.ChartColor;
            ChartFont = rhs.ChartFont;
            Border = rhs.Border;
            ForeColor = rhs.ForeColor;
            ShowY_Axis = rhs.ShowY_Axis;
            Action = rhs.Action.Clone();
            Footer = rhs.Footer;
            Header = rhs.Header;
            HighEU = rhs.HighEU;
            LowEU = rhs.LowEU;
            YAxisText = rhs.YAxisText;
            this.HEADEROUTPUT = rhs.HEADEROUTPUT;
            m_TempValue = rhs.m_TempValue;
            this.BarChart.BackColor = rhs.BarChart.BackColor;
            // A null item parameter stays null, and SetBarChartParameter then keeps its default
            // label and green bar.
            if (rhs.m_Itemparam != null)
            {
                m_Itemparam = rhs.m_Itemparam.Clone();
            }
            else
            {
                m_Itemparam = null;
            }
            // The chart is rebuilt and its events hooked after all fields are copied, because
            // SetBarChartParameter reads m_TempValue, m_Itemparam and m_HeaderOutput.
            SetBarChartParameter();
            SetEvents();
        }

        /// <summary>
        /// Adds handlers every time it is called. Calling it twice on one instance would raise each
        /// event twice.
        /// </summary>
        private void SetEvents()
        {
            m_Barchart.MouseClick += new MouseEventHandler(m_Barchart_MouseClick);
            m_Barchart.MouseDown += new MouseEventHandler(m_Barchart_MouseDown);
            m_Barchart.MouseMove += new MouseEventHandler(m_Barchart_MouseMove);
            m_Barchart.MouseUp += new MouseEventHandler(m_Barchart_MouseUp);
        }

        /// <summary>
        /// Resets the chart to a single bar. This includes the control bounds from anchors[0] and
        /// the size, the styling, a 0..100 Y axis, one series with X=0 and Y=m_TempValue, and the
        /// header text. Any header, footer, axis title or Y range set before the call is replaced.
        /// </summary>
        private void SetBarChartParameter()
        {
            
            // Uses the unscrolled top-left anchor. Paint later moves the control again with the
            // scroll offset added.
            m_Barchart.Left = Convert.ToInt32(anchors[0].CenterX);
            m_Barchart.Top = Convert.ToInt32(anchors[0].CenterY);
            
            m_Barchart.Height = Convert.ToInt32(Height);
            m_Barchart.Width = Convert.ToInt32(Width);
            

            m_Barchart.BorderStyle = BorderStyle.FixedSingle;
            m_Barchart.ChartGroups.Group0.ChartType = Chart2DTypeEnum.Bar;
            // An X range of -0.1..0.1 places the single point at X=0 in the middle of the plot,
            // with the X axis hidden.
            m_Barchart.ChartArea.AxisX.Min = -0.1;
            m_Barchart.ChartArea.AxisX.Max = 0.1;
            m_Barchart.ChartArea.Margins.SetMargins(0, 0, 0, 0);
            m_Barchart.Margin = new Padding(0);

            m_Barchart.Header.Text = "";
            m_Barchart.Header.Visible = true;
            m_Barchart.Footer.Text = "";
            m_Barchart.Footer.Visible = true;
            m_Barchart.ChartArea.AxisX.Visible = false;
            m_Barchart.ChartArea.AxisY.AnnoMethod = AnnotationMethodEnum.Mixed;

            m_Barchart.ChartArea.AxisY.Min = 0.0;
            m_Barchart.ChartArea.AxisY.Max = 100.0;
            m_Barchart.ChartArea.AxisY.Text = "Item";
            m_Barchart.ChartArea.AxisY.GridMajor.Pattern = LinePatternEnum.Dash;
            m_Barchart.ChartArea.AxisY.GridMajor.Visible = true;

            // Clearing and re-adding the series leaves exactly one series holding one point. The
            // Value, BarColor and marker properties depend on SeriesList[0] existing.
            m_Barchart.ChartGroups.Group0.ChartData.SeriesList.Clear();
            m_Barchart.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries();
            m_Barchart.ChartGroups.Group0.ChartData.SeriesList[0].Label = "Item";
            m_Barchart.ChartGroups.Group0.ChartData.SeriesList[0].X.Clear();
            m_Barchart.ChartGroups.Group0.ChartData.SeriesList[0].Y.Clear();
            m_Barchart.ChartGroups.Group0.ChartData.SeriesList[0].X.Add(0);
            m_Barchart.ChartGroups.Group0.ChartData.SeriesList[0].Y.Add(m_TempValue);
            m_Barchart.ChartGroups.Group0.ChartData.SeriesList[0].FillStyle.Color1 = Color.Green;

            // Item settings apply only when both m_Itemparam and its ItemAndPid are present. The
            // footer is built from flags: ShowValue and ShowUnit together give "0.0°C", ShowUnit
            // alone gives "°C", and neither gives an empty footer.
            if (m_Itemparam != null && m_Itemparam.ItemAndPid != null)
            {
                m_Barchart.ChartArea.AxisY.Text = m_Itemparam.ShowName ? m_Itemparam.ItemAndPid.ItemName : "";
                m_Barchart.Footer.Text = m_Itemparam.ShowValue ? "0.0" : "";
                m_Barchart.Footer.Text += m_Itemparam.ShowUnit ? "°C" : "";
                m_Barchart.ChartGroups.Group0.ChartData.SeriesList[0].Label = m_Itemparam.ItemAndPid.ItemName;
                m_Barchart.ChartGroups.Group0.ChartData.SeriesList[0].FillStyle.Color1 = m_Itemparam.StdColor;
            }

            // The header is filled from HighResClock.Now once, at the time of the call, and is not
            // refreshed later. An enum value not listed here gets a fixed placeholder text.
            if (m_HeaderOutput == HeaderOutPut.None)
            {
                m_Barchart.Header.Text = "";
            }
            else if (m_HeaderOutput == HeaderOutPut.Date)
            {
                m_Barchart.Header.Text = TordeVel.HighResClock.Now.ToShortDateString();
            }
            else if (m_HeaderOutput == HeaderOutPut.Time)
            {
                m_Barchart.Header.Text = TordeVel.HighResClock.Now.ToShortTimeString();
            }
            else if (m_HeaderOutput == HeaderOutPut.DateTime)
            {
                m_Barchart.Header.Text = TordeVel.HighResClock.Now.ToString();
            }
            else
            {
                m_Barchart.Header.Text = "??????";
            }
            m_Barchart.Visible = true;
        }

        /// <summary>
        /// Adds the chart's Left and Top to the client coordinates so listeners receive positions
        /// in the parent's space. For example, e.X 5 on a chart at Left 100 becomes 105. The sender
        /// passed on is still the chart control.
        /// </summary>
        private void m_Barchart_MouseUp(object sender, MouseEventArgs e)
        {
            if (MouseUpEvent != null)
            {
                // A new MouseEventArgs is needed because the X and Y of the incoming args are
                // read-only.
                var newArgs = new MouseEventArgs(e.Button, e.Clicks,
                         e.X + m_Barchart.Left, e.Y + m_Barchart.Top, e.Delta);
                MouseUpEvent(sender, newArgs);
            }
        }

        /// <summary>
        /// Same coordinate shift as the mouse-up handler, applied to mouse moves.
        /// </summary>
        private void m_Barchart_MouseMove(object sender, MouseEventArgs e)
        {
            if (MouseMoveEvent != null)
            {
                var newArgs = new MouseEventArgs(e.Button, e.Clicks,
                         e.X + m_Barchart.Left, e.Y + m_Barchart.Top, e.Delta);
                MouseMoveEvent(sender, newArgs);
            }
        }

        /// <summary>
        /// Same coordinate shift as the mouse-up handler, applied to mouse presses.
        /// </summary>
        private void m_Barchart_MouseDown(object sender, MouseEventArgs e)
        {
            if (MouseDownEvent != null)
            {
                var newArgs = new MouseEventArgs(e.Button, e.Clicks,
                        e.X + m_Barchart.Left, e.Y + m_Barchart.Top, e.Delta);
                MouseDownEvent(sender, newArgs);
            }
        }

        /// <summary>
        /// Same coordinate shift as the mouse-up handler, applied to clicks.
        /// </summary>
        private void m_Barchart_MouseClick(object sender, MouseEventArgs e)
        {
            if (MouseClickEvent != null)
            {
                var newArgs = new MouseEventArgs(e.Button, e.Clicks,
                         e.X + m_Barchart.Left, e.Y + m_Barchart.Top , e.Delta);
                MouseClickEvent(sender, newArgs);
            }
        }
        /// <summary>
        /// Deep copy through the copy constructor, giving a new chart control with its events
        /// hooked.
        /// </summary>
        public BarDiaClass Clone()
        {
            return new BarDiaClass(this);
        }

        #region IUMLtoXML Members
        /// <summary>
        /// Standard mode places and shows the chart control at the top-left anchor plus the scroll
        /// offset, and draws the handles when the element is selected. Outline mode draws only a
        /// dashed rectangle of the same size onto g. Other modes draw nothing.
        /// </summary>
        public virtual void Paint(System.Drawing.Graphics g, System.Drawing.Rectangle clipRectangle,
                             System.Drawing.Size scrollOffset, int MAX_DRAW_WIDTH, int MAX_DRAW_HEIGHT,
                             PaintMode pm)
        {
            // Nothing is positioned or drawn unless at least one of these two sums is below its
            // limit.
            if (clipRectangle.Top + scrollOffset.Width < MAX_DRAW_WIDTH ||
                clipRectangle.Left + scrollOffset.Height < MAX_DRAW_HEIGHT)
            {
                // Screen position is the stored anchor position plus the scroll offset. The
                // anchors themselves always stay unscrolled.
                float fLeft = anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterX + scrollOffset.Width;
                float fTop = anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterY + scrollOffset.Height;


                switch (pm)
                {
                  // The control's bounds are refreshed on each standard paint, so changes to the
                  // anchors or size become visible here.
                  case PaintMode.Standard:
                        m_Barchart.Left = Convert.ToInt32(fLeft);
                        m_Barchart.Top = Convert.ToInt32(fTop);
                        m_Barchart.Height = Convert.ToInt32(this.height);
                        m_Barchart.Width = Convert.ToInt32(this.width);
                        m_Barchart.Visible = true;

                        // The anchors receive the same scroll offset and limits so that they can
                        // offset themselves in the same way.
                        if (selected == true)
                        {
                            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                            {
                                anchors[i].Paint(g, clipRectangle, scrollOffset, MAX_DRAW_WIDTH, MAX_DRAW_HEIGHT, pm);
                            }
                        }
                        break;
                    // The outline is a blue 2-pixel pen dashed 5 units on and 2 off, drawn with
                    // the float size and without touching the chart control.
                    case PaintMode.Outline:
                        Pen outlinePen = null;
                        outlinePen = new Pen(Color.Blue, 2);

                        outlinePen.DashPattern = new float[] { 5.0F, 2.0F };                    

                        g.DrawRectangle(outlinePen, fLeft, fTop, width, height);
                        break;
                    default:
                        break;
                }
            }
        }


        /// <summary>
        /// Returns true when cp lies in the element rectangle, with the edges counted as inside.
        /// The rectangle starts at the top-left anchor plus the scroll offset. For example,
        /// top-left (10,20), scroll (5,0) and size 100x60 accept X from 15 to 115 and Y from 20 to
        /// 80.
        /// </summary>
        public bool Clicked(PointF cp, Size scrollOffset)
        {
            // Adding a PointF and a Size shifts the anchor point by the scroll offset.
            System.Drawing.RectangleF r = new RectangleF(((anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].Center)
                                                         + scrollOffset),
                                                        new System.Drawing.SizeF(width, height));

            return cp.X >= r.Left && cp.X <= r.Left + r.Width && cp.Y >= r.Top && cp.Y <= r.Top + r.Height;
        }

        /// <summary>
        /// True as soon as any of the eight handles reports a hit. It does not tell which handle
        /// was hit.
        /// </summary>
        public bool ClickedAnchor(PointF cp, Size scrollOffset)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                if (anchors[i].Clicked(cp, scrollOffset) == true)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Handles are tested before the body, in index order 0..7, so a point on an edge handle
        /// returns that handle rather than Inside, and the first matching index wins when handles
        /// overlap.
        /// </summary>
        public BardiaAnchors AnchorClicked(PointF cp, Size scrollOffset)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
            {
                if (anchors[i].Clicked(cp, scrollOffset) == true)
                {
                    return IntToBardiaAnchors(i);
                }
            }
            // The body test spans from the BottomLeft X to the BottomRight X and from the TopLeft
            // Y to the BottomLeft Y, each shifted by the scroll offset, with the bounds included.
            if (cp.X >= (anchors[BardiaAnchorsToInt(BardiaAnchors.BottomLeft)].CenterX + scrollOffset.Width) &&
                 cp.X <= (anchors[BardiaAnchorsToInt(BardiaAnchors.BottomRight)].CenterX + scrollOffset.Width) &&
                 cp.Y >= (anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterY + scrollOffset.Height) &&
                 cp.Y <= (anchors[BardiaAnchorsToInt(BardiaAnchors.BottomLeft)].CenterY + scrollOffset.Height))
            {
                return BardiaAnchors.Inside;
            }

            // Returned when the point hits no handle and lies outside the body.
            return BardiaAnchors.None;
        }
        
        /// <summary>
        /// Maps the mouse point to a cursor: diagonal cursors on corner handles, vertical or
        /// horizontal cursors on edge handles, and SizeAll inside the body. Any other point gives
        /// back Current.
        /// </summary>
        public Cursor CheckMouseCoord(PointF cp, Size scrollOffset, Cursor Current)
        {
            // An unselected element never changes the cursor, even over its body.
            if (selected == false)
                return Current;

            // The checks run in a fixed order, and the first handle that reports a hit decides the
            // cursor.
            if (anchors[BardiaAnchorsToInt(BardiaAnchors.BottomLeft)].Clicked(cp, scrollOffset) == true)
            {
                return Cursors.SizeNESW;
            }
            else if (anchors[BardiaAnchorsToInt(BardiaAnchors.BottomMiddle)].Clicked(cp, scrollOffset) == true)
            {
                return Cursors.SizeNS;
            }
            else if (anchors[BardiaAnchorsToInt(BardiaAnchors.BottomRight)].Clicked(cp, scrollOffset) == true)
            {
                return Cursors.SizeNWSE;
            }
            else if (anchors[BardiaAnchorsToInt(BardiaAnchors.CenterLeft)].Clicked(cp, scrollOffset) == true)
            {
                return Cursors.SizeWE;
            }
            else if (anchors[BardiaAnchorsToInt(BardiaAnchors.CenterRight)].Clicked(cp, scrollOffset) == true)
            {
                return Cursors.SizeWE;
            }
            else if (anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].Clicked(cp, scrollOffset) == true)
            {
                return Cursors.SizeNWSE;
            }
            else if (anchors[BardiaAnchorsToInt(BardiaAnchors.TopMiddle)].Clicked(cp, scrollOffset) == true)
            {
                return Cursors.SizeNS;
            }
            else if (anchors[BardiaAnchorsToInt(BardiaAnchors.TopRight)].Clicked(cp, scrollOffset) == true)
            {
                return Cursors.SizeNESW;
            }
            else if (cp.X >= (anchors[BardiaAnchorsToInt(BardiaAnchors.BottomLeft)].CenterX + scrollOffset.Width) &&
                 cp.X <= (anchors[BardiaAnchorsToInt(BardiaAnchors.BottomRight)].CenterX + scrollOffset.Width) &&
                 cp.Y >= (anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterY + scrollOffset.Height) &&
                 cp.Y <= (anchors[BardiaAnchorsToInt(BardiaAnchors.BottomLeft)].CenterY + scrollOffset.Height))
            {
                // Reached only when no handle was hit, so the move cursor never hides a resize
                // handle.
                return Cursors.SizeAll;
            }            

            return Current;
        }

        /// <summary>
        /// Returns the element function of the Actionparam when the point is inside the body, and
        /// None otherwise. Unlike CheckMouseCoord, it does not depend on whether the element is
        /// selected.
        /// </summary>
        public ElementFunction CheckMouseCoordForAction(PointF cp, Size scrollOffset)
        {
            ElementFunction elemFunc = ElementFunction.None;

            // Uses the same body bounds as AnchorClicked, with the scroll offset added and the
            // edges included.
            if (cp.X >= (anchors[BardiaAnchorsToInt(BardiaAnchors.BottomLeft)].CenterX + scrollOffset.Width) &&
                 cp.X <= (anchors[BardiaAnchorsToInt(BardiaAnchors.BottomRight)].CenterX + scrollOffset.Width) &&
                 cp.Y >= (anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterY + scrollOffset.Height) &&
                 cp.Y <= (anchors[BardiaAnchorsToInt(BardiaAnchors.BottomLeft)].CenterY + scrollOffset.Height))
            {
                elemFunc = Action.ElemFunction;
            }

            return elemFunc;
        }

        /// <summary>
        /// Moves the element by the mouse delta and returns the union of its old and new control
        /// bounds, each enlarged by 6 pixels. For example, a chart at (100,50) of size 80x40 moved
        /// by (10,-5) gives old bounds 94..186 by 44..96 and new bounds 104..196 by 39..91, so the
        /// result is Rectangle(94,39,102,57).
        /// </summary>
        public Rectangle ChangePosition(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset)
        {
            // The old bounds are captured before the move so that the returned rectangle covers
            // the area the element leaves.
            int left = m_Barchart.Left - 6;
            int top = m_Barchart.Top - 6;
            int right = m_Barchart.Left + m_Barchart.Width + 6;
            int bottom = m_Barchart.Top + m_Barchart.Height + 6;

            // The delta comes from the change between the two mouse points, so the scroll offset
            // cancels out.
            float deltaX = newMousePoint.X - prevMousePoint.X;
            float deltaY = newMousePoint.Y - prevMousePoint.Y;

            // The control moves by the rounded delta, while the anchors below move by the exact
            // float delta. Over many small moves the two positions can drift apart until the next
            // Paint repositions the control from the anchors.
            m_Barchart.Left += Convert.ToInt32(deltaX);
            m_Barchart.Top += Convert.ToInt32(deltaY);

            // Every anchor shifts by the same amount, so the size and the layout of the handles
            // are kept.
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
            {
                anchors[i].CenterX += deltaX;
                anchors[i].CenterY += deltaY;
            }
            // The 6-pixel margin makes the repaint area include the space just outside the
            // control's bounds.
            left = Math.Min(left, m_Barchart.Left - 6);
            top = Math.Min(top, m_Barchart.Top - 6);
            right = Math.Max(right, m_Barchart.Left + m_Barchart.Width + 6);
            bottom = Math.Max(bottom, m_Barchart.Top + m_Barchart.Height + 6);

            // Width and height come from the differences of the min and max edges, so the result
            // is never negative.
            Rectangle rc = new Rectangle(left, top, right - left, bottom - top);

            return rc;
        }

        /// <summary>
        /// Resizes the element by dragging the given handle, then rebuilds all anchors and the
        /// control bounds. It returns the matching cursor and writes into rc the area to repaint.
        /// Each delta is signed so that dragging outward enlarges the element. Handles on the top
        /// or left edge also move the top-left corner to the mouse position.
        /// </summary>
        public Cursor ChangeSize(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset, 
                                              BardiaAnchors selectedAnchor, ref Rectangle rc)
        {
            float deltaX = newMousePoint.X - prevMousePoint.X;
            float deltaY = newMousePoint.Y - prevMousePoint.Y;
            float newHeight = 0;
            float newWidth = 0;
            float newLeft = 0;
            float newTop = 0;
            Cursor c = Cursors.Default;
            // These are the old control bounds enlarged by 6 pixels. The same values are later
            // merged with the new bounds to form the repaint area.
            int left = m_Barchart.Left - 6;
                int top = m_Barchart.Top - 6;
                int right = m_Barchart.Left + m_Barchart.Width + 6;
                int bottom = m_Barchart.Top + m_Barchart.Height + 6;
            
            // rc is assigned before the switch, so an unknown handle still returns the old bounds
            // in rc together with the default cursor.
            rc = new Rectangle(left, top, right - left, bottom - top);
            
            // Each case sets the new size and the new top-left corner. Edges that are not dragged
            // keep the top-left anchor's coordinate.
            switch (selectedAnchor)
            {
                // Dragging up and left enlarges the element. For example, going from (50,50) to
                // (40,45) with no scroll adds 10 to the width and 5 to the height, and moves the
                // top-left to (40,45).
                case BardiaAnchors.TopLeft:
                    deltaX = prevMousePoint.X - newMousePoint.X;
                    deltaY = prevMousePoint.Y - newMousePoint.Y;
                    newHeight = height + deltaY;
                    newWidth = width + deltaX;
                    // newLeft and newTop are the mouse position less scrollOffset, in the same
                    // unscrolled units as the other handles.
                    newLeft = newMousePoint.X - scrollOffset.Width;
                    newTop = newMousePoint.Y - scrollOffset.Height;
                    c = Cursors.SizeNWSE;
                    break;
                // Only the height and the top edge change. The left edge and the width stay as
                // they were.
                case BardiaAnchors.TopMiddle:
                    deltaY = prevMousePoint.Y - newMousePoint.Y;
                    newHeight = height + deltaY;
                    newWidth = width;
                    newLeft = anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterX;
                    newTop = newMousePoint.Y - scrollOffset.Height;
                    c = Cursors.SizeNS;
                    break;
                // The width grows to the right and the height grows upward. The top edge follows
                // the mouse, and the left edge stays fixed.
                case BardiaAnchors.TopRight:
                    deltaX = newMousePoint.X - prevMousePoint.X;
                    deltaY = prevMousePoint.Y - newMousePoint.Y;
                    newHeight = height + deltaY;
                    newWidth = width + deltaX;
                    newLeft = anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterX;
                    newTop = newMousePoint.Y - scrollOffset.Height;
                    c = Cursors.SizeNESW;
                    break;
                // Only the width and the left edge change. The sign is reversed so that a move to
                // the left makes the element wider.
                case BardiaAnchors.CenterLeft:
                    deltaX = prevMousePoint.X - newMousePoint.X;
                    newHeight = height;
                    newWidth = width + deltaX;
                    newLeft = newMousePoint.X - scrollOffset.Width;
                    newTop = anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterY;
                    c = Cursors.SizeWE;
                    break;
                // The left edge follows the mouse, and the height grows downward from a fixed top.
                case BardiaAnchors.BottomLeft:
                    deltaX = prevMousePoint.X - newMousePoint.X;
                    deltaY = newMousePoint.Y - prevMousePoint.Y;
                    newHeight = height + deltaY;
                    newWidth = width + deltaX;
                    newLeft = newMousePoint.X - scrollOffset.Width;
                    newTop = anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterY;
                    c = Cursors.SizeNESW;
                    break;
                // The top-left corner stays fixed, and the height grows by the downward movement
                // of the mouse.
                case BardiaAnchors.BottomMiddle:
                    deltaY = newMousePoint.Y - prevMousePoint.Y;
                    newHeight = height + deltaY;
                    newWidth = width;
                    newLeft = anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterX;
                    newTop = anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterY;
                    c = Cursors.SizeNS;
                    break;
                // The top-left corner stays fixed, and both sizes grow with the mouse. For
                // example, a drag from (200,100) to (220,110) turns 100x60 into 120x70.
                case BardiaAnchors.BottomRight:
                    deltaX = newMousePoint.X - prevMousePoint.X;
                    deltaY = newMousePoint.Y - prevMousePoint.Y;
                    newHeight = height + deltaY;
                    newWidth = width + deltaX;
                    newLeft = anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterX;
                    newTop = anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterY;
                    c = Cursors.SizeNWSE;
                    break;
                // The top-left corner stays fixed, and the width grows with the rightward movement
                // of the mouse.
                case BardiaAnchors.CenterRight:
                    deltaX = newMousePoint.X - prevMousePoint.X;
                    newHeight = height;
                    newWidth = width + deltaX;
                    newLeft = anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterX;
                    newTop = anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterY;
                    c = Cursors.SizeWE;
                    break;
                // Inside, None, or any other value leaves the element unchanged.
                default:
                    return c;
            }

            // The fields are written directly instead of through Width and Height, because those
            // setters would reposition the handles from the old top-left anchor. The full rebuild
            // below is done instead.
            width = newWidth;
            height = newHeight;

            PointF tl = new PointF(newLeft, newTop);

            // The control is updated right away, so the merge of bounds below sees the new size.
            m_Barchart.Left = Convert.ToInt32(newLeft);
            m_Barchart.Top = Convert.ToInt32(newTop);
            m_Barchart.Width = Convert.ToInt32(newWidth);
            m_Barchart.Height = Convert.ToInt32(newHeight);

            // Same clockwise walk as the geometry constructor, starting from the new top-left
            // corner and using the new size.
            Anchor a = new Anchor(tl);
            anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)] = a.Clone();
            float xOffset = width / 2.0F;
            float yOffset = height / 2.0F;
            a.CenterX += xOffset;
            anchors[BardiaAnchorsToInt(BardiaAnchors.TopMiddle)] = a.Clone();
            a.CenterX += xOffset;
            anchors[BardiaAnchorsToInt(BardiaAnchors.TopRight)] = a.Clone();
            a.CenterY += yOffset;
            anchors[BardiaAnchorsToInt(BardiaAnchors.CenterRight)] = a.Clone();
            a.CenterY += yOffset;
            anchors[BardiaAnchorsToInt(BardiaAnchors.BottomRight)] = a.Clone();
            a.CenterX -= xOffset;
            anchors[BardiaAnchorsToInt(BardiaAnchors.BottomMiddle)] = a.Clone();
            a.CenterX -= xOffset;
            anchors[BardiaAnchorsToInt(BardiaAnchors.BottomLeft)] = a.Clone();
            a.CenterY -= yOffset;
            anchors[BardiaAnchorsToInt(BardiaAnchors.CenterLeft)] = a.Clone();

            // Merges the new bounds enlarged by 6 pixels with the old ones captured at the start,
            // so the repaint area covers both shrinking and growing.
            left = Math.Min(left, m_Barchart.Left - 6);
            top = Math.Min(top, m_Barchart.Top - 6);
            right = Math.Max(right, m_Barchart.Left + m_Barchart.Width + 6);
            bottom = Math.Max(bottom, m_Barchart.Top + m_Barchart.Height + 6);
            rc = new Rectangle(left, top, right - left, bottom - top);
            
            return c;
        }

        /// <summary>
        /// Copies the unscrolled top-left anchor and the current size onto the control, like the
        /// first step of SetBarChartParameter, without rebuilding the chart content.
        /// </summary>
        public void SetToNewSizeAndPosition()
        {
            m_Barchart.Left = Convert.ToInt32(anchors[0].CenterX);
            m_Barchart.Top = Convert.ToInt32(anchors[0].CenterY);
            m_Barchart.Height = Convert.ToInt32(Height);
            m_Barchart.Width = Convert.ToInt32(Width);
        }

        #region Property Handling
        /// <summary>
        /// Rebuilds the chart only when the edited value's runtime type is exactly ITEMANDPID, an
        /// ITEMANDPID array, Color or HeaderOutPut. Edits of other types, and null values, leave
        /// the chart unchanged.
        /// </summary>
        public void PropertyChanged(PropertyValueChangedEventArgs e)
        {
            try
            {
                // A null value cannot be type-tested, so it is skipped. Any exception raised while
                // rebuilding is caught and ignored by the empty catch below.
                if (e.ChangedItem.Value != null)
                {
                    // The check compares exact types, so a subclass of ITEMANDPID would not
                    // trigger a rebuild.
                    if (e.ChangedItem.Value.GetType() == typeof(ITEMANDPID))
                    {
                        SetBarChartParameter();
                    }
                    else if (e.ChangedItem.Value.GetType() == typeof(ITEMANDPID[]))
                    {
                        SetBarChartParameter();
                    }
                    else if (e.ChangedItem.Value.GetType() == typeof(Color))
                    {
                        SetBarChartParameter();
                    }
                    else if (e.ChangedItem.Value.GetType() == typeof(HeaderOutPut))
                    {
                        SetBarChartParameter();
                    }
                }
            }
            catch
            { }
        }
        #endregion

        #region Save/Load
        /// <summary>
        /// Writes a Bardia element with the size, colours, border, font, header format, axis flag
        /// and bar value as attributes. It then writes the item and action child elements and a
        /// TopLeft element. Only the first anchor is stored, because ReadFrom rebuilds the others
        /// from it and the size.
        /// </summary>
        public virtual void SaveTo(XmlTextWriter x, string szStartElementName)
        {
            // FontStyle is a flag set, so the combined style is saved as its integer value and
            // cast back to FontStyle on load.
            int styleOptions = (int)this.m_Barchart.Font.Style;
            // The element name is fixed. szStartElementName is only passed on to the nested
            // writers.
            x.WriteStartElement("Bardia", null);

            x.WriteAttributeString("Width", UTILS.ValueToString(width));
            x.WriteAttributeString("Height", UTILS.ValueToString(height));
            // Colours are saved as signed ARGB integers and restored with Color.FromArgb.
            x.WriteAttributeString("ChartColor", this.ChartColor.ToArgb().ToString());
            x.WriteAttributeString("Bordered", ((int)Border).ToString());
            x.WriteAttributeString("TxtColor", this.ForeColor.ToArgb().ToString());
            x.WriteAttributeString("Fontname", this.m_Barchart.Font.Name);
            x.WriteAttributeString("Fontsize", UTILS.ValueToString(this.m_Barchart.Font.Size));
            x.WriteAttributeString("Fontstyle", styleOptions.ToString());
            // Enums are saved as their integer values. ReadFrom casts them back without checking
            // the range.
            x.WriteAttributeString("HeaderFormat", ((int)this.HEADEROUTPUT).ToString());
            x.WriteAttributeString("ShowY_Axis", this.ShowY_Axis.ToString());
            // This value is formatted with the current culture, and ReadFrom parses it with
            // Double.TryParse, also using the current culture.
            x.WriteAttributeString("TempValue", this.TempValue.ToString("0.000"));
            // The child elements must be written in this order: item, action, then TopLeft.
            // ReadFrom expects them in that order.
            m_Itemparam.SaveTo(x, szStartElementName);
            m_Actionparam.SaveTo(x, szStartElementName);
            x.WriteStartElement("TopLeft", null);
            anchors[0].SaveTo(x, szStartElementName);
            x.WriteEndElement();

            x.WriteEndElement();
            // Flushing here pushes the element to the underlying stream even when the caller
            // writes nothing else.
            x.Flush();
        }

        /// <summary>
        /// Expects the reader to be positioned on the Bardia element. It reads the attributes, then
        /// the child elements in the saved order. Width and Height are applied last, and finally
        /// the chart is rebuilt and its events hooked.
        /// </summary>
        public virtual void ReadFrom(XmlTextReader x, string szStartElementName)
        {
            // Defaults that apply when an attribute is missing. The font is replaced only if a
            // name is present, and then the size defaults to 10 and the style to Regular.
            float fW = 0.0F, fH = 0.0F;
            string fontName = null;
            float fontSize = 10.0F;
            int fontStyle = (int)FontStyle.Regular;
            bool bShowYAxis = false;
            double dTemp = 0;

            // Unknown attributes are ignored. Colour, border and header values use Int32.Parse,
            // which throws on malformed text.
            while (x.MoveToNextAttribute())
            {
                string n = x.Name;
                switch (n)
                {
                    case "Width":                       
                        fW = UTILS.ParseForFloat(x.Value);
                        break;
                    case "Height":
                        fH = UTILS.ParseForFloat(x.Value);
                        break;
                    case "ChartColor":
                        this.ChartColor = System.Drawing.Color.FromArgb(Int32.Parse(x.Value));
                        break;
                    case "Bordered":
                        this.Border = (BorderStyle)(Int32.Parse(x.Value));
                        break;
                    case "TxtColor":
                        this.ForeColor = System.Drawing.Color.FromArgb(Int32.Parse(x.Value));
                        break;

                    case "Fontname":
                        fontName = x.Value;
                        break;
                    case "Fontsize":
                        fontSize = (UTILS.ParseForFloat(x.Value));
                        break;
                    case "Fontstyle":
                        fontStyle = (UTILS.ParseForInt(x.Value));
                        break;
                    case "HeaderFormat":
                        this.HEADEROUTPUT = (HeaderOutPut)Int32.Parse(x.Value);
                        break;
                    case "ShowY_Axis":
                        // A value that cannot be parsed leaves bShowYAxis false, so the Y axis is
                        // hidden.
                        Boolean.TryParse(x.Value, out bShowYAxis);
                        this.ShowY_Axis = bShowYAxis;
                        break;
                    case "TempValue":
                        // A value that cannot be parsed sets the bar value to 0.
                        Double.TryParse(x.Value, out dTemp);
                        this.TempValue = dTemp;
                        break;
                    default:
                        break;
                }
            }
            // The font is built only after all attributes are read, because the name, size and
            // style can appear in any order.
            if (fontName != null)
            {
                this.m_Barchart.Font = new Font(fontName, fontSize, (FontStyle)fontStyle);
            }

            // Each Read advances by one node. A child that is not in the expected position is not
            // read into this object.
            x.Read();
            if (x.NodeType == XmlNodeType.Element && x.Name == "Itemparam")
            {
                m_Itemparam.ReadFrom(x, szStartElementName);
            }

            x.Read();
            if (x.NodeType == XmlNodeType.Element && x.Name == "Actionparam")
            {
                m_Actionparam.ReadFrom(x, szStartElementName);
            }

            // The TopLeft wrapper is entered with one more Read, so the anchor's ReadFrom starts
            // on its own content.
            x.Read();
            if (x.NodeType == XmlNodeType.Element && x.Name == "TopLeft")
            {
                x.Read();
                anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].ReadFrom(x, szStartElementName);
            }
            // Skips forward to the next end element, which leaves the reader at a closing tag.
            while (x.NodeType != XmlNodeType.EndElement)
            {
                x.Read();
            }

            // The size is set after the top-left anchor is loaded, because the setters place the
            // other seven handles relative to it. Width runs first with the old height, and Height
            // then repositions every handle with both new values.
            Width = fW;
            Height = fH;

            // SetBarChartParameter replaces the bar value, header and footer with values built
            // from the loaded fields.
            SetBarChartParameter();
            SetEvents();
        }

        #endregion

        #region Static Members
        /// <summary>
        /// Maps a handle to its slot in the anchors array. This mapping is the inverse of
        /// IntToBardiaAnchors for 0..7.
        /// </summary>
        public static int BardiaAnchorsToInt(BardiaAnchors x)
        {
            switch (x)
            {
                case BardiaAnchors.TopLeft: return 0;
                case BardiaAnchors.TopMiddle: return 1;
                case BardiaAnchors.TopRight: return 2;
                case BardiaAnchors.CenterLeft: return 3;
                case BardiaAnchors.CenterRight: return 4;
                case BardiaAnchors.BottomLeft: return 5;
                case BardiaAnchors.BottomMiddle: return 6;
                case BardiaAnchors.BottomRight: return 7;
                // Inside, None and any other value give -1, which is not a valid index into the
                // anchors array.
                default: return -1;
            }
        }

        /// <summary>
        /// Inverse of BardiaAnchorsToInt. Any index outside 0..7 maps to None.
        /// </summary>
        public static BardiaAnchors IntToBardiaAnchors(int x)
        {
            switch (x)
            {
                case 0: return BardiaAnchors.TopLeft;
                case 1: return BardiaAnchors.TopMiddle;
                case 2: return BardiaAnchors.TopRight;
                case 3: return BardiaAnchors.CenterLeft;
                case 4: return BardiaAnchors.CenterRight;
                case 5: return BardiaAnchors.BottomLeft;
                case 6: return BardiaAnchors.BottomMiddle;
                case 7: return BardiaAnchors.BottomRight;
                default: return BardiaAnchors.None;
            }
        }
        #endregion
        #endregion

        #region Indexers
        /// <summary>
        /// Lets callers read or replace a single handle by name. Both directions use Anchor.Clone.
        /// A null value passed to the setter throws when Clone is called on it.
        /// </summary>
        public Anchor this[BardiaAnchors x]
        {
            get
            {
                // None has no slot, so reading it returns null instead of indexing with -1.
                if (x == BardiaAnchors.None)
                    return null;
                
                return anchors[BardiaAnchorsToInt(x)].Clone();
            }
            set
            {
                // Writing to None does nothing. Other handles are replaced without updating width,
                // height or the remaining handles.
                if (x != BardiaAnchors.None)
                    anchors[BardiaAnchorsToInt(x)] = value.Clone();
            }
        }

        #endregion

        #region UML Properties

        #region Global Properties
        /// <summary>
        /// The properties in this group only forward to the chart control and hold no state of
        /// their own.
        /// </summary>
        [PropertyOrder(0)]
        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES", DisplayNameId = "BACKGROUNDCOLORPROP", DescriptionId = "BACKGROUNDCOLORPROPDESCR")]
        public System.Drawing.Color ChartColor { get { return m_Barchart.BackColor; } set { m_Barchart.BackColor = value; } }

        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES", DisplayNameId = "BORDERSTYLEROP", DescriptionId = "BORDERSTYLEROPDESCR")]
        [PropertyOrder(1)]
        public BorderStyle Border { get { return m_Barchart.BorderStyle; } set { m_Barchart.BorderStyle = value; } }

        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES", DisplayNameId = "FONTPROP", DescriptionId = "FONTPROPDESCR")]
        [PropertyOrder(2)]
        public Font ChartFont { get { return m_Barchart.Font; } set { m_Barchart.Font = value; } }

        [PropertyOrder(3)]
        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES", DisplayNameId = "OBJECT_TXTCOL", DescriptionId = "TXTOUT_DESCR_TXTCOL")]
        public System.Drawing.Color ForeColor { get { return m_Barchart.ForeColor; } set { m_Barchart.ForeColor = value; } }

        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES", DisplayNameId = "SHOW_Y_AXIS", DescriptionId = "SHOW_Y_AXIS_DESCR_TXTCOL")]
        [PropertyOrder(4)]
        public bool ShowY_Axis { get { return m_Barchart.ChartArea.AxisY.Visible; } set { m_Barchart.ChartArea.AxisY.Visible = value; } }
        #endregion

        /// <summary>
        /// The getter rounds the top-left anchor up to whole units, so (10.2, 20.7) becomes (11,
        /// 21). The setter moves all eight handles but not the chart control, which follows at the
        /// next Paint or SetToNewSizeAndPosition.
        /// </summary>
        [PropertyOrder(5)]
        [GlobalizedProperty(CategoryId = "SQUARE_OTHERS", DisplayNameId = "OBJECT_LOCATION", DescriptionId = "OBJECT_DESCR_LOCATION")]
        public Point Location
        {
            get
            {
                return Point.Ceiling(anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].Center);
            }
            set
            {
                float newX;
                // Negative coordinates are clamped to 0. For example, (-5, 30) with size 100x60
                // gives TopLeft (0,30) and BottomRight (100,90).
                if (value.X > 0)
                {
                    newX = value.X;
                }
                else
                {
                    newX = 0;
                }
                float newY;
                if (value.Y > 0)
                {
                    newY = value.Y;
                }
                else
                {
                    newY = 0;
                }

                // The X coordinates of the left, right and middle columns are derived from the new
                // left edge and the current width.
                anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterX = newX;
                anchors[BardiaAnchorsToInt(BardiaAnchors.CenterLeft)].CenterX = newX;
                anchors[BardiaAnchorsToInt(BardiaAnchors.BottomLeft)].CenterX = newX;
                anchors[BardiaAnchorsToInt(BardiaAnchors.TopRight)].CenterX = newX + width;
                anchors[BardiaAnchorsToInt(BardiaAnchors.CenterRight)].CenterX = newX + width;
                anchors[BardiaAnchorsToInt(BardiaAnchors.BottomRight)].CenterX = newX + width;
                anchors[BardiaAnchorsToInt(BardiaAnchors.TopMiddle)].CenterX = newX + (width / 2);
                anchors[BardiaAnchorsToInt(BardiaAnchors.BottomMiddle)].CenterX = newX + (width / 2);

                // The Y coordinates of the top, centre and bottom rows are derived from the new
                // top edge and the current height.
                anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterY = newY;
                anchors[BardiaAnchorsToInt(BardiaAnchors.CenterLeft)].CenterY = newY + (height / 2);
                anchors[BardiaAnchorsToInt(BardiaAnchors.BottomLeft)].CenterY = newY + (height);
                anchors[BardiaAnchorsToInt(BardiaAnchors.TopRight)].CenterY = newY;
                anchors[BardiaAnchorsToInt(BardiaAnchors.CenterRight)].CenterY = newY + (height / 2);
                anchors[BardiaAnchorsToInt(BardiaAnchors.BottomRight)].CenterY = newY + (height);
                anchors[BardiaAnchorsToInt(BardiaAnchors.TopMiddle)].CenterY = newY;
                anchors[BardiaAnchorsToInt(BardiaAnchors.BottomMiddle)].CenterY = newY + (height);
            }
        }

        /// <summary>
        /// Setting the width keeps the top-left anchor fixed and repositions the other seven
        /// handles. It does not resize the chart control.
        /// </summary>
        [GlobalizedProperty(CategoryId = "Bardia_OTHERS", DisplayNameId = "OBJECT_WIDTH", DescriptionId = "Bardia_DESCR_WIDTH")]
        [PropertyOrder(6)]
        public float Width
        {
            get
            {
                return width;
            }
            set
            {
                // Zero and negative widths are stored as 0.
                if (value > 0)
                {
                    width = value;
                }
                else
                {
                    width = 0;
                }
                // Walks the handles row by row from the top-left anchor, using the new width and
                // the current height. For example, a top-left of (10,20) with 100x60 puts
                // CenterRight at (110,50).
                float left = anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterX;
                float top = anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterY;

                left = left + (width / 2);
                anchors[BardiaAnchorsToInt(BardiaAnchors.TopMiddle)].CenterX = left;
                anchors[BardiaAnchorsToInt(BardiaAnchors.TopMiddle)].CenterY = top;
                left = left + (width / 2);
                anchors[BardiaAnchorsToInt(BardiaAnchors.TopRight)].CenterX = left;
                anchors[BardiaAnchorsToInt(BardiaAnchors.TopRight)].CenterY = top;

                // Each row restarts at the left edge, and the Y coordinate steps down by half the
                // height.
                left = anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterX;
                top = top + (height / 2);
                anchors[BardiaAnchorsToInt(BardiaAnchors.CenterLeft)].CenterX = left;
                anchors[BardiaAnchorsToInt(BardiaAnchors.CenterLeft)].CenterY = top;
                left = left + width;
                anchors[BardiaAnchorsToInt(BardiaAnchors.CenterRight)].CenterX = left;
                anchors[BardiaAnchorsToInt(BardiaAnchors.CenterRight)].CenterY = top;

                // The bottom row ends up at top plus the full height.
                left = anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterX;
                top = top + (height / 2);
                anchors[BardiaAnchorsToInt(BardiaAnchors.BottomLeft)].CenterX = left;
                anchors[BardiaAnchorsToInt(BardiaAnchors.BottomLeft)].CenterY = top;
                left = left + (width / 2);
                anchors[BardiaAnchorsToInt(BardiaAnchors.BottomMiddle)].CenterX = left;
                anchors[BardiaAnchorsToInt(BardiaAnchors.BottomMiddle)].CenterY = top;
                left = left + (width / 2);
                anchors[BardiaAnchorsToInt(BardiaAnchors.BottomRight)].CenterX = left;
                anchors[BardiaAnchorsToInt(BardiaAnchors.BottomRight)].CenterY = top;
            }
        }

        /// <summary>
        /// Setting the height keeps the top-left anchor fixed and repositions the other seven
        /// handles in the same way as the Width setter. It does not resize the chart control.
        /// </summary>
        [GlobalizedProperty(CategoryId = "Bardia_OTHERS", DisplayNameId = "OBJECT_HEIGHT", DescriptionId = "Bardia_DESCR_HEIGHT")]
        [PropertyOrder(7)]
        public float Height
        {
            get
            {
                return height;
            }
            set
            {
                if (value > 0)
                {
                    height = value;
                }
                else
                {
                    height = 0;
                }
                // Uses the same row-by-row walk as the Width setter, this time with the new height
                // and the current width.
                float left = anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterX;
                float top = anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterY;

                left = left + (width / 2);
                anchors[BardiaAnchorsToInt(BardiaAnchors.TopMiddle)].CenterX = left;
                anchors[BardiaAnchorsToInt(BardiaAnchors.TopMiddle)].CenterY = top;
                left = left + (width / 2);
                anchors[BardiaAnchorsToInt(BardiaAnchors.TopRight)].CenterX = left;
                anchors[BardiaAnchorsToInt(BardiaAnchors.TopRight)].CenterY = top;

                left = anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterX;
                top = top + (height / 2);
                anchors[BardiaAnchorsToInt(BardiaAnchors.CenterLeft)].CenterX = left;
                anchors[BardiaAnchorsToInt(BardiaAnchors.CenterLeft)].CenterY = top;
                left = left + width;
                anchors[BardiaAnchorsToInt(BardiaAnchors.CenterRight)].CenterX = left;
                anchors[BardiaAnchorsToInt(BardiaAnchors.CenterRight)].CenterY = top;

                left = anchors[BardiaAnchorsToInt(BardiaAnchors.TopLeft)].CenterX;
                top = top + (height / 2);
                anchors[BardiaAnchorsToInt(BardiaAnchors.BottomLeft)].CenterX = left;
                anchors[BardiaAnchorsToInt(BardiaAnchors.BottomLeft)].CenterY = top;
                left = left + (width / 2);
                anchors[BardiaAnchorsToInt(BardiaAnchors.BottomMiddle)].CenterX = left;
                anchors[BardiaAnchorsToInt(BardiaAnchors.BottomMiddle)].CenterY = top;
                left = left + (width / 2);
                anchors[BardiaAnchorsToInt(BardiaAnchors.BottomRight)].CenterX = left;
                anchors[BardiaAnchorsToInt(BardiaAnchors.BottomRight)].CenterY = top;
            }
        }

        /// <summary>
        /// Storing a new format does not change the header text by itself. SetBarChartParameter has
        /// to run, as PropertyChanged does for a HeaderOutPut value.
        /// </summary>
        [PropertyOrder(8)]
        [GlobalizedProperty(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_HEADEROUT", DescriptionId = "SQUARE_DESCR_HEADEROUT")]
        public HeaderOutPut HEADEROUTPUT
        {
            get { return m_HeaderOutput; }
            set { m_HeaderOutput = value; }
        }

        /// <summary>
        /// The setter stores a clone, so the object passed in is not kept. A null value throws when
        /// Clone is called on it.
        /// </summary>
        [PropertyOrder(9)]
        [GlobalizedProperty(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ITEM", DescriptionId = "SQUARE_DESCR_ITEM")]
        public Itemparam ItemParam
        {
            get { return m_Itemparam; }
            // The chart does not pick up new item settings until SetBarChartParameter runs again.
            set { m_Itemparam = value.Clone(); }
        }

        /// <summary>
        /// As with ItemParam, the setter stores a clone and a null value throws.
        /// CheckMouseCoordForAction reads its element function.
        /// </summary>
        [PropertyOrder(10)]
        [GlobalizedProperty(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ACTION", DescriptionId = "SQUARE_DESCR_ACTION")]
        public Actionparam Action
        {
            get { return m_Actionparam; }
            set { m_Actionparam = value.Clone(); }
        }

        [Browsable(true)]
        public double TempValue
        {
            get { return m_TempValue; }
            set
            {
                // Keeps the field and the displayed bar in step. SetBarChartParameter later
                // restores the bar from this field.
                m_TempValue = value;
                this.Value = m_TempValue;
            }
        }

        /// <summary>
        /// Reads and writes the fill colour of the first series. SetBarChartParameter overwrites it
        /// with green or the item's standard colour.
        /// </summary>
        [Browsable(false)]
        public Color BarColor
        {
            get
            {
                return m_Barchart.ChartGroups.Group0.ChartData.SeriesList[0].FillStyle.Color1;
            }
            set
            {
                m_Barchart.ChartGroups.Group0.ChartData.SeriesList[0].FillStyle.Color1 = value;
            }
        }

        /// <summary>
        /// Selection affects only how Paint draws the element and whether CheckMouseCoord returns
        /// resize cursors.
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
        /// Returns the first Y value of the first series, or 0.0 when there is no series or no
        /// point. The setter replaces the series data with a single point at X=0.
        /// </summary>
        [Browsable(false)]
        public object Value
        {
            get
            {
                if (m_Barchart.ChartGroups.Group0.ChartData.SeriesList.Count > 0 
                    && m_Barchart.ChartGroups.Group0.ChartData.SeriesList[0].Y.Length > 0)
                {
                    return m_Barchart.ChartGroups.Group0.ChartData.SeriesList[0].Y[0];
                }
                else
                {
                    return 0.0;
                }
            }
            set
            {
                // With no series, the assignment is ignored. The setter also does not update
                // m_TempValue, so the next SetBarChartParameter brings back the TempValue bar.
                if (m_Barchart.ChartGroups.Group0.ChartData.SeriesList.Count > 0)
                {
                    m_Barchart.ChartGroups.Group0.ChartData.SeriesList[0].X.Clear();
                    m_Barchart.ChartGroups.Group0.ChartData.SeriesList[0].Y.Clear();
                    m_Barchart.ChartGroups.Group0.ChartData.SeriesList[0].X.Add(0);
                    m_Barchart.ChartGroups.Group0.ChartData.SeriesList[0].Y.Add(value);
                }
            }
        }     

        /// <summary>
        /// Sets the Y axis origin that the bar is drawn from, within the current axis range.
        /// </summary>
        [Browsable(false)]
        public double Origin
        {
            get
            {
                return m_Barchart.ChartArea.AxisY.Origin;
            }
            set
            {
                // A value inside LowEU..HighEU is used as a fixed origin. For example, on 0..100
                // an origin of 50 is kept. double.MaxValue or any value outside the range, such as
                // 150, sets the origin to LowEU and turns automatic origin back on.
                if (value != double.MaxValue && value >= LowEU && value <= HighEU)
                {
                    m_Barchart.ChartArea.AxisY.Origin = value;
                    m_Barchart.ChartArea.AxisY.AutoOrigin = false;
                }
                else
                {
                    m_Barchart.ChartArea.AxisY.Origin = this.LowEU;
                    m_Barchart.ChartArea.AxisY.AutoOrigin = true;
                }
            }
        }
        /// <summary>
        /// Sets the Y axis minimum. SetBarChartParameter resets it to 0.
        /// </summary>
        [Browsable(false)]
        public double LowEU
        {
            get
            {
                return m_Barchart.ChartArea.AxisY.Min;
            }
            set
            {
                m_Barchart.ChartArea.AxisY.Min = value;
            }
        }

        /// <summary>
        /// Sets the Y axis maximum. SetBarChartParameter resets it to 100.
        /// </summary>
        [Browsable(false)]
        public double HighEU
        {
            get
            {
                return m_Barchart.ChartArea.AxisY.Max;
            }
            set
            {
                m_Barchart.ChartArea.AxisY.Max = value;
            }
        }

        /// <summary>
        /// The getter reports true when either the minimum or the maximum is automatic. The setter
        /// switches both together.
        /// </summary>
        [Browsable(false)]
        public bool AutoScale
        {
            get
            {
                return m_Barchart.ChartArea.AxisY.AutoMin | m_Barchart.ChartArea.AxisY.AutoMax;
            }
            set
            {
                m_Barchart.ChartArea.AxisY.AutoMax = value;
                m_Barchart.ChartArea.AxisY.AutoMin = value;
            }
        }
        /// <summary>
        /// This and the other three marker properties are write-only. Each assignment adds a new
        /// triangle label on the Y axis in the matching Itemparam colour, and earlier markers are
        /// not removed, so setting a marker twice leaves two triangles.
        /// </summary>
        [Browsable(false)]
        public double LoLoMarker
        {
            set
            {
                // Reads m_Itemparam for the colour, so a null item parameter throws here.
                ValueLabel lab = m_Barchart.ChartArea.AxisY.ValueLabels.AddNewLabel();
                lab.Color = m_Itemparam.LoLoColor;
                lab.Appearance = ValueLabelAppearanceEnum.TriangleMarker;
                lab.GridLine = false;
                lab.MarkerSize = 5;
                lab.NumericValue = value;
            }

        }
        /// <summary>
        /// Adds a low-limit marker in the item's LoColor, with the same style as LoLoMarker.
        /// </summary>
        [Browsable(false)]
        public double LoMarker
        {
            set
            {
                ValueLabel lab = m_Barchart.ChartArea.AxisY.ValueLabels.AddNewLabel();
                lab.Color = m_Itemparam.LoColor;
                lab.Appearance = ValueLabelAppearanceEnum.TriangleMarker;
                lab.GridLine = false;
                lab.MarkerSize = 5;
                lab.NumericValue = value;
            }

        }
        /// <summary>
        /// Adds a high-limit marker in the item's HiColor, with the same style as LoLoMarker.
        /// </summary>
        [Browsable(false)]
        public double HiMarker
        {
            set
            {
                ValueLabel lab = m_Barchart.ChartArea.AxisY.ValueLabels.AddNewLabel();
                lab.Color = m_Itemparam.HiColor;
                lab.Appearance = ValueLabelAppearanceEnum.TriangleMarker;
                lab.GridLine = false;
                lab.MarkerSize = 5;
                lab.NumericValue = value;
            }

        }
        /// <summary>
        /// Adds a high-high marker in the item's HiHiColor, with the same style as LoLoMarker.
        /// </summary>
        [Browsable(false)]
        public double HiHiMarker
        {
            set
            {
                ValueLabel lab = m_Barchart.ChartArea.AxisY.ValueLabels.AddNewLabel();
                lab.Color = m_Itemparam.HiHiColor;
                lab.Appearance = ValueLabelAppearanceEnum.TriangleMarker;
                lab.GridLine = false;
                lab.MarkerSize = 5;
                lab.NumericValue = value;
            }
        }

        /// <summary>
        /// Forwards to the Y axis title. SetBarChartParameter overwrites it with "Item" or with the
        /// item name.
        /// </summary>
        [Browsable(false)]
        public string YAxisText
        {
            get { return m_Barchart.ChartArea.AxisY.Text; }
            set { m_Barchart.ChartArea.AxisY.Text = value; }
        }

        /// <summary>
        /// The Footer and Header texts are forwarded directly to the chart. SetBarChartParameter
        /// rebuilds both from the item flags and the header format.
        /// </summary>
        [Browsable(false)]
        public string Footer
        {
            get { return m_Barchart.Footer.Text; }
            set { m_Barchart.Footer.Text = value; }
        }

        [Browsable(false)]
        public string Header
        {
            get { return m_Barchart.Header.Text; }
            set { m_Barchart.Header.Text = value; }
        }

        /// <summary>
        /// The two visibility flags are forwarded to the chart. SetBarChartParameter sets both back
        /// to true.
        /// </summary>
        [Browsable(false)]
        public bool FooterVisible
        {
            get { return m_Barchart.Footer.Visible; }
            set { m_Barchart.Footer.Visible = value; }
        }
        [Browsable(false)]
        public bool HeaderVisible
        {
            get { return m_Barchart.Header.Visible; }
            set { m_Barchart.Header.Visible = value; }
        }

        /// <summary>
        /// Returns the element's own chart control, the one that Paint, ChangePosition and
        /// ChangeSize move and size. The copy constructor reads its BackColor.
        /// </summary>
        [Browsable(false)]
        public C1Chart BarChart
        {
            get { return m_Barchart; }
        }

        #endregion
    }
}
