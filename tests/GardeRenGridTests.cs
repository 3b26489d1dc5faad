/*
 * Drives the designer's ConfigDesigner form and its chart forms through their own handlers,
 * reached by reflection, against a project written fresh for each test. The constructor writes the
 * project and seeds three items on interface 1 with PIDs 100 to 102. Open copies the server's
 * configuration beside the test host before showing the designer. While a job runs, Answer keeps a
 * WinForms timer filling or closing each modal dialog, so handler calls that open dialogs return,
 * and Wait pumps messages until a flag is set. Results are checked by reading the saved databases
 * and configuration afterwards, and Dispose restores both configurations and deletes the project.
 */
using System;
using System.Data;
using System.Drawing;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.C1FlexGrid;
using GardeRen;
using Mono.Data.Sqlite;
using TordeVel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The designer's grids, through its own form and handlers: the server tests' project (ServerProject.Write) made
    /// active in the configuration the designer reads (beside the test host); both configurations are restored afterwards.
    /// </summary>
    [Collection("SytaLin")]
    public class GardeRenGridTests : IDisposable
    {
        /// <summary>
        /// Lets the reflection helpers reach private and public instance members alike; static
        /// members are not found with these flags.
        /// </summary>
        const BindingFlags All = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        /// <summary>
        /// Index 0 is the configuration in the server binaries' folder, index 1 the one beside the
        /// test host, which the designer and ReadConfig read; Dispose hands both back to KeptFiles.
        /// </summary>
        readonly KeptFiles configs = new KeptFiles(Path.Combine(ServerProject.Bin, "PELRAVEL-NICE.Config.xml"), Path.Combine(Application.StartupPath, "PELRAVEL-NICE.Config.xml"));
        /// <summary>
        /// Root of the project written for this test; every database path below is built from it
        /// under DATA.
        /// </summary>
        readonly string dir;

        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own project and the same
        /// three seeded items.
        /// </summary>
        public GardeRenGridTests()
        {
            dir = ServerProject.Write();
            // The names become PIDs 100, 101 and 102 in this order, so ./Temp is #PID100 and
            // ./Flow is #PID102 in the formula test's texts.
            DesignerItems("./Temp", "./Level", "./Flow");
        }

        /// <summary>The items of interface 1 (its device, address 1) replaced by items as the designer adds them (MSIItemDB: every column set).</summary>
        void DesignerItems(params string[] names)
        {
            // Opened through Jet OLE DB; the other helpers open the same file through SQLite.
            using (OleDbConnection c = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(dir, "DATA", "SytaLinTest.cdb")))
            {
                c.Open();
                // Every item of interface 1 is cleared first, so the seeded names are the only
                // items there, and SELECT * still gives the table's full column set for the insert
                // command.
                new OleDbCommand("DELETE FROM Items WHERE Interfacenummer = 1", c).ExecuteNonQuery();
                OleDbDataAdapter da = new OleDbDataAdapter("SELECT * FROM Items", c);
                // The builder derives the INSERT from the SELECT's schema; only an insert command
                // is needed because Update below meets only added rows.
                da.InsertCommand = new OleDbCommandBuilder(da).GetInsertCommand();
                DataTable dt = new DataTable("Items");
                da.Fill(dt);
                for (int i = 0; i < names.Length; i++)
                {
                    // Each call appends one row filled the way the designer fills a new item; i
                    // offsets the PID, so the first name gets 100 and the third gets 102.
                    new MSIItemDB("en").AddSingleItemToTable(dt, new DEVPARA { Addr = 1, IfcNr = 1, IfcType = IFCTYPE.ISO1745, DevType = 7, iPid = 100 + i }, "Ofen", false);
                    // The last row is the one just appended; its generated name is overwritten
                    // with the wanted one.
                    dt.Rows[dt.Rows.Count - 1]["Itemname"] = names[i];
                }
                // Only the appended rows are sent; the rows filled from the file are unchanged and
                // are not written back.
                da.Update(dt);
            }
        }

        public void Dispose()
        {
            // Restores both configuration files, then removes the whole project tree with its
            // databases.
            configs.Dispose();
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Reads an instance field by name, private or not; a misspelt name makes GetField return
        /// null, so GetValue throws a NullReferenceException.
        /// </summary>
        static object Field(object o, string name) { return o.GetType().GetField(name, All).GetValue(o); }

        /// <summary>
        /// Invokes an instance method by name, so event handlers can be called with the sender and
        /// EventArgs a click would give; an overloaded name makes GetMethod throw
        /// AmbiguousMatchException.
        /// </summary>
        static object Call(object o, string name, params object[] args) { return o.GetType().GetMethod(name, All).Invoke(o, args); }

        /// <summary>Runs a job; a timer hands each modal dialog that opens to the answer (which closes it).</summary>
        static void Answer(Func<Form, bool> answer, Action job)
        {
            // A WinForms timer ticks on the UI thread only while messages are pumped, that is,
            // inside a modal dialog's loop or in Wait and DoEvents; a dialog is handled within
            // about 150 ms of showing.
            using (Timer t = new Timer { Interval = 150 })
            {
                t.Tick += delegate
                {
                    // The list is copied before any form is closed, because closing changes
                    // OpenForms during enumeration; an answer returning false leaves the form to
                    // close itself, by its own button or its DialogResult.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList())
                        if (answer(f)) f.Close();
                };
                t.Start();
                // The job runs synchronously; leaving the using block disposes the timer, so no
                // later dialog gets this answer.
                job();
            }
        }

        static void Wait(Func<bool> done)
        {
            // Gives up after ten seconds without failing; the caller's later assertions then
            // expose the missing result.
            DateTime end = DateTime.Now.AddSeconds(10);
            // DoEvents lets pending messages and timer ticks run while waiting; the 5 ms sleep
            // keeps the loop from spinning.
            while (!done() && DateTime.Now < end) { Application.DoEvents(); System.Threading.Thread.Sleep(5); }
        }

        ConfigDesigner Open()
        {
            // When the two indexes name different paths, the server's configuration is copied
            // beside the test host, so each designer starts from the test project.
            if (configs[1] != configs[0]) File.Copy(configs[0], configs[1], true);
            ConfigDesigner d = new ConfigDesigner("en");
            // Every modal form opened during Show is closed, so Show returns even when startup
            // opens message boxes.
            Answer(f => true, d.Show);   // messages of the start (templates beside the test host) are confirmed
            // Lets the designer handle the messages its startup queued before the test calls its
            // handlers.
            Application.DoEvents();
            return d;
        }

        static C1FlexGrid Grid(ConfigDesigner d, string name) { return (C1FlexGrid)Field(d, name); }

        /// <summary>
        /// Picks the n-th child of the MiddlePN panel whose type is exactly the given one, in
        /// Controls order; derived types do not count, and ElementAt throws when fewer exist.
        /// </summary>
        static Control Symbol(ConfigDesigner d, Type type, int n) { return ((Control)Field(d, "MiddlePN")).Controls.Cast<Control>().Where(c => c.GetType() == type).ElementAt(n); }

        /// <summary>Clicks a cell as the user does: the grid's current cell moves there.</summary>
        static void Click(C1FlexGrid g, int row, int col) { g.Select(row, col); Application.DoEvents(); }

        /// <summary>Clicks the ellipsis button of a cell: the cell becomes current, then a click on the button at its right edge.</summary>
        static void ClickButton(C1FlexGrid g, int row, int col)
        {
            // Selects the cell first, as a user's click on it would.
            Click(g, row, col);
            // GetCellDisplayRectangle takes the column first, and the row is passed as row - 1, so
            // grid row 3 is looked up as display row 2.
            System.Drawing.Rectangle r = g.GetCellDisplayRectangle(col, row - 1, false);
            // The press point is 4 pixels inside the cell's right edge, halfway down: for a
            // rectangle with Right 200, Top 40 and Height 20 it is (196, 50).
            MouseEventArgs m = new MouseEventArgs(MouseButtons.Left, 1, r.Right - 4, r.Top + r.Height / 2, 0);
            // The protected DataGridView mouse handlers are invoked on the grid through
            // reflection, so the press and release reach the grid's own mouse logic without a real
            // input event.
            typeof(DataGridView).GetMethod("OnMouseDown", All).Invoke(g, new object[] { m });
            typeof(DataGridView).GetMethod("OnMouseUp", All).Invoke(g, new object[] { m });
        }

        /// <summary>
        /// Resolves the column name to its index and searches that column.
        /// </summary>
        static int RowOf(C1FlexGrid g, string col, object value) { return RowOf(g, g.Cols[col].Index, value); }

        static int RowOf(C1FlexGrid g, int col, object value)
        {
            // The search starts below the fixed rows and compares string forms, so a number in a
            // cell matches an int argument: RowOf(g, 0, 2) finds the row whose column 0 shows 2.
            for (int r = g.Rows.Fixed; r < g.Rows.Count; r++) if (Equals(Convert.ToString(g[r, col]), Convert.ToString(value))) return r;
            // -1 means that no row matched.
            return -1;
        }

        static DataTable Items(string dir)
        {
            // Read through SQLite after the designer has saved; the adapter opens and closes the
            // connection itself.
            using (SqliteConnection c = new SqliteConnection("Data Source=" + Path.Combine(dir, "DATA", "SytaLinTest.cdb")))
            {
                DataTable dt = new DataTable();
                // Ordered by PID, so the seeded items appear in their seeding order.
                new SqliteDataAdapter("SELECT * FROM Items ORDER BY PID", c).Fill(dt);
                return dt;
            }
        }

        [Fact]
        public void SearchAndReplace_ItemNames()
        {
            using (ConfigDesigner d = Open())
            {
                // Opens the first interface symbol as a click would, which lists that interface's
                // items in the item grid.
                Call(d, "ifc_Click", Symbol(d, typeof(IfcControl), 0), EventArgs.Empty);
                C1FlexGrid items = Grid(d, "c1FG2");
                int row = RowOf(items, "Itemname", "./Temp");
                Assert.True(row > 1);
                Click(items, row, items.Cols["Itemname"].Index);
                // found starts true, so it ends false only when the dialog's replace button was
                // read as disabled.
                bool opened = false, found = true;
                // The answer drives the SearchAndChange dialog from a timer tick while it is
                // modal: first a search that finds nothing, then a replace-all, then Close.
                Answer(f =>
                {
                    SearchAndChange s = (SearchAndChange)f;
                    opened = true;
                    s.searchText.Text = "./Nothing";
                    ((Button)Field(s, "searchBTN")).PerformClick();
                    // After a search for a name that no item has, the single replace button stays
                    // disabled, which the test reads as nothing found.
                    found = ((Button)Field(s, "replaceBTN")).Enabled;   // found: the single replace is offered
                    s.searchText.Text = "./Temp";
                    s.replaceText.Text = "./Heat";
                    ((Button)Field(s, "replaceAllBTN")).PerformClick();
                    ((Button)Field(s, "closeBTN")).PerformClick();
                    // The close button has already closed the dialog, so the timer must not close
                    // it again.
                    return false;
                }, () => Call(d, "SearchAndReplaceMI_Click", null, EventArgs.Empty));
                Assert.True(opened);
                Assert.False(found);
                // The replacement stays in the designer's tables until this call writes them to
                // the database.
                Call(d, "SaveDatabaseChanges");
            }
            DataTable dt = Items(dir);
            // Exactly one ./Heat and no ./Temp: replace-all renamed the single seeded item.
            Assert.Equal(1, dt.Select("Itemname = './Heat'").Length);
            Assert.Equal(0, dt.Select("Itemname = './Temp'").Length);
        }
    
        /// <summary>Answers the formula or function editor: the first opened gets a text with a syntax error (refused with a
        /// message, after which this Mono closes the editor), the next the good text.</summary>
        static Func<Form, bool> Editor(string bad, string good, Action<string> message)
        {
            // Captured by the returned lambda, so it remembers the first editor across timer ticks
            // and across both button clicks.
            Form first = null;
            return f =>
            {
                // Message boxes, found by type name, are recorded and closed; this is how the
                // refusal of the bad text is observed.
                if (f.GetType().Name.StartsWith("MessageBox")) { message(f.Text); return true; }
                // The first editor seen is kept; any later editor gets the good text.
                if (first == null) first = f;
                ((TextBox)Field(f, "formelTextBox")).Text = f == first ? bad : good;
                // The execute click is posted rather than made here, so the tick handler returns
                // first; a message box that execute opens then runs its own modal loop, in which
                // later ticks answer it.
                f.BeginInvoke((Action)((Button)Field(f, "btnExecute")).PerformClick);
                // The editor closes itself after execute, so the timer leaves it alone.
                return false;
            };
        }

        /// <summary>Clicks a cell's "..." button until the editor it opens has given the cell a text.</summary>
        static void EnterThroughButton(C1FlexGrid g, int row, int col, Func<Form, bool> editor)
        {
            // Set by CellButtonClick after the designer's handler, which runs first because it
            // subscribed earlier.
            bool done = false;
            RowColEventHandler after = (o, e) => done = true;   // after the designer's handler, whose editor has closed
            g.CellButtonClick += after;
            Answer(editor, () =>
            {
                // At most two clicks: the first editor refuses its text and leaves the cell empty,
                // and the second enters the good text; the loop stops as soon as the cell has
                // text.
                for (int i = 0; i < 2 && Convert.ToString(g[row, col]) == ""; i++)
                {
                    // Reset before each click so that Wait waits for this click's handler and not
                    // the previous one's.
                    done = false;
                    ClickButton(g, row, col);
                    // Pumps messages, during which the editor is answered, until the button event
                    // has finished.
                    Wait(() => done);
                }
            });
            // Unsubscribed so the flag handler does not outlive this call.
            g.CellButtonClick -= after;
        }

        [Fact]
        public void FormulaAndFunction_ThroughTheGridButtons()
        {
            // Filled by the editors' answers with the text of the message shown for each refused
            // syntax.
            string formulaError = null, functionError = null;
            using (ConfigDesigner d = Open())
            {
                Call(d, "ifc_Click", Symbol(d, typeof(IfcControl), 0), EventArgs.Empty);
                C1FlexGrid items = Grid(d, "c1FG2"), item = Grid(d, "c1FG1");
                int row = RowOf(items, "Itemname", "./Level");
                Click(items, row, items.Cols["Itemname"].Index);
                // Column 1 of the detail grid holds values; a row there showing ./Level proves
                // that the detail grid followed the selection in the item list.
                Assert.Equal("./Level", Convert.ToString(item[RowOf(item, 1, "./Level"), 1]));   // the detail grid shows the selected item
                // the formula in the item grid's Formel column, the function in the item's detail grid
                EnterThroughButton(items, row, items.Cols["Formel"].Index, Editor("#PID100*(2", "#PID100*2", m => formulaError = m));
                // The detail row is found by its user data, the field name, rather than by its
                // position; Single throws if no row or several rows carry it.
                int fn = Enumerable.Range(1, item.Rows.Count - 1).Single(r => "PELRAVELFunktion".Equals(item.GetUserData(r, 1)));
                EnterThroughButton(item, fn, 1, Editor("WriteValu(#PID102;false;false)", "WriteValue(#PID102;false;false)", m => functionError = m));
                // Saving the project writes both edited texts into the Items table.
                Call(d, "saveProjectMI_Click", null, EventArgs.Empty);
            }
            // Each editor refused its bad text with a message before the good text was taken.
            Assert.NotNull(formulaError);
            Assert.NotNull(functionError);
            DataRow level = Items(dir).Select("Itemname = './Level'")[0];
            // '*2' occurs in the good text #PID100*2 but not in the refused #PID100*(2, so this
            // check tells the two apart.
            Assert.Contains("*2", Convert.ToString(level["Formel"]));
            // Likewise, the prefix WriteValue( rules out the misspelt WriteValu(.
            Assert.StartsWith("WriteValue(", Convert.ToString(level["PELRAVELFunktion"]));
            object parsed = null;   // the function editor's parser
            // Checks the function editor's parser directly: the call returns 3 and splits the four
            // arguments of WriteValueOnCondition at the semicolons, dropping the # from the item
            // name.
            Assert.Equal((ushort)3, new SytaLin.PELRAVELFunction(null).ParseExpression("WriteValueOnCondition(#B;A > 0;true;false)", ref parsed));
            var onCondition = (SytaLin.WRITEVALUESTRUCT)parsed;
            // The parsed struct carries the item name, the condition text as written, and the two
            // flags as booleans.
            Assert.Equal(new object[] { "B", "A > 0", true, false }, new object[] { onCondition.szItemName, onCondition.szConditionFormular, onCondition.bWithTimestamp, onCondition.bWithQuality });
        }
    
        [Fact]
        public void ProjectSwitch_ThenInterfacesDevicesAndItems()
        {
            // a second project: a copy of the first, whose item ./Flow is renamed
            File.Copy(Path.Combine(dir, "DATA", "SytaLinTest.cdb"), Path.Combine(dir, "DATA", "Second.cdb"));
            // The second project is a copy in which ./Flow is named ./Pressure, so seeing
            // ./Pressure proves that the designer reads the second database.
            using (SqliteConnection c = new SqliteConnection("Data Source=" + Path.Combine(dir, "DATA", "Second.cdb")))
            {
                c.Open();
                new SqliteCommand("UPDATE Items SET Itemname = './Pressure' WHERE Itemname = './Flow'", c).ExecuteNonQuery();
            }
            ProgramConfig pc = new ProgramConfig();
            // The configuration is edited at its server-side path; Open later copies it beside the
            // test host.
            Assert.True(pc.Open(configs[0]));
            // Forward slashes in the base directory are turned into backslashes; the data, history
            // and alarm folders are names under it.
            Assert.True(pc.AddProject(new CONFIG { szName = "Second", szBaseDir = dir.Replace('/', '\\'), szDataDir = "DATA", szHisDir = "HIS", szAlrDir = "ALR" }, "PELRAVEL-NICE"));
            // Update stores the added project so the designer's project selection can list it.
            Assert.True(pc.Update());
            string cwd = Environment.CurrentDirectory, exception = null;
            // The previous directory is restored in finally, so a failing assertion does not leave
            // later tests running in the test host's folder.
            Environment.CurrentDirectory = Application.StartupPath;   // the project list is read and written there, as beside the program
            try
            {
                using (ConfigDesigner d = Open())
                {
                    C1FlexGrid items = Grid(d, "c1FG2"), item = Grid(d, "c1FG1");
                    Call(d, "ifc_Click", Symbol(d, typeof(IfcControl), 0), EventArgs.Empty);
                    // An item of the first project is selected before the switch, so the switch
                    // happens while the grids hold a selection.
                    Click(items, RowOf(items, "Itemname", "./Flow"), items.Cols["Itemname"].Index);
                    Answer(f =>
                    {
                        if (!(f is ProjectSelection)) return true;   // messages of the new project's start, as at the first
                        ListBox list = (ListBox)Field(f, "lBxProjects");
                        // The second project is picked by its name in the list and then confirmed.
                        list.SelectedIndex = list.Items.IndexOf("Second");
                        ((Button)Field(f, "BtnOK")).PerformClick();
                        return false;
                    }, () => Call(d, "openProjectMI_Click", null, EventArgs.Empty));
                    // For a form titled Exception, its first string field is kept as the message;
                    // every form in this block is closed.
                    Answer(f => { if (f.Text == "Exception") exception = f.GetType().GetFields(All).Select(x => x.GetValue(f)).OfType<string>().FirstOrDefault(); return true; }, () =>
                    {
                        Call(d, "ifc_Click", Symbol(d, typeof(IfcControl), 0), EventArgs.Empty);
                        int row = RowOf(items, "Itemname", "./Pressure");
                        // ./Pressure is listed, so the item list was reloaded from Second.cdb.
                        Assert.True(row > 0);
                        Click(items, row, items.Cols["Itemname"].Index);
                        Assert.Equal("./Pressure", Convert.ToString(item[RowOf(item, 1, "./Pressure"), 1]));
                        // After the first device symbol is opened, the detail grid must still
                        // follow the selection in the item list.
                        Call(d, "dev_Click", Symbol(d, typeof(DeviceControl), 0), EventArgs.Empty);
                        Click(items, RowOf(items, "Itemname", "./Temp"), items.Cols["Itemname"].Index);
                        Assert.Equal("./Temp", Convert.ToString(item[RowOf(item, 1, "./Temp"), 1]));
                    });
                }
            }
            finally { Environment.CurrentDirectory = cwd; }
            // No exception dialog opened during any of the clicks after the switch.
            Assert.Null(exception);
        }
    
        [Fact]
        public void ProgrammerGrids_EditTheSelectedProgrammersTracks()
        {
            // Collects the first string field of each modal form during saving and editing; it
            // stays empty only if no dialog opened.
            string messages = "";
            foreach (string db in new[] { "_Progr", "_ProgrEuroTh" })   // the programmer databases, as a new project gets them
                File.Copy(Path.Combine(ServerProject.Bin, "Templates", "Project" + db + "_tmpl.cdb"), Path.Combine(dir, "DATA", "SytaLinTest" + db + ".cdb"));
            using (ConfigDesigner d = Open())
            {
                // The programmers are added under the first device symbol, using its type and
                // address.
                DeviceControl dev = (DeviceControl)Symbol(d, typeof(DeviceControl), 0);
                for (int i = 0; i < 2; i++)   // two programmers added as the designer adds them: OK in its dialog, the track and program dialogs cancelled
                    Answer(f => { if (!(f is AddNewProgrammerFrm)) return true; f.DialogResult = DialogResult.OK; return false; },
                        () => Call(d, "AddProgrammerDeviceToPictureBox", dev.m_deviceType, dev.m_usAddr, dev, (short)0));
                // Every dialog in this block is recorded and closed.
                Answer(f => { messages += f.GetType().GetFields(All).Select(x => x.GetValue(f)).OfType<string>().FirstOrDefault(); return true; }, () =>
                {
                    // Saves the two added programmers before their symbol is opened.
                    Call(d, "saveProjectMI_Click", null, EventArgs.Empty);
                    Call(d, "prog_Click", Symbol(d, typeof(ProgrammerControl), 0), EventArgs.Empty);
                    C1FlexGrid progs = Grid(d, "C1FG_Prog"), prog = Grid(d, "c1FG1");
                    // Selects programmer 1 and then programmer 2 by their IDs in column 0; the
                    // detail grid then shows the second.
                    Click(progs, RowOf(progs, 0, 1), 1);
                    Click(progs, RowOf(progs, 0, 2), 1);
                    // The track-count row is found by its user data, Nr_a_spur.
                    int tracks = Enumerable.Range(1, prog.Rows.Count - 1).Single(r => "Nr_a_spur".Equals(prog.GetUserData(r, 1)));
                    prog[tracks, 1] = 5;
                    // After the cell is set by code, the designer's after-edit handler is called
                    // directly with that row and column, the same handler a user's edit ends in.
                    Call(d, "c1FG1_AfterEdit", prog, new RowColEventArgs(tracks, 1));
                    Call(d, "saveProjectMI_Click", null, EventArgs.Empty);
                });
            }
            // No dialog opened while saving, selecting or editing.
            Assert.Equal("", messages);
            using (SqliteConnection c = new SqliteConnection("Data Source=" + Path.Combine(dir, "DATA", "SytaLinTest_Progr.cdb")))
            {
                DataTable dt = new DataTable();
                new SqliteDataAdapter("SELECT Prog_ID, Nr_a_spur FROM Programmgeber ORDER BY Prog_ID", c).Fill(dt);
                // Only the selected programmer 2 took the new value 5; programmer 1 kept its 1.
                Assert.Equal(new[] { 1, 5 }, dt.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["Nr_a_spur"])));
            }
        }

        [Fact]
        public void ProgrammerGrids_NewProgrammersTakeTheFreeIds()
        {
            string messages = "";
            foreach (string db in new[] { "_Progr", "_ProgrEuroTh" })
                File.Copy(Path.Combine(ServerProject.Bin, "Templates", "Project" + db + "_tmpl.cdb"), Path.Combine(dir, "DATA", "SytaLinTest" + db + ".cdb"));
            string progr = "Data Source=" + Path.Combine(dir, "DATA", "SytaLinTest_Progr.cdb");
            using (SqliteConnection c = new SqliteConnection(progr))
            {
                c.Open();   // programmers 1, 2 and 4 stored; 3 was deleted
                // All three belong to interface 1, device address 1.
                new SqliteCommand("INSERT INTO Programmgeber (Prog_ID, Name, IfcNo, DevAddr) VALUES (1, 'P1', 1, 1), (2, 'P2', 1, 1), (4, 'P4', 1, 1)", c).ExecuteNonQuery();
            }
            using (ConfigDesigner d = Open())
            {
                DeviceControl dev = (DeviceControl)Symbol(d, typeof(DeviceControl), 0);
                // The add dialog is confirmed by setting DialogResult, which closes a modal form;
                // every other form is closed, and message boxes add their text to messages.
                Func<Form, bool> answer = f =>
                {
                    if (f is AddNewProgrammerFrm) { f.DialogResult = DialogResult.OK; return false; }
                    if (f.GetType().Name.StartsWith("MessageBox")) messages += f.Text;
                    return true;
                };
                for (int i = 0; i < 2; i++)   // two programmers added, the track and program dialogs cancelled
                    Answer(answer, () => Call(d, "AddProgrammerDeviceToPictureBox", dev.m_deviceType, dev.m_usAddr, dev, (short)0));
                // Saving writes both new programmers to the programmer database.
                Answer(answer, () => Call(d, "saveProjectMI_Click", null, EventArgs.Empty));
            }
            Assert.Equal("", messages);
            using (SqliteConnection c = new SqliteConnection(progr))
            {
                DataTable dt = new DataTable();
                new SqliteDataAdapter("SELECT Prog_ID FROM Programmgeber ORDER BY Prog_ID", c).Fill(dt);
                // The two new programmers took 3, the gap left by the deleted one, and then 5,
                // after the highest stored ID.
                Assert.Equal(new[] { 1, 2, 3, 4, 5 }, dt.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r["Prog_ID"])));
            }
        }

        [Fact]
        public void ProgrammerGrids_EurothermDetailEditIsSaved()
        {
            string messages = "";
            foreach (string db in new[] { "_Progr", "_ProgrEuroTh" })
                File.Copy(Path.Combine(ServerProject.Bin, "Templates", "Project" + db + "_tmpl.cdb"), Path.Combine(dir, "DATA", "SytaLinTest" + db + ".cdb"));
            using (SqliteConnection c = new SqliteConnection("Data Source=" + Path.Combine(dir, "DATA", "SytaLinTest.cdb")))
            {
                c.Open();   // the Modbus device of interface 3 is a Eurotherm 3504
                // 53 is also the DeviceType given to the programmer row inserted below.
                new SqliteCommand("UPDATE Devices SET GeraeteCodierung = 53 WHERE Interfacenummer = 3", c).ExecuteNonQuery();
            }
            string et = "Data Source=" + Path.Combine(dir, "DATA", "SytaLinTest_ProgrEuroTh.cdb");
            using (SqliteConnection c = new SqliteConnection(et))
            {
                c.Open();   // its programmer, with one analog track
                // One programmer, ID 1, on interface 3 at address 1, with one analog track; the
                // test raises that count to 2.
                new SqliteCommand("INSERT INTO Programmgeber350x (Prog_ID, Name, Device, DeviceType, IfcNo, DevAddr, Nr_Progs, Anz_Segm, Anz_Add, Nr_a_spur, Nr_d_spur, Show) VALUES (1, 'E1', '3504', 53, 3, 1, 1, 10, 0, 1, 1, 1)", c).ExecuteNonQuery();
            }
            using (ConfigDesigner d = Open())
            {
                Answer(f => { messages += f.GetType().GetFields(All).Select(x => x.GetValue(f)).OfType<string>().FirstOrDefault(); return true; }, () =>
                {   // two tracks entered in its detail grid, then saved
                    Call(d, "prog_Click", Symbol(d, typeof(ProgrammerControl), 0), EventArgs.Empty);
                    C1FlexGrid progs = Grid(d, "C1FG_Prog"), prog = Grid(d, "c1FG1");
                    // The only programmer, ID 1, is selected so the detail grid shows its fields.
                    Click(progs, RowOf(progs, 0, 1), 1);
                    int tracks = Enumerable.Range(1, prog.Rows.Count - 1).Single(r => "Nr_a_spur".Equals(prog.GetUserData(r, 1)));
                    prog[tracks, 1] = 2;
                    // The after-edit handler is called directly here as well, so the change
                    // reaches the designer's tables before saving.
                    Call(d, "c1FG1_AfterEdit", prog, new RowColEventArgs(tracks, 1));
                    Call(d, "saveProjectMI_Click", null, EventArgs.Empty);
                });
            }
            Assert.Equal("", messages);
            using (SqliteConnection c = new SqliteConnection(et))
            {
                DataTable dt = new DataTable();
                new SqliteDataAdapter("SELECT Nr_a_spur FROM Programmgeber350x", c).Fill(dt);
                // The edit was saved to the Programmgeber350x table of the Eurotherm database.
                Assert.Equal(2, Convert.ToInt32(dt.Rows[0]["Nr_a_spur"]));
            }
        }

        /// <summary>
        /// The series list of the form's private LineChart in chart group 0.
        /// </summary>
        static C1.Win.C1Chart.ChartDataSeriesCollection Series(Form f) { return ((C1.Win.C1Chart.C1Chart)Field(f, "LineChart")).ChartGroups.Group0.ChartData.SeriesList; }

        MSICONFIGSTRUCT ReadConfig()
        {
            MSICONFIGSTRUCT cd = new MSICONFIGSTRUCT();
            // Init reads the configuration beside the test host under this program name, the copy
            // that the chart forms and the designer use.
            Assert.True(new ProgramConfig().Init(ref cd, Application.StartupPath, "PELRAVEL-NICE", "en"));
            return cd;
        }

        [Fact]
        public void LineTracks_StoredShownOneChangedOthersKept()
        {
            // Starts from the test project's configuration beside the test host.
            File.Copy(configs[0], configs[1], true);
            MSICONFIGSTRUCT cd = ReadConfig();
            // 32 entries: 0 to 15 are the analog tracks and 16 to 31 the digital ones, as the
            // comments below number them.
            SINGLELINECONFIG[] lines = new SINGLELINECONFIG[32];
            // Stored lines are kept, and missing ones are filled as black lines under the
            // project's name, so all 32 exist when written.
            for (int i = 0; i < 32; i++) lines[i] = i < cd.SingleLines.Length ? cd.SingleLines[i] : new SINGLELINECONFIG { szName = cd.CnfData.szName, LineColor = Color.Black };
            lines[1].LineColor = Color.Red;     // analog track 2
            lines[16].LineColor = Color.Green;  // digital track 1
            ProgramConfig pc = new ProgramConfig();
            Assert.True(pc.Open(configs[1]));
            // Writes the chart data with all 32 lines; Update then saves the file.
            Assert.True(pc.AddOrChangeLineChartData(cd.LineChartData, lines));
            Assert.True(pc.Update());
            pc.Close();

            using (Form analog = new LinediaAnalogTracks("en", ReadConfig(), new PELRAVELResources("en")))
            {
                analog.Show();
                // The analog form shows 16 series, and series 1 shows the red stored in entry 1.
                Assert.Equal(16, Series(analog).Count);
                Assert.Equal(Color.Red.ToArgb(), Series(analog)[1].LineStyle.Color.ToArgb());
                // Series 2 is recoloured and saved; entries 1 and 16 must keep their stored
                // colours.
                Series(analog)[2].LineStyle.Color = Color.Blue;
                Call(analog, "speichernToolStripButton_Click", null, EventArgs.Empty);
            }
            using (Form digital = new LinediaDigitalTracks("en", ReadConfig(), new PELRAVELResources("en")))
            {
                digital.Show();
                // Digital series 0 maps to entry 16.
                Assert.Equal(Color.Green.ToArgb(), Series(digital)[0].LineStyle.Color.ToArgb());
                Call(digital, "neuToolStripButton_Click", null, EventArgs.Empty);   // New keeps the stored settings
                Series(digital)[1].LineStyle.Color = Color.Yellow;
                // Saving the digital form writes series 1 into entry 17.
                Call(digital, "speichernToolStripButton_Click", null, EventArgs.Empty);
            }
            SINGLELINECONFIG[] saved = ReadConfig().SingleLines;
            // Entries 1, 2, 16 and 17 hold red, blue, green and yellow: each form changed its own
            // track and kept everything else.
            Assert.Equal(new[] { Color.Red, Color.Blue, Color.Green, Color.Yellow }.Select(c => c.ToArgb()), new[] { 1, 2, 16, 17 }.Select(i => saved[i].LineColor.ToArgb()));
        }

        [Fact]
        public void DigitalTracks_ConfigurationWithoutLines_OpensLabelled()
        {
            File.Copy(configs[0], configs[1], true);
            MSICONFIGSTRUCT cd = ReadConfig();
            // With no lines stored, the form must label its series by itself.
            cd.SingleLines = new SINGLELINECONFIG[0];   // no line stored yet
            string shown = null;
            // Any modal form opened while the form is built is recorded, and none may open.
            Answer(f => { shown = f.Text; return true; }, () =>
            {
                using (Form digital = new LinediaDigitalTracks("en", cd, new PELRAVELResources("en")))
                    Assert.EndsWith("16", Series(digital)[15].Label);
            });
            Assert.Null(shown);
        }

        [Fact]
        public void BarDiagram_SavedColoursShown()
        {
            MSICONFIGSTRUCT cd = new MSICONFIGSTRUCT();   // the form given the bar chart settings its Save writes
            cd.BarChartData = new BARCHARTCONFIG { szName = "SytaLinTest", FontName = "Arial", FontSize = 9, FontUnit = GraphicsUnit.Point, ChartBackColor = Color.White, PlotBackcolor = Color.White,
                StandardColor = Color.Olive, ErrorColor = Color.Gray, LoLoAlarmColor = Color.Navy, LoAlarmColor = Color.Cyan, HiAlarmColor = Color.Orange, HiHiAlarmColor = Color.Maroon };
            // Null is passed as the third argument; the form is shown before its bars are read.
            using (BardiaForm bar = new BardiaForm("en", cd, null))
            {
                bar.Show();
                // The value labels of bar 15 are coloured LoLo, Lo, Hi and HiHi in this order:
                // Navy, Cyan, Orange, Maroon.
                Assert.Equal(new[] { Color.Navy, Color.Cyan, Color.Orange, Color.Maroon }, Enumerable.Range(0, 4).Select(i => bar.bars[15].ChartArea.AxisY.ValueLabels[i].Color));
                // The standard and error colours are exposed exactly as they were given.
                Assert.Equal(new[] { Color.Olive, Color.Gray }, new[] { bar.StandardColor, bar.ErrorColor });
            }
        }
    }
}
