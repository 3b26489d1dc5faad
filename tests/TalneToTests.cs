/*
 * Integration tests drive the OPC client's forms against a live OPC DA server and watch the
 * results in grid cells and status panels. The constructor snapshots the shared configuration file
 * and then writes a fresh server project. Dispose restores the snapshot, or deletes the file when
 * none existed, and then removes the project directory. Helpers reach private members by
 * reflection, pump the message loop for at most 20 s so timers and callbacks can run, and dismiss
 * modal dialogs with a timer. The last two facts test the function-expression parser alone,
 * without a server.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Opc;
using TalneTo;
using TordeVel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The OPC client TalneTo against the suite's server (PELRAVEL.MSIOPCServerW, SytaLin.dll in this process),
    /// which serves the project each test writes and makes active in the configuration it shares with the viewer
    /// (hence the server's collection); Dispose puts the configuration back. Run with MONO_IOMAP=all.
    /// </summary>
    [Collection("SytaLin")]
    public class TalneToTests : IDisposable
    {
        const string Url = "opcda://localhost/PELRAVEL.MSIOPCServerW/{46f7c7e1-bc9d-48fb-a586-d1927786fa46}";
        /// <summary>
        /// Item name given to all three tables in SavedTablesComeBackAtNextStart, so that each
        /// restored table can be checked for it after the restart.
        /// </summary>
        const string Source = "PELRAVEL_Internals/ProjectName";
        // An item whose MSIFUNCTION is "WriteValue(#'B';false;false)", and its target.
        const string FunctionItem = "A", Target = "B";
        /// <summary>
        /// Directory of the assembly that holds TableDia, taken from its CodeBase URI as a local
        /// path; the shared configuration file is looked up there.
        /// </summary>
        static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(TableDia).Assembly.CodeBase).LocalPath);
        readonly string config = Path.Combine(Bin, "PELRAVEL-NICE.Config.xml"), dir;
        /// <summary>
        /// The configuration file's bytes from before the test, or null when it did not exist;
        /// Dispose uses this to decide between restoring and deleting.
        /// </summary>
        readonly byte[] saved;

        /// <summary>The server's project as the designer writes it (ServerProject.Write): on an ISO 1745 interface A, whose function writes its value to B, and B.</summary>
        public TalneToTests()
        {
            // Taken before ServerProject.Write runs, so the snapshot holds the configuration as it
            // was before the test's project became active.
            saved = File.Exists(config) ? File.ReadAllBytes(config) : null;
            dir = ServerProject.Write();
        }

        public void Dispose()
        {
            if (saved != null) File.WriteAllBytes(config, saved);
            else File.Delete(config);
            // Recursive delete of the project directory that the constructor wrote.
            Directory.Delete(dir, true);
        }

        /// <summary>Runs a job that asks: a timer answers each modal dialog.</summary>
        static void Answer(DialogResult answer, Action job)
        {
            // A WinForms timer ticks only while a message loop runs, so it fires inside the modal
            // dialog's own loop that job starts; the using block stops it once job returns.
            using (System.Windows.Forms.Timer t = new System.Windows.Forms.Timer { Interval = 150 })
            {
                t.Tick += delegate
                {
                    // ToList copies the forms before any is closed, because closing a form changes
                    // Application.OpenForms during enumeration; every modal form open at the tick
                    // gets the same answer.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList()) { f.DialogResult = answer; f.Close(); }
                };
                t.Start();
                job();
            }
        }

        static object Field(object o, string name)
        {
            return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
        }

        static object Call(object o, string name, params object[] args)
        {
            // GetMethod finds by name alone, so an overloaded name throws AmbiguousMatchException
            // instead of picking one.
            return o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(o, args);
        }

        /// <summary>Connects as the client does; throws (rather than showing a box) when the server cannot be reached.</summary>
        static Opc.Da.Server Connect()
        {
            Opc.Da.Server server = (Opc.Da.Server)TordeVel.Factory.GetServerForURL(new URL(Url));
            // Connects with no credentials.
            server.Connect(new ConnectData(null, null));
            return server;
        }

        static ArrayList[] Items(params string[] names)
        {
            ArrayList list = new ArrayList();
            foreach (string name in names) list.Add(new ItemIdentifier(name));
            // All names go into one ArrayList, which becomes the only element of the array that
            // SetDiagramItems and AddItemsToSubscription take here.
            return new ArrayList[] { list };
        }

        /// <summary>Pumps messages until done, for at most 20 s.</summary>
        static bool Pump(Func<bool> done)
        {
            // The deadline is fixed on entry. DoEvents runs before each check, and the loop sleeps
            // 20 ms after it. A timeout returns false, so the caller's Assert.True fails instead
            // of hanging.
            for (DateTime end = DateTime.Now.AddSeconds(20); DateTime.Now < end; Thread.Sleep(20))
            {
                Application.DoEvents();
                if (done()) return true;
            }
            return false;
        }

        static string Cell(TableDia table, int column)
        {
            // Columns used by the tests: 2 value, 4 quality, 5 timestamp, 7 function expression, 8
            // write result.
            object cell = ((C1.Win.C1FlexGrid.C1FlexGrid)Field(table, "C1FG"))[1, column];
            return cell == null ? null : cell.ToString();
        }

        /// <summary>The text of the table's cell in row 1 once it is filled.</summary>
        static string WaitForValue(TableDia table, int column)
        {
            // The cell is read a second time after the wait; on timeout the result is null, so the
            // following assertion fails.
            return Pump(() => !string.IsNullOrEmpty(Cell(table, column))) ? Cell(table, column) : null;
        }

        /// <summary>What exit does once the user has agreed: tables closed, server disconnected.</summary>
        static void Close(PELRAVELOpcClientMain main)
        {
            // Follows exit: each child table is flagged and closed, the server is disconnected,
            // and the main window's private bDoClose is set by reflection before Dispose.
            foreach (Form child in main.MdiChildren)
            {
                ((TableDia)child).bDoClose = true;
                child.Close();
            }
            main.OnDisconnect();
            main.GetType().GetField("bDoClose", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(main, true);
            main.Dispose();
        }

        [Fact]
        public void ConnectsAtStart_ShowsTheServerStatus_AndDisconnects()
        {
            // Connect throws when the server is unreachable, so the test fails here rather than
            // inside the main window's start.
            Connect().Dispose();    // the server can be reached: the start shows no box
            PELRAVELOpcClientMain main = new PELRAVELOpcClientMain();
            try
            {
                main.Show();
                Opc.Da.Server server = (Opc.Da.Server)Field(main, "m_server");
                Assert.True(server.IsConnected);
                Opc.Da.ServerStatus status = server.GetStatus();
                // The vendor panel is filled from the status later, so the test pumps until it
                // matches.
                Assert.True(Pump(() => ((StatusBarPanel)Field(main, "InfoPN")).Text == status.VendorInfo));
                // The state panel begins with StatusInfo, or with the ServerState name when
                // StatusInfo is null.
                Assert.StartsWith(status.StatusInfo ?? status.ServerState.ToString(), ((StatusBarPanel)Field(main, "statePN")).Text);
                main.OnDisconnect();
                // OnDisconnect clears m_server, while the reference kept from before shows that
                // the connection itself is closed.
                Assert.Null(Field(main, "m_server"));
                Assert.False(server.IsConnected);
            }
            finally { Close(main); }
        }

        [Fact]
        public void TableShowsValueQualityAndTimeInEachReadMode()
        {
            Opc.Da.Server server = Connect();
            // The license is set after each connect and is set again after the reconnect below.
            ServerProject.License(SytaLin.LicenseInfo.Demo);
            try
            {
                // The device answers once it holds a value: written before the tables read it.
                Assert.True(server.Write(new[] { new Opc.Da.ItemValue(FunctionItem) { Value = 10.0 } })[0].ResultID.Succeeded());
                // Mode 0 is a subscription with callbacks, 1 is direct reads from the server, and
                // 2 is reads through the subscription (flag true); GetReadMode must report the
                // same number.
                for (int mode = 0; mode < 3; mode++)
                {
                    using (TableDia table = new TableDia("en"))
                    {
                        table.Show();
                        if (mode == 1)
                            table.SetDiagramItems(server, Items(FunctionItem), 200, null);
                        else
                        {
                            // The update rate is 200 ms, and each item gets a fresh Guid string as
                            // its client handle.
                            Opc.Da.Subscription subscription = (Opc.Da.Subscription)server.CreateSubscription(new Opc.Da.SubscriptionState { Active = true, UpdateRate = 200 });
                            subscription.AddItems(new Opc.Da.Item[] { new Opc.Da.Item(new ItemIdentifier(FunctionItem)) { ClientHandle = Guid.NewGuid().ToString() } });
                            table.SetDiagramItems(subscription, mode == 2, 200, null);
                        }
                        Assert.Equal(mode, table.GetReadMode());
                        // A new value: a callback (mode 0) or the next read (1, 2) brings it.
                        Assert.True(server.Write(new[] { new Opc.Da.ItemValue(FunctionItem) { Value = 11.0 + mode } })[0].ResultID.Succeeded());
                        // Each mode writes its own value, for example 13.0 in mode 2, which shows
                        // as "13", so a leftover from an earlier mode cannot satisfy the check.
                        Assert.True(Pump(() => (11.0 + mode).ToString() == Cell(table, 2)));
                        Assert.StartsWith("good", WaitForValue(table, 4));
                        DateTime time;
                        Assert.True(DateTime.TryParse(WaitForValue(table, 5), out time));
                        // The connection drops: the reads (1, 2) show their error; once it is back, a new value comes again.
                        server.Disconnect();
                        // Only the reading modes are expected to show an error in errorMsgPN; mode
                        // 0 is not checked for one.
                        if (mode > 0)
                            Assert.True(Pump(() => !string.IsNullOrEmpty(((StatusBarPanel)Field(table, "errorMsgPN")).Text)));
                        server.Connect(new ConnectData(null, null));
                        ServerProject.License(SytaLin.LicenseInfo.Demo);
                        Assert.True(server.Write(new[] { new Opc.Da.ItemValue(FunctionItem) { Value = 21.0 + mode } })[0].ResultID.Succeeded());
                        // After reconnecting, the value 21 + mode, for example 22 in mode 1, must
                        // arrive through the same table.
                        Assert.True(Pump(() => (21.0 + mode).ToString() == Cell(table, 2)));
                        // Flagged before the using block disposes the table.
                        table.bDoClose = true;
                    }
                }
            }
            finally { server.Dispose(); }
        }

        [Fact]
        public void SavedTablesComeBackAtNextStart()
        {
            Connect().Dispose();
            // serverFile stays null until it is named, so the finally block deletes it only when
            // the test got that far.
            string settings = Application.StartupPath + @"\PELRAVELOpcClient.config", serverFile = null;
            PELRAVELOpcClientMain main = new PELRAVELOpcClientMain();
            try
            {
                main.Show();
                Opc.Da.Server server = (Opc.Da.Server)Field(main, "m_server");
                for (int mode = 0; mode < 3; mode++)
                {
                    TableDia table = new TableDia("en");
                    table.MdiParent = main;
                    table.Show();
                    if (mode == 1)
                        table.SetDiagramItems(server, Items(Source), 300, null);
                    else
                    {
                        // The main window's own private methods create the subscription and add
                        // the items, as its menus would.
                        Opc.Da.Subscription subscription = (Opc.Da.Subscription)Call(main, "CreateSubscription", 300, -1f, null);
                        Assert.True((bool)Call(main, "AddItemsToSubscription", subscription, Items(Source)));
                        table.SetDiagramItems(subscription, mode == 2, 300, null);
                    }
                }
                serverFile = server.Name + ".config";
                // OnSave asks whether to save the configuration; Answer clicks Yes.
                Answer(DialogResult.Yes, () => Call(main, "OnSave"));   // "save the configuration?" - yes
                Assert.True(File.Exists(serverFile));
                Close(main);
                // A new main window must rebuild the three tables from the files saved above.
                main = new PELRAVELOpcClientMain();
                main.Show();
                Assert.True(Pump(() => main.MdiChildren.Length == 3));     // the first status tick restores them
                // The order of MDI children is not fixed, so the read modes are sorted before they
                // are compared.
                Assert.Equal(new[] { 0, 1, 2 }, main.MdiChildren.Select(c => ((TableDia)c).GetReadMode()).OrderBy(m => m));
                foreach (Form child in main.MdiChildren)
                    Assert.Equal(Source, ((TableDia)child).GetDiagramInfos().ItemParam[0].ItemName);
            }
            finally
            {
                // Closes whichever main window is current, which is the second one once the
                // restart has happened.
                Close(main);
                File.Delete(settings);
                if (serverFile != null) File.Delete(serverFile);
            }
        }

        [Fact]
        public void ItemFunctionWritesItsValueToTheTarget()
        {
            Opc.Da.Server server = Connect();
            ServerProject.License(SytaLin.LicenseInfo.Demo);
            try
            {
                // Target is reset to 0 so that reading 7 later can only come from A's function.
                Assert.True(server.Write(new[] { new Opc.Da.ItemValue(FunctionItem) { Value = 7.0 }, new Opc.Da.ItemValue(Target) { Value = 0.0 } }).All(r => r.ResultID.Succeeded()));
                using (TableDia table = new TableDia("en"))
                {
                    table.Show();
                    table.SetDiagramItems(server, Items(FunctionItem), 200, null);
                    // Column 7 shows A's function expression as the server stores it.
                    Assert.Equal("WriteValue(#'B';false;false)", WaitForValue(table, 7));
                    // Functions run only 30 s after the table is set up.
                    typeof(TableDia).GetField("InitTime", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(table, DateTime.Now.AddSeconds(-31));
                    // Column 8 shows the result of the client's write once InitTime is pushed
                    // back.
                    Assert.Equal(ResultID.S_OK.ToString(), WaitForValue(table, 8));   // the client's own write (the server runs A's function too)
                    // Polls the server's Target until its boxed value equals 7.0.
                    Assert.True(Pump(() => 7.0.Equals(server.Read(new[] { new Opc.Da.Item(new ItemIdentifier(Target)) })[0].Value)));
                    table.bDoClose = true;
                }
            }
            finally { server.Dispose(); }
        }
        [Fact]
        public void WriteValueNamesTargetAndArrayElement()
        {
            object f = null;
            // ParseExpression returns 1 here. [3] becomes nArrayIndex, the first flag (true)
            // becomes bWithTimestamp and the second (false) becomes bWithQuality.
            Assert.Equal((ushort)1, new PELRAVELFunction().ParseExpression("WriteValue(#'Target'[3];true;false)", ref f));
            WRITEVALUESTRUCT w = (WRITEVALUESTRUCT)f;
            Assert.Equal("Target", w.szItemName);
            Assert.Equal(3, w.nArrayIndex);
            Assert.True(w.bWithTimestamp);
            Assert.False(w.bWithQuality);
            // An item name without quotes makes the parser return 0; f is not checked afterwards.
            Assert.Equal((ushort)0, new PELRAVELFunction().ParseExpression("WriteValue(#Target)", ref f));
        }

        [Fact]
        public void WriteValueOnConditionKeepsItsCondition()
        {
            object f = null;
            // WriteValueOnCondition returns 3, and its second argument is kept verbatim, spaces
            // included, as the condition.
            Assert.Equal((ushort)3, new PELRAVELFunction().ParseExpression("WriteValueOnCondition(#X;Y > 0;true;false)", ref f));
            WRITEVALUESTRUCT w = (WRITEVALUESTRUCT)f;
            Assert.Equal("X", w.szItemName);
            Assert.Equal("Y > 0", w.szConditionFormular);
            Assert.True(w.bWithTimestamp);
        }
    }
}
