/*
 * Hosts a C1FlexGrid as a movable, resizable table element of a diagram, with one header row and
 * one row per configured item; the item parameter's Show flags decide which header columns appear.
 * Eight anchors, stored in the slot order fixed by TableDiaAnchorsToInt, hold the corners and edge
 * midpoints; the constructors, ChangeSize and the Width, Height and Location setters rebuild them
 * from the top-left anchor and the current size. Paint, the hit tests and the cursor checks read
 * those anchors plus a scroll offset, while ChangePosition and ChangeSize move both the anchors
 * and the grid and report the area to redraw. Mouse events from the grid are raised again with
 * coordinates shifted by the grid's position. SaveTo and ReadFrom exchange one TableDia XML
 * element whose child sections must keep the same order, and InitTableDia must run again whenever
 * the items or item parameters change.
 */
using System;
using System.Text;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using C1.Win.C1FlexGrid;
using C1.Win.C1FlexGrid.Util.BaseControls;
using TordeVel;
using BorderStyleEnum = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum;

namespace NorlaRel
{
    /// <summary>
    /// Table element of a diagram: the grid control carries contents, colours and font, while the
    /// anchor array carries position and size in diagram coordinates; SetBarChartParameter,
    /// SetToNewSizeAndPosition, Paint, ChangePosition and ChangeSize bring the two back into line.
    /// </summary>
    [TypeConverterAttribute(typeof(PropertiesDeluxeTypeConverter))]
    public class TableDiaClass : IUMLtoXML
    {
        /// <summary>
        /// Same signature as MouseEventHandler; the four events below are raised from the grid's
        /// events with X and Y moved from grid client coordinates into the coordinates of the
        /// surface holding the grid.
        /// </summary>
        public delegate void MouseClick(Object sender, MouseEventArgs e);
        public delegate void MouseDown(Object sender, MouseEventArgs e);
        public delegate void MouseMove(Object sender, MouseEventArgs e);
        public delegate void MouseUp(Object sender, MouseEventArgs e);

        /// <summary>
        /// The sender handed to subscribers is the one the grid's own event supplied, not this
        /// object.
        /// </summary>
        public event MouseClick MouseClickEvent;
        public event MouseMove MouseMoveEvent;
        public event MouseDown MouseDownEvent;
        public event MouseUp MouseUpEvent;

        /// <summary>
        /// Must equal the eight anchor cases mapped by TableDiaAnchorsToInt and
        /// IntToTableDiaAnchors, because every loop over the anchors runs up to this count.
        /// </summary>
        public const int NUM_USE_CASE_ANCHORS = 8;      // Nr of anchors


        /// <summary>
        /// Show flags and threshold colours that decide the grid's columns and named cell styles;
        /// InitTableDia reads it on every rebuild.
        /// </summary>
        private TableItemparam m_Itemparam = new TableItemparam();
        /// <summary>
        /// Starts with one element, so a fresh table shows one empty data row; InitTableDia
        /// replaces null entries and sizes the grid to Length + 1 rows.
        /// </summary>
        private ITEMANDPID[] m_Items = new ITEMANDPID[1];
        /// <summary>
        /// Supplies the ElemFunction that CheckMouseCoordForAction reports when a point falls
        /// inside the table.
        /// </summary>
        private Actionparam m_Actionparam = new Actionparam();
        /// <summary>
        /// The grid is the visible element itself; ChartColor, Border, ChartFont and ForeColor keep
        /// their values in it rather than in fields.
        /// </summary>
        private C1FlexGrid m_TableDia = new C1FlexGrid();
        /// <summary>
        /// Recreated on each InitTableDia call and used there only for the header captions.
        /// </summary>
        private PELRAVELResources m_Res;

        protected float width;                                      // Width of Chart Area
        protected float height;                                     // Height of Chart Area
        /// <summary>
        /// When set, Paint draws the anchor handles and CheckMouseCoord offers resize and move
        /// cursors.
        /// </summary>
        protected bool selected;

        /// <summary>
        /// Indexed by TableDiaAnchorsToInt; slot 0 is the top-left anchor, which
        /// SetBarChartParameter, SaveTo and ReadFrom use directly as the element's origin.
        /// </summary>
        protected Anchor[] anchors = new Anchor[NUM_USE_CASE_ANCHORS];


        /// <summary>
        /// Builds the grid with the default single item and eight default anchors; grid mouse
        /// events are not hooked here, ReadFrom calls SetEvents after loading.
        /// </summary>
        public TableDiaClass()
        {
            // InitTableDia does not touch the anchors, so it can run before they are created.
            InitTableDia();

            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                anchors[i] = new Anchor();
        }

        /// <summary>
        /// Lays out the anchors by walking clockwise from the top-left point: for top-left (10,20),
        /// width 100 and height 40 this gives top-middle (60,20), top-right (110,20), center-right
        /// (110,40), bottom-right (110,60), bottom-middle (60,60), bottom-left (10,60) and
        /// center-left (10,40).
        /// </summary>
        public TableDiaClass(PointF inTL, float inW, float inH)
        {
            width = inW;
            height = inH;

            Anchor tl = new Anchor(inTL);
            // Each slot receives its own clone, so moving tl further along the walk does not shift
            // the positions already stored.
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)] = tl.Clone();

            float halfWidth = width / 2;
            float halfHeight = height / 2;

