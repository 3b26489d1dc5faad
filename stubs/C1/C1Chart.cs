// Stand-in for ComponentOne's 2D chart (namespace C1.Win.C1Chart): the line and bar charts of the diagrams.
// How it works here: C1Chart is a control that holds a ZedGraph 5.2.1 graph. The forms set the chart's own object
// model (ChartArea axes, ChartGroups with their series, header, footer, legend, alarm zones, value labels); each time
// the chart is painted that model is copied into the ZedGraph pane (group 0 on the Y axis, group 1 on Y2, points
// equal to ChartData.Hole left out). Zooming and panning raise Transform; a moveable value label is dragged with the
// mouse and raises ValueChanged. PropBag and Save/LoadChartFromString hold the model's settings as XML.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using ZedGraph;

namespace C1.Win.C1Chart
{
    public enum CompassEnum { North, South, East, West }
    public enum LabelCompassEnum { Auto, North, South, East, West, NorthEast, NorthWest, SouthEast, SouthWest, Center }
    public enum LinePatternEnum { Solid, Dash, Dot, DashDot, DashDotDot, None }
    public enum SymbolShapeEnum { None, Dot, Box, Tri, Diamond, Star, VerticalLine, HorizontalLine, Cross, Circle, Square, InvertedTri, OpenTri, OpenInvertedTri, OpenDiamond, DiagCross }
    public enum FitTypeEnum { Line, Spline, Beziers }
    public enum AlarmZoneShapeEnum { Rectangle, Ellipse, Polygon }
    public enum PolygonSourceEnum { PolygonData, Chart, ChartDataSeries }
    public enum ValueLabelAppearanceEnum { None, TriangleMarker, ArrowMarker, Label }
    public enum AnnotationMethodEnum { Values, ValueLabels, Mixed, DataLabels }
    public enum FormatEnum { NumericGeneral, NumericManual, NumericCurrency, NumericPercentage, NumericScientific, ScientificE, NumberGeneral, DateGeneral, DateManual, DateLong, DateShort, DateShortTime, DateLongTime, DateMonth, DateYear, LongTime, ShortTime, HourMin, MilliTime, GeneralDateTime, ShortTimeLongDate, NoLabel }
    [Flags] public enum AxisFlagEnum { None = 0, AxisX = 1, AxisY = 2, AxisY2 = 4, AxesXY = 3, AxesAll = 7 }
    public enum Chart2DTypeEnum { XYPlot, Bar, Pie, Area, HiLo, Step }
    public enum RotationEnum { Rotate0, Rotate90, Rotate180, Rotate270 }
    public enum AttachMethodEnum { Coordinate, DataCoordinate, DataIndex }
    public enum AlignHorzEnum { Near, Center, Far, Left = Near, Right = Far }
    public enum BorderStyleEnum { None, Solid, Dash, Dot, DashDot, DashDotDot, Double, Raised, Inset, Groove, Ridge }

    public class TransformEventArgs : EventArgs
    {
        public double MinX, MaxX, MinY, MaxY, MinY2, MaxY2; public bool Cancel;
    }
    public class DrawDataSeriesEventArgs : EventArgs
    {
        public int GroupIndex, SeriesIndex; public ChartDataSeries Series;
    }
    public class ShowTooltipEventArgs : EventArgs
    {
        public int GroupIndex, SeriesIndex, PointIndex; public string TooltipText;
    }
    public delegate void TransformEventHandler(object sender, TransformEventArgs e);
    public delegate void DrawDataSeriesEventHandler(object sender, DrawDataSeriesEventArgs e);
    public delegate void ShowTooltipEventHandler(object sender, ShowTooltipEventArgs e);

    public class ChartBorder { public BorderStyleEnum BorderStyle; public int Thickness = 1; public Color Color = Color.Black; }
    public class Style
    {
        public Color BackColor = Color.Empty, ForeColor = Color.Black; public Font Font = Control.DefaultFont;
        public ChartBorder Border { get; } = new ChartBorder();
        public AlignHorzEnum HorizontalAlignment;
    }

    /// <summary>Title text (header or footer).</summary>
    public class Title
    {
        public string Text = ""; public bool Visible; public CompassEnum Compass; public Style Style { get; } = new Style();
        public Point Location = new Point(-1, -1);
    }
    public class Legend { public bool Visible; public CompassEnum Compass = CompassEnum.East; public string Text = ""; public Style Style { get; } = new Style(); }

    public class ValueLabel
    {
        public double NumericValue; public string Text = ""; public Color Color = Color.Black; public bool GridLine, Moveable;
        public int MarkerSize = 8; public ValueLabelAppearanceEnum Appearance;
        public DateTime DateTimeValue { get { return DateTime.FromOADate(NumericValue); } set { NumericValue = value.ToOADate(); } }
        public event EventHandler ValueChanged;
        internal void OnValueChanged() { if (ValueChanged != null) ValueChanged(this, EventArgs.Empty); }
    }
    public class ValueLabelsCollection : List<ValueLabel>
    {
        public ValueLabel AddNewLabel() { var v = new ValueLabel(); Add(v); return v; }
        public ValueLabel Add(double value, string text) { var v = AddNewLabel(); v.NumericValue = value; v.Text = text; return v; }
    }

