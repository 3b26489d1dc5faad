/*
 * Declares the COM-hidden enums and structs that describe channels, interfaces, values, history
 * groups, alarms, OPC groups and device errors, plus the IDevice contract that device drivers
 * implement. The channel data is split into one protocol-independent struct, KANALCOMMON, and one
 * addressing struct per bus type: KANALISO1745, KANALMODBUS, KANALPROFIBUS and KANALOPC. IDevice
 * methods all take a Cache or an item ID string. Callers initialise a driver through one of its
 * Initialize overloads, build its address space, and then read, write and query items by ID.
 */
using System;
using Opc.Da;

namespace SytaLin
{
	/// <summary>
	/// The underlying type is long, so a return code wider than int can be cast in. Only 0
	/// (SUCCESS) and -7 (TIMEOUT) have names; any other cast value will match no member.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]public enum comReturnCodes : long
	{
		SUCCESS = 0,
		TIMEOUT = -7
	}

	/// <summary>
	/// Protocol-independent settings of one channel: identity, instrument range and scale, formula,
	/// limits, history group and viewer options. The protocol-specific address goes in one of the
	/// KANAL* structs that follow.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)] public struct KANALCOMMON
	{
		public string Itemname;
		public string Kanalname;
		public uint PID;
		public short DeviceFamily;
		public short DeviceCode;
		public short Adresse;
		public byte Interfacenummer;
		public string Einheit;
		public string Beschreibung;
		public byte Canonialtype;
		public short Accessrights;
		public int Intervall;
		public double LowInstrRange;
		public double HighInstrRange;
		public double LowScale;
		public double HighScale;
		public double SkalenUrsprung;
		public bool Automatische_Skalierung;
		public byte Nachkommastellen;
		public bool Formel_aktivieren;
		public string Formel;
		public bool   PELRAVELFunktion_aktivieren;
		public string PELRAVELFunktion;
		public string ContactOpenLabel;
		public string ContactCloseLabel;
		/// <summary>
		/// The four limit levels all follow the same pattern of four fields: a limit value, an
		/// enable flag, an alarm text and a bit number.
		/// </summary>
		public double Limit_HiHi;
		public bool Limit_HiHi_aktivieren;
		public string Alarmtext_HiHi;
		public short HiHiAlrBit;
		public double Limit_Hi;
		public bool Limit_Hi_aktivieren;
		public string Alarmtext_Hi;
		public short HiAlrBit;
		public double Limit_Lo;
		public bool Limit_Lo_aktivieren;
		public string Alarmtext_Lo;
		public short LoAlrBit;
		public double Limit_LoLo;
		public bool Limit_LoLo_aktivieren;
		public string Alarmtext_LoLo;
		public short LoLoAlrBit;
		public double DefaultValue;
		public bool Softwarealarme;
		public double Datenreduktion;
		public double AlarmHysterese;
		public string FreigabeKanal;
		public string FreigabeBedingung;
		public string Historiengruppe;
		public bool Deaktiviert;
		public bool OpcItem;
		public bool InViewerVisible;
		public int ViewerSendType;
		public string ViewerSendData;
		public string Tag;
		public int BitNr;
	} 

	/// <summary>
	/// Addressing for ISO1745 channels, given by function block number, function number, code, bit
	/// and array position.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)] public struct KANALISO1745
	{
		public string EngineeringName;
		public short Funktionsblocknummer;
		public short Funktionsnummer;
		public short Code;
		public byte Bit;
		public byte B1Format;
		public byte ArrayPosition;
	}

	/// <summary>
	/// Addressing for Modbus channels: register address, bit, read and write codes, data format,
	/// decimal places and index.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)] public struct KANALMODBUS
	{
		public string EngineeringName;
		public ushort SpeicherAdresse;
		public byte Bit;
		public byte ReadCode;
		public byte WriteCode;
		public byte Canonialtype;
		public byte Format;
		public byte NoDec;
		public uint Ident;
		public ushort ModbusIndex;
		public ushort Datentyp;
}

	[System.Runtime.InteropServices.ComVisible(false)] public struct KANALPROFIBUS
	{
		public ushort usMemAddr;
		public byte bitNr;
		public short iFormat;
		public short NoDec;
		public byte ReadWrite;
	}

