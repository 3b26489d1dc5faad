/*
 * Keeps a WinForms TextBox placed as a movable, resizable element on a drawing surface, with eight
 * anchors around its box that drive hit testing, cursor choice and resizing. The anchors array and
 * the width/height fields are the shared model of position and size. The sized constructor, Width,
 * Height, Location and ChangeSize lay the anchors out from the top-left corner, and Paint and
 * SetButtonParameter copy that geometry onto the TextBox. Mouse events from the TextBox are raised
 * again with coordinates shifted into the parent's space. Appearance properties read and write the
 * TextBox directly, and SaveTo/ReadFrom persist them as XML attributes plus the top-left anchor,
 * rebuilding the other anchors on load.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml;

using TordeVel;

namespace NorlaRel
{
    /// <summary>
    /// Element made of a TextBox plus eight anchors. The anchors and width/height form the model,
    /// and the TextBox is moved to match them. The attributes on the user-adjustable properties
    /// below give each one its category, display and description ids and its order.
    /// </summary>
    [TypeConverterAttribute(typeof(PropertiesDeluxeTypeConverter))]
    public class TextInput : IUMLtoXML
    {
        // Event types
        
        public delegate void MouseClick(object sender, MouseEventArgs e);
        public delegate void MouseDown(object sender, MouseEventArgs e);
        public delegate void MouseMove(object sender, MouseEventArgs e);
        public delegate void MouseUp(object sender, MouseEventArgs e);

        // Events

        public event MouseClick MouseClickEvent;
        /// <summary>
        /// Each of these is raised from the matching TextBox mouse event, only when a handler is
        /// attached, with X and Y shifted by the TextBox's Left and Top.
        /// </summary>
        public event MouseMove MouseMoveEvent;
        public event MouseDown MouseDownEvent;
        public event MouseUp MouseUpEvent;

        // Some constants

        public const int NUM_USE_CASE_ANCHORS = 8;

        // User-adjustable properties

        private TextBox m_TextBox = new TextBox();

        // Member variables

        protected Anchor[] anchors = new Anchor[NUM_USE_CASE_ANCHORS];
        /// <summary>
        /// Model size, in the same units as the anchor centers. The TextBox size is a rounded copy
        /// set by SetButtonParameter, Paint or ChangeSize. The Width and Height setters clamp these
        /// values to zero or more.
        /// </summary>
        protected float width;
        protected float height;
        /// <summary>
        /// When true, Standard painting also draws the eight anchors, and CheckMouseCoord returns
        /// resize or move cursors instead of the caller's cursor.
        /// </summary>
        protected bool selected;

        // Constructors and destructors

        public TextInput()
        {
            // User-adjustable values

            for (int anchor = 0; anchor < NUM_USE_CASE_ANCHORS; anchor++)
            {
                // Each slot gets its own Anchor instance. Width and height stay zero in this
                // constructor.
                anchors[anchor] = new Anchor();
            }

            // Starting appearance. Later assignments to Text, ChartColor or Border overwrite these
            // values directly on the TextBox.
            m_TextBox.Text = "Text";
            m_TextBox.BackColor = Color.White;
            m_TextBox.BorderStyle = BorderStyle.FixedSingle;
        }

        /// <summary>
        /// Builds the box from its top-left corner and size. One running anchor walks clockwise
        /// around the rectangle in half-width and half-height steps, and a clone is stored at each
        /// stop, so the walk ends at CenterLeft. For inTL (10,20), inW 100, inH 40 the stops are
        /// TopMiddle (60,20), TopRight (110,20), CenterRight (110,40), BottomRight (110,60),
        /// BottomMiddle (60,60), BottomLeft (10,60), CenterLeft (10,40).
        /// </summary>
        public TextInput(PointF inTL, float inW, float inH)
        {
            width = inW;
            height = inH;

            Anchor anchor_left_top = new Anchor(inTL);

            // Slot indices come from TextInputAnchorsToInt, so the array order (TopLeft 0 through
            // BottomRight 7) differs from the walk order used here.
            anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)] = anchor_left_top.Clone();

            // Half steps: two moves of middleX span the full width, and two moves of middleY span
            // the full height.
            float middleX = width / 2;
            float middleY = height / 2;

            anchor_left_top.CenterX += middleX;
            anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopMiddle)] = anchor_left_top.Clone();

            anchor_left_top.CenterX += middleX;
            anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopRight)] = anchor_left_top.Clone();

            anchor_left_top.CenterY += middleY;
            anchors[(int)TextInputAnchorsToInt(TextInputAnchors.CenterRight)] = anchor_left_top.Clone();

            anchor_left_top.CenterY += middleY;
            anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomRight)] = anchor_left_top.Clone();

            anchor_left_top.CenterX -= middleX;
            anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomMiddle)] = anchor_left_top.Clone();

            anchor_left_top.CenterX -= middleX;
            anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomLeft)] = anchor_left_top.Clone();

            anchor_left_top.CenterY -= middleY;
            anchors[(int)TextInputAnchorsToInt(TextInputAnchors.CenterLeft)] = anchor_left_top.Clone();

            // User-adjustable values

            m_TextBox.Text = "Text";
            m_TextBox.BackColor = Color.White;
            m_TextBox.BorderStyle = BorderStyle.FixedSingle;

            // Must run after the anchors and size are set, because SetButtonParameter places the
            // TextBox from anchors[0] and from Width/Height.
            SetButtonParameter();
            SetEvents();
        }

        /// <summary>
        /// Copy constructor. Clones every anchor and copies size and selection. It then copies the
        /// appearance through the properties onto this instance's own TextBox, which the field
        /// initializer creates.
        /// </summary>
        public TextInput(TextInput rhs)
        {
            // Anchors

            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                anchors[i] = rhs.anchors[i].Clone();
            }

            // Member variables

            width = rhs.width;
            height = rhs.height;
            selected = rhs.selected;

            // User-adjustable values

            ChartColor = rhs.ChartColor;
            ChartFont = rhs.ChartFont;
            Border  = rhs.Border;
            ForeColor = rhs.ForeColor;
            Text = rhs.Text;

            // Places the new TextBox at the copied top-left corner and attaches the forwarding
            // handlers.
            SetButtonParameter();
            SetEvents();
        }
        #region Event

        /// <summary>
        /// Subscribes the four forwarding handlers to the TextBox. As with any += on an event, each
        /// call adds another subscription.
        /// </summary>
        private void SetEvents()
        {
            m_TextBox.MouseClick += new MouseEventHandler(m_TextBox_MouseClick);
            m_TextBox.MouseDown += new MouseEventHandler(m_TextBox_MouseDown);
            m_TextBox.MouseMove += new MouseEventHandler(m_TextBox_MouseMove);
            m_TextBox.MouseUp += new MouseEventHandler(m_TextBox_MouseUp);
        }

        /// <summary>
        /// Syncs the TextBox from the model. Left and Top come from anchors[0] (TopLeft) with no
        /// scroll offset, and the size comes from Width/Height. Convert.ToInt32 rounds to the
        /// nearest integer with halves going to even, so 10.5 becomes 10 and 11.5 becomes 12.
        /// </summary>
        private void SetButtonParameter()
        {
            m_TextBox.Left = Convert.ToInt32(anchors[0].CenterX);
            m_TextBox.Top = Convert.ToInt32(anchors[0].CenterY);
            m_TextBox.Height = Convert.ToInt32(Height);
            m_TextBox.Width = Convert.ToInt32(Width);
            m_TextBox.BorderStyle = BorderStyle.FixedSingle;
            m_TextBox.Visible = true;
        }


        /// <summary>
        /// The four handlers share one pattern. The TextBox reports positions relative to itself,
        /// so adding its Left and Top gives parent coordinates: a press at (5,3) in a box at Left
        /// 100, Top 50 is reported as (105,53). Button, click count and wheel delta pass through
        /// unchanged, and sender stays the TextBox.
        /// </summary>
        private void m_TextBox_MouseUp(object sender, MouseEventArgs e)
        {
            // With no subscribers the event field is null, so the translated arguments are not
            // even built.
            if (MouseUpEvent != null)
            {
                MouseEventArgs eventArgs = new MouseEventArgs(e.Button, e.Clicks, e.X + m_TextBox.Left, e.Y + m_TextBox.Top, e.Delta);
                MouseUpEvent(sender, eventArgs);
            }
        }

        private void m_TextBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (MouseMoveEvent != null)
            {
                MouseEventArgs eventArgs = new MouseEventArgs(e.Button, e.Clicks, e.X + m_TextBox.Left, e.Y + m_TextBox.Top, e.Delta);
                MouseMoveEvent(sender, eventArgs);
            }

        }

        private void m_TextBox_MouseDown(object sender, MouseEventArgs e)
        {
            if (MouseDownEvent != null)
            {
                MouseEventArgs eventArgs = new MouseEventArgs(e.Button, e.Clicks, e.X + m_TextBox.Left, e.Y + m_TextBox.Top, e.Delta);
                MouseDownEvent(sender, eventArgs);
            }
        }

        private void m_TextBox_MouseClick(object sender, MouseEventArgs e)
        {
            if (MouseClickEvent != null)
            {
                MouseEventArgs eventArgs = new MouseEventArgs(e.Button, e.Clicks, e.X + m_TextBox.Left, e.Y + m_TextBox.Top, e.Delta);
                MouseClickEvent(sender, eventArgs);
            }
        }

        #endregion

        // Member functions

        public TextInput Clone()
        {
            // Returns a new element through the copy constructor, with its own TextBox and cloned
            // anchors.
            return new TextInput(this);
        }


        // "Standard" mode: positions the text box
        //      Draws all use case anchors if TextInput is selected
        // "Outline" mode: draws a dashed rectangle of the given size
        public virtual void Paint(Graphics g, Rectangle clipRectangle, Size scrollOffset, int MAX_DRAW_WIDTH, int MAX_DRAW_HEIGHT, PaintMode pm)
        {
            if (clipRectangle.Top + scrollOffset.Width < MAX_DRAW_WIDTH ||
                clipRectangle.Left + scrollOffset.Height < MAX_DRAW_HEIGHT)
            {
                // The on-screen position is the TopLeft anchor shifted by the scroll offset. The
                // anchors themselves stay in unscrolled coordinates, which ChangeSize also relies
                // on.
                float left = anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterX + scrollOffset.Width;
                float top = anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterY + scrollOffset.Height;

                switch (pm)
                {
                    // The text itself is not drawn with g. The TextBox is a real control, so it is
                    // only moved, sized and shown here, and g is used for the anchors.
                    case PaintMode.Standard:
                        m_TextBox.Left = Convert.ToInt32(left);
                        m_TextBox.Top = Convert.ToInt32(top);
                        m_TextBox.Height = Convert.ToInt32(height);
                        m_TextBox.Width = Convert.ToInt32(width);
                        m_TextBox.Visible = true;
                        // Anchors receive the same clip, offset, limits and mode, so they apply
                        // the scroll shift themselves.
                        if (selected)
                        {
                            for (int anchor = 0; anchor < NUM_USE_CASE_ANCHORS; anchor++)
                            {
                                anchors[anchor].Paint(g, clipRectangle, scrollOffset, MAX_DRAW_WIDTH, MAX_DRAW_HEIGHT, pm);
                            }
                        }
                        break;

                    // Draws a 2-pixel blue rectangle at the scrolled position and leaves the
                    // TextBox as it is. GDI+ scales dash lengths by the pen width, so the 5 and 2
                    // pattern becomes 10 pixels on and 4 off.
                    case PaintMode.Outline:
                        Pen pen = new Pen(Color.Blue, 2);

                        pen.DashPattern = new float[] { 5, 2 };

                        g.DrawRectangle(pen, left, top, width, height);
                        break;
                }
            }
        }

        /// <summary>
        /// Inclusive hit test of cp against the box at TopLeft plus the scroll offset. With TopLeft
        /// (10,20), size 100x40 and offset (5,0), X from 15 to 115 and Y from 20 to 60 count as
        /// hits, edges included.
        /// </summary>
        public bool Clicked(PointF cp, Size scrollOffset)
        {
            RectangleF bound_rect = new RectangleF(anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].Center + scrollOffset,
                                                    new SizeF(width, height));

            return (cp.X >= bound_rect.Left && cp.X <= bound_rect.Left + bound_rect.Width &&
                    cp.Y >= bound_rect.Top && cp.Y <= bound_rect.Top + bound_rect.Height);
        }

        /// <summary>
        /// Returns true as soon as any of the eight anchors reports a hit; the interior of the box
        /// is not tested. The result does not depend on Selected.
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
        /// Names the part under cp. Anchors are tested first in index order, so a point inside both
        /// an anchor and the box resolves to the anchor, and overlapping anchors resolve to the
        /// lower index. Otherwise, a point within the bounds taken from the BottomLeft/BottomRight
        /// X and TopLeft/BottomLeft Y positions gives Inside, and anything else gives None.
        /// </summary>
        public TextInputAnchors AnchorClicked(PointF cp, Size scrollOffset)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                if (anchors[i].Clicked(cp, scrollOffset))
                {
                    return IntToTextInputAnchors(i);
                }
            }

            if (cp.X >= anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomLeft)].CenterX + scrollOffset.Width &&
                cp.X <= anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomRight)].CenterX + scrollOffset.Width &&
                cp.Y >= anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterY + scrollOffset.Height &&
                cp.Y <= anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomLeft)].CenterY + scrollOffset.Height)
            {
                return TextInputAnchors.Inside;
            }

            return TextInputAnchors.None;
        }

        /// <summary>
        /// Chooses the hover cursor. An unselected element returns Current unchanged. Only the two
        /// side-middle anchors have their own cursor. Every other point on or within the box edges
        /// gets SizeAll, including points over a corner anchor, and points outside keep Current.
        /// </summary>
        public Cursor CheckMouseCoord(PointF cp, Size scrollOffset, Cursor Current)
        {
            if (!selected) return Current;

            if (anchors[(int)TextInputAnchorsToInt(TextInputAnchors.CenterLeft)].Clicked(cp, scrollOffset))
                return Cursors.SizeWE;

            if (anchors[(int)TextInputAnchorsToInt(TextInputAnchors.CenterRight)].Clicked(cp, scrollOffset))
                return Cursors.SizeWE;

            if (cp.X >= anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomLeft)].CenterX + scrollOffset.Width &&
                cp.X <= anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomRight)].CenterX + scrollOffset.Width &&
                cp.Y >= anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterY + scrollOffset.Height &&
                cp.Y <= anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomLeft)].CenterY + scrollOffset.Height)
                return Cursors.SizeAll;

            return Current;
        }

        /// <summary>
        /// Moves the whole element by the mouse delta. Returns the area to repaint: the union of
        /// the old and new TextBox bounds, each grown by 6 pixels on every side.
        /// </summary>
        public Rectangle ChangePosition(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset)
        {
            // Padded bounds before the move, taken from the TextBox's current integer position.
            int left_button = m_TextBox.Left - 6;
            int top_button = m_TextBox.Top - 6;
            int right_button = m_TextBox.Left + m_TextBox.Width + 6;
            int bottom_button = m_TextBox.Top + m_TextBox.Height + 6;

            float dx = newMousePoint.X - prevMousePoint.X;
            float dy = newMousePoint.Y - prevMousePoint.Y;

            // The TextBox moves by the rounded delta, while the anchors below move by the exact
            // float delta.
            m_TextBox.Left += Convert.ToInt32(dx);
            m_TextBox.Top += Convert.ToInt32(dy);
            

            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {

                anchors[i].CenterX += dx;
                anchors[i].CenterY += dy;
            }

            // Union with the padded bounds after the move. Example: a box at Left 100, Top 50,
            // 80x20, dragged by (10,-5), spans 94..186 by 44..76 before and 104..196 by 39..71
            // after, giving Rectangle(94, 39, 102, 37).
            left_button = Math.Min(left_button, m_TextBox.Left - 6);
            top_button = Math.Min(top_button, m_TextBox.Top - 6);
            right_button = Math.Max(right_button, m_TextBox.Left + m_TextBox.Width + 6);
            bottom_button = Math.Max(bottom_button, m_TextBox.Top + m_TextBox.Height + 6);
            
            Rectangle rc = new Rectangle(left_button, top_button,
                                     right_button - left_button,
                                     bottom_button - top_button);

            return rc;
        }

        /// <summary>
        /// Resizes from the dragged anchor and returns that anchor's resize cursor; rc receives the
        /// repaint area. For each anchor, dx and dy are signed so that dragging away from the box
        /// makes it larger. A dragged left or top edge follows the mouse, converted to unscrolled
        /// space by subtracting scrollOffset. A left or top edge that is not dragged keeps the
        /// TopLeft anchor's coordinate.
        /// </summary>
        public Cursor ChangeSize(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset, TextInputAnchors selectedAnchor, ref Rectangle rc)
        {
            float dx = newMousePoint.X - prevMousePoint.X;
            float dy = newMousePoint.Y - prevMousePoint.Y;

            float new_height = 0;
            float new_width = 0;
            float new_left = 0;
            float new_top = 0;

            Cursor new_Cursor = Cursors.Default;

            int left_button;
            int top_button;
            int right_button;
            int bottom_button;

            left_button = m_TextBox.Left - 6;
            top_button = m_TextBox.Top - 6;
            right_button = m_TextBox.Left + m_TextBox.Width + 6;
            bottom_button = m_TextBox.Top + m_TextBox.Height + 6;

            // rc is set to the current padded bounds before the switch. The default branch returns
            // Cursors.Default and changes nothing, so it still leaves a usable rectangle in rc.
            rc = new Rectangle(left_button, top_button,
                                     right_button - left_button,
                                     bottom_button - top_button);

            switch (selectedAnchor)
            {
                case TextInputAnchors.TopLeft:
                    // Dragging up or left gives positive dx/dy and a larger box. The right and
                    // bottom edges stay put because new_left plus new_width equals the old right
                    // edge. Example: prev (10,20), new (5,18), no scroll, size 100x40 gives 105x42
                    // with the corner at (5,18).
                    dx = prevMousePoint.X - newMousePoint.X;
                    dy = prevMousePoint.Y - newMousePoint.Y;

                    new_height = height + dy;
                    new_width = width + dx;
                    new_left = newMousePoint.X - scrollOffset.Width;
                    new_top = newMousePoint.Y - scrollOffset.Height;

                    new_Cursor = Cursors.SizeNWSE;

                    break;
                // Edge-middle anchors change one dimension only. The other dimension keeps its
                // value, and the TopLeft anchor supplies the unchanged coordinate.
                case TextInputAnchors.TopMiddle:
                    dy = prevMousePoint.Y - newMousePoint.Y;

                    new_height = height + dy;
                    new_width = width;
                    new_left = anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterX;
                    new_top = newMousePoint.Y - scrollOffset.Height;
                    new_Cursor = Cursors.SizeNS;

                    break;
                // Mixed corner: TopRight grows rightward and upward, so dx is new minus prev and
                // dy is prev minus new. BottomLeft below is the mirror case.
                case TextInputAnchors.TopRight:
                    dx = newMousePoint.X - prevMousePoint.X;
                    dy = prevMousePoint.Y - newMousePoint.Y;

                    new_height = height + dy;
                    new_width = width + dx;
                    new_left = anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterX;
                    new_top = newMousePoint.Y - scrollOffset.Height;

                    new_Cursor = Cursors.SizeNESW;

                    break;
                case TextInputAnchors.CenterLeft:
                    dx = prevMousePoint.X - newMousePoint.X;

                    new_height = height;
                    new_width = width + dx;
                    new_left = newMousePoint.X - scrollOffset.Width;
                    new_top = anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterY;
                    new_Cursor = Cursors.SizeWE;

                    break;
                case TextInputAnchors.BottomLeft:
                    dx = prevMousePoint.X - newMousePoint.X;
                    dy = newMousePoint.Y - prevMousePoint.Y;
                    new_height = height + dy;
                    new_width = width + dx;
                    new_left = newMousePoint.X - scrollOffset.Width;
                    new_top = anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterY;

                    new_Cursor = Cursors.SizeNESW;

                    break;
                case TextInputAnchors.BottomMiddle:
                    dy = newMousePoint.Y - prevMousePoint.Y;

                    new_height = height + dy;
                    new_width = width;
                    new_left = anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterX;
                    new_top = anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterY;

                    new_Cursor = Cursors.SizeNS;

                    break;
                // Keeps the top-left corner fixed. Moving from (200,100) to (210,95) on a 100x40
                // box gives 110x35.
                case TextInputAnchors.BottomRight:
                    dx = newMousePoint.X - prevMousePoint.X;
                    dy = newMousePoint.Y - prevMousePoint.Y;

                    new_height = height + dy;
                    new_width = width + dx;
                    new_left = anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterX;
                    new_top = anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterY;

                    new_Cursor = Cursors.SizeNWSE;

                    break;
                case TextInputAnchors.CenterRight:
                    dx = newMousePoint.X - prevMousePoint.X;

                    new_height = height;
                    new_width = width + dx;
                    new_left = anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterX;
                    new_top = anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterY;
                    new_Cursor = Cursors.SizeWE;

                    break;
                // None, Inside or any other value: no resize happens, and rc keeps the current
                // bounds.
                default:
                    return new_Cursor;
            }

            // The size is committed before the anchor rebuild below, which reads it back through
            // the Width and Height properties.
            width = new_width;
            height = new_height;

            PointF location = new PointF(new_left, new_top);

            // Reset size and location

            m_TextBox.Left = Convert.ToInt32(new_left);
            // The TextBox takes the new geometry in unscrolled coordinates, the same space
            // SetButtonParameter uses. Paint adds the offset on its next Standard pass.
            m_TextBox.Top = Convert.ToInt32(new_top);
            m_TextBox.Width = Convert.ToInt32(new_width);
            m_TextBox.Height = Convert.ToInt32(new_height);
            
            //Anchors
            Anchor anchor_left_top = new Anchor(location);

            // Same clockwise walk as the sized constructor, restarted from the new top-left so
            // that all eight anchors match the new box.
            anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)] = anchor_left_top.Clone();

            float middleX = Width / 2;
            float middleY = Height / 2;

            anchor_left_top.CenterX += middleX;
            anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopMiddle)] = anchor_left_top.Clone();

            anchor_left_top.CenterX += middleX;
            anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopRight)] = anchor_left_top.Clone();

            anchor_left_top.CenterY += middleY;
            anchors[(int)TextInputAnchorsToInt(TextInputAnchors.CenterRight)] = anchor_left_top.Clone();

            anchor_left_top.CenterY += middleY;
            anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomRight)] = anchor_left_top.Clone();

            anchor_left_top.CenterX -= middleX;
            anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomMiddle)] = anchor_left_top.Clone();

            anchor_left_top.CenterX -= middleX;
            anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomLeft)] = anchor_left_top.Clone();

            anchor_left_top.CenterY -= middleY;
            anchors[(int)TextInputAnchorsToInt(TextInputAnchors.CenterLeft)] = anchor_left_top.Clone();

            // rc becomes the union of the padded bounds before and after the resize, covering both
            // the area left behind and the area newly covered.
            left_button = Math.Min(left_button, m_TextBox.Left - 6);
            top_button = Math.Min(top_button, m_TextBox.Top - 6);
            right_button = Math.Max(right_button, m_TextBox.Left + m_TextBox.Width + 6);
            bottom_button = Math.Max(bottom_button, m_TextBox.Top + m_TextBox.Height + 6);

            rc = new Rectangle(left_button, top_button,
                                     right_button - left_button,
                                     bottom_button - top_button);

            return new_Cursor;
        }

        // IUMLtoXML implementation

        public virtual void SaveTo(XmlTextWriter x, string szStartElementName)
        {
            // Writes a single TextInput element whatever szStartElementName holds; that name is
            // only passed on to the anchor. Colors are written as ARGB integers, border and font
            // style as their enum integer values, and sizes through UTILS.ValueToString. Only the
            // TopLeft anchor is written, and ReadFrom rebuilds the other seven from it and the
            // size.
            int fontstyle = (int)m_TextBox.Font.Style;

            x.WriteStartElement("TextInput", null);

            x.WriteAttributeString("Width", UTILS.ValueToString(width));
            x.WriteAttributeString("Height", UTILS.ValueToString(height));
            // Color.ToArgb packs alpha, red, green and blue into one int, which ReadFrom turns
            // back with Color.FromArgb.
            x.WriteAttributeString("ChartColor", ChartColor.ToArgb().ToString());
            x.WriteAttributeString("Bordered", ((int)Border).ToString());
            x.WriteAttributeString("TxtColor", ForeColor.ToArgb().ToString());
            x.WriteAttributeString("Fontname", m_TextBox.Font.Name);
            x.WriteAttributeString("Fontsize", UTILS.ValueToString(m_TextBox.Font.Size));
            x.WriteAttributeString("Fontstyle", fontstyle.ToString());
            x.WriteAttributeString("Text", Text);

            // Child element holding the corner anchor. ReadFrom looks for this exact name.
            x.WriteStartElement("TopLeft", null);
            
            anchors[0].SaveTo(x, szStartElementName);

            x.WriteEndElement();

            x.WriteEndElement();

            // Flushes the writer once the element is closed so the buffered output reaches the
            // underlying stream.
            x.Flush();
        }

        /// <summary>
        /// Reads the attributes written by SaveTo, in any order. Unknown names are ignored, and
        /// missing ones leave the current value or the defaults below. Width and height are held
        /// back until the TopLeft anchor has been read, because their setters place the other
        /// anchors relative to TopLeft.
        /// </summary>
        public virtual void ReadFrom(XmlTextReader x, string szStartElementName)
        {
            // Attributes
            float tmp_width = 0.0f;
            // Defaults for missing attributes: size 0, font size 10, style 0 (FontStyle.Regular).
            // The null font name means the existing font is kept.
            float tmp_height = 0.0f;
            string tmp_chartfontname = null;
            float tmp_chartfontsize = 10;
            int tmp_chartfontstype = 0;


            while (x.MoveToNextAttribute())
            {
                // Matches the attribute names SaveTo writes. The string switch is case-sensitive.
                switch (x.Name)
                {
                    case "Width":
                        tmp_width = UTILS.ParseForFloat(x.Value);
                        break;
                    case "Height":
                        tmp_height = UTILS.ParseForFloat(x.Value);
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
                        tmp_chartfontname = x.Value;
                        break;
                    case "Fontsize":
                        tmp_chartfontsize = UTILS.ParseForFloat(x.Value);
                        break;
                    case "Fontstyle":
                        tmp_chartfontstype = UTILS.ParseForInt(x.Value);
                        break;
                    case "Text":
                        Text = x.Value;
                        break;
                }
            }
            // A new Font is built only when Fontname was present; Fontsize and Fontstyle alone
            // have no effect.
            if (tmp_chartfontname != null)
            {
                m_TextBox.Font = new Font(tmp_chartfontname, tmp_chartfontsize, (FontStyle)tmp_chartfontstype);
            }

            // Elements

            x.Read();
            // After the attribute loop, Read moves to the first child node. A TopLeft element
            // there is read, and one more Read steps inside it so the anchor parses its content.
            if ((x.NodeType == XmlNodeType.Element) && (x.Name == "TopLeft"))
            {
                x.Read();
                anchors[0].ReadFrom(x, szStartElementName);
            }

            // Skips nodes until an end element is reached, leaving the reader positioned on it.
            while (x.NodeType != XmlNodeType.EndElement)
            {
                x.Read();
            }

            // Width is set first, then Height. The Height setter lays out all anchors again with
            // both final values, so the layout matches the saved size. A missing size arrives here
            // as 0.
            Width = tmp_width;
            Height = tmp_height;


            // Resyncs the TextBox to the loaded corner and size, then attaches the forwarding
            // handlers.
            SetButtonParameter();
            SetEvents();
        }

        /// <summary>
        /// Maps each positional anchor to its array slot, 0 to 7. Any other value, such as None or
        /// Inside, gives -1, so index the anchors array only with the eight positional values.
        /// </summary>
        public static int TextInputAnchorsToInt(TextInputAnchors x)
        {
            switch (x)
            {
                case TextInputAnchors.TopLeft:
                    return 0;
                case TextInputAnchors.TopMiddle:
                    return 1;
                case TextInputAnchors.TopRight:
                    return 2;
                case TextInputAnchors.CenterLeft:
                    return 3;
                case TextInputAnchors.CenterRight:
                    return 4;
                case TextInputAnchors.BottomLeft:
                    return 5;
                case TextInputAnchors.BottomMiddle:
                    return 6;
                case TextInputAnchors.BottomRight:
                    return 7;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Inverse of TextInputAnchorsToInt for 0 to 7; any other integer gives None.
        /// </summary>
        public static TextInputAnchors IntToTextInputAnchors(int x)
        {
            switch (x)
            {
                case 0:
                    return TextInputAnchors.TopLeft;
                case 1:
                    return TextInputAnchors.TopMiddle;
                case 2:
                    return TextInputAnchors.TopRight;
                case 3:
                    return TextInputAnchors.CenterLeft;
                case 4:
                    return TextInputAnchors.CenterRight;
                case 5:
                    return TextInputAnchors.BottomLeft;
                case 6:
                    return TextInputAnchors.BottomMiddle;
                case 7:
                    return TextInputAnchors.BottomRight;

                default:
                    return TextInputAnchors.None;
            }
        }

        // Indexer

        public Anchor this[TextInputAnchors x]
        {
            // Returns Clone() of the named anchor, or null for None.
            get
            {
                if (x == TextInputAnchors.None) return null;
                return anchors[(int)TextInputAnchorsToInt(x)].Clone();
            }

            set
            {
                // Stores a clone of value and ignores None. Only that one slot changes; the other
                // anchors, width, height and the TextBox are left as they are.
                if (x != TextInputAnchors.None) anchors[(int)TextInputAnchorsToInt(x)] = value.Clone();
            }
        }

        // User-adjustable properties

        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES", DisplayNameId = "BACKGROUNDCOLORPROP",
            DescriptionId = "BACKGROUNDCOLORPROPDESCR")]
        [PropertyOrder(0)]
        public Color ChartColor
        {
            // Background, border, font, text colour and text are held only by the TextBox. These
            // properties read and write it directly, keeping no copy in this class.
            get { return m_TextBox.BackColor; }
            set { m_TextBox.BackColor = value; }
        }

        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES", DisplayNameId = "BORDERSTYLEROP",
            DescriptionId = "BORDERSTYLEROPDESCR")]
        [PropertyOrder(1)]
        public BorderStyle Border
        {
            get { return m_TextBox.BorderStyle; }
            set { m_TextBox.BorderStyle = value; }
        }

        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES", DisplayNameId = "FONTPROP",
            DescriptionId = "FONTPROPDESCR")]
        [PropertyOrder(2)]
        public Font ChartFont
        {
            get { return m_TextBox.Font; }
            set { m_TextBox.Font = value; } 
        }

        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES", DisplayNameId = "OBJECT_TXTCOL",
            DescriptionId = "TXTOUT_DESCR_TXTCOL")]
        [PropertyOrder(3)]
        public Color ForeColor
        {
            get { return m_TextBox.ForeColor; }
            set { m_TextBox.ForeColor = value; }
        }

        /// <summary>
        /// Values of zero or less are clamped to 0. TopLeft stays fixed, and the other seven
        /// anchors are recomputed from it using the new width and the current height. Example:
        /// TopLeft (10,20), height 40, width set to 100 gives TopMiddle (60,20), TopRight (110,20),
        /// CenterLeft (10,40), CenterRight (110,40), BottomLeft (10,60), BottomMiddle (60,60) and
        /// BottomRight (110,60). The TextBox is not resized here.
        /// </summary>
        [PropertyOrder(4)]
        [GlobalizedProperty(CategoryId = "Button.OTHERS", DisplayNameId = "OBJECT_WIDTH",
            DescriptionId = "Button_DESCR_WIDTH")]
        public float Width
        {
            get
            {
                return width;
            }
            set
            {
                if (value > 0)
                    width = value;
                else
                    width = 0;

                float x = anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterX;
                float y = anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterY;

                x += width / 2;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopMiddle)].CenterX = x;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopMiddle)].CenterY = y;

                x += width / 2;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopRight)].CenterX = x;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopRight)].CenterY = y;

                // x goes back to the left edge before each new row, while y advances by half the
                // height per row.
                x = anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterX;
                y += height / 2;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.CenterLeft)].CenterX = x;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.CenterLeft)].CenterY = y;

                x += width;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.CenterRight)].CenterX = x;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.CenterRight)].CenterY = y;

                x = anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterX;
                y += height / 2;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomLeft)].CenterX = x;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomLeft)].CenterY = y;

                x += width / 2;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomMiddle)].CenterX = x;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomMiddle)].CenterY = y;

                x += width / 2;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomRight)].CenterX = x;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomRight)].CenterY = y;
            }
        }

        /// <summary>
        /// Uses the same clamp and the same anchor layout as Width, applied after the new height is
        /// stored. Both setters recompute all seven anchors other than TopLeft.
        /// </summary>
        [PropertyOrder(5)]
        [GlobalizedProperty(CategoryId = "Button.OTHERS", DisplayNameId = "OBJECT_HEIGHT",
            DescriptionId = "Button_DESCR_HEIGHT")]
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

                float x = anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterX;
                float y = anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterY;

                x += width / 2;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopMiddle)].CenterX = x;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopMiddle)].CenterY = y;

                x += width / 2;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopRight)].CenterX = x;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopRight)].CenterY = y;

                x = anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterX;
                y += height / 2;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.CenterLeft)].CenterX = x;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.CenterLeft)].CenterY = y;

                x += width;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.CenterRight)].CenterX = x;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.CenterRight)].CenterY = y;

                x = anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterX;
                y += height / 2;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomLeft)].CenterX = x;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomLeft)].CenterY = y;

                x += width / 2;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomMiddle)].CenterX = x;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomMiddle)].CenterY = y;

                x += width / 2;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomRight)].CenterX = x;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomRight)].CenterY = y;
            }
        }

        /// <summary>
        /// The getter rounds TopLeft up with Point.Ceiling, so (10.2, 20.7) reads as (11, 21). The
        /// setter clamps negative X or Y to 0 and writes all eight anchors from the new corner
        /// using the current width and height. The TextBox follows on the next Standard Paint.
        /// </summary>
        [GlobalizedProperty(CategoryId = "SQUARE_OTHERS", DisplayNameId = "OBJECT_LOCATION",
            DescriptionId = "OBJECT_DESCR_LOCATION")]
        [PropertyOrder(6)]
        public Point Location
        {
            get
            {
                return Point.Ceiling(anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].Center);
            }
            set
            {
                float x;
                if (value.X > 0)
                    x = value.X;
                else
                    x = 0;

                float y;
                if (value.Y > 0)
                    y = value.Y;
                else
                    y = 0;

                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterX = x;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.CenterLeft)].CenterX = x;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomLeft)].CenterX = x;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopRight)].CenterX = x + width;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.CenterRight)].CenterX = x + width;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomRight)].CenterX = x + width;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopMiddle)].CenterX = x + width / 2;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomMiddle)].CenterX = x + width / 2;

                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopLeft)].CenterY = y;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.CenterLeft)].CenterY = y + height / 2;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomLeft)].CenterY = y + height;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopRight)].CenterY = y;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.CenterRight)].CenterY = y + height / 2;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomRight)].CenterY = y + height;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.TopMiddle)].CenterY = y;
                anchors[(int)TextInputAnchorsToInt(TextInputAnchors.BottomMiddle)].CenterY = y + height;
            }
        }

        [PropertyOrder(7)]
        [GlobalizedProperty(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "BUTTON_TEXT",
            DescriptionId = "BUTTON_DESCR_TEXT")]
        public string Text
        {
            // Reads and writes TextBox.Text directly; SaveTo writes it as the Text attribute.
            get { return m_TextBox.Text; }
            set { m_TextBox.Text = value; }
        }
        

        // Non-user adjustable properties
        [Browsable(false)]
        public bool Selected
        {
            // Setting this does not repaint; the change shows on the next Paint.
            get { return selected; }
            set { selected = value; }
        }

        [Browsable(false)]
        public TextBox TextInputField
        {
            // Returns the same TextBox instance the element positions in Paint, ChangePosition and
            // ChangeSize.
            get { return m_TextBox; }
        }
    }
}
