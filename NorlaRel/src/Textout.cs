/*
 * Models an editable text box on a scrollable drawing canvas, keeping its geometry as a width, a
 * height and eight anchor handles placed around its rectangle. The top-left anchor is the
 * reference corner: the constructors, the Width, Height and Location setters and ChangeSize all
 * rebuild the other seven from it, while ChangePosition shifts all eight together. Hit tests and
 * cursor choice add the scroll offset to anchor centers, and the drag methods move or resize the
 * anchors by the mouse delta. Paint draws the text, the handles when selected, or a dashed
 * outline. SaveTo writes attributes plus only the top-left anchor, and ReadFrom restores the rest
 * by calling the Width and Height setters last.
 */
using System;
using System.Drawing;
using System.Xml;
using TordeVel;
using System.ComponentModel;
using System.Windows.Forms;

namespace NorlaRel
{
    /// <summary>
    /// Instances are shown through the type converter named here, and each property below carries
    /// an order number and resource ids for its category, label and description.
    /// </summary>
    [TypeConverterAttribute(typeof(PropertiesDeluxeTypeConverter))]
    public class Textout : IUMLtoXML
    {

        #region Constants
        /// <summary>
        /// Sizes the anchors array and bounds every loop over it; the two mapping functions below
        /// must cover indices 0 to NUM_USE_CASE_ANCHORS - 1 exactly, since each anchor's slot is
        /// fixed by them.
        /// </summary>
        public const int NUM_USE_CASE_ANCHORS = 8;
        #endregion

