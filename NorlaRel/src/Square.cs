/*
 * Models a rectangle on a scrollable drawing surface whose geometry lives in eight Anchor objects
 * at its corners and edge midpoints, plus separate width and height fields. The TopLeft anchor is
 * the reference point: the size setters, the constructors, ChangeSize and ReadFrom rebuild the
 * other seven anchors from it, so TopLeft and the size fields must stay in step with them. An
 * editor drives the shape by calling Paint to draw it, the hit tests (Clicked, AnchorClicked,
 * CheckMouseCoord) to react to the mouse, and ChangePosition or ChangeSize while dragging. The
 * last two return the screen area that needs repainting. SaveTo and ReadFrom persist it as a
 * Square XML element holding attributes, then child elements in a fixed order that ReadFrom
 * expects.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Design;     
using System.Drawing;
using System.Xml;
using TordeVel;
using System.Drawing.Drawing2D;
using System.ComponentModel;

namespace NorlaRel
{
    /// <summary>
    /// The type converter and the PropertyOrder and GlobalizedProperty attributes below decide how
    /// the public properties appear in a property browser. The numbers in PropertyOrder set their
    /// display order.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class Square : IUMLtoXML
    {
        /// <summary>
        /// Every loop over the anchors array uses this bound, so it must match the eight mapped
        /// cases in SquareAnchorsToInt and IntToSquareAnchors.
        /// </summary>
        public const int NUM_USE_CASE_ANCHORS = 8;    //  the number of anchors this class is concerned with

        /// <summary>
        /// The size of the shape in drawing units. The setters clamp it to zero or more, but
        /// ChangeSize writes these fields directly.
        /// </summary>
        protected float width;
        protected float height;
        /// <summary>
        /// When true, Paint also draws the eight anchors, and CheckMouseCoord returns resize
        /// cursors.
        /// </summary>
        protected bool selected;
        protected bool filled;

        /// <summary>
        /// Maps an anchor position to its slot in the anchors array. The order here is the storage
        /// layout: SaveTo and ReadFrom address TopLeft as anchors[0]. Any value outside the eight
        /// positions, such as None or Inside, gives -1.
        /// </summary>
        public static int SquareAnchorsToInt(SquareAnchors x)
        {

            switch (x)
            {
                case SquareAnchors.TopLeft:
                    return 0;
                case SquareAnchors.TopMiddle:
                    return 1;
                case SquareAnchors.TopRight:
                    return 2;
                case SquareAnchors.CenterLeft:
                    return 3;
                case SquareAnchors.CenterRight:
                    return 4;
                case SquareAnchors.BottomLeft:
                    return 5;
                case SquareAnchors.BottomMiddle:
                    return 6;
                case SquareAnchors.BottomRight:
                    return 7;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Inverse of SquareAnchorsToInt, used to turn a loop index back into a position. Any index
        /// outside 0..7 gives None, so callers can treat None as "no anchor".
        /// </summary>
        public static SquareAnchors IntToSquareAnchors(int x)
        {
            switch (x)
            {
                case 0:
                    return SquareAnchors.TopLeft;
                case 1:
                    return SquareAnchors.TopMiddle;
                case 2:
                    return SquareAnchors.TopRight;
                case 3:
                    return SquareAnchors.CenterLeft;
                case 4:
                    return SquareAnchors.CenterRight;
                case 5:
                    return SquareAnchors.BottomLeft;
                case 6:
                    return SquareAnchors.BottomMiddle;
                case 7:
                    return SquareAnchors.BottomRight;
                default:
                    return SquareAnchors.None;
            }
        }

        /// <summary>
        /// Only the eight anchor positions are valid keys, because any other value except None maps
        /// to -1. Asking for None returns null, and assigning to None is ignored. The setter also
        /// stores a clone, so the caller's Anchor stays detached from the shape.
        /// </summary>
        public Anchor this[SquareAnchors x]      //Returns a COPY of the Anchor, so changes wont effect the anchors
        {
            get
            {
                if (x == SquareAnchors.None)
                    return null;

                return anchors[SquareAnchorsToInt(x)].Clone();
            }

            set
            {
                if (x != SquareAnchors.None)
                    anchors[SquareAnchorsToInt(x)] = value.Clone();
            }
        }

        /// <summary>
        /// Order 1 puts Width after Height (order 0) in the property list.
        /// </summary>
        [PropertyOrder(1),
        GlobalizedProperty("SQUARE_OTHERS", "OBJECT_WIDTH", "SQUARE_DESCR_WIDTH")]
        public float Width
        {
            get
            {
                return width;
            }

            set
            {
                // A negative or zero value stores 0, so the derived anchors can collapse onto
                // TopLeft but never cross it.
                if (value > 0)
                    width = value;
                else
                    width = 0;

                //Redo centers of anchors
                float cx;
                float cy;

                // Rebuilds the seven derived anchors from TopLeft, using the new width and the
                // current height. With TopLeft (10,20), width 40 and height 30: TopMiddle (30,20),
                // TopRight (50,20), CenterLeft (10,35), CenterRight (50,35), BottomLeft (10,50),
                // BottomMiddle (30,50), BottomRight (50,50).
                cx = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterX;
                cy = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterY;

                cx += width / 2;
                anchors[SquareAnchorsToInt(SquareAnchors.TopMiddle)].CenterX = cx;
                anchors[SquareAnchorsToInt(SquareAnchors.TopMiddle)].CenterY = cy;

                cx += width / 2;
                anchors[SquareAnchorsToInt(SquareAnchors.TopRight)].CenterX = cx;
                anchors[SquareAnchorsToInt(SquareAnchors.TopRight)].CenterY = cy;

                // Goes back to TopLeft for each row, so a change in one row does not carry into
                // the next.
                cx = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterX;
                cy = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterY;
                cy += height / 2;
                anchors[SquareAnchorsToInt(SquareAnchors.CenterLeft)].CenterX = cx;
                anchors[SquareAnchorsToInt(SquareAnchors.CenterLeft)].CenterY = cy;

                cx += width;
                anchors[SquareAnchorsToInt(SquareAnchors.CenterRight)].CenterX = cx;
                anchors[SquareAnchorsToInt(SquareAnchors.CenterRight)].CenterY = cy;

                cx = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterX;
                cy = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterY;
                cy += height / 2;
                cy += height / 2;
                anchors[SquareAnchorsToInt(SquareAnchors.BottomLeft)].CenterX = cx;
                anchors[SquareAnchorsToInt(SquareAnchors.BottomLeft)].CenterY = cy;

                cx += width / 2;
                anchors[SquareAnchorsToInt(SquareAnchors.BottomMiddle)].CenterX = cx;
                anchors[SquareAnchorsToInt(SquareAnchors.BottomMiddle)].CenterY = cy;

                cx += width / 2;
                anchors[SquareAnchorsToInt(SquareAnchors.BottomRight)].CenterX = cx;
                anchors[SquareAnchorsToInt(SquareAnchors.BottomRight)].CenterY = cy;
            }
        }

        /// <summary>
        /// Same rebuild as the Width setter, here run with the new height. ReadFrom sets Width and
        /// then Height, so this second pass sees both loaded values.
        /// </summary>
        [PropertyOrder(0),
        GlobalizedProperty("SQUARE_OTHERS", "OBJECT_HEIGHT", "SQUARE_DESCR_HEIGHT")]
        public float Height
        {
            get
            {
                return height;
            }

            set
            {
                // Clamps to zero for the same reason as Width.
                if (value > 0)
                    height = value;
                else
                    height = 0;

                //Redo centers of anchors
                float cx;
                float cy;

                // TopLeft itself is never moved here, so the shape grows or shrinks toward the
                // bottom and right.
                cx = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterX;
                cy = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterY;

                cx += width / 2;
                anchors[SquareAnchorsToInt(SquareAnchors.TopMiddle)].CenterX = cx;
                anchors[SquareAnchorsToInt(SquareAnchors.TopMiddle)].CenterY = cy;

                cx += width / 2;
                anchors[SquareAnchorsToInt(SquareAnchors.TopRight)].CenterX = cx;
                anchors[SquareAnchorsToInt(SquareAnchors.TopRight)].CenterY = cy;

                cx = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterX;
                cy = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterY;
                cy += height / 2;
                anchors[SquareAnchorsToInt(SquareAnchors.CenterLeft)].CenterX = cx;
                anchors[SquareAnchorsToInt(SquareAnchors.CenterLeft)].CenterY = cy;

                cx += width;
                anchors[SquareAnchorsToInt(SquareAnchors.CenterRight)].CenterX = cx;
                anchors[SquareAnchorsToInt(SquareAnchors.CenterRight)].CenterY = cy;

                cx = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterX;
                cy = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterY;
                cy += height / 2;
                cy += height / 2;
                anchors[SquareAnchorsToInt(SquareAnchors.BottomLeft)].CenterX = cx;
                anchors[SquareAnchorsToInt(SquareAnchors.BottomLeft)].CenterY = cy;

                cx += width / 2;
                anchors[SquareAnchorsToInt(SquareAnchors.BottomMiddle)].CenterX = cx;
                anchors[SquareAnchorsToInt(SquareAnchors.BottomMiddle)].CenterY = cy;

                cx += width / 2;
                anchors[SquareAnchorsToInt(SquareAnchors.BottomRight)].CenterX = cx;
                anchors[SquareAnchorsToInt(SquareAnchors.BottomRight)].CenterY = cy;
            }
        }
        
        [PropertyOrder(2),
        GlobalizedProperty("SQUARE_OTHERS", "OBJECT_LOCATION", "OBJECT_DESCR_LOCATION")]
        public Point Location
        {
            get
            {
                // Point.Ceiling rounds each coordinate up, so a TopLeft at (10.2, 5.0) reports
                // (11, 5). Setting that value back moves the shape slightly.
                return Point.Ceiling(anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].Center);
            }

            set
            {

                float x;
                float y;

                // Negative coordinates are clamped to 0, so the shape cannot be placed left of or
                // above the origin through this property.
                if (value.X > 0)
                    x = value.X;
                else
                    x = 0;

                if (value.Y > 0)
                    y = value.Y;
                else
                    y = 0;

                // Unlike the size setters, this writes all eight anchors directly from the new
                // origin and the current width and height. For example, x=5, y=8, width 20, height
                // 10 puts the right column at x=25, the middle column at x=15, the center row at
                // y=13 and the bottom row at y=18.
                anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterX = x;
                anchors[SquareAnchorsToInt(SquareAnchors.CenterLeft)].CenterX = x;
                anchors[SquareAnchorsToInt(SquareAnchors.BottomLeft)].CenterX = x;

                anchors[SquareAnchorsToInt(SquareAnchors.TopRight)].CenterX = x + width;
                anchors[SquareAnchorsToInt(SquareAnchors.CenterRight)].CenterX = x + width;

                anchors[SquareAnchorsToInt(SquareAnchors.BottomRight)].CenterX = x + width;
                anchors[SquareAnchorsToInt(SquareAnchors.TopMiddle)].CenterX = x + width / 2;
                anchors[SquareAnchorsToInt(SquareAnchors.BottomMiddle)].CenterX = x + width / 2;

                anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterY = y;
                anchors[SquareAnchorsToInt(SquareAnchors.CenterLeft)].CenterY = y + height / 2;
                anchors[SquareAnchorsToInt(SquareAnchors.BottomLeft)].CenterY = y + height;

                anchors[SquareAnchorsToInt(SquareAnchors.TopRight)].CenterY = y;
                anchors[SquareAnchorsToInt(SquareAnchors.CenterRight)].CenterY = y + height / 2;
                anchors[SquareAnchorsToInt(SquareAnchors.BottomRight)].CenterY = y + height;

                anchors[SquareAnchorsToInt(SquareAnchors.TopMiddle)].CenterY = y;
                anchors[SquareAnchorsToInt(SquareAnchors.BottomMiddle)].CenterY = y + height;
            }
        }

        /// <summary>
        /// Browsable(false) keeps this runtime state out of the property browser.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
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
        /// Only Paint in Standard mode reads this flag, to decide whether to fill with Color.
        /// </summary>
        [PropertyOrder(5),
        GlobalizedProperty("SQUARE_OTHERS", "OBJECT_FILLED", "SQUARE_DESCR_FILLED")]
        public bool Filled
        {
            get
            {
                return filled;
            }

            set
            {
                filled = value;
            }
        }

        [PropertyOrder(6),
        GlobalizedProperty("SQUARE_OTHERS", "OBJECT_FILLCOL", "SQUARE_DESCR_FILLCOL")]
        public Color Color
        {
            get
            {
                return color;
            }

            set
            {
                color = value;
            }
        }


        [PropertyOrder(3),
        GlobalizedProperty("SQUARE_OTHERS", "OBJECT_BORDERED", "SQUARE_DESCR_BORDERED")]
        public bool Bordered
        {
            get
            {
                return bordered;
            }

            set
            {
                bordered = value;
            }
        }

        [PropertyOrder(4),
        GlobalizedProperty("SQUARE_OTHERS", "OBJECT_BRDCOL", "SQUARE_DESCR_BRDCOL")]
        public Color BrdColor
        {
            get
            {
                return brdColor;
            }

            set
            {
                brdColor = value;
            }
        }

        /// <summary>
        /// Text is drawn centred inside the shape when it is neither null nor empty, and is saved
        /// as an XML attribute.
        /// </summary>
        [PropertyOrder(7),
        GlobalizedProperty("SQUARE_OTHERS", "OBJECT_TEXT", "SQUARE_DESCR_TEXT")]
        public String Text
        {
            get
            {
                return text;
            }

            set
            {
                text = value;
            }
        }

        [PropertyOrder(8),
        GlobalizedProperty("SQUARE_OTHERS", "OBJECT_TXTCOL", "SQUARE_DESCR_TXTCOL")]
        public Color TxtColor
        {
            get
            {
                return txtColor;
            }

            set
            {
                txtColor = value;
            }
        }

        [PropertyOrder(9),
        GlobalizedProperty("SQUARE_OTHERS", "OBJECT_TXTFNT", "OBJECT_DESCR_TXTFNT")]
        public Font TxtFont
        {
            get
            {
                return textFont;
            }

            set
            {
                textFont = value;
            }
        }

        [PropertyOrder(10),
        GlobalizedProperty("SQUARE_OTHERS", "LINE_STYLE", "LINE_DESCR_STYLE")]
        public Linestyle Style
        {
            get
            {
                return m_Linestyle;
            }
            set
            {
                m_Linestyle = value;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public SquareAnchors SelectedAnchor
        {
            // Returns the first selected anchor in array order, from TopLeft to BottomRight. None
            // means no anchor is selected.
            get
            {
                for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                {
                    if (anchors[i].Selected)
                        return IntToSquareAnchors(i);
                }

                return SquareAnchors.None;
            }
        }

        [PropertyOrder(11),
        GlobalizedProperty("SQUARE_OPTIONS", "SQUARE_ITEM", "SQUARE_DESCR_ITEM")]
        public Itemparam ItemParam 
        { 
            get 
            {
                return m_Itemparam;
            } 
            // Stores a clone, so later edits to the passed object do not reach the shape.
            set 
            {
                m_Itemparam = value.Clone();
            } 
        }

        [PropertyOrder(12),
        GlobalizedProperty("SQUARE_OPTIONS", "SQUARE_ACTION", "SQUARE_DESCR_ACTION")]
        public Actionparam Action
        {
            get
            {
                return m_Actionparam;
            }
            // Stores a clone as well. CheckMouseCoordForAction reads ElemFunction from this
            // object.
            set
            {
                m_Actionparam = value.Clone();
            }
        }

        /// <summary>
        /// Builds a new Region on each call, and the caller owns it. Width comes from the TopRight
        /// X and height from the BottomRight Y, both measured from TopLeft, in unscrolled drawing
        /// coordinates.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public Region DrawRegion
        {
            get
            {
                float cornerX = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterX;
                float cornerY = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterY;
                float xMaxY = anchors[SquareAnchorsToInt(SquareAnchors.TopRight)].CenterX;
                float yMaxX = anchors[SquareAnchorsToInt(SquareAnchors.BottomRight)].CenterY;

                RectangleF temprect = new RectangleF(cornerX, cornerY, xMaxY - cornerX, yMaxX - cornerY);
                Region temp = new Region(temprect);

                return temp;
            }
        }
        /// <summary>
        /// Each shape starts with its own parameter objects, which SaveTo and ReadFrom write and
        /// read as child elements.
        /// </summary>
        Itemparam m_Itemparam = new Itemparam();
        Actionparam m_Actionparam = new Actionparam();
        Linestyle m_Linestyle = new Linestyle();
        /// <summary>
        /// Public and also reachable through TxtFont. ReadFrom replaces it only when a Fontname
        /// attribute is present.
        /// </summary>
        public Font textFont = new Font("Arial", 10.0f);

        /// <summary>
        /// Width and height stay 0 here, so all eight fresh anchors describe an empty shape until
        /// Location and the size properties are set.
        /// </summary>
        public Square()
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                anchors[i] = new Anchor();
        }
        
        /// <summary>
        /// Indexed by SquareAnchorsToInt. Each element is a separate Anchor, so a move writes to
        /// all eight.
        /// </summary>
        protected Anchor[] anchors = new Anchor[NUM_USE_CASE_ANCHORS];
        protected Color color = Color.Black;
        protected bool bordered = true;
        protected Color brdColor = Color.Black;
        protected String text = "";
        protected Color txtColor = Color.Black;

        /// <summary>
        /// Steps one temporary anchor clockwise around the rectangle, adding or subtracting half a
        /// side each time. A clone is stored at each stop so no two slots share an object. With
        /// TopLeft (0,0), width 10 and height 6, the stops are (5,0), (10,0), (10,3), (10,6),
        /// (5,6), (0,6), (0,3). The sizes are not clamped here, unlike the property setters.
        /// </summary>
        public Square(PointF inTL, float inW, float inH)
        {
            width = inW;
            height = inH;

            Anchor tempanchor = new Anchor(inTL);
            anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)] = tempanchor.Clone();

            float xmod = width / 2;
            float ymod = height / 2;

            tempanchor.CenterX += xmod;
            anchors[SquareAnchorsToInt(SquareAnchors.TopMiddle)] = tempanchor.Clone();

            tempanchor.CenterX += xmod;
            anchors[SquareAnchorsToInt(SquareAnchors.TopRight)] = tempanchor.Clone();

            tempanchor.CenterY += ymod;
            anchors[SquareAnchorsToInt(SquareAnchors.CenterRight)] = tempanchor.Clone();

            tempanchor.CenterY += ymod;
            anchors[SquareAnchorsToInt(SquareAnchors.BottomRight)] = tempanchor.Clone();

            tempanchor.CenterX -= xmod;
            anchors[SquareAnchorsToInt(SquareAnchors.BottomMiddle)] = tempanchor.Clone();

            tempanchor.CenterX -= xmod;
            anchors[SquareAnchorsToInt(SquareAnchors.BottomLeft)] = tempanchor.Clone();

            tempanchor.CenterY -= ymod;
            anchors[SquareAnchorsToInt(SquareAnchors.CenterLeft)] = tempanchor.Clone();
        }

        /// <summary>
        /// Deep-copies the anchors and the parameter objects, but shares the Font instance.
        /// </summary>
        public Square(Square rhs)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                anchors[i] = rhs.anchors[i].Clone();

            width = rhs.width;
            height = rhs.height;
            selected = rhs.selected;
            filled = rhs.filled;
            color = rhs.color;
            bordered = rhs.bordered;
            brdColor = rhs.brdColor;
            text = rhs.text;
            txtColor = rhs.txtColor;

            // Goes through the Action setter, which clones again. The block further down then
            // replaces m_Actionparam with its own copy, or null.
            Action = rhs.Action.Clone();

            Text = rhs.Text;
            TxtFont = rhs.TxtFont;

            // Copies the line style field by field into this shape's own Linestyle instance,
            // rather than sharing rhs's object.
            m_Linestyle.LineLen = rhs.m_Linestyle.LineLen;
            m_Linestyle.SpaceLen = rhs.m_Linestyle.SpaceLen;
            m_Linestyle.Style = rhs.m_Linestyle.Style;
            m_Linestyle.Width = rhs.m_Linestyle.Width;

            // A null source parameter stays null in the copy. The ItemParam and Action setters
            // would not allow that.
            if(rhs.m_Itemparam != null)
                m_Itemparam = rhs.m_Itemparam.Clone();
            else
                m_Itemparam = null;

            if (rhs.m_Actionparam != null)
                m_Actionparam = rhs.m_Actionparam.Clone();
            else
                m_Actionparam = null;
        }

        public Square Clone()
        {
            Square temp = new Square(this);

            return temp;
        }

        /// <summary>
        /// The drawing position is TopLeft plus scrollOffset, and the size comes from the width and
        /// height fields rather than from the anchors. Standard mode draws, in order: the fill, the
        /// border, the anchors when selected, then the centred text, so the text sits on top.
        /// Outline mode draws only a dashed blue frame. Any other mode draws nothing.
        /// </summary>
        public virtual void Paint(Graphics g, Rectangle clipRectangle, Size scrollOffset, int MAX_DRAW_WIDTH, int MAX_DRAW_HEIGHT, PaintMode pm)
        {
            // Drawing goes ahead if either sum is under its limit. The clip rectangle's Top is
            // paired with the width limit and its Left with the height limit.
            if (clipRectangle.Top + scrollOffset.Width < MAX_DRAW_WIDTH || clipRectangle.Left + scrollOffset.Height < MAX_DRAW_HEIGHT)
            {
                //Determine paint location
                float Left;
                float Top;

                Left = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterX + scrollOffset.Width; ;
                Top = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterY + scrollOffset.Height;

                Pen pen;
                Brush b;
                
                switch (pm)
                {
                    case PaintMode.Standard:
                        if (filled)
                        {
                            b = new SolidBrush(color);
                            g.FillRectangle(b, Left, Top, width, height);
                        }
                        if (bordered)
                        {
                            pen = new Pen(brdColor);
                            pen.Width = m_Linestyle.Width;
                            pen.DashStyle = m_Linestyle.Style;

                            // A Custom dash style needs an explicit pattern, built here from the
                            // line and gap lengths of the line style.
                            if (pen.DashStyle == DashStyle.Custom)
                            {
                                float[] dashValues = { m_Linestyle.LineLen, m_Linestyle.SpaceLen };
                                pen.DashPattern = dashValues;
                            }
                            g.DrawRectangle(pen, Left, Top, width, height);
                        }
                        if (selected)
                        {
                            // Each anchor gets the same clip, offset and mode, and applies the
                            // scroll offset itself.
                            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                                anchors[i].Paint(g, clipRectangle, scrollOffset, MAX_DRAW_WIDTH, MAX_DRAW_HEIGHT, pm);
                        }

                        if (!string.IsNullOrEmpty(text))
                        {
                            //Figure out text paint location
                            SizeF size = g.MeasureString(text, textFont);

                            // Centres the measured text in the rectangle. With Left 10, Top 20,
                            // width 100, height 40 and text measuring 30 by 12, the text starts at
                            // (10+50-15, 20+20-6) = (45, 34).
                            PointF txtLoc = new PointF(Left, Top);
                            txtLoc.X += width / 2;
                            txtLoc.Y += height / 2;
                            txtLoc.X -= size.Width / 2;
                            txtLoc.Y -= size.Height / 2;

                            g.DrawString(text, textFont, new SolidBrush(txtColor), txtLoc);
                        }

                        break;
                    case PaintMode.Outline:
                        // A fixed 2-pixel blue pen with a 5-on, 2-off dash, regardless of the
                        // shape's own line style.
                        pen = new Pen(Color.Blue, 2);
                        pen.DashPattern = new float[] { 5, 2 };
                        g.DrawRectangle(pen, Left, Top, width, height);
                        break;

                }
            }
        }

        /// <summary>
        /// The point is in screen coordinates, so the scroll offset is added to the model TopLeft.
        /// All four edges count as inside: with TopLeft (10,10), size 20 by 20 and no scroll, both
        /// (10,10) and (30,30) hit.
        /// </summary>
        public bool Clicked(PointF cp, Size scrollOffset)
        {
            RectangleF rect = new RectangleF(anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].Center + scrollOffset, new SizeF(width, height));
            if (cp.X >= rect.Left && cp.X <= rect.Left + rect.Width && cp.Y >= rect.Top && cp.Y <= rect.Top + rect.Height)
                return true;

            return false;
        }

        /// <summary>
        /// Delegates to each anchor's own hit test and stops at the first hit.
        /// </summary>
        public bool ClickedAnchor(PointF cp, Size scrollOffset)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                if (anchors[i].Clicked(cp, scrollOffset))
                    return true;

            return false;
        }

        /// <summary>
        /// Anchor handles win over the body, so a click on a handle that overlaps the shape reports
        /// that anchor. Otherwise Inside is returned for points within the edges (inclusive), taken
        /// from the BottomLeft and BottomRight X and the TopLeft and BottomLeft Y, each shifted by
        /// the scroll offset.
        /// </summary>
        public SquareAnchors AnchorClicked(PointF cp, Size scrollOffset)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                if (anchors[i].Clicked(cp, scrollOffset))
                    return IntToSquareAnchors(i);

            if (cp.X >= anchors[SquareAnchorsToInt(SquareAnchors.BottomLeft)].CenterX + scrollOffset.Width &&
                        cp.X <= anchors[SquareAnchorsToInt(SquareAnchors.BottomRight)].CenterX + scrollOffset.Width &&
                        cp.Y >= anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterY + scrollOffset.Height &&
                        cp.Y <= anchors[SquareAnchorsToInt(SquareAnchors.BottomLeft)].CenterY + scrollOffset.Height)
                return SquareAnchors.Inside;


            return SquareAnchors.None;
        }

        /// <summary>
        /// An unselected shape leaves the cursor unchanged. Otherwise each handle maps to the
        /// matching resize cursor, the body to the move cursor, and anything else keeps the current
        /// cursor.
        /// </summary>
        public Cursor CheckMouseCoord(PointF cp, Size scrollOffset, Cursor Current)
        {
            if (!selected)
                return Current;

            // The bottom handles are tested before the top ones. On a shape so small that handles
            // overlap, the bottom handle's cursor wins.
            if (anchors[SquareAnchorsToInt(SquareAnchors.BottomLeft)].Clicked(cp, scrollOffset))
                return Cursors.SizeNESW;

            if (anchors[SquareAnchorsToInt(SquareAnchors.BottomMiddle)].Clicked(cp, scrollOffset))
                return Cursors.SizeNS;

            if (anchors[SquareAnchorsToInt(SquareAnchors.BottomRight)].Clicked(cp, scrollOffset))
                return Cursors.SizeNWSE;

            if (anchors[SquareAnchorsToInt(SquareAnchors.CenterLeft)].Clicked(cp, scrollOffset))
                return Cursors.SizeWE;

            if (anchors[SquareAnchorsToInt(SquareAnchors.CenterRight)].Clicked(cp, scrollOffset))
                return Cursors.SizeWE;

            if (anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].Clicked(cp, scrollOffset))
                return Cursors.SizeNWSE;

            if (anchors[SquareAnchorsToInt(SquareAnchors.TopMiddle)].Clicked(cp, scrollOffset))
                return Cursors.SizeNS;

            if (anchors[SquareAnchorsToInt(SquareAnchors.TopRight)].Clicked(cp, scrollOffset))
                return Cursors.SizeNESW;

            if (cp.X >= anchors[SquareAnchorsToInt(SquareAnchors.BottomLeft)].CenterX + scrollOffset.Width &&
                        cp.X <= anchors[SquareAnchorsToInt(SquareAnchors.BottomRight)].CenterX + scrollOffset.Width &&
                        cp.Y >= anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterY + scrollOffset.Height &&
                        cp.Y <= anchors[SquareAnchorsToInt(SquareAnchors.BottomLeft)].CenterY + scrollOffset.Height)
                return Cursors.SizeAll;

            return Current;
        }

        /// <summary>
        /// Moves every anchor by the mouse delta and returns the repaint rectangle. That rectangle
        /// is the union of the anchor boxes before and after the move, each padded by 6 units
        /// around the anchor centre. Moving a shape from TopLeft (10,10) with size 20 by 20 by
        /// (+5,0) gives x 4..41 and y 4..36, so the result is (4,4,37,32). The width and height
        /// fields do not change.
        /// </summary>
        public Rectangle ChangePosition(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset)
        {
            int minX = int.MaxValue;
            int minY = int.MaxValue;
            int maxX = int.MinValue;
            int maxY = int.MinValue;

            float modX = newMousePoint.X - prevMousePoint.X;
            float modY = newMousePoint.Y - prevMousePoint.Y;

            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                // The casts to int truncate toward zero before comparing, so the padding can be
                // off by a fraction near the edges.
                minX = (int)Math.Min((int)(anchors[i].CenterX - 6), minX);
                maxX = (int)Math.Max((int)(anchors[i].CenterX + 6), maxX);
                minY = (int)Math.Min((int)(anchors[i].CenterY - 6), minY);
                maxY = (int)Math.Max((int)(anchors[i].CenterY + 6), maxY);
            }

            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                anchors[i].CenterX += modX;
                anchors[i].CenterY += modY;
            }

            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                minX = (int)Math.Min((int)(anchors[i].CenterX - 6), minX);
                maxX = (int)Math.Max((int)(anchors[i].CenterX + 6), maxX);
                minY = (int)Math.Min((int)(anchors[i].CenterY - 6), minY);
                maxY = (int)Math.Max((int)(anchors[i].CenterY + 6), maxY);
            }

            return new Rectangle(minX, minY, maxX - minX, maxY - minY);
        }

        /// <summary>
        /// Resizes by dragging the given handle. rc first receives the padded bounds before the
        /// change and is then widened to include the new bounds. The returned cursor matches the
        /// handle. A non-handle value, such as None or Inside, returns the default cursor and
        /// leaves the shape and the before-only rc unchanged.
        /// </summary>
        public Cursor ChangeSize(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset, SquareAnchors selectedAnchor, ref Rectangle rc)
        {
            float modX = newMousePoint.X - prevMousePoint.X;
            float modY = newMousePoint.Y - prevMousePoint.Y;

            float tH = 0;
            float tW = 0;
            float XShift = 0;
            float YShift = 0;
            Cursor c = Cursors.Default;

            int minX = int.MaxValue, minY = int.MaxValue;
            int maxX = int.MinValue, maxY = int.MinValue;
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                minX = (int)Math.Min((int)(anchors[i].CenterX - 6), minX);
                maxX = (int)Math.Max((int)(anchors[i].CenterX + 6), maxX);
                minY = (int)Math.Min((int)(anchors[i].CenterY - 6), minY);
                maxY = (int)Math.Max((int)(anchors[i].CenterY + 6), maxY);
            }
            rc = new Rectangle(minX, minY, maxX - minX, maxY - minY);

            // Handles on the left or top grow the shape as the mouse moves left or up, so their
            // delta is prev minus new, and they move the origin to the mouse point (screen minus
            // scroll). Handles on the right or bottom use new minus prev and keep the TopLeft
            // coordinate on that axis. For example, dragging TopLeft from (50,50) to (45,40) with
            // no scroll turns width 100 and height 60 into 105 and 70, with the origin at (45,40).
            switch (selectedAnchor)
            {
                case SquareAnchors.TopLeft:
                    modX = prevMousePoint.X - newMousePoint.X;
                    modY = prevMousePoint.Y - newMousePoint.Y;

                    tH = height + (modY);
                    tW = width + (modX);
                    XShift = newMousePoint.X - scrollOffset.Width;
                    YShift = newMousePoint.Y - scrollOffset.Height;
                    c = Cursors.SizeNWSE;

                    break;

                case SquareAnchors.TopMiddle:
                    modY = prevMousePoint.Y - newMousePoint.Y;

                    tH = height + (modY);
                    tW = width;
                    XShift = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterX;
                    YShift = newMousePoint.Y - scrollOffset.Height;
                    c = Cursors.SizeNS;
                    break;

                case SquareAnchors.TopRight:
                    modX = newMousePoint.X - prevMousePoint.X;
                    modY = prevMousePoint.Y - newMousePoint.Y;

                    tH = height + (modY);
                    tW = width + (modX);
                    XShift = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterX;
                    YShift = newMousePoint.Y - scrollOffset.Height;
                    c = Cursors.SizeNESW;
                    break;

                case SquareAnchors.CenterLeft:
                    modX = prevMousePoint.X - newMousePoint.X;
                    modY = 0;

                    tH = height;
                    tW = width + (modX);
                    XShift = newMousePoint.X - scrollOffset.Width;
                    YShift = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterY;
                    c = Cursors.SizeWE;
                    break;

                case SquareAnchors.BottomLeft:
                    modX = prevMousePoint.X - newMousePoint.X;
                    modY = newMousePoint.Y - prevMousePoint.Y;

                    tH = height + (modY);
                    tW = width + (modX);
                    XShift = newMousePoint.X - scrollOffset.Width;
                    YShift = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterY;
                    c = Cursors.SizeNESW;

                    break;

                case SquareAnchors.BottomMiddle:
                    modY = newMousePoint.Y - prevMousePoint.Y;

                    tH = height + (modY);
                    tW = width;
                    XShift = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterX;
                    YShift = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterY;
                    c = Cursors.SizeNS;

                    break;

                case SquareAnchors.BottomRight:
                    modX = newMousePoint.X - prevMousePoint.X;
                    modY = newMousePoint.Y - prevMousePoint.Y;

                    tH = height + (modY);
                    tW = width + (modX);
                    XShift = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterX;
                    YShift = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterY;
                    c = Cursors.SizeNWSE;

                    break;

                case SquareAnchors.CenterRight:
                    modX = newMousePoint.X - prevMousePoint.X;
                    modY = 0;

                    tH = height;
                    tW = width + (modX);
                    XShift = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterX;
                    YShift = anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterY;
                    c = Cursors.SizeWE;

                    break;

                default:
                    return c;
            }

            // Writing the fields directly skips the zero clamp in the Width and Height setters.
            width = tW;
            height = tH;

            PointF shift = new PointF(XShift, YShift);
            Anchor tempanchor = new Anchor(shift);
            // Rebuilds all eight anchors clockwise from the new origin, as the positional
            // constructor does, with a clone at each stop.
            anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)] = tempanchor.Clone();

            float xmod = width / 2;
            float ymod = height / 2;

            tempanchor.CenterX += xmod;
            anchors[SquareAnchorsToInt(SquareAnchors.TopMiddle)] = tempanchor.Clone();

            tempanchor.CenterX += xmod;
            anchors[SquareAnchorsToInt(SquareAnchors.TopRight)] = tempanchor.Clone();

            tempanchor.CenterY += ymod;
            anchors[SquareAnchorsToInt(SquareAnchors.CenterRight)] = tempanchor.Clone();

            tempanchor.CenterY += ymod;
            anchors[SquareAnchorsToInt(SquareAnchors.BottomRight)] = tempanchor.Clone();

            tempanchor.CenterX -= xmod;
            anchors[SquareAnchorsToInt(SquareAnchors.BottomMiddle)] = tempanchor.Clone();

            tempanchor.CenterX -= xmod;
            anchors[SquareAnchorsToInt(SquareAnchors.BottomLeft)] = tempanchor.Clone();

            tempanchor.CenterY -= ymod;
            anchors[SquareAnchorsToInt(SquareAnchors.CenterLeft)] = tempanchor.Clone();

            // Keeps the minima and maxima from before the change, so rc covers both the old and
            // the new outline.
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                minX = (int)Math.Min((int)(anchors[i].CenterX - 6), minX);
                maxX = (int)Math.Max((int)(anchors[i].CenterX + 6), maxX);
                minY = (int)Math.Min((int)(anchors[i].CenterY - 6), minY);
                maxY = (int)Math.Max((int)(anchors[i].CenterY + 6), maxY);
            }

            rc = new Rectangle(minX, minY, maxX - minX, maxY - minY);

            return c;
        }

        /// <summary>
        /// Returns the function configured in Action when the point lies inside the shape (edges
        /// inclusive, scroll offset applied), and None otherwise. The anchor handles are not
        /// considered.
        /// </summary>
        public ElementFunction CheckMouseCoordForAction(PointF cp, Size scrollOffset)
        {
            ElementFunction f = ElementFunction.None;
            if (cp.X >= anchors[SquareAnchorsToInt(SquareAnchors.BottomLeft)].CenterX + scrollOffset.Width &&
                        cp.X <= anchors[SquareAnchorsToInt(SquareAnchors.BottomRight)].CenterX + scrollOffset.Width &&
                        cp.Y >= anchors[SquareAnchorsToInt(SquareAnchors.TopLeft)].CenterY + scrollOffset.Height &&
                        cp.Y <= anchors[SquareAnchorsToInt(SquareAnchors.BottomLeft)].CenterY + scrollOffset.Height)
                f = Action.ElemFunction;

            return f;
        }

        /// <summary>
        /// The element name is always "Square". szStartElementName is only passed on to the child
        /// writers. Colours are written as signed ARGB integers and the font style as its integer
        /// flag value. Only the TopLeft anchor is saved, because ReadFrom derives the rest from it
        /// and the size. The children are written in the order Linestyle, Itemparam, Actionparam,
        /// TopLeft, which ReadFrom depends on.
        /// </summary>
        public virtual void SaveTo(XmlTextWriter x, string szStartElementName)
        {
            x.WriteStartElement("Square");

            x.WriteAttributeString("Width", UTILS.ValueToString(width));
            x.WriteAttributeString("Height", UTILS.ValueToString(height));
            x.WriteAttributeString("Filled", filled.ToString());
            x.WriteAttributeString("Color", color.ToArgb().ToString());
            x.WriteAttributeString("Bordered", bordered.ToString());
            x.WriteAttributeString("BrdColor", brdColor.ToArgb().ToString());
            x.WriteAttributeString("Text", text);
            x.WriteAttributeString("TxtColor", txtColor.ToArgb().ToString());
            x.WriteAttributeString("Fontname", textFont.Name);
            x.WriteAttributeString("Fontsize", UTILS.ValueToString(textFont.Size));
            int ifntstyle = (int)textFont.Style;
            x.WriteAttributeString("Fontstyle", ifntstyle.ToString());

            m_Linestyle.SaveTo(x, szStartElementName);

            m_Itemparam.SaveTo(x, szStartElementName);

            m_Actionparam.SaveTo(x, szStartElementName);
            
            // Wraps the anchor in a TopLeft element so ReadFrom can recognise it by name.
            // anchors[0] is TopLeft under SquareAnchorsToInt.
            x.WriteStartElement("TopLeft");
            anchors[0].SaveTo(x, szStartElementName);
            x.WriteEndElement();

            x.WriteEndElement();
            x.Flush();
        }

        /// <summary>
        /// Expects the reader positioned on the Square element. Attributes are read first and may
        /// be in any order; unknown ones are ignored. Width and Height are held in locals and
        /// applied at the end, after the TopLeft anchor is loaded, so the setters rebuild the other
        /// anchors from the loaded origin.
        /// </summary>
        public virtual void ReadFrom(XmlTextReader x, string szStartElementName)
        {
            float tmpWidth = 0;
            float tmpHeight = 0;
            // If no Fontname attribute is present, the existing font is kept. If only the size or
            // style is missing, the font gets size 10 or style 0 (regular).
            string txtFntName = null;
            float txtFnfSize = 10;
            int intstyle = 0;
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

                    case "Filled":
                        // bool.ToString() gives "True", which is what SaveTo writes. The
                        // comparison is exact, so any other spelling reads as false.
                        filled = (x.Value == true.ToString());
                        break;

                    case "Color":
                        color = Color.FromArgb(UTILS.ParseForInt(x.Value));
                        break;

                    case "Bordered":
                        bordered = (x.Value == true.ToString());
                        break;

                    case "BrdColor":
                        brdColor = Color.FromArgb(UTILS.ParseForInt(x.Value));
                        break;

                    case "Text":
                        text = x.Value;
                        break;

                    case "TxtColor":
                        txtColor = Color.FromArgb(UTILS.ParseForInt(x.Value));
                        break;

                    case "Fontname":
                        txtFntName = x.Value;
                        break;

                    case "Fontsize":
                        txtFnfSize = UTILS.ParseForFloat(x.Value);
                        break;

                    case "Fontstyle":
                        intstyle = UTILS.ParseForInt(x.Value);
                        break;
                }
            }

            if(txtFntName != null)
                textFont = new Font(txtFntName, txtFnfSize, (FontStyle)intstyle);

            // Each Read advances one node, and a child is read only if that node is an element
            // with the expected name. The children must therefore appear in SaveTo's order, with
            // nothing between them.
            x.Read();
            if (x.NodeType == XmlNodeType.Element && x.Name == "Linestyle")
                m_Linestyle.ReadFrom(x, szStartElementName);


            x.Read();
            if (x.NodeType == XmlNodeType.Element && x.Name == "Itemparam")
                m_Itemparam.ReadFrom(x, szStartElementName);

            x.Read();
            if (x.NodeType == XmlNodeType.Element && x.Name == "Actionparam")
                m_Actionparam.ReadFrom(x, szStartElementName);

            x.Read();
            if(x.NodeType == XmlNodeType.Element && x.Name =="TopLeft")
            {
                // Steps past the TopLeft wrapper element so the anchor reader starts on the node
                // inside it.
                x.Read();
                anchors[0].ReadFrom(x, szStartElementName);
            }

            // Skips any remaining nodes up to the first end element, so the reader ends on an end
            // tag.
            while (x.NodeType != XmlNodeType.EndElement)
            { x.Read(); }

            // Setting Width and then Height through the properties clamps each to zero or more and
            // recomputes all seven derived anchors from the loaded TopLeft. Only the second pass
            // uses both loaded values.
            Width = tmpWidth;
            Height = tmpHeight;
       }

    }

}
