/*
 * Holds static helpers and constant tables for a server that exchanges values over several
 * interface types. One part writes per-address byte-order and parameter-offset settings to the
 * registry. Another converts between strings, integers and ASCII byte buffers, including parsing
 * numeric replies written as text after a colon. Other parts map interface codes to families,
 * names and default COM ports, map raw error numbers to status codes, and build history and alarm
 * folder paths. No class holds instance state; the path builders fill empty fields of the cache's
 * configuration and combine it with the executing assembly's location.
 */
using System;
using System.Text;
using TordeVel;

namespace SytaLin
{
    /// <summary>
    /// ComVisible(false) keeps this type out of COM exposure even when the assembly is COM-visible.
    /// The class has nothing but an empty parameterless constructor.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class Canbus
    {
        public Canbus()
        {
            
        }
    }


    [System.Runtime.InteropServices.ComVisible(false)]
    public class IFCUTILS
    {
        public IFCUTILS() { }

        /// <summary>
        /// Writes the byte-order code and the parameter offset for one address under a subkey of
        /// HKEY_LOCAL_MACHINE. It returns true once both values are written. It returns false
        /// without logging when the key cannot be opened. It returns false with an error-log entry
        /// when any step throws.
        /// </summary>
        public static bool SetParameterInRegistry(int nMemFormat, int nBusFormat, int nPbParamOffset, int addr, Cache cache)
        {
            try
            {
                // write information in registry (old way from DCH32.dll)
                string szSubKey = @"Software\MSIndSW\DCH32DLL";
                Microsoft.Win32.RegistryKey reg = null;
                // CreateSubKey opens the key or creates it when absent. Writing under
                // HKEY_LOCAL_MACHINE normally needs administrative rights, so a missing right
                // surfaces as an exception handled in the catch below.
                reg = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(szSubKey);
                if (reg != null)
                {
                    // AddProt
                    // 1 InFormat=HighByteFirst, OutFormat=HighByteFirst => LittleEndian ( InRegistry = 1)
                    // 0 InFormat=LowByteFirst, OutFormat=HighByteFirst => BigEndian ( InRegistry = 0)
                    // 3 InFormat=LowByteFirst, OutFormat=LowByteFirst => BigEndian ( InRegistry = 3)
                    // 2 InFormat=HighByteFirst, OutFormat=LowBytefirst => LittleEndian ( InRegistry = 2)

                    int RegValue = 0;

                    // The four branches amount to a formula: bit 0 is set when the memory and bus
                    // formats are equal, and bit 1 is set when the bus format is little endian.
                    // For example, LITTLE_ENDIAN memory with LITTLE_ENDIAN bus gives 1 + 2 = 3.
                    // Any other pair of values matches no branch and leaves RegValue at 0.
                    if (nMemFormat == (int)MSIHIBYTEFormatType.BIG_ENDIAN && nBusFormat == (int)MSIHIBYTEFormatType.BIG_ENDIAN)
                        RegValue = 0x1;

                    else if (nMemFormat == (int)MSIHIBYTEFormatType.LITTLE_ENDIAN && nBusFormat == (int)MSIHIBYTEFormatType.BIG_ENDIAN)
                        RegValue = 0x0;

                    else if (nMemFormat == (int)MSIHIBYTEFormatType.LITTLE_ENDIAN && nBusFormat == (int)MSIHIBYTEFormatType.LITTLE_ENDIAN)
                        RegValue = 0x3;

                    else if (nMemFormat == (int)MSIHIBYTEFormatType.BIG_ENDIAN && nBusFormat == (int)MSIHIBYTEFormatType.LITTLE_ENDIAN)
                        RegValue = 0x2;

                    // The address is appended in decimal, so address 5 writes "PbHiLoFormat5".
                    // Calling again with the same address overwrites the earlier value.
                    string name = "PbHiLoFormat" + addr.ToString();

                    reg.SetValue(name, RegValue);

                    name = "PbParamOffset" + addr.ToString();

                    // The offset is stored as an integer value next to the format value, named
                    // with the same address suffix.
                    reg.SetValue(name, nPbParamOffset);

                    reg.Close();

                    return true;
                }
                
            }
            catch (System.Exception ex)
            {
                // The exception message is logged, and the method then falls through to the false
                // return below.
                cache.AddMessageToLogFile(LOGTYPE.ERRORLOG, "(PI2) Exception: " + ex.Message);
              
            }
            return false;
        }

