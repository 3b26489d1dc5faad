/*
 * Tests the GardeRen designer and its forms by driving them directly: private fields and event
 * handlers are reached by reflection, and results are checked in Jet databases built from
 * bin/Templates in fresh temp folders. NewProject creates the project databases, and Open, Table
 * and Exec read and write them through OLE DB. Dialogs runs a job while a timer answers every
 * modal form that job opens. Designer prepares the configuration file with the active project
 * "Plant", shows the designer and restores the file afterwards, and Import drives an import dialog
 * from it. Each test then reads back the rows that saving, deleting or importing wrote.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GardeRen;
using TordeVel;
using Xunit;

namespace Tests
{
    /// <summary>The designer GardeRen: project databases, items, import and export, below its dialogs.</summary>
    public class GardeRenTests
    {
        /// <summary>
        /// CodeBase is a file URI, so Uri.LocalPath turns it into a plain path before the folder is
        /// taken.
        /// </summary>
        static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(MSIItemDB).Assembly.CodeBase).LocalPath);   // not the shadow copy: the templates are beside it

        /// <summary>A new project from bin/Templates in a fresh folder; returns the path without extension.</summary>
        static string NewProject(string name)
        {
            // The GUID in "N" format is 32 hex digits without hyphens, so every call gets a folder
            // no other test or run shares.
            string dir = Path.Combine(Path.GetTempPath(), "garderen_" + Guid.NewGuid().ToString("N"));
            // The name may hold a subfolder: Designer passes DATA\Plant, giving
            // <temp>\garderen_<guid>\DATA\Plant.
            string project = Path.Combine(dir, name);
            // A false result fails the test here, before any later step can use a project that was
            // not created.
            Assert.True(new PELRAVELConfDB().CreateNewProjectDatabase(Path.Combine(Bin, "Templates"), project));
            // Callers append ".cdb", "_Progr.cdb" or "_ProgrEuroTh.cdb" to this path.
            return project;
        }

        /// <summary>
        /// Opens a connection through the Jet 4.0 OLE DB provider, which reads the Access-format
        /// .mdb and .cdb files used here; the caller owns and disposes it.
        /// </summary>
        static OleDbConnection Open(string file)
        {
            OleDbConnection conn = new OleDbConnection("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + file);
            conn.Open();
            return conn;
        }

        /// <summary>
        /// Runs a query on a connection of its own and closes it before returning; the filled
        /// DataTable stays usable, so tests can read what the code under test wrote.
        /// </summary>
        static DataTable Table(string file, string sql)
        {
            using (OleDbConnection conn = Open(file))
            {
                DataTable dt = new DataTable();
                new OleDbDataAdapter(sql, conn).Fill(dt);
                return dt;
            }
        }

        /// <summary>
        /// Uses the caller's open connection, so a series of CREATE and INSERT statements shares
        /// one connection.
        /// </summary>
        static void Exec(OleDbConnection conn, string sql)
        {
            new OleDbCommand(sql, conn).ExecuteNonQuery();
        }

        /// <summary>
        /// Instance members only, public or not; a static member is not found with these flags.
        /// </summary>
        const BindingFlags All = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// GetField returns null for an unknown name, so a mistyped field name shows up as a
        /// NullReferenceException.
        /// </summary>
        static object Field(object o, string name) { return o.GetType().GetField(name, All).GetValue(o); }

        /// <summary>
        /// Looks a method up by name alone, so an overloaded name throws AmbiguousMatchException;
        /// exceptions from the method arrive wrapped in TargetInvocationException. Handlers are
        /// called with the usual (sender, EventArgs) pair.
        /// </summary>
        static object Call(object o, string name, params object[] args) { return o.GetType().GetMethod(name, All).Invoke(o, args); }

        /// <summary>
        /// Runs job and answers each modal dialog it opens with answer (Cancel when there is none); returns
        /// the dialogs' names and texts. An answer runs from the dialog's own message loop, so that a
        /// message box it opens is answered too.
        /// </summary>
        static List<string> Dialogs(Action job, Func<Form, DialogResult> answer = null)
        {
            // Descriptions in the order the timer finds the forms; tests count them or check the
            // form name at the start.
            List<string> seen = new List<string>();
            // The timer can tick again before the posted close has run, and this list keeps a form
            // from being described and answered twice.
            List<Form> answered = new List<Form>();
            // A Windows Forms timer ticks only while a message loop runs on this thread, which is
            // the loop of a modal dialog opened inside job. A job that opens no dialog therefore
            // returns with nothing seen.
            using (Timer t = new Timer { Interval = 150 })
            {
                t.Tick += delegate
                {
                    // ToList takes a snapshot, because closing forms changes Application.OpenForms
                    // while the loop runs; only modal, visible forms count.
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && !answered.Contains(f)).ToList())
                    {
                        answered.Add(f);
                        // Only the top-level controls' texts are joined, and nested controls are
                        // not visited.
                        seen.Add(f.Name + ": " + f.Text + " " + string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)));
                        // BeginInvoke posts the answer to the dialog's own queue, so it runs after
                        // the tick returns. Setting DialogResult and closing makes ShowDialog
                        // return that result.
                        f.BeginInvoke((Action)(() => { f.DialogResult = answer != null ? answer(f) : DialogResult.Cancel; f.Close(); }));
                    }
                };
                // Started before job so that the first dialog job opens is picked up on a later
                // tick.
                t.Start();
                job();
            }
            // Leaving the using block disposes the timer, so no form opened after job returns is
            // answered.
            return seen;
        }

        /// <summary>
        /// The designer as GardeRen opens it, on a new project "Plant" (base folder returned to job, data
        /// folder DATA) made active in the configuration file of the startup folder, which is also the
        /// working folder where the dialogs open it. The file is restored afterwards.
        /// </summary>
        static void Designer(Action<ConfigDesigner, string> job)
        {
            // The configuration file sits in the startup folder; its name depends on the software
            // type.
            string cfg = Path.Combine(Application.StartupPath, MSIFILES.CONFIG(CONSTANTS.GetSwType()));
            // The exact bytes are kept so the finally block can write the file back unchanged;
            // null means there was no file, and the finally block deletes the one the test made.
            byte[] saved = File.Exists(cfg) ? File.ReadAllBytes(cfg) : null;
            // The working folder is changed below and restored in the finally block.
            string cwd = Environment.CurrentDirectory;
            ConfigDesigner designer = null;
            try
            {
                // Tests such as DeleteProject open MSIFILES.CONFIG without a folder, and that name
                // resolves against this working folder.
                Environment.CurrentDirectory = Application.StartupPath;
                // NewProject returns <temp>\garderen_<guid>\DATA\Plant; going up two folders gives
                // <temp>\garderen_<guid>, the project's base folder.
                string dir = Path.GetDirectoryName(Path.GetDirectoryName(NewProject(Path.Combine("DATA", "Plant"))));
                MSICONFIGSTRUCT cd = new MSICONFIGSTRUCT();
                // With no configuration file present, Init runs first with every dialog it opens
                // cancelled, so that Open below has a file to read.
                if (saved == null) Dialogs(() => new ProgramConfig().Init(ref cd, Application.StartupPath, CONSTANTS.GetSwType(), "en"));
                ProgramConfig pc = new ProgramConfig();
                Assert.True(pc.Open(cfg));
                // The stored paths use backslashes, so any forward slash in the temp path is
                // replaced.
                CONFIG p = new CONFIG { szName = "Plant", szBaseDir = dir.Replace('/', '\\'), szDataDir = "DATA" };
                // A "Plant" entry left from an earlier run is removed first; the result is ignored
                // because usually there is none.
                pc.DeleteProject(p.szName);
                Assert.True(pc.AddProject(p, CONSTANTS.GetSwType()));
                // Adding and activating are done in two rounds of Open, change and Update: add and
                // write, then read the file again, activate and write.
                Assert.True(pc.Update());
                Assert.True(pc.Open(cfg));
                Assert.True(pc.SetProjectAsActive(p.szName));
                Assert.True(pc.Update());
                // Created only after the configuration names "Plant" as active, so Show opens that
                // project.
                designer = new ConfigDesigner("en");
                // Show is not modal; the project must open without any modal dialog, or this
                // assertion fails.
                Assert.Empty(Dialogs(() => designer.Show()));
                // job gets the base folder, from which it builds DATA\Plant and other paths.
                job(designer, dir);
            }
            finally
            {
                // Disposed before the configuration file is restored, so the designer is gone when
                // its file is put back.
                if (designer != null) designer.Dispose();
                // Restores the original bytes, or deletes the file if there was none at the start.
                if (saved != null) File.WriteAllBytes(cfg, saved); else File.Delete(cfg);
                Environment.CurrentDirectory = cwd;
            }
        }

        /// <summary>An import from the designer's menu: the old installation's folder chosen in the import dialog, options set, Import.</summary>
        static List<string> Import<T>(ConfigDesigner designer, string menu, string folder, Action<T> options = null) where T : Form
        {
            // The menu handler is called with a null sender; every modal form that is not a T is
            // cancelled.
            return Dialogs(() => Call(designer, menu, null, EventArgs.Empty), f =>
            {
                if (!(f is T)) return DialogResult.Cancel;
                ((TextBox)Field(f, "txtDbSource")).Text = folder.Replace('/', '\\');
                // Optional changes to the dialog's checkboxes, made after the source folder is
                // entered and before the check and the Import click.
                options?.Invoke((T)f);
                // The source and destination check runs by hand before Import is clicked.
                Call(f, "CheckSourceAndDestFiles");
                ((Button)Field(f, "ImportBTN")).PerformClick();
                // The result the Import click set is returned, so the helper closes the dialog
                // with that same result.
                return f.DialogResult;
            });
        }

        [Fact]
        public void Designer_SavesItemsOfTheProject()
        {
            Designer((designer, dir) =>
            {
                string project = Path.Combine(dir, "DATA", "Plant");
                // A new project also has its programmer database, the _Progr.cdb file.
                Assert.True(File.Exists(project + "_Progr.cdb"));
                // Items as the device dialogs add them to the designer's item table, then Save.
                DataTable dt = (DataTable)Field(designer, "m_dtItem");
                // Both rows go to the same device: interface 1, address 3, ISO 1745, device type
                // 4.
                MSIItemDB db = new MSIItemDB("en");
                DEVPARA dev = new DEVPARA { Addr = 3, IfcNr = 1, IfcType = IFCTYPE.ISO1745, DevType = 4, iPid = 1 };
                // PID 1 with no hierarchy and true gives "./CH0001" under a hierarchy built from
                // the interface type, number and two-digit address: ISO1745/IFC1/ADR03.
                db.AddSingleItemToTable(dt, dev, null, true);
                // The channel number in the name follows iPid, so PID 2 becomes CH0002.
                dev.iPid = 2;
                // An explicit hierarchy "/Boiler" is kept as given, and with false the name is
                // "/CH0002" with no leading dot.
                db.AddSingleItemToTable(dt, dev, "/Boiler", false);
                // Sets the changed flag as the device dialogs would, which makes Save write the
                // table.
                designer.GetType().GetField("m_bItemTableChanged", All).SetValue(designer, true);
                // Saving must not open any dialog.
                Assert.Empty(Dialogs(() => Call(designer, "saveProjectMI_Click", null, EventArgs.Empty)));
                // A successful save clears the flag again.
                Assert.False((bool)Field(designer, "m_bItemTableChanged"));

                // Read back by PID, so the rows come in the order they were added.
                DataTable items = Table(project + ".cdb", "SELECT * FROM Items ORDER BY PID");
                Assert.Equal(2, items.Rows.Count);
                Assert.Equal("./CH0001", items.Rows[0]["Itemname"]);
                Assert.Equal("ISO1745/IFC1/ADR03", items.Rows[0]["Hierachie"]);
                Assert.Equal("/CH0002", items.Rows[1]["Itemname"]);
                Assert.Equal("/Boiler", items.Rows[1]["Hierachie"]);
                Assert.Equal(3, Convert.ToInt32(items.Rows[1]["Adresse"]));
                // A new item gets a high scale of 100.
                Assert.Equal(100.0, Convert.ToDouble(items.Rows[1]["HighScale"]));
            });
        }

        [Fact]
        public void HisGroups_DeletedGroupLeavesTheGrid_LaterEditHitsItsOwnGroup()
        {
            // The Jet file is the project path plus ".cdb".
            string project = NewProject("Plant") + ".cdb";
            using (OleDbConnection conn = Open(project))
                foreach (string g in new[] { "A", "B", "C" })
                {
                    // OLE DB parameters are positional: the one "?" takes the group name, and the
                    // name "@g" only labels it. Each group gets interval 5000 and the same
                    // constant settings.
                    OleDbCommand cmd = new OleDbCommand("INSERT INTO HisGroups VALUES (?, 5000, '.\\HIS', 1, 40, 0, 0)", conn);
                    cmd.Parameters.AddWithValue("@g", g);
                    cmd.ExecuteNonQuery();
                }
            // The form is given the project's connection string; the empty DataTable and CONFIG
            // are only what its constructor takes here.
            using (HisGroupForm f = new HisGroupForm("en", "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + project, false, new DataTable(), new CONFIG()))
            {
                f.Show();
                // The grid's first row is its header, so groups A, B and C are rows 1 to 3.
                C1.Win.C1FlexGrid.C1FlexGrid grid = (C1.Win.C1FlexGrid.C1FlexGrid)Field(f, "c1FG1");
                // Group A deleted with the toolbar button (the question answered Yes), then the interval of C changed, then Save.
                grid.Select(1, 0);
                // Row 1, group A, is selected; the delete must ask exactly one question, which is
                // answered Yes.
                Assert.Single(Dialogs(() => Call(f, "TSBtn_DelHisGrp_Click", null, EventArgs.Empty), d => DialogResult.Yes));
                // Data rows run from 1 to Count - 1; after the delete only B and C remain.
                Assert.Equal(new[] { "B", "C" }, Enumerable.Range(1, grid.Rows.Count - 1).Select(r => Convert.ToString(grid[r, 0])));
                // With A gone, row 2 is C; column 2 holds its interval.
                grid[2, 2] = 1000;
                // Assigning a cell in code raises no edit event, so AfterEdit is called with the
                // edited row and column.
                Call(f, "c1FG1_AfterEdit", grid, new C1.Win.C1FlexGrid.RowColEventArgs(2, 2));
                // Save writes the grid back to HisGroups.
                Call(f, "speichernToolStripButton_Click", null, EventArgs.Empty);
            }
            DataTable dt = Table(project, "SELECT Historiengruppe, Speicherintervall FROM HisGroups ORDER BY Historiengruppe");
            // A is gone, B keeps 5000 and C has the new 1000, which shows the edit went to C's own
            // row.
            Assert.Equal(new[] { "B 5000", "C 1000" }, dt.Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1]));
        }

        [Fact]
        public void ImportWpci_DevicesChannelsAndInterfaceSettings()
        {
            Designer((designer, dir) =>
            {
                string project = Path.Combine(dir, "DATA", "Plant");
                // The old installation's folder, with its database in the subfolder DATA.
                string old = Path.Combine(dir, "WPCI");
                Directory.CreateDirectory(Path.Combine(old, "DATA"));
                string source = Path.Combine(old, "DATA", "PELRAVELCnfdb.mdb");
                // The template copy gives an existing database file for CREATE TABLE to work on.
                File.Copy(Path.Combine(Bin, "Templates", "His_tmpl.cdb"), source);   // an empty database file
                // Every column the converter reads; those not filled are NULL and read as the type's default.
                string cols = "Adresse SHORT, Interfacenummer SHORT, [" + "Gerät|DevBeschreibung|Kanalname|Einheit|Beschreibung|Funktionsblocknummer|Funktionsnummer|Code|Bit|Option1|Option2|Option3|Historiengruppe|Deaktiviert|Datenreduktion|Format|Formel|Formel akivieren|FreigabeBedingung|FreigabeKanal|Freigabebit|HighAlrBit|LowAlrBit|Intervall|Nachkommastellen|NoDec|ReadCode|WriteCode|SkalenUrsprung|Softwarealarme|Pfad|Skalierung 0%|Skalierung 100%|Automatische Skalierung|Grafikgrenzwert oben|Grafikgrenzwert unten|GRGWoben aktivieren|GRGWunten aktivieren|Alarmtext oben|Alarmtext unten|ReadOnly".Replace("|", "] TEXT(50), [") + "] TEXT(50)";
                // Device table and channel table get the same columns.
                using (OleDbConnection conn = Open(source))
                {
                    Exec(conn, "CREATE TABLE DevDefDB (" + cols + ")");
                    Exec(conn, "CREATE TABLE ChDbEdit (" + cols + ")");
                    // One KS90 device, "Furnace", at address 5 on interface 1.
                    Exec(conn, "INSERT INTO DevDefDB (Adresse, Interfacenummer, [Gerät], DevBeschreibung) VALUES (5, 1, 'KS90', 'Furnace')");
                    // One channel "X1" of that device with description "Actual value"; its code is
                    // "B1" and its other numbers are 0.
                    Exec(conn, "INSERT INTO ChDbEdit (Adresse, Interfacenummer, [Gerät], Kanalname, Einheit, Beschreibung, Funktionsblocknummer, Funktionsnummer, Code, Bit, Option1, Option2, Option3) "
                        + "VALUES (5, 1, 'KS90', 'X1', 'C', 'Actual value', 0, 0, 'B1', 0, 0, 0, 0)");
                }
                // Interface 1: ISO 1745 on COM2; the adapter's and the port's settings in the section COM2.
                File.WriteAllText(Path.Combine(old, "PELRAVEL-WIN.ini"), "[INTERFACE]\nIFC1ADAPTER=COM2\nIFC1PROT=ISO1745\n[COM2]\nTIMEOUT=800\nRETRIES=3\nBAUD=9600\nPARITY=E\nDATABITS=7\nSTOPBITS=2\n");

                // ISO 1745 only.
                Assert.Single(Import<ImportConfigFrm>(designer, "ImportMI_Click", old, f => ((CheckBox)Field(f, "modbusCHKBX")).Checked = false));

                // Exactly one device came over, at address 5.
                DataTable devices = Table(project + ".cdb", "SELECT * FROM Devices");
                Assert.Equal(1, devices.Rows.Count);
                Assert.Equal(5, Convert.ToInt32(devices.Rows[0]["Adresse"]));
                Assert.Equal(4, Convert.ToInt32(devices.Rows[0]["GeraeteCodierung"]));   // KS90
                // The one channel became one item on interface 1, and its description was carried
                // over.
                DataTable items = Table(project + ".cdb", "SELECT * FROM Items");
                Assert.Equal(1, items.Rows.Count);
                Assert.Equal(1, Convert.ToInt32(items.Rows[0]["Interfacenummer"]));
                Assert.Equal("Actual value", items.Rows[0]["Beschreibung"]);
                // Interface 1 reads as protocol 0 for ISO 1745, port 2 from "COM2", and timeout
                // 800 and retries 3 from the section [COM2].
                DataRow ifc = Table(project + ".cdb", "SELECT * FROM Interfaces WHERE Nr = 1").Rows[0];
                Assert.Equal(new[] { 0, 2, 800, 3 }, new[] { "Protokoll", "Schnittstelle", "Timeout", "Retries" }.Select(c => Convert.ToInt32(ifc[c])));
                // COM2 gets baud 9600 and 7 data bits as given, parity "E" stored as 1, and
                // STOPBITS=2 stored as 1.
                DataRow com = Table(project + ".cdb", "SELECT * FROM Comports WHERE ComPort = 2").Rows[0];
                Assert.Equal(new[] { 9600, 1, 7, 1 }, new[] { "Baudrate", "Parity", "Datenbits", "Stopbits" }.Select(c => Convert.ToInt32(com[c])));
                // The designer shows the imported interface and its device.
                Assert.Equal(1, ((Panel)Field(designer, "MiddlePN")).Controls.OfType<IfcControl>().Single().m_IfcNr);

                // Profibus (Hilscher) only: block and function number make the memory address BBFF, a one-digit number read as 0N.
                using (OleDbConnection conn = Open(source))
                {
                    // The Hilscher tables have the same columns under their own names.
                    Exec(conn, "CREATE TABLE DevDefDBHilscher (" + cols + ")");
                    Exec(conn, "CREATE TABLE ChDbEditHilscher (" + cols + ")");
                    // One Hilscher card at address 3 on interface 2.
                    Exec(conn, "INSERT INTO DevDefDBHilscher (Adresse, Interfacenummer, [Gerät], DevBeschreibung) VALUES (3, 2, 'HILSCHER', 'Card')");
                    // Channel P1: block "3", function "12".
                    Exec(conn, "INSERT INTO ChDbEditHilscher (Adresse, Interfacenummer, [Gerät], Kanalname, Funktionsblocknummer, Funktionsnummer, Code, Bit) VALUES (3, 2, 'HILSCHER', 'P1', '3', '12', '0', 0)");
                    // Channel P2: block "12", function "5".
                    Exec(conn, "INSERT INTO ChDbEditHilscher (Adresse, Interfacenummer, [Gerät], Kanalname, Funktionsblocknummer, Funktionsnummer, Code, Bit) VALUES (3, 2, 'HILSCHER', 'P2', '12', '5', '0', 0)");
                }
                // Only the Profibus box is checked for this second import from the same folder.
                Assert.Single(Import<ImportConfigFrm>(designer, "ImportMI_Click", old, f =>
                {
                    ((CheckBox)Field(f, "iso1745CHKBX")).Checked = false;
                    ((CheckBox)Field(f, "modbusCHKBX")).Checked = false;
                    ((CheckBox)Field(f, "profibusCHKBX")).Checked = true;
                }));
                // Family 9 selects the Profibus items.
                DataTable pb = Table(project + ".cdb", "SELECT DeviceParameter1 FROM Items WHERE GeraeteFamilie = 9 ORDER BY PID");
                // Block 3 and function 12 give 03|12 = 312; block 12 and function 5 give 12|05 =
                // 1205.
                Assert.Equal(new[] { 312, 1205 }, pb.Rows.Cast<DataRow>().Select(r => Convert.ToInt32(r[0])));
            });
        }

        [Fact]
        public void ImportProgEd_ProgrammersTracksAndPrograms()
        {
            Designer((designer, dir) =>
            {
                string project = Path.Combine(dir, "DATA", "Plant");
                // The old program editor installation, again with a DATA subfolder.
                string old = Path.Combine(dir, "PE");
                Directory.CreateDirectory(Path.Combine(old, "DATA"));
                // The old program files are in DATA beside PELRAVELProgEdit.mdb.
                string source = Path.Combine(old, "DATA", "PELRAVELProgEdit.mdb");
                File.Copy(Path.Combine(Bin, "Templates", "His_tmpl.cdb"), source);
                // Ofen.mdb is the program file named by programmer 1's DBFile.
                File.Copy(Path.Combine(Bin, "Templates", "His_tmpl.cdb"), Path.Combine(old, "DATA", "Ofen.mdb"));
                using (OleDbConnection conn = Open(source))
                {
                    // Programmer table: name, port, serial settings, device and the counts of
                    // programs, segments and analog and digital tracks.
                    Exec(conn, "CREATE TABLE Programmgeber (Prog_ID LONG, Name TEXT(50), Gruppe TEXT(50), [Time] SINGLE, TimeBase TEXT(20), Gradient TEXT(20), ComPort TEXT(20), BaudRate LONG, Parity LONG, Directory TEXT(255), DBFile TEXT(255), Device TEXT(50), DeviceType BYTE, Nr_Progs SHORT, Anz_Segm SHORT, Nr_a_spur SHORT, Nr_d_spur SHORT, Show YESNO, Anz_Add SHORT, AccessType SHORT, Username TEXT(50))");
                    // Tracks per programmer, each with the address and channel of its device and a
                    // value range.
                    Exec(conn, "CREATE TABLE ProgSpuren (Programmgeber_nr SHORT, Spur_Nr BYTE, Spur_Typ TEXT(10), Name TEXT(50), Dev_Address SHORT, Dev_Channel BYTE, MaxValue SINGLE, MinValue SINGLE, Time_scale YESNO, Gradient YESNO, Sprung YESNO)");
                    // Each program row holds device block names for six analog and two digital
                    // tracks.
                    Exec(conn, "CREATE TABLE Programme (Programmgeber_nr LONG, Programm_Nr LONG, Dev_Block_A_Sp1 TEXT(50), Dev_Block_A_Sp2 TEXT(50), Dev_Block_A_Sp3 TEXT(50), Dev_Block_A_Sp4 TEXT(50), Dev_Block_A_Sp5 TEXT(50), Dev_Block_A_Sp6 TEXT(50), Dev_Block_D_Sp1 TEXT(50), Dev_Block_D_Sp2 TEXT(50))");
                    // Up to eight bit texts per programmer and track.
                    Exec(conn, "CREATE TABLE ProgBitText (Programmgeber_nr LONG, Spur_Nr LONG, Bit1 TEXT(50), Bit2 TEXT(50), Bit3 TEXT(50), Bit4 TEXT(50), Bit5 TEXT(50), Bit6 TEXT(50), Bit7 TEXT(50), Bit8 TEXT(50))");
                    // Programmer 1 is a KS90 on COM2; programmer 2 names no known device and is left out.
                    Exec(conn, "INSERT INTO Programmgeber (Prog_ID, Name, ComPort, BaudRate, Parity, DBFile, Device, Nr_Progs, Anz_Segm, Nr_a_spur, Nr_d_spur, Show) VALUES (1, 'Ofen', 'COM2', 9600, 2, 'Ofen.mdb', 'KS90', 4, 10, 1, 1, 1)");
                    // "XY" is a device the converter does not know, so this programmer and its
                    // track must not come over.
                    Exec(conn, "INSERT INTO Programmgeber (Prog_ID, Name, ComPort, DBFile, Device) VALUES (2, 'Alt', 'COM2', 'Alt.mdb', 'XY')");
                    // Programmer 1's analog track 1, "Temp", on device address 7, channel 1, range
                    // 0 to 1200.
                    Exec(conn, "INSERT INTO ProgSpuren (Programmgeber_nr, Spur_Nr, Spur_Typ, Name, Dev_Address, Dev_Channel, MaxValue, MinValue) VALUES (1, 1, 'A', 'Temp', 7, 1, 1200, 0)");
                    // The track of programmer 2 at address 9; no device with that address may
                    // appear.
                    Exec(conn, "INSERT INTO ProgSpuren (Programmgeber_nr, Spur_Nr, Spur_Typ, Name, Dev_Address) VALUES (2, 1, 'A', 'X', 9)");
                    // Program 1 of programmer 1, with blocks for its first analog and first
                    // digital track.
                    Exec(conn, "INSERT INTO Programme (Programmgeber_nr, Programm_Nr, Dev_Block_A_Sp1, Dev_Block_D_Sp1) VALUES (1, 1, 'B1', 'B2')");
                    // Bit text of programmer 1, track 1.
                    Exec(conn, "INSERT INTO ProgBitText (Programmgeber_nr, Spur_Nr, Bit1) VALUES (1, 1, 'Door open')");
                }
                // Segments of program P1 in the program file: analog value 500 with gradient 0.5,
                // and digital value 1.
                using (OleDbConnection conn = Open(Path.Combine(old, "DATA", "Ofen.mdb")))
                {
                    Exec(conn, "CREATE TABLE Spuren (ProgName TEXT(50), SegmentNr SHORT, TimeAI1 LONG, AI1 LONG, GradAI1 SINGLE, TimeDI1 LONG, DI1 LONG)");
                    Exec(conn, "INSERT INTO Spuren VALUES ('P1', 1, 60, 500, 0.5, 60, 1)");
                    Exec(conn, "INSERT INTO Spuren VALUES ('P1', 11, 60, 500, 0.5, 60, 1)");   // beyond Anz_Segm: skipped
                }

                // New program files are made from the template in the base directory (the test host is not the program folder).
                Directory.CreateDirectory(Path.Combine(dir, "Templates"));
                // The template goes into the base folder's Templates, where the new program file
                // is made from.
                File.Copy(Path.Combine(Bin, "Templates", "His_tmpl.cdb"), Path.Combine(dir, "Templates", "His_tmpl.cdb"));
                // Only the import dialog itself may open.
                Assert.Single(Import<ImportProgEdConfigFrm>(designer, "ImportProgEdMI_Click", old));

                // One device, from the track of programmer 1; the track at address 9 is left out.
                DataTable dev = Table(project + ".cdb", "SELECT * FROM Devices");
                Assert.Equal(1, dev.Rows.Count);
                Assert.Equal(7, Convert.ToInt32(dev.Rows[0]["Adresse"]));
                Assert.Equal((int)DEVICETYPE.KS90, Convert.ToInt32(dev.Rows[0]["GeraeteCodierung"]));
                // Both the code and the port stay below those limits here: KS90 on COM2.
                Assert.Equal(0, Convert.ToInt32(dev.Rows[0]["GeraeteFamilie"]));   // a code below 10 on a port below COM20
                DataTable items = Table(project + ".cdb", "SELECT * FROM Items");
                // Items made by this import get a three-digit number, CH001.
                Assert.Equal("CH001", items.Rows[0]["Itemname"]);
                // The PID counter holds the last PID given out, 1 after one item.
                Assert.Equal(1, Convert.ToInt32(Table(project + ".cdb", "SELECT * FROM PID").Rows[0]["LastPid"]));
                // One programmer came over; DBFile loses its ".mdb", and the device is reached at
                // address 7 on interface 1.
                DataTable prog = Table(project + "_Progr.cdb", "SELECT * FROM Programmgeber");
                Assert.Equal(1, prog.Rows.Count);
                Assert.Equal("Ofen", prog.Rows[0]["DBFile"]);
                Assert.Equal(7, Convert.ToInt32(prog.Rows[0]["DevAddr"]));
                Assert.Equal(1, Convert.ToInt32(prog.Rows[0]["IfcNo"]));
                // One program row per track, eight for program 1.
                Assert.Equal(8, Table(project + "_Progr.cdb", "SELECT * FROM Programme").Rows.Count);   // six analog and two digital tracks
                Assert.Equal("Door open", Table(project + "_Progr.cdb", "SELECT * FROM ProgBitText").Rows[0]["Bit1"]);
                // The program file: segment 1 of the one analog and one digital track.
                DataTable seg = Table(Path.Combine(dir, "DATA", "Ofen.cdb"), "SELECT * FROM Spuren ORDER BY SpurTypNr");
                // Segment 11 was skipped, so only segment 1 remains, one row for A1 and one for
                // the digital track.
                Assert.Equal(2, seg.Rows.Count);
                Assert.Equal("A1", seg.Rows[0]["SpurTypNr"]);
                // A1's set value 500 comes from AI1.
                Assert.Equal(500, Convert.ToInt32(seg.Rows[0]["SetValue"]));
            });
        }

        [Fact]
        public void DeleteProject_RemovesItsThreeDatabases()
        {
            Designer((designer, dir) =>
            {
                // A second project "Old" beside the open one.
                string project = Path.Combine(dir, "DATA", "Old");
                // A second project's databases are created beside Plant's in the same DATA folder.
                Assert.True(new PELRAVELConfDB().CreateNewProjectDatabase(Path.Combine(Bin, "Templates"), project));
                ProgramConfig pc = new ProgramConfig();
                // The relative name resolves against the working folder that Designer set.
                Assert.True(pc.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())));
                Assert.True(pc.AddProject(new CONFIG { szName = "Old", szBaseDir = dir.Replace('/', '\\'), szDataDir = "DATA" }, CONSTANTS.GetSwType()) && pc.Update());
                Assert.True(pc.Open(MSIFILES.CONFIG(CONSTANTS.GetSwType())) && pc.SetProjectAsActive("Plant") && pc.Update());   // adding made it active
                // Every dialog but the project selection is answered Yes; in the selection "Old"
                // is picked and confirmed with OK.
                List<string> shown = Dialogs(() => Call(designer, "delProjectMI_Click", null, EventArgs.Empty), f =>
                {
                    if (!(f is ProjectSelection)) return DialogResult.Yes;     // the question
                    ((ListBox)Field(f, "lBxProjects")).SelectedItem = "Old";
                    return DialogResult.OK;
                });
                // Two dialogs: the project selection and the question.
                Assert.Equal(2, shown.Count);
                // The main database and both programmer databases are gone; the suffix is the
                // assertion's message.
                foreach (string suffix in new[] { "", "_Progr", "_ProgrEuroTh" })
                    Assert.False(File.Exists(project + suffix + ".cdb"), suffix);
            });
        }

        [Fact]
        public void GeneralConfiguration_ChangedDebugFileNameIsSaved()
        {
            Designer((designer, dir) =>
            {
                // The relative name resolves against the working folder that Designer set.
                string cfg = MSIFILES.CONFIG(CONSTANTS.GetSwType());
                CONFIGSERVER before = new CONFIGSERVER();
                ProgramConfig pc = new ProgramConfig();
                // The settings before the change, compared with those read after Save.
                Assert.True(pc.Open(cfg) && pc.ReadConfiguration(ref before));
                // Set inside the answer while the form still exists, and checked after Dialogs
                // returns.
                bool saveEnabled = false;
                // The dialog from the designer's menu: the debug file name edited in the grid, then Save.
                List<string> shown = Dialogs(() => Call(designer, "GeneralConfigMI_Click", null, EventArgs.Empty), f =>
                {
                    // Any other dialog is cancelled.
                    if (!(f is GeneralConfiguration)) return DialogResult.Cancel;
                    // Column 1 holds the values, and each row's key is in the cell's UserData.
                    C1.Win.C1FlexGrid.C1FlexGrid grid = (C1.Win.C1FlexGrid.C1FlexGrid)Field(f, "c1FG3");
                    // The row is found by its key instead of a fixed index; Single fails if no row
                    // or more than one has it.
                    int row = Enumerable.Range(1, grid.Rows.Count - 1).Single(r => (grid.GetCellRange(r, 1).UserData as string) == "DebugFileName");
                    grid[row, 1] = "Changed.log";
                    // Assigning the cell in code raises no edit event, so AfterEdit runs by hand;
                    // this is what should enable Save.
                    Call(f, "c1FG3_AfterEdit", grid, new C1.Win.C1FlexGrid.RowColEventArgs(row, 1));
                    saveEnabled = ((ToolStripMenuItem)Field(f, "SaveMI")).Enabled;
                    // The file is written before the dialog is closed with OK.
                    Call(f, "SaveMI_Click", null, EventArgs.Empty);
                    return DialogResult.OK;
                });
                // Only the configuration dialog itself may open.
                Assert.Single(shown);
                Assert.True(saveEnabled);
                CONFIGSERVER after = new CONFIGSERVER();
                // The file is read again, so the assertions see what was written.
                Assert.True(pc.Open(cfg) && pc.ReadConfiguration(ref after));
                Assert.Equal("Changed.log", after.DebugFileName);
                // The other rows are read back into their own settings.
                Assert.Equal(new object[] { before.Testmode, before.DefaultLocale, before.DbFormat, before.HisMode, before.SqlTimeout, before.SendVal, before.Exit },
                    new object[] { after.Testmode, after.DefaultLocale, after.DbFormat, after.HisMode, after.SqlTimeout, after.SendVal, after.Exit });
            });
        }

        [Fact]
        public void Toolbox_DevicesOnModbusRtuTcpAndIso1745_ItemsUnderTheirFamily()
        {
            Designer((designer, dir) =>
            {
                // Each Modbus TCP device gets an interface number and row of its own.
                var cases = new[] {
                    new { Ifc = IFCTYPE.MODBUS, Devices = new[] { "KS90-1P", "KS92-1P", "KS98-1", "2404", "2408", "3204", "3208", "3216", "3504", "3508" }, Items = new[] { "MODBUS/IFC1/ADR00" } },
                    new { Ifc = IFCTYPE.MODBUSTCP, Devices = new[] { "KS108", "3504", "3508" }, Items = new[] { "MODBUS/IFC2/ADR01", "MODBUS/IFC3/ADR01" } },
                    new { Ifc = IFCTYPE.SERIAL1745, Devices = new[] { "KS94", "KS98 / -1" }, Items = new[] { "ISO1745/IFC4/ADR00" } } };
                // Calls the panel's drop handler with the toolbox item wrapped in a DataObject, at
                // point 0,0 with no keys pressed.
                Action<ToolBoxItem> drop = tbi => Call(designer, "MiddlePN_DragDrop", null, new DragEventArgs(new DataObject(tbi), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
                // The interfaces are dropped in order, so they get numbers 1 to 4.
                foreach (var c in cases)
                {
                    // An interface dropped from the toolbox and selected; the toolbox opens with its devices.
                    drop(new ToolBoxItem { Object = new IfcControl("en", c.Ifc) });
                    // The interface just dropped is the last one on the panel.
                    IfcControl ifc = ((Panel)Field(designer, "MiddlePN")).Controls.OfType<IfcControl>().Last();
                    // One device per expected item: KS90-1P on Modbus RTU, KS108 and 3504 on
                    // Modbus TCP, KS94 on the serial ISO 1745 interface.
                    for (int i = 0; i < c.Items.Length; i++)
                    {
                        // Clicking the interface selects it, and hovering over the toolbox button
                        // opens the toolbox with group 1 holding that interface's devices.
                        Call(designer, "ifc_Click", ifc, EventArgs.Empty);
                        Call(designer, "ToolboxBTN_MouseHover", null, EventArgs.Empty);
                        List<ToolBoxItem> offered = ((ToolBox)Field(designer, "m_ToolBox"))[1].Items.ToList();
                        // The device list must match the case exactly, in the same order.
                        Assert.Equal(c.Devices, offered.Select(d => d.Caption));
                        // A device dragged onto it; its dialog adds one channel, named automatically.
                        List<string> shown = Dialogs(() => drop(offered[i]), f =>
                        {
                            ((Button)Field(f, "btnExecute")).PerformClick();
                            // The Execute click sets the result, and closing follows it.
                            return f.DialogResult;
                        });
                        // Exactly one dialog, the device dialog, opens for each drop.
                        Assert.StartsWith("AddNewDeviceFrm", Assert.Single(shown));
                    }
                    // Only the Modbus RTU interface has a COM port to check.
                    if (c.Ifc == IFCTYPE.MODBUS)
                    {
                        // The COM port of a new project shows one stop bit; choosing 2 stores 1.
                        Call(designer, "ifc_Click", ifc, EventArgs.Empty);
                        // Row 5, column 1 of the port grid is the stop bits value.
                        C1.Win.C1FlexGrid.C1FlexGrid com = (C1.Win.C1FlexGrid.C1FlexGrid)Field(designer, "c1FG3");
                        Assert.Equal("1", Convert.ToString(com[5, 1]));
                        com[5, 1] = "2";
                        // Assigning the cell in code raises no edit event, so AfterEdit is called
                        // by hand.
                        Call(designer, "c1FG3_AfterEdit", com, new C1.Win.C1FlexGrid.RowColEventArgs(5, 1));
                    }
                }
                // Saving must not open any dialog.
                Assert.Empty(Dialogs(() => Call(designer, "saveProjectMI_Click", null, EventArgs.Empty)));

                string cdb = Path.Combine(dir, "DATA", "Plant") + ".cdb";
                // In PID order: MODBUS/IFC1/ADR00, MODBUS/IFC2/ADR01, MODBUS/IFC3/ADR01,
                // ISO1745/IFC4/ADR00. Modbus TCP items are listed under MODBUS and serial ISO 1745
                // items under ISO1745.
                DataTable items = Table(cdb, "SELECT Hierachie FROM Items ORDER BY PID");
                Assert.Equal(cases.SelectMany(c => c.Items), items.Rows.Cast<DataRow>().Select(r => (string)r["Hierachie"]));
                // Protocol 15 marks the Modbus TCP rows; only numbers above 0 count.
                DataTable tcp = Table(cdb, "SELECT Nr, IpAdresse, Port FROM Interfaces WHERE Protokoll = 15 AND Nr > 0 ORDER BY Nr");
                Assert.Equal(new[] { "2 000.000.000.000 502", "3 000.000.000.000 502" }, tcp.Rows.Cast<DataRow>().Select(r => r[0] + " " + r[1] + " " + r[2]));
                // COM1 is stored with 1 stop bit.
                Assert.Equal(1, Convert.ToInt32(Table(cdb, "SELECT Stopbits FROM Comports WHERE ComPort = 1").Rows[0][0]));

                // Opened again, the Modbus TCP interface and both its devices are drawn.
                using (ConfigDesigner again = new ConfigDesigner("en"))
                {
                    // The second designer reads the saved project; opening it must not show any
                    // dialog.
                    Assert.Empty(Dialogs(() => again.Show()));
                    Control.ControlCollection drawn = ((Panel)Field(again, "MiddlePN")).Controls;
                    // Exactly one Modbus TCP interface is drawn for the two TCP rows.
                    IfcControl tcpIfc = Assert.Single(drawn.OfType<IfcControl>(), i => i.m_ifcType == IFCTYPE.MODBUSTCP);
                    // Both TCP devices hang from that one control and keep their interface numbers
                    // 2 and 3.
                    Assert.Equal(new[] { 2, 3 }, drawn.OfType<DeviceControl>().Where(d => d.m_ParentIfcCtrl == tcpIfc).Select(d => (int)d.m_DevIfcNr).OrderBy(n => n));
                }
            });
        }

        [Fact]
        public void SymbolFileModbus_TwoFunctionAndTwoChannelLists_EachParameterOnce()
        {
            // A Modbus device file with two function lists and two channel lists, each holding one function with one parameter P.
            GardeRen.ConfigFiles.XMLSchemaRENNEDORModbus ds = new GardeRen.ConfigFiles.XMLSchemaRENNEDORModbus();
            // Adds a row to t and, given a parent row, copies the parent's "<parent>_Id" key into
            // it, which is how the dataset's nested tables link rows. Returns the new row.
            Func<DataTable, string, DataRow, DataRow> add = (t, parent, p) => { DataRow r = t.NewRow(); if (p != null) r[parent + "_Id"] = p[parent + "_Id"]; t.Rows.Add(r); return r; };
            // The pairs are "name=value=name=value"; splitting on '=' alternates names and values,
            // so a value cannot contain '='.
            Action<DataRow, string> set = (r, pairs) => { string[] v = pairs.Split('='); for (int i = 0; i < v.Length; i += 2) r[v[i]] = v[i + 1]; };
            // A device row inside a new device list.
            DataRow dev = add(ds.Device, "DeviceList", add(ds.DeviceList, null, null));
            set(dev, "Type=T=Language=en=Protocol=MODBUS");
            // Names starting with F go to function lists and those starting with C to channel
            // lists.
            foreach (string n in new[] { "F1", "F2", "C1", "C2" })
            {
                // Each name gets its own list chain. An F name gets a function list under the
                // device with one function in it. A C name gets a channel list, a channel, a
                // channel function list and one channel function.
                DataRow f = n[0] == 'F' ? add(ds.Function, "FunctionList", add(ds.FunctionList, "Device", dev))
                    : add(ds.FunctionCh, "FunctionListCh", add(ds.FunctionListCh, "Channel", add(ds.Channel, "ChannelList", add(ds.ChannelList, "Device", dev))));
                // Each function and channel function holds one parameter P: read access, range 0
                // to 100, Modbus address 10, type int.
                f["Name"] = n;
                set(n[0] == 'F' ? add(ds.Parameter, "ParameterList", add(ds.ParameterList, "Function", f)) : add(ds.ParameterCh, "ParameterListCh", add(ds.ParameterListCh, "FunctionCh", f)),
                    "Name=P=Access=r=ValueMin=0=ValueMax=100=ModbusInt=10=Datatype=int");
            }
            string file = Path.Combine(Path.GetTempPath(), "garderen_" + Guid.NewGuid().ToString("N") + ".xml");
            ds.WriteXml(file);
            // The dataset is read from the written file, with true passed to the reader.
            System.Collections.ArrayList items = new SymbolFileModbus("en", true).ReadDataset(file);
            // Four items, one per function, in order, each named Parameter/<function>/Integer/P:
            // type int shows as Integer.
            Assert.Equal(new[] { "F1", "F2", "C1", "C2" }.Select(n => "Parameter/" + n + "/Integer/P"), items.Cast<ITEM_MODBUS>().Select(i => i.ItemName));
        }

        /// <summary>
        /// A one-row table with the columns the export code reads: unit "°C", access 3, canonical
        /// type 5, interval 1000 and scale 0 to 100.
        /// </summary>
        static DataRow ItemRow(string hier, string name)
        {
            DataTable dt = new DataTable();
            foreach (string c in new[] { "Hierachie", "Itemname", "EngineeringName" }) dt.Columns.Add(c, typeof(string));
            dt.Columns.Add("Accessrights", typeof(short));
            dt.Columns.Add("CanonialType", typeof(short));
            dt.Columns.Add("Intervall", typeof(int));
            dt.Columns.Add("LowScale", typeof(double));
            dt.Columns.Add("HighScale", typeof(double));
            // The values follow the column order; Rows.Add returns the new row.
            return dt.Rows.Add(hier, name, "°C", (short)3, (short)5, 1000, 0.0, 100.0);
        }

        [Fact]
        public void Export_ItemNamesTypesAndXmlTable()
        {
            // The CSV line names an item by hierarchy and name, its type by the server's name.
            MethodInfo id = typeof(Export).GetMethod("GetItemIdFromDataRow", BindingFlags.NonPublic | BindingFlags.Instance);
            Export exp = new Export("en");
            // Hierarchy "/A/B" and name "/T" join to "/A/B/T".
            Assert.Equal("/A/B/T", id.Invoke(exp, new object[] { ItemRow("/A/B", "/T") }));
            // A leading "." in "./T" is dropped, giving the same id.
            Assert.Equal("/A/B/T", id.Invoke(exp, new object[] { ItemRow("/A/B", "./T") }));
            // Under the root "/", the id is just the name "T".
            Assert.Equal("T", id.Invoke(exp, new object[] { ItemRow("/", "T") }));
            // Type code 5 is VT_UI4 and code 25 is its array type ARR_VT_R8.
            Assert.Equal("VT_UI4", CANONIALTYPE.GetTypeString(5));
            Assert.Equal("ARR_VT_R8", CANONIALTYPE.GetTypeString(25));

            // The XML export writes the table Items of XMLImportExport.
            XMLImportExport xml = new XMLImportExport();
            // The source row spells the column "Hierachie", while the XML table spells it
            // "Hierarchie", so that column is copied by hand.
            DataRow dr = ItemRow("/A", "T");
            DataRow n = xml.Tables["Items"].NewRow();
            foreach (string c in new[] { "EngineeringName", "Accessrights", "CanonialType", "Intervall", "LowScale", "HighScale", "Itemname" }) n[c] = dr[c];
            n["Hierarchie"] = dr["Hierachie"];
            xml.Tables["Items"].Rows.Add(n);
            string file = Path.Combine(Path.GetTempPath(), "garderen_" + Guid.NewGuid().ToString("N") + ".xml");
            // No schema is written; the reading dataset uses its own.
            xml.WriteXml(file, XmlWriteMode.IgnoreSchema);
            XMLImportExport back = new XMLImportExport();
            back.ReadXml(file);
            // Name and high scale come back from the file.
            Assert.Equal("T", back.Tables["Items"].Rows[0]["Itemname"]);
            Assert.Equal(100.0, Convert.ToDouble(back.Tables["Items"].Rows[0]["HighScale"]));
        }

        [Fact]
        public void CopyDevice_AutomaticPrefixNamesTheTargetInterface()
        {
            // Each target builds its own dialog, which is disposed before the next one.
            foreach (byte target in new byte[] { 2, 0 })   // a new interface 2, and 0 keeping the source's 1
                using (CopyDeviceFrm f = new CopyDeviceFrm("en", new CONFIG(), "KS98 (IFC:1)", IFCTYPE.ISO1745, 1, 7, 5, target))
                {
                    // One free address, 6, is offered and selected.
                    f.adrComboB.Items.Clear();   // the free addresses, as the designer's CopyDevice fills them
                    f.adrComboB.Items.Add((byte)6);
                    f.adrComboB.SelectedIndex = 0;
                    // Target 2 gives the prefix ending "/IFC2/ADR06", and target 0 gives
                    // "/IFC1/ADR06" from the source interface; the address has two digits.
                    Assert.EndsWith("/IFC" + (target > 0 ? target : 1) + "/ADR06", f.prefixTXT.Text);
                }
        }
    }
}
