using System;
using System.Collections;
using System.Data;
using C1.Win.C1FlexGrid;
using TordeVel;

namespace GardeRen
{
	/// <summary>
	/// Fills the programmer grids: the list of the programmers of a device (one row each, a column
	/// per field) and the fields of one programmer (a row each; the field name is the UserData of
	/// column 1), plus the buttons that open the programs, tracks, bit texts and extra parameters.
	/// </summary>
	public class ConfigProgrFG
	{
		private C1FlexGrid c1FG;
		private PELRAVELResources res;
		private ArrayList arrHelpInfo = new ArrayList();

		public ConfigProgrFG(C1FlexGrid c1FlexGrid, string szCultureString)
		{
			c1FG = c1FlexGrid;
			res = new PELRAVELResources(szCultureString);
		}

		/// <summary>One row per programmer that matches the filter; check boxes for yes/no fields.</summary>
		public void SetProgrammerToGrid(DataTable dt, string szFilter, short nDeviceType)
		{
			c1FG.Clear();
			c1FG.Rows.Count = 1;
			c1FG.Cols.Count = dt.Columns.Count;
			c1FG.Cols.Fixed = 0;
			c1FG.SelectionMode = SelectionModeEnum.Row;
			for (int i = 0; i < dt.Columns.Count; i++)
			{
				c1FG.Cols[i].Name = dt.Columns[i].ColumnName;
				c1FG[0, i] = res.GetString(dt.Columns[i].ColumnName);
				// The keys of a programmer are changed only through the designer.
				c1FG.Cols[i].AllowEditing = i > 0 && dt.Columns[i].ColumnName != "IfcNo" && dt.Columns[i].ColumnName != "DevAddr";
			}
			foreach (DataRow dr in dt.Select(szFilter))
			{
				int row = c1FG.Rows.Count;
				c1FG.Rows.Add();
				for (int i = 0; i < dt.Columns.Count; i++)
				{
					if (dt.Columns[i].DataType == typeof(bool))
						c1FG.SetCellCheck(row, i, (dr[i] is bool && (bool)dr[i]) ? CheckEnum.Checked : CheckEnum.Unchecked);
					else
						c1FG[row, i] = dr[i];
				}
			}
			c1FG.AutoSizeCols();
		}

		public void SetISO1745ProgrammerItemToGrid(DataTable dt, string szFilter)
		{
			SetProgrammerItemToGrid(dt, szFilter);
		}

		public void SetKS108ProgrammerItemToGrid(DataTable dt, string szFilter)
		{
			SetProgrammerItemToGrid(dt, szFilter);
		}

		public void Set350xProgrammerItemToGrid(DataTable dt, string szFilter, short nDeviceType)
		{
			SetProgrammerItemToGrid(dt, szFilter);
		}

		/// <summary>The fields of the first programmer that matches: row 1 is Prog_ID, which is not edited.</summary>
		private void SetProgrammerItemToGrid(DataTable dt, string szFilter)
		{
			c1FG.Clear();
			c1FG.Rows.Count = 1;
			c1FG.Cols.Count = 2;
			c1FG.Cols.Fixed = 1;
			c1FG[0, 0] = res.GetString("PARAMETER");
			c1FG[0, 1] = res.GetString("VALUE");
			arrHelpInfo.Clear();
			DataRow[] rows = dt.Select(szFilter);
			if (rows.Length < 1)
				return;
			DataRow dr = rows[0];
			foreach (DataColumn col in dt.Columns)
			{
				int row = c1FG.Rows.Count;
				c1FG.Rows.Add();
				c1FG[row, 0] = res.GetString(col.ColumnName);
				CellRange rg = c1FG.GetCellRange(row, 1, row, 1);
				rg.UserData = col.ColumnName;
				if (col.DataType == typeof(bool))
					c1FG.SetCellCheck(row, 1, (dr[col] is bool && (bool)dr[col]) ? CheckEnum.Checked : CheckEnum.Unchecked);
				else
					c1FG[row, 1] = dr[col];
				if (col.ColumnName == "Prog_ID" || col.ColumnName == "IfcNo" || col.ColumnName == "DevAddr")
					c1FG.Rows[row].AllowEditing = false;
				if (col.ColumnName == "Directory")
				{
					CellStyle cs = c1FG.Styles.Add("ProgDirectory");
					cs.ComboList = "|...";
					c1FG.SetCellStyle(row, 1, cs);
				}
				arrHelpInfo.Add(res.GetString(col.ColumnName + "_INFO"));
			}
			c1FG.AutoSizeCols();
		}

