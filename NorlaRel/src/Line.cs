/*
 * Models a drawable line as three anchors (start, middle, end) plus arrow ends, colour, a
 * Linestyle and item and action parameters. Anchor coordinates are stored without scrolling:
 * Paint, the hit tests and the cursor checks take the scroll offset as an argument and apply it as
 * they go. Dragging through ChangePosition or the Location setter shifts all three anchors
 * together. Resizing through ChangeSize moves one end and rebuilds the middle from the two ends.
 * Selection is held on the anchors, and SetSelectedAnchor keeps the line's own flag in step with
 * them. SaveTo writes a Line element whose children ReadFrom expects back in the same order.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Windows.Forms;
using System.ComponentModel;
using TordeVel;

namespace NorlaRel
{
    /// <summary>
    /// Summary description for Line.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
    public class Line : IUMLtoXML
    {
        private ArrowEnds arrows;
        /// <summary>
        /// These three parameter objects are created with the line, so a default-constructed Line
        /// can be painted and saved without setting them first.
        /// </summary>
        private Itemparam m_Itemparam = new Itemparam();
        private Actionparam m_Actionparam = new Actionparam();
        private Linestyle m_Linestyle = new Linestyle();
        private bool selected = false;
        private Anchor start = new Anchor();
        /// <summary>
        /// The middle anchor is kept as its own object. It moves with the others when the whole
        /// line is dragged, and it is rebuilt with Anchor.MidAnchor whenever one end is moved on
        /// its own.
        /// </summary>
        private Anchor mid = new Anchor();
        private Anchor end = new Anchor();
        private Color color = Color.Black;

        /// <summary>
        /// Turns the Arrows attribute text written by SaveTo back into the enum. The cases are the
        /// enum member names that ArrowEnds.ToString produces, and any other text, including null,
        /// falls through to None.
        /// </summary>
        public static ArrowEnds StringToArrowEnds(string x)
        {
            switch (x)
            {
                case "None":
                    return ArrowEnds.None;
                case "Starting":
                    return ArrowEnds.Starting;
                case "Ending":
                    return ArrowEnds.Ending;
                case "Both":
                    return ArrowEnds.Both;
            }
            return ArrowEnds.None;
        }

        #region Properties
        [PropertyOrder(0), GlobalizedProperty(CategoryId = "LINE_OTHERS", DisplayNameId = "LINE_START", DescriptionId = "LINE_DESCR_START")]
        public Anchor Start
        {
            get { return start; }
            // The setter stores a Clone of the value rather than the caller's object. The same is
            // done for Mid, End, ItemParam and Action.
            set { start = value.Clone(); }
        }

        [PropertyOrder(1), GlobalizedProperty(CategoryId = "LINE_OTHERS", DisplayNameId = "LINE_MID", DescriptionId = "LINE_DESCR_MID")]
        public Anchor Mid
        {
            get { return mid; }
            set { mid = value.Clone(); }
        }

        [PropertyOrder(2), GlobalizedProperty(CategoryId = "LINE_OTHERS", DisplayNameId = "LINE_END", DescriptionId = "LINE_DESCR_END")]
        public Anchor End
        {
            get { return end; }
            set { end = value.Clone(); }
        }

        [PropertyOrder(3), GlobalizedProperty(CategoryId = "SQUARE_OTHERS", DisplayNameId = "OBJECT_LOCATION", DescriptionId = "OBJECT_DESCR_LOCATION")]
        public Point Location
        {
            // Point.Ceiling rounds the start anchor's float centre up. For example, (10.2, 4.0)
            // becomes (11, 4).
            get { return Point.Ceiling(start.Center); }
            set
            {
                // Negative coordinates are clamped to 0. The shift (dx, dy) is measured before
                // start moves, so mid and end keep their offsets from start. For example, with
                // start at (10, 20) and a new value of (-5, 30), start goes to (0, 30), and mid
                // and end move by (-10, +10).
                float x = value.X > 0 ? value.X : 0;
                float y = value.Y > 0 ? value.Y : 0;

                float dx = x - start.CenterX;
                float dy = y - start.CenterY;

                start.CenterX = x;
                start.CenterY = y;
                mid.CenterX += dx;
                mid.CenterY += dy;
                end.CenterX += dx;
                end.CenterY += dy;

            }
        }
        [PropertyOrder(4), GlobalizedProperty(CategoryId = "LINE_OTHERS", DisplayNameId = "LINE_ARROWS", DescriptionId = "LINE_DESCR_ARROWS")]
        public ArrowEnds Arrows
        {
            get { return arrows; }
            set { arrows = value; }
        }
        [Browsable(false)]
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        [Browsable(false)]
        public float Height
        {
            get
            {
                // Returns the vertical extent of the three anchor centres, which is the largest Y
                // minus the smallest. Width does the same with X. Starting min at float.MaxValue
                // and max at float.MinValue lets the first comparison take the anchor's value.
                float min = float.MaxValue;
                float max = float.MinValue;
                min = Math.Min(min, start.CenterY);
                min = Math.Min(min, mid.CenterY);
                min = Math.Min(min, end.CenterY);
                max = Math.Max(max, start.CenterY);
                max = Math.Max(max, mid.CenterY);
                max = Math.Max(max, end.CenterY);
                return max - min;
            }
        }

        [Browsable(false)]
        public float Width
        {
            get
            {
                float min = float.MaxValue;
                float max = float.MinValue;
                min = Math.Min(min, start.CenterX);
                min = Math.Min(min, mid.CenterX);
                min = Math.Min(min, end.CenterX);
                max = Math.Max(max, start.CenterX);
                max = Math.Max(max, mid.CenterX);
                max = Math.Max(max, end.CenterX);
                return max - min;
            }
        }
        [PropertyOrder(5), GlobalizedProperty(CategoryId = "LINE_OTHERS", DisplayNameId = "LINE_COLOR", DescriptionId = "LINE_DESCR_COLOR")]
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }
        [PropertyOrder(6), GlobalizedProperty(CategoryId = "LINE_OTHERS", DisplayNameId = "LINE_STYLE", DescriptionId = "LINE_DESCR_STYLE")]
        public Linestyle Style
        {
            get { return m_Linestyle; }
            set { m_Linestyle = value; }
        }
        [Browsable(false)]
        public bool HasAnchorSelected
        {
            get
            {
                // True if any one anchor is selected. It tests the same condition that
                // SetSelectedAnchor uses to set the selected field.
                return start.Selected || mid.Selected || end.Selected;
            }
        }

        [Browsable(false)]
        public LineAnchors SelectedAnchor
        {
            get
            {
                // All is returned only when every anchor is selected. Otherwise the first selected
                // anchor wins, in the order start, middle, end. So start and end selected without
                // mid gives Start.
                if (start.Selected && mid.Selected && end.Selected)
                    return LineAnchors.All;
                if (start.Selected)
                    return LineAnchors.Start;
                if (mid.Selected)
                    return LineAnchors.Middle;
                if (end.Selected)
                    return LineAnchors.End;
                return LineAnchors.None;
            }
        }
        [PropertyOrder(7), GlobalizedProperty(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ITEM", DescriptionId = "SQUARE_DESCR_ITEM")]
        public Itemparam ItemParam
        {
            get { return m_Itemparam; }
            set { m_Itemparam = value.Clone(); }
        }
        [PropertyOrder(8), GlobalizedProperty(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ACTION", DescriptionId = "SQUARE_DESCR_ACTION")]
        public Actionparam Action
        {
            get { return m_Actionparam; }
            set { m_Actionparam = value.Clone(); }
        }
        #endregion

        #region constructors
        public Line()
        {
        }
        /// <summary>
        /// This is the copy constructor used by Clone. The Linestyle is copied field by field into
        /// the new Linestyle created by this object's initializer, so the copy does not share the
        /// source's instance. Action goes through the property setter, which clones the
        /// already-cloned value again.
        /// </summary>
        public Line( Line rhs )
        {
            start = new Anchor( rhs.start );
            mid = new Anchor( rhs.mid );
            end = new Anchor( rhs.end );
            arrows = rhs.arrows;
            selected = rhs.selected;
            color = rhs.color;
            this.Action = rhs.Action.Clone();
            m_Linestyle.LineLen = rhs.m_Linestyle.LineLen;
            m_Linestyle.SpaceLen = rhs.m_Linestyle.SpaceLen;
            m_Linestyle.Style = rhs.m_Linestyle.Style;
            m_Linestyle.Width = rhs.m_Linestyle.Width;

            // A null Itemparam on the source is carried over as null rather than left at the
            // default instance.
            if (rhs.m_Itemparam != null)
                m_Itemparam = rhs.m_Itemparam.Clone();
            else
                m_Itemparam = null;
        }
        /// <summary>
        /// Builds a horizontal line. The end is sp shifted right by length, and the middle comes
        /// from Anchor.MidAnchor of the two ends. For example, sp (10, 5) with length 40 gives an
        /// end at (50, 5).
        /// </summary>
        public Line( PointF sp, float length )
        {
            start = new Anchor( sp );
            PointF end_point = sp;
            end_point.X += length;
            end = new Anchor( end_point );
            mid = Anchor.MidAnchor( start, end );
        }
        #endregion


        public Line Clone()
        {
            return new Line( this );
        }

        public void SetSelectedAnchor( LineAnchors x )
        {
            // Defaults the flag to true, so the given anchor or anchors become selected.
            SetSelectedAnchor( x, true );
        }

        /// <summary>
        /// Sets or clears the selection of one anchor or all three. None clears every anchor
        /// whatever b is. Afterwards the line's own selected flag is recomputed from the three
        /// anchors, so it stays true while any one of them is still selected.
        /// </summary>
        public void SetSelectedAnchor( LineAnchors x, bool b )
        {
            switch (x)
            {
                case LineAnchors.All:
                    start.Selected = b;
                    mid.Selected = b;
                    end.Selected = b;
                    break;
                case LineAnchors.Start:
                    start.Selected = b;
                    break;
                case LineAnchors.Middle:
                    mid.Selected = b;
                    break;
                case LineAnchors.End:
                    end.Selected = b;
                    break;
                case LineAnchors.None:
                    start.Selected = false;
                    mid.Selected = false;
                    end.Selected = false;
                    break;
            }

            if (start.Selected || mid.Selected || end.Selected)
                selected = true;
            else
                selected = false;
        }

        public void Paint( Graphics g, Rectangle clipRectangle, Size scrollOffset, int MAX_DRAW_WIDTH, int MAX_DRAW_HEIGHT, PaintMode pm )
        {
            // Returns without drawing only when both sums reach their limits; if either sum is
            // below its limit, drawing goes ahead.
            if ((clipRectangle.Top + scrollOffset.Width < MAX_DRAW_WIDTH || 
                clipRectangle.Left + scrollOffset.Height < MAX_DRAW_HEIGHT) == false)
                return;

            // The anchors are cloned before the scroll offset is added, so the stored coordinates
            // are not changed by painting.
            Anchor s = start.Clone();
            s.CenterX += scrollOffset.Width;
            s.CenterY += scrollOffset.Height;
            Anchor m = mid.Clone();
            m.CenterX += scrollOffset.Width;
            m.CenterY += scrollOffset.Height;
            Anchor e = end.Clone();
            e.CenterX += scrollOffset.Width;
            e.CenterY += scrollOffset.Height;
            // The pen takes its colour from Color and its width from the Linestyle. Arrow caps are
            // then set from Arrows.
            System.Drawing.Pen aPen = new System.Drawing.Pen(color);
            aPen.Width = m_Linestyle.Width;
            switch (arrows)
            {
                case ArrowEnds.Starting:
                    aPen.StartCap = LineCap.ArrowAnchor;
                    break;
                case ArrowEnds.Ending:
                    aPen.EndCap = LineCap.ArrowAnchor;
                    break;
                case ArrowEnds.Both:
                    aPen.StartCap = LineCap.ArrowAnchor;
                    aPen.EndCap = LineCap.ArrowAnchor;
                    break;
                case ArrowEnds.None:
                    break;
            }

            switch (pm)
            {
                case PaintMode.Standard:
                    aPen.DashStyle = m_Linestyle.Style;
                    // With a Custom dash style, the Linestyle's LineLen and SpaceLen become the
                    // dash and gap lengths. For example, the defaults of 5 and 2 give five units
                    // drawn, then two skipped.
                    if (aPen.DashStyle == DashStyle.Custom)
                    {
                        Single[] dashValues = { m_Linestyle.LineLen, m_Linestyle.SpaceLen };
                        aPen.DashPattern = dashValues;
                    }
                    // Only start and end form the stroke, so the middle anchor does not bend the
                    // drawn line.
                    g.DrawLine(aPen, s.Center, e.Center);
                    

                    if (selected)
                    {
                        // The stored anchors are painted here, not the shifted copies, and the
                        // scroll offset is passed to them instead.
                        start.Paint( g, clipRectangle, scrollOffset, MAX_DRAW_WIDTH, MAX_DRAW_HEIGHT, pm );
                        mid.Paint( g, clipRectangle, scrollOffset, MAX_DRAW_WIDTH, MAX_DRAW_HEIGHT, pm );
                        end.Paint( g, clipRectangle, scrollOffset, MAX_DRAW_WIDTH, MAX_DRAW_HEIGHT, pm );
                    }
                    break;

                case PaintMode.Outline:
                    // Outline mode ignores arrows, colour and style. It draws a plain blue dashed
                    // line with a 5 and 2 pattern between the shifted ends.
                    aPen.StartCap = System.Drawing.Drawing2D.LineCap.NoAnchor;
                    aPen.EndCap = LineCap.NoAnchor;
                    aPen.Color = System.Drawing.Color.Blue;
                    aPen.DashPattern = new Single[] { 5, 2 };
                    g.DrawLine( aPen, s.Center, e.Center );
                    break;
            }
        }

        public bool Clicked( PointF cp, Size scrollOffset )
        {
            // A hit on any anchor or on the line's body counts. The anchors are tested first and
            // the body last.
            return start.Clicked(cp, scrollOffset) || mid.Clicked(cp, scrollOffset) || end.Clicked(cp, scrollOffset) || IsInside( cp, scrollOffset );
        }

        /// <summary>
        /// Reports which part was hit, in priority order: start, middle, end, then the body. A body
        /// hit is reported as All, which stands for the whole line.
        /// </summary>
        public LineAnchors ClickedWhich( PointF cp, Size scrollOffset)
        {
            if (start.Clicked(cp, scrollOffset))
                return LineAnchors.Start;
            if (mid.Clicked(cp, scrollOffset))
                return LineAnchors.Middle;
            if (end.Clicked(cp, scrollOffset))
                return LineAnchors.End;
            if (IsInside(cp, scrollOffset))
                return LineAnchors.All;
            return LineAnchors.None;
        }

        public Cursor CheckMouseCoord( PointF cp, Size scrollOffset, Cursor Current )
        {
            // Cursor feedback is given only for a selected line. Start and end give the resize
            // cursor, the body gives the move cursor, and anything else keeps the caller's current
            // cursor. There is no separate case for the middle anchor; a point on it gets the move
            // cursor only if IsInside also holds.
            if (!selected)
                return Current;
            if (start.Clicked(cp, scrollOffset))
                return Cursors.SizeNS;
            if (end.Clicked(cp, scrollOffset))
                return Cursors.SizeNS;
            if (IsInside(cp, scrollOffset))
                return Cursors.SizeAll;
            return Current;
        }

        public ElementFunction CheckMouseCoordForAction(PointF cp, Size scrollOffset)
        {
            // Only the line's body is tested, not its anchors. A hit returns the function from the
            // Action parameters.
            if (IsInside(cp, scrollOffset))
                  return Action.ElemFunction;
            return ElementFunction.None;
        }

        /// <summary>
        /// Tests whether the point lies in a band Style.Width thick around the segment from Start
        /// to End, with the scroll offset added to both ends. The test is split three ways. Ends
        /// whose X values are within 2 of each other count as vertical. Ends whose Y values are
        /// within 2 of each other count as horizontal. Anything else goes to the general sloped
        /// case.
        /// </summary>
        private bool IsInside( PointF cp, Size scrollOffset )
        {
            float xs, xe, ys, ye, x1, x2, y1, y2, a, b, c, d;
            if ((Start.CenterX >= (End.CenterX - 2) && Start.CenterX <= (End.CenterX + 2)))// for a vertical line
            {
                xs = x1 = Math.Min(Start.CenterX, End.CenterX) + scrollOffset.Width - (Style.Width / 2); 
                xe = x2 = Math.Max(Start.CenterX, End.CenterX) + scrollOffset.Width + (Style.Width / 2); 
                ys = y1 = Start.CenterY + scrollOffset.Height; 
                ye = y2 = End.CenterY + scrollOffset.Height; 

                a = float.PositiveInfinity;
                c = float.PositiveInfinity;
                b = d = 0;

                // The hit test is a box Style.Width wide around the X of the line. It spans the
                // X and Y ranges between the two ends, whichever of them is left or higher.
                if (cp.X >= xs && cp.X <= xe && cp.Y >= Math.Min(ys, ye) && cp.Y <= Math.Max(ys, ye))
                    return true;
                return false;

            }
            else if ((Start.CenterY >= (End.CenterY - 2) && Start.CenterY <= (End.CenterY + 2)))// for a horizontal line
            {
                // For a horizontal line the upper and lower bounds are flat (slopes a and c are
                // 0), at start Y plus and minus half the width. For example, start Y 100 with
                // width 2 accepts Y from 99 to 101.
                xs = x1 = Start.CenterX + scrollOffset.Width;
                xe = x2 = End.CenterX + scrollOffset.Width; 
                ys = y1 = Start.CenterY + scrollOffset.Height + (Style.Width/2); 
                ye = y2 = Start.CenterY + scrollOffset.Height - (Style.Width/2);

                a = 0;
                b = y1;
                c = 0;
                d = y2;
            }
            else
            {
                // For a sloped line the upper and lower edges are two parallel lines through the
                // ends, shifted up and down by half the width. The band is therefore Style.Width
                // tall measured vertically. The vertical case has already caught ends whose X
                // values are within 2 of each other, so xe - xs is not zero here.
                xs = x1 = Start.CenterX + scrollOffset.Width;
                ys = Start.CenterY + scrollOffset.Height + (Style.Width / 2);
                ye = Start.CenterY + scrollOffset.Height - (Style.Width / 2);
                xe = x2 = End.CenterX + scrollOffset.Width;
                y1 = End.CenterY + scrollOffset.Height + (Style.Width / 2);
                y2 = End.CenterY + scrollOffset.Height - (Style.Width / 2);

                // The slope of each edge is (end Y - start Y) / (end X - start X), and b and d are
                // their intercepts. For example, start (0, 0), end (10, 10) and width 2 give a = c
                // = 1, b = 1 and d = -1. At X 5 this accepts Y from 4 to 6.
                a = (y1 - ys) / (xe - xs);
                b = ys - (a * xs);
                c = (y2 - ye) / (x2 - x1);
                d = ye - (c * x1);
            }
            // The band is limited to the X range between the two endpoints.
            if (cp.X < Math.Min(xs, xe) || cp.X > Math.Max(xs, xe))
                return false;
            float upperYrange = cp.X * a + b;
            float lowerYrange = cp.X * c + d;
            if (cp.Y <= upperYrange && cp.Y >= lowerYrange)
                return true;
            return false;
        }
        /// <summary>
        /// changes selected line position to mouse point of view
        /// </summary>
        /// <param name="newMousePoint"></param>
        /// <param name="prevMousePoint"></param>
        public Rectangle ChangePosition( PointF prevMousePoint, PointF newMousePoint, Size scrollOffset)
        {
            // The box around the anchors before the move is padded by 6 on each side.
            int initRectLeft = (int)Math.Min(start.CenterX, Math.Min(mid.CenterX, end.CenterX)) - 6;
            int initRectTop = (int)Math.Min(start.CenterY, Math.Min(mid.CenterY, end.CenterY)) - 6;
            int initRectRight = (int)Math.Max(start.CenterX, Math.Max(mid.CenterX, end.CenterX)) + 6;
            int initRectBottom = (int)Math.Max(start.CenterY, Math.Max(mid.CenterY, end.CenterY)) + 6;

            // Only the mouse delta is applied, so the scroll offset would cancel out between the
            // two points.
            float dx = newMousePoint.X - prevMousePoint.X;
            float dy = newMousePoint.Y - prevMousePoint.Y;

            start.CenterX += dx;
            start.CenterY += dy;
            mid.CenterX += dx;
            mid.CenterY += dy;
            end.CenterX += dx;
            end.CenterY += dy;

            // The returned rectangle spans the old and new positions. The outer -6 and +6 apply to
            // the union, so the old box ends up padded by 12. For example, an old left edge of 100
            // moved right by 10 gives 100 - 6 - 6 = 88.
            int rectLeft = (int)Math.Min(initRectLeft, Math.Min(start.CenterX, Math.Min(mid.CenterX, end.CenterX))) - 6;
            int rectTop = (int)Math.Min(initRectTop, Math.Min(start.CenterY, Math.Min(mid.CenterY, end.CenterY))) - 6;
            int rectRight = (int)Math.Max(initRectRight, Math.Max(start.CenterX, Math.Max(mid.CenterX, end.CenterX))) + 6;
            int rectBottom = (int)Math.Max(initRectBottom, Math.Max(start.CenterY, Math.Max(mid.CenterY, end.CenterY))) + 6;

            Rectangle rc = new Rectangle(rectLeft, rectTop, rectRight - rectLeft, rectBottom - rectTop);
            return rc;
        }

        public Cursor ChangeSize( PointF newMousePoint, LineAnchors selectedAnchor, ref Rectangle rc)
        {
            // rc is set to the padded box of the anchors before any change. For Start or End the
            // method returns straight after moving the anchor, so rc does not include the new
            // position.
            int rectLeft = (int)Math.Min(start.CenterX, Math.Min(mid.CenterX, end.CenterX)) - 6;
            int rectTop = (int)Math.Min(start.CenterY, Math.Min(mid.CenterY, end.CenterY)) - 6;
            int rectRight = (int)Math.Max(start.CenterX, Math.Max(mid.CenterX, end.CenterX)) + 6;
            int rectBottom = (int)Math.Max(start.CenterY, Math.Max(mid.CenterY, end.CenterY)) + 6;
            rc = new Rectangle(rectLeft, rectTop, rectRight - rectLeft, rectBottom - rectTop);

            switch (selectedAnchor)
            {
                // The chosen end jumps to the mouse point exactly as given, and the middle is
                // rebuilt between the two ends.
                case LineAnchors.Start:
                    start.CenterX = newMousePoint.X;
                    start.CenterY = newMousePoint.Y;
                    mid = Anchor.MidAnchor(start, end);
                    return Cursors.SizeNS;
                case LineAnchors.End:
                    end.CenterX = newMousePoint.X;
                    end.CenterY = newMousePoint.Y;
                    mid = Anchor.MidAnchor(start, end);
                    return Cursors.SizeNS;
            }            
            // This is reached only for Middle, All or None, which move nothing. The box is padded
            // by a further 6 on each side, giving 12 around the anchors.
            rectLeft = (int)Math.Min(rectLeft, Math.Min(start.CenterX, Math.Min(mid.CenterX, end.CenterX))) - 6;
            rectTop = (int)Math.Min(rectTop, Math.Min(start.CenterY, Math.Min(mid.CenterY, end.CenterY))) - 6;
            rectRight = (int)Math.Max(rectRight, Math.Max(start.CenterX, Math.Max(mid.CenterX, end.CenterX))) + 6;
            rectBottom = (int)Math.Max(rectBottom, Math.Max(start.CenterY, Math.Max(mid.CenterY, end.CenterY))) + 6;
            rc = new Rectangle(rectLeft, rectTop, rectRight - rectLeft, rectBottom - rectTop);
            return Cursors.Default;
        }

 
        /// <summary>
        /// Arrows is written as the enum name and Color as a signed ARGB integer. Each anchor is
        /// wrapped in a Start, Mid or End element, and the three parameter objects then write their
        /// own child elements. ReadFrom relies on this layout.
        /// </summary>
        public void SaveTo( XmlTextWriter x, string szStartElementName )
        {

            x.WriteStartElement( "Line", null );
                x.WriteAttributeString( "Arrows", arrows.ToString() );
                x.WriteAttributeString( "Color", color.ToArgb().ToString() );

                x.WriteStartElement( "Start", null );
                    start.SaveTo( x, szStartElementName );
                x.WriteEndElement();

                x.WriteStartElement( "Mid", null );
                    mid.SaveTo( x, szStartElementName );
                x.WriteEndElement();

                x.WriteStartElement( "End", null );
                    end.SaveTo( x, szStartElementName );
                x.WriteEndElement();

                m_Linestyle.SaveTo( x, szStartElementName );
                m_Itemparam.SaveTo( x, szStartElementName );
                m_Actionparam.SaveTo( x, szStartElementName );

            x.WriteEndElement();

            x.Flush();
        }

        public void ReadFrom( XmlTextReader x, string szStartElementName )
        {
            // The reader must be positioned on the Line element, since its attributes are read
            // here. A Color value that is not an integer makes Int32.Parse throw.
            while (x.MoveToNextAttribute())
            {
                switch (x.Name)
                {
                    case "Arrows":
                        arrows=StringToArrowEnds(x.Value);
                        break;
                    case "Color":
                        color = Color.FromArgb(Int32.Parse(x.Value)); 
                        break;
                }
            }

            string szElementName;
            // Each pass reads one node. An anchor wrapper is handed to the matching anchor one
            // node past its start tag. After that the reader skips to the next end element and the
            // loop continues.
            while(true)
            {
                x.Read();
                if(x.NodeType == XmlNodeType.Element)
                {
					if (x.Name == "Start" || x.Name == "Mid" || x.Name == "End")
					{
                        szElementName = x.Name;
						x.Read();
                        switch (szElementName)
                        {
                            case "Start":
                                start.ReadFrom(x, szStartElementName);
                                break;
                            case "Mid":
                                mid.ReadFrom(x, szStartElementName);
                                break;
                            case "End":
                                end.ReadFrom(x, szStartElementName);
                                break;
                        }
                        while (x.NodeType != XmlNodeType.EndElement)
                            x.Read();
						continue;
					}
				}
				// Linestyle, Itemparam and Actionparam elements go to their own readers. Any other
				// node, including the closing Line element, ends the loop and leaves the reader on
				// it.
				if (x.NodeType == XmlNodeType.Element && x.Name == "Linestyle")
					m_Linestyle.ReadFrom(x, szStartElementName);
				else if (x.NodeType == XmlNodeType.Element && x.Name == "Itemparam")
					m_Itemparam.ReadFrom(x, szStartElementName);
				else if (x.NodeType == XmlNodeType.Element && x.Name == "Actionparam")
					m_Actionparam.ReadFrom(x, szStartElementName);
				else
					break;
            }

        }
    }
}
