/*
 * Turns a text expression into a numeric function code and a parameter object. ParseExpression
 * strips a known function name from the front of the text with GetFunctionOrOperand and passes the
 * rest to the matching helper. Each helper walks through the parameter text by searching for fixed
 * separators and reassigning the remaining substring, then returns a filled struct, or null when
 * the text does not fit. The class has no fields, so calls share no state and need no order.
 */
using System;
using Opc.Ae;
using OpcCom;
using Opc;
using Convert = System.Convert;
using Opc.Da;
using OpcCom.Da;

namespace GardeRen
{
    /// <summary>
    /// Has no fields, so one instance can parse any number of expressions independently.
    /// </summary>
    public class PELRAVELFunction
    {
        public PELRAVELFunction()
        {
        }

        #region Parser

        /// <summary>
        /// Returns a function code 1 to 6 and sets PelravelFunc to its parameter object, or returns
        /// 0 with PelravelFunc null for unknown or malformed input. szExpr must not be null.
        /// </summary>
        public ushort ParseExpression(string szExpr, ref object PelravelFunc)
        {
            // A name matches only at the very first character of szExpr, with matching case and no
            // whitespace skipped.
            string[] strToCompare = { "WriteValueOnCondition", "WriteDifferentValue", "WriteValue", "DynamicLimits1", "DynamicLimits2", "1Of2"};

            PelravelFunc = null;

            // Candidates are tried in array order on the prefix, so longer names are listed before
            // the shorter names that prefix them.
            string szFunc = GetFunctionOrOperand(ref szExpr, strToCompare);
            // With no match, szExpr is left unchanged and PelravelFunc stays null.
            if (szFunc == null)
                return 0;

            // szExpr now holds only the text after the name, e.g. "DynamicLimits1(a;b)" leaves
            // "(a;b)".
            switch(szFunc)
            {
                case "WriteValue":
                    {
                        PelravelFunc = GetWriteValueToItemParam(szExpr);
                        if (PelravelFunc != null)
                            return 1;
                    }
                    break;

                case "WriteDifferentValue":
                    {
                        PelravelFunc = GetWriteValueToItemParam(szExpr);
                        if (PelravelFunc != null)
                            return 2;
                    }
                    break;

                case "WriteValueOnCondition":
                    {
                        PelravelFunc = GetWriteValueToItemOnConditionParam(szExpr);
                        if (PelravelFunc != null)
                            return 3;
                    }
                    break;

                case "DynamicLimits1":
                    {
                        // Mode 0 expects two formulas (Hi;Lo).
                        PelravelFunc = GetDynamicLimitsParam(szExpr, 0);
                        if (PelravelFunc != null)
                            return 4;
                    }
                    break;

                case "DynamicLimits2":
                    {
                        // Mode 1 expects four formulas (HiHi;Hi;Lo;LoLo).
                        PelravelFunc = GetDynamicLimitsParam(szExpr, 1);
                        if (PelravelFunc != null)
                            return 5;
                    }
                    break;

                case "1Of2":
                    {
                        PelravelFunc = GetGoodOf2Param(szExpr);
                        if (PelravelFunc != null)
                            return 6;
                    }
                    break;                


                default:
                    break;
            }

            // Reached when a helper returned null, so PelravelFunc already holds that null.
            return 0;
        }

        public bool WriteValue(WRITEVALUESTRUCT writeValue, ref ItemValue itemValue)
        {
            bool bWriteValue = false;

            return bWriteValue;
        }

        /// <summary>
        /// Text before the first '(' is dropped. For example, "(x+1;y-1)" with mode 0 gives
        /// FormularHi "x+1" and FormularLo "y-1"; the same text with mode 1 gives null because four
        /// parts are required.
        /// </summary>
        private object GetDynamicLimitsParam(string szExpr, int mode)
        {
            DYNAMICLIMITSTRUCT dynamicLimits = new DYNAMICLIMITSTRUCT();

