/*
 * Defines byte codes for communication interface types and converts between them, device families
 * and text. GetFamilyType maps a DEVICEFAMILY code to an interface code, GetFamilyName and
 * GetFamilyTypeFromName convert families to text and back, and GetDefaultComPort picks 0 or 1 from
 * an interface code. Every mapping falls back to a default instead of failing, so unknown input
 * yields ISO1745, "UNKNOWN" or 1 without any error.
 */
namespace TordeVel
{
    public class IFCTYPE
    {
        /// <summary>
        /// Values are not in declaration order. 0 to 15 are used, 16 is unassigned, and 17 and 18
        /// are the X variants listed next to their base types. Two names with one value cannot be
        /// told apart at runtime.
        /// </summary>
        public const byte ISO1745 = (0);
        public const byte ISO1745_IQT605 = (1);
        public const byte ISO1745_EXT = (2);
        public const byte ISO1745_ETHERNET = (3);
        public const byte ISO1745_PROFIBUS = (4);
        public const byte ISO1745_PROFIBUSX = (17);
        public const byte MODBUS = (5);
        public const byte MODBUS_ETHERNET = (6);
        public const byte MODBUS_PBUSKOPPLER = (7);
        public const byte MODBUSTCPIPGATEWAY = (8);
        public const byte PROFIBUS = (9);
        public const byte PROFIBUSX = (18);
        public const byte ARITHMETIC = (10);
        public const byte CANBUS = (11);
        public const byte OPCSERVER = (12);
        public const byte EGATE = (13);
        public const byte PROGRAMMER = (14);
        public const byte MODBUSTCPIP = (15);
        // The designer's names; SERCOS is the Modbus TCP code of a device's own interface row
        // (IP address, port 502), INTERFACE_MSIDEFAULT the family of items without a device.
        public const byte SERIAL1745 = ISO1745;
        public const byte MODBUSTCP = MODBUSTCPIP;
        public const byte SERCOS = MODBUSTCPIP;
        public const byte INTERFACE_MSIDEFAULT = ARITHMETIC;

        /// <summary>
        /// Every member is static or constant, so an instance holds no state.
        /// </summary>
        public IFCTYPE()
        {
        }

        /// <summary>
        /// Unknown families fall back to ISO1745, so a new DEVICEFAMILY member needs its own case
        /// here.
        /// </summary>
        public static byte GetFamilyType(short nDevFamily)
        {
            // Several families collapse onto one code, so the result cannot be mapped back to a
            // single family. For example, NICEPBUS and NICEMODETH both give MODBUS (5).
            switch (nDevFamily)
            {
                case DEVICEFAMILY.BLUELOG:
                case DEVICEFAMILY.NICELOG:
                case DEVICEFAMILY.NICECONFIG:
                case DEVICEFAMILY.NICERING:
                case DEVICEFAMILY.NICEPROFIBUS:
                case DEVICEFAMILY.NICEPROFIBUS_X:
                     // ISO1745 variants (ISO1745_EXT, _ETHERNET and the others) are never
                     // returned. Each family maps only to the base interface type.
                     return ISO1745;

                case DEVICEFAMILY.NICEMODBUS:
                case DEVICEFAMILY.NICEPBUS:
                case DEVICEFAMILY.NICEMODETH:
                case DEVICEFAMILY.NICEMODETHGATE:
                    return MODBUS;

                // Only NICEMODBUST gets MODBUSTCPIP (15), which GetDefaultComPort turns into port
                // 0. The other Modbus families give MODBUS (5) and port 1.
                case DEVICEFAMILY.NICEMODBUST:
                    return MODBUSTCPIP;

                case DEVICEFAMILY.NICEPROFI:
                    return PROFIBUS;

                case DEVICEFAMILY.NICEPROFI_X:
                    return PROFIBUSX;

                case DEVICEFAMILY.NICEARITH:
                    return ARITHMETIC;

                case DEVICEFAMILY.NICECANBUS:
                    return CANBUS;

                case DEVICEFAMILY.NICEOPCSERVER:
                    return OPCSERVER;

                case DEVICEFAMILY.NICEEGATE:
                    return EGATE;

                case DEVICEFAMILY.NICEPROGRAM:
                    return PROGRAMMER;

                default:
                    return ISO1745;
            }
        }

