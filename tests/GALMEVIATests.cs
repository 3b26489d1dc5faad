using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using C1Chart = C1.Win.C1Chart.C1Chart;
using ChartDataSeries = C1.Win.C1Chart.ChartDataSeries;
using C1.Win.C1FlexGrid;
using GALMEVIA;
using Mono.Data.Sqlite;
using NorlaRel;
using TordeVel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The runtime viewer GALMEVIA: its main window with the configuration in the program folder
    /// (PELRAVEL-NICE, shared with the server, hence the server's collection) and no licence. Each
    /// test serves the server tests' project (ServerProject.Write); Dispose puts the configurations back.
    /// </summary>
    [Collection("SytaLin")]
    public class GALMEVIATests : IDisposable
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        // The server's configuration beside SytaLin.dll and the viewer's beside its program (here the test host)
        readonly KeptFiles configs = new KeptFiles(Path.Combine(ServerProject.Bin, "PELRAVEL-NICE.Config.xml"), Path.Combine(Application.StartupPath, "PELRAVEL-NICE.Config.xml"));
        readonly string project;

        /// <summary>Both read the one configuration, as in the program folder.</summary>
        public GALMEVIATests()
        {
            project = ServerProject.Write();
            File.Copy(configs[0], configs[1], true);
        }

        public void Dispose()
        {
            configs.Dispose();
            Directory.Delete(project, true);
        }

        static object Field(object o, string name) { return o.GetType().GetField(name, All).GetValue(o); }

        static object Call(object o, string name, params object[] args) { return o.GetType().GetMethod(name, All).Invoke(o, args); }

        /// <summary>Runs a job while a timer answers each modal dialog it shows.</summary>
        static void Answer(Action<Form> answer, Action job)
        {
            using (System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 150 })
            {
                t.Tick += delegate { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) answer(f); };
                t.Start();
                job();
            }
        }

        static void Answer(DialogResult result, Action job) { Answer(f => { f.DialogResult = result; f.Close(); }, job); }

        /// <summary>Starts the viewer (dialogs a first start shows, language and databases, are cancelled),
        /// runs the job and closes the viewer as the user does, which disconnects it from the server.</summary>
        static void Viewer(Action<GalmeViaMainForm> job)
        {
            GalmeViaMainForm main = null;
            Answer(DialogResult.Cancel, () => main = new GalmeViaMainForm());
            main.Show();
            try { job(main); }
            finally { main.Close(); }
        }

        /// <summary>Saves the open windows with the menu's Save, typing the file name into the file dialog.</summary>
        static void SaveSet(GalmeViaMainForm main, string file)
        {
            Answer(f =>
            {
                ComboBox name = Controls(f).OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown && c.Visible);
                if (name == null || f.AcceptButton == null) return;
                name.Text = file;
                f.AcceptButton.PerformClick();
            }, () => Call(main, "SaveToFileMI_Click", main, EventArgs.Empty));
        }

        static IEnumerable<Control> Controls(Control c) { return c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(Controls(x))); }

        static Form Picture(GalmeViaMainForm main) { return main.MdiChildren.Single(f => f.GetType().Name == "ProcessDiagramForm"); }

        /// <summary>Timer ticks with no server, with one not connected (the subscription fails) and with the real one: the last tick makes a new subscription.</summary>
        static void TicksReconnect(GalmeViaMainForm main, Form diagram)
        {
            object server = Field(main, "m_Server"), sub = Field(diagram, "m_Subscription");
            foreach (object s in new[] { null, new Opc.Da.Server(), server })
            {
                main.GetType().GetField("m_Server", All).SetValue(main, s);
                Call(diagram, "CheckTimer_Tick", diagram, EventArgs.Empty);
            }
            Assert.NotSame(sub, Assert.IsType<Opc.Da.Subscription>(Field(diagram, "m_Subscription")));
        }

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
            Viewer(main =>
            {
                Assert.True(main.IsMdiContainer);
                MenuStrip menu = (MenuStrip)Field(main, "menuStrip1");
                Assert.Same(menu, main.MainMenuStrip);
                Assert.Contains(menu.Items.Cast<ToolStripItem>(), mi => mi.Name == "LineDiaMI");
                Assert.Equal((byte)0, Field(main, "m_Optionen"));
                Assert.False(((ToolStripMenuItem)Field(main, "AddInMI")).Visible);
                Assert.Null(Field(main, "m_Projects"));
            });
        }

        [Fact]
        public void Start_ConnectsToTheConfiguredServer_AndReadsThePids()
        {
            Viewer(main =>
            {
                Opc.Da.Server server = (Opc.Da.Server)Field(main, "m_Server");
                Assert.NotNull(server);
                Assert.True(server.IsConnected);
                Assert.True((bool)Field(main, "m_bInitReadingDone"));
                Assert.Equal("Ofen/Temp", ((Hashtable)Field(main, "m_PIDs"))[3u]);   // PID 3 in the project
            });
        }

        [Fact]
        public void ProcessPicture_IsReadFromXml_WithTheAlarmTable()
        {
            string file = WritePicture("Ofen/Temp");
            Viewer(main =>
            {
                Assert.True((bool)Call(main, "OpenProcessDiagram", file));
                Assert.Equal(file, Picture(main).Text);
                ArrayList figures = Figures(Picture(main));
                Assert.Equal("Ofen/Temp", Assert.IsType<Textout>(figures[0]).ItemParam.Itemname);
                Assert.IsType<TableDiaAlrClass>(figures[1]);
                Assert.False((bool)Call(main, "OpenProcessDiagram", file + ".missing"));
            });
        }

        [Fact]
        public void DiagramSet_IsSavedAndLoadedAgain()
        {
            string picture = WritePicture("Ofen/Temp");
            string set = Path.Combine(Path.GetTempPath(), "galmevia_" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".dia.xml");
            Viewer(main =>
            {
                Assert.True((bool)Call(main, "OpenProcessDiagram", picture));
                SaveSet(main, set);
                Assert.True(File.Exists(set));
                foreach (Form f in main.MdiChildren) f.Close();
                Application.DoEvents();
                Assert.Empty(main.MdiChildren);

                Assert.True((bool)Call(main, "LoadDiagrams", set));
                Assert.Equal(picture, Picture(main).Text);
                Assert.Equal(2, Figures(Picture(main)).Count);
            });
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
            Viewer(main =>
            {
                ArrayList[] items = { new ArrayList { new Opc.ItemIdentifier("PELRAVEL_Internals/MaxItems") }, new ArrayList() };
                Form line = (Form)Call(main, "OpenLineDiagram", items, 1000, 900, (short)0);
                Assert.NotNull(line);
                C1.Win.C1FlexGrid.C1FlexGrid table = (C1.Win.C1FlexGrid.C1FlexGrid)Field(line, "C1FG");
                Assert.True(WaitFor(() => table[1, 1] != null && table[1, 1].ToString() != ""));
                Opc.Da.ItemValueResult read = ((Opc.Da.Server)Field(main, "m_Server")).Read(new[] { new Opc.Da.Item(new Opc.ItemIdentifier("PELRAVEL_Internals/MaxItems")) })[0];
                Assert.Equal(Convert.ToDouble(read.Value), Convert.ToDouble(table[1, 1]), 3);

                // Fault: after a reconnect whose subscription failed (server object there, not connected) no tick reconnected again.
                TicksReconnect(main, line);

                // Fault: removing A took the list entry of PELRAVEL_Internals/MaxItems, listed first, whose name holds an A.
                line = (Form)Call(main, "OpenLineDiagram", new[] { new ArrayList { new Opc.ItemIdentifier("PELRAVEL_Internals/MaxItems"), new Opc.ItemIdentifier("A") }, new ArrayList() }, 1000, 900, (short)0);
                Answer(f =>
                {
                    CheckedListBox names = Controls(f).OfType<CheckedListBox>().Single();
                    names.SetItemChecked(names.Items.IndexOf("A"), true);
                    f.DialogResult = DialogResult.OK;
                    f.Close();
                }, () => Call(line, "RemoveItemMI_Click", line, EventArgs.Empty));
                Assert.Equal("PELRAVEL_Internals/MaxItems", ((C1Chart)Field(line, "LineChart")).ChartGroups.Group0.ChartData.SeriesList.Cast<ChartDataSeries>().Single().Label);
                Assert.Equal(new[] { "Line 1(PELRAVEL_Internals/MaxItems)" }, ((CheckedListBox)Field(line, "lineSelect")).Items.Cast<string>());

                // Fault: the line diagram viewer's last interval, one month, showed 15 minutes.
                ((ToolStripMenuItem)Field(main, "LineDiaViewerMI")).PerformClick();
                Form viewer = main.MdiChildren.Single(f => f.GetType().Name == "ViewerLineDia");
                ((ComboBox)Field(viewer, "timeCB")).SelectedIndex = 14;
                C1.Win.C1Chart.Axis x = ((C1Chart)Field(viewer, "LineChart")).ChartArea.AxisX;
                Assert.Equal(31, x.Max - x.Min, 3);
            });
        }

        /// <summary>Fault: a text value (the project name) threw in the chart and dropped the other values of its batch.</summary>
        [Fact]
        public void LineDiagram_ATextItem_DoesNotStopTheOtherValues()
        {
            Viewer(main =>
            {
                ArrayList[] items = { new ArrayList { new Opc.ItemIdentifier("PELRAVEL_Internals/ProjectName"), new Opc.ItemIdentifier("PELRAVEL_Internals/MaxItems") }, new ArrayList() };
                Form line = (Form)Call(main, "OpenLineDiagram", items, 1000, 900, (short)0);
                C1.Win.C1FlexGrid.C1FlexGrid table = (C1.Win.C1FlexGrid.C1FlexGrid)Field(line, "C1FG");
                Assert.True(WaitFor(() => table[2, 1] != null && table[2, 1].ToString() != ""), "MaxItems not shown");
                Assert.Equal("PELRAVEL_Internals/MaxItems", table.Rows[2].UserData);

                // Fault: a failed property result (A, unknown to the server by now) put the later units a row too high.
                line = (Form)Call(main, "OpenLineDiagram", new[] { new ArrayList { new Opc.ItemIdentifier("A"), new Opc.ItemIdentifier("Ofen/Temp") }, new ArrayList() }, 1000, 900, (short)0);
                object cache = typeof(SytaLin.Server).GetField("TheCache", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                Assert.True((bool)Call(cache, "RemoveItem", "A"));
                Call(line, "InitTable");
                table = (C1.Win.C1FlexGrid.C1FlexGrid)Field(line, "C1FG");
                Assert.Equal(new object[] { "", "degC" }, new[] { table[1, 2], table[2, 2] });
            });
        }

        /// <summary>The item's PID is unknown to the server here, so the picture uses the item name it was saved with.</summary>
        [Fact]
        public void ProcessPicture_ShowsTheValueOfItsItem()
        {
            string file = WritePicture("PELRAVEL_Internals/MaxItems", 4711);
            Viewer(main =>
            {
                Assert.True((bool)Call(main, "OpenProcessDiagram", file));
                Textout text = (Textout)Figures(Picture(main))[0];
                object max = ((Opc.Da.Server)Field(main, "m_Server")).Read(new[] { new Opc.Da.Item(new Opc.ItemIdentifier("PELRAVEL_Internals/MaxItems")) })[0].Value;
                Assert.True(WaitFor(() => max.Equals(text.ItemParam.Value)), "value " + text.ItemParam.Value);
                Assert.Contains(max.ToString(), text.Text);

                // Fault: after a reconnect whose subscription failed (server object there, not connected) no tick reconnected again.
                TicksReconnect(main, Picture(main));
            });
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

        /// <summary>The server serves the project's interface items: the licence state is set in the test's own code.</summary>
        static Opc.Da.Server Licensed(GalmeViaMainForm main)
        {
            ServerProject.License(SytaLin.LicenseInfo.Demo);
            return (Opc.Da.Server)Field(main, "m_Server");
        }

        static bool Write(Opc.Da.Server server, string item, double value)
        {
            return server.Write(new[] { new Opc.Da.ItemValue(item) { Value = value } })[0].ResultID.Succeeded();
        }

        static C1Chart[] Bars(Form bar) { return (C1Chart[])Field(bar, "bars"); }

        static double? Bar(Form bar, int i)
        {
            ChartDataSeries s = Bars(bar)[i].ChartGroups.Group0.ChartData.SeriesList[0];
            return s.Y.Length > 0 ? Convert.ToDouble(s.Y[0]) : (double?)null;
        }

        [Fact]
        public void BarDiagram_BarsOfTwoItemsFollowTheirValues_AndASavedSetReopensThem()
        {
            string set = Path.Combine(Path.GetTempPath(), "galmevia_" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".dia.xml");
            Viewer(main =>
            {
                Opc.Da.Server server = Licensed(main);
                ArrayList[] items = { new ArrayList { new Opc.ItemIdentifier("A"), new Opc.ItemIdentifier("Ofen/Temp") } };
                Form bar = (Form)Call(main, "OpenBarDiagram", items, 200);
                Assert.NotNull(bar);
                Assert.True(Write(server, "A", 12.5));
                Assert.True(Write(server, "Ofen/Temp", 150.0));
                C1Chart temp = Bars(bar)[1];
                Assert.True(WaitFor(() => Bar(bar, 0) == 12.5 && Bar(bar, 1) == 150.0
                    && temp.ChartGroups.Group0.ChartData.SeriesList[0].FillStyle.Color1 == temp.ChartArea.AxisY.ValueLabels[3].Color));   // past its HiHi limit
                SaveSet(main, set);
                bar.Close();
                Application.DoEvents();

                Assert.True((bool)Call(main, "LoadDiagrams", set));
                Form reopened = main.MdiChildren.Single(f => f.GetType().Name == "BarDiagramForm");
                Assert.Equal(new[] { "A", "Ofen/Temp" }, Bars(reopened).Select(c => c.ChartGroups.Group0.ChartData.SeriesList[0].Label));
                Assert.True(Write(server, "A", 7.0));
                Assert.True(WaitFor(() => Bar(reopened, 0) == 7.0));
            });
        }

        [Fact]
        public void AlarmTable_AnAcknowledgedAlarm_HasItsTimeAndUserInTheDayFile()
        {
            string day = Path.Combine(project, "ALR", "Alarm_" + DateTime.Now.ToString("ddMMyyyy") + ".mdb");
            Func<string, object> alarm = column =>
            {
                try
                {
                    using (SqliteConnection c = new SqliteConnection("Data Source=" + day))
                    using (SqliteCommand cmd = new SqliteCommand("SELECT " + column + " FROM Alarms WHERE Itemname = @item", c))
                    {
                        c.Open();
                        cmd.Parameters.AddWithValue("@item", "Ofen/Temp");
                        return cmd.ExecuteScalar();
                    }
                }
                catch (SqliteException) { return null; }   // not written yet
            };
            Viewer(main =>
            {
                Assert.True(Write(Licensed(main), "Ofen/Temp", 150.0));
                Assert.True(WaitFor(() => File.Exists(day) && alarm("Itemname") != null));
                Call(main, "ShowAlarms");
                Form alarms = main.MdiChildren.Single(f => f.GetType().Name == "AlarmTableForm");
                C1FlexGrid grid = (C1FlexGrid)Field(alarms, "c1FlexGrid1");
                int row = Enumerable.Range(1, grid.Rows.Count - 1).First(r => "Ofen/Temp".Equals(grid[r, 2]));
                Answer(DialogResult.Yes, () => Call(alarms, "c1FlexGrid1_CellButtonClick", grid, new RowColEventArgs(row, 7)));
            });
            Assert.IsType<DateTime>(alarm("AckTime"));
            Assert.Equal("..........", alarm("UserName"));
        }

        [Fact]
        public void MessageList_ListsTheServersLastLines()
        {
            string log = Path.Combine(project, "MSG", "Message.log");
            Viewer(main =>
            {
                Assert.True(WaitFor(() => File.Exists(log) && File.ReadAllText(log).Contains("] [I] PELRAVEL OPC DA Server")));
                string[] lines = File.ReadAllLines(log);
                List<string> listed = null;
                Answer(f =>
                {
                    C1FlexGrid grid = (C1FlexGrid)Field(f, "C1FG1");
                    listed = Enumerable.Range(1, grid.Rows.Count - 1).Select(r => "] [" + grid[r, 1] + "] " + grid[r, 2]).ToList();
                    f.Close();
                }, () => ((ToolStripMenuItem)Field(main, "EventMI")).PerformClick());
                Assert.Contains(listed, m => m.StartsWith("] [I] PELRAVEL OPC DA Server"));
                Assert.All(listed, m => Assert.Contains(lines, l => l.EndsWith(m)));
            });
        }

        /// <summary>Fault: a value past the item's range, and an emptied box (which under Mono ended the
        /// viewer), are answered by the form's range check; OK sends a value in range.</summary>
        [Fact]
        public void SendValue_OutOfRangeValue_IsAnsweredByTheRangeCheck()
        {
            Type t = typeof(GalmeViaMainForm).Assembly.GetType("GALMEVIA.SendValueForm");
            using (Form form = (Form)Activator.CreateInstance(t, All, null, new object[] { new MSICONFIGSTRUCT(), new PELRAVELResources("en"), "en" }, null))
            {
                TextBox box = (TextBox)Field(form, "NewValueTB");
                Button ok = (Button)Field(form, "buttonOK");
                List<bool> okFor = new List<bool>();
                object[] args = { 0.0, typeof(double), 0.0, 1000.0, (short)1, "Ofen/Temp", (short)0, null, true, "user" };
                Answer(f =>
                {
                    if (okFor.Count > 0) return;
                    foreach (string text in new[] { "", "2000", "500" }) { box.Text = text; okFor.Add(ok.Enabled); }
                    ok.PerformClick();
                }, () => Assert.Equal(DialogResult.OK, t.GetMethods(All).Single(m => m.Name == "ShowDialog" && m.GetParameters().Length == 10).Invoke(form, args)));
                Assert.Equal(new[] { false, false, true }, okFor);
                Assert.Equal(500.0, args[0]);
            }
        }

        /// <summary>Types the texts one after the other into the send dialog of a double item (one decimal) and presses
        /// OK; gives the value sent, or null when the dialog ends with Cancel, and adds to shown what the box shows after each.</summary>
        static object TypeAndSend(object low, object high, string[] typed, List<string> shown)
        {
            Type t = typeof(GalmeViaMainForm).Assembly.GetType("GALMEVIA.SendValueForm");
            using (Form form = (Form)Activator.CreateInstance(t, All, null, new object[] { new MSICONFIGSTRUCT(), new PELRAVELResources("en"), "en" }, null))
            {
                TextBox box = (TextBox)Field(form, "NewValueTB");
                object[] args = { 0.0, typeof(double), low, high, (short)1, "Ofen/Temp", (short)0, null, true, "user" };
                Answer(f =>
                {
                    if (shown.Count > 0) return;
                    foreach (string text in typed) { box.Text = text; shown.Add(box.Text); }
                    ((Button)Field(form, "buttonOK")).PerformClick();
                }, () => args[0] = DialogResult.OK.Equals(t.GetMethods(All).Single(m => m.Name == "ShowDialog" && m.GetParameters().Length == 10).Invoke(form, args)) ? args[0] : null);
                return args[0];
            }
        }

        /// <summary>Fault: a lone minus sign became the minimum, "-0" became "0" and a trailing decimal separator was cut at
        /// once, so negative and decimal values could not be typed; a double item without bounds ended the dialog unseen.</summary>
        [Fact]
        public void SendValue_NegativeAndDecimalValues_AreTypedCharacterByCharacter()
        {
            string sep = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            string[] typed = { "-", "-0", "-0" + sep, "-0" + sep + "5" };
            List<string> shown = new List<string>();
            Assert.Equal(-0.5, TypeAndSend(-10.0, 10.0, typed, shown));
            Assert.Equal(typed, shown);
            shown.Clear();
            Assert.Equal(1.5, TypeAndSend(null, null, new[] { "1" + sep + "5" }, shown));
        }
    }
}
