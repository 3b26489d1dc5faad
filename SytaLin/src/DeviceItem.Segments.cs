/*
 * Reads and writes a controller's program-segment and program-parameter values for a DeviceItem,
 * either as Modbus holding registers or through an OPC client, and packs the answers back into the
 * item's value array. The incoming object array carries header words (mode and track flags,
 * config, events, segment number, station), followed by (offset, value) pairs starting at
 * IndexMemData.MemData. On the Modbus paths, the track bits pick a base register address and each
 * pair offset becomes a register address. On the OPC path, GetOpcName turns offsets into item
 * names, and GetOffsetIndexFromResultValue maps the answers back to offsets. Read values land in
 * m_value, while failures surface through the ref retQuality and the returned IdentifiedResult.
 */
using System;
using System.Collections;

namespace SytaLin
{
    public partial class DeviceItem
    {
        /// <summary>
        /// Handles a segment request over Modbus. The low nibble of startSegm chooses the action: 1
        /// reads, and 2 reads and then writes. The bits 0x10, 0x20 and 0x40 choose the track and so
        /// the base register. The pair offsets are turned into one contiguous register range
        /// running from the smallest to the largest offset. The caller's result is reused when one
        /// is passed; otherwise a new S_OK result is created.
        /// </summary>
        private Opc.IdentifiedResult ReadWriteSegmentToModbus(object[] value, DeviceItem.Parameters parameters, ref Opc.Da.Quality retQuality, Opc.IdentifiedResult result)//segm Modbus
        {
            // Counts the elements after the header; everything from MemData on is meant as
            // alternating offset and value entries.
            int countToRead = value.Length - (int)IndexMemData.MemData;
            short startSegm = 0;//0 io R0012
            short config = 0;//1 io R0013
            short eventsEtc = 0;//2 io R0014
            short segmNo = 0;//3 io R0010
            ushort memAddr = 0;
            // Passing in an existing result lets several calls report into one IdentifiedResult;
            // only a null argument produces a fresh S_OK result, which later steps may lower to
            // S_FALSE.
            if (result != null)
            {
                result = result;
            }
            else
            {
                result = new Opc.IdentifiedResult(m_itemID, Opc.ResultID.S_OK);
                result.DiagnosticInfo = "StartReadWriteSegment";

            }
            m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=300) ReadWriteSegment");

            // With fewer than two trailing elements there is no complete pair, so the item is
            // marked badConfigurationError and E_INVALIDARG is returned before any communication
            // takes place.
            if (countToRead < 2)//at least 2 entries are needed for a segment
            {
                retQuality = Opc.Da.Quality.Bad;
                retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                result.ResultID = Opc.ResultID.E_INVALIDARG;
                return result;
            }

            countToRead = value.Length - (int)IndexMemData.MemData;
            // Rounds down to whole pairs, e.g. 7 trailing elements give 3 pairs; a trailing odd
            // element is not counted.
            countToRead = (countToRead - countToRead % 2) / 2;

            //start reading...
            startSegm = (short)value[(int)IndexMemData.StartSegm];
            // Header words are unboxed as short, so each must be a boxed Int16 or the unboxing
            // throws InvalidCastException.
            config = (short)value[(int)IndexMemData.Config];
            eventsEtc = (short)value[(int)IndexMemData.EventsEtc];
            segmNo = (short)value[(int)IndexMemData.SegmNo];
            // Segment numbers arrive 1-based; the decremented value drives the address stride and
            // is also what pRet[3] returns later.
            segmNo--;
            // Bit 0x10, or no track bits at all, selects the first table; 0x20 selects the second
            // and 0x40 the third. A segment spans 32 registers on the first two tables and 8 on
            // the third. Example: segment 3 on track 0x10 gives 0x1500 + 2*32 = 0x1540 (5440).
            // Because the tests run in this order, 0x30 counts as track 0x10.
            if ((startSegm & 0x0010) == 0x0010 || (startSegm & 0x00f0) == 0x0000)
            {
                memAddr = 0x1500;// 5376
                memAddr += (ushort)(segmNo * 32);
            }
            else if ((startSegm & 0x0020) == 0x0020)
            {
                memAddr = 0x1b40;// 6976
                memAddr += (ushort)(segmNo * 32);
            }
            else if ((startSegm & 0x0040) == 0x0040)
            {
                memAddr = 0x2090;// 8336
                memAddr += (ushort)(segmNo * 8);
            }
            else
            {
                // Reached only when track bits are set but none of 0x10, 0x20 or 0x40 is among
                // them, i.e. 0x80 alone.
                retQuality = Opc.Da.Quality.Bad;
                retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                result.ResultID = Opc.ResultID.S_FALSE;
                return result;
            }
            // The comparison is on the exact type, so an object of a class derived from Modbus is
            // also rejected here as a configuration error.
            if (parameters.ifcParam.ComClass.GetType() != typeof(Modbus))
            {
                retQuality = Opc.Da.Quality.Bad;
                retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                result.ResultID = Opc.ResultID.S_FALSE;
                return result;
            }