        /// <summary>
        /// Returns 0 for network or virtual interfaces and 1 for serial or fieldbus ones. Unlisted
        /// values also get 1.
        /// </summary>
        public static short GetDefaultComPort(short nIfcType)
        {
            // The parameter is a short, so byte codes widen implicitly and the byte constants work
            // as case labels. Unlisted values, including 16, negatives and anything above 18,
            // reach the fallback at the end.
            switch ( nIfcType )
            {
                case TordeVel.IFCTYPE.ISO1745:
                case TordeVel.IFCTYPE.ISO1745_IQT605:
                case TordeVel.IFCTYPE.ISO1745_EXT:
                case TordeVel.IFCTYPE.MODBUS:
                    return 1;
                case TordeVel.IFCTYPE.ISO1745_ETHERNET:
                case TordeVel.IFCTYPE.MODBUS_ETHERNET:
                case TordeVel.IFCTYPE.MODBUSTCPIPGATEWAY:
                case TordeVel.IFCTYPE.ARITHMETIC:
                case TordeVel.IFCTYPE.CANBUS:
                case TordeVel.IFCTYPE.OPCSERVER:
                case TordeVel.IFCTYPE.EGATE:
                case TordeVel.IFCTYPE.PROGRAMMER:
                case TordeVel.IFCTYPE.MODBUSTCPIP:
                    return 0;
                // These give the same 1 as the fallback, so for example ISO1745_PROFIBUS (4) and
                // ISO1745_PROFIBUSX (17) both return 1 whether or not they are listed.
                case TordeVel.IFCTYPE.ISO1745_PROFIBUS:
                case TordeVel.IFCTYPE.ISO1745_PROFIBUSX:
                case TordeVel.IFCTYPE.MODBUS_PBUSKOPPLER:
                case TordeVel.IFCTYPE.PROFIBUS:
                case TordeVel.IFCTYPE.PROFIBUSX:
                    return 1;
            }

            return 1;
        }

        /// <summary>
        /// Its strings must match the cases in GetFamilyTypeFromName. NICEMODBUST is named
        /// "MODBUS", so a round trip through the name gives MODBUS and not MODBUSTCPIP.
        /// </summary>
        public static string GetFamilyName(short nDevFamily)
        {
            // Uses the same groups as GetFamilyType, except that NICEMODBUST is merged into the
            // Modbus group. A family without a case here gets "UNKNOWN".
            switch (nDevFamily)
            {
                case DEVICEFAMILY.BLUELOG:
                case DEVICEFAMILY.NICELOG:
                case DEVICEFAMILY.NICECONFIG:
                case DEVICEFAMILY.NICERING:
                case DEVICEFAMILY.NICEPROFIBUS:
                case DEVICEFAMILY.NICEPROFIBUS_X:
                    return "ISO1745";

                case DEVICEFAMILY.NICEMODBUST:
                case DEVICEFAMILY.NICEMODBUS:
                case DEVICEFAMILY.NICEPBUS:
                case DEVICEFAMILY.NICEMODETH:
                case DEVICEFAMILY.NICEMODETHGATE:
                    return "MODBUS";

                case DEVICEFAMILY.NICEPROFI:
                    return "PROFIBUS";

                case DEVICEFAMILY.NICEPROFI_X:
                    return "PROFIBUSX";

                case DEVICEFAMILY.NICEARITH:
                    return "ARITHMETIC";

                case DEVICEFAMILY.NICECANBUS:
                    return "CANBUS";

                case DEVICEFAMILY.NICEOPCSERVER:
                    return "OPCSERVER";

                case DEVICEFAMILY.NICEEGATE:
                    return "EGATE";

                case DEVICEFAMILY.NICEPROGRAM:
                    return "PROGRAMMER";

                default:
                    return "UNKNOWN";
            }
        }

        /// <summary>
        /// A name from GetFamilyName for NICEPROFI_X comes back as PROFIBUSX. Unknown names
        /// give ISO1745.
        /// </summary>
        public static byte GetFamilyTypeFromName(string szDevFamily)
        {
            // Cases are exact, case-sensitive strings. A null name matches no case and goes to
            // default, so null, "UNKNOWN", "modbus" and "ISO1745_EXT" all yield ISO1745 (0).
            switch (szDevFamily)
            {
                case "ISO1745":
                     return ISO1745;

                case "MODBUS":
                    return MODBUS;

                case "PROFIBUS":
                    return PROFIBUS;

                case "PROFIBUSX":
                    return PROFIBUSX;

                case "ARITHMETIC":
                    return ARITHMETIC;

                case "CANBUS":
                    return CANBUS;

                case "OPCSERVER":
                    return OPCSERVER;

                case "EGATE":
                    return EGATE;

                case "PROGRAMMER":
                    return PROGRAMMER;

                default:
                    return ISO1745;
            }
        }

    } // public class IFCTYPE
}
