namespace TordeVel
{
    using System;
    using System.Collections;
    using System.Data;
    using System.Windows.Forms;
    using Opc.Da;

    /** <summary>
     * The HISUTIL class provides methods for extracting Historical data from a captured datatable
     * It does not depend on other user interfaces and contains only static methods
     * </summary>
     */
    public class HISUTIL
    {
        public HISUTIL()
        {

        }

        /** <summary>
         * This methodes constructs the valid HIS directory path for Archive files given by a configuration structure
         * </summary>
         * <param name="ExecutingAssembly">The localpath where the controlsystem resides</param>
         * <param name="cnfData">A structure that describes the configuration variables for the archive directory</param>
         * <returns>A <see cref="DBFILE"/> structure with all parts of the developed directory path</returns>
         */
        public static DBFILE GetHisPath(string ExecutingAssembly, CONFIG cnfData)
        {
            // Builds the archive folder for HIS files. Empty configuration fields are filled with
            // defaults first. Since CONFIG is passed by value, those defaults stay local to this
            // call.
            string likomPath = null;
            DBFILE res = new DBFILE();

            likomPath = ".\\HIS";

            // Test default values
            if (cnfData.szName == null || cnfData.szName.Trim() == "")
            {
                cnfData.szName = "Standard";
            }
            if (cnfData.szBaseDir == null || cnfData.szBaseDir.Trim() == "")
            {
                cnfData.szBaseDir = Application.StartupPath;
            }
            if (cnfData.szHisDir == null || cnfData.szHisDir.Trim() == "")
            {
                cnfData.szHisDir = "HIS";
            }

            // First step always is to split the relative path into its components
            int CutLevels = 2;
            // A "..\" in BaseDir means the folder sits two levels above the executable, and ".\"
            // means one level. Every level removes one "/" segment from ExecutingAssembly.
            int pos = cnfData.szBaseDir.IndexOf("..\\");
            if (pos == -1)
            {
                CutLevels = 1;
                pos = cnfData.szBaseDir.IndexOf(".\\");
            }
            // Before working with the relative part, cut all until this part
            // BaseDir shows always `.\` or `..\` 
            if (pos != -1)
            {
                String sv = ExecutingAssembly;
                likomPath = cnfData.szBaseDir + cnfData.szHisDir;
                // Now cut all until the relative part
                likomPath = likomPath.Substring(pos + 2);
                // The string from LIKOM may contain special characters which may not handled by DirectoryInfo Object
                // Cut the concat keyword http:// which normaly appears on network paths
                pos = sv.LastIndexOf("://");
                if (pos != -1)
                {
                    sv = sv.Substring(pos + (sv.IndexOf(':', pos + 3) == -1 ? 3 : 4)); // keep the root of a path without a drive
                }
                // So far no relative path is found on the string
                for (int i = 0; i < CutLevels; i++)
                {
                    // Only "/" separators are removed, so ExecutingAssembly is expected in URI
                    // form. A path that uses only backslashes keeps its full length.
                    pos = sv.LastIndexOf("/");
                    if (pos != -1)
                    {
                        sv = sv.Substring(0, pos);
                    }
                }
                res.BaseDir = sv;
                res.SubDir = likomPath;
                likomPath = sv + "\\" + likomPath;
                res.Path = likomPath;
            }
            else
            {
                // Without a relative marker, BaseDir is used as an absolute folder and the HIS
                // folder is appended below it.
                likomPath = cnfData.szBaseDir + "\\" + cnfData.szHisDir;
                res.BaseDir = cnfData.szBaseDir;
                res.SubDir = cnfData.szHisDir;
                res.Path = likomPath; ;
            }
            return res;
        } // End GetHisPath

        /** <summary>
         * This methodes constructs the valid ALR directory path for Archive files given by a configuration structure
         * </summary>
         * <param name="ExecutingAssembly">The localpath where the controlsystem resides</param>
         * <param name="cnfData">A structure that describes the configuration variables for the archive directory</param>
         * <returns>A <see cref="DBFILE"/> structure with all parts of the developed directory path</returns>
         */
        public static DBFILE GetAlrPath(string ExecutingAssembly, CONFIG cnfData)
        {
            // Same path rules as GetHisPath, but for the alarm folder and szAlrDir, with "ALR" as
            // the default.
            string likomPath = null;
            DBFILE res = new DBFILE();

            likomPath = ".\\ALR";

            // Test default values
            if (cnfData.szName == null || cnfData.szName.Trim() == "")
            {
                cnfData.szName = "Standard";
            }
            if (cnfData.szBaseDir == null || cnfData.szBaseDir.Trim() == "")
            {
                cnfData.szBaseDir = Application.StartupPath;
            }
            if (cnfData.szAlrDir == null || cnfData.szAlrDir.Trim() == "")
            {
                cnfData.szAlrDir = "ALR";
            }

            // First step always is to split the relative path into its components
            int CutLevels = 2;
            int pos = cnfData.szBaseDir.IndexOf("..\\");
            if (pos == -1)
            {
                CutLevels = 1;
                pos = cnfData.szBaseDir.IndexOf(".\\");
            }
            // Before working with the relative part, cut all until this part
            // BaseDir shows always `.\` or `..\` 
            if (pos != -1)
            {
                String sv = ExecutingAssembly;
                likomPath = cnfData.szBaseDir + cnfData.szAlrDir;
                // Now cut all until the relative part
                likomPath = likomPath.Substring(pos + 2);
                // The string from LIKOM may contain special characters which may not handled by DirectoryInfo Object
                // Cut the concat keyword http:// which normaly appears on network paths
                pos = sv.LastIndexOf("://");
                if (pos != -1)
                {
                    sv = sv.Substring(pos + (sv.IndexOf(':', pos + 3) == -1 ? 3 : 4)); // keep the root of a path without a drive
                }
                // So far no relative path is found on the string
                for (int i = 0; i < CutLevels; i++)
                {
                    pos = sv.LastIndexOf("/");
                    if (pos != -1)
                    {
                        sv = sv.Substring(0, pos);
                    }
                }
                res.BaseDir = sv;
                res.SubDir = likomPath;
                likomPath = sv + "\\" + likomPath;
                res.Path = likomPath;
            }
            else
            {
                likomPath = cnfData.szBaseDir + "\\" + cnfData.szAlrDir;
                res.BaseDir = cnfData.szBaseDir;
                res.SubDir = cnfData.szAlrDir;
                res.Path = likomPath; ;
            }
            return res;
        } // End GetAlrPath