    public class GridStyle
    {
        readonly Axis _axis; double _spacing; internal GridStyle(Axis axis) { _axis = axis; }
        public bool Visible; public bool AutoSpace = true; public LinePatternEnum Pattern = LinePatternEnum.Dash; public Color Color = Color.LightGray;
        double _step, _min, _max;
        /// <summary>The step drawn last, recorded with the axis range it was drawn for.</summary>
        internal double _drawn { set { _step = value; _min = _axis.Min; _max = _axis.Max; } }
        /// <summary>Distance of the grid lines; with AutoSpace the step drawn while the axis keeps the range drawn (else a fifth of the range).</summary>
        public double Spacing
        {
            get { if (!AutoSpace && _spacing > 0) return _spacing; if (_step > 0 && _axis.Min == _min && _axis.Max == _max) return _step; double r = Math.Abs(_axis.Max - _axis.Min); return r > 0 ? r / 5 : 1; }
            set { _spacing = value; AutoSpace = false; }
        }
    }

    public class Axis
    {
        internal Axis(bool visible) { Visible = visible; GridMajor = new GridStyle(this); GridMinor = new GridStyle(this); }
        public double Min, Max = 1, Origin, UnitMajor, UnitMinor;
        public bool AutoMin = true, AutoMax = true, AutoMajor = true, AutoMinor = true, AutoOrigin = true, Visible, Reversed, IsLogarithmic;
        public string Text = "", AnnoFormatString = "";
        public FormatEnum AnnoFormat = FormatEnum.NumericGeneral;
        public AnnotationMethodEnum AnnoMethod;
        public CompassEnum Compass;
        public RotationEnum Rotation, AnnotationRotation;
        public Color ForeColor = Color.Black;
        public Font Font = Control.DefaultFont;
        public GridStyle GridMajor { get; private set; }
        public GridStyle GridMinor { get; private set; }
        public ValueLabelsCollection ValueLabels { get; } = new ValueLabelsCollection();
        public int TickLabels;
        public void SetMinMax(double min, double max) { Min = min; Max = max; AutoMin = AutoMax = false; }
    }

    public class AlarmZonePolygonData
    {
        public PolygonSourceEnum PolygonSource; public int SeriesIndex, GroupIndex;
        public ChartDataArray X { get; } = new ChartDataArray();
        public ChartDataArray Y { get; } = new ChartDataArray();
    }
    public class AlarmZone
    {
        public string Name = ""; public Color BackColor = Color.FromArgb(80, Color.Red), ForeColor = Color.Black; public bool Visible = true;
        public AlarmZoneShapeEnum Shape; public double NearExtent, FarExtent, UpperExtent, LowerExtent; public int GroupIndex;
        public AlarmZonePolygonData PolygonData { get; } = new AlarmZonePolygonData();
    }
    public class AlarmZonesCollection : List<AlarmZone>
    {
        public AlarmZone AddNewZone() { var z = new AlarmZone(); Add(z); return z; }
        public AlarmZone this[string name] { get { return this.FirstOrDefault(z => z.Name == name); } }
    }
    public class PlotArea
    {
        public Color BackColor = Color.White; public Point Location; public Size Size;
        public AlarmZonesCollection AlarmZones { get; } = new AlarmZonesCollection();
        public Style Style { get; } = new Style();
    }
    public class Margins
    {
        public int Left, Top, Right, Bottom;
        public void SetMargins(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    }
    public class Area
    {
        public Axis AxisX { get; } = new Axis(true);
        public Axis AxisY { get; } = new Axis(true);
        public Axis AxisY2 { get; } = new Axis(false);
        public PlotArea PlotArea { get; } = new PlotArea();
        public Margins Margins { get; } = new Margins();
        public Style Style { get; } = new Style();
        public Point Location; public Size Size; public bool Inverted, Visible = true;
    }

    /// <summary>The values of one coordinate of a series.</summary>
    public class ChartDataArray : IEnumerable
    {
        internal readonly List<double> _v = new List<double>();
        static int s_stamps; internal int _stamp;   // each change stamps the array anew, so that the chart's timer sees the data changed
        internal static double ToDouble(object o) { return o is DateTime ? ((DateTime)o).ToOADate() : System.Convert.ToDouble(o, CultureInfo.InvariantCulture); }
        public object this[int i]
        {
            get { return _v[i]; }
            set { while (_v.Count <= i) _v.Add(0); _v[i] = ToDouble(value); _stamp = ++s_stamps; }
        }
        public int Length { get { return _v.Count; } set { while (_v.Count > value) _v.RemoveAt(_v.Count - 1); while (_v.Count < value) _v.Add(0); _stamp = ++s_stamps; } }
        public int Add(object val) { _v.Add(ToDouble(val)); _stamp = ++s_stamps; return _v.Count - 1; }
        public void Clear() { _v.Clear(); _stamp = ++s_stamps; }
        public void RemoveAt(int i) { _v.RemoveAt(i); _stamp = ++s_stamps; }
        public void CopyDataIn(object data) { _v.Clear(); foreach (object o in (IEnumerable)data) _v.Add(ToDouble(o)); _stamp = ++s_stamps; }
        public object CopyDataOut() { return _v.ToArray(); }
        public IEnumerator GetEnumerator() { return _v.GetEnumerator(); }
    }
    public class PointData
    {
        readonly ChartDataSeries _s; internal PointData(ChartDataSeries s) { _s = s; }
        public int Length { get { return Math.Max(_s.X.Length, _s.Y.Length); } set { _s.X.Length = value; _s.Y.Length = value; } }
    }
    public class LineStyle { public Color Color = Color.Black; public LinePatternEnum Pattern; public int Thickness = 1; }
    public class SymbolStyle { public Color Color = Color.Black, OutlineColor = Color.Black; public SymbolShapeEnum Shape; public int Size = 5, OutlineWidth = 1; }
    public class FillStyle { public Color Color1 = Color.Empty, Color2 = Color.Empty; }
    public class FitStyle { public FitTypeEnum FitType; }

