using System;

namespace TordeVel
{
    /// <summary>File names and registry keys of the programs, by software type.</summary>
    public class MSIFILES
    {
        /// <summary>The product a software type belongs to: a server shares its program's files.</summary>
        private static string Product(string szSoftwareType)
        {
            string sz = szSoftwareType ?? "";
            if (sz.EndsWith("_SERVER") || sz.EndsWith("-SERVER")) sz = sz.Substring(0, sz.Length - 7);
            return sz;
        }

        /// <summary>The name of the configuration file in the startup folder.</summary>
        public static string CONFIG(string szSoftwareType)
        {
            return Product(szSoftwareType) + ".Config.xml";
        }

        /// <summary>The help file, relative to the startup folder.</summary>
        public static string HELP(string szSoftwareType, string szCulture)
        {
            string szLang = string.IsNullOrEmpty(szCulture) ? "en" : szCulture.Substring(0, Math.Min(2, szCulture.Length));
            return "\\Help\\" + Product(szSoftwareType) + "_" + szLang + ".chm";
        }

        /// <summary>The registry key (under HKLM) of the licence data.</summary>
        public static string REGKEY(string szSoftwareType)
        {
            return "SOFTWARE\\GarviLor Software GmbH\\NET\\" + Product(szSoftwareType);
        }
    }

    /// <summary>Device families, numbered as the IFCTYPE codes that IFCTYPE.GetFamilyType maps them to.</summary>
    public class DEVICEFAMILY
    {
        public const short BLUELOG = IFCTYPE.ISO1745;
        public const short NICELOG = IFCTYPE.ISO1745_IQT605;
        public const short NICECONFIG = IFCTYPE.ISO1745_EXT;
        public const short NICERING = IFCTYPE.ISO1745_ETHERNET;
        public const short NICEPROFIBUS = IFCTYPE.ISO1745_PROFIBUS;
        public const short NICEPROFIBUS_X = IFCTYPE.ISO1745_PROFIBUSX;
        public const short NICEMODBUS = IFCTYPE.MODBUS;
        public const short NICEMODBUST = IFCTYPE.MODBUSTCPIP;
        public const short NICEPBUS = IFCTYPE.MODBUS_PBUSKOPPLER;
        public const short NICEMODETH = IFCTYPE.MODBUS_ETHERNET;
        public const short NICEMODETHGATE = IFCTYPE.MODBUSTCPIPGATEWAY;
        public const short NICEPROFI = IFCTYPE.PROFIBUS;
        public const short NICEPROFI_X = IFCTYPE.PROFIBUSX;
        public const short NICEARITH = IFCTYPE.ARITHMETIC;
        public const short NICECANBUS = IFCTYPE.CANBUS;
        public const short NICEOPCSERVER = IFCTYPE.OPCSERVER;
        public const short NICEEGATE = IFCTYPE.EGATE;
        public const short NICEPROGRAM = IFCTYPE.PROGRAMMER;
    }

    /// <summary>Output bits of DebugInfo (the configuration's DebugMode).</summary>
    public class Definitions
    {
        public const short DBG_OUTPUT_ERROR = 0x01;
        public const short DBG_OUTPUT_DEBUG = 0x02;
        public const short DBG_OUTPUT_INFO = 0x04;
        public const short DBG_OUTPUT_WARN = 0x08;
        public const short DBG_OUTPUT_THREAD = 0x10;
        public const short DBG_OUTPUT_THREAD_WAIT = 0x20;
        public const short DBG_OUTPUT_THREAD_INFO = 0x40;
    }

    /// <summary>Message types of the server's log, as DebugInfo output bits.</summary>
    public class TracingLevel
    {
        public const short Error = Definitions.DBG_OUTPUT_ERROR;
        public const short Status = Definitions.DBG_OUTPUT_DEBUG;
        public const short Info = Definitions.DBG_OUTPUT_INFO;
        public const short Warning = Definitions.DBG_OUTPUT_WARN;
        public const short All = 0x7F;
    }

    public enum LOGLEVEL
    {
        PELRAVEL_LOG_ERROR = Definitions.DBG_OUTPUT_ERROR,
        PELRAVEL_LOG_TRACE = Definitions.DBG_OUTPUT_DEBUG
    }

    public enum eDebugVal
    {
        DEBFLG_ERROR = Definitions.DBG_OUTPUT_ERROR
    }

    public enum HISTORIC_STATE
    {
        HIS_STAT_UNUSED = HISFILESTATUS.Close,
        HIS_STAT_USED = HISFILESTATUS.OpenForWriting
    }

    /// <summary>Bits of a history value's modifier (see HISUTIL).</summary>
    public enum HISCOMMAND
    {
        CONDBQ_BREAK = 0x4000          // a gap in the record numbers
    }

    public enum HISMODIFIERS
    {
        USER_MODIFIED1 = 0x4000,       // records missing
        USER_MODIFIED = 0x8000         // record changed (wrong check code)
    }

    public enum eParserErrorCodes
    {
        PARSER_NOERROR = 0
    }

    /// <summary>The data set a DatabaseAccess builds.</summary>
    public enum ProgrammerModes
    {
        MODE_STANDARD = 1,
        MODE_HISFROMSCHEMA = 2,
        MODE_DATASETHISFILE = 3,
        MODE_ALARM = 5,
        MODE_EXPORT = 6
    }

    public enum DBTYPE
    {
        DBASE = DBtypes.AccessDB
    }

    public class DECLARE
    {
        public class DEVICETYPES
        {
            public const short NI_MAXI_3504 = DEVICETYPE.E3504;
            public const short NI_MAXI_SME_3504 = DEVICETYPE.E3508;
        }
    }

    /// <summary>Ramp units and segment types of the Eurotherm 350x programmer.</summary>
    public enum TemperatureBase
    {
        RampInMinutes = 1,
        RampInHours = 2,

        EndProg = 0,
        Ramp = 1,
        Soak = 2,
        Hold = 3,
        GotoSeg = 4,
        GoBack = 6
    }
}
