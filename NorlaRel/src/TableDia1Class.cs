/*
 * Presents a grid control as a movable, resizable table element on a drawing surface, with eight
 * anchor points around its rectangle that are the source of truth for position and size. The
 * constructors fill the anchors and column data. InitTableDia then rebuilds the grid's rows,
 * columns, header text, cell user data and colour styles, SetBarChartParameter places the grid at
 * anchor 0, and SetEvents forwards the grid's mouse events in parent coordinates. Hit tests,
 * cursor choice, moving and resizing all read the anchor array, and resizing and property edits
 * call InitTableDia again so the grid keeps up with the columns. SaveTo and ReadFrom write and
 * read the element as XML in one fixed order: attributes, item parameters, columns, action, then
 * the top-left anchor.
 */
namespace NorlaRel
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Drawing.Drawing2D;
	using System.Xml;
	using TordeVel;

	/// <summary>
	/// Table element shown in a property grid through the PropertiesDeluxe converter; the class
	/// holds no base type, only the IUMLtoXML interface, so all geometry lives in the width, height
	/// and anchors fields below.
	/// </summary>
	[TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
	public class TableDia1Class:IUMLtoXML
	{
		/// <summary>
		/// Number of anchor handles; the anchors array is sized by it, every loop over anchors runs
		/// to it, and it matches the indices 0 to 7 that TableDiaAnchorsToInt returns.
		/// </summary>
		public const int NUM_USE_CASE_ANCHORS = 8;
		/// <summary>
		/// Display options read by InitTableDia: ShowName adds a fixed header row, ShowValue adds
		/// item rows, and the colour entries feed the named cell styles.
		/// </summary>
		private TableItemparam1 m_Itemparam = new TableItemparam1();
		/// <summary>
		/// Starts with one empty column so InitTableDia has something to lay out before any data is
		/// assigned.
		/// </summary>
		private TABLECOLS[] m_Cols = new TABLECOLS[] { new TABLECOLS() };
		/// <summary>
		/// Its ElemFunction is what CheckMouseCoordForAction returns for a point inside the
		/// element.
		/// </summary>
		private Actionparam m_Actionparam = new Actionparam();
		/// <summary>
		/// The grid control itself; Paint, ChangePosition, ChangeSize and SetBarChartParameter keep
		/// its Left, Top, Width and Height in step with the anchors and the size fields.
		/// </summary>
		private C1.Win.C1FlexGrid.C1FlexGrid m_TableDia = new C1.Win.C1FlexGrid.C1FlexGrid();

		/// <summary>
		/// Created again on every InitTableDia call.
		/// </summary>
		private TordeVel.PELRAVELResources m_Res;
#pragma warning disable 108
		/// <summary>
		/// Size in drawing units behind the Width and Height properties; every anchor layout is
		/// computed from these two fields and the TopLeft anchor.
		/// </summary>
		protected float width;
		protected float height;
#pragma warning restore 108
		/// <summary>
		/// Slot order follows TableDiaAnchorsToInt, so slot 0 is TopLeft; several methods read
		/// anchors[0] directly as the top-left corner.
		/// </summary>
		protected Anchor[] anchors = new Anchor[NUM_USE_CASE_ANCHORS];
		/// <summary>
		/// Decides whether Paint draws the anchor handles and whether CheckMouseCoord offers resize
		/// cursors.
		/// </summary>
		protected bool selected;

		//EVENTS
		public event MouseClick MouseClickEvent;
		/// <summary>
		/// Each event is raised by the matching m_TableDia_* handler with X and Y already shifted
		/// by the grid's Left and Top.
		/// </summary>
		public event MouseMove MouseMoveEvent;
		public event MouseDown MouseDownEvent;
		public event MouseUp MouseUpEvent;

		//The delegates
		public delegate void MouseClick(object sender, System.Windows.Forms.MouseEventArgs e);
		public delegate void MouseMove(object sender, System.Windows.Forms.MouseEventArgs e);
		public delegate void MouseDown(object sender, System.Windows.Forms.MouseEventArgs e);
		public delegate void MouseUp(object sender, System.Windows.Forms.MouseEventArgs e);

		/// <summary>
		/// Creates eight default anchors and leaves width and height at 0. It calls neither
		/// SetBarChartParameter nor SetEvents, so grid mouse events are not forwarded until
		/// ReadFrom runs.
		/// </summary>
		public TableDia1Class()
		{
			InitTableDia();                
			for(int i=0;i<NUM_USE_CASE_ANCHORS;i++)
				anchors[i] = new Anchor();
		}

		/// <summary>
		/// Lays the anchors out clockwise from the top-left corner. Example: inTL (10,20), inW 100,
		/// inH 40 gives TopMiddle (60,20), TopRight (110,20), CenterRight (110,40), BottomRight
		/// (110,60), BottomMiddle (60,60), BottomLeft (10,60) and CenterLeft (10,40).
		/// </summary>
		public TableDia1Class(PointF inTL, float inW, float inH)
		{
			width = inW;
			height = inH;

			// One working anchor is shifted step by step and cloned at each stop, so every slot
			// holds its own object.
			Anchor tmpAnchor = new Anchor(inTL);
			anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)] = tmpAnchor.Clone();
			float deltaX = width/2, deltaY = height/2;
			tmpAnchor.CenterX += deltaX;
			anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)] = tmpAnchor.Clone();
			tmpAnchor.CenterX += deltaX;
			anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)] = tmpAnchor.Clone();
			tmpAnchor.CenterY += deltaY;
			anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)] = tmpAnchor.Clone();
			tmpAnchor.CenterY += deltaY;
			anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)] = tmpAnchor.Clone();
			tmpAnchor.CenterX -= deltaX;
			anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)] = tmpAnchor.Clone();
			tmpAnchor.CenterX -= deltaX;
			anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)] = tmpAnchor.Clone();
			tmpAnchor.CenterY -= deltaY;
			anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)] = tmpAnchor.Clone();
			// The grid is rebuilt first, then placed at anchor 0 with the new size, and only then
			// are its mouse events hooked.
			InitTableDia();
			SetBarChartParameter();
			SetEvents();
		}

		/// <summary>
		/// Copy constructor. Anchors are cloned; grid colour, font, border and text colour are read
		/// from rhs's grid and written through this instance's setters onto its own grid.
		/// </summary>
		public TableDia1Class(TableDia1Class rhs)
		{
			for(int i=0;i<NUM_USE_CASE_ANCHORS;i++)
				anchors[i] = rhs.anchors[i].Clone();
			width = rhs.width;
			height = rhs.height;
			selected = rhs.selected;

			this.ChartColor = rhs.ChartColor;
			this.ChartFont = rhs.ChartFont;
			this.Border = rhs.Border;
			this.ForeColor = rhs.ForeColor;
			this.Action = rhs.Action.Clone();
			
			// A null item parameter set stays null in the copy.
			if(rhs.m_Itemparam != null)
				this.m_Itemparam = rhs.m_Itemparam.Clone();
			else this.m_Itemparam = null;
			if(rhs.m_Cols != null)
			{
				// Each column and its items are copied into new objects, so changing an item
				// through one element does not change it in the other.
				this.m_Cols = new TABLECOLS[rhs.m_Cols.Length];
				for(int i=0;i<m_Cols.Length;i++)
				{
					// Null column slots stay null here; InitTableDia, called below, fills them
					// with empty TABLECOLS.
					if(rhs.m_Cols[i]==null)
						continue;
					m_Cols[i] = new TABLECOLS();
					m_Cols[i].Header = rhs.m_Cols[i].Header;
					// A null Items array stays null, and the loop condition on the next line then
					// skips copying items for that column.
					m_Cols[i].Items = rhs.m_Cols[i].Items==null ? null : new ITEMANDPID[rhs.m_Cols[i].Items.Length];
					for(int j=0;m_Cols[i].Items!=null && j<m_Cols[i].Items.Length;j++)
					{
						if(rhs.m_Cols[i].Items[j]==null)
							continue;
						m_Cols[i].Items[j] = new ITEMANDPID();
						m_Cols[i].Items[j].ItemName = rhs.m_Cols[i].Items[j].ItemName;
						m_Cols[i].Items[j].Pid = rhs.m_Cols[i].Items[j].Pid;
					}
				}
			}
			else this.m_Cols = null; 
            
			// Same order as the sized constructor: rebuild the grid from the copied columns,
			// position it, then hook its events.
			InitTableDia();
			SetBarChartParameter();

			SetEvents();
		}

		/// <summary>
		/// Rebuilds the grid from m_Itemparam and m_Cols. Example: ShowName and ShowValue true with
		/// columns of 3 and 5 items gives Rows.Count max(1, 4, 6) = 6, row 0 fixed for headers and
		/// rows 1 to 5 for items. Column width is Width divided by column count and floored: 200
		/// over 3 columns gives 66 each.
		/// </summary>
		private void InitTableDia() 
		{
			// Any exception stops the rebuild at that step and is swallowed, so later steps such
			// as the styles may not be applied.
			try
			{
				// Std Langage Selection
				m_Res = new PELRAVELResources("de");

				//Just a case
				if(m_Cols==null)
					m_Cols = new TABLECOLS[1];
				for(int i=0;i<m_Cols.Length;i++)
				{
					if(m_Cols[i]==null)
						m_Cols[i] = new TABLECOLS();
				}
				//No of Columns
				m_TableDia.Rows.Count = m_Itemparam.ShowName ? 1:0;
				m_TableDia.Cols.Count = m_Cols.Length;
				m_TableDia.Cols.Fixed = 0;
				m_TableDia.Rows.Fixed = m_Itemparam.ShowName ? 1: 0;

				m_TableDia.ScrollBars = ScrollBars.None;
				m_TableDia.AllowEditing = false;
				m_TableDia.AllowSorting = C1.Win.C1FlexGrid.AllowSortingEnum.None;
				m_TableDia.HighLight = C1.Win.C1FlexGrid.HighLightEnum.Never;
				
				if(m_Itemparam.ShowValue)
				{
					int itemsCount=0;
					for(int i=0;i<m_Cols.Length;i++)
					{
						// Each column needs its item count plus the header rows; the largest
						// column wins. A column whose Items is null throws here and the catch ends
						// the rebuild.
						itemsCount = m_Cols[i].Items.Length + m_TableDia.Rows.Fixed;
						m_TableDia.Rows.Count = Math.Max(itemsCount,m_TableDia.Rows.Count);
					}
				}
				float w = this.Width / m_TableDia.Cols.Count;
				for(int i = 0; i<m_Cols.Length && i<m_TableDia.Cols.Count ; i++)
				{
					// Math.Floor drops the fraction before conversion, so the columns together can
					// be a few pixels narrower than Width.
					m_TableDia.Cols[i].Width = Convert.ToInt32(Math.Floor(w));
					if(m_Itemparam.ShowName)
						m_TableDia[0, i] = m_Cols[i].Header;
					// Item names go into the UserData of successive cells under the header, not
					// into the cell text.
					int row = m_TableDia.Rows.Fixed;
					for(int j=0;j<m_Cols[i].Items.Length;j++)
					{
						C1.Win.C1FlexGrid.CellRange rg;
						rg = m_TableDia.GetCellRange(row, i, row, i);
						rg.UserData = m_Cols[i].Items[j].ItemName;
						row++;
					}
				}
				// Named styles: StandardColor is applied to the body range below, HeaderColor to
				// the fixed row, and HiHi, Hi, Lo, LoLo and ERROR are only defined here.
				C1.Win.C1FlexGrid.CellStyle cstyle = m_TableDia.Styles.Add("StandardColor");
				cstyle.BackColor = m_Itemparam.StandardColor;

				cstyle = m_TableDia.Styles.Add("HeaderColor");
				cstyle.BackColor = m_Itemparam.HeaderColor;
                
				cstyle = m_TableDia.Styles.Add("HiHi");
				cstyle.BackColor = m_Itemparam.HiHiColor;

				cstyle = m_TableDia.Styles.Add("Hi");
				cstyle.BackColor = m_Itemparam.HiColor;
                
				cstyle = m_TableDia.Styles.Add("Lo");
				cstyle.BackColor = m_Itemparam.LoColor;

				cstyle = m_TableDia.Styles.Add("LoLo");
				cstyle.BackColor = m_Itemparam.LoLoColor;
                
				cstyle = m_TableDia.Styles.Add("ERROR");
				cstyle.BackColor = m_Itemparam.ErrorColor;

				C1.Win.C1FlexGrid.CellRange tmprange;
				// Covers every non-fixed row across all columns, from the first row after the
				// header to the last row and column.
				tmprange = m_TableDia.GetCellRange(m_TableDia.Rows.Fixed,0,m_TableDia.Rows.Count-1,m_TableDia.Cols.Count-1);
				tmprange.Style = m_TableDia.Styles["StandardColor"];

				// The fixed header row takes its background from the HeaderColor entry.
				m_TableDia.Styles.Fixed.BackColor = m_TableDia.Styles["HeaderColor"].BackColor;
			}
			catch
			{
			}
		}

		/// <summary>
		/// Each call attaches one more handler per event; none are removed here.
		/// </summary>
		private void SetEvents()
		{
			this.m_TableDia.MouseClick += new System.Windows.Forms.MouseEventHandler(this.m_TableDia_MouseClick);
			this.m_TableDia.MouseDown += new System.Windows.Forms.MouseEventHandler(this.m_TableDia_MouseDown);
			this.m_TableDia.MouseMove += new System.Windows.Forms.MouseEventHandler(this.m_TableDia_MouseMove);
			this.m_TableDia.MouseUp += new System.Windows.Forms.MouseEventHandler(this.m_TableDia_MouseUp);
		}

		/// <summary>
		/// Places the grid at anchor 0 without any scroll offset and sizes it from Width and
		/// Height. Convert.ToInt32 rounds half to even, so 10.5 becomes 10.
		/// </summary>
		private void SetBarChartParameter()
		{
			m_TableDia.Left = Convert.ToInt32(anchors[0].CenterX);
			m_TableDia.Top = Convert.ToInt32(anchors[0].CenterY);
			m_TableDia.Height = Convert.ToInt32(Height);
			m_TableDia.Width = Convert.ToInt32(Width);
			// The border is forced to FixedSingle whenever this runs.
			m_TableDia.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.FixedSingle;
			m_TableDia.Visible = true;
		}

		/// <summary>
		/// The grid reports coordinates relative to itself; adding its Left and Top turns them into
		/// the parent's coordinates. Example: a release at (5,3) on a grid at Left 100, Top 50 is
		/// raised as (105,53). Sender stays the grid.
		/// </summary>
		private void m_TableDia_MouseUp(object sender, MouseEventArgs e)
		{
			if (MouseUpEvent != null)
			{
				System.Windows.Forms.MouseEventArgs myargs = new System.Windows.Forms.MouseEventArgs(e.Button,e.Clicks, e.X+this.m_TableDia.Left, e.Y+this.m_TableDia.Top,e.Delta);
				MouseUpEvent(sender,myargs); //Raise the event
			}
		}

		/// <summary>
		/// Same coordinate shift as the mouse-up handler, for moves.
		/// </summary>
		private void m_TableDia_MouseMove(object sender, MouseEventArgs e)
		{
			if (MouseMoveEvent != null)
			{
				System.Windows.Forms.MouseEventArgs myargs = new System.Windows.Forms.MouseEventArgs(e.Button,e.Clicks, e.X+this.m_TableDia.Left, e.Y+this.m_TableDia.Top,e.Delta);
				MouseMoveEvent(sender,myargs); //Raise the event
			}
		}

		/// <summary>
		/// Same coordinate shift as the mouse-up handler, for presses.
		/// </summary>
		private void m_TableDia_MouseDown(object sender, MouseEventArgs e)
		{
			if (MouseDownEvent != null)
			{
				System.Windows.Forms.MouseEventArgs myargs = new System.Windows.Forms.MouseEventArgs(e.Button,e.Clicks, e.X+this.m_TableDia.Left, e.Y+this.m_TableDia.Top,e.Delta);
				MouseDownEvent(sender,myargs); //Raise the event
			}
		}

		/// <summary>
		/// Same coordinate shift as the mouse-up handler, for clicks.
		/// </summary>
		private void m_TableDia_MouseClick(object sender, MouseEventArgs e)
		{
			if (MouseClickEvent != null)
			{
				System.Windows.Forms.MouseEventArgs myargs = new System.Windows.Forms.MouseEventArgs(e.Button,e.Clicks, e.X+this.m_TableDia.Left, e.Y+this.m_TableDia.Top,e.Delta);
				MouseClickEvent(sender,myargs); //Raise the event
			}
		}
		
		/// <summary>
		/// Goes through the copy constructor, so anchors, columns, items and action are new
		/// objects.
		/// </summary>
		public TableDia1Class Clone()
		{
			TableDia1Class B = new TableDia1Class(this);
			return B;
		}

		/// <summary>
		/// The grid is a child control, so Standard mode does not draw it. It moves the grid to the
		/// top-left anchor plus scroll offset, resizes it and shows it, then draws the handles only
		/// when selected. Outline mode draws a dashed rectangle of the stored size at the same
		/// corner.
		/// </summary>
		public virtual void Paint(System.Drawing.Graphics g, Rectangle clipRectangle, Size scrollOffset, int MAX_DRAW_WIDTH, int MAX_DRAW_HEIGHT, PaintMode pm)
		{
			if((clipRectangle.Top + scrollOffset.Width < MAX_DRAW_WIDTH)
				|| (clipRectangle.Left + scrollOffset.Height < MAX_DRAW_HEIGHT))
			{
				float XPosTopLeft, YPosTopLeft;
				XPosTopLeft = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX + scrollOffset.Width;
				YPosTopLeft = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY + scrollOffset.Height;

				switch (pm)
				{
					case PaintMode.Standard:
						m_TableDia.Left = Convert.ToInt32(XPosTopLeft);
						m_TableDia.Top = Convert.ToInt32(YPosTopLeft);
						m_TableDia.Height = Convert.ToInt32(height);
						m_TableDia.Width = Convert.ToInt32(width);
						m_TableDia.Visible = true;
						if (selected) 
						{
							for(int i=0;i<NUM_USE_CASE_ANCHORS;i++)
								anchors[i].Paint(g,clipRectangle, scrollOffset, MAX_DRAW_WIDTH, MAX_DRAW_HEIGHT, pm);
							
						}
						break;
					case PaintMode.Outline:
						// Blue pen two units wide; GDI+ dash lengths scale with pen width, so the
						// pattern draws 10 on and 4 off.
						Pen tmpPen = new Pen(Color.Blue,2.0f);
						tmpPen.DashPattern = new float[]{5.0f,2.0f};
						g.DrawRectangle(tmpPen,XPosTopLeft,YPosTopLeft,width,height);
						break;
				}
			}
		}

		/// <summary>
		/// Rectangle hit test built from the TopLeft anchor plus scroll offset and the width and
		/// height fields, with all four edges inclusive. Example: corner (10,20), size 100x40, no
		/// scroll: (110,60) hits and (110.5,60) does not.
		/// </summary>
		public bool Clicked(PointF cp, Size scrollOffset)
		{
			// x, y, width, height
			RectangleF bounds = new RectangleF(anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].Center + scrollOffset,new SizeF(width,height));
			if((cp.X >= bounds.Left) && (cp.X <= bounds.Left+bounds.Width) && (cp.Y >= bounds.Top) && (cp.Y <= bounds.Top+bounds.Height))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// True when any of the eight handles reports a hit; the size of a handle's hit area is
		/// decided by Anchor.Clicked.
		/// </summary>
		public bool ClickedAnchor(PointF cp, Size scrollOffset)
		{
			for(int i=0;i<NUM_USE_CASE_ANCHORS;i++)
				if (anchors[i].Clicked(cp,scrollOffset))
				{
					return true;
				}
			return false;
		}

		/// <summary>
		/// Handles are tested first in slot order, so a point on a handle returns that handle
		/// rather than Inside. The inside test spans BottomLeft to BottomRight in X and TopLeft to
		/// BottomLeft in Y. Unlike CheckMouseCoord, the selected flag is not checked.
		/// </summary>
		public TableDiaAnchors AnchorClicked(PointF cp, Size scrollOffset)
		{
			for(int i=0;i<NUM_USE_CASE_ANCHORS;i++)
				if (anchors[i].Clicked(cp,scrollOffset))
				{
					return IntToTableDiaAnchors(i);
				}

			// ok not clicked on a spot? How about inside?
			if (
				(cp.X >= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterX + scrollOffset.Width)
				&& (cp.X <= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterX + scrollOffset.Width)
				&& (cp.Y >= anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY + scrollOffset.Height)
				&& (cp.Y <= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterY + scrollOffset.Height)
				)
				return TableDiaAnchors.Inside;

			return TableDiaAnchors.None;
		}

		/// <summary>
		/// Returns the caller's cursor unchanged when not selected. Otherwise opposite corners
		/// share a diagonal cursor (TopLeft and BottomRight NWSE, TopRight and BottomLeft NESW),
		/// middle handles get NS or WE, and the body gets SizeAll.
		/// </summary>
		public System.Windows.Forms.Cursor CheckMouseCoord(PointF cp, Size scrollOffset, Cursor Current)
		{
			if (!selected) return Current;
			if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].Clicked(cp,scrollOffset))
				return System.Windows.Forms.Cursors.SizeNESW;
			if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].Clicked(cp,scrollOffset))
				return System.Windows.Forms.Cursors.SizeNS;
			if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].Clicked(cp,scrollOffset))
				return System.Windows.Forms.Cursors.SizeNWSE;
			if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].Clicked(cp,scrollOffset))
				return System.Windows.Forms.Cursors.SizeWE;
			if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].Clicked(cp,scrollOffset))
				return System.Windows.Forms.Cursors.SizeWE;
			if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].Clicked(cp,scrollOffset))
				return System.Windows.Forms.Cursors.SizeNWSE;
			if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].Clicked(cp,scrollOffset))
				return System.Windows.Forms.Cursors.SizeNS;
			if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].Clicked(cp,scrollOffset))
				return System.Windows.Forms.Cursors.SizeNESW;
			if (
				(cp.X >= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterX + scrollOffset.Width)
				&& (cp.X <= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterX + scrollOffset.Width)
				&& (cp.Y >= anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY + scrollOffset.Height)
				&& (cp.Y <= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterY + scrollOffset.Height)
				)
				return System.Windows.Forms.Cursors.SizeAll;
			return Current;
		}

		/// <summary>
		/// Handles and the selected flag are not checked; any point in the body rectangle returns
		/// the action's ElemFunction, and any other point returns None.
		/// </summary>
		public NorlaRel.ElementFunction CheckMouseCoordForAction(PointF cp, Size scrollOffset)
		{
			NorlaRel.ElementFunction act = ElementFunction.None;
			if (
				(cp.X >= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterX + scrollOffset.Width)
				&& (cp.X <= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterX + scrollOffset.Width)
				&& (cp.Y >= anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY + scrollOffset.Height)
				&& (cp.Y <= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterY + scrollOffset.Height)
				)
				act = Action.ElemFunction;
			return act;
		}

		/// <summary>
		/// Moves the grid and all anchors by the mouse delta and returns the area to repaint: the
		/// union of the old and new grid bounds, each grown by 6. Example: grid at (100,50), 80x40,
		/// delta (+10,-5): old box 94,44 to 186,96, new box 104,39 to 196,91, result (94,39) sized
		/// 102x57.
		/// </summary>
		public Rectangle ChangePosition(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset)
		{
			// rectangle for invalidation
			int left, top, right, bottom;
			left = this.m_TableDia.Left - 6;
			top = this.m_TableDia.Top - 6;
			right = this.m_TableDia.Left + this.m_TableDia.Width + 6; 
			bottom = this.m_TableDia.Top + this.m_TableDia.Height + 6;

			float deltaX = newMousePoint.X - prevMousePoint.X;
			float deltaY = newMousePoint.Y - prevMousePoint.Y;
			this.m_TableDia.Left += Convert.ToInt32(deltaX);
			this.m_TableDia.Top += Convert.ToInt32(deltaY);
			// Every anchor moves by the same float delta, so the size and the layout of the
			// handles are unchanged.
			for(int i=0;i<TableDia1Class.NUM_USE_CASE_ANCHORS;i++)
			{
				anchors[i].CenterX += deltaX;
				anchors[i].CenterY += deltaY;
			}

			left = Math.Min(left, this.m_TableDia.Left - 6);
			top = Math.Min(top, this.m_TableDia.Top - 6);
			right = Math.Max(right, this.m_TableDia.Left + this.m_TableDia.Width + 6);
			bottom = Math.Max(bottom, this.m_TableDia.Top + this.m_TableDia.Height + 6);
			Rectangle rect = new Rectangle(left, top, right - left, bottom - top);

			return rect;
		}

		/// <summary>
		/// Resizes by dragging one handle. Edges under the handle follow the mouse, and edges
		/// opposite it stay at the TopLeft anchor's X or Y. Example, BottomRight dragged from
		/// (200,100) to (220,110): width 100 becomes 120, height 40 becomes 50, corner unchanged.
		/// Sizes go to the fields directly, so the zero floor of the Width and Height setters does
		/// not apply.
		/// </summary>
		public Cursor ChangeSize(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset, TableDiaAnchors selectedAnchor, ref Rectangle rc)
		{
			float deltaX = newMousePoint.X - prevMousePoint.X;
			float deltaY = newMousePoint.Y - prevMousePoint.Y;
			float newHeight = 0.0f, newWidth = 0.0f;

			float newLeft = 0.0f, newTop = 0.0f;
			Cursor ret = Cursors.Default;

			// rectangle for invalidation
			int left, top, right, bottom;
			left = this.m_TableDia.Left - 6;
			top = this.m_TableDia.Top - 6;
			right = this.m_TableDia.Left + this.m_TableDia.Width + 6; 
			bottom = this.m_TableDia.Top + this.m_TableDia.Height + 6;
			// rc first holds the old bounds grown by 6; if the anchor matches no case, the method
			// returns with this rc and the Default cursor.
			rc = new Rectangle(left, top, right-left, bottom-top);

			switch (selectedAnchor)
			{
				case TableDiaAnchors.TopLeft:
					// Dragging a top or left edge outward moves the mouse to smaller coordinates,
					// so the delta is taken as previous minus new to make growth positive.
					// Example: TopLeft from (10,20) to (5,18) adds 5 to width and 2 to height.
					deltaX = prevMousePoint.X - newMousePoint.X;
					deltaY = prevMousePoint.Y - newMousePoint.Y;
					newHeight = height + deltaY;
					newWidth = width + deltaX;
					// When the left or top edge moves, the new corner is the mouse point converted
					// back to drawing coordinates by removing the scroll offset.
					newLeft = newMousePoint.X - scrollOffset.Width;
					newTop = newMousePoint.Y - scrollOffset.Height;
					ret = Cursors.SizeNWSE;
					break;
				case TableDiaAnchors.TopMiddle:
					deltaY = prevMousePoint.Y - newMousePoint.Y;
					newHeight = height + deltaY;
					newWidth = width;
					newLeft = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
					newTop = newMousePoint.Y - scrollOffset.Height;
					ret = Cursors.SizeNS;
					break;
				case TableDiaAnchors.TopRight:
					deltaX = newMousePoint.X - prevMousePoint.X;
					deltaY = prevMousePoint.Y - newMousePoint.Y;
					newHeight = height + deltaY;
					newWidth = width + deltaX;
					newLeft = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
					newTop = newMousePoint.Y - scrollOffset.Height;
					ret = Cursors.SizeNESW;
					break;
				case TableDiaAnchors.CenterLeft:
					deltaX = prevMousePoint.X - newMousePoint.X;
					newHeight = height;
					newWidth = width + deltaX;
					newLeft = newMousePoint.X - scrollOffset.Width;
					newTop = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
					ret = Cursors.SizeWE;
					break;
				case TableDiaAnchors.BottomLeft:
					deltaX = prevMousePoint.X - newMousePoint.X;
					deltaY = newMousePoint.Y - prevMousePoint.Y;
					newHeight = height + deltaY;
					newWidth = width + deltaX;
					newLeft = newMousePoint.X - scrollOffset.Width;
					newTop = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
					ret = Cursors.SizeNESW;
					break;
				case TableDiaAnchors.BottomMiddle:
					deltaY = newMousePoint.Y - prevMousePoint.Y;
					newHeight = height + deltaY;
					newWidth = width;
					newLeft = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
					newTop = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
					ret = Cursors.SizeNS;
					break;
				case TableDiaAnchors.BottomRight:
					deltaX = newMousePoint.X - prevMousePoint.X;
					deltaY = newMousePoint.Y - prevMousePoint.Y;
					newHeight = height + deltaY;
					newWidth = width + deltaX;
					newLeft = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
					newTop = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
					ret = Cursors.SizeNWSE;
					break;
				case TableDiaAnchors.CenterRight:
					deltaX = newMousePoint.X - prevMousePoint.X;
					newHeight = height;
					newWidth = width + deltaX;
					newLeft = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
					newTop = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
					ret = Cursors.SizeWE;
					break;
				default:
					return ret;  // shouldn't happen
			}
				  
			// The size is stored first, then the anchors are rebuilt with the same clockwise walk
			// as the sized constructor, from the new corner and the new size.
			width = newWidth;
			height = newHeight;
			PointF newTopLeft = new PointF(newLeft,newTop);
			m_TableDia.Left = Convert.ToInt32(newLeft);
			m_TableDia.Top = Convert.ToInt32(newTop);
			m_TableDia.Width = Convert.ToInt32(newWidth);
			m_TableDia.Height = Convert.ToInt32(newHeight);
			Anchor TL = new Anchor(newTopLeft);
			anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)] = TL.Clone();
			float deltaCenterX = width/2, deltaCenterY = height/2;
			TL.CenterX += deltaCenterX;
			anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)] = TL.Clone();
			TL.CenterX += deltaCenterX;
			anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)] = TL.Clone();
			TL.CenterY += deltaCenterY;
			anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)] = TL.Clone();
			TL.CenterY += deltaCenterY;
			anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)] = TL.Clone();
			TL.CenterX -= deltaCenterX;
			anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)] = TL.Clone();
			TL.CenterX -= deltaCenterX;
			anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)] = TL.Clone();
			TL.CenterY -= deltaCenterY;
			anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)] = TL.Clone();

			// Rebuilt so column widths follow the new width.
			InitTableDia();
			
			// Grows rc to the union of the old and new bounds, each with a margin of 6, so one
			// repaint clears the old frame and draws the new one.
			left = Math.Min(left, this.m_TableDia.Left - 6);
			top = Math.Min(top, this.m_TableDia.Top - 6);
			right = Math.Max(right, this.m_TableDia.Left + this.m_TableDia.Width + 6);
			bottom = Math.Max(bottom, this.m_TableDia.Top + this.m_TableDia.Height + 6);
			rc = new Rectangle(left, top, right-left, bottom-top);

			return ret;
		}

		/// <summary>
		/// Writes a TableDia1 element whose attributes hold size, colours as ARGB integers, border,
		/// and font name, size and style. Then come the item parameters, a TableDiaCols block, the
		/// action and a TopLeft element. ReadFrom expects exactly this order.
		/// </summary>
		public virtual void SaveTo(XmlTextWriter x, string szStartElementName)
		{
			// The font style flags are written as an integer; ReadFrom casts the integer back to
			// FontStyle.
			int tmpFontStyle = (int)m_TableDia.Font.Style;
			x.WriteStartElement(@"TableDia1", null);
			x.WriteAttributeString(@"Width", UTILS.ValueToString(this.width));
			x.WriteAttributeString(@"Height", UTILS.ValueToString(this.height));
			x.WriteAttributeString(@"ChartColor", this.ChartColor.ToArgb().ToString());
			x.WriteAttributeString(@"Bordered", ((int)this.Border).ToString());
			x.WriteAttributeString(@"TxtColor", this.ForeColor.ToArgb().ToString());
			x.WriteAttributeString(@"Fontname", m_TableDia.Font.Name);
			x.WriteAttributeString(@"Fontsize", UTILS.ValueToString(m_TableDia.Font.Size));
			x.WriteAttributeString(@"Fontstyle", tmpFontStyle.ToString());
			//Save Itemparam
			m_Itemparam.SaveTo(x, szStartElementName);
			//Save Cols
			x.WriteStartElement(@"TableDiaCols",null);
			// The count comes first so ReadFrom can size the column array before reading columns.
			// Every column and its Items must be non-null here.
			x.WriteAttributeString("NoOfCols",m_Cols.Length.ToString());
			for(int i=0;i<m_Cols.Length;i++)
			{
				// Element and attribute names are numbered from 1 and carry the number: the third
				// item of the second column is element Item3 inside Col2, with attributes
				// ItemName3 and PID3.
				int col = i+1;
				x.WriteStartElement(@"Col"+col.ToString(),null);
				x.WriteAttributeString(@"Header"+col.ToString(),m_Cols[i].Header);
				//Items
				x.WriteStartElement(@"ColItems",null);
				x.WriteAttributeString("NoOfItems",m_Cols[i].Items.Length.ToString());
				for(int j=0;j<m_Cols[i].Items.Length;j++)
				{
					int item=j+1;
					x.WriteStartElement(@"Item"+item.ToString(),null);
					x.WriteAttributeString(@"ItemName"+item.ToString(), m_Cols[i].Items[j].ItemName);
					x.WriteAttributeString(@"PID"+item.ToString(), UTILS.ValueToString(m_Cols[i].Items[j].Pid));
					x.WriteEndElement();
				}
				x.WriteEndElement();
				x.WriteEndElement();
			}
			x.WriteEndElement();
			//Save Action
			m_Actionparam.SaveTo(x, szStartElementName);
			//Save TopLeft of SQUARE to Record
			x.WriteStartElement("TopLeft",null); 
			// Only the top-left anchor is stored; on load the other seven are rebuilt from it by
			// the Width and Height setters.
			this.anchors[0].SaveTo(x, szStartElementName);
			x.WriteEndElement();
			x.Flush();                          
		}

		/// <summary>
		/// Expects the reader on the TableDia1 element. It reads that element's attributes, then
		/// steps node by node through the sections in SaveTo's order, and reads each section only
		/// if the next node is the expected element. Attributes it does not know are ignored.
		/// </summary>
		public virtual void ReadFrom(XmlTextReader x, string szStartElementName)
		{
			// Defaults used when an attribute is missing: size 0, font size 10 and style 0. The
			// font values matter only if Fontname is present.
			float w=0,h=0;
			string fontname=null;
			float fontsize=10;
			int fontstyle=0;
			
			while (x.MoveToNextAttribute())
			{
				switch (x.Name)
				{

					case "Width": w = UTILS.ParseForFloat(x.Value);break;
					case "Height": h = UTILS.ParseForFloat(x.Value);break;
					case "ChartColor": this.ChartColor = Color.FromArgb(UTILS.ParseForInt(x.Value));break;
					case "Bordered": this.Border = (C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum)UTILS.ParseForInt(x.Value);break;
					case "TxtColor": this.ForeColor = Color.FromArgb(UTILS.ParseForInt(x.Value));break;
					case "Fontname" : fontname = x.Value;break;
					case "Fontsize" : fontsize=UTILS.ParseForFloat(x.Value);break;
					case "Fontstyle" : fontstyle = UTILS.ParseForInt(x.Value);break;
				}
			}
			// The grid font is replaced only when a font name was read; otherwise the current font
			// stays.
			if(fontname!=null)
				m_TableDia.Font = new Font(fontname, fontsize, (FontStyle)fontstyle);
			/*****************************************
				*                ItemParam               *
				*****************************************/
			x.Read();
			// The first Read leaves the attribute list; the item parameter section then reads
			// itself.
			if (x.NodeType == XmlNodeType.Element && x.Name == @"TableItemparam")
			{
				m_Itemparam.ReadFrom(x, szStartElementName);
			}

			/*****************************************
			 *               ParamCols               *
			 *****************************************/
			x.Read();
			// NoOfCols must be the first attribute of TableDiaCols or the whole column section is
			// skipped and the existing columns stay.
			if (x.NodeType == XmlNodeType.Element && x.Name == @"TableDiaCols" && x.MoveToNextAttribute() && x.Name == "NoOfCols")
			{
				// A non-numeric count makes int.Parse throw a FormatException, which this method
				// does not catch.
				int cols = int.Parse(x.Value);
				// Existing columns are replaced entirely; every slot starts as an empty TABLECOLS.
				m_Cols = new TABLECOLS[cols];
				for(int i=0;i<cols;i++)
				{
					m_Cols[i]=new TABLECOLS();
				}
				int ncols=0;
				int curcol=ncols+1;
				x.Read();
				// Reads Col1, Col2 and so on in sequence, and stops at the first element with
				// another name or after the stated count. Columns not reached keep their empty
				// TABLECOLS.
				while(x.NodeType == XmlNodeType.Element && (x.Name == "Col"+curcol.ToString() && ncols<cols))
				{
					String attname = "Header" + (ncols+1).ToString();
					// The header is taken only if it is the column element's first attribute and
					// carries the matching number.
					if (x.MoveToNextAttribute()
						&& attname == x.Name)
					{
						m_Cols[ncols].Header = x.Value;
					}
					x.Read();
					if(x.NodeType == XmlNodeType.Element && x.Name == "ColItems" && x.MoveToNextAttribute() && x.Name =="NoOfItems")
					{
						int items = int.Parse(x.Value);
						// The item array is sized from NoOfItems and filled with empty items, so
						// items not found in the XML stay empty.
						m_Cols[ncols].Items = new ITEMANDPID[items];
						for(int i=0;i<items;i++)
							m_Cols[ncols].Items[i] = new ITEMANDPID();
						int nItems = 0;
						int curItem=nItems+1;
						x.Read();
						// Any end-element nodes before the first item are passed over.
						while(x.NodeType == XmlNodeType.EndElement)
							x.Read();
						while(x.NodeType == XmlNodeType.Element && (x.Name == "Item"+curItem.ToString() && nItems<items))
						{
							attname = "ItemName" + (nItems+1).ToString();
							// ItemName must be the first attribute and PID the second, each
							// carrying this item's number, or that value stays unset.
							if (x.MoveToNextAttribute()
								&& attname == x.Name)
							{
								m_Cols[ncols].Items[nItems].ItemName = x.Value;
							}
							attname = "PID" + (nItems+1).ToString();
							if (x.MoveToNextAttribute()
								&& attname == x.Name)
							{
								m_Cols[ncols].Items[nItems].Pid = UTILS.ParseForInt(x.Value);
							}
							nItems++;
							curItem=nItems+1;
							x.Read();
						}
					}
					// When the column had items, the reader now sits on the ColItems end tag: the
					// first Read moves to the column's end tag, the second to the next column or
					// the TableDiaCols end tag.
					ncols++;
					curcol=ncols+1;
					x.Read();
					x.Read();
				}
			}
			/*****************************************
			 *                 Action                *
			 *****************************************/
			x.Read();
			if (x.NodeType == XmlNodeType.Element && x.Name == @"Actionparam")
			{
				m_Actionparam.ReadFrom(x, szStartElementName);
			}
			x.Read();
			// TopLeft wraps the anchor's own element, so one more Read steps into it before the
			// anchor reads itself.
			if (x.NodeType == XmlNodeType.Element && x.Name == "TopLeft")
			{
				x.Read();
				anchors[0].ReadFrom(x, szStartElementName);
			}
			// get rid of the unnecessary element reads
			while (x.NodeType != XmlNodeType.EndElement)
				if (!x.Read()) break;
							
			// Size is applied through the properties after anchor 0 is loaded, so the other seven
			// anchors are recomputed around it. Values of 0 or below become 0.
			Width = w;
			Height = h;
			// Places the grid, hooks its events and rebuilds it from the loaded columns.
			SetBarChartParameter();
			SetEvents();
			InitTableDia();  
		}
		/*********************************************************
 *  here the BarChart Size and Position is set after loading
 *********************************************************/
		public void SetToNewSizeAndPosition()
		{	
			// Same placement as SetBarChartParameter, from anchor 0 and Width and Height without
			// scroll offset, but border and visibility are left as they are.
			m_TableDia.Left = Convert.ToInt32(this.anchors[0].CenterX);
			m_TableDia.Top = Convert.ToInt32(this.anchors[0].CenterY);
			m_TableDia.Height = Convert.ToInt32(Height);
			m_TableDia.Width = Convert.ToInt32(Width);
		}

		/// <summary>
		/// Every branch calls InitTableDia, so any property-grid edit rebuilds the grid whatever
		/// changed. Any exception, including one from reading the changed item or its parent, is
		/// swallowed.
		/// </summary>
		public void PropertyChanged(System.Windows.Forms.PropertyValueChangedEventArgs e)
		{
			try
			{
				if (e.ChangedItem.Value != null && e.ChangedItem.Value.GetType() == typeof(ITEMANDPID))
				{
					InitTableDia();
				}
				else if (e.ChangedItem.Parent.Value != null && e.ChangedItem.Parent.Value.GetType() == typeof(TableItemparam1))
				{
					InitTableDia();
				}
				else if (e.ChangedItem.Value != null && e.ChangedItem.Value.GetType() == typeof(ITEMANDPID[]))
				{
					InitTableDia();
				}
				else if (e.ChangedItem.Parent.Value != null && e.ChangedItem.Parent.Value.GetType() == typeof(TableItemparam1[]))
				{
					InitTableDia();
				}
				else 
				{
					InitTableDia();               
				}
			}
			catch  { }
		}

		/// <summary>
		/// The setter stores a clone, so later edits to the passed object do not reach this
		/// element; a null value throws in Clone. The getter returns the live object, and edits
		/// through it show only after InitTableDia runs.
		/// </summary>
		[GlobalizedProperty(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ITEM", DescriptionId = "SQUARE_DESCR_ITEM"),PropertyOrder(8)]
		public TableItemparam1 ItemParam
		{
			get
			{
				return m_Itemparam;
			}
			set
			{
				m_Itemparam = value.Clone();
			}
		}

		/// <summary>
		/// Same rule as ItemParam: the setter stores a clone and the getter returns the live
		/// object.
		/// </summary>
		[GlobalizedProperty(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ACTION", DescriptionId = "SQUARE_DESCR_ACTION"),PropertyOrder(9)]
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
	#region attribute Getter/Setter

		// color of square
		[GlobalizedProperty(CategoryId = "BAR_PROPERTIES", DisplayNameId = "BACKGROUNDCOLORPROP", DescriptionId = "BACKGROUNDCOLORPROPDESCR"),PropertyOrder(0)]
		public Color ChartColor
		{
			// Reads and writes the grid's own background colour; nothing is stored in this class.
			get { return m_TableDia.BackColor; }
			set { m_TableDia.BackColor = value; }
		}

		// sets/gets the Border of the Chart Object
		[GlobalizedProperty(CategoryId = "BAR_PROPERTIES", DisplayNameId = "BORDERSTYLEROP", DescriptionId = "BORDERSTYLEROPDESCR"),PropertyOrder(1)]
		public C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum Border
		{
			set
			{
				// SetBarChartParameter sets FixedSingle whenever it runs, replacing the value set
				// here.
				m_TableDia.BorderStyle = value;
			}
			get
			{
				return m_TableDia.BorderStyle;
			}
		}
		// sets/gets the font of the chart
		[GlobalizedProperty(CategoryId = "BAR_PROPERTIES", DisplayNameId = "FONTPROP", DescriptionId = "FONTPROPDESCR"),PropertyOrder(2)]
		public Font ChartFont
		{
			get {return m_TableDia.Font;}
			set 
			{
				// Writes straight to the grid; SaveTo reads the font back from the grid for its
				// attributes.
				m_TableDia.Font = value;
			}
		}
		// color of text
		[GlobalizedProperty(CategoryId = "BAR_PROPERTIES", DisplayNameId = "OBJECT_TXTCOL", DescriptionId = "TXTOUT_DESCR_TXTCOL"),PropertyOrder(3)]
		public Color ForeColor
		{
			get { return m_TableDia.ForeColor; }
			set { m_TableDia.ForeColor = value; }
		}

		// sets/gets the width
		[GlobalizedProperty(CategoryId = "Bardia_OTHERS", DisplayNameId = "OBJECT_WIDTH", DescriptionId = "Bardia_DESCR_WIDTH"),PropertyOrder(4)]
		public float Width 
		{ 
			// Floors the width at 0, then recomputes the seven other anchors from TopLeft using
			// the new width and the current height. Example: corner (10,20), width 100, height 40:
			// TopRight (110,20), CenterRight (110,40), BottomMiddle (60,60). The grid itself is
			// not resized here.
			set
			{ 
				if(value>0)
					width = value;
				else
					width = 0;
				float tmpCenterX = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
				float tmpCenterY = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
				tmpCenterX += width/2;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterX = tmpCenterX;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterY = tmpCenterY;
				tmpCenterX += width/2;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterX = tmpCenterX;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterY = tmpCenterY;
				tmpCenterX = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
				tmpCenterY += height/2;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterX = tmpCenterX;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterY = tmpCenterY;
				tmpCenterX += width;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterX = tmpCenterX;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterY = tmpCenterY;
				tmpCenterX = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
				tmpCenterY += height/2;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterX = tmpCenterX;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterY = tmpCenterY;
				tmpCenterX += width/2;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterX = tmpCenterX;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterY = tmpCenterY;
				tmpCenterX += width/2;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterX = tmpCenterX;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterY = tmpCenterY;
			} 
			get 
			{ 
				return width; 
			}
		}

		// sets/gets the height
		[GlobalizedProperty(CategoryId = "Bardia_OTHERS", DisplayNameId = "OBJECT_HEIGHT", DescriptionId = "Bardia_DESCR_HEIGHT"),PropertyOrder(5)]
		public float Height 
		{ 
			// Same body as the Width setter: floors the height at 0 and recomputes the other seven
			// anchors from TopLeft with the current width, without resizing the grid.
			set
			{ 
				if(value>0)
					height = value;
				else
					height = 0;
				float tmpCenterX = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
				float tmpCenterY = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
				tmpCenterX += width/2;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterX = tmpCenterX;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterY = tmpCenterY;
				tmpCenterX += width/2;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterX = tmpCenterX;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterY = tmpCenterY;
				tmpCenterX = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
				tmpCenterY += height/2;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterX = tmpCenterX;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterY = tmpCenterY;
				tmpCenterX += width;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterX = tmpCenterX;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterY = tmpCenterY;
				tmpCenterX = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
				tmpCenterY += height/2;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterX = tmpCenterX;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterY = tmpCenterY;
				tmpCenterX += width/2;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterX = tmpCenterX;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterY = tmpCenterY;
				tmpCenterX += width/2;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterX = tmpCenterX;
				this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterY = tmpCenterY;
			} 
			get 
			{ 
				return height; 
			}
		}

		[GlobalizedProperty(CategoryId = "SQUARE_OTHERS", DisplayNameId = "OBJECT_LOCATION", DescriptionId = "OBJECT_DESCR_LOCATION"),PropertyOrder(6)]
		public Point Location
		{
			// Point.Ceiling rounds each coordinate up, so a corner at (10.2,20.7) reports (11,21).
			get { return Point.Ceiling(this.anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].Center); }
			set 
			{ 
				// Negative or zero coordinates are floored to 0; all eight anchors are then placed
				// from the new corner and the current size. The grid follows on the next Paint.
				float newCenterX;
				if(value.X > 0)
					newCenterX = value.X;
				else
					newCenterX = 0;
				float newCenterY;
				if(value.Y > 0)
					newCenterY = value.Y;
				else
					newCenterY = 0;
				anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX = newCenterX;
				anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterX = newCenterX;
				anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterX = newCenterX;
				anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterX = newCenterX + width;
				anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterX = newCenterX + width;
				anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterX = newCenterX + width;
				anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterX = newCenterX + width/2;
				anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterX = newCenterX + width/2;

				anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY = newCenterY;
				anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterY = newCenterY + height/2;
				anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterY = newCenterY + height;
				anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterY = newCenterY;
				anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterY = newCenterY + height/2;
				anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterY = newCenterY + height;
				anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterY = newCenterY;
				anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterY = newCenterY + height;
			}
		}

		/// <summary>
		/// Returns and stores the array itself without copying, and the setter does not rebuild the
		/// grid.
		/// </summary>
		[GlobalizedProperty(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_TABLECOLS", DescriptionId = "SQUARE_DESCR_TABLECOLS"),PropertyOrder(7)]
		public TABLECOLS[] COLS
		{
			get
			{
				return m_Cols;
			}
			set
			{
				m_Cols = value;
			}
		}

		/// <summary>
		/// Hidden from the property grid; Paint and CheckMouseCoord read it.
		/// </summary>
		[Browsable(false)]
		public bool Selected 
		{ 
			set
			{ 
				selected = value; 
			} 
			get 
			{ 
				return selected; 
			}
		}

		[Browsable(false)]
		public object Value
		{
			get
			{
				// The value lives in row 1, column 1; with fewer than two rows or columns the
				// getter gives 0.0 and the setter does nothing.
				if (this.m_TableDia.Rows.Count > 1 && this.m_TableDia.Cols.Count > 1)
					return this.m_TableDia[1, 1];
				else
					return 0d;
			}
			set
			{
				if (this.m_TableDia.Rows.Count > 1 && this.m_TableDia.Cols.Count > 1)
					this.m_TableDia[1, 1] = value;
			}
		}
		/// <summary>
		/// Returns the live grid object, not a copy.
		/// </summary>
		[Browsable(false)]
		public C1.Win.C1FlexGrid.C1FlexGrid TableChart
		{
			get
			{
				return m_TableDia;
			}
		}
		#endregion

		/// <summary>
		/// Inverse of IntToTableDiaAnchors for the eight handles. None and Inside give -1, which is
		/// not a valid index into anchors.
		/// </summary>
		public static int TableDiaAnchorsToInt(TableDiaAnchors x)
		{
			switch (x)
			{
				case TableDiaAnchors.TopLeft: return 0;
				case TableDiaAnchors.TopMiddle: return 1;
				case TableDiaAnchors.TopRight: return 2;
				case TableDiaAnchors.CenterLeft : return 3;
				case TableDiaAnchors.CenterRight : return 4;
				case TableDiaAnchors.BottomLeft : return 5;
				case TableDiaAnchors.BottomMiddle : return 6;
				case TableDiaAnchors.BottomRight : return 7;
				default : return -1;
			}
		}

		/// <summary>
		/// Any value outside 0 to 7 gives None.
		/// </summary>
		public static TableDiaAnchors IntToTableDiaAnchors(int x)
		{
			switch (x)
			{
				case 0: return TableDiaAnchors.TopLeft;
				case 1: return TableDiaAnchors.TopMiddle;
				case 2: return TableDiaAnchors.TopRight;
				case 3: return TableDiaAnchors.CenterLeft;
				case 4: return TableDiaAnchors.CenterRight;
				case 5: return TableDiaAnchors.BottomLeft;
				case 6: return TableDiaAnchors.BottomMiddle;
				case 7: return TableDiaAnchors.BottomRight;
				default: return TableDiaAnchors.None;
			}
		}

		/// <summary>
		/// Get returns a clone, so changing the returned anchor does not move the element, and None
		/// gives null. Set stores a clone, and None is ignored. Inside is not filtered and maps to
		/// index -1.
		/// </summary>
		public Anchor this[TableDiaAnchors x]
		{
			get
			{
				if (x == TableDiaAnchors.None)
					return null;
				return anchors[TableDiaAnchorsToInt(x)].Clone();
			}
			set
			{
				if (x != TableDiaAnchors.None)
				{
					anchors[TableDiaAnchorsToInt(x)] = value.Clone();
				}
			}
		}
	}
}