    public interface ISeries { ChartDataArray X { get; } ChartDataArray Y { get; } string Label { get; set; } }
    public class ChartDataSeries : ISeries
    {
        public ChartDataSeries() { PointData = new PointData(this); }
        public ChartDataArray X { get; } = new ChartDataArray();
        public ChartDataArray Y { get; } = new ChartDataArray();
        public PointData PointData { get; private set; }
        public int Length { get { return PointData.Length; } set { PointData.Length = value; } }
        public string Label { get; set; } = "";
        public string TooltipText = "", Name = "";
        public object Tag;
        public bool Display = true, LegendEntry = true;
        public LineStyle LineStyle { get; } = new LineStyle();
        public SymbolStyle SymbolStyle { get; } = new SymbolStyle();
        public FillStyle FillStyle { get; } = new FillStyle();
        public FitStyle FitStyle { get; } = new FitStyle();
        public FitTypeEnum FitType { get { return FitStyle.FitType; } set { FitStyle.FitType = value; } }
    }
    public class ChartDataSeriesCollection : CollectionBase
    {
        public ChartDataSeries AddNewSeries() { var s = new ChartDataSeries(); List.Add(s); return s; }
        public ChartDataSeries this[int i] { get { return (ChartDataSeries)List[i]; } }
        public int Add(ChartDataSeries s) { return List.Add(s); }
        public int IndexOf(ChartDataSeries s) { return List.IndexOf(s); }
        public void Remove(ChartDataSeries s) { List.Remove(s); }
    }
    public class ChartData
    {
        public ChartDataSeriesCollection SeriesList { get; } = new ChartDataSeriesCollection();
        public ChartDataSeries this[int i] { get { return SeriesList[i]; } }
        public double Hole = float.MaxValue;
    }
    public class ChartGroup
    {
        public ChartData ChartData { get; } = new ChartData();
        public Chart2DTypeEnum ChartType; public string Name = ""; public bool Visible = true;
    }
    public class ChartGroups : IEnumerable
    {
        public ChartGroup Group0 { get; } = new ChartGroup();
        public ChartGroup Group1 { get; } = new ChartGroup();
        public ChartGroup this[int i] { get { return i == 0 ? Group0 : Group1; } }
        public int Count { get { return 2; } }
        public IEnumerator GetEnumerator() { yield return Group0; yield return Group1; }
    }

    public class AttachMethodData { public double X, Y; public int GroupIndex, SeriesIndex, PointIndex; }
    public class Label
    {
        public string Text = "", Name = ""; public bool Visible = true, Connected; public LabelCompassEnum Compass; public int Offset;
        public AttachMethodEnum AttachMethod; public AttachMethodData AttachMethodData { get; } = new AttachMethodData();
        public Style Style { get; } = new Style(); public Size Size;
    }
    public class LabelsCollection : List<Label>
    {
        public Label AddNewLabel() { var l = new Label(); Add(l); return l; }
        public Label this[string name] { get { return Find(l => l.Name == name); } }
    }
    public class ChartLabels
    {
        public Label this[string name] { get { return LabelsCollection.Find(l => l.Name == name); } }
        public Label this[int i] { get { return LabelsCollection[i]; } }
        public LabelsCollection LabelsCollection { get; } = new LabelsCollection(); public Style DefaultLabelStyle { get; } = new Style(); }

    public class Action { public AxisFlagEnum Axis = AxisFlagEnum.AxesXY; public Keys Modifier; public MouseButtons MouseButton; public string Name = ""; }
    public class ActionCollection : List<Action> { }
    /// <summary>Mouse actions: 0 rotate, 1 scale, 2 translate (pan), 3 zoom, as the forms set them.</summary>
    public class Interaction
    {
        public Interaction() { for (int i = 0; i < 4; i++) Actions.Add(new Action()); }
        public bool Enabled, IsDefault = true;
        public ActionCollection Actions { get; } = new ActionCollection();
        public string RotateData { get { return Data(0); } set { Data(0, value); } }
        public string ScaleData { get { return Data(1); } set { Data(1, value); } }
        public string TranslationData { get { return Data(2); } set { Data(2, value); } }
        public string ZoomData { get { return Data(3); } set { Data(3, value); } }
        string Data(int i) { var a = Actions[i]; return a.Axis + ";" + a.Modifier + ";" + a.MouseButton; }
        void Data(int i, string text)
        {
            string[] p = (text ?? "").Split(';'); if (p.Length < 3) return;
            AxisFlagEnum ax; Keys k; MouseButtons b;
            if (Enum.TryParse(p[0], out ax)) Actions[i].Axis = ax;
            if (Enum.TryParse(p[1], out k)) Actions[i].Modifier = k;
            if (Enum.TryParse(p[2], out b)) Actions[i].MouseButton = b;
        }
    }
    public class ChartToolTip { public bool Enabled; public int InitialDelay = 500; }

    public class C1Chart : UserControl, System.ComponentModel.ISupportInitialize
    {
        /// <summary>The ZedGraph control; it takes the chart's model each time it paints.</summary>
        class Graph : ZedGraphControl
        {
            internal C1Chart Owner;
            protected override void OnPaint(PaintEventArgs e) { if (Owner._repaint) Owner.Sync(); base.OnPaint(e); }
        }
        readonly ZedGraphControl _zg;
        readonly Timer _timer = new Timer { Interval = 500 };   // data added to the series shows without a call to Refresh
        int _synced;   // Signature() when the model was last copied: the timer draws again only when it changed (each drawing copies the whole model)
        ValueLabel _drag; Axis _dragAxis;

