/*
 * Places a grid control on a drawing surface as a movable, resizable table object and fills it
 * with archived measurement values. Eight anchor points hold position and size. The Width, Height
 * and Location setters, ChangeSize and the constructors keep the anchors arranged as a rectangle.
 * SetBarChartParameter and Paint copy anchor 0 and the size onto the grid, and the grid's mouse
 * events are passed on with coordinates shifted by the grid's position. InitTableDia turns the
 * column list into header rows and columns, and SaveTo and ReadFrom write and read the same
 * settings as one XML element with a fixed child order. For output, InitHistoryOutput resolves
 * each column's item to a history group through server properties and starts a timer; each tick
 * calls ReadHisData, which reads one day of one group, draws rows in time-limited batches through
 * FillDiagram, then steps to the next day and, once the window is used up, to the next group until
 * HisReadIsDone is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;

using C1.Win.C1FlexGrid;
using C1.Win.C1FlexGrid.Util.BaseControls;
using System.Data.OleDb;
using System.Data;
using Opc;
using Convert = System.Convert;

using TordeVel;

namespace NorlaRel
{
    /// <summary>
    /// Anchors are stored at the index given by TableDiaAnchorsToInt: 0 top-left, 1 top-middle, 2
    /// top-right, 3 center-left, 4 center-right, 5 bottom-left, 6 bottom-middle, 7 bottom-right.
    /// Colors, font and border are kept only in the grid held by m_TableDia, which is created
    /// together with each instance, so those properties have no backing field of their own.
    /// </summary>
    [TypeConverter(typeof(PropertiesDeluxeTypeConverter)),]
    public class TableDiaHisClass : IUMLtoXML
    {
        #region UC ANCHOR POINTS
        /// <summary>
        /// Fixes the length of the anchors array and the loop bounds over it. The values 0 to 7
        /// must match the switch cases in TableDiaAnchorsToInt and IntToTableDiaAnchors, so
        /// changing one means changing all three.
        /// </summary>
        public const int NUM_USE_CASE_ANCHORS = 8;
        #endregion
        #region EVENT DEFINITIONS

        // Define a delegate
        public delegate void MouseClick(object sender, MouseEventArgs e);
        public delegate void MouseDown(object sender, MouseEventArgs e);
        public delegate void MouseMove(object sender, MouseEventArgs e);
        public delegate void MouseUp(object sender, MouseEventArgs e);

        // Define the events
        public event MouseClick MouseClickEvent;
        /// <summary>
        /// Each event is raised from the grid's own mouse event of the same kind, and only when a
        /// subscriber is attached. X and Y are moved from grid coordinates into those of the
        /// surface the grid sits on, while sender is still the grid itself.
        /// </summary>
        public event MouseMove MouseMoveEvent;
        public event MouseDown MouseDownEvent;
        public event MouseUp MouseUpEvent;
        #endregion EVENT DEFINITIONS

        // Our place to encapsulate the data
        private HISTABLECOLS[] m_Cols = new HISTABLECOLS[1];
        // The real control
        private C1.Win.C1FlexGrid.C1FlexGrid m_TableDia = new C1.Win.C1FlexGrid.C1FlexGrid();
        // HistoryOutputStuff
        DateTime m_StartTime = DateTime.MinValue;
        /// <summary>
        /// This is the end of the read window. ReadHisData moves m_StartTime forward one day at a
        /// time and ends the current group once m_StartTime reaches this value.
        /// </summary>
        DateTime m_EndTime = DateTime.MinValue;
        /// <summary>
        /// This is the interval used for data reduction. It is passed to the HISUTIL helpers and
        /// saved by SaveTo as the enum member name, which ReadFrom parses back with Enum.Parse.
        /// </summary>
        REDUCTIONTIME m_TimeMode = REDUCTIONTIME.One_Hour;
        /// <summary>
        /// A value of -1 means no minimum. When the value is 0 or more, InitTableDia sizes the grid
        /// to the header rows plus this many empty data rows before any data arrives.
        /// </summary>
        int m_MinRows = -1;
        /// <summary>
        /// A value of -1 means no limit. Otherwise GetNewRowCount never grows the data area past
        /// this many rows.
        /// </summary>
        int m_MaxRows = -1;
        // additional param.
        bool m_bScrollbars = true;
        /// <summary>
        /// When this is true, column 0 is a fixed column holding row numbers, and the first data
        /// column is column 1 instead of column 0.
        /// </summary>
        bool m_bLineNumbers = true;
        // Dataaquisition from DB
        DataTable m_DT;
        /// <summary>
        /// This is the index of the next row of m_DT to draw. A value of 0 tells the read methods
        /// to fetch a fresh table for the current day on their next call.
        /// </summary>
        int m_RowCount;
        /// <summary>
        /// The reduced result table is passed by reference to HISUTIL.GetReductionDataTable so that
        /// it builds up over repeated calls. It is set back to null when reading moves on to
        /// another day.
        /// </summary>
        DataTable m_ReductionDT;
        /// <summary>
        /// The first non-empty table after this flag is cleared also sets the grid's position
        /// through SetBarChartParameter. The flag is cleared again when a group's window ends.
        /// </summary>
        bool m_bInitDone;
        /// <summary>
        /// This is set as soon as any row is drawn. When the window ends, it decides between
        /// clearing itself quietly and showing the "no data" message. It is reset per group.
        /// </summary>
        bool m_bDataDrawn;
        /// <summary>
        /// When true, ReadHisData hands over to ReadReductionHisData, and FillDiagram only fills a
        /// column if the channel's modifier bits match that column's reduction mode.
        /// </summary>
        bool m_bReductionMode;
        /// <summary>
        /// Holds one reduction mode per column, in column order, including columns whose item name
        /// could not be resolved. It is filled by SetHisGroupsAndItems.
        /// </summary>
        REDUCTIONMODE[] m_ValMode;
        // help items only for DisplayOnly not constructor 
        ArrayList m_Dates = new ArrayList();
        ArrayList valueText = new ArrayList();
        ArrayList chartData = new ArrayList();
        ArrayList ZoomData = new ArrayList();
        private DateTime dtLineMoved = DateTime.Now;
        // Als Puffer
        private Timer HisDrawTimer;
        /// <summary>
        /// This is the name of the history group being read. GetHisDataTable and
        /// GetReductionHisDataTable use it as both the subfolder and the file name prefix.
        /// </summary>
        string m_HisGroupName;
        /// <summary>
        /// Holds the number of fixed header rows, 1 or 2, as set by InitTableDia. Data rows begin
        /// at this index.
        /// </summary>
        int m_HeaderRows = 0;
        /// <summary>
        /// The culture string is handed to DatabaseAccess when the daily tables are opened.
        /// </summary>
        string m_CultureString = "de";
        /// <summary>
        /// This is the pid lookup passed to NICEUTILS.GetItemname to turn a pid into an item name.
        /// Columns and channels are compared by those names.
        /// </summary>
        Hashtable m_PIDs;
        /// <summary>
        /// Indexes the keys of Hisgroups. The value -1 makes the first timer tick pick key 0.
        /// </summary>
        int m_ActGroupNo = -1;
        /// <summary>
        /// This is the grid row that FillDiagram writes next. It starts at m_HeaderRows and is not
        /// reset between days or groups, so later rows are added below earlier ones.
        /// </summary>
        int m_Rows = 2;
        /// <summary>
        /// Holds two lists: the first gets the resolved item names, and the second stays empty in
        /// the shown code. The channel array is sized from the combined count.
        /// </summary>
        ArrayList[] m_SelectedItems;
        REDUCTIONCHANNEL[] m_rChannels;
        /// <summary>
        /// This reference number is passed by reference to HISUTIL.ExtractHisChannelFromDatarow and
        /// carries over from row to row. It is reset to -1 whenever a new table is fetched.
        /// </summary>
        int m_PrevRefNo = -1;
        MSIResources m_Res;
        MSICONFIGSTRUCT m_ConfigData;
        protected float width;         // Width of the rectangle
        protected float height;        // Height of the rectangle
        protected bool selected;       // Whether the object is selected
        /// <summary>
        /// Set to true by the timer tick once the last group has been read. InitHistoryOutput
        /// leaves it as it is.
        /// </summary>
        protected bool m_HisReadIsDone;
        /// <summary>
        /// Maps each history group name to an ArrayList of the pids from the columns that belong to
        /// that group.
        /// </summary>
        protected Hashtable m_HisGroups;
        /// <summary>
        /// This array always has NUM_USE_CASE_ANCHORS slots. Anchor 0 is the origin that
        /// SetBarChartParameter, SaveTo and the size setters work from.
        /// </summary>
        protected Anchor[] anchors = new Anchor[NUM_USE_CASE_ANCHORS];
        /// <summary>
        /// This copy of the read window lets HisDrawTimer_Tick restart each group from the same
        /// start and end times after the previous group has moved m_StartTime forward.
        /// </summary>
        protected DateTime m_LastStartTime = DateTime.MinValue;
        protected DateTime m_LastEndTime = DateTime.MaxValue;
        /// <summary>
        /// Constructor #1.  Uses default size and position, and initializes anchor points.
        /// </summary>
        public TableDiaHisClass()
            :
            base()
        {
            // Initialize the Anchors
            InitTableDia();
            // InitTableDia runs before the anchors exist; it does not read them. This constructor
            // does not call SetBarChartParameter or SetEvents, so the size stays 0, all anchors
            // stay at their default position and no mouse events are forwarded until ReadFrom
            // runs.
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                anchors[i] = new Anchor();
            }
        }
        /// <summary>
        /// Constructor #2.  Sets the size and initializes anchor positions.
        /// </summary>
        public TableDiaHisClass(PointF inTL, float inW, float inH)
            :
            base()
        {
            // Set the size first
            width = inW;
            // The size must be set before the anchors are laid out, because the half width and
            // half height below are taken from these fields.
            height = inH;

            // then can set the position
            Anchor a = new Anchor(inTL);
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)]
                = a.Clone();

            // The walk goes clockwise from top-left, storing a.Clone() at each stop before a is
            // moved on. For example, with a top-left of (10,20), width 100 and height 40, the
            // anchors are TopMiddle (60,20), TopRight (110,20), CenterRight (110,40), BottomRight
            // (110,60), BottomMiddle (60,60), BottomLeft (10,60) and CenterLeft (10,40).
            float halfWidth = width / 2.0F;
            float halfHeight = height / 2.0F;
            a.CenterX += halfWidth;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)]
                = a.Clone();
            a.CenterX += halfWidth;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)]
                = a.Clone();

            a.CenterY += halfHeight;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)]
                = a.Clone();
            a.CenterY += halfHeight;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)]
                = a.Clone();

            a.CenterX -= halfWidth;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)]
                = a.Clone();
            a.CenterX -= halfWidth;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)]
                = a.Clone();

            a.CenterY -= halfHeight;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)]
                = a.Clone();

            // now init the barchart
            InitTableDia();
            // This runs after the anchors and the size are set, so the grid is placed at anchor 0
            // with the new width and height and made visible.
            SetBarChartParameter();
            // Connects the grid's four mouse events to the handlers that raise this object's
            // events.
            SetEvents();
        }
        /// <summary>
        /// Copy constructor
        /// </summary>
        public TableDiaHisClass(TableDiaHisClass rhs)
        {
            // The anchors are taken through Clone, one per slot, so moving this object's anchors
            // goes through its own Anchor instances.
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                anchors[i] = rhs.anchors[i].Clone();
            }
            width = rhs.width;
            height = rhs.height;
            selected = rhs.selected;
            // copy of the encapsulated data
            ChartColor = rhs.ChartColor;
            ChartFont = rhs.ChartFont;
            Border = rhs.Border;
            ForeColor = rhs.ForeColor;
            // MaxRows must be set before MinRows. With m_MinRows still -1, MaxRows 50 is taken as
            // it is, and MinRows 10 then passes because 10 <= 50. In the reverse order, MinRows 10
            // would be compared with m_MaxRows -1 and clamped to -1.
            MaxRows = rhs.MaxRows;
            MinRows = rhs.MinRows;
            ReductionTime = rhs.ReductionTime;
            UseReduction = rhs.UseReduction;
            // A null column array from rhs stays null here, but InitTableDia, which is called
            // below, replaces it with a one-element array of default columns.
            if (rhs.m_Cols != null)
            {
                // Each column is copied with its own item, so changing an item through one
                // element does not change it in the other.
                m_Cols = new HISTABLECOLS[rhs.m_Cols.Length];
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
            // copy of the real control
            InitTableDia();
            SetBarChartParameter();
            SetEvents();
        }
        /// <summary>
        /// Rebuilds the grid's header layout from m_Cols and resets the row counters. Each column
        /// adds up to three grid columns in the order date, value, quality. PropertyChanged and
        /// ReadFrom call it again after settings change. Any exception is swallowed, so a failure
        /// partway leaves the grid as far as it got.
        /// </summary>
        private void InitTableDia()
        {
            try
            {
                int iColStart = 0;
                int iHeaderRows = 0;
                // m_Res is replaced on every call. A resource set given earlier to
                // InitHistoryOutput is overwritten whenever the headers are rebuilt later.
                m_Res = new MSIResources("de");
                // das sollte eigentlich nicht sein
                if (m_Cols == null)
                {
                    // Null entries are replaced with default columns so that the loop below can
                    // read their Show flags without a null check.
                    m_Cols = new HISTABLECOLS[1];
                }
                for (int i = 0; i < m_Cols.Length; i++)
                {
                    if (m_Cols[i] == null)
                    {
                        m_Cols[i] = new HISTABLECOLS();
                    }
                }

                m_TableDia.Rows.Count = 5;
                // Start with the line-number column, if any, plus one data column. Further columns
                // are added one at a time when iColStart reaches the current count.
                m_TableDia.Cols.Count = m_bLineNumbers ? 2 : 1;
                m_TableDia.Cols.Fixed = m_bLineNumbers ? 1 : 0;
                iColStart = m_bLineNumbers ? 1 : 0;
                m_TableDia.ScrollBars = m_bScrollbars ? ScrollBars.Both : ScrollBars.None;
                m_TableDia.AllowEditing = false;
                m_TableDia.AllowSorting = AllowSortingEnum.None;
                m_TableDia.HighLight = HighLightEnum.Never;
                m_TableDia.AllowMerging = AllowMergingEnum.None;
                // By default there is one fixed header row. The first column with ShowName
                // switches to two header rows inside the loop.
                m_TableDia.Rows.Fixed = 1;
                m_TableDia.Rows[0].AllowMerging = true;
                m_TableDia.Rows[0].TextAlign = TextAlignEnum.CenterCenter;
                iHeaderRows = 0;
                // The "MODIFIED" style is applied by FillDiagram to quality cells of values that
                // were changed by a user.
                CellStyle cs = m_TableDia.Styles.Add("Standard");
                cs.BackColor = Color.White;
                cs = m_TableDia.Styles.Add("MODIFIED");
                cs.BackColor = Color.Black;
                cs.ForeColor = Color.White;

                // Example with line numbers on: column 0 showing date and value and column 1
                // showing value and quality gives grid column 0 for numbers, 1 for date, 2 and 3
                // for the two values, and 4 for the quality.
                for (int i = 0; i < m_Cols.Length; i++)
                {
                    // Once any column shows its name, iHeaderRows stays 1 for every later column,
                    // too. Row 0 then holds item names and row 1 the column headings.
                    if (m_Cols[i].ShowName)
                    {
                        m_TableDia.AllowMerging = AllowMergingEnum.Free;
                        m_TableDia.Rows.Fixed = 2;
                        m_TableDia.Rows[0].AllowMerging = true;
                        m_TableDia.Rows[0].TextAlign = TextAlignEnum.CenterCenter;
                        m_TableDia.Rows[1].TextAlign = TextAlignEnum.CenterCenter;
                        iHeaderRows = 1;
                    }
                    if (m_Cols[i].ShowDATE)
                    {
                        // A new grid column is added only when the write position has reached the
                        // end, so the grid ends up exactly as wide as the shown fields need.
                        if (iColStart == m_TableDia.Cols.Count)
                            m_TableDia.Cols.Add();
                        m_TableDia[iHeaderRows, iColStart++] = m_Res.GetString("DATTIM");
                    }
                    if (m_Cols[i].ShowValue)
                    {
                        if (iColStart == m_TableDia.Cols.Count)
                            m_TableDia.Cols.Add();
                        // The default heading is written back into the column object, so it
                        // becomes the column's own header from then on.
                        if (m_Cols[i].ValueHeader == null)
                            m_Cols[i].ValueHeader = m_Res.GetString("MEASVAL");
                        m_TableDia[iHeaderRows, iColStart++] = m_Cols[i].ValueHeader;
                        if (m_Cols[i].ShowName)
                        {
                            // With ShowName on, the item name goes into row 0 above this value
                            // column. The quality column below gets the same name.
                            m_TableDia[0, iColStart - 1] = m_Cols[i].Item.ItemName;
                        }
                    }
                    if (m_Cols[i].ShowQUALITY)
                    {
                        if (iColStart == m_TableDia.Cols.Count)
                            m_TableDia.Cols.Add();
                        if (m_Cols[i].QualityHeader == null)
                            m_Cols[i].QualityHeader = m_Res.GetString("QUALITY");
                        m_TableDia[iHeaderRows, iColStart++] = m_Cols[i].QualityHeader;
                        if (m_Cols[i].ShowName)
                        {
                            m_TableDia[0, iColStart - 1] = m_Cols[i].Item.ItemName;
                        }
                    }
                    // Each column gets its own style, named "ERROR" plus the column index without
                    // padding, such as ERROR0 and ERROR1, holding that column's ErrorColor.
                    cs = m_TableDia.Styles.Add("ERROR" + i.ToString("0"));
                    cs.BackColor = m_Cols[i].ErrorColor;
                }
                // m_HeaderRows becomes 1 or 2. Setting m_Rows to the same value makes the next
                // filled row the first row below the headers.
                m_HeaderRows = iHeaderRows + 1;
                m_Rows = m_HeaderRows;
                // Example: with two header rows, MinRows 10 gives 12 grid rows, while MinRows -1
                // leaves only the 2 header rows.
                if (m_MinRows >= 0)
                    m_TableDia.Rows.Count = iHeaderRows + 1 + m_MinRows;
                else
                    m_TableDia.Rows.Count = iHeaderRows + 1;
                if (m_bLineNumbers)
                {
                    // Row numbers count from 1 at the first data row. With two header rows, row 2
                    // shows "1" and row 3 shows "2".
                    for (int i = iHeaderRows + 1; i < m_TableDia.Rows.Count; i++)
                    {
                        int iRow = i - iHeaderRows;
                        m_TableDia[i, 0] = iRow.ToString();
                    }
                }
            }
            catch { }
        }
        /// <summary>
        /// Each call adds the four handlers to the grid's events again.
        /// </summary>
        private void SetEvents()
        {
            m_TableDia.MouseClick += new MouseEventHandler(m_TableDia_MouseClick);
            m_TableDia.MouseDown += new MouseEventHandler(m_TableDia_MouseDown);
            m_TableDia.MouseMove += new MouseEventHandler(m_TableDia_MouseMove);
            m_TableDia.MouseUp += new MouseEventHandler(m_TableDia_MouseUp);
        }
        /// <summary>
        /// Places the grid at anchor 0 with the current Width and Height. Convert.ToInt32 rounds a
        /// float to the nearest integer and ties to the even one, so 10.5 becomes 10 and 11.5
        /// becomes 12.
        /// </summary>
        private void SetBarChartParameter()
        {
            /* set the barchart */
            m_TableDia.Left = Convert.ToInt32(anchors[0].CenterX);
            m_TableDia.Top = Convert.ToInt32(anchors[0].CenterY);
            m_TableDia.Height = Convert.ToInt32(Height);
            m_TableDia.Width = Convert.ToInt32(Width);
            m_TableDia.BorderStyle = C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum.FixedSingle;
            m_TableDia.Visible = true;
        }
        private void m_TableDia_MouseUp(System.Object sender, MouseEventArgs e)
        {
            if (this.MouseUpEvent != null)
            {
                // The grid's Left and Top are added to the event position. A press at X 5 inside a
                // grid whose Left is 40 is reported at X 45.
                MouseEventArgs f = new MouseEventArgs(e.Button, e.Clicks, e.X + m_TableDia.Left, e.Y + m_TableDia.Top, e.Delta);
                this.MouseUpEvent(sender, f);
            }
        }
        /// <summary>
        /// Works the same way as the MouseUp handler, for mouse moves.
        /// </summary>
        private void m_TableDia_MouseMove(System.Object sender, MouseEventArgs e)
        {
            if (this.MouseMoveEvent != null)
            {
                MouseEventArgs f = new MouseEventArgs(e.Button, e.Clicks, e.X + m_TableDia.Left, e.Y + m_TableDia.Top, e.Delta);
                this.MouseMoveEvent(sender, f);
            }
        }
        /// <summary>
        /// Works the same way as the MouseUp handler, for button presses.
        /// </summary>
        private void m_TableDia_MouseDown(System.Object sender, MouseEventArgs e)
        {
            if (this.MouseDownEvent != null)
            {
                MouseEventArgs f = new MouseEventArgs(e.Button, e.Clicks, e.X + m_TableDia.Left, e.Y + m_TableDia.Top, e.Delta);
                this.MouseDownEvent(sender, f);
            }
        }
        /// <summary>
        /// Works the same way as the MouseUp handler, for clicks.
        /// </summary>
        private void m_TableDia_MouseClick(System.Object sender, MouseEventArgs e)
        {
            if (this.MouseClickEvent != null)
            {
                MouseEventArgs f = new MouseEventArgs(e.Button, e.Clicks, e.X + m_TableDia.Left, e.Y + m_TableDia.Top, e.Delta);
                this.MouseClickEvent(sender, f);
            }
        }
        /// <summary>
        /// Builds the copy through the copy constructor, so the clone gets its own grid, its own
        /// anchors and clones of the columns.
        /// </summary>
        public TableDiaHisClass Clone()
        {
            return new TableDiaHisClass(this);
        }
        /// <summary>
        /// In Standard mode nothing is drawn for the table itself: the real grid control is moved
        /// and sized. Only the selection anchors are painted onto g. Outline mode draws a dashed
        /// rectangle of the same bounds instead, for example while dragging.
        /// </summary>
        public virtual void Paint(Graphics g, Rectangle clipRectangle, System.Drawing.Size scrollOffset, int MAX_DRAW_WIDTH, int MAX_DRAW_HEIGHT, PaintMode pm)
        {
            if ((((double)clipRectangle.Top + scrollOffset.Width < MAX_DRAW_WIDTH)) ||
                ((double)clipRectangle.Left + scrollOffset.Height < MAX_DRAW_HEIGHT))
            {
                // The grid's position is the top-left anchor plus the scroll offset. An anchor at
                // (100,50) with an offset of (-20,0) places the grid at (80,50).
                float delta1 = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX
                    + scrollOffset.Width;
                float delta2 = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY
                    + scrollOffset.Height;

                switch (pm)
                {
                    case PaintMode.Standard:
                        {
                            m_TableDia.Left = Convert.ToInt32(delta1);
                            m_TableDia.Top = Convert.ToInt32(delta2);
                            m_TableDia.Height = Convert.ToInt32(height);
                            m_TableDia.Width = Convert.ToInt32(width);
                            m_TableDia.Visible = true;
                            // Anchors are drawn only for a selected object, so an unselected table
                            // shows no handles.
                            if (selected)
                            {
                                // draw the anchors
                                for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
                                {
                                    anchors[i].Paint(g, clipRectangle, scrollOffset, MAX_DRAW_WIDTH, MAX_DRAW_HEIGHT, pm);
                                }
                            }
                            break;
                        }
                    case PaintMode.Outline:
                        {
                            Pen p = new Pen(Color.Blue, 2);
                            // In GDI+, dash lengths are multiples of the pen width, so with a
                            // width of 2 this gives 10 units drawn and 4 left blank.
                            p.DashPattern = new float[] { 5.0F, 2.0F };
                            g.DrawRectangle(p, delta1, delta2, width, height); ;
                            break;
                        }
                }
            }
        }
        /// <summary>
        /// The hit test includes all four edges. With a top-left of (10,20), width 100, height 40
        /// and no scroll offset, (110,60) counts as a hit, while (111,60) does not.
        /// </summary>
        public bool Clicked(PointF cp, System.Drawing.Size scrollOffset)
        {
            RectangleF rf = new RectangleF(
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].Center + scrollOffset,
                new SizeF(width, height));
            if ((cp.X >= rf.Left && cp.X <= rf.Left + rf.Width) &&
                (cp.Y >= rf.Top && cp.Y <= rf.Top + rf.Height))
                return true;
            else return false;
        }
        /// <summary>
        /// Returns true if the point lies on any of the eight handles. Each anchor does its own hit
        /// test with the scroll offset.
        /// </summary>
        public bool ClickedAnchor(PointF cp, System.Drawing.Size scrollOffset)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                if (anchors[i].Clicked(cp, scrollOffset) == true)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Handles are tried in index order, so when handles overlap on a very small table, the
        /// lower index wins, for example TopLeft over TopMiddle. A point inside the box spanned by
        /// the anchors gives Inside; anything else gives None.
        /// </summary>
        public TableDiaAnchors AnchorClicked(PointF cp, System.Drawing.Size scrollOffset)
        {
            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                if (anchors[i].Clicked(cp, scrollOffset) == true)
                {
                    return IntToTableDiaAnchors(i);
                }
            }
            if ((cp.X >= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterX + scrollOffset.Width) &&
                (cp.X <= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterX + scrollOffset.Width) &&
                (cp.Y >= anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY + scrollOffset.Height) &&
                (cp.Y <= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterY + scrollOffset.Height))
            {
                return TableDiaAnchors.Inside;
            }
            return TableDiaAnchors.None;
        }

        /// <summary>
        /// An unselected object never changes the cursor. For a selected one, diagonal handles get
        /// diagonal cursors (top-left and bottom-right NWSE, top-right and bottom-left NESW),
        /// middle handles get NS or WE, and the inside gets SizeAll.
        /// </summary>
        public Cursor CheckMouseCoord(PointF cp, System.Drawing.Size scrollOffset, Cursor Current)
        {
            if (!selected)
                return Current;

            if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].Clicked(cp, scrollOffset) == true)
                return Cursors.SizeNESW;

            if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].Clicked(cp, scrollOffset) == true)
                return Cursors.SizeNS;

            if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].Clicked(cp, scrollOffset) == true)
                return Cursors.SizeNWSE;

            if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].Clicked(cp, scrollOffset) == true)
                return Cursors.SizeWE;

            if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].Clicked(cp, scrollOffset) == true)
                return Cursors.SizeWE;

            if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].Clicked(cp, scrollOffset) == true)
                return Cursors.SizeNWSE;

            if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].Clicked(cp, scrollOffset) == true)
                return Cursors.SizeNS;

            if (anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].Clicked(cp, scrollOffset) == true)
                return Cursors.SizeNESW;

            if ((cp.X >= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterX + scrollOffset.Width) &&
                (cp.X <= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterX + scrollOffset.Width) &&
                (cp.Y >= anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY + scrollOffset.Height) &&
                (cp.Y <= anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterY + scrollOffset.Height))
            {
                return Cursors.SizeAll;
            }

            return Current;
        }

        /// <summary>
        /// Moves the grid and all anchors by the mouse delta and returns the area that has to be
        /// redrawn, which covers both the old and the new bounds grown by 6 on each side. The width
        /// and height do not change.
        /// </summary>
        public System.Drawing.Rectangle ChangePosition(PointF prevMousePoint, PointF newMousePoint, System.Drawing.Size scrollOffset)
        {
            // remember the active area
            int left = m_TableDia.Left - 6;
            int top = m_TableDia.Top - 6;
            int right = m_TableDia.Left + m_TableDia.Width + 6;
            int bottom = m_TableDia.Top + m_TableDia.Height + 6;

            float deltaX = newMousePoint.X - prevMousePoint.X;
            float deltaY = newMousePoint.Y - prevMousePoint.Y;

            m_TableDia.Left += Convert.ToInt32(deltaX);
            m_TableDia.Top += Convert.ToInt32(deltaY);

            for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
            {
                anchors[i].CenterX += deltaX;
                anchors[i].CenterY += deltaY;
            }

            // Example: a 200x50 grid at (100,100) moved by (10,5) gives old edges 94, 94, 306, 156
            // and new edges 104, 99, 316, 161, so the result is Rectangle(94, 94, 222, 67).
            left = Math.Min(left, m_TableDia.Left - 6);
            top = Math.Min(top, m_TableDia.Top - 6);
            right = Math.Max(right, m_TableDia.Left + m_TableDia.Width + 6);
            bottom = Math.Max(bottom, m_TableDia.Top + m_TableDia.Height + 6);

            Rectangle r = new Rectangle(left, top, right - left, bottom - top);
            return r;
        }
        /// <summary>
        /// Resizes from the dragged handle and returns the matching cursor. rc is set to the old
        /// bounds first, so an unknown handle returns the default cursor with only the old area.
        /// Otherwise rc ends up as the union of the old and new bounds, grown by 6.
        /// </summary>
        public Cursor ChangeSize(PointF prevMousePoint, PointF newMousePoint, System.Drawing.Size scrollOffset, TableDiaAnchors selectedAnchor, ref Rectangle rc)
        {
            // remember the active area
            float dX = newMousePoint.X - prevMousePoint.X;
            float dY = newMousePoint.Y - prevMousePoint.Y;
            float newHeight = 0.0f;
            float newWidth = 0.0f;
            float newLeft = 0.0f;
            float newTop = 0.0f;
            Cursor ret = Cursors.Default;
            int left = m_TableDia.Left - 6;
            int top = m_TableDia.Top - 6;
            int right = m_TableDia.Left + m_TableDia.Width + 6;
            int bottom = m_TableDia.Top + m_TableDia.Height + 6;
            rc = new Rectangle(left, top, right - left, bottom - top);


            // Each case works out dX and dY so that a positive value enlarges the table. Left and
            // top handles also move the origin to the mouse position minus the scroll offset.
            // Example for TopLeft: moving from (100,100) to (90,95) adds 10 to the width and 5 to
            // the height, and the new origin X is 90 minus the scroll width.
            switch (selectedAnchor)
            {
                case TableDiaAnchors.TopLeft:
                    dX = prevMousePoint.X - newMousePoint.X;
                    dY = prevMousePoint.Y - newMousePoint.Y;
                    newHeight = height + dY;
                    newWidth = width + dX;
                    newLeft = newMousePoint.X - scrollOffset.Width;
                    newTop = newMousePoint.Y - scrollOffset.Height;
                    ret = Cursors.SizeNWSE;
                    break;
                case TableDiaAnchors.TopMiddle:
                    dY = prevMousePoint.Y - newMousePoint.Y;
                    newHeight = height + dY;
                    newWidth = width;
                    newLeft = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                    newTop = newMousePoint.Y - scrollOffset.Height;
                    ret = Cursors.SizeNS;
                    break;
                case TableDiaAnchors.TopRight:
                    dX = newMousePoint.X - prevMousePoint.X;
                    dY = prevMousePoint.Y - newMousePoint.Y;
                    newHeight = height + dY;
                    newWidth = width + dX;
                    newLeft = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                    newTop = newMousePoint.Y - scrollOffset.Height;
                    ret = Cursors.SizeNESW;
                    break;
                case TableDiaAnchors.CenterLeft:
                    dX = prevMousePoint.X - newMousePoint.X;
                    newHeight = height;
                    newWidth = width + dX;
                    newLeft = newMousePoint.X - scrollOffset.Width;
                    newTop = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
                    ret = Cursors.SizeWE;
                    break;
                case TableDiaAnchors.BottomLeft:
                    dX = prevMousePoint.X - newMousePoint.X;
                    dY = newMousePoint.Y - prevMousePoint.Y;
                    newHeight = height + dY;
                    newWidth = width + dX;
                    newLeft = newMousePoint.X - scrollOffset.Width;
                    newTop = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
                    ret = Cursors.SizeNESW;
                    break;
                case TableDiaAnchors.BottomMiddle:
                    dY = newMousePoint.Y - prevMousePoint.Y;
                    newHeight = height + dY;
                    newWidth = width;
                    newLeft = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                    newTop = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
                    ret = Cursors.SizeNS;
                    break;
                case TableDiaAnchors.BottomRight:
                    dX = newMousePoint.X - prevMousePoint.X;
                    dY = newMousePoint.Y - prevMousePoint.Y;
                    newHeight = height + dY;
                    newWidth = width + dX;
                    newLeft = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                    newTop = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
                    ret = Cursors.SizeNWSE;
                    break;
                case TableDiaAnchors.CenterRight:
                    dX = newMousePoint.X - prevMousePoint.X;
                    newHeight = height;
                    newWidth = width + dX;
                    newLeft = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                    newTop = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
                    ret = Cursors.SizeWE;
                    break;
                default:
                    return ret;
            }
            // The new size is stored before the anchors are rebuilt, because the half sizes below
            // are taken from width and height.
            width = newWidth;
            height = newHeight;
            PointF newTopLeft = new PointF(newLeft, newTop);
            m_TableDia.Left = Convert.ToInt32(newLeft);
            m_TableDia.Top = Convert.ToInt32(newTop);
            m_TableDia.Width = Convert.ToInt32(newWidth);
            m_TableDia.Height = Convert.ToInt32(newHeight);
            Anchor a = new Anchor(newTopLeft);
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)] = a.Clone();
            // The anchors are rebuilt in the same clockwise walk as in constructor #2, starting
            // from the new top-left.
            float halfWidth = width / 2.0F;
            float halfHeight = height / 2.0F;
            a.CenterX += halfWidth;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)] = a.Clone();
            a.CenterX += halfWidth;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)] = a.Clone();
            a.CenterY += halfHeight;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)] = a.Clone();
            a.CenterY += halfHeight;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)] = a.Clone();
            a.CenterX -= halfWidth;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)] = a.Clone();
            a.CenterX -= halfWidth;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)] = a.Clone();
            a.CenterY -= halfHeight;
            anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)] = a.Clone();
            // The old bounds from before the switch are combined with the new grid bounds, so both
            // areas get redrawn.
            left = Math.Min(left, m_TableDia.Left - 6);
            top = Math.Min(top, m_TableDia.Top - 6);
            right = Math.Max(right, m_TableDia.Left + m_TableDia.Width + 6);
            bottom = Math.Max(bottom, m_TableDia.Top + m_TableDia.Height + 6);
            rc = new Rectangle(left, top, right - left, bottom - top);
            return ret;
        }
        /// <summary>
        /// Writes one TableDiaHis element. It holds the size, colors as ARGB integers, the border
        /// and the font as attributes, followed by the children TableDiaItems, DataReduction,
        /// TableDiaOptions and TopLeft. ReadFrom reads these children in this exact order, so
        /// changing the order here breaks loading.
        /// </summary>
        public virtual void SaveTo(System.Xml.XmlTextWriter x, string szStartElementName)
        {
            // FontStyle flags are stored as their integer value, so Bold with Italic is saved as
            // 3, and ReadFrom casts the number back.
            int iFlags = (int)m_TableDia.Font.Style;
            x.WriteStartElement("TableDiaHis");
            x.WriteAttributeString("Width", TordeVel.UTILS.ValueToString(width));
            x.WriteAttributeString("Height", TordeVel.UTILS.ValueToString(height));
            x.WriteAttributeString("ChartColor", ChartColor.ToArgb().ToString());
            x.WriteAttributeString("Bordered", TordeVel.UTILS.ValueToString((int)Border));
            x.WriteAttributeString("TxtColor", ForeColor.ToArgb().ToString());
            x.WriteAttributeString("Fontname", m_TableDia.Font.Name);
            x.WriteAttributeString("Fontsize", TordeVel.UTILS.ValueToString(m_TableDia.Font.Size));
            x.WriteAttributeString("Fontstyle", TordeVel.UTILS.ValueToString(iFlags));
            // now store the table item param
            x.WriteStartElement("TableDiaItems");
            // NoOfItems lets ReadFrom allocate the column array before the column elements are
            // read.
            x.WriteAttributeString("NoOfItems", m_Cols.Length.ToString());
            for (int i = 0; i < m_Cols.Length; i++)
            {
                // Column elements are numbered from 1 (HisTableCol1, HisTableCol2 and so on).
                // ReadFrom subtracts 1 to find the array slot.
                int ii = i + 1;
                m_Cols[i].SaveTo(x, "HisTableCol" + ii.ToString());
            }
            x.WriteEndElement();
            x.WriteStartElement("DataReduction");
            // bool.ToString writes "True" or "False", which bool.Parse in ReadFrom accepts. The
            // reduction time is written as the enum member name.
            x.WriteAttributeString("Enable", m_bReductionMode.ToString());
            x.WriteAttributeString("Time", m_TimeMode.ToString());
            x.WriteEndElement();
            x.WriteStartElement("TableDiaOptions");
            x.WriteAttributeString("MaxRows", MaxRows.ToString());
            x.WriteAttributeString("MinRows", MinRows.ToString());
            x.WriteAttributeString("ScrollBars", AllowScrollbars.ToString());
            x.WriteAttributeString("LineNo", ShowLIneNumbers.ToString());
            x.WriteEndElement();
            x.WriteStartElement("TopLeft");
            // Only anchor 0 is stored. ReadFrom rebuilds the other seven from this point and the
            // saved Width and Height.
            anchors[0].SaveTo(x, szStartElementName);
            x.WriteEndElement();

            x.WriteEndElement();
            x.Flush();
        }
        /// <summary>
        /// The reader must be positioned on the TableDiaHis element, because its attributes are
        /// read first. The children are then checked one after another in SaveTo's order; a child
        /// with another name is not read, and its section is skipped. At the end the reader is
        /// moved to the next end element.
        /// </summary>
        public virtual void ReadFrom(System.Xml.XmlTextReader x, string szStartElementName)
        {
            float W = 0.0F;
            float H = 0.0F;
            // If no Fontname attribute is found, the grid's current font stays. The size 10 and a
            // plain style are used only when a name is present but the size or style is missing.
            string FontName = null;
            float FontSize = 10.0F;
            int iFontStyle = 0;

            while (x.MoveToNextAttribute())
            {
                switch (x.Name)
                {
                    case "Width":
                        W = TordeVel.UTILS.ParseForFloat(x.Value);
                        break;
                    case "Height":
                        H = TordeVel.UTILS.ParseForFloat(x.Value);
                        break;
                    case "ChartColor":
                        ChartColor = Color.FromArgb(TordeVel.UTILS.ParseForInt(x.Value));
                        break;
                    case "Bordered":
                        Border = (C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum)(TordeVel.UTILS.ParseForInt(x.Value));
                        break;
                    case "TxtColor":
                        ForeColor = Color.FromArgb(TordeVel.UTILS.ParseForInt(x.Value));
                        break;
                    case "Fontname":
                        FontName = x.Value;
                        break;
                    case "Fontsize":
                        FontSize = TordeVel.UTILS.ParseForFloat(x.Value);
                        break;
                    case "Fontstyle":
                        iFontStyle = TordeVel.UTILS.ParseForInt(x.Value);
                        break;
                }
            }
            if (FontName != null)
                m_TableDia.Font = new System.Drawing.Font(FontName, FontSize, (FontStyle)iFontStyle);

            x.Read();
            if ((x.NodeType == XmlNodeType.Element) &&
                (x.Name == "TableDiaItems") &&
                (x.MoveToNextAttribute()) &&
                (x.Name == "NoOfItems"))
            {
                // A new array of default columns is created first, so a column with no matching
                // HisTableCol element keeps its default settings.
                int iNoOfItems = Int32.Parse(x.Value);
                m_Cols = new HISTABLECOLS[iNoOfItems];
                for (int i = 0; i < iNoOfItems; i++)
                {
                    m_Cols[i] = new HISTABLECOLS();
                }
                int i1 = 0;
                x.Read();
                // The 1-based index comes from the text after the 11-character prefix:
                // "HisTableCol3" fills m_Cols[2]. An index of 0 is passed over without reading
                // that element.
                while ((x.NodeType == XmlNodeType.Element) &&
                    (x.Name.Substring(0, 11) == "HisTableCol"))
                {
                    i1 = Int32.Parse(x.Name.Substring(11));
                    if (i1 > 0)
                    {
                        m_Cols[i1 - 1].ReadFrom(x, null);
                    }
                    x.Read();
                }
            }
            // Steps past the end of TableDiaItems so the reader stands on the next section.
            x.Read();
            if (x.NodeType == XmlNodeType.EndElement)
                x.Read();
            if ((x.NodeType == XmlNodeType.Element) &&
                (x.Name == "DataReduction"))
            {
                while (x.MoveToNextAttribute())
                    switch (x.Name)
                    {
                        case "Enable":
                            // Text other than "True" or "False", or a name that is not a member of
                            // the enum, throws. ReadFrom has no catch, so the exception reaches
                            // the caller.
                            m_bReductionMode = bool.Parse(x.Value);
                            break;
                        case "Time":
                            m_TimeMode = (REDUCTIONTIME)Enum.Parse(typeof(REDUCTIONTIME), x.Value);
                            break;

                    }
                x.Read();
                if (x.NodeType == XmlNodeType.EndElement)
                    x.Read();
            }
            if ((x.NodeType == XmlNodeType.Element) &&
                (x.Name == "TableDiaOptions"))
            {
                while (x.MoveToNextAttribute())
                    switch (x.Name)
                    {
                        // These go through the setters, so attribute order matters. SaveTo writes
                        // MaxRows before MinRows, which lets a saved pair such as 50 and 10 come
                        // back unchanged on a fresh object, as traced in the copy constructor.
                        case "MinRows":
                            MinRows = Int32.Parse(x.Value);
                            break;
                        case "MaxRows":
                            MaxRows = Int32.Parse(x.Value);
                            break;
                        case "ScrollBars":
                            AllowScrollbars = bool.Parse(x.Value);
                            break;
                        case "LineNo":
                            ShowLIneNumbers = bool.Parse(x.Value);
                            break;
                    }
                x.Read();
                if (x.NodeType == XmlNodeType.EndElement)
                    x.Read();
            }
            if ((x.NodeType == XmlNodeType.Element) &&
                (x.Name == "TopLeft"))
            {
                x.Read();
                // Reads the child of TopLeft into the existing anchor 0. The other anchors are
                // repositioned later by the Width and Height setters.
                anchors[0].ReadFrom(x, szStartElementName);
            }
            // Skips any remaining nodes until an end element, which the caller finds as the
            // reader's current node.
            while (x.NodeType != XmlNodeType.EndElement)
            {
                x.Read();
            }
            // Width and then Height go through their setters, which rebuild anchors 1 to 7 from
            // the anchor 0 that was just read. The grid is placed and its headers are rebuilt only
            // after all flags have been read, so line numbers and scrollbars take effect.
            Width = W;
            Height = H;
            SetBarChartParameter();
            SetEvents();
            InitTableDia();
        }
        /// <summary>
        /// Places and sizes the grid from anchor 0 and the current Width and Height, like
        /// SetBarChartParameter, but leaves the border and visibility unchanged.
        /// </summary>
        public void SetToNewSizeAndPosition()
        {
            m_TableDia.Left = Convert.ToInt32(anchors[0].CenterX);
            m_TableDia.Top = Convert.ToInt32(anchors[0].CenterY);
            m_TableDia.Height = Convert.ToInt32(Height);
            m_TableDia.Width = Convert.ToInt32(Width);
        }
        /// <summary>
        /// Every branch ends in InitTableDia, so the type tests only choose a branch, not whether
        /// the headers are rebuilt. The exception is when an exception, for example from reading
        /// Parent, reaches the empty catch first.
        /// </summary>
        public void PropertyChanged(PropertyValueChangedEventArgs e)
        {
            try
            {
                if ((e.ChangedItem.Value != null) &&
                    (e.ChangedItem.Value.GetType() == typeof(HISTABLECOLS[])))
                {
                    InitTableDia();
                }
                else
                    if (e.ChangedItem.Label == "MinRows")
                        InitTableDia();
                    else
                        if ((e.ChangedItem.Parent.Value != null) &&
                            (e.ChangedItem.Parent.Value.GetType() == typeof(HisTableItemparam)))
                        {
                            InitTableDia();
                        }
                        else
                            if ((e.ChangedItem.Value != null) &&
                                (e.ChangedItem.Value.GetType() == typeof(HISITEMANDPID)))
                            {
                                InitTableDia();
                            }
                            else
                                if ((e.ChangedItem.Parent.Value != null) &&
                                    (e.ChangedItem.Parent.Value.GetType() == typeof(HisTableItemparam[])))
                                {
                                    InitTableDia();
                                }
                                else
                                    InitTableDia();
            }
            catch { }
        }
        /// <summary>
        /// Turns an anchor name into its slot in the anchors array. Any other value, such as None
        /// or Inside, maps to -1.
        /// </summary>
        public static int TableDiaAnchorsToInt(TableDiaAnchors x)
        {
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
            }
            return -1;
        }

        /// <summary>
        /// This is the inverse of TableDiaAnchorsToInt. Numbers outside 0 to 7 give None.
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
            }
            return TableDiaAnchors.None;
        }
        /// <summary>
        /// Indexer for use case anchors
        /// </summary>
        public Anchor this[TableDiaAnchors x]
        {
            // get returns a copy of the Anchor object (not a reference)
            get
            {
                // For None, get returns null and set does nothing. Any other anchor is read and
                // stored through Clone.
                if (x == TableDiaAnchors.None)
                    return null;
                return anchors[TableDiaAnchorsToInt(x)].Clone(); ;

            }
            // set takes the passed object and assigns it to the Anchor object
            // (it must copy it, not just assign a reference)
            set
            {
                if (x != TableDiaAnchors.None)
                    anchors[TableDiaAnchorsToInt(x)] = value.Clone();
            }
        }
        #region PROPERTIES
        /// <summary>
        /// Color, border, font and text color are read from and written to the grid directly, so
        /// they take effect at once without InitTableDia.
        /// </summary>
        [GlobalizedPropertyAttribute("BAR_PROPERTIES", "BACKGROUNDCOLORPROP", "BACKGROUNDCOLORPROPDESCR"),
                PropertyOrder(0),
        ]
        public Color ChartColor
        {
            get
            {
                return m_TableDia.BackColor;
            }
            set
            {
                m_TableDia.BackColor = value;
            }
        }
        [GlobalizedPropertyAttribute("BAR_PROPERTIES", "BORDERSTYLEROP", "BORDERSTYLEROPDESCR"),
                PropertyOrder(1),
        ]
        public C1.Win.C1FlexGrid.Util.BaseControls.BorderStyleEnum Border
        {
            get
            {
                return m_TableDia.BorderStyle;
            }
            set
            {
                m_TableDia.BorderStyle = value;
            }
        }
        [GlobalizedPropertyAttribute("BAR_PROPERTIES", "FONTPROP", "FONTPROPDESCR"),
                PropertyOrder(2),
        ]
        public Font ChartFont
        {
            get
            {
                return m_TableDia.Font;
            }
            set
            {
                m_TableDia.Font = value;
            }
        }
        [GlobalizedPropertyAttribute("BAR_PROPERTIES", "OBJECT_TXTCOL", "TXTOUT_DESCR_TXTCOL"),
                PropertyOrder(3),
        ]
        public Color ForeColor
        {
            get
            {
                return m_TableDia.ForeColor;
            }
            set
            {
                m_TableDia.ForeColor = value;
            }
        }
        #region NON FAVORITES PROPERTIES (CATEGORY 'Other')
        [
                PropertyOrder(4),
                GlobalizedPropertyAttribute("Bardia_OTHERS", "OBJECT_WIDTH", "OBJECT_DESCR_WIDTH")
        ]
        public float Width
        {
            get
            {
                return width;
            }
            // Sizes of 0 or less are stored as 0. Anchors 1 to 7 are then repositioned from the
            // top-left anchor using the new width and the current height. With a top-left of
            // (10,20), width 100 and height 40, TopMiddle goes to (60,20), CenterRight to (110,40)
            // and BottomRight to (110,60). The grid itself moves only when SetBarChartParameter or
            // Paint runs.
            set
            {
                if (value > 0.0F)
                    width = value;
                else width = 0.0F;
                float x = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                float y = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
                x += width / 2.0F;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterX = x;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterY = y;
                x += width / 2.0F;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterX = x;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterY = y;
                x = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                y += height / 2.0F;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterX = x;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterY = y;
                x += width;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterX = x;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterY = y;
                x = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                y += height / 2.0F;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterX = x;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterY = y;
                x += width / 2.0F;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterX = x;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterY = y;
                x += width / 2.0F;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterX = x;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterY = y;
            }
        }
        [
                GlobalizedPropertyAttribute("Bardia_OTHERS", "OBJECT_HEIGHT", "OBJECT_DESCR_HEIGHT"),
                PropertyOrder(5),
        ]
        public float Height
        {
            get
            {
                return height;
            }
            // This has the same body as the Width setter, clamping the height to 0 or more and
            // repositioning anchors 1 to 7 from the top-left anchor.
            set
            {
                if (value > 0.0F)
                    height = value;
                else height = 0.0F;
                float x = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                float y = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY;
                x += width / 2.0F;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterX = x;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterY = y;
                x += width / 2.0F;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterX = x;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterY = y;
                x = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                y += height / 2.0F;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterX = x;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterY = y;
                x += width;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterX = x;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterY = y;
                x = anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX;
                y += height / 2.0F;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterX = x;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterY = y;
                x += width / 2.0F;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterX = x;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterY = y;
                x += width / 2.0F;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterX = x;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterY = y;
            }
        }
        [
                PropertyOrder(6),
                GlobalizedPropertyAttribute("Bardia_OTHERS", "OBJECT_LOCATION", "OBJECT_DESCR_LOCATION")
        ]
        public Point Location
        {
            // Point.Ceiling rounds each coordinate up, so a top-left at (10.2, 20.7) is reported
            // as (11,21).
            get
            {
                return Point.Ceiling(
                    anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].Center);
            }
            // Negative coordinates are clamped to 0, and all eight anchors are set directly from
            // the new top-left and the current size. The grid moves on the next Paint or
            // SetBarChartParameter.
            set
            {
                float x;
                if (value.X > 0.0F)
                    x = value.X;
                else x = 0.0F;
                float y;
                if (value.Y > 0.0F)
                    y = value.Y;
                else y = 0.0F;

                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterX = x;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterX = x;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterX = x;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterX = x + width;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterX = x + width;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterX = x + width;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterX = x + width / 2.0F;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterX = x + width / 2.0F;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopLeft)].CenterY = y;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterLeft)].CenterY = y + height / 2.0F;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomLeft)].CenterY = y + height;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopRight)].CenterY = y;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.CenterRight)].CenterY = y + height / 2.0F;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomRight)].CenterY = y + height;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.TopMiddle)].CenterY = y;
                anchors[TableDiaAnchorsToInt(TableDiaAnchors.BottomMiddle)].CenterY = y + height;
            }
        }
        [
                PropertyOrder(7),
                GlobalizedPropertyAttribute("SQUARE_OPTIONS", "TABLE_COLUMNS", "TABLE_DESCR_COLUMNS"),
        ]
        public HISTABLECOLS[] Cols
        {
            // The setter stores the caller's array itself, and the headers change only when
            // InitTableDia runs, for example through PropertyChanged.
            get
            {
                return m_Cols;
            }
            set
            {
                m_Cols = value;
            }
        }
        [GlobalizedPropertyAttribute("SQUARE_OPTIONS", "ITEMPARAM_USEREDUCTION", "ITEMPARAM_DESCR_USEREDUCTION"),
        PropertyOrder(8)]
        public bool UseReduction
        {
            get
            {
                return m_bReductionMode;
            }

            set
            {
                m_bReductionMode = value;
            }
        }
        [GlobalizedPropertyAttribute("SQUARE_OPTIONS", "ITEMPARAM_REDUCTIONTIME", "ITEMPARAM_DESCR_REDUCTIONTIME"),
        PropertyOrder(9)]
        public REDUCTIONTIME ReductionTime
        {
            get
            {
                return m_TimeMode;
            }

            set
            {
                m_TimeMode = value;
            }
        }
        [
                PropertyOrder(10),
                GlobalizedPropertyAttribute("SQUARE_OPTIONS", "HISTABPARAM_MINROWS", "HISTABPARAM_DESCR_MINROWS"),
        ]
        public int MinRows
        {
            get
            {
                return m_MinRows;
            }
            // A negative value means no minimum and is always accepted. A value above MaxRows is
            // clamped to it, so with MaxRows 20, setting 30 gives 20. While MaxRows is -1, any
            // value of 0 or more is clamped to -1.
            set
            {
                if (value < 0)
                    m_MinRows = value;
                else if (value <= m_MaxRows)
                    m_MinRows = value;
                else if (value > m_MaxRows)
                    m_MinRows = m_MaxRows;
            }
        }
        [
                PropertyOrder(11),
                GlobalizedPropertyAttribute("SQUARE_OPTIONS", "HISTABPARAM_MAXROWS", "HISTABPARAM_DESCR_MAXROWS"),
        ]
        public int MaxRows
        {
            get
            {
                return m_MaxRows;
            }
            // A negative value means no limit and is always accepted. A value below MinRows is
            // raised to it, so with MinRows 10, setting 5 gives 10.
            set
            {
                if (value < 0)
                    m_MaxRows = value;
                else if (m_MinRows <= value)
                    m_MaxRows = value;
                else if (m_MinRows > value)
                    m_MaxRows = m_MinRows;
            }
        }
        [
                PropertyOrder(12),
                GlobalizedPropertyAttribute("SQUARE_OPTIONS", "HISTABPARAM_SCROLLBARS", "HISTABPARAM_DESCR_SCROLLBARS"),
        ]
        public bool AllowScrollbars
        {
            // This is read only by InitTableDia, so changing it shows on the grid once the headers
            // are rebuilt.
            get
            {
                return m_bScrollbars;
            }
            set
            {
                m_bScrollbars = value;
            }
        }
        [
                PropertyOrder(14),
                GlobalizedPropertyAttribute("SQUARE_OPTIONS", "HISTABPARAM_LINENO", "HISTABPARAM_DESCR_LINENO"),
        ]
        public bool ShowLIneNumbers
        {
            // Like AllowScrollbars, this takes effect on the next InitTableDia, which decides
            // whether column 0 holds the row numbers.
            get
            {
                return m_bLineNumbers;
            }
            set
            {
                m_bLineNumbers = value;
            }
        }
        #endregion

        #endregion

        #region NOT PUBLISHED PROPERTIES
        [Browsable(false)]
        public bool Selected
        {
            // Controls whether Paint draws the handles and whether CheckMouseCoord changes the
            // cursor.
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
        /// Cell [1,1], the first header or data row and the first column after the line numbers.
        /// Returns 0.0 when only the header row or only one column exists.
        /// </summary>
        [Browsable(false)]
        public object Value
        {
            get
            {
                if (m_TableDia.Rows.Count > 1 && m_TableDia.Cols.Count > 1)
                    return m_TableDia[1, 1];
                return 0.0;
            }
            set
            {
                if (m_TableDia.Rows.Count > 1 && m_TableDia.Cols.Count > 1)
                    m_TableDia[1, 1] = value;
            }
        }
        [Browsable(false)]
        public C1.Win.C1FlexGrid.C1FlexGrid TableChart
        {
            // Returns the same grid instance that this object positions and fills.
            get
            {
                return m_TableDia;
            }
        }
        [Browsable(false)]
        public bool HisReadIsDone
        {
            // Only the timer tick sets this to true, after the last group has been read.
            get
            {
                return m_HisReadIsDone;
            }
            set
            {
                m_HisReadIsDone = value;
            }
        }
        [Browsable(false)]
        public DateTime LastStartTime
        {
            // Set by InitHistoryOutput. HisDrawTimer_Tick copies it back into m_StartTime before
            // each later group.
            get
            {
                return m_LastStartTime;
            }
            set
            {
                m_LastStartTime = value;
            }
        }
        [Browsable(false)]
        public DateTime LastEndTime
        {
            get
            {
                return m_LastEndTime;
            }
            set
            {
                m_LastEndTime = value;
            }
        }
        [Browsable(false)]
        public Hashtable Hisgroups
        {
            // Groups are added to this table and not cleared in the shown code, so calling
            // SetHisGroupsAndItems again appends the pids to the lists already there.
            get
            {
                return m_HisGroups;
            }
            set
            {
                m_HisGroups = value;
            }
        }
        /// <summary>
        /// Returns false at once when no server is given. Otherwise it stores the window,
        /// resources, configuration and pid map, groups the columns by history group and starts a
        /// 10 ms timer that does the reading. The timer is enabled only after setup, so the first
        /// tick sees complete state. Errors are shown through MESSAGE.Exception and give false.
        /// </summary>
        public bool InitHistoryOutput(DateTime StartTime, DateTime EndTime, Opc.Da.Server server, MSIResources res, string szCulture, MSICONFIGSTRUCT configData, Hashtable pids)
        {
            try
            {
                if (server == null)
                    return false;
                HisDrawTimer = new Timer();
                HisDrawTimer.Enabled = false;
                HisDrawTimer.Interval = 10;
                HisDrawTimer.Tick += new EventHandler(HisDrawTimer_Tick);
                m_PIDs = pids;
                m_StartTime = StartTime;
                m_EndTime = EndTime;
                m_Res = res;
                m_ConfigData = configData;
                m_CultureString = szCulture;
                m_RowCount = 0;
                // With m_RowCount 0 and m_ActGroupNo -1, the first tick picks group 0 and fetches
                // a new day table.
                m_ActGroupNo = -1;
                // init marker values
                LastStartTime = m_StartTime;
                LastEndTime = m_EndTime;
                // This needs m_PIDs, which is set above, because it resolves each column's pid to
                // an item name.
                SetHisGroupsAndItems(server);
                SetBarChartParameter();
                HisDrawTimer.Enabled = true;

                return true;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
            }
            return false;
        }
        /// <summary>
        /// Builds identifiers for every column whose pid resolves to an item name and asks the
        /// server for their properties in a single call. Each column is then filed under the
        /// history group named by its HISGROUP property. Columns without a name or without a usable
        /// HISGROUP value are left out of Hisgroups.
        /// </summary>
        private void SetHisGroupsAndItems(Opc.Da.Server server)
        {
            ItemIdentifier itemID = null;
            ArrayList[] arrayList = new ArrayList[2];
            arrayList = new ArrayList[1];
            arrayList[0] = new ArrayList();
            // This array is filled for every column, resolved or not, so index i always refers to
            // column i.
            m_ValMode = new REDUCTIONMODE[m_Cols.Length];
            int idx = 0;
            string itemName;
            foreach (HISTABLECOLS hd in m_Cols)
            {
                itemName = NICEUTILS.GetItemname(hd.Item.Pid, m_PIDs);
                m_ValMode[idx++] = hd.Item.ReductionMode;
                if (!String.IsNullOrEmpty(itemName))
                {
                    itemID = new ItemIdentifier();
                    itemID.ItemName = itemName;
                    itemID.ClientHandle = itemID.ItemName.GetHashCode(); // just for having a reference to know the source
                    arrayList[0].Add(itemID);
                    itemID = new ItemIdentifier();
                    itemID.ItemName = null;
                    itemID.ItemPath = null;
                }
            }
            ItemIdentifier[] itemIDS = new ItemIdentifier[arrayList[0].Count];
            idx = 0;
            m_SelectedItems = new ArrayList[2];
            m_SelectedItems[0] = new ArrayList();
            m_SelectedItems[1] = new ArrayList();
            foreach (ItemIdentifier iids in arrayList[0])
            {
                itemIDS[idx++] = iids;
                m_SelectedItems[0].Add(iids.ItemName);
            }
            // One reduction channel is created per resolved item. HISUTIL.InitReductionChannels
            // prepares the array before any data is reduced.
            m_rChannels = new REDUCTIONCHANNEL[m_SelectedItems[0].Count + m_SelectedItems[1].Count];
            HISUTIL.InitReductionChannels(ref m_rChannels);

            Opc.Da.ItemPropertyCollection[] properties = null;
            // HISGROUP is the fifteenth entry in this list, which is why the loop below reads
            // index 14 of each item's property collection.
            Opc.Da.PropertyID[] pids = new Opc.Da.PropertyID[] {
                    Opc.Da.Property.LOWEU,
                    Opc.Da.Property.HIGHEU,
                    Opc.Da.Property.LOLOACTIVE,
                    Opc.Da.Property.LOLOLIMIT,
                    Opc.Da.Property.LOACTIVE,
                    Opc.Da.Property.LOLIMIT,
                    Opc.Da.Property.HIACTIVE,
                    Opc.Da.Property.HILIMIT,
                    Opc.Da.Property.HIHIACTIVE,
                    Opc.Da.Property.HIHILIMIT,
                    Opc.Da.Property.ENGINEERINGUINTS,
                    Opc.Da.Property.NODECIMALS,
                    Opc.Da.Property.SCANRATE,
                    Opc.Da.Property.DESCRIPTION,
                    Opc.Da.Property.HISGROUP};
            properties = server.GetProperties(itemIDS, pids, true);
            string sItemId;
            int iIndex;
            string strGroup;
            // The position of the item in itemIDS is used as the index into properties. A pid
            // shown in two columns is added twice to its group's list.
            foreach (HISTABLECOLS hti in Cols)
            {
                sItemId = NICEUTILS.GetItemname(hti.Item.Pid, m_PIDs);
                if (!String.IsNullOrEmpty(sItemId))
                {
                    iIndex = GetPropertyListIndex(itemIDS, sItemId);
                    if ((iIndex >= 0) && (iIndex < properties.Length) &&
                        (properties[iIndex][14].ResultID == ResultID.S_OK) && (properties[iIndex][14].Value != null))
                    {
                        strGroup = properties[iIndex][14].Value.ToString();
                        if (!String.IsNullOrEmpty(strGroup))
                        {
                            if (Hisgroups == null)
                                Hisgroups = new Hashtable();
                            if (Hisgroups.ContainsKey(strGroup))
                            {
                                ((ArrayList)Hisgroups[strGroup]).Add(hti.Item.Pid);
                            }
                            else
                            {
                                Hisgroups[strGroup] = new ArrayList();
                                ((ArrayList)Hisgroups[strGroup]).Add(hti.Item.Pid);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Linear search that returns the first item with the given name, or -1 if none has it.
        /// </summary>
        private int GetPropertyListIndex(Opc.Da.Item[] items, string Itemname)
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].ItemName == Itemname)
                    return i;
            }
            return -1;
        }
        /// <summary>
        /// Same search as the other overload, over item identifiers.
        /// </summary>
        private int GetPropertyListIndex(Opc.ItemIdentifier[] items, string Itemname)
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (items[i].ItemName == Itemname)
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// The timer is switched off while each tick works, so a new tick cannot start while
        /// ReadHisData is still busy, for example while it shows a message box. It is switched on
        /// again only if there is more to read.
        /// </summary>
        private void HisDrawTimer_Tick(object sender, EventArgs e)
        {
            HisDrawTimer.Enabled = false;
            // The first tick takes the first key of the Hashtable. The order of Hashtable keys is
            // not sorted, so groups are read in hash order.
            if ((m_ActGroupNo < 0) && (Hisgroups != null) && (Hisgroups.Count > 0))
            {
                string[] sGrp = new string[Hisgroups.Count];
                Hisgroups.Keys.CopyTo(sGrp, 0);
                m_ActGroupNo = 0;
                m_HisGroupName = sGrp[0];
            }
            // True means the current group has more to read, so the next tick comes after 10 ms
            // and continues it. False means the group's window is finished.
            if (ReadHisData())
            {
                HisDrawTimer.Interval = 10;
                HisDrawTimer.Enabled = true;
            }
            else
            {
                // Example with groups A and B: after A ends, m_ActGroupNo becomes 1, the window is
                // restored and B is read. After B ends, 1 is not below 1, so HisReadIsDone is set
                // and the timer stays off.
                if ((Hisgroups != null) && (m_ActGroupNo < (Hisgroups.Count - 1)))
                {
                    string[] sGrp = new string[Hisgroups.Count];
                    m_ActGroupNo++;
                    m_StartTime = LastStartTime;
                    m_EndTime = LastEndTime;
                    Hisgroups.Keys.CopyTo(sGrp, 0);
                    m_HisGroupName = sGrp[m_ActGroupNo];
                    HisDrawTimer.Interval = 10;
                    HisDrawTimer.Enabled = true;
                }
                else
                {
                    HisReadIsDone = true;
                }
            }
        }
        /// <summary>
        /// Opens the day file for StartTime and returns its MeasValues rows between StartTime and
        /// EndTime. The path is the history path plus the group name as a subfolder, and the file
        /// name is the group name, an underscore, and StartTime's date as day, month and four-digit
        /// year with no separators. A failed query or an exception gives null; exceptions are also
        /// logged.
        /// </summary>
        private DataTable GetHisDataTable(DateTime StartTime, DateTime EndTime)
        {
            try
            {
                DBFILE dbFile = HISUTIL.GetHisPath(Application.ExecutablePath, m_ConfigData.CnfData);
                dbFile.Path += "\\" + m_HisGroupName;
                string strFile = m_HisGroupName + "_" + StartTime.ToString("ddMMyyyy");
                dbFile.FileName = strFile;

                int iDbType = m_ConfigData.CnfConfig.DbFormat;
                DataTable DT = null;
                DatabaseAccess dbAccess = new DatabaseAccess(dbFile, iDbType, m_CultureString);
                string strSql = Global.MakeSqlStringForDateTime(StartTime, EndTime, iDbType, "MeasValues");
                if (dbAccess.GetDataTable(ref DT, strSql, "MeasValues"))
                {
                    dbAccess.CloseDB();
                    return DT;
                }
            }
            catch (Exception ex)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-LD50) Exception: " + ex.Message);
            }
            return null;
        }
        /// <summary>
        /// Gives null when reduction is off. When the day table has rows, they are reduced into
        /// m_ReductionDT. When no table comes back but this is the final day and a reduced table
        /// exists, the second overload finishes the reduction. m_ReductionDT is returned only when
        /// the helper reports success.
        /// </summary>
        private DataTable GetReductionHisDataTable(DateTime StartTime, DateTime EndTime, bool bFinalDay)
        {
            if (!m_bReductionMode)
                return null;
            try
            {

                bool bRet = false;
                DBFILE dbFile = HISUTIL.GetHisPath(Application.ExecutablePath, m_ConfigData.CnfData);
                dbFile.Path += "\\" + m_HisGroupName;
                string strFile = m_HisGroupName + "_" + StartTime.ToString("ddMMyyyy");
                dbFile.FileName = strFile;

                int iDbType = m_ConfigData.CnfConfig.DbFormat;
                DataTable DT = null;
                DatabaseAccess dbAccess = new DatabaseAccess(dbFile, iDbType, m_CultureString);
                string strSql = Global.MakeSqlStringForDateTime(StartTime, EndTime, iDbType, "MeasValues");
                if (dbAccess.GetDataTable(ref DT, strSql, "MeasValues"))
                {
                    if ((DT != null) &&
                        (DT.Rows.Count > 0))
                        bRet = HISUTIL.GetReductionDataTable(m_SelectedItems, DT, ref m_rChannels, m_TimeMode, m_ValMode,
                                                                m_StartTime, m_EndTime, m_PIDs, ref m_ReductionDT, bFinalDay);
                }
                else
                    if ((bFinalDay) && (m_ReductionDT != null))
                    {
                        bRet = HISUTIL.GetReductionDataTable(ref m_rChannels, m_TimeMode, m_ValMode,
                                                                m_StartTime, m_EndTime, m_PIDs, ref m_ReductionDT,
                                                                bFinalDay);
                    }
                dbAccess.CloseDB();
                if (bRet)
                {
                    return m_ReductionDT;
                }
            }
            catch (Exception ex)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-LD50) Exception: " + ex.Message);
            }
            return null;
        }
        /// <summary>
        /// Runs one step of reading for the current group and returns true while there is more to
        /// do. It fetches a day table when m_RowCount is 0, draws rows until the table ends, the
        /// grid is full or the time budget runs out, then moves on to the next day. At the end of
        /// the window it cleans up and returns false.
        /// </summary>
        private bool ReadHisData()
        {
            if (m_bReductionMode)
                return ReadReductionHisData();
            try
            {
                if (m_RowCount <= 0)
                {
                    m_DT = GetHisDataTable(m_StartTime, m_EndTime);
                    m_PrevRefNo = -1;
                    // The first non-empty table also places the grid. Both paths grow the row
                    // count through GetNewRowCount and renumber the rows.
                    if (!m_bInitDone)
                    {
                        m_bInitDone = true;
                        if ((m_DT != null) && (m_DT.Rows.Count > 0))
                        {
                            SetBarChartParameter();
                            m_TableDia.Rows.Count = GetNewRowCount(m_DT.Rows.Count, true);
                            MakeRowNumbers();
                        }
                    }
                    else
                    {
                        if ((m_DT != null) && (m_DT.Rows.Count > 0))
                        {
                            m_TableDia.Rows.Count = GetNewRowCount(m_DT.Rows.Count, false);
                            MakeRowNumbers();
                        }
                    }
                }
                // Drawing continues from m_RowCount, so a batch that was stopped early carries on
                // in the next tick.
                if ((m_DT != null) &&
                    (m_DT.Rows.Count > 0) && (m_DT.Rows.Count > m_RowCount))
                {
                    DateTime timestamp = HighResClock.Now;
                    for (int i = 0; (i < m_DT.Rows.Count) && (m_RowCount < m_DT.Rows.Count) &&
                        (m_Rows < m_TableDia.Rows.Count); i++)
                    {
                        DataRow dr = m_DT.Rows[m_RowCount++];
                        m_bDataDrawn = true;
                        FillDiagram(dr, ref m_PrevRefNo);
                             m_Rows++;
                        TimeSpan tsp = HighResClock.CalcTimeSpan(timestamp, HighResClock.Now);
                        // The time budget stops the batch after 10000 rows if more than 2 seconds
                        // have passed, or at any row once 15 seconds have passed. The method then
                        // returns true, so the rest comes in the next tick.
                        if ((i >= 10000 && tsp.TotalSeconds > 2) || (tsp.TotalSeconds > 15))
                            break;
                    }
                }
                // A day is finished when no table came back, every row was drawn or the grid is
                // full. m_StartTime then jumps to midnight of the next day, so the second and
                // later days are read from 00:00 whatever the start time was.
                if ((m_DT == null) || (m_RowCount >= m_DT.Rows.Count) || (m_Rows >= m_TableDia.Rows.Count))
                {
                    m_StartTime = m_StartTime.AddDays(1);
                    m_StartTime = new DateTime(m_StartTime.Year, m_StartTime.Month, m_StartTime.Day);
                    // m_DT is released for a new fetch only while the window has time left. On the
                    // last day it is kept for the cleanup below.
                    if (m_StartTime < m_EndTime)
                    {
                        m_DT = null;
                        m_RowCount = 0;
                    }
                }
                else
                {
                    return true;
                }
                // The message appears only if nothing was drawn in this group, because a group
                // that drew rows only clears the flag. Example: A draws rows and ends quietly; B
                // draws none and shows the message.
                if (m_StartTime >= m_EndTime)
                {
                    if (m_bDataDrawn)
                        m_bDataDrawn = false;
                    else
                        MessageBox.Show(m_Res.GetString("NO_HISDATA"), m_Res.GetString("INFO"),
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    m_RowCount = 0;
                    m_bInitDone = false;
                    m_DT.Clear();
                    m_DT.Dispose();
                    m_DT = null;
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                DebugInfo.AddMessageToLogFile(1, "(PPic-TD51-1) Exception: " + ex.Message);
            }
            return false;
        }
        /// <summary>
        /// The row count only grows, by the number of new rows that do not fit into the free space,
        /// and the data area is capped at MaxRows. Example: 12 rows, m_Rows 12, 2 header rows and
        /// 30 new rows give 42 rows with no limit, or 22 rows with MaxRows 20.
        /// </summary>
        private int GetNewRowCount(int NoOfNewRows, bool bInit)
        {
            int iFREERows = m_TableDia.Rows.Count - m_Rows;
            if ((iFREERows <= 0) || (iFREERows < NoOfNewRows))
            {
                if (MaxRows < 0)
                    return m_TableDia.Rows.Count + NoOfNewRows - iFREERows;
                else if (((m_TableDia.Rows.Count - m_HeaderRows) + NoOfNewRows - iFREERows) > MaxRows)
                    return MaxRows + m_HeaderRows;
                else
                    return m_TableDia.Rows.Count + NoOfNewRows - iFREERows;
            }
            else
                return m_TableDia.Rows.Count;
        }
        /// <summary>
        /// Writes i - 1 into column 0 of every row from m_HeaderRows on. With two header rows, row
        /// 2 shows "1". FillDiagram later writes its own values into column 0 of the rows it fills.
        /// </summary>
        private void MakeRowNumbers()
        {
            try
            {
                if (m_bLineNumbers)
                {
                    for (int i = m_HeaderRows; i < m_TableDia.Rows.Count; i++)
                    {
                        int iRow = i - 1;
                        m_TableDia[i, 0] = iRow.ToString();
                    }
                }
            }
            catch { };
        }
        /// <summary>
        /// Follows the same step pattern as ReadHisData but reads through the reduction path. It
        /// also passes a flag for whether the reduction interval that starts at m_StartTime ends on
        /// the same date, and it drops m_ReductionDT whenever it moves on to a new day.
        /// </summary>
        private bool ReadReductionHisData()
        {
            DateTime A, E;
            bool bBDay;
            try
            {
                if (m_RowCount <= 0)
                {
                    bBDay = false;
                    // The interval start A and its end E come from the reduction time, and E is
                    // capped at the window end. bBDay is true when m_StartTime and E fall on the
                    // same date.
                    A = HISUTIL.MakeStartTimeValue(m_StartTime, m_TimeMode);
                    E = HISUTIL.MakeEndTimeValue(A, m_TimeMode);
                    if (E > m_EndTime)
                        E = m_EndTime;
                    bBDay = m_StartTime.Date == E.Date;

                    m_PrevRefNo = -1;
                    m_DT = GetReductionHisDataTable(m_StartTime, m_EndTime, bBDay);
                    if (!m_bInitDone)
                    {
                        m_bInitDone = true;
                        if ((m_DT != null) && (m_DT.Rows.Count > 0))
                        {
                            SetBarChartParameter();
                            m_TableDia.Rows.Count = GetNewRowCount(m_DT.Rows.Count, true);
                            MakeRowNumbers();
                        }
                    }
                    else
                    {
                        if ((m_DT != null) && (m_DT.Rows.Count > 0))
                        {
                            m_TableDia.Rows.Count = GetNewRowCount(m_DT.Rows.Count, false);
                            MakeRowNumbers();
                        }
                    }
                }
                if ((m_DT != null) &&
                    (m_DT.Rows.Count > 0) && (m_DT.Rows.Count > m_RowCount))
                {

                    DateTime timestamp = HighResClock.Now;
                    for (int i = 0; (i < m_DT.Rows.Count) && (m_RowCount < m_DT.Rows.Count) &&
                        (m_Rows < m_TableDia.Rows.Count); i++)
                    {
                        DataRow dr = m_DT.Rows[m_RowCount++];
                        m_bDataDrawn = true;
                        FillDiagram(dr, ref m_PrevRefNo);
                             m_Rows++;

                        TimeSpan tsp = HighResClock.CalcTimeSpan(timestamp, HighResClock.Now);
                        // Uses the same time budget as in ReadHisData: after 10000 rows with more
                        // than 2 seconds passed, or at any row after 15 seconds.
                        if ((i >= 10000 && tsp.TotalSeconds > 2) || (tsp.TotalSeconds > 15))
                            break;
                    }
                }
                if ((m_DT == null) || (m_RowCount >= m_DT.Rows.Count) || (m_Rows >= m_TableDia.Rows.Count))
                {
                    m_StartTime = m_StartTime.AddDays(1);
                    m_StartTime = new DateTime(m_StartTime.Year, m_StartTime.Month, m_StartTime.Day);
                    if (m_StartTime < m_EndTime)
                    {
                        // The reduced table from the finished day is dropped, so the next day
                        // starts a new reduction.
                        if (m_ReductionDT != null)
                            m_ReductionDT = null;
                        m_DT = null;
                        m_RowCount = 0;
                    }
                }
                else
                {
                    return true;
                }
                if (m_StartTime >= m_EndTime)
                {
                    if (m_bDataDrawn)
                        m_bDataDrawn = false;
                    else
                        MessageBox.Show(m_Res.GetString("NO_HISDATA"), m_Res.GetString("INFO"),
                                MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    m_RowCount = 0;
                    m_bInitDone = false;
                    m_DT.Clear();
                    m_DT.Dispose();
                    m_DT = null;
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                DebugInfo.AddMessageToLogFile(1, "(PPic-TD51-2) Exception: " + ex.Message);
            }
            return false;
        }
        /// <summary>
        /// Writes one grid row at m_Rows from one database row. Each channel extracted from the row
        /// is checked against every column by item name. A matching column gets its date, value and
        /// quality cells; a column that does not match only moves the write position on, so every
        /// column keeps its place. The columns are resized to fit after the row.
        /// </summary>
        private void FillDiagram(DataRow dr, ref int PrevRefNo)
        {
            DateTime timestamp = DateTime.MinValue;
            Opc.Da.Quality quality = Opc.Da.Quality.Good;
            Object mVar = null;
            int j = 0;
            int iColStart;
            ArrayList allChannels;
            int k = 0;
            try
            {
                allChannels = HISUTIL.ExtractHisChannelFromDatarow(dr, m_PIDs, ref PrevRefNo);
                if (allChannels == null || allChannels.Count < 1)
                    return;
                foreach (HISCHANNEL hc in allChannels)
                {
                    // The first channel's timestamp is used for the whole row. Column 0 gets the
                    // grid row index and column 1 gets the timestamp with milliseconds, whatever
                    // the line number setting.
                    if (k == 0)
                    {
                        timestamp = hc.dt;
                        m_TableDia[m_Rows, 0] = m_Rows;
                        m_TableDia[m_Rows, 1] =
                            timestamp.ToString("dd.MM.yyyy HH:mm:ss.fff");
                    }
                    k++;
                    // The write position starts again for each channel, so each channel walks over
                    // the full column layout from the first data column.
                    iColStart = m_bLineNumbers ? 1 : 0;
                    string sPid = NICEUTILS.GetItemname(hc.pid, m_PIDs);
                    if (!String.IsNullOrEmpty(sPid))
                    {
                        for (j = 0; (Cols != null) && (j < Cols.Length); j++)
                        {
                            string ss = NICEUTILS.GetItemname(Cols[j].Item.Pid, m_PIDs);
                            bool bW = true;
                            short iD = Cols[j].NoDecimals;
                            string s1 = "0";
                            // Builds the number format from NoDecimals. For 3 the steps give
                            // "0.0", then "0.00", then "0.000", and for 0 the format stays "0".
                            for (int d = 0; d < iD; d++)
                            {
                                s1 += d == 0 ? ".0" : "0";

                            }
                            if (m_bReductionMode)
                            {
                                int iModifier = 0x00000000;
                                iModifier = hc.modifier;
                                int iVal = HISUTIL.GetModifierCode(Cols[j].Item.ReductionMode);
                                // In reduction mode a column is filled only when the channel's
                                // modifier contains all bits of the code for that column's
                                // reduction mode. This keeps, for example, minimum and maximum
                                // values in separate columns.
                                if ((iModifier & iVal) == iVal)
                                {
                                    bW = true;
                                }
                                else
                                    bW = false;
                            }
                            if ((sPid.CompareTo(ss) == 0) && (bW != false))
                            {
                                if (Cols[j].ShowDATE)
                                    m_TableDia[m_Rows, iColStart++] = timestamp.ToString();
                                if (Cols[j].ShowValue)
                                {
                                    // Double.MaxValue and Double.MinValue are shown as dashes
                                    // instead of numbers.
                                    if (hc.dVal == Double.MaxValue)
                                        mVar = "------";
                                    else if (hc.dVal == Double.MinValue)
                                        mVar = "------";
                                    else
                                        mVar = hc.dVal;
                                    m_TableDia[m_Rows, iColStart++] = DBUTILS.GetValueStringFromObject(mVar, s1);
                                }
                                if (Cols[j].ShowQUALITY)
                                {
                                    string sTxt = null;
                                    quality.SetCode((short)hc.quality);
                                    // Both user-modified flags can be set at once, and then both
                                    // texts are joined. The cell gets the black MODIFIED style,
                                    // and the text replaces the quality name.
                                    if ((hc.modifier & (int)HISMODIFIERS.USER_MODIFIED1) == ((int)HISMODIFIERS.USER_MODIFIED1))
                                    {
                                        sTxt += m_Res.GetString("USERMODIFIED1");
                                        this.m_TableDia.SetCellStyle(m_Rows, iColStart, "MODIFIED");
                                    }
                                    if ((hc.modifier & (int)HISMODIFIERS.USER_MODIFIED) == ((int)HISMODIFIERS.USER_MODIFIED))
                                    {
                                        sTxt += m_Res.GetString("USERMODIFIED");
                                        this.m_TableDia.SetCellStyle(m_Rows, iColStart, "MODIFIED");
                                    }
                                    if (String.IsNullOrEmpty(sTxt))
                                        m_TableDia[m_Rows, iColStart++] = quality.ToString();
                                    else
                                        m_TableDia[m_Rows, iColStart++] = sTxt;
                                }
                            }
                            else
                            {
                                if (Cols[j].ShowDATE)
                                    iColStart++;
                                if (Cols[j].ShowValue)
                                {
                                    iColStart++;
                                }
                                if (Cols[j].ShowQUALITY)
                                {
                                    iColStart++;
                                }
                            }
                        }
                    }
                }
                m_TableDia.AutoSizeCols();
            }
            catch (Exception x)
            {
                // The exception is shown in a message box, and this row stops where it failed.
                // Reading then goes on with the next row.
                System.Windows.Forms.MessageBox.Show(x.Message, "Exception",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Cuts the DateAndTime value down to whole seconds and adds dwNanoSec through new
        /// TimeSpan(long), which counts in 100-nanosecond ticks. A value of 5000000 therefore adds
        /// half a second.
        /// </summary>
        private DateTime GetDateValueFromDataRow(DataRow dRow)
        {
            DateTime tmp = (DateTime)dRow["DateAndTime"];
            DateTime dt = new DateTime(tmp.Year, tmp.Month, tmp.Day, tmp.Hour, tmp.Minute, tmp.Second);
            TimeSpan ts;
            long nanoSec = Convert.ToInt64(dRow["dwNanoSec"]);
            ts = new TimeSpan(nanoSec);
            dt = dt.Add(ts);
            return dt;
        }
        #endregion
    }
}
