using System;
using System.Collections.Generic;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.Serialization;
using System.Security.Permissions;
using ZedGraph;


namespace ZedGraph
{
	/// <summary>
	/// A class to represent an alarm zone on a <see cref="GraphPane" />
	/// </summary>
	[Serializable]
	public class AlarmZone : ICloneable, ISerializable
	{

		#region Schema

		/// <summary>
		/// The current schema value that defines the version of the serialized file
		/// </summary>
		public const int schema = 10;

		#endregion

		#region Default

		/// <summary>
		/// A simple struct that defines the
		/// default property values for the <see cref="AlarmZone" /> class.
		/// </summary>
		public struct Default
		{

			/// <summary>
			/// The default pen width for drawing the border.
			/// (in points, where 72 points = 1 inch)
			/// </summary>
			public static float BorderWidth = 1.0f;

			/// <summary>
			/// The default fill type.
			/// </summary>
			public static FillType FillType = FillType.Brush;

			public static bool IsBorderVisible = true;

			public static Color BorderColor = Color.Black;

			public static Color FillColor = Color.Red;

			public static Brush FillBrush = null;

		}

		#endregion

		#region Fields

		private Fill _fill;

		private Border _border;

		#endregion

		#region Constructors
		/// <overloads>Create a new <see cref="AlarmZone" /> instance</overloads>
		/// <summary>
		/// Default constructor that create a new <see cref="AlarmZone" /> object using all
		/// default property settings as defined by the
		/// <see cref="Default" /> struct.
		/// </summary>
		public AlarmZone()
			: this( Color.Empty )
		{
		}

		/// <summary>
		/// Constructor that sets the color
		/// </summary>
		/// <param name="color">A <see cref="System.Drawing.Color" /> value</param>
		public AlarmZone( Color color )
		{


			// Border and fill are always built new from the Default values, so changing a Default
			// field affects only zones created afterwards.
			_border = new Border( Default.IsBorderVisible, Default.BorderColor, Default.BorderWidth );
			// An empty color, as passed by the default constructor, falls back to
			// Default.FillColor, so Color.Empty can never be the zone's fill color.
			_fill = new Fill( color.IsEmpty ? Default.FillColor : color, Default.FillBrush, Default.FillType );
		}

		/// <summary>
		/// The Copy Constructor
		/// </summary>
		/// <param name="rhs">The <see cref="AlarmZone" /> object from which to copy</param>
		public AlarmZone( AlarmZone rhs )
		{
			// Border and fill are cloned rather than shared, so later edits to the copy's border
			// or fill leave the source zone unchanged.
			_border = rhs.Border.Clone();
			_fill = rhs.Fill.Clone();
		}

		/// <summary>
		/// The explicit interface member forwards to the typed Clone, so both paths return the same
		/// deep copy.
		/// </summary>
		object ICloneable.Clone()
		{
			return this.Clone();
		}

