/*
 * Reads typed values out of a DataRow column with a fallback default, formats boxed values as
 * strings, and turns a search term into an SQL comparison clause. The object overload of
 * GetDbValue takes the column's content only when no default is given. It then dispatches on the
 * runtime type to the matching typed overload, which reads and converts the column again. Every
 * typed overload returns its default when the column holds DBNull or when reading or converting
 * throws, logging the exception with its own code. ParseSearchString stands apart from the rest
 * and picks LIKE or = depending on whether any unbracketed *, %, ?, _ or # appears.
 */
using System;
using System.Xml.Serialization;
using System.Reflection;
using System.Security.Permissions;
using Opc;
using Convert = System.Convert;
using Opc.Da;
using System.Data;


namespace TordeVel
{
    /// <summary>
    /// Holds only static helpers; the empty constructor sets up no state.
    /// </summary>
    public class DBUTILS
    {
        public DBUTILS()
        {
        }

        /// <summary>
        /// Returns the column converted to the type of value, boxed, and a null value means the
        /// column's own content is used. Example: value boxed int 0 and a column holding the string
        /// "42" gives boxed int 42, while the same call on a DBNull column gives 0. A non-null
        /// value of a type not listed below is returned unchanged without reading the column. A
        /// null value with a DBNull column returns null.
        /// </summary>
        public static object GetDbValue(object value, string szDbItem, DataRow dr)
        {

