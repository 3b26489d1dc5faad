// Stand-in for the Jet OLE DB provider's Excel ISAM ("Extended Properties=Excel 8.0"): an .xls
// workbook read and written through NPOI, for the statements the callers send it: CREATE TABLE
// (a new sheet whose first row holds the column names), INSERT INTO ... VALUES (?, ...) (a row
// after the sheet's last) and SELECT * FROM a sheet ([name] or [name$]). The first row is the
// header (HDR=Yes); a column's type is that of its cells, text where they differ or none is filled.
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace System.Data.OleDb
{
    internal sealed class JetExcel
    {
        const string Name = @"(\[[^\]]+\]|[^\s\(\[\]]+)";
        readonly string m_File;
        readonly HSSFWorkbook m_Book;
        ICellStyle m_DateStyle;
        bool m_bChanged;

        internal JetExcel(string szFile)
        {
            m_File = szFile;
            using (FileStream fs = File.OpenRead(szFile)) m_Book = new HSSFWorkbook(fs);
        }

        // The workbook is written back when its connection closes, if a statement changed it.
        internal void Save()
        {
            if (!m_bChanged) return;
            using (MemoryStream ms = new MemoryStream())
            {
                m_Book.Write(ms);
                File.WriteAllBytes(m_File, ms.ToArray());
            }
            m_bChanged = false;
        }

        // A SELECT gives its rows; CREATE TABLE and INSERT give null and the number of rows they wrote.
        internal DataTable Execute(string sql, OleDbParameterCollection parameters, out int nRecords)
        {
            nRecords = 0;
            Match m = Regex.Match(sql, @"^\s*SELECT\s+\*\s+FROM\s+" + Name + @"\s*;?\s*$", RegexOptions.IgnoreCase);
            if (m.Success) return Read(Sheet(m.Groups[1].Value));
            m = Regex.Match(sql, @"^\s*CREATE\s+TABLE\s+" + Name + @"\s*\((.*)\)\s*;?\s*$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
            if (m.Success)
            {
                string szName = Unquote(m.Groups[1].Value);
                if (m_Book.GetSheet(szName) != null) throw new InvalidOperationException("Table '" + szName + "' already exists.");
                IRow header = m_Book.CreateSheet(szName).CreateRow(0);
                string[] defs = m.Groups[2].Value.Split(',');
                for (int i = 0; i < defs.Length; i++)
                    header.CreateCell(i).SetCellValue(Unquote(Regex.Match(defs[i].Trim(), "^" + Name).Value));
                m_bChanged = true;
                return null;
            }
            m = Regex.Match(sql, @"^\s*INSERT\s+INTO\s+" + Name + @"\s*\(([^\)]*)\)\s*VALUES\s*\(([^\)]*)\)\s*;?\s*$", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                ISheet sheet = Sheet(m.Groups[1].Value);
                string[] cols = m.Groups[2].Value.Split(',');
                string[] values = m.Groups[3].Value.Split(',');
                if (cols.Length != values.Length || Array.Exists(values, v => v.Trim() != "?"))
                    throw new InvalidOperationException("Syntax error in INSERT INTO statement.");
                if (cols.Length > parameters.Count) throw new InvalidOperationException("No value given for one or more required parameters.");
                IRow header = sheet.GetRow(0);
                IRow row = sheet.CreateRow(sheet.LastRowNum + 1);
                for (int i = 0; i < cols.Length; i++)
                    SetCell(row, Column(header, Unquote(cols[i].Trim())), parameters[i]);
                m_bChanged = true;
                nRecords = 1;
                return null;
            }
            throw new InvalidOperationException("Syntax error in the statement given to the Excel workbook: " + sql);
        }

        static string Unquote(string szName)
        {
            szName = szName.Trim();
            if (szName.StartsWith("[") && szName.EndsWith("]")) szName = szName.Substring(1, szName.Length - 2);
            return szName;
        }

        // [name$] is the sheet; [name] the table a CREATE TABLE made there, which is the same sheet.
        ISheet Sheet(string szName)
        {
            szName = Unquote(szName).TrimEnd('$');
            ISheet sheet = m_Book.GetSheet(szName);
            if (sheet == null || sheet.GetRow(0) == null)
                throw new InvalidOperationException("The Microsoft Jet database engine could not find the object '" + szName + "'.");
            return sheet;
        }

        static int Column(IRow header, string szName)
        {
            for (int i = 0; i < header.LastCellNum; i++)
            {
                ICell cell = header.GetCell(i);
                if (cell != null && string.Equals(cell.ToString(), szName, StringComparison.OrdinalIgnoreCase)) return i;
            }
            throw new InvalidOperationException("The INSERT INTO statement contains the unknown field name '" + szName + "'.");
        }

        // A text value is written as the parameter's type says (numbers and dates as numbers,
        // Yes/No as a boolean), in the culture the DataTable converted it with; other values as they are.
        void SetCell(IRow row, int nCol, OleDbParameter p)
        {
            object value = p.Value;
            if (value == null || value is DBNull) return;
            if (value is string)
            {
                switch (p.OleDbType)
                {
                    case OleDbType.Char: case OleDbType.VarChar: break;
                    case OleDbType.Boolean: value = Convert.ToBoolean(value, CultureInfo.CurrentCulture); break;
                    case OleDbType.Date: value = Convert.ToDateTime(value, CultureInfo.CurrentCulture); break;
                    default: value = Convert.ToDouble(value, CultureInfo.CurrentCulture); break;
                }
            }
            ICell cell = row.CreateCell(nCol);
            if (value is bool) cell.SetCellValue((bool)value);
            else if (value is DateTime)
            {
                if (m_DateStyle == null)
                {
                    m_DateStyle = m_Book.CreateCellStyle();
                    m_DateStyle.DataFormat = HSSFDataFormat.GetBuiltinFormat("m/d/yy h:mm");
                }
                cell.SetCellValue((DateTime)value);
                cell.CellStyle = m_DateStyle;
            }
            else if (value is string || value is char || value is Guid) cell.SetCellValue(value.ToString());
            else cell.SetCellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
        }

        static object Value(ICell cell)
        {
            if (cell == null) return DBNull.Value;
            CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            switch (type)
            {
                case CellType.Numeric:
                    if (DateUtil.IsCellDateFormatted(cell)) return DateUtil.GetJavaDate(cell.NumericCellValue);
                    return cell.NumericCellValue;
                case CellType.String: return cell.StringCellValue.Length > 0 ? (object)cell.StringCellValue : DBNull.Value;
                case CellType.Boolean: return cell.BooleanCellValue;
                default: return DBNull.Value;
            }
        }

        static DataTable Read(ISheet sheet)
        {
            IRow header = sheet.GetRow(0);
            int nCols = Math.Max((int)header.LastCellNum, 0);
            DataTable dt = new DataTable(sheet.SheetName);
            object[][] rows = new object[sheet.LastRowNum][];
            for (int r = 0; r < rows.Length; r++)
            {
                IRow row = sheet.GetRow(r + 1);
                rows[r] = new object[nCols];
                for (int c = 0; c < rows[r].Length; c++) rows[r][c] = Value(row == null ? null : row.GetCell(c));
            }
            for (int c = 0; c < nCols; c++)
            {
                Type type = null;
                foreach (object[] row in rows)
                    if (!(row[c] is DBNull)) type = type == null || type == row[c].GetType() ? row[c].GetType() : typeof(string);
                string szName = header.GetCell(c) == null ? "" : header.GetCell(c).ToString();
                dt.Columns.Add(szName.Length > 0 ? szName : "F" + (c + 1), type ?? typeof(string));
            }
            foreach (object[] row in rows)
            {
                for (int c = 0; c < row.Length; c++)
                    if (dt.Columns[c].DataType == typeof(string) && !(row[c] is DBNull)) row[c] = Convert.ToString(row[c], CultureInfo.CurrentCulture);
                dt.Rows.Add(row);
            }
            return dt;
        }
    }
}