        /** <summary>
         * This methode calculates the indexes that are used to retrieve values from the given datatable
         * It checks all selected Items from a hashtable list which of them contains the search pid. If such a pid exists its position will be returned.
         * </summary>
         * <param name="selectedItems">A List with all selected Items given by string</param>
         * <param name="dRow">The Datatable row that inhabits the retrieved values</param>
         * <param name="PIDs">The Hashtable with all configured pids and itemnames</param>
         * <returns>A <see cref="ArrayList"/> with all valid Archive value positions</returns>
         */
        public static ArrayList GetPosInHisDataRow(ArrayList selectedItems, DataRow dRow, Hashtable PIDs)
        {
            // Returns one entry per selected item. A found item gives the column index of its PID.
            // A missing item gives -1, -2, and so on, so every item keeps a distinct placeholder.
            ArrayList returnList = new ArrayList();
            bool NotFound = false;
            int NegCounter = -1;
            uint PID;
            foreach (string szTmp in selectedItems)
            {
                NotFound = false;
                // First check if the datarow has any content
                PID = NICEUTILS.GetPID(szTmp, PIDs);
                if (PID > 0)
                {
                    // Search only data that has configured a PID
                    int i = 2;
                    // The scan starts at column 2 and steps by 4, following the layout of two
                    // leading columns and then PID, Quality, MeasValue and Modified per channel.
                    // It does not match the 5-column IntRef layout.
                    while (i < dRow.ItemArray.Length)
                    {
                        if (dRow[i].GetType() != typeof(System.DBNull) && Convert.ToUInt32(dRow[i]) == PID)
                        {
                            // We got a postiv pid at position i
                            returnList.Add(i);
                            NotFound = true;
                            break;
                        }
                        // Increment i by 4 cause of data format of DataRow "PID#,Quality#,MeasureValue#,Modified#"
                        i = i + 4;
                    }
                    
                }
                if (!NotFound)
                {
                    // No pid found on datarow, but there may be other channels aggregated too
                    returnList.Add(NegCounter);
                    NegCounter--; // So far the negative value couter decrements until read of newer data
                }
            } // End foreach - loop
            return returnList;

        }   // End GetPosInHisDataRow


        /// <summary>
        /// The minimum starts at Double.MaxValue and the maximum at Double.MinValue, so the first
        /// sample replaces both. A channel without samples reports these extreme values in Minimum
        /// or Maximum mode.
        /// </summary>
        public static void InitReductionChannels(ref REDUCTIONCHANNEL[] rChannels)
        {
            Opc.Da.Quality qualBad = Opc.Da.Quality.Bad;
            qualBad.QualityBits = Opc.Da.qualityBits.badWaitingForInitialData;

            for (int i = 0; i < rChannels.Length; i++)
            {
                rChannels[i].dArithmSum = 0d;
                rChannels[i].nCount = 0;
                rChannels[i].dMinimum = Double.MaxValue;
                rChannels[i].dMaximum = Double.MinValue;
                rChannels[i].dTimeSum = 0.0;
                rChannels[i].dTimeCount = 0.0;
                // Tick 0 marks that no value time has been taken yet.
                rChannels[i].LastValueTime = new DateTime(0);
                rChannels[i].quality = qualBad;
                rChannels[i].ErrorCount = 0;
                rChannels[i].modifier = 0;
            }
        }

        /// <summary>
        /// Quality for a condensed period: with samples, more than 10 % bad ones gives bad and any
        /// bad at all gives uncertain. Example: 20 samples allow 2 errors (uncertain), while 3
        /// errors give bad. With no samples, the stored quality is returned, which after
        /// InitReductionChannels is bad and waiting for initial data.
        /// </summary>
        private static int GetQuality(REDUCTIONCHANNEL rChannel)
        {
            if (rChannel.nCount > 0)
            {
                // Compared with the error count as a double, so the limit is fractional. For
                // example, 5 samples give 0.5, and a single error is already above it.
                double percentage = (rChannel.nCount * 0.10);
                Opc.Da.Quality qualGood = Opc.Da.Quality.Good;
                if (rChannel.ErrorCount > 0)
                {
                    if ( ((double)rChannel.ErrorCount) > percentage)
                    {
                        Opc.Da.Quality qualBad = Opc.Da.Quality.Bad;
                        qualBad.QualityBits = Opc.Da.qualityBits.bad;
                        return (qualBad.GetCode());
                    }
                    qualGood.QualityBits = Opc.Da.qualityBits.uncertain;
                    return qualGood.GetCode();
                }
                return (qualGood.GetCode());
            }

            return (rChannel.quality.GetCode());
        }


