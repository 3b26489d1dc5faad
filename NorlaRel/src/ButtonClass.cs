/*
 * Wraps a Windows Forms Button as an editable element. The element's outline is kept as eight
 * anchor points, indexed through ButtonAnchorsToInt, plus width and height fields. Paint,
 * SetButtonParameter and the move and resize methods copy that geometry onto the live control; of
 * these, only Paint adds the scroll offset. Hit tests compare a mouse point with the anchors and
 * the box they span to pick an anchor, a cursor or the configured action. SaveTo keeps only the
 * top-left anchor, and ReadFrom restores it, then rebuilds the rest through the Width and Height
 * setters. The control's mouse events are re-raised in parent coordinates once SetEvents has run.
 */
using System;
using System.ComponentModel;
using TordeVel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace NorlaRel
{
    /// <summary>
    /// Editable button element that holds its anchor geometry, the control it drives, and the texts
    /// and values shown in the property grid through the type converter. Every public setter writes
    /// straight into the wrapped control or a field and raises no change notification.
    /// </summary>
    [TypeConverter(typeof(TordeVel.PropertiesDeluxeTypeConverter))]
    public class ButtonClass:IUMLtoXML
    {
        #region Define some MSGI functions
        /// <summary>
        /// Four delegate and event pairs re-raise the wrapped control's mouse events. Subscribers
        /// get the control as sender and a point shifted into the parent's coordinates; see
        /// m_Button_MouseClick for the shift.
        /// </summary>
        public delegate void MouseClick(object sender, MouseEventArgs e);
        public event MouseClick MouseClickEvent;
        public delegate void MouseMove(object sender, MouseEventArgs e);
        public event MouseMove MouseMoveEvent;
        public delegate void MouseDown(object sender, MouseEventArgs e);
        public event MouseDown MouseDownEvent;
        public delegate void MouseUp(object sender, MouseEventArgs e);
        public event MouseUp MouseUpEvent;
        #endregion
        #region variable
        /// <summary>
        /// Both parameter objects are created here so SaveTo and ReadFrom can call into them on a
        /// new instance. The copy constructor may replace the item one with null when its source
        /// holds null.
        /// </summary>
        private Itemparam m_Itemparam = new Itemparam();
        private Actionparam m_Actionparam = new Actionparam();
        /// <summary>
        /// The control this class positions and sizes. Its BackColor, FlatStyle, Font, ForeColor
        /// and Text back the ChartColor, Border, ChartFont, ForeColor and Text properties, so those
        /// values live in the control and not in fields.
        /// </summary>
        private Button m_Button = new Button();
        /// <summary>
        /// Label and number pairs for the on and off states; in this class they are only edited,
        /// copied and serialized.
        /// </summary>
        private string m_TextOn = "On";
        private string m_TextOff = "Off";
        private double m_ValueOn = 1f;
        private double m_ValueOff = 0f;
        /// <summary>
        /// Length of the anchor array and bound of every anchor loop. ButtonAnchorsToInt returns 0
        /// to 7, so the two must change together.
        /// </summary>
        public const int NUM_USE_CASE_ANCHORS = 8;
        /// <summary>
        /// Anchor slots in ButtonAnchorsToInt order. Slot 0 is the top-left corner, which
        /// SetButtonParameter reads directly.
        /// </summary>
        protected Anchor[] anchors = new Anchor[NUM_USE_CASE_ANCHORS];
        /// <summary>
        /// Size in the same float units as the anchors; the Width and Height setters clamp it at
        /// zero.
        /// </summary>
        protected float width;
        protected float height;
        /// <summary>
        /// When true, Paint draws the anchors and CheckMouseCoord returns resize or move cursors.
        /// </summary>
        protected bool selected;
        #endregion
        #region constructor
        /// <summary>
        /// Creates eight default anchors with zero width and height and sets the control's text and
        /// colour. It neither positions the control nor subscribes to its mouse events; ReadFrom
        /// does both after loading.
        /// </summary>
        public ButtonClass()
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                anchors[i] = new Anchor();
            }       
            m_Button.Text = "Text";
            m_Button.BackColor = Color.Gray;
            m_Button.FlatStyle = FlatStyle.System;
        }
        /// <summary>
        /// Builds the eight anchors by walking one Anchor clockwise around the box from the
        /// top-left point, storing a clone at each stop. For inTL (100,50), inW 80 and inH 30 the
        /// stops are (100,50), (140,50), (180,50), (180,65), (180,80), (140,80), (100,80) and
        /// (100,65).
        /// </summary>
        public ButtonClass(PointF inTL, float inW, float inH)
        {
            width = inW;
            height = inH;

            //top left anchor
            Anchor tmp = new Anchor(inTL);
            anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)] = tmp.Clone();

            //half-width, half-height
            float hw = width / 2;
            float hh = height / 2;

            //top middle anchor
            tmp.CenterX += hw;
            anchors[ButtonAnchorsToInt(ButtonAnchors.TopMiddle)] = tmp.Clone();

            //top right anchor
            tmp.CenterX += hw;
            anchors[ButtonAnchorsToInt(ButtonAnchors.TopRight)] = tmp.Clone();
            
            //center right anchor
            tmp.CenterY += hh;
            anchors[ButtonAnchorsToInt(ButtonAnchors.CenterRight)] = tmp.Clone();

            //bottom right anchor
            tmp.CenterY += hh;
            anchors[ButtonAnchorsToInt(ButtonAnchors.BottomRight)] = tmp.Clone();

            //bottom middle anchor
            tmp.CenterX -= hw;
            anchors[ButtonAnchorsToInt(ButtonAnchors.BottomMiddle)] = tmp.Clone();
            
            //bottom left anchor
            tmp.CenterX -= hw;
            anchors[ButtonAnchorsToInt(ButtonAnchors.BottomLeft)] = tmp.Clone();
            
            //center left anchor
            tmp.CenterY -= hh;
            anchors[ButtonAnchorsToInt(ButtonAnchors.CenterLeft)] = tmp.Clone();

            m_Button.Text = "Text";
            m_Button.BackColor = Color.Gray;
            m_Button.FlatStyle = FlatStyle.Standard;

            // Geometry must be complete before this call, since SetButtonParameter reads anchor 0
            // and the Width and Height properties.
            SetButtonParameter();
            SetEvents();
        }
        /// <summary>
        /// Copies geometry and selection state, then pushes look and texts through the property
        /// setters into the new instance's own control. The action object is cloned here and again
        /// by the Action setter. A null item parameter in the source stays null.
        /// </summary>
        public ButtonClass(ButtonClass rhs)//for clone use
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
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
            Text = rhs.Text;
            Action = rhs.Action.Clone();
            TextOn = rhs.TextOn;
            TextOff = rhs.TextOff;
            ValueOn = rhs.ValueOn;
            ValueOff = rhs.ValueOff;

            if (rhs.m_Itemparam != null)
            {
                m_Itemparam = rhs.m_Itemparam.Clone();
            }
            else
            {
                m_Itemparam = null;
            }

            // Unlike the default constructor, the copy is positioned and wired to mouse events at
            // once, so Clone yields an element ready for use.
            SetButtonParameter();
            SetEvents();
        }

        /// <summary>
        /// Adds handlers rather than replacing them, so calling this twice on one instance makes
        /// each event fire twice. The geometric constructor, the copy constructor and ReadFrom each
        /// call it once.
        /// </summary>
        private void SetEvents()
        {
            m_Button.MouseClick += new MouseEventHandler(m_Button_MouseClick);
            m_Button.MouseDown += new MouseEventHandler(m_Button_MouseDown);
            m_Button.MouseMove += new MouseEventHandler(m_Button_MouseMove);
            m_Button.MouseUp += new MouseEventHandler(m_Button_MouseUp);
        }
        /// <summary>
        /// Places the control at the top-left anchor with the current size, rounding each float
        /// with Convert.ToInt32 (to nearest, ties to even). No scroll offset is added here, unlike
        /// Paint's Standard mode.
        /// </summary>
        public void SetButtonParameter()
        {
            m_Button.Left = Convert.ToInt32(anchors[0].CenterX);
            m_Button.Top = Convert.ToInt32(anchors[0].CenterY);
            m_Button.Height = Convert.ToInt32(Height);
            m_Button.Width = Convert.ToInt32(Width);
            m_Button.Visible = true;
        }

        /// <summary>
        /// Like the other three handlers, builds shifted arguments only when something subscribes,
        /// and passes the control, not this object, as sender.
        /// </summary>
        private void m_Button_MouseUp(object sender, MouseEventArgs e)
        {
            if (this.MouseUpEvent != null)
            {
                MouseEventArgs tmp = new MouseEventArgs(e.Button, e.Clicks, e.X + m_Button.Left, e.Y + m_Button.Top, e.Delta);
                this.MouseUpEvent.Invoke(sender, tmp);
            }
        }
        private void m_Button_MouseMove(object sender, MouseEventArgs e)
        {
            if (this.MouseMoveEvent != null)
            {
                MouseEventArgs tmp = new MouseEventArgs(e.Button, e.Clicks, e.X + m_Button.Left, e.Y + m_Button.Top, e.Delta);
                this.MouseMoveEvent.Invoke(sender, tmp);
            }
        }

        private void m_Button_MouseDown(object sender, MouseEventArgs e)
        {
            if (this.MouseDownEvent != null)
            {
                MouseEventArgs tmp = new MouseEventArgs(e.Button, e.Clicks, e.X + m_Button.Left, e.Y + m_Button.Top, e.Delta);
                this.MouseDownEvent.Invoke(sender, tmp);
            }
        }

        /// <summary>
        /// The control reports points relative to its own corner; adding Left and Top moves them
        /// into the parent's space. A click at (5,8) on a control at Left 100, Top 50 is raised as
        /// (105,58). Button, click count and wheel delta pass through unchanged.
        /// </summary>
        private void m_Button_MouseClick(object sender, MouseEventArgs e)
        {
            if (this.MouseClickEvent != null)
            {
                MouseEventArgs tmp = new MouseEventArgs(e.Button, e.Clicks, e.X+m_Button.Left, e.Y+m_Button.Top, e.Delta);
                this.MouseClickEvent.Invoke(sender, tmp);
            }
        }

        /// <summary>
        /// Returns a new element built by the copy constructor, already positioned and wired to
        /// mouse events.
        /// </summary>
        public ButtonClass Clone()
        {
            return new ButtonClass(this);
        }
        #endregion
        #region public functions
        /// <summary>
        /// Both modes use the same screen corner: the top-left anchor plus the scroll offset.
        /// </summary>
        public virtual void Paint(Graphics g, Rectangle clipRectangle, Size scrollOffset, int MAX_DRAW_WIDTH, int MAX_DRAW_HEIGHT, PaintMode pm)
        {
            // Pairs the clip Top with the horizontal scroll offset and MAX_DRAW_WIDTH, and the
            // clip Left with the vertical offset and MAX_DRAW_HEIGHT. Because the two are joined
            // with OR, passing either comparison is enough to draw.
            if (clipRectangle.Top + scrollOffset.Width < MAX_DRAW_WIDTH ||
                        clipRectangle.Left + scrollOffset.Height < MAX_DRAW_HEIGHT)
            {
                float x = (float)(anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterX + scrollOffset.Width);
                float y = (float)(anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterY + scrollOffset.Height);

                Pen drawPen;
                switch (pm)
                {
                    // Standard mode draws nothing itself: it moves and sizes the real control so
                    // Windows Forms paints it, then paints the anchors over it when selected. For
                    // anchor (100,50) and scroll offset (-20,0), the control goes to Left 80, Top
                    // 50.
                    case PaintMode.Standard:
                        m_Button.Left = Convert.ToInt32(x);
                        m_Button.Top = Convert.ToInt32(y);
                        m_Button.Height = Convert.ToInt32(this.height);
                        m_Button.Width = Convert.ToInt32(this.width);
                        m_Button.Visible = true;
                        if (selected)
                        {
                            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                            {
                                anchors[i].Paint(g, clipRectangle, scrollOffset, MAX_DRAW_WIDTH, MAX_DRAW_HEIGHT, pm);
                            }
                        }
                        break;

                    // Outline mode leaves the control alone and draws a dashed blue rectangle of
                    // the element's size with a 2-pixel pen. GDI+ scales dash lengths by pen
                    // width, so dashes of 5 and gaps of 2 become 10 and 4 pixels.
                    case PaintMode.Outline:
                        drawPen = new Pen(Color.Blue, 2);
                        drawPen.DashPattern = new float[2] { 5, 2 };
                        g.DrawRectangle(drawPen, x, y, width, height);
                        break;
                }
            }
        }
        #endregion
        #region private functions
        /// <summary>
        /// Hit-tests the whole box. The rectangle starts at the top-left anchor shifted by the
        /// scroll offset, and all edges are inclusive. With corner (100,50), size 80x30 and no
        /// scroll, (180,80) counts as a hit, whereas RectangleF.Contains would reject it.
        /// </summary>
        public bool Clicked(PointF cp, Size scrollOffset)
        {
            RectangleF r = new RectangleF(anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].Center + scrollOffset, new SizeF(width, height));

            if ((cp.X >= r.Left && cp.X <= r.Left + r.Width) &&
                (cp.Y >= r.Top && cp.Y <= r.Top + r.Height))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// True when any anchor's own hit test accepts the point; the box interior is not checked.
        /// </summary>
        public bool ClickedAnchor(PointF cp, Size scrollOffset)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                if (anchors[i].Clicked(cp, scrollOffset))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Anchors are tried in index order and the first hit wins. Where anchors overlap on a
        /// small box, the lower index is reported, for example TopLeft before TopMiddle.
        /// </summary>
        public ButtonAnchors AnchorClicked(PointF cp, Size scrollOffset)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                if (anchors[i].Clicked(cp, scrollOffset))
                {
                    return IntToButtonAnchors(i);
                }
            }
            // Reached only when no anchor was hit. The interior spans from the bottom-left X to
            // the bottom-right X and from the top-left Y to the bottom-left Y, all shifted by the
            // scroll offset, edges included.
            if ((cp.X >= anchors[ButtonAnchorsToInt(ButtonAnchors.BottomLeft)].CenterX + scrollOffset.Width &&
                    cp.X <= anchors[ButtonAnchorsToInt(ButtonAnchors.BottomRight)].CenterX + scrollOffset.Width) &&
                (cp.Y >= anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterY + scrollOffset.Height &&
                    cp.Y <= anchors[ButtonAnchorsToInt(ButtonAnchors.BottomLeft)].CenterY + scrollOffset.Height))
            {
                return ButtonAnchors.Inside;
            }
            return ButtonAnchors.None;
        }
        /// <summary>
        /// Maps the point to a resize cursor for each anchor, SizeAll inside the box, or otherwise
        /// the caller's cursor. An unselected element returns Current unchanged.
        /// </summary>
        public Cursor CheckMouseCoord(PointF cp, Size scrollOffset, Cursor Current)
        {
            if (!selected)
            {
                return Current;
            }
            else
            {
                // Anchors are tested in this fixed order, bottom row first, and the first match
                // decides the cursor. Corners on the same diagonal share SizeNWSE or SizeNESW.
                if (anchors[ButtonAnchorsToInt(ButtonAnchors.BottomLeft)].Clicked(cp, scrollOffset))
                {
                    return Cursors.SizeNESW;
                }
                else if (anchors[ButtonAnchorsToInt(ButtonAnchors.BottomMiddle)].Clicked(cp, scrollOffset))
                {
                    return Cursors.SizeNS;
                }
                else if (anchors[ButtonAnchorsToInt(ButtonAnchors.BottomRight)].Clicked(cp, scrollOffset))
                {
                    return Cursors.SizeNWSE;
                }
                else if (anchors[ButtonAnchorsToInt(ButtonAnchors.CenterLeft)].Clicked(cp, scrollOffset))
                {
                    return Cursors.SizeWE;
                }
                else if (anchors[ButtonAnchorsToInt(ButtonAnchors.CenterRight)].Clicked(cp, scrollOffset))
                {
                    return Cursors.SizeWE;
                }
                else if (anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].Clicked(cp, scrollOffset))
                {
                    return Cursors.SizeNWSE;
                }
                else if (anchors[ButtonAnchorsToInt(ButtonAnchors.TopMiddle)].Clicked(cp, scrollOffset))
                {
                    return Cursors.SizeNS;
                }
                else if (anchors[ButtonAnchorsToInt(ButtonAnchors.TopRight)].Clicked(cp, scrollOffset))
                {
                    return Cursors.SizeNESW;
                }
                else if ((cp.X >= anchors[ButtonAnchorsToInt(ButtonAnchors.BottomLeft)].CenterX + scrollOffset.Width &&
                         cp.X <= anchors[ButtonAnchorsToInt(ButtonAnchors.BottomRight)].CenterX + scrollOffset.Width) &&
                         (cp.Y >= anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterY + scrollOffset.Height &&
                         cp.Y <= anchors[ButtonAnchorsToInt(ButtonAnchors.BottomLeft)].CenterY + scrollOffset.Height))
                {
                    return Cursors.SizeAll;
                }
                else
                {
                    return Current;
                }
            }
        }

        /// <summary>
        /// Returns the action's ElemFunction when the point lies inside the anchor box, edges
        /// included, and ElementFunction.None otherwise. Selection state and anchor hits play no
        /// part.
        /// </summary>
        public ElementFunction CheckMouseCoordForAction(PointF cp, Size scrollOffset)
        {
            ElementFunction tmp = ElementFunction.None;
            if ((cp.X >= anchors[ButtonAnchorsToInt(ButtonAnchors.BottomLeft)].CenterX + scrollOffset.Width &&
                      cp.X <= anchors[ButtonAnchorsToInt(ButtonAnchors.BottomRight)].CenterX + scrollOffset.Width) &&
                      (cp.Y >= anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterY + scrollOffset.Height &&
                      cp.Y <= anchors[ButtonAnchorsToInt(ButtonAnchors.BottomLeft)].CenterY + scrollOffset.Height))
            {
                tmp = Action.ElemFunction;// callback function
            }
            return tmp;
        }

        /// <summary>
        /// Moves the element by the mouse delta and returns the area to repaint: the union of the
        /// old and new control bounds, each grown by 6 pixels per side. For Left 100, Top 50 and
        /// size 80x30 moved by (10,5), the result is (94,44) with size 102x47. scrollOffset is not
        /// used.
        /// </summary>
        public System.Drawing.Rectangle ChangePosition(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset)
        {
            int xmin = m_Button.Left - 6;
            int ymin = m_Button.Top - 6;
            int xmax = m_Button.Left + m_Button.Width + 6;
            int ymax = m_Button.Top + m_Button.Height + 6;
            float x = newMousePoint.X - prevMousePoint.X;
            float y = newMousePoint.Y - prevMousePoint.Y;
            // The control takes the rounded delta and the anchors take the exact float delta.
            // Paint in Standard mode and SetButtonParameter place the control from the anchors
            // again.
            m_Button.Left += Convert.ToInt32(x);
            m_Button.Top += Convert.ToInt32(y);
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                anchors[i].CenterX += x;
                anchors[i].CenterY += y;
            }
            xmin = Math.Min(xmin, m_Button.Left - 6);
            ymin = Math.Min(ymin, m_Button.Top - 6);
            xmax = Math.Max(xmax, m_Button.Left + m_Button.Width + 6);
            ymax = Math.Max(ymax, m_Button.Top + m_Button.Height + 6);//Unify modified region rectangle
            System.Drawing.Rectangle ret = new System.Drawing.Rectangle(xmin, ymin, xmax - xmin, ymax - ymin);
            return ret;
        }
        /// <summary>
        /// Resizes by dragging the given anchor. Each case derives the new size from the mouse
        /// delta, signed so that dragging outward grows the box, and a new top-left that moves only
        /// for anchors on the left or top edge. The anchors are then rebuilt from that corner and
        /// the control is resized. rc returns the old and new bounds, each grown by 6 pixels,
        /// united, and the cursor for the dragged anchor is returned.
        /// </summary>
        public Cursor ChangeSize(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset, ButtonAnchors selectedAnchor, ref System.Drawing.Rectangle rc)
        {
            float w = newMousePoint.X - prevMousePoint.X;
            float h = newMousePoint.Y - prevMousePoint.Y;
            float newHeight = 0, newWidth = 0, x = 0, y = 0;
            Cursor currentCursor = Cursors.Default;

            int xmin = m_Button.Left - 6;
            int ymin = m_Button.Top - 6;
            int xmax = m_Button.Left + m_Button.Width + 6;
            int ymax = m_Button.Top + m_Button.Height + 6;
            // rc is set before the switch so that an unhandled anchor, such as None or Inside,
            // still returns the current bounds. In that case size and position stay unchanged and
            // the default cursor is returned.
            rc = new Rectangle(xmin, ymin, xmax - xmin, ymax - ymin);
            switch (selectedAnchor)
            {
                case ButtonAnchors.TopLeft:
                    w = prevMousePoint.X - newMousePoint.X; // the origin mouse point is the bottom right
                    h = prevMousePoint.Y - newMousePoint.Y;
                    newHeight = height + h;
                    newWidth = width + w;
                    // The new corner follows the mouse. Removing the scroll offset turns the mouse
                    // point into the unscrolled coordinates the anchors hold.
                    x = newMousePoint.X - scrollOffset.Width;
                    y = newMousePoint.Y - scrollOffset.Height;
                    currentCursor = Cursors.SizeNWSE;
                    break;
                case ButtonAnchors.TopMiddle:
                    h = prevMousePoint.Y - newMousePoint.Y;
                    newHeight = height + h;
                    newWidth = width;
                    x = anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterX;
                    y = newMousePoint.Y - scrollOffset.Height;
                    currentCursor = Cursors.SizeNS;
                    break;
                case ButtonAnchors.TopRight:
                    w = newMousePoint.X - prevMousePoint.X;
                    h = prevMousePoint.Y - newMousePoint.Y;
                    newHeight = height + h;
                    newWidth = width + w;
                    x = anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterX;
                    y = newMousePoint.Y - scrollOffset.Height;
                    currentCursor = Cursors.SizeNESW;
                    break;
                case ButtonAnchors.CenterLeft:
                    w = prevMousePoint.X - newMousePoint.X;
                    newHeight = height;
                    newWidth = width + w;
                    x = newMousePoint.X - scrollOffset.Width;
                    y = anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterY;
                    currentCursor = Cursors.SizeWE;
                    break;
                case ButtonAnchors.BottomLeft:
                    w = prevMousePoint.X - newMousePoint.X;
                    h = newMousePoint.Y - prevMousePoint.Y;
                    newHeight = height + h;
                    newWidth = width + w;
                    x = newMousePoint.X - scrollOffset.Width;
                    y = anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterY;
                    currentCursor = Cursors.SizeNESW;
                    break;
                case ButtonAnchors.BottomMiddle:
                    h = newMousePoint.Y - prevMousePoint.Y;
                    newHeight = height + h;
                    newWidth = width;
                    x = anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterX;
                    y = anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterY;
                    currentCursor = Cursors.SizeNS;
                    break;
                // Example: width 80 and height 30, dragged from (200,100) to (210,95), gives w 10
                // and h -5, so the box becomes 90x25 with its top-left corner kept.
                case ButtonAnchors.BottomRight:
                    w = newMousePoint.X - prevMousePoint.X;
                    h = newMousePoint.Y - prevMousePoint.Y;
                    newHeight = height + h;
                    newWidth = width + w;
                    x = anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterX;
                    y = anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterY;
                    currentCursor = Cursors.SizeNWSE;
                    break;
                case ButtonAnchors.CenterRight:
                    w = newMousePoint.X - prevMousePoint.X;
                    newHeight = height;
                    newWidth = width + w;
                    x = anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterX;
                    y = anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterY;
                    currentCursor = Cursors.SizeWE;
                    break;
                default:
                    return currentCursor;
            }
            // From here the code repeats the geometric constructor's clockwise walk, starting from
            // the new corner with the new size.
            width = newWidth;
            height = newHeight;
            PointF tmpNewTL = new PointF(x, y);
            // The control is rounded from these float values, while the width and height fields
            // keep them unrounded.
            m_Button.Left = Convert.ToInt32(x);
            m_Button.Top = Convert.ToInt32(y);
            m_Button.Width = Convert.ToInt32(newWidth);
            m_Button.Height = Convert.ToInt32(newHeight);
            Anchor tmpAnchor = new Anchor(tmpNewTL);
            anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)] = tmpAnchor.Clone();

            //half-width, half-height
            float hw = width / 2;
            float hh = height / 2;

            //top middle anchor
            tmpAnchor.CenterX += hw;
            anchors[ButtonAnchorsToInt(ButtonAnchors.TopMiddle)] = tmpAnchor.Clone();

            //top right anchor
            tmpAnchor.CenterX += hw;
            anchors[ButtonAnchorsToInt(ButtonAnchors.TopRight)] = tmpAnchor.Clone();
            
            //center right anchor
            tmpAnchor.CenterY += hh;
            anchors[ButtonAnchorsToInt(ButtonAnchors.CenterRight)] = tmpAnchor.Clone();

            //bottom right anchor
            tmpAnchor.CenterY += hh;
            anchors[ButtonAnchorsToInt(ButtonAnchors.BottomRight)] = tmpAnchor.Clone();

            //bottom middle anchor
            tmpAnchor.CenterX -= hw;
            anchors[ButtonAnchorsToInt(ButtonAnchors.BottomMiddle)] = tmpAnchor.Clone();
            
            //bottom left anchor
            tmpAnchor.CenterX -= hw;
            anchors[ButtonAnchorsToInt(ButtonAnchors.BottomLeft)] = tmpAnchor.Clone();

            //center left anchor
            tmpAnchor.CenterY -= hh;
            anchors[ButtonAnchorsToInt(ButtonAnchors.CenterLeft)] = tmpAnchor.Clone();
            xmin = Math.Min(xmin, m_Button.Left - 6);
            ymin = Math.Min(ymin, m_Button.Top - 6);
            xmax = Math.Max(xmax, m_Button.Left + m_Button.Width + 6);
            ymax = Math.Max(ymax, m_Button.Top + m_Button.Height + 6);//Unify modified region rectangle
            rc = new Rectangle(xmin, ymin, xmax - xmin, ymax - ymin);
            return currentCursor;
        }
        /// <summary>
        /// Writes one Button element. Its attributes hold the size, colours as ARGB integers, the
        /// FlatStyle as an integer, the font name, size and style, and the texts and values. The
        /// item and action parameters follow as children, then a TopLeft element holding only the
        /// top-left anchor. The element name is fixed: szStartElementName is only passed on to the
        /// children. The writer is flushed at the end.
        /// </summary>
        public virtual void SaveTo(XmlTextWriter x, string szStartElementName)
        {
            // The font style enum is stored as its integer flags so ReadFrom can cast it back.
            int fstyle = (int)m_Button.Font.Style;
            x.WriteStartElement("Button");
            x.WriteAttributeString("Width", UTILS.ValueToString(width));
            x.WriteAttributeString("Height", UTILS.ValueToString(height));
            x.WriteAttributeString("ChartColor", ChartColor.ToArgb().ToString());
            x.WriteAttributeString("Bordered", ((int)Border).ToString());
            x.WriteAttributeString("TxtColor", ForeColor.ToArgb().ToString());
            x.WriteAttributeString("Fontname", m_Button.Font.Name);
            x.WriteAttributeString("Fontsize", UTILS.ValueToString(m_Button.Font.Size));
            x.WriteAttributeString("Fontstyle", fstyle.ToString());
            x.WriteAttributeString("Text", Text);
            x.WriteAttributeString("TextOn", TextOn);
            x.WriteAttributeString("ValueOn", ValueOn.ToString());
            x.WriteAttributeString("TextOff", TextOff);
            x.WriteAttributeString("ValueOff", ValueOff.ToString());
            m_Itemparam.SaveTo(x, szStartElementName);
            m_Actionparam.SaveTo(x, szStartElementName);
            // Only the top-left anchor is saved; ReadFrom rebuilds the other seven from it through
            // the Width and Height setters.
            x.WriteStartElement("TopLeft");
            anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].SaveTo(x, szStartElementName);
            x.WriteEndElement();
            x.WriteEndElement();
            x.Flush();
        }
        public virtual void ReadFrom(XmlTextReader x, string szStartElementName)
        {
            // Size is held in locals and applied only at the end, because the Width and Height
            // setters place the other anchors around the top-left anchor, which is read later.
            float w = 0, h = 0;
            string fname = null;
            // Defaults used when Fontname is present but size or style is missing: size 10 and
            // style 0, which is FontStyle.Regular.
            float fsize = 10;
            int fstyle = 0;
            while (x.MoveToNextAttribute())
            {
                switch (x.Name)
                {
                    case "Width":
                        w = UTILS.ParseForFloat(x.Value);
                        break;
                    case "Height":
                        h = UTILS.ParseForFloat(x.Value);
                        break;
                    case "ChartColor":
                        ChartColor = Color.FromArgb(System.Int32.Parse(x.Value));
                        break;
                    case "Bordered":
                        Border = (FlatStyle)System.Int32.Parse(x.Value);
                        break;
                    case "TxtColor":
                        ForeColor = Color.FromArgb(System.Int32.Parse(x.Value));
                        break;
                    case "Fontname":
                        fname = x.Value;
                        break;
                    case "Fontsize":
                        fsize = UTILS.ParseForFloat(x.Value);
                        break;
                    case "Fontstyle":
                        fstyle = UTILS.ParseForInt(x.Value);
                        break;
                    case "Text":
                        Text = x.Value;
                        break;
                    case "TextOn":
                        TextOn = x.Value;
                        break;
                    case "TextOff":
                        TextOff = x.Value;
                        break;
                    case "ValueOn":
                        ValueOn = System.Convert.ToDouble(x.Value);
                        break;
                    case "ValueOff":
                        ValueOff = System.Convert.ToDouble(x.Value);
                        break;
                }
            }

            // Without a Fontname attribute the control keeps its current font, whatever the size
            // and style attributes held.
            if (fname != null)
            {
                m_Button.Font = new Font(fname, fsize, (FontStyle)fstyle);
            }
            // Each child is tested after a single Read, so the item, action and TopLeft elements
            // are expected in that order. If the node in a slot has another kind or name, that
            // child is not read.
            x.Read();
            if (x.NodeType == XmlNodeType.Element &&
                x.Name == "Itemparam")
            {
                m_Itemparam.ReadFrom(x, szStartElementName);
            }
            x.Read();
            if (x.NodeType == XmlNodeType.Element &&
                x.Name == "Actionparam")
            {
                m_Actionparam.ReadFrom(x, szStartElementName);
            }
            x.Read();
            if (x.NodeType == XmlNodeType.Element &&
                x.Name == "TopLeft")
            {
                // Steps inside TopLeft so the anchor reads its own content.
                x.Read();
                anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].ReadFrom(x, szStartElementName);
            }
            // Advances until the reader stands on an end element node.
            while (x.NodeType != XmlNodeType.EndElement)
            {
                x.Read();
            }
            // Applying the size now rebuilds the seven other anchors around the loaded top-left
            // corner; the setters clamp negative values to zero.
            Width = w;
            Height = h;

            // Positions the control and subscribes to its mouse events. On an instance from the
            // default constructor, this is the first time either happens.
            SetButtonParameter();
            SetEvents();
        }

        #endregion
        #region Enum helper
        /// <summary>
        /// Fixes each anchor's array slot. None and any other value, such as Inside, give -1, which
        /// is not a valid index.
        /// </summary>
        public static int ButtonAnchorsToInt(ButtonAnchors x)
        {
            switch (x)
            {
                case ButtonAnchors.TopLeft: return 0;
                case ButtonAnchors.TopMiddle: return 1;
                case ButtonAnchors.TopRight: return 2;
                case ButtonAnchors.CenterLeft: return 3;
                case ButtonAnchors.CenterRight: return 4;
                case ButtonAnchors.BottomLeft: return 5;
                case ButtonAnchors.BottomMiddle: return 6;
                case ButtonAnchors.BottomRight: return 7;
                case ButtonAnchors.None:
                default:
                    return -1;
            }
        }
        /// <summary>
        /// Inverse of ButtonAnchorsToInt for 0 to 7; any other number yields None.
        /// </summary>
        public static ButtonAnchors IntToButtonAnchors(int x)
        {
            switch (x)
            {
                case 0: return ButtonAnchors.TopLeft;
                case 1: return ButtonAnchors.TopMiddle;
                case 2: return ButtonAnchors.TopRight;
                case 3: return ButtonAnchors.CenterLeft;
                case 4: return ButtonAnchors.CenterRight;
                case 5: return ButtonAnchors.BottomLeft;
                case 6: return ButtonAnchors.BottomMiddle;
                case 7: return ButtonAnchors.BottomRight;
                default:
                    return ButtonAnchors.None;
            }
        }
        #endregion
        #region public members
        /// <summary>
        /// Reads return the stored anchor's Clone and writes store the given anchor's Clone. None
        /// reads as null and is ignored on write. Inside maps to -1, so the array access throws
        /// IndexOutOfRangeException.
        /// </summary>
        public Anchor this[ButtonAnchors x]
        {
            get { return (x == ButtonAnchors.None ? null : anchors[ButtonAnchorsToInt(x)].Clone()); }
            set { if (x != ButtonAnchors.None) anchors[ButtonAnchorsToInt(x)] = value.Clone(); }
        }
        #endregion

        #region property functions

        /// <summary>
        /// The look properties read and write the wrapped control directly, so the grid and SaveTo
        /// both see the control's own state.
        /// </summary>
        [GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES", DisplayNameId = "BACKGROUNDCOLORPROP", DescriptionId = "BACKGROUNDCOLORPROPDESCR")]
        [PropertyOrder(0)]
        public System.Drawing.Color ChartColor
        {
            get { return m_Button.BackColor; }
            set { m_Button.BackColor = value; }
        }
        [GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES", DisplayNameId = "BORDERSTYLEROP", DescriptionId = "BORDERSTYLEROPDESCR")]
        [PropertyOrder(1)]
        public FlatStyle Border
        {
            get { return m_Button.FlatStyle; }
            set { m_Button.FlatStyle = value; }
        }
        [PropertyOrder(2)]
        [GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES", DisplayNameId = "FONTPROP", DescriptionId = "FONTPROPDESCR")]
        public System.Drawing.Font ChartFont
        {
            get { return m_Button.Font; }
            set { m_Button.Font = value; }
        }
        [GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES", DisplayNameId = "OBJECT_TXTCOL", DescriptionId = "TXTOUT_DESCR_TXTCOL")]
        [PropertyOrder(3)]
        public Color ForeColor
        {
            get { return m_Button.ForeColor; }
            set { m_Button.ForeColor = value; }
        }

        [PropertyOrder(4)]
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OTHERS", DisplayNameId = "OBJECT_LOCATION", DescriptionId = "OBJECT_DESCR_LOCATION")]
        public Point Location
        {
            // Point.Ceiling rounds each coordinate up, so a corner at (100.2, 50) reads as (101,
            // 50).
            get
            {
                return Point.Ceiling(anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].Center);
            }
            // Moves all eight anchors so the top-left lands on the value, with each axis clamped
            // at zero, and keeps the width and height. The control itself is not moved until the
            // next Paint or SetButtonParameter.
            set
            {
                float x = ((value.X > 0) ? value.X : 0.0f);
                float y = ((value.Y > 0) ? value.Y : 0.0f);
                anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterX = x;
                anchors[ButtonAnchorsToInt(ButtonAnchors.CenterLeft)].CenterX = x;
                anchors[ButtonAnchorsToInt(ButtonAnchors.BottomLeft)].CenterX = x;
                anchors[ButtonAnchorsToInt(ButtonAnchors.TopRight)].CenterX = x + width;
                anchors[ButtonAnchorsToInt(ButtonAnchors.CenterRight)].CenterX = x + width;
                anchors[ButtonAnchorsToInt(ButtonAnchors.BottomRight)].CenterX = x + width;
                anchors[ButtonAnchorsToInt(ButtonAnchors.TopMiddle)].CenterX = x + width / 2;
                anchors[ButtonAnchorsToInt(ButtonAnchors.BottomMiddle)].CenterX = x + width / 2;
                anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterY = y;
                anchors[ButtonAnchorsToInt(ButtonAnchors.CenterLeft)].CenterY = y + height / 2;
                anchors[ButtonAnchorsToInt(ButtonAnchors.BottomLeft)].CenterY = y + height;
                anchors[ButtonAnchorsToInt(ButtonAnchors.TopRight)].CenterY = y;
                anchors[ButtonAnchorsToInt(ButtonAnchors.CenterRight)].CenterY = y + height / 2;
                anchors[ButtonAnchorsToInt(ButtonAnchors.BottomRight)].CenterY = y + height;
                anchors[ButtonAnchorsToInt(ButtonAnchors.TopMiddle)].CenterY = y;
                anchors[ButtonAnchorsToInt(ButtonAnchors.BottomMiddle)].CenterY = y + height;
            }
        }
        [GlobalizedPropertyAttribute(CategoryId = "Button.OTHERS", DisplayNameId = "OBJECT_WIDTH", DescriptionId = "Button_DESCR_WIDTH")]
        [PropertyOrder(5)]
        public float Width
        {
            get { return width; }
            // Clamps to zero, then recomputes every anchor except the top-left from the top-left
            // anchor, using the new width and the current height. The top-left anchor and the
            // control stay as they are. For top-left (100,50), width 80 and height 30, the
            // bottom-right lands at (180,80).
            set
            {
                width = ((value > 0) ? value : 0.0f);
                float tmpX = anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterX;
                float tmpY = anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterY;
                tmpX += width / 2;
                anchors[ButtonAnchorsToInt(ButtonAnchors.TopMiddle)].CenterX = tmpX;
                anchors[ButtonAnchorsToInt(ButtonAnchors.TopMiddle)].CenterY = tmpY;
                tmpX += width / 2;
                anchors[ButtonAnchorsToInt(ButtonAnchors.TopRight)].CenterX = tmpX;
                anchors[ButtonAnchorsToInt(ButtonAnchors.TopRight)].CenterY = tmpY;

                tmpX = anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterX;
                tmpY += height / 2;
                anchors[ButtonAnchorsToInt(ButtonAnchors.CenterLeft)].CenterX = tmpX;
                anchors[ButtonAnchorsToInt(ButtonAnchors.CenterLeft)].CenterY = tmpY;
                tmpX += width;
                anchors[ButtonAnchorsToInt(ButtonAnchors.CenterRight)].CenterX = tmpX;
                anchors[ButtonAnchorsToInt(ButtonAnchors.CenterRight)].CenterY = tmpY;

                tmpX = anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterX;
                tmpY += height / 2;
                anchors[ButtonAnchorsToInt(ButtonAnchors.BottomLeft)].CenterX = tmpX;
                anchors[ButtonAnchorsToInt(ButtonAnchors.BottomLeft)].CenterY = tmpY;
                tmpX += width / 2;
                anchors[ButtonAnchorsToInt(ButtonAnchors.BottomMiddle)].CenterX = tmpX;
                anchors[ButtonAnchorsToInt(ButtonAnchors.BottomMiddle)].CenterY = tmpY;
                tmpX += width / 2;
                anchors[ButtonAnchorsToInt(ButtonAnchors.BottomRight)].CenterX = tmpX;
                anchors[ButtonAnchorsToInt(ButtonAnchors.BottomRight)].CenterY = tmpY;
            }
        }
        [PropertyOrder(6)]
        [GlobalizedPropertyAttribute(CategoryId = "Button.OTHERS", DisplayNameId = "OBJECT_HEIGHT", DescriptionId = "Button_DESCR_HEIGHT")]
        public float Height
        {
            get { return height; }
            // Same rebuild as Width, using the new height and the current width, so setting either
            // property realigns all anchors to the box.
            set
            {
                height = ((value > 0) ? value : 0.0f);
                float tmpX = anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterX;
                float tmpY = anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterY;
                tmpX += width / 2;
                anchors[ButtonAnchorsToInt(ButtonAnchors.TopMiddle)].CenterX = tmpX;
                anchors[ButtonAnchorsToInt(ButtonAnchors.TopMiddle)].CenterY = tmpY;
                tmpX += width / 2;
                anchors[ButtonAnchorsToInt(ButtonAnchors.TopRight)].CenterX = tmpX;
                anchors[ButtonAnchorsToInt(ButtonAnchors.TopRight)].CenterY = tmpY;

                tmpX = anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterX;
                tmpY += height / 2;
                anchors[ButtonAnchorsToInt(ButtonAnchors.CenterLeft)].CenterX = tmpX;
                anchors[ButtonAnchorsToInt(ButtonAnchors.CenterLeft)].CenterY = tmpY;
                tmpX += width;
                anchors[ButtonAnchorsToInt(ButtonAnchors.CenterRight)].CenterX = tmpX;
                anchors[ButtonAnchorsToInt(ButtonAnchors.CenterRight)].CenterY = tmpY;

                tmpX = anchors[ButtonAnchorsToInt(ButtonAnchors.TopLeft)].CenterX;
                tmpY += height / 2;
                anchors[ButtonAnchorsToInt(ButtonAnchors.BottomLeft)].CenterX = tmpX;
                anchors[ButtonAnchorsToInt(ButtonAnchors.BottomLeft)].CenterY = tmpY;
                tmpX += width / 2;
                anchors[ButtonAnchorsToInt(ButtonAnchors.BottomMiddle)].CenterX = tmpX;
                anchors[ButtonAnchorsToInt(ButtonAnchors.BottomMiddle)].CenterY = tmpY;
                tmpX += width / 2;
                anchors[ButtonAnchorsToInt(ButtonAnchors.BottomRight)].CenterX = tmpX;
                anchors[ButtonAnchorsToInt(ButtonAnchors.BottomRight)].CenterY = tmpY;
            }
        }
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ITEM", DescriptionId = "SQUARE_DESCR_ITEM")]
        [PropertyOrder(7)]
        public Itemparam ItemParam
        {
            get { return m_Itemparam; }
            // Stores value.Clone() rather than the object passed in; a null value makes the call
            // throw NullReferenceException.
            set { m_Itemparam = value.Clone(); }
        }

        [PropertyOrder(8)]
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ACTION", DescriptionId = "SQUARE_DESCR_ACTION")]
        public Actionparam Action
        {
            get { return m_Actionparam; }
            // Same cloning as ItemParam on write. The getter returns the stored instance itself,
            // so edits made through it apply directly.
            set { m_Actionparam = value.Clone(); }
        }

        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "BUTTON_TEXT", DescriptionId = "BUTTON_DESCR_TEXT")]
        [PropertyOrder(9)]
        public string Text
        {
            // The caption lives in the control. TextOn and TextOff below are separate stored
            // strings and do not change it.
            get { return m_Button.Text; }
            set { m_Button.Text = value; }
        }
        
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "BUTTON_TEXTON", DescriptionId = "BUTTON_DESCR_TEXTON")]
        [PropertyOrder(10)]
        public string TextOn
        {
            get { return m_TextOn; }
            set { m_TextOn = value; }
        }

        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "BUTTON_TEXTOFF", DescriptionId = "BUTTON_DESCR_TEXTOFF")]
        [PropertyOrder(11)]
        public string TextOff
        {
            get { return m_TextOff; }
            set { m_TextOff = value; }
        }
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "BUTTON_VALUEON", DescriptionId = "BUTTON_DESCR_VALUEON")]
        [PropertyOrder(12)]
        public double ValueOn
        {
            get { return m_ValueOn; }
            set { m_ValueOn = value; }
        }
        [PropertyOrder(13)]
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "BUTTON_VALUEOFF", DescriptionId = "BUTTON_DESCR_VALUEOFF")]
        public double ValueOff
        {
            get { return m_ValueOff; }
            set { m_ValueOff = value; }
        }

        /// <summary>
        /// Hidden from the property grid; switches anchor painting and cursor feedback on or off.
        /// </summary>
        [Browsable(false)]
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        /// <summary>
        /// Returns the live control rather than a copy, so changes made through it affect what this
        /// element paints and saves.
        /// </summary>
        [Browsable(false)]
        public Button ProcessButton
        {
            get { return m_Button; }
        }
        #endregion
    }
}
