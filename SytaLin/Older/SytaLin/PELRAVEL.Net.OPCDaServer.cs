/*
 * Declares the shared data shapes for a device layer: value-type records for history groups,
 * interface parameters, per-bus channel definitions, read/write requests and cached values, plus
 * enums for license state, parity and return codes. IDevice lists what a device must offer against
 * a Cache: initialization, building and clearing an address space, and reads, writes, property
 * lookups and usage counting keyed by item ID strings. Most types carry ComVisible(false), which
 * keeps them out of COM type exposure. The records are structs, so assignment copies them, and
 * their string and object fields default to null.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace SytaLin
{
/// <summary>
/// In a default HISGROUP, Name and Path are null, the numeric fields are zero and the flags are
/// false, so code reading a freshly declared instance must not assume the strings are set.
/// </summary>
[ComVisible(false)]
public struct HISGROUP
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

/// <summary>
/// Apart from the Initialize overloads and the address-space pair, every member takes an item ID
/// string, and results come back as OPC result or property types.
/// </summary>
public interface IDevice
{
    bool Initialize(Cache cache);
    bool Initialize(Cache cache, ItemsInDatabase reader, bool bPelravelSpecials);
    bool Initialize(Cache cache, short ifcNo, ItemsInDatabase reader);
    bool BuildAddressSpace(Cache cache);
    void ClearAddressSpace(Cache cache);
    bool IsKnownItem(string itemID);
    Opc.Da.ItemPropertyCollection GetAvailableProperties(string itemID, bool returnValues);
    Opc.Da.ItemPropertyCollection GetAvailableProperties(string itemID, Opc.Da.PropertyID[] propertyIDs, bool returnValues);
    Opc.Da.ItemValueResult Read(string itemID, Opc.Da.PropertyID propertyID);
    Opc.IdentifiedResult Write(string itemID, Opc.Da.PropertyID propertyID, Opc.Da.ItemValue value);
    /// <summary>
    /// The direction is passed as a short, not a bool, and the count is returned unsigned.
    /// </summary>
    uint ItemInUseCounter(string itemID, short sAddOrRemove);
    int AdjustItemSamplingRate(string itemID, int SamplingRate);
    /// <summary>
    /// Reports its status as an Opc.ResultID and returns the item through the ref parameter, so
    /// callers must assign devItem before the call.
    /// </summary>
    Opc.ResultID GetDeviceItem(string itemID, ref DeviceItem devItem);
    Opc.Da.ItemValueResult GetLastReadValue(string itemID, bool bGradient);
    float GetItemsDeadBand(string itemID);
}

[ComVisible(false)]
public struct IFCPARAMETER
{
    public byte Nr;
    public short Protokoll;
    public short ComPort;
    public int Baudrate;
    /// <summary>
    /// Parity is a byte, like PARITY's underlying type, so (PARITY)p.Parity converts directly; a
    /// stored 3 also converts but matches no member.
    /// </summary>
    public byte Parity;
    public byte Datenbits;
    public byte Stopbits;
    public short Timeout;
    public byte Retries;
    public string IpAdresse;
    /// <summary>
    /// A ushort covers 0 to 65535, the full TCP/UDP port range.
    /// </summary>
    public ushort Port;
    public byte BlockAdresse;
    public string OPCserver;
    public string OPCNode;
    public byte Speicherformat;
    public byte Busformat;
    public short Offset;
    public string Hersteller;
    public bool UseSiemensOPC;
    public string OPCItemPrefix;
    public short WaitAfterAddItem;
    /// <summary>
    /// Held as object, so any reference fits, and a value type stored here is boxed.
    /// </summary>
    public object ComClass;
}

[ComVisible(false)]
public struct ISO1745READWRITE
{
    public short devType;
    public short addr;
    public short fbNr;
    public short fNr;
    public short code;
    public byte bitNr;
    public byte Float_Int;
    public short pos;
    public short vod;
    public short iFormat;
    public short NoDec;
    public byte ReadWrite;
}

[ComVisible(false)]
public struct KANALCOMMON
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
    public bool PELRAVELFunktion_aktivieren;
    public string PELRAVELFunktion;
    public string ContactOpenLabel;
    public string ContactCloseLabel;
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

[ComVisible(false)]
public struct KANALISO1745
{
    public string EngineeringName;
    public short Funktionsblocknummer;
    public short Funktionsnummer;
    public short Code;
    public byte Bit;
    public byte B1Format;
    public byte ArrayPosition;
}

[ComVisible(false)]
public struct KANALMODBUS
{
    public string EngineeringName;
    /// <summary>
    /// A ushort limits the address to 0 through 65535.
    /// </summary>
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

[ComVisible(false)]
public struct KANALOPC
{
    public string OPCItem;
}

[ComVisible(false)]
public struct KANALPROFIBUS
{
    public ushort usMemAddr;
    public byte bitNr;
    public short iFormat;
    public short NoDec;
    public byte ReadWrite;
}

/// <summary>
/// Being short-backed, a cast such as (LICENSESTATE)6 yields a value that is no member, so a switch
/// over this enum needs a default branch; DEMOandTESTVERSION sits apart from the 0 to 5 sequence at
/// 99.
/// </summary>
[ComVisible(false)]
public enum LICENSESTATE : short
{
    ERROR = 0,
    NOLICENSENUMBER = 1,
    INVALIDNUMBER = 2,
    NOTACTIVATED = 3,
    INVALIDACTCODE = 4,
    OK = 5,
    DEMOandTESTVERSION = 99
}

/// <summary>
/// Enum members need an explicit cast before they can be used as a count or bound, e.g.
/// (int)PELRAVEL_CONSTANTS.MAX_NO_IFC gives 32.
/// </summary>
[ComVisible(false)]
public enum PELRAVEL_CONSTANTS : short
{
    MAX_NO_IFC = 32
}

/// <summary>
/// Copying this struct copies only the two references, so every copy shares the same Subscription
/// and the same Items list.
/// </summary>
[ComVisible(false)]
public struct OPCGROUP
{
    public Opc.Da.Subscription Group;
    /// <summary>
    /// ArrayList stores elements as object, so each must be cast back to its real type when read.
    /// </summary>
    public ArrayList Items;
}

[ComVisible(false)]
public enum PARITY : byte
{
    NONE = 0,
    EVEN = 1,
    ODD = 2
}

[ComVisible(false)]
public struct READWRITE
{
    public short addr;
    public short rFunc;
    public short wFunc;
    public ushort memAddr;
    public short noWords;
    public short iFormat;
    public byte Bit;
    public byte NoDec;
    public uint IdentNo;
    public ushort Index;
    public ushort Datentyp;
}

[ComVisible(false)]
public struct SYMBOLPARAMETER
{
    public short FbNr;
    public short FNr;
    public short Code;
    public double MinVal;
    public double MaxVal;
    public byte Accessrights;
    public byte Canonialtype;
}

/// <summary>
/// GradientValue and LastHisValue are typed object, so numeric values stored there are boxed, and
/// in a default instance Deadband, MaxValue and MinValue are all 0.
/// </summary>
[ComVisible(false)]
public struct VALUEINFO
{
    public Opc.Da.ItemValueResult value;
    public object GradientValue;
    public object LastHisValue;
    public float Deadband;
    public double MaxValue;
    public double MinValue;
}

/// <summary>
/// The enum is long-backed, so an int return code needs a cast before comparing, e.g. (long)rc ==
/// (long)comReturnCodes.TIMEOUT holds when rc is -7.
/// </summary>
[ComVisible(false)]
public enum comReturnCodes : long
{
    SUCCESS = 0L,
    TIMEOUT = -7L
}
} // namespace SytaLin