            try
            {
                // Only a missing default is filled from the row. A column name not in the table
                // throws here and is logged, leaving value as it was.
                if ((value == null) && (dr[szDbItem].GetType() != typeof(DBNull)))
                    value = dr[szDbItem];
            }
            catch (Exception e)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-UT15) Exception error: " + e.Message, HighResClock.Now);
            }
            // Each boxed value matches exactly one of these types, so the order of tests does not
            // matter. The typed overload rereads the column, so a value just taken from the row
            // comes back equal, except a string, which comes back trimmed.
            if (typeof(sbyte).IsInstanceOfType(value))
            {
                // The sbyte overload takes its default by ref, so the unboxed value goes into a
                // local first.
                sbyte sbValue = (sbyte)value;
                return GetDbValue(ref sbValue, szDbItem, dr);
            }
            if (typeof(byte).IsInstanceOfType(value))
                return GetDbValue((byte)value, szDbItem, dr);
            if (typeof(short).IsInstanceOfType(value))
                return GetDbValue((short)value, szDbItem, dr);
            if (typeof(ushort).IsInstanceOfType(value))
                return GetDbValue((ushort)value, szDbItem, dr);
            if (typeof(int).IsInstanceOfType(value))
                return GetDbValue((int)value, szDbItem, dr);
            if (typeof(uint).IsInstanceOfType(value))
                return GetDbValue((uint)value, szDbItem, dr);
            if (typeof(long).IsInstanceOfType(value))
                return GetDbValue((long)value, szDbItem, dr);
            if (typeof(ulong).IsInstanceOfType(value))
                return GetDbValue((ulong)value, szDbItem, dr);
            if (typeof(float).IsInstanceOfType(value))
                return GetDbValue((float)value, szDbItem, dr);
            if (typeof(double).IsInstanceOfType(value))
                return GetDbValue((double)value, szDbItem, dr);
            if (typeof(decimal).IsInstanceOfType(value))
                return GetDbValue((decimal)value, szDbItem, dr);
            if (typeof(bool).IsInstanceOfType(value))
                return GetDbValue((bool)value, szDbItem, dr);
            if (typeof(string).IsInstanceOfType(value))
                return GetDbValue((string)value, szDbItem, dr);
            if (typeof(DateTime).IsInstanceOfType(value))
                return GetDbValue((DateTime)value, szDbItem, dr);
            // Reached for null or any unlisted type, such as a byte array or Guid, with no
            // conversion.
            return value;
        }

        /// <summary>
        /// Returns the column converted with Convert.ToSByte, or the passed default when the column
        /// is DBNull, missing or not convertible. For example, 200 overflows sbyte's -128..127, is
        /// logged and yields the default. The ref parameter is never written, so the caller's
        /// variable keeps its value.
        /// </summary>
        public static sbyte GetDbValue(ref sbyte value, string szDbItem, DataRow dr)
        {

            try
            {

                if (dr[szDbItem].GetType() != typeof(DBNull))
                    return Convert.ToSByte(dr[szDbItem]);
            }
            catch (Exception e)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-UT1) Exception error: " + e.Message, HighResClock.Now);
            }
            return value;
        }

        /// <summary>
        /// Same pattern for byte: negative numbers or values above 255 make Convert throw
        /// OverflowException, which is logged and yields the default.
        /// </summary>
        public static byte GetDbValue(byte value, string szDbItem, DataRow dr)
        {

            try
            {

                if (dr[szDbItem].GetType() != typeof(DBNull))
                    return Convert.ToByte(dr[szDbItem]);
            }
            catch (Exception e)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-UT2) Exception error: " + e.Message, HighResClock.Now);
            }
            return value;
        }

        public static short GetDbValue(short value, string szDbItem, DataRow dr)
        {

            try
            {

                if (dr[szDbItem].GetType() != typeof(DBNull))
                    return Convert.ToInt16(dr[szDbItem]);
            }
            catch (Exception e)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-UT3) Exception error: " + e.Message, HighResClock.Now);
            }
            return value;
        }

        public static ushort GetDbValue(ushort value, string szDbItem, DataRow dr)
        {

            try
            {

                if (dr[szDbItem].GetType() != typeof(DBNull))
                    return Convert.ToUInt16(dr[szDbItem]);
            }
            catch (Exception e)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-UT4) Exception error: " + e.Message, HighResClock.Now);
            }
            return value;
        }

        /// <summary>
        /// Convert.ToInt32 rounds fractional numbers to the nearest even integer, so a column value
        /// of 2.5 yields 2 and 3.5 yields 4 rather than falling back to the default.
        /// </summary>
        public static int GetDbValue(int value, string szDbItem, DataRow dr)
        {

            try
            {

                if (dr[szDbItem].GetType() != typeof(DBNull))
                    return Convert.ToInt32(dr[szDbItem]);
            }
            catch (Exception e)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-UT5) Exception error: " + e.Message, HighResClock.Now);
            }
            return value;
        }

        /// <summary>
        /// A negative column value overflows uint and falls back to the default after logging.
        /// </summary>
        public static uint GetDbValue(uint value, string szDbItem, DataRow dr)
        {

            try
            {

                if (dr[szDbItem].GetType() != typeof(DBNull))
                    return Convert.ToUInt32(dr[szDbItem]);
            }
            catch (Exception e)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-UT6) Exception error: " + e.Message, HighResClock.Now);
            }
            return value;
        }

        public static long GetDbValue(long value, string szDbItem, DataRow dr)
        {

            try
            {

                if (dr[szDbItem].GetType() != typeof(DBNull))
                    return Convert.ToInt64(dr[szDbItem]);
            }
            catch (Exception e)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-UT7) Exception error: " + e.Message, HighResClock.Now);
            }
            return value;
        }

        public static ulong GetDbValue(ulong value, string szDbItem, DataRow dr)
        {

            try
            {

                if (dr[szDbItem].GetType() != typeof(DBNull))
                    return Convert.ToUInt64(dr[szDbItem]);
            }
            catch (Exception e)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-UT8) Exception error: " + e.Message, HighResClock.Now);
            }
            return value;
        }

        /// <summary>
        /// A double column is narrowed to single precision without error, so digits beyond about
        /// seven significant figures are lost.
        /// </summary>
        public static float GetDbValue(float value, string szDbItem, DataRow dr)
        {

            try
            {

                if (dr[szDbItem].GetType() != typeof(DBNull))
                    return Convert.ToSingle(dr[szDbItem]);
            }
            catch (Exception e)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-UT9) Exception error: " + e.Message, HighResClock.Now);
            }
            return value;
        }

        public static double GetDbValue(double value, string szDbItem, DataRow dr)
        {

            try
            {

                if (dr[szDbItem].GetType() != typeof(DBNull))
                    return Convert.ToDouble(dr[szDbItem]);
            }
            catch (Exception e)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-UT10) Exception error: " + e.Message, HighResClock.Now);
            }
            return value;
        }

        public static decimal GetDbValue(decimal value, string szDbItem, DataRow dr)
        {

            try
            {

                if (dr[szDbItem].GetType() != typeof(DBNull))
                    return Convert.ToDecimal(dr[szDbItem]);
            }
            catch (Exception e)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-UT11) Exception error: " + e.Message, HighResClock.Now);
            }
            return value;
        }

        /// <summary>
        /// Convert.ToBoolean treats any nonzero number as true and accepts only the text "True" or
        /// "False", in any case and with surrounding spaces. Other text such as "1" or "yes"
        /// throws, is logged and yields the default.
        /// </summary>
        public static bool GetDbValue(bool value, string szDbItem, DataRow dr)
        {

            try
            {

                if (dr[szDbItem].GetType() != typeof(DBNull))
                    return Convert.ToBoolean(dr[szDbItem]);
            }
            catch (Exception e)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-UT12) Exception error: " + e.Message, HighResClock.Now);
            }
            return value;
        }

        /// <summary>
        /// Unlike the other overloads, the column's text is trimmed at both ends, so "  abc " comes
        /// back as "abc". The default itself is returned untrimmed.
        /// </summary>
        public static string GetDbValue(string value, string szDbItem, DataRow dr)
        {

            try
            {
                string szVal = "";
                if (dr[szDbItem].GetType() != typeof(DBNull))
                {
                    szVal = Convert.ToString(dr[szDbItem]);
                    return szVal.Trim();
                }
            }
            catch (Exception e)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-UT13) Exception error: " + e.Message, HighResClock.Now);
            }
            return value;
        }

        /// <summary>
        /// Text is parsed with the current culture, so the same string can convert or fail
        /// depending on the machine's regional settings. A failure returns the default.
        /// </summary>
        public static DateTime GetDbValue(DateTime value, string szDbItem, DataRow dr)
        {

            try
            {

                if (dr[szDbItem].GetType() != typeof(DBNull))
                    return Convert.ToDateTime(dr[szDbItem]);
            }
            catch (Exception e)
            {
                DebugInfo.AddMessageToLogFile(1, "(NI-UT14) Exception error: " + e.Message, HighResClock.Now);
            }
            return value;
        }

        /// <summary>
        /// Formats numeric and DateTime values with szFormat, while bool and string ignore the
        /// format. Null or any other type yields an empty string, since IsInstanceOfType is false
        /// for null. An invalid format string throws FormatException, which is not caught here.
        /// Example: boxed 3.14159 with "F2" gives "3.14" under a culture that uses a period as
        /// decimal separator.
        /// </summary>
        public static string GetValueStringFromObject(object value, string szFormat)
        {
            if (typeof(sbyte).IsInstanceOfType(value))
                return ((sbyte)value).ToString(szFormat);
            if (typeof(byte).IsInstanceOfType(value))
                return ((byte)value).ToString(szFormat);
            if (typeof(short).IsInstanceOfType(value))
                return ((short)value).ToString(szFormat);
            if (typeof(ushort).IsInstanceOfType(value))
                return ((ushort)value).ToString(szFormat);
            if (typeof(int).IsInstanceOfType(value))
                return ((int)value).ToString(szFormat);
            if (typeof(uint).IsInstanceOfType(value))
                return ((uint)value).ToString(szFormat);
            if (typeof(long).IsInstanceOfType(value))
                return ((long)value).ToString(szFormat);
            if (typeof(ulong).IsInstanceOfType(value))
                return ((ulong)value).ToString(szFormat);
            if (typeof(float).IsInstanceOfType(value))
                return ((float)value).ToString(szFormat);
            if (typeof(double).IsInstanceOfType(value))
                return ((double)value).ToString(szFormat);
            if (typeof(decimal).IsInstanceOfType(value))
                return ((decimal)value).ToString(szFormat);
            if (typeof(bool).IsInstanceOfType(value))
                return ((bool)value).ToString();
            if (typeof(string).IsInstanceOfType(value))
                return ((string)value).ToString();
            if (typeof(DateTime).IsInstanceOfType(value))
                return ((DateTime)value).ToString(szFormat);
            return "";
        }

        /// <summary>
        /// Returns " LIKE '...'" when any of *, %, ?, _ or # appears outside its bracketed form
        /// [x], otherwise " = '...'". In both forms single quotes are doubled and the term is
        /// otherwise kept as given, brackets included. A null term throws at the first IndexOf.
        /// </summary>
        public static string ParseSearchString(string szSearch)
        {
            Boolean bMatchAll = false;
            Boolean bMatchSingle = false;
            Boolean bMatchSpecial = false;
            Boolean bMatchPercent = false;
            Boolean bMatchUnderscore = false;
            int iIndex = -1;
            int iLbrktIndex = -1;
            string szUnflaggedSearch = szSearch;

            // Each of the five characters is checked by the same steps. An occurrence counts
            // unless it sits right after the "[" of the first remaining "[x]", that is at
            // iLbrktIndex + 1.
            iIndex = szSearch.IndexOf("*");
            iLbrktIndex = szSearch.IndexOf("[*]");
            // Example "a[*]b*": the first * is at 2 and [*] at 1, so 2 == 1 + 1 and that star is
            // bracketed. The loop then cuts after it to "]b*", finds * at 2 with no [*], and sets
            // the flag.
            if ((iIndex != -1 && iLbrktIndex == -1) || (iIndex != -1 && iLbrktIndex != -1 && iIndex != iLbrktIndex + 1))
                bMatchAll = true;
            else if (iIndex != -1 && iLbrktIndex != -1)
            {
                // Drops everything up to and including the bracketed occurrence and searches
                // again, with indices now relative to the shortened string. The loop ends without
                // setting the flag when no occurrence is left, as for "a[*]b" or "[*][*]".
                while (iIndex != -1)
                {
                    szUnflaggedSearch = szUnflaggedSearch.Substring(iIndex + 1);
                    iIndex = szUnflaggedSearch.IndexOf("*");
                    iLbrktIndex = szUnflaggedSearch.IndexOf("[*]");
                    if ((iIndex != -1 && iLbrktIndex == -1) || (iIndex != -1 && iLbrktIndex != -1 && iIndex != iLbrktIndex + 1))
                    {
                        bMatchAll = true;
                        break;
                    }
                }
            }
            // The working copy must be reset because the loop above consumed it, and each
            // character's scan has to start from the full term.
            szUnflaggedSearch = szSearch;

            iIndex = szSearch.IndexOf("%");
            iLbrktIndex = szSearch.IndexOf("[%]");
            if ((iIndex != -1 && iLbrktIndex == -1) || (iIndex != -1 && iLbrktIndex != -1 && iIndex != iLbrktIndex + 1))
                bMatchPercent = true;
            else if (iIndex != -1 && iLbrktIndex != -1)
            {
                while (iIndex != -1)
                {
                    szUnflaggedSearch = szUnflaggedSearch.Substring(iIndex + 1);
                    iIndex = szUnflaggedSearch.IndexOf("%");
                    iLbrktIndex = szUnflaggedSearch.IndexOf("[%]");
                    if ((iIndex != -1 && iLbrktIndex == -1) || (iIndex != -1 && iLbrktIndex != -1 && iIndex != iLbrktIndex + 1))
                    {
                        bMatchPercent = true;
                        break;
                    }
                }
            }
            szUnflaggedSearch = szSearch;

            iIndex = szSearch.IndexOf("?");
            iLbrktIndex = szSearch.IndexOf("[?]");
            if ((iIndex != -1 && iLbrktIndex == -1) || (iIndex != -1 && iLbrktIndex != -1 && iIndex != iLbrktIndex + 1))
                bMatchSingle = true;
            else if (iIndex != -1 && iLbrktIndex != -1)
            {
                while (iIndex != -1)
                {
                    szUnflaggedSearch = szUnflaggedSearch.Substring(iIndex + 1);
                    iIndex = szUnflaggedSearch.IndexOf("?");
                    iLbrktIndex = szUnflaggedSearch.IndexOf("[?]");
                    if ((iIndex != -1 && iLbrktIndex == -1) || (iIndex != -1 && iLbrktIndex != -1 && iIndex != iLbrktIndex + 1))
                    {
                        bMatchSingle = true;
                        break;
                    }
                }
            }
            szUnflaggedSearch = szSearch;

            iIndex = szSearch.IndexOf("_");
            iLbrktIndex = szSearch.IndexOf("[_]");
            if ((iIndex != -1 && iLbrktIndex == -1) || (iIndex != -1 && iLbrktIndex != -1 && iIndex != iLbrktIndex + 1))
                bMatchUnderscore = true;
            else if (iIndex != -1 && iLbrktIndex != -1)
            {
                while (iIndex != -1)
                {
                    szUnflaggedSearch = szUnflaggedSearch.Substring(iIndex + 1);
                    iIndex = szUnflaggedSearch.IndexOf("_");
                    iLbrktIndex = szUnflaggedSearch.IndexOf("[_]");
                    if ((iIndex != -1 && iLbrktIndex == -1) || (iIndex != -1 && iLbrktIndex != -1 && iIndex != iLbrktIndex + 1))
                    {
                        bMatchUnderscore = true;
                        break;
                    }
                }
            }
            szUnflaggedSearch = szSearch;

            iIndex = szSearch.IndexOf("#");
            iLbrktIndex = szSearch.IndexOf("[#]");
            if ((iIndex != -1 && iLbrktIndex == -1) || (iIndex != -1 && iLbrktIndex != -1 && iIndex != iLbrktIndex + 1))
                bMatchSpecial = true;
            else if (iIndex != -1 && iLbrktIndex != -1)
            {
                while (iIndex != -1)
                {
                    szUnflaggedSearch = szUnflaggedSearch.Substring(iIndex + 1);
                    iIndex = szUnflaggedSearch.IndexOf("#");
                    iLbrktIndex = szUnflaggedSearch.IndexOf("[#]");
                    if ((iIndex != -1 && iLbrktIndex == -1) || (iIndex != -1 && iLbrktIndex != -1 && iIndex != iLbrktIndex + 1))
                    {
                        bMatchSpecial = true;
                        break;
                    }
                }
            }
            // Example: "O'Br*" becomes " LIKE 'O''Br*'" and "Smith" becomes " = 'Smith'". Both
            // forms begin with a space before the operator.
            if (bMatchAll || bMatchSingle || bMatchSpecial || bMatchPercent || bMatchUnderscore)
            {
                szSearch = " LIKE '" + szSearch.Replace("'", "''") + "'";
            }
            else
            {
                szSearch = " = '" + szSearch.Replace("'", "''") + "'";
            }

            return szSearch;
        }
    }
}
