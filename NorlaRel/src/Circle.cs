/*
 * Models an ellipse on a drawing canvas. Its geometry is held as eight anchor points around its
 * bounding box plus a width and a height, with fill, border, text and line-style settings shown in
 * a property grid. Position and size flow through the anchors: the constructors, Location, Width,
 * Height, ChangePosition and ChangeSize all rewrite them, while Paint, the hit tests and
 * DrawRegion read them back, mostly through the top-left anchor. During mouse handling the hit
 * tests pick a handle or the interior, then ChangeSize or ChangePosition applies the drag and
 * returns the area to repaint. SaveTo and ReadFrom persist the shape as a Circle element that
 * stores only the top-left anchor, and ReadFrom rebuilds the other seven from the loaded width and
 * height.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using TordeVel;
using System.ComponentModel;
using System.Xml;

namespace NorlaRel
{
    /// <summary>
    /// Every geometric member reads the anchors array directly, so all eight slots must hold an
    /// Anchor before anything else runs; all three constructors fill them.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class Circle : IUMLtoXML
    {
        /// <summary>
        /// Count of anchor slots used by the loops over anchors. It must equal the length of the
        /// anchors array and the eight indices CircleAnchorsToInt produces. Paint's handle loop
        /// uses a literal 8 instead.
        /// </summary>
        public const int NUM_USE_CASE_ANCHORS = 8;

        /// <summary>
        /// Per-shape item settings exposed through ItemParam. They are saved and loaded through
        /// their own SaveTo and ReadFrom, in order after the line style.
        /// </summary>
        private Itemparam m_Itemparam = new Itemparam();   // 2017年10月28日 add
        /// <summary>
        /// Per-shape action settings exposed through Action. CheckMouseCoordForAction reports their
        /// ElemFunction when the point is inside the shape, and they are saved and loaded after the
        /// item settings.
        /// </summary>
        private Actionparam m_Actionparam = new Actionparam();    // 2017年11月2日 add
        /// <summary>
        /// Border pen settings used by Paint: Width and Style go straight onto the pen, and LineLen
        /// and SpaceLen form the dash pattern when Style is Custom.
        /// </summary>
        private Linestyle m_Linestyle = new Linestyle();    //2017年11月20日 add

        /// <summary>
        /// The Width and Height setters clamp these to at least 0, but the sized constructor and
        /// ChangeSize assign them as given.
        /// </summary>
        protected float width, height;                             // under AnchorsCenterX+width, AnchorsCenterY+height
        /// <summary>
        /// When true, Paint draws the eight handles and CheckMouseCoord returns resize and move
        /// cursors; otherwise the cursor is left unchanged.
        /// </summary>
        protected bool selected;
        protected bool filled;

        /// <summary>
        /// Maps a handle to its slot in anchors, numbered row by row from the top left with the
        /// center skipped, e.g. CenterRight gives 4. None, Inside or any other value gives -1, and
        /// indexing anchors with -1 throws IndexOutOfRangeException.
        /// </summary>
        public static int CircleAnchorsToInt(CircleAnchors x)
        {
            switch (x)
            {
                case CircleAnchors.TopLeft: return 0;
                case CircleAnchors.TopMiddle: return 1;
                case CircleAnchors.TopRight: return 2;
                case CircleAnchors.CenterLeft: return 3;
                case CircleAnchors.CenterRight: return 4;
                case CircleAnchors.BottomLeft: return 5;
                case CircleAnchors.BottomMiddle: return 6;
                case CircleAnchors.BottomRight: return 7;
            }
            return -1;
        }

        /// <summary>
        /// Inverse of CircleAnchorsToInt for 0 to 7, so 4 gives CenterRight and maps back to 4. Any
        /// other number returns None.
        /// </summary>
        public static CircleAnchors IntToCircleAnchors(int x)
        {
            switch (x)
            {
                case 0://TopLeft
                    {
                        return CircleAnchors.TopLeft;
                    }
                case 1://Top
                    {
                        return CircleAnchors.TopMiddle;
                    }
                case 2://TopRight
                    {
                        return CircleAnchors.TopRight;
                    }
                case 3://Left
                    {
                        return CircleAnchors.CenterLeft;
                    }
                case 4://Right
                    {
                        return CircleAnchors.CenterRight;
                    }
                case 5://BottomLeft
                    {
                        return CircleAnchors.BottomLeft;
                    }
                case 6://Bottom
                    {
                        return CircleAnchors.BottomMiddle;
                    }
                case 7://BottomRight
                    {
                        return CircleAnchors.BottomRight;
                    }
            }

            return CircleAnchors.None;
        }

        /// <summary>
        /// Slots start empty and are filled by the constructors; every member indexes them through
        /// CircleAnchorsToInt or by position 0 to 7.
        /// </summary>
        protected Anchor[] anchors = new Anchor[8];
        protected Color color = Color.Black;
        /// <summary>
        /// With these defaults and filled false, a new circle paints a black border and no fill.
        /// </summary>
        protected bool bordered=true;
        protected Color brdColor = Color.Black;

        /// <summary>
        /// Paint skips empty or null text. SaveTo writes it as the Text attribute.
        /// </summary>
        protected String text="";
        protected Color txtColor = Color.Black;
        #region "Properties"

        /// <summary>
        /// Indexed by handle name. None reads as null and ignores writes. The getter hands out
        /// anchors[i].Clone() and the setter stores value.Clone(), so callers never hold the object
        /// kept in the array.
        /// </summary>
        public Anchor this[CircleAnchors x]
        {
            get
            {
                if (x == CircleAnchors.None)
                {
                    return null;
                }

                return (Anchor)anchors[CircleAnchorsToInt(x)].Clone();
            }
            set
            {
                if (x == CircleAnchors.None)
                {
                    return;
                }

                anchors[CircleAnchorsToInt(x)] = (Anchor)value.Clone();
            }
        }

        /// <summary>
        /// Values at or below 0 become 0. The seven other anchors are then recomputed from the
        /// top-left anchor using the new width and the current height. Example: top-left (10,20),
        /// width 100, height 60 gives TopMiddle (60,20), TopRight (110,20), CenterLeft (10,50),
        /// CenterRight (110,50), BottomLeft (10,80), BottomMiddle (60,80) and BottomRight (110,80).
        /// </summary>
        [PropertyOrder(1), GlobalizedProperty(CategoryId = "CIRCLE_OTHERS", DisplayNameId = "OBJECT_WIDTH", DescriptionId = "CIRCLE_DESCR_WIDTH")]
        public float Width
        {
            get { return width; }
            set
            {
                if (value > 0)
                {
                    width = value;
                }
                else
                {
                    width = 0;
                }

                {
                    // Top row: each step moves half the width right from the top-left anchor,
                    // keeping its y.
                    float cX = anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterX;
                    float cY = anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterY;

                    cX += width / 2;
                    anchors[CircleAnchorsToInt(CircleAnchors.TopMiddle)].CenterX = cX;
                    anchors[CircleAnchorsToInt(CircleAnchors.TopMiddle)].CenterY = cY;
                    cX += width / 2;
                    anchors[CircleAnchorsToInt(CircleAnchors.TopRight)].CenterX = cX;
                    anchors[CircleAnchorsToInt(CircleAnchors.TopRight)].CenterY = cY;

                    // Middle row: x returns to the left edge and y drops half the height;
                    // CenterRight sits a full width across.
                    cX = anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterX;
                    cY += height / 2;
                    anchors[CircleAnchorsToInt(CircleAnchors.CenterLeft)].CenterX = cX;
                    anchors[CircleAnchorsToInt(CircleAnchors.CenterLeft)].CenterY = cY;
                    cX += width;
                    anchors[CircleAnchorsToInt(CircleAnchors.CenterRight)].CenterX = cX;
                    anchors[CircleAnchorsToInt(CircleAnchors.CenterRight)].CenterY = cY;

                    // Bottom row: y drops another half height, then x takes the same two
                    // half-width steps as the top row.
                    cX = anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterX;
                    cY += height / 2;
                    anchors[CircleAnchorsToInt(CircleAnchors.BottomLeft)].CenterX = cX;
                    anchors[CircleAnchorsToInt(CircleAnchors.BottomLeft)].CenterY = cY;
                    cX += width / 2;
                    anchors[CircleAnchorsToInt(CircleAnchors.BottomMiddle)].CenterX = cX;
                    anchors[CircleAnchorsToInt(CircleAnchors.BottomMiddle)].CenterY = cY;
                    cX += width / 2;
                    anchors[CircleAnchorsToInt(CircleAnchors.BottomRight)].CenterX = cX;
                    anchors[CircleAnchorsToInt(CircleAnchors.BottomRight)].CenterY = cY;
                }
            }
        }

        /// <summary>
        /// Same clamp and the same anchor rebuild as Width, here using the new height and the
        /// current width. After both setters have run, all eight anchors match both values.
        /// </summary>
        [PropertyOrder(0), GlobalizedProperty(CategoryId = "CIRCLE_OTHERS", DisplayNameId = "OBJECT_HEIGHT", DescriptionId = "CIRCLE_DESCR_HEIGHT")]
        public float Height
        {
            get { return height; }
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

                {
                    float cX = anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterX;
                    float cY = anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterY;

                    cX += width / 2;
                    anchors[CircleAnchorsToInt(CircleAnchors.TopMiddle)].CenterX = cX;
                    anchors[CircleAnchorsToInt(CircleAnchors.TopMiddle)].CenterY = cY;
                    cX += width / 2;
                    anchors[CircleAnchorsToInt(CircleAnchors.TopRight)].CenterX = cX
                        ; anchors[CircleAnchorsToInt(CircleAnchors.TopRight)].CenterY = cY;

                    cX = anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterX;
                    cY += height / 2;
                    anchors[CircleAnchorsToInt(CircleAnchors.CenterLeft)].CenterX = cX;
                    anchors[CircleAnchorsToInt(CircleAnchors.CenterLeft)].CenterY = cY;
                    cX += width;
                    anchors[CircleAnchorsToInt(CircleAnchors.CenterRight)].CenterX = cX;
                    anchors[CircleAnchorsToInt(CircleAnchors.CenterRight)].CenterY = cY;

                    cX = anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterX;
                    cY += height / 2;
                    anchors[CircleAnchorsToInt(CircleAnchors.BottomLeft)].CenterX = cX;
                    anchors[CircleAnchorsToInt(CircleAnchors.BottomLeft)].CenterY = cY;
                    cX += width / 2;
                    anchors[CircleAnchorsToInt(CircleAnchors.BottomMiddle)].CenterX = cX;
                    anchors[CircleAnchorsToInt(CircleAnchors.BottomMiddle)].CenterY = cY;
                    cX += width / 2;
                    anchors[CircleAnchorsToInt(CircleAnchors.BottomRight)].CenterX = cX;
                    anchors[CircleAnchorsToInt(CircleAnchors.BottomRight)].CenterY = cY;
                }
            }
        }

        [PropertyOrderAttribute(2), GlobalizedPropertyAttribute(CategoryId = "SQUARE_OTHERS", DisplayNameId = "OBJECT_LOCATION", DescriptionId = "OBJECT_DESCR_LOCATION")]
        public Point Location
        {
            get
            {
                // The anchor holds float coordinates; Point.Ceiling rounds each up, so (10.2,
                // 20.7) reads as (11, 21).
                return Point.Ceiling(anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].Center);
            }
            set
            {
                float cX;
                // Negative coordinates are clamped to 0 on each axis separately.
                if (value.X > 0)
                {
                    cX = value.X;
                }
                else
                {
                    cX = 0;
                }

                float cY;
                if (value.Y > 0)
                {
                    cY = value.Y;
                }
                else
                {
                    cY = 0;
                }

                // Writes every anchor's x and y directly from the clamped corner and the current
                // width and height. The shape moves without being resized.
                anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterX = cX;
                anchors[CircleAnchorsToInt(CircleAnchors.CenterLeft)].CenterX = cX;
                anchors[CircleAnchorsToInt(CircleAnchors.BottomLeft)].CenterX = cX;
                anchors[CircleAnchorsToInt(CircleAnchors.TopRight)].CenterX = cX + width;
                anchors[CircleAnchorsToInt(CircleAnchors.CenterRight)].CenterX = cX + width;
                anchors[CircleAnchorsToInt(CircleAnchors.BottomRight)].CenterX = cX + width;
                anchors[CircleAnchorsToInt(CircleAnchors.TopMiddle)].CenterX = cX + width / 2;
                anchors[CircleAnchorsToInt(CircleAnchors.BottomMiddle)].CenterX = cX + width / 2;

                anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterY = cY;
                anchors[CircleAnchorsToInt(CircleAnchors.CenterLeft)].CenterY = cY + height / 2;
                anchors[CircleAnchorsToInt(CircleAnchors.BottomLeft)].CenterY = cY + height;
                anchors[CircleAnchorsToInt(CircleAnchors.TopRight)].CenterY = cY;
                anchors[CircleAnchorsToInt(CircleAnchors.CenterRight)].CenterY = cY + height / 2;
                anchors[CircleAnchorsToInt(CircleAnchors.BottomRight)].CenterY = cY + height;
                anchors[CircleAnchorsToInt(CircleAnchors.TopMiddle)].CenterY = cY;
                anchors[CircleAnchorsToInt(CircleAnchors.BottomMiddle)].CenterY = cY + height;
            }
        }

        /// <summary>
        /// Hidden from the property grid; callers set it to mark the shape as selected.
        /// </summary>
        [Browsable(false)]
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        [PropertyOrder(5), GlobalizedProperty(CategoryId = "CIRCLE_OTHERS", DisplayNameId = "OBJECT_FILLED", DescriptionId = "CIRCLE_DESCR_FILLED")]
        public bool Filled
        {
            get { return filled; }
            set { filled = value; }
        }

        [PropertyOrder(6), GlobalizedProperty(CategoryId = "CIRCLE_OTHERS", DisplayNameId = "OBJECT_FILLCOL", DescriptionId = "CIRCLE_DESCR_FILLCOL")]
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }



        [PropertyOrder(3), GlobalizedProperty(CategoryId = "CIRCLE_OTHERS", DisplayNameId = "OBJECT_BORDERED", DescriptionId = "CIRCLE_DESCR_BORDERED")]
        public bool Bordered
        {
            get { return bordered; }
            set { bordered = value; }
        }

        [PropertyOrder(4), GlobalizedProperty(CategoryId = "CIRCLE_OTHERS", DisplayNameId = "OBJECT_BRDCOL", DescriptionId = "CIRCLE_DESCR_BRDCOL")]
        public Color BrdColor
        {
            get { return brdColor; }
            set { brdColor = value; }
        }

        [PropertyOrder(7), GlobalizedProperty(CategoryId = "CIRCLE_OTHERS", DisplayNameId = "OBJECT_TEXT", DescriptionId = "CIRCLE_DESCR_TEXT")]
        public String Text
        {
            get { return text; }
            set { text = value; }
        }

        [PropertyOrder(8), GlobalizedProperty(CategoryId = "CIRCLE_OTHERS", DisplayNameId = "OBJECT_TXTCOL", DescriptionId = "CIRCLE_DESCR_TXTCOL")]
        public Color TxtColor
        {
            get { return txtColor; }
            set { txtColor = value; }
        }

        /// <summary>
        /// Same object as TxtFont. The copy constructor shares this Font reference with the source,
        /// and ReadFrom replaces it only when a Fontname attribute is present.
        /// </summary>
        public Font textFont = new Font("Arial", 10);

        [PropertyOrder(9), GlobalizedProperty(CategoryId = "CIRCLE_OTHERS", DisplayNameId = "OBJECT_TXTFNT", DescriptionId = "OBJECT_DESCR_TXTFNT")]
        public Font TxtFont
        {
            get { return textFont; }
            set { textFont = value; }
        }

        //2017年11月20日 add
        [PropertyOrder(10), GlobalizedProperty(CategoryId = "CIRCLE_OTHERS", DisplayNameId = "LINE_STYLE", DescriptionId = "LINE_DESCR_STYLE")]
        public Linestyle Style
        {
            get { return m_Linestyle; }
            set { m_Linestyle = value; }
        }


        /// <summary>
        /// Scans slots in index order and reports the first anchor whose Selected flag is set. If
        /// several are set, the lower slot wins, for instance TopLeft over TopMiddle. Returns None
        /// when none is set.
        /// </summary>
        [Browsable(false)]
        public CircleAnchors SelectedAnchor
        {
            get
            {
                for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                {
                    if (anchors[i].Selected)
                    {
                        return IntToCircleAnchors(i);
                    }
                }

                return CircleAnchors.None;
            }
        }

        //2017年10月28日 add
        [GlobalizedProperty(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ITEM", DescriptionId = "SQUARE_DESCR_ITEM")]
        [PropertyOrder(10)]
        public Itemparam ItemParam
        {
            // Returns the stored object itself, so edits made through the getter change this
            // circle, while the setter stores a clone.
            get
            {
                return m_Itemparam;
            }
            set
            {
                m_Itemparam = (Itemparam)value.Clone();
            }
        }

        //2017年11月2日 add
        [GlobalizedProperty(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ACTION", DescriptionId = "SQUARE_DESCR_ACTION")]
        [PropertyOrder(11)]
        public Actionparam Action
        {
            get
            {
                // Returns the stored object itself; edits made through it change this circle,
                // unlike assignments, which are cloned.
                return m_Actionparam;
            }
            set
            {
                m_Actionparam = (Actionparam)value.Clone();
            }
        }

        [Browsable(false)]
        public Region DrawRegion
        {
            // Builds a rectangular Region covering the anchor bounding box, from TopLeft to the x
            // of TopRight and the y of BottomRight. Unlike Paint and the hit tests, no scroll
            // offset is added. A new Region is created on every read.
            get
            {
                // a proper drawing region for Circle
                float dx = anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterX;
                float dy = anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterY;
                float dw = anchors[CircleAnchorsToInt(CircleAnchors.TopRight)].CenterX;
                float dh = anchors[CircleAnchorsToInt(CircleAnchors.BottomRight)].CenterY;

                RectangleF grc = new RectangleF(dx, dy, dw - dx, dh - dy);
                Region drawRgn = new Region(grc);

                return drawRgn;
            }

        }

        #endregion

        /// <summary>
        /// All eight anchors are default Anchor objects and the size is 0. ReadFrom then sets
        /// anchors[0] and the size, which rebuilds the other seven.
        /// </summary>
        public Circle()
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                anchors[i] = new Anchor();
            }
        }

        /// <summary>
        /// Puts the top-left anchor at inTL and walks a temporary anchor clockwise around the
        /// bounding box in half-width and half-height steps, storing a clone at each stop. Example:
        /// inTL (0,0) with 40 by 20 gives TopMiddle (20,0), TopRight (40,0), CenterRight (40,10),
        /// BottomMiddle (20,20), BottomLeft (0,20) and CenterLeft (0,10).
        /// </summary>
        public Circle(PointF inTL, float inW, float inH)
        {
            // 001 - initializeaza width, height
            width = inW; //must be positif
            height = inH;//must be positif

            // 002 - initializeaza 8 anchors
            Anchor tempAnchor = new Anchor(inTL);
            anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)] = (Anchor)tempAnchor.Clone();  // topleft

            float ax = width / 2;
            float ay = height / 2;
            tempAnchor.CenterX += ax;
            anchors[CircleAnchorsToInt(CircleAnchors.TopMiddle)] = (Anchor)tempAnchor.Clone();  // topMiddle

            tempAnchor.CenterX += ax;
            anchors[CircleAnchorsToInt(CircleAnchors.TopRight)] = (Anchor)tempAnchor.Clone();  // topRight

            tempAnchor.CenterY += ay;
            anchors[CircleAnchorsToInt(CircleAnchors.CenterRight)] = (Anchor)tempAnchor.Clone();  // Right

            tempAnchor.CenterY += ay;
            anchors[CircleAnchorsToInt(CircleAnchors.BottomRight)] = (Anchor)tempAnchor.Clone();  // BottomRight
            tempAnchor.CenterX -= ax;
            anchors[CircleAnchorsToInt(CircleAnchors.BottomMiddle)] = (Anchor)tempAnchor.Clone();    // BottomMiddle
            tempAnchor.CenterX -= ax;
            anchors[CircleAnchorsToInt(CircleAnchors.BottomLeft)] = (Anchor)tempAnchor.Clone();  // BottomLeft

            tempAnchor.CenterY -= ay;
            anchors[CircleAnchorsToInt(CircleAnchors.CenterLeft)] = (Anchor)tempAnchor.Clone();  // CenterLeft

        }

        /// <summary>
        /// Anchors and the parameter objects are copied through Clone and the line style field by
        /// field. The Font reference is assigned as is, so both circles share one Font object.
        /// </summary>
        public Circle(Circle rhs)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                this.anchors[i] = (Anchor)rhs.anchors[i].Clone();
            }

            this.width = rhs.width;
            this.height = rhs.height;
            this.selected = rhs.selected;
            this.filled = rhs.filled;
            this.color = rhs.color;
            this.bordered = rhs.bordered;
            this.brdColor = rhs.brdColor;
            this.text = rhs.text;
            this.txtColor = rhs.txtColor;
            // The Action setter clones again. The null-checked branch below then replaces
            // m_Actionparam with a clone of rhs.m_Actionparam.
            this.Action = rhs.Action.Clone();//最初はstring値のコピーしか行っていないため、Clone()を追加 2017年11月8日
            this.Text = rhs.Text;
            this.TxtFont = rhs.TxtFont;
            // Copied into this circle's own Linestyle instance from the field initializer, so the
            // two circles never share it.
            this.m_Linestyle.LineLen = rhs.m_Linestyle.LineLen;
            this.m_Linestyle.SpaceLen  = rhs.m_Linestyle.SpaceLen;
            this.m_Linestyle.Style = rhs.m_Linestyle.Style;
            this.m_Linestyle.Width = rhs.m_Linestyle.Width;

            // A null source value stays null here rather than keeping the fresh instance from the
            // field initializer.
            if (rhs.m_Itemparam != null)
                m_Itemparam = rhs.m_Itemparam.Clone();
            else
                m_Itemparam = null;

            if (rhs.m_Actionparam != null)
                m_Actionparam = rhs.m_Actionparam.Clone();
            else
                m_Actionparam = null;//最初の実装だと、rhs.m_Itemparamが無い場合値のコピーがされないのでelse分を追加して初期化 2017年11月8日
        }

        public Circle Clone()
        {
            return new Circle(this);
        }

        /// <summary>
        /// Draws in canvas coordinates shifted by scrollOffset. Standard mode paints the fill, the
        /// border, the handles when selected and then centered text, in that order, so each later
        /// layer sits on top. Outline mode draws only a blue dashed 2-unit ellipse. Any other
        /// PaintMode draws nothing.
        /// </summary>
        public virtual void Paint(Graphics g, Rectangle clipRectangle, Size scrollOffset, int MAX_DRAW_WIDTH, int MAX_DRAW_HEIGHT, PaintMode pm)
        {
            // Returns early only when both sums reach their limits; either one alone does not stop
            // drawing.
            if (clipRectangle.Top + scrollOffset.Width >= MAX_DRAW_WIDTH && clipRectangle.Left + scrollOffset.Height >= MAX_DRAW_HEIGHT)
                return;

            // The ellipse fills the box whose corner is the top-left anchor plus the scroll
            // offset; anchors themselves are stored without the offset.
            RectangleF drawRect = new RectangleF(anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].Center + scrollOffset, new SizeF(width, height));

            switch (pm)
            {
                case PaintMode.Standard:
                    {
                        if (filled == true)
                        {
                            Brush fiillBrush = new SolidBrush(color);
                            g.FillEllipse(fiillBrush, drawRect);
                        }

                        if (bordered == true)
                        {
                            Pen drawPen = new Pen(brdColor);
                            drawPen.Width = m_Linestyle.Width;//2017年11月20日 add
                            drawPen.DashStyle = m_Linestyle.Style;//2017年11月20日 add
                            // A custom dash uses a two-entry pattern, a LineLen dash then a
                            // SpaceLen gap. GDI+ multiplies the DashPattern entries by the pen
                            // width.
                            if (drawPen.DashStyle == DashStyle.Custom)
                            {
                                float[] pattern = { m_Linestyle.LineLen, m_Linestyle.SpaceLen };
                                drawPen.DashPattern = pattern;//2017年11月20日 add
                            }
                            g.DrawEllipse(drawPen, drawRect);
                        }

                        if (selected == true)
                        {
                            // Each handle paints itself with the same clip, offset, limits and
                            // mode.
                            for (int i = 0; i < 8; i++)
                                anchors[i].Paint(g, clipRectangle, scrollOffset, MAX_DRAW_WIDTH, MAX_DRAW_HEIGHT, pm);
                        }

                        if (!String.IsNullOrEmpty(text))
                        {
                            // Centers the text on the ellipse. Example: box at (10,20), 100 by 60,
                            // text measured 40 by 14 gives location (10+50-20, 20+30-7) = (40,43).
                            SizeF textSz = g.MeasureString(text, textFont);
                            PointF textLoc = new PointF(drawRect.Left, drawRect.Top);
                            textLoc.X += width / 2;
                            textLoc.Y += height / 2;
                            textLoc.X -= textSz.Width / 2;
                            textLoc.Y -= textSz.Height / 2;
                            g.DrawString(text, textFont, new SolidBrush(txtColor), textLoc);
                        }
                    }
                    break;
                case PaintMode.Outline:
                    {
                        {
                            // Outline style is fixed here and ignores the fill, border and
                            // line-style settings.
                            Pen drawPen = new Pen(Color.Blue, 2);
                            drawPen.DashPattern = new float[] { 5, 2 };
                            g.DrawEllipse(drawPen, drawRect.Left, drawRect.Top, drawRect.Width, drawRect.Height);
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Tests the scrolled bounding rectangle with inclusive edges, not the curve. A point in a
        /// corner outside the ellipse still counts, as does a point exactly on an edge.
        /// </summary>
        public bool Clicked(PointF cp, Size scrollOffset)
        {
            RectangleF selRect = new RectangleF(anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].Center + scrollOffset, new SizeF(width, height));

            if (cp.X >= selRect.Left && cp.X <= selRect.Left + selRect.Width
                &&
                cp.Y >= selRect.Top && cp.Y <= selRect.Top + selRect.Height)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True if any handle's own hit test accepts cp; the circle's Selected flag is not
        /// consulted.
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
        /// Handles take priority over the interior: the loop returns the first matching slot in
        /// index order. Only when no handle matches does a point within the scrolled bounding box,
        /// x from BottomLeft to BottomRight and y from TopLeft to BottomLeft, return Inside.
        /// </summary>
        public CircleAnchors AnchorClicked(PointF cp, Size scrollOffset)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                if (anchors[i].Clicked(cp, scrollOffset) == true)
                {
                    return IntToCircleAnchors(i);
                }
            }

            if (cp.X >= anchors[CircleAnchorsToInt(CircleAnchors.BottomLeft)].CenterX + scrollOffset.Width
                    && cp.X <= anchors[CircleAnchorsToInt(CircleAnchors.BottomRight)].CenterX + scrollOffset.Width
                    && cp.Y >= anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterY + scrollOffset.Height
                    && cp.Y <= anchors[CircleAnchorsToInt(CircleAnchors.BottomLeft)].CenterY + scrollOffset.Height)
            {
                return CircleAnchors.Inside;
            }


            return CircleAnchors.None;
        }

        /// <summary>
        /// Unselected circles return Current. Handles are tested in a fixed order and the first hit
        /// decides, which matters when the shape is small enough for handles to overlap. Corner
        /// handles get the diagonal resize cursors, the middle handles straight ones, and the
        /// interior the move cursor.
        /// </summary>
        public Cursor CheckMouseCoord(PointF cp, Size scrollOffset, Cursor Current)
        {
            if (selected == false)
            {
                return Current;
            }

            //8 anchors from Figura ToolBox
            if (anchors[CircleAnchorsToInt(CircleAnchors.BottomLeft)].Clicked(cp, scrollOffset)) return Cursors.SizeNESW;
            if (anchors[CircleAnchorsToInt(CircleAnchors.BottomMiddle)].Clicked(cp, scrollOffset)) return Cursors.SizeNS;
            if (anchors[CircleAnchorsToInt(CircleAnchors.BottomRight)].Clicked(cp, scrollOffset)) return Cursors.SizeNWSE;
            if (anchors[CircleAnchorsToInt(CircleAnchors.CenterLeft)].Clicked(cp, scrollOffset)) return Cursors.SizeWE;
            if (anchors[CircleAnchorsToInt(CircleAnchors.CenterRight)].Clicked(cp, scrollOffset)) return Cursors.SizeWE;
            if (anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].Clicked(cp, scrollOffset)) return Cursors.SizeNWSE;
            if (anchors[CircleAnchorsToInt(CircleAnchors.TopMiddle)].Clicked(cp, scrollOffset)) return Cursors.SizeNS;
            if (anchors[CircleAnchorsToInt(CircleAnchors.TopRight)].Clicked(cp, scrollOffset)) return Cursors.SizeNESW;

            //inside circle
            if (cp.X >= anchors[CircleAnchorsToInt(CircleAnchors.BottomLeft)].CenterX + scrollOffset.Width
                   && cp.X <= anchors[CircleAnchorsToInt(CircleAnchors.BottomRight)].CenterX + scrollOffset.Width
                   && cp.Y >= anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterY + scrollOffset.Height
                   && cp.Y <= anchors[CircleAnchorsToInt(CircleAnchors.BottomLeft)].CenterY + scrollOffset.Height)
                return Cursors.SizeAll;

            return Current;
        }

        /// <summary>
        /// Returns the action's ElemFunction for a point inside the scrolled bounding box and None
        /// elsewhere; handles are not treated specially.
        /// </summary>
        public ElementFunction CheckMouseCoordForAction(PointF cp, Size scrollOffset)//INアクション判定用 2017年11月2日 add
        {
            ElementFunction result = ElementFunction.None;
            if (cp.X >= anchors[CircleAnchorsToInt(CircleAnchors.BottomLeft)].CenterX + scrollOffset.Width
                   && cp.X <= anchors[CircleAnchorsToInt(CircleAnchors.BottomRight)].CenterX + scrollOffset.Width
                   && cp.Y >= anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterY + scrollOffset.Height
                   && cp.Y <= anchors[CircleAnchorsToInt(CircleAnchors.BottomLeft)].CenterY + scrollOffset.Height)
                result = Action.ElemFunction;

            return result;
        }
        /// <summary>
        /// Moves all eight anchors by the mouse delta and returns one rectangle covering both the
        /// old and the new anchor positions, each padded by 6. The caller can therefore repaint a
        /// single area that clears the old shape and shows the new one. Example: anchors spanning x
        /// 10 to 110 moved by +20 give minx 4 and maxx 136. scrollOffset does not enter the result.
        /// </summary>
        public Rectangle ChangePosition(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset)
        {
            int minx = int.MaxValue;
            int miny = int.MaxValue;
            int maxx = int.MinValue;
            int maxy = int.MinValue;

            //compute rect as union of anchors center
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                // Casting to int truncates toward zero, so fractional bounds can shrink by up to
                // one unit.
                minx = (int)Math.Min(minx, anchors[i].CenterX - 6);
                maxx = (int)Math.Max(maxx, anchors[i].CenterX + 6);
                miny = (int)Math.Min(miny, anchors[i].CenterY - 6);
                maxy = (int)Math.Max(maxy, anchors[i].CenterY + 6);
            }

            #region "NEW"

            float xmovingValue = newMousePoint.X - prevMousePoint.X;
            float ymovingValue = newMousePoint.Y - prevMousePoint.Y;

            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                anchors[i].CenterX += xmovingValue;
                anchors[i].CenterY += ymovingValue;
            }

            #endregion

            //compute rect as union of anchors center
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                // minx through maxy are not reset, so this pass widens the pre-move bounds to
                // include the moved anchors.
                minx = (int)Math.Min(minx, anchors[i].CenterX - 6);
                maxx = (int)Math.Max(maxx, anchors[i].CenterX + 6);
                miny = (int)Math.Min(miny, anchors[i].CenterY - 6);
                maxy = (int)Math.Max(maxy, anchors[i].CenterY + 6);
            }

            Rectangle rc = new Rectangle(minx, miny, maxx - minx, maxy - miny);
            return rc;
        }
        /// <summary>
        /// Resizes by dragging selectedAnchor from prevMousePoint to newMousePoint, and returns the
        /// cursor for that handle. rc receives the area to redraw. scrollOffset is taken off the
        /// mouse position where an edge follows it.
        /// </summary>
        public Cursor ChangeSize(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset, CircleAnchors selectedAnchor, ref Rectangle rc)
        {
            // These initial deltas are overwritten in each case. For handles on the top or left
            // the sign is flipped, so dragging outward grows the size on every side.
            float fromMouse_CoordX = newMousePoint.X - prevMousePoint.X;
            float fromMouse_CoordY = newMousePoint.Y - prevMousePoint.Y;
            float newHeight = 0;
            float newWidth = 0;
            float newTopLeft_CoordX = 0;
            float newTopLeft_CoordY = 0;
            Cursor resutCursor = Cursors.Default;

            int minx = int.MaxValue;
            int miny = int.MaxValue;
            int maxx = int.MinValue;
            int maxy = int.MinValue;

            //compute rect as union of anchors center
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                minx = (int)Math.Min(minx, anchors[i].CenterX - 6);
                maxx = (int)Math.Max(maxx, anchors[i].CenterX + 6);
                miny = (int)Math.Min(miny, anchors[i].CenterY - 6);
                maxy = (int)Math.Max(maxy, anchors[i].CenterY + 6);
            }
            // rc is first set to the current bounds, so the default case returns with the pre-drag
            // area.
            rc = new Rectangle(minx, miny, maxx - minx, maxy - miny);
            switch (selectedAnchor)
            {
                    //TopLeft
                case CircleAnchors.TopLeft:
                    {
                        // Example: dragging TopLeft from (50,50) to (40,45) grows the width by 10
                        // and the height by 5. The new corner is the mouse point minus
                        // scrollOffset, since anchors are stored unscrolled.
                        fromMouse_CoordX = prevMousePoint.X - newMousePoint.X;
                        fromMouse_CoordY = prevMousePoint.Y - newMousePoint.Y;
                        newHeight = height + fromMouse_CoordY;
                        newWidth = width + fromMouse_CoordX;
                        newTopLeft_CoordX = newMousePoint.X - scrollOffset.Width;
                        newTopLeft_CoordY = newMousePoint.Y - scrollOffset.Height;
                        resutCursor = Cursors.SizeNWSE;
                    }
                    break;
                    //Top
                case CircleAnchors.TopMiddle:
                    {
                        // Only the height changes; the top edge follows the mouse and the left x
                        // stays.
                        fromMouse_CoordY = prevMousePoint.Y - newMousePoint.Y;
                        newHeight = height + fromMouse_CoordY;
                        newWidth = width;
                        newTopLeft_CoordX = anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterX;
                        newTopLeft_CoordY = newMousePoint.Y - scrollOffset.Height;
                        resutCursor = Cursors.SizeNS;
                    }
                    break;
                    //TopRight
                case CircleAnchors.TopRight:
                    {
                        // The top edge follows the mouse, the width grows by the rightward delta,
                        // and the left x is kept.
                        fromMouse_CoordX = newMousePoint.X - prevMousePoint.X;
                        fromMouse_CoordY = prevMousePoint.Y - newMousePoint.Y;
                        newHeight = height + fromMouse_CoordY;
                        newWidth = width + fromMouse_CoordX;
                        newTopLeft_CoordX = anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterX;
                        newTopLeft_CoordY = newMousePoint.Y - scrollOffset.Height;
                        resutCursor = Cursors.SizeNESW;
                    }
                    break;
                    //Left
                case CircleAnchors.CenterLeft:
                    {
                        // Only the width changes; the left edge follows the mouse and the top y
                        // stays.
                        fromMouse_CoordX = prevMousePoint.X - newMousePoint.X;
                        newHeight = height;
                        newWidth = width + fromMouse_CoordX;
                        newTopLeft_CoordX = newMousePoint.X - scrollOffset.Width;
                        newTopLeft_CoordY = anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterY;
                        resutCursor = Cursors.SizeWE;
                    }
                    break;
                    //BottomLeft
                case CircleAnchors.BottomLeft:
                    {
                        // The left edge follows the mouse, the height grows by the downward delta,
                        // and the top y is kept.
                        fromMouse_CoordX = prevMousePoint.X - newMousePoint.X;
                        fromMouse_CoordY = newMousePoint.Y - prevMousePoint.Y;
                        newHeight = height + fromMouse_CoordY;
                        newWidth = width + fromMouse_CoordX;
                        newTopLeft_CoordX = newMousePoint.X - scrollOffset.Width;
                        newTopLeft_CoordY = anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterY;
                        resutCursor = Cursors.SizeNESW;
                    }
                    break;
                    //Bottom
                case CircleAnchors.BottomMiddle:
                    {
                        // The top-left corner stays, and the height grows by the downward delta.
                        fromMouse_CoordY = newMousePoint.Y - prevMousePoint.Y;
                        newHeight = height + fromMouse_CoordY;
                        newWidth = width;
                        newTopLeft_CoordX = anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterX;
                        newTopLeft_CoordY = anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterY;
                        resutCursor = Cursors.SizeNS;
                    }
                    break;
                    //BottomRight
                case CircleAnchors.BottomRight:
                    {
                        // Example: dragging BottomRight from (100,100) to (110,95) gives width +10
                        // and height -5, with the top-left corner unchanged.
                        fromMouse_CoordX = newMousePoint.X - prevMousePoint.X;
                        fromMouse_CoordY = newMousePoint.Y - prevMousePoint.Y;
                        newHeight = height + fromMouse_CoordY;
                        newWidth = width + fromMouse_CoordX;
                        newTopLeft_CoordX = anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterX;
                        newTopLeft_CoordY = anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterY;
                        resutCursor = Cursors.SizeNWSE;
                    }
                    break;
                    //Right
                case CircleAnchors.CenterRight:
                    {
                        // Only the width changes, by the rightward delta; the corner stays.
                        fromMouse_CoordX = newMousePoint.X - prevMousePoint.X;
                        newHeight = height;
                        newWidth = width + fromMouse_CoordX;
                        newTopLeft_CoordX = anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterX;
                        newTopLeft_CoordY = anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)].CenterY;
                        resutCursor = Cursors.SizeWE;
                    }
                    break;
                // None, Inside or any other value leaves the shape untouched and returns
                // Cursors.Default.
                default:
                    return resutCursor;
            }   // switch

            // The fields are assigned directly, without the clamping in the Width and Height
            // setters. The anchors are then rebuilt with the same clockwise walk as the sized
            // constructor.
            width = newWidth;
            height = newHeight;

            PointF tempTopLeft = new PointF(newTopLeft_CoordX, newTopLeft_CoordY);
            Anchor tempAnchor = new Anchor(tempTopLeft);

            // Each slot gets a new Anchor object, so per-anchor state held by the old objects,
            // such as Selected, is not carried into the new ones.
            anchors[CircleAnchorsToInt(CircleAnchors.TopLeft)] = (Anchor)tempAnchor.Clone();  // topleft
            float ax = width / 2;
            float ay = height / 2;

            tempAnchor.CenterX += ax;
            anchors[CircleAnchorsToInt(CircleAnchors.TopMiddle)] = (Anchor)tempAnchor.Clone();  // topMiddle

            tempAnchor.CenterX += ax;
            anchors[CircleAnchorsToInt(CircleAnchors.TopRight)] = (Anchor)tempAnchor.Clone();  // topRight

            tempAnchor.CenterY += ay;
            anchors[CircleAnchorsToInt(CircleAnchors.CenterRight)] = (Anchor)tempAnchor.Clone();  // Right

            tempAnchor.CenterY += ay;
            anchors[CircleAnchorsToInt(CircleAnchors.BottomRight)] = (Anchor)tempAnchor.Clone();  // BottomRight
            tempAnchor.CenterX -= ax;
            anchors[CircleAnchorsToInt(CircleAnchors.BottomMiddle)] = (Anchor)tempAnchor.Clone();    // BottomMiddle
            tempAnchor.CenterX -= ax;
            anchors[CircleAnchorsToInt(CircleAnchors.BottomLeft)] = (Anchor)tempAnchor.Clone();  // BottomLeft

            tempAnchor.CenterY -= ay;
            anchors[CircleAnchorsToInt(CircleAnchors.CenterLeft)] = (Anchor)tempAnchor.Clone();  // CenterLeft

            //compute rect as union of anchors
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                // The bounds are not reset, so rc ends up covering both the old and the resized
                // anchors, each padded by 6.
                minx = (int)Math.Min(minx, anchors[i].CenterX - 6);
                maxx = (int)Math.Max(maxx, anchors[i].CenterX + 6);
                miny = (int)Math.Min(miny, anchors[i].CenterY - 6);
                maxy = (int)Math.Max(maxy, anchors[i].CenterY + 6);
            }

            rc = new Rectangle(minx, miny, maxx - minx, maxy - miny);
            return resutCursor;
        }

        /// <summary>
        /// Writes one Circle element. Size, colors as signed ARGB integers, text and font go in as
        /// attributes, followed by whatever the Linestyle, Itemparam and Actionparam SaveTo calls
        /// write, and then a TopLeft element holding only anchors[0]. szStartElementName is only
        /// passed on to those calls.
        /// </summary>
        public virtual void SaveTo(XmlTextWriter x, string szStartElementName)
        {
            x.WriteStartElement("Circle");

            // 001 - Start write
            x.WriteAttributeString("Width", UTILS.ValueToString(width));
            // Floats go through UTILS.ValueToString, and ReadFrom reads them back with
            // UTILS.ParseForFloat.
            x.WriteAttributeString("Height", UTILS.ValueToString(height));
            x.WriteAttributeString("Filled", filled.ToString());
            x.WriteAttributeString("Color", color.ToArgb().ToString());
            x.WriteAttributeString("Bordered", bordered.ToString());
            x.WriteAttributeString("BrdColor", brdColor.ToArgb().ToString());
            x.WriteAttributeString("Text", text);
            x.WriteAttributeString("TxtColor", txtColor.ToArgb().ToString());
            x.WriteAttributeString("Fontname", textFont.Name);
            x.WriteAttributeString("Fontsize", UTILS.ValueToString(textFont.Size));
            // The FontStyle flags are stored as an integer, e.g. Bold | Italic is written as 3.
            x.WriteAttributeString("Fontstyle", ((int)textFont.Style).ToString());

            m_Linestyle.SaveTo(x, szStartElementName);  //2017年11月20日 add
            m_Itemparam.SaveTo(x, szStartElementName);    //2017年10月28日 add
            m_Actionparam.SaveTo(x, szStartElementName);    //2017年11月2日 add

            x.WriteStartElement("TopLeft");
            anchors[0].SaveTo(x, szStartElementName); //TopLeft = Center

            // 002 - END write
            x.WriteEndElement();
            // This second WriteEndElement closes Circle, the previous one having closed TopLeft.
            // Flush then pushes the writer's buffer out.
            x.WriteEndElement();
            x.Flush();
        }

        /// <summary>
        /// Expects the reader on a Circle element laid out as SaveTo writes it. Attributes are read
        /// first, then four children in the fixed order Linestyle, Itemparam, Actionparam and
        /// TopLeft, each reached by a single Read. The reader then advances to the next EndElement,
        /// and Width and Height are applied only at the end.
        /// </summary>
        public virtual void ReadFrom(XmlTextReader x, string szStartElementName)
        {
            // 001 - Start read
            float inW = 0;
            // A missing Width or Height attribute leaves 0, which becomes a zero size when applied
            // below.
            float inH = 0;
            string tempStr = null;
            // Font defaults, size 10 and style 0 (Regular), apply when Fontname is present but
            // size or style is not.
            float tempSz = 10;
            int tempStyle = 0;

            while (x.MoveToNextAttribute() == true)
            {
                switch (x.Name)
                {
                    case "Width":
                        {
                            inW = UTILS.ParseForFloat(x.Value);
                        }
                        break;

                    case "Height":
                        {
                            inH = UTILS.ParseForFloat(x.Value);
                        }
                        break;

                    case "Filled":
                        {
                            // Matches the exact text bool.ToString writes, so anything else,
                            // including lower-case true, reads as false.
                            filled = (x.Value == "True") ? true : false;
                            
                        }
                        break;

                    case "Color":
                        {
                            // Int32.Parse throws FormatException on non-numeric text, and the
                            // exception propagates to the caller.
                            color = Color.FromArgb(Int32.Parse(x.Value));
                            
                        }
                        break;

                    case "Bordered":
                        {
                            bordered = (x.Value == "True") ? true : false;
                            
                        }
                        break;

                    case "BrdColor":
                        {
                            brdColor = Color.FromArgb(Int32.Parse(x.Value));
                            
                        }
                        break;

                    case "Text":
                        {
                            text = x.Value;
                           
                        }
                        break;

                    case "TxtColor":
                        {
                            txtColor = Color.FromArgb(Int32.Parse(x.Value));
                            
                        }
                        break;

                    case "Fontname":
                        {
                            tempStr = x.Value;
                        }
                        break;

                    case "Fontsize":
                        {
                            tempSz = UTILS.ParseForFloat(x.Value);
                        }
                        break;

                    case "Fontstyle":
                        {
                            tempStyle = UTILS.ParseForInt(x.Value);
                        }
                        break;
                }

            }

            
            // Without a Fontname attribute the existing textFont is kept, and any size or style
            // read here is dropped.
            if (tempStr != null)
            {
                textFont = new Font(tempStr, tempSz, (FontStyle)tempStyle);
            }
            
            //2017年11月20日 add
            x.Read();
            // A child is consumed only when the node after one Read is the expected element.
            // Otherwise that part keeps its current values, while the reader has still moved one
            // node.
            if (x.NodeType == XmlNodeType.Element)
            {
                if (x.Name == "Linestyle")
                    m_Linestyle.ReadFrom(x, szStartElementName);
            }

            //2017年10月28日 add
            x.Read();
            // Same pattern for the item settings, read only when the next node is an Itemparam
            // element.
            if (x.NodeType == XmlNodeType.Element)
            {
                if (x.Name == "Itemparam")
                    m_Itemparam.ReadFrom(x, szStartElementName);
            }

            //2017年11月2日 add
            x.Read();
            // Same pattern for the action settings, read only when the next node is an Actionparam
            // element.
            if (x.NodeType == XmlNodeType.Element)
            {
                if (x.Name == "Actionparam")
                    m_Actionparam.ReadFrom(x, szStartElementName);
            }

            // 002 - read anchors
            x.Read();
            if (x.NodeType == XmlNodeType.Element)
            {
                if (x.Name == "TopLeft")
                {
                    // Steps inside the TopLeft element before handing the reader to the anchor, so
                    // only anchors[0] is loaded.
                    x.Read();
                    anchors[0].ReadFrom(x, szStartElementName);//TopLeft
                }
            }

            // Advances until an end tag and leaves the reader on that EndElement.
            while (x.NodeType != XmlNodeType.EndElement)
            {
                x.Read();
            }

            // Applied last so the seven other anchors are rebuilt from the loaded top-left. Width
            // runs with the old height, then Height recomputes every anchor with both new values,
            // so both calls are needed and must come after the anchor is read. Values at or below
            // 0 become 0.
            Width = inW;
            Height = inH;
        }
    }
}
