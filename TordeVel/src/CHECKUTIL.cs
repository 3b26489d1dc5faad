using System;
using System.Text;
using System.Data;

namespace TordeVel
{
    public class CHECKUTIL
    {
        public CHECKUTIL()
        {
        }

        /// <summary>
        /// Example: "#PID12+1" with a row PID=12 whose Itemname is "/a/b" and separator "." becomes
        /// "#'.a.b'+1". If any PID is unknown, the whole result is the localised error text, not
        /// the expression.
        /// </summary>
        public static string ReplacePIDsByItemID(string szExpr, DataTable dtItem, PELRAVELResources res, CONFIG cnfData, string CultureString)
        {
            // Replace all #PID<number> by #'ItemID', that is tag in MAX4 is identified by its ItemID
	        // given by user as Access name or Hierachie path or NICELAB data path
            string sTempString = szExpr;
            // Inputs shorter than 5 characters cannot contain "#PID" plus a digit, so they are
            // returned unchanged.
            if(szExpr == null || szExpr.Trim().Length < 5 || szExpr.IndexOf("#PID") == -1)
            {
                return szExpr;
            }

            DataRow drItem;

            try
            {
                 string szTempItem = szExpr;
                 int wPos = szExpr.IndexOf("#PID");
                 string szNumber;
                 string szItemId;
                 // If any "#PID?" appears, nothing in the expression is replaced.
                 if(szExpr.IndexOf("#PID?") == -1)
                 {  // only with '#PID1234', not with '#PID?' !!!
                    do
                    {
                        szTempItem = szTempItem.Substring(wPos + 4);
                                    // Read PID-number
                        szNumber = ExtractNumber(szTempItem);
                        if(szNumber != null)
                        {   
                            // found PID:
                            // ==========
	                        string szFind = "PID = " + szNumber;
	                        szTempItem = szTempItem.Substring(szNumber.Length);
                            // The filter is built from digits only, so it is always of the form
                            // "PID = 123".
                            DataRow[] foundRows = dtItem.Select(szFind);
                            if(foundRows.Length > 0)
                            {
                                drItem = foundRows[0];
                                //get ItemID based on record
                                szItemId = GetItemIdFromDataRow(drItem, cnfData);
                                if (szItemId != null)
                                {
                                    szExpr = System.Text.RegularExpressions.Regex.Replace(szExpr, "#PID" + szNumber + "(?!\\d)", ("#'" + szItemId + "'").Replace("$", "$$"));
                                }
                                else
                                {
                                    // no name found: return error message instead
                                    szItemId = res.GetString("DBGINFO_PIDNOTFOUND");
                                    szItemId = szItemId.Replace("%nnnnn%", szNumber);
                                    szItemId = szItemId.Replace("%*****%", sTempString);
                                    return szItemId;
                                }
                            }
                            else
                            {
                                // PID not found:
                                szItemId = res.GetString("DBGINFO_PIDNOTFOUND");
                                szItemId = szItemId.Replace("%nnnnn%", szNumber);
                                szItemId = szItemId.Replace("%*****%", sTempString);
                                return szItemId;
                            }

                            // Look for new '#PID'-string in expression starting from old position:
                            // ---------------------------------------------------------------------
                            wPos = szExpr.IndexOf("#PID");
                            // The search restarts from the rewritten expression. This ends only
                            // because each replaced "#PID" is removed.
                            szTempItem = szExpr;
                        }
                        else
                        {   // No number after '#PID' - again skip '#PID'-string and try from there:
                            // The search starts from the beginning again without changing szExpr.
                            // If a "#PID" is followed by a non-digit, the same position is found
                            // every time.
                            wPos = szExpr.IndexOf("#PID");
                        }
                    } while(wPos != -1);
                }
                return szExpr;
            }
            catch (Exception ex)
            {
                MESSAGE.Exception(ex.Message);
                return sTempString;
            }
        } // ReplacePIDsByItemID

        /// <summary>
        /// Returns null only when the Itemname column is null.
        /// </summary>
        private static string GetItemIdFromDataRow(DataRow dr, CONFIG cnfData)
        {
            // extract Access, Hierachie or NiceLab name:
            // ------------------------------------------
            // Hierachie:
            string szHier = null;
            string szItemName = null;

            szHier = DBUTILS.GetDbValue("", "Hierachie", dr);
            // A hierarchy of "/" is dropped, so "/x" does not become "//x".
            if (szHier != null && szHier.Trim() == "/")
            {
                szHier = null;
            }
        
            // Si*Data:
            szItemName = DBUTILS.GetDbValue("", "Itemname", dr);
            if (szItemName != null)
            {
                szItemName = szItemName.Trim();
                if (szItemName.Length > 1 && szItemName.Substring(0, 1) == "/")
                {
                    return ChangeSeparatorInItemname(szHier + szItemName, cnfData.Separator);
                }
                else if (szItemName.Length > 2 && szItemName.Substring(0, 2) == "./" )
                {
                    // "./x" under hierarchy "/h" becomes "/h/x".
                    return ChangeSeparatorInItemname(szHier + szItemName.Substring(1), cnfData.Separator);
                }
                else
                {
                    return szItemName;
                }
            }
            else
            {
                return null;
            }

        } // GetItemIdFromDataRow

        /// <summary>
        /// Returns the leading digits, or null when the first character is not a digit.
        /// Char.IsNumber also accepts non-ASCII numerals.
        /// </summary>
        private static string ExtractNumber(string szValStr)
        {
            // The value also might be preceded by '#PID?' instead of '#PID' and a number
            string szNumber = null;

            for (int i = 0; i < szValStr.Length; i++)
            {
                if (Char.IsNumber(szValStr, i))
                {
                    szNumber += szValStr.Substring(i, 1);
                }
                else
                {
                    break;
                }
            }

            return szNumber;

        } // ExtractNumber

        private static string ChangeSeparatorInItemname(string szItemName, string szSeparator)
        {
            // Service/OPC-Item names can have different separators: This function changes the separator
            // of  an item name to the one that was defined in MAX4-item configuration file:
            string szTempItemName = szItemName;
            
            // Separator given:
            // ----------------
            if (szSeparator != null)
            {
                // Only / and . allowed:
                if ((szSeparator == "/") || (szSeparator == "."))
                {
                    szTempItemName = szTempItemName.Replace("/", szSeparator);
                }
            }

            return szTempItemName;

        } // ChangeSeparatorInItemname

    } // public class CHECKUTIL
}