	[System.Runtime.InteropServices.ComVisible(false)] public struct KANALOPC
	{
	  	public string OPCItem;
	}

	/// <summary>
	/// ItemValueResult keeps the value together with its quality and timestamp. GradientValue and
	/// LastHisValue are typed as object, so they can hold whatever value type the item has.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)] public struct VALUEINFO
	{
		public double MaxValue;
		public double MinValue;
		public ItemValueResult value;
		public object GradientValue;
		public float Deadband;
		public object LastHisValue;
	}
	
	/// <summary>
	/// A value to be written, with its own timestamp and quality. WRITEVALUESTRUCT's bWithTimestamp
	/// and bWithQuality flags name the same two parts.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)] public struct VALUETOWRITE
	{
		public object Value;
		public DateTime Timestamp;
		public Quality quality;
	}

	[System.Runtime.InteropServices.ComVisible(false)] public struct GOODOF2VALUESSTRUCT
	{
		public string szItemName1;
		public string szItemName2;
		public int    nMode;
	}


    [System.Runtime.InteropServices.ComVisible(false)] public enum PELRAVEL_CONSTANTS : short
    {
        MAX_NO_IFC   = 32
    }

	/// <summary>
	/// IFCPARAMETER.Parity is a plain byte, so these values are stored there after a cast to byte.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)] public enum PARITY : byte
	{
		NONE   = 0,
		EVEN   = 1,
		ODD    = 2
	}

	/// <summary>
	/// One struct carries serial settings (ComPort, Baudrate, Parity, Datenbits, Stopbits), network
	/// settings (IpAdresse, Port) and OPC settings (OPCserver, OPCNode). This lets a single struct
	/// type describe any interface kind.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)] public struct IFCPARAMETER
	{
		public byte   Nr;
		public short  Protokoll;
		public short  ComPort;
		public int    Baudrate;
		public byte   Parity;
		public byte   Datenbits;
		public byte   Stopbits;
		public short  Timeout;
		public byte   Retries;
		public string IpAdresse;
		public ushort Port;
		public byte   BlockAdresse;
		public string OPCserver;
		public string OPCNode;
		public byte   Speicherformat;
		public byte   Busformat;
		public short  Offset;
		public string Hersteller;
		public bool   UseSiemensOPC;
		public string OPCItemPrefix;
		public short  WaitAfterAddItem;
		/// <summary>
		/// Typed as System.Object, so any connection object can be attached. Copies of this struct
		/// share the same referenced object.
		/// </summary>
		public System.Object ComClass;
	}

	[System.Runtime.InteropServices.ComVisible(false)] public struct ISO1745READWRITE
	{
		public Int16 devType;
		public Int16 addr;
		public Int16 fbNr;
		public Int16 fNr;
		public Int16 code;
		public byte bitNr;
		public byte Float_Int;
		public Int16 pos;
		public Int16 vod;
		public Int16 iFormat;
		public Int16 NoDec;
		public byte ReadWrite;
	}

	/// <summary>
	/// Holds the address and format of a single read or write access. It combines function codes,
	/// memory address, register count, bit, decimals and the ident, index and data-type fields
	/// found in KANALMODBUS.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)] public struct READWRITE
	{
		public Int16 addr;
		public Int16 rFunc;
		public Int16 wFunc;
		public UInt16 memAddr;
		public Int16 noWords;	// Anzahl der Register, die bei einem Zugriff gelesen bzw. geschrieben werden sollen
		public Int16 iFormat;
		public byte Bit;
		public byte NoDec;
		public uint IdentNo;
		public ushort Index;
		public ushort Datentyp;
	}

	[System.Runtime.InteropServices.ComVisible(false)] public struct WRITEVALUESTRUCT
	{
		public string szItemName;
		public bool bWithTimestamp;
		public bool bWithQuality;
		public string szConditionFormular;
	}

	[System.Runtime.InteropServices.ComVisible(false)] public struct HISGROUP
	{
		public string Name;
		public string Path;
		public int StoreIntervall;
		public bool RingBuffer;
		public int StoreTime;
		public uint Bit;
		public bool ReadOnly;
		public int DbType;
		public uint HisMode;
	}