		/// <summary>
		/// Implement the ICloneable interface in a typesafe manner by just
		/// calling the typed version of <see cref="Clone" />
		/// </summary>
		/// <returns>A deep copy of this object</returns>
		public AlarmZone Clone()
		{
			return new AlarmZone( this );
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Constructor for deserializing objects
		/// </summary>
		/// <param name="info">A <see cref="SerializationInfo"/> instance that defines the serialized data</param>
		/// <param name="context">A <see cref="StreamingContext"/> instance that contains the serialized data</param>
		protected AlarmZone( SerializationInfo info, StreamingContext context )
		{
			// The schema value is just a file version parameter.  You can use it to make future versions
			// backwards compatible as new member variables are added to classes
			int sch = info.GetInt32( "schema" );

			// The keys "fill" and "border" must match those written in GetObjectData, or
			// deserialization throws.
			_fill = (Fill)info.GetValue( "fill", typeof( Fill ) );
			_border = (Border)info.GetValue( "border", typeof( Border ) );
		}

		/// <summary>
		/// Populates a <see cref="SerializationInfo"/> instance with the data needed to serialize the target object.
		/// </summary>
		/// <param name="info">A <see cref="SerializationInfo"/> instance that defines the serialized data</param>
		/// <param name="context">A <see cref="StreamingContext"/> instance that contains the serialized data</param>
		[SecurityPermission( SecurityAction.Demand, Flags = SecurityPermissionFlag.SerializationFormatter )]
		public virtual void  GetObjectData( SerializationInfo info, StreamingContext context )
		{
			// The schema is written first so a reader can tell which version produced the stream;
			// the constructor reads it but nothing depends on it yet.
			info.AddValue( "schema", schema );
			info.AddValue( "fill", _fill );
			info.AddValue( "border", _border );
		}

		#endregion

		#region Accessors

		/// <summary>
		/// Get or set the boarder of the Alarmzone
		/// </summary>
		public Border Border
		{
			get
			{
				return _border;
			}
			set
			{
				_border = value;
			}

		}

		/// <summary>
		/// Get or set the Fill of the Alarmzone
		/// </summary>
		public Fill Fill
		{
			get
			{
				return _fill;
			}
			set
			{
				_fill = value;
			}

		}
		#endregion

		#region Methods

		/// <summary>
		/// Draw the Alarmzone as a polygon
		/// </summary>
		/// <param name="g">A graphic object</param>
		/// <param name="pane">The <see cref="GraphPane"/> instance</param>
		/// <param name="isSelected">Determines if the zone is drawn selected</param>
		/// <param name="dataValue">List with the values of the polygon</param>
		/// <param name="xAxis">The <see cref="Axis" /> instance to draw against</param>
		/// <param name="yAxis">The <see cref="Axis" /> instance to draw against</param>
		/// <param name="scaleFactor">
		/// The scaling factor to be applied for rendering objects.  This
		/// is calculated by the <see cref="PaneBase.CalcScaleFactor" />
		/// method, and is used to proportionally adjust font sizes, etc.
		/// </param>
		public void Draw( Graphics g, GraphPane pane, bool isSelected, IPointList dataValue, Axis xAxis, Axis yAxis,
							float scaleFactor )
		{
			// The outline is always black, whatever the Border settings; only the fill color comes
			// from this zone.
			Pen pen = new Pen( Color.Black );
			SolidBrush brush = new SolidBrush( this.Fill.Color );


			// Each point is mapped from data values to pixels through its own axis scale, e.g. X
			// through xAxis and Y through yAxis, before drawing.
			PointF[] pts = new PointF[dataValue.Count];
			for ( int i = 0; i < dataValue.Count; i++ )
			{
				pts[i].X = (float)xAxis.Scale.Transform( dataValue[i].X );
				pts[i].Y = (float)yAxis.Scale.Transform( dataValue[i].Y );
			}

			//Paint a polygon
			g.FillPolygon( brush, pts );
			// The outline is drawn after the fill so it stays visible on top of it.
			g.DrawPolygon( pen, pts );

		}

		/// <summary>
		/// Draw the alarmzone as a rectangle
		/// </summary>
		/// <param name="g">A graphic object</param>
		/// <param name="pane">The <see cref="GraphPane"/> instance</param>
		/// <param name="rect">The rectangle to draw the alarmzone</param>
		/// <param name="scaleFactor">
		/// The scaling factor to be applied for rendering objects.  This
		/// is calculated by the <see cref="PaneBase.CalcScaleFactor" />
		/// method, and is used to proportionally adjust font sizes, etc.
		/// </param>
		/// <param name="fullFrame">Determines if the zone is drawn as a whole (full-frame) or in a window (not-full-frame)</param>
		/// <param name="isSelected">Mark the zone selected during the edit mode</param>
		/// <param name="dataValue">Value of the zone (upper end of the zone)</param>
		public void Draw( Graphics g, GraphPane pane, RectangleF rect, float scaleFactor, bool fullFrame, bool isSelected,
		                	PointPair dataValue )
		{
			//Draw the alarmzone
			if ( isSelected )
			{
				//Draw a seletected alarmzone
				Selection.Fill.Draw( g, rect, dataValue );
				// A selected zone is painted only in the Selection style, and the return skips the
				// zone's own fill and border.
				Selection.Border.Draw( g, pane, scaleFactor, rect );

				return;
			}

			// Fill comes before border so the border lines are not covered by the fill.
			_fill.Draw( g, rect, dataValue );
			_border.Draw( g, pane, scaleFactor, rect );


		}


		#endregion
	}
}
