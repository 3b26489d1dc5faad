/*
 * Maps device types to short codes. Names holds each type's display name at the index equal to its
 * code, and GetCode walks that array to turn a name back into that index. The other constants give
 * more names to the same numbers, and CheckForEurothermDevices tests a code against one contiguous
 * range. The array order, the constant values and that range therefore have to stay in step.
 */
using System;

namespace TordeVel
{
    public class DEVICETYPE
    {
        // Modifying 'Names' also requires a change in class 'TordeVel.DEVICEFAMILY'!
        public static string[] Names = {
            "ARITHMETIK", "KS40", "KS4290", "KS50", "KS90", "KS92", "KS94", "KS98 / -1",
            "D280", "D380", "ICS90", "MODBUS", "HILSCHER","OPCSERVER", "EGATE", "CANBUS", 
            "KS40-1", "KS40-1WH", "KS50-1", "KS90-1", "KS90-1P", "KS90-1S", "KS50-1Tcont",
            "TB40-1", "Dig280_1", "KS45", "TB45", "CI45", "KS3000", "KS3010", "ISM101", 
            "IDL100", "e.bloxx A1-1", "e.bloxx A4-1", "e.bloxx D1-1", "e.bloxx A6-2CF", 
            "MODBUSTCPIP", "MODBUSPBK", "KS800", "KS816", "KS98-1", "KS108", "RM200-System", 
            "e_bloxx_A3_1", "KS92-1", "KS92-1P", "2404", "2408", "2604", "2704", "3204", 
            "3208", "3216", "3504", "ET 3508"
            };

        /// <summary>
        /// Each value is the position of its name in Names. For example, KS45 = 25 selects "KS45"
        /// and E3508 = 54 selects "ET 3508". Inserting or reordering a name shifts the code GetCode
        /// returns for every later entry.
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
        public const short e_bloxx_A4_1 = 33;
        public const short e_bloxx_D1_1 = 34;
        public const short e_bloxx_A6_2CF = 35;
        public const short MODBUSTCPIP = 36;
        public const short MODBUSPBK = 37;
        public const short KS800 = 38;
        public const short KS816 = 39;
        public const short KS98_1 = 40;
        public const short KS108 = 41;
        /// <summary>
        /// Names[42] is "RM200-System", so GetCode("RM200") finds no match and returns 0, not
        /// RM200.
        /// </summary>
        public const short RM200 = 42;

        /// <summary>
        /// Codes 43 to 45 have names in the array but no constant here.
        /// </summary>
        public const short E2404 = 46;
        public const short E2408 = 47;
        public const short E2604 = 48;
        public const short E2704 = 49;
        public const short E3204 = 50;
        public const short E3208 = 51;
        public const short E3216 = 52;
        public const short E3504 = 53;
        public const short E3508 = 54;

        // The designer's names: Eurotherm devices, the "other" devices of a bus, the programmer
        // types of the Eurotherm devices (table Programmgeber350x) and the picture codes.
        public const short EUROTHERM2404 = E2404, EUROTHERM2408 = E2408, EUROTHERM3204 = E3204, EUROTHERM3208 = E3208;
        public const short EUROTHERM3216 = E3216, EUROTHERM3504 = E3504, EUROTHERM3508 = E3508;
        public const short MODBUSTCPOTHER = MODBUS, PROFIBUSOTHER = HILSCHER, OPCOTHER = OPCSERVER;
        /// <summary>
        /// ET350C to ET808 reuse 46 to 54, the values of E2404 to E3508, so a code cannot show
        /// which of the two names was meant. A switch may also use only one name per value, because
        /// C# rejects duplicate case labels.
        /// </summary>
        public const short ET350C = 46, ET350C_Z = 47, ET350E = 48, ET350E_Z = 49, ET350R = 50;
        public const short ET350R_Z = 51, ET350RE = 52, ET350RE_Z = 53, ET808 = 54;
        /// <summary>
        /// The t-prefixed names repeat codes from the list above, for example tKS4900 = 3 = KS50,
        /// tLOOP_MOD = 13 = OPCSERVER and tEUROTHERM_ETX = 32 = e_bloxx_A1_1, so they compare equal
        /// to values returned by GetCode.
        /// </summary>
        public const short tARITH_MOD = 0, tKS40_0 = 1, tKS42_90 = 2, tKS4900 = 3, tKS90 = 4, tKS9200 = 5;
        public const short tKS94 = 6, tKS9101 = 7, tDIG_IO_3_POINTS = 8, tDIG_IO_4_CONTACTS = 9, tLOOP_MOD = 13;
        public const short tKS41_0 = 16, tKS4090 = 17, tKS51_90 = 18, tKSxx91 = 19, tKSxx91prog = 20;
        public const short tKSxx92 = 21, tKS5_1_TCont = 22, tDIG_IO_28_0 = 24, tKS45_1 = 25, tCI45 = 27;
        public const short tKS3000 = 28, tKS3010 = 29, tEUROTHERM_ETX = 32, tEUROTHERM_EBLOCY = 33;
        public const short tEUROTHERM_EBLOCX = 34, tEUROTHERM_EBLOCZ = 35, tKS800 = 38, tKS816 = 39;
        public const short tKS9181 = 40, tKS108 = 41, tRM200 = 42, tEUROTHERM_2404 = 46, tEUROTHERM_2408 = 47;
        public const short tEUROTHERM_3204 = 50, tEUROTHERM_3208 = 51, tEUROTHERM_3216 = 52;
        public const short tEUROTHERM_3500 = 53, tEUROTHERM_3500_3508 = 54;

        /// <summary>True for the Eurotherm devices, codes E2404 to E3508.</summary>
        public static bool CheckForEurothermDevices(short nDeviceType)
        {
            // This is a range test, not a list. 48 (E2604), 49 (E2704) and the ET350 aliases all
            // count as Eurotherm, 44 (KS92-1) gives false, and a code added after 54 stays outside
            // until the upper bound moves.
            return nDeviceType >= E2404 && nDeviceType <= E3508;
        }

        /// <summary>
        /// Throws on a null szName. An unknown name returns ARITHMETIK (0), which cannot be told
        /// apart from a real "ARITHMETIK" match.
        /// </summary>
        public static short GetCode(string szName)
        {
            for (short i = 0; i < DEVICETYPE.Names.GetLength(0); i++)
            {
                // Both sides are trimmed, but == compares ordinally and case-sensitively, so "
                // KS45 " gives 25 while "ks45" gives 0. Names with inner spaces, such as "KS98 /
                // -1", must match those spaces exactly.
                if (DEVICETYPE.Names[i].Trim() == szName.Trim())
                {
                    return i;
                }
            }

            return DEVICETYPE.ARITHMETIK;
        }

    } // public class DEVICETYPE
}