		public string GetHelpInfoString(RangeEventArgs e)
		{
			if (e.NewRange.r1 == e.NewRange.r2 && e.NewRange.r1 > 0 && e.NewRange.r1 <= arrHelpInfo.Count)
				return (string)arrHelpInfo[e.NewRange.r1 - 1];
			return null;
		}

		/// <summary>The Prog_ID of the selected row, -1 for none.</summary>
		public short GetProgID(RangeEventArgs e)
		{
			if (e.NewRange.r1 != e.NewRange.r2)
				return -1;
			return GetValue(e.NewRange.r1, "Prog_ID", -1);
		}

		public short GetProgID()
		{
			return GetValue(c1FG.Row, "Prog_ID", -1);
		}

		public short GetNoPrograms(int row) { return GetValue(row, "Nr_Progs", 0); }
		public short GetDevAddr(int row) { return GetValue(row, "DevAddr", 0); }
		public short GetNoAddParameters(int row) { return GetValue(row, "Anz_Add", 0); }
		public short GetAnalogTracks(int row) { return GetValue(row, "Nr_a_spur", 0); }
		public short GetDigitalTracks(int row) { return GetValue(row, "Nr_d_spur", 0); }
		public short GetNoSegments(int row) { return GetValue(row, "Anz_Segm", 0); }

		private short GetValue(int row, string szColumn, short nDefault)
		{
			if (row < 1 || row >= c1FG.Rows.Count || c1FG.Cols.IndexOf(szColumn) < 0)
				return nDefault;
			object obj = c1FG[row, szColumn];
			if (obj == null || obj == DBNull.Value || obj.ToString().Trim() == "")
				return nDefault;
			return Convert.ToInt16(obj);
		}

		/// <summary>The buttons of an ISO 1745 programmer: programs, tracks, bit texts, extra parameters.</summary>
		public void MakeProgrammerButtons(C1FlexGrid fg, short nPid, short nAnalog, short nDigital, short nSegments, short nPrograms, short nDevAddr, short nAddParameter)
		{
			short[] progArr = new short[] { nPid, nAnalog, nDigital, nSegments, nDevAddr, nPrograms, nAddParameter };
			MakeButtons(fg, new string[] { "PROGRAMS", "TRACKS", "BITTEXTS", "ADDPARAMETERS" }, progArr);
		}

		/// <summary>The button of a Eurotherm programmer: its extra parameters.</summary>
		public void MakeProgrammerButtons(C1FlexGrid fg, short nPid, short nPrograms, short nDevAddr, short nAddParameter)
		{
			MakeButtons(fg, new string[] { "ADDPARAMETERS" }, new short[] { nPid, nPrograms, nDevAddr, nAddParameter });
		}

		private void MakeButtons(C1FlexGrid fg, string[] keys, short[] progArr)
		{
			fg.Clear();
			fg.Cols.Count = 2;
			fg.Cols.Fixed = 1;
			fg.Rows.Fixed = 0;
			fg.Rows.Count = keys.Length;
			for (int i = 0; i < keys.Length; i++)
			{
				fg[i, 0] = res.GetString(keys[i]);
				CellStyle cs = fg.Styles.Add("ProgButton" + i.ToString());
				cs.ComboList = "...";
				cs.UserData = progArr;
				fg.SetCellStyle(i, 1, cs);
			}
			fg.AutoSizeCols();
		}
	}
}
