/*
 * Keeps the program settings in one XML file, loaded into an XMLSchemaConfig DataSet whose tables
 * (Configuration, Project, Standard, PELRAVELClient, EMail, LineChart, SingleLine, BarChart) are
 * mapped to and from the configuration structs. Init drives startup. It fills default structs,
 * seeds a new file when Open fails, and then reads the general settings, the project named in the
 * first Standard row and the product-specific rows into the caller's MSICONFIGSTRUCT. The shared
 * m_Config is reloaded by most reads, edited in memory by the Add and Change methods, and saved to
 * m_FileName by Update. The software-type string decides which tables are used.
 */
using System;
using System.Text;
using System.IO;
using System.Data;
using System.Windows.Forms;
using System.Drawing;

using TordeVel.Schemas;

namespace TordeVel
{
    /// <summary>
    /// Klasse zum Verwalten der Konfiguration für Client- und Server-Anwendungen.
    /// </summary>
    public class ProgramConfig
    {
        /// <summary>
        /// The DataSet currently loaded from the file, or about to be written to it; it is null
        /// after Close or Update. Read methods that reload replace it with a fresh instance. The
        /// Add and Change methods edit whatever instance is present and return false when it is
        /// null, so they must run after Open or Create and before Update.
        /// </summary>
        private XMLSchemaConfig m_Config;       // XML_Instanz zur Verwaltung/Anwendung der Daten in der Konfig-Datei
        /// <summary>
        /// Path set by Open and Create and cleared by Update. The reloading read methods and Update
        /// both use it, so after Update an Open is needed before any further read. Close leaves it
        /// set, which lets Init call the read methods after closing.
        /// </summary>
        private string m_FileName;              // Dateiname der Konfigurationsdatei

        /// <summary>
        /// Settings of the active project. InitConfigStrukturen fills it with defaults, including
        /// the startup path as szBaseDir. GetActiveProject then overwrites it from the Project row
        /// and resolves relative directories against that preset szBaseDir.
        /// </summary>
        private CONFIG m_cnfData;               // Datenstruktur für die Projektdaten
        /// <summary>
        /// General settings from the first Configuration row. ReadConfiguration replaces the whole
        /// struct, and Init then merges it with the project settings in one direction or the other.
        /// </summary>
        private CONFIGSERVER m_cnfConfig;       // Datenstruktur für die allgemeinen Konfigurationsdaten
        /// <summary>
        /// Client settings per project from the PELRAVELClient table, filled only for the software
        /// types that have client data.
        /// </summary>
        private GENERALDATACONFIG m_Generaldata;        // Datenstruktur für allgemeinen Clientdaten
        /// <summary>
        /// Chart-wide settings of the line chart for the active project, stored in the LineChart
        /// table and keyed by project name.
        /// </summary>
        private LINECHARTCONFIG m_LineChart;    // Datenstruktur für allgemeine Line-Chart Konfigurationsdaten
        /// <summary>
        /// One entry per chart line; InitConfigStrukturen and AddProject allocate 32. The array
        /// index is the LineNo column of the SingleLine table, and ReadLineChartConfiguration may
        /// replace the array with one sized to the rows it finds.
        /// </summary>
        private SINGLELINECONFIG[] m_SingleLine; // Datenstruktur für die Line-Chart Konfigurationsdaten für jede einzelnen Linie

        /// <summary>
        /// Localised strings for the message boxes. They are rebuilt whenever the culture changes:
        /// first from the argument, then from the language dialog on first run, and finally from
        /// the DefaultLocale read from the file.
        /// </summary>
        private PELRAVELResources m_res;             // Loacl-Unabhängige Resourcen

        /// <summary>
        /// Mail settings of the active project, filled by InitEmailDataStrukturen or ReadEmailData
        /// and handed out by GetMailData.
        /// </summary>
        private EMAILDATA m_EmailData;          // Datenstruktur für die Email-Konfigurationsdaten

        /// <summary>
        /// Konstruktor
        /// </summary>
        public ProgramConfig()
        {
        }

