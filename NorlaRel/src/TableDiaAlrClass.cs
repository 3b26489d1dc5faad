/*
 * Shows historical alarm records in a C1FlexGrid that sits on a diagram as a movable, resizable
 * element with eight drag anchors, and saves and restores its layout and column choices as XML.
 * InitHistoryOutput resolves each configured column's PID to an item name, asks the OPC server for
 * each item's history-group property, builds a group-to-PID table, and then starts a timer. Each
 * tick calls ReadHisData, which loads one day's alarm file through GetHisDataTable, keeps the
 * current group's rows and writes them into the grid through FillDiagram. When the range is used
 * up, the next group restarts from the saved range; after the last group, HisReadIsDone is set.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Collections;
using System.Data; 
using Opc;
using Convert = System.Convert;
using Opc.Da;
using C1.Win.C1FlexGrid;
using C1.Win.C1FlexGrid.Util.BaseControls;
using TordeVel;

namespace NorlaRel
{
    /// <summary>
    /// The bounds live in the anchors array and in width and height. The grid control's own Left,
    /// Top, Width and Height are copies pushed from them by SetBarChartParameter, Paint, ChangeSize
    /// and SetToNewSizeAndPosition, while ChangePosition moves both together.
    /// </summary>
    [TypeConverterAttribute(typeof(PropertiesDeluxeTypeConverter))]
    public class TableDiaAlrClass : IUMLtoXML 
    {
        //-----------------------------------------------------------------------
        // public vars
        public const int NUM_USE_CASE_ANCHORS = 8;
        
        //-----------------------------------------------------------------------
        // public event delegates
        public delegate void MouseClick(object sender, MouseEventArgs e);
        /// <summary>
        /// Each delegate has the same shape as MouseEventHandler; the grid handlers further down
        /// raise the matching event through them.
        /// </summary>
        public delegate void MouseDown(object sender, MouseEventArgs e);
        public delegate void MouseMove(object sender, MouseEventArgs e);
        public delegate void MouseUp(object sender, MouseEventArgs e);

        //-----------------------------------------------------------------------
        // public events
        public event MouseClick MouseClickEvent;
        /// <summary>
        /// Subscribers receive the grid as sender, but the coordinates are shifted by the grid's
        /// Left and Top. They are therefore in the coordinates of the surface the grid sits on, not
        /// the grid's own client area.
        /// </summary>
        public event MouseMove MouseMoveEvent;
        public event MouseDown MouseDownEvent;
        public event MouseUp MouseUpEvent;

        //-----------------------------------------------------------------------
        // protected variables
        protected float width;
        protected float height;
        protected bool selected;
        /// <summary>
        /// Set true by HisDrawTimer_Tick when ReadHisData reports the end of a pass and no further
        /// history group remains.
        /// </summary>
        protected bool m_HisReadIsDone;
        /// <summary>
        /// Maps a history group name to an ArrayList of the PIDs of the columns in that group;
        /// SetHisGroupsAndItems fills it, and the timer and the GetHisDataTable filter read it.
        /// </summary>
        protected System.Collections.Hashtable m_HisGroups;
        /// <summary>
        /// Indexed through TableDiaAnchorsToInt: 0 TopLeft, 1 TopMiddle, 2 TopRight, 3 CenterLeft,
        /// 4 CenterRight, 5 BottomLeft, 6 BottomMiddle, 7 BottomRight. Slot 0 is the element's
        /// position, and the others are derived from it, width and height.
        /// </summary>
        protected Anchor[] anchors = new Anchor[NUM_USE_CASE_ANCHORS];
        /// <summary>
        /// The requested range of the last InitHistoryOutput call. Every group pass restarts
        /// reading from it, because m_StartTime is advanced day by day during a pass.
        /// </summary>
        protected System.DateTime m_LastStartTime = System.DateTime.MinValue;
        protected System.DateTime m_LastEndTime = System.DateTime.MaxValue;

        //-----------------------------------------------------------------------
        // private variables
        private ALRTABLECOLS[] m_Cols = new ALRTABLECOLS[1];

        /// <summary>
        /// Created with the object and never replaced, so the colour, border and font properties
        /// can be stored on it directly, even inside the copy constructor.
        /// </summary>
        private C1FlexGrid m_TableDia = new C1FlexGrid();
        /// <summary>
        /// Moving lower bound of the current pass. ReadHisData advances it to the next midnight
        /// after each day file, and the timer resets it from LastStartTime for each new group.
        /// </summary>
        private System.DateTime m_StartTime = System.DateTime.MinValue;
        private System.DateTime m_EndTime = System.DateTime.MinValue; 
        private bool m_bShowName = true;
        private bool m_bShowValue = true;
        private bool m_bShowQuality = true;
        private bool m_bShowDate = true;
        private bool m_bShowAlrText = true;
        private bool m_bShowComment = false;
        private bool m_bShowPid = false;
        private bool m_bShowAckTime = false;
        private bool m_bShowUser = false; 
        /// <summary>
        /// -1 means not set. When set, InitTableDia sizes the grid to one header row plus this many
        /// rows; MaxRows, when also set, overrides it.
        /// </summary>
        private int m_MinRows = -1;
        private int m_MaxRows = -1;
        private bool m_bScrollbars = true;
        /// <summary>
        /// When true, a fixed first column holds row numbers 1, 2, ... next to the data rows, and
        /// data starts in column 1 instead of 0.
        /// </summary>
        private bool m_bLineNumbers = true; 
        
        System.Windows.Forms.Timer HisDrawTimer; 
        private string m_HisGroupName; 
        private Hashtable m_PIDs = null;
        /// <summary>
        /// Two lists. SetHisGroupsAndItems fills only the first, with the item names in the order
        /// they were sent to the server.
        /// </summary>
        private ArrayList[] m_SelectedItems; 
        private DataTable m_DT = null;
        /// <summary>
        /// Index of the next row of m_DT to draw; 0 makes the next ReadHisData call load a new
        /// table.
        /// </summary>
        private int m_RowCount = 0;
        /// <summary>
        /// False until the first table of a group pass has been loaded. That first load grows the
        /// grid by the table's whole row count.
        /// </summary>
        private bool m_bInitDone = false;
        /// <summary>
        /// Records whether the current group pass wrote any record, so ReadHisData can report an
        /// empty range when the pass ends.
        /// </summary>
        private bool m_bDataDrawn = false; 

        private ArrayList   m_Dates = new ArrayList();
        private ArrayList   valueText = new ArrayList();
        private ArrayList   chartData = new ArrayList();
        private ArrayList   ZoomData = new ArrayList();
        private System.DateTime dtLineMoved = System.DateTime.Now; 

        // Resources and Configdata
        private string m_CultureString = "de";
        /// <summary>
        /// InitTableDia replaces it with resources for culture "de", and InitHistoryOutput replaces
        /// it with the caller's resources. It supplies the header texts and the no-data message.
        /// </summary>
        private MSIResources m_Res;
        private MSICONFIGSTRUCT m_ConfigData; 
        /// <summary>
        /// Null until set. InitTableDia then stores the localized default here, so later rebuilds
        /// and SaveTo keep that text.
        /// </summary>
        private string m_ValueHeader = null;        // special column header for value 
        private string m_QualityHeader = null;      // special column header for quality 

        /// <summary>
        /// Index into the Hisgroups key array of the group being read. It is -1 until the first
        /// tick picks group 0, and stays -1 when there are no groups.
        /// </summary>
        private int m_ActGroupNo = -1;
        /// <summary>
        /// Grid row that FillDiagram writes next. It starts at 2 and grows by one for each drawn
        /// record, across days and groups.
        /// </summary>
        private int m_Rows = 2;
        //-----------------------------------------------------------------------
        // constructors
        public TableDiaAlrClass()
        {
            // InitTableDia does not touch the anchors, so it can run before they exist. Width and
            // height stay 0 here, and the grid is neither positioned nor wired to the mouse
            // handlers; ReadFrom does both after loading.
            InitTableDia();
            for(int i=0;i<NUM_USE_CASE_ANCHORS;++i)
            {
                anchors[i] = new Anchor();
            }
        }
        /// <summary>
        /// Lays out the anchors by walking clockwise from the top-left with one moving anchor,
        /// cloning it at each stop. Example: top-left (10,20), width 100 and height 40 give
        /// TopMiddle (60,20), TopRight (110,20), CenterRight (110,40), BottomRight (110,60),
        /// BottomMiddle (60,60), BottomLeft (10,60) and CenterLeft (10,40).
        /// </summary>
        public TableDiaAlrClass(PointF inTL, float inW, float inH)
        {
            width = inW;
            height = inH;
            Anchor tl = new Anchor(inTL);
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)] = tl.Clone();
            float w = width/2F;
            float h = height/2F;
            tl.CenterX += w;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)] = tl.Clone();
            tl.CenterX += w;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)] = tl.Clone();
            tl.CenterY += h;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)] = tl.Clone();
            tl.CenterY += h;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)] = tl.Clone();
            tl.CenterX -= w;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)] = tl.Clone();
            tl.CenterX -= w;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)] = tl.Clone();
            tl.CenterY -= h;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)] = tl.Clone();
            // The grid is built first, then positioned from the anchors and the size just set;
            // only after that are its mouse events forwarded.
            InitTableDia(); 
            SetBarChartParameter();
            SetEvents();
        }
        /// <summary>
        /// The copy gets cloned anchors and a copy of each column with its own item, but a new
        /// grid, so the history state and event subscribers are not copied.
        /// </summary>
        public TableDiaAlrClass(TableDiaAlrClass rhs)
        {
            for(int i=0;i<NUM_USE_CASE_ANCHORS;++i)
            {
                anchors[i] = rhs.anchors[i].Clone();
            }
            width = rhs.width;
            height = rhs.height;
            selected = rhs.selected;
            // These properties write straight into this object's own grid, which the field
            // initializer has already created.
            ChartColor = rhs.ChartColor;
            ChartFont = rhs.ChartFont;
            Border = rhs.Border;
            ForeColor = rhs.ForeColor;
            if (rhs.m_Cols != null)
            {
                // Each column is copied with its own item, so changing an item through one
                // element does not change it in the other.
                m_Cols = new ALRTABLECOLS[rhs.m_Cols.Length];
                for (int i = 0; i < m_Cols.Length; i++)
                {
                    if (rhs.m_Cols[i] != null)
                        m_Cols[i] = rhs.m_Cols[i].Clone();
                }
            }
            else
            {
                m_Cols = null;
            }
            // Rebuilding replaces null entries in the copied column array and lays out the headers
            // from this object's own show flags and row settings.
            InitTableDia();
            SetBarChartParameter();
            SetEvents();
        }
        #region members

        /// <summary>
        /// Rebuilds the grid's shape and header from the current settings. It resets the column
        /// count, gives the column array at least one entry with no null elements, writes one
        /// header per enabled field into row 0, sets the row count and numbers the data rows. Any
        /// exception is swallowed, which leaves the grid partly built.
        /// </summary>
        private void InitTableDia()
        {
            try
            {
                int fstCols = 0;
                int row = 0;
                // A fresh resource set for culture "de" is made on every call, replacing any
                // resources passed to InitHistoryOutput.
                m_Res = new MSIResources("de"); 

                // If there are no host-items create one 
                if (m_Cols == null)
                {
                    m_Cols = new ALRTABLECOLS[1];
                }

                // if there are no items create one
                for (int cnt = 0; cnt < m_Cols.Length; cnt++)
                {
                    if (m_Cols[cnt] == null)
                        m_Cols[cnt] = new ALRTABLECOLS();
                }
                // set and and one row/col of the c1flexgrid control because always one row and one col is necessary
                m_TableDia.Rows.Count  = 5;
                m_TableDia.Cols.Count = m_bLineNumbers ? 2 : 1;
                m_TableDia.Cols.Fixed = m_bLineNumbers ? 1 : 0;
                // fstCols is the index of the next header cell, and each enabled field adds a
                // column once this index reaches the current count. Example with row numbers and
                // the default fields: date goes to 1, name to 2, value to 3, quality to 4 and
                // alarm text to 5, giving six columns.
                fstCols = m_bLineNumbers ? 1 : 0;
                m_TableDia.ScrollBars = m_bScrollbars ? ScrollBars.Both : ScrollBars.None;
                // Editing is off, so cell text changes only through code such as FillDiagram and
                // the Value property.
                m_TableDia.AllowEditing = false;
                m_TableDia.AllowSorting = AllowSortingEnum.Free;
                m_TableDia.HighLight = HighLightEnum.Never; 

                m_TableDia.AllowMerging = AllowMergingEnum.None; 
                m_TableDia.Rows.Fixed = 1;
                m_TableDia.Rows[0].AllowMerging = true;
                m_TableDia.Rows[0].TextAlign = TextAlignEnum.CenterCenter;

                row = 0; 

                // Create a standard style
                CellStyle cs = m_TableDia.Styles.Add("Standard");
                cs.BackColor = System.Drawing.Color.White;

                // create column names
                // We have to check the cols.counter each time
                if (ShowDATE)
                {
                    // The header order (date, name, PID, value, quality, alarm text, comment,
                    // acknowledge time, user) must match the write order in FillDiagram. Both only
                    // advance a column counter, so a mismatch puts values under the wrong headers.
                    if (fstCols == m_TableDia.Cols.Count)
                        m_TableDia.Cols.Add(); 
                    m_TableDia[row, fstCols++] = m_Res.GetString("DATTIM");
                }
                if (ShowName)
                {
                    if (fstCols == m_TableDia.Cols.Count)
                        m_TableDia.Cols.Add();
                    m_TableDia[row, fstCols++] = m_Res.GetString("ITEMPARAM_ITEMNAME"); 
                }
                if (ShowPid)
                {
                    if (fstCols == m_TableDia.Cols.Count)
                        m_TableDia.Cols.Add();
                    m_TableDia[row, fstCols++] = m_Res.GetString("LBL_PID"); 
                }
                if (ShowValue)
                {
                    if (fstCols == m_TableDia.Cols.Count)
                        m_TableDia.Cols.Add();
                    // A null header is replaced by the localized default and stored back into
                    // ValueHeader.
                    if (ValueHeader == null)
                        ValueHeader = m_Res.GetString("MEASVAL"); 
                    m_TableDia[row, fstCols++] = ValueHeader;
                }
                if (ShowQUALITY)
                {
                    if (fstCols == m_TableDia.Cols.Count)
                        m_TableDia.Cols.Add();
                    if (QualityHeader == null)
                        QualityHeader = m_Res.GetString("QUALITY");

                    m_TableDia[row, fstCols++] = QualityHeader;
                }
                if (ShowAlrText)
                {
                    if (fstCols == m_TableDia.Cols.Count)
                        m_TableDia.Cols.Add();
                    m_TableDia[row, fstCols++] = m_Res.GetString("ALARMTEXT");
                }
                if (ShowComment)
                {
                    if (fstCols == m_TableDia.Cols.Count)
                        m_TableDia.Cols.Add();
                    m_TableDia[row, fstCols++] = m_Res.GetString("COMMENT");
                }
                if (ShowAckTime)
                {
                    if (fstCols == m_TableDia.Cols.Count)
                        m_TableDia.Cols.Add();
                    m_TableDia[row, fstCols++] = m_Res.GetString("LBL_ACKTIME");
                }
                if (ShowUser)
                {
                    if (fstCols == m_TableDia.Cols.Count)
                        m_TableDia.Cols.Add();
                    m_TableDia[row, fstCols++] = m_Res.GetString("LBL_USER");
                }

                // Row counts are the header row plus the limit. Example: MinRows 10 gives 11 rows;
                // if MaxRows 20 is also set, the second assignment wins and gives 21 rows.
                if (m_MinRows >= 0)
                {
                    m_TableDia.Rows.Count = ((int)row + 1) + m_MinRows;
                }

                if (m_MaxRows >= 0)
                {
                    m_TableDia.Rows.Count = ((int)row + 1) + m_MaxRows;
                }

                // Numbering starts at 1 on the first data row; with 11 rows, rows 1 to 10 of
                // column 0 get "1" to "10".
                if (m_bLineNumbers)
                {
                    for (int line = ((int)row + 1); line < m_TableDia.Rows.Count; line++)
                    {
                        int number = line - (int)row;
                        m_TableDia[line, 0] = number.ToString();
                    }
                }
            } // end top 
            catch (Exception ex)
            { }
        }
        /// <summary>
        /// Forwards the grid's four mouse events to the handlers below, which re-raise them in
        /// surface coordinates.
        /// </summary>
        private void SetEvents()
        {
            this.m_TableDia.MouseClick += new MouseEventHandler(m_TableDia_MouseClick);
            this.m_TableDia.MouseDown += new MouseEventHandler(m_TableDia_MouseDown);
            this.m_TableDia.MouseMove += new MouseEventHandler(m_TableDia_MouseMove);
            this.m_TableDia.MouseUp += new MouseEventHandler(m_TableDia_MouseUp);
        }
        /// <summary>
        /// Copies the top-left anchor and the Width and Height properties onto the grid control,
        /// then shows it with a single-line border. No scroll offset is applied here, unlike in
        /// Paint.
        /// </summary>
        private void SetBarChartParameter()
        {
            // Convert.ToInt32 on a float rounds to the nearest integer and sends halves to the
            // even one, so 10.5 becomes 10 and 11.5 becomes 12.
            m_TableDia.Left = Convert.ToInt32(anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX);
            m_TableDia.Top = Convert.ToInt32(anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY); 
            m_TableDia.Height = Convert.ToInt32(Height);
            m_TableDia.Width = Convert.ToInt32(Width); 

            m_TableDia.BorderStyle = BorderStyleEnum.FixedSingle; 
            m_TableDia.Visible = true; 
        }

        #endregion
        #region events
        /// <summary>
        /// Example: a release at (5,7) inside a grid whose Left is 100 and Top is 50 is re-raised
        /// at (105,57). The button, click count and wheel delta pass through unchanged, and nothing
        /// is built when no one is subscribed.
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
        /// Same translation as the mouse-up handler, applied to each move over the grid.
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
        /// Same translation as the mouse-up handler, for a button press.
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
        /// Same translation as the mouse-up handler, for a completed click.
        /// </summary>
        private void m_TableDia_MouseClick(object sender, MouseEventArgs e)
        {
            if (MouseClickEvent != null)
            {
                MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, e.X + m_TableDia.Left, e.Y + m_TableDia.Top, e.Delta);
                MouseClickEvent(sender, me);
            }
        }
        #endregion
        /// <summary>
        /// Produces the copy described on the copy constructor, including a grid of its own.
        /// </summary>
        public TableDiaAlrClass Clone()
        {
            return new TableDiaAlrClass(this);
        }
        /// <summary>
        /// Does not draw the table cells. In Standard mode it moves and sizes the hosted grid
        /// control, which paints itself, and draws the eight anchor handles only when selected. In
        /// Outline mode it draws a dashed blue frame of the element's size at the scrolled
        /// position; other modes do nothing.
        /// </summary>
        public virtual void Paint(Graphics g, Rectangle clipRectangle, Size scrollOffset, int MAX_DRAW_WIDTH, int MAX_DRAW_HEIGHT, PaintMode pm)
        {
            if (clipRectangle.Top + scrollOffset.Width < MAX_DRAW_WIDTH || clipRectangle.Left + scrollOffset.Height < MAX_DRAW_HEIGHT)
            {
                // The drawing position is the top-left anchor shifted by the scroll offset; for
                // example, anchor (40,30) with offset (-10,-20) puts the grid at (30,10).
                float x = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX + scrollOffset.Width;
                float y = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY + scrollOffset.Height;

                switch (pm)
                {
                    case PaintMode.Standard:
                        m_TableDia.Left = Convert.ToInt32(x);
                        m_TableDia.Top = Convert.ToInt32(y);
                        m_TableDia.Height = Convert.ToInt32(height);
                        m_TableDia.Width = Convert.ToInt32(width);
                        m_TableDia.Visible = true;

                        // Handles are painted only for a selected element, each by its own
                        // Anchor.Paint.
                        if (selected)
                        {
                            for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
                            {
                                anchors[i].Paint(g, clipRectangle, scrollOffset, MAX_DRAW_WIDTH, MAX_DRAW_HEIGHT, pm);
                            }
                        }
                        break;
                    case PaintMode.Outline:
                        Pen fblkPen = new Pen(Color.Blue, 2);
                        // Dash pattern entries are multiples of the pen width, so with width 2
                        // this gives 10-pixel dashes and 4-pixel gaps.
                        fblkPen.DashPattern = new float[] { 5, 2 };
                        g.DrawRectangle(fblkPen, x, y, width, height);
                        break;
                    default:
                        break;
                }
            }
        }
        /// <summary>
        /// Hit test against the element's rectangle, with all four edges inclusive. Example: with
        /// top-left anchor (40,30), offset (0,0), width 100 and height 50, point (140,80) is inside
        /// and (140.5,80) is not.
        /// </summary>
        public bool Clicked(PointF cp, Size scrollOffset)
        {
            RectangleF rc = new RectangleF(anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].Center + scrollOffset, new SizeF(width, height));
            return ((cp.X >= rc.Left) && (cp.X <= rc.Left + rc.Width)) && ((cp.Y >= rc.Top) && (cp.Y <= rc.Top + rc.Height));
        }
        /// <summary>
        /// True when any of the eight anchor handles reports a hit; a click on the body alone does
        /// not count.
        /// </summary>
        public bool ClickedAnchor(PointF cp, Size scrollOffset)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
            {
                if (anchors[i].Clicked(cp, scrollOffset))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Handles are tested in index order, so where two overlap the lower index wins, for
        /// example TopLeft before CenterLeft on a very short element. Failing that, the body is
        /// tested using the bottom-left and bottom-right anchors for X and the top-left and
        /// bottom-left anchors for Y, both inclusive.
        /// </summary>
        public TableDiaAnchors AnchorClicked(PointF cp, Size scrollOffset)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
            {
                if (anchors[i].Clicked(cp, scrollOffset))
                {
                    return IntToTableDiaAnchors(i);
                }
            }
            if (cp.X >= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterX + scrollOffset.Width &&
                cp.X <= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterX + scrollOffset.Width &&
                cp.Y >= anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY + scrollOffset.Height &&
                cp.Y <= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterY + scrollOffset.Height)
            {
                return TableDiaAnchors.Inside;
            }
            return TableDiaAnchors.None;
        }
        /// <summary>
        /// Returns resize cursors only for a selected element: corners get diagonal cursors
        /// matching their direction, edge midpoints get vertical or horizontal ones, and the body
        /// gets the move cursor. Otherwise the cursor passed in is returned unchanged.
        /// </summary>
        public System.Windows.Forms.Cursor CheckMouseCoord(PointF cp, Size scrollOffset, System.Windows.Forms.Cursor Current)
        {
            if (selected)
            {
                // Bottom handles are checked before top ones, so on an element too small for the
                // handles to separate, a bottom handle's cursor wins.
                if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].Clicked(cp, scrollOffset))
                {
                    return System.Windows.Forms.Cursors.SizeNESW;
                }
                if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].Clicked(cp, scrollOffset))
                {
                    return System.Windows.Forms.Cursors.SizeNS;
                }
                if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].Clicked(cp, scrollOffset))
                {
                    return System.Windows.Forms.Cursors.SizeNWSE;
                }
                if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].Clicked(cp, scrollOffset))
                {
                    return System.Windows.Forms.Cursors.SizeWE;
                }
                if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].Clicked(cp, scrollOffset))
                {
                    return System.Windows.Forms.Cursors.SizeWE;
                }
                if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].Clicked(cp, scrollOffset))
                {
                    return System.Windows.Forms.Cursors.SizeNWSE;
                }
                if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].Clicked(cp, scrollOffset))
                {
                    return System.Windows.Forms.Cursors.SizeNS;
                }
                if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].Clicked(cp, scrollOffset))
                {
                    return System.Windows.Forms.Cursors.SizeNESW;
                }


                if (cp.X >= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterX + scrollOffset.Width &&
                    cp.X <= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterX + scrollOffset.Width &&
                    cp.Y >= anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY + scrollOffset.Height &&
                    cp.Y <= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterY + scrollOffset.Height)
                {
                    return System.Windows.Forms.Cursors.SizeAll;
                }
            }
            return Current;
        }
        /// <summary>
        /// Moves the grid and anchors by the mouse delta and returns the union of the old and new
        /// bounds, each widened by 6 pixels, for repainting. Example: a grid at (100,50) of size
        /// 200x80 moved by (10,-5) has old area (94,44)-(306,136) and new area (104,39)-(316,131),
        /// so the result is x 94, y 39, width 222, height 97.
        /// </summary>
        public Rectangle ChangePosition(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset)
        {
            int tlx = m_TableDia.Left - 6;
            int tly = m_TableDia.Top - 6;
            int brx = m_TableDia.Left + m_TableDia.Width + 6;
            int bry = m_TableDia.Top + m_TableDia.Height + 6;

            float dx = newMousePoint.X - prevMousePoint.X;
            float dy = newMousePoint.Y - prevMousePoint.Y;
            m_TableDia.Left += Convert.ToInt32(dx);
            m_TableDia.Top += Convert.ToInt32(dy);
            // All eight anchors shift together, so their layout around the top-left is kept and
            // width and height do not change.
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; ++i)
            {
                anchors[i].CenterX += dx;
                anchors[i].CenterY += dy;
            }

            tlx = Math.Min(tlx, m_TableDia.Left - 6);
            tly = Math.Min(tly, m_TableDia.Top - 6);
            brx = Math.Max(brx, m_TableDia.Left + m_TableDia.Width + 6);
            bry = Math.Max(bry, m_TableDia.Top + m_TableDia.Height + 6);

            Rectangle rc = new Rectangle(tlx, tly, brx - tlx, bry - tly);
            return rc;
        }
        /// <summary>
        /// Resizes from the dragged handle. dx and dy are re-signed per handle so that dragging
        /// outward grows the element, and the edge opposite the handle stays put. The handles are
        /// then rebuilt from the new top-left, width and height. rc receives the union of the old
        /// and new bounds widened by 6, and the return value is the cursor for that handle.
        /// </summary>
        public System.Windows.Forms.Cursor ChangeSize(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset, TableDiaAnchors selectedAnchor, ref Rectangle rc)
        {
            float dx = newMousePoint.X - prevMousePoint.X;
            float dy = newMousePoint.Y - prevMousePoint.Y;
            float h = 0.0F;
            float w = 0.0F;
            float x = 0.0F;
            float y = 0.0F;
            System.Windows.Forms.Cursor cValue = System.Windows.Forms.Cursors.Default;

            int tlx = m_TableDia.Left - 6;
            int tly = m_TableDia.Top - 6;
            int brx = m_TableDia.Left + m_TableDia.Width + 6;
            int bry = m_TableDia.Top + m_TableDia.Height + 6;
            // rc is set before the switch, so a handle that is not one of the eight, such as
            // Inside or None, still returns the current bounds together with the default cursor.
            rc = new Rectangle(tlx, tly, brx - tlx, bry - tly);

            switch (selectedAnchor)
            {
                // Example for TopLeft: with width 200 and height 80, a drag from (100,50) to
                // (90,45) gives dx 10 and dy 5, so width 210 and height 85. The new top-left is
                // the mouse point minus the scroll offset.
                case TableDiaAnchors.TopLeft:
                    dx = prevMousePoint.X - newMousePoint.X;
                    dy = prevMousePoint.Y - newMousePoint.Y;
                    h = height + dy;
                    w = width + dx;
                    x = newMousePoint.X - scrollOffset.Width;
                    y = newMousePoint.Y - scrollOffset.Height;
                    cValue = System.Windows.Forms.Cursors.SizeNWSE;
                    break;
                case TableDiaAnchors.TopMiddle:
                    dy = prevMousePoint.Y - newMousePoint.Y;
                    h = height + dy;
                    w = width;
                    x = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                    y = newMousePoint.Y - scrollOffset.Height;
                    cValue = System.Windows.Forms.Cursors.SizeNS;
                    break;
                case TableDiaAnchors.TopRight:
                    dx = newMousePoint.X - prevMousePoint.X;
                    dy = prevMousePoint.Y - newMousePoint.Y;
                    h = height + dy;
                    w = width + dx;
                    x = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                    y = newMousePoint.Y - scrollOffset.Height;
                    cValue = System.Windows.Forms.Cursors.SizeNESW;
                    break;
                case TableDiaAnchors.CenterLeft:
                    dx = prevMousePoint.X - newMousePoint.X;
                    h = height;
                    w = width + dx;
                    x = newMousePoint.X - scrollOffset.Width;
                    y = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
                    cValue = System.Windows.Forms.Cursors.SizeWE;
                    break;
                case TableDiaAnchors.BottomLeft:
                    dx = prevMousePoint.X - newMousePoint.X;
                    dy = newMousePoint.Y - prevMousePoint.Y;
                    h = height + dy;
                    w = width + dx;
                    x = newMousePoint.X - scrollOffset.Width;
                    y = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
                    cValue = System.Windows.Forms.Cursors.SizeNESW;
                    break;
                case TableDiaAnchors.BottomMiddle:
                    dy = newMousePoint.Y - prevMousePoint.Y;
                    h = height + dy;
                    w = width;
                    x = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                    y = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
                    cValue = System.Windows.Forms.Cursors.SizeNS;
                    break;
                // Example for BottomRight: with width 200 and height 80, a drag from (300,200) to
                // (310,215) gives width 210 and height 95, while the top-left anchor is kept.
                case TableDiaAnchors.BottomRight:
                    dx = newMousePoint.X - prevMousePoint.X;
                    dy = newMousePoint.Y - prevMousePoint.Y;
                    h = height + dy;
                    w = width + dx;
                    x = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                    y = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
                    cValue = System.Windows.Forms.Cursors.SizeNWSE;
                    break;
                case TableDiaAnchors.CenterRight:
                    dx = newMousePoint.X - prevMousePoint.X;
                    h = height;
                    w = width + dx;
                    x = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                    y = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
                    cValue = System.Windows.Forms.Cursors.SizeWE;
                    break;
                default:
                    return cValue;
            }
            // The fields are written directly, so the Width and Height setters' anchor layout does
            // not run; the anchors are rebuilt below from Pos instead.
            width = w;
            height = h;
            PointF Pos = new PointF(x, y);
            m_TableDia.Left = Convert.ToInt32(x);
            m_TableDia.Top = Convert.ToInt32(y);
            m_TableDia.Width = Convert.ToInt32(w);
            m_TableDia.Height = Convert.ToInt32(h);

            // Same clockwise walk as the positional constructor, starting from the new top-left.
            Anchor tl = new Anchor(Pos);
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)] = tl.Clone();
            float ww = width / 2F;
            float hh = height / 2F;
            tl.CenterX += ww;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)] = tl.Clone();
            tl.CenterX += ww;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)] = tl.Clone();
            tl.CenterY += hh;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)] = tl.Clone();
            tl.CenterY += hh;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)] = tl.Clone();
            tl.CenterX -= ww;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)] = tl.Clone();
            tl.CenterX -= ww;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)] = tl.Clone();
            tl.CenterY -= hh;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)] = tl.Clone();

            // Widening the old rectangle by the new one lets the caller invalidate both where the
            // grid was and where it is now.
            tlx = Math.Min(tlx, m_TableDia.Left - 6);
            tly = Math.Min(tly, m_TableDia.Top - 6);
            brx = Math.Max(brx, m_TableDia.Left + m_TableDia.Width + 6);
            bry = Math.Max(bry, m_TableDia.Top + m_TableDia.Height + 6);

            rc = new Rectangle(tlx, tly, brx - tlx, bry - tly);
            return cValue;
        }

        /// <summary>
        /// Writes one TableDiaAlr element with size, colours as ARGB integers, border and font as
        /// attributes. It then writes the child elements Columns, TableDiaItems, TableDiaOptions
        /// and TopLeft in the order ReadFrom reads them. szStartElementName is passed only to the
        /// top-left anchor.
        /// </summary>
        public virtual void SaveTo(System.Xml.XmlTextWriter x, string szStartElementName)
        {
            x.WriteStartElement("TableDiaAlr", null);
            x.WriteAttributeString("Width", UTILS.ValueToString(width));
            x.WriteAttributeString("Height", UTILS.ValueToString(height));
            x.WriteAttributeString("ChartColor", ChartColor.ToArgb().ToString());
            // The border is stored as its numeric enum value and read back through the same cast.
            x.WriteAttributeString("Bordered", UTILS.ValueToString((int)Border));
            x.WriteAttributeString("TxtColor", ForeColor.ToArgb().ToString());
            x.WriteAttributeString("Fontname", m_TableDia.Font.Name);
            x.WriteAttributeString("Fontsize", UTILS.ValueToString(m_TableDia.Font.Size));
            int Style = (int)m_TableDia.Font.Style;
            x.WriteAttributeString("Fontstyle", UTILS.ValueToString(Style));
            
            x.WriteStartElement("Columns", null); 
            // bool.ToString gives "True" or "False". ReadFrom compares these flags with
            // true.ToString(), so both sides must keep this form.
            x.WriteAttributeString("ShowName", m_bShowName.ToString());
            x.WriteAttributeString("ShowDate", m_bShowDate.ToString());
            x.WriteAttributeString("ShowValue", m_bShowValue.ToString());
            x.WriteAttributeString("ValueHeader", m_ValueHeader);
            x.WriteAttributeString("ShowQuality", m_bShowQuality.ToString());
            x.WriteAttributeString("QualityHeader", m_QualityHeader);
            x.WriteAttributeString("ShowAlrText", m_bShowAlrText.ToString());
            x.WriteAttributeString("ShowComment", m_bShowComment.ToString());
            x.WriteAttributeString("ShowPid", m_bShowPid.ToString()); 
            x.WriteAttributeString("ShowAckTime", m_bShowAckTime.ToString());
            x.WriteAttributeString("ShowUser", m_bShowUser.ToString()); 
            x.WriteEndElement(); 

            x.WriteStartElement("TableDiaItems", null);
            // The count is written first, and the columns are named AlrTableCol1, AlrTableCol2,
            // ... starting from 1. ReadFrom turns each name back into array index number minus
            // one.
            x.WriteAttributeString("NoOfItems",m_Cols.Length.ToString()); 

            for(int i=0;i<m_Cols.Length;++i)
            {
                int iCnt = i+1; 
                m_Cols[i].SaveTo(x, "AlrTableCol"+iCnt.ToString());
            }

            x.WriteEndElement();

            x.WriteStartElement("TableDiaOptions", null);
            x.WriteAttributeString("MinRows", MinRows.ToString());
            x.WriteAttributeString("MaxRows", MaxRows.ToString());
            x.WriteAttributeString("ScrollBars", AllowScrollbars.ToString());
            x.WriteAttributeString("LineNo", ShowLIneNumbers.ToString());
            x.WriteEndElement(); 
            
            // Only anchor 0 is saved; ReadFrom rebuilds the other seven from it with the saved
            // width and height.
            x.WriteStartElement("TopLeft", null);
            anchors[0].SaveTo(x, szStartElementName);
            x.WriteEndElement();
            x.WriteEndElement();
            x.Flush();
        }
        /// <summary>
        /// Expects the reader on the TableDiaAlr start element written by SaveTo and reads the
        /// parts strictly in that order, skipping any part that is not where expected. It stops on
        /// an end element and then reapplies size, anchors, grid position, events and header
        /// layout.
        /// </summary>
        public virtual void ReadFrom(System.Xml.XmlTextReader x, string szStartElementName)
        {
            float w = 0.0F;
            float h = 0.0F;
            string fontname = null;
            // Font size defaults to 10 and style to 0 (regular). The grid font is replaced only
            // when a Fontname attribute was present.
            float fontsize = 10F;
            int fontstyle = 0;

            while (x.MoveToNextAttribute())
            {
                string z = x.Name;
                switch (z)
                {
                    case "Width": w = UTILS.ParseForFloat(x.Value); break;
                    case "Height": h = UTILS.ParseForFloat(x.Value); break;
                    case "ChartColor": ChartColor = Color.FromArgb(UTILS.ParseForInt(x.Value)); break;
                    case "Bordered": Border = (BorderStyleEnum)UTILS.ParseForInt(x.Value);
                        break; 
                    case "TxtColor": ForeColor = Color.FromArgb(UTILS.ParseForInt(x.Value)); break;
                    case "Fontname": fontname = x.Value; break;
                    case "Fontsize": fontsize = UTILS.ParseForFloat(x.Value); break;
                    case "Fontstyle": fontstyle = UTILS.ParseForInt(x.Value); break;
                }
            }
            if (fontname != null)
            {
                m_TableDia.Font = new Font(fontname, fontsize, (FontStyle)fontstyle);
            }
            
            // Read moves from the attributes to the next node. A single end element in between is
            // stepped over so that the Columns test sees the element itself.
            x.Read();
            if (x.NodeType == XmlNodeType.EndElement) x.Read();

            if (x.NodeType == XmlNodeType.Element && x.Name == "Columns")
            {
                while (x.MoveToNextAttribute())
                {
                    string z = x.Name;
                    switch (z)
                    {
                        case "ShowDate":
                            // Only the exact text "True" sets a flag; any other value, including
                            // "true", clears it.
                            m_bShowDate = x.Value == true.ToString();
                            break;
                        case "ShowName":
                            m_bShowName = x.Value == true.ToString();
                            break;
                        case "ShowValue":
                            m_bShowValue = x.Value == true.ToString();
                            break;
                        case "ValueHeader":
                            m_ValueHeader = x.Value;
                            break;
                        case "ShowQuality":
                            m_bShowQuality = x.Value == true.ToString();
                            break;
                        case "QualityHeader":
                            m_QualityHeader = x.Value;
                            break;
                        case "ShowAlrText":
                            m_bShowAlrText = x.Value == true.ToString();
                            break;
                        case "ShowComment":
                            m_bShowComment = x.Value == true.ToString();
                            break;
                        case "ShowPid":
                            m_bShowPid = x.Value == true.ToString();
                            break;
                        case "ShowAckTime":
                            m_bShowAckTime = x.Value == true.ToString();
                            break;
                        case "ShowUser":
                            m_bShowUser = x.Value == true.ToString();
                            break;
                        default:
                            break;
                    }
                }
            }

            x.Read();
            if (x.NodeType == XmlNodeType.EndElement) x.Read();

            if (x.NodeType == XmlNodeType.Element && x.Name == "TableDiaItems")
            {
                // NoOfItems must be the first attribute. Otherwise no columns are read and the
                // array keeps its previous contents.
                if (x.MoveToNextAttribute())
                {
                    if (x.Name == "NoOfItems")
                    {
                        // The array is rebuilt with that many fresh columns, so a column without
                        // its own element in the file keeps default settings.
                        int FirstCall = Int32.Parse(x.Value);
                        m_Cols = new ALRTABLECOLS[FirstCall];

                        // if there are no items create one
                        for (int cnt = 0; cnt < FirstCall; cnt++)
                        {
                            m_Cols[cnt] = new ALRTABLECOLS();
                        }

                        int row = 0; 
                        x.Read();
                        // Each AlrTableCol<n> element fills entry n-1; for example, AlrTableCol3
                        // fills index 2, and a number of 0 or below is skipped.
                        while (x.NodeType == XmlNodeType.Element && 
                            x.Name.Substring(0,11) == "AlrTableCol")
                        {
                            row = Int32.Parse(x.Name.Substring(11));
                            if (row > 0)
                            {
                                m_Cols[row - 1].ReadFrom(x, null);
                            }
                            x.Read();
                        }
                    }
                }
            }

            x.Read();
            if (x.NodeType == XmlNodeType.EndElement) x.Read();

            if (x.NodeType == XmlNodeType.Element && x.Name == "TableDiaOptions")
            {
                while (x.MoveToNextAttribute())
                {
                    switch (x.Name)
                    {
                        // These values go through the property setters. They must parse, because
                        // Int32.Parse and Boolean.Parse throw otherwise and the exception leaves
                        // ReadFrom.
                        case "MinRows": MinRows = Int32.Parse(x.Value);
                            break;
                        case "MaxRows": MaxRows = Int32.Parse(x.Value);
                            break;
                        case "ScrollBars": AllowScrollbars = Boolean.Parse(x.Value);
                            break;
                        case "LineNo": ShowLIneNumbers = Boolean.Parse(x.Value);
                            break;
                        default: break; 
                    }
                }

                x.Read();
                if (x.NodeType == XmlNodeType.EndElement)
                    x.Read(); 
            }

            // Read steps into the TopLeft element so the anchor reads its own content.
            if (x.NodeType == XmlNodeType.Element && x.Name == "TopLeft")
            {
                x.Read();
                anchors[0].ReadFrom(x, szStartElementName);
            }
            // Skips forward to the next end element, so anything after the expected parts up to
            // that end tag is ignored.
            while (x.NodeType != XmlNodeType.EndElement)
            {
                x.Read();
            }
            // Width must come before Height. Each setter lays out all anchors from the top-left
            // using both current sizes, so only after the Height setter are all handles placed
            // with the loaded values.
            Width = w;
            Height = h;
            SetBarChartParameter();
            SetEvents();
            // InitTableDia comes last, so the header reflects the column flags and row options
            // just read.
            InitTableDia();
        }
        /// <summary>
        /// Copies the top-left anchor and the Width and Height properties onto the grid, without
        /// the scroll offset that Paint adds.
        /// </summary>
        public void SetToNewSizeAndPosition()
        {
            m_TableDia.Left = Convert.ToInt32(anchors[0].CenterX);
            m_TableDia.Top = Convert.ToInt32(anchors[0].CenterY);
            m_TableDia.Height = Convert.ToInt32(Height);
            m_TableDia.Width = Convert.ToInt32(Width);
        }

        //-----------------------------------------------------------------------
        // property grid help members
        public void PropertyChanged(PropertyValueChangedEventArgs e)
        {
            // Every branch, including the fallback, rebuilds the grid with InitTableDia, so any
            // edit in the property grid re-lays out columns and rows. An exception from the type
            // checks, such as a null Parent, is swallowed, and then nothing is rebuilt.
            try
            {
                if (e.ChangedItem.Value != null && e.ChangedItem.Value.GetType() == typeof(HISTABLECOLS[]))
                {
                    InitTableDia();
                }
                else if (e.ChangedItem.Label == "MinRows")
                {
                    InitTableDia();
                }
                else if (e.ChangedItem.Parent.Value != null && e.ChangedItem.Parent.Value.GetType() == typeof(HisTableItemparam))
                {
                    InitTableDia();
                }
                else if (e.ChangedItem.Value != null && e.ChangedItem.Value.GetType() == typeof(HISITEMANDPID))
                {
                    InitTableDia();
                }
                else if (e.ChangedItem.Parent.Value != null && e.ChangedItem.Parent.Value.GetType() == typeof(HisTableItemparam[]))
                {
                    InitTableDia();
                }
                else
                {
                    InitTableDia();
                }
            }
            catch { }
        }

        //-----------------------------------------------------------------------
        // public conversion functions
        public static int TableDiaAnchorsToInt(TableDiaAnchors x)
        {
            // Maps a handle to its anchors index. None and any other value give -1, which is not a
            // valid index into anchors.
            switch (x)
            {
                case TableDiaAnchors.TopLeft: return 0;
                case TableDiaAnchors.TopMiddle: return 1;
                case TableDiaAnchors.TopRight: return 2;
                case TableDiaAnchors.CenterLeft: return 3;
                case TableDiaAnchors.CenterRight: return 4;
                case TableDiaAnchors.BottomLeft: return 5;
                case TableDiaAnchors.BottomMiddle: return 6;
                case TableDiaAnchors.BottomRight: return 7;
                case TableDiaAnchors.None:
                default: return -1;
            }
        }
        public static TableDiaAnchors IntToTableDiaAnchors(int x)
        {
            // Inverse of TableDiaAnchorsToInt for 0 to 7; any other number gives None.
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

        //-----------------------------------------------------------------------
        // public property access 
        public Anchor this[TableDiaAnchors x]
        {
            get
            {
                // The getter hands out a clone, so changing the returned anchor does not move the
                // element, and the setter likewise stores a clone. None is ignored on set and
                // gives null on get.
                if (x == TableDiaAnchors.None) { return null; }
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

        [PropertyOrder(0)]
        [GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES", DisplayNameId = "BACKGROUNDCOLORPROP", DescriptionId = "BACKGROUNDCOLORPROPDESCR")]
        public Color ChartColor
        {
            // These four properties are stored on the grid control itself rather than in fields,
            // so SaveTo reads them back from the grid.
            get { return m_TableDia.BackColor; }
            set { m_TableDia.BackColor = value; }
        }

        [PropertyOrder(1)]
        [GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES", DisplayNameId = "BORDERSTYLEROP", DescriptionId = "BORDERSTYLEROPDESCR")]
        public BorderStyleEnum Border
        {
            get { return m_TableDia.BorderStyle; }
            set { m_TableDia.BorderStyle = value; }
        }

        [PropertyOrder(2)]
        [GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES", DisplayNameId = "FONTPROP", DescriptionId = "FONTPROPDESCR")]
        public Font ChartFont
        {
            get { return m_TableDia.Font; }
            set { m_TableDia.Font = value; }
        }

        [PropertyOrder(3)]
        [GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES", DisplayNameId = "OBJECT_TXTCOL", DescriptionId = "TXTOUT_DESCR_TXTCOL")]
        public Color ForeColor
        {
            get { return m_TableDia.ForeColor; }
            set { m_TableDia.ForeColor = value; }
        }

        [PropertyOrder(4)]
        [GlobalizedPropertyAttribute(CategoryId = "Bardia_OTHERS", DisplayNameId = "OBJECT_WIDTH", DescriptionId = "OBJECT_DESCR_WIDTH")]
        public float Width
        {
            get { return width; }
            set
            {
                // Zero or negative values become 0. The seven handles other than top-left are then
                // re-placed from the top-left using this width and the current height; for
                // example, top-left (10,20), width 100 and height 40 give TopRight (110,20) and
                // BottomMiddle (60,60). The grid control is resized only when one of the
                // positioning methods runs.
                if (value > 0) { width = value; }
                else { width = 0; }

                float x = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                float y = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
                x += width / 2F; anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterX = x; anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterY = y;
                x += width / 2F; anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterX = x; anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterY = y;
                x = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                y += height / 2F; anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterX = x; anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterY = y;
                x += width; anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterX = x; anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterY = y;
                x = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                y += height / 2F; anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterX = x; anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterY = y;
                x += width / 2F; anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterX = x; anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterY = y;
                x += width / 2F; anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterX = x; anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterY = y;
            }
        }

        [PropertyOrder(5)]
        [GlobalizedPropertyAttribute(CategoryId = "Bardia_OTHERS", DisplayNameId = "OBJECT_HEIGHT", DescriptionId = "OBJECT_DESCR_HEIGHT")]
        public float Height
        {
            get { return height; }
            set
            {
                // Same layout as the Width setter, using the new height; the grid control is not
                // touched here either.
                if (value > 0) { height = value; }
                else { height = 0; }
                float x = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                float y = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
                x += width / 2F; anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterX = x; anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterY = y;
                x += width / 2F; anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterX = x; anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterY = y;
                x = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                y += height / 2F; anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterX = x; anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterY = y;
                x += width; anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterX = x; anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterY = y;
                x = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                y += height / 2F; anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterX = x; anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterY = y;
                x += width / 2F; anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterX = x; anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterY = y;
                x += width / 2F; anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterX = x; anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterY = y;
            }
        }

        [PropertyOrder(6)]
        [GlobalizedPropertyAttribute(CategoryId = "Bardia_OTHERS", DisplayNameId = "OBJECT_LOCATION", DescriptionId = "OBJECT_DESCR_LOCATION")]
        public Point Location
        {
            // Point.Ceiling rounds each coordinate up, so a top-left at (10.2, 20.7) reports (11,
            // 21).
            get { return Point.Ceiling(anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].Center); }
            set
            {
                // Negative coordinates are clamped to 0. All eight handles are then placed around
                // the new top-left with the current size, and the grid control stays where it is
                // until it is next positioned.
                float x; if (value.X > 0) { x = value.X; } else { x = 0; }
                float y; if (value.Y > 0) { y = value.Y; } else { y = 0; }
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX = x;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterX = x;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterX = x;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterX = x + width;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterX = x + width;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterX = x + width;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterX = x + width / 2F;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterX = x + width / 2F;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY = y;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterY = y + height / 2F;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterY = y + height;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterY = y;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterY = y + height / 2F;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterY = y + height;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterY = y;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterY = y + height;
            }
        }

        [PropertyOrder(7)]
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "TABLE_COLUMNS", DescriptionId = "TABLE_DESCR_COLUMNS")]
        public ALRTABLECOLS[] Cols
        {
            // The array itself is returned and stored, so edits through it change this element
            // directly. The grid shows a new column set only after InitTableDia, which
            // PropertyChanged calls.
            get { return m_Cols; }
            set { m_Cols = value; }
        }

        [PropertyOrder(1)]
        [GlobalizedPropertyAttribute(DisplayNameId = "ITEMPARAM_SHOWDATE", DescriptionId = "ITEMPARAM_DESCR_SHOWDATE")]
        public bool ShowDATE
        {
            // Like the other Show flags, a change reaches the header only when InitTableDia
            // rebuilds it, while FillDiagram reads the flags for every record it writes.
            get { return m_bShowDate; }
            set { m_bShowDate = value; }
        }
        [GlobalizedPropertyAttribute(DisplayNameId = "ITEMPARAM_SHOWNAME", DescriptionId = "ITEMPARAM_DESCR_SHOWNAME")]
        [PropertyOrder(2)]
        public bool ShowName
        {
            get { return m_bShowName;}
            set { m_bShowName = value;}
        }
        [GlobalizedPropertyAttribute(DisplayNameId = "ITEMPARAM_SHOWVALUE", DescriptionId = "ITEMPARAM_DESCR_SHOWVALUE")]
        [PropertyOrder(3)]
        public bool ShowValue
        {
            get { return m_bShowValue;}
            set{m_bShowValue = value;}
        }

        [GlobalizedPropertyAttribute(DisplayNameId = "VALUE_HEADER", DescriptionId = "VALUE_DESCR_HEADER")]
        [PropertyOrder(4)]
        public string ValueHeader
        {
            get { return m_ValueHeader; }
            set { m_ValueHeader = value; }
        }

        [GlobalizedPropertyAttribute(DisplayNameId = "SHOW_QUALITY", DescriptionId = "SHOW_DESCR_QUALITY")]
        [PropertyOrder(5)]
        public bool ShowQUALITY
        {
            get { return m_bShowQuality; }
            set { m_bShowQuality = value; }
        }

        [GlobalizedPropertyAttribute(DisplayNameId = "QUALITY_HEADER", DescriptionId = "QUALITY_DESCR_HEADER")]
        [PropertyOrder(6)]
        public string QualityHeader
        {
            get { return m_QualityHeader; }
            set { m_QualityHeader = value; }
        }
        [PropertyOrder(7)]
        [GlobalizedPropertyAttribute(DisplayNameId = "SHOW_ALRTEXT", DescriptionId = "SHOW_DESCR_ALRTEXT")]
        public bool ShowAlrText
        {
            get { return m_bShowAlrText; }
            set { m_bShowAlrText = value; }
        }
        [GlobalizedPropertyAttribute(DisplayNameId = "SHOW_PID", DescriptionId = "SHOW_DESCR_PID")]
        [PropertyOrder(8)]
        public bool ShowPid
        {
            get { return m_bShowPid; }
            set { m_bShowPid = value; }
        }
        [PropertyOrder(9)]
        [GlobalizedPropertyAttribute(DisplayNameId = "SHOW_AckTime", DescriptionId = "SHOW_DESCR_AckTime")]
        public bool ShowAckTime
        {
            get { return m_bShowAckTime; }
            set { m_bShowAckTime = value; }
        }
        [PropertyOrder(10)]
        [GlobalizedPropertyAttribute(DisplayNameId = "SHOW_USER", DescriptionId = "SHOW_DESCR_USER")]
        public bool ShowUser
        {
            get { return m_bShowUser; }
            set { m_bShowUser = value; }
        }

        [GlobalizedPropertyAttribute(DisplayNameId = "SHOW_COMMENT", DescriptionId = "SHOW_DESCR_COMMENT")]
        [PropertyOrder(11)]
        public bool ShowComment
        {
            get { return m_bShowComment; }
            set { m_bShowComment = value; }
        }

        [PropertyOrder(11)]
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "HISTABPARAM_MINROWS", DescriptionId = "HISTABPARAM_DESCR_MINROWS")]
        public int MinRows
        {
            // Takes effect on the next InitTableDia; -1 keeps the default five rows unless MaxRows
            // is set.
            get { return m_MinRows; }
            set { m_MinRows = value; }
        }
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "HISTABPARAM_MAXROWS", DescriptionId = "HISTABPARAM_DESCR_MAXROWS")]
        [PropertyOrder(12)]
        public int MaxRows
        {
            // When 0 or more, it decides the row count even if MinRows is also set.
            get { return m_MaxRows; }
            set { m_MaxRows = value; }
        }

        [PropertyOrder(13)]
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "HISTABPARAM_SCROLLBARS", DescriptionId = "HISTABPARAM_DESCR_SCROLLBARS")]
        public bool AllowScrollbars
        {
            // Read by InitTableDia: true shows both scroll bars, false shows none.
            get { return m_bScrollbars; }
            set { m_bScrollbars = value; }
        }

        [PropertyOrder(14)]
        [GlobalizedPropertyAttribute(CategoryId = "SQUARE_OPTIONS", DisplayNameId = "HISTABPARAM_LINENO", DescriptionId = "HISTABPARAM_DESCR_LINENO")]
        public bool ShowLIneNumbers
        {
            // InitTableDia and FillDiagram both start data at column 1 when this is true and at 0
            // when false. The header and the rows line up only when it is unchanged between the
            // rebuild and the writes.
            get { return m_bLineNumbers; }
            set { m_bLineNumbers = value; }
        }

        [Browsable(false)]
        public bool Selected
        {
            // Decides whether Paint draws the handles and whether CheckMouseCoord returns resize
            // or move cursors.
            get { return selected; }
            set { selected = value; }
        }
        
        [Browsable(false)]
        public object Value
        {
            // This reads or writes only cell [1,1], the first data cell, and returns 0.0 when
            // there are no data rows or only one column.
            get
            {
                // Oldhandlings
                if (this.TableChart.Rows.Count > 1 && this.TableChart.Cols.Count > 1)
                {
                    return this.TableChart[1, 1];
                }
                else { return 0.0; }
            }

            set
            {
                // Old handling
                if (this.TableChart.Rows.Count > 1 && this.TableChart.Cols.Count > 1)
                {
                    this.TableChart[1, 1] = value;
                }
            }
        }

        [Browsable(false)]
        public C1FlexGrid TableChart
        {
            // Exposes the live grid rather than a copy; the Value property reads and writes cells
            // through it.
            get { return m_TableDia; }
        }
        [Browsable(false)]
        public bool HisReadIsDone
        {
            get { return m_HisReadIsDone; }
            set { m_HisReadIsDone = value; }
        }
        [Browsable(false)]
        public System.DateTime LastStartTime
        {
            // Keeps the full requested range while m_StartTime moves day by day; the timer copies
            // it back before each new group pass.
            get { return m_LastStartTime; }
            set { m_LastStartTime = value; }
        }
        [Browsable(false)]
        public System.DateTime LastEndTime
        {
            get { return m_LastEndTime; }
            set { m_LastEndTime = value; }
        }

        [Browsable(false)]
        public System.Collections.Hashtable Hisgroups
        {
            // Null until a column with a history group is found; when set, it maps a group name to
            // an ArrayList of PIDs.
            get { return m_HisGroups; }
            set { m_HisGroups = value; }
        }

        /// <summary>
        /// This function initialize all values which are need for history reading.
        /// </summary>
        /// <param name="StartTime">Start time</param>
        /// <param name="EndTime">End time</param>
        public bool InitHistoryOutput(System.DateTime StartTime, System.DateTime EndTime, Opc.Da.Server server, TordeVel.MSIResources res, string szCulture, TordeVel.MSICONFIGSTRUCT configData, Hashtable pids)
        {
            try
            {
                // A null server gives false before anything changes. Any later exception is passed
                // to MESSAGE.Exception and also gives false, possibly after part of the state has
                // been set.
                if (server == null) return false;
                // Create a timer
                HisDrawTimer = new System.Windows.Forms.Timer();
                HisDrawTimer.Enabled = false;
                // The timer starts disabled and is enabled only after the groups are known, so the
                // first tick sees the finished group table. With a 10 ms interval, each step
                // follows the previous one almost at once, and as a Forms timer it ticks on the UI
                // thread.
                HisDrawTimer.Interval = 10;
                HisDrawTimer.Tick += new System.EventHandler(HisDrawTimer_Tick);

                m_PIDs = pids; 
                m_StartTime = StartTime;
                m_EndTime = EndTime;
                m_Res = res; 
                m_ConfigData = configData;
                m_CultureString = szCulture;
                // Resetting the table cursor and the group index makes the first tick load a table
                // and pick group 0.
                m_RowCount = 0;
                m_ActGroupNo = -1;
                LastStartTime = m_StartTime;
                LastEndTime = m_EndTime; 
                SetHisGroupsAndItems(server);
                SetBarChartParameter();
                HisDrawTimer.Enabled = true;
                return true;
            }
            catch (Exception ex)
            {
                TordeVel.MESSAGE.Exception(ex.Message);
            }
            return false;
        }

        private void SetHisGroupsAndItems(Opc.Da.Server server)
        {
            // check if all items are available
            Opc.ItemIdentifier item = null;
            ArrayList[] srvItems = new ArrayList[2];
            srvItems = new ArrayList[1];
            srvItems[0] = new ArrayList();
            int i = 0; 
            string Itemname; 
            // First pass: each column whose PID resolves to a non-empty item name becomes an item
            // for the server, with the name's hash code as client handle. Columns without a name
            // are skipped here and in the second pass.
            foreach (ALRTABLECOLS col in this.Cols)
            {
                // Get itemname
                Itemname = NICEUTILS.GetItemname(col.Item.Pid, m_PIDs); 
                if (!string.IsNullOrEmpty(Itemname))
                {
                    item = new ItemIdentifier();
                    item.ItemName = Itemname;
                    // Two columns with the same item name produce two items with the same client
                    // handle.
                    item.ClientHandle = item.ItemName.GetHashCode();
                    // add to opc items list
                    srvItems[0].Add(item);

                    // create a empty item so that added items doesn't
                    // referring this item
                    item = new ItemIdentifier();
                    item.ItemName = null;
                    item.ItemPath = null;
                }
            }

            // create an array of opc items
            ItemIdentifier[] opcItems = new ItemIdentifier[srvItems[0].Count];
            i = 0;

            // create a array for selected items
            m_SelectedItems = new ArrayList[2];
            m_SelectedItems[0] = new ArrayList();
            m_SelectedItems[1] = new ArrayList();

            // fill opc items and selected items array
            foreach (ItemIdentifier item2 in srvItems[0])
            {
                // opcItems keeps the order in which the names were collected, and
                // m_SelectedItems[0] receives the same names in the same order.
                opcItems[i++] = item2;
                m_SelectedItems[0].Add(item2.ItemName);
            }

            //-------------- for gruppierte Items
            ItemPropertyCollection[]  props = null;
            Opc.Da.Server temp = server;
            ItemIdentifier[] tempItems = opcItems; 
            //--------------

            Opc.Da.PropertyID[] propids = new Opc.Da.PropertyID[15];
            // Fifteen properties are requested for every item, but only the one at index 14 is
            // used below, so that index must stay in step with the props[pos][14] lookups.
            int pos = 0;
            string HisGroupName = null; 

            // properties for analyzing
            propids[0] = Opc.Da.Property.LOWEU;
            propids[1] = Opc.Da.Property.HIGHEU;
            propids[2] = Opc.Da.Property.LOLOACTIVE;
            propids[3] = Opc.Da.Property.LOLOLIMIT;
            propids[4] = Opc.Da.Property.LOACTIVE;
            propids[5] = Opc.Da.Property.LOLIMIT;
            propids[6] = Opc.Da.Property.HIACTIVE;
            propids[7] = Opc.Da.Property.HILIMIT;
            propids[8] = Opc.Da.Property.HIHIACTIVE;
            propids[9] = Opc.Da.Property.HIHILIMIT;
            propids[10] = Opc.Da.Property.ENGINEERINGUINTS;
            propids[11] = Opc.Da.Property.NODECIMALS;
            propids[12] = Opc.Da.Property.SCANRATE;
            propids[13] = Opc.Da.Property.DESCRIPTION;

            // for gruppieren
            propids[14] = Opc.Da.Property.HISGROUP; 

            // get additional item properties
            props = temp.GetProperties(tempItems, propids, true);

            // analyze properties                    
            foreach (ALRTABLECOLS col in this.Cols)
            {
                // Get itemname
                Itemname = NICEUTILS.GetItemname(col.Item.Pid, m_PIDs);
                // Second pass: the property result is indexed by item position and then by
                // position in propids. Each column whose item reported a history group has its PID
                // appended to that group's list. Example: PIDs 11 and 13 in group A and 12 in
                // group B give A [11, 13] and B [12]. A column whose group read failed or was
                // empty joins no group.
                if (!string.IsNullOrEmpty(Itemname))
                {
                    // Get index for actual property list 
                    pos = GetPropertyListIndex(opcItems, Itemname);
                    // The first item with this name is used, so columns sharing an item name share
                    // one property result.
                    if (pos >= 0 && pos < props.Length &&
                        props[pos][14].ResultID == Opc.ResultID.S_OK &&
                        props[pos][14].Value != null)
                    {
                        HisGroupName = props[pos][14].Value.ToString();
                        if (!string.IsNullOrEmpty(HisGroupName))
                        {
                            // The table is created on first use; otherwise it is added to as it
                            // stands.
                            if (this.Hisgroups == null)
                            {
                                this.Hisgroups = new Hashtable();
                            }
                            if (this.Hisgroups.ContainsKey(HisGroupName))
                            {
                                ArrayList pids = (ArrayList)this.Hisgroups[HisGroupName];
                                pids.Add(col.Item.Pid);
                            }
                            else
                            {
                                this.Hisgroups[HisGroupName] = new ArrayList();
                                ArrayList pids = (ArrayList)this.Hisgroups[HisGroupName];
                                pids.Add(col.Item.Pid);
                            }
                        }
                    }
                }
            }
        }

        private int GetPropertyListIndex(Opc.Da.Item[] items, string Itemname)
        {
            // Linear search for the first item with exactly this name (ordinal, case-sensitive);
            // -1 when none matches.
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].ItemName == Itemname)
                    return i;
            }
            return -1;
        }

        private int GetPropertyListIndex(Opc.ItemIdentifier[] items, string Itemname)
        {

            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].ItemName == Itemname)
                    return i;
            }
            return -1;
        }

        // Read and draw history data from DB
        private void HisDrawTimer_Tick(object sender, System.EventArgs e)
        {
            // The timer is stopped first, so no further tick starts until this one re-enables it.
            // This covers long reads and the modal no-data message box.
            HisDrawTimer.Enabled = false;

            // On the first tick, group 0 is the first key that Hashtable.Keys.CopyTo yields. Later
            // ticks copy the keys again and index them by m_ActGroupNo, relying on the same order
            // while the table is unchanged. With no groups, no name is chosen, and GetHisDataTable
            // keeps all rows while the name is null.
            if (m_ActGroupNo < 0 && 
                this.Hisgroups != null && 
                this.Hisgroups.Count > 0)
            {
                string[] myKeys = new string[this.Hisgroups.Count];
                this.Hisgroups.Keys.CopyTo(myKeys, 0);
                m_ActGroupNo = 0;
                m_HisGroupName = myKeys[0]; 
            }

            // True means rows or another day remain in this pass, so the next tick follows after
            // 10 ms.
            if (ReadHisData()) 
            {
                HisDrawTimer.Interval = 10;
                HisDrawTimer.Enabled = true; 
            }
            // Im Falle einer Gruppierung alle Gruppen abarbeiten
            else if(this.Hisgroups != null && m_ActGroupNo < this.Hisgroups.Count-1)
            {
                // False ends the pass. With more groups left, the next one restarts from the full
                // saved range; otherwise reading is finished. Example with groups A and B: the
                // ticks read A over the whole range, then B, then set HisReadIsDone.
                string[] myKeys = new string[this.Hisgroups.Count];
                m_ActGroupNo++;
                m_StartTime = LastStartTime;
                m_EndTime = LastEndTime; 
                this.Hisgroups.Keys.CopyTo(myKeys, 0);
                m_HisGroupName = myKeys[m_ActGroupNo];
                HisDrawTimer.Interval = 10;
                HisDrawTimer.Enabled = true; 
            }
            else
            {
                m_HisReadIsDone = true;
            }
        }



        /// <summary>
        /// One step of the reading state machine driven by the timer. It loads a day table when
        /// none is pending, writes rows from it into the grid within a time budget, and reports
        /// whether the timer should run again. It returns false when the pass has reached the end
        /// of the range or when something threw.
        /// </summary>
        private bool ReadHisData()
        {
            try
            {
                if (m_RowCount <= 0)
                {
                    // The query always covers m_StartTime to m_EndTime but comes from the file of
                    // m_StartTime's day, so each load reads one day.
                    m_DT = GetHisDataTable(m_StartTime, m_EndTime);
                    // first call?
                    if (m_bInitDone == false)
                    {
                        m_bInitDone = true;
                        if (m_DT != null && m_DT.Rows.Count > 0)
                        {
                            SetBarChartParameter();
                            // The first load of a pass grows the grid by the whole table, whatever
                            // rows it already has.
                            m_TableDia.Rows.Count += m_DT.Rows.Count;
                        }
                    }
                    else
                    {
                        // Later loads grow the grid only when the next write row plus the new rows
                        // exceeds the rows present. Example: with 11 rows, m_Rows 8 and 5 new
                        // records, 13 > 11, so the grid grows to 16 rows.
                        if (m_DT != null && m_DT.Rows.Count > 0 && (m_Rows + m_DT.Rows.Count) > m_TableDia.Rows.Count)
                            m_TableDia.Rows.Count += m_DT.Rows.Count;
                    }
                }

                // - draw next area of x minutes
                if (m_DT != null && m_DT.Rows.Count > 0 && m_DT.Rows.Count > m_RowCount)
                {
                    System.DateTime pTime = HighResClock.Now;
                    // Records are written in table order from m_RowCount. The loop stops when the
                    // table is used up, after 15 seconds, or after 10 000 records once 2 seconds
                    // have passed; the rest waits for the next tick.
                    for (int i = 0; i < m_DT.Rows.Count && m_RowCount < m_DT.Rows.Count; i++)
                    {
                        DataRow dr = m_DT.Rows[m_RowCount++];
                        m_bDataDrawn = true; 
                        FillDiagram(dr);
                        // Every record moves the write row down by one, even when FillDiagram
                        // found no matching column and wrote nothing.
                        m_Rows++;

                        System.TimeSpan span = TordeVel.HighResClock.CalcTimeSpan(pTime, TordeVel.HighResClock.Now);
                        if ((i >= 10000 && span.TotalSeconds > 2.0) || (span.TotalSeconds > 15.0))
                            break;
                    }
                }

                // - still more rows then TableDia can show? 
                if (m_DT != null && m_RowCount < m_DT.Rows.Count)
                {
                    // Records are still left in this table, so the table is kept and drawing
                    // continues on the next tick.
                    return true;
                }
                else
                {
                    // Add one day to the searched date and time period for the aproach 
                    // that the actual day will be used after this process
                    m_StartTime = m_StartTime.AddDays(1);
                    // The start moves to midnight after its day. Example: a range from day D 14:00
                    // to day D+2 10:00 loads the files of D, D+1 and D+2. After D+2 the start
                    // becomes D+3 00:00, which is not before the end, so the pass ends.
                    m_StartTime = new System.DateTime(m_StartTime.Year, m_StartTime.Month, m_StartTime.Day);
                    if (m_StartTime >= m_EndTime)
                    {
                        // The no-data message belongs to the pass: it appears when this group's
                        // pass drew nothing; otherwise the flag is cleared for the next pass.
                        if (m_bDataDrawn == false)
                        {
                            System.Windows.Forms.MessageBox.Show(
                                m_Res.GetString("NO_HISDATA"),
                                m_Res.GetString("INFO"),
                                MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                        else
                        {
                            m_bDataDrawn = false;
                        }
                        // Resetting m_RowCount and m_bInitDone lets the next group pass load its
                        // first table and grow the grid again.
                        m_RowCount = 0;
                        m_bInitDone = false;
                        m_DT.Clear();
                        m_DT.Dispose();
                        m_DT = null;
                        return false;
                    }
                    // Dropping the table while m_RowCount is 0 makes the next tick load the next
                    // day's file.
                    m_DT = null;
                    m_RowCount = 0;

                    return true;
                }
            }
            catch (Exception e)
            {
                // An exception is logged and returns false, which the timer treats as the end of
                // this group's pass.
                DebugInfo.AddMessageToLogFile((short)TordeVel.eDebugVal.DEBFLG_ERROR, "(PPic-TD51) Exception: " + e.Message);
            }
            return false;
        }

        /// <summary>
        /// Gets the datatable values between the given time values
        /// </summary>
        /// <param name="StartTime"></param>
        /// <param name="EndTime"></param>
        /// <returns></returns>
        private DataTable GetHisDataTable(System.DateTime StartTime, System.DateTime EndTime)
        {
            // Opens the alarm file of StartTime's day, reads the rows of the Alarms table in the
            // range through the SQL from Global.MakeSqlStringForDateTime, and returns them,
            // filtered by history group when a group is active. It returns null when the read
            // reports failure or anything throws, and the exception is logged.
            try
            {
                // Get Path from configdata
                DBFILE dbFile = HISUTIL.GetAlrPath(Application.ExecutablePath, m_ConfigData.CnfData);
                // File for Opctracker is always without a startname
                string fName = "Alarm_" + StartTime.ToString("ddMMyyyy");
                // The name is "Alarm_" followed by StartTime's two-digit day, two-digit month and
                // four-digit year with no separators, so the time of day does not affect which
                // file is opened.
                dbFile.FileName = fName;
                int DatabaseFormat = m_ConfigData.CnfConfig.DbFormat;
                DataTable DatTab = null;
                DatabaseAccess DBLink = new DatabaseAccess(dbFile, DatabaseFormat, m_CultureString);
                string sqlString = Global.MakeSqlStringForDateTime(StartTime, EndTime, DatabaseFormat,
                    "Alarms");
                if (DBLink.GetDataTable(ref DatTab, sqlString, "Alarms"))
                {
                    DBLink.CloseDB();
                    // The day file holds the alarms of all groups, so each group pass keeps only
                    // the rows of its group's PIDs; rows of PIDs in no group go with the first pass.
                    if (m_HisGroupName != null)
                    for (int i = DatTab.Rows.Count - 1; i >= 0; i--)
                    {
                        // Rows are removed from last to first, so RemoveAt does not shift rows not
                        // yet visited. Example: with groups A [11, 13] and B [12] and PID 99 in no
                        // group, if A is group 0 its pass keeps 11, 13 and 99, and the pass for B
                        // keeps only 12.
                        int pid = TordeVel.DBUTILS.GetDbValue(0, "PID", DatTab.Rows[i]);
                        bool inAnyGroup = false;
                        foreach (ArrayList pids in this.Hisgroups.Values)
                            inAnyGroup |= pids.Contains(pid);
                        if (!((ArrayList)this.Hisgroups[m_HisGroupName]).Contains(pid) && (inAnyGroup || m_ActGroupNo > 0))
                            DatTab.Rows.RemoveAt(i);
                    }
                    // Returned Datatable
                    return DatTab;
                }
            }
            catch (Exception e)
            {
                DebugInfo.AddMessageToLogFile((short)TordeVel.eDebugVal.DEBFLG_ERROR, "(NI-LD50) Exception: " + e.Message);
            }

            return null;
        }



        /// <summary>
        /// Draw events into History diagram.
        /// </summary>
        /// <param name="dr">Datarow with an alarm event.</param>
        private void FillDiagram(DataRow dr)
        {
            // Writes one alarm record into grid row m_Rows for each configured column whose PID
            // resolves to the same item name as the record's PID. The enabled fields go left to
            // right in the header's order, and then all columns are resized to fit. Errors are
            // shown in a message box, leaving the row as far as it got.
            string strSpalte;
            DateTime dtmyValue; 
            Opc.Da.Quality quality = Opc.Da.Quality.Good;
            Object objValue = null; 
            Object objQuality = null;
            int col = 0;
            try
            {
                dtmyValue = GetDateValueFromDataRow(dr);
                // rows loop    
                for (int ii = 0; ii < ((dr.ItemArray.Length - 2) / 4); ii++)
                {
                    // col restarts on each outer pass. The pass count is (field count - 2) / 4 of
                    // the record in integer division, so a record with fewer than six fields gets
                    // no pass and nothing is written.
                    col = ShowLIneNumbers ? 1 : 0;
                    strSpalte = "PID";                  // database col-name      
                    uint pid = (uint)0;
                    pid = (uint)TordeVel.DBUTILS.GetDbValue(pid, strSpalte, dr);
                    string Itemname = NICEUTILS.GetItemname(pid, m_PIDs);
                    if (!string.IsNullOrEmpty(Itemname))
                    {
                        for(int pos = 0;this.Cols != null && pos < this.Cols.Length;pos++)
                        {
                            string ItemnameFromCols = NICEUTILS.GetItemname(this.Cols[pos].Item.Pid, this.m_PIDs);
                            // Matching is by exact item name, so different PIDs that resolve to
                            // the same name land in the same row. col is not reset between
                            // matching entries, so a second column entry with this name continues
                            // further right.
                            if(Itemname.CompareTo(ItemnameFromCols) == 0)               
                            {
                                if (ShowDATE)
                                {
                                    m_TableDia[m_Rows, col++] = dtmyValue.ToString();
                                }
                                if (ShowName)
                                {
                                    m_TableDia[m_Rows, col++] = ItemnameFromCols;
                                }
                                if (ShowPid)
                                {
                                    m_TableDia[m_Rows, col++] = pid.ToString();
                                }
                                if (ShowValue)
                                {
                                    // profile handling V1.13
                                    strSpalte = "MeasValue";                  // database col-name
                                    objValue = TordeVel.DBUTILS.GetDbValue(objValue, strSpalte, dr);
                                    m_TableDia[m_Rows, col++] = TordeVel.DBUTILS.GetValueStringFromObject(objValue, "0.0");
                                }
                                if (ShowQUALITY)
                                {
                                    strSpalte = "Quality";                  // database col-name
                                    objQuality = TordeVel.DBUTILS.GetDbValue(objQuality, strSpalte, dr);
                                    // The stored quality is converted to a 16-bit code and shown
                                    // in Opc.Da.Quality's text form; one Quality value is reused
                                    // and overwritten for each record.
                                    quality.SetCode(Convert.ToInt16(objQuality));
                                    m_TableDia[m_Rows, col++] = quality.ToString();
                                }
                                if (ShowAlrText)
                                {
                                    strSpalte = "AlarmText";                  // database col-name
                                    strSpalte = TordeVel.DBUTILS.GetDbValue("", strSpalte, dr);
                                    m_TableDia[m_Rows, col++] = strSpalte;
                                }
                                if (ShowComment)
                                {
                                    strSpalte = "Comment";                  // database col-name
                                    strSpalte = TordeVel.DBUTILS.GetDbValue("", strSpalte, dr);
                                    m_TableDia[m_Rows, col++] = strSpalte;
                                }
                                if (ShowAckTime)
                                {
                                    strSpalte = "AckTime";
                                    // This cell receives the value from GetDbValue directly,
                                    // unlike the date column, which stores the text from ToString.
                                    m_TableDia[m_Rows, col++] = TordeVel.DBUTILS.GetDbValue(System.DateTime.MinValue, strSpalte, dr);
                                }
                                if (ShowUser)
                                {
                                    strSpalte = "UserName";                  // database col-name
                                    strSpalte = TordeVel.DBUTILS.GetDbValue("", strSpalte, dr);
                                    m_TableDia[m_Rows, col++] = strSpalte;
                                }
                            }
                        }
                    }
                } // end for
                // Resizing after every record keeps the column widths fitting the longest text so
                // far.
                m_TableDia.AutoSizeCols(); 
            }
            catch (Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private DateTime GetDateValueFromDataRow(DataRow dRow)
        {
            // The record time is cut to whole seconds, and dwNanoSec is added as TimeSpan ticks of
            // 100 ns. Example: 12:30:45.678 with dwNanoSec 5000000 gives 12:30:45.500. The cast
            // throws when DateAndTime is not a DateTime, such as DBNull.
            DateTime dateOne = (DateTime)dRow["DateAndTime"];
            DateTime dateTwo = new DateTime(dateOne.Year, dateOne.Month, dateOne.Day, dateOne.Hour, dateOne.Minute, dateOne.Second);
            TimeSpan timeOne;
            Int64 iTemp = Convert.ToInt64(dRow["dwNanoSec"]);
            timeOne = new TimeSpan(iTemp);
            dateTwo = dateTwo.Add(timeOne);
            return dateTwo;
        }
    }

}