        /// <summary>
        /// Condenses the raw rows of DT into one CloneTable row per reduction period between
        /// StartTime and EndTime. Channel slot i holds selectedItems[0] in order, followed by
        /// selectedItems[1]. rChannels and nMode must therefore have at least as many entries as
        /// both lists together. rChannels carries partial sums across calls, so a period can span
        /// several DT tables. It returns false when there is no input, when no value was taken, or
        /// when bFinalDay is not set.
        /// </summary>
        public static bool GetReductionDataTable(ArrayList[] selectedItems, // [0] includes selected HIS items | [1] configured HIS items
                                                    DataTable DT,
                                                    ref REDUCTIONCHANNEL[] rChannels,
                                                    REDUCTIONTIME ProtType,
                                                    REDUCTIONMODE[] nMode,
                                                    DateTime StartTime,
                                                    DateTime EndTime,
                                                    Hashtable PIDs,
                                                    ref DataTable CloneTable,
                                                    bool bFinalDay)
        {
            DateTime CurrentTime = new DateTime(0);
            DateTime dtEndTime = CurrentTime;
            DateTime ValueTime = StartTime;
            double Value = 0.0;
            string szTmp = "";
            bool CountValues = false;
            bool SetValues = false;
            ArrayList positions;
            bool bOp = false;
            bool bReadNext = false;

            // For check if the configured channel matches the ordering 
            int prevRefNo = -1;

            // First if there are no selected items - return false
            if ((DT == null) || (selectedItems == null) ||
                (selectedItems[0] == null) || (selectedItems[0].Count < 1))
            {
                return false;
            }
            // Next test if the given parameters already contain old measured values
            // if true the CloneTable is already initialized and we return true
            DateTime dtStartTime = MakeStartTimeValue(StartTime, ProtType);
            DateTime dtEndTime2 = MakeEndTimeValue(dtStartTime, ProtType);
            if (dtEndTime2 > EndTime)
            {
                dtEndTime2 = EndTime;
            }

            if (CheckCloneTable(ref CloneTable, DT, rChannels.Length) == false)
            { return false; }

            // Go for all datarows of the calling datatable
            foreach (DataRow dr in DT.Rows)
            {
                DateTime drDatTim = GetDateValueFromDataRow(dr);
                // Check if we dont have to fill all empty values
                while ((drDatTim > dtEndTime2) && bReadNext == false)
                {
                    // The PIDs are set only once, for the gap rows, so that the empty rows still
                    // name their channels.
                    if (SetValues == false) // if no clientvalues - empty table
                    {
                        int i = 0;
                        SetValues = true;
                        InitReductionChannels(ref rChannels);
                        foreach (string sz1 in selectedItems[0])
                        {
                            rChannels[i++].pid = (int)NICEUTILS.GetPID(sz1, PIDs);
                        }
                        foreach(string sz1 in selectedItems[1])
                        {
                            rChannels[i++].pid = (int)NICEUTILS.GetPID(sz1, PIDs);
                        }
                    }
                    DataRow dro = CloneTable.NewRow();
                    for (int i = 0; i < rChannels.Length; i++)
                    {
                        if (i >= 0 && i < rChannels.Length)
                        {

                            Opc.Da.Quality qualBad = Opc.Da.Quality.Bad;
                            qualBad.QualityBits = Opc.Da.qualityBits.badOutOfService;

                            szTmp = "MeasValue" + (i + 1).ToString();
                            dro[szTmp] = MakeReductionValue(rChannels[i], nMode[i]);

                            szTmp = "PID" + (i + 1).ToString();
                            dro[szTmp] = rChannels[i].pid;

                            dro["DateAndTime"] = new DateTime(dtEndTime2.Year, dtEndTime2.Month, dtEndTime2.Day, dtEndTime2.Hour, dtEndTime2.Minute, dtEndTime2.Second);
                            dro["dwNanoSec"] = 0;

                            szTmp = "Quality" + (i + 1).ToString();
                            dro[szTmp] = GetQuality(rChannels[i]);

                            szTmp = "Modified" + (i + 1).ToString();
                            dro[szTmp] = rChannels[i].modifier | GetModifierCode(nMode[i]);
                        }

                    }
                    CloneTable.Rows.Add(dro);
                    CloneTable.AcceptChanges();
                    // Stops the gap filling once the last written period reaches EndTime, so the
                    // loop cannot run past the requested range.
                    if ((dtEndTime2 >= EndTime) && (drDatTim >= EndTime))
                    {
                        break;
                    }
                    dtEndTime2 = MakeEndTimeValue(dtEndTime2, ProtType);
                    if (dtEndTime2 > EndTime)
                    {
                        dtEndTime2 = EndTime;
                    }
                }
                // if data for final row . maybe the last data read
                bReadNext = true;

                // CurrentTime and dtEndTime both start at tick 0, so equality here marks the first
                // row that reaches the aggregation stage.
                if (CurrentTime == dtEndTime) // First call - set up timespans
                {
                    CurrentTime = MakeStartTimeValue(drDatTim, ProtType);
                    dtEndTime = MakeEndTimeValue(CurrentTime, ProtType);
                    if (dtEndTime > EndTime)
                    {
                        dtEndTime = EndTime;
                    }
                }
                // A row inside the current period only adds to the sums. Rows at or past the
                // period end are handled below and close the period.
                if (drDatTim >= CurrentTime && drDatTim < dtEndTime)
                {
                    // Check if the Clone Table is well positioned
                    if (CheckCloneTable(ref CloneTable, DT, rChannels.Length) == false)
                    { return false; }

                    // get all valid archived hisitems from the datarow
                    // Include positions for finding channel configuration on datastream
                    positions = ExtractHisChannelFromDatarow(dr, PIDs, ref prevRefNo);
                    if ((positions != null) && (positions.Count >= 1))
                    {
                        // next calculate the value in the datarow at the position of this measured value
                        foreach (HISCHANNEL HIS in positions)
                        {
                            // Get the channel name for PID
                            string name = NICEUTILS.GetItemname(HIS.pid, PIDs);
                            if (!String.IsNullOrEmpty(name))
                            {
                                // search for position
                                ArrayList pos = FindChannelPosition(selectedItems, name);
                                foreach (int id in pos)
                                {
                                    // Check that id is valid
                                    if (id >= 0 && id < rChannels.Length)
                                    {
                                        int quality = 0;
                                        Opc.Da.Quality qualGood = Opc.Da.Quality.Bad;
                                        qualGood.QualityBits = Opc.Da.qualityBits.badOutOfService;

                                        Value = HIS.dVal;
                                        rChannels[id].dArithmSum += Value;
                                        rChannels[id].nCount++;
                                        rChannels[id].dMaximum = Math.Max(rChannels[id].dMaximum, Value);
                                        rChannels[id].dMinimum = Math.Min(rChannels[id].dMinimum, Value);
                                        // The weight is the time since the previous used row, or
                                        // since StartTime for the first row. dTimeCount is kept in
                                        // ticks, while dTimeSum is kept in value × hours.
                                        TimeSpan dur = drDatTim.Subtract(ValueTime);
                                        rChannels[id].dTimeCount += dur.Ticks;
                                        rChannels[id].dTimeSum += Value * dur.Ticks / TimeSpan.TicksPerHour;
                                        rChannels[id].pid = (int)HIS.pid;
                                        quality = HIS.quality;

                                        // Every sample whose quality is not exactly Good counts
                                        // toward the error share used by GetQuality.
                                        if (quality != Opc.Da.Quality.Good.GetCode())
                                        {
                                            rChannels[id].ErrorCount = rChannels[id].ErrorCount + 1;
                                        }
                                        // Modifier flags accumulate by OR over the whole period,
                                        // so one flagged sample marks the whole condensed value.
                                        rChannels[id].modifier = rChannels[id].modifier | HIS.modifier;
                                        CountValues = true;
                                        bOp = true;
                                    }
                                } // ENDOF FOREACH - This way at least one correct Value should have appeared

                            }

                        } // END FOREACH
                        
                        // Set Last value time
                        ValueTime = drDatTim;
                    }
                }
                else if (drDatTim >= dtEndTime)
                {
                    // Closes the running period: it writes the condensed row and then restarts the
                    // sums with the current record as the first sample of the new period. The loop
                    // repeats while the record lies still further ahead.
                    do
                    {
                        // When nothing was counted since the last row, the channels are reset so
                        // the written row shows empty-period values and not stale ones.
                        if (CountValues == false) // If no last data lineset dataset to zero
                        {
                            InitReductionChannels(ref rChannels);
                        }
                        if (CheckCloneTable(ref CloneTable, DT, rChannels.Length) == false)
                        { return false; }

                        DataRow dro = CloneTable.NewRow();
                        // Reset so that the numbering check in ExtractHisChannelFromDatarow is
                        // skipped for this record.
                        prevRefNo = -1;
                        positions = ExtractHisChannelFromDatarow(dr, PIDs, ref prevRefNo);

                        if ((positions != null) && (positions.Count >= 1))
                        {
                            // First get the correct DateTime value for next span set
                            DateTime drDatTmp = dtEndTime;
                            // The next period starts one hour after the inclusive end of the
                            // current one, then it is aligned. For hours, 10:59:59.999 gives
                            // 11:59:59.999, which becomes 11:00. For days, 23:59:59.999 gives
                            // 00:59:59.999 of the next day, which becomes 00:00 of that day. This
                            // works for every REDUCTIONTIME, because each range is at least one
                            // hour long.
                            CurrentTime = MakeStartTimeValue(dtEndTime.AddHours(1), ProtType);
                            dtEndTime = MakeEndTimeValue(CurrentTime, ProtType);
                            // next calculate the value in the datarow at the position of this measured value

                            foreach (HISCHANNEL HIS in positions)
                            {
                                // Get the channel name for PID
                                string name = NICEUTILS.GetItemname(HIS.pid, PIDs);
                                if (!String.IsNullOrEmpty(name))
                                {
                                    // search for position
                                    ArrayList pos = FindChannelPosition(selectedItems, name);
                                    foreach (int id in pos)
                                    {
                                        // Check that id is valid
                                        if (id >= 0 && id < rChannels.Length)
                                        {
                                            int quality = 0;
                                            Opc.Da.Quality qualGood = Opc.Da.Quality.Bad;
                                            qualGood.QualityBits = Opc.Da.qualityBits.badOutOfService;

                                            // The row is written from the state before this record
                                            // is applied, because this record belongs to the next
                                            // period.
                                            szTmp = "MeasValue" + (id + 1).ToString();
                                            dro[szTmp] = MakeReductionValue(rChannels[id], nMode[id]);

                                            szTmp = "PID" + (id + 1).ToString();
                                            dro[szTmp] = rChannels[id].pid;

                                            // The timestamp of the closed period is its inclusive
                                            // end, not its start.
                                            dro["DateAndTime"] = new DateTime(drDatTmp.Year, drDatTmp.Month, drDatTmp.Day, drDatTmp.Hour, drDatTmp.Minute, drDatTmp.Second);
                                            dro["dwNanoSec"] = 0;

                                            szTmp = "Quality" + (id + 1).ToString();
                                            dro[szTmp] = GetQuality(rChannels[id]);

                                            szTmp = "Modified" + (id + 1).ToString();
                                            dro[szTmp] = rChannels[id].modifier | GetModifierCode(nMode[id]);

                                            Value = HIS.dVal;
                                            rChannels[id].dArithmSum = Value;
                                            rChannels[id].nCount = 1;
                                            rChannels[id].dMaximum = Value;
                                            rChannels[id].dMinimum = Value;
                                            // Measured from the new period start, so the first
                                            // sample of a period is weighted only by the time
                                            // already inside that period.
                                            TimeSpan dur = drDatTim.Subtract(CurrentTime);
                                            rChannels[id].dTimeCount = dur.Ticks;
                                            rChannels[id].dTimeSum = Value * dur.Ticks / TimeSpan.TicksPerHour;
                                            rChannels[id].pid = (int)HIS.pid;
                                            quality = HIS.quality;
                                            rChannels[id].ErrorCount = 0;

                                            if (quality != Opc.Da.Quality.Good.GetCode())
                                            {
                                                rChannels[id].ErrorCount = rChannels[id].ErrorCount + 1;
                                            }
                                            rChannels[id].modifier = HIS.modifier;
                                        }
                                    }
                                }
                            }  // END FOREACH

                            CloneTable.Rows.Add(dro);
                            CloneTable.AcceptChanges();
                            ValueTime = drDatTim;
                            if (dtEndTime > EndTime)
                            {
                                dtEndTime = EndTime;
                            }
                            // A record at or past EndTime ends the whole call, so later rows of DT
                            // are not read.
                            if (drDatTim >= EndTime)
                            {
                                return CountValues;
                            }
                            // Reset after the row is written, so an empty following period is
                            // detected in the next pass.
                            CountValues = false;
                        }
                        else
                        {
                            break;
                        }
                    } while (drDatTim > dtEndTime);
                }
            }   // End Foreach

            // The final row is written only when at least one value was used and the caller marks
            // the last day. The channels are reset afterwards, so the next call starts fresh.
            if (bOp == true || CountValues == true)
            {
                if (bFinalDay)
                {
                    int i = 0;
                    DataRow dro = CloneTable.NewRow();
                    // Limited both by the channel groups in the clone table (2 leading columns
                    // plus 4 per channel) and by the channel count.
                    for (int j = 0; j < ((dro.ItemArray.Length - 2) / 4) && i < rChannels.Length; i++, j++)
                    {
                        szTmp = "MeasValue" + (j + 1).ToString();
                        double nValue = MakeReductionValue(rChannels[i], nMode[i]);
                        dro[szTmp] = nValue;

                        szTmp = "PID" + (j + 1).ToString();
                        dro[szTmp] = rChannels[i].pid;

                        // Seconds are cut to 0 here, unlike the period rows.
                        dro["DateAndTime"] = new DateTime(dtEndTime.Year, dtEndTime.Month, dtEndTime.Day, dtEndTime.Hour, dtEndTime.Minute, 0);
                        dro["dwNanoSec"] = 0;

                        szTmp = "Quality" + (j + 1).ToString();
                        dro[szTmp] = GetQuality(rChannels[i]);

                        szTmp = "Modified" + (j + 1).ToString();
                        dro[szTmp] = rChannels[i].modifier | GetModifierCode(nMode[i]);
                    }
                    // After last dataset add a last summary row
                    InitReductionChannels(ref rChannels);
                    CloneTable.Rows.Add(dro);
                    CloneTable.AcceptChanges();
                    return true;
                }
            }

            return false;
        }   // End GetReductionDataTable

