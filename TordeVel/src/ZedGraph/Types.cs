/*
 * Declares the enums, small structs and point-list interfaces the charting code shares. The enums
 * choose alignment, axis, bar, coordinate, fill, legend, layout, symbol and layering options, and
 * the structs hold pixel and data-point values. IPointList gives read-only indexed access to
 * PointPair values and a count, and IPointListEdit extends it with writing, adding, removing and
 * clearing.
 */
using System;
using System.Drawing;

namespace ZedGraph
{
	public enum AlignH
	{
		Left,
		Center,
		Right,
	}

	public enum AlignP
	{
		Inside,
		Center,
		Outside,
	}

	public enum AlignV
	{
		Top,
		Center,
		Bottom,
	}

	public enum AxisType
	{
		Linear,
		Log,
		Date,
		Text,
		Ordinal,
		DateAsOrdinal,
		LinearAsOrdinal,
		Exponent,
	}

	public enum BarBase
	{
		X,
		X2,
		Y,
		Y2,
	}

	public enum BarType
	{
		Cluster,
		Overlay,
		SortedOverlay,
		Stack,
		PercentStack,
	}

	public enum CoordType
	{
		ChartFraction,
		PaneFraction,
		AxisXYScale,
		AxisXY2Scale,
		XChartFractionYPaneFraction,
		XPaneFractionYChartFraction,
		XScaleYChartFraction,
		XChartFractionYScale,
		XChartFractionY2Scale,
	}

	/// <summary>
	/// All three fields are two-dimensional arrays, null in a default MARKER, and nothing keeps
	/// their dimensions equal.
	/// </summary>
	public struct MARKER
	{
		public	int[,]		X;
		public	int[,]		Y;
		public	Color[,]	color;
	}

	public struct DRAWPIXELVAL
	{
		public	Point	XY;
		public	int		minX;
		public	int		minY;
		public	int		maxX;
		public	int		maxY;
		/// <summary>
		/// The three MARKER members are held by value, but their arrays are shared when a
		/// DRAWPIXELVAL is copied.
		/// </summary>
		public	MARKER	Marker;
		public	MARKER	xTriMarker;
		public	MARKER	yTriMarker;
	}

	public struct DataPoint
	{
		public	double	X;
		public	double	Y;
	}

	public enum DateUnit
	{
		Year,
		Month,
		Day,
		Hour,
		Minute,
		Second,
		Millisecond,
	}

	public enum FillType
	{
		None,
		Solid,
		Brush,
		GradientByX,
		GradientByY,
		GradientByZ,
		GradientByColorValue,
	}

	public interface IPointList : ICloneable
	{
		PointPair this[int index] { get; }
		int Count { get; }
	}

	public interface IPointListEdit : IPointList, ICloneable
	{
		/// <summary>
		/// The new indexer adds a setter. A caller holding only an IPointList reference sees the
		/// get-only version, so one get-and-set indexer in an implementing class serves both
		/// interfaces.
		/// </summary>
		new PointPair this[int index] { get; set; }
		void Add(PointPair point);
		void Add(double x, double y);
		void RemoveAt(int index);
		void Clear();
	}

	public enum LegendPos
	{
		Top,
		Left,
		Right,
		Bottom,
		InsideTopLeft,
		InsideTopRight,
		InsideBotLeft,
		InsideBotRight,
		Float,
		TopCenter,
		BottomCenter,
		TopFlushLeft,
		BottomFlushLeft,
	}

	public enum LineType
	{
		Normal,
		Stack,
	}

	public enum PaneLayout
	{
		ForceSquare,
		SquareColPreferred,
		SquareRowPreferred,
		SingleRow,
		SingleColumn,
		ExplicitCol12,
		ExplicitCol21,
		ExplicitCol23,
		ExplicitCol32,
		ExplicitRow12,
		ExplicitRow21,
		ExplicitRow23,
		ExplicitRow32,
	}

	public enum PerfDataType
	{
		Time,
		Distance,
		Velocity,
		Acceleration,
	}

	public enum PieLabelType
	{
		Name_Value,
		Name_Percent,
		Name_Value_Percent,
		Value,
		Percent,
		Name,
		None,
	}

	public enum RenderModeType
	{
		ImageTag,
		RawImage,
	}

	public enum SampleType
	{
		Time,
		Position,
		VelocityInst,
		TimeDiff,
		VelocityAvg,
	}

	public enum SortType
	{
		YValues,
		XValues,
	}

	public enum StepType
	{
		ForwardStep,
		RearwardStep,
		NonStep,
		ForwardSegment,
		RearwardSegment,
	}

	public enum SymbolType
	{
		Square,
		Diamond,
		Triangle,
		Circle,
		XCross,
		Plus,
		Star,
		TriangleDown,
		HDash,
		VDash,
		UserDefined,
		Default,
		None,
	}

	/// <summary>
	/// Numeric order runs from H_BehindAll at 0 to A_InFront at 7, the reverse of the alphabetical
	/// order of the letter prefixes.
	/// </summary>
	public enum ZOrder
	{
		H_BehindAll,
		G_BehindChartFill,
		F_BehindGrid,
		E_BehindCurves,
		D_BehindAxis,
		C_BehindChartBorder,
		B_BehindLegend,
		A_InFront,
	}
}
