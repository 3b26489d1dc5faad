/*
 * Exercises the TordeVel library through its public classes: project configuration files, history
 * reduction, diagram and polygon files, the formula parser, history databases and exports, licence
 * checks, the new-project dialog, value parsing, resource keys, quality texts and the debug log.
 * Each test works in its own temporary folder from NewDir, so tests share no files. Calls that may
 * open modal dialogs run inside Dialogs, which closes them and records what appeared; many tests
 * then assert that nothing was shown. Bin locates the library's build folder, which supplies
 * templates and the base directory for database files.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using TordeVel;
using Xunit;

namespace Tests
{
    /// <summary>TordeVel's jobs through its own classes. Paths are built with '\' by the code: run with MONO_IOMAP=all.</summary>
    public class TordeVelTests
    {
        /// <summary>
        /// Folder of the assembly that holds ProgramConfig. CodeBase is a file URI, so it is turned
        /// into a local path first. The Templates copy and the DBFILE base directories rely on it.
        /// </summary>
        static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(ProgramConfig).Assembly.CodeBase).LocalPath);

        /// <summary>
        /// Makes a fresh, empty temporary folder for one test. The first 8 hex digits of a new Guid
        /// keep parallel or repeated runs apart.
        /// </summary>
        static string NewDir()
        {
            string d = Path.Combine(Path.GetTempPath(), "tordevel_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Directory.CreateDirectory(d);
            return d;
        }

        /// <summary>A path as the programs hand it over after Init turned '/' into '\'.</summary>
        static string Win(string p) { return p.Replace('/', '\\'); }

        /// <summary>Runs a job on this thread; every modal dialog it opens is closed (Cancel) and its title kept.</summary>
        static List<string> Dialogs(Action job)
        {
            // Titles and control texts of every dialog that was closed, in the order the timer
            // found them.
            List<string> seen = new List<string>();
            using (Timer t = new Timer { Interval = 150 })
            {
                // A Windows Forms timer ticks only while a message loop runs. A modal dialog's
                // ShowDialog runs such a loop, so the handler fires exactly while the job is
                // blocked on a dialog.
                t.Tick += delegate
                {
                    // ToList copies the matching forms first, because closing a form changes
                    // Application.OpenForms while it is being enumerated.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        seen.Add(f.Name + ": " + f.Text + " " + string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)));
                        // Setting DialogResult before Close makes ShowDialog return Cancel, so the
                        // code under test takes its cancel path instead of waiting for a user.
                        f.DialogResult = DialogResult.Cancel;
                        f.Close();
                    }
                };
                // Started before the job so that a dialog opened at the very start is also caught.
                // The using block disposes the timer once the job returns or throws.
                t.Start();
                job();
            }
            return seen;
        }

        /// <summary>
        /// Creates a configuration on a first start, adds a second project, changes server and
        /// client settings, and checks that a new reader sees all of it. Then checks that a server
        /// start creates the same file in its own folder.
        /// </summary>
        [Fact]
        public void ProgramConfig_FirstStartCreatesTheFile_ProjectAndSettingsAreReadBack()
        {
            string dir = NewDir();
            MSICONFIGSTRUCT cd = new MSICONFIGSTRUCT();
            // Init against an empty folder writes a new configuration file with the default
            // project "Standard" and fills cd from it.
            List<string> shown = Dialogs(() => Assert.True(new ProgramConfig().Init(ref cd, dir, "PELRAVEL-NICE", "en")));
            Assert.Contains(shown, s => s.StartsWith("SelectLanguageMI"));     // the language is asked on a first start
            string file = Win(dir) + "\\PELRAVEL-NICE.Config.xml";
            Assert.True(File.Exists(file));
            Assert.Equal("Standard", cd.CnfData.szName);

            // A separate ProgramConfig reopens the file, so what follows checks the file itself
            // rather than cd's in-memory copy.
            ProgramConfig pc = new ProgramConfig();
            Assert.True(pc.Open(file));
            CONFIG p2 = cd.CnfData;
            p2.szName = "Line2";
            p2.szAuthor = "QA";
            // Line2 is a copy of the first project's data under a new name and author. After
            // Update and Open, "Standard" is made active again, so the reader below must see
            // Standard as active.
            Assert.True(pc.AddProject(p2, "PELRAVEL-NICE"));
            Assert.True(pc.Update());
            Assert.True(pc.Open(file));
            Assert.True(pc.SetProjectAsActive("Standard"));
            CONFIGSERVER cs = cd.CnfConfig;
            cs.DefaultLocale = "de";
            cs.DbFormat = 7;
            cs.AppendToDebugFile = true;   // written as AppendToDebugfile, read as AppendToDebugFile
            // ChangeConfiguration and ChangeClientData only change the loaded document. The Update
            // after them writes both to the file.
            Assert.True(pc.ChangeConfiguration(cs));
            GENERALDATACONFIG gd = cd.GeneralData;
            gd.MachineName = "plant-pc";
            Assert.True(pc.ChangeClientData(gd));
            Assert.True(pc.Update());

            ProgramConfig rd = new ProgramConfig();
            Assert.True(rd.Open(file));
            CONFIG act = new CONFIG();
            Assert.True(rd.GetActiveProject(ref act));
            Assert.Equal("Standard", act.szName);
            // Two rows, Standard and Line2, show that AddProject appended rather than replaced.
            Assert.Equal(2, rd.GetProjects().Rows.Count);
            CONFIGSERVER cs2 = new CONFIGSERVER();
            Assert.True(rd.ReadConfiguration(ref cs2));
            Assert.Equal("de", cs2.DefaultLocale);
            Assert.Equal(7, cs2.DbFormat);
            Assert.True(cs2.AppendToDebugFile);
            GENERALDATACONFIG gd2 = new GENERALDATACONFIG();
            Assert.True(rd.ReadGeneralConfiguration(ref gd2));
            Assert.Equal("plant-pc", gd2.MachineName);

            // The server: its CodeBase names the program folder, and it shares the program's file.
            string sdir = NewDir();
            CONFIGSERVER srv = new CONFIGSERVER();
            CONFIG scfg = new CONFIG();
            // The server gets a file URI of a DLL in sdir, as an assembly CodeBase would be. The
            // folder comes from that URI, and the file name drops the "-SERVER" part of the type
            // name.
            shown = Dialogs(() => Assert.True(new ProgramConfig().InitForServer(ref srv, ref scfg, new Uri(sdir + "/SytaLin.dll").AbsoluteUri, "PELRAVEL-NICE-SERVER", "en")));
            Assert.True(File.Exists(Win(sdir) + "\\PELRAVEL-NICE.Config.xml"));
            Assert.Equal("PELRAVEL-NICE-SERVER", srv.OPCServerType);
            Assert.Equal("Standard", scfg.szName);
        }

        /// <summary>
        /// Checks that a relative project folder is resolved against the folder passed in, that an
        /// empty folder stays empty, and that client data sent without a project name is stored
        /// only under the active project.
        /// </summary>
        [Fact]
        public void ProgramConfig_ProjectDirAboveOrEmpty_ClientDataGoesToTheActiveProject()
        {
            string dir = NewDir();
            MSICONFIGSTRUCT cd = new MSICONFIGSTRUCT();
            // The first start only creates the file. Its dialogs are dropped because this test
            // checks only the later calls.
            Dialogs(() => Assert.True(new ProgramConfig().Init(ref cd, dir, "PELRAVEL-NICE", "en")));
            string file = Win(dir) + "\\PELRAVEL-NICE.Config.xml";
            // Everything from here on must run without any dialog, as the Assert.Empty at the end
            // demands.
            List<string> shown = Dialogs(() =>
            {
                ProgramConfig pc = new ProgramConfig();
                Assert.True(pc.Open(file));
                CONFIG p2 = cd.CnfData;
                p2.szName = "Line3";
                p2.szBaseDir = "";
                Assert.True(pc.AddProject(p2, "PELRAVEL-NICE"));
                p2.szName = "Line2";
                p2.szBaseDir = @"..\Line2";     // beside the startup folder
                Assert.True(pc.AddProject(p2, "PELRAVEL-NICE"));     // and active
                Assert.True(pc.ChangeClientData(new GENERALDATACONFIG { MachineName = "plant-pc" }));     // as the designer sends it, without a name
                Assert.True(pc.Update());

                Assert.True(pc.Open(file));
                // szBaseDir is passed in as the startup folder. With ..\Line2 stored,
                // \opt\plant\bin resolves to \opt\plant\Line2, and GetHisPath then appends HIS.
                CONFIG act = new CONFIG { szBaseDir = @"\opt\plant\bin" };
                Assert.True(pc.GetActiveProject(ref act));
                Assert.Equal(@"\opt\plant\Line2", act.szBaseDir);
                Assert.Equal(@"\opt\plant\Line2\HIS", HISUTIL.GetHisPath("file:///opt/plant/bin/GALMEVIA.exe", act).Path);
                GENERALDATACONFIG gd = new GENERALDATACONFIG();
                Assert.True(pc.ReadGeneralConfiguration(ref gd));
                Assert.Equal("plant-pc", gd.MachineName);
                // Activating each of the other projects in turn and reading the client data from
                // the file shows that the machine name was written to Line2 only.
                foreach (string name in new[] { "Standard", "Line3" })
                {
                    Assert.True(pc.SetProjectAsActive(name));
                    Assert.True(pc.Update());
                    Assert.True(pc.Open(file));
                    gd = new GENERALDATACONFIG();
                    Assert.True(pc.ReadGeneralConfiguration(ref gd));
                    Assert.NotEqual("plant-pc", gd.MachineName);
                }
                Assert.True(pc.GetActiveProject(ref act));     // Line3, no folder stored
                Assert.Equal("", act.szBaseDir);
            });
            Assert.Empty(shown);
        }

        /// <summary>
        /// Reduces three history rows to hourly time averages. One row belongs to PID 9, which is
        /// missing from the pid table, and the hour from 10:00 must still average to the value 5.0.
        /// </summary>
        [Fact]
        public void HisReduction_RowOfAnUnknownPidPastThePeriodIsSkipped_TimeAverageIsInValueUnits()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("DateAndTime", typeof(DateTime));
            dt.Columns.Add("dwNanoSec", typeof(int));
            dt.Columns.Add("PID1", typeof(int));
            dt.Columns.Add("Quality1", typeof(int));
            dt.Columns.Add("MeasValue1", typeof(double));
            dt.Columns.Add("Modified1", typeof(int));
            DateTime t = new DateTime(2024, 2, 1, 10, 10, 0);
            // Rows at 10:10 (PID 3, 5.0), 11:10 (PID 9, 7.0) and 11:20 (PID 3, 5.0). Only PID 3 is
            // mapped to a channel name in pids, whose keys are uint.
            dt.Rows.Add(t, 0, 3, 192, 5.0, 0);
            dt.Rows.Add(t.AddHours(1), 0, 9, 192, 7.0, 0);     // PID 9 is not configured here
            dt.Rows.Add(t.AddHours(1).AddMinutes(10), 0, 3, 192, 5.0, 0);
            System.Collections.Hashtable pids = new System.Collections.Hashtable { { 3u, "Ofen/Temp" } };
            DataTable red = null;
            // Runs on a worker task so that the Wait with a timeout below can end the test instead
            // of blocking forever.
            System.Threading.Tasks.Task<bool> run = System.Threading.Tasks.Task.Run(() =>
            {
                REDUCTIONCHANNEL[] ch = new REDUCTIONCHANNEL[1];
                return HISUTIL.GetReductionDataTable(new[] { new System.Collections.ArrayList { "Ofen/Temp" }, new System.Collections.ArrayList() }, dt, ref ch,
                    REDUCTIONTIME.One_Hour, new[] { REDUCTIONMODE.Time_Average }, t.Date, t.Date.AddDays(1), pids, ref red, true);
            });
            Assert.True(run.Wait(10000));
            Assert.True(run.Result);
            // The result row of the 10 o'clock hour is stamped at its last second, 10:59:59. Its
            // average must be 5.0 in value units, to 9 decimal places.
            DataRow hour10 = red.Rows.Cast<DataRow>().Single(r => (DateTime)r["DateAndTime"] == new DateTime(2024, 2, 1, 10, 59, 59));
            Assert.Equal(5.0, (double)hour10["MeasValue1"], 9);
        }

        /// <summary>
        /// Writes a diagram set with one line, table and process diagram and an empty bar chart
        /// list, then reads it back. Writes and reads a polygon file the same way.
        /// </summary>
        [Fact]
        public void ReadWriteApplication_DiagramSetAndPolygonAreReadBack()
        {
            string dir = NewDir();
            ReadWriteApplication rw = new ReadWriteApplication();
            APPLDIAS dias = new APPLDIAS();
            dias.DiaHeader = new DIAHEADER { szName = "Standard", NoLineDia = 1, NoTableDia = 1, NoProcessDia = 1 };
            LINECHART lc = new LINECHART { szName = "Standard", Refresh = 1000, DisplayIntv = 60, Top = 10, Left = 20, Height = 300, Width = 400, HisGroup = "Grp", Headertext = "Ofen 1", ChartBackColor = Color.White, PlotBackcolor = Color.Black, FontName = "Arial", FontSize = 9 };
            lc.LinesGrp0 = new[] { new SINGLELINE { ItemID = "Ofen.Temp", LineColor = Color.Red, LineThickness = 2 } };
            lc.LinesGrp1 = new SINGLELINE[0];
            dias.LineChartData = new[] { lc };
            dias.TableData = new[] { new TABLE { szName = "Standard", Refresh = 500, Width = 200, ItemID = new[] { "Ofen.Temp", "Ofen.Soll" } } };
            dias.ProcessData = new[] { new PROCESS { szName = "Standard", FileName = "ofen.pdg", Height = 480 } };
            // An empty array rather than null, so the writer has a bar chart list to write even
            // though it holds no charts.
            dias.BarChartData = new BARCHART[0];
            string file = Path.Combine(dir, "dias.xml");
            APPLDIAS back = new APPLDIAS();
            List<string> shown = Dialogs(() =>
            {
                Assert.True(rw.Write(dias, file, "PELRAVEL-NICE", "en"));
                Assert.True(rw.Read(ref back, file, "PELRAVEL-NICE", "en"));
            });
            Assert.Empty(shown);
            Assert.Equal(1, back.DiaHeader.NoLineDia);
            Assert.Equal("Grp", back.LineChartData[0].HisGroup);
            Assert.Equal("Ofen 1", back.LineChartData[0].Headertext);
            Assert.Equal(400, back.LineChartData[0].Width);
            Assert.Equal("Ofen.Temp", back.LineChartData[0].LinesGrp0[0].ItemID);
            // Colours are compared by ARGB, because Color equality also compares the known-colour
            // name, which a colour read back from a file may lack.
            Assert.Equal(Color.Red.ToArgb(), back.LineChartData[0].LinesGrp0[0].LineColor.ToArgb());
            Assert.Equal(new[] { "Ofen.Temp", "Ofen.Soll" }, back.TableData[0].ItemID);
            Assert.Equal("ofen.pdg", back.ProcessData[0].FileName);

            // Yi's literals mix int and double, so both arrays are double[]. The fractional values
            // show that the decimals are kept.
            POLYGONDATA poly = new POLYGONDATA { Xi = new[] { 0, 1.5, 3 }, Yi = new[] { 10, 20.25, 5 } };
            POLYGONDATA pback = new POLYGONDATA();
            string pfile = Path.Combine(dir, "zone.xml");
            Assert.True(rw.WritePolygon(ref poly, pfile, "PELRAVEL-NICE", "en"));
            Assert.True(rw.ReadPolygon(ref pback, pfile, "PELRAVEL-NICE", "en"));
            Assert.Equal(poly.Xi, pback.Xi);
            Assert.Equal(poly.Yi, pback.Yi);
        }

        /// <summary>
        /// Evaluates constant formulas, checks formulas that use items against a PID table, and
        /// checks how an unbalanced bracket is reported.
        /// </summary>
        [Fact]
        public void FormelParser_EvaluatesItemsAndFunctions_ReportsSyntaxErrors()
        {
            FormelParser fp = new FormelParser();
            ulong err = 0;
            short pos = 0;
            // sqrt(16) is 4 and pow(2;3) is 8, and the multiplication binds first: 4 + 8 * 2 = 20.
            // The semicolon separates function arguments.
            Assert.Equal(20.0, fp.EvaluateFormel("sqrt(16)+pow(2;3)*2", ref err, ref pos), 9);
            Assert.Equal(0UL, err);
            // && and || are logical, looser than the bitwise &, ^ and |; && binds tighter than ||; a blank may stand before them.
            foreach (var c in new[] { new { F = "(3>2)&&fabs(-1)", V = 1.0 }, new { F = "(5>3)&&(2>9)", V = 0.0 }, new { F = "0||1", V = 1.0 }, new { F = "1||0&&0", V = 1.0 }, new { F = "6&3|8^1", V = 11.0 }, new { F = "0 || 7", V = 1.0 }, new { F = "0>5 || 7>5", V = 1.0 }, new { F = "1 && 0", V = 0.0 } })
            {
                err = 0;
                Assert.Equal(c.V, fp.EvaluateFormel(c.F, ref err, ref pos));
                Assert.True(err == 0, c.F);
            }

            DataTable items = new DataTable();
            items.Columns.Add("PID", typeof(int));
            items.Rows.Add(3);
            items.Rows.Add(4);
            // The PID column of items lists the known item numbers. #PID3 and #PID4 are found
            // there, so these three formulas check out as 0.
            Assert.Equal(0UL, fp.CheckFormularExpression("sqrt(#PID3) + pow(#PID4;2)", ref pos, items));
            Assert.Equal(0UL, fp.CheckFormularExpression("#PID3 > 0 && #PID4 > 0", ref pos, items));
            Assert.Equal(0UL, fp.CheckFormularExpression("times(min) + times(ms) + times(m)", ref pos, items));   // as the formula editor writes them
            // #PID9 has no row in items, and the check reports code 12.
            Assert.Equal(12UL, fp.CheckFormularExpression("#PID3 + #PID9", ref pos, items));    // unknown item
            Assert.NotEqual(0UL, fp.CheckFormularExpression("#PID3 + * 2", ref pos, items));

            err = 0;
            // An opening bracket without its closing one sets err to 1 and pos to -10.
            fp.EvaluateFormel("(3+2", ref err, ref pos);
            Assert.Equal(1UL, err);
            Assert.Equal(-10, pos);
        }

        /// <summary>
        /// Writes three history records to an Access file, reads part of them back through an SQL
        /// range, and checks the layout of a second file and exports of the rows to XML and CSV.
        /// </summary>
        [Fact]
        public void DatabaseAccess_HistoryInAccess_ExportedToXmlAndCsv_ReadBack()
        {
            string dir = NewDir();
            // The file goes to HIS\Grp below the temporary folder. BaseDir is the library folder.
            DBFILE his = new DBFILE { BaseDir = Win(Bin), Path = Win(dir) + "\\HIS\\Grp", FileName = "Grp_01022024" };
            DateTime t0 = new DateTime(2024, 2, 1, 10, 0, 0).AddMilliseconds(250);
            DataTable dt = null;
            List<string> shown = Dialogs(() =>
            {
                // Each record stores two channels. Channel 1 (PID 3) gets 0, 1.5 and 3.0 with
                // quality 192, and channel 2 (PID 4) gets 0, -1 and -2 with quality 24.
                DatabaseAccess w = new DatabaseAccess(his, null, false, Database.ACCESSAPPEND, 2, 1, 0, "en", new CONFIGSERVER());
                Assert.True(w.OpenForHisWriting());
                for (int i = 0; i < 3; i++)
                    w.WriteHisValues(t0.AddSeconds(i), new[] { new HISCHANNEL { pid = 3, dVal = 1.5 * i, quality = 192 }, new HISCHANNEL { pid = 4, dVal = -i, quality = 24 } }, 2);
                Assert.True(w.CloseForHisWriting());
                // Opening for writing and then CloseDB must leave the count of open databases
                // where it was.
                int open = OpenDatabases.NoOfOpenDatabases;
                Assert.True(w.OpenForWriting("Measvalues"));
                w.CloseDB();
                Assert.Equal(open, OpenDatabases.NoOfOpenDatabases);

                DatabaseAccess r = new DatabaseAccess(his, Database.ACCESSAPPEND, "en");
                // The range starts at t0 + 1 s, so of the records at t0, t0 + 1 s and t0 + 2 s
                // only the last two are returned.
                Assert.True(r.GetDataTable(ref dt, Global.MakeSqlStringForDateTime(t0.AddSeconds(1), t0.AddMinutes(1), 1, "MeasValues"), "MeasValues"));
                r.CloseDB();
            });
            Assert.Empty(shown);
            Assert.Equal(2, dt.Rows.Count);
            // DateAndTime keeps whole seconds. The 250 ms go to dwNanoSec as 2500000, which is 250
            // ms counted in 100-nanosecond steps.
            Assert.Equal(t0.AddSeconds(1).AddMilliseconds(-250), (DateTime)dt.Rows[0]["DateAndTime"]);
            Assert.Equal(2500000, Convert.ToInt32(dt.Rows[0]["dwNanoSec"]));
            // The second row returned is the record with i = 2, so its value is 1.5 * 2 = 3.0.
            Assert.Equal(3.0, Convert.ToDouble(dt.Rows[1]["MeasValue1"]));
            Assert.Equal(4, Convert.ToInt32(dt.Rows[1]["PID2"]));
            Assert.Equal(24, Convert.ToInt32(dt.Rows[1]["Quality2"]));

            // The typed historic DataSet's layout (mode 3) has five columns per channel, the fifth the check code IntRef.
            DBFILE his3 = new DBFILE { BaseDir = Win(Bin), Path = his.Path, FileName = "Grp_02022024" };
            HISCHANNEL[] ch = { new HISCHANNEL { pid = 3, dVal = 1.5, quality = 192 }, new HISCHANNEL { pid = 4, dVal = -1, quality = 24 } };
            DataTable dt3 = null;
            // A separate file name keeps this write apart from the file above.
            Assert.Empty(Dialogs(() =>
            {
                DatabaseAccess w3 = new DatabaseAccess(his3, null, false, Database.ACCESSAPPEND, 2, 3, 0, "en", new CONFIGSERVER());
                Assert.True(w3.OpenForHisWriting());
                w3.WriteHisValues(t0, ch, 2);
                Assert.True(w3.CloseForHisWriting());
                DatabaseAccess r3 = new DatabaseAccess(his3, Database.ACCESSAPPEND, "en");
                Assert.True(r3.GetDataTable(ref dt3, "SELECT * FROM Measvalues", "Measvalues"));
                r3.CloseDB();
            }));
            Assert.Equal(4, Convert.ToInt32(dt3.Rows[0]["PID2"]));
            // IntRef1 must hold the CheckCode of the first channel exactly as HISCHANNEL reports
            // it.
            Assert.Equal(ch[0].CheckCode, Convert.ToInt32(dt3.Rows[0]["IntRef1"]));

            // The viewer's export: one row per value, date, PID and value (bits 0x02, 0x08, 0x20).
            foreach (int fmt in new[] { Database.XMLAPPEND, Database.CSVAPPEND })
            {
                DBFILE exp = new DBFILE { BaseDir = Win(Bin), Path = Win(dir), FileName = "Export" };
                // The same two rows go to each format in turn. Each export is opened, filled row
                // by row and closed before the next one starts.
                DatabaseAccess e = new DatabaseAccess(exp, null, true, fmt, -1, 6, 0x2A, "en", new CONFIGSERVER());
                Assert.True(e.OpenForExportWriting("Exportvalues"));
                foreach (DataRow h in dt.Rows)
                {
                    DataRow x = e.NewDataRow();
                    x["DateAndTime"] = h["DateAndTime"];
                    x["PID"] = h["PID1"];
                    x["MeasValue"] = h["MeasValue1"];
                    e.WriteExport(x);
                }
                Assert.True(e.CloseForWriting("Exportvalues"));
            }
            DataTable xml = new DataTable();
            xml.ReadXml(Path.Combine(dir, "Export.xml"));
            // Each exported row carries one value, so the two history rows give 1.5 and 3.0.
            Assert.Equal(new[] { 1.5, 3.0 }, xml.Rows.Cast<DataRow>().Select(r => (double)r["MeasValue"]));
            string[] csv = File.ReadAllLines(Path.Combine(dir, "Export.csv"));
            // The CSV file has a header line of column names separated by semicolons, then one
            // line per row, which makes three lines in all.
            Assert.Equal("DateAndTime;PID;MeasValue", csv[0]);
            Assert.Equal(3, csv.Length);
            // The last line is the record with PID 3 and value 3.0, which is written as "3".
            Assert.EndsWith(";3;3", csv[2]);
        }

        /// <summary>
        /// With no licence installed, the check returns 0, no registry data is found and an empty
        /// hardware ID is not valid. A demo licence is checked for expiry.
        /// </summary>
        [Fact]
        public void Licence_NoneInstalled_IsRefused_DemoExpiryIsChecked()
        {
            ushort maxItems = 0;
            byte options = 0;
            // maxItems and options are passed by ref. The test checks only the return value.
            Assert.Equal(0, NICEUTILS.CheckLicense("PELRAVEL-NICE", new PELRAVELResources("en"), ref maxItems, ref options, "en"));
            string date = null, customer = null, licNo = null, act = null;
            Assert.False(new HardwareInfo().GetInfoFromRegistry(MSIFILES.REGKEY("PELRAVEL-NICE"), ref date, ref customer, ref licNo, ref act));
            ulong org = 0, actual = 0;
            Assert.False(new HardwareInfo().ValidateHwID("", 1, false, 9, ref org, ref actual));

            // A demo licence dated 15 May 2008 (time bits: year in the low word, month, day in the high byte).
            LizenzNummer ln = new LizenzNummer("PELRAVEL-NICE", "en");
            uint days = 99;
            // The given demo licence is not reported as expired, and the remaining-days output is
            // set to 0.
            Assert.False(ln.CheckIfExpired(ln.GetBytesFromHexString("00EC03000A003C00"), ref days, 4));
            Assert.Equal(0u, days);
        }

        /// <summary>
        /// Runs the first start that creates a new project through its dialog. Checks that its
        /// three databases are copied from the templates and that it becomes the active project.
        /// </summary>
        [Fact]
        public void NewProjectDlg_NewProjectGetsItsDatabasesFromTheTemplates()
        {
            // The designer's first start: "create a project?" Yes, the dialog's OK, then its databases from <startup>\Templates.
            string dir = NewDir(), cwd = Environment.CurrentDirectory;
            Directory.CreateDirectory(Path.Combine(dir, "Templates"));
            foreach (string t in Directory.GetFiles(Path.Combine(Bin, "Templates")))
                File.Copy(t, Path.Combine(dir, "Templates", Path.GetFileName(t)));
            MSICONFIGSTRUCT cd = new MSICONFIGSTRUCT();
            bool filled = false;
            // The handler answers the dialogs in order. Any dialog before the project dialog gets
            // Yes. The first NewProjectDlg is filled with Line3 and the temporary folder and
            // confirmed through its accept button. Every later dialog gets No.
            using (Timer t = new Timer { Interval = 150 })
            {
                t.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        // filled makes sure the project dialog is filled and confirmed only once,
                        // even if another instance appears later.
                        NewProjectDlg dlg = f as NewProjectDlg;
                        if (dlg != null && !filled)
                        {
                            filled = true;
                            dlg.TBProject.Text = "Line3";
                            dlg.TBBasisVerzeichnis.Text = Win(dir);
                            ((Button)dlg.AcceptButton).PerformClick();
                        }
                        else { f.DialogResult = filled ? DialogResult.No : DialogResult.Yes; f.Close(); }     // after it: no other way to a database
                    }
                };
                t.Start();
                // The working folder is restored in finally, so a failing Init cannot leave it
                // pointing at the temporary folder for later tests.
                try
                {
                    Environment.CurrentDirectory = dir;     // the dialog opens the configuration from the working folder
                    Assert.True(new ProgramConfig().Init(ref cd, dir, "PELRAVEL-NICE", "en"));
                }
                finally { Environment.CurrentDirectory = cwd; }
            }
            Assert.True(filled);
            // Each database is named after the project plus a suffix, with .cdb as extension, in
            // the DATA folder below the project folder.
            foreach (string suffix in new[] { "", "_Progr", "_ProgrEuroTh" })
                Assert.True(File.Exists(Path.Combine(dir, "DATA", "Line3" + suffix + ".cdb")), suffix);
            Assert.Equal("Line3", cd.CnfData.szName);     // registered by the dialog's OK and active
        }

        /// <summary>
        /// Reads values from a DataRow, using the type of the default to convert them. DBNull, a
        /// missing column or text that is not a number all give back the default.
        /// </summary>
        [Fact]
        public void DbValues_DBNullAndMissingColumnsGiveTheDefault_TextIsConverted()
        {
            DataTable t = new DataTable();
            t.Columns.Add("A", typeof(object));
            t.Columns.Add("S", typeof(string));
            DataRow r = t.Rows.Add("42", "  AB  ");
            DataRow n = t.Rows.Add(DBNull.Value, DBNull.Value);
            // The default's type selects the result type: "42" gives int 42 here and double 42.0
            // on the next line.
            Assert.Equal(42, DBUTILS.GetDbValue(7, "A", r));
            Assert.Equal(42.0, DBUTILS.GetDbValue(0.0, "A", r));
            // String values are trimmed, so "  AB  " gives "AB".
            Assert.Equal("AB", DBUTILS.GetDbValue("x", "S", r));
            Assert.Equal(7, DBUTILS.GetDbValue(7, "A", n));
            Assert.Equal("x", DBUTILS.GetDbValue("x", "S", n));
            Assert.Equal(7, DBUTILS.GetDbValue(7, "Missing", r));
            // Column S holds "  AB  ", which cannot be read as an int, so the default 7 comes
            // back.
            Assert.Equal(7, DBUTILS.GetDbValue(7, "S", r));    // not a number
        }

        /// <summary>
        /// Parses numbers with either a comma or a dot as the decimal separator, counts the decimal
        /// places, rejects values outside the target type, and checks hex and double parsing.
        /// </summary>
        [Fact]
        public void Utils_ParseTextInEitherDecimalSeparator_RejectOutOfRange()
        {
            int places = 0;
            // places counts the written decimals, trailing zero included: "12,50" gives 2.
            Assert.Equal(12.5m, UTILS.ParseData("12,50", typeof(decimal), ref places));
            Assert.Equal(2, places);
            Assert.Equal(12.5m, UTILS.ParseData("12,5", typeof(double), ref places));
            Assert.Equal(12.5m, UTILS.ParseData("12.5", typeof(float), ref places));
            Assert.Equal(1m, UTILS.ParseData(" ", typeof(int), ref places));
            // 300 does not fit in a byte. Assert.Throws needs the exact type System.Exception, not
            // a subclass.
            Assert.Throws<Exception>(() => UTILS.ParseData("300", typeof(byte), ref places));
            // With the 0x prefix the text is read as hex: 0x1f is 31.
            Assert.Equal(31, UTILS.GetShortValueFromHexString("0x1f"));
            Assert.Equal(0.0, UTILS.ParseForDouble("abc"));
        }

        /// <summary>
        /// Scans the sources of five projects for GetString calls with a literal key and checks
        /// that the common string resources hold a text for each key.
        /// </summary>
        [Fact]
        public void Resources_EveryLiteralKeyTheProgramsAskForHasItsText()
        {
            // The source folders are found beside the parent of the build folder, each project
            // with a src subfolder.
            string root = Path.GetDirectoryName(Bin);
            var rm = new System.Resources.ResourceManager("TordeVel.Resources.PELRAVELCommonStrings", typeof(PELRAVELResources).Assembly) { IgnoreCase = true };
            var files = new[] { "GALMEVIA", "TordeVel", "TalneTo", "GardeRen", "NorlaRel" }
                .SelectMany(p => Directory.GetFiles(Path.Combine(root, p, "src"), "*.cs", SearchOption.AllDirectories));
            // Only calls on the listed receiver names with a quoted word key are matched. Keys
            // built at run time are not checked. A key counts as missing when GetString returns
            // null, ignoring case.
            var missing = files.SelectMany(f => Regex.Matches(File.ReadAllText(f), @"\b(?:res|Res|m_Res|m_res|r|pelravelRes)\.GetString\(\s*""(\w+)""")
                .Cast<Match>().Select(m => m.Groups[1].Value))
                .Where(k => rm.GetString(k) == null).Distinct().ToList();
            Assert.Empty(missing);
        }

        /// <summary>
        /// Builds quality texts from the quality bits' resource text plus the limit in brackets or
        /// the vendor bits after a colon. Without resources, the quality's own ToString is used.
        /// </summary>
        [Fact]
        public void QualityText_NamesLimitsAndVendorBits()
        {
            PELRAVELResources res = new PELRAVELResources("en");
            Opc.Da.Quality q = Opc.Da.Quality.Good;
            // Good quality alone is the resource text stored under the name of its quality bits.
            string good = STRINGUTIL.GetQuality(q, res);
            Assert.Equal(res.GetString(q.QualityBits.ToString()), good);
            q.LimitBits = Opc.Da.limitBits.Low;
            q.VendorBits = 0x20;
            // A low limit with vendor bits 0x20 gives the lowlow text in brackets. StartsWith
            // leaves room for more text after it.
            Assert.StartsWith(good + "[" + res.GetString("lowlow") + "]", STRINGUTIL.GetQuality(q, res));
            q.LimitBits = Opc.Da.limitBits.High;
            q.VendorBits = 0x05;
            Assert.Equal(good + "[" + res.GetString("high") + "]", STRINGUTIL.GetQuality(q, res));
            q.LimitBits = Opc.Da.limitBits.None;
            // With no limit set, the vendor bits 0x05 follow a colon as the decimal 5.
            Assert.Equal(good + ":5", STRINGUTIL.GetQuality(q, res));
            // A null resource object falls back to the quality's own string form.
            Assert.Equal(q.ToString(), STRINGUTIL.GetQuality(q, null));
        }

        /// <summary>
        /// Writes three log lines a second apart and reads them back one call at a time from the
        /// first time stamp.
        /// </summary>
        [Fact]
        public void DebugInfo_LogLinesAreReadBackOneAfterAnother()
        {
            // The constructor's result is not kept: AddMessageToLogFile and
            // GetLastMessageFromLogFile are called statically on DebugInfo, which then writes to
            // the new temporary folder.
            new DebugInfo("TordeVel.log", NewDir(), "PELRAVEL-NICE", Definitions.DBG_OUTPUT_INFO, false);
            DateTime t0 = new DateTime(2024, 2, 1, 10, 0, 0);
            for (int i = 0; i < 3; i++)
                DebugInfo.AddMessageToLogFile(Definitions.DBG_OUTPUT_INFO, "line " + i, t0.AddSeconds(i));
            Assert.EndsWith("line 0", DebugInfo.GetLastMessageFromLogFile(t0));
            Assert.EndsWith("line 1", DebugInfo.GetLastMessageFromLogFile(t0));   // the next call goes on after the line returned
        }
    }
}