        /// <summary>
        /// Writes only the final summary row from the sums already held in rChannels, without
        /// reading any data. This is used when no further raw rows exist. Unlike the other
        /// overload, it does not reset rChannels.
        /// </summary>
        public static bool GetReductionDataTable(     ref REDUCTIONCHANNEL[] rChannels,
                                                    REDUCTIONTIME ProtType,
                                                    REDUCTIONMODE[] nMode,
                                                    DateTime StartTime,
                                                    DateTime EndTime,
                                                    Hashtable PIDs,
                                                    ref DataTable CloneTable,
                                                    bool bFinalDay)
        {
            if (CloneTable != null)
            {
                if (bFinalDay)
                {
                    int i = 0;
                    string szTmp;
                    DateTime dtEndTime = EndTime;
                    DataRow dro = CloneTable.NewRow();
                    for (int j = 0; j < ((dro.ItemArray.Length - 2) / 4) && i < rChannels.Length; i++, j++)
                    {
                        szTmp = "MeasValue" + (j + 1).ToString();
                        double nValue = MakeReductionValue(rChannels[i], nMode[i]);
                        dro[szTmp] = nValue;

                        szTmp = "PID" + (j + 1).ToString();
                        dro[szTmp] = rChannels[i].pid;

                        dro["DateAndTime"] = new DateTime(dtEndTime.Year, dtEndTime.Month, dtEndTime.Day, dtEndTime.Hour, dtEndTime.Minute, 0);
                        dro["dwNanoSec"] = 0;

                        szTmp = "Quality" + (j + 1).ToString();
                        dro[szTmp] = GetQuality(rChannels[i]);

                        szTmp = "Modified" + (j + 1).ToString();
                        dro[szTmp] = rChannels[i].modifier | GetModifierCode(nMode[i]);
                    }
                    // After last dataset add a last summary row
                    CloneTable.Rows.Add(dro);
                    CloneTable.AcceptChanges();
                    return true;
                }
            }            
            return false;
        }   // End GetReductionDataTable

