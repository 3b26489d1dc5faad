/*
 * Converts numbers between text and values, and holds shared constant sets. ParseData reads a
 * number in whichever decimal separator the current culture expects, clamps it to the requested
 * numeric type and reports its count of decimal places. The ParseFor* methods, ParseForValue and
 * ValueToString all use GetCultureAndNumberFormat, a comma-decimal format with no grouping, and
 * turn any failure into 0, false or null instead of throwing. Two helpers convert between a byte
 * and a "0x"-prefixed hex string, and the remaining classes hold integer codes for formula errors,
 * database kinds and a file status, plus a modal error box.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Security.Principal;
using System.Security.AccessControl;
using System.Security.Cryptography;
using System.Text;


namespace TordeVel
{
    public class UTILS
    {
        public UTILS()
        {
        }

        public static decimal ParseData(string szData, Type DataType, ref int DecimalPlaces)
        {
            // Stays 1 when the input is null or blank, so empty text yields 1 rather than 0.
            decimal retval = new decimal(1);

            float Test = (float)1.1;
            try
            {
                // Formatting 1.1 and taking the second character gives the current culture's
                // decimal separator, either "." or ",".
                string a = Test.ToString();
                a = a.Substring(1, 1);
                if ((szData == null) || (szData.Trim() == ""))
                {
                    return retval;
                }
                // Je nach eingestellter Region wird als Trennzeichen entweder Komma ',' 
                // oder Punkt '.' benötigt, dieses mit abprüfen
                if (a == ".")
                {
                    a = szData.Replace(",", ".");
                }
                else
                {
                    a = szData.Replace(".", ",");
                }
                // Parses with the current culture, so after the swap "3,14" and "3.14" give 3.14
                // on both kinds of system.
                retval = decimal.Parse(a.Trim());

                if (DataType == typeof(System.Byte))
                {
                    retval = (decimal)Convert.ToByte(retval);
                }
                else if (DataType == typeof(System.SByte))
                {
                    retval = (decimal)Convert.ToSByte(retval);
                }
                else if (DataType == typeof(System.UInt16))
                {
                    retval = (decimal)Convert.ToUInt16(retval);
                }
                else if (DataType == typeof(System.Int16))
                {
                    retval = (decimal)Convert.ToInt16(retval);
                }
                else if (DataType == typeof(System.UInt32))
                {
                    retval = (decimal)Convert.ToUInt32(retval);
                }
                else if (DataType == typeof(System.Int32))
                {
                     // Convert rounds a decimal to the nearest even integer and throws
                     // OverflowException when out of range. For example, "2,5" gives 2, and 300
                     // with Byte throws.
                     retval = (decimal)Convert.ToInt32(retval);
                }
                else if (DataType == typeof(System.UInt64))
                {
                    retval = (decimal)Convert.ToUInt64(retval);
                }
                else if (DataType == typeof(System.Int64))
                {
                    retval = (decimal)Convert.ToInt64(retval);
                }
                else if (DataType == typeof(System.Single))
                {
                    // Goes through float, so the result keeps only single precision.
                    retval = (decimal)(float)Convert.ToSingle(retval);
                }
                else if (DataType == typeof(System.Double))
                {
                    retval = (decimal)Convert.ToDouble(retval);
                }

                // Decimal keeps its scale, so "3.140" prints as "3.140". The separator is found at
                // index 1, and 5 - 1 - 1 gives 3 places. With no separator, DecimalPlaces keeps
                // the caller's value.
                a = retval.ToString();
                int j = a.IndexOf(",");
                if (j == -1)            // Fall: kein komma enthalten?
                {
                    j = a.IndexOf(".");
                }
                if ((j != -1) && (j < a.Length))
                {
                    DecimalPlaces = a.Length - j - 1;
                }
            }
            catch (System.Exception ex)
            {
                // Callers receive a plain System.Exception carrying only the original message, not
                // the original exception type.
                throw new System.Exception(ex.Message);
            }
            return retval;
        }

        /// <summary>
        /// Reads at most the first two hex digits and stops at the first non-hex character. For
        /// example, "0x1F" gives 1*16+15 = 31, "ABC" gives 0xAB = 171 and "" gives 0. A null
        /// argument throws NullReferenceException.
        /// </summary>
        public static short GetShortValueFromHexString(string strVal)
        {
            System.Text.ASCIIEncoding ASCIIEncoding = new System.Text.ASCIIEncoding();
            string szUi = strVal.ToUpper();
            szUi = szUi.Trim();
            // Removes every "0X", not just a leading one, after the upper-casing so that "0x"
            // matches too.
            szUi = szUi.Replace("0X", "");

            byte[] data7 = ASCIIEncoding.GetBytes(szUi);
            short shVal = 0;
            byte b;
            for (int i = 0, j = 0; (i <= data7.Length - 1) && (j < 2); j++, i++)
            {
                if (((data7[i] >= 0x30) && (data7[i] <= 0x39)))
                {
                    b = (byte)(((data7[i] - 0x30)));
                }
                else if ((data7[i] >= 0x41) && (data7[i] <= 0x46))
                {
                    // 'A' is 0x41, and 0x41 - 0x37 = 10, so 'A' to 'F' map to 10 to 15.
                    b = (byte)(data7[i] - 0x37);
                }
                else
                {
                    break;
                }
                shVal = (short)(shVal * 16 + b);
            }
            return shVal;
        }

        /// <summary>
        /// Inverse of GetShortValueFromHexString for one byte: 31 becomes "0x1F", always two
        /// upper-case digits.
        /// </summary>
        public static string MakeHexStringFromValue(byte b)
        {
            System.Text.StringBuilder s1 = new System.Text.StringBuilder();
            s1.AppendFormat("{0:x2}", b);
            return "0x" + s1.ToString().ToUpper();


        }

    
        /// <summary>
        /// A null argument throws in Trim inside the try and is caught. Null, blank and unparsable
        /// input therefore all return 0, the same as a real "0".
        /// </summary>
        public static double ParseForDouble(string szValue)
        {
            double d;

            try
            {
                if (string.IsNullOrEmpty(szValue.Trim())) return 0;

                var ci = GetCultureAndNumberFormat();
                // Expects a comma as decimal separator, e.g. "12,5" gives 12.5.
                d = double.Parse(szValue.Trim(), ci);
                return d;
            }
            catch
            {
            }
            return 0;
        }



        

        public static float ParseForFloat(string szValue)
        {
            float f;
            try
            {
                // Same contract as ParseForDouble: any failure returns 0.
                if (string.IsNullOrEmpty(szValue.Trim())) return 0;

                var ci = GetCultureAndNumberFormat();
                f = float.Parse(szValue.Trim(), ci);
                return f;
            }
            catch
            {
            }
            return 0;
        }



        public static int ParseForInt(string szValue)
        {
            int I;
            try
            {
                if (string.IsNullOrEmpty(szValue.Trim())) return 0;

                var ci = GetCultureAndNumberFormat();
                // Uses the comma-decimal culture, but int.Parse accepts no fraction, so "1,5"
                // fails and returns 0.
                I = int.Parse(szValue.Trim(), ci);
                return I;
            }
            catch
            {
            }
            return 0;
        }


        /// <summary>
        /// The runtime type of value selects the parser, so callers must pass a boxed double, float
        /// or int. Other types are left unchanged and still return true. A null value fails in
        /// GetType and returns false, as blank or invalid text does.
        /// </summary>
        public static bool ParseForValue(string szValue, ref object value)
        {
            try
            {
                if (string.IsNullOrEmpty(szValue.Trim())) return false;

                var ci = GetCultureAndNumberFormat();

                if (value.GetType() == typeof(double))
                {
                    value = double.Parse(szValue.Trim(), ci);
                }
                else if (value.GetType() == typeof(float))
                {
                    value = float.Parse(szValue.Trim(), ci);
                }
                else if (value.GetType() == typeof(int))
                {
                    value = int.Parse(szValue.Trim(), ci);
                }
                return true;
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Writes double, float and int with a comma decimal and no grouping, e.g. 1234.5 becomes
        /// "1234,5". This matches what ParseForValue reads back. Other types use their own
        /// ToString, and a null value returns null.
        /// </summary>
        public static string ValueToString(object value)
        {
            string szRet = null;
            try
            {
                var ci = GetCultureAndNumberFormat();

                if (value.GetType() == typeof(double))
                {
                    szRet = ((double) value).ToString(ci);
                }
                else if (value.GetType() == typeof(float))
                {
                    szRet = ((float) value).ToString(ci);
                }
                else if (value.GetType() == typeof(int))
                {
                    szRet = ((int) value).ToString(ci);
                }
                else
                {
                    szRet = value.ToString();
                }

                return szRet;
            }
            catch
            {
            }
            return null;
        }



        ///<summary>
        ///  Erstellt ein Culture-Info-Objekt mit Komma als Dezimaltrennzeichen und ohne Gruppentrennzeichen</summary>
        ///<returns>
        ///KulturInfo für besondere Ergebnisdarstellung
        ///</returns> 
        ///
        private static System.Globalization.CultureInfo GetCultureAndNumberFormat()
        {
            // CreateSpecificCulture returns a new writable instance on each call, so the changes
            // below stay local to this object.
            System.Globalization.CultureInfo c = System.Globalization.CultureInfo.CreateSpecificCulture("de-DE");
            c.NumberFormat.NumberDecimalSeparator = ",";
            c.NumberFormat.NumberGroupSeparator = "";
            return c;
        }

    }
}


namespace TordeVel
{
    /// <summary>
    /// Error codes for formula handling. NOERRORNO (1) means success, and the numbering skips from
    /// 12 to 15.
    /// </summary>
    public class FORMELERROR
    {
	    public const ulong NOERRORNO                              =   1;
	    public const ulong ISINERROR                               =   2;
	    public const ulong TWOKOMMAS                                  = 3;
	    public const ulong NOVALIDCHAR                                = 4;
	    public const ulong NOCLOSINGBRACKET                           = 5;
	    public const ulong NEGATIVEVALUE                              = 6;
	    public const ulong NOOPENBRACKET                              = 7;
	    public const ulong DIVISIONBYZERO                             = 8;
	    public const ulong UNEXPECTEDCHAR                             = 9;
	    public const ulong INVALIDRANGE                               = 10;
	    public const ulong OVERFLOW                                   = 11;
	    public const ulong UNKNOWNITEM                               = 12;
	    public const ulong EXCEPTION                                  = 15;
	    public const ulong SYNTAXERROR                               =  16;
    }
}


namespace TordeVel
{
    public class MESSAGE
    {
        public MESSAGE()
        {
        }

        /// <summary>
        /// Shows a modal error box with only an OK button and blocks until the user closes it.
        /// </summary>
        public static void Exception(string exMsg)
        {
            MessageBox.Show(exMsg, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}


namespace TordeVel
{
    /// <summary>
    /// Numeric identifiers for storage back ends. The value 3 is not assigned.
    /// </summary>
    public class DBtypes
    {
        public const int AccessDB = 1;

        public const int SQL2005DB = 2;

        public const int MsdeSqlDB = 4;

        public const int MySqlOdbcDB = 5;

        public const int MySqlDpDB = 6;

        public const int XML = 7;

        public const int CSV = 8;

        public const int EXCEL = 9;

        public const int ORACLE = 10;

        // The names the database code uses (Database.*).
        public const int ACCESSAPPEND = AccessDB;
        /// <summary>
        /// Each APPEND name shares the value of its base kind, so a comparison cannot tell
        /// SQL2005APPEND from SQL2005DB.
        /// </summary>
        public const int SQL2005APPEND = SQL2005DB;
        public const int XMLAPPEND = XML;
        public const int CSVAPPEND = CSV;
        public const int EXCELAPPEND = EXCEL;




    }
}


namespace TordeVel
{
    /// <summary>
    /// Declares no members and only inherits the DBtypes constants.
    /// </summary>
    public class Database : DBtypes
    {
    }
}


namespace TordeVel
{
    /// <summary>
    /// Two states of a file: 0 closed, 1 open for writing.
    /// </summary>
    public class HISFILESTATUS
    {
        public const int Close =0;
        public const int OpenForWriting =1;

    }
}