            try
            {
                if ((szExpr == null) ||
                    (szExpr == "") ||
                    (mode < 0) || (mode > 1))
                {
                    return null;
                }

                int nIndex = szExpr.IndexOf("(");
                if (nIndex == -1)
                {
                    return null;
                }
                szExpr = szExpr.Substring(nIndex);

                // Removes every parenthesis, including any inside a formula, so "(a*(b+c);d)"
                // gives the formulas "a*b+c" and "d".
                szExpr = szExpr.Replace("(", "");
                szExpr = szExpr.Replace(")", "");

                // Empty parts are kept, so "(;)" gives two empty formulas and is accepted in mode
                // 0.
                string[] strFormulars = szExpr.Split(';');
                if ((strFormulars == null) ||
                    (strFormulars.Length < 2))
                {
                    return null;
                }
                if (mode == 0)
                {
                    if(strFormulars.Length != 2)
                    {
                        return null;
                    }
                    dynamicLimits.FormularHi = strFormulars[0];
                    dynamicLimits.FormularLo = strFormulars[1];

                    return dynamicLimits;
                }
                else if (mode == 1)
                {
                    if (strFormulars.Length != 4)
                    {
                        return null;
                    }
                    dynamicLimits.FormularHiHi = strFormulars[0];
                    dynamicLimits.FormularHi = strFormulars[1];
                    
                    dynamicLimits.FormularLo = strFormulars[2];
                    dynamicLimits.FormularLoLo = strFormulars[3];

                    return dynamicLimits;
                }
            }
            catch
            {
            }

            // Reached when an exception is swallowed, since both mode branches return on their
            // own.
            return null;
        }

        private object GetWriteValueToItemParam(string szExpr)
        {
            return null;
        }

        /// <summary>
        /// Example: "(#Tank;x&gt;5;true;false)" gives item "Tank", condition "x&gt;5", timestamp
        /// true and quality false. "(#Tank;x&gt;5)" gives both flags false.
        /// </summary>
        private object GetWriteValueToItemOnConditionParam(string szExpr)
        {
            WRITEVALUESTRUCT writeValueOnCondition = new WRITEVALUESTRUCT();

            // should be startend with '(#'
            if (GetFunctionOrOperand(ref szExpr, new string[2] { "(#", "" }) == null)
                return null;

            string szEnd = ")";
            string szSeperate = ";";

            // extract WriteName
            int nIndex = szExpr.IndexOf(szSeperate);
            if (nIndex == -1)
                return null;
            // The item name may be empty, as in "(#;cond)".
            writeValueOnCondition.szItemName = szExpr.Substring(0, nIndex);
            szExpr = szExpr.Substring(nIndex + szSeperate.Length);

            // extract ConditionFormular
            nIndex = szExpr.IndexOf(szSeperate);
            if (nIndex == -1)
            {
                writeValueOnCondition.bWithTimestamp = false;
                writeValueOnCondition.bWithQuality = false;

                // Without flags, the condition runs only up to the first ')', so a ')' inside it
                // cuts it short.
                nIndex = szExpr.IndexOf(szEnd);
                if (nIndex == -1)
                    return null;
                writeValueOnCondition.szConditionFormular =  szExpr.Substring(0, nIndex);

                return writeValueOnCondition; 
            }
     
            writeValueOnCondition.szConditionFormular = szExpr.Substring(0, nIndex);

            szExpr = szExpr.Substring(nIndex + 1);

            // extract TimeStamp Flag 
            writeValueOnCondition.bWithTimestamp = CheckForBooleanOperand(ref szExpr);
            // Consumes the ';' between the two flags when it is present. If the timestamp field is
            // empty, as in ";false)", CheckForBooleanOperand has already eaten the ';', nothing
            // matches here, and quality still reads "false".
            GetFunctionOrOperand(ref szExpr, new string[2] { ";", "" });

            // extract Quality Flag 
            writeValueOnCondition.bWithQuality = CheckForBooleanOperand(ref szExpr);

            // should be end with ')'
            if (GetFunctionOrOperand(ref szExpr, new string[2] { ")", "" }) == null)
                return null;

            return writeValueOnCondition;
        }