        /** <summary>
         * This methode calculates the reduction mode code for the modified value
         * </summary>
         * <param name="nMode">One of the REDUCTIONMODES arithm average, time average, maximum, minimum, timesum or arithm sum</param>
         * <returns>One of the respective Modifiers: 0, 256, 512, 1024, 2048, 4096, 8192</returns>
         */
        public static int GetModifierCode(REDUCTIONMODE nMode)
        {
            // The codes are single bits, so they can be ORed into the Modified column next to the
            // flags 0x4000 and 0x8000 taken from the data.
            switch (nMode)
            {
                case REDUCTIONMODE.Arith_Average:
                    return 256;
                case REDUCTIONMODE.Minimum:
                    return 512;
                case REDUCTIONMODE.Maximum:
                    return 1024;
                case REDUCTIONMODE.Arith_Sum:
                    return 2048;
                case REDUCTIONMODE.Time_Average:
                    return 4096;
                case REDUCTIONMODE.Time_Sum:
                    return 8192;
            }
            // else return 0
            return 0;
        }

        /** <summary>
         * This methode retrieves a set of archived HistoricalChannels for one row in the HIS or ALR table.
         * It takes all PID# Values from the given DataRow that are known at this PC and return it for result calculation
         * </summary>
         * <param name="dr">The datarow that gives all archived data</param>
         * <param name="PIDs">The Hashtable with all configured pids and itemnames</param>
         * <param name="PrevRefNo">The reference to the previous datarow</param>
         * <returns>An ArrayList of <see cref="HISCHANNEL"/>s that gives all values found on this datarow</returns>
         */
        public static ArrayList ExtractHisChannelFromDatarow(DataRow dr, Hashtable PIDs, ref int PrevRefNo)
        {
            // Reads every channel group of one archive row whose PID maps to a known item name.
            // Unknown PIDs are skipped, so the result can be shorter than the group count.
            HISCHANNEL hisCh = new HISCHANNEL();
            ArrayList res = new ArrayList();
            bool diffFormat = false;
            int maxItems = (dr.ItemArray.Length - 2) / 4;
            String szTmp;
            Opc.Da.Quality qualBad = Opc.Da.Quality.Good;

            object pid = null;
            object tV = null;

            // RefNo only exists in HIS database, Alr is configured with coloumns differently
            int refNo = -1;

            // Rows with an IntRef column at index 7 use 5 columns per channel (PID, Quality,
            // MeasValue, Modified, IntRef) after 3 leading columns, one of which is RefNo.
            // Otherwise each channel uses 4 columns after 2 leading ones. Example: 23 columns give
            // (23-3)/5 = 4 channels.
            if (dr.Table.Columns.Count > 7 && dr.Table.Columns[7].ColumnName.IndexOf("IntRef") != -1)
            {
                diffFormat = true;
                maxItems = (dr.ItemArray.Length - 3) / 5;
            }
            else
            {
                diffFormat = false;
                maxItems = (dr.ItemArray.Length - 2) / 4;
            }
            for (int i = 0; i < maxItems; i++)
            {
                hisCh = new HISCHANNEL();
                hisCh.dt = GetDateValueFromDataRow(dr);
                if (diffFormat)
                {
                    refNo = DBUTILS.GetDbValue(0, "RefNo", dr);
                }

                // Now get the respective PID and check if we can retrieve an itemname from this PID
                szTmp = "PID" + (i + 1).ToString();
                uint pidTmp = 0;
                pidTmp = DBUTILS.GetDbValue(pidTmp, szTmp, dr);

                String name = NICEUTILS.GetItemname(pidTmp, PIDs);
                if (!String.IsNullOrEmpty(name))
                {
                    hisCh.pid = pidTmp;

                    szTmp = "Modified" + (i + 1).ToString();
                    Int32 mod = 0;
                    mod = DBUTILS.GetDbValue(mod, szTmp, dr);
                    hisCh.modifier = mod;

                    szTmp = "MeasValue" + (i + 1).ToString();
                    pid = DBUTILS.GetDbValue(pid, szTmp, dr);
                    // MeasValue can be stored in any numeric type, so it is converted through the
                    // OPC converter into a double.
                    hisCh.dVal = (double)Opc.Convert.ChangeType(pid, typeof(double));

                    szTmp = "Quality" + (i + 1).ToString();
                    tV = DBUTILS.GetDbValue(tV, szTmp, dr);
                    hisCh.quality = Convert.ToInt16(tV);

                    if (diffFormat)
                    {
                        // Now get the respective IntRef value <for conf.dbs>
                        object[] tmp = new object[6];
                        szTmp = "IntRef" + (i + 1).ToString();
                        Int32 idTmp = DBUTILS.GetDbValue(0, szTmp, dr);
                        hisCh.CheckCode = idTmp;
                        idTmp = 0;
                        // The order and types of these six values define the check code. Changing
                        // either one makes every stored IntRef fail.
                        tmp[0] = hisCh.dt.Ticks;
                        tmp[1] = hisCh.dVal;
                        tmp[2] = hisCh.modifier;
                        tmp[3] = hisCh.pid;
                        tmp[4] = hisCh.quality;
                        tmp[5] = refNo;
                        idTmp = HISUTIL.CalcCheckCode(tmp, false);
                        // A wrong check code keeps the value but marks it uncertain with vendor
                        // bits 255 and modifier 0x8000. The check is then repeated with output, so
                        // the byte sums are written to the log.
                        if (hisCh.CheckCode != idTmp)
                        {
                            qualBad = Opc.Da.Quality.Bad;
                            qualBad.QualityBits = Opc.Da.qualityBits.uncertain;
                            qualBad.VendorBits = 255;
                            hisCh.quality = qualBad.GetCode();
                            hisCh.modifier = 0x8000;
                            szTmp = "HisCheckCode = " + hisCh.CheckCode.ToString() + " ; CheckCode = " + idTmp.ToString();
                            DebugInfo.AddMessageToLogFile(
                                4,
                                szTmp
                                );
                            idTmp = HISUTIL.CalcCheckCode(tmp, true);
                        }
                        else
                        {
                            idTmp = hisCh.CheckCode;
                        }

                        // The numbering check needs a previous RefNo above 0. The first row of a
                        // pass, or a row after a reset to -1, is never flagged with 0x4000.
                        if (PrevRefNo > 0)
                        {
                            if (refNo != (PrevRefNo + 1))
                            {
                                // Insert modifier cause RefNo is incorrect;
                                hisCh.modifier = hisCh.modifier | 0x4000;
                            }
                        }
                    }
                    else
                    {
                        hisCh.CheckCode = 0;
                    }

                    res.Add(hisCh);
                }
            }
            
            // Stores this row's RefNo for the next call. It stays -1 for tables without IntRef.
            PrevRefNo = refNo;
            return res;

        }   // End ExtractHisChannelFromDatarow