        #region Helper Functions
        /// <summary>
        /// Maps a handle to its slot in anchors: the top row takes 0 to 2 left to right, the middle
        /// row 3 and 4, the bottom row 5 to 7. Any other value, such as None or Inside, yields -1,
        /// which is not a valid array index, so only the eight handle values may be used to index
        /// anchors.
        /// </summary>
        public static int TextoutAnchorsToInt(TextoutAnchors x)
        {
            switch (x)
            {
                case TextoutAnchors.TopLeft:
                    return 0;
                case TextoutAnchors.TopMiddle:
                    return 1;
                case TextoutAnchors.TopRight:
                    return 2;
                case TextoutAnchors.CenterLeft:
                    return 3;
                case TextoutAnchors.CenterRight:
                    return 4;
                case TextoutAnchors.BottomLeft:
                    return 5;
                case TextoutAnchors.BottomMiddle:
                    return 6;
                case TextoutAnchors.BottomRight:
                    return 7;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Inverse of TextoutAnchorsToInt for 0 to 7, so
        /// IntToTextoutAnchors(TextoutAnchorsToInt(a)) == a for each of the eight handles;
        /// out-of-range numbers give None, which the scans below use as 'no match'.
        /// </summary>
        public static TextoutAnchors IntToTextoutAnchors(int x)
        {
            switch (x)
            {
                case 0:
                    return TextoutAnchors.TopLeft;
                case 1:
                    return TextoutAnchors.TopMiddle;
                case 2:
                    return TextoutAnchors.TopRight;
                case 3:
                    return TextoutAnchors.CenterLeft;
                case 4:
                    return TextoutAnchors.CenterRight;
                case 5:
                    return TextoutAnchors.BottomLeft;
                case 6:
                    return TextoutAnchors.BottomMiddle;
                case 7:
                    return TextoutAnchors.BottomRight;
                default:
                    return TextoutAnchors.None;
            }
        }
        #endregion

        #region Indexer
        /// <summary>
        /// Reads and writes one anchor by handle, cloning in both directions so callers never hold
        /// a reference into anchors. Setting one anchor moves only that anchor; the other seven and
        /// width/height are not re-derived. None reads as null and writes are ignored.
        /// </summary>
        public Anchor this[TextoutAnchors x]
        {
            get
            {
                if (x == TextoutAnchors.None)
                    return null;
                return (Anchor)anchors[TextoutAnchorsToInt(x)].Clone();
            }
            set
            {
                if (x != TextoutAnchors.None)
                    anchors[TextoutAnchorsToInt(x)] = (Anchor)value.Clone();
            }
        }
        #endregion

        #region Properties
        [PropertyOrderAttribute(1), GlobalizedPropertyAttribute(CategoryId = "TXTOUT_OTHERS", DisplayNameId = "OBJECT_WIDTH", DescriptionId = "TXTOUT_DESCR_WIDTH")]
        public float Width
        {
            get
            {
                return width;
            }
            set
            {//Also changes all anchors and updates properties that dependent on around width anchors
                // Negative or zero widths clamp to 0.
                if (value > 0)
                    width = value;
                else
                    width = 0;

                // The top-left anchor stays fixed and the other seven are rebuilt from it, so the
                // box grows or shrinks to the right and down. With top-left (10,20), width 40 and
                // height 30: top middle (30,20), top right (50,20), center left (10,35), center
                // right (50,35), bottom left (10,50), bottom middle (30,50), bottom right (50,50).
                float xCord = anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterX;
                float yCord = anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterY;
                xCord += width / 2;
                anchors[TextoutAnchorsToInt(TextoutAnchors.TopMiddle)].CenterX = xCord;
                anchors[TextoutAnchorsToInt(TextoutAnchors.TopMiddle)].CenterY = yCord;
                xCord += width / 2;
                anchors[TextoutAnchorsToInt(TextoutAnchors.TopRight)].CenterX = xCord;
                anchors[TextoutAnchorsToInt(TextoutAnchors.TopRight)].CenterY = yCord;
                // Each row restarts at the left edge, and yCord steps down by half the height per
                // row.
                xCord = anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterX;
                yCord += height / 2;
                anchors[TextoutAnchorsToInt(TextoutAnchors.CenterLeft)].CenterX = xCord;
                anchors[TextoutAnchorsToInt(TextoutAnchors.CenterLeft)].CenterY = yCord;
                xCord += width;
                anchors[TextoutAnchorsToInt(TextoutAnchors.CenterRight)].CenterX = xCord;
                anchors[TextoutAnchorsToInt(TextoutAnchors.CenterRight)].CenterY = yCord;
                xCord = anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterX;
                yCord += height / 2;
                anchors[TextoutAnchorsToInt(TextoutAnchors.BottomLeft)].CenterX = xCord;
                anchors[TextoutAnchorsToInt(TextoutAnchors.BottomLeft)].CenterY = yCord;
                xCord += width / 2;
                anchors[TextoutAnchorsToInt(TextoutAnchors.BottomMiddle)].CenterX = xCord;
                anchors[TextoutAnchorsToInt(TextoutAnchors.BottomMiddle)].CenterY = yCord;
                xCord += width / 2;
                anchors[TextoutAnchorsToInt(TextoutAnchors.BottomRight)].CenterX = xCord;
                anchors[TextoutAnchorsToInt(TextoutAnchors.BottomRight)].CenterY = yCord;
            }

        }

        [PropertyOrderAttribute(0), GlobalizedPropertyAttribute(CategoryId = "TXTOUT_OTHERS", DisplayNameId = "OBJECT_HEIGHT", DescriptionId = "TXTOUT_DESCR_HEIGHT")]
        public float Height
        {
            get
            {
                return height;
            }
            set
            {//Also changes all anchors and updates properties that dependent on around height anchors
                // Same clamping and anchor rebuild as the Width setter, using the stored width, so
                // setting Width then Height, as ReadFrom does, leaves all eight anchors consistent
                // with both new values.
                if (value > 0)
                    height = value;
                else
                    height = 0;

                float xCord = anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterX;
                float yCord = anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterY;
                xCord += width / 2;
                anchors[TextoutAnchorsToInt(TextoutAnchors.TopMiddle)].CenterX = xCord;
                anchors[TextoutAnchorsToInt(TextoutAnchors.TopMiddle)].CenterY = yCord;
                xCord += width / 2;
                anchors[TextoutAnchorsToInt(TextoutAnchors.TopRight)].CenterX = xCord;
                anchors[TextoutAnchorsToInt(TextoutAnchors.TopRight)].CenterY = yCord;
                xCord = anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterX;
                yCord += height / 2;
                anchors[TextoutAnchorsToInt(TextoutAnchors.CenterLeft)].CenterX = xCord;
                anchors[TextoutAnchorsToInt(TextoutAnchors.CenterLeft)].CenterY = yCord;
                xCord += width;
                anchors[TextoutAnchorsToInt(TextoutAnchors.CenterRight)].CenterX = xCord;
                anchors[TextoutAnchorsToInt(TextoutAnchors.CenterRight)].CenterY = yCord;
                xCord = anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterX;
                yCord += height / 2;
                anchors[TextoutAnchorsToInt(TextoutAnchors.BottomLeft)].CenterX = xCord;
                anchors[TextoutAnchorsToInt(TextoutAnchors.BottomLeft)].CenterY = yCord;
                xCord += width / 2;
                anchors[TextoutAnchorsToInt(TextoutAnchors.BottomMiddle)].CenterX = xCord;
                anchors[TextoutAnchorsToInt(TextoutAnchors.BottomMiddle)].CenterY = yCord;
                xCord += width / 2;
                anchors[TextoutAnchorsToInt(TextoutAnchors.BottomRight)].CenterX = xCord;
                anchors[TextoutAnchorsToInt(TextoutAnchors.BottomRight)].CenterY = yCord;
            }
        }

        [PropertyOrderAttribute(2), GlobalizedPropertyAttribute(CategoryId = "SQUARE_OTHERS", DisplayNameId = "OBJECT_LOCATION", DescriptionId = "OBJECT_DESCR_LOCATION")]
        public Point Location
        {
            get
            {
                // Reports the top-left anchor rounded up to whole pixels, so a corner at (10.2,
                // 5.7) reads back as (11, 6).
                return Point.Ceiling(anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].Center);
            }
            set
            {//Also changes all anchors and updates properties that dependent on around location of them
                // Each coordinate is clamped to at least 0, then all eight anchors are placed from
                // that corner and the stored width and height; width and height themselves do not
                // change.
                float xCord;
                if (value.X > 0)
                    xCord = value.X;
                else
                    xCord = 0;
                float yCord;
                if (value.Y > 0)
                    yCord = value.Y;
                else
                    yCord = 0;

                anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterX = xCord;
                anchors[TextoutAnchorsToInt(TextoutAnchors.CenterLeft)].CenterX = xCord;
                anchors[TextoutAnchorsToInt(TextoutAnchors.BottomLeft)].CenterX = xCord;
                anchors[TextoutAnchorsToInt(TextoutAnchors.TopRight)].CenterX = xCord + width;
                anchors[TextoutAnchorsToInt(TextoutAnchors.CenterRight)].CenterX = xCord + width;
                anchors[TextoutAnchorsToInt(TextoutAnchors.BottomRight)].CenterX = xCord + width;
                anchors[TextoutAnchorsToInt(TextoutAnchors.TopMiddle)].CenterX = xCord + width / 2;
                anchors[TextoutAnchorsToInt(TextoutAnchors.BottomMiddle)].CenterX = xCord + width / 2;
                anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterY = yCord;
                anchors[TextoutAnchorsToInt(TextoutAnchors.CenterLeft)].CenterY = yCord + height / 2;
                anchors[TextoutAnchorsToInt(TextoutAnchors.BottomLeft)].CenterY = yCord + height;
                anchors[TextoutAnchorsToInt(TextoutAnchors.TopRight)].CenterY = yCord;
                anchors[TextoutAnchorsToInt(TextoutAnchors.CenterRight)].CenterY = yCord + height / 2;
                anchors[TextoutAnchorsToInt(TextoutAnchors.BottomRight)].CenterY = yCord + height;
                anchors[TextoutAnchorsToInt(TextoutAnchors.TopMiddle)].CenterY = yCord;
                anchors[TextoutAnchorsToInt(TextoutAnchors.BottomMiddle)].CenterY = yCord + height;
            }
        }

        /// <summary>
        /// Paint draws the handles and CheckMouseCoord offers resize and move cursors only while
        /// this is true.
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

        [GlobalizedPropertyAttribute(CategoryId = "TXTOUT_OTHERS", DisplayNameId = "OBJECT_TEXT", DescriptionId = "TXTOUT_DESCR_TEXT"), PropertyOrderAttribute(3)]
        public string Text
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

        [GlobalizedPropertyAttribute(CategoryId = "TXTOUT_OTHERS", DisplayNameId = "OBJECT_TXTCOL", DescriptionId = "TXTOUT_DESCR_TXTCOL"), PropertyOrderAttribute(4)]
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

        /// <summary>
        /// Getter and setter hand over the Font object itself without copying, so a font assigned
        /// here is shared with the caller and with copies made by the copy constructor.
        /// </summary>
        [PropertyOrderAttribute(5), GlobalizedPropertyAttribute(CategoryId = "TXTOUT_OTHERS", DisplayNameId = "OBJECT_TXTFNT", DescriptionId = "OBJECT_DESCR_TXTFNT")]
        public System.Drawing.Font TxtFont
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

        /// <summary>
        /// Scans the anchors in slot order and returns the first one whose own Selected flag is
        /// set, or None when no anchor is selected.
        /// </summary>
        [Browsable(false)]
        public TextoutAnchors SelectedAnchor
        {
            get
            {
                for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                    if (anchors[i].Selected)
                        return IntToTextoutAnchors(i);
                return TextoutAnchors.None;
            }
        }

        [PropertyOrderAttribute(5)]
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ITEM", DescriptionId = "SQUARE_DESCR_ITEM")]
        public Itemparam ItemParam
        {
            // The setter stores a clone, so later edits to the assigned object do not reach this
            // Textout, but the getter returns the stored object itself, which callers can modify
            // in place.
            get { return m_Itemparam; }
            set { m_Itemparam = ((Itemparam)value.Clone()); }
        }

        [PropertyOrderAttribute(6)]
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ACTION", DescriptionId = "SQUARE_DESCR_ACTION")]
        public Actionparam Action
        {
            // Same clone-on-set, share-on-get rule as ItemParam; CheckMouseCoordForAction reads
            // ElemFunction from this object.
            get { return m_Actionparam; }
            set { m_Actionparam = ((Actionparam)value.Clone()); }
        }

        [Browsable(false)]
        public System.Drawing.Region DrawRegion
        {
            get
            {
                // Builds the box from anchor centers in canvas coordinates, without the scroll
                // offset that Paint and the hit tests add. Each call creates a new Region, which
                // is disposable and belongs to the caller.
                float xLeft = anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterX;
                float yLeft = anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterY;
                float xRight = anchors[TextoutAnchorsToInt(TextoutAnchors.TopRight)].CenterX;
                float yRight = anchors[TextoutAnchorsToInt(TextoutAnchors.BottomRight)].CenterY;
                RectangleF textoutAsRect = new RectangleF(xLeft, yLeft, xRight - xLeft, yRight - yLeft);
                Region textoutAsRegion = new Region(textoutAsRect);
                return textoutAsRegion;
            }
        }
        #endregion


        #region Data
        /// <summary>
        /// Cached box size; the anchors stay consistent with it because every path that changes the
        /// size rebuilds the anchors from the top-left corner.
        /// </summary>
        protected float width;
        protected float height;
        protected bool selected;
        /// <summary>
        /// filled, color, bordered and brdColor are copied by the copy constructor and
        /// round-tripped by SaveTo and ReadFrom.
        /// </summary>
        protected bool filled;
        private Itemparam m_Itemparam = new Itemparam();
        private Actionparam m_Actionparam = new Actionparam();
        /// <summary>
        /// Public field as well as the TxtFont property; ReadFrom replaces it only when a font name
        /// attribute is present.
        /// </summary>
        public Font textFont = new Font("Arial", 10);
        /// <summary>
        /// One anchor per handle, indexed through TextoutAnchorsToInt; slot 0, the top left, is the
        /// reference corner the setters, ChangeSize and SaveTo work from. Every slot must be
        /// non-null before any property or method touches it, which each constructor ensures.
        /// </summary>
        protected Anchor[] anchors = new Anchor[NUM_USE_CASE_ANCHORS];
        protected Color color = Color.Black;
        protected bool bordered = true;
        protected Color brdColor = Color.Black;
        /// <summary>
        /// New boxes start with this text until Text or ReadFrom replaces it.
        /// </summary>
        protected string text = "Testtext";
        protected Color txtColor = Color.Black;
        #endregion


        #region Constructors
        /// <summary>
        /// Leaves width and height at 0 and every anchor at Anchor's default, so the box has no
        /// size until the Width, Height or Location setters, or ReadFrom, place it.
        /// </summary>
        public Textout()
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                anchors[i] = new Anchor();
        }