        /// <summary>
        /// Tries each candidate in array order. On the first one whose text equals the start of
        /// szExpr, it removes that prefix from szExpr and returns the candidate. Empty candidates
        /// are skipped and never match. szExpr must not be null. On no match, null is returned and
        /// szExpr is unchanged.
        /// </summary>
        private string GetFunctionOrOperand(ref string szExpr, string[] szCompArray)
        {
            foreach (string szComp in szCompArray)
            {
                if ((szExpr.Length >= szComp.Length) &&
                    (szComp.Length > 0))
                {
                    string szCurOp = szExpr.Substring(0, szComp.Length);
                    // CompareTo is culture-sensitive, not ordinal.
                    if (szCurOp.CompareTo(szComp) == 0)
                    {
                        szExpr = szExpr.Substring(szComp.Length);
                        return szComp;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Example: "(#'A';#'B')" gives names A and B with mode 0. "(#'A';#'B';2)" gives mode 2.
        /// Without a ';' after the first name, the result is null.
        /// </summary>
        private object GetGoodOf2Param(string szExpr)
        {
            GOODOF2VALUESSTRUCT goodOf2ValuesStruct = new GOODOF2VALUESSTRUCT();

            // should be startend with '('
            if (GetFunctionOrOperand(ref szExpr, new string[2] { "(", "" }) == null)
                return null;

            string szEnd = "'";
            string szSeperate = "#'";
            string szBoolFlag = ";";

            // Any text between '(' and the first "#'" is skipped.
            int nIndex = szExpr.IndexOf(szSeperate);
            if (nIndex == -1)
                return null;

            szExpr = szExpr.Substring(nIndex + szSeperate.Length);
            nIndex = szExpr.IndexOf(szEnd);
            if (nIndex == -1)
                return null;

            goodOf2ValuesStruct.szItemName1 = szExpr.Substring(0, nIndex);
            szExpr = szExpr.Substring(nIndex + szEnd.Length);

            nIndex = szExpr.IndexOf(szBoolFlag);
            // Only the presence of a ';' is tested. The next search starts from the current text,
            // so anything before the second "#'" is skipped.
            if (nIndex != -1)
            {
                nIndex = szExpr.IndexOf(szSeperate);
                if (nIndex == -1)
                    return null;

                szExpr = szExpr.Substring(nIndex + szSeperate.Length);
                nIndex = szExpr.IndexOf(szEnd);
                if (nIndex == -1)
                    return null;
                goodOf2ValuesStruct.szItemName2 = szExpr.Substring(0, nIndex);
                szExpr = szExpr.Substring(nIndex + szEnd.Length);

                nIndex = szExpr.IndexOf(szBoolFlag);
                if (nIndex == -1)
                {
                    goodOf2ValuesStruct.nMode = 0;
                    // The ')' must directly follow the second name's closing quote.
                    if (GetFunctionOrOperand(ref szExpr, new string[2] { ")", "" }) == null)
                        return null;
                    return goodOf2ValuesStruct;
                }

                szExpr = szExpr.Substring(nIndex + szBoolFlag.Length);
                // Leading digits after the second ';' give the mode, e.g. ";2)" gives 2. Non-digit
                // text gives -1, and no function results.
                goodOf2ValuesStruct.nMode = ExtractNumber(szExpr);
                if (goodOf2ValuesStruct.nMode == -1)
                    return null;
                // Skips exactly the digits ExtractNumber read, by re-printing nMode. Leading zeros
                // ("007") re-print shorter than read and leave digits behind.
                szExpr = szExpr.Substring(goodOf2ValuesStruct.nMode.ToString("0").Length);

                // should be end with ')'
                if (GetFunctionOrOperand(ref szExpr, new string[2] { ")", "" }) == null)
                    return null;

                return goodOf2ValuesStruct;

            }

            return null;
        }

        /// <summary>
        /// Reads one boolean word from the start of szExpr and consumes it. "true"/"wahr" give
        /// true. "false"/"falsch" or an empty field (a bare ';') give false. Any other text,
        /// including "True", gives false and leaves szExpr unchanged.
        /// </summary>
        private bool CheckForBooleanOperand(ref string szExpr)
        {
            string szOps = GetFunctionOrOperand(ref szExpr, new string[5] { "false", "true", "wahr", "falsch", ";" });
            switch (szOps)
            {
                case "false": 
                case "falsch": 
                case ";":
                    return false;

                case "true":
                case "wahr":
                    return true;

                default:
                    break;
            }

            return false;
        }

        // extract all digits in front of a text string
        private int ExtractNumber(string szValStr)
        {
            // Digits are collected one character at a time, e.g. "42)" builds "42" and returns 42.
            // No leading digit leaves the string null and returns -1.
            string ValLeadedStr = null;
            int nValue = -1;

            // Char.IsNumber also accepts non-ASCII numeric characters, which Convert.ToInt32 can
            // reject with a FormatException.
            for (int nCurVal = 0; ((nCurVal < szValStr.Length) && (Char.IsNumber(szValStr, nCurVal))); nCurVal++)
            {
                ValLeadedStr = ValLeadedStr + szValStr.Substring(nCurVal, 1);
            }

            if ((ValLeadedStr != null) && (ValLeadedStr.Trim().Length > 0))
                nValue = Convert.ToInt32(ValLeadedStr, 10);

            return nValue;
        }

        #endregion
    }
}