        /// <summary>
        /// Same mapping and key as the overload above, but this one writes only the byte-order
        /// value. Any offset value already stored for the address is left as it was.
        /// </summary>
        public static bool SetParameterInRegistry(int nMemFormat, int nBusFormat, int addr, Cache cache)
        {
            try
            {
                // write information in registry (old way from DCH32.dll)
                string szSubKey = @"Software\MSIndSW\DCH32DLL";
                Microsoft.Win32.RegistryKey reg = null;
                reg = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(szSubKey);
                if (reg != null)
                {
                    // AddProt
                    // 1 InFormat=HighByteFirst, OutFormat=HighByteFirst => LittleEndian ( InRegistry = 1)
                    // 0 InFormat=LowByteFirst, OutFormat=HighByteFirst => BigEndian ( InRegistry = 0)
                    // 3 InFormat=LowByteFirst, OutFormat=LowByteFirst => BigEndian ( InRegistry = 3)
                    // 2 InFormat=HighByteFirst, OutFormat=LowBytefirst => LittleEndian ( InRegistry = 2)

                    int RegValue = 0;

                    if (nMemFormat == (int)MSIHIBYTEFormatType.BIG_ENDIAN && nBusFormat == (int)MSIHIBYTEFormatType.BIG_ENDIAN)
                        RegValue = 0x1;

                    else if (nMemFormat == (int)MSIHIBYTEFormatType.LITTLE_ENDIAN && nBusFormat == (int)MSIHIBYTEFormatType.BIG_ENDIAN)
                        RegValue = 0x0;

                    else if (nMemFormat == (int)MSIHIBYTEFormatType.LITTLE_ENDIAN && nBusFormat == (int)MSIHIBYTEFormatType.LITTLE_ENDIAN)
                        RegValue = 0x3;

                    else if (nMemFormat == (int)MSIHIBYTEFormatType.BIG_ENDIAN && nBusFormat == (int)MSIHIBYTEFormatType.LITTLE_ENDIAN)
                        RegValue = 0x2;

                    string name = "PbHiLoFormat" + addr.ToString();

                    reg.SetValue(name, RegValue);

                    reg.Close();

                    return true;
                }
            }
            catch (System.Exception ex)
            {
                cache.AddMessageToLogFile(LOGTYPE.ERRORLOG, "(PI2) Exception: " + ex.Message);

            }
            return false;
        }

        /// <summary>
        /// Builds a zero-terminated single-byte buffer one longer than the string, so "AB" gives
        /// {0x41, 0x42, 0x00}. A null string throws on the Length access.
        /// </summary>
        public static byte[] ConvertStringToByteArray(string szStringIn)
        {
            byte[] nRetValue = new byte[szStringIn.Length + 1];

            for (int i = 0; i < szStringIn.Length; i++)
            {
                // The cast keeps only the low 8 bits of each UTF-16 char, so a char above 0xFF is
                // stored as its low byte rather than being rejected.
                nRetValue[i] = (byte)szStringIn[i];
            }

            // Adds the trailing zero that the extra array slot was reserved for.
            nRetValue[szStringIn.Length] = 0x00;

            return nRetValue;
        }

        /// <summary>
        /// Returns a new buffer of exactly nBytes bytes, or an empty one when nBytes is negative.
        /// Bytes are copied from the start of bytes_in. When bytes_in is shorter, the rest stays
        /// zero: a 3-byte input with nBytes 5 yields the 3 bytes followed by two zeros.
        /// </summary>
        public static byte[] GetBytesFromByteArray(byte[] bytes_in, short nBytes)
        {
            int iBytesToWrite;

            // bytes to write
            if (nBytes < 0) iBytesToWrite = 0;
            else iBytesToWrite = nBytes;

            // buffer for bytes to write
            byte[] bytes_out = new byte[iBytesToWrite];

            // copy bytes
            for (int i = 0; i < iBytesToWrite && i < bytes_in.Length; i++)
            {
                bytes_out[i] = bytes_in[i];
            }

            return bytes_out;
        }

        /***********************************************************
         * Extract Value from a bytes array
         ************************************************************/
        public static long ExtractValueFromArray(byte[] bytesIn, short noBytes, ref float retValue, short iFormat)
        {
            // Reads a number from an ASCII reply: it decodes the first noBytes bytes, takes the
            // text after the first colon and converts it according to iFormat. It returns 0 on
            // success, with the value in retValue. It returns 65542 when the text is empty, has no
            // colon, or iFormat is outside 0 to 6. COMMERRORS.VendorBits maps 65542 to 255.
            System.Text.Encoding enc = System.Text.Encoding.ASCII;

            // GetString throws when noBytes is negative or exceeds bytesIn.Length. Bytes above 127
            // decode as '?'.
            string info = enc.GetString(bytesIn, 0, noBytes);

            if (!String.IsNullOrEmpty(info))
            {
                // Only the first colon splits the text, so "A:B:3" leaves "B:3", which the
                // conversion below cannot parse.
                int indexOf = info.IndexOf(":");

                // no firstchar is only bytenumbers
                if ((indexOf != -1) && (indexOf < info.Length))
                {
                    // take substring from indexOf+1 to end
                    string sub = info.Substring(indexOf + 1);

                    float fTest = 1.1F;
                    // Formatting 1.1 with the current culture yields "1.1" or "1,1", so the
                    // character at index 1 is that culture's decimal separator.
                    string sSep = fTest.ToString("0.0");

                    sSep = sSep.Substring(1, 1);

                    // The reply's separator is rewritten to the current culture's, so Convert
                    // parses it. Under a comma culture "12.5" becomes "12,5"; under a point
                    // culture "12,5" becomes "12.5". A culture using any other separator leaves
                    // the text unchanged.
                    if (sSep == ",")
                        sub = sub.Replace(".", sSep);

                    if (sSep == ".")
                        sub = sub.Replace(",", sSep);


                    // Every branch converts with the current culture. Convert throws rather than
                    // returning 65542 when the text is malformed or out of range: "300" with
                    // iFormat 1 raises OverflowException, and "12,5" with iFormat 4 raises
                    // FormatException. These exceptions are not caught here.
                    switch (iFormat)
                    {
                        case 0: // INT8
                            retValue = Convert.ToSByte(sub);
                            return 0;

                        case 1: // UINT8
                            retValue = Convert.ToByte(sub);
                            return 0;

                        case 2: // INT16
                            retValue = Convert.ToInt16(sub);
                            return 0;

                        case 3: // UINT16
                            retValue = Convert.ToUInt16(sub);
                            return 0;

                        case 4: // INT32
                            retValue = Convert.ToInt32(sub);
                            return 0;

                        case 5: // UINT32
                            retValue = Convert.ToUInt32(sub);
                            return 0;

                        case 6: // FLOAT
                            retValue = Convert.ToSingle(sub);
                            return 0;
                    }
                }
            }

            // conversion failed
            return 65542;
        }

