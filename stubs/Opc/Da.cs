// Stand-in for the OPC Foundation .NET API, namespace Opc.Da: the data-access data classes
// (quality, item values and results, properties, browse elements, server status, subscription
// state) and the interfaces a data-access server and its subscriptions implement.
using System;
using System.Collections;
using System.Xml;

namespace Opc.Da
{
	public enum qualityBits
	{
		good = 0xC0,
		goodLocalOverride = 0xD8,
		bad = 0x00,
		badConfigurationError = 0x04,
		badNotConnected = 0x08,
		badDeviceFailure = 0x0C,
		badSensorFailure = 0x10,
		badLastKnownValue = 0x14,
		badCommFailure = 0x18,
		badOutOfService = 0x1C,
		badWaitingForInitialData = 0x20,
		uncertain = 0x40,
		uncertainLastUsableValue = 0x44,
		uncertainSensorNotAccurate = 0x50,
		uncertainEUExceeded = 0x54,
		uncertainSubNormal = 0x58
	}

	public enum limitBits
	{
		none = 0x0, low = 0x1, high = 0x2, constant = 0x3,
		None = none, Low = low, High = high
	}

	/// <summary>Item quality: quality bits, limit bits and vendor bits in one 16-bit code.</summary>
	[Serializable]
	public struct Quality
	{
		private qualityBits m_qualityBits;
		private limitBits m_limitBits;
		private byte m_vendorBits;

		public Quality(qualityBits quality) { m_qualityBits = quality; m_limitBits = limitBits.none; m_vendorBits = 0; }
		public Quality(short code) { m_qualityBits = qualityBits.bad; m_limitBits = limitBits.none; m_vendorBits = 0; SetCode(code); }

		public qualityBits QualityBits { get { return m_qualityBits; } set { m_qualityBits = value; } }
		public limitBits LimitBits { get { return m_limitBits; } set { m_limitBits = value; } }
		public byte VendorBits { get { return m_vendorBits; } set { m_vendorBits = value; } }

		public short GetCode() { return (short)((m_vendorBits << 8) | ((int)m_qualityBits & 0xFC) | ((int)m_limitBits & 0x03)); }
		public void SetCode(short code)
		{
			m_qualityBits = (qualityBits)(code & 0xFC);
			m_limitBits = (limitBits)(code & 0x03);
			m_vendorBits = (byte)((code >> 8) & 0xFF);
		}

		public static readonly Quality Good = new Quality(qualityBits.good);
		public static readonly Quality Bad = new Quality(qualityBits.bad);

		public static bool operator ==(Quality a, Quality b) { return a.Equals(b); }
		public static bool operator !=(Quality a, Quality b) { return !a.Equals(b); }
		public override bool Equals(object target) { return target is Quality && ((Quality)target).GetCode() == GetCode(); }
		public override int GetHashCode() { return GetCode(); }
		public override string ToString()
		{
			string text = m_qualityBits.ToString();
			if (m_limitBits != limitBits.none) text += String.Format("[{0}]", m_limitBits == limitBits.low ? "low" : m_limitBits == limitBits.high ? "high" : "constant");
			if (m_vendorBits != 0) text += String.Format(":{0,0:X}", m_vendorBits);
			return text;
		}
	}

	public enum accessRights { readable = 0x01, writable = 0x02, readWritable = 0x03 }
	public enum euType { noEnum = 0x01, analog = 0x02, enumerated = 0x03 }
	public enum serverState { unknown, running, failed, noConfig, suspended, test, commFault }
	public enum browseFilter { all, branch, item }

	/// <summary>Which fields the server fills in results.</summary>
	public class ResultFilter
	{
		public const int ItemName = 0x01;
		public const int ItemPath = 0x02;
		public const int ClientHandle = 0x04;
		public const int ItemTime = 0x08;
		public const int ErrorText = 0x10;
		public const int DiagnosticInfo = 0x20;
		public const int Minimal = ItemName | ClientHandle;
		public const int All = 0x3F;
	}

