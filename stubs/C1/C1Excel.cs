// Stand-in for ComponentOne's Excel workbook component (namespace C1.C1Excel): reads a workbook's cells.
// How it works here: Load reads every sheet of an .xls or .xlsx file through ExcelDataReader 3.6.0 into memory;
// XLSheet.GetCell(row, col) (both from 0) gives the cell with the value as read (a number is a Double).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using ExcelDataReader;

namespace C1.C1Excel
{
    public class XLCell
    {
        public object Value { get; set; }
        public string Text { get { return Convert.ToString(Value); } }
    }

    public class XLSheet
    {
        internal readonly List<object[]> _rows = new List<object[]>();
        internal int _cols;
        public string Name { get; set; }
        public XLCount Rows { get { return new XLCount(_rows.Count); } }
        public XLCount Columns { get { return new XLCount(_cols); } }
        /// <summary>The cell at (row, col); a cell outside the read area has no value.</summary>
        public XLCell GetCell(int row, int col)
        {
            object v = row >= 0 && row < _rows.Count && col >= 0 && col < _rows[row].Length ? _rows[row][col] : null;
            return new XLCell { Value = v is DBNull ? null : v };
        }
        public XLCell this[int row, int col] { get { return GetCell(row, col); } }
    }

    /// <summary>Number of rows or columns of a sheet.</summary>
    public struct XLCount
    {
        internal XLCount(int n) { Count = n; }
        public int Count { get; private set; }
    }

    public class XLSheetCollection : List<XLSheet>
    {
        public XLSheet this[string name] { get { return Find(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase)); } }
    }

    public class C1XLBook : Component
    {
        public XLSheetCollection Sheets { get; } = new XLSheetCollection();
        public void Clear() { Sheets.Clear(); }
        public void Load(string fileName)
        {
            Sheets.Clear();
            using (var stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    var sheet = new XLSheet { Name = reader.Name };
                    while (reader.Read())
                    {
                        var row = new object[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++) row[i] = reader.GetValue(i);
                        sheet._rows.Add(row); sheet._cols = Math.Max(sheet._cols, row.Length);
                    }
                    Sheets.Add(sheet);
                } while (reader.NextResult());
            }
        }
    }
}

namespace C1.C1Pdf
{
    /// <summary>Stand-in for the PDF component's namespace, which a file imports without using it.</summary>
    internal static class Unused { }
}
