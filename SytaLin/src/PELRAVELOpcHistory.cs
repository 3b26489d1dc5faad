#undef DEBUG

using System;
using System.Collections;
using System.Threading;

using TordeVel;

namespace SytaLin
{
    /// <summary>
    /// Holds the history of one group. Channel values are queued per save tick and written to one
    /// file per group and day, named "&lt;group&gt;_ddMMyyyy" in a subfolder named after the group.
    /// Writes either run in the caller's thread or in a thread pool worker.
    /// </summary>
    public class PELRAVELOpcHistory
    {
        private HISGROUP m_HisGroupParam;
        /// <summary>
        /// Maps item ID to the latest HISCHANNEL for that item. Every save takes a snapshot of all
        /// its values.
        /// </summary>
        private Hashtable m_HisItems;

        private Cache m_Cache;
        private long m_LastSaveTime;
        /// <summary>
        /// The first routine retention check is due one minute after construction, not at once.
        /// </summary>
        private DateTime m_NextRingBufferCheck = HighResClock.Now.AddMinutes(1);
        /// <summary>
        /// False until the one-time wide cleanup has run. That cleanup runs on the first retention
        /// check after start.
        /// </summary>
        private bool m_bFirstCheckDone;
        private DatabaseAccess m_his = null;

        private DateTime m_NextTimeToClose = DateTime.MinValue;
        /// <summary>
        /// Counts records written since the current file was opened for writing.
        /// </summary>
        private long m_DatasetCount;

        private DBFILE m_DbFile = new DBFILE();
        private string m_CurrentFilename;
        private Queue m_HisChQueue = new Queue();
        private bool m_disposed = false;

        /// <summary>
        /// UTC time of the last write started from a save. With HisMode above zero, writes are held
        /// back until that many seconds have passed.
        /// </summary>
        private DateTime m_LastWriteToFileTime = DateTime.MinValue;
        /// <summary>
        /// Timestamp of the last list written by WriteQueValuesToHisFileNow. A list whose newest
        /// timestamp equals it is not written again.
        /// </summary>
        private DateTime m_LastUsedItemTimeForWriting = DateTime.MinValue;

