/*
 * Holds one item's value, quality and timestamp, along with its OPC DA properties and its
 * alarm-limit and display settings. An item is created with an ID and then filled by one of the
 * Initialize variants, either from a database reader or as an internal item with fixed ranges;
 * these also store the Cache that later reads write to. Read answers a single property by code,
 * returning stored fields directly. For the value property of an inactive item, Read also fetches
 * a fresh value from the device and pushes it to the cache. GetAvailableProperties builds the
 * property list that fits the item's type and then reads or only validates each entry.
 * MakeReadResult, MakeWriteResult and SetItemToComError handle the communication-failure path by
 * reporting stored state or reverting to it.
 */
namespace SytaLin
{
	using Opc;
	using Opc.Da;
	using System;
	using System.Collections;
	using System.Runtime.CompilerServices;

	public partial class DeviceItem
	{
		/// <summary>
		/// Reported as the high EU property (code 0x66). The special initializers overwrite it with
		/// the top of their range, e.g. 255.0 for the byte item.
		/// </summary>
		private double m_maxValue = 100.0;
		private Opc.Da.Quality m_quality = Opc.Da.Quality.Good;
		private Opc.Da.accessRights m_accessRights = Opc.Da.accessRights.readWritable;
		private Opc.Da.euType m_euType = Opc.Da.euType.noEnum;
		/// <summary>
		/// The default instrument range of ±9999.9 is returned for codes 0x69 and 0x68 until an
		/// initializer replaces it.
		/// </summary>
		private double m_minRange = -9999.9;
		private double m_maxRange = 9999.9;
		/// <summary>
		/// This is the value SetItemToComError restores, and Read reports it under code 0x1389.
		/// </summary>
		private object m_defValue = 0.0;
		/// <summary>
		/// A value of -1 marks the dead band as unset. The DeadBand getter also maps anything
		/// outside (0, 100] to -1.
		/// </summary>
		private float m_DeadBand = -1f;
		/// <summary>
		/// Read returns this under code 0x6f, but only for numeric data types.
		/// </summary>
		private byte m_precision = 3;
		private string m_PELRAVELFunction = " ";
		/// <summary>
		/// Extra properties keyed by PropertyID. GetAvailableProperties appends every key, and Read
		/// falls back to this table for codes its switch does not handle.
		/// </summary>
		private Hashtable m_properties = new Hashtable();
		private ISO1745READWRITE m_ISO1745Param = new ISO1745READWRITE();
		private KANALMODBUS m_ModbusParam = new KANALMODBUS();
		private KANALOPC m_OpcParam = new KANALOPC();
		private VeltaRen.PROFIBUSREADWRITE m_ProfibusParam = new VeltaRen.PROFIBUSREADWRITE();
		private short m_Adresse = 1;
		private byte m_Interfacenummer = 1;
		private IFCPARAMETER m_ifcParam = new IFCPARAMETER();
		private string m_ViewerSendData = "";
		private string m_Tag = "";
		private VeltaRen.FtpClass ftp = new VeltaRen.FtpClass();
		/// <summary>
		/// The four limits start at the extremes of double (±1.7976931348623157E+308), so an
		/// unconfigured limit sits at the far edge of the range.
		/// </summary>
		private double m_Limit_HiHi = 1.7976931348623157E+308;
		private string m_Alarmtext_HiHi = "";
		private double m_Limit_Hi = 1.7976931348623157E+308;
		private string m_Alarmtext_Hi = "";
		private double m_Limit_Lo = -1.7976931348623157E+308;
		private string m_Alarmtext_Lo = "";
		private double m_Limit_LoLo = -1.7976931348623157E+308;
		private string m_Alarmtext_LoLo = "";
		private string m_FreigabeKanal = "";
		private string m_FreigabeBedingung = "";
		private string m_Historiengruppe = "";
		private bool m_Automatische_Skalierung = true;
		private byte m_Nachkommastellen = 1;
		private Opc.Da.Quality m_SavQuality = Opc.Da.Quality.Good;
		/// <summary>
		/// This stays at DateTime.MinValue until a constructor with a value, an initializer or a
		/// device read sets it.
		/// </summary>
		private System.DateTime m_timestamp = System.DateTime.MinValue;
		/// <summary>
		/// The codes below equal the literals used in Read's switch; for example, HIHILIMIT 0x138d
		/// is 5005 and DEFAULTVALUE 0x1389 is 5001.
		/// </summary>
		private const string ARRAY_OF = "ArrayOf";
		private const int DATATYPE = 1;
		private const int VALUE = 2;
		private const int QUALITY = 3;
		private const int TIMESTAMP = 4;
		private const int ACCESSRIGHTS = 5;
		private const int SCANRATE = 6;
		private const int EUTYPE = 7;
		private const int EUINFO = 8;
		private const int ENGINEERINGUNITS = 100;
		private const int DESCRIPTION = 0x65;
		private const int HIGHEU = 0x66;
		private const int LOWEU = 0x67;
		private const int HIGHIR = 0x68;
		private const int LOWIR = 0x69;
		private const int CLOSELABEL = 0x6a;
		private const int OPENLABEL = 0x6b;
		private const int TIMEZONE = 0x6c;
		private const int MINIMUM_VALUE = 0x6d;
		private const int MAXIMUM_VALUE = 110;
		private const int VALUE_PRECISION = 0x6f;
		private const int DEFAULTVALUE = 0x1389;
		private const int MSIFUNCTION = 0x138a;
		private const int MSIPID = 0x138b;
		private const int HIHIACTIVE = 0x138c;
		private const int HIHILIMIT = 0x138d;
		private const int HIHITEXT = 0x138e;
		private const int HIACTIVE = 0x138f;
		private const int HILIMIT = 0x1390;
		private const int HITEXT = 0x1391;
		private const int LOACTIVE = 0x1392;
		private const int LOLIMIT = 0x1393;
		private const int LOTEXT = 0x1394;
		private const int LOLOACTIVE = 0x1395;
		private const int LOLOLIMIT = 0x1396;
		private const int LOLOTEXT = 0x1397;
		private const int AUTOSCALE = 0x1398;
		private const int SKALENURSPRUNG = 0x1399;
		private const int NODECIMALS = 0x139a;
		private const int HISGROUP = 0x139b;
		private const int INVIEWERVISIBLE = 0x139c;
		private const int VIEWERSENDTYPE = 0x139d;
		private const int VIEWERSENDDATA = 0x139e;
		private const int TAG = 0x139f;
		private string m_itemID;
		private string m_KanalName;
		private uint m_pelravelPID;
		/// <summary>
		/// This is null until a value-taking constructor or an initializer sets it. Read, the
		/// min/max/precision cases and GetAvailableProperties branch on it, and a null type falls
		/// to their non-numeric paths.
		/// </summary>
		private Type m_datatype;
		private object m_value;
		private object m_LastHisValue;
		private object m_GradientValue;
		private long m_DeviceReturnCode;
		private long m_LastUpdateTimer;
		private float m_scanRate;
		private string[] m_euInfo;
		private double m_minValue;
		private int m_samplingRate;
		private string m_description;
		private string m_closeLabel;
		private string m_openLabel;
		private string m_engUnits;
		private string m_FormelString;
		private short m_DeviceFamily;
		/// <summary>
		/// When true, Read returns the stored value for code 2. When false, Read goes to the device
		/// on every value read.
		/// </summary>
		private bool m_active;
		/// <summary>
		/// Each special initializer copies m_active into this field, so both start false.
		/// </summary>
		private bool m_bActiveInConfigDB;
		private uint m_InUseCount;
		private ArrayList m_readList;
		private Cache m_cache;
		private bool m_InViewerVisible;
		private int m_ViewerSendType;
		private int m_BitNr;
		private bool m_FirstReadDone;
		private bool m_Limit_HiHi_aktivieren;
		private short m_HiHiAlrBit;
		private bool m_Limit_Hi_aktivieren;
		private short m_HiAlrBit;
		private bool m_Limit_Lo_aktivieren;
		private short m_LoAlrBit;
		private bool m_Limit_LoLo_aktivieren;
		private short m_LoLoAlrBit;
		private bool m_Softwarealarme;
		private double m_AlarmHysterese;
		private double m_SkalenUrsprung;
		private object thisLock = new object();