        /// <summary>
        /// Walks clockwise from the top-left corner in half-width and half-height steps, cloning
        /// the moving anchor into each slot. For top-left (0,0), width 20, height 10: top middle
        /// (10,0), top right (20,0), center right (20,5), bottom right (20,10), bottom middle
        /// (10,10), bottom left (0,10), center left (0,5). Width and height are stored as given,
        /// without the setters' clamping.
        /// </summary>
        public Textout(PointF inTL, float inW, float inH)
        {
            width = inW;
            height = inH;
            Anchor newAnchor = new Anchor(inTL);
            anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)] = (Anchor)newAnchor.Clone();
            float w = width / 2;
            float h = height / 2;
            newAnchor.CenterX += w;
            anchors[TextoutAnchorsToInt(TextoutAnchors.TopMiddle)] = (Anchor)newAnchor.Clone();
            newAnchor.CenterX += w;
            anchors[TextoutAnchorsToInt(TextoutAnchors.TopRight)] = (Anchor)newAnchor.Clone();
            newAnchor.CenterY += h;
            anchors[TextoutAnchorsToInt(TextoutAnchors.CenterRight)] = (Anchor)newAnchor.Clone();
            newAnchor.CenterY += h;
            anchors[TextoutAnchorsToInt(TextoutAnchors.BottomRight)] = (Anchor)newAnchor.Clone();
            newAnchor.CenterX -= w;
            anchors[TextoutAnchorsToInt(TextoutAnchors.BottomMiddle)] = (Anchor)newAnchor.Clone();
            newAnchor.CenterX -= w;
            anchors[TextoutAnchorsToInt(TextoutAnchors.BottomLeft)] = (Anchor)newAnchor.Clone();
            newAnchor.CenterY -= h;
            anchors[TextoutAnchorsToInt(TextoutAnchors.CenterLeft)] = (Anchor)newAnchor.Clone();
        }

        /// <summary>
        /// Deep-copies the anchors and both parameter objects so the copy can be moved or edited
        /// independently; the font is assigned by reference and stays shared.
        /// </summary>
        public Textout(Textout rhs)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                anchors[i] = (Anchor)rhs.anchors[i].Clone();
            width = rhs.width;
            height = rhs.height;
            selected = rhs.selected;
            filled = rhs.filled;
            color = rhs.color;
            bordered = rhs.bordered;
            brdColor = rhs.brdColor;
            text = rhs.text;
            txtColor = rhs.txtColor;
            TxtFont = rhs.TxtFont;
            m_Itemparam = (Itemparam)rhs.m_Itemparam.Clone();
            m_Actionparam = (Actionparam)rhs.m_Actionparam.Clone();
        }
        #endregion

        #region Operators
        /// <summary>
        /// Produces an independent copy through the copy constructor, with the sharing rules
        /// described there.
        /// </summary>
        public Textout Clone()
        {
            return new Textout(this);
        }
        #endregion

        #region Graphics
        /// <summary>
        /// Draws in scrolled screen space: every anchor coordinate gets scrollOffset added.
        /// Standard mode draws the text inside the box and, while selected, each anchor handle;
        /// Outline mode draws only a dashed blue frame; other modes draw nothing.
        /// </summary>
        public virtual void Paint(Graphics g, Rectangle clipRectangle, Size scrollOffset, int MAX_DRAW_WIDTH, int MAX_DRAW_HEIGHT, PaintMode pm)
        {
            if ((clipRectangle.Top + scrollOffset.Width < MAX_DRAW_WIDTH) || (clipRectangle.Left + scrollOffset.Height < MAX_DRAW_HEIGHT))
            {
                float xLeft = anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterX + scrollOffset.Width;
                float yLeft = anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterY + scrollOffset.Height;
                float xRight = anchors[TextoutAnchorsToInt(TextoutAnchors.TopRight)].CenterX + scrollOffset.Width;
                float yRight = anchors[TextoutAnchorsToInt(TextoutAnchors.BottomRight)].CenterY + scrollOffset.Height;

                switch (pm)
                {
                    case (PaintMode.Standard):
                        {
                            // Null or empty text skips the string but still lets the handles draw.
                            if (!string.IsNullOrEmpty(text))
                            {
                                StringFormat fmt = new StringFormat();
                                fmt.Trimming = StringTrimming.EllipsisCharacter;
                                fmt.Alignment = StringAlignment.Center;
                                SizeF size = g.MeasureString(text, textFont);
                                PointF tp = new PointF(xLeft, yLeft);
                                // The text is laid out within the box rectangle taken from the
                                // anchors, so it wraps at the box width.
                                RectangleF textrect = new RectangleF(xLeft, yLeft, xRight - xLeft, yRight - yLeft);

                                tp.X += width / 2;
                                tp.Y += height / 2;

                                tp.X -= size.Width / 2;
                                tp.Y -= size.Height / 2;

                                g.DrawString(text, textFont, new SolidBrush(txtColor), textrect);
                            }
                            // Handles are drawn only for the selected box, each with the same
                            // clip, scroll and mode arguments.
                            if (selected)
                            {
                                for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                                    anchors[i].Paint(g, clipRectangle, scrollOffset, MAX_DRAW_WIDTH, MAX_DRAW_HEIGHT, pm);
                            }
                        }
                        break;
                    case (PaintMode.Outline):
                        {
                            // The dash pattern is scaled by the 2-pixel pen width, giving 10-pixel
                            // dashes with 4-pixel gaps. The frame uses the stored width and height
                            // rather than the anchor span.
                            Pen dotted = new Pen(System.Drawing.Color.Blue, 2);
                            Pen pen = dotted;
                            float[] penpattern = new float[] { 5, 2 };
                            pen.DashPattern = penpattern;
                            g.DrawRectangle(dotted, xLeft, yLeft, width, height);
                        }
                        break;
                    default:
                        return;
                }
            }
        }
        #endregion

        #region Checks
        /// <summary>
        /// Hit test against the box in scrolled coordinates with inclusive edges. Top-left (10,20),
        /// offset (5,0) and size 40x30 cover x 15 to 55 and y 20 to 50, so (55,50) counts as a
        /// click but (55.1,50) does not.
        /// </summary>
        public bool Clicked(PointF cp, Size scrollOffset)
        {
            RectangleF clickRectangle = new RectangleF(anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].Center +
                scrollOffset, new SizeF(width, height));
            return (((cp.X >= clickRectangle.Left) && (cp.X <= clickRectangle.Left + clickRectangle.Width)
                && (cp.Y >= clickRectangle.Top) && (cp.Y <= clickRectangle.Top + clickRectangle.Height)));
        }

        /// <summary>
        /// True when the point hits any of the eight handles, whether or not the box is selected,
        /// passing the scroll offset on to each anchor's own test.
        /// </summary>
        public bool ClickedAnchor(PointF cp, Size scrollOffset)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                if (anchors[i].Clicked(cp, scrollOffset))
                    return true;
            return false;
        }

        /// <summary>
        /// Handles win over the body: a point on a handle that also lies inside the box reports
        /// that handle, the first found in slot order. Otherwise the body test, using the
        /// bottom-left and bottom-right anchors for x and the top-left and bottom-left anchors for
        /// y, returns Inside; a point outside everything gives None.
        /// </summary>
        public TextoutAnchors AnchorClicked(PointF cp, Size scrollOffset)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                if (anchors[i].Clicked(cp, scrollOffset))
                    return IntToTextoutAnchors(i);
            if (cp.X >= anchors[TextoutAnchorsToInt(TextoutAnchors.BottomLeft)].CenterX + scrollOffset.Width &&
                cp.X <= anchors[TextoutAnchorsToInt(TextoutAnchors.BottomRight)].CenterX + scrollOffset.Width &&
                cp.Y >= anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterY + scrollOffset.Height &&
                cp.Y <= anchors[TextoutAnchorsToInt(TextoutAnchors.BottomLeft)].CenterY + scrollOffset.Height)
                    return TextoutAnchors.Inside;
            return TextoutAnchors.None;
        }

        /// <summary>
        /// An unselected box leaves the cursor as passed in. Otherwise handles are tested bottom
        /// row, middle row, then top row, each giving the matching diagonal or axis resize cursor,
        /// and the body gives the move cursor.
        /// </summary>
        public Cursor CheckMouseCoord(PointF cp, Size scrollOffset, Cursor Current)
        {
            if (!selected)
                return Current;

            if (anchors[TextoutAnchorsToInt(TextoutAnchors.BottomLeft)].Clicked(cp, scrollOffset))
                return Cursors.SizeNESW;
            if (anchors[TextoutAnchorsToInt(TextoutAnchors.BottomMiddle)].Clicked(cp, scrollOffset))
                return Cursors.SizeNS;
            if (anchors[TextoutAnchorsToInt(TextoutAnchors.BottomRight)].Clicked(cp, scrollOffset))
                return Cursors.SizeNWSE;
            if (anchors[TextoutAnchorsToInt(TextoutAnchors.CenterLeft)].Clicked(cp, scrollOffset))
                return Cursors.SizeWE;
            if (anchors[TextoutAnchorsToInt(TextoutAnchors.CenterRight)].Clicked(cp, scrollOffset))
                return Cursors.SizeWE;
            if (anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].Clicked(cp, scrollOffset))
                return Cursors.SizeNWSE;
            if (anchors[TextoutAnchorsToInt(TextoutAnchors.TopMiddle)].Clicked(cp, scrollOffset))
                return Cursors.SizeNS;
            if (anchors[TextoutAnchorsToInt(TextoutAnchors.TopRight)].Clicked(cp, scrollOffset))
                return Cursors.SizeNESW;

            // The body test sits after all handle tests, so a handle's resize cursor wins where
            // the two overlap.
            if (cp.X >= anchors[TextoutAnchorsToInt(TextoutAnchors.BottomLeft)].CenterX + scrollOffset.Width &&
                cp.X <= anchors[TextoutAnchorsToInt(TextoutAnchors.BottomRight)].CenterX + scrollOffset.Width &&
                cp.Y >= anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterY + scrollOffset.Height &&
                cp.Y <= anchors[TextoutAnchorsToInt(TextoutAnchors.BottomLeft)].CenterY + scrollOffset.Height)
                return Cursors.SizeAll;

            return Current;
        }

        /// <summary>
        /// Unlike CheckMouseCoord this ignores selection and handles: any point inside the box,
        /// edges included, returns the element function of the stored Action, otherwise None.
        /// </summary>
        public ElementFunction CheckMouseCoordForAction(PointF cp, Size scrollOffset)
        {
            ElementFunction Current = ElementFunction.None;

            if (cp.X >= anchors[TextoutAnchorsToInt(TextoutAnchors.BottomLeft)].CenterX + scrollOffset.Width &&
                cp.X <= anchors[TextoutAnchorsToInt(TextoutAnchors.BottomRight)].CenterX + scrollOffset.Width &&
                cp.Y >= anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterY + scrollOffset.Height &&
                cp.Y <= anchors[TextoutAnchorsToInt(TextoutAnchors.BottomLeft)].CenterY + scrollOffset.Height)
                  Current = Action.ElemFunction; 

            return Current;
        }

        /// <summary>
        /// Moves every anchor by the mouse delta without touching width or height, and returns the
        /// union of the anchors' old and new positions padded by 6 on each side. Moving a box
        /// spanning (0,0)-(20,10) by (5,5): old span -6..26 by -6..16, new -1..31 by -1..21, so the
        /// result starts at (-6,-6) with size 37 by 27.
        /// </summary>
        public Rectangle ChangePosition(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset)
        {
            int minx = int.MaxValue;
            int miny = int.MaxValue;
            int maxx = int.MinValue;
            int maxy = int.MinValue;

            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                // The cast truncates toward zero, so fractional anchor coordinates are cut to
                // whole pixels here.
                minx = (int)Math.Min(minx, anchors[i].CenterX - 6);
                maxx = (int)Math.Max(maxx, anchors[i].CenterX + 6);
                miny = (int)Math.Min(miny, anchors[i].CenterY - 6);
                maxy = (int)Math.Max(maxy, anchors[i].CenterY + 6);
            }

            // dx and dy are differences of two mouse points, so any scroll offset cancels out and
            // the canvas anchors move by the same amount as the pointer.
            float dx = newMousePoint.X - prevMousePoint.X;
            float dy = newMousePoint.Y - prevMousePoint.Y;
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                anchors[i].CenterX += dx;
                anchors[i].CenterY += dy;
            }

            // The accumulators are not reset, so this pass widens the old bounds to include the
            // new positions, making the result a union.
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                minx = (int)Math.Min(minx, anchors[i].CenterX - 6);
                maxx = (int)Math.Max(maxx, anchors[i].CenterX + 6);
                miny = (int)Math.Min(miny, anchors[i].CenterY - 6);
                maxy = (int)Math.Max(maxy, anchors[i].CenterY + 6);
            }
            return new Rectangle(minx, miny, maxx - minx, maxy - miny);
        }

        /// <summary>
        /// Resizes by dragging the given handle: computes a new top-left corner, width and height,
        /// rebuilds all eight anchors from them, and returns the matching cursor. rc gets the
        /// padded union of old and new anchor positions. Inside, None or any other value returns
        /// the default cursor and leaves the box unchanged, with rc holding the old bounds.
        /// </summary>
        public Cursor ChangeSize(PointF prevMousePoint, PointF newMousePoint,
          Size scrollOffset, TextoutAnchors selectedAnchor, ref Rectangle rc)
        {
            float dx = newMousePoint.X - prevMousePoint.X;
            float dy = newMousePoint.Y - prevMousePoint.Y;
            float h = 0;
            float w = 0;
            float xCord = 0;
            float yCord = 0;
            Cursor retCur = Cursors.Default;
            int minx = int.MaxValue;
            int miny = int.MaxValue;
            int maxx = int.MinValue;
            int maxy = int.MinValue;

            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                minx = (int)Math.Min(minx, anchors[i].CenterX - 6);
                maxx = (int)Math.Max(maxx, anchors[i].CenterX + 6);
                miny = (int)Math.Min(miny, anchors[i].CenterY - 6);
                maxy = (int)Math.Max(maxy, anchors[i].CenterY + 6);
            }
            // rc is set before the switch so the early return still gives the caller the current
            // bounds.
            rc = new Rectangle(minx, miny, maxx - minx, maxy - miny);
            switch (selectedAnchor)
            {
                // For handles on the top or left, the delta is negated so that dragging outward
                // grows the box, and the new corner follows the mouse, converted back to canvas
                // space by subtracting the scroll offset. Dragging top-left from (50,40) to
                // (45,30) adds 5 to width and 10 to height and moves the corner to (45,30) minus
                // the offset.
                case TextoutAnchors.TopLeft:
                    {
                        dx = prevMousePoint.X - newMousePoint.X;
                        dy = prevMousePoint.Y - newMousePoint.Y;
                        h = height + dy;
                        w = width + dx;
                        xCord = newMousePoint.X - scrollOffset.Width;
                        yCord = newMousePoint.Y - scrollOffset.Height;
                        retCur = Cursors.SizeNWSE;
                    }
                    break;
                // Vertical only: width is kept and the corner's x stays at the current top-left
                // anchor.
                case TextoutAnchors.TopMiddle:
                    {
                        dy = prevMousePoint.Y - newMousePoint.Y;
                        h = height + dy;
                        w = width;
                        xCord = anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterX;
                        yCord = newMousePoint.Y - scrollOffset.Height;
                        retCur = Cursors.SizeNS;
                    }
                    break;
                // The right edge moves with dx as is and the top edge with the negated dy; only
                // the corner's y follows the mouse.
                case TextoutAnchors.TopRight:
                    {
                        dx = newMousePoint.X - prevMousePoint.X;
                        dy = prevMousePoint.Y - newMousePoint.Y;
                        h = height + dy;
                        w = width + dx;
                        xCord = anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterX;
                        yCord = newMousePoint.Y - scrollOffset.Height;
                        retCur = Cursors.SizeNESW;
                    }
                    break;
                case TextoutAnchors.CenterLeft:
                    {
                        dx = prevMousePoint.X - newMousePoint.X;
                        h = height;
                        w = width + dx;
                        xCord = newMousePoint.X - scrollOffset.Width;
                        yCord = anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterY;
                        retCur = Cursors.SizeWE;
                    }
                    break;
                // The left edge follows the mouse while the bottom grows with dy, so the corner's
                // y stays put.
                case TextoutAnchors.BottomLeft:
                    {
                        dx = prevMousePoint.X - newMousePoint.X;
                        dy = newMousePoint.Y - prevMousePoint.Y;
                        h = height + dy;
                        w = width + dx;
                        xCord = newMousePoint.X - scrollOffset.Width;
                        yCord = anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterY;
                        retCur = Cursors.SizeNESW;
                    }
                    break;
                // Height changes by dy while the top-left corner stays fixed.
                case TextoutAnchors.BottomMiddle:
                    {
                        dy = newMousePoint.Y - prevMousePoint.Y;
                        h = height + dy;
                        w = width;
                        xCord = anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterX;
                        yCord = anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterY;
                        retCur = Cursors.SizeNS;
                    }
                    break;
                // Bottom and right handles keep the top-left corner where it is and change only
                // the size; dragging bottom-right from (100,100) to (110,95) adds 10 to width and
                // takes 5 from height.
                case TextoutAnchors.BottomRight:
                    {
                        dx = newMousePoint.X - prevMousePoint.X;
                        dy = newMousePoint.Y - prevMousePoint.Y;
                        h = height + dy;
                        w = width + dx;
                        xCord = anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterX;
                        yCord = anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterY;
                        retCur = Cursors.SizeNWSE;
                    }
                    break;
                case TextoutAnchors.CenterRight:
                    {
                        dx = newMousePoint.X - prevMousePoint.X;
                        h = height;
                        w = width + dx;
                        xCord = anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterX;
                        yCord = anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)].CenterY;
                        retCur = Cursors.SizeWE;
                    }
                    break;
                // Inside, None and any other value land here.
                default:
                    return retCur;
            }
            width = w;
            height = h;
            // Rebuilds the eight anchors from the new corner with the same clockwise walk as the
            // constructor, so the handle positions reflect the new width and height.
            PointF tl = new PointF(xCord, yCord);
            Anchor newAnchor = new Anchor(tl);
            anchors[TextoutAnchorsToInt(TextoutAnchors.TopLeft)] = (Anchor)newAnchor.Clone();

            {
                float tmpw = width / 2;
                float tmph = height / 2;
                newAnchor.CenterX += tmpw;
                anchors[TextoutAnchorsToInt(TextoutAnchors.TopMiddle)] = (Anchor)newAnchor.Clone();
                newAnchor.CenterX += tmpw;
                anchors[TextoutAnchorsToInt(TextoutAnchors.TopRight)] = (Anchor)newAnchor.Clone();
                newAnchor.CenterY += tmph;
                anchors[TextoutAnchorsToInt(TextoutAnchors.CenterRight)] = (Anchor)newAnchor.Clone();
                newAnchor.CenterY += tmph;
                anchors[TextoutAnchorsToInt(TextoutAnchors.BottomRight)] = (Anchor)newAnchor.Clone();
                newAnchor.CenterX -= tmpw;
                anchors[TextoutAnchorsToInt(TextoutAnchors.BottomMiddle)] = (Anchor)newAnchor.Clone();
                newAnchor.CenterX -= tmpw;
                anchors[TextoutAnchorsToInt(TextoutAnchors.BottomLeft)] = (Anchor)newAnchor.Clone();
                newAnchor.CenterY -= tmph;
                anchors[TextoutAnchorsToInt(TextoutAnchors.CenterLeft)] = (Anchor)newAnchor.Clone();
            }
            // The accumulators still hold the pre-resize bounds, so rc covers both the old and the
            // resized anchors.
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                minx = (int)Math.Min(minx, anchors[i].CenterX - 6);
                maxx = (int)Math.Max(maxx, anchors[i].CenterX + 6);
                miny = (int)Math.Min(miny, anchors[i].CenterY - 6);
                maxy = (int)Math.Max(maxy, anchors[i].CenterY + 6);
            }      
            rc = new Rectangle(minx, miny, maxx - minx, maxy - miny);
            return retCur;
        }
        #endregion

        /// <summary>
        /// Writes a Textout element whose attributes carry the size, colors as ARGB integers, the
        /// text and the font, followed by the Itemparam and Actionparam children and a TopLeft
        /// child. Only the top-left anchor is stored because ReadFrom rebuilds the other seven from
        /// it through the Width and Height setters. The element name is fixed; szStartElementName
        /// is only passed through to the children.
        /// </summary>
        public virtual void SaveTo(XmlTextWriter x, string szStartElementName)
        {
            // The FontStyle flags are stored as their integer value, so Bold | Italic is written
            // as 3.
            Int32 fontstyle = (Int32)textFont.Style;
            x.WriteStartElement("Textout");
            x.WriteAttributeString("Width", UTILS.ValueToString(width));
            x.WriteAttributeString("Height", UTILS.ValueToString(height));

            x.WriteAttributeString("Filled", filled.ToString());
            // ToArgb packs alpha, red, green and blue into one int, which ReadFrom turns back into
            // a color with Color.FromArgb.
            x.WriteAttributeString("Color", color.ToArgb().ToString());

            x.WriteAttributeString("Bordered", bordered.ToString());
            x.WriteAttributeString("BrdColor", brdColor.ToArgb().ToString());

            x.WriteAttributeString("Text", text);
            x.WriteAttributeString("TxtColor", txtColor.ToArgb().ToString());

            x.WriteAttributeString("Fontname", textFont.Name);
            x.WriteAttributeString("Fontsize", UTILS.ValueToString(textFont.Size));
            x.WriteAttributeString("Fontstyle", fontstyle.ToString());

            m_Itemparam.SaveTo(x, szStartElementName);
            m_Actionparam.SaveTo(x, szStartElementName);

            {//TopLeft
                x.WriteStartElement("TopLeft");
                // Slot 0 is the top-left anchor per TextoutAnchorsToInt.
                this.anchors[0].SaveTo(x, szStartElementName);
                x.WriteEndElement();
            }

            x.WriteEndElement();

            // Flush pushes the buffered output to the underlying stream once the element is
            // complete.
            x.Flush();
        }

        /// <summary>
        /// Expects the reader positioned on a Textout element, reads its attributes, then the
        /// Itemparam, Actionparam and TopLeft children in exactly that order, and finally applies
        /// the size. Missing attributes leave width and height at 0 and the text, colors and flags
        /// unchanged from the current object.
        /// </summary>
        public virtual void ReadFrom(XmlTextReader x, string szStartElementName)
        {
            float nWidth = 0, nHeight = 0;
            string szFontname = null;
            // Defaults used when a font name is present but the size or style is not: size 10 and
            // style 0, which is FontStyle.Regular.
            float fFontsize = 10;
            int nFontstyle = 0;

            while (x.MoveToNextAttribute())
            {
                switch (x.Name)
                {
                    case "Width":
                        nWidth = UTILS.ParseForFloat(x.Value);
                        break;
                    case "Height":
                        nHeight = UTILS.ParseForFloat(x.Value);
                        break;

                    case "Filled":
                        // Compares against the string bool.ToString gives, "True", so "true" or
                        // any other text reads as false.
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
                        szFontname = x.Value;
                        break;
                    case "Fontsize":
                        fFontsize = UTILS.ParseForFloat(x.Value);
                        break;
                    case "Fontstyle":
                        nFontstyle = UTILS.ParseForInt(x.Value);
                        break;
                    default: break;
                }
            }
            // Without a Fontname attribute the current font is kept, whatever the size or style
            // attributes said.
            if (szFontname != null)
                textFont = new Font(szFontname, fFontsize, (FontStyle)nFontstyle);

            // Each Read advances exactly one node; if that node is not the expected element, that
            // part is skipped and keeps its current values, and the following checks continue from
            // wherever the reader now stands.
            x.Read();
            if ((x.NodeType == XmlNodeType.Element) && (x.Name == "Itemparam"))
                m_Itemparam.ReadFrom(x, szStartElementName);

            x.Read();
            if ((x.NodeType == XmlNodeType.Element) && (x.Name == "Actionparam"))
                m_Actionparam.ReadFrom(x, szStartElementName);

            x.Read();
            if ((x.NodeType == XmlNodeType.Element) && (x.Name == "TopLeft"))
            {
                // Steps into the TopLeft element so the anchor reads its own content from there.
                x.Read();
                this.anchors[0].ReadFrom(x, szStartElementName);
            }
            // Skips forward to the next end element, leaving the reader on it.
            while (x.NodeType != XmlNodeType.EndElement)
                x.Read();
            // Assigning through the setters, not the fields, clamps negatives to 0 and rebuilds
            // the seven other anchors from the loaded top-left. Width runs first with the old
            // stored height, and Height then redoes the layout with both new values.
            Width = nWidth;
            Height = nHeight;
        }
    }
}