	/// <summary>Which fields of a subscription state or an item are changed.</summary>
	[Flags]
	public enum StateMask
	{
		ItemName = 0x0001, ItemPath = 0x0002, ClientHandle = 0x0004, ReqType = 0x0040,
		Active = 0x0080, SamplingRate = 0x0100, EnableBuffering = 0x0200, Deadband = 0x0400,
		MaxAge = 0x0800, Name = 0x1000, Locale = 0x2000, KeepAlive = 0x4000, UpdateRate = 0x8000,
		All = 0xFFFF
	}

	/// <summary>Identifies an item property by qualified name and numeric code.</summary>
	[Serializable]
	public struct PropertyID
	{
		private XmlQualifiedName m_name;
		private int m_code;

		public PropertyID(XmlQualifiedName name) { m_name = name; m_code = 0; }
		public PropertyID(int code) { m_name = null; m_code = code; }
		public PropertyID(string name, int code, string ns) { m_name = new XmlQualifiedName(name, ns); m_code = code; }

		public XmlQualifiedName Name { get { return m_name; } }
		public int Code { get { return m_code; } }

		public static bool operator ==(PropertyID a, PropertyID b) { return a.Equals(b); }
		public static bool operator !=(PropertyID a, PropertyID b) { return !a.Equals(b); }
		public override bool Equals(object target)
		{
			if (!(target is PropertyID)) return false;
			PropertyID other = (PropertyID)target;
			if (m_code != 0 && other.m_code != 0) return m_code == other.m_code;
			return m_name != null && other.m_name != null && m_name == other.m_name;
		}
		public override int GetHashCode() { return m_code != 0 ? m_code : (m_name != null ? m_name.GetHashCode() : 0); }
		public override string ToString()
		{
			if (m_name != null && m_code != 0) return String.Format("{0} ({1})", m_name.Name, m_code);
			return m_name != null ? m_name.Name : m_code.ToString();
		}
	}

	/// <summary>The standard property IDs and the maker's own (codes 5001 and up).</summary>
	public class Property
	{
		private const string NS = "http://opcfoundation.org/webservices/XMLDA/1.0/";
		private const string VENDOR = "urn:pelravel:properties";

		public static readonly PropertyID DATATYPE = new PropertyID("dataType", 1, NS);
		public static readonly PropertyID VALUE = new PropertyID("value", 2, NS);
		public static readonly PropertyID QUALITY = new PropertyID("quality", 3, NS);
		public static readonly PropertyID TIMESTAMP = new PropertyID("timestamp", 4, NS);
		public static readonly PropertyID ACCESSRIGHTS = new PropertyID("accessRights", 5, NS);
		public static readonly PropertyID SCANRATE = new PropertyID("scanRate", 6, NS);
		public static readonly PropertyID EUTYPE = new PropertyID("euType", 7, NS);
		public static readonly PropertyID EUINFO = new PropertyID("euInfo", 8, NS);
		public static readonly PropertyID ENGINEERINGUINTS = new PropertyID("engineeringUnits", 100, NS);
		public static readonly PropertyID DESCRIPTION = new PropertyID("description", 101, NS);
		public static readonly PropertyID HIGHEU = new PropertyID("highEU", 102, NS);
		public static readonly PropertyID LOWEU = new PropertyID("lowEU", 103, NS);
		public static readonly PropertyID HIGHIR = new PropertyID("highIR", 104, NS);
		public static readonly PropertyID LOWIR = new PropertyID("lowIR", 105, NS);
		public static readonly PropertyID CLOSELABEL = new PropertyID("closeLabel", 106, NS);
		public static readonly PropertyID OPENLABEL = new PropertyID("openLabel", 107, NS);
		public static readonly PropertyID TIMEZONE = new PropertyID("timeZone", 108, NS);
		public static readonly PropertyID MINIMUM_VALUE = new PropertyID("minimumValue", 109, NS);
		public static readonly PropertyID MAXIMUM_VALUE = new PropertyID("maximumValue", 110, NS);
		public static readonly PropertyID VALUE_PRECISION = new PropertyID("valuePrecision", 111, NS);

