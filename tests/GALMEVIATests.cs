using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using GALMEVIA;
using Mono.Data.Sqlite;
using NorlaRel;
using TordeVel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The runtime viewer GALMEVIA: its main window with the configuration in the program folder
    /// (PELRAVEL-NICE, shared with the server, hence the server's collection) and no licence.
    /// </summary>
    [Collection("SytaLin")]
    public class GALMEVIATests
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        static object Field(object o, string name) { return o.GetType().GetField(name, All).GetValue(o); }

        static object Call(object o, string name, params object[] args) { return o.GetType().GetMethod(name, All).Invoke(o, args); }

        /// <summary>Starts the viewer; dialogs a first start shows (language, databases) are cancelled.</summary>
        static GalmeViaMainForm Start()
        {
            GalmeViaMainForm main = null;
            using (System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 150 })
            {
                t.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) { f.DialogResult = DialogResult.Cancel; f.Close(); }
                };
                t.Start();
                main = new GalmeViaMainForm();
            }
            main.Show();
            return main;
        }

        static Form Picture(GalmeViaMainForm main) { return main.MdiChildren.Single(f => f.GetType().Name == "ProcessDiagramForm"); }

        static ArrayList Figures(Form picture) { return (ArrayList)Field(picture, "figures"); }

        /// <summary>A picture as the designer writes it: a text output of one item and an alarm table.</summary>
        static string WritePicture(string item, int pid = 0)
        {
            string file = Path.Combine(Path.GetTempPath(), "galmevia_" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".xml");
            using (XmlTextWriter x = new XmlTextWriter(file, System.Text.Encoding.UTF8))
            {
                x.WriteStartElement("ProcessDiagram");
                Textout text = new Textout(new PointF(20, 20), 120, 30);
                text.ItemParam = new Itemparam { Itemname = item, PID = pid };
                text.SaveTo(x, null);
                new TableDiaAlrClass(new PointF(20, 80), 300, 120).SaveTo(x, null);
                x.WriteEndElement();
            }
            return file;
        }

        [Fact]
        public void Start_WithoutLicence_NoPlugInsAreLoaded()
        {
            using (GalmeViaMainForm main = Start())
            {
                Assert.True(main.IsMdiContainer);
                MenuStrip menu = (MenuStrip)Field(main, "menuStrip1");
                Assert.Same(menu, main.MainMenuStrip);
                Assert.Contains(menu.Items.Cast<ToolStripItem>(), mi => mi.Name == "LineDiaMI");
                Assert.Equal((byte)0, Field(main, "m_Optionen"));
                Assert.False(((ToolStripMenuItem)Field(main, "AddInMI")).Visible);
                Assert.Null(Field(main, "m_Projects"));
            }
        }

        [Fact]
        public void Start_ConnectsToTheConfiguredServer_AndReadsThePids()
        {
            using (GalmeViaMainForm main = Start())
            {
                Opc.Da.Server server = (Opc.Da.Server)Field(main, "m_Server");
                Assert.NotNull(server);
                Assert.True(server.IsConnected);
                Assert.True((bool)Field(main, "m_bInitReadingDone"));
                Assert.All(((Hashtable)Field(main, "m_PIDs")).Keys.Cast<object>(), k => Assert.IsType<uint>(k));
            }
        }

        [Fact]
        public void ProcessPicture_IsReadFromXml_WithTheAlarmTable()
        {
            string file = WritePicture("Ofen/Temp");
            using (GalmeViaMainForm main = Start())
            {
                Assert.True((bool)Call(main, "OpenProcessDiagram", file));
                Assert.Equal(file, Picture(main).Text);
                ArrayList figures = Figures(Picture(main));
                Assert.Equal("Ofen/Temp", Assert.IsType<Textout>(figures[0]).ItemParam.Itemname);
                Assert.IsType<TableDiaAlrClass>(figures[1]);
                Assert.False((bool)Call(main, "OpenProcessDiagram", file + ".missing"));
            }
        }

        [Fact]
        public void DiagramSet_IsSavedAndLoadedAgain()
        {
            string picture = WritePicture("Ofen/Temp");
            string set = Path.Combine(Path.GetTempPath(), "galmevia_" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".dia.xml");
            using (GalmeViaMainForm main = Start())
            {
                Assert.True((bool)Call(main, "OpenProcessDiagram", picture));
                // what SaveToFile does once the file dialog has given the name
                Type t = typeof(GalmeViaMainForm).Assembly.GetType("GALMEVIA.LoadSaveDiagrams");
                object lsd = Activator.CreateInstance(t, All, null, new object[] { main, Field(main, "m_Res"), Field(main, "m_ConfigData"), "en" }, null);
                APPLDIAS dias = new APPLDIAS { LineChartData = new LINECHART[0], BarChartData = new BARCHART[0], TableData = new TABLE[0], ProcessData = new PROCESS[1] };
                dias.DiaHeader.szName = ((MSICONFIGSTRUCT)Field(main, "m_ConfigData")).CnfData.szName;
                dias.DiaHeader.NoProcessDia = 1;
                t.GetField("m_DiaData", All).SetValue(lsd, dias);
                Assert.True((bool)Call(lsd, "SaveDiagramsToFile", set));
                foreach (Form f in main.MdiChildren) f.Close();
                Application.DoEvents();
                Assert.Empty(main.MdiChildren);

                Assert.True((bool)Call(main, "LoadDiagrams", set));
                Assert.Equal(picture, Picture(main).Text);
                Assert.Equal(2, Figures(Picture(main)).Count);
            }
        }
    
        /// <summary>Pumps messages until the condition holds (10 s at most).</summary>
        static bool WaitFor(Func<bool> done)
        {
            for (DateTime end = DateTime.Now.AddSeconds(10); DateTime.Now < end; Thread.Sleep(20))
            {
                Application.DoEvents();
                if (done()) return true;
            }
            return false;
        }

        [Fact]
        public void LineDiagram_ShowsTheValuesOfTheServer()
        {
            using (GalmeViaMainForm main = Start())
            {
                ArrayList[] items = { new ArrayList { new Opc.ItemIdentifier("PELRAVEL_Internals/MaxItems") }, new ArrayList() };
                Form line = (Form)Call(main, "OpenLineDiagram", items, 1000, 900, (short)0);
                Assert.NotNull(line);
                C1.Win.C1FlexGrid.C1FlexGrid table = (C1.Win.C1FlexGrid.C1FlexGrid)Field(line, "C1FG");
                Assert.True(WaitFor(() => table[1, 1] != null && table[1, 1].ToString() != ""));
                Opc.Da.ItemValueResult read = ((Opc.Da.Server)Field(main, "m_Server")).Read(new[] { new Opc.Da.Item(new Opc.ItemIdentifier("PELRAVEL_Internals/MaxItems")) })[0];
                Assert.Equal(Convert.ToDouble(read.Value), Convert.ToDouble(table[1, 1]), 3);
            }
        }

        /// <summary>The item's PID is unknown to the server here, so the picture uses the item name it was saved with.</summary>
        [Fact]
        public void ProcessPicture_ShowsTheValueOfItsItem()
        {
            string file = WritePicture("PELRAVEL_Internals/MaxItems", 4711);
            using (GalmeViaMainForm main = Start())
            {
                Assert.True((bool)Call(main, "OpenProcessDiagram", file));
                Textout text = (Textout)Figures(Picture(main))[0];
                object max = ((Opc.Da.Server)Field(main, "m_Server")).Read(new[] { new Opc.Da.Item(new Opc.ItemIdentifier("PELRAVEL_Internals/MaxItems")) })[0].Value;
                Assert.True(WaitFor(() => max.Equals(text.ItemParam.Value)), "value " + text.ItemParam.Value);
                Assert.Contains(max.ToString(), text.Text);
            }
        }

        /// <summary>A day of history of group "Grp" (PID 7) exported to CSV as ExportForm does on OK.</summary>
        [Fact]
        public void History_IsExportedToCsv()
        {
            string dir = OleDbJobsTests.ExportHistory(8);
            string csv = Directory.GetFiles(dir, "*.csv", SearchOption.AllDirectories).Single();
            string text = File.ReadAllText(csv);
            Assert.Contains("Ofen/Temp;", text);
            Assert.Matches(@"12[.,]25", text);
        }
    }
}
