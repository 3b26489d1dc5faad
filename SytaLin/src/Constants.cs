using System;
using TordeVel;

// Constants the server's files name. Each quantity has one set of values under all the names it
// is tested by: the device family is SytaLin's IFCTYPE family code (what ItemsInDatabase.GetDeviceFamily
// returns for the designer's interface codes, 998/999 for the internal items); the licence state
// is the LICENSESTATE code that CheckLicense returns; log message types are DebugInfo's output bits.
namespace SytaLin
{
    /// <summary>Licence states as CheckLicense returns them (LICENSESTATE).</summary>
    public class LicenseInfo
    {
        public const short ProClient = (short)LICENSESTATE.NOTACTIVATED;        // 3: COM ports 8..19 only
        public const short ProClientServer = (short)LICENSESTATE.INVALIDACTCODE; // 4: COM ports 8..19 only
        public const short Demo = (short)LICENSESTATE.OK;                         // 5: every interface
    }

    /// <summary>Licence states by the server state they give (Cache.GetStatus).</summary>
    public enum SYSTEMTYPES : short
    {
        MSIARITHMETIK = LicenseInfo.ProClient,
        MIXEDMODE = LicenseInfo.ProClientServer,
        GALMEVIA = LicenseInfo.Demo
    }

    /// <summary>Device families as CheckForOpeningComport names them.</summary>
    public enum FamilyType : short
    {
        SERIELL = IFCTYPE.ISO1745,
        MODBUS = IFCTYPE.MODBUS,
        PROFIBUS = IFCTYPE.PROFIBUS,
        PROFIBUSX = IFCTYPE.PROFIBUSX,
        VIRTUELL = IFCTYPE.ARITHMETIC,
        OPCDA = IFCTYPE.OPCSERVER,
        OPCDAREMOTE = IFCTYPE.EUROMBUSOPCSERVER,
        ETHERNETMODBUSSIMULATION = IFCTYPE.COMMSTATUS,   // internal value items (998)
        SERIELLESIMULATION = IFCTYPE.DEBUGINFO           // internal log-file item (999)
    }

    /// <summary>Family codes (GetFamilyType) under the names Device uses.</summary>
    public partial class IFCTYPE
    {
        public const short IFCTYPE_ISO1745 = ISO1745;
        public const short IFCTYPE_PELRAVEL = ISO1745;       // the maker's ISO 1745 devices (code/FB/FN)
        public const short IFCTYPE_MODBUS = MODBUS;
        public const short IFCTYPE_PROFIBUS = PROFIBUS;
        public const short IFCTYPE_ARITH = ARITHMETIC;
        public const short IFCTYPE_CANBUS = CANBUS;
        public const short IFCTYPE_OPC_CLIENT = OPCSERVER;
        public const short IFCTYPE_OPC_HDA_CLIENT = EUROMBUSOPCSERVER;
    }

    /// <summary>Device families as the read and write switches name them.</summary>
    public class DEVICEFAMILY
    {
        public const short ISO1745 = IFCTYPE.ISO1745;
        public const short KSUPER108 = IFCTYPE.MODBUS;
    }

    public enum PELRAVEL_IFC_FAMILIES : short
    {
        PELRAVEL_FAMILY_ISO1745 = IFCTYPE.ISO1745,
        PELRAVEL_FAMILY_MODBUS = IFCTYPE.MODBUS,
        PELRAVEL_FAMILY_DAQ = IFCTYPE.PROFIBUS,
        PELRAVEL_FAMILY_ECIII = IFCTYPE.CANBUS,
        PELRAVEL_FAMILY_KS500 = IFCTYPE.OPCSERVER,
        PELRAVEL_FAMILY_OPCCLIENT = IFCTYPE.EUROMBUSOPCSERVER
    }

    public enum COMMUNICATIONSCHNITTSTELLE : short
    {
        DIGIFORMEL = IFCTYPE.COMMSTATUS
    }

