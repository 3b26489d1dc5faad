using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GALMEVIA;
using Mono.Data.Sqlite;
using TordeVel;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The setpoint-programmer editor of GALMEVIA on a new project, driven below its dialogs
    /// (batch write mode: no message boxes).
    /// </summary>
    [Collection("SytaLin")]
    public class ProgramEditorTests
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;
        static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(ProgramEditorTests).Assembly.CodeBase).LocalPath);

        static object Field(object o, string name) { return o.GetType().GetField(name, All).GetValue(o); }

        static object Call(object o, string name, params object[] args)
        {
            MethodInfo m = o.GetType().GetMethods(All).Single(x => x.Name == name && x.GetParameters().Length == args.Length);
            return m.Invoke(o, args);
        }

        /// <summary>A new project in a fresh folder with one programmer of each kind.</summary>
        static MSICONFIGSTRUCT NewProject()
        {
            MSICONFIGSTRUCT cnf = new MSICONFIGSTRUCT();
            string dir = Path.Combine(Path.GetTempPath(), "progedit_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            cnf.CnfData.szBaseDir = Path.Combine(dir, "Project");
            cnf.CnfData.szDataDir = "Data";
            cnf.CnfData.szName = "Plant";
            cnf.SingleLines = new SINGLELINECONFIG[0];
            string project = Path.Combine(cnf.CnfData.szBaseDir, "Data", "Plant");
            Assert.True(new PELRAVELConfDB().CreateNewProjectDatabase(Path.Combine(Bin, "Templates"), project));
            // the template of new program databases: DatabaseAccess looks beside the base folder
            // (it cuts the last '/' part), then beside the program, here the test host
            Directory.CreateDirectory(Path.Combine(dir, "Templates"));
            File.Copy(Path.Combine(Bin, "Templates", "His_tmpl.cdb"), Path.Combine(dir, "Templates", "His_tmpl.cdb"));
            new DebugInfo("ProgramEditor.log", cnf.CnfData.szBaseDir, "PELRAVEL-NICE", 1, false);
            Exec(project + "_Progr.cdb", "INSERT INTO ProgrammgeberKS108 (Prog_ID, Name, IfcNo, DevAddr, DeviceType, Directory, DBFile, KS108Directory, ATracks, DTracks, " +
                "ATrack1Title, ATrack1Unit, ATrack1Min, ATrack1Max, ATrack2Title, ATrack2Min, ATrack2Max, DTrack1Title) " +
                "VALUES (1, 'Ofen108', 1, 1, 41, '', 'Ofen108', 'REZ', 2, 1, 'Temp', '°C', 0, 1200, 'Druck', 0, 10, 'Tuer')");
            Exec(project + "_ProgrEuroTh.cdb", "INSERT INTO Programmgeber350x (Prog_ID, Name, Device, DeviceType, IfcNo, DevAddr, Directory, DBFile, NoDecs, " +
                "Nr_Progs, Anz_Segm, Anz_Add, ATracks, DTracks, ATrack1Title, ATrack1Min, ATrack1Max) " +
                "VALUES (2, 'Ofen3504', '3504', 53, 2, 1, '', 'Ofen3504', 1, 5, 8, 0, 1, 0, 'Temp', 0, 1200)");
            return cnf;
        }

        static void Exec(string file, string sql)
        {
            using (SqliteConnection conn = new SqliteConnection("Data Source=" + file))
            {
                conn.Open();
                new SqliteCommand(sql, conn).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs a job on the server's test project (ServerProject.Write) with two interfaces more:
        /// 7 Modbus TCP/IP (KS108) and 8 Modbus Ethernet (3504), one item each, for which the server
        /// makes its programmer items; the editor's programmers use them. No licence is set.
        /// </summary>
        static void Served(MSICONFIGSTRUCT cnf, Action<Opc.Da.Server> job)
        {
            KeepingConfig(() =>
            {
                string dir = ServerProject.Write();
                const string item = "INSERT INTO Items (PID,Hierachie,Itemname,Interfacenummer,Adresse,GeraeteFamilie,GeraeteCodierung,Accessrights,CanonialType,Intervall," +
                    "LowInstrumentRange,HighInstrumentRange,LowScale,HighScale,DeviceParameter1,DeviceParameter2,DeviceParameter3,Defaultwert,Deaktiviert,OpcItem) VALUES ";
                foreach (string sql in new[] {
                    "INSERT OR REPLACE INTO Interfaces (Nr,Protokoll,Schnittstelle,Timeout,Retries,IpAdresse,Port,BlockAdresse) VALUES (7,15,0,500,1,'localhost',502,0)",
                    "INSERT OR REPLACE INTO Interfaces (Nr,Protokoll,Schnittstelle,Timeout,Retries,IpAdresse,Port,BlockAdresse) VALUES (8,6,0,500,1,'localhost',502,0)",
                    "INSERT INTO Devices VALUES (7,1,6,0,'KS108',NULL)", "INSERT INTO Devices VALUES (8,1,6,0,'3504',NULL)",
                    item + "(101,'Ofen108','./SP',7,1,6,0,3,9,100,0,1000,0,1000,10,3,16,0,0,0)",
                    item + "(102,'Ofen3504','./SP',8,1,6,0,3,9,100,0,1000,0,1000,10,3,16,0,0,0)" })
                    Exec(Path.Combine(dir, "DATA", "SytaLinTest.cdb"), sql);
                string project = Path.Combine(cnf.CnfData.szBaseDir, "Data", "Plant");
                Exec(project + "_Progr.cdb", "UPDATE ProgrammgeberKS108 SET IfcNo = 7");
                Exec(project + "_ProgrEuroTh.cdb", "UPDATE Programmgeber350x SET IfcNo = 8");
                Opc.Da.Server server = new Opc.Da.Server(new OpcCom.Factory(), new Opc.URL("opcda://localhost/PELRAVEL.MSIOPCServerNICE/{de8d4b4b-5b83-495e-97af-2bdfe40112d7}"));
                server.Connect();
                try { job(server); }
                finally
                {
                    server.Disconnect();
                    Directory.Delete(dir, true);
                }
            });
        }

        /// <summary>Runs a job that writes the configuration beside the programs, and puts back what was there.</summary>
        static void KeepingConfig(Action job)
        {
            using (new KeptFiles(Path.Combine(Bin, "PELRAVEL-NICE.Config.xml"), Path.Combine(Bin, "PELRAVEL-NICE-SERVER.log"))) job();
        }

        static Opc.Da.qualityBits Quality(Opc.Da.Server server, string item) { return server.Read(new[] { new Opc.Da.Item { ItemName = item } })[0].Quality.QualityBits; }

        /// <summary>Runs a job of the interactive editor: a timer answers its dialogs and message boxes and keeps what they said.</summary>
        static List<string> Answered(Func<Form, DialogResult> answer, Action job)
        {
            List<string> said = new List<string>();
            using (Timer tm = new Timer { Interval = 100 })
            {
                tm.Tick += delegate
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
                    {
                        FieldInfo text = f.GetType().GetField("msgbox_text", All);   // Mono's message box
                        said.Add(text != null ? (string)text.GetValue(f) : f.Name);
                        f.DialogResult = answer(f);
                        f.Close();
                    }
                };
                tm.Start();
                job();
            }
            return said;
        }

        /// <summary>The editor as a command line in write mode opens it: no message boxes, errors to the error file.</summary>
        static Form Editor(MSICONFIGSTRUCT cnf, string programmer, string errorFile = null, Opc.Da.Server server = null, string mode = "Write")
        {
            Type tArgs = typeof(GalmeViaMainForm).Assembly.GetType("GALMEVIA.COMMANDLINEPARA");
            object args = Activator.CreateInstance(tArgs);
            tArgs.GetField("Mode").SetValue(args, Enum.Parse(tArgs.GetField("Mode").FieldType, mode));
            tArgs.GetField("Programmer").SetValue(args, programmer);
            tArgs.GetField("ErrorFile").SetValue(args, errorFile);
            Type t = typeof(GalmeViaMainForm).Assembly.GetType("GALMEVIA.ProgramEditor");
            return (Form)Activator.CreateInstance(t, All, null, new object[] { "de", cnf, server, args }, null);
        }

        static ToolStripComboBox Combo(Form editor, string name) { return (ToolStripComboBox)Field(editor, name); }

        static C1.Win.C1FlexGrid.C1FlexGrid Grid(Form editor) { return (C1.Win.C1FlexGrid.C1FlexGrid)Field(editor, "c1FG"); }

        /// <summary>Segment 1 of track 1 of a KS108 recipe: one hour up to 500 from 20.</summary>
        static void EditKS108(Form editor)
        {
            C1.Win.C1FlexGrid.C1FlexGrid fg = Grid(editor);
            fg[2, 5] = "20";
            fg[3, 4] = "001:00:00";
            fg[3, 5] = "500";
            Call(editor, "ReadEditorGridKS108");
        }

        static object SegmKS108(Form editor, int track, int segm, string name) { return Field(((Array)Field(editor, "SegmASpurenKS108")).GetValue(track, segm), name); }

        [Fact]
        public void KS108_CreateSaveReload()
        {
            MSICONFIGSTRUCT cnf = NewProject();
            using (Form editor = Editor(cnf, null))
            {
                Assert.Equal(new[] { "Ofen108", "Ofen3504" }, Combo(editor, "ProgrammerComboBox").Items.Cast<string>());
                Assert.Equal("Ofen108", Combo(editor, "ProgrammerComboBox").Text);
                // a new recipe as the New menu makes it after its dialog: default segments, then the grid
                Call(editor, "ClearKS108Program");
                Call(editor, "InitDefaultSegments", (short)6);
                Call(editor, "MakeEditorGridKS108");
                Call(editor, "FillEditorGridKS108");
                EditKS108(editor);
                Call(editor, "SaveKS108ToDatabase", "Rampe1", (short)7);
                Call(editor, "InitProgramEditor", "Rampe1", "Ofen108", (short)7, true, false);
                Assert.Equal("Rampe1", Combo(editor, "ProgramComboBox").Text);
                Assert.Equal("007", Combo(editor, "PNrComboBox").Text);
                // edited and saved with Save: the stored rows are replaced
                Grid(editor)[3, 5] = "750";
                Call(editor, "SaveMI_Click", null, EventArgs.Empty);
            }
            // reopened: the saved recipe with its values, in the grid and the chart
            using (Form editor = Editor(cnf, "Ofen108"))
            {
                Assert.Contains("Rampe1", Combo(editor, "ProgramComboBox").Items.Cast<string>());
                Assert.Equal(750f, SegmKS108(editor, 0, 1, "SetValue"));
                Assert.Equal(3600, SegmKS108(editor, 0, 1, "SegmTime"));
                Assert.Equal("750", Convert.ToString(Grid(editor)[3, 5]));
            }
        }

        /// <summary>Shows the editor and runs the jobs one by one in its message loop, as a user's keys and clicks come.</summary>
        static void Shown(Form editor, params Action[] jobs)
        {
            Queue<Action> next = new Queue<Action>(jobs);
            using (Timer tm = new Timer { Interval = 300 })
            {
                tm.Tick += delegate
                {
                    if (next.Count > 0) next.Dequeue()();
                    else editor.Close();
                };
                editor.Shown += delegate { tm.Start(); };
                Application.Run(editor);
            }
        }

        /// <summary>Types a value into a cell of the editor's grid and leaves it with a key.</summary>
        static void Type(C1.Win.C1FlexGrid.C1FlexGrid fg, int row, int col, string text, Keys key)
        {
            fg.Focus();
            fg.Select(row, col);
            fg.BeginEdit(true);
            fg.EditingControl.Text = text;
            Call(fg.EditingControl, "ProcessDialogKey", key);
        }

        [Fact]
        public void KS108_CellsEditedWithEnterAndTab_AreSavedWithSaveAndReopened()
        {
            MSICONFIGSTRUCT cnf = NewProject();
            SavedKS108Recipe(cnf);
            Form editor = Editor(cnf, "Ofen108", null, null, "Nothing");
            C1.Win.C1FlexGrid.C1FlexGrid fg = Grid(editor);
            int height = 0;
            // segment 2 of track 1: two hours (typed into the time mask) up to 750; the caption row keeps its height;
            // segments 1 and 2 renamed as typed, the edit of segment 3's name left with Esc
            Shown(editor, () => height = fg.Rows[0].Height,
                () => Type(fg, 3, 1, "Halten", Keys.Enter), () => Type(fg, 4, 1, "Seg 2", Keys.Enter), () => Type(fg, 5, 1, "Weg", Keys.Escape),
                () => Type(fg, 4, 4, "0020000", Keys.Tab), () => Type(fg, 4, 5, "750", Keys.Enter),
                () => Type(fg, 3, 5, "600", Keys.Enter), () => Type(fg, 4, 5, "750", Keys.Enter),
                () => Assert.Equal(height, fg.Rows[0].Height),
                () => Call(editor, "SaveMI_Click", null, EventArgs.Empty));
            using (editor = Editor(cnf, "Ofen108"))
            {
                Assert.Equal(6, (short)Field(editor, "m_AnzSegmente"));
                Assert.Equal(600f, SegmKS108(editor, 0, 1, "SetValue"));
                Assert.Equal(7200, SegmKS108(editor, 0, 2, "SegmTime"));
                Assert.Equal(750f, SegmKS108(editor, 0, 2, "SetValue"));
                Assert.Equal(new[] { "Halten", "Seg 2", "Segment3" }, new[] { 1, 2, 3 }.Select(i => (string)SegmKS108(editor, 0, i, "Name")));
            }
        }

        /// <summary>Fault: digital tracks after the first were drawn into series the chart does not have, so they stayed empty.</summary>
        [Fact]
        public void ISO1745_EachBitOfThreeDigitalTracks_IsDrawnInItsOwnSeriesAndLevel()
        {
            MSICONFIGSTRUCT cnf = NewProject();
            string progr = Path.Combine(cnf.CnfData.szBaseDir, "Data", "Plant") + "_Progr.cdb";
            Exec(progr, "INSERT INTO Programmgeber (Prog_ID, Name, TimeBase, Gradient, Directory, DBFile, DeviceType, IfcNo, DevAddr, Nr_Progs, Anz_Segm, Nr_a_spur, Nr_d_spur, Anz_Add) " +
                "VALUES (3, 'Ofen98', 'h', 'min', '', 'Ofen98', 7, 1, 1, 1, 3, 1, 3, 0)");
            foreach (string t in new[] { "'A', 1, 'Temp'", "'D', 1, 'D1'", "'D', 2, 'D2'", "'D', 3, 'D3'" })
                Exec(progr, "INSERT INTO ProgSpuren (Programmgeber_nr, Spur_Typ, Spur_Nr, Name, MinValue, MaxValue) VALUES (3, " + t + ", 0, 100)");
            using (Form editor = Editor(cnf, "Ofen98"))
            {
                // the start of the program: every bit clear, on its own level from 1 up
                C1.Win.C1Chart.ChartDataSeriesCollection series = ((C1.Win.C1Chart.C1Chart)Field(editor, "c1Chart2")).ChartGroups.Group0.ChartData.SeriesList;
                Assert.Equal(Enumerable.Range(1, 24).Select(i => (double)i), series.Cast<C1.Win.C1Chart.ChartDataSeries>().Select(d => d.Y.Length == 1 ? Convert.ToDouble(d.Y[0]) : -1));

                // Fault: with room for two programs the programmer's list named each program twice.
                Exec(progr, "UPDATE Programmgeber SET Nr_Progs = 2, Device = 'KS98' WHERE Prog_ID = 3");
                Call(editor, "SaveToDatabase", "P1");
                object[] args = { Call(editor, "OpenProgrammerDB", "_Progr", (short)1), new System.Collections.ArrayList() };
                Call(editor, "GetISO1745Info", args);
                Assert.Equal(new[] { "KS98;Ofen98;P1" }, ((System.Collections.ArrayList)args[1]).Cast<string>());
            }
        }

        [Fact]
        public void KS108_SegmentInserted_IsInTheGridAndTheChart()
        {
            MSICONFIGSTRUCT cnf = NewProject();
            SavedKS108Recipe(cnf);
            using (Form editor = Editor(cnf, "Ofen108"))
            {
                // before the start segment: the start segment (without time) becomes segment 1
                Grid(editor).Select(2, 5);
                Call(editor, "insertSegmMI_Click", null, EventArgs.Empty);
                Assert.Equal(7, (short)Field(editor, "m_AnzSegmente"));
                Assert.Equal(9, Grid(editor).Rows.Count);
                Assert.Equal(500f, SegmKS108(editor, 0, 2, "SetValue"));
                // the door track is drawn to the end of the program
                C1.Win.C1Chart.ChartDataArray a = ((C1.Win.C1Chart.C1Chart)Field(editor, "c1Chart1")).ChartGroups.Group0.ChartData.SeriesList[0].X;
                C1.Win.C1Chart.ChartDataArray d = ((C1.Win.C1Chart.C1Chart)Field(editor, "c1Chart2")).ChartGroups.Group0.ChartData.SeriesList[0].X;
                Assert.Equal(a[a.Length - 1], d[d.Length - 1]);
            }
        }

        [Fact]
        public void KS108_RecipeTextExportImport()
        {
            MSICONFIGSTRUCT cnf = NewProject();
            string file = Path.Combine(cnf.CnfData.szBaseDir, "007_Rampe1.txt");
            using (Form editor = Editor(cnf, null))
            {
                Call(editor, "InitDefaultSegments", (short)6);
                Call(editor, "MakeEditorGridKS108");
                Call(editor, "FillEditorGridKS108");
                EditKS108(editor);
                Assert.True((bool)Call(editor, "WriteKS108TextRezeptFile", file));
                Call(editor, "ClearKS108Program");
                Assert.Equal(0, (int)Call(editor, "ParseRezeptFile", file));
                Assert.Equal(500f, SegmKS108(editor, 0, 1, "SetValue"));
                Assert.Equal(3600, SegmKS108(editor, 0, 1, "SegmTime"));
            }
        }

        [Fact]
        public void Eurotherm3504_CreateSaveReload()
        {
            MSICONFIGSTRUCT cnf = NewProject();
            using (Form editor = Editor(cnf, "Ofen3504"))
            {
                Assert.Equal("Ofen3504", Combo(editor, "ProgrammerComboBox").Text);
                C1.Win.C1FlexGrid.C1FlexGrid fg = Grid(editor);
                fg[3, 4] = "800";
                Call(editor, "ReadEditorGrid3504", 0, (int)(short)Field(editor, "m_AnzSegmente"));
                Call(editor, "Save3504ToDatabase", "Haerten", (short)2);
            }
            using (Form editor = Editor(cnf, "Ofen3504"))
            {
                Assert.Contains("Haerten", Combo(editor, "ProgramComboBox").Items.Cast<string>());
                Assert.Equal(800f, ((TordeVel.SegmentParameter350x[])Field(editor, "SegmSpuren3504"))[1].TargetSP1);
                // edited and saved with Save: segments and program parameters are replaced
                Grid(editor)[3, 4] = "900";
                Call(editor, "SaveMI_Click", null, EventArgs.Empty);
            }
            using (Form editor = Editor(cnf, "Ofen3504"))
                Assert.Equal(900f, ((TordeVel.SegmentParameter350x[])Field(editor, "SegmSpuren3504"))[1].TargetSP1);
        }

        [Fact]
        public void SavedAsAnExistingProgram_ReplacesItsSegments()
        {
            MSICONFIGSTRUCT cnf = NewProject();
            SavedKS108Recipe(cnf);
            // "Rampe1" shown, saved as "Kopie", edited and saved as "Kopie" again
            using (Form editor = Editor(cnf, "Ofen108"))
            {
                Call(editor, "SaveKS108ToDatabase", "Kopie", (short)7);
                Grid(editor)[3, 5] = "650";
                Call(editor, "ReadEditorGridKS108");
                Call(editor, "SaveKS108ToDatabase", "Kopie", (short)7);
            }
            using (Form editor = Editor(cnf, "Ofen108"))
            {
                Call(editor, "InitProgramEditor", "Kopie", "Ofen108", (short)-1, true, false);
                Assert.Equal(650f, SegmKS108(editor, 0, 1, "SetValue"));
            }
            // the same on a 3504 programmer, from its default program
            using (Form editor = Editor(cnf, "Ofen3504"))
                foreach (string value in new[] { "800", "900" })
                {
                    Grid(editor)[3, 4] = value;
                    Call(editor, "ReadEditorGrid3504", 0, (int)(short)Field(editor, "m_AnzSegmente"));
                    Call(editor, "Save3504ToDatabase", "Haerten", (short)2);
                }
            using (Form editor = Editor(cnf, "Ofen3504"))
                Assert.Equal(900f, ((TordeVel.SegmentParameter350x[])Field(editor, "SegmSpuren3504"))[1].TargetSP1);
        }

        [Fact]
        public void Eurotherm2404_NewProgram_IsStoredAndReopened()
        {
            MSICONFIGSTRUCT cnf = NewProject();
            Exec(Path.Combine(cnf.CnfData.szBaseDir, "Data", "Plant_ProgrEuroTh.cdb"), "INSERT INTO Programmgeber350x (Prog_ID, Name, Device, DeviceType, IfcNo, DevAddr, " +
                "Directory, DBFile, NoDecs, Nr_Progs, Anz_Segm, Anz_Add, ATracks, DTracks, ATrack1Title, ATrack1Min, ATrack1Max) " +
                "VALUES (3, 'Ofen2404', '2404', 46, 2, 1, '', 'Ofen2404', 1, 5, 8, 0, 1, 0, 'Temp', 0, 1200)");
            // the New menu's dialog is answered OK with its proposed name
            using (Form editor = Editor(cnf, "Ofen2404"))
                Answered(f => DialogResult.OK, () => Call(editor, "NewMI_Click", null, EventArgs.Empty));
            using (Form editor = Editor(cnf, "Ofen2404"))
                Assert.Contains("ProgNo001", Combo(editor, "ProgramComboBox").Items.Cast<string>());
        }

        [Fact]
        public void Eurotherm3504_DownloadWithoutServer_IsReportedInTheErrorFile()
        {
            MSICONFIGSTRUCT cnf = NewProject();
            using (Form editor = Editor(cnf, "Ofen3504", "Fehler.txt"))
            {
                Call(editor, "WriteProgramInToDevice");
                // the batch modes report to the error file in the base folder (the code's '\' path)
                Assert.Matches(@"^\[.+\]: Writeerror Program Parameter: No server$", File.ReadAllText(cnf.CnfData.szBaseDir + "\\Fehler.txt").Trim());
            }
        }

        [Fact]
        public void Eurotherm3504_Download_ReachesTheServersProgrammerItem_WhichRefusesUnlicensed()
        {
            MSICONFIGSTRUCT cnf = NewProject();
            Served(cnf, server =>
            {
                using (Form editor = Editor(cnf, "Ofen3504", "Fehler.txt", server))
                    Call(editor, "downloadtoolStripButton_Click", null, EventArgs.Empty);
                Assert.Matches(@"^\[.+\]: Readerror Program Parameter: S_FALSE$", File.ReadAllText(cnf.CnfData.szBaseDir + "\\Fehler.txt").Trim());
                Assert.Equal(Opc.Da.qualityBits.badConfigurationError, Quality(server, "PELRAVEL_Internals/ProgrammerET_8"));
            });
        }

        /// <summary>Recipe 7 "Rampe1" of the KS108 programmer, saved with 500 in segment 1 of track 1.</summary>
        static void SavedKS108Recipe(MSICONFIGSTRUCT cnf, Action<Form> before = null)
        {
            using (Form editor = Editor(cnf, null))
            {
                Call(editor, "ClearKS108Program");
                Call(editor, "InitDefaultSegments", (short)6);
                Call(editor, "MakeEditorGridKS108");
                Call(editor, "FillEditorGridKS108");
                if (before != null) before(editor);
                EditKS108(editor);
                Call(editor, "SaveKS108ToDatabase", "Rampe1", (short)7);
            }
        }

        [Fact]
        public void KS108_DownloadAndUpload_ReachTheServersEngToolItem_WhichRefusesUnlicensed()
        {
            MSICONFIGSTRUCT cnf = NewProject();
            SavedKS108Recipe(cnf);
            Served(cnf, server =>
            {
                using (Form editor = Editor(cnf, "Ofen108", null, server, "Nothing"))
                {
                    // the send dialog is cancelled, the question whether to send answered Yes
                    List<string> said = Answered(f => f.Name == "SendRecipeFrm" ? DialogResult.Cancel : DialogResult.Yes,
                        () => Call(editor, "downloadtoolStripButton_Click", null, EventArgs.Empty));
                    Assert.Equal("SendRecipeFrm", said[0]);
                    Assert.EndsWith("ResultID= S_FALSE", said.Last());
                    Assert.Equal(Opc.Da.qualityBits.badConfigurationError, Quality(server, "PELRAVEL_Internals/KS108EngTool_7"));
                    // the upload's listing of the device's folder is refused: the user is told before the empty list
                    said = Answered(f => DialogResult.Cancel, () => Call(editor, "uploadtoolStripButton_Click", null, EventArgs.Empty));
                    Assert.EndsWith("ResultID= S_FALSE", said[0]);
                    Assert.Equal("SendRecipeFrm", said[1]);
                }
            });
        }

        [Fact]
        public void KS108_RecipeFromTheDevice_IsCopiedToTheProgrammersFolderAndRead()
        {
            MSICONFIGSTRUCT cnf = NewProject();
            string sim = Path.Combine(Path.GetDirectoryName(cnf.CnfData.szBaseDir), "Sim");
            // the device's copy (the simulation folder's recipe folder) holds 650 where the database holds 500
            SavedKS108Recipe(cnf, editor =>
            {
                Grid(editor)[3, 5] = "650";
                Call(editor, "ReadEditorGridKS108");
                Directory.CreateDirectory(Path.Combine(sim, "REZ"));
                Assert.True((bool)Call(editor, "WriteKS108TextRezeptFile", Path.Combine(sim, "REZ", "007_Rampe1.prf")));
            });
            using (Form editor = Editor(cnf, "Ofen108"))
            {
                Assert.Equal(500f, SegmKS108(editor, 0, 1, "SetValue"));
                editor.GetType().GetField("m_SimulationPath", All).SetValue(editor, sim);
                ((ToolStripMenuItem)Field(editor, "simCommMI")).PerformClick();
                Answered(f =>
                {
                    ((ListBox)f.Controls[0]).SelectedItem = "007_Rampe1.prf";
                    return DialogResult.OK;
                }, () => Call(editor, "uploadtoolStripButton_Click", null, EventArgs.Empty));
                Assert.True(File.Exists(Path.Combine(cnf.CnfData.szBaseDir, "Data", "007_Rampe1.prf")));
                Assert.Equal(650f, SegmKS108(editor, 0, 1, "SetValue"));
            }
        }

        [Fact]
        public void Viewer_ProgramEditorMenu_OpensTheEditorOnTheActiveProject()
        {
            // dialogs of a first start (language, databases) and of the editor are cancelled; the
            // viewer's message log beside the programs is put back too
            string messages = Path.Combine(Bin, "MSG");
            bool hadMessages = Directory.Exists(messages);
            using (new KeptFiles(Path.Combine(messages, "Message.log")))
            KeepingConfig(() => Answered(f => DialogResult.Cancel, () =>
            {
                GalmeViaMainForm main = new GalmeViaMainForm();
                main.Show();
                MenuStrip menu = (MenuStrip)Field(main, "menuStrip1");
                ((ToolStripMenuItem)menu.Items["ProgramEitorMI"]).PerformClick();
                Form editor = Application.OpenForms.Cast<Form>().Single(f => f.Name == "ProgramEditor");
                Assert.Same(Field(main, "m_Server"), Field(editor, "m_Server"));
                Assert.Equal(((MSICONFIGSTRUCT)Field(main, "m_ConfigData")).CnfData.szName, ((MSICONFIGSTRUCT)Field(editor, "m_ConfigData")).CnfData.szName);
                editor.Dispose();
                main.Close();   // closing the viewer disconnects it from the server
            }));
            if (!hadMessages && Directory.Exists(messages)) Directory.Delete(messages, true);
        }
    }
}
