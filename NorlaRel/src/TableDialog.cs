/*
 * Holds the display settings of a table dialog: a list of items with IDs and three sets of
 * per-item parameters (show flags, unit, decimals, threshold colors). Each type is edited in a
 * property grid through PropertiesDeluxeTypeConverter, and is saved and loaded as XML attributes
 * through SaveTo and ReadFrom. SaveTo writes whole elements. ReadFrom only walks the attributes of
 * the element the caller's reader is positioned on, so the caller must move the reader to each
 * element first. Booleans are stored as "True"/"False" and colors as signed ARGB integers, and
 * every read or write failure is rethrown wrapped in a plain Exception.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.ComponentModel ;  
using TordeVel;

namespace NorlaRel
{
	/// <summary>
	/// Typed list of ITEMANDPID entries built on CollectionBase, so every change goes through the
	/// inner List and CollectionBase's insert and remove hooks.
	/// </summary>
	[TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
	public class TableDiaItem : CollectionBase, IUMLtoXML
		// dynamische mehrere Signale Liste bei Grid Mode
	{

		/// <summary>
		/// A new collection is never empty: it starts with one default ITEMANDPID, and NoOfItems
		/// reads 1 right after construction.
		/// </summary>
		public TableDiaItem()
		{
            Add(new ITEMANDPID());
		}

		/// <summary>
		/// This constructor has no this() initializer, so it skips the default item: copying a
		/// collection of 3 entries gives exactly 3 entries, in the same order.
		/// </summary>
		public TableDiaItem(TableDiaItem ip)
		{
			foreach(ITEMANDPID iap in ip.List)
				Add(iap);
		}
		public void Add(ITEMANDPID iap)
		{
			List.Add(iap);
		}
		public void Remove(ITEMANDPID iap)
		{
			List.Remove(iap);
		}
		[GlobalizedPropertyAttribute(
			 CategoryId="SQUARE_OPTIONS" , DisplayNameId="SQUARE_ITEMS" , DescriptionId="SQUARE_DESCR_ITEMS")]
        [PropertyOrder(0)]
        public ITEMANDPID this[int index]
		{
            // Reading an index outside 0..Count-1 throws ArgumentOutOfRangeException from the
            // inner list.
            get { return (ITEMANDPID)List[index]; }
            // Setting an index past the end appends at the end instead of throwing. With 3 items,
            // setting [10] adds the value as [3]. A negative index passes the check and makes List
            // throw.
            set
            {
                if (index < List.Count)
                    List[index] = value;
                else
                    List.Add(value);

            }
		}
		[Browsable(false)]
		public int NoOfItems
		{
            get { return List.Count; }
            // Resizes the list to exactly the given count, adding default items at the end or
            // cutting items off the end.
            set
            {
                // Growing: with Count 2, setting 5 adds three new default items at indexes 2, 3
                // and 4.
                if (value > List.Count)
                {
                    if (value > 0)
                    {
                        do
                        {
                            ITEMANDPID ip = new ITEMANDPID();
                            List.Add(ip);
                        } while (value > List.Count);
                    }
                }
                else
                {
                    if (value < List.Count)
                    {
                        // Shrinking: removing at the same index each time drops the tail. With
                        // Count 5, setting 2 calls RemoveAt(2) three times and keeps items 0 and
                        // 1. A negative value makes RemoveAt throw on the first pass.
                        do
                        {
                            List.RemoveAt(value);
                        } while (value < List.Count);
                    }
                }
                
            }
		}
		/// <summary>
		/// Same element-by-element copy as the copy constructor, so the clone has the same count as
		/// this collection and no extra default item.
		/// </summary>
		public TableDiaItem Clone()
		{	
			return new TableDiaItem(this);
		}

		/// <summary>
		/// Writes one "TableDiaItems" element per entry, with attributes Itemname and PID, directly
		/// at the writer's current position. An empty list writes nothing.
		/// </summary>
		public void SaveTo(XmlTextWriter x,string szStartElementName )
		{
			try
			{

				foreach ( ITEMANDPID iap in List )
				{
					x.WriteStartElement("TableDiaItems");
					x.WriteAttributeString("Itemname",iap.ItemName);
					x.WriteAttributeString("PID",UTILS.ValueToString(iap.Pid));
					x.WriteEndElement();
					// Flushing after each element pushes every finished entry to the underlying
					// stream before the next one is written.
					x.Flush();

				}
			}
			catch(Exception ex )
			{
				// The caller always sees System.Exception with the original message; the real
				// exception type is kept in InnerException.
				throw new Exception(ex.Message , ex );
			}
		}

		/// <summary>
		/// Builds a single entry from the attributes of the reader's current element and appends
		/// it, so the caller calls this once per "TableDiaItems" element. Missing attributes leave
		/// the ITEMANDPID defaults, and unknown attributes are ignored.
		/// </summary>
		public void ReadFrom( XmlTextReader x,string szStartElementName )
		{
			try
			{
				ITEMANDPID iap = new ITEMANDPID();
				// MoveToNextAttribute leaves the reader on the last attribute; the caller has to
				// move back to the element or on to the next node.
				while (x.MoveToNextAttribute())
				{
					switch (x.Name)
					{
						case "Itemname":
                            iap.ItemName = x.Value;
							break;
						case "PID":
							iap.Pid = UTILS.ParseForInt(x.Value);
							break;
					}
				}
				// Appended even when no attribute matched. On a collection made with the default
				// constructor, read entries follow the initial default item.
				Add(iap);
			}
			catch(Exception ex)
			{
				throw new Exception ( ex.Message , ex );
			}
		}

	}//class TableDiaItem

	/// <summary>
	/// Display settings for one table cell: which parts to show, unit and decimals, and the colors
	/// for the low, low-low, high, high-high and error states.
	/// </summary>
	[TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
	public class TableItemparam : IUMLtoXML
	{
		public  TableItemparam()
		{
		}

		/// <summary>
		/// Copies the show flags, unit, decimals, the five colors, AccessRights and Type; Value
		/// keeps its own initializer.
		/// </summary>
		public TableItemparam(TableItemparam ip)
		{
			ShowName=ip.ShowName;
			ShowUnit=ip.ShowUnit;
			ShowValue=ip.ShowValue;
			ShowDATE=ip.ShowDATE;
			ShowDESCRIPTION=ip.ShowDESCRIPTION;
			ShowQUALITY=ip.ShowQUALITY;
			NoDecimals=ip.NoDecimals;
			Unit=ip.Unit;
			HiColor=ip.HiColor;
			HiHiColor=ip.HiHiColor;
			LoColor=ip.LoColor;
			LoLoColor=ip.LoLoColor;
			ErrorColor=ip.ErrorColor;
			AccessRights=ip.AccessRights;
			Type=ip.Type;
		}

		/// <summary>
		/// Field initializers are the defaults for a new object and for every attribute ReadFrom
		/// does not find: all parts shown, one decimal, light blue/blue for low states, salmon/red
		/// for high states, black for errors.
		/// </summary>
		private bool m_bShowName=true ;
		private bool m_bShowValue=true;
		private bool m_bShowUnit=true;
		private bool m_bShowDescription=true;
		private bool m_bShowQuality=true;
		private bool m_bShowDate=true;
		private string m_Unit = "°C";
		private short m_nNoDecimals = 1;
		private object m_Value = 0.0 ;
		private Color m_LoColor = Color.LightBlue ;
		private Color m_LoLoColor = Color.Blue ;
		private Color m_HiColor = Color.Salmon ;
		private Color m_HiHiColor = Color.Red ;
		private Color m_ErrorColor = Color.Black ;
		private object m_AccessRights = 0 ;
		/// <summary>
		/// Stays null until a caller assigns Type; the copy constructor copies whatever is set.
		/// </summary>
		private System.Type m_Type ;
		/// <summary>
		/// PropertyOrder fixes the grid position from 0 to 10; the Globalized IDs give the display
		/// name and description keys.
		/// </summary>
		[GlobalizedPropertyAttribute(
			DisplayNameId="ITEMPARAM_SHOWNAME",
			DescriptionId="ITEMPARAM_DESCR_SHOWNAME")]
		[PropertyOrderAttribute(0)]
		public bool ShowName
		{
			get {return m_bShowName ;}
			set	{m_bShowName=value;}
		}
		[GlobalizedPropertyAttribute(
			 DisplayNameId="ITEMPARAM_SHOWVALUE" ,
			 DescriptionId="ITEMPARAM_DESCR_SHOWVALUE")]
		[PropertyOrderAttribute(1)]
		public bool ShowValue
		{
			get {return m_bShowValue;}
			set {m_bShowValue=value;}
		}
		[GlobalizedPropertyAttribute(
			 DisplayNameId="ITEMPARAM_SHOWUNIT" ,
			 DescriptionId="ITEMPARAM_DESCR_SHOWUNIT")]
		[PropertyOrderAttribute(2)]
		public bool ShowUnit
		{
			get {return m_bShowUnit;}
			set {m_bShowUnit=value;}
		}
		[GlobalizedPropertyAttribute(
			 DisplayNameId="ITEMPARAM_SHOWDESCR" ,
			 DescriptionId="ITEMPARAM_DESCR_SHOWDESCR")]
		[PropertyOrderAttribute(3)]
		public bool ShowDESCRIPTION
		{
			get {return m_bShowDescription;}
			set {m_bShowDescription=value;}
		}
		[GlobalizedPropertyAttribute(
			DisplayNameId="ITEMPARAM_SHOWDATE" , 
			DescriptionId="ITEMPARAM_DESCR_SHOWDATE")]
		[PropertyOrderAttribute(4)]
		public bool ShowDATE
		{
			get {return m_bShowDate;}
			set {m_bShowDate=value;}
		}
		[GlobalizedPropertyAttribute(
			 DisplayNameId="ITEMPARAM_SHOWQUALITY" ,
			 DescriptionId="ITEMPARAM_DESCR_SHOWQUALITY")]
		[PropertyOrderAttribute(5)]
		public bool ShowQUALITY
		{
			get {return m_bShowQuality;}
			set {m_bShowQuality=value;}
		}
		[GlobalizedPropertyAttribute(
			DisplayNameId="ITEMPARAM_LOCOLOR" , 
				DescriptionId="ITEMPARAM_DESCR_LOCOLOR")]
		[PropertyOrderAttribute(6)]
		public Color LoColor
		{
			get {return m_LoColor;}
			set {m_LoColor=value;}
		}
		[GlobalizedPropertyAttribute(
			 DisplayNameId="ITEMPARAM_LOLOCOLOR" ,
			 DescriptionId="ITEMPARAM_DESCR_LOLOCOLOR")]
		[PropertyOrderAttribute(7)]
		public Color LoLoColor
		{
			get {return m_LoLoColor;}
			set {m_LoLoColor=value;}
		}
		[GlobalizedPropertyAttribute(
			 DisplayNameId="ITEMPARAM_HICOLOR" ,
			 DescriptionId="ITEMPARAM_DESCR_HICOLOR")]
		[PropertyOrderAttribute(8)]
		public Color HiColor
		{
			get {return m_HiColor;}
			set {m_HiColor=value;}
		}
		[GlobalizedPropertyAttribute(
			 DisplayNameId="ITEMPARAM_HIHICOLOR" ,
			 DescriptionId="ITEMPARAM_DESCR_HIHICOLOR")]
		[PropertyOrderAttribute(9)]
		public Color HiHiColor
		{
			get {return m_HiHiColor;}
			set {m_HiHiColor=value;}
		}
		[GlobalizedPropertyAttribute(
			 DisplayNameId="ITEMPARAM_ERRORCOLOR" ,
			 DescriptionId="ITEMPARAM_DESCR_ERRORCOLOR")]
		[PropertyOrderAttribute(10)]
		public Color ErrorColor
		{
			get {return m_ErrorColor;}
			set {m_ErrorColor=value;}
		}

		/// <summary>
		/// Hidden from the property grid and not written by SaveTo, so Unit, NoDecimals, Value,
		/// AccessRights and Type survive only in memory or through the copy constructor.
		/// </summary>
		[Browsable(false)]
		public string Unit
		{
			get {return m_Unit;}
			set {m_Unit=value;}
		}
		[Browsable(false)]
		public short NoDecimals
		{
			get {return m_nNoDecimals;}
			set {m_nNoDecimals=value;}
		}
		[Browsable(false)]
		public object Value
		{
			get {return m_Value;}
			set {m_Value=value;}
		}
		[Browsable(false)]
		public object AccessRights
		{
			get {return m_AccessRights;}
			set {m_AccessRights=value;}
		}
		[Browsable(false)]
		public System.Type Type
		{
			get {return m_Type;}
			set {m_Type=value;}
		}

		public TableItemparam Clone()
		{	
			return new TableItemparam(this);
		}

		/// <summary>
		/// Writes one "TableItemparam" element with the six show flags and five colors as
		/// attributes.
		/// </summary>
		public void SaveTo(XmlTextWriter x,string szStartElementName)
		{
			try
			{
				x.WriteStartElement("TableItemparam");
				x.WriteAttributeString ("ShowName" , m_bShowName.ToString());
				x.WriteAttributeString ("ShowValue" , m_bShowValue.ToString());
				x.WriteAttributeString ("ShowUnit" , m_bShowUnit.ToString());
				x.WriteAttributeString ("ShowDescr" , m_bShowDescription.ToString());
				x.WriteAttributeString ("ShowDate" , m_bShowDate.ToString());
				x.WriteAttributeString ("ShowQuality" , m_bShowQuality.ToString());
				// ToArgb packs alpha, red, green and blue into a signed int; Color.Red, for
				// example, becomes "-65536".
				x.WriteAttributeString ("LoColor" , m_LoColor.ToArgb().ToString());
				x.WriteAttributeString ("LoLoColor" , m_LoLoColor.ToArgb().ToString());
				x.WriteAttributeString ("HiColor" , m_HiColor.ToArgb().ToString());
				x.WriteAttributeString ("HiHiColor" , m_HiHiColor.ToArgb().ToString());
				x.WriteAttributeString ("ErrorColor" , m_ErrorColor.ToArgb().ToString());
				x.WriteEndElement();
				x.Flush();
			}
			catch(Exception ex )
			{
				throw new Exception(ex.Message , ex );
			}
		}

		/// <summary>
		/// Attributes may come in any order or be missing; each missing one keeps its current field
		/// value.
		/// </summary>
		public void ReadFrom( XmlTextReader x,string szStartElementName )
		{
			try
			{
				while(x.MoveToNextAttribute())
				{
					switch (x.Name)
					{
						case "ShowName" :
							// Only the exact text "True", which is what bool.ToString writes,
							// gives true. Any other text, including lowercase "true", gives false.
							m_bShowName = x.Value == true.ToString();
							break;
						case "ShowValue":
							m_bShowValue= x.Value == true.ToString();;
							break;
						case "ShowUnit":
							m_bShowUnit = x.Value == true.ToString();;
							break;
						case "ShowDescr":
							m_bShowDescription = x.Value == true.ToString();;
							break;
						case "ShowDate":
							m_bShowDate = x.Value == true.ToString();;
							break;
						case "ShowQuality":
							m_bShowQuality = x.Value == true.ToString();;
							break;
						case "LoColor":
							// int.Parse throws on empty or non-numeric text, and the catch below
							// wraps that. The loaded color has the saved ARGB value but is not a
							// named color.
							m_LoColor = Color.FromArgb(int.Parse(x.Value));
							break;
						case "LoLoColor":
							m_LoLoColor = Color.FromArgb(int.Parse(x.Value));
							break;
						case "HiColor":
							m_HiColor = Color.FromArgb(int.Parse(x.Value));
							break;
						case "HiHiColor" :
							m_HiHiColor = Color.FromArgb(int.Parse(x.Value));
							break;
						case "ErrorColor":
							m_ErrorColor = Color.FromArgb(int.Parse(x.Value));
							break;
					}
				}
			}
			catch(Exception ex)
			{
				throw new Exception ( ex.Message , ex );
			}
		}
	}//class TableItemparam

	/// <summary>
	/// Smaller parameter set with name, value, date and quality flags plus an error color; Unit,
	/// NoDecimals and Value are hidden from the grid and not saved.
	/// </summary>
	[TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
	public class HisTableItemparam : IUMLtoXML
	{
		public  HisTableItemparam()
		{
		}
		/// <summary>
		/// Copies the four show flags, decimals, unit and error color; Value keeps its initializer.
		/// </summary>
		public HisTableItemparam(HisTableItemparam ip)
		{
			ShowName=ip.ShowName;
			ShowValue=ip.ShowValue;
			ShowDATE=ip.ShowDATE;
			ShowQUALITY=ip.ShowQUALITY;
			NoDecimals=ip.NoDecimals;
			Unit=ip.Unit;
			ErrorColor=ip.ErrorColor;
		}

		private bool m_bShowName=true ;
		private bool m_bShowValue=true;
		private bool m_bShowQuality=true;
		private bool m_bShowDate=true;
		private string m_Unit = "°C";
		private short m_nNoDecimals = 1;
		private object m_Value = 0.0 ;
		private Color m_ErrorColor = Color.Black ;
		[GlobalizedPropertyAttribute(
			 DisplayNameId="ITEMPARAM_SHOWNAME" ,
			 DescriptionId="ITEMPARAM_DESCR_SHOWNAME")]
		[PropertyOrderAttribute(0)]
		public bool ShowName
		{
			get {return m_bShowName ;}
			set	{m_bShowName=value;}
		}
		[GlobalizedPropertyAttribute(
			 DisplayNameId="ITEMPARAM_SHOWVALUE" ,
			 DescriptionId="ITEMPARAM_DESCR_SHOWVALUE")]
		[PropertyOrderAttribute(1)]
		public bool ShowValue
		{
			get {return m_bShowValue;}
			set {m_bShowValue=value;}
		}
		[GlobalizedPropertyAttribute(
			 DisplayNameId="ITEMPARAM_SHOWDATE" ,
			 DescriptionId="ITEMPARAM_DESCR_SHOWDATE")]
		[PropertyOrderAttribute(2)]
		public bool ShowDATE
		{
			get {return m_bShowDate;}
			set {m_bShowDate=value;}
		}
		[GlobalizedPropertyAttribute(
			 DisplayNameId="ITEMPARAM_SHOWQUALITY" ,
			 DescriptionId="ITEMPARAM_DESCR_SHOWQUALITY")]
		[PropertyOrderAttribute(3)]
		public bool ShowQUALITY
		{
			get {return m_bShowQuality;}
			set {m_bShowQuality=value;}
		}
		[GlobalizedPropertyAttribute(
			 DisplayNameId="ITEMPARAM_ERRORCOLOR" ,
			 DescriptionId="ITEMPARAM_DESCR_ERRORCOLOR")]
		[PropertyOrderAttribute(4)]
		public Color ErrorColor
		{
			get {return m_ErrorColor;}
			set {m_ErrorColor=value;}
		}

		[Browsable(false)]
		public string Unit
		{
			get {return m_Unit;}
			set {m_Unit=value;}
		}
		[Browsable(false)]
		public short NoDecimals
		{
			get {return m_nNoDecimals;}
			set {m_nNoDecimals=value;}
		}
		[Browsable(false)]
		public object Value
		{
			get {return m_Value;}
			set {m_Value=value;}
		}
		public HisTableItemparam Clone()
		{	
			return new HisTableItemparam(this);
		}

		/// <summary>
		/// Writes one "HisTableItemparam" element with four flags and the error color as an ARGB
		/// integer.
		/// </summary>
		public void SaveTo(XmlTextWriter x,string szStartElementName)
		{
			try
			{
				x.WriteStartElement("HisTableItemparam");
				x.WriteAttributeString ("ShowName" , m_bShowName.ToString());
				x.WriteAttributeString ("ShowValue" , m_bShowValue.ToString());
				x.WriteAttributeString ("ShowDate" , m_bShowDate.ToString());
				x.WriteAttributeString ("ShowQuality" , m_bShowQuality.ToString());
				x.WriteAttributeString ("ErrorColor" , m_ErrorColor.ToArgb().ToString());
				x.WriteEndElement();
				x.Flush();
			}
			catch(Exception ex )
			{
				throw new Exception(ex.Message , ex );
			}
		}

		/// <summary>
		/// Matches the attribute names SaveTo writes, so a save and load keeps the four flags and
		/// the error color; other attributes are ignored.
		/// </summary>
		public void ReadFrom( XmlTextReader x,string szStartElementName )
		{
			try
			{
				while(x.MoveToNextAttribute())
				{
					switch (x.Name)
					{
						case "ShowName" :
							m_bShowName = x.Value == true.ToString();
							break;
						case "ShowValue":
							m_bShowValue= x.Value == true.ToString();;
							break;
						case "ShowDate":
							m_bShowDate = x.Value == true.ToString();;
							break;
						case "ShowQuality":
							m_bShowQuality = x.Value == true.ToString();;
							break;
						case "ErrorColor":
							m_ErrorColor = Color.FromArgb(UTILS.ParseForInt(x.Value));
							break;
					}
				}
			}
			catch(Exception ex)
			{
				throw new Exception ( ex.Message , ex );
			}
		}	}
	//class HistableItemparam

	[TypeConverter(typeof(PropertiesDeluxeTypeConverter))]
	public class TableItemparam1 : IUMLtoXML
	{
		/// <summary>
		/// Parameter set with name, value and unit flags, header and standard colors, and the four
		/// threshold colors plus error. The default constructor leaves every field at its
		/// initializer.
		/// </summary>
		public  TableItemparam1()
		{
		}

		/// <summary>
		/// Copies all flags, unit, decimals, the seven colors, AccessRights and Type; Value is not
		/// assigned.
		/// </summary>
		public TableItemparam1(TableItemparam1 ip)
		{
			ShowName=ip.ShowName;
			ShowUnit=ip.ShowUnit;
			ShowValue=ip.ShowValue;
			NoDecimals=ip.NoDecimals;
			Unit=ip.Unit;
			StandardColor=ip.StandardColor;
			HeaderColor=ip.HeaderColor;
			ErrorColor=ip.ErrorColor;
			HiColor=ip.HiColor;
			HiHiColor=ip.HiHiColor;
			LoColor=ip.LoColor;
			LoLoColor=ip.LoLoColor;
			AccessRights=ip.AccessRights;
			Type=ip.Type;
		}

		/// <summary>
		/// Defaults give a white standard color, a light gray header color, and the same threshold
		/// colors as TableItemparam.
		/// </summary>
		private bool m_bShowName=true ;
		private bool m_bShowValue=true;
		private bool m_bShowUnit=true;
		private string m_Unit = "°C";
		private short m_nNoDecimals = 1;
		private object m_AccessRights = 0 ;
		private object m_Value = 0.0 ;
		private Color m_LoColor = Color.LightBlue ;
		private Color m_LoLoColor = Color.Blue ;
		private Color m_HiColor = Color.Salmon ;
		private Color m_HiHiColor = Color.Red ;
		private Color m_ErrorColor = Color.Black ;
		private Color m_StandardColor = Color.White ;
		/// <summary>
		/// HeaderColor is saved, loaded and shown in the grid. The copy constructor assigns it as
		/// well.
		/// </summary>
		private Color m_HeaderColor = Color.LightGray;
		private System.Type m_Type ;
		[GlobalizedPropertyAttribute(
			 DisplayNameId="ITEMPARAM_SHOWNAME" ,
			 DescriptionId="ITEMPARAM_DESCR_SHOWNAME")]
		[PropertyOrderAttribute(0)]
		public bool ShowName
		{
			get {return m_bShowName ;}
			set	{m_bShowName=value;}
		}
		[GlobalizedPropertyAttribute(
			 DisplayNameId="ITEMPARAM_SHOWVALUE" ,
			 DescriptionId="ITEMPARAM_DESCR_SHOWVALUE")]
		[PropertyOrderAttribute(1)]
		public bool ShowValue
		{
			get {return m_bShowValue;}
			set {m_bShowValue=value;}
		}
		[GlobalizedPropertyAttribute(
			DisplayNameId="ITEMPARAM_SHOWUNIT" , 
			DescriptionId="ITEMPARAM_DESCR_SHOWUNIT")]
		[PropertyOrderAttribute(2)]
		public bool ShowUnit
		{
			get {return m_bShowUnit;}
			set {m_bShowUnit=value;}
		}
		/// <summary>
		/// HeaderColor and StandardColor take grid positions 3 and 4, ahead of the threshold
		/// colors.
		/// </summary>
		[GlobalizedPropertyAttribute(
			 DisplayNameId="ITEMPARAM_HEADERCOLOR" ,
			 DescriptionId="ITEMPARAM_DESCR_HEADERCOLOR")]
		[PropertyOrderAttribute(3)]
		public Color HeaderColor
		{
			get {return m_HeaderColor;}
			set {m_HeaderColor=value;}
		}
		[GlobalizedPropertyAttribute(
			 DisplayNameId="ITEMPARAM_STANDARDCOLOR" ,
			 DescriptionId="ITEMPARAM_DESCR_STANDARDCOLOR")]
		[PropertyOrderAttribute(4)]
		public Color StandardColor
		{
			get {return m_StandardColor;}
			set {m_StandardColor=value;}
		}
		[GlobalizedPropertyAttribute(
			 DisplayNameId="ITEMPARAM_LOCOLOR" ,
			 DescriptionId="ITEMPARAM_DESCR_LOCOLOR")]
		[PropertyOrderAttribute(6)]
		public Color LoColor
		{
			get {return m_LoColor;}
			set {m_LoColor=value;}
		}
		[GlobalizedPropertyAttribute(
			DisplayNameId="ITEMPARAM_LOLOCOLOR" ,
			DescriptionId="ITEMPARAM_DESCR_LOLOCOLOR")]
		[PropertyOrderAttribute(7)]
		public Color LoLoColor
		{
			get {return m_LoLoColor;}
			set {m_LoLoColor=value;}
		}
		[GlobalizedPropertyAttribute(
			DisplayNameId="ITEMPARAM_HICOLOR" , 
			DescriptionId="ITEMPARAM_DESCR_HICOLOR")]
		[PropertyOrderAttribute(8)]
		public Color HiColor
		{
			get {return m_HiColor;}
			set {m_HiColor=value;}
		}
		[GlobalizedPropertyAttribute(
			 DisplayNameId="ITEMPARAM_HIHICOLOR" ,
			 DescriptionId="ITEMPARAM_DESCR_HIHICOLOR")]
		[PropertyOrderAttribute(9)]
		public Color HiHiColor
		{
			get {return m_HiHiColor;}
			set {m_HiHiColor=value;}
		}
		[GlobalizedPropertyAttribute(
			 DisplayNameId="ITEMPARAM_ERRORCOLOR" ,
			 DescriptionId="ITEMPARAM_DESCR_ERRORCOLOR")]
		[PropertyOrderAttribute(10)]
		public Color ErrorColor
		{
			get {return m_ErrorColor;}
			set {m_ErrorColor=value;}
		}
		[Browsable(false)]
		public string Unit
		{
			get {return m_Unit;}
			set {m_Unit=value;}
		}
		[Browsable(false)]
		public short NoDecimals
		{
			get {return m_nNoDecimals;}
			set {m_nNoDecimals=value;}
		}
		[Browsable(false)]
		public object Value
		{
			get {return m_Value;}
			set {m_Value=value;}
		}
		[Browsable(false)]
		public object AccessRights
		{
			get {return m_AccessRights;}
			set {m_AccessRights=value;}
		}
		[Browsable(false)]
		public System.Type Type
		{
			get {return m_Type;}
			set {m_Type=value;}
		}
		public TableItemparam1 Clone()
		{	
			return new TableItemparam1(this);
		}

		/// <summary>
		/// Writes the three show flags and all seven colors as attributes in one element; unit,
		/// decimals, value, access rights and type are not written.
		/// </summary>
		public void SaveTo(XmlTextWriter x,string szStartElementName)
		{
			try
			{
				x.WriteStartElement("TableItemparam");
				x.WriteAttributeString ("ShowName" , m_bShowName.ToString());
				x.WriteAttributeString ("ShowValue" , m_bShowValue.ToString());
				x.WriteAttributeString ("ShowUnit" , m_bShowUnit.ToString());
				x.WriteAttributeString ("HeaderColor" , m_HeaderColor.ToArgb().ToString());
				x.WriteAttributeString ("StandardColor" , m_StandardColor.ToArgb().ToString());
				x.WriteAttributeString ("LoColor" , m_LoColor.ToArgb().ToString());
				x.WriteAttributeString ("LoLoColor" , m_LoLoColor.ToArgb().ToString());
				x.WriteAttributeString ("HiColor" , m_HiColor.ToArgb().ToString());
				x.WriteAttributeString ("HiHiColor" , m_HiHiColor.ToArgb().ToString());
				x.WriteAttributeString ("ErrorColor" , m_ErrorColor.ToArgb().ToString());
				x.WriteEndElement();
				x.Flush();
			}
			catch(Exception ex )
			{
				throw new Exception(ex.Message , ex );
			}
		}

		/// <summary>
		/// Reads back every attribute SaveTo writes, matched by name; boolean text follows the same
		/// exact "True" rule as the other classes.
		/// </summary>
		public void ReadFrom( XmlTextReader x,string szStartElementName )
		{
			try
			{
				while(x.MoveToNextAttribute())
				{
					switch (x.Name)
					{
						case "ShowName" :
							m_bShowName = x.Value == true.ToString();
							break;
						case "ShowValue":
							m_bShowValue= x.Value == true.ToString();;
							break;
						case "ShowUnit":
							m_bShowUnit = x.Value == true.ToString();;
							break;
						// Each color attribute is turned into an int by UTILS.ParseForInt and then
						// into a Color through FromArgb.
						case "HeaderColor":
							m_HeaderColor = Color.FromArgb(UTILS.ParseForInt(x.Value));;
							break;
						case "StandardColor" :
							m_StandardColor = Color.FromArgb(UTILS.ParseForInt(x.Value));
							break;
						case "LoColor":
							m_LoColor = Color.FromArgb(UTILS.ParseForInt(x.Value));;
							break;
						case "LoLoColor":
							m_LoLoColor = Color.FromArgb(UTILS.ParseForInt(x.Value));;
							break;
						case "HiColor":
							m_HiColor = Color.FromArgb(UTILS.ParseForInt(x.Value));;
							break;
						case "HiHiColor":
							m_HiHiColor = Color.FromArgb(UTILS.ParseForInt(x.Value));;
							break;
						case "ErrorColor":
							m_ErrorColor = Color.FromArgb(UTILS.ParseForInt(x.Value));;
							break;
					}
				}
			}
			catch(Exception ex)
			{
				throw new Exception ( ex.Message , ex );
			}
		}
	}//class TableItemparam1

}
