using System;
using System.Runtime.InteropServices;
using Opc;
using Opc.Da;

namespace SytaLin
{
    [ComVisible(false)]
    public class PELRAVELFunction
    {
        Cache m_cache;

        public PELRAVELFunction(Cache cache)
        {
            m_cache = cache;
        }

        /// <summary>
        /// Erkennt über eine ganze Liste möglicher Argumente, und gibt die Liste über  PelravelFunc zurück. Bei Fehler 
        /// wird NULL übergeben 
        /// 0d-no PELRAVEL function, 1d-WriteValue, 2d-WriteDifferentValue, 3d-WriteValueToItemOnCondition, 4d-DynamicLimits1, 5d-DynamicLimits2,
        /// 6d-Goodof2
        /// </summary>
        /// <note> negative numbers are not supported </note>
        /// <param name="szExpr">String, der zu prüfen ist</param>
        /// <param name="PelravelFunc">Argumente der PELRAVEL-Funktion</param>
        /// <returns>0d-no PELRAVEL function, 1d-WriteValue, 2d-WriteDifferentValue, 3d-WriteValueToItemOnCondition, 4d-DynamicLimits1, 5d-DynamicLimits2,
        /// 6d-Goodof2</returns>
        public ushort ParseExpression(string szExpr, ref object PelravelFunc)
        {
            // Matching is by prefix, in the order of this array. The first entry that the
            // expression starts with wins, and it is cut off before the parameters are parsed, so
            // WriteValueOnCondition comes before WriteValue, the name that prefixes it.
            string[] szFunctionArray = new string[]{ "WriteValueOnCondition", "WriteDifferentValue", "WriteValue", "DynamicLimits1", "DynamicLimits2", "1Of2"};
            string szRes;

            // Cleared first so that every path returning 0 leaves PelravelFunc null. A parser that
            // fails assigns null again through the condition below.
            PelravelFunc = null;

            // szExpr now holds only the text after the function name, e.g. "#'a';true;false)" for
            // "WriteValue#'a';true;false)".
            szRes = GetFunctionOrOperand(ref szExpr, szFunctionArray);

            if (szRes != null)
            {
                switch (szRes)
                {
                    case "WriteValue":
                        // A recognised name whose parameters fail to parse falls through the break
                        // and returns 0, the same as an unknown name.
                        if ((PelravelFunc = GetWriteValueToItemParam(szExpr)) != null)
                            return 1;

                    break;

                    case "WriteDifferentValue":
                        if ((PelravelFunc = GetWriteValueToItemParam(szExpr)) != null)
                            return 2;

                    break;

                    case "WriteValueOnCondition":
                        if ((PelravelFunc = GetWriteValueToItemOnConditionParam(szExpr)) != null)
                            return 3;

                    break;

                    case "DynamicLimits1":
                        if ((PelravelFunc = GetDynamicLimitsParam(szExpr, 0)) != null)
                            return 4;

                    break;

                    case "DynamicLimits2":
                        if ((PelravelFunc = GetDynamicLimitsParam(szExpr, 1)) != null)
                            return 5;

                    break;

                    case "1Of2":
                        if ((PelravelFunc = GetGoodOf2Param(szExpr)) != null)
                            return 6;

                    break;
                }
            }

            return 0;
        }


        /// <summary>
        /// Führt die "WriteValueToItem" Funktion auf den Server aus
        /// </summary>
        /// <param name="writeValue">Immer definierte Variable. Übergabe mit Pointer nicht nötig da evtl. Reallokierung der
        /// Daten innerhalb der geschachtelten Funktion gar nicht in die äussere Funktion zurückgegeben wird</param>
        /// <returns>true im Erfolgsfall</returns>
        public bool WriteValue(WRITEVALUESTRUCT writeValue, ref ItemValue itemValue)
        {
            return false;
        }


        /// <summary>
        /// Extrahiert die Paramter für "DynamicLimits" (Dialog: Grenzen dynamisch)
        /// </summary>
        /// <param name="szExpr">Zeiger auf den Parameterstring</param>
        /// <param name="mode">1-HiLo oder 2-HiHiLoLo</param>
        /// <returns>Daten als Struct DYNAMICLIMITSTRUCT oder NULL bei Fehler </returns>
        private object GetDynamicLimitsParam(string szExpr, int mode)
        {
            DYNAMICLIMITSTRUCT DynamicLimits = new DYNAMICLIMITSTRUCT();
            int nRBracket;
            string szExprParams;
            string[] szParameters;