        //Construction, Destruction
        public PELRAVELOpcHistory(HISGROUP hisGrp, Cache cache)
        {
            m_HisGroupParam = hisGrp;
            m_Cache = cache;
            m_LastSaveTime = 0;
            m_bFirstCheckDone = false;

            m_DbFile = UTILS.GetHisPath(m_Cache, System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
            m_DbFile.ExecutingAssembly = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
        }

        ~PELRAVELOpcHistory()
        {
            // Set first so that SaveHistory and OnSaveHis return without doing anything once
            // finalization has begun.
            m_disposed = true;
            // No write can still be running once the object is unreachable, so a file that is
            // still open for writing is closed for writing here.
            if (m_his != null && m_his.HisFileStatus == DatabaseAccess.STATUS.DB_OPENINIT)
            {
                m_his.CloseForHisWriting();
            }

            if (m_his != null)
            {
                m_his.CloseDB();
            }
        }

        public void Dispose() // ReSharper disable InconsistentlySynchronizedField
        {
            lock (this)
            lock (thisLock)
            {
                // Set under the lock so no new list is queued after the final flush below.
                m_disposed = true;
                if (m_HisChQueue.Count > 0)
                {
                    // Queued lists are written in this thread so that nothing still in the queue
                    // is lost on shutdown.
                    WriteQueValuesToHisFileNow();
                }
                if (m_his != null)
                {
                    m_his.CloseDB();
                }
            } //lock
        } // ReSharper restore InconsistentlySynchronizedField

        private void AddItemToGroup(string itemID, HISCHANNEL hisCh)
        {
            lock (this)
            {
                 try
                {
                    if (m_HisItems == null)
                    {
                        m_HisItems = new Hashtable();
                    }
                    // The first channel registered for an item ID is kept. Later calls with the
                    // same ID are ignored, unlike SetItemValueToGroup.
                    if (m_HisItems.Contains(itemID) == false)
                    {
                        m_HisItems[itemID] = hisCh;
                    }
               }
                catch (Exception)
                {
                }
            } //lock
        }

        public bool SetItemValueToGroup(string itemID, HISCHANNEL hisCh, DateTime timeStamp, string szHisGroup)
        {
            lock (this)
            {
                 try
                {

                    //// check, if this item is in the history-group
                    if (m_HisGroupParam.Name != szHisGroup)
                    {
                        return false;
                    }

                    if (m_HisItems == null)
                    {
                        m_HisItems = new Hashtable();
                    }
                    // Overwrites any earlier channel for this ID, so only the latest value per
                    // item goes into the next snapshot.
                    m_HisItems[itemID] = hisCh;
                    return true;
               }
                catch (Exception)
                {
                    return false;
                }
            } //lock
        }

        public bool CheckForSavingHistory(DateTime ItemTimeStamp)
        {
            // Converts the store interval from milliseconds to ticks. For example, a
            // StoreIntervall of 1000 ms gives 10,000,000 ticks.
            long interval = HighResClock.MsToTicks(m_HisGroupParam.StoreIntervall);
            long nextTs = m_LastSaveTime + interval;
            // A last save time of zero means nothing has been saved yet, so the first call always
            // asks for a save.
            if (m_LastSaveTime == 0 || ItemTimeStamp.Ticks >= nextTs)
            {
                return true;
            }
            return false;
        }

        public long MilliSecondsToNextSaveTime()
        {
            long interval = HighResClock.MsToTicks(m_HisGroupParam.StoreIntervall);
            long nextTs = m_LastSaveTime + interval;
            // The result is negative when the save time has already passed.
            return (nextTs - HighResClock.NowTicks) / TimeSpan.TicksPerMillisecond;
        }

        /// <summary>
        /// save the history-values into the history-file
        /// assuring, that  2 views open at the same time, are not coming into trouble
        /// the time take for writing, is about 15 ms + for every pid 15µs extra
        /// </summary>
        /// <param name="ItemTimeStamp"></param>
        public void SaveHistory(DateTime ItemTimeStamp) // ReSharper disable InconsistentlySynchronizedField
        {
            bool bChValueChanged = false;
            ArrayList arrHisVal;
            try
            {
                lock (this)
                {
                    if (m_disposed)
                    {
                        return;
                    }
                    long startTimeTicks = HighResClock.NowTicks;
                    arrHisVal = new ArrayList();
                    // HisMode is in seconds and is turned into milliseconds here. For example,
                    // HisMode 5 gives 5000 ms between file writes.
                    long his_mode = m_HisGroupParam.HisMode * 1000;
                    bChValueChanged = false;


                    // no valid group name
                    if (m_HisGroupParam.Name == null || m_HisGroupParam.Name.Trim() == "")
                    {
                        return;
                    }
                    // Takes every registered channel. If no item has been set yet, m_HisItems is
                    // still null here and the exception is logged below.
                    foreach (HISCHANNEL hc in m_HisItems.Values)
                    {
                        arrHisVal.Add(hc);
                        bChValueChanged = true;
                    }

                    if (bChValueChanged && arrHisVal.Count > 0)
                    {
                        m_HisChQueue.Enqueue(arrHisVal);
                        m_LastSaveTime = ItemTimeStamp.Ticks;

                        // HisMode 0 writes on every save. Otherwise lists keep collecting in the
                        // queue until HisMode seconds have passed since the last write.
                        if ((m_HisGroupParam.HisMode == 0) || (HighResClock.CalcUtcTimeSpan(m_LastWriteToFileTime).TotalMilliseconds >= his_mode))
                        {
                            m_LastWriteToFileTime = HighResClock.UtcNow;
                            // The file write runs in a pool thread, so this lock is only held
                            // while enqueuing.
                            ThreadPool.QueueUserWorkItem(OnSaveHis, ItemTimeStamp); // continue in background
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_Cache.AddMessageToLogFile(1, "(HI1) Exception error: " + ex.Message);
            }
        } 


        /// <summary>
        /// save the history-values into the history-file
        /// assuring, that  2 views open at the same time, are not coming into trouble
        /// the time take for writing, is about 15 ms + for every pid 15µs extra
        /// </summary>
        /// <param name="ItemTimeStamp"></param>
        public void SaveHistoryNow(DateTime ItemTimeStamp) // ReSharper disable InconsistentlySynchronizedField
        {
            bool bChValueChanged = false;
            ArrayList arrHisVal;
            try
            {
                lock (this)
                lock (thisLock)
                {
                    if (m_disposed)
                    {
                        return;
                    }
                    var startTimeTicks = HighResClock.NowTicks;
                    arrHisVal = new ArrayList();
                    long his_mode = m_HisGroupParam.HisMode * 1000;
                    bChValueChanged = false;


                    // no valid group name
                    if (m_HisGroupParam.Name == null || m_HisGroupParam.Name.Trim() == "")
                    {
                        return;
                    }
                    // Copies each channel and stamps the copy with the save time, so every queued
                    // list carries one shared timestamp.
                    foreach (HISCHANNEL hc1 in m_HisItems.Values)
                    {
                        var hc = new HISCHANNEL();
                        hc.dt = ItemTimeStamp;
                        hc.dVal = hc1.dVal;
                        hc.modifier = hc1.modifier;
                        hc.CheckCode = hc1.CheckCode;
                        hc.pid = hc1.pid;
                        hc.quality = hc1.quality;

                        arrHisVal.Add(hc);
                        bChValueChanged = true;
                    }

                    // write the history-values 
                    if (bChValueChanged && arrHisVal.Count > 0)
                    {
                        m_HisChQueue.Enqueue(arrHisVal);
                        m_LastSaveTime = ItemTimeStamp.Ticks;

                        if ((m_HisGroupParam.HisMode == 0) || (HighResClock.CalcUtcTimeSpan(m_LastWriteToFileTime).TotalMilliseconds >= his_mode))
                        {
                            m_LastWriteToFileTime = HighResClock.UtcNow;
                            // Runs while this lock is held, so producers wait until the queue has
                            // been written.
                            WriteQueValuesToHisFileNow();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                m_Cache.AddMessageToLogFile(1, "(HI74) Exception error: " + ex.Message);
            }
        }


        /// <summary>
        /// save the history-values into the history-file
        /// assuring, that  2 views open at the same time, are not coming into trouble
        /// the time take for writing, is about 15 ms + for every pid 15µs extra
        /// </summary>
        /// <param name="ItemTimeStamp"></param>
        public void SaveHistory1(DateTime ItemTimeStamp) // ReSharper disable InconsistentlySynchronizedField
        {
            bool bChValueChanged = false;

            DateTime utiStampNew;
            try
            {
                lock (this)
                lock (thisLock)
                {
                    long startTimeTicks = HighResClock.NowTicks;
                    var arrHisVal = new ArrayList();
                    utiStampNew = ItemTimeStamp;
                    // Retention cleanup runs before each write. It only does work when its next
                    // check time has come.
                    CheckRingBuffer();
                    bChValueChanged = false;


                    // no valid group name
                    if (m_HisGroupParam.Name == null || m_HisGroupParam.Name.Trim() == "")
                    {
                        return;
                    }
                    foreach (HISCHANNEL hc in m_HisItems.Values)
                    {
                        arrHisVal.Add(hc);
                        bChValueChanged = true;
                    }

                    // write the history-values 
                    if (bChValueChanged && arrHisVal.Count > 0)
                    {
                        CheckForOpenNewHisFile(utiStampNew, arrHisVal.Count);
                        if (m_his.HisFileStatus == DatabaseAccess.STATUS.DB_CLOSED)
                        {
                            m_his.OpenForHisWriting();
                            m_NextTimeToClose = HighResClock.Now.AddSeconds(60);
                            m_DatasetCount = 0;
                        }
                        m_his.WriteHisValues(utiStampNew, arrHisVal, arrHisVal.Count);
                        m_DatasetCount++;

                        // close the group-file every 30000 values or every 60sec
                        if (m_DatasetCount >= 30000 || m_NextTimeToClose <= HighResClock.Now)
                        {
                            m_his.CloseForHisWriting();
                            m_DatasetCount = 0;
                            m_NextTimeToClose = HighResClock.Now.AddSeconds(60);
                        }

                        TimeSpan duration = HighResClock.CalcTimeSpan(startTimeTicks);
                        // This stores the number of whole intervals since DateTime.MinValue, not a
                        // tick count. For example, with 1000 ms, 12:00:05 on some day gives that
                        // day's seconds count since year 1.
                        m_LastSaveTime = GetIntervalTimes(utiStampNew);
                        m_Cache.AddMessageToLogFile(16, m_HisGroupParam.Name + ": Count= " + m_DatasetCount.ToString() + " HisWriteTime= " + duration.TotalMilliseconds.ToString("0.000'ms'"));
                    }
                }
            }
            catch (Exception ex)
            {
                m_Cache.AddMessageToLogFile(1, "(HI1) Exception error: " + ex.Message);
            }
        }


        /// <summary>
        /// writes the history-values from the queue to the history-file
        /// 
        /// Wird über Thread ausgeführt, um Auswirkungen auf Client bei langem Wegschreiben großer Datenmengen zu minimieren.
        /// </summary>
        /// <param name="stateInfo"></param>
        private void OnSaveHis(object stateInfo) // ReSharper disable InconsistentlySynchronizedField
        {
            var tmpQueue = new Queue();
            try
            {
                // No group name means there is no file to write.
                if (m_HisGroupParam.Name == null || m_HisGroupParam.Name.Trim() == "")
                {
                    return;
                }
                lock (this)
                {
                    if (m_disposed)
                    {
                        return;
                    }
                    if (m_HisChQueue.Count == 0)
                    {
                        return;
                    }
                    // The queue is moved into a local copy under the lock. The slow file write
                    // then runs outside it, so SaveHistory is not blocked.
                    while (m_HisChQueue.Count > 0)
                    {
                        tmpQueue.Enqueue(m_HisChQueue.Dequeue());
                    }
                } //lock
                WriteQueValuesToHisFile(tmpQueue);
            }
            catch (Exception ex)
            {
                m_Cache.AddMessageToLogFile(1, m_HisGroupParam.Name + ": (HI71) Exception error: " + ex.Message);
            }
        } 

        /// <summary>
        /// writes the history-values from the queue to the history-file in the calling thread
        /// </summary>
        private void WriteQueValuesToHisFileNow()
        {
            // The caller must hold the lock on this object, because m_HisChQueue is read and
            // emptied here without taking it.
            var utiStampNew = DateTime.MinValue;
            long startTicks = HighResClock.UtcNowTicks;
            var arrHisVal = new ArrayList();
            try
            {
                CheckRingBuffer();

                while (true)
                {
                    // Reset for each list, so each list is written under its own newest channel
                    // timestamp.
                    utiStampNew = DateTime.MinValue;
                    if (m_HisChQueue.Count == 0)
                    {
                        break;
                    }
                    arrHisVal = (ArrayList)m_HisChQueue.Dequeue();

                    // find the maximum timestamp
                    foreach (HISCHANNEL hc in arrHisVal)
                    {
                        if (hc.dt > utiStampNew)
                        {
                            utiStampNew = hc.dt;
                        }
                    }

                    // Empty lists, lists without a timestamp, and lists with the same newest
                    // timestamp as the last written one are skipped. This keeps duplicate rows out
                    // of the file.
                    if (arrHisVal.Count > 0 && utiStampNew != DateTime.MinValue && utiStampNew != this.m_LastUsedItemTimeForWriting)
                    {
                        CheckForOpenNewHisFile(utiStampNew, arrHisVal.Count);
                        if (m_his.HisFileStatus == DatabaseAccess.STATUS.DB_CLOSED)
                        {
                            m_his.OpenForHisWriting();
                            m_DatasetCount = 0;
                        }
                        m_his.WriteHisValues(utiStampNew, arrHisVal, arrHisVal.Count);
                        this.m_LastUsedItemTimeForWriting = utiStampNew;
                        m_DatasetCount++;
                    }
                    else
                    {
                        if (utiStampNew == m_LastUsedItemTimeForWriting)
                        {
                            utiStampNew = m_LastUsedItemTimeForWriting;
                        }
                    }
                } //while loop to empty cache

                // DB_OPENINIT means the file is still open for writing. Closing it here flushes
                // the data written in this pass.
                if (m_his != null && m_his.HisFileStatus == DatabaseAccess.STATUS.DB_OPENINIT)
                {
                    startTicks = HighResClock.UtcNowTicks;
                    m_his.CloseForHisWriting();
                    TimeSpan duration = HighResClock.CalcUtcTimeSpan(startTicks);
                    m_Cache.AddMessageToLogFile(16, m_HisGroupParam.Name + ": Count= " + m_DatasetCount.ToString() + "; NoCh= " + arrHisVal.Count.ToString() + "; HisWriteTime= " + duration.TotalMilliseconds.ToString("0.000'ms'"));
                }
            }
            catch (Exception ex)
            {
                m_Cache.AddMessageToLogFile(1, "(HI73) Exception error: " + m_HisGroupParam.Name + ": Count= " + m_DatasetCount.ToString() + "; NoCh= " + arrHisVal.Count.ToString() + " ( " + utiStampNew.ToString("HH:mm:ss.fffffff") + " ; " + m_LastUsedItemTimeForWriting.ToString("HH:mm:ss.fffffff") + " )" + ex.Message);
            }
            finally
            {
               // Runs even after an exception. Any lists still queued are then dropped, and the
               // next write opens the file again.
               if (m_his != null)
               {
                   m_his.CloseDB();
               }

                if (m_HisChQueue.Count > 0)
                {
                    m_HisChQueue.Clear();
                }
            }
        }


        /// <summary>
        /// 
        /// Wird über Thread ausgeführt, um Auswirkungen auf Client bei langem Wegschreiben großer Datenmengen zu minimieren.
        /// </summary>
        /// <param name="HisValuesQueue"></param>
        private readonly object thisLock = new Object();
        private void WriteQueValuesToHisFile(Queue HisValuesQueue)
        {
            // Serializes pool-thread writers. Two overlapping background saves then never write to
            // the same file at once.
            lock (thisLock) // thread queue from client -or- own thread for group 
            {
                // Not reset between lists. Each list is written under the newest timestamp seen so
                // far in this call, even if that came from an earlier list.
                var utiStampNew = DateTime.MinValue;
                long startTicks = HighResClock.UtcNowTicks;
                var arrHisVal = new ArrayList();
                try
                {
                    CheckRingBuffer();
                    while (true)
                    {
                        if (HisValuesQueue.Count == 0)
                        {
                            break;
                        }
                        arrHisVal = (ArrayList)HisValuesQueue.Dequeue();

                        // find the maximum timestamp
                        foreach (HISCHANNEL hc in arrHisVal)
                        {
                            if (hc.dt > utiStampNew)
                            {
                                utiStampNew = hc.dt;
                            }
                        }

                        if (arrHisVal.Count > 0)
                        {
                            if (utiStampNew != DateTime.MinValue)
                            {
                                CheckForOpenNewHisFile(utiStampNew, arrHisVal.Count);
                                if (m_his.HisFileStatus == DatabaseAccess.STATUS.DB_CLOSED)
                                {
                                    m_his.OpenForHisWriting();
                                    m_DatasetCount = 0;
                                }
                                m_his.WriteHisValues(utiStampNew, arrHisVal, arrHisVal.Count);
                                m_DatasetCount++;
                            }
                        }
                    } //while loop to empty cache

                    if (m_his.HisFileStatus == DatabaseAccess.STATUS.DB_OPENINIT)
                    {
                        startTicks = HighResClock.UtcNowTicks;
                        m_his.CloseForHisWriting();
                        TimeSpan duration = HighResClock.CalcUtcTimeSpan(startTicks);
                        m_Cache.AddMessageToLogFile(16, m_HisGroupParam.Name + ": Count= " + m_DatasetCount.ToString() + "; NoCh= " + arrHisVal.Count.ToString() + "; HisWriteTime= " + duration.TotalMilliseconds.ToString("0.000'ms'"));
                    }
                }
                catch (Exception ex)
                {
                    m_Cache.AddMessageToLogFile(1, m_HisGroupParam.Name + ": (HI72) Exception error: " + ex.Message);
                }
                finally
                {
                    //Close when exiting thread
                    if (m_his != null && m_his.HisFileStatus == DatabaseAccess.STATUS.DB_OPENINIT)
                    {
                        m_his.CloseForHisWriting();
                    }
                }
            }
        }

        /// <summary>
        /// closes any open history file for this group
        /// </summary>
        /// <returns></returns>
        public bool CloseOpenHistory()
        {
            lock (this)
            lock (thisLock)
            {
                try
                {
                    long startTicks = HighResClock.NowTicks;
                    // A group without a name never opens a file, so there is nothing to close.
                    if (String.IsNullOrEmpty(m_HisGroupParam.Name))
                    {
                        return true;
                    }

                    if (m_his != null && m_his.HisFileStatus == DatabaseAccess.STATUS.DB_OPENINIT)
                    {
                        m_his.CloseForHisWriting();
                        if (m_his.HisFileStatus == DatabaseAccess.STATUS.DB_CLOSED)
                        {
                            // Dropping the accessor after a successful close makes
                            // CheckForOpenNewHisFile create a new one on the next write.
                            m_his = null;
                        }

                        TimeSpan duration = HighResClock.CalcTimeSpan(startTicks);
                        m_Cache.AddMessageToLogFile(16, m_HisGroupParam.Name + ": Count= " + m_DatasetCount.ToString() + " HisCloseTime= " + duration.TotalMilliseconds.ToString("0.000'ms'"));
                        m_DatasetCount = 0L;
                        m_NextTimeToClose = HighResClock.Now.AddSeconds(60);
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    m_Cache.AddMessageToLogFile(1, "(HI2) Exception error: " + ex.Message);
                }
            } //lock
            return false;
        }

        /// <summary>
        /// deletes the history files of this group that are older than the store time
        /// </summary>
        private void CheckRingBuffer()
        {
            DBFILE dbFile = m_DbFile;
            TimeSpan ts = default(TimeSpan);
            DateTime dtIst = default(DateTime);
            var dbCls = new DatabaseAccess();

            bool bFileFound = false;
            bool bDelFile = false;

            int iLoop = 0;
            try
            {

                // first check after service-start: delete all files up to one year beyond the store time
                if (m_bFirstCheckDone == false && m_HisGroupParam.RingBuffer == true)
                {
                    // Covers the 365 days before the retention limit. For example, with StoreTime
                    // 30 this tries days 395 down to 31 before today, and leaves day 30 to the
                    // routine check.
                    iLoop = m_HisGroupParam.StoreTime + 365;

                    while (iLoop > m_HisGroupParam.StoreTime)
                    {
                        dbFile = m_DbFile;
                        ts = new TimeSpan(iLoop, 0, 0, 0);
                        dtIst = HighResClock.Now.Subtract(ts);
                        // The file name uses the same "<group>_ddMMyyyy" pattern as
                        // CheckForOpenNewHisFile.
                        dbFile.FileName = m_HisGroupParam.Name + "_" + dtIst.ToString("ddMMyyyy");
                        dbFile.Path = m_DbFile.Path + "\\" + m_HisGroupParam.Name;
                        bDelFile = dbCls.DeleteFile(dbFile, m_HisGroupParam.DbType);
                        iLoop--;
                    }


                    // we are done with cleanup of the history-directory
                    m_bFirstCheckDone = true;
                }


                // the usual loop:
                // to be sure, we will delete files, also from somedays inthe past, where no delete is done because of several problems
                // what should not happened for ever
                else if (m_HisGroupParam.RingBuffer == true && m_NextRingBufferCheck <= HighResClock.Now)
                {
                    bFileFound = false;
                    bDelFile = false;
                    iLoop = 0;

                    // iLoop goes 0, -1, -2, so the ages tried are StoreTime, StoreTime+1, and so
                    // on. For example, with StoreTime 30, days 30, 31 and 32 before today are
                    // tried until one delete fails.
                    do
                    {
                        dbFile = m_DbFile;
                        ts = new TimeSpan(m_HisGroupParam.StoreTime - iLoop, 0, 0, 0);
                        dtIst = HighResClock.Now.Subtract(ts);
                        dbFile.FileName = m_HisGroupParam.Name + "_" + dtIst.ToString("ddMMyyyy");
                        dbFile.Path = m_DbFile.Path + "\\" + m_HisGroupParam.Name;
                        bDelFile = dbCls.DeleteFile(dbFile, m_HisGroupParam.DbType);

                        if (bDelFile) { bFileFound = true; }
                        iLoop--;
                    } while (bDelFile);


                    // if any file is correct deleted, wait for a whole day befor searching for old files
                    if (bFileFound)
                    {
                        // After a successful delete, the next check comes a day later, when the
                        // next file has reached the age limit.
                        m_NextRingBufferCheck = HighResClock.Now.AddDays(1);
                    }
                    // if no any file is not found, search again in one hour , may be the file from timezone is not in the buffer, or maybe the day beofore is a frozen (old date not set correcly)
                    else
                    {
                        // If nothing was deleted, the check is retried an hour after the previous
                        // check time.
                        m_NextRingBufferCheck = m_NextRingBufferCheck.AddHours(1);
                    }
                }
            }
            catch (Exception ex)
            {
                m_Cache.AddMessageToLogFile(1, "(HI3) Exception error: " + ex.Message);
            }
        }


        /// <summary>
        /// check, ob das alte File geschlossen und das neue geöffnet werden soll
        /// </summary>
        /// <param name="dtNewValue"></param>
        /// <param name="anzPids"></param>
        private void CheckForOpenNewHisFile(DateTime dtNewValue, int anzPids)
        {
            DBFILE dbFile = m_DbFile;
            // The file name comes from the current clock, not from the value's timestamp.
            dbFile.FileName = m_HisGroupParam.Name + "_" + HighResClock.Now.ToString("ddMMyyyy");
            dbFile.Path = m_DbFile.Path + "\\" + m_HisGroupParam.Name;

            // if the current file name differs from the file name of today, the date has changed
            if (string.IsNullOrEmpty(m_CurrentFilename) == false && m_CurrentFilename != dbFile.FileName)
            {
                // the file of the previous day has to be closed before the new one is opened
                if (dtNewValue.Date == HighResClock.Now.Date)
                {
                    if (m_his != null)
                    {
                        if (m_his.HisFileStatus == DatabaseAccess.STATUS.DB_OPENINIT)
                        {
                            m_his.CloseForHisWriting();
                        }
                        m_DatasetCount = 0;
                        m_NextTimeToClose = HighResClock.Now.AddSeconds(60);
                        m_his = null;
                    }
                }
            }

            // if the file is not open, it is opendNew  and the file-name is saved
            if (m_his == null)
            {
                // anzPids is cast to short, so it must stay within the short range.
                m_his = new DatabaseAccess(dbFile, null, false, m_HisGroupParam.DbType, (short)anzPids, (short)1, (short)0, m_Cache.ConfigServer.DefaultLocale, m_Cache.ConfigServer);
                  m_CurrentFilename = dbFile.FileName;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private long GetIntervalTimes(DateTime dt)
        {
            // Converts milliseconds to ticks. For example, 1000 ms times 10,000 gives 10,000,000
            // ticks, so the result counts whole seconds since DateTime.MinValue. A StoreIntervall
            // of 0 throws here.
            long intervall = m_HisGroupParam.StoreIntervall * TimeSpan.TicksPerMillisecond;
            long intTimes = dt.Ticks / intervall;
            return intTimes;
        }

        public HISGROUP HISPARAM
        {
            get { return m_HisGroupParam; }
        }

    }
}