		public static readonly PropertyID DEFAULT_VALUE = new PropertyID("defaultValue", 0x1389, VENDOR);
		public static readonly PropertyID MSIFUNCTION = new PropertyID("function", 0x138a, VENDOR);
		public static readonly PropertyID MSIPID = new PropertyID("pid", 0x138b, VENDOR);
		public static readonly PropertyID HIHIACTIVE = new PropertyID("hiHiActive", 0x138c, VENDOR);
		public static readonly PropertyID HIHILIMIT = new PropertyID("hiHiLimit", 0x138d, VENDOR);
		public static readonly PropertyID HIHIALRTEXT = new PropertyID("hiHiAlarmText", 0x138e, VENDOR);
		public static readonly PropertyID HIACTIVE = new PropertyID("hiActive", 0x138f, VENDOR);
		public static readonly PropertyID HILIMIT = new PropertyID("hiLimit", 0x1390, VENDOR);
		public static readonly PropertyID HIALRTEXT = new PropertyID("hiAlarmText", 0x1391, VENDOR);
		public static readonly PropertyID LOACTIVE = new PropertyID("loActive", 0x1392, VENDOR);
		public static readonly PropertyID LOLIMIT = new PropertyID("loLimit", 0x1393, VENDOR);
		public static readonly PropertyID LOALRTEXT = new PropertyID("loAlarmText", 0x1394, VENDOR);
		public static readonly PropertyID LOLOACTIVE = new PropertyID("loLoActive", 0x1395, VENDOR);
		public static readonly PropertyID LOLOLIMIT = new PropertyID("loLoLimit", 0x1396, VENDOR);
		public static readonly PropertyID LOLOALRTEXT = new PropertyID("loLoAlarmText", 0x1397, VENDOR);
		public static readonly PropertyID AUTOSCALE = new PropertyID("autoScale", 0x1398, VENDOR);
		public static readonly PropertyID SCALESTART = new PropertyID("scaleStart", 0x1399, VENDOR);
		public static readonly PropertyID NODECIMALS = new PropertyID("noDecimals", 0x139a, VENDOR);
		public static readonly PropertyID HISGROUP = new PropertyID("historyGroup", 0x139b, VENDOR);
		public static readonly PropertyID INVIEWERVISIBLE = new PropertyID("inViewerVisible", 0x139c, VENDOR);
		public static readonly PropertyID VIEWERSENDTYPE = new PropertyID("viewerSendType", 0x139d, VENDOR);
		public static readonly PropertyID VIEWERSENDDATA = new PropertyID("viewerSendData", 0x139e, VENDOR);
		public static readonly PropertyID TAG = new PropertyID("tag", 0x139f, VENDOR);
	}

	/// <summary>Describes a known property: its ID, value type and name.</summary>
	public class PropertyDescription
	{
		private PropertyID m_id;
		private Type m_type;
		private string m_name;

		public PropertyDescription(PropertyID id, Type type, string name) { m_id = id; m_type = type; m_name = name; }
		public PropertyID ID { get { return m_id; } }
		public Type Type { get { return m_type; } }
		public string Name { get { return m_name; } }
		public override string ToString() { return m_name; }

