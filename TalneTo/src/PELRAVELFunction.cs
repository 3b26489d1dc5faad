/*
 * Parses expressions that name a write function and its parameters into a WRITEVALUESTRUCT.
 * ParseExpression matches the leading function name, then hands the rest to one of two parameter
 * parsers, which walk the string left to right and cut off each consumed part.
 * GetFunctionOrOperand is the shared step that strips a known prefix from a string passed by
 * reference, while CheckForBooleanOperand and ExtractNumber read the optional flags and array
 * index.
 */
using Opc;
using Opc.Da;
using System;
using TordeVel;


namespace TalneTo
{
	public class PELRAVELFunction
	{
		public PELRAVELFunction()
		{

		}

		/// <summary>
		/// Returns 1 for WriteValue, 2 for WriteDifferentValue and 3 for WriteValueOnCondition,
		/// with PelravelFunc holding the parsed parameters; an unknown name, a DynamicLimits name
		/// or a failed parameter parse gives 0.
		/// </summary>
		public ushort ParseExpression(string szExpr, ref object PelravelFunc)
		{
			ushort ucFT = 0;
			// The first matching prefix wins, so WriteValueOnCondition must come before
			// WriteValue, which is its prefix.
			string[] PelravelFunktionskennungen = 
				{
				"WriteValueOnCondition",
				"WriteValue",
				"WriteDifferentValue",
				"DynamicLimits1",
				"DynamicLimits2"
				};

			PelravelFunc = null;
			string szFunc = GetFunctionOrOperand(ref szExpr, PelravelFunktionskennungen);
			if (szFunc != null)
			{
				switch(szFunc)
				{
					case "DynamicLimits1":
					case "DynamicLimits2":
						break;

					case "WriteValue":
						PelravelFunc = GetWriteValueToItemParam(szExpr);
						if (PelravelFunc != null)
						{
							return 1;
						}
						break;

					case "WriteDifferentValue":
						PelravelFunc = GetWriteValueToItemParam(szExpr);
						if (PelravelFunc != null)
						{
							return 2;
						}
						break;

					case "WriteValueOnCondition":
						PelravelFunc = GetWriteValueToItemOnConditionParam(szExpr);
						if (PelravelFunc != null)
						{
							return 3;
						}
						break;
					default:
						break;
				}
			}
			return ucFT;
		}

		public bool WriteValue(WRITEVALUESTRUCT writeValue, ref Opc.Da.ItemValue itemValue)
		{
			return false;
		}

		/// <summary>
		/// Expects text like "(#'Tank1'[3];true;false)", which yields item Tank1, index 3,
		/// timestamp true and quality false, with the final ")" matched last. Without the ';' part,
		/// both flags are false and only a ')' somewhere is required; without an index, nArrayIndex
		/// stays -1.
		/// </summary>
		private object GetWriteValueToItemParam(string szExpr)
		{
			WRITEVALUESTRUCT writeParam = new WRITEVALUESTRUCT();
			string[] szK1Kennungen = {"(", ""};
			string[] szK2Kennungen = {")", ""};
			string szK1 = ")";
			string szItemKennung = "#'";
			string szItemKennungEnd = "'";
			string szIdxIn = "[";
			string szIdxOut = "]";
			string szStart = ";";

			if (GetFunctionOrOperand( ref szExpr, szK1Kennungen) == null)
			{
				return null;
			}
	

			int nPos = szExpr.IndexOf(szItemKennung);
			if (nPos == -1)
			{
				return null;
			}

			szExpr = szExpr.Substring(nPos + szItemKennung.Length);
			nPos = szExpr.IndexOf(szItemKennungEnd);

			if (nPos == -1)
			{
				return null;
			}
			writeParam.szItemName = szExpr.Substring(0, nPos);
			writeParam.nArrayIndex = -1;
			szExpr = szExpr.Substring(nPos +(szItemKennungEnd).Length);
			nPos = szExpr.IndexOf(szIdxIn);
			if (nPos != -1)
			{
				szExpr = szExpr.Substring(nPos + 1);
				writeParam.nArrayIndex = ExtractNumber(szExpr);
				nPos = szExpr.IndexOf(szIdxOut);
				if (nPos == -1)
				{
					return null;
				}
				szExpr = szExpr.Substring(nPos + 1);
			}

			nPos = szExpr.IndexOf(szStart);