        public C1Chart()
        {
            _zg = new Graph { Owner = this, Dock = DockStyle.Fill, IsShowContextMenu = false, IsEnableZoom = false, IsEnableHPan = false, IsEnableVPan = false, IsShowPointValues = false };
            _zg.GraphPane.Border.IsVisible = false; _zg.GraphPane.Title.IsVisible = false;
            Controls.Add(_zg);
            _zg.ZoomEvent += OnZoom;
            _zg.MouseDownEvent += OnZgMouseDown; _zg.MouseMoveEvent += OnZgMouseMove; _zg.MouseUpEvent += OnZgMouseUp;
            _zg.PointValueEvent += OnPointValue;
            _zg.MouseClick += (s, e) => OnMouseClick(e); _zg.MouseDoubleClick += (s, e) => OnMouseDoubleClick(e);
            _zg.MouseMove += (s, e) => OnMouseMove(e); _zg.MouseDown += (s, e) => OnMouseDown(e); _zg.MouseUp += (s, e) => OnMouseUp(e);
            _timer.Tick += (s, e) => { if (Visible && IsHandleCreated && _repaint && Signature() != _synced) _zg.Invalidate(); };
            _timer.Start();
            Header.Visible = true; Legend.Visible = true;
        }

        public Area ChartArea { get; } = new Area();
        public ChartGroups ChartGroups { get; } = new ChartGroups();
        public Title Header { get; } = new Title { Compass = CompassEnum.North };
        public Title Footer { get; } = new Title { Compass = CompassEnum.South };
        public Legend Legend { get; } = new Legend();
        public ChartLabels ChartLabels { get; } = new ChartLabels();
        public Interaction Interaction { get; } = new Interaction();
        public ChartToolTip ToolTip { get; } = new ChartToolTip();
        public Style Style { get; } = new Style();
        public bool UseAntiAliasedGraphics { get; set; }

        public event TransformEventHandler Transform;
        public event DrawDataSeriesEventHandler DrawDataSeries;
        public event ShowTooltipEventHandler ShowTooltip;

        public void BeginInit() { }
        public void EndInit() { Invalidate(); }
        public void Reset() { foreach (ChartGroup g in ChartGroups) g.ChartData.SeriesList.Clear(); ChartArea.PlotArea.AlarmZones.Clear(); Invalidate(); }
        bool _repaint = true;
        /// <summary>False holds the drawing while data is loaded; true draws again.</summary>
        public bool Repaint { get { return _repaint; } set { _repaint = value; if (value) _zg.Invalidate(); } }
        protected override void OnInvalidated(InvalidateEventArgs e) { base.OnInvalidated(e); _zg.Invalidate(); }
        protected override void Dispose(bool disposing) { if (disposing) _timer.Dispose(); base.Dispose(disposing); }

        /// <summary>The model's parts that change without a call to Refresh: the series' data, the axes' ranges and their value labels (a form moves a second chart's marker with the first's).</summary>
        int Signature()
        {
            int h = 0;
            unchecked
            {
                foreach (ChartGroup g in ChartGroups) foreach (ChartDataSeries s in g.ChartData.SeriesList) h = h * 31 + s.X._stamp * 7 + s.Y._stamp + 1;
                foreach (var a in new[] { ChartArea.AxisX, ChartArea.AxisY, ChartArea.AxisY2 })
                {
                    h = h * 31 + (a.Min.GetHashCode() ^ a.Max.GetHashCode() * 7);
                    foreach (ValueLabel v in a.ValueLabels) h = h * 31 + (v.NumericValue.GetHashCode() ^ v.Text.GetHashCode());
                }
            }
            return h;
        }

        static readonly SymbolType[] Symbols = { SymbolType.None, SymbolType.Circle, SymbolType.Square, SymbolType.Triangle, SymbolType.Diamond, SymbolType.Star, SymbolType.VDash, SymbolType.HDash, SymbolType.Plus, SymbolType.Circle, SymbolType.Square, SymbolType.TriangleDown, SymbolType.Triangle, SymbolType.TriangleDown, SymbolType.Diamond, SymbolType.XCross };
        static readonly DashStyle[] Dashes = { DashStyle.Solid, DashStyle.Dash, DashStyle.Dot, DashStyle.DashDot, DashStyle.DashDotDot, DashStyle.Solid };
        static LegendPos Pos(CompassEnum c) { return c == CompassEnum.North ? LegendPos.Top : c == CompassEnum.South ? LegendPos.Bottom : c == CompassEnum.West ? LegendPos.Left : LegendPos.Right; }

        static string NetFormat(Axis a)
        {
            switch (a.AnnoFormat)
            {
                case FormatEnum.DateManual: case FormatEnum.NumericManual: return a.AnnoFormatString;
                case FormatEnum.DateShort: return "d"; case FormatEnum.DateLong: return "D"; case FormatEnum.DateShortTime: return "g";
                case FormatEnum.DateLongTime: case FormatEnum.GeneralDateTime: return "G"; case FormatEnum.ShortTimeLongDate: return "D t";
                case FormatEnum.LongTime: return "T"; case FormatEnum.ShortTime: case FormatEnum.HourMin: return "t";
                case FormatEnum.MilliTime: return "HH:mm:ss.fff"; case FormatEnum.DateMonth: return "MMM"; case FormatEnum.DateYear: return "yyyy";
                case FormatEnum.ScientificE: case FormatEnum.NumericScientific: return "0.###E+0";
                case FormatEnum.NumericPercentage: return "P"; case FormatEnum.NumericCurrency: return "C";
                default: return "g";
            }
        }
        static bool IsDate(FormatEnum f) { return f >= FormatEnum.DateGeneral && f <= FormatEnum.ShortTimeLongDate; }