            tl.CenterX += halfWidth;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)] = tl.Clone();

            tl.CenterX += halfWidth;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)] = tl.Clone();

            tl.CenterY += halfHeight;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)] = tl.Clone();

            tl.CenterY += halfHeight;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)] = tl.Clone();

            tl.CenterX -= halfWidth;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)] = tl.Clone();

            tl.CenterX -= halfWidth;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)] = tl.Clone();

            tl.CenterY -= halfHeight;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)] = tl.Clone();


            // The rows are filled first, then the grid is placed at the top-left anchor and sized
            // from width and height, and only then hooked so its mouse events reach this object's
            // events.
            InitTableDia();
            SetBarChartParameter();

            SetEvents();
        }

        /// <summary>
        /// Deep-copies anchors, item parameters, items and action so later edits to the copy do not
        /// reach rhs; the copy gets a grid of its own built from the copied data.
        /// </summary>
        public TableDiaClass(TableDiaClass rhs)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                anchors[i] = rhs.anchors[i].Clone();

            width = rhs.width;
            height = rhs.height;

            selected = rhs.selected;

            // These setters write into the new grid, and the InitTableDia call below sets neither
            // colours, border nor font, so the values remain.
            ChartColor = rhs.ChartColor;
            ChartFont = rhs.ChartFont;
            Border = rhs.Border;
            ForeColor = rhs.ForeColor;
            Action = rhs.Action.Clone();

            if (rhs.m_Itemparam != null)
                m_Itemparam = rhs.m_Itemparam.Clone();
            else
                m_Itemparam = null;

            // Null entries stay null here and are replaced by empty ITEMANDPID objects in
            // InitTableDia; a null array becomes a one-element array there.
            if (rhs.m_Items != null)
            {
                m_Items = new ITEMANDPID[rhs.m_Items.Length];
                for (int i = 0; i < m_Items.Length; i++)
                {
                    if (rhs.m_Items[i] != null)
                    {
                        m_Items[i] = new ITEMANDPID();
                        m_Items[i].ItemName = rhs.m_Items[i].ItemName;
                        m_Items[i].Pid = rhs.m_Items[i].Pid;
                    }
                }
            }
            else
                m_Items = null;

            InitTableDia();
            SetBarChartParameter();
            SetEvents();
        }

        /// <summary>
        /// Rebuilds header, item rows and named styles from m_Items and m_Itemparam; any exception
        /// inside is swallowed, so a failure leaves the grid partly set up with no signal to the
        /// caller.
        /// </summary>
        private void InitTableDia()
        {
            try
            {
                m_Res = new PELRAVELResources("de");
                if (m_Items == null)
                    m_Items = new ITEMANDPID[1];
                for (int i = 0; i < m_Items.Length; i++)
                {
                    if (m_Items[i] == null)
                        m_Items[i] = new ITEMANDPID();
                }

                // One fixed header row plus one row per item; two items give three rows.
                int numRows = m_Items.Length + 1;
                int numCols = 1;
                m_TableDia.Rows.Count = numRows;
                m_TableDia.Cols.Count = numCols;
                // The name column is frozen as a fixed column only when names are shown.
                m_TableDia.Cols.Fixed = m_Itemparam.ShowName ? 1 : 0;
                m_TableDia.Rows.Fixed = 1;

                m_TableDia.ScrollBars = ScrollBars.None;
                m_TableDia.AllowEditing = false;
                m_TableDia.AllowSorting = AllowSortingEnum.None;
                m_TableDia.HighLight = HighLightEnum.Never;


                // The grid starts with one column, so the first shown field takes column 0 and
                // each later shown field appends a column. With ShowName, ShowValue and ShowUnit
                // set, columns 0 to 2 get the NAME, MEASVAL and EU captions; with no flag set the
                // single column gets no caption.
                int col = 0;
                if (m_Itemparam.ShowName)
                {
                    if (col == m_TableDia.Cols.Count)
                        m_TableDia.Cols.Add();
                    m_TableDia[0, col++] = m_Res.GetString("NAME");
                }
                if (m_Itemparam.ShowDESCRIPTION)
                {
                    if (col == m_TableDia.Cols.Count)
                        m_TableDia.Cols.Add();
                    m_TableDia[0, col++] = m_Res.GetString("DESCR");
                }
                if (m_Itemparam.ShowValue)
                {
                    if (col == m_TableDia.Cols.Count)
                        m_TableDia.Cols.Add();
                    m_TableDia[0, col++] = m_Res.GetString("MEASVAL");
                }
                if (m_Itemparam.ShowUnit)
                {
                    if (col == m_TableDia.Cols.Count)
                        m_TableDia.Cols.Add();
                    m_TableDia[0, col++] = m_Res.GetString("EU");
                }
                if (m_Itemparam.ShowQUALITY)
                {
                    if (col == m_TableDia.Cols.Count)
                        m_TableDia.Cols.Add();
                    m_TableDia[0, col++] = m_Res.GetString("QUALITY");
                }
                if (m_Itemparam.ShowDATE)
                {
                    if (col == m_TableDia.Cols.Count)
                        m_TableDia.Cols.Add();
                    m_TableDia[0, col++] = m_Res.GetString("DATTIM");
                }


                // Both bounds are equal after the row count set above. Column 0 shows the item
                // name only when names are shown, while every row's UserData keeps the name either
                // way.
                for (int i = 0; i < m_Items.Length && i < m_TableDia.Rows.Count - 1; i++)
                {
                    m_TableDia[i + 1, 0] = m_Itemparam.ShowName ? m_Items[i].ItemName : "";
                    m_TableDia.Rows[i + 1].UserData = m_Items[i].ItemName;
                }

                // Define some styles:

                CellStyle style = m_TableDia.Styles.Add("Standard");
                style.BackColor = System.Drawing.Color.White;

                // Each named style takes its back colour from the item parameters; this method
                // defines the styles but assigns none of them to cells.
                style = m_TableDia.Styles.Add("HiHi");
                style.BackColor = m_Itemparam.HiHiColor;

                style = m_TableDia.Styles.Add("Hi");
                style.BackColor = m_Itemparam.HiColor;

                style = m_TableDia.Styles.Add("Lo");
                style.BackColor = m_Itemparam.LoColor;   

                style = m_TableDia.Styles.Add("LoLo");
                style.BackColor = m_Itemparam.LoLoColor;

                style = m_TableDia.Styles.Add("ERROR");
                style.BackColor = m_Itemparam.ErrorColor;
            }
            catch { }
        }
        /// <summary>
        /// Routes the grid's four mouse events to the private handlers, which raise them again as
        /// this object's events.
        /// </summary>
        private void SetEvents()
        {
            m_TableDia.MouseClick += new MouseEventHandler(m_TableDia_MouseClick);
            m_TableDia.MouseDown += new MouseEventHandler(m_TableDia_MouseDown);
            m_TableDia.MouseMove += new MouseEventHandler(m_TableDia_MouseMove);
            m_TableDia.MouseUp += new MouseEventHandler(m_TableDia_MouseUp);
        }

        /// <summary>
        /// Places the grid at the top-left anchor without any scroll offset, sizes it from the
        /// Width and Height properties, gives it a single-line border and makes it visible.
        /// </summary>
        private void SetBarChartParameter()
        {
            m_TableDia.Left = Convert.ToInt32(anchors[0].CenterX);
            m_TableDia.Top = Convert.ToInt32(anchors[0].CenterY);
            m_TableDia.Height = Convert.ToInt32(Height);
            m_TableDia.Width = Convert.ToInt32(Width);
            m_TableDia.BorderStyle = BorderStyleEnum.FixedSingle;
            m_TableDia.Visible = true;
        }

        /// <summary>
        /// Grid coordinates are relative to the grid; adding its Left and Top gives coordinates on
        /// the containing surface, so a release at X 5 on a grid whose Left is 100 is reported at
        /// 105. Nothing is raised when no handler is attached.
        /// </summary>
        private void m_TableDia_MouseUp(object sender, MouseEventArgs e)
        {
            if (MouseUpEvent != null)
            {
                MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, e.X + m_TableDia.Left, e.Y + m_TableDia.Top, e.Delta);
                MouseUpEvent(sender, me);
            }
        }

        /// <summary>
        /// Same translation by the grid's Left and Top as the mouse-up handler, raised only when
        /// MouseMoveEvent has subscribers.
        /// </summary>
        private void m_TableDia_MouseMove(object sender, MouseEventArgs e)
        {
            if (MouseMoveEvent != null)
            {
                MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, e.X + m_TableDia.Left, e.Y + m_TableDia.Top, e.Delta);
                MouseMoveEvent(sender, me);
            }
        }

        /// <summary>
        /// Same translation by the grid's Left and Top as the mouse-up handler, raised only when
        /// MouseDownEvent has subscribers.
        /// </summary>
        private void m_TableDia_MouseDown(object sender, MouseEventArgs e)
        {
            if (MouseDownEvent != null)
            {
                MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, e.X + m_TableDia.Left, e.Y + m_TableDia.Top, e.Delta);
                MouseDownEvent(sender, me);
            }
        }

        /// <summary>
        /// Same translation by the grid's Left and Top as the mouse-up handler, raised only when
        /// MouseClickEvent has subscribers.
        /// </summary>
        private void m_TableDia_MouseClick(object sender, MouseEventArgs e)
        {
            if (MouseClickEvent != null)
            {
                MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, e.X + m_TableDia.Left, e.Y + m_TableDia.Top, e.Delta);
                MouseClickEvent(sender, me);
            }
        }

        /// <summary>
        /// Returns a deep copy through the copy constructor, with its own grid and hooked events.
        /// </summary>
        public TableDiaClass Clone()
        {
            return new TableDiaClass(this);
        }
        

        /// <summary>
        /// In standard mode the table is not drawn into g: the grid control is moved to the
        /// scrolled top-left anchor and resized from width and height, and g receives only the
        /// anchor handles when selected. Outline mode draws a 2-pixel blue dashed rectangle, 5
        /// units on and 2 off, at the same place and size. Any other mode draws nothing.
        /// </summary>
        public virtual void Paint(Graphics g, Rectangle clipRectangle, Size scrollOffset, int MAX_DRAW_WIDTH, int MAX_DRAW_HEIGHT, PaintMode pm)
        {
            if ((clipRectangle.Top + scrollOffset.Width < MAX_DRAW_WIDTH) ||
                (clipRectangle.Left + scrollOffset.Height < MAX_DRAW_HEIGHT))
            {
                // Anchor positions are in diagram coordinates; adding the scroll offset gives the
                // drawing position.
                float x = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX + scrollOffset.Width;
                float y = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY + scrollOffset.Height;
                switch (pm)
                {
                    case PaintMode.Standard:
                        m_TableDia.Left = Convert.ToInt32(x);
                        m_TableDia.Top = Convert.ToInt32(y);
                        m_TableDia.Height = Convert.ToInt32(this.height);
                        m_TableDia.Width = Convert.ToInt32(this.width);
                        m_TableDia.Visible = true;

                        if (selected)
                        {
                            for (int i = 0; i < TableDiaClass.NUM_USE_CASE_ANCHORS; i++)
                                anchors[i].Paint(g, clipRectangle, scrollOffset, MAX_DRAW_WIDTH, MAX_DRAW_HEIGHT, pm);
                        }
                        break;
                    case PaintMode.Outline:
                        Pen pen = new Pen(Color.Blue, 2);
                        pen.DashPattern = new float[] { 5.0F, 2.0F };
                        g.DrawRectangle(pen, x, y, width, height);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Tests the point against the rectangle from the scrolled top-left anchor with the current
        /// width and height, edges included: with top-left (10,20), size 100 by 40 and no scroll,
        /// (110,60) is a hit and (110.5,60) is not.
        /// </summary>
        public bool Clicked(PointF cp, Size scrollOffset)
        {
            RectangleF rect = new RectangleF(anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].Center + scrollOffset, new SizeF(width, height));
            return ((cp.X >= rect.Left) &&
                (cp.X <= rect.Left + rect.Width) &&
                (cp.Y >= rect.Top) &&
                (cp.Y <= rect.Top + rect.Height));
        }

        /// <summary>
        /// True when any handle is hit, whether or not the element is selected.
        /// </summary>
        public bool ClickedAnchor(PointF cp, Size scrollOffset)
        {
            for (int i = 0; i < TableDiaClass.NUM_USE_CASE_ANCHORS; i++)
                if (anchors[i].Clicked(cp, scrollOffset))
                    return true;
            return false;
        }

        /// <summary>
        /// Handles are tested in index order, so when handles overlap on a very small table the
        /// lower index wins; a point on no handle is then tested against the box spanned by the
        /// bottom-left, bottom-right and top-left anchors, edges included.
        /// </summary>
        public TableDiaAnchors AnchorClicked(PointF cp, Size scrollOffset)
        {
            for (int i = 0; i < TableDiaClass.NUM_USE_CASE_ANCHORS; i++)
                if (anchors[i].Clicked(cp, scrollOffset))
                    return IntToTableDiaAnchors(i);

            if ((cp.X >= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterX + scrollOffset.Width) &&
                (cp.X <= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterX + scrollOffset.Width) &&
                (cp.Y >= anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY + scrollOffset.Height) &&
                (cp.Y <= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterY + scrollOffset.Height))
                return TableDiaAnchors.Inside;
            else
                return TableDiaAnchors.None;
        }

        /// <summary>
        /// Gives cursors only for a selected table: top-left and bottom-right handles get NWSE, the
        /// other two corners NESW, middle handles NS or WE, the interior SizeAll, and anything else
        /// leaves Current unchanged. Bottom handles are tested before top ones, which decides the
        /// result when handles overlap.
        /// </summary>
        public Cursor CheckMouseCoord(PointF cp, Size scrollOffset, Cursor Current)
        {
            if (!selected)
                return Current;

            if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].Clicked(cp, scrollOffset))
                return Cursors.SizeNESW;
            if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].Clicked(cp, scrollOffset))
                return Cursors.SizeNS;
            if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].Clicked(cp, scrollOffset))
                return Cursors.SizeNWSE;
            if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].Clicked(cp, scrollOffset))
                return Cursors.SizeWE;
            if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].Clicked(cp, scrollOffset))
                return Cursors.SizeWE;
            if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].Clicked(cp, scrollOffset))
                return Cursors.SizeNWSE;
            if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].Clicked(cp, scrollOffset))
                return Cursors.SizeNS;
            if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].Clicked(cp, scrollOffset))
                return Cursors.SizeNESW;
            if ((cp.X >= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterX + scrollOffset.Width) &&
                (cp.X <= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterX + scrollOffset.Width) &&
                (cp.Y >= anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY + scrollOffset.Height) &&
                (cp.Y <= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterY + scrollOffset.Height))
                return Cursors.SizeAll;

            return Current;
        }

        /// <summary>
        /// Reports the action's element function for a point inside the table, selected or not, and
        /// None elsewhere; handle areas reaching past the box edges do not count.
        /// </summary>
        public ElementFunction CheckMouseCoordForAction(PointF cp, Size scrollOffset)
        {
            ElementFunction ElemFunc = ElementFunction.None;
            if ((cp.X >= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterX + scrollOffset.Width) &&
                (cp.X <= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterX + scrollOffset.Width) &&
                (cp.Y >= anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY + scrollOffset.Height) &&
                (cp.Y <= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterY + scrollOffset.Height))
                ElemFunc = Action.ElemFunction;

            return ElemFunc;
        }



        /// <summary>
        /// Moves the grid and all anchors by the mouse delta and returns the union of old and new
        /// grid bounds, each widened by 6 on every side, for redrawing. A grid at (100,50) sized
        /// 200 by 80 dragged by (10,5) has old bounds (94,44)-(306,136) and new (104,49)-(316,141),
        /// so the result is (94,44) with size 222 by 97.
        /// </summary>
        public Rectangle ChangePosition(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset)
        {
            int Left = m_TableDia.Left - 6;
            int Top = m_TableDia.Top - 6;
            int Right = m_TableDia.Left + m_TableDia.Width + 6;
            int Bottom = m_TableDia.Top + m_TableDia.Height + 6;

            PointF diff = new PointF(newMousePoint.X - prevMousePoint.X, newMousePoint.Y - prevMousePoint.Y);

            // Convert.ToInt32 rounds the float delta to the nearest integer, ties to even, while
            // the anchors below take the exact float delta.
            m_TableDia.Left += Convert.ToInt32(diff.X);
            m_TableDia.Top += Convert.ToInt32(diff.Y);

            for (int i = 0; i < TableDiaClass.NUM_USE_CASE_ANCHORS; i++)
            {
                anchors[i].CenterX += diff.X;
                anchors[i].CenterY += diff.Y;
            }

            Left = Math.Min(Left, m_TableDia.Left - 6);
            Top = Math.Min(Top, m_TableDia.Top - 6);
            Right = Math.Max(Right, m_TableDia.Left + m_TableDia.Width + 6);
            Bottom = Math.Max(Bottom, m_TableDia.Top + m_TableDia.Height + 6);

            Rectangle RectToBreDrawn = new Rectangle(Left, Top, Right - Left, Bottom - Top);
            return RectToBreDrawn;
        }
        
        /// <summary>
        /// Resizes by dragging the given handle: for handles on the top or left edge the delta is
        /// inverted so that moving outward grows the table, and the top-left comes from the mouse
        /// position minus the scroll offset; for bottom or right handles the top-left stays put.
        /// Returns the cursor matching the handle, or Default for Inside, None and other values,
        /// which change nothing.
        /// </summary>
        public Cursor ChangeSize(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset, TableDiaAnchors selectedAnchor, ref Rectangle rc)
        {
            float diffX = newMousePoint.X - prevMousePoint.X;
            float diffY = newMousePoint.Y - prevMousePoint.Y;
            float newHeight = 0f;
            float newWidth = 0f;
            float newTLX = 0f;
            float newTLY = 0f;
            Cursor newCursor = Cursors.Default;

            int Left = m_TableDia.Left - 6;
            int Top = m_TableDia.Top - 6;
            int Right = m_TableDia.Left + m_TableDia.Width + 6;
            int Bottom = m_TableDia.Top + m_TableDia.Height + 6;
            // Set before the switch so rc holds the current bounds even when the default case
            // returns early.
            rc = new Rectangle(Left, Top, Right - Left, Bottom - Top);

            switch (selectedAnchor)
            {
                // Dragging the top-left handle from (100,50) to (90,40) gives diffX = diffY = 10,
                // so width and height grow by 10 and, with no scroll, the new top-left is (90,40).
                case TableDiaAnchors.TopLeft:
                    diffX = prevMousePoint.X - newMousePoint.X;
                    diffY = prevMousePoint.Y - newMousePoint.Y;
                    newHeight = height + diffY;
                    newWidth = width + diffX;
                    newTLX = newMousePoint.X - scrollOffset.Width;
                    newTLY = newMousePoint.Y - scrollOffset.Height;
                    newCursor = Cursors.SizeNWSE;
                    break;
                case TableDiaAnchors.TopMiddle:
                    diffY = prevMousePoint.Y - newMousePoint.Y;
                    newHeight = height + diffY;
                    newWidth = width;
                    newTLX = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                    newTLY = newMousePoint.Y - scrollOffset.Height;
                    newCursor = Cursors.SizeNS;
                    break;
                case TableDiaAnchors.TopRight:
                    diffX = newMousePoint.X - prevMousePoint.X;
                    diffY = prevMousePoint.Y - newMousePoint.Y;
                    newHeight = height + diffY;
                    newWidth = width + diffX;
                    newTLX = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                    newTLY = newMousePoint.Y - scrollOffset.Height;
                    newCursor = Cursors.SizeNESW;
                    break;
                case TableDiaAnchors.CenterLeft:
                    diffX = prevMousePoint.X - newMousePoint.X;
                    newHeight = height;
                    newWidth = width + diffX;
                    newTLX = newMousePoint.X - scrollOffset.Width;
                    newTLY = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
                    newCursor = Cursors.SizeWE;
                    break;
                case TableDiaAnchors.BottomLeft:
                    diffX = prevMousePoint.X - newMousePoint.X;
                    diffY = newMousePoint.Y - prevMousePoint.Y;
                    newHeight = height + diffY;
                    newWidth = width + diffX;
                    newTLX = newMousePoint.X - scrollOffset.Width;
                    newTLY = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
                    newCursor = Cursors.SizeNESW;
                    break;
                case TableDiaAnchors.BottomMiddle:
                    diffY = newMousePoint.Y - prevMousePoint.Y;
                    newHeight = height + diffY;
                    newWidth = width;
                    newTLX = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                    newTLY = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
                    newCursor = Cursors.SizeNS;
                    break;
                // Width 200 and height 80 dragged from (300,130) to (320,140) become 220 by 90
                // with the top-left unchanged.
                case TableDiaAnchors.BottomRight:
                    diffX = newMousePoint.X - prevMousePoint.X;
                    diffY = newMousePoint.Y - prevMousePoint.Y;
                    newHeight = height + diffY;
                    newWidth = width + diffX;
                    newTLX = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                    newTLY = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
                    newCursor = Cursors.SizeNWSE;
                    break;
                case TableDiaAnchors.CenterRight:
                    diffX = newMousePoint.X - prevMousePoint.X;
                    newHeight = height;
                    newWidth = width + diffX;
                    newTLX = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                    newTLY = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
                    newCursor = Cursors.SizeWE;
                    break;
                default:
                    return newCursor;
            }
            // From here the grid is moved and resized to the new values, and all handles are
            // rebuilt from the new top-left with the same clockwise walk as the sizing
            // constructor.
            width = newWidth;
            height = newHeight;
            PointF tl = new PointF(newTLX, newTLY);

            m_TableDia.Left = Convert.ToInt32(newTLX);
            m_TableDia.Top = Convert.ToInt32(newTLY);
            m_TableDia.Width = Convert.ToInt32(newWidth);
            m_TableDia.Height = Convert.ToInt32(newHeight);


            Anchor tl_ = new Anchor(tl);
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)] = tl_.Clone();

            float halfWidth = width / 2;
            float halfHeight = height / 2;

            tl_.CenterX += halfWidth;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)] = tl_.Clone();

            tl_.CenterX += halfWidth;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)] = tl_.Clone();

            tl_.CenterY += halfHeight;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)] = tl_.Clone();

            tl_.CenterY += halfHeight;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)] = tl_.Clone();

            tl_.CenterX -= halfWidth;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)] = tl_.Clone();

            tl_.CenterX -= halfWidth;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)] = tl_.Clone();

            tl_.CenterY -= halfHeight;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)] = tl_.Clone();

            // Union of old and new bounds, each widened by 6, so both the former and the new area
            // are covered by rc.
            Left = Math.Min(Left, m_TableDia.Left - 6);
            Top = Math.Min(Top, m_TableDia.Top - 6);
            Right = Math.Max(Right, m_TableDia.Left + m_TableDia.Width + 6);
            Bottom = Math.Max(Bottom, m_TableDia.Top + m_TableDia.Height + 6);
            rc = new Rectangle(Left, Top, Right - Left, Bottom - Top);
            return newCursor;
        }

        /// <summary>
        /// Writes one TableDia element: size, grid colours as ARGB integers, border and font as
        /// attributes, then the item parameter section, a TableDiaItems element, the action section
        /// and a TopLeft element holding anchor 0. Only the top-left anchor is stored; ReadFrom
        /// rebuilds the rest from it and expects the children in exactly this order.
        /// </summary>
        public virtual void SaveTo(XmlTextWriter x, string szStartElementName)
        {
            // FontStyle is a flags enum, so bold plus italic is stored as 3.
            int iStyle = (int)m_TableDia.Font.Style;               // Store as integer

            x.WriteStartElement("TableDia");

            x.WriteAttributeString("Width", UTILS.ValueToString(width));
            x.WriteAttributeString("Height", UTILS.ValueToString(height));
            x.WriteAttributeString("ChartColor", ChartColor.ToArgb().ToString());
            x.WriteAttributeString("Bordered", ((int)Border).ToString());
            x.WriteAttributeString("TxtColor", ForeColor.ToArgb().ToString());
            x.WriteAttributeString("Fontname", m_TableDia.Font.Name);
            x.WriteAttributeString("Fontsize", UTILS.ValueToString(m_TableDia.Font.Size));
            x.WriteAttributeString("Fontstyle", iStyle.ToString());

            m_Itemparam.SaveTo(x, szStartElementName);

            // Items are flattened into attributes numbered from 1: two items give NoOfItems 2
            // followed by Itemname1, PID1, Itemname2, PID2. m_Items and its entries must be
            // non-null, as InitTableDia leaves them.
            x.WriteStartElement("TableDiaItems");
            x.WriteAttributeString("NoOfItems", m_Items.Length.ToString());
            for (int i = 0; i < m_Items.Length; i++)
            {
                int j = i + 1;
                x.WriteAttributeString("Itemname" + j.ToString(), m_Items[i].ItemName);
                x.WriteAttributeString("PID" + j.ToString(), UTILS.ValueToString(m_Items[i].Pid));
            }
            x.WriteEndElement();

            m_Actionparam.SaveTo(x, szStartElementName);

            x.WriteStartElement("TopLeft");
            anchors[0].SaveTo(x, szStartElementName);
            x.WriteEndElement();

            x.WriteEndElement();
            x.Flush();
        }

        /// <summary>
        /// Expects the reader on the TableDia element written by SaveTo and reads its attributes,
        /// then steps with single Read calls through the child sections in SaveTo's order; a
        /// section whose element is not the very next node is skipped and its data keeps its
        /// previous value. Finally it applies the size, places the grid, hooks its events and
        /// rebuilds the rows.
        /// </summary>
        public virtual void ReadFrom(XmlTextReader x, string szStartElementName)
        {
            // Width and height wait in locals until the top-left anchor is loaded, because their
            // setters derive the other seven anchors from it.
            float w = 0f;
            float h = 0f;
            string fontname = null;
            // Defaults for missing font attributes; style 0 is Regular. The grid font is replaced
            // only if a Fontname attribute was read.
            float fontsize = 10;
            int fontstyle = 0;

            while (x.MoveToNextAttribute())
                switch (x.Name)
                {
                    case "Width":
                        w = UTILS.ParseForFloat(x.Value);
                        break;
                    case "Height":
                        h = UTILS.ParseForFloat(x.Value);
                        break;

                    case "ChartColor":
                        ChartColor = Color.FromArgb(UTILS.ParseForInt(x.Value));
                        break;
                    case "Bordered":
                        Border = (BorderStyleEnum)UTILS.ParseForInt(x.Value);
                        break;
                    case "TxtColor":
                        ForeColor = Color.FromArgb(UTILS.ParseForInt(x.Value));
                        break;
                    case "Fontname":
                        fontname = x.Value;
                        break;
                    case "Fontsize":
                        fontsize = UTILS.ParseForFloat(x.Value);
                        break;
                    case "Fontstyle":
                        fontstyle = UTILS.ParseForInt(x.Value);
                        break;
                }

            if (fontname != null)
                m_TableDia.Font = new Font(fontname, fontsize, (FontStyle)fontstyle);

            x.Read();
            if ((x.NodeType == XmlNodeType.Element) && (x.Name == "TableItemparam"))
                m_Itemparam.ReadFrom(x, szStartElementName);


            x.Read();
            if ((x.NodeType == XmlNodeType.Element) && (x.Name == "TableDiaItems"))
            {
                // NoOfItems must be the first attribute. int.Parse throws on a non-numeric count,
                // and a negative count makes the array allocation throw.
                if (x.MoveToNextAttribute()) // NoOfItems
                {
                    if (x.Name == "NoOfItems")
                    {
                        int itemCount = int.Parse(x.Value);
                        m_Items = new ITEMANDPID[itemCount];
                        for (int i = 0; i < itemCount; i++)
                            m_Items[i] = new ITEMANDPID();
                        int cnt = 0;
                        // Attributes are matched in pairs and cnt moves on only when PIDn matches,
                        // so each Itemname must come before its PID. With NoOfItems 2 and
                        // attributes Itemname1, PID1, Itemname2, PID2, cnt goes 0, 1, 2 and the
                        // loop ends; attributes out of this order are passed over.
                        while (x.MoveToNextAttribute() && cnt < itemCount)
                        {
                            string str = "Itemname" + (cnt + 1).ToString();
                            if (str == x.Name)
                                m_Items[cnt].ItemName = x.Value;
                            str = "PID" + (cnt + 1).ToString();
                            if (str == x.Name)
                                m_Items[cnt++].Pid = UTILS.ParseForInt(x.Value);
                        }
                    }
                }
            }



            x.Read();
            if ((x.NodeType == XmlNodeType.Element) && (x.Name == "Actionparam"))
                m_Actionparam.ReadFrom(x, szStartElementName);


            x.Read();
            // The anchor reader starts on the node after the TopLeft start tag.
            if ((x.NodeType == XmlNodeType.Element) && (x.Name == "TopLeft"))
            {
                x.Read();
                anchors[0].ReadFrom(x, szStartElementName);
            }
            // Advances to the next end element, which is taken as the close of TopLeft.
            while (x.NodeType != XmlNodeType.EndElement)
                x.Read();           // For TopLeft


            // Each setter recomputes all seven derived anchors from the loaded top-left; Width
            // still sees the old height, and the Height call that follows redoes them with both
            // new values.
            Width = w;
            Height = h;
            SetBarChartParameter();
            SetEvents();
            // Runs last so the grid rows reflect the items and item parameters just read.
            InitTableDia();
        }

        /// <summary>
        /// The Width, Height and Location setters only move anchors; this copies anchor 0 and the
        /// current size onto the grid, without scroll offset and without touching border or
        /// visibility.
        /// </summary>
        public void SetToNewSizeAndPosition()
        {
            m_TableDia.Left = Convert.ToInt32(anchors[0].CenterX);
            m_TableDia.Top = Convert.ToInt32(anchors[0].CenterY);
            m_TableDia.Height = Convert.ToInt32(Height);
            m_TableDia.Width = Convert.ToInt32(Width);
        }


        /// <summary>
        /// Rebuilds the grid when a property-grid edit touched an ITEMANDPID, an ITEMANDPID array,
        /// or a member of a TableItemparam or TableItemparam array; other edits leave the grid
        /// alone. Any exception during the checks or the rebuild is swallowed.
        /// </summary>
        public void PropertyChanged(PropertyValueChangedEventArgs e)
        {
            try
            {
                if (e.ChangedItem.Value != null && e.ChangedItem.Value.GetType() == typeof(ITEMANDPID))
                    InitTableDia();
                else if (e.ChangedItem.Parent.Value != null && e.ChangedItem.Parent.Value.GetType() == typeof(TableItemparam))
                    InitTableDia();
                else if (e.ChangedItem.Value != null && e.ChangedItem.Value.GetType() == typeof(ITEMANDPID[]))
                    InitTableDia();
                else if (e.ChangedItem.Parent.Value != null && e.ChangedItem.Parent.Value.GetType() == typeof(TableItemparam[]))
                    InitTableDia();
            }
            catch { }
        }


        /// <summary>
        /// Fixes the slot order of the anchors array: top row 0 to 2, center row 3 and 4, bottom
        /// row 5 to 7. None and any value without a case give -1, which is not a valid index into
        /// the array.
        /// </summary>
        public static int TableDiaAnchorsToInt(TableDiaAnchors x)
        {
            switch (x)
            {
                case TableDiaAnchors.TopLeft:
                    return 0;
                case TableDiaAnchors.TopMiddle:
                    return 1;
                case TableDiaAnchors.TopRight:
                    return 2;
                case TableDiaAnchors.CenterLeft:
                    return 3;
                case TableDiaAnchors.CenterRight:
                    return 4;
                case TableDiaAnchors.BottomLeft:
                    return 5;
                case TableDiaAnchors.BottomMiddle:
                    return 6;
                case TableDiaAnchors.BottomRight:
                    return 7;
                case TableDiaAnchors.None:
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Inverse of TableDiaAnchorsToInt for 0 to 7; any other number gives None.
        /// </summary>
        public static TableDiaAnchors IntToTableDiaAnchors(int x)
        {
            switch (x)
            {
                case 0:
                    return TableDiaAnchors.TopLeft;
                case 1:
                    return TableDiaAnchors.TopMiddle;
                case 2:
                    return TableDiaAnchors.TopRight;
                case 3:
                    return TableDiaAnchors.CenterLeft;
                case 4:
                    return TableDiaAnchors.CenterRight;
                case 5:
                    return TableDiaAnchors.BottomLeft;
                case 6:
                    return TableDiaAnchors.BottomMiddle;
                case 7:
                    return TableDiaAnchors.BottomRight;
                default:
                    return TableDiaAnchors.None;
            }
        }


        #region Other Properties
        /// <summary>
        /// Gets and sets clones, so a caller cannot move a handle through the returned object; None
        /// reads as null and is ignored on set. Setting one handle does not move the others.
        /// </summary>
        public Anchor this[TableDiaAnchors x]
        {
            get
            {
                if (x == TableDiaAnchors.None)
                    return null;
                else
                    return anchors[TableDiaAnchorsToInt(x)].Clone();
            }
            set
            {
                if (x != TableDiaAnchors.None)
                    anchors[TableDiaAnchorsToInt(x)] = value.Clone();
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// Stored as the grid's back colour; SaveTo writes it as an ARGB integer.
        /// </summary>
        [PropertyOrder(0)]
        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES", DisplayNameId = "BACKGROUNDCOLORPROP", DescriptionId = "BACKGROUNDCOLORPROPDESCR")]
        public Color ChartColor
        {
            get { return m_TableDia.BackColor; }
            set { m_TableDia.BackColor = value; }
        }

        /// <summary>
        /// Stored in the grid; SaveTo writes the enum as its integer value and ReadFrom casts that
        /// integer back.
        /// </summary>
        [PropertyOrder(1)]
        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES", DisplayNameId = "BORDERSTYLEROP", DescriptionId = "BORDERSTYLEROPDESCR")]
        public BorderStyleEnum Border
        {
            get { return m_TableDia.BorderStyle; }
            set { m_TableDia.BorderStyle = value; }
        }

        /// <summary>
        /// Stored in the grid; SaveTo persists its name, size and style.
        /// </summary>
        [PropertyOrder(2)]
        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES", DisplayNameId = "FONTPROP", DescriptionId = "FONTPROPDESCR")]
        public Font ChartFont
        {
            get { return m_TableDia.Font; }
            set { m_TableDia.Font = value; }
        }

        /// <summary>
        /// Text colour of the grid, saved as the TxtColor attribute.
        /// </summary>
        [PropertyOrder(3)]
        [GlobalizedProperty(CategoryId = "BAR_PROPERTIES", DisplayNameId = "OBJECT_TXTCOL", DescriptionId = "TXTOUT_DESCR_TXTCOL")]
        public Color ForeColor
        {
            get { return m_TableDia.ForeColor; }
            set { m_TableDia.ForeColor = value; }
        }


        /// <summary>
        /// Clamps negative input to 0 and recomputes the seven derived anchors from the top-left
        /// anchor, the new width and the current height. With top-left (10,20), width 100 and
        /// height 40: top-middle (60,20), top-right (110,20), center-left (10,40), center-right
        /// (110,40), bottom-left (10,60), bottom-middle (60,60), bottom-right (110,60). The grid
        /// keeps its size until Paint or SetToNewSizeAndPosition.
        /// </summary>
        [GlobalizedProperty(CategoryId = "Bardia_OTHERS", DisplayNameId = "OBJECT_WIDTH", DescriptionId = "Bardia_DESCR_WIDTH")]
        [PropertyOrder(4)]
        public float Width
        {
            get { return this.width; }
            set
            {
                if (value > 0) width = value;
                else width = 0;

                float newLocationX = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                float newLocationY = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
                newLocationX += width / 2;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterX = newLocationX;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterY = newLocationY;
                newLocationX += width / 2;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterX = newLocationX;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterY = newLocationY;

                newLocationX = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                newLocationY += height / 2f;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterX = newLocationX;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterY = newLocationY;
                newLocationX += width;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterX = newLocationX;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterY = newLocationY;

                newLocationX = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                newLocationY += height / 2;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterX = newLocationX;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterY = newLocationY;
                newLocationX += width / 2;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterX = newLocationX;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterY = newLocationY;
                newLocationX += width / 2;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterX = newLocationX;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterY = newLocationY;
            }
        }

        /// <summary>
        /// Same clamping and anchor rebuild as Width, driven by the new height and the current
        /// width; the top-left anchor stays where it is.
        /// </summary>
        [GlobalizedProperty(CategoryId = "Bardia_OTHERS", DisplayNameId = "OBJECT_HEIGHT", DescriptionId = "Bardia_DESCR_HEIGHT")]
        [PropertyOrder(5)]
        public float Height
        {
            get { return this.height; }
            set
            {
                if (value > 0) height = value;
                else height = 0;

                float newLocationX = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                float newLocationY = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
                newLocationX += width / 2;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterX = newLocationX;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterY = newLocationY;
                newLocationX += width / 2;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterX = newLocationX;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterY = newLocationY;

                newLocationX = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                newLocationY += height / 2f;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterX = newLocationX;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterY = newLocationY;
                newLocationX += width;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterX = newLocationX;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterY = newLocationY;

                newLocationX = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                newLocationY += height / 2;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterX = newLocationX;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterY = newLocationY;
                newLocationX += width / 2;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterX = newLocationX;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterY = newLocationY;
                newLocationX += width / 2;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterX = newLocationX;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterY = newLocationY;
            }
        }

        /// <summary>
        /// Reads the top-left anchor rounded up, so (10.2,20) reads as (11,20). Setting it clamps
        /// negative coordinates to 0 and places all eight anchors around the new top-left with the
        /// current size; the grid follows on the next standard Paint.
        /// </summary>
        [GlobalizedProperty(CategoryId = "SQUARE_OTHERS", DisplayNameId = "OBJECT_LOCATION", DescriptionId = "OBJECT_DESCR_LOCATION")]
        [PropertyOrder(6)]
        public Point Location
        {
            get
            {
                return Point.Ceiling(anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].Center);
            }
            set
            {
                float newX;
                float newY;

                if (value.X > 0)
                    newX = value.X;
                else
                    newX = 0;
                if (value.Y > 0)
                    newY = value.Y;
                else
                    newY = 0;

                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX = newX;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterX = newX;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterX = newX;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterX = newX + width;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterX = newX + width;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterX = newX + width;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterX = newX + width / 2;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterX = newX + width / 2;

                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY = newY;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterY = newY + height / 2;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterY = newY + height;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterY = newY;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterY = newY + height / 2;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterY = newY + height;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterY = newY;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterY = newY + height;
            }
        }

        /// <summary>
        /// Hands out and stores the array itself; the grid shows a new array only after
        /// InitTableDia runs, for example through PropertyChanged.
        /// </summary>
        [GlobalizedProperty(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ITEM", DescriptionId = "SQUARE_DESCR_ITEM")]
        [PropertyOrder(7)]
        public ITEMANDPID[] Items
        {
            get { return m_Items; }
            set { m_Items = value; }
        }


        /// <summary>
        /// The getter returns the live object, so edits made through it reach this table; the
        /// setter stores a clone of the value.
        /// </summary>
        [PropertyOrder(8)]
        [GlobalizedProperty(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ITEM", DescriptionId = "SQUARE_DESCR_ITEM")]
        public TableItemparam ItemParam
        {
            get { return m_Itemparam; }
            set { m_Itemparam = value.Clone(); }
        }


        /// <summary>
        /// The getter returns the live object used by CheckMouseCoordForAction; the setter stores a
        /// clone of the value.
        /// </summary>
        [PropertyOrder(9)]
        [GlobalizedProperty(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "SQUARE_ACTION", DescriptionId = "SQUARE_DESCR_ACTION")]
        public Actionparam Action
        {
            get { return m_Actionparam; }
            set { m_Actionparam = value.Clone(); }
        }

        /// <summary>
        /// Hidden from the property grid; decides whether handles are painted and resize cursors
        /// offered.
        /// </summary>
        [Browsable(false)]
        public bool Selected
        {
            get { return this.selected; }
            set { this.selected = value; }
        }

        [Browsable(false)]
        public object Value
        {
            get
            {
                // Cell 1,1 is the first item row, second column. Which field that column holds
                // depends on which columns are shown. When there are no item rows or only one
                // column the getter returns 0.0.
                if (m_TableDia.Rows.Count > 1 && m_TableDia.Cols.Count > 1)
                    return m_TableDia[1, 1];
                return 0.0;
            }
            set
            {
                // Writes are dropped when the grid has no item row or only one column.
                if (m_TableDia.Rows.Count > 1 && m_TableDia.Cols.Count > 1)
                    m_TableDia[1, 1] = value;
            }
        }
        /// <summary>
        /// Exposes the live grid control; Paint in standard mode overwrites its position and size
        /// from the anchors on every call.
        /// </summary>
        [Browsable(false)]
        public C1FlexGrid TableChart
        {
            get { return m_TableDia; }
        }
        #endregion

    }
}
