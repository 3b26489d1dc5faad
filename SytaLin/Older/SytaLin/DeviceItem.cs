/*
 * Holds the per-item behaviour of a device-backed OPC item: it loads the item's configuration from
 * a database record, validates and writes values and properties, and decides on each polling pass
 * whether the item is due for a read. ReadItemFromDatabase fills the item fields and the
 * family-specific parameter records (ISO1745, Modbus, Profibus, OPC). Write and Update1 then copy
 * those fields into a fresh Parameters object, which passes through the release-state and port
 * checks before any device access. Update and Update1 are two scheduling variants that share
 * m_LastUpdateTimer and m_FirstReadDone. ItemInUseCounter switches m_active, and both variants
 * skip inactive items. GetAccurateScanrateForDevice supplies the per-family minimum sampling rate
 * used for scheduling, the scan rate and AdjustItemSamplingRate.
 */
using System;
using System.Collections;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using Opc;
using Opc.Da;
using VeltaRen;
using TordeVel;
using System.Xml;
#pragma warning disable 0168

namespace SytaLin
{
    public partial class DeviceItem
    {
	//-----------------------------------
	// IOPCItem methods

	/// <summary>
	/// Writes a property value.
	/// </summary>
	/// <param name="propertyID">The property id.</param>
	/// <param name="value">The value to write.</param>
	/// <returns>The result of the operation.</returns>
	public IdentifiedResult Write(PropertyID propertyID, ItemValue value)
	{
            // Every return path hands back this result, and ItemName is set up front so that even
            // early validation failures identify the item.
            IdentifiedResult result = new IdentifiedResult();
            result.ItemName = m_itemID;
            result.ItemPath = null;

		// Writing needs Writable access. For the value, quality and timestamp codes, a read-only
		// item yields E_READONLY here, and the EU-limit codes fail with E_INVALID_PID unless the
		// item is analog. Any code other than S_OK ends the call before the device is touched.
		result.ResultID = ValidatePropertyID(propertyID, accessRights.Writable);
		result.DiagnosticInfo = null;

		if (result.ResultID != ResultID.S_OK)
		{
			return result;
		}

        // the most common case is updating the value.
        if (propertyID == Property.VALUE)
        {
            // Parameters starts with the widest double range, so families other than analog and
            // enumerated pass no range limit on; the switch below narrows it.
            Parameters parameters = new Parameters();
            parameters.MaxValue = double.MaxValue;
            parameters.MinValue = double.MinValue;
            parameters.DeviceFamily = m_DeviceFamily;
            parameters.Adresse = m_Adresse;
            parameters.Interfacenummer = m_Interfacenummer;
            parameters.iso1745 = m_ISO1745Param;
            parameters.modbus = m_ModbusParam;
            parameters.opc = m_OpcParam;
            parameters.profibus = m_ProfibusParam;
            parameters.ifcParam = m_ifcParam;
            parameters.timeStamp = m_timestamp;
            parameters.SamplingRate = m_samplingRate;

            switch (this.m_euType)
            {
                // For analog items the configured EU limits become the range, and each written
                // value is converted to double and checked against them. A single element outside
                // the limits, such as 120 with limits 0..100, rejects the whole array with
                // E_RANGE, and nothing is sent to the device.
                case euType.Analog:
                    parameters.MaxValue = m_maxValue;
                    parameters.MinValue = m_minValue;

                    // write the new value.
                    if (value != null && value.Value.GetType().IsArray)
                    {
                        // Items recognised by CheckForSpecialEngToolItem or CheckForProgrammerItem
                        // skip the range check entirely.
                        if (!CheckForSpecialEngToolItem() && !this.CheckForProgrammerItem())
                        {// special Item for Engineering Tool, Range of Value specified by Range of Item (nonsense)                            
                            foreach (object val in (System.Array)value.Value)
                            {
                                object o = ChangeValue(val, typeof(double));
                                double d = (double)o;

                                if (d > m_maxValue || d < m_minValue)
                                {
                                    result.ResultID = ResultID.Da.E_RANGE;
                                    return result;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (!CheckForSpecialEngToolItem() && !this.CheckForProgrammerItem())
                        {// special Item for Engineering Tool, Range of Value specified by Range of Item (nonsense) 
                            // Scalar values get the same check; ChangeValue must yield a double
                            // for the cast on the next line to hold.
                            object o = ChangeValue(value.Value, typeof(double));
                            double d = (double)o;

                            if (d > m_maxValue || d < m_minValue)
                            {
                                result.ResultID = ResultID.Da.E_RANGE;
                                return result;
                            }
                        }
                    }
                    break;
                // Enumerated items pass an index range from 0 to the label count minus one, so
                // three EU labels give 0..2. No local check is made here; the range only travels
                // in parameters.
                case euType.Enumerated:
                    parameters.MaxValue = (double)this.m_euInfo.Length - 1;
                    parameters.MinValue = 0;
                    break;
            }


            // Check if we can write in this state
            Quality releaseState = CheckReleaseState(parameters);
            // A release state other than Good is stored as the item quality with a fresh
            // timestamp, and the call reports S_FALSE with the CANNOTWRITE text instead of an
            // error code.
            if (releaseState != Quality.Good)
            {
                m_quality = releaseState;
                m_timestamp = TordeVel.HighResClock.Now;
                result.ResultID = ResultID.S_FALSE;
                result.DiagnosticInfo = this.m_cache.GetString("CANNOTWRITE", "");
                return result;
            }


            // CheckForOpeningComport takes parameters by reference and may adjust them before the
            // write. Its result becomes the state that WriteMeasValuestoDevice can in turn lower
            // through its ref argument.
            releaseState = CheckForOpeningComport(ref parameters);
            if (releaseState == Quality.Good)
            {
                IdentifiedResult error = WriteMeasValuestoDevice(value, parameters, ref releaseState);
                // The cache is updated only when both the write result and the state after the
                // write are good. It is then replaced with Opc.Convert.Clone of the written value,
                // except for the special items, whose cached value is left alone.
                if (error.ResultID == ResultID.S_OK && releaseState == Quality.Good)
                {
                    if (!CheckForSpecialEngToolItem() && !this.CheckForProgrammerItem())
                    {
                        m_value = Opc.Convert.Clone(value.Value);
                    }
                    // Quality and timestamp come from the written value when it specifies them.
                    // Otherwise they come from the post-write state and the current
                    // high-resolution clock.
                    if (value.QualitySpecified)
                    {
                        m_quality = value.Quality;
                    }
                    else
                    {
                        m_quality = releaseState;
                    }
                    if (value.TimestampSpecified)
                    {
                        m_timestamp = value.Timestamp;
                    }
                    else
                    {
                        m_timestamp = TordeVel.HighResClock.Now;
                    }
                    result.ResultID = ResultID.S_OK;
                }
                else
                {
                    // On failure the device's diagnostic text wins over the generic CANNOTWRITE
                    // string, and the item quality takes the state left by the write.
                    result.ResultID = error.ResultID;
                    if (error.DiagnosticInfo != null)
                    {
                        result.DiagnosticInfo = error.DiagnosticInfo;
                    }
                    else
                    {
                        result.DiagnosticInfo = this.m_cache.GetString("CANNOTWRITE", "");
                    }
                   
                    this.m_quality = releaseState;
                    this.m_timestamp = TordeVel.HighResClock.Now;
                }
            }
            else
            {
                // A bad state from opening the port is handled like a bad release state: quality
                // and timestamp are updated and S_FALSE is returned.
                m_quality = releaseState;
                m_timestamp = TordeVel.HighResClock.Now;
                result.ResultID = ResultID.S_FALSE;
                result.DiagnosticInfo = this.m_cache.GetString("CANNOTWRITE", "");
            }

            return result;
        }

        // locate the property.
        PropertyDescription property = PropertyDescription.Find(propertyID);

        // A property other than the value must have a known description, otherwise E_INVALID_PID
        // is returned.
        if (property == null)
        {
            result.ResultID = ResultID.Da.E_INVALID_PID;
            return result;
        }

        // check the type.
        if (!property.Type.IsInstanceOfType(value.Value))
        {
            // E_BADTYPE rejects a value that is not of the property's declared type; no conversion
            // is attempted.
            result.ResultID = ResultID.Da.E_BADTYPE;
            return result;
        }

        // handle valid properties.
        switch (propertyID.Code)
        {
            // Codes treated as read-only leave the item untouched and set E_READONLY. The writable
            // ones (scan rate, EU limits, labels, description) overwrite the matching field
            // directly, with no range check against each other.
            case Opc.Da.Property.CODE_DATATYPE: { result.ResultID = ResultID.Da.E_READONLY; break; }
            case Opc.Da.Property.CODE_QUALITY: { result.ResultID = ResultID.Da.E_READONLY; break; }
            case Opc.Da.Property.CODE_TIMESTAMP: { result.ResultID = ResultID.Da.E_READONLY; break; }
            case Opc.Da.Property.CODE_ACCESS_RIGHTS: { result.ResultID = ResultID.Da.E_READONLY; break; }
            case Opc.Da.Property.CODE_SCANRATE: m_scanRate = (float)value.Value; break;
            case Opc.Da.Property.CODE_EU_TYPE: { result.ResultID = ResultID.Da.E_READONLY; break; }
            case Opc.Da.Property.CODE_EU_INFO: { result.ResultID = ResultID.Da.E_READONLY; break; }
            case Opc.Da.Property.CODE_HIGHEU: m_maxValue = (double)value.Value; break;
            case Opc.Da.Property.CODE_LOWEU: m_minValue = (double)value.Value; break;
            case Opc.Da.Property.CODE_HIGH_IR: { result.ResultID = ResultID.Da.E_READONLY; break; }
            case Opc.Da.Property.CODE_LOW_IR: { result.ResultID = ResultID.Da.E_READONLY; break; }
            case Opc.Da.Property.CODE_CLOSE_LABEL: m_closeLabel = (string)Opc.Convert.Clone(value.Value); break;
            case Opc.Da.Property.CODE_OPEN_LABEL: m_openLabel = (string)Opc.Convert.Clone(value.Value); break;
            case Opc.Da.Property.CODE_ENGINEERINGUNITS: { result.ResultID = ResultID.Da.E_READONLY; break; }
            case Opc.Da.Property.CODE_DESCRIPTION: m_description = (string)Opc.Convert.Clone(value.Value); break;

            // These numeric property codes are rejected as read-only, while 5001 replaces the
            // default value stored for the item.
            case 5002:
            case 5003:
            case 5020:
            case 5021:
            case 5022:
            case 5023:
                {
                    result.ResultID = Opc.ResultID.Da.E_READONLY;
                    break;
                }

            case 5001:
                {
                    this.m_defValue = value.Value;
                    break;
                }

            default:
                {
                    // Any other code can only be overwritten if it already exists in m_properties;
                    // this path never adds new properties.
                    if (!m_properties.Contains(propertyID))
                    {
                        result.ResultID = ResultID.Da.E_INVALID_PID;
                        return result;
                    }

                    m_properties[propertyID] = Opc.Convert.Clone(value.Value);
                    break;
                }
        }

        return result;
    }

        public short Update1(short IfcNr)
        {
            // Returns 0 for an item on another interface or an inactive item, and 2 when the
            // current time slot was already handled. It returns 1 after a normal update and -1
            // when slots were skipped; in both of those cases the update still runs.
            short error = (short)0;

            if (this.m_Interfacenummer != IfcNr)
            {
                return 0;
            }
            // skip inactive items.
            if (!m_active)
            {
                return 0;
            }

            // One millisecond is 10000 ticks, so a 500 ms rate gives 5,000,000 ticks per slot. The
            // rate is raised to the device family minimum, so the division below never fails.
            long Intervall = GetAccurateScanrateForDevice(this.m_samplingRate, this.m_DeviceFamily) * 10000L;

            long UtcNowTicks = TordeVel.HighResClock.UtcNowTicks;
            // Time is cut into fixed slots by integer division, so an item updates at most once
            // per slot. For example, a 500 ms rate at 12,345,678,901 ticks gives slot 2469.
            long NewUpdateTimer = UtcNowTicks / Intervall;
            if (NewUpdateTimer <= this.m_LastUpdateTimer)
            {
                // A call inside an already-handled slot still sets m_FirstReadDone, so the flag
                // becomes true after the first pass even if no read ran.
                if (!this.m_FirstReadDone)
                {
                    this.m_FirstReadDone = true;
                }
                return 2;
            }

            if (this.m_itemID.IndexOf("PELRAVEL_Internals") == -1)
            {
                // A gap of more than two slots since the previous update counts as an overrun, for
                // example last slot 10 and now 13. Items with PELRAVEL_Internals in their ID never
                // report overruns.
                if ((this.m_LastUpdateTimer > 0) && (NewUpdateTimer > this.m_LastUpdateTimer + 2))
                {
                    error = -1;
                }
                else
                {
                    error = 1;
                }
            }
            else
            {
                error = 1;
            }
            // The slot is recorded before the release and port checks, so a failed check still
            // uses up the slot, and the next attempt waits for the next slot.
            this.m_LastUpdateTimer = NewUpdateTimer;
            this.m_FirstReadDone = true;

            // parameters
            Parameters parameters = new Parameters();
            // Unlike Write, a read passes the instrument range as MaxValue/MinValue and the EU
            // limits separately as HighEU/LowEU. It also passes the default value, formula and
            // function strings.
            parameters.SamplingRate = m_samplingRate;
            parameters.MaxValue = m_maxRange;
            parameters.MinValue = m_minRange;
            parameters.HighEU = m_maxValue;
            parameters.LowEU = m_minValue;
            parameters.DefValue = m_defValue;
            parameters.Formel = m_FormelString;
            parameters.Function = m_PELRAVELFunction;
            parameters.DeviceFamily = m_DeviceFamily;
            parameters.Adresse = m_Adresse;
            parameters.Interfacenummer = m_Interfacenummer;
            parameters.iso1745 = m_ISO1745Param;
            parameters.modbus = m_ModbusParam;
            parameters.opc = m_OpcParam;
            parameters.profibus = m_ProfibusParam;
            parameters.ifcParam = m_ifcParam;
            parameters.timeStamp = m_timestamp;

            switch (this.m_euType)
            {
                case euType.Analog:
                    parameters.HighEU = m_maxValue;
                    parameters.LowEU = m_minValue;
                    break;
                case euType.Enumerated:
                    parameters.MaxValue = (double)this.m_euInfo.Length - 1;
                    parameters.MinValue = 0;
                    break;
            }

            // Check if we can read in this state (Release State)
            this.m_quality = CheckReleaseState(parameters);
            // The release state is stored directly as the item quality, so a bad state is visible
            // through Quality even though the method still returns 1 or -1.
            if (this.m_quality != Quality.Good)
            {
                return error;
            }

            this.m_quality = CheckForOpeningComport(ref parameters);
            if (this.m_quality == Quality.Good)
            {
                // Only with a good port state is the read handed to the four-argument Update1
                // overload, along with the current value and the tick count of this pass.
                Update1(m_value, parameters, true, UtcNowTicks);
            }

            return error;
        }

        public short Update(short IfcNr)
        {
            // Uses the same return codes as Update1, but scheduling is relative: the item is due
            // once a full sampling interval has passed since the last update, not at fixed slot
            // boundaries.
            short error=(short)0;
            if (this.m_Interfacenummer != IfcNr)
            {
                return 0;
            }
            // skip inactive items.
            if (!this.m_active)
            {
                return 0;
            }
            // The stored sampling rate is used as is, without the family minimum that Update1
            // applies.
            long samplingRate = TordeVel.HighResClock.MsToTicks((double)this.m_samplingRate);

            long UtcNowTicks = TordeVel.HighResClock.UtcNowTicks;

            long NewUpdateTimer = this.m_LastUpdateTimer + samplingRate;

            // The item is skipped while the current time lies in [last, last + interval). For
            // example, with last at 1,000,000 and an interval of 5,000,000, it skips at 4,000,000
            // and runs at 6,000,000. If the clock reads earlier than the last update, the second
            // test fails and the item updates at once instead of waiting.
            if (UtcNowTicks < NewUpdateTimer && this.m_LastUpdateTimer <= UtcNowTicks)
            {
                if (!this.m_FirstReadDone)
                {
                    this.m_FirstReadDone = true;
                }
                return 2;
            }
            if (this.m_itemID.IndexOf("PELRAVEL_Internals") == -1)
            {
                if ((this.m_LastUpdateTimer > 0))
                {
                    // An update more than two sampling intervals after the previous one is flagged
                    // -1, as in Update1.
                    if (TordeVel.HighResClock.CalcTimeSpan(this.m_LastUpdateTimer, UtcNowTicks).TotalMilliseconds > 2.0 * this.m_samplingRate)
                    {
                        error = -1;
                    }
                    else
                    {
                        error = 1;
                    }
                }
                else
                {
                    error = 1;
                }
            }
            else
            {
                error = 1;
            }
            // The current time, not last + interval, becomes the new reference, so late calls
            // shift the schedule rather than catching up.
            this.m_LastUpdateTimer = UtcNowTicks;
            this.m_FirstReadDone = true;
            // The read itself is done by the Update overload that takes the tick count.
            this.Update(UtcNowTicks);

            return error;
        }


        public uint ItemInUseCounter(short sAddOrRemove)
        {
            // Counts the users of the item. A positive sAddOrRemove adds one; zero or a negative
            // value removes one without going below zero. The count returned is the one after the
            // change.
            bool activeindex_before = this.m_active;

            if (sAddOrRemove > 0)
            {
                this.m_InUseCount++;
            }
            else
            {
                if (this.m_InUseCount > 0)
                {
                    this.m_InUseCount--;
                }
            }

            if (this.m_InUseCount > 0)
            {
                // When the item turns active, m_LastUpdateTimer is set to the current ticks, which
                // is the reference Update measures its first interval from.
                if (!this.m_active)
                {
                    this.m_LastUpdateTimer = TordeVel.HighResClock.UtcNowTicks;
                }
                this.m_active = true;
            }
            else
            {
                // With no users left, the item falls back to its activation flag from the
                // configuration, so items activated there stay active.
                this.m_active = m_bActiveInConfigDB;
            }

            // Only a change from active to inactive for the OPC and EB families drops the item
            // from its subscription. Items of other families are simply skipped by Update and
            // Update1 from then on.
            if (activeindex_before == true && this.m_active == false)
            {
                if (m_DeviceFamily == PELRAVELDeviceTypes.DRIVERTYPE_OPC || m_DeviceFamily == PELRAVELDeviceTypes.DRIVERTYPE_EB)
                {
                    this.RemoveItemFromSubscription(m_ifcParam, m_OpcParam, m_samplingRate);
                }
            }


            return this.m_InUseCount;
        }

        public int AdjustItemSamplingRate(int nSamplingRate)
        {
            // Rounds a requested rate up to a multiple of the item's own rate, after that rate is
            // raised to the family minimum and to at least 1. For example, with an item rate of
            // 100 and a request of 250: 250 % 100 = 50, so (2 + 1) * 100 = 300 is returned. A
            // request of 300 stays 300, and a request of 0 returns 100.
            int iRet = m_samplingRate;

            if (nSamplingRate == -9999) // Timemode off or undefined, record on change or event
            {
                // This case returns the bare family minimum, such as 100 for ISO or 10 for OPC.
                iRet = GetAccurateScanrateForDevice(0, this.DeviceFamily);
                return iRet;
            }

            // Any other negative request is refused with -1.
            if (nSamplingRate < 0)
            {
                return -1;
            }

            if (iRet < GetAccurateScanrateForDevice(this.m_samplingRate, this.DeviceFamily))
            {
                iRet = GetAccurateScanrateForDevice(this.m_samplingRate, this.DeviceFamily);
            }

            if (iRet <= 0)
            {
                iRet = 1;
            }

            if ((nSamplingRate > 0) && ((nSamplingRate % iRet) != 0))
            {
                return (nSamplingRate / iRet + 1) * (iRet);
            }
            else
            {
                if (nSamplingRate <= 0)
                {
                    return iRet;
                }
                else
                {
                    return nSamplingRate;
                }
            }
        }

        public bool CheckValueForDeadBand()
        {
            // Decides whether the current value differs enough from LastHisValue to be recorded,
            // measured as a fraction of the EU span. Returns true when no deadband is set, either
            // value is missing or the span is zero. Returns false for arrays or when any
            // conversion throws.
            try
            {
                if (this.DeadBand <= 0 || this.LastHisValue == null || this.Value == null)
                {
                    return true;
                }

                // DeadBand is a percentage, so 5 becomes 0.05.
                double dDeadBand = this.DeadBand / 100f;

                double actualMax = this.m_maxValue - this.m_minValue;
                if (actualMax == 0)
                {
                    return true;
                }

                double CurVal = 0;
                double LastVal = 0;

                if (this.Value.GetType().IsArray)
                {
                    return false;
                }
                else
                {
                    CurVal = (double)Opc.Convert.ChangeType(this.Value, typeof(double));
                }

                if (this.LastHisValue.GetType().IsArray)
                {
                    return false;
                }
                else
                {
                    LastVal = (double)Opc.Convert.ChangeType(this.LastHisValue, typeof(double));
                }

                // For example, with limits 0..200, deadband 5 and last value 100, a current value
                // of 111 gives |11 / 200| = 0.055 > 0.05, so the result is true. A current value
                // of 109 gives 0.045 and false.
                if (Math.Abs((CurVal - LastVal) / actualMax) > dDeadBand)
                {
                    return true;
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns the SamplingRate.
        /// </summary>
        /// <value>The SamplingRate.</value>
        public int SamplingRate
        {
            get
            {
                return m_samplingRate;
            }
        }

        public short DeviceFamily
        {
            get
            {
                return this.m_DeviceFamily;
            }
        }

        public short DeviceAddress
        {
            get
            {
                return this.m_Adresse;
            }
            set
            {
                this.m_Adresse = value;
            }
        }

        public byte IfcNr
        {
            get
            {
                return this.m_Interfacenummer;
            }
        }

        /// <summary>
        /// These accessors expose single fields of the ISO1745 and Modbus parameter records that
        /// ReadItemFromDatabase fills for those families.
        /// </summary>
        public short FbNr
        {
            get
            {
                return this.m_ISO1745Param.fbNr;
            }
        }


        public short FNr
        {
            get
            {
                return this.m_ISO1745Param.fNr;
            }
        }

        public short Code
        {
            get
            {
                return this.m_ISO1745Param.code;
            }
        }

        public byte BitNr
        {
            get
            {
                return this.m_ISO1745Param.bitNr;
            }
        }

        public ushort SpeicherAdresse
        {
            get
            {
                return this.m_ModbusParam.SpeicherAdresse;
            }
        }

        public byte Format
        {
            get
            {
                return this.m_ModbusParam.Format;
            }
        }

        public byte ReadCode
        {
            get
            {
                return this.m_ModbusParam.ReadCode;
            }
        }

        public byte WriteCode
        {
            get
            {
                return this.m_ModbusParam.WriteCode;
            }
        }

        public UInt32 IdentNumber
        {
            get
            {
                return this.m_ModbusParam.Ident;
            }
        }
        public ushort ModbusIndex
        {
            get
            {
                return this.m_ModbusParam.ModbusIndex;
            }
        }
        public ushort ReqDatatype
        {
            get
            {
                return this.m_ModbusParam.Datentyp;
            }
        }

        /// <summary>
        /// Returns the value.
        /// </summary>
        /// <value>The value.</value>
        public object Value
        {
            get
            {
                return m_value;
            }
        }

        /// <summary>
        /// Returns the LastHisValue.
        /// </summary>
        /// <value>The LastHisValue.</value>
        public object LastHisValue
        {
            get
            {
                return m_LastHisValue;
            }
            // Set from outside; CheckValueForDeadBand compares Value against it.
            set
            {
                m_LastHisValue = value;
            }
        }

        /// <summary>
        /// Returns the Gradient.
        /// </summary>
        /// <value>The Gradient.</value>
        public object Gradient
        {
            get
            {
                return m_GradientValue;
            }
        }

        /// <summary>
        /// Returns the Qualty.
        /// </summary>
        /// <value>The Quality.</value>
        public Opc.Da.Quality Quality
        {
            get
            {
                return m_quality;
            }
        }

        /// <summary>
        /// Returns the TimeStamp.
        /// </summary>
        /// <value>The Timestamp.</value>
        public DateTime TimeStamp
        {
            get
            {
                return m_timestamp;
            }
        }

        /// <summary>
        /// Whether the item is active.
        /// </summary>
        /// <value>true if the item is active.</value>
        public bool Active
        {
            get
            {
                return m_active;
            }
        }

        /// <summary>
        /// Returns the default value.
        /// </summary>
        /// <value>The default value.</value>
        public object DefaultValue
        {
            get
            {
                return m_defValue;
            }
        }
        public ArrayList ReadList
        {
            get
            {
                return this.m_readList;
            }
        }

        public double MaxValue
        {
            get
            {
                return m_maxValue;
            }
        }

        public double MinValue
        {
            get
            {
                return m_minValue;
            }
        }
        public IFCPARAMETER IFCPARAM
        {
            get
            {
                return m_ifcParam;
            }
        }

        public void AddReadList(ArrayList readList)
        {
            this.m_readList = readList;
        }

        public string GetKanalName()
        {
            return this.m_KanalName;
        }

        public ISO1745READWRITE GetISO1745Param()
        {
            return this.m_ISO1745Param;
        }
        public KANALMODBUS GetModbusParam()
        {
            return this.m_ModbusParam;
        }
        public KANALOPC GetOpcParam()
        {
            return this.m_OpcParam;
        }
        public PROFIBUSREADWRITE GetProfibusParam()
        {
            return this.m_ProfibusParam;
        }
        public void SetIfcPram(IFCPARAMETER ifcParam)
        {
            this.m_ifcParam = ifcParam;
        }

        /// <summary>
        /// Stores newValue even when it is null. Quality becomes Good only for a non-null value
        /// with bQuality set; otherwise the previous quality stays. The timestamp is not touched.
        /// </summary>
        public void SetValue(object newValue, bool bQuality)
        {
            this.m_value = newValue;
            if (newValue != null)
            {
                if (bQuality)
                {
                    m_quality = Quality.Good;
                }
            }
        }
    #region ISO1745 methods

        /// <summary>
        /// Loads the item's configuration from reader and returns its initial value converted to
        /// datatype. Returns null when the reader supplies no record, or when the item is
        /// deactivated and is not an OPC item.
        /// </summary>
        private object ReadItemFromDatabase(ItemsInDatabase reader, Type datatype)
        {
            // Every field of the local record is assigned because it is passed by ref to
            // GetDataFromReader, and C# only allows that for a definitely assigned struct.
            KANALCOMMON common;
            common.Adresse = 0;
            common.Interfacenummer = 0;
            common.PID = 0;
            common.InViewerVisible = false;
            common.ViewerSendType = 0;
            common.ViewerSendData = "";
            common.BitNr = 0;
            common.Kanalname = "";
            common.Tag = "";
            common.PosMachNr = "";
            common.Intervall = 0;
            common.Einheit = "";
            common.Beschreibung = "";
            common.LowInstrRange = 0;
            common.HighInstrRange = 0;
            common.ContactCloseLabel = "";
            common.ContactOpenLabel = "";
            common.Datenreduktion = 0;
            common.PELRAVELFunktion = "";
            common.PELRAVELFunktion_aktivieren = false;
            common.Formel = "";
            common.Formel_aktivieren = false;
            common.Datentyp = "";
            common.Datentypen_aktivieren = false;
            common.DefaultValue = null;
            common.OpcItem = false;
            common.Deaktiviert = true;
            common.Accessrights = 0;
            common.DeviceCode = 0;

            object result = null;

            bool opcItem = false;

            // A missing or object datatype is resolved from the reader's canonical type string.
            if (datatype == null || datatype == typeof(object))
            {
                datatype = ReadType(reader, reader.GetCanonialTypeString());
            }

            object defValue;

            short deviceFamily = reader.GetDeviceFamily();
            // The result is a family-specific record for ISO, Modbus, Profibus and OPC/EB, or a
            // short equal to the family code for system and string devices. The branches below
            // test both the family and the result type.
            result = reader.GetDataFromReader(ref common);

            if (result != null)
            {
                m_DeviceFamily = deviceFamily;
                this.m_Adresse = common.Adresse;
                this.m_Interfacenummer = common.Interfacenummer;
                this.m_samplingRate = common.Intervall;
                // New items start as Bad with OutOfService quality bits; only the system branch
                // below sets them to Good.
                this.m_quality = Quality.Bad;
                this.m_quality.QualityBits = qualityBits.OutOfService;
                this.m_accessRights = (accessRights)common.Accessrights;
                this.m_scanRate = GetAccurateScanrateForDevice(m_samplingRate, deviceFamily);
                // The instrument range and the EU limits both start from the configured instrument
                // range; Write can change the EU limits later.
                this.m_maxRange = (double)common.HighInstrRange;
                this.m_minRange = (double)common.LowInstrRange;
                this.m_maxValue = (double)common.HighInstrRange;
                this.m_minValue = (double)common.LowInstrRange;
                this.m_closeLabel = common.ContactCloseLabel;
                this.m_openLabel = common.ContactOpenLabel;
                this.m_euType = euType.Analog;
                // EU info holds the two limits as strings, minimum first, then maximum.
                this.m_euInfo = new string[2];
                this.m_euInfo[0] = m_minValue.ToString();
                this.m_euInfo[1] = m_maxValue.ToString();
                // The configured activation is kept separately in m_bActiveInConfigDB so that
                // ItemInUseCounter can return to it.
                this.m_active = common.Deaktiviert ? false : true;
                this.m_bActiveInConfigDB = this.m_active;

                opcItem = common.OpcItem;
                this.m_description = common.Beschreibung;
                this.m_engUnits = common.Einheit;
                this.m_defValue = ChangeValue(common.DefaultValue, this.m_datatype);
                this.m_KanalName = common.Kanalname;
                this.m_pelravelPID = common.PID;
                this.m_DeadBand = System.Convert.ToSingle(common.Datenreduktion);
                this.m_InViewerVisible = common.InViewerVisible;
                this.m_ViewerSendType = common.ViewerSendType;
                this.m_ViewerSendData = common.ViewerSendData;
                this.m_Tag = common.Tag;
                this.m_BitNr = common.BitNr;
                defValue = this.m_defValue;

                // Formula and function strings are stored only when their activation flags are
                // set; otherwise the fields keep their previous content.
                if (common.Formel_aktivieren)
                {
                    this.m_FormelString = common.Formel;
                }

                if (common.PELRAVELFunktion_aktivieren)
                {
                    this.m_PELRAVELFunction = common.PELRAVELFunktion;
                }

                if (deviceFamily == PELRAVELDeviceTypes.DRIVERTYPE_ISO && result.GetType() == typeof(KANALISO1745))
                {
                    KANALISO1745 kanal = (KANALISO1745)result;
                    this.m_ISO1745Param.fbNr = kanal.Funktionsblocknummer;
                    this.m_ISO1745Param.fNr = kanal.Funktionsnummer;
                    this.m_ISO1745Param.code = kanal.Code;
                    this.m_ISO1745Param.bitNr = kanal.Bit;
                    this.m_ISO1745Param.iFormat = kanal.B1Format;
                    this.m_ISO1745Param.Float_Int = kanal.B1Format;
                    this.m_ISO1745Param.pos = kanal.ArrayPosition;
                    this.m_ISO1745Param.devType = common.DeviceCode;

                    // Precision follows datatype per family. ISO uses 1 for float and double
                    // types, Modbus 7 only for scalar float, and Profibus 7 for float and double
                    // types. System and OPC use 15 for double and 7 for float. Every other case
                    // gets 0.
                    if (datatype == typeof(float) || datatype == typeof(float[]) || datatype == typeof(double) || datatype == typeof(double[]))
                    {
                        this.m_precision = 1;
                    }
                    else
                    {
                        this.m_precision = 0;
                    }
                    defValue = this.m_defValue;
                }
                else if (deviceFamily == PELRAVELDeviceTypes.DRIVERTYPE_MODBUS && result.GetType() == typeof(KANALMODBUS))
                {
                    KANALMODBUS kanal = (KANALMODBUS)result;
                    this.m_ModbusParam.SpeicherAdresse = kanal.SpeicherAdresse;
                    this.m_ModbusParam.ReadCode = kanal.ReadCode;
                    this.m_ModbusParam.WriteCode = kanal.WriteCode;
                    this.m_ModbusParam.Bit = kanal.Bit;
                    this.m_ModbusParam.Canonialtype = kanal.Format;
                    this.m_ModbusParam.Format = kanal.Format;
                    this.m_ModbusParam.NoDec = kanal.NoDec;
                    this.m_ModbusParam.Datentyp = kanal.Datentyp;
                    this.m_ModbusParam.ModbusIndex = kanal.ModbusIndex;
                    this.m_ModbusParam.Ident = kanal.Ident;
                    if (datatype == typeof(float))
                    {
                        this.m_precision = 7;
                    }
                    else
                    {
                        this.m_precision = 0;
                    }
                    defValue = this.m_defValue;
                }
                if (deviceFamily == PELRAVELDeviceTypes.DRIVERTYPE_PROFIBUS && result.GetType() == typeof(KANALPROFIBUS))
                {
                    KANALPROFIBUS kanal = (KANALPROFIBUS)result;
                    this.m_ProfibusParam.usMemAddr = kanal.usMemAddr;
                    this.m_ProfibusParam.bitNr = kanal.bitNr;
                    this.m_ProfibusParam.iFormat = kanal.iFormat;
                    this.m_ProfibusParam.NoDec = kanal.NoDec;
                    // ReadWrite encodes access as 1 for readable only and 2 for writable only. Any
                    // other value, ReadableWritable included, gives 0.
                    this.m_ProfibusParam.ReadWrite  = this.m_accessRights == accessRights.Readable ? (byte)(1) :
                       (this.m_accessRights == accessRights.Writable  ? (byte)(2) : (byte)(0));
                    this.m_ProfibusParam.addr = this.m_Adresse;
                    if (datatype == typeof(float) || datatype == typeof(float[]) || datatype == typeof(double) || datatype == typeof(double[]))
                    {
                        this.m_precision = 7;
                    }
                    else
                    {
                        this.m_precision = 0;
                    }
                    defValue = this.m_defValue;
                }
                else if (deviceFamily == PELRAVELDeviceTypes.DRIVERTYPE_SYSTEM && result.GetType() == typeof(short) && (short)result == PELRAVELDeviceTypes.DRIVERTYPE_SYSTEM)
                {
                    if (datatype == typeof(double))
                    {
                        this.m_precision = 15;
                    }
                    else if (datatype == typeof(float))
                    {
                        this.m_precision = 7;
                    }
                    else
                    {
                        this.m_precision = 0;
                    }
                    defValue = this.m_defValue;
                    this.m_quality = Quality.Good;
                }
                else if ((deviceFamily == PELRAVELDeviceTypes.DRIVERTYPE_OPC || deviceFamily == PELRAVELDeviceTypes.DRIVERTYPE_EB) && result.GetType() == typeof(KANALOPC))
                {
                    KANALOPC kanal = (KANALOPC)result;
                    this.m_OpcParam.OPCItem = kanal.OPCItem;
                    if (datatype == typeof(double))
                    {
                        this.m_precision = 15;
                    }
                    else if (datatype == typeof(float))
                    {
                        this.m_precision = 7;
                    }
                    else
                    {
                        this.m_precision = 0;
                    }
                    defValue = this.m_defValue;
                }
                else if (deviceFamily == 999 && result.GetType() == typeof(short) && (short)result == 999) //String Device
                {
                    // In this branch the datatype field is forced to string, and the initial value
                    // is an empty string.
                    this.m_datatype = typeof(string);
                    this.m_precision = 0;
                    defValue = "";
                }
            }
            else
            {
                return null;
            }

            // Inactive items return null unless marked as OPC items, even though their fields are
            // already filled.
            if (!m_active && !opcItem)
            {
                return null;
            }

            object value = null;

            if (datatype.IsArray)
            {
                object temp = defValue;

                // Array items get a 128-element array with the default in every slot before
                // conversion, so double[] with a default of 0 yields 128 zeros.
                object[] temp2 = new object[128];
                for (int i = 0; i < 128; i++)
                {
                    temp2[i] = temp;
                }

                defValue = temp2;
            }

            // Opc.Convert.ChangeType converts the scalar or the filled array to datatype.
            value = Opc.Convert.ChangeType(defValue, datatype);

            return value;
        }

        private int GetAccurateScanrateForDevice(int ReqSamplingRate, short nDevFamily)
        {
            // Raises a requested rate in ms to the family minimum: 1 for system and Modbus, 100
            // for ISO, 10 for OPC and EB, and 5 for Profibus. Rates at or above the minimum pass
            // unchanged.
            int tempRate = 1;

            switch (nDevFamily)
            {
                case PELRAVELDeviceTypes.DRIVERTYPE_SYSTEM:
                    if (ReqSamplingRate < 1)
                    {
                        return 1;
                    }
                    return ReqSamplingRate;

                case PELRAVELDeviceTypes.DRIVERTYPE_ISO:
                    if (ReqSamplingRate < 100)
                    {
                        return 100;
                    }
                    return ReqSamplingRate;

                case PELRAVELDeviceTypes.DRIVERTYPE_MODBUS:
                    if (ReqSamplingRate < 1)
                    {
                        return 1;
                    }
                    return ReqSamplingRate;

                case PELRAVELDeviceTypes.DRIVERTYPE_OPC:
                case PELRAVELDeviceTypes.DRIVERTYPE_EB:
                    if (ReqSamplingRate < 10)
                    {
                        return 10;
                    }
                    return ReqSamplingRate;
                case PELRAVELDeviceTypes.DRIVERTYPE_PROFIBUS:
                    if (ReqSamplingRate < 5)
                    {
                        return 5;
                    }
                    return ReqSamplingRate;
                default:
                    // For any other family the requested rate is not used. tempRate starts at 1,
                    // the second test raises it to 100 and no later test lowers it, so 100 is
                    // returned.
                    if (tempRate < 1)
                    {
                        tempRate = 1;
                    }
                    if (tempRate < 100)
                    {
                        tempRate = 100;
                    }
                    if (tempRate < 1)
                    {
                        tempRate = 1;
                    }
                    if (tempRate < 10)
                    {
                        tempRate = 10;
                    }
                    if (tempRate < 5)
                    {
                        tempRate = 5;
                    }

                    return tempRate;
            }
        }
        /// <summary>
        /// Maps a canonical type name in XML Schema style to a .NET type, with an optional ARRAY_OF
        /// prefix selecting the array type.
        /// </summary>
        private System.Type ReadType(ItemsInDatabase reader, string type)
        {
            bool isArray = false;
            string typeStr = type;
            string typeSpace = null;

            if (type == null)
            {
                type = reader.GetCanonialTypeString();
            }

            typeStr = type;

            int index = typeStr.IndexOf(":");

            // The prefix is removed and the next character lowercased, so a suffix such as
            // "Double" after ARRAY_OF matches "double" and sets isArray.
            if (type.StartsWith(ARRAY_OF))
            {
                typeStr = type.Substring(ARRAY_OF.Length, 1).ToLower() + ((string)type.Substring(ARRAY_OF.Length + 1));
                isArray = true;
            }

            // byte maps to the signed SByte and unsignedByte to Byte, following the XML Schema
            // names; hexBinary further down is kept as string.
            if (typeStr == "byte")
            {
                if (!isArray) { return typeof(System.SByte); }
                return typeof(System.SByte[]);
            }

            if (typeStr == "unsignedByte")
            {
                if (!isArray) { return typeof(System.Byte); }
                return typeof(System.Byte[]);
            }

            if (typeStr == "short")
            {
                if (!isArray) { return typeof(System.Int16); }
                return typeof(System.Int16[]);
            }

            if (typeStr == "unsignedShort")
            {
                if (!isArray) { return typeof(System.UInt16); }
                return typeof(System.UInt16[]);
            }

            if (typeStr == "int")
            {
                if (!isArray) { return typeof(System.Int32); }
                return typeof(System.Int32[]);
            }

            if (typeStr == "unsignedInt")
            {
                if (!isArray) { return typeof(System.UInt32); }
                return typeof(System.UInt32[]);
            }

            if (typeStr == "long")
            {
                if (!isArray) { return typeof(System.Int64); }
                return typeof(System.Int64[]);
            }

            if (typeStr == "unsignedLong")
            {
                if (!isArray) { return typeof(System.UInt64); }
                return typeof(System.UInt64[]);
            }

            if (typeStr == "float")
            {
                if (!isArray) { return typeof(System.Single); }
                return typeof(System.Single[]);
            }

            if (typeStr == "double")
            {
                if (!isArray) { return typeof(System.Double); }
                return typeof(System.Double[]);
            }

            if (typeStr == "decimal")
            {
                if (!isArray) { return typeof(System.Decimal); }
                return typeof(System.Decimal[]);
            }

            if (typeStr == "string")
            {
                if (!isArray) { return typeof(System.String); }
                return typeof(System.String[]);
            }

            if (typeStr == "boolean")
            {
                if (!isArray) { return typeof(System.Boolean); }
                return typeof(System.Boolean[]);
            }

            if (typeStr == "dateTime")
            {
                if (!isArray) { return typeof(System.DateTime); }
                return typeof(System.DateTime[]);
            }

            if (typeStr == "anyType")
            {
                if (!isArray) { return typeof(System.Object); }
                return typeof(System.Object[]);
            }

            if (typeStr == "hexBinary")
            {
                if (!isArray) { return typeof(System.String); }
                return typeof(System.String[]);
            }

            if (typeSpace == System.Xml.Schema.XmlSchema.Namespace)
            {
                return null;
            }

            // Names matching none of the checks above yield object[].
            return typeof(System.Object[]);
        }

        /// <summary>
        /// Returns S_OK, or the error code for accessing propertyID with the given access. It
        /// checks only whether that access is allowed, not the value itself.
        /// </summary>
        public ResultID ValidatePropertyID(PropertyID propertyID, accessRights accessRequired)
        {
            switch (propertyID.Code)
            {
                case Opc.Da.Property.CODE_VALUE:
                case Opc.Da.Property.CODE_QUALITY:
                case Opc.Da.Property.CODE_TIMESTAMP:
                    {
                        // Value, quality and timestamp need ReadableWritable access or exactly the
                        // requested kind. Otherwise, reading a write-only item gives E_WRITEONLY
                        // and writing a read-only item gives E_READONLY.
                        if (m_accessRights == accessRights.ReadableWritable || m_accessRights == accessRequired)
                        {
                            break;
                        }

                        switch (accessRequired)
                        {
                            case accessRights.Readable: return ResultID.Da.E_WRITEONLY;
                            case accessRights.Writable: return ResultID.Da.E_READONLY;
                        }

                        break;
                    }

                case Opc.Da.Property.CODE_DATATYPE:
                case Opc.Da.Property.CODE_ACCESS_RIGHTS:
                case Opc.Da.Property.CODE_SCANRATE:
                case Opc.Da.Property.CODE_EU_TYPE:
                case Opc.Da.Property.CODE_EU_INFO:
                case Opc.Da.Property.CODE_ENGINEERINGUNITS:
                case Opc.Da.Property.CODE_DESCRIPTION:
                // These metadata codes are accepted for either kind of access; Write rejects most
                // of them itself.
                case 5020:
                case 5021:
                case 5022:
                case 5023:
                    {
                        break;
                    }

                case Opc.Da.Property.CODE_HIGHEU:
                case Opc.Da.Property.CODE_LOWEU:
                case Opc.Da.Property.CODE_HIGH_IR:
                case Opc.Da.Property.CODE_LOW_IR:
                case 5001:
                case 5002:
                case 5003:
                    {
                        // The EU limits, the instrument range and codes 5001 to 5003 exist only
                        // for analog items.
                        if (this.m_euType != euType.Analog)
                        {
                            return Opc.ResultID.Da.E_INVALID_PID;
                        }
                        break;
                    }
                case 109:
                case 110:
                case VALUE_PRECISION:
                    {
                        // Codes 109, 110 and VALUE_PRECISION may be read but never written.
                        if (accessRequired != accessRights.Writable)
                        {
                            break;
                        }
                        return ResultID.Da.E_READONLY;
                    }

                default:
                    {
                        // Any other code is valid only if it is registered in m_properties.
                        if (!m_properties.Contains(propertyID))
                        {
                            return ResultID.Da.E_INVALID_PID;
                        }
                        break;
                    }
            }

            return ResultID.S_OK;
        }
    #endregion ISO1745 methods
	}
}
