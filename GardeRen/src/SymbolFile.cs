using System;
using System.Collections;
using System.Data;
using TordeVel;

namespace GardeRen
{
	/// <summary>
	/// Reads an ISO 1745 symbol file (XML): every Parameter, Signal and Configuration record becomes
	/// an item "Table/Name" with its function block, function, code, range, access and type.
	/// </summary>
	public class SymbolFile
	{
		private string m_CultureString;

		public SymbolFile(string szCultureString)
		{
			m_CultureString = szCultureString;
		}

		/// <summary>
		/// Returns one ITEM_ISO1745 per row of the Parameter, Signal and Configuration tables, in
		/// that order. Any exception, including one bad cell, is reported and makes the whole call
		/// return null, never a partial list.
		/// </summary>
		public ArrayList ReadDataset(string szFile)
		{
			ArrayList items = new ArrayList();
			try
			{
				DataSet ds = new DataSet();
				ds.ReadXml(szFile, XmlReadMode.InferSchema);
				foreach (string szTable in new string[] { "Parameter", "Signal", "Configuration" })
				{
					// A missing table, or one without a Name column, is skipped; that is not an
					// error.
					if (!ds.Tables.Contains(szTable) || !ds.Tables[szTable].Columns.Contains("Name"))
						continue;
					foreach (DataRow dr in ds.Tables[szTable].Rows)
					{
						ITEM_ISO1745 item = new ITEM_ISO1745();
						item.ItemName = szTable + "/" + Convert.ToString(dr["Name"]).Trim();
						SYMBOLPARAMETER para = new SYMBOLPARAMETER();
						para.FbNr = GetValue((short)0, "FbNr", dr);
						para.FNr = GetValue((short)0, "FNr", dr);
						para.Code = GetValue((short)0, "Code", dr);
						para.MinVal = GetValue(0.0, "ValueMin", dr);
						para.MaxVal = GetValue(100.0, "ValueMax", dr);
						string szAccess = GetValue("r", "Access", dr);
						// Substring test: "r" gives 1, "w" gives 2, "rw" or "read/write" gives 3.
						// A missing column counts as "r".
						para.Accessrights = (byte)((szAccess.IndexOf("r") != -1 ? 1 : 0) + (szAccess.IndexOf("w") != -1 ? 2 : 0));
						// Any Datatype containing "float" gives 8; everything else, including
						// "double", gives 4.
						para.Canonialtype = (byte)(GetValue("float", "Datatype", dr).IndexOf("float") != -1 ? 8 : 4);
						para.Description = GetValue("", "Description", dr);
						item.SymPara = para;
						items.Add(item);
					}
				}
			}
			catch (Exception ex)
			{
				MESSAGE.Exception(ex.Message);
				return null;
			}
			return items;
		}

		private static T GetValue<T>(T value, string szColumn, DataRow dr)
		{
			// A missing column or DBNull yields the default. The conversion uses the invariant
			// culture, so the decimal separator is '.'. A non-integer string such as "3.7" in a
			// short column throws.
			if (!dr.Table.Columns.Contains(szColumn) || dr[szColumn] == DBNull.Value)
				return value;
			return (T)Convert.ChangeType(dr[szColumn], typeof(T), System.Globalization.CultureInfo.InvariantCulture);
		}
	}
}
