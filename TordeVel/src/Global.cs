/*
 * Logs OPC DA property-read failures for subscribed items and builds SQL SELECT text for a table
 * keyed by DateAndTime and dwNanoSec. CheckProperties pairs each property list with the
 * subscription item at the same index and writes each failure to the message file. Both
 * MakeSqlStringForDateTime overloads use the same switch: format 2 selects SQL Server syntax, and
 * every other value selects Access. The single-item overload splits its timestamp into whole
 * seconds plus a sub-second remainder.
 */
#region Using Directives


using System;

using TordeVel;

using Opc;
using Opc.Da;


#endregion


namespace TordeVel
{
    public class Global
    {
        public Global()
        {

        }

        public static void CheckProperties(ItemPropertyCollection[] propertyLists, Subscription subscription)
        {
            if (propertyLists == null || propertyLists.Length < 1) return;

            if (subscription == null || subscription.Items == null || subscription.Items.Length < 1) return;

            // Stops at the shorter array, so lists and items are matched purely by position.
            for (int i = 0; i < propertyLists.Length && i < subscription.Items.Length; i++)
            {
                string itemID = subscription.Items[i].ItemName;

                // A failed list result is logged, but its individual properties are still examined
                // below.
                if (!(propertyLists[i].ResultID).Succeeded())
                {
                    DebugInfo.AddMessageToMessageFile( 1, itemID + " : GetProperties: " + OPCUTILS.GetErrorText(propertyLists[i].ResultID, subscription));
                }

                for (int j = 0; j < propertyLists[i].Count; j++)
                {
                    if (propertyLists[i][j].ResultID != ResultID.S_OK)
                    {
                        DebugInfo.AddMessageToMessageFile( 1, itemID + " : Property" + j + ": " + OPCUTILS.GetErrorText(propertyLists[i][j].ResultID, subscription));
                    }
                }
            }
        }


        public static string MakeSqlStringForDateTime(DateTime dtStart, DateTime dtEnd, int nDbFormat, string szTable)
        {
            string s = null;

            // Access needs #-delimited month-first dates, while SQL Server gets quoted day-first
            // dates with SET DATEFORMAT dmy so the server reads them in that order.
            if (nDbFormat != 2) // MS Access
            {
                s = "SELECT * FROM " + szTable + " WHERE DateAndTime >= #" + dtStart.ToString("M-d-yy H:m:s") + "# AND DateAndTime <= #" + dtEnd.ToString("M-d-yy H:m:s") + "# ORDER BY DateAndTime,dwNanoSec";
            }
            else // MS SQLServer
            {
                s = "SET DATEFORMAT dmy SELECT * FROM " + szTable + " WHERE DateAndTime >= '" + dtStart.ToString("d-M-yyyy H:m:s") + "' AND DateAndTime <= '" + dtEnd.ToString("d-M-yyyy H:m:s") + "' ORDER BY DateAndTime,dwNanoSec";
            }

            return s;
        }


        public static string MakeSqlStringForDateTime(DateTime dtStart, string ItemID, int nDbFormat, string szTable)
        {
            string s = null;
   
           // The date strings drop fractions of a second, so the remainder is matched separately
           // through dwNanoSec.
           DateTime dt_Seconds = new DateTime(dtStart.Year, dtStart.Month, dtStart.Day, dtStart.Hour, dtStart.Minute, dtStart.Second, 0);
            TimeSpan span = dtStart.Subtract(dt_Seconds);
            // Stores the remainder in 100-ns ticks, e.g. 12:00:05.25 gives 2,500,000; it is always
            // below 10,000,000, so keeping the low 32 bits loses nothing.
            uint dwNanoSec = (uint)(span.Ticks & 0xFFFFFFFF);

            string itemLiteral = EscapeSqlLiteral(ItemID);
                
            if (nDbFormat != 2) // MS Access
            {
                s = "SELECT * FROM " + szTable + " WHERE DateAndTime = #" + dtStart.ToString("M-d-yy H:m:s") + "# AND dwNanoSec = " + dwNanoSec.ToString("0") + " AND Itemname = '" + itemLiteral + "' ORDER BY DateAndTime";
            }
            else // MS SQLServer
            {
                s = "SET DATEFORMAT dmy SELECT * FROM " + szTable + " WHERE DateAndTime = '" + dtStart.ToString("d-M-yyyy H:m:s") + "' AND dwNanoSec = " + dwNanoSec.ToString("0") + " AND Itemname = '" + itemLiteral + "' ORDER BY DateAndTime";
            }

            return s;
        }

        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' literal; null is returned
        /// unchanged.
        /// </summary>
        private static string EscapeSqlLiteral(string value)
        {
            if (value == null) return null;

            return value.Replace("'", "''");
        }

    }
}
