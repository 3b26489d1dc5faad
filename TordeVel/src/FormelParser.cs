/*
 * Parses and evaluates text formulas by recursive descent: each precedence level parses an operand
 * from the next level, then loops while its own operator starts the remaining text, which it
 * consumes. The remaining text, an error code and a position code travel by reference through
 * every level, so each level sees what lower ones consumed and stops looping once any of them sets
 * an error. Levels run from "||" through "&&", "|", "^", "&", comparisons, "+"/"-" and "*"/"/"/"%"
 * down to Faktor, which reads parentheses, functions and numbers. CheckFormularExpression first
 * turns #PID references and time-function arguments into plain numbers, then parses and reports
 * leftover text.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace TordeVel
{
    /// <summary>
    /// Holds no fields: the parse levels are static and share state only through their ref
    /// parameters, so one instance can serve any number of calls.
    /// </summary>
    [ComVisible(false)]
    public class FormelParser
    {
        #region [CTORS]
        public FormelParser()
        {
        }
        #endregion

        /// <summary>
        /// Returns the value of szExpr and reports problems through ulError and nPos. ulError is
        /// not reset here, so it must hold PARSER_NOERROR on entry or every operator loop stops
        /// after its first operand. szExpr must not be null, because Trim runs before the try.
        /// Parsing works on a local trimmed copy, so text after the longest parsable prefix is
        /// dropped unreported: "2 3" yields 2.
        /// </summary>
        public double EvaluateFormel(string szExpr, ref UInt64 ulError, ref Int16 nPos)
        {
            double dResult = 0.0;

            string szExprTrim = szExpr.Trim();

            try
            {
                if (szExprTrim.Length > 0)
                {
                    // The whole grammar starts at its lowest precedence level, and the value
                    // returned is whatever that level produces for the prefix it could parse.
                    dResult = BedingtesOR(ref szExprTrim, ref ulError, ref nPos);
                }

                else
                {
                    // A blank formula is an error here, whereas CheckFormularExpression accepts
                    // it.
                    ulError = 1;
                }
            }

            catch
            {
                // Any exception thrown while parsing becomes error 1 with a zero result; nPos
                // keeps whatever a lower level last set.
                ulError = 1;
                dResult = 0;
            }
            return dResult;
        }
        /// <summary>
        /// Same parse as EvaluateFormel, but szFormel is passed by reference, so afterwards the
        /// caller holds the unparsed rest; CheckFormularExpression uses that to detect trailing
        /// text. An exception is shown in a message box and reported as error 15 instead of 1.
        /// </summary>
        private double EvaluateFormelForCheck(ref string szFormel, ref UInt64 ulError, ref Int16 nPos)
        {
            double dResult = 0.0;

            szFormel = szFormel.Trim();

            try
            {
                if (szFormel.Length > 0)
                {
                    dResult = BedingtesOR(ref szFormel, ref ulError, ref nPos);
                }
                else
                {
                    ulError = 1;
                }
            }

            catch (Exception e)
            {
                MessageBox.Show(e.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ulError = 15;
                dResult = 0;
            }
            return dResult;
        }

        /// <summary>
        /// Conditional OR, the lowest level. Operands are reduced to truth values and the result is
        /// 1.0 or 0.0, but with no "||" the first operand passes through unchanged: "5" yields 5,
        /// "5 || 0" yields 1. Both sides are always parsed and evaluated, because the right
        /// operand's text has to be consumed, so "1 || sqrt(-1)" still reports an error. It is also
        /// the entry point for every parenthesised group and every function argument.
        /// </summary>
        private static double BedingtesOR(ref string szExpr, ref UInt64 ulError, ref Int16 nPos)
        {

            // Each operator list ends in an empty entry, which GetFunctionOrOperand skips; it only
            // closes the list.
            string[] szOP = new string[2] { "||", "" };

            // Blanks before the first operand must go here; blanks after an operand are removed by
            // the TrimStart at the end of Faktor, so operators are always found at the very start
            // of the text.
            szExpr = szExpr.Trim();

            double dErg1 = BedingtesAND(ref szExpr, ref ulError, ref nPos);
            bool bErg1 = false, bErg2 = false;

            // The error test comes first, so after a failure no further operator is consumed and
            // the text stays where the failure happened.
            while (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR && GetFunctionOrOperand(ref szExpr, szOP) != null)
            {
                double dErg2 = BedingtesAND(ref szExpr, ref ulError, ref nPos);

                // If the right operand failed, dErg1 keeps the left value and the loop condition
                // then ends the loop.
                if (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR)
                {
                    // Non-zero counts as true, so 0.5 and -3 are both true.
                    bErg1 = (dErg1 != 0.0) ? true : false;
                    bErg2 = (dErg2 != 0.0) ? true : false;

                    dErg1 = (bErg1 || bErg2) ? 1.0 : 0.0;
                }
            }

            return dErg1;
        }

        /// <summary>
        /// Conditional AND, one level above "||": "1 || 0 &amp;&amp; 0" parses as 1 || (0
        /// &amp;&amp; 0) and gives 1. Same truth-value rules as BedingtesOR: "2 &amp;&amp; 3" gives
        /// 1.0, "2 &amp;&amp; 0" gives 0.0, and a lone operand passes through unchanged.
        /// </summary>
        private static double BedingtesAND(ref string szExpr, ref UInt64 ulError, ref Int16 nPos)
        {

            string[] szOP = new string[2] { "&&", "" };

            bool bErg1 = false, bErg2 = false;

            double dErg1 = BinaeresOR(ref szExpr, ref ulError, ref nPos);

            while (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR && GetFunctionOrOperand(ref szExpr, szOP) != null)
            {
                double dErg2 = BinaeresOR(ref szExpr, ref ulError, ref nPos);

                if (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR)
                {
                    bErg1 = (dErg1 != 0.0) ? true : false;
                    bErg2 = (dErg2 != 0.0) ? true : false;

                    dErg1 = (bErg1 && bErg2) ? 1.0 : 0.0;
                }
            }

            return dErg1;
        }

        /// <summary>
        /// Bitwise OR on operands truncated toward zero to Int64, with the result stored back as a
        /// double: "6.7 | 1" gives 6 | 1 = 7. A lone operand passes through with its fraction
        /// intact.
        /// </summary>
        private static double BinaeresOR(ref string szExpr, ref UInt64 ulError, ref Int16 nPos)
        {
            string[] szOP = new string[2] { "|", "" };

            Double dErg1 = BinaeresXOR(ref szExpr, ref ulError, ref nPos);

            // "||" is left to BedingtesOR.
            while (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR && !szExpr.StartsWith("||") && GetFunctionOrOperand(ref szExpr, szOP) != null)
            {
                double dErg2 = BinaeresXOR(ref szExpr, ref ulError, ref nPos);

                if (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR)
                {
                    // A fractional operand loses its fraction here even when the other side is 0:
                    // "2.5 | 0" gives 2.
                    dErg1 = (Int64)dErg1 | (Int64)dErg2;
                }
            }

            return dErg1;
        }

        /// <summary>
        /// Bitwise XOR on Int64-truncated operands, binding tighter than "|" and looser than
        /// "&amp;"; "^" is not a power operator: "5 ^ 3" gives 6, and "1 | 5 ^ 3" gives 1 | 6 = 7.
        /// </summary>
        private static double BinaeresXOR(ref string szExpr, ref UInt64 ulError, ref Int16 nPos)
        {
            string[] szOP = new string[2] { "^", "" };

            Double dErg1 = BinaeresAND(ref szExpr, ref ulError, ref nPos);

            while (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR && GetFunctionOrOperand(ref szExpr, szOP) != null)
            {
                double dErg2 = BinaeresAND(ref szExpr, ref ulError, ref nPos);

                if (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR)
                {
                    dErg1 = (Int64)dErg1 ^ (Int64)dErg2;
                }
            }

            return dErg1;
        }

        /// <summary>
        /// Bitwise AND on Int64-truncated operands, the tightest of the three bitwise levels: "6
        /// &amp; 3" gives 2, and "1 ^ 6 &amp; 3" gives 1 ^ 2 = 3.
        /// </summary>
        private static double BinaeresAND(ref string szExpr, ref UInt64 ulError, ref Int16 nPos)
        {
            string[] szOP = new string[2] { "&", "" };

            Double dErg1 = CMP(ref szExpr, ref ulError, ref nPos);

            // "&&" is left to BedingtesAND.
            while (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR && !szExpr.StartsWith("&&") && GetFunctionOrOperand(ref szExpr, szOP) != null)
            {
                double dErg2 = CMP(ref szExpr, ref ulError, ref nPos);

                if (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR)
                {
                    dErg1 = (Int64)dErg1 & (Int64)dErg2;
                }
            }

            return dErg1;
        }

        /// <summary>
        /// Comparisons, each giving 1.0 or 0.0. All six share one level and chain left to right: "1
        /// &lt; 2 &lt; 3" is (1 &lt; 2) &lt; 3, that is 1 &lt; 3, giving 1. "&lt;&gt;" means not
        /// equal, and "=" compares doubles exactly, so "0.1 + 0.2 = 0.3" gives 0.
        /// </summary>
        private static double CMP(ref string szExpr, ref UInt64 ulError, ref Int16 nPos)
        {

            // Two-character operators precede their one-character prefixes; with ">" first, ">="
            // would match as ">" and leave "=" in front of the right operand, which Constant would
            // then reject.
            string[] szOP = new string[7] { ">=", "<=", "<>", ">", "<", "=", "" };
            string szOperand = null;

            double dErg1 = ArithmExp(ref szExpr, ref ulError, ref nPos);

            // szOperand is captured in the loop condition so the switch knows which operator
            // matched.
            while (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR && (szOperand = GetFunctionOrOperand(ref szExpr, szOP)) != null)
            {
                double dErg2 = ArithmExp(ref szExpr, ref ulError, ref nPos);

                if (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR)
                {
                    switch (szOperand)
                    {
                        case ">=":
                            dErg1 = (dErg1 >= dErg2) ? 1.0 : 0.0; break;
                        case "<=":
                            dErg1 = (dErg1 <= dErg2) ? 1.0 : 0.0; break;
                        case "<>":
                            dErg1 = (dErg1 != dErg2) ? 1.0 : 0.0; break;
                        case ">":
                            dErg1 = (dErg1 > dErg2) ? 1.0 : 0.0; break;
                        case "<":
                            dErg1 = (dErg1 < dErg2) ? 1.0 : 0.0; break;
                        case "=":
                            dErg1 = (dErg1 == dErg2) ? 1.0 : 0.0; break;
                    }
                }
                else
                {
                    // A failed right operand zeroes the result as well as ending the loop.
                    dErg1 = 0.0;
                }
            }

            return dErg1;
        }

        /// <summary>
        /// Addition and subtraction, left to right: "10 - 3 - 2" gives 5. A minus directly before
        /// digits is read by Constant as the number's sign, so "3 - -5" gives 8, while a minus
        /// before a parenthesis, such as "-(5)", has no digit after it and is rejected.
        /// </summary>
        private static double ArithmExp(ref string szExpr, ref UInt64 ulError, ref Int16 nPos)
        {

            string[] szOP = new string[3] { "+", "-", "" };
            string szOperand = null;

            double dErg1 = Term(ref szExpr, ref ulError, ref nPos);

            while (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR && (szOperand = GetFunctionOrOperand(ref szExpr, szOP)) != null)
            {
                // Each right operand is a full Term, so "2 + 3 * 4" gives 14.
                double dErg2 = Term(ref szExpr, ref ulError, ref nPos);

                if (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR)
                {
                    switch (szOperand)
                    {
                        case "+":
                            dErg1 += dErg2; break;
                        case "-":
                            dErg1 -= dErg2; break;
                    }
                }
            }

            return dErg1;
        }

        /// <summary>
        /// Multiplication, division and remainder, left to right: "8 / 2 * 3" gives 12. "%" and
        /// "MOD" are the same operator, and "MOD" matches only in upper case. A zero divisor for
        /// "/" or "%" sets error 1 and leaves dErg1 at the left value.
        /// </summary>
        private static double Term(ref string szExpr, ref UInt64 ulError, ref Int16 nPos)
        {

            string[] szOP = new string[5] { "*", "/", "%", "MOD", "" };
            string szOperand = null;

            double dErg1 = Faktor(ref szExpr, ref ulError, ref nPos);

            while (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR && (szOperand = GetFunctionOrOperand(ref szExpr, szOP)) != null)
            {
                // Faktor binds tightest, so "2 * (3 + 4)" needs its parentheses to give 14.
                double dErg2 = Faktor(ref szExpr, ref ulError, ref nPos);

                if (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR)
                {
                    switch (szOperand)
                    {
                        case "*":
                            dErg1 *= dErg2; break;
                        case "/":
                            if (dErg2 != 0)
                            {
                                dErg1 /= dErg2; break;
                            }
                            else
                            {
                                ulError = 1; break;
                            }

                        case "MOD":
                        case "%":
                            if (dErg2 != 0)
                            {
                                // Both operands are truncated to Int64 before the remainder, and
                                // the sign follows the dividend: "7.9 % 2.5" is 7 % 2 = 1, and "-7
                                // % 3" is -1.
                                dErg1 = (Int64)dErg1 % ((Int64)dErg2); break;
                            }
                            else
                            {
                                ulError = 1; break;
                            }
                    }
                }
            }

            return dErg1;
        }

        /// <summary>
        /// Highest level: a parenthesised expression, a named function with its arguments in
        /// parentheses, or a numeric literal. Parenthesised text and every function argument go
        /// back to BedingtesOR, which closes the recursion. Multi-argument functions separate their
        /// arguments with ";". On success the closing parenthesis has been consumed; on failure
        /// ulError is 1 and nPos holds a negative code set at the failing check.
        /// </summary>
        private static double Faktor(ref string szExpr, ref UInt64 ulError, ref Int16 nPos)
        {
            string[] szSep1 = new string[2] { ";", "" };
            string[] szParOpen = new string[2] { "(", "" };
            string[] szParClose = new string[2] { ")", "" };
            // Multi-letter selectors sharing a first letter must come before the shorter ones.
            string[] szTimeOP = new string[11] { "d", "min", "ms", "m", "y", "h", "s", "ticks", "total_ms", "total_s", "" };
            string[] szCalcOP = new string[9] { "sum_s", "sum_ms", "sum_min", "sum_h", "act_s", "act_ms", "act_min", "act_h", "" };
            // Names are matched as plain prefixes in this order, so "sqrt" must precede "sqr";
            // otherwise "sqrt(4)" would match "sqr" and then fail on the missing "(". A name also
            // matches at the start of a longer word, and the "(" test right after it then rejects
            // the rest.
            string[] szOP = new string[20] { "sqrt", "log", "ln", "exp", "fabs", "sqr", "pow", "sin", "cos", "tan", "asin", "acos", "atan", "degree", "radian", "sawtooth", "toggle", "times", "elapsedtime", "gradient" };

            double dErg1 = 0.0;
            // dErg2 carries the second argument of pow, sawtooth and toggle.
            double dErg2 = 0.0;

            szExpr = szExpr.Trim();

            // Au Ausdruck rechnen
            if (GetFunctionOrOperand(ref szExpr, szParOpen) != null)
            {
                // Inside parentheses the full grammar restarts, so "(1 || 0) + 2" gives 3.
                dErg1 = BedingtesOR(ref szExpr, ref ulError, ref nPos);

                if (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR)
                {
                    if (GetFunctionOrOperand(ref szExpr, szParClose) == null)
                    {
                        ulError = 1;
                        dErg1 = 0.0;
                        // -10 marks a group opened with "(" but not closed.
                        nPos = -10;
                    }
                }
            }

            // Funktion rechnen oder Konstante?
            else
            {
                // Only a name from szOP counts as a function; anything else, an unknown name
                // included, falls through to Constant, which reports -9 when no digit is found.
                string szOperand = GetFunctionOrOperand(ref szExpr, szOP);

                if (szOperand != null)
                {
                    if (GetFunctionOrOperand(ref szExpr, szParOpen) != null)
                    {
                        // The first argument is parsed for every function, including times, which
                        // then overwrites its value, so its text must still form a valid
                        // expression.
                        dErg1 = BedingtesOR(ref szExpr, ref ulError, ref nPos);

                        if (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR)
                        {
                            // Trigonometric results go to dDummy first, so a NaN is never stored
                            // in dErg1.
                            double dDummy;

                            switch (szOperand)
                            {
                                case "sqrt":
                                    // Only negative input is rejected (-11); sqrt(0) gives 0.
                                    if (!(dErg1 < 0))
                                    {
                                        dErg1 = Math.Sqrt(dErg1);
                                    }
                                    else
                                    {
                                        ulError = 1;
                                        nPos = -11;
                                    }
                                    break;

                                case "log":
                                    // Only negative input is rejected with -11; log(0) passes the
                                    // check and Math.Log10 returns negative infinity.
                                    if (!(dErg1 < 0))
                                    {
                                        dErg1 = Math.Log10(dErg1);
                                    }
                                    else
                                    {
                                        ulError = 1;
                                        nPos = -11;
                                    }
                                    break;

                                // As with log, only negative input fails: ln(1) gives 0, and ln(0)
                                // returns negative infinity.
                                case "ln":
                                    if (!(dErg1 < 0))
                                    {
                                        dErg1 = Math.Log(dErg1);
                                    }
                                    else
                                    {
                                        ulError = 1;
                                        nPos = -11;
                                    }
                                    break;

                                case "exp":
                                    dErg1 = Math.Exp(dErg1);
                                    break;

                                case "fabs":
                                    dErg1 = Math.Abs(dErg1);
                                    break;

                                case "sqr":
                                    // sqr squares its argument, unlike sqrt: sqr(3) gives 9.
                                    dErg1 *= dErg1;
                                    break;

                                case "pow":
                                    // pow(base;exponent) with ";" between the two: pow(2;10) gives
                                    // 1024. A missing separator is -14, and a NaN or infinite
                                    // result, such as pow(-8;0.5) or pow(0;-1), is error -13 with
                                    // a result of 0.
                                    if (GetFunctionOrOperand(ref szExpr, szSep1) != null)
                                    {
                                        dErg2 = BedingtesOR(ref szExpr, ref ulError, ref nPos);

                                        if (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR)
                                        {
                                            dErg1 = Math.Pow(dErg1, dErg2);

                                            if (double.IsNaN(dErg1) ||
                                                double.IsNegativeInfinity(dErg1) ||
                                                double.IsPositiveInfinity(dErg1))
                                            {
                                                dErg1 = 0.0;
                                                ulError = 1;
                                                nPos = -13;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        ulError = 1;
                                        nPos = -14;
                                    }
                                    break;

                                case "sin":
                                    // Math.Sin, Math.Cos and Math.Tan give NaN only for infinite
                                    // or NaN input, which becomes an error with a result of 0.
                                    dDummy = Math.Sin(dErg1);

                                    if (!double.IsNaN(dDummy))
                                    {
                                        dErg1 = dDummy;
                                    }
                                    else
                                    {
                                        dErg1 = 0.0;
                                        ulError = 1;
                                        nPos = -15;
                                    }

                                    break;

                                case "cos":
                                    dDummy = Math.Cos(dErg1);

                                    if (!double.IsNaN(dDummy))
                                    {
                                        dErg1 = dDummy;
                                    }
                                    else
                                    {
                                        dErg1 = 0.0;
                                        ulError = 1;
                                        nPos = -16;
                                    }
                                    break;

                                case "tan":
                                    dDummy = Math.Tan(dErg1);

                                    if (!double.IsNaN(dDummy))
                                    {
                                        dErg1 = dDummy;
                                    }
                                    else
                                    {
                                        dErg1 = 0.0;
                                        ulError = 1;
                                        nPos = -17;
                                    }
                                    break;

                                case "asin":
                                    // Math.Asin and Math.Acos give NaN outside [-1, 1], so asin(2)
                                    // is an error; valid results are in radians.
                                    dDummy = Math.Asin(dErg1);

                                    if (!double.IsNaN(dDummy))
                                    {
                                        dErg1 = dDummy;
                                    }
                                    else
                                    {
                                        dErg1 = 0.0;
                                        ulError = 1;
                                        nPos = -17;
                                    }
                                    break;

                                case "acos":
                                    dDummy = Math.Acos(dErg1);

                                    if (!double.IsNaN(dDummy))
                                    {
                                        dErg1 = dDummy;
                                    }
                                    else
                                    {
                                        dErg1 = 0.0;
                                        ulError = 1;
                                        nPos = -19;
                                    }
                                    break;

                                case "atan":
                                    // Math.Atan maps any finite or infinite argument into a range
                                    // of about ±1.5708, so this fails only for a NaN argument.
                                    dDummy = Math.Atan(dErg1);

                                    if (!double.IsNaN(dDummy))
                                    {
                                        dErg1 = dDummy;
                                    }
                                    else
                                    {
                                        dErg1 = 0.0;
                                        ulError = 1;
                                        nPos = -20;
                                    }
                                    break;

                                case "degree":
                                    // Converts radians to degrees: degree(3.14159265) is about
                                    // 180; radian is the inverse conversion.
                                    dErg1 = dErg1 * 180.0 / Math.PI;
                                    break;

                                case "radian":
                                    dErg1 = dErg1 * Math.PI / 180.0;
                                    break;

                                case "sawtooth":
                                    // sawtooth(value;step;max) adds step to value and wraps to 0
                                    // once the sum exceeds max: sawtooth(7;2;10) gives 9,
                                    // sawtooth(9;2;10) gives 0, and a sum equal to max is kept.
                                    // Either missing ";" gives -21.
                                    if (GetFunctionOrOperand(ref szExpr, szSep1) != null)
                                    {
                                        dErg2 = BedingtesOR(ref szExpr, ref ulError, ref nPos);

                                        if (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR)
                                        {
                                            double dMax;

                                            if (GetFunctionOrOperand(ref szExpr, szSep1) != null)
                                            {
                                                dMax = BedingtesOR(ref szExpr, ref ulError, ref nPos);

                                                if (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR)
                                                {
                                                    dErg1 += dErg2;

                                                    if (dErg1 > dMax)
                                                    {
                                                        dErg1 = 0;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                ulError = 1;
                                                nPos = -21;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        ulError = 1;
                                        nPos = -21;
                                    }
                                    break;

                                case "toggle":
                                    // toggle(value;a;b) returns b when value equals a and a
                                    // otherwise: toggle(0;0;1) gives 1, toggle(1;0;1) gives 0, and
                                    // toggle(5;0;1) also gives 0. A missing first ";" is -23, a
                                    // missing second one -22.
                                    if (GetFunctionOrOperand(ref szExpr, szSep1) != null)
                                    {
                                        dErg2 = BedingtesOR(ref szExpr, ref ulError, ref nPos);

                                        if (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR)
                                        {
                                            double dToggle;

                                            if (GetFunctionOrOperand(ref szExpr, szSep1) != null)
                                            {
                                                dToggle = BedingtesOR(ref szExpr, ref ulError, ref nPos);

                                                if (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR)
                                                {
                                                    if (dErg1 == dErg2)
                                                    {
                                                        dErg1 = dToggle;
                                                    }
                                                    else
                                                    {
                                                        if (dErg1 == dToggle)
                                                        {
                                                            dErg1 = dErg2;
                                                        }
                                                        else
                                                        {
                                                            dErg1 = dErg2;
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                ulError = 1;
                                                nPos = -22;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        ulError = 1;
                                        nPos = -23;
                                    }
                                    break;

                                case "times":
                                    // times(value;selector) returns the HighResClock reading named
                                    // by a selector from szTimeOP, overwriting the parsed value:
                                    // times(0;h) returns HighResClock.Now.Hour. A missing ";"
                                    // gives -25, an unknown selector -24.
                                    if (GetFunctionOrOperand(ref szExpr, szSep1) != null)
                                    {
                                        string szTimeOperand = GetFunctionOrOperand(ref szExpr, szTimeOP);

                                        if (szTimeOperand != null)
                                        {
                                            dErg1 = GetRequiredTimeValue(szTimeOperand);
                                        }
                                        else
                                        {
                                            ulError = 1;
                                            nPos = -24;
                                        }
                                    }
                                    else
                                    {
                                        ulError = 1;
                                        nPos = -25;
                                    }
                                    break;

                                case "elapsedtime":
                                    // elapsedtime(value;ticks;op[;factor]) treats value as the
                                    // previous result, reads ticks as raw text rather than as an
                                    // expression, takes op from szCalcOP, and takes an optional
                                    // factor that defaults to 1. A missing separator after value
                                    // gives -27 and after ticks -26. An unknown op leaves its text
                                    // in place, so the closing-parenthesis test after the switch
                                    // reports it.
                                    if (GetFunctionOrOperand(ref szExpr, szSep1) != null)
                                    {
                                        // The delimiter after the tick text stays in szExpr, which
                                        // is why the separator test below can consume it.
                                        string stringTimeTicks = GetTimeTicksString(ref szExpr, ref ulError, ref nPos);
                                        if (ulError != (UInt64)eParserErrorCodes.PARSER_NOERROR)
                                        {
                                            break;
                                        }

                                        if (GetFunctionOrOperand(ref szExpr, szSep1) != null)
                                        {
                                            string calcOperand = GetFunctionOrOperand(ref szExpr, szCalcOP);
                                            if (calcOperand == null)
                                            {
                                                break;
                                            }
                                            // With no factor the result is multiplied by 1; a
                                            // factor of 0 resets it to 0.
                                            double resetVal = 1;
                                            if (GetFunctionOrOperand(ref szExpr, szSep1) != null)
                                            {
                                                resetVal = BedingtesOR(ref szExpr, ref ulError, ref nPos);
                                            }

                                            dErg1 = GetElapsedTimeValue(calcOperand, dErg1, stringTimeTicks, resetVal, ref ulError, ref nPos);
                                        }
                                        else
                                        {
                                            ulError = 1;
                                            nPos = -26;
                                        }
                                    }
                                    else
                                    {
                                        ulError = 1;
                                        nPos = -27;
                                    }
                                    break;

                                case "gradient":
                                    // gradient(x) returns its argument unchanged; only the
                                    // parenthesis test below applies to it.
                                    break;
                            }

                            // Funktionsklammer testen

                            if (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR && GetFunctionOrOperand(ref szExpr, szParClose) == null)
                            {
                                // Runs after every function, including those that left the switch
                                // early without an error, so surplus arguments land here:
                                // sqrt(4;3) leaves ";3)" and fails with -16.
                                ulError = 1;
                                nPos = -16;
                            }
                        }
                    }
                    else
                    {
                        // A function name must be followed at once by "(": "sqrt (4)" fails here
                        // with -15. CheckFormularExpression removes blanks beforehand, while
                        // EvaluateFormel does not.
                        ulError = 1;
                        nPos = -15;
                        dErg1 = 0.0;
                    }
                }
                else
                {
                    // Neither a parenthesis nor a known function name, so the text must begin with
                    // a number.
                    dErg1 = Constant(ref szExpr, ref ulError, ref nPos);
                }
            }

            szExpr = szExpr.TrimStart();    // the blanks before the next operator, so "0 || 7" reaches "||"
            return dErg1;
        }

        /// <summary>
        /// Maps a times() selector to a HighResClock reading: a calendar field of Now, the raw tick
        /// count, or the tick count converted by TicksToMs to milliseconds, or further to seconds
        /// (5500 ms gives 5.5). Every selector in szTimeOP has a case, so the 0.0 default is
        /// reached only by other strings.
        /// </summary>
        private static double GetRequiredTimeValue(string szTimeOP)
        {
            switch (szTimeOP)
            {
                case "d":
                    return HighResClock.Now.Day;
                case "m":
                    return HighResClock.Now.Month;
                case "y":
                    return HighResClock.Now.Year;
                case "h":
                    return HighResClock.Now.Hour;
                case "min":
                    return HighResClock.Now.Minute;
                case "s":
                    return HighResClock.Now.Second;
                case "ms":
                    return HighResClock.Now.Millisecond;
                case "ticks":
                    return HighResClock.NowTicks;
                case "total_ms":
                    return HighResClock.TicksToMs(HighResClock.NowTicks);
                case "total_s":
                    return (HighResClock.TicksToMs(HighResClock.NowTicks) / 1000.0);
                default:
                    return 0.0;
            }
        }

        /// <summary>
        /// Elapsed time for elapsedtime(): lastTimeVal must parse as an Int64 tick count, which
        /// HighResClock.CalcTimeSpan turns into a span read in the unit the operator names. The
        /// act_ operators return the span alone, the sum_ operators add it to lastVal, and both
        /// results are multiplied by resetVal. Example: sum_s with lastVal 4, a 2.5-second span and
        /// resetVal 1 gives 6.5; with resetVal 0 it gives 0.
        /// </summary>
        private static double GetElapsedTimeValue(string szTimeOP, double lastVal, string lastTimeVal, double resetVal, ref UInt64 ulError, ref Int16 nPos)
        {
            try
            {

                Int64 lastTimeTicks = Int64.Parse(lastTimeVal);

                switch (szTimeOP)
                {
                    case "act_s":
                        return (HighResClock.CalcTimeSpan(lastTimeTicks).TotalSeconds) * resetVal;
                    case "act_ms":
                        return (HighResClock.CalcTimeSpan(lastTimeTicks).TotalMilliseconds) * resetVal;
                    case "act_min":
                        return (HighResClock.CalcTimeSpan(lastTimeTicks).TotalMinutes) * resetVal;
                    case "act_h":
                        return (HighResClock.CalcTimeSpan(lastTimeTicks).TotalHours) * resetVal;

                    case "sum_s":
                        return (lastVal + HighResClock.CalcTimeSpan(lastTimeTicks).TotalSeconds) * resetVal;
                    case "sum_ms":
                        return (lastVal + HighResClock.CalcTimeSpan(lastTimeTicks).TotalMilliseconds) * resetVal;
                    case "sum_min":
                        return (lastVal + HighResClock.CalcTimeSpan(lastTimeTicks).TotalMinutes) * resetVal;
                    case "sum_h":
                        return (lastVal + HighResClock.CalcTimeSpan(lastTimeTicks).TotalHours) * resetVal;

                    default:
                        // szCalcOP lists only the eight names handled above, so Faktor never gets
                        // here; any other string keeps lastVal and sets error 1.
                        ulError = 1;
                        return lastVal;
                }
            }
            catch
            {
                // Tick text that Int64.Parse rejects, being empty, non-numeric or out of range,
                // ends here as -29 with lastVal unchanged.
                ulError = 1;
                nPos = -29;

                return lastVal;
            }
        }

        /// <summary>
        /// Splits off the tick argument of elapsedtime as raw text. It searches for ";" anywhere in
        /// the rest of the expression and uses ")" only when there is no ";" at all, so
        /// "123;act_s)" yields "123" and leaves ";act_s)". With neither delimiter it sets -30 and
        /// returns null.
        /// </summary>
        private static string GetTimeTicksString(ref string szExpr, ref UInt64 ulError, ref Int16 nPos)
        {
            int nTimeEnd = -1;
            nTimeEnd = szExpr.IndexOf(";");
            if (nTimeEnd == -1)
            {
                nTimeEnd = szExpr.IndexOf(")");
            }
            if (nTimeEnd != -1)
            {
                string stringTimeTicksString = szExpr.Substring(0, nTimeEnd);
                szExpr = szExpr.Substring(nTimeEnd);
                return stringTimeTicksString;
            }
            else
            {
                ulError = 1;
                nPos = -30;
                return null;
            }
        }

        /// <summary>
        /// Tries the entries in array order and consumes the first one that szExpr starts with,
        /// returning it, or returns null with szExpr untouched. Because the first match wins,
        /// longer tokens must precede their prefixes in every list, and empty entries are skipped.
        /// The text is not trimmed, so a token after a blank does not match, and string.CompareTo
        /// compares using the current culture.
        /// </summary>
        private static string GetFunctionOrOperand(ref string szExpr, string[] szCompArray)
        {
            foreach (string strComp in szCompArray)
            {
                if (szExpr.Length >= strComp.Length && strComp.Length > 0)
                {
                    string sTmp = szExpr.Substring(0, strComp.Length);

                    if (sTmp.CompareTo(strComp) == 0)
                    {
                        szExpr = szExpr.Substring(strComp.Length);
                        return strComp;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Reads an optional sign, digits and at most one "." as a decimal number, stops at the
        /// first other character and consumes only what it read. The sign is accepted only before
        /// the first digit and must touch it: "-2.5" gives -2.5, while "- 3" finds no digit and
        /// gives -9. ".5" reads as 0.5, and "1e3" yields 1, leaving "e3".
        /// </summary>
        private static double Constant(ref string szExpr, ref UInt64 ulError, ref short nPos)
        {
            char cTmp;
            short nSign = 0;

            double dRetVal = 0.0;
            double dPosAfterComma = 0.0;
            bool bDigitFound = false;

            int i;
            for (i = 0; i < szExpr.Length; i++)
            {
                cTmp = szExpr[i];

                if (cTmp == 0x2b && nSign == 0) // +
                {
                    nSign = 1;
                    continue;
                }

                if (cTmp == 0x2d && nSign == 0) // -
                {
                    nSign = -1;
                    continue;
                }

                if (cTmp == 0x2e) // - Punkt
                {
                    if (dPosAfterComma == 0)
                    {
                        // dPosAfterComma is the divisor for the next fractional digit: 10, then
                        // 100, and so on, so "2.75" adds 7/10 and then 5/100.
                        dPosAfterComma = 10;
                        continue;
                    }
                    else
                    {
                        ulError = 1;
                        // A second "." is error -8, and reading stops on it.
                        nPos = -8;
                        break;
                    }
                }

                if (!char.IsDigit(cTmp))
                {
                    break;
                }

                bDigitFound = true;

                if (nSign == 0)
                {
                    nSign = 1;
                }

                if (dPosAfterComma == 0)
                {
                    // The integer part accumulates as value * 10 + digit: "42" gives 4, then 42.
                    dRetVal = (dRetVal * 10.0) + (double)cTmp - 0x30;
                }
                else
                {
                    dRetVal += (double)(cTmp - 0x30) / dPosAfterComma;
                    dPosAfterComma = dPosAfterComma * 10.0;
                }
            }

            // The sign is applied only when a digit was read and no error occurred; nSign is at
            // least 1 once a digit is read, so unsigned numbers keep their value.
            if (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR)
            {
                if (!bDigitFound)
                {
                    ulError = 1;
                    nPos = -9;
                }
                else
                {
                    dRetVal *= nSign;
                }
            }

            // Consumes exactly the characters inspected; after the second-dot error the rest
            // starts at that dot.
            szExpr = szExpr.Substring(i);

            return dRetVal;
        }




        /// <summary>
        /// Checks a formula without its run-time inputs and returns an error code: PARSER_NOERROR,
        /// 1 from the parse, 9 for unparsed trailing text, 12 for a #PID with no matching row in
        /// dt, or 15 when an exception is caught. nPos then holds a negative code from the parse
        /// or, for 9 and 12, a character index.
        /// </summary>
        public UInt64 CheckFormularExpression(string szExpr, ref Int16 nPos, System.Data.DataTable dt)
        {
            string OrgString = szExpr;
            UInt64 ulError = (UInt64)eParserErrorCodes.PARSER_NOERROR;

            // nPos changes only on failure, so a blank formula and a successful check both report
            // 0.
            nPos = 0;

            // Unlike EvaluateFormel, a null or blank formula counts as valid.
            if (szExpr == null || szExpr.Trim() == "")
            {
                return ulError;
            }

            try
            {
                string szOrgExpr = szExpr;

                int nPosIndex = szExpr.IndexOf("#PID");

                #region [CHECK FOR #PID]

                string pid = null;
                string curFilter;

                // Default string for times()
                string timeTicks = HighResClock.NowTicks.ToString();

                // Replace space
                szExpr = szExpr.Replace(" ", "");

                // Replace time calculations
                szExpr = szExpr.Replace("times(", "times(#.;");
                // Each time function gets a first argument of 1 in front of the user's own
                // arguments, by way of the "#." marker replaced below: "sawtooth(2;10)" is checked
                // as "sawtooth(1;2;10)" and "times(h)" as "times(1;h)".
                szExpr = szExpr.Replace("sawtooth(", "sawtooth(#.;");
                // elapsedtime also receives the current tick count as its second argument, so
                // "elapsedtime(sum_s)" is checked as elapsedtime(1;ticks;sum_s) and Int64.Parse
                // gets a valid number.
                szExpr = szExpr.Replace("elapsedtime(", "elapsedtime(#.;" + timeTicks + ";");
                // toggle(a;b) becomes toggle(1;a;b); gradient gets the marker without a separator,
                // so "gradient(5)" is checked as "gradient(15)".
                szExpr = szExpr.Replace("toggle(", "toggle(#.;");

                // Gradient set a dummy value only
                szExpr = szExpr.Replace("gradient(", "gradient(#.");

                // remove dummy markers for times
                // after these the szOrgExpr is not valid anymore so we use the szExpr directly
                szExpr = szExpr.Replace("#.", "1");

                // Each pass handles one PID: the digits after "#PID" are looked up in dt and, if a
                // row exists, every occurrence of that exact reference is replaced at once, so the
                // next IndexOf finds a different PID or none. A "#PID" without digits ends the
                // loop and is left for the parse to reject.
                nPosIndex = szExpr.IndexOf("#PID");
                while (nPosIndex != -1)
                {
                    szOrgExpr = szExpr;
                    // Adding 4 skips the four characters of "#PID".
                    szOrgExpr = szOrgExpr.Substring(nPosIndex + 4);
                    pid = ExtractNumber(szOrgExpr);
                    if (pid != null)
                    {
                        curFilter = "PID = " + pid;
                        szOrgExpr = szOrgExpr.Substring(pid.Length);
                        // DataTable.Select filter; once a reference is found, dt must not be null
                        // and must have a PID column. Only whether a row exists matters.
                        System.Data.DataRow[] dr_Array = dt.Select(curFilter);
                        if (dr_Array.Length > 0)
                        {
                            System.Data.DataRow dr = dr_Array[0];
                            // The replacement is as long as the reference: "#PID12" becomes
                            // "12.000", so the text after it does not shift and the formula is
                            // checked with each PID's own number as its value.
                            string valuePid = MakeValueForPID(pid, pid.Length + 4);
                            // The negative lookahead keeps "#PID1" from matching the start of
                            // "#PID12".
                            szExpr = System.Text.RegularExpressions.Regex.Replace(szExpr, "#PID" + pid + "(?!\\d)", valuePid);
                        }
                        else
                        {
                            ulError = 12;
                            // The index is into the rewritten text, with blanks removed and
                            // markers inserted, not into the formula as given.
                            nPos = (Int16)nPosIndex;
                            return ulError;
                        }

                        nPosIndex = szExpr.IndexOf("#PID");
                    }
                    else
                    {
                        break;
                    }
                }

                #endregion

                // The parse must start from PARSER_NOERROR, since no level resets the code.
                ulError = (UInt64)eParserErrorCodes.PARSER_NOERROR;

                // szExpr comes back holding whatever the parser did not consume.
                EvaluateFormelForCheck(ref szExpr, ref ulError, ref nPos);
                if (szExpr.Trim() != "")
                {
                    if (ulError == (UInt64)eParserErrorCodes.PARSER_NOERROR)
                    {
                        // Leftover text with no parse error means the parser stopped early, as in
                        // "2)", which leaves ")".
                        ulError = 9;
                    }
                    // Locates the leftover in the original formula; IndexOf returns -1 when the
                    // rewriting changed it so that it no longer occurs there verbatim.
                    nPos = (short)OrgString.IndexOf(szExpr);
                }
            }

            catch (Exception e)
            {
                // Exceptions, such as those from dt.Select with a null table or a missing PID
                // column, are shown to the user and reported as 15.
                MessageBox.Show(e.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
                ulError = 15;
            }

            return ulError;
        }


        /// <summary>
        /// Returns the leading run of characters that char.IsNumber accepts, or null, not an empty
        /// string, when the first character is not one: "12+3" gives "12".
        /// </summary>
        private string ExtractNumber(string szValStr)
        {
            string pid = null;

            for (int i = 0; i < szValStr.Length; i++)
            {
                if (char.IsNumber(szValStr, i))
                {
                    pid += szValStr.Substring(i, 1);
                }
                else
                {
                    break;
                }
            }

            return pid;
        }

        /// <summary>
        /// Pads szPid with "." and zeros up to nLen characters: ("12", 6) gives "12.000", whose
        /// numeric value is still that of szPid. A szPid already nLen long is returned unchanged.
        /// </summary>
        private string MakeValueForPID(string szPid, int nLen)
        {
            string retValue = szPid;

            if (retValue.Length < nLen)
            {
                retValue = retValue + ".";
                while (retValue.Length < nLen)
                {
                    retValue = retValue + "0";
                }
            }
            return retValue;
        }
    }
}