		private static readonly PropertyDescription[] s_all = new PropertyDescription[]
		{
			new PropertyDescription(Property.DATATYPE, typeof(Type), "Item Canonical DataType"),
			new PropertyDescription(Property.VALUE, typeof(object), "Item Value"),
			new PropertyDescription(Property.QUALITY, typeof(Quality), "Item Quality"),
			new PropertyDescription(Property.TIMESTAMP, typeof(DateTime), "Item Timestamp"),
			new PropertyDescription(Property.ACCESSRIGHTS, typeof(accessRights), "Item Access Rights"),
			new PropertyDescription(Property.SCANRATE, typeof(float), "Server Scan Rate"),
			new PropertyDescription(Property.EUTYPE, typeof(euType), "Item EU Type"),
			new PropertyDescription(Property.EUINFO, typeof(string[]), "Item EU Info"),
			new PropertyDescription(Property.ENGINEERINGUINTS, typeof(string), "EU Units"),
			new PropertyDescription(Property.DESCRIPTION, typeof(string), "Item Description"),
			new PropertyDescription(Property.HIGHEU, typeof(double), "High EU"),
			new PropertyDescription(Property.LOWEU, typeof(double), "Low EU"),
			new PropertyDescription(Property.HIGHIR, typeof(double), "High Instrument Range"),
			new PropertyDescription(Property.LOWIR, typeof(double), "Low Instrument Range"),
			new PropertyDescription(Property.CLOSELABEL, typeof(string), "Contact Close Label"),
			new PropertyDescription(Property.OPENLABEL, typeof(string), "Contact Open Label"),
			new PropertyDescription(Property.TIMEZONE, typeof(int), "Timezone"),
			new PropertyDescription(Property.MINIMUM_VALUE, typeof(object), "Minimum Value"),
			new PropertyDescription(Property.MAXIMUM_VALUE, typeof(object), "Maximum Value"),
			new PropertyDescription(Property.VALUE_PRECISION, typeof(object), "Value Precision"),
			new PropertyDescription(Property.DEFAULT_VALUE, typeof(object), "Default Value"),
			new PropertyDescription(Property.MSIFUNCTION, typeof(string), "Function"),
			new PropertyDescription(Property.MSIPID, typeof(uint), "PID"),
			new PropertyDescription(Property.HIHIACTIVE, typeof(bool), "HiHi Alarm Active"),
			new PropertyDescription(Property.HIHILIMIT, typeof(double), "HiHi Limit"),
			new PropertyDescription(Property.HIHIALRTEXT, typeof(string), "HiHi Alarm Text"),
			new PropertyDescription(Property.HIACTIVE, typeof(bool), "Hi Alarm Active"),
			new PropertyDescription(Property.HILIMIT, typeof(double), "Hi Limit"),
			new PropertyDescription(Property.HIALRTEXT, typeof(string), "Hi Alarm Text"),
			new PropertyDescription(Property.LOACTIVE, typeof(bool), "Lo Alarm Active"),
			new PropertyDescription(Property.LOLIMIT, typeof(double), "Lo Limit"),
			new PropertyDescription(Property.LOALRTEXT, typeof(string), "Lo Alarm Text"),
			new PropertyDescription(Property.LOLOACTIVE, typeof(bool), "LoLo Alarm Active"),
			new PropertyDescription(Property.LOLOLIMIT, typeof(double), "LoLo Limit"),
			new PropertyDescription(Property.LOLOALRTEXT, typeof(string), "LoLo Alarm Text"),
			new PropertyDescription(Property.AUTOSCALE, typeof(bool), "Automatic Scaling"),
			new PropertyDescription(Property.SCALESTART, typeof(double), "Scale Start"),
			new PropertyDescription(Property.NODECIMALS, typeof(byte), "Number of Decimals"),
			new PropertyDescription(Property.HISGROUP, typeof(string), "History Group"),
			new PropertyDescription(Property.INVIEWERVISIBLE, typeof(bool), "Visible in Viewer"),
			new PropertyDescription(Property.VIEWERSENDTYPE, typeof(string), "Viewer Send Type"),
			new PropertyDescription(Property.VIEWERSENDDATA, typeof(string), "Viewer Send Data"),
			new PropertyDescription(Property.TAG, typeof(string), "Tag"),
		};

		public static PropertyDescription Find(PropertyID id)
		{
			foreach (PropertyDescription description in s_all) if (description.m_id == id) return description;
			return null;
		}
		public static PropertyDescription[] Enumerate() { return (PropertyDescription[])s_all.Clone(); }
	}

	/// <summary>One property of an item, with its value when asked for.</summary>
	[Serializable]
	public class ItemProperty : ICloneable, IResult
	{
		private PropertyID m_id;
		private string m_description;
		private Type m_datatype;
		private object m_value;
		private string m_itemName;
		private string m_itemPath;
		private ResultID m_resultID = ResultID.S_OK;
		private string m_diagnosticInfo;

