/*
 * Models a movable, resizable text box on a drawing surface. Its whole geometry lives in eight
 * Anchor handles: the top-left anchor is the reference point, and the other seven are rebuilt from
 * it plus width and height whenever size or position changes. The displayed text is either typed
 * by the user or generated from the current time, a start time, an end time or their difference,
 * depending on the output mode. Mouse code calls AnchorClicked or CheckMouseCoord to find what is
 * under the pointer, then ChangePosition or ChangeSize while dragging, and uses the returned
 * rectangle to know what to repaint. SaveTo and ReadFrom store only the top-left anchor and the
 * size, so loading relies on the Width and Height setters to rebuild the remaining handles.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using TordeVel;
using Point = System.Drawing.Point;

#endregion

namespace NorlaRel
{
    /// <summary>
    /// Members marked Browsable(false) are kept out of a property grid. The other properties carry
    /// GlobalizedProperty resource ids and a PropertyOrder index.
    /// </summary>
    [TypeConverter(typeof (PropertiesDeluxeTypeConverter))]
    public class TextLabel : IUMLtoXML
    {
        /// <summary>
        /// Public, and replaced wholesale by the TxtFont setter and by ReadFrom when a Fontname
        /// attribute is present.
        /// </summary>
        public Font textFont = new Font("Arial", 10);
        /// <summary>
        /// Number of handles and the length of the anchors array. Valid indexes are 0 to 7, exactly
        /// those produced by TextLabelAnchorsToInt.
        /// </summary>
        public const int NUM_USE_CASE_ANCHORS = 8;
        /// <summary>
        /// Size in model units. The Width and Height setters clamp it to zero or more, while
        /// ChangeSize writes these fields directly.
        /// </summary>
        protected float width, height;
        /// <summary>
        /// Handle positions in index order TopLeft, TopMiddle, TopRight, CenterLeft, CenterRight,
        /// BottomLeft, BottomMiddle, BottomRight. Every constructor fills all eight slots, and the
        /// rest of the class indexes them without null checks.
        /// </summary>
        protected Anchor[] anchors = new Anchor[NUM_USE_CASE_ANCHORS];
        protected bool selected = false;
        /// <summary>
        /// Fill and border settings are copied by the copy constructor and round-trip through
        /// SaveTo and ReadFrom as attributes.
        /// </summary>
        protected Color color = Color.Black;
        protected bool filled = false;
        protected bool bordered = true;
        protected Color brdColor = Color.Black;
        /// <summary>
        /// Shown text. In any mode other than Text it is overwritten by the Mode, StartTime and
        /// EndTime setters.
        /// </summary>
        protected string text = "Testtext";
        /// <summary>
        /// In the default Text mode the label shows whatever was typed until another mode is
        /// chosen.
        /// </summary>
        protected OutputMode mode = OutputMode.Text;

        /// <summary>
        /// Maps a handle name to its slot in anchors. Only the eight handle values have slots;
        /// every other value, including None and Inside, yields -1, so callers must filter those
        /// out before indexing.
        /// </summary>
        public static int TextLabelAnchorsToInt(TextLabelAnchors x)
        {
            switch (x)
            {
                case TextLabelAnchors.TopLeft:
                    return 0;
                case TextLabelAnchors.TopMiddle:
                    return 1;

                case TextLabelAnchors.TopRight:
                    return 2;

                case TextLabelAnchors.CenterLeft:
                    return 3;

                case TextLabelAnchors.CenterRight:
                    return 4;

                case TextLabelAnchors.BottomLeft:
                    return 5;

                case TextLabelAnchors.BottomMiddle:
                    return 6;

                case TextLabelAnchors.BottomRight:
                    return 7;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Inverse of TextLabelAnchorsToInt for 0 to 7. Any other number, for example -1 or 8,
        /// gives None rather than throwing.
        /// </summary>
        public static TextLabelAnchors IntToTextLabelAnchors(int x)
        {
            switch (x)
            {
                case 0:
                    return TextLabelAnchors.TopLeft;

                case 1:
                    return TextLabelAnchors.TopMiddle;

                case 2:
                    return TextLabelAnchors.TopRight;

                case 3:
                    return TextLabelAnchors.CenterLeft;

                case 4:
                    return TextLabelAnchors.CenterRight;

                case 5:
                    return TextLabelAnchors.BottomLeft;

                case 6:
                    return TextLabelAnchors.BottomMiddle;

                case 7:
                    return TextLabelAnchors.BottomRight;
                default:
                    return TextLabelAnchors.None;
            }
        }

        /// <summary>
        /// Reads and writes handles by name, cloning in both directions so the caller never holds a
        /// reference into the array; changing a returned Anchor has no effect on the label. None
        /// reads as null and is ignored on write. Inside reaches the array with index -1, which
        /// throws IndexOutOfRangeException.
        /// </summary>
        public Anchor this[TextLabelAnchors x]
        {
            get
            {
                if (x == TextLabelAnchors.None)
                    return null;
                return (anchors[TextLabelAnchorsToInt(x)].Clone());
            }
            set
            {
                if (x != TextLabelAnchors.None)
                    anchors[TextLabelAnchorsToInt(x)] = value.Clone();
            }
        }

        /// <summary>
        /// Setting the width keeps TopLeft fixed and repositions the other seven handles from it,
        /// using the new width and the current height. With TopLeft (10,20), width 100 and height
        /// 40: TopMiddle (60,20), TopRight (110,20), CenterLeft (10,40), CenterRight (110,40),
        /// BottomLeft (10,60), BottomMiddle (60,60), BottomRight (110,60).
        /// </summary>
        [GlobalizedProperty(
            CategoryId = "TXTOUT_OTHERS"
            , DisplayNameId = "OBJECT_WIDTH"
            , DescriptionId = "TXTOUT_DESCR_WIDTH"
            )]
        [PropertyOrder(1)]
        public float Width
        {
            get { return width; }
            set
            {
                // Zero or negative input becomes 0, so a width of -5 collapses all three columns
                // onto the TopLeft x.
                if (value > 0.0)
                    width = value;
                else
                    width = 0;
                // prevX and prevY walk row by row. They go across the top row in half-width steps,
                // then return to the left edge for each lower row, moving down half a height each
                // time.
                float prevX = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterX;
                float prevY = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterY;
                prevX += width/2;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopMiddle)].CenterX = prevX;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopMiddle)].CenterY = prevY;
                prevX += width/2;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopRight)].CenterX = prevX;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopRight)].CenterY = prevY;
                prevX = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterX;
                prevY += height/2;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.CenterLeft)].CenterX = prevX;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.CenterLeft)].CenterY = prevY;
                prevX += width;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.CenterRight)].CenterX = prevX;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.CenterRight)].CenterY = prevY;
                prevX = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterX;
                prevY += height/2;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomLeft)].CenterX = prevX;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomLeft)].CenterY = prevY;
                prevX += width/2;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomMiddle)].CenterX = prevX;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomMiddle)].CenterY = prevY;
                prevX += width/2;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomRight)].CenterX = prevX;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomRight)].CenterY = prevY;
            }
        }

        /// <summary>
        /// Mirror of the Width setter: TopLeft stays put and all handles are rebuilt, here with the
        /// new height and the current width. Because both setters rebuild everything, setting Width
        /// and then Height leaves a consistent grid whatever the old height was.
        /// </summary>
        [GlobalizedProperty(
            CategoryId = "TXTOUT_OTHERS"
            , DisplayNameId = "OBJECT_HEIGHT"
            , DescriptionId = "TXTOUT_DESCR_HEIGHT"
            )]
        [PropertyOrder(0)]
        public float Height
        {
            get { return height; }
            set
            {
                // Clamped the same way as width, so a height of 0 puts all three rows at the
                // TopLeft y.
                if (value > 0.0)
                    height = value;
                else
                    height = 0;

                float prevX = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterX;
                float prevY = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterY;
                prevX += width/2;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopMiddle)].CenterX = prevX;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopMiddle)].CenterY = prevY;
                prevX += width/2;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopRight)].CenterX = prevX;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopRight)].CenterY = prevY;
                prevX = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterX;
                prevY += height/2;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.CenterLeft)].CenterX = prevX;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.CenterLeft)].CenterY = prevY;
                prevX += width;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.CenterRight)].CenterX = prevX;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.CenterRight)].CenterY = prevY;
                prevX = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterX;
                prevY += height/2;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomLeft)].CenterX = prevX;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomLeft)].CenterY = prevY;
                prevX += width/2;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomMiddle)].CenterX = prevX;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomMiddle)].CenterY = prevY;
                prevX += width/2;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomRight)].CenterX = prevX;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomRight)].CenterY = prevY;
            }
        }

        /// <summary>
        /// Moves the label without resizing it: all eight handles are placed from the new top-left
        /// point plus the current width and height.
        /// </summary>
        [GlobalizedProperty(
            CategoryId = "SQUARE_OTHERS"
            , DisplayNameId = "OBJECT_LOCATION"
            , DescriptionId = "OBJECT_DESCR_LOCATION"
            )]
        [PropertyOrder(2)]
        public Point Location
        {
            // Reads the TopLeft handle and rounds each coordinate up, so a top-left of (10.2,
            // 19.5) reports as (11, 20).
            get { return (Point.Ceiling(anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].Center)); }
            set
            {
                // Coordinates of zero or below are taken as 0, so setting (-5, 30) places the
                // label at (0, 30). A label cannot be placed above or left of the origin through
                // this setter.
                float x = 0, y = 0;
                if (value.X > 0)
                    x = value.X;
                if (value.Y > 0)
                    y = value.Y;

                // Left column at x, right column at x + width, and the two middle handles at x +
                // width/2.
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterX = x;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.CenterLeft)].CenterX = x;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomLeft)].CenterX = x;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopRight)].CenterX = x + width;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.CenterRight)].CenterX = x + width;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomRight)].CenterX = x + width;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopMiddle)].CenterX = x + width/2;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomMiddle)].CenterX = x + width/2;

                // Rows sit at y, y + height/2 and y + height. With y 30 and height 40 these are
                // 30, 50 and 70.
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterY = y;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.CenterLeft)].CenterY = y + height/2;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomLeft)].CenterY = y + height;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopRight)].CenterY = y;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.CenterRight)].CenterY = y + height/2;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomRight)].CenterY = y + height;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopMiddle)].CenterY = y;
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomMiddle)].CenterY = y + height;
            }
        }

        /// <summary>
        /// Controls whether Paint draws the handles. CheckMouseCoord reports resize cursors only
        /// while this is true.
        /// </summary>
        [Browsable(false)]
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        /// <summary>
        /// MinValue until the StartTime or EndTime setter runs. In Start and End modes it is
        /// formatted like any other value.
        /// </summary>
        protected DateTime m_StartTime = DateTime.MinValue;
        protected DateTime m_EndTime = DateTime.MinValue;

        /// <summary>
        /// Stores the start time and refreshes the text only when the mode depends on it, meaning
        /// the three Start modes and Duration. In any other mode, including the End modes and Text,
        /// the text stays as it is.
        /// </summary>
        [Browsable(false)]
        public DateTime StartTime
        {
            get { return m_StartTime; }
            set
            {
                m_StartTime = value;
                // Date formats use day.month.four-digit-year followed by hours:minutes:seconds on
                // a 24-hour clock. StartTime mode alone shows for example 14:07:09.
                if (mode == OutputMode.StartDateTime) text = m_StartTime.ToString("dd.MM.yyyy HH:mm:ss");
                else if (mode == OutputMode.StartDate) text = m_StartTime.ToString("dd.MM.yyyy");
                else if (mode == OutputMode.StartTime) text = m_StartTime.ToString("HH:mm:ss");
                else if (mode == OutputMode.Duration)
                {
                    // Duration text uses only the Hours, Minutes and Seconds components of the
                    // span, two digits each. Whole days are not shown, so 1 day 2 h 3 min 4 s
                    // reads 02:03:04.
                    TimeSpan ts = HighResClock.CalcTimeSpan(m_StartTime, m_EndTime);
                    text = ts.Hours.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
                }
            }
        }

        /// <summary>
        /// Same pattern as StartTime, for the End modes. In Duration mode each setter recomputes
        /// the span from both stored times, so after setting StartTime and then EndTime the text
        /// reflects the final pair.
        /// </summary>
        [Browsable(false)]
        public DateTime EndTime
        {
            get { return m_EndTime; }
            set
            {
                m_EndTime = value;
                if (mode == OutputMode.EndDateTime) text = m_EndTime.ToString("dd.MM.yyyy HH:mm:ss");
                else if (mode == OutputMode.EndDate) text = m_EndTime.ToString("dd.MM.yyyy");
                else if (mode == OutputMode.EndTime) text = m_EndTime.ToString("HH:mm:ss");
                else if (mode == OutputMode.Duration)
                {
                    TimeSpan ts = HighResClock.CalcTimeSpan(m_StartTime, m_EndTime);
                    text = ts.Hours.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
                }
            }
        }

        /// <summary>
        /// Plain assignment with no mode check. In a non-Text mode, the next Mode change or
        /// matching StartTime or EndTime change replaces this value.
        /// </summary>
        [GlobalizedProperty(
            CategoryId = "TXTOUT_OTHERS"
            , DisplayNameId = "OBJECT_TEXT"
            , DescriptionId = "TXTOUT_DESCR_TEXT"
            )]
        [PropertyOrder(3)]
        public string Text
        {
            get { return text; }
            set
            {
                text = value;
            }
        }

        /// <summary>
        /// Assignment formats the text from DateTime.Now or from the stored start and end times,
        /// depending on the new value. ReadFrom also assigns through this property, not the field.
        /// </summary>
        [GlobalizedProperty(
            CategoryId = "TXTOUT_OTHERS"
            , DisplayNameId = "OBJECT_MODE"
            , DescriptionId = "OBJECT_MODE_DESCR_TEXT"
            )]
        [PropertyOrder(4)]
        public OutputMode Mode
        {
            get { return mode; }
            // Choosing a mode formats the text once, at that moment. Current* modes take
            // DateTime.Now only here, so the shown time does not advance by itself. Text leaves
            // the text unchanged so that typed text is kept.
            set
            {
                mode = value;
                if (mode == OutputMode.Text) return;
                else if (mode == OutputMode.CurrentDateTime)
                {
                    text = DateTime.Now.ToString("dd.MM.yyyy HH:mm:ss");
                    return;
                }
                else if (mode == OutputMode.CurrentDate)
                {
                    text = DateTime.Now.ToString("dd.MM.yyyy");
                    return;
                }
                else if (mode == OutputMode.CurrentTime)
                {
                    text = DateTime.Now.ToString("HH:mm:ss");
                    return;
                }
                else if (mode == OutputMode.StartDateTime)
                {
                    // Start and End branches format the stored m_StartTime and m_EndTime, which
                    // stay at MinValue until their setters have been called.
                    text = m_StartTime.ToString("dd.MM.yyyy HH:mm:ss");
                    return;
                }
                else if (mode == OutputMode.StartDate)
                {
                    text = m_StartTime.ToString("dd.MM.yyyy");
                    return;
                }
                else if (mode == OutputMode.StartTime)
                {
                    text = m_StartTime.ToString("HH:mm:ss");
                    return;
                }
                else if (mode == OutputMode.EndDateTime)
                {
                    text = m_EndTime.ToString("dd.MM.yyyy HH:mm:ss");
                    return;
                }
                else if (mode == OutputMode.EndDate)
                {
                    text = m_EndTime.ToString("dd.MM.yyyy");
                    return;
                }
                else if (mode == OutputMode.EndTime)
                {
                    text = m_EndTime.ToString("HH:mm:ss");
                    return;
                }
                else if (mode == OutputMode.Duration)
                {
                    TimeSpan ts = HighResClock.CalcTimeSpan(m_StartTime, m_EndTime);
                    text = ts.Hours.ToString("00") + ":" + ts.Minutes.ToString("00") + ":" + ts.Seconds.ToString("00");
                }
            }
        }

        /// <summary>
        /// Brush colour for the text in Standard painting, stored in XML as an ARGB integer.
        /// </summary>
        protected Color txtColor = Color.Black;

        [GlobalizedProperty(
            CategoryId = "TXTOUT_OTHERS"
            , DisplayNameId = "OBJECT_TXTCOL"
            , DescriptionId = "TXTOUT_DESCR_TXTCOL"
            )]
        [PropertyOrder(5)]
        public Color TxtColor
        {
            get { return txtColor; }
            set
            {
                txtColor = value;
            }
        }

        /// <summary>
        /// Stores the reference as given. The copy constructor goes through this setter, so a copy
        /// and its source share one Font object.
        /// </summary>
        [GlobalizedProperty(
            CategoryId = "TXTOUT_OTHERS"
            , DisplayNameId = "OBJECT_TXTFNT"
            , DescriptionId = "OBJECT_DESCR_TXTFNT"
            )]
        [PropertyOrder(6)]
        public Font TxtFont
        {
            get { return textFont; }
            set
            {
                textFont = value;
            }
        }

        /// <summary>
        /// Scans handles in index order and reports the first one whose own Selected flag is set,
        /// so if several are selected TopLeft wins over TopMiddle, and so on. Returns None when no
        /// handle is selected.
        /// </summary>
        [Browsable(false)]
        public TextLabelAnchors SelectedAnchor
        {
            get
            {
                for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                    if (anchors[i].Selected)
                        return IntToTextLabelAnchors(i);
                return TextLabelAnchors.None;
            }
        }

        /// <summary>
        /// Builds a new Region on each call, spanning from the TopLeft corner to the TopRight x and
        /// the BottomRight y, in model coordinates without scroll offset. With TopLeft (10,20),
        /// width 100 and height 40, the region is 100 by 40 at (10,20).
        /// </summary>
        [Browsable(false)]
        public Region DrawRegion
        {
            get
            {
                float tlX = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterX;
                float tlY = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterY;
                float brX = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopRight)].CenterX;
                float brY = anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomRight)].CenterY;
                RectangleF rc = new RectangleF(tlX, tlY, brX - tlX, brY - tlY);
                Region rg = new Region(rc);
                return rg;
            }
        }

        /// <summary>
        /// Leaves width and height at 0, with every handle a fresh Anchor from its parameterless
        /// constructor. ReadFrom reads into the existing TopLeft object, so it needs all slots
        /// filled, as this constructor does.
        /// </summary>
        public TextLabel()
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                anchors[i] = new Anchor();
        }

        /// <summary>
        /// Walks one Anchor clockwise around the box from the top-left point and stores a clone at
        /// each stop, so every slot owns its own object. With inTL (10,20), inW 100 and inH 40, the
        /// stops are TopMiddle (60,20), TopRight (110,20), CenterRight (110,40), BottomRight
        /// (110,60), BottomMiddle (60,60), BottomLeft (10,60) and CenterLeft (10,40). inW and inH
        /// are stored as given, without the setters' zero clamp.
        /// </summary>
        public TextLabel(PointF inTL, float inW, float inH)
        {
            width = inW;
            height = inH;
            Anchor anchor = new Anchor(inTL);
            anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)] = anchor.Clone();
            float halfWidth = width/2;
            float halfHeight = height/2;
            anchor.CenterX += halfWidth;
            anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopMiddle)] = anchor.Clone();
            anchor.CenterX += halfWidth;
            anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopRight)] = anchor.Clone();
            anchor.CenterY += halfHeight;
            anchors[TextLabelAnchorsToInt(TextLabelAnchors.CenterRight)] = anchor.Clone();
            anchor.CenterY += halfHeight;
            anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomRight)] = anchor.Clone();
            anchor.CenterX -= halfWidth;
            anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomMiddle)] = anchor.Clone();
            anchor.CenterX -= halfWidth;
            anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomLeft)] = anchor.Clone();
            anchor.CenterY -= halfHeight;
            anchors[TextLabelAnchorsToInt(TextLabelAnchors.CenterLeft)] = anchor.Clone();
        }

        /// <summary>
        /// Deep-copies the handles with Anchor.Clone, so moving the copy does not move the source.
        /// Sizes, flags, colours, text and mode are copied by value.
        /// </summary>
        public TextLabel(TextLabel rhs)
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
            mode = rhs.mode;
            txtColor = rhs.txtColor;
            this.TxtFont = rhs.TxtFont;
        }

        /// <summary>
        /// Returns an independent label through the copy constructor. Only the Font object is
        /// shared with the source.
        /// </summary>
        public TextLabel Clone()
        {
            return new TextLabel(this);
        }

        /// <summary>
        /// Draws in screen coordinates by adding scrollOffset to each model coordinate. Standard
        /// mode draws the text inside the label box and, if the label is selected, all eight
        /// handles. Outline mode draws a dashed blue frame of the current width and height, and any
        /// other mode draws nothing.
        /// </summary>
        public virtual void Paint(Graphics g, Rectangle clipRectangle, Size scrollOffset, int MAX_DRAW_WIDTH, int MAX_DRAW_HEIGHT, PaintMode pm)
        {
            if (clipRectangle.Top + scrollOffset.Width >= MAX_DRAW_WIDTH && clipRectangle.Left + scrollOffset.Height >= MAX_DRAW_HEIGHT)
                return;
            // Box edges come from the TopLeft corner, the TopRight x and the BottomRight y, the
            // same corners DrawRegion uses.
            float tlX = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterX + scrollOffset.Width;
            float tlY = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterY + scrollOffset.Height;
            float brX = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopRight)].CenterX + scrollOffset.Width;
            float brY = anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomRight)].CenterY + scrollOffset.Height;
            switch (pm)
            {
                case PaintMode.Standard:
                {
                    // Null or empty text skips the string, but the handles are still drawn when
                    // the label is selected.
                    if (!string.IsNullOrEmpty(text))
                    {
                        StringFormat strFormat = new StringFormat();
                        // Text that does not fit is cut with an ellipsis. Each line is centred
                        // horizontally in the box, and the text starts at the top of the box
                        // because only Alignment is set. A new SolidBrush is created on each call
                        // from txtColor.
                        strFormat.Trimming = StringTrimming.EllipsisCharacter;
                        strFormat.Alignment = StringAlignment.Center;
                        SizeF szString = g.MeasureString(text, this.textFont);
                        PointF ptTextOrigin = new PointF(tlX, tlY);
                        RectangleF rcDrawRect = new RectangleF(tlX, tlY, brX - tlX, brY - tlY);
                        ptTextOrigin.X += width/2;
                        ptTextOrigin.Y += height/2;
                        ptTextOrigin.X -= szString.Width/2;
                        ptTextOrigin.Y -= szString.Height/2;

                        g.DrawString(this.text, this.textFont, new SolidBrush(this.txtColor), rcDrawRect);
                    }
                    if (selected)
                    {
                        // Handles get the same clip, offset and paint mode so they line up with
                        // the text box.
                        for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                            anchors[i].Paint(g, clipRectangle, scrollOffset, MAX_DRAW_WIDTH, MAX_DRAW_HEIGHT, pm);
                    }
                } break;

                case PaintMode.Outline:
                {
                    // The pen is 2 units wide, with a dash pattern of 5 on and 2 off, measured in
                    // multiples of the pen width.
                    Pen p = new Pen(Color.Blue, 2);
                    p.DashPattern = new float[2] {5, 2};
                    g.DrawRectangle(p, tlX, tlY, width, height);
                } break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Hit test against the label body. The box starts at the TopLeft centre shifted by
        /// scrollOffset and spans width by height, with edges counted as inside. With TopLeft
        /// (10,20), size 100x40 and offset (5,0), the point (115,60) hits and (115.5,60) misses.
        /// </summary>
        public bool Clicked(PointF cp, Size scrollOffset)
        {
            RectangleF rTL = new RectangleF(anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].Center + scrollOffset, new SizeF(width, height));
            return (cp.X >= rTL.Left && cp.X <= rTL.Left + rTL.Width && cp.Y >= rTL.Top && cp.Y <= rTL.Top + rTL.Height);
        }

        /// <summary>
        /// True when the point lies on any of the eight handles, as decided by each Anchor's own
        /// Clicked. The body is not tested.
        /// </summary>
        public bool ClickedAnchor(PointF cp, Size scrollOffset)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                if (anchors[i].Clicked(cp, scrollOffset))
                    return true;
            return false;
        }

        /// <summary>
        /// Handles are tested first, in index order, so a point on a handle reports that handle
        /// rather than Inside. Only then is the body tested, and a point outside both gives None.
        /// The body box is bounded by the BottomLeft and BottomRight x and by the TopLeft and
        /// BottomLeft y, with edges included.
        /// </summary>
        public TextLabelAnchors AnchorClicked(PointF cp, Size scrollOffset)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                if (anchors[i].Clicked(cp, scrollOffset))
                    return IntToTextLabelAnchors(i);
            if (cp.X >= anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomLeft)].CenterX + scrollOffset.Width && cp.X <= anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomRight)].CenterX + scrollOffset.Width && cp.Y >= anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterY + scrollOffset.Height && cp.Y <= anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomLeft)].CenterY + scrollOffset.Height)
                return TextLabelAnchors.Inside;
            return TextLabelAnchors.None;
        }

        /// <summary>
        /// Chooses the pointer shape while hovering; an unselected label never changes the cursor.
        /// Corner handles get diagonal arrows (TopLeft and BottomRight NWSE, TopRight and
        /// BottomLeft NESW), middle handles get vertical or horizontal arrows, and the body gets
        /// the four-way move cursor. Anywhere else, Current is passed back unchanged.
        /// </summary>
        public Cursor CheckMouseCoord(PointF cp, Size scrollOffset, Cursor Current)
        {
            if (!selected)
                return Current;
            // Bottom-row handles are checked first, so where handles overlap, for example at
            // height 0, the bottom handle's cursor is used.
            if (anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomLeft)].Clicked(cp, scrollOffset))
                return System.Windows.Forms.Cursors.SizeNESW;
            if (anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomMiddle)].Clicked(cp, scrollOffset))
                return System.Windows.Forms.Cursors.SizeNS;
            if (anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomRight)].Clicked(cp, scrollOffset))
                return System.Windows.Forms.Cursors.SizeNWSE;
            if (anchors[TextLabelAnchorsToInt(TextLabelAnchors.CenterLeft)].Clicked(cp, scrollOffset))
                return System.Windows.Forms.Cursors.SizeWE;
            if (anchors[TextLabelAnchorsToInt(TextLabelAnchors.CenterRight)].Clicked(cp, scrollOffset))
                return System.Windows.Forms.Cursors.SizeWE;
            if (anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].Clicked(cp, scrollOffset))
                return System.Windows.Forms.Cursors.SizeNWSE;
            if (anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopMiddle)].Clicked(cp, scrollOffset))
                return System.Windows.Forms.Cursors.SizeNS;
            if (anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopRight)].Clicked(cp, scrollOffset))
                return System.Windows.Forms.Cursors.SizeNESW;
            if (cp.X >= anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomLeft)].CenterX + scrollOffset.Width && cp.X <= anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomRight)].CenterX + scrollOffset.Width && cp.Y >= anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterY + scrollOffset.Height && cp.Y <= anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomLeft)].CenterY + scrollOffset.Height)
                return System.Windows.Forms.Cursors.SizeAll;
            return Current;
        }


        /// <summary>
        /// Moves every handle by the mouse delta and returns the area to repaint: the union of the
        /// handle bounds before and after the move, each widened by 6 on every side, in model
        /// coordinates. With handles spanning x 10..110 and a move of +5, xMin stays 4 and xMax
        /// becomes 121, giving a width of 117.
        /// </summary>
        public Rectangle ChangePosition(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset)
        {
            // Starting at the int extremes lets the first handle set each bound. Math.Min and
            // Math.Max work on floats here, and the int casts truncate toward zero.
            int xMin = int.MaxValue, yMin = int.MaxValue, xMax = int.MinValue, yMax = int.MinValue;
            int i;
            for (i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                xMin = (int) Math.Min(xMin, anchors[i].CenterX - 6);
                xMax = (int) Math.Max(xMax, anchors[i].CenterX + 6);
                yMin = (int) Math.Min(yMin, anchors[i].CenterY - 6);
                yMax = (int) Math.Max(yMax, anchors[i].CenterY + 6);
            }
            // The two mouse points are used only as a difference, so both must be in the same
            // coordinate space.
            float delX = newMousePoint.X - prevMousePoint.X;
            float delY = newMousePoint.Y - prevMousePoint.Y;
            for (i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                anchors[i].CenterX += delX;
                anchors[i].CenterY += delY;
            }
            for (i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                xMin = (int) Math.Min(xMin, anchors[i].CenterX - 6);
                xMax = (int) Math.Max(xMax, anchors[i].CenterX + 6);
                yMin = (int) Math.Min(yMin, anchors[i].CenterY - 6);
                yMax = (int) Math.Max(yMax, anchors[i].CenterY + 6);
            }
            Rectangle rc = new Rectangle(xMin, yMin, xMax - xMin, yMax - yMin);
            return (rc);
        }

        /// <summary>
        /// Resizes by dragging selectedAnchor. Each case works out the new width, height and
        /// top-left corner, then all handles are rebuilt from them. rc receives the repaint area,
        /// which is the union of the handle bounds before and after the change, widened by 6; the
        /// return value is the cursor for that handle.
        /// </summary>
        public Cursor ChangeSize(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset, TextLabelAnchors selectedAnchor, ref Rectangle rc)
        {
            float delX = newMousePoint.X - prevMousePoint.X;
            float delY = newMousePoint.Y - prevMousePoint.Y;
            float newHeight = 0;
            float newWidth = 0;
            float newX = 0;
            float newY = 0;
            Cursor c = Cursors.Default;
            int xMin = int.MaxValue, yMin = int.MaxValue, xMax = int.MinValue, yMax = int.MinValue;
            int i;
            for (i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                xMin = (int) Math.Min(xMin, anchors[i].CenterX - 6);
                xMax = (int) Math.Max(xMax, anchors[i].CenterX + 6);
                yMin = (int) Math.Min(yMin, anchors[i].CenterY - 6);
                yMax = (int) Math.Max(yMax, anchors[i].CenterY + 6);
            }
            // rc is set before the switch so that the default path still hands back the current
            // bounds. That path covers None, Inside and any other non-handle value, and returns
            // Cursors.Default with the label unchanged.
            rc = new Rectangle(xMin, yMin, xMax - xMin, yMax - yMin);
            switch (selectedAnchor)
            {
                case TextLabelAnchors.TopLeft:
                {
                    // On left and top handles the delta is reversed, so moving the mouse left or
                    // up grows the box. Dragging TopLeft from (50,50) to (40,45) adds 10 to the
                    // width and 5 to the height. The new top-left is the mouse point minus the
                    // scroll offset.
                    delX = prevMousePoint.X - newMousePoint.X;
                    delY = prevMousePoint.Y - newMousePoint.Y;
                    newHeight = height + delY;
                    newWidth = width + delX;
                    newX = newMousePoint.X - scrollOffset.Width;
                    newY = newMousePoint.Y - scrollOffset.Height;
                    c = Cursors.SizeNWSE;
                } break;
                // Only the height changes. x stays at the current TopLeft, and the top edge
                // follows the mouse y.
                case TextLabelAnchors.TopMiddle:
                {
                    delY = prevMousePoint.Y - newMousePoint.Y;
                    newHeight = height + delY;
                    newWidth = width;
                    newX = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterX;
                    newY = newMousePoint.Y - scrollOffset.Height;
                    c = Cursors.SizeNS;
                } break;
                case TextLabelAnchors.TopRight:
                {
                    delX = newMousePoint.X - prevMousePoint.X;
                    delY = prevMousePoint.Y - newMousePoint.Y;
                    newHeight = height + delY;
                    newWidth = width + delX;
                    newX = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterX;
                    newY = newMousePoint.Y - scrollOffset.Height;
                    c = Cursors.SizeNESW;
                } break;
                // Only the width changes; the left edge follows the mouse x and the top stays at
                // the current TopLeft y.
                case TextLabelAnchors.CenterLeft:
                {
                    delX = prevMousePoint.X - newMousePoint.X;
                    newHeight = height;
                    newWidth = width + delX;
                    newX = newMousePoint.X - scrollOffset.Width;
                    newY = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterY;
                    c = Cursors.SizeWE;
                } break;
                case TextLabelAnchors.BottomLeft:
                {
                    delX = prevMousePoint.X - newMousePoint.X;
                    delY = newMousePoint.Y - prevMousePoint.Y;
                    newHeight = height + delY;
                    newWidth = width + delX;
                    newX = newMousePoint.X - scrollOffset.Width;
                    newY = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterY;
                    c = Cursors.SizeNESW;
                } break;
                case TextLabelAnchors.BottomMiddle:
                {
                    delY = newMousePoint.Y - prevMousePoint.Y;
                    newHeight = height + delY;
                    newWidth = width;
                    newX = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterX;
                    newY = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterY;
                    c = Cursors.SizeNS;
                } break;
                // Right and bottom handles keep TopLeft fixed and add the plain delta. Dragging
                // from (200,100) to (210,95) gives width +10 and height -5.
                case TextLabelAnchors.BottomRight:
                {
                    delX = newMousePoint.X - prevMousePoint.X;
                    delY = newMousePoint.Y - prevMousePoint.Y;
                    newHeight = height + delY;
                    newWidth = width + delX;
                    newX = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterX;
                    newY = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterY;
                    c = Cursors.SizeNWSE;
                } break;
                case TextLabelAnchors.CenterRight:
                {
                    delX = newMousePoint.X - prevMousePoint.X;
                    newHeight = height;
                    newWidth = width + delX;
                    newX = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterX;
                    newY = anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].CenterY;
                    c = Cursors.SizeWE;
                } break;
                default:
                    return (c);
            }
            // Results go straight into the fields, not through the Width and Height setters, so
            // the zero clamp there does not apply. The handle rebuild below uses the same
            // clockwise walk as the sizing constructor.
            width = newWidth;
            height = newHeight;
            PointF newTopLeft = new PointF(newX, newY);
            Anchor anchor = new Anchor(newTopLeft);
            anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)] = anchor.Clone();
            float halfWidth = width/2;
            float halfHeight = height/2;
            anchor.CenterX += halfWidth;
            anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopMiddle)] = anchor.Clone();
            anchor.CenterX += halfWidth;
            anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopRight)] = anchor.Clone();
            anchor.CenterY += halfHeight;
            anchors[TextLabelAnchorsToInt(TextLabelAnchors.CenterRight)] = anchor.Clone();
            anchor.CenterY += halfHeight;
            anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomRight)] = anchor.Clone();
            anchor.CenterX -= halfWidth;
            anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomMiddle)] = anchor.Clone();
            anchor.CenterX -= halfWidth;
            anchors[TextLabelAnchorsToInt(TextLabelAnchors.BottomLeft)] = anchor.Clone();
            anchor.CenterY -= halfHeight;
            anchors[TextLabelAnchorsToInt(TextLabelAnchors.CenterLeft)] = anchor.Clone();
            // xMin to yMax still hold the bounds from before the change, so this loop extends them
            // to cover both states.
            for (i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                xMin = (int) Math.Min(xMin, anchors[i].CenterX - 6);
                xMax = (int) Math.Max(xMax, anchors[i].CenterX + 6);
                yMin = (int) Math.Min(yMin, anchors[i].CenterY - 6);
                yMax = (int) Math.Max(yMax, anchors[i].CenterY + 6);
            }
            rc = new Rectangle(xMin, yMin, xMax - xMin, yMax - yMin);
            return (c);
        }

        /// <summary>
        /// Writes one TextLabel element with the settings as attributes and a TopLeft child holding
        /// only that anchor. The other seven handles are not stored, because ReadFrom rebuilds them
        /// from TopLeft, Width and Height. szStartElementName is only passed on to the anchor.
        /// </summary>
        public virtual void SaveTo(System.Xml.XmlTextWriter x, string szStartElementName)
        {
            // Font style flags are stored as their integer value and cast back to FontStyle on
            // load.
            int fs = (int) this.textFont.Style;
            x.WriteStartElement("TextLabel");
            x.WriteAttributeString("Width", UTILS.ValueToString(width));
            x.WriteAttributeString("Height", UTILS.ValueToString(height));

            // Booleans are written with ToString, giving True or False, which ReadFrom compares
            // against bool.TrueString. Colours go out as signed ARGB integers.
            x.WriteAttributeString("Filled", filled.ToString());
            x.WriteAttributeString("Color", color.ToArgb().ToString());
            x.WriteAttributeString("Bordered", bordered.ToString());
            x.WriteAttributeString("BrdColor", brdColor.ToArgb().ToString());
            // Text is written before Mode, and that order matters on load. ReadFrom assigns Mode
            // through its setter after reading Text, so any mode other than Text regenerates the
            // text over the saved string.
            x.WriteAttributeString("Text", text);
            x.WriteAttributeString("TxtColor", txtColor.ToArgb().ToString());
            x.WriteAttributeString("Mode", ((int) mode).ToString());
            x.WriteAttributeString("Fontname", this.textFont.Name);
            x.WriteAttributeString("Fontsize", UTILS.ValueToString(this.textFont.Size));
            x.WriteAttributeString("Fontstyle", fs.ToString());

            x.WriteStartElement("TopLeft");
            anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].SaveTo(x, szStartElementName);
            x.WriteEndElement();
            x.WriteEndElement();
            x.Flush();
        }

        /// <summary>
        /// Expects the reader positioned on the TextLabel element. Attributes are read in document
        /// order into fields or locals. The reader then moves to the TopLeft child, reads that
        /// anchor and skips ahead to the next end element. Finally the saved size is applied
        /// through the Width and Height setters, which rebuild the remaining handles from the
        /// loaded TopLeft.
        /// </summary>
        public virtual void ReadFrom(System.Xml.XmlTextReader x, string szStartElementName)
        {
            // These locals shadow the fields, so the size is applied only after the TopLeft anchor
            // is known. A missing Width or Height attribute leaves 0.
            float width = 0;
            float height = 0;
            string fontname = null;
            // Fontsize defaults to 10 and Fontstyle to 0, the regular style, but both are used
            // only when a Fontname attribute is present.
            float fontsize = 10;
            int fontstyle = 0;
            //Take properties as attributes
            while (x.MoveToNextAttribute())
            {
                if (x.Name == "Width")
                {
                    width = UTILS.ParseForFloat(x.Value);
                }
                if (x.Name == "Height")
                {
                    height = UTILS.ParseForFloat(x.Value);
                }

                if (x.Name == "Filled")
                {
                    // Only the exact string True counts as true. Anything else, including
                    // lower-case true, reads as false.
                    filled = (x.Value == bool.TrueString);
                }
                if (x.Name == "Color")
                {
                    color = Color.FromArgb(UTILS.ParseForInt(x.Value));
                }
                if (x.Name == "Bordered")
                {
                    bordered = (x.Value == bool.TrueString);
                }
                if (x.Name == "BrdColor")
                {
                    brdColor = Color.FromArgb(UTILS.ParseForInt(x.Value));
                }
                if (x.Name == "Text")
                {
                    text = x.Value;
                }
                if (x.Name == "TxtColor")
                {
                    txtColor = Color.FromArgb(UTILS.ParseForInt(x.Value));
                }
                if (x.Name == "Mode")
                {
                    // Goes through the Mode setter, not the field. Current modes stamp the load
                    // time, Start, End and Duration modes format the times held at this point, and
                    // Text keeps the Text attribute read earlier.
                    Mode = (OutputMode)UTILS.ParseForInt(x.Value);
                }
                if (x.Name == "Fontname")
                {
                    fontname = x.Value;
                }
                if (x.Name == "Fontsize")
                {
                    fontsize = UTILS.ParseForFloat(x.Value);
                }
                if (x.Name == "Fontstyle")
                {
                    fontstyle = UTILS.ParseForInt(x.Value);
                }
            }
            // Without a Fontname attribute the existing font is kept.
            if (fontname != null) this.textFont = new Font(fontname, fontsize, (FontStyle)fontstyle);

            // Read leaves the attribute position and advances to the next node. TopLeft is read
            // only if it is that very next node.
            x.Read();
            if (x.NodeType == XmlNodeType.Element && (x.Name == "TopLeft"))
            {
                // Steps past the TopLeft start tag before handing the reader to the anchor.
                x.Read();
                anchors[TextLabelAnchorsToInt(TextLabelAnchors.TopLeft)].ReadFrom(x, szStartElementName);
            }
            // Skips any nodes left until the first end element, and that is where the caller gets
            // the reader back.
            while (x.NodeType != XmlNodeType.EndElement)
            {
                x.Read();
            }
            // Width is set first, then Height. Each setter rebuilds all handles from TopLeft, and
            // the second call uses both new values, so the final grid matches the saved size.
            this.Width = width;
            this.Height = height;
        }
    };
}
