using System;
using System.Collections;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GALMEVIA;
using Mono.Data.Sqlite;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using TordeVel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The jobs that run through Jet's OLE DB provider (the stand-in in stubs/OleDb): the history
    /// export to an Excel workbook and to an Access database, and the polygon import from a workbook.
    /// </summary>
    [Collection("SytaLin")]
    public class OleDbJobsTests
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "oledb_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>A day of history of group "Grp" (one row: PID 7 12.25, PID 8 3.5) exported as ExportForm does on
        /// OK in the given mode (in rows, or in columns), in a project whose base folder holds the program's templates; gives the project folder.</summary>
        internal static string ExportHistory(int nExportMode, bool bColumns = false)
        {
            string dir = TempDir();
            DateTime day = DateTime.Today;
            string his = Path.Combine(dir, "HIS", "Grp");
            Directory.CreateDirectory(his);
            Directory.CreateDirectory(Path.Combine(dir, "Templates"));
            File.Copy(Path.Combine(ServerProject.Bin, "Templates", "Excel_tmpl.xls"), Path.Combine(dir, "Templates", "Excel_tmpl.xls"));
            using (SqliteConnection c = new SqliteConnection("Data Source=" + Path.Combine(his, "Grp_" + day.ToString("ddMMyyyy") + ".mdb")))
            {
                c.Open();
                using (SqliteCommand cmd = new SqliteCommand("CREATE TABLE Measvalues (DateAndTime DATETIME, dwNanoSec LONG, PID1 LONG, Quality1 LONG, MeasValue1 DOUBLE, Modified1 SMALLINT, PID2 LONG, Quality2 LONG, MeasValue2 DOUBLE, Modified2 SMALLINT)", c))
                    cmd.ExecuteNonQuery();
                using (SqliteCommand cmd = new SqliteCommand("INSERT INTO Measvalues VALUES (@t, 0, 7, 192, 12.25, 0, 8, 192, 3.5, 0)", c))
                {
                    cmd.Parameters.AddWithValue("@t", day.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss"));
                    cmd.ExecuteNonQuery();
                }
            }
            MSICONFIGSTRUCT cd = new MSICONFIGSTRUCT();
            cd.CnfData = new CONFIG { szName = "Standard", szBaseDir = dir, szHisDir = "HIS", szDataDir = "DATA" };
            cd.CnfConfig.DbFormat = 1;
            Type t = typeof(GalmeViaMainForm).Assembly.GetType("GALMEVIA.ExportForm");
            using (Form export = (Form)Activator.CreateInstance(t, All, null, new object[] { "en", new PELRAVELResources("en") }, null))
            {
                t.GetField("SelectedItems", All).SetValue(export, new ArrayList[] { new ArrayList { "Ofen/Temp", "Ofen/Druck" } });
                t.GetField("HisGroupName", All).SetValue(export, "Grp");
                t.GetField("StartTime", All).SetValue(export, day);
                t.GetField("EndTime", All).SetValue(export, day.AddDays(1));
                t.GetField("m_ConfigData", All).SetValue(export, cd);
                t.GetField("m_PIDs", All).SetValue(export, new Hashtable { { 7u, "Ofen/Temp" }, { 8u, "Ofen/Druck" } });
                t.GetField("nExportMode", All).SetValue(export, nExportMode);
                ((RadioButton)t.GetField("columnRadioButton", All).GetValue(export)).Checked = bColumns;
                Assert.True((bool)t.GetMethod("InitExport", All).Invoke(export, null));
                using (Timer timer = new Timer { Interval = 150 })
                {
                    timer.Tick += delegate { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) f.Close(); };
                    timer.Start();
                    t.GetMethod("buttonOK_Click", All).Invoke(export, new object[] { export, EventArgs.Empty });
                }
            }
            return dir;
        }

        [Fact]
        public void History_IsExportedToExcel()
        {
            string dir = ExportHistory(9);
            HSSFWorkbook book;
            using (FileStream fs = File.OpenRead(Path.Combine(dir, "Export", "Grp_Export.xls"))) book = new HSSFWorkbook(fs);
            ISheet sheet = book.GetSheet("Exportvalues");
            Assert.Equal("Itemname", sheet.GetRow(0).GetCell(0).StringCellValue);
            Assert.Equal(2, sheet.LastRowNum);
            Assert.Equal("Ofen/Temp", sheet.GetRow(1).GetCell(0).StringCellValue);
            Assert.Equal(12.25, sheet.GetRow(1).GetCell(2).NumericCellValue);
        }

        /// <summary>The day of history exported to Access in rows and in columns: the .mdb holds each item's value and time.</summary>
        [Theory]
        [InlineData(false, "SELECT Itemname, MeasValue, DateAndTime FROM Exportvalues ORDER BY RefNo")]
        [InlineData(true, "SELECT Itemname1, MeasValue1, DateAndTime FROM Exportvalues UNION ALL SELECT Itemname2, MeasValue2, DateAndTime FROM Exportvalues")]
        public void History_IsExportedToAccess(bool bColumns, string sql)
        {
            string dir = ExportHistory(1, bColumns);
            DataTable dt = new DataTable();
            using (SqliteConnection c = new SqliteConnection("Data Source=" + Path.Combine(dir, "Export", "Grp_Export.mdb")))
            using (SqliteDataAdapter da = new SqliteDataAdapter(sql, c)) da.Fill(dt);
            Assert.Equal(new object[] { "Ofen/Temp", 12.25, "Ofen/Druck", 3.5 }, dt.Rows.Cast<DataRow>().SelectMany(r => new[] { r[0], r[1] }));
            Assert.All(dt.Rows.Cast<DataRow>(), r => Assert.Equal(DateTime.Today.AddHours(1), Convert.ToDateTime(r[2], CultureInfo.InvariantCulture)));
        }

        /// <summary>A polygon sheet (Tabelle1 with the columns Xi and Yi) read as DatabaseAccess's polygon import reads it; the update command built for it writes changed points back.</summary>
        [Fact]
        public void Polygon_IsImportedFromAnExcelSheet()
        {
            string dir = TempDir();
            HSSFWorkbook book = new HSSFWorkbook();
            ISheet sheet = book.CreateSheet("Tabelle1");
            double[][] points = { new[] { 0.0, 1.5 }, new[] { 10.0, 4.0 } };
            sheet.CreateRow(0).CreateCell(0).SetCellValue("Xi");
            sheet.GetRow(0).CreateCell(1).SetCellValue("Yi");
            for (int i = 0; i < points.Length; i++)
            {
                sheet.CreateRow(i + 1).CreateCell(0).SetCellValue(points[i][0]);
                sheet.GetRow(i + 1).CreateCell(1).SetCellValue(points[i][1]);
            }
            using (FileStream fs = File.Create(Path.Combine(dir, "Poly.xls"))) book.Write(fs);

            DatabaseAccess db = new DatabaseAccess(new DBFILE { BaseDir = dir, Path = dir, FileName = "Poly" }, "en");
            DataTable dt = null;
            Assert.True(db.GetDataTable(ref dt, "SELECT * FROM [Tabelle1$]", "Tabelle1"));
            db.CloseDB();
            Assert.Equal(2, dt.Rows.Count);
            Assert.Equal(10.0, dt.Rows[1]["Xi"]);
            Assert.Equal(4.0, dt.Rows[1]["Yi"]);

            // The sheet's built update command (the workbook stand-in takes no UPDATE, so it runs on the same
            // table in a Jet database) writes a changed point back, finding the row by its values, an empty one too.
            string mdb = Path.Combine(dir, "Poly.mdb");
            using (SqliteConnection c = new SqliteConnection("Data Source=" + mdb))
            {
                c.Open();
                using (SqliteCommand cmd = new SqliteCommand("CREATE TABLE Tabelle1 (Xi DOUBLE, Yi DOUBLE); INSERT INTO Tabelle1 VALUES (0, 1.5), (10, NULL)", c))
                    cmd.ExecuteNonQuery();
            }
            // TordeVel has its own copy of the provider, so its command is run with its own connection and adapter.
            IDbCommand update = db.GetCommandBuilderExcel(Database.EXCELAPPEND, null, CBCOMMANDS.UPDATE);
            using (IDbConnection conn = (IDbConnection)Activator.CreateInstance(update.GetType().Assembly.GetType("System.Data.OleDb.OleDbConnection"), "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + mdb))
            {
                update.Connection = conn;
                System.Data.Common.DbDataAdapter da = (System.Data.Common.DbDataAdapter)db.GetDataAdapter(Database.ACCESSAPPEND, "SELECT * FROM Tabelle1", conn);
                ((IDbDataAdapter)da).UpdateCommand = update;
                DataTable pts = new DataTable();
                da.Fill(pts);
                pts.Rows[0]["Yi"] = 2.5;
                pts.Rows[1]["Yi"] = 4.0;
                Assert.Equal(2, da.Update(pts));
            }
            DataTable back = new DataTable();
            using (SqliteConnection c = new SqliteConnection("Data Source=" + mdb))
            using (SqliteDataAdapter da = new SqliteDataAdapter("SELECT Xi, Yi FROM Tabelle1 ORDER BY Xi", c)) da.Fill(back);
            Assert.Equal(new object[] { 0.0, 2.5, 10.0, 4.0 }, back.Rows.Cast<DataRow>().SelectMany(r => new[] { r[0], r[1] }));
        }
    }
}