            try
            {
                // Mode is 0-based here: 0 gives Hi/Lo and 1 gives HiHi/Hi/Lo/LoLo. Any other value
                // returns null.
                if (String.IsNullOrEmpty(szExpr) || (mode < 0) || (mode > 1))
                    return null;

                if ((nRBracket = szExpr.IndexOf("(")) == -1)
                    return null;
                // Everything from the first "(" onward is kept, and anything before it is dropped.
                szExprParams = szExpr.Substring(nRBracket);

                //nun Klammern entfernen
                szExprParams = szExprParams.Replace("(", "");
                // Every bracket is removed, including those inside a formula. For example,
                // "((a+1)*2;b)" becomes "a+1*2;b", which splits into "a+1*2" and "b".
                szExprParams = szExprParams.Replace(")", "");

                //nun die verbliebenen Strings nach ';' trennen
                szParameters = szExprParams.Split(';');
                // Split never returns null, and fewer than two parts means there was no ';'. The
                // exact count is checked per mode below.
                if ((szParameters == null) || (szParameters.Length < 2))
                    return null;

                if (mode == 0)
                {
                    // A formula containing ';' adds parts, so it fails the exact count.
                    if (szParameters.Length != 2)
                        return null;

                    DynamicLimits.FormularHi = szParameters[0];
                    DynamicLimits.FormularLo = szParameters[1];

                    return DynamicLimits;
                }
                else if (mode == 1)
                {
                    if (szParameters.Length != 4)
                        return null;

                    DynamicLimits.FormularHiHi = szParameters[0];
                    DynamicLimits.FormularHi = szParameters[1];
                    DynamicLimits.FormularLo = szParameters[2];
                    DynamicLimits.FormularLoLo = szParameters[3];

                    return DynamicLimits;
                }
            }
            catch
            {
            }

            // Any exception thrown above is caught and also ends in null.
            return null;

        }


        /// <summary>
        /// Extrahiert die Paramter für "WriteValueToItem" (Dialog: Daten am PLC schreiben)
        /// </summary>
        /// <param name="szExpr">Zeiger auf den Parameterstring</param>
        /// <returns>Daten als Struct WRITEVALUESTRUCT oder NULL bei Fehler </returns>
        private object GetWriteValueToItemParam(string szExpr)
        {
            //Syntax: #WriteValue(#'b_PCS7_TYP'';FALSCH)   -   Anzahl Zeichen  5 + ItemName + 4 + 6
            WRITEVALUESTRUCT WriteValue = new WRITEVALUESTRUCT();

            string[] szBracketArray1 = new string[] { "(", "" };
            string[] szBracketArray2 = new string[] { ")", "" };
            string szRBracket = ")";
            
            string szItemNStart = "#'";
            string szItemNEnd = "'";
            string szSemicolon = ";";

            // The expression must start directly with "(". Leading whitespace makes this return
            // null.
            if (GetFunctionOrOperand(ref szExpr, szBracketArray1) == null)
                return null;

            //Zeichenkette bis zum "#Itemname-Anfangszeichen" 
            int nItemNStart = szExpr.IndexOf(szItemNStart);
            if (nItemNStart == -1)
                return null;
            // The item name is quoted as #'name'. Text between "(" and "#'" is skipped.
            szExpr = szExpr.Substring(nItemNStart + szItemNStart.Length);

            //Zeichenkette bis zum "Itemname-Endezeichen" 
            int nItemNEnd = szExpr.IndexOf(szItemNEnd);
            if (nItemNEnd == -1)
                return null;

            //Itemname ausschneiden
            WriteValue.szItemName = szExpr.Substring(0, nItemNEnd);
            // The rest now starts right after the closing quote of the item name.
            szExpr = szExpr.Substring(nItemNEnd + szItemNEnd.Length);

            //Semikolon bis zum 1. Operand suchen
            int nPosition = szExpr.IndexOf(szSemicolon);

            //kein Timestamp und kein Quality angegeben
            if (nPosition == -1)
            {
                // When there is no ';' after the name, both flags stay false. Only a ')' somewhere
                // after the name is required.
                WriteValue.bWithTimestamp = false;
                WriteValue.bWithQuality = false;

                //RBracket
                if ((nPosition = szExpr.IndexOf(szRBracket)) == -1)
                    return null;

                return WriteValue;
            }

            // The ';' and anything before it are dropped, so the first flag is read directly after
            // the separator.
            szExpr = szExpr.Substring(nPosition + 1);

            //1. Operand mit Semikolon holen
            WriteValue.bWithTimestamp = CheckForBooleanOperand(ref szExpr);
            if(szExpr.Substring(0, 1) == szSemicolon)
                szExpr = szExpr.Substring(1);

            //2. Operand mit Semikolon holen
            WriteValue.bWithQuality = CheckForBooleanOperand(ref szExpr);

            //RBracket
            if (GetFunctionOrOperand(ref szExpr, szBracketArray2) == null)
                return null;
            return WriteValue;
        }


