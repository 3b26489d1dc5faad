/*
 * Evaluates arithmetic and logical formulas by recursive descent over a string that each level
 * shortens by the text it consumes, reporting parse errors through a numeric code passed by
 * reference. Precedence runs from || (lowest) through &&, |, ^, &, comparisons, + and -, and *, /
 * and %/MOD, down to parentheses, the functions sqrt, log, ln, exp, fabs, sqr and pow, and signed
 * decimal numbers. CheckFormularExpression first swaps #PID references found in the DataTable for
 * numeric placeholders, then parses and reports any unparsed rest. Comparisons and logical
 * operators yield 1.0 or 0.0, and bit operators work on values truncated to long.
 */
using System;
using System.Data;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace SyreFen
{
	#region FormelPasrser API
	[ComVisible(false)]
	public class FormelParser
	{

		#region Members
		/// <summary>
		/// Searched by CheckFormularExpression for rows whose PID matches a #PID reference; formula
		/// evaluation itself does not read it.
		/// </summary>
		private DataTable m_dt;
		#endregion

		#region API Functions

		public FormelParser(DataTable dt)
		{
			m_dt = dt;
		}

		/// <summary>
		/// ulError must be 0 on entry, because every level only keeps parsing while it is 0. Text
		/// left after the parsed part is not reported here, so "2 3" gives 2 with no error;
		/// CheckFormularExpression is where a leftover rest becomes an error.
		/// </summary>
		public double EvaluateFormel(string szExpr,ref ulong ulError)
			//evalute szExpr with built-in error handling.  ulError receives the parsing
			//error if any.
		{

			double result = 0.0;

			string s = szExpr.Trim();
			try
			{
				if(s.Length>0)
					result = BedingtesOR(ref s,ref ulError);
				else
					ulError = 1;
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
				//Fehler in s, z.b. bei DIV0
				result = 0.0;
				ulError = 15;	//Unzulässige Berechnung im Ausdruck
			}
			return result;
		}

		#endregion

		#region Parser Functions

		/// <summary>
		/// Evaluate the formel and leave the unparsed rest in szFormel
		/// </summary>
		/// <param name="szFormel">Expression to be evaluated</param>
		/// <param name="ulError">Parse error if there was one</param>
		/// <returns>Value of the expression</returns>
		private double EvaluateFormelForCheck(ref string szFormel,ref ulong ulError)
		{

			// Unlike EvaluateFormel, the trimmed and consumed string flows back to the caller, so
			// CheckFormularExpression can see what was left unparsed.
			double result = 0.0;

			szFormel = szFormel.Trim();
			try
			{
				if(szFormel.Length>0)
					result = BedingtesOR(ref szFormel,ref ulError);
				else
					ulError = 1;
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
				//Fehler in s, z.b. bei DIV0
				result = 0.0;
				ulError = 15;	//Unzulässige Berechnung im Ausdruck
			}
			return result;
		}

		/// <summary>
		/// Both operands are always evaluated, with no short circuit, and the result is 1.0 if
		/// either is nonzero; "0 || 3" gives 1.0.
		/// </summary>
		private static double BedingtesOR(ref string szExpr,ref ulong ulError)
		{

			string[] opArray = {"||",""};
			double term,exp;
			bool bexp,btrm;

			szExpr = szExpr.Trim();
			term = BedingtesAND(ref szExpr,ref ulError);

			szExpr = szExpr.Trim();
			while(ulError==0 && GetFunctionOrOperand(ref szExpr,opArray)!=null)
			{
				exp = BedingtesAND(ref szExpr,ref ulError);
				if(ulError==0)
				{
					bexp = exp==0?false:true;
					btrm = term==0?false:true;
					term = (!bexp && !btrm)?0.0:1.0;
				}
			}
			return(term);
		}
		
		/// <summary>
		/// Same pattern as BedingtesOR with &amp;&amp;: 1.0 only when both operands are nonzero.
		/// </summary>
		private static double BedingtesAND(ref string szExpr,ref ulong ulError)
		{
			string[] opArray = {"&&",""};
			double term,exp;
			bool bexp,btrm;

			term = BinaeresOR(ref szExpr,ref ulError);

			szExpr = szExpr.Trim();
			while(ulError==0 && GetFunctionOrOperand(ref szExpr,opArray)!=null)
			{
				exp = BinaeresOR(ref szExpr,ref ulError);
				if(ulError==0)
				{
					bexp = exp==0?false:true;
					btrm = term==0?false:true;
					term = (!bexp || !btrm)?0.0:1.0;
				}	
			}
			return(term);
		}
		
		private static double BinaeresOR(ref string szExpr,ref ulong ulError)
		{

			string[] opArray = {"|",""};
			double term,exp;

			term = BinaeresXOR(ref szExpr,ref ulError);

			szExpr = szExpr.Trim();
			// The || guard stops a single | from consuming half of a logical OR, which BedingtesOR
			// must see intact.
			while(ulError==0 && !szExpr.StartsWith("||", StringComparison.Ordinal) && GetFunctionOrOperand(ref szExpr,opArray)!=null)
			{
				exp = BinaeresXOR(ref szExpr,ref ulError);
				if(ulError==0)
					term = (long)term | (long)exp;
			}
			return(term);
		}

		private static double BinaeresXOR(ref string szExpr,ref ulong ulError)
		{

			string[] opArray = {"^",""};
			double term,exp;

			term = BinaeresAND(ref szExpr,ref ulError);

			szExpr = szExpr.Trim();
			while(ulError==0 && GetFunctionOrOperand(ref szExpr,opArray)!=null)
			{
				exp = BinaeresAND(ref szExpr,ref ulError);
				if(ulError==0)
					term = (long)term ^ (long)exp;
			}
			return(term);
		}

		private static double BinaeresAND(ref string szExpr,ref ulong ulError)
		{

			string[] opArray = {"&",""};
			double term,exp;

			term = CMP(ref szExpr,ref ulError);

			szExpr = szExpr.Trim();
			// && is held back here for BedingtesAND in the same way as || in BinaeresOR.
			while(ulError==0 && !szExpr.StartsWith("&&", StringComparison.Ordinal) && GetFunctionOrOperand(ref szExpr,opArray)!=null)
			{
				exp = CMP(ref szExpr,ref ulError);
				if(ulError==0)
					term = (long)term & (long)exp;
			}
			return(term);
		}

		private static double CMP(ref string szExpr,ref ulong ulError)
		{
			// The first matching prefix wins, so the two-character operators must come before >, <
			// and =, or ">=" would be read as > followed by "=".
			string[] opArray = {">=","<=","<>",">","<","=",""};
			string szOp = "";

			double term;
			
			term = ArithmExp(ref szExpr, ref ulError);

			szExpr = szExpr.Trim();
			// Comparisons chain left to right on the 0/1 result: "1 < 2 < 3" is (1 < 2) = 1, then
			// 1 < 3, giving 1.0.
			while(ulError==0 && (szOp=GetFunctionOrOperand(ref szExpr,opArray))!=null)
			{
				double exp;
				exp = ArithmExp(ref szExpr,ref ulError);
				if(ulError==0)
				{
					switch(szOp)
					{
						case ">=": term = term>=exp?1.0:0.0; break;
						case "<=": term = term<=exp?1.0:0.0; break;
						case "<>": term = term!=exp?1.0:0.0; break;
						case ">" : term = term>exp ?1.0:0.0; break;
						case "<" : term = term<exp ?1.0:0.0; break;
						case "=" : term = term==exp?1.0:0.0; break;
					}
				}
				else
					term = 0.0;
			}
			return(term);
		}

		private static double ArithmExp(ref string szExpr,ref ulong ulError)
		{
			string[] opArray = {"+","-",""};
			string szOp = "";
			double term,exp;

			term = Term(ref szExpr,ref ulError);

			szExpr = szExpr.Trim();
			// + and - associate left, so "8 - 3 - 2" gives 3. A sign right after an operator is
			// read by Constant, so "2 - -3" gives 5.
			while(ulError==0 && (szOp=GetFunctionOrOperand(ref szExpr,opArray))!=null)
			{
				exp = Term(ref szExpr,ref ulError);
				if(ulError==0)
				{
					switch(szOp)
					{
						case "+":
							term += exp;
							break;
						case "-":
							term -= exp;
							break;
					}
				}
			}
			return(term);
		}

		private static double Term(ref string szExpr,ref ulong ulError)
		{
			string[] opArray = {"*","/","%","MOD",""};
			string szOp = "";
			double term,exp;

			term = Faktor(ref szExpr,ref ulError);

			szExpr = szExpr.Trim();
			while(ulError==0 && (szOp=GetFunctionOrOperand(ref szExpr,opArray))!=null)
			{
				exp = Faktor(ref szExpr,ref ulError);
				if(ulError==0)
				{
					switch(szOp)
					{
						case "*":
							term *= exp;
							break;
						case "/":
							// Division by exactly 0 sets error 1 and leaves term unchanged; the
							// loop then stops because ulError is no longer 0.
							if(exp==0)
								ulError=1;
							else
								term /= exp;
							break;
						case "MOD":
						case "%":
							if(exp==0)
								ulError=1;
							else
								term = (long)term % (long)exp;
							break;
					}
				}
			}

			return(term);
		}

		/// <summary>
		/// The form is chosen by prefix: "(" opens a nested full expression, a function name must
		/// be followed by "(", and anything else is parsed as a number by Constant. A sign before
		/// "(" or a function is not accepted here: "-(2)" reaches Constant, which stops at "(" with
		/// no digit and sets error 4.
		/// </summary>
		private static double Faktor(ref string szExpr,ref ulong ulError)
		{
			string[] cl = {";",""};
			string[] bdropen = {"(",""};
			string[] bdrzu = {")",""};
			// sqrt is listed before sqr because the first matching prefix is consumed; in the
			// other order "sqrt(" would be taken as sqr followed by "t(".
			string[] funCalc = {"sqrt","log","ln","exp","fabs","sqr","pow"};
			double exp;
			double powexp;
			string szFun;

			exp = 0;
			powexp = 0;
			szExpr = szExpr.Trim();
			if(GetFunctionOrOperand(ref szExpr,bdropen)!=null)
			{
				exp = BedingtesOR(ref szExpr,ref ulError);
				if(ulError==0 && GetFunctionOrOperand(ref szExpr,bdrzu)==null)
				{
					exp = 0.0;
					ulError = 5;
				}
			}
			else if((szFun=GetFunctionOrOperand(ref szExpr,funCalc))!=null)
			{
				if(GetFunctionOrOperand(ref szExpr,bdropen)!=null)
				{
					exp = BedingtesOR(ref szExpr,ref ulError);
					if(ulError==0){
						switch(szFun)
						{
							case "sqrt":
								if(exp<0)
									ulError = 6;	//Wurzel aus negativem Ausdruck
								else
									exp = Math.Sqrt(exp);
								break;
							case "log":
								if(exp<0)
									ulError = 6;
								else
									exp = Math.Log10(exp);
								break;
							case "ln":
								if(exp<0)
									ulError = 6;
								else
									exp = Math.Log(exp);
								break;
							case "exp":
								exp = Math.Exp(exp);
								break;
							case "fabs":
								exp = Math.Abs(exp);
								break;
							case "sqr":
								exp = exp * exp;
								break;
							case "pow":
								// pow takes two arguments separated by ';': "pow(2;10)" gives
								// 1024, and a NaN or infinite result such as pow(-8;0.5) sets
								// error 11.
								if(GetFunctionOrOperand(ref szExpr,cl)!=null)
								{
									powexp = BedingtesOR(ref szExpr,ref ulError);
									if(ulError==0)
									{
										exp = Math.Pow(exp,powexp);
										if(double.IsNaN(exp) || double.IsNegativeInfinity(exp) || double.IsPositiveInfinity(exp))
											ulError = 11;	//Unzuläisge Exponent für Potenz
									}
								}
								else
									ulError = 16;	//fehlendes ';' nach 1.Term bei pow
								break;
						}
						// The closing ")" is checked only after a successful evaluation, so a
						// function error keeps its own code instead of 5.
						if(ulError==0)
							if(GetFunctionOrOperand(ref szExpr,bdrzu)==null)
								ulError = 5;
					}
						
				}
				else
				{
					ulError = 7;	//fehlendes ( nach Funktion 'szFun'
					exp = 0.0;
				}
			}
			else
				exp = Constant(ref szExpr,ref ulError);
			return(exp);
		}


		/// <summary>
		/// Tries the candidates in array order and consumes and returns the first that is a prefix
		/// of szExpr; empty entries are skipped, and null means nothing matched and szExpr is
		/// untouched. Callers trim first, since leading blanks prevent any match.
		/// </summary>
		private static string GetFunctionOrOperand(ref string szExpr,string[] szCompArray)
		{
			string s;

			for (int x = 0; x < szCompArray.Length; x++)
			{
				string sz = szCompArray[x];
				if(szExpr.Length>=sz.Length)
				{
					if(sz.Length>0)
					{
						s = szExpr.Substring(0,sz.Length);
						if(s.CompareTo(sz)==0)
						{
							szExpr = szExpr.Substring(sz.Length);
							return(sz);
						}
					}
				}
			}
			return(null);
		}

		/// <summary>
		/// Reads an optional sign, digits and at most one '.', stopping at the first other
		/// character and consuming what it read. For "-3.25)": sign -1, then 3, then .2 and .05
		/// added through decpos 10 and 100, giving -3.25 with ")" left.
		/// </summary>
		private static double Constant(ref string szExpr,ref ulong ulError)
		{
			char c;
			short sign = 0;
			double decpos = 0,val=0;
			bool digpresent = false;
			int i;

			for(i=0;i<szExpr.Length;i++)
			{
				c = szExpr[i];
				// A sign is only taken before the first digit, because a digit sets sign to 1; in
				// "3-2" the '-' ends the number and is left for ArithmExp.
				if(c=='+' && sign==0)
					sign = +1;
				else
					if(c=='-' && sign==0)
						sign = -1;
					else
						if(c=='.')
						{
							// decpos 0 means no point has been seen yet; a second '.', as in
							// "1.2.3", sets error 3.
							if(decpos==0)
								decpos = 10.0;
							else
							{
								ulError = 3;
								break;
							}
						}
						else
							if(Char.IsDigit(c))
						{
							digpresent = true;
							if(sign==0)
								sign = 1;
							if(decpos==0)
								val = val*10.0+(c-48);
							else
							{
								val = val + (((double)c-48)/decpos);
								decpos *= 10.0;
							}
						}
						else
							break;
				}
			// The else belongs to the inner if: the sign is applied only when there is no error
			// and digits were found, so a lone "+" or "." gives error 4.
			if(ulError==0)
				if(!digpresent)
				ulError = 4;
			else
				val*=sign;
			szExpr = szExpr.Substring(i);
			return(val);
		}
		#endregion

		/// <summary>
		/// Check Validity of Formular
		/// PID references will be replaced by placeholder values
		/// </summary>
		/// <param name="szExpr">Formular</param>
		/// <param name="nPos">Position of error</param>
		/// <returns>Number of error</returns>
		public ulong CheckFormularExpression(string szExpr, ref short nPos)
		{
			// Null or blank input returns 0. Otherwise "#." becomes "1", each "#PID<digits>" whose
			// PID exists in m_dt becomes a number of the same length, and the result is parsed; an
			// unparsed rest gives error 9, with nPos set to where that rest appears in the
			// original.
			string szOriginal = szExpr;
			ulong ulResult = 0;
			nPos = 0;

			if(szExpr == null || szExpr.Trim() == "")
				return ulResult;
			try
			{
				string szTmp = szExpr;
				string szValStr = null;
				szExpr = szExpr.Replace("#.","1");
				int nPosPID = szExpr.IndexOf("#PID");

				// Each pass searches from the start again; the placeholder contains no '#', so
				// each replacement removes one reference. A "#PID" with no digits after it ends
				// the loop and is left for the parser to reject.
				while(nPosPID != -1)
				{
					szTmp = szExpr.Substring(nPosPID + 4);

					szValStr = ExtractNumber(szTmp);

					if(szValStr != null)
					{
						string szRowQuery = "PID = " + szValStr;
						szTmp = szTmp.Substring(szValStr.Length);
						DataRow[] datarows = m_dt.Select(szRowQuery);

						if(datarows.Length > 0)
						{
							DataRow r = datarows[0];
							// "#PID12", 6 characters, becomes "12.000", so the text after it keeps
							// its position in szExpr.
							string szValueTmp = MakeValueForPID(szValStr,szValStr.Length + 4);
							szExpr = szExpr.Substring(0,nPosPID) + szValueTmp + szExpr.Substring(nPosPID + 4 + szValStr.Length);

						}
						else
						{
							// An unknown PID stops at once with error 12; nPos indexes the
							// rewritten string, which is one shorter for each "#." before it.
							ulResult = 12;
							nPos = (short)nPosPID;
							return ulResult;
						}
	
						nPosPID =  szExpr.IndexOf("#PID");
					}
					else
						break;
				}
				// EvaluateFormelForCheck only parses while the code is 0, so it is reset here.
				ulResult = 0;

				EvaluateFormelForCheck(ref szExpr,ref ulResult);
				if(szExpr.Trim() != "")
				{
					if(ulResult == 0)
						ulResult = 9;
					// nPos marks the first place the unparsed rest occurs in the original; when
					// nothing is left over, nPos stays 0.
					nPos = (short)szOriginal.IndexOf(szExpr);
				}
			}
			catch(Exception e)
			{
				MessageBox.Show(e.Message, "Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
				return 15;
			}
			return ulResult;
		}

		/// <summary>
		/// Returns the leading run of numeric characters, or null if the first character is not
		/// one: "12+3" gives "12".
		/// </summary>
		private string ExtractNumber(string szValStr)
		{
			string szResult = null;
			for (int i = 0; i < szValStr.Length; i++)
			{
				if (!Char.IsNumber(szValStr,i)) 
					break;
				szResult += szValStr.Substring(i,1); 
			}
			return szResult;
		}

		/// <summary>
		/// With nLen = pid length + 4, this always appends "." and three zeros: "7" becomes
		/// "7.000".
		/// </summary>
		private string MakeValueForPID(string szPid,int nLen)
		{
			string szResult = szPid;

			if(szResult.Length < nLen)
				szResult += ".";

			while(szResult.Length < nLen)
				szResult += "0";
			
			return szResult;
		}
	}
	#endregion
}
