/*
 * Wraps a BARPROPERTIES value so a property grid can edit bar-diagram settings. Each of the ten
 * properties reads and writes one member of m_BarProps. Every setter then raises
 * BardiagramPropertyChanged with an index equal to its PropertyOrder, from 0 for ChartColor to 9
 * for HiHiColor. The type converter and the globalized attributes give the grid its order,
 * category and resource-keyed names. Subscribers receive m_BarProps itself plus the index, so they
 * can tell which setting changed without comparing old and new values.
 */
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

using TordeVel;

namespace GALMEVIA
{
	/// <summary>
	/// Summary description for BarDiagramClass.
	/// </summary>
	// für Redesigndialog
	[TypeConverter(typeof(PropertiesDeluxeTypeConverter))]			
	internal class BarDiagramClass 
	{
		/// <summary>
		/// Backing store for every property; it is set once in the constructor and then read or
		/// written member by member.
		/// </summary>
		private BARPROPERTIES m_BarProps;

		// Event deklarieren !
		public delegate void BardiagramPropertyChangedHandler(BARPROPERTIES barProps, int propindex);
		/// <summary>
		/// Null while nobody subscribes. Each setter checks for that before invoking, so an
		/// assignment made without a listener only updates m_BarProps.
		/// </summary>
		public event BardiagramPropertyChangedHandler BardiagramPropertyChanged;



		/// <summary>
		/// barProps is stored as given; no member is validated or defaulted here.
		/// </summary>
		public BarDiagramClass(BARPROPERTIES barProps) 
		{
			m_BarProps = barProps;
		}



		#region Properties
		[PropertyOrder(0)]
		[GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES",
			 DisplayNameId = "BACKGROUNDCOLORPROP",
			 DescriptionId = "BACKGROUNDCOLORPROPDESCR")]
		public System.Drawing.Color ChartColor
		{
			get { return m_BarProps.ChartBackgroundColor; }
			// Setters do not compare with the current value, so reassigning the same color still
			// raises the event with index 0.
			set
			{
				m_BarProps.ChartBackgroundColor = value;
				// ggf. Event aufrufen
				if (BardiagramPropertyChanged !=null)
					BardiagramPropertyChanged(m_BarProps, 0);
			}
		}
		
		
		[PropertyOrder(1)]
		[GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES",
			 DisplayNameId = "BORDERSTYLEPROP",
			 DescriptionId = "BORDERSTYLEROPDESCR")]
		public System.Windows.Forms.BorderStyle BorderStyle
		{
			get { return m_BarProps.ChartBorderStyle; }
			set
			{
				m_BarProps.ChartBorderStyle = value;
				// ggf. Event aufrufen
				if (BardiagramPropertyChanged !=null)
					BardiagramPropertyChanged(m_BarProps, 1);
			}
		}
		
		
		[PropertyOrder(2)]
		[GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES",
			 DisplayNameId = "FONTPROP",
			 DescriptionId = "FONTPROPDESCR")]
		public System.Drawing.Font ChartFont
		{
			get { return m_BarProps.ChartFont; }
			set
			{
				// A null font is passed to m_BarProps unchanged and is still reported with index
				// 2.
				m_BarProps.ChartFont = value;
				// ggf. Event aufrufen
				if (BardiagramPropertyChanged !=null)
					BardiagramPropertyChanged(m_BarProps, 2);
			}
		}
		
		
		[PropertyOrder(3)]
		[GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES",
			 DisplayNameId = "FOOTERPROP",
			 DescriptionId = "FOOTERPROPDESCR")]
		public bool FooterVisible
		{
			get { return m_BarProps.ChartFooterVisible; }
			set
			{
				m_BarProps.ChartFooterVisible = value;
				// ggf. Event aufrufen
				if (BardiagramPropertyChanged !=null)
					BardiagramPropertyChanged(m_BarProps, 3);
			}
		}
		
		[PropertyOrder(4)]
		[GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES",
			 DisplayNameId = "HEADERPROP",
			 DescriptionId = "HEADERPROPDESCR")]
		public bool HeaderVisible
		{
			get { return m_BarProps.ChartHeaderVisible; }
			set
			{
				m_BarProps.ChartHeaderVisible = value;
				// ggf. Event aufrufen
				if (BardiagramPropertyChanged !=null)
					BardiagramPropertyChanged(m_BarProps, 4);
			}
		}


		#region Standard-Color-Properties


		/// <summary>
		/// Indices 5 to 9 cover the standard color and the four alarm-level colors. Both the index
		/// and the PropertyOrder are literal numbers in each property, so inserting or reordering a
		/// property means updating both, and any listener keyed on the indices.
		/// </summary>
		[PropertyOrder(5)]
		[GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES",
			 DisplayNameId = "STANDARDCOLORPROP",
			 DescriptionId = "STANDARDCOLORPROPDESCR")]
		public System.Drawing.Color StandardColor
		{
			get { return m_BarProps.StandardColor; }
			set
			{
				m_BarProps.StandardColor = value;
				// ggf. Event aufrufen
				if (BardiagramPropertyChanged !=null)
					BardiagramPropertyChanged(m_BarProps, 5);
			}
		}


		[PropertyOrder(6)]
		[GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES",
			 DisplayNameId = "LOLOCOLORPROP",
			 DescriptionId = "LOLOCOLORPROPDESCR")]
		public System.Drawing.Color LoLoColor
		{
			get { return m_BarProps.LoLoAlarmColor; }
			set
			{
				m_BarProps.LoLoAlarmColor = value;
				// ggf. Event aufrufen
				if (BardiagramPropertyChanged !=null)
					BardiagramPropertyChanged(m_BarProps, 6);
			}
		}


		[PropertyOrder(7)]
		[GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES",
			 DisplayNameId = "LOCOLORPROP",
			 DescriptionId = "LOCOLORPROPDESCR")]
		public System.Drawing.Color LoColor
		{
			get { return m_BarProps.LoAlarmColor; }
			set
			{
				m_BarProps.LoAlarmColor = value;
				// ggf. Event aufrufen
				if (BardiagramPropertyChanged !=null)
					BardiagramPropertyChanged(m_BarProps, 7);
			}
		}


		[PropertyOrder(8)]
		[GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES",
			 DisplayNameId = "HICOLORPROP",
			 DescriptionId = "HICOLORPROPDESCR")]
		public System.Drawing.Color HiColor
		{
			get { return m_BarProps.HiAlarmColor; }
			set
			{
				m_BarProps.HiAlarmColor = value;
				// ggf. Event aufrufen
				if (BardiagramPropertyChanged !=null)
					BardiagramPropertyChanged(m_BarProps, 8);
			}
		}


		[PropertyOrder(9)]
		[GlobalizedPropertyAttribute(CategoryId = "BAR_PROPERTIES",
			 DisplayNameId = "HIHICOLORPROP",
			 DescriptionId = "HIHICOLORPROPDESCR")]
		public System.Drawing.Color HiHiColor
		{
			get { return m_BarProps.HiHiAlarmColor; }
			set
			{
				m_BarProps.HiHiAlarmColor = value;
				// ggf. Event aufrufen
				if (BardiagramPropertyChanged !=null)
					BardiagramPropertyChanged(m_BarProps, 9);
			}
		}




		#endregion








		#endregion


	}
}