        /// <summary>
        /// Adds up all bytes of the char and double values. Values of any other type contribute
        /// nothing. The sum only grows, so the same bytes in a different order give the same code.
        /// With bOutput set, the running sum after each value is logged.
        /// </summary>
        static public int CalcCheckCode(object[] values, bool bOutput)
        {
            byte[] temp;
            String szDb = null;
            Int32 CheckCode = 0;
            int i = 1;
            foreach (Object o in values)
            {
                if (o.GetType() == typeof(char))
                    temp = BitConverter.GetBytes((char)o);
                else if (o.GetType() == typeof(double))
                    temp = BitConverter.GetBytes((double)o);
                else if (o.GetType() == typeof(double))
                    temp = BitConverter.GetBytes((double)o);
                else if (o.GetType() == typeof(double))
                    temp = BitConverter.GetBytes((double)o);
                else if (o.GetType() == typeof(double))
                    temp = BitConverter.GetBytes((double)o);
                else if (o.GetType() == typeof(double))
                    temp = BitConverter.GetBytes((double)o);
                else if (o.GetType() == typeof(double))
                    temp = BitConverter.GetBytes((double)o);
                else if (o.GetType() == typeof(double))
                    temp = BitConverter.GetBytes((double)o);
                else if (o.GetType() == typeof(double))
                    temp = BitConverter.GetBytes((double)o);
                else
                {
                    temp = new byte[1];
                    temp[0] = 0;
                }
                foreach (Byte b in temp)
                {
                    CheckCode = CheckCode + b;
                }
                if (bOutput)
                {
                    if (i > 1)
                    {
                        szDb = szDb + "\\Value" + i + " ; CheckCode = " + CheckCode;
                    }
                    else
                        szDb = "Value" + i + " ; CheckCode = " + CheckCode;
                }
                i++;
            }
            if (bOutput && !String.IsNullOrEmpty(szDb))
            {
                DebugInfo.AddMessageToLogFile(
                                4,
                                szDb
                                );
            }
            return CheckCode;
        }