        /// <summary>
        /// Extrahiert die Paramter für "WriteValueToItemOnCondition" (Dialog: Daten am PLC schreiben, wenn)
        /// </summary>
        /// <param name="szExpr">Zeiger auf den Parameterstring</param>
        /// <returns>Daten als Struct WRITEVALUEONCONDITION oder NULL bei Fehler </returns>
        private object GetWriteValueToItemOnConditionParam(string szExpr)
        {
            //Syntax: #WriteValueOnCondition(#'b_istwert';if=istwert > 0,;WAHR;FALSCH)   -   Anzahl Zeichen 5 + ItemName + 1 + 1 + CFormular + 12+6
            WRITEVALUESTRUCT WriteValue = new WRITEVALUESTRUCT();
             
            // This function expects "(#" directly with no quote, so the item name runs from there
            // up to the first ';'.
            string[] szBracketArray1 = new string[] { "(#", "" };
            string[] szBracketArray2 = new string[] { ")", "" };
            string szRBracket = ")";
            string szSemicolon = ";";


            if (GetFunctionOrOperand(ref szExpr, szBracketArray1) == null)
                return null;

            //Zeichenkette bis zum ';' suchen => Itemname
            int nPosition = szExpr.IndexOf(szSemicolon);
            if (nPosition == -1)
                return null;

            // For "(#b_istwert;if=...;WAHR;FALSCH)" the item name is "b_istwert".
            WriteValue.szItemName = szExpr.Substring(0, nPosition);
            szExpr = szExpr.Substring(nPosition + 1);

            //Zeichenkette bis zum ';' suchen 
            nPosition = szExpr.IndexOf(szSemicolon);
            if (nPosition == -1)
            {
                WriteValue.bWithTimestamp = false;
                WriteValue.bWithQuality = false;

                //RBracket
                if ((nPosition = szExpr.IndexOf(szRBracket)) == -1)
                    return null;

                //Bedingungsformel
                WriteValue.szConditionFormular = szExpr.Substring(0, nPosition);

                return WriteValue;
            }

            //Bedingungsformel
            WriteValue.szConditionFormular = szExpr.Substring(0, nPosition);

            szExpr = szExpr.Substring(nPosition + 1);

            //1. Operand mit ';' holen (wahr-falsch)
            WriteValue.bWithTimestamp = CheckForBooleanOperand(ref szExpr);
            if(szExpr.Substring(0, 1) == szSemicolon)
                szExpr = szExpr.Substring(1);

            //2. Operand mit ';' holen (wahr-falsch)
            WriteValue.bWithQuality = CheckForBooleanOperand(ref szExpr);

            //RBracket
            if (GetFunctionOrOperand(ref szExpr, szBracketArray2) == null)
                return null;
            
            // Only the ")" at the start of what remains is checked before returning.
            return WriteValue;
        }



