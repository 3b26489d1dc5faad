/*
 * Models a triangle on a scrollable drawing surface as three corner anchors held in a fixed array
 * that every member reads or moves. Width, Height and Location come from the axis-aligned bounding
 * box of the corners, found by the GetXmin/GetXmax/GetYmin/GetYmax helpers, and their setters move
 * corners to fit instead of only storing a value. Mouse methods go from screen to document
 * coordinates by subtracting the scroll offset, or the other way by adding it. Hit tests use the
 * bounding box, while ChangePosition and ChangeSize move corners and return a padded rectangle
 * covering the old and new extent. SaveTo and ReadFrom share one XML layout, and ReadFrom applies
 * Width and Height only after the anchors are loaded.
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
	/// Summary description for Triangle.
	/// </summary>
	[TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
	public class Triangle : IUMLtoXML
	{
		/// <summary>
		/// 
		/// </summary>
		protected Anchor[] anchors = new Anchor[NUM_USE_CASE_ANCHORS];
		/// <summary>
		/// 
		/// </summary>
		public const int NUM_USE_CASE_ANCHORS = 3;

		/// <summary>
		/// Maps a corner to its slot in the anchors array: Corner1..Corner3 give 0..2, and None or
		/// any other value, such as Inside, gives -1.
		/// </summary>
		public static int TriangleAnchorsToInt(TriangleAnchors x)
		{
			switch (x)
			{
				case TriangleAnchors.Corner1: return (0);
				case TriangleAnchors.Corner2: return (1);
				case TriangleAnchors.Corner3: return (2);
				case TriangleAnchors.None: return (-1);
			}//switch
			return (-1);
		}
		/// <summary>
		/// Inverse of TriangleAnchorsToInt for 0..2; every other integer, including -1, yields
		/// None.
		/// </summary>
		public static TriangleAnchors IntToTriangleAnchors(int x)
		{
			switch (x)
			{
				case 0: return (TriangleAnchors.Corner1);
				case 1: return (TriangleAnchors.Corner2);
				case 2: return (TriangleAnchors.Corner3);
			}//switch
			return (TriangleAnchors.None);
		}

		/// <summary>
		/// None reads as null and writing to None is ignored. Any other value that is not a corner
		/// maps to -1, so indexing the array with it throws IndexOutOfRangeException.
		/// </summary>
		public Anchor this[TriangleAnchors x]
		{
			get
			{
				// The getter hands back the result of Anchor.Clone rather than the stored array
				// element itself.
				if (x == TriangleAnchors.None)
					return (null);
				else
					return (anchors[TriangleAnchorsToInt(x)].Clone());
			}
			// Stores value.Clone() in the slot, so value must not be null when x is a corner.
			set
			{
				if (x != TriangleAnchors.None)
					anchors[TriangleAnchorsToInt(x)] = value.Clone();
			}
		}
		/// <summary>
		/// for square width
		/// </summary>
		protected float width;
		/// <summary>
		/// 
		/// </summary>
		[PropertyOrder(1)]
		[GlobalizedPropertyAttribute(CategoryId = "Triangle.OTHERS", DisplayNameId = "OBJECT_WIDTH", DescriptionId = "Triangle_DESCR_WIDTH")]
		public float Width
		{
			get { return (width); }
			// Negative input clamps to 0, and the width change is applied by moving the rightmost
			// corner only. With corners at x = 50, 0 and 100, setting 120 finds min index 1 and
			// max index 2, so corner 3 moves to x = 0 + 120 = 120 and the apex stays at 50.
			set
			{
				if (value > 0)
					width = value;
				else
					width = 0;
                //recalc vertexes
                int minIndex = 0, maxIndex = 0;
				float xmin = GetXmin(ref minIndex);
				float xmax = GetXmax(ref maxIndex);

				// Only the X of the max-X corner changes; the other two corners and every Y stay
				// where they are.
				anchors[maxIndex].CenterX = anchors[minIndex].CenterX + width;
			}
		}
		/// <summary>
		/// for square height
		/// </summary>
		protected float height;
		/// <summary>
		/// 
		/// </summary>
		[PropertyOrder(0)]
		[GlobalizedPropertyAttribute(CategoryId = "Triangle.OTHERS", DisplayNameId = "OBJECT_HEIGHT", DescriptionId = "Triangle_DESCR_HEIGHT")]
		public float Height
		{
			get { return (height); }
			// Same scheme as Width on the Y axis: clamp at 0, then move the lowest corner to top Y
			// plus height.
			set
			{
				if (value > 0)
					height = value;
				else
					height = 0;
				//recalc vertexes
				int minIndex = 0, maxIndex = 0;
				// On ties the helpers keep the first index in array order. With the default
				// layout, Corner2 and Corner3 share the largest Y, so only Corner2 (index 1) is
				// moved.
				float ymin = GetYmin(ref minIndex), ymax = GetYmax(ref maxIndex);

				anchors[maxIndex].CenterY = anchors[minIndex].CenterY + height;
			}
		}
		/// <summary>
		/// for square location 
		/// </summary>
		[PropertyOrder(2)]
		[GlobalizedPropertyAttribute(CategoryId = "SQUARE_OTHERS", DisplayNameId = "OBJECT_LOCATION", DescriptionId = "OBJECT_DESCR_LOCATION")]
		public Point Location
		{
			// Reports the bounding box's top-left corner, rounded up by Point.Ceiling, so 10.2
			// becomes 11.
			get
			{
				int minIndex = 0;
				float xmin = GetXmin(ref minIndex), ymin = GetYmin(ref minIndex);
				PointF p = new PointF(xmin, ymin);
				return (Point.Ceiling(p));
			}
			// Clamps negative coordinates to 0, then translates all three corners by the same
			// amount so the bounding box's top-left lands on the new point and the shape is kept.
			set
			{
				float newX, newY, oldX, oldY;
				int minIndex = 0;
				if (value.X > 0)
					newX = value.X;
				else
					newX = 0;
				if (value.Y > 0)
					newY = value.Y;
				else
					newY = 0;

				// These two locals hold the shift, not a previous position. With the box's
				// top-left at (10, 20) and a new value of (30, 5), the shift is (+20, -15).
				oldX = newX - GetXmin(ref minIndex);
				oldY = newY - GetYmin(ref minIndex);
				//recalc vertexes
				for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
				{
					anchors[i].CenterX += oldX;
					anchors[i].CenterY += oldY;
				}
			}
		}
		/// <summary>
		/// 
		/// </summary>
        [Browsable(false)]
		public bool Selected
		{
			get { return (selected); }
			set { selected = value; }
		}
		/// <summary>
		/// 
		/// </summary>
		protected bool selected;

		/// <summary>
		/// 
		/// </summary>
		protected bool filled = false;
		/// <summary>
		/// 
		/// </summary>
		[GlobalizedPropertyAttribute(CategoryId = "Triangle.OTHERS", DisplayNameId = "OBJECT_FILLED", DescriptionId = "Triangle_DESCR_FILLED")]
		[PropertyOrder(5)]
		public bool Filled
		{
			get { return (filled); }
			set { filled = value; }
		}
		protected Color color = Color.Black;
		/// <summary>
		/// 
		/// </summary>
		[GlobalizedPropertyAttribute(CategoryId = "Triangle.OTHERS", DisplayNameId = "OBJECT_FILLCOL", DescriptionId = "Triangle_DESCR_FILLCOL")]
		[PropertyOrder(6)]
		public Color Color
		{
			get { return (color); }
			set { color = value; }
		}
		/// <summary>
		/// 
		/// </summary>
		protected bool bordered = true;
		/// <summary>
		/// 
		/// </summary>
		[PropertyOrder(3)]
		[GlobalizedPropertyAttribute(CategoryId = "Triangle.OTHERS", DisplayNameId = "OBJECT_BORDERED", DescriptionId = "Triangle_DESCR_BORDERED")]
		public bool Bordered
		{
			get { return (bordered); }
			set { bordered = value; }
		}
		/// <summary>
		/// 
		/// </summary>
		protected Color brdColor = Color.Black;
		/// <summary>
		/// 
		/// </summary>
		[GlobalizedPropertyAttribute(CategoryId = "Triangle.OTHERS", DisplayNameId = "OBJECT_BRDCOL", DescriptionId = "Triangle_DESCR_BRDCOL")]
		[PropertyOrder(4)]
		public Color BrdColor
		{
			get { return (brdColor); }
			set { brdColor = value; }
		}
		/// <summary>
		/// 
		/// </summary>
		protected string text = "";
		/// <summary>
		/// 
		/// </summary>
		[PropertyOrder(7)]
		[GlobalizedPropertyAttribute(CategoryId = "Triangle.OTHERS", DisplayNameId = "OBJECT_TEXT", DescriptionId = "Triangle_DESCR_TEXT")]
		public string Text
		{
			get { return (text); }
			set { text = value; }
		}
		/// <summary>
		/// 
		/// </summary>
		protected Color txtColor = Color.Black;
		/// <summary>
		/// 
		/// </summary>
		[PropertyOrder(8)]
		[GlobalizedPropertyAttribute(CategoryId = "Triangle.OTHERS", DisplayNameId = "OBJECT_TXTCOL", DescriptionId = "Triangle_DESCR_TXTCOL")]
		public Color TxtColor
		{
			get { return (txtColor); }
			set { txtColor = value; }
		}
		/// <summary>
		/// 
		/// </summary>
		public Font textFont = new Font("Arial", 10);
		/// <summary>
		/// 
		/// </summary>
		[GlobalizedPropertyAttribute(CategoryId = "Triangle.OTHERS", DisplayNameId = "OBJECT_TXTFNT", DescriptionId = "OBJECT_DESCR_TXTFNT")]
		[PropertyOrder(9)]
		public Font TxtFont
		{
			get { return (textFont); }
			set { textFont = value; }
		}
		/// <summary>
		/// Each triangle owns its own Linestyle instance; the copy constructor copies fields into
		/// it instead of sharing rhs's.
		/// </summary>
		private Linestyle m_Linestyle = new Linestyle();
		[PropertyOrder(10)]
		[GlobalizedPropertyAttribute(CategoryId = "Triangle.OTHERS", DisplayNameId = "LINE_STYLE", DescriptionId = "LINE_DESCR_STYLE")]
		public Linestyle Style
		{
			get { return m_Linestyle; }
			set { m_Linestyle = value; }
		}
		/// <summary>
		/// Both are created per instance; the ItemParam and Action setters store value.Clone()
		/// instead of the passed object.
		/// </summary>
		private Itemparam m_Itemparam = new Itemparam();
		private Actionparam m_Actionparam = new Actionparam();

        [Browsable(false)]
		public TriangleAnchors SelectedAnchor
		{
			// Scans the corners in array order and reports the first selected one, or None if no
			// anchor is selected.
			get
			{
				for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
				{
					if (anchors[i].Selected == true)
						return (IntToTriangleAnchors(i));
				}//for
				return (TriangleAnchors.None);
			}
		}
		[PropertyOrder(11)]
		[GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ITEM", DescriptionId = "SQUARE_DESCR_ITEM")]
		public Itemparam ItemParam
		{
			get { return m_Itemparam; }
			set { m_Itemparam = value.Clone(); }
		}
		[PropertyOrder(12)]
		[GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ACTION", DescriptionId = "SQUARE_DESCR_ACTION")]
		public Actionparam Action
		{
			get { return m_Actionparam; }
			set { m_Actionparam = value.Clone(); }
		}
		/// <summary>
		/// 
		/// </summary>
		public Triangle()
		{
			// Fills every slot so no method meets a null anchor; width and height stay 0 until
			// set.
			for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
				anchors[i] = new Anchor();
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="inTL"></param>
		/// <param name="inW"></param>
		/// <param name="inH"></param>
		public Triangle(PointF inTL, float inW, float inH)
		{
			// Lays out an upright triangle in the box with top-left inTL: Corner1 at the top
			// middle, Corner2 bottom-left, Corner3 bottom-right. For inTL (10, 20), W 100 and H 60
			// this gives (60, 20), (10, 80) and (110, 80).
			PointF p = new PointF(0,0);
			width = inW;
			height = inH;

			p.Y = inTL.Y;
			p.X = inTL.X + (inW / 2.0f);

			Anchor a = new Anchor(p);
			// One working Anchor is moved from corner to corner, and each slot receives a.Clone()
			// taken before the next move.
			anchors[TriangleAnchorsToInt(TriangleAnchors.Corner1)] = a.Clone();
			a.CenterX = inTL.X;
			a.CenterY = inTL.Y + inH;
			anchors[TriangleAnchorsToInt(TriangleAnchors.Corner2)] = a.Clone();
			a.CenterX += inW;
			anchors[TriangleAnchorsToInt(TriangleAnchors.Corner3)] = a.Clone();
		}

		[Browsable(false)]
		public Region DrawRegion
		{
			get
			{
				// Returns a new Region each call covering the corners' bounding box in document
				// coordinates, with no scroll offset applied.
				int minIndex = 0;
				float x = GetXmin(ref minIndex);
				minIndex = 0;
				float y = GetYmin(ref minIndex);
				minIndex = 0;
				float maxx = GetXmax(ref minIndex);
				minIndex = 0;
				float maxy = GetYmax(ref minIndex);

				RectangleF result = new RectangleF(x, y, maxx - x, maxy - y);
				Region resultRgn = new Region(result);

				return (resultRgn);
			}
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="rhs"></param>
		public Triangle(Triangle rhs)
		{
			// Corner anchors are taken through Anchor.Clone, while value fields are plain
			// assignments.
			for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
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
			// Font is a reference type, so this assignment makes both triangles use the same Font
			// object.
			TxtFont = rhs.TxtFont;

			// The Action and ItemParam setters clone the value they receive, so the new triangle
			// holds its own parameter objects.
			Action = rhs.Action.Clone();
			ItemParam = rhs.ItemParam;

			Text = rhs.Text;

			// Copying the four fields one by one keeps the new triangle's own Linestyle object
			// separate from rhs's.
			m_Linestyle.LineLen = rhs.m_Linestyle.LineLen;
			m_Linestyle.SpaceLen = rhs.m_Linestyle.SpaceLen;
			m_Linestyle.Style = rhs.m_Linestyle.Style;
			m_Linestyle.Width = rhs.m_Linestyle.Width;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public Triangle Clone()
		{
			return (new Triangle(this));
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="g"></param>
		/// <param name="clipRectangle"></param>
		/// <param name="scrollOffset"></param>
		/// <param name="MAX_DRAW_WIDTH"></param>
		/// <param name="MAX_DRAW_HEIGHT"></param>
		/// <param name="pm"></param>
		public virtual void Paint(Graphics g, Rectangle clipRectangle,
			Size scrollOffset, int MAX_DRAW_WIDTH, int MAX_DRAW_HEIGHT, PaintMode pm)
		{
			if ((clipRectangle.Top + scrollOffset.Width < MAX_DRAW_WIDTH) ||
				(clipRectangle.Left + scrollOffset.Height < MAX_DRAW_HEIGHT))
			{
				float x1, y1, x2, y2, x3, y3;
				// Corners are shifted by the scroll offset into screen coordinates; the anchors
				// themselves are not changed.
				x1 = anchors[TriangleAnchorsToInt(TriangleAnchors.Corner1)].CenterX + scrollOffset.Width;
				y1 = anchors[TriangleAnchorsToInt(TriangleAnchors.Corner1)].CenterY + scrollOffset.Height;
				x2 = anchors[TriangleAnchorsToInt(TriangleAnchors.Corner2)].CenterX + scrollOffset.Width;
				y2 = anchors[TriangleAnchorsToInt(TriangleAnchors.Corner2)].CenterY + scrollOffset.Height;
				x3 = anchors[TriangleAnchorsToInt(TriangleAnchors.Corner3)].CenterX + scrollOffset.Width;
				y3 = anchors[TriangleAnchorsToInt(TriangleAnchors.Corner3)].CenterY + scrollOffset.Height;

				PointF p1 = new PointF(x1, y1), p2 = new PointF(x2, y2), p3 = new PointF(x3, y3);
				PointF[] corners = { p1, p2, p3 };

				switch (pm)
				{
					case PaintMode.Standard:
                        // Fill is drawn before the border so the outline stays visible on top of
                        // it.
                        if (filled)
                        {
                            Brush fillBrush = new SolidBrush(color);
                            g.FillPolygon(fillBrush, corners);
                        }
						if (bordered)
						{
							Pen brdPen = new Pen(brdColor);
							brdPen.Width = m_Linestyle.Width;
							brdPen.DashStyle = m_Linestyle.Style;
							// Only the Custom dash style uses the line and gap lengths from
							// Linestyle; the other styles use the dash pattern built into the pen.
							if (brdPen.DashStyle == DashStyle.Custom)
							{
								float[] pattern = {m_Linestyle.LineLen, m_Linestyle.SpaceLen};
								brdPen.DashPattern = pattern;
							}
							g.DrawPolygon(brdPen, corners);
						}
						// Corner handles are painted only while the triangle is selected, after
						// the shape so they sit on top.
						if (selected == true)
						{
							for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
								anchors[i].Paint(g, clipRectangle, scrollOffset,
									MAX_DRAW_WIDTH, MAX_DRAW_HEIGHT, pm);
						}
						if (!String.IsNullOrEmpty(text))
						{
							SizeF textSize = g.MeasureString(text, textFont);
							int minIndex = 0;
							// The text is centred on the point at the bounding box's top-left plus
							// half of the stored width and height fields. These are in document
							// coordinates, since no scroll offset is added here.
							PointF textPos = new PointF(GetXmin(ref minIndex), GetYmin(ref minIndex));
							textPos.X += width / 2.0f;
							textPos.Y += height / 2.0f;
							textPos.X -= textSize.Width / 2.0f;
							textPos.Y -= textSize.Height / 2.0f;
							g.DrawString(text, textFont, new SolidBrush(txtColor), textPos);
						}//if
						break;
					// Outline mode draws a blue, 2-pixel dashed rectangle (5 on, 2 off) of the
					// stored width and height instead of the triangle.
					case PaintMode.Outline:
						Pen outlinePen = new Pen(Color.Blue, 2);
						Pen Pen = outlinePen;
						Pen.DashPattern = new float[] {5, 2};
						g.DrawRectangle(outlinePen, x2, y1, width, height);
						break;
				}//switch
			}//if
		}


		/// <summary>
		/// 
		/// </summary>
		/// <param name="cp"></param>
		/// <param name="scrollOffset"></param>
		/// <returns></returns>
		public bool Clicked(PointF cp, Size scrollOffset)
		{
			float x1, x2, y1, y2;
			int minIndex = 0;
			// The hit test uses the corners' bounding box, edges included, so a point in a corner
			// of the box outside the triangle still counts. The ref index is required by the
			// helpers but is not used.
			x1 = GetXmin(ref minIndex) + scrollOffset.Width;
			x2 = GetXmax(ref minIndex) + scrollOffset.Width;
			y1 = GetYmin(ref minIndex) + scrollOffset.Height;
			y2 = GetYmax(ref minIndex) + scrollOffset.Height;

			return ((cp.X >= x1) && (cp.X <= x2) && (cp.Y >= y1) && (cp.Y <= y2));
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="cp"></param>
		/// <param name="scrollOffset"></param>
		/// <returns></returns>
		public bool ClickedAnchor(PointF cp, Size scrollOffset)
		{
			// True as soon as any corner's own hit test succeeds, checking in array order.
			for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
				if (anchors[i].Clicked(cp, scrollOffset) == true)
					return (true);
			return (false);
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="cp"></param>
		/// <param name="scrollOffset"></param>
		/// <returns></returns>
		public TriangleAnchors AnchorClicked(PointF cp, Size scrollOffset)
		{
			// Corners take priority over the body, and Corner1 is tested first. Inside is returned
			// only when no corner is hit but the point lies in the bounding box.
			for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
			{
				if (anchors[i].Clicked(cp, scrollOffset) == true)
					return (IntToTriangleAnchors(i));
			}//for

			//check object
			float x1, x2, y1, y2;
			int minIndex = 0;
			x1 = GetXmin(ref minIndex) + scrollOffset.Width;
			x2 = GetXmax(ref minIndex) + scrollOffset.Width;
			y1 = GetYmin(ref minIndex) + scrollOffset.Height;
			y2 = GetYmax(ref minIndex) + scrollOffset.Height;
			// Same inclusive bounding-box test as Clicked.
			if ((cp.X >= x1) && (cp.X <= x2) && (cp.Y >= y1) && (cp.Y <= y2))
				return (TriangleAnchors.Inside);
			return (TriangleAnchors.None);
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="cp"></param>
		/// <param name="scrollOffset"></param>
		/// <param name="Current"></param>
		/// <returns></returns>
		public Cursor CheckMouseCoord(PointF cp, Size scrollOffset, Cursor Current)
		{
			// An unselected triangle never changes the cursor, even over its body. When it is
			// selected, any corner gives SizeNS, the body gives SizeAll, and anything else keeps
			// Current.
			if (selected == false)
				return (Current);
			else
			{
				if (anchors[TriangleAnchorsToInt(TriangleAnchors.Corner2)].Clicked(cp, scrollOffset) == true)
					return (Cursors.SizeNS);
				if (anchors[TriangleAnchorsToInt(TriangleAnchors.Corner3)].Clicked(cp, scrollOffset) == true)
					return (Cursors.SizeNS);

				if (anchors[TriangleAnchorsToInt(TriangleAnchors.Corner1)].Clicked(cp, scrollOffset) == true)
					return (Cursors.SizeNS);
			}

			float x1, x2, y1, y2;
			int minIndex = 0;
			x1 = GetXmin(ref minIndex) + scrollOffset.Width;
			x2 = GetXmax(ref minIndex) + scrollOffset.Width;
			y1 = GetYmin(ref minIndex) + scrollOffset.Height;
			y2 = GetYmax(ref minIndex) + scrollOffset.Height;

			if ((cp.X >= x1) && (cp.X <= x2) && (cp.Y >= y1) && (cp.Y <= y2))
				return (Cursors.SizeAll);

			return (Current);
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="cp"></param>
		/// <param name="scrollOffset"></param>
		/// <returns></returns>
		public ElementFunction CheckMouseCoordForAction(PointF cp, Size scrollOffset)
		{
            // Reports the attached action's ElemFunction only for a point in the bounding box, and
            // None otherwise.
            ElementFunction reference = ElementFunction.None;
            
            //check object
            float x1, x2, y1, y2;
			int minIndex = 0;
			x1 = GetXmin(ref minIndex) + scrollOffset.Width;
			x2 = GetXmax(ref minIndex) + scrollOffset.Width;
			y1 = GetYmin(ref minIndex) + scrollOffset.Height;
			y2 = GetYmax(ref minIndex) + scrollOffset.Height;
			if ((cp.X >= x1) && (cp.X <= x2) && (cp.Y >= y1) && (cp.Y <= y2))
				reference = Action.ElemFunction;
            return reference;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="prevMousePoint"></param>
		/// <param name="newMousePoint"></param>
		/// <param name="scrollOffset"></param>
		/// <returns></returns>
		public Rectangle ChangePosition(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset)
		{
			// The first pass takes the bounds before the move, padded by 6 pixels on every side.
			// The (int) casts truncate toward zero.
			int minx = Int32.MaxValue, miny = Int32.MaxValue, 
				maxx = Int32.MinValue, maxy = Int32.MinValue;
			for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
			{
				minx = (int) Math.Min(minx, anchors[i].CenterX - 6);
				maxx = (int) Math.Max(maxx, anchors[i].CenterX + 6);
				miny = (int) Math.Min(miny, anchors[i].CenterY - 6);
				maxy = (int) Math.Max(maxy, anchors[i].CenterY + 6);
			}

			float dx, dy;
			// The drag delta is applied to every corner, so the shape moves without changing its
			// size; scrollOffset is not used.
			dx = newMousePoint.X - prevMousePoint.X;
			dy = newMousePoint.Y - prevMousePoint.Y;
			for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
			{
				anchors[i].CenterX += dx;
				anchors[i].CenterY += dy;
			}//for

			// The second pass widens the same min/max values with the moved corners, so the result
			// covers both old and new positions.
			for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
			{
				minx = (int) Math.Min(minx, anchors[i].CenterX - 6);
				maxx = (int) Math.Max(maxx, anchors[i].CenterX + 6);
				miny = (int) Math.Min(miny, anchors[i].CenterY - 6);
				maxy = (int) Math.Max(maxy, anchors[i].CenterY + 6);
			}

			// With corners spanning x 0..100 and y 0..80, a drag of (+10, +5) gives (-6, -6, 122,
			// 97): the old box padded to -6..106 and -6..86, grown to 116 and 91 by the moved
			// corners.
			Rectangle rc = new Rectangle(minx, miny, maxx - minx, maxy - miny);
			return (rc);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="prevMousePoint"></param>
		/// <param name="newMousePoint"></param>
		/// <param name="scrollOffset"></param>
		/// <param name="selectedAnchor"></param>
		/// <param name="rc"></param>
		/// <returns></returns>
		public Cursor ChangeSize(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset,
			TriangleAnchors selectedAnchor, ref Rectangle rc)
		{
			// Moves one corner to the mouse, refreshes width and height from the new bounding box,
			// and returns rc as the padded union of the old and new extent. The loop bound 3 here
			// matches NUM_USE_CASE_ANCHORS.
			Cursor resultCursor = Cursors.Default;

			int minx = Int32.MaxValue, miny = Int32.MaxValue, 
				maxx = Int32.MinValue, maxy = Int32.MinValue;
			for (int i = 0; i < 3; ++i)
			{
				minx = (int) Math.Min(minx, anchors[i].CenterX - 6);
				maxx = (int) Math.Max(maxx, anchors[i].CenterX + 6);
				miny = (int) Math.Min(miny, anchors[i].CenterY - 6);
				maxy = (int) Math.Max(maxy, anchors[i].CenterY + 6);
			}

			// rc is set to the old padded bounds first, so callers still get a rectangle when the
			// default branch returns early.
			rc = new Rectangle(minx, miny, (int) maxx - minx, (int) maxy - miny);

			switch (selectedAnchor)
			{
				case TriangleAnchors.Corner1:
					// The mouse point is in screen coordinates; subtracting the scroll offset
					// turns it into the document coordinates the anchors store.
					anchors[TriangleAnchorsToInt(TriangleAnchors.Corner1)].CenterX = newMousePoint.X - scrollOffset.Width;
					anchors[TriangleAnchorsToInt(TriangleAnchors.Corner1)].CenterY = newMousePoint.Y - scrollOffset.Height;
					resultCursor = Cursors.SizeNS;
					break;
				case TriangleAnchors.Corner2:
					anchors[TriangleAnchorsToInt(TriangleAnchors.Corner2)].CenterX = newMousePoint.X - scrollOffset.Width;
					anchors[TriangleAnchorsToInt(TriangleAnchors.Corner2)].CenterY = newMousePoint.Y - scrollOffset.Height;
					resultCursor = Cursors.SizeNS;
					break;
				case TriangleAnchors.Corner3:
					anchors[TriangleAnchorsToInt(TriangleAnchors.Corner3)].CenterX = newMousePoint.X - scrollOffset.Width;
					anchors[TriangleAnchorsToInt(TriangleAnchors.Corner3)].CenterY = newMousePoint.Y - scrollOffset.Height;
					resultCursor = Cursors.SizeNS;
					break;
				// Inside, None or any other non-corner value leaves the shape and size alone and
				// returns the Default cursor, with rc holding only the old bounds.
				default:
					return (resultCursor);
			}//switch

			int minIndex = 0;
			float x1, x2, y1, y2;
			x1 = GetXmin(ref minIndex) + scrollOffset.Width;
			x2 = GetXmax(ref minIndex) + scrollOffset.Width;
			y1 = GetYmin(ref minIndex) + scrollOffset.Height;
			y2 = GetYmax(ref minIndex) + scrollOffset.Height;

			// The scroll offset is added to both ends, so it cancels out and width and height are
			// plain document-space extents.
			width = x2 - x1; height = y2 - y1;

			for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
			{
				minx = (int) Math.Min(minx, anchors[i].CenterX - 6);
				maxx = (int) Math.Max(maxx, anchors[i].CenterX + 6);
				miny = (int) Math.Min(miny, anchors[i].CenterY - 6);
				maxy = (int) Math.Max(maxy, anchors[i].CenterY + 6);
			}

			// minx..maxy still hold the old bounds, so this rectangle is their union with the new
			// corner positions.
			rc = new Rectangle(minx, miny, (int) maxx - minx, (int) maxy - miny);
			return (resultCursor);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="x"></param>
		/// <param name="szStartElementName"></param>
		public virtual void SaveTo(XmlTextWriter x, string szStartElementName)
		{
			// FontStyle flags are written as their integer value so ReadFrom can cast them
			// straight back.
			int tmp = (int) textFont.Style;

			x.WriteStartElement("Triangle");
			x.WriteAttributeString("Width", UTILS.ValueToString(width));
			x.WriteAttributeString("Height", UTILS.ValueToString(height));
			x.WriteAttributeString("Filled", filled.ToString());
			// Colors are written as signed ARGB integers, which ReadFrom turns back with
			// Color.FromArgb.
			x.WriteAttributeString("Color", color.ToArgb().ToString());
			x.WriteAttributeString("Bordered", bordered.ToString());
			x.WriteAttributeString("BrdColor", brdColor.ToArgb().ToString());
			x.WriteAttributeString("Text", text);
			x.WriteAttributeString("TxtColor", txtColor.ToArgb().ToString());
			x.WriteAttributeString("Fontname", textFont.Name);
			x.WriteAttributeString("Fontsize", UTILS.ValueToString(textFont.Size));
			x.WriteAttributeString("Fontstyle", tmp.ToString());
			// The nested parts must follow in this order, Linestyle, Itemparam, Actionparam and
			// then Anchor1..Anchor3, because ReadFrom steps through child nodes one Read at a time
			// and checks each name in turn.
			m_Linestyle.SaveTo(x, szStartElementName);
			m_Itemparam.SaveTo(x, szStartElementName);
			m_Actionparam.SaveTo(x, szStartElementName);
			// Each corner sits in its own wrapper element named after its array slot.
			x.WriteStartElement("Anchor1");
			anchors[0].SaveTo(x, szStartElementName);
			x.WriteEndElement();
			x.WriteStartElement("Anchor2");
			anchors[1].SaveTo(x, szStartElementName);
			x.WriteEndElement();
			x.WriteStartElement("Anchor3");
			anchors[2].SaveTo(x, szStartElementName);
			x.WriteEndElement();
			x.WriteEndElement();
			// The element name is fixed as Triangle; szStartElementName is only passed on to the
			// nested SaveTo calls.
			x.Flush();
		}
		/// <summary>
		/// 
		/// </summary>
		/// <param name="x"></param>
		/// <param name="szStartElementName"></param>
		public virtual void ReadFrom(XmlTextReader x, string szStartElementName)
		{
			// Expects the reader on the Triangle element. Attributes are read in any order, and
			// unknown ones are ignored.
			float w = 0, h = 0;
			string fntName = null;
			float fntSize = 10;
			int fntStyle = 0;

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
					case "Filled":
						// Matches the text written by bool.ToString() in SaveTo; any other
						// spelling reads as false.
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
						fntName = x.Value;
						break;
					case "Fontsize":
						fntSize = UTILS.ParseForFloat(x.Value);
						break;
					case "Fontstyle":
						fntStyle = UTILS.ParseForInt(x.Value);
						break;
				}//switch
			}//while

			// The font is replaced only if a name was stored. Size defaults to 10 and style to 0,
			// which is Regular.
			if (fntName != null)
				textFont = new Font(fntName, fntSize, (FontStyle) fntStyle);

			// Each Read moves to the next node, and a child whose name does not match is passed
			// over without being parsed.
			x.Read();
			if ((x.NodeType == XmlNodeType.Element) && (x.Name == "Linestyle"))
			{
				m_Linestyle.ReadFrom(x, szStartElementName);
			}
			x.Read();
			if ((x.NodeType == XmlNodeType.Element) && (x.Name == "Itemparam"))
			{
				m_Itemparam.ReadFrom(x, szStartElementName);
			}
			x.Read();
			if ((x.NodeType == XmlNodeType.Element) && (x.Name == "Actionparam"))
			{
				m_Actionparam.ReadFrom(x, szStartElementName);
			}
			x.Read();
			// Steps from the wrapper into its content before handing the reader to
			// Anchor.ReadFrom.
			if ((x.NodeType == XmlNodeType.Element) && (x.Name == "Anchor1"))
			{
				x.Read();
				anchors[0].ReadFrom(x, szStartElementName);
			}
			// Skips forward to the next end tag so the following Read reaches the next sibling.
			while (x.NodeType != XmlNodeType.EndElement)
				x.Read();
			x.Read();
			if ((x.NodeType == XmlNodeType.Element) && (x.Name == "Anchor2"))
			{
				x.Read();
				anchors[1].ReadFrom(x, szStartElementName);
			}
			while (x.NodeType != XmlNodeType.EndElement)
				x.Read();
			x.Read();
			if ((x.NodeType == XmlNodeType.Element) && (x.Name == "Anchor3"))
			{
				x.Read();
				anchors[2].ReadFrom(x, szStartElementName);
			}
			while (x.NodeType != XmlNodeType.EndElement)
				x.Read();

			// Applied through the setters after the anchors load, so the max-X and max-Y corners
			// are placed relative to the min ones. A missing Width leaves w at 0 and moves the
			// rightmost corner onto the leftmost X.
			Width = w;
			Height = h;
		}

		private float GetXmin(ref int minIndex)
		{
			// Linear scan over the corners. The strict comparison keeps the earliest index when
			// several corners share the minimum.
			minIndex = 0;
			float xmin = float.MaxValue;
			for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
			{
				if (xmin > anchors[i].CenterX)
				{
					xmin = anchors[i].CenterX;
					minIndex = i;
				}
			}//for
			return (xmin);
		}
		private float GetXmax(ref int maxIndex)
		{
			maxIndex = NUM_USE_CASE_ANCHORS;
			float xmax = float.MinValue;
			for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
			{
				// The strict comparison keeps the first corner reaching the maximum, so ties
				// resolve to the lower index.
				if (xmax < anchors[i].CenterX)
				{
					xmax = anchors[i].CenterX;
					maxIndex = i;
				}
			}//for
			return (xmax);
		}
		private float GetYmin(ref int minIndex)
		{
			minIndex = 0;
			float ymin = float.MaxValue;
			for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
			{
				// Same scan as GetXmin on Y, also keeping the lowest index on ties.
				if (ymin > anchors[i].CenterY)
				{
					ymin = anchors[i].CenterY;
					minIndex = i;
				}
			}//for
			return (ymin);
		}
		private float GetYmax(ref int maxIndex)
		{
			maxIndex = NUM_USE_CASE_ANCHORS;
			float ymax = float.MinValue;
			for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
			{
				// Same scan as GetXmax on Y. With the default layout it reports Corner2, which the
				// Height setter then moves.
				if (ymax < anchors[i].CenterY)
				{
					ymax = anchors[i].CenterY;
					maxIndex = i;
				}
			}//for
			return (ymax);
		}

	}//class
}//namespace