        void SyncAxis(ZedGraph.Axis z, Axis a, bool x)
        {
            z.IsVisible = a.Visible; z.Title.Text = a.Text; z.Title.FontSpec.FontColor = a.ForeColor; z.Color = a.ForeColor;
            z.Scale.FontSpec.FontColor = a.ForeColor;
            z.Title.FontSpec.Angle = 0;
            if (x) z.Type = IsDate(a.AnnoFormat) ? AxisType.Date : AxisType.Linear;
            z.Scale.Format = NetFormat(a);
            z.Scale.MinAuto = a.AutoMin; z.Scale.MaxAuto = a.AutoMax;
            if (!a.AutoMin) z.Scale.Min = a.Min; if (!a.AutoMax) z.Scale.Max = a.Max;
            z.Scale.MajorStepAuto = a.AutoMajor || a.UnitMajor <= 0; if (!z.Scale.MajorStepAuto) z.Scale.MajorStep = a.UnitMajor;
            z.Scale.IsReverse = a.Reversed;
            z.Scale.MajorStepAuto = z.Scale.MajorStepAuto && a.GridMajor.AutoSpace; if (!a.GridMajor.AutoSpace) z.Scale.MajorStep = a.GridMajor.Spacing;
            z.MajorGrid.IsVisible = a.GridMajor.Visible; z.MajorGrid.Color = a.GridMajor.Color;
            z.Scale.IsVisible = a.AnnoFormat != FormatEnum.NoLabel && a.AnnoMethod != AnnotationMethodEnum.ValueLabels;
        }