        /// <summary>
        /// Ermittelt die in einem Array mit einer Szene definierte Funktion oder den Operanden.
        /// </summary>
        /// <param name="szExpr">String, Übergabe mit Reference, da der erkannte Operand oder Funktion
        /// aus dem String ausgeschnitten wird.Name der Referenzvariablen ist irreführend!!</param>
        /// <param name="szCompArray">Array mit zu vergleichenden Artumentszene</param>
        /// <returns>Erkannter Operand oder Funktion</returns>
        private string GetFunctionOrOperand(ref string szExpr, string[] szCompArray)
        {
            foreach (string szComp in szCompArray)
            {
                // Empty entries, such as the "" in the bracket arrays, are skipped because of the
                // length check, so they never match. A string shorter than a candidate cannot
                // match it, and Substring cannot throw here.
                if (szExpr.Length >= szComp.Length && szComp.Length > 0)
                {
                    string szChecked = szExpr.Substring(0, szComp.Length);
                    // CompareTo uses the current culture's comparison and is case-sensitive, so
                    // "True" does not match "true".
                    if (szChecked.CompareTo(szComp) == 0)
                    {
                        // Only on a match is the matched prefix removed from the caller's string.
                        // With no match, szExpr is returned unchanged along with null.
                        szExpr = szExpr.Substring(szComp.Length);
                        return szComp;
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Extrahiert die Paramter für GoodOf2 notwendigen Paramter
        /// </summary>
        /// <param name="szExpr">Zeiger auf den Parameterstring</param>
        /// <returns>Daten als Struct GoodOf2ValeusStruct oder NULL bei Fehler </returns>
        private object GetGoodOf2Param(string szExpr)
        {
            //Syntax: 1Of2(#'item1';#'item2';Mode
            GOODOF2VALUESSTRUCT item = new GOODOF2VALUESSTRUCT();

            // Expected form: "(#'item1';#'item2';mode)", where ";mode" may be omitted.
            string[] szBracketArray1 = new string[] { "(", "" };
            string[] szBracketArray2 = new string[] { ")", "" };

            string szItemNStart = "#'";
            string szItemNEnd = "'";
            string szSemicolon = ";";

            if (GetFunctionOrOperand(ref szExpr, szBracketArray1) == null)
                return null;

            //Zeichenkette bis zum "#Itemname-Anfangszeichen" 
            int nItemNStart = szExpr.IndexOf(szItemNStart);
            if (nItemNStart == -1)
                return null;
            szExpr = szExpr.Substring(nItemNStart + szItemNStart.Length);

            //Zeichenkette bis zum "Itemname-Endezeichen" 
            int nItemNEnd = szExpr.IndexOf(szItemNEnd);
            if (nItemNEnd == -1)
                return null;

            //Itemname ausschneiden
            item.szItemName1 = szExpr.Substring(0, nItemNEnd);
            szExpr = szExpr.Substring(nItemNEnd + szItemNEnd.Length);

            //Semikolon bis zum 1. Operand suchen
            int nPosition = szExpr.IndexOf(szSemicolon);
            // Without a ';' after the first item, the result is null. Both item names are always
            // required.
            if (nPosition != -1)
            {

                //Zeichenkette bis zum "#Itemname-Anfangszeichen" 
                nItemNStart = szExpr.IndexOf(szItemNStart);
                if (nItemNStart == -1)
                    return null;
            
                szExpr = szExpr.Substring(nItemNStart + szItemNStart.Length);

                //Zeichenkette bis zum "Itemname-Endezeichen" 
                nItemNEnd = szExpr.IndexOf(szItemNEnd);
                if (nItemNEnd == -1)
                    return null;

                //Itemname ausschneiden
                item.szItemName2 = szExpr.Substring(0, nItemNEnd);
                szExpr = szExpr.Substring(nItemNEnd + szItemNEnd.Length);

                //Semikolon oder RBracket bis zum Ende des Modus-Parameters suchen
                nPosition = szExpr.IndexOf(szSemicolon);
                if (nPosition == -1)
                {
                    // If there is no third parameter, the mode defaults to 0, and the next text
                    // must start with ")".
                    item.nMode = 0;


                    if (GetFunctionOrOperand(ref szExpr, szBracketArray2) == null)
                        return null;

                    return item;
                }

                //Semikolon ausschneiden
                szExpr = szExpr.Substring(nPosition + szSemicolon.Length);

                //Modus auslesen
                item.nMode = ExtractNumber(szExpr);
                if (item.nMode == -1)
                    return null;

                //Platz des gewandelten Modus ausschneiden
                szExpr = szExpr.Substring(item.nMode.ToString("0").Length);
                
                if (GetFunctionOrOperand(ref szExpr, szBracketArray2) == null)
                    return null;

                return item;
            }
            return null;
        }

        /// <summary>
        /// Prüft, ob ein String mit booleschen Operanden beginnt und wertet diesen aus.
        /// </summary>
        /// <param name="szExpr">Zeichenkette zur Auswertung</param>
        /// <returns>true für wahr oder false für falsch</returns>
        private bool CheckForBooleanOperand(ref string szExpr)
        {
            // Order matters only where one entry is a prefix of another, and none is here.
            // Matching is case-sensitive, so "WAHR" and "FALSCH" are not recognised.
            string[] szTrueFalseArray = new string[] { "false", "true", "wahr", "falsch", ";" };

            string szRes = GetFunctionOrOperand(ref szExpr, szTrueFalseArray);

            switch (szRes)
            {
                case "false":
                case "falsch":
                case ";":
                    return false;       //im Zweifel immer falsch

                case "wahr":
                case "true":
                    return true;
            }
            // This is reached when nothing matched. The string is left unchanged and the result is
            // false.
            return false;

        }

        /// <summary>
        /// Wandelt ohne ein String eventuell vorhandene Ziffern in eine Zahl und gibt diese als Rückgabewert zurück.
        /// </summary>
        /// <param name="szValStr">String mit enthaltener Ziffer</param>
        /// <returns>Extrahierte und umgewandelte Ziffer . -1, wenn keine oder ungültige Ziffern enthalten </returns>
        private int ExtractNumber(string szValStr)
        {
            string szDigits = null;
            int nValue = -1;

            // Only the leading run of digits is read, and it stops at the first non-digit. For
            // example, "12)" gives 12. IsNumber also accepts non-ASCII numeric characters, which
            // Convert.ToInt32 may reject with an exception.
            for (int i = 0; i < szValStr.Length && System.Char.IsNumber(szValStr, i); i++)
                szDigits += szValStr.Substring(i, 1);

            if (szDigits != null && szDigits.Trim().Length > 0)
                nValue = System.Convert.ToInt32(szDigits, 10);

            return nValue;
        }

    }
}
