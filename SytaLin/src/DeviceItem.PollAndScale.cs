/*
 * Polls one device item and turns the raw reading into a scaled, range-checked value with quality,
 * timestamp and gradient. Update is the entry point. It puts this item's settings, plus those of
 * any active read-list items, into Parameters slots, then checks release state and port opening.
 * It calls GetMeasValuesFromDevice once for the whole batch and hands each slot's result to the
 * item that owns it. Modbus read lists take their own route through ReadMultipleModbusRegister,
 * which picks one of two extractors by function code. A processed value runs CalculateMeasValue,
 * CheckPELRAVELFunction, conversion to m_datatype, CalculateUpdateValue and the gradient, where
 * the CheckValue pair clamps, flags and raises alarms.
 */
using System;
using System.Collections;
using System.Net.Sockets;
using System.Windows.Forms;

using Opc;
using Opc.Da;

using TordeVel;
using PELRAVELDataCacheNetApi;

namespace SytaLin
{
	public partial class DeviceItem
	{	
        /// <summary>
        /// Uses NowTicks only as a value to forward to the Modbus path and to read-list items for
        /// their sampling gate. Results go into m_value, m_quality, m_timestamp and m_GradientValue
        /// rather than a return value. Any exception is caught and turns the item Bad with
        /// out-of-service bits and a log entry, leaving m_value and m_timestamp as they were.
        /// </summary>
        private void Update(long NowTicks)
		{	
            try
            {
                // Slot 0 always describes this item. Later slots go only to active read-list
                // items, so each inactive list item leaves one trailing slot unused.
                Parameters[] parameters;
                object errFlags = null;
                // Value before this poll, handed to the Modbus path as the value it falls back to
                // returning.
                object savValue = m_value;
                if (m_readList != null && m_readList.Count > 0)
                    parameters = new Parameters[m_readList.Count + 1];
                else
                    parameters = new Parameters[1];
                // p is the next free slot. Fields are written straight into array elements that
                // were never constructed, so Parameters is a value type: every slot and every
                // passed Parameters is its own copy.
                ushort p = 0;
                parameters[p].SamplingRate = this.SamplingRate;
                parameters[p].MaxValue = m_maxRange;
                parameters[p].MinValue = m_minRange;
                parameters[p].LowEU = m_minValue;
                parameters[p].HighEU = m_maxValue;
                parameters[p].DefValue = m_defValue;
                parameters[p].Formel = m_FormelString;
                parameters[p].Function = m_PELRAVELFunction;
                parameters[p].DeviceFamily = this.DeviceFamily;
                parameters[p].Adresse = this.DeviceAddress;
                parameters[p].Interfacenummer = this.IfcNr;
                // All four protocol parameter blocks are filled, whatever DeviceFamily is.
                parameters[p].iso1745 = this.GetISO1745Param();
                parameters[p].modbus = this.GetModbusParam();
                parameters[p].opc = this.GetOpcParam();
                parameters[p].profibus = this.GetProfibusParam();
                parameters[p].ifcParam = m_ifcParam;
                parameters[p].timeStamp = m_timestamp;
                parameters[p].FreigabeBedingung = m_FreigabeBedingung;
                parameters[p].FreigabeKanal = m_FreigabeKanal;
                p++;
                // Release state is checked before the port. A non-Good result only stamps the time
                // and keeps the old value and gradient.
                m_quality = CheckReleaseState(parameters[0]);
                if (m_quality != Quality.Good)
                {
                    m_timestamp = HighResClock.Now;
                    return;
                }

                // parameters[0] is passed by ref, so CheckForOpeningComport can change slot 0
                // before the device call and the calculations below use it.
                m_quality = CheckForOpeningComport(ref parameters[0]);
                if (m_quality != Quality.Good)
                {
                    m_timestamp = HighResClock.Now;
                    return;
                }
                else
                {
                    // With a read list, one device call serves this item and its listed items
                    // together.
                    if (m_readList != null && m_readList.Count > 0)
                    {
                        // Modbus read lists are handled wholly by ReadMultipleModbusRegister,
                        // which builds its own slot layout. Its return value is dropped here, so
                        // this item's fields change only through what that path writes.
                        if (m_DeviceFamily == (short)PELRAVELDataCacheNetApi.DeviceFamilies.Modbus)
                        {
                            ReadMultipleModbusRegister(savValue, NowTicks);
                            return;
                        }
                        else
                        {
                            // mvs is index-aligned with parameters: index 0 is this item's current
                            // value, then one entry per active list item in list order.
                            // GetMeasValuesFromDevice overwrites these in place.
                            ArrayList mvs = new ArrayList();
                            // Records each list value's runtime type so the reading can be
                            // converted back before its item processes it. Index 0 stays null
                            // because this item converts to m_datatype instead.
                            System.Type[] originalTypes = new System.Type[m_readList.Count + 1];
                            mvs.Add(m_value);
                            foreach (DeviceItem aktuellesItem in m_readList)
                            {
                                if (aktuellesItem.m_active == true)
                                {
                                    parameters[p].SamplingRate = aktuellesItem.SamplingRate;
                                    parameters[p].MaxValue = aktuellesItem.m_maxRange;
                                    parameters[p].MinValue = aktuellesItem.m_minRange;
                                    parameters[p].LowEU = aktuellesItem.m_minValue;
                                    parameters[p].HighEU = aktuellesItem.m_maxValue;
                                    parameters[p].DefValue = aktuellesItem.m_defValue;
                                    parameters[p].Formel = aktuellesItem.m_FormelString;
                                    parameters[p].Function = aktuellesItem.m_PELRAVELFunction;
                                    parameters[p].DeviceFamily = aktuellesItem.DeviceFamily;
                                    parameters[p].Adresse = aktuellesItem.DeviceAddress;
                                    parameters[p].Interfacenummer = aktuellesItem.IfcNr;
                                    parameters[p].iso1745 = aktuellesItem.GetISO1745Param();
                                    parameters[p].modbus = aktuellesItem.GetModbusParam();
                                    parameters[p].opc = aktuellesItem.GetOpcParam();
                                    parameters[p].profibus = aktuellesItem.GetProfibusParam();
                                    // Interface parameters and timestamp come from this item, not
                                    // from aktuellesItem.
                                    parameters[p].ifcParam = m_ifcParam;
                                    parameters[p].timeStamp = m_timestamp;
                                    parameters[p].FreigabeBedingung = aktuellesItem.m_FreigabeBedingung;
                                    parameters[p].FreigabeKanal = aktuellesItem.m_FreigabeKanal;
                                    // GetType on the value just added means a null list value
                                    // throws and sends the whole poll to the catch block.
                                    mvs.Add(aktuellesItem.Value);
                                    originalTypes[p] = mvs[p].GetType();
                                    p++;
                                }
                            }

                            // A single device read fills mvs. errFlags is passed by ref and later
                            // given to GetCurrentTimeStamp together with each slot index.
                            Quality qu = GetMeasValuesFromDevice(ref mvs, ref errFlags, parameters);

                            DateTime actTimeStamp = HighResClock.Now;
                            m_quality = qu;
                            if (mvs.Count >= 1)
                            {
                                Quality qa = qu;
                                object obj = mvs[0];
                                // The pre-calculation for slot 0 runs only on a Good read. obj and
                                // qa are committed only when CalculateMeasValue returns true, so a
                                // false result keeps the raw reading and the device quality.
                                if (qu == Quality.Good)
                                {
                                    if (CalculateMeasValue(ref obj, ref qa, parameters[0]) == true)
                                    {
                                        m_quality = qa;
                                        mvs[0] = obj;
                                    }
                                }
                                if (mvs.Count > 1)
                                {
                                    // Walks the list again with the same active filter as the fill
                                    // loop, so p lands on the slot each item was given. Changing
                                    // one filter without the other would hand items the wrong
                                    // readings.
                                    p = 1;
                                    foreach (DeviceItem item in m_readList)
                                    {
                                        if (item.m_active == true)
                                        {
                                            // Items with this item's own ID are skipped here but
                                            // still advance p, as the fill loop gave them a slot;
                                            // this item was already handled in slot 0.
                                            if ((m_itemID != item.m_itemID))
                                            {
                                                obj = mvs[p];
                                                // The reading goes back to the item's previous value
                                                // type, then to the item's own gate and scaling. The
                                                // device quality qu is passed unchanged, even if
                                                // slot 0's quality was refined above.
                                                object readValue = Opc.Convert.ChangeType(mvs[p], originalTypes[p]);
                                                DateTime ts = actTimeStamp;
                                                ts = GetCurrentTimeStamp(errFlags, actTimeStamp, p);
                                                item.UpdateValueOfReadlist(readValue, qu, parameters[p], NowTicks, ts);
                                            }
                                            p++;
                                        }
                                    }
                                }
                            }
                            // This item's timestamp is derived from slot 0 only after the list
                            // items, so they all used the unmodified actTimeStamp as their base.
                            actTimeStamp = GetCurrentTimeStamp(errFlags, actTimeStamp, 0);

                            // Unlike the path without a read list, this chain runs even when the
                            // read was not Good. The checks in CalculateUpdateValue then return
                            // the value untouched because they skip non-Good quality.
                            object opcvalue = CheckPELRAVELFunction(parameters[0], mvs[0], ref m_quality, ref actTimeStamp);
                      
                            opcvalue = Opc.Convert.ChangeType(opcvalue, m_datatype);
                            opcvalue = CalculateUpdateValue(opcvalue, parameters[0]);
                            // The gradient needs the previous value and timestamp, so m_value and
                            // m_timestamp must be overwritten only after this call.
                            m_GradientValue = CalculateGradient(m_value, opcvalue, m_timestamp, actTimeStamp);
                            m_value = opcvalue;
                            m_timestamp = actTimeStamp;
                        }
                    }
                    else
                    {
                        // Single-item read: the list carries only this item's current value.
                        System.Collections.ArrayList mv = new System.Collections.ArrayList();
                        mv.Add(m_value);

                        m_quality = GetMeasValuesFromDevice(ref mv, ref errFlags, parameters);

                        DateTime actTimeStamp = HighResClock.Now;
                        actTimeStamp = GetCurrentTimeStamp(errFlags, actTimeStamp, 0);
                        // A non-Good read skips the whole value chain, keeping the old m_value and
                        // m_GradientValue.
                        if (m_quality == Quality.Good)
                        {
                            Quality qa = m_quality;
                            object obj = mv[0];
                            if (CalculateMeasValue(ref obj, ref qa, parameters[0]) == true)
                            {
                                m_quality = qa;
                                mv[0] = obj;
                            }
                            object opcvalue = CheckPELRAVELFunction(parameters[0], mv[0], ref m_quality, ref actTimeStamp);
                            opcvalue = Opc.Convert.ChangeType(opcvalue, m_datatype);
                            opcvalue = CalculateUpdateValue(opcvalue, parameters[0]);
                            m_GradientValue = CalculateGradient(m_value, opcvalue, m_timestamp, actTimeStamp);
                            m_value = opcvalue;
                        }
                        // The timestamp advances even when the read failed.
                        m_timestamp = actTimeStamp;
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Set for exceptions from any step, including the conversions in the value chain.
                // m_value and m_timestamp keep their previous values.
                m_quality = Quality.Bad;
                m_quality.QualityBits = qualityBits.badOutOfService;
                m_cache.AddMessageToLogFile(1, "(DI31) Exception error: " + ex.Message);
            }
        }

        /// <summary>
        /// Takes a reading from another item's batch read and applies it to this item, subject to
        /// this item's sampling rate. Returns true when the value was taken. Returns false when the
        /// item is inactive, the interval has not elapsed, or an exception occurred; after an
        /// exception, quality is Bad and the timestamp is still set.
        /// </summary>
        private bool UpdateValueOfReadlist(object value, Quality quality, Parameters parameters, long NowTicks, DateTime timeStamp)
        {
            try
            {
                if (!m_active)
                    return false;

                // Sampling interval in ticks. For example, with m_samplingRate 1000 and
                // m_LastUpdateTimer T, a call at T plus 500 ms worth of ticks is inside the window
                // and refused. A call at T plus 1000 ms or later is accepted.
                long LastMin = HighResClock.MsToTicks(m_samplingRate);
                long LastPlusSamRate = m_LastUpdateTimer + LastMin;

                // The window also requires m_LastUpdateTimer <= NowTicks. If NowTicks is earlier
                // than the stored time, the update goes through and the timer is reset to the
                // earlier value.
                if (NowTicks < LastPlusSamRate && m_LastUpdateTimer <= NowTicks)
                {
                    // Inside the window, a read gets through only while m_FirstReadDone is still
                    // false. Setting the flag then blocks further in-window reads.
                    if (!m_FirstReadDone)
                        m_FirstReadDone = true;
                    else
                        return false;
                }

                m_LastUpdateTimer = NowTicks;
                m_FirstReadDone = true;
                m_quality = quality;
                Quality qa = quality;
                object obj = value;
                // obj is passed on whether or not CalculateMeasValue returned true; only the
                // quality depends on the result. This differs from Update, which keeps the raw
                // reading on false.
                if (CalculateMeasValue(ref obj, ref qa, parameters) == true)
                {
                    m_quality = qa;
                }
                // timeStamp is passed by ref so CheckPELRAVELFunction can move it. The gradient
                // and the stored timestamp below both use the possibly moved time.
                value = CheckPELRAVELFunction(parameters, obj, ref m_quality, ref timeStamp);
                // Conversion to m_datatype comes after the function step and before the range
                // checks, so the checks see the final type.
                value = Opc.Convert.ChangeType(value, m_datatype);
                value = CalculateUpdateValue(value, parameters);
                m_GradientValue = CalculateGradient(m_value, value, m_timestamp, timeStamp);
                m_value = value;
                m_timestamp = timeStamp;
                return true;
            }
            catch (System.Exception ex)
            {
                m_quality = Quality.Bad;
                m_quality.QualityBits = qualityBits.badOutOfService;
                // Stamped even on failure, so the item records when it was last attempted.
                m_timestamp = timeStamp;
                m_cache.AddMessageToLogFile(1, "(DI32) Exception error: " + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// Modbus batch read over the whole read list. There is one slot per list entry in list
        /// order, active or not, and no slot is reserved for this item. The value argument comes
        /// back unchanged unless the chosen extractor processes a matching entry.
        /// </summary>
        private object ReadMultipleModbusRegister(object value, long NowTicks)
        {
            ushort p;

            Parameters[] parameters = new Parameters[m_readList.Count];
            ArrayList mv = new ArrayList();
            System.Type[] originalTypes = new System.Type[m_readList.Count];

            p = 0;
            // The extractors index with xx and rely on this loop giving every list entry its own
            // slot in list order.
            foreach (DeviceItem iitem in m_readList)
            {
                parameters[p].SamplingRate = iitem.SamplingRate;
                parameters[p].MaxValue = iitem.m_maxRange;
                parameters[p].MinValue = iitem.m_minRange;
                parameters[p].LowEU = iitem.m_minValue;
                parameters[p].HighEU = iitem.m_maxValue;
                parameters[p].DefValue = iitem.m_defValue;
                parameters[p].Formel = iitem.m_FormelString;
                parameters[p].Function = iitem.m_PELRAVELFunction;
                parameters[p].DeviceFamily = iitem.DeviceFamily;
                parameters[p].Adresse = iitem.DeviceAddress;
                parameters[p].Interfacenummer = iitem.IfcNr;
                parameters[p].iso1745 = iitem.GetISO1745Param();
                parameters[p].modbus = iitem.GetModbusParam();
                parameters[p].opc = iitem.GetOpcParam();
                parameters[p].profibus = iitem.GetProfibusParam();
                // Interface parameters come from this item; timestamps come from each list entry.
                parameters[p].ifcParam = m_ifcParam;
                parameters[p].timeStamp = iitem.TimeStamp;
                parameters[p].FreigabeBedingung = iitem.m_FreigabeBedingung;
                parameters[p].FreigabeKanal = iitem.m_FreigabeKanal;
                mv.Add(iitem.Value);
                originalTypes[p] = mv[p].GetType();
                p++;
            }

            object ee = null;

            Quality qu = GetMeasValuesFromDevice(ref mv, ref ee, parameters);

            // Function code 23 in either ReadCode or WriteCode selects the extractor that matches
            // by object identity and Ident. Otherwise entries are matched by SpeicherAdresse.
            if (this.ReadCode == (byte)MBFunctionCodes.ReadAndWriteMultipleRegisters ||
                 this.WriteCode == (byte)MBFunctionCodes.ReadAndWriteMultipleRegisters)
                return ExtractFromReadMultipleModbusRegisterCode23(value, mv, parameters, qu, NowTicks);
            else
                return ExtractFromReadMultipleModbusRegister(value, mv, parameters, qu, NowTicks);
        }


        /// <summary>
        /// Distributes a Modbus batch result by SpeicherAdresse. Entries whose slot address equals
        /// this item's are processed here, using this item's m_datatype and range checks. Other
        /// active entries go through UpdateValueOfReadlist. Nothing is written when the batch holds
        /// one value or fewer.
        /// </summary>
        private object ExtractFromReadMultipleModbusRegister(object value, ArrayList values, Parameters[] paramArray, Quality quality, long NowTicks)
        {
            System.Type[] originalTypes = new System.Type[m_readList.Count];
            ushort xx = 0;
            DateTime actTimeStamp = HighResClock.Now;
            m_quality = quality;
            if (values.Count > 1)
            {
                Quality qa = quality;
                object obj = values[0];
                xx = 0;

                foreach (DeviceItem item in m_readList)
                {
                    // paramArray[xx] was built from item, so this compares this item's address
                    // with item's. Every entry sharing the address is written in this branch, not
                    // just this item.
                    if (this.SpeicherAdresse == paramArray[xx].modbus.SpeicherAdresse)
                    {
                        obj = values[xx];

                        // On a non-Good read the matched entry keeps its value and gets only a new
                        // timestamp. item.m_quality is not set here in that case.
                        if (quality == Quality.Good)
                        {
                            qa = quality;
                            if (CalculateMeasValue(ref obj, ref qa, paramArray[xx]) == true)
                            {
                                item.m_quality = qa;
                                values[xx] = obj;
                            }
                            DateTime ts = actTimeStamp;
                            value = CheckPELRAVELFunction(paramArray[xx], values[xx], ref item.m_quality, ref ts);
                            value = Opc.Convert.ChangeType(value, m_datatype);
                            // The range checks inside CalculateUpdateValue write their quality
                            // into this instance's m_quality, not into item.m_quality.
                            value = CalculateUpdateValue(value, paramArray[xx]);
                            // item.Value and item.TimeStamp are read before the new value and ts
                            // are stored, so the gradient spans the previous and the current
                            // sample. The gradient uses actTimeStamp, while the stored time is ts.
                            item.m_GradientValue = CalculateGradient(item.Value, value, item.TimeStamp, actTimeStamp);
                            item.m_value = value;
                            item.m_timestamp = ts;
                        }
                        else
                        {
                            item.m_timestamp = actTimeStamp;
                        }
                    }
                    else if (item.m_active && item.SpeicherAdresse == paramArray[xx].modbus.SpeicherAdresse)
                    {
                        // Entries at another address take their slot value only if active, and
                        // then through their own sampling gate in UpdateValueOfReadlist.
                        object opcValue = Opc.Convert.ChangeType(values[xx], originalTypes[xx]);
                        item.UpdateValueOfReadlist(opcValue, quality, paramArray[xx], NowTicks, actTimeStamp);
                    }
                    xx++;
                }
            }
            // Returns the last value computed for a matched entry, or the incoming value if
            // nothing matched or the read was not Good.
            return value;
        }

        /// <summary>
        /// Same distribution as the address-based extractor, used for function code 23. The entry
        /// processed directly must be this very object, and its slot Ident must equal IdentNumber.
        /// Other active entries whose IdentNumber equals their own slot's Ident go through
        /// UpdateValueOfReadlist.
        /// </summary>
        private object ExtractFromReadMultipleModbusRegisterCode23(object value, ArrayList values, Parameters[] paramArray,Quality quality, long NowTicks)
        {
            System.Type[] originalTypes = new System.Type[m_readList.Count];
            ushort xx = 0;
            DateTime actTimeStamp = HighResClock.Now;
            m_quality = quality;

            if (values.Count > 1)
            {
                Quality qa = quality;
                object obj = values[0];
                xx = 0;
                foreach (DeviceItem item in m_readList)
                {
                    // The casts to object force a reference comparison, so a distinct item with
                    // equal contents never takes this branch.
                    if ((object)this == (object)item && this.IdentNumber == paramArray[xx].modbus.Ident)
                    {
                        obj = values[xx];
                        qa = quality;
                        if (quality == Quality.Good)
                        {
                            if (CalculateMeasValue(ref obj, ref qa, paramArray[xx]) == true)
                            {
                                item.m_quality = qa;
                                values[xx] = obj;
                            }
                            DateTime ts = actTimeStamp;
                            // Here the function check changes item.m_quality.
                            value = CheckPELRAVELFunction(paramArray[xx], values[xx], ref item.m_quality, ref ts);
                            value = Opc.Convert.ChangeType(value, m_datatype);
                            value = CalculateUpdateValue(value, paramArray[xx]);
                            item.m_GradientValue = CalculateGradient(item.m_value, value, item.m_timestamp, actTimeStamp);
                            item.m_value = value;
                            item.m_timestamp = ts;
                        }
                        else
                        {
                            item.m_timestamp = actTimeStamp;
                        }
                        // Only this branch resets this item's own sampling timer, whether or not
                        // the read was Good.
                        m_LastUpdateTimer = NowTicks;
                    }
                    else if (item.m_active && item.IdentNumber == paramArray[xx].modbus.Ident)
                    {
                        // Ident matching here compares each entry with its own slot, so entries
                        // sharing this item's Ident are not written directly as in the
                        // address-based extractor.
                        object opcValue = Opc.Convert.ChangeType(values[xx], originalTypes[xx]);
                        item.UpdateValueOfReadlist(opcValue, quality, paramArray[xx], NowTicks, actTimeStamp);
                    }
                    xx++;
                }
            }
            return value;
        }

        /// <summary>
        /// Applies range and limit checks to a value according to its runtime type. Arrays are
        /// processed element by element and rebuilt with the same element type. null and unlisted
        /// types come back unchanged. Every check reads and writes this instance's m_quality.
        /// </summary>
        private object CalculateUpdateValue(object value, Parameters parameters)
        {
            if (value != null && value.GetType().IsArray)
            {
                ArrayList values = new ArrayList(((Array)value).Length);

                foreach (object valueInArray in ((Array) value))
                {
                    values.Add(CalculateUpdateValue(valueInArray, parameters));
                }

                // ToArray with the element type returns a typed array, so a float[] in gives a
                // float[] out; a plain ToArray() would give object[].
                return  values.ToArray(value.GetType().GetElementType());
            }

            // The type tests run in order and pick the overload. IsInstanceOfType is false for
            // null, so null falls through to the final return.
            if (typeof(sbyte).IsInstanceOfType(value))
            {
                return (Calculate((sbyte)value, parameters, ref m_quality));
            }
            else if (typeof(byte).IsInstanceOfType(value))
            {
                return (Calculate((byte)value, parameters, ref m_quality));
            }
            else if (typeof(short).IsInstanceOfType(value))
            {
                return (Calculate((short)value, parameters, ref m_quality));
            }
            else if (typeof(ushort).IsInstanceOfType(value))
            {
                return (Calculate((ushort)value, parameters, ref m_quality));
            }
            else if (typeof(int).IsInstanceOfType(value))
            {
                return (Calculate((int)value, parameters, ref m_quality));
            }
            else if (typeof(uint).IsInstanceOfType(value))
            {
                return (Calculate((uint)value, parameters, ref m_quality));
            }
            else if (typeof(long).IsInstanceOfType(value))
            {
                return (Calculate((long)value, parameters, ref m_quality));
            }
            else if (typeof(ulong).IsInstanceOfType(value))
            {
                return (Calculate((ulong)value, parameters, ref m_quality));
            }
            else if (typeof(float).IsInstanceOfType(value))
            {
                return (Calculate((float)value, parameters, ref m_quality));
            }
            else if (typeof(double).IsInstanceOfType(value))
            {
                return (Calculate((double)value, parameters, ref m_quality));
            }
            else if (typeof(decimal).IsInstanceOfType(value))
            {
                return (Calculate((decimal)value, parameters, ref m_quality));
            }
            else if (typeof(bool).IsInstanceOfType(value))
            {
                return (Calculate((bool)value, parameters, ref m_quality));
            }
            else if (typeof(string).IsInstanceOfType(value))
            {
                return (Calculate((string)value, parameters, ref m_quality));
            }
            else if (typeof(DateTime).IsInstanceOfType(value))
            {
                return (Calculate((DateTime)value, parameters, ref m_quality));
            }
            return (value);
        }


        /// <summary>
        /// The integer overloads narrow the allowed range to what the type can hold, check in
        /// decimal, and cast back. A reading outside the range is replaced by the narrowed bound,
        /// so the cast back always fits the type. For example, a short with MaxValue 50000 is
        /// checked against 32767. Since Parameters is a value type, the narrowing affects only this
        /// call.
        /// </summary>
        private sbyte Calculate(sbyte value, Parameters parameters, ref Quality quality)
        {
            parameters.MaxValue = Math.Min(parameters.MaxValue, (double)sbyte.MaxValue);
            parameters.MinValue = Math.Max(parameters.MinValue, (double)sbyte.MinValue);
            return ((sbyte)Calculate((decimal)value, parameters, ref quality));
        }

        private byte Calculate(byte value, Parameters parameters, ref Quality quality)
        {
            parameters.MaxValue = Math.Min(parameters.MaxValue, (double)byte.MaxValue);
            parameters.MinValue = Math.Max(parameters.MinValue, (double)byte.MinValue);
            return ((byte)Calculate((decimal)value, parameters, ref quality));
        }

        private short Calculate(short value, Parameters parameters, ref Quality quality)
        {
            parameters.MaxValue = Math.Min(parameters.MaxValue, (double)short.MaxValue);
            parameters.MinValue = Math.Max(parameters.MinValue, (double)short.MinValue);
            return ((short)Calculate((decimal)value, parameters, ref quality));
        }

        private ushort Calculate(ushort value, Parameters parameters, ref Quality quality)
        {
            parameters.MaxValue = Math.Min(parameters.MaxValue, (double)ushort.MaxValue);
            parameters.MinValue = Math.Max(parameters.MinValue, (double)ushort.MinValue);
            return ((ushort)Calculate((decimal)value, parameters, ref quality));
        }

        private int Calculate(int value, Parameters parameters, ref Quality quality)
        {
            parameters.MaxValue = Math.Min(parameters.MaxValue, (double)int.MaxValue);
            parameters.MinValue = Math.Max(parameters.MinValue, (double)int.MinValue);
            return ((int)Calculate((decimal)value, parameters, ref quality));
        }

        private uint Calculate(uint value, Parameters parameters, ref Quality quality)
        {
            parameters.MaxValue = Math.Min(parameters.MaxValue, (double)uint.MaxValue);
            parameters.MinValue = Math.Max(parameters.MinValue, (double)uint.MinValue);
            return ((uint)Calculate((decimal)value, parameters, ref quality));
        }

        private long Calculate(long value, Parameters parameters, ref Quality quality)
        {
            parameters.MaxValue = Math.Min(parameters.MaxValue, (double)long.MaxValue);
            parameters.MinValue = Math.Max(parameters.MinValue, (double)long.MinValue);
            return ((long)Calculate((decimal)value, parameters, ref quality));
        }

        private ulong Calculate(ulong value, Parameters parameters, ref Quality quality)
        {
            parameters.MaxValue = Math.Min(parameters.MaxValue, (double)ulong.MaxValue);
            parameters.MinValue = Math.Max(parameters.MinValue, (double)ulong.MinValue);
            return ((ulong)Calculate((decimal)value, parameters, ref quality));
        }

        /// <summary>
        /// float is narrowed to plus or minus float.MaxValue and then checked through the double
        /// overload, not through decimal.
        /// </summary>
        private float Calculate(float value, Parameters parameters, ref Quality quality)
        {
            parameters.MaxValue = Math.Min(parameters.MaxValue, (double)float.MaxValue);
            parameters.MinValue = Math.Max(parameters.MinValue, (double)float.MinValue);
            return ((float)Calculate((double)value, parameters, ref quality));
        }

        /// <summary>
        /// double is not narrowed; the bounds are used as given.
        /// </summary>
        private double Calculate(double value, Parameters parameters, ref Quality quality)
        {
            return ((double)CheckValue((double)value, parameters, ref quality));
        }

        /// <summary>
        /// Bounds are converted to decimal inside CheckValue through ToDecimalBound.
        /// </summary>
        private decimal Calculate(decimal value, Parameters parameters, ref Quality quality)
        {
            decimal maxValue = ((parameters.MaxValue == double.MaxValue) ? decimal.MaxValue : new System.Decimal(parameters.MaxValue));
            decimal minValue = ((parameters.MinValue == double.MinValue) ? decimal.MinValue : new System.Decimal(parameters.MinValue));
            return ((decimal)CheckValue((decimal)value, parameters, ref quality));
        }

        /// <summary>
        /// DateTime is checked on its tick count through the long overload. MinValue, MaxValue, the
        /// EU bounds and the limits therefore act on ticks.
        /// </summary>
        private DateTime Calculate(System.DateTime value, Parameters parameters, ref Quality quality)
        {
            return (new DateTime(Calculate(value.Ticks, parameters, ref quality)));
        }


        /// <summary>
        /// The range is forced to 0..1 and the bool travels as 1 or 0; the result is true only at 1
        /// or more. For example, true with HighEU 0.5 stays 1 and so stays true, but quality turns
        /// Bad with EU-exceeded bits.
        /// </summary>
        private bool Calculate(bool value, Parameters parameters, ref Quality quality)
        {
            parameters.MaxValue = 1;
            parameters.MinValue = 0;

            decimal result = Calculate((value) ? new System.Decimal(1) : new System.Decimal(0), parameters, ref quality);
            return ((result >= new System.Decimal(1)) ? true : false);
        }

        /// <summary>
        /// Strings are not range-checked, and a null string becomes the text "null". When called
        /// from CalculateUpdateValue, null never arrives, since the type test there fails for null.
        /// </summary>
        private string Calculate(string value, Parameters parameters, ref Quality quality)
        {
            if (value == null)
            {
                value = "null";
            }

            return (value);
        }

        /// <summary>
        /// Range and limit check in decimal. With non-Good incoming quality the value is returned
        /// untouched, no alarm is checked and m_SavQuality keeps its old value. Outside
        /// MinValue/MaxValue the quality is Bad with sensor-failure bits and the value becomes the
        /// crossed bound. Outside LowEU/HighEU the quality is Bad with EU-exceeded bits and the
        /// value is kept. The Hi/Lo limits then add limit and vendor bits.
        /// </summary>
        private object CheckValue(decimal value, Parameters parameters, ref Quality quality)
        {
            if (quality != Quality.Good)
            {
                return value;
            }
            // VendorBits collects status flags for the quality. Range flags are assigned;
            // HiHi/LoLo flags are OR-ed on top.
            byte VendorBits = 0;
            // Bounds outside the decimal range are compared as the nearest decimal limit.
            if (value > ToDecimalBound(parameters.MaxValue) || value < ToDecimalBound(parameters.MinValue))
            {
                quality = Quality.Bad;		// alarm condition
                quality.QualityBits = qualityBits.badSensorFailure;
                if (value > ToDecimalBound(parameters.MaxValue))
                {
                    VendorBits = (byte)PELRAVELDataCacheNetApi.DCDeviceStatus.OVERFLOW;
                    // Reaching here means MaxValue lies below the decimal limit, since no value
                    // can exceed decimal.MaxValue. The direct conversion therefore stays in range.
                    value = (decimal)parameters.MaxValue;
                }
                else
                {
                    VendorBits = (byte)PELRAVELDataCacheNetApi.DCDeviceStatus.UNDERFLOW;
                    // The same reasoning applies to MinValue against decimal.MinValue.
                    value = (decimal)parameters.MinValue;
                }
            }
            else if (value > ToDecimalBound(parameters.HighEU) || value < ToDecimalBound(parameters.LowEU))
            {
                // In this band the value stays as read, while quality still turns Bad with
                // EU-exceeded bits.
                quality = Quality.Bad;		// alarm condition
                quality.QualityBits = qualityBits.uncertainEUExceeded;
                if (value > ToDecimalBound(parameters.MaxValue))
                {
                    value = (decimal)parameters.MaxValue;
                }
                else if (value < ToDecimalBound(parameters.MinValue))
                {
                    value = (decimal)parameters.MinValue;
                }
                else if (value > ToDecimalBound(parameters.HighEU))
                {
                    VendorBits = (byte)PELRAVELDataCacheNetApi.DCDeviceStatus.LSL;
                }
                else
                {
                    VendorBits = (byte)PELRAVELDataCacheNetApi.DCDeviceStatus.USL;
                }
            }

            // The alarm object is built from the quality saved by the previous check, while
            // CheckAlarmStatus below receives the new quality.
            PELRAVELOpcAlarm alarm = new PELRAVELOpcAlarm(m_SavQuality, m_cache);
            // Limits are tested from most to least severe, and only the first hit counts. With
            // HiHi 90 and Hi 80, a value of 95 gives high plus HiHi_Alarm and 85 gives high only.
            // Low limits are tested only when no high limit applied, and the value tested is the
            // one after any bound replacement.
            if (m_Limit_HiHi_aktivieren && value > (decimal)m_Limit_HiHi)
            {
                quality.LimitBits = limitBits.high;
                VendorBits |= (byte)PELRAVELDataCacheNetApi.DCDeviceStatus.HiHi_Alarm;
            }
            else if (m_Limit_Hi_aktivieren && value > (decimal)m_Limit_Hi)
            {
                quality.LimitBits = limitBits.high;
            }
            else if (m_Limit_LoLo_aktivieren && value < (decimal)m_Limit_LoLo)
            {
                quality.LimitBits = limitBits.low;
                VendorBits |= (byte)PELRAVELDataCacheNetApi.DCDeviceStatus.LoLo_Alarm;
            }
            else if (m_Limit_Lo_aktivieren && value < (decimal)m_Limit_Lo)
            {
                quality.LimitBits = limitBits.low;
            }


            // Here the alarm check sees quality before VendorBits are written into it; the double
            // overload writes them first.
            alarm.CheckAlarmStatus(this, quality, System.Convert.ToDouble(value), HighResClock.Now);

            quality.VendorBits = VendorBits;
            // Saved for the next call's alarm object, and saved only by checks that ran with Good
            // input.
            m_SavQuality = quality;
            quality.VendorBits = VendorBits;
            return value;
        }

        /// <summary>
        /// Converts a double bound to decimal, saturating at the decimal limits.
        /// </summary>
        private static decimal ToDecimalBound(double bound)
        {
            // A direct double-to-decimal cast throws OverflowException beyond about ±7.9e28, so
            // bounds such as double.MaxValue must saturate. For example, 1e30 gives
            // decimal.MaxValue and 100.5 gives 100.5.
            if (bound >= (double)decimal.MaxValue)
                return decimal.MaxValue;
            if (bound <= (double)decimal.MinValue)
                return decimal.MinValue;
            return (decimal)bound;
        }

        /// <summary>
        /// Works the same as the decimal CheckValue but in double.
        /// </summary>
        private object CheckValue(double value, Parameters parameters, ref Quality quality)
        {
            // A NaN reading makes every comparison below false. A NaN arriving with Good quality
            // therefore keeps Good quality with no range, EU or limit bits.
            if (quality != Quality.Good)
            {

                return value;
            }
            byte VendorBits = 0x0000;
            if (value > parameters.MaxValue || value < parameters.MinValue)
            {
                quality = Quality.Bad;		// alarm condition

                quality.QualityBits = qualityBits.badSensorFailure;
                if (value > parameters.MaxValue)
                {
                    VendorBits = (byte)PELRAVELDataCacheNetApi.DCDeviceStatus.OVERFLOW;
                    // In double the bound is assigned directly, with no conversion limit to
                    // consider.
                    value = parameters.MaxValue;
                }
                else
                {
                    VendorBits = (byte)PELRAVELDataCacheNetApi.DCDeviceStatus.UNDERFLOW;
                    value = parameters.MinValue;
                }
            }
            else if (value > parameters.HighEU || value < parameters.LowEU)
            {
                quality = Quality.Bad;		// alarm condition
                quality.QualityBits = qualityBits.uncertainEUExceeded;

                if (value > parameters.MaxValue)
                {
                    value = parameters.MaxValue;
                }
                else if (value < parameters.MinValue)
                {
                    value = parameters.MinValue;
                }
                else if (value > parameters.HighEU)
                {
                    VendorBits = (byte)PELRAVELDataCacheNetApi.DCDeviceStatus.LSL;
                }
                else
                {
                    VendorBits = (byte)PELRAVELDataCacheNetApi.DCDeviceStatus.USL;
                }
            }

            PELRAVELOpcAlarm alarm = new PELRAVELOpcAlarm(m_SavQuality, m_cache);
            if (m_Limit_HiHi_aktivieren && value > m_Limit_HiHi)
            {
                quality.LimitBits = limitBits.high;
                VendorBits |= (byte)PELRAVELDataCacheNetApi.DCDeviceStatus.HiHi_Alarm;
            }
            else if (m_Limit_Hi_aktivieren && value > m_Limit_Hi)
            {
                quality.LimitBits = limitBits.high;
            }
            else if (m_Limit_LoLo_aktivieren && value < m_Limit_LoLo)
            {
                quality.LimitBits = limitBits.low;
                VendorBits |= (byte)PELRAVELDataCacheNetApi.DCDeviceStatus.LoLo_Alarm;
            }
            else if (m_Limit_Lo_aktivieren && value < m_Limit_Lo)
            {
                quality.LimitBits = limitBits.low;
            }

            quality.VendorBits = VendorBits;

            // The alarm check runs after VendorBits are set on quality, the reverse of the decimal
            // overload.
            alarm.CheckAlarmStatus(this, quality, value, HighResClock.Now);

            m_SavQuality = quality;
            quality.VendorBits = VendorBits;
            return value;
        }
    }
}