		public PropertyID ID { get { return m_id; } set { m_id = value; } }
		public string Description { get { return m_description; } set { m_description = value; } }
		public Type DataType { get { return m_datatype; } set { m_datatype = value; } }
		public object Value { get { return m_value; } set { m_value = value; } }
		public string ItemName { get { return m_itemName; } set { m_itemName = value; } }
		public string ItemPath { get { return m_itemPath; } set { m_itemPath = value; } }
		public ResultID ResultID { get { return m_resultID; } set { m_resultID = value; } }
		public string DiagnosticInfo { get { return m_diagnosticInfo; } set { m_diagnosticInfo = value; } }

		public virtual object Clone()
		{
			ItemProperty clone = (ItemProperty)MemberwiseClone();
			clone.m_value = Convert.Clone(m_value);
			return clone;
		}
	}

	/// <summary>The properties of one item.</summary>
	[Serializable]
	public class ItemPropertyCollection : ArrayList, IResult
	{
		private string m_itemName;
		private string m_itemPath;
		private ResultID m_resultID = ResultID.S_OK;
		private string m_diagnosticInfo;

		public ItemPropertyCollection() { }
		public ItemPropertyCollection(ItemIdentifier itemID) { if (itemID != null) { m_itemName = itemID.ItemName; m_itemPath = itemID.ItemPath; } }
		public ItemPropertyCollection(ItemIdentifier itemID, ResultID resultID) : this(itemID) { m_resultID = resultID; }

		public string ItemName { get { return m_itemName; } set { m_itemName = value; } }
		public string ItemPath { get { return m_itemPath; } set { m_itemPath = value; } }
		public ResultID ResultID { get { return m_resultID; } set { m_resultID = value; } }
		public string DiagnosticInfo { get { return m_diagnosticInfo; } set { m_diagnosticInfo = value; } }

		public new ItemProperty this[int index] { get { return (ItemProperty)base[index]; } set { base[index] = value; } }
		public int Add(ItemProperty value) { return base.Add(value); }
		public void Insert(int index, ItemProperty value) { base.Insert(index, value); }
		public void Remove(ItemProperty value) { base.Remove(value); }
		public bool Contains(ItemProperty value) { return base.Contains(value); }
		public int IndexOf(ItemProperty value) { return base.IndexOf(value); }
		public void CopyTo(ItemProperty[] array, int index) { base.CopyTo(array, index); }
	}

	/// <summary>An item with the settings a read or subscription asks for.</summary>
	[Serializable]
	public class Item : ItemIdentifier
	{
		private Type m_reqType;
		private int m_maxAge;
		private bool m_maxAgeSpecified;
		private bool m_active = true;
		private bool m_activeSpecified;
		private float m_deadband;
		private bool m_deadbandSpecified;
		private int m_samplingRate;
		private bool m_samplingRateSpecified;
		private bool m_enableBuffering;
		private bool m_enableBufferingSpecified;

		public Item() { }
		public Item(ItemIdentifier item) : base(item) { }
		public Item(Item item) : base(item)
		{
			if (item == null) return;
			m_reqType = item.m_reqType; m_maxAge = item.m_maxAge; m_maxAgeSpecified = item.m_maxAgeSpecified;
			m_active = item.m_active; m_activeSpecified = item.m_activeSpecified;
			m_deadband = item.m_deadband; m_deadbandSpecified = item.m_deadbandSpecified;
			m_samplingRate = item.m_samplingRate; m_samplingRateSpecified = item.m_samplingRateSpecified;
			m_enableBuffering = item.m_enableBuffering; m_enableBufferingSpecified = item.m_enableBufferingSpecified;
		}

		public Type ReqType { get { return m_reqType; } set { m_reqType = value; } }
		public int MaxAge { get { return m_maxAge; } set { m_maxAge = value; } }
		public bool MaxAgeSpecified { get { return m_maxAgeSpecified; } set { m_maxAgeSpecified = value; } }
		public bool Active { get { return m_active; } set { m_active = value; } }
		public bool ActiveSpecified { get { return m_activeSpecified; } set { m_activeSpecified = value; } }
		public float Deadband { get { return m_deadband; } set { m_deadband = value; } }
		public bool DeadbandSpecified { get { return m_deadbandSpecified; } set { m_deadbandSpecified = value; } }
		public int SamplingRate { get { return m_samplingRate; } set { m_samplingRate = value; } }
		public bool SamplingRateSpecified { get { return m_samplingRateSpecified; } set { m_samplingRateSpecified = value; } }
		public bool EnableBuffering { get { return m_enableBuffering; } set { m_enableBuffering = value; } }
		public bool EnableBufferingSpecified { get { return m_enableBufferingSpecified; } set { m_enableBufferingSpecified = value; } }
	}

