using System;
using System.Collections;
using System.Data;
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
    /// export to an Excel workbook, the polygon import from one, and the server's item table read
    /// with its command builder.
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

        /// <summary>A day of history of group "Grp" (PID 7, one value 12.25) exported as ExportForm does on
        /// OK in the given mode, in a project whose base folder holds the program's templates; gives the project folder.</summary>
        internal static string ExportHistory(int nExportMode)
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
                using (SqliteCommand cmd = new SqliteCommand("CREATE TABLE Measvalues (DateAndTime DATETIME, dwNanoSec INTEGER, PID1 INTEGER, Quality1 INTEGER, MeasValue1 DOUBLE, Modified1 SMALLINT, IntRef1 INTEGER)", c))
                    cmd.ExecuteNonQuery();
                using (SqliteCommand cmd = new SqliteCommand("INSERT INTO Measvalues VALUES (@t, 0, 7, 192, 12.25, 0, 1)", c))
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
                t.GetField("SelectedItems", All).SetValue(export, new ArrayList[] { new ArrayList { "Ofen/Temp" } });
                t.GetField("HisGroupName", All).SetValue(export, "Grp");
                t.GetField("StartTime", All).SetValue(export, day);
                t.GetField("EndTime", All).SetValue(export, day.AddDays(1));
                t.GetField("m_ConfigData", All).SetValue(export, cd);
                t.GetField("m_PIDs", All).SetValue(export, new Hashtable { { 7u, "Ofen/Temp" } });
                t.GetField("nExportMode", All).SetValue(export, nExportMode);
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
            using (FileStream fs = File.OpenRead(Path.Combine(dir, "Export", "Grp.xls"))) book = new HSSFWorkbook(fs);
            ISheet sheet = book.GetSheet("Exportvalues");
            Assert.Equal("Itemname", sheet.GetRow(0).GetCell(0).StringCellValue);
            Assert.Equal(1, sheet.LastRowNum);
            Assert.Equal("Ofen/Temp", sheet.GetRow(1).GetCell(0).StringCellValue);
            Assert.Equal(12.25, sheet.GetRow(1).GetCell(2).NumericCellValue);
        }

        /// <summary>A polygon sheet (Tabelle1 with the columns Xi and Yi) read as DatabaseAccess's polygon import reads it.</summary>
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
        }

        /// <summary>The server's item reader on a project database made from the template: its command
        /// builder finds the key (PID) of the Items table, and a row changed in its table is written back.</summary>
        [Fact]
        public void ServerItemReader_UpdatesItemsThroughItsCommandBuilder()
        {
            string cdb = Path.Combine(TempDir(), "Items.cdb");
            File.Copy(Path.Combine(ServerProject.Write(), "DATA", "SytaLinTest.cdb"), cdb);
            Opc.Da.Server server = new Opc.Da.Server(new OpcCom.Factory(), new Opc.URL("opcda://localhost/PELRAVEL.MSIOPCServerNICE/{de8d4b4b-5b83-495e-97af-2bdfe40112d7}"));
            server.Connect();
            try
            {
                object cache = typeof(SytaLin.Server).GetField("TheCache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                SytaLin.ItemsInDatabase reader = new SytaLin.ItemsInDatabase((SytaLin.Cache)cache);
                Assert.True(reader.InitDataReader(cdb, "/"));
                System.Data.Common.DbDataAdapter da = (System.Data.Common.DbDataAdapter)typeof(SytaLin.ItemsInDatabase).GetField("m_daItem", All).GetValue(reader);
                DataTable items = (DataTable)typeof(SytaLin.ItemsInDatabase).GetField("m_dtItem", All).GetValue(reader);
                Assert.Contains("WHERE (([PID] = ?)", ((IDbDataAdapter)da).UpdateCommand.CommandText);
                items.Select("PID = 3")[0]["Einheit"] = "K";
                Assert.Equal(1, da.Update(items));
                reader.Close(1);
            }
            finally { server.Disconnect(); }
            using (SqliteConnection c = new SqliteConnection("Data Source=" + cdb))
            {
                c.Open();
                using (SqliteCommand cmd = new SqliteCommand("SELECT Einheit FROM Items WHERE PID = 3", c)) Assert.Equal("K", cmd.ExecuteScalar());
            }
        }
    }
}