		/// <summary>
		/// Leaves the data type and value null and the timestamp at MinValue until an Initialize
		/// call fills them.
		/// </summary>
		public DeviceItem(string itemID)
		{
			this.m_itemID = itemID;
		}

		/// <summary>
		/// The data type is taken from the runtime type of value; for example, passing 3.5 gives
		/// typeof(double). A null value leaves the type, the value and the timestamp unset.
		/// </summary>
		public DeviceItem(string itemID, object value)
		{
			this.m_itemID = itemID;
			if (value != null)
			{
				this.m_datatype = value.GetType();
				this.m_value = value;
				this.m_timestamp = TordeVel.HighResClock.Now;
			}
		}

		public string ItemID
		{
			get
			{
				return this.m_itemID;
			}
		}

		public System.Type DataType
		{
			get
			{
				return this.m_datatype;
			}
		}

		public uint PID
		{
			get
			{
				return this.m_pelravelPID;
			}
		}

		/// <summary>
		/// Any value outside (0, 100] comes back as -1. For example, 50 returns 50, while 0, 150
		/// and the default -1 all return -1. NaN also returns -1, because both comparisons are
		/// false for NaN.
		/// </summary>
		public float DeadBand
		{
			get
			{
				if (!(this.m_DeadBand > 0f) || !(this.m_DeadBand <= 100f))
				{
					return -1f;
				}
				return this.m_DeadBand;
			}
		}

		public string HisGroup
		{
			get
			{
				return this.m_Historiengruppe;
			}
		}

		public string LoLoAlarmtext
		{
			get
			{
				return this.m_Alarmtext_LoLo;
			}
		}

		public string LoAlarmtext
		{
			get
			{
				return this.m_Alarmtext_Lo;
			}
		}

		public string HiAlarmtext
		{
			get
			{
				return this.m_Alarmtext_Hi;
			}
		}

		public string HiHiAlarmtext
		{
			get
			{
				return this.m_Alarmtext_HiHi;
			}
		}

		public bool LoAlarmActive
		{
			get
			{
				return this.m_Limit_Lo_aktivieren;
			}
		}

		public bool LoLoAlarmActive
		{
			get
			{
				return this.m_Limit_LoLo_aktivieren;
			}
		}