	/// <summary>The result of adding or changing an item.</summary>
	[Serializable]
	public class ItemResult : Item, IResult
	{
		private ResultID m_resultID = ResultID.S_OK;
		private string m_diagnosticInfo;

		public ItemResult() { }
		public ItemResult(ItemIdentifier item) : base(item) { }
		public ItemResult(ItemIdentifier item, ResultID resultID) : base(item) { m_resultID = resultID; }
		public ItemResult(Item item) : base(item) { }
		public ItemResult(Item item, ResultID resultID) : base(item) { m_resultID = resultID; }
		public ItemResult(ItemResult item) : base(item) { if (item != null) { m_resultID = item.m_resultID; m_diagnosticInfo = item.m_diagnosticInfo; } }

		public ResultID ResultID { get { return m_resultID; } set { m_resultID = value; } }
		public string DiagnosticInfo { get { return m_diagnosticInfo; } set { m_diagnosticInfo = value; } }
	}

	/// <summary>A value of an item with its quality and timestamp.</summary>
	[Serializable]
	public class ItemValue : ItemIdentifier
	{
		private object m_value;
		private Quality m_quality = Quality.Bad;
		private bool m_qualitySpecified;
		private DateTime m_timestamp = DateTime.MinValue;
		private bool m_timestampSpecified;

		public ItemValue() { }
		public ItemValue(string itemName) : base(itemName) { }
		public ItemValue(ItemIdentifier item) : base(item) { }
		public ItemValue(ItemValue item) : base(item)
		{
			if (item == null) return;
			m_value = Convert.Clone(item.m_value);
			m_quality = item.m_quality; m_qualitySpecified = item.m_qualitySpecified;
			m_timestamp = item.m_timestamp; m_timestampSpecified = item.m_timestampSpecified;
		}

		public object Value { get { return m_value; } set { m_value = value; } }
		public Quality Quality { get { return m_quality; } set { m_quality = value; } }
		public bool QualitySpecified { get { return m_qualitySpecified; } set { m_qualitySpecified = value; } }
		public DateTime Timestamp { get { return m_timestamp; } set { m_timestamp = value; } }
		public bool TimestampSpecified { get { return m_timestampSpecified; } set { m_timestampSpecified = value; } }

		public override object Clone()
		{
			ItemValue clone = (ItemValue)base.Clone();
			clone.m_value = Convert.Clone(m_value);
			return clone;
		}
	}

	/// <summary>The result of reading an item, or a value reported by a subscription.</summary>
	[Serializable]
	public class ItemValueResult : ItemValue, IResult
	{
		private ResultID m_resultID = ResultID.S_OK;
		private string m_diagnosticInfo;

		public ItemValueResult() { }
		public ItemValueResult(string itemName) : base(itemName) { }
		public ItemValueResult(ItemIdentifier item) : base(item) { }
		public ItemValueResult(ItemValue item) : base(item) { }
		public ItemValueResult(ItemValueResult item) : base(item) { if (item != null) { m_resultID = item.m_resultID; m_diagnosticInfo = item.m_diagnosticInfo; } }
		public ItemValueResult(string itemName, ResultID resultID) : base(itemName) { m_resultID = resultID; }
		public ItemValueResult(string itemName, ResultID resultID, string diagnosticInfo) : base(itemName) { m_resultID = resultID; m_diagnosticInfo = diagnosticInfo; }
		public ItemValueResult(ItemIdentifier item, ResultID resultID) : base(item) { m_resultID = resultID; }
		public ItemValueResult(ItemIdentifier item, ResultID resultID, string diagnosticInfo) : base(item) { m_resultID = resultID; m_diagnosticInfo = diagnosticInfo; }