            Modbus comModbus = (Modbus)parameters.ifcParam.ComClass;
            int end = 0;
            int iMin = int.MaxValue, iMax = int.MinValue;
            //determine min and max offset
            int ii;
            // Offsets sit at every second element starting at MemData and are unboxed as ushort,
            // so each offset must be a boxed UInt16. Example: offsets 4, 0 and 6 give iMin 0 and
            // iMax 6.
            for (ii = (int)IndexMemData.MemData; ii < value.Length; ii += 2)
            {
                m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=301) ii = " + ii);
                end = (ushort)value[ii];
                iMin = Math.Min(iMin, end);
                iMax = Math.Max(iMax, end);
            }

            //do read...
            countToRead = iMax - iMin + 1;
            // The block spans every register between the smallest and the largest offset, gaps
            // included. Offsets 0, 4 and 6 give 7 registers starting at the segment base, so block
            // register k has offset iMin + k.
            memAddr += (ushort)(iMin);
            READWRITE[] rw = new READWRITE[countToRead];
            // Each entry describes one register at memAddr + i, read with Modbus function 3 (read
            // holding registers) and written with function 16 (write multiple registers), one word
            // each; the config word goes into addr of every entry.
            for (int i = 0; i < rw.Length; i++)
            {
                //init rw struct...
                rw[i] = new READWRITE();
                rw[i].addr = config;
                rw[i].Bit = 0;
                rw[i].IdentNo = 0;
                rw[i].iFormat = 2;
                rw[i].Index = 0;
                rw[i].NoDec = 0;
                rw[i].noWords = 1;
                rw[i].rFunc = 3;
                rw[i].wFunc = 16;
                rw[i].memAddr = (ushort)(memAddr + i);
                m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=302) MemAddr = " + rw[i].memAddr);
            }
            //initialized...

            //modbus...
            if ((startSegm & 0x000f) == 0x0001 || (startSegm & 0x000f) == 0x0002)
            {
                // Only low nibble 1 (read) or 2 (read then write) gets here. For any other value
                // the method skips to the final return without touching the device or m_value.
                object[] pRead = new object[rw.Length];
                // pRet mirrors the layout of value. The header slots are filled by position, and
                // each pair slot stays null until a register with its offset is read.
                object[] pRet = new object[value.Length];
                object[] pWrite = new object[rw.Length];
                pRet[0] = startSegm;
                pRet[1] = config;
                pRet[2] = eventsEtc;
                // This stores the already decremented segmNo, one less than the caller supplied.
                pRet[3] = segmNo;

                m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=303) Modbus Optimierung = " + m_cache.ConfigServer.ReadOptimationModbus);

                // ReadOptimationModbus chooses between one block read covering the whole range and
                // one request per register.
                if (m_cache.ConfigServer.ReadOptimationModbus)
                {
                    // Reads the whole block into pRead in one call. Return code -203 is only
                    // logged as a warning, and processing continues with whatever pRead holds. Any
                    // other nonzero code returns S_FALSE before m_value changes.
                    long readc = comModbus.ReadMultiDataNew(rw, ref pRead, (short)pRead.Length, true);
                    if (readc != 0)
                    {
                        if (readc == -203)
                        {
                            m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.iRetCommDriver, "(DI=304) Warning (rc=" + readc + ") Read Segment: " + segmNo);
                        }
                        else
                        {
                            m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.ErrMessages, "(DI=305) Error (rc=" + readc + ") Read Segment: " + segmNo);
                            result.ResultID = Opc.ResultID.S_FALSE;
                            return result;
                        }
                    }
                    int index1 = 0;
                    // For each block register, the first pair with the same offset receives the
                    // read value in pRet; the break means a later pair with a duplicate offset
                    // keeps null. pWrite starts as the read value, so gap registers carry their
                    // current contents into the write.
                    for (int i = 0; i < pRead.Length; i++)
                    {
                        // end is the offset of block register i, e.g. iMin 4 and i 2 give offset
                        // 6.
                        end = iMin + i;
                        pWrite[i] = pRead[i];
                        m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=306) Index =" + end);
                        for (int j = (int)IndexMemData.MemData; j < value.Length; j += 2)
                        {
                            index1 = (ushort)value[j];
                            if (end == index1)
                            {
                                pRet[j] = index1;
                                pRet[j + 1] = pRead[i];
                                if (!object.Equals(pWrite[i], value[j + 1]))
                                {
                                    m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=307) Values different: Read =" + pRead[i] + " ; Write =" + value[j + 1]);
                                }
                                // A requested value of -32768 leaves pWrite at the value just
                                // read, so that register is written back with what it already
                                // held.
                                if (Convert.ToInt32(value[j + 1]) != -32768)
                                {
                                    pWrite[i] = Opc.Convert.ChangeType(value[j + 1], typeof(Int16));
                                }
                                m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=308) Value =" + pRead[i]);
                                break;
                            }
                        }
                    }

                    // m_value holds the values read before the write below, stamped Good with the
                    // current UTC time.
                    m_value = pRet;
                    m_quality = Opc.Da.Quality.Good;
                    m_timestamp = TordeVel.HighResClock.UtcNow;
                    m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=309) ET3504_m_Opt value =" + m_value);
                    // In write mode the whole block goes out in one request starting at the lowest
                    // offset. A failure other than -203 returns S_FALSE even though m_value has
                    // already been updated.
                    if ((startSegm & 0x000f) == 0x0002)
                    {
                        // Raising noWords on the first entry to the block length makes the single
                        // write cover every register of the range.
                        rw[0].noWords = (short)rw.Length;
                        readc = comModbus.WriteDataNew(rw[0], pWrite);
                        if (readc != 0)
                        {
                            if (readc == -203)
                            {
                                m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.iRetCommDriver, "(DI=310) Warning (rc=" + readc + ") Write Segment: " + segmNo);
                            }
                            else
                            {
                                m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.ErrMessages, "(DI=311) Error (rc=" + readc + ") Write Segment: " + segmNo);
                                result.ResultID = Opc.ResultID.S_FALSE;
                                return result;
                            }
                        }
                    }
                }
                else
                {
                    // Without optimization each register of the range is read on its own.
                    // Registers between requested offsets are read as well, but they match no pair
                    // and their values are dropped.
                    m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=312) rw.length = " + rw.Length);
                    int index = 0;
                    for (int i = 0; i < rw.Length; i++)
                    {
                        object[] value2 = new object[1];
                        // value2 is reset to (short)0 before every read.
                        value2[0] = (short)0;
                        end = iMin + i;
                        long readc = comModbus.ReadDataNew(rw[i], ref value2, 1, false);
                        // On -203 the code logs and still stores value2[0] for the register. Other
                        // errors set S_FALSE, copy the caller's own pair for that offset into
                        // pRet, and move on, so one failing register does not stop the rest.
                        if (readc != 0)
                        {
                            if (readc == -203)
                            {
                                m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.iRetCommDriver, "(DI=312) Warning (rc=" + readc + ") Read Segment: " + segmNo);
                            }
                            else
                            {
                                m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.ErrMessages, "(DI=313) Error (rc=" + readc + ") Read Segment: " + segmNo);
                                result.ResultID = Opc.ResultID.S_FALSE;
                                for (int j = (int)IndexMemData.MemData; j + 1 < value.Length; j += 2)
                                {
                                    if (end == (ushort)value[j])
                                    {
                                        pRet[j] = value[j];
                                        pRet[j + 1] = value[j + 1];
                                    }
                                }
                                continue;
                            }
                        }

                        // No break here, so every pair with this offset gets the read value,
                        // duplicates included.
                        for (int j = (int)IndexMemData.MemData; j < value.Length; j += 2)
                        {
                            index = (ushort)value[j];
                            if (end == index)
                            {
                                pRet[j] = index;
                                pRet[j + 1] = value2[0];
                                m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=314) Index2 = " + index + ") Value: " + value2[0]);
                            }
                        }
                    }

                    // Quality is set Good whatever happened to individual registers; their
                    // failures show up only in result.ResultID.
                    m_value = pRet;
                    m_quality = Opc.Da.Quality.Good;
                    m_timestamp = TordeVel.HighResClock.UtcNow;
                    m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=315) ET3504_o_Opt value =" + m_value + " (Segm: " + value[(int)IndexMemData.SegmNo] + ")");
                    // Write mode sends one request per register in the range, using the first pair
                    // that matches its offset. Gap registers have no pair and are not written, and
                    // a value of -32768 skips its register. A failed write sets S_FALSE, but the
                    // loop goes on with the next register.
                    if ((startSegm & 0x000f) == 0x0002)
                    {
                        index = 0;
                        for (int i = 0; i < rw.Length; i++)
                        {
                            end = iMin + i;
                            for (int j = (int)IndexMemData.MemData; j < value.Length; j += 2)
                            {
                                index = (ushort)value[j];
                                if (end == index)
                                {
                                    m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=316) OrgValue =" + value[j + 1]);
                                    // The conversion to Int16 happens before the sentinel test, so
                                    // any value converting to -32768 is skipped.
                                    object writeValue = Opc.Convert.ChangeType(value[j + 1], typeof(Int16));
                                    m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=317) Now as short =" + writeValue);
                                    if (Convert.ToInt32(writeValue) == -32768)
                                    {
                                        break;
                                    }
                                    long readc = comModbus.WriteDataNew(rw[i], writeValue);
                                    if (readc != 0)
                                    {
                                        if (readc == -203)
                                        {
                                            m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.iRetCommDriver, "(DI=318) Warning (rc=" + readc + ") Write Segment: " + segmNo + "; Index = " + i + "; MemAddr = " + rw[i].memAddr + " ; Value = " + writeValue);
                                        }
                                        else
                                        {
                                            m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.ErrMessages, "(DI=319) Error (rc=" + readc + ") Write Segment: " + segmNo + "; Index = " + i + "; MemAddr = " + rw[i].memAddr + " ; Value = " + writeValue);
                                            result.ResultID = Opc.ResultID.S_FALSE;
                                        }
                                    }
                                    else
                                    {
                                        m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=320) Index2 = " + index + "; Written value = " + writeValue);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            // Reached after the communication paths and also for other low nibbles; ResultID stays
            // S_OK, or keeps the caller's value, unless a step above lowered it.
            return result;
        }

        /// <summary>
        /// Handles the same segment request through the OPC client. Each pair offset becomes an
        /// item name built from the station string, the segment number and the track bits, and all
        /// named items are read or written in one synchronous call. Low nibble 1 reads and rebuilds
        /// m_value from the answers, while 2 writes and leaves m_value as it is.
        /// </summary>
        private Opc.IdentifiedResult ReadWriteSegmentToOPC(object[] value, DeviceItem.Parameters parameters, ref Opc.Da.Quality retQuality, Opc.IdentifiedResult result)
        {
            int countToRead = value.Length - (int)IndexMemData.MemData;
            short startSegm = 0;
            short config = 0;
            short eventsEtc = 0;
            string station = null;//StationName
            short segmNo = 0;

            if (result != null)
            {
                result = result;
            }
            else
            {
                result = new Opc.IdentifiedResult(m_itemID, Opc.ResultID.S_OK);
                result.DiagnosticInfo = "StartReadWriteSegmentOPC";
            }

            m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "ReadWriteSegmentOPC");

            // No complete pair: badConfigurationError and E_INVALIDARG, as in the Modbus method.
            if (countToRead < 2)
            {
                retQuality = Opc.Da.Quality.Bad;
                retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                result.ResultID = Opc.ResultID.E_INVALIDARG;
                return result;
            }

            //init results
            Opc.Da.ItemValueResult[] results = new Opc.Da.ItemValueResult[] { };

            // When the communication object is not exactly MSIOPCClientDLL, the result is returned
            // unchanged and retQuality is left alone, whereas the Modbus methods mark their type
            // mismatch as bad.
            if (parameters.ifcParam.ComClass.GetType() != typeof(MSIOPCClientDLL))
            {
                return result;
            }

            countToRead = value.Length - (int)IndexMemData.MemData;
            countToRead = (countToRead - countToRead % 2) / 2;
            MSIOPCClientDLL comOpcClient = (MSIOPCClientDLL)parameters.ifcParam.ComClass;

            //get data...
            object[] pRead = new object[countToRead];
            string[] itemNames = new string[countToRead];
            // qualities is sized from the pair count here and is later passed by reference to the
            // write call.
            Opc.Da.Quality[] qualities = new Opc.Da.Quality[countToRead];
            startSegm = (short)value[(int)IndexMemData.StartSegm];
            config = (short)value[(int)IndexMemData.Config];
            eventsEtc = (short)value[(int)IndexMemData.EventsEtc];
            // segmNo is not decremented on this path; GetOpcName receives the 1-based number.
            segmNo = (short)value[(int)IndexMemData.SegmNo];
            // The station entry must be a non-empty string, because it becomes the prefix of every
            // item name.
            Object station2 = value[(int)IndexMemData.Station];
            if (station2 == null || station2.GetType() != typeof(string))
            {
                retQuality = Opc.Da.Quality.Bad;
                retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                result.ResultID = Opc.ResultID.E_INVALIDARG;
                return result;
            }

            station = (string)station2;
            if (string.IsNullOrEmpty(station))
            {
                retQuality = Opc.Da.Quality.Bad;
                retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                result.ResultID = Opc.ResultID.E_INVALIDARG;
                return result;
            }

            // Rejects the request only when track bits are set and none of them is 0x10, 0x20 or
            // 0x40. For example 0x0081 fails, while 0x0001 (no track bits) and 0x0031 pass.
            if ((startSegm & 0x0010) != 0x0010
                && (startSegm & 0x00f0) != 0x000
                && (startSegm & 0x0020) != 0x0020
                && (startSegm & 0x0040) != 0x0040)
            {
                retQuality = Opc.Da.Quality.Bad;
                retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                result.ResultID = Opc.ResultID.S_FALSE;
                return result;
            }

            //do read...
            int end = 0;
            string itemName;
            ArrayList tmpNames = new ArrayList();
            ArrayList tmpValues = new ArrayList();
            int ii;
            // Offsets that GetOpcName cannot name are only logged, and in write mode pairs holding
            // -32768 are left out so those items are not written. tmpNames and tmpValues grow
            // together, so index k of both belongs to the same pair.
            for (ii = (int)IndexMemData.MemData; ii < value.Length; ii += 2)
            {
                m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "ii = " + ii);
                end = (ushort)value[ii];
                // Only the track bits of startSegm are passed. Example: station S, segment 3,
                // offset 6 and track 0x20 give S.Segment.6.TargetSP.
                itemName = GetOpcName(station, segmNo, end, (startSegm & 0x00f0));
                if (!string.IsNullOrEmpty(itemName))
                {
                    if ((startSegm & 0x000f) == 0x0002        //write
                        && Convert.ToInt32(value[ii + 1]) == -32768)   //don't write
                    {
                        continue;
                    }

                    tmpNames.Add(itemName);
                    tmpValues.Add(value[ii + 1]);
                }
                else
                {
                    // This branch runs only when itemName is null or empty, so the message shows
                    // an empty name next to the value.
                    string msg1 = string.Format("OpcName = {0} = {1}", itemName, value[ii + 1]);
                    m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, msg1);
                }
            }

            // When nothing was nameable, or every pair was skipped, the request is treated as a
            // configuration error with S_FALSE.
            if (tmpNames.Count < 1 || tmpValues.Count < 1)
            {
                retQuality = Opc.Da.Quality.Bad;
                retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                result.ResultID = Opc.ResultID.S_FALSE;
                return result;
            }

            //fill arrays
            if ((startSegm & 0x000f) == 0x0001 || (startSegm & 0x000f) == 0x0002)
            {
                // Only low nibbles 1 and 2 get here; other values return the result unchanged. The
                // collected names and values are copied into arrays of equal length for the client
                // calls.
                itemNames = new string[tmpNames.Count];
                pRead = new object[tmpValues.Count];
                for (int j = 0; j < itemNames.Length && j < tmpNames.Count; j++)
                {
                    itemNames[j] = (string)tmpNames[j];
                }
                for (int j = 0; j < pRead.Length && j < tmpValues.Count; j++)
                {
                    pRead[j] = tmpValues[j];
                }

                //compare and make both equal...
                countToRead = Math.Min(itemNames.Length, pRead.Length);

                //write or read...
                if ((startSegm & 0x000f) == 0x0002)
                {
                    // Write path: the qualities array comes back by reference but is not examined,
                    // and m_value is not changed.
                    comOpcClient.SyncWriteMeasValues(itemNames, pRead, countToRead, ref qualities);
                }
                else
                {
                    // Read path: pRead still holds the caller's values at this point and is handed
                    // to the client together with the names.
                    results = comOpcClient.SyncReadMeasValue(itemNames, pRead, countToRead);

                    //restore all data read from OPC Server...
                    object[] pRet = new object[value.Length];
                    // pRet copies the five header slots, station included. Pair slots are filled
                    // only for offsets that an answer maps back to; the others stay null.
                    pRet[(int)IndexMemData.StartSegm] = value[(int)IndexMemData.StartSegm];
                    pRet[(int)IndexMemData.Config] = value[(int)IndexMemData.Config];
                    pRet[(int)IndexMemData.EventsEtc] = value[(int)IndexMemData.EventsEtc];
                    pRet[(int)IndexMemData.SegmNo] = value[(int)IndexMemData.SegmNo];
                    pRet[(int)IndexMemData.Station] = value[(int)IndexMemData.Station];
                    // For each answer, a non-Good quality overwrites retQuality, so the last such
                    // answer wins. A Good answer with a failed ResultID copies that code into
                    // result. In both cases the answer is then placed by mapping its item name
                    // back to an offset.
                    for (int i = 0; i < results.Length; i++)
                    {
                        if (results[i].Quality != Opc.Da.Quality.Good)
                        {
                            retQuality = results[i].Quality;
                            string msg = string.Format("Quality for {0} is {1}", results[i].ItemName, retQuality.ToString());
                            m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, msg);
                        }
                        else
                        {
                            if (!results[i].ResultID.Succeeded())
                            {
                                result.ResultID = results[i].ResultID;
                                string msg = string.Format("Result for {0} is {1}", results[i].ItemName, result.ResultID.ToString());
                                m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, msg);
                            }
                        }
                        // Failed answers and unknown suffixes map to 256, which matches no pair
                        // whose offset GetOpcName could have named.
                        end = GetOffsetIndexFromResultValue(results[i]);
                        for (ii = (int)IndexMemData.MemData; ii < value.Length; ii += 2)
                        {
                            int index = (ushort)value[ii];
                            if (end == index)
                            {
                                pRet[ii] = value[ii];
                                pRet[ii + 1] = results[i].Value;
                                break;
                            }
                        }
                    }

                    // m_value receives the rebuilt array; m_quality and m_timestamp are not
                    // updated on this path.
                    m_value = pRet;
                }
            }
            return result;
        }

        /// <summary>
        /// Inverse of GetOpcName and GetProgParaOpcName: takes the part of the item name from its
        /// last dot on and returns the memory offset that produced it. A failed result or an
        /// unlisted suffix gives 256. Example: S.Segment.6.TargetSP yields .TargetSP and so 6. Both
        /// tables share one switch, so .Duration and .Cycles both give 4, and .Holdback and
        /// .HoldbackVal both give 1.
        /// </summary>
        private ushort GetOffsetIndexFromResultValue(Opc.Da.ItemValueResult result)
        {
            String tmpItemName = result.ItemName;
            ushort returnValue = 256;
            int index = tmpItemName.LastIndexOf(".");

            if (!result.ResultID.Succeeded())
            {
                return returnValue;
            }

            if (index != -1)
            {
                // Substring keeps the dot to match the dotted case labels; a name without any dot
                // is compared whole and cannot equal any label.
                tmpItemName = tmpItemName.Substring(index);
            }

            // A string switch compares ordinally, so suffixes must match in exact case.
            switch (tmpItemName)
            {
                case ".SegType":
                    return 0;
                case ".Holdback":
                    return 1;
                case ".Duration":
                    return 4;
                case ".EndType":
                    return 7;
                case ".EventOuts":
                    return 8;
                case ".GoBackCycles":
                    return 12;
                case ".GobackSeg":
                    return 11;
                case ".RampRate":
                    return 5;
                case ".TargetSP":
                    return 6;
                case ".UserVal":
                    return 15;
                case ".WaitFor":
                    return 9;

                case ".Ch1HoldbackVal":
                    return 32;
                case ".Ch1RampUnits":
                    return 33;
                case ".Ch2DwellUnits":
                    return 28;
                case ".Ch2HoldbackVal":
                    return 31;
                case ".Ch2RampUnits":
                    return 27;
                case ".Cycles":
                    return 4;
                case ".DwellUnits":
                    return 3;
                case ".HoldbackVal":
                    return 1;
                case ".PVStart":
                    return 29;
                case ".RampUnits":
                    return 2;
            }

            return returnValue;
        }

        /// <summary>
        /// Builds szPrefix.Segment.N.Field. Track 0x10 maps segment n to 2n-1 and track 0x20 to 2n,
        /// so the two tracks interleave: segment 2 becomes 3 on track 0x10 and 4 on track 0x20. Any
        /// other track value, 0x40 and combinations such as 0x30 included, keeps n. Returns null
        /// for offsets outside 0 to 65535 or for offsets without a field name.
        /// </summary>
        private string GetOpcName(string szPrefix, int segmNo, int memOffset, int track)
        {
            int tmpSegmNo = segmNo;
            if (track == 0x0010)
            {
                tmpSegmNo = (2 * segmNo) - 1; //uneven number for track 1
            }
            else if (track == 0x0020)
            {
                tmpSegmNo = (2 * segmNo); //even number for track 2
            }
            else
            {
                tmpSegmNo = segmNo;
            }
            string szOpcName = szPrefix + ".Segment." + tmpSegmNo.ToString("0");
            if (memOffset < 0 || memOffset > System.UInt16.MaxValue)
            {
                return null;
            }

            // Named offsets are 0, 1, 4, 5, 6, 7, 8, 9, 11, 12 and 15; others, such as 2 or 10,
            // fall through to null.
            switch (memOffset)
            {
                case 0:
                    return szOpcName + ".SegType";
                case 1:
                    return szOpcName + ".Holdback";
                case 4:
                    return szOpcName + ".Duration";
                case 7:
                    return szOpcName + ".EndType";
                case 8:
                    return szOpcName + ".EventOuts";
                case 12:
                    return szOpcName + ".GoBackCycles";
                case 11:
                    return szOpcName + ".GobackSeg";
                case 5:
                    return szOpcName + ".RampRate";
                case 6:
                    return szOpcName + ".TargetSP";
                case 15:
                    return szOpcName + ".UserVal";
                case 9:
                    return szOpcName + ".WaitFor";
            }

            return null;
        }

        /// <summary>
        /// Program-parameter counterpart of GetOpcName: builds szPrefix.Program.N.Field for offsets
        /// 1, 2, 3, 4, 27, 28, 29, 31, 32 and 33, and returns null for every other offset. The
        /// program number is used as passed, with no track mapping.
        /// </summary>
        private string GetProgParaOpcName(string szPrefix, int progNo, int memOffset)
        {
            string szOpcName = szPrefix + ".Program." + progNo.ToString("0");
            if (memOffset < 0 || memOffset > System.UInt16.MaxValue)
            {
                return null;
            }

            switch (memOffset)
            {
                case 32:
                    return szOpcName + ".Ch1HoldbackVal";
                case 33:
                    return szOpcName + ".Ch1RampUnits";
                case 28:
                    return szOpcName + ".Ch2DwellUnits";
                case 31:
                    return szOpcName + ".Ch2HoldbackVal";
                case 27:
                    return szOpcName + ".Ch2RampUnits";
                case 4:
                    return szOpcName + ".Cycles";
                case 3:
                    return szOpcName + ".DwellUnits";
                case 1:
                    return szOpcName + ".HoldbackVal";
                case 29:
                    return szOpcName + ".PVStart";
                case 2:
                    return szOpcName + ".RampUnits";
            }


            return null;
        }

        /// <summary>
        /// Handles program-parameter requests over Modbus: low nibble 3 reads, and 4 reads and then
        /// writes. The track bits pick one fixed base register per track, with no per-segment
        /// stride, and the pair offsets are added to it. This method never creates a result object;
        /// it returns the caller's result, null included. Its early checks set only retQuality, not
        /// ResultID.
        /// </summary>
        private Opc.IdentifiedResult ReadWriteProgParaToModbus(object[] value, DeviceItem.Parameters parameters, ref Opc.Da.Quality retQuality, Opc.IdentifiedResult result)//progpara segm Modbus
        {
            int countToRead = value.Length - (int)IndexMemData.MemData;
            short startSegm = 0;//0 io R0012
            short config = 0;//1 io R0013
            short eventsEtc = 0; //2
            short segmNo = 0; //3
            ushort memAddr = 0; //commu

            if (countToRead < 2)
            {
                retQuality = Opc.Da.Quality.Bad;
                retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                return result;
            }

            countToRead = value.Length - (int)IndexMemData.MemData;
            countToRead = (countToRead - countToRead % 2) / 2;

            //start reading...
            startSegm = (short)value[(int)IndexMemData.StartSegm];
            config = (short)value[(int)IndexMemData.Config];
            eventsEtc = (short)value[(int)IndexMemData.EventsEtc];
            segmNo = (short)value[(int)IndexMemData.SegmNo];
            // The decremented number plays no part in addressing here; it only reaches pRet[3].
            segmNo--;

            // Same track order as the segment method: 0x10 or no track bits first, then 0x20, then
            // 0x40.
            if ((startSegm & 0x0010) == 0x0010 || (startSegm & 0x00f0) == 0x0000)
            {
                memAddr = 0x1440;	//5184
            }
            else if ((startSegm & 0x0020) == 0x0020)
            {
                memAddr = 0x1480;	//5248
            }
            else if ((startSegm & 0x0040) == 0x0040)
            {
                memAddr = 0x2088;	//8328
            }
            else
            {
                retQuality = Opc.Da.Quality.Bad;
                retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                return result;
            }
            if (parameters.ifcParam.ComClass.GetType() != typeof(Modbus))
            {
                retQuality = Opc.Da.Quality.Bad;
                retQuality.QualityBits = Opc.Da.qualityBits.badConfigurationError;
                return result;
            }
            //comModbus 
            Modbus comModbus = (Modbus)parameters.ifcParam.ComClass;
            int end;
            int iMin = int.MaxValue, iMax = int.MinValue;
            //determine min and max offset
            int ii;
            // Offsets are unboxed as short here, unlike the ushort offsets of the segment method,
            // so each one must be a boxed Int16.
            for (ii = (int)IndexMemData.MemData; ii < value.Length; ii += 2)
            {
                end = (short)value[ii];
                iMin = Math.Min(iMin, end);
                iMax = Math.Max(iMax, end);
            }
            READWRITE[] rw;
            // With optimization the registers form one contiguous block from iMin to iMax. Without
            // it, only the requested offsets get an entry, in pair order. Both variants use
            // function 6 (write single register) as the write function.
            if (m_cache.ConfigServer.ReadOptimationModbus)
            {
                //do read...
                countToRead = iMax - iMin + 1;
                memAddr += (ushort)(iMin);	
                rw = new READWRITE[countToRead];
                for (int i = 0; i < rw.Length; i++)
                {
                    //init rw struct...
                    rw[i] = new READWRITE();
                    rw[i].addr = config; 
                    rw[i].Bit = 0;
                    rw[i].IdentNo = 0;
                    rw[i].iFormat = 2;
                    rw[i].Index = 0;
                    rw[i].NoDec = 0;
                    rw[i].noWords = 1;
                    rw[i].rFunc = 3;
                    rw[i].wFunc = 6;
                    rw[i].memAddr = (ushort)(memAddr + i);
                    m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=201) MemAddr = " + rw[i].memAddr);
                }
            }
            else
            {
                //do read...
                countToRead = value.Length - (int)IndexMemData.MemData;
                countToRead = (countToRead - countToRead % 2) / 2;
                rw = new READWRITE[countToRead];
                // Each pair gets its own register at base + offset; for example, track 0x20 with
                // offsets 3 and 29 gives 0x1483 (5251) and 0x149D (5277). memAddr stays at the
                // base on this path, which the later offset recovery relies on.
                for (int i=0,ii2 = (int)IndexMemData.MemData; i < rw.Length && ii2 < value.Length; i++,ii2 += 2)
                {
                    rw[i] = new READWRITE();
                    rw[i].addr = config; 
                    rw[i].Bit = 0;
                    rw[i].IdentNo = 0;
                    rw[i].iFormat = 2;
                    rw[i].Index = 0;
                    rw[i].NoDec = 0;
                    rw[i].noWords = 1;
                    rw[i].rFunc = 3;
                    rw[i].wFunc = 6;
                    end = (short)value[ii2];
                    rw[i].memAddr = (ushort)(memAddr + end);
                    m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=202) MemAddr = " + rw[i].memAddr);
                }
            }
            //initialized...

            //modbus...
            if ((startSegm & 0x000f) == 0x0003 || (startSegm & 0x000f) == 0x0004)
            {
                object[] pRead = new object[rw.Length];
                object[] pRet = new object[value.Length];
                object[] pWrite = new object[rw.Length];
                pRet[0] = startSegm;
                pRet[1] = config;
                pRet[2] = eventsEtc;
                // pRet[3] again receives the decremented segment number.
                pRet[3] = segmNo;

                if (m_cache.ConfigServer.ReadOptimationModbus)
                {
                    int index = 0;
                    //optimize...
                    long readc = comModbus.ReadMultiDataNew(rw, ref pRead, (short)pRead.Length, true);
                    if (readc != 0)
                    {
                        m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.ErrMessages, "(DI=203) Error (rc=" + readc + ") Read Progpara: ");
                        result.ResultID = Opc.ResultID.S_FALSE;
                        return result;
                    }
                    // Same merge as in the segment method: the first matching pair per register
                    // gets the read value, and pWrite takes the requested Int16 value unless that
                    // value is -32768.
                    for (int i = 0; i < pRead.Length; i++)
                    {
                        end = iMin + i;
                        pWrite[i] = pRead[i];
                        m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=204) Index =" + end);
                        for (int j = (int)IndexMemData.MemData; j < value.Length; j += 2)
                        {
                            index = (short)value[j];
                            if (end == index)
                            {
                                pRet[j] = index;
                                pRet[j + 1] = pRead[i];
                                //check whether value[j+1] and pRead[i] differ
                                if (!object.Equals(pWrite[i], value[j + 1]))
                                {
                                    m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=205) Values different: Read =" + pRead[i] + " ; Write =" + value[j + 1]);
                                }
                                if (Convert.ToInt32(value[j + 1]) != -32768)
                                {
                                    pWrite[i] = Opc.Convert.ChangeType(value[j + 1], typeof(Int16));
                                }
                                m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=206) Value =" + pRead[i]);
                                break;
                            }
                        }
                    }
                    m_value = pRet;
                    m_quality = Opc.Da.Quality.Good;
                    m_timestamp = TordeVel.HighResClock.UtcNow;
                    m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=207) ET3504xxx value =" + m_value);
                    // Block write of pWrite starting at the lowest offset, with noWords set to the
                    // block length. -203 is only a warning; other failures return S_FALSE after
                    // m_value has already been set.
                    if ((startSegm & 0x000f) == 0x0004)
                    {
                        rw[0].noWords = (short)rw.Length;
                        readc = comModbus.WriteDataNew(rw[0], pWrite);
                        if (readc != 0)
                        {
                            if (readc == -203)
                            {
                                m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.iRetCommDriver, "(DI=208) Warning (rc=" + readc + ") Write Progpara track");
                            }
                            else
                            {
                                m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.ErrMessages, "(DI=209) Error (rc=" + readc + ") Write Progpara track");
                                result.ResultID = Opc.ResultID.S_FALSE;
                                return result;
                            }
                        }
                    }
                }
                else
                {
                    m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=210) rw.length = " + rw.Length); 
                    int index = 0;
                    for (int i = 0; i < rw.Length; i++)
                    {
                        object[] value2 = new object[1];
                        value2[0] = (short)0;
                        // Recovers the pair offset from the register address. Because memAddr
                        // still holds the track base on this path, 0x149D - 0x1480 = 29.
                        end = rw[i].memAddr - memAddr;
                        long readc = comModbus.ReadDataNew(rw[i], ref value2, 1, false);
                        // On -203 the code logs and still stores the read value. Other errors set
                        // S_FALSE, copy the caller's pair for that offset into pRet, and continue
                        // with the next register.
                        if (readc != 0)
                        {
                            if (readc == -203)
                            {
                                m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.iRetCommDriver, "(DI=211) Warning (rc=" + readc + ") Read Progpara; MemAddr: " + rw[i].memAddr);
                            }
                            else
                            {
                                m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.ErrMessages, "(DI=212) Error (rc=" + readc + ") Read Progpara; MemAddr: " + rw[i].memAddr);
                                result.ResultID = Opc.ResultID.S_FALSE;
                                for (int j = (int)IndexMemData.MemData; j + 1 < value.Length; j += 2)
                                {
                                    if (end == (short)value[j])
                                    {
                                        pRet[j] = value[j];
                                        pRet[j + 1] = value[j + 1];
                                    }
                                }
                                continue;
                            }
                        }
                        else
                        {
                            m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=213) Index = " + end + "; Read value = " + value2[0]);
                        }

                        // Every pair with this offset gets the value, because the loop does not
                        // stop at the first match.
                        for (int j = (int)IndexMemData.MemData; j < value.Length; j += 2)
                        {
                            index = (short)value[j];
                            if (end == index)
                            {
                                pRet[j] = index;
                                pRet[j + 1] = value2[0];
                                m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=214) Index2 = " + index + ") Value: " + value2[0]);
                            }
                        }
                    }  //end for loop
                    // Quality Good and a fresh timestamp are set whatever happened to individual
                    // registers; their failures show only in result.ResultID.
                    m_value = pRet;
                    m_quality = Opc.Da.Quality.Good;
                    m_timestamp = TordeVel.HighResClock.UtcNow;
                    m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=215) ET3504_ProgPara_o_Opt value =" + m_value);
                    // Write mode issues one request per entry. Pairs holding -32768 are skipped,
                    // and a failed write sets S_FALSE without stopping the loop.
                    if ((startSegm & 0x000f) == 0x0004)
                    {
                        index = 0;
                        for (int i = 0; i < rw.Length; i++)
                        {
                            end = rw[i].memAddr - memAddr;
                            for (int j = (int)IndexMemData.MemData; j < value.Length; j += 2)
                            {
                                index = (short)value[j];
                                if (end == index)
                                {
                                    m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=216) OrgValue =" + value[j + 1]);
                                    object writeValue = Opc.Convert.ChangeType(value[j + 1], typeof(Int16));
                                    m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=217) Now as short =" + writeValue);
                                    if (Convert.ToInt32(writeValue) == -32768)
                                    {
                                        break;
                                    }
                                    long readc = comModbus.WriteDataNew(rw[i], writeValue);
                                    if (readc != 0)
                                    {
                                        if (readc == -203)
                                        {
                                            m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.iRetCommDriver, "(DI=218) Warning (rc=" + readc + ") Write ProgPara: " + "; Index = " + i + "; MemAddr = " + rw[i].memAddr + " ; Value = " + writeValue);
                                        }
                                        else
                                        {
                                            m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.ErrMessages, "(DI=219) Error (rc=" + readc + ") Write ProgPara: " + "; Index = " + i + "; MemAddr = " + rw[i].memAddr + " ; Value = " + writeValue);
                                            result.ResultID = Opc.ResultID.S_FALSE;
                                        }
                                    }
                                    else
                                    {
                                        m_cache.AddMessageToLogFile((short)FormDivers.AppDebLevel.DiagOutput, "(DI=220) Index2 = " + index + "; Written value = " + writeValue);
                                    }

                                    break;
                                }
                            }
                        }
                    }
                }
            }//end Modbus
            // Low nibbles other than 3 and 4 reach this point without any device access.
            return result;
        }
    }//end DeviceItem
}
