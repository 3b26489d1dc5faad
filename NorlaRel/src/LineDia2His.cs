/*
 * Hosts a C1Chart line diagram as a movable, resizable shape on a drawing surface and fills it
 * with historical values read from per-day database files. Eight Anchor handles describe the
 * rectangle, and the constructors, Width, Height, Location and ChangeSize keep them and the chart
 * control's bounds in step, while SetBarChartParameter rebuilds the left series group from
 * ItemParam1 and the right one from ItemParam2. InitHistoryOutput reads OPC DA item properties to
 * set axis limits, units and history groups, then starts a timer whose ticks call ReadHisData,
 * which draws rows in time-boxed batches through DrawLineDiagram, one day and one history group at
 * a time. After the last group a movable value label reads values off the series, zoom steps are
 * stacked for undo, and header and footer templates are filled with times and with minimum,
 * maximum and average values. SaveTo and ReadFrom persist layout and item lists as XML in one
 * fixed element order that both must keep.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Reflection;
using System.Windows.Forms;

using System.Xml;
using System.IO;

using Opc.Da;

using TordeVel;
using C1.Win.C1Chart;


namespace NorlaRel
{
	/// <summary>
	/// Shape whose state lives partly in its own fields (size, anchors, item lists, history read
	/// position) and partly in the wrapped C1Chart. Many public properties have no backing field
	/// and read or write the chart directly, so copying, saving and loading the shape all go
	/// through those chart values. The chart is a separate control that this class only positions
	/// and sizes; the shape itself draws nothing but an outline or its anchor handles.
	/// </summary>
	[TypeConverter(typeof(TordeVel.PropertiesDeluxeTypeConverter))]
	public class LineDia2His : IUMLtoXML
	{
		#region Public Data Members
		/// <summary>
		/// Number of anchors (ie 8)
		/// </summary>
		public const int NUM_USE_CASE_ANCHORS = 8;
		#endregion


		#region Public Events
		/// <summary>
		/// Each of the four mouse events is raised by the matching chart handler with the position
		/// shifted by the chart's Left and Top, so subscribers receive coordinates of the drawing
		/// surface rather than of the chart control; sender is still the chart.
		/// </summary>
		public delegate void MouseClick(object sender, MouseEventArgs e);
		public event MouseClick MouseClickEvent;

		public delegate void MouseMove(object sender, MouseEventArgs e);
		public event MouseMove MouseMoveEvent;

		public delegate void MouseDown(object sender, MouseEventArgs e);
		public event MouseDown MouseDownEvent;

		public delegate void MouseUp(object sender, MouseEventArgs e);
		public event MouseUp MouseUpEvent;
		#endregion

		#region Protected Data Members
		/// <summary>
		/// Indexed through LineDiaAnchorsToInt: 0 TopLeft, 1 TopMiddle, 2 TopRight, 3 CenterLeft, 4
		/// CenterRight, 5 BottomLeft, 6 BottomMiddle, 7 BottomRight. Index 0 is the reference point
		/// that is saved and loaded; the other seven are derived from it plus width and height by
		/// the size and location setters.
		/// </summary>
		protected Anchor[] anchors = new Anchor[NUM_USE_CASE_ANCHORS];			// Numbered array of anchors for the LineDiagram

		/// <summary>
		/// Size in surface units; the chart control gets these values rounded to whole pixels with
		/// Convert.ToInt32 whenever it is placed.
		/// </summary>
		protected float width;					// Width of the chart
		protected float height;					// Height of the chart
		/// <summary>
		/// Read by Paint, which draws the anchors only when set, and by CheckMouseCoord, which
		/// changes the cursor only when set.
		/// </summary>
		protected bool selected;				// Selected to show anchor points and bold borders

		/// <summary>
		/// Set true by HisDrawTimer_Tick once the last history group has been read; this class
		/// never sets it back to false, so a caller polling it must clear it through HisReadIsDone
		/// before a new read.
		/// </summary>
		protected bool m_HisReadIsDone;
		/// <summary>
		/// Maps a history group name, taken from the HISGROUP property of each item, to an
		/// ArrayList of the PIDs in that group. The timer reads one group per pass, in the table's
		/// key enumeration order.
		/// </summary>
		protected Hashtable m_HisGroups;

		/// <summary>
		/// Full requested range, kept while m_StartTime is advanced day by day, so that each
		/// further history group can restart from the beginning of the range.
		/// </summary>
		protected System.DateTime m_LastStartTime = System.DateTime.MinValue;
		protected System.DateTime m_LastEndTime = System.DateTime.MaxValue;
		#endregion

		#region Private Data Members
		/// <summary>
		/// Left-axis items, drawn in chart group 0. It starts with one default entry, so a fresh
		/// diagram gets one series.
		/// </summary>
		private HisLineItemparam[] m_Itemparam1 = new HisLineItemparam[1];
		/// <summary>
		/// Right-axis items, drawn in chart group 1; may be null, and the code reading it checks
		/// for that and treats null as no items.
		/// </summary>
		private HisLineItemparam[] m_Itemparam2;

		/// <summary>
		/// Created with the shape; Paint and the move and resize methods set its Left, Top, Width
		/// and Height, and the host is expected to show it as a control.
		/// </summary>
		private C1.Win.C1Chart.C1Chart m_Linechart = new C1.Win.C1Chart.C1Chart();

		/// <summary>
		/// Working range of the current read. MinValue in both means no history was requested,
		/// which SetBarChartParameter and CheckSpeckSpecialHeaderDisplay test for. ReadHisData
		/// moves m_StartTime to the next midnight after each day.
		/// </summary>
		private System.DateTime m_StartTime = System.DateTime.MinValue;
		private System.DateTime m_EndTime = System.DateTime.MinValue;
		/// <summary>
		/// Smallest OLE Automation date drawn so far in the current read; MaxValue lets the first
		/// point replace it. It becomes the first position of the value label.
		/// </summary>
		private double m_xMin = double.MaxValue;

		private ArrayList m_Dates = new ArrayList();

		/// <summary>
		/// Created by InitHistoryOutput. Each tick disables it before doing a batch and re-enables
		/// it only when more work remains, so the next batch is scheduled only after the previous
		/// one has returned.
		/// </summary>
		System.Windows.Forms.Timer HisDrawTimer;
		/// <summary>
		/// PID table handed to NICEUTILS.GetItemname to turn an item PID into the item name used
		/// both as series label and as OPC item name.
		/// </summary>
		private Hashtable m_PIDs;

		/// <summary>
		/// History group being read; it is both the subdirectory and the file name prefix of the
		/// per-day database files.
		/// </summary>
		private string m_HisGroupName;
		/// <summary>
		/// Values above 1 skip the pre-sizing of point arrays in ReadHisData and
		/// ReadReductionHisData.
		/// </summary>
		private short m_DiagramMode;

		/// <summary>
		/// Two lists of OPC item names. SetHisGroupsAndItems puts every named item in list 0 and
		/// leaves list 1 empty; both lists feed the reduction helper and the label padding of the
		/// value read-out.
		/// </summary>
		ArrayList[] m_SelectedItems;
		/// <summary>
		/// One reduction channel per selected item, sized and initialised in SetHisGroupsAndItems
		/// and passed by ref to HISUTIL.GetReductionDataTable.
		/// </summary>
		TordeVel.REDUCTIONCHANNEL[] m_rChannels;
		/// <summary>
		/// Rows of the day being drawn. m_RowCount is the index of the next row to draw, and a
		/// count of 0 makes the next read call load a new day table.
		/// </summary>
		System.Data.DataTable m_DT;
		/// <summary>
		/// Reduced table filled by HISUTIL.GetReductionDataTable through a ref argument; it is
		/// dropped whenever the reduced read moves on to a new day.
		/// </summary>
		System.Data.DataTable m_ReductionDT;
		private int m_RowCount;
		/// <summary>
		/// Per-series count of points written in group 0 and group 1. Each count is the next free
		/// index in that series' X and Y arrays; PointData.Length is kept at least one ahead of it
		/// by ReadHisData and DrawLineDiagram.
		/// </summary>
		int[] m_DataCount0;
		int[] m_DataCount1;
		/// <summary>
		/// Marks that the first table of the current read has been loaded; ReadHisData turns off X
		/// auto-scaling at that moment and the flag is cleared when the read ends.
		/// </summary>
		private bool m_bInitDone;
		/// <summary>
		/// Set once any row was handed to DrawLineDiagram. At the end of a read it chooses between
		/// switching X auto-scaling back on and showing the no-data message.
		/// </summary>
		private bool m_bDataDrawn;
		private REDUCTIONTIME m_TimeMode;
		/// <summary>
		/// One reduction mode per item, left items first and then right ones, filled by
		/// SetHisGroupsAndItems and indexed by series number in DrawLineDiagram.
		/// </summary>
		private REDUCTIONMODE[] m_ValMode;
		/// <summary>
		/// Chooses ReadReductionHisData instead of the raw read and turns on modifier filtering in
		/// DrawLineDiagram; saved as the Enable attribute of DataReduction.
		/// </summary>
		private bool m_bReductionMode;
		private PELRAVELResources m_Res;
		private MSICONFIGSTRUCT m_ConfigData;
		/// <summary>
		/// Guards InitContextMenu, so menu items and chart handlers are wired once although
		/// SetBarChartParameter calls it on every rebuild. Not to be confused with m_bInitDone,
		/// which belongs to the history read.
		/// </summary>
		private bool bInitDone;

		private ArrayList valueText = new ArrayList();
		private ArrayList chartData = new ArrayList();
		/// <summary>
		/// Stack of ZOOM snapshots pushed by LineChart_Transform; the newest entry is at the end
		/// and is the first one undone.
		/// </summary>
		private ArrayList ZoomData = new ArrayList();
		/// <summary>
		/// Time of the last value-label read-out, written by ValueLabelChangedHandler.
		/// </summary>
		private DateTime dtLineMoved = System.DateTime.Now;
		/// <summary>
		/// Culture name handed to DatabaseAccess; InitHistoryOutput replaces it with the caller's
		/// culture.
		/// </summary>
		private string m_CultureString = "de";
		/// <summary>
		/// Index into the keys of Hisgroups for the group being read; -1 means the timer has not
		/// yet chosen the first group.
		/// </summary>
		private int m_ActGroupNo = -1;
		/// <summary>
		/// Created with the shape, but only filled and attached to the chart by InitContextMenu.
		/// </summary>
		private ContextMenuStrip contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip();
		private ToolStripMenuItem Unzoom1MI = new System.Windows.Forms.ToolStripMenuItem();
		private ToolStripMenuItem UnzoomAllMI	= new System.Windows.Forms.ToolStripMenuItem();
		private ToolStripSeparator toolStripSeparator3	= new System.Windows.Forms.ToolStripSeparator();
		private	ToolStripMenuItem ResetLineMI = new System.Windows.Forms.ToolStripMenuItem();
		/// <summary>
		/// Passed by ref to HISUTIL.ExtractHisChannelFromDatarow from row to row, and set back to
		/// -1 whenever a new day table is loaded.
		/// </summary>
		private int m_PrevRefNo = -1;
		/// <summary>
		/// First non-empty footer and header texts, kept as templates. The special display methods
		/// expand placeholders from these copies and write the result into the chart, so the
		/// placeholders survive repeated expansion; once a template is saved, later texts no longer
		/// replace it.
		/// </summary>
		private string m_FooterSave = "";
		private string m_HeaderSave = "";
		#endregion

		#region Constructor
		/// <summary>
		/// Default constructor
		/// </summary>
		public LineDia2His()
		{
			// Anchors start at their defaults and width and height stay 0. Neither
			// SetBarChartParameter nor SetEvents runs here, so the chart is set up only when
			// InitParameters or ReadFrom is called.
			for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
			{
				anchors[i] = new Anchor();

			} // for
			
			// Initialize one search parameter
			m_Itemparam1[0] = new HisLineItemparam();
		}

		/// <summary>
		/// Constructor with a top left position and a width and a height
		/// </summary>
		/// <param name="inTL">Top Left</param>
		/// <param name="inW">Width</param>
		/// <param name="inH">Height</param>
		public LineDia2His(PointF inTL, float inW, float inH)
		{
			// The fields are set directly, not through Width and Height, because those setters lay
			// out anchors that don't exist yet in this constructor.
			this.width = inW;
			this.height = inH;

			// Set the top left anchor
			Anchor TopLeft = new Anchor(inTL);
			// Anchors are laid out clockwise by moving one point and storing a Clone at each step.
			// Example: TopLeft (10,20), width 100 and height 40 give TopMiddle (60,20), TopRight
			// (110,20), CenterRight (110,40), BottomRight (110,60), BottomMiddle (60,60),
			// BottomLeft (10,60) and CenterLeft (10,40).
			anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)] = TopLeft.Clone();

			// Calc the widths
			float halfWidth = width / 2;
			float halfHeight = height / 2;

			// Create list of anchors
			TopLeft.CenterX += halfWidth;	// Move it one-half across
			anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)] = TopLeft.Clone();

			TopLeft.CenterX += halfWidth;	// Move it a full width across
			anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)] = TopLeft.Clone();

			TopLeft.CenterY += halfHeight;	// Move it one-half down
			anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)] = TopLeft.Clone();

			TopLeft.CenterY += halfHeight;	// Move it a full width down
			anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)] = TopLeft.Clone();
			
			TopLeft.CenterX -= halfWidth;	// Move it one-half to the left
			anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)] = TopLeft.Clone();

			TopLeft.CenterX -= halfWidth;	// Move it a full width left
			anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)] = TopLeft.Clone();

			TopLeft.CenterY -= halfHeight;	// Move it one-half up
			anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)] = TopLeft.Clone();

			// Initialize one search parameter
			m_Itemparam1[0] = new HisLineItemparam();
			
			// Runs after the anchors exist, because SetBarChartParameter places the chart at
			// anchors[0] and sizes it from Width and Height.
			SetBarChartParameter();
			SetEvents();
		} // LineDia2His(inTL, inW, inH)

		/// <summary>
		/// Copy constructor.
		/// </summary>
		/// <param name="rhs">Line Dia to copy</param>
		public LineDia2His(LineDia2His rhs)
		{
			// Anchors and item parameters are cloned, so the copy can be moved or edited without
			// touching the source. Appearance values go through the properties, which write them
			// into the copy's own chart.
			for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
			{
				anchors[i] = rhs.anchors[i].Clone();

			} // for
			
			this.width = rhs.width;
			this.height = rhs.height;
			this.selected = rhs.selected;

			this.ChartColor = rhs.ChartColor;
			this.ChartFont = rhs.ChartFont;
			this.Border = rhs.Border;
			this.ForeColor = rhs.ForeColor;

			// The axis limits are copied before SetBarChartParameter runs at the end, which keeps
			// whatever limits the axes hold at that point.
			this.HighEU = rhs.HighEU;
			this.HighEU2 = rhs.HighEU2;
			this.LowEU = rhs.LowEU;
			this.LowEU2 = rhs.LowEU2;

			this.Y2AxisText = rhs.Y2AxisText;
			this.YAxisText = rhs.YAxisText;

			this.Footer = rhs.Footer;
			this.Header = rhs.Header;

			this.ForeColor = rhs.ForeColor;
			// The full requested range is copied, but not the working range or any drawn points,
			// so a copy shows no history until it gets its own InitHistoryOutput call.
			LastEndTime = rhs.LastEndTime;
			LastStartTime = rhs.LastStartTime;

			// Font, header and footer are also set on the chart directly, including their Compass
			// placement, which the properties above don't cover.
			this.LineChart.Font = rhs.LineChart.Font;
			this.LineChart.Footer.Compass = rhs.LineChart.Footer.Compass;
			this.LineChart.Footer.Text = rhs.LineChart.Footer.Text;
			this.LineChart.Header.Compass = rhs.LineChart.Header.Compass;
			this.LineChart.Header.Text = rhs.LineChart.Header.Text;

			// The left array keeps the source's length, so a source with no left items gives a
			// copy with no series in group 0.
			this.m_Itemparam1 = new HisLineItemparam[rhs.m_Itemparam1.Length];
			// A source without a right item array leaves m_Itemparam2 null in the copy.
			if (rhs.m_Itemparam2 != null)
				this.m_Itemparam2 = new HisLineItemparam[rhs.m_Itemparam2.Length];

			for (int i = 0; i < rhs.m_Itemparam1.Length; i++)
			{
				m_Itemparam1[i] = rhs.m_Itemparam1[i].Clone();
			} // for
			for (int i = 0; rhs.m_Itemparam2 != null && i < rhs.m_Itemparam2.Length; i++)
			{
				m_Itemparam2[i] = rhs.m_Itemparam2[i].Clone();
			} // for

			// Runs after the item arrays are copied, so the series lists are rebuilt from the
			// copy's own items.
			SetBarChartParameter();
			SetEvents();

		} // LineDia2His(rhs)


		/// <summary>
		/// Fills the chart's context menu with the two unzoom entries, a separator and the reset
		/// entry for the value label, and hooks the chart's Transform event, which records a zoom
		/// step. bInitDone keeps later calls from adding items and handlers a second time.
		/// </summary>
		void InitContextMenu()
		{
			if(!bInitDone)
			{
				// 
				this.contextMenuStrip1.SuspendLayout();
				// 
				// contextMenuStrip1
				// 
				this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
															this.Unzoom1MI,
															this.UnzoomAllMI,
															this.toolStripSeparator3,
															this.ResetLineMI
														});
				this.contextMenuStrip1.Name = "contextMenuStrip1";
				this.contextMenuStrip1.Size = new System.Drawing.Size(217, 126);
				// 
				// Unzoom1MI
				// 
				this.Unzoom1MI.Name = "Unzoom1MI";
				this.Unzoom1MI.Size = new System.Drawing.Size(216, 22);
				this.Unzoom1MI.Text = "Unzoom (ein Schritt zurück)";
				this.Unzoom1MI.Click += new System.EventHandler(this.Unzoom1MI_Click);
				// 
				// UnzoomAllMI
				// 
				this.UnzoomAllMI.Name = "UnzoomAllMI";
				this.UnzoomAllMI.Size = new System.Drawing.Size(216, 22);
				this.UnzoomAllMI.Text = "Unzoom All";
				this.UnzoomAllMI.Click += new System.EventHandler(this.UnzoomAllMI_Click);
				// 
				// toolStripSeparator3
				// 
				this.toolStripSeparator3.Name = "toolStripSeparator3";
				this.toolStripSeparator3.Size = new System.Drawing.Size(213, 6);
				// 
				// ResetLineMI
				// 
				this.ResetLineMI.Name = "ResetLineMI";
				this.ResetLineMI.Size = new System.Drawing.Size(216, 22);
				this.ResetLineMI.Text = "Reset Line";
				this.ResetLineMI.Click += new System.EventHandler(this.ResetLineMI_Click);

				// A ContextMenuStrip assigned to a control opens on a right click over that
				// control, here the chart.
				this.m_Linechart.ContextMenuStrip = this.contextMenuStrip1;
				// Transform is raised by the chart when its interaction changes the axis ranges;
				// LineChart_Transform answers it by pushing the old limits onto ZoomData.
				this.m_Linechart.Transform += new TransformEventHandler(this.LineChart_Transform);
				this.m_Linechart.MouseClick += new MouseEventHandler(this.LineChart_MouseClick);

				contextMenuStrip1.ResumeLayout(false);
				// Set only after all wiring is done, so a failure partway leaves the next call
				// free to try again.
				bInitDone = true;
			}
		}		
		/// <summary>
		/// Forwards the chart's click, down, move and up events to the shape's own events through
		/// the handlers in the Event Handling region.
		/// </summary>
		void SetEvents()
		{
			m_Linechart.MouseClick += new MouseEventHandler(this.m_Linechart_MouseClick);
			m_Linechart.MouseDown += new MouseEventHandler(this.m_Linechart_MouseDown);
			m_Linechart.MouseMove += new MouseEventHandler(this.m_Linechart_MouseMove);
			m_Linechart.MouseUp += new MouseEventHandler(this.m_Linechart_MouseUp);
		}
		/// <summary>
		/// Rebuilds the chart from the current state: clears both series lists, places the chart at
		/// anchors[0], configures interaction and axes, and adds one series per entry of ItemParam1
		/// (group 0, left Y axis) and ItemParam2 (group 1, right Y axis). Series index i matches
		/// item index i in its group, which m_ValMode, GetReducedValues and the footer rely on. Any
		/// drawn points are lost because the series are recreated.
		/// </summary>
		void SetBarChartParameter()
		{
			// Init series
			m_Linechart.ChartGroups.Group0.ChartData.SeriesList.Clear();
			m_Linechart.ChartGroups.Group1.ChartData.SeriesList.Clear();
			// Setting Hole to double.MaxValue makes that value the gap marker: DrawLineDiagram
			// writes it for bad points, GetReducedValues skips it and the value label prints it as
			// ????.
			m_Linechart.ChartGroups.Group0.ChartData.Hole = double.MaxValue;
			m_Linechart.ChartGroups.Group1.ChartData.Hole = double.MaxValue;

			// Convert.ToInt32 rounds to the nearest even integer on ties, so 10.5 becomes 10 and
			// 11.5 becomes 12.
			m_Linechart.Left = Convert.ToInt32(anchors[0].CenterX);
			m_Linechart.Top = Convert.ToInt32(anchors[0].CenterY);
			m_Linechart.Height = Convert.ToInt32(this.Height);
			m_Linechart.Width = Convert.ToInt32(this.Width);
			m_Linechart.BorderStyle = BorderStyle.FixedSingle;

			m_Linechart.Interaction.Enabled = true;
			m_Linechart.Interaction.IsDefault = false;
			// Remove the zooming with the mouse
			m_Linechart.Interaction.Actions[0].Axis = AxisFlagEnum.AxisX;
			// Giving an action no mouse button leaves it with nothing to trigger it from the
			// mouse.
			m_Linechart.Interaction.Actions[0].Modifier = Keys.None;
			m_Linechart.Interaction.Actions[0].MouseButton = MouseButtons.None;
			// Remove the panning through the chart
			m_Linechart.Interaction.Actions[1].Axis = AxisFlagEnum.AxisX;
			m_Linechart.Interaction.Actions[1].Modifier = Keys.None;
			m_Linechart.Interaction.Actions[1].MouseButton = MouseButtons.None;
			// Remove the overview
			m_Linechart.Interaction.Actions[2].Axis = AxisFlagEnum.AxisX;
			m_Linechart.Interaction.Actions[2].Modifier = Keys.None;
			m_Linechart.Interaction.Actions[2].MouseButton = MouseButtons.None;

			// The fourth action stays usable with Alt plus the left mouse button and acts on X and
			// Y together.
			m_Linechart.Interaction.Actions[3].Axis = AxisFlagEnum.AxisX | AxisFlagEnum.AxisY;
			m_Linechart.Interaction.Actions[3].Modifier = Keys.Alt;
			m_Linechart.Interaction.Actions[3].MouseButton = MouseButtons.Left;

			// The X axis carries OLE Automation dates from DateTime.ToOADate, shown as time and
			// long date. The limits 1 and 5 set here are replaced a few lines below.
			m_Linechart.ChartArea.AxisX.AnnoFormat = C1.Win.C1Chart.FormatEnum.ShortTimeLongDate;
			m_Linechart.ChartArea.AxisX.AutoMin = false;
			m_Linechart.ChartArea.AxisX.AutoMax = false;
			m_Linechart.ChartArea.AxisX.Max = 5;
			m_Linechart.ChartArea.AxisX.Min = 1;

			double xMin, xMax;
			// Without a requested range the X axis spans the next 60 minutes from now; once
			// neither m_StartTime nor m_EndTime is MinValue it spans exactly that range, e.g.
			// 08:00 to 20:00 of one day is a 0.5 wide axis in OA days.
			xMin = DateTime.Now.ToOADate();
			xMax = DateTime.Now.AddMinutes(60D).ToOADate();
			if (m_StartTime != DateTime.MinValue && m_EndTime != DateTime.MinValue)
			{
				xMin = m_StartTime.ToOADate();
				xMax = m_EndTime.ToOADate();
			}
			m_Linechart.ChartArea.AxisX.Max = xMax;
			m_Linechart.ChartArea.AxisX.Min = xMin;

			// Header and footer are visible only while they hold text, the same rule the Header
			// and Footer setters apply.
			m_Linechart.Header.Visible = (string.IsNullOrEmpty(m_Linechart.Header.Text) ? false : true);
			m_Linechart.Footer.Visible = (string.IsNullOrEmpty(m_Linechart.Footer.Text) ? false : true);
			m_Linechart.Legend.Visible = true;
			m_Linechart.Legend.Compass = CompassEnum.East;
			m_Linechart.ChartArea.AxisX.Visible = true;
			// LowEU and HighEU are the axis's own Min and Max, so this keeps the current left
			// limits; SetHisGroupsAndItems later sets them from item properties. With no left
			// items the left axis is hidden.
			if (m_Itemparam1 != null && m_Itemparam1.Length > 0)
			{
				m_Linechart.ChartArea.AxisY.AnnoMethod = AnnotationMethodEnum.Mixed;
				m_Linechart.ChartArea.AxisY.Min = LowEU;
				m_Linechart.ChartArea.AxisY.Max = HighEU;
				m_Linechart.ChartArea.AxisY.GridMajor.Pattern = C1.Win.C1Chart.LinePatternEnum.Dash;
				m_Linechart.ChartArea.AxisY.GridMajor.Visible = true;
				m_Linechart.ChartGroups.Group0.ChartType = Chart2DTypeEnum.XYPlot;
			}
			else
				m_Linechart.ChartArea.AxisY.Visible = false;

			// The right axis is shown only when ItemParam2 has entries, with limits kept from
			// LowEU2 and HighEU2 in the same way.
			if (m_Itemparam2 != null && m_Itemparam2.Length > 0)
			{
				m_Linechart.ChartArea.AxisY2.AnnoMethod = AnnotationMethodEnum.Mixed;
				m_Linechart.ChartArea.AxisY2.Min = LowEU2;
				m_Linechart.ChartArea.AxisY2.Max = HighEU2;
				m_Linechart.ChartArea.AxisY2.GridMajor.Pattern = C1.Win.C1Chart.LinePatternEnum.Dash;
				m_Linechart.ChartArea.AxisY2.GridMajor.Visible = true;
				m_Linechart.ChartArea.AxisY2.Visible = true;
				m_Linechart.ChartGroups.Group1.ChartType = Chart2DTypeEnum.XYPlot;
			}
			else
				m_Linechart.ChartArea.AxisY2.Visible = false;

			// A label is the name found for the PID when m_PIDs has entries, otherwise the stored
			// Itemname. For the left group an empty lookup result also falls back to Itemname.
			// DrawLineDiagram matches history channels to series by comparing names with these
			// labels exactly.
			for(int i=0; m_Itemparam1 != null && i < m_Itemparam1.Length; i++)
			{
				m_Linechart.ChartGroups.Group0.ChartData.SeriesList.AddNewSeries();
				if (m_PIDs != null && m_PIDs.Count > 0)
				{
					string szItem = NICEUTILS.GetItemname(m_Itemparam1[i].PID, m_PIDs);
					if (!string.IsNullOrEmpty(szItem))
						m_Linechart.ChartGroups.Group0.ChartData.SeriesList[i].Label = szItem;
					else
						m_Linechart.ChartGroups.Group0.ChartData.SeriesList[i].Label = m_Itemparam1[i].Itemname;
				}
				else
					m_Linechart.ChartGroups.Group0.ChartData.SeriesList[i].Label = m_Itemparam1[i].Itemname;

				// Series are drawn as lines in the item's colour with no symbols, which makes
				// OnlySymbolsused false for them unless changed elsewhere.
				m_Linechart.ChartGroups.Group0.ChartData.SeriesList[i].LineStyle.Color = m_Itemparam1[i].LineColor;
				m_Linechart.ChartGroups.Group0.ChartData.SeriesList[i].SymbolStyle.Shape = SymbolShapeEnum.None;
			}

			// For the right group the lookup result is used as label whenever m_PIDs has entries,
			// even when that result is empty.
			for(int i=0; m_Itemparam2 != null && i < m_Itemparam2.Length; i++)
			{
				m_Linechart.ChartGroups.Group1.ChartData.SeriesList.AddNewSeries();
				if (m_PIDs != null && m_PIDs.Count > 0)
				{
					string szItem = NICEUTILS.GetItemname(m_Itemparam2[i].PID, m_PIDs);
					m_Linechart.ChartGroups.Group1.ChartData.SeriesList[i].Label = szItem;
				}
				else
					m_Linechart.ChartGroups.Group1.ChartData.SeriesList[i].Label = m_Itemparam2[i].Itemname;

				m_Linechart.ChartGroups.Group1.ChartData.SeriesList[i].LineStyle.Color = m_Itemparam2[i].LineColor;
				m_Linechart.ChartGroups.Group1.ChartData.SeriesList[i].SymbolStyle.Shape = SymbolShapeEnum.None;
			}

			// Runs on every rebuild but does its work only on the first call.
			InitContextMenu();
			
			// Turn visibility on
			m_Linechart.Visible = true;

		} // SetBarChartParameter

		#endregion Constructor

		#region Event Handling
		private void m_Linechart_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(MouseUpEvent != null)
			{
				// Example: a button release at (5,7) over a chart placed at Left 100 and Top 50 is
				// forwarded as (105,57); button, clicks and wheel delta pass through unchanged.
				MouseEventArgs mouseE = new MouseEventArgs(
					e.Button,
					e.Clicks,
					e.X + m_Linechart.Left,
					e.Y + m_Linechart.Top,
					e.Delta);
				MouseUpEvent(sender, mouseE);
			}
		} // m_Linechart_MouseUp


		private void m_Linechart_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(MouseMoveEvent != null)
			{
				MouseEventArgs mouseE = new MouseEventArgs(
					e.Button,
					e.Clicks,
					e.X + m_Linechart.Left,
					e.Y + m_Linechart.Top,
					e.Delta);
				MouseMoveEvent(sender, mouseE);
			}
		} // m_Linechart_MouseMove


		private void m_Linechart_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(MouseDownEvent != null)
			{
				MouseEventArgs mouseE = new MouseEventArgs(
					e.Button,
					e.Clicks,
					e.X + m_Linechart.Left,
					e.Y + m_Linechart.Top,
					e.Delta);
				MouseDownEvent(sender, mouseE);
			}
		} // m_Linechart_MouseDown


		private void m_Linechart_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if(MouseClickEvent != null)
			{
				MouseEventArgs mouseE = new MouseEventArgs(
					e.Button,
					e.Clicks,
					e.X + m_Linechart.Left,
					e.Y + m_Linechart.Top,
					e.Delta);
				MouseClickEvent(sender, mouseE);
			}
		} // m_Linechart_MouseClick

		#endregion Event Handling

		#region Painting
		/// <summary>
		/// Clone a lineDia
		/// </summary>
		/// <returns>Cloned version of this</returns>
		public LineDia2His Clone()
		{
			// Goes through the copy constructor, so the clone has its own chart control and its
			// own anchors and item parameters.
			return new LineDia2His(this);
		} // Clone

		/// <summary>
		/// Draws only the shape's decorations. Outline mode draws a dashed blue rectangle two
		/// pixels wide; Standard mode moves and resizes the chart control to the top left anchor
		/// plus scroll offset and draws the anchors when selected. Other modes draw nothing.
		/// </summary>
		public virtual void Paint(System.Drawing.Graphics g, 
			System.Drawing.Rectangle clipRectangle, System.Drawing.Size scrollOffset,
			int MAX_DRAW_WIDTH, int MAX_DRAW_HEIGHT, PaintMode pm
			)
		{
			// Check for early out of doing the painting
			if (clipRectangle.Top + scrollOffset.Width >= MAX_DRAW_WIDTH &&
				clipRectangle.Left + scrollOffset.Height >= MAX_DRAW_HEIGHT)
				return;

			// Anchors are stored unscrolled; the offset is added for drawing, e.g. TopLeft (10,20)
			// with a scroll offset of (-5,0) puts the chart control at Left 5, Top 20.
			float x = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX + scrollOffset.Width;
			float y = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY + scrollOffset.Height;

			switch(pm)
			{
				case PaintMode.Outline:
				{
					Pen myPen = new Pen(Color.Blue, 2);
					// A dash pattern of 5 and 2 means five pen widths drawn and two left blank,
					// repeating.
					myPen.DashPattern = new float[] {5, 2};
					g.DrawRectangle(myPen, x, y, width, height);
				}
					break;

				case PaintMode.Standard:
				{
					// The chart control is re-placed on every standard paint, which brings it back
					// in line with anchors[0] after moves and resizes.
					m_Linechart.Left = Convert.ToInt32(x);
					m_Linechart.Top = Convert.ToInt32(y);
					m_Linechart.Height = Convert.ToInt32(height);
					m_Linechart.Width = Convert.ToInt32(width);
					m_Linechart.Visible = true;

					// If marked as 'selected' then draw the anchors
					if (selected)
						for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
							anchors[i].Paint(g, clipRectangle, scrollOffset, MAX_DRAW_WIDTH, MAX_DRAW_HEIGHT, pm);
				}
					break;
			} // switch pm

		} // Paint
		#endregion Painting
		
		#region Spatial
		/// <summary>
		/// Determine if the given point is within the bounds of this LineDiagram.
		/// </summary>
		/// <param name="cp">Place where mouse currently is</param>
		/// <param name="scrollOffset">Scrolling offset to display the CRT</param>
		/// <returns>true if cp is within the bounds of this</returns>
		public bool Clicked(PointF cp, Size scrollOffset)
		{
			// The bounds include their edges: with TopLeft (10,20), width 100, height 40 and no
			// scroll, the point (110,60) is a hit and (110.5,60) is not.
			RectangleF bounds = new RectangleF(anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].Center + scrollOffset, new SizeF(width, height));
			return (cp.X >= bounds.Left && cp.X <= bounds.Left + bounds.Width &&
				cp.Y >= bounds.Top && cp.Y <= bounds.Top + bounds.Height);

		} // Clicked

		/// <summary>
		/// Determine if the anchor was clicked
		/// </summary>
		/// <param name="cp">Place where mouse currently is</param>
		/// <param name="scrollOffset">Scrolling offset to display the CRT</param>
		/// <returns>true if cp is within the bounds of the anchor</returns>
		public bool ClickedAnchor(PointF cp, Size scrollOffset)
		{
			// Pass on to Anchor code
			for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
				if (anchors[i].Clicked(cp, scrollOffset) == true)
					return true;

			return false;
		} // ClickedAnchor

		/// <summary>
		/// Determine if the anchors were clicked
		/// </summary>
		/// <param name="cp">Place where mouse currently is</param>
		/// <param name="scrollOffset">Scrolling offset to display the browser</param>
		/// <returns>Which anchor was clicked or LineDiaAnchor.Inside if pointer is inside of diagram</returns>
		public LineDiaAnchors AnchorClicked(PointF cp, Size scrollOffset)
		{
			// Pass on to Anchor code
			for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
				if (anchors[i].Clicked(cp, scrollOffset) == true)
					return IntToLineDiaAnchors(i);

			// Handles are tested before the body, so a point on a corner handle returns that
			// handle rather than Inside. The body test takes X from BottomLeft and BottomRight and
			// Y from TopLeft and BottomLeft, so it relies on the anchors forming the rectangle the
			// setters maintain.
			if (cp.X >= anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterX + scrollOffset.Width &&
				cp.X <= anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterX + scrollOffset.Width &&
				cp.Y >= anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY + scrollOffset.Height &&
				cp.Y <= anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterY + scrollOffset.Height)
				return LineDiaAnchors.Inside;

			// Neither on a handle nor inside the rectangle.
			return LineDiaAnchors.None;
		} // AnchorClicked

		/// <summary>
		/// For cursor display, check to see the various points at which to change
		/// the cursor when mouse is moving around
		/// </summary>
		/// <param name="cp">Place where mouse currently is</param>
		/// <param name="scrollOffset">Scrolling offset to display the CRT</param>
		/// <param name="Current">The current cursor in place, if unchanged then return it</param>
		/// <returns>Correctly display the cursor based upon mouse coordinates on the diagram</returns>
		public System.Windows.Forms.Cursor CheckMouseCoord(PointF cp, Size scrollOffset, System.Windows.Forms.Cursor Current)
		{
			// An unselected diagram keeps the caller's cursor, matching Paint, which draws no
			// handles for it.
			if (selected == false)
				return Current;

			// Corner handles get diagonal cursors along the resize direction, BottomLeft and
			// TopRight NESW, TopLeft and BottomRight NWSE, while middle handles get straight ones;
			// ChangeSize returns the same mapping.
			if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].Clicked(cp, scrollOffset) == true)
				return Cursors.SizeNESW;
			if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].Clicked(cp, scrollOffset) == true)
				return Cursors.SizeNS;
			if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].Clicked(cp, scrollOffset) == true)
				return Cursors.SizeNWSE;
			if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].Clicked(cp, scrollOffset) == true)
				return Cursors.SizeWE;
			if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].Clicked(cp, scrollOffset) == true)
				return Cursors.SizeWE;
			if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].Clicked(cp, scrollOffset) == true)
				return Cursors.SizeNWSE;
			if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].Clicked(cp, scrollOffset) == true)
				return Cursors.SizeNS;
			if (anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].Clicked(cp, scrollOffset) == true)
				return Cursors.SizeNESW;

			// Inside the body the move cursor is shown, outside it the current cursor is kept.
			if (cp.X >= anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterX + scrollOffset.Width &&
				cp.X <= anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterX + scrollOffset.Width &&
				cp.Y >= anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY + scrollOffset.Height &&
				cp.Y <= anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterY + scrollOffset.Height)
				return Cursors.SizeAll;
			else
				return Current;
		} // CheckMouseCoord
		#endregion Spatial

		#region Resizing, moving length
		/// <summary>
		/// Move the diagram to a new location
		/// </summary>
		/// <param name="prevMousePoint">Previous mouse coords</param>
		/// <param name="newMousePoint">New mouse coords</param>
		/// <param name="scrollOffset">Dims of displayed CRT</param>
		/// <returns>The area to be redrawn</returns>
		public Rectangle ChangePosition(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset)
		{
			// The redraw area is the union of the old and new chart bounds, each widened by 6
			// pixels on every side. Example: a 100 by 40 chart at (10,20) moved by (5,0) has old
			// box (4,14)-(116,66) and new box (9,14)-(121,66), so x 4, y 14, width 117 and height
			// 52 are returned.
			int minX = m_Linechart.Left - 6;
			int minY = m_Linechart.Top - 6;
			int maxX = m_Linechart.Left + m_Linechart.Width + 6;
			int maxY = m_Linechart.Top + m_Linechart.Height + 6;
			/*
			** Find the top-left point and calculate
			** how far the mouse has moved so that all
			** other anchors can also be moved the same distance.
			*/
			float deltaX = newMousePoint.X - prevMousePoint.X;
			float deltaY = newMousePoint.Y - prevMousePoint.Y;

			// The chart moves by the rounded delta and the anchors by the exact one; Paint in
			// Standard mode places the chart from anchors[0] again.
			m_Linechart.Left += Convert.ToInt32(deltaX);
			m_Linechart.Top += Convert.ToInt32(deltaY);

			for (int i = 0; i < NUM_USE_CASE_ANCHORS; i++)
			{
				anchors[i].CenterX += deltaX;
				anchors[i].CenterY += deltaY;
			} // for

			minX = Math.Min(minX, m_Linechart.Left - 6);
			minY = Math.Min(minY, m_Linechart.Top - 6);
			maxX = Math.Max(maxX, m_Linechart.Left + m_Linechart.Width + 6);
			maxY = Math.Max(maxY, m_Linechart.Top + m_Linechart.Height + 6);
			Rectangle rc = new Rectangle(minX, minY, maxX - minX, maxY - minY);
			return rc;
		} // ChangePosition

		/// <summary>
		/// Change the size of the rectangle by moving the position of the mouse.
		/// Take into the account the clipping rectangle, ie the space displayed
		/// on the screen so only Repaint that.
		/// </summary>
		/// <param name="prevMousePoint">Preveous position of the mouse</param>
		/// <param name="newMousePoint">New position of the mouse</param>
		/// <param name="scrollOffset">Size of the clipping rectangle</param>
		/// <param name="selectedAnchor">Anchors of the rectangle</param>
		/// <param name="rc">The total size to redraw, used for performance and not to refresh the whole CRT</param>
		public System.Windows.Forms.Cursor ChangeSize(PointF prevMousePoint, PointF newMousePoint, Size scrollOffset,
			LineDiaAnchors selectedAnchor, ref Rectangle rc)
		{
			// Find the difference between the previous and the new position
			float diffX = newMousePoint.X - prevMousePoint.X;
			// The difference is computed again inside each case with its sign chosen so that
			// dragging a handle away from the diagram grows it.
			float diffY = newMousePoint.Y - prevMousePoint.Y;

			float newH = 0;
			float newW = 0;
			float newX = 0;
			float newY = 0;
			Cursor retCursor = Cursors.Default;

			int minX = m_Linechart.Left - 6;
			int minY = m_Linechart.Top - 6;
			int maxX = m_Linechart.Left + m_Linechart.Width + 6;
			int maxY = m_Linechart.Top + m_Linechart.Height + 6;
			// rc starts as the current bounds, so it is valid even when no resize happens.
			rc = new Rectangle(minX, minY, maxX - minX, maxY - minY);

			// In all cases, change the height (or width) of the diagram and 
			// the new position to be the top left of the diagram so that the
			// diagram "grows" from the correct anchor
			switch (selectedAnchor)
			{
				case LineDiaAnchors.TopLeft:
				{
					// Example for TopLeft: dragging from (50,50) to (40,45) gives diffX 10 and
					// diffY 5, so a 100 by 40 diagram becomes 110 by 45 and its top left moves to
					// the new mouse point minus the scroll offset.
					diffX = prevMousePoint.X - newMousePoint.X;
					diffY = prevMousePoint.Y - newMousePoint.Y;
					newH = height + diffY;
					newW = width + diffX;

					newX = newMousePoint.X - scrollOffset.Width;
					newY = newMousePoint.Y - scrollOffset.Height;
					retCursor = Cursors.SizeNWSE;
				}
				break;

				case LineDiaAnchors.TopMiddle:
				{
					// Only the height changes; X stays at the current top left and Y follows the
					// mouse.
					diffY = prevMousePoint.Y - newMousePoint.Y;
					newH = height + diffY;
					newW = width;

					newX = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
					newY = newMousePoint.Y - scrollOffset.Height;
					retCursor = Cursors.SizeNS;
				}
				break;

				case LineDiaAnchors.TopRight:
				{
					// Right edge grows with a move to the right, top edge with a move upward, and
					// only the top left Y follows the mouse.
					diffX = newMousePoint.X - prevMousePoint.X;
					diffY = prevMousePoint.Y - newMousePoint.Y;					
					newH = height + diffY;
					newW = width + diffX;

					newX = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
					newY = newMousePoint.Y - scrollOffset.Height;
					retCursor = Cursors.SizeNESW;
				}
				break;

				case LineDiaAnchors.CenterLeft:
				{
					// Only the width changes; X follows the mouse and Y stays.
					diffX = prevMousePoint.X - newMousePoint.X;
					newH = height;
					newW = width + diffX;

					newX = newMousePoint.X - scrollOffset.Width;
					newY = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;
					retCursor = Cursors.SizeWE;
				}
				break;

				case LineDiaAnchors.BottomLeft:
				{
					// Left edge grows with a move to the left and bottom edge with a move
					// downward, so only the top left X follows the mouse.
					diffX = prevMousePoint.X - newMousePoint.X;
					diffY = newMousePoint.Y - prevMousePoint.Y;					
					newH = height + diffY;
					newW = width + diffX;

					newX = newMousePoint.X - scrollOffset.Width;
					newY = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;
					retCursor = Cursors.SizeNESW;
				}
				break;

				case LineDiaAnchors.BottomMiddle:
				{
					// Bottom and right handles leave the top left where it is and change only the
					// size.
					diffY = newMousePoint.Y - prevMousePoint.Y;					
					newH = height + diffY;
					newW = width;

					newX = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
					newY = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;
					retCursor = Cursors.SizeNS;
				}
				break;

				case LineDiaAnchors.BottomRight:
				{
					diffX = newMousePoint.X - prevMousePoint.X;
					diffY = newMousePoint.Y - prevMousePoint.Y;
					newH = height + diffY;
					newW = width + diffX;

					newX = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
					newY = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;
					retCursor = Cursors.SizeNWSE;
				}
				break;

				case LineDiaAnchors.CenterRight:
				{
					diffX = newMousePoint.X - prevMousePoint.X;
					newH = height;
					newW = width + diffX;
					
					// This one does not need to move the top left
					newX = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
					newY = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;
					retCursor = Cursors.SizeWE;
				}
				break;

				// Inside and None resize nothing; rc keeps the current bounds and the default
				// cursor is returned.
				default:
					return retCursor;
			} // switch pAnchor

			// The fields are written directly rather than through Width and Height, because all
			// eight anchors are rebuilt below from the new top left.
			this.width = newW;
			this.height = newH;
			PointF newPnt = new PointF(newX, newY);
			m_Linechart.Left = Convert.ToInt32(newX);
			m_Linechart.Top = Convert.ToInt32(newY);
			m_Linechart.Width = Convert.ToInt32(newW);
			m_Linechart.Height = Convert.ToInt32(newH);

			// Reset the anchors
			Anchor aa = new Anchor(newPnt);
			// Same clockwise layout as the sizing constructor, starting from the new top left.
			anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)] = aa.Clone();

			float halfWidth = width / 2;
			float halfHeight = height / 2;
			aa.CenterX += halfWidth;
			anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)] = aa.Clone();

			aa.CenterX += halfWidth;
			anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)] = aa.Clone();

			aa.CenterY += halfHeight;
			anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)] = aa.Clone();

			aa.CenterY += halfHeight;
			anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)] = aa.Clone();

			aa.CenterX -= halfWidth;
			anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)] = aa.Clone();

			aa.CenterX -= halfWidth;
			anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)] = aa.Clone();

			aa.CenterY -= halfHeight;
			anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)] = aa.Clone();

			// Union of the old and new bounds with the same 6 pixel margin as in ChangePosition,
			// so both the vacated and the newly covered area get repainted.
			minX = Math.Min(minX, m_Linechart.Left - 6);
			minY = Math.Min(minY, m_Linechart.Top - 6);
			maxX = Math.Max(maxX, m_Linechart.Left + m_Linechart.Width + 6);
			maxY = Math.Max(maxY, m_Linechart.Top + m_Linechart.Height + 6);
			rc = new Rectangle(minX, minY, maxX - minX, maxY - minY);
			return retCursor;
		} // ChangeSize
		#endregion Resizing, moving length

		#region Generic Properties
		/// <summary>
		/// Writes one LineDia2His element with appearance attributes, then the children
		/// LineDiaItemsLeft, LineDiaItemsRight, DataReduction and TopLeft in that order, which is
		/// the order ReadFrom reads them. Item children are named Line1, Line2 and so on by
		/// position. szStartElementName is passed only to the TopLeft anchor.
		/// </summary>
		public virtual void SaveTo(XmlTextWriter x, string szStartElementName)
		{
			int Fontstyle = (int)m_Linechart.Font.Style;
			x.WriteStartElement("LineDia2His");
			x.WriteAttributeString("Width", UTILS.ValueToString(this.width));
			x.WriteAttributeString("Height", UTILS.ValueToString(this.height));
			// Colours are stored as signed ARGB integers, so opaque white is written as -1;
			// ReadFrom turns them back with Color.FromArgb.
			x.WriteAttributeString("ChartColor", ChartColor.ToArgb().ToString());
			// The border is stored as the integer value of the BorderStyle enum.
			x.WriteAttributeString("Bordered", UTILS.ValueToString((int)Border));
			x.WriteAttributeString("TxtColor", ForeColor.ToArgb().ToString());
			x.WriteAttributeString("Fontname", m_Linechart.Font.Name);
			x.WriteAttributeString("Fontsize", UTILS.ValueToString(m_Linechart.Font.Size));
			x.WriteAttributeString("Fontstyle", UTILS.ValueToString(Fontstyle));
			x.WriteAttributeString("Header", Header);
			x.WriteAttributeString("Footer", Footer);
			x.WriteAttributeString("ScaleLeft", this.YAxisText);
			x.WriteAttributeString("ScaleRight", this.Y2AxisText);

			// Items
			x.WriteStartElement("LineDiaItemsLeft");
			// A null array is written as 0 items, which ReadFrom loads as an empty array rather
			// than null.
			x.WriteAttributeString("NoOfItems", this.m_Itemparam1 != null ? this.m_Itemparam1.Length.ToString() : "0");
			if (this.m_Itemparam1 != null && this.m_Itemparam1.Length > 0)
			{
				for (int i=0; i < this.m_Itemparam1.Length; i++)
				{
					this.m_Itemparam1[i].SaveTo(x, "Line" + (i+1).ToString());
				} // for
			}
			x.WriteEndElement(); // LineDiaItemsLeft
			x.Flush();

			x.WriteStartElement("LineDiaItemsRight");
			x.WriteAttributeString("NoOfItems", this.m_Itemparam2 != null ? this.m_Itemparam2.Length.ToString() : "0");
			if (this.m_Itemparam2 != null && this.m_Itemparam2.Length > 0)
			{
				for (int i=0; i < this.m_Itemparam2.Length; i++)
				{
					this.m_Itemparam2[i].SaveTo(x, "Line" + (i+1).ToString());
				} // for
			}
			x.WriteEndElement(); // LineDiaItemsRight

			// Data reduction
			// ==============
			x.WriteStartElement("DataReduction");
			// bool.ToString writes True or False and the enum writes its member name, which are
			// the forms bool.Parse and Enum.Parse accept on reading.
			x.WriteAttributeString("Enable", m_bReductionMode.ToString());
			x.WriteAttributeString("Time", m_TimeMode.ToString());
			x.WriteEndElement();
			x.Flush();
			// ==============

			x.WriteStartElement("TopLeft");
			// Only anchors[0] is stored; the other seven are rebuilt from it by the Width and
			// Height setters when the diagram is loaded.
			this.anchors[0].SaveTo(x, szStartElementName);
			x.WriteEndElement(); // TopLeft

			x.WriteEndElement(); // LineDiagram
			x.Flush();
		} // SaveTo


		/// <summary>
		/// Public way to build the chart and hook mouse forwarding for a diagram made by the
		/// default constructor after its properties were set.
		/// </summary>
		public void InitParameters()
		{
			SetBarChartParameter();
			SetEvents();
		} // InitParameters

		/// <summary>
		/// Reads the element written by SaveTo, expecting the reader to sit on the LineDia2His
		/// start element. Attributes may come in any order, but the children are read in a fixed
		/// sequence with single Read calls, so the layout must match SaveTo. Width and Height are
		/// applied last, after anchors[0] is loaded, so the setters lay the anchors out from the
		/// loaded top left.
		/// </summary>
		public virtual void ReadFrom(XmlTextReader x, string szStartElementName)
		{
			float tw = 0;
			float th = 0;
			string fontname = null;
			// If Fontname is present but the size or style attributes are missing, size 10 and
			// regular style are used; without Fontname the chart keeps its font.
			float fontsize = 10;
			int Fontstyle = 0;
			int NoOfLeftItems = 0;
			int NoOfRightItems = 0;

			while (x.MoveToNextAttribute())
			{
				switch (x.Name)
				{
					case "Width":
						tw = UTILS.ParseForFloat(x.Value);
						break;
					case "Height":
						th = UTILS.ParseForFloat(x.Value);
						break;
					case "ChartColor":
						// Colours are applied at once to the chart through the properties, before
						// the rest of the element is read.
						ChartColor = Color.FromArgb(UTILS.ParseForInt(x.Value));
						break;
					case "Bordered":
						Border = (BorderStyle)UTILS.ParseForInt(x.Value);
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
						Fontstyle = UTILS.ParseForInt(x.Value);
						break;
					case "Header":
						Header = x.Value;
						break;
					case "Footer":
						Footer = x.Value;
						break;
					case "ScaleLeft":
						YAxisText = x.Value;
						break;
					case "ScaleRight":
						Y2AxisText = x.Value;
						break;
				}
			}
			if (fontname != null)
				m_Linechart.Font = new Font(fontname, fontsize, (FontStyle)Fontstyle);

			// Read the Left items
			// ===================
			x.Read();
			if ((x.NodeType == XmlNodeType.Element) && (x.Name == "LineDiaItemsLeft"))
			{
				x.MoveToNextAttribute();
				if (x.Name == "NoOfItems")
				{
					// int.Parse throws on a non-numeric count and nothing here catches it, so the
					// exception reaches the caller. A missing NoOfItems attribute leaves the count
					// at 0.
					NoOfLeftItems = int.Parse(x.Value);
				}
				
				m_Itemparam1 = new HisLineItemparam[NoOfLeftItems];
				for (int i=0; i < NoOfLeftItems; i++)
				{
					string toRead = "Line" + (i+1).ToString();
					x.Read();
					// Every slot gets a fresh item even if the next element isn't the expected
					// Line name, so the array has no null entries.
					m_Itemparam1[i] = new HisLineItemparam();
					if ((x.NodeType == XmlNodeType.Element) && (x.Name == toRead))
						m_Itemparam1[i].ReadFrom(x, toRead);
				} // for
			}
			// Moves past the last item; when that lands on an end element, one more Read moves on
			// to the next sibling.
			x.Read();
			if (x.NodeType == XmlNodeType.EndElement)
				x.Read();
			// ===================

			// Read the Right items
			// ====================
			if ((x.NodeType == XmlNodeType.Element) && (x.Name == "LineDiaItemsRight"))
			{
				x.MoveToNextAttribute();
				if (x.Name == "NoOfItems")
				{
					// Same count rule as for the left list.
					NoOfRightItems = int.Parse(x.Value);
				}
				
				m_Itemparam2 = new HisLineItemparam[NoOfRightItems];
				for (int i=0; i < NoOfRightItems; i++)
				{
					string toRead = "Line" + (i+1).ToString();
					x.Read();
					m_Itemparam2[i] = new HisLineItemparam();
					if ((x.NodeType == XmlNodeType.Element) && (x.Name == toRead))
						m_Itemparam2[i].ReadFrom(x, toRead);
				} // for
			}
			x.Read();
			if (x.NodeType == XmlNodeType.EndElement)
				x.Read();
			// ====================

			// Read the DataReduction
			// ======================
			if ((x.NodeType == XmlNodeType.Element) && (x.Name == "DataReduction"))
			{
				while (x.MoveToNextAttribute())
				{
					switch (x.Name)
					{
						case "Enable":
							// bool.Parse accepts True or False in any letter case and throws on
							// anything else; Enum.Parse throws on an unknown REDUCTIONTIME name.
							m_bReductionMode = bool.Parse(x.Value);
							break;
						case "Time":
							m_TimeMode = (REDUCTIONTIME)Enum.Parse(typeof(REDUCTIONTIME), x.Value);
							break;
					}
				}
                    
				x.Read();
				if (x.NodeType == XmlNodeType.EndElement)
					x.Read();
			}
			// ======================

			if (x.NodeType != XmlNodeType.Element && x.Name != "TopLeft")
				x.Read();
			// Without a TopLeft element anchors[0] keeps its current position.
			if ((x.NodeType == XmlNodeType.Element) && (x.Name == "TopLeft"))
			{
				x.Read(); // Read in the position
				anchors[0].ReadFrom(x, szStartElementName);
			}
			// Skips nodes up to the next end element, which ends reading of this diagram's
			// content.
			while (x.NodeType != XmlNodeType.EndElement)
			{
				x.Read();
			}

			// Do setting here
			Width = tw;
			Height = th;
			// The chart is rebuilt after Width and Height are applied, so it takes the loaded size
			// and the loaded anchor position.
			SetBarChartParameter();
			SetEvents();

		} // ReadFrom

		/// <summary>
		/// Moves and sizes the chart control from anchors[0] and the size fields, rounding to whole
		/// pixels.
		/// </summary>
		public void SetToNewSizeAndPosition()
		{
			m_Linechart.Left = Convert.ToInt32(anchors[0].CenterX);
			m_Linechart.Top = Convert.ToInt32(anchors[0].CenterY);
			m_Linechart.Height = Convert.ToInt32(this.Height);
			m_Linechart.Width = Convert.ToInt32(this.Width);
		} // SetToNewSizeAndPosition

		/// <summary>
		/// Rebuilds the series when a property grid edit touched a single ITEMANDPID, an item list,
		/// or any member of a HisLineItemparam; other edits such as colours and fonts already
		/// reached the chart through their setters. Every exception is swallowed, including the one
		/// raised when the changed item has no parent.
		/// </summary>
		public void PropertyChanged(PropertyValueChangedEventArgs e)
		{
			try
			{
				if (e.ChangedItem.Value != null && e.ChangedItem.Value.GetType() == typeof(ITEMANDPID))
					SetBarChartParameter();
				else if (e.ChangedItem.Parent.Value != null && e.ChangedItem.Parent.Value.GetType() == typeof(HisLineItemparam))
					SetBarChartParameter();
				else if (e.ChangedItem.Value != null && e.ChangedItem.Value.GetType() == typeof(ITEMANDPID[]))
					SetBarChartParameter();
				else if (e.ChangedItem.Value != null && e.ChangedItem.Value.GetType() == typeof(HisLineItemparam[]))
					SetBarChartParameter();
			}
			catch
			{
			}
		} // PropertyChanged

		/// <summary>
		/// Inside, None and any unlisted value map to -1, which is outside the anchors array;
		/// callers must not index anchors with it.
		/// </summary>
		public static int LineDiaAnchorsToInt(LineDiaAnchors anchor)
		{
			switch (anchor)
			{
				case LineDiaAnchors.TopLeft:
					return 0;
				case LineDiaAnchors.TopMiddle:
					return 1;
				case LineDiaAnchors.TopRight:
					return 2;
				case LineDiaAnchors.CenterLeft:
					return 3;
				case LineDiaAnchors.CenterRight:
					return 4;
				case LineDiaAnchors.BottomLeft:
					return 5;
				case LineDiaAnchors.BottomMiddle:
					return 6;
				case LineDiaAnchors.BottomRight:
					return 7;
				case LineDiaAnchors.None:
				default:
					return -1;
			}
		} // LineDiaAnchorsToInt

		/// <summary>
		/// Inverse of LineDiaAnchorsToInt for 0 to 7; any other index gives None.
		/// </summary>
		public static LineDiaAnchors IntToLineDiaAnchors(int index)
		{
			switch (index)
			{
				case 0:
					return LineDiaAnchors.TopLeft;
				case 1:
					return LineDiaAnchors.TopMiddle;
				case 2:
					return LineDiaAnchors.TopRight;
				case 3:
					return LineDiaAnchors.CenterLeft;
				case 4:
					return LineDiaAnchors.CenterRight;
				case 5:
					return LineDiaAnchors.BottomLeft;
				case 6:
					return LineDiaAnchors.BottomMiddle;
				case 7:
					return LineDiaAnchors.BottomRight;
				default:
					return LineDiaAnchors.None;
			}
		} // IntToLineDiaAnchors

		/// <summary>
		/// Reads and stores copies made with Clone, so changing a returned anchor leaves the
		/// diagram as it is. None reads as null and is ignored on set. Setting one anchor doesn't
		/// move the other seven.
		/// </summary>
		public Anchor this[LineDiaAnchors anchor]
		{
			get
			{
				if (anchor == LineDiaAnchors.None)
					return null;
				return anchors[LineDiaAnchorsToInt(anchor)].Clone();
			}
			set
			{
				if (anchor != LineDiaAnchors.None)
					anchors[LineDiaAnchorsToInt(anchor)] = value.Clone();
			}
		}
		#endregion Generic Properties

		#region Line Properties
		/// <summary>
		/// The appearance properties below keep no field of their own; they read and write the
		/// chart, which is why the copy constructor and SaveTo read them back from it.
		/// </summary>
		[GlobalizedPropertyAttribute("BAR_PROPERTIES",
			 "BACKGROUNDCOLORPROP", "BACKGROUNDCOLORPROPDESCR"), PropertyOrderAttribute(0)]
		public System.Drawing.Color ChartColor
		{
			get{ return m_Linechart.BackColor; }
			set{ m_Linechart.BackColor = value; }
		}

		[GlobalizedPropertyAttribute("BAR_PROPERTIES",
			 "BORDERSTYLEROP", "BORDERSTYLEROPDESCR"), PropertyOrderAttribute(1)]
		public System.Windows.Forms.BorderStyle Border
		{
			get{ return m_Linechart.BorderStyle; }
			set{ m_Linechart.BorderStyle = value; }
		}

		[GlobalizedPropertyAttribute("BAR_PROPERTIES",
			 "FONTPROP", "FONTPROPDESCR"), PropertyOrderAttribute(2)]
		public System.Drawing.Font ChartFont
		{
			get{ return m_Linechart.Font; }
			set{ m_Linechart.Font = value; }
		}

		[GlobalizedPropertyAttribute("BAR_PROPERTIES", "OBJECT_TXTCOL",
			 "TXTOUT_DESCR_TXTCOL"), PropertyOrderAttribute(3)]
		public System.Drawing.Color ForeColor
		{
			get{ return m_Linechart.ForeColor; }
			set{ m_Linechart.ForeColor = value; }
		}

		/// <summary>
		/// Zero or negative values become 0. Setting Width lays out the seven other anchors again
		/// from TopLeft with the current height; e.g. TopLeft (10,20), height 40 and Width 60 put
		/// TopRight at (70,20), CenterRight at (70,40) and BottomMiddle at (40,60). The chart
		/// control is not resized here; Paint or SetToNewSizeAndPosition does that.
		/// </summary>
		[PropertyOrderAttribute(4)]
		[GlobalizedPropertyAttribute("Bardia_OTHERS",
			 "OBJECT_WIDTH", "Bardia_DESCR_WIDTH")]
		public float Width
		{
			get{return width;}
			set
			{
				if (value > 0)
					width = value;
				else
					width = 0;

				// Reset Everything else accordingly	
				float nextX = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
				float nextY = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;

				nextX += width / 2;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].CenterX = nextX;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].CenterY = nextY;
				nextX += width / 2;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].CenterX = nextX;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].CenterY = nextY;

				nextX = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
				nextY += height / 2;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].CenterX = nextX;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].CenterY = nextY;
				nextX += width;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].CenterX = nextX;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].CenterY = nextY;

				nextX = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
				nextY += height / 2;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterX = nextX;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterY = nextY;
				nextX += width / 2;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].CenterX = nextX;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].CenterY = nextY;
				nextX += width / 2;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterX = nextX;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterY = nextY;
			}
		}

		/// <summary>
		/// Same clamping and anchor layout as Width, using the new height and the current width.
		/// </summary>
		[GlobalizedPropertyAttribute("Bardia_OTHERS",
			 "OBJECT_HEIGHT", "Bardia_DESCR_HEIGHT"), PropertyOrderAttribute(5)]
		public float Height
		{
			get{return height;}
			set
			{
				if (value > 0)
					height = value;
				else
					height = 0;
			
				// Reset Everything else accordingly	
				float nextX = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
				float nextY = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY;

				nextX += width / 2;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].CenterX = nextX;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].CenterY = nextY;
				nextX += width / 2;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].CenterX = nextX;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].CenterY = nextY;

				nextX = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
				nextY += height / 2;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].CenterX = nextX;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].CenterY = nextY;
				nextX += width;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].CenterX = nextX;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].CenterY = nextY;

				nextX = anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX;
				nextY += height / 2;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterX = nextX;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterY = nextY;
				nextX += width / 2;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].CenterX = nextX;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].CenterY = nextY;
				nextX += width / 2;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterX = nextX;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterY = nextY;
			}
		}

		/// <summary>
		/// The setter clamps each coordinate to 0 or more and sets all eight anchors from it
		/// directly, e.g. (-5,30) with a 100 by 40 size puts TopLeft at (0,30) and BottomRight at
		/// (100,70). The getter rounds the top left up with Point.Ceiling, so (10.2,20.7) reads as
		/// (11,21).
		/// </summary>
		[PropertyOrderAttribute(6)]
		[GlobalizedPropertyAttribute("SQUARE_OTHERS",
			 "OBJECT_LOCATION", "OBJECT_DESCR_LOCATION")]
		public Point Location
		{
			get 
			{ 
				return Point.Ceiling(anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].Center);
			}
			set 
			{
				float x;
				if (value.X > 0)
					x = value.X;
				else
					x = 0;

				float y;
				if (value.Y > 0)
					y = value.Y;
				else
					y = 0;

				// Calc the widths
				float halfWidth = width / 2;
				float halfHeight = height / 2;

				// Create list of anchors
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterX = x;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].CenterX = x;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterX = x;

				anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].CenterX = x + width;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].CenterX = x + width;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterX = x + width;

				anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].CenterX = x + halfWidth;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].CenterX = x + halfWidth;

				anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopLeft)].CenterY = y;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterLeft)].CenterY = y + halfHeight;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomLeft)].CenterY = y + height;

				anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopRight)].CenterY = y;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.CenterRight)].CenterY = y + halfHeight;
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomRight)].CenterY = y + height;

				anchors[LineDiaAnchorsToInt(LineDiaAnchors.TopMiddle)].CenterY = y;	
				anchors[LineDiaAnchorsToInt(LineDiaAnchors.BottomMiddle)].CenterY = y + height;

			}		
		} // Location		

		/// <summary>
		/// Replacing the array doesn't rebuild the series; PropertyChanged with an array value or
		/// InitParameters must follow for the chart to show the new items.
		/// </summary>
		[PropertyOrderAttribute(7)]
		[GlobalizedPropertyAttribute("SQUARE_OPTIONS",
			 "SQUARE_ITEMS1", "SQUARE_DESCR_ITEMS1")]
		public HisLineItemparam[] ItemParam1
		{
			get{return m_Itemparam1;}
			set
			{
				m_Itemparam1 = value;
			} // set
		} // ItemParams1

		[PropertyOrderAttribute(8)]
		[GlobalizedPropertyAttribute("SQUARE_OPTIONS",
			 "SQUARE_ITEMS2", "SQUARE_DESCR_ITEMS2")]
		public HisLineItemparam[] ItemParam2
		{
			get{return m_Itemparam2;}
			set
			{
				m_Itemparam2 = value;
			} // set
		} // ItemParams2


		/// <summary>
		/// The header is visible only for non-empty text. The first non-empty text becomes the
		/// template in m_HeaderSave, and CheckSpeckSpecialHeaderDisplay may then replace the
		/// visible text with the expanded template, which is what the getter returns afterwards.
		/// </summary>
		[PropertyOrderAttribute(9)]
		[GlobalizedPropertyAttribute("SQUARE_OPTIONS",
			 "SQUARE_HEADER", "SQUARE_DESCR_HEADER")]
		public string Header
		{
			get{return m_Linechart.Header.Text;}
			set
			{
				if (!string.IsNullOrEmpty(value))
					m_Linechart.Header.Visible = true;
				else
					m_Linechart.Header.Visible = false;
				m_Linechart.Header.Text = value; 
				if (string.IsNullOrEmpty(m_HeaderSave) && !string.IsNullOrEmpty(m_Linechart.Header.Text))
					m_HeaderSave = m_Linechart.Header.Text;
				CheckSpeckSpecialHeaderDisplay();			
			}
		} // Header

		/// <summary>
		/// Same visibility and template rule as Header. The template is expanded by
		/// CheckSpecialFooterDisplay when a read ends and after zoom changes, not here.
		/// </summary>
		[GlobalizedPropertyAttribute("SQUARE_OPTIONS",
			 "SQUARE_FOOTER", "SQUARE_DESCR_FOOTER"), PropertyOrderAttribute(10)]
		public string Footer
		{
			get{return m_Linechart.Footer.Text;}
			set
			{
				if (!string.IsNullOrEmpty(value))
					m_Linechart.Footer.Visible = true;
				else
					m_Linechart.Footer.Visible = false;
				m_Linechart.Footer.Text = value; 
				if (string.IsNullOrEmpty(m_FooterSave) && !string.IsNullOrEmpty(m_Linechart.Footer.Text))
					m_FooterSave = m_Linechart.Footer.Text;
			}
		} // Footer
				
		/// <summary>
		/// Title of the left Y axis, stored on the chart and saved as ScaleLeft.
		/// </summary>
		[PropertyOrderAttribute(11)]
		[GlobalizedPropertyAttribute("SQUARE_OPTIONS",
			 "SQUARE_LEFTSCALETEXT", "SQUARE_DESCR_LEFTSCALETEXT")]
		public string YAxisText
		{
			get{return m_Linechart.ChartArea.AxisY.Text;}
			set
			{
				m_Linechart.ChartArea.AxisY.Text = value; 
			}
		} // YAxisText

		[PropertyOrderAttribute(12)]
		[GlobalizedPropertyAttribute("SQUARE_OPTIONS",
			 "SQUARE_RIGHTSCALETEXT", "SQUARE_DESCR_RIGHTSCALETEXT")]
		public string Y2AxisText
		{
			get{return m_Linechart.ChartArea.AxisY2.Text;}
			set
			{
				m_Linechart.ChartArea.AxisY2.Text = value; 
			}
		} // Y2AxisText

		/// <summary>
		/// Only read when a history read starts, so changing it during a read has no effect until
		/// the next InitHistoryOutput.
		/// </summary>
		[PropertyOrderAttribute(13)]
		[GlobalizedPropertyAttribute("SQUARE_OPTIONS",
			 "ITEMPARAM_USEREDUCTION", "ITEMPARAM_DESCR_USEREDUCTION")]
		public bool UseReduction
		{
			get{return m_bReductionMode;}
			set
			{
				m_bReductionMode = value;
			} 
		} // UseReduction

        [GlobalizedPropertyAttribute("SQUARE_OPTIONS",
             "ITEMPARAM_REDUCTIONTIME", "ITEMPARAM_DESCR_REDUCTIONTIME")]
        [PropertyOrderAttribute(14)]
        public REDUCTIONTIME ReductionTime
        {
            get { return m_TimeMode; }
            set
            {
                m_TimeMode = value;
            }
        } // ReductionTime
		#endregion Line Properties

		#region Other Properties
		/// <summary>
		/// Refers to series 0 of group 0, so it needs at least one left item in the chart.
		/// </summary>
		[Browsable(false)] 
		public System.Drawing.Color BarColor
		{
			get{ return m_Linechart.ChartGroups.Group0.ChartData.SeriesList[0].FillStyle.Color1; }
			set{ m_Linechart.ChartGroups.Group0.ChartData.SeriesList[0].FillStyle.Color1 = value; }
		}

		[Browsable(false)] 
		public bool Selected
		{
			get{return selected;}
			set{selected = value;}
		}

		/// <summary>
		/// The getter returns the first Y of series 0, or 0.0 when that series is empty. The setter
		/// replaces series 0 with the single point (0, value). Both need at least one series in
		/// group 0.
		/// </summary>
		[Browsable(false)] 
		public object Value
		{
			get 
			{
				if(m_Linechart.ChartGroups.Group0.ChartData.SeriesList[0].Y.Length > 0)
					return m_Linechart.ChartGroups.Group0.ChartData.SeriesList[0].Y[0];
				return (double)0;
			}
			set 
			{ 
				// Clear first and then set to new 
				m_Linechart.ChartGroups.Group0.ChartData.SeriesList[0].X.Clear();
				m_Linechart.ChartGroups.Group0.ChartData.SeriesList[0].Y.Clear();

				// Enter data ( 0 is a filler for now to graph )
				m_Linechart.ChartGroups.Group0.ChartData.SeriesList[0].X.Add(0);
				m_Linechart.ChartGroups.Group0.ChartData.SeriesList[0].Y.Add(value);
			}
		}

		/// <summary>
		/// Limits of the left Y axis, read and written on the chart itself; SetHisGroupsAndItems
		/// sets them from the items' LOWEU and HIGHEU properties.
		/// </summary>
		[Browsable(false)] 
		public double LowEU
		{
			get{return m_Linechart.ChartArea.AxisY.Min;}
			set{m_Linechart.ChartArea.AxisY.Min = value;}
		}
		[Browsable(false)] 
		public double HighEU
		{
			get{return m_Linechart.ChartArea.AxisY.Max;}
			set{m_Linechart.ChartArea.AxisY.Max = value;}
		}

		/// <summary>
		/// Limits of the right Y axis, set the same way from the right items.
		/// </summary>
		[Browsable(false)] 
		public double LowEU2
		{
			get{return m_Linechart.ChartArea.AxisY2.Min;}
			set{m_Linechart.ChartArea.AxisY2.Min = value;}
		}
		[Browsable(false)] 
		public double HighEU2
		{
			get{return m_Linechart.ChartArea.AxisY2.Max;}
			set{m_Linechart.ChartArea.AxisY2.Max = value;}
		}

		/// <summary>
		/// The chart control is returned as it is, so changes made through it bypass the shape's
		/// properties and are kept only as far as those properties read them back.
		/// </summary>
		[Browsable(false)] 
		public C1.Win.C1Chart.C1Chart LineChart
		{
			get{return m_Linechart;}
		}
		[Browsable(false)] 
		public bool HisReadIsDone
		{
			get{return this.m_HisReadIsDone;}
			set{this.m_HisReadIsDone = value;}
		}

		/// <summary>
		/// Start of the full requested range; HisDrawTimer_Tick resets the working range from this
		/// for each further group.
		/// </summary>
		[Browsable(false)] 
		public DateTime LastStartTime
		{
			get{return this.m_LastStartTime;}
			set{this.m_LastStartTime = value;}
		}
		[Browsable(false)] 
		public DateTime LastEndTime
		{
			get{return this.m_LastEndTime;}
			set{this.m_LastEndTime = value;}
		}
		[Browsable(false)] 
		public Hashtable Hisgroups
		{
			get{return this.m_HisGroups;}
			set{this.m_HisGroups = value;}
		}
		/// <summary>
		/// Reads and stores a copy of the top left anchor; setting it doesn't lay out the other
		/// anchors.
		/// </summary>
		[Browsable(false)] 
		public Anchor Anchor0
		{
			get{return anchors[0].Clone();}
			set{anchors[0] = value.Clone();}
		}

		#endregion Other Properties

		#region History
		/// <param name="StartTime"></param>
		/// <param name="EndTime"></param>
		/// <param name="server"></param>
		/// <param name="res"></param>
		/// <param name="szCulture"></param>
		/// <param name="configData"></param>
		/// <param name="pids"></param>
		public bool InitHistoryOutput(DateTime StartTime, DateTime EndTime, Opc.Da.Server server, 
			PELRAVELResources res, string szCulture, MSICONFIGSTRUCT configData, Hashtable pids)
		{
			// Starts a history read: keeps the range, resources, config and PID table, rebuilds
			// the series, queries the OPC server for item properties and history groups, expands
			// the header template and enables the timer that drives ReadHisData. Returns false
			// when server is null or when any step throws, in which case the message goes to
			// TordeVel.MESSAGE.Exception.
			try
			{
				if (server == null)
					return false;
				
				// A new timer is created on each call; its 10 ms interval lets the first batch run
				// shortly after this method returns.
				HisDrawTimer = new System.Windows.Forms.Timer();
				HisDrawTimer.Enabled = false;
				HisDrawTimer.Interval = 10;
				HisDrawTimer.Tick += new System.EventHandler(this.HisDrawTimer_Tick);
				m_PIDs = pids;
				m_StartTime = StartTime;
				m_EndTime = EndTime;
				m_Res = res;
				m_ConfigData = configData;
				m_CultureString = szCulture;
				// Row position and group index are reset so the first tick starts with the first
				// group and loads a fresh day table.
				m_RowCount = 0;
				m_ActGroupNo = -1;
				this.LastStartTime = m_StartTime;
				this.LastEndTime = m_EndTime;
				// SetBarChartParameter runs first, because it rebuilds the series to which the
				// property loop writes the data-type tags.
				SetBarChartParameter();
				SetHisGroupsAndItems(server);
				CheckSpeckSpecialHeaderDisplay();
				// Enabled last, so the first tick sees the groups, items and ranges set above.
				HisDrawTimer.Enabled = true;
				return true;
			}
			catch(Exception exc)
			{
				TordeVel.MESSAGE.Exception(exc.Message);
			}
			return false;
		}
		
		/// <summary>
		/// Builds one OPC item list from both item arrays, reads sixteen properties for all of them
		/// in a single GetProperties call, and from the results sets the axis limits per group,
		/// each item's Unit and NoDecimals, the history group table and each series' data type Tag.
		/// Items whose PID yields no name are left out of the query and get nothing from it.
		/// </summary>
		private void SetHisGroupsAndItems(Opc.Da.Server server)
		{
			Opc.ItemIdentifier item = null;
			System.Collections.ArrayList[] identsList = new ArrayList[2];

			identsList = new ArrayList[1];
			identsList[0] = new ArrayList();
			// There is one reduction mode per item, with left items first and then right, and
			// DrawLineDiagram indexes this array by series number. A null ItemParam2 counts as empty.
			m_ValMode = new REDUCTIONMODE[ItemParam1.Length + (ItemParam2 != null ? ItemParam2.Length : 0)];

			int index = 0;
			foreach (HisLineItemparam para in ItemParam1)
			{
				string itemname = NICEUTILS.GetItemname(para.PID, this.m_PIDs);
				// index grows for every item, named or not, so m_ValMode stays aligned with item
				// positions.
				m_ValMode[index ++] = para.ItemAndPid.ReductionMode;

				if (!string.IsNullOrEmpty(itemname))
				{
					item = new Opc.ItemIdentifier();
					item.ItemName = itemname;
					// The client handle is the name's hash code, so items with the same name get
					// the same handle.
					item.ClientHandle = item.ItemName.GetHashCode();
					identsList[0].Add(item);
					item = new Opc.ItemIdentifier();
					item.ItemName    = null;
					item.ItemPath    = null;
				}
			}
			foreach (HisLineItemparam para1 in ItemParam2 ?? new HisLineItemparam[0])
			{
				string szItemname = TordeVel.NICEUTILS.GetItemname(para1.PID, m_PIDs);
				m_ValMode[index ++] = para1.ItemAndPid.ReductionMode;

				if (!string.IsNullOrEmpty(szItemname))
				{
					if (item == null)
						item = new Opc.ItemIdentifier();
					item.ItemName = szItemname;
					item.ClientHandle = item.ItemName.GetHashCode();
					identsList[0].Add(item);
					item = new Opc.ItemIdentifier();
					item.ItemName    = null;
					item.ItemPath    = null;
				}
			}

			Opc.ItemIdentifier[] itemsToGetProp = new Opc.ItemIdentifier[identsList[0].Count];
			m_SelectedItems = new ArrayList[2];
			m_SelectedItems[0] = new ArrayList();
			m_SelectedItems[1] = new ArrayList();

			int i = 0;
			foreach (Opc.ItemIdentifier item1 in identsList[0])
			{
				itemsToGetProp[i++] = item1;
				m_SelectedItems[0].Add(item1.ItemName);
			}
			// One reduction channel per named item; list 1 of m_SelectedItems was just created
			// empty and adds none.
			m_rChannels = new REDUCTIONCHANNEL[m_SelectedItems[0].Count + m_SelectedItems[1].Count];
			HISUTIL.InitReductionChannels(ref m_rChannels);
			
			Opc.Da.ItemPropertyCollection[] propList = null;
			Opc.Da.Server server1 = server;

			// The position of each PropertyID here is the index used below: [0] LOWEU, [1] HIGHEU,
			// [10] ENGINEERINGUINTS, [11] NODECIMALS, [14] HISGROUP and [15] DATATYPE. Reordering
			// this array needs the same change in those indices.
			PropertyID[] pids = new PropertyID[16];
			pids[0] = Property.LOWEU;
			pids[1] = Property.HIGHEU;
			pids[2] = Property.LOLOACTIVE;
			pids[3] = Property.LOLOLIMIT;
			pids[4] = Property.LOACTIVE;
			pids[5] = Property.LOLIMIT;
			pids[6] = Property.HIACTIVE;
			pids[7] = Property.HILIMIT;
			pids[8] = Property.HIHIACTIVE;
			pids[9] = Property.HIHILIMIT;
			pids[10] = Property.ENGINEERINGUINTS;
			pids[11] = Property.NODECIMALS;
			pids[12] = Property.SCANRATE;
			pids[13] = Property.DESCRIPTION;
			pids[14] = Property.HISGROUP;
			pids[15] = Property.DATATYPE;

			// The last argument asks the server to return property values with the properties; the
			// result has one collection per queried item, in query order.
			propList = server1.GetProperties(itemsToGetProp, pids, true);
			// These locals hide the properties of the same name. They start at the extremes so the
			// first valid value replaces them, and stay there when no item reports one, leaving
			// the axis unchanged. Example: left items with ranges 0 to 100 and -10 to 50 give a
			// left axis from -10 to 100.
			double LowEU = double.MaxValue;
			double HighEU = double.MinValue;
			foreach (HisLineItemparam para1 in ItemParam1)
			{
				string s = TordeVel.NICEUTILS.GetItemname(para1.PID, m_PIDs);
				if (!string.IsNullOrEmpty(s))
				{
					// pos is the item's position in the query array, which is also its position in
					// propList.
					int pos = this.GetPropertyListIndex(itemsToGetProp, s);
					if (pos >= 0 && pos < propList.Length)
					{
						if (propList[pos][0].ResultID == Opc.ResultID.S_OK && propList[pos][0].Value != null)
							LowEU = Math.Min(LowEU, (double)propList[pos][0].Value);
						if (propList[pos][1].ResultID == Opc.ResultID.S_OK && propList[pos][1].Value != null)
							HighEU = Math.Max(HighEU, (double)propList[pos][1].Value);

						if (propList[pos][10].ResultID == Opc.ResultID.S_OK && propList[pos][10].Value != null)
							para1.Unit = (string)propList[pos][10].Value;

						if (propList[pos][11].ResultID == Opc.ResultID.S_OK && propList[pos][11].Value != null)
							para1.NoDecimals = Convert.ToInt16(propList[pos][11].Value);
						if (propList[pos][14].ResultID == Opc.ResultID.S_OK && propList[pos][14].Value != null)
						{
							string s1 = propList[pos][14].Value.ToString();
							if (!string.IsNullOrEmpty(s1))
							{
								// Each PID is added to the group named by its HISGROUP value,
								// creating that group's list on first use; a PID that appears
								// twice among the items is added twice.
								if (this.Hisgroups == null)
									this.Hisgroups = new Hashtable();
								if (this.Hisgroups.ContainsKey(s1))
								{
									((ArrayList)this.Hisgroups[s1]).Add(para1.PID);
								}
								else
								{
									this.Hisgroups[s1] = new ArrayList();
									((ArrayList)this.Hisgroups[s1]).Add(para1.PID);
								}
							}
						}
						// The DATATYPE value is kept in the series Tag; DrawLineDiagram compares
						// the Tag with typeof(bool) to draw that series as 0 and 1 steps.
						if (propList[pos][15].Value != null && propList[pos][15].ResultID == Opc.ResultID.S_OK)
							m_Linechart.ChartGroups.Group0.ChartData.SeriesList[pos].Tag = propList[pos][15].Value;
					}
				}
			}
			if (LowEU != double.MaxValue)
				this.LowEU = LowEU;
			if (HighEU != double.MinValue)
				this.HighEU = HighEU;
			// Reset before the right items, so the right axis limits come only from right items.
			LowEU = double.MaxValue;
			HighEU = double.MinValue;

			i = 0;
			foreach (HisLineItemparam para in ItemParam2 ?? new HisLineItemparam[0])
			{
				string s = TordeVel.NICEUTILS.GetItemname(para.PID, m_PIDs);
				if (!string.IsNullOrEmpty(s))
				{
					int pos = GetPropertyListIndex(itemsToGetProp, s);
					if (pos >= 0 && pos < propList.Length)
					{
						if (propList[pos][0].ResultID == Opc.ResultID.S_OK && propList[pos][0].Value != null)
							LowEU = Math.Min(LowEU, (double)propList[pos][0].Value);
						if (propList[pos][1].ResultID == Opc.ResultID.S_OK && propList[pos][1].Value != null)
							HighEU = Math.Max(HighEU, (double)propList[pos][1].Value);

						if (propList[pos][10].ResultID == Opc.ResultID.S_OK && propList[pos][10].Value != null)
							para.Unit = (string)propList[pos][10].Value;

						if (propList[pos][11].ResultID == Opc.ResultID.S_OK && propList[pos][11].Value != null)
							para.NoDecimals = Convert.ToInt16(propList[pos][11].Value);
						if (propList[pos][14].ResultID == Opc.ResultID.S_OK && propList[pos][14].Value != null)
						{
							string s1 = propList[pos][14].Value.ToString();
							if (!string.IsNullOrEmpty(s1))
							{
								if (this.Hisgroups == null)
									this.Hisgroups = new Hashtable();
								if (this.Hisgroups.ContainsKey(s1))
								{
									((ArrayList)this.Hisgroups[s1]).Add(para.PID);
								}
								else
								{
									this.Hisgroups[s1] = new ArrayList();
									((ArrayList)this.Hisgroups[s1]).Add(para.PID);
								}
							}
						}
						if (propList[pos][15].Value != null && propList[pos][15].ResultID == Opc.ResultID.S_OK)
							m_Linechart.ChartGroups.Group1.ChartData.SeriesList[i++].Tag = propList[pos][15].Value;
					}
				}
			}
			// Applied only when a right item reported a value, otherwise the right axis keeps its
			// limits.
			if (LowEU != double.MaxValue)
				this.LowEU2 = LowEU;
			if (HighEU != double.MinValue)
				this.HighEU2 = HighEU;
		}


		/// <summary>
		/// Linear search by exact, case-sensitive name; the first match wins and -1 means not
		/// found.
		/// </summary>
		private int GetPropertyListIndex(Opc.Da.Item[] items, string Itemname)
		{
			for (int i=0; i < items.Length; i++)
			{
				if (items[i].ItemName == Itemname)
					return i;
			} // for
			return -1;
		} // GetPropertyListIndex

		/// <summary>
		/// Same search over ItemIdentifier entries, which is the array SetHisGroupsAndItems queries
		/// with.
		/// </summary>
		private int GetPropertyListIndex(Opc.ItemIdentifier[] items, string Itemname)
		{
			for (int i=0; i < items.Length; i++)
			{
				if (items[i].ItemName == Itemname)
					return i;
			} // for
			return -1;
		} // GetPropertyListIndex

		/// <summary>
		/// Runs the read step by step: the timer is stopped, ReadHisData draws one batch, and the
		/// timer restarts after 10 ms while more work remains. When a group is finished the next
		/// key of Hisgroups is chosen and the range is reset; after the last group the footer is
		/// filled for the current X range and HisReadIsDone is set.
		/// </summary>
		private void HisDrawTimer_Tick(object sender, System.EventArgs e)
		{
			HisDrawTimer.Enabled = false;
			// The first tick picks group 0. Keys are copied out each time because a Hashtable has
			// no indexed access; their order stays the same as long as no group is added.
			if (m_ActGroupNo < 0 && this.Hisgroups != null && this.Hisgroups.Count > 0)
			{
				string[] group = new string[this.Hisgroups.Count];
				this.Hisgroups.Keys.CopyTo(group,0);
				m_ActGroupNo = 0;
				m_HisGroupName = group[0];
			}
			if (ReadHisData())
			{
				HisDrawTimer.Interval = 10;
				HisDrawTimer.Enabled = true;
			}
			else
			{
				// next group
				if (this.Hisgroups != null && m_ActGroupNo < this.Hisgroups.Count - 1)
				{
					string[] group = new string[this.Hisgroups.Count];
					m_ActGroupNo ++;
					// Each group is read over the whole requested range again, because the
					// previous group's read moved m_StartTime up to the end.
					m_StartTime = LastStartTime;
					m_EndTime = LastEndTime;
					this.Hisgroups.Keys.CopyTo(group,0);
					m_HisGroupName = group[m_ActGroupNo];
					HisDrawTimer.Interval = 10;
					HisDrawTimer.Enabled = true;
				}
				else
				{
					// The footer statistics cover the X range the axis has once the last group is
					// drawn.
					CheckSpecialFooterDisplay(m_Linechart.ChartArea.AxisX.Min, m_Linechart.ChartArea.AxisX.Max);
					m_HisReadIsDone = true;
				}
			}
		} // HisDrawTimer_Tick

		/// <summary>
		/// Opens the database of one history group for StartTime's day, a file named group_ddMMyyyy
		/// in the group's subdirectory of the history path, and selects MeasValues rows between
		/// StartTime and EndTime. Only StartTime picks the file, so one call reads at most one
		/// day's file. Returns null when the query fails or throws; exceptions are logged.
		/// </summary>
		private System.Data.DataTable GetHisDataTable(DateTime StartTime, DateTime EndTime)
        {
            try
            {
				TordeVel.DBFILE DbFile = HISUTIL.GetHisPath(System.Windows.Forms.Application.ExecutablePath, m_ConfigData.CnfData);
				DbFile.Path += "\\" + m_HisGroupName;
				string name = m_HisGroupName + "_" + StartTime.ToString("ddMMyyyy");
				DbFile.FileName = name;
				int format = m_ConfigData.CnfConfig.DbFormat;
				DataTable DT = null;
				DatabaseAccess DB = new DatabaseAccess(DbFile, format, this.m_CultureString);

				string szSQL = Global.MakeSqlStringForDateTime(StartTime, EndTime, format, "MeasValues");
				if (DB.GetDataTable(ref DT, szSQL, "MeasValues"))
				{
					DB.CloseDB();
					return DT;
				}
            }
            catch (Exception Exc)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-LD50) Exception: " + Exc.Message);
            } // catch
			return null;
        } // GetHisDataTable

		/// <summary>
		/// Same file lookup as GetHisDataTable, but the rows are passed with the selected items,
		/// channels, time mode and value modes to HISUTIL.GetReductionDataTable, which writes
		/// m_ReductionDT by ref. On the final day with no rows from the file, the overload without
		/// rows works on the existing m_ReductionDT. Returns m_ReductionDT only when the helper
		/// reports success, else null; returns null at once when reduction is off.
		/// </summary>
		private System.Data.DataTable GetReductionHisDataTable(DateTime StartTime, DateTime EndTime, bool bFinalDay)
		{
			if (!m_bReductionMode)
				return null;

			try
			{
				bool bReturn = false;
				DBFILE DbFile = HISUTIL.GetHisPath(System.Windows.Forms.Application.ExecutablePath, m_ConfigData.CnfData);
				DbFile.Path += "\\" + m_HisGroupName;
				string name = m_HisGroupName + "_" + StartTime.ToString("ddMMyyyy");
				DbFile.FileName = name;
				int format = m_ConfigData.CnfConfig.DbFormat;
				DataTable DT = null;
				DatabaseAccess DB = new DatabaseAccess(DbFile, format, this.m_CultureString);

				string szSQL = Global.MakeSqlStringForDateTime(StartTime, EndTime, format, "MeasValues");
				if (DB.GetDataTable(ref DT, szSQL, "MeasValues"))
				{
					if (DT != null && DT.Rows.Count > 0)
						bReturn = HISUTIL.GetReductionDataTable(m_SelectedItems, DT, ref m_rChannels, m_TimeMode,
							m_ValMode, m_StartTime, m_EndTime, m_PIDs, ref m_ReductionDT, bFinalDay);
				}
				else if (bFinalDay && m_ReductionDT != null)
					bReturn = HISUTIL.GetReductionDataTable(ref m_rChannels, m_TimeMode, m_ValMode,
						m_StartTime, m_EndTime, m_PIDs, ref m_ReductionDT, bFinalDay);
					
				DB.CloseDB();
				if (bReturn)
					return m_ReductionDT;
			}
			catch (Exception Exc)
			{
				DebugInfo.AddMessageToLogFile(1, "(NI-LD50) Exception: " + Exc.Message);
			} // catch
			return null;

		} // GetReductionHisDataTable

		/// <summary>
		/// Draws one batch of the current day and tells the timer whether to call again. With
		/// m_RowCount at 0 it loads the day's table and grows each series' point arrays by the row
		/// count; it then draws rows from m_RowCount on, stopping after 15 seconds, or after 2
		/// seconds once more than 10000 rows were drawn in this call. A finished day moves
		/// m_StartTime to the next midnight, and reaching m_EndTime ends the read and returns
		/// false.
		/// </summary>
		private bool ReadHisData()
		{
			if (m_bReductionMode)
				return ReadReductionHisData();

			bool bContinue = false;
			try
			{
				// Zero means the previous day is finished or no day has been loaded yet.
				if (m_RowCount <= 0) // reset the counter
				{
					m_DT = GetHisDataTable(m_StartTime, m_EndTime);
					m_PrevRefNo = -1;

					if (m_DT != null && m_DT.Rows.Count > 0 && m_DiagramMode <= 1)
					{
						for (int i=0; i < m_Linechart.ChartGroups.Group0.ChartData.SeriesList.Count; i++)
							m_Linechart.ChartGroups.Group0.ChartData.SeriesList[i].PointData.Length
								+= m_DT.Rows.Count;
						for (int i=0; i < m_Linechart.ChartGroups.Group1.ChartData.SeriesList.Count; i++)
							m_Linechart.ChartGroups.Group1.ChartData.SeriesList[i].PointData.Length
								+= m_DT.Rows.Count;
					}
					if (!m_bInitDone)
					{
						m_bInitDone = true;
						// The axis limits set by SetBarChartParameter stay fixed while drawing;
						// DrawLineDiagram widens them itself as points arrive.
						m_Linechart.ChartArea.AxisX.AutoMin = false;
						m_Linechart.ChartArea.AxisX.AutoMax = false;
					}
				}
				if (m_DT != null && m_DT.Rows.Count > 0 && m_DT.Rows.Count > m_RowCount)
				{
					DateTime start = HighResClock.Now;
					for (int i = 0; i < m_DT.Rows.Count && m_RowCount < m_DT.Rows.Count; i++)
					{
						// m_RowCount moves with every row, so a batch cut off by the time limit
						// resumes at the next row on the next tick.
						DataRow dr = m_DT.Rows[m_RowCount++];
						m_bDataDrawn = true;
						if (this.m_DiagramMode > 1)
							DrawLineDiagram(dr, ref m_PrevRefNo);
						else
							DrawLineDiagram(dr, ref m_PrevRefNo);

						System.TimeSpan span = HighResClock.CalcTimeSpan(start, HighResClock.Now);
						if ((i >= 10000 && span.TotalSeconds > 2) || span.TotalSeconds > 15)
							break;
					}
				}
				// A finished or missing day moves on, e.g. a start of 14:30 becomes 00:00 of the
				// next day, so only the first day starts mid-day and every later day starts at
				// midnight.
				if (m_DT == null || m_RowCount >= m_DT.Rows.Count)
				{
					m_StartTime = m_StartTime.AddDays(1);
					m_StartTime = new DateTime(m_StartTime.Year, m_StartTime.Month, m_StartTime.Day);
					if (m_StartTime < m_EndTime)
					{
						m_DT = null;
						m_RowCount = 0;
					}
				}
				else
					return true;

				// The whole range is done once the next midnight is at or past the end.
				if (m_StartTime >= m_EndTime)
				{
					if (m_bDataDrawn)
					{
						// With data drawn, the X axis scales to the drawn points; with none, the
						// no-data message from the resources is shown instead.
						m_Linechart.ChartArea.AxisX.AnnoMethod = AnnotationMethodEnum.Mixed;
						m_Linechart.ChartArea.AxisX.AutoMin = true;
						m_Linechart.ChartArea.AxisX.AutoMax = true;
						m_bDataDrawn = false;
					}
					else
					{
						MessageBox.Show(m_Res.GetString("NO_HISDATA"), m_Res.GetString("INFO"),
							MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					// Only the first ValueLabel exists and is used. The unzoom, reset and read-out
					// handlers all use ValueLabels[0] once this label has been created here.
					if (m_Linechart.ChartArea.AxisX.ValueLabels.Count < 1)
					{
						// The label starts at the earliest drawn time, m_xMin, and each move of it
						// raises ValueLabelChangedHandler.
						ValueLabel vlabel = m_Linechart.ChartArea.AxisX.ValueLabels.AddNewLabel();
						vlabel.Appearance = ValueLabelAppearanceEnum.TriangleMarker;
						vlabel.Color = System.Drawing.Color.Olive;
						vlabel.GridLine = true;
						vlabel.Moveable = true;
						vlabel.NumericValue = m_xMin;
						vlabel.ValueChanged += new System.EventHandler(ValueLabelChangedHandler);
						vlabel.MarkerSize = 8;
					}
					// State is reset so the next group or read loads a fresh table; m_DataCount0
					// and m_DataCount1 are kept, so the next group appends after the points
					// already in each series.
					m_RowCount = 0;
					m_xMin = double.MaxValue;
					m_bInitDone = false;
					if (m_DT != null)
					{
						m_DT.Clear();
						m_DT.Dispose();
					}
					m_DT = null;
					return false;
				}
				else
					return true;
			} // try
			catch (Exception Exc)
			{
				DebugInfo.AddMessageToLogFile(1, "(PPic-LD51-2) Exception: " + Exc.Message);
			} // catch

			// Reached only after an exception, which is logged; returning false makes the timer
			// move on to the next group.
			return bContinue;
		} // ReadHisData

		/// <summary>
		/// Same batch and day logic as ReadHisData, working on the reduced table. The window from
		/// HISUTIL.MakeStartTimeValue and MakeEndTimeValue, clipped to m_EndTime, only decides
		/// whether this is the final day; the table itself is requested for the full remaining
		/// range. Unlike the raw read, X auto-scaling is not switched off on load, and moving to a
		/// new day also drops m_ReductionDT.
		/// </summary>
		private bool ReadReductionHisData()
		{
			bool bContinue = false;
			try
			{
				if (m_RowCount <= 0) // reset the counter
				{
					bool bFinalDay = false;
					DateTime start = HISUTIL.MakeStartTimeValue(this.m_StartTime, m_TimeMode);
					DateTime end = HISUTIL.MakeEndTimeValue(start, m_TimeMode);
					if (end > this.m_EndTime)
						end = m_EndTime;

					// Final day means the window computed from m_StartTime ends on the same date
					// it starts.
					bFinalDay = (m_StartTime.Date == end.Date) ? true : false;

					m_PrevRefNo = -1;
					m_DT = GetReductionHisDataTable(m_StartTime, m_EndTime, bFinalDay);

					if (m_DT != null && m_DT.Rows.Count > 0 && m_DiagramMode <= 1)
					{
						for (int i=0; i < m_Linechart.ChartGroups.Group0.ChartData.SeriesList.Count; i++)
							m_Linechart.ChartGroups.Group0.ChartData.SeriesList[0].PointData.Length 
								+= m_DT.Rows.Count;
						for (int i=0; i < m_Linechart.ChartGroups.Group1.ChartData.SeriesList.Count; i++)
							m_Linechart.ChartGroups.Group1.ChartData.SeriesList[0].PointData.Length 
								+= m_DT.Rows.Count;
					}
					if (!m_bInitDone)
					{
						m_bInitDone = true;
					}
				}
				if (m_DT != null && m_DT.Rows.Count > 0 && m_DT.Rows.Count > m_RowCount)
				{
					DateTime start = HighResClock.Now;
					for (int i = 0; i < m_DT.Rows.Count && m_RowCount < m_DT.Rows.Count; i++)
					{
						DataRow dr = m_DT.Rows[m_RowCount++];
						m_bDataDrawn = true;
						if (this.m_DiagramMode > 1)
							DrawLineDiagram(dr, ref m_PrevRefNo);
						else
							DrawLineDiagram(dr, ref m_PrevRefNo);

						System.TimeSpan span = HighResClock.CalcTimeSpan(start, HighResClock.Now);
						if ((i >= 10000 && span.TotalSeconds > 2) || span.TotalSeconds > 15)
							break;
					}
				}
				if (m_DT == null || m_RowCount >= m_DT.Rows.Count)
				{
					m_StartTime = m_StartTime.AddDays(1);
					m_StartTime = new DateTime(m_StartTime.Year, m_StartTime.Month, m_StartTime.Day);
					if (m_StartTime < m_EndTime)
					{
						if (m_ReductionDT != null)
							m_ReductionDT = null;
						m_DT = null;
						m_RowCount = 0;
					}
				}
				else
					return true;

				if (m_StartTime >= m_EndTime)
				{
					if (m_bDataDrawn)
					{
						m_Linechart.ChartArea.AxisX.AnnoMethod = AnnotationMethodEnum.Mixed;
						m_Linechart.ChartArea.AxisX.AutoMin = true;
						m_Linechart.ChartArea.AxisX.AutoMax = true;
						m_bDataDrawn = false;
					}
					else
					{
						MessageBox.Show(m_Res.GetString("NO_HISDATA"), m_Res.GetString("INFO"),
							MessageBoxButtons.OK, MessageBoxIcon.Information);
					}
					if (m_Linechart.ChartArea.AxisX.ValueLabels.Count < 1)
					{
						ValueLabel vlabel = m_Linechart.ChartArea.AxisX.ValueLabels.AddNewLabel();
						vlabel.Appearance = ValueLabelAppearanceEnum.TriangleMarker;
						vlabel.Color = System.Drawing.Color.Olive;
						vlabel.GridLine = true;
						vlabel.Moveable = true;
						vlabel.NumericValue = m_xMin;
						vlabel.ValueChanged += new System.EventHandler(ValueLabelChangedHandler);
						vlabel.MarkerSize = 8;
					}
					m_RowCount = 0;
					m_xMin = double.MaxValue;
					m_bInitDone = false;
					if (m_DT != null)
					{
						m_DT.Clear();
						m_DT.Dispose();
					}
					m_DT = null;
					return false;
				}
				else
					return true;
			} // try
			catch (Exception Exc)
			{
				DebugInfo.AddMessageToLogFile(1, "(PPic-LD51-3) Exception: " + Exc.Message);
			} // catch

			// Reached only after an exception, which is logged; false makes the timer move on to
			// the next group.
			return bContinue;
		} // ReadReductionHisData

		/// <summary>
		/// Turns one database row into chart points. HISUTIL.ExtractHisChannelFromDatarow yields
		/// the row's channels, and all of them take the time of the first channel as X. Each
		/// channel whose PID resolves to a name is written to every series labelled with that name,
		/// at that series' next free index, with the quality, gap and boolean rules below;
		/// PointData.Length grows by one whenever the index reaches it.
		/// </summary>
		private void DrawLineDiagram(DataRow dr, ref int PrevRefNo)
		{
			double dVal = 0;
			DateTime dtMeasValue = DateTime.MinValue;
			Opc.Da.Quality q = Opc.Da.Quality.Good;
			try
			{
                ArrayList channels = HISUTIL.ExtractHisChannelFromDatarow(dr, this.m_PIDs, ref PrevRefNo);
				if (channels == null || channels.Count < 1)
					return;

				int count = 0;
				// The count arrays are created anew, all zero, when missing or shorter than the
				// series list, i.e. after series were added.
				if (m_DataCount0 == null || m_DataCount0.Length < m_Linechart.ChartGroups.Group0.ChartData.SeriesList.Count)
				{
					m_DataCount0 = new int[m_Linechart.ChartGroups.Group0.ChartData.SeriesList.Count];
					for (int i = 0; i < m_DataCount0.Length; i++)
						m_DataCount0[i] = 0;
				}
				if (m_DataCount1 == null || m_DataCount1.Length < m_Linechart.ChartGroups.Group1.ChartData.SeriesList.Count)
				{
					m_DataCount1 = new int[m_Linechart.ChartGroups.Group1.ChartData.SeriesList.Count];
					for (int i = 0; i < m_DataCount1.Length; i++)
						m_DataCount1[i] = 0;
				}
				foreach (HISCHANNEL channel in channels)
				{
					if (count == 0)
						dtMeasValue = channel.dt;
					count ++;

					// Each X widens the axis, lowering Min to the smallest time seen and raising
					// Max to the largest, so the axis covers every drawn point even when rows fall
					// outside the requested range.
					double xValue = dtMeasValue.ToOADate();
					if (xValue < m_xMin)
						m_xMin = xValue;
					if (m_xMin < m_Linechart.ChartArea.AxisX.Min)
						m_Linechart.ChartArea.AxisX.Min = m_xMin;
					if (xValue > m_Linechart.ChartArea.AxisX.Max)
						m_Linechart.ChartArea.AxisX.Max = xValue;

					string itemName = TordeVel.NICEUTILS.GetItemname(channel.pid, m_PIDs);
					if (!string.IsNullOrEmpty(itemName))
					{
						for (int i = 0; i < m_Linechart.ChartGroups.Group0.ChartData.SeriesList.Count; i++)
						{
							bool bTake = true;
							// In reduction mode a channel is taken for series i only when its
							// modifier contains all bits of that series' mode code; e.g. code 4
							// accepts modifiers 4, 5 and 12 but not 8.
							if (m_bReductionMode)
							{
								int val = 0;
								int valmode = 0;
								val = channel.modifier;
								valmode = HISUTIL.GetModifierCode(m_ValMode[i]);
								if ((val & valmode) == valmode)
									bTake = true;
								else
									bTake = false;
							}
							
							// Names must match exactly, so a series whose label differs from the
							// looked-up name never receives data.
							if (itemName.CompareTo(m_Linechart.ChartGroups.Group0.ChartData.SeriesList[i].Label) == 0)
							{
								if (bTake)
								{
									int pos = i;
									if (pos >= 0 && pos < m_Linechart.ChartGroups.Group0.ChartData.SeriesList.Count)
									{
										dVal = channel.dVal;
										q.SetCode((short)channel.quality);
										if (m_DataCount0[pos] >= m_Linechart.ChartGroups.Group0.ChartData.SeriesList[pos].PointData.Length)
											m_Linechart.ChartGroups.Group0.ChartData.SeriesList[pos].PointData.Length += 1;
										// When modifier bit 16384 is set, a Hole point is put in
										// before the value at 90 percent of the way from the
										// previous point, breaking the line just before the new
										// point. Example: previous X 10.0 and new X 11.0 give a
										// hole at 10.9; with no previous point the hole sits at
										// the new X.
										if ((channel.modifier & 16384) == 16384)
										{
											if (m_DataCount0[pos] > 0)
											{
												double x = xValue - (double)m_Linechart.ChartGroups.Group0.ChartData.SeriesList[pos].X[m_DataCount0[pos] - 1];
												x = (double)m_Linechart.ChartGroups.Group0.ChartData.SeriesList[pos].X[m_DataCount0[pos] - 1]
													+ 0.9 * x;
												m_Linechart.ChartGroups.Group0.ChartData.SeriesList[pos].X[m_DataCount0[pos]] = x;
											}
											else
												m_Linechart.ChartGroups.Group0.ChartData.SeriesList[pos].X[m_DataCount0[pos]] = xValue;
											m_Linechart.ChartGroups.Group0.ChartData.SeriesList[pos].Y[m_DataCount0[pos]] 
												= m_Linechart.ChartGroups.Group0.ChartData.Hole;
											m_DataCount0[pos]++;
											m_Linechart.ChartGroups.Group0.ChartData.SeriesList[pos].PointData.Length += 1;
										}
										// CheckForDisplayingHole decides from quality and the
										// HoleIfError setting; when it says so, a Hole is written
										// at this X instead of the value.
										if (NICEUTILS.CheckForDisplayingHole(q, m_ConfigData.LineChartData.HoleIfError))
										{
											m_Linechart.ChartGroups.Group0.ChartData.SeriesList[pos].X[m_DataCount0[pos]] = xValue;
											m_Linechart.ChartGroups.Group0.ChartData.SeriesList[pos].Y[m_DataCount0[pos]] 
												= m_Linechart.ChartGroups.Group0.ChartData.Hole;
										}
										else
										{
											// A series tagged with the bool type is drawn as
											// steps: values below 1 become 0, all others 1. When
											// the new state differs from the previous point, a
											// point with the old state is written at the same X
											// first, giving a vertical edge; e.g. previous Y 0 and
											// a new value of 1 at X 6 give the points (6,0) and
											// (6,1).
											if (m_Linechart.ChartGroups.Group0.ChartData.SeriesList[pos].Tag != typeof(bool))
											{
												m_Linechart.ChartGroups.Group0.ChartData.SeriesList[pos].X[m_DataCount0[pos]] = xValue;
												m_Linechart.ChartGroups.Group0.ChartData.SeriesList[pos].Y[m_DataCount0[pos]] = dVal;
											}
											else
											{
												int yValue = dVal < 1D ? 0 : 1;
												int pos1 = m_DataCount0[pos] - 1;
												if (pos1 >= 0)
												{
													double yValue1 = (double)Opc.Convert.ChangeType(m_Linechart.ChartGroups.Group0.ChartData.SeriesList[pos].Y[pos1], 
														typeof(double));
													// A null previous Y, or one above int.MaxValue such
													// as the Hole value, counts as equal to the new
													// state, so no edge point is added after a gap.
													int yValue2 = (m_Linechart.ChartGroups.Group0.ChartData.SeriesList[pos].Y[pos1] == null ||
														yValue1 > int.MaxValue) ? yValue : Convert.ToInt32(m_Linechart.ChartGroups.Group0.ChartData.SeriesList[pos].Y[pos1]);
													if (yValue2 != yValue)
													{
														m_Linechart.ChartGroups.Group0.ChartData.SeriesList[pos].X[m_DataCount0[pos]] = xValue;
														m_Linechart.ChartGroups.Group0.ChartData.SeriesList[pos].Y[m_DataCount0[pos]] = yValue2;
														m_DataCount0[pos]++;
														m_Linechart.ChartGroups.Group0.ChartData.SeriesList[pos].PointData.Length += 1;	
													}
												}
												m_Linechart.ChartGroups.Group0.ChartData.SeriesList[pos].X[m_DataCount0[pos]] = xValue;
												m_Linechart.ChartGroups.Group0.ChartData.SeriesList[pos].Y[m_DataCount0[pos]] = yValue;
											}
										}
									
										// The write index moves once per accepted channel; any
										// extra hole or edge point has already moved it above.
										m_DataCount0[pos]++;
									}
								}
							}
						}

						// The right group follows the same steps, except that reduction-mode
						// filtering is not applied.
						for (int i = 0; i < m_Linechart.ChartGroups.Group1.ChartData.SeriesList.Count; i++)
						{
							if (itemName.CompareTo(m_Linechart.ChartGroups.Group1.ChartData.SeriesList[i].Label) == 0)
							{
								int pos = i;
								if (pos >= 0 && pos < m_Linechart.ChartGroups.Group1.ChartData.SeriesList.Count)
								{
									dVal = channel.dVal;
									q.SetCode((short)channel.quality);
									if (m_DataCount1[pos] >= m_Linechart.ChartGroups.Group1.ChartData.SeriesList[pos].PointData.Length)
										m_Linechart.ChartGroups.Group1.ChartData.SeriesList[pos].PointData.Length += 1;
									if ((channel.modifier & 16384) == 16384)
									{
										if (m_DataCount1[pos] > 0)
										{
											double x = xValue - (double)m_Linechart.ChartGroups.Group1.ChartData.SeriesList[pos].X[m_DataCount1[pos] - 1];
											x = (double)m_Linechart.ChartGroups.Group1.ChartData.SeriesList[pos].X[m_DataCount1[pos] - 1]
												+ 0.9 * x;
											m_Linechart.ChartGroups.Group1.ChartData.SeriesList[pos].X[m_DataCount1[pos]] = x;
										}
										else
											m_Linechart.ChartGroups.Group1.ChartData.SeriesList[pos].X[m_DataCount1[pos]] = xValue;
										m_Linechart.ChartGroups.Group1.ChartData.SeriesList[pos].Y[m_DataCount1[pos]] 
											= m_Linechart.ChartGroups.Group0.ChartData.Hole;
										m_DataCount1[pos]++;
										m_Linechart.ChartGroups.Group1.ChartData.SeriesList[pos].PointData.Length += 1;
									}
									if (NICEUTILS.CheckForDisplayingHole(q, m_ConfigData.LineChartData.HoleIfError))
									{
										m_Linechart.ChartGroups.Group1.ChartData.SeriesList[pos].X[m_DataCount1[pos]] = xValue;
										m_Linechart.ChartGroups.Group1.ChartData.SeriesList[pos].Y[m_DataCount1[pos]] 
											= m_Linechart.ChartGroups.Group1.ChartData.Hole;
									}
									else
									{
										if (m_Linechart.ChartGroups.Group1.ChartData.SeriesList[pos].Tag != typeof(bool))
										{
											m_Linechart.ChartGroups.Group1.ChartData.SeriesList[pos].X[m_DataCount1[pos]] = xValue;
											m_Linechart.ChartGroups.Group1.ChartData.SeriesList[pos].Y[m_DataCount1[pos]] = dVal;
										}
										else
										{
											int yValue = dVal < 1D ? 0 : 1;
											int pos1 = m_DataCount1[pos] - 1;
											if (pos1 >= 0)
											{
												double yValue1 = (double)Opc.Convert.ChangeType(m_Linechart.ChartGroups.Group1.ChartData.SeriesList[pos].Y[pos1], 
													typeof(double));
												int yValue2 = (m_Linechart.ChartGroups.Group1.ChartData.SeriesList[pos].Y[pos1] == null ||
													yValue1 > int.MaxValue) ? yValue : Convert.ToInt32(m_Linechart.ChartGroups.Group1.ChartData.SeriesList[pos].Y[pos1]);
												if (yValue2 != yValue)
												{
													m_Linechart.ChartGroups.Group1.ChartData.SeriesList[pos].X[m_DataCount1[pos]] = xValue;
													m_Linechart.ChartGroups.Group1.ChartData.SeriesList[pos].Y[m_DataCount1[pos]] = yValue2;
													m_DataCount1[pos]++;
													m_Linechart.ChartGroups.Group1.ChartData.SeriesList[pos].PointData.Length += 1;
												}
											}
											m_Linechart.ChartGroups.Group1.ChartData.SeriesList[pos].X[m_DataCount1[pos]] = xValue;
											m_Linechart.ChartGroups.Group1.ChartData.SeriesList[pos].Y[m_DataCount1[pos]] = yValue;
										}
									}
									m_DataCount1[pos]++;
								}
							}
						}
					} // if 

				} // for
			} // try
			catch(Exception Exc)
			{
				// The exception is logged and shown in a message box; the rest of the row is
				// skipped, and points written before the failure stay in the series.
				DebugInfo.AddMessageToLogFile(1, "(NI-LD10) Exception: " + Exc.Message);
				MessageBox.Show(Exc.Message, "Exception", 
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			} // catch
		} // DrawLineDiagram


		/// <summary>
		/// Builds a timestamp from the DateAndTime column cut to whole seconds plus the dwNanoSec
		/// column read as TimeSpan ticks of 100 ns. Example: 12:00:00.7 with dwNanoSec 5000000
		/// gives 12:00:00.5.
		/// </summary>
		private DateTime GetDateValueFromDataRow(DataRow dRow)
		{
			DateTime dt = (DateTime)dRow["DateAndTime"];
			DateTime dt1 = new DateTime(dt.Year, dt.Month, dt.Day, dt.Hour, dt.Minute, dt.Second);
			TimeSpan ts;
			long l = Convert.ToInt64(dRow["dwNanoSec"]);
			ts = new System.TimeSpan(l);
			dt1 = dt1.Add(ts);
			return dt1;
		} // GetDateValueFromDataRow

		/// <summary>
		/// The ValueLabel event handler.
		/// </summary>
		/// <param name="sender">Source of the event. </param>
		/// <param name="e">Event args. </param>
		private void ValueLabelChangedHandler(object sender, EventArgs e)
		{
			// Builds the read-out text of the value label from its X position: a line with the
			// date and time, then one entry per series in both groups. A point within GetMaxDiff
			// of the label prints its Y; otherwise, for line series, the first point right of the
			// label is interpolated with its left neighbour. Hole values print ????, ---- appears
			// when the label lies before the series' first point, and a series ending before the
			// label prints nothing.
			try
			{
				Area area = m_Linechart.ChartArea;
				string s = null;
				int counter = 0;

				if (area.AxisX.ValueLabels[0] != null)
				{
					double xValue = area.AxisX.ValueLabels[0].NumericValue;

					for (int group = 0; group < m_Linechart.ChartGroups.Count; group++)
					{
						for (int ser = 0; ser < m_Linechart.ChartGroups[group].ChartData.SeriesList.Count; ser++)
						{
							ChartDataSeries series = m_Linechart.ChartGroups[group].ChartData.SeriesList[ser];
							int lim = m_Linechart.ChartGroups[group].ChartData.SeriesList[ser].X.Length;
							double[] xValArray = new double[lim];
							double[] yValArray = new double[lim];
							// Each label is padded with spaces to the length of the longest name
							// in m_SelectedItems.
							string szItemname = m_Linechart.ChartGroups[group].ChartData.SeriesList[ser].Label.PadRight(
								GetMaxCharacter(m_SelectedItems));
							if (lim > m_Linechart.ChartGroups[group].ChartData.SeriesList[ser].Y.Length)
								lim = m_Linechart.ChartGroups[group].ChartData.SeriesList[ser].Y.Length;
							for (int i = 0; i < lim; i ++)
							{
								xValArray[i] = Convert.ToDouble(m_Linechart.ChartGroups[group].ChartData.SeriesList[ser].X[i]);
								yValArray[i] = Convert.ToDouble(m_Linechart.ChartGroups[group].ChartData.SeriesList[ser].Y[i]);
							} // for

							// The date line is added once, when the first series is handled, so a
							// chart without series leaves s null.
							if (s == null)
								s = "\n" + DateTime.FromOADate(xValue).ToString();

							int count = xValArray.Length;
							double maxDiff = GetMaxDiff(group, ser);
							bool bSymbolsOnlyUsed = OnlySymbolsused(group, ser);

							for (int i = 0; i < count; i ++)
							{
								double x = xValArray[i];
								double y = yValArray[i];
								if (Math.Abs(x - xValue) <= maxDiff)
								{
									// counter alternates entries between a new line and four
									// spaces after the previous entry, so two series share one
									// line of the read-out.
									if (counter % 2 == 0)
									{
										if (y != double.MaxValue)
											s += "\n" + szItemname + " = " + y.ToString("0.00");
										else
											s += "\n" + szItemname + " = " + "????";
									}
									else
									{
										if (y != double.MaxValue)
											s += "    " + szItemname + " = " + y.ToString("0.00");
										else
											s += "    " + szItemname + " = " + "????";
									}
									counter++;
									dtLineMoved = DateTime.Now;
									// Only the first matching point of a series is used.
									break;
								}
								else if (!bSymbolsOnlyUsed && x > xValue && i > 0)
								{
									double preX = xValArray[i-1];
									double preY = yValArray[i-1];
									if (preX > xValue)
									{
										s += "\n" + szItemname + " = " + "----";
										break;
									}
									else if (y != double.MaxValue && preY != double.MaxValue)
									{
										// Linear interpolation between the neighbours: points
										// (10,2) and (20,6) with the label at 15 give 2 + 4 * 5 /
										// 10 = 4.00.
										double yInterpolated = (y - preY) * (xValue - preX) / (x - preX) + preY;
										if (counter % 2 == 0)
										{
											s += "\n" + szItemname + " = " + yInterpolated.ToString("0.00");
										}
										else
										{
											s += "    " + szItemname + " = " + yInterpolated.ToString("0.00");
										}
									}
									else
									{
										if (counter % 2 == 0)
										{
											s += "\n" + szItemname + " = " + "????";
										}
										else
										{
											s += "    " + szItemname + " = " + "????";
										}
									}
									counter++;
									dtLineMoved = DateTime.Now;
									break;
								}
							} // for
						} // for ser
					} // for group
					// The text is replaced only when at least the date line was built.
					if (s != null)
						area.AxisX.ValueLabels[0].Text = s;
				}
			}
			catch(Exception Exc)
			{
				// Errors are shown in a message box with the resource string for ERROR as caption;
				// the label keeps its old text.
				MessageBox.Show(Exc.Message, m_Res.GetString("ERROR"),
					MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		} // ValueLabelChangedHandler

		/// <summary>
		/// Tolerance in X units for matching a point to the label: the axis span divided by the
		/// chart area's Size.Width, one pixel's worth of time, times the symbol size when the
		/// series shows symbols. Example: a one-day axis over 720 pixels gives two minutes per
		/// pixel, ten minutes with symbol size 5. Groups other than 0 and 1 give 0.
		/// </summary>
		private double GetMaxDiff(int grp, int series)
		{
			double maxDiff = 0;
			double oneDotInTime = (m_Linechart.ChartArea.AxisX.Max - m_Linechart.ChartArea.AxisX.Min) / m_Linechart.ChartArea.Size.Width;
			if (grp == 0)
			{
				if (m_Linechart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Shape != SymbolShapeEnum.None)
				{
					maxDiff = oneDotInTime * m_Linechart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Size;
				}
				else
				{
					maxDiff = oneDotInTime;
				}
			}
			else if (grp == 1)
			{
				if (m_Linechart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Shape != SymbolShapeEnum.None)
				{
					maxDiff = oneDotInTime * m_Linechart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Size;
				}
				else
				{
					maxDiff = oneDotInTime;
				}
			}
			return maxDiff;
		} // GetMaxDiff

		/// <summary>
		/// True only for a series with no line pattern but a symbol shape; ValueLabelChangedHandler
		/// then skips interpolation for it.
		/// </summary>
		private bool OnlySymbolsused(int grp, int series)
		{
			if (grp == 0)
			{
				if (m_Linechart.ChartGroups.Group0.ChartData.SeriesList[series].LineStyle.Pattern	== C1.Win.C1Chart.LinePatternEnum.None &&
					m_Linechart.ChartGroups.Group0.ChartData.SeriesList[series].SymbolStyle.Shape	!= SymbolShapeEnum.None)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else if (grp == 1)
			{
				if (m_Linechart.ChartGroups.Group1.ChartData.SeriesList[series].LineStyle.Pattern	== C1.Win.C1Chart.LinePatternEnum.None &&
					m_Linechart.ChartGroups.Group1.ChartData.SeriesList[series].SymbolStyle.Shape	!= SymbolShapeEnum.None)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		} // OnlySymbolsused

		/// <summary>
		/// Length of the longest name in all lists, or 0 when all are empty; every entry must be a
		/// string, as SetHisGroupsAndItems stores.
		/// </summary>
		private int GetMaxCharacter(ArrayList[] selectedItems)
		{
			int length = 0;
			for (short i = 0; i < selectedItems.Length; i++)
			{
				foreach (string s in selectedItems[i])
				{
					if (s.Length > length)
						length = s.Length;
				} // foreach
			} // for
			return length;
		}

		/// <summary>
		/// Pops the newest ZOOM snapshot and restores the X, Y and Y2 limits from it, moves the
		/// value label to the restored X start with its text cleared, updates which menu entries
		/// are enabled and refreshes the footer for the restored range. An empty stack leaves
		/// everything as it is.
		/// </summary>
		private void Unzoom1MI_Click(object sender, System.EventArgs e)
		{
			double xMin = double.MaxValue;
			double xMax = double.MaxValue;
			if (ZoomData.Count > 0 && ZoomData[ZoomData.Count-1].GetType() == typeof(ZOOM) )
			{
				ZOOM undoZoom = (ZOOM)ZoomData[ZoomData.Count-1];
				m_Linechart.ChartArea.AxisX.Min = undoZoom.MinX;
				m_Linechart.ChartArea.AxisX.Max = undoZoom.MaxX;
				m_Linechart.ChartArea.AxisY.Min = undoZoom.MinY;
				m_Linechart.ChartArea.AxisY.Max = undoZoom.MaxY;
				m_Linechart.ChartArea.AxisY2.Min = undoZoom.MinY2;
				m_Linechart.ChartArea.AxisY2.Max = undoZoom.MaxY2;
				if (m_Linechart.ChartArea.AxisX.ValueLabels.Count > 0)
				{
					m_Linechart.ChartArea.AxisX.ValueLabels[0].Text = "";
					m_Linechart.ChartArea.AxisX.ValueLabels[0].NumericValue = undoZoom.MinX;
				}

				xMin = undoZoom.MinX;
				xMax = undoZoom.MaxX;

				ZoomData.RemoveAt(ZoomData.Count-1);
				if (ZoomData.Count <= 0)
				{
					Unzoom1MI.Enabled = false;
					UnzoomAllMI.Enabled = false;
				}
				else if (ZoomData.Count == 1)
				{
					Unzoom1MI.Enabled = true;
				}
				else if (ZoomData.Count > 1)
				{
					Unzoom1MI.Enabled = true;
					UnzoomAllMI.Enabled = true;
				}

				CheckSpecialFooterDisplay(xMin, xMax);
			}
		}

		/// <summary>
		/// Applies the snapshots from newest to oldest, so the axes end on the oldest one, the
		/// limits in place before the first recorded zoom, then clears the stack. With an empty
		/// stack xMin and xMax stay MaxValue, which makes CheckSpecialFooterDisplay return without
		/// change.
		/// </summary>
		private void UnzoomAllMI_Click(object sender, System.EventArgs e)
		{
			double xMin = double.MaxValue;
			double xMax = double.MaxValue;
			for (int i = ZoomData.Count-1; i >= 0; i--)
			{
				if (ZoomData.Count > 0 && ZoomData[i].GetType() == typeof(ZOOM) )
				{
					ZOOM undoZoom = (ZOOM)ZoomData[i];
					m_Linechart.ChartArea.AxisX.Min = undoZoom.MinX;
					m_Linechart.ChartArea.AxisX.Max = undoZoom.MaxX;

					xMin = undoZoom.MinX;
					xMax = undoZoom.MaxX;

					m_Linechart.ChartArea.AxisY.Min = undoZoom.MinY;
					m_Linechart.ChartArea.AxisY.Max = undoZoom.MaxY;
					m_Linechart.ChartArea.AxisY2.Min = undoZoom.MinY2;
					m_Linechart.ChartArea.AxisY2.Max = undoZoom.MaxY2;
					if (m_Linechart.ChartArea.AxisX.ValueLabels.Count > 0)
					{
						m_Linechart.ChartArea.AxisX.ValueLabels[0].Text = "";
						m_Linechart.ChartArea.AxisX.ValueLabels[0].NumericValue = undoZoom.MinX;
					}
				}
			}
			if (ZoomData.Count > 0)
				ZoomData.Clear();
			Unzoom1MI.Enabled = false;
			UnzoomAllMI.Enabled = false;

			CheckSpecialFooterDisplay(xMin, xMax);
		}

		/// <summary>
		/// Moves the value label back to the X axis start and clears its text.
		/// </summary>
		private void ResetLineMI_Click(object sender, System.EventArgs e)
		{
			if (this.m_Linechart.ChartArea.AxisX.ValueLabels.Count > 0)
			{
				this.m_Linechart.ChartArea.AxisX.ValueLabels[0].Text = "";
				this.m_Linechart.ChartArea.AxisX.ValueLabels[0].NumericValue = this.m_Linechart.ChartArea.AxisX.Min;
			}
		}

		/// <summary>
		/// Pushes the axis limits as they are when Transform fires onto ZoomData, enables Unzoom1
		/// and, from two steps on, UnzoomAll, moves the value label to the new X start in e and
		/// recomputes the footer for the X range in e.
		/// </summary>
		private void LineChart_Transform(object sender, C1.Win.C1Chart.TransformEventArgs e)
		{
			ZOOM zm = new ZOOM();
			zm.MinX = m_Linechart.ChartArea.AxisX.Min;
			zm.MaxX = m_Linechart.ChartArea.AxisX.Max;
			zm.MinY = m_Linechart.ChartArea.AxisY.Min;
			zm.MaxY = m_Linechart.ChartArea.AxisY.Max;
			zm.MinY2 = m_Linechart.ChartArea.AxisY2.Min;
			zm.MaxY2 = m_Linechart.ChartArea.AxisY2.Max;
			ZoomData.Add(zm);
			if (ZoomData.Count > 0)
				Unzoom1MI.Enabled = true;
			else
				Unzoom1MI.Enabled = false;
			if (ZoomData.Count > 1)
				UnzoomAllMI.Enabled = true;
			else
				UnzoomAllMI.Enabled = false;
			Area ARea = m_Linechart.ChartArea; 
			if (ARea.AxisX.ValueLabels.Count > 0)
			{
				ARea.AxisX.ValueLabels[0].Text = "";
				ARea.AxisX.ValueLabels[0].NumericValue = e.MinX;
			}

			CheckSpecialFooterDisplay(e.MinX, e.MaxX);
		}

		private void LineChart_MouseClick(object sender, MouseEventArgs e)
		{
		}
		
		/// <param name="MinValues"></param>
		/// <param name="MaxValues"></param>
		/// <param name="AverageValues"></param>
		/// <param name="xMin"></param>
		/// <param name="xMax"></param>
		public bool GetReducedValues(ref double[] MinValues, ref double[] MaxValues, ref double[] AverageValues, double xMin, double xMax)
		{
			// Computes per-series minimum, maximum and mean of Y over points with X in [xMin,
			// xMax] that aren't Hole values. Results are indexed group 0 series first, then group
			// 1. A series with no such point keeps MaxValue as minimum, MinValue as maximum and 0
			// as mean. Returns false without touching the arrays when there are no series, and
			// false on any exception.
			try
			{
				int count = 0;
				count = m_Linechart.ChartGroups.Group0.ChartData.SeriesList.Count;
				count += m_Linechart.ChartGroups.Group1.ChartData.SeriesList.Count;
				if (count > 0)
				{
					MinValues = new double[count];
					MaxValues = new double[count];
					AverageValues = new double[count];
					for (int i=0; i < m_Linechart.ChartGroups.Group0.ChartData.SeriesList.Count && i < count; i++)
					{
						MinValues[i] = double.MaxValue;
						MaxValues[i] = double.MinValue;
						AverageValues[i] = 0;
						double average = 0;
						int averageCount = 0;
						for (int j = 0; j < m_Linechart.ChartGroups.Group0.ChartData.SeriesList[i].Length; j ++)
						{
							double xVal = (double)m_Linechart.ChartGroups.Group0.ChartData.SeriesList[i].X[j];
							double yVal = (double)m_Linechart.ChartGroups.Group0.ChartData.SeriesList[i].Y[j];

							if (xVal >= xMin && xVal <= xMax && yVal != m_Linechart.ChartGroups.Group0.ChartData.Hole)
							{
								// Example: Y values 2, Hole and 6 inside the range give minimum 2,
								// maximum 6 and mean 4.
								MaxValues[i] = Math.Max(yVal, MaxValues[i]);
								MinValues[i] = Math.Min(yVal, MinValues[i]);
								average += yVal;
								averageCount += 1;
							}
						}
						if (averageCount != 0)
							AverageValues[i] = average / averageCount;
					}

					// Group 1
					int a = m_Linechart.ChartGroups.Group0.ChartData.SeriesList.Count;
					for (int i = a; i < a + m_Linechart.ChartGroups.Group1.ChartData.SeriesList.Count && i < count; i++)
					{
						MinValues[i] = double.MaxValue;
						MaxValues[i] = double.MinValue;
						AverageValues[i] = 0;
						double average = 0;
						int averageCount = 0;
						for (int j = 0; j < m_Linechart.ChartGroups.Group1.ChartData.SeriesList[i - a].Length; j ++)
						{
							double xVal = (double)m_Linechart.ChartGroups.Group1.ChartData.SeriesList[i - a].X[j];
							double yVal = (double)m_Linechart.ChartGroups.Group1.ChartData.SeriesList[i - a].Y[j];

							if (xVal >= xMin && xVal <= xMax && yVal != m_Linechart.ChartGroups.Group1.ChartData.Hole)
							{
								MaxValues[i] = Math.Max(yVal, MaxValues[i]);
								MinValues[i] = Math.Min(yVal, MinValues[i]);
								average += yVal;
								averageCount += 1;
							}
						}
						if (averageCount != 0)
							AverageValues[i] = average / averageCount;
					}
					return true;
				}
			}
			catch 
			{

			}
			return false;
		}

		/// <summary>
		/// Expands the saved header template: %Starttime% and %Endtime% become dd.MM.yyyy HH:mm:ss,
		/// %Duration% becomes total hours:minutes:seconds, a %Fontsize=n% token sets the header
		/// font size and is removed, and a typed backslash-n becomes a line break. Nothing happens
		/// without a template or while both times are MinValue. Errors are swallowed before the
		/// text is written, so the header text stays as it was.
		/// </summary>
		private void CheckSpeckSpecialHeaderDisplay()
		{
			try
			{
				if (!string.IsNullOrEmpty(m_HeaderSave))
				{
					string szHeader = m_HeaderSave;

					if (m_StartTime == DateTime.MinValue && m_EndTime == DateTime.MinValue)
						return ;

					szHeader = szHeader.Replace("%Starttime%", m_StartTime.ToString("dd.MM.yyyy HH:mm:ss"));
					szHeader = szHeader.Replace("%Endtime%", m_EndTime.ToString("dd.MM.yyyy HH:mm:ss"));
					TimeSpan span;
					int hours, days;
					if (m_StartTime == DateTime.MinValue || m_EndTime == DateTime.MinValue)
					{
						szHeader = szHeader.Replace("%Duration%", "00:00:00");
					}
					else
					{
						span = HighResClock.CalcTimeSpan(m_StartTime, m_EndTime);
						days = span.Days*24;
						// Days are folded into the hours, so a span of 1 day 2 h 3 min 4 s gives
						// 26:03:04 and hours may run past two digits.
						hours = days + span.Hours;
						szHeader = szHeader.Replace("%Duration%", hours.ToString("00") + ":" + span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00"));
					}

					int index = szHeader.IndexOf("%Fontsize=");
					int index1 = -1;
					if (index != -1)
					{
						// index + 10 skips the ten characters of %Fontsize=, and the size is
						// parsed with the current culture; e.g. A%Fontsize=14%B sets size 14 and
						// leaves AB.
						string szPart = szHeader.Substring(index+10);
						index1 = szPart.IndexOf("%");
						if (index1 != -1)
						{
							szPart = szPart.Substring(0, index1);
							m_Linechart.Header.Style.Font = new Font(m_Linechart.Header.Style.Font.Name, 
								Convert.ToSingle(szPart), this.m_Linechart.Header.Style.Font.Style);
							szHeader = szHeader.Replace("%Fontsize=" + szPart + "%", "");
						}
					}

					string test = szHeader.Replace("\\n","\n");
					m_Linechart.Header.Text = test;
				}
			}
			catch{}
		}

		/// <summary>
		/// Builds the footer from the saved template, one line per series: %Minimum%, %Maximum% and
		/// %Average% come from GetReducedValues over [xMin, xMax], %ItemID% is the series label,
		/// and an optional %Format=fmt% token sets the number format, default 0.0, and is removed.
		/// Lines are joined with line breaks and written through the Footer setter, which leaves
		/// the template alone. Sentinel bounds skip the update, and errors are swallowed.
		/// </summary>
		private void CheckSpecialFooterDisplay(double xMin, double xMax)
		{
			try
			{
				if (!string.IsNullOrEmpty(m_FooterSave))
				{
					double[] MinValues = null;
					double[] MaxValues = null;
					double[] AverageValues = null;
					string szFooter = "";
					string szFooterSave = m_FooterSave;

					if (xMin == double.MaxValue || xMin == double.MinValue || xMax == double.MinValue || xMax == double.MaxValue)
						return ;
					this.GetReducedValues(ref MinValues, ref MaxValues, ref AverageValues, xMin, xMax);

					if (MinValues != null && MaxValues != null && AverageValues != null)
					{
						string szFormat = "0.0";
						string[] szResArray = new string[MinValues.Length];

						// start + 8 skips the eight characters of %Format=. Example: the template
						// %ItemID%: %Average% %Format=0.00% with series A averaging 3.456 gives
						// the line A: 3.46 followed by a space.
						int start = szFooterSave.IndexOf("%Format=");
						if (start != -1)
						{
							string part = szFooterSave.Substring(start+8);
							start = part.IndexOf("%");
							if (start != -1)
							{
								szFormat = part.Substring(0,start);
								szFooterSave = szFooterSave.Replace("%Format=" + szFormat + "%", "");
							}
						}
						for (int i=0; i < MinValues.Length; i++)
						{
							string min = MinValues[i].ToString(szFormat);
							string max = MaxValues[i].ToString(szFormat);
							string ave = AverageValues[i].ToString(szFormat);
							szResArray[i] = szFooterSave;
							szResArray[i] = szResArray[i].Replace("%Minimum%", min);
							szResArray[i] = szResArray[i].Replace("%Maximum%", max);
							szResArray[i] = szResArray[i].Replace("%Average%", ave);
							// Indices past the left group map onto the right group, the same order
							// GetReducedValues uses.
							if (i < m_Linechart.ChartGroups.Group0.ChartData.SeriesList.Count)
							{
								szResArray[i] = szResArray[i].Replace("%ItemID%", m_Linechart.ChartGroups.Group0.ChartData.SeriesList[i].Label);
							}
							else
							{
								int pos =  m_Linechart.ChartGroups.Group0.ChartData.SeriesList.Count;
								szResArray[i] = szResArray[i].Replace("%ItemID%", m_Linechart.ChartGroups.Group1.ChartData.SeriesList[i - pos].Label);
							}
						}
						// Empty lines are left out, and a line break goes only between lines.
						for (int i=0; i < szResArray.Length; i++)
						{
							if (!string.IsNullOrEmpty(szResArray[i]))
							{
								if (!string.IsNullOrEmpty(szFooter))
									szFooter += "\n";
								szFooter += szResArray[i];
							}
						}
						this.Footer = szFooter;
					}
				}
			}
			catch{}
		}
		#endregion 
	} // LineDia2His
} // NorlaRel