        /// <summary>
        /// Creates CloneTable once from DT's schema, with exactly noItems channel groups. A table
        /// that already exists is returned unchanged, so the first call decides its layout. IntRef
        /// columns are then removed, so output rows always use 4 columns per channel.
        /// </summary>
        static private bool CheckCloneTable(ref DataTable CloneTable, DataTable DT, int noItems)
        {
            string szTmp;
            bool bDiffFormat = false;
            if (CloneTable != null)
            {
                return true; // Normal return if the clonetable has already the right structure
            }
            if (CloneTable == null)
            {
                CloneTable = DT.Clone();
                if (CloneTable == null)
                {
                    return false;
                }
                int nTable = 2 + noItems * 4;
                int maxItems = (CloneTable.Columns.Count - 2) / 4;

                if (CloneTable.Columns.Count > 7 && CloneTable.Columns[7].ColumnName.IndexOf("IntRef") != -1)
                {
                    bDiffFormat = true;
                    nTable = 3 + noItems * 5;
                    maxItems = (CloneTable.Columns.Count - 3) / 5;
                }


                // This is the same value as noItems. It is written out so the add and remove loops
                // below use the same group count.
                int testValue = (nTable - (bDiffFormat ? 3 : 2)) / (bDiffFormat ? 5 : 4);

                if (nTable > CloneTable.Columns.Count)
                {
                    for (int i = maxItems; i < testValue; i++)
                    {
                        szTmp = "PID" + (i + 1).ToString();
                        // New groups copy the column types of group 1, so DT must contain at least
                        // PID1, Quality1, MeasValue1 and Modified1.
                        DataColumn column = new DataColumn(szTmp, CloneTable.Columns["PID1"].DataType);
                        CloneTable.Columns.Add(column);
                        szTmp = "Quality" + (i + 1).ToString();
                        column = new DataColumn(szTmp, CloneTable.Columns["Quality1"].DataType);
                        CloneTable.Columns.Add(column);
                        szTmp = "MeasValue" + (i + 1).ToString();
                        column = new DataColumn(szTmp, CloneTable.Columns["MeasValue1"].DataType);
                        CloneTable.Columns.Add(column);
                        szTmp = "Modified" + (i + 1).ToString();
                        column = new DataColumn(szTmp, CloneTable.Columns["Modified1"].DataType);
                        CloneTable.Columns.Add(column);
                        if (bDiffFormat)
                        {
                            szTmp = "IntRef" + (i + 1).ToString();
                            column = new DataColumn(szTmp, CloneTable.Columns["IntRef1"].DataType);
                            CloneTable.Columns.Add(column);
                        }
                    }
                }
                else if (nTable < CloneTable.Columns.Count)
                {
                    for (int i = testValue; i < maxItems; i++)
                    {
                        szTmp = "PID" + (i + 1).ToString();
                        CloneTable.Columns.Remove(szTmp);
                        szTmp = "Quality" + (i + 1).ToString();
                        CloneTable.Columns.Remove(szTmp);
                        szTmp = "MeasValue" + (i + 1).ToString();
                        CloneTable.Columns.Remove(szTmp);
                        szTmp = "Modified" + (i + 1).ToString();
                        CloneTable.Columns.Remove(szTmp);
                        if (bDiffFormat)
                        {
                            szTmp = "IntRef" + (i + 1).ToString();
                            CloneTable.Columns.Remove(szTmp);
                        }
                    }
                }
                // Runs after the resize, so the count here includes any groups just added.
                if (bDiffFormat)
                {
                    maxItems = (CloneTable.Columns.Count - 3) / 5;
                    for (int i = 0; i < maxItems; i++)
                    {
                        szTmp = "IntRef" + (i + 1).ToString();
                        CloneTable.Columns.Remove(szTmp);
                    }
                }
            }
            return true;
        }   // End CheckCloneTable

        /// <summary>
        /// Returns every slot whose selected name equals szName: first the indices in list 0, then
        /// continued indices in list 1. Empty entries still take a slot. The same name can
        /// therefore feed several channels, and an empty list means the value is dropped.
        /// </summary>
        static private ArrayList FindChannelPosition(ArrayList[] selectedItems, String szName)
        {
            int count = 0;
            int position = -1;

            ArrayList list = new ArrayList();
            // First go through all available selected Items
            foreach (string sz in selectedItems[0])
            {
                if (!String.IsNullOrEmpty(sz))
                {
                    // Compare with name
                    if (sz == szName)
                    {
                        // found. set position of item
                        position = count;
                        list.Add(position);
                    }
                }
                count++;
            }

            foreach (string sz in selectedItems[1])
            {
                if (!String.IsNullOrEmpty(sz))
                {
                    // Compare with name
                    if (sz == szName)
                    {
                        // found. set position of item
                        position = count;
                        list.Add(position);
                    }
                }
                count++;
            }
            return list;
        }   // End FindChannelPosition

        /** <summary>
         * This methode calculates the <see cref="DateTime"/> value for a given Datarow
         * </summary>
         * <param name="dRow">The <see cref="DataRow"/> that holds two column entries for the dates</param>
         * <returns>A precalculated <see cref="DateTime"/> value that has been calculated from this datarow</returns>
         */
        static private DateTime GetDateValueFromDataRow(DataRow dRow)
        {
            // The stored time is cut to whole seconds, and dwNanoSec is then added as ticks of 100
            // ns, as TimeSpan(long) reads it.
            DateTime datTim = (DateTime)dRow["DateAndTime"];
            DateTime Time = new DateTime(datTim.Year, datTim.Month, datTim.Day, datTim.Hour, datTim.Minute, datTim.Second);
            TimeSpan ts;
            long span = Convert.ToInt64(dRow["dwNanoSec"]);
            ts = new TimeSpan(span);
            Time = Time.Add(ts);
            return Time;
        }   // End GetDateValueFromDataRow

        /** <summary>
         * This methode calculates the value for different calculation modes for given rChannel
         * </summary>
         * <param name="rChannel">The <see cref="REDUCTIONCHANNEL"/>s that have been collected since last timestamp</param>
         * <param name="nMode">The <see cref="REDUCTIONMODE"/> that defines the reduction mode desired</param>
         * <returns>A double value that provides the reduced value as calculated from the given Channel and Mode</returns>
         */
        static private double MakeReductionValue(REDUCTIONCHANNEL rChannel, REDUCTIONMODE nMode)
        {
            switch (nMode)
            {
                case REDUCTIONMODE.Arith_Average:
                    if (rChannel.nCount > 0)
                    {
                        return (rChannel.dArithmSum / rChannel.nCount);
                    }
                    else
                    {
                        // An empty period yields positive infinity for the arithmetic average and
                        // negative infinity for the time average, so readers can tell "no data"
                        // apart from a real zero.
                        return Double.PositiveInfinity;
                    }
                case REDUCTIONMODE.Minimum:
                    return rChannel.dMinimum;
                case REDUCTIONMODE.Maximum:
                    return rChannel.dMaximum;
                case REDUCTIONMODE.Arith_Sum:
                    return rChannel.dArithmSum;
                case REDUCTIONMODE.Time_Average:
                    if (rChannel.dTimeCount != 0.0)
                    {
                        // The time sum is kept in value-hours, because each sample is weighted by
                        // its ticks divided by TimeSpan.TicksPerHour. The time count is kept in
                        // raw ticks, so the quotient is scaled by the ticks per hour.
                        return (rChannel.dTimeSum / rChannel.dTimeCount * TimeSpan.TicksPerHour);
                    }
                    else
                    {
                        return Double.NegativeInfinity;
                    }
                case REDUCTIONMODE.Time_Sum:
                    return rChannel.dTimeSum;
            }
            // Any mode not listed gives Double.MinValue.
            return Double.MinValue;
        }   // End MakeReductionValue