    /// <summary>Interface codes (Protokoll) of the ISO 1745 and Modbus interfaces.</summary>
    public enum ProtokollMode : short
    {
        Normal = IFCTYPE.ISO1745,
        TCPIP = IFCTYPE.ISO1745_ETHERNET,
        ProfibusEmulation = IFCTYPE.ISO1745_PROFIBUS,
        ProfibusXEmulation = IFCTYPE.ISO1745_PROFIBUSX,
        ModbusNormal = IFCTYPE.MODBUS,
        ModbusTCPIP = IFCTYPE.MODBUS_ETHERNET,
        ModbusTCPIPSimple = IFCTYPE.MODBUSTCPIPGATEWAY,
        ModbusTCPIPMBAP = IFCTYPE.MODBUSTCPIP
    }

    /// <summary>The port types of ISO1745/Modbus.OpenComport.</summary>
    public enum TransportType { SERIAL = 0, TCPIP = 1 }

    /// <summary>Log message types: DebugInfo's output bits.</summary>
    public enum ErrorLevel : short
    {
        ERROR = Definitions.DBG_OUTPUT_ERROR,
        OPCEVENT = Definitions.DBG_OUTPUT_DEBUG,
        DEBUG = Definitions.DBG_OUTPUT_INFO,
        WARNING = Definitions.DBG_OUTPUT_WARN,
        HISTORY = Definitions.DBG_OUTPUT_THREAD
    }

    public enum OutputMode : short { WITH_ERROR = ErrorLevel.ERROR, WITH_VERSION = ErrorLevel.DEBUG }
    public enum DEBUGLEVEL : short { LL_ERRORS = ErrorLevel.ERROR, LL_MINIMUM = ErrorLevel.DEBUG }
    public class LOGTYPE { public const short ERRORLOG = (short)ErrorLevel.ERROR; }
    public class MessageChannel
    {
        public const short valueSyncFromExtServerEvent = (short)ErrorLevel.ERROR;
        public const short valueSyncFromExtServerDataTransfer = (short)ErrorLevel.WARNING;
        public const short requestExtServerEvent = (short)ErrorLevel.DEBUG;
    }
    public class FormDivers
    {
        public enum AppDebLevel : short { ErrMessages = ErrorLevel.ERROR, DiagOutput = ErrorLevel.DEBUG, iRetCommDriver = ErrorLevel.WARNING }
    }

    public class ENUM
    {
        /// <summary>Item data by device family (GetDeviceFamily).</summary>
        public enum GSD : short
        {
            GSD_ISO1745 = IFCTYPE.ISO1745,
            GSD_MODBUS = IFCTYPE.MODBUS,
            GSD_PROFIBUS = IFCTYPE.PROFIBUS,
            GSD_UNDEFINED = IFCTYPE.ARITHMETIC,
            GSD_OPC = IFCTYPE.OPCSERVER,
            GSD_DIRECT_OPC = IFCTYPE.EGATE,
            GSD_DIRECT_DOUBLE_OPC = IFCTYPE.EUROMBUSOPCSERVER,
            GSD_MODBUS_KS108 = 6            // the KS108 selector of GetDevicesForEngTool
        }

        /// <summary>Canonical types as the items table stores them (CANONIALTYPE).</summary>
        public enum VT : uint
        {
            CT_Char = CANONIALTYPE.VT_I1, CT_uChar = CANONIALTYPE.VT_UI1, CT_Short = CANONIALTYPE.VT_I2,
            CT_uShort = CANONIALTYPE.VT_UI2, CT_Int = CANONIALTYPE.VT_I4, CT_uInt = CANONIALTYPE.VT_UI4,
            CT_Long = CANONIALTYPE.VT_I8, CT_uLong = CANONIALTYPE.VT_UI8, CT_Float = CANONIALTYPE.VT_R4,
            CT_Double = CANONIALTYPE.VT_R8, CT_Decimal = CANONIALTYPE.DECIMAL, CT_VT_BSTR = CANONIALTYPE.VT_BSTR,
            CT_Bool = CANONIALTYPE.VT_BOOL, CT_Date = CANONIALTYPE.DATETIME, CT_VARIANT = CANONIALTYPE.VT_EMPTY,
            CT_VT_ARRAY = CANONIALTYPE.HEXBINARY
        }