        /// <summary>Copies the chart's model into the ZedGraph pane.</summary>
        void Sync()
        {
            GraphPane p = _zg.GraphPane;
            p.Rect = new RectangleF(0, 0, Math.Max(1, _zg.Width), Math.Max(1, _zg.Height));
            p.CurveList.Clear(); p.GraphObjList.Clear();
            p.Fill = new Fill(BackColor); p.Chart.Fill = new Fill(ChartArea.PlotArea.BackColor);
            p.Title.IsVisible = Header.Visible && Header.Text.Length > 0; p.Title.Text = Header.Text;
            if (Header.Style.Font != null) { p.Title.FontSpec.Family = Header.Style.Font.Name; p.Title.FontSpec.Size = Header.Style.Font.Size * 1.4f; }
            p.Legend.IsVisible = Legend.Visible; p.Legend.Position = Pos(Legend.Compass);
            SyncAxis(p.XAxis, ChartArea.AxisX, true); SyncAxis(p.YAxis, ChartArea.AxisY, false); SyncAxis(p.Y2Axis, ChartArea.AxisY2, false);
            p.Y2Axis.IsVisible = ChartArea.AxisY2.Visible;
            for (int g = 0; g < 2; g++)
            {
                ChartGroup grp = ChartGroups[g]; if (!grp.Visible) continue;
                for (int i = 0; i < grp.ChartData.SeriesList.Count; i++)
                {
                    ChartDataSeries s = grp.ChartData.SeriesList[i]; if (!s.Display) continue;
                    if (DrawDataSeries != null) DrawDataSeries(this, new DrawDataSeriesEventArgs { GroupIndex = g, SeriesIndex = i, Series = s });
                    var pts = new PointPairList(); int n = Math.Min(s.X.Length, s.Y.Length);
                    for (int k = 0; k < n; k++)
                    {
                        double y = s.Y._v[k];
                        pts.Add(s.X._v[k], y == grp.ChartData.Hole || (float)y == (float)grp.ChartData.Hole ? PointPair.Missing : y);
                    }
                    CurveItem c;
                    if (grp.ChartType == Chart2DTypeEnum.Bar)
                        c = new BarItem(s.Label, pts, s.FillStyle.Color1.IsEmpty ? s.LineStyle.Color : s.FillStyle.Color1);
                    else
                    {
                        var li = new LineItem(s.Label, pts, s.LineStyle.Color, Symbols[(int)s.SymbolStyle.Shape]);
                        li.Line.IsVisible = s.LineStyle.Pattern != LinePatternEnum.None; li.Line.Style = Dashes[(int)s.LineStyle.Pattern];
                        li.Line.Width = s.LineStyle.Thickness; li.Line.IsSmooth = s.FitType != FitTypeEnum.Line;
                        li.Symbol.Size = s.SymbolStyle.Size; li.Symbol.Border.Color = s.SymbolStyle.OutlineColor; li.Symbol.Border.Width = s.SymbolStyle.OutlineWidth;
                        bool open = s.SymbolStyle.Shape >= SymbolShapeEnum.OpenTri || s.SymbolStyle.Shape == SymbolShapeEnum.Circle || s.SymbolStyle.Shape == SymbolShapeEnum.Square;
                        li.Symbol.Fill = open ? new Fill(Color.Transparent) : new Fill(s.SymbolStyle.Color);
                        if (!s.FillStyle.Color1.IsEmpty && s.FillStyle.Color1 != Color.Transparent && grp.ChartType == Chart2DTypeEnum.Area) li.Line.Fill = new Fill(s.FillStyle.Color1);
                        c = li;
                    }
                    c.IsY2Axis = g == 1; c.Tag = s; c.Label.IsVisible = s.LegendEntry && s.Label.Length > 0;
                    p.CurveList.Add(c);
                }
            }
            foreach (AlarmZone z in ChartArea.PlotArea.AlarmZones)
            {
                if (!z.Visible) continue;
                CoordType ct = z.GroupIndex == 1 ? CoordType.AxisXY2Scale : CoordType.AxisXYScale;
                if (z.Shape == AlarmZoneShapeEnum.Polygon)
                {
                    PointD[] poly = ZonePolygon(z); if (poly.Length < 3) continue;
                    p.GraphObjList.Add(new PolyObj(poly, Color.Empty, z.BackColor) { ZOrder = ZOrder.E_BehindCurves, IsClosedFigure = true, Location = { CoordinateFrame = ct } });
                }
                else
                {
                    double x1 = Math.Min(z.NearExtent, z.FarExtent), x2 = Math.Max(z.NearExtent, z.FarExtent), y1 = Math.Min(z.LowerExtent, z.UpperExtent), y2 = Math.Max(z.LowerExtent, z.UpperExtent);
                    GraphObj o = z.Shape == AlarmZoneShapeEnum.Ellipse
                        ? (GraphObj)new EllipseObj(x1, y2, x2 - x1, y2 - y1, Color.Empty, z.BackColor) : new BoxObj(x1, y2, x2 - x1, y2 - y1, Color.Empty, z.BackColor);
                    o.ZOrder = ZOrder.E_BehindCurves; o.Location.CoordinateFrame = ct; p.GraphObjList.Add(o);
                }
            }
            var left = new List<TextObj>();   // the value labels of a left Y axis annotated with them: ZedGraph, its own labels hidden, leaves them no room
            foreach (var ax in new[] { ChartArea.AxisX, ChartArea.AxisY, ChartArea.AxisY2 })
                foreach (ValueLabel v in ax.ValueLabels)
                {
                    bool isX = ax == ChartArea.AxisX;
                    if (v.GridLine || v.Appearance == ValueLabelAppearanceEnum.TriangleMarker)
                    {
                        var line = isX ? new LineObj(v.Color, v.NumericValue, 0, v.NumericValue, 1) : new LineObj(v.Color, 0, v.NumericValue, 1, v.NumericValue);
                        line.Location.CoordinateFrame = isX ? CoordType.XScaleYChartFraction : ax == ChartArea.AxisY2 ? CoordType.XChartFractionY2Scale : CoordType.XChartFractionYScale;
                        line.Line.Width = v.Appearance == ValueLabelAppearanceEnum.TriangleMarker ? 2 : 1; p.GraphObjList.Add(line);
                    }
                    if (ax.AnnoMethod != AnnotationMethodEnum.Values && v.Text.Length > 0)
                    {
                        var t = isX ? new TextObj(v.Text, v.NumericValue, 1.01, CoordType.XScaleYChartFraction, AlignH.Center, AlignV.Top)
                                    : new TextObj(v.Text, -0.01, v.NumericValue, ax == ChartArea.AxisY2 ? CoordType.XChartFractionY2Scale : CoordType.XChartFractionYScale, AlignH.Right, AlignV.Center);
                        t.FontSpec.Border.IsVisible = false; t.FontSpec.Fill.IsVisible = false; t.FontSpec.FontColor = v.Color; t.FontSpec.Size = 9;
                        p.GraphObjList.Add(t);
                        if (ax == ChartArea.AxisY && ax.Visible && ax.AnnoMethod == AnnotationMethodEnum.ValueLabels) left.Add(t);
                    }
                }
            foreach (Label l in ChartLabels.LabelsCollection)
            {
                if (!l.Visible || l.Text.Length == 0) continue;
                var t = new TextObj(l.Text, l.AttachMethodData.X, l.AttachMethodData.Y, l.AttachMethod == AttachMethodEnum.Coordinate ? CoordType.PaneFraction : CoordType.AxisXYScale, AlignH.Left, AlignV.Top);
                if (l.AttachMethod == AttachMethodEnum.Coordinate) { t.Location.X = l.AttachMethodData.X / Math.Max(1, Width); t.Location.Y = l.AttachMethodData.Y / Math.Max(1, Height); }
                t.FontSpec.FontColor = l.Style.ForeColor; t.FontSpec.Fill = new Fill(l.Style.BackColor.IsEmpty ? Color.White : l.Style.BackColor);
                t.FontSpec.Border.IsVisible = l.Style.Border.BorderStyle != BorderStyleEnum.None;
                p.GraphObjList.Add(t);
            }
            if (Footer.Visible && Footer.Text.Length > 0)
                p.GraphObjList.Add(new TextObj(Footer.Text, 0.5, 0.99, CoordType.PaneFraction, AlignH.Center, AlignV.Bottom) { FontSpec = { Border = { IsVisible = false }, Fill = { IsVisible = false } } });
            p.Margin.Right = ChartArea.Margins.Right; p.Margin.Top = ChartArea.Margins.Top;
            p.Margin.Bottom = ChartArea.Margins.Bottom + (Footer.Visible && Footer.Text.Length > 0 ? 14 : 0);
            using (Graphics gr = _zg.CreateGraphics())
            {   // the left margin widened by the widest of those labels and their gap to the plot area
                float f = p.CalcScaleFactor(), lw = left.Count == 0 ? 0 : left.Max(t => t.FontSpec.BoundingBox(gr, t.Text, f).Width);
                p.Margin.Left = ChartArea.Margins.Left + (lw > 0 ? (lw + 0.01f * p.Rect.Width) / f : 0);
                p.AxisChange(gr);
            }
            // the axes keep the ranges drawn, as the original control reports them
            if (ChartArea.AxisX.AutoMin) ChartArea.AxisX.Min = p.XAxis.Scale.Min; if (ChartArea.AxisX.AutoMax) ChartArea.AxisX.Max = p.XAxis.Scale.Max;
            if (ChartArea.AxisY.AutoMin) ChartArea.AxisY.Min = p.YAxis.Scale.Min; if (ChartArea.AxisY.AutoMax) ChartArea.AxisY.Max = p.YAxis.Scale.Max;
            if (ChartArea.AxisY2.AutoMin) ChartArea.AxisY2.Min = p.Y2Axis.Scale.Min; if (ChartArea.AxisY2.AutoMax) ChartArea.AxisY2.Max = p.Y2Axis.Scale.Max;
            ChartArea.AxisX.GridMajor._drawn = p.XAxis.Scale.MajorStep; ChartArea.AxisY.GridMajor._drawn = p.YAxis.Scale.MajorStep; ChartArea.AxisY2.GridMajor._drawn = p.Y2Axis.Scale.MajorStep;
            ChartArea.AxisX.GridMinor._drawn = p.XAxis.Scale.MinorStep; ChartArea.AxisY.GridMinor._drawn = p.YAxis.Scale.MinorStep; ChartArea.AxisY2.GridMinor._drawn = p.Y2Axis.Scale.MinorStep;
            _synced = Signature();
        }