        /** <summary>
         * This methode calculates the <see cref="DateTime"/> value for start of a reduction comparison (start of a range) 
         * </summary>
         * <param name="datTim">The starttime of a range</param>
         * <param name="ProtType">One of <see cref="REDUCTIONTIME"/> which defines the range length one to 12 hours, day, month, year</param>
         * <returns>A DateTime value that has been aligned to hour, day, month or year time value - calculated from given timestamp</returns>
         */
        static public DateTime MakeStartTimeValue(DateTime datTim, REDUCTIONTIME ProtType)
        {
            switch (ProtType)
            {
                case REDUCTIONTIME.One_Hour:
                case REDUCTIONTIME.Two_Hours:
                case REDUCTIONTIME.Four_Hours:
                case REDUCTIONTIME.Eight_Hours:
                case REDUCTIONTIME.Twelve_Hours:
                    // All the hour-based types align only to the full hour, not to a multiple of
                    // their length. A Four_Hours range starting at 13:25 therefore runs from 13:00
                    // to 16:59:59.999.
                    return new DateTime(datTim.Year, datTim.Month, datTim.Day, datTim.Hour, 0, 0, 0);
                case REDUCTIONTIME.Day:
                    return new DateTime(datTim.Year, datTim.Month, datTim.Day, 0, 0, 0, 0);
                // A week start is not moved back to Monday. It stays on the given day, and
                // MakeEndTimeValue cuts the range at the following Sunday.
                case REDUCTIONTIME.Week:
                    return new DateTime(datTim.Year, datTim.Month, datTim.Day, 0, 0, 0, 0);
                case REDUCTIONTIME.Month:
                    return new DateTime(datTim.Year, datTim.Month, 1, 0, 0, 0, 0);
                case REDUCTIONTIME.Year:
                    return new DateTime(datTim.Year, 1, 1, 0, 0, 0, 0);
            }

            return datTim;
        }   // End MakeStartTimeValue

        /** <summary>
         * This methode calculates the <see cref="DateTime"/> value for the end of a reduction comparison (end of a range) 
         * </summary>
         * <param name="StartTim">The starttime of a range</param>
         * <param name="ProtType">One of <see cref="REDUCTIONTIME"/> which defines the range length one to 12 hours, day, month, year</param>
         * <returns>A DateTime value that has been aligned to hour, day, month or year time value - calculated from given timestamp</returns>
         */
        static public DateTime MakeEndTimeValue(DateTime StartTim, REDUCTIONTIME ProtType)
        {
            // Every range end is inclusive and lies 1 ms before the next start. For example,
            // One_Hour from 10:00 ends at 10:59:59.999. The callers rely on this by comparing with
            // "<" against the end and by stepping with AddHours(1).
            DateTime retv = StartTim;
            TimeSpan OneMSec = new TimeSpan(0, 0, 0, 0, 1);

            switch (ProtType)
            {
                case REDUCTIONTIME.One_Hour:
                    DateTime OneHR = retv.AddHours(1);
                    return (OneHR.Subtract(OneMSec));
                case REDUCTIONTIME.Two_Hours:
                    DateTime TwoHR = retv.AddHours(2);
                    return (TwoHR.Subtract(OneMSec));
                case REDUCTIONTIME.Four_Hours:
                    DateTime FourHR = retv.AddHours(4);
                    return (FourHR.Subtract(OneMSec));
                case REDUCTIONTIME.Eight_Hours:
                    DateTime EightHR = retv.AddHours(8);
                    return (EightHR.Subtract(OneMSec));
                case REDUCTIONTIME.Twelve_Hours:
                    DateTime TwelveHR = retv.AddHours(12);
                    return (TwelveHR.Subtract(OneMSec));
                case REDUCTIONTIME.Day:
                    DateTime OneDay = retv.AddDays(1);
                    return (OneDay.Subtract(OneMSec));
                case REDUCTIONTIME.Week:
                    // A week always ends at the end of Sunday, whatever the weekday of the start.
                    // For example, a Wednesday 00:00 start plus 5 days is Monday 00:00, minus 1 ms
                    // gives Sunday 23:59:59.999. A start on a Sunday gives a one-day range.
                    switch (retv.DayOfWeek)
                    {
                        case DayOfWeek.Monday:
                            DateTime Mon = retv.AddDays(7);
                            return (Mon.Subtract(OneMSec));
                        case DayOfWeek.Tuesday:
                            DateTime Die = retv.AddDays(6);
                            return (Die.Subtract(OneMSec));
                        case DayOfWeek.Wednesday:
                            DateTime Mit = retv.AddDays(5);
                            return (Mit.Subtract(OneMSec));
                        case DayOfWeek.Thursday:
                            DateTime Don = retv.AddDays(4);
                            return (Don.Subtract(OneMSec));
                        case DayOfWeek.Friday:
                            DateTime Fri = retv.AddDays(3);
                            return (Fri.Subtract(OneMSec));
                        case DayOfWeek.Saturday:
                            DateTime Sam = retv.AddDays(2);
                            return (Sam.Subtract(OneMSec));
                        case DayOfWeek.Sunday:
                            DateTime Son = retv.AddDays(1);
                            return (Son.Subtract(OneMSec));
                    }
                    DateTime unk = retv.AddDays(7);
                    return (unk.Subtract(OneMSec));
                case REDUCTIONTIME.Month:
                    DateTime OneMonth = retv.AddMonths(1);
                    return (OneMonth.Subtract(OneMSec));
                case REDUCTIONTIME.Year:
                    return retv.AddYears(1).Subtract(OneMSec);
            }
            return retv;
        }   // End MakeEndTimeValue
    } // End class HISUTIL

}   // End NameSpace HISUTIL