        /// <summary>
        /// Returns the ASCII bytes of the value's decimal text, so 42 gives {0x34, 0x32} and -7
        /// gives the bytes of "-7".
        /// </summary>
        public static byte[] GetBytesFromIntValue(int iVal)
        {
            System.Text.ASCIIEncoding a = new System.Text.ASCIIEncoding();

            // to get the same behaviour like in (Get|Set)BytesFromHexValue i have to convert
            // the given value into an formatted string then convert the string to bytes
            String s = iVal.ToString("0");

            s = s.Replace(',', '.');

            // use the new ascii-string
            byte[] b = a.GetBytes(s);

            return b;      
        }

        public static byte[] GetBytesFromHexValue(int iVal)
        {
            //convert it from decimal to hex (Note:"x" must be lower case)
            System.Text.ASCIIEncoding a = new System.Text.ASCIIEncoding();

            // "x2" writes lowercase hex with at least two digits: 10 gives "0a", 255 gives "ff"
            // and 4096 gives "1000". A negative value gives its 32-bit two's complement, so -1
            // gives "ffffffff".
            String s = iVal.ToString("x2");

            byte[] b = a.GetBytes(s);

            return b;
        }

        public static string ExtractStringFromBytes(byte[] b)
        {
            System.Text.Encoding enc = System.Text.Encoding.ASCII;
            // Decodes the whole array as ASCII. Bytes above 127 become '?', and zero bytes are
            // kept as '\0' characters in the result.
            string toString = enc.GetString(b);
            return toString;
        }

    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class IFCTYPE
    {
        /// <summary>
        /// The interface codes are 0 to 18 plus 998 and 999. Code 17 is declared among the ISO1745
        /// variants but numbered after 16. Because these are const, callers compile the numbers in,
        /// so changing one means rebuilding every caller.
        /// </summary>
        public const short ISO1745 = 0;
        public const short ISO1745_IQT605 = 1;
        public const short ISO1745_EXT = 2;
        public const short ISO1745_ETHERNET = 3;
        public const short ISO1745_PROFIBUS = 4;
	    public const short ISO1745_PROFIBUSX = 17;    //With profibus extensions (for AxxHP switch to 16 bit param protocols)
        public const short MODBUS = 5;
        public const short MODBUS_ETHERNET = 6;
        public const short MODBUS_PBUSKOPPLER = 7;
        public const short MODBUSTCPIPGATEWAY = 8;
        public const short PROFIBUS = 9;
        public const short PROFIBUSX = 18;
        public const short ARITHMETIC = 10;
        public const short CANBUS = 11;
        public const short OPCSERVER = 12;
        public const short EGATE = 13;
        public const short PROGRAMMER = 14;
        public const short MODBUSTCPIP = 15;
        public const short EUROMBUSOPCSERVER = 16;

        public const short COMMSTATUS = 998;
        public const short DEBUGINFO = 999;

        public IFCTYPE() { }

        /// <summary>
        /// Collapses an interface code to its family code. All ISO1745 variants give ISO1745, and
        /// the Modbus variants including MODBUSTCPIP give MODBUS. PROFIBUS, PROFIBUSX, ARITHMETIC,
        /// CANBUS, OPCSERVER, EUROMBUSOPCSERVER, EGATE and DEBUGINFO give themselves. Any other
        /// value, such as PROGRAMMER (14) or COMMSTATUS (998), falls to the ISO1745 default.
        /// </summary>
        public static short GetFamilyType(short nDevFamily)
        {
            short nRetValue = IFCTYPE.ISO1745;

            switch (nDevFamily)
            {
                case IFCTYPE.ISO1745:
                case IFCTYPE.ISO1745_IQT605:
                case IFCTYPE.ISO1745_EXT:
                case IFCTYPE.ISO1745_ETHERNET:
                case IFCTYPE.ISO1745_PROFIBUS:
		    case IFCTYPE.ISO1745_PROFIBUSX:
                    /*all devices supporting the standart DataAccess protocol of the ISO1745
                    or an extended version. It also supports communication over Ethernet and Profibus
                    with a fixed parameter length*/
                    nRetValue = IFCTYPE.ISO1745;
                    break;

                case IFCTYPE.MODBUS:
                case IFCTYPE.MODBUS_ETHERNET:
                case IFCTYPE.MODBUS_PBUSKOPPLER:
                case IFCTYPE.MODBUSTCPIPGATEWAY:
                case IFCTYPE.MODBUSTCPIP:
                    //Devices accessing through modbus
                    nRetValue = IFCTYPE.MODBUS;
                    break;

                case IFCTYPE.PROFIBUS:
                    //Devices accessing through profibus
                    nRetValue = IFCTYPE.PROFIBUS;
                    break;

		    case IFCTYPE.PROFIBUSX:
                    nRetValue = IFCTYPE.PROFIBUSX;
                    break;

                case IFCTYPE.ARITHMETIC:
                    //no devices. only arithmetic internal calculations
                    nRetValue = IFCTYPE.ARITHMETIC;
                    break;

                case IFCTYPE.CANBUS:
                    //not supported (13.5.2004)
                    nRetValue = IFCTYPE.CANBUS;
                    break;

                case IFCTYPE.OPCSERVER:
                    //no devices. this is an opc-to-opc server
                    nRetValue = IFCTYPE.OPCSERVER;
                    break;

                case IFCTYPE.EUROMBUSOPCSERVER:
                    nRetValue = IFCTYPE.EUROMBUSOPCSERVER;
                    break;

                case IFCTYPE.EGATE:
                    //no devices. this is an opc to analyser api to opc server
                    nRetValue = IFCTYPE.EGATE;
                    break;

                case IFCTYPE.DEBUGINFO:
                    //special type for debug purpose. nothing otherwise
                    nRetValue = IFCTYPE.DEBUGINFO;
                    break;

                default:
                    // default = ISO1745
                    nRetValue = IFCTYPE.ISO1745;
                    break;
            }

            return nRetValue;
        }

        /// <summary>
        /// Returns 1 for the serial ISO1745 and Modbus types and for all Profibus-based types. It
        /// returns 0 for Ethernet, TCP/IP, arithmetic, CAN, OPC, EGATE and DEBUGINFO. Codes with no
        /// case, such as EUROMBUSOPCSERVER, PROGRAMMER and COMMSTATUS, take the default of 1.
        /// </summary>
        public static short GetDefaultComPort(short nIfcType)
        {
            short nRetValue = 1;

            switch (nIfcType)
            {
                case IFCTYPE.ISO1745:
                case IFCTYPE.ISO1745_IQT605:
                case IFCTYPE.ISO1745_EXT:
                case IFCTYPE.MODBUS:
                    //interface can be only free and com1
                    nRetValue = 1;
                    break;

                case IFCTYPE.ISO1745_ETHERNET:
                case IFCTYPE.MODBUS_ETHERNET:
                case IFCTYPE.MODBUSTCPIPGATEWAY:
                case IFCTYPE.ARITHMETIC:
                case IFCTYPE.CANBUS:
                case IFCTYPE.OPCSERVER:
                case IFCTYPE.EGATE:
                case IFCTYPE.MODBUSTCPIP:
                    //other interfaces
                    nRetValue = 0;
                    break;

                case IFCTYPE.ISO1745_PROFIBUS:
                case IFCTYPE.MODBUS_PBUSKOPPLER:
                case IFCTYPE.PROFIBUS:
		        case IFCTYPE.ISO1745_PROFIBUSX:
		        case IFCTYPE.PROFIBUSX:
                    nRetValue = 1;
                    break;

                case IFCTYPE.DEBUGINFO:
                    //special type for debug purposes
                    nRetValue = 0;
                    break;

                default:
                    nRetValue = 1;
                    break;
            }
            return nRetValue;
        }

        /// <summary>
        /// Maps an interface code to its family text, grouped the same way as GetFamilyType. Codes
        /// with no case, including EUROMBUSOPCSERVER and PROGRAMMER, give "UNKNOWN" here, whereas
        /// GetFamilyType returns a code for EUROMBUSOPCSERVER.
        /// </summary>
        public static string GetFamilyName(short nDevFamily)
        {
            String nRetValue = null;

            switch (nDevFamily)
            {
                case IFCTYPE.ISO1745:
                case IFCTYPE.ISO1745_IQT605:
                case IFCTYPE.ISO1745_EXT:
                case IFCTYPE.ISO1745_ETHERNET:
                case IFCTYPE.ISO1745_PROFIBUS:
		        case IFCTYPE.ISO1745_PROFIBUSX:
                    /*all devices supporting the standart DataAccess protocol of the ISO1745
                    or an extended version. It also supports communication over Ethernet and Profibus
                    with a fixed parameter length*/
                    nRetValue = "ISO1745";
                    break;

                case IFCTYPE.MODBUS:
                case IFCTYPE.MODBUS_ETHERNET:
                case IFCTYPE.MODBUS_PBUSKOPPLER:
                case IFCTYPE.MODBUSTCPIPGATEWAY:
                case IFCTYPE.MODBUSTCPIP:
                    //Devices accessing through modbus
                    nRetValue = "MODBUS";
                    break;

                case IFCTYPE.PROFIBUS:
                    //Devices accessing through profibus
                    nRetValue = "PROFIBUS";
                    break;

		        case IFCTYPE.PROFIBUSX:
                    nRetValue = "PROFIBUSX";
                    break;

                case IFCTYPE.ARITHMETIC:
                    //no devices. only arithmetic internal calculations
                    nRetValue = "ARITHMETIC";
                    break;

                case IFCTYPE.CANBUS:
                    //not supported (13.5.2004)
                    nRetValue = "CANBUS";
                    break;

                case IFCTYPE.OPCSERVER:
                    //no devices. this is an opc-to-opc server
                    nRetValue = "OPCSERVER";
                    break;

                case IFCTYPE.EGATE:
                    // no devices. this is an opc to analyser api to opc server
                    nRetValue = "EGATE";
                    break;

                case IFCTYPE.DEBUGINFO:
                    //special type for debug purpose. nothing otherwise
                    nRetValue = "DEBUGINFO";
                    break;

                default:
                    nRetValue = "UNKNOWN";
                    break;
            }

            return nRetValue;
        }

        /// <summary>
        /// The reverse of GetFamilyName for the names listed in the cases. The match is exact and
        /// case-sensitive. Any other text, including "PROFIBUSX", "EUROMBUSOPCSERVER", "UNKNOWN" or
        /// null, gives ISO1745. So a round trip through GetFamilyName does not return the original
        /// code for those families.
        /// </summary>
        public static short GetFamilyTypeFromName(string szDevFamily)
        {
            short nRetValue = IFCTYPE.ISO1745;

            switch (szDevFamily)
            {
                case "ISO1745":                    
                    //all devices supporting the standart DataAccess protocol of the ISO1745
                    nRetValue = IFCTYPE.ISO1745;
                    break;

                case "MODBUS":                
                    //Devices accessing through modbus
                    nRetValue = IFCTYPE.MODBUS;
                    break;

                case "PROFIBUS":
                    //Devices accessing through profibus
                    nRetValue = IFCTYPE.PROFIBUS;
                    break;

                case "ARITHMETIC":
                    //no devices. only arithmetic internal calculations
                    nRetValue = IFCTYPE.ARITHMETIC;
                    break;

                case "CANBUS":
                    //not supported (13.5.2004)
                    nRetValue = IFCTYPE.CANBUS;
                    break;

                case "OPCSERVER":
                    //no devices. this is an opc-to-opc server
                    nRetValue = IFCTYPE.OPCSERVER;
                    break;

                case "EGATE":
                    // no devices. this is an opc to analyser api to opc server
                    nRetValue = IFCTYPE.EGATE;
                    break;

                case "DEBUGINFO":
                    //special type for debug purpose. nothing otherwise
                    nRetValue = IFCTYPE.DEBUGINFO;
                    break;

                default:
                    // default = ISO1745
                    nRetValue = IFCTYPE.ISO1745;
                    break;
            }

            return nRetValue;
        }
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class DEVICETYPE
    {
        /// <summary>
        /// The device codes are not in numeric order: KS92_1 (44) and KS92_1P (45) are declared
        /// between 20 and 21, and e_bloxx_A3_1 (43) sits among 32 to 34.
        /// </summary>
        public const short ARITHMETIK = 0;
        public const short KS40 = 1;
        public const short KS4290 = 2;
        public const short KS50 = 3;
        public const short KS90 = 4;
        public const short KS92 = 5;
        public const short KS94 = 6;
        public const short KS98 = 7;
        public const short D280 = 8;
        public const short D380 = 9;
        public const short ICS90 = 10;
        public const short MODBUS = 11;
        public const short HILSCHER = 12;
        public const short OPCSERVER = 13;
        public const short EGATE = 14;
        public const short CANBUS = 15;
        public const short KS40_1 = 16;
        public const short KS40_1WH = 17;
        public const short KS50_1 = 18;
        public const short KS90_1 = 19;
        public const short KS90_1P = 20;
        public const short KS92_1 = 44;
        public const short KS92_1P = 45;
        public const short KS90_1S = 21;
        public const short KS50_1Tcont = 22;
        public const short TB40_1 = 23;
        public const short Dig280_1 = 24;
        public const short KS45 = 25;
        public const short TB45 = 26;
        public const short CI45 = 27;
        public const short KS3000 = 28;
        public const short KS3010 = 29;
        public const short ISM101 = 30;
        public const short IDL100 = 31;
        public const short e_bloxx_A1_1 = 32;
        public const short e_bloxx_A3_1 = 43;
        public const short e_bloxx_A4_1 = 33;
        public const short e_bloxx_D1_1 = 34;
        public const short e_bloxx_A6_2CF = 35;
        public const short MODBUSTCPIP = 36;
        public const short MODBUSPBK = 37;
        public const short KS800 = 38;
        public const short KS816 = 39;
        public const short KS98_1 = 40;
        public const short KS108 = 41;
        public const short RM200 = 42;
        public const short E2404 = 46;
        public const short E2408 = 47;
        public const short E2604 = 48;
        public const short E2704 = 49;
        public const short E3204 = 50;
        public const short E3208 = 51;
        public const short E3216 = 52;
        public const short E3504 = 53;
        public const short E3508 = 54;
        /// <summary>
        /// Holds the text names that GetCode searches. Some entries differ from the constant
        /// identifiers, for example "KS98-1" and "RM200-System", and the last nine entries are the
        /// bare numbers "2404" to "3508".
        /// </summary>
        public static string[] Names = {"ARITHMETIK","KS40","KS4290","KS50","KS90","KS92","KS94","KS98","D280","D380","ICS90" ,"MODBUS","HILSCHER" ,"OPCSERVER","EGATE" ,"CANBUS" , "KS40_1" , "KS40_1WH" , "KS50_1" ,"KS90_1" ,"KS90_1P" ,  "KS90_1S" ,"KS50_1Tcont","TB40_1","Dig280_1","KS45","TB45","CI45","KS3000","KS3010","ISM101","IDL100", "e_bloxx_A1_1" ,  "e_bloxx_A4_1" ,"e_bloxx_D1_1" ,"e_bloxx_A6_2CF", "MODBUSTCPIP","MODBUSPBK","KS800","KS816","KS98-1","KS108", "RM200-System", "e_bloxx_A3_1","KS92-1","KS92-1P","2404","2408","2604","2704","3204","3208","3216","3504","3508"};

        /// <summary>
        /// Returns the array position of the first Names entry equal to szName, or 0 when none
        /// matches. The 0 is the same result as a match on the first entry, so a caller cannot tell
        /// an unknown name from "ARITHMETIK".
        /// </summary>
        public static short GetCode(string szName)
        {
            for (short i = 0; i < Names.Length; i++)
            {
                // Both sides are trimmed and compared ordinally and case-sensitively, so " KS50 "
                // matches "KS50" but "ks50" does not. A null szName throws here.
                if(Names[i].Trim()==szName.Trim())
                    return i;
            }
            return 0;
        }
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class CANONIALTYPE
    {
        // (23.5.2005)
        // original types
        public const uint VT_I1 = 0;                        // char "Name"
        public const uint VT_UI1 = 1;                       // unsigned char "Name"
        public const uint VT_I2 = 2;                        // signed int "Name"
        public const uint VT_UI2 = 3;                       // unsigned int "Name"
        public const uint VT_I4 = 4;                        // signed long "Name"
        public const uint VT_UI4 = 5;                       // unsigned long "Name"
        public const uint VT_I8 = 6;                        // _int64 "Name"
        public const uint VT_UI8 = 7;                       // unsigned _int64 "Name"
        public const uint VT_R4 = 8;                        // float "Name"
        public const uint VT_R8 = 9;                        // double "Name"
        public const uint DECIMAL = 10;                     // _currency "Name"
        public const uint VT_BSTR = 11;                     // _bstr_t "Name"
        public const uint VT_BOOL = 12;                     // boolean "Name"
        public const uint DATETIME = 13;                    // _winsystemtime "Name"
        public const uint VT_EMPTY = 14;                    // _variant_t "Name"
        public const uint HEXBINARY = 15;                   // unsigned char* "Name", length

        // arrays
        public const uint ARR_VT_I1 = 16;                   // char "Name"
        /// <summary>
        /// Each array code is its scalar code plus 16: ARR_VT_R4 (24) is VT_R4 (8) + 16. So bit 4
        /// marks an array, and the low four bits give the element type.
        /// </summary>
        public const uint ARR_VT_UI1 = 17;                  // unsigned char "Name"
        public const uint ARR_VT_I2 = 18;                   // signed int "Name"
        public const uint ARR_VT_UI2 = 19;                  // unsigned int "Name"
        public const uint ARR_VT_I4 = 20;                   // signed long "Name"
        public const uint ARR_VT_UI4 = 21;                  // unsigned long "Name"
        public const uint ARR_VT_I8 = 22;                   // _int64 "Name"
        public const uint ARR_VT_UI8 = 23;                  // unsigned _int64 "Name"
        public const uint ARR_VT_R4 = 24;                   // float "Name"
        public const uint ARR_VT_R8 = 25;                   // double "Name"
        public const uint ARR_DECIMAL = 26;                 // _currency "Name"
        public const uint ARR_VT_BSTR = 27;                 // _bstr_t "Name"
        public const uint ARR_VT_BOOL = 28;                 // boolean "Name"
        public const uint ARR_DATETIME = 29;                // _winsystemtime "Name"
        public const uint ARR_VT_EMPTY = 30;                // _variant_t "Name"
        public const uint ARR_HEXBINARY = 31;               // unsigned char* "Name", length
    };

    [System.Runtime.InteropServices.ComVisible(false)]
    public class SPECIAL
    {
        // (30.6.2005)
        // consts for special browsing
        public const string BrowsePath = "PELRAVEL_Internals";

        // elements
        public const string DEBUGINFO = "DebugInfo";
        /// <summary>
        /// These are compile-time string constants, so their text is copied into each calling
        /// assembly at build time. Changing one requires rebuilding the code that uses it.
        /// </summary>
        public const string MODBUSENGITEM = "ModbusEngTool";
        public const string ISO1745ENGITEM = "ISO1745EngTool";
        public const string MODBUSDEVICES = "ModbusDevices";
        public const string ISO1745DEVICES = "ISO1745Devices";
        public const string ENABLEBROWSE = "EnableSpecialBrowse";
        public const string KS108ENGITEM = "KS108EngTool";
        public const string KS108DEVICES = "KS108Devices";

        // information
        public const string PROGRAMMER = "ProgrammerET";
        public const string PROGRAMPARAM = "ProgramParam";
        public const string SEGMENTS = "Segments";

        public const string PROJECTNAME = "ProjectName";
        public const string MAXITEMS = "MaxItems";
        public const string CONFIGITEMS = "ConfigItems";
        public const string LICENSESTATE = "LicenseState";

        public const string SoftwareType = "PELRAVEL-NICE-SERVER";
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class MSIFUNCTIONS
    {
        /// <summary>
        /// Function codes 1 to 6 pair with the sz strings of the same name below. NONE (0) has no
        /// string.
        /// </summary>
        public const UInt16 NONE = 0;
        public const UInt16 WRITEVALUE = 1;
        public const UInt16 WRITEDIFFERENTVALUE = 2;		
        public const UInt16 WRITEVALUEONCONDITION = 3;
        public const UInt16 DYNAMICLIMITS1 = 4;
        public const UInt16 DYNAMICLIMITS2 = 5;
        public const UInt16 USEGOODVALUE = 6;		

	    // strings for the different functions
        public const string szWRITEVALUE = "WriteValue";
	    public const string szWRITEDIFFERENTVALUE = "WriteDifferentValue";	
	    public const string szWRITEVALUEONCONDITION = "WriteValueOnCondition";
	    public const string szDYNAMICLIMITS1 = "DynamicLimits1";
	    public const string szDYNAMICLIMITS2 = "DynamicLimits2";
        public const string szUSEGOODVALUE = "1Of2";
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public partial class COMMERRORS
    {
        /// <summary>
        /// Codes 0 to 6 come from VendorBits. Codes 7 to 10 are never produced by it and only share
        /// the numbering.
        /// </summary>
        public const byte OK = 0;
        public const byte NOCOMM = 1;
        public const byte PBERROR = 2;
        public const byte NETERROR = 3;
        public const byte CHANNELERROR = 4;
        public const byte MSERROR = 5;
        public const byte INTERNERROR = 6;

        public const byte BADSENSORHIGH = 7;
        public const byte BADSENSORLOW = 8;
        public const byte EUEXCEEDEDHIGH = 9;
        public const byte EUEXCEEDEDLOW = 10;

        /// <summary>
        /// Maps a raw error number to a status byte. Tests run in order and the first match wins: 0
        /// gives OK, -7 gives NOCOMM, 65536 gives INTERNERROR, 2 to 9 give MSERROR, below -1000
        /// gives PBERROR, 10001 to 29999 gives NETERROR, and -108 gives CHANNELERROR. Every other
        /// value, for example 1, 10, -1 or 65542, gives 255.
        /// </summary>
        public static byte VendorBits(long lErrorCode)
        {
            // check for valid bits
            if (lErrorCode == 0)
            {
                return COMMERRORS.OK;
            }

            if (lErrorCode == -7)
            {
                return COMMERRORS.NOCOMM;
            }

            if (lErrorCode == 65536)
            {
                return COMMERRORS.INTERNERROR;
            }

            // The bounds are exclusive, so 2 through 9 match here, while 1 and 10 reach the 255
            // fallback.
            if (lErrorCode > 1 && lErrorCode < 10)
            {
                return COMMERRORS.MSERROR;
            }

            if (lErrorCode < -1000)
            {
                return COMMERRORS.PBERROR;
            }

            if (lErrorCode > 10000 && lErrorCode < 30000)
            {
                return COMMERRORS.NETERROR;
            }

            if (lErrorCode == -108)
            {
                return COMMERRORS.CHANNELERROR;
            }

            return 255;
        }

        /// <summary>
        /// Returns true only for NOCOMM, PBERROR, NETERROR and MSERROR. OK, CHANNELERROR,
        /// INTERNERROR, the sensor and range codes 7 to 10, and 255 all give false.
        /// </summary>
        public static bool Check(byte Bits)
        {
            switch (Bits)
            {
                case COMMERRORS.NOCOMM:
                case COMMERRORS.PBERROR:
                case COMMERRORS.NETERROR:
                case COMMERRORS.MSERROR:
                    return true;

                case COMMERRORS.CHANNELERROR:
                default:
                    return false;
            }
        }
    }

    [System.Runtime.InteropServices.ComVisible(false)]
    public class UTILS
    {
        public UTILS() { }

        /// <summary>
        /// Builds the history folder location as a DBFILE with BaseDir, SubDir and the combined
        /// Path. When the configured base dir holds a relative marker, the folder is resolved
        /// against the executing assembly's location; otherwise base dir and history dir are joined
        /// directly.
        /// </summary>
        public static TordeVel.DBFILE GetHisPath(Cache cache, string ExecutingAssembly)
        {
            string szPath = null;
            DBFILE DBFile = new DBFILE();

            szPath = ".\\" + "HIS";

            // The empty-value defaults below are written into cConfig before the path is built.
            // Name becomes "Standard", base dir becomes the application startup path, and the
            // history dir becomes "HIS".
            CONFIG cConfig = cache.ConfigData;

            //Make sure there are no empty values
            if ((cConfig.szName == null) || (cConfig.szName.Trim() == ""))
                cConfig.szName = "Standard";

            if ((cConfig.szBaseDir == null) || (cConfig.szBaseDir.Trim() == ""))
                cConfig.szBaseDir = System.Windows.Forms.Application.StartupPath;

            if ((cConfig.szHisDir == null) || (cConfig.szHisDir.Trim() == ""))
                cConfig.szHisDir = "HIS";

            int nLen = 2;

            // if there is "..\" at the beginning of the ini path this means
            // that the 'HIS' folder is parallel with the server directory
            int nIndex = cConfig.szBaseDir.IndexOf("..\\");
            // nLen is how many trailing "/" segments to strip from the assembly location. It is 2
            // when "..\" appears anywhere in the base dir, since the first strip removes the file
            // name and the second goes one folder up. Otherwise it is 1 when ".\" appears, which
            // removes only the file name.
            if (nIndex == -1)
            {
                nLen = 1;
                nIndex = cConfig.szBaseDir.IndexOf(".\\");
            }

            if (nIndex != -1)
            {
                // cut the path name
                string szStart = ExecutingAssembly;

                szPath = cConfig.szBaseDir + cConfig.szHisDir;
                // The text before the marker plus the marker's first two characters is dropped.
                // Base dir ".\" with history dir "HIS" gives ".\HIS", and cutting at 0 + 2 leaves
                // "HIS".
                szPath = szPath.Substring(nIndex + 2);

                nIndex = szStart.LastIndexOf("://");
                if (nIndex != -1)
                {
                    szStart = szStart.Substring(nIndex + (szStart.IndexOf(':', nIndex + 3) == -1 ? 3 : 4)); // keep the root of a path without a drive
                }

                // Each pass cuts at the last "/". With nLen 1, "C:/dir/app.exe" becomes "C:/dir";
                // with nLen 2 it becomes "C:". A location without "/" is left unchanged.
                for (int i = 0; i < nLen; i++)
                {
                    nIndex = szStart.LastIndexOf("/");
                    if (nIndex != -1)
                    {
                        szStart = szStart.Substring(0, nIndex);
                    }
                }

                DBFile.BaseDir = szStart;
                // Forward slashes are turned into backslashes only when BaseDir has no backslash
                // at all. The conversion applies to BaseDir alone; Path below is built from
                // szStart as it stood.
                if (DBFile.BaseDir.IndexOf("\\") == -1 && DBFile.BaseDir.IndexOf("/") != -1)
                {
                    DBFile.BaseDir = DBFile.BaseDir.Replace("/", "\\");
                }

                DBFile.SubDir = szPath;

                szPath = szStart + "\\" + szPath;
                DBFile.Path = szPath;
            }
            else
            {
                // For an absolute base dir the parts are joined with one backslash, so "D:\data"
                // and "HIS" give "D:\data\HIS".
                szPath = cConfig.szBaseDir + "\\" + cConfig.szHisDir;
                DBFile.BaseDir = cConfig.szBaseDir;
                DBFile.SubDir = cConfig.szHisDir;
                DBFile.Path = szPath;
            }

            return DBFile;
        }

        /// <summary>
        /// Follows the same steps as GetHisPath but uses szAlrDir, with "ALR" as its default.
        /// </summary>
        public static TordeVel.DBFILE GetAlrPath(Cache cache, string ExecutingAssembly)
        {
            string szPath = null;
            DBFILE DBFile = new DBFILE();

            szPath = ".\\" + "ALR";

            CONFIG cConfig = cache.ConfigData;

            //Make sure there are no empty values
            if ((cConfig.szName == null) || (cConfig.szName.Trim() == ""))
                cConfig.szName = "Standard";

            if ((cConfig.szBaseDir == null) || (cConfig.szBaseDir.Trim() == ""))
                cConfig.szBaseDir = System.Windows.Forms.Application.StartupPath;

            if ((cConfig.szAlrDir == null) || (cConfig.szAlrDir.Trim() == ""))
                cConfig.szAlrDir = "ALR";

            int nLen = 2;

            // if there is "..\" at the beginning of the ini path this means
            // that the 'ALR' folder is parallel to the server directory
            int nIndex = cConfig.szBaseDir.IndexOf("..\\");
            if (nIndex == -1)
            {
                nLen = 1;
                nIndex = cConfig.szBaseDir.IndexOf(".\\");
            }

            if (nIndex != -1)
            {
                // cut the path name
                string szStart = ExecutingAssembly;

                szPath = cConfig.szBaseDir + cConfig.szAlrDir;
                szPath = szPath.Substring(nIndex + 2);

                nIndex = szStart.LastIndexOf("://");
                if (nIndex != -1)
                {
                    szStart = szStart.Substring(nIndex + (szStart.IndexOf(':', nIndex + 3) == -1 ? 3 : 4)); // keep the root of a path without a drive
                }

                for (int i = 0; i < nLen; i++)
                {
                    nIndex = szStart.LastIndexOf("/");
                    if (nIndex != -1)
                    {
                        szStart = szStart.Substring(0, nIndex);
                    }
                }

                // Unlike GetHisPath, BaseDir here keeps any forward slashes from the assembly
                // location, since no separator conversion is applied.
                DBFile.BaseDir = szStart;
                DBFile.SubDir = szPath;

                szPath = szStart + "\\" + szPath;
                DBFile.Path = szPath;
            }
            else
            {
                szPath = cConfig.szBaseDir + "\\" + cConfig.szAlrDir;
                DBFile.BaseDir = cConfig.szBaseDir;
                DBFile.SubDir = cConfig.szAlrDir;
                DBFile.Path = szPath;
            }

            return DBFile;
        }
    }
}
