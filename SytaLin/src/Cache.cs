/*
 * Keeps the local state of an OPC DA server and answers client browse, property, read and write
 * requests from it. The state is an item table keyed by ID, a browse tree of paths, last values
 * and alarm states keyed by PID, and the server, debug and mail configuration. An item ID may end
 * in ":<number>" to address a property of the item. Background threads do the periodic work: the
 * debug writer is started by Initialize, the mail sender by SetConfigData, one loop per activated
 * subscription, and one loop per history group started by StartHisThreads; each stops when it sees
 * m_disposed or is aborted. The order of calls is: constructor, Initialize (creates m_status),
 * SetConfigData, adding items and PIDs, then InitHisGroups and StartHisThreads.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

using Opc;
using Opc.Da;
using TordeVel;

namespace SytaLin
{
    #region Cache

    /// <summary>
    /// A local cache of the server.
    /// </summary>
    [ComVisible(false)]
    public partial class Cache : IDisposable
    {
        #region Vorgabe-Variablen

        /// <summary>
        /// Update rates in milliseconds. CheckIfcType raises the shared m_MaxUpdateRate to the
        /// largest of these among the interface families it is given, and the subscription loops
        /// use MAX_UPDATE_RATE as their base period.
        /// </summary>
        public const int MAX_UPDATE_RATE = 1;              //[ms]
        public const int MAX_UPDATE_RATE_ISO1745 = 100;    //[ms] fuer ISO 1745 Geraete (nur Historie)
        public const int MAX_UPDATE_RATE_MODBUS  = 1;      //[ms] fuer MODBUS
        public const int MAX_UPDATE_RATE_PROFIBUS= 5;      //[ms] fuer PROFIBUS
        public const int MAX_UPDATE_RATE_ARITHMETIC = 1;   //[ms] fuer Arithmetic
        public const int MAX_UPDATE_RATE_OPCSERVER= 10;    //[ms] fuer OPC-Server, Clienten

        #endregion

        #region Local Variables

        /// <summary>
        /// Largest minimum rate among the interface families passed to CheckIfcType. It is static,
        /// so every Cache instance shares it. Int32.MinValue means no family has been seen yet, and
        /// AdjustUpdateRate then uses MAX_UPDATE_RATE_ISO1745.
        /// </summary>
        private static int m_MaxUpdateRate = Int32.MinValue;
        /// <summary>
        /// Threads started by StartHisThreads, one per history group, each named after its group.
        /// StartHisThreads uses the name to avoid starting a group twice, and the finalizer uses it
        /// to find the group's flag in m_HisActive.
        /// </summary>
        private ArrayList m_UpdateHisThreads = new ArrayList();

        /// <summary>
        /// Alarm states keyed by PID. Each value is an inner Hashtable from item ID to ALARMS,
        /// created by AddAlarmPid. Every access goes through AlarmLock.
        /// </summary>
        private Hashtable m_Alarm = new Hashtable();
        /// <summary>
        /// Formatted log lines appended by AddMessageToBuffer and removed by GetMessageFromBuffer.
        /// The list is static, so all Cache instances share one buffer.
        /// </summary>
        private static ArrayList lastMessages = new ArrayList();
        private object AlarmLock = new object();
		
        /// <summary>
        /// Last known value per PID as a VALUEINFO. AddLastValue creates entries and WriteLastValue
        /// updates them, and the history threads read them to decide whether to save and what to
        /// save.
        /// </summary>
        private Hashtable m_LastValues      = new Hashtable();
        /// <summary>
        /// Maps item ID to PID so that ReadLastvalue can reach m_LastValues by item name.
        /// </summary>
        private Hashtable m_LastValuePIDs   = new Hashtable();
        /// <summary>
        /// Guards m_LastValues and m_LastValuePIDs. It is separate from thisLock, so last-value
        /// access does not wait on calls that hold the item table lock.
        /// </summary>
        private object LastValueLock    = new object();
        
        /// <summary>
        /// Guards the item table, the browse tree, the subscription lists, the reference count and
        /// the check of the disposed flag.
        /// </summary>
        private object  thisLock = new object();
        /// <summary>
        /// Item ID to CacheItem. LookupItem removes any ":&lt;property&gt;" suffix before indexing
        /// this table.
        /// </summary>
        private Hashtable m_items = new Hashtable();
		/// <summary>
		/// PID to DeviceItem, filled by AddPid. ReadLastvalueByPid uses it to turn a PID into an
		/// item ID, and each history thread uses it once at start to collect the PIDs of its group.
		/// </summary>
		private Hashtable m_ItemsAndPids = new Hashtable();
        /// <summary>
        /// Root of the browse tree. Insert, Find and Remove on it back the link methods and Browse.
        /// Its Separator is copied from the configuration.
        /// </summary>
        private BrowseElement m_addressSpace = new BrowseElement(null, null);

        /// <summary>
        /// Reference count changed by AddRef and Release. Reaching zero triggers nothing in this
        /// class.
        /// </summary>
        private int m_refs = 0;
        /// <summary>
        /// Set by Dispose and by the finalizer. Public methods then throw ObjectDisposedException,
        /// and background loops leave at their next check.
        /// </summary>
        private bool m_disposed = false;
        private ResourceManager m_resourceManager = null;
        /// <summary>
        /// Server status object created in Initialize. GetStatus, Read, Write, SetConfigData and
        /// the history threads all use it, so Initialize must run before any of them.
        /// </summary>
        private ServerStatus m_status = null;
        /// <summary>
        /// m_subscriptions and m_UpdateThreads are parallel lists. ActivateSubscription appends to
        /// both together, and DeactivateSubscription relies on a subscription and its thread having
        /// the same index.
        /// </summary>
        private ArrayList m_subscriptions = new ArrayList();
        private ArrayList m_UpdateThreads = new ArrayList();

        /// <summary>
        /// Passed to every CacheItem read and write call.
        /// </summary>
        private bool m_supportsCOM = false;
        private TordeVel.CONFIGSERVER m_ConfigServer = new TordeVel.CONFIGSERVER();
        private TordeVel.CONFIG m_ConfigData = new TordeVel.CONFIG();
        /// <summary>
        /// GetStatus checks this for the GALMEVIA license to choose between running and noConfig.
        /// </summary>
        public  bool m_ConfigLoaded = false;
        /// <summary>
        /// Debug file writer created by SetConfigData. Until it exists, AddMessageToLogFile puts
        /// messages only into the in-memory buffer.
        /// </summary>
        private TordeVel.DebugInfo m_dbg = null;
        /// <summary>
        /// Time at which AddMessageToLogFile next rolls over the debug file. It starts one day
        /// after construction and moves a day forward at each rollover.
        /// </summary>
        private DateTime m_TimeForNewLogFile = HighResClock.UtcNow.AddDays(1);
        /// <summary>
        /// Log entries waiting for OnDebugOutput to write them; access is guarded by the queue's
        /// SyncRoot.
        /// </summary>
        private Queue m_LogQueue = new Queue();
        /// <summary>
        /// Stays true until OnDebugOutput has reported a clock difference, so that report is
        /// written at most once per instance.
        /// </summary>
        private bool m_HighResolutionTime = true;

        /// <summary>
        /// Formatted mail lines waiting for OnSendEMails. The code that adds lines and the sender
        /// both lock on the queue object itself.
        /// </summary>
        private Queue m_MailQueue = new Queue();
        private TordeVel.EMAILDATA m_Maildata = new TordeVel.EMAILDATA();

        /// <summary>
        /// Separate counters for device items and arithmetic items, advanced by IncreaseNoOfItems.
        /// </summary>
        private int m_NoDeviceItems = 0;
        private int m_NoArithmeticItems = 0;

        #endregion


        /// <summary>
        /// License type. GetStatus compares it with SYSTEMTYPES values to choose the reported
        /// server state.
        /// </summary>
        public short m_License = 3;
        public ushort m_usMaxItems = 32;
        public bool m_bOldModbusFormat = true;


        #region Public Methods

        /// <summary>
        /// Creates the cache.
        /// </summary>
        /// <param name="supportsCOM">True if the cache serves COM clients.</param>
        public Cache(bool supportsCOM)
        {
            // Only the COM flag is set here. Initialize must follow before the status object, the
            // resource strings or the logging thread exist.
            m_supportsCOM = supportsCOM;
        }

        /// <summary>
        /// Initialisiert die Historischenthreads
        /// </summary>
        /// <param name="hisGroups"></param>
        /// <param name="cache"></param>
        public void InitHisGroups(Hashtable hisGroups, Cache cache)
        {
            // A null or empty table leaves the existing groups unchanged.
            if ((hisGroups == null) || (hisGroups.Count < 1))
            {
                return;
            }

            PELRAVELOpcHistory pelravelHisGroup;
            foreach (HISGROUP hisGroup in hisGroups.Values)
            {
                // The group table is created on first use. m_HisGroups therefore stays null until
                // a non-empty table arrives, and StartHisThreads checks for that.
                if (m_HisGroups == null)
                {
                    m_HisGroups = new Hashtable();
                }
                // A name that is already present keeps its existing history object, so later
                // entries with the same name are ignored.
                if (!(m_HisGroups.Contains(hisGroup.Name)))
                {
                    // The history object gets the cache passed in as an argument, which need not
                    // be this instance.
                    pelravelHisGroup = new PELRAVELOpcHistory(hisGroup, cache);
                    m_HisGroups[hisGroup.Name] = pelravelHisGroup;
                }
            }
        }

        /// <summary>
        /// Starts one background thread for each history group name that has no thread in
        /// m_UpdateHisThreads yet. The check compares thread names without looking at IsAlive, so a
        /// group whose thread has already ended is not started again.
        /// </summary>
        public void StartHisThreads()
        {
            bool bFlag = false;
            try
            {
                if ((m_HisGroups == null) || (m_HisGroups.Keys.Count <= 0))
                {
                    return;
                }

                string strName;
                Thread thread;
                foreach (string strName_ in m_HisGroups.Keys)
                {
                    strName = strName_;              
                    bFlag = false;
                    // Linear search over the started threads by name. Its cost grows with the
                    // number of groups, but it runs only when threads are started.
                    foreach (Thread thread_ in m_UpdateHisThreads)
                    {
                        if (thread_.Name == strName)
                        {
                            bFlag = true;
                            break;
                        }
                    }                   
                    if (!(bFlag))
                    {
                        if (m_HisActive == null)
                        {
                            m_HisActive = new Hashtable();
                        }
                        // The group's activity flag is set to false before the thread starts, so
                        // the finalizer finds an entry for every thread it inspects.
                        m_HisActive[strName] = false;
                        thread = new Thread(new ParameterizedThreadStart(OnHisGroupUpdateThread));
                        thread.Name = strName;
                        // The group name is the thread argument. OnHisGroupUpdateThread uses it as
                        // the key into m_HisGroups and m_HisActive.
                        thread.Start(strName);
                        m_UpdateHisThreads.Add(thread);
                        // Starts are spaced by MAX_UPDATE_RATE_OPCSERVER, 10 ms, between groups.
                        HighResClock.Sleep(MAX_UPDATE_RATE_OPCSERVER); 
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is logged, and the groups after the failing one get no thread in this
                // call.
                AddMessageToLogFile((short)ErrorLevel.ERROR, "(CA72) Exception: " + ex.Message);
            }
        }


        /// <summary>
        /// Rounds a requested rate up to the next multiple of the shared maximum rate. With maxRate
        /// 10, a request of 25 gives (2 + 1) * 10 = 30, 30 stays 30, and 0 gives 10. If no family
        /// has been registered, 100 is used, so 25 becomes 100.
        /// </summary>
        public static int AdjustUpdateRate(int updateRate)
        {
            int maxRate = m_MaxUpdateRate;
            if (maxRate <= 0 || maxRate == Int32.MinValue) maxRate = MAX_UPDATE_RATE_ISO1745;

            if (updateRate % maxRate != 0)
            {
                return ((updateRate / maxRate) + 1) * maxRate;
            }

            // Only exact multiples of maxRate get here. This catches zero and negative multiples
            // and returns maxRate for them.
            if (updateRate <= 0) return maxRate;

            return updateRate;
        }


        /// <summary>
        /// Puts the message into the in-memory buffer and rolls over the debug file once a day. If
        /// the message type passes the DebugOutputMode bit mask, it also queues the message for
        /// OnDebugOutput and, if enabled, for mail. The whole body runs in a try whose catch
        /// discards the exception, so logging never throws to the caller.
        /// </summary>
        public void AddMessageToLogFile(short MessageType, string logMessage)
        {
            try
            {
                // die Messages in einen Puffer speichern
                int debugMessageLenth = AddMessageToBuffer(MessageType, logMessage);

                // Once the rollover time has passed, DebugInfo replaces the log file, appending or
                // not according to AppendToDebugFile. When it reports success, a debug line with
                // the last check ticks is written.
                if (HighResClock.UtcNowTicks > m_TimeForNewLogFile.Ticks)
                {
                    if (m_dbg.DeleteLogFileAndCreateNewOne(m_ConfigServer.AppendToDebugFile))
                    {
                        TordeVel.DebugInfo.AddMessageToLogFile((short)ErrorLevel.DEBUG,
                            "(HW-DBG: " + m_dbg.m_LastCheckTicks + ")", HighResClock.Now);
                    }
                    // The next rollover is set one day ahead whether or not the replacement
                    // succeeded.
                    m_TimeForNewLogFile = HighResClock.UtcNow.AddDays(1);   // neuen Termin eine Tag hoeher setzen
                }

                if (m_dbg == null)
                    return;

                // MessageType is tested as a bit flag against this mask. With mode 0, the default
                // from Initialize, no message is queued for the file, although every message has
                // already reached the buffer above.
                int DebugOutputMode = ConfigServer.DebugOutputMode;

                if ((DebugOutputMode & MessageType) == 0)
                {
                    return;  // ausgeblendet
                }

                // Enqueued under the same SyncRoot that OnDebugOutput holds while it empties the
                // queue.
                lock (m_LogQueue.SyncRoot)
                {
                    LOGGING loggingMessage = new LOGGING();
                    loggingMessage.Type = MessageType;
                    loggingMessage.Message = logMessage;
                    loggingMessage.MsgTime = HighResClock.Now;
                    m_LogQueue.Enqueue(loggingMessage);
                }

                // A mail line needs both Active and Message to be set and is only made for ERROR,
                // DEBUG and WARNING types. These are tagged [E], [I] and [W] as in the buffer
                // format.
                if (m_Maildata.Active)
                {
                    lock (m_MailQueue)
                    {
                        if (m_Maildata.Message)
                        {
                            if ((MessageType == (short)ErrorLevel.ERROR) ||
                                (MessageType == (short)ErrorLevel.DEBUG) ||
                                (MessageType == (short)ErrorLevel.WARNING))
                            {
                                string sMaildata = "[ " +
                                    HighResClock.Now.ToString("dd.MM.yyyy HH:mm:ss.fffffff") +
                                    " ] " +
                                    ((MessageType == (short)ErrorLevel.ERROR) ? "[E] " :
                                    ((MessageType == (short)ErrorLevel.DEBUG) ? "[I] " : "[W] ")) +
                                    logMessage;
                                m_MailQueue.Enqueue(sMaildata);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                String str = ex.Message;
            }
        }

        /// <summary>
        /// Formats the message with a timestamp and a type tag, appends it to the static
        /// lastMessages list and returns the new length of the list.
        /// </summary>
        private int AddMessageToBuffer(short MessageType, string logMessage)
        {
            // Format (Datum Zeit Typ MessageStr)
            // [ 02.10.2015 09:30:00.56120400 ] [I] ' KSC ' released

            string ss = "";
            string str = "[ " + HighResClock.Now.ToString("dd.MM.yyyy HH:mm:ss.fffffff") + " ] ";
            // Any type other than these four is tagged [U].
            switch (MessageType)
            {
                case (short)ErrorLevel.OPCEVENT:           ss = str + "[D] "; break;
                case (short)ErrorLevel.ERROR:              ss = str + "[E] "; break;
                case (short)ErrorLevel.DEBUG:              ss = str + "[I] "; break;
                case (short)ErrorLevel.WARNING:            ss = str + "[W] "; break;
                default:                                ss = str + "[U] "; break;
            }
            string[] arrayStr = logMessage.Split('\\');
            // A message containing ":\" is stored as one line. Otherwise each backslash-separated
            // piece becomes its own line: the first piece gets the timestamp and tag prefix, the
            // others get leading spaces instead. For "a\b" two lines are added, the prefixed "a"
            // and an indented "b".
            if (logMessage.IndexOf(@":\") != -1)
            {
                ss = ss + logMessage;
                lastMessages.Add(ss);
                // When the list passes 150 lines, the oldest 50 are removed, so after each
                // addition it holds at most 150 lines.
                if (lastMessages.Count > 150)
                    lastMessages.RemoveRange(0, 50);
            }
            else
            {
                int i = 0;
                foreach (string xx in arrayStr)
                {
                    if (i == 0)
                        ss = ss + xx;
                    else
                        ss = "                                    " + xx;
                    i++;

                    lastMessages.Add(ss);
                    if (lastMessages.Count > 150)
                        lastMessages.RemoveRange(0, 50);
                }
            }
            

            return lastMessages.Count;
        }

        /// <summary>
        /// Removes and returns the oldest buffered line, or null when the buffer is empty.
        /// </summary>
        public static string GetMessageFromBuffer()
        {
             string str = null;

            if (lastMessages.Count > 0)
            {
                str = (string)lastMessages[0];
                lastMessages.RemoveAt(0);
            }

            return str;
        }


        /// <summary>
        /// When mail is active, queues one mail line for an alarm. AlarmIn covers entries with a
        /// positive AlarmStatus and AlarmOut covers entries with status 0; other combinations queue
        /// nothing.
        /// </summary>
        public void AddAlarmToMailQueue(TordeVel.ALARMCHANNEL alr, Opc.Da.Quality quality)
        {
            try
            {
                if (m_Maildata.Active)
                {
                    lock (m_MailQueue)
                    {
                        if (((m_Maildata.AlarmIn) && (alr.AlarmStatus > 0)) ||
                            ((m_Maildata.AlarmOut) && (alr.AlarmStatus == 0)))
                        {
                            // dwNanoSec is added as ticks to the alarm time to form the timestamp
                            // printed in the line.
                            DateTime dt = alr.DateAndTime.AddTicks(alr.dwNanoSec);
                            string qs = quality.ToString();
                            string sMaildata = "[ " +
                                dt.ToString("dd.MM.yyyy HH:mm:ss.fffffff") +
                                " ] " + alr.Itemname + " : " + alr.MeasValue.ToString() + " | "
                                + qs + " | " + alr.AlarmText;
                            m_MailQueue.Enqueue(sMaildata);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                String str = ex.Message;
            }
        }

        public int GetOutputMode()
        {
            return m_ConfigServer.DebugOutputMode;
        }

        /// <summary>
        /// On finalization, marks the cache disposed and stops every history thread that is still
        /// running.
        /// </summary>
        ~Cache()
        {
            m_disposed = true;
            int i;
            foreach (Thread thread in m_UpdateHisThreads)
            {
                // A group that is not saving is aborted at once. A group in the middle of
                // SaveHistoryNow gets up to 100 checks 20 ms apart, about 2 s, to finish, and is
                // then aborted in any case.
                if (thread.IsAlive)
                {
                    // pruefen ob aktiv
                    if (!((bool)m_HisActive[thread.Name]))
                    {
                        thread.Abort();
                    }
                    else
                    {
                        for (i = 0; i < 100; i++)
                        {
                            HighResClock.Sleep(20);
                            if (!((bool)m_HisActive[thread.Name]))
                            {
                                break;                                
                            }
                        }
                        thread.Abort();                        
                    }                    
                }

            }
        }


        /// <summary>
        /// Get the locals supported by the server instance.
        /// </summary>
        /// <value></value>
        public string[] SupportedLocales
        {
            // First counts the non-empty locale slots to size the array, then fills it in the
            // order default, 2, 3, 4. If none is configured, the result is de and en.
            get
            {
                short count = 0;
                if ((m_ConfigServer.DefaultLocale != null) && (m_ConfigServer.DefaultLocale.Length > 0))
                {
                    count++;
                }
                if ((m_ConfigServer.Locale2 != null) && (m_ConfigServer.Locale2.Length > 0))
                {
                    count++;
                }
                if ((m_ConfigServer.Locale3 != null) && (m_ConfigServer.Locale3.Length > 0))
                {
                    count++;
                }
                if ((m_ConfigServer.Locale4 != null) && (m_ConfigServer.Locale4.Length > 0))
                {
                    count++;
                }

                if (count > 0)
                {
                    string[] supportedLocaleIDs = new string[count];
                    count = 0;
                    if ((m_ConfigServer.DefaultLocale != null) && (m_ConfigServer.DefaultLocale.Length > 0))
                    {
                        supportedLocaleIDs[count++] = m_ConfigServer.DefaultLocale;
                    }
                    if ((m_ConfigServer.Locale2 != null) && (m_ConfigServer.Locale2.Length > 0))
                    {
                        supportedLocaleIDs[count++] = m_ConfigServer.Locale2;
                    }
                    if ((m_ConfigServer.Locale3 != null) && (m_ConfigServer.Locale3.Length > 0))
                    {
                        supportedLocaleIDs[count++] = m_ConfigServer.Locale3;
                    }
                    if ((m_ConfigServer.Locale4 != null) && (m_ConfigServer.Locale4.Length > 0))
                    {
                        supportedLocaleIDs[count++] = m_ConfigServer.Locale4;
                    }

                    return supportedLocaleIDs;
                }
                else
                {
                    string[] supportedLocaleIDs = new string[2];
                    supportedLocaleIDs[0] = "de";
                    supportedLocaleIDs[1] = "en";

                    return supportedLocaleIDs;
                }
            }
        }


        /// <summary>
        /// Get the last time any item was updated.
        /// </summary>
        /// <value></value>
        public DateTime LastUpdateTime
        {
            set
            {
                // Write-only. It needs the m_status object created by Initialize.
                m_status.LastUpdateTime = value;
            }
        }

        public TordeVel.CONFIG ConfigData
        {
            get
            {
                return m_ConfigData;
            }
        }

        public TordeVel.CONFIGSERVER ConfigServer
        {
            get
            {
                return m_ConfigServer;
            }
        }


        /// <summary>
        /// Copies the server, general and mail configuration into this cache, applying defaults and
        /// ranges. It then starts the mail thread when mail is active and creates the debug file
        /// writer. Initialize must have run first.
        /// </summary>
        public void SetConfigData(TordeVel.CONFIGSERVER config, TordeVel.CONFIG cnfData,
                                                TordeVel.EMAILDATA mailData)
        {
            m_ConfigServer.OPCServerType = config.OPCServerType;
            // Empty locales 1 and 2 fall back to de and en. Locales 3 and 4 are copied as they are
            // and may stay empty, which SupportedLocales skips.
            m_ConfigServer.DefaultLocale = (config.DefaultLocale != null) && (config.DefaultLocale.Length > 0) ? config.DefaultLocale : "de";
            m_ConfigServer.Locale2 = (config.Locale2 != null) && (config.Locale2.Length > 0) ? config.Locale2 : "en";
            m_ConfigServer.Locale3 = config.Locale3;
            m_ConfigServer.Locale4 = config.Locale4;
            m_ConfigServer.Separator = config.Separator;
            m_ConfigServer.DebugOutputMode = config.DebugOutputMode;
            m_ConfigServer.DebugFileName = (config.DebugFileName != null) && (config.DebugFileName.Length > 0) ? config.DebugFileName : "MSIOPCDaServer.log";
            m_ConfigServer.AppendToDebugFile = config.AppendToDebugFile;
            m_ConfigServer.Testmode = config.Testmode;
            m_ConfigServer.DbFormat = config.DbFormat;
            m_ConfigServer.HisMode = config.HisMode;
            m_ConfigServer.ReadOptimationModbus = config.ReadOptimationModbus;
            m_ConfigServer.TestModeDelay = config.TestModeDelay;
            m_ConfigServer.SleepAfterRead = config.SleepAfterRead;
            m_ConfigServer.SqlServer = config.SqlServer;
            m_ConfigServer.SqlSecurity = config.SqlSecurity;
            m_ConfigServer.SqlUserInstance = config.SqlUserInstance;
            m_ConfigServer.SqlTimeout = config.SqlTimeout;
            // The retry time is kept only in the range 15 to 599. Any other value, such as 10 or
            // 600, becomes 120. The same rule is applied to the CONFIG copy below.
            m_ConfigServer.DeviceRetryTime = ((config.DeviceRetryTime >= 15) && (config.DeviceRetryTime < 600)) ? config.DeviceRetryTime : 120;
            m_ConfigServer.DisableHighResClock = config.DisableHighResClock;
            // HighResClock.Disabled is static, so this setting affects every user of the clock in
            // the process.
            TordeVel.HighResClock.Disabled = config.DisableHighResClock;
            m_ConfigServer.AlarmAck = config.AlarmAck;
            m_ConfigServer.Config = config.Config;
            m_ConfigServer.Exit = config.Exit;

            m_ConfigData.dtUpdate = cnfData.dtUpdate;
            m_ConfigData.szAlrDir = cnfData.szAlrDir;
            m_ConfigData.szAuthor = cnfData.szAuthor;
            m_ConfigData.szBaseDir = cnfData.szBaseDir;
            m_ConfigData.szBatchDir = cnfData.szBatchDir;
            m_ConfigData.szDataDir = cnfData.szDataDir;
            m_ConfigData.szHisDir = cnfData.szHisDir;
            m_ConfigData.szName = cnfData.szName;
            m_ConfigData.szPicDir = cnfData.szPicDir;
            m_ConfigData.szRepDir = cnfData.szRepDir;
            m_ConfigData.DeviceRetryTime = 
                        ((cnfData.DeviceRetryTime >= 15) && (cnfData.DeviceRetryTime < 600)) ? cnfData.DeviceRetryTime : 120;
            m_ConfigData.DisableHighResClock = cnfData.DisableHighResClock;
            m_ConfigData.AlarmAck = cnfData.AlarmAck;
            m_ConfigData.Config = cnfData.Config;
            m_ConfigData.Exit = cnfData.Exit;

            m_Maildata.Account = mailData.Account;
            m_Maildata.Active = mailData.Active;
            m_Maildata.AlarmIn = mailData.AlarmIn;
            m_Maildata.AlarmOut = mailData.AlarmOut;
            m_Maildata.Attachment = mailData.Attachment;
            m_Maildata.DisplayName = mailData.DisplayName;
            m_Maildata.EmailTo = mailData.EmailTo;
            m_Maildata.EmailToBCC = mailData.EmailToBCC;
            m_Maildata.EmailToCC = mailData.EmailToCC;
            m_Maildata.Maxtime = mailData.Maxtime;
            m_Maildata.Message = mailData.Message;
            m_Maildata.Password = mailData.Password;
            m_Maildata.Port = mailData.Port;
            m_Maildata.ReplyAddress = mailData.ReplyAddress;
            m_Maildata.SMTPServer = mailData.SMTPServer;
            m_Maildata.Subject = mailData.Subject;
            m_Maildata.szName = mailData.szName;
                       
            // Each call made with mail active starts another OnSendEMails thread and adds it to
            // m_mailThreads.
            if (m_Maildata.Active)
            {
                Thread maildataThread = new Thread(new ThreadStart(OnSendEMails));
                maildataThread.Start();
                m_mailThreads.Add(maildataThread);
            }

            // The browse tree separator follows the configuration. Browse copies it again on every
            // call.
            if (m_addressSpace != null)
                m_addressSpace.Separator = m_ConfigServer.Separator;

            string szBaseDir = cnfData.szBaseDir;
            // Without a base directory, the CodeBase of the executing assembly is passed to
            // DebugInfo instead.
            if ((szBaseDir == null) || (szBaseDir.Trim() == ""))
                szBaseDir = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;

            // DebugInfo gets the file name, output mode and append flag from the config argument
            // as passed in, not from the defaulted copies above.
            m_dbg = new TordeVel.DebugInfo(config.DebugFileName, szBaseDir, "PELRAVEL-NICE-SERVER",
                                                    config.DebugOutputMode, config.AppendToDebugFile);

            // This line reads m_status, so Initialize must have run before this call.
            TordeVel.DebugInfo.AddMessageToLogFile((short)ErrorLevel.DEBUG, 
                m_status.VendorInfo + " Version= " + m_status.ProductVersion, HighResClock.Now);
        }

        /// <summary>
        /// Returns 0 until SetConfigData has created m_dbg.
        /// </summary>
        public long GetLastLizenzChecktime()
        {
            if (m_dbg != null)
                return m_dbg.m_LastCheckTicks;

            return 0;
        }

        /// <summary>
        /// Appends text to the vendor string. Failures, such as a missing status object before
        /// Initialize, are ignored.
        /// </summary>
        public void ChangeStatusInfo(string szAddVendorinfo)
        {
            try
            {
                m_status.VendorInfo = m_status.VendorInfo + szAddVendorinfo;
            }
            catch
            { }
        }


        /// <summary>
        /// Initializes the cache with default values.
        /// </summary>
        public virtual void Initialize()
        {
            // Under thisLock, creates the resource manager and the status object, sets locale and
            // debug defaults, and starts the debug output thread. It throws once the cache is
            // disposed.
            lock (thisLock)
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("Opc.Da.Cache");
                }

                // get the resource manager
                Assembly assembly = Assembly.GetExecutingAssembly();
                m_resourceManager = new ResourceManager("SytaLin.Resources.MSIOPCStrings", assembly);

                // create the status object.
                m_status = new ServerStatus();
                m_status.VendorInfo = ((AssemblyDescriptionAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyDescriptionAttribute))).Description;
                m_status.ProductVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                m_status.ServerState = serverState.running;
                m_status.StatusInfo = serverState.running.ToString();
                m_status.StartTime = HighResClock.Now;
                m_status.LastUpdateTime = DateTime.MinValue;
                m_status.CurrentTime = HighResClock.Now;

                // Standardbelegung wenn keine config.xml
                m_ConfigServer.DefaultLocale = "de";
                m_ConfigServer.Locale2 = "en";
                m_ConfigServer.Locale3 = "";
                m_ConfigServer.Locale4 = "";
                // These defaults hold until SetConfigData replaces them. Mode 0 keeps every
                // message out of the file queue.
                m_ConfigServer.DebugOutputMode = 0;
                m_ConfigServer.DebugFileName = "MSIOPCDaServer.log";
                m_ConfigServer.AppendToDebugFile = false;


                try  //Datum der Dateiversion
                {
                    string AssFileVersion = ((AssemblyFileVersionAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyFileVersionAttribute))).Version;
                    // DefaultLocale was set to "de" just above, so the German label is the one
                    // appended here.
                    if (m_ConfigServer.DefaultLocale == "de")
                    {
                        m_status.VendorInfo = m_status.VendorInfo + "; Dateiversion = " + AssFileVersion;
                    }
                    else
                    {
                        m_status.VendorInfo = m_status.VendorInfo + "; File version = " + AssFileVersion;
                    }
                }
                catch
                { }

                // schreibt die gepufferten Meldungen zyklisch in die Debug-Datei
                Thread debugOutputThread = new Thread(new ThreadStart(OnDebugOutput));
                // The thread runs OnDebugOutput until it sees m_disposed. Each call to Initialize
                // starts a new thread, and only the latest is kept in m_debugOutputThread.
                debugOutputThread.Start();
                m_debugOutputThread = debugOutputThread;
            }
        }

        /// <summary>
        /// Returns the string embedded in the PELRAVEL.OPC.DAServer.NICE to display status code results.
        /// </summary>
        /// <param name="name">The name of the string.</param>
        /// <returns>The string if found; the sting name if not.</returns>
        public string GetString(string name, string locale)
        {
            // Looks up a resource string for a locale. An empty locale uses DefaultLocale, and a
            // culture name that cannot be created falls back to the invariant culture. The name
            // itself is returned only when the lookup throws, for example before Initialize has
            // created the resource manager.
            CultureInfo culture = null;

            if ((locale == null) || (locale.Trim() == ""))
            {
                locale = m_ConfigServer.DefaultLocale;
            }
            try
            {
                culture = new CultureInfo(locale);
            }
            catch
            {
                culture = new CultureInfo("");
            }

            try
            {
                return m_resourceManager.GetString(name, culture);
            }
            catch
            {
                return name;
            }
        }


        /// <summary>
        /// Increments the reference count under thisLock and returns the new value. It throws once
        /// the cache is disposed.
        /// </summary>
        public int AddRef()
        {
            int refs;

            lock (thisLock)
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("Opc.Da.Cache");
                }

                refs = ++m_refs;
            }

            return refs;
        }

        /// <summary>
        /// Decrements the reference count under thisLock and returns the new value. Nothing in this
        /// method acts on a count of zero.
        /// </summary>
        public int Release()
        {
            int remainingRefs;

            lock (thisLock)
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("Opc.Da.Cache");
                }

                remainingRefs = --m_refs;
            }

            return remainingRefs;
        }


        /// <summary>
        /// Returns the server status.
        /// </summary>
        public ServerStatus GetStatus()
        {
            // Returns a new status object, after first recomputing ServerState on m_status from
            // the license. Arithmetic or mixed mode gives test, and so does license 99 with
            // Testmode 1. GALMEVIA gives noConfig until a config is loaded and at least one item
            // exists, then running. Any other license gives suspended.
            ServerStatus status;

            lock (thisLock)
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("Opc.Da.Cache");
                }

                status = new ServerStatus();

                status.VendorInfo = m_status.VendorInfo;
                status.ProductVersion = m_status.ProductVersion;

                if ((m_License == (short)SYSTEMTYPES.MSIARITHMETIK) || 
                    (m_License == (short)SYSTEMTYPES.MIXEDMODE))
                {
                    m_status.ServerState = serverState.test;   // Arithmetic- or Demomodus
                    m_status.StatusInfo = "serverState.test";
                }
                else if ((m_License == (short)99) && (ConfigServer.Testmode == 1))  // nur Testmode ( für HW )
                {
                    m_status.ServerState = serverState.test;   // Testmodus
                    m_status.StatusInfo = "serverState.test";
                }
                else if (m_License == (short)SYSTEMTYPES.GALMEVIA)
                {
                    if ((m_ConfigLoaded == false) || (m_items.Count < 1))
                    {
                        m_status.ServerState = serverState.noConfig;  // connected to PLC, but no config loaded
                        m_status.StatusInfo = "serverState.noConfig";
                    }
                    else
                    {
                        m_status.ServerState = serverState.running;   // config loaded
                        m_status.StatusInfo = "serverState.running";
                    }
                }
                else
                {
                    m_status.ServerState = serverState.suspended;   // NoLicense or optional System                    
                    m_status.StatusInfo = "serverState.suspended";
                }

                status.ServerState = m_status.ServerState;
                status.StatusInfo = m_status.StatusInfo;
                status.StartTime = m_status.StartTime;
                status.LastUpdateTime = m_status.LastUpdateTime;
                // CurrentTime is set from the clock on every call instead of being copied.
                status.CurrentTime = HighResClock.Now;
            }

            return status;
        }

        /// <summary>
        /// Browses the available items.
        /// </summary>
        /// <param name="itemID">The item id to browse.</param>
        /// <param name="filters">The filters to apply to the browse.</param>
        /// <param name="position">Stores the browse position returned by a previous call.</param>
        /// <returns>A list of references that meet the filter criteria.</returns>
        public Opc.Da.BrowseElement[] Browse(ItemIdentifier itemID, BrowseFilters filters, ref Opc.Da.BrowsePosition position)
        {
            // Lists the children of a tree location, filtered by the browse filters. It returns at
            // most MaxElementsReturned elements and hands back a position object when more remain.
            lock (thisLock)
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("Opc.Da.Cache");
                }

                m_addressSpace.Separator = m_ConfigServer.Separator;

                // use the root object as the default starting point.
                BrowseElement parent = m_addressSpace;

                // lookup the object corresponding to the item id provided.
                string itemName = (itemID != null) ? itemID.ItemName : null;         
                // A named start point must exist in the tree. If it does not, the name is tried as
                // "item:property": when the base item exists, an empty list is returned because
                // properties have no children; otherwise E_UNKNOWN_ITEM_NAME is thrown.
                if (itemName != null && itemName.Length > 0)
                {
                    parent = (BrowseElement)m_addressSpace.Find(itemName);

                    if (parent == null)
                    {
                        // could be a property name
                        PropertyID propertyID = Property.VALUE;
                        string baseItemID = LookupProperty(itemName, out propertyID);

                        if (baseItemID != null)
                        {
                            parent = (BrowseElement)m_addressSpace.Find(baseItemID);
                        }

                        if (parent == null)
                        {
                            throw new ResultIDException(ResultID.Da.E_UNKNOWN_ITEM_NAME);
                        }

                        return new Opc.Da.BrowseElement[0];
                    }
                }

                // check if there are any children to return.
                if (parent.Count == 0)
                {
                    return new Opc.Da.BrowseElement[0];
                }

                // REMARK: the cache would store a table of elements to browse and 
                // another table with the matches because the client might bail out at
                // any time and the position enuemrator cannot be relied upon to cleanup.
                //
                // For this example, the helper class is used to store the actual 
                // position enumerator in the object the client stores for us.

                // process continuation points.
                int index = 0;

                // The index saved by a previous call becomes the start. The old position is
                // disposed and cleared, so a new one is handed back only if elements remain after
                // this call.
                if (position != null)
                {
                    index = ((BrowsePosition)position).Index;
                    position.Dispose();
                    position = null;
                }

                // construct list of matching items.
                ArrayList matches = new ArrayList();

                for (int ii = index; ii < parent.Count; ii++)
                {
                    BrowseElement child = parent.Child(ii);

                    // return branches only if the item ID is defined.
                    if (filters.BrowseFilter == browseFilter.branch)
                    {
                        // Under the branch filter, a child without children of its own is skipped.
                        if (child.Count == 0)
                        {
                            continue;
                        }
                    }

                    // look up the cache item for the element.
                    CacheItem cacheItem = (CacheItem)m_items[child.ItemID];

                    // Under the item filter, a child without a cache entry is skipped.
                    if (filters.BrowseFilter == browseFilter.item)
                    {
                        if (cacheItem == null)
                        {
                            continue;
                        }
                    }

                    //Filter auf PELRAVEL_Internals
                    //es wird ein Item in dsn Konfig.xml angelegt, PELRAVEL_Internals/EnableSpecialBrowse
                    //es erlaubt den OPC-Client den Zugriff auf die erw. Alarme in <InIactive>
                    CacheItem pelravelItemTrue = (CacheItem)m_items["PELRAVEL_Internals/EnableSpecialBrowse"];
                    // Internal elements are shown only while the EnableSpecialBrowse item reads
                    // S_OK, Good quality and value 1. That item is read again for every child.
                    bool bTrueValue = false;
                    if (pelravelItemTrue != null)
                    {                      
                        ItemValueResult ivTrue = pelravelItemTrue.Read(Property.VALUE);

                        if ((ivTrue.ResultID == ResultID.S_OK) && (ivTrue.Quality == Quality.Good) &&
                            (System.Convert.ToInt16(ivTrue.Value) == (int)1))
                        {
                            bTrueValue = true;
                        }
                        else
                        {
                            bTrueValue = false;
                        }
                    }

                    if (!(bTrueValue))
                    {
                        // The IndexOf test also matches "PELRAVEL_Internals" anywhere in the path,
                        // so nested elements are hidden too.
                        if ((child.BrowsePath == "PELRAVEL_Internals") || (child.BrowsePath.IndexOf("PELRAVEL_Internals") != -1))
                        {
                            continue;
                        }
                    }
                    // Ende Filter auf PELRAVEL_Internals

                    if (filters.ElementNameFilter != null && filters.ElementNameFilter.Length > 0)
                    {
                        // The element name filter is matched against the child's name by
                        // Opc.Convert.Match; children that do not match are skipped.
                        if (!Opc.Convert.Match(child.Name, filters.ElementNameFilter, true))
                        {
                            continue;
                        }
                    }

                    //Filter für Viewer
                    if (cacheItem != null)
                    {
                        // Vendor filters apply only to elements with a cache entry. MSIFUNCTION
                        // and HISGROUP drop items whose property is null or empty, and VIEWERITEMS
                        // drops items whose INVIEWERVISIBLE is null or false. An item for which no
                        // property comes back passes, and any other filter string drops nothing.
                        if (filters.VendorFilter != null)
                        {
                            // Filter for MSIFUNCTION
                            if (filters.VendorFilter == "MSIFUNCTION")
                            {
                                Opc.Da.BrowseElement child1 = new Opc.Da.BrowseElement();
                                Opc.Da.PropertyID[] properties1 = new Opc.Da.PropertyID[1];
                                properties1[0] = Opc.Da.Property.MSIFUNCTION;
                                child1.Properties = this.GetProperties(cacheItem, properties1, true);

                                if ((child1.Properties.Length > 0))
                                {
                                    if (child1.Properties[0].Value == null)
                                        continue;
                                    string sPropVal = (string)child1.Properties[0].Value;
                                    if (string.IsNullOrEmpty(sPropVal))
                                        continue;
                                }
                            }


                            // Filter for VIEWERITEMS
                            if (filters.VendorFilter == "VIEWERITEMS")
                            {
                                Opc.Da.BrowseElement child1 = new Opc.Da.BrowseElement();
                                Opc.Da.PropertyID[] properties1 = new Opc.Da.PropertyID[1];
                                properties1[0] = Opc.Da.Property.INVIEWERVISIBLE;
                                child1.Properties = this.GetProperties(cacheItem, properties1, true);

                                if ((child1.Properties.Length > 0))
                                {
                                    if (child1.Properties[0].Value == null)
                                        continue;
                                    bool bViewerVisible = (bool)child1.Properties[0].Value;
                                    if (bViewerVisible == false)
                                        continue;
                                }
                            }


                            // Filter for HISGROUP
                            if (filters.VendorFilter == "HISGROUP")
                            {
                                Opc.Da.BrowseElement child1 = new Opc.Da.BrowseElement();
                                Opc.Da.PropertyID[] properties1 = new Opc.Da.PropertyID[1];
                                properties1[0] = Opc.Da.Property.HISGROUP;
                                child1.Properties = this.GetProperties(cacheItem, properties1, true);

                                if ((child1.Properties.Length > 0))
                                {
                                    if (child1.Properties[0].Value == null)
                                        continue;
                                    string sPropVal = (string)child1.Properties[0].Value;
                                    if (string.IsNullOrEmpty(sPropVal))
                                        continue;
                                }
                            }
                        }
                    }
                    

                    // create the return value.
                    Opc.Da.BrowseElement element = new Opc.Da.BrowseElement();

                    element.Name = child.Name;
                    element.ItemName = child.ItemID;
                    element.ItemPath = null;
                    // IsItem depends on a cache entry and HasChildren on the tree, so one element
                    // can be both.
                    element.IsItem = (cacheItem != null);
                    element.HasChildren = (child.Count > 0);
                    element.Properties = null;

                    // fetch properties.
                    if (filters.ReturnAllProperties || filters.PropertyIDs != null)
                    {
                        // Properties are fetched when all are requested or when a list is given.
                        // For ReturnAllProperties, null is passed, which means every available
                        // property.
                        element.Properties = GetProperties(cacheItem, (filters.ReturnAllProperties) ? null : filters.PropertyIDs, filters.ReturnPropertyValues);
                    }

                    // add to list of matching elements.
                    matches.Add(element);

                    // save position if max results hit.
                    if (filters.MaxElementsReturned > 0 && matches.Count >= filters.MaxElementsReturned)
                    {
                        // more elements available - save continuation point.
                        if (ii + 1 < parent.Count)
                        {
                            // With MaxElementsReturned 10, 25 children and no filtering, the first
                            // call returns children 0 to 9 with Index 10, the next returns 10 to
                            // 19 with Index 20, and the last returns 20 to 24 with no position.
                            position = new BrowsePosition(itemID, filters);
                            ((BrowsePosition)position).Index = ii + 1;
                        }

                        break;
                    }
                }

                // return the result.
                return (Opc.Da.BrowseElement[])matches.ToArray(typeof(Opc.Da.BrowseElement));
            }
        }

        /// <summary>
        /// Returns the properties for the specified item.
        /// An empty list is returned if the item does not have any properties.
        /// </summary>
        /// <param name="itemID">The item id of item whose properties are being requested.</param>
        /// <param name="propertyIDs">A list of properties to return. If null all properties are returned.</param>
        /// <param name="returnValues">if set to <c>true</c> current values are returned.</param>
        /// <returns>Item properties object.</returns>
        public ItemPropertyCollection GetProperties(ItemIdentifier itemID, PropertyID[] propertyIDs, bool returnValues)
        {
            // Returns the properties of an item under thisLock. An empty name gives
            // E_INVALID_ITEM_NAME and an unknown base item gives E_UNKNOWN_ITEM_NAME; both come
            // back in an otherwise empty collection.
            if (itemID == null)
            {
                throw new ArgumentNullException("itemID");
            }

            lock (thisLock)
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("Opc.Da.Cache");
                }

                ItemPropertyCollection properties = new ItemPropertyCollection();
                properties.ItemName = itemID.ItemName;
                properties.ItemPath = itemID.ItemPath;
                properties.ResultID = ResultID.S_OK;
                properties.DiagnosticInfo = null;

                if (itemID.ItemName == null || itemID.ItemName.Length == 0)
                {
                    properties.ResultID = ResultID.Da.E_INVALID_ITEM_NAME;
                    return properties;
                }

                // look up the item.
                CacheItem item = LookupItem(itemID.ItemName);

                if (item == null)
                {
                    properties.ResultID = ResultID.Da.E_UNKNOWN_ITEM_NAME;
                    return properties;
                }

                // With a ":<property>" suffix, the request is for properties of that property and
                // is handled only when propertyIDs is given. With null, the empty S_OK collection
                // built above is returned.
                int index = itemID.ItemName.LastIndexOf(":");
                if (index == -1)
                {   // no Property-Pid
                    // get the properties.
                    if (propertyIDs == null)
                    {
                        // Null means all available properties.
                        properties = item.GetAvailableProperties(returnValues);
                    }
                    else
                    {
                        properties = item.GetAvailableProperties(propertyIDs, returnValues);
                    }
                }
                else
                {   // get Property_Pid from itemID
                    PropertyID propertyID = Property.VALUE;
                    LookupProperty(itemID.ItemName, out propertyID);

                    if (propertyIDs != null)
                    {
                        properties = item.GetAvailablePropertyProperties(propertyIDs, returnValues,
                            itemID.ItemName, propertyID);
                    }
                }

                return properties;
            }
        }

        /// <summary>
        /// Adds the specified item to the local cache.
        /// </summary>
        /// <param name="itemID">The item id of the item.</param>
        /// <param name="device">The device of the item.</param>
        /// <returns>True if the item was successfully added.</returns>
        public bool AddItem(string itemID, IDevice device)
        {
            lock (thisLock)
            {
                // Adds a plain item with no browse tree entry. A null, empty or existing ID
                // returns false and changes nothing.
                if (itemID == null || itemID.Length == 0) return false;
                if (m_items.Contains(itemID)) return false;

                m_items[itemID] = new CacheItem(itemID, device);

                return true;
            }
        }

        /// <summary>
        /// Removes the specified item from the local cache.
        /// </summary>
        /// <param name="itemID">The item id of the item.</param>
        /// <returns>True if the item was successfully removed.</returns>
        public bool RemoveItem(string itemID)
        {
            // Removes only the cache entry; any browse tree element for the item stays in place.
            lock (thisLock)
            {
                if (itemID == null || itemID.Length == 0) return false;
                if (!m_items.Contains(itemID)) return false;

                m_items.Remove(itemID);

                return true;
            }
        }


        /// <summary>
        /// Raises the shared m_MaxUpdateRate to the minimum rate of the interface family and never
        /// lowers it. After an ISO 1745 device and then a MODBUS device it is 100, because 1 is not
        /// larger than 100.
        /// </summary>
        public void CheckIfcType(short ifctype)
        {
            short iFamilyType = IFCTYPE.GetFamilyType(ifctype);
                    
            switch (iFamilyType)
            {
                case (short)PELRAVEL_IFC_FAMILIES.PELRAVEL_FAMILY_ISO1745:                    
                    if (m_MaxUpdateRate < MAX_UPDATE_RATE_ISO1745)
                    {
                        m_MaxUpdateRate = MAX_UPDATE_RATE_ISO1745;
                    }
                    break;
                case (short)PELRAVEL_IFC_FAMILIES.PELRAVEL_FAMILY_MODBUS:
                    if (m_MaxUpdateRate < MAX_UPDATE_RATE_MODBUS)
                    {
                        m_MaxUpdateRate = MAX_UPDATE_RATE_MODBUS;
                    }
                    break;
                // DAQ and ECIII both use the PROFIBUS rate of 5 ms.
                case (short)PELRAVEL_IFC_FAMILIES.PELRAVEL_FAMILY_DAQ:            // 9
                    if (m_MaxUpdateRate < MAX_UPDATE_RATE_PROFIBUS)
                    {
                        m_MaxUpdateRate = MAX_UPDATE_RATE_PROFIBUS;
                    }
                    break;
                case (short)PELRAVEL_IFC_FAMILIES.PELRAVEL_FAMILY_ECIII:            // 11
                    if (m_MaxUpdateRate < MAX_UPDATE_RATE_PROFIBUS)
                    {
                        m_MaxUpdateRate = MAX_UPDATE_RATE_PROFIBUS;
                    }
                    break;
                // KS500 and the OPC client family share the 10 ms OPC server rate.
                case (short)PELRAVEL_IFC_FAMILIES.PELRAVEL_FAMILY_KS500:            // 12 
                case (short)PELRAVEL_IFC_FAMILIES.PELRAVEL_FAMILY_OPCCLIENT:        // 16
                    if (m_MaxUpdateRate < MAX_UPDATE_RATE_OPCSERVER)
                    {
                        m_MaxUpdateRate = MAX_UPDATE_RATE_OPCSERVER;
                    }
                    break;
                default:
                    if (m_MaxUpdateRate < MAX_UPDATE_RATE)
                    {
                        m_MaxUpdateRate = MAX_UPDATE_RATE;
                    }
                    break;
            }
        }


        /// <summary>
        /// Adds the specified item to  the local cache and links it to a location in the browse tree.
        /// </summary>
        /// <param name="browsePath">The browse path.</param>
        /// <param name="device">The device of the new item.</param>
        /// <returns>True if the item was successfully added.</returns>
        public bool AddItemAndLink(string browsePath, IDevice device)
        {
            // Inserts the browse path into the tree and stores a cache item under the element's
            // ItemID. The duplicate check is made on the path string, and the CacheItem is named
            // by the path.
            lock (thisLock)
            {
                if (browsePath == null || browsePath.Length == 0) return false;
                if (m_items.Contains(browsePath)) return false;

                // insert the item into the tree.
                BrowseElement element = m_addressSpace.Insert(browsePath);

                if (element == null)
                {
                    return false;
                }

                // add the item to the cache.
                m_items[element.ItemID] = new CacheItem(browsePath, device);

                return true;
            }
        }

        /// <summary>
        /// Adds a link to an existing item to a location in the browse tree.
        /// </summary>
        /// <param name="browsePath">The browse path.</param>
        /// <param name="itemID">The item id of the linked item.</param>
        /// <param name="device">The device of the linked item.</param>
        /// <returns>True if the link was successfully added.</returns>
        public bool AddItemAndLink(string browsePath, string itemID, uint uiPid, IDevice device)
        {
            // Links an existing item ID at another browse location. The item must already be in
            // the cache, and the entry under the new element's ItemID is replaced with a new
            // CacheItem for the linked ID.
            lock (thisLock)
            {
                if (browsePath == null || browsePath.Length == 0) return false;
                if (!(m_items.Contains(itemID))) return false;

                // insert the link into the tree.
                BrowseElement element = m_addressSpace.Insert(browsePath, itemID);

                if (element == null)
                {
                    return false;
                }

                // add the itemLink to the cache.
                m_items[element.ItemID] = new CacheItem(itemID, device);

                return true;
            }
        }

        /// <summary>
        /// Registers a device item by PID for last-value and history lookups, provided its item ID
        /// is in the cache. No lock is taken, and a later item with the same PID replaces the
        /// earlier one. History threads collect their PIDs from this table when they start, so PIDs
        /// must be added before StartHisThreads.
        /// </summary>
        public bool AddPid(DeviceItem item)
        {
            if (!(m_items.Contains(item.ItemID)))
                return false;

            m_ItemsAndPids[item.PID] = item;

            return true;
        }

        /// <summary>
        /// Removes a location in the tree and the underlying cache item.
        /// </summary>
        /// <param name="browsePath">The browse path to remove.</param>
        /// <returns>True if the browse path is valid.</returns>
        public bool RemoveItemAndLink(string browsePath)
        {      
            // Returns true for any non-empty path, whether or not it was found. When it is found,
            // both the cache entry and the tree element are removed.
            lock (thisLock)
            {
                if (browsePath == null || browsePath.Length == 0) return false;

                // lookup the element.
                BrowseElement element = m_addressSpace.Find(browsePath);

                if (element != null)
                {
                    // remove the cache item.
                    m_items.Remove(element.ItemID);

                    // remove the element from the address space tree.
                    element.Remove();
                }
                return true;
            }
        }

        /// <summary>
        /// Adds a location in the server browse tree.
        /// </summary>
        /// <param name="browsePath">The browse path.</param>
        /// <returns>True if the item path was added.</returns>
        public bool AddLink(string browsePath)
        {
            // Creates a tree location with no cache entry.
            lock (thisLock)
            {
                if (browsePath == null || browsePath.Length == 0) return false;

                BrowseElement element = m_addressSpace.Insert(browsePath);

                if (element == null)
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Removes a location in the server browse tree.
        /// </summary>
        /// <param name="browsePath">The browse path.</param>
        /// <returns>True if the item path existed.</returns>
        public bool RemoveLink(string browsePath)
        {
            // Removes the tree element but leaves any cache entry in m_items.
            lock (thisLock)
            {
                if (browsePath == null || browsePath.Length == 0) return false;

                BrowseElement element = m_addressSpace.Find(browsePath);
                if (element != null)
                {
                    // remove the element from the address space tree.
                    element.Remove();
                    return true;
                }
            
                return false;
            }
        }

        /// <summary>
        /// Removes a location without children in the server browse tree.
        /// </summary>
        /// <param name="browsePath">The browse path.</param>
        /// <returns>True if the item path existed and was empty.</returns>
        public bool RemoveEmptyLink(string browsePath)
        {
            // Removes only an element that has no children; a location that still holds elements
            // returns false.
            lock (thisLock)
            {
                if (browsePath == null || browsePath.Length == 0) return false;

                BrowseElement element = m_addressSpace.Find(browsePath);
                if ((element != null) && (element.Count == 0))
                {
                    // remove the element from the address space tree.
                    element.Remove();
                    return true;
                }

                return false;
            }
        }

        public int GetNoOfItems(bool bArithmetic)
        {
            if (bArithmetic)
                return m_NoArithmeticItems;

            return m_NoDeviceItems;
        }

        /// <summary>
        /// Returns the count from before the increment: the first call returns 0 and leaves the
        /// count at 1. No lock is taken.
        /// </summary>
        public int IncreaseNoOfItems(bool bArithmetic)
        {
            if (bArithmetic)
                return m_NoArithmeticItems++;
            else
                return m_NoDeviceItems++;
        }

        /// <summary>
        /// An ID with a ":&lt;property&gt;" suffix counts as valid when its base item exists; the
        /// property number is not checked.
        /// </summary>
        public bool IsValidItem(string itemID)
        {
            lock (thisLock)
            {
                return (LookupItem(itemID) != null);
            }
        }

        /// <summary>
        /// Reads the item from the local cache.
        /// </summary>
        /// <param name="itemID">The item id of the item.</param>
        /// <param name="reqType">The type requested by the client.</param>
        /// <returns>The item value.</returns>
        public ItemValueResult Read(string itemID, string locale, Type reqType, int maxAge)
        {
            // LastUpdateTime is set on every call, including failing ones, before the disposed
            // check.
            lock (thisLock)
            {
                m_status.LastUpdateTime = HighResClock.Now;

                if (m_disposed)
                {
                    throw new ObjectDisposedException("Opc.Da.Cache");
                }

                // check for invalid item id.
                if (itemID == null || itemID.Length == 0)
                {
                    return new ItemValueResult(itemID, ResultID.Da.E_INVALID_ITEM_NAME);
                }

                // look up the item.
                CacheItem item = LookupItem(itemID);

                if (item == null)
                {
                    return new ItemValueResult(itemID, ResultID.Da.E_UNKNOWN_ITEM_NAME);
                }

                // Only the last colon separates a property: "A:B:7" reads property 7 of item
                // "A:B".
                int index = itemID.LastIndexOf(":");
                if (index == -1)
                {   // no Property-Pid
                    return item.Read(locale, reqType, maxAge, m_supportsCOM);
                }
                

                // A non-numeric suffix is logged by LookupProperty and leaves propertyID at VALUE,
                // so the read goes to the value property.
                PropertyID propertyID = Property.VALUE;
                LookupProperty(itemID, out propertyID);
                return item.ReadPropertyValue(locale, reqType, m_supportsCOM, propertyID);
            }
        }


        /// <summary>
        /// Reads a property.
        /// </summary>
        /// <param name="itemID">The item id.</param>
        /// <param name="propertyID">The property id.</param>
        public object ReadProperty(string itemID, PropertyID propertyID)
        {
            // Returns null for an unknown item.
            lock (thisLock)
            {
                if (m_disposed)
                {
                    throw new ObjectDisposedException("Opc.Da.Cache");
                }

                CacheItem item = LookupItem(itemID);

                if (item == null)
                {
                    return null;
                }

                return item.ReadProperty(propertyID);
            }
        }


        /// <summary>
        /// Uses the same lookup as Read, but without thisLock and without setting LastUpdateTime.
        /// It returns the CacheItem's last value, with bGradient passed through.
        /// </summary>
        public ItemValueResult ReadLastvalueUnlocked(string itemID, bool bGradient)
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("Opc.Da.Cache");
            }

            // check for invalid item id.
            if (itemID == null || itemID.Length == 0)
            {
                return new ItemValueResult(itemID, ResultID.Da.E_INVALID_ITEM_NAME);
            }

            // look up the item.
            CacheItem item = LookupItem(itemID);

            if (item == null)
            {
                return new ItemValueResult(itemID, ResultID.Da.E_UNKNOWN_ITEM_NAME);
            }

            return item.ReadLastValue(bGradient);
        }


        /// <summary>
        /// PID 0 and PIDs missing from m_ItemsAndPids both give E_INVALID_ITEM_NAME. A known PID is
        /// turned into its item ID and read as in ReadLastvalueUnlocked.
        /// </summary>
        public ItemValueResult ReadLastvalueByPid(uint uiPID, bool bGradient)
        {
            string itemID = null;

            if (m_disposed)
            {
                throw new ObjectDisposedException("Opc.Da.Cache");
            }

            // check for invalid item id.
            if (uiPID == 0)
            {
                return new ItemValueResult(itemID, ResultID.Da.E_INVALID_ITEM_NAME);
            }

            if (m_ItemsAndPids.Contains(uiPID))
                itemID = ((DeviceItem)m_ItemsAndPids[uiPID]).ItemID;

            if ((itemID == null) || (itemID.Length == 0))
            {
                return new ItemValueResult(itemID, ResultID.Da.E_INVALID_ITEM_NAME);
            }

            // look up the item.
            CacheItem item = LookupItem(itemID);

            if (item == null)
            {
                return new ItemValueResult(itemID, ResultID.Da.E_UNKNOWN_ITEM_NAME);
            }

            return item.ReadLastValue(bGradient);
        }


        /// <summary>
        /// Writes the item to the local cache.
        /// </summary>
        /// <param name="itemID">The item id of the item.</param>
        /// <param name="value">The value to write.</param>
        /// <returns>Any error condition.</returns>
        public Opc.IdentifiedResult Write(string itemID, string locale, ItemValue value)
        {
            // Same checks and suffix handling as Read. LastUpdateTime is set first, and a
            // ":<property>" suffix routes the value to WritePropertyValue.
            lock (thisLock)
            {
                m_status.LastUpdateTime = HighResClock.Now;

                if (m_disposed)
                {
                    throw new ObjectDisposedException("Opc.Da.Cache");
                }

                // check for invalid item id.
                if (itemID == null || itemID.Length == 0)
                {
                    return new Opc.IdentifiedResult(itemID, ResultID.Da.E_INVALID_ITEM_NAME);
                }

                // look up the item.
                CacheItem item = LookupItem(itemID);

                if (item == null)
                {
                    return new Opc.IdentifiedResult(itemID, ResultID.Da.E_UNKNOWN_ITEM_NAME);
                }

                int index = itemID.LastIndexOf(":");
                if (index == -1)
                {   // no Property-Pid
                    return item.Write(locale, value, m_supportsCOM);
                }

                // A non-numeric suffix leaves propertyID at VALUE, so the write goes to the value
                // property.
                PropertyID propertyID = Property.VALUE;
                LookupProperty(itemID, out propertyID);
                return item.WritePropertyValue(locale, value, m_supportsCOM, propertyID);
            }
        }


        /// <summary>
        /// Fills devItem from the cache item without taking thisLock; an empty or unknown ID
        /// returns an error code and leaves devItem unchanged.
        /// </summary>
        public ResultID GetDeviceItem(string itemID, ref DeviceItem devItem)
        {
            if (m_disposed)
            {
                throw new ObjectDisposedException("Opc.Da.Cache");
            }

            // check for invalid item id.
            if (itemID == null || itemID.Length == 0)
            {
                return ResultID.Da.E_INVALID_ITEM_NAME;
            }

            // look up the item.
            CacheItem item = LookupItem(itemID);

            if (item == null)
            {
                return ResultID.Da.E_UNKNOWN_ITEM_NAME;
            }

            return item.GetDeviceItem(itemID, ref devItem);
        }


        /// <summary>
        /// Activates the subscription.
        /// </summary>
        /// <param name="subscription">The subscription.</param>
        public void ActivateSubscription(Subscription subscription)
        {
            // Activating the same subscription object twice does nothing, which keeps the
            // subscription list and the thread list the same length.
            try
            {
                lock (thisLock)
                {
                    // check if the subscription is already active.
                    for (int ii = 0; ii < m_subscriptions.Count; ii++)
                    {
                        if (Object.ReferenceEquals(subscription, m_subscriptions[ii]))
                        {
                            return;
                        }
                    }

                    // active the subscription object.
                    m_subscriptions.Add(subscription);
                    // Each subscription gets its own OnSubscriptionUpdateThread, appended at the
                    // same index as the subscription.
                    Thread thread = new Thread(new ParameterizedThreadStart(OnSubscriptionUpdateThread));
                    thread.Start(subscription);

                    m_UpdateThreads.Add(thread);
                }
            }
            catch (Exception ex)
            {
                AddMessageToLogFile((short)ErrorLevel.ERROR, "(CA3) Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Deactivates the subscription.
        /// </summary>
        /// <param name="subscription">The subscription.</param>
        public void DeactivateSubscription(Subscription subscription)
        {
            // Removes the subscription and aborts the thread at the same index. The thread entry
            // is removed only when that index holds a Thread.
            try
            {
                lock (thisLock)
                {
                    // check if the subscription is already active.
                    for (int ii = 0; ii < m_subscriptions.Count; ii++)
                    {
                        if (Object.ReferenceEquals(subscription, m_subscriptions[ii]))
                        {
                            m_subscriptions.RemoveAt(ii);

                            if ((m_UpdateThreads.Count > ii) && (m_UpdateThreads[ii].GetType() == typeof(Thread)))
                            {
                                Thread thread = (Thread)m_UpdateThreads[ii];
                                thread.Abort();
                                m_UpdateThreads.RemoveAt(ii);
                            }
                            return;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AddMessageToLogFile((short)ErrorLevel.ERROR, "(CA4) Exception: " + ex.Message);
            }
        }

        /// <summary>
        /// Passes the add or remove request to the item and returns its counter; an unknown item
        /// gives 0.
        /// </summary>
        public uint ItemInUseCount(string itemID, short sAddOrRemove)
        {
            lock (thisLock)
            {
                CacheItem item = LookupItem(itemID);

                if (item != null)
                {
                    return item.ItemInUseCounter(itemID, sAddOrRemove);
                }
                return 0;
            }
        }

        /// <summary>
        /// -1 marks an unknown item.
        /// </summary>
        public float GetItemsDeadBand(string itemID)
        {
            lock (thisLock)
            {
                CacheItem item = LookupItem(itemID);

                if (item != null)
                {
                    return item.GetItemsDeadBand(itemID);
                }
                return -1;
            }
        }

        /// <summary>
        /// Returns -1 for an unknown item or a negative rate. -9999 is the one negative value
        /// passed on to the item unchanged.
        /// </summary>
        public Int32 AdjustItemSamplingRate(string itemID, Int32 SamplingRate)
        {
            lock (thisLock)
            {
                CacheItem item = LookupItem(itemID);

                if (item == null)
                {
                    return -1;
                }

                if (SamplingRate < 0)
                {
                    if (SamplingRate != -9999) // -9999 = ignore
                        return -1;
                }

                return item.AdjustItemSamplingRate(itemID, SamplingRate);
            }
        }

        #endregion


        #region IDisposable Members

        /// <summary>
        /// Marks the cache as disposed.
        /// </summary>
        public void Dispose()
        {
            // Only sets the flag. Threads stop at their next check, and no thread is aborted here.
            lock (thisLock)
            {
                m_disposed = true;
            }
        }

        #endregion


        //====================================================================================================

        #region Private Methods

        private bool ParseItemID(string itemID, out string baseItemID, out PropertyID propertyID)
        {
            // Splits "<item>[:<number>]" into a base ID and a property. "Tank:12" gives "Tank" and
            // property 12, and "Tank" gives itself and VALUE. "Tank:x" logs the conversion error
            // and returns false, with the base set to "Tank".
            baseItemID = itemID;
            propertyID = Property.VALUE;

            // check for invalid item id.
            if (itemID == null || itemID.Length == 0)
            {
                return false;
            }

            // parse item id convention: <item-id>[:<property-id>]
            int index = itemID.LastIndexOf(":");

            if (index == -1)
            { // fall back to value
                return true;
            }
 
            baseItemID = itemID.Substring(0, index);
            try
            {
                int code = System.Convert.ToInt32(itemID.Substring(index + 1));
                propertyID = new PropertyID(code);
            }
            catch (Exception ex)
            {
                AddMessageToLogFile((short)ErrorLevel.ERROR, "(CA5) Exception: " + ex.Message);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Returns null for a null item. Otherwise returns the item's properties, all of them when
        /// propertyIDs is null, as an array for BrowseElement.Properties.
        /// </summary>
        private ItemProperty[] GetProperties(CacheItem item, PropertyID[] propertyIDs, bool returnValues)
        {
            if (item == null)
            {
                return null;
            }

            ItemPropertyCollection properties = null;

            if (propertyIDs == null)
            {
                properties = item.GetAvailableProperties(returnValues);
            }
            else
            {
                properties = item.GetAvailableProperties(propertyIDs, returnValues);
            }

            return (ItemProperty[])properties.ToArray(typeof(ItemProperty));
        }


        /// <summary>
        /// Removes everything from the last colon on before indexing m_items, so properties resolve
        /// to their item.
        /// </summary>
        private CacheItem LookupItem(string itemID)
        {
            int index = itemID.LastIndexOf(":");

            if (index == -1)
            { // no Property-Pid 
                return (CacheItem)m_items[itemID];
            }

            return (CacheItem)m_items[itemID.Substring(0, index)];
        }

        /// <summary>
        /// Returns the base item ID and parses the suffix into propertyID. Without a colon, the
        /// whole ID comes back with VALUE. A non-numeric suffix logs an error and returns null,
        /// with propertyID left at VALUE.
        /// </summary>
        private string LookupProperty(string itemID, out PropertyID propertyID)
        {
            propertyID = Property.VALUE;

            int index = itemID.LastIndexOf(":");

            if (index == -1)
            { 
                return itemID;
            }

            try
            {
                propertyID = new PropertyID(System.Convert.ToInt32(itemID.Substring(index + 1)));
            }
            catch (Exception ex)
            {
                AddMessageToLogFile((short)ErrorLevel.ERROR, "(CA6) Exception: " + ex.Message);
                return null;
            }

            return itemID.Substring(0, index);
        }


        /// <summary>
        /// Once a second, takes every queued log entry and writes them to the debug file in one
        /// batch. The write happens outside the queue lock, so messages can still be queued during
        /// file output. The loop ends when it sees m_disposed.
        /// </summary>
        private void OnDebugOutput()
        {
            try
            {
                while (true)
                {
                    LOGGING[] msgArray = null;

                    Thread.Sleep(1000);

                    lock (thisLock)
                    {
                        if (m_disposed)
                        {
                            break;
                        }
                    }
                    lock (m_LogQueue.SyncRoot)
                    {
                        // If the high-resolution clock differs from system time by 5000 ms or
                        // more, three ERROR entries describing both clocks are queued. This
                        // happens once per instance, because m_HighResolutionTime is then cleared,
                        // and these entries bypass the DebugOutputMode filter.
                        double fdiffMillisec = HighResClock.HighResolutionDiffTimespan.TotalMilliseconds;
                        if ((m_HighResolutionTime) && (fdiffMillisec >= 5000.00))
                        {
                            string[] logStr = new string[3];
                            logStr[0] = "Diff HighResClock to Systemtime = " + fdiffMillisec.ToString("0.00000") + " ms";
                            logStr[1] = "Servertime: UTC = " + HighResClock.UtcNow.ToString("dd.MM.yyyy HH.mm.ss.fff") +
                                    " ; Local = " + HighResClock.Now.ToString("dd.MM.yyyy HH.mm.ss.fff");
                            logStr[2] = "Highresolutiontimer = " + HighResClock.HighResolutionTime.ToString() + " ; Disabled = " + 
                                    HighResClock.Disabled.ToString() + " ; DiffToSystemtime = " + 
                                    HighResClock.HighResolutionDiffTimespan.TotalMilliseconds.ToString("0.00000") + " ms";
                            m_HighResolutionTime = false;

                            DateTime msgTime = HighResClock.Now;
                            for (int ii = 0; ii < 3; ii++)
                            {
                                LOGGING log = new LOGGING();
                                log.Type = (short)ErrorLevel.ERROR;
                                log.Message = logStr[ii];
                                log.MsgTime = msgTime;
                                m_LogQueue.Enqueue(log);
                            }
                        }
                        
                        // Nothing is written when the queue is empty.
                        if (m_LogQueue.Count == 0)
                            continue;

                        msgArray = new LOGGING[m_LogQueue.Count];
                        for (int ii = 0; ii < msgArray.Length; ii++)
                            msgArray[ii] = (LOGGING)m_LogQueue.Dequeue();
                    }
                    TordeVel.DebugInfo.AddMessageToLogFile(msgArray);
                }
                
            }
            catch (ThreadAbortException ex)
            {
                String str = ex.Message;
                // On abort, the entries still queued are written out before the thread ends.
                if (m_LogQueue.Count > 0)
                {
                    LOGGING[] msgArray = new LOGGING[m_LogQueue.Count];
                    for (int ii = 0; ii < msgArray.Length; ii++)
                        msgArray[ii] = (LOGGING)m_LogQueue.Dequeue();
                 
                    TordeVel.DebugInfo.AddMessageToLogFile(msgArray);
                }                
            }
        }


        /// <summary>
        /// Sends all queued mail lines as one mail per period of Maxtime seconds, with at least
        /// 1000 ms: Maxtime 0 gives 1 s and 30 gives 30 s. It stops when mail is deactivated or the
        /// cache is disposed.
        /// </summary>
        private void OnSendEMails()
        {
            int iSleepTime = m_Maildata.Maxtime * 1000;

            try
            {
                while (true)
                {
                    string[] msgArray = null;

                    if (!m_Maildata.Active)
                        break;

                    // Maxtime is read again on every pass, so a changed value takes effect at the
                    // next wait.
                    iSleepTime = m_Maildata.Maxtime * 1000;
                    if (iSleepTime < 1000)
                        iSleepTime = 1000;

                    Thread.Sleep(iSleepTime);

                    lock (thisLock)
                    {
                        if (m_disposed)
                        {
                            break;
                        }
                    }

                    lock (m_MailQueue)
                    {
                        if (m_MailQueue.Count == 0)
                            continue;

                        msgArray = new string[m_MailQueue.Count];
                        for (int ii = 0; ii < msgArray.Length; ii++)
                            msgArray[ii] = (string)m_MailQueue.Dequeue();
                    }

                    // SendMail runs outside the queue lock, so alarms and messages can still be
                    // queued while a mail is sent.
                    TordeVel.EMailClass.SendMail(m_Maildata, msgArray);
                }

            }
            catch (ThreadAbortException ex)
            {
                String str = ex.Message;
                // On abort, lines still queued are sent in one last mail.
                if (m_MailQueue.Count > 0)
                {
                    string[] msgArray = new string[m_MailQueue.Count];
                    for (int ii = 0; ii < msgArray.Length; ii++)
                        msgArray[ii] = (string)m_MailQueue.Dequeue();

                    TordeVel.EMailClass.SendMail(m_Maildata, msgArray);
                }
            }
        }

        /// <summary>
        /// Called when subscription update thread callback is called.
        /// </summary>
        private void OnUpdateAlt(object stateInfo)
        {
            // Updates all subscriptions from one loop with a shared counter. It works on a copy of
            // the list taken under thisLock, so the Update calls run without holding the lock.
            int delay = 0;
            long counter = 0;

            while (true)
            {
                // The sleep is shortened by the last pass's duration only when that duration is
                // strictly between 0 and MAX_UPDATE_RATE. With the rate at 1 ms, no
                // whole-millisecond duration is, so each pass sleeps 1 ms.
                Thread.Sleep((delay > 0 && delay < MAX_UPDATE_RATE) ? MAX_UPDATE_RATE - delay : MAX_UPDATE_RATE);

                delay = Environment.TickCount;

                ArrayList subscriptions = new ArrayList();

                lock (thisLock)
                {
                    if (m_disposed)
                    {
                        break;
                    }

                    foreach (Subscription subscription in m_subscriptions)
                    {
                        subscriptions.Add(subscription);
                    }
                }

                foreach (Subscription subscription in subscriptions)
                {
                    try
                    {
                        subscription.Update(counter, MAX_UPDATE_RATE);
                    }
                    catch (Exception ex)
                    {
                        AddMessageToLogFile((short)ErrorLevel.ERROR, "(CA1) Exception: " + ex.Message);
                    }
                }

                // Duration of this pass in milliseconds from Environment.TickCount, used for the
                // next sleep.
                delay = Environment.TickCount - delay;
                counter++;
            }
        }

        /// <summary>
        /// Loop for one subscription, started by ActivateSubscription. After an initial 20 ms wait,
        /// it repeatedly sleeps, then calls Update with a rising counter and MAX_UPDATE_RATE. It
        /// stops when the cache is disposed or the thread is aborted.
        /// </summary>
        private void OnSubscriptionUpdateThread(object data)
        {
            int delay = 0;
            long counter = 0;
            int iSleepMsec = MAX_UPDATE_RATE;
            int iNextRateMs = MAX_UPDATE_RATE;
            int iwaitUntilNextUpdate = 20;    // default

            Subscription subscription = null;
            bool bErrorCatched = false;

            // The exact type is compared, so only an instance of Subscription itself starts the
            // loop; any other argument returns at once.
            if (data != null && data.GetType() == typeof(Subscription))
            {
                subscription = (Subscription)data;
            }

            if (subscription == null)
            {
                return;
            }

            HighResClock.Sleep(iwaitUntilNextUpdate);
            while (true)
            {

                #region Determine_SleepTime
                // calculate the sleep time for the next update
                iwaitUntilNextUpdate = 20;
                // The wait is MAX_UPDATE_RATE minus the last pass time when that time is strictly
                // between 0 and the rate, capped at 20. With the rate at 1, this gives 1 ms.
                iNextRateMs = Math.Max(iNextRateMs, 1);

                // calculate rest-time for the next Update
                iwaitUntilNextUpdate = (delay > 0 && delay < MAX_UPDATE_RATE) 
                    ? MAX_UPDATE_RATE - delay : MAX_UPDATE_RATE;
                // not wait longer than the current update-rate
                iwaitUntilNextUpdate = (iwaitUntilNextUpdate > 20) ? 20 : iwaitUntilNextUpdate;
                #endregion


                HighResClock.Sleep(iwaitUntilNextUpdate);

                delay = Environment.TickCount;

                if (m_disposed)
                {
                    break;
                }

                iSleepMsec = 20;  // time to wait for next run
                iNextRateMs = int.MaxValue; // max wait-time for this thread 

                try
                {
                    // Update's return value is stored in iSleepMsec, and the smaller of it and
                    // int.MaxValue in iNextRateMs.
                    iSleepMsec = subscription.Update(counter, MAX_UPDATE_RATE);
                    iNextRateMs = Math.Min(iNextRateMs, iSleepMsec);
                }
                catch (ThreadAbortException ex)
                {
                    // DeactivateSubscription aborts this thread; the abort ends the loop here.
                    String str = ex.Message;
                    bErrorCatched = true;
                    break;    // thread should be stopped
                }
                catch (Exception ex)
                {
                    // Other failures are logged and the loop continues.
                    if (!bErrorCatched)
                        AddMessageToLogFile((short)ErrorLevel.ERROR, "(CA2) Exception: " + ex.Message);
                }

                delay = Environment.TickCount - delay;
                counter++;
            }
        }



        /// <summary>
        /// History group name to PELRAVELOpcHistory, filled by InitHisGroups.
        /// </summary>
        public Hashtable m_HisGroups = null;
        /// <summary>
        /// History group name to a flag that is true only while that group's SaveHistoryNow runs;
        /// the finalizer waits on it.
        /// </summary>
        Hashtable m_HisActive = null;
        /// <summary>
        /// Loop for one history group. At each save time it decides whether to save, builds a
        /// HISCHANNEL for each of the group's PIDs from the last values, and asks the group to
        /// store them. An optional alarm bit and the deadband test gate each save, and until the
        /// first save every value carries the server start time and a bad quality.
        /// </summary>
        void OnHisGroupUpdateThread(Object data)
        {
            int delay = 0;
            bool bErrorCatched = false;
            string strGroupName = "";

            PELRAVELOpcHistory hisGroup;
            ArrayList pidArray = new ArrayList();
            double fLastSleepMs;
            try
            {
                if (data != null && data.GetType() == typeof(string))
                {
                    strGroupName = (string)data;
                }
                if (String.IsNullOrEmpty(strGroupName))
                {
                    return;
                }

                if (!(m_HisGroups.ContainsKey(strGroupName)))
                {
                    return;
                }

                // PIDs are collected once at start from m_ItemsAndPids, so AddPid calls made after
                // the thread has started do not join the group. A group with no matching PIDs ends
                // its thread at once.
                foreach (DeviceItem devItm in m_ItemsAndPids.Values)
                {
                    if ((!(String.IsNullOrEmpty(devItm.HisGroup))) && (devItm.HisGroup == strGroupName))
                    {
                        pidArray.Add(devItm.PID);
                    }
                }
                if (pidArray.Count < 1)
                {
                    return;
                }
                
                hisGroup = (PELRAVELOpcHistory)m_HisGroups[strGroupName];

                // fLastSleepMs holds the value HighResClock.Sleep returns; the wait loop compares
                // it with the remaining time.
                fLastSleepMs = HighResClock.Sleep(MAX_UPDATE_RATE_OPCSERVER);
            }
            catch (Exception ex)
            {
                AddMessageToLogFile((short)ErrorLevel.ERROR, "(CA23) Exception: " + ex.Message);
                return;
            }

            bool bStateOfStart = false;            
            // Bad quality with the waiting-for-initial-data bits, stored for every value until the
            // first save has finished.
            Quality quBad = Quality.Bad;
            quBad.QualityBits = qualityBits.badWaitingForInitialData;
            while (true)
            {
                int count = 0;
                DateTime dtSaveTime = DateTime.MinValue;
                try
                {

                    // Waits for the save time. While the remaining milliseconds exceed
                    // fLastSleepMs it sleeps 10 ms, closer in it sleeps 1 ms, and count records
                    // the passes for the log line.
                    long nextHisTime = hisGroup.MilliSecondsToNextSaveTime();
                    do
                    {
                        count++;
                        if (nextHisTime > fLastSleepMs)
                            fLastSleepMs = HighResClock.Sleep(MAX_UPDATE_RATE_OPCSERVER);
                        else
                            HighResClock.Sleep(1);

                        nextHisTime = hisGroup.MilliSecondsToNextSaveTime();
                    } while (nextHisTime > 0);

                    long lstart = HighResClock.UtcNowTicks;
                    delay = Environment.TickCount;

                    // Disposal is checked only after the wait, so a group can keep waiting up to
                    // its save interval before it ends.
                    if (m_disposed)
                    {
                        break;
                    }

                    bool bStartSave = false;
                    // With a Bit configured, the group saves only when CheckInAlarm, given that
                    // Bit as the PID, returns true. With Bit 0 it saves at every save time.
                    if (hisGroup.HISPARAM.Bit > 0)
                    {
                        if (CheckInAlarm(hisGroup.HISPARAM.Bit))
                            bStartSave = true;
                    }
                    else
                    {
                        bStartSave = true;  // Sofort
                    }

                    if (bStartSave)
                    {
                        bStartSave = false;

                        // At least one PID must also pass the deadband test. A single PID that
                        // moved enough is sufficient to save the whole group.
                        foreach (uint Pid in pidArray)
                        {
                            if (CheckAvailableLastValue(Pid))
                            {
                                if (CheckValueForDeadBand(Pid))
                                {
                                    bStartSave = true;
                                    break;
                                }   
                             }
                        }
                    }

                    if (bStartSave)
                    {
                        #region TimeStamp-Preselection

                        // The first pass finds the newest timestamp in the group and uses it as
                        // the group's save time. Before the first save, every timestamp is set to
                        // the server start time.
                        foreach (uint Pid in pidArray)
                        {
                            if (CheckAvailableLastValue(Pid))
                            {
                                VALUEINFO value = ReadLastValue(Pid);
                                ItemValueResult ivr = (ItemValueResult)value.value;
                                if (!(bStateOfStart))
                                    ivr.Timestamp = m_status.StartTime;

                                if (ivr.Timestamp > dtSaveTime)
                                    dtSaveTime = ivr.Timestamp;
                            }
                        }
                        #endregion Preselection

                        foreach (uint Pid in pidArray)
                        {
                            if (CheckAvailableLastValue(Pid))
                            {
                                VALUEINFO value = ReadLastValue(Pid);
                                ItemValueResult ivr = (ItemValueResult)value.value;

                                // Null values are skipped. Array values are stored as 0, and other
                                // values are converted to double.
                                if (value.value.Value == null)
                                    continue;

                                TordeVel.HISCHANNEL histVal = new TordeVel.HISCHANNEL();
                                if (value.value.Value.GetType().IsArray)
                                    histVal.dVal = 0;
                                else
                                    histVal.dVal = (double)Opc.Convert.ChangeType(value.value.Value, typeof(double));
                                histVal.modifier = 0;
                                histVal.pid = Pid;

                                // Until the first save, values carry the start time and the bad
                                // waiting-for-initial-data quality.
                                if (!(bStateOfStart))
                                {
                                     ivr.Timestamp = m_status.StartTime;
                                     histVal.quality = quBad.GetCode();
                                }
                                else
                                    histVal.quality = ivr.Quality.GetCode();

                                histVal.dt = ivr.Timestamp;

                                if (ivr.Timestamp > dtSaveTime)
                                    dtSaveTime = ivr.Timestamp;

                                // The check code is computed over the save time ticks, value,
                                // modifier, PID, quality and gradient status -1, in that order.
                                // histVal.dt keeps the item's own timestamp.
                                object[] oValues = new object[6];
                                int iGradientStatus = -1;
                                oValues[0] = dtSaveTime.Ticks;
                                oValues[1] = histVal.dVal;
                                oValues[2] = histVal.modifier;
                                oValues[3] = histVal.pid;
                                oValues[4] = histVal.quality;
                                oValues[5] = iGradientStatus;

                                histVal.CheckCode = TordeVel.HISUTIL.CalcCheckCode(oValues, false);
                                hisGroup.SetItemValueToGroup(value.value.ItemName, histVal, ivr.Timestamp, strGroupName);
                                // LastHisValue is set on the VALUEINFO read above to the value
                                // just passed to the group. The deadband test compares current
                                // values against LastHisValue.
                                value.LastHisValue = ivr.Value; 
                            }
                        }

                         
                        // Datenhaltung pruefen ggf. speichern
                        if (hisGroup.CheckForSavingHistory(dtSaveTime))
                        {
                            // pruefen ob DB verfuegbar
                            if (TordeVel.OpenDatabases.NoOfOpenDatabases > 40)
                            { // wenn nicht - warten bis verfuegbar

                                // With more than 40 databases open, it checks every 10 ms for the
                                // count to drop to 40 or less. It gives up after 10 s or about 100
                                // checks and then saves anyway.
                                Int32 i = 0;
                                DateTime dtt = HighResClock.UtcNow;
                                while (HighResClock.CalcUtcTimeSpan(dtt).TotalSeconds < 10)  // max 10s
                                {
                                    if (TordeVel.OpenDatabases.NoOfOpenDatabases <= 40)
                                        break;
                                    else
                                    {
                                        i++;
                                        if (i > 100)
                                            break;
                                    }

                                    HighResClock.Sleep(MAX_UPDATE_RATE_OPCSERVER);
                                }
                            }


                            // History ist aktiv
                            m_HisActive[strGroupName] = true;
                            // The active flag set just before marks SaveHistoryNow as running. The
                            // finalizer waits for the flag to clear before it aborts this thread.
                            hisGroup.SaveHistoryNow(dtSaveTime);
                            m_HisActive[strGroupName] = false;

                            // After the first save, values keep their own timestamps and
                            // qualities.
                            bStateOfStart = true;
                            // Logging Zeiten               
                            string sname = Thread.CurrentThread.Name;

                            // Logs at HISTORY level the thread name, the number of wait passes,
                            // the save time and the milliseconds elapsed since the wait ended.
                            TimeSpan ftm = HighResClock.CalcUtcTimeSpan(lstart);
                            AddMessageToLogFile((short)ErrorLevel.HISTORY, "Thread: " + sname + 
                                "; " + strGroupName + ": Count= " + count.ToString() + "; GroupTime= " + 
                                dtSaveTime.ToString("HH:mm:ss.fff") + "; HisWriteTime Cache= " +
                                ftm.TotalMilliseconds.ToString("0.000\'ms\' "));
                        }
                    }
                }
                catch (ThreadAbortException ex)
                {
                    // An abort clears the active flag, so the finalizer does not keep waiting, and
                    // then ends the loop.
                    m_HisActive[strGroupName] = false;
                    String tmpstr = ex.Message;
                    bErrorCatched = true;
                    break;    // thread should be stopped
                }
                catch (Exception ex)
                {
                    if (!bErrorCatched)
                        AddMessageToLogFile((short)ErrorLevel.ERROR, "(CA22) Exception: " + ex.Message);
                }

                // Sleeping
                delay = Environment.TickCount - delay;
                // The flag is cleared after every pass, including passes that failed.
                m_HisActive[strGroupName] = false;
            }
        }

        #endregion

        #region PidFunctions

        /// <summary>
        /// Creates the inner item table for a PID once. AddAlarmValue, ChangeAlarmValue and the
        /// item form of GetAlarmValue use that table without checking that it exists, so this call
        /// must come first.
        /// </summary>
        public void AddAlarmPid(uint Pid)
        {
            lock (AlarmLock)
            {
                if (!m_Alarm.ContainsKey(Pid))
                {
                    m_Alarm[Pid] = new Hashtable();
                }
            }
        }

        /// <summary>
        /// Returns the stored inner table itself, or null for an unregistered PID.
        /// </summary>
        public Hashtable GetAlarm(uint Pid)
        {
            lock (AlarmLock)
            {
                if (m_Alarm.ContainsKey(Pid))
                {
                    return (Hashtable)m_Alarm[Pid];
                }
            }
            return null;
        }

        /// <summary>
        /// ORs LoLO, Lo, Hi and HiHi of every item under the PID into one value. Items with Lo 1
        /// and Hi 4 give 5, and an unregistered PID gives 0.
        /// </summary>
        public int GetAlarmValue(uint Pid)
        {
            int iAlarmValue = 0;
            Hashtable alarms = GetAlarm(Pid);

            lock (AlarmLock)
            {
                if (alarms == null)
                {
                    return iAlarmValue;
                }

                foreach (string itemID in alarms.Keys)
                {
                    if (((Hashtable)m_Alarm[Pid]).ContainsKey(itemID))
                    {
                        ALARMS alr = (ALARMS)((Hashtable)m_Alarm[Pid])[itemID];
                        iAlarmValue |= alr.LoLO;
                        iAlarmValue |= alr.Lo;
                        iAlarmValue |= alr.Hi;
                        iAlarmValue |= alr.HiHi;
                    }
                }
                return iAlarmValue;
            }
        }

        /// <summary>
        /// Adds a zeroed ALARMS entry for the item only when none exists, so an existing state is
        /// not reset.
        /// </summary>
        public void AddAlarmValue(uint Pid, string ItemID)
        {
            lock (AlarmLock)
            {
                if (!((Hashtable)m_Alarm[Pid]).ContainsKey(ItemID))
                {
                    ALARMS alr = new ALARMS();
                    alr.Lo = 0;
                    alr.LoLO = 0;
                    alr.Hi = 0;
                    alr.HiHi = 0;
                    ((Hashtable)m_Alarm[Pid])[ItemID] = alr;
                }
            }
        }

        /// <summary>
        /// Replaces an existing entry only; unknown item IDs are ignored.
        /// </summary>
        public void ChangeAlarmValue(uint Pid, string ItemID, ALARMS alr)
        {
            lock (AlarmLock)
            {
                if (((Hashtable)m_Alarm[Pid]).ContainsKey(ItemID))
                {
                    ((Hashtable)m_Alarm[Pid])[ItemID] = alr;
                }
            }
        }

        /// <summary>
        /// Returns a zeroed ALARMS when the item has no entry.
        /// </summary>
        public ALARMS GetAlarmValue(uint Pid, string ItemID)
        {
            ALARMS alr = new ALARMS();
            lock (AlarmLock)
            {
                alr.Hi = 0;
                alr.HiHi = 0;
                alr.Lo = 0;
                alr.LoLO = 0;
                if (((Hashtable)m_Alarm[Pid]).ContainsKey(ItemID))
                {
                    alr = (ALARMS)((Hashtable)m_Alarm[Pid])[ItemID];
                }
            }
            return alr;
        }

        /// <summary>
        /// Registers a device item's last value once per PID and its item ID to PID mapping once
        /// per ID. Later calls with the same keys change nothing; WriteLastValue does the updates.
        /// </summary>
        public void AddLastValue(DeviceItem devItem)
        {
            lock (LastValueLock)
            {
                if (!m_LastValues.ContainsKey(devItem.PID))
                {
                    VALUEINFO valInfo = new VALUEINFO();
                    // MaxValue, MinValue and LastHisValue are set only here; WriteLastValue leaves
                    // them unchanged.
                    valInfo.value = new ItemValueResult(devItem.ItemID, ResultID.S_OK);
                    valInfo.value.Value = devItem.Value;
                    valInfo.value.Quality = devItem.Quality;
                    valInfo.value.Timestamp = devItem.TimeStamp;
                    valInfo.GradientValue = devItem.Gradient;
                    valInfo.LastHisValue = devItem.LastHisValue;
                    valInfo.Deadband = devItem.DeadBand;
                    valInfo.MaxValue = devItem.MaxValue;
                    valInfo.MinValue = devItem.MinValue;
                    m_LastValues[devItem.PID] = valInfo;
                }
                if (!m_LastValuePIDs.ContainsKey(devItem.ItemID))
                {
                    m_LastValuePIDs[devItem.ItemID] = devItem.PID;
                }
            }
        }

        /// <summary>
        /// An unknown PID gives a default VALUEINFO.
        /// </summary>
        public VALUEINFO ReadLastValue(uint Pid)
        {
            lock (LastValueLock)
            {
                if (m_LastValues.ContainsKey(Pid))
                {
                    return (VALUEINFO)m_LastValues[Pid];
                }
                return new VALUEINFO();
            }
        }

        /// <summary>
        /// Reads by item ID through m_LastValuePIDs. With bGradient, GradientValue is returned in
        /// place of the value. An unknown ID, or a PID without a last value, gives
        /// E_UNKNOWN_ITEM_NAME and no value.
        /// </summary>
        public ItemValueResult ReadLastvalue(string ItemID, bool bGradient)
        {
            ItemValueResult result = new ItemValueResult();
            result.ItemName = ItemID;
            result.ItemPath = null;
            result.ResultID = ResultID.S_OK;
            result.DiagnosticInfo = null;

            lock (LastValueLock)
            {
                if (m_LastValuePIDs.ContainsKey(ItemID))
                {
                    uint Pid = (uint)m_LastValuePIDs[ItemID];
                    if (m_LastValues.ContainsKey(Pid))
                    {
                        VALUEINFO valInfo = (VALUEINFO)m_LastValues[Pid];
                        result.ItemName = valInfo.value.ItemName;
                        result.Value = valInfo.value.Value;
                        if (bGradient)
                        {
                            result.Value = valInfo.GradientValue;
                        }
                        result.TimestampSpecified = true;
                        result.Timestamp = valInfo.value.Timestamp;
                        result.QualitySpecified = true;
                        result.Quality = valInfo.value.Quality;
                    }
                    else
                    {
                        result.ResultID = ResultID.Da.E_UNKNOWN_ITEM_NAME;
                    }
                }
                else
                {
                    result.ResultID = ResultID.Da.E_UNKNOWN_ITEM_NAME;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns true when the quality's limit bits are low or high. A missing PID or a null
        /// value also returns true, so a history group gated on this PID saves in those cases.
        /// </summary>
        public bool CheckInAlarm(uint Pid)
        {
            lock (LastValueLock)
            {
                if (m_LastValues.ContainsKey(Pid) && (m_LastValues[Pid].GetType() == typeof(VALUEINFO)))
                {
                    VALUEINFO valInfo = (VALUEINFO)m_LastValues[Pid];
                    if ((valInfo.value != null) && (valInfo.value.Value != null))
                    {
                        Quality quality = valInfo.value.Quality;
                        // Grenzwert unten oder oben verletzt
                        return (quality.LimitBits == limitBits.low) || (quality.LimitBits == limitBits.high);
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Updates the value, gradient, quality, timestamp and deadband of an already registered
        /// PID and writes the VALUEINFO back into the table. Unregistered PIDs are ignored.
        /// </summary>
        public void WriteLastValue(DeviceItem devItem)
        {
            lock (LastValueLock)
            {
                if (m_LastValues.ContainsKey(devItem.PID) && (m_LastValues[devItem.PID].GetType() == typeof(VALUEINFO)))
                {
                    VALUEINFO valInfo = (VALUEINFO)m_LastValues[devItem.PID];
                    valInfo.value.ResultID = ResultID.S_OK;
                    valInfo.value.Value = devItem.Value;
                    valInfo.GradientValue = devItem.Gradient;
                    valInfo.value.Quality = devItem.Quality;
                    valInfo.value.Timestamp = devItem.TimeStamp;
                    valInfo.Deadband = devItem.DeadBand;
                    m_LastValues[devItem.PID] = valInfo;
                }
            }
        }

        /// <summary>
        /// Tells the history loop whether a PID has a last value at all; PIDs without one are
        /// skipped there.
        /// </summary>
        private bool CheckAvailableLastValue(UInt32 Pid)
        {
            bool bAvailable = false;
            lock (LastValueLock)
            {
                bAvailable = m_LastValues.ContainsKey(Pid);
            }
            return bAvailable;
        }

        /// <summary>
        /// Decides whether a PID has moved beyond its deadband, given in percent of MaxValue minus
        /// MinValue. With Deadband 5, range 0 to 200 and a last saved value of 100, a current value
        /// of 111 gives 11 / 200 = 0.055 &gt; 0.05, so true; 109 gives 0.045, so false.
        /// </summary>
        private bool CheckValueForDeadBand(UInt32 Pid)
        {
            lock (LastValueLock) 
            {
                try
                {
                    if (m_LastValues.ContainsKey(Pid))
                    {
                        VALUEINFO valInfo = (VALUEINFO)m_LastValues[Pid];
                        if (valInfo.Deadband > 0)
                        {
                            if (valInfo.LastHisValue != null)
                            {
                                if (valInfo.value.Value != null)
                                {
                                    double fPercent = (double)valInfo.Deadband / 100;
                                    double fMaxValue = valInfo.MaxValue;
                                    double fMinValue = valInfo.MinValue;
                                    double fRange = fMaxValue - fMinValue;
                                    // A zero range, no deadband, no previous saved value or a null
                                    // current value all count as a change. Arrays, unknown PIDs
                                    // and conversion errors count as no change.
                                    if (fRange == 0)
                                        return true;

                                    double fActual = 0;
                                    double fLast = 0;

                                    if (valInfo.value.Value.GetType().IsArray)
                                    {
                                        return false;
                                    }

                                    fActual = (double)Opc.Convert.ChangeType(valInfo.value.Value, typeof(double));
                                    if (valInfo.LastHisValue.GetType().IsArray)
                                    {
                                        return false;
                                    }
                                    fLast = (double)Opc.Convert.ChangeType(valInfo.LastHisValue, typeof(double));

                                    if (Math.Abs((fActual - fLast) / fRange) > fPercent)
                                    {
                                        return true;
                                    }
                                    else
                                        return false;                                
                                }
                                else
                                    return true;  // aktueller Wert undefiniert
                            }
                            else
                                return true; // kein vorheriger Wert, sofort speichern
                        }
                        else
                            return true;  // Deadband ist nicht gesetzt
                    }
                    else
                        return false;
                }
                catch
                {
                    return false;
                }
            }
        }

        #endregion PidFunctions
    }
    #endregion
}