        /// <summary>The Profibus interface codes.</summary>
        public enum IFC : short
        {
            IFC_MOB_PBUS_1617 = IFCTYPE.ISO1745_PROFIBUS,
            IFC_MOB_PBUS_DP = IFCTYPE.PROFIBUS,
            IFC_MOB_PBUS_1704 = IFCTYPE.ISO1745_PROFIBUSX,
            IFC_MOB_PBUS_DPV1 = IFCTYPE.PROFIBUSX
        }
    }

    /// <summary>Modbus formats: the low nibble of an item's format.</summary>
    public class DATATYPE
    {
        public enum MBus : short { INT16 = 0, BYTE = 1, UINT16 = 5 }
        public enum NEW { BYTE = 0, SBYTE, INT16, UINT16, INT32, UINT32, FLOAT, DOUBLE, INT64, UINT64 }
    }

    public partial class DeviceItem
    {
        public const int MODBUS_FORMAT_STROF_ROHDATEN = 6;
        public const int MODBUS_FORMAT_32_BIT_FLOAT = (int)SytaLin.DATATYPE.NEW.INT32;
    }

    public enum MBFunctionCodes : byte { ReadAndWriteMultipleRegisters = 0x17 }
    public enum MSIHIBYTEFormatType { BIG_ENDIAN = 0, LITTLE_ENDIAN = 1 }
    public enum ISO1745Errors : long { ISO1745RC_TIMEOUTERR = -7, ISO1745_LASTFBPERROR = -8 }
    public enum ISO1745Data { Interface_WP_USB = 20 }
    public enum IndexMemData { StartSegm = 0, Config, EventsEtc, SegmNo, Station, MemData }
    public enum UPDATERETURNVALUES { DEVICE_OK = 0, DEVICE_PROGRAM = 1, DEVICE_NO_UPDATE = 2 }

    public partial class COMMERRORS
    {
        /// <summary>Vendor bits of a value past its HiHi/LoLo limit, as the alarm rows and the viewer test them (DCDeviceStatus uses the same).</summary>
        public const byte PV_OUTSIDE_MAX = 16;
        public const byte PV_OUTSIDE_MIN = 32;
        public const long COMM_OTHER_ERROR = 65536;
        public enum CIFCOMMERROR : long { CIFNOERROR = 1000 }
    }

    public partial class Cache
    {
        public enum AMELDUNGSARTEN : short { Error = ErrorLevel.ERROR }
        public enum DeviceFamilies : short
        {
            ISO1745 = IFCTYPE.ISO1745, Modbus = IFCTYPE.MODBUS, PROFIBUS = IFCTYPE.PROFIBUS,
            OPCServer = IFCTYPE.DEBUGINFO   // the log-file feed
        }
        public enum MODBUSCanonicalFormats { BYTE = DATATYPE.MBus.BYTE, BYTE_HI = 4 }
        public enum MessageArtProtokolls { CIF = IFCTYPE.ISO1745_PROFIBUS }
        public enum ModbusFuncCodes : byte { ModbusReadCoilStatus = 1, ModbusReadInputStatus = 2 }
    }
}

namespace PELRAVELDataCacheNetApi
{
    /// <summary>Vendor bits of a checked value (the COMMERRORS values).</summary>
    public enum DCDeviceStatus : byte
    {
        OVERFLOW = SytaLin.COMMERRORS.BADSENSORHIGH,
        UNDERFLOW = SytaLin.COMMERRORS.BADSENSORLOW,
        LSL = SytaLin.COMMERRORS.EUEXCEEDEDHIGH,
        USL = SytaLin.COMMERRORS.EUEXCEEDEDLOW,
        HiHi_Alarm = SytaLin.COMMERRORS.PV_OUTSIDE_MAX,
        LoLo_Alarm = SytaLin.COMMERRORS.PV_OUTSIDE_MIN
    }
    public enum DeviceFamilies : short { Modbus = SytaLin.IFCTYPE.MODBUS }
}