		public double LoAlarm
		{
			get
			{
				return this.m_Limit_Lo;
			}
		}

		public double LoLoAlarm
		{
			get
			{
				return this.m_Limit_LoLo;
			}
		}

		public bool HiAlarmActive
		{
			get
			{
				return this.m_Limit_Hi_aktivieren;
			}
		}

		public bool HiHiAlarmActive
		{
			get
			{
				return this.m_Limit_HiHi_aktivieren;
			}
		}

		public double HiAlarm
		{
			get
			{
				return this.m_Limit_Hi;
			}
		}

		public double HiHiAlarm
		{
			get
			{
				return this.m_Limit_HiHi;
			}
		}

		public short HiAlarmBit
		{
			get
			{
				return this.m_HiAlrBit;
			}
		}

		public short HiHiAlarmBit
		{
			get
			{
				return this.m_HiHiAlrBit;
			}
		}

		public short LoAlarmBit
		{
			get
			{
				return this.m_LoAlrBit;
			}
		}

		public short LoLoAlarmBit
		{
			get
			{
				return this.m_LoLoAlrBit;
			}
		}

		/// <summary>
		/// Loads the type first and then the value of that type from the reader. The type is
		/// cleared to null and the cache is stored before the data check, so both are changed even
		/// when this returns false. The timestamp is updated only when a non-null value was read.
		/// </summary>
		public bool Initialize(ItemsInDatabase reader, Cache cache)
		{
			this.m_datatype = null;
			this.m_cache = cache;
			if (!reader.DataAvailable())
			{
				return false;
			}
			// The type read here is passed to ReadItemFromDatabase, so the value is read with that
			// type.
			this.m_datatype = this.ReadType(reader, null);
			this.m_value = this.ReadItemFromDatabase(reader, this.m_datatype);
			if (this.m_value == null)
			{
				return false;
			}
			this.m_timestamp = TordeVel.HighResClock.Now;
			return true;
		}

