/*
 * Evaluates a formula string to a double by recursive descent, with one private method per
 * precedence level, each calling the next tighter one: ||, &&, |, ^, &, comparisons, + and -, then
 * *, /, % and MOD, and finally Faktor for parentheses, named functions and numeric literals. The
 * unread rest of the formula is passed by ref through every method, and each step cuts off what it
 * consumed, so the order of calls is the order of reading. The error flag ulError and the code
 * nPos are shared by ref in the same way, and the operator loops stop once ulError is nonzero.
 * GetFunctionOrOperand is the only tokenizer. Logical and comparison results are 1 or 0, and any
 * nonzero operand counts as true.
 */
using System;
using TordeVel;

namespace SyreFen
{
    /// <summary>
    /// Holds only the optional cache used to log exceptions; all parsing helpers are static and use
    /// no instance state.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class FormelParser
    {
        /// <summary>
        /// May be null, in which case exceptions are still turned into ulError 1 but are not
        /// logged.
        /// </summary>
        SytaLin.Cache m_cache;

        public FormelParser(SytaLin.Cache cache)
        {
            m_cache = cache;
        }
        #region Formelverarbeitung
        /// <summary>
        /// Ausdruck einer Formel auswerten
        /// </summary>
        /// <param name="szExpr">Der zu evaluierende String</param>
        /// <param name="ulError">0: keine Fehler
        ///                      1: Fehler</param>
        /// <param name="nPos">0: kein Fehler
        ///-5: syntaxfehler im BedingtesOR
        ///-6: syntaxfehler im BedingtesAND
        ///-7: syntaxfehler im ArithmExp
        ///-8: syntaxfehler im Term
        ///-9: syntaxfehler im Faktor
        ///-10: klammerfehler im Faktor
        ///-11: sqrt fehler wenn argument <0
        ///-13: pw fehler zb pw(-1,0.5)
        ///-14: pw ohne zweites Argument
        ///-15: sin fehlerhaft oder unvollständig
        ///-16: cos fehlerhaft oder unvollständig
        ///-17: tan oder asin fehlerhaft oder unvollständig
        ///-19: acos fehlerhaft oder unvollständig
        ///-20: atan fehlerhaft oder unvollständig
        ///-21: sawtooth - unvollständig
        ///-22: toggle - 3.Parameter fehlt
        ///-23: toggle - 2.Parameter fehlt
        ///-24: times - Parameter fehlt
        ///-25: times - unvollständig
        ///-26: elapsedtime - falscher Parameter
        ///-27: elapsedtime - unvollständig
        ///-29: elapsedtime - falsche Berechnung
        ///-30: elapsedtime - falsche Berechnung</param>
        /// <returns>Das berechnete Ergebnis</returns>
        public double EvaluateFormel(string szExpr, ref ulong ulError, ref short nPos)
        {
            double dValue = 0.0;

            // The parser consumes and shortens this local trimmed copy through ref parameters, so
            // the caller's string is not changed.
            string sExpr = szExpr.Trim();
            try
            {
                if (sExpr.Length > 0)
                {
                    // ulError is only ever set to 1 in this class and never cleared, so it must be
                    // 0 on entry or the operator loops will not run past the first operand.
                    dValue = BedingtesOR(ref sExpr,ref ulError,ref nPos);
                }
                else
                {
                    // A blank formula gives result 0 and ulError 1 but leaves nPos as the caller
                    // passed it.
                    ulError = 1;
                }
            }
            catch (Exception e)
            {

                // Exceptions from deeper steps are logged with level 1 when a cache exists, then
                // reported as ulError 1 with result 0; nPos keeps whatever a deeper step had set.
                if (m_cache != null)
                {
                    m_cache.AddMessageToLogFile(1, "(FP1)Exception: " + e.Message);
                }
                ulError = 1;
                dValue = 0.0;
            }
            return dValue;
        }

        /// <summary>
        /// Lowest precedence level; both sides are always parsed, because the right operand must be
        /// consumed from the text even when the left is already true, e.g. "0 || 3" gives 0 and 3,
        /// so the result is 1.
        /// </summary>
        private static double BedingtesOR(ref string szExpr, ref ulong ulError,ref short nPos)
        {
            string[] szFunOrOP = { "||", "" };
            double dValue;
            double dValue2;

            // Trimming here matters on the recursive entry from Faktor after "(" or ";".
            szExpr = szExpr.Trim();
            dValue = BedingtesAND(ref szExpr, ref ulError, ref nPos);
            while ((ulError == 0) && (GetFunctionOrOperand(ref szExpr, szFunOrOP) != null))
            {
                dValue2 = BedingtesAND(ref szExpr, ref ulError, ref nPos);
                if (ulError == 0)
                {
                    bool b1 = dValue != 0.0;
                    bool b2 = dValue2 != 0.0;

                    dValue = (b1 || b2) ? 1 : 0;
                }
            }

            return dValue;
        }

        /// <summary>
        /// Same loop as BedingtesOR one level tighter, e.g. "2 &amp;&amp; 0.5" gives 1 because both
        /// are nonzero, and "2 &amp;&amp; 0" gives 0.
        /// </summary>
        private static double BedingtesAND(ref string szExpr, ref ulong ulError,ref short nPos)
        {
            string[] szFunOrOP = { "&&", "" };
            double dValue;
            double dValue2;

            dValue = BinaeresOR(ref szExpr, ref ulError,ref nPos);
            while ((ulError == 0) && (GetFunctionOrOperand(ref szExpr, szFunOrOP) != null))
            {
                dValue2 = BinaeresOR(ref szExpr, ref ulError,ref nPos);
                if (ulError == 0)
                {
                    bool b1 = dValue != 0.0;
                    bool b2 = dValue2 != 0.0;

                    dValue = (b1 && b2) ? 1 : 0;
                }
            }

            return dValue;
        }

        /// <summary>
        /// Operands are truncated to long before the bitwise OR, e.g. "5.7 | 2" becomes 5 | 2 = 7.
        /// </summary>
        private static double BinaeresOR(ref string szExpr, ref ulong ulError,ref short nPos)
        {
            string[] szFunOrOP = { "|", "" };
            double dValue;
            double dValue2;

            dValue = BinaeresXOR(ref szExpr, ref ulError,ref nPos);
            // Without the "||" check the tokenizer would take the first character of "||" as "|",
            // leaving "|..." for Faktor, which cannot parse it; the guard returns control to
            // BedingtesOR instead.
            while ((ulError == 0) && !szExpr.TrimStart().StartsWith("||", StringComparison.Ordinal) && (GetFunctionOrOperand(ref szExpr, szFunOrOP) != null))
            {
                dValue2 = BinaeresXOR(ref szExpr, ref ulError, ref nPos);
                if (ulError == 0)
                {
                    dValue = (double)((long)dValue | (long)dValue2);
                }
            }

            return dValue;
        }

        /// <summary>
        /// "^" is bitwise XOR on long-truncated operands, not a power (power is the pow function),
        /// e.g. "6 ^ 3" gives 5.
        /// </summary>
        private static double BinaeresXOR(ref string szExpr, ref ulong ulError,ref short nPos)
        {
            string[] szFunOrOP = { "^", "" };
            double dValue;
            double dValue2;

            dValue = BinaeresAND(ref szExpr, ref ulError, ref nPos);
            while ((ulError == 0) && (GetFunctionOrOperand(ref szExpr, szFunOrOP) != null))
            {
                dValue2 = BinaeresAND(ref szExpr, ref ulError, ref nPos);
                if (ulError == 0)
                {
                    dValue = (double)((long)dValue ^ (long)dValue2);
                }
            }

            return dValue;
        }

        /// <summary>
        /// Bitwise AND on long-truncated operands, e.g. "6 &amp; 3" gives 2 and "6.9 &amp; 3.9"
        /// also gives 2.
        /// </summary>
        private static double BinaeresAND(ref string szExpr, ref ulong ulError,ref short nPos)
        {
            string[] szFunOrOP = { "&", "" };
            double dValue;
            double dValue2;

            dValue = CMP(ref szExpr, ref ulError, ref nPos);
            // Mirrors the "||" guard in BinaeresOR so that "&&" stays whole for BedingtesAND.
            while ((ulError == 0) && !szExpr.TrimStart().StartsWith("&&", StringComparison.Ordinal) && (GetFunctionOrOperand(ref szExpr, szFunOrOP) != null))
            {
                dValue2 = CMP(ref szExpr, ref ulError, ref nPos);
                if (ulError == 0)
                {
                    dValue = (double)((long)dValue & (long)dValue2);
                }
            }

            return dValue;
        }

        /// <summary>
        /// Comparisons are evaluated left to right and yield 1 or 0, so "1 &lt; 2 &lt; 3" becomes
        /// (1) &lt; 3, which is 1.
        /// </summary>
        private static double CMP(ref string szExpr, ref ulong ulError, ref short nPos)
        {
            // Two-character operators come first because the tokenizer takes the first matching
            // prefix; with ">" listed before ">=", "a >= b" would read ">" and leave "=b" for
            // ArithmExp.
            string[] szFunOrOP = { ">=","<=","<>", ">", "<", "=", "" };
            string szCompOP = "";
            double dValue2;

            double dValue = ArithmExp(ref szExpr, ref ulError, ref nPos);
            while ((ulError == 0) && ((szCompOP = GetFunctionOrOperand(ref szExpr, szFunOrOP)) != null))
            {
                dValue2 = ArithmExp(ref szExpr, ref ulError, ref nPos);
                if (ulError == 0)
                {
                    switch (szCompOP)
                    {
                        case ">=":
                            dValue = (dValue >= dValue2) ? 1 : 0;
                            break;
                        case "<=":
                            dValue = (dValue <= dValue2) ? 1 : 0;
                            break;
                        case "<>":
                            dValue = (dValue != dValue2) ? 1 : 0;
                            break;
                        case ">":
                            dValue = (dValue > dValue2) ? 1 : 0;
                            break;
                        case "<":
                            dValue = (dValue < dValue2) ? 1 : 0;
                            break;
                        // Equality is an exact double comparison, so "0.1+0.2 = 0.3" yields 0.
                        case "=":
                            dValue = (dValue == dValue2) ? 1 : 0;
                            break;
                    }
                }
                else
                {
                    // On an error in the right operand the comparison result is forced to 0, and
                    // the loop then ends because ulError is set.
                    dValue = 0;
                }
            }

            return dValue;
        }

        /// <summary>
        /// Left-associative: "10 - 3 - 2" computes (10 - 3) - 2 = 5. A leading sign on a number is
        /// read by Constant, which is why "2*-3" also works.
        /// </summary>
        private static double ArithmExp(ref string szExpr, ref ulong ulError, ref short nPos)
        {
            string[] szFunOrOP = { "+", "-", "" };
            string szCompOP = "";

            double dValue = Term(ref szExpr, ref ulError, ref nPos);
            while ((ulError == 0) && ((szCompOP = GetFunctionOrOperand(ref szExpr, szFunOrOP)) != null))
            {
                double dValue2 = Term(ref szExpr, ref ulError, ref nPos);
                if (ulError == 0)
                {
                    switch (szCompOP)
                    {
                        case "+":
                            dValue += dValue2;
                            break;

                        case "-":
                            dValue -= dValue2;
                            break;
                    }
                }
            }

            return dValue;
        }

        /// <summary>
        /// Same left-to-right loop for multiplicative operators; "MOD" is matched only in
        /// uppercase, as the comparison in GetFunctionOrOperand is case-sensitive.
        /// </summary>
        private static double Term(ref string szExpr, ref ulong ulError, ref short nPos)
        {
            string[] szFunOrOP = { "*", "/", "%", "MOD", "" };
            string szCompOP = "";

            double dValue = Faktor(ref szExpr, ref ulError, ref nPos);
            while ((ulError == 0) && ((szCompOP = GetFunctionOrOperand(ref szExpr, szFunOrOP)) != null))
            {
                double dValue2 = Faktor(ref szExpr, ref ulError, ref nPos);
                if (ulError == 0)
                {
                    switch (szCompOP)
                    {
                        case "*":
                            dValue *= dValue2;
                            break;

                        case "/":
                            // A zero divisor sets ulError to 1 without an nPos code and keeps the
                            // left operand as dValue.
                            if (dValue2 != 0)
                                dValue /= dValue2;
                            else
                                ulError = 1;
                            break;

                        case "MOD":
                        case "%":
                            if (dValue2 != 0)
                            {
								// Both operands are truncated to long first, so "7.9 % 3" gives 7
								// % 3 = 1, and the sign follows the dividend: "-7 % 3" gives -1.
								dValue = (long)dValue % (long)dValue2;
                            }
                            else
                                ulError = 1;
                            break;
                    }
                }
            }

            return dValue;
        }

        private static double Faktor(ref string szExpr, ref ulong ulError, ref short nPos)
        {
            string[] szExprOP = { ";", "" };
            string[] szBedingt = { "(", "" };
            string[] szBedingt2 = { ")", "" };
            // Longer names precede their prefixes ("min" and "ms" before "m"), since the first
            // matching entry wins.
            string[] szTimeFunction = {"d","min","ms","m","y","h","s","ticks","totalms","totalsec", "" };
            // "summs", "summin" and "sumh" precede "sum", and likewise for "act", so the short
            // names cannot swallow the start of the longer ones.
            string[] szTimeOPFunction = { "summs", "summin", "sumh", "sum", "actms", "actmin", "acth", "act", "" };
            // "sqrt" must stay before "sqr", or "sqrt(" would be read as "sqr" followed by "t(".
            string[] szFunktionen = {"sqrt", "log", "ln", "exp", "fabs", "sqr", "pow", 
								            "sin", "cos", "tan", "asin", "acos", "atan",
								            "sawtooth", "toggle",
                                            "times","elapsedtime" };
            double dSin;
            double dOp1 = 0;
            double dOp2 = 0;


            double dValue = 0;
			string szTimeOP;

            szExpr = szExpr.Trim();
            // A parenthesized subexpression restarts at the lowest precedence level and must be
            // closed by ")", otherwise nPos -10.
            if (GetFunctionOrOperand(ref szExpr, szBedingt) != null)
            {
                dValue = BedingtesOR(ref szExpr, ref ulError,ref nPos);
                if ((ulError == 0) && (GetFunctionOrOperand(ref szExpr, szBedingt2) == null))
                {
                    ulError = 1;
                    dValue = 0;
                    nPos = -10;
                }
            }
            else
            {
                // Names are matched as text prefixes before any number is tried; when no name
                // matches, the text goes to Constant as a numeric literal.
                string szFunktion = GetFunctionOrOperand(ref szExpr, szFunktionen);
                if (szFunktion != null)
                {
                    // The opening "(" must directly follow the name, with only whitespace between.
                    if (GetFunctionOrOperand(ref szExpr, szBedingt) != null)
                    {
                        // The first argument is a full expression; ";" is no operator at any
                        // level, so it ends the argument and stays in the text for the
                        // function-specific steps below.
                        dValue = BedingtesOR(ref szExpr, ref ulError,ref nPos);
                        if (ulError == 0)
                        {
							switch(szFunktion)
							{
								case "sqrt":
									// Negative arguments to sqrt, log and ln all report the same
									// code -11.
									if (dValue < 0)
									{
										ulError = 1;
										nPos = -11;
									}
									else
									{
										dValue = Math.Sqrt(dValue);
									}
									break;
								case "log":
									if (dValue < 0)
									{
										ulError = 1;
										nPos = -11;
									}
									else
										dValue = Math.Log10(dValue);
									break;
								case "ln":
									if (dValue < 0)
									{
										ulError = 1;
										nPos = -11;
									}
									else
										dValue = Math.Log(dValue);
									break;
								case "exp":
									dValue = Math.Exp(dValue);
									break;
								case "fabs":
									dValue = Math.Abs(dValue);
									break;
								case "sqr":
									dValue *= dValue;
									break;
								case "pow":
									// pow takes its exponent as a second argument after ";";
									// without one, nPos is -14.
									if (GetFunctionOrOperand(ref szExpr, szExprOP) != null)
									{
										dOp1 = BedingtesOR(ref szExpr,ref ulError, ref nPos);
										if (ulError == 0)
										{
											dValue = Math.Pow(dValue, dOp1);
											//NaN ==> Not a number - falsche Logarithmen werden abgefangen
											if ((double.IsNaN(dValue)) ||
                                                (double.IsNegativeInfinity(dValue)) ||
                                                (double.IsPositiveInfinity(dValue)))
											{
												dValue = 0;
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
									dSin = Math.Sin(dValue);
									// Math.Sin returns NaN for a NaN or infinite argument; only
									// that case is reported, with -15.
									if (Double.IsNaN(dSin))
									{
										dValue = 0;
										ulError = 1;
										nPos = -15;
									}
									else
										dValue = dSin;
									break;
								case "cos":
									dSin = Math.Cos(dValue);
									if (Double.IsNaN(dSin))
									{
										dValue = 0;
										ulError = 1;
										nPos = -16;
									}
									else
										dValue = dSin;
									break;
								case "tan":
									dSin = Math.Tan(dValue);
									if (Double.IsNaN(dSin))
									{
										dValue = 0;
										ulError = 1;
										nPos = -17;
									}
									else
										dValue = dSin;
									break;
								case "asin":
									// asin of a value outside -1..1 is NaN and reports -17, the
									// same code as tan.
									dSin = Math.Asin(dValue);
									if (Double.IsNaN(dSin))
									{
										dValue = 0;
										ulError = 1;
										nPos = -17;
									}
									else
										dValue = dSin;
									break;
								case "acos":
									dSin = Math.Acos(dValue);
									if (Double.IsNaN(dSin))
									{
										dValue = 0;
										ulError = 1;
										nPos = -19;
									}
									else
										dValue = dSin;
									break;
								case "atan":
									dSin = Math.Atan(dValue);
									if (Double.IsNaN(dSin))
									{
										dValue = 0;
										ulError = 1;
										nPos = -20;
									}
									else
										dValue = dSin;
									break;
								// sawtooth ist keine vordefinierte Funktion
								// sie soll einen Wert bis zu einem Maximum
								// als Sägezahn simulieren
								case "sawtooth":
									// sawtooth(v; step; max) returns v + step, or 0 once that sum
									// exceeds max, e.g. sawtooth(4;2;10) gives 6 and
									// sawtooth(9;2;10) gives 0 because 11 > 10.
									if (GetFunctionOrOperand(ref szExpr, szExprOP) != null)
									{
										dOp1 = BedingtesOR(ref szExpr,ref ulError, ref nPos);
										if (ulError == 0)
										{
											if (GetFunctionOrOperand(ref szExpr, szExprOP) != null)
											{
												dOp2 = BedingtesOR(ref szExpr,ref ulError, ref nPos);
												if (ulError == 0)
												{
													dValue = dValue + dOp1;
													if (dValue > dOp2)
														dValue = 0.0;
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
									// toggle(v; a; b) returns a when v differs from a and b
									// otherwise, e.g. toggle(0;1;0) gives 1 and toggle(1;1;0)
									// gives 0. A missing first ";" sets -23, a missing second one
									// -22.
									if (GetFunctionOrOperand(ref szExpr, szExprOP) != null)
									{
										dOp1 = BedingtesOR(ref szExpr,ref ulError, ref nPos);
										if (ulError == 0)
										{
											if (GetFunctionOrOperand(ref szExpr, szExprOP) != null)
											{
												dOp2 = BedingtesOR(ref szExpr,ref ulError, ref nPos);
												if (ulError == 0)
												{
													if (dValue != dOp1)
														dValue = dOp1;
													else
														dValue = dOp2;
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
								// Zeitfunktionen
								case "times":
									// times(x; unit) parses x but replaces it with the clock value
									// for the unit, e.g. times(0;h) yields the current hour; a
									// missing ";" sets -25 and an unknown unit -24.
									if (GetFunctionOrOperand(ref szExpr, szExprOP) != null)
									{
										szTimeOP = GetFunctionOrOperand(ref szExpr, szTimeFunction);
										if (szTimeOP != null)
										{
											dValue = GetRequiredTimeValue(szTimeOP);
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

                                    // elapsedtime(v; ticks; op [; factor]) passes v as the
                                    // previous value for the sum variants; a missing first ";"
                                    // sets -27.
                                    if (GetFunctionOrOperand(ref szExpr, szExprOP) != null)
                                    {
                                        // The tick argument is taken as raw text, not evaluated,
                                        // and is parsed later in GetElapsedTimeValue.
                                        string szTimeTicks = GetTimeTicksString(ref szExpr,ref ulError,ref nPos);
                                        if (ulError == 0)
                                        {

                                            if (GetFunctionOrOperand(ref szExpr, szExprOP) != null)
                                            {
                                                szTimeOP = GetFunctionOrOperand(ref szExpr, szTimeOPFunction);
                                                if (szTimeOP != null)
                                                {
                                                    // The optional factor defaults to 1; since it
                                                    // multiplies the result, a factor of 0 yields 0.
                                                    dOp1 = 1;
                                                    if (GetFunctionOrOperand(ref szExpr, szExprOP) != null)
                                                    {
                                                        dOp1 = BedingtesOR(ref szExpr, ref ulError, ref nPos);
                                                    }
                                                    dValue = GetElapsedTimeValue(szTimeOP, dValue, szTimeTicks, dOp1,ref ulError, ref nPos);
                                                }
                                            }
                                            else
                                            {
                                                // Reached when no ";" follows the tick text; nPos
                                                // -26.
                                                ulError = 1;
                                                nPos = -26;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        ulError = 1;
                                        nPos = -27;
                                    }
                                    break;
							}
                            if (ulError == 0)
                            {
                                // After any function the closing ")" is required; this reports
                                // -16, the same code used for a failed cos.
                                if (GetFunctionOrOperand(ref szExpr, szBedingt2) == null)
                                {
                                    ulError = 1;
                                    nPos = -16;
                                }
                            }
                        }
                    }
                    else
                    {
                        // A function name not followed by "(" reports -15, a code also used by
                        // sin.
                        ulError = 1;
                        nPos = -15;
                        dValue = 0;
                    }
                }
                else
                    dValue = Constant(ref szExpr,ref ulError, ref nPos);
            }

            return dValue;

        }

        /// <summary>
        /// Maps a unit name to a value from HighResClock; "totalsec" is the "totalms" value divided
        /// by 1000.0, and a name without a case yields 0.
        /// </summary>
        private static double GetRequiredTimeValue(string szTimeOP)
        {
            switch(szTimeOP)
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
                case "totalms":
                    return HighResClock.TicksToMs(HighResClock.NowTicks);
                case "totalsec":
                    return HighResClock.TicksToMs(HighResClock.NowTicks) / 1000.0;
            }
            return 0;
        }

        /// <summary>
        /// The "act" variants return the span since the parsed tick value in seconds, milliseconds,
        /// minutes or hours, times resetVal; the "sum" variants first add lastVal. Example: lastVal
        /// 10, a span of 2.5 s and "sum" give 12.5 with resetVal 1, and 0 with resetVal 0.
        /// </summary>
        private static double GetElapsedTimeValue(string szTimeOP, double lastVal, string lastTimeVal,double resetVal,ref ulong ulError, ref short nPos)
        {

            long tickValue;
            TimeSpan span;
            double val;

            try
            {
                // long.Parse throws on text that is not an integer, including surrounding blanks
                // or an empty string; the catch below then sets -29 and returns lastVal unchanged.
                tickValue = long.Parse(lastTimeVal);
                switch (szTimeOP)
                {
                    case "act":
                        span = HighResClock.CalcTimeSpan(tickValue);
                        val = span.TotalSeconds * resetVal;
                        return val;
                    case "actms":
                        span = HighResClock.CalcTimeSpan(tickValue);
                        val = span.TotalMilliseconds * resetVal;
                        return val;
                    case "actmin":
                        span = HighResClock.CalcTimeSpan(tickValue);
                        val = span.TotalMinutes * resetVal;
                        return val;
                    case "acth":
                        span = HighResClock.CalcTimeSpan(tickValue);
                        val = span.TotalHours * resetVal;
                        return val;
                    case "sum":
                        span = HighResClock.CalcTimeSpan(tickValue);
                        val = (lastVal + span.TotalSeconds) * resetVal;
                        return val;
                    case "summs":
                        span = HighResClock.CalcTimeSpan(tickValue);
                        val = (lastVal + span.TotalMilliseconds) * resetVal;
                        return val;
                    case "summin":
                        span = HighResClock.CalcTimeSpan(tickValue);
                        val = (lastVal + span.TotalMinutes) * resetVal;
                        return val;
                    case "sumh":
                        span = HighResClock.CalcTimeSpan(tickValue);
                        val = (lastVal + span.TotalHours) * resetVal;
                        return val;
                    default:
                        // The default branch sets ulError without an nPos code.
                        ulError = 1;
                        return lastVal;
                }
            }
            catch
            {
                ulError = 1;
                nPos = -29;
                return lastVal;
            }

        }

        /// <summary>
        /// Returns the text up to the first ";" in the rest, or up to the first ")" when there is
        /// none, and leaves that delimiter in szExpr for the caller to consume. Example:
        /// "123456;act)" returns "123456" and leaves ";act)".
        /// </summary>
        private static string GetTimeTicksString(ref string szExpr,ref ulong ulError, ref short nPos)
        {
            int index = -1;
            string szRet;
            index = szExpr.IndexOf(";");
            if (index == -1)
            {
                index = szExpr.IndexOf(")");
            }

            if (index != -1)
            {
                szRet = szExpr.Substring(0, index);
                szExpr = szExpr.Substring(index);
                return szRet;
            }
            // With neither delimiter present the result is null, with nPos -30.
            ulError = 1;
            nPos = -30;
            return null;
        }

        /// <summary>
        /// Reads an unsigned decimal literal with an optional leading sign, character by character,
        /// and stops at the first character that cannot continue it.
        /// </summary>
        private static double Constant(ref string szExpr, ref ulong ulError,ref short nPos)
        {
            byte Sign = 0;
            bool digit = false;
            double Value = 0, Divider = 0;
            int i = 0;

            for (; i < szExpr.Length; i++)
            {
                char c = szExpr[i];
                // A sign is accepted only before the first digit, because a digit sets Sign to 1;
                // in "3-2" the "-" ends the literal, so ArithmExp sees the subtraction.
                if ((c == '+') && (Sign == 0))
                    Sign = 1;
                else if ((c == '-') && (Sign == 0))
                    Sign = 2;
                else if (c == '.')
                {
                    // Divider marks the fractional part; a second "." stops reading with nPos -8.
                    if (Divider == 0)
                        Divider = 10;
                    else
					{
                        ulError = 1;
						nPos = -8;
						break;
					}
                }
                else if (Char.IsDigit(c))
                {
                    digit = true;
                    if (Sign == 0)
                        Sign = 1;

                    if (Divider == 0)
                    {
                        // Integer digits shift left: "12" gives 1, then 1*10 + 2 = 12.
                        Value = Value * 10 + (double)(c - '0');
                    }
                    else
                    {
                        // Fraction digits are scaled by the growing divider: "12.5" gives 12 +
                        // 5/10 = 12.5 and Divider becomes 100.
                        Value = Value + (c - '0') / Divider;
                        Divider *= 10;
                    }
                }
                else
                    break;
            }

            if (ulError == 0)
            {
                // Text without any digit, such as "-(2)", "- 3" or "x", reports -9, so a sign
                // applies only to a numeric literal written right after it.
                if (digit == false)
                {
                    ulError = 1;
					nPos = -9;
                }
                else
                {
                    if (Sign == 2)
                    {
                        Value *= -1;
                    }

                }
            }

            // The consumed characters are removed even on error, so the rest starts at the
            // character that ended the literal.
            szExpr = szExpr.Substring(i);

            return (Value);

        }
        /// <summary>
        /// Funktion / Operator aus der Formel ausschneiden
        /// </summary>
        private static string GetFunctionOrOperand(ref string szExpr, string[] szCompArray)
        {
            // Leading whitespace is always removed, even when nothing matches, so callers may rely
            // on a left-trimmed remainder.
            szExpr = szExpr.TrimStart();
            foreach (string s in szCompArray)
            {
                // Entries are tried in array order and the first prefix match wins; the empty
                // string at each array's end is skipped by the length check.
                if ((szExpr.Length >= s.Length) && (s.Length > 0))
                {
                    string ssub = szExpr.Substring(0, s.Length);
                    // CompareTo is a culture-aware, case-sensitive comparison of the prefix; on a
                    // match only that token is cut off, otherwise null is returned and the text
                    // keeps its content.
                    if (ssub.CompareTo(s) == 0)
                    {
                        szExpr = szExpr.Substring(s.Length);
                        return s;
                    }
                }
            }
            return null;
        }
        #endregion Formelverarbeitung
	}
}