		public ResultID ResultID { get { return m_resultID; } set { m_resultID = value; } }
		public string DiagnosticInfo { get { return m_diagnosticInfo; } set { m_diagnosticInfo = value; } }
	}

	/// <summary>A branch or item found while browsing.</summary>
	[Serializable]
	public class BrowseElement : ICloneable
	{
		private string m_name;
		private string m_itemName;
		private string m_itemPath;
		private bool m_isItem;
		private bool m_hasChildren;
		private ItemProperty[] m_properties = new ItemProperty[0];

		public string Name { get { return m_name; } set { m_name = value; } }
		public string ItemName { get { return m_itemName; } set { m_itemName = value; } }
		public string ItemPath { get { return m_itemPath; } set { m_itemPath = value; } }
		public bool IsItem { get { return m_isItem; } set { m_isItem = value; } }
		public bool HasChildren { get { return m_hasChildren; } set { m_hasChildren = value; } }
		public ItemProperty[] Properties { get { return m_properties; } set { m_properties = value; } }

		public override string ToString() { return m_name ?? ""; }
		public virtual object Clone()
		{
			BrowseElement clone = (BrowseElement)MemberwiseClone();
			clone.m_properties = (ItemProperty[])Convert.Clone(m_properties);
			return clone;
		}
	}

	/// <summary>What a browse returns.</summary>
	[Serializable]
	public class BrowseFilters : ICloneable
	{
		private int m_maxElementsReturned;
		private browseFilter m_browseFilter = browseFilter.all;
		private string m_elementNameFilter;
		private string m_vendorFilter;
		private bool m_returnAllProperties;
		private PropertyID[] m_propertyIDs;
		private bool m_returnPropertyValues;

		public int MaxElementsReturned { get { return m_maxElementsReturned; } set { m_maxElementsReturned = value; } }
		public browseFilter BrowseFilter { get { return m_browseFilter; } set { m_browseFilter = value; } }
		public string ElementNameFilter { get { return m_elementNameFilter; } set { m_elementNameFilter = value; } }
		public string VendorFilter { get { return m_vendorFilter; } set { m_vendorFilter = value; } }
		public bool ReturnAllProperties { get { return m_returnAllProperties; } set { m_returnAllProperties = value; } }
		public PropertyID[] PropertyIDs { get { return m_propertyIDs; } set { m_propertyIDs = value; } }
		public bool ReturnPropertyValues { get { return m_returnPropertyValues; } set { m_returnPropertyValues = value; } }

		public virtual object Clone()
		{
			BrowseFilters clone = (BrowseFilters)MemberwiseClone();
			clone.m_propertyIDs = m_propertyIDs == null ? null : (PropertyID[])m_propertyIDs.Clone();
			return clone;
		}
	}

	/// <summary>Where a browse continues; servers derive their own positions from it.</summary>
	[Serializable]
	public class BrowsePosition : IDisposable, ICloneable
	{
		private ItemIdentifier m_itemID;
		private BrowseFilters m_filters;

		public BrowsePosition(ItemIdentifier itemID, BrowseFilters filters)
		{
			if (filters == null) throw new ArgumentNullException("filters");
			m_itemID = itemID == null ? null : (ItemIdentifier)itemID.Clone();
			m_filters = (BrowseFilters)filters.Clone();
		}

		public ItemIdentifier ItemID { get { return m_itemID; } }
		public BrowseFilters Filters { get { return (BrowseFilters)m_filters.Clone(); } }
		public int MaxElementsReturned { get { return m_filters.MaxElementsReturned; } set { m_filters.MaxElementsReturned = value; } }

		public virtual void Dispose() { }
		public virtual object Clone() { return MemberwiseClone(); }
	}

	/// <summary>The state a server reports.</summary>
	[Serializable]
	public class ServerStatus : ICloneable
	{
		private string m_vendorInfo;
		private string m_productVersion;
		private serverState m_serverState = serverState.unknown;
		private string m_statusInfo;
		private DateTime m_startTime = DateTime.MinValue;
		private DateTime m_lastUpdateTime = DateTime.MinValue;
		private DateTime m_currentTime = DateTime.MinValue;