        PointD[] ZonePolygon(AlarmZone z)
        {
            var d = z.PolygonData;
            if (d.PolygonSource == PolygonSourceEnum.ChartDataSeries || d.PolygonSource == PolygonSourceEnum.Chart)
            {
                var list = ChartGroups[d.GroupIndex].ChartData.SeriesList;
                if (d.SeriesIndex < 0 || d.SeriesIndex >= list.Count) return new PointD[0];
                var s = list[d.SeriesIndex]; int n = Math.Min(s.X.Length, s.Y.Length);
                return Enumerable.Range(0, n).Select(k => new PointD(s.X._v[k], s.Y._v[k])).ToArray();
            }
            return Enumerable.Range(0, Math.Min(d.X.Length, d.Y.Length)).Select(k => new PointD(d.X._v[k], d.Y._v[k])).ToArray();
        }

        /// <summary>Mouse zoom (the action that has a mouse button) and pan with the zoom modifier; the new ranges go through Transform.</summary>
        void OnZoom(ZedGraphControl z, ZoomState oldState, ZoomState newState)
        {
            GraphPane p = z.GraphPane;
            var e = new TransformEventArgs { MinX = p.XAxis.Scale.Min, MaxX = p.XAxis.Scale.Max, MinY = p.YAxis.Scale.Min, MaxY = p.YAxis.Scale.Max, MinY2 = p.Y2Axis.Scale.Min, MaxY2 = p.Y2Axis.Scale.Max };
            if (Transform != null) Transform(this, e);
            if (e.Cancel) { oldState.ApplyState(p); return; }
            ChartArea.AxisX.SetMinMax(e.MinX, e.MaxX); ChartArea.AxisY.SetMinMax(e.MinY, e.MaxY); ChartArea.AxisY2.SetMinMax(e.MinY2, e.MaxY2);
            Invalidate();
        }

        bool OnZgMouseDown(ZedGraphControl z, MouseEventArgs e)
        {
            GraphPane p = z.GraphPane; double x, y;
            p.ReverseTransform(e.Location, out x, out y);
            foreach (ValueLabel v in ChartArea.AxisX.ValueLabels)
                if (v.Moveable && Math.Abs(p.XAxis.Scale.Transform(v.NumericValue) - e.X) <= Math.Max(4, v.MarkerSize)) { _drag = v; _dragAxis = ChartArea.AxisX; return true; }
            Action zoom = Interaction.Actions[3];
            z.IsEnableZoom = Interaction.Enabled && zoom.MouseButton != MouseButtons.None;
            z.ZoomButtons = zoom.MouseButton; z.ZoomModifierKeys = zoom.Modifier;
            Action pan = Interaction.Actions[2];
            z.IsEnableHPan = z.IsEnableVPan = Interaction.Enabled && pan.MouseButton != MouseButtons.None;
            z.PanButtons = pan.MouseButton; z.PanModifierKeys = pan.Modifier;
            return false;
        }
        bool OnZgMouseMove(ZedGraphControl z, MouseEventArgs e)
        {
            if (_drag == null) return false;
            _drag.NumericValue = z.GraphPane.XAxis.Scale.ReverseTransform(e.X); _drag.OnValueChanged(); Invalidate(); return true;
        }
        bool OnZgMouseUp(ZedGraphControl z, MouseEventArgs e) { bool d = _drag != null; _drag = null; _dragAxis = null; return d; }
        string OnPointValue(ZedGraphControl z, GraphPane p, CurveItem c, int i)
        {
            var s = c.Tag as ChartDataSeries; if (s == null) return "";
            int g = c.IsY2Axis ? 1 : 0;
            string text = s.TooltipText ?? "";
            int a = text.IndexOf("{#YVAL", StringComparison.Ordinal);
            if (a >= 0)
            {
                int b = text.IndexOf('}', a); string fmt = b > a + 6 && text[a + 6] == ':' ? text.Substring(a + 7, b - a - 7).Trim() : "";
                text = text.Substring(0, a) + c.Points[i].Y.ToString(fmt) + text.Substring(b + 1);
            }
            var e = new ShowTooltipEventArgs { GroupIndex = g, SeriesIndex = ChartGroups[g].ChartData.SeriesList.IndexOf(s), PointIndex = i, TooltipText = text };
            if (ShowTooltip != null) ShowTooltip(this, e);
            return e.TooltipText;
        }
        protected override void OnLayout(LayoutEventArgs e) { base.OnLayout(e); _zg.IsShowPointValues = ToolTip.Enabled; }