        /// <summary>
        /// Initialisiert die Konfigurationsdatei. Ist die Datei nicht vorhanden, wird diese automatisch erzeugt
        /// und mit Standard-Konfigurationsdaten befüllt.
        /// Liest die Daten für das aktuelle Projekts aus und übergibt diese der aufrufenden Seite.
        /// </summary>
        public bool Init(ref MSICONFIGSTRUCT ConfigData, string szStartupPath, string szSoftwareType, string szCulture)
        {
            // Holds the answer to the project-database questions; where no dialog is shown, the
            // code assigns the answer directly.
            DialogResult ret;
            string szConfigFileName;

            // locales Resourcen-File anlegen
            m_res = new PELRAVELResources(szCulture);


            // Config-Datei ermitteln
            if (!String.IsNullOrEmpty(szStartupPath))
            {
                // Only a path that uses forward slashes exclusively is converted. For example
                // C:/App/bin becomes C:\App\bin, while C:\App/bin already contains a backslash and
                // stays as it is. InitForServer relies on this, because it passes a path cut from
                // a URI that still has forward slashes.
                if (szStartupPath.IndexOf(@"\") == -1 && szStartupPath.IndexOf(@"/") != -1)
                {
                    szStartupPath = szStartupPath.Replace(@"/", @"\");
                }
                // With no startup path the bare file name from MSIFILES.CONFIG is used, so it
                // resolves against the current working directory.
                szConfigFileName = szStartupPath + @"\" + MSIFILES.CONFIG(szSoftwareType);
            }
            else
                szConfigFileName = MSIFILES.CONFIG(szSoftwareType);

            // Config-Strukturen initialisieren
            InitConfigStrukturen(szStartupPath, szSoftwareType);

            // Daten in die entsprechenden Konfigurations-Strukturen eintragen
            ConfigData.CnfConfig = m_cnfConfig;
            // The caller receives the default structs before anything is read, so an early false
            // return still leaves ConfigData holding the defaults set by InitConfigStrukturen.
            ConfigData.CnfData = m_cnfData;
            ConfigData.EmailData = m_EmailData;

            // Öffnen der Konfigurationsdatei
            if (!Open(szConfigFileName))
            {
                // Open returns false when the file does not exist or cannot be read, and that
                // starts the first-run path. The user picks a language. On OK the resources are
                // rebuilt, so the following messages and the new-project dialog use that culture.
                // Cancel keeps the culture passed in.
                LanguageSelection frm = new LanguageSelection();
                if (frm.ShowDialog() == DialogResult.OK)
                {
                    szCulture = frm.szCulture;
                    m_res = new PELRAVELResources(szCulture);
                }

                // Anlegen der Konfigurationsdatei
                if (!Create(szConfigFileName))
                    return (false);

                // Seeding order: Create writes an empty file and sets m_Config and m_FileName,
                // AddStandardParameter adds the Configuration row from the defaults, and
                // AddProject adds the Project row and makes it the active project in the Standard
                // table. A false from any step ends Init with false.
                if (!AddStandardParameter(m_cnfConfig))
                    return (false);

                // Der Vorgabe-Datensatz wird erzeugt und in der Datei gespeichert
                if (!AddProject(m_cnfData))
                    return (false);

                // für diverse Produkte anhängen
                if (szSoftwareType == "PELRAVEL-NICE" || szSoftwareType == "MSIMELRETRO" || szSoftwareType == "PELRAVEL-NICE-SERVER" || szSoftwareType == "BLUEEDIT" ||
                    szSoftwareType == "BLUEEDIT_SERVER" || szSoftwareType == "MSIPRGEDVERS4" || szSoftwareType == "MSIPRGEDVERS4_SERVER" || szSoftwareType == "MSIPRGEDVERS4EDIT")
                {
                    // For these eight software types, a PELRAVELClient row and the LineChart and
                    // SingleLine rows are seeded from the defaults prepared by
                    // InitConfigStrukturen, each keyed by the default project name.
                    if (!AddGeneralDataToProject(m_Generaldata))
                        return (false);

                    if (!AddOrChangeLineChartData(m_LineChart, m_SingleLine))
                        return (false);

                    // Of the eight types, the BLUEEDIT and MSIPRGEDVERS4 variants get no EMail
                    // row, which leaves PELRAVEL-NICE, PELRAVEL-NICE-SERVER and MSIMELRETRO. The
                    // result of AddEmailDataToProject is not checked, so a failure here does not
                    // stop Init.
                    if (szSoftwareType != "BLUEEDIT" && szSoftwareType != "BLUEEDIT_SERVER" && szSoftwareType != "MSIPRGEDVERS4" && szSoftwareType != "MSIPRGEDVERS4EDIT" && szSoftwareType != "MSIPRGEDVERS4_SERVER")
                        AddEmailDataToProject(m_EmailData);
                }
                else if (szSoftwareType == "MSIOPCVIEWER")
                {
                    // The viewer gets only the client row; no chart or mail rows are seeded for
                    // it.
                    if (!AddGeneralDataToProject(m_Generaldata))
                        return (false);
                }

                // Update saves the seeded DataSet, then disposes it and clears both m_Config and
                // m_FileName. The file must therefore be opened again before any read, which the
                // next step does.
                if (!Update())      // Datei aktualisieren
                    return (false);

                // Reopening restores m_FileName, which ReadConfiguration, GetActiveProject and the
                // other reloading reads further down depend on.
                if (!Open(szConfigFileName)) // Datei erneut öffnen um die Änderungen zu übernehmen
                    return (false);

                // Close releases the DataSet but keeps m_FileName, so the reads after the
                // first-run block still find the file.
                Close();

                // Nachfragen ob SQL-DB angelegt werden soll
                if (szSoftwareType == "MSIOPCVIEWER")
                    ret = DialogResult.No;
                else
                    ret = MessageBox.Show(m_res.GetString("MSG_PROJECT"), "Info", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning);
                // Only Yes creates a project database; No and Cancel skip it. For MSIOPCVIEWER the
                // answer is fixed to No without asking. The database is created from the Templates
                // folder below the startup path under the name typed by the user, and the result
                // of the creation is not checked.
                if (ret == DialogResult.Yes)
                {
                    NewProjectDlg dlg = new NewProjectDlg(szCulture, szSoftwareType); //Dialog für die Namenseingabe 
                    string szProject;
                    // A null name from the dialog skips database creation altogether.
                    if ((szProject = dlg.GetProjectName()) != null)
                    {
                        PELRAVELConfDB DB = new PELRAVELConfDB();
                        string szNewTemplatePath = szStartupPath + @"\Templates";
                        DB.CreateNewProjectDatabase(szNewTemplatePath, szProject);
                    }
                }
            } // if (!Open(szConfigFileName))

            // aktuelle Einstellungen holen
            this.ReadConfiguration(ref m_cnfConfig);

            // ConfigData.cnfConfig aktualisieren
            ConfigData.CnfConfig = m_cnfConfig;

            // locales Resourcen-File anlegen
            m_res = new PELRAVELResources(m_cnfConfig.DefaultLocale);

            // struckturen initialisieren
            if (!GetActiveProject(ref m_cnfData))
            {
                // GetActiveProject fails when the Standard table is empty, when no Project row
                // carries the name stored in ActiveProject, or when reading throws; Init then
                // closes the file and reports false.
                this.Close();
                return (false);
            }

            // Parameter aus Config sofern sie aus Project nicht eingefügt/aktualisiert werden können
            if (!String.IsNullOrEmpty(m_cnfData.DefaultLocale) && !String.IsNullOrEmpty(m_cnfData.OPCServerType))
            {
                // The merge runs in one of two directions. When the project row has both a
                // DefaultLocale and a Servertype, its values override the general settings.
                // Otherwise the project struct takes the general ones. Example: a Project row with
                // an empty Servertype makes m_cnfData.OPCServerType equal to the Configuration
                // row's value, along with the other twenty fields below. The resources were
                // already built from the general DefaultLocale, so a project locale copied here
                // does not change them.
                m_cnfConfig.AppendToDebugFile = m_cnfData.AppendToDebugFile;
                m_cnfConfig.DbFormat = m_cnfData.DbFormat;
                m_cnfConfig.DebugFileName = m_cnfData.DebugFileName;
                m_cnfConfig.DebugOutputMode = m_cnfData.DebugOutputMode;
                m_cnfConfig.DefaultLocale = m_cnfData.DefaultLocale;
                m_cnfConfig.dtUpdate = m_cnfData.dtUpdate;
                m_cnfConfig.HisMode = m_cnfData.HisMode;
                m_cnfConfig.Locale2 = m_cnfData.Locale2;
                m_cnfConfig.Locale3 = m_cnfData.Locale3;
                m_cnfConfig.Locale4 = m_cnfData.Locale4;
                m_cnfConfig.OPCServerType = m_cnfData.OPCServerType;
                m_cnfConfig.ReadOptimationModbus = m_cnfData.ReadOptimationModbus;
                m_cnfConfig.Separator = m_cnfData.Separator;
                m_cnfConfig.SleepAfterRead = m_cnfData.SleepAfterRead;
                m_cnfConfig.SqlSecurity = m_cnfData.SqlSecurity;
                m_cnfConfig.SqlServer = m_cnfData.SqlServer;
                m_cnfConfig.SqlTimeout = m_cnfData.SqlTimeout;
                m_cnfConfig.SqlUserInstance = m_cnfData.SqlUserInstance;
                m_cnfConfig.StartupApplication = m_cnfData.StartupApplication;
                m_cnfConfig.Testmode = m_cnfData.Testmode;
                m_cnfConfig.TestModeDelay = m_cnfData.TestModeDelay;
            }
            else
            {
                // In this direction the project inherits every listed general setting, so
                // afterwards both structs carry the same values for these fields.
                m_cnfData.AppendToDebugFile = m_cnfConfig.AppendToDebugFile;
                m_cnfData.DbFormat = m_cnfConfig.DbFormat;
                m_cnfData.DebugFileName = m_cnfConfig.DebugFileName;
                m_cnfData.DebugOutputMode = m_cnfConfig.DebugOutputMode;
                m_cnfData.DefaultLocale = m_cnfConfig.DefaultLocale;
                m_cnfData.dtUpdate = m_cnfConfig.dtUpdate;
                m_cnfData.HisMode = m_cnfConfig.HisMode;
                m_cnfData.Locale2 = m_cnfConfig.Locale2;
                m_cnfData.Locale3 = m_cnfConfig.Locale3;
                m_cnfData.Locale4 = m_cnfConfig.Locale4;
                m_cnfData.OPCServerType = m_cnfConfig.OPCServerType;
                m_cnfData.ReadOptimationModbus = m_cnfConfig.ReadOptimationModbus;
                m_cnfData.Separator = m_cnfConfig.Separator;
                m_cnfData.SleepAfterRead = m_cnfConfig.SleepAfterRead;
                m_cnfData.SqlSecurity = m_cnfConfig.SqlSecurity;
                m_cnfData.SqlServer = m_cnfConfig.SqlServer;
                m_cnfData.SqlTimeout = m_cnfConfig.SqlTimeout;
                m_cnfData.SqlUserInstance = m_cnfConfig.SqlUserInstance;
                m_cnfData.StartupApplication = m_cnfConfig.StartupApplication;
                m_cnfData.Testmode = m_cnfConfig.Testmode;
                m_cnfData.TestModeDelay = m_cnfConfig.TestModeDelay;
            }

            // für diverse Produkte auslesen
            if (szSoftwareType == "PELRAVEL-NICE" || szSoftwareType == "MSIMELRETRO" || szSoftwareType == "PELRAVEL-NICE-SERVER" || szSoftwareType == "BLUEEDIT" ||
                szSoftwareType == "BLUEEDIT_SERVER" || szSoftwareType == "MSIPRGEDVERS4" || szSoftwareType == "MSIPRGEDVERS4EDIT" || szSoftwareType == "MSIPRGEDVERS4_SERVER")
            {
                // Client: Allgemeine Programm-Einstellungen holen
                this.ReadGeneralConfiguration(ref m_Generaldata);

                // ClientData.GeneralData aktualisieren
                ConfigData.GeneralData = m_Generaldata;

                // This call may replace m_SingleLine with an array sized to the SingleLine rows
                // stored for the active project, which is why the array is handed to ConfigData
                // only afterwards.
                this.ReadLineChartConfiguration(ref m_LineChart, ref m_SingleLine);

                // ClientData.LineChart aktualisieren
                ConfigData.LineChartData = m_LineChart;
                ConfigData.SingleLines = m_SingleLine;

                // Email-Data holen
                if (szSoftwareType != "BLUEEDIT" && szSoftwareType != "BLUEEDIT_SERVER" && szSoftwareType != "MSIPRGEDVERS4" && szSoftwareType != "MSIPRGEDVERS4EDIT" && szSoftwareType != "MSIPRGEDVERS4_SERVER")
                    this.ReadEmailData(ref m_EmailData);
            }
            else if (szSoftwareType == "MSIOPCVIEWER")
            {
                // Client: Allgemeine Programm-Einstellungen holen
                this.ReadGeneralConfiguration(ref m_Generaldata);

                // ClientData.GeneralData aktualisieren
                ConfigData.GeneralData = m_Generaldata;

                // The viewer path closes the file and returns early, so the project-database check
                // below never runs for MSIOPCVIEWER.
                Close();
                // Server-Einstellungen initialisieren
                if (szSoftwareType == "MSIOPCSERVERPMA")
                {
                    m_cnfConfig.Testmode = 0;
                    m_cnfConfig.DbFormat = 1;
                    m_cnfConfig.ReadOptimationModbus = false;
                    m_cnfConfig.HisMode = 0x0000;
                }

                // ConfigData.cnfConfig aktualisieren
                ConfigData.CnfConfig = m_cnfConfig;
                ConfigData.CnfData = m_cnfData;


                return(true);
            }


            // The file is not needed from here on. Closing releases the DataSet while m_FileName
            // stays set.
            Close();

            // DB-Datei aktualisieren(wenn nicht vorhanden) --------------------------
            string szDBName, szTemplatePath;

            // Expected path of the project database. Example: szBaseDir C:\Plant, szDataDir DATA
            // and szName Standard give C:\Plant\DATA\Standard.cdb.
            szDBName = m_cnfData.szBaseDir + @"\" + m_cnfData.szDataDir + @"\" + m_cnfData.szName + @".cdb";

            if (!File.Exists(szDBName))
            {
                // Preset answer: the three MSIPRGEDVERS4 variants create the database without
                // asking, and every other type starts with No.
                if (szSoftwareType == "MSIPRGEDVERS4" || szSoftwareType == "MSIPRGEDVERS4EDIT" || szSoftwareType == "MSIPRGEDVERS4_SERVER")
                    ret = DialogResult.Yes;
                else
                    ret = DialogResult.No;

                // Only types outside this list are asked, and their answer replaces the preset.
                // For the listed types the preset stands: Yes for the three MSIPRGEDVERS4
                // variants, No for PELRAVEL-NICE-SERVER, MSIOPCSERVERPMA, MSIOPCSERVER,
                // MSIMELRETRO and BLUEEDIT_SERVER. PELRAVEL-NICE and BLUEEDIT, for example, are
                // asked.
                if (szSoftwareType != "PELRAVEL-NICE-SERVER" && szSoftwareType != "MSIOPCSERVERPMA" && szSoftwareType != "MSIOPCSERVER" && szSoftwareType != "MSIMELRETRO" && szSoftwareType != "BLUEEDIT_SERVER" 
                    && szSoftwareType != "MSIPRGEDVERS4" && szSoftwareType != "MSIPRGEDVERS4EDIT" && szSoftwareType != "MSIPRGEDVERS4_SERVER") // Der Server legt die DB in jedem Fall an!
                    ret = MessageBox.Show(m_res.GetString("MSG_CONFIGDB1") + szDBName + m_res.GetString("MSG_CONFIGDB2"), "Info", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);

                if (ret == DialogResult.Yes)
                {
                    // The path is rebuilt without the .cdb extension before it is passed on,
                    // giving C:\Plant\DATA\Standard in the example above. Unlike the creation in
                    // the first-run block, a failure here makes Init return false.
                    szDBName = m_cnfData.szBaseDir + @"\" + m_cnfData.szDataDir + @"\" + m_cnfData.szName;
                    PELRAVELConfDB DB = new PELRAVELConfDB();
                    szTemplatePath = szStartupPath + @"\Templates";
                    if (!DB.CreateNewProjectDatabase(szTemplatePath, szDBName))
                        return (false);
                }
            }
            // ----------------------------------------------------------------------

            ConfigData.CnfConfig = m_cnfConfig;
            // Hands the merged general and project settings back to the caller on the non-viewer
            // success path.
            ConfigData.CnfData = m_cnfData;

            return (true);
        }

        /// <summary>
        /// Liefert die Email-Konfigurationsdaten des aktuellen Projekts
        /// </summary>
        public EMAILDATA GetMailData()
        {
            // Returns m_EmailData as last filled by Init, AddProject or ReadEmailData; before Init
            // has run it has not been filled at all.
            return (m_EmailData);
        }

        /// <summary>
        /// Initialisiert die Konfigurationsdatei. Ist die Datei nicht vorhanden, wird diese automatisch erzeugt
        /// und mit Standard-Konfigurationsdaten befüllt.
        /// Liest die Daten für das aktuelle Projekts aus und übergibt diese der aufrufenden Seite.
        /// </summary>
        public bool InitForServer(ref CONFIGSERVER cnfServer, ref CONFIG cnfData, string szStartupPath
                                    , string szSoftwareType, string szCulture)
        {
            // The two ref structs are wrapped because Init reports through a single
            // MSICONFIGSTRUCT. Init overwrites both members with its own defaults straight away,
            // so the values passed in do not reach the file.
            MSICONFIGSTRUCT MyConfig = new MSICONFIGSTRUCT();
            bool bRet = false;

            // Konfigurationsdaten übertragen
            MyConfig.CnfConfig = cnfServer;
            MyConfig.CnfData = cnfData;

            // alle Unterverzeichnisse entfernen
			string szPath = szStartupPath;
			int ii = szPath.LastIndexOf("://");
			if (ii != -1)
				szPath = szPath.Substring(ii + (szPath.IndexOf(':', ii + 3) == -1 ? 3 : 4)); // keep the root of a path without a drive
            // The loop runs once and cuts the last /-separated segment, so C:/App/bin becomes
            // C:/App; Init later turns the slashes into backslashes. A path without any / is left
            // unchanged.
            for (int i = 0; i < 1; i++)
            {
                ii = szPath.LastIndexOf("/");
                if (ii != -1)
                    szPath = szPath.Substring(0, ii);
            }
            // Init receives the trimmed directory as its startup path, so the config file, the
            // Templates folder and the default project base directory are all looked up there.
            bRet = this.Init(ref MyConfig, szPath, szSoftwareType, szCulture);
            if (bRet)
            {
                // On success the caller's structs take the merged settings; on failure they keep
                // what was passed in.
                cnfServer = m_cnfConfig;
                cnfData = m_cnfData;
                return(true);
            }

            return(false);
        }

        /// <summary>
        /// erzeugt anhand des übergebenen Namens eine neue Projektdatei
        /// ret = true:  Datei wurde neu angelegt oder ist bereits vorhanden
        /// ret = false  Fehler beim Anlegen
        /// </summary>
        public bool Create(string szFileName)
        {
            // An existing file counts as success and is neither read nor overwritten; m_Config and
            // m_FileName keep whatever they held before.
            try
            {
                if (File.Exists(szFileName))
                    return (true);      // Datei bereits vorhanden

                // Writes an empty DataSet without an inline schema, so the new file holds no rows
                // until Update writes the seeded ones.
                m_Config = new XMLSchemaConfig();
                m_Config.WriteXml(szFileName, XmlWriteMode.IgnoreSchema);
                // Setting the name here lets Update later save the rows added afterwards into this
                // same file.
                m_FileName = szFileName;

                return (true);
            }
            catch (Exception e)
            {
                // Any failure is reported through MESSAGE.Exception and turned into false; most
                // methods below follow the same catch, report and return-false pattern.
                MESSAGE.Exception(e.Message);
            }
            return (false);
        }

        /// <summary>
        /// öffnet eine vorhandenen Projektdatei
        /// </summary>
        public bool Open(string szFileName)
        {
            try
            {
                // A missing file returns false without a message. Init relies on this silent
                // result to detect the first run.
                if (!File.Exists(szFileName))
                    return (false); // keine Datei vorhanden

                m_Config = new XMLSchemaConfig();
                // Auto lets ReadXml pick its reading mode from the document and from the DataSet's
                // existing schema; the freshly created instance replaces the previous m_Config.
                m_Config.ReadXml(szFileName, XmlReadMode.Auto);
                m_FileName = szFileName;

                return (true);
            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
            }
            return (false);
        }

        /// <summary>
        /// schließt die aktuell geöffnete Projektdatei
        /// </summary>
        public bool Close()
        {
            // Disposes and drops the DataSet but keeps m_FileName, so reloading reads still work
            // afterwards. With nothing open it does nothing, and it returns true in both cases.
            if (m_Config != null)
            {
                m_Config.Dispose();
                m_Config = null;
            }

            return (true);
        }

        /// <summary>
        /// fügt die allgemeinen Programm-Parameter (Benutzerkonten, Sprachen, Debug)  in die Konfigurationsdatei ein
        /// </summary>
        public bool AddStandardParameter(CONFIGSERVER cnfConfig)
        {
            try
            {
                // Appends a new Configuration row on every call without checking for an existing
                // one. ReadConfiguration and ChangeConfiguration use only the first row, so a
                // second call adds a row they ignore.
                DataTable myTable1 = m_Config.Tables["Configuration"];
                DataRow myRow = myTable1.NewRow();
                //
                myRow["DefaultLocale"] = cnfConfig.DefaultLocale;
                myRow["Locale2"] = cnfConfig.Locale2;
                myRow["Locale3"] = cnfConfig.Locale3;
                myRow["Locale4"] = cnfConfig.Locale4;
                myRow["Servertype"] = cnfConfig.OPCServerType;
                myRow["HierachieSeparator"] = cnfConfig.Separator;
                myRow["DebugMode"] = cnfConfig.DebugOutputMode;
                myRow["DebugFileName"] = cnfConfig.DebugFileName;
                myRow["AppendToDebugfile"] = cnfConfig.AppendToDebugFile;
                myRow["LastUpdate"] = cnfConfig.dtUpdate;
                myRow["Testmode"] = cnfConfig.Testmode;
                myRow["DBFormat"] = cnfConfig.DbFormat;
                myRow["OptReadModbus"] = cnfConfig.ReadOptimationModbus;
                myRow["HisMode"] = cnfConfig.HisMode;
                myRow["TestmodeItemDelay"] = cnfConfig.TestModeDelay;
                myRow["SleepAfterRead"] = cnfConfig.SleepAfterRead;
                myRow["SQLServer"] = cnfConfig.SqlServer;
                myRow["SQLSecurity"] = cnfConfig.SqlSecurity;
                myRow["SQLUserInstance"] = cnfConfig.SqlUserInstance;
                myRow["SQLTimeout"] = cnfConfig.SqlTimeout;
                myRow["StartApplication"] = cnfConfig.StartupApplication; 
                // Each access right is stored as the MD5 hash of its rights string. The readers
                // turn the hash back into a right through GetUserRightFromMd5String, passing
                // UserRights.None as the fallback.
                myRow["SendVal"] = PELRAVELSecurity.GetMd5Hash(UserAccountClass.GetUserRightString(cnfConfig.SendVal));
                myRow["AlarmAck"] = PELRAVELSecurity.GetMd5Hash(UserAccountClass.GetUserRightString(cnfConfig.AlarmAck));
                myRow["Config"] = PELRAVELSecurity.GetMd5Hash(UserAccountClass.GetUserRightString(cnfConfig.Config));
                myRow["Exit"] = PELRAVELSecurity.GetMd5Hash(UserAccountClass.GetUserRightString(cnfConfig.Exit));
                myRow["User1"] = cnfConfig.User1;
                // PW_UserNx holds the hash as it was read from the file. If the password field
                // still equals it, the stored hash is written back unchanged. If it differs, the
                // field holds newly typed text and its hash is stored instead. Example: both
                // fields are read as the stored hash, the user types a new password, the fields
                // now differ, and the new text is hashed.
                if (cnfConfig.PW_User1 != cnfConfig.PW_User1x)  // Mir geänderten Password hashen
                    myRow["PW_User1"] = PELRAVELSecurity.GetMd5Hash(cnfConfig.PW_User1);
                else    // alten Hash übernehmen
                    myRow["PW_User1"] = cnfConfig.PW_User1;
                myRow["User2"] = cnfConfig.User2;
                if (cnfConfig.PW_User2 != cnfConfig.PW_User2x)  // Mir geänderten Password hashen
                    myRow["PW_User2"] = PELRAVELSecurity.GetMd5Hash(cnfConfig.PW_User2);
                else    // alten Hash übernehmen
                    myRow["PW_User2"] = cnfConfig.PW_User2;
                myRow["User3"] = cnfConfig.User3;
                if (cnfConfig.PW_User3 != cnfConfig.PW_User3x)  // Mir geänderten Password hashen
                    myRow["PW_User3"] = PELRAVELSecurity.GetMd5Hash(cnfConfig.PW_User3);
                else    // alten Hash übernehmen
                    myRow["PW_User3"] = cnfConfig.PW_User3;
                myRow["DeviceRetryTime"] = cnfConfig.DeviceRetryTime;
                myRow["DisableHighResClock"] = cnfConfig.DisableHighResClock;
                myRow["MenuVisible"] = cnfConfig.MenuVisible;
                myRow["ToolStripVisible"] = cnfConfig.ToolStripVisible;

                // Rows.Add puts the row into the table and AcceptChanges marks it unchanged;
                // nothing reaches the file until Update.
                myTable1.Rows.Add(myRow);
                myTable1.AcceptChanges();

                return (true);
            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
            }

            return (false);
        }

        /// <summary>
        /// fügt einen Projekt-Datensatz und die DB-interne Konfigurationdaten  in die Konfigurationsdatei ein 
        /// </summary>
        public bool AddProject(CONFIG cnfData, string szSoftwareType) 
        {
            // The private overload writes the Project row and makes the project active; the
            // product rows below are keyed by the same name.
            if (!AddProject(cnfData))
                return (false);

            // für diverse Produkte einen Datensatz anhängen
            if (szSoftwareType == "PELRAVEL-NICE" || szSoftwareType == "MSIMELRETRO" || szSoftwareType == "PELRAVEL-NICE-SERVER" || szSoftwareType == "BLUEEDIT" ||
                szSoftwareType == "BLUEEDIT_SERVER" || szSoftwareType == "MSIPRGEDVERS4" || szSoftwareType == "MSIPRGEDVERS4EDIT" || szSoftwareType == "MSIPRGEDVERS4_SERVER")
            {
                // Datenstrukturen initialisieren
                m_LineChart = new LINECHARTCONFIG();
                // The chart and client structs are reset for the new project, which discards any
                // values read before. Thirty-two lines are allocated, the same count as in
                // InitConfigStrukturen.
                m_SingleLine = new SINGLELINECONFIG[32];
                m_Generaldata = new GENERALDATACONFIG();
                // InitGeneralDataStrukturen names the struct Standard, so the next line overwrites
                // the name. The same holds below for InitLineChartStrukturen and the line loop.
                InitGeneralDataStrukturen(szSoftwareType); 
                m_Generaldata.szName = cnfData.szName;

                // Datenstrukturen initialisieren
                InitLineChartStrukturen();
                //  Datenstruktur projektiev Daten
                m_LineChart.szName = cnfData.szName;
                // Every line carries the project name, because AddOrChangeLineChartData looks up
                // SingleLine rows by name and LineNo.
                for (int i = 0; i < m_SingleLine.Length; i++)
                    m_SingleLine[i].szName = cnfData.szName;

                // Datensätze eintragen
                if (!AddGeneralDataToProject(m_Generaldata))
                    return (false);

                if (!AddOrChangeLineChartData(m_LineChart, m_SingleLine))
                    return (false);

                // Email-Einstellungen
                if (szSoftwareType != "BLUEEDIT" && szSoftwareType != "BLUEEDIT_SERVER" && szSoftwareType != "MSIPRGEDVERS4" && szSoftwareType != "MSIPRGEDVERS4EDIT" && szSoftwareType != "MSIPRGEDVERS4_SERVER")
                {
                    // The mail struct is reset to its defaults before saving.
                    // AddEmailDataToProject keys the row by the ActiveProject of the Standard
                    // table rather than by the struct's name. The calls above have just set
                    // ActiveProject to the new project, so the row is stored under it.
                    InitEmailDataStrukturen();
                    AddEmailDataToProject(m_EmailData);
                }
            }
            else if (szSoftwareType == "MSIOPCVIEWER")
            {
                // Datenstrukturen initialisieren
                m_Generaldata = new GENERALDATACONFIG();
                // The viewer gets only a client row under the new project name.
                InitGeneralDataStrukturen(szSoftwareType);
                m_Generaldata.szName = cnfData.szName;

                if (!AddGeneralDataToProject(m_Generaldata))
                    return (false);
            }

            // A true result here does not cover the mail row, whose result is not checked.
            return (true);
        }

        /// <summary>
        /// fügt einen Projekt-Datensatz  in die Konfigurationsdatei ein -- hidden Methode ##################################################################
        /// </summary>
        private bool AddProject(CONFIG cnfData)
        {
            try
            {
                // Without a loaded DataSet nothing is written and false is returned.
                if (m_Config != null)
                {
                    // Always appends. A second project with the same name becomes a second row,
                    // and ChangeProject and GetActiveProject then act on the first matching row.
                    DataTable myTable1 = m_Config.Tables["Project"];
                    DataRow myRow = myTable1.NewRow();

                    myRow["ProjectName"] = cnfData.szName;
                    myRow["Author"] = cnfData.szAuthor;
                    myRow["ProjectDir"] = cnfData.szBaseDir;
                    myRow["DataDir"] = cnfData.szDataDir;
                    myRow["HistoryDir"] = cnfData.szHisDir;
                    myRow["AlarmDir"] = cnfData.szAlrDir;
                    myRow["BatchDir"] = cnfData.szBatchDir;
                    myRow["ReportDir"] = cnfData.szRepDir;
                    myRow["GraphicDir"] = cnfData.szPicDir;

                    // The project row carries its own copy of each general setting; Init merges
                    // these with the Configuration row.
                    myRow["LastUpdate"] = cnfData.dtUpdate;
                    myRow["DefaultLocale"] = cnfData.DefaultLocale;
                    myRow["Locale2"] = cnfData.Locale2;
                    myRow["Locale3"] = cnfData.Locale3;
                    myRow["Locale4"] = cnfData.Locale4;
                    myRow["Servertype"] = cnfData.OPCServerType;
                    myRow["HierachieSeparator"] = cnfData.Separator;
                    myRow["DebugMode"] = cnfData.DebugOutputMode;
                    myRow["DebugFileName"] = cnfData.DebugFileName;
                    myRow["AppendToDebugfile"] = cnfData.AppendToDebugFile;
                    myRow["Testmode"] = cnfData.Testmode;
                    myRow["DBFormat"] = cnfData.DbFormat;
                    myRow["OptReadModbus"] = cnfData.ReadOptimationModbus;
                    myRow["HisMode"] = cnfData.HisMode;
                    myRow["TestmodeItemDelay"] = cnfData.TestModeDelay;
                    myRow["SleepAfterRead"] = cnfData.SleepAfterRead;
                    myRow["SQLServer"] = cnfData.SqlServer;
                    myRow["SQLSecurity"] = cnfData.SqlSecurity;
                    myRow["SQLUserInstance"] = cnfData.SqlUserInstance;
                    myRow["SQLTimeout"] = cnfData.SqlTimeout;
                    myRow["StartApplication"] = cnfData.StartupApplication;
                    //  User-Parameter
                    myRow["SendVal"] = PELRAVELSecurity.GetMd5Hash(UserAccountClass.GetUserRightString(cnfData.SendVal));
                    myRow["AlarmAck"] = PELRAVELSecurity.GetMd5Hash(UserAccountClass.GetUserRightString(cnfData.AlarmAck));
                    myRow["Config"] = PELRAVELSecurity.GetMd5Hash(UserAccountClass.GetUserRightString(cnfData.Config));
                    myRow["Exit"] = PELRAVELSecurity.GetMd5Hash(UserAccountClass.GetUserRightString(cnfData.Exit));
                    myRow["User1"] = cnfData.User1;
                    if (cnfData.PW_User1 != cnfData.PW_User1x)  // Mir geänderten Password hashen
                        myRow["PW_User1"] = PELRAVELSecurity.GetMd5Hash(cnfData.PW_User1);
                    else    // alten Hash übernehmen
                        myRow["PW_User1"] = cnfData.PW_User1;
                    myRow["User2"] = cnfData.User2;
                    if (cnfData.PW_User2 != cnfData.PW_User2x)  // Mir geänderten Password hashen
                        myRow["PW_User2"] = PELRAVELSecurity.GetMd5Hash(cnfData.PW_User2);
                    else    // alten Hash übernehmen
                        myRow["PW_User2"] = cnfData.PW_User2;
                    myRow["User3"] = cnfData.User3;
                    if (cnfData.PW_User3 != cnfData.PW_User3x)  // Mir geänderten Password hashen
                        myRow["PW_User3"] = PELRAVELSecurity.GetMd5Hash(cnfData.PW_User3);
                    else    // alten Hash übernehmen
                        myRow["PW_User3"] = cnfData.PW_User3;

                    myRow["DeviceRetryTime"] = cnfData.DeviceRetryTime;
                    myRow["DisableHighResClock"] = cnfData.DisableHighResClock;
                    myRow["MenuVisible"] = cnfData.MenuVisible;
                    myRow["ToolStripVisible"] = cnfData.ToolStripVisible;

                    myTable1.Rows.Add(myRow);
                    myTable1.AcceptChanges();

                    // neues Projekt als aktuellen Datensatz in die Standard-Tabelle übergeben
                    DataTable myTable2 = m_Config.Tables["Standard"];
                    DataRow myRow1 = null;
                    // The Standard table is used as a single row. Its first row's ActiveProject is
                    // overwritten, or the row is created when the table is empty, so a
                    // successfully added project becomes the active one.
                    if (myTable2.Rows.Count >= 1)
                    {
                        myRow1 = myTable2.Rows[0];
                        myRow1["ActiveProject"] = cnfData.szName;
                        myTable2.AcceptChanges();
                    }
                    else
                    {
                        myRow1 = myTable2.NewRow();
                        myRow1["ActiveProject"] = cnfData.szName;
                        myTable2.Rows.Add(myRow1);
                        myTable2.AcceptChanges();
                    }

                    return (true);
                }
            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
            }

            return (false);
        }

        /// <summary>
        /// ändert einen vorhandenen Projekt-Datensatz
        /// </summary>
        public bool ChangeProject(CONFIG cnfData)
        {
            try
            {
                if (m_Config != null)
                {
                    DataTable myTable1 = m_Config.Tables["Project"];

                    // Linear search over all Project rows. CompareTo is a culture-sensitive
                    // comparison of the two names.
                    for (int i = 0; i < myTable1.Rows.Count; i++)
                    {
                        DataRow myRow = myTable1.Rows[i];
                        if (cnfData.szName.CompareTo((string) myRow["ProjectName"]) == 0)
                        {
                            // Only the first row whose name matches is updated. The name itself is
                            // the lookup key, so a project cannot be renamed through this method.
                            myRow["ProjectName"] = cnfData.szName;
                            myRow["Author"] = cnfData.szAuthor;
                            myRow["ProjectDir"] = cnfData.szBaseDir;
                            myRow["DataDir"] = cnfData.szDataDir;
                            myRow["HistoryDir"] = cnfData.szHisDir;
                            myRow["AlarmDir"] = cnfData.szAlrDir;
                            myRow["BatchDir"] = cnfData.szBatchDir;
                            myRow["ReportDir"] = cnfData.szRepDir;
                            myRow["GraphicDir"] = cnfData.szPicDir;

                            myRow["LastUpdate"] = cnfData.dtUpdate;
                            myRow["DefaultLocale"] = cnfData.DefaultLocale;
                            myRow["Locale2"] = cnfData.Locale2;
                            myRow["Locale3"] = cnfData.Locale3;
                            myRow["Locale4"] = cnfData.Locale4;
                            myRow["Servertype"] = cnfData.OPCServerType;
                            myRow["HierachieSeparator"] = cnfData.Separator;
                            myRow["DebugMode"] = cnfData.DebugOutputMode;
                            myRow["DebugFileName"] = cnfData.DebugFileName;
                            myRow["AppendToDebugfile"] = cnfData.AppendToDebugFile;

                            myRow["Testmode"] = cnfData.Testmode;
                            myRow["DBFormat"] = cnfData.DbFormat;
                            myRow["OptReadModbus"] = cnfData.ReadOptimationModbus;
                            myRow["HisMode"] = cnfData.HisMode;
                            myRow["TestmodeItemDelay"] = cnfData.TestModeDelay;
                            myRow["SleepAfterRead"] = cnfData.SleepAfterRead;
                            myRow["SQLServer"] = cnfData.SqlServer;
                            myRow["SQLSecurity"] = cnfData.SqlSecurity;
                            myRow["SQLUserInstance"] = cnfData.SqlUserInstance;
                            myRow["SQLTimeout"] = cnfData.SqlTimeout;
                            myRow["StartApplication"] = cnfData.StartupApplication;
                            //  User-Parameter
                            myRow["SendVal"] = PELRAVELSecurity.GetMd5Hash(UserAccountClass.GetUserRightString(cnfData.SendVal));
                            myRow["AlarmAck"] = PELRAVELSecurity.GetMd5Hash(UserAccountClass.GetUserRightString(cnfData.AlarmAck));
                            myRow["Config"] = PELRAVELSecurity.GetMd5Hash(UserAccountClass.GetUserRightString(cnfData.Config));
                            myRow["Exit"] = PELRAVELSecurity.GetMd5Hash(UserAccountClass.GetUserRightString(cnfData.Exit));
                            myRow["User1"] = cnfData.User1;
                            if (cnfData.PW_User1 != cnfData.PW_User1x)  // Mir geänderten Password hashen
                                myRow["PW_User1"] = PELRAVELSecurity.GetMd5Hash(cnfData.PW_User1);
                            else    // alten Hash übernehmen
                                myRow["PW_User1"] = cnfData.PW_User1;
                            myRow["User2"] = cnfData.User2;
                            if (cnfData.PW_User2 != cnfData.PW_User2x)  // Mir geänderten Password hashen
                                myRow["PW_User2"] = PELRAVELSecurity.GetMd5Hash(cnfData.PW_User2);
                            else    // alten Hash übernehmen
                                myRow["PW_User2"] = cnfData.PW_User2;
                            myRow["User3"] = cnfData.User3;
                            if (cnfData.PW_User3 != cnfData.PW_User3x)  // Mir geänderten Password hashen
                                myRow["PW_User3"] = PELRAVELSecurity.GetMd5Hash(cnfData.PW_User3);
                            else    // alten Hash übernehmen
                                myRow["PW_User3"] = cnfData.PW_User3;

                            myRow["DeviceRetryTime"] = cnfData.DeviceRetryTime;
                            myRow["DisableHighResClock"] = cnfData.DisableHighResClock;
                            myRow["MenuVisible"] = cnfData.MenuVisible;
                            myRow["ToolStripVisible"] = cnfData.ToolStripVisible;

                            // The changes stay in memory until Update.
                            myTable1.AcceptChanges();
                            return (true);
                        }
                    }
                    // False when no row has the given name.
                    return (false);
                }
            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
            }

            return (false);
        }

        /// <summary>
        /// löscht einen vorhandenen Projekt-Datensatz
        /// </summary>
        public bool DeleteProject(string szProjectName)
        {
            try
            {
                if (m_Config != null)
                {
                    DataTable myTable1 = m_Config.Tables["Project"];

                    for (int i = 0; i < myTable1.Rows.Count; i++)
                    {
                        DataRow myRow = myTable1.Rows[i];
                        // Delete followed by AcceptChanges removes the first matching row from the
                        // table. The Standard table's ActiveProject and that project's client,
                        // mail and chart rows are left as they are.
                        if (szProjectName.CompareTo((string)myRow["ProjectName"]) == 0)
                        {
                            myRow.Delete();
                            myTable1.AcceptChanges();
                            return (true);
                        }
                    }
                    return (false);
                }
            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
            }

            return (false);
        }

        /// <summary>
        /// fügt Client-Projektbezogene Daten in die  Konfigurationsdatei 
        /// </summary>
        public bool AddGeneralDataToProject(GENERALDATACONFIG GenData)
        {
            try
            {
                if (m_Config != null)
                {
                    DataRow myRow;
                    bool bAppendNew = false;
                    // Upsert keyed by project name: an existing PELRAVELClient row is updated in
                    // place, otherwise a new row is filled and added afterwards.
                    DataTable myTable1 = m_Config.Tables["PELRAVELClient"];
                    // neuen Datensatz anlegen
                    DataRow[] Rows = myTable1.Select("ProjectName = '" + GenData.szName + "'");
                    if (Rows.Length > 0)
                        myRow = Rows[0];
                    else
                    {
                        myRow = myTable1.NewRow();
                        bAppendNew = true;
                    }

                    myRow["ProjectName"] = GenData.szName;
                    myRow["StartApplication"] = GenData.szStartApplication;
                    myRow["MI_EditVisible"] = GenData.bEditMI_Visible;
                    myRow["ProgID_URL"] = GenData.ProgID_URL; ;
                    myRow["MachineName"] = GenData.MachineName;

                    // A new row is added only after all columns are set, so an exception while
                    // filling leaves the table without it.
                    if (bAppendNew)
                        myTable1.Rows.Add(myRow);

                    myTable1.AcceptChanges();

                    // neues Projekt als aktuellen Datensatz in die Standard-Tabelle übergeben
                    DataTable myTable2 = m_Config.Tables["Standard"];
                    DataRow myRow1 = null;
                    if (myTable2.Rows.Count >= 1)
                    {
                        myRow1 = myTable2.Rows[0];
                        myRow1["ActiveProject"] = GenData.szName;
                        myTable2.AcceptChanges();
                    }
                    else
                    {
                        myRow1 = myTable2.NewRow();
                        myRow1["ActiveProject"] = GenData.szName;
                        myTable2.Rows.Add(myRow1);
                        myTable2.AcceptChanges();
                    }

                    return (true);
                }
            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
            }

            return (false);
        }

        /// <summary>
        /// liest Email-Konfiguration aktuelle Daten
        /// </summary>
        public bool ReadEmailData(ref EMAILDATA EmailData)
        {
            try
            {
                // Reads the DataSet already in m_Config without reloading, so it depends on a
                // preceding reload. In Init it follows ReadLineChartConfiguration, which has just
                // reloaded the file.
                if (m_Config != null)
                {
                    DataTable myTable2 = m_Config.Tables["Standard"];
                    DataTable myTable1 = m_Config.Tables["EMail"];

                    DataRow myRow = null;
                    DataRow myRow0 = null;
                    string szProjectName = "Standard";

                    // Standard-Tabelle auslesen
                    if (myTable2.Rows.Count < 1)
                        return (false); // es muß zumindest ein Datensatz existieren

                    // All Standard rows are visited, but only the first is read; the initial value
                    // Standard is replaced by whatever that row's ActiveProject holds.
                    for (int i = 0; i < myTable2.Rows.Count; i++)
                    {
                        myRow0 = myTable2.Rows[i];
                        if (i == 0) // Active Project-Daten nur beim ersten Datensatz auslesen
                            szProjectName = DBUTILS.GetDbValue("", "ActiveProject", myRow0);
                    }

                    // The name is set even when the project has no mail row.
                    EmailData.szName = szProjectName;

                    // Projekt-spezifische Daten-Tabelle auslesen                
                    DataRow[] Rows = myTable1.Select("ProjectName = '" + EmailData.szName + "'");
                    // Without a matching EMail row the method returns false and the other fields
                    // keep their previous values.
                    if (Rows.Length > 0)
                    {
                        myRow = Rows[0];

                        // Each field passes its current value to GetDbValue as the fallback
                        // argument, so the defaults from InitEmailDataStrukturen remain where the
                        // row has no value.
                        EmailData.SMTPServer = DBUTILS.GetDbValue(EmailData.SMTPServer, "SMTPServer", myRow);
                        EmailData.Account = DBUTILS.GetDbValue(EmailData.Account, "Konto", myRow);
                        EmailData.Password = DBUTILS.GetDbValue(EmailData.Password, "Passwort", myRow);
                        EmailData.Port = DBUTILS.GetDbValue(EmailData.Port, "Port", myRow);
                        EmailData.DisplayName = DBUTILS.GetDbValue(EmailData.DisplayName, "AnzeigeName", myRow);
                        EmailData.ReplyAddress = DBUTILS.GetDbValue(EmailData.ReplyAddress, "ReplyAddress", myRow);
                        EmailData.EmailTo = DBUTILS.GetDbValue(EmailData.EmailTo, "EmailTo", myRow);
                        EmailData.EmailToCC = DBUTILS.GetDbValue(EmailData.EmailToCC, "EmailToCC", myRow);
                        EmailData.EmailToBCC = DBUTILS.GetDbValue(EmailData.EmailToBCC, "EmailToBCC", myRow);
                        EmailData.Subject = DBUTILS.GetDbValue(EmailData.Subject, "Subject", myRow);
                        EmailData.Active = DBUTILS.GetDbValue(EmailData.Active, "Active", myRow);
                        EmailData.AlarmIn = DBUTILS.GetDbValue(EmailData.AlarmIn, "AlarmIn", myRow);
                        EmailData.AlarmOut = DBUTILS.GetDbValue(EmailData.AlarmOut, "AlarmOut", myRow);
                        EmailData.Message = DBUTILS.GetDbValue(EmailData.Message, "SendMessage", myRow);
                        EmailData.Attachment = DBUTILS.GetDbValue(EmailData.Attachment, "Attachment", myRow);
                        EmailData.Maxtime = DBUTILS.GetDbValue(EmailData.Maxtime, "MaxTime", myRow);

                        return (true);
                    }
                }
            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
            }

            return (false);
        }

        /// <summary>
        /// hängt E-Mail Parameter in die Konfigurationsdatei an
        /// </summary>
        public bool AddEmailDataToProject(EMAILDATA EmailData)
        {
            try
            {
                if (m_Config != null)
                {
                    // The row is keyed by ActiveProject from the first Standard row, not by the
                    // szName passed in; the method returns false when the Standard table is empty.
                    DataTable myTable2 = m_Config.Tables["Standard"];
                    DataTable myTable1 = m_Config.Tables["EMail"];
                                            
                    bool bAppendNew = false;

                    // Tabelel standard auslesen
                    DataRow myRow = null;
                    DataRow myRow0 = null;
                    string szProjectName = "Standard";

                    if (myTable2.Rows.Count < 1)
                        return (false); // es muß zumindest ein Datensatz existieren

                    for (int i = 0; i < myTable2.Rows.Count; i++)
                    {
                        myRow0 = myTable2.Rows[i];
                        if (i == 0) // Active Project-Daten nur beim ersten Datensatz auslesen
                            szProjectName = DBUTILS.GetDbValue("", "ActiveProject", myRow0);
                    }

                    EmailData.szName = szProjectName;

                    // neuen Datensatz anlegen
                    DataRow[] Rows = myTable1.Select("ProjectName = '" + EmailData.szName + "'");
                    if (Rows.Length > 0)
                        myRow = Rows[0];
                    else
                    {
                        myRow = myTable1.NewRow();
                        bAppendNew = true;
                    }

                    myRow["ProjectName"] = EmailData.szName;
                    myRow["SMTPServer"] = EmailData.SMTPServer;
                    myRow["Konto"] = EmailData.Account;
                    myRow["Passwort"] = EmailData.Password;
                    myRow["Port"] = EmailData.Port;
                    myRow["AnzeigeName"] = EmailData.DisplayName;
                    myRow["ReplyAddress"] = EmailData.ReplyAddress;
                    myRow["EmailTo"] = EmailData.EmailTo;
                    myRow["EmailToCC"] = EmailData.EmailToCC;
                    myRow["EmailToBCC"] = EmailData.EmailToBCC;
                    myRow["Subject"] = EmailData.Subject;
                    myRow["Active"] = EmailData.Active;
                    myRow["AlarmIn"] = EmailData.AlarmIn;
                    myRow["AlarmOut"] = EmailData.AlarmOut;
                    myRow["SendMessage"] = EmailData.Message;
                    myRow["Attachment"] = EmailData.Attachment;
                    myRow["MaxTime"] = EmailData.Maxtime;


                    if (bAppendNew)
                        myTable1.Rows.Add(myRow);

                    myTable1.AcceptChanges();

                    return (true);
                }
            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
            }

            return (false);
        }

        /// <summary>
        /// Fügt die allgemeinen Daten des des LineCharts und die Daten der einzelnen Linien hinzu bzw. aktualisiert diese
        /// </summary>
        public bool AddOrChangeLineChartData(LINECHARTCONFIG LineChartData, SINGLELINECONFIG[] LinesData)
        {
            try
            {
                if (m_Config != null)
                {
                    // Tabelle: LineChart
                    DataTable myTable1 = m_Config.Tables["LineChart"];
                    DataRow myRow = null;
                    bool bAppendNew = false;
                    DataRow[] Rows = myTable1.Select("ProjectName = '" + LineChartData.szName + "'");
                    if (Rows.Length > 0)
                        myRow = Rows[0];
                    else
                    {
                        myRow = myTable1.NewRow();
                        bAppendNew = true;
                    }

                    myRow["ProjectName"] = LineChartData.szName;
                    // Colors go through GetNameFromColor and enums through ToString. This gives
                    // strings that ReadLineChartConfiguration turns back into values with
                    // GetColorFromName and Enum.Parse.
                    myRow["ChartBackColor"] = GetNameFromColor(LineChartData.ChartBackColor);
                    myRow["ChartBorder"] = LineChartData.ChartBorder.ToString();
                    myRow["PlotBackcolor"] = GetNameFromColor(LineChartData.PlotBackcolor);
                    myRow["FontName"] = LineChartData.FontName;
                    myRow["FontSize"] = LineChartData.FontSize;
                    myRow["FontUnit"] = LineChartData.FontUnit.ToString();
                    myRow["GdiCharset"] = LineChartData.GdiCharset;
                    myRow["GdiVerticalFont"] = LineChartData.GdiVerticalFont;
                    myRow["Bold"] = LineChartData.Bold;
                    myRow["Italic"] = LineChartData.Italic;
                    myRow["Strikeout"] = LineChartData.Strikeout;
                    myRow["Underline"] = LineChartData.Underline;
                    myRow["FooterVisible"] = LineChartData.FooterVisible;
                    myRow["FooterPosition"] = LineChartData.FooterPosition.ToString();
                    myRow["HeaderVisible"] = LineChartData.HeaderVisible;
                    myRow["HeaderPosition"] = LineChartData.HeaderPosition.ToString();
                    myRow["LegendVisible"] = LineChartData.LegendVisible;
                    myRow["LegendPosition"] = LineChartData.LegendPosition.ToString();
                    myRow["HoleIfError"] = LineChartData.HoleIfError;

                    if (bAppendNew)
                        myTable1.Rows.Add(myRow);

                    myTable1.AcceptChanges();

                    // Tabelle SingleLine
                    myTable1 = m_Config.Tables["SingleLine"];
                    // Writes one SingleLine row per array index, keyed by project name and by a
                    // LineNo equal to the index, so with 32 entries LineNo runs from 0 to 31.
                    // Stored rows with a LineNo beyond the array length are not touched.
                    for (int i = 0; i < LinesData.Length; i++)
                    {
                        bAppendNew = false;
                        // The filter combines name and line number, and only the first row it
                        // finds is updated.
                        Rows = myTable1.Select("ProjectName = '" + LinesData[i].szName + "' AND LineNo = " + i.ToString());
                        if (Rows.Length > 0)
                            myRow = Rows[0];
                        else
                        {
                            bAppendNew = true;
                            myRow = myTable1.NewRow();
                        }

                        myRow["ProjectName"] = LinesData[i].szName;
                        myRow["LineNo"] = i;
                        myRow["LineColor"] = GetNameFromColor(LinesData[i].LineColor);
                        myRow["LinePattern"] = LinesData[i].LinePattern.ToString();
                        myRow["LineThickness"] = LinesData[i].LineThickness;
                        myRow["SymbolColor"] = GetNameFromColor(LinesData[i].SymbolColor);
                        myRow["SymbolShape"] = LinesData[i].SymbolShape.ToString();
                        myRow["SymbolSize"] = LinesData[i].SymbolSize;
                        myRow["SymbolOutline"] = LinesData[i].SymbolOutline;
                        myRow["Linetype"] = LinesData[i].Linetype;                        
                        myRow["Filltype"] = LinesData[i].Filltype;
                        myRow["ColorArea"] = GetNameFromColor(LinesData[i].ColorArea);
                        myRow["ColorPattern"] = GetNameFromColor(LinesData[i].Colorpattern);
                        myRow["Patterntype"] = LinesData[i].Patternstyle;
                        myRow["Fitstyle"] = LinesData[i].FitStyle;
                        myRow["LoLoAlarmZoneVisible"] = LinesData[i].LoLoAlarmZoneVisible;
                        myRow["LoLoAlarmZoneColor"] = GetNameFromColor(LinesData[i].LoLoAlarmZoneColor);
                        myRow["LoLoAlarmZoneShape"] = LinesData[i].LoLoAlarmZoneShape.ToString();
                        myRow["LoAlarmZoneVisible"] = LinesData[i].LoAlarmZoneVisible;
                        myRow["LoAlarmZoneColor"] = GetNameFromColor(LinesData[i].LoAlarmZoneColor);
                        myRow["LoAlarmZoneShape"] = LinesData[i].LoAlarmZoneShape.ToString();
                        myRow["HiAlarmZoneVisible"] = LinesData[i].HiAlarmZoneVisible;
                        myRow["HiAlarmZoneColor"] = GetNameFromColor(LinesData[i].HiAlarmZoneColor);
                        myRow["HiAlarmZoneShape"] = LinesData[i].HiAlarmZoneShape.ToString();
                        myRow["HiHiAlarmZoneVisible"] = LinesData[i].HiHiAlarmZoneVisible;
                        myRow["HiHiAlarmZoneColor"] = GetNameFromColor(LinesData[i].HiHiAlarmZoneColor);
                        myRow["HiHiAlarmZoneShape"] = LinesData[i].HiHiAlarmZoneShape.ToString();

                        if (bAppendNew)
                            myTable1.Rows.Add(myRow);

                        myTable1.AcceptChanges();
                    }


                    // neues Projekt als aktuellen Datensatz in die Standard-Tabelle übergeben
                    DataTable myTable2 = m_Config.Tables["Standard"];
                    DataRow myRow1 = null;
                    if (myTable2.Rows.Count >= 1)
                    {
                        myRow1 = myTable2.Rows[0];
                        myRow1["ActiveProject"] = LineChartData.szName;
                        myTable2.AcceptChanges();
                    }
                    else
                    {
                        myRow1 = myTable2.NewRow();
                        myRow1["ActiveProject"] = LineChartData.szName;
                        myTable2.Rows.Add(myRow1);
                        myTable2.AcceptChanges();
                    }

                    return (true);
                }

            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
            }

            return (false);
        }

        /// <summary>
        /// Fügt die allgemeinen Daten des des BarCharts hinzu bzw. aktualisiert diese
        /// </summary>
        public bool AddOrChangeBarChartData(BARCHARTCONFIG ChartData)
        {
            try
            {
                if (m_Config != null)
                {
                    // Tabelle: BarChart
                    DataTable myTable1 = m_Config.Tables["BarChart"];
                    DataRow myRow = null;
                    bool bAppendNew = false;
                    DataRow[] Rows = myTable1.Select("ProjectName = '" + ChartData.szName + "'");
                    if (Rows.Length > 0)
                        myRow = Rows[0];
                    else
                    {
                        myRow = myTable1.NewRow();
                        bAppendNew = true;
                    }

                    myRow["ProjectName"] = ChartData.szName;
                    myRow["ChartBackColor"] = GetNameFromColor(ChartData.ChartBackColor);
                    myRow["ChartBorder"] = ChartData.ChartBorder.ToString();
                    myRow["FontName"] = ChartData.FontName;
                    myRow["FontSize"] = ChartData.FontSize;
                    myRow["FontUnit"] = ChartData.FontUnit.ToString();
                    myRow["GdiCharset"] = ChartData.GdiCharset;
                    myRow["GdiVerticalFont"] = ChartData.GdiVerticalFont;
                    myRow["Bold"] = ChartData.Bold;
                    myRow["Italic"] = ChartData.Italic;
                    myRow["Strikeout"] = ChartData.Strikeout;
                    myRow["Underline"] = ChartData.Underline;
                    myRow["FooterVisible"] = ChartData.FooterVisible;
                    myRow["FooterPosition"] = ChartData.FooterPosition.ToString();
                    myRow["HeaderVisible"] = ChartData.HeaderVisible;
                    myRow["HeaderPosition"] = ChartData.HeaderPosition.ToString();
                    myRow["LegendVisible"] = ChartData.LegendVisible;
                    myRow["LegendPosition"] = ChartData.LegendPosition.ToString();
                    // The bar colors for each alarm state are stored like the other colors, either
                    // as names or as HEX strings.
                    myRow["LoLoAlarmColor"] = GetNameFromColor(ChartData.LoLoAlarmColor);
                    myRow["StandardColor"] = GetNameFromColor(ChartData.StandardColor);
                    myRow["ErrorColor"] = GetNameFromColor(ChartData.ErrorColor);
                    myRow["LoAlarmColor"] = GetNameFromColor(ChartData.LoAlarmColor);
                    myRow["HiAlarmColor"] = GetNameFromColor(ChartData.HiAlarmColor);
                    myRow["HiHiAlarmColor"] = GetNameFromColor(ChartData.HiHiAlarmColor);

                    if (bAppendNew)
                        myTable1.Rows.Add(myRow);

                    myTable1.AcceptChanges();

                    // neues Projekt als aktuellen Datensatz in die Standard-Tabelle übergeben
                    DataTable myTable2 = m_Config.Tables["Standard"];
                    DataRow myRow1 = null;
                    if (myTable2.Rows.Count >= 1)
                    {
                        myRow1 = myTable2.Rows[0];
                        myRow1["ActiveProject"] = ChartData.szName;
                        myTable2.AcceptChanges();
                    }
                    else
                    {
                        myRow1 = myTable2.NewRow();
                        myRow1["ActiveProject"] = ChartData.szName;
                        myTable2.Rows.Add(myRow1);
                        myTable2.AcceptChanges();
                    }

                    return (true);
                }

            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
            }

            return (false);
        }

        /// <summary>
        /// Aktualisierung/Speichern der Konfigurationsdaten in die Datei  ;Ende + Datei einlesen
        /// </summary>
        public bool Update()
        {
            try
            {
                // Needs both a loaded DataSet and a file name; otherwise it returns false without
                // a message. After writing, the DataSet is disposed and both fields are cleared,
                // so further edits need an Open first.
                if (m_Config != null && m_FileName != null)
                {
                    m_Config.AcceptChanges();
                    // IgnoreSchema writes only the data, the same form that Create and the
                    // deduplicating reads write.
                    m_Config.WriteXml(m_FileName, XmlWriteMode.IgnoreSchema);
                    m_Config.Dispose();

                    m_Config = null;
                    m_FileName = null;

                    return (true);
                }
            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
            }

            return (false);
        }

        /// <summary>
        /// liest aus der angegebenen Konfigurationsdatei die angelegten Projektdaten
        /// </summary>
        public bool ReadConfigFile(string szFileName, ref CONFIG[] cnfData, ref string szActiveName)
        {
            // Set when surplus Standard rows are removed, which makes the method rewrite the file
            // at the end.
            bool bAppendNew = false;
            try
            {
                // Loads the named file directly. m_FileName is not changed, and the loaded DataSet
                // stays in m_Config.
                m_Config = new XMLSchemaConfig();
                m_Config.ReadXml(szFileName, XmlReadMode.Auto);

                // Tabelle zum Auslesen des aktuellen Datensatzes 
                DataTable myTable2 = m_Config.Tables["Standard"];

                // Tabelle der Projektdaten 
                DataTable myTable1 = m_Config.Tables["Project"];

                DataRow myRow = null;

                if (myTable2.Rows.Count < 1)
                    return (false); // es muß zumindest ein Datensatz existieren

                // Keeps the first Standard row, whose ActiveProject becomes szActiveName, and
                // deletes all the others.
                for (int i = 0; i < myTable2.Rows.Count; i++)
                {
                    myRow = myTable2.Rows[i];
                    if (i == 0) // Active Project-Daten nur beim ersten Datensatz auslesen
                        szActiveName = DBUTILS.GetDbValue("", "ActiveProject", myRow);
                    else
                    {
                        bAppendNew = true; // der Datensatz ist zu viel vorhanden > aktualisieren
                        myTable2.Rows[i].Delete();
                    }
                }

                // cnfData allozieren fals kein Projekt bei false zurück
                if (myTable1.Rows.Count > 0)
                    cnfData = new CONFIG[myTable1.Rows.Count];

                // Projekt-spezifische Daten-Tabelle auslesen                
                for (int i = 0; i < myTable1.Rows.Count && myTable1.Rows.Count > 0; i++)
                {
                    myRow = myTable1.Rows[i];

                    // Element i mirrors Project row i, in table order.
                    cnfData[i].szName = DBUTILS.GetDbValue("", "ProjectName", myRow);
                    cnfData[i].szAuthor = DBUTILS.GetDbValue("", "Author", myRow);
                    cnfData[i].szBaseDir = DBUTILS.GetDbValue("", "ProjectDir", myRow); ;
                    // Directory columns fall back to fixed names when empty. These fallbacks
                    // (Data, His, Alr and so on) differ in case from the DATA, HIS, ALR defaults
                    // of InitConfigStrukturen.
                    cnfData[i].szDataDir = DBUTILS.GetDbValue("Data", "DataDir", myRow);
                    cnfData[i].szHisDir = DBUTILS.GetDbValue("His", "HistoryDir", myRow);
                    cnfData[i].szAlrDir = DBUTILS.GetDbValue("Alr", "AlarmDir", myRow);
                    cnfData[i].szBatchDir = DBUTILS.GetDbValue("Batch", "BatchDir", myRow);
                    cnfData[i].szRepDir = DBUTILS.GetDbValue("Rep", "ReportDir", myRow);
                    cnfData[i].szPicDir = DBUTILS.GetDbValue("Pic", "GraphicDir", myRow);

                    cnfData[i].dtUpdate = DBUTILS.GetDbValue(DateTime.MinValue, "LastUpdate", myRow);
                    cnfData[i].OPCServerType = DBUTILS.GetDbValue("", "Servertype", myRow);
                    cnfData[i].DefaultLocale = DBUTILS.GetDbValue("", "DefaultLocale", myRow);
                    cnfData[i].Locale2 = DBUTILS.GetDbValue("", "Locale2", myRow);
                    cnfData[i].Locale3 = DBUTILS.GetDbValue("", "Locale3", myRow);
                    cnfData[i].Locale4 = DBUTILS.GetDbValue("", "Locale4", myRow);
                    cnfData[i].Separator = DBUTILS.GetDbValue("/", "HierachieSeparator", myRow);
                    // The fallbacks here differ from the first-run defaults in
                    // InitConfigStrukturen, for example DebugOutputMode 13 against 9 and
                    // SleepAfterRead -1 against 0; they apply only where the column has no value.
                    cnfData[i].DebugOutputMode = DBUTILS.GetDbValue(13, "DebugMode", myRow);
                    cnfData[i].DebugFileName = DBUTILS.GetDbValue("", "DebugFileName", myRow);
                    cnfData[i].AppendToDebugFile = DBUTILS.GetDbValue(false, "AppendToDebugFile", myRow);
                    cnfData[i].dtUpdate = DBUTILS.GetDbValue(DateTime.MinValue, "LastUpdate", myRow);
                    cnfData[i].Testmode = DBUTILS.GetDbValue((byte)0, "Testmode", myRow);
                    cnfData[i].DbFormat = DBUTILS.GetDbValue(0, "DBFormat", myRow);
                    cnfData[i].ReadOptimationModbus = DBUTILS.GetDbValue(false, "OptReadModbus", myRow);
                    cnfData[i].HisMode = DBUTILS.GetDbValue((uint)0, "HisMode", myRow);
                    cnfData[i].TestModeDelay = DBUTILS.GetDbValue(0, "TestmodeItemDelay", myRow);
                    cnfData[i].SleepAfterRead = DBUTILS.GetDbValue(-1, "SleepAfterRead", myRow);
                    cnfData[i].SqlServer = DBUTILS.GetDbValue(".\\SQLEXPRESS", "SQLServer", myRow);
                    cnfData[i].SqlSecurity = DBUTILS.GetDbValue("Integrated Security=True", "SQLSecurity", myRow);
                    cnfData[i].SqlUserInstance = DBUTILS.GetDbValue("User Instance=True", "SQLUserInstance", myRow);
                    cnfData[i].SqlTimeout = DBUTILS.GetDbValue("Connect Timeout=30", "SQLTimeout", myRow);
                    cnfData[i].StartupApplication = DBUTILS.GetDbValue("", "StartApplication", myRow);
                    //User - Parameter
                    cnfData[i].SendVal = UserAccountClass.GetUserRightFromMd5String(DBUTILS.GetDbValue("", "SendVal", myRow), UserRights.None);
                    cnfData[i].AlarmAck = UserAccountClass.GetUserRightFromMd5String(DBUTILS.GetDbValue("", "AlarmAck", myRow), UserRights.None);
                    cnfData[i].Config = UserAccountClass.GetUserRightFromMd5String(DBUTILS.GetDbValue("", "Config", myRow), UserRights.None);
                    cnfData[i].Exit = UserAccountClass.GetUserRightFromMd5String(DBUTILS.GetDbValue("", "Exit", myRow), UserRights.None);
                    cnfData[i].User1 = DBUTILS.GetDbValue("", "User1", myRow);
                    cnfData[i].PW_User1 = DBUTILS.GetDbValue("", "PW_User1", myRow);
                    // The stored password hash is copied into PW_UserNx so that the save methods
                    // can tell an unchanged password from a new one.
                    cnfData[i].PW_User1x = cnfData[i].PW_User1;
                    cnfData[i].User2 = DBUTILS.GetDbValue("", "User2", myRow);
                    cnfData[i].PW_User2 = DBUTILS.GetDbValue("", "PW_User2", myRow);
                    cnfData[i].PW_User2x = cnfData[i].PW_User2;
                    cnfData[i].User3 = DBUTILS.GetDbValue("", "User3", myRow);
                    cnfData[i].PW_User3 = DBUTILS.GetDbValue("", "PW_User3", myRow);
                    cnfData[i].PW_User3x = cnfData[i].PW_User3;

                    cnfData[i].DeviceRetryTime = DBUTILS.GetDbValue(120, "DeviceRetryTime", myRow);
                    cnfData[i].DisableHighResClock = DBUTILS.GetDbValue(false, "DisableHighResClock", myRow);
                    cnfData[i].MenuVisible = DBUTILS.GetDbValue(true, "MenuVisible", myRow);
                    cnfData[i].ToolStripVisible = DBUTILS.GetDbValue(true, "ToolStripVisible", myRow);
                }

                // The file is rewritten only when surplus Standard rows were removed.
                if (bAppendNew)
                {
                    m_Config.AcceptChanges();
                    m_Config.WriteXml(szFileName, XmlWriteMode.IgnoreSchema);
                }

            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// liest aus der Konfigurationsdatei die Daten des aktiven Projekts aus
        /// </summary>
        public bool GetActiveProject(ref CONFIG cnfData)
        {
            bool bAppendNew = false;
            string szActName = null;
            try
            {
                // Tabelle offnen neu (m_Config nic systax korrekt)
                m_Config = new XMLSchemaConfig();
                // Reloads from m_FileName, so a file must have been opened or created and not yet
                // passed through Update.
                m_Config.ReadXml(m_FileName, XmlReadMode.Auto);

                // Tabelle zum Auslesen des aktuellen Datensatzes 
                DataTable myTable2 = m_Config.Tables["Standard"];

                // Tabelle der Projektdaten 
                DataTable myTable1 = m_Config.Tables["Project"];

                DataRow myRow = null;

                if (myTable2.Rows.Count < 1)
                    return (false); // es muß zumindest ein Datensatz existieren

                for (int i = 0; i < myTable2.Rows.Count; i++)
                {
                    myRow = myTable2.Rows[i];
                    if (i == 0) // Active Project-Daten nur beim ersten Datensatz auslesen
                        szActName = DBUTILS.GetDbValue("", "ActiveProject", myRow);
                    else
                    {
                        bAppendNew = true; // der Datensatz ist zu viel vorhanden > aktualisieren
                        myTable2.Rows[i].Delete();
                    }
                }

                // Looks for the Project row whose name equals the active name; the first match
                // fills cnfData and ends the method.
                for (int i = 0; i < myTable1.Rows.Count && myTable1.Rows.Count > 0; i++) // Projekt-spezifische Daten-Tabelle auslesen                
                {
                    myRow = myTable1.Rows[i];

                    if (szActName.CompareTo(DBUTILS.GetDbValue("", "ProjectName", myRow)) == 0)
                    {
                        string szDir;
                        // ProjectDir is resolved against the szBaseDir already in cnfData, which
                        // Init presets to the startup path. Example with szBaseDir C:\App\bin:
                        // .\Projects/A gives C:\App\bin\Projects\A, ..\Data gives C:\App\Data, and
                        // D:\Plant replaces the base entirely. A bare .\ or ..\ leaves szBaseDir
                        // unchanged.
                        szDir = "";     // Auslesen des Basisverzeichnises
                        cnfData.szName = DBUTILS.GetDbValue("", "ProjectName", myRow);
                        cnfData.szAuthor = DBUTILS.GetDbValue("", "Author", myRow);
                        szDir = DBUTILS.GetDbValue("", "ProjectDir", myRow);
                        szDir = szDir.Trim();
                        if (szDir.StartsWith(@".\", StringComparison.Ordinal)) // Verzeichnis unterhalb eines startup Ordners -> Startup/Verzeichnis
                        {
                            // Verzeichnis in eine Gültige Struktur wandeln
                            szDir = szDir.Substring(2);
                            if (szDir.Length > 0)
                            {
                                szDir = szDir.Replace("/", @"\");
                                cnfData.szBaseDir = cnfData.szBaseDir + @"\" + szDir;
                            }
                        }
                        else if (szDir.StartsWith(@"..\", StringComparison.Ordinal)) // Verzeichnis oberhalb eines startup Ordners -> Startup/../Verzeichnis
                        {
                            // Verzeichnis in eine Gültige Struktur wandeln
                            szDir = szDir.Substring(3);
                            if (szDir.Length > 0)
                            {
                                szDir = szDir.Replace("/", @"\");
                                // Elternordner direkt bilden, denn ein "..\" im Pfad lesen GetHisPath u. a. als relative Angabe
                                string szParent = cnfData.szBaseDir.TrimEnd('\\');
                                // The parent is cut at the last backslash after trailing
                                // backslashes are trimmed, so C:\App\bin\ gives C:\App. Without
                                // any backslash the whole base is kept as the parent, so App
                                // combined with ..\Data gives App\Data.
                                int nParent = szParent.LastIndexOf(@"\");
                                cnfData.szBaseDir = (nParent >= 0 ? szParent.Substring(0, nParent) : szParent) + @"\" + szDir;
                            }
                        }
                        else
                        {
                            cnfData.szBaseDir = szDir;
                        }

                        cnfData.szDataDir = DBUTILS.GetDbValue("Data", "DataDir", myRow);
                        cnfData.szHisDir = DBUTILS.GetDbValue("His", "HistoryDir", myRow);
                        cnfData.szAlrDir = DBUTILS.GetDbValue("Alr", "AlarmDir", myRow);
                        cnfData.szBatchDir = DBUTILS.GetDbValue("Batch", "BatchDir", myRow);
                        cnfData.szRepDir = DBUTILS.GetDbValue("Rep", "ReportDir", myRow);
                        cnfData.szPicDir = DBUTILS.GetDbValue("Pic", "GraphicDir", myRow);

                        cnfData.dtUpdate = DBUTILS.GetDbValue(DateTime.MinValue, "LastUpdate", myRow);
                        cnfData.OPCServerType = DBUTILS.GetDbValue("", "Servertype", myRow);
                        cnfData.DefaultLocale = DBUTILS.GetDbValue("", "DefaultLocale", myRow);
                        cnfData.Locale2 = DBUTILS.GetDbValue("", "Locale2", myRow);
                        cnfData.Locale3 = DBUTILS.GetDbValue("", "Locale3", myRow);
                        cnfData.Locale4 = DBUTILS.GetDbValue("", "Locale4", myRow);
                        cnfData.Separator = DBUTILS.GetDbValue("/", "HierachieSeparator", myRow);
                        cnfData.DebugOutputMode = DBUTILS.GetDbValue(13, "DebugMode", myRow);
                        cnfData.DebugFileName = DBUTILS.GetDbValue("", "DebugFileName", myRow);
                        cnfData.AppendToDebugFile = DBUTILS.GetDbValue(false, "AppendToDebugFile", myRow);

                        cnfData.dtUpdate = DBUTILS.GetDbValue(DateTime.MinValue, "LastUpdate", myRow);
                        cnfData.Testmode = DBUTILS.GetDbValue((byte)0, "Testmode", myRow);
                        cnfData.DbFormat = DBUTILS.GetDbValue(0, "DBFormat", myRow);
                        cnfData.ReadOptimationModbus = DBUTILS.GetDbValue(false, "OptReadModbus", myRow);
                        cnfData.HisMode = DBUTILS.GetDbValue((uint)0, "HisMode", myRow);
                        cnfData.TestModeDelay = DBUTILS.GetDbValue(0, "TestmodeItemDelay", myRow);
                        cnfData.SleepAfterRead = DBUTILS.GetDbValue(-1, "SleepAfterRead", myRow);
                        cnfData.SqlServer = DBUTILS.GetDbValue(".\\SQLEXPRESS", "SQLServer", myRow);
                        cnfData.SqlSecurity = DBUTILS.GetDbValue("Integrated Security=True", "SQLSecurity", myRow);
                        cnfData.SqlUserInstance = DBUTILS.GetDbValue("User Instance=True", "SQLUserInstance", myRow);
                        cnfData.SqlTimeout = DBUTILS.GetDbValue("Connect Timeout=30", "SQLTimeout", myRow);
                        cnfData.StartupApplication = DBUTILS.GetDbValue("", "StartApplication", myRow);
                        //User - Parameter
                        cnfData.SendVal = UserAccountClass.GetUserRightFromMd5String(DBUTILS.GetDbValue("", "SendVal", myRow), UserRights.None);
                        cnfData.AlarmAck = UserAccountClass.GetUserRightFromMd5String(DBUTILS.GetDbValue("", "AlarmAck", myRow), UserRights.None);
                        cnfData.Config = UserAccountClass.GetUserRightFromMd5String(DBUTILS.GetDbValue("", "Config", myRow), UserRights.None);
                        cnfData.Exit = UserAccountClass.GetUserRightFromMd5String(DBUTILS.GetDbValue("", "Exit", myRow), UserRights.None);
                        cnfData.User1 = DBUTILS.GetDbValue("", "User1", myRow);
                        cnfData.PW_User1 = DBUTILS.GetDbValue("", "PW_User1", myRow);
                        cnfData.PW_User1x = cnfData.PW_User1;
                        cnfData.User2 = DBUTILS.GetDbValue("", "User2", myRow);
                        cnfData.PW_User2 = DBUTILS.GetDbValue("", "PW_User2", myRow);
                        cnfData.PW_User2x = cnfData.PW_User2;
                        cnfData.User3 = DBUTILS.GetDbValue("", "User3", myRow);
                        cnfData.PW_User3 = DBUTILS.GetDbValue("", "PW_User3", myRow);
                        cnfData.PW_User3x = cnfData.PW_User3;

                        cnfData.DeviceRetryTime = DBUTILS.GetDbValue(120, "DeviceRetryTime", myRow);
                        cnfData.DisableHighResClock = DBUTILS.GetDbValue(false, "DisableHighResClock", myRow);
                        cnfData.MenuVisible = DBUTILS.GetDbValue(true, "MenuVisible", myRow);
                        cnfData.ToolStripVisible = DBUTILS.GetDbValue(true, "ToolStripVisible", myRow);

                        // The removal of surplus Standard rows is written out before returning.
                        if (bAppendNew)
                        {
                            m_Config.AcceptChanges();
                            m_Config.WriteXml(m_FileName, XmlWriteMode.IgnoreSchema);
                        }

                        return (true);
                    }
                }

                // With no matching project the cleanup is still saved, and the method returns
                // false.
                if (bAppendNew)
                {
                    m_Config.AcceptChanges();
                    m_Config.WriteXml(m_FileName, XmlWriteMode.IgnoreSchema);
                }

            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
                return (false);
            }

            return (false);
        }

        /// <summary>
        /// gibt die (angelegten) Projektdaten zurück
        /// </summary>
        public DataTable GetActiveProject()
        {
            // Reloads the file and returns the whole Project table, exactly as GetProjects does;
            // the result is null when the table has no rows or loading fails.
            try
            {
                m_Config = new XMLSchemaConfig();
                m_Config.ReadXml(m_FileName, XmlReadMode.Auto);

                DataTable myTable1 = m_Config.Tables["Project"];
                if (myTable1.Rows.Count < 1)
                    return (null); // es muß zumindest ein Datensatz existieren

                return (myTable1); // Konfigurationdaten aller Projekte
            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
            }

            return (null);
        }

        /// <summary>
        /// gibt die (angelegten) Projektdaten zurück
        /// </summary>
        public DataTable GetProjects()
        {
            try
            {
                // The returned table belongs to the DataSet now in m_Config, so edits to it reach
                // the file only through an Update on that same instance.
                m_Config = new XMLSchemaConfig();
                m_Config.ReadXml(m_FileName, XmlReadMode.Auto);

                DataTable myTable1 = m_Config.Tables["Project"];
                if (myTable1.Rows.Count < 1)
                    return (null); // es muß zumindest ein Datensatz existieren

                return (myTable1); // Konfigurationdaten aller Projekte
            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
            }

            return (null);
        }

        /// <summary>
        /// Merkt sich das gerade ausgewählte Projekt in der Standard-Tabelle um es als 
        /// aktuelles Projekt zu haben
        /// </summary>
        public bool SetProjectAsActive(string szName)
        {
            // Reloads from m_FileName before any check, which discards in-memory changes that have
            // not been saved.
            m_Config = new XMLSchemaConfig();
            m_Config.ReadXml(m_FileName, XmlReadMode.Auto);

            // Tabelle der Projektdaten 
            DataTable myTable1 = m_Config.Tables["Project"];
            DataTable myTable2 = m_Config.Tables["Standard"];

            try
            {
                if (szName == null)
                    return (false);
                // Both tables need at least one row: the project must exist, and the Standard row
                // is updated here rather than created.
                if (myTable1.Rows.Count < 1 || myTable2.Rows.Count < 1)
                    return (false); // es muß zumindest ein Datensatz existieren in beiden Tabellen existieren

                DataRow myRow = null;

                // soll-Wert in der Project-Tabelle holen und gegen vorhandene Datensätze in der Projekt-Tabelle abgleichen
                for (int j = 0; j < myTable1.Rows.Count; j++)
                {
                    // diesen Datensatz der Projekt-Tabelle
                    myRow = myTable1.Rows[j];

                    // The name must match an existing project; only then is the first Standard row
                    // set.
                    if (szName.CompareTo(myRow["ProjectName"]) == 0)
                    {
                        // Tabelle
                        myRow = myTable2.Rows[0];
                        myRow["ActiveProject"] = szName;

                        // The change stays in memory; the caller has to call Update to save it.
                        myTable2.AcceptChanges();

                        return (true); // kompletter Erfolg
                    }
                }
            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
            }

            return (false); // Fehler beim Zugriff
        }

        /// <summary>
        /// liest aus der Konfigurationsdatei die allgemeinen Konfigurationsdaten heraus (keine Projektspezifischen Daten)
        /// Parameter wird im Fehlerfall unverändert gelassen.
        /// </summary>
        public bool ReadConfiguration(ref CONFIGSERVER cnfData)
        {
            try
            {
                // Reloading replaces m_Config, so edits made through the Add and Change methods
                // are lost unless Update ran first.
                m_Config = new XMLSchemaConfig();
                m_Config.ReadXml(m_FileName, XmlReadMode.Auto);

                // Tabelle der Konfigurationsdaten
                DataTable myTable1 = m_Config.Tables["Configuration"];

                DataRow myRow = null;

                // The caller's struct is replaced by a new one only when a row exists. An empty
                // table returns false and leaves it as it was.
                if (myTable1.Rows.Count > 0)
                {
                    cnfData = new CONFIGSERVER();

                    // Only the first Configuration row is read.
                    myRow = myTable1.Rows[0];

                    cnfData.OPCServerType = DBUTILS.GetDbValue("", "Servertype", myRow);
                    cnfData.DefaultLocale = DBUTILS.GetDbValue("", "DefaultLocale", myRow);
                    cnfData.Locale2 = DBUTILS.GetDbValue("", "Locale2", myRow);
                    cnfData.Locale3 = DBUTILS.GetDbValue("", "Locale3", myRow);
                    cnfData.Locale4 = DBUTILS.GetDbValue("", "Locale4", myRow);
                    cnfData.Separator = DBUTILS.GetDbValue("/", "HierachieSeparator", myRow);

                    cnfData.DebugOutputMode = DBUTILS.GetDbValue(13, "DebugMode", myRow);
                    cnfData.DebugFileName = DBUTILS.GetDbValue("", "DebugFileName", myRow);
                    cnfData.AppendToDebugFile = DBUTILS.GetDbValue(false, "AppendToDebugFile", myRow);
                    cnfData.dtUpdate = DBUTILS.GetDbValue(DateTime.MinValue, "LastUpdate", myRow);
                    cnfData.Testmode = DBUTILS.GetDbValue((byte)0, "Testmode", myRow);
                    cnfData.DbFormat = DBUTILS.GetDbValue(0, "DBFormat", myRow);
                    cnfData.ReadOptimationModbus = DBUTILS.GetDbValue(false, "OptReadModbus", myRow);
                    cnfData.HisMode = DBUTILS.GetDbValue((uint)0, "HisMode", myRow);
                    cnfData.TestModeDelay = DBUTILS.GetDbValue(0, "TestmodeItemDelay", myRow);
                    cnfData.SleepAfterRead = DBUTILS.GetDbValue(-1, "SleepAfterRead", myRow);
                    cnfData.SqlServer = DBUTILS.GetDbValue(".\\SQLEXPRESS", "SQLServer", myRow);
                    cnfData.SqlSecurity = DBUTILS.GetDbValue("Integrated Security=True", "SQLSecurity", myRow);
                    cnfData.SqlUserInstance = DBUTILS.GetDbValue("User Instance=True", "SQLUserInstance", myRow);
                    cnfData.SqlTimeout = DBUTILS.GetDbValue("Connect Timeout=30", "SQLTimeout", myRow);
                    cnfData.StartupApplication = DBUTILS.GetDbValue("", "StartApplication", myRow);
                    //User - Parameter
                    cnfData.SendVal = UserAccountClass.GetUserRightFromMd5String(DBUTILS.GetDbValue("", "SendVal", myRow), UserRights.None);
                    cnfData.AlarmAck = UserAccountClass.GetUserRightFromMd5String(DBUTILS.GetDbValue("", "AlarmAck", myRow), UserRights.None);
                    cnfData.Config = UserAccountClass.GetUserRightFromMd5String(DBUTILS.GetDbValue("", "Config", myRow), UserRights.None);
                    cnfData.Exit = UserAccountClass.GetUserRightFromMd5String(DBUTILS.GetDbValue("", "Exit", myRow), UserRights.None);
                    cnfData.User1 = DBUTILS.GetDbValue("", "User1", myRow);
                    cnfData.PW_User1 = DBUTILS.GetDbValue("", "PW_User1", myRow);
                    cnfData.PW_User1x = cnfData.PW_User1;
                    cnfData.User2 = DBUTILS.GetDbValue("", "User2", myRow);
                    cnfData.PW_User2 = DBUTILS.GetDbValue("", "PW_User2", myRow);
                    cnfData.PW_User2x = cnfData.PW_User2;
                    cnfData.User3 = DBUTILS.GetDbValue("", "User3", myRow);
                    cnfData.PW_User3 = DBUTILS.GetDbValue("", "PW_User3", myRow);
                    cnfData.PW_User3x = cnfData.PW_User3;

                    cnfData.DeviceRetryTime = DBUTILS.GetDbValue(120, "DeviceRetryTime", myRow);
                    cnfData.DisableHighResClock = DBUTILS.GetDbValue(false, "DisableHighResClock", myRow);
                    cnfData.MenuVisible = DBUTILS.GetDbValue(true, "MenuVisible", myRow);
                    cnfData.ToolStripVisible = DBUTILS.GetDbValue(true, "ToolStripVisible", myRow);
                }
                else
                {
                    return (false); // es muß zumindest ein Datensatz existieren
                }
            }
            catch (Exception e)
            {
                // ermöglicht das Öffnen bei MSIOPCVIEWER (neue anlage mit nur dieser Konfiguration...
                MESSAGE.Exception(e.Message);
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// liest aus der Konfigurationsdatei die allgemeinen  Konfigurationsdaten für LineChart aus
        /// </summary>
        public bool ReadLineChartConfiguration(ref LINECHARTCONFIG LineChartData, ref SINGLELINECONFIG[] SingleLines)
        {
            bool bAppendNew = false;
            string szActName = null;
            try
            {
                m_Config = new XMLSchemaConfig();
                m_Config.ReadXml(m_FileName, XmlReadMode.Auto);

                // Tabelle zum Auslesen des aktuellen Datensatzes 
                DataTable myTable2 = m_Config.Tables["Standard"];
                // Tabelle der Projektdaten 
                DataTable myTable1 = m_Config.Tables["LineChart"];

                DataRow myRow = null;

                if (myTable2.Rows.Count < 1)
                    return (false); // es muß zumindest ein Datensatz existieren

                for (int i = 0; i < myTable2.Rows.Count; i++)
                {
                    myRow = myTable2.Rows[i];
                    if (i == 0) // Active Project-Daten nur beim ersten Datensatz auslesen
                        szActName = (string)myRow["ActiveProject"];
                    else
                    {
                        bAppendNew = true; // der Datensatz ist zu viel vorhanden > aktualisieren
                        myTable2.Rows[i].Delete();
                    }
                }

                // Reads the chart-wide row of the active project. Every column except HoleIfError
                // is read with a direct cast or Enum.Parse, so an empty or unknown value throws
                // and the method returns false. HoleIfError falls back to true.
                for (int i = 0; i < myTable1.Rows.Count && myTable1.Rows.Count > 0; i++) // Projekt-spezifische Daten-Tabelle auslesen                
                {
                    myRow = myTable1.Rows[i];

                    if (szActName.CompareTo((string)myRow["ProjectName"]) == 0)
                    {
                        LineChartData.szName = (string)myRow["ProjectName"];
                        LineChartData.ChartBackColor = GetColorFromName((string)myRow["ChartBackColor"]);
                        LineChartData.ChartBorder = (System.Windows.Forms.BorderStyle)Enum.Parse(typeof(System.Windows.Forms.BorderStyle), (string)myRow["ChartBorder"]);
                        LineChartData.PlotBackcolor = GetColorFromName((string)myRow["PlotBackcolor"]);
                        LineChartData.FontName = (string)myRow["FontName"];
                        LineChartData.FontSize = (float)myRow["FontSize"];
                        LineChartData.FontUnit = (GraphicsUnit)Enum.Parse(typeof(GraphicsUnit), (string)myRow["FontUnit"]);
                        LineChartData.GdiCharset = System.Convert.ToByte(myRow["GdiCharset"]);
                        LineChartData.GdiVerticalFont = (bool)myRow["GdiVerticalFont"];
                        LineChartData.Bold = (bool)myRow["Bold"];
                        LineChartData.Italic = (bool)myRow["Italic"];
                        LineChartData.Strikeout = (bool)myRow["Strikeout"];
                        LineChartData.Underline = (bool)myRow["Underline"];
                        LineChartData.FooterVisible = (bool)myRow["FooterVisible"];
                        LineChartData.FooterPosition = ((C1.Win.C1Chart.CompassEnum)Enum.Parse(typeof(C1.Win.C1Chart.CompassEnum), (string)myRow["FooterPosition"]));
                        LineChartData.HeaderVisible = (bool)myRow["HeaderVisible"];
                        LineChartData.HeaderPosition = ((C1.Win.C1Chart.CompassEnum)Enum.Parse(typeof(C1.Win.C1Chart.CompassEnum), (string)myRow["HeaderPosition"]));
                        LineChartData.LegendVisible = (bool)myRow["LegendVisible"];
                        LineChartData.LegendPosition = (C1.Win.C1Chart.CompassEnum)Enum.Parse(typeof(C1.Win.C1Chart.CompassEnum), (string)myRow["LegendPosition"]);
                        LineChartData.HoleIfError = DBUTILS.GetDbValue(true, "HoleIfError", myRow);

                        // The loop stops at the first matching row. If surplus Standard rows were
                        // deleted, the file is rewritten here and again after the line loop.
                        if (bAppendNew)
                        {
                            m_Config.AcceptChanges();
                            m_Config.WriteXml(m_FileName, XmlWriteMode.IgnoreSchema);
                            break;
                        }
                        else
                            break;
                    } // if (szActName.CompareTo((string)myRow["ProjectName"]) == 0)
                }  // for (int i = 0; i < myTable1.Rows.Count && myTable1.Rows.Count > 0; i++) 

                // SingleLine Table
                // zunächst alle Datensätze diese Project einlesen
                myTable1 = m_Config.Tables["SingleLine"];
                // Collects all SingleLine rows of the active project, in table order.
                DataRow[] Rows = myTable1.Select("ProjectName = '" + szActName + "'");
                // korrigieren vom  Datenfeldes ?
                if (Rows != null && Rows.Length > 0 && Rows.Length != SingleLines.Length)
                    SingleLines = new SINGLELINECONFIG[Rows.Length];

                int nLineIndex;
                for (int i = 0; i < Rows.Length; i++)
                {
                    myRow = Rows[i];
                    // LineNo is the array index, and rows whose LineNo is not below the array
                    // length are skipped. Example: two rows with LineNo 0 and 5 resize the array
                    // to 2, so the row with LineNo 5 is dropped and entry 1 is not filled.
                    nLineIndex = System.Convert.ToInt32(myRow["LineNo"]);
                    if (nLineIndex < SingleLines.Length)
                    {
                        // The style fields use GetDbValue with fallbacks, while the four
                        // alarm-zone groups below are cast directly and throw on empty values.
                        SingleLines[nLineIndex].szName = DBUTILS.GetDbValue("Standard", "ProjectName", myRow);
                        SingleLines[nLineIndex].LineColor = GetColorFromName(DBUTILS.GetDbValue("Red", "LineColor", myRow));
                        SingleLines[nLineIndex].LinePattern = (C1.Win.C1Chart.LinePatternEnum)Enum.Parse(typeof(C1.Win.C1Chart.LinePatternEnum), DBUTILS.GetDbValue("Solid", "LinePattern", myRow));
                        SingleLines[nLineIndex].LineThickness = DBUTILS.GetDbValue(1, "LineThickness", myRow);
                        SingleLines[nLineIndex].SymbolColor = GetColorFromName(DBUTILS.GetDbValue("Black", "SymbolColor", myRow));
                        SingleLines[nLineIndex].SymbolShape = (C1.Win.C1Chart.SymbolShapeEnum)Enum.Parse(typeof(C1.Win.C1Chart.SymbolShapeEnum), DBUTILS.GetDbValue("None", "SymbolShape", myRow));
                        SingleLines[nLineIndex].SymbolSize = DBUTILS.GetDbValue(3, "SymbolSize", myRow);
                        SingleLines[nLineIndex].SymbolOutline = DBUTILS.GetDbValue(false, "SymbolOutline", myRow);                      
                        SingleLines[nLineIndex].Linetype = (LineChartTypeEnum)Enum.Parse(typeof(LineChartTypeEnum), DBUTILS.GetDbValue("Line", "Linetype", myRow));
                        SingleLines[nLineIndex].Filltype = (LineFillTypeEnum)Enum.Parse(typeof(LineFillTypeEnum), DBUTILS.GetDbValue("Hatch", "Filltype", myRow));
                        // The area color falls back to the name of the line color just read, which
                        // matches InitLineChartStrukturen, where the area takes the line color.
                        SingleLines[nLineIndex].ColorArea = GetColorFromName(DBUTILS.GetDbValue(SingleLines[nLineIndex].LineColor.Name, "ColorArea", myRow));
                        SingleLines[nLineIndex].Colorpattern = GetColorFromName(DBUTILS.GetDbValue("White", "ColorPattern", myRow));
                        SingleLines[nLineIndex].Patternstyle = (LineHatchStyleEnum)Enum.Parse(typeof(LineHatchStyleEnum), DBUTILS.GetDbValue("ForwardDiagonal", "Patterntype", myRow));
                        SingleLines[nLineIndex].FitStyle = (C1.Win.C1Chart.FitTypeEnum)Enum.Parse(typeof(C1.Win.C1Chart.FitTypeEnum), DBUTILS.GetDbValue("Line", "Fitstyle", myRow));
                        SingleLines[nLineIndex].LoLoAlarmZoneVisible = (bool)myRow["LoLoAlarmZoneVisible"];
                        SingleLines[nLineIndex].LoLoAlarmZoneColor = GetColorFromName((string)myRow["LoLoAlarmZoneColor"]);
                        SingleLines[nLineIndex].LoLoAlarmZoneShape = (C1.Win.C1Chart.AlarmZoneShapeEnum)Enum.Parse(typeof(C1.Win.C1Chart.AlarmZoneShapeEnum), (string)myRow["LoLoAlarmZoneShape"]);
                        SingleLines[nLineIndex].LoAlarmZoneVisible = (bool)myRow["LoAlarmZoneVisible"];
                        SingleLines[nLineIndex].LoAlarmZoneColor = GetColorFromName((string)myRow["LoAlarmZoneColor"]);
                        SingleLines[nLineIndex].LoAlarmZoneShape = (C1.Win.C1Chart.AlarmZoneShapeEnum)Enum.Parse(typeof(C1.Win.C1Chart.AlarmZoneShapeEnum), (string)myRow["LoAlarmZoneShape"]);
                        SingleLines[nLineIndex].HiAlarmZoneVisible = (bool)myRow["HiAlarmZoneVisible"];
                        SingleLines[nLineIndex].HiAlarmZoneColor = GetColorFromName((string)myRow["HiAlarmZoneColor"]);
                        SingleLines[nLineIndex].HiAlarmZoneShape = (C1.Win.C1Chart.AlarmZoneShapeEnum)Enum.Parse(typeof(C1.Win.C1Chart.AlarmZoneShapeEnum), (string)myRow["HiAlarmZoneShape"]);
                        SingleLines[nLineIndex].HiHiAlarmZoneVisible = (bool)myRow["HiHiAlarmZoneVisible"];
                        SingleLines[nLineIndex].HiHiAlarmZoneColor = GetColorFromName((string)myRow["HiHiAlarmZoneColor"]);
                        SingleLines[nLineIndex].HiHiAlarmZoneShape = (C1.Win.C1Chart.AlarmZoneShapeEnum)Enum.Parse(typeof(C1.Win.C1Chart.AlarmZoneShapeEnum), (string)myRow["HiHiAlarmZoneShape"]);
                    }
                } // for (int i = 0; i < Rows.Length; i++) 

                // Rewrites the file when surplus Standard rows were removed.
                if (bAppendNew)
                {
                    m_Config.AcceptChanges();
                    m_Config.WriteXml(m_FileName, XmlWriteMode.IgnoreSchema);
                }
            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
                return (false);
            }

            return (true);
        }

        /// <summary>
        /// liest aus der Konfigurationsdatei die allgemeinen  Konfigurationsdaten für Client des aktiven Projekts
        /// </summary>
        public bool ReadGeneralConfiguration(ref GENERALDATACONFIG gendata)
        {
            string szActName = null;
            try
            {
                m_Config = new XMLSchemaConfig();
                m_Config.ReadXml(m_FileName, XmlReadMode.Auto);

                // Tabelle zum Auslesen des aktuellen Datensatzes 
                DataTable myTable2 = m_Config.Tables["Standard"];
                // Tabelle der Projektdaten 
                DataTable myTable1 = m_Config.Tables["PELRAVELClient"];

                DataRow myRow = null;

                if (myTable2.Rows.Count < 1)
                    return (false); // es muß zumindest ein Datensatz existieren

                for (int i = 0; i < myTable2.Rows.Count; i++)
                {
                    myRow = myTable2.Rows[i];
                    // Surplus Standard rows are deleted in memory only, because this method never
                    // writes the file.
                    if (i == 0) // Active Project-Daten nur beim ersten Datensatz auslesen
                        szActName = (string)myRow["ActiveProject"];
                    else
                        myTable2.Rows[i].Delete();
                }

                for (int i = 0; i < myTable1.Rows.Count && myTable1.Rows.Count > 0; i++) // Projekt-spezifische Daten-Tabelle auslesen                
                {
                    myRow = myTable1.Rows[i];

                    // There is no break, so every row matching the active name is applied in turn,
                    // and with duplicates the last one wins. Each field passes its current value
                    // as the fallback.
                    if (szActName.CompareTo((string)myRow["ProjectName"]) == 0)
                    {
                        gendata.szName = DBUTILS.GetDbValue(gendata.szName, "ProjectName", myRow);
                        gendata.ProgID_URL = DBUTILS.GetDbValue(gendata.ProgID_URL, "ProgID_URL", myRow);
                        gendata.MachineName = DBUTILS.GetDbValue(gendata.MachineName, "MachineName", myRow);
                        gendata.szStartApplication = DBUTILS.GetDbValue(gendata.szStartApplication, "StartApplication", myRow);
                        gendata.bEditMI_Visible = DBUTILS.GetDbValue(gendata.bEditMI_Visible, "MI_EditVisible", myRow);
                    }
                }
                // Returns true even when no client row matched; gendata is then unchanged.
                return (true);
            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
                return (false);
            }
        }

        /// <summary>
        /// gibt die allgemeinen (angelegten) Konfigurationen  für den Server zurück
        /// </summary>
        public DataTable GetConfiguration()
        {
            try
            {
                // Reloads the file and returns the Configuration table, or null when it is empty
                // or loading fails.
                m_Config = new XMLSchemaConfig();
                m_Config.ReadXml(m_FileName, XmlReadMode.Auto);

                DataTable myTable1 = m_Config.Tables["Configuration"];
                if (myTable1.Rows.Count < 1)
                    return (null); // es muß zumindest ein Datensatz existieren

                return (myTable1); // Konfigurationdaten Server
            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
            }

            return (null);
        }

        /// <summary>
        /// gibt die allgemeinen (angelegten) Konfigurationen  für den Client zurück
        /// </summary>
        public DataTable GetClientData()
        {
            try
            {
                // Reloads the file and returns the PELRAVELClient table, or null when it is empty
                // or loading fails.
                m_Config = new XMLSchemaConfig();
                m_Config.ReadXml(m_FileName, XmlReadMode.Auto);

                DataTable myTable1 = m_Config.Tables["PELRAVELClient"];
                if (myTable1.Rows.Count < 1)
                    return (null); // es muß zumindest ein Datensatz existieren

                return (myTable1); // Konfigurationdaten Client
            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
            }

            return (null);
        }

        /// <summary>
        /// gibt die allgemeinen (angelegten) Konfigurationen  für Mail zurück
        /// </summary>
        public DataTable GetEmailData()
        {
            try
            {
                // Reloads the file and returns the EMail table, or null when it is empty or
                // loading fails.
                m_Config = new XMLSchemaConfig();
                m_Config.ReadXml(m_FileName, XmlReadMode.Auto);

                DataTable myTable1 = m_Config.Tables["EMail"];
                if (myTable1.Rows.Count < 1)
                    return (null); // es muß zumindest ein Datensatz existieren

                return (myTable1); // Konfigurationdaten Mail
            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
            }

            return (null);
        }

        /// <summary>
        /// ändert die allgemeinen Konfigurationen für den Server
        /// </summary>
        public bool ChangeConfiguration(CONFIGSERVER cnfData)
        {
            try
            {
                // Edits the DataSet already in m_Config, which must have been opened first and is
                // saved only by a later Update.
                if (m_Config != null)
                {
                    DataTable myTable1 = m_Config.Tables["Configuration"];
                    DataRow myRow = null;

                    // The first Configuration row is the one changed, the same row
                    // ReadConfiguration reads.
                    if (myTable1.Rows.Count > 0)
                        myRow = myTable1.Rows[0];
                    else
                        myRow = myTable1.NewRow();

                    myRow["ServerType"] = cnfData.OPCServerType;
                    myRow["DefaultLocale"] = cnfData.DefaultLocale;
                    myRow["Locale2"] = cnfData.Locale2;
                    myRow["Locale3"] = cnfData.Locale3;
                    myRow["Locale4"] = cnfData.Locale4;
                    myRow["HierachieSeparator"] = cnfData.Separator;
                    myRow["DebugMode"] = cnfData.DebugOutputMode;
                    myRow["DebugFileName"] = cnfData.DebugFileName;
                    myRow["AppendToDebugFile"] = cnfData.AppendToDebugFile;
                    myRow["LastUpdate"] = cnfData.dtUpdate;
                    myRow["Testmode"] = cnfData.Testmode;
                    myRow["DBFormat"] = cnfData.DbFormat;
                    myRow["OptReadModbus"] = cnfData.ReadOptimationModbus;
                    myRow["HisMode"] = cnfData.HisMode;
                    myRow["TestmodeItemDelay"] = cnfData.TestModeDelay;
                    myRow["SleepAfterRead"] = cnfData.SleepAfterRead;
                    myRow["SQLServer"] = cnfData.SqlServer;
                    myRow["SQLSecurity"] = cnfData.SqlSecurity;
                    myRow["SQLUserInstance"] = cnfData.SqlUserInstance;
                    myRow["SQLTimeout"] = cnfData.SqlTimeout;
                    myRow["StartApplication"] = cnfData.StartupApplication;
                    //  User-Parameter in MD5 - Hash übertragen
                    myRow["SendVal"] = PELRAVELSecurity.GetMd5Hash(UserAccountClass.GetUserRightString(cnfData.SendVal));
                    myRow["AlarmAck"] = PELRAVELSecurity.GetMd5Hash(UserAccountClass.GetUserRightString(cnfData.AlarmAck));
                    myRow["Config"] = PELRAVELSecurity.GetMd5Hash(UserAccountClass.GetUserRightString(cnfData.Config));
                    myRow["Exit"] = PELRAVELSecurity.GetMd5Hash(UserAccountClass.GetUserRightString(cnfData.Exit));
                    myRow["User1"] = cnfData.User1;
                    // Same password rule as elsewhere: only a value that differs from the stored
                    // hash gets hashed.
                    if (cnfData.PW_User1 != cnfData.PW_User1x)  // Mir geänderten Password hashen
                        myRow["PW_User1"] = PELRAVELSecurity.GetMd5Hash(cnfData.PW_User1);
                    else    // alten Hash übernehmen
                        myRow["PW_User1"] = cnfData.PW_User1;
                    myRow["User2"] = cnfData.User2;
                    if (cnfData.PW_User2 != cnfData.PW_User2x)  // Mir geänderten Password hashen
                        myRow["PW_User2"] = PELRAVELSecurity.GetMd5Hash(cnfData.PW_User2);
                    else    // alten Hash übernehmen
                        myRow["PW_User2"] = cnfData.PW_User2;
                    myRow["User3"] = cnfData.User3;
                    if (cnfData.PW_User3 != cnfData.PW_User3x)  // Mir geänderten Password hashen
                        myRow["PW_User3"] = PELRAVELSecurity.GetMd5Hash(cnfData.PW_User3);
                    else    // alten Hash übernehmen
                        myRow["PW_User3"] = cnfData.PW_User3;

                    myRow["DeviceRetryTime"] = cnfData.DeviceRetryTime;
                    myRow["DisableHighResClock"] = cnfData.DisableHighResClock;
                    myRow["MenuVisible"] = cnfData.MenuVisible;
                    myRow["ToolStripVisible"] = cnfData.ToolStripVisible;

                    myTable1.AcceptChanges();

                    return (true);
                }
            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
            }

            return (false);
        }

        /// <summary>
        /// ändert die allgemeinen Konfigurationen für den Client
        /// </summary>
        public bool ChangeClientData(GENERALDATACONFIG genData)
        {
            try
            {

                // Edits the DataSet already loaded, without reloading it.
                if (m_Config != null)
                {
                    DataTable myTable1 = m_Config.Tables["PELRAVELClient"];
                    DataRow myRow = null;
                    bool bAppendNew = false;
                    // ohne Projektnamen (Designer) gilt das aktive Projekt
                    if (String.IsNullOrEmpty(genData.szName) && m_Config.Tables["Standard"].Rows.Count > 0)
                        genData.szName = DBUTILS.GetDbValue("", "ActiveProject", m_Config.Tables["Standard"].Rows[0]);

                    // Upsert keyed by the resolved name. Unlike AddGeneralDataToProject, this
                    // method does not change the active project.
                    DataRow[] Rows = myTable1.Select("ProjectName = '" + genData.szName + "'");
                    if (Rows.Length > 0)
                        myRow = Rows[0];
                    else
                    {
                        myRow = myTable1.NewRow();
                        // The name is set only on a new row; an existing row keeps its name
                        // column.
                        myRow["ProjectName"] = genData.szName;
                        bAppendNew = true;
                    }

                    myRow["StartApplication"] = genData.szStartApplication;
                    myRow["MI_EditVisible"] = genData.bEditMI_Visible;
                    myRow["ProgID_URL"] = genData.ProgID_URL;
                    myRow["MachineName"] = genData.MachineName;

                    if (bAppendNew)
                        myTable1.Rows.Add(myRow);

                    myTable1.AcceptChanges();

                    return (true);
                }
            }
            catch (Exception e)
            {
                MESSAGE.Exception(e.Message);
            }

            return (false);
        }
        #region Hilfsmethoden
        /// <summary>
        /// initialisiert die globalen Datenstrukturen
        /// </summary>
        public void InitConfigStrukturen(string szStartupPath, string szSoftwareType)
        {
            // Creates fresh structs and discards anything read before; m_SingleLine gets 32
            // entries.
            m_cnfData = new CONFIG();
            m_cnfConfig = new CONFIGSERVER();
            m_LineChart = new LINECHARTCONFIG();
            m_SingleLine = new SINGLELINECONFIG[32];
            m_Generaldata = new GENERALDATACONFIG();
            m_EmailData = new EMAILDATA();

            // General defaults, which AddStandardParameter writes into the Configuration row on
            // first run.
            m_cnfConfig.AppendToDebugFile = false;
            // Example: software type PELRAVEL-NICE gives the debug file PELRAVEL-NICE.log and the
            // server type PELRAVEL-NICE.
            m_cnfConfig.DebugFileName = szSoftwareType + ".log";
            m_cnfConfig.DebugOutputMode = 9;
            m_cnfConfig.DefaultLocale = "en";
            m_cnfConfig.Locale2 = "de";
            m_cnfConfig.Locale3 = "";
            m_cnfConfig.Locale4 = "";
            m_cnfConfig.OPCServerType = szSoftwareType;
            m_cnfConfig.Separator = "/";
            m_cnfConfig.dtUpdate = System.DateTime.Now;
            m_cnfConfig.Testmode = 0x0000;
            m_cnfConfig.DbFormat = 1;
            m_cnfConfig.ReadOptimationModbus = false;
            m_cnfConfig.HisMode = 0x0000;
            m_cnfConfig.TestModeDelay = 0;
            m_cnfConfig.SleepAfterRead = 0;
            m_cnfConfig.SqlServer = ".\\SQLEXPRESS";
            m_cnfConfig.SqlSecurity = "Integrated Security=True";
            m_cnfConfig.SqlUserInstance = "User Instance=True";
            m_cnfConfig.SqlTimeout = "Connect Timeout=30";
            
            // Default project named Standard, with the startup path as base directory and
            // upper-case subfolder names. AddProject writes it on first run, and GetActiveProject
            // resolves relative ProjectDir values against this szBaseDir.
            m_cnfData.szName = "Standard";
            m_cnfData.szAuthor = "N/A";
            m_cnfData.szBaseDir = szStartupPath;
            m_cnfData.szDataDir = "DATA";
            m_cnfData.szHisDir = "HIS";
            m_cnfData.szAlrDir = "ALR";
            m_cnfData.szBatchDir = "BATCH";
            m_cnfData.szRepDir = "REP";
            m_cnfData.szPicDir = "PIC";
            m_cnfData.dtUpdate = System.DateTime.Now;

            // für diverse Produkte die Datenstruktur anlegen
            if (szSoftwareType == "PELRAVEL-NICE" || szSoftwareType == "MSIMELRETRO" || szSoftwareType == "PELRAVEL-NICE-SERVER" || szSoftwareType == "BLUEEDIT" || 
                szSoftwareType == "BLUEEDIT_SERVER" || szSoftwareType == "MSIPRGEDVERS4" || szSoftwareType == "MSIPRGEDVERS4EDIT" || szSoftwareType == "MSIPRGEDVERS4_SERVER")
            {
                // Same product grouping as in Init and AddProject: eight types get client and
                // chart defaults, mail defaults go only to those that are not BLUEEDIT or
                // MSIPRGEDVERS4 variants, and the viewer gets only client defaults.
                InitGeneralDataStrukturen(szSoftwareType);
                InitLineChartStrukturen();
                if (szSoftwareType != "BLUEEDIT" && szSoftwareType != "BLUEEDIT_SERVER" && szSoftwareType != "MSIPRGEDVERS4" && szSoftwareType != "MSIPRGEDVERS4EDIT" && szSoftwareType != "MSIPRGEDVERS4_SERVER")
                    InitEmailDataStrukturen();
            }
            else if (szSoftwareType == "MSIOPCVIEWER")
                InitGeneralDataStrukturen(szSoftwareType);
        }

        /// <summary>
        /// initialisiert die globalen Datenstrukturen für die allgemeinen Client-Daten
        /// </summary>
        private void InitGeneralDataStrukturen(string szSoftwareType)
        {
            // Writes into m_Generaldata, which must already be allocated, as it is in
            // InitConfigStrukturen and AddProject.
            m_Generaldata.szName = "Standard";
            m_Generaldata.bEditMI_Visible = true;
            m_Generaldata.szStartApplication = "";
            // ProgID_URL depends on the software type. The viewer gets an empty value, and each
            // type without its own branch, such as PELRAVEL-NICE, PELRAVEL-NICE-SERVER,
            // MSIPRGEDVERS4 and MSIPRGEDVERS4EDIT, falls through to the last value.
            if (szSoftwareType == "MSIOPCVIEWER")
                m_Generaldata.ProgID_URL = "";
            else if (szSoftwareType == "MSIMELRETRO")
                m_Generaldata.ProgID_URL = "PELRAVEL.MSIOPCServerDIFFUSION/{D40D996B-FA14-4a6b-BE22-D43C1EB8F02B}";
            else if ((szSoftwareType == "BLUEEDIT") || (szSoftwareType == "BLUEEDIT_SERVER"))
                m_Generaldata.ProgID_URL = "PELRAVEL.MSIOPCServerBlueEdit/{d743cc3f-4012-47e7-ab18-8b5ece7e5459}";
            else if (szSoftwareType == "MSIPRGEDVERS4_SERVER")
                m_Generaldata.ProgID_URL = "PELRAVEL.MSIOPCServerEurothermEdit/{784A8CF4-10B0-4EFC-A79C-44C7B18B771B}";
            else
                m_Generaldata.ProgID_URL = "PELRAVEL.MSIOPCServerNICE/{de8d4b4b-5b83-495e-97af-2bdfe40112d7}";    
            m_Generaldata.MachineName = "localhost";
        }

        /// <summary>
        /// Initialisieren der Strukturdaten für die Email-Konfiguration
        /// </summary>
        private void InitEmailDataStrukturen()
        {
            // Mail defaults; all four switches start false.
            m_EmailData.Active = false;
            m_EmailData.AlarmIn = false;
            m_EmailData.AlarmOut = false;
            m_EmailData.Message = false;

            m_EmailData.Account = "Name@company.example";
            m_EmailData.Attachment = "";
            m_EmailData.DisplayName = "GalmeVia";
            m_EmailData.EmailTo = "";
            m_EmailData.EmailToBCC = "";
            m_EmailData.EmailToCC = "";
            m_EmailData.Password = "";
            // Port 25 is the standard SMTP port.
            m_EmailData.Port = 25;
            m_EmailData.ReplyAddress = "mailbox@company.example";
            m_EmailData.SMTPServer = "smtp.company.example";
            m_EmailData.Subject = "PELRAVEL-NICE Mail";
            m_EmailData.szName = "Standard";
            m_EmailData.Maxtime = 10;
        }

        /// <summary>
        /// initialisiert die globalen Datenstrukturen für Line-Chart
        /// </summary>
        private void InitLineChartStrukturen()
        {
            // Chart-wide defaults: white background and plot, no border, an 8.25-point font,
            // footer east, header hidden, legend south, and HoleIfError true.
            m_LineChart.szName = "Standard";
            m_LineChart.ChartBackColor = Color.White;
            m_LineChart.ChartBorder = BorderStyle.None;
            m_LineChart.PlotBackcolor = Color.White;
            m_LineChart.FontName = "Microsoft Sans Serif";
            m_LineChart.FontSize = 8.25f;
            m_LineChart.FontUnit = GraphicsUnit.Point;
            m_LineChart.Bold = false;
            m_LineChart.Italic = false;
            m_LineChart.Strikeout = false;
            m_LineChart.Underline = false;
            m_LineChart.GdiCharset = 0;
            m_LineChart.GdiVerticalFont = false;

            m_LineChart.FooterVisible = true;
            m_LineChart.FooterPosition = C1.Win.C1Chart.CompassEnum.East; //"East";
            m_LineChart.HeaderVisible = false;
            m_LineChart.HeaderPosition = C1.Win.C1Chart.CompassEnum.North; //"North";
            m_LineChart.LegendVisible = true;
            m_LineChart.LegendPosition = C1.Win.C1Chart.CompassEnum.South; //"South";

            m_LineChart.HoleIfError = true;
            
            for (int i = 0; i < m_SingleLine.Length; i++)
            {
                m_SingleLine[i].szName = "Standard";
                m_SingleLine[i].LineColor = Getcolor(i);
                m_SingleLine[i].LinePattern = C1.Win.C1Chart.LinePatternEnum.Solid;
                m_SingleLine[i].LineThickness = 1;
                m_SingleLine[i].SymbolColor = Getcolor(i);
                m_SingleLine[i].SymbolShape = GetSymbolShape(i);
                m_SingleLine[i].SymbolSize = 3;
                m_SingleLine[i].SymbolOutline = false;
                m_SingleLine[i].Linetype = LineChartTypeEnum.Line;
                m_SingleLine[i].Filltype = LineFillTypeEnum.Hatch;
                m_SingleLine[i].ColorArea = m_SingleLine[i].LineColor;
                m_SingleLine[i].Colorpattern = Color.White;
                m_SingleLine[i].Patternstyle = LineHatchStyleEnum.ForwardDiagonal;
                m_SingleLine[i].FitStyle = C1.Win.C1Chart.FitTypeEnum.Line;
                m_SingleLine[i].LoLoAlarmZoneVisible = (i == 0) ? true : false;
                m_SingleLine[i].LoLoAlarmZoneColor = Color.Blue;
                m_SingleLine[i].LoLoAlarmZoneShape = C1.Win.C1Chart.AlarmZoneShapeEnum.Rectangle;
                m_SingleLine[i].LoAlarmZoneVisible = (i == 0) ? true : false;
                m_SingleLine[i].LoAlarmZoneColor = Color.LightBlue;
                m_SingleLine[i].LoAlarmZoneShape = C1.Win.C1Chart.AlarmZoneShapeEnum.Rectangle;
                m_SingleLine[i].HiAlarmZoneVisible = (i == 0) ? true : false;
                m_SingleLine[i].HiAlarmZoneColor = Color.DeepPink;
                m_SingleLine[i].HiAlarmZoneShape = C1.Win.C1Chart.AlarmZoneShapeEnum.Rectangle;
                m_SingleLine[i].HiHiAlarmZoneVisible = (i == 0) ? true : false;
                m_SingleLine[i].HiHiAlarmZoneColor = Color.Red;
                m_SingleLine[i].HiHiAlarmZoneShape = C1.Win.C1Chart.AlarmZoneShapeEnum.Rectangle;
                
            }
        }

        /// <summary>
        /// Farbzuweisung anhand des Wertes
        /// </summary>
        private Color Getcolor(int LineIndex)
        {
            switch (LineIndex)
            {
                case 0:
                    return (Color.Orange);
                case 1:
                    return (Color.Aqua);
                case 2:
                    return (Color.Lime);                
                case 3:
                    return (Color.SaddleBrown);
                case 4:
                    return (Color.DarkViolet);
                case 5:
                    return (Color.Yellow);
                case 6:
                    return (Color.DarkKhaki);
                case 7:
                    return (Color.Aquamarine);
                case 8:
                    return (Color.Green);
                case 9:
                    return (Color.Maroon);
                case 10:
                    return (Color.Plum);
                case 11:
                    return (Color.SandyBrown);
                case 12:
                    return (Color.Olive);
                case 13:
                    return (Color.Pink);
                case 14:
                    return (Color.GreenYellow);
                case 15:
                    return (Color.Brown);
                default:
                    return (Color.Red);
            }
        }

        /// <summary>
        /// Symbols are assigned only for indices 16 to 31; indices 16 and 31 both get Box, and
        /// every other index, including 0 to 15, gets None.
        /// </summary>
        private C1.Win.C1Chart.SymbolShapeEnum GetSymbolShape(int LineIndex)
        {
            switch (LineIndex)
            {
                case 16:
                    return (C1.Win.C1Chart.SymbolShapeEnum.Box);
                case 17:
                    return (C1.Win.C1Chart.SymbolShapeEnum.Dot);
                case 18:
                    return (C1.Win.C1Chart.SymbolShapeEnum.VerticalLine);
                case 19:
                    return (C1.Win.C1Chart.SymbolShapeEnum.Tri);
                case 20:
                    return (C1.Win.C1Chart.SymbolShapeEnum.Square);
                case 21:
                    return (C1.Win.C1Chart.SymbolShapeEnum.InvertedTri);
                case 22:
                    return (C1.Win.C1Chart.SymbolShapeEnum.Diamond);
                case 23:
                    return (C1.Win.C1Chart.SymbolShapeEnum.DiagCross);
                case 24:
                    return (C1.Win.C1Chart.SymbolShapeEnum.OpenTri);
                case 25:
                    return (C1.Win.C1Chart.SymbolShapeEnum.Circle);
                case 26:
                    return (C1.Win.C1Chart.SymbolShapeEnum.OpenDiamond);
                case 27:
                    return (C1.Win.C1Chart.SymbolShapeEnum.Star);
                case 28:
                    return (C1.Win.C1Chart.SymbolShapeEnum.OpenInvertedTri);
                case 29:
                    return (C1.Win.C1Chart.SymbolShapeEnum.HorizontalLine);
                case 30:
                    return (C1.Win.C1Chart.SymbolShapeEnum.Cross);
                case 31:
                    return (C1.Win.C1Chart.SymbolShapeEnum.Box);
                default:
                    return (C1.Win.C1Chart.SymbolShapeEnum.None);
            }
        }

        /// <summary>
        /// ersetzt jede Farbe aus dem DOT.NET Bereich mit einem sprechendem Namen oder formatiert den Hex-Wert in String um
        /// </summary>
        private string GetNameFromColor(Color color)
        {
            // sprechenden Farben
            if (color.IsKnownColor || color.IsNamedColor || color.IsSystemColor)
            {
                // Known, named and system colors are stored by name. A color built from ARGB
                // values is not named even when its value matches a named color, so it takes the
                // HEX branch.
                return (color.Name);
            }

            // HEX-Wert
            string szvalue = "HEX:";
            // Four two-digit uppercase hex bytes in A, R, G, B order. Example: alpha 255, red 18,
            // green 52 and blue 86 give HEX:FF123456.
            szvalue += color.A.ToString("X2");
            szvalue += color.R.ToString("X2");
            szvalue += color.G.ToString("X2");
            szvalue += color.B.ToString("X2");
            return(szvalue);
        }

        /// <summary>
        /// ersetzt jeden sprechenden String mit der entsprechenden Farbe aus dem DOT.NET Bereich bzw. hexWert in Color
        /// </summary>
        private Color GetColorFromName(string Name)
        {
            // Crimson is returned for a null or empty name.
            Color color = Color.Crimson;
            if (String.IsNullOrEmpty(Name))
                return(color);
            // The HEX: prefix is checked case-insensitively and needs at least 12 characters;
            // characters after the twelfth are ignored. Example: HEX:FF123456 yields alpha 255,
            // red 18, green 52 and blue 86. A non-hex digit makes Convert.ToByte throw, and the
            // calling read method reports that as a failure.
            if ((Name.Length >= 12) && ((Name.Substring(0, 4).ToUpper()) == "HEX:"))
            {
                string szWert = Name.Substring(4, 2);
                byte alphaValue = System.Convert.ToByte(szWert, 16);
                szWert = Name.Substring(6, 2);
                byte redValue = System.Convert.ToByte(szWert, 16);
                szWert = Name.Substring(8, 2);
                byte greenValue = System.Convert.ToByte(szWert, 16);
                szWert = Name.Substring(10, 2);
                byte blueValue = System.Convert.ToByte(szWert, 16);
                color = Color.FromArgb((int)alphaValue, (int)redValue, (int)greenValue, (int)blueValue);
            }
            else
                color = Color.FromName(Name);
            return (color);
        }

        #endregion
    }
}