		/// <summary>
		/// Sets up an internal one-byte item holding the value 0 with a range of 0 to 255. It
		/// starts with Bad quality, waiting for initial data, until something writes it. Does
		/// nothing and returns false unless bPelravelSpecials is set.
		/// </summary>
		public bool Initialize(bool bPelravelSpecials, Cache cache, Opc.Da.accessRights accRights, System.Type dataType, short nIfcType, byte nIfcNr)
		{
			if (bPelravelSpecials)
			{
				// m_defValue later receives this same array instance, so changing its elements in
				// place also changes the default that SetItemToComError restores.
				byte[] newValue = new byte[] { 0 };
				this.m_datatype = dataType;
				this.m_cache = cache;
				this.m_value = newValue;
				this.m_minValue = 0.0;
				this.m_minRange = 0.0;
				this.m_maxValue = 255.0;
				this.m_maxRange = 255.0;
				this.m_timestamp = TordeVel.HighResClock.Now;
				this.m_DeviceFamily = nIfcType;
				this.m_Adresse = 0;
				this.m_Interfacenummer = nIfcNr;
				this.m_samplingRate = 100;
				this.m_quality = Opc.Da.Quality.Bad;
				this.m_quality.QualityBits = Opc.Da.qualityBits.badWaitingForInitialData;
				this.m_accessRights = accRights;
				// The scan rate is the sampling rate with a floor of 100. With m_samplingRate
				// fixed at 100 it is 100f here; a rate of 50 would also give 100f.
				this.m_scanRate = (this.m_samplingRate >= 100) ? ((float)this.m_samplingRate) : 100f;
				this.m_euType = Opc.Da.euType.analog;
				this.m_euInfo = new string[2];
				// EU info holds the range as two strings, low then high. These use the current
				// culture's number format, e.g. "0" and "255".
				this.m_euInfo[0] = this.m_minValue.ToString();
				this.m_euInfo[1] = this.m_maxValue.ToString();
				this.m_active = false;
				this.m_bActiveInConfigDB = this.m_active;
				this.m_description = "Only for internal use";
				this.m_engUnits = "";
				this.m_defValue = newValue;
				this.m_KanalName = this.m_itemID;
				this.m_pelravelPID = 0;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Sets up an internal item whose value is a 20-slot object array with slot 0 set to short
		/// 0 and the rest null. Its range is the short range -32768 to 32767. Like the byte
		/// variant, it starts with Bad quality, waiting for initial data, and it does nothing and
		/// returns false unless bPelravelSpecials is set.
		/// </summary>
		public bool InitializeProgrammerItemET(bool bPelravelSpecials, Cache cache, Opc.Da.accessRights accRights, System.Type dataType, short nIfcType, byte nIfcNr)
		{
			if (bPelravelSpecials)
			{
				object[] newValue = new object[20];
				newValue[0] = (short) 0;
				this.m_datatype = dataType;
				this.m_cache = cache;
				this.m_value = newValue;
				this.m_minValue = -32768.0;
				this.m_minRange = -32768.0;
				this.m_maxValue = 32767.0;
				this.m_maxRange = 32767.0;
				this.m_timestamp = TordeVel.HighResClock.Now;
				this.m_DeviceFamily = nIfcType;
				this.m_Adresse = 0;
				this.m_Interfacenummer = nIfcNr;
				this.m_samplingRate = 100;
				this.m_quality = Opc.Da.Quality.Bad;
				this.m_quality.QualityBits = Opc.Da.qualityBits.badWaitingForInitialData;
				this.m_accessRights = accRights;
				this.m_scanRate = (this.m_samplingRate >= 100) ? ((float)this.m_samplingRate) : 100f;
				this.m_euType = Opc.Da.euType.analog;
				this.m_euInfo = new string[2];
				this.m_euInfo[0] = this.m_minValue.ToString();
				this.m_euInfo[1] = this.m_maxValue.ToString();
				this.m_active = false;
				this.m_bActiveInConfigDB = this.m_active;
				this.m_description = "Only for internal use";
				this.m_engUnits = "";
				// This is the same array object as m_value, so both see changes made to its slots
				// in place.
				this.m_defValue = newValue;
				this.m_KanalName = this.m_itemID;
				this.m_pelravelPID = 0;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Sets up an internal short item with the given start value and the full short range.
		/// Unlike the array variants it starts with Good quality, so it is readable at once.
		/// Returns false and changes nothing when bPelravelSpecials is false.
		/// </summary>
		public bool Initialize(bool bPelravelSpecials, Cache cache, Opc.Da.accessRights accRights, short initValue, short nIfcType, byte nIfcNr)
		{
			if (bPelravelSpecials)
			{
				// The type is fixed to short whatever initValue would suggest, and initValue is
				// boxed twice: once as the value and once as the default.
				this.m_datatype = typeof(short);
				this.m_cache = cache;
				this.m_value = initValue;
				this.m_minValue = -32768.0;
				this.m_minRange = -32768.0;
				this.m_maxValue = 32767.0;
				this.m_maxRange = 32767.0;
				this.m_timestamp = TordeVel.HighResClock.Now;
				this.m_DeviceFamily = nIfcType;
				this.m_Adresse = 0;
				this.m_Interfacenummer = nIfcNr;
				this.m_samplingRate = 100;
				this.m_quality = Opc.Da.Quality.Good;
				this.m_accessRights = accRights;
				this.m_scanRate = (this.m_samplingRate >= 100) ? ((float)this.m_samplingRate) : 100f;
				this.m_euType = Opc.Da.euType.analog;
				this.m_euInfo = new string[2];
				this.m_euInfo[0] = this.m_minValue.ToString();
				this.m_euInfo[1] = this.m_maxValue.ToString();
				this.m_active = false;
				this.m_bActiveInConfigDB = this.m_active;
				this.m_description = "Only for internal use";
				this.m_engUnits = "";
				this.m_defValue = initValue;
				this.m_KanalName = this.m_itemID;
				this.m_pelravelPID = 0;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Builds a read-only string item in Bad/waiting state with the text "Status=-1;". It
		/// always returns true, and unlike the other internal initializers it takes a device
		/// address.
		/// </summary>
		public bool InitCommStatusItem(Cache cache, byte nIfcNr, short nAddr)
		{
			this.m_datatype = typeof(string);
			this.m_cache = cache;
			this.m_timestamp = TordeVel.HighResClock.Now;
			// The device family is fixed here instead of being passed in like nIfcType in the
			// other initializers.
			this.m_DeviceFamily = 0x3e6;
			this.m_Adresse = nAddr;
			this.m_Interfacenummer = nIfcNr;
			this.m_samplingRate = 100;
			this.m_quality = Opc.Da.Quality.Bad;
			this.m_quality.QualityBits = Opc.Da.qualityBits.badWaitingForInitialData;
			this.m_accessRights = Opc.Da.accessRights.readable;
			this.m_value = "Status=-1;";
			this.m_scanRate = (this.m_samplingRate >= 100) ? ((float)this.m_samplingRate) : 100f;
			// euType is set to analog even though the value is a string. As a result,
			// GetAvailableProperties adds the seven analog IDs to this item's list, while the
			// numeric min/max/precision IDs stay out.
			this.m_euType = Opc.Da.euType.analog;
			this.m_euInfo = new string[2];
			this.m_euInfo[0] = "";
			this.m_euInfo[1] = "";
			this.m_active = false;
			this.m_bActiveInConfigDB = this.m_active;
			this.m_description = "CommStatus, only for internal use";
			this.m_engUnits = "";
			// The default is an empty string, not the initial status text, so SetItemToComError
			// sets the value to "".
			this.m_defValue = "";
			this.m_KanalName = this.m_itemID;
			this.m_pelravelPID = 0;
			return true;
		}

		/// <summary>
		/// Builds the property ID list in a fixed order: 10 IDs always, 7 more for analog items, 20
		/// limit and display IDs, and 3 min/max/precision IDs for numeric and DateTime types. The
		/// keys of m_properties come last. For example, an analog double item with no extra
		/// properties yields 40 IDs, and a string item with euType noEnum yields 30. The array is
		/// then passed to the overload that reads or validates each ID.
		/// </summary>
		public Opc.Da.ItemPropertyCollection GetAvailableProperties(bool returnValues)
		{
			ArrayList propertyIDList = new ArrayList();
			propertyIDList.Add(Property.DATATYPE);
			propertyIDList.Add(Property.VALUE);
			propertyIDList.Add(Property.QUALITY);
			propertyIDList.Add(Property.TIMESTAMP);
			propertyIDList.Add(Property.ACCESSRIGHTS);
			propertyIDList.Add(Property.SCANRATE);
			propertyIDList.Add(Property.EUTYPE);
			propertyIDList.Add(Property.EUINFO);
			propertyIDList.Add(Property.ENGINEERINGUINTS);
			propertyIDList.Add(Property.DESCRIPTION);
			if (this.m_euType == Opc.Da.euType.analog)
			{
				propertyIDList.Add(Property.HIGHEU);
				propertyIDList.Add(Property.LOWEU);
				propertyIDList.Add(Property.HIGHIR);
				propertyIDList.Add(Property.LOWIR);
				propertyIDList.Add(Property.DEFAULT_VALUE);
				propertyIDList.Add(Property.MSIFUNCTION);
				propertyIDList.Add(Property.MSIPID);
			}
			propertyIDList.Add(Property.HIHIACTIVE);
			propertyIDList.Add(Property.HIHILIMIT);
			propertyIDList.Add(Property.HIHIALRTEXT);
			propertyIDList.Add(Property.HIACTIVE);
			propertyIDList.Add(Property.HILIMIT);
			propertyIDList.Add(Property.HIALRTEXT);
			propertyIDList.Add(Property.LOACTIVE);
			propertyIDList.Add(Property.LOLIMIT);
			propertyIDList.Add(Property.LOALRTEXT);
			propertyIDList.Add(Property.LOLOACTIVE);
			propertyIDList.Add(Property.LOLOLIMIT);
			propertyIDList.Add(Property.LOLOALRTEXT);
			propertyIDList.Add(Property.AUTOSCALE);
			propertyIDList.Add(Property.SCALESTART);
			propertyIDList.Add(Property.NODECIMALS);
			propertyIDList.Add(Property.HISGROUP);
			propertyIDList.Add(Property.INVIEWERVISIBLE);
			propertyIDList.Add(Property.VIEWERSENDTYPE);
			propertyIDList.Add(Property.VIEWERSENDDATA);
			propertyIDList.Add(Property.TAG);
			if (((((this.m_datatype == typeof(System.DateTime)) || (this.m_datatype == typeof(decimal))) || ((this.m_datatype == typeof(double)) || (this.m_datatype == typeof(float)))) || (((this.m_datatype == typeof(byte)) || (this.m_datatype == typeof(sbyte))) || ((this.m_datatype == typeof(short)) || (this.m_datatype == typeof(ushort))))) || (((this.m_datatype == typeof(int)) || (this.m_datatype == typeof(uint))) || ((this.m_datatype == typeof(long)) || (this.m_datatype == typeof(ulong)))))
			{
				propertyIDList.Add(Property.MINIMUM_VALUE);
				propertyIDList.Add(Property.MAXIMUM_VALUE);
				propertyIDList.Add(Property.VALUE_PRECISION);
			}
			// Keys already among the standard IDs are added again, so the result can contain
			// duplicates.
			foreach (PropertyID pid in this.m_properties.Keys)
			{
				propertyIDList.Add(pid);
			}
			return this.GetAvailableProperties((PropertyID[]) propertyIDList.ToArray(typeof(PropertyID)), returnValues);
		}

		/// <summary>
		/// Returns one ItemProperty per requested ID, in the given order. The collection's ResultID
		/// starts at S_OK and drops to S_FALSE if any entry failed. Failed entries are still added,
		/// but they carry no description or data type.
		/// </summary>
		public Opc.Da.ItemPropertyCollection GetAvailableProperties(PropertyID[] propertyIDs, bool returnValues)
		{
			Opc.Da.PropertyDescription description;
			Opc.Da.ItemPropertyCollection properties = new Opc.Da.ItemPropertyCollection();
			properties.ItemName = this.m_itemID;
			properties.ItemPath = null;
			properties.ResultID = Opc.ResultID.S_OK;
			properties.DiagnosticInfo = null;
			foreach (PropertyID id in propertyIDs)
			{
				Opc.Da.ItemProperty property = new Opc.Da.ItemProperty();
				property.ID = id;
				// With values requested, each ID goes through Read, which for the value property
				// of an inactive item means a device read and a cache write. Without values, the
				// ID is only validated, against readWritable access.
				if (returnValues)
				{
					bool bReadDone = false;
					Opc.Da.ItemValueResult result = this.Read(id, ref bReadDone);
					if (result.ResultID.Succeeded())
					{
						property.Value = result.Value;
					}
					property.ResultID = result.ResultID;
					property.DiagnosticInfo = result.DiagnosticInfo;
				}
				else
				{
					property.ResultID = this.ValidatePropertyID(id, Opc.Da.accessRights.readWritable);
				}
				if (property.ResultID.Failed())
				{
					properties.ResultID = Opc.ResultID.S_FALSE;
				}
				else
				{
					description = Opc.Da.PropertyDescription.Find(id);
					if (description != null)
					{
						property.Description = description.Name;
						// Code 2 is the value property. It reports the item's own data type, while
						// every other property takes the type from its description.
						if (id.Code != 2)
						{
							property.DataType = description.Type;
						}
						else
						{
							property.DataType = this.m_datatype;
						}
					}
					// Codes 100 to 0x6c (108) get a separate item name made of the item ID, a
					// colon and the decimal code. For example, an item "A.B" asked for code 101
					// gets "A.B:101".
					if ((id.Code >= 100) && (id.Code <= 0x6c))
					{
						property.ItemName = this.m_itemID + ":" + id.Code;
						property.ItemPath = null;
					}
				}
				properties.Add(property);
			}
			return properties;
		}

		/// <summary>
		/// Validates the ID for readable access, then fills in the result by code. bReadDone is
		/// reset to false and becomes true only when the value property triggered a device read. A
		/// failed validation returns Bad quality with no value, and the timestamp is set but not
		/// flagged as specified.
		/// </summary>
		public Opc.Da.ItemValueResult Read(PropertyID propertyID, ref bool bReadDone)
		{
			Opc.Da.ItemValueResult result2 = new Opc.Da.ItemValueResult();
			bReadDone = false;
			((Opc.ItemIdentifier)result2).ItemName = this.m_itemID;
			((Opc.ItemIdentifier)result2).ItemPath = null;
			result2.ResultID = this.ValidatePropertyID(propertyID, Opc.Da.accessRights.readable);
			result2.DiagnosticInfo = null;
			((Opc.Da.ItemValue)result2).Value = null;
			((Opc.Da.ItemValue)result2).Quality = Opc.Da.Quality.Bad;
			((Opc.Da.ItemValue)result2).QualitySpecified = false;
			((Opc.Da.ItemValue)result2).Timestamp = System.DateTime.MinValue;
			((Opc.Da.ItemValue)result2).TimestampSpecified = false;
			if (result2.ResultID.Failed())
			{
				((Opc.Da.ItemValue)result2).Timestamp = TordeVel.HighResClock.Now;
				return result2;
			}
			((Opc.Da.ItemValue)result2).Quality = Opc.Da.Quality.Good;
			((Opc.Da.ItemValue)result2).QualitySpecified = true;
			((Opc.Da.ItemValue)result2).Timestamp = TordeVel.HighResClock.Now;
			((Opc.Da.ItemValue)result2).TimestampSpecified = true;
			switch (propertyID.Code)
			{
				case 1:
					((Opc.Da.ItemValue)result2).Value = this.m_datatype;
					return result2;

				case 2:
				{
					((Opc.Da.ItemValue)result2).Value = Opc.Convert.Clone(this.m_value);
					((Opc.Da.ItemValue)result2).Quality = this.m_quality;
					((Opc.Da.ItemValue)result2).Timestamp = this.m_timestamp;
					// An active item answers from the stored value. The device read below runs
					// only when m_active is false.
					if (this.m_active)
					{
						return result2;
					}
					// This is only an initial value; ReadNewValueFromDevice overwrites it through
					// its ref parameter.
					object hisTimeStamp = System.DateTime.Now;
					((Opc.Da.ItemValue)result2).Value = this.ReadNewValueFromDevice(((Opc.Da.ItemValue)result2).Value, ref hisTimeStamp);
					((Opc.Da.ItemValue)result2).Quality = this.m_quality;
					// The stored copy is cloned again, so the returned object and m_value stay
					// separate.
					this.m_value = Opc.Convert.Clone(((Opc.Da.ItemValue)result2).Value);
					this.m_timestamp = TordeVel.HighResClock.Now;
					// The time passed back through hisTimeStamp is combined with the current clock
					// to give the stored timestamp, and the cache then receives the updated item.
					this.m_timestamp = this.GetCurrentTimeStamp(hisTimeStamp, this.m_timestamp, 0);
					this.m_cache.WriteLastValue(this);
					bReadDone = true;
					return result2;
				}
				case 3:
					((Opc.Da.ItemValue)result2).Value = this.m_quality;
					return result2;

				case 4:
					((Opc.Da.ItemValue)result2).Value = this.m_timestamp;
					return result2;

				case 5:
					((Opc.Da.ItemValue)result2).Value = this.m_accessRights;
					return result2;

				case 6:
					((Opc.Da.ItemValue)result2).Value = this.m_scanRate;
					return result2;

				case 7:
					((Opc.Da.ItemValue)result2).Value = this.m_euType;
					return result2;

				case 8:
					((Opc.Da.ItemValue)result2).Value = this.m_euInfo;
					return result2;

				case 0x65:
					((Opc.Da.ItemValue)result2).Value = this.m_description;
					return result2;

				case 0x66:
					((Opc.Da.ItemValue)result2).Value = this.m_maxValue;
					return result2;

				case 0x67:
					((Opc.Da.ItemValue)result2).Value = this.m_minValue;
					return result2;

				case 0x68:
					((Opc.Da.ItemValue)result2).Value = this.m_maxRange;
					return result2;

				case 0x69:
					((Opc.Da.ItemValue)result2).Value = this.m_minRange;
					return result2;

				case 0x6a:
					((Opc.Da.ItemValue)result2).Value = this.m_closeLabel;
					return result2;

				case 0x6b:
					((Opc.Da.ItemValue)result2).Value = this.m_openLabel;
					return result2;

				case 100:
					((Opc.Da.ItemValue)result2).Value = this.m_engUnits;
					return result2;

				// The minimum is the lower limit of the data type; for example, short gives -32768
				// and the unsigned types give 0. Types not listed give null.
				case 0x6d:
					if (this.m_datatype == typeof(System.DateTime))
					{
						((Opc.Da.ItemValue)result2).Value = System.DateTime.MinValue;
						return result2;
					}
					if (this.m_datatype == typeof(decimal))
					{
						((Opc.Da.ItemValue)result2).Value = new decimal(-1, -1, -1, true, 0);
						return result2;
					}
					if (this.m_datatype == typeof(double))
					{
						((Opc.Da.ItemValue)result2).Value = double.MinValue;
						return result2;
					}
					if (this.m_datatype == typeof(float))
					{
						((Opc.Da.ItemValue)result2).Value = float.MinValue;
						return result2;
					}
					if (this.m_datatype == typeof(long))
					{
						((Opc.Da.ItemValue)result2).Value = long.MinValue;
						return result2;
					}
					if (this.m_datatype == typeof(ulong))
					{
						((Opc.Da.ItemValue)result2).Value = 0UL;
						return result2;
					}
					if (this.m_datatype == typeof(int))
					{
						((Opc.Da.ItemValue)result2).Value = -2147483648;
						return result2;
					}
					if (this.m_datatype == typeof(uint))
					{
						((Opc.Da.ItemValue)result2).Value = 0u;
						return result2;
					}
					if (this.m_datatype == typeof(short))
					{
						((Opc.Da.ItemValue)result2).Value = (short) -32768;
						return result2;
					}
					if (this.m_datatype == typeof(ushort))
					{
						((Opc.Da.ItemValue)result2).Value = (ushort) 0;
						return result2;
					}
					if (this.m_datatype == typeof(byte))
					{
						((Opc.Da.ItemValue)result2).Value = (byte) 0;
						return result2;
					}
					if (this.m_datatype == typeof(sbyte))
					{
						((Opc.Da.ItemValue)result2).Value = (sbyte) -128;
						return result2;
					}
					((Opc.Da.ItemValue)result2).Value = null;
					return result2;

				// The maximum is the upper limit of the data type; for example, byte gives 255 and
				// int gives 2147483647. Types not listed give null.
				case 110:
					if (this.m_datatype == typeof(System.DateTime))
					{
						((Opc.Da.ItemValue)result2).Value = System.DateTime.MaxValue;
						return result2;
					}
					if (this.m_datatype == typeof(decimal))
					{
						((Opc.Da.ItemValue)result2).Value = new decimal(-1, -1, -1, false, 0);
						return result2;
					}
					if (this.m_datatype == typeof(double))
					{
						((Opc.Da.ItemValue)result2).Value = double.MaxValue;
						return result2;
					}
					if (this.m_datatype == typeof(float))
					{
						((Opc.Da.ItemValue)result2).Value = float.MaxValue;
						return result2;
					}
					if (this.m_datatype == typeof(long))
					{
						((Opc.Da.ItemValue)result2).Value = 0x7fffffffffffffff;
						return result2;
					}
					if (this.m_datatype == typeof(ulong))
					{
						((Opc.Da.ItemValue)result2).Value = ulong.MaxValue;
						return result2;
					}
					if (this.m_datatype == typeof(int))
					{
						((Opc.Da.ItemValue)result2).Value = 0x7fffffff;
						return result2;
					}
					if (this.m_datatype == typeof(uint))
					{
						((Opc.Da.ItemValue)result2).Value = uint.MaxValue;
						return result2;
					}
					if (this.m_datatype == typeof(short))
					{
						((Opc.Da.ItemValue)result2).Value = (short) 0x7fff;
						return result2;
					}
					if (this.m_datatype == typeof(ushort))
					{
						((Opc.Da.ItemValue)result2).Value = (ushort) 0xffff;
						return result2;
					}
					if (this.m_datatype == typeof(byte))
					{
						((Opc.Da.ItemValue)result2).Value = (byte) 0xff;
						return result2;
					}
					if (this.m_datatype == typeof(sbyte))
					{
						((Opc.Da.ItemValue)result2).Value = (sbyte) 0x7f;
						return result2;
					}
					((Opc.Da.ItemValue)result2).Value = null;
					return result2;

				case 0x6f:
					// A DateTime item reports a fixed precision of 0.0001, and numeric types
					// report m_precision (3 by default). Any other type, including a null type,
					// gets null.
					if (this.m_datatype == typeof(System.DateTime))
					{
						((Opc.Da.ItemValue)result2).Value = 0.0001;
						return result2;
					}
					if ((((this.m_datatype != typeof(decimal)) && (this.m_datatype != typeof(double))) && ((this.m_datatype != typeof(float)) && (this.m_datatype != typeof(byte)))) && (((this.m_datatype != typeof(sbyte)) && (this.m_datatype != typeof(short))) && (((this.m_datatype != typeof(ushort)) && (this.m_datatype != typeof(int))) && (((this.m_datatype != typeof(uint)) && (this.m_datatype != typeof(long))) && (this.m_datatype != typeof(ulong))))))
					{
						((Opc.Da.ItemValue)result2).Value = null;
						return result2;
					}
					((Opc.Da.ItemValue)result2).Value = this.m_precision;
					return result2;

				case 0x1389:
					((Opc.Da.ItemValue)result2).Value = this.m_defValue;
					return result2;

				case 0x138b:
					((Opc.Da.ItemValue)result2).Value = this.m_pelravelPID;
					return result2;

				case 0x138a:
					((Opc.Da.ItemValue)result2).Value = this.m_PELRAVELFunction;
					return result2;

				case 0x138c:
					((Opc.Da.ItemValue)result2).Value = this.m_Limit_HiHi_aktivieren;
					return result2;

				case 0x138d:
					((Opc.Da.ItemValue)result2).Value = this.m_Limit_HiHi;
					return result2;

				case 0x138e:
					((Opc.Da.ItemValue)result2).Value = this.m_Alarmtext_HiHi;
					return result2;

				case 0x138f:
					((Opc.Da.ItemValue)result2).Value = this.m_Limit_Hi_aktivieren;
					return result2;

				case 0x1390:
					((Opc.Da.ItemValue)result2).Value = this.m_Limit_Hi;
					return result2;

				case 0x1391:
					((Opc.Da.ItemValue)result2).Value = this.m_Alarmtext_Hi;
					return result2;

				case 0x1392:
					((Opc.Da.ItemValue)result2).Value = this.m_Limit_Lo_aktivieren;
					return result2;

				case 0x1393:
					((Opc.Da.ItemValue)result2).Value = this.m_Limit_Lo;
					return result2;

				case 0x1394:
					((Opc.Da.ItemValue)result2).Value = this.m_Alarmtext_Lo;
					return result2;

				case 0x1395:
					((Opc.Da.ItemValue)result2).Value = this.m_Limit_LoLo_aktivieren;
					return result2;

				case 0x1396:
					((Opc.Da.ItemValue)result2).Value = this.m_Limit_LoLo;
					return result2;

				case 0x1397:
					((Opc.Da.ItemValue)result2).Value = this.m_Alarmtext_LoLo;
					return result2;

				case 0x1398:
					((Opc.Da.ItemValue)result2).Value = this.m_Automatische_Skalierung;
					return result2;

				case 0x1399:
					((Opc.Da.ItemValue)result2).Value = this.m_SkalenUrsprung;
					return result2;

				case 0x139a:
					((Opc.Da.ItemValue)result2).Value = this.m_Nachkommastellen;
					return result2;

				case 0x139b:
					((Opc.Da.ItemValue)result2).Value = this.m_Historiengruppe;
					return result2;

				case 0x139c:
					((Opc.Da.ItemValue)result2).Value = this.m_InViewerVisible;
					return result2;

				case 0x139d:
					((Opc.Da.ItemValue)result2).Value = this.m_ViewerSendType;
					return result2;

				case 0x139e:
					((Opc.Da.ItemValue)result2).Value = this.m_ViewerSendData;
					return result2;

				case 0x139f:
					((Opc.Da.ItemValue)result2).Value = this.m_Tag;
					return result2;
			}
			// Codes not handled in the switch, including 0x6c, are looked up in m_properties. A
			// miss returns E_INVALID_PID even though quality and timestamp were already set to
			// Good and now.
			if (!this.m_properties.Contains(propertyID))
			{
				result2.ResultID = Opc.ResultID.Da.E_INVALID_PID;
				return result2;
			}
			((Opc.Da.ItemValue)result2).Value = this.m_properties[propertyID];
			return result2;
		}

		/// <summary>
		/// Builds an S_FALSE write result whose diagnostic text is looked up from the cache under
		/// DEVICENOCOMM. The item's state is not touched.
		/// </summary>
		public IdentifiedResult MakeWriteResult()
		{
			IdentifiedResult result = new IdentifiedResult();
			((Opc.ItemIdentifier)result).ItemName = this.m_itemID;
			((Opc.ItemIdentifier)result).ItemPath = null;
			result.ResultID = Opc.ResultID.S_FALSE;
			result.DiagnosticInfo = this.m_cache.GetString("DEVICENOCOMM", "");
			return result;
		}

		/// <summary>
		/// Reports the stored value, quality and timestamp with the DEVICENOCOMM text. Unlike Read,
		/// it hands out m_value itself rather than a clone.
		/// </summary>
		public Opc.Da.ItemValueResult MakeReadResult()
		{
			Opc.Da.ItemValueResult result3 = new Opc.Da.ItemValueResult();
			((Opc.ItemIdentifier)result3).ItemName = this.m_itemID;
			((Opc.ItemIdentifier)result3).ItemPath = null;
			result3.DiagnosticInfo = this.m_cache.GetString("DEVICENOCOMM", "");
			((Opc.Da.ItemValue)result3).Value = this.m_value;
			((Opc.Da.ItemValue)result3).Quality = this.m_quality;
			((Opc.Da.ItemValue)result3).QualitySpecified = true;
			((Opc.Da.ItemValue)result3).Timestamp = this.m_timestamp;
			((Opc.Da.ItemValue)result3).TimestampSpecified = true;
			return result3;
		}

		/// <summary>
		/// Reverts the value to the configured default and takes the quality and the error time
		/// from dev. The error time is converted with ToLocalTime before it is stored.
		/// </summary>
		public void SetItemToComError(DEVICECOMERROR dev)
		{
			this.m_value = this.m_defValue;
			this.m_quality = dev.LastQuality;
			this.m_timestamp = dev.TimeOfError.ToLocalTime();
		}
	}
}