			if (nPos == -1)
			{
				writeParam.bWithTimestamp = false;
				writeParam.bWithQuality = false;
				nPos = szExpr.IndexOf(szK1);
				if (nPos == -1)
				{
					return null;
				}
			}
			else
			{
				szExpr = szExpr.Substring(nPos + (szStart).Length);
				// An empty first flag is consumed as ';', so "(#'A';;true)" gives timestamp false
				// and quality true.
				writeParam.bWithTimestamp = CheckForBooleanOperand(ref szExpr); 
				if (szExpr.Substring(0,1) == szStart)
				{
					szExpr = szExpr.Substring((szStart).Length);
				}
				writeParam.bWithQuality = CheckForBooleanOperand(ref szExpr);

				if ((GetFunctionOrOperand( ref szExpr, szK2Kennungen) == null))
				{
					return null;
				}
			}
			return writeParam;
		}

		/// <summary>
		/// Expects text like "(#Tank1;x&gt;5)": the unquoted item name runs to the first ';' and
		/// the condition runs to ')' or the next ';', here giving Tank1 and x&gt;5 with both flags
		/// false. With further ';' parts, the flags are read as in GetWriteValueToItemParam and a
		/// ')' must follow.
		/// </summary>
		private object GetWriteValueToItemOnConditionParam(string szExpr)
		{
			WRITEVALUESTRUCT writeParam = new WRITEVALUESTRUCT();
			string[] szK1Kennungen = {"(#", ""};
			string[] szK2Kennungen = {")", ""};
			string szK1 = ")";
			string szStart = ";";

			if (GetFunctionOrOperand( ref szExpr, szK1Kennungen) == null)
			{
				return null;
			}
			int nPos = szExpr.IndexOf(szStart);

			if (nPos == -1)
			{
				return null;
			}
			writeParam.szItemName = szExpr.Substring(0, nPos);
			szExpr = szExpr.Substring(nPos + (szStart).Length);
			nPos = szExpr.IndexOf(szStart);

			if (nPos == -1)
			{
				writeParam.bWithTimestamp = false;
				writeParam.bWithQuality = false;
				nPos = szExpr.IndexOf(szK1);
				if (nPos == -1)
				{
					return null;
				}
				writeParam.szConditionFormular = szExpr.Substring(0, nPos);
				return writeParam;
			}

			else
			{
				writeParam.szConditionFormular = szExpr.Substring(0, nPos);
				szExpr = szExpr.Substring(nPos + (szStart).Length);
				writeParam.bWithTimestamp = CheckForBooleanOperand(ref szExpr); 
				if (szExpr.StartsWith(szStart))
				{
					szExpr = szExpr.Substring((szStart).Length);
				}
				writeParam.bWithQuality = CheckForBooleanOperand(ref szExpr);

				if ((GetFunctionOrOperand( ref szExpr, szK2Kennungen) == null))
				{
					return null;
				}
			}
			return writeParam;
		}

		/// <summary>
		/// Empty entries are skipped; on a case-sensitive match, the prefix is removed from szExpr
		/// and returned, otherwise null is returned and szExpr is unchanged.
		/// </summary>
		private string GetFunctionOrOperand( ref string szExpr, string[] szCompArray)
		{
			foreach (string szComp in szCompArray)
			{
				if (szExpr.Length >= szComp.Length  && szComp.Length > 0)
				{
					string str = szExpr.Substring(0, szComp.Length);
					if (str.CompareTo(szComp) == 0)
					{
						szExpr = szExpr.Substring(szComp.Length);
						return szComp;
					}
				}
			}
			return null;
		}

		private bool CheckForBooleanOperand(ref string szExpr)
		{
			// Accepts English and German words; a bare ';' marks an empty operand and gives false,
			// as does unrecognized text, which is left in szExpr.
			string[] bolArray = 
				{
				"false","true","wahr","falsch",";"
				};
			string operatur = GetFunctionOrOperand(ref szExpr, bolArray);
			switch (operatur)
			{
				case "true":
				case "wahr":
					return true;
				case "false":
				case "falsch":
				case ";":
				default:
					return false;
			}
		}

		/// <summary>
		/// Reads only the leading digits, e.g. "12]" gives 12; text that does not start with a
		/// digit gives -1.
		/// </summary>
		private int ExtractNumber(string szValStr)
		{
			string szNumber = null;
			int nRet = -1;
			for(int i=0; ((i < szValStr.Length) && Char.IsNumber(szValStr, i)); i++)
			{
				szNumber += szValStr.Substring(i, 1);
			}
			if ((szNumber != null) && (szNumber.Trim().Length>0))
			{
				nRet = System.Convert.ToInt32(szNumber, 10);
			}
			return nRet;
		}
	}
}