	[System.Runtime.InteropServices.ComVisible(false)] public struct DYNAMICLIMITSTRUCT
	{
		public string FormularHiHi;
		public string FormularHi;
		public string FormularLo;
		public string FormularLoLo;
	}

	[System.Runtime.InteropServices.ComVisible(false)] public struct SYMBOLPARAMETER
	{
		public short FbNr;
		public short FNr;
		public short Code;
		public double MinVal;
		public double MaxVal;
		public byte Accessrights;
		public byte Canonialtype;
	}

    [System.Runtime.InteropServices.ComVisible(false)] public struct ALARMS
    {
        public int LoLO;
        public int Lo;
        public int Hi;
        public int HiHi;
    }

    [System.Runtime.InteropServices.ComVisible(false)] public struct OPCGROUP
    {
        /// <summary>
        /// A struct holding two references. Copying it shares the same Subscription and the same
        /// untyped ArrayList of items.
        /// </summary>
        public Opc.Da.Subscription Group;
        public System.Collections.ArrayList Items;
    }

    [System.Runtime.InteropServices.ComVisible(false)] public struct DEVICECOMERROR
    {
        public long NextTimeToTry;
        public Opc.Da.Quality LastQuality;
        public DateTime TimeOfError;
    }

    /// <summary>
    /// Device is an untyped Hashtable, so keys and values must be cast by whoever reads it.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)] public struct DEVICESINERROR
    {
        public short IfcNr;
        public System.Collections.Hashtable Device;
    }

    /// <summary>
    /// Members without an explicit value count up from ERROR = 0. NOLICENSENUMBER is 1,
    /// INVALIDNUMBER 2, NOTACTIVATED 3, INVALIDACTCODE 4 and OK 5. DEMOandTESTVERSION is set apart
    /// at 99.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)] public enum LICENSESTATE : short
    {
        ERROR = 0,
        NOLICENSENUMBER,
        INVALIDNUMBER,
        NOTACTIVATED,
        INVALIDACTCODE,
        OK,
        DEMOandTESTVERSION = 99
    }

    #region Interfaces
	/// <summary>
	/// Contract for a device driver. It has three Initialize overloads, address-space build and
	/// clear, item lookup, property queries, and read and write by item ID and PropertyID. It also
	/// covers item use counting, sampling rate, last read value and deadband queries.
	/// </summary>
	public interface IDevice
	{	
	  bool Initialize (Cache    cache                            );
	  /// <summary>
	  /// Overloads differ by an ItemsInDatabase reader, either with a bPelravelSpecials flag or
	  /// with an interface number. Each returns a bool success flag.
	  /// </summary>
	  bool Initialize (Cache    cache,	ItemsInDatabase reader, bool bPelravelSpecials );
      bool Initialize (Cache    cache,	short ifcNo, ItemsInDatabase reader	);
	  bool BuildAddressSpace (Cache cache                        );
      void ClearAddressSpace(Cache cache);
	  bool IsKnownItem (string  itemID                               );
	  
	  Opc.Da.ItemPropertyCollection GetAvailableProperties (string itemID, bool returnValues );

	  Opc.Da.ItemPropertyCollection GetAvailableProperties (
		  string			itemID, 
		  Opc.Da.PropertyID[]	propertyIDs, 
		  bool                    returnValues );

	  ItemValueResult Read (
		  string                  itemID, 
		  PropertyID              propertyID );

	  Opc.IdentifiedResult Write (
		  string                  itemID, 
		  Opc.Da.PropertyID             propertyID, 
		  Opc.Da.ItemValue              value      );

      /// <summary>
      /// The direction of the change is passed in sAddOrRemove as a short, and a uint count is
      /// returned.
      /// </summary>
      uint ItemInUseCounter(string itemID, short sAddOrRemove);
      int AdjustItemSamplingRate(string itemID, int SamplingRate);

      /// <summary>
      /// The DeviceItem comes back through the ref parameter, and the outcome is reported as an
      /// Opc.ResultID.
      /// </summary>
      Opc.ResultID GetDeviceItem(string itemID, ref DeviceItem devItem);
      /// <summary>
      /// The bGradient flag selects between two values for the same item ID.
      /// </summary>
      ItemValueResult GetLastReadValue(string itemID, bool bGradient);
      float GetItemsDeadBand(string itemID);

	}
    #endregion
}