		public string VendorInfo { get { return m_vendorInfo; } set { m_vendorInfo = value; } }
		public string ProductVersion { get { return m_productVersion; } set { m_productVersion = value; } }
		public serverState ServerState { get { return m_serverState; } set { m_serverState = value; } }
		public string StatusInfo { get { return m_statusInfo; } set { m_statusInfo = value; } }
		public DateTime StartTime { get { return m_startTime; } set { m_startTime = value; } }
		public DateTime LastUpdateTime { get { return m_lastUpdateTime; } set { m_lastUpdateTime = value; } }
		public DateTime CurrentTime { get { return m_currentTime; } set { m_currentTime = value; } }

		public virtual object Clone() { return MemberwiseClone(); }
	}

	/// <summary>The settings of a subscription.</summary>
	[Serializable]
	public class SubscriptionState : ICloneable
	{
		private string m_name;
		private object m_clientHandle;
		private object m_serverHandle;
		private string m_locale;
		private bool m_active = true;
		private int m_updateRate;
		private int m_keepAlive;
		private float m_deadband;

		public string Name { get { return m_name; } set { m_name = value; } }
		public object ClientHandle { get { return m_clientHandle; } set { m_clientHandle = value; } }
		public object ServerHandle { get { return m_serverHandle; } set { m_serverHandle = value; } }
		public string Locale { get { return m_locale; } set { m_locale = value; } }
		public bool Active { get { return m_active; } set { m_active = value; } }
		public int UpdateRate { get { return m_updateRate; } set { m_updateRate = value; } }
		public int KeepAlive { get { return m_keepAlive; } set { m_keepAlive = value; } }
		public float Deadband { get { return m_deadband; } set { m_deadband = value; } }

		public virtual object Clone() { return MemberwiseClone(); }
	}

	public delegate void DataChangedEventHandler(object subscriptionHandle, object requestHandle, ItemValueResult[] values);
	public delegate void ReadCompleteEventHandler(object requestHandle, ItemValueResult[] results);
	public delegate void WriteCompleteEventHandler(object requestHandle, IdentifiedResult[] results);
	public delegate void CancelCompleteEventHandler(object requestHandle);

	/// <summary>What a data-access server answers.</summary>
	public interface IServer : Opc.IServer
	{
		int GetResultFilters();
		void SetResultFilters(int filters);
		ServerStatus GetStatus();
		ItemValueResult[] Read(Item[] items);
		IdentifiedResult[] Write(ItemValue[] values);
		ISubscription CreateSubscription(SubscriptionState state);
		void CancelSubscription(ISubscription subscription);
		BrowseElement[] Browse(ItemIdentifier itemID, BrowseFilters filters, out BrowsePosition position);
		BrowseElement[] BrowseNext(ref BrowsePosition position);
		ItemPropertyCollection[] GetProperties(ItemIdentifier[] itemIDs, PropertyID[] propertyIDs, bool returnValues);
	}

	/// <summary>What a server's subscription answers.</summary>
	public interface ISubscription : IDisposable
	{
		event DataChangedEventHandler DataChanged;
		int GetResultFilters();
		void SetResultFilters(int filters);
		SubscriptionState GetState();
		SubscriptionState ModifyState(int masks, SubscriptionState state);
		ItemResult[] AddItems(Item[] items);
		ItemResult[] ModifyItems(int masks, Item[] items);
		IdentifiedResult[] RemoveItems(ItemIdentifier[] items);
		ItemValueResult[] Read(Item[] items);
		IdentifiedResult[] Write(ItemValue[] items);
		IdentifiedResult[] Read(Item[] items, object requestHandle, ReadCompleteEventHandler callback, out IRequest request);
		IdentifiedResult[] Write(ItemValue[] items, object requestHandle, WriteCompleteEventHandler callback, out IRequest request);
		void Cancel(IRequest request, CancelCompleteEventHandler callback);
		void Refresh();
		void Refresh(object requestHandle, out IRequest request);
		void SetEnabled(bool enabled);
		bool GetEnabled();
	}
}