        /// <summary>The chart's settings (titles, legend, axes, series styles) as XML.</summary>
        public string SaveChartToString(bool withData) { return SaveChartToString(); }
        public string SaveChartToString()
        {
            Func<Axis, string, XElement> ax = (a, n) => new XElement(n, new XAttribute("Min", a.Min), new XAttribute("Max", a.Max), new XAttribute("AutoMin", a.AutoMin), new XAttribute("AutoMax", a.AutoMax), new XAttribute("Text", a.Text), new XAttribute("Visible", a.Visible), new XAttribute("AnnoFormat", a.AnnoFormat), new XAttribute("AnnoFormatString", a.AnnoFormatString));
            var x = new XElement("Chart",
                new XElement("Header", new XAttribute("Text", Header.Text), new XAttribute("Visible", Header.Visible), new XAttribute("Compass", Header.Compass)),
                new XElement("Footer", new XAttribute("Text", Footer.Text), new XAttribute("Visible", Footer.Visible), new XAttribute("Compass", Footer.Compass)),
                new XElement("Legend", new XAttribute("Visible", Legend.Visible), new XAttribute("Compass", Legend.Compass)),
                ax(ChartArea.AxisX, "AxisX"), ax(ChartArea.AxisY, "AxisY"), ax(ChartArea.AxisY2, "AxisY2"),
                new XElement("PlotArea", new XAttribute("BackColor", ChartArea.PlotArea.BackColor.ToArgb())),
                ChartGroups.Cast<ChartGroup>().Select(g => new XElement("Group", new XAttribute("ChartType", g.ChartType),
                    g.ChartData.SeriesList.Cast<ChartDataSeries>().Select(s => new XElement("Series", new XAttribute("Label", s.Label), new XAttribute("LineColor", s.LineStyle.Color.ToArgb()),
                        new XAttribute("Pattern", s.LineStyle.Pattern), new XAttribute("Thickness", s.LineStyle.Thickness), new XAttribute("Shape", s.SymbolStyle.Shape),
                        new XAttribute("SymbolColor", s.SymbolStyle.Color.ToArgb()), new XAttribute("SymbolSize", s.SymbolStyle.Size))))));
            return x.ToString(SaveOptions.DisableFormatting);
        }
        public void LoadChartFromString(string text)
        {
            XElement x;
            try { x = XElement.Parse(text); } catch (Exception) { return; }   // not this stand-in's XML: the defaults stay
            Func<XElement, string, string> at = (e, n) => e == null ? null : (string)e.Attribute(n);
            Action<Title, XElement> title = (t, e) => { if (e == null) return; t.Text = at(e, "Text"); t.Visible = bool.Parse(at(e, "Visible")); t.Compass = (CompassEnum)Enum.Parse(typeof(CompassEnum), at(e, "Compass")); };
            title(Header, x.Element("Header")); title(Footer, x.Element("Footer"));
            var le = x.Element("Legend"); if (le != null) { Legend.Visible = bool.Parse(at(le, "Visible")); Legend.Compass = (CompassEnum)Enum.Parse(typeof(CompassEnum), at(le, "Compass")); }
            foreach (var pair in new[] { Tuple.Create(ChartArea.AxisX, "AxisX"), Tuple.Create(ChartArea.AxisY, "AxisY"), Tuple.Create(ChartArea.AxisY2, "AxisY2") })
            {
                var e = x.Element(pair.Item2); if (e == null) continue; var a = pair.Item1;
                a.Min = (double)e.Attribute("Min"); a.Max = (double)e.Attribute("Max"); a.AutoMin = (bool)e.Attribute("AutoMin"); a.AutoMax = (bool)e.Attribute("AutoMax");
                a.Text = at(e, "Text"); a.Visible = (bool)e.Attribute("Visible"); a.AnnoFormat = (FormatEnum)Enum.Parse(typeof(FormatEnum), at(e, "AnnoFormat")); a.AnnoFormatString = at(e, "AnnoFormatString");
            }
            var pa = x.Element("PlotArea"); if (pa != null) ChartArea.PlotArea.BackColor = Color.FromArgb((int)pa.Attribute("BackColor"));
            int gi = 0;
            foreach (var ge in x.Elements("Group").Take(2))
            {
                ChartGroup g = ChartGroups[gi++]; g.ChartType = (Chart2DTypeEnum)Enum.Parse(typeof(Chart2DTypeEnum), at(ge, "ChartType"));
                g.ChartData.SeriesList.Clear();
                foreach (var se in ge.Elements("Series"))
                {
                    var s = g.ChartData.SeriesList.AddNewSeries(); s.Label = at(se, "Label");
                    s.LineStyle.Color = Color.FromArgb((int)se.Attribute("LineColor")); s.LineStyle.Pattern = (LinePatternEnum)Enum.Parse(typeof(LinePatternEnum), at(se, "Pattern"));
                    s.LineStyle.Thickness = (int)se.Attribute("Thickness"); s.SymbolStyle.Shape = (SymbolShapeEnum)Enum.Parse(typeof(SymbolShapeEnum), at(se, "Shape"));
                    s.SymbolStyle.Color = Color.FromArgb((int)se.Attribute("SymbolColor")); s.SymbolStyle.Size = (int)se.Attribute("SymbolSize");
                }
            }
            Invalidate();
        }
        /// <summary>The designer's saved settings: the same XML as SaveChartToString.</summary>
        public string PropBag { get { return SaveChartToString(); } set { if (!string.IsNullOrEmpty(value)) LoadChartFromString(value); } }
    }
}
